/*
 * Answers AJAX requests for GST cash, credit and liability ledgers, choosing one handler from the
 * "action" request value and replying with JSON text or with base64 file bytes. Page_Load copies
 * the request values into nvc and reads the client code from session into codeNo. Every handler
 * then takes its inputs from nvc, from codeNo or from a JSON request body, and ends the reply
 * through writeToEnd. Ledger rows live in per-year databases and are read, saved, deleted and
 * imported through the usp_gst_CashLedger procedure or through SQL text. The file actions depend
 * on call order: dateValidation or FYPeriods first writes an empty workbook named from codeNo,
 * FillGSTIN_DataInXL then hands uploaded ledger JSON to readledger_FillinXL, and openXL_ledger
 * finally returns or mails the saved file.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;
using System.Data;
using EvraNia;
using EvraNia.CommFunctions;
using System.Collections.Specialized;
using System.Xml.Serialization;
using GSTExtLib;
using Newtonsoft.Json;
using System.Web.SessionState;
using Ionic.Zip;
using Newtonsoft.Json.Linq;
using Function = EvraNia.Function.Function;

/// <summary>
/// Implementing IRequiresSessionState gives the handlers read and write access to session state.
/// Page_Load needs this to read GstCodeNo, and the file actions need it to leave the file bytes,
/// the file name and the mail object in session.
/// </summary>
public class BrineVik_Ledger_ajax_handler : System.Web.UI.Page, IRequiresSessionState
{
    
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }
    protected HttpApplication ApplicationInstance 
    {
        get { return this.Context.ApplicationInstance; } 
    }

    #region Declaration
    /// <summary>
    /// Reply text shared by the handlers. getPY, getRegdate and checkPeriodBeforeRegDate write
    /// their success reply only while this is still empty, so a catch block that fills it first
    /// decides the answer for them.
    /// </summary>
    string json = string.Empty;
    string codeNo = string.Empty;
    string _action = string.Empty;
    /// <summary>
    /// Output kind chosen by the "fillin" request value, defaulting to "xl". openXL_ledger switches
    /// to the PDF file when it is "pdf", and FillGSTIN_DataInXL passes it on to the ledger readers.
    /// </summary>
    string fillin = string.Empty;
      
    /// <summary>
    /// Copy of Request.Params, which merges query string, form, cookie and server values. Most
    /// reads below call ToString on nvc[key], which throws NullReferenceException when the key is
    /// absent, so those keys are required inputs for their handler.
    /// </summary>
    NameValueCollection nvc;
   
    /// <summary>
    /// The year field is assigned only by DeleteCashGrdRow and saveCashGrdDtl, from their JSON
    /// bodies. The other handlers declare a local year and period that hide these fields.
    /// dataimported is reset to 0 at the start of every request.
    /// </summary>
    int year,period, dataimported = 0;
    #endregion

    #region Page Events
    protected void Page_Load( Object sender, EventArgs e )
    {
        // HttpCacheability.Server allows the output to be cached at the server only and tells
        // browsers and proxies not to cache it.
        Response.Cache.SetCacheability( HttpCacheability.Server );

        nvc = new NameValueCollection( Request.Params );
        dataimported = 0;

        _action = nvc["action"];
        // writeToEnd finishes with Response.End, which aborts the request thread. A missing action
        // is therefore answered here and never reaches the session read or the switch.
        if ( string.IsNullOrEmpty( _action ) ) writeToEnd( "Invalid use of url !" );

        if (string.IsNullOrEmpty(nvc["fillin"])) fillin = "xl"; else fillin = nvc["fillin"].ToString();

        // Session must hold GstCodeNo before any action runs. When it is missing, ToString throws
        // before dispatch and no handler runs.
        codeNo = Session["GstCodeNo"].ToString();

        // Several action names share one handler. dateValidation treats its two names alike, while
        // openXL_ledger and FYPeriods tell their names apart through _action or nvc["action"]. Any
        // unknown action is answered with the text "->".
        switch (_action)
        {
            case "getCashGrdDtl": getCashGrdDtl(); break;
            case "saveCashGrdDtl": saveCashGrdDtl(); break;
            case "DeleteCashGrdRow": DeleteCashGrdRow(); break;
            case "FillGSTIN_Data": FillGSTIN_Data(); break;
            case "ImportCashGrdDtl": ImportCashGrdDtl(); break;
            case "getRegdate":getRegdate(); break;
            case "getRegdateAgain": getRegdateAgain(); break;
            case "getPY": getPY(); break;
            case "dateValidation": case "dateValidation_Pdf": dateValidation(); break;
            case "dateValidation1": dateValidation1(); break;
            case "FillGSTIN_DataInXL": FillGSTIN_DataInXL(); break;
            case "openXL_ledger": case "openXL_ledger_datewise": case "MailXL_ledger": case "MailXL_ledger_datewise": openXL_ledger(); break;
            case "FYPeriods": case "FYPeriodsCur": FYPeriods(); break;
            case "FillGSTIN_DataInXL_onebyone": FillGSTIN_DataInXL_onebyone(); break;
            case "checkPeriodBeforeRegDate": checkPeriodBeforeRegDate(); break;
            case "ledgerrep": ledgerrep(); break;
            default: writeToEnd("->"); break;

        }

    }


    /// <summary>
    /// Returns an empty string when the range is valid, and otherwise only the first failing
    /// message. The checks run in order: from before the fixed base dtBS, to after the current
    /// moment, then to before from. An empty to-date is rejected before any parsing; the caller has
    /// already made sure the from-date is not empty.
    /// </summary>
    private string dateEnteredCorrect(string ledger_dtForm, string ledger_dtTo)
    {
        string dtFm = "";
        string dtTo = "";
        DateTime dtBS = new DateTime(2017, 07, 01);
        DateTime dtCR = System.DateTime.Now;

        TimeSpan ts = new TimeSpan();
        ts = default(TimeSpan);
        string msg = "";

        if (ledger_dtTo == "")
        {
            msg = "Please enter correct to date";
            return msg;
        }

        // Each input is parsed with the current culture and then written back as dd/MM/yyyy text.
        // The TryParse calls below read that text again with the current culture; if they fail,
        // the value stays DateTime.MinValue, which is earlier than dtBS and so produces the
        // from-date message.
        dtFm = Convert.ToDateTime(ledger_dtForm).ToString("dd/MM/yyyy");
        dtTo = Convert.ToDateTime(ledger_dtTo).ToString("dd/MM/yyyy");

        DateTime dt_fm; DateTime.TryParse(dtFm, out dt_fm);
        DateTime dt_to; DateTime.TryParse(dtTo, out dt_to);

        ts = dt_fm - dtBS;
        if (ts.TotalDays < 0) msg = "Please enter correct from date";

        if (msg == "")
        {
            ts = dt_to - dtCR;
            if (ts.TotalDays > 0) msg = "To date cannot be greater than current date";
        }

        if (msg == "")
        {
            ts = dt_to - dt_fm;
            if (ts.TotalDays < 0) msg = "To date must be greater than equal to  from date";
        }

        return msg;

    }

    /// <summary>
    /// Builds one ledger report across every year database that exists for codeNo. The result is
    /// sorted and numbered by autoid and can be filtered by the frmdt/todt range and by the typ
    /// ledger type. All errors, including a failed date check, come back as status "error" with the
    /// message in data.
    /// </summary>
    private void ledgerrep()
    {

        try
        {
            string sqry = "";
            string selQrystr = "";
            string QryStr_cdb = "";
            System.Data.DataSet dsGrid = new DataSet();
            string connstr1 = "";
            string connstr2 = "";
            int year = 2017;
            bool canrun = true;


            connstr2 = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            // Years are probed upward from 2017 until GetDatabaseString returns an empty string,
            // so a missing year ends the search even if later years exist. For example, if 2017
            // and 2018 exist and 2019 does not, two selects are joined with "union all" and the
            // loop stops after 2019.
            while (canrun)
            {
                connstr1 = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);
                if (!string.IsNullOrEmpty(connstr1))
                {
                    string dbname = "";
                    // Year databases are named by two-digit year, so 2018 gives BrineVik18. The
                    // first one found also gives the table layout for the temp table.
                    dbname = "BrineVik" + (year - 2000).ToString();
                    if (QryStr_cdb == "") { QryStr_cdb = dbname; }
                    if (selQrystr == "")
                    {
                        selQrystr = " select codeno,period,CashDate,Refno,Description1,trantype,IGST_tax,IGST_intrest,IGST_Panelty,IGST_Fees,IGST_Other,IGST_Total,CGST_tax,CGST_intrest,CGST_Panelty,CGST_Fees,CGST_Other,CGST_Total,SGST_tax,SGST_intrest,SGST_Panelty,SGST_Fees,SGST_Other,SGST_Total,Cess_tax,Bal_tax,Bal_intrest,Bal_Panelty,Bal_Fees,Bal_Other,Bal_Total,autoid,ledgerType,TaxPeriod,SourceOfCrUtil,LedgerDisCharge,lliabilityType,src,Cess_intrest,Cess_Panelty,Cess_Fees,Cess_Other,Cess_Total,isimp,TaxPrdYear,totalrunbal,rpt_dt,dpt_hour,dpt_MM,dpt_Sec from " + dbname + ".dbo.tbl_gst_CashLedger where CodeNo=@codeNo  ";
                    }
                    else
                    {
                        selQrystr = selQrystr + " union all " + " select codeno,period,CashDate,Refno,Description1,trantype,IGST_tax,IGST_intrest,IGST_Panelty,IGST_Fees,IGST_Other,IGST_Total,CGST_tax,CGST_intrest,CGST_Panelty,CGST_Fees,CGST_Other,CGST_Total,SGST_tax,SGST_intrest,SGST_Panelty,SGST_Fees,SGST_Other,SGST_Total,Cess_tax,Bal_tax,Bal_intrest,Bal_Panelty,Bal_Fees,Bal_Other,Bal_Total,autoid,ledgerType,TaxPeriod,SourceOfCrUtil,LedgerDisCharge,lliabilityType,src,Cess_intrest,Cess_Panelty,Cess_Fees,Cess_Other,Cess_Total,isimp,TaxPrdYear,totalrunbal,rpt_dt,dpt_hour,dpt_MM,dpt_Sec from " + dbname + ".dbo.tbl_gst_CashLedger where CodeNo=@codeNo  ";
                    }
                }
                else canrun = false;
                year++;
            }

            if (selQrystr != "")
            {
                // The stored row set is copied into a temp table. "select top 1 into" borrows the
                // table layout from the first year database and the delete then empties it.
                // IDENTITY_INSERT lets the explicit column list carry the original autoid values
                // into it. Each source is named with the three-part dbname.dbo form, so the batch
                // runs on the connstr2 connection and still reaches every year database.
                sqry = " select top 1 * into #tblLedger from " + QryStr_cdb + ".dbo.tbl_gst_CashLedger";
                sqry = sqry + " delete from #tblLedger; ";

                sqry = sqry + " SET IDENTITY_INSERT #tblLedger ON ";
                sqry = sqry + " insert into #tblLedger (codeno,period,CashDate,Refno,Description1,trantype,IGST_tax,IGST_intrest,IGST_Panelty,IGST_Fees,IGST_Other,IGST_Total,CGST_tax,CGST_intrest,CGST_Panelty,CGST_Fees,CGST_Other,CGST_Total,SGST_tax,SGST_intrest,SGST_Panelty,SGST_Fees,SGST_Other,SGST_Total,Cess_tax,Bal_tax,Bal_intrest,Bal_Panelty,Bal_Fees,Bal_Other,Bal_Total,autoid,ledgerType,TaxPeriod,SourceOfCrUtil,LedgerDisCharge,lliabilityType,src,Cess_intrest,Cess_Panelty,Cess_Fees,Cess_Other,Cess_Total,isimp,TaxPrdYear,totalrunbal,rpt_dt,dpt_hour,dpt_MM,dpt_Sec) ";

                // When frmdt is given, todt must be present too; ToString on a missing todt throws
                // and is answered by the catch as an error. A range that fails dateEnteredCorrect
                // is answered at once and no SQL runs.
                if (!string.IsNullOrEmpty(nvc["frmdt"]))
                {
                    string msg = dateEnteredCorrect(nvc["frmdt"].ToString(), nvc["todt"].ToString());
                    if (msg.Length > 0)
                    {
                        json = "{ \"status\":\"error\", \"data\": \"" + msg + "\"}";
                        writeToEnd(json);
                        return;
                    }

                    // Convert style 106 writes the date as "dd mon yyyy", and replace turns the
                    // spaces into hyphens, so a stored 5 January 2019 becomes "05-Jan-2019".
                    // Because the select also includes *, the stored CashDate column comes back as
                    // well. The temp table is dropped at the end of the same batch.
                    sqry = sqry + selQrystr + "; select row_number() OVER (ORDER BY AUTOID) AS SrNo," +
                        "replace(convert(varchar(20),CashDate,106),' ','-') as CashDate,* from #tblLedger" +
                        " where CashDate>=@frmdt and CashDate<=@todt" +
                        (string.IsNullOrEmpty(nvc["typ"]) ? "" : " and ledgerType=@typ") + " ; drop table #tblLedger;";
                }
                else if (!string.IsNullOrEmpty(nvc["typ"]))
                {
                    sqry = sqry + selQrystr + "; select row_number() OVER (ORDER BY AUTOID) AS SrNo,replace(convert(varchar(20),CashDate,106),' ','-') as CashDate,* from #tblLedger where ledgerType=@typ; drop table #tblLedger;";
                }
                else
                {
                    sqry = sqry + selQrystr + "; select row_number() OVER (ORDER BY AUTOID) AS SrNo,replace(convert(varchar(20),CashDate,106),' ','-') as CashDate,* from #tblLedger; drop table #tblLedger;";
                }
                using (SqlConnection cs = new SqlConnection(connstr2))
                {
                    SqlCommand cmd = new SqlCommand(sqry, cs);
                    cmd.CommandType = CommandType.Text;
                    // Parameters are added under the same conditions that put @frmdt, @todt and
                    // @typ into the query text, so each name in the SQL has a value.
                    cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    if (!string.IsNullOrEmpty(nvc["frmdt"]))
                    {
                        cmd.Parameters.Add(new SqlParameter("@frmdt", nvc["frmdt"].ToString()));
                        cmd.Parameters.Add(new SqlParameter("@todt", nvc["todt"].ToString()));
                    }
                    if (!string.IsNullOrEmpty(nvc["typ"]))
                        cmd.Parameters.Add(new SqlParameter("@typ", nvc["typ"].ToString()));

                    SqlDataAdapter ad_total = new SqlDataAdapter(cmd);
                    dsGrid = GSTExtLib.Sql.SqlManager.GetDataSet(ad_total);
                }

            }
            JsonSerializerSettings settings;
            settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Include;
            // When no year database is found, dsGrid stays an empty DataSet and the reply is still
            // "success" with that empty set as data.
            json = Newtonsoft.Json.JsonConvert.SerializeObject(dsGrid, settings);
            json = "{ \"status\":\"success\", \"data\": " + json + "}";

        }
        catch (Exception e)
        {
            // JsonConvert.ToString quotes and escapes the message, so quotes inside an exception
            // text still give valid JSON here.
            json = "{ \"status\":\"error\", \"data\": " + JsonConvert.ToString(e.Message) + "}";
        }

        writeToEnd(json);

    }

    #region Excel/PDF file creation /Read /Email

    /// <summary>
    /// Returns or mails the workbook saved at codeNo + "_ledger.xls", or hands off to the PDF
    /// variant when fillin is "pdf". The file must already exist: ReadAllBytes throws when it is
    /// missing, and nothing here catches that.
    /// </summary>
    private void openXL_ledger()
    {
        if (fillin == "pdf")
        {
            openXL_ledger_Pdf();
            return;

        }

        string DirPath = HttpContext.Current.Server.MapPath("~/BrineVik/JsonFiles/" + codeNo + "_ledger.xls");

        NativeExcel.IWorkbook workbook1;

        // For the datewise actions the saved workbook is reopened, its "Electronic Cash Ledger"
        // sheet is set visible, and the workbook is saved back to the same path before it is read.
        if (this._action == "openXL_ledger_datewise" || this._action == "MailXL_ledger_datewise")
        {
            workbook1 = NativeExcel.Factory.OpenWorkbook(DirPath);
            workbook1.Worksheets["Electronic Cash Ledger"]
                .Visible = NativeExcel.XlSheetVisibility.xlSheetVisible;
            workbook1.SaveAs(DirPath);
        }
        NativeExcel.IWorkbook workbook2;
        // FormType 6 or 7 makes the "Electronic Credit Ledger" sheet visible, but only if a sheet
        // of that name exists. A datewise request with one of these form types opens and saves the
        // file twice, once for each sheet.
        if (nvc["FormType"] != null)
            if (nvc["FormType"].ToString() == "6" || nvc["FormType"].ToString() == "7")
            {
                workbook2 = NativeExcel.Factory.OpenWorkbook(DirPath);
                if (workbook2.Worksheets["Electronic Credit Ledger"] != null)
                    workbook2.Worksheets["Electronic Credit Ledger"]
                        .Visible = NativeExcel.XlSheetVisibility.xlSheetVisible;
                workbook2.SaveAs(DirPath);
            }

        Byte[] BtArr = File.ReadAllBytes(DirPath);
        Response.Clear();
        // The bytes and the file name are left in session for both the mail path and the direct
        // reply.
        Session["ExcelExcel"] = BtArr;
        Session["sFilename"] = codeNo + "_ledger.xls";

        if (this._action == "MailXL_ledger_datewise" || this._action == "MailXL_ledger")
        {

            EvraNia.CoMailer.MailUtil co = new EvraNia.CoMailer.MailUtil(codeNo);
            int frmyr = 0; int toyr = 0;
            // finyear is read from the query string rather than from nvc, and it must be present.
            // toyr is the next year less 2000, so a finyear of 2019 gives the text "2019-20". A
            // finyear that does not parse leaves 0, which gives "0--1999".
            int.TryParse(Request.QueryString["finyear"].ToString(), out frmyr);
            toyr = (frmyr + 1) - 2000;
            string mailSubject = getCompnameWithGSTN(codeNo) + " : " + "Kindly find attachment of GST Ledger report of " + frmyr.ToString() + "-" + toyr.ToString();
            string mailBody = "GST Ledger report for the period of " + frmyr + "-" + toyr;
            // The short text held in mailBody is used as the mail subject, and the longer
            // mailSubject text, which includes the company name and GSTIN, becomes the mail body.
            co.Subject = mailBody;
            co.Header = "Dear Sir/Madam,";
            co.Body = mailSubject;
            co.Footer = "By BrineVik";
            co.AddFile(BtArr, codeNo + "_ledger.xls");
            co.MailFrom = "BrineVik";
            Session["Co_Mail"] = co;
            // The mail path stores the MailUtil object in session and returns after Redirect, so
            // no base64 text is written to the reply.
            co.Redirect("~/BrineVik/Report_Utilities.html", "~/BrineVik/Report_Utilities.html", -1, "");
            return;
        }

        // The direct path writes the file as base64 text and then ends the response.
        Response.Write(Convert.ToBase64String(BtArr));
        Response.End();
    }

    /// <summary>
    /// Follows openXL_ledger, but reads codeNo + "_ledger.pdf" and has no sheet-visibility steps.
    /// That PDF must already exist under JsonFiles, because ReadAllBytes throws otherwise.
    /// </summary>
    private void openXL_ledger_Pdf()
    {
        Response.Clear();
        string DirPath = HttpContext.Current.Server.MapPath("~/BrineVik/JsonFiles/" + codeNo + "_ledger.pdf");

        Byte[] BtArr = File.ReadAllBytes(DirPath);

        Session["ExcelExcel"] = BtArr;

        Session["sFilename"] = codeNo + "_ledger.pdf";
        if (this._action == "MailXL_ledger_datewise" || this._action == "MailXL_ledger")
        {

            EvraNia.CoMailer.MailUtil co = new EvraNia.CoMailer.MailUtil(codeNo);
            int frmyr = 0; int toyr = 0;
            int.TryParse(Request.QueryString["finyear"].ToString(), out frmyr);
            toyr = (frmyr + 1) - 2000;
            string mailSubject = getCompnameWithGSTN(codeNo) + " : " + "Kindly find attachment of GST Ledger report of " + frmyr.ToString() + "-" + toyr.ToString();
            string mailBody = "GST Ledger report for the period of " + frmyr + "-" + toyr;
            co.Subject = mailBody;
            co.Header = "Dear Sir/Madam,";
            co.Body = mailSubject;
            co.Footer = "By BrineVik";
            co.AddFile(BtArr, codeNo + "_ledger.pdf");
            co.MailFrom = "BrineVik";
            Session["Co_Mail"] = co;
            co.Redirect("~/BrineVik/Report_Utilities.html", "~/BrineVik/Report_Utilities.html", -1, "");
            return;

        }

        Response.Write(Convert.ToBase64String(BtArr));
        Response.End();
    }

    /// <summary>
    /// Turns workbook bytes into a PDF and returns the PDF's path. The bytes are saved as abc.xls,
    /// the first worksheet is exported to HTML, and the HTML bytes go to GetWordToPdfFile. Every
    /// call uses the same fixed file names in the Formats folder, so calls that overlap work on the
    /// same files.
    /// </summary>
    public static string GetExcelToPdfFile(Byte[] bt)
    {
        String strStyleFilePath = HttpContext.Current.Server.MapPath("~/DepartmentalLetter/Formats/abc.xls");

        FileStream FileStream1 = new FileStream(strStyleFilePath, FileMode.Create, FileAccess.ReadWrite);
        FileStream1.Write(bt, 0, bt.Length);
        FileStream1.Close();

        NativeExcel.IWorkbook workbook = NativeExcel.Factory.OpenWorkbook(strStyleFilePath);
        string htmlname = strStyleFilePath.Replace(".xls", ".htm");
        if (workbook != null)
        {
            // The loop runs over every sheet, but only sheet 1 is saved, so later sheets are left
            // out of the PDF.
            for (int i = 1; i <= workbook.Worksheets.Count; i++)
            {
                if (i == 1) workbook.Worksheets[i].SaveAs(htmlname, NativeExcel.XlFileFormat.xlHtml);
            }
        }

        bt = File.ReadAllBytes(htmlname);
        // The temporary .xls and .htm files are deleted once the HTML bytes are in memory. Any
        // abc.doc left over is also deleted, so the next step starts from a freshly written file.
        if (System.IO.File.Exists(strStyleFilePath)) System.IO.File.Delete(strStyleFilePath);
        if (System.IO.File.Exists(htmlname)) System.IO.File.Delete(htmlname);

        htmlname = strStyleFilePath.Replace(".xls", ".doc");
        if (System.IO.File.Exists(htmlname)) System.IO.File.Delete(htmlname);

        return GetWordToPdfFile(bt);
    }

    /// <summary>
    /// Writes the given bytes to abc.doc, which holds HTML when called from GetExcelToPdfFile. It
    /// loads that file with Aspose.Words and saves abc.pdf beside it. The returned path points to
    /// that PDF, and both the .doc and the .pdf remain on disk after the call.
    /// </summary>
    public static string GetWordToPdfFile(Byte[] bt)
    {
        String strStyleFilePath = HttpContext.Current.Server.MapPath("~/DepartmentalLetter/Formats/abc.doc");

        FileStream FileStream1 = new FileStream(strStyleFilePath, FileMode.Create, FileAccess.ReadWrite);
        FileStream1.Write(bt, 0, bt.Length);
        FileStream1.Close();

        Aspose.Words.Document doc = new Aspose.Words.Document(strStyleFilePath);

        Stream mStream = new MemoryStream();
        doc.Save(mStream, Aspose.Words.SaveFormat.Html);

        string SaveFilename = strStyleFilePath.Replace(".doc", ".pdf");
        doc.SaveToPdf(SaveFilename);

        
        mStream.Position = 0;
        return SaveFilename;
    }

    /// <summary>
    /// Writes an empty three-sheet workbook, then replies with the range of months for the
    /// requested year as dd/MM/yyyy dates and as a comma list of "MM^year" entries. In each entry,
    /// months 1 to 3 carry the previous year number. The data field is always empty and the status
    /// is always "success".
    /// </summary>
    private void FYPeriods()
    {
        create_Ledger_XLFile("All");
        string dateStr = ""; string dateEnd = "";
        int iMonth = 0, iyear = 0;
        iyear = Convert.ToInt32(nvc["Year"].ToString());
        DateTime dtBS = new DateTime(2017, 07, 01);
        DateTime dtCR = System.DateTime.Now;
        DateTime dtFm; DateTime dtTo;

        // The range starts on the first of month 6 for 2017 and on the first of month 3 for every
        // later year.
        if (iyear == 2017) dtFm = new DateTime(2017, 06, 01);
        else dtFm = new DateTime(iyear, 3, 1);

        if (nvc["action"].ToString() == "FYPeriodsCur") dtTo = dtCR;
        else
        {
            // For "FYPeriods" the range ends on the last day of month 2 of the following year,
            // which is the 29th in a leap year. For "FYPeriodsCur" it ends now. Either end is then
            // limited to the current moment.
            if (DateTime.IsLeapYear(iyear + 1)) dtTo = new DateTime(iyear + 1, 2, 29); else dtTo = new DateTime(iyear + 1, 2, 28);
        }
        TimeSpan ts = new TimeSpan();
        ts = default(TimeSpan);
        ts = dtTo - dtCR;
        if (ts.TotalDays > 0) dtTo = dtCR;
        //get all periods
        string PeriodsStr = "";
        dateStr = dtFm.ToString("dd/MM/yyyy");
        dateEnd = dtTo.ToString("dd/MM/yyyy");
        // For Year 2018 with nothing clamped, the loop runs from 1 March 2018 to 28 February 2019
        // and gives "03^2017,04^2018,…,12^2018,01^2018,02^2018". That is twelve entries, with
        // months 1 to 3 labelled 2017 or 2018 as the rule above requires.
        while (dtFm <= dtTo)
        {
            iMonth = dtFm.Month; iyear = dtFm.Year;
            if (iMonth >= 1 && iMonth <= 3) iyear = iyear - 1;
            if (PeriodsStr == "") PeriodsStr = iMonth.ToString("00") + "^" + iyear.ToString();
            else PeriodsStr = PeriodsStr + "," + iMonth.ToString("00") + "^" + iyear.ToString();

            dtFm = dtFm.AddMonths(1);
        }

        string msg = "";

        json = "{\"status\":\"success\",\"data\":\"" + msg + "\",\"frmdate\":\"" + dateStr + "\",\"todate\":\"" + dateEnd + "\",\"PeriodsStr\":\"" + PeriodsStr.ToString() + "\"}"; writeToEnd(json);
    }

    /// <summary>
    /// Saves a new workbook at the shared codeNo + "_ledger.xls" path, replacing any earlier file.
    /// "All" names sheets 1 to 3. "Tax", "Credit" and "Cash" add a second sheet but name only sheet
    /// 1. Any other value saves the workbook with no sheet renamed.
    /// </summary>
    private void create_Ledger_XLFile(string vl)
    {
        NativeExcel.IWorkbook workbook = NativeExcel.Factory.CreateWorkbook();
        workbook.Worksheets.Add();

        if (vl == "All")
        {
            workbook.Worksheets[1].Name = "Electronic Cash Ledger";
            workbook.Worksheets.Add();
            workbook.Worksheets[2].Name = "Electronic Credit Ledger";
            workbook.Worksheets.Add();
            workbook.Worksheets[3].Name = "Electronic Liability Register";
        }
        else if (vl == "Tax")
        {
            workbook.Worksheets.Add();
            workbook.Worksheets[1].Name = "Electronic Liability Register";
        }
        else if (vl == "Credit")
        {
            workbook.Worksheets.Add();
            workbook.Worksheets[1].Name = "Electronic Credit Ledger";
        }
        else if (vl == "Cash")
        {
            workbook.Worksheets.Add();
            workbook.Worksheets[1].Name = "Electronic Cash Ledger";
        }

        string DirPath = HttpContext.Current.Server.MapPath("~/BrineVik/JsonFiles/" + codeNo + "_ledger.xls");
        workbook.SaveAs(DirPath, NativeExcel.XlFileFormat.xlWorkbookNormal);
    }

    /// <summary>
    /// Validates ledger_dtForm and ledger_dtTo in the same order as dateEnteredCorrect, then lists
    /// one "MM^year" entry per month of the range, each shifted back by one month. A failed check
    /// replies "failed" with only the message. LedFor must be present, since ToString on a missing
    /// value throws.
    /// </summary>
    private void dateValidation1()
    {
        string LedFor = nvc["LedFor"].ToString();

        string dtFm = "";
        string dtTo = "";
        DateTime dtBS = new DateTime(2017, 07, 01);
        DateTime dtCR = System.DateTime.Now;

        TimeSpan ts = new TimeSpan();
        ts = default(TimeSpan);
        string msg = "";
        DateTime dt_fm = dtCR; DateTime dt_to = dtCR;

        // Convert.ToDateTime returns DateTime.MinValue for a missing value, so a missing from-date
        // fails the first check instead of throwing.
        dtFm = Convert.ToDateTime(nvc["ledger_dtForm"]).ToString("dd/MM/yyyy");
        dtTo = Convert.ToDateTime(nvc["ledger_dtTo"]).ToString("dd/MM/yyyy");

        DateTime.TryParse(dtFm, out dt_fm);
        DateTime.TryParse(dtTo, out dt_to);

        ts = dt_fm - dtBS;
        if (ts.TotalDays < 0) msg = "Please enter correct from date";

        if (msg == "")
        {
            ts = dt_to - dtCR;
            if (ts.TotalDays > 0) msg = "To date cannot be greater than current date";
        }

        if (msg == "")
        {
            ts = dt_to - dt_fm;
            if (ts.TotalDays < 0) msg = "To date must be greater than equal to  from date";
        }

        //get all periods
        string PeriodsStr = "";
        int mnth = 0, yr = 0, mnth1 = 0, yr1 = 0;
        if (msg.Length == 0)
            while (new DateTime(dt_fm.Year, dt_fm.Month, 1) <= dt_to)
            {
                mnth = dt_fm.Month; yr = dt_fm.Year;
                if (mnth >= 1 && mnth <= 3) yr = yr - 1;

                // The entry names the month before: April 2018 gives 04^2018, which becomes
                // 03^2017 because month 3 takes the previous year. January 2019 gives 01^2018,
                // which becomes 12^2018. February 2019 gives 02^2018, which becomes 01^2018.
                mnth1 = 0; yr1 = 0; mnth1 = mnth - 1; yr1 = yr;
                if (mnth1 == 0) mnth1 = 12;
                if (mnth1 == 3) yr1 -= 1;
                mnth = mnth1; yr = yr1;

                if (PeriodsStr == "") PeriodsStr = mnth.ToString("00") + "^" + yr.ToString();
                else PeriodsStr = PeriodsStr + "," + mnth.ToString("00") + "^" + yr.ToString();

                dt_fm = dt_fm.AddMonths(1);
            }

        if (msg.Length > 0) json = "{\"status\":\"failed\",\"data\":\"" + msg + "\"}";
        else json = "{\"status\":\"success\",\"data\":\"" + msg + "\",\"frmdate\":\"" + dtFm + "\",\"todate\":\"" + dtTo + "\",\"PeriodsStr\":\"" + PeriodsStr.ToString() + "\"}";

        writeToEnd(json);
        return;


    }

    /// <summary>
    /// Validates the request for every LedFor value and always writes the empty workbook, even when
    /// validation fails. The reply carries status, message, the reformatted dates, and noofdays as
    /// TimeSpan text, such as "30.00:00:00". For "Tax" the dates stay empty and noofdays is
    /// "00:00:00".
    /// </summary>
    private void dateValidation()
    {
        string LedFor = nvc["LedFor"].ToString();

        string dtFm = ""; string dtTo = "";
        DateTime dtBS = new DateTime(2017, 07, 01);
        DateTime dtCR = System.DateTime.Now;

        TimeSpan ts = new TimeSpan();
        ts = default(TimeSpan);
        string msg = "";

        // For Cash, Credit and All the date range is checked. Tax skips these checks, so it never
        // reads or needs ledger_dtForm or ledger_dtTo.
        if (LedFor != "Tax")
        {
            dtFm = Convert.ToDateTime(nvc["ledger_dtForm"]).ToString("dd/MM/yyyy");
            dtTo = Convert.ToDateTime(nvc["ledger_dtTo"]).ToString("dd/MM/yyyy");

            DateTime dt_fm; DateTime.TryParse(dtFm, out dt_fm);
            DateTime dt_to; DateTime.TryParse(dtTo, out dt_to);

            ts = dt_fm - dtBS;
            if (ts.TotalDays < 0) msg = "Please enter correct from date";

            if (msg == "")
            {
                ts = dt_to - dtCR;
                if (ts.TotalDays > 0) msg = "To date cannot be greater than current date";
            }

            if (msg == "")
            {
                ts = dt_to - dt_fm;
                // The 12-month test comes before the negative test, so a reversed range reports
                // the order error. A span of exactly 365 days passes the limit and 366 days fails
                // it.
                if (ts.TotalDays > 365) msg = "date range cannot be greater than 12 months";
                if (ts.TotalDays < 0) msg = "To date must be greater than equal to  from date";
            }
        }

        int year = 0; int period = 0;
        // Year and Period are required for every LedFor other than Cash and Credit. They are
        // checked only when the dates passed, or were skipped.
        if (LedFor != "Cash" && LedFor != "Credit")
        {
            year = Convert.ToInt32(nvc["Year"].ToString());
            period = Convert.ToInt32(nvc["Period"].ToString());
            if (msg == "")
            {
                // Periods 1 to 3 fall in calendar year Year+1, and later periods fall in Year
                // itself. A period later than the current month in the current calendar year is
                // rejected: if the current calendar year is Year+1 and the month is 1, period 2
                // fails.
                if (period >= 1 && period <= 3)
                {
                    if (System.DateTime.Now.Year == year + 1)
                        if (period > System.DateTime.Now.Month)
                            msg = "Please select correct month";
                }
                else
                {
                    if (System.DateTime.Now.Year == year)
                        if (period > System.DateTime.Now.Month)
                            msg = "Please select correct month";
                }

                // For 2017, periods 4 to 6 are always rejected.
                if (year == 2017 && period >= 4 && period <= 6)
                    msg = "Please select correct month";
            }
        }

        // The workbook is built here exactly as create_Ledger_XLFile builds it, using LedFor as
        // the selector, and it replaces the file at the shared path.
        NativeExcel.IWorkbook workbook = NativeExcel.Factory.CreateWorkbook();
        workbook.Worksheets.Add();

        if (LedFor == "All")
        {
            workbook.Worksheets[1].Name = "Electronic Cash Ledger";
            workbook.Worksheets.Add();
            workbook.Worksheets[2].Name = "Electronic Credit Ledger";
            workbook.Worksheets.Add();
            workbook.Worksheets[3].Name = "Electronic Liability Register";
        }
        else if (LedFor == "Tax")
        {
            workbook.Worksheets.Add();
            workbook.Worksheets[1].Name = "Electronic Liability Register";
        }
        else if (LedFor == "Credit")
        {
            workbook.Worksheets.Add();
            workbook.Worksheets[1].Name = "Electronic Credit Ledger";
        }
        else if (LedFor == "Cash")
        {
            workbook.Worksheets.Add();
            workbook.Worksheets[1].Name = "Electronic Cash Ledger";
        }

        string DirPath = HttpContext.Current.Server.MapPath("~/BrineVik/JsonFiles/" + codeNo + "_ledger.xls");
        workbook.SaveAs(DirPath, NativeExcel.XlFileFormat.xlWorkbookNormal);


        if (msg.Length > 0) json = "{\"status\":\"failed\",\"data\":\"" + msg + "\",\"frmdate\":\"" + dtFm + "\",\"todate\":\"" + dtTo + "\",\"noofdays\":\"" + ts.ToString() + "\"}";
        else
        {
            json = "{\"status\":\"success\",\"data\":\"" + msg + "\",\"frmdate\":\"" + dtFm + "\",\"todate\":\"" + dtTo + "\",\"noofdays\":\"" + ts.ToString() + "\"}";
        }
        writeToEnd(json);
    }

    private void getPY()
    {
        getPY(1);
    }

    /// <summary>
    /// Runs usp_gst_CashLedger with QryTyp 17 for the given year and period. The period defaults to
    /// 0 when it is missing or does not parse. year is parsed outside the try, so a missing or
    /// non-numeric year throws without a JSON reply. Only isjson 1 writes a reply.
    /// </summary>
    private void getPY(int isjson)
    {
        int year = int.Parse(nvc["year"]);
        int period = 0; int.TryParse(nvc["period"], out period);
        try
        {
            string sqlstr = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            dataConnSQL x = new dataConnSQL(GSTExtLib.DB.ID, year);
            // QryTyp 17 runs against the database for the requested year. The success reply below
            // is written only when no failure text was set here.
            x.ExecNonQry("usp_gst_CashLedger", "@QryTyp~@codeNo~@period", 17, codeNo, period);
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
        if (isjson == 1)
        {
            if (json == string.Empty) json = "{ \"status\":\"success\"}";
            writeToEnd(json);
        }

    }

    /// <summary>
    /// Runs getRegdate against the "todate" request value instead of today. The value is required
    /// and is parsed with the current culture.
    /// </summary>
    private void getRegdateAgain()
    {
        DateTime dt_Todate = DateTime.Today;
        DateTime dtTodate = dt_Todate.Date;

        dtTodate = Convert.ToDateTime(nvc["todate"].ToString());
        getRegdate(dtTodate);
    }

    private void getRegdate()
    {
        DateTime dt_Todate = DateTime.Today;
        DateTime dtTodate = dt_Todate.Date;
        getRegdate(dtTodate);
    }

    /// <summary>
    /// Replies with a start date, as dd-MM-yyyy, no more than 179 days before dtcr. The base is the
    /// stored GSTIN_Date, or the fixed 2017 base when there is no row or the date is empty.
    /// totaldays is the gap between dtcr and the base before that limit is applied.
    /// </summary>
    private void getRegdate(DateTime dtcr)
    {
        int year = int.Parse(nvc["year"]); ;
        string noofrows = ""; string GSTIN_Date = "";
        TimeSpan ts = new TimeSpan();
        ts = default(TimeSpan);
        string dt = "01-07-2017";
        string dt_now = "";
        try
        {
            DataSet ds = new DataSet();
            string sqlstr = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            dataConnSQL dc2 = new dataConnSQL(GSTExtLib.DB.ID, year);
            ds = dc2.FillDataset("usp_gst_ginfo", "@codeNo~@qrytype", codeNo, "select");
            DateTime dtGSTR3_Reglast;
            dtGSTR3_Reglast = new DateTime(2017, 07, 01);
            if (ds.Tables.Count > 0)
            {
                noofrows = ds.Tables[0].Rows.Count.ToString();
                if (ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]["GSTIN_Date"] != null && ds.Tables[0].Rows[0]["GSTIN_Date"].ToString() != "")
                {
                    GSTIN_Date = Convert.ToDateTime(ds.Tables[0].Rows[0]["GSTIN_Date"].ToString()).ToString("dd-MMM-yyyy");
                    dtGSTR3_Reglast = Convert.ToDateTime(ds.Tables[0].Rows[0]["GSTIN_Date"].ToString());
                    ts = dtcr - dtGSTR3_Reglast;

                    // When dtcr is 200 days after the registration date, the start moves forward
                    // by 21 days to 179 days before dtcr, while totaldays still reports 200. A gap
                    // under 180 days keeps the registration date itself as the start.
                    if (ts.TotalDays >= 180) dtGSTR3_Reglast = dtGSTR3_Reglast.AddDays(ts.TotalDays - 179);
                    dt = dtGSTR3_Reglast.ToString("dd-MM-yyyy");
                }
            }
            // An empty result table gives noofrows as an empty string, not "0", and that empty
            // value sends the code to the fixed-base branch below.
            if (noofrows == "0") noofrows = "";
            if (noofrows == "" || GSTIN_Date == "")
            {
                dtGSTR3_Reglast = new DateTime(2017, 07, 01);
                ts = dtcr - dtGSTR3_Reglast;

                if (ts.TotalDays >= 180) dtGSTR3_Reglast = dtGSTR3_Reglast.AddDays(ts.TotalDays - 179);
                dt = dtGSTR3_Reglast.ToString("dd-MM-yyyy");
            }
            dt_now = dtcr.ToString("dd-MM-yyyy");
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }

        // Success is written only when no failure text was set above, so a caught exception is
        // answered as failed.
        if (json == string.Empty) json = "{ \"status\":\"success\", \"data\":\"" + dt + "\", \"totaldays\":\"" + ts.TotalDays + "\", \"noofrows\":\"" + noofrows + "\", \"GSTIN_Date\":\"" + GSTIN_Date + "\", \"todate\":\"" + dt_now + "\"}";
        writeToEnd(json);
    }

    /// <summary>
    /// Replies with the number of days from the registration date to the start of the requested
    /// period. Negative values mean the period begins before registration. The registration date is
    /// printed as dd-MM-yyyy and defaults to the fixed 2017 base when none is stored. No check is
    /// made that a result table exists; if none does, the exception is answered as "failed".
    /// </summary>
    private void checkPeriodBeforeRegDate()
    {
        int year = int.Parse(nvc["year"]);
        int period = 0; int.TryParse(nvc["period"], out period);
        TimeSpan ts = new TimeSpan();
        ts = default(TimeSpan);
        string GSTIN_Date = "";

        try
        {
            DataSet ds = new DataSet();
            string sqlstr = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            dataConnSQL dc2 = new dataConnSQL(GSTExtLib.DB.ID, year);
            ds = dc2.FillDataset("usp_gst_ginfo", "@codeNo~@qrytype", codeNo, "select");
            DateTime GSTIN_DtEntered;
            GSTIN_DtEntered = new DateTime(2017, 07, 01);
            if (ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]["GSTIN_Date"] != null && ds.Tables[0].Rows[0]["GSTIN_Date"].ToString() != "")
            {
                GSTIN_DtEntered = Convert.ToDateTime(ds.Tables[0].Rows[0]["GSTIN_Date"].ToString());
                GSTIN_Date = GSTIN_DtEntered.ToString("dd-MM-yyyy");
            }

            // Periods 1 to 3 map to that month of Year+1. Periods 21, 22, 23 and 24 map to the
            // first of month 6, 9 and 12 of Year and month 3 of Year+1. Any other period is used
            // as the month of Year, so 0 or 13 throws and the reply is "failed".
            DateTime dt_period = new DateTime(2017, 07, 01);
            if (period >= 1 && period <= 3) dt_period = new DateTime(year + 1, period, 1);  //1,2,3
            else if (period >= 21 && period <= 24)
            {
                if (period == 21) dt_period = new DateTime(year, 6, 1);
                if (period == 22) dt_period = new DateTime(year, 9, 1);
                if (period == 23) dt_period = new DateTime(year, 12, 1);
                if (period == 24) dt_period = new DateTime(year + 1, 3, 1);

            }//3 month period
            else dt_period = new DateTime(year, period, 1);

            if (GSTIN_Date == "")
            {
                GSTIN_DtEntered = new DateTime(2017, 07, 01);
                GSTIN_Date = GSTIN_DtEntered.ToString("dd-MM-yyyy");
            }

            // When month plus year match, the registration date is replaced by the first of the
            // previous month. For period 7 of 2018 with registration on 15 July 2018, the result
            // becomes 30 days instead of -14.
            if ((dt_period.Month + dt_period.Year) == (GSTIN_DtEntered.Month + GSTIN_DtEntered.Year))
                GSTIN_DtEntered = dt_period.AddMonths(-1);

            ts = dt_period - GSTIN_DtEntered;
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
        // Success is written only when no failure text was set above.
        if (json == string.Empty) json = "{ \"status\":\"success\", \"data\":\"" + ts.TotalDays + "\", \"GSTIN_Date\":\"" + GSTIN_Date + "\"}";
        writeToEnd(json);
    }

    /// <summary>
    /// Marks an imported ledger for one period, rebuilds its rows from the account summary through
    /// importGridDetail, and then replies with the refreshed grid from getCashGrdDtl. The three
    /// steps run in that order on separate connections. period, year, ledgerType, lliabilityType
    /// and isimp are all required.
    /// </summary>
    private void ImportCashGrdDtl()
    {
        int period = int.Parse(nvc["period"]);
        int year = int.Parse(nvc["year"]); ;
        string sqry = "";

        try
        {
            DataSet ds = new DataSet();
            string sqlstr = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);

            using (SqlConnection cn = new SqlConnection(sqlstr))
            {
                cn.Open();
                // The batch inserts a row with isimp '1' only when none matches, then updates
                // every matching row to the requested isimp. Afterwards at least one row exists,
                // and each row for this code, period and type carries that value. The period is
                // written into the text as a number.
                sqry = "if not exists(select * from tbl_gst_CashLedger where " +
                    "CodeNo=@codeNo and Period=" + period + " and ledgerType=@ledgerType " +
                    "and lliabilityType=@lliabilityType)";
                sqry = sqry + " begin ";
                sqry = sqry + "insert into tbl_gst_CashLedger(CodeNo,Period,ledgerType,lliabilityType,isimp) " +
                    "values(@codeNo," + period + ",@ledgerType,@lliabilityType,'1')";
                sqry = sqry + " end ";
                sqry = sqry + " update tbl_gst_CashLedger set isimp=@isimp where CodeNo=@codeNo " +
                    "and Period=" + period + " and ledgerType=@ledgerType " +
                    "and lliabilityType=@lliabilityType";

                SqlCommand cmd = new SqlCommand(sqry, cn);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                cmd.Parameters.Add(new SqlParameter("@ledgerType", nvc["ledgerType"].ToString()));
                cmd.Parameters.Add(new SqlParameter("@lliabilityType", nvc["lliabilityType"].ToString()));
                cmd.Parameters.Add(new SqlParameter("@isimp", nvc["isimp"].ToString()));
                cmd.ExecuteNonQuery();
                cn.Close();
                //2.import Grid Data
                importGridDetail();

                //refetch
                getCashGrdDtl();
            }
        }
        catch (Exception e)
        {
            // The grid reply of getCashGrdDtl ends the response by aborting the thread, which
            // lands here and answers status success with the SQL text in "data"; any other error
            // is answered as failed.
            json = e is System.Threading.ThreadAbortException ? "{ \"status\":\"success\", \"data\":\"" + sqry + "\"}" : "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
            writeToEnd(json);
        }
    }

    private void FillGSTIN_DataInXL_onebyone()
    {
        int startRow = 0; int.TryParse(nvc["crRowXL"].ToString(), out startRow);
        FillGSTIN_DataInXL(startRow);
    }
    private void FillGSTIN_DataInXL()
    {
        FillGSTIN_DataInXL(0);
    }

    /// <summary>
    /// Saves the uploaded ledger JSON under the client's folder and passes it to the ledger reader
    /// that matches ledgerType, starting at startRow. FillGSTIN_DataInXL_onebyone supplies startRow
    /// from crRowXL, defaulting to 0, and the plain action starts at row 0. year and ledgerType are
    /// required.
    /// </summary>
    private void FillGSTIN_DataInXL(int startRow)
    {
        int year = int.Parse(nvc["year"]);
        string type = nvc["ledgerType"].ToString();
        string v = "";

        String JsonData = String.Empty;
        using (Stream inputStream = this.Request.InputStream)
        {
            StreamReader reader = new StreamReader(inputStream);
            JsonData = reader.ReadToEnd();
        }

        // The JsonFiles folder and the per-client subfolder are created when they are missing,
        // before any file is written to them.
        if (!Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles")))
            Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles"));
        if (!Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles/") + codeNo))
            Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles/") + codeNo);
        string jsonFilePath = getLedgerJsonPath(type);
        if (jsonFilePath == null)
        {
            writeToEnd("{ \"status\":\"failed\", \"data\":\"Invalid ledger type\"}");
            return;
        }
        // The body is written to "<type>.json" in the client's folder, replacing the previous
        // upload of the same type.
        File.WriteAllText(jsonFilePath, JsonData);
        
        v = JsonData;
        string msg = "";

        // ledgerType is matched without regard to case. CASHDTL, ITC or CREDIT, and TAX each
        // choose a reader, and any other type leaves msg empty.
        if (type.ToUpper() == "CASHDTL")
        {
            GSTRJson.Ledger_Cash_WOTP rr = new GSTRJson.Ledger_Cash_WOTP(v);
            rr.fillin = fillin;
            msg = rr.readledger_FillinXL(year, codeNo, "Cash", startRow);
        }

        if (type.ToUpper() == "ITC" || type.ToUpper() == "Credit".ToUpper())
        {
            GSTRJson.Ledger_Credit_WOTP rr = new GSTRJson.Ledger_Credit_WOTP(v);
            // Any isdatewise value of zero or more turns on the period check with checkYear, which
            // must then be present and fit in a 16-bit integer.
            if (nvc["isdatewise"] != null && Convert.ToInt16(nvc["isdatewise"].ToString()) >= 0)
            {
                rr.checkPeriod = 1;
                rr.checkYear = Convert.ToInt16(nvc["checkYear"].ToString());
            }

            rr.fillin = fillin;
            msg = rr.readledger_FillinXL(year, codeNo, "ITC", startRow);
        }

        if (type.ToUpper() == "TAX")
        {
            GSTRJson.Ledger_Taxliability_WOTP rr = new GSTRJson.Ledger_Taxliability_WOTP(v);

            rr.fillin = fillin;
            msg = rr.readledger_FillinXL(year, codeNo, "TAX", startRow);
        }

        JsonSerializerSettings settings;
        settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;
        
        
        // msg is inserted without quotes, so the reply is valid JSON only when msg itself holds
        // JSON text.
        json = "{ \"status\":\"success\", \"data\": " + msg + " }";
        
        writeToEnd(json);
    }

    /// <summary>
    /// Saves the uploaded ledger JSON, deletes the stored rows for this period and ledger type,
    /// then parses the JSON into the year database through one of the reader classes. period, year,
    /// isConso, ledgerType, Gstr3B and wotp must all be present. Nothing in this method catches an
    /// exception, and success is replied only once every step has finished.
    /// </summary>
    private void FillGSTIN_Data()
    {
        int period = int.Parse(nvc["period"]);
        int year = int.Parse(nvc["year"]);
        bool isconso; bool.TryParse(nvc["isConso"].ToString(), out isconso);
        string type = nvc["ledgerType"].ToString();

        String JsonData = String.Empty;
        using (Stream inputStream = this.Request.InputStream)
        {
            StreamReader reader = new StreamReader(inputStream);
            JsonData = reader.ReadToEnd();
        }

        if (!Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles")))
            Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles"));
        if (!Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles/") + codeNo))
            Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles/") + codeNo);
        string jsonFilePath = getLedgerJsonPath(type);
        if (jsonFilePath == null)
        {
            writeToEnd("{ \"status\":\"failed\", \"data\":\"Invalid ledger type\"}");
            return;
        }
        File.WriteAllText(jsonFilePath, JsonData);

        string v = JsonData;

        //delete for a particular period & leder type
        string sqlstr = new Function().GetDatabaseString(DB.ID, year);
        using (SqlConnection cn = new SqlConnection(sqlstr))
        {
            cn.Open();

            // ledgerType is compared with its case kept. CASHDTL, ITC and TAX send "Cash",
            // "Credit" and "Liability" as @ledgerType, while UTLCSH and any other type send no
            // @ledgerType at all.
            SqlCommand cmd = new SqlCommand("usp_gst_CashLedger", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@QryTyp", 13));
            cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
            cmd.Parameters.Add(new SqlParameter("@period", period));
            cmd.Parameters.Add(new SqlParameter("@Gstr3B", nvc["Gstr3B"].ToString()));
            if (type == "CASHDTL")
                cmd.Parameters.Add(new SqlParameter("@ledgerType", "Cash"));
            if (type == "ITC")
                cmd.Parameters.Add(new SqlParameter("@ledgerType", "Credit"));
            if (type == "TAX")
                cmd.Parameters.Add(new SqlParameter("@ledgerType", "Liability"));

            new dataConnSQLGST().ExecuteNonQuery(DB.ID, year, cmd);
        }

        // wotp "1" selects the three WOTP readers. Any other value selects the older readers, and
        // only that branch handles UTLCSH. Every reader except the TAX and UTLCSH readers in the
        // older branch also takes the period and Gstr3B.
        if (nvc["wotp"].ToString() == "1")
        {
            if (type == "CASHDTL")
            {
                GSTRJson.Ledger_Cash_WOTP ld = new GSTRJson.Ledger_Cash_WOTP(v);
                ld.readledger(year, codeNo, "Cash", period, nvc["Gstr3B"].ToString());
            }
            if (type == "ITC")
            {
                GSTRJson.Ledger_Credit_WOTP ld = new GSTRJson.Ledger_Credit_WOTP(v);
                ld.readledger(year, codeNo, "Credit", period, nvc["Gstr3B"].ToString());
            }
            if (type == "TAX")
            {
                GSTRJson.Ledger_Taxliability_WOTP ld = new GSTRJson.Ledger_Taxliability_WOTP(v);
                ld.readledger(year, codeNo, "Liability", period, nvc["Gstr3B"].ToString());
            }
        }
        else
        {
            if (type == "CASHDTL")
            {
                GSTRJson.Ledger_Cash ld = new GSTRJson.Ledger_Cash(v);
                ld.readledger(year, codeNo, "Cash", period, nvc["Gstr3B"].ToString());
            }
            if (type == "ITC")
            {
                Ledger_Read.Ledger_Read ld = new Ledger_Read.Ledger_Read(v);
                ld.readledger_ITC(year, codeNo, "Credit", period, nvc["Gstr3B"].ToString());
            }
            if (type == "TAX")
            {
                Ledger_Read.Ledger_Read ld = new Ledger_Read.Ledger_Read(v);
                ld.readledger_Taxliability(year, codeNo, "Liability");
            }
            if (type == "UTLCSH")
            {
                Ledger_Read.Ledger_Read ld = new Ledger_Read.Ledger_Read(v);
                ld.readledger_utilitycash(year, codeNo, "Utilizecashitc");
            }
        }

        JsonSerializerSettings settings;
        settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;
        json = "{ \"status\":\"success\"}";

        writeToEnd(json);
    }

    #endregion Excel/PDF
    /// <summary>
    /// Reads the grid for one period and ledger type. When QryTyp is supplied it is used as sent;
    /// otherwise QryTyp 7 is used for consolidated views and 1 for the rest. The result tables are
    /// renamed for the client and the whole set is returned as JSON. isConso must be present, and
    /// bool.TryParse reads "1" as false.
    /// </summary>
    private void getCashGrdDtl()
    {
        int period = int.Parse(nvc["period"]);
        int year = int.Parse(nvc["year"]);
        bool isconso; bool.TryParse(nvc["isConso"].ToString(), out isconso);
        string Qtype = "";
        if (nvc["QryTyp"] != null)
            Qtype = nvc["QryTyp"].ToString();

        try
        {
            DataSet ds = new DataSet();
            string sqlstr = new Function().GetDatabaseString(DB.ID, year);
            using (SqlConnection cn = new SqlConnection(sqlstr))
            {
                cn.Open();

                SqlCommand cmd = new SqlCommand("usp_gst_CashLedger", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                if (Qtype != "") cmd.Parameters.Add(new SqlParameter("@QryTyp", Qtype));
                else
                {
                    if (isconso) cmd.Parameters.Add(new SqlParameter("@QryTyp", 7));
                    else cmd.Parameters.Add(new SqlParameter("@QryTyp", 1));
                }

                cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                cmd.Parameters.Add(new SqlParameter("@period", period));
                cmd.Parameters.Add(new SqlParameter("@ledgerType", nvc["ledgerType"].ToString()));
                if (nvc["lliabilityType"] != null)
                {
                    cmd.Parameters.Add(new SqlParameter("@lliabilityType", nvc["lliabilityType"].ToString()));
                }

                new dataConnSQLGST().Fill(cmd, ds);
                cn.Close();
            }
            ds.Tables[0].TableName = "tblcash";
            // The first else belongs to the inner isconso test, and the "else if" belongs to the
            // outer Qtype test. With no QryTyp, tables 1 and 2 become tblcashop and tblcashcl, or
            // tbldr and tblcr when consolidated. A consolidated Utilizecashitc request also names
            // table 3 tblitc.
            if (Qtype == "") if (!isconso) { ds.Tables[1].TableName = "tblcashop"; ds.Tables[2].TableName = "tblcashcl"; }
                else { ds.Tables[1].TableName = "tbldr"; ds.Tables[2].TableName = "tblcr"; if (nvc["ledgerType"].ToString() == "Utilizecashitc") ds.Tables[3].TableName = "tblitc"; }
            else if (Qtype == "5")// json, taxliab rep,cl
            {
                DataTable dt_t0 = new DataTable();
                DataView dv = ds.Tables[1].DefaultView;
                dv.RowFilter = "tag='tiitc'";
                dt_t0 = dv.ToTable();
                foreach (DataRow dr_ in dt_t0.Rows)
                {
                    DataRow crt_row1 = ds.Tables[0].NewRow();
                    crt_row1["IGST_Total"] = dr_["iamt"];
                    crt_row1["CGST_Total"] = dr_["camt"];
                    crt_row1["SGST_Total"] = dr_["samt"];
                    crt_row1["Cess_tax"] = dr_["csamt"];

                    decimal i_amt_tot = new decimal(0);
                    decimal csgst_amt_tot = new decimal(0);

                    // Bal_Total is the sum of the four amounts, and any value that does not parse
                    // counts as 0. For iamt 100, camt 50, samt 50 and a blank csamt the total is
                    // 200.
                    i_amt_tot = 0; decimal.TryParse(dr_["iamt"].ToString(), out i_amt_tot); csgst_amt_tot += i_amt_tot;
                    i_amt_tot = 0; decimal.TryParse(dr_["camt"].ToString(), out i_amt_tot); csgst_amt_tot += i_amt_tot;
                    i_amt_tot = 0; decimal.TryParse(dr_["samt"].ToString(), out i_amt_tot); csgst_amt_tot += i_amt_tot;
                    i_amt_tot = 0; decimal.TryParse(dr_["csamt"].ToString(), out i_amt_tot); csgst_amt_tot += i_amt_tot;
                    crt_row1["Bal_Total"] = csgst_amt_tot.ToString();

                    ds.Tables[0].Rows.Add(crt_row1);
                }

                //liability paid in cash
                dt_t0 = ds.Tables[2];
                foreach (DataRow dr_ in dt_t0.Rows)
                {
                    DataRow crt_row1 = ds.Tables[0].NewRow();
                    crt_row1["IGST_Total"] = dr_["IGST_Total"];
                    crt_row1["CGST_Total"] = dr_["CGST_Total"];
                    crt_row1["SGST_Total"] = dr_["SGST_Total"];
                    crt_row1["Cess_tax"] = dr_["Cess_Total"];
                    crt_row1["Bal_Total"] = dr_["Bal_Total"];

                    ds.Tables[0].Rows.Add(crt_row1);
                }
            }
            JsonSerializerSettings settings;
            settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Include;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, settings);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";

        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Deletes one grid row through QryTyp 3, then returns the two refreshed tables. The JSON body
    /// needs period and year, and autoid defaults to 0 when absent. period is read before the try
    /// blocks, so a body without it throws without a JSON reply. year is stored in the class field.
    /// </summary>
    private void DeleteCashGrdRow()
    {
        string JsonData = string.Empty;
        using (StreamReader streamreader = new StreamReader(Request.InputStream))
        {
            JsonData = streamreader.ReadToEnd();
        }
        JObject o = (JObject)JsonConvert.DeserializeObject(JsonData);

        int autoid = 0;
        if (o.Property("autoid") != null) int.TryParse(o.Property("autoid").Value.ToString(), out autoid);
        string period = o.Property("period").Value.ToString();

        DataSet ds = new DataSet();
        try
        {
            int.TryParse(o.Property("year").Value.ToString(), out year);
            try
            {
                string sqlstr = new Function().GetDatabaseString(DB.ID, year);
                using (SqlConnection cn = new SqlConnection(sqlstr))
                {
                    cn.Open();

                    SqlCommand cmd = new SqlCommand("usp_gst_CashLedger", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@QryTyp", 3));
                    cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@period", period));
                    cmd.Parameters.Add(new SqlParameter("@autoid", autoid));
                    cmd.Parameters.Add(new SqlParameter("@ledgerType", nvc["ledgerType"].ToString()));
                    if (nvc["lliabilityType"] != null)
                        cmd.Parameters.Add(new SqlParameter("@lliabilityType", nvc["lliabilityType"].ToString()));
                    new dataConnSQLGST().Fill(cmd, ds);
                    cn.Close();

                    // If the procedure returns fewer than two tables, the renaming throws and the
                    // reply is "failed".
                    ds.Tables[0].TableName = "tblcashop";
                    ds.Tables[1].TableName = "tblcashcl";

                    JsonSerializerSettings settings;
                    settings = new JsonSerializerSettings();
                    settings.Formatting = Newtonsoft.Json.Formatting.None;
                    settings.NullValueHandling = NullValueHandling.Include;
                    json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, settings);
                    json = "{ \"status\":\"success\", \"data\": " + json + " }";
                }
            }
            catch (Exception e)
            {
                json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
            }
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Rebuilds ledger rows for one period from usp_gst_AccountSummary. It deletes the rows for
    /// this code, period, ledgerType and lliabilityType, then inserts a row from each summary row
    /// whose tag matches the ledger type. Any exception is caught here and not passed back, so
    /// callers go on either way.
    /// </summary>
    private void importGridDetail()
    {
        string sqry = "";
        int period = int.Parse(nvc["period"]);
        int year = int.Parse(nvc["year"]);
        bool isconso; bool.TryParse(nvc["isConso"].ToString(), out isconso);
        try
        {
            DataSet ds = new DataSet();
            string sqlstr = new Function().GetDatabaseString(DB.ID, year);
            dataConnSQL dc2 = new dataConnSQL(DB.ID, year);
            ds = dc2.FillDataset("usp_gst_AccountSummary", "@codeNoNew~@periodNew~@yearNew", codeNo, period, year);
            sqry = "delete from tbl_gst_CashLedger where CodeNo=@codeNo and Period=" + period + " and ledgerType=@ledgerType and lliabilityType=@lliabilityType";
            execLedgerQry(sqlstr, sqry);

            //ds->tbl[0] ->saleadvtax, tbl[1] ->itc avaialble
            string colnm = ""; string desc1 = "";
            string creditdebit = "Debit";
            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    //if utilization of credit , not retqd
                    if (nvc["ledgerType"].ToString() == "Credit") colnm = ""; //off balance

                    if (nvc["ledgerType"].ToString() == "Liability")
                    {
                        colnm = "taxl_os";
                        desc1 = "Other than reverse charge";
                        DataView dv = ds.Tables[0].DefaultView;
                        dv.RowFilter = "tag='" + colnm + "'";
                        if ((dv.Count) > 0)
                        {
                            sqry = "insert into tbl_gst_CashLedger(CodeNo,period,ledgerType,lliabilityType,isimp,Description1,TaxPeriod,IGST_tax,CGST_tax,SGST_tax,Cess_tax,CashDate,trantype) values (";
                            // TaxPeriod is the year followed by the two-digit period, so 2018 and
                            // period 4 give "201804". CashDate is today's date as dd-MMM-yyyy, and
                            // the four amounts are written into the text as they come from the
                            // summary row.
                            sqry = sqry + "@codeNo," + period + ",@ledgerType,@lliabilityType,1,'" + desc1 + "','" + year.ToString() + period.ToString("00") + "'," +
                                dv[0]["iamt"].ToString() + "," + dv[0]["camt"].ToString() + "," + dv[0]["samt"].ToString() + " ," + dv[0]["csamt"].ToString() + ",'" + DateTime.Now.ToString("dd-MMM-yyyy") + "','" + creditdebit + "')";
                        }
                        // This call sits outside the match test. When no taxl_os row exists, sqry
                        // still holds the delete text, and that delete runs a second time.
                        execLedgerQry(sqlstr, sqry);
                    }

                }

                // Only the count of tables was checked, so a summary with one table throws here,
                // and the catch below absorbs it.
                if (ds.Tables[1].Rows.Count > 0)
                {
                    //off balance
                    DataView drv = ds.Tables[1].DefaultView;
                    if (nvc["ledgerType"].ToString() == "Credit")
                    {
                        colnm = "tiitc";
                        creditdebit = "Credit";
                    }
                    if (nvc["ledgerType"].ToString() == "Liability")
                    {
                        colnm = "tloi"; //liability others than reverse charge
                        desc1 = "Other than reverse charge";
                    }

                    // For Cash and other types colnm stays empty, so the filter looks for rows
                    // whose tag is an empty string. For Liability, both tables can add a row, and
                    // both carry the same description.
                    drv.RowFilter = "tag='" + colnm + "'";
                    if ((drv.Count) > 0)
                    {
                        sqry = "insert into tbl_gst_CashLedger(CodeNo,period,ledgerType,lliabilityType,isimp,Description1,TaxPeriod,IGST_tax,CGST_tax,SGST_tax,Cess_tax,CashDate,trantype) values (";
                        sqry = sqry + "@codeNo," + period + ",@ledgerType,@lliabilityType,1,'" + desc1 + "','" + year.ToString() + period.ToString("00") + "',"
                            + drv[0]["iamt"].ToString() + "," + drv[0]["camt"].ToString() + "," + drv[0]["samt"].ToString() + " ," + drv[0]["csamt"].ToString() + ",'" + DateTime.Now.ToString("dd-MMM-yyyy") + "','" + creditdebit + "')";
                        execLedgerQry(sqlstr, sqry);
                    }
                    // Unlike above, nothing runs here when no row matches.

                }
            }
        }
        catch (Exception e)
        {
            string msg = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
    }

    private void execLedgerQry(string sqlstr, string sqry)
    {
        using (SqlConnection cn = new SqlConnection(sqlstr))
        {
            cn.Open();

            SqlCommand cmd = new SqlCommand(sqry, cn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
            cmd.Parameters.Add(new SqlParameter("@ledgerType", nvc["ledgerType"].ToString()));
            cmd.Parameters.Add(new SqlParameter("@lliabilityType", nvc["lliabilityType"].ToString()));
            cmd.ExecuteNonQuery();
            cn.Close();
        }
    }

    /// <summary>
    /// Saves one grid row through QryTyp 2 from a JSON body and returns the refreshed tables.
    /// autoid defaults to 0 when absent. Every other property read here must exist in the body; a
    /// missing one throws inside the outer try and is answered as "failed". year is stored in the
    /// class field.
    /// </summary>
    private void saveCashGrdDtl()
    {
        string JsonData = string.Empty;

        using (StreamReader streamreader = new StreamReader(Request.InputStream))
        {
            JsonData = streamreader.ReadToEnd();
        }

        JObject o = (JObject)JsonConvert.DeserializeObject(JsonData);

        int autoid = 0;
        if (o.Property("autoid") != null) int.TryParse(o.Property("autoid").Value.ToString(), out autoid);
        string period = o.Property("period").Value.ToString();

        DataSet ds = new DataSet();

        try
        {
            int.TryParse(o.Property("year").Value.ToString(), out year);
            // The text "undefined" is removed wherever it appears in a value, so "undefined"
            // becomes empty and "undefinedA1" becomes "A1".
            string Refno = o.Property("Refno").Value.ToString().Replace("undefined", "");
            string CashDate = o.Property("CashDate").Value.ToString().Replace("undefined", "");
            string Description1 = o.Property("Description1").Value.ToString().Replace("undefined", "");
            string trantype = o.Property("trantype").Value.ToString().Replace("undefined", "");
            string lliabilityType = "1"; if (o.Property("lliabilityType").Value.ToString() != null) lliabilityType = o.Property("lliabilityType").Value.ToString().Replace("undefined", "");

            string rpt_dt = o.Property("rpt_dt").Value.ToString().Replace("undefined", "");
            string TaxPeriod = ""; if (o.Property("TaxPeriod").Value.ToString() != null) TaxPeriod = o.Property("TaxPeriod").Value.ToString().Replace("undefined", "");
            string TaxPrdYear = ""; if (o.Property("TaxPrdYear").Value.ToString() != null) TaxPrdYear = o.Property("TaxPrdYear").Value.ToString().Replace("undefined", "");

            string SourceOfCrUtil = ""; if (o.Property("SourceOfCrUtil").Value.ToString() != null) SourceOfCrUtil = o.Property("SourceOfCrUtil").Value.ToString().Replace("undefined", "");
            string LedgerDisCharge = ""; if (o.Property("LedgerDisCharge").Value.ToString() != "null") LedgerDisCharge = o.Property("LedgerDisCharge").Value.ToString().Replace("undefined", "");

            // An empty, "undefined" or "null" date is sent as null. Any other date is reformatted
            // as dd/MMM/yyyy, where "/" is replaced by the current culture's date separator.
            if (CashDate == "" || CashDate == "undefined" || CashDate == "null") CashDate = null; else CashDate = Convert.ToDateTime(CashDate).ToString("dd/MMM/yyyy");
            if (rpt_dt == "" || rpt_dt == "undefined" || rpt_dt == "null") rpt_dt = null; else rpt_dt = Convert.ToDateTime(rpt_dt).ToString("dd/MMM/yyyy");

            decimal IGST_tax = new decimal(0); decimal.TryParse(o.Property("IGST_tax").Value.ToString(), out IGST_tax);
            // Interest, penalty, fees, other and total amounts are read only for Cash, Liability
            // and Utilizecashitc. For any other ledger type they stay 0. The _tax columns, Bal_tax
            // and totalrunbal are read for every type, and any value that does not parse gives 0.
            decimal IGST_intrest = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("IGST_intrest").Value.ToString(), out IGST_intrest);
            decimal IGST_Panelty = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("IGST_Panelty").Value.ToString(), out IGST_Panelty);
            decimal IGST_Fees = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("IGST_Fees").Value.ToString(), out IGST_Fees);
            decimal IGST_Other = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("IGST_Other").Value.ToString(), out IGST_Other);
            decimal IGST_Total = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("IGST_Total").Value.ToString(), out IGST_Total);

            decimal CGST_tax = new decimal(0); decimal.TryParse(o.Property("CGST_tax").Value.ToString(), out CGST_tax);
            decimal CGST_intrest = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("CGST_intrest").Value.ToString(), out CGST_intrest);
            decimal CGST_Panelty = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("CGST_Panelty").Value.ToString(), out CGST_Panelty);
            decimal CGST_Fees = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("CGST_Fees").Value.ToString(), out CGST_Fees);
            decimal CGST_Other = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("CGST_Other").Value.ToString(), out CGST_Other);
            decimal CGST_Total = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("CGST_Total").Value.ToString(), out CGST_Total);

            decimal SGST_tax = new decimal(0); decimal.TryParse(o.Property("SGST_tax").Value.ToString(), out SGST_tax);
            decimal SGST_intrest = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("SGST_intrest").Value.ToString(), out SGST_intrest);
            decimal SGST_Panelty = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("SGST_Panelty").Value.ToString(), out SGST_Panelty);
            decimal SGST_Fees = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("SGST_Fees").Value.ToString(), out SGST_Fees);
            decimal SGST_Other = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("SGST_Other").Value.ToString(), out SGST_Other);
            decimal SGST_Total = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("SGST_Total").Value.ToString(), out SGST_Total);

            decimal Cess_tax = new decimal(0); decimal.TryParse(o.Property("Cess_tax").Value.ToString(), out Cess_tax);
            decimal Cess_intrest = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("Cess_intrest").Value.ToString(), out Cess_intrest);
            decimal Cess_Panelty = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("Cess_Panelty").Value.ToString(), out Cess_Panelty);
            decimal Cess_Fees = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("Cess_Fees").Value.ToString(), out Cess_Fees);
            decimal Cess_Other = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("Cess_Other").Value.ToString(), out Cess_Other);
            decimal Cess_Total = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("Cess_Total").Value.ToString(), out Cess_Total);

            decimal Bal_tax = new decimal(0); decimal.TryParse(o.Property("Bal_tax").Value.ToString(), out Bal_tax);
            decimal Bal_intrest = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("Bal_intrest").Value.ToString(), out Bal_intrest);
            decimal Bal_Panelty = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("Bal_Panelty").Value.ToString(), out Bal_Panelty);
            decimal Bal_Fees = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("Bal_Fees").Value.ToString(), out Bal_Fees);
            decimal Bal_Other = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("Bal_Other").Value.ToString(), out Bal_Other);
            decimal Bal_Total = new decimal(0); if (nvc["ledgerType"].ToString() == "Cash" || nvc["ledgerType"].ToString() == "Liability" || nvc["ledgerType"].ToString() == "Utilizecashitc") decimal.TryParse(o.Property("Bal_Total").Value.ToString(), out Bal_Total);

            decimal totalrunbal = new decimal(0); decimal.TryParse(o.Property("totalrunbal").Value.ToString(), out totalrunbal);
            try
            {
                string sqlstr = new Function().GetDatabaseString(DB.ID, year);
                using (SqlConnection cn = new SqlConnection(sqlstr))
                {
                    cn.Open();
                    SqlCommand cmd = new SqlCommand("usp_gst_CashLedger", cn);
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.Add(new SqlParameter("@QryTyp", 2));
                    cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@period", period));
                    cmd.Parameters.Add(new SqlParameter("@autoid", autoid));
                    cmd.Parameters.Add(new SqlParameter("@Refno", Refno));
                    cmd.Parameters.Add(new SqlParameter("@CashDate", CashDate));
                    cmd.Parameters.Add(new SqlParameter("@Description1", Description1));
                    cmd.Parameters.Add(new SqlParameter("@trantype", trantype));

                    cmd.Parameters.Add(new SqlParameter("@IGST_tax", IGST_tax));
                    cmd.Parameters.Add(new SqlParameter("@IGST_intrest", IGST_intrest));
                    cmd.Parameters.Add(new SqlParameter("@IGST_Panelty", IGST_Panelty));
                    cmd.Parameters.Add(new SqlParameter("@IGST_Fees", IGST_Fees));
                    cmd.Parameters.Add(new SqlParameter("@IGST_Other", IGST_Other));
                    cmd.Parameters.Add(new SqlParameter("@IGST_Total", IGST_Total));

                    cmd.Parameters.Add(new SqlParameter("@CGST_tax", CGST_tax));
                    cmd.Parameters.Add(new SqlParameter("@CGST_intrest", CGST_intrest));
                    cmd.Parameters.Add(new SqlParameter("@CGST_Panelty", CGST_Panelty));
                    cmd.Parameters.Add(new SqlParameter("@CGST_Fees", CGST_Fees));
                    cmd.Parameters.Add(new SqlParameter("@CGST_Other", CGST_Other));
                    cmd.Parameters.Add(new SqlParameter("@CGST_Total", CGST_Total));

                    cmd.Parameters.Add(new SqlParameter("@SGST_tax", SGST_tax));
                    cmd.Parameters.Add(new SqlParameter("@SGST_intrest", SGST_intrest));
                    cmd.Parameters.Add(new SqlParameter("@SGST_Panelty", SGST_Panelty));
                    cmd.Parameters.Add(new SqlParameter("@SGST_Fees", SGST_Fees));
                    cmd.Parameters.Add(new SqlParameter("@SGST_Other", SGST_Other));
                    cmd.Parameters.Add(new SqlParameter("@SGST_Total", SGST_Total));

                    cmd.Parameters.Add(new SqlParameter("@Cess_tax", Cess_tax));
                    cmd.Parameters.Add(new SqlParameter("@Cess_intrest", Cess_intrest));
                    cmd.Parameters.Add(new SqlParameter("@Cess_Panelty", Cess_Panelty));
                    cmd.Parameters.Add(new SqlParameter("@Cess_Fees", Cess_Fees));
                    cmd.Parameters.Add(new SqlParameter("@Cess_Other", Cess_Other));
                    cmd.Parameters.Add(new SqlParameter("@Cess_Total", Cess_Total));

                    cmd.Parameters.Add(new SqlParameter("@Bal_tax", Bal_tax));
                    cmd.Parameters.Add(new SqlParameter("@Bal_intrest", Bal_intrest));
                    cmd.Parameters.Add(new SqlParameter("@Bal_Panelty", Bal_Panelty));
                    cmd.Parameters.Add(new SqlParameter("@Bal_Fees", Bal_Fees));
                    cmd.Parameters.Add(new SqlParameter("@Bal_Other", Bal_Other));
                    cmd.Parameters.Add(new SqlParameter("@Bal_Total", Bal_Total));
                    cmd.Parameters.Add(new SqlParameter("@ledgerType", nvc["ledgerType"].ToString()));

                    cmd.Parameters.Add(new SqlParameter("@TaxPeriod", TaxPeriod));
                    cmd.Parameters.Add(new SqlParameter("@TaxPrdYear", TaxPrdYear));
                    cmd.Parameters.Add(new SqlParameter("@SourceOfCrUtil", SourceOfCrUtil));
                    cmd.Parameters.Add(new SqlParameter("@LedgerDisCharge", LedgerDisCharge));
                    cmd.Parameters.Add(new SqlParameter("@lliabilityType", lliabilityType));
                    cmd.Parameters.Add(new SqlParameter("@rpt_dt", rpt_dt));
                    cmd.Parameters.Add(new SqlParameter("@totalrunbal", totalrunbal));

                    new dataConnSQLGST().Fill(cmd, ds); cn.Close();
                    // The procedure must return three tables for this renaming to work. With fewer
                    // tables it throws, and the reply becomes "failed".
                    ds.Tables[0].TableName = "tblcashop"; ds.Tables[1].TableName = "tblcashcl"; ds.Tables[2].TableName = "tblauto";

                    JsonSerializerSettings settings;
                    settings = new JsonSerializerSettings();
                    settings.Formatting = Newtonsoft.Json.Formatting.None;
                    settings.NullValueHandling = NullValueHandling.Include;
                    json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, settings);
                    json = "{ \"status\":\"success\", \"data\": " + json + " }";
                }
            }
            catch (Exception e)
            {
                json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
            }

        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Returns the trimmed text of the column, or null when reading it throws, for example when the
    /// column does not exist.
    /// </summary>
    private string GetDataRowFieldValue(DataRow datarow, string FieldName)
    {
        string FieldValue = null;

        try
        {
            FieldValue = datarow[FieldName].ToString().Trim();

        }
        catch
        {
            FieldValue = null;

        }

        return FieldValue;
    }

    /// <summary>
    /// Returns the trimmed text of the property, or null when it is missing or reading it throws.
    /// </summary>
    private string GetJObjectProperty(JObject jobject, string Property)
    {
        string PropertyValue = null;

        try
        {
            PropertyValue = jobject.Property(Property).Value.ToString().Trim();

        }
        catch
        {
            PropertyValue = null;

        }

        return PropertyValue;
    }

    /// <summary>
    /// Uses businessnm when it is not empty and Name otherwise, then adds the GSTIN in brackets
    /// only when both parts are non-empty. A name N and a GSTIN G give "N (G)", while an empty
    /// GSTIN leaves just N.
    /// </summary>
    private string getCompnameWithGSTN(string codeNo)
    {
        Coffice coff = new EvraNia.Coffice();
        DataRow drCompany = coff.GetClientDetailDro("Name", codeNo, 0);
        string Cname = "";
        if (drCompany["businessnm"].ToString() != "")
            Cname = drCompany["businessnm"].ToString();
        else
            Cname = drCompany["Name"].ToString();
        string Cgst = "";
        if (drCompany["GSTIN"].ToString() != "")
            Cgst = drCompany["GSTIN"].ToString();
        if (Cname != "" && Cgst != "")
            Cname = Cname + " (" + Cgst + ")";
        return Cname;
    }

    private string getLedgerJsonPath(string type)
    {
        // Both paths are made absolute, and the base gets exactly one trailing separator. The
        // prefix test therefore matches only files inside this client's folder, not a sibling
        // folder whose name begins with codeNo. "CASHDTL" gives <folder>\CASHDTL.json, while a
        // type such as "..\x" resolves outside the folder and returns null.
        string baseDir = Path.GetFullPath(Server.MapPath("~/BrineVik/JsonFiles/") + codeNo).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string filePath = Path.GetFullPath(Path.Combine(baseDir, type + ".json"));
        if (!filePath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)) return null;
        return filePath;
    }

    /// <summary>
    /// Clear discards any output already buffered. Response.End then sends the content and aborts
    /// the request thread, so code after a writeToEnd call never runs, and a catch(Exception)
    /// around the call sees a ThreadAbortException.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();

        Response.Write(content);
        Response.End();
    }

    #endregion Page Events
}
