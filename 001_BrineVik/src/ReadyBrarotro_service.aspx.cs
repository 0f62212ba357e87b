/*
 * Returns the state list from clBrarotro as JSON when ActionType is stateList, and a failed
 * message for any other or missing ActionType.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using BrineVik.Brarotro;
using Newtonsoft.Json;


public partial class BrineVik_ReadyBrarotro_service : System.Web.UI.Page
{
    NameValueCollection nvc;

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);
        Response.Clear();
       
        string actionType = string.Empty;
        nvc = new NameValueCollection(Request.Params);

        if (Request.QueryString["ActionType"] != null)
            actionType = Request.QueryString["ActionType"].ToString();

        switch (actionType)
        {
            case "stateList":
                stateList();
                // Returning here skips the failure reply below.
                return;          
        }
        WriteToEnd("{\"status\": \"failed\", \"msg\":\"Don't try worng Action...!\" }");
    }
    private void stateList()
    {
        string sJson = "";
        try
        {
            DataTable dt = new clBrarotro().statelist();
            JsonSerializerSettings jSettings = new JsonSerializerSettings();
            jSettings.Formatting = Formatting.None;
            jSettings.NullValueHandling = NullValueHandling.Include;

            // The DataTable becomes an array of row objects with one property per column, nulls
            // included, wrapped in a status envelope.
            sJson = JsonConvert.SerializeObject(dt, jSettings);
            sJson = "{ \"status\":\"success\", \"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            // Any failure while loading or serializing the list becomes a failed status that
            // carries the exception message.
            sJson = "{\"status\": \"failed\", \"msg\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Clears earlier output so the JSON is the whole body, then ends the response.
    /// </summary>
    private void WriteToEnd(string Content)
    {
        Response.Clear();
        Response.Write(Content);
        Response.End();
    }
}
