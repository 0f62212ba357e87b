/*
 * Signs in to the tax portal with a taxpayer's own credentials, walks its registration pages with
 * plain HTTP GETs and form POSTs, cuts values out of the returned HTML and saves them through
 * stored procedures and direct SQL updates. There are two flows: a service-tax flow (LogInByACES,
 * then ImportDataByACES) and an excise flow (LogInByExcise, then ImportDataByExcise). Each import
 * calls its own login first and then reuses the session cookies that login stored in strC0 and
 * strC1. Pages pass through the shared strPageOutPut field, so each parsing step reads whatever
 * the request just before it returned. GetDataFromHTML cuts text between two marker strings, and
 * getTableFromHTML turns HTML table fragments into DataTables with columns C0, C1 and so on. Those
 * tables go to the database as DataSet XML and are also written as dumps beside a per-code step
 * log.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using EvraNia.CommFunctions;

namespace GSTSRV
{
    /// <summary>
    /// One instance holds one portal session. The constructor fixes the code, the year and the log
    /// path, the login methods fill the cookie fields, and the import methods read them. Request,
    /// page and cookie state live in fields, so two imports running at once on one instance would
    /// overwrite each other's values.
    /// </summary>
    public class Import_ST1
    {
        /// <summary>
        /// Current outgoing request. Each step replaces it with a new HttpWebRequest before setting
        /// its method, headers and body.
        /// </summary>
        public System.Net.HttpWebRequest request;
        /// <summary>
        /// Response to the latest request. Its body is read to the end into strPageOutPut straight
        /// after GetResponse.
        /// </summary>
        private System.Net.HttpWebResponse response;
        private string url = string.Empty;
        /// <summary>
        /// Address of the page last opened with GET in the login and search steps. It is sent as
        /// Referer on the POST that follows.
        /// </summary>
        private string last_url = string.Empty;
        /// <summary>
        /// Cookie jar attached to the login GET and to the logout. With a jar set, response.Cookies
        /// is filled, and the login then copies those cookies into strC0 to strC2.
        /// </summary>
        public System.Net.CookieContainer coo = new System.Net.CookieContainer();
        /// <summary>
        /// Form body of the latest POST in application/x-www-form-urlencoded form. Step 5 of the
        /// service import logs it before it is rebuilt, so that log line shows the list-search
        /// body.
        /// </summary>
        private String poststring = "";
        /// <summary>
        /// Body of the latest response. Each import step overwrites it, so code that parses a page
        /// must run before the next request replaces it.
        /// </summary>
        private String strPageOutPut = "";
        /// <summary>
        /// Session cookies of the login page as name=value text, taken by position. A login sets
        /// all three, and later requests send the first two joined by ';' in a Cookie header.
        /// </summary>
        private String strC0 = "";
        private String strC1 = "";
        private String strC2 = "";
        /// <summary>
        /// Scratch text for the next entry of the step log.
        /// </summary>
        private String strTxt = "";
        /// <summary>
        /// Full path of the step log &lt;codeno&gt;.txt. Replacing its ".txt" ending with another
        /// suffix gives the names of the HTML and XML dumps kept beside it.
        /// </summary>
        private String strFlPath = "";

        private int AssYear;
        /// <summary>
        /// Code given to the constructor. It names the dump folder and the log, and it keys the
        /// database rows.
        /// </summary>
        private String codeno;
        /// <summary>
        /// Database helper for the office database. It is used only to pass on the provisional GST
        /// ID and password.
        /// </summary>
        private EvraNia.CommFunctions.dataConnSQL dcnM;
        /// <summary>
        /// Prepares the per-code dump folder under ~/tempdata, builds the log path and opens the
        /// office database helper. It reads HttpContext.Current to map the virtual paths, so it has
        /// to run inside a web request.
        /// </summary>
        public Import_ST1(String codeno, int AssYear)
        {
            // The folders are checked one level at a time: the root, its subfolder, the year, then
            // the code. The final folder ends up as .../<AssYear>/<codeno>/.
            if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/tempdata")))
            {
                System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("~/tempdata"));
            }

            if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/tempdata/BrineVik")))
            {
                System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("~/tempdata/BrineVik"));
            }

            if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/" + AssYear.ToString() + "/")))
            {
                System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/" + AssYear.ToString() + "/"));
            }

            if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/" + AssYear.ToString() + "/" + codeno + "/")))
            {
                System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/" + AssYear.ToString() + "/" + codeno + "/"));
            }

            // The log file itself is not created here; the first AppendAllText or WriteAllText on
            // a derived name creates its file.
            strFlPath = System.Web.HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/" + AssYear.ToString() + "/" + codeno + "/" + codeno + ".txt");
            this.codeno = codeno;
            this.AssYear = AssYear;
            dcnM = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0);
            // Both ServicePointManager settings are static and apply to the whole process. POST
            // bodies go out without waiting for a 100-Continue reply, and TLS 1.2 becomes the
            // protocol for every HttpWebRequest in the application, not only this class.
            System.Net.ServicePointManager.Expect100Continue = false;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
        }


        /// <summary>
        /// Signs in to the service-tax scope in two requests: a GET of the login page to get
        /// session cookies, then a POST of the credentials that carries them. A wrong login returns
        /// false with the portal's own error sentence. A thrown error returns false with the
        /// exception message. Otherwise it returns true, and sStatusMessage holds the whole HTML of
        /// the page after login. True only means the error sentence was absent, not that later
        /// pages will accept the session.
        /// </summary>
        public bool LogInByACES(String username, String password, out String sStatusMessage)
        {
            sStatusMessage = "";
            try
            {
                url = "https://www.aces.gov.in/STASE/switch.do?prefix=/ui/jsp/common&page=/loginpage.do";
                request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                request.Method = "GET";
                // Int32.MaxValue milliseconds, close to 25 days, is the longest wait this property
                // takes, so this GET waits as long as the server keeps the connection open.
                request.Timeout = Int32.MaxValue;

                request.Headers.Add("Keep-Alive", "timeout=15,max=10000");
                request.CookieContainer = coo;
                last_url = url;
                response = (System.Net.HttpWebResponse)request.GetResponse();
                strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();

                // Up to three cookies are taken by position from the login page response. A
                // missing cookie stays empty; if the page sets none, the Cookie header sent below
                // is just ";".
                String C0 = "", C1 = "", C2 = "";
                if (response.Cookies.Count > 0)
                {
                    C0 = response.Cookies[0].ToString();
                }
                if (response.Cookies.Count > 1)
                {
                    C1 = response.Cookies[1].ToString();
                }

                if (response.Cookies.Count > 2)
                {
                    C2 = response.Cookies[2].ToString();
                }

                // Stored for the import and logout methods, whose later requests send these values
                // in a hand-built header.
                strC0 = C0; strC1 = C1; strC2 = C2;
                url = "https://www.aces.gov.in/STASE/ui/jsp/common/login.do";
                request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                request.Method = "POST";
                request.Referer = last_url;
                request.ContentType = "application/x-www-form-urlencoded";
                // This POST has no CookieContainer, so the session travels only in this header
                // built from the first two cookies.
                request.Headers.Add("Cookie", C0 + ";" + C1);
                // Username and password are percent-escaped so an '&' or '=' in them cannot split
                // the form fields. The escaping also keeps the body within ASCII for the encoder
                // below. x=0&y=0 are the click coordinates an image submit button adds to a form.
                poststring = "scope=ST&contextName=ST_ASE_NAME_SPACE&userName=" + Uri.EscapeDataString(username) + "&password=" + Uri.EscapeDataString(password) + "&x=0&y=0";

                using (System.IO.Stream postStream = request.GetRequestStream())
                {
                    byte[] postBytes = System.Text.Encoding.ASCII.GetBytes(poststring);
                    postStream.Write(postBytes, 0, postBytes.Length);
                }


                response = (System.Net.HttpWebResponse)request.GetResponse();
                strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                int StIndex, EndIndex = 0;
                // A failed login is detected only by this exact sentence in the reply, and the
                // message returned runs from it up to the next </b></font>. If that closing text
                // is missing, Substring gets a negative length and throws, and the catch returns
                // the exception text instead.
                StIndex = strPageOutPut.IndexOf("The login Information is wrong.");
                if (StIndex > -1)
                {
                    EndIndex = strPageOutPut.IndexOf("</b></font>", StIndex);
                    sStatusMessage = strPageOutPut.Substring(StIndex, EndIndex - StIndex);
                    return false;
                }
                else
                {
                    sStatusMessage = strPageOutPut;
                    return true;
                }
            }
            catch (Exception eM)
            {
                sStatusMessage = eM.Message;
                return false;
            }
        }

        /// <summary>
        /// Ends the service-tax session with a GET that carries both the cookie jar and the cookies
        /// saved by LogInByACES, so it needs a prior login on this instance. It returns true
        /// whenever the server answers, with the page HTML in sStatusMessage; the content of that
        /// page is not checked.
        /// </summary>
        public bool LogOutByACES(out String sStatusMessage)
        {
            sStatusMessage = "";
            try
            {
                url = "https://www.aces.gov.in/STASE/ui/jsp/ret/switch.do?prefix=/ui/jsp/common&page=/logOut.do";
                request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                request.Method = "GET";
                request.CookieContainer = coo;
                request.Referer = last_url;
                request.Headers.Add("Cookie", strC0 + ";" + strC1);

                response = (System.Net.HttpWebResponse)request.GetResponse();
                strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                sStatusMessage = strPageOutPut;

                return true;
            }
            catch (Exception eM)
            {
                sStatusMessage = eM.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs the whole service-tax import in order: login, provisional-ID page, ST1 search and
        /// detail, ST2 search and detail, then the database writes. Each page is checked for known
        /// portal error sentences, and the first one found returns false with a short message. Any
        /// exception is logged with its stack trace and also returns false. The order matters: each
        /// POST sends back values scraped from the page before it, and one later step reads a page
        /// saved to disk earlier.
        /// </summary>
        public bool ImportDataByACES(String username, String password, out String sStatusMessage)
        {
            sStatusMessage = "";
            try
            {
                // The login's own message, wrong login text or exception text, is passed through
                // unchanged when it fails.
                if (!LogInByACES(username, password, out sStatusMessage))
                {
                    return false;
                }

                // Local copies of the login cookies. None of the requests below has a cookie jar,
                // so this header is their only session.
                String customerC0 = strC0;
                String customerC1 = strC1;
                String customerC2 = strC2;
                #region <Get Provisionals id , Pwd >
                // This page is only saved here, not parsed. The state-parameter step further down
                // reads the saved file back to find the provisional ID and password listed under
                // the assessee's state.
                url = "https://www.aces.gov.in/STASE/ui/jsp/reg/gstnDetails.do?sActivityId=272297392";
                request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                request.Method = "GET";
                request.Headers.Add("Cookie", customerC0 + ";" + customerC1);
                last_url = url;
                response = (System.Net.HttpWebResponse)request.GetResponse();
                strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_SERV_Provisionals.html"), strPageOutPut);
                #endregion

                #region <<Get ST1 Data>>
                // Opens the ST1 search page. The portal expects this GET before the search POST
                // below.
                url = "https://www.aces.gov.in/STASE/ui/jsp/reg/assesseeviewst1search.do?USER=PREASSESSEE&sActivityId=252134";
                request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                request.Method = "GET";
                request.Headers.Add("Cookie", customerC0 + ";" + customerC1);
                last_url = url;
                response = (System.Net.HttpWebResponse)request.GetResponse();
                strTxt = Environment.NewLine + "step 3 url:-> " + url + " Method :-> GET";
                System.IO.File.AppendAllText(this.strFlPath, strTxt);
                strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                // _ST1.htm keeps the search page for inspection.
                System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_ST1.htm"), strPageOutPut);

                // The portal returns a normal page even when the session has ended, so expiry and
                // the non-assessee case are recognised only by their text inside the HTML.
                if (strPageOutPut.IndexOf("<font face=\"arial, verdana\" color=\"red\" size=\"2\"><b>You have been logged out.") > 0)
                {
                    sStatusMessage = "You have been logged out.";
                    return false;
                }
                else if (strPageOutPut.IndexOf("This screen is not applicable for Non Assessee.") > 0)
                {
                    sStatusMessage = "Import from ACES facility not available for Non Assessee.";
                    return false;
                }

                // Step 3. Search ST1 details
                String datein = Uri.EscapeDataString(DateTime.Now.ToString("dd/MM/yyyy"));
                // datein, set just above, is today's date in dd/MM/yyyy with the slashes escaped
                // as %2F. The '/' in that format string is the current culture's date separator,
                // so under a culture with another separator that character is sent instead.
                url = "https://www.aces.gov.in/STASE/ui/jsp/reg/getlistofst1forassessee.do";

                request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                request.Method = "POST";
                request.Referer = last_url;
                request.ContentType = "application/x-www-form-urlencoded";
                request.Headers.Add("Cookie", customerC0 + ";" + customerC1);
                // Searches from a fixed start date up to today, so the list covers every
                // application in that span. selectedNumber and doenable are sent empty, as the
                // search form leaves them before a row is chosen.
                poststring = "serverDate=" + datein + "&selectedNumber=&doenable=&USER=PREASSESSEE&fromDate=01%2F09%2F1990&toDate=" + datein + "&x=56&y=25";

                using (System.IO.Stream postStream = request.GetRequestStream())
                {
                    byte[] postBytes = System.Text.Encoding.ASCII.GetBytes(poststring);
                    postStream.Write(postBytes, 0, postBytes.Length);
                }
                // Each step appends one log line holding its address, method and body, so the log
                // shows how far a failed run got.
                strTxt = Environment.NewLine + "step 4 url:-> " + url + " Method :-> POST Poststring=" + poststring;
                System.IO.File.AppendAllText(this.strFlPath, strTxt);
                response = (System.Net.HttpWebResponse)request.GetResponse();
                strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                // Same expiry check as before, plus the portal's generic error page, reported as
                // the site not running properly.
                if (strPageOutPut.IndexOf("<font face=\"arial, verdana\" color=\"red\" size=\"2\"><b>You have been logged out.") > 0)
                {
                    sStatusMessage = "You have been logged out.";
                    return false;
                }
                else if (strPageOutPut.IndexOf("Your Request Can not be Processed, Please contact the System Administrator.") > 0)
                {
                    sStatusMessage = "Site is not running properly.";
                    return false;
                }

                // Step 4. Show ST1
                url = "https://www.aces.gov.in/STASE/ui/jsp/reg/getst1details.do";
                // The detail request is prepared here, but its body is written only after the list
                // page below has been checked and its first result row read.
                request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                request.Method = "POST";
                request.Referer = last_url;
                request.ContentType = "application/x-www-form-urlencoded";
                request.Headers.Add("Cookie", customerC0 + ";" + customerC1);
                // Saves the ST1 list page as <codeno>.htm. The step-5 log line after it still
                // shows the list search body, because poststring has not been rebuilt yet.
                System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", ".htm"), strPageOutPut);
                strTxt = Environment.NewLine + "step 5 url:-> " + url + " Method :-> POST Poststring=" + poststring;
                System.IO.File.AppendAllText(this.strFlPath, strTxt);

                // The list page can be an authorisation refusal when the account lacks access to
                // this screen; that is reported with the portal's full sentence.
                if (strPageOutPut.IndexOf("You are not authorized to access the requested resource. Please login as a user having access to the requested resource.") > 0)
                {
                    sStatusMessage = "You are not authorized to access the requested resource. Please login as a user having access to the requested resource.";
                    return false;
                }
                else if (strPageOutPut.IndexOf("Your Request Can not be Processed, Please contact the System Administrator.") > 0)
                {
                    sStatusMessage = "Site is not running properly.";
                    return false;
                }

                // Only the first row of the search result (index 0) is read. The values are
                // escaped again because they go straight back into the next form body. When the
                // list is empty, each value is an empty string and the detail POST goes out with
                // empty fields.
                String selectedNumber = Uri.EscapeDataString(GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"searchResultObjects[0].businessUnitID\" value=\"", "\">"));
                String registrationNumber = Uri.EscapeDataString(GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"searchResultObjects[0].registrationNumber\" value=\"", "\">"));
                String assesseeName = Uri.EscapeDataString(GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"searchResultObjects[0].assesseeName\" value=\"", "\">"));
                String fromDate = Uri.EscapeDataString(GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"searchResultObjects[0].fromDate\" value=\"", "\">"));
                String status = Uri.EscapeDataString(GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"searchResultObjects[0].status\" value=\"", "\">"));
                System.IO.File.AppendAllText(this.strFlPath, "AppNo=" + selectedNumber + " STCNo=" + registrationNumber + " assName=" + assesseeName + " assDate=" + fromDate + " assStatus=" + status);
                
                // Rebuilds the form as the list page submits it with row 0 selected: the original
                // search fields plus that row's hidden fields. The '[' and ']' in the field names
                // are written as %5B and %5D.
                poststring = "serverDate=" + datein + "&selectedNumber=" + selectedNumber + "&doenable=&USER=PREASSESSEE&fromDate=01%2F09%2F1990&toDate=" + datein + "&searchResultObjects%5B0%5D.businessUnitID=" + selectedNumber + "&searchResultObjects%5B0%5D.registrationNumber=" + registrationNumber + "&searchResultObjects%5B0%5D.assesseeName=" + assesseeName + "&searchResultObjects%5B0%5D.fromDate=" + fromDate + "&searchResultObjects%5B0%5D.status=" + status;

                System.IO.File.AppendAllText(this.strFlPath, "poststring=" + poststring);
                using (System.IO.Stream postStream = request.GetRequestStream())
                {
                    byte[] postBytes = System.Text.Encoding.ASCII.GetBytes(poststring);
                    postStream.Write(postBytes, 0, postBytes.Length);
                }

                response = (System.Net.HttpWebResponse)request.GetResponse();
                strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                // _1.htm keeps the ST1 detail page that every assessee field below is cut from.
                System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_1.htm"), strPageOutPut);
                if (strPageOutPut.IndexOf("<font face=\"arial, verdana\" color=\"red\" size=\"2\"><b>You have been logged out.") > 0)
                {
                    sStatusMessage = "You have been logged out.";
                    return false;
                }
                else if (strPageOutPut.IndexOf("Your Request Can not be Processed, Please contact the System Administrator.") > 0)
                {
                    sStatusMessage = "Site is not running properly.";
                    return false;
                }



                #region <<ST1 Assessee details>>
                // Each field is the value of a hidden input of the same name, trimmed. Removing
                // "amp;" and "apos;" turns the entity '&amp;' into '&' and leaves '&apos;' as a
                // bare '&'; for example 'A &amp; B' becomes 'A & B'. A missing input gives an
                // empty string, never null.
                String pan = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"panAllotted\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String constType = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"businessConstitution\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String bulidnm = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"buildingName\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String blockno = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"blockNumber\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String street = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"street\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String area = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"area\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String postOffice = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"postOffice\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String city = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"city\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String state = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"state\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String pincode = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"pincode\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String phone1 = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"phoneNumber1\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String phone2 = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"phoneNumber2\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String email = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"emailId\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String commissionerate = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"commissionerate\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String division = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"division\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String range = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"range\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                String assesseeName_ACES = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"assesseeName\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                // The ST1 application date becomes the service-tax registration date and the
                // address record's @regdate after the date checks further down.
                String st1date = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"applicationDate\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                // No amendment date is read in the service flow, so this stays empty and ends as
                // null after the date checks.
                String amdDate = "";
                // Raw HTML from the partner heading to the end of its table. It is parsed below
                // only when the constitution is not a proprietorship.
                String partnerdetails = GetDataFromHTML(strPageOutPut, "<strong>NAME, ADDRESS AND PHONE NUMBER OF PROPRIETOR / PARTNER / DIRECTOR / TRUSTEES ALONG WITH DETAILS OF AUTHORIZED SIGNATORIES</strong></td>", "</table>");
                //Create/Delete all current Parter Records 
                //step 1: Delete existing Data
                EvraNia.CommFunctions.dataConnSQL dcnODR = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                // The clear runs before any partner, commodity or address row of this import is
                // sent to the procedures below.
                dcnODR.ExecNonQry("Usp_GST_CTDImport_MP", "@CodeNo~@QryType~@AssYear", new Object[] { codeno, "XML_GST_DelAll", AssYear + 1 });

                // The comparison ignores case. A proprietorship sends only the first partnersList
                // entry as separate parameters; any other constitution sends whole partner and
                // signatory tables as XML.
                if (constType.ToUpper() == "Proprietorship".ToUpper())
                {
                    String NameOfPartner = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"partnersList[0].nameOfPartner\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                    String prArea = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"partnersList[0].addressOfPartner\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                    String prPhone = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"partnersList[0].phoneNumberOfPartner\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");
                    String prEmail = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"partnersList[0].emailAddressOfPartner\" value=\"", "\">").Trim().Replace("amp;", "").Replace("apos;", "");


                    dcnODR.ExecNonQry("Usp_GST_CTDImport", "@CodeNo~@QryType~@AssYear~@PRnm~@prArea~@prPhone~@prEmail", new Object[] { codeno, "XML_GST_SRV_PROP", AssYear, NameOfPartner, prArea, prPhone, prEmail });
                }
                else
                {
                    // The fragment is wrapped in <table> so HtmlAgilityPack yields a table node at
                    // the top level, and the loop takes the first one. If none is found, n stays
                    // null, getTableFromHTML throws, and the import ends in the catch block.
                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml("<table>" + partnerdetails + "</table>");

                    HtmlAgilityPack.HtmlNode n = null;
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    DataTable dtPartner = getTableFromHTML(n);
                    DataSet ds = new DataSet();
                    // Merging the DataTable named "t" into an empty DataSet makes GetXml return
                    // <NewDataSet> with one <t> element per scraped row and one child per column.
                    // Cells left as DBNull are omitted. The same XML is kept on disk and sent to
                    // the procedure.
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_Partnrer.xml"), ds.GetXml());
                    dcnODR.ExecNonQry("Usp_GST_CTDImport", "@CodeNo~@QryType~@AssYear~@xmlData", new Object[] { codeno, "XML_GST_SRV_PARTNER", AssYear, ds.GetXml() });


                    // Authorised signatories come from their own heading up to the next </table>
                    // and go through the same parse-and-send steps.
                    String partnerdetailsAuthrise = GetDataFromHTML(strPageOutPut, "<strong>NAME, DESIGNATION AND ADDRESS OF AUTHORIZED SIGNATORIES</strong></td>", "</table>");
                    doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml("<table>" + partnerdetailsAuthrise + "</table>");
                    n = null;
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    dtPartner = getTableFromHTML(n);
                    ds = new DataSet();
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_Partnrer1.xml"), ds.GetXml());
                    // Same query type as the partner batch above. The only difference in the call
                    // is @isNotDelete = 1.
                    dcnODR.ExecNonQry("Usp_GST_CTDImport", "@CodeNo~@QryType~@AssYear~@xmlData~@isNotDelete", new Object[] { codeno, "XML_GST_SRV_PARTNER", AssYear, ds.GetXml(),1 });

                }


                #endregion

                #endregion

                #region <<Get State Parameter detail>>
                // The state name scraped from ST1 is the key for finding the provisional
                // credentials in the saved page.
                strTxt = Environment.NewLine + "step getting state-> " + state;
                System.IO.File.AppendAllText(this.strFlPath, strTxt);
                String strACESServiceProvisionals = "";
                // Reads back the page saved before the ST1 search, because strPageOutPut has since
                // been replaced by the session pages fetched after it.
                strACESServiceProvisionals = System.IO.File.ReadAllText(this.strFlPath.Replace(".txt", "_SERV_Provisionals.html"));
                // Takes everything after the state name, as it appears right after a '>', up to
                // the next </TABLE>, ignoring case. With an empty state the marker is a bare '>',
                // which matches the first tag end in the page.
                String StateDet = GetDataFromHTML(strACESServiceProvisionals, ">" + state, "</TABLE>");
                if (StateDet.Length > 0)
                {
                    // The leftover of the state's own cell is turned back into the first cell of a
                    // first row. The label/value rows that follow then keep the label in C0 and
                    // the value in C1.
                    StateDet = "<TABLE><TR><TD>" + StateDet + "</TABLE>";

                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(StateDet);

                    HtmlAgilityPack.HtmlNode n = null;
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    DataTable dtPartner = getTableFromHTML(n);
                    DataSet ds = new DataSet();
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_SERV_Provisional.xml"), ds.GetXml());
                    // An empty parse gives no rows, and nothing is stored.
                    if (dtPartner.Rows.Count > 0)
                    {

                        String ProvisionalID = "";
                        String ProvisionalPwd = "";
                        // Both filters use the table's DefaultView, so the second RowFilter
                        // replaces the first. A row matches only when C0 equals the label text
                        // exactly. Reading "c1" still finds column C1, because DataTable column
                        // lookup falls back to a case-insensitive match.
                        System.Data.DataView dv = dtPartner.DefaultView;
                        dv.RowFilter = "C0='Provisional ID for GST'";
                        if (dv.Count > 0)
                        {
                            ProvisionalID = dv[0]["c1"].ToString();
                        }

                        dv = dtPartner.DefaultView;
                        dv.RowFilter = "C0='Provisional Password'";
                        if (dv.Count > 0)
                        {
                            ProvisionalPwd = dv[0]["c1"].ToString();
                        }

                        // The word "awaited" is treated as no ID. Nothing is stored for it, and
                        // the password is then not stored either.
                        if (ProvisionalID.Trim() == "awaited")
                        {
                            ProvisionalID = "";
                        }

                        int rr = 0;
                        if (ProvisionalID.Trim() != "")
                        {
                            // Sends query type 3 with the code, ID and password to the office
                            // database; rr gets the helper's return value.
                            rr = dcnM.ExecNonQry("usp_co_gst_onlineinfo", "@QType~@codeno~@ProvisionalID~@ProvisionalPassword", new Object[] { "3", codeno, ProvisionalID, ProvisionalPwd });
                        }
                        if (dcnM.LastError != null)
                        {
                            String strErr = dcnM.LastError.ToString();
                        }
                        else
                        {
                            String strSuc = rr.ToString();
                        }
                    }
                }

                #endregion

                #region <<Get ST2 detail>>

                //GetData from ST2
                url = "https://www.aces.gov.in/STASE/ui/jsp/reg/assesseeviewst2search.do?USER=ASSESSEE&sActivityId=252145";
                // ST2 follows the same three requests as ST1: open the search page, post the
                // date-range search, then post back the first result row to open its detail page.
                request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                request.Method = "GET";
                request.Headers.Add("Cookie", customerC0 + ";" + customerC1);
                last_url = url;
                response = (System.Net.HttpWebResponse)request.GetResponse();
                strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();

                strTxt = Environment.NewLine + "step 1 url of ST2:-> " + url + " Method :-> GET";
                System.IO.File.AppendAllText(this.strFlPath, strTxt);
                if (strPageOutPut.IndexOf("<font face=\"arial, verdana\" color=\"red\" size=\"2\"><b>You have been logged out.") > 0)
                {
                    sStatusMessage = "You have been logged out.";
                    return false;
                }
                else if (strPageOutPut.IndexOf("Your Request Can not be Processed, Please contact the System Administrator.") > 0)
                {
                    sStatusMessage = "Site is not running properly.";
                    return false;
                }

                url = "https://www.aces.gov.in/STASE/ui/jsp/reg/getlistofst2forassessee.do";
                request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                request.Method = "POST";
                request.Referer = last_url;
                request.ContentType = "application/x-www-form-urlencoded";
                request.Headers.Add("Cookie", customerC0 + ";" + customerC1);
                // Same date range as the ST1 search. This form has a selectedStatus field where
                // the ST1 form had doenable.
                poststring = "serverDate="+datein+"&selectedNumber=&selectedStatus=&USER=PREASSESSEE&fromDate=01%2F09%2F1990&toDate="+ datein + "&x=56&y=25";
                strTxt = Environment.NewLine + "step 2 ST2 url:-> " + url + " Method :-> POST Poststring=" + poststring;
                System.IO.File.AppendAllText(this.strFlPath, strTxt);
                using (System.IO.Stream postStream = request.GetRequestStream())
                {
                    byte[] postBytes = System.Text.Encoding.ASCII.GetBytes(poststring);
                    postStream.Write(postBytes, 0, postBytes.Length);
                }
                response = (System.Net.HttpWebResponse)request.GetResponse();
                strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                if (strPageOutPut.IndexOf("<font face=\"arial, verdana\" color=\"red\" size=\"2\"><b>You have been logged out.") > 0)
                {
                    sStatusMessage = "You have been logged out.";
                    return false;
                }
                else if (strPageOutPut.IndexOf("Your Request Can not be Processed, Please contact the System Administrator.") > 0)
                {
                    sStatusMessage = "Site is not running properly.";
                    return false;
                }

                // Prepared now, but its body is written only after the ST2 list page below has
                // been read for its first row.
                url = "https://www.aces.gov.in/STASE/ui/jsp/reg/getAssesseest2Details.do";
                request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                request.Method = "POST";
                request.Referer = last_url;
                request.ContentType = "application/x-www-form-urlencoded";
                request.Headers.Add("Cookie", customerC0 + ";" + customerC1);

                // The ST1 row values are overwritten with the ST2 search's first row. From here
                // on, registrationNumber is the ST2 value, still in Uri.EscapeDataString form, and
                // that is the value the address call and the pinfo update below receive.
                selectedNumber = Uri.EscapeDataString(GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"searchResultObjects[0].businessUnitID\" value=\"", "\">"));
                registrationNumber = Uri.EscapeDataString(GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"searchResultObjects[0].registrationNumber\" value=\"", "\">"));
                assesseeName = Uri.EscapeDataString(GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"searchResultObjects[0].assesseeName\" value=\"", "\">"));
                fromDate = Uri.EscapeDataString(GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"searchResultObjects[0].fromDate\" value=\"", "\">"));
                status = Uri.EscapeDataString(GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"searchResultObjects[0].status\" value=\"", "\">"));

                // selectedStatus is sent as "ST2 Issued", with the space encoded as '+' as form
                // encoding allows.
                poststring = "serverDate=" + datein + "&selectedNumber="+selectedNumber+ "&selectedStatus=ST2+Issued&USER=PREASSESSEE&fromDate=01%2F09%2F1990&toDate="+datein+ "&searchResultObjects%5B0%5D.businessUnitID="+selectedNumber+ "&searchResultObjects%5B0%5D.registrationNumber="+registrationNumber+ "&searchResultObjects%5B0%5D.assesseeName="+assesseeName+ "&searchResultObjects%5B0%5D.fromDate="+fromDate+ "&searchResultObjects%5B0%5D.status="+status;
                strTxt = Environment.NewLine + "step 3 ST2 url:-> " + url + " Method :-> POST Poststring=" + poststring;
                System.IO.File.AppendAllText(this.strFlPath, strTxt);

                using (System.IO.Stream postStream = request.GetRequestStream())
                {
                    byte[] postBytes = System.Text.Encoding.ASCII.GetBytes(poststring);
                    postStream.Write(postBytes, 0, postBytes.Length);
                }
                response = (System.Net.HttpWebResponse)request.GetResponse();
                strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                // _2.htm keeps the ST2 detail page. The premises code, the ST2 date and the
                // services table are all cut from it.
                System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_2.htm"), strPageOutPut);
                if (strPageOutPut.IndexOf("<font face=\"arial, verdana\" color=\"red\" size=\"2\"><b>You have been logged out.") > 0)
                {
                    sStatusMessage = "You have been logged out.";
                    return false;
                }
                else if (strPageOutPut.IndexOf("Your Request Can not be Processed, Please contact the System Administrator.") > 0)
                {
                    sStatusMessage = "Site is not running properly.";
                    return false;
                }

                String premscode = "";
                // The premises code from a hidden input; it goes to the address record as
                // @STPremiseCode.
                premscode = GetDataFromHTML(strPageOutPut, "<input type=\"hidden\" name=\"premcode\" value=\"", "\">");
                // Text after the original ST-2 issue label up to <br>. Every colon is then
                // removed, which also strips the ':' the page puts between label and value.
                String date_issue_st2 = GetDataFromHTML(strPageOutPut, "<b>Date of Issue of Original ST-2 </b>", "<br>").Trim();
                date_issue_st2 = date_issue_st2.ToString().Replace(":", "").Trim();
                strTxt = Environment.NewLine + "step Data gets:-> " + Environment.NewLine + "st1date =" + st1date;
                strTxt = strTxt + Environment.NewLine + "st2date =" + date_issue_st2;
                strTxt = strTxt + Environment.NewLine + "amddate =" + amdDate;
                strTxt = strTxt + Environment.NewLine + "Name_Aces =" + assesseeName_ACES;
                System.IO.File.AppendAllText(this.strFlPath, strTxt);

                DateTime date_test;
                // A failed TryParse leaves date_test at DateTime's default, year 0001, so the year
                // text "0001" marks a value that is not a date and the string is blanked. For
                // example, an st1date of "NA" gives "0001" and becomes empty, then null below.
                DateTime.TryParse(st1date, out date_test);
                if (date_test.ToString("yyyy") == "0001")
                {
                    st1date = "";
                }
                date_test = new DateTime();

                DateTime.TryParse(date_issue_st2, out date_test);
                if (date_test.ToString("yyyy") == "0001")
                {
                    date_issue_st2 = "";
                }
                date_test = new DateTime();


                DateTime.TryParse(amdDate, out date_test);
                if (date_test.ToString("yyyy") == "0001")
                {
                    amdDate = "";
                }


                // Valid dates are rewritten as dd-MMM-yyyy, with the month abbreviation from the
                // current culture. Blank ones become null.
                if (st1date.Trim() != "")
                {
                    st1date = Convert.ToDateTime(st1date.Trim()).ToString("dd-MMM-yyyy");
                }
                else
                {
                    st1date = null;
                }
                if (date_issue_st2.Trim() != "")
                {
                    date_issue_st2 = Convert.ToDateTime(date_issue_st2.Trim()).ToString("dd-MMM-yyyy");
                }
                else
                {
                    date_issue_st2 = null;
                }
                if (amdDate.Trim() != "")
                {
                    amdDate = Convert.ToDateTime(amdDate.Trim()).ToString("dd-MMM-yyyy");
                }
                else
                {
                    amdDate = null;
                }

                #endregion

                #region <<Save Data>>

                #region <<Get Commissionerate,Division,Range Code >>

                // The services table on the ST2 detail page starts after the "Penalties" header
                // cell and is cut up to the next </table>. It is parsed like the partner tables.
                String strCenVatDetails = GetDataFromHTML(strPageOutPut, "Penalties </td>", "</table>");

                HtmlAgilityPack.HtmlDocument doc1 = new HtmlAgilityPack.HtmlDocument();
                doc1.LoadHtml("<table>" + strCenVatDetails + "</table>");

                HtmlAgilityPack.HtmlNode n1 = null;
                for (int i = 0; i < doc1.DocumentNode.ChildNodes.Count; i++)
                {
                    if (doc1.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                    {
                        n1 = doc1.DocumentNode.ChildNodes[i];
                        break;
                    }
                }

                DataTable dtPartner1 = new DataTable();
                dtPartner1 = getTableFromHTML(n1);
                DataSet ds1 = new DataSet();
                ds1.Merge(dtPartner1);
                // Dumps the services table as _Services.xml. The same XML then goes to the
                // procedure as XML_GST_SRV_COMMODITY. After that comes the head-office address
                // call built from the ST1 fields, in which the district parameter carries the post
                // office and the mobile parameter carries the second phone.
                System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_Services.xml"), ds1.GetXml());
                //Service Commodity
                dcnODR.ExecNonQry("Usp_GST_CTDImport", "@CodeNo~@QryType~@AssYear~@xmlData", new Object[] { codeno, "XML_GST_SRV_Commodity".ToUpper(), AssYear, ds1.GetXml() });



                ///Address Details -> Office Address
                dcnODR.ExecNonQry("Usp_GST_CTDImport", "@CodeNo~@QryType~@AssYear~@addresstyp1~@addressof~@flatno~@bunm~@street~@area~@district~@city~@pin~@State~@mailid1~@phone1~@mobile~@Pan~@STCNo~@STDivision~@STCommissionerate~@STRange~@STPremiseCode~@regdate",
                    new Object[] { codeno, "XML_GST_SRV_DLRADDRDETAIL", AssYear, 2, "Head Office/ principal place of Business", blockno, bulidnm, street, area, postOffice, city, pincode, state, email, phone1, phone2, pan, registrationNumber, division, commissionerate, range, premscode, st1date });

                // The address call above received an empty string here. From this point an empty
                // number becomes null, so the pinfo update below leaves the column alone.
                if (registrationNumber == "")
                {
                    registrationNumber = null;
                }

                // Helper for the year database picked by AssYear. The code makes sure a pinfo row
                // exists for codeno before it updates that row.
                EvraNia.CommFunctions.dataConnSQL dcnzM = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, AssYear);

                // Select, insert if missing, then select again: the second read has the row unless
                // the insert failed.
                DataSet dspInf = dcnzM.FillDataset("select * from syn_cd_tbl_gst_pinfo where codeno='" + SqlValue(codeno) + "'", CommandType.Text);
                String sSqlCmd = "";
                String strCmdsp = "";
                // Values in these SQL texts go through SqlValue so an apostrophe cannot end the
                // literal early.
                if (dspInf.Tables[0].Rows.Count == 0)
                {
                    sSqlCmd = "insert into syn_cd_tbl_gst_pinfo (codeno) values('" + SqlValue(codeno) + "')";
                    dcnzM.ExecNonQryText(sSqlCmd);
                }
                dspInf = dcnzM.FillDataset("select * from syn_cd_tbl_gst_pinfo where codeno='" + SqlValue(codeno) + "'", CommandType.Text);
                // Whole commissionerate table, searched below as a tree: level-0 rows are
                // commissionerates, and each division and range points to its parent through
                // ParentCode.
                DataSet dspInfCommi = dcnzM.FillDataset("select * from tbl_gst_Commissionerate", CommandType.Text); ;
                if (dspInf.Tables[0].Rows.Count > 0)
                {
                    sSqlCmd = "update syn_cd_tbl_gst_pinfo set ";
                    // Each column is filled only while it is still empty in the stored row, so
                    // values entered earlier are kept. A comma goes in front only when a clause
                    // already exists. Example: both empty gives
                    // "ServiceTaxRegDetail='X',IsServiceTax=1 ,ServiceTaxRegDate='…' " after
                    // "set".
                    if (dspInf.Tables[0].Rows[0]["ServiceTaxRegDetail"].ToString() == "" && registrationNumber != null)
                    {
                        strCmdsp = strCmdsp + (strCmdsp.Length > 0 ? ",ServiceTaxRegDetail='" + SqlValue(registrationNumber) + "',IsServiceTax=1 " : "ServiceTaxRegDetail='" + SqlValue(registrationNumber) + "',IsServiceTax=1 ");
                    }

                    // st1date is a reformatted date or null at this point, so it is written
                    // without SqlValue.
                    if (dspInf.Tables[0].Rows[0]["ServiceTaxRegDate"].ToString() == "" && st1date != null)
                    {
                        strCmdsp = strCmdsp + (strCmdsp.Length > 0 ? ",ServiceTaxRegDate='" + st1date + "' " : "ServiceTaxRegDate='" + st1date + "' ");
                    }

                    // With nothing to set, no update is run.
                    if (strCmdsp != "")
                    {
                        dcnzM.ExecNonQryText(sSqlCmd + strCmdsp + " where codeno='" + SqlValue(codeno) + "'");
                    }

                    String CommissionerateCode = ""; String DivisionCode = ""; String RangeCode = "";
                    // The code lookup runs only when no commissionerate code is stored yet, so
                    // codes chosen earlier are not replaced.
                    CommissionerateCode = dspInf.Tables[0].Rows[0]["CommissionerateCode"].ToString();
                    System.IO.File.AppendAllText(this.strFlPath, Environment.NewLine + "commissionerate=" + commissionerate + " ,division=" + division + " ,range=" + range);

                    // A stored code of -1 is treated like an empty one, so the lookup below still
                    // runs.
                    if (CommissionerateCode == "-1")
                    {
                        CommissionerateCode = "";
                    }

                    // Names are matched through LIKE '%name%'. When several rows contain the text,
                    // the first row in view order wins.
                    if (CommissionerateCode.Trim() == "")
                    {
                        System.Data.DataView dvCommissi = dspInfCommi.Tables[0].DefaultView;
                        dvCommissi.RowFilter = "ITEMNAME like '%" + commissionerate + "%' and itemlevel=0";
                        if (dvCommissi.Count > 0)
                        {
                            CommissionerateCode = dvCommissi[0]["ItemCode"].ToString();

                            dvCommissi = dspInfCommi.Tables[0].DefaultView;
                            // The division is searched only among children of the matched
                            // commissionerate, and the range only among children of that division.
                            dvCommissi.RowFilter = "ITEMNAME like '%" + division + "%' and ParentCode='" + CommissionerateCode + "'";
                            if (dvCommissi.Count > 0)
                            {
                                DivisionCode = dvCommissi[0]["ItemCode"].ToString();

                                dvCommissi = dspInfCommi.Tables[0].DefaultView;
                                dvCommissi.RowFilter = "ITEMNAME like '%" + range + "%' and ParentCode='" + DivisionCode + "'";

                                // When the range name matches nothing and contains '(' after its
                                // first character, the text inside the parentheses is tried as an
                                // exact ItemCode. Example: "Range IV (R04)" becomes "R04" and
                                // matches ItemCode='R04' under the division. The range variable
                                // keeps that code, so the log line after shows it.
                                if (dvCommissi.Count == 0)
                                {
                                    if (range.IndexOf("(") > 0)
                                    {
                                        range = GetDataFromHTML(range, "(", ")");
                                        dvCommissi.RowFilter = "ItemCode='" + range + "' and ParentCode='" + DivisionCode + "'";
                                    }
                                }

                                if (dvCommissi.Count > 0)
                                {
                                    RangeCode = dvCommissi[0]["ItemCode"].ToString();
                                }
                            }
                            System.IO.File.AppendAllText(this.strFlPath, Environment.NewLine + "commissionerate=" + commissionerate + " ,division=" + division + " ,range=" + range);
                            // Runs whenever a commissionerate was found and writes all three codes
                            // together. A division or range that was not found is stored as an
                            // empty string.
                            sSqlCmd = "update syn_cd_tbl_gst_pinfo set CommissionerateCode='" + SqlValue(CommissionerateCode) + "',DivisionCode='" + SqlValue(DivisionCode) + "',RangeCode='" + SqlValue(RangeCode) + "'  where codeno='" + SqlValue(codeno) + "'";
                            dcnzM.ExecNonQryText(sSqlCmd);
                        }


                    }
                }
                #endregion

                // Reached only when every request and write above succeeded without a portal error
                // sentence.
                sStatusMessage = "import sucessfully";

                #endregion

                return true;
            }
            catch (Exception eM)
            {
                // Any exception lands here, for example a null table node or an unreadable date.
                // The message is returned and, together with the stack trace, appended to the step
                // log.
                sStatusMessage = eM.Message;
                strTxt = Environment.NewLine + "Error Data gets:-> " + Environment.NewLine + "error message =" + eM.Message.ToString();
                strTxt = strTxt + Environment.NewLine + "stack trace =" + eM.StackTrace.ToString();
                System.IO.File.AppendAllText(this.strFlPath, strTxt);
                return false;
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '…' SQL literal; for example "it's"
        /// becomes "it''s". Null is passed through as null.
        /// </summary>
        String SqlValue(String value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the text between the first startStr and the next endStr after it, ignoring case.
        /// For example, "&lt;b&gt;Name:&lt;/b&gt; X&lt;br&gt;" with "name:&lt;/b&gt;" and
        /// "&lt;br&gt;" gives " X". A missing endStr returns everything after startStr, and a
        /// missing startStr returns an empty string.
        /// </summary>
        String GetDataFromHTML(String strHTML, String startStr, String endStr)
        {
            // Both strings are lowered only for the search. The positions found are applied to the
            // original text, so the returned slice keeps its case.
            int StIndex = strHTML.ToLower().IndexOf(startStr.ToLower());
            if (StIndex > -1)
            {
                StIndex = StIndex + startStr.Length;
                int EndIndex = strHTML.ToLower().IndexOf(endStr.ToLower(), StIndex);
                if (EndIndex > -1)
                {
                    return strHTML.Substring(StIndex, EndIndex - StIndex);
                }
                else
                {
                    // Without an end marker the rest of the page is returned, which callers then
                    // wrap and parse as a table.
                    return strHTML.Substring(StIndex);
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Position of str in strHTML, searched from startindex when it is positive and from the
        /// start otherwise; -1 when absent.
        /// </summary>
        int GetIndex(String strHTML, String str, int startindex)
        {
            if (startindex <= 0)
                return strHTML.IndexOf(str);
            else
                return strHTML.IndexOf(str, startindex);
        }

        /// <summary>
        /// Case-sensitive variant that starts searching at IndexFrom and reports in ind the
        /// position of the end marker, so a caller can carry on after it. ind is 0 when the start
        /// marker is missing. A missing end marker gives Substring a negative length, which throws.
        /// </summary>
        String GetDataFromHTML(String strHTML, String startStr, String endStr, int IndexFrom, out int ind)
        {
            int StIndex = strHTML.IndexOf(startStr, IndexFrom);
            ind = 0;
            if (StIndex > -1)
            {
                StIndex = StIndex + startStr.Length;
                int EndIndex = strHTML.IndexOf(endStr, StIndex);
                ind = EndIndex;
                return strHTML.Substring(StIndex, EndIndex - StIndex);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Flattens an HTML table node into a DataTable of strings, one row per tr, with columns
        /// added as far as the widest row reaches. Columns are named C0, C1 and so on. It expects a
        /// non-null node; callers that found no table pass null, and the first ChildNodes access
        /// throws.
        /// </summary>
        public System.Data.DataTable getTableFromHTML(HtmlAgilityPack.HtmlNode tableNode)
        {
            // Starts with one column so that Rows.Add("") below has a first cell to fill.
            System.Data.DataTable resultTable = new System.Data.DataTable("t");

            resultTable.Columns.Add();
            for (int idxNodes = 0; idxNodes < tableNode.ChildNodes.Count; idxNodes++)
            {
                HtmlAgilityPack.HtmlNode node = tableNode.ChildNodes[idxNodes];
                // A tbody child replaces the node being walked, and the index is reset to -1 so
                // the loop restarts at that node's first child. Siblings that come after the tbody
                // in the outer node are not visited.
                if (node.Name.Contains("tbody"))
                {
                    tableNode = node;
                    idxNodes = -1;
                }
                else if (node.Name.Contains("tr"))
                {
                    // Each row starts with only its first cell set to "". Cells this row never
                    // reaches stay DBNull, which callers' ToString turns into "".
                    resultTable.Rows.Add("");
                    int currIndx = 0;
                    for (int idx = 0; idx < node.ChildNodes.Count; idx++)
                    {
                        HtmlAgilityPack.HtmlNode scNode = node.ChildNodes[idx];
                        // Only td elements count. th cells, text nodes and other tags are skipped
                        // and do not move the column index.
                        if (scNode.Name.Contains("td"))
                        {
                            currIndx += 1;
                            while (resultTable.Columns.Count < currIndx)
                            {
                                resultTable.Columns.Add();
                            }
                            // Cell text: the &nbsp; entity becomes a space, runs of spaces
                            // collapse to one, and the ends are trimmed. For example, "
                            // Name&nbsp;&nbsp;of Bank " becomes "Name of Bank".
                            String strTD = scNode.InnerText.Replace("&nbsp;", " ");
                            while (strTD.Contains("  "))
                            {
                                strTD = strTD.Replace("  ", " ");
                            }
                            strTD = strTD.Trim();
                            // An empty cell whose first child carries a value attribute, such as
                            // an input field, takes that value instead.
                            if (strTD == "" && scNode.FirstChild != null && scNode.FirstChild.Attributes["value"] != null)
                            {
                                strTD = scNode.FirstChild.Attributes["value"].Value; ;
                            }
                            resultTable.Rows[resultTable.Rows.Count - 1][currIndx - 1] = strTD;
                            // colspan moves the index past the spanned columns. For example, a
                            // first td with colspan="3" fills C0 and leaves currIndx at 3, so the
                            // next td lands in C3. A colspan that is not a number makes
                            // Convert.ToInt16 throw.
                            if (scNode.Attributes.Contains("colspan"))
                            {
                                currIndx = currIndx + Convert.ToInt16(scNode.Attributes["colspan"].Value) - 1;
                            }
                            while (resultTable.Columns.Count < currIndx)
                            {
                                resultTable.Columns.Add();
                            }
                        }
                        else if (scNode.Name.Contains("tr"))
                        {
                            resultTable.Rows.Add("");
                            int currIndx1 = 0;
                            for (int n2 = 0; n2 < scNode.ChildNodes.Count; n2++)
                            {
                                HtmlAgilityPack.HtmlNode scxNode = scNode.ChildNodes[n2];

                                if (scxNode.Name.Contains("td"))
                                {
                                    currIndx1 += 1;
                                    while (resultTable.Columns.Count < currIndx1)
                                    {
                                        resultTable.Columns.Add();
                                    }
                                    String strTD = scxNode.InnerText.Replace("&nbsp;", " ");
                                    while (strTD.Contains("  "))
                                    {
                                        strTD = strTD.Replace("  ", " ");
                                    }
                                    strTD = strTD.Trim();
                                    if (strTD == "" && scNode.FirstChild != null && scNode.FirstChild.Attributes["value"] != null)
                                    {
                                        strTD = scNode.FirstChild.Attributes["value"].Value; ;
                                    }
                                    resultTable.Rows[resultTable.Rows.Count - 1][currIndx1 - 1] = strTD;
                                }

                                if (scxNode.Attributes.Contains("colspan"))
                                {
                                    currIndx1 = currIndx1 + Convert.ToInt16(scxNode.Attributes["colspan"].Value) - 1;
                                }
                                while (resultTable.Columns.Count < currIndx1)
                                {
                                    resultTable.Columns.Add();
                                }
                            }
                        }
                    }
                }
            }
            // Columns are renamed C0, C1 and so on only at the end, and every caller reads cells
            // by these names.
            for (int idx = 0; idx < resultTable.Columns.Count; idx++)
            {
                resultTable.Columns[idx].ColumnName = "C" + idx.ToString();
            }

            return resultTable;
        }


        //******************************************Import Methods for EXCISE Scope**********

        #region <<Import for EXCISE>>

        public bool LogInByExcise(String username, String password, out String sStatusMessage)
        {
            // Same two-step sign-in as LogInByACES, but against the excise application with scope
            // CE and context CE_ASE_NAME_SPACE. It overwrites the same cookie fields, so a later
            // login on this instance replaces the session of an earlier one.
            sStatusMessage = "";
            try
            {
                url = "https://www.aces.gov.in/REGASE/switch.do?prefix=/ui/jsp/common&page=/firstlogin.do";
                request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                request.Method = "GET";
                request.Timeout = Int32.MaxValue;

                request.Headers.Add("Keep-Alive", "timeout=15,max=10000");
                request.CookieContainer = coo;
                last_url = url;
                response = (System.Net.HttpWebResponse)request.GetResponse();
                strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();

                String C0 = "", C1 = "", C2 = "";
                if (response.Cookies.Count > 0)
                {
                    C0 = response.Cookies[0].ToString();
                }
                if (response.Cookies.Count > 1)
                {
                    C1 = response.Cookies[1].ToString();
                }

                if (response.Cookies.Count > 2)
                {
                    C2 = response.Cookies[2].ToString();
                }

                strC0 = C0; strC1 = C1; strC2 = C2;
                url = "https://www.aces.gov.in/REGASE/ui/jsp/common/login.do";
                request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                request.Method = "POST";
                request.Referer = last_url;
                request.ContentType = "application/x-www-form-urlencoded";
                request.Headers.Add("Cookie", C0 + ";" + C1);
                // Only the scope and context name differ from the service-tax login body.
                poststring = "scope=CE&contextName=CE_ASE_NAME_SPACE&userName=" + Uri.EscapeDataString(username) + "&password=" + Uri.EscapeDataString(password) + "&x=0&y=0";

                using (System.IO.Stream postStream = request.GetRequestStream())
                {
                    byte[] postBytes = System.Text.Encoding.ASCII.GetBytes(poststring);
                    postStream.Write(postBytes, 0, postBytes.Length);
                }


                response = (System.Net.HttpWebResponse)request.GetResponse();
                strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                int StIndex, EndIndex = 0;
                StIndex = strPageOutPut.IndexOf("The login Information is wrong.");
                if (StIndex > -1)
                {
                    EndIndex = strPageOutPut.IndexOf("</b></font>", StIndex);
                    sStatusMessage = strPageOutPut.Substring(StIndex, EndIndex - StIndex);
                    return false;
                }
                else
                {
                    sStatusMessage = strPageOutPut;
                    return true;
                }
            }
            catch (Exception eM)
            {
                sStatusMessage = eM.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs the excise import: login, provisional-ID page, the registration view page, then the
        /// registration-certificate page. The registration view is a single page holding every
        /// section, so each section is cut out between two heading texts that follow each other on
        /// it. A section whose start heading is missing is skipped without error. The method
        /// returns false only on a failed login, a portal error sentence or an exception, so it can
        /// report success even when most sections were absent.
        /// </summary>
        public bool ImportDataByExcise(String username, String password, out String sStatusMessage)
        {
            sStatusMessage = "";
            try
            {
                int iUpdRes;
                // A failed login returns its message unchanged, and nothing is written to the
                // database.
                if (!LogInByExcise(username, password, out sStatusMessage))
                {
                    return false;
                }

                
                // Local copies of the login cookies, sent by hand on every request below.
                String customerC0 = strC0;
                String customerC1 = strC1;
                String customerC2 = strC2;
             
                #region <Get Provisionals id , Pwd>
                url = "https://www.aces.gov.in/REGASE/ui/jsp/reg/gstnDetails.do?sActivityId=272297390";
                request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                request.Method = "GET";
                request.Headers.Add("Cookie", customerC0 + ";" + customerC1);
                last_url = url;
                response = (System.Net.HttpWebResponse)request.GetResponse();
                strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                
                // Everything after the "Provisional ID for GST" label to the end of its table.
                // After wrapping, the label cell's leftover forms the first cell of row 0, so the
                // ID sits in C1 of row 0 and the password in C1 of row 1.
                String strExciseProv = GetDataFromHTML(strPageOutPut, "Provisional ID for GST", "</TABLE>");
                DataTable dtPartner = new DataTable();
                DataSet ds = new DataSet();
                HtmlAgilityPack.HtmlNode n = null;

                if (strExciseProv.Length > 0)
                {
                    strExciseProv = "<TABLE><TR><TD>" + strExciseProv + "</TABLE>";

                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(strExciseProv);
                    
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    dtPartner = getTableFromHTML(n);
                    ds = new DataSet();
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_EXCISE_Provisional.xml"), ds.GetXml());

                    if (dtPartner.Rows.Count > 0)
                    {

                        String ProvisionalID = "";
                        String ProvisionalPwd = "";
                        // Rows are read by position rather than by label. A missing second row
                        // leaves the password empty.
                        ProvisionalID = dtPartner.Rows[0]["c1"].ToString();
                        ProvisionalPwd = dtPartner.Rows.Count > 1 ? dtPartner.Rows[1]["c1"].ToString() : "";
                        if (ProvisionalID.Trim() == "awaited")
                        {
                            ProvisionalID = "";
                        }

                        int rr = 0;
                        // Stored only when a real ID was found, with the same query type 3 as the
                        // service import.
                        if (ProvisionalID.Trim() != "")
                        {
                            rr = dcnM.ExecNonQry("usp_co_gst_onlineinfo", "@QType~@codeno~@ProvisionalID~@ProvisionalPassword", new Object[] { "3", codeno, ProvisionalID, ProvisionalPwd });
                        }
                        if (dcnM.LastError != null)
                        {
                            String strErr = dcnM.LastError.ToString();
                        }
                        else
                        {
                            String strSuc = rr.ToString();
                        }
                    }
                }
                #endregion

                #region <<Get ST1 Data>>

                // The registration view page holds the premises, head office, bank, partner,
                // commodity and registration sections cut out below.
                url = "https://www.aces.gov.in/REGASE/ui/jsp/reg/assesseViewReg.do?sActivityId=151461";
                request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                request.Method = "GET";
                request.Referer = last_url;
                request.ContentType = "application/x-www-form-urlencoded";
                request.Headers.Add("Cookie", customerC0 + ";" + customerC1);
                response = (System.Net.HttpWebResponse)request.GetResponse();
                strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                // Tabs and line breaks are removed so that the heading markers below, which
                // include the tag right after the heading text, can match across what were line
                // breaks in the page.
                strPageOutPut = strPageOutPut.Replace("\t", "");
                strPageOutPut = strPageOutPut.Replace("\r", "");
                strPageOutPut = strPageOutPut.Replace("\n", "");
                if (strPageOutPut.IndexOf("<font face=\"arial, verdana\" color=\"red\" size=\"2\"><b>You have been logged out.") > 0)
                {
                    sStatusMessage = "You have been logged out.";
                    return false;
                }
                else if (strPageOutPut.IndexOf("Your Request Can not be Processed, Please contact the System Administrator.") > 0)
                {
                    sStatusMessage = "Site is not running properly.";
                    return false;
                }

                // These locals are filled only in the registration section near the end, and their
                // names do not match what they hold: the parameter names at the final procedure
                // call show what each carries.
                String business_Activity1 = "";
                String st1date = "";
                String st2date = "";
                String serviceoffering = "";
                String partnerdetailsAuthrise = "";

                //Create/Delete all current Parter Records 
                //step 1: Delete existing Data
                EvraNia.CommFunctions.dataConnSQL dcnODR = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                // The clear runs before any address, bank, partner or commodity row of this import
                // is sent.
                dcnODR.ExecNonQry("Usp_GST_CTDImport_MP", "@CodeNo~@QryType~@AssYear", new Object[] { codeno, "XML_GST_DelAll", AssYear + 1 });



                #region <<Premises Details>>

                String CenVat_City_Dist_Detail = "";

                // Business premises section, from its heading to the heading about premises
                // boundaries.
                CenVat_City_Dist_Detail = GetDataFromHTML(strPageOutPut, "ADDRESS OF BUSINESS PREMISES</td>", "DEFINE BOUNDARIES OF THE PREMISES TO BE REGISTERED</TD>");
                if (CenVat_City_Dist_Detail.Length > 0)
                {
                    CenVat_City_Dist_Detail = "<TABLE><TR><TD>" + CenVat_City_Dist_Detail + "</TABLE>";

                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(CenVat_City_Dist_Detail);

                    n = null;
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    dtPartner = getTableFromHTML(n);
                    ds = new DataSet();
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_EXCISE_BussinessAddr.xml"), ds.GetXml());
                    // saveAddr reads the label/value pairs of this table and picks its procedure
                    // by whether a commissionerate label was found.
                    saveAddr(dtPartner,3, "Business");
                }

                #endregion

                #region <<Premises Detail>>

                CenVat_City_Dist_Detail = "";

                // Property-holding section, written to _EXCISE_Premise.xml; no procedure is called
                // with it.
                CenVat_City_Dist_Detail = GetDataFromHTML(strPageOutPut, "DETAILS OF PROPERTY HOLDING RIGHTS OF THE REGISTRANT WITH RESPECT TO THE PREMISES SOUGHT TO BE REGISTERED</TD>", "ESTIMATED INVESTMENT IN LAND, PLANT AND MACHINERY</TD>");
                if (CenVat_City_Dist_Detail.Length > 0)
                {
                    CenVat_City_Dist_Detail = "<TABLE><TR><TD>" + CenVat_City_Dist_Detail + "</TABLE>";

                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(CenVat_City_Dist_Detail);

                    n = null;
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    dtPartner = getTableFromHTML(n);
                    ds = new DataSet();
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_EXCISE_Premise.xml"), ds.GetXml());
                }
                #endregion



                #region <<Head Office Detail>>

                CenVat_City_Dist_Detail = "";

                // Head office section, ending at the signatory heading that the signatory step
                // further down uses as its start marker.
                CenVat_City_Dist_Detail = GetDataFromHTML(strPageOutPut, "ADDRESS OF HEAD OFFICE</TD>", "NAME, DESIGNATION AND ADDRESS OF THE PERSON SIGNING THIS APPLICATION FORM AND OF THE AUTHORISED PERSON(S)</TD>");
                if (CenVat_City_Dist_Detail.Length > 0)
                {
                    CenVat_City_Dist_Detail = "<TABLE><TR><TD>" + CenVat_City_Dist_Detail + "</TABLE>";

                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(CenVat_City_Dist_Detail);

                    n = null;
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    dtPartner = getTableFromHTML(n);
                    ds = new DataSet();
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_EXCISE_HeadAddr.xml"), ds.GetXml());

                    // Sent as address type 2 when the table has no commissionerate label;
                    // otherwise saveAddr uses its fixed business address type.
                    saveAddr(dtPartner, 2, "Head Office/ principal place of Business");
                }
                #endregion

                #region <<Get Bank Details >>

                CenVat_City_Dist_Detail = "";

                // The bank section starts at the "ACCOUNT-1" header cell, matched without its
                // closing '>', and runs to the end of that table. Account 1 sits in the C0/C1
                // label/value columns and account 2 in C2/C3.
                CenVat_City_Dist_Detail = GetDataFromHTML(strPageOutPut, "ACCOUNT-1</TD", "</TABLE>");
                if (CenVat_City_Dist_Detail.Length > 0)
                {
                    CenVat_City_Dist_Detail = "<TABLE><TR><TD>" + CenVat_City_Dist_Detail + "</TABLE>";

                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(CenVat_City_Dist_Detail);

                    n = null;
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    dtPartner = getTableFromHTML(n);
                    ds = new DataSet();
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_EXCISE_Bank.xml"), ds.GetXml());

                    String bank1 = "";
                    String bankbr1 = "";
                    String bankAcno1 = "";

                    String bank2 = "";
                    String bankbr2 = "";
                    String bankAcno2 = "";

                    // Each label is matched by case-insensitive substring, and the last matching
                    // row wins. The table needs columns up to C3; a narrower one makes the column
                    // lookup throw, and the import then returns false.
                    for (int i = 0; i < dtPartner.Rows.Count; i++)
                    {
                        if (dtPartner.Rows[i]["C0"].ToString().ToLower().Contains("Name of Bank".ToLower()))
                        {
                            bank1 = dtPartner.Rows[i]["C1"].ToString();
                        }

                        if (dtPartner.Rows[i]["C0"].ToString().ToLower().Contains("Name of Branch".ToLower()))
                        {
                            bankbr1 = dtPartner.Rows[i]["C1"].ToString();
                        }

                        if (dtPartner.Rows[i]["C0"].ToString().ToLower().Contains("Account Number".ToLower()))
                        {
                            bankAcno1 = dtPartner.Rows[i]["C1"].ToString();
                        }


                        if (dtPartner.Rows[i]["C2"].ToString().ToLower().Contains("Name of Bank".ToLower()))
                        {
                            bank2 = dtPartner.Rows[i]["C3"].ToString();
                        }

                        if (dtPartner.Rows[i]["C2"].ToString().ToLower().Contains("Name of Branch".ToLower()))
                        {
                            bankbr2 = dtPartner.Rows[i]["C3"].ToString();
                        }

                        if (dtPartner.Rows[i]["C2"].ToString().ToLower().Contains("Account Number".ToLower()))
                        {
                            bankAcno2 = dtPartner.Rows[i]["C3"].ToString();
                        }
                    }

                    // Account 1 is sent without @isNotDelete and account 2 with it set to 1.
                    // Either one is skipped when its bank name is empty.
                    if (bank1 != "")
                    {
                        //Bank insert
                        dcnODR.ExecNonQry("Usp_GST_CTDImport", "@CodeNo~@QryType~@AssYear~@bank~@bankad~@bankno",
                            new Object[] { codeno, "Insert_Bank", AssYear, bank1, bankbr1, bankAcno1 });
                    }

                    if (bank2 != "")
                    {
                        dcnODR.ExecNonQry("Usp_GST_CTDImport", "@CodeNo~@QryType~@AssYear~@bank~@bankad~@bankno~@isNotDelete",
                            new Object[] { codeno, "Insert_Bank", AssYear, bank2, bankbr2, bankAcno2, 1 });
                    }
                }

                #endregion

                #region <<Save Partner Details>>

                CenVat_City_Dist_Detail = "";

                // Partner section, from the proprietor/partners heading to the goods heading, sent
                // whole as XML.
                CenVat_City_Dist_Detail = GetDataFromHTML(strPageOutPut, "PROPRIETOR/PARTNERS/CHIEF EXECUTIVE OFFICER/MANAGING DIRECTOR/TRUSTEE ETC.</TD>", "MAJOR EXCISABLE GOODS TO BE MANUFACTURED, WAREHOUSED OR TRADED/ MAJOR INPUTS</TD>");

                if (CenVat_City_Dist_Detail.Length > 0)
                {
                    CenVat_City_Dist_Detail = "<TABLE><TR><TD>" + CenVat_City_Dist_Detail + "</TABLE>";

                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(CenVat_City_Dist_Detail);

                    n = null;
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    dtPartner = getTableFromHTML(n);
                    ds = new DataSet();
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_EXCISE_Partner.xml"), ds.GetXml());
                    // First partner batch, without @isNotDelete.
                    dcnODR.ExecNonQry("Usp_GST_CTDImport", "@CodeNo~@QryType~@AssYear~@xmlData", new Object[] { codeno, "XML_GST_EXC_PARTNER", AssYear, ds.GetXml() });

                }


                CenVat_City_Dist_Detail = ""; 
                // Markers are compared ignoring case, so this "</td>" matches the same heading the
                // head-office step used with "</TD>" as its end marker. The signatories then go as
                // a second batch with @isNotDelete = 1.
                CenVat_City_Dist_Detail = GetDataFromHTML(strPageOutPut, "NAME, DESIGNATION AND ADDRESS OF THE PERSON SIGNING THIS APPLICATION FORM AND OF THE AUTHORISED PERSON(S)</td>", "DETAILS OF BANK ACCOUNTS USED FOR");

                if (CenVat_City_Dist_Detail.Length > 0)
                {
                    CenVat_City_Dist_Detail = "<TABLE><TR><TD>" + CenVat_City_Dist_Detail + "</TABLE>";

                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(CenVat_City_Dist_Detail);

                    n = null;
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    dtPartner = getTableFromHTML(n);
                    ds = new DataSet();
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_EXCISE_Partner1.xml"), ds.GetXml());
                    dcnODR.ExecNonQry("Usp_GST_CTDImport", "@CodeNo~@QryType~@AssYear~@xmlData~@isNotDelete", new Object[] { codeno, "XML_GST_EXC_PARTNER", AssYear, ds.GetXml(),1 });

                }
                #endregion

                #region <<Save Commodity Details>>
                CenVat_City_Dist_Detail = "";
                // Manufactured goods table, from its heading to the inputs heading. The '&amp;' is
                // written as the entity because the marker is matched against raw HTML.
                CenVat_City_Dist_Detail = GetDataFromHTML(strPageOutPut, "MAJOR EXCISABLE GOODS MANUFACTURED, WAREHOUSED OR TRADED (Description &amp; CETSH)</td>", "MAJOR EXCISABLE GOODS USED IN THE MANUFACTURE OF FINAL PRODUCT (Description and CETSH)</td>");
                if (CenVat_City_Dist_Detail.Length > 0)
                {
                    CenVat_City_Dist_Detail = "<TABLE><TR><TD>" + CenVat_City_Dist_Detail + "</TABLE>";

                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(CenVat_City_Dist_Detail);

                    n = null;
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    dtPartner = getTableFromHTML(n);
                    ds = new DataSet();
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_EXCISE_Commodity.xml"), ds.GetXml());
                    dcnODR.ExecNonQry("Usp_GST_CTDImport", "@CodeNo~@QryType~@AssYear~@xmlData", new Object[] { codeno, "XML_GST_EXC_COMMODITY", AssYear, ds.GetXml() });
                }

                CenVat_City_Dist_Detail = "";
                // Inputs table, from its heading to the next </table>, sent as a second commodity
                // batch with @isNotDelete = 1.
                CenVat_City_Dist_Detail = GetDataFromHTML(strPageOutPut, "MAJOR EXCISABLE GOODS USED IN THE MANUFACTURE OF FINAL PRODUCT (Description and CETSH)</td>", "</table>");
                if (CenVat_City_Dist_Detail.Length > 0)
                {
                    // Wrapped in <TABLE> only, without a leading row and cell, so the heading's
                    // leftover does not become a first cell.
                    CenVat_City_Dist_Detail = "<TABLE>" + CenVat_City_Dist_Detail + "</TABLE>";

                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(CenVat_City_Dist_Detail);

                    n = null;
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    dtPartner = getTableFromHTML(n);
                    ds = new DataSet();
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_EXCISE_Commodity1.xml"), ds.GetXml());
                    dcnODR.ExecNonQry("Usp_GST_CTDImport", "@CodeNo~@QryType~@AssYear~@xmlData~@isNotDelete", new Object[] { codeno, "XML_GST_EXC_COMMODITY", AssYear, ds.GetXml(), 1});
                }


                #endregion

                #region <<Save Other Personal  Details>>

                CenVat_City_Dist_Detail = "";

                // Business identification section; only the business category is taken from it.
                CenVat_City_Dist_Detail = GetDataFromHTML(strPageOutPut, "IDENTIFICATION OF BUSINESS REQUIRING REGISTRATION</TD>", "</TABLE>");
                if (CenVat_City_Dist_Detail.Length > 0)
                {
                    CenVat_City_Dist_Detail = "<TABLE><TR><TD>" + CenVat_City_Dist_Detail + "</TABLE>";

                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(CenVat_City_Dist_Detail);

                    n = null;
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    dtPartner = getTableFromHTML(n);
                    ds = new DataSet();
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_EXCISE_personal.xml"), ds.GetXml());
                    System.Data.DataView dv = dtPartner.DefaultView;
                    // The filter has to match the label exactly, including the U+00A0 no-break
                    // space before the colon. getTableFromHTML leaves that character in place,
                    // since it rewrites only the &nbsp; entity and plain double spaces, and Trim
                    // does not touch an inner character.
                    dv.RowFilter = "isnull(c0,'') in ('Business Category \u00A0:')";
                    if(dv.Count>0)
                    {
                        business_Activity1 = dv[0]["C1"].ToString();
                    }
                }

                CenVat_City_Dist_Detail = "";

                // Constitution section, written to _EXCISE_personal1.xml; no procedure is called
                // with it.
                CenVat_City_Dist_Detail = GetDataFromHTML(strPageOutPut, "CONSTITUTION OF BUSINESS</TD>", "</TABLE>");
                if (CenVat_City_Dist_Detail.Length > 0)
                {
                    CenVat_City_Dist_Detail = "<TABLE><TR><TD>" + CenVat_City_Dist_Detail + "</TABLE>";

                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(CenVat_City_Dist_Detail);

                    n = null;
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    dtPartner = getTableFromHTML(n);
                    ds = new DataSet();
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_EXCISE_personal1.xml"), ds.GetXml());
                }

                #endregion

                #region <<Registratation-Details>>
                CenVat_City_Dist_Detail = "";

                // Transaction-numbers section. Its marker starts with a space, and finding it is
                // what unlocks the certificate request and the registration updates below.
                CenVat_City_Dist_Detail = GetDataFromHTML(strPageOutPut, " DETAILS OF BUSINESS TRANSACTION NUMBERS OBTAINED FROM OTHER GOVERNMENT AGENCIES/DEPARTMENTS</TD>", "</TABLE>");
                if (CenVat_City_Dist_Detail.Length > 0)
                {
                    CenVat_City_Dist_Detail = "<TABLE>" + CenVat_City_Dist_Detail + "</TABLE>";

                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(CenVat_City_Dist_Detail);

                    n = null;
                    for (int i = 0; i < doc.DocumentNode.ChildNodes.Count; i++)
                    {
                        if (doc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
                        {
                            n = doc.DocumentNode.ChildNodes[i];
                            break;
                        }
                    }
                    dtPartner = getTableFromHTML(n);
                    ds = new DataSet();
                    ds.Merge(dtPartner);
                    System.IO.File.WriteAllText(this.strFlPath.Replace(".txt", "_EXCISE_REGISTRATION.xml"), ds.GetXml());


                    //New URL
                    url = "https://www.aces.gov.in/REGASE/ui/jsp/reg/assesseeRegCertificateView.do?sActivityId=151601";
                    // Fetching the certificate page replaces strPageOutPut, so it has to come
                    // after every section above has been cut from the registration page. It sits
                    // inside this if, so certificate data is read only when the
                    // transaction-numbers section was found.
                    request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
                    request.Method = "GET";
                    request.Referer = last_url;
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.Headers.Add("Cookie", customerC0 + ";" + customerC1);
                    response = (System.Net.HttpWebResponse)request.GetResponse();
                    strPageOutPut = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();
                    strPageOutPut = strPageOutPut.Replace("\t", "");
                    strPageOutPut = strPageOutPut.Replace("\r", "");
                    strPageOutPut = strPageOutPut.Replace("\n", "");
                    String registrationNumber = "";
                    String amdDate = "";

                    // The excise registration number follows "Registration Number is" inside bold
                    // text. The issue date follows its label, spelled as the page spells it, up to
                    // <br>.
                    registrationNumber = GetDataFromHTML(strPageOutPut, "<b>Registration Number is", "</b>");

                    registrationNumber = registrationNumber.Trim();
                    amdDate = GetDataFromHTML(strPageOutPut, "Date of Issue of Orignal RC : ", "<br>");
                    amdDate = amdDate.Trim();

                    System.Data.DataView dv = new System.Data.DataView();
                    dv = dtPartner.DefaultView;
                    // Each lookup takes C1 of the row whose C0 equals the label exactly, U+00A0
                    // included. The transaction-numbers table was parsed before the certificate
                    // request, so its DataTable is still the one read here.
                    dv.RowFilter = "isnull(c0,'') in ('State Sales Tax No\u00A0:')";
                    if (dv.Count > 0)
                    {
                        st1date = dv[0]["C1"].ToString();
                    }

                    dv = new System.Data.DataView();
                    dv = dtPartner.DefaultView;
                    dv.RowFilter = "isnull(C0,'') in ('Central Sales Tax No \u00A0:')";
                    if (dv.Count > 0)
                    {
                        st2date = dv[0]["C1"].ToString();
                    }

                    dv = new System.Data.DataView();
                    dv = dtPartner.DefaultView;
                    // The doubled quote is how a DataView filter writes an apostrophe inside a
                    // string literal.
                    dv.RowFilter = "isnull(C0,'') in ('Registrar of Company''s Company Index Number \u00A0:')";
                    if (dv.Count > 0)
                    {
                        serviceoffering = dv[0]["C1"].ToString();
                    }


                    dv = new System.Data.DataView();
                    dv = dtPartner.DefaultView;
                    dv.RowFilter = "isnull(C0,'') in ('Service Tax Registration number \u00A0:')";
                    if (dv.Count > 0)
                    {
                        partnerdetailsAuthrise = dv[0]["C1"].ToString();
                    }

                    // Empty values become null so that the pinfo update below skips their columns.
                    if (st1date == "")
                    {
                        st1date = null;
                    }

                    if (st2date == "")
                    {
                        st2date = null;
                    }

                    if (serviceoffering == "")
                    {
                        serviceoffering = null;
                    }

                    if (partnerdetailsAuthrise == "")
                    {
                        partnerdetailsAuthrise = null;
                    }

                    if (registrationNumber == "")
                    {
                        registrationNumber = null;
                    }

                    if (amdDate == "")
                    {
                        amdDate = null;
                    }
                    else
                    {
                        // Convert.ToDateTime throws on text it cannot read, which ends the import
                        // in the catch block. A readable date is written as dd/MMM/yyyy, where '/'
                        // is replaced by the current culture's date separator.
                        amdDate = Convert.ToDateTime(amdDate).ToString("dd/MMM/yyyy");
                    }
                    // By parameter: st1date goes as @vrn (state sales tax number), st2date as
                    // @cstno (central sales tax number), serviceoffering as @CIN,
                    // partnerdetailsAuthrise as @stcno (service tax number), and
                    // registrationNumber and amdDate as the excise number and date.
                    dcnODR.ExecNonQry("Usp_GST_CTDImport", "@CodeNo~@QryType~@AssYear~@vrn~@cstno~@CIN~@stcno~@Business_Activity1~@CentralExciseRegDetail~@CentralExciseRegDate",
                       new Object[] { codeno, "XML_GST_EXC_REGDATAIL", AssYear, st1date, st2date, serviceoffering, partnerdetailsAuthrise, business_Activity1, registrationNumber, amdDate });

                    
                    // Helper for the year database picked by AssYear, as in the service import.
                    EvraNia.CommFunctions.dataConnSQL dcnzM = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, AssYear);
                    DataSet dspInf = dcnzM.FillDataset("select * from syn_cd_tbl_gst_pinfo where codeno='" + SqlValue(codeno) + "'", CommandType.Text);

                    // Unlike the service import, no pinfo row is inserted here; without an
                    // existing row the update is skipped.
                    if (dspInf.Tables[0].Rows.Count > 0)
                    {
                        String sSqlCmd = ""; String strCmdsp = "";
                        sSqlCmd = "update syn_cd_tbl_gst_pinfo set ";
                        // Same fill-only-if-empty rule as the service import. This first clause
                        // needs no comma branch because it is always the first one added.
                        if (dspInf.Tables[0].Rows[0]["StateVatRegDetail"].ToString() == "" && st1date != null)
                        {
                            strCmdsp = strCmdsp + "StateVatRegDetail='" + SqlValue(st1date) + "',IsStateVatReg=1 ";
                        }

                        if (dspInf.Tables[0].Rows[0]["CstRegDetail"].ToString() == "" && st2date != null)
                        {
                            strCmdsp = strCmdsp + (strCmdsp.Length > 0 ? ", CstRegDetail='" + SqlValue(st2date) + "',IsCstReg=1 " : " CstRegDetail='" + SqlValue(st2date) + "',IsCstReg=1 ");
                        }

                        if (dspInf.Tables[0].Rows[0]["CinregDetail"].ToString() == "" && serviceoffering != null)
                        {
                            strCmdsp = strCmdsp + (strCmdsp.Length > 0 ? ",CinregDetail='" + SqlValue(serviceoffering) + "',IsCinReg=1 " : "CinregDetail='" + SqlValue(serviceoffering) + "',IsCinReg=1 ");
                        }

                        if (dspInf.Tables[0].Rows[0]["ServiceTaxRegDetail"].ToString() == "" && partnerdetailsAuthrise != null)
                        {
                            strCmdsp = strCmdsp + (strCmdsp.Length > 0 ? ",ServiceTaxRegDetail='" + SqlValue(partnerdetailsAuthrise) + "',IsServiceTax=1 " : "ServiceTaxRegDetail='" + SqlValue(partnerdetailsAuthrise) + "',IsServiceTax=1 ");
                        }

                        if (dspInf.Tables[0].Rows[0]["CentralExciseRegDetail"].ToString() == "" && registrationNumber != null)
                        {
                            strCmdsp = strCmdsp + (strCmdsp.Length > 0 ? ",CentralExciseRegDetail='" + SqlValue(registrationNumber) + "',IsCentralExcise=1 " : "CentralExciseRegDetail='" + SqlValue(registrationNumber) + "',IsCentralExcise=1 ");
                        }

                        if (dspInf.Tables[0].Rows[0]["CentralExciseRegDate"].ToString() == "" && amdDate != null)
                        {
                            strCmdsp = strCmdsp + (strCmdsp.Length > 0 ? ",CentralExciseRegDate='" + SqlValue(amdDate) + "'" : "CentralExciseRegDate='" + SqlValue(amdDate) + "' ");
                        }

                        // With nothing to set, no update is run.
                        if (strCmdsp != "")
                        {
                            iUpdRes = dcnzM.ExecNonQryText(sSqlCmd + strCmdsp + " where codeno='" + SqlValue(codeno) + "'");
                        }
                    }

                    #endregion
                }

                #endregion

                // Reached also when some sections were missing, as long as no request failed and
                // no error sentence was seen.
                sStatusMessage = "import sucessfully";
                return true;
            }
            catch (Exception eM)
            {
                // Logs the message and stack trace to the step log, the same way the service
                // import does.
                sStatusMessage = eM.Message;
                strTxt = Environment.NewLine + "Error Data gets:-> " + Environment.NewLine + "error message =" + eM.Message.ToString();
                strTxt = strTxt + Environment.NewLine + "stack trace =" + eM.StackTrace.ToString();
                System.IO.File.AppendAllText(this.strFlPath, strTxt);
                return false;
            }
        }

        #region <<SAVE ADDRESS DETAIL commissionerate and ranges CC Service and Excise>>
        /// <summary>
        /// Scans a two-pair address table, with labels in C0 and C2 and values in C1 and C3, and
        /// saves one address row for codeno. When a commissionerate label is present, it calls the
        /// service address query with a fixed address type of 3 and the label "Business", together
        /// with the jurisdiction values, whatever addrtype and addresof were passed. Otherwise it
        /// uses the plain address query with the given type and label.
        /// </summary>
        public void saveAddr(DataTable dtPartner, int addrtype, String addresof)
        {
            String blockno = "";
            String bulidnm = "";
            String city = "";
            String street = "";
            String pincode = "";
            String state = "";
            String area = "";
            String postOffice = "";
            String email = "";
            String phone1 = "";
            String phone2 = "";
            String commissionerate = "";
            String division = "";
            String range = "";

            // Labels are matched by case-insensitive substring, and a later matching row
            // overwrites an earlier one. The table needs columns up to C3, or the lookup throws to
            // the caller.
            for (int i = 0; i < dtPartner.Rows.Count; i++)
            {
                ///Jurisdiction Details

                //Details of Business Premises
                if (dtPartner.Rows[i]["C0"].ToString().ToLower().Contains("Name of Premises/Building".ToLower()))
                {
                    bulidnm = dtPartner.Rows[i]["C1"].ToString();
                }
                if (dtPartner.Rows[i]["C2"].ToString().ToLower().Contains("Flat/Door/Block No".ToLower()))
                {
                    blockno = dtPartner.Rows[i]["C3"].ToString();
                }
                if (dtPartner.Rows[i]["C0"].ToString().ToLower().Contains("Road/Street/Lane".ToLower()))
                {
                    street = dtPartner.Rows[i]["C1"].ToString();
                }
                if (dtPartner.Rows[i]["C2"].ToString().ToLower().Contains("Village/Area/Locality".ToLower()))
                {
                    area = dtPartner.Rows[i]["C3"].ToString();
                }
                if (dtPartner.Rows[i]["C0"].ToString().ToLower().Contains("City/District".ToLower()))
                {
                    city = dtPartner.Rows[i]["C1"].ToString();
                }
                if (dtPartner.Rows[i]["C2"].ToString().ToLower().Contains("State/Union Territory".ToLower()))
                {
                    state = dtPartner.Rows[i]["C3"].ToString();
                }
                // Being a substring match, any C0 label containing "pin" fills the PIN code.
                if (dtPartner.Rows[i]["C0"].ToString().ToLower().Contains("PIN".ToLower()))
                {
                    pincode = dtPartner.Rows[i]["C1"].ToString();
                }
                if (dtPartner.Rows[i]["C2"].ToString().ToLower().Contains("Telephone Nos.".ToLower()))
                {
                    phone1 = dtPartner.Rows[i]["C3"].ToString();
                }
                if (dtPartner.Rows[i]["C0"].ToString().ToLower().Contains("Post office".ToLower()))
                {
                    postOffice = dtPartner.Rows[i]["C1"].ToString();
                }
                if (dtPartner.Rows[i]["C2"].ToString().ToLower().Contains("E-mail Address".ToLower()))
                {
                    email = dtPartner.Rows[i]["C3"].ToString();
                }
                if (dtPartner.Rows[i]["C0"].ToString().ToLower().Contains("Commissionerate".ToLower()))
                {
                    commissionerate = dtPartner.Rows[i]["C1"].ToString();
                }
                if (dtPartner.Rows[i]["C2"].ToString().ToLower().Contains("Division".ToLower()))
                {
                    division = dtPartner.Rows[i]["C3"].ToString();
                }
                if (dtPartner.Rows[i]["C0"].ToString().ToLower().Contains("Range".ToLower()))
                {
                    range = dtPartner.Rows[i]["C1"].ToString();
                }
            }


            EvraNia.CommFunctions.dataConnSQL dcnODR = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            // A non-empty commissionerate decides which procedure and which set of parameters is
            // used.
            if (commissionerate.Length > 0)
            {
                dcnODR.ExecNonQry("Usp_GST_CTDImport", "@CodeNo~@QryType~@AssYear~@addresstyp1~@addressof~@flatno~@bunm~@street~@area~@PostOffice~@city~@pin~@State~@mailid1~@phone1~@mobile~@STDivision~@STCommissionerate~@STRange",
                   new Object[] { codeno, "XML_GST_SRV_DLRADDRDETAIL", AssYear, 3, "Business", blockno, bulidnm, street, area, postOffice, city, pincode, state, email, phone1, phone2, division, commissionerate, range });
            }
            else
            {
                // Without jurisdiction values, only the address fields are sent, with the caller's
                // address type and label.
                dcnODR.ExecNonQry("Usp_GST_CTDImport", "@CodeNo~@QryType~@AssYear~@addresstyp1~@addressof~@flatno~@bunm~@street~@area~@PostOffice~@city~@pin~@State~@mailid1~@phone1~@mobile",
                    new Object[] { codeno, "XML_GST_ADDRDETAIL", AssYear, addrtype, addresof, blockno, bulidnm, street, area, postOffice, city, pincode, state, email, phone1, phone2});
            }

        }
        #endregion

        #endregion

        


    }

}
