/*
 * Reads the annual return JSON stored for one code number through the usp_Gst_GSTR9 procedure,
 * flattens it into two in-memory tables, and bulk-inserts them. The summary table holds one row
 * per return table and row number, and the items table holds line-level entries. The constructor
 * fixes the code number and connection used by every later call. ReadJsonGstr9 must run before the
 * table readers because it sets FormType and cSource, and those readers branch on cSource. For the
 * detailed kinds, ReadJsonGstr9 can also copy the data onward once a filing date is recorded for
 * the code number.
 */
namespace GSTRJson
{
    using EvraNia.CommFunctions;
    using Newtonsoft.Json;
    using System;
    using System.Data;

    public partial class GSTR9 : GSTR
    {
        /// <summary>
        /// Built once in the constructor from dbId and Year. Every procedure call and the
        /// two-argument BulkInsertInDB go through this connection.
        /// </summary>
        public dataConnSQL dcn;
        private int dbId;
        private string[] Src17_18 = new string[2];
        private string FormType;
        private string sCodeNo;
        /// <summary>
        /// Set by ReadJsonGstr9 to "CALRCDS" or "RECORDS", or empty for any other gapitype.
        /// ReadTable4 to ReadTable7 read it to decide which rows to emit, so their output depends
        /// on the last read.
        /// </summary>
        private string cSource = "";
        public DataTable dtJsonError2Show = new DataTable();
        public int exeType;
        private int Year;

        /// <summary>
        /// The same sCodeNo goes into every procedure call and row this instance makes, so one
        /// instance serves one code number for one database and year.
        /// </summary>
        public GSTR9(int _dbId, int _Year, string _sCodeNo)
        {
            this.dbId = _dbId;
            this.Year = _Year;
            this.sCodeNo = _sCodeNo;
            this.dcn = new dataConnSQL(this.dbId, this.Year);
        }

        public void SaveGstr9Json(string gapitype, string _jSonData)
        {
            // "9CALRCDS" becomes "9" and "9ARECORDS" becomes "9A". "GETGSTR98A" contains neither
            // suffix, so it passes through unchanged and is remapped to "9" on the next step.
            this.FormType = gapitype.Replace("CALRCDS", "").Replace("RECORDS", "");
            if (this.FormType == "GETGSTR98A")
            {
                this.FormType = "9";
            }
            // The parameter names are given as one tilde-separated string, in the same order as
            // the value array. The original, unstripped gapitype travels with the JSON, alongside
            // the derived form number, under query type 12.
            this.dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormNo~@gapitype~@jSonData", new object[] { 12, this.sCodeNo, this.FormType, gapitype, _jSonData });
        }

