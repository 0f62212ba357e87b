/*
 * Handles bulk GST requests. Page_Load reads ActionType and the other query values, then either
 * calls a stored procedure or a helper, and replies with JSON or plain text. The bulk actions
 * first check CheckFile2Open, then create one task master row and a set of task-detail rows, and
 * start an external scheduler process in the background. The mail-import paths keep only
 * attachments whose metadata matches the requested period, year and return type, and they cache
 * newly parsed metadata in the database. Cases that do not end the response themselves fall
 * through to the serialisation of the Ds dataset at the end of Page_Load.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using NativeExcel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using EvraNia.Function;
using EvraNia.CommFunctions;
using EvraNia.CoMailer;
using System.IO;
using Ionic.Zip;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Excel;
using Newtonsoft.Json.Bson;



public partial class BrineVik_bulkajax : System.Web.UI.Page
{
    /// <summary>
    /// Data helper bound to the database for the YearId query value. Most cases call
    /// usp_gst_getBulkData or usp_gst_TallyMailUpdate through it, passing parameter names separated
    /// by ~ alongside an object array of values in the same order.
    /// </summary>
    private dataConnSQL dcn;
    /// <summary>
    /// Request.Params, which merges the query string, form fields, cookies and server variables. It
    /// is used where values may be posted rather than put in the URL, as in template edits and
    /// master updates.
    /// </summary>
    private NameValueCollection nvc;
    /// <summary>
    /// Copy of the query string only. The selectors, YearId, Period and ReturnType are read from
    /// here.
    /// </summary>
    private NameValueCollection q;
    private SqlTransaction sqlTransaction;
    /// <summary>
    /// ActionType chooses the switch branch. ReturnType carries the return or form code such as
    /// GSTR1, and in MasterList a value of Y also asks for base64 output. Period and ActionRequired
    /// are passed to the procedures as given.
    /// </summary>
    string ActionType, ReturnType, Period, ActionRequired;
    /// <summary>
    /// Once Page_Load has run, this holds a span such as "2017-2018". Code that needs the numeric
    /// year takes its first four characters.
    /// </summary>
    string year;
    string grpno;
    string pan;
    /// <summary>
    /// Connection string filled by the template cases. SAVEOTP, SaveTaskMaster and SaveTaskDetails
    /// each declare a local with the same name instead of using this field.
    /// </summary>
    string _connString = "";
    /// <summary>
    /// Target file for WriteLog. Page_Load sets it to bulkajax.txt beside the page before the first
    /// log call.
    /// </summary>
    private string Log2Write = "";
    
    /// <summary>
    /// Shared buffer for the reply text that a handler builds before passing it to writeToEnd.
    /// </summary>
    string json = string.Empty;
    /// <summary>
    /// Base URL of the application, written into the WebUrl column of every task-detail row.
    /// </summary>
    string serverUrl="";
    /// <summary>
    /// Runs for every request: it sets up the per-request state, then dispatches on ActionType.
    /// Each branch either ends the response itself or leaves its result in Ds.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Set first so that every later WriteLog call has a file to write to.
        Log2Write = MapPath("bulkajax.txt");
        q = new NameValueCollection(Request.QueryString);
        // The connection is chosen from YearId before year is rewritten below. A missing YearId
        // converts to 0.
        dcn = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt16(q["YearId"]));
        nvc = new NameValueCollection(Request.Params);
        serverUrl = "http://" + Request.ServerVariables["HTTP_HOST"] + Request.ServerVariables["URL"];
        // The whole URL is lowercased first so that the Replace matches regardless of case.
        // Stripping brinevik/bulkajax.aspx leaves the scheme, host and application folder, ending
        // in a slash.
        serverUrl = serverUrl.ToLower().Replace("brinevik/bulkajax.aspx", "");
        year = q["YearId"];
        ActionType = q["ActionType"];
        ReturnType = q["ReturnType"];
        Period = q["Period"];
        ActionRequired = q["ActionRequired"];
        // Example: YearId 2017 gives "2017-2018". Most usp_gst_getBulkData calls receive this
        // span, not the bare year, as @YearId.
        year = year + "-" + (Convert.ToInt16(year) + 1).ToString();
        grpno = "";
        pan = "";
        // grpno and pan default to empty strings. The Return and default cases add @grpno to the
        // call only when grpno is non-empty.
        if (q["grpno"] != null)
            grpno = q["grpno"].ToString();
        if (q["pan"] != null)
            pan = q["pan"].ToString();
        DataSet Ds = new DataSet();
        WriteLog(ActionType);
        // Cases that call writeToEnd or Response.End stop the page there, because Response.End
        // aborts the rest of the request. The other cases leave their result in Ds, which is
        // serialised after the switch.
        switch (ActionType)
        {
            case "MasterList":
                // QType 2 fetches the master list for this period and return type. SMS and mail
                // status columns, their dates, codeno1 and GSTIN_cnDate are removed before
                // anything is returned.
                Ds = dcn.FillDataset("usp_gst_getBulkData", "@QType~@Period~@formNo~@ActionType~@ActionRequired~@YearId", new object[] { 2, Period, ReturnType, ActionType, ActionRequired, year });

                Ds.Tables[0].TableName = "MasterList";
                // btnclk=Y also drops the id column, so the table sent back or exported has no row
                // identifier.
                if (q["btnclk"] != null && q["btnclk"].ToString() == "Y")
                {
                    if (Ds.Tables[0].Columns.Contains("id"))
                        Ds.Tables[0].Columns.Remove("id");
                }
                if (Ds.Tables[0].Columns.Contains("SMSStatus")) Ds.Tables[0].Columns.Remove("SMSStatus");
                if (Ds.Tables[0].Columns.Contains("MailStatus")) Ds.Tables[0].Columns.Remove("MailStatus");
                if (Ds.Tables[0].Columns.Contains("SMSDate")) Ds.Tables[0].Columns.Remove("SMSDate");
                if (Ds.Tables[0].Columns.Contains("MailDate")) Ds.Tables[0].Columns.Remove("MailDate");
                if (Ds.Tables[0].Columns.Contains("codeno1")) Ds.Tables[0].Columns.Remove("codeno1");
                if (Ds.Tables[0].Columns.Contains("GSTIN_cnDate")) Ds.Tables[0].Columns.Remove("GSTIN_cnDate");

                // For XLS output, the template Format/BulkContactUpload.xls is copied to a
                // per-session file under excelFiles and filled there. The template itself is never
                // written to.
                if (ActionRequired == "XLS")
                {

                    string sFile = MapPath("Format/BulkContactUpload.xls");
                    string tFile = MapPath("excelFiles/xlsContactUpload_" + Session.SessionID.ToString() + ".xls");
                    // Frees the target name. If an old per-session file cannot be deleted, a new
                    // name is built from the first five characters of the session id plus a random
                    // five-digit number, and the delete is tried again. The loop leaves once the
                    // name is absent or its file has been deleted.
                    while (true)
                    {
                        try
                        {
                            if (File.Exists(tFile))
                                File.Delete(tFile);
                        }
                        catch { tFile = MapPath("excelFiles/xlsContactUpload_" + Session.SessionID.ToString().Substring(0, 5) + new Random().Next(10000, 99999).ToString() + ".xls"); continue; }
                        break;
                    }
                    // The folder is created only after the name loop, because File.Exists and
                    // File.Delete do not need it to exist.
                    if (!Directory.Exists(MapPath("excelFiles")))
                        Directory.CreateDirectory(MapPath("excelFiles"));
                    // File.Copy throws if the target exists, which the loop above rules out. The
                    // attributes are then reset to Normal, so the copy stays writable whatever
                    // attributes the template carries.
                    File.Copy(sFile, tFile);
                    File.SetAttributes(tFile, FileAttributes.Normal);
                    NativeExcel.IWorkbook workbook = NativeExcel.Factory.OpenWorkbook(tFile);
                    // Writes the table into the first worksheet, starting at row 2, column 1. The
                    // range is sized from the table's row and column counts.
                    workbook.Worksheets[1].Range[2, 1, Ds.Tables[0].Rows.Count + 2, Ds.Tables[0].Columns.Count].SetDataTable(Ds.Tables[0], false);
                    workbook.SaveAs(tFile);

                    Response.Clear();
                    // When ReturnType is Y, the workbook is saved again into memory in xlReport
                    // format and sent as base64 text. Any other value sends back the server file
                    // path instead.
                    if (ReturnType == "Y")
                    {
                        System.IO.Stream strm = new System.IO.MemoryStream();
                        workbook.SaveAs(strm, NativeExcel.XlFileFormat.xlReport);
                        byte[] bites = new byte[strm.Length];
                        // The stream is rewound before reading, because saving leaves its position
                        // at the end.
                        strm.Position = 0;
                        strm.Read(bites, Convert.ToInt32(0), Convert.ToInt32(strm.Length));
                        strm.Close();
                        Response.Write(Convert.ToBase64String(bites));
                    }
                    else
                        Response.Write(tFile);
                    Response.End();
                    return;
                }
                break;
            case "MasterUpdate":
                try
                {
                    // QType 3 updates the two mail ids and the mobile number for CodeNo, reading
                    // each value from nvc. The reply is DONE on success, or ERROR: followed by the
                    // exception message.
                    dcn.ExecNonQry("usp_gst_getBulkData", "@QType~@mailid1~@mailid2~@mobile~@codeno~@YearId", new object[] { 3, nvc["MailID1"], nvc["MailID2"], nvc["MobileNo"], nvc["CodeNo"], year });
                    Response.Write("DONE");
                }
                catch (Exception s)
                {
                    Response.Write("ERROR:" + s.Message);
                }
                Response.End();
                break;
            case "MailTemplateList":
                try
                {
                    // Templates come from the SOFTWARE_ID_PRO_QSYS database with index 0, not from
                    // the per-year database behind dcn.
                    _connString = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                    using (SqlConnection connection = new SqlConnection(_connString))
                    {
                        connection.Open();
                        SqlCommand sqlCommand = new SqlCommand("usp_Mst_getEmailTemplatedata", connection);
                        sqlCommand.CommandType = CommandType.StoredProcedure;
                        sqlCommand.Parameters.Add(new SqlParameter("@qrytype", "selectnameid"));
                        sqlCommand.Parameters.Add(new SqlParameter("@softid", SqlDbType.BigInt));
                        new dataConnSQLGST().Fill(sqlCommand, Ds);
                    }
                    // The table name becomes the JSON key. The reply looks like
                    // {"status":"success", "data":{"MailTemplateList":[...]}}.
                    Ds.Tables[0].TableName = "MailTemplateList";
                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    settings.Formatting = Newtonsoft.Json.Formatting.None;
                    settings.NullValueHandling = NullValueHandling.Include;

                    json = JsonConvert.SerializeObject(Ds, settings);
                    json = "{\"status\":\"success\", \"data\":" + json + "}";
                    writeToEnd(json);
                }
                catch (Exception s) { throw s; }
                break;
            case "SMSTemplateList":
                try
                {
                    _connString = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                    using (SqlConnection connection = new SqlConnection(_connString))
                    {
                        connection.Open();
                        SqlCommand sqlCommand = new SqlCommand("usp_Mst_getSMSTemplatedata", connection);
                        sqlCommand.CommandType = CommandType.StoredProcedure;
                        sqlCommand.Parameters.Add(new SqlParameter("@qrytype", "selectnameid"));
                        sqlCommand.Parameters.Add(new SqlParameter("@softid", SqlDbType.BigInt));
                        new dataConnSQLGST().Fill(sqlCommand, Ds);
                    }
                    // Same shape as the mail template list, but keyed by SMSTemplateList.
                    Ds.Tables[0].TableName = "SMSTemplateList";
                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    settings.Formatting = Newtonsoft.Json.Formatting.None;
                    settings.NullValueHandling = NullValueHandling.Include;

                    json = JsonConvert.SerializeObject(Ds, settings);
                    json = "{\"status\":\"success\", \"data\":" + json + "}";
                    writeToEnd(json);
                }
                catch (Exception s) { throw s; }
                break;
            // Both edit actions share one path. ActionType picks the email or SMS template
            // procedure, and AutoId decides between insert and update.
            case "EditTemplate":
           case "EditSMSTemplate":
                try
                {
                   _connString = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                    using (SqlConnection connection = new SqlConnection(_connString))
                    {
                        connection.Open();
                        SqlCommand sqlCommand = new SqlCommand((ActionType == "EditTemplate" ? "usp_Mst_getEmailTemplatedata" : "usp_Mst_getSMSTemplatedata"), connection);
                        sqlCommand.CommandType = CommandType.StoredProcedure;
                        sqlCommand.Parameters.Add(new SqlParameter("@TemplateName", nvc["TemplateName"]));
                        // A missing AutoId, or a value of 0 or less, inserts a new template. A
                        // positive value updates the template with that id. A non-numeric AutoId
                        // makes Convert.ToInt32 throw, which lands in the catch and replies with
                        // status failed.
                        if (nvc["AutoId"] != null && Convert.ToInt32(nvc["AutoId"]) > 0)
                        {
                            sqlCommand.Parameters.Add(new SqlParameter("@qrytype", "update"));
                            sqlCommand.Parameters.Add(new SqlParameter("@TemplateId", nvc["AutoId"]));
                        }
                        else
                            sqlCommand.Parameters.Add(new SqlParameter("@qrytype", "insert"));
                        sqlCommand.Parameters.Add(new SqlParameter("@TemplateDesc", nvc["TemplateDesc"]));
                        sqlCommand.Parameters.Add(new SqlParameter("@EventId", nvc["EventId"]));
                        sqlCommand.Parameters.Add(new SqlParameter("@MessageBody", nvc["MessageBody"]));
                        sqlCommand.Parameters.Add(new SqlParameter("@softid",nvc["softid"]));
                        sqlCommand.Parameters.Add(new SqlParameter("@nType", nvc["nType"]));
                        new dataConnSQLGST().ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, sqlCommand); 
                        json = "{\"status\":\"success\"}";
                    }
                }
                catch (Exception) { json = "{\"status\":\"failed\"}"; }
                writeToEnd(json);
                break;
            case "BULKMAIL":
            case "BULKSMSMAIL":
                BulkMailSMS();
                break;
            case "XLSIMP":
                // Only GSTR3B, GSTR1 and GSTR2 reach GetTallyMailRecords. Any other ReturnType
                // gets status failed with data "Not Incorporated".
                if (ActionType == "XLSIMP")
                    if (ReturnType == "GSTR3B" || ReturnType == "GSTR1" || ReturnType == "GSTR2")
                    {
                        GetTallyMailRecords();
                        break;
                    }
                json = "{\"status\":\"failed\", \"data\":\"Not Incorporated\"}";
                writeToEnd(json);
                break;
            // TALLYMAILUPDATE reads mails from the tally query only. COMBINE also reads the
            // Excel-import query and merges the two sets. GetTallyMailRecords branches on
            // ActionType to tell them apart.
            case "TALLYMAILUPDATE":
            case "COMBINE":
                GetTallyMailRecords();
                break;
           // All three actions copy the posted zip selections. The stored procedure receives the
           // ActionType, which it uses to choose the file list.
           case "SAVETALLYMAILZIP":
           case "COMBINEIMP":
           case "XLSIMPIMP":
                SaveTallyMailZip();
                break;
            case "BULKTALLYUPDATE":
                BulkTallyUpdate();
                break;
            case "PROCESSRETURNGSTR":
            case "GETGSTR":
                GETGSTR();
                break;
            case "SETCODE":
                // Stores the code number in session, sets userid to "0" when there is none, and
                // echoes the code back as plain text.
                Session["GstCodeNo"] = Request.QueryString["codeno"].ToString();
                if (Session["userid"] == null)
                    Session["userid"] = "0";
                Response.Write(Session["GstCodeNo"]);
                Response.End();
                return;
            case "READRESP":
                ReadMailResponse();
                break;
            case "SAVEOTP":
                SAVEOTP();
                break;
            case "PROCESSRETURN":
                // QType 12 always runs with ActionRequired GET. @CurrentYear is the two-digit
                // financial year from getLatestYear, so 2017 becomes "17".
                Ds = dcn.FillDataset("usp_gst_getBulkData", "@QType~@Period~@formNo~@ActionType~@ActionRequired~@YearId~@CurrentYear", new object[] { 12, Period, ReturnType, ActionType, "GET", year, Convert.ToString(getLatestYear() - 2000) });
                break;
            case "Return":
                {
                    
                    // MAILSENT and MAILRECEIVED are not separate fetches. The value moves into
                    // MailStat, which is passed as @OtherInfo, and ActionRequired becomes GET so
                    // that the mail-status scan below runs.
                    string MailStat = "";
                    if (ActionRequired == "MAILSENT")
                    {
                        MailStat = ActionRequired;
                        ActionRequired = "GET";
                    }
                
                    else if (ActionRequired == "MAILRECEIVED")
                    {
                        MailStat = ActionRequired;
                        ActionRequired = "GET";
                    }
             // QType 9, with @grpno added only when a group number was given.
             if (grpno!="")
            
                Ds = dcn.FillDataset("usp_gst_getBulkData", "@QType~@Period~@formNo~@ActionType~@ActionRequired~@YearId~@CurrentYear~@OtherInfo~@grpno", new object[] { 9, Period, ReturnType, ActionType, ActionRequired, year, Convert.ToString(getLatestYear() - 2000), MailStat ,grpno});
                    else
                Ds = dcn.FillDataset("usp_gst_getBulkData", "@QType~@Period~@formNo~@ActionType~@ActionRequired~@YearId~@CurrentYear~@OtherInfo", new object[] { 9, Period, ReturnType, ActionType, ActionRequired, year, Convert.ToString(getLatestYear() - 2000), MailStat });
                    if (ActionRequired == "GET")
                    {
                        #region Get Mail Status
                        // For each row still marked MailSent, a matching response file under
                        // RequestResponse\<CodeNo> means a reply has arrived. Both the database
                        // row and the in-memory row are set to MailReceived, so this same reply
                        // already shows the new status.
                        string RequestResponsePath = MapPath("RequestResponse\\");
                        DataRow[] DR = Ds.Tables[0].Select("taskStatus='MailSent'");
                        for (int i = 0; i < DR.Length; i++)
                        {
                            string _FolderPath = RequestResponsePath + "\\" + DR[i]["CodeNo"].ToString();
                            DirectoryInfo DIR = new DirectoryInfo(_FolderPath);
                            if (Directory.Exists(_FolderPath))
                            {

                                // Example: ReturnType GSTR1, Period "4", year "2017-2018" and
                                // CodeNo C1 give "*mismatchreport_1042017C1.responserequest.json".
                                // GSTR2 uses the digit 2, and any other return type adds no digit.
                                string _FilePattern = "*mismatchreport_" + (ReturnType == "GSTR1" ? "1" : (ReturnType == "GSTR2" ? "2" : "")) + Period.PadLeft(2, '0') + year.ToString().Substring(0, 4) + DR[i]["CodeNo"].ToString() + ".responserequest.json";
                                FileInfo[] FileArry = DIR.GetFiles(_FilePattern, SearchOption.TopDirectoryOnly);
                                if (FileArry.Length > 0)
                                {
                                    // QryType 9 updates the task detail identified by tId.
                                    dcn.ExecNonQry("usp_gst_TallyMailUpdate", "@QryType~@tId~@TaskStatus", new object[] { 9, DR[i]["tId"].ToString(), "MailReceived" });
                                    DR[i]["taskStatus"] = "MailReceived";
                                }
                            }
                        }
                        #endregion
                    }
                }
                break;
            case "SAVEGSTN":
                SaveGSTN();
                break;
            case "CheckTaskStatus":
                CheckTallyTaskStatus();
                break;
            case "CheckReturnTaskStatus":
                CheckReturnTaskStatus();
                break;
            case "SETCODENO":
                // Same as SETCODE, but reads CodeNo from the query copy q.
                Session["GstCodeNo"] = q["CodeNo"].ToString();
                if (Session["userid"] == null)
                    Session["userid"] = "0";
                Response.Write(Session["GstCodeNo"]);
                Response.End();
                return;
            case "MAILSENTGSTR":
                // When CheckFile2Open returns false, the reply reports a process already running
                // and nothing is queued.
                if (CheckFile2Open())
                {
                    // The body is a JSON array of rows with CodeNo, Period, YearId and gstin. Each
                    // row becomes one Queued task detail under a single task master of type
                    // MAILSENTGSTR.
                    var requestBody = new StreamReader(Request.InputStream).ReadToEnd();
                    DataTable Tbltemp = (DataTable)JsonConvert.DeserializeObject(requestBody, (typeof(DataTable)));
                    Tbltemp.TableName = "TblMail2Client";
                    int iTaskID = 0;
                    SqlConnection sqlConnection = new SqlConnection();
                    iTaskID = SaveTaskMaster(Convert.ToInt16(q["YearId"]), Convert.ToInt32(q["Period"]), q["ReturnType"], Convert.ToInt32(Session["Userid"]), "MAILSENTGSTR", "", 0);
                    DataTable TblTaskDetails = CreateTaskDetailTable();
                    // A task id of 0 or less skips both the detail rows and the scheduler, but
                    // DONE is still written.
                    if (iTaskID > 0)
                    {
                        for (int i = 0; i < Tbltemp.Rows.Count; i++)
                        {
                            DataRow DR = Tbltemp.Rows[i];
                            DataRow NewRow = TblTaskDetails.NewRow();
                            // Example: CodeNo C1, Period 4, YearId 2017 and gstin G give {
                            // "CodeNo":"C1", "Period":"4", "Year":"2017", "GSTIN":"G" }.
                            string MetaData = "{ \"CodeNo\":\"" + DR["CodeNo"].ToString() + "\", \"Period\":\"" + DR["Period"].ToString() + "\", \"Year\":\"" + DR["YearId"].ToString() + "\", \"GSTIN\":\"" + DR["gstin"].ToString() + "\" }";
                            NewRow["tMetaData"] = MetaData;
                            NewRow["taskId"] = iTaskID;
                            NewRow["codeno"] = DR["CodeNo"].ToString(); ;
                            NewRow["taskStatus"] = "Queued";
                            NewRow["YearId"] = DR["YearId"].ToString(); ;
                            NewRow["Period"] = DR["Period"].ToString(); ;
                            NewRow["WebUrl"] = serverUrl;
                            TblTaskDetails.Rows.Add(NewRow);
                        }
                        UpdateTaskDetailBulkInsert(TblTaskDetails);
                        // The scheduler arguments are ActionRequired, YearId, the quoted
                        // BulkProcess.txt path and ReturnType. CommandArg reduces the two
                        // selectors to letters, digits, _ and -, so each of them stays a single
                        // argument.
                        RunServiceShedular(CommandArg(q["ActionRequired"]) + " " + q["YearId"].ToString() + " \"" + MapPath("BulkProcess.txt") + "\" " + CommandArg(q["ReturnType"]), MapPath("BulkProcess.txt"));

                    }
                    writeToEnd("DONE");
                }
                else
                    writeToEnd("ERROR:" + "Process already running, Please Try to run after some time");
                break;
            case "UpdateTallyTask":
                // Without YearId, the 2017 database is used. Success must parse as a boolean:
                // "true" gives COMPLETE, a missing value gives FAILED, and other text throws.
                if (q["YearId"] == null)
                    dcn = new dataConnSQL(GSTExtLib.DB.ID, 2017);

                dcn.ExecSclrQry("usp_gst_TallyMailUpdate", "@QryType~@TaskId~@TaskStatus", new object[] { 19, q["TaskId"], Convert.ToBoolean(q["Success"]) ? "COMPLETE" : "FAILED" });
                break;
            case "ReturnDirect":
                WriteLog("come in call usp_gst_getBulkData");
                // QType 14 takes the bare four-digit year, for example 2017 from "2017-2018".
                // dcn.LastError is logged after the call.
                Ds = dcn.FillDataset("usp_gst_getBulkData", "@QType~@Period~@YearId~@ReturnType~@grpno~@Pan", new object[] { 14,Period,Convert.ToInt32(year.Substring(0,4)),ReturnType,grpno,pan});
                WriteLog(dcn.LastError);

                break;
            case "SaveJsonError":
                string requestBodyje = string.Empty;
                // The raw request body is stored unparsed as @eRRJson under QType 15, together
                // with codeno from nvc.
                using (var reader = new StreamReader(Request.InputStream))
                {
                    requestBodyje = reader.ReadToEnd();
                }

                Ds = dcn.FillDataset("usp_gst_getBulkData", "@QType~@Period~@YearId~@ReturnType~@eRRJson~@CodeNo", new object[] { 15, Period, Convert.ToInt32(year.Substring(0, 4)), ReturnType, requestBodyje,nvc["codeno"] });

                break;
            case "DbUpdate":
                Response.Clear();
                // Replies "0" when dbupdate.txt exists beside the page or IsDBUpdated returns true
                // for the year, and "1" otherwise.
                if (File.Exists(MapPath("dbupdate.txt")))
                    Response.Write("0");
                else
                {
                    if (EvraNia.DBConnect.IsDBUpdated(GSTExtLib.DB.ID, Convert.ToInt32(year.Substring(0, 4))))
                        Response.Write("0");
                    else
                        Response.Write("1");
                }
                Response.End();
                break;
            default:
                // Any other ActionType runs QType 1 with the raw ActionType, adding @grpno only
                // when it was given.
                if (grpno != "")
                    Ds = dcn.FillDataset("usp_gst_getBulkData", "@QType~@Period~@formNo~@ActionType~@ActionRequired~@YearId~@grpno", new object[] { 1, Period, ReturnType, ActionType, ActionRequired, year,grpno});
                else
                Ds = dcn.FillDataset("usp_gst_getBulkData", "@QType~@Period~@formNo~@ActionType~@ActionRequired~@YearId", new object[] { 1, Period, ReturnType, ActionType, ActionRequired, year });
                break;
        }
        // Cases that leave Ds untouched, such as UpdateTallyTask, SAVEOTP and READRESP, reply with
        // an empty JSON object.
        string JSONString = JsonConvert.SerializeObject(Ds);
        Response.Clear();
        Response.Write(JSONString);
        Response.End();
    }
    /// <summary>
    /// QryType 10 records the mobile OTP for the code number, period, form and task type in the
    /// year's database. The scheduler is then started only if CheckFile2Open succeeds. Nothing is
    /// written here, so Page_Load's final serialisation produces the reply.
    /// </summary>
    private void SAVEOTP()
    {
        SqlConnection sqlConnection = new SqlConnection();
        string _connString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(q["YearId"]));
        using (sqlConnection = new SqlConnection(_connString))
        {
            sqlConnection.Open();
            SqlCommand sqlCommand = new SqlCommand("usp_gst_TallyMailUpdate", sqlConnection);

            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.Add(new SqlParameter("@QryType", 10));
            sqlCommand.Parameters.Add(new SqlParameter("@Period", Period));
            sqlCommand.Parameters.Add(new SqlParameter("@CodeNo", (q["CodeNo"])));
            sqlCommand.Parameters.Add(new SqlParameter("@FormNo", q["ReturnType"]));
            
            sqlCommand.Parameters.Add(new SqlParameter("@taskType", q["ActionRequired"]));
            sqlCommand.Parameters.Add(new SqlParameter("@mobOTP", q["mobOTP"]));
            
            new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, Convert.ToInt32(q["YearId"]), sqlCommand);
            if (CheckFile2Open())
            {
                RunServiceShedular(CommandArg(q["ActionRequired"]) + " " + q["YearId"].ToString() + " \"" + MapPath("BulkProcess.txt") + "\" " + CommandArg(q["ReturnType"]), MapPath("BulkProcess.txt"));
            }
        }

    }
    /// <summary>
    /// Clears any buffered output so the reply is only this content. Response.End then aborts the
    /// request, so code after a call to this method does not run.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }
    /// <summary>
    /// Queues one bulk mail or SMS task from a delimited request body, then starts the scheduler
    /// with no arguments.
    /// </summary>
    private void BulkMailSMS()
    {
        string ErrorCapture="";
        // Only BULKMAIL needs an outgoing mail setup. BULKSMSMAIL skips this check.
        if (q["ActionType"] == "BULKMAIL")
        {
            MailManagement MM = new MailManagement();
            if (!MM.isOutGoingSettingAvailable)
                ErrorCapture = "Mail Outgoing setup not available";
        }
        if ((CheckFile2Open()) && (ErrorCapture == ""))
        {
            var requestBody = new StreamReader(Request.InputStream).ReadToEnd();
            // Records are separated by ^ and fields by ~, in the order metadata, code number,
            // mobile, email. Example: "M~C1~N~E" gives tMetaData M, codeno C1, MobileNo N and
            // userEmail E.
            string[] emlArr = requestBody.Split('^');
            if (emlArr.Length == 0)
                return;
            int iTaskID = 0;
            // Unlike the other bulk actions, the form, task type and template come from the
            // FormNo, TaskType and TemplateID query values.
            iTaskID = SaveTaskMaster(Convert.ToInt16(q["YearId"]), Convert.ToInt32(q["Period"]), q["FormNo"], Convert.ToInt32(Session["Userid"]), q["TaskType"], "",Convert.ToInt32(q["TemplateID"]));
            DataTable TblTaskDetails = CreateTaskDetailTable();
            for (int i = 0; i < emlArr.Length; i++)
            {
                string[] arr = emlArr[i].Split('~');

                DataRow NewRow = TblTaskDetails.NewRow();
                NewRow["taskId"] = iTaskID;
                NewRow["codeno"] = arr[1]; ;
                NewRow["taskStatus"] = "Queued";
                // YearId and Period come from the query for every row, not from the record itself.
                NewRow["YearId"] = Convert.ToInt32(q["YearId"]);
                NewRow["Period"] = Convert.ToInt32(q["Period"]);
                NewRow["MobileNo"] = arr[2];
                NewRow["userEmail"] = arr[3];
                json = "{\"year\":\"" + q["YearId"] + "\", \"period\":\"" + q["Period"] + "\", \"emlFilePath\":\"\"}";
                string MetaData = arr[0];
                NewRow["tMetaData"] = MetaData;
                NewRow["WebUrl"] = serverUrl;
                TblTaskDetails.Rows.Add(NewRow);
                
            }
            UpdateTaskDetailBulkInsert(TblTaskDetails);
            RunServiceShedular("", MapPath("BulkProcess.txt"));
            
            writeToEnd("DONE");
        }
        else
        {
            if (ErrorCapture == "")
                writeToEnd("ERROR:Process already running, Please Try to run after some time");
            else
                writeToEnd("ERROR:" + ErrorCapture);
        }
    }
    /// <summary>
    /// Adds YearId (the raw query value), Period and FormNo to the given command.
    /// </summary>
    private void AddSQLSameParams(ref SqlCommand sqlCommand)
    {
        sqlCommand.Parameters.Add(new SqlParameter("@YearId", q["yearid"]));
        sqlCommand.Parameters.Add(new SqlParameter("@Period", Period));
        sqlCommand.Parameters.Add(new SqlParameter("@FormNo", ReturnType));
    }
    /// <summary>
    /// Loads the mails for the chosen source, filters them through ProcessDs4Bulk, and replies with
    /// the resulting dataset as status success.
    /// </summary>
    private void GetTallyMailRecords()
    {
        DataSet DsMailByTally = new DataSet();
        DataSet dsMailbyexcel = new DataSet();
        // TALLYMAILUPDATE uses QryType 1 only.
        if (ActionType == "TALLYMAILUPDATE")
            DsMailByTally = dcn.FillDataset("usp_gst_TallyMailUpdate", "@QryType", new object[] { 1 });
        else if (ActionType == "XLSIMP")
        {
            if (ReturnType == "GSTR3B" || ReturnType=="GSTR1" || ReturnType=="GSTR2")
                DsMailByTally = dcn.FillDataset("usp_gst_TallyMailUpdate", "@QryType~@Period~@ReturnType", new object[] { 15, Convert.ToInt32(q["Period"]), ReturnType });
           
                // This call runs whatever the inner check found. Page_Load reaches this branch
                // only for GSTR3B, GSTR1 and GSTR2, so the fill above has always run first.
                DsMailByTally = ProcessDs4Bulk(DsMailByTally, "EXCEL");
        }
        else if (q["ActionType"] == "COMBINE")
        {

            // COMBINE fetches tally mails with QryType 1 and Excel-import mails with QryType 15.
            // Each set is filtered separately before the merge.
            DsMailByTally = dcn.FillDataset("usp_gst_TallyMailUpdate", "@QryType", new object[] { 1 });
            dsMailbyexcel = dcn.FillDataset("usp_gst_TallyMailUpdate", "@QryType~@Period~@ReturnType", new object[] { 15, Convert.ToInt32(q["Period"]), q["ReturnType"] });
            dsMailbyexcel = ProcessDs4Bulk(dsMailbyexcel, "EXCEL");
        }
        // Each set is tagged with its source in the TallyExcel column (TALLY or EXCEL), so merged
        // rows still show where they came from.
        if (ActionType == "COMBINE" || ActionType == "TALLYMAILUPDATE")
            DsMailByTally = ProcessDs4Bulk(DsMailByTally, "TALLY");
        if (q["ActionType"] == "COMBINE")
            DsMailByTally.Merge(dsMailbyexcel);
        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;

        json = JsonConvert.SerializeObject(DsMailByTally, settings);
        json = "{\"status\":\"success\", \"data\":" + json + "}";
        writeToEnd(json);
    }
    /// <summary>
    /// Needs three result tables: mails, their attachments, and cached attachment JSON. A mail is
    /// kept only if at least one attachment survives: its .fl metadata file must exist, its period
    /// and year must equal the query, and for Excel imports it must belong to ReturnType. Newly
    /// parsed metadata is collected and uploaded, so later calls find it in the cached table.
    /// Tables[1] and Tables[2] must exist, or the renames throw.
    /// </summary>
    private DataSet ProcessDs4Bulk(DataSet DsMailByTally, string TallyExcel)
    {
        // These columns must match tbl_mail_EmailJsonDetail, because UploadJsonData maps bulk-copy
        // columns by name.
        DataTable dataTable = new DataTable();

        dataTable.Columns.Add("emailUniqueId");
        dataTable.Columns.Add("attGuId");
        dataTable.Columns.Add("gstin");
        dataTable.Columns.Add("dfrom");
        dataTable.Columns.Add("dto");
        dataTable.Columns.Add("period");
        dataTable.Columns.Add("year");
        dataTable.Columns.Add("gendate");
        dataTable.Columns.Add("gentime");
        dataTable.Columns.Add("MailType");
        // Comma-separated attId list of attachments whose .fl file could not be read or parsed.
        string sErrKey = "";

        DsMailByTally.Tables[0].TableName = "TblTally";
        DsMailByTally.Tables[1].TableName = "TblAttachments";
        DsMailByTally.Tables[2].TableName = "TblJson";
        DataTable TblTally = DsMailByTally.Tables["TblTally"];
        DataTable TblAttachments = DsMailByTally.Tables[1];
        DataTable TblJson = DsMailByTally.Tables[2];
        WriteLog("Process Start");
        WriteLog("Total Records:" + TblTally.Rows.Count.ToString());
        DataView DVAttachments = TblAttachments.DefaultView;
        DataView DVAtCatJson = TblJson.DefaultView;
        // Columns added for the caller: emlFilePath, Period and YearId taken from the metadata,
        // and TallyExcel as the source tag.
        TblTally.Columns.Add("emlFilePath");
        TblTally.Columns.Add("Period");
        TblTally.Columns.Add("YearId");
        TblTally.Columns.Add("TallyExcel");
        for (int i = 0; i < TblTally.Rows.Count; i++)
        {
            bool blRes = true;
            DataRow drTally = TblTally.Rows[i];
            drTally["TallyExcel"] = TallyExcel;
            // The id is unquoted in the filter, so emailUniqueid must be numeric. Removing a row
            // from TblAttachments also drops it from this view, which is why j steps back after
            // every removal.
            DVAttachments.RowFilter = "emailUniqueid=" + drTally["emailUniqueid"].ToString();
            if (DVAttachments.Count == 0)
                blRes = false;
            else
            {
                for (int j = 0; j < DVAttachments.Count; j++)
                {
                    // emlFilePath is overwritten for each attachment, so the mail ends up holding
                    // the path of the last one visited.
                    drTally["emlFilePath"] = this.Server.MapPath("..//") + DVAttachments[j]["attLocalStoragePath"].ToString() + "\\" + DVAttachments[j]["attFullFileName"].ToString();
                    // The .fl file sits in the attachment's storage folder one level above the
                    // page and is named by attGuid: <attLocalStoragePath>\<attGuid>.fl.
                    string _filePath = MapPath("../") + "\\" + DVAttachments[j]["attLocalStoragePath"].ToString() + "\\" + DVAttachments[j]["attGuid"].ToString() + ".fl";
                    if (System.IO.File.Exists(_filePath))
                    {
                        DateTime dtFrom = new DateTime();
                        DVAtCatJson.RowFilter = "attGuid='" + DVAttachments[j]["attGuid"].ToString() + "' and emailUniqueid=" + drTally["emailUniqueid"].ToString();
                        // No cached metadata exists for this attachment and mail, so the .fl file
                        // is read as JSON.
                        if (DVAtCatJson.Count == 0)
                        {
                            try
                            {
                                // Any failure in this block goes to the catch, which records attId
                                // and drops the attachment. That includes invalid JSON, a missing
                                // property (Property returns null and .Value throws), and an
                                // unparseable dfrom.
                                JObject JsonResult = (JObject)JsonConvert.DeserializeObject(System.IO.File.ReadAllText(_filePath));
                                DataRow newJsonRow = dataTable.NewRow();
                                newJsonRow["dfrom"] = ((System.Object)JsonResult.Property("dfrom").Value).ToString();
                                dtFrom = Convert.ToDateTime(((System.Object)JsonResult.Property("dfrom").Value).ToString());
                                newJsonRow["emailUniqueId"] = drTally["emailUniqueid"].ToString();
                                newJsonRow["attGuId"] = DVAttachments[j]["attGuid"].ToString();
                                newJsonRow["gstin"] = ((System.Object)JsonResult.Property("gstin").Value).ToString();
                                newJsonRow["dto"] = ((System.Object)JsonResult.Property("dto").Value).ToString();
                                newJsonRow["period"] = ((System.Object)JsonResult.Property("period").Value).ToString();
                                drTally["Period"] = newJsonRow["period"].ToString();
                                newJsonRow["year"] = ((System.Object)JsonResult.Property("year").Value).ToString();
                                drTally["YearId"] = newJsonRow["year"].ToString();
                                newJsonRow["gendate"] = ((System.Object)JsonResult.Property("gendate").Value).ToString();
                                newJsonRow["gentime"] = ((System.Object)JsonResult.Property("gentime").Value).ToString();
                                // MailType records ReturnType for Excel imports and COMBINE, and
                                // the ActionType otherwise.
                                if (ActionType == "XLSIMP" || q["ActionType"] == "COMBINE")
                                    newJsonRow["MailType"] = ReturnType;
                                else
                                    newJsonRow["MailType"] = ActionType;
                                // Example: for query Period 4 and YearId 2017, metadata period
                                // "04" and year "2017" pass, because Convert.ToInt32 ignores the
                                // leading zero. Period "5" drops the attachment. A dropped
                                // attachment never reaches dataTable, so it is not cached.
                                if ((Convert.ToInt32(newJsonRow["period"]) != Convert.ToInt32(q["Period"])) || (Convert.ToInt32(newJsonRow["year"]) != Convert.ToInt32(q["YearId"])))
                                {
                                    WriteLog("emailUniqueid=" + drTally["emailUniqueid"].ToString() + "  Period Not Found:" + dtFrom.Month.ToString() + "=" + Convert.ToInt32( q["Period"]).ToString());
                                    TblAttachments.Rows.Remove(DVAttachments[j].Row);
                                    j--;
                                    continue;
                                }
                                // The files text is uppercased and stripped of spaces before the
                                // search, so "gstr 1" matches GSTR1. An attachment whose files
                                // text lacks ReturnType is dropped.
                                if (ActionType == "XLSIMP" || ActionType == "COMBINE")
                                    if (((System.Object)JsonResult.Property("files").Value).ToString().ToUpper().Trim().Replace(" ", "").IndexOf(ReturnType.ToUpper()) < 0)
                                    {
                                        WriteLog("emailUniqueid=" + drTally["emailUniqueid"].ToString() + "  Period Not Found:" + dtFrom.Month.ToString() + "=" + Convert.ToInt32(q["Period"]).ToString());
                                        TblAttachments.Rows.Remove(DVAttachments[j].Row);
                                        j--;
                                        continue;
                                    }
                                dataTable.Rows.Add(newJsonRow);
                            }
                            catch
                            {
                                sErrKey = sErrKey + DVAttachments[j]["attId"].ToString() + ",";
                                TblAttachments.Rows.Remove(DVAttachments[j].Row);
                                j--;
                            }
                        }
                        else
                        {
                                                        // For cached metadata, period, year and dfrom come
                                                        // from the stored row instead of the file.
                                                        dtFrom = Convert.ToDateTime(DVAtCatJson[0]["dfrom"]);
                            drTally["Period"] = DVAtCatJson[0]["period"].ToString();
                            drTally["YearId"] = DVAtCatJson[0]["year"].ToString();
                            if ((Convert.ToInt32(DVAtCatJson[0]["period"]) != Convert.ToInt32(q["Period"])) || (Convert.ToInt32(DVAtCatJson[0]["year"]) != Convert.ToInt32(q["YearId"])))
                            {
                                WriteLog("emailUniqueid=" + drTally["emailUniqueid"].ToString() + "  Period Not Found:" + dtFrom.Month.ToString() + "=" + Convert.ToInt32(q["Period"]).ToString());
                                TblAttachments.Rows.Remove(DVAttachments[j].Row);
                                j--;
                            }
                            else
                            {
                                 // For XLSIMP and COMBINE, cached metadata must carry a MailType
                                 // equal to ReturnType or TALLY. Any other MailType drops the
                                 // attachment.
                                 if (ActionType == "XLSIMP" || ActionType == "COMBINE")
                                    if (DVAtCatJson[0]["MailType"].ToString() != ReturnType.ToUpper())
                                        if (DVAtCatJson[0]["MailType"].ToString() != "TALLY")
                                    {
                                            WriteLog("emailUniqueid=" + drTally["emailUniqueid"].ToString() + "  Period Not Found:" + dtFrom.Month.ToString() + "=" + Convert.ToInt32(q["Period"]).ToString());
                                            TblAttachments.Rows.Remove(DVAttachments[j].Row);
                                            j--;
                                            continue;
                                    }
                                if (ActionType == "TALLY")
                                    if (DVAtCatJson[0]["MailType"].ToString() != ReturnType.ToUpper() || DVAtCatJson[0]["MailType"].ToString() != "")
                                    {

                                        WriteLog("emailUniqueid=" + drTally["emailUniqueid"].ToString() + "  Period Not Found:" + dtFrom.Month.ToString() + "=" + Convert.ToInt32(q["Period"]).ToString());
                                        TblAttachments.Rows.Remove(DVAttachments[j].Row);
                                    j--;
                                }
                            }
                        }
                    }
                    else
                    {
                        // When the .fl file is missing, the path is logged and the attachment
                        // dropped.
                        WriteLog("File Not Found: emailUniqueid=" + drTally["emailUniqueid"].ToString() + "  " + _filePath);
                        TblAttachments.Rows.Remove(DVAttachments[j].Row);
                        j--;
                    }
                }
                // A mail with no surviving attachments is removed, and i steps back so the row
                // that moved into its slot is not skipped.
                if (DVAttachments.Count == 0)
                    blRes = false;
            }
            if (!blRes)
            {
                TblTally.Rows.Remove(drTally);
                i--;
            } 
        }

        // Only metadata parsed in this call is uploaded. Rows taken from the cache are already
        // stored.
        if (dataTable.Rows.Count > 0)
            UploadJsonData(dataTable);
        if (sErrKey.Length > 0)
        {
            // The trailing comma is trimmed, so "12,15," becomes "12,15". QryType 18 receives the
            // list together with its delimiter.
            sErrKey = sErrKey.Substring(0, sErrKey.Length - 1);
            dcn.ExecNonQry("usp_gst_TallyMailUpdate", "@QryType~@SpltValues~@Delimeters", new object[] { 18, sErrKey, "," });        
        }
        
        if (q["ActionType"] == "XLSIMP" || q["ActionType"] == "COMBINE")
        {
            // For Excel imports and COMBINE, duplicate rows for the same PartyCode, Period and
            // YearId are cut down to the first in view order.
            for (int i = 0; i < TblTally.Rows.Count; i++)
            {
                DataRow drTally = TblTally.Rows[i];
                DataView TempDV = TblTally.DefaultView;
                TempDV.RowFilter = "PartyCode='" + drTally["PartyCode"].ToString() + "' and Period=" + drTally["Period"].ToString() + " and YearId=" + drTally["YearId"].ToString();
                // j stays at 1 while each removal shrinks the view, so matches are removed until
                // one remains. i falls back once per removal and is clamped at zero, so the scan
                // resumes earlier instead of skipping rows.
                for (int j = 1; j < TempDV.Count; i--)
                    TblTally.Rows.Remove(TempDV[j].Row);
                if (i < 0)
                    i = 0;
            }
        }
        return DsMailByTally;
    }
    /// <summary>
    /// Keeps one metadata row per emailUniqueid, then bulk-copies the table into
    /// tbl_mail_EmailJsonDetail, mapping each column to the column of the same name.
    /// </summary>
    private void UploadJsonData(DataTable TblAtchJson)
    {
        DataView DVAtCatJson = TblAtchJson.DefaultView;

        for (int i = 0; i < TblAtchJson.Rows.Count; i++)
        {
            DVAtCatJson.RowFilter = "emailUniqueid=" + TblAtchJson.Rows[i]["emailUniqueid"].ToString();
            if (DVAtCatJson.Count > 1)
            {
                // j is decremented and incremented in the same step, so it stays at 1. Each
                // removal shrinks the view until only one row remains for that emailUniqueid.
                for (int j = 1; j < DVAtCatJson.Count; j--, j++)
                    TblAtchJson.Rows.Remove(DVAtCatJson[j].Row);
            }

        }

        using (SqlBulkCopy bulkCopy = new SqlBulkCopy(new EvraNia.Function.Function().GetDatabaseConnection(15, 0).ConnectionStringWithoutCredentials))
        {
            bulkCopy.DestinationTableName = "tbl_mail_EmailJsonDetail";
            // BulkCopyTimeout is in seconds, so a large upload may run for up to 1000 seconds.
            bulkCopy.BulkCopyTimeout = 1000;
            foreach (DataColumn column in TblAtchJson.Columns)
                bulkCopy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
            bulkCopy.WriteToServer(TblAtchJson);


            bulkCopy.Close();
        }
    }
    /// <summary>
    /// Copies each posted mail's stored zip into the per-client TallyFiles folder where required.
    /// It replies with the posted rows plus a ZipFileFullPath column.
    /// </summary>
    private void SaveTallyMailZip()
    {
        DataSet Ds;
        // QryType 2 with the ActionType returns the stored file paths, keyed by emailUniqueid.
        Ds = dcn.FillDataset("usp_gst_TallyMailUpdate", "@QryType~@ActionType", new object[] { 2, q["ActionType"] });

        var requestBody = new StreamReader(Request.InputStream).ReadToEnd();
        // The body is a JSON array with emailUniqueid, yearId, CodeNo, Period and, optionally,
        // AttFullFileName. A row with no matching stored file is left with a null ZipFileFullPath.
        DataTable Tblzips = (DataTable)JsonConvert.DeserializeObject(requestBody, (typeof(DataTable)));
        Tblzips.TableName = "TallyFiles";
        DataView dv = Ds.Tables[0].DefaultView;
        Tblzips.Columns.Add("ZipFileFullPath");
        for (int i = 0; i < Tblzips.Rows.Count; i++)
        {
            DataRow DR = Tblzips.Rows[i];
            dv.RowFilter = "emailUniqueid=" + DR["emailUniqueid"].ToString();
            if (dv.Count > 0)
            {
                string _originPath = MapPath("../") + "\\" + dv[0]["FileFullPath"].ToString();
                string _desiPath = "";
                // Three outcomes. If the column is present and the name contains tallydata, the
                // zip is copied into TallyFiles. If it is present without tallydata, the original
                // path is returned and nothing is copied. If the column is absent, the zip is
                // copied. The first else belongs to the inner if and the second to the outer one.
                if (DR.Table.Columns.Contains("AttFullFileName"))
                    if (DR["AttFullFileName"].ToString().IndexOf("tallydata") >= 0)
                    {
                        // Example: yearId 2017, CodeNo C1 and Period 4 give
                        // TallyFiles\2017\C1\4\TaxableSupplies\Tally_C1_4.zip under the page
                        // folder. Any file already there is replaced.
                        _desiPath = TallyFilesPath(MapPath("")+ "\\TallyFiles\\" + DR["yearId"].ToString() + "\\" +DR["CodeNo"].ToString() + "\\" + DR["Period"].ToString() +"\\TaxableSupplies\\");
                        
                        if (!System.IO.Directory.Exists(_desiPath))
                            System.IO.Directory.CreateDirectory(_desiPath);
                        _desiPath += "Tally_" + DR["CodeNo"].ToString() + "_" + DR["Period"].ToString() +".zip";
                        // The path is checked again after the file name is added, because CodeNo
                        // and Period appear in it too.
                        _desiPath = TallyFilesPath(_desiPath);
                        if (File.Exists(_desiPath))
                            File.Delete(_desiPath);
                        File.Copy(_originPath, _desiPath);
                    }
                    else
                        _desiPath = _originPath; 
                    else
                    {
                        _originPath = MapPath("../") + "\\" + dv[0]["FileFullPath"].ToString();
                    _desiPath = TallyFilesPath(MapPath("")+ "\\TallyFiles\\" + DR["yearId"].ToString() + "\\" +DR["CodeNo"].ToString() + "\\" + DR["Period"].ToString() +"\\TaxableSupplies\\");
                    
                    if (!System.IO.Directory.Exists(_desiPath))
                        System.IO.Directory.CreateDirectory(_desiPath);
                    _desiPath += "Tally_" + DR["CodeNo"].ToString() + "_" + DR["Period"].ToString() + ".zip";
                    _desiPath = TallyFilesPath(_desiPath);
                    if (File.Exists(_desiPath))
                        File.Delete(_desiPath);
                    File.Copy(_originPath, _desiPath);
                }
                DR["ZipFileFullPath"] = _desiPath;
            }
        }
        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;
        DataSet DsRow = new DataSet();
        DsRow.Tables.Add(Tblzips);
        json = JsonConvert.SerializeObject(DsRow, settings);
        json = "{\"status\":\"success\", \"data\":" + json + "}";
        writeToEnd(json);
    }
    /// <summary>
    /// Resolves the path to full form and throws InvalidOperationException unless it lies under the
    /// page's TallyFiles folder, so a posted value containing .. that resolves elsewhere is
    /// refused. The base keeps its trailing separator, so a sibling such as TallyFilesX fails the
    /// check. The comparison ignores case.
    /// </summary>
    private string TallyFilesPath(string path)
    {
        string baseDir = Path.GetFullPath(MapPath("") + "\\TallyFiles\\");
        string fullPath = Path.GetFullPath(path);
        if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            throw new InvalidOperationException("Invalid TallyFiles path");
        return fullPath;
    }
    /// <summary>
    /// Queues one TALLY task for the posted zips. The scheduler is started only in the case checked
    /// below.
    /// </summary>
    private void BulkTallyUpdate()
    {
        if (CheckFile2Open())
        {
            var requestBody = new StreamReader(Request.InputStream).ReadToEnd();
            // Expects rows carrying CodeNo, emailUniqueid and ZipFileFullPath, the column that
            // SaveTallyMailZip fills.
            DataTable Tblzips = (DataTable)JsonConvert.DeserializeObject(requestBody, (typeof(DataTable)));
            Tblzips.TableName = "TallyFiles";

            DataTable TblTaskDetails = CreateTaskDetailTable();
            // Creates one task of type TALLY with an empty form number. The detail rows take
            // YearId and Period from the query.
            int TaskID = SaveTaskMaster(Convert.ToInt16(q["YearId"]), Convert.ToInt32(q["Period"]), "", Convert.ToInt32(Session["Userid"]), "TALLY", "",0);
            foreach (DataRow DR in Tblzips.Rows)
            {
                DataRow NewRow = TblTaskDetails.NewRow();
                NewRow["taskId"] = TaskID;
                NewRow["codeno"] = DR["CodeNo"].ToString(); ;
                NewRow["taskStatus"] = "Queued";
                NewRow["YearId"] = Convert.ToInt32(q["YearId"]);
                NewRow["Period"] = Convert.ToInt32(q["Period"]);
                NewRow["EmailUniqueId"] = Convert.ToInt32(DR["emailUniqueid"]);
                // Backslashes are doubled so that they are valid JSON escapes: C:\a\b.zip becomes
                // C:\\a\\b.zip in the metadata.
                json = "{\"year\":\"" + q["YearId"] + "\", \"period\":\"" + q["Period"] + "\", \"emlFilePath\":\"" + DR["ZipFileFullPath"].ToString().Replace("\\", "\\\\") + "\"}";
                NewRow["tMetaData"] = json;
                NewRow["WebUrl"] = serverUrl;
                TblTaskDetails.Rows.Add(NewRow);
            }
            UpdateTaskDetailBulkInsert(TblTaskDetails);
            if (Log2Write == "")
                Log2Write = MapPath("BulkProcess.txt");
            // The scheduler starts only when run.txt is absent beside the page and more than one
            // zip was posted, and then the reply is DONE. Otherwise the task is only queued and
            // the reply is its id; a single posted row, for example, returns the id.
            if (!File.Exists(MapPath("run.txt")) && Tblzips.Rows.Count>1)
            {
                WriteLog("initiating exe 10202");
                RunServiceShedular("TALLY " + q["YearId"].ToString() + " \"" + MapPath("BulkProcess.txt") + "\"", MapPath("BulkProcess.txt"));
                writeToEnd("DONE");
            }
            else
            {
                WriteLog("not initiating exe 10202");
                writeToEnd(TaskID.ToString());
            }
        }
        else
        {
            writeToEnd("ERROR:" + "Process already running, Please Try to run after some time");
        }
    }
    /// <summary>
    /// QryType 6 lists the tally tasks under the key TaskTally. eXeRunning is "1" when
    /// CheckFile2Open fails and "0" when it succeeds.
    /// </summary>
    private void CheckTallyTaskStatus()
    {
        DataSet Ds = new DataSet();
            Ds = dcn.FillDataset("usp_gst_TallyMailUpdate", "@QryType", new object[] { 6 });
        Ds.Tables[0].TableName = "TaskTally";
        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;

        json = JsonConvert.SerializeObject(Ds, settings);
        bool blIsEXERunning = !isServiceSchedularRunning();
        json = "{\"status\":\"success\", \"data\":" + json +",\"eXeRunning\":\"" + (blIsEXERunning? "1" : "0") + "\"}";
        writeToEnd(json);
    }
    private bool isServiceSchedularRunning()
    {
        return CheckFile2Open();
    }
    private void CheckReturnTaskStatus()
    {
        DataSet Ds = new DataSet();
        // GET from this action adds @Year; any other ActionRequired leaves it out. A missing
        // Period becomes 0 and a missing LastStatuschkTime becomes an empty string.
        if (q["ActionRequired"] == "GET" && ActionType == "CheckReturnTaskStatus")
                Ds = dcn.FillDataset("usp_gst_TallyMailUpdate", "@QryType~@taskType~@FormNo~@Period~@LastStatuschkTime~@Year", new object[] { 11, q["ActionRequired"], q["ReturnType"], q["Period"] != null ? Convert.ToInt32(q["Period"]) : 0, q["LastStatuschkTime"] != null ? q["LastStatuschkTime"] : "", q["YearId"] });
            else
                Ds = dcn.FillDataset("usp_gst_TallyMailUpdate", "@QryType~@taskType~@FormNo~@Period~@LastStatuschkTime", new object[] { 11, q["ActionRequired"], q["ReturnType"], q["Period"] != null ? Convert.ToInt32(q["Period"]) : 0, q["LastStatuschkTime"] != null ? q["LastStatuschkTime"] : "" });

        // The procedure must return at least two result sets. They are renamed TaskBulk and
        // TaskCount to serve as the JSON keys.
        Ds.Tables[0].TableName = "TaskBulk";
        Ds.Tables[1].TableName = "TaskCount";
        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;
        json = JsonConvert.SerializeObject(Ds, settings);
        json = "{\"status\":\"success\", \"data\":" + json + ",\"eXeRunning\":\"" + (!isServiceSchedularRunning() ? "1" : "0") + "\"}";
        writeToEnd(json);
    }
    /// <summary>
    /// Same queuing flow as MAILSENTGSTR, but with task type SAVE. The scheduler arguments here
    /// leave out ReturnType.
    /// </summary>
    private void SaveGSTN()
    {
        if (CheckFile2Open())
        {
            var requestBody = new StreamReader(Request.InputStream).ReadToEnd();
            DataTable Tbltemp = (DataTable)JsonConvert.DeserializeObject(requestBody, (typeof(DataTable)));
            Tbltemp.TableName = "TblSaveGSTN";
            int iTaskID = 0;
            SqlConnection sqlConnection = new SqlConnection();
            iTaskID = SaveTaskMaster(Convert.ToInt16(q["YearId"]), Convert.ToInt32(q["Period"]), q["ReturnType"], Convert.ToInt32(Session["Userid"]), "SAVE", "",0);

            DataTable TblTaskDetails = CreateTaskDetailTable();
            if (iTaskID > 0)
            {
                for (int i = 0; i < Tbltemp.Rows.Count; i++)
                {
                    DataRow DR = Tbltemp.Rows[i];
                    DataRow NewRow = TblTaskDetails.NewRow();
                    string MetaData = "{ \"CodeNo\":\"" + DR["CodeNo"].ToString() + "\", \"Period\":\"" + DR["Period"].ToString() + "\", \"Year\":\"" + DR["YearId"].ToString() + "\", \"GSTIN\":\"" + DR["gstin"].ToString() + "\" }";
                    NewRow["tMetaData"] = MetaData;
                    NewRow["taskId"] = iTaskID;
                    NewRow["codeno"] = DR["CodeNo"].ToString(); ;
                    NewRow["taskStatus"] = "Queued";
                    NewRow["YearId"] = DR["YearId"].ToString(); ;
                    NewRow["Period"] = DR["Period"].ToString(); ;
                    NewRow["WebUrl"] = serverUrl;
                    TblTaskDetails.Rows.Add(NewRow);
                }
                UpdateTaskDetailBulkInsert(TblTaskDetails);
                RunServiceShedular(CommandArg(q["ActionRequired"]) + " " + q["YearId"].ToString() + " \"" + MapPath("BulkProcess.txt") + "\"", MapPath("BulkProcess.txt"));
            }
            writeToEnd("DONE");
        }
        else
        {
            writeToEnd("ERROR:" + "Process already running, Please Try to run after some time");
        }
    }
    private void ReadMailResponse()
    {


    }
    /// <summary>
    /// Queues one task per posted GSTIN for GETGSTR or PROCESSRETURNGSTR, with ActionRequired as
    /// the task type.
    /// </summary>
    private void GETGSTR()
    {
        if (CheckFile2Open())
        {
            var requestBody = new StreamReader(Request.InputStream).ReadToEnd();
            DataTable Tbltemp = (DataTable)JsonConvert.DeserializeObject(requestBody, (typeof(DataTable)));
            Tbltemp.TableName = "TblGetGSTN";
            int iTaskID = 0;
            SqlConnection sqlConnection = new SqlConnection();
            string ActionReq = "";
            // PROCESSRETURNGSTR stores PROCESSRETURN in OtherInfo, while GETGSTR leaves OtherInfo
            // empty.
            if (q["ActionType"] == "PROCESSRETURNGSTR")
                ActionReq = "PROCESSRETURN";
            iTaskID = SaveTaskMaster(Convert.ToInt16(q["YearId"]), Convert.ToInt32(q["Period"]), q["ReturnType"], Convert.ToInt32(Session["Userid"]), q["ActionRequired"], ActionReq,0);
            DataTable TblTaskDetails = CreateTaskDetailTable();
            if (iTaskID > 0)
            {
                for (int i = 0; i < Tbltemp.Rows.Count; i++)
                {
                    DataRow DR = Tbltemp.Rows[i];
                    DataRow NewRow = TblTaskDetails.NewRow();
                    // The metadata is gstin, Username and Password, each followed by the separator
                    // @~@.
                    string MetaData = DR["gstin"].ToString() + "@~@" + DR["Username"].ToString() + "@~@" + DR["Password"].ToString() + "@~@";
                    NewRow["tMetaData"] = MetaData;
                    NewRow["taskId"] = iTaskID;
                    NewRow["codeno"] = DR["CodeNo"].ToString(); ;

                    if(DR["Reason"] == (object)"")
                    NewRow["taskStatus"] = "Queued";
                    else
                    {
                        NewRow["taskStatus"] = DR["taskStatus"];
                        NewRow["Reason"] = DR["Reason"];
                    }

                    NewRow["YearId"] = DR["YearId"].ToString(); ;
                    NewRow["Period"] = DR["Period"].ToString();
                    // gMobileNo from the posted row is stored as MobileNo.
                    NewRow["MobileNo"] = DR["gMobileNo"].ToString();
                    NewRow["userEmail"] = DR["userEmail"].ToString();
                    NewRow["WebUrl"] = serverUrl;
                    TblTaskDetails.Rows.Add(NewRow);
                }
                UpdateTaskDetailBulkInsert(TblTaskDetails);
                RunServiceShedular(CommandArg(q["ActionRequired"]) + " " + q["YearId"].ToString() + " \"" + MapPath("BulkProcess.txt") + "\" " + CommandArg(q["ReturnType"]), MapPath("BulkProcess.txt"));
            }
            writeToEnd("DONE");
        }
        else
        {
            writeToEnd("ERROR:" + "Process already running, Please Try to run after some time");
        }
    }
    /// <summary>
    /// QType 5 of usp_gst_getBulkData creates the task master in the year's database and returns
    /// the scalar result as the task id. Convert.ToInt32 turns a null result into 0, which callers
    /// treat as no task by testing for &gt; 0. Exceptions propagate to the caller.
    /// </summary>
    public int SaveTaskMaster(int YearId, int Period, string FormNo, int Userid, string TaskType, string OtherInfo, int TemplateID)
    {
        int iTaskID = 0;
        try
        {
            SqlConnection sqlConnection = new SqlConnection();
            string _connString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, YearId);
            using (sqlConnection = new SqlConnection(_connString))
            {
                sqlConnection.Open();

                SqlCommand sqlCommand = new SqlCommand("usp_gst_getBulkData", sqlConnection);
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add(new SqlParameter("@QType", 5));
                sqlCommand.Parameters.Add(new SqlParameter("@UserID", Userid));
                sqlCommand.Parameters.Add(new SqlParameter("@TaskType", TaskType));
                sqlCommand.Parameters.Add(new SqlParameter("@YearId", YearId));
                sqlCommand.Parameters.Add(new SqlParameter("@Period", Period));
                sqlCommand.Parameters.Add(new SqlParameter("@FormNo", FormNo));
                sqlCommand.Parameters.Add(new SqlParameter("@OtherInfo", OtherInfo));
                sqlCommand.Parameters.Add(new SqlParameter("@TemplateID", TemplateID));

                iTaskID = Convert.ToInt32(new dataConnSQLGST().ExecuteScalar(GSTExtLib.DB.ID, YearId, sqlCommand));
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return iTaskID;
    }
    /// <summary>
    /// Inserts a single task-detail row (QType 6) with CodeNo, MetaData, TaskID and WebUrl in the
    /// year's database.
    /// </summary>
    public void SaveTaskDetails(int YearId, string CodeNo, string MetaData, int TaskID,string WebUrl)
    {

        try
        {
            SqlConnection sqlConnection = new SqlConnection();
            string _connString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, YearId);
            using (sqlConnection = new SqlConnection(_connString))
            {
                sqlConnection.Open();
                SqlCommand sqlCommand = new SqlCommand("usp_gst_getBulkData", sqlConnection);
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.Parameters.Add(new SqlParameter("@QType", 6));
                sqlCommand.Parameters.Add(new SqlParameter("@CodeNo", CodeNo));
                sqlCommand.Parameters.Add(new SqlParameter("@MetaData", MetaData));
                sqlCommand.Parameters.Add(new SqlParameter("@TaskID", TaskID));
                sqlCommand.Parameters.Add(new SqlParameter("@WebUrl", WebUrl));
                new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, YearId, sqlCommand);
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }

    }
    /// <summary>
    /// Returns true when log\test.txt can be opened; the folder and file are created if missing.
    /// This File.Open overload asks for no sharing, so it fails while another process holds the
    /// file, and any exception returns false. Callers read false as a bulk process already running.
    /// The handle is closed again before returning.
    /// </summary>
    private bool CheckFile2Open()
    {
        try
        {
            if (!System.IO.Directory.Exists(MapPath("log\\")))
                System.IO.Directory.CreateDirectory(MapPath("log\\"));
            using (System.IO.File.Open(MapPath("log\\test.txt"), FileMode.OpenOrCreate, FileAccess.Read))
            {
                return true;
            }
        }
        catch
        {
            return false;
        }
    }
    /// <summary>
    /// Keeps only letters, digits, _ and -, so the value cannot break into extra arguments or
    /// quotes. Examples: "GSTR 1;x" becomes "GSTR1x", and null becomes an empty string.
    /// </summary>
    private string CommandArg(string value)
    {
        return new string((value ?? "").Where(c => char.IsLetterOrDigit(c) || c == '_' || c == '-').ToArray());
    }
    /// <summary>
    /// Starts ServiceSchedular.exe from one folder above the page, with no shell and no window.
    /// WaitForExit(0) returns at once, so the request does not wait for the process to finish.
    /// </summary>
    private void RunServiceShedular(string _Arguments, string LogFilePath)
    {
        WriteLog("ServiceSchedular Called");
        System.Diagnostics.Process p = new System.Diagnostics.Process();
        p.StartInfo.UseShellExecute = false;
        p.StartInfo.CreateNoWindow = true;
        p.StartInfo.FileName = MapPath("../ServiceSchedular.exe");
        WriteLog("FileName=" + p.StartInfo.FileName);
        p.StartInfo.Arguments = _Arguments;
        WriteLog("Arguments Called=" + p.StartInfo.Arguments);
        p.Start();
        p.WaitForExit(0);
    }
    /// <summary>
    /// Every column is untyped, and each name must match tbl_gst_TaskDetail because the bulk copy
    /// maps columns by name. Columns a caller leaves unset are written as null.
    /// </summary>
    private DataTable CreateTaskDetailTable()
    {
        DataTable TblTaskDetails = new DataTable();
        TblTaskDetails.Columns.Add("taskId");
        TblTaskDetails.Columns.Add("codeno");
        TblTaskDetails.Columns.Add("taskStatus");
        TblTaskDetails.Columns.Add("tMetaData");
        TblTaskDetails.Columns.Add("YearId");
        TblTaskDetails.Columns.Add("Period");
        TblTaskDetails.Columns.Add("EmailUniqueId");
        TblTaskDetails.Columns.Add("MobileNo");
        TblTaskDetails.Columns.Add("userEmail");
        TblTaskDetails.Columns.Add("Reason");
        TblTaskDetails.Columns.Add("WebUrl");
        return TblTaskDetails;
    }
    private void UpdateTaskDetailBulkInsert(DataTable TblTaskDetails)
    {
        // An empty table skips opening a connection at all.
        if (TblTaskDetails.Rows.Count > 0)
        {
            // The destination is the SOFTWARE_ID_PRO_QSYS database with index 0, whatever the
            // YearId.
            using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0).ConnectionStringWithoutCredentials))
            {
                sqlBulkCopy.DestinationTableName = "tbl_gst_TaskDetail";
                sqlBulkCopy.BulkCopyTimeout = 1000;
                foreach (DataColumn column in TblTaskDetails.Columns)
                    sqlBulkCopy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                sqlBulkCopy.WriteToServer(TblTaskDetails);
                sqlBulkCopy.Close();
            }
        }
    }
    /// <summary>
    /// Appends a timestamped line to Log2Write and rotates the file when it grows. Any error is
    /// swallowed, so logging never fails a request.
    /// </summary>
    private void WriteLog(string Txt2Write)
    {
        try
        {
            System.IO.File.AppendAllText(Log2Write, DateTime.Now.ToString() + "          " + Txt2Write + Environment.NewLine);
            FileInfo FI = new FileInfo(Log2Write);
            // This is integer division: 5,999,999 bytes gives 5 and the file is kept, while
            // 6,000,000 gives 6 and triggers rotation.
            if (FI.Length / 1000000 > 5) //5MB
            {
                if (!Directory.Exists(MapPath("") + "\\OldLogs"))
                    Directory.CreateDirectory(MapPath("") + "\\OldLogs");

                // The rotated name uses day, abbreviated month and year. If that name is taken,
                // _1, _2 and so on are appended until a free name is found. The next append then
                // starts a fresh bulkajax.txt.
                string s = MapPath("") + "\\OldLogs\\bulkajax" + DateTime.Now.ToString("ddMMMyyyy") + ".txt";
                int iCount = 1;
                while (File.Exists(s))
                {
                    s = MapPath("") + "\\OldLogs\\bulkajax" + DateTime.Now.ToString("ddMMMyyyy") + "_" + iCount.ToString() + ".txt";
                    iCount++;
                }
                File.Move(Log2Write, s);
            }
        }
        catch
        { }
    }
    /// <summary>
    /// Returns the start year of an April-to-March year: January to March count toward the previous
    /// calendar year, April onward toward the current one. Callers subtract 2000, so 2017 becomes
    /// 17.
    /// </summary>
    private int getLatestYear()
    {
        DateTime curr = DateTime.Now;
        int curmon = curr.Month;
        int curryear = Convert.ToInt32(curr.Year);
        if (curmon < 4)
            curryear = curryear - 1;
        return curryear;
    }

}
