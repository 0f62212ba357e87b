/*
 * Answers one request to consolidate sales data for a code number and writes a JSON status
 * envelope back. Page_Load gathers parameters, takes the code number from the request body or the
 * session, parses the period and year, and dispatches on the action value. copySales runs a stored
 * procedure to copy data. getSales reads the consolidated sales along with the quarterly opt-in
 * flags. Both methods store their output in the shared json field and hand it to writeToEnd, which
 * ends the response.
 */
using System;
using System.Data;
using System.Web;
using Newtonsoft.Json;
using System.Web.Profile;
using System.Collections.Specialized;
using EvraNia.CommFunctions;
using EvraNia.Function;
using System.Web.Security;
using System.Web.SessionState;
using GSTRJson;

public partial class BrineVik_GSTR1_consolidate_sale_detail : System.Web.UI.Page, IRequiresSessionState, IReadOnlySessionState
{
    /// <summary>
    /// A copy of Request.Params, because Request.Params itself is read-only; ReadParamsFromStream
    /// adds the body values to this copy through ref.
    /// </summary>
    NameValueCollection nvc;         //..receive all parameters
    int year, period;
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }
    protected System.Web.HttpApplication ApplicationInstance { get { return Context.ApplicationInstance; } }
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);        //..set cache Server object
        nvc = new NameValueCollection(Request.Params);
        // writeToEnd ends the response, so a request without an action stops here, before any
        // parsing.
        if (string.IsNullOrEmpty(nvc["action"]))
            writeToEnd("Invalid use of url !");

        // When api-version is present, the parameters and codeno come from the request body;
        // otherwise codeno is read from the session.
        if (!string.IsNullOrEmpty(nvc["api-version"]))
        {
            GstComFun.ReadParamsFromStream(Request.InputStream, ref nvc);
            codeNo = nvc["codeno"];
        }
        else
            codeNo = Session["GstCodeNo"].ToString();

        period = int.Parse(nvc["period"]);
        // The year selects which database dataConnSQL opens in both actions.
        year = int.Parse(nvc["year"]);
        action = nvc["action"];
        switch (action)
        {
            case "copysales":
                copySales();
                break;
            case "getsales":
                getSales();
                break;
            // An unknown action writes nothing and returns an empty page.
            default:

                break;
        }
    }
    /// <summary>
    /// Runs the procedure with actionId "copy_data". A non-empty LastError is rethrown so that it
    /// ends up in the failed envelope.
    /// </summary>
    void copySales()
    {
        try
        {
            connString = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);

            dataConnSQL dc = new dataConnSQL(GSTExtLib.DB.ID,year);
            dc.ExecNonQry("usp_gst_SalesSummaryConsolidate", "@actionId~@codeno",
                new object[] { "copy_data", codeNo});

            if (!string.IsNullOrEmpty(dc.LastError))
                throw new Exception(dc.LastError);

            json = "{ \"status\": \"success\" }";
        }
        catch (Exception ex)
        {
            json =
                "{ \"status\": \"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }
    /// <summary>
    /// Returns every table the procedure yields for "get_sales", combined with the quarterly flags
    /// read from tbl_gst_ginfo.
    /// </summary>
    void getSales()
    {
        try
        {
            bool OptedQuarterly = false;
            bool Qtr1Opt = false;
            bool Qtr2Opt = false;
            bool Qtr3Opt = false;
            bool Qtr4Opt = false;

            DataSet sales = new DataSet();
            connString = new
                Function().GetDatabaseString(GSTExtLib.DB.ID,year);
            dataConnSQL dc = new dataConnSQL(GSTExtLib.DB.ID,year);

            sales = dc.FillDataset("usp_gst_SalesSummaryConsolidate",
                 "@actionId~@codeno",
                 new object[] { "get_sales", codeNo });
            if (!string.IsNullOrEmpty(dc.LastError))
                throw new Exception(dc.LastError);

            // Single quotes in codeNo are doubled before embedding, so O'K becomes O''K; the + ""
            // turns a null into a string.
            string OptedCheckQuery = "SELECT CASE ISNULL(isOptQtr, 0) WHEN 1 THEN 'true' ELSE 'false' END [isOptQtr],Qtr1Opt,Qtr2Opt,Qtr3Opt,Qtr4Opt FROM dbo.tbl_gst_ginfo WHERE codeno='" + (codeNo + "").Replace("'", "''") + "'";
            DataSet OptedSet = dc.FillDataset(OptedCheckQuery, System.Data.CommandType.Text);
            DataRow dr = null;
            // If there is no row or a column is missing, the catch leaves every flag false.
            try
            {
                dr = OptedSet.Tables[0].Rows[0];
                Boolean.TryParse(dr["isOptQtr"] + "", out OptedQuarterly);
                // A flag is true only when the column text is exactly "Q"; "q" or DBNull gives
                // false.
                Qtr1Opt = (dr["Qtr1Opt"] + "" == "Q") ? true : false;
                Qtr2Opt = (dr["Qtr2Opt"] + "" == "Q") ? true : false;
                Qtr3Opt = (dr["Qtr3Opt"] + "" == "Q") ? true : false;
                Qtr4Opt = (dr["Qtr4Opt"] + "" == "Q") ? true : false;
            }
            catch
            {
                
            }
            if (!string.IsNullOrEmpty(dc.LastError))
                throw new Exception(dc.LastError);

            // Renames the tables to point_1, point_2 and so on, which become the keys of the
            // serialized object.
            for (int i = 0; i < sales.Tables.Count; i++)
                sales.Tables[i].TableName = "point_" + (i + 1);

            //..use Newtonsoft json converter to convert dataset to json
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.None;
            settings.NullValueHandling = NullValueHandling.Include;
            //..convert dataset to json string
            json = JsonConvert.SerializeObject(sales, settings);
            // Booleans are lowercased into JSON literals, for example
            // {"status":"success","OptedQuarterly": true, ..., "data": {"point_1":[...]}}.
            json = "{ \"status\":\"success\", \"OptedQuarterly\": " + OptedQuarterly.ToString().ToLower() + ", \"Qtr1Opt\":" + Qtr1Opt.ToString().ToLower() + ", \"Qtr2Opt\":" + Qtr2Opt.ToString().ToLower() + ", \"Qtr3Opt\":" + Qtr3Opt.ToString().ToLower() + ", \"Qtr4Opt\":" + Qtr4Opt.ToString().ToLower() + ", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json =
                "{ \"status\": \"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }
    /// <summary>
    /// Clear drops any buffered page output, and End stops request processing, so no code after the
    /// call runs.
    /// </summary>
    void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }
    //..class level variables
    string json = string.Empty;
    /// <summary>
    /// Set once in Page_Load and read by both actions.
    /// </summary>
    string codeNo = string.Empty;
    string action = string.Empty;
    string connString = string.Empty;
}
