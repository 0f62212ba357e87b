/*
 * Reads one filing's stored JSON sections and flattens them into an invoice table and an item
 * table, then bulk-copies the result into three SQL Server tables; the filing is chosen by code
 * number, period and form number. ReadJsonAnx2 drives the run in a fixed order: it fetches one row
 * of JSON text through a stored procedure, builds both table schemas, hands each non-empty section
 * to its parser, splits invoices from notes, calls a second procedure and then writes. The four
 * parsers share instance fields for the counterparty, the loop positions, the running tax totals
 * and two id counters. They therefore run one after another on one instance, and the ids they
 * assign depend on call order. The nested classes are the shapes Newtonsoft binds each section's
 * JSON to.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;





namespace GSTRJson
{
    /// <summary>
    /// One instance serves one filing key. Its parse methods write into the same two DataTables and
    /// share cursor and total fields, so the instance is not meant to run two imports at once.
    /// </summary>
    public class GSTRAnnx2 : GSTR
    {

        /// <summary>
        /// Property names match the JSON keys, so Newtonsoft binds them by name. Each section has a
        /// RootObject holding one list named after its top-level key, for example {"b2b":[...]}.
        /// </summary>
        public class JsonAnx2
        {
            #region b2b

            /// <summary>
            /// Nesting is RootObject.b2b, then one B2b per counterparty ctin, then its docs, each
            /// with a doc header and an items list.
            /// </summary>
            public class b2bJsn
            {


                /// <summary>
                /// Document header. num and dt go to inum/idt for invoices or nt_num/nt_dt for
                /// notes; dt must be dd-MM-yyyy to parse.
                /// </summary>
                public class Doc2
                {
                    public string num { get; set; }
                    public string dt { get; set; }
                    /// <summary>
                    /// Copied into the invoice row's val column as given; it is not checked against
                    /// the item totals.
                    /// </summary>
                    public double val { get; set; }
                }

                /// <summary>
                /// A positive igst makes the parser store rate whole as the IGST rate; otherwise
                /// rate is halved into CGST and SGST rates.
                /// </summary>
                public class Item
                {
                    public string hsn { get; set; }
                    public double txval { get; set; }
                    public double rate { get; set; }
                    public double igst { get; set; }
                    public double sgst { get; set; }
                    public double cgst { get; set; }
                    public double cess { get; set; }
                }

                /// <summary>
                /// doctyp "I" marks an invoice and any other value a note; this decides which
                /// number and date columns are filled and which id counter advances.
                /// </summary>
                public class Doc
                {
                    public string doctyp { get; set; }
                    public double diffprcnt { get; set; }
                    public string sec7act { get; set; }
                    public string rfndelg { get; set; }
                    public string action { get; set; }
                    public string cfs { get; set; }
                    public string pos { get; set; }
                    public string itcent { get; set; }
                    /// <summary>
                    /// Parsed with the same dd-MM-yyyy pattern as doc.dt; a null or differently
                    /// formatted value makes ParseExact throw.
                    /// </summary>
                    public string uplddt { get; set; }
                    public string chksum { get; set; }
                    /// <summary>
                    /// Read without a null check, so every b2b document must carry a doc object.
                    /// </summary>
                    public Doc2 doc { get; set; }
                    /// <summary>
                    /// Also read without a null check; an empty list is accepted and yields an
                    /// invoice row with zero totals.
                    /// </summary>
                    public List<Item> items { get; set; }
                }

                public class B2b
                {
                    public string ctin { get; set; }
                    public List<Doc> docs { get; set; }
                }

                public class RootObject
                {
                    public List<B2b> b2b { get; set; }
                }

            }
            #endregion

            #region de

            /// <summary>
            /// As in b2b, the document value and item amounts here are declared double.
            /// </summary>
            public class deJsn
            {
                public class Doc2
                {
                    public string num { get; set; }
                    public string dt { get; set; }
                    public double val { get; set; }
                }

                public class Item
                {
                    public string hsn { get; set; }
                    public double txval { get; set; }
                    public double rate { get; set; }
                    public double igst { get; set; }
                    public double sgst { get; set; }
                    public double cgst { get; set; }
                    public double cess { get; set; }
                }

                public class Doc
                {
                    public string doctyp { get; set; }
                    public double diffprcnt { get; set; }
                    public string sec7act { get; set; }
                    public string rfndelg { get; set; }
                    public string action { get; set; }
                    public string pos { get; set; }
                    public string cfs { get; set; }
                    public string chksum { get; set; }
                    public string clmrfnd { get; set; }
                    public string itcent { get; set; }
                    public string uplddt { get; set; }
                    public Doc2 doc { get; set; }
                    public List<Item> items { get; set; }
                }

                public class De
                {
                    public string ctin { get; set; }
                    public List<Doc> docs { get; set; }
                }

                public class RootObject
                {
                    public List<De> de { get; set; }
                }
            }
            #endregion

            #region sezwop

            /// <summary>
            /// Items in this section carry only hsn, txval and rate, with no tax amounts. The
            /// upload date key is upldt rather than uplddt, and the property name must match the
            /// JSON key to bind.
            /// </summary>
            public class sezwopJsn
            {
                public class Doc2
                {
                    public string num { get; set; }
                    public string dt { get; set; }
                    public double val { get; set; }
                }

                public class Item
                {
                    public string hsn { get; set; }
                    public double txval { get; set; }
                    public double rate { get; set; }
                }

                public class Doc
                {
                    public string doctyp { get; set; }
                    public string rfndelg { get; set; }
                    public string pos { get; set; }
                    public string action { get; set; }
                    public string cfs { get; set; }
                    public string chksum { get; set; }
                    public string itcent { get; set; }
                    public string upldt { get; set; }
                    public Doc2 doc { get; set; }
                    public List<Item> items { get; set; }
                }

                public class Sezwop
                {
                    public string ctin { get; set; }
                    public List<Doc> docs { get; set; }
                }

                public class RootObject
                {
                    /// <summary>
                    /// If the JSON lacks the sezwop key, this stays null and AnxSezWOP fails on its
                    /// Count.
                    /// </summary>
                    public List<Sezwop> sezwop { get; set; }
                }
            }
            #endregion

            #region itcsum

            /// <summary>
            /// A flat list of summary entries, each with an action, a value and tax amounts; there
            /// is no counterparty and no item level.
            /// </summary>
            public class itcsumJsn
            {

                public class Itcsum
                {
                    public string action { get; set; }
                    public double val { get; set; }
                    public double igst { get; set; }
                    public double sgst { get; set; }
                    public double cgst { get; set; }
                    public double cess { get; set; }
                }

                public class RootObject
                {
                    public List<Itcsum> itcsum { get; set; }
                }
            }
            #endregion

            #region sezwp

            /// <summary>
            /// Items have igst and cess but no sgst or cgst. The Doc adds diffprcnt and clmrfnd,
            /// and uses the upldt key like sezwop.
            /// </summary>
            public class sezwpJsn
            {
                public class Doc2
                {
                    public string num { get; set; }
                    public string dt { get; set; }
                    public double val { get; set; }
                }

                public class Item
                {
                    public string hsn { get; set; }
                    public double txval { get; set; }
                    public double rate { get; set; }
                    public double igst { get; set; }
                    public double cess { get; set; }
                }

                public class Doc
                {
                    public double diffprcnt { get; set; }
                    public string doctyp { get; set; }
                    public string rfndelg { get; set; }
                    public string pos { get; set; }
                    public string action { get; set; }
                    public string cfs { get; set; }
                    public string chksum { get; set; }
                    public string clmrfnd { get; set; }
                    public string itcent { get; set; }
                    public string upldt { get; set; }
                    public Doc2 doc { get; set; }
                    public List<Item> items { get; set; }
                }

                public class Sezwp
                {
                    public string ctin { get; set; }
                    public List<Doc> docs { get; set; }
                }

                public class RootObject
                {
                    public List<Sezwp> sezwp { get; set; }
                }
            }
            #endregion

        }

        #region JSON tableSchema
        /// <summary>
        /// Columns are the union of the fields the four parsers write; each parser fills only its
        /// subset and leaves the rest DBNull. Adding a column name that already exists throws
        /// DuplicateNameException, so this can run only once per instance.
        /// </summary>
        private void CreateTableJson()
        {
            //JSON TABLES
            TblInvoice.Columns.AddRange(new DataColumn[29] { new DataColumn("codeno",typeof(string)),new DataColumn("formNo",typeof(string)),new DataColumn("period",typeof(int)),new DataColumn("invtype",typeof(string)),new DataColumn("invid",typeof(int)),new DataColumn("ctin",typeof(string)),new DataColumn("doctyp",typeof(string)),new DataColumn("diffprcnt",typeof(decimal)),
                                                                                        new DataColumn("sec7act",typeof(string)),new DataColumn("rfndelg",typeof(string)),new DataColumn("ActionToFile",typeof(string)),new DataColumn("cfs",typeof(string)),new DataColumn("pos",typeof(string)),new DataColumn("itcent",typeof(string)),
                                                                                        new DataColumn("uplddt",typeof(DateTime)),new DataColumn("chksum",typeof(string)),new DataColumn("inum",typeof(string)),new DataColumn("idt",typeof(DateTime)),new DataColumn("val",typeof(decimal)),
                                                                                        new DataColumn("txval",typeof(decimal)),new DataColumn("iamt",typeof(decimal)),new DataColumn("supp_type",typeof(string)),new DataColumn("samt",typeof(decimal)),new DataColumn("camt",typeof(decimal)),new DataColumn("clmrfnd",typeof(string)),new DataColumn("ntty",typeof(string)),new DataColumn("nt_num",typeof(string)),new DataColumn("nt_dt",typeof(DateTime)),new DataColumn("csamt",typeof(decimal))});

            // Items link to invoice rows through invId together with doctyp. Invoices and notes
            // number from separate counters, so an invId alone can match both an invoice and a
            // note.
            TblItems.Columns.AddRange(new DataColumn[16] { new DataColumn("codeno",typeof(string)),new DataColumn("formNo",typeof(string)),new DataColumn("period",typeof(int)),new DataColumn("invId",typeof(int)),new DataColumn("inv_type",typeof(string)),new DataColumn("hsn_sc",typeof(string)),new DataColumn("txval",typeof(decimal)),
                                                                                            new DataColumn("iamt",typeof(decimal)),new DataColumn("irt",typeof(string)),new DataColumn("crt",typeof(decimal)),new DataColumn("srt",typeof(decimal)),new DataColumn("samt",typeof(decimal)),new DataColumn("camt",typeof(decimal)),new DataColumn("csamt",typeof(decimal)),
                                                                                            new DataColumn("supp_type",typeof(string)),new DataColumn("doctyp",typeof(string))});

        }
        # endregion

        /// <summary>
        /// inId and ntId start at 1 and are only ever incremented, so numbering runs on across
        /// every section parsed by this instance. cTin holds the counterparty of the group being
        /// walked.
        /// </summary>
        private EvraNia.CommFunctions.dataConnSQL dcn; private DataTable TblInvoice = new DataTable(), TblItems = new DataTable(); private int dbId, Year; private string cTin = "", sCodeNo; private int Period, iCnt, inId = 1, ntId = 1; private string FormNo;
        /// <summary>
        /// dInv and dItm are the rows under construction, and iX and _iTm are loop positions. The T
        /// totals start at 0 and each parser zeroes them after adding a document, so they hold one
        /// document's sums at a time.
        /// </summary>
        private System.Data.DataRow dInv, dItm; private int iX, _iTm; private double TtxVal, Tigst, Tsgst, Tcgst, Tcess;
        /// <summary>
        /// Configured in ReadJsonAnx2 before any parse; a parser called directly before that runs
        /// with default settings.
        /// </summary>
        private JsonSerializerSettings _jss = new JsonSerializerSettings();

        /// <summary>
        /// Only stores the filing keys and builds the data helper from dbId and Year; nothing is
        /// read until ReadJsonAnx2. Rows written later carry the literal form number "anx2", while
        /// FormNo is used only in the fetch query.
        /// </summary>
        public GSTRAnnx2(int _dbId, int _Year, string _sCodeNo, int _Period, string _FormNo) { dbId = _dbId; Year = _Year; sCodeNo = _sCodeNo; Period = _Period; FormNo = _FormNo; dcn = new EvraNia.CommFunctions.dataConnSQL(dbId, Year); }


        #region new Converter JSON Anx2Boolean
        /// <summary>
        /// Parsing happens before the reset call, so a parse exception (bad date, missing list)
        /// stops the run with the stored rows untouched.
        /// </summary>
        public void ReadJsonAnx2()
        {
            //***********For Json Testing**************

            //dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", "UPJSON", sCodeNo, Period, FormNo, "B2B", "{\"b2b\":[{\"ctin\":\"33GSPTN0661G1ZC\",\"docs\":[{\"doctyp\":\"I\",\"diffprcnt\":0,\"sec7act\":\"N\",\"rfndelg\":\"Y\",\"action\":\"N\",\"cfs\":\"NF\",\"pos\":\"33\",\"itcent\":\"Y\",\"itcentedtbl\":\"N\",\"uplddt\":\"10-10-2019\",\"chksum\":\"0dbdc754fbb79bf3eba1207a9bd0e21d27d3bf0935eaf8d58a29f0db32cef279\",\"doc\":{\"num\":\"B2B-01\",\"dt\":\"01-06-2019\",\"val\":52500},\"items\":[{\"hsn\":\"08131000\",\"txval\":50000,\"rate\":5,\"sgst\":1250,\"cgst\":1250,\"cess\":0}]}]}]}");

            DataSet g = dcn.FillDataset("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO", "GETJSON", sCodeNo, Period, FormNo); if (g.Tables[0].Rows.Count == 0) { return; }

            // Only the first row of the first result table is read. A NULL column yields an empty
            // string through DBNull.ToString, so its section is skipped below. The early return
            // above comes before the schema is built, so an empty result adds no columns and makes
            // no reset call.
            string B2B = g.Tables[0].Rows[0]["b2b"].ToString();
            string DE = g.Tables[0].Rows[0]["de"].ToString();
            string ISDC = g.Tables[0].Rows[0]["ISDC"].ToString();
            string ITC = g.Tables[0].Rows[0]["ITC"].ToString();
            string SEZWOP = g.Tables[0].Rows[0]["SEZWOP"].ToString();
            string SEZWP = g.Tables[0].Rows[0]["SEZWP"].ToString();
            // Must run before the parsers, because NewRow only creates the columns defined here
            // and assigning to an absent column throws.
            CreateTableJson();
            // During deserialization, Ignore leaves a property at its default when the JSON value
            // is null, for example 0 for a double amount. Indented affects only serialization.
            _jss.NullValueHandling = NullValueHandling.Ignore; _jss.Formatting = Formatting.Indented;
            // Call order fixes the ids: with two B2B invoices numbered 2 and 3, the first DE
            // invoice gets 4, and SEZWOP and SEZWP continue from there.
            if (!string.IsNullOrEmpty(B2B)) { AnxB2b(B2B); }
            if (!string.IsNullOrEmpty(DE)) { AnxDE(DE); }
            if (!string.IsNullOrEmpty(SEZWOP)) { AnxSezWOP(SEZWOP); }
            if (!string.IsNullOrEmpty(SEZWP)) { AnxSezWP(SEZWP); }

            //*********** Json End **************

            //*********** Output tables for Json **************
            #region B2b
            DataView tmpv = TblInvoice.DefaultView; tmpv.RowFilter = "doctyp='I'"; DataTable TblInvv = tmpv.ToTable();
            // The filter looks only at doctyp, so invoices of every invtype (B2B, DE, SEZWOP,
            // SEZWP) land in this table. Rows whose doctyp is neither I, C nor D reach neither
            // output. The note columns are dropped because invoices carry inum/idt instead.
            TblInvv.Columns.Remove("doctyp"); TblInvv.Columns.Remove("ntty"); TblInvv.Columns.Remove("nt_num"); TblInvv.Columns.Remove("nt_dt");
            #endregion
            #region CDNR
            // Reuses the same DefaultView with a new filter; ToTable copies the matching rows, so
            // TblInvv is not affected.
            tmpv.RowFilter = "doctyp='C' or doctyp='D'";
            // ntty keeps the document type after doctyp is dropped, since every parser copies
            // doctyp into it. inum and idt stay as empty columns for notes.
            DataTable TblInvvCdnr = tmpv.ToTable(); TblInvvCdnr.Columns.Remove("doctyp");
            #endregion

            //INT Reset All Data
            dcn.ExecNonQry("usp_ngst_Annx1Json", "@QryTyp~@CodeNo~@supply_type~@period~@formno", 2, sCodeNo, "IN", Period, "anx2");

            #region Bulk Copy Tables
            // One SqlBulkCopy serves all three destinations and is disposed when the block ends.
            // The reset call above and each WriteToServer run as separate operations, so a failure
            // in a later copy leaves the reset and any earlier copies in effect.
            using (SqlBulkCopy s = new SqlBulkCopy(new EvraNia.Function.Function().GetDatabaseConnection(dbId, Year).ConnectionStringWithoutCredentials))
            {
                #region tbl_gst_invoiceb2b_json
                // BulkCopyTimeout is in seconds and applies to each WriteToServer call.
                s.DestinationTableName = "tbl_gst_invoiceb2b_json"; s.BulkCopyTimeout = 1000;
                // Each getmap entry is treated as "source,destination" split on commas; only the
                // first two parts are used.
                foreach (string m in getmap(TblInvv))
                {
                    String[] ma = m.Split(',');
                    s.ColumnMappings.Add(ma[0], ma[1]);
                }
                s.WriteToServer(TblInvv);
                // Cleared so the next destination starts without mappings left over from this
                // table.
                s.ColumnMappings.Clear();
                #endregion
                #region tbl_gst_cdnr_json
                // Credit and debit notes from all sections, keyed by their own ntId numbering.
                s.DestinationTableName = "tbl_gst_cdnr_json"; s.BulkCopyTimeout = 1000;
                foreach (string m in getmap(TblInvvCdnr))
                {
                    String[] ma = m.Split(',');
                    s.ColumnMappings.Add(ma[0], ma[1]);
                }
                s.WriteToServer(TblInvvCdnr);
                s.ColumnMappings.Clear();
                #endregion
                #region tbl_gst_GSTN_inv_Item
                // Every item parsed goes here, whether it belongs to an invoice or a note and
                // whatever its section.
                s.DestinationTableName = "tbl_gst_GSTN_inv_Item"; s.BulkCopyTimeout = 1000;
                foreach (string m in getmap(TblItems))
                {
                    String[] ma = m.Split(',');
                    s.ColumnMappings.Add(ma[0], ma[1]);
                }
                s.WriteToServer(TblItems);
                s.ColumnMappings.Clear();
                #endregion
            }
            #endregion
        }
        #endregion
        /// <summary>
        /// Needs CreateTableJson to have run, because the rows are built against its columns. Walks
        /// counterparty, then document, then item, adding one TblInvoice row per document and one
        /// TblItems row per item.
        /// </summary>
        public void AnxB2b(string B2B)
        {
            // A JSON text without the b2b key leaves the list null, and the Count below then
            // throws.
            JsonAnx2.b2bJsn.RootObject jsnB2b = JsonConvert.DeserializeObject<JsonAnx2.b2bJsn.RootObject>(B2B, _jss);
            iCnt = 0; while (iCnt < jsnB2b.b2b.Count) { cTin = jsnB2b.b2b[iCnt].ctin;
                iX = 0; while (iX < jsnB2b.b2b[iCnt].docs.Count) { dInv = TblInvoice.NewRow();
                    dInv["doctyp"] = jsnB2b.b2b[iCnt].docs[iX].doctyp;
                    // The id is the counter plus one, and the counter is then incremented: with
                    // inId at 1 the invoice gets invid 2 and inId becomes 2. Notes draw from ntId
                    // in the same way, so an invoice and a note can share an id.
                    if (jsnB2b.b2b[iCnt].docs[iX].doctyp == "I") { dInv["invid"] = (inId++ + 1); dInv["inum"] = jsnB2b.b2b[iCnt].docs[iX].doc.num; dInv["idt"] = DateTime.ParseExact(jsnB2b.b2b[iCnt].docs[iX].doc.dt, "dd-MM-yyyy", CultureInfo.InvariantCulture); }
                    else { dInv["nt_num"] = jsnB2b.b2b[iCnt].docs[iX].doc.num; dInv["nt_dt"] = DateTime.ParseExact(jsnB2b.b2b[iCnt].docs[iX].doc.dt, "dd-MM-yyyy", CultureInfo.InvariantCulture); dInv["invid"] = (ntId++ + 1); }
                    // ntty repeats doctyp so the notes table keeps the type once doctyp is removed
                    // there.
                    dInv["ntty"] = dInv["doctyp"].ToString(); dInv["codeno"] = sCodeNo; dInv["formno"] = "anx2"; dInv["invtype"] = "B2B"; dInv["period"] = Period; dInv["ctin"] = cTin; dInv["supp_type"] = "IN";
                    dInv["diffprcnt"] = jsnB2b.b2b[iCnt].docs[iX].diffprcnt; dInv["sec7act"] = jsnB2b.b2b[iCnt].docs[iX].sec7act; dInv["rfndelg"] = jsnB2b.b2b[iCnt].docs[iX].rfndelg;
                    dInv["ActionToFile"] = jsnB2b.b2b[iCnt].docs[iX].action; dInv["cfs"] = jsnB2b.b2b[iCnt].docs[iX].cfs; dInv["pos"] = jsnB2b.b2b[iCnt].docs[iX].pos;
                    dInv["itcent"] = jsnB2b.b2b[iCnt].docs[iX].itcent; dInv["uplddt"] = DateTime.ParseExact(jsnB2b.b2b[iCnt].docs[iX].uplddt, "dd-MM-yyyy", CultureInfo.InvariantCulture); dInv["chksum"] = jsnB2b.b2b[iCnt].docs[iX].chksum;
                    // val comes from the header; txval and the tax columns are filled later from
                    // the item sums, not from the header.
                    dInv["val"] = jsnB2b.b2b[iCnt].docs[iX].doc.val;
                    // Each item takes the id of the document row being built, so items and their
                    // document share invid and doctyp.
                    _iTm = 0; while (_iTm < jsnB2b.b2b[iCnt].docs[iX].items.Count) { dItm = TblItems.NewRow(); dItm["invid"] = Convert.ToInt32(dInv["invid"]);
                        dItm["codeno"] = sCodeNo; dItm["formNo"] = "anx2"; dItm["period"] = Period;
                        dItm["supp_type"] = "IN"; dItm["doctyp"] = dInv["doctyp"].ToString(); dItm["inv_type"] = dInv["invtype"].ToString();
                        dItm["hsn_sc"] = jsnB2b.b2b[iCnt].docs[iX].items[_iTm].hsn; dItm["txval"] = jsnB2b.b2b[iCnt].docs[iX].items[_iTm].txval; TtxVal += jsnB2b.b2b[iCnt].docs[iX].items[_iTm].txval;
                        // With rate 5 and igst 0, crt and srt each get 2.5 and irt stays empty;
                        // with igst above 0, irt gets 5 and crt/srt stay empty. A zero or negative
                        // igst takes the split branch.
                        if (jsnB2b.b2b[iCnt].docs[iX].items[_iTm].igst > 0) { dItm["irt"] = jsnB2b.b2b[iCnt].docs[iX].items[_iTm].rate; } else { dItm["crt"] = jsnB2b.b2b[iCnt].docs[iX].items[_iTm].rate / 2.0; dItm["srt"] = jsnB2b.b2b[iCnt].docs[iX].items[_iTm].rate / 2.0; }
                        // Each amount is stored on the item and added into that document's running
                        // total.
                        dItm["iamt"] = jsnB2b.b2b[iCnt].docs[iX].items[_iTm].igst; Tigst += jsnB2b.b2b[iCnt].docs[iX].items[_iTm].igst;
                        dItm["samt"] = jsnB2b.b2b[iCnt].docs[iX].items[_iTm].sgst;Tsgst += jsnB2b.b2b[iCnt].docs[iX].items[_iTm].sgst;
                        dItm["camt"] = jsnB2b.b2b[iCnt].docs[iX].items[_iTm].cgst;Tcgst += jsnB2b.b2b[iCnt].docs[iX].items[_iTm].cgst;
                        dItm["csamt"] = jsnB2b.b2b[iCnt].docs[iX].items[_iTm].cess;Tcess += jsnB2b.b2b[iCnt].docs[iX].items[_iTm].cess;
                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    // Writes the sums once all items are added; for two items of txval 50000 and
                    // 20000 the document gets txval 70000. A document with no items gets zeros.
                    dInv["txval"]   = TtxVal;  dInv["iamt"] = Tigst;   dInv["samt"] = Tsgst;   dInv["camt"] = Tcgst;   dInv["csamt"] = Tcess;
                    // Totals are zeroed only after the row is added, so the next document starts
                    // from 0.
                    TblInvoice.Rows.Add(dInv); TtxVal = 0;  Tigst = 0; Tsgst = 0; Tcgst = 0; Tcess = 0;
                iX++; }
            iCnt++; }
        }

        /// <summary>
        /// Same flattening as b2b, with invtype "DE" and the extra clmrfnd field. The item
        /// amounts are added into the double totals.
        /// </summary>
        public void AnxDE(string DE)
        {
            // Same walk as AnxB2b. Items take inv_type from the literal "DE" rather than from the
            // invoice row.
            JsonAnx2.deJsn.RootObject jsnDE = JsonConvert.DeserializeObject<JsonAnx2.deJsn.RootObject>(DE, _jss);
            iCnt = 0; while (iCnt < jsnDE.de.Count) { cTin = jsnDE.de[iCnt].ctin;
                iX = 0; while (iX < jsnDE.de[iCnt].docs.Count) { dInv = TblInvoice.NewRow();
                    dInv["doctyp"] = jsnDE.de[iCnt].docs[iX].doctyp;
                    // inId and ntId carry on from wherever the B2B pass left them.
                    if (jsnDE.de[iCnt].docs[iX].doctyp == "I") { dInv["invid"] = (inId++ + 1); dInv["inum"] = jsnDE.de[iCnt].docs[iX].doc.num; dInv["idt"] = DateTime.ParseExact(jsnDE.de[iCnt].docs[iX].doc.dt, "dd-MM-yyyy", CultureInfo.InvariantCulture); }
                    else { dInv["nt_num"] = jsnDE.de[iCnt].docs[iX].doc.num; dInv["nt_dt"] = DateTime.ParseExact(jsnDE.de[iCnt].docs[iX].doc.dt, "dd-MM-yyyy", CultureInfo.InvariantCulture); dInv["invid"] = (ntId++ + 1); }
                    dInv["ntty"] = dInv["doctyp"].ToString(); dInv["codeno"] = sCodeNo; dInv["formNo"] = "anx2"; dInv["period"] = Period; dInv["invtype"] = "DE";
                    dInv["ctin"] = cTin; dInv["diffprcnt"] = jsnDE.de[iCnt].docs[iX].diffprcnt; dInv["supp_type"] = "IN"; dInv["sec7act"] = jsnDE.de[iCnt].docs[iX].sec7act;
                    // clmrfnd is written only by this parser and AnxSezWP; rows from other
                    // sections leave it DBNull.
                    dInv["rfndelg"] = jsnDE.de[iCnt].docs[iX].rfndelg; dInv["clmrfnd"] = jsnDE.de[iCnt].docs[iX].clmrfnd; dInv["ActionToFile"] = jsnDE.de[iCnt].docs[iX].action;
                    dInv["cfs"] = jsnDE.de[iCnt].docs[iX].cfs; dInv["pos"] = jsnDE.de[iCnt].docs[iX].pos;dInv["itcent"] = jsnDE.de[iCnt].docs[iX].itcent;
                    dInv["uplddt"] = DateTime.ParseExact(jsnDE.de[iCnt].docs[iX].uplddt, "dd-MM-yyyy", CultureInfo.InvariantCulture); dInv["chksum"] = jsnDE.de[iCnt].docs[iX].chksum;dInv["val"] = jsnDE.de[iCnt].docs[iX].doc.val;
                    _iTm = 0;
                    while (_iTm < jsnDE.de[iCnt].docs[iX].items.Count) {  dItm = TblItems.NewRow();
                        // Converts the id back from the row so each item carries its document's
                        // number.
                        int vid = Convert.ToInt32(dInv["invid"]); dItm["invid"] = vid; dItm["codeno"] = sCodeNo; dItm["formNo"] = "anx2";dItm["period"] = Period;dItm["inv_type"] = "DE";dItm["doctyp"] = dInv["doctyp"].ToString();
                        dItm["supp_type"] = "IN"; dItm["hsn_sc"] = jsnDE.de[iCnt].docs[iX].items[_iTm].hsn; dItm["txval"] = jsnDE.de[iCnt].docs[iX].items[_iTm].txval; TtxVal += jsnDE.de[iCnt].docs[iX].items[_iTm].txval;
                        // Same rate split as B2B: a positive igst keeps the full rate as irt;
                        // otherwise half goes to crt and half to srt.
                        if (jsnDE.de[iCnt].docs[iX].items[_iTm].igst > 0) { dItm["irt"] = jsnDE.de[iCnt].docs[iX].items[_iTm].rate; }  else { dItm["crt"] = jsnDE.de[iCnt].docs[iX].items[_iTm].rate / 2.0; dItm["srt"] = jsnDE.de[iCnt].docs[iX].items[_iTm].rate / 2.0; }
                        dItm["iamt"] = jsnDE.de[iCnt].docs[iX].items[_iTm].igst; Tigst += jsnDE.de[iCnt].docs[iX].items[_iTm].igst;
                        dItm["samt"] = jsnDE.de[iCnt].docs[iX].items[_iTm].sgst; Tsgst += jsnDE.de[iCnt].docs[iX].items[_iTm].sgst;
                        dItm["camt"] = jsnDE.de[iCnt].docs[iX].items[_iTm].cgst; Tcgst += jsnDE.de[iCnt].docs[iX].items[_iTm].cgst;
                        dItm["csamt"] = jsnDE.de[iCnt].docs[iX].items[_iTm].cess;Tcess += jsnDE.de[iCnt].docs[iX].items[_iTm].cess;
                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    // The document's txval and tax columns hold the sums of its items.
                    dInv["txval"] = TtxVal; dInv["iamt"] = Tigst; dInv["samt"] = Tsgst;dInv["camt"] = Tcgst; dInv["csamt"] = Tcess;
                    TblInvoice.Rows.Add(dInv);TtxVal = 0; Tigst = 0; Tsgst = 0; Tcgst = 0; Tcess = 0;
                iX++; }
            iCnt++; }
        }

        /// <summary>
        /// The document header is not read here, so inum, idt, nt_num, nt_dt, val, diffprcnt and
        /// sec7act stay DBNull on these rows.
        /// </summary>
        public void AnxSezWOP(string SEZWOP)
        {
            JsonAnx2.sezwopJsn.RootObject jsnSezWOP = JsonConvert.DeserializeObject<JsonAnx2.sezwopJsn.RootObject>(SEZWOP, _jss);
            iCnt = 0;
            while (iCnt < jsnSezWOP.sezwop.Count)
            {
                cTin = jsnSezWOP.sezwop[iCnt].ctin;
                iX = 0;
                while (iX < jsnSezWOP.sezwop[iCnt].docs.Count)
                {

                    dInv = TblInvoice.NewRow();
                    dInv["doctyp"] = jsnSezWOP.sezwop[iCnt].docs[iX].doctyp;
                    // The counter still advances by doctyp, even though no number or date is
                    // stored for the document.
                    if (jsnSezWOP.sezwop[iCnt].docs[iX].doctyp == "I")
                    {
                        dInv["invid"] = (inId++ + 1);
                    }
                    else { dInv["invid"] = (ntId++ + 1); }
                    dInv["ntty"] = dInv["doctyp"].ToString();
                    dInv["codeno"] = sCodeNo;
                    dInv["formNo"] = "anx2";
                    dInv["supp_type"] = "IN";
                    dInv["period"] = Period;
                    dInv["invtype"] = "SEZWOP";
                    dInv["ctin"] = cTin;
                    dInv["rfndelg"] = jsnSezWOP.sezwop[iCnt].docs[iX].rfndelg;
                    dInv["pos"] = jsnSezWOP.sezwop[iCnt].docs[iX].pos;
                    dInv["ActionToFile"] = jsnSezWOP.sezwop[iCnt].docs[iX].action;
                    dInv["chksum"] = jsnSezWOP.sezwop[iCnt].docs[iX].chksum;
                    dInv["itcent"] = jsnSezWOP.sezwop[iCnt].docs[iX].itcent;
                    // Reads the upldt key; a missing or non dd-MM-yyyy date throws and ends the
                    // whole import.
                    dInv["uplddt"] = DateTime.ParseExact(jsnSezWOP.sezwop[iCnt].docs[iX].upldt, "dd-MM-yyyy", CultureInfo.InvariantCulture);
                    dInv["cfs"] = jsnSezWOP.sezwop[iCnt].docs[iX].cfs;
                    _iTm = 0;
                    while (_iTm < jsnSezWOP.sezwop[iCnt].docs[iX].items.Count)
                    {
                        dItm = TblItems.NewRow();
                        int vid = Convert.ToInt32(dInv["invid"]);
                        dItm["invid"] = vid;
                        dItm["codeno"] = sCodeNo;
                        dItm["formNo"] = "anx2";
                        dItm["doctyp"] = dInv["doctyp"].ToString();
                        dItm["period"] = Period;
                        dItm["inv_type"] = "SEZWOP";
                        dItm["supp_type"] = "IN";
                        dItm["hsn_sc"] = jsnSezWOP.sezwop[iCnt].docs[iX].items[_iTm].hsn;
                        dItm["txval"] = jsnSezWOP.sezwop[iCnt].docs[iX].items[_iTm].txval;
                        TtxVal += jsnSezWOP.sezwop[iCnt].docs[iX].items[_iTm].txval;
                        // The rate always goes to irt with no split, and the item gets no tax
                        // amount columns.
                        dItm["irt"] = jsnSezWOP.sezwop[iCnt].docs[iX].items[_iTm].rate;
                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    // Only txval is totalled; the tax total columns of the invoice row stay
                    // DBNull.
                    dInv["txval"] = TtxVal;
                    TblInvoice.Rows.Add(dInv);
                    // Resets every shared total, including those this section never adds to, so
                    // the next parser starts from zero.
                    TtxVal = 0; Tigst = 0; Tsgst = 0; Tcgst = 0; Tcess = 0;
                    iX++;
                }
                iCnt++;
            }
        }
        /// <summary>
        /// Like AnxB2b, but these items have no sgst or cgst, so samt and camt are left empty on
        /// both item and invoice rows.
        /// </summary>
        public void AnxSezWP(string SEZWP)
        {
            JsonAnx2.sezwpJsn.RootObject jsnSezWP = JsonConvert.DeserializeObject<JsonAnx2.sezwpJsn.RootObject>(SEZWP, _jss);
            iCnt = 0; while (iCnt < jsnSezWP.sezwp.Count) { cTin = jsnSezWP.sezwp[iCnt].ctin;
                iX = 0; while (iX < jsnSezWP.sezwp[iCnt].docs.Count) { dInv = TblInvoice.NewRow();
                    dInv["doctyp"] = jsnSezWP.sezwp[iCnt].docs[iX].doctyp;
                    // Same numbering and header handling as B2B, using the shared counters.
                    if (jsnSezWP.sezwp[iCnt].docs[iX].doctyp == "I") { dInv["invid"] = (inId++ + 1);dInv["inum"] = jsnSezWP.sezwp[iCnt].docs[iX].doc.num; dInv["idt"] = DateTime.ParseExact(jsnSezWP.sezwp[iCnt].docs[iX].doc.dt, "dd-MM-yyyy", CultureInfo.InvariantCulture); }
                    else { dInv["invid"] = (ntId++ + 1); dInv["nt_num"] = jsnSezWP.sezwp[iCnt].docs[iX].doc.num; dInv["nt_dt"] = DateTime.ParseExact(jsnSezWP.sezwp[iCnt].docs[iX].doc.dt, "dd-MM-yyyy", CultureInfo.InvariantCulture); }
                    dInv["ntty"] = dInv["doctyp"].ToString(); dInv["codeno"] = sCodeNo; dInv["formNo"] = "anx2"; dInv["supp_type"] = "IN"; dInv["period"] = Period; dInv["invtype"] = "SEZWP";
                    dInv["ctin"] = cTin; dInv["diffprcnt"] = jsnSezWP.sezwp[iCnt].docs[iX].diffprcnt; dInv["rfndelg"] = jsnSezWP.sezwp[iCnt].docs[iX].rfndelg; dInv["pos"] = jsnSezWP.sezwp[iCnt].docs[iX].pos;
                    dInv["ActionToFile"] = jsnSezWP.sezwp[iCnt].docs[iX].action; dInv["cfs"] = jsnSezWP.sezwp[iCnt].docs[iX].cfs; dInv["chksum"] = jsnSezWP.sezwp[iCnt].docs[iX].chksum;
                    // Uses clmrfnd and the upldt key, both specific to this shape.
                    dInv["clmrfnd"] = jsnSezWP.sezwp[iCnt].docs[iX].clmrfnd; dInv["itcent"] = jsnSezWP.sezwp[iCnt].docs[iX].itcent; dInv["uplddt"] = DateTime.ParseExact(jsnSezWP.sezwp[iCnt].docs[iX].upldt, "dd-MM-yyyy", CultureInfo.InvariantCulture);
                    dInv["val"] = jsnSezWP.sezwp[iCnt].docs[iX].doc.val;
                    _iTm = 0; while (_iTm < jsnSezWP.sezwp[iCnt].docs[iX].items.Count) {     dItm = TblItems.NewRow();
                        int vid = Convert.ToInt32(dInv["invid"]); dItm["invid"] = vid;
                        dItm["codeno"] = sCodeNo; dItm["formNo"] = "anx2"; dItm["period"] = Period; dItm["inv_type"] = "SEZWP";
                        dItm["doctyp"] = dInv["doctyp"].ToString(); dItm["supp_type"] = "IN";dItm["hsn_sc"] = jsnSezWP.sezwp[iCnt].docs[iX].items[_iTm].hsn;
                        dItm["txval"] = jsnSezWP.sezwp[iCnt].docs[iX].items[_iTm].txval;TtxVal += jsnSezWP.sezwp[iCnt].docs[iX].items[_iTm].txval;
                        // The split still applies: an item with igst 0 and rate 12 gets crt 6 and
                        // srt 6 even though no CGST or SGST amounts arrive.
                        if (jsnSezWP.sezwp[iCnt].docs[iX].items[_iTm].igst > 0) { dItm["irt"] = jsnSezWP.sezwp[iCnt].docs[iX].items[_iTm].rate; } else { dItm["crt"] = jsnSezWP.sezwp[iCnt].docs[iX].items[_iTm].rate / 2.0; dItm["srt"] = jsnSezWP.sezwp[iCnt].docs[iX].items[_iTm].rate / 2.0; }
                        dItm["iamt"] = jsnSezWP.sezwp[iCnt].docs[iX].items[_iTm].igst;Tigst += jsnSezWP.sezwp[iCnt].docs[iX].items[_iTm].igst;
                        dItm["csamt"] = jsnSezWP.sezwp[iCnt].docs[iX].items[_iTm].cess;Tcess += jsnSezWP.sezwp[iCnt].docs[iX].items[_iTm].cess;
                        TblItems.Rows.Add(dItm);
                        _iTm++;
                    }
                    // Only the txval, IGST and cess sums are written; Tsgst and Tcgst stay at zero
                    // here and are only cleared below.
                    dInv["txval"] = TtxVal;
                    dInv["iamt"] = Tigst;
                    dInv["csamt"] = Tcess;
                    TblInvoice.Rows.Add(dInv);TtxVal = 0; Tigst = 0; Tsgst = 0;Tcgst = 0; Tcess = 0;
                iX++; }
            iCnt++; }
        }
    }
}
