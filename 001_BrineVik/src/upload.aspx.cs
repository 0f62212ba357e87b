/*
 * Saves the first uploaded file as Bill.zip in a folder named from the session's GstCodeNo and the
 * last part of the client IP address, then writes the file count.
 */
using System;
using System.Web;
using System.IO;
using System.Collections.Specialized;
using EvraNia;

public partial class BrineVik_upload : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

        NameValueCollection coll =
          new NameValueCollection(Request.QueryString);

        // UPLOADING FILE
        if (Request.Files.Count > 0)
        {
            String UserIP = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString(); ;
            string[] ipParts = UserIP.Split('.', ':');
            string userid = ipParts[ipParts.Length - 1].ToString();
            String dirPath = Server.MapPath(@"~/BrineVik/Format/brinevik_" + System.Web.HttpContext.Current.Session["GstCodeNo"].ToString() + "_" + userid);

            // Only the first file is saved, overwriting any earlier Bill.zip; the folder must
            // already exist.
            Request.Files[0].SaveAs(Path.Combine(dirPath, "Bill.zip"));
            Response.Write(Request.Files.Count + " File(s) found");
        }
        else
            Response.Write("No file(s) found");
    }
}
