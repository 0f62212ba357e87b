// GSTR9 members that its other pieces call (value conversions, the summary-row and error-row
// helpers, the usp_Gst_GSTR9 query numbers, the GSTR-9A JSON reader); worked out from the callers
// in GSTR9.cs, GSTR9.ReadJson.cs, GSTR9.GenerateJson.cs, GSTR9.ExcelImport.cs,
// GSTR9.Import4XAnd8A.cs, GSTR9_2020.cs and GSTR9_Pro.cs.
using System;
using System.Data;
using Newtonsoft.Json.Linq;

namespace GSTRJson
{
    public partial class GSTR9 : GSTR
    {
        /// <summary>
        /// @QryTyp numbers of usp_Gst_GSTR9 used by name. get4X_9_8A and point_wise_4X_9 are the
        /// numbers the 8A and 4X comparison pages pass for the same parameter lists (46, 49); the
        /// numbers of the others are not in this program (the procedure is not either) and are
        /// numbers no code sends to the procedure, which must match it.
        /// </summary>
        public enum Query_Types
        {
            copy_gstn_to_software_all = 51,
            auto_populate_1_EM4 = 44,
            TRUNCATE_MST8A_9 = 45,
            get4X_9_8A = 46,
            point_wise_4X_9 = 49,
            save_update_row = 52,
            show_all_compare = 53,
            compare_gstr9_json = 54,
            copy_4x_gstn_to_software = 55,
            copy_gstn_to_software = 56,
            change_row_data_source = 57,
            change_data_fill_template = 58,
            change_data_source_row = 59,
            clear_gstr9_json = 60,
            save_manual_change_annex = 61,
            any_modification_changes = 62,
            hsn_full_list = 63,
        }

        /// <summary>
        /// Copies the figures of the filed return just read from the portal (9RECORDS or
        /// 9ARECORDS) over the software's own GSTR-9/9A figures; the procedure does the copy.
        /// </summary>
        public void CopyGstnDataToSoftwareAll(string gapitype)
        {
            this.dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType",
                new object[] { (int)Query_Types.copy_gstn_to_software_all, this.sCodeNo, gapitype == "9ARECORDS" ? "9A" : "9" });
        }

        /// <summary>
        /// The GSTR-9A readers (9ACALRCDS, 9ARECORDS) end here: the reverse of GenerateGSTR9A. Each
        /// block it writes goes back, form 9A, to the row it is written from (table5.gt to mst_id 5
        /// row 1 trnovr, table6.exmp to 6/2, table7.b2b/b2bur/imps to 7/1-3, ... table16.credit to
        /// 16/2); the tx_trnovr rates to rows of 6/1 with rInfo A, B, C in turn, as the 9A workbook
        /// import fills them (the row holds no rate); tables 17 and 18 as the GSTR-9 reader reads
        /// them. Then query 6 and the two bulk inserts, as ReadJsonGstr9Detailed.
        /// </summary>
        private string ReadJson9A(string JsonGSTR9, DataTable TblGstr9Json, DataTable TblGstr9JsonItems)
        {
            JObject jo = JObject.Parse(JsonGSTR9);
            if (jo["table5"] != null)
                AddRow9A(TblGstr9Json, jo["table5"], 5, 1, null, "5")["trnovr"] = (double?)jo["table5"]["gt"] ?? 0;
            JArray rates = jo.SelectToken("table6.tx_trnovr") as JArray;
            for (int i = 0; rates != null && i < rates.Count; i++)
                AddRow9A(TblGstr9Json, rates[i], 6, 1, ((char)('A' + i)).ToString(), "6A");
            AddRow9A(TblGstr9Json, jo.SelectToken("table6.exmp"), 6, 2, null, "6B");
            AddRow9A(TblGstr9Json, jo.SelectToken("table7.b2b"), 7, 1, null, "7A");
            AddRow9A(TblGstr9Json, jo.SelectToken("table7.b2bur"), 7, 2, null, "7B");
            AddRow9A(TblGstr9Json, jo.SelectToken("table7.imps"), 7, 3, null, "7C");
            AddRow9A(TblGstr9Json, jo.SelectToken("table8.b2b"), 8, 1, null, "8A");
            AddRow9A(TblGstr9Json, jo.SelectToken("table8.impg"), 8, 2, null, "8B");
            AddRow9A(TblGstr9Json, jo.SelectToken("table9.tx_pay"), 9, 1, null, "9A");
            AddRow9A(TblGstr9Json, jo.SelectToken("table10.txosa_dn"), 10, 1, null, "10A");
            AddRow9A(TblGstr9Json, jo.SelectToken("table10.b2b_dn"), 11, 1, null, "11A");
            AddRow9A(TblGstr9Json, jo.SelectToken("table10.txosa_cn"), 12, 1, null, "12A");
            AddRow9A(TblGstr9Json, jo.SelectToken("table10.b2b_cn"), 13, 1, null, "13A");
            AddRow9A(TblGstr9Json, jo.SelectToken("table14.pay"), 14, 1, null, "14A");
            AddRow9A(TblGstr9Json, jo.SelectToken("table14.paid"), 14, 2, null, "14B");
            string[] table15 = { "rfd_clmd", "rfd_sanc", "rfd_rejt", "rfd_pend", "tax_dmnd", "txpd", "dmnd_pend" };
            for (int i = 0; i < table15.Length; i++)
                AddRow9A(TblGstr9Json, jo.SelectToken("table15." + table15[i]), 15, i + 1, null, "15" + (char)('A' + i));
            AddRow9A(TblGstr9Json, jo.SelectToken("table16.debit"), 16, 1, null, "16A");
            AddRow9A(TblGstr9Json, jo.SelectToken("table16.credit"), 16, 2, null, "16B");
            if (jo["table17"] != null) { this.ReadTable17(ref TblGstr9Json, jo["table17"].ToObject<Table17>(), ref TblGstr9JsonItems); }
            if (jo["table18"] != null) { this.ReadTable18(ref TblGstr9Json, jo["table18"].ToObject<Table18>(), ref TblGstr9JsonItems); }
            // ReadTable17/18 mark their rows form 9
            foreach (DataTable tbl in new[] { TblGstr9Json, TblGstr9JsonItems })
                foreach (DataRow dr in tbl.Rows)
                    dr["FormType"] = "9A";

            this.dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormNo~@cSource", new object[] { 6, this.sCodeNo, "9A", this.cSource });
            this.BulkInsertInDB("tbl_gst_AnnualGSTR9_json", TblGstr9Json);
            this.BulkInsertInDB("tbl_gst_AnnualGSTR9Details_json", TblGstr9JsonItems);
            return "";
        }

