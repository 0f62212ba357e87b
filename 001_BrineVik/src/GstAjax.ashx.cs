/*
 * Page methods that serve GST data requests: building a return account summary as JSON, importing
 * contacts from an uploaded Excel sheet, and reading or updating chosen columns of a client's
 * profile row. populateAccountSummary3 runs stored procedures for the codeNo client, derives tax
 * figures into the shared summary dictionary and saves it. It then returns one JSON string
 * combining that dictionary with filing status and ledger balances. BulkContactUpload stages sheet
 * rows in a per-user slice of a tempdb table before a stored procedure runs, answering "Success"
 * or an "error@" message. SetTableFields and GetTableFields turn a JSON array of field names from
 * the request body into a parameterised UPDATE or SELECT on the one table mapped from the table
 * key.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Collections.Specialized;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvraNia.CommFunctions;
using ICSharpCode.SharpZipLib.Zip;
using GSTRJson;
using Excel;
using GSTExtLib;
using HtmlAgilityPack;
using EWayBillSystem;

public partial class Gst_GstAjax : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    String responseJSON = string.Empty;
    /// <summary>
    /// Client code passed to the account-summary procedures and used as the WHERE key by
    /// SetTableFields; GetTableFields reads session GstCodeNo instead.
    /// </summary>
    string codeNo = string.Empty;
    string _ActionType = string.Empty;
    string content = string.Empty;
    string inv_sol_typ = "2";
    string UtilInstal = "1";

    /// <summary>
    /// Filled by populateAccountSummary3, which replaces it with a new dictionary first so its Add
    /// calls never meet keys left from an earlier call.
    /// </summary>
    Dictionary<string, decimal> summary = new Dictionary<string, decimal>();

    /// <summary>
    /// Builds the return summary for one year and period, stores it through AccountSummary.Update
    /// and returns the response JSON; Year also selects the database connection.
    /// </summary>
    private string populateAccountSummary3(int Year, int Period)
    {
        DataSet dsTrans = new DataSet("result");
        int mode = 0;

        mode = 1;
        new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
        EvraNia.CommFunctions.dataConnSQL cnn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Year);
        // Mode 1 is passed as @modeNew. The result is read by position: tables 0, 1 and 2 for the
        // two return tables and the challan, and the last table for a constraint message.
        dsTrans = cnn.FillDataset("usp_gst_AccountSummary", "@codenoNew~@periodNew~@yearNew~@modeNew", new object[] { codeNo, Period, Year, mode });
        // A procedure error is written back as the whole response body instead of the summary, and
        // Response.End stops the request there.
        if (!string.IsNullOrEmpty(cnn.LastError))
        {
            Response.Clear();
            Response.ContentType = "application/json";
            Response.Write(cnn.LastError);
            Response.End();
        }
        dsTrans.DataSetName = "result";
        Gstr1Table = dsTrans.Tables[0];
        Gstr2Table = dsTrans.Tables[1];
        CHALLAN = dsTrans.Tables[2];
        DataTable errTable = null;
        string constraintSuccess = string.Empty;
        // The constraint message is optional: a missing or empty last table leaves
        // constraintSuccess empty, and any exception here is swallowed.
        try
        {
            errTable = dsTrans.Tables[dsTrans.Tables.Count - 1];
            if (errTable != null && errTable.Rows.Count > 0)
                constraintSuccess = errTable.Rows[0][0].ToString();
        }
        catch { }

        GSTR1_view = Gstr1Table.DefaultView;
        GSTR2_view = Gstr2Table.DefaultView;
        summary = new Dictionary<string, decimal>();

        // Each RowFilter must match at least one row, since [0] on an empty view throws; a DBNull
        // amount counts as 0.
        GSTR1_view.RowFilter = "tag = 'os_gst'";
        summary.Add("os_val", GSTR1_view[0]["txval"] != DBNull.Value ? Convert.ToDecimal(GSTR1_view[0]["txval"]) : 0);

        GSTR1_view.RowFilter = "tag = 'taxl_os'";
        summary.Add("os_igst", GSTR1_view[0]["iamt"] != DBNull.Value ? Convert.ToDecimal(GSTR1_view[0]["iamt"]) : 0);
        summary.Add("os_cgst", GSTR1_view[0]["camt"] != DBNull.Value ? Convert.ToDecimal(GSTR1_view[0]["camt"]) : 0);
        summary.Add("os_sgst", GSTR1_view[0]["samt"] != DBNull.Value ? Convert.ToDecimal(GSTR1_view[0]["samt"]) : 0);
        summary.Add("os_cess", GSTR1_view[0]["csamt"] != DBNull.Value ? Convert.ToDecimal(GSTR1_view[0]["csamt"]) : 0);

        GSTR2_view.RowFilter = "tag = 'tloi'";
        summary.Add("tloi_val", GSTR2_view[0]["txval"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["txval"]) : 0);
        summary.Add("tloi_igst", GSTR2_view[0]["iamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["iamt"]) : 0);
        summary.Add("tloi_cgst", GSTR2_view[0]["camt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["camt"]) : 0);
        summary.Add("tloi_sgst", GSTR2_view[0]["samt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["samt"]) : 0);
        summary.Add("tloi_cess", GSTR2_view[0]["csamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["csamt"]) : 0);

        GSTR2_view.RowFilter = "tag = 'tiitc'";
        summary.Add("tii_val", GSTR2_view[0]["txval"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["txval"]) : 0);
        summary.Add("tii_igst", GSTR2_view[0]["iamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["iamt"]) : 0);
        summary.Add("tii_cgst", GSTR2_view[0]["camt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["camt"]) : 0);
        summary.Add("tii_sgst", GSTR2_view[0]["samt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["samt"]) : 0);
        summary.Add("tii_cess", GSTR2_view[0]["csamt"] != DBNull.Value ? Convert.ToDecimal(GSTR2_view[0]["csamt"]) : 0);

        // ut_* takes the smaller of tii and os per tax head, e.g. tii_igst 100 against os_igst 60
        // gives ut_igst 60; ut_val simply copies tii_val.
        summary.Add("ut_val", summary["tii_val"]);
        if (Convert.ToDouble(summary["tii_igst"]) < Convert.ToDouble(summary["os_igst"]))
            summary.Add("ut_igst", summary["tii_igst"]);
        else
            summary.Add("ut_igst", summary["os_igst"]);

        if (Convert.ToDouble(summary["tii_cgst"]) < Convert.ToDouble(summary["os_cgst"]))
            summary.Add("ut_cgst", summary["tii_cgst"]);
        else
            summary.Add("ut_cgst", summary["os_cgst"]);

        if (Convert.ToDouble(summary["tii_sgst"]) < Convert.ToDouble(summary["os_sgst"]))
            summary.Add("ut_sgst", summary["tii_sgst"]);
        else
            summary.Add("ut_sgst", summary["os_sgst"]);

        if (Convert.ToDouble(summary["tii_cess"]) < Convert.ToDouble(summary["os_cess"]))
            summary.Add("ut_cess", summary["tii_cess"]);
        else
            summary.Add("ut_cess", summary["os_cess"]);

        // The bf_* entries are always 0, so each toc_* figure equals its tii_* figure.
        summary.Add("bf_val", 0);
        summary.Add("bf_igst", 0);
        summary.Add("bf_cgst", 0);
        summary.Add("bf_sgst", 0);
        summary.Add("bf_cess", 0);

        summary.Add("toc_val", summary["tii_val"] + summary["bf_val"]);
        summary.Add("toc_igst", summary["tii_igst"] + summary["bf_igst"]);
        summary.Add("toc_cgst", summary["tii_cgst"] + summary["bf_sgst"]);
        summary.Add("toc_sgst", summary["tii_sgst"] + summary["bf_sgst"]);
        summary.Add("toc_cess", summary["tii_cess"] + summary["bf_cess"]);

        // nt_* is os minus ut; continuing the example, 60 minus 60 gives nt_igst 0, while os_igst
        // 150 would give 90.
        summary.Add("nt_val", summary["os_val"] - summary["ut_val"]);
        summary.Add("nt_igst", summary["os_igst"] - summary["ut_igst"]);
        summary.Add("nt_cgst", summary["os_cgst"] - summary["ut_cgst"]);
        summary.Add("nt_sgst", summary["os_sgst"] - summary["ut_sgst"]);
        summary.Add("nt_cess", summary["os_cess"] - summary["ut_cess"]);

        // Negative net values are clamped to 0. For tax heads ut never exceeds os, but ut_val
        // copies tii_val and can exceed os_val.
        if (Convert.ToDouble(summary["nt_val"]) < 0)
            summary["nt_val"] = 0;
        if (Convert.ToDouble(summary["nt_igst"]) < 0)
            summary["nt_igst"] = 0;
        if (Convert.ToDouble(summary["nt_cgst"]) < 0)
            summary["nt_cgst"] = 0;
        if (Convert.ToDouble(summary["nt_sgst"]) < 0)
            summary["nt_sgst"] = 0;
        if (Convert.ToDouble(summary["nt_cess"]) < 0)
            summary["nt_cess"] = 0;

        // ttl_* adds the tloi_* figures to the clamped net values.
        summary.Add("ttl_val", summary["nt_val"] + summary["tloi_val"]);
        summary.Add("ttl_igst", summary["nt_igst"] + summary["tloi_igst"]);
        summary.Add("ttl_cgst", summary["nt_cgst"] + summary["tloi_cgst"]);
        summary.Add("ttl_sgst", summary["nt_sgst"] + summary["tloi_sgst"]);
        summary.Add("ttl_cess", summary["nt_cess"] + summary["tloi_cess"]);

        // tax_* default to 0 and are overwritten from the first challan row. An unparsable or null
        // cell also yields 0, because TryParse leaves value at 0 on failure. LateFess exists in
        // the dictionary only when a challan row is present.
        summary.Add("tax_val", 0);
        summary.Add("tax_igst", 0);
        summary.Add("tax_cgst", 0);
        summary.Add("tax_sgst", 0);
        summary.Add("tax_cess", 0);
        if (CHALLAN.Rows.Count > 0)
        {
            DataRow row = CHALLAN.Rows[0];
            decimal value = 0;
            decimal.TryParse(string.Concat(row["tax"]), out value);
            summary["tax_val"] = value;
            decimal.TryParse(string.Concat(row["igsttax"]), out value);
            summary["tax_igst"] = value;
            decimal.TryParse(string.Concat(row["cgsttax"]), out value);
            summary["tax_cgst"] = value;
            decimal.TryParse(string.Concat(row["sgsttax"]), out value);
            summary["tax_sgst"] = value;
            decimal.TryParse(string.Concat(row["cesstax"]), out value);
            summary["tax_cess"] = value;
            decimal.TryParse(string.Concat(row["LateFess"]), out value);
            summary.Add("LateFess", value);
        }

        // bal_* is what remains of ttl_* after the challan amounts, e.g. ttl_igst 90 and tax_igst
        // 40 give bal_igst 50; it goes negative when tax exceeds ttl.
        summary.Add("bal_val", summary["ttl_val"] - summary["tax_val"]);
        summary.Add("bal_igst", summary["ttl_igst"] - summary["tax_igst"]);
        summary.Add("bal_cgst", summary["ttl_cgst"] - summary["tax_cgst"]);
        summary.Add("bal_sgst", summary["ttl_sgst"] - summary["tax_sgst"]);
        summary.Add("bal_cess", summary["ttl_cess"] - summary["tax_cess"]);

        JsonSerializerSettings serializerSetting = new JsonSerializerSettings();
        serializerSetting.Formatting = Formatting.None;
        serializerSetting.NullValueHandling = NullValueHandling.Include;
        // This compact form is the one persisted under FORM3 for this client, year, period and
        // ClientMaster.BranchId.
        String summaryJSON = JsonConvert.SerializeObject(summary, serializerSetting);

        AccountSummary.Update(codeNo, Year, Period, ClientMaster.BranchId, FormType.FORM3, summaryJSON);

        string dispText = string.Empty;
        ImportExportHandler ieh = new ImportExportHandler(codeNo, Year, Period);
        var a1FilingDetail = ieh.GetFilingInfo("GSTR1");
        var a2FilingDetail = ieh.GetFilingInfo("GSTR2");
        var a3FilingDetail = ieh.GetFilingInfo("GSTR3");

        // Status text follows the filing chain: GSTR2 is reported only once GSTR1 is filed, and
        // GSTR3 only once GSTR2 is. The HTML uses single quotes so it can sit inside a
        // double-quoted JSON string later.
        if (a1FilingDetail == null)
            dispText = "<font color='red'>GSTR1 filing is pending</font>";
        else if (a2FilingDetail == null)
            dispText = "<font color='green'>GSTR1 filed on: " + a1FilingDetail.FilingDate.ToString("dd-MMM-yyyy") + "</font>, <font color='red'>GSTR2 filing is pending</font>";
        else
        {
            a3FilingDetail = ieh.GetFilingInfo("GSTR3");
            if (a3FilingDetail == null)
                dispText = "<font color='green'>GSTR2 filed on: " + a2FilingDetail.FilingDate.ToString("dd-MMM-yyyy") + "</font>, <font color='red'>GSTR3 filing is pending</font>";
            else
                dispText = "<font color='green'>GSTR3 filed on: " + a3FilingDetail.FilingDate.ToString("dd-MMM-yyyy") + ", Return filing no.: " + a3FilingDetail.AcknowledgementNumber + "</font>";
        }
        var finalResult = summary;

        serializerSetting = new JsonSerializerSettings();
        serializerSetting.Formatting = Formatting.Indented;
        serializerSetting.NullValueHandling = NullValueHandling.Include;
        // The same summary is serialized again, indented, to become the data member of the
        // response.
        String resultData = JsonConvert.SerializeObject(finalResult, serializerSetting);

        DataSet dsCashLedger = new DataSet();
        dsCashLedger = new dataConnSQL(DB.ID, Year).FillDataset("usp_gst_CashLedger", "@codeno~@period~@QryTyp~@ledgerType~@homeFlag", new object[] { codeNo, Period, "5", "Cash", 1 });
        string taxLib_bal = "";
        string itc_bal = "";
        string cash_bal = "";
        // When the ledger procedure returns a table, its first three rows are read into
        // taxLib_bal, itc_bal and cash_bal in that order, so it must return at least three rows.
        if (dsCashLedger.Tables.Count > 0)
        {
            taxLib_bal = dsCashLedger.Tables[0].Rows[0]["Bal_Total"].ToString();
            itc_bal = dsCashLedger.Tables[0].Rows[1]["Bal_Total"].ToString();
            cash_bal = dsCashLedger.Tables[0].Rows[2]["Bal_Total"].ToString();
        }

        DataSet result1 = new DataSet();
        // Renaming the first table sets its key to point_3_1 when the DataSet is serialized into
        // data1.
        result1 = new dataConnSQL(DB.ID, Year).FillDataset("usp_gst_Gstr_3B", "@codeno~@period~@action~@descrip", new object[] { codeNo, Period, "get_Gstr_3B_Data", "forlatefess" });
        if (result1.Tables.Count > 0)
            result1.Tables[0].TableName = "point_3_1";

        serializerSetting = new JsonSerializerSettings();
        serializerSetting.Formatting = Formatting.None;
        serializerSetting.NullValueHandling = NullValueHandling.Include;
        String responseJSON2 = JsonConvert.SerializeObject(result1, serializerSetting);

        // Assembled by concatenation: data and data1 are embedded as raw JSON, while the balances,
        // status text and Y/N filed flags go in as strings.
        resultData = "{\"taxLib_bal\":\"" + taxLib_bal + "\",\"itc_bal\":\"" + itc_bal + "\",\"cash_bal\":\"" + cash_bal + "\",\"status\":\"success\", \"filingDtlText\":\"" + dispText + "\", \"data\": " + resultData + ", \"constraintSuccess\": \"" + constraintSuccess + "\", \"GSTR1Filed\": \"" + (a1FilingDetail == null ? "N" : "Y") + "\", \"GSTR2Filed\": \"" + (a2FilingDetail == null ? "N" : "Y") + "\", \"GSTR3Filed\": \"" + (a3FilingDetail == null ? "N" : "Y") + "\", \"data1\": " + responseJSON2 + "}";
        return resultData;
    }
    /// <summary>
    /// Imports contacts from the first uploaded file and writes "Success", or "error@" followed by
    /// a message, which any exception also produces.
    /// </summary>
    private void BulkContactUpload()
    {
        try
        {
            string excelPath = MapPath("excelFiles/");
            if (!Directory.Exists(excelPath))
                Directory.CreateDirectory(excelPath);
            // The saved file name uses the first five characters of the session ID, so repeated
            // uploads in one session overwrite the same file.
            string excelFileName = "xlsContactUpload_" + Session.SessionID.ToString().Substring(0, 5) + ".xls";
            string filePath = excelPath + excelFileName;
            Request.Files[0].SaveAs(filePath);
            DataSet result = new DataSet();
            ImportExportLibrary.ExcelLib exlib = new ImportExportLibrary.ExcelLib();

            // Only a name whose last four characters are XLSX, compared case-insensitively, goes
            // to the OpenXML reader; every other file goes through ExcelLib.FillExcelInDs.
            if (Request.Files[0].FileName.Substring(Request.Files[0].FileName.Length - 4, 4).ToUpper() == "XLSX")
            {
                using (FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
                using (IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream))
                {
                    result = excelReader.AsDataSet();
                }
            }
            else
            {
                byte[] fileIn = File.ReadAllBytes(filePath);
                var stream = new MemoryStream(fileIn);
                result = exlib.FillExcelInDs(stream);
            }

            if (result.Tables.Count == 0)
            {
                Response.Write("error@Please choose correct excel file for import !");
                return;
            }
            bool validColumn = false;

            DataTable dt = result.Tables[0];
            if (dt.Columns.Count < 6)
            {
                Response.Write("error@Invalid excel file for import !");
                return;
            }

            // The first six headers must match these names in order, ignoring case and spaces,
            // e.g. "Mail ID1" passes as MAILID1. validColumn turns true at the first mismatch and
            // the file is rejected.
            string[] cols = "CodeNo~Name~GSTIN~MailID1~MailID2~MobileNo".ToUpper().Split('~');
            for (int i = 0; i < cols.Length; i++)
            {
                string col = dt.Columns[i].ColumnName.ToUpper().Replace(" ", "");
                if (cols[i] != col)
                {
                    validColumn = true;
                    break;
                }
            }

            if (validColumn)
            {
                Response.Write("error@Invalid excel file for import !");
                return;
            }

            // Every row is stamped with the session user so the shared staging table can be
            // cleared and processed per user.
            dt.Columns.Add("UserID", typeof(int));
            foreach (DataRow dr in dt.Rows)
                dr["UserID"] = Session["UserID"].ToString();


            string fields = "CodeNo [varchar](100) NULL,Name [varchar](500) NULL,GSTIN [varchar](100) NULL,MailID1 [varchar](100) NULL,MailID2 [varchar](100) NULL,MobileNo [varchar](100) NULL,UserID int";
            string table = "tempdb.dbo.tbl_gst_BulkContactUpload";
            // The TRY/CATCH lets table creation tolerate a table that already exists; the delete
            // then removes only this user's earlier rows.
            string sql = "BEGIN TRY EXEC ('create table " + table + "(" + fields + ")') END TRY BEGIN CATCH\tEND CATCH; delete from " + table + " where UserID=@UserID";

            Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, 2017);
            DbCommand dbCommand = db.GetSqlStringCommand(sql);
            db.AddInParameter(dbCommand, "@UserID", DbType.String, Session["UserID"].ToString());
            dbCommand.CommandTimeout = 7200;
            db.ExecuteNonQuery(dbCommand);

            string connString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, 2017);
            // With no column mappings, SqlBulkCopy maps columns by position, so the sheet's column
            // order must line up with the fields list.
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(connString))
            {
                bulkCopy.DestinationTableName = table;
                bulkCopy.BulkCopyTimeout = 7200;
                bulkCopy.WriteToServer(dt);
                bulkCopy.Close();
            }

            dataConnSQL cnn = new dataConnSQL(GSTExtLib.DB.ID, 2017);
            cnn.ExecNonQry("usp_gst_getBulkData", "@UserID~@QType", new object[] { Session["UserID"].ToString(), 4 });
            Response.Write("Success");
        }
        catch (Exception exp)
        {
            Response.Write("error@" + exp.Message);
        }
    }
    /// <summary>
    /// Appends a line stamped with a 12-hour time and no date, so entries from different days can
    /// only be told apart by their order in the file.
    /// </summary>
    private void sql_time_log(string content)
    {
        File.AppendAllText(Server.MapPath("~/sql_time_log.txt"), DateTime.Now.ToString("hh:mm:ss tt") + ": " + content + Environment.NewLine);
    }

    /// <summary>
    /// Updates chosen columns of the pinfo row for codeNo from a JSON array of {field, value}
    /// objects in the request body; the year from the request picks the database.
    /// </summary>
    private void SetTableFields()
    {
        string tablename = string.Empty;
        // Only the table key "pinfo" maps to a table name; any other key leaves tablename empty
        // and passes a failure message to writeToEnd.
        switch (RequestValues["table"].ToLower())
        {
            case "pinfo": tablename = "syn_cd_tbl_gst_pinfo"; break;
        }
        if (string.IsNullOrEmpty(tablename))
            writeToEnd("{ \"status\":\"failed\", \"data\":\"unidentified resquest\" }");

        string datareceived = string.Empty;
        bool error = false;
        try
        {
            using (var inputStreamReader = new StreamReader(Request.InputStream))
            {
                datareceived = inputStreamReader.ReadToEnd();
            }
        }
        catch (Exception e)
        {
            datareceived = "{ \"status\": \"failed\", \"data\": \"" + e.Message + "\" }";
            error = true;
        }
        if (error)
            writeToEnd(datareceived);
        if (string.IsNullOrEmpty(datareceived))
            writeToEnd("{ \"status\":\"failed\", \"data\":\"No data received from client\" }");

        JArray datareceived_json = JsonConvert.DeserializeObject<JArray>(datareceived);
        String sql_fields = string.Empty;
        String sql = string.Empty;
        List<string> sql_values = new List<string>();

        // Field names go in brackets with ] doubled so each stays one quoted identifier, and
        // values become @p0, @p1 parameters. For example, [{"field":"Name","value":"A"}] gives
        // "[Name] = @p0" with @p0 set to "A".
        for (int i = 0; i < datareceived_json.Count; i++)
        {
            sql_fields += ",[" + string.Concat(((JObject)datareceived_json[i]).Property("field").Value).Replace("]", "]]") + "] = @p" + i;
            sql_values.Add(string.Concat(((JObject)datareceived_json[i]).Property("value").Value));
        }

        // Substring(1) drops the leading comma; an empty array leaves sql_fields empty, and
        // Substring(1) then throws.
        if (tablename == "syn_cd_tbl_gst_pinfo")
            sql = "UPDATE " + tablename + " SET " + sql_fields.Substring(1) + " WHERE [Codeno] = @codeNo";

        if (string.IsNullOrEmpty(sql))
            writeToEnd("{ \"status\":\"failed\", \"data\":\"unidentified resquest\" }");

        Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, int.Parse(RequestValues["year"]));
        DbCommand dbCommand = db.GetSqlStringCommand(sql);
        for (int i = 0; i < sql_values.Count; i++)
            db.AddInParameter(dbCommand, "@p" + i, DbType.String, sql_values[i]);
        db.AddInParameter(dbCommand, "@codeNo", DbType.String, codeNo);
        db.ExecuteNonQuery(dbCommand);

        writeToEnd("{ \"status\":\"success\" }");
    }
    /// <summary>
    /// Returns chosen columns of the current client's pinfo row as
    /// {"status":"success","data":{field: value}}, where the client key comes from session
    /// GstCodeNo.
    /// </summary>
    private void GetTableFields()
    {
        string tablename = string.Empty;
        switch (RequestValues["table"].ToLower())
        {
            case "pinfo": tablename = "syn_cd_tbl_gst_pinfo"; break;
        }
        if (string.IsNullOrEmpty(tablename))
            writeToEnd("{ \"status\":\"failed\", \"data\":\"unidentified resquest\" }");

        string datareceived = string.Empty;
        using (var inputStreamReader = new StreamReader(Request.InputStream))
        {
            datareceived = inputStreamReader.ReadToEnd();
        }

        JArray columns = JsonConvert.DeserializeObject<JArray>(datareceived);
        String sql_fields = string.Empty;
        String sql = string.Empty;

        for (int i = 0; i < columns.Count; i++)
        {
            sql_fields += ",[" + string.Concat(((JObject)columns[i]).Property("field").Value).Replace("]", "]]") + "]";
        }

        if (tablename == "syn_cd_tbl_gst_pinfo")
            sql = "SELECT " + sql_fields.Substring(1) + " FROM " + tablename + " WHERE [Codeno] = @codeNo";

        if (string.IsNullOrEmpty(sql))
            writeToEnd("{ \"status\":\"failed\", \"data\":\"unidentified resquest\" }");

        Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, int.Parse(RequestValues["year"]));
        DbCommand dbCommand = db.GetSqlStringCommand(sql);
        db.AddInParameter(dbCommand, "@codeNo", DbType.String, string.Concat(Session["GstCodeNo"]));
        DataSet tds = db.ExecuteDataSet(dbCommand);

        // Reads only the first matching row; if there is no row, Rows[0] throws.
        DataRow dr = tds.Tables[0].Rows[0];

        JObject result = new JObject();
        JArray resultArray = new JArray();

        // Each requested field becomes a property holding the column's text, or JSON null for
        // DBNull; naming a field twice makes JObject.Add throw.
        for (int i = 0; i < columns.Count; i++)
        {
            var colName = ((JObject)columns[i]).Property("field").Value.ToString();
            JToken colVal = null;
            if (dr[colName] != DBNull.Value)
                colVal = string.Concat(dr[colName]);
            JObject b = new JObject();
            b.Add(colName, colVal);
            resultArray.Add(b);

            result.Add(colName, colVal);
        }

        JsonSerializerSettings serializerSetting = new JsonSerializerSettings();
        serializerSetting.Formatting = Formatting.None;
        // Include keeps null columns in the output as explicit nulls.
        serializerSetting.NullValueHandling = NullValueHandling.Include;
        datareceived = JsonConvert.SerializeObject(result, serializerSetting);

        writeToEnd("{ \"status\":\"success\", \"data\":" + datareceived + " }");
    }
}
