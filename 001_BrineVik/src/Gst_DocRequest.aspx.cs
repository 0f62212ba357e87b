/*
 * Answers requests about one client's GST enrollment documents, chosen by the ReqType query value
 * and keyed on the GstCodeNo session value, which names the client's folder under RequestResponse.
 * SendDocRequest validates posted JSON, stores it as a ticks-named request file, records it,
 * starts the sync program and can mail the client a form link. CheckDocRequest reports the newest
 * response and request files as script-like text. SetResponseDone archives responses by renaming
 * them, OpenDoc points the page's hidden fields at a chosen response file, and SaveFile copies a
 * response into the upload folder. Response file names carry Unix seconds before a ^ and request
 * file names carry ticks; the rename in SetResponseDone moves a response from the current scan to
 * the fallback scan.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using Ionic.Zip;
using EvraNia;
using System.IO;
using EvraNia.CommFunctions;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Web.UI.HtmlControls;
using EvraNia.CoMailer;
using System.Drawing.Imaging;
using System.Web.Script.Serialization;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;

public class Gst_DocRequest : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    #region PageLoad Events

    /// <summary>
    /// Copy of the query string, filled at the start of Page_Load and read by every branch.
    /// </summary>
    NameValueCollection q;
    protected void Page_Load(object sender, EventArgs e)
    {
        q = new NameValueCollection(Request.QueryString);

        string Code = "";
        // Without GstCodeNo in session nothing is done; that code names the per-client folder used
        // by every branch.
        if (Session["GstCodeNo"] == null) return;
        Code = Session["GstCodeNo"].ToString();
        // Year defaults to 2016, and a literal "null" from the client counts as absent.
        string year = "2016";
        if (q["Year"] != null && q["Year"].ToLower() != "null")
        {
            year = q["Year"];
        }
        if (q.Count > 0)
        {
            if (q["ReqType"] == "OpenDoc")
            {
                Code = Session["GstCodeNo"].ToString();

                string strFile = q["RespFile"];
                string streFile = "";


                string strPath = Path.Combine(Server.MapPath(@"RequestResponse"), Code);
                if (Directory.Exists(strPath))
                {
                    string[] Files;
                    Files = Directory.GetFiles(strPath, "*.json");
                    // Each JSON file whose full path contains RespFile matches, and the last match
                    // in the listing wins.
                    foreach (string FilePath in Files)
                    {

                        if (FilePath.Contains(strFile))
                        {
                            streFile = FilePath;
                        }
                    }
                }

                if (streFile != "" && streFile.ToLower().Contains("regform.json"))
                {
                    // Makes the path relative to the page folder with forward slashes. For
                    // example, C:\site\RequestResponse\X\1^RegForm.json with MapPath("") = C:\site
                    // becomes RequestResponse/X/1^RegForm.json, since Substring(1) drops the
                    // leading slash.
                    hdnFile.Value = streFile.Replace(Server.MapPath(""), "").Replace("\\", "/").Substring(1);
                    hdnGoToPage.Value = "GstPinfo.html";
                }
            }
            else if (q["ReqType"] == "SetResponseDone")
            {
                Response.Clear();

                if (q["currentResFile"] != null)
                {
                   
                    string strPath = Path.Combine(Server.MapPath(@"RequestResponse"), Code);
                    if (Directory.Exists(strPath))
                    {
                        string[] Files;
                        Files = Directory.GetFiles(strPath, "*RegForm.json");
                        // Renaming keeps the response but takes it out of the *RegForm.json
                        // pattern. CheckDocRequest then finds it only through its .old.json
                        // fallback and no longer lists it in resFile.
                        foreach (string FilePath in Files) File.Move(FilePath, FilePath + ".old.json");
                    }

                   



                    // OK is written whenever currentResFile is supplied, even when the client
                    // folder does not exist.
                    Response.Write("OK");
                }
                else
                    Response.Write("NA");
                Response.End();
            }
        
            else if (q["ReqType"] == "SendDocRequest")
            {

                // The posted body is taken from the first form field and saved as Code_json.txt
                // before validation, so invalid input is kept too. Each post overwrites the
                // previous file for that client.
                string strVal = Request.Form[0];
                Directory.CreateDirectory(Server.MapPath("~/App_Data"));
                System.IO.File.WriteAllText(Path.Combine(Server.MapPath("~/App_Data"), Code + "_json.txt"), strVal);
                if (IsValidJson(strVal))
                {
                    string Strjsonfilename = q["JsonFileName"];
                    DMSFunction dmsfunct = new DMSFunction();
                    string respFile = Strjsonfilename + ".responserequest";
                    // The request is recorded with type "2", the year, and JsonFileName plus
                    // .responserequest as its file name.
                    dmsfunct.InsertDocQueries(Code, "2", year, respFile, strVal);

                    string strPath = Path.Combine(Server.MapPath(@"RequestResponse"), Code);
                    if (!Directory.Exists(strPath)) Directory.CreateDirectory(strPath);
                    // The name starts with DateTime.Now.Ticks, which CheckDocRequest turns back
                    // into a time with new DateTime(ticks) to find the latest request.
                    string targetPath = Path.Combine(strPath, DateTime.Now.Ticks.ToString() + ".regform.responserequest");
                    File.WriteAllText(targetPath, strVal);
                    try
                    {
                        WriteLog("Starting Sync Exe");
                        // The sync program is started with -queries and not awaited; a failure to
                        // start is only logged, and the request still succeeds.
                        System.Diagnostics.Process.Start(Server.MapPath("~/EvraNiaSync.exe"), "-queries");
                    }
                    catch (Exception startEx)
                    {
                        WriteLog("Error : " + startEx.Message + startEx.StackTrace);
                    }
                    if (q["isMail"] != null && q["isMail"] == "1")
                    {
                        string url = "";
                        try
                        {
                            WriteLog("Starting Sending Mail");
                            RequestResponse rr = new RequestResponse();
                            // year must parse as an integer here; if it does not, the outer catch
                            // logs the error and no mail is sent.
                            url = rr.GenerateRequestFormUrl(CMSSettings.CmsUserId, Convert.ToInt32(year), Code, respFile);

                            MailManagement mm = new MailManagement();
                            string MailID = q["MailId"];
                            mm.MailToAddress = MailID;
                            mm.MailSubject = "Requirements for GST Enrollment";
                            string mailFooter = "";
                            try
                            {
                                mailFooter = CMSSettings.Mast_Setup().Tables[0].Rows[0]["MailFooter"].ToString();
                            }
                            catch (Exception ex)
                            {
                            }

                            // This plain body is used when reqmail.html is absent, or when reading
                            // it fails before the body is replaced.
                            string mailbody = "Dear User, Please fill the below form </br></br> " + url + "</br></br>" + mailFooter;
                            try
                            {
                                if (File.Exists(Server.MapPath("reqmail.html")))
                                {
                                    // In the template, #DATE# gets today's date as dd-MMM-yyyy,
                                    // #FOOTER# gets the setup footer (empty if it could not be
                                    // read) and #URL# gets the generated form link.
                                    mailbody = File.ReadAllText(Server.MapPath("reqmail.html"));
                                    mailbody = mailbody.Replace("#DATE#", DateTime.Now.ToString("dd-MMM-yyyy"));
                                    mailbody = mailbody.Replace("#FOOTER#", mailFooter);
                                    mailbody = mailbody.Replace("#URL#", url);
                                    try
                                    {
                                        dataConnSQL ds = new dataConnSQL();
                                        DataRow dr = ds.FillDeductorData(Code);
                                        mailbody = mailbody.Replace("#CLIENTNAME#", dr["Name"].ToString());

                                    }
                                    catch (Exception ex)
                                    {
                                       
                                    }
                                    // Runs after the lookup, so the placeholder is removed when
                                    // the client name could not be read.
                                    mailbody = mailbody.Replace("#CLIENTNAME#", "");

                                }

                            }
                            catch (Exception ex)
                            {
                               
                            }





                            mm.MailBody = mailbody;
                            // The send result and any error text are only logged; the caller
                            // receives Success either way.
                            bool ret = mm.SendMail();
                            WriteLog("Mail to " + MailID + " Status  :" + ret.ToString() + " " + mm.sMailSendingErr);
                        }
                        catch (Exception ex)
                        {
                            WriteLog("Url " + url + "\r\n" + ex.Message + ex.StackTrace);

                        }
                    }
                    Response.Clear();
                    Response.Write("Success");
                    Response.End();



                }
                else
                {
                    Response.Clear();
                    // JsonError is empty when the input failed IsValidJson's bracket check, so the
                    // reply is then only the prefix.
                    Response.Write("Error in Json " + JsonError);
                    Response.End();
                }
                return;
            }
            else if (q["ReqType"] == "CheckDocRequest")
            {
                string strPath = Path.Combine(Server.MapPath(@"RequestResponse"), Code);
                // These defaults are returned when the client folder does not exist or holds no
                // matching files.
                string resFileContent = "resFile =[]";
                string filesInfoContent = "filesInfo=[]";
                Response.Clear();
                if (Directory.Exists(strPath))
                {
                    string[] Files;
                    Files = Directory.GetFiles(strPath, "*RegForm.json");
                    DateTime latestResp = new DateTime(1970, 1, 1);

                    foreach (string FilePath in Files)
                    {
                        FileInfo fi = new FileInfo(FilePath);
                        string FileName = fi.Name;
                        // The part before the first ^ is Unix seconds. For 1500000000^RegForm.json
                        // the time is 1500000000 seconds after 1970-01-01 UTC, converted to local
                        // time; a non-numeric prefix throws.
                        string srch = FileName.Split('^')[0];
                        DateTime foundTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Convert.ToDouble(srch)).ToLocalTime();
                        // Only the newest response is kept, and resFile also exposes the client
                        // code and the raw seconds prefix as timestampforfile.
                        if (latestResp < foundTime)
                        {
                            latestResp = foundTime;
                            resFileContent = "resFile =[{\"time\":\"" + foundTime.ToString("dd-MMM-yyyy HH:mm:ss") + "\",\"filename\":\"RequestResponse/" + Code + "/" + FileName + "\"}]; scodeno='" + Code + "'; timestampforfile='" + srch + "'";
                            filesInfoContent = "\"resptime\":\"" + foundTime.ToString("dd-MMM-yyyy HH:mm:ss") + "\",\"respfilename\":\"RequestResponse/" + Code + "/" + FileName + "\"";

                        }

                    }
                    // Archived .old.json files are scanned only when no current response exists;
                    // they fill filesInfo but leave resFile empty.
                    if (filesInfoContent == "" || filesInfoContent == "filesInfo=[]")
                    {
                        Files = Directory.GetFiles(strPath, "*RegForm.json.old.json");
                        latestResp = new DateTime(1970, 1, 1);
                        foreach (string FilePath in Files)
                        {
                            FileInfo fi = new FileInfo(FilePath);
                            string FileName = fi.Name;


                            string srch = FileName.Split('^')[0];
                            DateTime foundTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Convert.ToDouble(srch)).ToLocalTime();
                            if (latestResp < foundTime)
                            {
                                latestResp = foundTime;

                                filesInfoContent = "\"resptime\":\"" + foundTime.ToString("dd-MMM-yyyy HH:mm:ss") + "\",\"respfilename\":\"RequestResponse/" + Code + "/" + FileName + "\"";

                            }

                        }
                    }



                    // Request files are named by ticks before the first dot (see SendDocRequest),
                    // so new DateTime(ticks) recovers their local creation time.
                    Files = Directory.GetFiles(strPath, "*.regform.responserequest");

                    string reqtimenfilename = "";
                    latestResp = new DateTime(1970, 1, 1);
                    if (Files.Length > 0)
                    {
                        foreach (string FilePath in Files)
                        {
                            FileInfo fi = new FileInfo(FilePath);
                            string FileName = fi.Name;


                            string srch = FileName.Split('.')[0];
                            DateTime foundTime = new DateTime(Convert.ToInt64(srch));
                            if (latestResp < foundTime)
                            {

                                latestResp = foundTime;
                                reqtimenfilename = "\"reqtime\":\"" + foundTime.ToString("dd-MMM-yyyy HH:mm:ss") + "\",\"reqfilename\":\"RequestResponse/" + Code + "/" + FileName + "\"";

                            }
                        }
                    }

                    // The response part and the request part are joined with a comma only when
                    // both exist, and the result is wrapped once. With both present this gives
                    // filesInfo =
                    // [{"resptime":..,"respfilename":..,"reqtime":..,"reqfilename":..}]; with
                    // neither it falls back to filesInfo=[].
                    if (filesInfoContent == "" || filesInfoContent == "filesInfo=[]")
                        filesInfoContent = "";

                    if (reqtimenfilename != "" && filesInfoContent != "" && filesInfoContent != "filesInfo=[]")
                        reqtimenfilename = "," + reqtimenfilename;

                    if (reqtimenfilename != "" || (filesInfoContent != "" && filesInfoContent != "filesInfo=[]"))
                        filesInfoContent = "filesInfo = [{" + filesInfoContent + reqtimenfilename + "}]";

                    if (filesInfoContent == "")
                        filesInfoContent = "filesInfo=[]";




                }
                // The reply is three script-like assignments separated by semicolons, ending with
                // isOutMailExist as true or false.
                resFileContent = resFileContent + ";" + filesInfoContent;
                MailManagement mm = new MailManagement();
                resFileContent = resFileContent + "; isOutMailExist=" + mm.isOutGoingSettingAvailable.ToString().ToLower() + "";
                Response.Write(resFileContent);
                Response.End();
                return;
            }
            else if (q["ReqType"] == "SaveFile")
            {
                string fromFile = q["SrcFile"];
                string toFile = q["DstFile"];
                Response.Clear();
                // Paths are relative to the page: the source lies under RequestResponse, and the
                // destination lies under ../RenlarelDms/Uploaded with the source extension
                // appended. For example, SrcFile X/1^RegForm.json with DstFile abc is copied to
                // ../RenlarelDms/Uploaded/abc.json.
                toFile = "../RenlarelDms/Uploaded/" + toFile;
                fromFile = "RequestResponse/" + fromFile;
                FileInfo fi = new FileInfo(fromFile);
                string toFileExtension = fi.Extension;
                toFile += toFileExtension;
                string strRes = "File Not Available";
                try
                {
                    string srcPath = Server.MapPath(fromFile);
                    string dstPath = Server.MapPath(toFile);
                    // The copy runs only when both resolved paths stay inside their folders and
                    // the source exists; otherwise the reply stays File Not Available.
                    if (IsUnderFolder(srcPath, Server.MapPath("RequestResponse")) &&
                        IsUnderFolder(dstPath, Server.MapPath("../RenlarelDms/Uploaded")) &&
                        File.Exists(srcPath))
                    {
                        // SUCCESS is set before copying, and if File.Copy throws, the exception
                        // message replaces it. An existing destination file is overwritten.
                        strRes = "SUCCESS";
                        File.Copy(srcPath, dstPath, true);
                    }
                }
                catch (Exception ex)
                {
                    strRes = ex.Message;
                }
                Response.Write(strRes);
                Response.End();
            }
        }
    }

    #endregion

    /// <summary>
    /// GetFullPath resolves .. segments before the check. The appended separator stops a sibling
    /// such as RequestResponseX from counting as inside RequestResponse, and case is ignored.
    /// </summary>
    private static bool IsUnderFolder(string path, string baseFolder)
    {
        string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
    }

    private void WriteLog(string sVal)
    {
        // Each entry gets a line break and a space in front and is appended to reqlog.txt in the
        // RequestResponse folder beside the page; that folder must already exist.
        File.AppendAllText(Server.MapPath(@"RequestResponse\reqlog.txt"), "\r\n " + sVal);
    }
    /// <summary>
    /// Holds the message from the last failed parse in IsValidJson, which SendDocRequest's error
    /// reply reads.
    /// </summary>
    private string JsonError = "";
    /// <summary>
    /// Only trimmed input that starts and ends with braces or with brackets is parsed, so 42 or
    /// "text" are rejected without parsing and leave JsonError unchanged. A parse failure stores
    /// its message in JsonError and returns false.
    /// </summary>
    private bool IsValidJson(string strInput)
    {
        strInput = strInput.Trim();

        if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
            (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
        {


            try
            {

                var obj = Newtonsoft.Json.Linq.JToken.Parse(strInput);
                return true;
            }
            catch (Newtonsoft.Json.JsonSerializationException jex)
            {


                JsonError = jex.Message;
            }
            catch (Exception ex) //some other exception
            {

                JsonError = ex.Message;
            }

            return false;
        }
        else
        { return false; }
    }
    #region Unknown Defs
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
    }

    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }
   

	///<summary>
	///form1 control.
	///</summary>
	protected global::System.Web.UI.HtmlControls.HtmlForm form1;
	
	///<summary>
	///hdnGoToPage control.
	///</summary>
	protected global::System.Web.UI.WebControls.HiddenField hdnGoToPage;
	
	///<summary>
	///hdnFile control.
	///</summary>
	protected global::System.Web.UI.WebControls.HiddenField hdnFile;
    #endregion
}
