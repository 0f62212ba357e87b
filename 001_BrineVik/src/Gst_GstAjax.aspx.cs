/*
 * Builds GST client reports as RTF text and sends them back in this page's HTTP response. Most
 * print_ methods follow one path: read AssYear, sort1 and other query-string values, fetch a
 * DataSet through a thin GstFun wrapper, set sort and report-type properties on a GstPrintReport,
 * call its print method with the clt.rtf path, then write either the RTF or an "E01" message and
 * end the response. Several of them also keep the result in session under sFilename and sRtfVal.
 * The letter and REG form printers first merge the client's profile data with online-act rows, and
 * the REG forms can be mailed as a PDF instead. GetJsonString and SetTRN write no output: one
 * leaves JSON in session, the other stores a TRN.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.SessionState;
using EvraNia.CommFunctions;
using EvraNia;
using GSTExtLib;
using GSTRJson;


public partial class Gst_GstAjax : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Builds the enrollment JSON for the current client and year and leaves it in
    /// Session["DocContent"]. It writes nothing to the response, so whatever reads that session key
    /// must run after this method.
    /// </summary>
    private void GetJsonString()
    {
        string strCodeNo = codeNo;
        // Request.Params searches the query string, form, cookies and server variables together,
        // unlike the other methods, which read only Request.QueryString. A missing AssYear
        // converts to 0, and non-numeric text throws.
        int AssYear = Convert.ToInt16(Request.Params["AssYear"]);

        DataSet ds = new GstFun().GetPinfoDataForEnrollment(strCodeNo, AssYear);
        DataSet dsonlineact = new GstFun().GetOnlineActData(AssYear, strCodeNo);

        // The online-act table is copied because a DataTable can belong to only one DataSet, and
        // adding the original to ds would throw. The copy is renamed tblonlineAct so the JSON
        // builder can find it next to the profile tables.
        DataTable dont = dsonlineact.Tables[0].Copy();
        dont.TableName = "tblonlineAct";

        ds.Tables.Add(dont);


        // Marks every row in the combined set as unchanged before it is handed to the JSON
        // builder.
        ds.AcceptChanges();

        GstReporting.JsonForEnrollment JsonForEnrollment = new GstReporting.JsonForEnrollment();

        string ret = JsonForEnrollment.GetJsonForEnrollment(strCodeNo, AssYear, ds);

        Session["DocContent"] = ret;
    }
    private DataSet GetMailReportdata(string fromdate, string todate)
    {
        return new GstFun().GetMailReportData(fromdate, todate);
    }
    /// <summary>
    /// Passes the caller's filter values and adds fixed trailing arguments ("0", "0", 0) that the
    /// print methods in this page never vary.
    /// </summary>
    private DataSet GetRetunrFiledStatus(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate,int quarter,string alpha)
    {
        return new GstFun().GetReturnFiledStatusData(AssYear, rpttp, ApplicableForm, fromdate, todate, quarter, alpha,"0","0",0);
    }
    private DataSet GetRetunrStatus(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate,string returnperiod, string alpha, string mflag,int quarter)
    {
        return new GstFun().GetReturnStatusData(AssYear, rpttp, ApplicableForm, fromdate, todate, returnperiod, alpha, mflag,quarter);
    }
    private DataSet GetRetunrPendingStatus(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate,int quarter,string alpha)
    {
        // Same idea as the filed-status wrapper, with a longer fixed tail ("0", "0", 0, 0, 0, "")
        // after quarter and alpha.
        return new GstFun().GetReturnPendingStatusData(AssYear, rpttp, ApplicableForm, fromdate, todate, quarter, alpha, "0", "0", 0,0,0,"");
    }
    /// <summary>
    /// rpttp chooses which client list GstFun returns. The print methods pass 0, 1, 2, 3, 4, 5, 6
    /// and 7, one value per report.
    /// </summary>
    private DataSet GetListofclient(int AssYear, int rpttp)
    {
        return new GstFun().GetListofClientData(AssYear, rpttp);
    }
    private DataSet GetListofclientBANKONLINE(int AssYear)
    {
        return new GstFun().GetListofClientDataBANKONLINE(AssYear);
    }
    private DataSet GetListofclientRegCan(int AssYear,int rpttp)
    {
        return new GstFun().GetListofClientDataRegCan(AssYear,rpttp);
    }
    private DataSet GetListofclientQRMP(int AssYear, int rpttp)
    {
        return new GstFun().GetListofClientQRMP(AssYear, rpttp);
    }
    private DataSet Gethsnlistsearch(int AssYear)
    {
        return new GstFun().GetListofHSNData(AssYear);
    }
    private DataSet GetMismatchedData(int AssYear)
    {
        return new GstFun().GetMismatchedData(AssYear);
    }
    private DataSet GetOnlineActData(int AssYear, string CodeNo)
    {
        return new GstFun().GetOnlineActData(AssYear, CodeNo);
    }
    /// <summary>
    /// Queries the stored procedure directly instead of going through GstFun, using the current
    /// codeNo and the fixed query type SECWARDCIRCLE.
    /// </summary>
    private DataSet GetCTDWardCircle()
    {
        string codeno = codeNo;
        dataConnSQL dc = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        // The tilde-separated parameter names pair, in order, with the entries of the values
        // array, so @QryType gets "SECWARDCIRCLE" and @CodeNo gets codeno.
        DataSet ds = dc.FillDataset("Usp_GST_CTDImport", "@QryType~@CodeNo", new object[] { "SECWARDCIRCLE", codeno });
        // Renames the first result table to tbl_gst_dlrInfo, so callers look it up by that name
        // rather than by the procedure's default.
        ds.Tables[0].TableName = "tbl_gst_dlrInfo";
        return ds;

    }


    /// <summary>
    /// Prints the bank/online client list. A missing sort1 or AssYear converts to 0, while a
    /// non-numeric or out-of-range value throws before any data is fetched.
    /// </summary>
    private void print_ListofclientBankDetail()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        DataSet ds = GetListofclientBANKONLINE(AssYear);
        // Only the first table is checked. With zero rows, the fixed "E01" text is written in
        // place of RTF, and it is still stored in session like a real report.
        if (ds.Tables[0].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            _Gstprint.setrpttype = 1;
            // The path points to clt.rtf in the WordReport folder under this page's directory and
            // is handed to the print method together with the data.
            sReturnval = _Gstprint.print_ListofClientbankonline(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        // The same file name and text are kept in session as well as written out, so the last
        // printed result stays available after this request.
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        // Clear discards anything buffered earlier in the page before the RTF is written.
        // Response.End then stops the request, so nothing after it runs.
        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// List type 1 from GetListofclient is printed with report type 1. Otherwise the steps match
    /// the bank-detail report.
    /// </summary>
    private void print_ListofclientEnrolmentcomplete()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        DataSet ds = GetListofclient(AssYear,1);
        if (ds.Tables[0].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            _Gstprint.setrpttype = 1;
            sReturnval = _Gstprint.print_ListofClientEnrolmentComplete(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// List type 2 is printed with report type 2.
    /// </summary>
    private void print_ListofclientEnrolmentpending()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        DataSet ds = GetListofclient(AssYear,2);
        if (ds.Tables[0].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            _Gstprint.setrpttype = 2;
            sReturnval = _Gstprint.print_ListofClientEnrolmentPending(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// List type 3 is printed with report type 2, the same report type as the pending enrollment
    /// list.
    /// </summary>
    private void print_ListofclientNoProvid()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        DataSet ds = GetListofclient(AssYear,3);
        if (ds.Tables[0].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            _Gstprint.setrpttype = 2;
            sReturnval = _Gstprint.print_ListofClientNoProvid(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// List type 5 with report type 5. This report needs at least two result tables.
    /// </summary>
    private void print_ListofclientHavingGstid()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        DataSet ds = GetListofclient(AssYear, 5);
        // Prints when either the first or the second table has rows, so one empty table alone does
        // not give the E01 message.
        if (ds.Tables[0].Rows.Count > 0 || ds.Tables[1].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            _Gstprint.setrpttype = 5;
            sReturnval = _Gstprint.print_ListofClientHavingGstidPassword(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }

        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// List type 7 with report type 20. Unlike its neighbours, it does not store the result in
    /// session and can send the text as a download.
    /// </summary>
    private void print_ListofclientGstidAndPassword()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        DataSet ds = GetListofclient(AssYear, 7);
        if (ds.Tables[0].Rows.Count > 0 || ds.Tables[1].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            _Gstprint.setrpttype = 20;
            sReturnval = _Gstprint.print_ListofClientGstidAndPassword(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        // When UtilInstal is "1", the text is written raw and the request ends. Any other value
        // sends it through CloseRTF as a clt.rtf attachment.
        if (UtilInstal=="1") { Response.Clear();Response.Write(sReturnval);Response.End(); return ;}
        CloseRTF("clt.rtf",sReturnval);

       
    }
    /// <summary>
    /// List type 4 with report type 2.
    /// </summary>
    private void print_ListofclientGstidpending()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        DataSet ds = GetListofclient(AssYear, 4);
        if (ds.Tables[0].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            _Gstprint.setrpttype = 2;
            sReturnval = _Gstprint.print_ListofClientGSTIDpending(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// Uses the registration/cancellation query with rpttp 0 and sets no report type, only the
    /// sort.
    /// </summary>
    private void print_ListofclientRegCan()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        DataSet ds = GetListofclientRegCan(AssYear, 0);
        if (ds.Tables[0].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            sReturnval = _Gstprint.print_ListofClientRegCan(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// Fetches the QRMP client list and keeps only the rows that carry a quarterly option, then
    /// prints them under a fixed heading.
    /// </summary>
    private void print_Listofclientmodeof_QRMP1()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        DataSet ds = GetListofclientQRMP(AssYear,0);
        DataView dv = ds.Tables[0].DefaultView;
        // Uses DataColumn expression syntax: isnull turns a null option into an empty string, so a
        // row passes when any of Qtr1Opt to Qtr4Opt is exactly 'Q'. For example, options (null,
        // 'M', 'Q', 'M') keep the row, and four nulls drop it.
        dv.RowFilter = "isnull(Qtr1Opt,'')='Q' or isnull(Qtr2Opt,'')='Q' or isnull(Qtr3Opt,'')='Q' or isnull(Qtr4Opt,'')='Q'";

        // ToTable copies only the rows that pass the filter into a new table, leaving ds.Tables[0]
        // itself with all its rows.
        DataTable dt = dv.ToTable();

        DataSet ds_dtc = new DataSet();
        // Merging into a fresh DataSet lets the print method receive the filtered rows as
        // Tables[0] in the same shape as the unfiltered report.
        ds_dtc.Merge(dt);


        if (ds_dtc.Tables[0].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            sReturnval = _Gstprint.print_ListofClientQRMP(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds_dtc, AssYear, "List of Client in GST (Challan Applicable for 35% or Self assessment)");

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// Prints the whole QRMP list without filtering and without a custom heading.
    /// </summary>
    private void print_Listofclientmodeof_QRMP()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        DataSet ds = GetListofclientQRMP(AssYear, 0);
        if (ds.Tables[0].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            sReturnval = _Gstprint.print_ListofClientQRMP(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }

    /// <summary>
    /// The plain client list: list type 0 with no report type set.
    /// </summary>
    private void print_Listofclient()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        DataSet ds = GetListofclient(AssYear, 0);
        if (ds.Tables[0].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            sReturnval = _Gstprint.print_ListofClient(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// Sends retval as a download named sFilename. The headers are set after Clear, and Flush sends
    /// them before the body is written, so they cannot be changed once Flush has run. The body is
    /// the RTF text, even though the content type is declared as text/plain.
    /// </summary>
    private void CloseRTF(string sFilename,string retval)
    {

        Response.Clear();
        Response.ContentType = "text/plain";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + sFilename + "\"");
        Response.Flush();
        Response.Write(retval);
        Response.End();
    }
    /// <summary>
    /// Same list as print_Listofclient (type 0), but printed with report type 10 and an mflag.
    /// </summary>
    private void print_ListofclientRegwise()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int mflag = 1;
        // mflag defaults to 1 only when the parameter is absent. A present but empty value
        // converts to 0.
        if (Request.QueryString["mflag"] != null) mflag = Convert.ToInt16(Request.QueryString["mflag"].ToString());
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);

        DataSet ds = GetListofclient(AssYear, 0);
        if (ds.Tables[0].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            _Gstprint.setrpttype = 10;
            _Gstprint.setmflag = mflag;
            sReturnval = _Gstprint.print_ListofClientRegwise(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// Prints the mismatched-fields report. The sort defaults to 1 here instead of 0, and the year
    /// can come from the session.
    /// </summary>
    private void print_MismatchedFields()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        int isort = 1;
        if (Request.QueryString["sort1"] != null) isort = Convert.ToInt16(Request.QueryString["sort1"]);
        // A session FinancialYear overrides the AssYear from the query string. The text before the
        // first hyphen is converted, so "21-22" gives 21, and text that is not numeric there
        // throws.
        if (Session["FinancialYear"] != null)
        {
            string[] sFinanYear = Session["FinancialYear"].ToString().Split('-');
            AssYear = Convert.ToInt16(sFinanYear[0].ToString());

        }
        DataSet ds = GetMismatchedData(AssYear);
        if (ds.Tables[0].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            sReturnval = _Gstprint.print_MismatchedFields(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// List type 6 with report type 6.
    /// </summary>
    private void print_ListofclientHavingProvid()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        DataSet ds = GetListofclient(AssYear, 6);
        if (ds.Tables[0].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            _Gstprint.setrpttype = 6;
            sReturnval = _Gstprint.print_ListofClientHavingProvid(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// Prints filed-return status. The filter values from the query string are turned both into
    /// stored-procedure arguments and into a header text for the report.
    /// </summary>
    private void print_ReturnFiledStatus()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string alpha = "";
        if (Request.QueryString["alpha"] != null) alpha = Request.QueryString["alpha"].ToString();
        int rpttp = 0;
        // rpttp follows the sort choice only for sorts 3 and 4. Every other sort queries with
        // rpttp 0.
        if (isort == 3) rpttp = 3;
        if (isort == 4) rpttp = 4;
        string fromdate = "";
        if (Request.QueryString["datefrom"] != null) fromdate = Request.QueryString["datefrom"].ToString();
        string todate = "";
        if (Request.QueryString["dateto"] != null) todate = Request.QueryString["dateto"].ToString();
        string formtype = "0";
        if (Request.QueryString["formtype"] != null) formtype = Request.QueryString["formtype"].ToString();
        string strdatebet = "";
        // The date line is added only when both dates are non-blank. A single date is still passed
        // to the query but leaves no mark in the header.
        if (fromdate.Trim() != "" && todate.Trim() != "") strdatebet = "Between date from " + fromdate + " and " + todate;
        string periodid = "";
        if (Request.QueryString["periodid"] != null) periodid = Request.QueryString["periodid"].ToString();
        int quarter = 0;
        // Maps the two-digit period to the quarter argument: "01" to "03" give 17 to 19, and "04"
        // to "12" give 8 to 16. For example, "04" gives 8. Any other text, including "4" without
        // the zero, leaves 0.
        if (periodid=="01") quarter=17;
        if (periodid=="02") quarter=18;
        if (periodid=="03") quarter=19;
        if (periodid=="04") quarter=8;
        if (periodid=="05") quarter=9;
        if (periodid=="06") quarter=10;
        if (periodid=="07") quarter=11;
        if (periodid=="08") quarter=12;
        if (periodid=="09") quarter=13;
        if (periodid=="10") quarter=14;
        if (periodid=="11") quarter=15;
        if (periodid=="12") quarter=16;

        // A non-zero formtype adds its form label in parentheses. A value outside 1 to 4 adds "
        // ()". Non-numeric formtype text passes here but throws later, in Convert.ToInt16 at the
        // query call.
        if (formtype.Trim() != "0")
        {
            string sFormfType = "";
            
            if (formtype == "1") sFormfType = "GSTR-1";
            if (formtype == "2") sFormfType = "GSTR-2";
            if (formtype == "3") sFormfType = "GSTR-3";
            if (formtype == "4") sFormfType = "GSTR-3B";
            strdatebet = strdatebet + " (" + sFormfType + ")";
            
        }
        // Example: formtype "4", periodid "04" and no dates build " (GSTR-3B)", a newline, then "
        // For the month of April".
        if (periodid.Trim() != "") strdatebet = strdatebet + Environment.NewLine + " For the month of " + getMonthshort(periodid);

        DataSet ds = GetRetunrFiledStatus(AssYear, rpttp, Convert.ToInt16(formtype), fromdate, todate,quarter, alpha);
        if (ds.Tables[0].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            _Gstprint.setrpttype = 7;
            // periodid is converted as a number. For example, "04" gives 4; an empty one gives 0.
            _Gstprint.setperidflag =(int) Convert.ToInt16(periodid == "" ? "0" : periodid);
            sReturnval = _Gstprint.print_ReturnFiledStatus(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear, strdatebet);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        // No Response.Clear and no session storage here, so the text is appended to whatever the
        // response already holds before the request ends.
        Response.Write(sReturnval);
        Response.End();

    }
    /// <summary>
    /// Pending-return counterpart of print_ReturnFiledStatus. Its header carries no date-range
    /// line, and only sort 3 changes rpttp.
    /// </summary>
    private void print_ReturnPendingStatus()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string alpha = "";
        if (Request.QueryString["alpha"] != null) alpha = Request.QueryString["alpha"].ToString();
        int rpttp = 0;
        if (isort == 3) rpttp = 3;
        string fromdate = "";
        if (Request.QueryString["datefrom"] != null) fromdate = Request.QueryString["datefrom"].ToString();
        string todate = "";
        if (Request.QueryString["dateto"] != null) todate = Request.QueryString["dateto"].ToString();
        string formtype = "0";
        if (Request.QueryString["formtype"] != null) formtype = Request.QueryString["formtype"].ToString();
        string periodid = "";
        if (Request.QueryString["periodid"] != null) periodid = Request.QueryString["periodid"].ToString();
        // Same period-to-quarter mapping as the filed-status report: "01" gives 17, and "12" gives
        // 16.
        int quarter = 0;
        if (periodid=="01") quarter=17;
        if (periodid=="02") quarter=18;
        if (periodid=="03") quarter=19;
        if (periodid=="04") quarter=8;
        if (periodid=="05") quarter=9;
        if (periodid=="06") quarter=10;
        if (periodid=="07") quarter=11;
        if (periodid=="08") quarter=12;
        if (periodid=="09") quarter=13;
        if (periodid=="10") quarter=14;
        if (periodid=="11") quarter=15;
        if (periodid=="12") quarter=16;
        string strdatebet = "";
        if (formtype.Trim() != "0")
        {
            string sFormfType = "";

            if (formtype == "1") sFormfType = "GSTR-1";
            if (formtype == "2") sFormfType = "GSTR-2";
            if (formtype == "3") sFormfType = "GSTR-3";
            if (formtype == "4") sFormfType = "GSTR-3B";
            strdatebet = strdatebet + " (" + sFormfType + ")";
            
        }
        if (periodid.Trim() != "") strdatebet = strdatebet + Environment.NewLine +" For the month of "+getMonthshort(periodid);

        // formtype is converted here, so a non-numeric formtype throws before any query runs.
        DataSet ds = GetRetunrPendingStatus(AssYear, rpttp, Convert.ToInt16(formtype), fromdate, todate,quarter, alpha);
        if (ds.Tables[0].Rows.Count > 0)
        {

            _Gstprint.setsort = isort;
            _Gstprint.setrpttype = 8;
            _Gstprint.setperidflag =(int) Convert.ToInt16(periodid == "" ? "0" : periodid);
            sReturnval = _Gstprint.print_ReptunPending(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear, strdatebet);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        Response.Write(sReturnval);
        Response.End();

    }
    /// <summary>
    /// Prints the mail report for an optional date range. It passes no year, sort or report type.
    /// </summary>
    private void print_mailreport()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        string fromdate = "";
        if (Request.QueryString["datefrom"] != null) fromdate = Request.QueryString["datefrom"].ToString();
        string todate = "";
        if (Request.QueryString["dateto"] != null) todate = Request.QueryString["dateto"].ToString();
        string strdatebet = "";
        if (fromdate.Trim() != "" && todate.Trim() != "")
        {
            strdatebet = "Between date from " + fromdate + " and " + todate;
            // Only when both dates are given, the end date gets " 23:59:59" appended, so the upper
            // bound covers the last second of that day. The header keeps the date as typed.
            todate = todate + " 23:59:59";
        }
        DataSet ds = GetMailReportdata(fromdate, todate);

        if (ds.Tables[0].Rows.Count > 0)

            sReturnval     = _Gstprint.print_MailReport(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, strdatebet);
        else
            sReturnval = "E01 There is no record available to print";
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }

    /// <summary>
    /// Prints return status for one return period. fromdate and todate are left empty, so the
    /// period and quarter are the only time filters.
    /// </summary>
    private void print_ReturnStatus()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int isort = Convert.ToInt16(Request.QueryString["sort1"]);
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string alpha = "";
        if (Request.QueryString["alpha"] != null) alpha = Request.QueryString["alpha"].ToString();
        int rpttp = 0;
        if (isort == 3) rpttp = 3;
        string mflag = "0";
        if (Request.QueryString["mflag"] != null) mflag = Request.QueryString["mflag"].ToString();
        string fromdate = "";
        string todate = "";
        string formtype = "0";
        if (Request.QueryString["formtype"] != null) formtype = Request.QueryString["formtype"].ToString();
        string periodid = "";
        if (Request.QueryString["periodid"] != null) periodid = Request.QueryString["periodid"].ToString();
        // The return period is the two-digit month text followed by the year digits. For example,
        // periodid "04" with AssYear 1234 gives "041234". An empty periodid leaves only the year
        // digits.
        string strreturnperiod = periodid + AssYear.ToString();
        int quarter = 0;
        if (periodid=="01") quarter=17;
        if (periodid=="02") quarter=18;
        if (periodid=="03") quarter=19;
        if (periodid=="04") quarter=8;
        if (periodid=="05") quarter=9;
        if (periodid=="06") quarter=10;
        if (periodid=="07") quarter=11;
        if (periodid=="08") quarter=12;
        if (periodid=="09") quarter=13;
        if (periodid=="10") quarter=14;
        if (periodid=="11") quarter=15;
        if (periodid=="12") quarter=16;
        string strdatebet = "";
        if (formtype.Trim() != "0")
        {
            string sFormfType = "";
            if (formtype == "1") sFormfType = "GSTR-1";
            if (formtype == "2") sFormfType = "GSTR-2";
            if (formtype == "3") sFormfType = "GSTR-3";
            if (formtype == "4") sFormfType = "GSTR-3B";
            strdatebet = strdatebet + " (" + sFormfType + ")";


        }

        // The header here has no date-range part, so it starts with the form label or the month
        // line.
        if (periodid.Trim() != "") strdatebet = strdatebet + Environment.NewLine + " For the month of " + getMonthshort(periodid);
        DataSet ds = GetRetunrStatus(AssYear, rpttp, Convert.ToInt16(formtype), fromdate, todate, strreturnperiod, alpha, mflag,quarter);
        if (ds.Tables[0].Rows.Count > 0)
        {
            _Gstprint.setsort = isort;
            _Gstprint.setrpttype = 9;
            _Gstprint.setperidflag =(int) Convert.ToInt16(periodid == "" ? "0" : periodid);
            sReturnval = _Gstprint.print_ReptunStatus(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds, AssYear, strdatebet);

        }
        else
        {
            sReturnval = "E01 There is no record available to print";

        }
        Response.Write(sReturnval);
        Response.End();

    }

    /// <summary>
    /// Returns the full English month name only for the exact two-digit text "01" to "12". Anything
    /// else, such as "4" or "", gives an empty string, and the header then ends in "For the month
    /// of ".
    /// </summary>
    private string getMonthshort(string sMonth)
    {
        string retval = "";
        if (sMonth.ToLower() == "01".ToLower()) retval = "January";
        if (sMonth.ToLower() == "02".ToLower()) retval = "February";
        if (sMonth.ToLower() == "03".ToLower()) retval = "March";
        if (sMonth.ToLower() == "04".ToLower()) retval = "April";
        if (sMonth.ToLower() == "05".ToLower()) retval = "May";
        if (sMonth.ToLower() == "06".ToLower()) retval = "June";
        if (sMonth.ToLower() == "07".ToLower()) retval = "July";
        if (sMonth.ToLower() == "08".ToLower()) retval = "August";
        if (sMonth.ToLower() == "09".ToLower()) retval = "September";
        if (sMonth.ToLower() == "10".ToLower()) retval = "October";
        if (sMonth.ToLower() == "11".ToLower()) retval = "November";
        if (sMonth.ToLower() == "12".ToLower()) retval = "December";
        return retval;

    }
    /// <summary>
    /// Prints an authorization letter from the client's profile plus online-act rows. prid comes
    /// from the query string (0 when absent), and the period flag comes from the caller.
    /// </summary>
    private void print_AuthorizationLetter(int peridflag)
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        string strCodeNo = codeNo;
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        int prid=0;
        if (Request.QueryString["prid"] != null) prid = Convert.ToInt16(Request.QueryString["prid"]);

        DataSet ds = new GstFun().GetPinfoData(strCodeNo, AssYear);

        DataTable dtonlinect = GetOnlineActData(AssYear, strCodeNo).Tables[0];
        // The original table is renamed first, so the copy added to ds carries the name
        // "onlineact" that the letter printer looks up. The copy is needed because the table still
        // belongs to its own DataSet.
        dtonlinect.TableName = "onlineact";
        ds.Tables.Add(dtonlinect.Copy());


        _Gstprint.pridset = prid;
        _Gstprint.setperidflag = peridflag;
        sReturnval = _Gstprint.Print_AuthorizationLetter(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds);



        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// Builds the missing-details document from the same profile and online-act data as the
    /// authorization letter, passing an empty third argument.
    /// </summary>
    private void print_MissingDetail()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        string strCodeNo = codeNo;
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
      

        DataSet ds = new GstFun().GetPinfoData(strCodeNo, AssYear);

        DataTable dtonlinect = GetOnlineActData(AssYear, strCodeNo).Tables[0];
        dtonlinect.TableName = "onlineact";
        ds.Tables.Add(dtonlinect.Copy());


        sReturnval = _Gstprint.Print_MissingDetails(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds,"");



        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sReturnval;

        Response.Clear();
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// Prints the HSN list for the year. The optional hhcode value is passed to the print method,
    /// not to the query, so the fetch always returns the whole year's list.
    /// </summary>
    private void print_HSNLIST()
    {
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string ss = "";
        if (Request.QueryString["hhcode"] != null) ss = Request.QueryString["hhcode"].ToString();

        DataSet ds = Gethsnlistsearch(AssYear);

        if (ds.Tables[0].Rows.Count > 0)


            sReturnval = _Gstprint.Print_HSNLIST(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds,ss);
        else
            sReturnval = "E01 There is no record available to print";
       
        // As with the return-status reports, there is no Clear and no session copy before the text
        // is written.
        Response.Write(sReturnval);
        Response.End();
    }
    /// <summary>
    /// Prints the REG20 form from profile data, online-act rows and the GST state list. Depending
    /// on sendmail, it either returns the RTF or mails it as a PDF.
    /// </summary>
    private void print_reg20()
    {
        bool isSendMail = false;
        // Only the presence of sendmail matters: any value, even an empty one, turns on mailing.
        if (Request.QueryString["sendmail"] != null) isSendMail = true;
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        string dlrcodeno = codeNo;
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);

        DataSet ds = new GstFun().GetPinfoData(dlrcodeno, AssYear);

        DataTable dtonlinect = GetOnlineActData(AssYear, dlrcodeno).Tables[0];
        dtonlinect.TableName = "onlineact";
        ds.Tables.Add(dtonlinect.Copy());

        // The state list is added as a copy, keeping the table's original name, because it still
        // belongs to the DataSet returned by GetGstStateList.
        DataTable dtreg02state = new GstComFun().GetGstStateList().Tables[0];
        ds.Tables.Add(dtreg02state.Copy());
        sReturnval = _Gstprint.Print_REG20(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds);

        if (isSendMail == false)
        {
            Session["sFilename"] = "clt.rtf";
            Session["sRtfVal"] = sReturnval;
            Response.Clear();
            Response.Write(sReturnval);
            Response.End();
        }
        else
        {
            // For mailing, the RTF text is converted to PDF bytes and attached as REG20.pdf.
            byte[] bretval = co_rtfpdf.co_rtf2pdf.Convert(sReturnval);

            EvraNia.CoMailer.MailUtil Co_Mail = new EvraNia.CoMailer.MailUtil(dlrcodeno);

            Co_Mail.Subject = getCompname(dlrcodeno) + " : Please find REG20";
            Co_Mail.Header = "Dear Sir/Madam,";
            string body = " Please Check ";
            Co_Mail.Body = body;
            Co_Mail.Footer = "By BrineVik";


            Co_Mail.AddFile(bretval, "" + "REG20" + ".pdf");
            Co_Mail.MailFrom = "BrineVik";
            // The mail object is stored in the session before Redirect, so whatever handles the
            // redirect can read it from there.
            HttpContext.Current.Session["Co_Mail"] = Co_Mail;
            Co_Mail.Redirect("~/BrineVik/GstPinfo.html", "~/BrineVik/GstPinfo.html", -1,"");   




        }
    }
    /// <summary>
    /// Returns the business name when the client row has a non-empty businessnm, and otherwise the
    /// Name column. The row is fetched by codeNo, and the result becomes the start of the mail
    /// subject.
    /// </summary>
    private string getCompname(string codeNo)
    {
        EvraNia.Coffice obj = new EvraNia.Coffice();

        System.Data.DataRow dlr = obj.GetClientDetailDro("Name", codeNo, 0);
        string dlrname = "";
        if (dlr["businessnm"].ToString() != "") dlrname = dlr["businessnm"].ToString();

        else dlrname = dlr["Name"].ToString();
        return dlrname;
    }
    /// <summary>
    /// Same flow as print_reg20, producing REG1 and attaching REG1.pdf when mailed.
    /// </summary>
    private void print_reg1()
    {
        bool isSendMail = false;
        if (Request.QueryString["sendmail"] != null) isSendMail = true;
        string sReturnval = "";
        GstReporting.GstPrintReport _Gstprint = new GstReporting.GstPrintReport();
        string dlrcodeno = codeNo;
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);

        DataSet ds = new GstFun().GetPinfoData(dlrcodeno, AssYear);

        DataTable dtonlinect = GetOnlineActData(AssYear, dlrcodeno).Tables[0];
        dtonlinect.TableName = "onlineact";
        ds.Tables.Add(dtonlinect.Copy());

        DataTable dtreg02state = new GstComFun().GetGstStateList().Tables[0];
        ds.Tables.Add(dtreg02state.Copy());
        sReturnval = _Gstprint.Print_REG1(Server.MapPath(".\\WordReport") + "\\" + "clt.rtf", ds);

        if (isSendMail == false)
        {
            Session["sFilename"] = "clt.rtf";
            Session["sRtfVal"] = sReturnval;
            Response.Clear();
            Response.Write(sReturnval);
            Response.End();
        }
        else
        {
            byte[] bretval = co_rtfpdf.co_rtf2pdf.Convert(sReturnval);

            EvraNia.CoMailer.MailUtil Co_Mail = new EvraNia.CoMailer.MailUtil(dlrcodeno);

            Co_Mail.Subject =getCompname(dlrcodeno)+" : Please find REG1";
            Co_Mail.Header = "Dear Sir/Madam,";
            string body = " Please Check ";
            Co_Mail.Body = body;
            Co_Mail.Footer = "By BrineVik";


            Co_Mail.AddFile(bretval, "" + "REG1" + ".pdf");
            Co_Mail.MailFrom = "BrineVik";
            HttpContext.Current.Session["Co_Mail"] = Co_Mail;
            Co_Mail.Redirect("~/BrineVik/GstPinfo.html", "~/BrineVik/GstPinfo.html", -1,"");   





        }
    }
    /// <summary>
    /// Saves the TRN from the query string against the current client and year using query type 12.
    /// It writes no response. A missing TRN parameter makes ToString throw before the database is
    /// reached.
    /// </summary>
    private void SetTRN()
    {
        string strCodeNo = codeNo;
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string strTRN = Request.QueryString["TRN"].ToString();
        // The connection is opened with the year value, while GetCTDWardCircle opens its
        // connection with 0.
        dataConnSQL dc = new dataConnSQL(DB.ID, AssYear);
        dc.ExecNonQry("usp_gst_OnlineAct", "@QryTyp~@CodeNo~@TRN", new object[] { 12, strCodeNo,strTRN });
    }
}
