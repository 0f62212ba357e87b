/*
 * Serves an ASP.NET page whose handlers answer reconciliation requests with JSON, choosing one
 * handler per request by the "action" value. Page_Load fills the shared fields first: nvc and Qs
 * copies of the request, codeNo from the posted body or the session, and ReportId. Each handler
 * then reads a year, and sometimes a period, from the form values or a JSON body, and opens that
 * year's database through dataConnSQL or a raw SqlConnection. It runs a
 * usp_Gst_GSTR2A_Reconciliation_* procedure or hand-built SQL, and ends the response with a status
 * JSON through writeToEnd. A ReportId of "2B" switches several handlers to GSTR2B tables and extra
 * procedure parameters.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using GSTExtLib;
using System.Data.SqlTypes;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text;
using Newtonsoft.Json.Linq;
using EvraNia.Function;
using EvraNia.CommFunctions;

public class BrineVik_GSTR1_GSTR2A_Reconciliation_Summary : System.Web.UI.Page
{
    /// <summary>
    /// Writable copy of Request.Params, so that ReadParamsFromStream can merge posted body values
    /// into it by ref; most handlers read year, period, type and filters from here.
    /// </summary>
    NameValueCollection nvc;
    /// <summary>
    /// Query-string-only copy, used just as the fallback source for ReportId.
    /// </summary>
    NameValueCollection Qs;

    /// <summary>
    /// Picks the per-year database passed to GetDatabaseString and dataConnSQL. Each handler sets
    /// it, either from nvc["year"] or from the "year" property of a JSON body.
    /// </summary>
    int year;
    int period;

    /// <summary>
    /// Response body a handler builds, either serialized data or a status object, and hands to
    /// writeToEnd.
    /// </summary>
    string json = String.Empty;
    String codeNo = String.Empty;

    string _action = String.Empty;
    string supply_Type = String.Empty;
    string inv_Type = String.Empty;

    string ReportId = String.Empty;
    
    /// <summary>
    /// Kept as a field only for Reconciliation_Summary, which reads its LastError after two
    /// separate calls.
    /// </summary>
    dataConnSQL dcn;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected HttpApplication ApplicationInstance
    {
        get { return Context.ApplicationInstance; }
    }

    /// <summary>
    /// Runs the common setup in a fixed order: it validates the action, then resolves codeNo, then
    /// ReportId, and only then dispatches. Handlers depend on all three being set before they run.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // With Server cacheability the response may be cached on the server, while clients and
        // proxies are told not to cache it.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        nvc = new NameValueCollection(Request.Params);
        Qs = new NameValueCollection(Request.QueryString);

        this._action = nvc["action"];
        // writeToEnd calls Response.End, which stops the request here, so the switch below never
        // runs without an action.
        if (string.IsNullOrEmpty(this._action)) this.writeToEnd("Invalid use of url !");

        // When api-version is present, parameters come from the request body and codeno is read
        // from them. Otherwise the session must hold GstCodeNo; if it is missing, ToString on null
        // throws before any handler runs.
        if (!string.IsNullOrEmpty(nvc["api-version"]))
        {
            GstComFun.ReadParamsFromStream(Request.InputStream, ref nvc);
            codeNo = nvc["codeno"];
        }
        else
        {
            codeNo = Session["GstCodeNo"].ToString();
        }

        // ReportId is taken from the merged parameters first and then from the query string; if
        // neither has it, it stays empty, which every handler treats as the non-2B path.
        ReportId = !string.IsNullOrEmpty(nvc["ReportId"]) ? nvc["ReportId"] : "";
        if (string.IsNullOrEmpty(ReportId)) ReportId = !string.IsNullOrEmpty(Qs["ReportId"]) ? Qs["ReportId"] : "";

        // Each branch ends the response itself through writeToEnd or Response.End, and any unknown
        // action gets the bare text "->".
        switch (this._action)
        {
            case "getmissingmonths":
                GetMissingMonths();
                break;
            case "recon_summary":
                Reconciliation_Summary();
                break;
            case "recon_summary_partywise":
                Reconciliation_SummaryPartyWise();
                break;
            case "recon_summary_recordwise":
                Reconciliation_SummaryRecordWise();
                break;
            case "update_remark_recordwise":
                UpdateRemarkRecordWise();
                break;
            case "update_remark_partywise":
                UpdateRemarkPartyWise();
                break;
            case "update_nameList":
                UpdateNameList();
                break;
            case "user_match":
                UpdateUserMatch();
                break;
            case "user_match2":
                UpdateUserMatch2();
                break;
            case "user_match3":
                UpdateUserMatch3();
                break;
            // Both actions share one handler, which forwards _action unchanged so the procedure
            // can tell delink from unmap.
            case "delink":
            case "unmap":
                delink_or_unmap();
                break;
            case "reset":
                ResetALL();
                break;
            case "partlyMatchGSTN":
                GetPartylyMatchGSTN();
                break;
            case "updatecfsn": fnUpdateCFSN(); break;
            default:
                this.writeToEnd("->");
                break;
        }
    }

    /// <summary>
    /// Stores the GSTR2A_cfsn flag for the current code in the year database. A missing cfsn value
    /// is stored as an empty string, and if no row matches codeno the update changes nothing but
    /// still reports success. A missing or non-numeric year throws here, because this handler has
    /// no try block.
    /// </summary>
    void fnUpdateCFSN()
    {
        year = int.Parse(nvc["year"]);
        var DataBaseConStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, this.year);
        using (SqlConnection connection = new SqlConnection(DataBaseConStr))
        {
            connection.Open();
            SqlCommand cmd = new SqlCommand("update syn_cd_tbl_gst_pinfo set GSTR2A_cfsn = @cfsn where codeno=@codeno",connection);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add(new SqlParameter("@cfsn", nvc["cfsn"] ?? string.Empty));
            cmd.Parameters.Add(new SqlParameter("@codeno", codeNo ?? string.Empty));
            cmd.ExecuteNonQuery();
            connection.Close();
        }
        writeToEnd("{ \"status\":\"success\" }");
    }
    /// <summary>
    /// Reads a JSON body such as {"year":2024}, runs the partlyMatchGSTN action and returns the
    /// first result table. It writes the response directly so that it can set an application/json
    /// content type, which writeToEnd does not do.
    /// </summary>
    void GetPartylyMatchGSTN()
    {
        try
        {
            string requestStr = string.Empty;
            using (StreamReader reader = new StreamReader(Request.InputStream)) { requestStr = reader.ReadToEnd(); }
            var json_obj = JsonConvert.DeserializeObject<JObject>(requestStr);

            // Convert.ToInt16 requires the year to fit in a short; a missing "year" property makes
            // Property return null, and the catch turns the resulting exception into the failed
            // JSON.
            this.year = Convert.ToInt16(json_obj.Property("year").Value.ToString());
            DataTable rDt = new DataTable("table");
            var DataBaseConStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, this.year);
            rDt = new dataConnSQL(GSTExtLib.DB.ID, this.year).FillDataset("usp_Gst_GSTR2A_Reconciliation_Summary", "@action~@codeno~@period~@copy~@ReportId", "partlyMatchGSTN", codeNo, this.period, "0", ReportId).Tables[0];
            rDt.TableName = "table";
            rDt.AcceptChanges();
            // Newtonsoft serializes a DataTable as an array of row objects keyed by column name,
            // so the client receives a bare array and no status wrapper.
            this.json = JsonConvert.SerializeObject(rDt);
        }
        catch (Exception ex) { this.json = "{ \"status\": \"failed\", \"data\": \"" + ex.Message + "\" }"; }
        Response.Clear();
        Response.ContentType = "application/json";
        Response.Write(this.json);
        Response.End();
    }

    /// <summary>
    /// Runs the procedure's "reset" action for the code, passing "0" as both period and copy, with
    /// the year taken from the JSON body.
    /// </summary>
    void ResetALL()
    {
        try
        {
            string requestStr = string.Empty;
            using (StreamReader reader = new StreamReader(Request.InputStream)) { requestStr = reader.ReadToEnd(); }
            var json_obj = JsonConvert.DeserializeObject<JObject>(requestStr);
            this.year = Convert.ToInt16(json_obj.Property("year").Value.ToString());

            var DataBaseConStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, this.year);

            dataConnSQL dc = new dataConnSQL(GSTExtLib.DB.ID, this.year);
            dc.ExecNonQry("usp_Gst_GSTR2A_Reconciliation_Summary", "@action~@codeno~@period~@copy~@ReportId", "reset", codeNo, "0", "0", ReportId);
            this.json = "{ \"status\": \"success\" }";
        }
        catch (Exception ex)
        { this.json = "{ \"status\": \"failed\", \"data\": \"" + ex.Message + "\" }"; }

        this.writeToEnd(this.json);
    }

    /// <summary>
    /// Expects a body like {"year":2024,"type":"...","list":[{"unique_id":15},{"unique_id":22}]}
    /// and sends all ids to the matchup procedure in one call as a comma list.
    /// </summary>
    void delink_or_unmap()
    {
        try
        {
            string requestStr = string.Empty;
            using (StreamReader reader = new StreamReader(Request.InputStream)) { requestStr = reader.ReadToEnd(); }
            var json_obj = JsonConvert.DeserializeObject<JObject>(requestStr);

            this.year = Convert.ToInt16(json_obj.Property("year").Value.ToString());
            var type = json_obj.Property("type").Value.ToString();
            var json_arr = (JArray)json_obj.Property("list").Value;
            string unique_id = "0";

            // The list starts at "0", so it is never empty, even for an empty array; ids 15 and 22
            // produce "0,15,22". Every element must be an object with unique_id, or the cast or
            // Property lookup throws and the request fails.
            foreach (var i1 in json_arr)
                unique_id += "," + ((JObject)i1).Property("unique_id").Value.ToString();

            var DataBaseConStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, this.year);

            dataConnSQL dc = new dataConnSQL(GSTExtLib.DB.ID, this.year);
            dc.ExecNonQry("usp_Gst_GSTR2A_Reconciliation_Matchup", "@action~@codeno~@uniqueList~@type~@ReportId", this._action, codeNo, unique_id, type, ReportId);

            this.json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            this.json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        this.writeToEnd(this.json);
    }

    /// <summary>
    /// Takes the same body shape as delink_or_unmap, but always sends the fixed action
    /// "user_match3" to the matchup procedure.
    /// </summary>
    void UpdateUserMatch3()
    {
        try
        {
            string requestStr = string.Empty;
            using (StreamReader reader = new StreamReader(Request.InputStream)) { requestStr = reader.ReadToEnd(); }
            var json_obj = JsonConvert.DeserializeObject<JObject>(requestStr);

            this.year = Convert.ToInt16(json_obj.Property("year").Value.ToString());
            var type = json_obj.Property("type").Value.ToString();
            var json_arr = (JArray)json_obj.Property("list").Value;
            string unique_id = "0";

            foreach (var i1 in json_arr)
                unique_id += "," + ((JObject)i1).Property("unique_id").Value.ToString();

            var DataBaseConStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, this.year);
            
            dataConnSQL dc = new dataConnSQL(GSTExtLib.DB.ID, this.year);
            dc.ExecNonQry("usp_Gst_GSTR2A_Reconciliation_Matchup", "@action~@codeno~@uniqueList~@type~@ReportId", "user_match3", codeNo, unique_id, type, ReportId);

            this.json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            this.json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        this.writeToEnd(this.json);
    }
    void UpdateUserMatch2()
    {
        try
        {
            string requestStr = string.Empty;
            using (StreamReader reader = new StreamReader(Request.InputStream)) { requestStr = reader.ReadToEnd(); }
            var json_obj = JsonConvert.DeserializeObject<JObject>(requestStr);

            this.year = Convert.ToInt16(json_obj.Property("year").Value.ToString());
            var type = json_obj.Property("type").Value.ToString();
            var json_arr = (JArray)json_obj.Property("list").Value;
            string unique_id = "0";

            foreach (var i1 in json_arr)
                unique_id += "," + ((JObject)i1).Property("unique_id").Value.ToString();

            var DataBaseConStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, this.year);

            dataConnSQL dc = new dataConnSQL(GSTExtLib.DB.ID, this.year);
            dc.ExecNonQry("usp_Gst_GSTR2A_Reconciliation_Matchup", "@action~@codeno~@uniqueList~@type~@ReportId", _action, codeNo, unique_id, type, ReportId);

            this.json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            this.json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        this.writeToEnd(this.json);
    }
    
    /// <summary>
    /// Links a single GSTN record to a single software record. The body must carry gstnUniqueId,
    /// gstnPeriod, softUniqueId and softPeriod, and each is parsed as Int64. A missing or
    /// non-numeric value throws inside the try and yields the failed JSON.
    /// </summary>
    void UpdateUserMatch()
    {
        try
        {
            string requestStr = String.Empty;
            using (StreamReader reader = new StreamReader(Request.InputStream)) { requestStr = reader.ReadToEnd(); }
            var json_obj = JsonConvert.DeserializeObject<JObject>(requestStr);

            this.year = Convert.ToInt16(json_obj.Property("year").Value.ToString());
            long gstnId = Convert.ToInt64(json_obj.Property("gstnUniqueId").Value.ToString());
            long gstnPeriod = Convert.ToInt64(json_obj.Property("gstnPeriod").Value.ToString());
            long softId = Convert.ToInt64(json_obj.Property("softUniqueId").Value.ToString());
            long softPeriod = Convert.ToInt64(json_obj.Property("softPeriod").Value.ToString());

            dataConnSQL dc = new dataConnSQL(GSTExtLib.DB.ID, this.year);
            dc.ExecNonQry("usp_Gst_GSTR2A_Reconciliation_Matchup", "@action~@codeno~@gstnUniqueId~@gstnPeriod~@softUniqueId~@softPeriod~@ReportId", "user_match", codeNo, gstnId, gstnPeriod, softId, softPeriod, ReportId);

            this.json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            this.json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        this.writeToEnd(this.json);
    }

    /// <summary>
    /// Runs the "name_list" action for the year and period in the form values; the procedure
    /// returns nothing the client uses, so only a status is sent back.
    /// </summary>
    void UpdateNameList()
    {
        try
        {
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);

            DataSet dts = new DataSet();

            new dataConnSQL(GSTExtLib.DB.ID, this.year).ExecNonQry("usp_Gst_GSTR2A_Reconciliation_Summary", "@action~@codeno~@period~@copy~@ReportId", "name_list", codeNo, period, "0", ReportId);

            this.json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            this.json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        this.writeToEnd(this.json);
    }

    /// <summary>
    /// Replaces every party-level remark for this code, period and type. The body is a JSON array
    /// of {ctin, cname, rowof, mrk}. It deletes the existing rows and inserts one row per item in a
    /// single transaction, so an empty array clears all remarks for that key.
    /// </summary>
    void UpdateRemarkPartyWise()
    {
        string requestStr = null;
        using (Stream stream = Request.InputStream)
        {
            StreamReader reader = new StreamReader(stream);
            requestStr = reader.ReadToEnd();
        }

        // A completely empty body counts as success and leaves the database untouched; an empty
        // array "[]" does not take this path and still runs the delete.
        if (string.IsNullOrEmpty(requestStr))
            { this.writeToEnd("{ \"status\": \"success\" }"); return; }

        // One builder is reused for every item and cleared after each command is created, so each
        // command holds exactly one INSERT.
        StringBuilder sb = new StringBuilder();
        List<SqlCommand> commands = new List<SqlCommand>();

        // These are parsed outside any try block, so a missing or bad year or period ends the
        // request with an unhandled exception, not the failed JSON.
        year = int.Parse(nvc["year"]);
        period = int.Parse(nvc["period"]);

        string type = nvc["type"];

        JArray arr = JsonConvert.DeserializeObject<JArray>(requestStr);

        foreach (JToken item in arr)
        {
            // Every item must have all four keys; a missing key gives null, and ToString on it
            // throws outside the try.
            string ctin = ((JObject)item)["ctin"].ToString();
            string cname = ((JObject)item)["cname"].ToString();
            string rowof = ((JObject)item)["rowof"].ToString();
            string mrk = ((JObject)item)["mrk"].ToString();
            
            // Both tables take the same columns; pos is always written as NULL, and source records
            // the item's rowof.
            if(ReportId=="2B")
            {
                sb.Append("INSERT INTO [dbo].[tbl_gst_GSTR2B_Reconciliation_Remark](");
                sb.Append(" [codeno], [source], [type], [period], [ctin], [cname], [pos], [remark])");
                sb.Append("VALUES(");
                sb.Append(" @codeno, @source, @type, @period, @ctin, @cname, NULL, @remark )");
            }
            else
            {
                sb.Append("INSERT INTO [dbo].[tbl_gst_GSTR2A_Reconciliation_Remark](");
                sb.Append(" [codeno], [source], [type], [period], [ctin], [cname], [pos], [remark])");
                sb.Append("VALUES(");
                sb.Append(" @codeno, @source, @type, @period, @ctin, @cname, NULL, @remark )");
            }

            sb.Append(Environment.NewLine);

            // Commands are created without a connection. The connection, the transaction and the
            // shared @codeno, @period and @type parameters are attached only inside the
            // transaction below.
            SqlCommand insertCmd = new SqlCommand(sb.ToString());
            insertCmd.CommandType = CommandType.Text;
            insertCmd.Parameters.Add(new SqlParameter("@source", rowof));
            insertCmd.Parameters.Add(new SqlParameter("@ctin", ctin));
            insertCmd.Parameters.Add(new SqlParameter("@cname", cname));
            insertCmd.Parameters.Add(new SqlParameter("@remark", mrk));
            commands.Add(insertCmd);
            sb.Clear();
        }

        string json_str = string.Empty;

        try
        {
            var DataBaseConStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, this.year);
            using (SqlConnection connection = new SqlConnection(DataBaseConStr))
            {
                connection.Open();
                // The delete and all inserts commit together or not at all, so a failed insert
                // never leaves a period with its remarks half replaced.
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // The delete must target the same table the inserts use, so for "2B" the
                        // default 2A command is replaced before its parameters are added.
                        SqlCommand cmd = new SqlCommand("DELETE FROM [dbo].[tbl_gst_GSTR2A_Reconciliation_Remark] WHERE [codeno] = @codeno AND [period] = @period AND [type] = @type;", connection, transaction);
                        if (ReportId == "2B") cmd = new SqlCommand("DELETE FROM [dbo].[tbl_gst_GSTR2B_Reconciliation_Remark] WHERE [codeno] = @codeno AND [period] = @period AND [type] = @type;", connection, transaction);
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                        cmd.Parameters.Add(new SqlParameter("@period", period));
                        cmd.Parameters.Add(new SqlParameter("@type", type));
                        cmd.ExecuteNonQuery();

                        foreach (SqlCommand insertCmd in commands)
                        {
                            insertCmd.Connection = connection;
                            insertCmd.Transaction = transaction;
                            insertCmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                            insertCmd.Parameters.Add(new SqlParameter("@period", period));
                            insertCmd.Parameters.Add(new SqlParameter("@type", type));
                            insertCmd.ExecuteNonQuery();
                        }

                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // After rolling back, the exception is rethrown so the outer catch turns
                        // it into the failed status JSON.
                        transaction.Rollback();
                        throw ex;
                    }
                    finally { connection.Close(); }
                }
            }

            json_str = "{ \"status\": \"success\" }";
        }
        catch (Exception ex)
        {
            json_str = "{ \"status\": \"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        this.writeToEnd(json_str);
    }

    /// <summary>
    /// Writes row-level remarks. For each item in the JSON array it builds one batch with two
    /// UPDATEs: one on the source table chosen by rowof, type and ReportId, and one on the tempdb
    /// reconciliation table. All batches then run in one transaction on the year database.
    /// </summary>
    void UpdateRemarkRecordWise()
    {
        string requestStr = null;
        using (Stream stream = Request.InputStream)
        {
            StreamReader reader = new StreamReader(stream);
            requestStr = reader.ReadToEnd();
        }

        if (string.IsNullOrEmpty(requestStr))
            { this.writeToEnd("{ \"status\": \"success\" }"); return; }

        StringBuilder sb = new StringBuilder();
        List<SqlCommand> commands = new List<SqlCommand>();

        year = int.Parse(nvc["year"]);
        string type = nvc["type"];

        JArray arr = JsonConvert.DeserializeObject<JArray>(requestStr);

        // An empty array returns success without opening the office database or the year database.
        if (arr.Count == 0)
            { this.writeToEnd("{ \"status\": \"success\" }"); return; }

        // Loads a Year to DataBaseNm map from the office database, so a source UPDATE can be
        // prefixed with the database that holds the item's own year.
        DataTable dbDt = new DataTable();
        DataView dv = null;
        var DataBaseConStr = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.OfficeDB, 0);
        using (SqlDataAdapter dbAdp = new SqlDataAdapter(
            "Select [Year], [DataBaseNm] From dbo.tbl_co_AppDatabases Where SoftId=16"
            , DataBaseConStr)) dbAdp.Fill(dbDt);
        dv = dbDt.DefaultView;
        
        foreach (JToken item in arr)
        {
            // TryParse leaves 0 on failure, so any item with a missing or non-numeric identity_id,
            // unique_id or period is skipped silently.
            int uid = 0, prd = 0, sno = 0;
            int.TryParse(((JObject)item)[ "identity_id"].ToString(), out sno);
            int.TryParse(((JObject)item)[ "unique_id"].ToString(), out uid);
            int.TryParse(((JObject)item)[ "period"].ToString(), out prd);

            if (uid == 0 || prd == 0 || sno==0) continue;

            string mrk = ((JObject)item)[ "mrk"].ToString();
            string rowof = ((JObject)item)[ "rowof"].ToString();
            string speriod = ((JObject)item)["speriod"].ToString();

            // A blank or whitespace-only remark is sent as DBNull, which sets the remark columns
            // to NULL instead of an empty string.
            object remark = string.IsNullOrEmpty(mrk.Trim()) ? (object)DBNull.Value : mrk;

            string m = null, dbNm = string.Empty;
            int year2 = 0;
            // speriod is read as "Month,YY". For "Feb,24", year2 is 2000+24=2024, then minus 1
            // because Feb is one of Jan–Mar, giving 2023. "Apr,24" stays 2024. With no matching
            // Year row, or an empty speriod, dbNm stays empty and the UPDATE hits the current year
            // database.
            if (!string.IsNullOrEmpty(speriod))
            {
                m = speriod.Split(',')[0];
                year2 = 2000 + int.Parse(speriod.Split(',')[1]);
                if (m == "Jan" || m == "Feb" || m == "Mar") year2 -= 1;

                dv.RowFilter = "[Year] = " + year2;
                if (dv.Count > 0) dbNm = dv[0].Row["DataBaseNm"] + ".";
            }

            // For GSTN rows, the 2B tables are keyed by sno and the 2A json tables by autoid
            // restricted to supp_type 'in'. Each unbraced else binds to the nearest unmatched if,
            // so changes in this block must keep that pairing.
            if(rowof == "gstn")
            {
                if (type == "invoice")
                    if (ReportId == "2B")
                        sb.Append("UPDATE " + dbNm + "[dbo].[tbl_gst_gstr2B_b2b] SET [gstr2b_recon_smry_rmk] = @remark " +
                            "WHERE codeno = @codeno AND period = " + prd + " AND sno = " + uid + ";");

                    else
                        sb.Append("UPDATE " + dbNm + "[dbo].[tbl_gst_invoiceb2b_json] SET [gstr2a_recon_smry_rmk] = @remark " +
                            "WHERE codeno = @codeno AND period = " + prd + " AND autoid = " + uid + " AND supp_type = 'in';");

                else if (type == "note")
                    if (ReportId == "2B")
                        sb.Append("UPDATE " + dbNm + "[dbo].[tbl_gst_gstr2B_cdnr] SET [gstr2b_recon_smry_rmk] = @remark " +
                            "WHERE codeno = @codeno AND period = " + prd + " AND sno = " + uid + ";");
                    else
                        sb.Append("UPDATE " + dbNm + "[dbo].[tbl_gst_cdnr_json] SET [gstr2a_recon_smry_rmk] = @remark " +
                            "WHERE codeno = @codeno AND period = " + prd + " AND autoid = " + uid + " AND supp_type = 'in';");
            }
            else if(rowof == "soft")
            {
                // Software invoices live in month tables named by the zero-padded period, so prd 4
                // updates tbl_gst_invoice_04 by invid. Notes share one table keyed by period and
                // noteid. Any other rowof or type adds no source UPDATE, only the tempdb one.
                if (type == "invoice")
                    if (ReportId == "2B")
                        sb.Append("UPDATE " + dbNm + "[dbo].[tbl_gst_invoice_" + prd.ToString().PadLeft(2, '0') + "] SET [gstr2b_recon_smry_rmk] = @remark " +
                            "WHERE codeno = @codeno AND invid = " + uid + " AND supply_type = 'in';");
                    else
                        sb.Append("UPDATE " + dbNm + "[dbo].[tbl_gst_invoice_" + prd.ToString().PadLeft(2, '0') + "] SET [gstr2a_recon_smry_rmk] = @remark " +
                            "WHERE codeno = @codeno AND invid = " + uid + " AND supply_type = 'in';");
                else if (type == "note")
                    if (ReportId == "2B")
                        sb.Append("UPDATE " + dbNm + "[dbo].[tbl_gst_InvoiceDCNote] SET [gstr2b_recon_smry_rmk] = @remark " +
                            "WHERE codeno = @codeno AND period = " + prd + " AND noteid = " + uid + " AND supply_type = 'in';");
                    else
                        sb.Append("UPDATE " + dbNm + "[dbo].[tbl_gst_InvoiceDCNote] SET [gstr2a_recon_smry_rmk] = @remark " +
                            "WHERE codeno = @codeno AND period = " + prd + " AND noteid = " + uid + " AND supply_type = 'in';");
            }

            sb.Append(Environment.NewLine);

            // Updates the working reconciliation row that matches unique_id, identity_id, source
            // and type, so the shown remark agrees with the stored one.
            sb.Append("UPDATE [tempdb].[dbo].[tbl_Gst_GSTR2A_Recon] SET [remark] = @remark WHERE " +
                "codeno = @codeno AND [unique_id] = " + uid + " And [identity_id] =  " + sno+" AND [source] = @source AND [type] = @type;");

            sb.Append(Environment.NewLine);

            // @remark, @source and @type are bound now, while @codeno is added when the command
            // runs, because it is the same for every item.
            SqlCommand rowCmd = new SqlCommand(sb.ToString());
            rowCmd.CommandType = CommandType.Text;
            rowCmd.Parameters.Add(new SqlParameter("@remark", remark));
            rowCmd.Parameters.Add(new SqlParameter("@source", rowof));
            rowCmd.Parameters.Add(new SqlParameter("@type", type ?? string.Empty));
            commands.Add(rowCmd);
            sb.Clear();
        }

        string json_str = string.Empty;

        try
        {
            // The batch runs on the year database from the form, while a dbNm prefix can still
            // send an item's source UPDATE to another year's database.
            var DataBaseConStr2 = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, this.year);
            using (SqlConnection connection = new SqlConnection(DataBaseConStr2))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // Each command receives the open connection, the transaction and @codeno
                        // just before it executes.
                        foreach (SqlCommand cmd in commands)
                        {
                            cmd.Connection = connection;
                            cmd.Transaction = transaction;
                            cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                            cmd.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Rolls back all batches already run, then rethrows so the outer catch
                        // reports failure.
                        transaction.Rollback();
                        throw ex;
                    }
                    finally { connection.Close(); }
                }
            }

            json_str = "{ \"status\": \"success\" }";
        }
        catch (Exception ex)
        {
            json_str = "{ \"status\": \"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        this.writeToEnd(json_str);
    }

    /// <summary>
    /// Logs the access, runs the summary procedure with the "period" action and reads the code's
    /// GSTR2A_cfsn flag. It returns {status, cfsn, data} where data holds the tables GSTR2A, APIHit
    /// and GSTR2AA.
    /// </summary>
    void Reconciliation_Summary()
    {
        try
        {
            EvraNia.UserPermission.AddCodeAccessLog(8, 16, codeNo);

            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            bool csfn = false;

            DataSet dsResult = new DataSet();

            #region GSTR2A
            // The query is plain text, so single quotes in codeNo are doubled to keep the literal
            // intact.
            string qry = "select isnull(GSTR2A_cfsn,'N') from syn_cd_tbl_gst_pinfo Where codeno='" + (codeNo ?? string.Empty).Replace("'", "''") + "'";

            var DataBaseConStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, this.year);
            
            // If either bound is missing, zero or non-numeric, both fall back to period. For
            // example, pFrom=4 with no pTo gives a range of period to period.
            int intPeriodFrom = 0, intPeriodTo = 0;
            int.TryParse(nvc["pFrom"], out intPeriodFrom);
            int.TryParse(nvc["pTo"], out intPeriodTo);

            if (intPeriodFrom == 0 || intPeriodTo == 0) 
                intPeriodFrom = intPeriodTo = period;

            string vG2BQtrDisp=nvc["vG2BQtrDisp"];
            // Names are tilde-separated and must match cBoxes by position and count, because
            // dataConnSQL pairs them up in order.
            string sBoxes = "@action~@codeno~@period~@filter~@copy~@ReportId~@InterPeriodOption~@periodFrom~@periodTo~@ImpgSezOnly";
            object[] cBoxes = new object[] { "period", codeNo, period, nvc["filter"], nvc["copy"], ReportId, nvc["InterPeriodOption"],intPeriodFrom,intPeriodTo,nvc["impg_sez"] };
            // For "2B" with a tempPeriod, @tempPeriod is inserted after @InterPeriodOption. When
            // Refer is "R01", @Refer is also appended at the end.
            if (ReportId == "2B" && !string.IsNullOrEmpty(nvc["tempPeriod"]))
            {
                string Refer = nvc["Refer"];
                if(Refer == "R01")
                {
                    sBoxes = "@action~@codeno~@period~@filter~@copy~@ReportId~@InterPeriodOption~@tempPeriod~@periodFrom~@periodTo~@ImpgSezOnly~@Refer";
                    cBoxes = new object[] { "period", codeNo, period, nvc["filter"], nvc["copy"], ReportId, nvc["InterPeriodOption"], nvc["tempPeriod"], intPeriodFrom, intPeriodTo, nvc["impg_sez"], nvc["Refer"] };
                }
                else{
                    sBoxes = "@action~@codeno~@period~@filter~@copy~@ReportId~@InterPeriodOption~@tempPeriod~@periodFrom~@periodTo~@ImpgSezOnly";
                    cBoxes = new object[] { "period", codeNo, period, nvc["filter"], nvc["copy"], ReportId, nvc["InterPeriodOption"], nvc["tempPeriod"], intPeriodFrom, intPeriodTo, nvc["impg_sez"] };
                }
            }

            dcn = new dataConnSQL(GSTExtLib.DB.ID, this.year);
            dsResult = dcn.FillDataset("usp_Gst_GSTR2A_Reconciliation_Summary", sBoxes, cBoxes);
            
            // Builds readable EXEC text such as "@action='period', @codeno='...'" from the same
            // two arrays.
            string lastquery = String.Empty;
            int passno = 0;
            foreach (string i1 in sBoxes.Split('~'))
            {
                lastquery += (string.IsNullOrEmpty(lastquery) ? "" : ", ") + i1 + "='" + cBoxes[passno] + "'";
                passno++;
            }
            lastquery = "EXEC usp_Gst_GSTR2A_Reconciliation_Summary " + lastquery;

            // dataConnSQL reports failures through LastError rather than by throwing, so each call
            // is followed by a check that turns a non-empty error into an exception.
            if (!string.IsNullOrEmpty(dcn.LastError)) throw new Exception(dcn.LastError);

            object paycs = dcn.ExecSclrQryText(qry);

            if (!string.IsNullOrEmpty(dcn.LastError)) throw new Exception(dcn.LastError);

            // Only the exact string "Y" sets the flag; NULL is already mapped to 'N' by the query,
            // and any other value leaves it false.
            if (paycs != null && (String)paycs == "Y") csfn = true;

            dsResult.DataSetName = "Resultset";
            // The procedure must return at least three tables, or this throws and the client
            // receives the failed JSON. These names become the keys of the data object.
            dsResult.Tables[0].TableName = "GSTR2A";
            dsResult.Tables[1].TableName = "APIHit";
            dsResult.Tables[2].TableName = "GSTR2AA";

            // Produces compact output that keeps null columns as explicit nulls, so every row
            // carries the same keys.
            JsonSerializerSettings jset = new JsonSerializerSettings();
            jset.Formatting = Newtonsoft.Json.Formatting.None;
            jset.NullValueHandling = NullValueHandling.Include;

            json = JsonConvert.SerializeObject(dsResult, jset);

            json = "{ \"status\":\"success\", \"cfsn\":\""+ (csfn ? "Y" : "N")+"\", \"data\": " + json + " }";
            #endregion
        }
        catch (Exception ex)
        {
            this.json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        this.writeToEnd(this.json);
    }

    /// <summary>
    /// Returns one page of record-level results, with every filter passed as a named parameter. A
    /// page of 0 or a non-numeric page becomes 1, and a missing page also stays 1.
    /// </summary>
    void Reconciliation_SummaryRecordWise()
    {
        try
        {
            int page = 1;
            if(!string.IsNullOrEmpty(nvc["page"]))
            {
                int.TryParse(nvc["page"], out page);
                if (page == 0) page = 1;
            }
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            DataSet dsResult = new DataSet();

            #region GSTR2A
            var DataBaseConStr =new  EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, this.year);

            using (SqlConnection connection = new SqlConnection(DataBaseConStr))
            {
                connection.Open();
                SqlCommand cmdResult = new SqlCommand("usp_Gst_GSTR2A_Reconciliation_Summary_Recordwise", connection);
                cmdResult.CommandType = CommandType.StoredProcedure;
                // Allows the procedure up to 300 seconds before SqlClient times out.
                cmdResult.CommandTimeout = 300;

                int intPeriodFrom = 0, intPeriodTo = 0;
                int.TryParse(nvc["pFrom"], out intPeriodFrom);
                int.TryParse(nvc["pTo"], out intPeriodTo);

                if (intPeriodFrom == 0 || intPeriodTo == 0)
                    intPeriodFrom = intPeriodTo = period;

                cmdResult.Parameters.Add(new SqlParameter("@action", "period"));
                cmdResult.Parameters.Add(new SqlParameter("@codeno", codeNo));
                cmdResult.Parameters.Add(new SqlParameter("@period", period));
                cmdResult.Parameters.Add(new SqlParameter("@type", nvc["type"]));
                cmdResult.Parameters.Add(new SqlParameter("@nature", nvc["nature"]));
                cmdResult.Parameters.Add(new SqlParameter("@ctin", nvc["ctin"]));
                cmdResult.Parameters.Add(new SqlParameter("@cname", nvc["cname"]));
                cmdResult.Parameters.Add(new SqlParameter("@pos", nvc["pos"]));
                cmdResult.Parameters.Add(new SqlParameter("@filter", nvc["filter"]));
                cmdResult.Parameters.Add(new SqlParameter("@page", page));
                cmdResult.Parameters.Add(new SqlParameter("@ReportId", ReportId));
                cmdResult.Parameters.Add(new SqlParameter("@InterPeriodOption", nvc["InterPeriodOption"]));
                cmdResult.Parameters.Add(new SqlParameter("@periodFrom", intPeriodFrom));
                cmdResult.Parameters.Add(new SqlParameter("@periodTo", intPeriodTo));

                // Every parameter whose name starts with "searchbox_" is passed through under its
                // own name, so new search boxes need no code change here.
                foreach (string key in nvc.Keys)
                    if (key.StartsWith("searchbox_"))
                        cmdResult.Parameters.Add(new SqlParameter(key, nvc[key]));

                // dataConnSQLGST fills dsResult with all the result sets from the prepared
                // command.
                new dataConnSQLGST().Fill(cmdResult, dsResult);
                connection.Close();
            }
            
            dsResult.DataSetName = "Resultset";
            dsResult.Tables[0].TableName = "GSTR2A";
            dsResult.Tables[1].TableName = "Summary";
            // The first two tables must exist. Paging is named only when a sixth table comes back,
            // and tables 2 to 4 keep the names Fill gave them.
            if (dsResult.Tables.Count > 5) dsResult.Tables[5].TableName = "Paging";

            JsonSerializerSettings jset = new JsonSerializerSettings();
            jset.Formatting = Newtonsoft.Json.Formatting.None;
            jset.NullValueHandling = NullValueHandling.Include;

            json = JsonConvert.SerializeObject(dsResult, jset);

            json = "{ \"status\":\"success\", \"data\": " + json + " }";
            #endregion
        }
        catch (Exception ex)
        {
            this.json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        this.writeToEnd(this.json);
    }

    /// <summary>
    /// Returns the party-wise summary for the period, type, nature and filter. It applies the same
    /// pFrom and pTo fallback as the other summaries and names tables 0 and 1 GSTR2A and Summary.
    /// </summary>
    void Reconciliation_SummaryPartyWise()
    {
        try
        {
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            string type = nvc["type"];
            string nature = nvc["nature"];
            string filter = nvc["filter"];

            DataSet dsResult = new DataSet();
            int intPeriodFrom = 0, intPeriodTo = 0;
            int.TryParse(nvc["pFrom"], out intPeriodFrom);
            int.TryParse(nvc["pTo"], out intPeriodTo);

            if (intPeriodFrom == 0 || intPeriodTo == 0)
                intPeriodFrom = intPeriodTo = period;

            #region GSTR2A
            // Names and values must keep the same count and order, since dataConnSQL pairs them by
            // position.
            string sBoxes = "@action~@codeno~@period~@type~@nature~@filter~@ReportId~@InterPeriodOption~@periodFrom~@periodTo~@ImpgSezOnly";
            object[] cBoxes = new object[] { "period", codeNo, period, type, nature, filter, ReportId, nvc["InterPeriodOption"], intPeriodFrom, intPeriodTo, nvc["impg_sez"] };

            dataConnSQL dcn = new dataConnSQL(GSTExtLib.DB.ID, this.year);
            dsResult = dcn.FillDataset("usp_Gst_GSTR2A_Reconciliation_Summary_Partywise", sBoxes, cBoxes);
            
            string lastquery = String.Empty;
            int passno = 0;
            foreach (string i1 in sBoxes.Split('~'))
            {
                lastquery += (string.IsNullOrEmpty(lastquery) ? "" : ", ") + i1 + "='" + cBoxes[passno] + "'";
                passno++;
            }
            // Builds readable EXEC text of the call from the same names and values.
            lastquery = "EXEC usp_Gst_GSTR2A_Reconciliation_Summary_Partywise " + lastquery;

            // Checked after the call because dataConnSQL reports errors through LastError and not
            // by throwing.
            if (!string.IsNullOrEmpty(dcn.LastError)) throw new Exception(dcn.LastError);

            dsResult.DataSetName = "Resultset";
            dsResult.Tables[0].TableName = "GSTR2A";
            dsResult.Tables[1].TableName = "Summary";
            
            JsonSerializerSettings jset = new JsonSerializerSettings();
            jset.Formatting = Newtonsoft.Json.Formatting.None;
            jset.NullValueHandling = NullValueHandling.Include;

            json = JsonConvert.SerializeObject(dsResult, jset);

            json = "{ \"status\":\"success\", \"data\": " + json + " }";
            #endregion
        }
        catch (Exception ex)
        {
            this.json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        this.writeToEnd(this.json);
    }

    /// <summary>
    /// Runs the "missing_month" action with period and copy both set to "0", and returns its single
    /// table under the key Missing.
    /// </summary>
    void GetMissingMonths()
    {
        try
        {
            year = int.Parse(nvc["year"]);

            DataSet dsResult = new DataSet();

            #region GSTR2A
            var DataBaseConStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, this.year);
            dataConnSQL dcn = new dataConnSQL(GSTExtLib.DB.ID, this.year);
            dsResult = dcn.FillDataset("usp_Gst_GSTR2A_Reconciliation_Summary", "@action~@codeno~@period~@copy~@ReportId", "missing_month", codeNo, "0", "0", ReportId);

            if (!string.IsNullOrEmpty(dcn.LastError)) throw new Exception(dcn.LastError);

            dsResult.DataSetName = "Resultset";
            dsResult.Tables[0].TableName = "Missing";
            
            JsonSerializerSettings jset = new JsonSerializerSettings();
            jset.Formatting = Newtonsoft.Json.Formatting.None;
            jset.NullValueHandling = NullValueHandling.Include;

            json = JsonConvert.SerializeObject(dsResult, jset);

            json = "{ \"status\":\"success\", \"data\": " + json + " }";
            #endregion
        }
        catch (Exception ex)
        {
            this.json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        this.writeToEnd(this.json);
    }

    /// <summary>
    /// Discards any buffered output, writes only the given content, and ends the request;
    /// Response.End stops execution, so no code after a call to this method runs.
    /// </summary>
    void writeToEnd(string content) { Response.Clear(); Response.Write(content); Response.End(); }
}
