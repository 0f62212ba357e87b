/*
 * Turns up to four GSTR-1A JSON payloads (b2b, b2ba, cdn and cdna) into one DataSet with three
 * tables of string columns: invoice headers, invoice line items, and credit/debit notes. The
 * constructor only stores the payloads, the code number and the period. GetGSTR1AData deserializes
 * each non-empty payload with Json.NET into the model classes declared below, then walks them with
 * nested loops, adding one row per invoice, item or note. Invoice tax totals are summed from
 * item-level text through ValDecimal into shared Double fields that are zeroed for each invoice.
 * Note amounts are copied straight from the note, and item rows point back to their invoice
 * through a generated invid counter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Newtonsoft.Json;

namespace GSTRJson
{
    public class ReadGSTR1A
    {
        /// <summary>
        /// Raw JSON text for each section. A null or empty value makes GetGSTR1AData skip that
        /// section, so any subset of the four may be supplied.
        /// </summary>
        string B2b;
        string B2ba;
        string Cdnr;
        string Cdnra;
        /// <summary>
        /// Copied unchanged into the codeno and period columns of every row produced, whether
        /// header, item or note.
        /// </summary>
        string Codeno;
        int Period;
        /// <summary>
        /// Running sums for the invoice being built, kept as instance fields rather than locals.
        /// They are zeroed at the start of each invoice, so amounts never carry from one invoice's
        /// row into the next.
        /// </summary>
        Double iamt;
        Double camt;
        Double samt;
        Double csamt;
        /// <summary>
        /// tax is set to iamt + camt + samt + csamt once an invoice's items are summed, and txval
        /// holds the summed taxable value of those items.
        /// </summary>
        Double tax;
        Double txval;

        /// <summary>
        /// Only stores the arguments. No JSON is parsed until GetGSTR1AData runs, so malformed text
        /// only surfaces there.
        /// </summary>
        public ReadGSTR1A(string b2b, string b2ba, string cdnr, string cdnra, string codeno, int period)
        {
            B2b = b2b;
            B2ba = b2ba;
            Cdnr = cdnr;
            Cdnra = cdnra;
            Codeno = codeno;
            Period = period;
        }
        /// <summary>
        /// Builds a fresh DataSet on every call, with the tables in the order tblinvoice,
        /// tblinvItems, tblcdn. Each table is present even when no payload fills it. A
        /// deserialization error, a missing array or a missing itm_det key throws out of this
        /// method, and no partial DataSet is returned.
        /// </summary>
        public DataSet GetGSTR1AData()
        {
            DataSet ds = new DataSet();

            iamt = 0; camt = 0; samt = 0; csamt = 0; tax = 0;
            // Columns.Add with only a name creates string columns, so the int period and the
            // Decimal values assigned later are stored as text.
            DataTable tblinvoice = new DataTable("tblinvoice");
            tblinvoice.Columns.Add("invid");
            tblinvoice.Columns.Add("codeno");
            tblinvoice.Columns.Add("period");
            tblinvoice.Columns.Add("ctin");
            tblinvoice.Columns.Add("invtype");
            tblinvoice.Columns.Add("cfs");
            tblinvoice.Columns.Add("flag");
            tblinvoice.Columns.Add("updby");
            tblinvoice.Columns.Add("chksum");
            // oinum and oidt are filled only for b2ba rows; b2b rows leave them as DBNull.
            tblinvoice.Columns.Add("oinum");
            tblinvoice.Columns.Add("oidt");
            tblinvoice.Columns.Add("inum");
            tblinvoice.Columns.Add("idt");
            tblinvoice.Columns.Add("val");
            tblinvoice.Columns.Add("pos");
            tblinvoice.Columns.Add("rchrg");
            tblinvoice.Columns.Add("prs");
            tblinvoice.Columns.Add("od_num");
            tblinvoice.Columns.Add("od_dt");
            tblinvoice.Columns.Add("etin");
            tblinvoice.Columns.Add("txval");
            tblinvoice.Columns.Add("iamt");
            tblinvoice.Columns.Add("camt");
            tblinvoice.Columns.Add("samt");
            tblinvoice.Columns.Add("csamt");
            tblinvoice.Columns.Add("tax");
            tblinvoice.AcceptChanges();

            // One row per line item of b2b and b2ba invoices. Notes are not expanded into this
            // table.
            DataTable tblinvItms = new DataTable("tblinvItems");
            tblinvItms.Columns.Add("autoid");
            tblinvItms.Columns.Add("invid");
            tblinvItms.Columns.Add("codeno");
            tblinvItms.Columns.Add("period");
            tblinvItms.Columns.Add("srno");
            tblinvItms.Columns.Add("ty");
            tblinvItms.Columns.Add("hsn_sc");
            tblinvItms.Columns.Add("txval");
            tblinvItms.Columns.Add("irt");
            tblinvItms.Columns.Add("iamt");
            tblinvItms.Columns.Add("crt");
            tblinvItms.Columns.Add("camt");
            tblinvItms.Columns.Add("srt");
            tblinvItms.Columns.Add("samt");
            tblinvItms.Columns.Add("csrt");
            tblinvItms.Columns.Add("csamt");
            tblinvItms.Columns.Add("inum");
            tblinvItms.AcceptChanges();

            // Holds both cdn and cdna notes, told apart by invtype. ont_num and ont_dt are set
            // only on cdna rows.
            DataTable tblcdn = new DataTable("tblcdn");
            tblcdn.Columns.Add("invid");
            tblcdn.Columns.Add("codeno");
            tblcdn.Columns.Add("period");
            tblcdn.Columns.Add("ctin");
            tblcdn.Columns.Add("invtype");
            tblcdn.Columns.Add("cfs");
            tblcdn.Columns.Add("flag");
            tblcdn.Columns.Add("updby");
            tblcdn.Columns.Add("chksum");
            tblcdn.Columns.Add("ntty");
            tblcdn.Columns.Add("nt_num");
            tblcdn.Columns.Add("nt_dt");
            tblcdn.Columns.Add("rsn");
            tblcdn.Columns.Add("rchrg");
            tblcdn.Columns.Add("inum");
            tblcdn.Columns.Add("idt");
            tblcdn.Columns.Add("val");
            tblcdn.Columns.Add("irt");
            tblcdn.Columns.Add("iamt");
            tblcdn.Columns.Add("crt");
            tblcdn.Columns.Add("camt");
            tblcdn.Columns.Add("srt");
            tblcdn.Columns.Add("samt");
            tblcdn.Columns.Add("csrt");
            tblcdn.Columns.Add("csamt");
            tblcdn.Columns.Add("etin");
            tblcdn.Columns.Add("impdate");
            tblcdn.Columns.Add("nt_status");
            tblcdn.Columns.Add("upld_date");
            tblcdn.Columns.Add("ont_num");
            tblcdn.Columns.Add("ont_dt");
            tblcdn.AcceptChanges();

            // Invoice counter that runs on across b2b and b2ba, so every tblinvoice row gets a
            // distinct invid. For example, 3 b2b invoices and 2 b2ba invoices get invids 1, 2, 3
            // and then 4, 5.
            int cntrow = 0;
            if (!string.IsNullOrEmpty(B2b))
            {
                // NullValueHandling.Ignore makes a JSON null leave the target member at its
                // default, so a null on a Decimal such as val reads as 0 instead of failing
                // conversion.
                var settings = new JsonSerializerSettings()
                {
                    Formatting = Formatting.Indented,
                    NullValueHandling = NullValueHandling.Ignore
                };

                // The text must contain a top-level b2b array, and each entry must have inv and
                // each invoice itms. If one is missing, its field stays null and the Length checks
                // below throw NullReferenceException.
                getb2b1A objb2b = JsonConvert.DeserializeObject<getb2b1A>(B2b, settings);

                iamt = 0; camt = 0; samt = 0; csamt = 0; txval = 0;

                // The outer loop walks b2b entries, which carry ctin and cfs, and the inner loop
                // walks their invoices. ctin and cfs are repeated onto every invoice row of the
                // entry.
                for (int i = 0; i < objb2b.b2b.Length; i++)
                {
                    for (int j = 0; j < objb2b.b2b[i].inv.Length; j++)
                    {
                        cntrow++;
                        // Zeroed per invoice so the totals written to this row cover only its own
                        // items.
                        iamt = 0; camt = 0; samt = 0; csamt = 0; txval = 0;

                        DataRow dr = tblinvoice.NewRow();
                        dr["invid"] = cntrow.ToString();
                        dr["codeno"] = Codeno;
                        dr["period"] = Period;
                        dr["ctin"] = objb2b.b2b[i].ctin;
                        dr["invtype"] = "b2b";
                        dr["cfs"] = objb2b.b2b[i].cfs;
                        dr["flag"] = objb2b.b2b[i].inv[j].flag;
                        dr["updby"] = objb2b.b2b[i].inv[j].updby;
                        dr["chksum"] = objb2b.b2b[i].inv[j].chksum;
                        dr["inum"] = objb2b.b2b[i].inv[j].inum;
                        dr["idt"] = objb2b.b2b[i].inv[j].idt;
                        // val is taken as given from the JSON, not recomputed from the items, so
                        // it can differ from txval plus tax.
                        dr["val"] = objb2b.b2b[i].inv[j].val;
                        dr["pos"] = objb2b.b2b[i].inv[j].pos;
                        dr["rchrg"] = objb2b.b2b[i].inv[j].rchrg;
                        dr["prs"] = objb2b.b2b[i].inv[j].prs;
                        dr["od_num"] = objb2b.b2b[i].inv[j].od_num;
                        dr["od_dt"] = objb2b.b2b[i].inv[j].od_dt;
                        dr["etin"] = objb2b.b2b[i].inv[j].etin;

                        // Each item adds one tblinvItems row and adds its amounts to the invoice
                        // sums. An invoice with an empty itms array still gets a header row, with
                        // all totals 0.
                        for (int k = 0; k < objb2b.b2b[i].inv[j].itms.Length; k++)
                        {
                            DataRow dritm = tblinvItms.NewRow();
                            // autoid and invid both take the invoice counter, so all items of one
                            // invoice carry the same value in both columns; srno from num tells
                            // them apart.
                            dritm["autoid"] = cntrow.ToString();
                            dritm["invid"] = cntrow.ToString();
                            dritm["codeno"] = Codeno;
                            dritm["period"] = Period;
                            dritm["srno"] = objb2b.b2b[i].inv[j].itms[k].num.ToString();
                            // The dictionary indexer throws KeyNotFoundException if itm_det lacks
                            // any of the eleven keys read in this loop.
                            dritm["ty"] = objb2b.b2b[i].inv[j].itms[k].itm_det["ty"].ToString();
                            dritm["hsn_sc"] = objb2b.b2b[i].inv[j].itms[k].itm_det["hsn_sc"].ToString();
                            dritm["txval"] = objb2b.b2b[i].inv[j].itms[k].itm_det["txval"].ToString();
                            // The row keeps the text exactly as given, while the sum goes through
                            // ValDecimal. An unparsable amount therefore shows in the item row but
                            // counts as 0 in the invoice total. For example, items with txval
                            // "1000" and "500.50" give txval 1500.5.
                            txval = txval + ValDecimal(objb2b.b2b[i].inv[j].itms[k].itm_det["txval"]);
                            dritm["irt"] = objb2b.b2b[i].inv[j].itms[k].itm_det["irt"].ToString();
                            dritm["iamt"] = objb2b.b2b[i].inv[j].itms[k].itm_det["iamt"].ToString();
                            iamt = iamt + ValDecimal(objb2b.b2b[i].inv[j].itms[k].itm_det["iamt"]);
                            dritm["crt"] = objb2b.b2b[i].inv[j].itms[k].itm_det["crt"].ToString();
                            dritm["camt"] = objb2b.b2b[i].inv[j].itms[k].itm_det["camt"].ToString();
                            camt = camt + ValDecimal(objb2b.b2b[i].inv[j].itms[k].itm_det["camt"]);
                            dritm["srt"] = objb2b.b2b[i].inv[j].itms[k].itm_det["srt"].ToString();
                            dritm["samt"] = objb2b.b2b[i].inv[j].itms[k].itm_det["samt"].ToString();
                            samt = samt + ValDecimal(objb2b.b2b[i].inv[j].itms[k].itm_det["samt"]);
                            dritm["csrt"] = objb2b.b2b[i].inv[j].itms[k].itm_det["csrt"].ToString();
                            dritm["csamt"] = objb2b.b2b[i].inv[j].itms[k].itm_det["csamt"].ToString();
                            csamt = csamt + ValDecimal(objb2b.b2b[i].inv[j].itms[k].itm_det["csamt"]);
                            dritm["inum"] = objb2b.b2b[i].inv[j].inum;
                            tblinvItms.Rows.Add(dritm);
                        }
                        // For example, items summing to iamt 180 and csamt 20, with camt and samt
                        // 0, give tax 200. The Double values are written with Double.ToString,
                        // which uses the current culture's decimal separator.
                        tax = iamt + camt + samt + csamt;
                        dr["iamt"] = iamt.ToString();
                        dr["camt"] = camt.ToString();
                        dr["samt"] = samt.ToString();
                        dr["csamt"] = csamt.ToString();
                        dr["tax"] = tax.ToString();
                        dr["txval"] = txval.ToString();
                        // The header row is added only after its items, so its totals are complete
                        // when it enters the table.
                        tblinvoice.Rows.Add(dr);
                    }
                }
            }
            // Same mapping as the b2b block, but from the b2ba array, with invtype "b2ba" and the
            // original invoice number and date also stored.
            if (!string.IsNullOrEmpty(B2ba))
            {
                var settings = new JsonSerializerSettings()
                {
                    Formatting = Formatting.Indented,
                    NullValueHandling = NullValueHandling.Ignore
                };

                getb2ba1A objb2ba = JsonConvert.DeserializeObject<getb2ba1A>(B2ba, settings);

                iamt = 0; camt = 0; samt = 0; csamt = 0; txval = 0;
                for (int i = 0; i < objb2ba.b2ba.Length; i++)
                {
                    for (int j = 0; j < objb2ba.b2ba[i].inv.Length; j++)
                    {
                        // cntrow is not reset before this section, so b2ba invids continue after
                        // the last b2b invid.
                        cntrow++;
                        iamt = 0; camt = 0; samt = 0; csamt = 0; txval = 0;
                        DataRow dr = tblinvoice.NewRow();
                        dr["invid"] = cntrow.ToString();
                        dr["codeno"] = Codeno;
                        dr["period"] = Period;
                        dr["ctin"] = objb2ba.b2ba[i].ctin;
                        dr["invtype"] = "b2ba";
                        dr["cfs"] = objb2ba.b2ba[i].cfs;
                        dr["flag"] = objb2ba.b2ba[i].inv[j].flag;
                        dr["updby"] = objb2ba.b2ba[i].inv[j].updby;
                        dr["chksum"] = objb2ba.b2ba[i].inv[j].chksum;
                        // For amended invoices, oinum and oidt hold the original invoice number
                        // and date, while inum and idt hold the revised values.
                        dr["oinum"] = objb2ba.b2ba[i].inv[j].oinum;
                        dr["oidt"] = objb2ba.b2ba[i].inv[j].oidt;
                        dr["inum"] = objb2ba.b2ba[i].inv[j].inum;
                        dr["idt"] = objb2ba.b2ba[i].inv[j].idt;
                        dr["val"] = objb2ba.b2ba[i].inv[j].val;
                        dr["pos"] = objb2ba.b2ba[i].inv[j].pos;
                        dr["rchrg"] = objb2ba.b2ba[i].inv[j].rchrg;
                        dr["prs"] = objb2ba.b2ba[i].inv[j].prs;
                        dr["od_num"] = objb2ba.b2ba[i].inv[j].od_num;
                        dr["od_dt"] = objb2ba.b2ba[i].inv[j].od_dt;
                        dr["etin"] = objb2ba.b2ba[i].inv[j].etin;
                        // Item handling matches the b2b loop. Each item row's inum is the revised
                        // invoice number, not oinum.
                        for (int k = 0; k < objb2ba.b2ba[i].inv[j].itms.Length; k++)
                        {
                            DataRow dritm = tblinvItms.NewRow();
                            dritm["autoid"] = cntrow.ToString();
                            dritm["invid"] = cntrow.ToString();
                            dritm["codeno"] = Codeno;
                            dritm["period"] = Period;
                            dritm["srno"] = objb2ba.b2ba[i].inv[j].itms[k].num.ToString();
                            dritm["ty"] = objb2ba.b2ba[i].inv[j].itms[k].itm_det["ty"].ToString();
                            dritm["hsn_sc"] = objb2ba.b2ba[i].inv[j].itms[k].itm_det["hsn_sc"].ToString();
                            dritm["txval"] = objb2ba.b2ba[i].inv[j].itms[k].itm_det["txval"].ToString();
                            txval = txval + ValDecimal(objb2ba.b2ba[i].inv[j].itms[k].itm_det["txval"]);
                            dritm["irt"] = objb2ba.b2ba[i].inv[j].itms[k].itm_det["irt"].ToString();
                            dritm["iamt"] = objb2ba.b2ba[i].inv[j].itms[k].itm_det["iamt"].ToString();
                            iamt = iamt + ValDecimal(objb2ba.b2ba[i].inv[j].itms[k].itm_det["iamt"]);
                            dritm["crt"] = objb2ba.b2ba[i].inv[j].itms[k].itm_det["crt"].ToString();
                            dritm["camt"] = objb2ba.b2ba[i].inv[j].itms[k].itm_det["camt"].ToString();
                            camt = camt + ValDecimal(objb2ba.b2ba[i].inv[j].itms[k].itm_det["camt"]);
                            dritm["srt"] = objb2ba.b2ba[i].inv[j].itms[k].itm_det["srt"].ToString();
                            dritm["samt"] = objb2ba.b2ba[i].inv[j].itms[k].itm_det["samt"].ToString();
                            samt = samt + ValDecimal(objb2ba.b2ba[i].inv[j].itms[k].itm_det["samt"]);
                            dritm["csrt"] = objb2ba.b2ba[i].inv[j].itms[k].itm_det["csrt"].ToString();
                            dritm["csamt"] = objb2ba.b2ba[i].inv[j].itms[k].itm_det["csamt"].ToString();
                            csamt = csamt + ValDecimal(objb2ba.b2ba[i].inv[j].itms[k].itm_det["csamt"]);
                            dritm["inum"] = objb2ba.b2ba[i].inv[j].inum;
                            tblinvItms.Rows.Add(dritm);
                        }
                        tax = iamt + camt + samt + csamt;
                        dr["iamt"] = iamt.ToString();
                        dr["camt"] = camt.ToString();
                        dr["samt"] = samt.ToString();
                        dr["csamt"] = csamt.ToString();
                        dr["tax"] = tax.ToString();
                        dr["txval"] = txval.ToString();
                        tblinvoice.Rows.Add(dr);
                    }
                }
            }
            // Notes are numbered on their own from 1 again, so an invid value alone does not say
            // which table a row belongs to.
            cntrow = 0;
            if (!string.IsNullOrEmpty(Cdnr))
            {
                var settings = new JsonSerializerSettings()
                {
                    Formatting = Formatting.Indented,
                    NullValueHandling = NullValueHandling.Ignore
                };

                getcdn1A objcdnr = JsonConvert.DeserializeObject<getcdn1A>(Cdnr, settings);
                // The cdn payload must contain a top-level cdn array whose entries each have an nt
                // array; a missing one throws at Length.
                for (int i = 0; i < objcdnr.cdn.Length; i++)
                {
                    for (int j = 0; j < objcdnr.cdn[i].nt.Length; j++)
                    {
                        // cdn and then cdna share this counter, so cdna rows continue after the
                        // last cdn row.
                        cntrow++;

                        DataRow dr = tblcdn.NewRow();
                        dr["invid"] = cntrow.ToString();
                        dr["codeno"] = Codeno;
                        dr["period"] = Period;
                        dr["ctin"] = objcdnr.cdn[i].ctin;
                        dr["invtype"] = "cdn";
                        dr["cfs"] = objcdnr.cdn[i].cfs;
                        dr["flag"] = objcdnr.cdn[i].nt[j].flag;
                        dr["updby"] = objcdnr.cdn[i].nt[j].updby;
                        dr["chksum"] = objcdnr.cdn[i].nt[j].chksum;
                        dr["ntty"] = objcdnr.cdn[i].nt[j].ntty;
                        dr["nt_num"] = objcdnr.cdn[i].nt[j].nt_num;
                        dr["nt_dt"] = objcdnr.cdn[i].nt[j].nt_dt;
                        dr["rsn"] = objcdnr.cdn[i].nt[j].rsn;
                        dr["rchrg"] = objcdnr.cdn[i].nt[j].rchrg;
                        dr["inum"] = objcdnr.cdn[i].nt[j].inum;
                        dr["idt"] = objcdnr.cdn[i].nt[j].idt;
                        // Note amounts and rates are Decimal values copied as they are from the
                        // note. No items are read here, and no tax total is computed for notes.
                        dr["val"] = objcdnr.cdn[i].nt[j].val;
                        dr["irt"] = objcdnr.cdn[i].nt[j].irt;
                        dr["iamt"] = objcdnr.cdn[i].nt[j].iamt;
                        dr["crt"] = objcdnr.cdn[i].nt[j].crt;
                        dr["camt"] = objcdnr.cdn[i].nt[j].camt;
                        dr["srt"] = objcdnr.cdn[i].nt[j].srt;
                        dr["samt"] = objcdnr.cdn[i].nt[j].samt;
                        dr["csrt"] = objcdnr.cdn[i].nt[j].csrt;
                        dr["csamt"] = objcdnr.cdn[i].nt[j].csamt;
                        dr["etin"] = objcdnr.cdn[i].nt[j].etin;

                        tblcdn.Rows.Add(dr);
                    }
                }
            }
            // Same mapping as cdn, from the cdna array, adding the original note number and date.
            if (!string.IsNullOrEmpty(Cdnra))
            {
                var settings = new JsonSerializerSettings()
                {
                    Formatting = Formatting.Indented,
                    NullValueHandling = NullValueHandling.Ignore
                };

                getcdna1A objcdnra = JsonConvert.DeserializeObject<getcdna1A>(Cdnra, settings);
                for (int i = 0; i < objcdnra.cdna.Length; i++)
                {
                    for (int j = 0; j < objcdnra.cdna[i].nt.Length; j++)
                    {
                        cntrow++;
                        DataRow dr = tblcdn.NewRow();
                        dr["invid"] = cntrow.ToString();
                        dr["codeno"] = Codeno;
                        dr["period"] = Period;
                        dr["ctin"] = objcdnra.cdna[i].ctin;
                        // This value is the only column that separates cdna rows from cdn rows
                        // within tblcdn.
                        dr["invtype"] = "cdna";
                        dr["cfs"] = objcdnra.cdna[i].cfs;
                        dr["flag"] = objcdnra.cdna[i].nt[j].flag;
                        dr["updby"] = objcdnra.cdna[i].nt[j].updby;
                        dr["chksum"] = objcdnra.cdna[i].nt[j].chksum;
                        dr["ntty"] = objcdnra.cdna[i].nt[j].ntty;
                        dr["rsn"] = objcdnra.cdna[i].nt[j].rsn;
                        dr["rchrg"] = objcdnra.cdna[i].nt[j].rchrg;
                        dr["nt_num"] = objcdnra.cdna[i].nt[j].nt_num;
                        dr["nt_dt"] = objcdnra.cdna[i].nt[j].nt_dt;
                        dr["inum"] = objcdnra.cdna[i].nt[j].inum;
                        dr["idt"] = objcdnra.cdna[i].nt[j].idt;
                        dr["val"] = objcdnra.cdna[i].nt[j].val;
                        dr["irt"] = objcdnra.cdna[i].nt[j].irt;
                        dr["iamt"] = objcdnra.cdna[i].nt[j].iamt;
                        dr["crt"] = objcdnra.cdna[i].nt[j].crt;
                        dr["camt"] = objcdnra.cdna[i].nt[j].camt;
                        dr["srt"] = objcdnra.cdna[i].nt[j].srt;
                        dr["samt"] = objcdnra.cdna[i].nt[j].samt;
                        dr["csrt"] = objcdnra.cdna[i].nt[j].csrt;
                        dr["csamt"] = objcdnra.cdna[i].nt[j].csamt;
                        dr["etin"] = objcdnra.cdna[i].nt[j].etin;
                        dr["ont_num"] = objcdnra.cdna[i].nt[j].ont_num;
                        dr["ont_dt"] = objcdnra.cdna[i].nt[j].ont_dt;
                        tblcdn.Rows.Add(dr);
                    }
                }
            }
            // Tables are attached after all rows are built. Consumers can find them by name or by
            // index 0 to 2 in this order.
            ds.Tables.Add(tblinvoice);
            ds.Tables.Add(tblinvItms);
            ds.Tables.Add(tblcdn);
            return ds;
        }

        /// <summary>
        /// Returns 0 for empty or unparsable text instead of throwing, so a bad amount only drops
        /// out of the total. Parsing uses the invariant culture, matching JSON number text.
        /// </summary>
        private Double ValDecimal(string value)
        {
            value = value.Trim();
            Double myDecimal;
            if (value == null)
            {
                return 0;
            }
            if (value == "")
            {
                return 0;
            }
            // NumberStyles.Float with AllowThousands accepts a sign, a decimal point, an exponent
            // and comma group separators, so "1,234.50" gives 1234.5.
            if (!Double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out myDecimal))
            {
                return 0;
            }
            return myDecimal;
        }

        /// <summary>
        /// Treats null as 0 and otherwise parses the object's ToString text through the string
        /// overload. Calls that pass a string, such as the itm_det values, bind directly to the
        /// string overload instead.
        /// </summary>
        private Double ValDecimal(object value)
        {
            if (value != null)
            {
                return ValDecimal(value.ToString());
            }
            return 0;
        }
    }

    #region OBJECT B2B
    /// <summary>
    /// Object
    /// </summary>
    public class getb2b1A
    {
        /// <summary>
        /// Json.NET fills this public field by matching the JSON property name, so renaming it
        /// stops the array from being read.
        /// </summary>
        public Gstr1AB2b[] b2b;
    }

    public class getb2ba1A
    {
        /// <summary>
        /// Uses the same element type as b2b. Only the container key differs, which lets one group
        /// and invoice class serve both sections.
        /// </summary>
        public Gstr1AB2b[] b2ba;
    }

    /// <summary>
    /// ctin and cfs belong to the group, not to each invoice. GetGSTR1AData copies them onto every
    /// invoice row in the group.
    /// </summary>
    public class Gstr1AB2b
    {
        private string _ctin;
        private string _cfs;
        public invoices1Ab2b[] inv;
        public string ctin
        {
            get { return _ctin; }
            set { _ctin = value; }
        }
        public string cfs
        {
            get { return _cfs; }
            set { _cfs = value; }
        }
    }
    /// <summary>
    /// Serves both original and amended invoices. oinum and oidt stay null when the payload does
    /// not supply them.
    /// </summary>
    public class invoices1Ab2b
    {
        private string _flag;
        private string _updby;
        private string _chksum;
        private string _inum;
        private string _idt;
        /// <summary>
        /// Decimal keeps the invoice value's decimal digits exact, unlike the Double totals in
        /// ReadGSTR1A.
        /// </summary>
        private Decimal _val;
        private string _oinum;
        private string _oidt;
        private string _pos;
        private string _rchrg;
        private string _prs;
        private string _od_num;
        private string _od_dt;
        private string _etin;
        /// <summary>
        /// GetGSTR1AData reads this array's Length, so it must be present in the JSON.
        /// </summary>
        public items1A[] itms;
        public string flag
        {
            get { return _flag; }
            set { _flag = value; }
        }
        public string updby
        {
            get { return _updby; }
            set { _updby = value; }
        }
        public string chksum
        {
            get { return _chksum; }
            set { _chksum = value; }
        }
        public string inum
        {
            get { return _inum; }
            set { _inum = value; }
        }
        public string idt
        {
            get { return _idt; }
            set { _idt = value; }
        }
        public Decimal val
        {
            get { return _val; }
            set { _val = value; }
        }
        public string pos
        {
            get { return _pos; }
            set { _pos = value; }
        }
        public string rchrg
        {
            get { return _rchrg; }
            set { _rchrg = value; }
        }
        public string prs
        {
            get { return _prs; }
            set { _prs = value; }
        }
        public string od_num
        {
            get { return _od_num; }
            set { _od_num = value; }
        }
        public string od_dt
        {
            get { return _od_dt; }
            set { _od_dt = value; }
        }
        public string oinum
        {
            get { return _oinum; }
            set { _oinum = value; }
        }
        public string oidt
        {
            get { return _oidt; }
            set { _oidt = value; }
        }
        public string etin
        {
            get { return _etin; }
            set { _etin = value; }
        }
    }
    public class items1A
    {
        private string _num;
        /// <summary>
        /// Item amounts arrive as a string map rather than typed fields. Any keys are accepted
        /// during deserialization, and the required ones are checked only when GetGSTR1AData
        /// indexes them.
        /// </summary>
        private Dictionary<string, string> _itm_det;

        public string num
        {
            get { return _num; }
            set { _num = value; }
        }
        public Dictionary<string, string> itm_det
        {
            get { return _itm_det; }
            set { _itm_det = value; }
        }
    }
    #endregion

    #region OBJECT CDNR

    public class getcdn1A
    {
        /// <summary>
        /// Container for the cdn payload. Its field name must match the top-level JSON key.
        /// </summary>
        public Gstr1aCDN[] cdn;
    }

    public class getcdna1A
    {
        /// <summary>
        /// Same element type as cdn, so cdn and cdna notes share one shape.
        /// </summary>
        public Gstr1aCDN[] cdna;
    }

    public class Gstr1aCDN
    {
        private string _ctin;
        private string _cfs;
        /// <summary>
        /// Holds the notes of this group. GetGSTR1AData reads its Length, so the JSON must supply
        /// it.
        /// </summary>
        public Notes1A[] nt;
        public string ctin
        {
            get { return _ctin; }
            set { _ctin = value; }
        }
        public string cfs
        {
            get { return _cfs; }
            set { _cfs = value; }
        }
    }

    public class Notes1A
    {
        private string _flag;
        private string _updby;
        private string _chksum;
        private string _ntty;
        /// <summary>
        /// Filled only from cdna payloads, and copied into tblcdn only for cdna rows.
        /// </summary>
        private string _ont_num;
        private string _ont_dt;
        private string _nt_num;
        private string _nt_dt;
        private string _rsn;
        private string _rchrg;
        private string _inum;
        private string _idt;
        /// <summary>
        /// Note amounts and rates are typed Decimal here, unlike invoice item amounts, which arrive
        /// as strings. A non-numeric amount therefore fails deserialization instead of becoming 0.
        /// </summary>
        private Decimal _val;
        private Decimal _irt;
        private Decimal _iamt;
        private Decimal _crt;
        private Decimal _camt;
        private Decimal _srt;
        private Decimal _samt;
        private Decimal _csrt;
        private Decimal _csamt;
        private string _etin;
        public items1A[] itms;
        public string flag
        {
            get { return _flag; }
            set { _flag = value; }
        }
        public string updby
        {
            get { return _updby; }
            set { _updby = value; }
        }
        public string chksum
        {
            get { return _chksum; }
            set { _chksum = value; }
        }
        public string ntty
        {
            get { return _ntty; }
            set { _ntty = value; }
        }
        public string ont_num
        {
            get { return _ont_num; }
            set { _ont_num = value; }
        }
        public string ont_dt
        {
            get { return _ont_dt; }
            set { _ont_dt = value; }
        }
        public string nt_num
        {
            get { return _nt_num; }
            set { _nt_num = value; }
        }
        public string nt_dt
        {
            get { return _nt_dt; }
            set { _nt_dt = value; }
        }
        public string rsn
        {
            get { return _rsn; }
            set { _rsn = value; }
        }
        public string rchrg
        {
            get { return _rchrg; }
            set { _rchrg = value; }
        }
        public string inum
        {
            get { return _inum; }
            set { _inum = value; }
        }
        public string idt
        {
            get { return _idt; }
            set { _idt = value; }
        }
        public Decimal val
        {
            get { return _val; }
            set { _val = value; }
        }
        public Decimal irt
        {
            get { return _irt; }
            set { _irt = value; }
        }
        public Decimal iamt
        {
            get { return _iamt; }
            set { _iamt = value; }
        }
        public Decimal crt
        {
            get { return _crt; }
            set { _crt = value; }
        }
        public Decimal camt
        {
            get { return _camt; }
            set { _camt = value; }
        }
        public Decimal srt
        {
            get { return _srt; }
            set { _srt = value; }
        }
        public Decimal samt
        {
            get { return _samt; }
            set { _samt = value; }
        }
        public Decimal csrt
        {
            get { return _csrt; }
            set { _csrt = value; }
        }
        public Decimal csamt
        {
            get { return _csamt; }
            set { _csamt = value; }
        }
        public string etin
        {
            get { return _etin; }
            set { _etin = value; }
        }
    }
    #endregion
}
