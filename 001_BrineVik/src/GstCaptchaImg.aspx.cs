/*
 * Shows a portal captcha and submits the typed answer. On first load it calls LoginGst, reads the
 * image stream from Session["GST_CaptchaImg"], shows it as a GIF data URI and removes the entry.
 * The Continue button passes the text to WithCaptchaLoginGstProcess and registers
 * closeLoginGstwithoutOTP with the result.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.IO;

public partial class BrineVik_OnlineActivity_GstCaptchaImg : System.Web.UI.Page
{
    private NameValueCollection nvc;
    /// <summary>
    /// Created anew for each request, so the postback uses a different instance than the first
    /// load.
    /// </summary>
    GSTREFiling.GstOnlineActivity objgstOA = new GSTREFiling.GstOnlineActivity();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            objgstOA.LoginGst();
            //Getting MemoryStream Object from Session
            MemoryStream objmemstrim = new MemoryStream();
            // If the session entry is missing, ToArray throws, and Page_Error shows the message.
            objmemstrim = (MemoryStream)Session["GST_CaptchaImg"];

            byte[] byteArr = objmemstrim.ToArray();

            string b64String = Convert.ToBase64String(byteArr);

            img_gstcaptcha.ImageUrl = "data:image/gif;base64," + b64String;
            Session.Remove("GST_CaptchaImg");
        }
    }

    /// <summary>
    /// Event that is used to submit Captcha,UserName and Password to enable the process 
    ///       to skip OTP Process.
    /// </summary>
    protected void btn_continue_Click(object sender, EventArgs e)
    {
        if(objgstOA.WithCaptchaLoginGstProcess(txt_gstcaptcha.Text))
            this.Page.ClientScript.RegisterStartupScript(typeof(Page), "closeform", "closeLoginGstwithoutOTP(true);", true);
        else
            this.Page.ClientScript.RegisterStartupScript(typeof(Page), "closeform", "closeLoginGstwithoutOTP(false);", true);
    }

    protected void Page_Error(object sender, EventArgs e)
    {

        Exception objErr = Server.GetLastError();
        String err = objErr.Message.ToString();
        // Clearing the error stops the usual error page, so only the HTML-encoded message is
        // written.
        Server.ClearError();
        Response.Write("<center><br/><br/><strong>" + HttpUtility.HtmlEncode(err) + "</strong></center>");

    }
}
