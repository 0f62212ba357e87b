/*
 * Shows a login page for the GST portal and proxies its captcha image through this page, keeping
 * the portal cookies in session. On a first, non-postback load it opens the portal pages to set up
 * cookies and points imgCaptcha at GstLogin.aspx?Img=<random>. When the browser then requests that
 * URL, the Img branch fetches the captcha with the saved cookies and Referer and returns the image
 * bytes. The Img branch depends on Session["cContainer"] and Session["LastUrl"], so a first load
 * must come before it.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using NativeExcel;
using System.IO;
using System.Net;
using GSTREFiling;
using System.Web.SessionState;



public class BrineVik_GstLogin : System.Web.UI.Page, IRequiresSessionState
{
    protected System.Web.UI.WebControls.Image imgCaptcha;
    protected System.Web.UI.WebControls.TextBox txtCaptcha;
    protected System.Web.UI.HtmlControls.HtmlGenericControl divmain;
    protected System.Web.UI.WebControls.Label Lblerr;
    protected System.Web.UI.HtmlControls.HtmlInputButton btncancel;
    protected System.Web.UI.HtmlControls.HtmlGenericControl diverr;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    private GstOnlineActivity objEfile;
    private CookieContainer cContainer;
    string strResponse;
    /// <summary>
    /// No code in this class reads or writes this field.
    /// </summary>
    private static System.Net.Security.RemoteCertificateValidationCallback mw;

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);
        if (Request.QueryString["Img"] != null)
        {
            CookieContainer cContainer = new CookieContainer();
            System.Net.ServicePointManager.Expect100Continue = false;
            string id = Request.QueryString["Img"];
            // The container from the earlier page load is reused, so the captcha belongs to the
            // same portal session.
            cContainer = (CookieContainer)Session["cContainer"];
            string strReferer = Session["LastUrl"].ToString();
            // The id from the query string is passed as the rnd parameter of the portal captcha
            // request.
            System.Net.HttpWebRequest searchWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["GstServicesUrl"] + "/services/captcha?rnd=" + id);
            searchWebRequest.Method = "GET";
            searchWebRequest.Accept = "*/*";
            searchWebRequest.Referer = strReferer;
            searchWebRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.1; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729)";
            searchWebRequest.KeepAlive = true;
            searchWebRequest.CookieContainer = cContainer;
            System.Net.HttpWebResponse searchWebResponse = (System.Net.HttpWebResponse)searchWebRequest.GetResponse();
            System.IO.Stream stream = searchWebResponse.GetResponseStream();
            MemoryStream b = new MemoryStream();
            int intByte = 0;
            try
            {
                // Copies the response one byte at a time into memory; the finally block closes the
                // stream and response even if reading fails.
                while ((intByte = stream.ReadByte()) != -1)
                {
                    b.WriteByte((byte)intByte);
                }
            }
            finally
            {
                stream.Close();
                searchWebResponse.Close();
            }
            b.Position = 0;
            byte[] data = b.ToArray();
            b.Close();
            // The container is stored back because the captcha response may have added cookies
            // that the login later needs.
            Session["cContainer"] = cContainer;
            Response.Clear();
            // The bytes are always labelled image/jpeg, whatever format the portal returned.
            Response.ContentType = "image/jpeg";
            Response.AddHeader("content-disposition", "inline;filename=Captcha.jpg");
            Response.Flush();
            Response.BinaryWrite(data);
            Response.End();
        }
        else
        {

            if (!IsPostBack)
            {
                objEfile = new GstOnlineActivity();
                cContainer = new CookieContainer();
                try
                {

                    // The three requests share one CookieContainer and run in order: the main
                    // site, the login page, then languages.json with the login page as Referer.
                    string utftConvt = objEfile.GetResponse(System.Configuration.ConfigurationManager.AppSettings["GstWebUrl"], "GET", true, null, cContainer, "text/html,application/xhtml+xml,application/xml;q=0.9,image/webp,image/apng,*/*", "Mozilla/5.0 (Windows NT 6.1; Win64; x64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/61.0.3163.100 Safari/537.36");
                    strResponse = objEfile.GetResponse(System.Configuration.ConfigurationManager.AppSettings["GstServicesUrl"] + "/services/login", "GET", true, null, cContainer, "text/html, application/xhtml+xml, */*", "Mozilla/5.0 (Windows NT 6.1; WOW64; Trident/7.0; rv:11.0) like Gecko");
                    string isresponse = objEfile.GetResponse(System.Configuration.ConfigurationManager.AppSettings["GstServicesUrl"] + "/lang/languages.json", "GET", true, System.Configuration.ConfigurationManager.AppSettings["GstServicesUrl"] + "/services/login", cContainer, "application/json, text/plain, */*", "Mozilla/5.0 (Windows NT 6.1; WOW64; Trident/7.0; rv:11.0) like Gecko");
                    Random random = new Random();
                    // A new random value per load gives each image URL a different query string.
                    double scriptKey = random.NextDouble();
                    string sKey = scriptKey.ToString();
                    imgCaptcha.ImageUrl = "GstLogin.aspx?Img=" + sKey;
                    Session["cContainer"] = cContainer;
                    Session["LastUrl"] = System.Configuration.ConfigurationManager.AppSettings["GstServicesUrl"] + "/services/login";
                    Session["cLastHtml"] = strResponse;
                    // The login page HTML and the last web response are kept in session along with
                    // the cookies and Referer.
                    Session["cLastWebResponse"] = objEfile.LastWebResponse;
                }
                catch (Exception ex)
                {
                    // Any failure while contacting the portal hides the main panel and shows the
                    // message in the error panel.
                    Lblerr.Text = Lblerr.Text + "</br>" + ex.Message;
                    diverr.Visible = true;
                    divmain.Visible = false;
                }

            }
        }

    }
}
