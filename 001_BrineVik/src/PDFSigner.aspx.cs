/*
 * Builds markup for a Java applet that signs PDFs and puts it into dvApplet. The applet's config
 * file URL is made from a base URL, the session's GstCodeNo and the last segment of the client
 * address, and the jar URL gets the current tick count in hex, so it differs on each render.
 * Nothing is built without a session code number.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;

public partial class BrineVik_GSTR1_Signer_PDFSigner : System.Web.UI.Page
{
    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)this.Context.Profile;
        }
    }

    protected HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// Returns the text after the last dot of the client address, or after the last colon when
    /// there is no dot, or the whole address otherwise; an address holding both dots and colons
    /// takes the dot branch.
    /// </summary>
    private string get_REMOTE_ADDR()
    {
        string iPAddress = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();
        string getIP = "";
        string[] sIP = null;
        
        if (iPAddress.Contains("."))
        {
            sIP = iPAddress.Split(new char[] { '.' });
            getIP = sIP[sIP.Length-1].ToString();
        }
        else if (iPAddress.Contains(":"))
        {
            sIP = iPAddress.Split(new char[] { ':' });
            getIP = sIP[sIP.Length - 1].ToString();
        }
        else
        {
            getIP = iPAddress;
        }

        return getIP;
    }

    protected void Page_Load(object sender, EventArgs e)
    {

        Response.Cache.SetCacheability(HttpCacheability.Server);

        var now = DateTime.Now;
        long ticks = now.Ticks;
        string hexl = ticks.ToString("x");

        StringBuilder sb = new StringBuilder();
        // Replacing the local path with '/' reduces the page URL to the site root, keeping scheme,
        // host and port.
        string base_loc = Request.Url.AbsoluteUri.Replace(Request.Url.LocalPath, "/");

        string xe = "";
        string wloc_path = System.IO.Path.Combine(Server.MapPath("~/BrineVik/GSTR1"), "wloc.txt");
        // When wloc.txt exists its whole text replaces the computed base, so it must end with '/'
        // to join with the path built below.
        if (System.IO.File.Exists(wloc_path))
            base_loc = System.IO.File.ReadAllText(wloc_path);

        // Without a GstCodeNo session value the page stops here and dvApplet keeps its declared
        // content.
        if (HttpContext.Current.Session["GstCodeNo"] == null)
            return;

        // Example: code number 12 and an address ending in segment 7 give base +
        // 'BrineVik/Format/brinevik_12_7/zipFiles.xml'.
        string t = base_loc + xe + "BrineVik/Format/brinevik_" + HttpContext.Current.Session["GstCodeNo"].ToString() + "_" + get_REMOTE_ADDR() + "/zipFiles.xml";
        sb.Append("<object width=\"500\" height=\"400\" mayscript=\"true\" classid=\"clsid:8AD9C840-044E-11D1-B3E9-00805F499D93\">" + Environment.NewLine);
        sb.AppendFormat("<param name=\"{0}\" value=\"{1}\" />{2}", "code", "pdfsigner.PDFSigner", Environment.NewLine);
        // The hex tick value as a query makes the jar URL new on each render, so a copy cached
        // under an earlier URL isn't reused.
        sb.AppendFormat("<param name=\"{0}\" value=\"{1}\" />{2}", "archive", "../../../Master/JPdfSigner.jar?"+ hexl, Environment.NewLine);
        sb.AppendFormat("<param name=\"{0}\" value=\"{1}\" />{2}", "mayscript", "true", Environment.NewLine);
        sb.AppendFormat("<param name=\"{0}\" value=\"{1}\" />{2}", "type", "application/x-java-applet", Environment.NewLine);
        sb.AppendFormat("<param name=\"{0}\" value=\"{1}\" />{2}", "scriptable", "true", Environment.NewLine);
        sb.AppendFormat("<param name=\"{0}\" value=\"{1}\" />{2}", "configFileUrl", t, Environment.NewLine);
        sb.AppendFormat("<param name=\"{0}\" value=\"{1}\" />{2}", "cache_option", "no", Environment.NewLine);
        sb.AppendFormat("<param name=\"{0}\" value=\"{1}\" />{2}", "separate_jvm", "true", Environment.NewLine);
        sb.AppendFormat("<param name=\"{0}\" value=\"{1}\" />{2}", "callBackFunction", "callBack", Environment.NewLine);
        sb.AppendFormat("<param name=\"{0}\" value=\"{1}\" />{2}", "soft", "bill", Environment.NewLine);
        // The embed inside the object repeats the same jar, class, config URL and callback as
        // attributes.
        sb.AppendFormat("<embed type=\"{0}\" archive=\"{1}\" code=\"{2}\" soft=\"{3}\" {4}", "application/x-java-applet", "../../../Master/JPdfSigner.jar?"+ hexl, "pdfsigner.PDFSigner", "bill", Environment.NewLine);
        sb.AppendFormat("width=\"500\" height=\"400\" scriptable=\"true\" configFileUrl=\"{0}\" callBackFunction=\"callBack\">{1}", t, Environment.NewLine);
        sb.Append("</embed></object>");

        dvApplet.InnerHtml = sb.ToString();

    }
}
