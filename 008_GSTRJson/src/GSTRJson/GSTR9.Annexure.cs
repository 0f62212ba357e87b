// GSTR9.LoadAnnexure, which the GSTR-9 print of the handler (004 Controller/Home.cs) and of the
// web app (BrineVik_AjaxSendmailgst.cs, BrineVik_GSTR1_excelFile4.Gstr2aSummaryAndGstr9.aspx.cs)
// call. The web app's own annexure load (LoadAnnexureGSTR9) shows the call:
// usp_Gst_GSTR9 query 4 with the table, row and form. Also the two grid saves of GSTR9_ashx.cs
// (the HSN lines of tables 17/18, the GSTR-4X entries), which save through
// SaveUpdateGstr9AnxEntries as the handler's own 4X annexure save (its case 49) does.
using System.Data;

namespace GSTRJson
{
    public partial class GSTR9 : GSTR
    {
        /// <summary>
        /// The annexure rows of table mst_id, row RowSrNo (the HSN lines of tables 17 and 18, ...)
        /// as the software holds them, in a table named "annexdb".
        /// </summary>
        public DataSet LoadAnnexure(string codeno, int mst_id, string RowSrNo, string rInfo, string FormType)
        {
            DataSet ds = this.dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@mst_id~@RowSrNo~@rInfo~@FormType",
                new object[] { 4, codeno, mst_id, RowSrNo, rInfo, FormType });
            if (ds.Tables.Count > 0)
            {
                ds.Tables[0].TableName = "annexdb";
            }
            return ds;
        }

        /// <summary>
        /// Saves one HSN line of table 17 or 18 (a new one when iTid is not given: 0 or -1) and
        /// returns the table's sums and the line's id, "TxVal~camt~samt~iamt~CessAmt~iTid".
        /// </summary>
        public string SavePoint17_18GridValues(string FormType, string CodeNo, long mst_id, long RowSrNo, string HSNCode, string desc,
            string UQC, double TotQuantity, double TxRate, double TxVal, double camt, double samt, double iamt, double CessAmt, long iTid)
        {
            return SaveUpdateGstr9AnxEntries(CodeNo, mst_id, RowSrNo, "", "", HSNCode, desc, UQC, TotQuantity, TxVal, TxRate,
                iamt, camt, samt, CessAmt, -1, -1, "", -1, -1, -1, -1, "", "", "", "", "", "", FormType,
                "", -1, "", -1, -1, -1, -1, -1, -1, "", "", "", iTid < 0 ? 0 : iTid);
        }

        /// <summary>
        /// Saves one GSTR-4X entry (supplier GSTIN, place of supply, rate, taxes, period, reverse
        /// charge, PAN) the same way; returns the sums and the entry's id.
        /// </summary>
        public string SaveUpdate4XEntries(string codeno, long mst_id, long RowSrNo, string ctin, string pos, double TxVal, double TxRate,
            double iamt, double camt, double samt, double CessAmt, string period, string rchrg, long iTid, string pan)
        {
            return SaveUpdateGstr9AnxEntries(codeno, mst_id, RowSrNo, "", "", "", "", "", -1, TxVal, TxRate,
                iamt, camt, samt, CessAmt, ConvertToInt(period), -1, "", -1, -1, -1, -1, "", "", "", "", "", ctin, "4X",
                "", -1, pos, -1, -1, -1, -1, -1, -1, rchrg, pan, "", iTid < 0 ? 0 : iTid);
        }
    }
}
