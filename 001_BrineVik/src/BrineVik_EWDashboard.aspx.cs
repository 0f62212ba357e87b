/*
 * Serves an e-way bill dashboard endpoint that answers with raw response text instead of a
 * rendered page. Page_Load copies the request parameters into nvc, takes the client code from
 * session and dispatches on the ActionType query value. The ListofclientRTF action loads a client
 * list for the requested year and writes an RTF report body straight into the response. JSON
 * answers are built by string concatenation as a status/data envelope and sent through writeToEnd,
 * which clears, writes and ends the response.
 */
using System;
using System.Data;
using System.Collections.Specialized;
using System.Xml;
using System.Web;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Newtonsoft.Json;



public partial class BrineVik_EWDashboard : System.Web.UI.Page
{
    /// <summary>
    /// Snapshot of Request.Params, so it holds query string, form, cookie and server variable
    /// values together and handlers read "fy", "sort1" or "AssYear" from whichever source supplied
    /// them.
    /// </summary>
    NameValueCollection nvc;
    /// <summary>
    /// Client code taken from session in Page_Load; left empty when the session has no value.
    /// </summary>
    string codeNo = string.Empty;
    string _ActionType = string.Empty;
    /// <summary>
    /// Response text that the JSON helpers build before passing it to writeToEnd.
    /// </summary>
    string json = String.Empty;
    DataTable tblError = new DataTable();

    protected void Page_Load(object sender, EventArgs e)
    {
        // Server-side cacheability only; it does not mark the response as cacheable by the
        // browser.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        Response.Clear();
        nvc = new NameValueCollection(Request.Params);
        if (Request.QueryString["ActionType"] != null) _ActionType = Request.QueryString["ActionType"].ToString();
        try
        {
            // When the session has no GstCodeNo, ToString on null throws, and the catch below
            // turns that into an empty code instead of failing the request.
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch (Exception)
        {
            codeNo = string.Empty;
        }

        // Any other ActionType, including a missing one, matches no case, so the page writes
        // nothing beyond the cleared response.
        switch(_ActionType)
        {
            case "ListofclientRTF":
                print_ListofclientRTF();
                break;
        }

    }

    



    #region Functions

    private void onload()
    {
        int finyear = int.Parse(nvc["fy"]);
        try
        {
            Session["GatewayId"] = 21;// FormId
            Session["FormType"] = 3;
            int period = Convert.ToInt32(nvc["prd"].ToString());
            int isfrist = Convert.ToInt32(nvc["isfrist"].ToString());
            string databaseString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, finyear);
            EWayBillSystem.EWInfo objEWInfo = new EWayBillSystem.EWInfo(databaseString, codeNo, finyear);
            DataSet ds = objEWInfo.GetInfo();
            DataTable reg = objEWInfo.GetSummary();
            if (isfrist == 1) objEWInfo.FristLoad(period);
            DataSet stateDs = new GstComFun().GetGstStateList();
            ds.Tables.Add(reg.Copy());
            ds.Tables.Add(stateDs.Tables[0].Copy());

            if (!System.DBNull.Value.Equals(ds.Tables[0].Rows[0]["EWApiUser"])) Session["GSTEWBUID"] = ds.Tables[0].Rows[0]["EWApiUser"].ToString();
            if (!System.DBNull.Value.Equals(ds.Tables[0].Rows[0]["EWApiPassword"])) Session["GSTEWBPWD"] = HttpUtility.UrlEncode(ds.Tables[0].Rows[0]["EWApiPassword"].ToString());
            if (!System.DBNull.Value.Equals(ds.Tables[0].Rows[0]["GSTIN"])) Session["GSTIN"] = ds.Tables[0].Rows[0]["GSTIN"].ToString();

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Newtonsoft.Json.Formatting.None;
            jss.NullValueHandling = NullValueHandling.Include;

            json = JsonConvert.SerializeObject(ds, jss);

            json = "{\"status\":\"success\",\"data\":"+ json + "}";
            
        }
        catch (Exception Ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + Ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    private void SetSetting()
    {
        int finyear = int.Parse(nvc["fy"]);
        try
        {
            string databaseString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, finyear);
            new EWayBillSystem.EWInfo(databaseString, codeNo, finyear).SetSetting(nvc["field"], nvc["val"]);
            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
       
    }

    private void print_ListofclientRTF()
    {
        string retval = "";
        GstReporting.GstPrintReport objclsgstprint = new GstReporting.GstPrintReport();
        // Convert.ToInt16 on a missing parameter returns 0, so the sort type defaults to 0.
        Int16 srtType = Convert.ToInt16(nvc["sort1"]);

        // The year is parsed as a 16-bit value and widened to int; a missing AssYear likewise
        // gives 0.
        int finyear = Convert.ToInt16(nvc["AssYear"]);

        string databaseString= new EvraNia.Function.Function().GetDatabaseString(21, finyear);

        // An empty client code is passed here, unlike the session code used elsewhere.
        DataSet ds = new EWayBillSystem.EWInfo(databaseString, "", finyear).Listofclient();

        
        // Tables[0] must exist; only a non-empty result is rendered through the RTF template.
        if (ds.Tables[0].Rows.Count > 0)
        {
            objclsgstprint.setsort = srtType;
            // The template path resolves to clt.rtf in the WordReport folder one level above this
            // page's folder.
            retval = objclsgstprint.print_EWListofClient(Server.MapPath(".\\..\\WordReport") + "\\clt.rtf", ds, finyear);
        }
        else
        {
            // The message text goes out in the same response body that would otherwise carry the
            // RTF.
            retval = "E01 There is no record available to print";
        }
        string sFilename = "clt.rtf";
        // The filename and RTF text are kept in session so they outlast this response.
        Session["sFilename"] = sFilename;
        Session["sRtfVal"] = retval;
        Response.Clear();
        // Response.End stops page processing here, so nothing after this call runs.
        Response.Write( retval);
        Response.End();
        
    }

    private void CloseRTF(string sFilename, string retval)
    {       
        Response.Clear();
        Response.ContentType = "text/plain";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + sFilename + "\"");
        Response.Flush();
        Response.Write(retval);
        Response.End();
    }

    /// <summary>
    /// Shared exit for JSON answers: clearing first drops anything already buffered, and
    /// Response.End ends the request after the write.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }

    #endregion 

}
