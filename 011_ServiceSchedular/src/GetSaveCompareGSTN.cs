/*
 * Runs queued GST return jobs stored in the database. For each task detail row it fetches the
 * client's data through the GST API wrapper, turns the outcome into a status string and writes
 * that status back through the same stored procedure. RunAllGetTask reads the pending tasks and
 * sends each one either to ProcessTask or to StartCompar_Mail. ProcessTask loads master and detail
 * tables through GetTaskList and passes each eligible detail row to ProcessTaskCodeWise. A detail
 * row names one month, or -1 for all twelve months in PeriodAll order. All database calls share
 * the DbMaster field, which each call reopens for the given year.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using GSTREFiling;
using EvraNia.Function;
using GSTRJson;
using EvraNia.CommFunctions;

namespace ServiceSchedular
{
    public class GetSaveCompareGSTN
    {
        private int _TaskDetailID=0;
        /// <summary>
        /// Shared by every database method here and reassigned on each call, so it only ever holds
        /// the connection for the most recent year used.
        /// </summary>
        private Microsoft.Practices.EnterpriseLibrary.Data.Database DbMaster;
        private int _YearId=0;        
        public string LogFilePath;
        /// <summary>
        /// Months in the order a whole-year row walks them: April through December, then January
        /// through March. Each value must be 1 to 12, because it becomes the month of a DateTime.
        /// </summary>
        private int [] PeriodAll= new int[] {4,5,6,7,8,9,10,11,12,1,2,3 };
        private String TaskStatus;
        /// <summary>
        /// Read position in PeriodAll for the current whole-year row. ProcessTaskCodeWise resets it
        /// to 0 on entry, and the loop stops once it reaches 12.
        /// </summary>
        private int cPeriodIndx = 0;
        public GetSaveCompareGSTN()
        {
            
        }

        /// <summary>
        /// Runs usp_gst_TallyMailUpdate with the given QryType, TaskType and FormNo. Callers treat
        /// table 0 as task masters and table 1 as task details, so the procedure must return at
        /// least two tables. The row-count log line alone throws if no table comes back.
        /// </summary>
        private DataSet GetTaskList(int YearId, String TaskType, String FormNo, int QryType)
        {
            cUtil.WriteLog("=== come in GetTaskList function ================================");
            cUtil.WriteLog("YearId= " + YearId.ToString() + DateTime.Now.ToString() + "===================================");
            cUtil.WriteLog("TaskType= " + TaskType.ToString() + DateTime.Now.ToString() + "===================================");
            cUtil.WriteLog("FormNo= " + FormNo.ToString() + DateTime.Now.ToString() + "===================================");
            cUtil.WriteLog("QryType= " + QryType.ToString() + DateTime.Now.ToString() + "===================================");

            Function _Function = new Function();
            DbMaster = _Function.GetDatabaseConnection(sSoftwares.SOFT_GST, YearId);
            System.Data.Common.DbCommand cmd = DbMaster.GetStoredProcCommand("usp_gst_TallyMailUpdate");
            DbMaster.AddInParameter(cmd, "@QryType", DbType.Int32, QryType);
            DbMaster.AddInParameter(cmd, "@TaskType", DbType.String, TaskType);
            DbMaster.AddInParameter(cmd, "@FormNo", DbType.String, FormNo);

            DataSet DsMail = DbMaster.ExecuteDataSet(cmd);

            cUtil.WriteLog("DsMail table count=" + DsMail.Tables.Count.ToString());
            cUtil.WriteLog("DsMail table 0 row count=" + DsMail.Tables[0].Rows.Count.ToString());
            cUtil.WriteLog("=== usp_gst_TallyMailUpdate usp called ================================");
            return DsMail;
        }

        /// <summary>
        /// Entry point for a single job type. It uses query type 7 with the OTP flag set.
        /// </summary>
        public void Start(Int32 YearID, String TaskType, String ReturnType)
        {
          
            this.ProcessTask(YearID, TaskType, ReturnType,true,7);
        }

        /// <summary>
        /// For each master row, picks its detail rows that are not FAILED and processes them one at
        /// a time. Any exception thrown by a row stops the rest of the run, because nothing here
        /// catches it.
        /// </summary>
        private void ProcessTask(Int32 YearID, String TaskType, String ReturnType, bool ChkOTP, int QryType)
        {
            
            DataSet ds = this.GetTaskList(YearID, TaskType, ReturnType,QryType);
            ds.Tables[0].TableName = "TaskMaster";
            ds.Tables[1].TableName = "TaskDetail";
            DataRow[] taskMaster = ds.Tables["TaskMaster"].Select();

            for (int i = 0; i < taskMaster.Length; i++)
            {
                DataRow drMaster = ds.Tables["TaskMaster"].Rows[i];
                string mstOtherInfo = ds.Tables["TaskMaster"].Rows[i]["OtherInfo"].ToString();
                // The filter is built from the raw TaskId value. For example, TaskId 12 gives
                // "TaskId=12 and taskStatus<>'FAILED'".
                DataRow[] drDetailRows = ds.Tables["TaskDetail"].Select("TaskId=" + drMaster["TaskId"].ToString() + " and taskStatus<>'FAILED'");
                for (int j = 0; j < drDetailRows.Length; j++)
                {
                    // A rerun of a GET job skips rows that have already downloaded, so only
                    // unfinished or retryable rows call the API again.
                    if ((drDetailRows[j]["taskStatus"].ToString() == "DOWNLOADED COMPLETE") && (TaskType == "GET"))
                        continue;
                    ProcessTaskCodeWise(YearID, drMaster, drDetailRows[j], ChkOTP, TaskType, ReturnType, mstOtherInfo);
                }
            }

            if(QryType==8)
                ProcessAPPOtps(YearID, TaskType, ReturnType, ChkOTP, 14);
        }

        private void ProcessAPPOtps(Int32 YearID, String TaskType, String ReturnType, bool ChkOTP, int QryType)
        {
        }

        /// <summary>
        /// Processes one detail row and returns its final status string. A row with a single Period
        /// makes one pass. A row with Period -1 makes twelve passes, builds up "Mon - status" text
        /// in Result and reason text in AResult, and writes both in one update after the loop.
        /// </summary>
        private string ProcessTaskCodeWise(Int32 YearID, DataRow Master, DataRow Details, bool ChkOTP, string TaskType, string ReturnType, string MstOtherInfo)
        {
            int Period = Convert.ToInt32(Details["Period"]);

            String Result = "";
            string AResult = "";
            String MobileOTP = "";
            string _TaskStatus = "";
            String TaskStatus = "";

            // Starts each row at April. Because this is a field and not a local, a nested call
            // would disturb it.
            cPeriodIndx = 0;

            do
            {
                
                // Only a whole-year row enters here. On the first pass it takes PeriodAll[0] = 4
                // and moves the index to 1.
                if (Period == -1)
                    Period = PeriodAll[cPeriodIndx++];

                string CodeNo = Details["CodeNo"].ToString();
                MobileOTP = Details["MobOTP"].ToString();
                _TaskStatus = Details["taskStatus"].ToString();

                // The metadata is split on "@~@" with empty parts dropped. If nothing is left, the
                // row fails with its stored Reason. Otherwise part [1] is passed to GSTParameters.
                string[] _Metadat = Details["tMetaData"].ToString().Split(new string[] { "@~@" }, StringSplitOptions.RemoveEmptyEntries);
               cUtil.WriteLog("Code2Use:" + Details["CodeNo"].ToString() );
                    

                // Looks up the client by CodeNo. The returned row supplies GSTIN, paccno and
                // AadharNo for the API call.
                DataRow _dr = new EvraNia.Coffice().GetClientDetailDro("Name", Details["CodeNo"].ToString(), 0);

                GSTAPIResult _gstApiResult = new GSTAPIResult();


                if (_Metadat.Length == 0)
                {
                    TaskStatus = "FAILED";
                    _gstApiResult.ErrorMessage = Details["Reason"].ToString();
                    // A single-month row is written at once. A whole-year row only adds to Result
                    // and AResult here. For example, Period 4 adds "Apr - FAILED" in an English
                    // culture, because the month name comes from new DateTime(YearID, Period, 1).
                    if (Convert.ToInt32(Details["Period"]) != -1)
                        UpdateTaskStatus(YearID, Convert.ToInt32(Details["Tid"]), TaskStatus, _gstApiResult.ErrorMessage, MobileOTP, MstOtherInfo);
                    else
                    {
                        Result = Result + new DateTime(YearID, Period, 1).ToString("MMM") + " - " + TaskStatus;
                        AResult = AResult + new DateTime(YearID, Period, 1).ToString("MMM") + " - " + _gstApiResult.ErrorMessage;
                    }
                }
                else
                {
                    

                    cUtil.WriteLog("taskStatus=" + _TaskStatus.Trim() + "        MobOTP=" + (MobileOTP.Trim() == "" ? "" : "****"));
                    // While the row waits for an OTP that has not been entered yet, the method
                    // returns "" at once. It neither calls the API nor updates the row, so the row
                    // is picked up again on a later run.
                    if ((_TaskStatus.Trim().ToUpper().IndexOf("OTP REQUESTED") >= 0) && (MobileOTP.Trim() == ""))
                    {
                        cUtil.WriteLog("taskStatus return");
                        return "";
                    }
                    _gstApiResult.ErrorMessage = "";

                    cUtil.WriteLog("GSTIN_2_USE:" + _dr["GSTIN"].ToString() );
                    GSTParameters parameter = new GSTParameters(CodeNo, YearID.ToString(), Period.ToString(), _dr["GSTIN"].ToString(), _Metadat[1], _dr["paccno"].ToString(), _dr["AadharNo"].ToString(), MobileOTP);

                    // Logs the same fields passed to GSTParameters, joined by "@~@". The metadata
                    // value, paccno, AadharNo and OTP appear only as "****" when they are not
                    // empty.
                    cUtil.WriteLog(CodeNo + "@~@" + YearID.ToString() + "@~@" + Period.ToString() + "@~@" + _dr["GSTIN"].ToString() + "@~@" + (_Metadat[1] == "" ? "" : "****") + "@~@" + (_dr["paccno"].ToString() == "" ? "" : "****") + "@~@" + (_dr["AadharNo"].ToString() == "" ? "" : "****") + "@~@" + (MobileOTP == "" ? "" : "****"));
                    cUtil.WriteLog("WebUrl=" + Details["WebUrl"].ToString());
                    GST1Apis gstIntegration = new GST1Apis(parameter, Details["WebUrl"].ToString());
                    string ErrorMsg = "";
                    // GSTR2 and GSTR2A both fetch form "2a", and GSTR2B fetches "2b".
                    if ((ReturnType == "GSTR2") || (ReturnType == "GSTR2A") || (ReturnType == "GSTR2B"))
                    {
                        if((ReturnType == "GSTR2") || (ReturnType == "GSTR2A"))
                        {
                            cUtil.WriteLog("857 Before GSTR2A");
                            _gstApiResult = gstIntegration.GetGSTR2Data("2a");
                            cUtil.WriteLog("After GSTR2A");
                        }
                        else
                            {
                            cUtil.WriteLog("857 Before GSTR2B");
                            _gstApiResult = gstIntegration.GetGSTR2Data("2b");
                            cUtil.WriteLog("After GSTR2B");
                        }
                        // If the error message contains AUTH4041 after its first character, the
                        // same form is requested once more. An exception during that retry is
                        // swallowed and keeps the first result.
                        try
                        {
                            if (_gstApiResult.ErrorMessage!=null)
                                if (_gstApiResult.ErrorMessage.ToString().IndexOf("AUTH4041") > 0)
                                {
                                    if ((ReturnType == "GSTR2") || (ReturnType == "GSTR2A"))
                                    {
                                        cUtil.WriteLog("861 Before GSTR2A");
                                        _gstApiResult = gstIntegration.GetGSTR2Data("2a");
                                        cUtil.WriteLog("AUTH4041 called again");
                                    }
                                    else
                                        {
                                        cUtil.WriteLog("861 Before GSTR2B");
                                        _gstApiResult = gstIntegration.GetGSTR2Data("2b");
                                        cUtil.WriteLog("AUTH4041 called again");
                                    }
                                }
                        }
                        catch
                        { }
                    }
                        
                    else if (ReturnType == "QRMP")
                    {
                        cUtil.WriteLog("QRMP Work Start");
                        _gstApiResult = gstIntegration.GetQRMPData();
                        cUtil.WriteLog("QRMP Work Completed");
                    }
                    else if (ReturnType == "GSTR2A")
                    {
                        _gstApiResult = gstIntegration.GetGSTR2Data("2a");
                        cUtil.WriteLog("GSTR2A");
                    }
                    else if (ReturnType == "GSTR2B")
                    {
                        _gstApiResult = gstIntegration.GetGSTR2Data("2b");
                        cUtil.WriteLog("GSTR2B");
                    }
                    else if (ReturnType == "GSTR3B")
                    {
                        // GSTR3B goes through the same GetGSTR2Data call, using form "3b".
                        _gstApiResult = gstIntegration.GetGSTR2Data("3b");
                        cUtil.WriteLog("GSTR3B");
                    }
                    else
                    {
                        // GSTR1 and every ReturnType not matched above end up here.
                        cUtil.WriteLog("calling_gstr1_data");
                        // The GSTR1 path alone refuses an empty GSTIN. It marks the row FAILED and
                        // returns, so a whole-year row stops here too: the client has no GSTIN for
                        // any month, and the FAILED status is not overwritten after the loop.
                        if(_dr["GSTIN"].ToString()=="")
                        {
                            this.UpdateTaskStatus(YearID, Convert.ToInt32(Details["Tid"]), "FAILED", "No GSTIN Found", MobileOTP, MstOtherInfo);
                            cUtil.WriteLog("GSTIN Not Found");
                            return "FAILED";
                        }
                        _gstApiResult = gstIntegration.GetGSTR1Data();
                        cUtil.WriteLog("GSTR1");
                    }

                    // Maps the API status to the stored status text. "OTP REQUESTED" is the text
                    // that the early-return check above looks for on the next run. An incorrect
                    // OTP clears MobileOTP, so the empty value is what gets saved with the row.
                    if (_gstApiResult.Status == GSTAPIResultStatus.OTPIncorrect)
                    {
                        TaskStatus = "INVALIDOTP";
                        MobileOTP = "";
                    }
                    else if (_gstApiResult.Status == GSTAPIResultStatus.OTPNeeded)
                    {
                        TaskStatus = "OTP REQUESTED";
                    }
                    else if (_gstApiResult.Status == GSTAPIResultStatus.Complete)
                    {
                        // For example, TaskType T with ReturnType GSTR1 gives "T GSTR1 COMPLETE".
                        if (TaskType == "GET")
                            TaskStatus = "DOWNLOADED COMPLETE";
                        else
                            TaskStatus = TaskType + " " + ReturnType + " COMPLETE";
                    }
                    else
                    {
                        cUtil.WriteLog("Error Occur");
                        cUtil.WriteLog("Total No of Collection:" + _gstApiResult.res.Count);
                        // Dumps every key and value of the response collection. Any failure while
                        // logging, such as a null collection, only writes a note and does not stop
                        // processing.
                        try
                        {
                            for (int i = 0; i < _gstApiResult.res.Count; i++)
                                cUtil.WriteLog(_gstApiResult.res.Keys[i] + ":" + _gstApiResult.res[i]);

                        } catch
                        {
                            cUtil.WriteLog("Unable to Write Log");
                        }
                        
                       // ReadApiStatus sets TaskStatus to "FAILED" and returns the error lines. If
                       // every error is the "no invoices found" message, or there is none, it
                       // returns "" and the row counts as complete.
                       ErrorMsg=ReadApiStatus(_gstApiResult.res,out TaskStatus);
                        
                        cUtil.WriteLog("Error Msg after Read Status");
                        cUtil.WriteLog(ErrorMsg);
                        
                        if (ErrorMsg =="")
                        {
                            if (TaskType == "GET")
                                TaskStatus = "DOWNLOADED COMPLETE";
                            else
                                TaskStatus = TaskType + " " + ReturnType + " COMPLETE";
                        }
                        else
                            _gstApiResult.ErrorMessage = ErrorMsg;
                    }
                    cUtil.WriteLog("_gstApiResult.Status=" + _gstApiResult.Status.ToString() + "            ErrorMessage:" + _gstApiResult.ErrorMessage);
                    // A COMPLETE status stores ErrorMsg as the reason, which is empty on both
                    // complete paths. Any other status stores the API error message.
                    if (Convert.ToInt32(Details["Period"]) != -1)
                        UpdateTaskStatus(YearID, Convert.ToInt32(Details["Tid"]), TaskStatus, TaskStatus.IndexOf("COMPLETE") >= 0 ? ErrorMsg : _gstApiResult.ErrorMessage, MobileOTP, MstOtherInfo);
                    else
                    {
                        Result = Result + new DateTime(YearID, Period, 1).ToString("MMM") + " - " + TaskStatus;
                        AResult = AResult + new DateTime(YearID, Period, 1).ToString("MMM") + " - " + (TaskStatus.IndexOf("COMPLETE") >= 0 ? ErrorMsg : _gstApiResult.ErrorMessage);
                    }

                    // For a non-GET task that completed, the JSON comparison is run. Its result is
                    // then written over the status just saved. GET tasks instead take the
                    // JSON-reading branch on every pass, whatever status they ended with.
                    if ((TaskType != "GET") && (TaskStatus.IndexOf("COMPLETE") > 0))
                        CompareJsonGSTR(CodeNo, YearID, ReturnType, Period.ToString(), Details["userEmail"].ToString(), true, Convert.ToInt32(Details["tId"]));
                    else
                        if (TaskType == "GET")
                    {
                        try
                        {
                            if (TaskType == "GET")
                                if ((ReturnType == "GSTR2") || (ReturnType == "GSTR2A") || (ReturnType == "GSTR2B") || (ReturnType == "GSTR1"))
                                {
                                    cUtil.WriteLog("Reading Json Start");
                                    System.Net.WebClient w = new System.Net.WebClient();
                                    string newUrl = (Program._serverAddress) + @"/BrineVik/GSTR1/ajax_gstr1compare.aspx?ReadGSTR1JSON=ReadGSTR1JSON";
                                    // The period is padded to two digits, so month 4 becomes "04".
                                    // supply_type is "out" for GSTR1 and "in" otherwise. FORMNO is
                                    // "2b" for GSTR2B, "2" for GSTR2 and GSTR2A, and "1" for
                                    // GSTR1.
                                    newUrl += "&year=" + YearID.ToString() + "&period=" + Period.ToString().PadLeft(2, '0') + "&codeno=" + CodeNo;
                                    newUrl += "&supply_type=" + ((ReturnType == "GSTR1" ? "out" : "in"));
                                    if ((ReturnType == "GSTR2") || (ReturnType == "GSTR2A") || (ReturnType == "GSTR2B"))
                                    {
                                        if (ReturnType == "GSTR2B")
                                            newUrl += "&FORMNO=2b";
                                        else
                                            newUrl += "&FORMNO=2";
                                    }
                                    else
                                        newUrl += "&FORMNO=1";
                                    
                                    cUtil.WriteLog(newUrl);
                                    // Only the server-side processing matters here; the returned
                                    // text is not used. Any failure is logged and does not change
                                    // the status that was already written.
                                    string gstrdataBack1 = w.DownloadString(newUrl);
                                }
                        }
                        catch { cUtil.WriteLog("Error In Reading JSON"); }
                    }
                }
                // Resetting Period makes the next pass of a whole-year row take the next month
                // from PeriodAll. The loop condition checks the row's own Period, so a
                // single-month row stops after one pass.
                Period = -1;
            } while ((cPeriodIndx < PeriodAll.Length) && (Convert.ToInt32(Details["Period"])==-1));

            // A whole-year row gets one combined update with the appended month results and
            // reasons, and the combined result is returned.
            if (Convert.ToInt32(Details["Period"]) == -1)
            {
                UpdateTaskStatus(YearID, Convert.ToInt32(Details["Tid"]), Result, AResult, MobileOTP, MstOtherInfo);
                return Result;
            }

            return TaskStatus;
        }

        /// <summary>
        /// Reruns the task processing with query type 8 and the OTP flag cleared.
        /// </summary>
        private void CheckIsOTPProcessPending(Int32 YearID, String TaskType, String ReturnType)
        {
            this.ProcessTask(YearID, TaskType, ReturnType,false,8);
        }



        /// <summary>
        /// Writes one detail row's status, reason, OTP and master info using query type 9. Each
        /// call reconnects for the given year and reassigns DbMaster.
        /// </summary>
        public void UpdateTaskStatus(Int32 YearID, Int32 TaskDetailID, String TaskStatus, String Reason,String MobOTP, String MstOtherInfo)
        {
            Function _Function = new Function();
            DbMaster = _Function.GetDatabaseConnection(sSoftwares.SOFT_GST, YearID);
            System.Data.Common.DbCommand cmd = DbMaster.GetStoredProcCommand("usp_gst_TallyMailUpdate");

            DbMaster.AddInParameter(cmd, "@QryType", DbType.Int32, 9);
            DbMaster.AddInParameter(cmd, "@tId", DbType.Int32, TaskDetailID);
            DbMaster.AddInParameter(cmd, "@TaskStatus", DbType.String, TaskStatus);
            DbMaster.AddInParameter(cmd, "@mobOTP", DbType.String, MobOTP);
            DbMaster.AddInParameter(cmd, "@MstOtherInfo", DbType.String, MstOtherInfo);
            DbMaster.AddInParameter(cmd, "@Reason", DbType.String, Reason);
            DbMaster.ExecuteNonQuery(cmd);
        }
        /// <summary>
        /// Runs the comparison with the application startup folder as its root. The string it
        /// returns becomes the row's status, with empty reason, OTP and master-info values.
        /// </summary>
        private void CompareJsonGSTR(string CodeNo, Int32 YearID, String FormNo, String Period, String EmailID, bool SendMail, int TaskDetailID)
        {
            CompareGstData c1 = new CompareGstData(CodeNo, YearID.ToString(), FormNo, Period, EmailID, SendMail);
            c1.isFromEXE = true;
            c1.RootPath = Application.StartupPath;
            string ah = c1.Comparejson(false, null);
            UpdateTaskStatus(YearID, TaskDetailID, ah, "", "", "");
        }


        /// <summary>
        /// Sends query type 13 with the given oId, mobile number and OTP.
        /// </summary>
        private void RemoveOTPMobile(Int32 YearID, Int32 oId, String MobileNo, String OtpNo)
        {
            Function _Function = new Function();
            DbMaster = _Function.GetDatabaseConnection(sSoftwares.SOFT_GST, YearID);
            System.Data.Common.DbCommand cmd = DbMaster.GetStoredProcCommand("usp_gst_TallyMailUpdate");
            DbMaster.AddInParameter(cmd, "@QryType", DbType.Int32, 13);
            DbMaster.AddInParameter(cmd, "@oId", DbType.Int32, oId);
            DbMaster.AddInParameter(cmd, "@MobileNo", DbType.String, MobileNo);
            DbMaster.AddInParameter(cmd, "@OtpNo", DbType.String, OtpNo);
            DbMaster.ExecuteNonQuery(cmd);
        }


        /// <summary>
        /// Uses query type 7 like Start, but only compares and mails for each detail row that is
        /// not FAILED. The form number is taken from the master row.
        /// </summary>
        public void StartCompar_Mail(Int32 YearID, String TaskType, String ReturnType)
        {
            DataSet ds = this.GetTaskList(YearID, TaskType, ReturnType, 7);
            ds.Tables[0].TableName = "TaskMaster";
            ds.Tables[1].TableName = "TaskDetail";
            DataRow[] taskMaster = ds.Tables["TaskMaster"].Select();

            for (int i = 0; i < taskMaster.Length; i++)
            {
                DataRow drMaster = ds.Tables["TaskMaster"].Rows[i];
                string mstOtherInfo = ds.Tables["TaskMaster"].Rows[i]["OtherInfo"].ToString();
                DataRow[] drDetailRows = ds.Tables["TaskDetail"].Select("TaskId=" + drMaster["TaskId"].ToString() + " and taskStatus<>'FAILED'");
                for (int j = 0; j < drDetailRows.Length; j++)
                {
                    CompareJsonGSTR(drDetailRows[j]["codeno"].ToString(), YearID, drMaster["FormNo"].ToString(), drDetailRows[j]["Period"].ToString(), drDetailRows[j]["userEmail"].ToString(), true, Convert.ToInt32(drDetailRows[j]["tid"]));
                    // This overwrites the comparison result that CompareJsonGSTR just stored, so
                    // each handled row ends as "MAILSENT".
                    this.UpdateTaskStatus(YearID, Convert.ToInt32(drDetailRows[j]["tid"]), "MAILSENT", "", "", "");
                }
            }
        }

        /// <summary>
        /// Reads the pending task list with query type 20 over a connection opened for a fixed
        /// year. Each listed task then runs against its own TaskYear.
        /// </summary>
        public void RunAllGetTask()
        {
            Function _Function = new Function();
            DbMaster = _Function.GetDatabaseConnection(sSoftwares.SOFT_GST, 2017);
            System.Data.Common.DbCommand cmd = DbMaster.GetStoredProcCommand("usp_gst_TallyMailUpdate");
            DbMaster.AddInParameter(cmd, "@QryType", DbType.Int32, 20);
            DataSet dsTask = DbMaster.ExecuteDataSet(cmd);


            for (int i = 0; i < dsTask.Tables[0].Rows.Count; i++)
            {
                DataRow dr = dsTask.Tables[0].Rows[i];
                // "MAILSENTGSTR" tasks only compare and mail. Every other task type goes through
                // the full fetch with query type 7.
                if(dr["TaskType"].ToString()=="MAILSENTGSTR")
                    this.StartCompar_Mail(Convert.ToInt32(dr["TaskYear"]), "MAILSENTGSTR", dr["FormNo"].ToString());
                else
                    this.ProcessTask(Convert.ToInt32(dr["TaskYear"]), dr["TaskType"].ToString(), dr["FormNo"].ToString(), true,7);
            }
        }
        /// <summary>
        /// Scans every value in the collection. Each value containing "ERROR~" adds a "key:value"
        /// line and sets the status to "FAILED", unless it contains the case-insensitive "no
        /// invoices found for the provided inputs" text. An empty collection returns "" with an
        /// empty status.
        /// </summary>
        public string ReadApiStatus(System.Collections.Specialized.NameValueCollection _Nc, out string _ApiStatus)
        {
            string _RetStr = "";
            _ApiStatus = "";
            for (int i = 0; i < _Nc.Count; i++)
            {
                if (_Nc[i].IndexOf("ERROR~") >= 0)
                {
                    if (_Nc[i].ToLower().IndexOf("no invoices found for the provided inputs") < 0)
                    {
                        _ApiStatus = "FAILED";
                        _RetStr = _RetStr + _Nc.Keys[i].ToString() + ":" + _Nc[i] + Environment.NewLine;
                    }
                }
                
            }
            return _RetStr;
        }
    }
}
