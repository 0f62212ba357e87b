/*
 * Fetches GSTR2 data through GSTREFiling.GST1Apis on button click, using the text box value plus a
 * fixed period and identifiers, then shows the result.
 */
using System;
public partial class BrineVik_GSTApi_checkBulkData : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        string glid="";
        if(TextBox1.Text!="")
            glid = TextBox1.Text;
        string year = "2017";
        string month = "07";
        string gstin = "33GSPTN0661G1ZC";
        string asp_id = "Professional.TN.1";
        string Url = "http://" + Request.ServerVariables["HTTP_HOST"] + Request.ServerVariables["URL"];
        Url = Url.ToLower().Replace("brinevik/gstapi/checkbulkdata.aspx", "");

        GSTREFiling.GST1Apis gst = new GSTREFiling.GST1Apis(new GSTREFiling.GSTParameters("new1", year, month, gstin, asp_id, glid), Url);
        GSTREFiling.GSTAPIResult result = gst.GetGSTR2Data();
        // HtmlEncode keeps markup in the response from rendering.
        Label1.Text = Server.HtmlEncode(result.Status + "~" + result.Response);
    }
}
