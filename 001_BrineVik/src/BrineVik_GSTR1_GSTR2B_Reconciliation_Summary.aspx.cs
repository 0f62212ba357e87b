/*
 * Serves this ASP.NET page as a JSON endpoint for GSTR-2B reconciliation. Page_Load copies the
 * request parameters and takes the company code either from the request body (when api-version is
 * given) or from the session, then sends control to one handler based on the action parameter.
 * Read handlers run stored procedures against the yearly database chosen by year, rename the
 * returned tables and serialize the DataSet inside a status envelope. Write handlers run match,
 * delink, unmap, reset and remark updates, and the remark updates use explicit SQL transactions.
 * Handlers share the per-request nvc, codeNo, year, period and json fields, and every reply except
 * partlyMatchGSTN goes out through writeToEnd, which ends the response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text;
using System.Collections.Generic;
using EvraNia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ExcelLib = Excel;
using COFFICELib = NativeExcel;
using System.IO;
using System.Linq;

public partial class BrineVik_GSTR1_GSTR2B_Reconciliation_Summary : System.Web.UI.Page
{
    /// <summary>
    /// Copy of Request.Params (query string, form, cookies and server variables) made in Page_Load.
    /// For API calls ReadParamsFromStream also merges the body's parameters into it. Handlers that
    /// read year, period, type or filter from the query read them from here.
    /// </summary>
    private System.Collections.Specialized.NameValueCollection nvc;
    /// <summary>
    /// Reply text built by whichever handler runs: a success envelope, a failed envelope or a
    /// serialized result, later passed to writeToEnd.
    /// </summary>
    private string json = string.Empty;
    private string codeNo = string.Empty;
    /// <summary>
    /// Value of the action parameter. delink_or_unmap forwards it unchanged, so the matchup
    /// procedure receives "delink" or "unmap".
    /// </summary>
    private string _action = string.Empty;
    private string supply_Type = string.Empty;
    private string inv_Type = string.Empty;

    /// <summary>
    /// Year used by GetDatabaseString and dataConnSQL to choose the database. Each handler sets it
    /// from the query or the JSON body before opening any connection.
    /// </summary>
    private int year;
    private int period;
    /// <summary>
    /// Connection helper kept in a field by Reconciliation_Summary so its LastError can be checked
    /// after FillDataset. Other handlers use a local of the same type.
    /// </summary>
    private EvraNia.CommFunctions.dataConnSQL dcn;

    /// <summary>
    /// Marks the response cacheable on the server, works out the action and company code, then
    /// dispatches. Each case returns after its handler, and the handlers end the response
    /// themselves.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);
        nvc = new System.Collections.Specialized.NameValueCollection(Request.Params);

        // A missing or empty action ends the request here: writeToEnd calls Response.End, so
        // nothing below runs.
        _action = nvc["action"];
        if (String.IsNullOrEmpty(_action))
            writeToEnd("Invalid use of url !");

        // With api-version present, parameters arrive in the request body; ReadParamsFromStream
        // merges them into nvc by reference and the code is read from there. Without api-version
        // the session must already hold GstCodeNo, otherwise ToString throws before any handler
        // runs.
        if (!string.IsNullOrEmpty(nvc["api-version"]))
        {
            GstComFun.ReadParamsFromStream(Request.InputStream, ref nvc);
            codeNo = nvc["codeno"];
        }
        else
            codeNo = Session["GstCodeNo"].ToString();

        // Action dispatch; an unknown action is answered with the bare text "->" instead of JSON.
        switch (_action)
        {
            case "getmissingmonths": GetMissingMonths(); return;
            case "recon_summary": Reconciliation_Summary(); return;
            case "recon_summary_partywise": Reconciliation_SummaryPartyWise(); return;
            case "recon_summary_recordwise": Reconciliation_SummaryRecordWise(); return;

            case "update_remark_recordwise": UpdateRemarkRecordWise(); return;
            case "update_remark_partywise": UpdateRemarkPartyWise(); return;
            case "update_nameList": UpdateNameList(); return;

            case "user_match": UpdateUserMatch(); return;
            case "user_match2": UpdateUserMatch2(); return;
            case "user_match3": UpdateUserMatch3(); return;

            // Both actions share one handler, which passes _action itself to the matchup
            // procedure.
            case "delink":
            case "unmap": delink_or_unmap(); return;

            case "reset": ResetALL(); return;
            case "partlyMatchGSTN":
                GetPartylyMatchGSTN();
                return;
            case "updatecfsn":
                fnUpdateCFSN();
                return;

            default: writeToEnd("->"); return;
        }
    }

    /// <summary>
    /// Stores the flag that Reconciliation_Summary reads back. Whatever cfsn text arrives is
    /// written to GSTR2B_cfsn, a missing value as an empty string, and only "Y" is later read as
    /// on.
    /// </summary>
    private void fnUpdateCFSN()
    {
        year = Int32.Parse(nvc["year"]);
        string connetionString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
        using (SqlConnection connection = new SqlConnection(connetionString))
        {
            connection.Open();
            // Updates every pinfo row for this company code. The reply is success once
            // ExecuteNonQuery returns, even when no row matched.
            SqlCommand command = new SqlCommand("update syn_cd_tbl_gst_pinfo set GSTR2B_cfsn = @cfsn where codeno = @codeno", connection);
            command.CommandType = CommandType.Text;
            command.Parameters.AddWithValue("@cfsn", nvc["cfsn"] ?? string.Empty);
            command.Parameters.AddWithValue("@codeno", codeNo ?? string.Empty);
            command.ExecuteNonQuery();
            connection.Close();
        }
        writeToEnd("{ \"status\":\"success\" }");
    }

    /// <summary>
    /// Reads the year from a JSON body, runs the partlyMatchGSTN action and returns only the first
    /// result table. On success the reply is the bare table, which Json.NET writes as an array of
    /// row objects, with no status envelope around it.
    /// </summary>
    private void GetPartylyMatchGSTN()
    {
        try
        {
            string returnResponse = string.Empty;
            using (StreamReader reader = new StreamReader(Request.InputStream))
            {
                returnResponse = reader.ReadToEnd();
            }

            JObject formObj = JsonConvert.DeserializeObject<JObject>(returnResponse);

            // The year comes from the JSON body, not from nvc. Appending "" turns the token into
            // text, so a number or a numeric string both parse, while a missing year property
            // throws and becomes a failed reply.
            year = Convert.ToInt16(formObj.Property("year").Value + "");

            DataTable returnedTable = new DataTable("table");

            EvraNia.Function.Function con = new EvraNia.Function.Function();
            string connectionString = string.Empty;
            connectionString = con.GetDatabaseString(GSTExtLib.DB.ID, year);

            EvraNia.CommFunctions.dataConnSQL dcn;
            dcn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
            // Sends the period field and "0" as @copy; Tables[0] requires the procedure to return
            // at least one result set.
            returnedTable = dcn.FillDataset("usp_Gst_GSTR2B_Reconciliation_Summary", "@action~@codeno~@period~@copy", new object[] { "partlyMatchGSTN", codeNo, period, "0" }).Tables[0];
            returnedTable.TableName = "table";
            returnedTable.AcceptChanges();

            json = JsonConvert.SerializeObject(returnedTable);
        }
        catch(Exception ex)
        {
            // Unlike most handlers, the raw exception message goes into the reply without
            // SimplifyExceptionMessage.
            json = "{ \"status\": \"failed\", \"data\": \"" + ex.Message + "\" }";
        }

        // Writes the reply directly rather than through writeToEnd so it can set the
        // application/json content type, which the other handlers do not set.
        Response.Clear();
        Response.ContentType = "application/json";
        Response.Write(json);
        Response.End();
    }

    /// <summary>
    /// Runs the summary procedure's reset action for the company and for the year given in the JSON
    /// body, with period and copy both "0". It reports only success or failure.
    /// </summary>
    private void ResetALL()
    {
        try
        {
            string returnResponse = string.Empty;
            using (StreamReader reader = new StreamReader(Request.InputStream))
            {
                returnResponse = reader.ReadToEnd();
            }

            JObject formObj = JsonConvert.DeserializeObject<JObject>(returnResponse);

            year = Convert.ToInt16(formObj.Property("year").Value + "");

            EvraNia.Function.Function con = new EvraNia.Function.Function();
            string connectionString = string.Empty;
            connectionString = con.GetDatabaseString(GSTExtLib.DB.ID, year);

            EvraNia.CommFunctions.dataConnSQL dcn;
            dcn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
            // Period is sent as the string "0" here, whereas other summary calls pass the integer
            // period field.
            dcn.ExecNonQry("usp_Gst_GSTR2B_Reconciliation_Summary", "@action~@codeno~@period~@copy", new object[] { "reset", codeNo, "0", "0" });

            json = "{ \"status\": \"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\": \"failed\", \"data\": \"" + ex.Message + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Expects a body of {year, type, list:[{unique_id}, ...]}. It joins the ids into a comma list
    /// and passes it, with type and the action name, to the matchup procedure.
    /// </summary>
    private void delink_or_unmap()
    {
        try
        {
            string returnResponse = string.Empty;
            using (StreamReader reader = new StreamReader(Request.InputStream))
            {
                returnResponse = reader.ReadToEnd();
            }

            JObject formObj = JsonConvert.DeserializeObject<JObject>(returnResponse);

            year = Convert.ToInt16(formObj.Property("year").Value + "");
            string type = formObj.Property("type").Value + "";
            JArray array = (JArray)formObj.Property("list").Value;

            // Starting from "0" means the text is never empty and every id follows a comma: ids 15
            // and 22 give "0,15,22", and an empty list gives "0".
            string uniqueList = "0";
            // Each list element must be an object; the text of its unique_id value is appended as
            // is.
            foreach (JObject obj in array) uniqueList += "," + obj.Property("unique_id").Value + "";

            EvraNia.Function.Function con = new EvraNia.Function.Function();
            string connectionString = string.Empty;
            connectionString = con.GetDatabaseString(GSTExtLib.DB.ID, year);

            EvraNia.CommFunctions.dataConnSQL dcn;
            dcn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
            dcn.ExecNonQry("usp_Gst_GSTR2B_Reconciliation_Matchup", "@action~@codeno~@uniqueList~@type", new object[] { _action, codeNo, uniqueList, type });

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Same body shape and id list as delink_or_unmap, but the procedure action is fixed to
    /// user_match3.
    /// </summary>
    private void UpdateUserMatch3()
    {
        try
        {
            string returnResponse = string.Empty;
            using (StreamReader reader = new StreamReader(Request.InputStream))
            {
                returnResponse = reader.ReadToEnd();
            }

            JObject formObj = JsonConvert.DeserializeObject<JObject>(returnResponse);

            year = Convert.ToInt16(formObj.Property("year").Value + "");
            string type = formObj.Property("type").Value + "";
            JArray array = (JArray)formObj.Property("list").Value;

            string uniqueList = "0";
            foreach (JObject obj in array) uniqueList += "," + obj.Property("unique_id").Value + "";

            EvraNia.Function.Function con = new EvraNia.Function.Function();
            string connectionString = string.Empty;
            connectionString = con.GetDatabaseString(GSTExtLib.DB.ID, year);

            EvraNia.CommFunctions.dataConnSQL dcn;
            dcn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
            dcn.ExecNonQry("usp_Gst_GSTR2B_Reconciliation_Matchup", "@action~@codeno~@uniqueList~@type", new object[] { "user_match3", codeNo, uniqueList, type });

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Same as UpdateUserMatch3 except that the procedure action is user_match2.
    /// </summary>
    private void UpdateUserMatch2()
    {
        try
        {
            string returnResponse = string.Empty;
            using (StreamReader reader = new StreamReader(Request.InputStream))
            {
                returnResponse = reader.ReadToEnd();
            }

            JObject formObj = JsonConvert.DeserializeObject<JObject>(returnResponse);

            year = Convert.ToInt16(formObj.Property("year").Value + "");
            string type = formObj.Property("type").Value + "";
            JArray array = (JArray)formObj.Property("list").Value;

            string uniqueList = "0";
            foreach (JObject obj in array) uniqueList += "," + obj.Property("unique_id").Value + "";

            EvraNia.Function.Function con = new EvraNia.Function.Function();
            string connectionString = string.Empty;
            connectionString = con.GetDatabaseString(GSTExtLib.DB.ID, year);

            EvraNia.CommFunctions.dataConnSQL dcn;
            dcn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
            dcn.ExecNonQry("usp_Gst_GSTR2B_Reconciliation_Matchup", "@action~@codeno~@uniqueList~@type", new object[] { "user_match2", codeNo, uniqueList, type });

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Links one gstn record to one soft record. The body supplies each side's unique id and
    /// period, which are parsed as 64-bit integers. A missing or non-numeric value throws inside
    /// the try and is reported as failed.
    /// </summary>
    private void UpdateUserMatch()
    {
        try
        {
            string returnResponse = string.Empty;
            using (StreamReader reader = new StreamReader(Request.InputStream))
            {
                returnResponse = reader.ReadToEnd();
            }

            JObject formObj = JsonConvert.DeserializeObject<JObject>(returnResponse);

            year = Convert.ToInt16(formObj.Property("year").Value + "");
            long gstnUniqueId = Convert.ToInt64(formObj.Property("gstnUniqueId").Value + "");
            long gstnPeriod = Convert.ToInt64(formObj.Property("gstnPeriod").Value + "");
            long softUniqueId = Convert.ToInt64(formObj.Property("softUniqueId").Value + "");
            long softPeriod = Convert.ToInt64(formObj.Property("softPeriod").Value + "");

            EvraNia.CommFunctions.dataConnSQL dcn;
            dcn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
            // This action sends the two id and period pairs instead of the @uniqueList and @type
            // used by the list-based actions.
            dcn.ExecNonQry("usp_Gst_GSTR2B_Reconciliation_Matchup", "@action~@codeno~@gstnUniqueId~@gstnPeriod~@softUniqueId~@softPeriod", new object[] { "user_match", codeNo, gstnUniqueId, gstnPeriod, softUniqueId, softPeriod });

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Unlike the JSON-body handlers, year and period come from nvc; runs the name_list action for
    /// that period.
    /// </summary>
    private void UpdateNameList()
    {
        try
        {
            year = Int32.Parse(nvc["year"]);
            period = Int32.Parse(nvc["period"]);
            DataSet ds = new DataSet();

            EvraNia.CommFunctions.dataConnSQL dcn;
            dcn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
            dcn.ExecNonQry("usp_Gst_GSTR2B_Reconciliation_Summary", "@action~@codeno~@period~@copy", new object[] { "name_list", codeNo, period, "0" });

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Replaces the party-level remarks for one company, period and type with the posted list. The
    /// body is a JSON array of {ctin, cname, rowof, mrk}. An empty body or an empty array is
    /// answered with success and leaves the table untouched.
    /// </summary>
    private void UpdateRemarkPartyWise()
    {
        String jsonString = null;
        using (Stream request = Request.InputStream)
        {
            StreamReader reader = new StreamReader(request);
            jsonString = reader.ReadToEnd();
        }

        if (String.IsNullOrEmpty(jsonString))
        {
            writeToEnd("{ \"status\": \"success\" }");
            return;
        }

        List<string[]> rows = new List<string[]>();

        // year, period and type come from the query or form, not from the body; a non-numeric year
        // or period throws here, before the try below.
        year = Int32.Parse(nvc["year"]);
        period = Int32.Parse(nvc["period"]);
        string type = (string)nvc["type"];

        JArray array = JsonConvert.DeserializeObject<JArray>(jsonString);

        if (array.Count == 0)
        {
            writeToEnd("{ \"status\": \"success\" }");
            return;
        }

        foreach (JToken token in array)
        {
            string ctin = token["ctin"].ToString();
            string cname = token["cname"].ToString();
            string source = token["rowof"].ToString();
            string remark = token["mrk"].ToString();

            // Row order is source, ctin, cname, remark, matching how the insert reads row[0] to
            // row[3].
            rows.Add(new string[] { source, ctin, cname, remark });
        }

        string returnedMessage = String.Empty;
        try
        {
            string connectionString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                // The delete and all inserts share one transaction, so the stored remarks for this
                // key end up either fully replaced or unchanged.
                using (SqlTransaction transaction = conn.BeginTransaction())
                {
                    try
                    {
                        // Clears every existing remark for the company, period and type before
                        // inserting. Remarks left out of the posted list are therefore removed,
                        // and a ctin posted twice produces two rows.
                        SqlCommand command1 = new SqlCommand("DELETE FROM [dbo].[tbl_gst_GSTR2B_Reconciliation_Remark] WHERE [codeno] = @codeno AND [period] = @period AND [type] = @type;", conn, transaction)
                        {
                            CommandType = CommandType.Text,
                            Parameters = {
                                            new SqlParameter("@codeno", codeNo),
                                            new SqlParameter("@period", period),
                                            new SqlParameter("@type", type)
                                        }
                        };
                        command1.ExecuteNonQuery();

                        foreach (string[] row in rows)
                        {
                            SqlCommand command2 = new SqlCommand("INSERT INTO [dbo].[tbl_gst_GSTR2B_Reconciliation_Remark]( [codeno], [source], [type], [period], [ctin], [cname], [pos], [remark] )VALUES( @codeno, @source, @type, @period, @ctin, @cname, NULL, @remark )", conn, transaction)
                            {
                                CommandType = CommandType.Text,
                                Parameters = {
                                                new SqlParameter("@codeno", codeNo),
                                                new SqlParameter("@period", period),
                                                new SqlParameter("@type", type),
                                                new SqlParameter("@source", row[0]),
                                                new SqlParameter("@ctin", row[1]),
                                                new SqlParameter("@cname", row[2]),
                                                new SqlParameter("@remark", row[3])
                                            }
                            };
                            command2.ExecuteNonQuery();
                        }

                        // Commits only after every insert has succeeded.
                        transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        // Rolls back and rethrows; the outer catch turns the exception into a
                        // failed reply, and finally closes the connection in both cases.
                        transaction.Rollback();
                        throw e;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }

            returnedMessage = "{ \"status\": \"success\" }";
        }
        catch (Exception e) { returnedMessage = "{ \"status\": \"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(e.Message) + "\" }"; }
        writeToEnd(returnedMessage);
    }

    /// <summary>
    /// Writes per-record remarks both to the source tables and to the reconciliation rows in
    /// tempdb, as one batch of UPDATE statements run in a single transaction. The body is a JSON
    /// array of {unique_id, period, mrk, rowof}; year and type (invoice or note) come from nvc.
    /// </summary>
    private void UpdateRemarkRecordWise()
    {
        String jsonString = null;
        using (Stream request = Request.InputStream)
        {
            StreamReader reader = new StreamReader(request);
            jsonString = reader.ReadToEnd();
        }

        if (String.IsNullOrEmpty(jsonString))
        {
            writeToEnd("{ \"status\": \"success\" }");
            return;
        }

        StringBuilder sb = new StringBuilder();
        List<SqlParameter> parameters = new List<SqlParameter>();
        // Numbers the per-row parameters so each statement in the batch has its own names: the
        // first kept entry uses @remark0 and @source0, the next @remark1 and @source1, and so on.
        int rowIndex = 0;

        year = Int32.Parse(nvc["year"]);
        string type = (string)nvc["type"];

        JArray array = JsonConvert.DeserializeObject<JArray>(jsonString);

        if (array.Count == 0)
        {
            writeToEnd("{ \"status\": \"success\" }");
            return;
        }

        foreach (JToken token in array)
        {
            int unique_id = 0, _period = 0;

            // TryParse leaves 0 when the text is not an integer, so such entries, and entries
            // whose id or period is 0, are skipped without error and take no parameter numbers.
            Int32.TryParse(token["unique_id"].ToString(), out unique_id);
            Int32.TryParse(token["period"].ToString(), out _period);

            if (unique_id != 0 && _period != 0)
            {
                string remark = token["mrk"].ToString();
                string source = token["rowof"].ToString();

                string remarkParam = "@remark" + rowIndex;
                string sourceParam = "@source" + rowIndex;
                parameters.Add(new SqlParameter(remarkParam, remark));
                parameters.Add(new SqlParameter(sourceParam, source));
                rowIndex++;

                // A blank or whitespace-only remark is written as SQL NULL, which clears the
                // column. Its parameter is still added to the command but no statement refers to
                // it.
                remark = string.IsNullOrEmpty(remark.Trim()) ? "NULL" : remarkParam;

                // rowof selects the target: gstn updates tbl_gst_invoiceb2b_json or
                // tbl_gst_cdnr_json by autoid and period, and soft updates the monthly invoice
                // table by invid or tbl_gst_InvoiceDCNote by noteid. Any other source, or a type
                // other than invoice or note, adds only the tempdb update below.
                if (source == "gstn")
                {
                    if (type == "invoice")
                        sb.Append("UPDATE [dbo].[tbl_gst_invoiceb2b_json] SET [gstr2B_recon_smry_rmk] = " + remark + " WHERE codeno = @codeno AND period = " + _period + " AND autoid = " + unique_id + " AND supp_type = 'in';");
                    else if (type == "note")
                        sb.Append("UPDATE [dbo].[tbl_gst_cdnr_json] SET [gstr2B_recon_smry_rmk] = " + remark + " WHERE codeno = @codeno AND period = " + _period + " AND autoid = " + unique_id + " AND supp_type = 'in';");
                }
                else if (source == "soft")
                {
                    // Soft invoices live in one table per period, named from the period padded to
                    // two digits: period 4 gives tbl_gst_invoice_04 and period 12 gives
                    // tbl_gst_invoice_12.
                    if (type == "invoice")
                        sb.Append("UPDATE [dbo].[tbl_gst_invoice_" + _period.ToString().PadLeft(2, '0') + "] SET [gstr2B_recon_smry_rmk] = " + remark + " WHERE codeno = @codeno AND invid = " + unique_id + " AND supply_type = 'in';");
                    else if (type == "note")
                        sb.Append("UPDATE [dbo].[tbl_gst_InvoiceDCNote] SET [gstr2B_recon_smry_rmk] = " + remark + " WHERE codeno = @codeno AND period = " + _period + " AND noteid = " + unique_id + " AND supply_type = 'in';");
                }

                sb.Append(Environment.NewLine);

                // Copies the same remark into the tempdb reconciliation row, keyed by company,
                // unique id, the entry's source parameter and the request type.
                sb.Append("UPDATE [tempdb].[dbo].[tbl_Gst_GSTR2B_Recon] SET [remark] = " + remark + " WHERE codeno = @codeno AND [unique_id] = " + unique_id + " AND [source] = " + sourceParam + " AND [type] = @type;");
                sb.Append(Environment.NewLine);
            }
        }

        string returnedMessage = String.Empty;
        try
        {
            string connectionString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                using (SqlTransaction transaction = conn.BeginTransaction())
                {
                    try
                    {
                        // Runs the whole batch as one command. @codeno and @type are shared by
                        // every statement, and the numbered remark and source parameters come from
                        // the list built above.
                        SqlCommand command2 = new SqlCommand(sb.ToString(), conn, transaction)
                        {
                            CommandType = CommandType.Text,
                            Parameters = {
                                            new SqlParameter("@codeno", codeNo),
                                            new SqlParameter("@type", type ?? string.Empty)
                                        }
                        };
                        command2.Parameters.AddRange(parameters.ToArray());
                        command2.ExecuteNonQuery();

                        transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        // Rolls back and rethrows so none of the batched updates stay applied; the
                        // outer catch builds the failed reply.
                        transaction.Rollback();
                        throw e;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }

            returnedMessage = "{ \"status\": \"success\" }";
        }
        catch (Exception e) { returnedMessage = "{ \"status\": \"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(e.Message) + "\" }"; }
        writeToEnd(returnedMessage);
    }

    /// <summary>
    /// Returns the period summary together with the company's cfsn flag, after logging access
    /// through AddCodeAccessLog. The summary procedure must return at least three result sets,
    /// renamed GSTR2B, APIHit and GSTR2BA so they become the keys of the data object. Fewer sets
    /// throw, and the catch reports that as failed.
    /// </summary>
    private void Reconciliation_Summary()
    {
        try
        {
            EvraNia.UserPermission.AddCodeAccessLog(8, 16, codeNo);
            year = Int32.Parse(nvc["year"]);
            period = Int32.Parse(nvc["period"]);
            bool cfsn = false;
            DataSet dt = new DataSet();

            // isnull maps a NULL flag to 'N'. A company with no pinfo row gets a null scalar, and
            // both cases leave cfsn off.
            string cfsnqry = "select isnull(GSTR2B_cfsn,'N') from syn_cd_tbl_gst_pinfo Where codeno=@codeno";

            EvraNia.Function.Function con = new EvraNia.Function.Function();
            string connectionString = string.Empty;
            connectionString = con.GetDatabaseString(GSTExtLib.DB.ID, year);

            dcn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
            // filter and copy are passed straight from the query or form, so absent values reach
            // the procedure as null.
            dt = dcn.FillDataset("usp_Gst_GSTR2B_Reconciliation_Summary", "@action~@codeno~@period~@filter~@copy", new object[] { "period", codeNo, period, nvc["filter"], nvc["copy"] });

            // Errors from FillDataset are read through LastError and rethrown, so the catch
            // reports them in the usual failed envelope.
            if (!string.IsNullOrEmpty(dcn.LastError)) throw (new Exception(dcn.LastError));

            object cfsnstatus;
            using (SqlConnection cfsnConnection = new SqlConnection(connectionString))
            {
                cfsnConnection.Open();
                SqlCommand cfsnCommand = new SqlCommand(cfsnqry, cfsnConnection);
                cfsnCommand.CommandType = CommandType.Text;
                cfsnCommand.Parameters.AddWithValue("@codeno", codeNo ?? string.Empty);
                cfsnstatus = cfsnCommand.ExecuteScalar();
            }
            if (cfsnstatus != null)
            {
                // Only the exact text "Y" turns the flag on; "y" or any other value leaves it off.
                if ((string)cfsnstatus == "Y")
                    cfsn = true;
            }

            dt.DataSetName = "Resultset";
            dt.Tables[0].TableName = "GSTR2B";
            dt.Tables[1].TableName = "APIHit";
            dt.Tables[2].TableName = "GSTR2BA";

            // Compact output with nulls kept, so each row object lists every column, including
            // empty ones.
            JsonSerializerSettings js = new JsonSerializerSettings();
            js.Formatting = Newtonsoft.Json.Formatting.None;
            js.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(dt, js);
            // Reply shape: status, cfsn as "y" or "n", and data holding the tables keyed by their
            // new names.
            json = "{ \"status\":\"success\", \"cfsn\":\"" + (cfsn ? "y" : "n") + "\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Runs the record-wise procedure with its own SqlCommand so it can set a 300-second timeout
    /// and pass any searchbox_ parameters. The first two result sets are renamed GSTR2B and
    /// Summary, and the sixth, when present, Paging.
    /// </summary>
    private void Reconciliation_SummaryRecordWise()
    {
        try
        {
            // Page defaults to 1. A non-numeric value or 0 also becomes 1, because TryParse yields
            // 0 on failure, while a negative number is passed through unchanged.
            int page = 1;

            if (!String.IsNullOrEmpty(nvc["page"]))
            {
                Int32.TryParse(nvc["page"], out page);
                if (page == 0) page = 1;
            }

            year = Int32.Parse(nvc["year"]);
            period = Int32.Parse(nvc["period"]);
            DataSet ds = new DataSet();

            string ConnectionString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            SqlCommand comm;
            using (SqlConnection mycon = new SqlConnection(ConnectionString))
            {
                mycon.Open();
                comm = new SqlCommand("usp_Gst_GSTR2B_Reconciliation_Summary_Recordwise", mycon);
                comm.CommandType = CommandType.StoredProcedure;
                comm.CommandTimeout = 300;

                comm.Parameters.Add(new SqlParameter("@action", "period"));
                comm.Parameters.Add(new SqlParameter("@codeno", codeNo));
                comm.Parameters.Add(new SqlParameter("@period", period));
                comm.Parameters.Add(new SqlParameter("@type", nvc["type"]));
                comm.Parameters.Add(new SqlParameter("@nature", nvc["nature"]));
                comm.Parameters.Add(new SqlParameter("@ctin", nvc["ctin"]));
                comm.Parameters.Add(new SqlParameter("@cname", nvc["cname"]));
                comm.Parameters.Add(new SqlParameter("@pos", nvc["pos"]));
                comm.Parameters.Add(new SqlParameter("@filter", nvc["filter"]));
                comm.Parameters.Add(new SqlParameter("@page", page));

                // Each request key that starts with searchbox_ becomes an extra parameter with the
                // same name, for example searchbox_ctin. A name the procedure does not declare
                // makes the call fail, which is reported as failed.
                foreach (var key in nvc.Keys)
                    if (key.ToString().StartsWith("searchbox_"))
                        comm.Parameters.Add(new SqlParameter(key.ToString(), nvc[key.ToString()]));

                dataConnSQLGST dcnGst;
                dcnGst = new dataConnSQLGST();
                dcnGst.Fill(comm, ds);

                mycon.Close();
            }

            ds.DataSetName = "Resultset";
            ds.Tables[0].TableName = "GSTR2B";
            ds.Tables[1].TableName = "Summary";
            // Paging is named only when more than five sets come back; tables 2 to 4 keep the
            // names they were filled with.
            if (ds.Tables.Count > 5) ds.Tables[5].TableName = "Paging";

            JsonSerializerSettings js = new JsonSerializerSettings();
            js.Formatting = Newtonsoft.Json.Formatting.None;
            js.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(ds, js);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Party-wise summary: passes period, type, nature and filter from nvc to the party-wise
    /// procedure. It returns the first two result sets as GSTR2B and Summary, so the procedure must
    /// return at least two.
    /// </summary>
    private void Reconciliation_SummaryPartyWise()
    {
        try
        {
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            string type = (string)nvc["type"];
            string nature = (string)nvc["nature"];
            string filter = (string)nvc["filter"];

            DataSet ds = new DataSet();

            EvraNia.CommFunctions.dataConnSQL dcn;
            dcn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
            ds = dcn.FillDataset("usp_Gst_GSTR2B_Reconciliation_Summary_Partywise", "@action~@codeno~@period~@type~@nature~@filter", new object[] { "period", codeNo, period, type, nature, filter });

            // As in Reconciliation_Summary, a non-empty LastError is rethrown so the failure shows
            // up in the reply.
            if (!string.IsNullOrEmpty(dcn.LastError)) throw (new Exception(dcn.LastError));

            ds.DataSetName = "Resultset";
            ds.Tables[0].TableName = "GSTR2B";
            ds.Tables[1].TableName = "Summary";

            JsonSerializerSettings js = new JsonSerializerSettings();
            js.Formatting = Newtonsoft.Json.Formatting.None;
            js.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(ds, js);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Lists the months with missing data for the year in nvc. The procedure receives period "0",
    /// and its first result set is returned under the name Missing.
    /// </summary>
    private void GetMissingMonths()
    {
        try
        {
            year = Int32.Parse(nvc["year"]);

            DataSet ds = new DataSet();

            EvraNia.Function.Function funObj = new EvraNia.Function.Function();
            string connetionString = string.Empty;
            connetionString = funObj.GetDatabaseString(GSTExtLib.DB.ID, year);

            EvraNia.CommFunctions.dataConnSQL dcn;
            dcn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
            ds = dcn.FillDataset("usp_Gst_GSTR2B_getMissingMonth", "@action~@codeno~@period", new object[] { "missing_month", codeNo, "0" });

            ds.DataSetName = "Resultset";
            ds.Tables[0].TableName = "Missing";

            JsonSerializerSettings js = new JsonSerializerSettings();
            js.Formatting = Newtonsoft.Json.Formatting.None;
            js.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(ds, js);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch(Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        writeToEnd(json);
    }

    // HELPER ROUTINES 
    private void writeToEnd(string content)
    {
        // Clear drops anything already buffered, such as page markup, so the reply holds only
        // content. Response.End then stops the request by raising a ThreadAbortException, so no
        // code after a writeToEnd call runs.
        Response.Clear();
        Response.Write(content);
        Response.End();
    }
}