        /// <summary>
        /// Fetches the stored JSON for this code number and form, and picks the column that matches
        /// gapitype. It builds two empty tables and hands them to the parser for that gapitype,
        /// then runs query type 15. For the two detailed kinds, it may also copy the data onward.
        /// The return value is always the empty string.
        /// </summary>
        public string ReadJsonGstr9(string gapitype)
        {
            this.FormType = gapitype.Replace("CALRCDS", "").Replace("RECORDS", "");
            string FieldName = "";
            // Each of the four recognised gapitype values selects a different column of the
            // fetched row. For example, "9ARECORDS" reads GSTR9ADtl.
            if (gapitype == "9CALRCDS")
            {
                FieldName = "GSTR9";
            }
            else if (gapitype == "9RECORDS")
            {
                FieldName = "GSTR9Dtl";
            }
            else if (gapitype == "9ACALRCDS")
            {
                FieldName = "GSTR9A";
            }
            else if (gapitype == "9ARECORDS")
            {
                FieldName = "GSTR9ADtl";
            }
            else
            {
                // Any other value leaves the column name empty. Only GETGSTR98A is given a column
                // further down.
                FieldName = "";
            }
            // This gives the suffix of the gapitype without its form prefix: both calculated kinds
            // yield "CALRCDS" and both record kinds yield "RECORDS".
            this.cSource = (gapitype == "9CALRCDS") ? "CALRCDS" : ((gapitype == "9RECORDS") ? "RECORDS" : ((gapitype == "9ACALRCDS") ? "CALRCDS" : ((gapitype == "9ARECORDS") ? "RECORDS" : "")));

            // special case GETGSTR98A
            if (this.FormType == "GETGSTR98A")
            {
                // GETGSTR98A is stored under form 9 and read from its own column. It is treated as
                // calculated data, so the table readers follow their CALRCDS branches.
                this.FormType = "9"; FieldName = "GSTR98A"; this.cSource = "CALRCDS";
            }

            // Only the first row of the first result table is used.
            DataSet dsst = this.dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormNo", new object[] { 5, this.sCodeNo, this.FormType });
            // With no result table or no rows, nothing is parsed or written and no follow-up
            // queries run.
            if ((dsst.Tables.Count > 0) && (dsst.Tables[0].Rows.Count > 0))
            {
                string JsonGSTR9 = dsst.Tables[0].Rows[0][FieldName].ToString();

                // Untyped columns hold strings. The summary readers pass amounts in the order
                // txval, camt, samt, iamt, csamt, which is the same order as the amount columns
                // here.
                DataTable TblGstr9Json = new DataTable("tbl_gst_AnnualGSTR9_json");
                TblGstr9Json.Columns.Add("codeno");
                TblGstr9Json.Columns.Add("mst_id", typeof(int));
                TblGstr9Json.Columns.Add("RowSrNo", typeof(int));
                TblGstr9Json.Columns.Add("rInfo");
                TblGstr9Json.Columns.Add("pdesc");
                TblGstr9Json.Columns.Add("eSource");
                TblGstr9Json.Columns.Add("txval", typeof(decimal));
                TblGstr9Json.Columns.Add("camt", typeof(decimal));
                TblGstr9Json.Columns.Add("samt", typeof(decimal));
                TblGstr9Json.Columns.Add("iamt", typeof(decimal));
                TblGstr9Json.Columns.Add("csamt", typeof(decimal));
                TblGstr9Json.Columns.Add("TaxPayble", typeof(decimal));
                TblGstr9Json.Columns.Add("PayCash", typeof(decimal));
                TblGstr9Json.Columns.Add("Interest", typeof(decimal));
                TblGstr9Json.Columns.Add("Penalty", typeof(decimal));
                TblGstr9Json.Columns.Add("LateFees", typeof(decimal));
                TblGstr9Json.Columns.Add("trnovr", typeof(decimal));
                TblGstr9Json.Columns.Add("FormType");
                TblGstr9Json.Columns.Add("cSource");
                TblGstr9Json.Columns.Add("DateFrom");
                TblGstr9Json.Columns.Add("DateTo");

                // Receives line-level entries. ReadTable7 fills only the identifying columns,
                // desc, the four tax amounts, FormType and cSource, and leaves the rest unset.
                DataTable TblGstr9JsonItems = new DataTable("tbl_gst_AnnualGSTR9Details_json");
                TblGstr9JsonItems.Columns.Add("codeno");
                TblGstr9JsonItems.Columns.Add("mst_id", typeof(int));
                TblGstr9JsonItems.Columns.Add("RowSrNo", typeof(int));
                TblGstr9JsonItems.Columns.Add("rInfo");
                TblGstr9JsonItems.Columns.Add("supply_type");
                TblGstr9JsonItems.Columns.Add("hsn_sc");
                TblGstr9JsonItems.Columns.Add("desc");
                TblGstr9JsonItems.Columns.Add("uqc");
                TblGstr9JsonItems.Columns.Add("qty", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("isconcesstional");
                TblGstr9JsonItems.Columns.Add("txval", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("rt", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("iamt", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("camt", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("samt", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("csamt", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("FormType");
                TblGstr9JsonItems.Columns.Add("cSource");
                TblGstr9JsonItems.Columns.Add("trnovr", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("period", typeof(int));
                TblGstr9JsonItems.Columns.Add("state_cd", typeof(int));
                TblGstr9JsonItems.Columns.Add("invtype");
                TblGstr9JsonItems.Columns.Add("irt", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("crt", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("srt", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("csrt", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("inum");
                TblGstr9JsonItems.Columns.Add("idt");
                TblGstr9JsonItems.Columns.Add("ntty");
                TblGstr9JsonItems.Columns.Add("nt_num");
                TblGstr9JsonItems.Columns.Add("nt_dt");
                TblGstr9JsonItems.Columns.Add("ctin");
                TblGstr9JsonItems.Columns.Add("oTxVal", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("oiamt", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("ocamt", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("osamt", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("oCessAmt", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("pos");
                TblGstr9JsonItems.Columns.Add("PayCash", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("TaxPayble", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("entryYear", typeof(int));
                TblGstr9JsonItems.Columns.Add("Interest", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("Fees", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("Penalty", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("val", typeof(decimal));
                TblGstr9JsonItems.Columns.Add("rchrg");
                TblGstr9JsonItems.Columns.Add("Pan");
                TblGstr9JsonItems.Columns.Add("cntprtyFilingDt");
                TblGstr9JsonItems.Columns.Add("itcavailable");
                TblGstr9JsonItems.Columns.Add("oinum");
                TblGstr9JsonItems.Columns.Add("oidt");
                TblGstr9JsonItems.Columns.Add("ontty");
                TblGstr9JsonItems.Columns.Add("ont_num");
                TblGstr9JsonItems.Columns.Add("ont_dt");
                TblGstr9JsonItems.Columns.Add("reason");
                TblGstr9JsonItems.Columns.Add("iseligible");

                // Exactly one parser runs for a recognised gapitype. The basic calculated parser
                // receives only the summary table. Any unmatched value parses nothing, but query
                // type 15 still runs.
                if (gapitype == "9CALRCDS")
                {
                    this.ReadJsonGstr9AutoCal(JsonGSTR9, TblGstr9Json);
                }
                else if (gapitype == "9ACALRCDS")
                {
                    this.ReadJsonGstr9aAutoCal(JsonGSTR9, TblGstr9Json, TblGstr9JsonItems);
                }
                else if (gapitype == "9RECORDS")
                {
                    this.ReadJsonGstr9Detailed(JsonGSTR9, TblGstr9Json, TblGstr9JsonItems);
                }
                else if (gapitype == "9ARECORDS")
                {
                    this.ReadJsonGstr9aDetailed(JsonGSTR9, TblGstr9Json, TblGstr9JsonItems);
                }
                else if (gapitype == "GETGSTR98A")
                {
                    this.ReadJsonGSTR9_8A(JsonGSTR9, TblGstr9Json, TblGstr9JsonItems);
                }

                // Here the full gapitype, such as "9RECORDS", is passed as @cSource rather than
                // the cSource field. The returned data set is not used.
                this.dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormNo~@cSource", new object[] { 15, this.sCodeNo, this.FormType, gapitype });
                // Only the detailed record kinds go on to the filing check and the copy.
                if (gapitype == "9RECORDS" || gapitype == "9ARECORDS")
                {
                    // This is a second connection opened with id 0 and year 0, used for the
                    // EvraNia filing master rather than the company data.
                    dataConnSQL dcnEvraNia = new dataConnSQL(sSoftwares.OfficeDB, 0);
                    // Apostrophes are doubled so that a code number containing one stays inside
                    // the SQL string literal. A null code number becomes empty.
                    string safeCodeNo = (sCodeNo ?? "").Replace("'", "''");
                    // The copy runs only when this scalar query returns a non-empty value. isnull
                    // turns a null FilingDate into an empty string, which skips the copy. The form
                    // number checked is GSTR9 or GSTR9A, depending on gapitype.
                    if (!string.IsNullOrEmpty(dcnEvraNia.ExecSclrQryText("select isnull(FilingDate,'') from EvraNia.dbo.tblReturnFilingMaster where SoftwareId=16 and CodeNo='" + safeCodeNo + "' and FormNo='" + (gapitype == "9RECORDS" ? "GSTR9" : "GSTR9A") + "'")))
                    {
                        // The copy comes first, and query type 29 runs afterwards with the same
                        // form type.
                        this.CopyGstnDataToSoftwareAll(gapitype);
                        this.dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType", new object[] { 29, sCodeNo, this.FormType });
                    }
                }

            }

            return "";
        }

        /// <summary>
        /// Deserialises the detailed JSON and lets each present table append its rows, in the order
        /// of the calls below. That order sets the row order in both tables. Stored rows are then
        /// passed through query type 6 before the new rows are bulk-inserted.
        /// </summary>
        private string ReadJsonGstr9Detailed(string JsonGSTR9, DataTable TblGstr9Json, DataTable TblGstr9JsonItems)
        {
            JsonSerializerSettings JsonJob = new JsonSerializerSettings();
            // Indented formatting affects only serialisation, so it has no effect on this
            // deserialisation.
            JsonJob.Formatting = Formatting.Indented;
            // JSON nulls are skipped, so the matching properties keep their defaults. Absent
            // sections stay null and are skipped by the checks below.
            JsonJob.NullValueHandling = NullValueHandling.Ignore;

            var objGstr9 = JsonConvert.DeserializeObject<GSTR9Detailed>(JsonGSTR9, JsonJob);
            // The table readers are called only for sections that are present. A missing section
            // adds no rows at all, rather than zero rows.
            if (objGstr9.table4 != null) { this.ReadTable4(ref TblGstr9Json, objGstr9.table4); }
            if (objGstr9.table5 != null) { this.ReadTable5(ref TblGstr9Json, objGstr9.table5); }
            if (objGstr9.table6 != null) { this.ReadTable6(ref TblGstr9Json, objGstr9.table6); }
            if (objGstr9.table7 != null) { this.ReadTable7(ref TblGstr9Json, objGstr9.table7, ref TblGstr9JsonItems); }
            if (objGstr9.table8 != null) { this.ReadTable8(ref TblGstr9Json, objGstr9.table8); }
            if (objGstr9.table9 != null) { this.ReadTable9(ref TblGstr9Json, objGstr9.table9); }
            // One object carries tables 10 through 13, so a single reader handles all four.
            if (objGstr9.table10 != null) { this.ReadTable10_13(ref TblGstr9Json, objGstr9.table10); }
            if (objGstr9.table14 != null) { this.ReadTable14(ref TblGstr9Json, objGstr9.table14); }
            if (objGstr9.table15 != null) { this.ReadTable15(ref TblGstr9Json, objGstr9.table15); }
            if (objGstr9.table16 != null) { this.ReadTable16(ref TblGstr9Json, objGstr9.table16); }
            if (objGstr9.table17 != null) { this.ReadTable17(ref TblGstr9Json, objGstr9.table17, ref TblGstr9JsonItems); }
            if (objGstr9.table18 != null) { this.ReadTable18(ref TblGstr9Json, objGstr9.table18, ref TblGstr9JsonItems); }

            // The form number is fixed at 9 here, and cSource comes from the field set by
            // ReadJsonGstr9. Because this query runs before the inserts, it acts only on rows
            // already stored before this parse.
            this.dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormNo~@cSource", new object[] { 6, this.sCodeNo, 9, this.cSource });
            // The summary rows are inserted before the item rows.
            this.BulkInsertInDB("tbl_gst_AnnualGSTR9_json", TblGstr9Json);
            this.BulkInsertInDB("tbl_gst_AnnualGSTR9Details_json", TblGstr9JsonItems);
            return "";
        }

        /// <summary>
        /// Forwards to the three-argument overload with this instance's connection, so the rows go
        /// to the database chosen by dbId and Year.
        /// </summary>
        public void BulkInsertInDB(string TableName, DataTable Tbl2Insert)
        {
            BulkInsertInDB(TableName, Tbl2Insert, this.dcn);
        }

        /// <summary>
        /// Each present section becomes one summary row with table number 4. RowSrNo follows the
        /// letter position of the label, so 4A is 1 and 4L is 12. No row 8 (4H) is written here.
        /// </summary>
        private void ReadTable4(ref DataTable TblGstr9Json, Table4 obj1)
        {
            if (obj1.b2c != null)
            {
                // The five zeros fill the non-amount numeric fields, and "9" is the form type.
                // Every summary row built by these readers uses that same tail.
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 4, 1, null, "4A", obj1.b2c.txval, obj1.b2c.camt, obj1.b2c.samt, obj1.b2c.iamt, obj1.b2c.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (obj1.b2b != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 4, 2, null, "4B", obj1.b2b.txval, obj1.b2b.camt, obj1.b2b.samt, obj1.b2b.iamt, obj1.b2b.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (obj1.exp != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 4, 3, null, "4C", obj1.exp.txval, obj1.exp.camt, obj1.exp.samt, obj1.exp.iamt, obj1.exp.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (obj1.sez != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 4, 4, null, "4D", obj1.sez.txval, obj1.sez.camt, obj1.sez.samt, obj1.sez.iamt, obj1.sez.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (obj1.deemed != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 4, 5, null, "4E", obj1.deemed.txval, obj1.deemed.camt, obj1.deemed.samt, obj1.deemed.iamt, obj1.deemed.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (obj1.at != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 4, 6, null, "4F", obj1.at.txval, obj1.at.camt, obj1.at.samt, obj1.at.iamt, obj1.at.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (obj1.rchrg != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 4, 7, null, "4G", obj1.rchrg.txval, obj1.rchrg.camt, obj1.rchrg.samt, obj1.rchrg.iamt, obj1.rchrg.csamt, 0, 0, 0, 0, 0, "9");
            }

            if (obj1.cr_nt != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 4, 9, null, "4I", obj1.cr_nt.txval, obj1.cr_nt.camt, obj1.cr_nt.samt, obj1.cr_nt.iamt, obj1.cr_nt.csamt, 0, 0, 0, 0, 0, "9");
            }
            // Row 4J comes from dr_nt when cSource is "CALRCDS". For records, it comes from db_nt,
            // with dr_nt used only when db_nt is null. At most one 4J row is added per call, and
            // none when cSource is empty.
            if (cSource == "CALRCDS" && obj1.dr_nt != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 4, 10, null, "4J", obj1.dr_nt.txval, obj1.dr_nt.camt, obj1.dr_nt.samt, obj1.dr_nt.iamt, obj1.dr_nt.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (cSource == "RECORDS" && obj1.db_nt != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 4, 10, null, "4J", obj1.db_nt.txval, obj1.db_nt.camt, obj1.db_nt.samt, obj1.db_nt.iamt, obj1.db_nt.csamt, 0, 0, 0, 0, 0, "9");
            }
            else if (cSource == "RECORDS" && obj1.dr_nt != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 4, 10, null, "4J", obj1.dr_nt.txval, obj1.dr_nt.camt, obj1.dr_nt.samt, obj1.dr_nt.iamt, obj1.dr_nt.csamt, 0, 0, 0, 0, 0, "9");
            }

            if (obj1.amd_pos != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 4, 11, null, "4K", obj1.amd_pos.txval, obj1.amd_pos.camt, obj1.amd_pos.samt, obj1.amd_pos.iamt, obj1.amd_pos.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (obj1.amd_neg != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 4, 12, null, "4L", obj1.amd_neg.txval, obj1.amd_neg.camt, obj1.amd_neg.samt, obj1.amd_neg.iamt, obj1.amd_neg.csamt, 0, 0, 0, 0, 0, "9");
            }

        }

        /// <summary>
        /// Works like ReadTable4, with table number 5 and labels 5A to 5K. No row 7 (5G) is written
        /// here.
        /// </summary>
        private void ReadTable5(ref DataTable TblGstr9Json, Table5 obj1)
        {
            if (obj1.zero_rtd != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 5, 1, null, "5A", obj1.zero_rtd.txval, obj1.zero_rtd.camt, obj1.zero_rtd.samt, obj1.zero_rtd.iamt, obj1.zero_rtd.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (obj1.sez != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 5, 2, null, "5B", obj1.sez.txval, obj1.sez.camt, obj1.sez.samt, obj1.sez.iamt, obj1.sez.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (obj1.rchrg != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 5, 3, null, "5C", obj1.rchrg.txval, obj1.rchrg.camt, obj1.rchrg.samt, obj1.rchrg.iamt, obj1.rchrg.csamt, 0, 0, 0, 0, 0, "9");
            }

            if (obj1.exmt != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 5, 4, null, "5D", obj1.exmt.txval, obj1.exmt.camt, obj1.exmt.samt, obj1.exmt.iamt, obj1.exmt.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (obj1.nil != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 5, 5, null, "5E", obj1.nil.txval, obj1.nil.camt, obj1.nil.samt, obj1.nil.iamt, obj1.nil.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (obj1.non_gst != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 5, 6, null, "5F", obj1.non_gst.txval, obj1.non_gst.camt, obj1.non_gst.samt, obj1.non_gst.iamt, obj1.non_gst.csamt, 0, 0, 0, 0, 0, "9");
            }

            if (obj1.cr_nt != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 5, 8, null, "5H", obj1.cr_nt.txval, obj1.cr_nt.camt, obj1.cr_nt.samt, obj1.cr_nt.iamt, obj1.cr_nt.csamt, 0, 0, 0, 0, 0, "9");
            }
            // Unlike table 4, the fallback has no source check. For example, with cSource
            // "CALRCDS" or empty, a present dr_nt still yields row 5I.
            if (cSource == "RECORDS" && obj1.db_nt != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 5, 9, null, "5I", obj1.db_nt.txval, obj1.db_nt.camt, obj1.db_nt.samt, obj1.db_nt.iamt, obj1.db_nt.csamt, 0, 0, 0, 0, 0, "9");
            }
            else if (obj1.dr_nt != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 5, 9, null, "5I", obj1.dr_nt.txval, obj1.dr_nt.camt, obj1.dr_nt.samt, obj1.dr_nt.iamt, obj1.dr_nt.csamt, 0, 0, 0, 0, 0, "9");
            }

            if (obj1.amd_pos != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 5, 10, null, "5J", obj1.amd_pos.txval, obj1.amd_pos.camt, obj1.amd_pos.samt, obj1.amd_pos.iamt, obj1.amd_pos.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (obj1.amd_neg != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 5, 11, null, "5K", obj1.amd_neg.txval, obj1.amd_neg.camt, obj1.amd_neg.samt, obj1.amd_neg.iamt, obj1.amd_neg.csamt, 0, 0, 0, 0, 0, "9");
            }
        }

        /// <summary>
        /// Rows 6A, 6G, 6K and 6L are added for any source. The breakdown rows 6B to 6F, 6H and 6M
        /// are added only for records. The loop counter is shared by the four array loops.
        /// </summary>
        private void ReadTable6(ref DataTable TblGstr9Json, Table6 obj1)
        {
            int i = 0;
            if (obj1.itc_3b != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 1, null, "6A", obj1.itc_3b.txval, obj1.itc_3b.camt, obj1.itc_3b.samt, obj1.itc_3b.iamt, obj1.itc_3b.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (cSource == "RECORDS")
            {
                if (obj1.supp_non_rchrg != null)
                {
                    for (i = 0; i < obj1.supp_non_rchrg.Length; i++)
                    {
                        // itc_typ "ip", "cg" and "is" map to the sub-letters A, B and C, and any
                        // other type is dropped. Entries are not merged, so two "ip" entries
                        // produce two 6BA rows with the same table and row numbers.
                        if (obj1.supp_non_rchrg[i].itc_typ == "ip")
                        {
                            // The taxable value is passed as 0 for every breakdown row. Only the
                            // four tax amounts come from the entry.
                            this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 2, "A", "6BA", 0, obj1.supp_non_rchrg[i].camt, obj1.supp_non_rchrg[i].samt, obj1.supp_non_rchrg[i].iamt, obj1.supp_non_rchrg[i].csamt, 0, 0, 0, 0, 0, "9");
                        }
                        else if (obj1.supp_non_rchrg[i].itc_typ == "cg")
                        {
                            this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 2, "B", "6BB", 0, obj1.supp_non_rchrg[i].camt, obj1.supp_non_rchrg[i].samt, obj1.supp_non_rchrg[i].iamt, obj1.supp_non_rchrg[i].csamt, 0, 0, 0, 0, 0, "9");
                        }
                        else if (obj1.supp_non_rchrg[i].itc_typ == "is")
                        {
                            this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 2, "C", "6BC", 0, obj1.supp_non_rchrg[i].camt, obj1.supp_non_rchrg[i].samt, obj1.supp_non_rchrg[i].iamt, obj1.supp_non_rchrg[i].csamt, 0, 0, 0, 0, 0, "9");
                        }
                    }
                }

                // Same type mapping as above, using RowSrNo 3 and labels 6CA to 6CC.
                if (obj1.supp_rchrg_unreg != null)
                {
                    for (i = 0; i < obj1.supp_rchrg_unreg.Length; i++)
                    {
                        if (obj1.supp_rchrg_unreg[i].itc_typ == "ip")
                        {
                            this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 3, "A", "6CA", 0, obj1.supp_rchrg_unreg[i].camt, obj1.supp_rchrg_unreg[i].samt, obj1.supp_rchrg_unreg[i].iamt, obj1.supp_rchrg_unreg[i].csamt, 0, 0, 0, 0, 0, "9");
                        }
                        else if (obj1.supp_rchrg_unreg[i].itc_typ == "cg")
                        {
                            this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 3, "B", "6CB", 0, obj1.supp_rchrg_unreg[i].camt, obj1.supp_rchrg_unreg[i].samt, obj1.supp_rchrg_unreg[i].iamt, obj1.supp_rchrg_unreg[i].csamt, 0, 0, 0, 0, 0, "9");
                        }
                        else if (obj1.supp_rchrg_unreg[i].itc_typ == "is")
                        {
                            this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 3, "C", "6CC", 0, obj1.supp_rchrg_unreg[i].camt, obj1.supp_rchrg_unreg[i].samt, obj1.supp_rchrg_unreg[i].iamt, obj1.supp_rchrg_unreg[i].csamt, 0, 0, 0, 0, 0, "9");
                        }
                    }
                }

                // Same type mapping again, using RowSrNo 4 and labels 6DA to 6DC.
                if (obj1.supp_rchrg_reg != null)
                {
                    for (i = 0; i < obj1.supp_rchrg_reg.Length; i++)
                    {
                        if (obj1.supp_rchrg_reg[i].itc_typ == "ip")
                        {
                            this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 4, "A", "6DA", 0, obj1.supp_rchrg_reg[i].camt, obj1.supp_rchrg_reg[i].samt, obj1.supp_rchrg_reg[i].iamt, obj1.supp_rchrg_reg[i].csamt, 0, 0, 0, 0, 0, "9");
                        }
                        else if (obj1.supp_rchrg_reg[i].itc_typ == "cg")
                        {
                            this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 4, "B", "6DB", 0, obj1.supp_rchrg_reg[i].camt, obj1.supp_rchrg_reg[i].samt, obj1.supp_rchrg_reg[i].iamt, obj1.supp_rchrg_reg[i].csamt, 0, 0, 0, 0, 0, "9");
                        }
                        else if (obj1.supp_rchrg_reg[i].itc_typ == "is")
                        {
                            this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 4, "C", "6DC", 0, obj1.supp_rchrg_reg[i].camt, obj1.supp_rchrg_reg[i].samt, obj1.supp_rchrg_reg[i].iamt, obj1.supp_rchrg_reg[i].csamt, 0, 0, 0, 0, 0, "9");
                        }
                    }
                }

                // Same type mapping again, using RowSrNo 5 and labels 6EA to 6EC.
                if (obj1.iog != null)
                {
                    for (i = 0; i < obj1.iog.Length; i++)
                    {
                        if (obj1.iog[i].itc_typ == "ip")
                        {
                            this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 5, "A", "6EA", 0, obj1.iog[i].camt, obj1.iog[i].samt, obj1.iog[i].iamt, obj1.iog[i].csamt, 0, 0, 0, 0, 0, "9");
                        }
                        else if (obj1.iog[i].itc_typ == "cg")
                        {
                            this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 5, "B", "6EB", 0, obj1.iog[i].camt, obj1.iog[i].samt, obj1.iog[i].iamt, obj1.iog[i].csamt, 0, 0, 0, 0, 0, "9");
                        }
                        else if (obj1.iog[i].itc_typ == "is")
                        {
                            this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 5, "C", "6EC", 0, obj1.iog[i].camt, obj1.iog[i].samt, obj1.iog[i].iamt, obj1.iog[i].csamt, 0, 0, 0, 0, 0, "9");
                        }
                    }
                }

                // ios is a single object rather than an array, so it gives one 6F row with no type
                // split.
                if (obj1.ios != null)
                {
                    this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 6, null, "6F", 0, obj1.ios.camt, obj1.ios.samt, obj1.ios.iamt, obj1.ios.csamt, 0, 0, 0, 0, 0, "9");
                }
            }
            if (obj1.isd != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 7, null, "6G", obj1.isd.txval, obj1.isd.camt, obj1.isd.samt, obj1.isd.iamt, obj1.isd.csamt, 0, 0, 0, 0, 0, "9");
            }

            if (cSource == "RECORDS" && obj1.itc_clmd != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 8, null, "6H", 0, obj1.itc_clmd.camt, obj1.itc_clmd.samt, obj1.itc_clmd.iamt, obj1.itc_clmd.csamt, 0, 0, 0, 0, 0, "9");
            }

            // The transition rows use RowSrNo 11 and 12. Serial numbers 9 and 10 are not written
            // by this reader.
            if (obj1.tran1 != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 11, null, "6K", obj1.tran1.txval, obj1.tran1.camt, obj1.tran1.samt, obj1.tran1.iamt, obj1.tran1.csamt, 0, 0, 0, 0, 0, "9");
            }
            if (obj1.tran2 != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 12, null, "6L", obj1.tran2.txval, obj1.tran2.camt, obj1.tran2.samt, obj1.tran2.iamt, obj1.tran2.csamt, 0, 0, 0, 0, 0, "9");
            }

            if (cSource == "RECORDS" && obj1.other != null)
            {
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 6, 13, null, "6M", 0, obj1.other.camt, obj1.other.samt, obj1.other.iamt, obj1.other.csamt, 0, 0, 0, 0, 0, "9");
            }
        }

        /// <summary>
        /// Adds rows only when cSource is "RECORDS"; any other source leaves both tables untouched.
        /// Rows 7A to 7G come from single objects. Row 7H is the total of the "other" array, whose
        /// entries are also added to the items table.
        /// </summary>
        private void ReadTable7(ref DataTable TblGstr9Json, Table7 obj1, ref DataTable TblGstr9JsonItems)
        {
            if (cSource == "RECORDS")
            {
                double obj1other_iamt = 0;
                double obj1other_camt = 0;
                double obj1other_samt = 0;
                double obj1other_csamt = 0;
                if (obj1.rule37 != null)
                {
                    this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 7, 1, null, "7A", 0, obj1.rule37.camt, obj1.rule37.samt, obj1.rule37.iamt, obj1.rule37.csamt, 0, 0, 0, 0, 0, "9");
                }
                if (obj1.rule39 != null)
                {
                    this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 7, 2, null, "7B", 0, obj1.rule39.camt, obj1.rule39.samt, obj1.rule39.iamt, obj1.rule39.csamt, 0, 0, 0, 0, 0, "9");
                }
                if (obj1.rule42 != null)
                {
                    this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 7, 3, null, "7C", 0, obj1.rule42.camt, obj1.rule42.samt, obj1.rule42.iamt, obj1.rule42.csamt, 0, 0, 0, 0, 0, "9");
                }
                if (obj1.rule43 != null)
                {
                    this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 7, 4, null, "7D", 0, obj1.rule43.camt, obj1.rule43.samt, obj1.rule43.iamt, obj1.rule43.csamt, 0, 0, 0, 0, 0, "9");
                }
                if (obj1.sec17 != null)
                {
                    this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 7, 5, null, "7E", 0, obj1.sec17.camt, obj1.sec17.samt, obj1.sec17.iamt, obj1.sec17.csamt, 0, 0, 0, 0, 0, "9");
                }

                if (obj1.revsl_tran1 != null)
                {
                    this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 7, 6, null, "7F", 0, obj1.revsl_tran1.camt, obj1.revsl_tran1.samt, obj1.revsl_tran1.iamt, obj1.revsl_tran1.csamt, 0, 0, 0, 0, 0, "9");
                }
                if (obj1.revsl_tran2 != null)
                {
                    this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 7, 7, null, "7G", 0, obj1.revsl_tran2.camt, obj1.revsl_tran2.samt, obj1.revsl_tran2.iamt, obj1.revsl_tran2.csamt, 0, 0, 0, 0, 0, "9");
                }
                obj1other_iamt = 0; obj1other_camt = 0; obj1other_samt = 0; obj1other_csamt = 0;
                if (obj1.other != null)
                {
                    for (int i = 0; i < obj1.other.Length; i++)
                    {
                        // Each "other" entry becomes an item row under table 7, row 8, which
                        // matches the 7H summary row. The string values are converted to the
                        // integer column type.
                        DataRow dtRow = TblGstr9JsonItems.NewRow();
                        dtRow["codeno"] = sCodeNo;
                        dtRow["mst_id"] = "7";
                        dtRow["RowSrNo"] = "8";
                        dtRow["desc"] = obj1.other[i].desc;
                        dtRow["iamt"] = obj1.other[i].iamt;
                        // Running totals for the 7H row are accumulated here in doubles, alongside
                        // the per-entry values.
                        obj1other_iamt = obj1other_iamt + obj1.other[i].iamt;
                        dtRow["camt"] = obj1.other[i].camt;
                        obj1other_camt = obj1other_camt + obj1.other[i].camt;
                        dtRow["samt"] = obj1.other[i].samt;
                        obj1other_samt = obj1other_samt + obj1.other[i].samt;
                        dtRow["csamt"] = obj1.other[i].csamt;
                        obj1other_csamt = obj1other_csamt + obj1.other[i].csamt;
                        dtRow["FormType"] = 9;
                        dtRow["cSource"] = cSource;
                        TblGstr9JsonItems.Rows.Add(dtRow);
                    }
                }
                // This row is written even when "other" is absent, with all amounts zero. For
                // example, two entries with iamt 100 and 50 give a 7H iamt of 150, and the items
                // table holds both the 100 and the 50 rows.
                this.AddRowInTable(ref TblGstr9Json, this.sCodeNo, 7, 8, null, "7H", 0, obj1other_camt, obj1other_samt, obj1other_iamt, obj1other_csamt, 0, 0, 0, 0, 0, "9");
            }
        }
    }
}
