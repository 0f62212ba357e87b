using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using EvraNia.CommFunctions;
using Newtonsoft.Json;

namespace GSTREFiling
{
    /// <summary>
    /// The state the portal pieces of GstOnlineActivity share: the signed-in portal session
    /// (the cookies the web app keeps in Session["cContainer"] after its GST login page), the
    /// period being read, the errors met and the log. The portal's address is the setting
    /// GstPortalUrl (appSettings); every request goes there in place of the portal's own host.
    /// </summary>
    public partial class GstOnlineActivity
    {
        private const string PortalHost = "https://return.gst.gov.in";

        public string LogFileFolder = AppDomain.CurrentDomain.BaseDirectory;
        public string LogFilePath = "";
        public string RootPath = "";
        public bool isDebug = false;
        public DataTable TblError = NewErrorTable();

        private string _CodeNo = "";
        private int _Period2W;
        private int _AssYear2W;
        private string _PeriodYear = "";
        private string cSchedule = "";
        private string strResponse = "";
        private string ReqType = "GET";
        private string Accept = "application/json, text/plain, */*";
        private CookieContainer CcCookies = new CookieContainer();
        private JsonSerializerSettings _jss = new JsonSerializerSettings();
        private dataConnSQL dcn;
        private StringBuilder sbJson2Process = new StringBuilder();
        private string _JsonB2b = "";
        private string _JsonB2bA = "";
        private string _JsonCdn = "";
        private string _JsonCdnA = "";

        private static DataTable NewErrorTable()
        {
            DataTable dt = new DataTable("TblError");
            dt.Columns.Add("Schedule");
            dt.Columns.Add("Error");
            dt.Columns.Add("Period");
            return dt;
        }

        /// <summary>
        /// Sets the period the later calls read (portal period MMYYYY: January to March fall in
        /// the next calendar year), the year's database and the portal session, and opens the
        /// returns dashboard as a person would before a schedule.
        /// </summary>
        private void Process2ReachSchedule(string sCodeNo, string Period, string AssYear, string Formno, string GSTIN)
        {
            _CodeNo = sCodeNo;
            _AssYear2W = Convert.ToInt32(AssYear.Substring(0, 4));
            _Period2W = Convert.ToInt16(Period);
            _PeriodYear = _Period2W.ToString("00") + (_Period2W < 4 ? _AssYear2W + 1 : _AssYear2W).ToString();
            dcn = new dataConnSQL(sSoftwares.SOFT_GST, _AssYear2W);
            if (HttpContext.Current != null && HttpContext.Current.Session != null && HttpContext.Current.Session["cContainer"] != null)
                CcCookies = (CookieContainer)HttpContext.Current.Session["cContainer"];
            strResponse = GetWebResponse(Last_Url(PortalHost + "/returns/auth/dashboard"), ReqType, Accept, PortalHost + "/returns/auth/dashboard", CcCookies);
        }

        /// <summary>
        /// The payment-of-tax table of form 3B for the period, as the portal answers it.
        /// </summary>
        public string GetGSTR3BDataPaymentOfTax(string Period, int Year)
        {
            Process2ReachSchedule(_CodeNo, Period, Year.ToString(), "3B", "");
            return GetWebResponse(Last_Url(PortalHost + "/returns/auth/api/gstr3b/taxpayble?rtn_prd=" + _PeriodYear), ReqType, Accept, PortalHost + "/returns/auth/gstr3b", CcCookies);
        }

        /// <summary>
        /// Logs the text (a URL about to be called, or a step) and hands it back.
        /// </summary>
        private string Last_Url(string sUrl)
        {
            try
            {
                if (!string.IsNullOrEmpty(LogFilePath))
                    File.AppendAllText(LogFilePath, "\r\n" + DateTime.Now.ToString("HH:mm:ss") + " [" + _CodeNo + "] " + cSchedule + " : " + sUrl);
            }
            catch { }
            return sUrl;
        }

        private void setError(string Schedule, string Error, string Period)
        {
            TblError.Rows.Add(Schedule, Error, Period);
            Last_Url("Error " + Schedule + " : " + Error);
        }

        private string GetWebResponse(string sUrl, string sReqType, string sAccept, string sReferer, CookieContainer cookies)
        {
            return GetWebResponse(sUrl, sReqType, sAccept, sReferer, cookies, null, null, null);
        }

        /// <summary>
        /// The page's text; for an error status the text the portal sent with it (its JSON error),
        /// or "" when nothing came back.
        /// </summary>
        private string GetWebResponse(string sUrl, string sReqType, string sAccept, string sReferer, CookieContainer cookies, string sPostData, string sContentType, NameValueCollection headers)
        {
            try
            {
                using (HttpWebResponse wResp = GetResponse(sUrl, sReqType, sAccept, sReferer, cookies, sPostData, sContentType, headers))
                using (StreamReader sr = new StreamReader(wResp.GetResponseStream()))
                    return sr.ReadToEnd();
            }
            catch (WebException ex)
            {
                if (ex.Response == null)
                    return "";
                using (StreamReader sr = new StreamReader(ex.Response.GetResponseStream()))
                    return sr.ReadToEnd();
            }
        }

        private HttpWebResponse GetResponse(string sUrl, string sReqType, string sAccept, string sReferer, CookieContainer cookies)
        {
            return GetResponse(sUrl, sReqType, sAccept, sReferer, cookies, null, null, null);
        }

        private HttpWebResponse GetResponse(string sUrl, string sReqType, string sAccept, string sReferer, CookieContainer cookies, string sPostData, string sContentType, NameValueCollection headers)
        {
            HttpWebRequest wReq = (HttpWebRequest)WebRequest.Create(sUrl.Replace(PortalHost, PortalBase()));
            wReq.Method = string.IsNullOrEmpty(sReqType) ? "GET" : sReqType;
            wReq.Accept = sAccept;
            wReq.Referer = sReferer;
            wReq.CookieContainer = cookies;
            wReq.UserAgent = "Mozilla/5.0";
            if (headers != null)
                wReq.Headers.Add(headers);
            if (!string.IsNullOrEmpty(sPostData))
            {
                byte[] bData = Encoding.UTF8.GetBytes(sPostData);
                wReq.ContentType = sContentType ?? "application/json;charset=UTF-8";
                wReq.ContentLength = bData.Length;
                using (Stream sReq = wReq.GetRequestStream())
                    sReq.Write(bData, 0, bData.Length);
            }
            return (HttpWebResponse)wReq.GetResponse();
        }

        private static string PortalBase()
        {
            string sPortal = ConfigurationManager.AppSettings["GstPortalUrl"];
            return string.IsNullOrEmpty(sPortal) ? PortalHost : sPortal.TrimEnd('/');
        }
    }
}
