using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using Newtonsoft.Json;

namespace GSTREFiling
{
    /// <summary>
    /// The portal sign-in the web app does for the user ("without OTP": with the company's stored
    /// portal user and password and the captcha the user reads): the captcha from the portal's
    /// services host, the sign-in, the taxpayer search's captcha and the sign-out. The portal
    /// session's cookies live in Session["cContainer"], where the other pieces read them. The
    /// hosts are the settings GstWebUrl (the portal's home) and GstServicesUrl (its services host).
    /// </summary>
    public partial class GstOnlineActivity
    {
        private const string ServicesHost = "https://services.gst.gov.in";
        private const string WebHost = "https://www.gst.gov.in";
        private const string SiteNotResponding = "The site is not responding properly, please try later.";
        private const string Browser = "Mozilla/5.0 (Windows NT 6.1; Win64; x64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/61.0.3163.100 Safari/537.36";

        private static string Setting(string sKey, string sDefault)
        {
            string sValue = System.Configuration.ConfigurationManager.AppSettings[sKey];
            return string.IsNullOrEmpty(sValue) ? sDefault : sValue.TrimEnd('/');
        }

        /// <summary>The portal session of the web app's user (a new one outside a web request).</summary>
        private static CookieContainer SessionCookies()
        {
            HttpContext ctx = HttpContext.Current;
            if (ctx != null && ctx.Session != null && ctx.Session["cContainer"] != null)
                return (CookieContainer)ctx.Session["cContainer"];
            return new CookieContainer();
        }

        private static void KeepSession(string sKey, object value)
        {
            HttpContext ctx = HttpContext.Current;
            if (ctx != null && ctx.Session != null)
                ctx.Session[sKey] = value;
        }

        /// <summary>
        /// Opens the page the captcha belongs to (as a person would), then reads a new captcha
        /// image in the same session.
        /// </summary>
        private byte[] ReadCaptcha(CookieContainer cookies, string sPage)
        {
            GetResponse(sPage, "GET", true, null, cookies, "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8", Browser);
            HttpWebRequest wReq = (HttpWebRequest)WebRequest.Create(Setting("GstServicesUrl", ServicesHost) + "/services/captcha?rnd=" + new Random().NextDouble());
            wReq.Method = "GET";
            wReq.Accept = "image/webp,image/apng,image/*,*/*;q=0.8";
            wReq.Referer = sPage;
            wReq.UserAgent = Browser;
            wReq.KeepAlive = true;
            wReq.CookieContainer = cookies;
            using (HttpWebResponse wResp = (HttpWebResponse)wReq.GetResponse())
            using (Stream sImg = wResp.GetResponseStream())
            using (MemoryStream ms = new MemoryStream())
            {
                sImg.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Starts a portal session (home page, login page) and leaves its captcha image in
        /// Session["GST_CaptchaImg"] for the captcha page to show.
        /// </summary>
        public void LoginGst()
        {
            CookieContainer cookies = new CookieContainer();
            GetResponse(Setting("GstWebUrl", WebHost), "GET", true, null, cookies, "text/html,application/xhtml+xml,application/xml;q=0.9,image/webp,image/apng,*/*", Browser);
            byte[] img = ReadCaptcha(cookies, Setting("GstServicesUrl", ServicesHost) + "/services/login");
            KeepSession("cContainer", cookies);
            KeepSession("GST_CaptchaImg", new MemoryStream(img));
        }

        /// <summary>
        /// A new portal session's captcha as base64 text (the caller shows it as an image), or the
        /// "site is not responding" message.
        /// </summary>
        public string GetCaptchaImgWOTP()
        {
            try
            {
                CookieContainer cookies = new CookieContainer();
                string img = Convert.ToBase64String(ReadCaptcha(cookies, Setting("GstServicesUrl", ServicesHost) + "/services/login"));
                KeepSession("cContainer", cookies);
                return img;
            }
            catch (Exception)
            {
                return SiteNotResponding;
            }
        }

        /// <summary>
        /// The captcha of the portal's taxpayer search (services/searchtp) as base64 text, in a
        /// new portal session, or the "site is not responding" message.
        /// </summary>
        public string GetGSTINByPanCaptcha()
        {
            try
            {
                CookieContainer cookies = new CookieContainer();
                string img = Convert.ToBase64String(ReadCaptcha(cookies, Setting("GstServicesUrl", ServicesHost) + "/services/searchtp"));
                KeepSession("cContainer", cookies);
                return img;
            }
            catch (Exception)
            {
                return SiteNotResponding;
            }
        }

        /// <summary>
        /// Signs in with the portal user and password the web app keeps in the session
        /// (Session["userid_gstWOTP"], Session["password_gstWOTP"]) and the captcha typed.
        /// </summary>
        public bool WithCaptchaLoginGstProcess(string captcha)
        {
            HttpContext ctx = HttpContext.Current;
            string uid = ctx == null || ctx.Session == null ? "" : Convert.ToString(ctx.Session["userid_gstWOTP"]);
            string pwd = ctx == null || ctx.Session == null ? "" : Convert.ToString(ctx.Session["password_gstWOTP"]);
            string codeno = ctx == null || ctx.Session == null ? "" : Convert.ToString(ctx.Session["GstCodeNo"]);
            return LoginGstWithCaptchaIdPassWOTP(uid, pwd, captcha, codeno, false);
        }

        /// <summary>
        /// Signs in to the portal in the session whose captcha was read last (services/authenticate,
        /// the user, password and captcha as JSON; the OTP too when one is given). True when the
        /// portal's answer carries no error (the callers' own test of a portal answer).
        /// isGstinCheck is taken as the callers pass it; the sign-in itself does not use it.
        /// </summary>
        public bool LoginGstWithCaptchaIdPassWOTP(string uid, string pwd, string captcha, string codeno, bool isGstinCheck, string otp = "")
        {
            _CodeNo = codeno;
            CookieContainer cookies = SessionCookies();
            Dictionary<string, string> login = new Dictionary<string, string>();
            login["username"] = uid;
            login["password"] = pwd;
            login["captcha"] = captcha;
            login["type"] = "username";
            if (!string.IsNullOrEmpty(otp))
                login["otp"] = otp;
            string sServices = Setting("GstServicesUrl", ServicesHost);
            string answer = GetWebResponse(Last_Url(sServices + "/services/authenticate"), "POST", "application/json, text/plain, */*", sServices + "/services/login", cookies,
                JsonConvert.SerializeObject(login), "application/json;charset=UTF-8", null);
            bool isLogin = answer != "" && !answer.Contains("error");
            if (isLogin)
                KeepSession("cContainer", cookies);
            return isLogin;
        }

        /// <summary>Signs out of the portal session and forgets it.</summary>
        public void LogOutGst()
        {
            string sServices = Setting("GstServicesUrl", ServicesHost);
            GetWebResponse(Last_Url(sServices + "/services/logout"), "GET", "text/html,application/xhtml+xml,*/*", null, SessionCookies());
            HttpContext ctx = HttpContext.Current;
            if (ctx != null && ctx.Session != null)
                ctx.Session.Remove("cContainer");
        }
    }
}
