// The page's server controls its code uses (the part of the page class Visual Studio keeps in
// the .designer.cs file beside the code; the markup in site/ declares the same controls).
public partial class BrineVik_frmRepMailgst
{
    protected global::System.Web.UI.WebControls.HiddenField hdnfiledgstr1;
    protected global::System.Web.UI.WebControls.HiddenField hdnfiled3B;
    protected global::System.Web.UI.WebControls.HiddenField Hiddenturnoverflag;
    protected global::System.Web.UI.WebControls.HiddenField hdnFunc_id;
    protected global::System.Web.UI.WebControls.HiddenField hdnAssYear;
    protected global::System.Web.UI.WebControls.HiddenField hdnalpha;
    protected global::System.Web.UI.WebControls.HiddenField hdnformtype;
    protected global::System.Web.UI.WebControls.HiddenField hdnperiodid;
    protected global::System.Web.UI.WebControls.HiddenField hdnsort1;
    protected global::System.Web.UI.WebControls.HiddenField hdnselectRP;
    protected global::System.Web.UI.WebControls.HiddenField hdnGRPNo;
    protected global::System.Web.UI.WebControls.HiddenField Hdnmailhtm;
    protected global::System.Web.UI.WebControls.HiddenField Hdnmainscren;
    protected global::System.Web.UI.WebControls.Label LblHeading;
    protected global::System.Web.UI.WebControls.DropDownList ddltemplete;
    protected global::System.Web.UI.WebControls.DropDownList ddlmsg;
    protected global::System.Web.UI.WebControls.TextBox txtsubject;
    protected global::System.Web.UI.WebControls.TextBox txtmsg;
}
