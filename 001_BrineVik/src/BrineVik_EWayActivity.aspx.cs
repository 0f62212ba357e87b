/*
 * Serves AJAX calls for the logged-in GST client's e-way and GSP credentials, keyed by the code
 * stored in Session["GstCodeNo"]. Page_Load rejects requests without that session value with
 * status 401, then dispatches on the ActionType query parameter. Reads return a DataSet serialized
 * as JSON, and writes answer {"OK":1} or {"Error":message}. All actions except GetGSTUserID go
 * through usp_EW_gst_pinfo, with QType selecting the operation.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using Newtonsoft.Json;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Web.SessionState;
using EvraNia.CommFunctions;

public class BrineVik_EWayActivity : System.Web.UI.Page, IRequiresSessionState
{
    private NameValueCollection nvc;
    /// <summary>
    /// codeNo comes from the session and _ActionType only from the query string, not from the form.
    /// </summary>
    private string codeNo = string.Empty,_ActionType=string.Empty;
    
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);
        Response.Clear();
        nvc = new NameValueCollection(Request.Params);
        if (Request.QueryString["ActionType"] != null) _ActionType = Request.QueryString["ActionType"].ToString();
        try
        {
            // A missing session value makes ToString throw, which turns into the 401 below.
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            Response.StatusCode = 401;
            Response.End();
        }
        // An unknown or missing ActionType matches no case, so the request ends with an empty
        // body.
        switch (_ActionType)
        {
            case "GetIDPass":
                GetIDPass();
                break;
            case "SaveIDPass":
                EWSaveIDPass();
                break;
            case "Regflag":
                SaveRegstationFlag();
                break;
            case "GetGSTUserID":
                GetGSTUserID();
                break;
            case "GetApiIDPass":
                GetApiIDPass();
                break;
            case "EWSaveApiIDPass":
                EWSaveApiIDPass();
                break;
        }
        Response.End();
    }

    /// <summary>
    /// Calls usp_gst_forms_General with QryTyp 5 and names the first table "lgpwd", so the JSON has
    /// the form {"lgpwd":[rows]}. Null columns are kept in the output because NullValueHandling is
    /// Include.
    /// </summary>
    protected void GetGSTUserID()
    {
        EvraNia.Function.Function objFunction = new EvraNia.Function.Function();
        Database objCon = objFunction.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS);
        DbCommand cmd = objCon.GetStoredProcCommand("usp_gst_forms_General");
        objCon.AddInParameter(cmd, "@QryTyp", DbType.Int32, 5);
        objCon.AddInParameter(cmd, "@codeno", DbType.String, codeNo);
        dataConnSQLGST objCommFunction = new dataConnSQLGST();
        DataSet dsn = objCommFunction.FillDataset(objCon, 99, 0, cmd);
        dsn.Tables[0].TableName = "lgpwd";
        JsonSerializerSettings setting = new JsonSerializerSettings();
        setting.Formatting = Formatting.None;
        setting.NullValueHandling = NullValueHandling.Include;
        string json = JsonConvert.SerializeObject(dsn, setting);
        Response.Write(json);
    }
    /// <summary>
    /// If QType=1 in procedure usp_EW_gst_pinfo than update
    /// </summary>
    protected void EWSaveIDPass()
    {
        EvraNia.Function.Function objFunction = new EvraNia.Function.Function();
        Database objCon = objFunction.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS);
        DbCommand cmd = objCon.GetStoredProcCommand("usp_EW_gst_pinfo");
        objCon.AddInParameter(cmd, "@QType", DbType.Int32, 1);
        objCon.AddInParameter(cmd, "@Codeno", DbType.String, codeNo);
        objCon.AddInParameter(cmd, "@EWayUserId", DbType.String, nvc["EWayUserId"]);
        objCon.AddInParameter(cmd, "@EWayPassword", DbType.String, nvc["EWayPassword"]);
        objCon.AddInParameter(cmd, "@EwaySamGstin", DbType.Int32, nvc["EwaySamGstin"]);
        try
        {
            dataConnSQLGST objCommFunctions = new dataConnSQLGST();
            objCommFunctions.ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, cmd);
            Response.Clear();
            Response.Write("{\"OK\":1}");
        }
        catch (Exception ex)
        {
            Response.Clear();
            // Carriage returns and line feeds are stripped from the message before it is written
            // into the JSON text.
            Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }
        Response.End();
    }
    /// <summary>
    /// If QType=0 in procedure usp_EW_gst_pinfo get data
    /// </summary>
    protected void GetIDPass()
    {
        EvraNia.Function.Function objFunction = new EvraNia.Function.Function();
        Database objCon = objFunction.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS);
        DbCommand cmd = objCon.GetStoredProcCommand("usp_EW_gst_pinfo");
        objCon.AddInParameter(cmd, "@QType", DbType.Int32, 0);
        objCon.AddInParameter(cmd, "@Codeno", DbType.String, codeNo);
        dataConnSQLGST objCommFunction = new dataConnSQLGST();
        DataSet dsn = objCommFunction.FillDataset(objCon, 99, 0, cmd);
        dsn.Tables[0].TableName = "result";
        string jSon = JsonConvert.SerializeObject(dsn);
        Response.Write(jSon);
        Response.End();
    }
    /// <summary>
    /// If QType=2 in procedure usp_EW_gst_pinfo execute
    /// </summary>
    protected void SaveRegstationFlag()
    {
        EvraNia.Function.Function objFunction = new EvraNia.Function.Function();
        Database objCon = objFunction.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS);
        DbCommand cmd = objCon.GetStoredProcCommand("usp_EW_gst_pinfo");
        objCon.AddInParameter(cmd, "@QType", DbType.Int32, 2);
        objCon.AddInParameter(cmd, "@Codeno", DbType.String, codeNo);
        objCon.AddInParameter(cmd, "@IsEWayRegistred", DbType.Int32, 1);
        try
        {
            dataConnSQLGST objCommFunctions = new dataConnSQLGST();
            objCommFunctions.ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, cmd);
            Response.Clear();
            Response.Write("{\"OK\":1}");
        }
        catch (Exception ex)
        {
            Response.Clear();
            Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }
        Response.End();
    }

    /// <summary>
    /// Like GetIDPass but with QType 3; the result is also serialized under "result".
    /// </summary>
    protected void GetApiIDPass()
    {
        EvraNia.Function.Function objFunction = new EvraNia.Function.Function();
        Database objCon = objFunction.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS);
        DbCommand cmd = objCon.GetStoredProcCommand("usp_EW_gst_pinfo");
        objCon.AddInParameter(cmd, "@QType", DbType.Int32, 3);
        objCon.AddInParameter(cmd, "@Codeno", DbType.String, codeNo);
        dataConnSQLGST objCommFunction = new dataConnSQLGST();
        DataSet dsn = objCommFunction.FillDataset(objCon, 99, 0, cmd);
        dsn.Tables[0].TableName = "result";
        string jSon = JsonConvert.SerializeObject(dsn);
        Response.Write(jSon);
        Response.End();
    }

    /// <summary>
    /// Uses QType 4 and stores the request fields GSPUserId and GSPPassword in the EWayUserId and
    /// EWayPassword parameters; a missing field makes ToString throw before the try block.
    /// </summary>
    protected void EWSaveApiIDPass()
    {
        EvraNia.Function.Function objFunction = new EvraNia.Function.Function();
        Database objCon = objFunction.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS);
        string GSPUserId = HttpUtility.UrlDecode(nvc["GSPUserId"]);
        string GSPPassword = HttpUtility.UrlDecode(nvc["GSPPassword"]);
        DbCommand cmd = objCon.GetStoredProcCommand("usp_EW_gst_pinfo");
        objCon.AddInParameter(cmd, "@QType", DbType.Int32, 4);
        objCon.AddInParameter(cmd, "@Codeno", DbType.String, codeNo);
        objCon.AddInParameter(cmd, "@EWayUserId", DbType.String, nvc["GSPUserId"].ToString());
        objCon.AddInParameter(cmd, "@EWayPassword", DbType.String, nvc["GSPPassword"].ToString());
        try
        {
            dataConnSQLGST objCommFunctions = new dataConnSQLGST();
            objCommFunctions.ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, cmd);
            Response.Clear();
            Response.Write("{\"OK\":1}");
        }
        catch (Exception ex)
        {
            Response.Clear();
            Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }
        Response.End();
    }
}
