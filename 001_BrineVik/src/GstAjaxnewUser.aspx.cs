/*
 * Serves AJAX requests for GST setup, date settings, audit checklists, audit staff and evidence
 * files. Page_Load reads ActionType and calls one private handler. Most handlers read the query
 * string, form or session, copy parameter names and values into the shared dicParam, strParm,
 * strval and lpi scratch state, call a stored procedure through dataConnSQL, and write JSON
 * directly to the response. Which database is used depends on the handler: DB.ID with the
 * request's finYear, sSoftwares.SOFTWARE_ID_PRO_QSYS with 0, or sSoftwares.OfficeDB with 0.
 * Evidence files are stored under PData/BrineVik/{year}/{codeno}/form9C/{templateNm}_{templateid},
 * and each file change is recorded through SaveEvidenseFile.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using EvraNia.Function;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvraNia.CoMailer;
using EvraNia.CommFunctions;
using System.Text.RegularExpressions;
using GSTExtLib;

public partial class BrineVik_Setup_GstAjaxnewUser : System.Web.UI.Page
{
    /// <summary>
    /// Scratch map of stored-procedure parameter names to values. Each handler that uses it assigns
    /// a new Dictionary first, so nothing carries over from one handler to the next.
    /// </summary>
    private Dictionary<string, string> dicParam = new Dictionary<string, string>();
    private string strParm = "";
    /// <summary>
    /// Starts as a default dataConnSQL. Every handler that uses it assigns a connection for a
    /// specific database id and year before the call.
    /// </summary>
    private dataConnSQL dcngst = new dataConnSQL();
    /// <summary>
    /// Write index into strval while the dictionary is copied. It is set to 0 before each copy
    /// loop.
    /// </summary>
    private int lpi;
    /// <summary>
    /// Financial year read from finYear. It is the second dataConnSQL argument for per-year
    /// databases, and it forms the first folder level of the evidence upload paths.
    /// </summary>
    private int fYear;

    /// <summary>
    /// Handles one request by calling at most one handler. Handlers that call Response.End
    /// themselves stop the page there, so the Response.End after the switch only runs for handlers
    /// that just write output.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Cacheability Server lets the server cache the output while telling clients and proxies
        // not to cache it.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // Request.Params searches the query string, form, cookies and server variables, so
        // ActionType can arrive in any of them. The setYear case reads year only from the query
        // string.
        switch (Request.Params["ActionType"])
        {
            case "setYear":
                int yr = 0;
                // If parsing fails, yr stays 0 and its text "0" is one character long, so nothing
                // is stored.
                int.TryParse(Request.QueryString["year"] ?? "", out yr);
                // Only values whose decimal text is four characters long are stored. For example,
                // 2023 becomes "2023-2024" in Session["FinancialYear"].
                if (yr.ToString().Length == 4)
                    Session["FinancialYear"] = yr + "-" + (yr + 1);
                break;

            case "GetData":
                GetData();
                break;

            case "SaveData":
                SaveData();
                break;

            case "SaveFormula":
                SaveFormula();
                break;

            case "GetDataDateSetting":
                GetDataDateSetting();
                break;

            case "GetDataIntDetails":
                GetDataIntDetails();
                break;

            case "SaveDataDateSetting":
                SaveDataDateSetting();
                break;

            case "resetdatesetting":
                ResetDateSetting();
                break;

            case "AuditCheckListSetting":
                GetDataAuditCheckListSetting();
                break;

            case "LoadCheckList":
                LoadCheckList();
                break;

            case "SaveTempleteData":
                SaveTempleteData();
                break;

            case "deleteTemplateData":
                deleteTemplateData();
                break;

            case "SaveCheckListData":
                SaveCheckListData();
                break;

            case "LoadQuestion":
                LoadQuestion();
                break;

            case "LoadSuggestedAnswer":
                LoadSuggestedAnswer();
                break;

            case "SaveSuggestedAnswer":
                SaveSuggestedAnswer();
                break;

            case "SaveQuestion":
                SaveQuestion();
                break;

            case "deleteQuestion":
                deleteQuestion();
                break;

            case "AddMoreCheckList":
                AddMoreCheckList();
                break;

            case "DeleteCheckList":
                DeleteCheckList();
                break;

            case "FillAuditCheckList9C":
                FillAuditCheckList9C();
                break;

            case "FillAuditCheckListSetting":
                FillAuditCheckListSetting();
                break;

            case "SaveAuditCheckList":
                SaveAuditCheckList();
                break;

            case "deleteAuditCheckList":
                deleteAuditCheckList();
                break;

            case "LoadAuditListQuestion":
                LoadAuditListQuestion();
                break;

            case "SaveAuditQuestion":
                SaveAuditQuestion();
                break;

            case "DeleteAuditQuestion":
                DeleteAuditQuestion();
                break;

            case "SaveAuditTemplateData":
                SaveAuditTemplateData();
                break;

            case "LoadAuditStaff":
                LoadAuditStaff();
                break;

            case "SaveAuditStaff":
                SaveAuditStaff();
                break;

            case "DeleteAuditStaff":
                DeleteAuditStaff();
                break;

            case "ReLoadMissingPoint":
                ReLoadMissingPoint();
                break;

            case "fileUpload9C":
                fileUpload9C();
                break;

            case "DeleteAvidense":
                DeleteAvidense();
                break;

            case "SaveMastSetup":
                SaveMasterSetup();
                break;

            case "LoadMastSetup":
                LoadMastSetup();
                break;

            case "CheckMailid":
                // Replies with plain text, not JSON: "1" when Comm.isValidEmail accepts mailid and
                // "0" otherwise. If mailid is missing from the query string, ToString is called on
                // null and throws.
                int result = 1;
                string req = Request.QueryString["mailid"].ToString();
                if (!Comm.isValidEmail(req)) result = 0;
                Response.Clear();
                Response.Write(result.ToString());
                Response.End();
                break;

            // An unknown or missing ActionType writes nothing, and the request ends with an empty
            // body.
            default:
                break;
        }

        Response.End();
    }

    /// <summary>
    /// Returns every row of tbl_gst_MasterSetup wrapped as
    /// {"status":"success","data":{"t0":[...]}}. Any exception produces
    /// {"status":"failed","data":message}.
    /// </summary>
    private void LoadMastSetup()
    {
        Response.Clear();
        Response.ContentType = "application/json";

        try
        {
            // Software id QSYS with year 0 targets the database that isn't per year, so the master
            // setup is the same for every financial year.
            dataConnSQL sql = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            string query = @"SELECT * FROM dbo.tbl_gst_MasterSetup";
            DataSet ds = sql.FillDataset(query, CommandType.Text);
            // Newtonsoft writes a DataSet as an object keyed by table name, so the rename makes
            // the client read the rows at data.t0. The DataSetName does not appear in the JSON.
            ds.DataSetName = "d0"; ds.Tables[0].TableName = "t0";
            string jsonData = JsonConvert.SerializeObject(ds);
            // The serialized DataSet is spliced into a hand-built envelope, so jsonData must stay
            // a valid JSON object for the reply to parse.
            Response.Write("{ \"status\":\"success\", \"data\": " + jsonData + " }");
        }
        catch (Exception ex)
        {
            // The exception message is placed between quotes as it is, without JSON escaping.
            Response.Write("{ \"status\":\"failed\", \"data\": \"" + ex.Message + "\" }");
        }

        Response.End();
    }

    /// <summary>
    /// Reads a JSON object from the request body and writes each property into the column of the
    /// same name in tbl_gst_MasterSetup. It replies {"status":"success"} or
    /// {"status":"failed","data":message}, and the two steps each fail separately.
    /// </summary>
    private void SaveMasterSetup()
    {
        Response.Clear();
        Response.ContentType = "application/json";
        string body = string.Empty;
        JObject m_jsonData = null;

        try
        {
            // The whole raw body is read as text. This endpoint takes JSON, not form fields.
            using (System.IO.Stream reqStream = Request.InputStream)
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(reqStream);
                body = reader.ReadToEnd();
            }

            // An empty body deserializes to null. The failure then shows up in the second try
            // block, after the row-insert statement has already run.
            m_jsonData = Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(body);
        }
        catch (Exception ex)
        {
            Response.Write("{ \"status\":\"failed\", \"data\": \"" + ex.Message + "\" }");
            Response.End();
            return;
        }

        try
        {
            dataConnSQL sql = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            // Makes sure at least one row exists, so the UPDATE below has something to change. The
            // first row is created with FLG_CONTINUE_10 = 0.
            string exe = @"IF NOT EXISTS(SELECT ID FROM dbo.tbl_gst_MasterSetup) BEGIN INSERT INTO dbo.tbl_gst_MasterSetup([FLG_CONTINUE_10]) VALUES(0) END";
            sql.ExecNonQryText(exe);
            // Builds the SET list from the JSON properties, doubling ] in names and ' in values.
            // For example, {"FLG_CONTINUE_10":1,"Note":"a'b"} gives
            // [FLG_CONTINUE_10]='1',[Note]='a''b'. Every value is sent as a quoted string.
            exe = ""; foreach (JProperty m_key in m_jsonData.Properties())
                exe += (string.IsNullOrEmpty(exe) ? "" : ",") + string.Format("[{0}]='{1}'", m_key.Name.Replace("]", "]]"), (m_key.Value + "").Replace("'", "''"));
            // The UPDATE has no WHERE clause, so it changes every row of the table. An empty JSON
            // object leaves the SET list empty, the statement fails, and the reply is "failed".
            exe = @"UPDATE dbo.tbl_gst_MasterSetup SET " + exe; sql.ExecNonQryText(exe);
        }
        catch (Exception ex)
        {
            Response.Write("{ \"status\":\"failed\", \"data\": \"" + ex.Message + "\" }");
            Response.End();
            return;
        }

        Response.Write("{ \"status\":\"success\" }");
        Response.End();
    }

    /// <summary>
    /// Stores the first uploaded file as evidence for one checklist question, then records the file
    /// name through SaveEvidenseFile. Checklist name, question id, template name, template id and
    /// year all come from request parameters, and codeno comes from the session.
    /// </summary>
    private void fileUpload9C()
    {
        // Only the first posted file is used. A request without files throws here, before any JSON
        // is written.
        HttpPostedFile file = Request.Files[0];
        fYear = Convert.ToInt32(Request.Params["finYear"]);
        string codeno = Session["GstCodeNo"].ToString();
        int templateid = Convert.ToInt32(Request.Params["templateid"]);
        string templateNm = Request.Params["templateNm"];
        string checkListName = Request.Params["checkListName"].Trim();
        // Drops every character except ASCII letters and digits. For example, "Sales Ledger!"
        // becomes "SalesLedger", so the checklist name cannot add path separators or dots.
        checkListName = Regex.Replace(checkListName, "[^A-Za-z0-9]", "");
        string QuestionId = Request.Params["QuestionId"];

        string form9CDir = Server.MapPath("../../PData/BrineVik/" + fYear + "/" + codeno + "/form9C");
        // templateNm is not filtered, so the containment checks below are what keep the template
        // folder inside form9C.
        string templateDir = Server.MapPath("../../PData/BrineVik/" + fYear + "/" + codeno + "/form9C/" + templateNm + "_" + templateid);
        // Example: templateNm "GST", templateid 5, checkListName "SalesLedger", QuestionId "12"
        // and upload "a.pdf" give form9C/GST_5/SalesLedger_12.pdf.
        string targetFile = Path.Combine(templateDir, checkListName + "_" + QuestionId + Path.GetExtension(file.FileName));
        // The upload is rejected unless the template folder lies strictly inside form9C, the
        // target file lies strictly inside the template folder, and the extension is not a
        // server-script or executable type. Nothing is created or saved before this check.
        if (!IsInsideFolder(form9CDir, templateDir) || !IsInsideFolder(templateDir, targetFile) || IsServerScriptExtension(Path.GetExtension(file.FileName)))
        {
            Response.Clear();
            Response.Write("{\"status\":\"failed\" }");
            Response.End();
            return;
        }

        // Creates each folder level in turn, so a first upload for a new year, code or template
        // builds the whole tree.
        if (!Directory.Exists(Server.MapPath("../../PData/BrineVik")))
            Directory.CreateDirectory(Server.MapPath("../../PData/BrineVik"));

        if (!Directory.Exists(Server.MapPath("../../PData/BrineVik/" + fYear)))
            Directory.CreateDirectory(Server.MapPath("../../PData/BrineVik/" + fYear));

        if (!Directory.Exists(Server.MapPath("../../PData/BrineVik/" + fYear + "/" + codeno)))
            Directory.CreateDirectory(Server.MapPath("../../PData/BrineVik/" + fYear + "/" + codeno));

        if (!Directory.Exists(Server.MapPath("../../PData/BrineVik/" + fYear + "/" + codeno + "/form9C")))
            Directory.CreateDirectory(Server.MapPath("../../PData/BrineVik/" + fYear + "/" + codeno + "/form9C"));

        if (!Directory.Exists(Server.MapPath("../../PData/BrineVik/" + fYear + "/" + codeno + "/form9C/" + templateNm + "_" + templateid)))
            Directory.CreateDirectory(Server.MapPath("../../PData/BrineVik/" + fYear + "/" + codeno + "/form9C/" + templateNm + "_" + templateid));

        //Filepath
        string filepath = "../../PData/BrineVik/" + fYear + "/" + codeno + "/form9C/" + templateNm + "_" + templateid;
        string extension = Path.GetExtension(file.FileName);
        string fileName = checkListName + "_" + QuestionId + extension;
        string fullFileName = Path.Combine(filepath, fileName);
        // Saving with the same checklist, question and extension replaces the earlier file. A
        // different extension produces a second file next to it.
        file.SaveAs(Server.MapPath(fullFileName));
        string AttachedFileName = fileName;
        // Records the stored file name, not the full path, so DeleteAvidense later rebuilds the
        // folder from the year, code and template parameters.
        SaveEvidenseFile(AttachedFileName);
        string jsonData = "{\"status\":\"success\" }";
        // SaveEvidenseFile has already written its own success JSON, and this Clear discards it so
        // the client gets exactly one JSON object.
        Response.Clear();
        Response.Write(jsonData);
        Response.End();
    }

    /// <summary>
    /// Calls Usp_Gst_Forms_AllFormat with QryType 8 to store or clear the evidence name for one
    /// question in the per-year database. It reads templateid, checklistid, QuestionId and
    /// evidanceAttached from the request, so it only works inside an upload or delete request that
    /// carries them.
    /// </summary>
    private void SaveEvidenseFile(string AttachedFileName)
    {
        // finYear is read again here because this method also runs from DeleteAvidense, and the
        // connection below depends on fYear.
        fYear = Convert.ToInt32(Request.Params["finYear"]);
        dicParam = new Dictionary<string, string>();

        dicParam.Add("@QryType", "8");
        dicParam.Add("@codeno", Session["GstCodeNo"].ToString());

        dicParam.Add("@templateid", Request.Params["templateid"].ToString());
        dicParam.Add("@checklistid", Request.Params["checklistid"].ToString());
        dicParam.Add("@QuestionId", Request.Params["QuestionId"].ToString());
        // The attached flag comes from the client, not from the outcome of the save or delete, so
        // the stored flag is whatever the caller sent.
        dicParam.Add("@evidanceAttached", Request.Params["evidanceAttached"].ToString());
        dicParam.Add("@AttachedFileName", AttachedFileName);
        // The caller's IP address is passed to the procedure with the change.
        dicParam.Add("@ipaddress", Request.ServerVariables["REMOTE_ADDR"].ToString());

        // Builds the name list and value array from the same dictionary entries, so each name and
        // its value share an index. With the eight entries added above, strParm becomes
        // "@QryType~@codeno~@templateid~@checklistid~@QuestionId~@evidanceAttached~@AttachedFileName~@ipaddress"
        // and strval has eight values in the same order.
        strParm = "";
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }

        // DB.ID with fYear picks the database for that financial year, so the evidence record is
        // kept per year.
        dcngst = new dataConnSQL(DB.ID, fYear); //fYear Pass
        dcngst.ExecNonQry("Usp_Gst_Forms_AllFormat", strParm, strval);

        string jsonData = "{\"status\":\"success\" }";
        // Writes without clearing. Both callers call Response.Clear afterwards so that only their
        // own reply is sent.
        Response.Write(jsonData);
    }

    /// <summary>
    /// Deletes one stored evidence file and then clears its recorded name. The file name comes
    /// straight from the AttachedFileName parameter, so the folder-containment checks decide
    /// whether the delete happens.
    /// </summary>
    private void DeleteAvidense()
    {
        fYear = Convert.ToInt32(Request.Params["finYear"]);
        string codeno = Session["GstCodeNo"].ToString();
        int templateid = Convert.ToInt32(Request.Params["templateid"]);
        string templateNm = Request.Params["templateNm"];
        string QuestionId = Request.Params["QuestionId"];
        string AttachedFileName = Request.Params["AttachedFileName"];

        // Rebuilds the same folder fileUpload9C used, from the year, session code and template
        // name and id.
        string filepath = "../../PData/BrineVik/" + fYear + "/" + codeno + "/form9C/" + templateNm + "_" + templateid;
        string fileName = AttachedFileName;
        string fullFileName = Path.Combine(filepath, fileName);

        string form9CDir = Server.MapPath("../../PData/BrineVik/" + fYear + "/" + codeno + "/form9C");
        string templateDir = Server.MapPath(filepath);
        string targetFile = Server.MapPath(fullFileName);
        // Deletion only goes ahead when the template folder is strictly inside form9C and the
        // resolved file is strictly inside that template folder. For example, a name of "..\x.pdf"
        // resolves outside the template folder and is refused.
        if (!IsInsideFolder(form9CDir, templateDir) || !IsInsideFolder(templateDir, targetFile))
        {
            Response.Clear();
            Response.Write("{\"status\":\"failed\" }");
            Response.End();
            return;
        }

        // File.Delete does not throw when the file is already gone, so deleting twice still
        // reaches the database update.
        File.Delete(targetFile); //Delete File
        // Passing null as the attached name makes the QryType 8 call record that the question no
        // longer has a file.
        SaveEvidenseFile(null);
        string jsonData = "{\"status\":\"success\" }";
        Response.Clear();
        Response.Write(jsonData);
        Response.End();
    }

    /// <summary>
    /// Tests whether path resolves to a location strictly below folder. Both are normalized with
    /// Path.GetFullPath, so ".." segments are resolved before the compare.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        // Trailing separators are stripped and exactly one is added back. For example,
        // "C:\d\form9C\" becomes "C:\d\form9C\", so a sibling such as "C:\d\form9C2\x" does not
        // match, and folder itself also does not match.
        string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        // The compare ignores case, which matches how Windows paths are resolved.
        return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Returns true for extensions that must not be stored in the web tree. The extension is
    /// compared after normalizing its text.
    /// </summary>
    private static bool IsServerScriptExtension(string extension)
    {
        // Trailing spaces and dots are stripped and the text is lower-cased, so ".ASPX. " is
        // checked as ".aspx". A null extension becomes an empty string.
        string ext = (extension ?? "").TrimEnd(' ', '.').ToLowerInvariant();
        // Any colon rejects the name outright. Otherwise the extension is rejected if
        // GstComFun.IsServerScript says so or if it is one of the six listed extensions.
        return ext.Contains(":") || GstComFun.IsServerScript(ext) || Array.IndexOf(new[] { ".exe", ".dll", ".bat", ".cmd", ".cs", ".vb" }, ext) >= 0;
    }

    /// <summary>
    /// Runs QryType 7 of usp_gst_AuditCheckList for the session code and template in the year's
    /// database, and replies {"OK":1} with no data. The client has to reload the checklist itself
    /// to see the result.
    /// </summary>
    private void ReLoadMissingPoint()
    {
        fYear = Convert.ToInt32(Request.QueryString["finYear"]);
        dcngst = new dataConnSQL(DB.ID, fYear);
        // Here the values are passed as separate arguments after the tilde name list, in the same
        // order as the names, instead of through the strval array.
        dcngst.ExecNonQry("usp_gst_AuditCheckList", "@QryType~@codeno~@templateid", 7, Session["GstCodeNo"].ToString(), Convert.ToInt32(Request.QueryString["templateid"]));

        Response.Write("{\"OK\":1}");
    }

    /// <summary>
    /// Deletes one audit question for the session code, template and checklist in the year's
    /// database (QryType 6), and records the caller's IP address.
    /// </summary>
    private void DeleteAuditQuestion()
    {
        fYear = Convert.ToInt32(Request.QueryString["finYear"]);
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "6");
        dicParam.Add("@codeno", Session["GstCodeNo"].ToString());
        // Convert.ToInt32 makes a non-numeric id throw before the database is called. A missing id
        // converts to 0.
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        dicParam.Add("@checklistid", Convert.ToInt32(Request.QueryString["checklistid"]).ToString());
        dicParam.Add("@QuestionId", Convert.ToInt32(Request.QueryString["QuestionId"]).ToString());
        dicParam.Add("@ipaddress", Request.ServerVariables["REMOTE_ADDR"].ToString());
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        // Six entries give strParm
        // "@QryType~@codeno~@templateid~@checklistid~@QuestionId~@ipaddress".
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/

        dcngst = new dataConnSQL(DB.ID, fYear);
        // The same procedure name receives QryType 6 from LoadSuggestedAnswer, but on the QSYS
        // connection. Which database the call goes to decides what the number means there.
        dcngst.ExecNonQry("usp_gst_AuditCheckList", strParm, strval);

        Response.Write("{\"OK\":1}");
    }

    /// <summary>
    /// Returns audit staff and designations from the QSYS database (QryType 8) as
    /// {"tblAuditStaff":[...],"tblDesignation":[...]}. If fewer than two result sets come back, the
    /// renaming throws.
    /// </summary>
    private void LoadAuditStaff()
    {
        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        using (DataSet ds = dcngst.FillDataset("usp_gst_AuditCheckList", "@QryType", 8))
        {
            ds.Tables[0].TableName = "tblAuditStaff";
            ds.Tables[1].TableName = "tblDesignation";
            // NullValueHandling.Include writes null columns as explicit nulls, so every row object
            // has the same keys.
            var set = new JsonSerializerSettings { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Include };
            string jsonData = JsonConvert.SerializeObject(ds, set);
            Response.Write(jsonData);
        }
    }

    /// <summary>
    /// Saves one field of an audit staff row (QryType 9) and returns the id that the procedure
    /// returns as RowId. A null scalar converts to 0.
    /// </summary>
    private void SaveAuditStaff()
    {
        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

        // Field name and value are passed through as generic @field/@value parameters, and the
        // procedure decides which column they change.
        int insertId = Convert.ToInt32(dcngst.ExecSclrQry("usp_gst_AuditCheckList", "@QryType~@auditStaffId~@field~@value", 9,
            Convert.ToInt32(Request.QueryString["auditStaffId"]), Request.QueryString["field"], Request.QueryString["value"]));
        string jsonData = "{\"status\":\"success\", \"RowId\": " + insertId + " }";

        Response.Write(jsonData);
    }

    /// <summary>
    /// Deletes an audit staff row (QryType 10). No body is written, so the client gets an empty
    /// reply.
    /// </summary>
    private void DeleteAuditStaff()
    {
        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        dcngst.ExecNonQry("usp_gst_AuditCheckList", "@QryType~@auditStaffId", 10, Convert.ToInt32(Request.QueryString["auditStaffId"]));
    }

    /// <summary>
    /// Saves one field of an audit template for the session code in the year's database (QryType
    /// 11), and returns the procedure's scalar as RowId.
    /// </summary>
    private void SaveAuditTemplateData()
    {
        fYear = Convert.ToInt32(Request.QueryString["finYear"]);
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "11");
        dicParam.Add("@codeno", Session["GstCodeNo"].ToString());
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        dicParam.Add("@field", Request.QueryString["field"].ToString());
        dicParam.Add("@value", Request.QueryString["value"].ToString());
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        // Five entries give strParm "@QryType~@codeno~@templateid~@field~@value".
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/
        dcngst = new dataConnSQL(DB.ID, fYear);
        int insertId = Convert.ToInt32(dcngst.ExecSclrQry("usp_gst_AuditCheckList", strParm, strval));

        string jsonData = "{\"status\":\"success\", \"RowId\": " + insertId + " }";

        Response.Write(jsonData);
    }

    /// <summary>
    /// Saves one field of an audit question in the year's database (QryType 5). Parameters come
    /// from Request.Params, so they may arrive in the form as well as the query string.
    /// </summary>
    private void SaveAuditQuestion()
    {
        fYear = Convert.ToInt32(Request.Params["finYear"]);

        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "5");
        dicParam.Add("@codeno", Session["GstCodeNo"].ToString());
        dicParam.Add("@templateid", Convert.ToInt32(Request.Params["templateid"]).ToString());
        dicParam.Add("@checklistid", Convert.ToInt32(Request.Params["checklistid"]).ToString());
        dicParam.Add("@QuestionId", Convert.ToInt32(Request.Params["QuestionId"]).ToString());
        dicParam.Add("@field", Request.Params["field"].ToString());
        dicParam.Add("@value", Request.Params["value"].ToString());
        dicParam.Add("@ipaddress", Request.ServerVariables["REMOTE_ADDR"].ToString());
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        // Eight entries are copied, ending with "@value~@ipaddress".
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/
        dcngst = new dataConnSQL(DB.ID, fYear); //fYear Pass
        // The returned scalar is sent back as RowId, so the client can pick up an id the procedure
        // created.
        int insertId = Convert.ToInt32(dcngst.ExecSclrQry("usp_gst_AuditCheckList", strParm, strval));

        string jsonData = "{\"status\":\"success\", \"RowId\": " + insertId + " }";

        Response.Write(jsonData);
    }

    /// <summary>
    /// Loads questions, checked states, answers and staff for one checklist of the session code's
    /// template from the year's database (QryType 4). It expects four result sets in that order.
    /// </summary>
    private void LoadAuditListQuestion()
    {
        fYear = Convert.ToInt32(Request.QueryString["finYear"]);
        dcngst = new dataConnSQL(DB.ID, fYear);
        using (DataSet ds = dcngst.FillDataset("usp_gst_AuditCheckList", "@QryType~@codeno~@templateid~@checklistid", 4,
            Session["GstCodeNo"].ToString(), Convert.ToInt32(Request.QueryString["templateid"]),
             Convert.ToInt32(Request.QueryString["checklistid"])))
        {
            ds.Tables[0].TableName = "AuditListQuestion";
            ds.Tables[1].TableName = "AuditChecked";
            ds.Tables[2].TableName = "AuditListAnswer";
            ds.Tables[3].TableName = "tblStaff";
            var set = new JsonSerializerSettings { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Include };
            string jsonData = JsonConvert.SerializeObject(ds, set);
            Response.Write(jsonData);
        }
    }

    /// <summary>
    /// Deletes one checklist of the session code's template in the year's database (QryType 3), and
    /// records the caller's IP address.
    /// </summary>
    private void deleteAuditCheckList()
    {
        fYear = Convert.ToInt32(Request.QueryString["finYear"]);
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "3");
        dicParam.Add("@codeno", Session["GstCodeNo"].ToString());
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        dicParam.Add("@checklistid", Convert.ToInt32(Request.QueryString["checklistid"]).ToString());
        dicParam.Add("@ipaddress", Request.ServerVariables["REMOTE_ADDR"].ToString());
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        // Five entries give strParm "@QryType~@codeno~@templateid~@checklistid~@ipaddress".
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/
        dcngst = new dataConnSQL(DB.ID, fYear);
        dcngst.ExecNonQry("usp_gst_AuditCheckList", strParm, strval);

        Response.Write("{\"OK\":1}");
    }

    /// <summary>
    /// Saves one field of an audit checklist in the year's database (QryType 2), and returns the
    /// procedure's scalar as RowId.
    /// </summary>
    private void SaveAuditCheckList()
    {
        fYear = Convert.ToInt32(Request.QueryString["finYear"]);
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "2");
        dicParam.Add("@codeno", Session["GstCodeNo"].ToString());
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        dicParam.Add("@checklistid", Convert.ToInt32(Request.QueryString["checklistid"]).ToString());
        dicParam.Add("@field", Request.QueryString["field"].ToString());
        dicParam.Add("@value", Request.QueryString["value"].ToString());
        dicParam.Add("@ipaddress", Request.ServerVariables["REMOTE_ADDR"].ToString());
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        // Seven entries are copied: type, code, template, checklist, field, value and IP.
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/
        dcngst = new dataConnSQL(DB.ID, fYear);
        int insertId = Convert.ToInt32(dcngst.ExecSclrQry("usp_gst_AuditCheckList", strParm, strval));

        string jsonData = "{\"status\":\"success\", \"RowId\": " + insertId + " }";

        Response.Write(jsonData);
    }

    /// <summary>
    /// Lists the session code's checklist settings from the year's database (QryType 0) as
    /// {"CheckListSetting":[...]}.
    /// </summary>
    private void FillAuditCheckListSetting()
    {
        fYear = Convert.ToInt32(Request.QueryString["finYear"]);
        dcngst = new dataConnSQL(DB.ID, fYear);
        using (DataSet ds = dcngst.FillDataset("usp_gst_AuditCheckList", "@QryType~@codeno", 0, Session["GstCodeNo"].ToString()))
        {
            ds.Tables[0].TableName = "CheckListSetting";
            var set = new JsonSerializerSettings { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Include };
            string jsonData = JsonConvert.SerializeObject(ds, set);
            Response.Write(jsonData);
        }
    }

    /// <summary>
    /// Loads the 9C checklist view for one template from the year's database (QryType 1). It
    /// expects three result sets: settings, checklist rows and designations.
    /// </summary>
    private void FillAuditCheckList9C()
    {
        fYear = Convert.ToInt32(Request.QueryString["finYear"]);
        dcngst = new dataConnSQL(DB.ID, fYear);
        using (DataSet ds = dcngst.FillDataset("usp_gst_AuditCheckList", "@QryType~@codeno~@templateid", 1, Session["GstCodeNo"].ToString(), Convert.ToInt32(Request.QueryString["templateid"])))
        {
            ds.Tables[0].TableName = "CheckListSetting";
            ds.Tables[1].TableName = "CheckList9C";
            ds.Tables[2].TableName = "tblDesignation";
            var set = new JsonSerializerSettings { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Include };
            string jsonData = JsonConvert.SerializeObject(ds, set);
            Response.Write(jsonData);
        }
    }

    /// <summary>
    /// Removes a checklist from a template in the QSYS database (QryType 45). Unlike
    /// deleteAuditCheckList, it sends no session code or IP address.
    /// </summary>
    private void DeleteCheckList()
    {
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "45");
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        dicParam.Add("@checklistid", Convert.ToInt32(Request.QueryString["checklistid"]).ToString());
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        // Three entries give strParm "@QryType~@templateid~@checklistid".
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/

        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        dcngst.ExecNonQry("usp_gst_AuditCheckList", strParm, strval);

        Response.Write("{\"OK\":1}");
    }

    /// <summary>
    /// Adds a checklist with the given value text to a template in the QSYS database (QryType 44),
    /// and replies {"OK":1} without the new id.
    /// </summary>
    private void AddMoreCheckList()
    {
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "44");
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        dicParam.Add("@value", Request.QueryString["value"].ToString());
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/

        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        dcngst.ExecNonQry("usp_gst_AuditCheckList", strParm, strval);

        Response.Write("{\"OK\":1}");
    }

    /// <summary>
    /// Deletes a question from a template checklist in the QSYS database (QryType 56).
    /// </summary>
    private void deleteQuestion()
    {
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "56");
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        // checklistid and QuestionId are passed as sent, without the integer conversion that
        // templateid gets.
        dicParam.Add("@checklistid", Request.QueryString["checklistid"].ToString());
        dicParam.Add("@QuestionId", Request.QueryString["QuestionId"].ToString());
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/

        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        dcngst.ExecNonQry("usp_gst_AuditCheckList", strParm, strval);

        Response.Write("{\"OK\":1}");
    }

    /// <summary>
    /// Saves a question's text in the QSYS database (QryType 55) and returns the procedure's scalar
    /// as RowId. The client can use it as the id of a new question.
    /// </summary>
    private void SaveQuestion()
    {
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "55");
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        dicParam.Add("@checklistid", Request.QueryString["checklistid"].ToString());
        dicParam.Add("@QuestionId", Request.QueryString["QuestionId"].ToString());
        dicParam.Add("@value", Request.QueryString["value"].ToString());
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/

        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        // Three entries plus @value give strParm
        // "@QryType~@templateid~@checklistid~@QuestionId~@value".
        int insertId = Convert.ToInt32(dcngst.ExecSclrQry("usp_gst_AuditCheckList", strParm, strval));
        string jsonData = "{\"status\":\"success\", \"RowId\": " + insertId + " }";

        Response.Write(jsonData);
    }

    private void SaveSuggestedAnswer()
    {
        // Request.Form[0] is the value of the first form field, whatever its name.
        String m_dataset_xml = Request.Form[0];
        DataSet ds = new DataSet();
        // Text of five characters or fewer is treated as no data. The empty DataSet then
        // serializes to an empty NewDataSet element, so the procedure still runs with no rows.
        if (m_dataset_xml.Length > 5)
        {
            ds = (DataSet)JsonConvert.DeserializeObject(m_dataset_xml, typeof(System.Data.DataSet));
            // Only the first table's columns are mapped as XML attributes. For example,
            // {"t":[{"a":1}]} becomes <NewDataSet><t a="1" /></NewDataSet> instead of nested child
            // elements.
            foreach (DataColumn dc in ds.Tables[0].Columns)
                dc.ColumnMapping = MappingType.Attribute;
        }

        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "7");
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        dicParam.Add("@checklistid", Request.QueryString["checklistid"].ToString());
        dicParam.Add("@QuestionId", Request.QueryString["QuestionId"].ToString());
        dicParam.Add("@GetData", ds.GetXml());
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/

        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        dcngst.ExecNonQry("usp_gst_AuditCheckList", strParm, strval);

        Response.Write("{\"OK\":1}");
    }

    /// <summary>
    /// Loads suggested answers and categories for one question from the QSYS database (QryType 6).
    /// It expects two result sets, named tblAnswer and Category in the JSON.
    /// </summary>
    private void LoadSuggestedAnswer()
    {
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "6");
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        dicParam.Add("@checklistid", Convert.ToInt32(Request.QueryString["checklistid"]).ToString());
        dicParam.Add("@QuestionId", Convert.ToInt32(Request.QueryString["QuestionId"]).ToString());
        /** add parameter for store procedure 
         * **/

        /** impelement parameter here **/
        strParm = "";
        // Four entries give strParm "@QryType~@templateid~@checklistid~@QuestionId".
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/

        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        using (DataSet ds = dcngst.FillDataset("usp_gst_AuditCheckList", strParm, strval))
        {
            ds.Tables[0].TableName = "tblAnswer";
            ds.Tables[1].TableName = "Category";
            var set = new JsonSerializerSettings { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Include };
            string jsonData = JsonConvert.SerializeObject(ds, set);
            Response.Write(jsonData);
        }
    }

    /// <summary>
    /// Loads the questions and answers of one template checklist from the QSYS database (QryType
    /// 5). It expects two result sets.
    /// </summary>
    private void LoadQuestion()
    {
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "5");
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        dicParam.Add("@checklistid", Convert.ToInt32(Request.QueryString["checklistid"]).ToString());
        /** add parameter for store procedure
         * **/

        /** impelement parameter here **/
        strParm = "";
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/

        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        using (DataSet ds = dcngst.FillDataset("usp_gst_AuditCheckList", strParm, strval))
        {
            ds.Tables[0].TableName = "tblQuestion";
            ds.Tables[1].TableName = "tblAnswer";
            var set = new JsonSerializerSettings { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Include };
            string jsonData = JsonConvert.SerializeObject(ds, set);
            Response.Write(jsonData);
        }
    }

    /// <summary>
    /// Lists all checklist settings from the QSYS database (QryType 1). Only the QryType is sent,
    /// so the result does not depend on the session or the year.
    /// </summary>
    private void GetDataAuditCheckListSetting()
    {
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "1");
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        // With one entry, strParm is just "@QryType" and strval has one value.
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/

        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        using (DataSet ds = dcngst.FillDataset("usp_gst_AuditCheckList", strParm, strval))
        {
            ds.Tables[0].TableName = "CheckListSetting";
            var set = new JsonSerializerSettings { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Include };
            string jsonData = JsonConvert.SerializeObject(ds, set);
            Response.Write(jsonData);
        }
    }

    /// <summary>
    /// Loads one template with its checklists from the QSYS database (QryType 0). It expects four
    /// result sets, named CheckListSettingOne, CheckList, templateid and CheckListSetting.
    /// </summary>
    private void LoadCheckList()
    {
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "0");
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/

        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        using (DataSet ds = dcngst.FillDataset("usp_gst_AuditCheckList", strParm, strval))
        {
            ds.Tables[0].TableName = "CheckListSettingOne";
            ds.Tables[1].TableName = "CheckList";
            ds.Tables[2].TableName = "templateid";
            ds.Tables[3].TableName = "CheckListSetting";
            var set = new JsonSerializerSettings { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Include };
            string jsonData = JsonConvert.SerializeObject(ds, set);
            Response.Write(jsonData);
        }
    }

    /// <summary>
    /// Deletes a template in the QSYS database (QryType 3). This is a different database from
    /// deleteAuditCheckList, which also uses QryType 3.
    /// </summary>
    private void deleteTemplateData()
    {
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "3");
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/

        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        dcngst.ExecNonQry("usp_gst_AuditCheckList", strParm, strval);

        Response.Write("{\"OK\":1}");
    }

    /// <summary>
    /// Saves one template field in the QSYS database (QryType 2). The procedure's scalar is put
    /// into the status field as it is, so the client reads a created id or result from "status"
    /// rather than from RowId.
    /// </summary>
    private void SaveTempleteData()
    {
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "2");
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        dicParam.Add("@field", Request.QueryString["field"].ToString());
        dicParam.Add("@value", Request.QueryString["value"].ToString());
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/

        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        // ExecSclrQry returns text here, and it is not converted to a number.
        string InsertedId = dcngst.ExecSclrQry("usp_gst_AuditCheckList", strParm, strval);

        Response.Write("{\"status\":\"" + InsertedId + "\" }");
    }

    /// <summary>
    /// Saves one checklist field in the QSYS database (QryType 4), and replies {"OK":1}.
    /// </summary>
    private void SaveCheckListData()
    {
        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QryType", "4");
        dicParam.Add("@templateid", Convert.ToInt32(Request.QueryString["templateid"]).ToString());
        // The parameter is named "@checkListId", with a capital L, and its value is read from the
        // query-string key of the same spelling.
        dicParam.Add("@checkListId", Convert.ToInt32(Request.QueryString["checkListId"]).ToString());
        dicParam.Add("@field", Request.QueryString["field"].ToString());
        dicParam.Add("@value", Request.QueryString["value"].ToString());
        /** add parameter for store procedure **/

        /** impelement parameter here **/
        strParm = "";
        string[] strval = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }
        /** impelement parameter here **/

        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        dcngst.ExecNonQry("usp_gst_AuditCheckList", strParm, strval);

        Response.Write("{\"OK\":1}");
    }

    /// <summary>
    /// Resets the date setup for a financial year through usp_co_gst_datesetup with QType 3 on the
    /// QSYS database, and replies {"OK":1}.
    /// </summary>
    private void ResetDateSetting()
    {
        dataConnSQL dcn = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        // finyear is passed as the raw string, and a missing key throws before the call.
        dcn.ExecNonQry("usp_co_gst_datesetup", "@QType~@finyear", 3, Request.QueryString["finyear"].ToString());

        Response.Write("{\"OK\":1}");
    }

    /// <summary>
    /// Reads the user-creation setup from the office database (usp_co_gst_setup, QType 1) as
    /// {"tblsetup":[...]}. If no result set comes back, nothing is written.
    /// </summary>
    private void GetData()
    {
        dataConnSQL dcn = new dataConnSQL(sSoftwares.OfficeDB, 0);

        using (DataSet ds = dcn.FillDataset("usp_co_gst_setup", "@QType", 1))
        {
            if (ds.Tables.Count > 0)
            {
                ds.Tables[0].TableName = "tblsetup";
                // NullValueHandling.Ignore leaves null columns out of each row object, so the
                // client must treat a missing key as null.
                var set = new JsonSerializerSettings { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Ignore };
                string jsonData = JsonConvert.SerializeObject(ds, set);
                Response.Write(jsonData);
            }
        }
    }

    /// <summary>
    /// Loads the due-date setup and state list for a year, form type, state and filing options from
    /// usp_co_gst_datesetup with QType 1. Each query-string key must be present, or ToString throws
    /// on the missing value.
    /// </summary>
    private void GetDataDateSetting()
    {
        Database gst = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbc;
        dbc = gst.GetStoredProcCommand("usp_co_gst_datesetup");

        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QType", "1");
        dicParam.Add("@finyear", Request.QueryString["finyear"].ToString());
        dicParam.Add("@formType", Request.QueryString["formType"].ToString());
        dicParam.Add("@statecd", Request.QueryString["statecd"].ToString());
        dicParam.Add("@turnover", Request.QueryString["turnover"].ToString());
        dicParam.Add("@newlymgrt", Request.QueryString["newlymgrt"].ToString());
        dicParam.Add("@firsttime", Request.QueryString["firsttime"].ToString());
        dicParam.Add("@fees", Request.QueryString["fees"].ToString());
        dicParam.Add("@qrmp", Request.QueryString["qrmp"].ToString());
        // Without a session user id, the procedure is called with user id "1".
        if (Session["userid"] == null)
        {
            dicParam.Add("@UserId", "1");
        }
        else
        {
            dicParam.Add("@UserId", Session["userid"].ToString());
        }

        strParm = "";
        // Ten entries are copied. With no session user, the last value is "1".
        String[] strval = new String[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }

        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

        using (DataSet ds = dcngst.FillDataset("usp_co_gst_datesetup", strParm, strval))
        {
            // Once any result set is present, the code expects two and names them tblsetup and
            // tblstate.
            if (ds.Tables.Count > 0)
            {
                ds.Tables[0].TableName = "tblsetup";
                ds.Tables[1].TableName = "tblstate";
                var set = new JsonSerializerSettings { Formatting = Formatting.None };
                string jsonData = JsonConvert.SerializeObject(ds, set);
                Response.Write(jsonData);
            }
        }
    }

    /// <summary>
    /// Loads detail rows for the due-date setup with QType 11, using the same inputs as
    /// GetDataDateSetting minus newlymgrt, firsttime and fees.
    /// </summary>
    private void GetDataIntDetails()
    {
        Database gst = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbc;
        dbc = gst.GetStoredProcCommand("usp_co_gst_datesetup");

        /** add parameter for store procedure **/
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@QType", "11");
        dicParam.Add("@finyear", Request.QueryString["finyear"].ToString());
        dicParam.Add("@formType", Request.QueryString["formType"].ToString());
        dicParam.Add("@statecd", Request.QueryString["statecd"].ToString());
        dicParam.Add("@turnover", Request.QueryString["turnover"].ToString());
        dicParam.Add("@qrmp", Request.QueryString["qrmp"].ToString());
        // @month is added only when formType is "1". That gives 8 parameters (QType, finyear,
        // formType, statecd, turnover, qrmp, month, UserId), and 7 for any other form type.
        if (Request.QueryString["formType"].ToString() == "1")
            dicParam.Add("@month", Request.QueryString["month"].ToString());
        if (Session["userid"] == null)
        {
            dicParam.Add("@UserId", "1");
        }
        else
        {
            dicParam.Add("@UserId", Session["userid"].ToString());
        }

        strParm = "";
        // The array is sized after the optional month is added, so strval always matches the
        // number of names.
        String[] strval = new String[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> item in dicParam)
        {
            if (strParm == "")
                strParm = item.Key.ToString();
            else
                strParm = strParm + "~" + item.Key.ToString();
            strval[lpi] = item.Value;
            lpi++;
        }

        dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

        using (DataSet ds = dcngst.FillDataset("usp_co_gst_datesetup", strParm, strval))
        {
            if (ds.Tables.Count > 0)
            {
                ds.Tables[0].TableName = "tbldetails";
                var set = new JsonSerializerSettings { Formatting = Formatting.None };
                string jsonData = JsonConvert.SerializeObject(ds, set);
                Response.Write(jsonData);
            }
        }
    }

    private void SaveDataDateSetting()
    {
        try
        {
            // The form collection's string form is re-encoded text, and decoding it gives back the
            // posted JSON. The body is expected to be the JSON DataSet itself rather than named
            // fields.
            string m_dataset_xml = Request.Form.ToString();
            m_dataset_xml = HttpUtility.UrlDecode(m_dataset_xml);
            var set = new JsonSerializerSettings { Formatting = Formatting.None };
            using (DataSet m_dataset = JsonConvert.DeserializeObject<DataSet>(m_dataset_xml))
            {
                /** add parameter for store procedure **/
                dicParam = new Dictionary<string, string>();
                dicParam.Add("@QType", "2");
                dicParam.Add("@finyear", Request.QueryString["finyear"].ToString());
                dicParam.Add("@formType", Request.QueryString["formType"].ToString());
                dicParam.Add("@statecd", Request.QueryString["statecd"].ToString());
                dicParam.Add("@turnover", Request.QueryString["turnover"].ToString());
                dicParam.Add("@qrmp", Request.QueryString["qrmp"].ToString());
                dicParam.Add("@fees", Request.QueryString["fees"].ToString());
                dicParam.Add("@newlymgrt", Request.QueryString["newlymgrt"].ToString());
                // GetXml turns every posted table into one XML document, so the procedure receives
                // all rows in a single parameter.
                dicParam.Add("@getdata", m_dataset.GetXml());

                strParm = "";
                String[] strval = new String[dicParam.Count];
                lpi = 0;
                foreach (KeyValuePair<string, string> item in dicParam)
                {
                    if (strParm == "")
                        strParm = item.Key.ToString();
                    else
                        strParm = strParm + "~" + item.Key.ToString();
                    strval[lpi] = item.Value;
                    lpi++;
                }

                dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                dcngst.ExecNonQry("usp_co_gst_datesetup", strParm, strval);

                Response.Write("{\"OK\":1}");
            }
        }
        catch (Exception ex)
        {
            // Carriage returns and line feeds are removed from the message so the reply stays on
            // one line.
            Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }
        // Called outside the try, so the request ends the same way after success or error.
        Response.End();
    }

    /// <summary>
    /// Saves the user-creation options from the first row of the posted tblsetup table into the
    /// office database (usp_co_gst_setup, QType 2). A missing table, an empty table or a missing
    /// column throws and is reported as {"Error":...}.
    /// </summary>
    private void SaveData()
    {
        try
        {
            string m_dataset_xml = Request.Form.ToString();
            m_dataset_xml = HttpUtility.UrlDecode(m_dataset_xml);
            var set = new JsonSerializerSettings { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Ignore };
            using (DataSet m_dataset = JsonConvert.DeserializeObject<DataSet>(m_dataset_xml))
            {
                DataRow dr = m_dataset.Tables["tblsetup"].Rows[0];
                /** add parameter for store procedure **/
                dicParam = new Dictionary<string, string>();
                dicParam.Add("@QType", "2");
                dicParam.Add("@userType", dr["userType"].ToString());
                dicParam.Add("@passwordType", dr["passwordType"].ToString());
                dicParam.Add("@fixedpassword", dr["fixedpassword"].ToString());
                // Flags are normalized with Convert.ToBoolean, so true or "true" is sent as
                // "True". A value that can't be converted goes to the catch.
                dicParam.Add("@showpassword", Convert.ToBoolean(dr["showpassword"]).ToString());
                dicParam.Add("@motherName", dr["motherName"].ToString());
                dicParam.Add("@firstEmployeeName", dr["firstEmployeeName"].ToString());
                dicParam.Add("@outstandingfees", Convert.ToBoolean(dr["outstandingfees"]).ToString());
                strParm = "";
                // Eight entries are copied, in the order they were added above.
                String[] strval = new String[dicParam.Count];
                lpi = 0;
                foreach (KeyValuePair<string, string> item in dicParam)
                {
                    if (strParm == "")
                        strParm = item.Key.ToString();
                    else
                        strParm = strParm + "~" + item.Key.ToString();
                    strval[lpi] = item.Value;
                    lpi++;
                }

                dcngst = new dataConnSQL(sSoftwares.OfficeDB, 0);
                dcngst.ExecNonQry("usp_co_gst_setup", strParm, strval);

                Response.Write("{\"OK\":1}");
            }
        }
        catch (Exception ex)
        {
            Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }
        Response.End();
    }

    /// <summary>
    /// Saves the user-name and password formulas from the first row of the posted tblsetup table
    /// with usp_co_gst_setup QType 3 on the office database. Failures reply {"Error":message}.
    /// </summary>
    private void SaveFormula()
    {
        try
        {
            string m_dataset_xml = Request.Form.ToString();
            m_dataset_xml = HttpUtility.UrlDecode(m_dataset_xml);
            var set = new JsonSerializerSettings { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Ignore };
            using (DataSet m_dataset = JsonConvert.DeserializeObject<DataSet>(m_dataset_xml))
            {
                DataRow dr = m_dataset.Tables["tblsetup"].Rows[0];
                /** add parameter for store procedure **/
                dicParam = new Dictionary<string, string>();
                dicParam.Add("@QType", "3");
                dicParam.Add("@userformula", dr["userformula"].ToString());
                dicParam.Add("@passwordformula", dr["passwordformula"].ToString());
                strParm = "";
                // Three entries give strParm "@QType~@userformula~@passwordformula".
                String[] strval = new String[dicParam.Count];
                lpi = 0;
                foreach (KeyValuePair<string, string> item in dicParam)
                {
                    if (strParm == "")
                        strParm = item.Key.ToString();
                    else
                        strParm = strParm + "~" + item.Key.ToString();
                    strval[lpi] = item.Value;
                    lpi++;
                }

                dcngst = new dataConnSQL(sSoftwares.OfficeDB, 0);
                dcngst.ExecNonQry("usp_co_gst_setup", strParm, strval);

                Response.Write("{\"OK\":1}");
            }
        }
        catch (Exception ex)
        {
            Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }
        Response.End();
    }
}
