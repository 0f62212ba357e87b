/*
 * Lets a pop-up window upload one attachment into the site's BrineVik/Attfile folder and remember
 * its name in session. A later request with flag=1 returns that name as plain text.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Data.OleDb;
using System.Data.SqlClient;
using EvraNia.Function;

public partial class BrineVik_frmRepATT : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string s = "";

        if (Request.QueryString["flag"] != null) s = Request.QueryString["flag"].ToString().Trim();
        string strdata;
        if (s == "1")
        {
            // Returns the stored name, or empty text when nothing was uploaded, and ends the
            // request there.
            strdata = (Session["attfilepath"] == null ? "" : Session["attfilepath"].ToString());
            Response.Clear();
            Response.Write(strdata);
            Response.End();
        }

        // Choosing a file fires a postback through BtnExit's event reference, which submits the
        // form with the file; BtnExit's own click only closes the window.
        string hdevent = ClientScript.GetPostBackEventReference(BtnExit, "");
        FileUpload1.Attributes.Add("onchange", hdevent);
        BtnExit.Attributes.Add("OnClick", "javascript:window.close();return false;");
    }

    protected void BtnImport_Click(object sender, EventArgs e)
    {
        if (FileUpload1.FileName.Trim() != "")
        {
            string baseDirectory = HttpContext.Current.Server.MapPath("~/");
            string path = Path.Combine(baseDirectory, "BrineVik");
            path = Path.Combine(path, "Attfile");
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            string flnam = FileUpload1.FileName.Trim();
            // A name rejected by GstComFun.IsServerScript ends the handler without saving the file
            // or closing the window.
            if (GstComFun.IsServerScript(flnam)) return;
            path = Path.Combine(path, flnam);
            FileUpload1.SaveAs(path);
            // Session keeps the name as the browser posted it, not the path it was saved to on the
            // server.
            Session.Add("attfilepath", FileUpload1.PostedFile.FileName);
        }
        this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "sClose", "javascript: window.close();", true);
    }
}
