/*
 * Writes the posted "data" form field, or an empty string when it is absent, to a new temporary
 * file and stores that file's path in session under GSTR1SUMMERYSIGN. It also copies the
 * upper-cased file_type query value into a hidden field.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
public partial class BrineVik_GSTApi_FileGSTR : System.Web.UI.Page
{
    
    protected void Page_Load(object sender, EventArgs e)
    {
        string sData = "";
        
        if(!string.IsNullOrEmpty(Request.Form["data"]))
            sData = Request.Form["data"];
        hdnFType.Value = Request.QueryString["file_type"].ToUpper();
        string fileName = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(fileName, sData);
        Session["GSTR1SUMMERYSIGN"] = fileName;        
    }
}
