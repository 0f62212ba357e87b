using System.IO;
using System.Net;

namespace GSTREFiling
{
    /// <summary>
    /// The plain page reads of the web app's GST login screen (BrineVik_GstLogin): the portal's
    /// home, login page and language list, read in turn with one cookie container so that the
    /// captcha and the sign-in that follow belong to the same portal session. The caller passes
    /// the full address (its host a setting of the web app).
    /// </summary>
    public partial class GstOnlineActivity
    {
        /// <summary>The portal's reply to the last GetResponse call.</summary>
        public HttpWebResponse LastWebResponse;

        /// <summary>
        /// Reads a page with the given method, keep-alive, referer, cookies, accepted types and
        /// browser name; returns its text (on an error status, the text sent with it).
        /// </summary>
        public string GetResponse(string sUrl, string sReqType, bool bKeepAlive, string sReferer, CookieContainer cookies, string sAccept, string sUserAgent)
        {
            HttpWebRequest wReq = (HttpWebRequest)WebRequest.Create(sUrl);
            wReq.Method = string.IsNullOrEmpty(sReqType) ? "GET" : sReqType;
            wReq.KeepAlive = bKeepAlive;
            wReq.Referer = sReferer;
            wReq.CookieContainer = cookies;
            wReq.Accept = sAccept;
            wReq.UserAgent = sUserAgent;
            try
            {
                LastWebResponse = (HttpWebResponse)wReq.GetResponse();
            }
            catch (WebException ex)
            {
                if (ex.Response == null)
                    throw;
                LastWebResponse = (HttpWebResponse)ex.Response;
            }
            using (StreamReader sr = new StreamReader(LastWebResponse.GetResponseStream()))
                return sr.ReadToEnd();
        }
    }
}
