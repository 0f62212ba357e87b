/*
 * Runs scheduled GST tasks in one pass. It starts a chain of threads that keep validating OTPs,
 * then runs the task named by the command-line arguments, or sends pending mails and SMS when
 * there are none. It then runs every pending task it can read from the database, and finally polls
 * OTPs on the main thread until they stop arriving. Task lists and status updates go through a
 * stored procedure, and its @QryType code picks the action. Static fields carry state between the
 * steps: the database year, the log path, the ids already dispatched and the flag that stops the
 * OTP thread chain. BulkImport wraps one import run and writes each stage of its progress to the
 * task detail row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data.Common;
using System.Net;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia.Function;
using System.Data;
using System.IO;
using GSTExtLib.Tally;
using GSTRJson;
using System.Threading;
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvraNia.CommFunctions;

namespace ServiceSchedular
{
    static class Program
    {
        /// <summary>
        /// Shared connection that most methods reassign before use. replaceSmstext reads whichever
        /// connection was assigned last, for logging and to pass on to getfillingdate.
        /// ProcessAllOTPs declares its own local of the same name instead.
        /// </summary>
        static Database DbMaster;
        static string CmsConsultantId = "";
        /// <summary>
        /// Count of consecutive "nootp" API responses. Any other response resets it, and the
        /// main-thread OTP poll stops recursing once it passes 6.
        /// </summary>
        static int NoOfnootp = 0;
        /// <summary>
        /// Database year used for task and OTP queries. The second argument can override it, and a
        /// value that does not parse leaves 0, which Main resets to 2017.
        /// </summary>
        static int Year2Set = 2017;
        public static string StartUpPath = "";
        public static string LogFilePath = "";
        /// <summary>
        /// Read at the start of executeThread and ValidateOTP. Main clears it after the pending
        /// tasks finish, so the OTP thread chain ends at its next check.
        /// </summary>
        public static bool isRunThread = true;
        static int TotalNoOfOTPLoop = 0;
        static string coServerPort = "";
        public static string _serverAddress = "http://127.0.0.1";
        static string _sTaskIds2Execute = "";

        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Only a second argument changes the year. For example, "GET 2018 log.txt GSTR1" sets
            // Year2Set to 2018.
            if (args.Length >= 2)
            {
                int.TryParse(args[1], out Year2Set);
            }
            if (Year2Set == 0)
            {
                Year2Set = 2017;
            }

            StartUpPath = Application.StartupPath;

            // An empty or blank port leaves _serverAddress without a port suffix.
            coServerPort = cUtil.GetServerAddress();
            if (coServerPort.Trim() != "")
            {
                _serverAddress = _serverAddress + ":" + coServerPort;
            }


            try
            {
                cUtil.WriteLog("_serverAddress=" + _serverAddress); 
                // The log folder under the startup path is created before anything tries to open a
                // file inside it.
                if (!Directory.Exists(StartUpPath + @"\brinevik\log\"))
                {
                    Directory.CreateDirectory(StartUpPath + @"\brinevik\log\");
                }
                // This File.Open overload shares nothing, so while the file is held another
                // process opening it fails. Every step of the run happens inside this using, and
                // an exception from any of them lands in the catch below.
                using (FileStream f = File.Open(StartUpPath + @"\brinevik\log\" + "test.txt", FileMode.OpenOrCreate, FileAccess.Write))
                {
                    //  Function called for To Set Thread Wait for Automatic Validation of OTP
                    cUtil.WriteLog("b4 executeThread");
                    // The OTP thread chain starts first, so OTPs get validated while the argument
                    // task and the pending tasks run on this thread.
                    executeThread();

                    StartUpProcess(args);

                    //  Run All Tasks that are in Pending
                    RunAllRemainingTask("");

                    // The order matters: the thread chain stops, the dispatched-id list is
                    // cleared, and then the main thread polls with @isFirstTime=1 and keeps
                    // re-polling until the "nootp" limit.
                    isRunThread = false;
                    _sTaskIds2Execute = "";
                    ProcessAllOTPs(true);
                }
            }
            catch (Exception ce)
            {
                cUtil.WriteLog(ce.Message);
                cUtil.WriteLog("File Not OPEN");
            }
        }

        /// <summary>
        /// Function For Setting Thread to Validate OTP
        /// </summary>
        private static void executeThread()
        {
            // Once isRunThread is false no new thread is created, which ends the chain.
            if (!isRunThread)
            {
                cUtil.WriteLog("Exit");
                return;
            }
            cUtil.WriteLog("Tread assign to validate OTP");
            // Each thread runs one OTP pass, sleeps 10 seconds and then calls executeThread, which
            // starts the next thread. New threads are foreground by default, so the process stays
            // alive until the chain stops.
            Thread t = new Thread(ValidateOTP);

            cUtil.WriteLog("Tread Start to validate OTP");
            t.Start();
        }

        /// <summary>
        /// Thread Function
        /// </summary>
        private static void ValidateOTP()
        {
            if (!isRunThread)
            {
                cUtil.WriteLog("Exit");
                return;
            }
            // Passing isFromThread=true skips running pending tasks and skips the self-recursion
            // inside ProcessAllOTPs. The pass logs to BulkProcessThread.txt, keeping its output
            // apart from the main log.
            ProcessAllOTPs(false, true, Application.StartupPath + @"\BrineVik\BulkProcessThread.txt");
            Thread.Sleep(10000);
            TotalNoOfOTPLoop += 1;
            executeThread();
        }

        /// <summary>
        /// Process for Begining The Task given by the arguments
        /// </summary>
        /// <param name="args"></param>
        private static void StartUpProcess(string[] args)
        {
            //No Argument
            if (args.Length == 0)
            {
                SendMail2Clients();
                SendSMS2Clients();
                return;
            }

            // args[0] picks the task type and args[1] must hold an integer year, since
            // Convert.ToInt32 throws otherwise. The optional args[2] is the log path. An
            // unrecognised args[0] does nothing.
            if (args[0] == "TALLY")
            {
                LogFilePath = args.Length > 2 ? args[2] : "";
                cUtil.LogFilePath = LogFilePath;
                RunTallyUpateTask(Convert.ToInt32(args[1]));
            }
            else if (args[0] == "GET")
            {
                try
                {
                    // The log path is assigned before the first WriteLog, so the whole task logs
                    // to its own file. An empty path is passed on as-is.
                    LogFilePath = args.Length > 2 ? args[2] : "";
                    cUtil.LogFilePath = LogFilePath;
                    cUtil.WriteLog("====================Task Started at " + DateTime.Now.ToString() + "===================================");
                    GetSaveCompareGSTN objGetSave = new GetSaveCompareGSTN();
                    cUtil.WriteLog("arg 1= " + args[1] + DateTime.Now.ToString() + "===================================");
                    cUtil.WriteLog("arg 2= " + args[0] + DateTime.Now.ToString() + "===================================");
                    cUtil.WriteLog("arg 3= " + args[3] + DateTime.Now.ToString() + "===================================");
                    // args[3] is the form number, matching the "GET~year~log~form~GET" layout that
                    // RunAllRemainingTask builds. Fewer than four arguments throws here, and the
                    // catch above logs it.
                    objGetSave.Start(Convert.ToInt32(args[1]), args[0], args[3]);
                    cUtil.WriteLog("====================Task Ended at " + DateTime.Now.ToString() + "===================================");
                }
                catch (Exception ce)
                {
                    cUtil.WriteLog("====================Error Occured===================================");
                    cUtil.WriteLog(DateTime.Now.ToString() + "    " + ce.Message);
                    cUtil.WriteLog(DateTime.Now.ToString() + "    " + ce.StackTrace);
                    cUtil.WriteLog("====================Error End===================================");
                }
            }
            else if (args[0] == "MAILSENT")
            {
                GetSaveCompareGSTN objGetSave = new GetSaveCompareGSTN();
                // This branch has no catch of its own, so its exceptions reach the caller. The
                // form type passed is always "MAILSENTGSTR", and every GET task is then run
                // through RunAllGetTask.
                objGetSave.StartCompar_Mail(Convert.ToInt32(args[1]), "MAILSENTGSTR", args[3]);
                objGetSave.RunAllGetTask();
            }
        }

        /// <summary>
        /// Process of Running All Remaining Task that are in Pending
        /// </summary>
        private static void RunAllRemainingTask(string Task2Run)
        {
            // Query 21 returns the pending tasks and receives the ids already dispatched. Each
            // call opens a fresh connection for Year2Set.
            DbMaster = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.SOFT_GST, Year2Set);
            DbCommand cmd = DbMaster.GetStoredProcCommand("usp_gst_TallyMailUpdate");
            DbMaster.AddInParameter(cmd, "@QryType", DbType.Int32, 21);
            DbMaster.AddInParameter(cmd, "@TaskIDs", DbType.String, _sTaskIds2Execute);
            DataSet ds = DbMaster.ExecuteDataSet(cmd);
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                dt.TableName = "TblPenTskMst";
                for (int ii = 0; ii < dt.Rows.Count; ii++)
                {
                    DataRow drw = dt.Rows[ii];
                    String[] sArgs = new String[0];
                    // Task2Run is matched by substring, not by exact value. "GET,SAVE,FILE"
                    // accepts TaskType "GET", "SAVE" or "FILE", and an empty Task2Run accepts
                    // every type.
                    if (Task2Run == "" || Task2Run.IndexOf(drw["TaskType"].ToString()) >= 0)
                    {
                        // The id is recorded before the switch, so even a task whose type has no
                        // case below is added to the list.
                        _sTaskIds2Execute += drw["TaskId"].ToString() + ",";
                        switch (drw["TaskType"].ToString())
                        {
                            case "GET":
                                // Each task row is turned into the argument layout StartUpProcess
                                // expects. For example, TaskYear 2018 and FormNo GSTR1 give
                                // ["GET", "2018", LogFilePath, "GSTR1", "GET"].
                                sArgs = ("GET~" + drw["TaskYear"].ToString() + "~" + LogFilePath + "~" + drw["FormNo"].ToString() + "~GET").Split('~');
                                break;
                            case "TALLY":
                                sArgs = ("TALLY~" + drw["TaskYear"].ToString() + "~" + LogFilePath).Split('~');
                                break;
                            case "MAILSENT":
                            // Both mail types run through the same "MAILSENT" branch.
                            case "MAILSENTGSTR":
                                sArgs = ("MAILSENT~" + drw["TaskYear"].ToString() + "~" + LogFilePath + "~" + drw["FormNo"].ToString()).Split('~');
                                break;
                        }
                        // A type with no case leaves sArgs empty, and the row is skipped.
                        if (sArgs.Length > 0) StartUpProcess(sArgs);
                    }
                }
                //  Process Once Again to Process if Leftover
                RunAllRemainingTask("");
            }
        }

        /// <summary>
        /// Function for Running Bulk Import For Tally
        /// </summary>
        /// <param name="YearID">Year of the Task List</param>
        private static void RunTallyUpateTask(int YearID)
        {
            WriteLog("RunTallyUpateTask Stats");
            BulkImport obj = new BulkImport();
            obj.LogFilePath = LogFilePath;
            WriteLog("GetTallyTaskList End");
            // Table 0 lists the task headers and table 1 their detail rows, and the two are linked
            // by TaskId.
            DataSet DS = GetTallyTaskList(YearID);
            WriteLog("GetTallyTaskList End");
            DataView DV = DS.Tables[1].DefaultView; ;
            foreach (DataRow DrW in DS.Tables[0].Rows)
            {
                // Filtering the shared view on the header's TaskId limits the inner loop to that
                // task's detail rows.
                DV.RowFilter = "TaskId=" + DrW["TaskId"].ToString();
                foreach (DataRowView DRW in DV)
                {
                    string MetaData = DRW["tMetaData"].ToString();
                    // tMetaData must be JSON with "year", "period" and "emlFilePath".
                    // JObject.Property returns null for a missing name, so a missing key throws at
                    // .Value.
                    JObject jObject = (JObject)JsonConvert.DeserializeObject(DRW["tMetaData"].ToString());
                    string year = jObject.Property("year").Value.ToString();
                    string period = jObject.Property("period").Value.ToString();
                    FileInfo saveFileInfo = new FileInfo(jObject.Property("emlFilePath").Value.ToString());
                    WriteLog("BulkTally Start");
                    // The root directory sits four levels above the folder that holds the file.
                    // For C:\a\b\c\d\e\f.eml the folder is C:\a\b\c\d\e, and the root is C:\a. A
                    // shallower path makes a Parent null and throws.
                    obj.Start(DRW["CodeNo"].ToString(), Convert.ToInt32(year), Convert.ToInt32(period), saveFileInfo.Name, saveFileInfo.Directory.Parent.Parent.Parent.Parent.FullName, Convert.ToInt32(DRW["tId"]));
                    WriteLog("BulkTally End");
                }
                // Query 5 runs once per header, after all of its details, with the header's TaskId
                // passed as @tId.
                DbMaster = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.SOFT_GST, YearID);
                DbCommand cmd = DbMaster.GetStoredProcCommand("usp_gst_TallyMailUpdate");
                DbMaster.AddInParameter(cmd, "@QryType", DbType.Int32, 5);
                DbMaster.AddInParameter(cmd, "@tId", DbType.Int32, Convert.ToInt32(DrW["TaskId"].ToString()));
                DbMaster.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Collecting TAsk Details To Do BULK Import
        /// </summary>
        /// <param name="YearId">Year of the Database Connection</param>
        /// <returns>Dataset</returns>
        private static DataSet GetTallyTaskList(int YearId)
        {
            // Query 3 returns the two tables that RunTallyUpateTask reads: headers, then detail
            // rows.
            DbMaster = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.SOFT_GST, YearId);
            DbCommand cmd = DbMaster.GetStoredProcCommand("usp_gst_TallyMailUpdate");
            DbMaster.AddInParameter(cmd, "@QryType", DbType.Int32, 3);
            return DbMaster.ExecuteDataSet(cmd);
        }

        private static void WriteLog(string sVal)
        {
            cUtil.WriteLog(sVal);
        }

        private static void ProcessAllOTPs(bool isFirstTime)
        {
            // Main-thread form of the poll: it logs to the default path and can run pending tasks
            // and repeat itself.
            ProcessAllOTPs(isFirstTime, false, "");
        }

        private static void ProcessAllOTPs(bool isFirstTime, bool isFromThread, string _Log2WritePath)
        {
            try
            {
                // The consultant id is read again on every pass and prefixes each API request.
                CmsConsultantId = EvraNia.CMSSettings.CmsUserId.Trim();
                cUtil.WriteLog(_Log2WritePath, "ProcessAllOTPs Starts" + (isFromThread ? " For OTP Thread" : ""));
                Database DbMaster = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.SOFT_GST, Year2Set);
                DbCommand cmd = DbMaster.GetStoredProcCommand("usp_gst_TallyMailUpdate");
                // @isFirstTime is added only when true. On other calls the procedure's default
                // applies.
                if (isFirstTime)
                {
                    DbMaster.AddInParameter(cmd, "@isFirstTime", DbType.Int32, 1);
                }
                // Query 22 returns the rows waiting for an OTP. Each row must carry gstin,
                // tMetaData, WebUrl and tId.
                DbMaster.AddInParameter(cmd, "@QryType", DbType.Int32, 22);
                DataSet ds = DbMaster.ExecuteDataSet(cmd);
                cUtil.WriteLog(_Log2WritePath, "Data Fetched");
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    cUtil.WriteLog(_Log2WritePath, "No Of Records Found:" + ds.Tables[0].Rows.Count.ToString());
                    DataTable dt = ds.Tables[0];
                    dt.Columns.Add("NoOfTimes");
                    int iStart = 0;
                    while (iStart < dt.Rows.Count)
                    {
                        string sGstins = "";
                        // Each gstin in the batch is followed by "$", so two rows give "A$B$". The
                        // loop breaks once k reaches 13.
                        for (int k = 0; k + iStart < dt.Rows.Count; k++)
                        {
                            DataRow drw = dt.Rows[k + iStart];
                            sGstins = sGstins + drw["gstin"].ToString().Trim() + "$";
                            if (k >= 13) break;
                        }
                        iStart += 13;
                        // The request takes the form "consultant$gstin$gstin$...". It is
                        // Base64-encoded from ASCII, so any non-ASCII character becomes '?'.
                        string ApiCallString = CmsConsultantId + "$" + sGstins;
                        cUtil.WriteLog(_Log2WritePath, "ApiCallString=" + ApiCallString);
                        ApiCallString = Convert.ToBase64String(Encoding.ASCII.GetBytes(ApiCallString));
                        ApiCallString = _serverAddress + "/otp?action=get1&data=" + ApiCallString;
                        cUtil.WriteLog(_Log2WritePath, "ApiCallString=" + ApiCallString);
                        WebClient client = new WebClient();
                        // DownloadString throws on connection or HTTP errors. The outer catch then
                        // ends this whole pass, including any remaining batches.
                        string ApiResponse = client.DownloadString(ApiCallString);
                        cUtil.WriteLog(_Log2WritePath, "ApiResponse Length=" + ApiResponse.Length.ToString());
                        if (ApiResponse != "nootp")
                        {
                            NoOfnootp = 0;
                            // Records are split on '#' and fields on '$', with field 0 as the key.
                            // A non-blank record with fewer than three fields throws.
                            string[] sOtps = ApiResponse.Trim().Split('#');
                            Hashtable TblH = new Hashtable();
                            for (int o = 0; o < sOtps.Length; o++)
                            {
                                if (sOtps[o].Trim() != "")
                                {
                                    string[] sParts = sOtps[o].Trim().Split('$');
                                    OtpC objOtp = new OtpC(sParts[2], sParts[1], sParts[0]);
                                    // Only one record is kept per key: the one with the later
                                    // OtpTime. On a tie the record read later wins, because equal
                                    // times fall to the else branch.
                                    if (TblH[sParts[0]] == null)
                                    {
                                        TblH.Add(sParts[0], objOtp);
                                    }
                                    else
                                    {
                                        OtpC objPrevOtp = (OtpC)TblH[sParts[0]];
                                        if (objOtp.OtpTime < objPrevOtp.OtpTime)
                                        {
                                            TblH[sParts[0]] = objPrevOtp;
                                        }
                                        else
                                        {
                                            TblH[sParts[0]] = objOtp;
                                        }
                                    }
                                }
                            }
                            foreach (string sKey in TblH.Keys)
                            {
                                OtpC objOtp = (OtpC)TblH[sKey];
                                // Single quotes in the gstin are doubled so the DataTable filter
                                // expression stays valid. Every pending row with that gstin is
                                // checked against the same OTP.
                                foreach (DataRow drw in dt.Select("gstin='" + objOtp.GSTIN.Replace("'", "''") + "'"))
                                {
                                    cUtil.WriteLog(_Log2WritePath, "GSTIN=" + objOtp.GSTIN + "      Time:" + objOtp.OtpTime.ToString());
                                    // tMetaData is split on "@~@", and its second element is
                                    // passed to ValidateOTP. Metadata without the separator throws
                                    // at index 1.
                                    string[] sMetaData = drw["tMetaData"].ToString().Split(new string[] { "@~@" }, StringSplitOptions.None);
                                    bool isValidOtp = new GSTREFiling.GSTApiRequest(objOtp.GSTIN, drw["WebUrl"].ToString()).ValidateOTP(sMetaData[1], objOtp.GSTIN.Substring(0, 2), objOtp.OtpRec);
                                    cUtil.WriteLog(_Log2WritePath, isValidOtp ? "OTP VALIDATED" : "INVALIDOTP");
                                    // Query 24 writes the result to each row's tId, whether the
                                    // OTP validated or not.
                                    DbCommand cmdUpdate = DbMaster.GetStoredProcCommand("usp_gst_TallyMailUpdate");
                                    DbMaster.AddInParameter(cmdUpdate, "@QryType", DbType.Int32, 24);
                                    DbMaster.AddInParameter(cmdUpdate, "@TaskStatus", DbType.String, isValidOtp ? "OTP VALIDATED" : "INVALIDOTP");
                                    DbMaster.AddInParameter(cmdUpdate, "@tId", DbType.Int32, Convert.ToInt32(drw["tId"]));
                                    DbMaster.ExecuteNonQuery(cmdUpdate);
                                }
                            }
                            cUtil.WriteLog(_Log2WritePath, "Exit from TblH.Kyes Loop");
                            // Only the main-thread poll runs the pending GET/SAVE/FILE tasks. It
                            // does so after each batch that returned OTPs, with a freshly cleared
                            // id list.
                            if (!isFromThread)
                            {
                                _sTaskIds2Execute = "";
                                RunAllRemainingTask("GET,SAVE,FILE");
                            }
                        }
                        else
                        {
                            NoOfnootp++;
                        }
                    }
                    cUtil.WriteLog(_Log2WritePath, "ProcessAllOTPs S1000");
                    // After all batches the poll waits 10 seconds and repeats until more than 6
                    // consecutive "nootp" responses pile up. With one batch per pass, the seventh
                    // empty pass stops it. An empty query result also stops it, because this block
                    // is then skipped.
                    Thread.Sleep(10000);
                    cUtil.WriteLog(_Log2WritePath, "ProcessAllOTPs SE");
                    if (NoOfnootp <= 6 && !isFromThread) ProcessAllOTPs(false);
                }
                cUtil.WriteLog(_Log2WritePath, "ProcessAllOTPs Ends" + (isFromThread ? " For OTP Thread" : ""));
            }
            catch (Exception ce)
            {
                // An exception ends this pass without the recursive re-poll. For the thread chain,
                // ValidateOTP still sleeps and starts the next pass.
                cUtil.WriteLog(_Log2WritePath, "Error Occured:" + ce.Message);
                cUtil.WriteLog(_Log2WritePath, ce.StackTrace);
            }
        }




        private static void SendSMS2Clients()
        {
            string strEmailMsg = "";
            // Action type 8 returns the SMS rows. Each row needs MobileNo, tId and YearId, plus
            // the template fields that replaceSmstext reads.
            DataSet ds = GettingMailSMSList(8, "", "");
            if (ds.Tables.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    DataRow drw = ds.Tables[0].Rows[i];
                    EvraNia.SMSInfo objEvraNiaSMSInfo = new EvraNia.SMSInfo();
                    string CMSUserId = EvraNia.CMSSettings.CmsUserId;
                    string CMSPassword = EvraNia.CMSSettings.CmsPassword;
                    // Credit and credentials are checked again for every row. A single message
                    // needs at least 1 credit.
                    int intsmsCredit = objEvraNiaSMSInfo.GetSMSCredit(EvraNia.CMSSettings.CmsUserId, EvraNia.CMSSettings.CmsPassword, true);
                    if (!objEvraNiaSMSInfo.IsValidUserIdPassword(CMSUserId, CMSPassword, true))
                    {
                        strEmailMsg = "Invalid CMS User Id or Password";
                    }
                    else
                    {
                        int intNoOfSMS = 1;
                        if (intsmsCredit < intNoOfSMS)
                        {
                            strEmailMsg = "Insufficient SMS Balance";
                        }
                        else
                        {
                            string sSMSTemplate = replaceSmstext(drw);
                            string strReturnVal = objEvraNiaSMSInfo.SendSMS(CMSUserId, CMSPassword, true, drw["MobileNo"].ToString(), sSMSTemplate, 16);
                            // An exact "insufficient credit" reply maps to a balance message. Any
                            // reply containing "error", in any case, becomes the stored failure
                            // text, and anything else counts as success.
                            if (strReturnVal.Equals("insufficient credit"))
                            {
                                strEmailMsg = "Insufficient SMS Balance";
                            }
                            else if (strReturnVal.ToLower().IndexOf("error") >= 0)
                            {
                                strEmailMsg = strReturnVal;
                            }
                            else
                            {
                                strEmailMsg = "OK";
                            }
                        }
                    }
                    int tId = Convert.ToInt32(drw["tId"]);
                    // Only "OK" marks the task COMPLETE. Every other outcome stores FAILED along
                    // with its message.
                    string TaskStatus = (strEmailMsg == "OK") ? "COMPLETE" : "FAILED";
                    GetSaveCompareGSTN objGetSaveCompareGSTN = new GetSaveCompareGSTN();
                    objGetSaveCompareGSTN.UpdateTaskStatus(Convert.ToInt32(drw["YearId"]), tId, TaskStatus, ((strEmailMsg == "OK") ? "" : strEmailMsg), "", "");
                }
            }
        }

        private static DataSet GettingMailSMSList(int ActionType, string TaskType, string FormNo)
        {
            return GettingMailSMSList(ActionType, TaskType, FormNo, -1);
        }

        private static DataSet GettingMailSMSList(int ActionType, string TaskType, string FormNo, int TaskID)
        {
            // Always connects to year 2017, whatever Year2Set holds.
            DbMaster = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.SOFT_GST, 2017);
            DbCommand cmd = DbMaster.GetStoredProcCommand("usp_gst_getBulkData");
            DbMaster.AddInParameter(cmd, "@QType", DbType.Int32, ActionType);
            // Optional filters are left out when they are empty strings or when TaskID is -1, so
            // the procedure sees its own defaults.
            if (TaskType != "")
            {
                DbMaster.AddInParameter(cmd, "@TaskType", DbType.Int32, TaskType);
            }
            if (FormNo != "")
            {
                DbMaster.AddInParameter(cmd, "@FormNo", DbType.Int32, FormNo);
            }
            if (TaskID != -1)
            {
                DbMaster.AddInParameter(cmd, "@TaskID", DbType.Int32, TaskID);
            }
            return DbMaster.ExecuteDataSet(cmd);
        }

        //=============================================  Mailing Function  ==================================================

        private static void SendMail2Clients()
        {
            cUtil.WriteLog(LogFilePath, "Sending Mail Process Starts");
            string strEmailMsg = "";
            cUtil.WriteLog(LogFilePath, "Fetching Information For Sending Mail");
            // Action type 7 returns the mail rows. Each needs userEmail, TemplateDesc, tId, and
            // YearId or TaskYear, plus the template fields.
            DataSet ds = GettingMailSMSList(7, "", "");
            bool blFlag = true;
            int sendMailCount = (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 ? ds.Tables[0].Rows.Count : 0);
            cUtil.WriteLog(LogFilePath, "Total No of Mail to Send:" + sendMailCount.ToString());
            if (ds.Tables.Count > 0)
            {
                GetSaveCompareGSTN objGetSaveCompareGSTN = new GetSaveCompareGSTN();
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    cUtil.WriteLog(LogFilePath, "Sending Mail:" + i.ToString());
                    DataRow drw = ds.Tables[0].Rows[i];
                    EvraNia.CoMailer.MailManagement objEvraNiaMail = new EvraNia.CoMailer.MailManagement();
                    EvraNia.CoMailer.MailStringBuilder msgMail = new EvraNia.CoMailer.MailStringBuilder();
                    strEmailMsg = "";
                    if (objEvraNiaMail.isOutGoingSettingAvailable)
                    {
                        msgMail.AppendLine("", new EvraNia.CoMailer.MailFormat[] { EvraNia.CoMailer.MailFormat.Blockquote });
                        msgMail.NewLine(2);
                        // replaceSmstext runs outside the try below. If it throws, the exception
                        // leaves the loop and the remaining rows are not sent.
                        msgMail.Append(@"<html><head></head><body style=""margin: 0px; font-family: Arial, Helvetica, sans-serif; font-size: 12px;""><div style=""border: #d1edf9 1px solid; text-align: justify; line-height: 18px; margin: 5px; padding:5px; float: left; background-color: #eef7fc; color: #484647""><div style=""padding-left: 30px; width: 100%; padding-right: 30px""><b>" + replaceSmstext(drw) + "</b><br/></div></div></body></html>");
                        objEvraNiaMail.MailSubject = drw["TemplateDesc"].ToString();
                        try
                        {
                            objEvraNiaMail.MailToAddress = drw["userEmail"].ToString();
                            cUtil.WriteLog(LogFilePath, "msgMail.MailToAddress =" + objEvraNiaMail.MailToAddress);
                            objEvraNiaMail.MailBody = msgMail.ToString();
                            blFlag = objEvraNiaMail.SendMail();
                            if (!blFlag)
                            {
                                // A sending error that mentions "service not available" in any
                                // case is stored as that short phrase. Other errors are stored in
                                // full.
                                if (objEvraNiaMail.sMailSendingErr.ToLower().IndexOf("service not available") >= 0)
                                {
                                    strEmailMsg = "Service not available";
                                }
                                else
                                {
                                    strEmailMsg = objEvraNiaMail.sMailSendingErr;
                                }
                            }
                        }
                        catch (Exception ee)
                        {
                            EvraNia.CoMailer.Comm.WriteLog("Error(R) in Sending Mail : MobileNo");
                            EvraNia.CoMailer.Comm.WriteLog("Error(R) is : " + ee.Message + ee.StackTrace);
                            strEmailMsg = ee.Message;
                            blFlag = false;
                        }
                        if (strEmailMsg.Trim() != "")
                        {
                            cUtil.WriteLog(LogFilePath, "Error in Mail Send:" + strEmailMsg);
                        }
                        else
                        {
                            cUtil.WriteLog(LogFilePath, "Mail Sent successfully");
                        }
                    }
                    else
                    {
                        strEmailMsg = "Mail Outgoing Setup is not available";
                        blFlag = false;
                    }
                    int tId = Convert.ToInt32(drw["tId"]);
                    string TaskStatus = (blFlag == true) ? "COMPLETE" : "FAILED";
                    cUtil.WriteLog(LogFilePath, "UpdateTaskStatus");
                    // An empty YearId falls back to TaskYear. A failure with no captured message
                    // is stored as "Mail Not Sent".
                    objGetSaveCompareGSTN.UpdateTaskStatus(Convert.ToInt32(drw["YearId"].ToString() == "" ? drw["TaskYear"] : drw["YearId"]), tId, TaskStatus, ((blFlag == true) ? "" : (strEmailMsg == "" ? "Mail Not Sent" : strEmailMsg)), "", "");
                    // blFlag goes back to true so the next row starts out as a success.
                    blFlag = true;
                }
            }
        }

        //=============================================  Mass Mailing  ==================================================

        private static string replaceSmstext(DataRow DrW)
        {
            string smstext = "", CodeNo = "";

            smstext = DrW["MessageBody"].ToString();
            CodeNo = DrW["CodeNo"].ToString();
            // TaskYear is used as the base year for the placeholders below. For example, 2018
            // gives "#AY#" = "2018".
            int yr = Convert.ToInt16(DrW["TaskYear"]);
            int userid = Convert.ToInt16(DrW["TaskUserID"]);
            string c = yr.ToString();
            if ((smstext.IndexOf("#AY#") > 0) || (smstext.IndexOf("#AY #") > 0))
            {
                smstext = smstext.Replace("#AY#", c);
                smstext = smstext.Replace("#AY #", c);
            }
            if (smstext.IndexOf("#FY#") >= 0)
            {
                string c1 = (yr - 1).ToString() + "-" + yr.ToString();
                smstext.Replace("#FY#", c1);
            }

            DataSet DS = null;
            // Client details come from CodeNo, and the first row is required, so a client that
            // cannot be found throws.
            IDataReader dr = new EvraNia.Coffice().GetClientDetail("Name", DrW["CodeNo"].ToString(), 0, true);
            DataTable dtGSTClients = new DataTable(); dtGSTClients.Load(dr);
            DataRow dl = dtGSTClients.Rows[0];

            if ((smstext.IndexOf("#partyName#") >= 0) || (smstext.IndexOf("#party Name#") >= 0))
            {
                smstext = smstext.Replace("#partyName#", dl["name"].ToString());
                smstext = smstext.Replace("#party Name#", dl["name"].ToString());
            }
            if (smstext.IndexOf("#GSTIN#") >= 0)
            {
                smstext = smstext.Replace("#GSTIN#", dl["GSTIN"].ToString());
            }
            if (smstext.IndexOf("#Period#") >= 0)
            {
                // Months 4 to 12 use taskYear and months 1 to 3 use taskYear+1. So Period 2 with
                // taskYear 2018 gives "February-2019", and Period 7 gives "July-2018".
                smstext = smstext.Replace("#Period#", (getMonthName(DrW["Period"].ToString()) + "-" + (Convert.ToInt32(DrW["Period"]) >= 4 ? DrW["taskYear"].ToString() : Convert.ToString(Convert.ToInt32(DrW["taskYear"]) + 1))));
            }
            if (smstext.IndexOf("#Firm name#") >= 0)
            {
                smstext = smstext.Replace("#Firm name#", dl["businessnm"].ToString());
            }
            // Both "#Birthday#" and "#cntper#" are filled from the client's "birth" column.
            if ((smstext.IndexOf("#cntper#") >= 0) || (smstext.IndexOf("#Birthday#") > 0))
            {
                smstext = smstext.Replace("#Birthday#", dl["birth"].ToString());
                smstext = smstext.Replace("#cntper#", dl["birth"].ToString());
            }

            if (smstext.IndexOf("#Return Type#") >= 0)
            {
                smstext = smstext.Replace("#Return Type#", DrW["FormNo"].ToString());
            }
            if (smstext.IndexOf("#Tax Nature#") >= 0)
            {
                smstext = smstext.Replace("#Tax Nature#", "GST");
            }
            if ((smstext.IndexOf("#filing date#") >= 0) || (smstext.IndexOf("#filing Date#") >= 0) || (smstext.IndexOf("#Ack. No#") >= 0) || (smstext.IndexOf("#FY#") >= 0))
            {
                // The year string passed to getfillingdate is TaskYear and the next year joined by
                // a dash, such as "2018-2019".
                string c2 = c, c1 = (Convert.ToInt16(c) + 1).ToString(), FY = c2 + "-" + c1;
                cUtil.WriteLog(LogFilePath, DbMaster.ConnectionStringWithoutCredentials);
                cUtil.WriteLog(LogFilePath, "getfillingdate Start");
                string fd = getfillingdate(FY, CodeNo, DbMaster);
                cUtil.WriteLog(LogFilePath, "getfillingdate End");
                if (fd != "")
                {
                    // A non-empty result is read as '~'-separated fields: [0] is a date shown in
                    // short form, [1] replaces "#FY#" and [2] replaces "#Ack. No#". An empty
                    // result blanks all four placeholders.
                    string[] dates = fd.Split('~');
                    fd = Convert.ToDateTime(dates[0].ToString()).ToShortDateString();
                    smstext = smstext.Replace("#filing date#", fd);
                    smstext = smstext.Replace("#filing Date#", fd);
                    smstext = smstext.Replace("#Ack. No#", dates[2].ToString());
                    smstext = smstext.Replace("#FY#", dates[1].ToString());
                }
                else
                {
                    smstext = smstext.Replace("#filing date#", "");
                    smstext = smstext.Replace("#filing Date#", "");
                    smstext = smstext.Replace("#Ack. No#", "");
                    smstext = smstext.Replace("#FY#", "");
                }

            }
            DbCommand cmd = null;
            if (smstext.IndexOf("#fees Due#") > 0)
            {
                // The office database connection replaces the shared DbMaster. Later calls that
                // use the field before reassigning it see this connection.
                DbMaster = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
                cmd = DbMaster.GetStoredProcCommand("UspBillOutStading_Rep");
                DbMaster.AddInParameter(cmd, "@SoftType", DbType.String, 16);
                DbMaster.AddInParameter(cmd, "@ReportType", DbType.String, "outbillpartyone");
                DbMaster.AddInParameter(cmd, "@codeno", DbType.String, CodeNo);
                DbMaster.AddInParameter(cmd, "@FORTAX", DbType.Int16, 1);

                DS = DbMaster.ExecuteDataSet(cmd);
                if (DS.Tables[0].Rows.Count > 0)
                {
                    if ((DS.Tables[0].Rows[0]["grand_total"].ToString() ?? "") != "")
                    {
                        // Only a positive outstanding total is shown; zero or a negative total
                        // blanks the placeholder. A non-numeric value throws.
                        if (Convert.ToDecimal(DS.Tables[0].Rows[0]["grand_total"].ToString()) > 0)
                        {
                            smstext = smstext.Replace("#fees Due#", DS.Tables[0].Rows[0]["grand_total"].ToString());
                        }
                        else
                        {
                            smstext = smstext.Replace("#fees Due#", "");
                        }
                    }
                    else
                    {
                        smstext = smstext.Replace("#fees Due#", "");
                    }

                }
                else
                {
                    smstext = smstext.Replace("#fees Due#", "");
                }


            }
            // CRLF is replaced before lone LF, so each Windows line break becomes a single "<br>"
            // rather than two.
            smstext = smstext.Replace("\r\n", "<br>");
            smstext = smstext.Replace("\n", "<br>");
            smstext = smstext.Replace("\n", "<br>");
            return smstext;
        }

        private static string getfillingdate(string yr, string CodeNo, Database DbMaster)
        {
            // The method always opens its own office database connection, in place of the one
            // passed in.
            DbMaster = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
            cUtil.WriteLog(LogFilePath, DbMaster.ConnectionStringWithoutCredentials);
            string cmdstr1 = "select top 1 filingdate from tblReturnFilingMaster where SoftwareId = 16 and yr=@yr and CodeNo =@CodeNo";
            DbCommand cmd_1 = DbMaster.GetSqlStringCommand(cmdstr1);
            DbMaster.AddInParameter(cmd_1, "@yr", DbType.String, yr);
            DbMaster.AddInParameter(cmd_1, "@CodeNo", DbType.String, CodeNo);
            // Convert.ToString turns both a null result and DBNull into "", and callers treat ""
            // as no filing found.
            return Convert.ToString(DbMaster.ExecuteScalar(cmd_1));
        }

        private static string getMonthName(string _Period)
        {
            // A non-numeric period throws. Numbers outside 1 to 12 return "".
            int period = Convert.ToInt32(_Period);

            string monthName = "";

            switch (period)
            {
                case 1:
                    monthName = "January";
                    break;
                case 2:
                    monthName = "February";
                    break;
                case 3:
                    monthName = "March";
                    break;
                case 4:
                    monthName = "April";
                    break;
                case 5:
                    monthName = "May";
                    break;
                case 6:
                    monthName = "June";
                    break;
                case 7:
                    monthName = "July";
                    break;
                case 8:
                    monthName = "August";
                    break;
                case 9:
                    monthName = "September";
                    break;
                case 10:
                    monthName = "October";
                    break;
                case 11:
                    monthName = "November";
                    break;
                case 12:
                    monthName = "December";
                    break;
            }
            return monthName;
        }

        //=============================================  SAVE GSTR Json on GSTN Server  ==================================================

        private static void SaveGSTRJson()
        {
            // Action type 10 is called with type "SAVE" and form "GSTR1". Each returned row is
            // processed in turn.
            DataSet ds = GettingMailSMSList(10, "SAVE", "GSTR1");
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    SaveGSTR1onGSTN(ds.Tables[0].Rows[i]);
                }
            }
        }

        private static void SaveGSTR1onGSTN(DataRow DrW)
        {
            // This metadata uses the keys "CodeNo", "Year" and "Period", capitalised, unlike the
            // lowercase keys of the import metadata. A missing key throws at .Value.
            JObject jObject = (JObject)JsonConvert.DeserializeObject(DrW["tMetaData"].ToString());
            GSTR1 DataObj = new GSTR1();
            string Code = jObject.Property("CodeNo").Value.ToString();
            string Year = jObject.Property("Year").Value.ToString();
            string Month = jObject.Property("Period").Value.ToString();

            // GetGstr1Data is called on an empty instance, and its result seeds the GSTR1 object
            // that builds the JSON.
            DataObj = new GSTR1(DataObj.GetGstr1Data(Code, Convert.ToInt32(Year), Month));

            DataObj.GetJSON(Convert.ToInt32(Year), Month);
        }

    }

    //============================================ BULK IMPORT ================================================             

    public class BulkImport
    {
        /// <summary>
        /// Each Start call overwrites the detail id and year, and UpdateProcessStatus writes to
        /// them. One instance therefore reports only on the run started last.
        /// </summary>
        private int _TaskDetailID;
        Database DbMaster;
        private int _YearId;
        /// <summary>
        /// Must be set before Start, which copies it into the library's and cUtil's log paths.
        /// </summary>
        public string LogFilePath;
        public void Start(string CodeNo, int YearID, int Period, string FileName, string RootDirectory, int TaskDetailID)
        {
            _TaskDetailID = TaskDetailID;
            _YearId = YearID;
            // A new import object is created for each call, and the handlers are attached to that
            // object only. Reusing the same BulkImport across calls therefore does not stack
            // handlers.
            TallyImport Tally = new TallyImport(CodeNo, YearID, Period, FileName, GSTExtLib.GST.ExecutionSource.Scheduler);
            GSTExtLib.Utility.Util.LogPath = LogFilePath;
            cUtil.LogFilePath = LogFilePath;
            TaskStatus = "";
            Tally.RootDirectory = RootDirectory;
            Tally.OnStart += new TallyImport.Start(Tally_OnStart);
            Tally.OnStatusTextChanged += new TallyImport.StatusTextChanged(Tally_OnStatusTextChanged);
            Tally.OnSuccess += new TallyImport.Success(Tally_OnSuccess);
            Tally.OnFailed += new TallyImport.Failed(Tally_OnFailed);
            Tally.OnComplete += new TallyImport.Complete(Tally_OnComplete);
            WriteLog("Tally.StartImport() Start");
            Tally.StartImport();
            WriteLog("Tally.StartImport() End");
        }

        private void Tally_OnComplete(GSTExtLib.Event.CompleteEventArgs e)
        {
            WriteLog("process completed");
            WriteLog(new string('-', 50));
        }
        /// <summary>
        /// Holds the last stage the import reported: a processing text at start, "success", or the
        /// failure message.
        /// </summary>
        private string TaskStatus;
        private void UpdateProcessStatus()
        {
            // Query 4 stores TaskStatus on the detail row _TaskDetailID, in the year database
            // passed to Start, tagged with return type "TALLY".
            DbMaster = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.SOFT_GST, _YearId);
            DbCommand cmd = DbMaster.GetStoredProcCommand("usp_gst_TallyMailUpdate");
            DbMaster.AddInParameter(cmd, "@QryType", DbType.Int32, 4);
            DbMaster.AddInParameter(cmd, "@TaskStatus", DbType.String, TaskStatus);
            DbMaster.AddInParameter(cmd, "@tId", DbType.Int32, _TaskDetailID);
            DbMaster.AddInParameter(cmd, "@ReturnType", DbType.String, "TALLY");
            DbMaster.ExecuteNonQuery(cmd);
        }
        private void Tally_OnFailed(GSTExtLib.Event.FailedEventArgs e)
        {
            // The library's failure message becomes the stored status text.
            TaskStatus = e.Message;
            UpdateProcessStatus();
            WriteLog(e.Message);
        }
        private void Tally_OnSuccess(GSTExtLib.Event.SuccessEventArgs e)
        {
            TaskStatus = "success";
            UpdateProcessStatus();
            WriteLog(e.Message);
        }
        private void Tally_OnStatusTextChanged(GSTExtLib.Event.StatusTextChangedEventArgs e)
        {
            WriteLog(e.Message);
        }
        private void Tally_OnStart(GSTExtLib.Event.StartEventArgs e)
        {
            // The period is padded to two digits in the log, so period 4 appears as "04".
            WriteLog("process started for Code: " + e.PartyCode + ", Year: " + e.Year.ToString() + ", Period: " + e.Period.ToString().PadLeft(2, '0') + ", File: " + e.FileName);
            // The task is marked as processing before any success or failure handler overwrites
            // the status.
            TaskStatus = "Processing Tally Data";
            UpdateProcessStatus();
        }
        private void WriteLog(string sVal)
        {
            cUtil.WriteLog(sVal);
        }
    }
}
