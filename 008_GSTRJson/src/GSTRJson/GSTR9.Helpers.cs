// New: GSTR9 members that its other pieces call and the first commit lacks (value conversions,
// the summary-row and error-row helpers, the usp_Gst_GSTR9 query numbers); worked out from the
// callers in GSTR9.cs, GSTR9.2..5.cs, GSTR9_2020.cs and GSTR9_Pro.cs.
using System;
using System.Data;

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
        /// The GSTR-9A readers (9ACALRCDS, 9ARECORDS) end here: the layout of the 9A portal JSON is
        /// not in this program, so the return is refused rather than stored wrongly.
        /// </summary>
        private string ReadJson9A(string JsonGSTR9, DataTable TblGstr9Json, DataTable TblGstr9JsonItems)
        {
            throw new NotSupportedException("Reading the GSTR-9A JSON is not available in this build.");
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
