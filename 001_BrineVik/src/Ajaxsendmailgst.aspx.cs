/*
 * Handles GST report, client-list and mail requests for an ASP.NET page by reading query-string,
 * form and Session values and fetching DataSets through GstFun, InvoiceHandler, DCNoteHandler or
 * stored procedures. The print handlers store the generated RTF text and the name "clt.rtf" in
 * Session, then write the same text as the whole response and end it. The JSON handlers copy the
 * first result table into a new DataSet as "clientdata", serialize it with Newtonsoft.Json and
 * wrap it as a success envelope, or return status "failed" with the exception message. Mail text
 * comes from filling placeholders in either an HTML template file or a message supplied in the
 * query string, using client rows from the database and the firm name from getfirmname. RunMailP
 * starts an external program with the "-sendmailgst" argument.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using Newtonsoft.Json;
using EvraNia.CommFunctions;

public partial class BrineVik_AjaxSendmailgst : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Builds the turnover/composition dealer RTF for the query-string year. When GetData returns
    /// no rows, the response is the text "E01 There is no record available to print" instead of
    /// RTF, so the "E01 " prefix marks the empty case.
    /// </summary>
    private void print_turnovercompositiondealer()
    {
        string sRtfVal = "";
        GstReporting.GstPrintReport cls = new GstReporting.GstPrintReport();
        // Convert.ToInt16 turns a missing "year" parameter into 0 and throws FormatException on
        // non-numeric text.
        int nyear = Convert.ToInt16(Request.QueryString["year"]);
        var dt = GetData(nyear.ToString());
        // The RTF template is WordReport\clt.rtf in the page's folder, resolved through
        // Server.MapPath.
        if (dt.Rows.Count > 0) sRtfVal = cls.print_turnovercompositiondealer(Server.MapPath(".\\WordReport") + "\\clt.rtf", dt, nyear);
        else sRtfVal = "E01 " + "There is no record available to print";

        // Both the file name and the RTF text stay in Session, so later requests in the same
        // session can still read them.
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sRtfVal;
        // Clear discards any page markup already buffered so the body holds only the report text,
        // and End stops the rest of the page lifecycle after the write.
        Response.Clear();
        Response.Write(sRtfVal);
        Response.End();
    }
    /// <summary>
    /// Follows the same flow as print_turnovercompositiondealer, but for the 9C client list
    /// filtered by assessment year, the "alpha" value and the UDIN flag, with the sort order from
    /// "sort1" passed on to the printer.
    /// </summary>
    private void print_Listofclient9c()
    {
        string sRtfVal = "";
        GstReporting.GstPrintReport cls = new GstReporting.GstPrintReport();
        int nSort = Convert.ToInt16(Request.QueryString["sort1"]);
        int nyear = Convert.ToInt16(Request.QueryString["AssYear"]);
        // Calling ToString on a missing "alpha" or "udinflag" parameter throws, so both parameters
        // must be present in the query string.
        string alphaval = Request.QueryString["alpha"].ToString();
        string udinflag = Request.QueryString["udinflag"].ToString();
        System.Data.DataSet ds = GetListofclientWithAlpha9C(nyear, 7, alphaval, Convert.ToInt16(udinflag));
        // Only the first table decides between printing and the "E01 " message.
        if (ds.Tables[0].Rows.Count > 0)
        {
            cls.setsort = nSort;
            sRtfVal = cls.print_ListofClient9C(Server.MapPath(".\\WordReport") + "\\clt.rtf", ds, nyear, (int)Convert.ToInt16(udinflag));
        }
        else sRtfVal = "E01 " + "There is no record available to print";

        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = sRtfVal;
        Response.Clear();
        Response.Write(sRtfVal);
        Response.End();
    }

    /// <summary>
    /// Returns the client mail list for the year and "alpha" filter as a JSON envelope. Any
    /// exception, including one from a missing "alpha" parameter inside the query path, becomes a
    /// "failed" envelope instead of an error page.
    /// </summary>
    private void get_ListofclientGstidAndPassword()
    {
        int nSort = Convert.ToInt16(Request.QueryString["sort1"]);
        int nyear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string alphaval = Request.QueryString["alpha"].ToString();
        try
        {
            var ds = GetListofclientMail(nyear, 7, alphaval);
            // Only the first result table is sent. It is renamed so its key in the JSON is
            // "clientdata".
            DataTable output = ds.Tables[0];
            output.TableName = "clientdata";
            DataSet op = new DataSet();
            // A DataTable can belong to only one DataSet, so a copy is added instead of the table
            // itself.
            op.Tables.Add(output.Copy());
            var setting = new JsonSerializerSettings()
            {
                Formatting = Formatting.None,
                NullValueHandling = NullValueHandling.Include
            };
            // Newtonsoft serializes a DataSet as an object keyed by table name, for example
            // {"clientdata":[{...},{...}]}. NullValueHandling.Include keeps null members in the
            // output instead of dropping them.
            responseJSON = JsonConvert.SerializeObject(op, setting);
            // The final body looks like { "status":"success", "data": {"clientdata":[...]} }.
            responseJSON = "{ " + "\"status\"" + ":" + "\"success\"" + ", " + "\"data\"" + ": " + responseJSON + " }";
        }
        catch (Exception ex)
        {
            // JsonConvert.ToString quotes and escapes the message, so quotes or backslashes in it
            // still produce valid JSON.
            responseJSON = "{\"status\":\"failed\", \"data\":" + JsonConvert.ToString(ex.Message) + "}";
        }
        writeToEnd(responseJSON);
    }

    #region "Due Date - Report"
    /// <summary>
    /// Loads pending-return clients for the requested year, form type and period. When
    /// ReturnDataset is false, the JSON envelope is written and the DataSet is also returned. When
    /// it is true, nothing is written and the caller gets the DataSet to reuse. If the query call
    /// itself throws, ds stays null and null is returned.
    /// </summary>
    private DataSet get_ReturnPending(bool ReturnDataset)
    {
        DataSet ds = null;
        int nyear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string alphaval = "";
        if (Request.QueryString["alpha"] != null)
            alphaval = Request.QueryString["alpha"].ToString();
        // The report type passed on stays 0 unless "sort1" is 3, in which case 3 is sent.
        int nOffline = 0;
        int Trunoverflag = 0;
        if (Request.QueryString["Trunoverflag"] != null)
            Trunoverflag = Convert.ToInt16(Request.QueryString["Trunoverflag"].ToString());
        int sort1 = 0;
        if (Request.QueryString["sort1"] != null)
            sort1 = Convert.ToInt16(Request.QueryString["sort1"]);
        if (sort1 == 3) nOffline = 3;
        string datefrom = "";
        if (Request.QueryString["datefrom"] != null)
            datefrom = Request.QueryString["datefrom"].ToString();
        string dateto = "";
        if (Request.QueryString["dateto"] != null)
            dateto = Request.QueryString["dateto"].ToString();
        string ApFormtype = "0";
        if (Request.QueryString["formtype"] != null)
            ApFormtype = Request.QueryString["formtype"].ToString();
        string periodid = "";
        if (Request.QueryString["periodid"] != null)
            periodid = Request.QueryString["periodid"].ToString();
        // Maps periodid to the quarter argument by exact string match. "01"–"03" give 17–19,
        // "04"–"12" give 8–16, "1"–"4" give 1–4, and anything else, including empty or "5", leaves
        // 0. For example, "05" gives 9.
        int quarter = 0;
        if (periodid == "01") quarter = 17;
        if (periodid == "02") quarter = 18;
        if (periodid == "03") quarter = 19;
        if (periodid == "04") quarter = 8;
        if (periodid == "05") quarter = 9;
        if (periodid == "06") quarter = 10;
        if (periodid == "07") quarter = 11;
        if (periodid == "08") quarter = 12;
        if (periodid == "09") quarter = 13;
        if (periodid == "10") quarter = 14;
        if (periodid == "11") quarter = 15;
        if (periodid == "12") quarter = 16;
        if (periodid == "1") quarter = 1;
        if (periodid == "2") quarter = 2;
        if (periodid == "3") quarter = 3;
        if (periodid == "4") quarter = 4;
        string GRPNo = "";
        if (Request.QueryString["GRPNo"] != null)
            GRPNo = Request.QueryString["GRPNo"].ToString();
        // Form types 8, 9, 10 and 11 override the period mapping with 19, so formtype=9 with
        // periodid=05 sends 19, not 9. ApFormtype must parse as a short, and it is parsed here
        // outside the try block.
        if (Convert.ToInt16(ApFormtype) == 8 || Convert.ToInt16(ApFormtype) == 9 || Convert.ToInt16(ApFormtype) == 10 || Convert.ToInt16(ApFormtype) == 11)
            quarter = 19;
        try
        {
            // Form type 11 uses the GSTR-10 query with the year argument fixed at 2017 and passes
            // no dates, quarter, turnover flag or group.
            if (Convert.ToInt16(ApFormtype) == 11)
                ds = GetRetunrPendingStatus10mail(2017, nOffline, alphaval);
            else
                ds = GetRetunrPendingStatus(nyear, nOffline, Convert.ToInt16(ApFormtype), datefrom, dateto, quarter, alphaval, Trunoverflag, GRPNo);
            DataTable output = ds.Tables[0];
            output.TableName = "clientdata";
            DataSet op = new DataSet();
            op.Tables.Add(output.Copy());
            // Serialization is skipped when the caller only wants the DataSet back.
            if (!ReturnDataset)
            {
                var setting = new JsonSerializerSettings()
                {
                    Formatting = Formatting.None,
                    NullValueHandling = NullValueHandling.Include
                };
                responseJSON = JsonConvert.SerializeObject(op, setting);
                responseJSON = "{ " + "\"status\"" + ":" + "\"success\"" + ", " + "\"data\"" + ": " + responseJSON + " }";
            }
        }
        catch (Exception ex)
        {
            responseJSON = "{\"status\":\"failed\", \"data\":" + JsonConvert.ToString(ex.Message) + "}";
        }
        // The write happens after the try/catch, so the failure envelope set in the catch is also
        // sent when output is wanted.
        if (!ReturnDataset)
            writeToEnd(responseJSON);
        return ds;
    }

    /// <summary>
    /// Wraps GstFun.GetReturnPendingStatusData. It adds the "gstflag" form value as the key, the
    /// "filed3B" and "filedgstr1" query flags, and the literal "1" in the position where the report
    /// variants pass "0".
    /// </summary>
    private DataSet GetRetunrPendingStatus(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, int quarter, string alpha, int Trunoverflag, string GRPNo)
    {
        string mskey = formData["gstflag"].ToString();

        string fld = "";
        if (Request.QueryString["filed3B"] != null)
            fld = Request.QueryString["filed3B"].ToString();

        // Treats "true" in any case, or "1", as set and everything else, including an absent
        // parameter, as 0. For example, filed3B=True gives 1 and filed3B=yes gives 0.
        int filed3B = (fld.ToLower() == "true" || fld.ToLower() == "1") ? 1 : 0;

        string fldR1 = "";
        if (Request.QueryString["filedgstr1"] != null)
            fldR1 = Request.QueryString["filedgstr1"].ToString();

        int filedgstr1 = (fldR1.ToLower() == "true" || fldR1.ToLower() == "1") ? 1 : 0;
        GstFun objGstFun = new GstFun();
        return objGstFun.GetReturnPendingStatusData(AssYear, rpttp, ApplicableForm, fromdate, todate, quarter, alpha, "1", mskey, Trunoverflag, filed3B, filedgstr1, GRPNo);
    }

    /// <summary>
    /// Report-side variant of the pending query. Here only "true" (any case) sets the filed flags,
    /// so "1" gives 0, unlike in GetRetunrPendingStatus. The two "0" literals take the place of the
    /// mail flag and key.
    /// </summary>
    private DataSet GetRetunrPendingStatusReport(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, int quarter, string alpha, string grpno, int Trunoverflag, int Trunoverflag9cr)
    {
        string fld = "";
        if (Request.QueryString["filed3B"] != null)
            fld = Request.QueryString["filed3B"].ToString();
        int filed3B = (fld.ToLower() == "true") ? 1 : 0;

        string fldR1 = "";
        if (Request.QueryString["filedgstr1"] != null)
            fldR1 = Request.QueryString["filedgstr1"].ToString();
        int filedgstr1 = (fldR1.ToLower() == "true") ? 1 : 0;

        GstFun objGstFun = new GstFun();
        return objGstFun.GetReturnPendingStatusDataNew(AssYear, rpttp, ApplicableForm, fromdate, todate, quarter, alpha, "0", "0", grpno, Trunoverflag, filed3B, filedgstr1, Trunoverflag9cr);
    }


    /// <summary>
    /// Works like GetRetunrPendingStatusReport but passes a quarter range string to the range query
    /// and sends 0 as the single quarter.
    /// </summary>
    private DataSet GetRetunrPendingStatusReport_Range(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, string quarterRange, string alpha, string grpno, int Trunoverflag, int Trunoverflag9cr)
    {
        string fld = "";
        if (Request.QueryString["filed3B"] != null)
            fld = Request.QueryString["filed3B"].ToString();
        int filed3B = (fld.ToLower() == "true") ? 1 : 0;

        string fldR1 = "";
        if (Request.QueryString["filedgstr1"] != null)
            fldR1 = Request.QueryString["filedgstr1"].ToString();
        int filedgstr1 = (fldR1.ToLower() == "true") ? 1 : 0;

        GstFun objGstFun = new GstFun();
        return objGstFun.GetReturnPendingStatusDataNew_Range(AssYear, rpttp, ApplicableForm, fromdate, todate, 0, alpha, "0", "0", grpno, Trunoverflag, filed3B, filedgstr1, quarterRange, Trunoverflag9cr);
    }

    /// <summary>
    /// Yearly-only variant with the same flag parsing as the report query, but without the 9C
    /// turnover flag.
    /// </summary>
    private DataSet GetRetunrPendingStatusReportYEARLYonly(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, int quarter, string alpha, string grpno, int Trunoverflag)
    {
        string fld = "";
        if (Request.QueryString["filed3B"] != null)
            fld = Request.QueryString["filed3B"].ToString();
        int filed3B = (fld.ToLower() == "true") ? 1 : 0;
        string fldR1 = "";
        if (Request.QueryString["filedgstr1"] != null)
            fldR1 = Request.QueryString["filedgstr1"].ToString();
        int filedgstr1 = (fldR1.ToLower() == "true") ? 1 : 0;
        GstFun objGstFun = new GstFun();
        return objGstFun.GetReturnPendingStatusDataNewYearlyOnly(AssYear, rpttp, ApplicableForm, fromdate, todate, quarter, alpha, "0", "0", grpno, Trunoverflag, filed3B, filedgstr1);
    }

    /// <summary>
    /// Mail-side GSTR-10 query: passes "1" as the mail flag and an empty group.
    /// </summary>
    private DataSet GetRetunrPendingStatus10mail(int AssYear, int rpttp, string alpha)
    {
        GstFun objGstFun = new GstFun();
        return objGstFun.GetReturnPendingStatusDataGSTR10(AssYear, rpttp, alpha, "1", "");
    }

    /// <summary>
    /// These thin wrappers take (rpttp, alpha, AssYear) in that order, which differs from the
    /// year-first order of the other helpers.
    /// </summary>
    private DataSet GetRetunrStatusReportRFD11(int rpttp, string alpha, int AssYear)
    {
        GstFun objGstFun = new GstFun();
        return objGstFun.GetReturnPendingStatusDataRFD11(rpttp, alpha, AssYear);
    }

    private DataSet GetRetunrfiledDRC03(int rpttp, string alpha, int AssYear)
    {
        GstFun objGstFun = new GstFun();
        return objGstFun.GetReturnfiledDRC03(rpttp, alpha, AssYear);
    }

    private DataSet GetRetunrPendingDRC03(int rpttp, string alpha, int AssYear)
    {
        GstFun objGstFun = new GstFun();
        return objGstFun.GetReturnpendingDRC03(rpttp, alpha, AssYear);
    }

    /// <summary>
    /// Report-side GSTR-10 query: passes "0" as the mail flag along with the caller's group number.
    /// </summary>
    private DataSet GetRetunrPendingStatusReportGSTR10(int AssYear, int rpttp, string alpha, string grpno)
    {
        GstFun objGstFun = new GstFun();
        return objGstFun.GetReturnPendingStatusDataGSTR10(AssYear, rpttp, alpha, "0", grpno);
    }

    /// <summary>
    /// The "gstflag" form value is read as the key only when ismail is "1"; otherwise "0" is sent.
    /// </summary>
    private DataSet GetRetunrFiledStatusReport(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, int quarter, string alpha, string grpno, int Trunoverflag, string ismail, int regtype, int Trunoverflag9cr)
    {
        string mskey = "0";
        if (ismail == "1")
            mskey = formData["gstflag"].ToString();
        GstFun objGstFun = new GstFun();
        return objGstFun.GetReturnFiledStatusDataNew(AssYear, rpttp, ApplicableForm, fromdate, todate, quarter, alpha, ismail, mskey, grpno, Trunoverflag, regtype, Trunoverflag9cr);
    }

    private DataSet GetRetunrFiledStatusReportGSTR10(int AssYear, int rpttp, string alpha, string grpno, string ismail)
    {
        string mskey = "0";
        if (ismail == "1")
            mskey = formData["gstflag"].ToString();
        GstFun objGstFun = new GstFun();
        return objGstFun.GetReturnFiledStatusDataNewGSTR10(AssYear, rpttp, alpha, ismail, grpno);
    }
    private DataSet GetGSTR3B_Offset_Liability(int AssYear, string codeno)
    {
        GstFun objGstFun = new GstFun();
        return objGstFun.GetGSTR3B_OffsetLiability(AssYear, codeno);
    }
    /// <summary>
    /// Lists debit/credit notes for the GST code in Session and the form's year and period.
    /// Amendment mode needs exactly "Y" here (case-sensitive), entryfilter defaults to 1, and
    /// supplyfilter defaults to "0". int.Parse throws if year or period is missing or non-numeric.
    /// </summary>
    private DataSet getDCNoteListInvoice()
    {
        DCNoteHandler dcNote = new DCNoteHandler();
        string gstcodeno;
        gstcodeno = gstcodeno = Session["GstCodeNo"].ToString();
        int year = int.Parse(formData["year"]);
        int period = int.Parse(formData["period"]);
        bool bAmendment = false;
        if (formData["amendment"] == "Y") bAmendment = true;
        DataSet DSD = null;
        int entryfilter = 1;
        if (!String.IsNullOrEmpty(formData["entryfilter"])) entryfilter = int.Parse(formData["entryfilter"]);

        string supplyfilter = "0";
        if (formData["supplyfilter"] != null)
            supplyfilter = formData["supplyfilter"];
        // The "supply_type" form value must be present, because ToString is called on it.
        DSD = dcNote.GetDCNoteList(gstcodeno, year, period, formData["supply_type"].ToString(), bAmendment, entryfilter.ToString(), supplyfilter);
        DSD.Tables[0].TableName = "DCNoteList";
        // The named table is passed through RemoveDataFilterDRCR, and the result is copied into a
        // fresh DataSet so it is not attached to the original one.
        var datatable = this.RemoveDataFilterDRCR(DSD.Tables[0]);
        DataSet ds1 = new DataSet();
        ds1.Tables.Add(datatable.Copy());
        return ds1;
    }
    /// <summary>
    /// Builds the invoice list for the session GST code and form year, period and filters.
    /// Amendment mode accepts "y" or "Y", and entryfilter and supplyfilter default to 1 and 0 when
    /// blank.
    /// </summary>
    private DataSet getInvoiceData()
    {
        string gstcodeno = Session["GstCodeNo"].ToString();
        int year = int.Parse(formData["year"]);
        int period = int.Parse(formData["period"]);
        string supply_type = formData["supply_type"];
        bool bAmendment = !String.IsNullOrEmpty(formData["amendment"]) ? formData["amendment"].ToUpper() == "Y" : false;
        int entryfilter = 1;
        if (!String.IsNullOrEmpty(formData["entryfilter"])) entryfilter = int.Parse(formData["entryfilter"]);
        int supplyfilter = 0;
        if (!String.IsNullOrEmpty(formData["supplyfilter"])) supplyfilter = int.Parse(formData["supplyfilter"]);

        DataSet InvD = null;
        GSTExtLib.GST.Client.ClientMaster objcltM = new GSTExtLib.GST.Client.ClientMaster(gstcodeno, year);
        InvoiceHandler INV = new InvoiceHandler();
        DataTable datatable = null;

        // Period 1–12 or 21–24 is queried on its own. Any other value, for example 0 or 13,
        // queries months 1 through 12 and combines them, which makes 12 calls.
        int[] periodList = new int[] { period };
        if ((period >= 1 && period <= 12) || (period >= 21 && period <= 24))
        {
        }
        else
        {
            periodList = new int[] { 1,2,3,4,5,6,7,8,9,10,11,12 };
        }
        foreach (int p in periodList)
        {
            if (!bAmendment)
                InvD = INV.GetInvoiceList(gstcodeno, year, p, supply_type, entryfilter, supplyfilter);
            else
                InvD = INV.GetAmendmetInvoiceList(gstcodeno, year, p, supply_type, entryfilter, supplyfilter);
            DataTable currentDatatable = InvD.Tables[0];
            // The first period's table becomes the accumulator and later tables are merged into
            // it. Rows with a matching primary key, if the tables define one, are combined rather
            // than duplicated.
            if (datatable == null)
                datatable = currentDatatable;
            else
                datatable.Merge(currentDatatable);
        }
        // The table is renamed "Invoice" before RemoveDataFilter, and the result is copied into a
        // new DataSet.
        datatable.TableName = "Invoice";
        datatable = this.RemoveDataFilter(datatable);
        DataSet ds1 = new DataSet();
        ds1.Tables.Add(datatable.Copy());
        return ds1;
    }

    private DataSet GetRetunrSatusAll(int AssYear, string periodid, int formtype)
    {
        GstFun objGstFun = new GstFun();
        return objGstFun.GetReturnStatusAll(AssYear, periodid, formtype);
    }

    private DataSet GetPartiesnotEligibleforInputCredit(int AssYear, string codeno)
    {
        GstFun objGstFun = new GstFun();
        return objGstFun.GetPartiesnoteligiblefor_InputCredit(AssYear, codeno);
    }

    private DataSet GetRetunrStatusReport(int AssYear, int rpttp, int ApplicableForm, string fromdate, string todate, string returnperiod, string alpha, string mflag, int quarter, string GRPNo, int Trunoverflag)
    {
        GstFun objGstFun = new GstFun();
        return objGstFun.GetReturnStatusDataNew(AssYear, rpttp, ApplicableForm, fromdate, todate, returnperiod, alpha, mflag, quarter, GRPNo, Trunoverflag);

    }

    #endregion
    /// <summary>
    /// Waits two seconds and then launches copath with "-sendmailgst" without waiting for it to
    /// finish. Every exception is swallowed, so the caller never learns whether the launch worked.
    /// </summary>
    private void RunMailP(string copath)
    {
        System.Threading.Thread.Sleep(2000);
        try
        {
            StartProcess(copath, "-sendmailgst", false);
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Starts an executable with optional arguments. Arguments are passed only when Params is
    /// non-blank after trimming, and WaitForExit decides whether the calling thread blocks until
    /// the process ends.
    /// </summary>
    private void StartProcess(string FilePath, string Params, bool WaitForExit)
    {
        try
        {
            System.Diagnostics.ProcessStartInfo ProcStartInfo = null;
            if (Params.Trim().Length > 0)
                ProcStartInfo = new System.Diagnostics.ProcessStartInfo(FilePath, Params.Trim());
            else
                ProcStartInfo = new System.Diagnostics.ProcessStartInfo(FilePath);

            // HttpContext.Current must exist. GetDirectoryName on the application root path, for
            // example C:\site\, yields C:\site, which becomes the working directory.
            string appath = System.Web.HttpContext.Current.Server.MapPath("~/");
            ProcStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            ProcStartInfo.WorkingDirectory = Path.GetDirectoryName(appath);
            // With UseShellExecute false, FilePath is run directly as an executable rather than
            // opened through a shell file association.
            ProcStartInfo.UseShellExecute = false;

            System.Diagnostics.Process proc = System.Diagnostics.Process.Start(ProcStartInfo);

            if (WaitForExit)
                proc.WaitForExit();
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Returns the registered firm name for the session user. AssYear defaults to 2017 and UserId
    /// defaults to 0 when they are missing from Session, and the year selects the database
    /// connection.
    /// </summary>
    private string getfirmname()
    {
        short userid = 0;
        short nyear;
        if (System.Web.HttpContext.Current.Session["AssYear"] == null)
            nyear = (short)2017;
        else
            nyear = Convert.ToInt16(System.Web.HttpContext.Current.Session["AssYear"].ToString());
        EvraNia.Function.Function fun = new EvraNia.Function.Function();
        fun.GetDatabaseConnection(1, (int)nyear);
        if (System.Web.HttpContext.Current.Session["UserId"] == null) userid = 0; else userid = Convert.ToInt16(System.Web.HttpContext.Current.Session["UserId"]);
        EvraNia.Function.GF objGF = new EvraNia.Function.GF(0);
        string str = "";
        // Counts the user's opt_Mst_indi rows. With none, the name comes from the UserId -1 row.
        int nIndi = Convert.ToInt16(objGF.ExecuteScalerQuery("Select count(opt_Mst_indi) From Tbl_Co_Tax_Setup Where UserId=" + Convert.ToString(userid)).Trim());
        if (nIndi > 0)
        {
            nIndi = Convert.ToInt16(objGF.ExecuteScalerQuery("Select opt_Mst_indi From Tbl_Co_Tax_Setup Where UserId=" + Convert.ToString(userid)).Trim());
            // A stored value greater than 1 selects the user's own RegisteredName, and 0 or 1
            // falls back to the UserId -1 row. For example, 2 gives the user's name.
            if (nIndi > 1)
                str = objGF.ExecuteScalerQuery("Select IsNull(RegisteredName,'') From Tbl_Co_Tax_Setup Where UserId=" + Convert.ToString(userid)).Trim();
            else
                str = objGF.ExecuteScalerQuery("Select IsNull(RegisteredName,'') From Tbl_Co_Tax_Setup Where UserId = -1 ");
        }
        else
            str = objGF.ExecuteScalerQuery("Select IsNull(RegisteredName,'') From Tbl_Co_Tax_Setup Where UserId = -1 ");
        return str;
    }
    /// <summary>
    /// Picks the HTML template by "Templatename" after a trimmed, case-insensitive match.
    /// "Consultant ID" becomes Template1 and keeps gstmail.htm, while "OTP Forwarder" or
    /// "Template2" switches to gstmail2.htm. If the chosen file does not exist, the literal
    /// "[Content]" is returned.
    /// </summary>
    private string get_mailDataHTM()
    {
        string sMessage = "[Content]";
        string sTemplateFile = Server.MapPath("~//BrineVik//gstmail.htm");
        string Templatename = "";
        if (Request.QueryString["Templatename"] != null) Templatename = Request.QueryString["Templatename"].ToString().Trim();
        if (Templatename.Trim().ToUpper() == "Consultant ID".Trim().ToUpper()) Templatename = "Template1";
        if (Templatename.Trim().ToUpper() == "OTP Forwarder".Trim().ToUpper()) Templatename = "Template2";
        if (Templatename.Trim().ToUpper() == "Template2".ToUpper()) sTemplateFile = Server.MapPath("~//BrineVik//gstmail2.htm");

        if (System.IO.File.Exists(sTemplateFile))
            sMessage = System.IO.File.ReadAllText(sTemplateFile);
        return sMessage;
    }

    /// <summary>
    /// Fills the HTML template with details of the client given by "codeno". An empty or missing
    /// codeno returns an empty string without reading the template or the database.
    /// </summary>
    private string replaceMaildataHTM()
    {
        string msg = "";
        string cno = "";
        if (Request.QueryString["codeno"] != null) cno = Request.QueryString["codeno"].ToString().Trim();
        if (cno.Trim() != "")
        {
            string sMessage = get_mailDataHTM();
            string sname = "";
            if (Request.QueryString["sname"] != null) sname = Request.QueryString["sname"].ToString();
            if (Request.QueryString["RID"] != null) Convert.ToInt16(Request.QueryString["RID"].ToString());
            msg = sMessage;
            Database MsDB = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
            DataSet ds = null;
            short userid = Convert.ToInt16(System.Web.HttpContext.Current.Session["UserId"]);
            // The stored procedure is called with rtptp 0 and Issmslist 1. @nOffline is added only
            // when Session["SoftType"] is not "OFFLINE", and that Session value must be set.
            DbCommand dcmd = MsDB.GetStoredProcCommand("usp_Mst_GetCodewiseclientRPT");
            MsDB.AddInParameter(dcmd, "@UserId", System.Data.DbType.Int16, userid);
            MsDB.AddInParameter(dcmd, "@IsOnline", System.Data.DbType.Int16, EvraNia.CoSettings.IsOnline);
            MsDB.AddInParameter(dcmd, "@IsTMPLApplicable", System.Data.DbType.Int16, EvraNia.CoSettings.IsTMPLApplicable);
            MsDB.AddInParameter(dcmd, "@Issmslist", System.Data.DbType.Int16, 1);
            MsDB.AddInParameter(dcmd, "@softstr", System.Data.DbType.String, "(isnull(fbt,0) = 0)");
            MsDB.AddInParameter(dcmd, "@cmsassid", System.Data.DbType.Int16, EvraNia.CoUserSettings.UserAssociationId);
            if (System.Web.HttpContext.Current.Session["SoftType"].ToString() != "OFFLINE")
                MsDB.AddInParameter(dcmd, "@nOffline", System.Data.DbType.Int16, 0);
            MsDB.AddInParameter(dcmd, "@rtptp", System.Data.DbType.Int16, 0);
            MsDB.AddInParameter(dcmd, "@codeno", System.Data.DbType.String, cno);
            ds = new dataConnSQLGST().FillDataset(MsDB, 0, 0, dcmd);
            string mobile = "";
            if (ds.Tables[0].Rows.Count > 0)
            {
                // cntmob holds '~'-separated parts: part 1 fills [MOBILE] and part 2 fills
                // [EMAIL]. For example, "A~98~x@y" gives mobile "98" and email "x@y".
                mobile = ds.Tables[0].Rows[0]["cntmob"].ToString();
                if (msg.IndexOf("[MOBILE]") > 0)
                    msg = msg.Replace("[MOBILE]", mobile.Split('~')[1].ToString());
                if (msg.IndexOf("[EMAIL]") > 0)
                    msg = msg.Replace("[EMAIL]", mobile.Split('~')[2].ToString());
            }
            // [PAN] is cleared when no client row came back.
            if (msg.IndexOf("[PAN]") > 0)
                if (ds.Tables[0].Rows.Count > 0)
                    msg = msg.Replace("[PAN]", ds.Tables[0].Rows[0]["panno"].ToString());
                else
                    msg = msg.Replace("[PAN]", "");
            // The birth date is written as dd/MM/yyyy, so 1980-03-07 becomes 07/03/1980. It is
            // left empty when there is no row or the value is blank.
            if (msg.IndexOf("[Birthday]") >= 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                    if (ds.Tables[0].Rows[0]["birth"].ToString().Trim() != "")
                        msg = msg.Replace("[Birthday]", Convert.ToDateTime(ds.Tables[0].Rows[0]["birth"].ToString()).ToString("dd/MM/yyyy"));
                    else
                        msg = msg.Replace("[Birthday]", "");
                else
                    msg = msg.Replace("[Birthday]", "");
            }
            if (msg.IndexOf("[systemdate]") > 0)
                msg = msg.Replace("[systemdate]", DateTime.Today.ToString("dd/MM/yyyy"));
            // The name is HTML-encoded because it goes into an HTML body, so "A & B" becomes "A
            // &amp; B".
            if (msg.IndexOf("[Assessee name]") > 0)
                msg = msg.Replace("[Assessee name]", System.Web.HttpUtility.HtmlEncode(sname));
            if (msg.IndexOf("[ConsultantID]") > 0)
                msg = msg.Replace("[ConsultantID]", EvraNia.CMSSettings.CmsDomain);
            // The firm name is looked up even when the template has no [firmname] token.
            string sfirmname = getfirmname();
            if (msg.IndexOf("[firmname]") > 0)
                msg = msg.Replace("[firmname]", sfirmname);
            // Mailfooter line breaks (CRLF) become <br/> so the address keeps its lines in HTML.
            DataSet Ds = EvraNia.CMSSettings.Mast_Setup();
            if (Ds.Tables.Count > 0)
                if (Ds.Tables[0].Rows.Count > 0)
                {
                    string signeraddress = Ds.Tables[0].Rows[0]["Mailfooter"].ToString();
                    signeraddress = signeraddress.Replace("\r\n", "<br/>");
                    if (msg.IndexOf("[address]") > 0)
                        msg = msg.Replace("[address]", signeraddress);

                }

        }

        return msg;
    }

    /// <summary>
    /// Maps two-digit "01"–"12" to English month names. Anything else, including single-digit "1",
    /// returns an empty string.
    /// </summary>
    private static string return_monthfromPeriod(string periodid)
    {
        string res = "";
        if (periodid == "01") res = "January";
        if (periodid == "02") res = "February";
        if (periodid == "03") res = "March";
        if (periodid == "04") res = "April";
        if (periodid == "05") res = "May";
        if (periodid == "06") res = "June";
        if (periodid == "07") res = "July";
        if (periodid == "08") res = "August";
        if (periodid == "09") res = "September";
        if (periodid == "10") res = "October";
        if (periodid == "11") res = "November";
        if (periodid == "12") res = "December";
        return res;
    }
    /// <summary>
    /// Two-digit months map to quarters starting in April: "04"–"06" give Quarter-I and "01"–"03"
    /// give Quarter-IV. Single-digit "1"–"4" give that quarter directly, and any other value gives
    /// an empty string.
    /// </summary>
    private static string return_QuarterfromPeriod(string periodid)
    {
        string res = "";
        if (periodid == "01" || periodid == "4") res = "Quarter-IV";
        if (periodid == "02" || periodid == "4") res = "Quarter-IV";
        if (periodid == "03" || periodid == "4") res = "Quarter-IV";
        if (periodid == "04" || periodid == "1") res = "Quarter-I";
        if (periodid == "05" || periodid == "1") res = "Quarter-I";
        if (periodid == "06" || periodid == "1") res = "Quarter-I";
        if (periodid == "07" || periodid == "2") res = "Quarter-II";
        if (periodid == "08" || periodid == "2") res = "Quarter-II";
        if (periodid == "09" || periodid == "2") res = "Quarter-II";
        if (periodid == "10" || periodid == "3") res = "Quarter-III";
        if (periodid == "11" || periodid == "3") res = "Quarter-III";
        if (periodid == "12" || periodid == "3") res = "Quarter-III";
        return res;
    }
    /// <summary>
    /// Fills #...# tokens in a message taken from the query string with client, period, firm and
    /// form details, and returns the result.
    /// </summary>
    private string replaceMaildata()
    {
        string sMessage = "";
        string sname = "";
        string cno = "";
        string sdueDt = "";
        string msg = "";
        string gstin = "";
        string namecont = "";
        string birth = "";
        string periodid = "";
        string filingdate = "";
        if (Request.QueryString["duedate"] != null) sdueDt = Request.QueryString["duedate"].ToString();
        // "SMSText" is read after "msg", so it wins when both are present. Both values are
        // URL-unescaped.
        if (Request.QueryString["msg"] != null)
            msg = System.Uri.UnescapeDataString(Request.QueryString["msg"].ToString());
        if (Request.QueryString["SMSText"] != null)
            msg = System.Uri.UnescapeDataString(Request.QueryString["SMSText"].ToString());
        if (Request.QueryString["codeno"] != null) cno = Request.QueryString["codeno"].ToString().Trim();
        if (Request.QueryString["sname"] != null) sname = System.Uri.UnescapeDataString(Request.QueryString["sname"].ToString().Trim());
        if (Request.QueryString["gstin"] != null) gstin = Request.QueryString["gstin"].ToString().Trim();
        if (Request.QueryString["namecont"] != null) namecont = Request.QueryString["namecont"].ToString().Trim();
        if (Request.QueryString["birth"] != null) birth = Request.QueryString["birth"].ToString().Trim();
        if (Request.QueryString["filingdate"] != null) filingdate = Request.QueryString["filingdate"].ToString().Trim();
        if (Request.QueryString["periodid"] != null) periodid = Request.QueryString["periodid"].ToString();
        sMessage = msg;
        if (sMessage.IndexOf("#MONTH#") != -1)
            sMessage = sMessage.Replace("#MONTH#", return_monthfromPeriod(periodid));
        if (sMessage.IndexOf("#QUARTER#") != -1)
            sMessage = sMessage.Replace("#QUARTER#", return_QuarterfromPeriod(periodid));
        // A literal "null" name is treated as empty.
        if (sname == "null") sname = "";
        if (sMessage.IndexOf("#name#") != -1)
            sMessage = sMessage.Replace("#name#", sname);
        // Both spellings of the party-name token get the same value.
        if ((sMessage.IndexOf("#partyName#") != -1) || (sMessage.IndexOf("#party Name#") != -1))
        {
            sMessage = sMessage.Replace("#partyName#", sname);
            sMessage = sMessage.Replace("#party Name#", sname);
        }
        if (sMessage.IndexOf("#cntper#") != -1)
            sMessage = sMessage.Replace("#cntper#", namecont);
        if (sMessage.IndexOf("#GSTIN#") != -1)
            sMessage = sMessage.Replace("#GSTIN#", gstin);
        if (sMessage.IndexOf("#filing date#") != -1)
        {
            // A non-blank filing date is reformatted as dd/MMM/yyyy, so 2020-07-05 becomes
            // 05/Jul/2020 in an English culture.
            if (filingdate.Trim() != "") filingdate = Convert.ToDateTime(filingdate).ToString("dd/MMM/yyyy");
            sMessage = sMessage.Replace("#filing date#", filingdate);
        }
        if (sMessage.IndexOf("#Birthday#") != -1)
            sMessage = sMessage.Replace("#Birthday#", birth);
        if (sMessage.IndexOf("#Due Date#") != -1)
        {
            // When the message contains #Due Date#, "duedate" must parse as a date; it is
            // rewritten as dd/MM/yyyy.
            sdueDt = Convert.ToDateTime(sdueDt).ToString("dd/MM/yyyy");
            sMessage = sMessage.Replace("#Due Date#", sdueDt);
        }
        int yr1 = Convert.ToInt16(Request.QueryString["AssYear"]);
        string sfirmname = getfirmname();
        string scQuery = "";
        // Splits the firm name into a 30-character #Firm name# and a #cont# continuation. A
        // 45-character name gives 30 + 15, a name of 30 or fewer characters leaves #cont# empty,
        // and a name of 60 or more keeps only characters 30–58 for #cont#.
        if (sfirmname.Length > 30 && sfirmname.Length < 60)
        {
            scQuery = sfirmname.Substring(30);
            sfirmname = sfirmname.Substring(0, 30);
        }
        else if (sfirmname.Length <= 30)
            scQuery = "";
        else
        {
            scQuery = sfirmname.Substring(30, 29);
            sfirmname = sfirmname.Substring(0, 30);
        }
        if (sMessage.IndexOf("#Firm name#") > 0)
            sMessage = sMessage.Replace("#Firm name#", sfirmname);
        if (sMessage.IndexOf("#cont#") != -1)
            sMessage = sMessage.Replace("#cont#", scQuery);
        // The year becomes a span label: 2019 gives "2019-20".
        if ((sMessage.IndexOf("#AY#") != -1) || (sMessage.IndexOf("#AY #") != -1))
        {
            sMessage = sMessage.Replace("#AY#", yr1.ToString() + "-" + Convert.ToString(yr1 + 1).Substring(2, 2));
            sMessage = sMessage.Replace("#AY #", yr1.ToString() + "-" + Convert.ToString(yr1 + 1).Substring(2, 2));
        }
        string frmtype = "0";
        int ApplicableForm = 0;
        // Maps formtype to a return label. 1–4 give GSTR-1, GSTR-2, GSTR-3 and GSTR-3B, and 8–10
        // give GSTR-9, GSTR-9A and GSTR-9C. 5 gives CMP-08 for years after 2018 and GSTR-4
        // otherwise, and any other value leaves "0".
        if (Request.QueryString["formtype"] != null) ApplicableForm = Convert.ToInt16(Request.QueryString["formtype"].ToString());
        if (ApplicableForm == 1) frmtype = "GSTR-1";
        if (ApplicableForm == 2) frmtype = "GSTR-2";
        if (ApplicableForm == 3) frmtype = "GSTR-3";
        if (ApplicableForm == 4) frmtype = "GSTR-3B";
        if (ApplicableForm == 5)
        {
            if (yr1 > 2018)
                frmtype = "CMP-08";
            else
                frmtype = "GSTR-4";
        }
        if (ApplicableForm == 8) frmtype = "GSTR-9";
        if (ApplicableForm == 9) frmtype = "GSTR-9A";
        if (ApplicableForm == 10) frmtype = "GSTR-9C";
        // For example, formtype 4 with periodid "03" gives "GSTR-3B, March". A single-digit
        // periodid gives "GSTR-3B, " because the month lookup returns an empty string.
        if (sMessage.IndexOf("#RETURNTYPE#") != -1)
            sMessage = sMessage.Replace("#RETURNTYPE#", frmtype + ", " + return_monthfromPeriod(periodid));
        sMessage = sMessage.Replace("#cont#", "");
        return sMessage;
    }

    /// <summary>
    /// Fills #cntper# and #Birthday# from uspGetCodewiseclientRPT on the tax database, called with
    /// rtptp 16 and the master database name. #cntper# is replaced even when the token is absent,
    /// which has no effect in that case.
    /// </summary>
    private string getBirthDatecntper(string msg, Database DbMaster, Database DbTax, string codeno, short yr, short UserId, string sMasterDabaseName, string RegName)
    {
        DbCommand dcmd = null;
        dcmd = DbTax.GetStoredProcCommand("uspGetCodewiseclientRPT");
        DbTax.AddInParameter(dcmd, "@UserId", System.Data.DbType.Int16, UserId);
        DbTax.AddInParameter(dcmd, "@IsOnline", System.Data.DbType.Int16, EvraNia.CoSettings.IsOnline);
        DbTax.AddInParameter(dcmd, "@IsTMPLApplicable", System.Data.DbType.Int16, EvraNia.CoSettings.IsTMPLApplicable);
        DbTax.AddInParameter(dcmd, "@sMasterD", System.Data.DbType.String, sMasterDabaseName);
        DbTax.AddInParameter(dcmd, "@Issmslist", System.Data.DbType.Int16, 1);
        if (System.Web.HttpContext.Current.Session["SoftType"].ToString() != "OFFLINE")
            DbTax.AddInParameter(dcmd, "@nOffline", System.Data.DbType.Int16, 0);
        DbTax.AddInParameter(dcmd, "@rtptp", System.Data.DbType.Int16, 16);
        DbTax.AddInParameter(dcmd, "@codeno", System.Data.DbType.String, codeno);
        DataSet ds = DbTax.ExecuteDataSet(dcmd);
        if (ds.Tables[0].Rows.Count > 0)
            msg = msg.Replace("#cntper#", ds.Tables[0].Rows[0]["cntmob"].ToString().Split('~')[0].ToString());
        else
            msg = msg.Replace("#cntper#", "");
        if (msg.IndexOf("#Birthday#") != -1)
        {
            // The birth date is written as dd/MM/yyyy, or cleared when there is no row or the
            // value is blank.
            if (ds.Tables[0].Rows.Count > 0)
                if (ds.Tables[0].Rows[0]["birth"].ToString().Trim() != "")
                    msg = msg.Replace("#Birthday#", Convert.ToDateTime(ds.Tables[0].Rows[0]["birth"].ToString()).ToString("dd/MM/yyyy"));
                else
                    msg = msg.Replace("#Birthday#", "");
            else
                msg = msg.Replace("#Birthday#", "");
        }
        return msg;
    }
}
