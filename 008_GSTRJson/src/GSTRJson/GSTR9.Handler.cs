// The GSTR9 members that the annual return handler (GSTR9_ashx.cs) calls, each a usp_Gst_GSTR9
// query with its arguments as parameters under the names the other queries give them. The 4X
// comparison is query 46 and the point-wise comparison query 49, as the comparison pages pass
// them; the others are numbers no code sends (Query_Types). A member answering JSON answers the
// procedure's tables as the handler answers the return: {"status","data"}.
using System.Collections.Specialized;
using System.Data;

namespace GSTRJson
{
    public partial class GSTR9 : GSTR
    {
        string AnswerJson(DataSet ds)
        {
            return "{\"status\":\"success\", \"data\":" + Ds2Json(ds) + "}";
        }

        /// <summary>Saves one field of a row of the return; answers the procedure's first value.</summary>
        public string SaveUpdateRow(string ColName, string ColValue, string mst_id, string RowSrNo, string rInfo, string FormType, string AvblSources)
        {
            return dcn.ExecSclrQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@ColName~@ColValue~@mst_id~@RowSrNo~@rInfo~@FormType~@AvblSources",
                new object[] { (int)Query_Types.save_update_row, sCodeNo, ColName, ColValue, mst_id, RowSrNo, rInfo, FormType, AvblSources });
        }

        /// <summary>The annexure rows of table mst_id, row RowSrNo (query 4) as JSON.</summary>
        public string LoadAnnexure(string codeno, string mst_id, string RowSrNo, string rInfo, string FormType)
        {
            return AnswerJson(LoadAnnexure(codeno, System.Convert.ToInt32(mst_id), RowSrNo, rInfo, FormType));
        }

        /// <summary>
        /// The GSTR-4X comparison of the portal's figures with the software's (query 46, the 8A/4X
        /// comparison, for form FormType). The site folder it is handed is not passed on: the code
        /// shows no use for it.
        /// </summary>
        public string Show4XDataComparision(string FormType, string SitePath)
        {
            return AnswerJson(getComparison8AData(FormType));
        }

        /// <summary>
        /// Every comparison of GSTR-9/9A (FormType) with the portal's return. The site folder it is
        /// handed is not passed on: the code shows no use for it.
        /// </summary>
        public string ShowAllCompareJson(string FormType, string SitePath, string ShowResults)
        {
            return AnswerJson(dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType~@ShowResults",
                new object[] { (int)Query_Types.show_all_compare, sCodeNo, FormType, ShowResults }));
        }

        /// <summary>
        /// The comparison of the software's GSTR-9/9A with the portal JSON gapitype read. The site
        /// folder it is handed is not passed on: the code shows no use for it.
        /// </summary>
        public string CompareGSTR9Json(string FormType, string gapitype, string SitePath)
        {
            return AnswerJson(dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType~@gapitype",
                new object[] { (int)Query_Types.compare_gstr9_json, sCodeNo, FormType, gapitype }));
        }

        /// <summary>Copies the portal's GSTR-4X figures over the software's.</summary>
        public void Copy4XGstnDataToSoftware()
        {
            dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType", new object[] { (int)Query_Types.copy_4x_gstn_to_software, sCodeNo, "4X" });
        }

        /// <summary>Copies the portal's figures of table mst_id over the software's.</summary>
        public void CopyGstnDataToSoftware(int mst_id, string gapitype)
        {
            dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@mst_id~@gapitype", new object[] { (int)Query_Types.copy_gstn_to_software, sCodeNo, mst_id, gapitype });
        }

        /// <summary>Sets where a row's figures come from (eSource).</summary>
        public void ChangeRowDataSource(string codeno, string mst_id, string RowSrNo, string rInfo, string eSource)
        {
            dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@mst_id~@RowSrNo~@rInfo~@eSource",
                new object[] { (int)Query_Types.change_row_data_source, codeno, mst_id, RowSrNo, rInfo, eSource });
        }

        /// <summary>Saves the template by which the form's figures are filled.</summary>
        public void ChangeDataFillTemplate(string codeno, string Template2Save, string FormType)
        {
            dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@Template2Save~@FormType",
                new object[] { (int)Query_Types.change_data_fill_template, codeno, Template2Save, FormType });
        }

        /// <summary>Sets where a row of form FormType comes from; answers the procedure's tables.</summary>
        public DataSet changeDataSourceRow(string codeno, string FormType, int mst_id, int RowSrNo, string rInfo, string Source)
        {
            return dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType~@mst_id~@RowSrNo~@rInfo~@eSource",
                new object[] { (int)Query_Types.change_data_source_row, codeno, FormType, mst_id, RowSrNo, rInfo, Source });
        }

        /// <summary>Clears the portal JSON read for gapitype.</summary>
        public void ClearGSTR9JsonData(string gapitype)
        {
            dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@gapitype", new object[] { (int)Query_Types.clear_gstr9_json, sCodeNo, gapitype });
        }

        /// <summary>Saves the figures of a row changed by hand in its annexure.</summary>
        public void SaveManualChangeInAnnex(string FormType, int mst_id, int RowSrNo, string rInfo, decimal txval, decimal camt, decimal samt, decimal iamt,
            decimal csamt, decimal TaxPayble, decimal PayCash, decimal Interest, decimal Penalty, decimal LateFees, decimal trnovr, string src, string AvblSources)
        {
            dcn.ExecNonQry("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType~@mst_id~@RowSrNo~@rInfo~@txval~@camt~@samt~@iamt~@csamt~@TaxPayble~@PayCash~@Interest~@Penalty~@LateFees~@trnovr~@src~@AvblSources",
                new object[] { (int)Query_Types.save_manual_change_annex, sCodeNo, FormType, mst_id, RowSrNo, rInfo, txval, camt, samt, iamt, csamt, TaxPayble, PayCash, Interest, Penalty, LateFees, trnovr, src, AvblSources });
        }

        /// <summary>Whether the portal's figures read for gapitype differ from the software's, as JSON.</summary>
        public string isAnyModificationChanges(string gapitype)
        {
            return AnswerJson(dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@gapitype", new object[] { (int)Query_Types.any_modification_changes, sCodeNo, gapitype }));
        }

        /// <summary>
        /// The same query; nC gets the first row's NoOfRecModified, Date2Show, serverdowndate,
        /// serverdowndate2 and serverdowndate4 (left empty when there is no row).
        /// </summary>
        public void isAnyModificationChangesV2(string gapitype, out NameValueCollection nC)
        {
            nC = new NameValueCollection();
            DataSet ds = dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@gapitype", new object[] { (int)Query_Types.any_modification_changes, sCodeNo, gapitype });
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                foreach (string key in new[] { "NoOfRecModified", "Date2Show", "serverdowndate", "serverdowndate2", "serverdowndate4" })
                {
                    nC[key] = ds.Tables[0].Rows[0][key].ToString();
                }
            }
        }

        /// <summary>The point-wise comparison of table mst_id (query 49) from the sources FromSources, as JSON.</summary>
        public string getPointWiseComparision(int mst_id, string FormType, string FromSources)
        {
            return AnswerJson(dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType~@mst_id~@FromSources",
                new object[] { (int)Query_Types.point_wise_4X_9, sCodeNo, FormType, mst_id, FromSources }));
        }

        /// <summary>The HSN/SAC list (all of it, or where FieldName holds text), as JSON.</summary>
        public string LoadHsnFullList(string FieldName, string text)
        {
            return AnswerJson(dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FieldName~@text",
                new object[] { (int)Query_Types.hsn_full_list, sCodeNo, FieldName, text }));
        }
    }
}
