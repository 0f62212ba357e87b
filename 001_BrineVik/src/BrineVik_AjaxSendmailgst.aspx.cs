/*
 * Defines a partial ASP.NET page that needs read-write session state and holds one private
 * collection of name/value pairs.
 */
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Net.Mail;

public partial class BrineVik_AjaxSendmailgst : System.Web.UI.Page, IRequiresSessionState
{

    /// <summary>
    /// A NameValueCollection key can hold several string values.
    /// </summary>
    private NameValueCollection formData;
}
