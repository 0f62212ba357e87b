/*
 * Handles document request exchanges for the code number held in session, with the ReqType query
 * value choosing the action. One action archives answered login forms, another validates and
 * stores a new JSON request, and a third reports the newest request and response files as script
 * text. A fourth copies a response file into an upload folder. The store action saves the request
 * to a file and the database, starts a sync process and can optionally send mail. Each matching
 * branch writes a plain-text reply and ends the response, so one branch runs per request. Files
 * are kept per code number under RequestResponse, named with timestamps that the check action
 * parses back.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web.UI;
using EvraNia;
using EvraNia.CoMailer;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using EvraNia.CommFunctions;

namespace BrineVik
{
    public partial class Gst_DocRequestLogin : System.Web.UI.Page
    {
        protected System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                return (System.Web.Profile.DefaultProfile)Context.Profile;
            }
        }
        protected System.Web.HttpApplication ApplicationInstance
        {
            get
            {
                return this.Context.ApplicationInstance;
            }
        }

        /// <summary>
        /// Copy of the query string taken at the start of each load; every branch reads its
        /// parameters from it.
        /// </summary>
        NameValueCollection q;

        protected void Page_Load(object sender, EventArgs e)
        {
            q = new NameValueCollection(this.Request.QueryString);
            var strCodeNo = "";
            // Without a code number in session the page returns an empty response, because every
            // path and database call below is keyed by it.
            if (Session["GstCodeNo"] == null) return;
            strCodeNo = Session["GstCodeNo"].ToString(); 
            string strYearId = "2016";
            // The year defaults to 2016; a missing value, or the literal text "null" in any case,
            // keeps that default.
            if (q["Year"] != null && q["Year"].ToLower() != "null") strYearId = q["Year"];

            // A request with no query parameters produces no output.
            if(q.Count > 0)
            {
                string strFile;
                // Marks answered login forms as handled by renaming each *LoginForm.json in the
                // code's folder to *.old.json. CheckDocRequest then falls back to these renamed
                // files only when no unrenamed response remains.
                if(q["ReqType"] == "SetResponseDone")
                {
                    Response.Clear();
                    // currentResFile is only checked for presence and its value is not used; OK is
                    // written even when the folder does not exist.
                    if (q["currentResFile"] != null)
                    {                        
                        var filepath = System.IO.Path.Combine(Server.MapPath("RequestResponse"), strCodeNo);
                        if(Directory.Exists(filepath))
                        {
                            var files = Directory.GetFiles(filepath, "*LoginForm.json");
                            // File.Move throws if a file with the .old.json name already exists.
                            foreach(string filepathname in files) File.Move(filepathname, filepathname+".old.json");
                        }
                        Response.Write("OK");
                    }
                    else
                        Response.Write("NA");
                    Response.End();
                }
                if (q["ReqType"] == "SendDocRequest")
                {
                    // The JSON is taken from the first form field, whatever its name; a post with
                    // no form fields throws here.
                    string strJson = Request.Form[0];
                    Directory.CreateDirectory(Server.MapPath("~/App_Data"));
                    // The raw body is saved before validation, overwriting the previous copy for
                    // this code number, so a rejected body can still be inspected.
                    File.WriteAllText(Path.Combine(Server.MapPath("~/App_Data"), strCodeNo + "_json.txt"), strJson);
                    if (IsValidJson(strJson))
                    {
                        strFile = q["JsonFileName"];
                        DMSFunction dms = new DMSFunction();                        
                        // The database row and the disk copy are named differently: the database
                        // gets JsonFileName plus .responserequest, and the disk file gets a tick
                        // count.
                        string filename = strFile + ".responserequest";
                        dms.InsertDocQueries(strCodeNo, "1", strYearId, filename, strJson);
                        var filepath = System.IO.Path.Combine(Server.MapPath("RequestResponse"), strCodeNo);
                        if (!System.IO.Directory.Exists(filepath))
                            System.IO.Directory.CreateDirectory(filepath);
                        // Naming by DateTime.Now.Ticks lets CheckDocRequest recover the request
                        // time, because it parses the part before the first dot back with new
                        // DateTime(ticks).
                        var filepathname = System.IO.Path.Combine(filepath, DateTime.Now.Ticks.ToString() + ".login.responserequest");
                        System.IO.File.WriteAllText(filepathname, strJson);                       
                        try
                        {
                            WriteLog("Starting Sync Exe");
                            // The process is started without waiting for it, and a failure to
                            // start is only logged, so the request still succeeds.
                            Process.Start(Server.MapPath("~/EvraNiaSync.exe"), "-queries");
                        }
                        catch (Exception ex1)
                        {
                            WriteLog("Error : " + ex1.Message + ex1.StackTrace);
                        }
                        // Mail goes out only when isMail is exactly "1"; any failure inside is
                        // logged and the caller still receives Success.
                        if (q["isMail"] != null && q["isMail"] == "1")
                        {
                            string Url = "";
                            try {
                                WriteLog("Starting Sending Mail");
                                RequestResponse req = new RequestResponse();
                                Url = req.GenerateRequestFormUrl(CMSSettings.CmsUserId, Convert.ToInt32(strYearId), strCodeNo, filename);
                                var mail = new MailManagement();
                                var mailid = q["MailId"];
                                mail.MailToAddress = mailid; // Mail Id                  
                                mail.MailSubject = "Requirements for GST Enrollment";
                                string footer = "";
                                try
                                {
                                    // A missing setup row or column leaves the footer empty
                                    // instead of failing the mail.
                                    footer = CMSSettings.Mast_Setup().Tables[0].Rows[0]["MailFooter"].ToString();
                                }
                                catch
                                {

                                }
                                // This default body is used when reqmail.html is absent or reading
                                // it fails.
                                string mailbody = "Dear User, Please fill the below form </br></br> " + Url + "</br></br>" + footer;
                                try
                                {
                                    // When the template exists it replaces the default body
                                    // entirely. The #DATE#, #FOOTER#, #URL# and #CLIENTNAME#
                                    // placeholders are substituted, with the date in dd-MMM-yyyy
                                    // form.
                                    if (System.IO.File.Exists(Server.MapPath("reqmail.html")))
                                    {
                                        mailbody = File.ReadAllText(Server.MapPath("reqmail.html"));                                        
                                        mailbody = mailbody.Replace("#DATE#", DateTime.Now.ToString("dd-MMM-yyyy"));
                                        mailbody = mailbody.Replace("#FOOTER#", footer);                                        
                                        mailbody = mailbody.Replace("#URL#", Url);
                                        try
                                        {
                                            EvraNia.CommFunctions.dataConnSQL db = new dataConnSQL();
                                            var dr1 = db.FillDeductorData(strCodeNo);                                            
                                            mailbody = mailbody.Replace("#CLIENTNAME#", dr1["Name"].ToString());
                                        }
                                        catch
                                        {

                                        }
                                        // Clears #CLIENTNAME# when the client lookup failed; after
                                        // a successful replace there is nothing left to match.
                                        mailbody = mailbody.Replace("#CLIENTNAME#", "");
                                    }

                                }
                                catch
                                {
                                }
                                
                                mail.MailBody = mailbody;
                                var status = mail.SendMail();
                                // The status and the mailer's error text are only logged; a failed
                                // send does not change the reply.
                                WriteLog("Mail to " + mailid + " Status  :" + status.ToString() + " " + mail.sMailSendingErr);
                            }
                            catch (Exception ex)
                            {
                                WriteLog("Url " + Url + "\r\n" + ex.Message + ex.StackTrace);
                            }
                        }
                        Response.Clear();
                        Response.Write("Success");
                        Response.End();
                    }
                    else
                    {
                        Response.Clear();
                        // JsonError is set only when the text is bracketed like an object or array
                        // but fails to parse; otherwise the message ends with nothing after it.
                        Response.Write("Error in Json " + JsonError);
                        Response.End();
                    }
                }
                // Builds a JavaScript snippet, not JSON, made of resFile, filesInfo and
                // isOutMailExist assignments. resFile holds the newest active response. filesInfo
                // combines the newest response time, active or archived as a fallback, with the
                // newest request time.
                if(q["ReqType"] == "CheckDocRequest")
                {
                    var filepath = System.IO.Path.Combine(Server.MapPath("RequestResponse"), strCodeNo);
                    var resFile = "resFile =[]";
                    string filesInfo = "filesInfo=[]";
                    Response.Clear();
                    if (Directory.Exists(filepath))
                    {
                        var files = Directory.GetFiles(filepath, "*LoginForm.json");
                        // The Unix epoch acts as the "none found yet" floor for each newest-file
                        // search.
                        var max_time = new DateTime(1970, 01, 01);
                        foreach(string filepathname in files)
                        {
                            var fi = new System.IO.FileInfo(filepathname);
                            var curfilename = fi.Name;
                            // Response files are named "<Unix seconds>^...LoginForm.json". The
                            // part before the first ^ is read as seconds since the epoch in UTC
                            // and then shown in local time; for example, "1000^xLoginForm.json"
                            // gives the epoch plus 1000 seconds. A name without a numeric prefix
                            // throws FormatException and fails the whole check.
                            var err = curfilename.Split('^')[0];
                            var datetime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Convert.ToDouble(err));
                            datetime = datetime.ToLocalTime();
                            if (max_time < datetime)
                            {
                                max_time = datetime;
                                // The newest file's entry replaces any earlier one rather than
                                // being appended, so at most one file is listed.
                                resFile = "resFile =[{\"time\":\"" + datetime.ToString("dd-MMM-yyyy HH:mm:ss") +"\",\"filename\":\"RequestResponse/" + strCodeNo + "/" + curfilename + "\"}]; scodeno='" + strCodeNo + "'; timestampforfile='" + err + "'";
                                filesInfo = "\"resptime\":\"" + datetime.ToString("dd-MMM-yyyy HH:mm:ss") + "\",\"respfilename\":\"RequestResponse/" + strCodeNo + "/" + curfilename + "\"";
                            }                            
                        }
                        // Archived .old.json files are read only when no active response exists.
                        // They update filesInfo but never resFile, which stays the empty list.
                        if(filesInfo == "" || filesInfo == "filesInfo=[]")
                        {
                            files = Directory.GetFiles(filepath, "*LoginForm.json.old.json");
                            max_time = new DateTime(1970, 01, 01);
                            foreach (string filepathname in files)
                            {
                                var fi = new System.IO.FileInfo(filepathname);
                                var curfilename = fi.Name;
                                var err = curfilename.Split('^')[0];
                                var datetime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Convert.ToDouble(err));
                                datetime = datetime.ToLocalTime();
                                if (max_time < datetime)
                                {
                                    max_time = datetime;
                                    filesInfo = "\"resptime\":\"" + datetime.ToString("dd-MMM-yyyy HH:mm:ss") + "\",\"respfilename\":\"RequestResponse/" + strCodeNo + "/" + curfilename + "\"";
                                }
                            }
                        }
                        files = Directory.GetFiles(filepath, "*.login.responserequest");
                        string strReqTime = "";
                        max_time = new DateTime(1970, 01, 01);
                        if (files.Length > 0)
                        {
                            foreach (string filepathname in files)
                            {
                                var fi = new System.IO.FileInfo(filepathname);
                                var curfilename = fi.Name;
                                // Request file names are a tick count followed by dots, so the
                                // part before the first dot is the tick value. No time zone
                                // conversion is applied, because the ticks came from local time.
                                var err = curfilename.Split('.')[0];
                                var datetime = new DateTime(Convert.ToInt64(err));
                                if (max_time < datetime)
                                {
                                    max_time = datetime;
                                    strReqTime = "\"reqtime\":\"" + datetime.ToString("dd-MMM-yyyy HH:mm:ss") + "\",\"reqfilename\":\"RequestResponse/" + strCodeNo + "/" + curfilename + "\"";
                                }
                            }
                        }                            
                            // With both a response and a request, filesInfo becomes filesInfo =
                            // [{"resptime":...,"respfilename":...,"reqtime":...,"reqfilename":...}].
                            // With only one of them the object holds just that pair, and with
                            // neither it ends as filesInfo=[].
                            if  (filesInfo == "" || filesInfo == "filesInfo=[]") filesInfo = "";
                        if (strReqTime != "" && filesInfo != "" && filesInfo != "filesInfo=[]") strReqTime = "," + strReqTime;
                        if (strReqTime != "" || filesInfo != "" && filesInfo != "filesInfo=[]") filesInfo = "filesInfo = [{" + filesInfo + strReqTime + "}]";
                        if (filesInfo == "") filesInfo = "filesInfo=[]";
                    }
                    // When the code's folder is absent, both parts keep their empty-list defaults.
                    resFile = resFile + ";" + filesInfo;
                    var mail = new MailManagement();
                    // Reports whether outgoing mail settings exist, as lowercase true or false so
                    // the script can use it.
                    resFile = resFile + "; isOutMailExist=" + mail.isOutGoingSettingAvailable.ToString().ToLower();
                    Response.Write(resFile);
                    Response.End();                    
                }
                // Copies a response file from RequestResponse into the upload folder, overwriting
                // any existing destination. Both query values are relative paths resolved under
                // their base folders, and each must stay inside its base after full-path
                // normalisation. If either check fails, or the source is missing, the reply is
                // "File Not Available".
                if(q["ReqType"] == "SaveFile")
                {
                    string SrcFile = q["SrcFile"];
                    string DstFile = q["DstFile"];
                    Response.Clear();
                    DstFile = "../RenlarelDms/Uploaded/" + DstFile;
                    SrcFile = "RequestResponse/" + SrcFile;                  
                    var resmsg = "File Not Available";
                    try
                    {
                        var srcPath = Server.MapPath(SrcFile);
                        var dstPath = Server.MapPath(DstFile);
                        if (IsInsideFolder(srcPath, Server.MapPath("RequestResponse"))
                            && IsInsideFolder(dstPath, Server.MapPath("../RenlarelDms/Uploaded"))
                            && System.IO.File.Exists(srcPath))
                        {
                            // Set before the copy; if Copy throws, the catch replaces it with the
                            // exception message.
                            resmsg = "SUCCESS";
                            System.IO.File.Copy(srcPath, dstPath, true);
                        }                        
                    }
                    catch (Exception ex)
                    {
                        resmsg = ex.Message;
                    }
                    Response.Write(resmsg);
                    Response.End();
                }
            }

        }
        /// <summary>
        /// Normalises both paths with Path.GetFullPath and compares them by prefix, ignoring case.
        /// The base gets exactly one trailing separator so that a sibling folder doesn't match. For
        /// example, base C:\site\RR becomes C:\site\RR\, so C:\site\RR\a.json passes while
        /// C:\site\RR2\a.json fails. The base folder itself fails the check, since it lacks the
        /// trailing separator.
        /// </summary>
        private static bool IsInsideFolder(string fullPath, string baseFolder)
        {
            var basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(fullPath).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        private void WriteLog(string sVal)
        {
            // Appends to one shared log inside RequestResponse, starting each entry on a new line;
            // AppendAllText throws if that folder does not exist.
            File.AppendAllText(Server.MapPath(@"RequestResponse\reqlog.txt"), "\r\n " + sVal);
        }
        /// <summary>
        /// Holds the parser message from the last failed IsValidJson call on this page instance.
        /// </summary>
        string JsonError = "";
        /// <summary>
        /// Accepts the text only when, after trimming, it is bracketed as an object or array and
        /// Newtonsoft parses it. A bare value such as 42 returns false without setting JsonError.
        /// </summary>
        private bool IsValidJson(string strInput)
        {
            strInput = strInput.Trim();
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
                    (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
            {
                try
                {
                    JToken.Parse(strInput);
                    return true;
                }
                catch (Exception jex)
                {
                    JsonError = jex.Message;
                    return false;
                }
            }
            return false;
        }
    }
}
