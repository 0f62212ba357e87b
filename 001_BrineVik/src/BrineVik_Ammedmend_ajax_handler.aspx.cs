/*
 * Handles AJAX requests for an amendment screen that imports up to twelve monthly Excel uploads,
 * compares them with invoice data held by the software, and lets the user review, correct and
 * transfer the differences. Page_Load copies the request parameters into nvc, reads the client
 * code and branch, and dispatches on the action parameter to one handler. Handlers call stored
 * procedures or ClsXLimport helpers, give the returned DataSet tables fixed names, and answer with
 * a JSON envelope carrying a status field. The answer goes out through writeToEnd, which ends the
 * request. The fields json, codeNo, BranchId, period and nvc carry state between Page_Load, the
 * handler and the helpers during one request.
 */
using EvraNia.Function;
using GSTExtLib;
using GSTExtLib.GST.Client;
using ICSharpCode.SharpZipLib.Core;
using ImportExportLibrary;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Web;
using System.Web.Profile;
using System.Web.SessionState;
using File = System.IO.File;

public class BrineVik_Ammedmend_ajax_handler : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Response body built by the handlers; impamdXL treats an empty value after its month loop as
    /// "no invalid month found".
    /// </summary>
    string json = string.Empty;
    /// <summary>
    /// Client code read from session in Page_Load and passed to every stored procedure as the
    /// client key.
    /// </summary>
    string codeNo = string.Empty;
    string _action = string.Empty;
    /// <summary>
    /// Copy of Request.Params, which merges query string, form fields, cookies and server
    /// variables, so a key may come from any of them.
    /// </summary>
    NameValueCollection nvc;
    int year;
    int period;
    int dataimported;
    /// <summary>
    /// Branch used by runMismatchquery and MoveSoftDataToTemp; set from the branchId parameter when
    /// present, otherwise from session.
    /// </summary>
    string BranchId = "";
    protected new DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected new HttpApplication ApplicationInstance
    {
        get { return Context.ApplicationInstance; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // HttpCacheability.Server lets the response be cached at the server while sending no-cache
        // headers to browsers and proxies.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        nvc = new NameValueCollection(Request.Params);
        _action = nvc["action"];
        // writeToEnd calls Response.End, so a missing action stops the request here and the switch
        // below is not reached.
        if (string.IsNullOrEmpty(_action))
            writeToEnd("Invalid use of url !");

        // Throws if the session has no client code, before any handler runs.
        codeNo = Session["GstCodeNo"].ToString();

        // A branchId parameter is stored in session so later requests that omit it reuse the same
        // branch.
        try
        {
            if (!string.IsNullOrEmpty(nvc["branchId"]))
            {
                BranchId = nvc["branchId"].ToString();
                Session["BranchId"] = BranchId;
            }
            // If the session value is null, ToString throws and the catch below runs instead.
            BranchId = Session["BranchId"].ToString();
        }
        catch
        {
            // Reached when Session["BranchId"] is absent; the branch is taken from the request if
            // given, otherwise BranchId stays "".
            if (!string.IsNullOrEmpty(nvc["branchId"]))
            {
                BranchId = nvc["branchId"].ToString();
                Session["BranchId"] = BranchId;
            }
        }

        // Action names are matched case-sensitively; an unknown action answers with "->".
        switch (_action)
        {
            case "getMisMatchGrdDtl":
                getMisMatchGrdDtl();
                break;

            case "impamdXL":
                impamdXL();
                break;

            case "ShowMismatchSummary":
                ShowMismatchSummary();
                break;

            case "createMismatch":
                createMismatch();
                break;

            case "DetailMisMatch":
                DetailMisMatch();
                break;

            case "setselection":
                setSelectionToTransfer();
                break;

            case "SaveMisMatch":
                SaveMisMatch();
                break;

            case "SaveMisMatchBulk":
                SaveMisMatchBulk();
                break;

            case "validateTransfer_amd":
                validateTransfer_amd();
                break;

            case "resolvetransfer_amd":
                resolvetransfer_amd();
                break;

            case "createMismatch_Monthwise":
                createMismatch_Monthwise();
                break;

            // Both correction actions use the same stored procedure and differ only in the
            // @action_type value passed.
            case "saveCorrection":
                Correction_Trans("SavAction");
                break;

            case "RollbackCorrection":
                Correction_Trans("RollbackAction");
                break;

            default:
                writeToEnd("->");
                break;
        }
    }

    /// <summary>
    /// Runs the correction save or rollback for one period through
    /// usp_gst_XL_MismatchReportB2CS_Annual. The year, period, type and Correction parameters are
    /// required; if any is missing, int.Parse or ToString throws and the caller gets a failed
    /// status with the simplified message.
    /// </summary>
    private void Correction_Trans(string action_type)
    {
        try
        {
            // Local year shadows the unused class field; the field period is set instead, so later
            // code in this request sees it.
            int year = int.Parse(nvc["year"]);

            period = int.Parse(nvc["period"].ToString());

            Database db = null;
            db = new EvraNia.Function.Function().GetDatabaseConnection(DB.ID, year);
            DbCommand cmd = null;
            // DB.ID plus the year selects the per-year database, so each financial year has its
            // own data.
            cmd = db.GetStoredProcCommand("[usp_gst_XL_MismatchReportB2CS_Annual]");
            db.AddInParameter(cmd, "@action_type", DbType.String, action_type);
            db.AddInParameter(cmd, "@period", DbType.Int16, period);
            db.AddInParameter(cmd, "@codeno", DbType.String, codeNo);
            db.AddInParameter(cmd, "@finyear", DbType.Int32, year);
            db.AddInParameter(cmd, "@type", DbType.String, nvc["type"].ToString());
            db.AddInParameter(cmd, "@Action", DbType.String, nvc["Correction"].ToString());

            new dataConnSQLGST().ExecuteNonQuery(DB.ID, year, cmd);
            json = "{ \"status\":\"success\" }";
        }
        catch (Exception errj)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(errj.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Loads month-by-month mismatch data for a return type and returns every result table with a
    /// name the client can address.
    /// </summary>
    private void createMismatch_Monthwise()
    {
        int year = int.Parse(nvc["year"]);
        period = int.Parse(nvc["period"].ToString());
        try
        {
            DataSet ds = new DataSet();
            string dbPath = new EvraNia.Function.Function().GetDatabaseString(DB.ID, Convert.ToInt32(year));
            using (SqlConnection cnn = new SqlConnection(dbPath))
            {
                cnn.Open();
                try
                {
                    // The B2CS annual procedure is the default; types AT and NIL switch to the
                    // advance procedure with their own action names, compared case-insensitively.
                    string storedProc = "usp_gst_XL_MismatchReportB2CS_Annual";
                    string actionType = "MisMatchSale_monthly";
                    if (nvc["type"].ToString().ToUpper() == "AT")
                    {
                        storedProc = "usp_gst_XL_MismatchReportAdv_Annual";
                        actionType = "MisMatchAdv_monthly";
                    }

                    if (nvc["type"].ToString().ToUpper() == "NIL")
                    {
                        storedProc = "usp_gst_XL_MismatchReportAdv_Annual";
                        actionType = "MisMatchNil_monthly";
                    }

                    SqlCommand cmd = new SqlCommand(storedProc, cnn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@action_type", actionType));
                    cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@finyear", year));
                    cmd.Parameters.Add(new SqlParameter("@period", period));
                    cmd.Parameters.Add(new SqlParameter("@supplytype", "out"));
                    cmd.Parameters.Add(new SqlParameter("@Source", "E"));
                    cmd.Parameters.Add(new SqlParameter("@type", nvc["type"]));
                    cmd.CommandTimeout = 240;
                    new dataConnSQLGST().Fill(cmd, ds);
                }
                catch (Exception err)
                {
                    // Rethrows with the message only, which the outer catch turns into a failed
                    // status.
                    throw new Exception(err.Message);
                }
                // Closes the connection opened above; the Fill call builds its own command run
                // through dataConnSQLGST.
                cnn.Close();
            }
            JsonSerializerSettings sett = new JsonSerializerSettings();
            sett.Formatting = Formatting.None;
            sett.NullValueHandling = NullValueHandling.Include;

            // Table 0 lists the periods; each following pair of tables holds one period's rows and
            // then its totals, in the same order as the rows of table 0.
            ds.Tables[0].TableName = "tblAllPeriods";
            int j = 1;
            if (ds.Tables.Count > 1)
            {
                // Example: period rows 04 and 05 name tables 1 to 4 as tbl_04, tbltotal_04, tbl_05
                // and tbltotal_05. The loop assumes two tables per period row exist.
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    ds.Tables[j].TableName = "tbl_" + ds.Tables[0].Rows[i]["Period"].ToString();
                    j = j + 1;

                    ds.Tables[j].TableName = "tbltotal_" + ds.Tables[0].Rows[i]["Period"].ToString();
                    j = j + 1;
                }
            }

            json = JsonConvert.SerializeObject(ds, sett);
            // tottable tells the client how many tables to read back, including tblAllPeriods.
            json = "{ \"status\":\"success\", \"tottable\": " + ds.Tables.Count.ToString() + ", \"data\": " + json + " }";
        }
        catch (Exception errj)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(errj.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Transfers the posted selection without answering, then runs the pre-transfer validation and
    /// returns the problems found as tables.
    /// </summary>
    private void validateTransfer_amd()
    {
        // Ends the request with a failed status when any of the four parameters is missing or
        // empty.
        checkMendatoryValues("year", "period", "amdperiod", "amdYear");

        try
        {
            string isFor = string.Empty;
            if (nvc["isFor"] != null)
                isFor = nvc["isFor"].ToString();
            // "Excel" in any letter case becomes "XLImp"; isFor is not used further in this
            // method.
            if (isFor.ToLower() == "Excel".ToLower())
                isFor = "XLImp";

            // Passing false makes setSelectionToTransfer skip the permission-based deletes and its
            // own response, so this method still writes the reply. It also consumes the request
            // body.
            setSelectionToTransfer(false);
            Gst_XLimport.ClsXLimport xl = new Gst_XLimport.ClsXLimport();
            DataTable dt = new DataTable();
            string Source = "";
            // Credit and debit note types CRDR_RD and CRDR_URD validate against source "Credit
            // Note"; all other types use "Sales".
            if (nvc["mismatch_type"].ToString().ToLower() == "CRDR_RD".ToLower() || nvc["mismatch_type"].ToString().ToLower() == "CRDR_URD".ToLower())
            {
                Source = "Credit Note";
                // Only registered-party notes get the GSTIN check; dt stays an empty table for
                // CRDR_URD and sales.
                if (nvc["mismatch_type"].ToString().ToLower() == "CRDR_RD".ToLower())
                {
                    // FindDuplicate returns notes whose GSTIN differs from the one on the linked
                    // invoice, with the invoice's GSTIN and month in each row.
                    dt = xl.checkgstin_mismatchamd_crdr(Session["gstCodeNo"].ToString(), Convert.ToInt16(nvc["year"].ToString()), nvc["amdperiod"].ToString(), nvc["Period"].ToString(), "FindDuplicate",nvc["amdYear"].ToString()).Tables[0];
                    dt.TableName = "invalidGSTIN";
                    dt.Columns.Add("Error");
                    foreach (DataRow r in dt.Rows)
                    {
                        // Builds one readable message per row from InvoiceNo, GSTIN_inv and
                        // Month_Name for display on the client.
                        r["Error"] = "GSTIN no. is wrong. As per our database for invoice no. (" + r["InvoiceNo"].ToString() + ") GSTIN is  ("+r["GSTIN_inv"].ToString()+")   in Period (" + r["Month_Name"].ToString() + ")";
                    }
                }
            }
            else
            {
                Source = "Sales";
            }
            // Mode "1" runs validation only; resolvetransfer_amd calls the same method with mode
            // "2".
            DataSet ds = xl.ValidateResolveData_BeforeTransferToGST(Session["gstCodeNo"].ToString(), Convert.ToInt16(nvc["year"].ToString()), nvc["amdperiod"].ToString(), nvc["mismatch_type"].ToString(), Source, "1");
            ds.Tables[0].TableName = "InvalidTaxCalc";
            // Merge adds invalidGSTIN as a second table next to InvalidTaxCalc, so the client sees
            // both lists in one reply.
            if (dt.Rows.Count > 0)
                ds.Merge(dt);
            JsonSerializerSettings sett = new JsonSerializerSettings();
            sett.Formatting = Formatting.None;
            sett.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(ds, sett);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception errj)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(errj.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Calls the same ClsXLimport routine as validateTransfer_amd, using the same Source rule but
    /// mode "2". Its result is discarded, and success is reported whenever no exception is raised.
    /// </summary>
    private void resolvetransfer_amd()
    {
        checkMendatoryValues("year", "period", "amdperiod", "amdYear");
        try
        {
            string Source = "";
            if (nvc["mismatch_type"].ToString().ToLower() == "CRDR_RD".ToLower() || nvc["mismatch_type"].ToString().ToLower() == "CRDR_URD".ToLower())
                Source = "Credit Note";
            else
                Source = "Sales";

            Gst_XLimport.ClsXLimport xl = new Gst_XLimport.ClsXLimport();
            xl.ValidateResolveData_BeforeTransferToGST(Session["gstCodeNo"].ToString(), Convert.ToInt16(nvc["year"].ToString()), nvc["amdperiod"].ToString(), nvc["mismatch_type"].ToString(), Source, "2");

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception errj)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(errj.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Saves many original-invoice numbers at once: the posted DataSet's first table goes into a
    /// scratch table in tempdb, the stored procedure reads it by name, and then the table is
    /// dropped.
    /// </summary>
    private void SaveMisMatchBulk()
    {
        try
        {
            int year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"].ToString());

            string strContent = string.Empty;
            using (var reader = new StreamReader(Request.InputStream))
            {
                strContent = reader.ReadToEnd();
            }
            // The body must be a JSON DataSet; its first table supplies the rows to save.
            DataSet ds = JsonConvert.DeserializeObject<DataSet>(strContent);

            string dbPath = new EvraNia.Function.Function().GetDatabaseString(DB.ID, year);
            Database db = null;
            db = new EvraNia.Function.Function().GetDatabaseConnection(DB.ID, year);
            // Scratch table name is "TblMis" plus the first five characters of the session ID, so
            // concurrent sessions normally use different tables.
            string TblFrom = "TblMis" + System.Web.HttpContext.Current.Session.SessionID.ToString().Substring(0, 5);
            // Column list for the scratch table: an integer row id and the original invoice
            // number, both nullable.
            string TblMis = "[rowid] [int] NULL,[OrgInum] [varchar](100) COLLATE database_default NULL";

            // The drop sits in TRY/CATCH so a table that does not yet exist raises no error before
            // CREATE runs.
            string strcom = "BEGIN TRY	EXEC ('DROP Table [tempdb].[dbo].[" + TblFrom + "]') END TRY BEGIN CATCH END CATCH "
                                + " CREATE TABLE [tempdb].[dbo].[" + TblFrom + "]( " + TblMis + " ) ";
            DbCommand cmdtxt = db.GetSqlStringCommand(strcom);
            cmdtxt.CommandTimeout = 7200;
            db.ExecuteNonQuery(cmdtxt);

            // SqlBulkCopy without column mappings maps columns by position, so the posted table's
            // first two columns must line up with rowid and OrgInum.
            InsertBulk(ds.Tables[0], dbPath, TblFrom);

            cmdtxt = null;
            cmdtxt = db.GetStoredProcCommand("[Usp_Gst_XL_MatchMisMatch_DetailAmd]");
            db.AddInParameter(cmdtxt, "@action_type", DbType.String, "SaveMisMatchBulk");
            db.AddInParameter(cmdtxt, "@period", DbType.Int16, period);
            db.AddInParameter(cmdtxt, "@client_Id", DbType.String, codeNo);
            db.AddInParameter(cmdtxt, "@finyear", DbType.Int32, year);
            // @fieldValue carries the scratch table name, not a value, for the SaveMisMatchBulk
            // action.
            db.AddInParameter(cmdtxt, "@fieldValue", DbType.String, TblFrom);
            new dataConnSQLGST().ExecuteNonQuery(DB.ID, year, cmdtxt);

            cmdtxt = null;
            // Drops the scratch table again once the procedure has read it; this step is skipped
            // if an earlier step throws.
            strcom = "BEGIN TRY	EXEC ('DROP Table [tempdb].[dbo].[" + TblFrom + "]') END TRY BEGIN CATCH END CATCH ";
            cmdtxt = db.GetSqlStringCommand(strcom);
            cmdtxt.CommandTimeout = 7200;
            db.ExecuteNonQuery(cmdtxt);

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception errj)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(errj.Message) + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Bulk-loads dt into tempdb under the given name using the default schema ("tempdb.." form).
    /// The request script timeout and the copy timeout are raised to Int32.MaxValue while rows are
    /// written, and the old script timeout is put back afterwards.
    /// </summary>
    private void InsertBulk(DataTable dt, string Constr, string tablename)
    {
        using (SqlBulkCopy bc = new SqlBulkCopy(Constr))
        {
            bc.DestinationTableName = "tempdb.." + tablename;
            int oldTimeout = HttpContext.Current.Server.ScriptTimeout;
            HttpContext.Current.Server.ScriptTimeout = Int32.MaxValue;
            bc.BulkCopyTimeout = Int32.MaxValue;
            bc.WriteToServer(dt);
            HttpContext.Current.Server.ScriptTimeout = oldTimeout;
            bc.Close();
        }
    }

    /// <summary>
    /// Saves the original invoice number for one mismatch row posted as a JSON object with rowid
    /// and OrgInum.
    /// </summary>
    private void SaveMisMatch()
    {
        try
        {
            int year = int.Parse(nvc["year"]);
            period = int.Parse(nvc["period"].ToString());

            // Runs after year and period are already parsed, so a missing year or period fails at
            // int.Parse and is reported through the catch.
            checkMendatoryValues("year", "period", "supplytype");

            string strContent = string.Empty;
            using (var reader = new StreamReader(Request.InputStream))
            {
                strContent = reader.ReadToEnd();
            }
            JObject data = (JObject)JsonConvert.DeserializeObject(strContent);

            int invoiceid = 0;
            string fieldValue = "";

            // rowid is optional; when it is absent or not an integer, invoiceid stays 0.
            if (data.Property("rowid") != null)
                int.TryParse(((JValue)data.Property("rowid").Value).ToString(), out invoiceid);

            // OrgInum is required, because a missing property gives null and throws. The text
            // "undefined" is removed wherever it appears, so "undefined" becomes "".
            fieldValue = ((JValue)data.Property("OrgInum").Value).ToString().Replace("undefined", "");

            string dbPath = new EvraNia.Function.Function().GetDatabaseString(DB.ID, year);

            using (SqlConnection cnn = new SqlConnection(dbPath))
            {
                cnn.Open();
                SqlCommand cmd = new SqlCommand("[Usp_Gst_XL_MatchMisMatch_DetailAmd]", cnn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@action_type", "SaveMisMatch"));
                cmd.Parameters.Add(new SqlParameter("@client_Id", codeNo));
                cmd.Parameters.Add(new SqlParameter("@period", period));
                cmd.Parameters.Add(new SqlParameter("@autoId", invoiceid));
                cmd.Parameters.Add(new SqlParameter("@finyear", year));
                cmd.Parameters.Add(new SqlParameter("@fieldValue", fieldValue));
                int retVal = new dataConnSQLGST().ExecuteNonQuery(DB.ID, year, cmd);
                // data carries the affected row count returned by ExecuteNonQuery.
                json = "{ \"status\":\"success\", \"data\":\"" + retVal.ToString() + "\" }";
            }
        }
        catch (Exception err)
        {
            // Unlike most handlers, the raw exception message is returned here, not the simplified
            // one.
            json = "{ \"status\":\"failed\", \"data\":\"" + err.Message + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Action entry point: answers the request itself and applies the permission rules.
    /// </summary>
    private void setSelectionToTransfer() { setSelectionToTransfer(true); }
    /// <summary>
    /// Transfers the posted selection through ClsXLimport. With isimp true it first removes staged
    /// rows the user lacks permission for and writes the reply; with false it only transfers and
    /// leaves the reply to the caller.
    /// </summary>
    private void setSelectionToTransfer(Boolean isimp)
    {
        // All seven parameters are required, including for the validateTransfer_amd path.
        checkMendatoryValues("year", "period", "amdperiod", "supplytype", "type", "mismatch_type", "amdYear");

        string maincontent = string.Empty;
        // The request body is read before the try, so a malformed body fails only at
        // deserialization below.
        using (Stream receiveStream = Request.InputStream)
        {
            StreamReader readStream = new StreamReader(receiveStream);
            maincontent = readStream.ReadToEnd();
        }
        try
        {
            DataSet ds = JsonConvert.DeserializeObject<DataSet>(maincontent);
            Boolean updatepartylist = true;
            if (isimp)
            {
                updatepartylist = false;
                string query = "";
                // No edit permission removes staged update_withzero, delete and update rows;
                // otherwise, no add permission removes staged new rows. If both permissions are
                // granted, nothing is deleted.
                if (nvc["iseditPermission"].ToString().ToLower() == "false")
                {
                    query = "delete from tempdb.dbo.tblGstImportInfo WHERE codeno=@codeno and [guid]=@guid and period=@period and finyear=@finyear"
                                      + " and dtltype in ('update_withzero','delete','update')";

                    // The staged rows are keyed by mismatch_type as guid and amdperiod as period,
                    // matching the values passed to the transfer below.
                    RunQry(Convert.ToInt16(nvc["year"].ToString()), query,
                        new SqlParameter("@codeno", Session["gstCodeNo"].ToString()),
                        new SqlParameter("@guid", nvc["mismatch_type"].ToString()),
                        new SqlParameter("@period", nvc["amdperiod"].ToString()),
                        new SqlParameter("@finyear", nvc["year"].ToString()));
                }
                else if (nvc["isAddPermission"].ToString().ToLower() == "false")
                {
                    query = "delete from tempdb.dbo.tblGstImportInfo WHERE codeno=@codeno and [guid]=@guid and period=@period and finyear=@finyear"
                                      + " and dtltype in ('new')";
                    RunQry(Convert.ToInt16(nvc["year"].ToString()), query,
                        new SqlParameter("@codeno", Session["gstCodeNo"].ToString()),
                        new SqlParameter("@guid", nvc["mismatch_type"].ToString()),
                        new SqlParameter("@period", nvc["amdperiod"].ToString()),
                        new SqlParameter("@finyear", nvc["year"].ToString()));
                }
            }
            Gst_XLimport.ClsXLimport xl = new Gst_XLimport.ClsXLimport();
            // updatepartylist is false when isimp is true and true when it is false.
            xl.TransferSelectedRecords_amd(ds, Session["gstCodeNo"].ToString(), nvc["year"].ToString(), nvc["period"].ToString(), nvc["amdperiod"].ToString(), nvc["supplytype"].ToString(), nvc["type"].ToString(), "Excel", nvc["mismatch_type"].ToString(), isimp, updatepartylist, nvc["amdYear"].ToString());
            json = "{ \"status\":\"success\", \"data\":\"done\" }";
        }
        catch (Exception errj2)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + errj2.Message + "\" }";
        }
        if (isimp)
            writeToEnd(json);
    }

    /// <summary>
    /// Runs one SQL text command in its own transaction on the year's database. On error it rolls
    /// back and ends the request with a failed status.
    /// </summary>
    private void RunQry(int _Year, string qry, params SqlParameter[] parameters)
    {
        string dbPath = new EvraNia.Function.Function().GetDatabaseString(DB.ID, _Year);
        using (SqlConnection conn = new SqlConnection(dbPath))
        {
            conn.Open();
            using (SqlTransaction Tran = conn.BeginTransaction())
            {
                try
                {
                    SqlCommand cmd = new SqlCommand(qry, conn, Tran);
                    cmd.CommandTimeout = 300;
                    cmd.CommandType = CommandType.Text;
                    if (parameters != null)
                        cmd.Parameters.AddRange(parameters);
                    cmd.ExecuteNonQuery();
                    Tran.Commit();
                }
                catch (Exception ex3)
                {
                    Tran.Rollback();
                    json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex3.Message) + "\"}";
                    writeToEnd(json);
                }
            }
            conn.Close();
        }
    }

    /// <summary>
    /// Returns the detail rows of one invoice for the mismatch dialog; invoiceid and flag must be
    /// present as well as the checked parameters.
    /// </summary>
    private void DetailMisMatch()
    {
        checkMendatoryValues("year", "period", "supplytype", "type");

        try
        {
            string Type = "";
            // Advance types map to descriptive labels; every other type, including b2b, b2cl, b2cs
            // and exp, is passed through unchanged.
            if (nvc["type"].ToString().ToLower() == "MisMatchAdvanceInv".ToLower())
                Type = "Advance payment invoice Issued";
            else if (nvc["type"].ToString().ToLower() == "MisMatchAdvance".ToLower())
                Type = "Advance payment invoice pending";
            else if (nvc["type"].ToString().ToLower() == "b2b".ToLower() || nvc["type"].ToString().ToLower() == "b2cl".ToLower() ||
                    nvc["type"].ToString().ToLower() == "b2cs".ToLower() || nvc["type"].ToString().ToLower() == "exp".ToLower())
                Type = nvc["type"].ToString();
            else
                Type = nvc["type"].ToString();

            string flag = "";

            // Flags 1, 2 and 3 become Added, Edited and Missing; any other value leaves flag
            // empty.
            if (nvc["flag"].ToString() == "1")
                flag = "Added";

            if (nvc["flag"].ToString() == "2")
                flag = "Edited";

            if (nvc["flag"].ToString() == "3")
                flag = "Missing";

            Gst_XLimport.ClsXLimport xl = new Gst_XLimport.ClsXLimport();
            DataSet ds = xl.CreateMismatchXL_Amd(Session["gstCodeNo"].ToString(), nvc["year"].ToString(), nvc["period"].ToString(), "out", "DetailMisMatch", nvc["invoiceid"].ToString(), Type, "Excel", Gst_XLimport.ClsXLimport.ExecutionSource.Software, false, flag);

            // For edited invoices the single result table is split by its source column: Excel
            // rows become detailInvoice1 and Software rows become detailInvoice, so both versions
            // can be shown side by side.
            if(nvc["flag"].ToString()=="2")
            {
                DataView dv = ds.Tables[0].DefaultView;
                dv.RowFilter = "source='Excel'";
                DataTable newDtExcel = dv.ToTable();
                newDtExcel.TableName = "detailInvoice1";

                // The same DefaultView is reused; setting RowFilter again replaces the Excel
                // filter.
                dv = ds.Tables[0].DefaultView;
                dv.RowFilter = "source='Software'";
                DataTable newDtSoftware = dv.ToTable();
                newDtSoftware.TableName = "detailInvoice";

                // The unsplit table is removed before the two filtered copies are merged in under
                // their new names.
                ds.Tables.RemoveAt(0);
                ds.Merge(newDtExcel);
                ds.Merge(newDtSoftware);
            }
            else
                ds.Tables[0].TableName = "detailInvoice";
                

            JsonSerializerSettings sett = new JsonSerializerSettings();
            sett.Formatting = Formatting.None;
            sett.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(ds, sett);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception errj)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + errj.Message + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Lists the mismatches for one return type as new, missing, edited and detail tables.
    /// </summary>
    private void createMismatch()
    {
        checkMendatoryValues("year", "period", "supplytype", "type");

        string action = "";
        string Type = "";

        // Types are matched case-insensitively. b2b, b2cl, b2cs, exp, nil and at share the
        // MisMatchSale action, and the two note types share MisMatchCrDr. An unlisted type leaves
        // action and Type empty.
        if (nvc["type"].ToString().ToLower() == "MisMatchAdvanceInv".ToLower())
        {
            action = "MisMatchAdvanceInv";
            Type = "Advance payment invoice Issued";
        }
        else if (nvc["type"].ToString().ToLower() == "MisMatchAdvance".ToLower())
        {
            action = "MisMatchAdvance";
            Type = "Advance payment invoice pending";
        }

        else if (nvc["type"].ToString().ToLower() == "b2b".ToLower() || nvc["type"].ToString().ToLower() == "b2cl".ToLower() ||
                 nvc["type"].ToString().ToLower() == "b2cs".ToLower() || nvc["type"].ToString().ToLower() == "exp".ToLower() ||
                 nvc["type"].ToString().ToLower() == "nil".ToLower() || nvc["type"].ToString().ToLower() == "at".ToLower())
        {
            action = "MisMatchSale";
            Type = nvc["type"].ToString();
        }
        else if (nvc["type"].ToString().ToLower() == "CRDR_RD".ToLower())
        {
            action = "MisMatchCrDr";
            Type = "CRDR_RD";
        }
        else if (nvc["type"].ToString().ToLower() == "CRDR_URD".ToLower())
        {
            action = "MisMatchCrDr";
            Type = "CRDR_URD";
        }

        try
        {
            Gst_XLimport.ClsXLimport xl = new Gst_XLimport.ClsXLimport();
            DataSet ds = xl.CreateMismatchXL_Amd(Session["gstCodeNo"].ToString(), nvc["year"].ToString(), nvc["period"].ToString(), "out", action, "0", Type, "Excel", Gst_XLimport.ClsXLimport.ExecutionSource.Software, false, nvc["amdYear"].ToString(),"");
            // Tables are named by position, and only as many as were returned; for example, two
            // tables become newInvoice and missingInvoice.
            ds.Tables[0].TableName = "newInvoice";
            if (ds.Tables.Count > 1)
                ds.Tables[1].TableName = "missingInvoice";
            if (ds.Tables.Count > 2)
                ds.Tables[2].TableName = "editedInvoice";
            if (ds.Tables.Count > 3)
                ds.Tables[3].TableName = "detailInvoice";
            JsonSerializerSettings sett = new JsonSerializerSettings();
            sett.Formatting = Formatting.None;
            sett.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(ds, sett);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception errj)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + errj.Message + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Returns the mismatch summary for the optional Period parameter as table "tbl".
    /// </summary>
    private void ShowMismatchSummary()
    {
        DataSet ds = new DataSet();
        string Period = "";
        if (nvc["Period"] != null)
            Period = nvc["Period"].ToString();

        // An absent Period gives "", which makes runMismatchquery leave out @AmdPeriod.
        runMismatchquery("ShowMismatchSummary",Period, ref ds);
        DataSet json_ds = new DataSet();
        json_ds = ds;
        json_ds.Tables[0].TableName = "tbl";
        JsonSerializerSettings sett = new JsonSerializerSettings();
        sett.Formatting = Formatting.None;
        sett.NullValueHandling = NullValueHandling.Include;
        json = JsonConvert.SerializeObject(json_ds, sett);
        json = "{ \"status\":\"success\", \"data\": " + json + " }";
        writeToEnd(json);
    }

    /// <summary>
    /// Copies the client's invoices, with their items, for one year into temporary storage so the
    /// import can compare against them. A failure ends the request with a failed status.
    /// </summary>
    private void MoveSoftDataToTemp(int _Year)
    {
        string dbPath = new EvraNia.Function.Function().GetDatabaseString(DB.ID, _Year);
        using (SqlConnection conn = new SqlConnection(dbPath))
        {
            conn.Open();
            try
            {
                SqlCommand cmd = new SqlCommand("usp_gst_MoveInvoiceToTempDB", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                cmd.Parameters.Add(new SqlParameter("@year", _Year));
                cmd.Parameters.Add(new SqlParameter("@period", 4));
                cmd.Parameters.Add(new SqlParameter("@BranchId", BranchId));
                // Items are copied with the invoices for the amendment comparison.
                cmd.Parameters.Add(new SqlParameter("@CopyItems", true));//for Amendment need to add items along with invoices
                cmd.CommandTimeout = 300;
                new dataConnSQLGST().ExecuteNonQuery(DB.ID, _Year, cmd);
            }
            catch (Exception ex3)
            {
                json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex3.Message) + "\"}";
                writeToEnd(json);
            }
            conn.Close();
        }
    }

    /// <summary>
    /// Imports the uploaded monthly Excel files one by one, checks each month for mismatches, and
    /// stops at the first month whose import returns invalid rows.
    /// </summary>
    private void impamdXL()
    {
        DataSet ds = new DataSet();
        DataTable gstnDt = new DataTable();
        // Ends the request when nothing was uploaded.
        if (Request.Files.Count == 0)
        {
            json = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
            writeToEnd(json);
        }

        EvraNia.Coffice cof = new EvraNia.Coffice();
        DataRow drv = cof.GetClientDetailDro("Name", codeNo, 0);
        // The client master row must carry a GSTIN; a blank value ends the request before any
        // import.
        string tocid = drv["GSTIN"].ToString();
        if (tocid == "")
        {
            json = "{ \"status\":\"failed\", \"data\":\"Before import, first enter party gstin in master. it cannot be blank !\"}";
            writeToEnd(json);
        }

        try
        {
            // Software data for the neighbouring year is also staged: 2017 adds 2018, and any
            // later year adds the year before.
            MoveSoftDataToTemp(Convert.ToInt16(nvc["year"].ToString()));

            if (nvc["year"].ToString() == "2017") //if policy copy with sales in compgst 2.0
                MoveSoftDataToTemp(Convert.ToInt16(nvc["year"].ToString()) + 1);

            if (Convert.ToInt16(nvc["year"].ToString()) > 2017) //if policy copy with sales in 2016-17
                MoveSoftDataToTemp(Convert.ToInt16(nvc["year"].ToString()) - 1);

            // Clears mismatches left from an earlier import before new files are checked.
            runMismatchquery("DeleteMismatchFound");

            ExcelLib ex = new ExcelLib();
            string fileExt = ".xlsx";
            string dirPathE = Server.MapPath("~/BrineVik/excelAmdFiles");
            if (!Directory.Exists(dirPathE))
                Directory.CreateDirectory(dirPathE);

            // Files are kept in a folder per client code under excelAmdFiles; both levels are
            // created on demand.
            dirPathE = Server.MapPath("~/BrineVik/excelAmdFiles/" + codeNo.ToString());
            if (!Directory.Exists(dirPathE))
                Directory.CreateDirectory(dirPathE);

            string fileName = "GSTR1Data_";
            string fileNameExt = "";

            HttpFileCollection fileCollection = Request.Files;
            bool isfirstImp = true;
            // Months 01 to 12 read the fields fileGSTN_01 to fileGSTN_12; fields that are missing
            // or have no file name are skipped.
            for (int i = 1; i <= 12; i++)
            {
                fileExt = "";
                ds = new DataSet();
                if (fileCollection["fileGSTN_" + i.ToString("00")] != null && fileCollection["fileGSTN_" + i.ToString("00")].FileName != "")
                {
                    // The name test uses Contains, so ".xlsm" anywhere in the file name is
                    // rejected.
                    if (fileCollection["fileGSTN_" + i.ToString("00")].FileName.Contains(".xlsm"))
                        throw new Exception("Choose Correct Excel file format only .xls");

                    // Saved name example: client code C, month 03, amdYear Y gives
                    // GSTR1Data_C_03_Y.xlsx. Any name without ".xlsx" is saved with ".xls".
                    if (fileCollection["fileGSTN_" + i.ToString("00")].FileName.Contains(".xlsx"))
                        fileNameExt = Path.Combine(dirPathE, fileName + codeNo.ToString() + "_" + i.ToString("00") + "_" + nvc["amdYear"].ToString() + ".xlsx");
                    else
                        fileNameExt = Path.Combine(dirPathE, fileName + codeNo.ToString() + "_" + i.ToString("00") + "_" + nvc["amdYear"].ToString() + ".xls");

                    // Guards the combined path before SaveAs writes the upload to disk.
                    if (!IsPathInsideFolder(dirPathE, fileNameExt))
                        throw new Exception("Invalid file name.");

                    //Save the uploaded file to the server   
                    fileCollection["fileGSTN_" + i.ToString("00")].SaveAs(fileNameExt);

                    // Workbooks in .xlsx format are read with the OpenXml reader; .xls files are
                    // read through ExcelLib from the upload stream, and the GSTIN sheet is loaded
                    // from the saved file.
                    if (fileNameExt.Contains(".xlsx"))
                    {
                        fileExt = ".xlsx";
                        FileStream stream = File.Open(fileNameExt, FileMode.Open, FileAccess.Read);
                        Excel.IExcelDataReader reader = Excel.ExcelReaderFactory.CreateOpenXmlReader(stream);
                        ds = reader.AsDataSet();
                        stream.Close();
                    }
                    else
                    {
                        fileExt = ".xls";
                        byte[] excelFile = File.ReadAllBytes(fileNameExt);
                        byte[] buffer = new byte[4096];

                        using (MemoryStream ms = new MemoryStream())
                        {
                            StreamUtils.Copy(fileCollection["fileGSTN_" + i.ToString("00")].InputStream, ms, buffer);

                            ms.Position = 0;
                            ds = ex.FillExcelInDs(ms);
                            gstnDt = ex.FillExcelInTable(fileNameExt, "GSTIN", false);
                        }
                    }

                    DataTable newDt = new DataTable();
                    short IsFor = 0;
                    bool isShowHSNsheet = false;
                    bool isShowB2CS = false;
                    bool isInvoicenoColumn = false;

                    // Template type is picked by sheet names: a b2cl sheet gives 0, a CRDRNOTE
                    // sheet gives 1, and a first sheet named MONSUMM gives 2. Anything else keeps
                    // 0.
                    if (ds.Tables["b2cl"] != null)
                        IsFor = 0; //gstr-1
                    else if (ds.Tables["CRDRNOTE"] != null)
                    {
                        IsFor = 1;//gstr-1
                        // For the credit-note template, a first sheet named GSTIN holds Yes/No
                        // settings. Only its first eleven rows (indexes 0 to 10) are read, and the
                        // loop stops early once all three settings are Yes.
                        if (ds.Tables[0].TableName == "GSTIN")
                        {
                            gstnDt = ds.Tables["GSTIN"];
                            for (int ii = 0; ii < gstnDt.Rows.Count; ii++)
                            {
                                if (ii > 10)
                                    break;
                                else
                                {
                                    if (isShowHSNsheet == true && isShowB2CS != false && isInvoicenoColumn != false)
                                        break;
                                    if (gstnDt.Rows[ii][0].ToString() == "Show HSN Summary Sheet" && gstnDt.Rows[ii][1].ToString() == "Yes")
                                        isShowHSNsheet = true;
                                    if (gstnDt.Rows[ii][0].ToString() == "Show B2CS Summary Sheet" && gstnDt.Rows[ii][1].ToString() == "Yes")
                                        isShowB2CS = true;
                                    if (gstnDt.Rows[ii][0].ToString().ToLower().Contains("Show Original inv. No. column".ToLower()) && gstnDt.Rows[ii][1].ToString() == "Yes")
                                        isInvoicenoColumn = true;
                                }
                            }
                            // The settings sheet is removed so only data sheets reach the
                            // importer.
                            ds.Tables.Remove("GSTIN");
                        }
                    }
                    else if (ds.Tables[0].TableName.ToUpper() == "MONSUMM")
                        IsFor = 2;//gstr-3b

                    GstAmd_XLimport.ClsGSTR1AmdXL gstXL = new GstAmd_XLimport.ClsGSTR1AmdXL(codeNo, i.ToString("00"), nvc["Year"].ToString(), "out", fileExt, isfirstImp, nvc["amdYear"].ToString(), nvc["Period"].ToString());
                    newDt = gstXL.importfromXLtemplate(ds, IsFor, isShowHSNsheet, isShowB2CS, isInvoicenoColumn);

                    // Records the mismatches for this month right after its import, before its
                    // errors are checked.
                    runMismatchquery("CheckMismatchFound", i.ToString("00"));

                    if (newDt.Rows.Count > 0)
                    {
                        JsonSerializerSettings sett = new JsonSerializerSettings();
                        sett.Formatting = Formatting.None;
                        sett.NullValueHandling = NullValueHandling.Include;
                        if (newDt.Rows.Count > 0)
                        {
                            DataSet ds1 = new DataSet();
                            ds1.Tables.Add(newDt);
                            json = JsonConvert.SerializeObject(ds1, sett);
                            // ErrMonth and TemplateType tell the client which file failed and
                            // which template it matched; break leaves the remaining months
                            // unimported.
                            json = "{\"status\":\"invalid\", \"data\": " + json + ", \"ErrMonth\": " + i.ToString("00") + ", \"TemplateType\": " + IsFor + "}";
                            break;
                        }
                    }
                }
            }
            // json still being empty means no month returned invalid rows.
            if (json == "")
                json = "{\"status\":\"valid\", \"data\": \"ok\"}";
        }
        catch (Exception errj)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(errj.Message) + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// True only when filePath resolves to a file directly inside folder. With folder D:\f,
    /// D:\f\a.xls passes, while D:\f\s\a.xls and names using "..\" to leave the folder fail. The
    /// prefix test ignores case, but the directory comparison is ordinal and case-sensitive.
    /// </summary>
    private static bool IsPathInsideFolder(string folder, string filePath)
    {
        string baseDir = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(filePath);
        return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)
            && Path.GetDirectoryName(fullPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar == baseDir;
    }

    /// <summary>
    /// Checks each named parameter in order and ends the request with a failed status naming the
    /// first one that is null or empty.
    /// </summary>
    private void checkMendatoryValues(params string[] List)
    {
        foreach (string _city in List)
            if (String.IsNullOrEmpty(nvc[_city]))
            {
                json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url. Required parameter [" + _city + "] is missing !\"}";
                writeToEnd(json);
            }
    }

    /// <summary>
    /// Returns the mismatch grid. When amdPeriod is given and not "0", that period's mismatches are
    /// deleted and recomputed first, so the grid reflects the latest import.
    /// </summary>
    private void getMisMatchGrdDtl()
    {
        DataSet ds = new DataSet();
        if (nvc["amdPeriod"] != null && nvc["amdPeriod"].ToString() != "0")
        {
            runMismatchquery("DeleteMismatchFound", nvc["amdPeriod"].ToString());
            runMismatchquery("CheckMismatchFound", nvc["amdPeriod"].ToString());
        }
        runMismatchquery("ShowMismatchFound", "", ref ds);
        DataSet json_ds = new DataSet();
        json_ds = ds;
        json_ds.Tables[0].TableName = "tbl";
        JsonSerializerSettings sett = new JsonSerializerSettings();
        sett.Formatting = Formatting.None;
        sett.NullValueHandling = NullValueHandling.Include;
        json = JsonConvert.SerializeObject(json_ds, sett);
        json = "{ \"status\":\"success\", \"data\": " + json + " }";
        writeToEnd(json);
    }

    /// <summary>
    /// Clears anything already buffered, writes content as the whole response body, and stops the
    /// request with Response.End, so the caller's remaining code does not run.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }

    private void runMismatchquery(string actionType) { runMismatchquery(actionType, ""); }
    private void runMismatchquery(string actionType, string amdperiod)
    {
        DataSet ds = new DataSet();
        runMismatchquery(actionType, amdperiod, ref ds);
    }
    /// <summary>
    /// Runs Usp_Gst_XL_AmdMatchMisMatch with the request's Year and Period. Show actions fill ds;
    /// all other actions run as non-query. Errors end the request with a failed status.
    /// </summary>
    private void runMismatchquery(string actionType, string amdperiod, ref DataSet ds)
    {
        string dbPath = new EvraNia.Function.Function().GetDatabaseString(DB.ID, Convert.ToInt32(nvc["Year"].ToString()));
        using (SqlConnection conn = new SqlConnection(dbPath))
        {
            conn.Open();
            try
            {
                SqlCommand cmd = new SqlCommand("Usp_Gst_XL_AmdMatchMisMatch", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@action_type", actionType));
                cmd.Parameters.Add(new SqlParameter("@client_Id", codeNo));
                cmd.Parameters.Add(new SqlParameter("@finyear", nvc["Year"].ToString()));
                cmd.Parameters.Add(new SqlParameter("@period", nvc["Period"].ToString()));
                cmd.Parameters.Add(new SqlParameter("@supplytype", "out"));
                cmd.Parameters.Add(new SqlParameter("@Source", "Excel"));
                cmd.Parameters.Add(new SqlParameter("@BranchId", BranchId));
                // @amdYear is sent only when the request carries amdYear.
                if (nvc["amdYear"] != null)
                    cmd.Parameters.Add(new SqlParameter("@amdYear", nvc["amdYear"].ToString()));
                if (amdperiod != "")
                    cmd.Parameters.Add(new SqlParameter("@AmdPeriod", amdperiod));

                // The summary also needs the client's state code from ClientMaster. B2CS_OrgPeriod
                // is read only when B2CS_CrPeriod is present and must then be present too.
                if (actionType == "ShowMismatchSummary")
                {
                    ClientMaster _cm = new ClientMaster(codeNo, Convert.ToInt32(nvc["Year"].ToString()));
                    string st_code = _cm.GetValue("state_code").ToString();
                    cmd.Parameters.Add(new SqlParameter("@State_cd", st_code));
                    if (nvc["B2CS_CrPeriod"] != null)
                    {
                        cmd.Parameters.Add(new SqlParameter("@B2CS_CrPeriod", nvc["B2CS_CrPeriod"].ToString()));
                        cmd.Parameters.Add(new SqlParameter("@B2CS_OrgPeriod", nvc["B2CS_OrgPeriod"].ToString()));
                    }
                }
                cmd.CommandTimeout = 240;
                // Only the two Show actions return rows; the rest, such as DeleteMismatchFound and
                // CheckMismatchFound, just change data.
                if (actionType == "ShowMismatchFound" || actionType == "ShowMismatchSummary")
                    new dataConnSQLGST().Fill(cmd, ds);
                else
                    new dataConnSQLGST().ExecuteNonQuery(DB.ID, Convert.ToInt32(nvc["Year"].ToString()), cmd);
            }
            catch (Exception err)
            {
                json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(err.Message) + "\"}";
                writeToEnd(json);
            }
            conn.Close();
        }
    }
}
