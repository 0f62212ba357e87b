using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

/// <summary>
/// One request of the online-activity service page to the GST portal: GET, or with Type "POST"
/// the text Data, in the web app's portal session (Session["cContainer"], the cookies the GST
/// login and GSTREFiling.GstOnlineActivity share). The portal's services and registration hosts
/// in Url and Referer are sent to the settings GstServicesUrl and GstRegUrl.
/// </summary>
public class WebResponseHandler
{
    public string Url;
    public string Type;
    public string Referer;
    public string Accept;
    public string ContentType;
    public string Data;

    /// <summary>The page's text; for an error status the text sent with it, "" when none came.</summary>
    public string GetWebResponse()
    {
        try
        {
            using (WebResponse wResp = GetResponse())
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

    public WebResponse GetResponse()
    {
        HttpWebRequest wReq = (HttpWebRequest)WebRequest.Create(ToSetting(Url));
        wReq.Method = string.IsNullOrEmpty(Type) ? "GET" : Type;
        wReq.Accept = Accept;
        wReq.Referer = ToSetting(Referer);
        wReq.UserAgent = "Mozilla/5.0";
        wReq.CookieContainer = PortalSession();
        if (wReq.Method == "POST")
        {
            byte[] bData = Encoding.UTF8.GetBytes(Data ?? "");
            wReq.ContentType = ContentType;
            wReq.ContentLength = bData.Length;
            using (Stream sReq = wReq.GetRequestStream())
                sReq.Write(bData, 0, bData.Length);
        }
        return wReq.GetResponse();
    }

    private static string ToSetting(string sUrl)
    {
        if (sUrl == null)
            return null;
        sUrl = Host(sUrl, "https://services.gst.gov.in", "GstServicesUrl");
        return Host(sUrl, "https://reg.gst.gov.in", "GstRegUrl");
    }

    private static string Host(string sUrl, string sHost, string sKey)
    {
        string sSetting = ConfigurationManager.AppSettings[sKey];
        return string.IsNullOrEmpty(sSetting) || !sUrl.StartsWith(sHost) ? sUrl : sSetting.TrimEnd('/') + sUrl.Substring(sHost.Length);
    }

    private static CookieContainer PortalSession()
    {
        HttpContext ctx = HttpContext.Current;
        if (ctx == null || ctx.Session == null)
            return new CookieContainer();
        CookieContainer cookies = ctx.Session["cContainer"] as CookieContainer;
        if (cookies == null)
            ctx.Session["cContainer"] = cookies = new CookieContainer();
        return cookies;
    }
}
