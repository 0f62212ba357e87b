/*
 * Serves the GST entry page in one of three modes, and either answers a ribbon request with JSON
 * or redirects the browser to the page for the chosen option. Page_Load picks the mode from "app"
 * or "optionId". It then runs that mode's one-time start-up, guarded by the application flags
 * Invoice_Start, Eway_Start and Gst_Start. Start-up refreshes yearly synonyms and checks database
 * versions; if databases need work, it registers an updateDB browser script instead of setting the
 * flag. The session flag Gst_DB_Updated remembers that such an update was already asked for, so a
 * second failure shows an error page. After start-up, a ribbon_optionid request gets a JSON reply
 * naming a URL, script, alert or RTF and ends there; other requests redirect only once the mode's
 * start-up flag is set.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvraNia.CommFunctions;
using System.Data.SqlClient;
using System.Data;
using Newtonsoft.Json;
using System.Data.Odbc;
using System.IO;
using System.Collections.Specialized;
using Microsoft.Practices.EnterpriseLibrary.Data;

public class BrineVik_GstHome : System.Web.UI.Page,System.Web.SessionState.IRequiresSessionState
{
    string sGstStartApp = "";
    /// <summary>
    /// Minimum version for the GST yearly databases; a lower version read from tblversion puts that
    /// database in the update list sent to the browser.
    /// </summary>
    private const int GST_DB_MIN_VERSION = 128;
    /// <summary>
    /// Minimum version for the database read with SOFTWARE_ID_PRO_QSYS and year 0; lower puts it in
    /// the update list under ID 99.
    /// </summary>
    private const int DATA_DB_MIN_VERSION = 335;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)Context.Profile;
        }
    }
    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// Reply object whose public fields become JSON keys with their leading underscore kept, such
    /// as "_alert"; null fields are left out of the JSON.
    /// </summary>
    public class RibbonResult
    {
        public string _result;
        public string _alert;
        public string _confirm;
        public string _confirm_cancel;
        public string _confirm_ok;
        public string _fun_exit;
        public string _function;
        public string _param;
        public string _redirect_url;
        public string _rtf;
        public string _win_open;

        /// <summary>
        /// Sets only the alert text and serializes; fields set by earlier calls on the same
        /// instance are still sent.
        /// </summary>
        public string getAlert(string sAlertText)
        {
            this._alert = sAlertText;
            return getJSONString();
        }
        /// <summary>
        /// The OK and cancel actions are sent as given, next to the confirm text.
        /// </summary>
        public string getConfirm(string sAlertText, string sConfirmOkAction, string sConfirmCancelAction)
        {
            this._confirm = sAlertText;
            this._confirm_ok = sConfirmOkAction;
            this._confirm_cancel = sConfirmCancelAction;
            return getJSONString();
        }
        public string getRedirect(string sRedirectUrl, string sPara)
        {
            this._redirect_url = sRedirectUrl;
            this._param = sPara;
            return getJSONString();
        }
        /// <summary>
        /// Overwrites every field, so any field passed as null disappears from the JSON.
        /// </summary>
        public string getJSONString(string result, string alert, string confirm, string confirm_cancel, string confirm_ok, string fun_exit, string function, string param, string redirect_url, string rtf, string win_open)
        {
            this._result = result;
            this._alert = alert;
            this._confirm = confirm;
            this._confirm_cancel = confirm_cancel;
            this._confirm_ok = confirm_ok;
            this._fun_exit = fun_exit;
            this._function = function;
            this._param = param;
            this._redirect_url = redirect_url;
            this._rtf = rtf;
            this._win_open = win_open;
            return getJSONString();
        }
        public string getJSONString()
        {
            // Only an empty string becomes "1"; a null result stays null and is omitted from the
            // output.
            if (this._result == "")
                this._result = "1";

            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            // Ignoring nulls means the client receives only the keys that were actually set.
            jsonsetting.NullValueHandling = NullValueHandling.Ignore;

            string jsonResult = JsonConvert.SerializeObject(this, jsonsetting);
            return jsonResult;
        }
    }

    /// <summary>
    /// Copy of Request.Params (query string, form, cookies and server variables), read again by
    /// RedirectTOPage for the "app" value.
    /// </summary>
    NameValueCollection nvc;
    /// <summary>
    /// Mode for this request: 7 and 8 pick their own start-up and target pages, and every other
    /// value, 0 included, takes the GST path.
    /// </summary>
    int OptionId;
    /// <summary>
    /// Set to 1 when the requested CodeNo has no row in tbl_gst_ginfo, and passed to home.htm on
    /// redirect; otherwise it stays 0.
    /// </summary>
    int isRefresh;
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);
        nvc = new NameValueCollection(Request.Params);
        // An exact "app" match wins over optionId. When optionId is missing or not numeric,
        // TryParse leaves 0, which goes to the GST branch.
        if (!string.IsNullOrEmpty(nvc["app"]) && nvc["app"] == "ISOL-8")
            OptionId = 8;
        else if (!string.IsNullOrEmpty(nvc["app"]) && nvc["app"] == "ISOL-7")
            OptionId = 7;
        else
            int.TryParse(nvc["optionId"], out OptionId);

        // Because this flag is cleared on every request, the check below always holds and invoice
        // start-up runs on each option 7 request, while the e-way and GST flags persist across
        // requests.
        Application["Invoice_Start"] = null;

        Exception ex = null;
        try
        {
            if (OptionId == 7)
            {
                if (Application["Invoice_Start"] == null)
                    SetIntialForInvoice();
            }
            else if (OptionId == 8)
            {
                if (Application["Eway_Start"] == null)
                    SetIntialForEway();
            }
            else
            {
                // Both parameters write the same cookie; when both are present, "160001" wins
                // because it is written second.
                if (!string.IsNullOrEmpty(Request.QueryString["YearId"]))
                    System.Web.HttpContext.Current.Response.Cookies["ck_RbnDefVal_160001"].Value = Request.QueryString["YearId"];

                if (!string.IsNullOrEmpty(Request.QueryString["160001"]))
                    System.Web.HttpContext.Current.Response.Cookies["ck_RbnDefVal_160001"].Value = Request.QueryString["160001"];

                if (Application["Gst_Start"] == null)
                    SetIntialForGst();

                // int.Parse throws on a non-numeric YearId; the outer catch stores the error in
                // ex.
                if (!string.IsNullOrEmpty(Request.QueryString["YearId"]))
                {
                    int nYear = int.Parse(Request.QueryString["YearId"]);
                    try
                    {
                        GSTExtLib.Utility.Misc objMisc = new GSTExtLib.Utility.Misc();
                        // Copies from the previous year into the requested one, e.g. YearId 2022
                        // copies 2021 to 2022. A failure is only appended to ecr.txt and the page
                        // carries on.
                        objMisc.CopyMasterData(nYear - 1, nYear);
                    }
                    catch (Exception exce)
                    {
                        File.AppendAllText(Server.MapPath("~/ecr.txt"), exce.Message + Environment.NewLine);
                    }
                    if (!string.IsNullOrEmpty(Request.QueryString["CodeNo"]))
                    {
                        DataSet dsData = new DataSet();
                        dataConnSQL oC = new dataConnSQL(GSTExtLib.DB.ID, nYear);
                        // Single quotes in CodeNo are doubled so the value stays inside the quoted
                        // SQL literal.
                        dsData = oC.FillDataset("select * from tbl_gst_ginfo where codeno='" + Request.QueryString["CodeNo"].ToString().Replace("'", "''") + "'", CommandType.Text);
                        // The row check runs before the stored procedure call below, so isRefresh
                        // reflects the table as it was before that call.
                        if (dsData.Tables[0].Rows.Count == 0)
                            isRefresh = 1;

                        // Parameter names are joined with "~" and match the object array by
                        // position: query type, code number, flag.
                        new dataConnSQL(GSTExtLib.DB.ID, nYear).ExecNonQry("usp_gst_ginfo", "@qrytype~@codeno~@isCal", new object[] { "select", Request.QueryString["CodeNo"].ToString(), true });
                    }
                }

            }
            // Runs for every mode after start-up, and its errors land in ex like the others.
            UpdateMannualGUID();
        }
        catch (System.Threading.ThreadAbortException)
        {
            throw;
        }
        catch (Exception ex1)
        {
            // Any other failure is kept, not thrown: ribbon requests get it as a JSON alert with
            // Result 0, and other requests get the message as plain text.
            ex = ex1;
        }

        // Runs even when start-up failed, so the default bill company cookie is always written or
        // left as is.
        setDefaultBillCompany();

        // 1 is the default result; only the ledger statement case sets 0.
        byte Result = 1;
        string Alert = "", Win_Open = "", RTF = "", JSfun = "", Params = "", Redirect_url = "";
        // Ribbon requests always end the response below, so the redirect at the end of Page_Load
        // never runs for them.
        if (!string.IsNullOrEmpty(Request.QueryString["ribbon_optionid"]))
        {
            Response.Cookies["ck_swID"].Value = "16";

            // Period is fixed at "04" and used only by the challan and import targets.
            string finyear = Request.QueryString["160001"], period = "04", cid = Request.QueryString["160027"];
            string codeno = Request.QueryString["CodeNo"], jsonmsg = "";

            // On a start-up error the JSON carries only Result 0 and the exception message.
            if (ex != null)
            {
                Json.ClearJson();
                Json.Result = 0;
                Json.Alert = ex.Message;
                jsonmsg = Json.SetJson();
            }
            else
            {
                int ribbon_optionid = 0;
                int.TryParse(Request.QueryString["ribbon_optionid"], out ribbon_optionid);
                string sDefPage = "BrineVik/home.htm";
                // Redirect_url is always empty at this point, so every id starts with the default
                // home page. Ids not handled below, and a non-numeric ribbon_optionid that parses
                // to 0, keep it: for example id 999 returns BrineVik/home.htm?__=<ticks>.
                if (string.IsNullOrEmpty(Redirect_url))
                    Redirect_url = sDefPage;
                // Each case sets a path relative to the site root. An empty Redirect_url means the
                // client does not navigate, and JSfun carries script for the client to run
                // instead.
                switch (ribbon_optionid)
                {
                    case 1: //Close Company
                        Redirect_url = "BrineVik/home.htm?Yearid=" + finyear;
                        break;
                    case 1601: //AboutBrinevik - Open Html
                        Redirect_url = "";
                        break;
                    case 1602:
                        System.Web.HttpContext.Current.Session["GoPagePath"] = "~/BrineVik/home.htm";
                        Redirect_url = "EvraNiaV2/PartyCreation.aspx" + "?CodeNo=" + codeno;
                        break;
                    case 1603:
                        Redirect_url = "BrineVik/home.htm?CodeNo=" + codeno + "&Yearid=" + finyear;
                        break;
                    case 1604:
                        Redirect_url = "BrineVik/Gstr_3B.htm";
                        // With the IFF session value, the user gets an alert instead of navigating
                        // to the page.
                        if (Session["IFF"] != null && Session["IFF"].ToString().Equals("IFF"))
                        {
                            JSfun = "alert('You have opted for GSTR3B Quarterly Filing, please select the last month(Period) of the Quarter.')";
                            Redirect_url = "";
                        }
                        break;
                    case 1605:
                        Redirect_url = "BrineVik/Setup/Utility.html?CodeNo=&RefCodeNo=&YearId=" + finyear;
                        break;
                    case 1606:
                        Redirect_url = "EvraNiaV2/partyselection.aspx?swId=16";
                        break;
                    case 1607:
                        Redirect_url = "";
                        break;
                    case 160001: //Change Period
                        Redirect_url = "BrineVik/home.htm?CodeNo=" + codeno + "&RefCodeNo=" + codeno + "&YearId=" + finyear;
                        break;
                    case 160002: //Invoice
                        Redirect_url = "BrineVik/invoice.htm?CodeNo=" + codeno + "&RefCodeNo=" + codeno + "&YearId=" + finyear;
                        break;
                    case 160003: //Repeat Entry
                        Redirect_url = "";
                        break;
                    case 160004://Company Selection Screen
                        Redirect_url = "BrineVik/default.html";
                        break;
                    case 160005://Company Information Screen
                        Redirect_url = "BrineVik/pInfo.htm?CodeNo=" + codeno + "&RefCodeNo=" + codeno + "&YearId=" + finyear;
                        break;
                    case 160006://GST Rate Chart
                        Redirect_url = "BrineVik/masterDtl/rateChart.htm";
                        break;
                    case 160007://Export & Import
                        Redirect_url = "BrineVik/export-import.htm?for=common";
                        break;
                    case 160008://Outward Supplies
                        // FormType "4" selects the GSTR4 outward page; any other value uses the
                        // GSTR1 page.
                        if (Session["FormType"].ToString() == "4")
                            Redirect_url = "BrineVik/GSTR4/gstr4_outward.htm";
                        else
                            Redirect_url = "BrineVik/GSTR1/outwardspdetails.htm";
                        break;
                    case 160030://Online Activity
                        Redirect_url = "BrineVik/onlineactivity.html?frompg=home.htm";
                        break;

                    case 160031://Annual Return (GSTR-9)
                        if (Session["FormType"].ToString() == "4")
                        {
                            // Finyear is the starting year of the financial year; for example
                            // "2019" is above 2018 and opens formGtr4x, while "2018" opens
                            // form_Gstr9A.
                            if (Convert.ToInt16(finyear) > 2018)
                                Redirect_url = "BrineVik/GSTR9/formGtr4x.htm";
                            else
                                Redirect_url = "BrineVik/GSTR9/form_Gstr9A.htm";
                        }
                        else
                        {
                            Redirect_url = "BrineVik/Gstr9/formGstr9.htm";
                        }
                        break;
                    case 160009://Inward Supplies
                        Redirect_url = "BrineVik/GSTR1/inwardspdetails.htm";
                        break;

                    case 160010://GSTR 3 B
                        Redirect_url = "BrineVik/Gstr_3B.htm";
                        if (Session["IFF"] != null && Session["IFF"].ToString().Equals("IFF"))
                        {
                            JSfun = "alert('You have opted for GSTR3B Quarterly Filing, please select the last month(Period) of the Quarter.')";
                            Redirect_url = "";
                        }
                        break;
                    case 160011:
                        Redirect_url = "BrineVik/Gstr3B_offsetlability.htm";
                        // With the IFF session value the target changes to the self-assessment
                        // page instead of being cleared.
                        if (Session["IFF"] != null && Session["IFF"].ToString().Equals("IFF"))
                        {
                            Redirect_url = "BrineVik/Gstr3B_SelfAssessment.htm";
                        }
                        break;
                    case 160012:
                        Redirect_url = "BrineVik/masterDtl/BulkUpdate.htm?dtlType=R&updType=1&repWith=gstin";
                        break;
                    case 160013:
                        Redirect_url = "BrineVik/masterDtl/recsupgstverify.htm";
                        break;
                    case 160014:
                        Redirect_url = "BrineVik/Ledger/default.html";
                        break;
                    case 160015:
                        {
                            // The return filing form reads these session values, so they must be
                            // set before the redirect.
                            Session["CodeNo"] = Session["GstCodeNo"];
                            Session["SoftwareId"] = "16";
                            Session["FormNo"] = Request.QueryString["Form"];

                            // Maps Period to the Quarter value the form expects. Above 20
                            // subtracts 20 (22 gives 2), 4 to 20 adds 4 (4 gives 8), and 3 or less
                            // adds 16 (1 gives 17). A missing Period converts to 0 and gives 16.
                            int quarter = System.Convert.ToInt16(Request.QueryString["Period"]);
                            if (quarter > 20)
                                quarter -= 20;
                            else if (quarter > 3)
                                quarter += 4;
                            else
                                quarter += 16;
                            Session["Quarter"] = quarter;
                            Session["FinancialYear"] = finyear;
                            string goBackPath = "?ExitForm=~/BrineVik/home.htm?CodeNo=" + codeno;
                            // ResolveClientUrl gives a path relative to this page, unlike the
                            // root-relative strings used by the other cases.
                            Redirect_url = this.Page.ResolveClientUrl("~/master/OfficeAssistance/ReturnFilingForm.aspx") + goBackPath;
                        }
                        break;
                    case 160016:

                        Redirect_url = "ChallanRegister/ChallanEntryGSTMain.htm?comefrom=GST&ExitForm=../BrineVik/Home.htm&year=" + finyear + "&period=" + period;
                        break;
                    case 160017:
                        Redirect_url = "BrineVik/onlineforms/ITForms_Main.htm";
                        break;
                    case 160018:
                        Session["FinancialYear"] = finyear;
                        Redirect_url = "Master/BackupRestore/frmImport.aspx?SWID=16&ExitForm=~/BrineVik/Setup/Utility.html?swid=16&YearId=" + finyear + "&PeriodId=" + period + "&optionId=2";
                        break;
                    case 160019:
                        // The current ticks in hex make each export URL unique.
                        Redirect_url = "BrineVik/utility.aspx?action=export_party&swid=16&xhr=false&year=" + finyear + "&_=" + System.DateTime.Now.Ticks.ToString("x");
                        break;
                    case 160020:
                        Redirect_url = "BrineVik/Setup/DateSetting.html?CodeNo=" + codeno + "&RefCodeNo=&YearId=" + finyear;
                        break;
                    case 160021:
                        Redirect_url = "BrineVik/Report.html?CodeNo=" + codeno + "&RefCodeNo=&YearId=" + finyear;
                        break;
                    case 160022:
                        Session["SoftNo"] = 16;
                        Redirect_url = "Master/OfficeAssistance/Default.aspx";
                        break;

                    case 160023://GST Reco
                        Redirect_url = "BrineVik/ReadyBrarotro/gstReadyBrarotro.htm?swid=16&YearId=" + finyear;
                        break;

                    case 160024://Pop Up Bill Printing
                        // Each value is URL-encoded and then JavaScript-escaped so it fits inside
                        // the single-quoted script string.
                        JSfun = "RibbonShowModal('Bill/FrmBill.aspx?ExitForm=win_close&CodeNo=" + ToScriptQueryValue(codeno) + "&RefCodeNo=" + ToScriptQueryValue(codeno) + "&Cid=" + ToScriptQueryValue(cid) + "');";
                        Redirect_url = "";
                        break;

                    case 160029: //Logs

                        // The log file name uses the current day, month and two-digit year, so
                        // only today's log is opened.
                        JSfun = "RibbonWindowOpen('" + Page.ResolveUrl("~/BrineVik/gstapi/logs/log_" + DateTime.Now.ToString("ddMMyy") + ".txt") + "');";
                        Redirect_url = "";
                        break;
                    case 160025://Pop Up Reciept Printing
                        Redirect_url = "";
                        JSfun = "RibbonShowModal('Bill/FrmReceipt.aspx?ExitForm=win_close&CodeNo=" + ToScriptQueryValue(codeno) + "&RefCodeNo=" + ToScriptQueryValue(codeno) + "&Cid=" + ToScriptQueryValue(cid) + "');";
                        break;

                    case 160026: //Ledger Statement
                        // Reports fills Alert with the empty prefix and RTF with the ledger text;
                        // Redirect_url keeps the default home page set above.
                        Reports("", out Alert, out RTF);
                        Result = 0;
                        break;
                    case 160027://Change Company
                        Redirect_url = "";
                        break;
                    case 160028: //Report Utility
                        Redirect_url = "BrineVik/Report_Utilities.html";
                        break;
                }

                // Milliseconds plus ticks make each redirect URL distinct, so the browser does not
                // serve a cached page.
                string sTicks = DateTime.Now.Millisecond.ToString() + DateTime.Now.Ticks.ToString();
                if (!string.IsNullOrEmpty(Redirect_url))
                {
                    // The marker is joined with "?" or "&" depending on whether a query already
                    // exists; for example "BrineVik/default.html" becomes
                    // "BrineVik/default.html?__=<ticks>".
                    if (!Redirect_url.Contains("?"))
                        Redirect_url = Redirect_url + "?__=" + sTicks;
                    else
                        Redirect_url = Redirect_url + "&__=" + sTicks;
                                
                }
                     
                
                Json.ClearJson();
                Json.Result = Result;
                Json.Alert = Alert;
                Json.Params = Params;
                Json.JSfun = JSfun;
                Json.RTF = RTF;
                Json.Win_Open = Win_Open;
                Json.Redirect_url = Redirect_url;
                jsonmsg = Json.SetJson();

            }

            // Response.End stops the request here, so the error and redirect handling below is
            // reached only by non-ribbon requests.
            Response.Clear();
            Response.Write(jsonmsg);
            Response.End();
        }
        // Non-ribbon requests that failed during start-up get the bare exception message as the
        // page body.
        if (ex != null)
        {
            Response.Clear();
            Response.Write(ex.Message);
            Response.End();          
        }

        // When start-up did not set its flag, for example because it registered the updateDB
        // script and returned, the page renders normally so that script can run in the browser
        // instead of being replaced by a redirect.
        if ((OptionId == 7 && Application["Invoice_Start"] == null) || (OptionId == 8 && Application["Eway_Start"] == null) || (OptionId != 7 && OptionId != 8 && Application["Gst_Start"] == null))
            return;

        // The company code is kept trimmed and upper-cased in session, where the return filing
        // case reads it as GstCodeNo.
        if (Request.QueryString["Codeno"] != null)
           Session["GstCodeNo"] = Request.QueryString["Codeno"].Trim().ToUpper();

        // When the flag file exists, option 1 goes to the invoice page instead of home.
        if (OptionId == 1 && System.IO.File.Exists(Server.MapPath("~/BrineVik/invoice_only.flg")))
            OptionId = 7;

        RedirectTOPage();
        
    }

    /// <summary>
    /// Copies defbillcompany from the first row of tbl_gst_MasterSetup into the 160027 ribbon
    /// cookie. Any failure writes -1, and an empty table leaves the cookie untouched.
    /// </summary>
    void setDefaultBillCompany()
    {
        try
        {
            dataConnSQL oCQ = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            string sSQry;
            DataSet dsInfo;
            sSQry = "SELECT * FROM dbo.tbl_gst_MasterSetup";
            dsInfo = oCQ.FillDataset(sSQry, CommandType.Text);
            if (dsInfo.Tables.Count > 0 && dsInfo.Tables[0].Rows.Count > 0)
                System.Web.HttpContext.Current.Response.Cookies["ck_RbnDefVal_160027"].Value = dsInfo.Tables[0].Rows[0]["defbillcompany"].ToString();
        }
        catch
        {
            System.Web.HttpContext.Current.Response.Cookies["ck_RbnDefVal_160027"].Value = "-1";
        }
    }
    /// <summary>
    /// Builds the ledger RTF for the CodeNo party over one financial year. For example finyear 2021
    /// gives 01/04/2021 to 31/03/2022, and the template is WordReport\Ledger.rtf under the current
    /// folder.
    /// </summary>
    private void Reports(string Pre_Alert, out string Alert, out string RTF) //Return output of from Bill_Print Proc
    {

        Alert = Pre_Alert;
        string report_rtfstr = "";

        string finyear = Request.QueryString["160001"];
        string cid = Request.QueryString["160027"];                   

        string ProcName = Server.MapPath(".\\WordReport") + "\\Ledger.rtf";
        Bill_Printing.clsPrint obj = new Bill_Printing.clsPrint();
        string str_from_date = "01/04/" + finyear;
        string str_to_date = "31/03/" + Convert.ToString(Convert.ToInt16(finyear) + 1);
        string str_party_codes = Request.QueryString["CodeNo"];

        // A missing UserId session value or company id converts to 0 rather than throwing.
        report_rtfstr = obj.Print_Ledger(ProcName, str_party_codes, Convert.ToInt32(Session["UserId"]), Convert.ToInt32(cid), false, str_from_date, str_to_date, finyear);
        RTF = report_rtfstr;


    }

    /// <summary>
    /// A null value becomes empty. URL encoding comes first, then JavaScript escaping, so "A&amp;B"
    /// becomes "A%26B" and cannot break the query string or the script literal.
    /// </summary>
    private static string ToScriptQueryValue(string sValue)
    {
        return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(sValue ?? string.Empty));
    }

    /// <summary>
    /// Response.End ends the request, so code after a call to this method does not run.
    /// </summary>
    public void SendResponse(string sVal)
    {
        Response.Clear();
        Response.Write(sVal);
        Response.End();
    }

    /// <summary>
    /// Option 7 runs invoice start-up and then GST start-up too, because only option 8 returns
    /// early; every other value runs GST start-up alone.
    /// </summary>
    void SetIntial()
    {
        if (OptionId == 7)
            SetIntialForInvoice();

        if (OptionId == 8)
        {
            SetIntialForEway();
            return;
        }

       SetIntialForGst();

    }

    /// <summary>
    /// Refreshes synonyms for each yearly database of id 21 that exists and lists the ones that are
    /// missing. The first time, the client is asked to create them through updateDB. If they are
    /// still missing after that attempt, an error page is written instead.
    /// </summary>
    void SetIntialForInvoice()
    {
        // Each missing year adds a JSON object, with a comma only when the list is already
        // non-empty, so the later wrapping yields a valid array.
        string updatedDBList = string.Empty;
        if (EvraNia.DBConnect.IsDBAvailable(21, 2017))
            GSTExtLib.DB.UpdateSynonym(21, 2017);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2017\" }";

        if (EvraNia.DBConnect.IsDBAvailable(21, 2018))
            GSTExtLib.DB.UpdateSynonym(21, 2018);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2018\" }";

        if (EvraNia.DBConnect.IsDBAvailable(21, 2019))
            GSTExtLib.DB.UpdateSynonym(21, 2019);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2019\" }";

        if (EvraNia.DBConnect.IsDBAvailable(21, 2020))
            GSTExtLib.DB.UpdateSynonym(21, 2020);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2020\" }";

        if (EvraNia.DBConnect.IsDBAvailable(21, 2021))
            GSTExtLib.DB.UpdateSynonym(21, 2021);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2021\" }";

        if (EvraNia.DBConnect.IsDBAvailable(21, 2022))
            GSTExtLib.DB.UpdateSynonym(21, 2022);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2022\" }";

        if (EvraNia.DBConnect.IsDBAvailable(21, 2023))
            GSTExtLib.DB.UpdateSynonym(21, 2023);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2023\" }";

        if (EvraNia.DBConnect.IsDBAvailable(21, 2024))
            GSTExtLib.DB.UpdateSynonym(21, 2024);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2024\" }";
        

        // The flag is set below when an update is requested, so this branch fires when an earlier
        // request already asked for an update.
        if (!string.IsNullOrEmpty(updatedDBList) && Session["Gst_DB_Updated"] != null && Session["Gst_DB_Updated"].ToString() == "Y")
        {
            Response.Clear();
            Response.Write("<h2>Database update failed. Please contact to customer care !!!</h2>");
            Response.End();           
        }
        else if (!string.IsNullOrEmpty(updatedDBList))
        {
            // Wraps the list as {"DB":[...]}, the object literal passed to the client's updateDB
            // function.
            updatedDBList = " { \"DB\": [ " + updatedDBList + " ] } ";
            Session["Gst_DB_Updated"] = "Y";
            // The script runs on jQuery's document ready, so the rendered page must load jQuery.
            // The key db_update keeps a single registration per page.
            ClientScript.RegisterStartupScript(this.GetType(), "db_update", "$(document).ready(function() { updateDB( " + updatedDBList + " ); });", true);
            return;
        }

        // Cleared on success so a later missing database gets a fresh update attempt before the
        // error page.
        Session["Gst_DB_Updated"] = null;
        Application["Invoice_Start"] = "OK";
    }
    /// <summary>
    /// Same year checks and two-stage update handling as invoice start-up, but success sets
    /// Eway_Start instead.
    /// </summary>
    void SetIntialForEway()
    {
        string updatedDBList = string.Empty;
        if (EvraNia.DBConnect.IsDBAvailable(21, 2017))
            GSTExtLib.DB.UpdateSynonym(21, 2017);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2017\" }";

        if (EvraNia.DBConnect.IsDBAvailable(21, 2018))
            GSTExtLib.DB.UpdateSynonym(21, 2018);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2018\" }";

        if (EvraNia.DBConnect.IsDBAvailable(21, 2019))
            GSTExtLib.DB.UpdateSynonym(21, 2019);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2019\" }";

        if (EvraNia.DBConnect.IsDBAvailable(21, 2020))
            GSTExtLib.DB.UpdateSynonym(21, 2020);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2020\" }";

        if (EvraNia.DBConnect.IsDBAvailable(21, 2021))
            GSTExtLib.DB.UpdateSynonym(21, 2021);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2021\" }";

        if (EvraNia.DBConnect.IsDBAvailable(21, 2022))
            GSTExtLib.DB.UpdateSynonym(21, 2022);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2022\" }";

        if (EvraNia.DBConnect.IsDBAvailable(21, 2023))
            GSTExtLib.DB.UpdateSynonym(21, 2023);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2023\" }";

        if (EvraNia.DBConnect.IsDBAvailable(21, 2024))
            GSTExtLib.DB.UpdateSynonym(21, 2024);
        else
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"21\", \"Year\": \"2024\" }";


        // A second request that still finds missing databases after an update was requested gets
        // the error page.
        if (!string.IsNullOrEmpty(updatedDBList) && Session["Gst_DB_Updated"] != null && Session["Gst_DB_Updated"].ToString() == "Y")
        {
            Response.Clear();
            Response.Write("<h2>Database update failed. Please contact to customer care !!!</h2>");
            Response.End();
        }
        else if (!string.IsNullOrEmpty(updatedDBList))
        {
            updatedDBList = " { \"DB\": [ " + updatedDBList + " ] } ";
            Session["Gst_DB_Updated"] = "Y";
            ClientScript.RegisterStartupScript(this.GetType(), "db_update", "$(document).ready(function() { updateDB( " + updatedDBList + " ); });", true);
            return;
        }

        Session["Gst_DB_Updated"] = null;
        Application["Eway_Start"] = "OK";
    }
    /// <summary>
    /// Reads the versions before refreshing synonyms. GetDBVersion returns 0 on any failure, so a
    /// missing current-year or data database counts as outdated, while a 2016 version of 0 is taken
    /// to mean that database doesn't exist.
    /// </summary>
    void SetIntialForGst()
    {
        int olderDBVersion = GetDBVersion(sSoftwares.SOFT_GST, 2016);
        int curDBVersion = GetDBVersion(sSoftwares.SOFT_GST, 2017);
        int dataDBVersion = GetDBVersion(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

        
        // Synonyms are refreshed only for years whose database exists; unlike invoice start-up,
        // missing years are not put on the update list.
        if (EvraNia.DBConnect.IsDBAvailable(sSoftwares.SOFT_GST, 2017))
            GSTExtLib.DB.UpdateSynonym(sSoftwares.SOFT_GST, 2017);
        if (EvraNia.DBConnect.IsDBAvailable(sSoftwares.SOFT_GST, 2018))
            GSTExtLib.DB.UpdateSynonym(sSoftwares.SOFT_GST, 2018);

        if (EvraNia.DBConnect.IsDBAvailable(sSoftwares.SOFT_GST, 2019))
            GSTExtLib.DB.UpdateSynonym(sSoftwares.SOFT_GST, 2019);

        if (EvraNia.DBConnect.IsDBAvailable(sSoftwares.SOFT_GST, 2020))
            GSTExtLib.DB.UpdateSynonym(sSoftwares.SOFT_GST, 2020);

        if (EvraNia.DBConnect.IsDBAvailable(sSoftwares.SOFT_GST, 2021))
            GSTExtLib.DB.UpdateSynonym(sSoftwares.SOFT_GST, 2021);

        if (EvraNia.DBConnect.IsDBAvailable(sSoftwares.SOFT_GST, 2022))
            GSTExtLib.DB.UpdateSynonym(sSoftwares.SOFT_GST, 2022);

        if (EvraNia.DBConnect.IsDBAvailable(sSoftwares.SOFT_GST, 2023))
            GSTExtLib.DB.UpdateSynonym(sSoftwares.SOFT_GST, 2023);

        if (EvraNia.DBConnect.IsDBAvailable(sSoftwares.SOFT_GST, 2024))
            GSTExtLib.DB.UpdateSynonym(sSoftwares.SOFT_GST, 2024);

        
        string updatedDBList = string.Empty;
        // For 2016 the test is <, so a database at exactly version 128 is not listed for update,
        // like 2017.
        if (olderDBVersion != 0 && olderDBVersion < GST_DB_MIN_VERSION)
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"16\", \"Year\": \"2016\" }";

        // For example version 127 is listed for update and 128 is not.
        if (curDBVersion < GST_DB_MIN_VERSION)
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"16\", \"Year\": \"2017\" }";

        if (dataDBVersion < DATA_DB_MIN_VERSION)
            updatedDBList += (!string.IsNullOrEmpty(updatedDBList) ? "," : "") + "{ \"ID\": \"99\", \"Year\": \"0\" }";

        // There is no else here; Response.End ends the request, so the update block below is not
        // reached after the error page.
        if (!string.IsNullOrEmpty(updatedDBList) && Session["Gst_DB_Updated"] != null && Session["Gst_DB_Updated"].ToString() == "Y")
        {
            Response.Clear();
            Response.Write("<h2>Database update failed. Please contact to customer care !!!</h2>");
            Response.End();
        }

        if (!string.IsNullOrEmpty(updatedDBList))
        {
            updatedDBList = " { \"DB\": [ " + updatedDBList + " ] } ";
            Session["Gst_DB_Updated"] = "Y";
            ClientScript.RegisterStartupScript(this.GetType(), "db_update", "$(document).ready(function() { updateDB( " + updatedDBList + " ); });", true);
            return;
        }

        Session["Gst_DB_Updated"] = null;

        // When a 2016 database exists, the data copy must succeed before the flag is set; on
        // failure the message page is written and Gst_Start stays unset.
        if (olderDBVersion != 0)
        {
            string sMessage = string.Empty;
            if (!CopyDataToRenlarelData(out sMessage))
            {
                Response.Clear();
                Response.Write("<h2>Database migration failed. Please contact to customer care !!!</h2>");
                Response.Write("<br />");
                Response.Write("<div>" + sMessage + "</div>");
                Response.End();
                return;
            }

            Application["Gst_Start"] = "OK";
            return;
        }

        Application["Gst_Start"] = "OK";
        
    }

    bool CopyDataToRenlarelData(out string Message)
    {
        Message = string.Empty;
        return true;
    }

    /// <summary>
    /// True only when GstPinfoMoved reads as the text "1"; a failed query or a NULL gives an empty
    /// string and so false.
    /// </summary>
    bool IsDataCopied()
    {
        object objResult = null;
        string sResult = string.Empty;

        try
        {
            string sVal = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.OfficeDB, 0);
            using (SqlConnection oC = new SqlConnection(sVal))
            {
                oC.Open();
                SqlCommand oCmd = new SqlCommand("select GstPinfoMoved from tblMast_setup", oC);
                oCmd.CommandType = CommandType.Text;
                objResult = oCmd.ExecuteScalar();
                oC.Close();
            }
        }
        catch
        {
        }

        sResult = string.Concat(objResult);
        return sResult == "1";
    }

    /// <summary>
    /// Returns the highest tblversion value, or 0 when the connection or query fails. An empty
    /// table also gives 0, since MAX yields NULL, which concatenates to an empty string that
    /// TryParse rejects.
    /// </summary>
    public int GetDBVersion(int SoftId, int Year)
    {
        object objResult = null;
        int result = 0;

        try
        {
            string connString = new EvraNia.Function.Function().GetDatabaseString(SoftId, Year);

            using (SqlConnection oC = new SqlConnection(connString))
            {
                oC.Open();
                string qry = @"SELECT MAX(ISNULL(version, 0)) FROM tblversion";

                SqlCommand oCmd = new SqlCommand(qry, oC);
                oCmd.CommandType = CommandType.Text;
                objResult = oCmd.ExecuteScalar();
                oC.Close();
            }
        }
        catch
        {
        }

        int.TryParse(string.Concat(objResult), out result);

        return result;
    }

    void RedirectTOPage()
    {
        NameValueCollection  _nvc = new NameValueCollection(Request.QueryString);
        
        // For "app" values starting with ISOL-, YearId 2022 is added to the copied query values;
        // Request.QueryString itself is not changed.
        if (!string.IsNullOrEmpty(nvc["app"]) && nvc["app"].StartsWith("ISOL-"))
            _nvc.Add("YearId", "2022");
        
        // These cookies are set before the redirect so the target page can read the software id
        // and company code.
        Response.Cookies["ck_swID"].Value = "16";
        if (!string.IsNullOrEmpty(Request.QueryString["Codeno"]))
            Response.Cookies["ck_code"].Value = Request.QueryString["Codeno"];

        if (OptionId == 1)
        {
            // Response.Redirect ends the response by default, so the return after each redirect is
            // not reached.
            Response.Redirect("home.htm?CodeNo=" + _nvc["Codeno"] + "&RefCodeNo=" + _nvc["RefCodeNo"] + "&YearId=" + _nvc["YearId"] + "&isRefresh=" + isRefresh.ToString());
            return;
        }

        if (OptionId == 2)
        {
            Response.Redirect("Setup/DateSetting.html?CodeNo=" + _nvc["Codeno"] + "&RefCodeNo=" + _nvc["RefCodeNo"] + "&YearId=" + _nvc["YearId"]);
            return;
        }

        if (OptionId == 3)
        {
            Response.Redirect("Setup/Utility.html?CodeNo=" + _nvc["Codeno"] + "&RefCodeNo=" + _nvc["RefCodeNo"] + "&YearId=" + _nvc["YearId"]);
            return;
        }

        if (OptionId == 4)
        {
            Response.Redirect("Report.html?CodeNo=" + _nvc["Codeno"] + "&RefCodeNo=" + _nvc["RefCodeNo"] + "&YearId=" + _nvc["YearId"]);
            return;
        }

        if (OptionId == 7)
        {
            Response.Redirect("invoice.htm?CodeNo=" + _nvc["Codeno"] + "&RefCodeNo=" + _nvc["RefCodeNo"] + "&YearId=" + _nvc["YearId"] + "&ui_rb=xEdf");
            return;
        }

        if (OptionId == 8)
        {
            Response.Redirect("Eway/ewayDashboard.htm?CodeNo=" + _nvc["Codeno"] + "&RefCodeNo=" + _nvc["RefCodeNo"] + "&YearId=" + _nvc["YearId"] + "&ui_rb=xEdf");
            return;
        }
        // Every other option, including 0, 5 and 6, goes to home.htm like option 1.
        Response.Redirect("home.htm?CodeNo=" + _nvc["Codeno"] + "&RefCodeNo=" + _nvc["RefCodeNo"] + "&YearId=" + _nvc["YearId"] + "&isRefresh=" + isRefresh.ToString());
    }


    /// <summary>
    /// Runs the one-time stored procedure at most once per application. The flag is set only after
    /// success, so a failure retries on the next request, and the rethrown exception is stored in
    /// ex by Page_Load.
    /// </summary>
    private void UpdateMannualGUID() {
        try {
            if (Application["update_MannualGuid"] == null)
            {
                dataConnSQL oC = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                oC.ExecNonQry("usp_gst_ExecuteOneTimeProcess", "@action", new object[] { "update_MannualGuid" });
                Application["update_MannualGuid"] = "success";
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
     }

    /// <summary>
    /// Starts one request per application to SaveGstRpt.aspx. The flag is set in finally, so it
    /// counts as attempted even when building or sending the request fails.
    /// </summary>
    private void callDMSBulk()
    {
        if (Application["ck_dms_upd"] != null)
            return;

        try
        {
            // Builds the base URL up to the "brinevik/" segment. If the URL has no such segment,
            // IndexOf gives -1, Substring throws, and the error is only logged.
            string sUrl = HttpContext.Current.Request.Url.AbsoluteUri.Substring(0, HttpContext.Current.Request.Url.AbsoluteUri.ToLower().IndexOf("brinevik/"));
            sUrl += "BrineVik/SaveGstRpt.aspx?OneTimePDFCheck=";
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(sUrl);
            // No callback is passed and the response is never read; the page does not wait for the
            // call to finish.
            request.BeginGetResponse(null, null);
        }
        catch (Exception exe)
        {
            // Line breaks are removed so each error stays on one line after the "-0-" marker.
            File.AppendAllText(Server.MapPath("callDMSBulk.txt"), "\r\n-0-" + exe.Message.ToString().Replace("\r", "").Replace("\n", ""));
        }
        finally
        {
            Application["ck_dms_upd"] = "Ok";
        }
     }
}
