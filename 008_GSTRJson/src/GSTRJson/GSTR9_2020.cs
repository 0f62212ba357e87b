/*
 * Saves and maintains GSTR9 annual-return annexure data. Single manual entries are written to
 * tbl_gst_AnnualGSTR9Details with SQL built in code, and the totals for their row group are then
 * pushed to usp_gst_InsertGSTR9. Most other operations call usp_Gst_GSTR9, which picks its action
 * from a numeric @QryTyp. Text is escaped by SqlText, and setUpQ builds SET fragments only for
 * values actually supplied. The JSON import reads an uploaded file, turns each section into detail
 * rows plus one summary row, and bulk-inserts both tables at the end; several operations use the
 * instance's sCodeNo and the shared dcn helper.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Data;
using EvraNia.CommFunctions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;

namespace GSTRJson
{
    public partial class GSTR9 : GSTR
    {
        /*
         * Annexure Entries
         */
        public string SaveUpdateGstr9AnxEntries(string codeno, long mst_id, long RowSrNo, string rInfo,
            string supply_type, string HSNCode, string desc, string UQC, double TotQuantity, double TxVal, double TxRate,
            double iamt, double camt, double samt, double CessAmt, long period, int state_cd,
            string invtype, double irt, double crt, double srt, double csrt, string inum,
            string idt, string ntty, string nt_num, string nt_dt, string ctin, string FormType,
            string isconcesstional, double trnovr, string pos, double PayCash, double TaxPayble, int entryYear,
            double Interest, double Fees,double Penalty, string rchrg, string Pan, 
            string cntprtyFilingDt, long TableRowID
            )
        {
            // rtn stays empty unless a positive row id is available, so the caller receives ""
            // when no update takes place.
            string rtn = "";
            string q = "";

            // A TableRowID of 0 means a new entry. A skeleton row holding only the key columns is
            // inserted, and the same batch selects @@identity so the generated id becomes the
            // target of the update below.
            if (TableRowID == 0)
            {
                q = "insert into tbl_gst_AnnualGSTR9Details(" +
                        "codeno, mst_id, RowSrNo, rInfo)" +
                        "values('" + SqlText(codeno) + "'," + mst_id.ToString() + "," + RowSrNo.ToString() + ",'" + SqlText(rInfo) + "');";
                q += " select @@identity ";
                TableRowID = Convert.ToInt32(dcn.ExecSclrQryText(q));
            }

            // Zero or negative ids, whether passed in or returned by the insert, skip both the
            // update and the totals refresh.
            if (TableRowID > 0)
            {
                // Each setUpQ call adds "column=value," or nothing, so an empty string or a -1
                // number leaves that column's stored value as it is. desc is bracketed because it
                // is a SQL keyword.
                q = "update tbl_gst_AnnualGSTR9Details " +
                                "set " +

                                setUpQ("supply_type", supply_type) + setUpQ("HSNCode", HSNCode) + setUpQ("[desc]", desc) +
                                setUpQ("UQC", UQC) + setUpQ("TotQuantity", TotQuantity) + setUpQ("TxVal", TxVal) + setUpQ("TxRate", TxRate) +
                                setUpQ("iamt", iamt) + setUpQ("camt", camt) + setUpQ("samt", samt) + setUpQ("CessAmt", CessAmt) +
                                setUpQ("period", period) + setUpQ("state_cd", state_cd) +
                                setUpQ("invtype", invtype) + setUpQ("irt", irt) + setUpQ("crt", crt) + setUpQ("srt", srt) + setUpQ("csrt", csrt) +
                                setUpQ("inum", inum) + setUpQ("idt", idt) +
                                setUpQ("ntty", ntty) + setUpQ("nt_num", nt_num) + setUpQ("nt_dt", nt_dt) +
                                setUpQ("ctin", ctin) + setUpQ("FormType", FormType) +
                                setUpQ("isconcesstional", isconcesstional) + setUpQ("trnovr", trnovr) +
                                setUpQ("pos", pos) + setUpQ("PayCash", PayCash) + setUpQ("TaxPayble", TaxPayble) +
                                setUpQ("entryYear", entryYear) + setUpQ("Interest", Interest) + setUpQ("Fees", Fees)
                    + setUpQ("Penalty", Penalty) + setUpQ("rchrg", rchrg) + setUpQ("Pan", Pan) + setUpQ("cntprtyFilingDt", cntprtyFilingDt);

                // Removes the last character, which is the trailing comma left by the final
                // non-empty fragment.
                q = q.Substring(0, q.Length - 1);
                q = q + " where iTId=" + TableRowID.ToString() + ";";

                // This second statement runs in the same batch after the update, so the row just
                // changed is included. It totals five amounts over every row sharing codeno,
                // mst_id, RowSrNo and FormType and joins them with '~' into one scalar. The isnull
                // wrappers give 0 when the group has no rows.
                q = q + " select " +
                    "convert(varchar(50),isnull(sum(isnull(TxVal, 0)), 0))+'~' + " +
                    "convert(varchar(50),isnull(sum(isnull(camt, 0)), 0))+'~' + " +
                    "convert(varchar(50),isnull(sum(isnull(samt, 0)), 0))+'~' + " +
                    "convert(varchar(50),isnull(sum(isnull(iamt, 0)), 0))+'~' + " +
                    "convert(varchar(50),isnull(sum(isnull(CessAmt, 0)), 0)) " +
                    "from tbl_gst_AnnualGSTR9Details where Codeno='" + SqlText(codeno) + "' and mst_id=" + mst_id.ToString() + " and RowSrNo=" + RowSrNo.ToString() + " and FormType='" + SqlText(FormType) + "'";


                rtn = dcn.ExecSclrQryText(q);
                // Adds the row id as a sixth field. For example, if the sums come back as
                // 500~45~45~0~0 and the id is 57, rtn becomes 500~45~45~0~0~57, which is both
                // returned and split below.
                rtn = rtn + "~" + TableRowID.ToString();

                string[] vals = rtn.Split('~');

                // The tilde-separated parameter names are matched to the object array by position,
                // so both lists must keep the same order. vals[0] to vals[4] follow the select
                // order (TxVal, camt, samt, iamt, CessAmt). The trailing constants set Chk4Updt to
                // 1, eSource to 'M' and isSourceChange to 1.
                dcn.ExecNonQry("usp_gst_InsertGSTR9", "@CodeNo~@mst_id~@RowSrNo~@pdesc~@TxVal~@Camt~@Samt~@Iamt~@Csamt~@Chk4Updt~@FormType~@eSource~@isSourceChange",
                    new object[] { codeno, mst_id, RowSrNo, mst_id, ConvertToNum(vals[0]), ConvertToNum(vals[1]), ConvertToNum(vals[2]), ConvertToNum(vals[3]), ConvertToNum(vals[4]), 1, FormType,'M',1 });
            }

            return rtn;
        }

        /// <summary>
        /// Returns one "Field=value," fragment for the SET clause, or an empty string when the
        /// value should not be written. Values are placed into the SQL directly; strings are quoted
        /// and escaped, numbers are written as they are.
        /// </summary>
        string setUpQ(string FieldName, object FieldValue)
        {
            // The runtime type name decides the case: double gives "double", int gives "int32",
            // long gives "int64". Any other type, such as decimal or bool, matches no case and
            // yields "". A null argument throws, because GetType is called on it.
            string valTyp = FieldValue.GetType().Name.ToLower();
            string returnValue = "";
            switch (valTyp)
            {
                case "string":
                    // An empty string means "not supplied", so it can never be used to blank out a
                    // column.
                    if (FieldValue.ToString() == "")
                        return "";
                    returnValue = FieldName + "='" + SqlText(FieldValue.ToString()) + "',";
                    break;
                case "double":
                case "integer":
                case "int":
                case "int32":
                case "int64":
                    // -1 marks a number as not supplied, and this applies to doubles as well. For
                    // example, setUpQ("state_cd", 27) gives "state_cd=27," while setUpQ("period",
                    // -1L) gives "".
                    if (FieldValue.ToString() == "" || FieldValue.ToString() == "-1")
                        return "";
                    returnValue = FieldName + "=" + FieldValue + ",";
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; for example,
        /// it's becomes it''s. Null is passed through as null.
        /// </summary>
        string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// To flip the entry in GSTR9 (Made or declared)
        /// </summary>
        public void ChangeFeedingOrder(string MadeOrDeclared)
        {
            // Query type 25 uses the instance's sCodeNo; the given flag is passed straight to the
            // procedure.
            dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@MadeOrDeclared", new object[] { 25, sCodeNo, MadeOrDeclared });
        }

        public void DeleteEntry4X(string iRowID, string mst_id, string RowSrNo, string CodeNo)
        {
            // Query type 41 works with the CodeNo argument, not sCodeNo, and always uses FormType
            // "4X". All ids are passed as strings.
            dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@TableRowIds~@mst_id~@RowSrNo~@FormType", new object[] { 41, CodeNo, iRowID, mst_id, RowSrNo, "4X" });

        }

        public void DeleteHSN(string iRowId)
        {
            long rowId;
            // Only text that parses as a long is accepted, so nothing but a number reaches the SQL
            // text. Anything else returns without deleting or raising an error.
            if (!long.TryParse(iRowId, out rowId))
                return;
            dcn.ExecNonQryText("delete from tbl_gst_AnnualGSTR9Details where iTId=" + rowId.ToString());
        }

        public void ResetGSTR9DATA(string FormType)
        {
            // Query type 26, scoped to sCodeNo and the given form type.
            dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType", new object[] { 26, sCodeNo, FormType });
        }

        public DataSet GetFormAnnexureSummary(string FormType, int mst_id, int RowSrNo)
        {
            // Query type 39. The first result table is renamed so that Ds2Json, whose Json.NET
            // output keys each table by its name, shows it as "AnxSumry".
            DataSet dsAXF = dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@CodeNoNew~@mst_id~@RowSrNo~@FormType", new object[] { 39, sCodeNo, mst_id, RowSrNo, FormType });
            dsAXF.Tables[0].TableName = "AnxSumry";
            return dsAXF;
        }

        public int CheckGSTINValidated(string FormType)
        {
            // Query type 43; the procedure's scalar result is converted to int for the caller.
            return Convert.ToInt32(dcn.ExecSclrQry("usp_Gst_GSTR9", "@QryTyp~@CodeNoNew~@FormType", new object[] { 43, sCodeNo, FormType }));
        }

        public void SavePoint2Remember(string Point2Remember)
        {
            // Query type 27 stores the given text against sCodeNo.
            dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@P2RGstr9", new object[] { 27, sCodeNo, Point2Remember });
        }

        public void ImportSoftwareEntries(string FormGSTRType, int mst_id, int RowSrNo, string AvblSources)
        {
            // Query type 28 receives the form type, mst_id, RowSrNo and source list exactly as
            // given.
            dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType~@mst_id~@RowSrNo~@AvblSources",
                new object[] { 28, sCodeNo, FormGSTRType, mst_id, RowSrNo, AvblSources });
        }

        /// <summary>
        /// Serializes a whole DataSet with Json.NET as one object keyed by table name, each table
        /// being an array of row objects.
        /// </summary>
        public string Ds2Json(DataSet DsGSTR)
        {
            // The output is compact, and null values are written out rather than dropped, so every
            // row keeps the same set of keys.
            var Settings = new JsonSerializerSettings
            {
                Formatting = Formatting.None
                ,NullValueHandling = NullValueHandling.Include
            };

            return JsonConvert.SerializeObject(DsGSTR, Settings);
        }

        public void ImportJsonGSTR9(NameValueCollection _nC, System.Web.HttpContext contxt)
        {
            // The error table is rebuilt on each import, which clears errors from any earlier
            // call. Its four columns are the ones InsertError fills.
            dtJsonError2Show = new System.Data.DataTable("JsonErrors");
            dtJsonError2Show.Columns.Add("ErrorDesc");
            dtJsonError2Show.Columns.Add("mst_id");
            dtJsonError2Show.Columns.Add("rowSrNo");
            dtJsonError2Show.Columns.Add("rInfo");

            string jsonData = string.Empty;
            // Without an uploaded file, an error row is recorded and nothing is read or written.
            if (contxt.Request.Files.Count == 0)
            {
                InsertError(-1, -1, "", "No file(s) received to import !");
                return;
            }

            // Only the first uploaded file is read; any further files are ignored.
            var stream = new StreamReader(contxt.Request.Files[0].InputStream);
            jsonData = stream.ReadToEnd();

            // When deserializing, NullValueHandling.Ignore leaves members at their defaults when
            // the JSON holds null; Formatting has no effect on reading.
            var Settings = new JsonSerializerSettings
            {
                Formatting = Formatting.Indented
                , NullValueHandling = NullValueHandling.Ignore
            };

            GSTR4X.Root4X objgstri = JsonConvert.DeserializeObject<GSTR4X.Root4X>(jsonData, Settings);
            
            // Query type 50 returns two tables for form 4X, a main table and a detail table. New
            // rows are created from these, so their columns set the layout used by the bulk
            // inserts at the end.
            DataSet dstemp = dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType", new object[] { 50, sCodeNo, "4X" });
            dstemp.Tables[0].TableName = "GSTR4XMain";
            dstemp.Tables[1].TableName = "GSTR4XMainDetail";

            DataTable dtGSTR4XMain = dstemp.Tables[0];
            DataTable dtGSTR4XMainDetail = dstemp.Tables[1];
            DataRow drMain;

            int i;
            // These running totals collect one section's item amounts for its summary row and are
            // reset to 0 once that row is added.
            decimal txval = 0, iamt = 0, camt = 0, samt = 0, csamt = 0;

            #region "B2B_4A"
            // Each present section fills the same pattern: one detail row per item, tagged with
            // that section's mst_id and RowSrNo, and then one summary row with the section's
            // totals. A section that is present but empty still gets a summary row with all totals
            // at 0.
            if (objgstri.b2bor != null)
            {
                for (i = 0; i < objgstri.b2bor.Count; i++)
                {
                    for (int c = 0; c < objgstri.b2bor[i].itms.Count; c++)
                    {
                        DataRow dr = dtGSTR4XMainDetail.NewRow();
                        dr["codeno"] = sCodeNo;
                        // b2bor maps to mst_id 4, RowSrNo 1, pdesc "4A". This is the only section
                        // whose pos goes through cNb; the later sections copy pos as is.
                        dr["mst_id"] = 4;
                        dr["RowSrNo"] = 1;
                        dr["ctin"] = objgstri.b2bor[i].ctin;
                        dr["pos"] = cNb(objgstri.b2bor[i].pos);
                        dr["TxVal"] = cNvL(objgstri.b2bor[i].itms[c].txval);
                        // Each amount is run through cNvL once for the detail cell and again for
                        // the total. For example, items with txval 100 and 250 give detail rows of
                        // 100 and 250 and a summary TxVal of 350.
                        txval = txval + cNvL(objgstri.b2bor[i].itms[c].txval);
                        dr["TxRate"] = cNvL(objgstri.b2bor[i].itms[c].rt);
                        dr["iamt"] = cNvL(objgstri.b2bor[i].itms[c].iamt);
                        iamt = iamt + cNvL(objgstri.b2bor[i].itms[c].iamt);
                        dr["camt"] = cNvL(objgstri.b2bor[i].itms[c].camt);
                        camt = camt + cNvL(objgstri.b2bor[i].itms[c].camt);
                        dr["samt"] = cNvL(objgstri.b2bor[i].itms[c].samt);
                        samt = samt + cNvL(objgstri.b2bor[i].itms[c].samt);
                        dr["CessAmt"] = cNvL(objgstri.b2bor[i].itms[c].csamt);
                        csamt = csamt + cNvL(objgstri.b2bor[i].itms[c].csamt);
                        // Every imported detail row gets Period "24" and FormType "4X", whatever
                        // the file contains.
                        dr["Period"] = "24";
                        dr["FormType"] = "4X";
                        dtGSTR4XMainDetail.Rows.Add(dr);
                    }
                }
                drMain = dtGSTR4XMain.NewRow();
                drMain["codeno"] = sCodeNo;
                drMain["mst_id"] = 4;
                drMain["RowSrNo"] = 1;
                drMain["pdesc"] = "4A";
                drMain["eSource"] = "M";
                drMain["FormType"] = "4X";
                // Summary rows are marked as manual source ("M") with isSourceChange "1".
                drMain["isSourceChange"] = "1";
                drMain["TxVal"] = txval;
                drMain["iamt"] = iamt;
                drMain["camt"] = camt;
                drMain["samt"] = samt;
                drMain["csamt"] = csamt;
                dtGSTR4XMain.Rows.Add(drMain);
                // Resetting here keeps the next section's totals from including this section's
                // amounts.
                txval = 0; iamt = 0; camt = 0; samt = 0; csamt = 0;
            }
            #endregion

            #region "B2B_4B"
            // b2br maps to mst_id 4, RowSrNo 2, pdesc "4B".
            if (objgstri.b2br != null)
            {
                for (i = 0; i < objgstri.b2br.Count; i++)
                {
                    for (int c = 0; c < objgstri.b2br[i].itms.Count; c++)
                    {
                        DataRow dr = dtGSTR4XMainDetail.NewRow();
                        dr["codeno"] = sCodeNo;
                        dr["mst_id"] = 4;
                        dr["RowSrNo"] = 2;
                        dr["ctin"] = objgstri.b2br[i].ctin;
                        dr["pos"] = objgstri.b2br[i].pos;
                        dr["TxVal"] = cNvL(objgstri.b2br[i].itms[c].txval);
                        txval = txval + cNvL(objgstri.b2br[i].itms[c].txval);
                        dr["TxRate"] = cNvL(objgstri.b2br[i].itms[c].rt);
                        dr["iamt"] = cNvL(objgstri.b2br[i].itms[c].iamt);
                        iamt = iamt + cNvL(objgstri.b2br[i].itms[c].iamt);
                        dr["camt"] = cNvL(objgstri.b2br[i].itms[c].camt);
                        camt = camt + cNvL(objgstri.b2br[i].itms[c].camt);
                        dr["samt"] = cNvL(objgstri.b2br[i].itms[c].samt);
                        samt = samt + cNvL(objgstri.b2br[i].itms[c].samt);
                        dr["CessAmt"] = cNvL(objgstri.b2br[i].itms[c].csamt);
                        csamt = csamt + cNvL(objgstri.b2br[i].itms[c].csamt);
                        dr["Period"] = "24";
                        dr["FormType"] = "4X";
                        dtGSTR4XMainDetail.Rows.Add(dr);
                    }
                }
                drMain = dtGSTR4XMain.NewRow();
                drMain["codeno"] = sCodeNo;
                drMain["mst_id"] = 4;
                drMain["RowSrNo"] = 2;
                drMain["pdesc"] = "4B";
                drMain["eSource"] = "M";
                drMain["FormType"] = "4X";
                drMain["isSourceChange"] = "1";
                drMain["TxVal"] = txval;
                drMain["iamt"] = iamt;
                drMain["camt"] = camt;
                drMain["samt"] = samt;
                drMain["csamt"] = csamt;
                dtGSTR4XMain.Rows.Add(drMain);
                txval = 0; iamt = 0; camt = 0; samt = 0; csamt = 0;
            }
            #endregion

            #region "B2B_4C"
            // b2bur maps to mst_id 4, RowSrNo 3, pdesc "4C".
            if (objgstri.b2bur != null)
            {
                for (i = 0; i < objgstri.b2bur.Count; i++)
                {
                    for (int c = 0; c < objgstri.b2bur[i].itms.Count; c++)
                    {
                        DataRow dr = dtGSTR4XMainDetail.NewRow();
                        dr["codeno"] = sCodeNo;
                        dr["mst_id"] = 4;
                        dr["RowSrNo"] = 3;
                        // This section has no ctin, so the entry's cpan is stored in the ctin
                        // column instead.
                        dr["ctin"] = objgstri.b2bur[i].cpan;
                        dr["pos"] = objgstri.b2bur[i].pos;
                        dr["TxVal"] = cNvL(objgstri.b2bur[i].itms[c].txval);
                        txval = txval + cNvL(objgstri.b2bur[i].itms[c].txval);
                        dr["TxRate"] = cNvL(objgstri.b2bur[i].itms[c].rt);
                        dr["iamt"] = cNvL(objgstri.b2bur[i].itms[c].iamt);
                        iamt = iamt + cNvL(objgstri.b2bur[i].itms[c].iamt);
                        dr["camt"] = cNvL(objgstri.b2bur[i].itms[c].camt);
                        camt = camt + cNvL(objgstri.b2bur[i].itms[c].camt);
                        dr["samt"] = cNvL(objgstri.b2bur[i].itms[c].samt);
                        samt = samt + cNvL(objgstri.b2bur[i].itms[c].samt);
                        dr["CessAmt"] = cNvL(objgstri.b2bur[i].itms[c].csamt);
                        csamt = csamt + cNvL(objgstri.b2bur[i].itms[c].csamt);
                        dr["Period"] = "24";
                        dr["FormType"] = "4X";
                        dtGSTR4XMainDetail.Rows.Add(dr);
                    }
                }
                drMain = dtGSTR4XMain.NewRow();
                drMain["codeno"] = sCodeNo;
                drMain["mst_id"] = 4;
                drMain["RowSrNo"] = 3;
                drMain["pdesc"] = "4C";
                drMain["eSource"] = "M";
                drMain["FormType"] = "4X";
                drMain["isSourceChange"] = "1";
                drMain["TxVal"] = txval;
                drMain["iamt"] = iamt;
                drMain["camt"] = camt;
                drMain["samt"] = samt;
                drMain["csamt"] = csamt;
                dtGSTR4XMain.Rows.Add(drMain);
                txval = 0; iamt = 0; camt = 0; samt = 0; csamt = 0;
            }
            #endregion

            #region "B2B_4D"
            // imps maps to mst_id 4, RowSrNo 4, pdesc "4D". Its detail rows leave ctin unset.
            if (objgstri.imps != null)
            {
                for (i = 0; i < objgstri.imps.Count; i++)
                {
                    for (int c = 0; c < objgstri.imps[i].itms.Count; c++)
                    {
                        DataRow dr = dtGSTR4XMainDetail.NewRow();
                        dr["codeno"] = sCodeNo;
                        dr["mst_id"] = 4;
                        dr["RowSrNo"] = 4;
                        dr["pos"] = objgstri.imps[i].pos;
                        dr["TxVal"] = cNvL(objgstri.imps[i].itms[c].txval);
                        txval = txval + cNvL(objgstri.imps[i].itms[c].txval);
                        dr["TxRate"] = cNvL(objgstri.imps[i].itms[c].rt);
                        dr["iamt"] = cNvL(objgstri.imps[i].itms[c].iamt);
                        iamt = iamt + cNvL(objgstri.imps[i].itms[c].iamt);
                        dr["camt"] = cNvL(objgstri.imps[i].itms[c].camt);
                        camt = camt + cNvL(objgstri.imps[i].itms[c].camt);
                        dr["samt"] = cNvL(objgstri.imps[i].itms[c].samt);
                        samt = samt + cNvL(objgstri.imps[i].itms[c].samt);
                        dr["CessAmt"] = cNvL(objgstri.imps[i].itms[c].csamt);
                        csamt = csamt + cNvL(objgstri.imps[i].itms[c].csamt);
                        dr["Period"] = "24";
                        dr["FormType"] = "4X";
                        dtGSTR4XMainDetail.Rows.Add(dr);
                    }
                }
                drMain = dtGSTR4XMain.NewRow();
                drMain["codeno"] = sCodeNo;
                drMain["mst_id"] = 4;
                drMain["RowSrNo"] = 4;
                drMain["pdesc"] = "4D";
                drMain["eSource"] = "M";
                drMain["FormType"] = "4X";
                drMain["isSourceChange"] = "1";
                drMain["TxVal"] = txval;
                drMain["iamt"] = iamt;
                drMain["camt"] = camt;
                drMain["samt"] = samt;
                drMain["csamt"] = csamt;
                dtGSTR4XMain.Rows.Add(drMain);
                txval = 0; iamt = 0; camt = 0; samt = 0; csamt = 0;
            }
            #endregion

            #region "B2BUR_6A"
            // outsupply maps to mst_id 6, RowSrNo 1, pdesc "6A". Unlike the earlier sections it
            // has no nested itms, so each entry becomes exactly one detail row.
            if (objgstri.outsupply != null)
            {
                for (i = 0; i < objgstri.outsupply.Count; i++)
                {
                    DataRow dr = dtGSTR4XMainDetail.NewRow();
                    dr["codeno"] = sCodeNo;
                    dr["mst_id"] = 6;
                    dr["RowSrNo"] = 1;
                    dr["TxVal"] = cNvL(objgstri.outsupply[i].txval);
                    txval = txval + cNvL(objgstri.outsupply[i].txval);
                    dr["TxRate"] = cNvL(objgstri.outsupply[i].rt);
                    dr["iamt"] = cNvL(objgstri.outsupply[i].iamt);
                    iamt = iamt + cNvL(objgstri.outsupply[i].iamt);
                    dr["camt"] = cNvL(objgstri.outsupply[i].camt);
                    camt = camt + cNvL(objgstri.outsupply[i].camt);
                    dr["samt"] = cNvL(objgstri.outsupply[i].samt);
                    samt = samt + cNvL(objgstri.outsupply[i].samt);
                    dr["CessAmt"] = cNvL(objgstri.outsupply[i].csamt);
                    csamt = csamt + cNvL(objgstri.outsupply[i].csamt);
                    dr["Period"] = "24";
                    dr["FormType"] = "4X";
                    dtGSTR4XMainDetail.Rows.Add(dr);
                }
                drMain = dtGSTR4XMain.NewRow();
                drMain["codeno"] = sCodeNo;
                drMain["mst_id"] = 6;
                drMain["RowSrNo"] = 1;
                drMain["pdesc"] = "6A";
                drMain["eSource"] = "M";
                drMain["FormType"] = "4X";
                drMain["isSourceChange"] = "1";
                drMain["TxVal"] = txval;
                drMain["iamt"] = iamt;
                drMain["camt"] = camt;
                drMain["samt"] = samt;
                drMain["csamt"] = csamt;
                dtGSTR4XMain.Rows.Add(drMain);
                txval = 0; iamt = 0; camt = 0; samt = 0; csamt = 0;
            }
            #endregion

            // Nothing is written if any error was recorded during the pass.
            if (dtJsonError2Show.Rows.Count == 0)
            {
                // Query type 32 runs first, using FormType from the posted form values rather than
                // "4X". The main rows are then bulk-inserted before the detail rows.
                dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType", new object[] { 32, sCodeNo, _nC["FormType"] });
                BulkInsertInDB("tbl_gst_AnnualGSTR9", dtGSTR4XMain);
                BulkInsertInDB("tbl_gst_AnnualGSTR9Details", dtGSTR4XMainDetail);
            }
        }
    }
}
