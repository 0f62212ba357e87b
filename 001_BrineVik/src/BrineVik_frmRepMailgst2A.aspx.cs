/*
 * Turns off client caching, deletes any existing gstMailer_Log\WMail.txt under the page directory,
 * and hands that relative path to the browser in the wpath hidden field.
 */
using System;
using System.Web.UI;
using System.Web;
using System.IO;


public partial class BrineVik_frmRepMailgst2A : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.CacheControl = "no-cache";
        Response.AddHeader("Pragma", "no-cache");
        wpath.Value = WFilePath();
    }
    private string WFilePath()
    {
        string FileNme = "gstMailer_Log\\WMail.txt";
        string currentPath = System.Web.HttpContext.Current.Server.MapPath(FileNme);
        if (File.Exists(currentPath))
            File.Delete(currentPath);
        return "gstMailer_Log\\WMail.txt";
    }
}
