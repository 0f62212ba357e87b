/*
 * Runs a nil rated adjustment stored procedure for the session's code number and replies with a
 * JSON status. Page_Load reads the query string and the raw body, then dispatches on the action
 * value. calculateNilRatedAdjustment parses the body into jObject, and the sqlConnectionString
 * property reads its year from jObject, so the parse must happen before that property is used.
 * writeToEnd writes each reply and ends the response.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web;
using System.IO;
using EvraNia.CommFunctions;
using EvraNia.Function;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Data.SqlClient;

public partial class BrineVik_calculation_calculation : Page
{
    string codeNo;
    string sqlConnectionString
    {
        get
        {
            // Picks the connection string from the year in the posted JSON; jObject is null until
            // calculateNilRatedAdjustment parses the body, so reading this property earlier
            // throws.
            return (new Function()).GetDatabaseString(GSTExtLib.DB.ID, int.Parse(jObject.Property("year").Value.ToString()));
        }
    }

    NameValueCollection qs;
    string postdata;
    JObject jObject;

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // Requires the session to hold a code number; without one, ToString is called on null and
        // the request fails.
        codeNo = Session["GstCodeNo"].ToString();
        qs = new NameValueCollection(Request.QueryString);

        using (Stream receiveStream = Request.InputStream)
        {
            var readStream = new StreamReader(receiveStream);
            postdata = readStream.ReadToEnd();
        }

        // Response.End stops the request here, so the switch below never runs when no action is
        // given.
        if (string.IsNullOrEmpty(qs["action"]))
            writeToEnd("{ \"status\": \"failed\", \"data\": \"Invalid use of url.\" }");

        switch (qs["action"])
        {
            case "calc_nil":
                {
                    // NIL RATED ADJUSTMENT
                    calculateNilRatedAdjustment();
                    break;
                }
        }
    }

    /// <summary>
    /// Compute nil rated adjustment.
    /// </summary>
    void calculateNilRatedAdjustment()
    {
        // The body must be a JSON object with year, period and supply_type properties; if one is
        // missing, Property returns null and the reads below throw.
        jObject = JsonConvert.DeserializeObject<JObject>(postdata);

        using (SqlConnection con = new SqlConnection(sqlConnectionString))
        {
            con.Open();
            var cmd = new SqlCommand("usp_gst_tally_NilRatedAdjustment", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
            cmd.Parameters.Add(new SqlParameter("@period", jObject.Property("period").Value.ToString()));
            cmd.Parameters.Add(new SqlParameter("@supply_type", jObject.Property("supply_type").Value.ToString()));

            new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, int.Parse(jObject.Property("year").Value.ToString()), cmd);
        }

        writeToEnd("{ \"status\": \"success\" }");
    }

    void writeToEnd(string Content)
    {
        Response.Clear();
        Response.ContentType = "application/json";
        Response.Write(Content);
        Response.End();
    }
}
