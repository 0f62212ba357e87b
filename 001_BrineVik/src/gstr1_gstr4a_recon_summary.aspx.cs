/*
 * Serves a GSTR-1 versus GSTR-4A reconciliation screen as a JSON endpoint. Page_Load reads an
 * action name, takes the code number from the request parameters in API mode or from session
 * otherwise, and dispatches to exactly one handler. Each handler reads its year and other inputs
 * from the request values or from a JSON body, opens a per-year dataConnSQL or SqlConnection, and
 * runs a stored procedure or a hand-built SQL batch. Read handlers rename the returned tables and
 * serialise them; write handlers report a status object. Every handler ends the response itself,
 * and the shared fields carry codeNo, year and period from Page_Load into whichever handler runs.
 */
using EvraNia.CommFunctions;
using EvraNia.Function;
using GstHandler;
using GSTExtLib;
using GstReporting;
using ImportExportLibrary;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Profile;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Implementing IReadOnlySessionState lets the page read GstCodeNo from session without taking the
/// session write lock, so ASP.NET does not serialise it behind other requests from the same
/// session.
/// </summary>
public class BrineVik_GSTR1_GSTR4A_Reconciliation_Summary : System.Web.UI.Page, System.Web.SessionState.IReadOnlySessionState
{
    new protected DefaultProfile Profile { get { return (DefaultProfile)Context.Profile; } }
    protected HttpApplication ApplicationInstance { get { return Context.ApplicationInstance; } }

    /// <summary>
    /// Editable copy of the request values. Handlers read year, period, type, nature, ctin, cname,
    /// pos, filter and copy from it, and in API mode it is passed by ref to
    /// GstComFun.ReadParamsFromStream before codeno is read from it.
    /// </summary>
    NameValueCollection nvc;

    string json = string.Empty, codeNo = string.Empty, _action = string.Empty;
    string supply_Type = string.Empty, inv_Type = string.Empty;

    /// <summary>
    /// year selects which database the connection is built for; period is the period value sent to
    /// the procedures. Each handler reassigns both, and UpdateRemarkRecordWise uses a local period
    /// per row instead.
    /// </summary>
    int year, period;

