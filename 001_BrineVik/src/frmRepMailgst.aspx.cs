/*
 * Shows the "Mail to GST Client" page. It reads its options from the query string and copies them
 * into hidden fields for the page's client script. It also sets the heading from mailhtm. On first
 * load, it deletes lastMail.txt from the site root when no lastsend value is given, and fills the
 * template dropdown from a stored procedure. When the turnover flag is set, the PendingReturn
 * template body is rewritten in memory to say month or quarter.
 */
using System;
using System.IO;
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using GSTExtLib;
using EvraNia.Function;
using EvraNia;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using EvraNia.CommFunctions;



public partial class BrineVik_frmRepMailgst : System.Web.UI.Page
{
    /// <summary>
    /// Defaults to 1; a value of 2 or 3 picks the "Retrun Filed" or "Pending Return" heading.
    /// </summary>
    public int mailhtm = 0;
    public int mainscren = 0;
    /// <summary>
    /// Each value comes from the query string of the same name, except AssYear and grpno, and stays
    /// "" when absent.
    /// </summary>
    public string Func_id = "", AssYear = "", alpha = "", formtype = "", Trunoverflag = "", periodid = "", sort1="", selectRP = "",grpno="";
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.CacheControl = "no-cache";
        Response.AddHeader("Pragma", "no-cache");
        mainscren = 0;
        if (Request.QueryString["mainscren"] != null)
            int.TryParse(Request.QueryString["mainscren"].ToString(), out mainscren);
        mailhtm = 1;
        if (Request.QueryString["mailhtm"] != null)
            int.TryParse(Request.QueryString["mailhtm"].ToString(), out mailhtm);
        if (Request.QueryString["Func_id"] != null) Func_id = Request.QueryString["Func_id"].ToString();
        if (Request.QueryString["AssYear"] != null) AssYear = Request.QueryString["AssYear"].ToString();
        // When both AssYear and YearId are given, YearId wins because it is read second.
        if (Request.QueryString["YearId"] != null) AssYear = Request.QueryString["YearId"].ToString();
        if (Request.QueryString["alpha"] != null) alpha = Request.QueryString["alpha"].ToString();
        if (Request.QueryString["formtype"] != null) formtype = Request.QueryString["formtype"].ToString();
        if (Request.QueryString["Trunoverflag"] != null) Trunoverflag = Request.QueryString["Trunoverflag"].ToString();
        if (Request.QueryString["periodid"] != null) periodid = Request.QueryString["periodid"].ToString();
        if (Request.QueryString["sort1"] != null) sort1 = Request.QueryString["sort1"].ToString();
        if (Request.QueryString["selectRP"] != null) selectRP = Request.QueryString["selectRP"].ToString();
        if (Request.QueryString["GRPNo"] != null) grpno = Request.QueryString["GRPNo"].ToString();
        string filed3B = "";
        if (Request.QueryString["filed3B"] != null) filed3B = Request.QueryString["filed3B"].ToString();

        int Val_filed3B = 0;
        // Only "true", in any letter case, gives 1; a missing or other value gives 0. filedgstr1
        // is handled the same way below.
        if (filed3B.ToLower() == "true")
        {
            Val_filed3B = 1;
        }
        else
        {
            Val_filed3B = 0;
        }
        string filedgstr1 = "";
        if (Request.QueryString["filedgstr1"] != null) filedgstr1 = Request.QueryString["filedgstr1"].ToString();
        int Val_filedgstr1 = 0;
        if (filedgstr1.ToLower() == "true")
        {
            Val_filedgstr1 = 1;
        }
        else
        {
            Val_filedgstr1 = 0;
        }
        hdnfiledgstr1.Value = Val_filedgstr1.ToString();
        hdnfiled3B.Value = Val_filed3B.ToString();
        Hiddenturnoverflag.Value = Trunoverflag;
        hdnFunc_id.Value = Func_id;
        hdnAssYear.Value = AssYear;
        hdnalpha.Value = alpha;
        hdnformtype.Value = formtype;
        hdnperiodid.Value = periodid;
        hdnsort1.Value = sort1;
        hdnselectRP.Value = selectRP;
        hdnGRPNo.Value = grpno;
        Hdnmailhtm.Value = mailhtm.ToString();
        Hdnmainscren.Value = mainscren.ToString();
        // Together with the no-cache headers above, this makes the browser fetch the page again
        // instead of reusing a cached copy.
        Response.Expires = 0;
        LblHeading.Text = "Mail to GST Client";
        if (mailhtm == 2)
            LblHeading.Text = "Mail to GST Client (Retrun Filed)";
        if (mailhtm == 3)
            LblHeading.Text = "Mail to GST Client (Pending Return)";

