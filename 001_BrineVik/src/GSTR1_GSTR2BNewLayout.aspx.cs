/*
 * Serves JSON requests for a GSTR-2B layout screen: Page_Load reads the "action" query value and
 * runs one handler. Each handler reads its inputs from the JSON request body or the query string,
 * uses a stored procedure or a table to read or write data, and replies through doWrite or its own
 * error envelope. Qs must be filled before any handler runs, because the year property reads it
 * and year chooses the database; the client code always comes from the session. The claim handlers
 * work in two steps on one connection: they stage posted rows into a tempdb table keyed by code
 * number, then call usp_gst_GSTR2B_layout2_vchDtls. That procedure is called with the same code
 * number.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EvraNia.CommFunctions;

public partial class BrineVik_GSTR1_GSTR2BNewLayout : System.Web.UI.Page
{
    /// <summary>
    /// Connection helper, built again by each handler for the GST database of the requested year;
    /// it is a field only so that handlers can reassign it.
    /// </summary>
    dataConnSQL dcn;

    /// <summary>
    /// Copy of the query string taken in Page_Load. Both year and the handlers that read query
    /// values depend on it, so it is null until Page_Load has run.
    /// </summary>
    NameValueCollection Qs;
    string pAction;

    /// <summary>
    /// Read from the session on every access. If "GstCodeNo" is missing, ToString throws a
    /// NullReferenceException.
    /// </summary>
    private string codeNo { get { return Session["GstCodeNo"].ToString(); } }
    /// <summary>
    /// Converted from the "year" query value on every access: "2023" gives 2023, and a missing
    /// value gives 0. Text that isn't a number throws FormatException, and values above 32767 throw
    /// OverflowException.
    /// </summary>
    private int year { get { return Convert.ToInt16(Qs["year"]); } }

    /// <summary>
    /// Runs one handler chosen by the exact, case-sensitive "action" value. A missing or unknown
    /// action matches no case, so no handler writes any output.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Qs has to be set first, because every handler reads year, directly or through this.year,
        // and year reads Qs.
        Qs = new NameValueCollection(Request.QueryString);
        pAction = Qs["action"];
        switch (pAction)
        {
            case "Init":
                doInit();
                break;

            case "Update":
                doUpdate();
                break;
            case "updReason":
                doUpdateReason();
                break;

            case "getReason":
                doGetReason();
                break;

            case "pDtls":
                doGetPointDtls();
                break;

            case "option":
                doSetOption();
                break;

            case "view":
                doViewSummary();
                break;

            case "viewVchList":
                doViewVouchersList();
                break;

            case "setClaim":
                doUpdateClaimStatus();
                break;

            case "doClaim":
                doUpdateClaimuser();
                break;

            case "updateClaimDtls":
                updateClaimDtls();
                break;

            case "GSTTaxLedger":
                GSTTaxLedgerDtls();
                break;

            case "GSTTaxLedgersVch":
                GSTTaxLedgerVouchersDtls();
                break;

            default:
                break;
        }
    }

    private void GSTTaxLedgerVouchersDtls()
    {
        var json = new StreamReader(Request.InputStream).ReadToEnd();
        var jsonData = JsonConvert.DeserializeObject<JObject>(json);
        var ledger = jsonData.Property("ledger").Value.ToObject<string>();
        var typeOf = jsonData.Property("typeOf").Value.ToObject<string>();
        var month = jsonData.Property("month").Value.ToObject<string>();
        var year = jsonData.Property("year").Value.ToObject<string>();

        try
        {
            // this.year (the query value) picks the database. The body's year string is passed
            // separately as @Year.
            dcn = new dataConnSQL(sSoftwares.SOFT_GST, this.year);
            var dsLedgerDetails = dcn.FillDataset("usp_gst_GSTR2B_layout2", CommandType.StoredProcedure,
                new System.Data.SqlClient.SqlParameter("@Action", "ledvchDtl"),
                new System.Data.SqlClient.SqlParameter("@codeNo", codeNo),
                new System.Data.SqlClient.SqlParameter("@RowID", typeOf),
                new System.Data.SqlClient.SqlParameter("@Period", Convert.ToDateTime("01-" + month + "-1900").Month),
                new System.Data.SqlClient.SqlParameter("@Year", year),
                new System.Data.SqlClient.SqlParameter("@GstTaxLed", ledger)
                );

            // Naming the table sets the JSON key: Json.NET writes a DataSet as an object whose
            // keys are the table names.
            dsLedgerDetails.Tables[0].TableName = "GSTTaxLedger";

            // The envelope is built by concatenating strings around the serialized DataSet.
            // Passing false leaves the response open so that the finally block ends it on every
            // path.
            doWrite("{ \"status\": \"success\", \"data\": " + JsonConvert.SerializeObject(dsLedgerDetails) + " }", false);
        }
        catch (Exception ex)
        {
            // Response.Clear discards any output already buffered, so the client receives only
            // this failure object, with the exception message.
            var jObject = new JObject();
            jObject.Add("status", "failed");
            jObject.Add("error", ex.Message);

            Response.Clear();
            Response.ContentType = "application/json"; 
            Response.Write(JsonConvert.SerializeObject(jObject));
        }
        finally
        {
            // Ends the response on both the success path and the failure path.
            Response.End();
        }
    }

    /// <summary>
    /// Same flow as GSTTaxLedgerVouchersDtls, but with the "ledView" action and no ledger filter.
    /// The procedure must return at least two tables. With fewer, naming Tables[1] throws, and the
    /// catch reports it as failed.
    /// </summary>
    private void GSTTaxLedgerDtls()
    {
        var jsonData = JsonConvert.DeserializeObject < JObject > (new StreamReader(Request.InputStream).ReadToEnd());

        var typeOf = jsonData.Property("typeOf").Value.ToObject<string>();
        var month = jsonData.Property("month").Value.ToObject<string>();
        var year = jsonData.Property("year").Value.ToObject<string>();

        try
        {
            dcn = new dataConnSQL(sSoftwares.SOFT_GST, this.year);
            var dsLedgerDetails = dcn.FillDataset("usp_gst_GSTR2B_layout2", CommandType.StoredProcedure,
                new System.Data.SqlClient.SqlParameter("@Action", "ledView"),
                new System.Data.SqlClient.SqlParameter("@codeNo", codeNo),
                new System.Data.SqlClient.SqlParameter("@RowID", typeOf),
                new System.Data.SqlClient.SqlParameter("@Period", Convert.ToDateTime("01-" + month + "-1900").Month),
                new System.Data.SqlClient.SqlParameter("@Year", year)
                );
            dsLedgerDetails.Tables[0].TableName = "GSTTaxLedger";
            // The second result set is sent under the key "RCMVouchers", next to "GSTTaxLedger".
            dsLedgerDetails.Tables[1].TableName = "RCMVouchers";

            doWrite("{ \"status\": \"success\", \"data\": " + JsonConvert.SerializeObject(dsLedgerDetails) + " }", false);
        }
        catch (Exception ex)
        {
            var jObject = new JObject();
            jObject.Add("status", "failed");
            jObject.Add("error", ex.Message);

            Response.Clear();
            Response.ContentType = "application/json"; 
            Response.Write(JsonConvert.SerializeObject(jObject));
        }
        finally
        {
            Response.End();
        }
    }

    /// <summary>
    /// Replaces the claim detail rows stored for this code number and month of claim. The delete
    /// and the bulk insert share one transaction, so the table shows either the old set or the new
    /// one. This method has no try/catch: on an error the transaction is never committed, and
    /// disposing the connection rolls it back.
    /// </summary>
    private void updateClaimDtls()
    {
        var jsonData = JsonConvert.DeserializeObject<JObject>(new StreamReader(Request.InputStream).ReadToEnd());
        var type = jsonData.Property("type").Value.ToObject<string>();
        var moc = jsonData.Property("moc").Value.ToObject<string>();
        var point = jsonData.Property("point").Value.ToObject<string>();
        // Json.NET infers the column types from the JSON values. The posted rows must hold every
        // source column mapped below, or WriteToServer throws.
        var data = jsonData.Property("data").Value.ToObject<DataTable>();

        // The code number is added to every row on the server from the session, so posted rows
        // can't choose the code they are saved under.
        data.Columns.AddRange(new DataColumn[] {
            new DataColumn("codeno", typeof(string)),
        });

        data.Select().ToList().ForEach(r => r["codeno"] = codeNo);
        data.AcceptChanges();

        dcn = new dataConnSQL(sSoftwares.SOFT_GST, year);
        using (var con = new System.Data.SqlClient.SqlConnection(dcn.entDb.ConnectionStringWithoutCredentials))
        {
            con.Open();
            var tran = con.BeginTransaction();

            // Scoped by code number and month of claim only. If data is empty, the committed
            // result is that no rows are left for that month.
            var cmdTxt = "Delete From dbo.tbl_gst_gstr2B_b2b_claimDtls Where codeno=@codeno And monthOfClaim=@moc";
            var cmd = new System.Data.SqlClient.SqlCommand(cmdTxt, con, tran);
            cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
            cmd.Parameters.Add(new SqlParameter("@moc", moc));
            cmd.ExecuteNonQuery();

            if (data.Rows.Count > 0)
            {
                if (con.State == ConnectionState.Closed)
                    con.Open();

                using (var sqlBulk = new SqlBulkCopy(con, SqlBulkCopyOptions.Default, tran))
                {
                    // 660 seconds for the bulk copy.
                    sqlBulk.BulkCopyTimeout = 660;
                    sqlBulk.DestinationTableName = "tbl_gst_gstr2B_b2b_claimDtls";

                    // Maps each column by name. Any column of data that isn't listed here is not
                    // copied.
                    sqlBulk.ColumnMappings.Add("codeno", "codeno");
                    sqlBulk.ColumnMappings.Add("period", "period");
                    sqlBulk.ColumnMappings.Add("source_year", "source_year");
                    sqlBulk.ColumnMappings.Add("ctin", "ctin");
                    sqlBulk.ColumnMappings.Add("inum", "inum");
                    sqlBulk.ColumnMappings.Add("idt", "idt");
                    sqlBulk.ColumnMappings.Add("monthOfClaim", "monthOfClaim");
                    sqlBulk.ColumnMappings.Add("iamt", "iamt");
                    sqlBulk.ColumnMappings.Add("camt", "camt");
                    sqlBulk.ColumnMappings.Add("samt", "samt");
                    sqlBulk.ColumnMappings.Add("csamt", "csamt");

                    sqlBulk.WriteToServer(data);
                    sqlBulk.Close();
                }
            }

            // Commits the delete and the insert together.
            tran.Commit();
        }

        // true ends the response right after the success reply.
        doWrite("{ \"status\": \"success\" }", true);
    }

    /// <summary>
    /// Stages the posted claim rows in a tempdb table and runs usp_gst_GSTR2B_layout2_vchDtls. One
    /// of two modes is chosen from text and point. Update mode (text "R01" and point not "P55")
    /// stages into Claimbyuser and runs the procedure without reading any result. Set mode stages
    /// into ClaimbyuserDtls and returns the procedure's rows as data. The body parsing and the null
    /// handling below run before the try block.
    /// </summary>
    private void doUpdateClaimuser()
    {
        var jsonData = JsonConvert.DeserializeObject<JObject>(new StreamReader(Request.InputStream).ReadToEnd());
        var event_year = jsonData.Property("event_year").Value.ToObject<int>();
        var event_period = jsonData.Property("event_period").Value.ToObject<int>();
        var type = jsonData.Property("type").Value.ToObject<string>();
        var point = jsonData.Property("point").Value.ToObject<string>();
        var text = jsonData.Property("text").Value.ToObject<string>();
        var data = jsonData.Property("data").Value.ToObject<DataTable>();

        data.Columns.AddRange(new DataColumn[] {
            new DataColumn("codeno", typeof(string)),
        });

        data.Select().ToList().ForEach(r => r["codeno"] = codeNo);
        data.AcceptChanges();

        // For set-mode input, empty strings in the four amount columns become DBNull, so the bulk
        // copy writes NULL into the decimal columns instead of failing to convert "". All four
        // columns must exist in data, and Field<string> needs them to hold string values.
        if (string.IsNullOrEmpty(text) || point == "P55")
        {
            data.Select().ToList().ForEach(r => {
                if (string.IsNullOrEmpty(r.Field<string>("iamtr"))) r["iamtr"] = DBNull.Value;
                if (string.IsNullOrEmpty(r.Field<string>("camtr"))) r["camtr"] = DBNull.Value;
                if (string.IsNullOrEmpty(r.Field<string>("samtr"))) r["samtr"] = DBNull.Value;
                if (string.IsNullOrEmpty(r.Field<string>("csamtr"))) r["csamtr"] = DBNull.Value;
            });

            data.AcceptChanges();
        }

        try
        {
            dcn = new dataConnSQL(sSoftwares.SOFT_GST, year);

            DataTable dt = null;

            using (var con = new SqlConnection(dcn.entDb.ConnectionStringWithoutCredentials))
            {
                con.Open();
                var cmdTxt = string.Empty;

                // Worked cases: text "R01" with point "P61" gives update mode and the action
                // userClaimP61. text "R01" with point "P55" gives set mode and userClaimsetP55. An
                // empty text with point "P28" gives set mode and userClaimset.
                var isUpdate = text == "R01";
                if (point == "P55")
                    isUpdate = false;

                // The first call creates the staging table in tempdb, and later calls reuse it.
                // Several code numbers share the table, so only this code number's earlier rows
                // are deleted before staging.
                if (isUpdate)
                    cmdTxt = "If Object_Id('tempdb.dbo.tbl_Gst_Gstr2B_Claimbyuser') Is Null " +
                        "Begin CREATE TABLE tempdb.dbo.tbl_Gst_Gstr2B_Claimbyuser( " +
                            "[autoid] int identity(1,1), [codeno] varchar(10), [referenceId] bigint, [claimByUser] bit, [swperiod] int, [source_year] int " +
                        ") End " +
                        "Else Begin Delete From tempdb.dbo.tbl_Gst_Gstr2B_Claimbyuser Where codeno = @codeno End"; 
                else
                    cmdTxt = "If Object_Id('tempdb.dbo.tbl_Gst_Gstr2B_ClaimbyuserDtls') Is Null " +
                        "Begin CREATE TABLE tempdb.dbo.tbl_Gst_Gstr2B_ClaimbyuserDtls( " +
                            "[autoid] int identity(1,1), [codeno] varchar(10), [referenceId] bigint, [swperiod] int, [source_year] int, [iamtr] decimal(20,2), [camtr] decimal(20,2), [samtr] decimal(20,2), [csamtr] decimal(20,2), [tick] bit " +
                        ") End " +
                        "Else Begin Delete From tempdb.dbo.tbl_Gst_Gstr2B_ClaimbyuserDtls Where codeno = @codeno End"; 

                // This command is reused below for the procedure call. Its @codeno parameter stays
                // in the collection next to @a to @f.
                var cmd = new System.Data.SqlClient.SqlCommand(cmdTxt, con);
                cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                cmd.ExecuteNonQuery();

                if (data.Rows.Count > 0)
                {
                    // The bulk copy runs on the same open connection before the EXEC, so the
                    // procedure reads rows that are already staged.
                    using (var sqlBulk = new SqlBulkCopy(con))
                    {
                        sqlBulk.BulkCopyTimeout = 660;

                        if (isUpdate)
                        {
                            sqlBulk.DestinationTableName = "tempdb.dbo.tbl_Gst_Gstr2B_Claimbyuser";

                            sqlBulk.ColumnMappings.Add("codeno", "codeno");
                            sqlBulk.ColumnMappings.Add("referenceId", "referenceId");
                            sqlBulk.ColumnMappings.Add("claimByUser", "claimByUser");
                            sqlBulk.ColumnMappings.Add("swperiod", "swperiod");
                            sqlBulk.ColumnMappings.Add("source_year", "source_year");
                        }
                        else
                        {
                            sqlBulk.DestinationTableName = "tempdb.dbo.tbl_Gst_Gstr2B_ClaimbyuserDtls";
                            sqlBulk.ColumnMappings.Add("codeno", "codeno");
                            sqlBulk.ColumnMappings.Add("referenceId", "referenceId");
                            sqlBulk.ColumnMappings.Add("swperiod", "swperiod");
                            sqlBulk.ColumnMappings.Add("source_year", "source_year");

                            sqlBulk.ColumnMappings.Add("iamtr", "iamtr");
                            sqlBulk.ColumnMappings.Add("camtr", "camtr");
                            sqlBulk.ColumnMappings.Add("samtr", "samtr");
                            sqlBulk.ColumnMappings.Add("csamtr", "csamtr");

                            // "tick" is optional in the posted data and is mapped only when it is
                            // present.
                            if (data.Columns.Contains("tick"))
                                sqlBulk.ColumnMappings.Add("tick", "tick");
                        }

                        sqlBulk.WriteToServer(data);
                        sqlBulk.Close();
                    }
                }

                // 300 seconds for the procedure call.
                cmd.CommandTimeout = 300;

                cmdTxt = string.Empty;
                // The procedure's parameters are filled by name. @ctin is always NULL in this
                // method.
                cmdTxt = "EXEC usp_gst_GSTR2B_layout2_vchDtls @Action=@a, @codeNo=@b, @RowID=@c, @Period=@d, @ctin=@e, @schedule=@f;";
                cmd.CommandText = cmdTxt;

                if (isUpdate)
                    if(point == "P61")
                        cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@a", "userClaimP61"));
                    else
                        cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@a", "userClaim"));
                else
                    if (point == "P55")
                        cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@a", "userClaimsetP55"));
                    else if ( point == "P61") 
                        cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@a", "userClaimsetP61"));
                    else
                        cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@a", "userClaimset"));

                cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@b", codeNo));
                cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@c", point));
                cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@d", event_period));
                cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@e", DBNull.Value));
                cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@f", type));

                // Update mode expects no result. Set mode fills a table named "table", which
                // Json.NET writes as an array of row objects.
                if (isUpdate)
                    cmd.ExecuteNonQuery();
                else
                {
                    dt = new DataTable("table");
                    var da = new System.Data.SqlClient.SqlDataAdapter(cmd);
                    da.Fill(dt);
                }

                con.Close();
            }

            // dt is still null only in update mode, so only set mode returns data.
            if (dt != null)
                doWrite("{ \"status\": \"success\", \"data\": " + JsonConvert.SerializeObject(dt) + " }", false);
            else
                doWrite("{ \"status\": \"success\" }", false);

        }
        catch (Exception ex)
        {
            var jObject = new JObject();
            jObject.Add("status", "failed");
            jObject.Add("error", ex.Message);

            Response.Clear();
            Response.ContentType = "application/json";

            Response.Write(JsonConvert.SerializeObject(jObject));
        }
        finally
        {
            Response.End();
        }
    }

    /// <summary>
    /// Stages the posted claim flags in a per-code tempdb table and runs the "claimSet" action of
    /// usp_gst_GSTR2B_layout2_vchDtls. Replies {status: success} or a failure envelope with the
    /// exception message. The body parsing and the codeno column run before the try block.
    /// </summary>
    private void doUpdateClaimStatus()
    {
        var jsonData = JsonConvert.DeserializeObject<JObject>(new StreamReader(Request.InputStream).ReadToEnd());
        var event_year = jsonData.Property("event_year").Value.ToObject<int>();
        var event_period = jsonData.Property("event_period").Value.ToObject<int>();
        var type = jsonData.Property("type").Value.ToObject<string>();
        var point = jsonData.Property("point").Value.ToObject<string>();
        var ctin = jsonData.Property("ctin").Value.ToObject<string>();
        var defaultClaimBy = jsonData.Property("defaultClaimBy").Value.ToObject<string>();
        var data = jsonData.Property("data").Value.ToObject<DataTable>();

        data.Columns.AddRange(new DataColumn[] {
            new DataColumn("codeno", typeof(string)),
        });

        data.Select().ToList().ForEach(r => r["codeno"] = codeNo);
        data.AcceptChanges();

        try
        {
            dcn = new dataConnSQL(sSoftwares.SOFT_GST, year);

            using (var con = new SqlConnection(dcn.entDb.ConnectionStringWithoutCredentials))
            {
                con.Open();
                // Creates the staging table on first use. After that, only this code number's
                // earlier rows are cleared before the new rows are staged.
                var cmdTxt = "If Object_Id('tempdb.dbo.tbl_Gst_Gstr2B_Claimdtls') Is Null " +
                        "Begin CREATE TABLE tempdb.dbo.tbl_Gst_Gstr2B_Claimdtls( " +
                            "[autoid] int identity(1,1), [codeno] varchar(10), [source] varchar(10), [swperiod] int, [source_year] int, [claim] bit, [prdclaimval] varchar(6), [rsnchag] varchar(50), [referenceId] bigint " +
                        ") End " +
                        "Else Begin Delete From tempdb.dbo.tbl_Gst_Gstr2B_Claimdtls Where codeno = @codeno End";

                var cmd = new System.Data.SqlClient.SqlCommand(cmdTxt, con);
                cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                cmd.ExecuteNonQuery();

                // With no posted rows, the procedure still runs against an empty staging set for
                // this code number.
                if (data.Rows.Count > 0)
                {
                    using (var sqlBulk = new SqlBulkCopy(con))
                    {
                        sqlBulk.BulkCopyTimeout = 660;
                        sqlBulk.DestinationTableName = "tempdb.dbo.tbl_Gst_Gstr2B_Claimdtls";
                        sqlBulk.ColumnMappings.Add("codeno", "codeno");
                        sqlBulk.ColumnMappings.Add("source", "source");
                        sqlBulk.ColumnMappings.Add("swperiod", "swperiod");
                        sqlBulk.ColumnMappings.Add("source_year", "source_year");
                        sqlBulk.ColumnMappings.Add("claim", "claim");
                        sqlBulk.ColumnMappings.Add("prdclaimval", "prdclaimval");
                        sqlBulk.ColumnMappings.Add("rsnchag", "rsnchag");
                        sqlBulk.ColumnMappings.Add("referenceId", "referenceId");

                        sqlBulk.WriteToServer(data);
                        sqlBulk.Close();
                    }
                }

                cmd.CommandTimeout = 300;

                cmdTxt = string.Empty;
                cmdTxt = "EXEC usp_gst_GSTR2B_layout2_vchDtls @Action=@a, @codeNo=@b, @RowID=@c, @Period=@d, @ctin=@e, @schedule=@f;";
                cmd.CommandText = cmdTxt;
                cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@a", "claimSet"));
                cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@b", codeNo));
                cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@c", point));
                cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@d", event_period));

                // An empty or null ctin is sent as SQL NULL, not as an empty string.
                if (string.IsNullOrEmpty(ctin)) {
                    cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@e", DBNull.Value));
                } else {
                    cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@e", ctin));
                }

                cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@f", type));
                // The procedure reads the rows staged above, which are still visible because the
                // connection is the same.
                cmd.ExecuteNonQuery();

                con.Close();
            }

            doWrite("{ \"status\": \"success\" }", false);
        }
        catch (Exception ex)
        {
            var jObject = new JObject();
            jObject.Add("status", "failed");
            jObject.Add("error", ex.Message);

            Response.Clear();
            Response.ContentType = "application/json";

            Response.Write(JsonConvert.SerializeObject(jObject));
        }
        finally
        {
            Response.End();
        }
    }

    private void doViewVouchersList()
    {
        string json = null;
        using (Stream receiveStream = Request.InputStream)
        {
            json = new StreamReader(receiveStream).ReadToEnd();
            receiveStream.Close();
        }

        var jsonData = JsonConvert.DeserializeObject<JObject>(json);

        var uID = jsonData.Property("cuID").Value.ToObject<string>();
        var period = jsonData.Property("cpRD").Value.ToObject<int>();
        var rowType = jsonData.Property("ctYP").Value.ToObject<string>();
        var ctIN = jsonData.Property("ctIN").Value.ToObject<string>();
        var tmpText = jsonData.Property("tmpText").Value.ToObject<string>();
        

        try
        {
            dcn = new dataConnSQL(sSoftwares.SOFT_GST, year);

            var dicParams = new Dictionary<string, object>();
            dicParams.Add("@Action", "vchView");
            dicParams.Add("@codeNo", codeNo);
            dicParams.Add("@RowID", uID);
            dicParams.Add("@Period", period);

            // Empty strings for ctin and schedule become SQL NULL, so "" and null behave the same
            // way.
            if (string.IsNullOrEmpty(ctIN)) {
                dicParams.Add("@ctin", DBNull.Value);
            } else {
                dicParams.Add("@ctin", ctIN);
            }

            if (string.IsNullOrEmpty(rowType)) { 
                dicParams.Add("@schedule", DBNull.Value);
            } else {
                dicParams.Add("@schedule", rowType);
            }

            // @tmpText is not sent at all when it is empty, so in that case the procedure gets no
            // value for it.
            if( ! string.IsNullOrEmpty(tmpText))
                dicParams.Add("@tmpText", tmpText);

            // For a stored procedure, SqlParameters bind by name, so the enumeration order of the
            // dictionary doesn't matter.
            var parameters = dicParams.Select(t => new SqlParameter(t.Key, t.Value)).ToArray();

            var dsVch = dcn.FillDataset("usp_gst_GSTR2B_layout2_vchDtls", CommandType.StoredProcedure, parameters);

            dsVch.Tables[0].TableName = "Vch";

            doWrite("{ \"status\": \"success\", \"data\": " + JsonConvert.SerializeObject(dsVch) + " }", false);
        }
        catch (Exception ex)
        {
            var jObject = new JObject();
            jObject.Add("status", "failed");
            jObject.Add("error", ex.Message);

            Response.Clear();
            Response.ContentType = "application/json";

            Response.Write(JsonConvert.SerializeObject(jObject));
        }
        finally
        {
            Response.End();
        }
    }
    
    /// <summary>
    /// Returns the summary for one row and period through the "view" action. The body must hold uID
    /// and an integer period.
    /// </summary>
    private void doViewSummary()
    {
        string json = null;
        using (Stream receiveStream = Request.InputStream)
        {
            json = new StreamReader(receiveStream).ReadToEnd();
            receiveStream.Close();
        }

        var jsonData = JsonConvert.DeserializeObject<JObject>(json);

        var uID = jsonData.Property("uID").Value.ToObject<string>();
        var period = jsonData.Property("period").Value.ToObject<int>();

        try
        {
            dcn = new dataConnSQL(sSoftwares.SOFT_GST, year);

            var dsGstr2b = dcn.FillDataset("usp_gst_GSTR2B_layout2", CommandType.StoredProcedure,
                new SqlParameter("@Action", "view"),
                new SqlParameter("@codeNo", codeNo),
                new SqlParameter("@RowID", uID),
                new SqlParameter("@Period", period)
                );

            // Only the tables the procedure returns are renamed. With two tables the keys are INV
            // and CDN, and a third becomes IMPG.
            dsGstr2b.Tables[0].TableName = "INV";
            if (dsGstr2b.Tables.Count > 1)
                dsGstr2b.Tables[1].TableName = "CDN";
            if (dsGstr2b.Tables.Count > 2)
                dsGstr2b.Tables[2].TableName = "IMPG";

            doWrite("{ \"status\": \"success\", \"data\": " + JsonConvert.SerializeObject(dsGstr2b) + " }", false);
        }
        catch (Exception ex)
        {
            var jObject = new JObject();
            jObject.Add("status", "failed");
            jObject.Add("error", ex.Message);

            Response.Clear();
            Response.ContentType = "application/json";

            Response.Write(JsonConvert.SerializeObject(jObject));
        }
        finally
        {
            Response.End();
        }
    }

    /// <summary>
    /// Stores the GSTR2B_NL_OPBOOKS option for this code number. Any existing row is deleted first,
    /// and a "Yes" row is inserted only when opBooks is "true" in any letter case, such as "True".
    /// Any other value leaves the option without a row. A missing opBooks throws at ToLower after
    /// the delete has already run.
    /// </summary>
    private void doSetOption()
    {
        var opBooks = Qs["opBooks"];

        dcn = new dataConnSQL(sSoftwares.SOFT_GST, year);

        var cmdTxt = "DELETE FROM dbo.tbl_gst_ClientOptions WHERE [CodeNo]=@codeno And [Type]='GSTR2B_NL_OPBOOKS'";
        dcn.ExecuteNonQuery(cmdTxt, CommandType.Text, new SqlParameter[] { new SqlParameter("@codeno", codeNo) });

        if ( opBooks.ToLower() == "true" )
        {
            cmdTxt = "INSERT INTO dbo.tbl_gst_ClientOptions( [codeno], [periodQuarter], [type], [value] ) VALUES( @codeno, 0, 'GSTR2B_NL_OPBOOKS', @value)";

            dcn.ExecuteNonQuery(cmdTxt, CommandType.Text, new SqlParameter[] {
                new SqlParameter("@codeno", codeNo), new SqlParameter("@value", "Yes")
            });
        }

        doWrite("{ \"status\": \"success\" }");
    }

    /// <summary>
    /// Only P28 and P31 have detail lines. Any other point gets a failed JSON reply.
    /// </summary>
    private void doGetPointDtls()
    {
        var point = Qs["point"];
        switch (point)
        {
            case "P28":
            case "P31":
                doGetPointDtlsP28_31(point);
                break;

            default:
                doWrite("{ \"status\": \"failed\", \"error\":\"Invalid call or arguments.\" }");
                break;
        }
    }

    /// <summary>
    /// Returns this point's stored lines in Id order, shaped as {"P28": [...]}. The table is
    /// serialized and parsed back as a JArray so it can be nested under the point key.
    /// </summary>
    private void doGetPointDtlsP28_31(string point)
    {
        var period = Qs["period"];
        // period is sent as query text, and the comparison with [Period] is done by SQL Server.
        string cmdTxt = "SELECT * FROM dbo.tbl_gst_GSTR2B_layout2Dtls WHERE [CodeNo]=@codeno And [Period]=@period And Point=@point ORDER BY Id";

        dcn = new dataConnSQL(sSoftwares.SOFT_GST, year);
        var ds = dcn.FillDataset(cmdTxt, CommandType.Text, new SqlParameter[] {
            new SqlParameter("@codeno", codeNo), new SqlParameter("@period", period), new SqlParameter("@point", point)
        });
        ds.Tables[0].TableName = point.ToString();
        ds.AcceptChanges();

        string finalJson = null;
        finalJson = JsonConvert.SerializeObject(ds.Tables[0]);
        var jObject = new JObject();
        jObject.Add(point.ToString(), JsonConvert.DeserializeObject<JArray>(finalJson));
        finalJson = JsonConvert.SerializeObject(jObject);

        doWrite(finalJson);
    }

    /// <summary>
    /// Only P28 and P31 can be saved. Any other point gets a failed JSON reply.
    /// </summary>
    private void doUpdate()
    {
        var point = Qs["point"];
        switch (point)
        {
            case "P28":
            case "P31":
                doUpdateP28_31(point);
                break;

            default:
                doWrite("{ \"status\": \"failed\", \"error\":\"Invalid call or arguments.\" }");
                break;
        }
    }

    /// <summary>
    /// Returns the reason saved for a period and point. ExecuteScalar gives the first column of the
    /// first row. Adding "" turns a missing row (null) or a NULL Reason (DBNull) into "", so the
    /// reply holds a string in every case.
    /// </summary>
    private void doGetReason()
    {
        string json = null;
        using (Stream receiveStream = Request.InputStream)
        {
            json = new StreamReader(receiveStream).ReadToEnd();
        }

        var jsonData = JsonConvert.DeserializeObject<JObject>(json);

        var period = jsonData.Property("period").Value.ToObject<int>();
        var point = jsonData.Property("point").Value.ToObject<string>();

        dcn = new dataConnSQL(sSoftwares.SOFT_GST, year);

        // A null point is sent as an empty string rather than NULL.
        var cmdTxt = "SELECT Reason FROM tbl_gst_GSTR2B_layout2Dtls WHERE [CodeNo]=@codeno And [Period]=@period And [Point]=@point";
        var objResult = dcn.ExecuteScalar(cmdTxt, CommandType.Text, new SqlParameter[] {
            new SqlParameter("@codeno", codeNo), new SqlParameter("@period", period), new SqlParameter("@point", point ?? string.Empty)
        });

        doWrite("{ \"status\": \"success\", \"reason\": " + JsonConvert.SerializeObject(objResult + "") + " }");
    }

    /// <summary>
    /// Saves a reason by deleting every row of tbl_gst_GSTR2B_layout2Dtls for this code number,
    /// period and point, then inserting a single row with Id 1. The delete also removes any detail
    /// lines that doUpdateP28_31 stored under the same point. The two statements run separately,
    /// outside any transaction.
    /// </summary>
    private void doUpdateReason()
    {
        string json = null;
        using (Stream receiveStream = Request.InputStream)
        {
            json = new StreamReader(receiveStream).ReadToEnd();
        }

        var jsonData = JsonConvert.DeserializeObject<JObject>(json);

        var period = jsonData.Property("period").Value.ToObject<int>();
        var point = jsonData.Property("point").Value.ToObject<string>();
        var reason = jsonData.Property("reason").Value.ToObject<string>();

        dcn = new dataConnSQL(sSoftwares.SOFT_GST, year);

        var cmdTxt = "DELETE FROM tbl_gst_GSTR2B_layout2Dtls WHERE [CodeNo]=@codeno And [Period]=@period And [Point]=@point";
        dcn.ExecuteNonQuery(cmdTxt, CommandType.Text, new SqlParameter[] {
            new SqlParameter("@codeno", codeNo), new SqlParameter("@period", period), new SqlParameter("@point", point ?? string.Empty)
        });

        // A blank reason only clears the row. A null reason throws at Trim after the delete has
        // already run.
        if ( ! string.IsNullOrEmpty(reason.Trim()) )
        {
            cmdTxt = "INSERT INTO tbl_gst_GSTR2B_layout2Dtls( [Id], [CodeNo], [Period], [Point], [Reason] ) VALUES(1, @codeno, @period, @point, @reason);";

            dcn.ExecuteNonQuery(cmdTxt, CommandType.Text, new SqlParameter[] {
                new SqlParameter("@codeno", codeNo), new SqlParameter("@period", period),
                new SqlParameter("@point", point ?? string.Empty), new SqlParameter("@reason", reason)
            });
        }

        doWrite("{ \"status\": \"success\" }");
    }

    /// <summary>
    /// Saves the P28 or P31 detail lines. Each posted object becomes one row with Id 1, 2, 3 and so
    /// on, in posted order. The rows replace the stored set inside a transaction, and a final
    /// delete removes lines that carry no data. For example, {desc:"", iamt:"0", camt:"12.5"} keeps
    /// only Camt 12.5. {desc:"", iamt:"abc"} ends up with all fields null and is removed.
    /// </summary>
    private void doUpdateP28_31(string point)
    {
        string json = null;
        using (Stream receiveStream = Request.InputStream)
        {
            json = new StreamReader(receiveStream).ReadToEnd();
        }

        var jsonData = JsonConvert.DeserializeObject<JObject>(json);

        var dtls = new JArray();

        // The array key depends on the point: p28Dtls or p31Dtls.
        if (point == "P28")
            dtls = jsonData.Property("p28Dtls").Value.ToObject<JArray>();
        else if (point == "P31")
            dtls = jsonData.Property("p31Dtls").Value.ToObject<JArray>();
            
        // The column names must match tbl_gst_GSTR2B_layout2Dtls, because the bulk copy below maps
        // every column by its name.
        DataTable dt = new DataTable();
        dt.Columns.AddRange(new DataColumn[] {
                new DataColumn("Id", typeof(int)),
                new DataColumn("CodeNo", typeof(string)), new DataColumn("Period",typeof(int)), new DataColumn("Point", typeof(string)),
                new DataColumn("Description",typeof(string)), new DataColumn("Iamt",typeof(decimal)), new DataColumn("Camt",typeof(decimal)),
                new DataColumn("Samt",typeof(decimal)), new DataColumn("CSamt",typeof(decimal))
            });
            // The default value fills Point in every new row, so the loop doesn't set it.
            dt.Columns["Point"].DefaultValue = point;

        // P31 lines also carry AddLess and ActPeriod, which are stored as text.
        if( point == "P31")
        {
            dt.Columns.Add("AddLess", typeof(string));
            dt.Columns.Add("ActPeriod", typeof(string));
        }

        dt.AcceptChanges();

        for (int i = 0; i < dtls.Count; i++)
        {
            var obj = (JObject)dtls[i];
            var dr = dt.NewRow();
            dr["CodeNo"] = codeNo;
            // Every row needs "period" in the body. If it is missing, the method throws before any
            // delete runs.
            dr["Period"] = jsonData.Property("period").Value.ToObject<int>();
            dr["Id"] = i + 1;

            // An empty or missing desc leaves Description as DBNull.
            if (obj.Property("desc") != null && (!string.IsNullOrEmpty(obj.Property("desc").Value.ToObject<string>())))
                dr["Description"] = obj.Property("desc").Value.ToObject<string>();

            // TryParse sets num to 0 when it fails, so a value from one amount never carries over
            // to the next.
            decimal num = 0.0m;

            if (obj.Property("iamt") != null && obj.Property("iamt").Value != null)
            {
                // Adding "" turns the token into text: a JSON null gives "", which fails to parse
                // and leaves the amount null. Zero is also left null, so it counts as empty in the
                // cleanup below.
                Decimal.TryParse(obj.Property("iamt").Value + "", out num);
                if( num != 0)
                    dr["Iamt"] = num;
            }

            if (obj.Property("camt") != null && obj.Property("camt").Value != null)
            {
                Decimal.TryParse(obj.Property("camt").Value + "", out num);
                if (num != 0)
                    dr["Camt"] = num;
            }

            if (obj.Property("samt") != null && obj.Property("samt").Value != null)
            {
                Decimal.TryParse(obj.Property("samt").Value + "", out num);
                if (num != 0)
                    dr["Samt"] = num;
            }

            if (obj.Property("csamt") != null && obj.Property("csamt").Value != null)
            {
                Decimal.TryParse(obj.Property("csamt").Value + "", out num);
                if (num != 0)
                    dr["CSamt"] = num;
            }

            if (point == "P31")
            {
                // Adding "" stores the token's text. A JSON null becomes an empty string, not
                // DBNull.
                if (obj.Property("adls") != null)
                    dr["AddLess"] = obj.Property("adls").Value + "";

                if (obj.Property("acpr") != null)
                    dr["ActPeriod"] = obj.Property("acpr").Value + "";
            }


            dt.Rows.Add(dr);
        }


        // Saving replaces all lines for this code, period and point. The following bulk copy
        // writes the new set, in the same transaction as the delete.
        var cmdTxt = "DELETE FROM tbl_gst_GSTR2B_layout2Dtls WHERE [CodeNo]=@codeno And [Period]=@period And [Point]=@point";

        dcn = new dataConnSQL(sSoftwares.SOFT_GST, year);
        using (var con = new SqlConnection(dcn.ConStrg))
        {
            con.Open();
            var tran = con.BeginTransaction();
            var cmd = new SqlCommand(cmdTxt, con, tran);
            cmd.Parameters.AddRange(new SqlParameter[] {
                new SqlParameter("@codeno", codeNo), new SqlParameter("@period", jsonData.Property("period").Value.ToObject<int>()), new SqlParameter("@point", point)
            });
            cmd.ExecuteNonQuery();

            using (var sqlBulk = new SqlBulkCopy(con, SqlBulkCopyOptions.Default, tran))
            {
                // Maps every DataTable column, including the two P31 columns when they exist, to
                // the destination column with the same name.
                foreach (DataColumn col in dt.Columns)
                    sqlBulk.ColumnMappings.Add(col.ColumnName, col.ColumnName);

                sqlBulk.DestinationTableName = "tbl_gst_GSTR2B_layout2Dtls";
                sqlBulk.WriteToServer(dt);
            }

            tran.Commit();
        }

        cmdTxt = "DELETE FROM tbl_gst_GSTR2B_layout2Dtls WHERE [CodeNo]=@codeno And [Period]=@period And [Point]=@point And Isnull(Iamt,0)=0 And Isnull(Camt,0)=0 And Isnull(Samt,0)=0 And Isnull(CSamt,0)=0 And Isnull(Description,'')=''";

        dcn = new dataConnSQL(sSoftwares.SOFT_GST, year);
        dcn.ExecuteNonQuery(cmdTxt, CommandType.Text, new SqlParameter[] {
            new SqlParameter("@codeno", codeNo), new SqlParameter("@period", jsonData.Property("period").Value.ToObject<int>()), new SqlParameter("@point", point)
        });

        doWrite("{\"status\": \"success\"}");
    }

    private void doInit()
    {
        var pCodeNo = Session["GstCodeNo"].ToString();

        var ds = new DataSet();

        var dc = new EvraNia.Function.Function();

        // The connection string comes from a different helper than the one the other handlers use,
        // but the year it is given is the same.
        var conString = dc.GetDatabaseString(sSoftwares.SOFT_GST, this.year);

        using (var con = new System.Data.SqlClient.SqlConnection(conString))
        {
            con.Open();
            var cmd = new System.Data.SqlClient.SqlCommand("usp_gst_GSTR2B_layout2", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@codeNo", pCodeNo));
            // The command timeout is counted in seconds.
            cmd.CommandTimeout = 300000;
            var da = new SqlDataAdapter(cmd);
            da.Fill(ds);

            con.Close();
        }

        // Json.NET writes these as the keys "LayOut" and "Options". Any further tables keep the
        // default names that Fill gives them, such as "Table2".
        ds.Tables[0].TableName = "LayOut";
        ds.Tables[1].TableName = "Options";

        var finalJson = JsonConvert.SerializeObject(ds);
        doWrite(finalJson);
    }

    /// <summary>
    /// The one-argument form always ends the response after writing.
    /// </summary>
    private void doWrite(string pText)
    {
        doWrite(pText, true);
    }

    /// <summary>
    /// Clears anything already buffered and writes pText as application/json. pText must already be
    /// valid JSON, because it is written unchanged. Callers inside try blocks pass false and end
    /// the response in their finally block.
    /// </summary>
    private void doWrite(string pText, bool pEndResponse)
    {
        Response.Clear();
        Response.ContentType = "application/json";
        Response.Write(pText);
        if (pEndResponse) Response.End();
    }
}