    /// <summary>
    /// Rebuilt inside each handler from DB.ID and the year of that request, so it never points at
    /// another request's database.
    /// </summary>
    EvraNia.CommFunctions.dataConnSQL dcn;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Server cacheability keeps the response cacheable only at the origin server and tells
        // clients not to cache it.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // Request.Params is read-only and merges query string, form, cookie and server values;
        // copying it gives a collection that can be passed by ref and changed.
        nvc = new NameValueCollection(Request.Params);
        _action = nvc["action"];
        // A missing action ends the request here, because writeToEnd calls Response.End, so the
        // dispatch below is never reached.
        if (string.IsNullOrEmpty(_action))
            writeToEnd("Invalid use of url !");
        // When api-version is present the code number comes from the request parameters after they
        // are read from the body stream. Otherwise it comes from the GstCodeNo session value,
        // which must already be set.
        if (!string.IsNullOrEmpty(nvc["api-version"]))
        {
            GstComFun.ReadParamsFromStream(Request.InputStream, ref nvc);
            codeNo = nvc["codeno"];
        }
        else
            codeNo = Session["GstCodeNo"].ToString();
        // Each case runs one handler, and that handler ends the response. delink and unmap share a
        // handler that forwards the action name unchanged. Any unrecognised action answers with
        // the literal text "->".
        switch (_action)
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
            default:
                writeToEnd("->");
                break;
        }
    }

    #region match b2b Customer and Sales GSTIN

    /// <summary>
    /// Re-reads and re-computes partly match GSTN with gstr-1 and sales invoice
    /// </summary>
    private void GetPartylyMatchGSTN()
    {
        // Expects a JSON body such as {"year": 2023}. Unlike the other handlers, a success returns
        // the bare row array with no status wrapper and with an application/json content type.
        try
        {
            string strJson = string.Empty;

            using (StreamReader streamReader = new StreamReader(Request.InputStream))
                strJson = streamReader.ReadToEnd();
            JObject jsonObject = JsonConvert.DeserializeObject<JObject>(strJson);

            // A missing year property, a non-numeric value or a number outside the Int16 range
            // throws here and is returned as a failed status.
            year = Convert.ToInt16(jsonObject.Property("year").Value.ToString());

            DataTable dtResult = new DataTable("table");
            new Function().GetDatabaseString(DB.ID, year);
            dcn = new dataConnSQL(DB.ID, year);
            // dataConnSQL takes parameter names as one tilde-separated string and matches them by
            // position to the object array, so the two lists must keep the same order and length.
            // Period and copy are sent as "0" for this action.
            dtResult = dcn.FillDataset("usp_Gst_GSTR4A_Reconciliation_Summary", "@action~@codeno~@period~@copy",
                            new object[] { "partlyMatchGSTN", codeNo, "0", "0" }).Tables[0];

            dtResult.TableName = "table";
            dtResult.AcceptChanges();
            json = JsonConvert.SerializeObject(dtResult);
        }
        catch (Exception ex)
        {
            // The raw exception message is returned here, not the simplified form used by the
            // other handlers.
            json = $"{{ \"status\": \"failed\", \"data\": \"{ex.Message}\" }}";
        }
        // This handler sets the content type itself because writeToEnd does not set one.
        Response.Clear();
        Response.ContentType = "application/json";
        Response.Write(json);
        Response.End();
    }
    #endregion match b2b Customer and Sales GSTIN

    #region Reset All
    private void ResetALL()
    {
        try
        {
            string strJson = string.Empty;

            using (StreamReader streamReader = new StreamReader(Request.InputStream))
                strJson = streamReader.ReadToEnd();
            JObject jsonObject = JsonConvert.DeserializeObject<JObject>(strJson);

            // Only the year is read from the body; the reset is scoped by codeNo alone, with
            // period and copy sent as "0".
            year = Convert.ToInt16(jsonObject.Property("year").Value.ToString());

            new Function().GetDatabaseString(DB.ID, year);
            dcn = new dataConnSQL(DB.ID, year);
            dcn.ExecNonQry("usp_Gst_GSTR4A_Reconciliation_Summary", "@action~@codeno~@period~@copy",
                            new object[] { "reset", codeNo, "0", "0" });

            json = "{ \"status\": \"success\" }";

        }
        catch (Exception ex)
        {
            json = "{ \"status\": \"failed\", \"data\": \"" + ex.Message + "\" }";
        }

        writeToEnd(json);
    }
    #endregion Reset All

    #region Delink or Maped
    private void delink_or_unmap()
    {
        try
        {
            string strJson = string.Empty;

            using (StreamReader streamReader = new StreamReader(Request.InputStream))
                strJson = streamReader.ReadToEnd();
            JObject jsonObject = JsonConvert.DeserializeObject<JObject>(strJson);

            year = Convert.ToInt16(jsonObject.Property("year").Value.ToString());
            // The body carries a list array of objects, each with a unique_id property; a missing
            // list or property throws and is reported as failed.
            JArray jsonArray = (JArray)jsonObject.Property("list").Value;

            // Seeding with "0" means the list is never empty and needs no leading-comma handling.
            // For example, ids 12 and 15 produce "0,12,15", and an empty list sends just "0".
            string unique_id = "0";

            foreach (JObject item in jsonArray)
            {
                unique_id += "," + item.Property("unique_id").Value.ToString();
            }

            new Function().GetDatabaseString(DB.ID, year);
            dcn = new dataConnSQL(DB.ID, year);
            // _action is either "delink" or "unmap", so one procedure call serves both actions,
            // and the procedure decides what to do from @action.
            dcn.ExecNonQry("usp_Gst_GSTR4A_Reconciliation_Matchup", "@action~@codeno~@uniqueList",
                new object[] { _action, codeNo, unique_id });

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        writeToEnd(json);
    }
    #endregion Delink or Maped

    #region Record Wise User Match

    /// <summary>
    /// User Match from RecordWise report
    /// </summary>
    private void UpdateUserMatch3()
    {
        try
        {
            string strJson = string.Empty;

            using (StreamReader streamReader = new StreamReader(Request.InputStream))
                strJson = streamReader.ReadToEnd();
            JObject jsonObject = JsonConvert.DeserializeObject<JObject>(strJson);

            year = Convert.ToInt16(jsonObject.Property("year").Value.ToString());
            // Same body shape as delink_or_unmap: a year plus a list of objects carrying
            // unique_id.
            JArray jsonArray = (JArray)jsonObject.Property("list").Value;

            string unique_id = "0";

            foreach (JObject item in jsonArray)
            {
                unique_id += "," + item.Property("unique_id").Value.ToString();
            }

            dcn = new dataConnSQL(DB.ID, year);
            // Sends the comma-joined id list with action user_match3 to the matchup procedure, for
            // the record-wise screen.
            dcn.ExecNonQry("usp_Gst_GSTR4A_Reconciliation_Matchup", "@action~@codeno~@uniqueList",
                new object[] { "user_match3", codeNo, unique_id });

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        writeToEnd(json);

    }

    /// <summary>
    /// User Match from SalesAndPurchase
    /// </summary>
    private void UpdateUserMatch2()
    {
        try
        {
            string strJson = string.Empty;

            using (StreamReader streamReader = new StreamReader(Request.InputStream))
                strJson = streamReader.ReadToEnd();
            JObject jsonObject = JsonConvert.DeserializeObject<JObject>(strJson);

            year = Convert.ToInt16(jsonObject.Property("year").Value.ToString());
            // Same body shape as UpdateUserMatch3; only the action name sent to the procedure
            // differs.
            JArray jsonArray = (JArray)jsonObject.Property("list").Value;

            string unique_id = "0";

            foreach (JObject item in jsonArray)
            {
                unique_id += "," + item.Property("unique_id").Value.ToString();
            }

            dcn = new dataConnSQL(DB.ID, year);
            // Action user_match2 with the comma-joined id list; the procedure decides how the ids
            // are paired.
            dcn.ExecNonQry("usp_Gst_GSTR4A_Reconciliation_Matchup", "@action~@codeno~@uniqueList",
                new object[] { "user_match2", codeNo, unique_id });

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        writeToEnd(json);
    }
    #endregion Record Wise User Match

    #region Party Wise User Match
    private void UpdateUserMatch()
    {
        try
        {
            string strJson = string.Empty;

            using (StreamReader streamReader = new StreamReader(Request.InputStream))
                strJson = streamReader.ReadToEnd();
            JObject jsonObject = JsonConvert.DeserializeObject<JObject>(strJson);

            year = Convert.ToInt16(jsonObject.Property("year").Value.ToString());
            // Takes one id and period on the GSTN side and one on the software side, so the
            // procedure can link those two records. A missing property or a non-numeric value
            // throws and is reported as failed.
            long gstnUniqueId = Convert.ToInt64(jsonObject.Property("gstnUniqueId").Value.ToString());
            long gstnPeriod = Convert.ToInt64(jsonObject.Property("gstnPeriod").Value.ToString());
            long softUniqueId = Convert.ToInt64(jsonObject.Property("softUniqueId").Value.ToString());
            long softPeriod = Convert.ToInt64(jsonObject.Property("softPeriod").Value.ToString());
            
            dcn = new dataConnSQL(DB.ID, year);
            // Six names and six values, in the same positional order.
            dcn.ExecNonQry("usp_Gst_GSTR4A_Reconciliation_Matchup", "@action~@codeno~@gstnUniqueId~@gstnPeriod~" +
                "@softUniqueId~@softPeriod", new object[] { "user_match", codeNo, gstnUniqueId, gstnPeriod, softUniqueId, softPeriod });

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        writeToEnd(json);
    }
    #endregion Party Wise User Match

    #region Update Name 
    private void UpdateNameList()
    {
        try
        {
            // Unlike the JSON-body handlers, year and period come from the request values.
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);

            DataSet ds = new DataSet();
            dcn = new dataConnSQL(DB.ID, year);
            // Runs the name_list action for one period; nothing is read back, so success only
            // means the procedure did not throw.
            dcn.ExecNonQry("usp_Gst_GSTR4A_Reconciliation_Summary", "@action~@codeno~@period~@copy",
                new object[] { "name_list", codeNo, period, "0"});

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        writeToEnd(json);
    }
    #endregion Update Name

    #region Remarks
    /// <summary>
    /// Update Remark to Party-wise Report from Soft-Data and GSTN-Data
    /// </summary>
    private void UpdateRemarkPartyWise()
    {
        string strJson = null;
        // The body is a JSON array of party rows; year, period and type travel as request values
        // alongside it.
        using (Stream stream = Request.InputStream)
        {
            var reader = new StreamReader(stream);
            strJson = reader.ReadToEnd();
        }

        // An empty body or an empty array returns success without touching stored remarks, so
        // nothing is deleted either.
        if (string.IsNullOrEmpty(strJson))
        {
            writeToEnd("{ \"status\": \"success\" }");
            return; // No Rec Processdone
        }
        var sbNonQry = new StringBuilder();

        year = int.Parse(nvc["year"]);
        period = int.Parse(nvc["period"]);
        var invType = nvc["type"];

        JArray jArray = Newtonsoft.Json.JsonConvert.DeserializeObject<JArray>(strJson);
        if (jArray.Count == 0)
        {
            writeToEnd("{ \"status\": \"success\" }");
            return; // No Rec Processdone
        }
        string strCtin, strCName, strSource, strRemark;
        var rowParams = new List<SqlParameter>();
        int rowNo = 0;
        // Builds one INSERT per row, giving each row its own numbered parameters. Two rows, for
        // example, give @source0, @ctin0, @cname0, @remark0 and @source1 through @remark1: eight
        // row parameters plus the three shared ones.
        foreach(var jToken in jArray)
        {
            strCtin = jToken["ctin"].ToString();
            strCName = jToken["cname"].ToString();
            strSource = jToken["rowof"].ToString();
            strRemark = jToken["mrk"].ToString();
            // Each row's ctin, cname, rowof and mrk values must be present; pos is always stored
            // as NULL.
            sbNonQry.Append("INSERT INTO [dbo].[tbl_gst_GSTR4A_Reconciliation_Remark]" +
                                $"( [codeno], [source], [type], [period], [ctin], [cname], [pos], [remark] )");
            sbNonQry.Append($"VALUES( @codeno, @source{rowNo}, @type, @period, @ctin{rowNo}, @cname{rowNo}, NULL, @remark{rowNo} )");
            sbNonQry.Append(Environment.NewLine);
            rowParams.Add(new SqlParameter("@source" + rowNo, strSource));
            rowParams.Add(new SqlParameter("@ctin" + rowNo, strCtin));
            rowParams.Add(new SqlParameter("@cname" + rowNo, strCName));
            rowParams.Add(new SqlParameter("@remark" + rowNo, strRemark));
            rowNo++;
        }

        var message = string.Empty;

        try
        {
            // GetDatabaseString returns the connection string for this year's database, so the
            // remarks go to the same database the reports read from.
            var dbname = new Function().GetDatabaseString(DB.ID, year);

            using (var myConnection = new SqlConnection(dbname))
            {
                myConnection.Open();
                
                // Start a local transaction
                SqlTransaction myTrans = myConnection.BeginTransaction();
                
                // Delete and insert run in one transaction, so saving replaces the whole remark
                // set for this code, period and type. Parties missing from the request lose their
                // remark.
                try
                {
                    var sqlStmt = "DELETE FROM [dbo].[tbl_gst_GSTR4A_Reconciliation_Remark] " +
                        "WHERE [codeno] = @codeno AND [period] = @period AND [type] = @type;";

                    // Removes every existing remark for the code, period and type before the new
                    // rows are inserted.
                    using (var sqlCmd = new SqlCommand(sqlStmt, myConnection, myTrans) { CommandType = CommandType.Text,
                        Parameters = { new SqlParameter("@codeno", codeNo), new SqlParameter("@period", period), new SqlParameter("@type", invType) }})
                        sqlCmd.ExecuteNonQuery();
                    
                    // @codeno, @period and @type are added once and shared by every INSERT in the
                    // batch; only the per-row values carry a suffix.
                    using (var insCmd = new SqlCommand(sbNonQry.ToString(), myConnection, myTrans)
                    {
                        CommandType = CommandType.Text,
                        Parameters = { new SqlParameter("@codeno", codeNo), new SqlParameter("@period",
                            period), new SqlParameter("@type", invType) }
                    })
                    {
                        insCmd.Parameters.AddRange(rowParams.ToArray());
                        insCmd.ExecuteNonQuery();
                    }
                    
                    // Commit only after both statements succeed; until then the previous remarks
                    // are still in place.
                    myTrans.Commit();
                }
                catch (Exception ex)
                {
                    // Rolling back keeps the old remarks, then the exception is passed to the
                    // outer catch, which turns it into a failed status.
                    myTrans.Rollback();
                    throw ex;
                }
                finally
                {
                    myConnection.Close();
                }
            }
            
            message = "{ \"status\": \"success\" }";
        }
        catch (Exception ex)
        {
            message = "{ \"status\": \"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        writeToEnd(message);

    }

    /// <summary>
    /// Update Remark wise Report
    /// </summary>
    private void UpdateRemarkRecordWise()
    {
        string strJson = null;
        using (Stream stream = Request.InputStream)
        {
            var reader = new StreamReader(stream);
            strJson = reader.ReadToEnd();
        }

        if (string.IsNullOrEmpty(strJson))
        {
            writeToEnd("{ \"status\": \"success\" }");
            return; // No Rec Processdone
        }
        var sbNonQry = new StringBuilder();

        // Only year comes from the request values; each row carries its own period.
        year = int.Parse(nvc["year"]);
        var invType = nvc["type"]; //Invoice & Note

        JArray jArray = Newtonsoft.Json.JsonConvert.DeserializeObject<JArray>(strJson);
        if (jArray.Count == 0)
        {
            writeToEnd("{ \"status\": \"success\" }");
            return; // No Rec Processdone
        }
        // This local period hides the field, so each row's period is used only for that row's
        // statements.
        int unique_id, period;
        string rowOf, remarks;
        var rowParams = new List<SqlParameter>();
        int rowNo = 0;
        foreach (var jToken in jArray)
        {
            // Rows whose unique_id or period are missing, non-numeric or zero are skipped and get
            // no statements or parameters. rowNo advances only for kept rows, so parameter
            // suffixes stay consecutive.
            unique_id = 0; period = 0;
            int.TryParse(jToken["unique_id"].ToString(), out unique_id);
            int.TryParse(jToken["period"].ToString(), out period);
            if (unique_id != 0 && period != 0)
            {
                rowOf = jToken["rowof"].ToString();
                remarks = jToken["mrk"].ToString();

                // A blank or whitespace-only remark is stored as DBNull, which clears the column
                // instead of saving spaces.
                rowParams.Add(new SqlParameter("@remark" + rowNo,
                    string.IsNullOrEmpty(remarks.Trim()) ? (object)DBNull.Value : remarks));
                rowParams.Add(new SqlParameter("@source" + rowNo, rowOf));
                // remarks now holds the parameter name, for example @remark0, so the SQL text
                // below refers to the parameter instead of the typed value.
                remarks = "@remark" + rowNo;

                // The target table depends on the source and type. gstn goes to the b2b or cdnr
                // JSON table, and soft goes to the monthly invoice table or the note table. For
                // soft invoices the period is padded to two digits: period 4 gives
                // tbl_gst_invoice_04 and period 11 gives tbl_gst_invoice_11. Any other source or
                // type adds no base-table update.
                if (rowOf == "gstn")
                {
                    if (invType == "invoice")
                        sbNonQry.Append("UPDATE [dbo].[tbl_gst_invoiceb2b_json] SET [GSTR4A_recon_smry_rmk] = " + remarks +
                            " WHERE codeno = @codeno AND period = " + period + " AND autoid = " + unique_id + " AND supp_type = 'in';");
                    else if (invType == "note")
                        sbNonQry.Append("UPDATE [dbo].[tbl_gst_cdnr_json] SET [GSTR4A_recon_smry_rmk] = " + remarks +
                            " WHERE codeno = @codeno AND period = " + period + " AND autoid = " + unique_id + " AND supp_type = 'in';");
                }
                else if (rowOf == "soft")
                    if (invType == "invoice")
                        sbNonQry.Append("UPDATE [dbo].[tbl_gst_invoice_" + period.ToString().PadLeft(2, '0') +
                            "] SET [GSTR4A_recon_smry_rmk] = " + remarks + " WHERE codeno = @codeno AND invid = " + unique_id + " AND supply_type = 'in';");
                    else if (invType == "note")
                        sbNonQry.Append("UPDATE [dbo].[tbl_gst_InvoiceDCNote] SET [GSTR4A_recon_smry_rmk] = " + remarks +
                            " WHERE codeno = @codeno AND period = " + period + " AND noteid = " + unique_id + " AND supply_type = 'in';");
                sbNonQry.Append(Environment.NewLine);
                // Every kept row also updates the tempdb reconciliation table, matched by
                // unique_id, this row's source parameter and the shared type, so the report
                // reflects the remark without being rebuilt. If every row was skipped, the batch
                // text is empty and the command is still executed.
                sbNonQry.Append("UPDATE [tempdb].[dbo].[tbl_Gst_GSTR4A_Recon] SET [remark] = " + remarks +
                    " WHERE codeno = @codeno AND [unique_id] = " + unique_id + " AND [source] = @source" + rowNo + " AND [type] = @type;");
                sbNonQry.Append(Environment.NewLine);
                rowNo++;
            }
        }

        var message = string.Empty;

        try
        {
            var dbname = new Function().GetDatabaseString(DB.ID, year);
            using (var myConnection = new SqlConnection(dbname))
            {
                myConnection.Open();
                SqlTransaction myTrans = myConnection.BeginTransaction();
                try
                {
                    // The whole batch runs as one command inside a transaction, so either every
                    // remark update applies or none does.
                    using (var sqlCmd = new SqlCommand(sbNonQry.ToString(), myConnection, myTrans)
                    {
                        CommandType = CommandType.Text,
                        Parameters = { new SqlParameter("@codeno", codeNo), new SqlParameter("@type", invType ?? string.Empty) }
                    })
                    {
                        sqlCmd.Parameters.AddRange(rowParams.ToArray());
                        sqlCmd.ExecuteNonQuery();
                    }
                    myTrans.Commit();
                }
                catch (Exception ex)
                {
                    myTrans.Rollback();
                    throw ex;
                }
                finally
                {
                    myConnection.Close();
                }
            }
            message = "{ \"status\": \"success\" }";
        }
        catch (Exception ex)
        {
            message = "{ \"status\": \"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        writeToEnd(message);

    }
    #endregion RemarkPartWise

    #region Recon Summary

    /// <summary>
    /// Gst-R1-r4A reconciliation Summary PeriodWise
    /// </summary>
    private void Reconciliation_Summary()
    {
        try
        {
            year = int.Parse(nvc["year"]);
            // filter and copy are forwarded as received.
            period = int.Parse(nvc["period"]); // always 1 or more is passed

            DataSet dsResult = new DataSet();
            dcn = new dataConnSQL(DB.ID, year);
            // The period action returns the period summary for this code.
            dsResult = dcn.FillDataset("usp_Gst_GSTR4A_Reconciliation_Summary", "@action~@codeno~@period~@filter~@copy",
                            new object[] { "period", codeNo, period, nvc["filter"], nvc["copy"] });

            dsResult.DataSetName = "Resultset";
            // The procedure must return at least three result sets. Fewer throws an index error,
            // which is reported as failed. The table names become the keys of the data object.
            dsResult.Tables[0].TableName = "GSTR4A";
            dsResult.Tables[1].TableName = "APIHit";
            dsResult.Tables[2].TableName = "GSTR4AA";

            // NullValueHandling.Include keeps null columns in the output, so every row object has
            // the same keys.
            var settings = new JsonSerializerSettings() { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Include };

            json = JsonConvert.SerializeObject(dsResult, settings);
            // Wraps the serialised DataSet as {"status":"success","data":{...}}; the failure
            // branch uses the same status key with a message string.
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Gst-R1 vs 4A reconciliation Summary Recordwise
    /// </summary>
    private void Reconciliation_SummaryRecordWise()
    {
        try
        {
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]); // always 1 or more is passed

            DataSet dsResult = new DataSet();
            dcn = new dataConnSQL(DB.ID, year);
            // Nine names match nine values by position. type, nature, ctin, cname, pos and filter
            // narrow the record list and are passed as received.
            dsResult = dcn.FillDataset("usp_Gst_GSTR4A_Reconciliation_Summary_Recordwise", "@action~@codeno~" +
                "@period~@type~@nature~@ctin~@cname~@pos~@filter", new object[] { "period", codeNo, period, 
                    nvc["type"], nvc["nature"], nvc["ctin"], nvc["cname"], nvc["pos"], nvc["filter"] });

            dsResult.DataSetName = "Resultset";
            // Two result sets are expected: the record rows and a summary.
            dsResult.Tables[0].TableName = "GSTR4A";
            dsResult.Tables[1].TableName = "Summary";

            var settings = new JsonSerializerSettings() { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Include };

            json = JsonConvert.SerializeObject(dsResult, settings);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Gst-R1 vs GSTR-4A reconciliation PartyWise
    /// </summary>
    private void Reconciliation_SummaryPartyWise()
    {
        try
        {
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]); // always 1 or more is passed

            var invType = nvc["type"];
            var nature = nvc["nature"];
            var filter = nvc["filter"];

            DataSet dsResult = new DataSet();
            dcn = new dataConnSQL(DB.ID, year);
            // Six positional parameters; type, nature and filter come from the request values.
            dsResult = dcn.FillDataset("usp_Gst_GSTR4A_Reconciliation_Summary_Partywise", "@action~@codeno~@period~@type~@nature~@filter",
                            new object[] { "period", codeNo, period, invType, nature, filter });

            dsResult.DataSetName = "Resultset";
            // As with the record-wise report, two result sets are expected: party rows and a
            // summary.
            dsResult.Tables[0].TableName = "GSTR4A";
            dsResult.Tables[1].TableName = "Summary";

            var settings = new JsonSerializerSettings() { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Include };

            json = JsonConvert.SerializeObject(dsResult, settings);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }

        writeToEnd(json);
    }
    #endregion Recon Summary

    private void GetMissingMonths()
    {
        try
        {
            year = int.Parse(nvc["year"]);

            DataSet dsResult = new DataSet();
            dcn = new dataConnSQL(DB.ID, year);
            // Only the year and code matter for this action; period and copy are sent as "0".
            dsResult = dcn.FillDataset("usp_Gst_GSTR4A_Reconciliation_Summary", "@action~@codeno~@period~@copy", 
                new object[] { "missing_month", codeNo, "0", "0" });

            dsResult.DataSetName = "Resultset";
            // A single result set is expected, serialised under the key Missing.
            dsResult.Tables[0].TableName = "Missing";

            var settings = new JsonSerializerSettings() { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Include };

            json = JsonConvert.SerializeObject(dsResult, settings);

            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }

        writeToEnd(json);
    }

    #region Standard Function

    /// <summary>
    /// Clears anything already buffered, so only this content reaches the client, and no content
    /// type is set. Response.End then stops the page. Handlers call this outside their try blocks,
    /// so the thread abort that Response.End raises is not caught and reported as a failure.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }
    #endregion : Standard Function

}
