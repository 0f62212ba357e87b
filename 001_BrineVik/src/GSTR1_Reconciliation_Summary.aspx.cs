/*
 * Serves an ASP.NET page as a JSON endpoint for reconciling outward ('out') GST supplies.
 * Page_Load copies the request parameters into nvc, works out the company code (codeNo) from
 * either the API parameters or the session, and then dispatches on the "action" parameter to one
 * handler. Each handler reads a year, and sometimes a period, from nvc or from a JSON request
 * body. It opens the database for that year through Function.GetDatabaseString or dataConnSQL,
 * runs a stored procedure or parameterised SQL, and writes a status object through writeToEnd. The
 * fields year, period, json and codeNo are filled for the single request that the page instance
 * serves.
 */
using System;
using System.Data;
using System.IO;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Collections.Specialized;
using EvraNia.Function;
using EvraNia.CommFunctions;
using GSTExtLib;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

public partial class BrineVik_GSTR1_GSTR1_Reconciliation_Summary : System.Web.UI.Page
{
    /// <summary>
    /// Response text built by most handlers; the two remark handlers declare a local json that
    /// hides this field.
    /// </summary>
    private string json = string.Empty;
    private string codeNo = string.Empty;
    /// <summary>
    /// Mutable copy of Request.Params, so that the API path can add values read from the body;
    /// handlers read year, period, type, filter and similar query values from it.
    /// </summary>
    private NameValueCollection nvc;

    private string _action = string.Empty;

    private int year;
    private int period;

    private string supply_Type = string.Empty;
    private string inv_Type = string.Empty;

    /// <summary>
    /// Handles the request in three steps: it validates the action, resolves the company code, then
    /// hands off to exactly one handler; because writeToEnd ends the response, each branch finishes
    /// the request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Allows caching only at the server, so clients and proxies are told not to store these
        // JSON responses.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        nvc = new NameValueCollection(Request.Params);
        _action = nvc["action"];
        // writeToEnd calls Response.End, which stops the request here, so an empty action never
        // reaches the code lookup or the switch.
        if (string.IsNullOrEmpty(_action))
            writeToEnd("Invalid use of url !");
        // An "api-version" parameter marks an API caller; ReadParamsFromStream receives the body
        // stream and nvc by reference, and codeno is then read from nvc, not from the session.
        if (!string.IsNullOrEmpty(nvc["api-version"]))
        {
            GstComFun.ReadParamsFromStream(Request.InputStream, ref nvc);
            codeNo = nvc["codeno"];
        }
        else
        {
            // Browser callers need a session holding GstCodeNo; if it is absent, ToString throws
            // before any handler runs.
            codeNo = Session["GstCodeNo"].ToString();
        }

