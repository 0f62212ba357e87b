/*
 * Serves small AJAX requests for a GST page and picks the handler from the "action" request value.
 * Each handler writes a JSON or plain-text reply and then ends the response through writeToEnd or
 * Response.End. The working code number comes from the session and falls back to the "codeno"
 * request value. The handlers that query the database filter on the session's "GstCodeNo".
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security;
using System.Xml;
using System.IO;
using System.Linq;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using EvraNia.Function;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia.CommFunctions;

public partial class _Default : System.Web.UI.Page
{
    /// <summary>
    /// Copy of Request.Params (query string, form, cookies and server variables), filled at the
    /// start of Page_Load and read by the handlers.
    /// </summary>
    private NameValueCollection nvc;

    /// <summary>
    /// Company code used to build redirect URLs, set once per request in Page_Load.
    /// </summary>
    private string codeNo = "";
    protected void Page_Load(object sender, System.EventArgs e)
    {
        // Lets the reply be cached only on the server side.
        Response.Cache.SetCacheability(System.Web.HttpCacheability.Server);

        nvc = new NameValueCollection(Request.Params);

        try
        {
            // When the session key is missing, ToString on null throws and the catch uses the
            // "codeno" request value instead.
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            codeNo = nvc["codeno"];
        }

        switch (nvc["action"])
        {
            case "ajax":
                // The three subactions return the same GstHome.aspx URL and differ only in
                // optionId (1, 7 or 8). For example, codeNo "A1" with year=3 and "to_inv" gives
                // "GstHome.aspx?swId=16&CodeNo=A1&RefCodeNo=A1&YearId=3&PeriodId=&optionId=7".
                switch (nvc["subaction"])
                {
                    case "to_gst":
                        writeToEnd("{ \"status\":\"success\", \"data\":\"GstHome.aspx?swId=16&CodeNo=" + HttpUtility.UrlEncode(codeNo) + "&RefCodeNo=" + HttpUtility.UrlEncode(codeNo) + "&YearId=" + HttpUtility.UrlEncode(nvc["year"]) + "&PeriodId=&optionId=1\" }");
                        break;
                    case "to_inv":
                        writeToEnd("{ \"status\":\"success\", \"data\":\"GstHome.aspx?swId=16&CodeNo=" + HttpUtility.UrlEncode(codeNo) + "&RefCodeNo=" + HttpUtility.UrlEncode(codeNo) + "&YearId=" + HttpUtility.UrlEncode(nvc["year"]) + "&PeriodId=&optionId=7\" }");
                        break;
                    case "to_Eway":
                        writeToEnd("{ \"status\":\"success\", \"data\":\"GstHome.aspx?swId=16&CodeNo=" + HttpUtility.UrlEncode(codeNo) + "&RefCodeNo=" + HttpUtility.UrlEncode(codeNo) + "&YearId=" + HttpUtility.UrlEncode(nvc["year"]) + "&PeriodId=&optionId=8\" }");
                        break;
                    default:
                        writeToEnd("{ \"status\":\"failed\", \"data\":\"Invalid use of url !\" }");
                        break;
                }
                break;
            case "getbillcompany":
                Getbillcompany();
                // Getbillcompany writes without ending the response, so the request is ended here.
                Response.End();
                break;
            case "getfields":
                
                GetTableFields();
                break;
            case "isDebug":
                if (File.Exists(MapPath("log//debug.txt")))
                {
                    // Response.End stops the request, so "0" is written only when the debug file
                    // is absent.
                    writeToEnd("1");
                }

                writeToEnd("0");
                break;
            case "getnoticestatus":
                getnoticestatus();
                break;
            default:
                writeToEnd("{ \"status\":\"failed\", \"data\":\"Invalid use of url !\" }");
                break;
        }
    }

    private void getnoticestatus()
    {
        var database = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        // Style 103 gives dd/mm/yyyy, and the last seven characters of style 100 give the time as
        // hh:miAM or hh:miPM. A null time or status becomes an empty string.
        var qryGetCompany ="select (CASE WHEN lastNoticeGetTime IS NULL THEN '' ELSE CONVERT(VARCHAR,lastNoticeGetTime,103) +' '+ right(CONVERT(VARCHAR,lastNoticeGetTime,100),7) END) AS lastNoticeGetTime,isnull(lastNoticeStatus,'') as lastNoticeStatus from tbl_gst_pinfo where Codeno=@Codeno";

        DbCommand dbCommand = database.GetSqlStringCommand(qryGetCompany);
        database.AddInParameter(dbCommand, "@Codeno", DbType.String, Convert.ToString(Session["GstCodeNo"]));
        DataSet dt = database.ExecuteDataSet(dbCommand);
        // Newtonsoft writes a DataSet as an object keyed by table name, so the reply's data looks
        // like {"tblNotice":[{...}]}.
        dt.Tables[0].TableName = "tblNotice";

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;
        string content = JsonConvert.SerializeObject(dt, settings);

        writeToEnd("{ \"status\":\"success\", \"data\":" + content + " }");
    }

    /// <summary>
    /// Reads a JSON array of {"field": name} objects from the request body and returns those
    /// columns of the matching pinfo row as one flat JSON object.
    /// </summary>
    private void GetTableFields()
    {
        var tableName = string.Empty;
        var tableActualName = nvc["table"].ToLower();

        switch (tableActualName)
        {
            // Only "pinfo" maps to a table name. Any other value leaves tableName empty and is
            // rejected on the next line.
            case "pinfo": tableName = "syn_cd_tbl_gst_pinfo";break;
        }

        // This check and the two later ones rely on writeToEnd ending the request, so the code
        // after them does not run.
        if (string.IsNullOrEmpty(tableName)) writeToEnd("{ \"status\":\"failed\", \"data\":\"unidentified resquest\" }");

        var data = string.Empty;
        using (var sr = new StreamReader(Request.InputStream))
        {
            data = sr.ReadToEnd();
        }

        var joFields = JsonConvert.DeserializeObject<JArray>(data);

        var queryFields = string.Empty;
        var query = string.Empty;

        for (int i = 0; i < joFields.Count; i++)
        {
            // Each name is put in square brackets with "]" doubled. For example,
            // [{"field":"Name"},{"field":"a]b"}] gives ",[Name],[a]]b]", and Substring(1) then
            // drops the leading comma.
            queryFields += ",[" + ((JObject)joFields[i]).Property("field").Value.ToString().Replace("]", "]]") + "]";
        }

        switch (tableName)
        {
            case "syn_cd_tbl_gst_pinfo":
                query = "SELECT " + queryFields.Substring(1) + " FROM " + tableName + " WHERE [Codeno] = @Codeno";
                break;
        }

        if (string.IsNullOrEmpty(query)) writeToEnd("{ \"status\":\"failed\", \"data\":\"unidentified resquest\" }");

        // The "year" request value selects which yearly database is opened.
        var dbGst = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, int.Parse(nvc["year"]));
        var dbCommand = dbGst.GetSqlStringCommand(query);
        dbGst.AddInParameter(dbCommand, "@Codeno", DbType.String, Convert.ToString(Session["GstCodeNo"]));
        var ds = dbGst.ExecuteDataSet(dbCommand);

        if (ds.Tables[0].Rows.Count == 0) writeToEnd("{ \"status\":\"failed\", \"data\":\"unidentified resquest\" }");

        // Only the first returned row is read.
        var dr = ds.Tables[0].Rows[0];
        var jObject = new JObject();
        var jArray = new JArray();

        for (int i = 0; i < joFields.Count; i++)
        {
            var jo = (JObject)joFields[i];
            var fieldName = jo.Property("field").Value.ToString();

            JToken v = null;
            if (dr[fieldName] != DBNull.Value)
                v = (dr[fieldName] + string.Empty); // Use To avoid date formating issue  !

            var j = new JObject();
            j.Add(fieldName, v);

            jArray.Add(j);
            // JObject.Add throws if the same field name appears twice in the request. A DBNull
            // column is sent as a JSON null.
            jObject.Add(fieldName, v);
        }

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;
        data = JsonConvert.SerializeObject(jObject, settings);

        writeToEnd("{ \"status\":\"success\", \"data\":" + data + " }");
    }

    private void Getbillcompany()
    {
        var database = new Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
        // Calls the stored procedure with QryType "Grid" and UserId 0. The DataSet is serialized
        // as {"tblbill":[...]}.
        DbCommand dbCommand = database.GetStoredProcCommand("UspBillCompany");
        database.AddInParameter(dbCommand, "@QryType", DbType.String, "Grid");
        database.AddInParameter(dbCommand, "@UserId", DbType.Int32, 0);

        DataSet dt = database.ExecuteDataSet(dbCommand);
        dt.Tables[0].TableName = "tblbill";

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;
        string content = JsonConvert.SerializeObject(dt, settings);
        // The output is not cleared first, so anything already buffered goes out ahead of the
        // JSON.
        Response.Write(content);
    }

    /// <summary>
    /// Clears buffered output and writes Content as the whole reply. Response.End then aborts the
    /// request, so statements after any call to this method do not execute.
    /// </summary>
    private void writeToEnd(string Content)
    {
        Response.Clear();
        Response.Write(Content);
        Response.End();
    }
}
