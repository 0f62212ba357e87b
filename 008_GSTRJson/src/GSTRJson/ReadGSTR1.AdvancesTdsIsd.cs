/*
 * Parses section-level JSON strings into in-memory DataTables that the class shares, covering
 * export amendments, advances, advance adjustments, unregistered-supplier invoices and TDS, TCS
 * and ISD entries. Each Read method first returns with nothing added when the trimmed text,
 * lowercased, equals "est" or is not wrapped in braces. It then deserializes with Json.NET into a
 * section-specific model, ignoring null values. Headers go to a per-section table (tblinvoice,
 * tblat, tblata, tblatpda, tblatpd or tblTdsTcsIsd) and line items go to tblitems, joined by invid
 * plus an inv_type label. Every row is stamped with the shared Codeno and Period, and most
 * sections also stamp supp_type, so those fields must be set before a call; only ReadExpa catches
 * a deserialization failure, and the others let it propagate.
 */
using Newtonsoft.Json;
using System;
using System.Data;
namespace GSTRJson
{
    public partial class ReadGSTR1
    {
        /// <summary>
        /// Flattens export amendment groups into one tblinvoice row per invoice and one tblitems
        /// row per item, summing item amounts into the header. The shared invid is reset to 0 and
        /// incremented across all groups, so two groups holding 2 and 3 invoices give invid 1
        /// through 5, and each item copies its own invoice's invid.
        /// </summary>
        private void ReadExpa(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            var _jsonsetting = new JsonSerializerSettings();
            _jsonsetting.Formatting = Formatting.Indented;
            _jsonsetting.NullValueHandling = NullValueHandling.Ignore;
            getexpa objpa1s;
           
            // A document that fails to deserialize ends the method here before any row is created,
            // so nothing partial reaches the tables.
            try
            {
                objpa1s = JsonConvert.DeserializeObject<getexpa>(jstr, _jsonsetting);
            }
            catch
            {
                return;
            }

            invid = 0;
            for (int i = 0; i < objpa1s.expa.Length; i++)
            {
                for (int j = 0; j < objpa1s.expa[i].inv.Length; j++)
                {
                    DataRow dr = tblinvoice.NewRow();
                    invid = invid + 1;
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["ctin"] = "";

                    dr["invtype"] = "EXPA";
                    dr["ex_tp"] = objpa1s.expa[i].exp_typ;
                    dr["chksum"] = objpa1s.expa[i].inv[j].chksum;
                    // When the original invoice number is empty the current one stands in, so an
                    // entry with inum "E1" and no oinum stores "E1" in both columns; oidt falls
                    // back to idt in the same way just below.
                    if (!string.IsNullOrEmpty(objpa1s.expa[i].inv[j].oinum))
                        dr["oinum"] = objpa1s.expa[i].inv[j].oinum;
                    else
                        dr["oinum"] = objpa1s.expa[i].inv[j].inum;
                    if (!string.IsNullOrEmpty(objpa1s.expa[i].inv[j].oidt))
                        dr["oidt"] = objpa1s.expa[i].inv[j].oidt;
                    else
                        dr["oidt"] = objpa1s.expa[i].inv[j].idt;

                    dr["inum"] = objpa1s.expa[i].inv[j].inum;
                    dr["idt"] = objpa1s.expa[i].inv[j].idt;
                    dr["val"] = objpa1s.expa[i].inv[j].val;
                    dr["sbpcode"] = objpa1s.expa[i].inv[j].sbpcode;
                    dr["sbnum"] = objpa1s.expa[i].inv[j].sbnum;
                    dr["sbdt"] = objpa1s.expa[i].inv[j].sbdt;
                    // Place of supply is written as the fixed value "99" for every export
                    // amendment row, whatever the JSON holds.
                    dr["pos"] = "99";
                    dr["supp_type"] = supp_type;
                    dr["invid"] = invid;

                    // The class-level accumulators are cleared for each invoice. Only txval, iamt
                    // and csamt are added to in the item loop, and camt and samt are written to
                    // the header as 0 whatever the items hold.
                    txval = iamt = camt = samt = csamt = iamt_avbl = camt_avbl = samt_avbl = csamt_avbl = 0;
                    if (objpa1s.expa[i].inv[j].itms != null && objpa1s.expa[i].inv[j].itms.Length > 0)
                    {
                        for (int k = 0; k < objpa1s.expa[i].inv[j].itms.Length; k++)
                        {
                            DataRow dr1 = tblitems.NewRow();
                            dr1["codeno"] = Codeno;
                            dr1["period"] = Period;
                            dr1["invid"] = invid;
                            dr1["inv_type"] = "EXPA";
                            // num and srno both count items from 1 within the invoice, restarting
                            // for the next invoice.
                            dr1["num"] = k + 1;
                            dr1["srno"] = k + 1;
                            dr1["inum"] = objpa1s.expa[i].inv[j].inum;
                            dr1["supp_type"] = supp_type;
                            dr1["txval"] = objpa1s.expa[i].inv[j].itms[k].txval.ToString();
                            // The item row keeps the value as text while ConvertTodbl turns the
                            // same value into a number for the running total; two items with txval
                            // 100 and 50 give the header a txval of 150.
                            txval = txval + ConvertTodbl(objpa1s.expa[i].inv[j].itms[k].txval);
                            dr1["irt"] = objpa1s.expa[i].inv[j].itms[k].rt.ToString();
                            dr1["iamt"] = objpa1s.expa[i].inv[j].itms[k].iamt.ToString();
                            iamt = iamt + ConvertTodbl(objpa1s.expa[i].inv[j].itms[k].iamt);
                            dr1["csamt"] = objpa1s.expa[i].inv[j].itms[k].csamt;
                            csamt = csamt + ConvertTodbl(objpa1s.expa[i].inv[j].itms[k].csamt);
                            tblitems.Rows.Add(dr1);
                        }
                    }
                    // The header is added after its items so it can carry their totals; an invoice
                    // with no itms still gets a header row, with zero totals.
                    dr["txval"] = txval;
                    dr["iamt"] = iamt;
                    dr["camt"] = 0;
                    dr["samt"] = 0;
                    dr["csamt"] = csamt;
                    tblinvoice.Rows.Add(dr);
                }
            }
        }
        /// <summary>
        /// Loads advances received. For Formno "1", "4" or "4a" it merges entries into tblat by
        /// place of supply and merges their items by tax rate; for any other Formno it reads the
        /// txi list and adds one header per entry with no merging.
        /// </summary>
        private void ReadAT(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            var _jsonsetting = new JsonSerializerSettings();
            _jsonsetting.Formatting = Formatting.Indented;
            _jsonsetting.NullValueHandling = NullValueHandling.Ignore;
            if (Formno == "1" || Formno == "4" || Formno == "4a")
            {
                Gstr1AT gstrat = JsonConvert.DeserializeObject<Gstr1AT>(jstr, _jsonsetting);
                // DefaultView is the table's own shared view, so the RowFilter set on it here
                // stays in place after the method returns.
                DataView dv = tblat.DefaultView;
                for (int i = 0; i < gstrat.at.Length; i++)
                {
                    bool update = false;
                    // An existing tblat row with the same state_cd is reused, and the update flag
                    // keeps it from being added a second time; a pos of 29 builds the filter
                    // "state_cd=29".
                    dv.RowFilter = "state_cd=" + gstrat.at[i].pos;
                    DataRow dr;
                    if (dv.Count > 0)
                    {
                        update = true;
                        dr = dv[0].Row;
                    }
                    else
                    {
                        // Only a new header takes chksum, sply_ty and the other fields from this
                        // entry; a reused header keeps the values of the entry that created it.
                        dr = tblat.NewRow();
                        dr["codeno"] = Codeno;
                        dr["period"] = Period;
                        dr["chksum"] = gstrat.at[i].chksum;
                        dr["cpty"] = gstrat.at[i].sply_ty;
                        dr["state_cd"] = gstrat.at[i].pos;
                        dr["invtype"] = "AT";
                        dr["supp_type"] = supp_type;
                        // A new header's invid is the entry's position counted from 1.
                        dr["invid"] = i + 1;
                    }
                    if (gstrat.at[i].itms != null && gstrat.at[i].itms.Length > 0)
                    {
                        for (int j = 0; j < gstrat.at[i].itms.Length; j++)
                        {
                            DataRow dr1;
                            DataView dv1 = tblitems.DefaultView;
                            // Looks for an AT item under the same header whose irt equals the
                            // entry's rate, or whose crt and srt, converted to decimal, add up to
                            // it. With rt 18, a row with irt 18 matches, and so does a row holding
                            // crt 9 and srt 9.
                            dv1.RowFilter = "inv_type='AT' and invid=" + dr["invid"] + " and (isnull(irt,0)=" + Convert.ToString(gstrat.at[i].itms[j].rt) + " or isnull(convert(crt,'System.Decimal'),0)+isnull(convert(srt,'System.Decimal'),0)=" + Convert.ToString(gstrat.at[i].itms[j].rt) + ")";
                            if (dv1.Count > 0)
                            {
                                dr1 = dv1[0].Row;
                                // On a match each amount is added onto the stored one, with
                                // ReplaceNullOrEmpty given a decimal zero as the fallback for the
                                // stored side, and the sum is written back as text.
                                dr1["txval"] = (ReplaceNullOrEmpty(dr1["txval"], Convert.ToDecimal(0)) + gstrat.at[i].itms[j].ad_amt).ToString();
                                // The rate goes to irt when the integrated amount's text is not
                                // "0"; otherwise a nonzero rate is split in half, so iamt 0 with
                                // rt 12 puts "6" in both crt and srt. A zero rate sets none of the
                                // three.
                                if (gstrat.at[i].itms[j].iamt.ToString() != "0")
                                    dr1["irt"] = gstrat.at[i].itms[j].rt.ToString();
                                else if (gstrat.at[i].itms[j].rt != 0)
                                {
                                    dr1["crt"] = Convert.ToString(Convert.ToDouble(gstrat.at[i].itms[j].rt) / 2);
                                    dr1["srt"] = Convert.ToString(Convert.ToDouble(gstrat.at[i].itms[j].rt) / 2);
                                }
                                dr1["iamt"] = (ReplaceNullOrEmpty(dr1["iamt"], Convert.ToDecimal(0)) + gstrat.at[i].itms[j].iamt).ToString();
                                dr1["camt"] = (ReplaceNullOrEmpty(dr1["camt"], Convert.ToDecimal(0)) + gstrat.at[i].itms[j].camt).ToString();
                                dr1["samt"] = (ReplaceNullOrEmpty(dr1["samt"], Convert.ToDecimal(0)) + gstrat.at[i].itms[j].samt).ToString();
                                dr1["csamt"] = (ReplaceNullOrEmpty(dr1["csamt"], Convert.ToDecimal(0)) + gstrat.at[i].itms[j].csamt).ToString();
                            }
                            else
                            {
                                dr1 = tblitems.NewRow();
                                dr1["codeno"] = Codeno;
                                dr1["period"] = Period;
                                // Uses the header's invid, the same value the filter above used,
                                // so items added under a reused header join to it.
                                dr1["invid"] = dr["invid"];
                                dr1["inv_type"] = "AT";
                                dr1["num"] = j + 1;

                                // The entry's doc_num is stored as the item's inum, and num counts
                                // the item's position within this entry.
                                dr1["inum"] = (gstrat.at[i].doc_num);
                                dr1["supp_type"] = supp_type;

                                // The advance amount ad_amt is what the item row stores as txval.
                                dr1["txval"] = gstrat.at[i].itms[j].ad_amt.ToString();
                                if (gstrat.at[i].itms[j].iamt.ToString() != "0")
                                    dr1["irt"] = gstrat.at[i].itms[j].rt.ToString();
                                else if (gstrat.at[i].itms[j].rt != 0)
                                {
                                    dr1["crt"] = Convert.ToString(Convert.ToDouble(gstrat.at[i].itms[j].rt) / 2);
                                    dr1["srt"] = Convert.ToString(Convert.ToDouble(gstrat.at[i].itms[j].rt) / 2);
                                }

                                dr1["iamt"] = gstrat.at[i].itms[j].iamt.ToString();
                                dr1["camt"] = gstrat.at[i].itms[j].camt.ToString();
                                dr1["samt"] = gstrat.at[i].itms[j].samt.ToString();
                                dr1["csamt"] = gstrat.at[i].itms[j].csamt.ToString();
                                tblitems.Rows.Add(dr1);
                            }
                        }
                    }

                    // A new header is added only after its items have been handled; a reused
                    // header is already in tblat.
                    if (!update)
                        tblat.Rows.Add(dr);
                }
            }
            else
            {
                // This layout exposes txi and itms as lists read by Count; each entry becomes its
                // own header with invid i + 1, and its items carry the same invid.
                Gstr2AT gst2at = JsonConvert.DeserializeObject<Gstr2AT>(jstr, _jsonsetting);
                for (int i = 0; i < gst2at.txi.Count; i++)
                {
                    DataRow dr = tblat.NewRow();
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["chksum"] = gst2at.txi[i].chksum;
                    dr["cpty"] = gst2at.txi[i].sply_ty;
                    dr["state_cd"] = gst2at.txi[i].pos;
                    dr["invtype"] = "AT";
                    dr["supp_type"] = supp_type;
                    dr["invid"] = i + 1;
                    if (gst2at.txi[i].itms != null && gst2at.txi[i].itms.Count > 0)
                    {
                        for (int j = 0; j < gst2at.txi[i].itms.Count; j++)
                        {
                            DataRow dr1 = tblitems.NewRow();
                            dr1["codeno"] = Codeno;
                            dr1["period"] = Period;
                            dr1["invid"] = i + 1;
                            dr1["inv_type"] = "AT";
                            dr1["num"] = j + 1;
                            dr1["supp_type"] = supp_type;
                            dr1["txval"] = gst2at.txi[i].itms[j].adamt.ToString();
                            // Same rate rule as the merged path: irt when the iamt text is not
                            // "0", else half of a nonzero rate in both crt and srt.
                            if (gst2at.txi[i].itms[j].iamt.ToString() != "0")
                                dr1["irt"] = gst2at.txi[i].itms[j].rt.ToString();
                            else if (gst2at.txi[i].itms[j].rt != 0)
                            {
                                dr1["crt"] = Convert.ToString(Convert.ToDouble(gst2at.txi[i].itms[j].rt) / 2);
                                dr1["srt"] = Convert.ToString(Convert.ToDouble(gst2at.txi[i].itms[j].rt) / 2);
                            }

                            dr1["iamt"] = gst2at.txi[i].itms[j].iamt.ToString();
                            dr1["camt"] = gst2at.txi[i].itms[j].camt.ToString();
                            dr1["samt"] = gst2at.txi[i].itms[j].samt.ToString();
                            dr1["csamt"] = gst2at.txi[i].itms[j].csamt.ToString();
                            tblitems.Rows.Add(dr1);
                        }
                    }
                    tblat.Rows.Add(dr);
                }
            }
        }
        /// <summary>
        /// Loads amended advances into tblata, one header per ata entry carrying flag, pos, omon
        /// and sply_ty, with invid taken from the entry's position counted from 1. Its items go to
        /// tblitems as inv_type "ATA" under the same invid, with num and srno both counting from 1.
        /// </summary>
        private void ReadATa(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            var _jsonsetting = new JsonSerializerSettings();
            _jsonsetting.Formatting = Formatting.Indented;
            _jsonsetting.NullValueHandling = NullValueHandling.Ignore;
            GstrATA gstr1ata = JsonConvert.DeserializeObject<GstrATA>(jstr, _jsonsetting);
            for (int i = 0; i < gstr1ata.ata.Length; i++)
            {
                DataRow dr = tblata.NewRow();
                dr["codeno"] = Codeno;
                dr["period"] = Period;
                dr["chksum"] = gstr1ata.ata[i].chksum;
                dr["flag"] = gstr1ata.ata[i].flag;
                dr["pos"] = gstr1ata.ata[i].pos;
                dr["omon"] = gstr1ata.ata[i].omon;
                dr["sply_ty"] = gstr1ata.ata[i].sply_ty;
                dr["invid"] = i + 1;
                dr["invtype"] = "ATA";
                dr["supp_type"] = supp_type;
                if (gstr1ata.ata[i].itms != null && gstr1ata.ata[i].itms.Length > 0)
                {
                    for (int j = 0; j < gstr1ata.ata[i].itms.Length; j++)
                    {
                        DataRow dr1 = tblitems.NewRow();
                        dr1["codeno"] = Codeno;
                        dr1["period"] = Period;
                        dr1["invid"] = i + 1;
                        dr1["inv_type"] = "ATA";
                        dr1["num"] = j + 1;
                        dr1["supp_type"] = supp_type;
                        dr1["srno"] = j + 1;
                        dr1["supp_type"] = supp_type;
                        // Values here are stored as they come from the model, without the ToString
                        // conversion the AT reader uses.
                        dr1["txval"] = gstr1ata.ata[i].itms[j].ad_amt;
                        // The rate goes to irt only when iamt is above zero; a zero or negative
                        // iamt with a nonzero rate puts half the rate in crt and in srt, so rt 18
                        // gives 9 in each.
                        if ((gstr1ata.ata[i].itms[j].iamt != 0 && gstr1ata.ata[i].itms[j].iamt > 0))
                            dr1["irt"] = gstr1ata.ata[i].itms[j].rt.ToString();
                        else if ((gstr1ata.ata[i].itms[j].rt != 0))
                        {
                            dr1["crt"] = Convert.ToString(gstr1ata.ata[i].itms[j].rt / 2);
                            dr1["srt"] = Convert.ToString(gstr1ata.ata[i].itms[j].rt / 2);
                        }

                        dr1["iamt"] = gstr1ata.ata[i].itms[j].iamt;
                        dr1["camt"] = gstr1ata.ata[i].itms[j].camt;
                        dr1["samt"] = gstr1ata.ata[i].itms[j].samt;
                        dr1["csamt"] = gstr1ata.ata[i].itms[j].csamt;
                        tblitems.Rows.Add(dr1);
                    }
                }
                tblata.Rows.Add(dr);
            }
        }
        /// <summary>
        /// Loads amended advance adjustments into tblatpda, one header per txpda entry, storing
        /// sply_ty in the typ column. Items go to tblitems as inv_type "ATPDA" keyed by invid i +
        /// 1, under the same rate rule as ReadATa.
        /// </summary>
        private void ReadATpdA(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            var _jsonsetting = new JsonSerializerSettings();
            _jsonsetting.Formatting = Formatting.Indented;
            _jsonsetting.NullValueHandling = NullValueHandling.Ignore;
            GSTRTxpda atpda = JsonConvert.DeserializeObject<GSTRTxpda>(jstr, _jsonsetting);
            for (int i = 0; i < atpda.txpda.Length; i++)
            {
                DataRow dr = tblatpda.NewRow();
                dr["codeno"] = Codeno;
                dr["period"] = Period;
                dr["chksum"] = atpda.txpda[i].chksum;
                dr["flag"] = atpda.txpda[i].flag;
                dr["pos"] = atpda.txpda[i].pos;
                dr["omon"] = atpda.txpda[i].omon;
                dr["typ"] = atpda.txpda[i].sply_ty;
                dr["invid"] = i + 1;
                dr["invtype"] = "ATPDA";
                dr["supp_type"] = supp_type;
                if (atpda.txpda[i].itms != null && atpda.txpda[i].itms.Length > 0)
                {
                    for (int j = 0; j < atpda.txpda[i].itms.Length; j++)
                    {
                        DataRow dr1 = tblitems.NewRow();
                        dr1["codeno"] = Codeno;
                        dr1["period"] = Period;
                        dr1["invid"] = i + 1;
                        dr1["inv_type"] = "ATPDA";
                        dr1["num"] = j + 1;
                        dr1["supp_type"] = supp_type;
                        dr1["srno"] = j + 1;
                        dr1["supp_type"] = supp_type;
                        dr1["txval"] = atpda.txpda[i].itms[j].ad_amt;
                        if ((atpda.txpda[i].itms[j].iamt != 0 && atpda.txpda[i].itms[j].iamt > 0))
                            dr1["irt"] = atpda.txpda[i].itms[j].rt.ToString();
                        else if ((atpda.txpda[i].itms[j].rt != 0))
                        {
                            dr1["crt"] = Convert.ToString(atpda.txpda[i].itms[j].rt / 2);
                            dr1["srt"] = Convert.ToString(atpda.txpda[i].itms[j].rt / 2);
                        }
                       
                        dr1["iamt"] = atpda.txpda[i].itms[j].iamt;
                        dr1["camt"] = atpda.txpda[i].itms[j].camt;
                        dr1["samt"] = atpda.txpda[i].itms[j].samt; 
                        dr1["csamt"] = atpda.txpda[i].itms[j].csamt;
                        // An item row is kept only when its four tax amounts add up to more than
                        // zero, so an item with iamt 0, camt 9, samt 9 and csamt 0 is kept while
                        // an all-zero item is dropped; the header is added either way.
                        if (atpda.txpda[i].itms[j].iamt + atpda.txpda[i].itms[j].camt + atpda.txpda[i].itms[j].samt + atpda.txpda[i].itms[j].csamt > 0)
                            tblitems.Rows.Add(dr1);
                    }
                }
                tblatpda.Rows.Add(dr);
            }
        }
        /// <summary>
        /// Loads advance adjustments into tblatpd, one header per txpd entry, storing sply_ty in
        /// typ and pos in cpty. Items go to tblitems as inv_type "ATPD" with invid i + 1.
        /// </summary>
        private void ReadATpd(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            var _jsonsetting = new JsonSerializerSettings();
            _jsonsetting.Formatting = Formatting.Indented;
            _jsonsetting.NullValueHandling = NullValueHandling.Ignore;
            getdtatpd gstrpd = JsonConvert.DeserializeObject<getdtatpd>(jstr, _jsonsetting);
            for (int i = 0; i < gstrpd.txpd.Length; i++)
            {
                DataRow dr = tblatpd.NewRow();
                dr["codeno"] = Codeno;
                dr["period"] = Period;
                dr["chksum"] = gstrpd.txpd[i].chksum;
                dr["typ"] = gstrpd.txpd[i].sply_ty;
                dr["cpty"] = gstrpd.txpd[i].pos;
                dr["invtype"] = "ATPD";
                // inum holds the zero-based entry index while invid is i + 1, so the first entry
                // has inum 0 and invid 1; each item copies both values.
                dr["inum"] = i;
                if (gstrpd.txpd[i].itms != null && gstrpd.txpd[i].itms.Length > 0)
                {
                    for(int j = 0; j < gstrpd.txpd[i].itms.Length;j++)
                    {
                        DataRow dr1 = tblitems.NewRow();
                        dr1["codeno"] = Codeno;
                        dr1["period"] = Period;
                        dr1["invid"] = i + 1;
                        dr1["inv_type"] = "ATPD";
                        dr1["num"] = j + 1;
                        dr1["inum"] = i;
                        dr1["supp_type"] = supp_type;
                        dr1["txval"] = gstrpd.txpd[i].itms[j].ad_amt.ToString();
                        // The rate goes to irt when the iamt text is not "0"; otherwise, when the
                        // rate's text is not "0", half of it goes to crt and to srt.
                        if (gstrpd.txpd[i].itms[j].iamt.ToString() != "0")
                            dr1["irt"] = gstrpd.txpd[i].itms[j].rt.ToString();
                        else if (gstrpd.txpd[i].itms[j].rt.ToString() != "0") 
                        {
                            dr1["crt"] = Convert.ToString(Convert.ToDouble(gstrpd.txpd[i].itms[j].rt) / 2);
                            dr1["srt"] = Convert.ToString(Convert.ToDouble(gstrpd.txpd[i].itms[j].rt) / 2);
                        }
                        dr1["iamt"] = gstrpd.txpd[i].itms[j].iamt.ToString();
                        dr1["camt"] = gstrpd.txpd[i].itms[j].camt.ToString();
                        dr1["samt"] = gstrpd.txpd[i].itms[j].samt.ToString();
                        dr1["csamt"] = gstrpd.txpd[i].itms[j].csamt.ToString();
                        tblitems.Rows.Add(dr1);
                    }
                }
                // supp_type and invid are set on the header after the item loop; the items compute
                // i + 1 themselves, so this order does not change them.
                dr["supp_type"] = supp_type;
                dr["invid"] = i + 1;
                tblatpd.Rows.Add(dr);
            }
        }
        /// <summary>
        /// Loads invoices from unregistered suppliers into tblinvoice, one row per invoice, with
        /// its items in tblitems as inv_type "b2bur". pos is written to both pos and state_cd.
        /// </summary>
        private void ReadB2bur(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            var _jsonsetting = new JsonSerializerSettings();
            _jsonsetting.Formatting = Formatting.Indented;
            _jsonsetting.NullValueHandling = NullValueHandling.Ignore;
            B2burClass b2burclass = JsonConvert.DeserializeObject<B2burClass>(jstr, _jsonsetting);
            // For Formno "4" the same text is read a second time as B2burClass1, and its b2bur
            // list replaces the inv list of the first group, so invoices of that layout are read
            // through b2bur[0]. If the first read yields no group, indexing b2bur[0] throws.
            if (Formno == "4")
            {
                B2burClass1 b2burclass1 = JsonConvert.DeserializeObject<B2burClass1>(jstr, _jsonsetting);
                b2burclass.b2bur[0].inv = b2burclass1.b2bur;
            }
            // As in ReadExpa, invid is reset here and numbered across all groups, so it is unique
            // within one call.
            invid = 0;
            for (int t = 0; t < b2burclass.b2bur.Count; t++)
            {
                for (int i = 0; i < b2burclass.b2bur[t].inv.Count; i++)
                {

                    DataRow dr = tblinvoice.NewRow();
                    invid = invid + 1;
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["invtype"] = "b2bur";
                    dr["chksum"] = b2burclass.b2bur[t].inv[i].chksum;
                    dr["idt"] = b2burclass.b2bur[t].inv[i].idt;
                    dr["val"] = b2burclass.b2bur[t].inv[i].val;
                    dr["supp_type"] = supp_type;
                    dr["pos"] = b2burclass.b2bur[t].inv[i].pos;
                    dr["state_cd"] = b2burclass.b2bur[t].inv[i].pos;
                    dr["inum"] = b2burclass.b2bur[t].inv[i].inum;
                    dr["invid"] = invid;
                    // Rows read for Formno "4" are marked with updby "R".
                    if (Formno == "4")
                        dr["updby"] = "R";
                    // The header is added before its items because it carries no totals from them.
                    tblinvoice.Rows.Add(dr);
                    if (b2burclass.b2bur[t].inv[i].itms != null && b2burclass.b2bur[t].inv[i].itms.Count > 0)
                    {


                        for (int count = 0; count < b2burclass.b2bur[t].inv[i].itms.Count; count++)
                        {
                            DataRow dr1 = tblitems.NewRow();
                            dr1["codeno"] = Codeno;
                            dr1["period"] = Period;
                            dr1["invid"] = invid;
                            dr1["inv_type"] = "b2bur";
                            // num and srno come from the item's own num in the JSON rather than
                            // from its position.
                            dr1["num"] = b2burclass.b2bur[t].inv[i].itms[count].num;
                            dr1["inum"] = b2burclass.b2bur[t].inv[i].inum;
                            dr1["srno"] = b2burclass.b2bur[t].inv[i].itms[count].num;
                            dr1["supp_type"] = supp_type;
                            dr1["txval"] = b2burclass.b2bur[t].inv[i].itms[count].itm_det.txval;
                            // irt gets the rate when the iamt text is neither "" nor "0".
                            // Otherwise crt and srt each get half the rate even when the rate is
                            // 0, which stores "0" in both.
                            if (b2burclass.b2bur[t].inv[i].itms[count].itm_det.iamt.ToString() != "" && b2burclass.b2bur[t].inv[i].itms[count].itm_det.iamt.ToString() != "0")
                            {
                                dr1["irt"] = Convert.ToDouble(b2burclass.b2bur[t].inv[i].itms[count].itm_det.rt);
                            }
                            else
                            {
                                dr1["crt"] = Convert.ToString(Convert.ToDouble(b2burclass.b2bur[t].inv[i].itms[count].itm_det.rt) / 2);
                                dr1["srt"] = Convert.ToString(Convert.ToDouble(b2burclass.b2bur[t].inv[i].itms[count].itm_det.rt) / 2);
                            }
                            // Each tax column is written only when the value's text is non-empty;
                            // if it is empty the column keeps the new row's default.
                            if (b2burclass.b2bur[t].inv[i].itms[count].itm_det.iamt.ToString() != "")
                                dr1["iamt"] = b2burclass.b2bur[t].inv[i].itms[count].itm_det.iamt.ToString();
                            if (b2burclass.b2bur[t].inv[i].itms[count].itm_det.camt.ToString() != "")
                                dr1["camt"] = b2burclass.b2bur[t].inv[i].itms[count].itm_det.camt.ToString();
                            if (b2burclass.b2bur[t].inv[i].itms[count].itm_det.samt.ToString() != "")
                                dr1["samt"] = b2burclass.b2bur[t].inv[i].itms[count].itm_det.samt.ToString();
                            if (b2burclass.b2bur[t].inv[i].itms[count].itm_det.csamt.ToString() != "")
                                dr1["csamt"] = b2burclass.b2bur[t].inv[i].itms[count].itm_det.csamt.ToString();

                            // Input tax credit fields from itc are read only when supp_type is
                            // "in" and Formno is "2"; in every other case itc is not touched.
                            if (supp_type == "in" && Formno == "2")
                            {
                                if (b2burclass.b2bur[t].inv[i].itms[count].itc.tx_i.ToString() != "")
                                    dr1["tx_i"] = b2burclass.b2bur[t].inv[i].itms[count].itc.tx_i.ToString();
                                if (b2burclass.b2bur[t].inv[i].itms[count].itc.tx_c.ToString() != "")
                                    dr1["tx_c"] = b2burclass.b2bur[t].inv[i].itms[count].itc.tx_c.ToString();
                                if (b2burclass.b2bur[t].inv[i].itms[count].itc.tx_s.ToString() != "")
                                    dr1["tx_s"] = b2burclass.b2bur[t].inv[i].itms[count].itc.tx_s.ToString();
                                if (b2burclass.b2bur[t].inv[i].itms[count].itc.tx_cs.ToString() != "")
                                    dr1["tx_cs"] = b2burclass.b2bur[t].inv[i].itms[count].itc.tx_cs.ToString();
                                if (b2burclass.b2bur[t].inv[i].itms[count].itc.elg.ToString() != "")
                                    dr1["elg"] = b2burclass.b2bur[t].inv[i].itms[count].itc.elg.ToString();

                            }
                            tblitems.Rows.Add(dr1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads TDS credits into tblTdsTcsIsd with invtype "tds", one row per entry, copying the
        /// deductor details and the deducted and tax amounts.
        /// </summary>
        private void ReadTds(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            var _jsonsetting = new JsonSerializerSettings();
            _jsonsetting.Formatting = Formatting.Indented;
            _jsonsetting.NullValueHandling = NullValueHandling.Ignore;
            GSTR2TdS gstr2tds = JsonConvert.DeserializeObject<GSTR2TdS>(jstr, _jsonsetting);
            // A document with no tds array adds nothing.
            if (gstr2tds.tds == null)
                return;
            for (int i = 0; i < gstr2tds.tds.Count; i++)
            {
                DataRow dr = this.tblTdsTcsIsd.NewRow();
                dr["codeno"] = Codeno;
                dr["period"] = Period;
                dr["invtype"] = "tds";
                dr["amt_ded"] = gstr2tds.tds[i].amt_ded;
                dr["deductor_name"] = gstr2tds.tds[i].deductor_name;
                dr["samt"] = gstr2tds.tds[i].samt;
                dr["month"] = gstr2tds.tds[i].month;
                dr["gstin_ded"] = gstr2tds.tds[i].gstin_ded;
                dr["camt"] = gstr2tds.tds[i].camt;
                dr["iamt"] = gstr2tds.tds[i].iamt;
                dr["gstin_deductor"] = gstr2tds.tds[i].gstin_deductor;
                this.tblTdsTcsIsd.Rows.Add(dr);
            }
        }
        /// <summary>
        /// Loads TCS entries into the same tblTdsTcsIsd table with invtype "tcs". sup_name is
        /// stored in deductor_name, sup_gstin in gstin_deductor and amt in amt_ded, so TDS, TCS and
        /// ISD rows share those columns and are told apart only by invtype.
        /// </summary>
        private void ReadTcs(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            var _jsonsetting = new JsonSerializerSettings();
            _jsonsetting.Formatting = Formatting.Indented;
            _jsonsetting.NullValueHandling = NullValueHandling.Ignore;
            GSTR2TcS gstr2tcs = JsonConvert.DeserializeObject<GSTR2TcS>(jstr, _jsonsetting);
            // A document with no tcs array adds nothing.
            if (gstr2tcs.tcs == null)
                return;
            for (int i = 0; i < gstr2tcs.tcs.Count; i++)
            {
                DataRow dr = this.tblTdsTcsIsd.NewRow();
                dr["codeno"] = Codeno;
                dr["period"] = Period;
                dr["invtype"] = "tcs";
                dr["samt"] = gstr2tcs.tcs[i].samt;
                dr["deductor_name"] = gstr2tcs.tcs[i].sup_name;
                dr["gstin_deductor"] = gstr2tcs.tcs[i].sup_gstin;
                dr["amt_ded"] = gstr2tcs.tcs[i].amt;
                dr["camt"] = gstr2tcs.tcs[i].camt;
                dr["iamt"] = gstr2tcs.tcs[i].iamt;
                dr["month"] = gstr2tcs.tcs[i].month;
                dr["flag"] = gstr2tcs.tcs[i].flag;
                dr["retsupU"] = gstr2tcs.tcs[i].retsupU;
                dr["supU"] = gstr2tcs.tcs[i].supU;
                dr["supR"] = gstr2tcs.tcs[i].supR;
                dr["grossSup"] = gstr2tcs.tcs[i].grossSup;
                dr["grossRetSup"] = gstr2tcs.tcs[i].grossRetSup;
                dr["retsupR"] = gstr2tcs.tcs[i].retsupR;
                dr["chksum"] = gstr2tcs.tcs[i].chksum;
                this.tblTdsTcsIsd.Rows.Add(dr);
            }
        }
        /// <summary>
        /// Loads ISD credits into tblTdsTcsIsd with invtype "isd", one row for each document in
        /// each isd group. The group's ctin is stored in gstin_deductor on every document row.
        /// </summary>
        private void ReadIsd(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            var _jsonsetting = new JsonSerializerSettings();
            _jsonsetting.Formatting = Formatting.Indented;
            _jsonsetting.NullValueHandling = NullValueHandling.Ignore;
            GSTR2ISD gstr2isd = JsonConvert.DeserializeObject<GSTR2ISD>(jstr, _jsonsetting);
            for (int i = 0; i < gstr2isd.isd.Count; i++)
            {
                for(int j = 0; j < gstr2isd.isd[i].doclist.Count; j++)
                {
                    DataRow dr = tblTdsTcsIsd.NewRow();
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["invtype"] = "isd";
                    dr["samt"] = gstr2isd.isd[i].doclist[j].samt;
                    dr["camt"] = gstr2isd.isd[i].doclist[j].camt;
                    dr["iamt"] = gstr2isd.isd[i].doclist[j].iamt;
                    dr["cess"] = gstr2isd.isd[i].doclist[j].cess;
                    dr["isd_docty"] = gstr2isd.isd[i].doclist[j].isd_docty;
                    dr["docnum"] = gstr2isd.isd[i].doclist[j].docnum;
                    dr["gstin_deductor"] = gstr2isd.isd[i].ctin;
                    dr["chksum"] = gstr2isd.isd[i].doclist[j].chksum;
                    dr["itc_elg"] = gstr2isd.isd[i].doclist[j].itc_elg;

                    // docdt may use "/" or "-" as separator; after "/" is turned into "-", the
                    // three parts are read as day, month and year. The DateTime constructor throws
                    // on an impossible day or month, and fewer than three parts fail on the index.
                    string[] d = gstr2isd.isd[i].doclist[j].docdt.Replace("/", "-").Split('-');
                    // The date is rewritten as a two-digit day, the month abbreviation from the
                    // current culture and a four-digit year, joined by "-".
                    dr["docdt"] = new DateTime(Convert.ToInt32(d[2]), Convert.ToInt32(d[1]), Convert.ToInt32(d[0])).ToString("dd-MMM-yyyy");
                    tblTdsTcsIsd.Rows.Add(dr);
                }
            }
        }
    }
}