        // Actions are matched by exact, case-sensitive strings; an unknown action gets the bare
        // text "->" in place of JSON.
        switch (_action)
        {
            case "getmissingmonths": GetMissingMonths(); break;
            case "recon_summary": Reconciliation_Summary(); break;
            case "recon_summary_partywise": Reconciliation_SummaryPartyWise(); break;
            case "recon_summary_recordwise": Reconciliation_SummaryRecordWise(); break;
            case "update_remark_recordwise": UpdateRemarkRecordWise(); break;
            case "update_remark_partywise": UpdateRemarkPartyWise(); break;
            case "update_nameList": UpdateNameList(); break;
            case "user_match": UpdateUserMatch(); break;
            case "user_match2": UpdateUserMatch2(); break;
            case "user_match3": UpdateUserMatch3(); break;
            case "delink": delink(); break;
            case "reset": ResetALL(); break;
            case "correctOnGSTN": UpdateCorrectOnGSTN(); break;
            case "correctOnBooks": UpdateCorrectOnBooks(); break;
            case "rollbackAction": RollbackAction(); break;
            case "checkIsAnnual": checkIsAnnual(); break;
            default: writeToEnd("->"); break;
        }
    }

    /// <summary>
    /// Reports whether annual outward data exists by counting period-13 outward rows in
    /// tbl_gst_ListOfInvoice and outward rows in tbl_gst_invoiceb2b_json, then returning the larger
    /// count; for example, counts of 4 and 9 return "rows": "9". The year comes from the query, not
    /// the body, and the count is sent as a JSON string.
    /// </summary>
    private void checkIsAnnual()
    {
        int rows = 0;
        DataSet DSQry = new DataSet();
        string connstr2 = new Function().GetDatabaseString(DB.ID, Convert.ToInt32(nvc["year"]));
        using (SqlConnection cn = new SqlConnection(connstr2))
        {
            cn.Open();
            // Two SELECTs in one batch make the adapter fill two tables, which are read below as
            // Tables[0] and Tables[1]; both share the one @codeno parameter.
            SqlCommand cmd = new SqlCommand("select count(*) as countInvoice from tbl_gst_ListOfInvoice where codeno=@codeno and period=13 and supply_type='out';"+"select count(*) as countjson from tbl_gst_invoiceb2b_json where codeno=@codeno and supp_type='out';", cn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            da.Fill(DSQry);
            rows=Convert.ToInt32(DSQry.Tables[0].Rows[0][0]);
            // Keeps the maximum of the two counts, so a non-zero result means at least one source
            // has rows.
            if(Convert.ToInt32(DSQry.Tables[1].Rows[0][0]) > rows)
                rows= Convert.ToInt32(DSQry.Tables[1].Rows[0][0]);
            cn.Close();
        }
        json = "{ \"status\": \"success\", \"rows\": \"" + rows + "\" }";
        writeToEnd(json);
    }
    /// <summary>
    /// Clears the reconciliation state for the company by calling the summary procedure with action
    /// "reset" and period and copy both "0". Only "year" is read from the JSON body; a missing
    /// property makes req.Property return null and lands in the catch.
    /// </summary>
    private void ResetALL()
    {
        try
        {
            string requestBody = string.Empty;
            using (StreamReader ssr = new StreamReader(Request.InputStream))
            {
                requestBody = ssr.ReadToEnd();
            }
            JObject req = JsonConvert.DeserializeObject<JObject>(requestBody);
            // Convert.ToInt16 limits year to the Int16 range; a non-numeric value throws and is
            // reported as failed.
            year = Convert.ToInt16((req.Property("year").Value).ToString());

            string connString = new Function().GetDatabaseString(DB.ID, year);
            dataConnSQL db = new dataConnSQL(DB.ID, year);

            db.ExecNonQry("usp_Gst_GSTR2A_Reconciliation_Summary",
                         "@action~@codeno~@period~@copy",
                         "reset", codeNo, "0", "0");

            json = "{ \"status\": \"success\" }";
        }
        catch (Exception ex)
        {
            // This handler returns the raw exception message, not the SimplifyExceptionMessage
            // form that the other handlers use.
            json = "{ \"status\": \"failed\", \"data\": \"" + ex.Message + "\" }";
        }
        writeToEnd(json);
    }
    /// <summary>
    /// Removes the links for the selected rows by sending their ids to the matchup procedure with
    /// action "delink". The body must hold "year" and a "list" array of objects, each carrying
    /// "unique_id".
    /// </summary>
    private void delink()
    {
        try
        {
            string requestBody = string.Empty;
            using (StreamReader ssr = new StreamReader(Request.InputStream))
            {
                requestBody = ssr.ReadToEnd();
            }
            JObject req = JsonConvert.DeserializeObject<JObject>(requestBody);
            year = Convert.ToInt16((req.Property("year").Value).ToString());

            JArray list = (JArray)req.Property("list").Value;
            // The id list starts with "0", so it is never empty and always comma-joined; for
            // example, ids 15 and 22 give "0,15,22", and an empty list sends just "0".
            string uniqueList = "0";
            foreach (JObject row in list)
            {
                // The JSON value's text is appended as it is, so the procedure receives whatever
                // the client put in unique_id.
                uniqueList = uniqueList + "," + (row.Property("unique_id").Value).ToString();
            }

            string connString = new Function().GetDatabaseString(DB.ID, year);
            dataConnSQL db = new dataConnSQL(DB.ID, year);

            db.ExecNonQry("usp_Gst_GSTR2A_Reconciliation_Matchup",
                         "@action~@codeno~@uniqueList",
                         "delink", codeNo, uniqueList);


            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Same body shape and id-list building as delink, but runs the matchup procedure's
    /// "user_match3" action over the selected ids.
    /// </summary>
    private void UpdateUserMatch3()
    {
        try
        {
            string requestBody = string.Empty;
            using (StreamReader ssr = new StreamReader(Request.InputStream))
            {
                requestBody = ssr.ReadToEnd();
            }
            JObject req = JsonConvert.DeserializeObject<JObject>(requestBody);
            year = Convert.ToInt16((req.Property("year").Value).ToString());

            JArray list = (JArray)req.Property("list").Value;
            string uniqueList = "0";
            // Each list entry must be a JSON object; the cast in the foreach throws for any other
            // token, and that error is reported as failed.
            foreach (JObject row in list)
            {
                uniqueList = uniqueList + "," + (row.Property("unique_id").Value).ToString();
            }

            string connString = new Function().GetDatabaseString(DB.ID, year);
            dataConnSQL db = new dataConnSQL(DB.ID, year);

            db.ExecNonQry("usp_Gst_GSTR2A_Reconciliation_Matchup",
                         "@action~@codeno~@uniqueList",
                         "user_match3", codeNo, uniqueList);


            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }
    private void UpdateUserMatch2()
    {
        try
        {
            string requestBody = string.Empty;
            using (StreamReader ssr = new StreamReader(Request.InputStream))
            {
                requestBody = ssr.ReadToEnd();
            }
            JObject req = JsonConvert.DeserializeObject<JObject>(requestBody);
            year = Convert.ToInt16((req.Property("year").Value).ToString());
            string type = (req.Property("type").Value).ToString();

            JArray list = (JArray)req.Property("list").Value;
            string uniqueList = "0";
            foreach (JObject row in list)
            {
                // Builds the same "0,"-prefixed id list, for example "0,7" for one row with
                // unique_id 7.
                uniqueList = uniqueList + "," + (row.Property("unique_id").Value).ToString();
            }

            string connString = new Function().GetDatabaseString(DB.ID, year);
            dataConnSQL db = new dataConnSQL(DB.ID, year);

            db.ExecNonQry("usp_Gst_GSTR2A_Reconciliation_Matchup",
                         "@action~@codeno~@uniqueList~@type",
                         "user_match2", codeNo, uniqueList, type);


            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Marks the selected records as correct on the GSTN side through the action-taken procedure
    /// with "runCorrectOnGSTN". Year and the id list come from the JSON body, while filter and type
    /// come from the query string through nvc, so both sources must be supplied.
    /// </summary>
    private void UpdateCorrectOnGSTN()
    {
        try
        {
            string requestBody = string.Empty;
            using (StreamReader ssr = new StreamReader(Request.InputStream))
            {
                requestBody = ssr.ReadToEnd();
            }
            JObject req = JsonConvert.DeserializeObject<JObject>(requestBody);
            year = Convert.ToInt16((req.Property("year").Value).ToString());

            JArray list = (JArray)req.Property("list").Value;
            string uniqueList = "0";
            foreach (JObject row in list)
            {
                uniqueList = uniqueList + "," + (row.Property("unique_id").Value).ToString();
            }

            string connString = new Function().GetDatabaseString(DB.ID, year);
            dataConnSQL db = new dataConnSQL(DB.ID, year);

            db.ExecNonQry("usp_Gst_GSTR1_ActionTaken",
                         "@action~@codeno~@filter~@uniqueList~@type",
                         "runCorrectOnGSTN", codeNo, nvc["filter"], uniqueList, nvc["type"]);


            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }
    /// <summary>
    /// Mirror of UpdateCorrectOnGSTN for the books side, running "runCorrectOnBooks" with the same
    /// mix of body values (year, list) and query values (filter, type).
    /// </summary>
    private void UpdateCorrectOnBooks()
    {
        try
        {
            string requestBody = string.Empty;
            using (StreamReader ssr = new StreamReader(Request.InputStream))
            {
                requestBody = ssr.ReadToEnd();
            }
            JObject req = JsonConvert.DeserializeObject<JObject>(requestBody);
            year = Convert.ToInt16((req.Property("year").Value).ToString());

            JArray list = (JArray)req.Property("list").Value;
            string uniqueList = "0";
            foreach (JObject row in list)
            {
                uniqueList = uniqueList + "," + (row.Property("unique_id").Value).ToString();
            }

            string connString = new Function().GetDatabaseString(DB.ID, year);
            dataConnSQL db = new dataConnSQL(DB.ID, year);

            db.ExecNonQry("usp_Gst_GSTR1_ActionTaken",
                         "@action~@codeno~@filter~@uniqueList~@type",
                         "runCorrectOnBooks", codeNo, nvc["filter"], uniqueList, nvc["type"]);


            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Undoes an earlier action through the action-taken procedure with "rollbackAction". It
    /// differs from the other list handlers in two ways: ids are read from "unique_idNew", and
    /// there is no try/catch, so a bad body or a procedure error propagates out of the page without
    /// a failed-status JSON.
    /// </summary>
    private void RollbackAction()
    {
        string requestBody = string.Empty;
        using (StreamReader ssr = new StreamReader(Request.InputStream))
        {
            requestBody = ssr.ReadToEnd();
        }
        JObject req = JsonConvert.DeserializeObject<JObject>(requestBody);
        year = Convert.ToInt16((req.Property("year").Value).ToString());

        JArray list = (JArray)req.Property("list").Value;
        string uniqueList = "0";
        foreach (JObject row in list)
        {
            // Entries that lack unique_idNew make Property return null and throw here.
            uniqueList = uniqueList + "," + (row.Property("unique_idNew").Value).ToString();
        }

        string connString = new Function().GetDatabaseString(DB.ID, year);
        dataConnSQL db = new dataConnSQL(DB.ID, year);

        db.ExecNonQry("usp_Gst_GSTR1_ActionTaken",
                     "@action~@codeno~@uniqueList~@type",
                     "rollbackAction", codeNo, uniqueList, nvc["type"]);


        json = "{ \"status\":\"success\" }";
        writeToEnd(json);
    }
    /// <summary>
    /// Links one GSTN record to one books record by passing both ids and both periods to the
    /// matchup procedure's "user_match" action. Every field must be numeric: ids are parsed as
    /// Int64 and periods as Int32, and a parse failure is reported as failed.
    /// </summary>
    private void UpdateUserMatch()
    {
        try
        {
            string requestBody = string.Empty;
            using (StreamReader ssr = new StreamReader(Request.InputStream))
            {
                requestBody = ssr.ReadToEnd();
            }
            JObject req = JsonConvert.DeserializeObject<JObject>(requestBody);
            year = Convert.ToInt16((req.Property("year").Value).ToString());
            long gstnUniqueId = Convert.ToInt64((req.Property("gstnUniqueId").Value).ToString());
            long softUniqueId = Convert.ToInt64((req.Property("softUniqueId").Value).ToString());
            int gstnPeriod = Convert.ToInt32((req.Property("gstnPeriod").Value).ToString());
            int softPeriod = Convert.ToInt32((req.Property("softPeriod").Value).ToString());

            string connString = new Function().GetDatabaseString(DB.ID, year);
            dataConnSQL db = new dataConnSQL(DB.ID, year);

            db.ExecNonQry("usp_Gst_GSTR2A_Reconciliation_Matchup",
                         "@action~@codeno~@gstnUniqueId~@softUniqueId~@gstnPeriod~@softPeriod",
                         "user_match", codeNo, gstnUniqueId, softUniqueId, gstnPeriod, softPeriod);


            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }
    
    /// <summary>
    /// Rebuilds the party name list for a period through the summary procedure's "name_list" action
    /// for outward supplies, with copy "0". Year and period come from the query string, and
    /// int.Parse rejects missing or non-numeric values inside the try.
    /// </summary>
    private void UpdateNameList()
    {
        try
        {
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);

            DataSet dsReconSMRY = new DataSet();

            string connString = new Function().GetDatabaseString(DB.ID, year);
            dataConnSQL db = new dataConnSQL(DB.ID, year);

            db.ExecNonQry("usp_Gst_GSTR2A_Reconciliation_Summary",
                         "@action~@codeno~@period~@supp_type~@copy",
                         "name_list", codeNo, period, "out", "0");

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Replaces all party-level remarks for one company, period and type with the rows in the body.
    /// An empty body or an empty JSON array returns success without touching the database.
    /// Otherwise, within one transaction, the existing remarks matching codeno, period and type are
    /// deleted and one row is inserted per item, so omitted parties lose their remark.
    /// </summary>
    private void UpdateRemarkPartyWise()
    {
        string requestBody = null;
        using (StreamReader reader = new StreamReader(Request.InputStream))
            requestBody = reader.ReadToEnd();

        if (string.IsNullOrEmpty(requestBody))
        {
            writeToEnd("{ \"status\": \"success\" }");
            return;
        }

        StringBuilder sb = new StringBuilder();

        // These parses sit outside the try, so a missing or non-numeric year or period throws out
        // of the page instead of producing a failed status.
        year = int.Parse(nvc["year"]);
        period = int.Parse(nvc["period"]);
        String type = nvc["type"];

        JArray req = JsonConvert.DeserializeObject<JArray>(requestBody);
        if (req.Count == 0)
        {
            writeToEnd("{ \"status\": \"success\" }");
            return;
        }

        // Tuple order is (rowof, ctin, cname, mrk), which the insert maps to source, ctin, cname
        // and remark.
        List<Tuple<string, string, string, string>> remarks = new List<Tuple<string, string, string, string>>();
        foreach (JToken item in req)
        {
            // Every item needs all four keys; a missing key yields a null token, and ToString
            // throws before any database work starts.
            string ctin = item["ctin"].ToString();
            string cname = item["cname"].ToString();
            string rowof = item["rowof"].ToString();
            string mrk = item["mrk"].ToString();

            remarks.Add(Tuple.Create(rowof, ctin, cname, mrk));
        }

        // The insert text is built once and reused for every item; pos is always stored as NULL.
        sb.Append("INSERT INTO [dbo].[tbl_gst_GSTR2A_Reconciliation_Remark](");
        sb.Append(" [codeno], [source], [type], [period], [ctin], [cname],");
        sb.Append(" [pos], [remark]");
        sb.Append(" )");

        sb.Append("VALUES( @codeno, @source, @type, @period, @ctin, @cname,");
        sb.Append(" NULL, @remark");
        sb.Append(" )");

        string json = string.Empty;
        
        try
        {
            string connstr2 = new Function().GetDatabaseString(DB.ID, year);
            using (SqlConnection cn = new SqlConnection(connstr2))
            {
                cn.Open();
                // The delete and all inserts share one transaction, so a failure on any item
                // leaves the earlier remarks in place.
                using (SqlTransaction tran = cn.BeginTransaction())
                {
                    try
                    {
                        SqlCommand cmdDelete = new SqlCommand("DELETE FROM [dbo].[tbl_gst_GSTR2A_Reconciliation_Remark] WHERE [codeno] = @codeno AND [period] = @period AND [type] = @type;", cn, tran);
                        cmdDelete.CommandType = CommandType.Text;
                        cmdDelete.Parameters.Add(new SqlParameter("@codeno", codeNo));
                        cmdDelete.Parameters.Add(new SqlParameter("@period", period));
                        // A null type is sent as DBNull, so the SQL comparison [type] = NULL
                        // matches no rows in the delete.
                        cmdDelete.Parameters.Add(new SqlParameter("@type", (object)type ?? DBNull.Value));
                        cmdDelete.ExecuteNonQuery();

                        foreach (Tuple<string, string, string, string> remark in remarks)
                        {
                            SqlCommand cmdInsert = new SqlCommand(sb.ToString(), cn, tran);
                            cmdInsert.CommandType = CommandType.Text;
                            cmdInsert.Parameters.Add(new SqlParameter("@codeno", codeNo));
                            cmdInsert.Parameters.Add(new SqlParameter("@period", period));
                            cmdInsert.Parameters.Add(new SqlParameter("@type", type));
                            cmdInsert.Parameters.Add(new SqlParameter("@source", remark.Item1));
                            cmdInsert.Parameters.Add(new SqlParameter("@ctin", remark.Item2));
                            cmdInsert.Parameters.Add(new SqlParameter("@cname", remark.Item3));
                            cmdInsert.Parameters.Add(new SqlParameter("@remark", remark.Item4));
                            cmdInsert.ExecuteNonQuery();
                        }
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        tran.Rollback();
                        // Rethrows to the outer catch, which turns the error into the
                        // failed-status response after the rollback.
                        throw ex;
                    }
                    finally
                    {
                        cn.Close();
                    }
                }
            }
            
            json = "{ \"status\": \"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\": \"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }
    
    /// <summary>
    /// Saves per-record remarks on source rows and mirrors them into the tempdb recon table, all in
    /// one transaction. The query gives year and type ("invoice" or "note"); the body is an array
    /// of items with unique_id, period, rowof ("gstn" or "soft") and mrk. An empty body or array
    /// returns success without any database work.
    /// </summary>
    private void UpdateRemarkRecordWise()
    {
        string requestBody = null;
        using (StreamReader reader = new StreamReader(Request.InputStream))
            requestBody = reader.ReadToEnd();

        if (string.IsNullOrEmpty(requestBody))
        {
            writeToEnd("{ \"status\": \"success\" }");
            return;
        }

        StringBuilder sb = new StringBuilder();

        year = int.Parse(nvc["year"]);
        String type = nvc["type"]; //invoice or note

        JArray req = JsonConvert.DeserializeObject<JArray>(requestBody);
        if (req.Count == 0)
        {
            writeToEnd("{ \"status\": \"success\" }");
            return;
        }

        List<Tuple<string, object, string>> statements = new List<Tuple<string, object, string>>();
        foreach (JToken item in req)
        {
            int unique_id = 0; // unique_id
            int rowperiod = 0; // period
            // TryParse leaves 0 on failure, and the check below skips any item whose id or period
            // is 0 or unparsable, so such rows are dropped silently.
            int.TryParse(item["unique_id"].ToString(), out unique_id);
            int.TryParse(item["period"].ToString(), out rowperiod);

            if (unique_id != 0 && rowperiod != 0)
            {
                string rowof = item["rowof"].ToString();
                string mrk = item["mrk"].ToString();
                // A blank or whitespace-only remark is stored as NULL, which clears the remark.
                object mrkValue = string.IsNullOrEmpty(mrk.Trim()) ? (object)DBNull.Value : mrk;

                // The one builder is reused per item, so it must be cleared before each item's
                // batch is assembled.
                sb.Clear();
                // "gstn" rows are keyed by autoid and period in the downloaded JSON tables, with
                // invoices in tbl_gst_invoiceb2b_json and notes in tbl_gst_cdnr_json.
                if (rowof == "gstn")
                {
                    if (type == "invoice")
                        sb.Append("UPDATE [dbo].[tbl_gst_invoiceb2b_json] SET [gstr2a_recon_smry_rmk] = @mrk WHERE codeno = @codeno AND period = " + rowperiod + " AND autoid = " + unique_id + " AND supp_type = 'out';");
                    else if (type == "note")
                        sb.Append("UPDATE [dbo].[tbl_gst_cdnr_json] SET [gstr2a_recon_smry_rmk] = @mrk WHERE codeno = @codeno AND period = " + rowperiod + " AND autoid = " + unique_id + " AND supp_type = 'out';");
                }
                else if (rowof == "soft")
                {
                    // Books invoices live in one table per period, named with a two-digit suffix:
                    // period 4 targets tbl_gst_invoice_04 and period 12 targets
                    // tbl_gst_invoice_12. Books notes sit in one table keyed by period and noteid.
                    if (type == "invoice")
                        sb.Append("UPDATE [dbo].[tbl_gst_invoice_" + rowperiod.ToString().PadLeft(2, '0') + "] SET [gstr2a_recon_smry_rmk] = @mrk WHERE codeno = @codeno AND invid = " + unique_id + " AND supply_type = 'out';");
                    else if (type == "note")
                        sb.Append("UPDATE [dbo].[tbl_gst_InvoiceDCNote] SET [gstr2a_recon_smry_rmk] = @mrk WHERE codeno = @codeno AND period = " + rowperiod + " AND noteid = " + unique_id + " AND supply_type = 'out';");
                }
                // The tempdb update is appended for every kept item; when rowof or type matches
                // none of the cases above, it is the only statement in that item's batch.
                sb.Append(Environment.NewLine);
                sb.Append("UPDATE [tempdb].[dbo].[tbl_Gst_GSTR2A_Recon] SET [remark] = @mrk WHERE codeno = @codeno AND [unique_id] = " + unique_id + " AND [source] = @rowof AND [type] = @type;");
                sb.Append(Environment.NewLine);

                // Each tuple holds the batch text, the remark value (string or DBNull) and the
                // source used for @rowof.
                statements.Add(Tuple.Create(sb.ToString(), mrkValue, rowof));
            }
        }


        string json = string.Empty;

        try
        {
            string connstr2 = new Function().GetDatabaseString(DB.ID, year);
            using (SqlConnection cn = new SqlConnection(connstr2))
            {
                cn.Open();
                using (SqlTransaction tran = cn.BeginTransaction())
                {
                    try
                    {
                        // Each item's batch runs as one command inside the shared transaction, so
                        // any failure rolls back every remark in the request.
                        foreach (Tuple<string, object, string> statement in statements)
                        {
                            SqlCommand cmdInsert = new SqlCommand(statement.Item1, cn, tran);
                            cmdInsert.CommandType = CommandType.Text;
                            cmdInsert.Parameters.Add(new SqlParameter("@codeno", codeNo));
                            cmdInsert.Parameters.Add(new SqlParameter("@mrk", statement.Item2));
                            cmdInsert.Parameters.Add(new SqlParameter("@rowof", statement.Item3));
                            // A null type becomes an empty string here, so the tempdb update
                            // matches no rows in that case.
                            cmdInsert.Parameters.Add(new SqlParameter("@type", type ?? string.Empty));
                            cmdInsert.ExecuteNonQuery();
                        }
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        tran.Rollback();
                        throw ex;
                    }
                    finally
                    {
                        cn.Close();
                    }
                }
            }

            json = "{ \"status\": \"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\": \"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }
    
    /// <summary>
    /// Returns the period summary from the summary procedure's "period" action for outward
    /// supplies. The firstTime value is parsed as int only to reject non-numeric input; the raw
    /// query strings for firstTime and copy are what the procedure receives.
    /// </summary>
    private void Reconciliation_Summary()
    {        
        try
        {
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            int firstTime = int.Parse(nvc["firstTime"]);
            
            DataSet dsReconSMRY = new DataSet();
            
            string connString = new Function().GetDatabaseString(DB.ID, year);
            dataConnSQL db = new dataConnSQL(DB.ID, year);

            dsReconSMRY = db.FillDataset("usp_Gst_GSTR2A_Reconciliation_Summary",
                        "@action~@codeno~@period~@firstTime~@copy~@supp_type",
                        "period",codeNo, period, nvc["firstTime"], nvc["copy"], "out");
            
            // Newtonsoft serialises a DataSet as an object with one property per table name; the
            // tables here keep whatever names the fill gave them.
            dsReconSMRY.DataSetName = "Resultset";

            JsonSerializerSettings jsonSerializerSetting = new JsonSerializerSettings();
            jsonSerializerSetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonSerializerSetting.NullValueHandling = NullValueHandling.Include;

            json = JsonConvert.SerializeObject(dsReconSMRY, jsonSerializerSetting);
            // The serialised DataSet is spliced in as raw JSON under "data", next to "status".
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Returns record-level reconciliation rows for one party or filter through the record-wise
    /// procedure. Type, ctin, cname, pos and filter are passed straight from the query string, with
    /// period parsed as int.
    /// </summary>
    private void Reconciliation_SummaryRecordWise()
    {
        try
        {
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);

            DataSet dsReconSMRY = new DataSet();

            string connString = new Function().GetDatabaseString(DB.ID, year);
            dataConnSQL db = new dataConnSQL(DB.ID, year);

            dsReconSMRY = db.FillDataset("usp_Gst_GSTR2A_Reconciliation_Summary_Recordwise",
                        "@action~@codeno~@period~@type~@ctin~@cname~@pos~@filter~@supp_type",
                        "period", codeNo, period, nvc["type"], nvc["ctin"], nvc["cname"], nvc["pos"], nvc["filter"], "out");

            dsReconSMRY.DataSetName = "Resultset";
            // Renaming requires the procedure to return at least two result sets; fewer makes the
            // index throw, which is reported as failed. These names become the "GSTR2A" and
            // "Summary" keys in the JSON.
            dsReconSMRY.Tables[0].TableName = "GSTR2A";
            dsReconSMRY.Tables[1].TableName = "Summary";

            JsonSerializerSettings jsonSerializerSetting = new JsonSerializerSettings();
            jsonSerializerSetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonSerializerSetting.NullValueHandling = NullValueHandling.Include;

            json = JsonConvert.SerializeObject(dsReconSMRY, jsonSerializerSetting);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Party-wise counterpart of the record-wise view, with the same two named tables, filtered by
    /// type and filter from the query string.
    /// </summary>
    private void Reconciliation_SummaryPartyWise()
    {
        try
        {
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);

            DataSet dsReconSMRY = new DataSet();

            string connString = new Function().GetDatabaseString(DB.ID, year);
            dataConnSQL db = new dataConnSQL(DB.ID, year);

            dsReconSMRY = db.FillDataset("usp_Gst_GSTR2A_Reconciliation_Summary_Partywise",
                        "@action~@codeno~@period~@type~@filter~@supp_type",
                        "period", codeNo, period, nvc["type"], nvc["filter"], "out");

            dsReconSMRY.DataSetName = "Resultset";
            dsReconSMRY.Tables[0].TableName = "GSTR2A";
            dsReconSMRY.Tables[1].TableName = "Summary";

            JsonSerializerSettings jsonSerializerSetting = new JsonSerializerSettings();
            jsonSerializerSetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonSerializerSetting.NullValueHandling = NullValueHandling.Include;

            json = JsonConvert.SerializeObject(dsReconSMRY, jsonSerializerSetting);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Lists the months that the summary procedure reports as missing, using its "missing_month"
    /// action with period and copy fixed at "0"; only year is read from the query. The first result
    /// set is exposed as "Missing".
    /// </summary>
    private void GetMissingMonths()
    {
        try
        {
            year = int.Parse(nvc["year"]);

            DataSet dsReconSMRY = new DataSet();

            string connString = new Function().GetDatabaseString(DB.ID, year);
            dataConnSQL db = new dataConnSQL(DB.ID, year);

            dsReconSMRY = db.FillDataset("usp_Gst_GSTR2A_Reconciliation_Summary",
                        "@action~@codeno~@period~@copy",
                        "missing_month", codeNo, "0", "0");

            dsReconSMRY.DataSetName = "Resultset";
            dsReconSMRY.Tables[0].TableName = "Missing";

            JsonSerializerSettings jsonSerializerSetting = new JsonSerializerSettings();
            jsonSerializerSetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonSerializerSetting.NullValueHandling = NullValueHandling.Include;

            json = JsonConvert.SerializeObject(dsReconSMRY, jsonSerializerSetting);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        writeToEnd(json);
    }

    #region Helpers

    /// <summary>
    /// Sends content as the whole response: Clear drops anything already buffered, and End stops
    /// the request, so no code after a call runs. Handlers call it after their try/catch, so the
    /// abort that End raises is not turned into a failed status.
    /// </summary>
    void writeToEnd(string content)
    {
        Response.Clear(); Response.Write(content); Response.End();
    }
    #endregion
}