        /// <summary>
        /// One row of a GSTR-9A block (none when the JSON has no such block): its amounts, turnover,
        /// interest (intr), penalty (pen) and late fee (fee) under the columns GenerateGSTR9A reads them from.
        /// </summary>
        private DataRow AddRow9A(DataTable Tbl, JToken t, int mst_id, int RowSrNo, string rInfo, string pdesc)
        {
            if (t == null)
                return null;
            AddRowInTable(ref Tbl, sCodeNo, mst_id, RowSrNo, rInfo, pdesc, (double?)t["txval"] ?? 0, (double?)t["camt"] ?? 0, (double?)t["samt"] ?? 0,
                (double?)t["iamt"] ?? 0, (double?)t["csamt"] ?? 0, 0, 0, (double?)t["intr"] ?? 0, (double?)t["pen"] ?? 0, (double?)t["fee"] ?? 0, "9A");
            DataRow dr = Tbl.Rows[Tbl.Rows.Count - 1];
            dr["trnovr"] = (double?)t["trnovr"] ?? 0;
            return dr;
        }

        /// <summary>A cell or value as a number; null, DBNull and blank give 0.</summary>
        public decimal cNvL(object value)
        {
            return cNvL(value, 0m);
        }

        /// <summary>A cell or value as a number; null, DBNull and blank give the default.</summary>
        public decimal cNvL(object value, decimal defaultValue)
        {
            if (value == null || value == DBNull.Value || Convert.ToString(value).Trim() == "")
                return defaultValue;
            return Convert.ToDecimal(value);
        }

        /// <summary>
        /// A cell or value as a whole number; null, DBNull and blank give the default. Text that is
        /// not a number throws (getPos relies on this to fall back to the state name).
        /// </summary>
        public int cNvLI(object value, int defaultValue)
        {
            if (value == null || value == DBNull.Value || Convert.ToString(value).Trim() == "")
                return defaultValue;
            return Convert.ToInt32(value);
        }

        /// <summary>A cell or value as trimmed text; null and DBNull give "".</summary>
        public string cNb(object value)
        {
            if (value == null || value == DBNull.Value)
                return "";
            return Convert.ToString(value).Trim();
        }

        /// <summary>
        /// Adds one summary row (tbl_gst_AnnualGSTR9_json layout) for table mst_id, row RowSrNo,
        /// with the figures read from the portal JSON; cSource tells which JSON it came from.
        /// </summary>
        private void AddRowInTable(ref DataTable Tbl, string codeno, int mst_id, int RowSrNo, string rInfo, string pdesc,
                    double txval, double camt, double samt, double iamt, double csamt,
                    double TaxPayble, double PayCash, double Interest, double Penalty, double LateFees, string FormType)
        {
            DataRow dr = Tbl.NewRow();
            dr["codeno"] = codeno;
            dr["mst_id"] = mst_id;
            dr["RowSrNo"] = RowSrNo;
            dr["rInfo"] = (object)rInfo ?? DBNull.Value;
            dr["pdesc"] = pdesc;
            dr["txval"] = txval;
            dr["camt"] = camt;
            dr["samt"] = samt;
            dr["iamt"] = iamt;
            dr["csamt"] = csamt;
            dr["TaxPayble"] = TaxPayble;
            dr["PayCash"] = PayCash;
            dr["Interest"] = Interest;
            dr["Penalty"] = Penalty;
            dr["LateFees"] = LateFees;
            dr["FormType"] = FormType;
            dr["cSource"] = cSource;
            Tbl.Rows.Add(dr);
        }

        /// <summary>
        /// Records one error against table mst_id, row rowSrNo in dtJsonError2Show; an empty
        /// message (a check that passed) records nothing.
        /// </summary>
        private void InsertError(int mst_id, int rowSrNo, string rInfo, string ErrorDesc)
        {
            if (string.IsNullOrEmpty(ErrorDesc))
                return;
            DataRow dr = dtJsonError2Show.NewRow();
            dr["ErrorDesc"] = ErrorDesc;
            dr["mst_id"] = mst_id;
            dr["rowSrNo"] = rowSrNo;
            dr["rInfo"] = rInfo;
            dtJsonError2Show.Rows.Add(dr);
        }
    }
}
