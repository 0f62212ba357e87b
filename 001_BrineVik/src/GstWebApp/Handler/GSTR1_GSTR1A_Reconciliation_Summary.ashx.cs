/*
 * Serves a page endpoint that reads an action name from the request, sends control to one handler,
 * and answers with a small JSON envelope whose status is success or failed. Page_Load fills the
 * shared nvc, year, period and codeNo fields before it dispatches, so every handler depends on it
 * running first. Read handlers run a stored procedure for the given year and period and serialize
 * the returned DataSet with named tables. The two remark handlers read a JSON array from the
 * request body and apply all of its changes in one database transaction. Handlers finish by
 * calling writeToEnd, which stops the response.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.Configuration;
using System.Web.SessionState;
using EvraNia.CommFunctions;
using GstHandler;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Reflection;
using ImportExportLibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvraNia;

namespace GstWebApp.Handler
{
    /// <summary>
    /// Summary description for Reconciliation_Summary
    /// </summary>
    ///
    public class BrineVik_GSTR1_GSTR1A_Reconciliation_Summary : System.Web.UI.Page, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState
    {
        /// <summary>
        /// Writable copy of the request values that every handler reads. It is filled once per
        /// request in Page_Load.
        /// </summary>
        private NameValueCollection nvc = null;
        /// <summary>
        /// Set by each handler from the "year" value and used to pick the database connection for
        /// that year.
        /// </summary>
        private int year;
        /// <summary>
        /// Set from the "period" value by the handlers that need it. UpdateRemarkRecordWise
        /// declares its own local period, which hides this field.
        /// </summary>
        private int period;

        /// <summary>
        /// Holds the JSON reply that the read handlers build and then pass to writeToEnd.
        /// </summary>
        private String json = String.Empty;
        /// <summary>
        /// Taken from the request body values when "api-version" is sent, otherwise from the
        /// session. It scopes every query and update.
        /// </summary>
        private String codeNo = String.Empty;        
        private String _action = String.Empty;
        private String supply_Type = String.Empty;
        private String inv_Type = String.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Server cacheability lets ASP.NET cache the output on the server while telling
            // clients not to cache it.
            Response.Cache.SetCacheability(HttpCacheability.Server);

            // Request.Params is read-only, so it is copied into a new collection that can be
            // passed by ref to GstComFun.ReadParamsFromStream below.
            nvc = new System.Collections.Specialized.NameValueCollection(Request.Params);
            _action = nvc["action"];
            if (String.IsNullOrEmpty(_action))
                writeToEnd("Invalid use of url !");

            // When "api-version" is present, parameters and the code number come from the request
            // body. Without it, the caller is expected to hold a session with GstCodeNo set.
            // Read-only session access is enough for that.
            if (!String.IsNullOrEmpty(nvc["api-version"])) {
                GstComFun.ReadParamsFromStream(Request.InputStream, ref nvc);
                codeNo = nvc["codeno"];
            } else {
                codeNo = Session["GstCodeNo"].ToString();
            }

            // Action names are matched exactly, including case, so "CheckActionTaken" must keep
            // its capitals. An unknown action gets the plain "->" reply.
            switch (_action)
            {
                case "getmissingmonths":
                    this.GetMissingMonths();
                    break;

                case "recon_summary":
                    Reconciliation_Summary();
                    break;                

                case "recon_summary_partywise":                    
                    this.Reconciliation_SummaryPartyWise();
                    break;

                case "recon_summary_recordwise":
                    this.Reconciliation_SummaryRecordWise();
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

                case "CheckActionTaken":
                    CheckActionTaken();
                    break;

                default:
                    writeToEnd("->");
                    break;
            }
        }

        /// <summary>
        /// Returns the first column of the first row from the CheckActionTaken query, or an empty
        /// string when the query returns no rows.
        /// </summary>
        private void CheckActionTaken()
        {
            string OnNoPurchaseMissingMark = "";

            try
            {
                year = int.Parse(nvc["year"]);

                DataSet ds = new DataSet();

                new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
                ds = new dataConnSQL(GSTExtLib.DB.ID, year).FillDataset("usp_gst_XL_AnnualGSTR1", "@QType~@codeno", new object[] { "CheckActionTaken", codeNo });

                if (ds.Tables[0].Rows.Count > 0)
                    OnNoPurchaseMissingMark = ds.Tables[0].Rows[0][0].ToString();

                // The value is placed between quotes as is, so the reply's data field is always a
                // JSON string.
                json = "{ \"status\":\"success\", \"data\":\"" + OnNoPurchaseMissingMark + "\" }";
            }
            catch (Exception ex)
            {
                json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
            }
            writeToEnd(json);
        }

        /// <summary>
        /// Asks the summary procedure to run its name_list action for this code number and period,
        /// with copy set to "0". The reply only reports whether the call threw.
        /// </summary>
        private void UpdateNameList()
        {
            try
            {
                year = int.Parse(nvc["year"]);
                period = int.Parse(nvc["period"]);
                DataSet ds = new DataSet();

                new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
                                
                new dataConnSQL(GSTExtLib.DB.ID, year).ExecNonQry("usp_Gst_GSTR1A_Reconciliation_Summary", "@action~@codeno~@period~@copy", new object[] { "name_list", codeNo, period, "0" });

                json = "{ \"status\":\"success\" }";
            }
            catch (Exception ex)
            {
                json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
            }

            writeToEnd(json);
        }

        /// <summary>
        /// Replaces all party-wise remarks for this code number, period and type with the rows sent
        /// in the body. The body is a JSON array of objects with ctin, cname, pos, rowof and mrk.
        /// </summary>
        private void UpdateRemarkPartyWise()
        {
            string params_string = null;
            using (Stream inputStream = Request.InputStream)
            {
                StreamReader inputStreamReader = new StreamReader(inputStream);
                params_string = inputStreamReader.ReadToEnd();
            }

            // An empty body, or an empty array below, returns success without touching the
            // database. Existing remarks for the period are therefore kept, not cleared.
            if (String.IsNullOrEmpty(params_string))
            {
                writeToEnd("{ \"status\": \"success\" }");
                return;
            }

            StringBuilder sb = new StringBuilder();

            // Year, period and the body are parsed before the try block. A non-numeric year or
            // period, or a record missing one of its keys, throws here, and no failed-status reply
            // is written.
            year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"]);
            String type = nvc["type"];
            

            System.Data.SqlClient.SqlCommand sqlComm;            
            

            JArray resultset = JsonConvert.DeserializeObject<JArray>(params_string);

            if (((JContainer)resultset).Count == 0)
            {
                writeToEnd("{ \"status\": \"success\" }");
                return;
            }

            String ctin, cname, pos, rowof, mrk;
            // One parameter array per record, built before the connection opens. The values are
            // kept as strings exactly as they came in the JSON.
            List<SqlParameter[]> rows = new List<SqlParameter[]>();


            foreach (JObject record in resultset)
            {
                ctin  = record["ctin"].ToString();
                cname = record["cname"].ToString();
                pos   = record["pos"].ToString();
                rowof = record["rowof"].ToString();
                mrk   = record["mrk"].ToString();

                rows.Add(new SqlParameter[] {
                    new SqlParameter("@source", rowof),
                    new SqlParameter("@ctin", ctin),
                    new SqlParameter("@cname", cname),
                    new SqlParameter("@pos", pos),
                    new SqlParameter("@remark", mrk)
                });
            }

            // Shared INSERT text. codeno, type and period are the same for every row, and the
            // other values come from each record's parameter array.
            sb.Append("INSERT INTO [dbo].[tbl_Gst_GSTR1A_Reconciliation_Remark]( [codeno], [source], [type], [period], [ctin], [cname], [pos], [remark] )");
            sb.Append("VALUES( @codeno, @source, @type, @period, @ctin, @cname, @pos, @remark )");


            String outputString = string.Empty;
            try
            {
                String connstr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);

                using (SqlConnection conn = new SqlConnection(connstr)) {
                    conn.Open();
                    using (SqlTransaction transaction = conn.BeginTransaction()) {
                        try {
                            // The delete runs in the same transaction as the inserts. A failed
                            // insert rolls back both, so the old remarks come back instead of
                            // being lost.
                            SqlCommand comm = new SqlCommand("DELETE FROM [dbo].[tbl_Gst_GSTR1A_Reconciliation_Remark] WHERE [codeno] = @codeno AND [period] = @period AND [type] = @type;", conn, transaction) {
                                CommandType = System.Data.CommandType.Text,
                                Parameters  = {
                                    new SqlParameter("@codeno", codeNo),
                                    new SqlParameter("@period", period),
                                    new SqlParameter("@type", type)
                                }
                            };
                            comm.ExecuteNonQuery();

                            foreach (SqlParameter[] row in rows)
                            {
                                // A new command is built for each row. Each one gets fresh codeno,
                                // period and type parameters plus that row's own array, because a
                                // SqlParameter can belong to only one command's collection.
                                sqlComm = new SqlCommand(sb.ToString(), conn, transaction);
                                sqlComm.CommandType = System.Data.CommandType.Text;
                                sqlComm.Parameters.Add(new SqlParameter("@codeno", codeNo));
                                sqlComm.Parameters.Add(new SqlParameter("@period", period));
                                sqlComm.Parameters.Add(new SqlParameter("@type", type));
                                sqlComm.Parameters.AddRange(row);
                                sqlComm.ExecuteNonQuery();
                            }
                            transaction.Commit();
                        }
                        catch (Exception ex) {
                            transaction.Rollback();
                            throw ex;
                        }
                        finally {
                            conn.Close();
                        }
                    }
                }

                outputString = "{ \"status\": \"success\" }";
            }
            catch (Exception e)
            {
                outputString = "{ \"status\": \"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(e.Message) + "\" }";
            }
            
            

            writeToEnd(outputString);
            return;
        }

        /// <summary>
        /// Sets or clears the remark on individual records. Each record updates one source table
        /// and the matching row in tbl_Gst_GSTR1A_Recon in tempdb. Period comes from each record,
        /// not from the query string, so one call can span several months.
        /// </summary>
        private void UpdateRemarkRecordWise()
        {
            string params_string = null;
            using (Stream inputStream = Request.InputStream)
            {
                StreamReader inputStreamReader = new StreamReader(inputStream);
                params_string = inputStreamReader.ReadToEnd();
            }

            if (String.IsNullOrEmpty(params_string))
            {
                writeToEnd("{ \"status\": \"success\" }");
                return;
            }

            StringBuilder sb = new StringBuilder();

            year        = int.Parse(nvc["year"]);
            String type = nvc["type"];
            

            JArray resultset = JsonConvert.DeserializeObject<JArray>(params_string);

            if (((JContainer)resultset).Count == 0)
            {
                writeToEnd("{ \"status\": \"success\" }");
                return;
            }

            int uid, period;
            String source, mrk;
            List<String> statements = new List<String>();
            List<SqlParameter[]> statementParams = new List<SqlParameter[]>();


            foreach (JObject record in resultset)
            {
                uid    = int.Parse(record["unique_id"].ToString());
                period = int.Parse(record["period"].ToString());
                source = record["rowof"].ToString();
                mrk    = record["mrk"].ToString();

                // A blank or whitespace-only remark is stored as NULL, so sending an empty mrk
                // clears the remark.
                object mrkValue = (String.IsNullOrEmpty(mrk.Trim()) ? (object)DBNull.Value : mrk);
                // The builder is reused for each record, so it is cleared before the next
                // statement pair is built.
                sb.Clear();

                // Source "gstn" updates the JSON invoice or note table, keyed by period and
                // autoid. Source "soft" updates the book tables. Any other source or type adds no
                // source-table update, and only the tempdb statement below runs.
                if (source == "gstn")
                {
                    if (type == "invoice")
                        sb.Append("UPDATE [dbo].[tbl_gst_invoiceb2b_json] SET [gstr2a_recon_smry_rmk] = @mrk WHERE codeno = @codeno AND period = " + period + " AND autoid = " + uid + " AND supp_type = 'out';");
                    else if (type == "note")
                        sb.Append("UPDATE [dbo].[tbl_gst_cdnr_json] SET [gstr2a_recon_smry_rmk] = @mrk WHERE codeno = @codeno AND period = " + period + " AND autoid = " + uid + " AND supp_type = 'out';");
                }
                else if (source == "soft")
                    if (type == "invoice")
                        sb.Append("UPDATE [dbo].[tbl_gst_invoice_" + period.ToString().PadLeft(2, '0') + "] SET [gstr2a_recon_smry_rmk] = @mrk WHERE codeno = @codeno AND invid = " + uid + " AND supply_type = 'out';");
                    else if (type == "note")
                        sb.Append("UPDATE [dbo].[tbl_gst_InvoiceDCNote] SET [gstr2a_recon_smry_rmk] = @mrk WHERE codeno = @codeno AND period = " + period + " AND noteid = " + uid + " AND supply_type = 'out';");

                sb.Append(Environment.NewLine);
                // This statement is added for every record whatever its source, so the summary
                // working table shows the new remark too.
                sb.Append("UPDATE [tempdb].[dbo].[tbl_Gst_GSTR1A_Recon] SET [remark] = @mrk WHERE codeno = @codeno AND period = " + period + " AND [unique_id] = " + uid + " AND [source] = @source AND [type] = @type;");
                sb.Append(Environment.NewLine);

                // Each statement is stored with its parameter array at the same index. The loop
                // below depends on the two lists staying aligned.
                statements.Add(sb.ToString());
                statementParams.Add(new SqlParameter[] {
                    new SqlParameter("@mrk", mrkValue),
                    new SqlParameter("@source", source)
                });
            }


            String outputString = string.Empty;
            try
            {
                String connstr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
                using (SqlConnection conn = new SqlConnection(connstr)) {
                    conn.Open();
                    using (SqlTransaction transaction = conn.BeginTransaction()) {
                        try {
                            // Each record runs as a separate command inside one transaction, so
                            // either every record's remark changes or none does.
                            for (int i = 0; i < statements.Count; i++)
                            {
                                SqlCommand sqlComm = new SqlCommand(statements[i], conn, transaction) {
                                    CommandType = System.Data.CommandType.Text,
                                    Parameters  = {
                                        new SqlParameter("@codeno", codeNo),
                                        new SqlParameter("@type", type ?? String.Empty)
                                    }
                                };
                                sqlComm.Parameters.AddRange(statementParams[i]);
                                sqlComm.ExecuteNonQuery();
                            }
                            transaction.Commit();
                        } catch (Exception ex) {
                            transaction.Rollback();
                            throw ex;
                        }
                        finally {
                            conn.Close();
                        }
                    }
                }

                outputString = "{ \"status\": \"success\" }";
            }
            catch (Exception e)
            {
                outputString = "{ \"status\": \"failed\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(e.Message) + "\" }";
            }

            writeToEnd(outputString);
            return;
        }

        /// <summary>
        /// Returns the period summary. The procedure must yield at least two tables, renamed GSTR2A
        /// and APIHit. If fewer come back, the indexing throws and a failed status is returned
        /// instead.
        /// </summary>
        private void Reconciliation_Summary()
        {
            try
            {
                year   = int.Parse(nvc["year"]);
                period = int.Parse(nvc["period"]);
                DataSet resultset = new DataSet();

                new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
                resultset = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year).FillDataset("usp_Gst_GSTR1A_Reconciliation_Summary", "@action~@codeno~@period~@filter~@copy", new object[] { "period", codeNo, period, nvc["filter"], nvc["copy"] });

                // The table names become property keys in the serialized JSON, so the client reads
                // the data under GSTR2A and APIHit.
                resultset.DataSetName   = "Resultset";
                resultset.Tables[0].TableName = "GSTR2A";
                resultset.Tables[1].TableName = "APIHit";

                JsonSerializerSettings jsonSettings = new Newtonsoft.Json.JsonSerializerSettings();
                jsonSettings.Formatting           = Newtonsoft.Json.Formatting.None;
                // Including nulls makes every row object carry every column key, even when the
                // database value is null.
                jsonSettings.NullValueHandling    = NullValueHandling.Include;

                json = JsonConvert.SerializeObject(resultset, jsonSettings);

                // The serialized DataSet is inserted without quotes, so data is a JSON object on
                // success but a string message on failure.
                json = "{ \"status\":\"success\", \"data\": " + json + " }";
            }
            catch (Exception ex)
            {
                json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
            }
            writeToEnd(json);
        }


        /// <summary>
        /// Returns the records for one party and type. The party is picked by the ctin, cname and
        /// pos request values, and filter narrows the result further. The first table is renamed
        /// GSTR2A.
        /// </summary>
        private void Reconciliation_SummaryRecordWise()
        {
            try
            {
                year   = int.Parse(nvc["year"]);
                period = int.Parse(nvc["period"]);
                DataSet resultset = new DataSet();

                new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
                resultset = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year).FillDataset("usp_Gst_GSTR1A_Reconciliation_Summary_Recordwise", "@action~@codeno~@period~@type~@ctin~@cname~@pos~@filter", new object[] { "period", codeNo, period, nvc["type"], nvc["ctin"], nvc["cname"], nvc["pos"], nvc["filter"] });
                
                resultset.DataSetName = "Resultset";
                resultset.Tables[0].TableName = "GSTR2A";

                JsonSerializerSettings jsonSettings = new Newtonsoft.Json.JsonSerializerSettings();
                jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
                jsonSettings.NullValueHandling = NullValueHandling.Include;

                json = JsonConvert.SerializeObject(resultset, jsonSettings);

                json = "{ \"status\":\"success\", \"data\": " + json + " }";
            }
            catch (Exception ex)
            {
                json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
            }
            writeToEnd(json);
        }


        /// <summary>
        /// Returns the summary grouped by party for one type and filter. The first table is renamed
        /// GSTR2A, like the other summary replies.
        /// </summary>
        private void Reconciliation_SummaryPartyWise()
        {
            try
            {
                year   = int.Parse(nvc["year"]);
                period = int.Parse(nvc["period"]);
                DataSet resultset = new DataSet();

                new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
                resultset = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year).FillDataset("usp_Gst_GSTR1A_Reconciliation_Summary_Partywise", "@action~@codeno~@period~@type~@filter", new object[] { "period", codeNo, period, nvc["type"], nvc["filter"] });

                resultset.DataSetName = "Resultset";
                resultset.Tables[0].TableName = "GSTR2A";

                JsonSerializerSettings jsonSettings = new Newtonsoft.Json.JsonSerializerSettings();
                jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
                jsonSettings.NullValueHandling = NullValueHandling.Include;

                json = JsonConvert.SerializeObject(resultset, jsonSettings);

                json = "{ \"status\":\"success\", \"data\": " + json + " }";
            }
            catch (Exception ex)
            {
                json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
            }
            writeToEnd(json);
        }

        /// <summary>
        /// Asks the summary procedure for its missing_month result for the year. It builds its own
        /// command so it can add optional parameters and set a longer timeout.
        /// </summary>
        private void GetMissingMonths()
        {
            try
            {
                year = int.Parse(nvc["year"]);


                DataSet resultset = new DataSet();
                String connstr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);

                using (System.Data.SqlClient.SqlConnection conn = new SqlConnection(connstr))
                {
                    conn.Open();

                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("usp_Gst_GSTR1A_Reconciliation_Summary", conn);
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@action", "missing_month"));
                    cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@codeno", codeNo));
                    
                    // The period is sent as the fixed string "13" whatever the request holds, so
                    // the "period" request value is ignored here.
                    cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@period", "13"));
                    cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@copy", "0"));

                    // @isBulk is sent only when isBulk is exactly "1". Otherwise the procedure
                    // falls back to its own handling of an absent parameter.
                    if (nvc["isBulk"] == "1")
                        cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@isBulk", Convert.ToInt32(nvc["isBulk"])));

                    // When the add-on caller flag is "Y", @isChkMisMatch is added with only its
                    // BigInt type set and no value assigned.
                    if (nvc["CallFromTallyAddon"] != null && nvc["CallFromTallyAddon"] == "Y")
                        cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@isChkMisMatch", SqlDbType.BigInt));

                    // The timeout is raised to 300 seconds from the usual 30-second default,
                    // because this query can run long.
                    cmd.CommandTimeout = 300;
                    new dataConnSQLGST().Fill(cmd, resultset);

                    conn.Close();
                }

                resultset.DataSetName   = "Resultset";
                // The first result table is exposed to the client under the key Missing.
                resultset.Tables[0].TableName = "Missing";

                JsonSerializerSettings jsonSettings = new Newtonsoft.Json.JsonSerializerSettings();
                jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
                jsonSettings.NullValueHandling = NullValueHandling.Include;

                json = JsonConvert.SerializeObject(resultset, jsonSettings);
                json = "{ \"status\":\"success\", \"data\": " + json + " }";
            }
            catch (Exception ex)
            {
                json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
            }
            writeToEnd(json);
        }



        /// <param name="content"></param>
        private void writeToEnd(String content)
        {
            // Clear drops any page output already buffered, so only the JSON is sent. Response.End
            // then stops the request, so the code after any call to this method does not run.
            Response.Clear();
            Response.Write(content);
            Response.End();
        }
        
        #region Other Functions...

        /// <summary>
        /// Typed access to the current context's profile, cast to DefaultProfile.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile
        {
            get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
        }
        /// <summary>
        /// Hides the Page member with the same name and returns the application instance from the
        /// current context.
        /// </summary>
        protected new HttpApplication ApplicationInstance
        {
            get { return Context.ApplicationInstance; }
        }
        #endregion
    }
}
