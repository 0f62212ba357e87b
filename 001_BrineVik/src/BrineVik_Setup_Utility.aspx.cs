/*
 * Copies master data from the session's financial-year database into the next year's database when
 * the request's "action" parameter is "copydata". The year comes from session and the software id
 * from an optional "swid" parameter. The target database name is looked up, checked on the server,
 * then passed to a stored procedure. Every outcome is written as JSON through writeToEnd.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;

using EvraNia.Function;
using EvraNia.CommFunctions;

public partial class BrineVik_Setup_Utility : System.Web.UI.Page
{
    /// <summary>
    /// Replaced on each load with a copy of Request.Params, so query string, form and cookie values
    /// are all read by name.
    /// </summary>
    private NameValueCollection nvc = new NameValueCollection();
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }
    protected HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }
    string json = string.Empty;

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);
        nvc = new NameValueCollection(Request.Params);

        // Any other or missing action leaves the page to render normally.
        switch (nvc["action"])
        {
            case "copydata":
                updateMasterDataToNextYear();
                break;


        }
    }

    private void updateMasterDataToNextYear()
    {
        // Response.End in writeToEnd stops the request, so each early writeToEnd also stops the
        // steps after it.
        if (Session["FinancialYear"] == null)
            writeToEnd("{ \"status\": \"failed\", \"data\": \"Invalid use of url !\" }");

        string FinYear = Session["FinancialYear"].ToString();
        // For example, "2023-24" gives fromYear 2023 and toYear 2024.
        int fromYear = int.Parse(FinYear.Substring(0, 4));
        int toYear = fromYear + 1;

        int SwId = 16;

        if (nvc["swid"] != null)
            SwId = int.Parse(nvc["swid"].ToString());

        Function CommFuncGlobal = new Function();
        String NextYearDB = CommFuncGlobal.GetDatabaseName(SwId, toYear);
        if (string.IsNullOrEmpty(NextYearDB) || !isDBExists(NextYearDB))
            writeToEnd("{ \"status\": \"failed\", \"data\": \"Next year database not found !\" }");

        try
        {
            string connStr = CommFuncGlobal.GetDatabaseString(SwId, fromYear);
            dataConnSQL obj = new dataConnSQL(SwId, fromYear);
            // Runs against the fromYear database, passing the target name as @nextYearDB.
            obj.ExecNonQry("usp_gst_UpdateMasterDataToNextYear", "@nextYearDB", NextYearDB);
            json =  "{ \"status\": \"success\", \"data\": \"Data updated successfully to next year !\", \"nextYearDB\":  \"" + NextYearDB + "\"  }";
        }
        catch (Exception ex)
        {
            // A failure from the procedure becomes a failed status instead of an error page.
            json = "{ \"status\": \"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        writeToEnd(json);
    }

    private bool isDBExists(string DataBaseName)
    {
        object dbID = null;
        try
        {
            String connStr = new Function().GetDatabaseString(sSoftwares.OfficeDB, 0);
            using (SqlConnection con = new SqlConnection(connStr))
            {
                con.Open();
                // DB_ID returns NULL for an unknown name, which IsNull turns into 0.
                const string checkQuery = "SELECT IsNull(DB_ID(@dbName),0)";
                SqlCommand checkCommand = new SqlCommand(checkQuery, con) { CommandType = CommandType.Text };
                checkCommand.Parameters.AddWithValue("@dbName", (object)DataBaseName ?? DBNull.Value);
                dbID = checkCommand.ExecuteScalar();
                con.Close();

            }
        }
        catch { dbID = null; }
        // After a failed query, dbID is null, which becomes "" and fails TryParse, leaving 0 and
        // so "not found".
        int DB_ID = 0;
        int.TryParse(dbID + "", out DB_ID);

        return (DB_ID == 0 ? false : true);
    }

    private void writeToEnd(string Content)
    {
        // Drops any buffered output so the JSON is the whole body.
        Response.Clear();
        Response.Write(Content);
        Response.End();
    }
}
