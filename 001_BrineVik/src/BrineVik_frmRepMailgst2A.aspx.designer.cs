public partial class BrineVik_frmRepMailgst2A
{
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    protected global::System.Web.UI.WebControls.Label LblHeading;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.RadioButton AllRecordsRadio;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl spntotal;
    protected global::System.Web.UI.WebControls.RadioButton SelectedRecordsRadio;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl spntotsel;
    protected global::System.Web.UI.WebControls.RadioButton UnselectedRecordsRadio;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl spntotunsel;
    protected global::System.Web.UI.WebControls.LinkButton lnklastmail;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label Label5;
    protected global::System.Web.UI.WebControls.Button BtnStop;
    protected global::System.Web.UI.WebControls.HiddenField hdnFunc_id;
    protected global::System.Web.UI.WebControls.HiddenField hdnAssYear;
    protected global::System.Web.UI.WebControls.HiddenField hdnalpha;
    protected global::System.Web.UI.WebControls.HiddenField hdnformtype;
    protected global::System.Web.UI.WebControls.HiddenField Hiddenturnoverflag;
    protected global::System.Web.UI.WebControls.HiddenField hdnperiodid;
    protected global::System.Web.UI.WebControls.HiddenField hdnsort1;
    protected global::System.Web.UI.WebControls.HiddenField hdnselectRP;
    protected global::System.Web.UI.WebControls.HiddenField hdnGRPNo;
    protected global::System.Web.UI.WebControls.HiddenField Hdnmainscren;
    protected global::System.Web.UI.WebControls.HiddenField Hdnmailhtm;
    protected global::System.Web.UI.WebControls.HiddenField Hdnselid;
    protected global::System.Web.UI.WebControls.HiddenField HdnRowNumber;
    protected global::System.Web.UI.WebControls.HiddenField HdnTemp;
    protected global::System.Web.UI.WebControls.HiddenField HdnAnnex;
    protected global::System.Web.UI.WebControls.HiddenField HdnF5;
    protected global::System.Web.UI.WebControls.HiddenField HdnStrRTF;
    protected global::System.Web.UI.WebControls.HiddenField hdnCheckAX;
    protected global::System.Web.UI.WebControls.HiddenField wpath;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
