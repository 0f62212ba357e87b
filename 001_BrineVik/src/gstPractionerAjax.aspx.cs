/*
 * Answers AJAX calls for practitioner records. Page_Load reads ActionType from the query string
 * and sends "PractionerList" to a read and "Update", "Save" or "Delete" to a write. Both paths
 * call the stored procedure usp_gst_practioner_Info and pass the action name as @QryTyp. Each path
 * builds a JSON envelope with a status of "success" or "failed" and hands it to writeToEnd. Save
 * reads its fields from nav, which Page_Load fills first. An unknown or missing ActionType writes
 * nothing, so the client gets an empty response.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Specialized;
using EvraNia.CommFunctions;
using EvraNia.Function;
using Newtonsoft.Json;

public partial class BrineVik_masterDtl_gstPractionerAjax : System.Web.UI.Page
{
    /// <summary>
    /// Response text shared by both handlers and written out by writeToEnd.
    /// </summary>
    string json = string.Empty;
    /// <summary>
    /// Stays empty when ActionType is absent, which sends the switch to its default case.
    /// </summary>
    string _ActionType = string.Empty;

    DataTable tblError = new DataTable();
    /// <summary>
    /// Copy of Request.Params, so lookups search the query string, form fields, cookies and server
    /// variables together.
    /// </summary>
    NameValueCollection nav;

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);
        Response.Clear();
        nav = new NameValueCollection(Request.Params);
        if (Request.QueryString["ActionType"] != null)
            _ActionType = Request.QueryString["ActionType"].ToString();
        switch (_ActionType)
        {
            case "PractionerList":
                PractionerList();
                break;
            // These three actions share one method; the procedure tells them apart by @QryTyp.
            case "Update":
            case "Save":
            case "Delete":
                Save();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clear drops anything already buffered, so the client receives only content, and End stops
    /// the rest of the page.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }

    private void PractionerList()
    {
        DataSet resultSet = new DataSet();
        try
        {
            string con = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            using (SqlConnection conn = new SqlConnection(con))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("usp_gst_practioner_Info", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@QryTyp", _ActionType));
                
                new dataConnSQLGST().Fill(cmd, resultSet);
                // The first table is renamed so it appears as "List" in the JSON. If the procedure
                // returns no table, this throws and the client gets a "failed" reply.
                resultSet.Tables[0].TableName = "List";
                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
                jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
                jsonSettings.NullValueHandling = NullValueHandling.Include;
                json = JsonConvert.SerializeObject(resultSet, jsonSettings);
                // Newtonsoft writes a DataSet as an object keyed by table name, giving
                // {"status":"success", "data":{"List":[{...row...}]}}.
                json = "{\"status\":\"success\", \"data\":" + json + "}";
            }

        }
        catch (Exception ex)
        {
            // The exception message goes into the JSON text as it stands.
            json = "{\"status\":\"failed\", \"msg\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }


    private void Save()
    {
        DataSet resultSet = new DataSet();
        try
        {
            string con = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            using (SqlConnection conn = new SqlConnection(con))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("usp_gst_practioner_Info", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@QryTyp", _ActionType));
                // A form field that is missing leaves its parameter value null, not DBNull.
                cmd.Parameters.Add(new SqlParameter("@Id", nav["PID"]));
                cmd.Parameters.Add(new SqlParameter("@Name", nav["Name"]));
                cmd.Parameters.Add(new SqlParameter("@LoginId", nav["LoginId"]));
                cmd.Parameters.Add(new SqlParameter("@LoginPassword", nav["LoginPassword"]));
                cmd.Parameters.Add(new SqlParameter("@PrType", nav["PrType"]));
                cmd.Parameters.Add(new SqlParameter("@PAN", nav["PAN"]));
                cmd.Parameters.Add(new SqlParameter("@Pro_Address", nav["Pro_Address"]));
                cmd.Parameters.Add(new SqlParameter("@Enrolment_dt", nav["Enrolment_dt"]));

                // Runs through dataConnSQLGST with the same database id and index 0 used to build
                // the connection string.
                new dataConnSQLGST().ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, cmd);
                json = "{\"status\":\"success\"}";
            }
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"msg\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }
}