        string _cmsdomain = CMSSettings.CmsDomain;
        // Clearing the marker file and loading templates run only on the first request, not on
        // postbacks.
        if (!IsPostBack)
        {
            chklastmail();
            FillTemplate();

            // Passes the client IDs of the template list, message box, subject box and ddlmsg,
            // then 0, to the client function ddlch when the template changes.
            ddltemplete.Attributes.Add("onChange", "ddlch(" + ddltemplete.ClientID + "," + txtmsg.ClientID + "," + txtsubject.ClientID + "," + this.ddlmsg.ClientID + ",0);");

            // onloadset runs only when no CMS domain is set. ScriptManager is used when the page
            // has one so the script is registered correctly with it; otherwise ClientScript is
            // used.
            if (_cmsdomain.Trim() == "")
            {
                if (System.Web.UI.ScriptManager.GetCurrent(this.Page) != null)
                {
                    System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "sDmss", "onloadset();", true);
                }
                else
                    Page.ClientScript.RegisterStartupScript(Page.GetType(), "sDmss", "onloadset();", true);
            }
        }


    }
    private void chklastmail()
    {
        string lastsend = "";
        if (Request.QueryString["lastsend"] != null) lastsend = Request.QueryString["lastsend"].ToString();
        if (lastsend.ToString().Trim() == "")
        {
            // The marker file lives in the application root, so it is shared across every user of
            // the site.
            string _currPath = System.Web.HttpContext.Current.Server.MapPath("~/");
            string filePath = System.IO.Path.Combine(_currPath, "lastMail.txt");
            if (System.IO.File.Exists(filePath))
                System.IO.File.Delete(filePath);
        }
    } 
    private void FillTemplate()
    {
        DataTable dt = GetTemplate(0);
        ddltemplete.DataSource = dt;
        ddltemplete.DataBind();
    }
    private DataTable GetTemplate(int flag)
    {
        Database Db = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand cmd = Db.GetStoredProcCommand("usp_Mst_getEmailTemplatedata");
        Db.AddInParameter(cmd, "@qrytype", System.Data.DbType.String, "selectnameid");
        Db.AddInParameter(cmd, "@softid", System.Data.DbType.Int16, 0);
        if (flag == 1)
            Db.AddInParameter(cmd, "@nType", System.Data.DbType.Int16, 4);
        Db.AddInParameter(cmd, "@gstflag", System.Data.DbType.Int16, 1);
        DataSet ds = new dataConnSQLGST().FillDataset(Db, 99, 0, cmd);
        // Only the first result table is used.
        return setGetTemplate(ds.Tables[0]);
    }
    /// <summary>
    /// dt refers to the same table as dt1, so the passed table itself is changed, not a copy.
    /// </summary>
    private DataTable setGetTemplate(DataTable dt1)
    {
        DataTable dt = dt1;
        int sTurnflag = 0;
        string Mtext = "#MONTH#";
        // A non-numeric Trunoverflag makes Convert.ToInt16 throw; 0 or a missing value leaves
        // every template unchanged.
        if (Request.QueryString["Trunoverflag"] != null) sTurnflag = Convert.ToInt16(Request.QueryString["Trunoverflag"].ToString());
        if (sTurnflag > 0)
        {
            // Flag 2 uses #QUARTER#; 1 or any other positive value keeps #MONTH#.
            if (sTurnflag == 2) Mtext = "#QUARTER#";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["Templatename"].ToString() == "PendingReturn")
                {
                    dt.Rows[i]["MessageBody"] = "Dear #party Name#,  Your return for " + Mtext + " #AY# is pending Plz send us required information for completion of Return. Regards  #Firm name#~Pending Return";
                    // AcceptChanges marks the rewritten row as unchanged, so it reads as original
                    // data.
                    dt.AcceptChanges();
                }
            }
        }
        return dt;
    }
}
