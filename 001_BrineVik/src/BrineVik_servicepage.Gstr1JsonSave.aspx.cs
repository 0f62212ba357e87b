/*
 * Two handlers take a raw request body and pass it, with the financial year, period, code number,
 * form number and field name taken from requestParams, to ClsComnFunAll.SaveJsonInGSTR1JSONTbl_Ex.
 * They differ only in where the code number comes from. Each one reports a small JSON status
 * object through writeToEnd.
 */
using System;
using System.Web;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Net.Mail;
using GSTREFiling;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using EvraNia.Function;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using GstReporting;
using System.Net.Sockets;
using System.Xml.XPath;
using GstHandler;
using System.Data.OleDb;
using GSTExtLib;
using EWayBillSystem;
using QRCodeEncoderLib;
using Newtonsoft.Json;
using GSTRJson;
using System.Data.Common;

public partial class BrineVik_servicepage : System.Web.UI.Page
{
    void SaveJsonInGSTR1JSONTbl_bulk()
    {
        string Json = string.Empty;
        string CodeNo = "";
        try
        {
            // A codeno request parameter is used only when the session has no GstCodeNo; otherwise
            // the session value wins. If both are missing, ToString on the null session entry
            // throws, and the catch turns that into a failed status.
            if (!string.IsNullOrEmpty(requestParams["codeno"]) && Session["GstCodeNo"] == null) CodeNo = requestParams["codeno"].ToString(); else CodeNo = Session["GstCodeNo"].ToString();

            string result = string.Empty;
            using (var sr = new StreamReader(Request.InputStream))
            {
                // The whole request stream is read as text and stored unchanged as the final
                // argument, so the client sends the payload as the body, not as a form field.
                result = sr.ReadToEnd();
            }
            CommonFunctions = new ClsComnFunAll();
            // Int32.Parse throws on a missing or non-numeric finyear, which is reported as a
            // failed status instead of an error page.
            CommonFunctions.SaveJsonInGSTR1JSONTbl_Ex(Int32.Parse(requestParams["finyear"]), requestParams["period"], CodeNo, requestParams["formno"], requestParams["filednm"], result);
            Json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }
    void SaveJsonInGSTR1JSONTbl()
    {
        string Json = string.Empty;
        try
        {
            string result = string.Empty;
            using (var sr = new StreamReader(Request.InputStream))
            {
                result = sr.ReadToEnd();
            }
            CommonFunctions = new ClsComnFunAll();
            // Unlike the bulk variant, the code number must already be in the session.
            CommonFunctions.SaveJsonInGSTR1JSONTbl_Ex(Int32.Parse(requestParams["finyear"]), requestParams["period"], Session["GstCodeNo"].ToString(), requestParams["formno"], requestParams["filednm"], result);
            Json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }
    void writeToEnd(string content)
    {
        // Clear drops any buffered page output so the client receives only the JSON text, and End
        // stops the rest of the page lifecycle.
        Response.Clear();
        Response.Write(content);
        Response.End();
    }
    DataTable tblError = new DataTable();
}
