/*
 * Builds downloadable GST reconciliation and return reports for a session's code number, choosing
 * the report from the query string. Page_Load sets the heading colours, reads the query parameters
 * into fields and locals, and then works out an action name. It calls the print method for the
 * first matching action and returns right after. The printnote path differs: it sends back a note
 * CSV read from a per-client temporary folder. The helpers below lay out a month-by-tax-head
 * comparison sheet on a NativeExcel workbook and format period strings for its headings.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.IO;
using System.Drawing;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.xml;
using NativeExcel;
using Ionic.Zip;
using System.Collections.Specialized;
using HtmlAgilityPack;

using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Text;
using System.Xml.Serialization;

using System.Security.Cryptography;
using Newtonsoft.Json.Linq;


public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    protected HiddenField hdnExcelData;
    protected HtmlInputHidden hdnCheckAX;
    protected HtmlForm form1;

    int GlobalIsoptQtr;

    


    /// <summary>
    /// Heading colours keep the default empty Color until Page_Load assigns them, so any print
    /// method that uses them must run after that.
    /// </summary>
    private Color ColHeadingBack;
    private Color ColHeading;
    private Color ColHeading3;
    private Color ColGrossNet;

    /// <summary>
    /// Five running differences per group, each starting at zero; ASP.NET creates a new page
    /// instance for every request, so the sums start fresh on each download.
    /// </summary>
    private Decimal diff1Cumm_3 = 0, diff2Cumm_3 = 0, diff3Cumm_3 = 0, diff4Cumm_3 = 0, diff5Cumm_3 = 0;
    private Decimal diff1Cumm_4 = 0, diff2Cumm_4 = 0, diff3Cumm_4 = 0, diff4Cumm_4 = 0, diff5Cumm_4 = 0;

    private bool printExFlag = false;
    /// <summary>
    /// Ten tax totals, also zero at the start of each request.
    /// </summary>
    private Decimal taxTotal1 = 0, taxTotal2 = 0, taxTotal3 = 0, taxTotal4 = 0, taxTotal5 = 0, taxTotal6 = 0, taxTotal7 = 0, taxTotal8 = 0, taxTotal9 = 0, taxTotal10 = 0;
    /// <summary>
    /// Typed access to the request's profile; the cast throws InvalidCastException if the
    /// configured profile is not a DefaultProfile.
    /// </summary>
    protected global::System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (global::System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    protected global::System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }


    private bool isNewFormatPrint = false; private int set_id;
    private decimal Netgstrval1, Netgstrval2, Netgstrval3, Netgstrval4, Netgstrval5, Netgstrval6, Netgstrval7, Netgstrval8, Netgstrval9, Netgstrval10, Netgstrval11, Netgstrval12;
    private decimal NetBooks1, NetBooks2, NetBooks3, NetBooks4, NetBooks5, NetBooks6, NetBooks7, NetBooks8, NetBooks9, NetBooks10, NetBooks11, NetBooks12;
    bool printSpaceWithZero = false;
    private string identifier;
    /// <summary>
    /// Reads the session on every access and throws NullReferenceException when "gstCodeNo" is
    /// absent, so every path that uses it needs an established session.
    /// </summary>
    private string sCodeNo
    {
        get { return Session["gstCodeNo"].ToString(); }
    }
    /// <summary>
    /// Dispatcher for the page: the first matching action is printed and the method returns, so the
    /// order of the checks below decides which report wins.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // The colours are set before any dispatch so the print methods see them already filled in.
        ColHeading = Color.FromArgb(41, 117, 181); ColHeadingGrid = Color.FromArgb(181, 199, 231); ColGrossNet = Color.FromArgb(255, 217, 102);
        ColHeadingBack = Color.White; ColHeading3 = Color.FromArgb(212, 208, 200);

        // Request.QueryString is read-only; copying it gives the print methods a collection of
        // their own to read from.
        queryParams = new System.Collections.Specialized.NameValueCollection(Request.QueryString);

        // A missing or empty ReportId becomes an empty string rather than null.
        if (!string.IsNullOrEmpty(queryParams["ReportId"]))
            ReportId = queryParams["ReportId"];
        else
            ReportId = "";

        if (!string.IsNullOrEmpty(queryParams["InterPeriodOption"]))
            InterPeriodOption = queryParams["InterPeriodOption"];
        else
            InterPeriodOption = "";


        // UtilInstal keeps its prior value when the parameter is absent.
        if (queryParams["UtilInstal"] != null) UtilInstal = queryParams["UtilInstal"].ToString();

        string tmptype = "0";
        // "0" selects the first party-wise layout and "1" or "2" select the Format2 and Format22
        // layouts. With any other value the party-wise branch calls nothing, no later check
        // matches, and Page_Load produces no report.
        if (queryParams["tmptype"] != null) tmptype = queryParams["tmptype"].ToString();
        else tmptype = "0";

        // This local, not the field of the same name, drives all the routing below.
        string identifier = "";
        if (Request.QueryString.Count > 0)
        {
            if (queryParams["action"] != null) identifier = queryParams["action"];
        }

        int rate = 0;
        // Convert.ToInt16 throws FormatException on a non-numeric flag; only the value 1 turns on
        // the rate-wise variants.
        if (queryParams["ratewiseflag"] != null) rate = Convert.ToInt16(queryParams["ratewiseflag"].ToString());

        // The check ignores case. After the rename, the case-insensitive check for the plain 4a
        // action no longer matches, so the request reaches the rate-wise block instead.
        if (identifier.ToUpper() == "GSTR_4A_Recon_partywise4a".ToUpper() && rate == 1) identifier = "GSTR_4A_Recon_partywise4aRateWise";
        // A printnote request on either party-wise action, in any layout, takes the same name, so
        // it answers the note CSV that the CSV export of that action left in the client's folder.
        if ((identifier.ToUpper() == "GSTR_4A_Recon_partywise4a".ToUpper() || identifier == "GSTR_4A_Recon_partywise") && queryParams["printnote"] != null && queryParams["printnote"].ToString() != "0") identifier = "GSTR_4A_Recon_partywise4aRateWise";



        #region "New Format Excel"
        // Several checks compare exactly and others ignore case, so "gstr_4a_recon" would not
        // match here.
        if (identifier == "GSTR_4A_Recon")
        { print_GSTR_4A_Recon(); return; }
        if (identifier == "GSTR_4A_Recon_partywise")
        {

            if (tmptype == "0")
            { print_GSTR_4A_Recon_partywise(); return; }
            else if (tmptype == "1")
            {
                if (rate == 1) { print_GSTR_4A_Recon_partywise_Format2ratewise(); return; }
                print_GSTR_4A_Recon_partywise_Format2(); return;
            }
            else if (tmptype == "2")
            {
                if (rate == 1) { print_GSTR_4A_Recon_partywise_Format22ratewise(); return; }
                print_GSTR_4A_Recon_partywise_Format22(); return;
            }

        }
        // Example: "gstr_4a_recon_partywise4a" with ratewiseflag 0 arrives here; with ratewiseflag
        // 1 it was renamed earlier and goes to the rate-wise block.
        if (identifier.ToUpper() == "GSTR_4A_Recon_partywise4a".ToUpper()) { printGSTR4AReconPartyWise4A(); return; }

        if (identifier == "GSTR_4A_Recon_partywise4aRateWise")
        {
            string printnote = "0";
            if (queryParams["printnote"] != null) printnote = queryParams["printnote"].ToString();

            // When printnote is absent or "0" the report is built; any other value returns the
            // stored note instead.
            if (printnote == "0")
            { printGSTR4AReconPartyWise4ARateWise(); return; }
            else
            {
                // The folder name joins the session code number with the value from
                // get_REMOTE_ADDR, so each client address under one code number gets its own
                // folder.
                string output1 = ""; string tempdir = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());
                string filepath = Path.Combine(tempdir, sCodeNo + "_tmp_note.csv");

                if (System.IO.File.Exists(filepath))
                {
                    // The body is "CSV " followed by the file text, ASCII-encoded and then
                    // Base64-encoded. Encoding.ASCII turns non-ASCII characters into '?', and a
                    // missing file gives an empty body.
                    string strfile = "CSV " + System.IO.File.ReadAllText(filepath);
                    byte[] tempbyte = System.Text.Encoding.ASCII.GetBytes(strfile);
                    output1 = Convert.ToBase64String(tempbyte);
                }
                else output1 = "";
                // Response.End stops the page's processing here, so nothing after this line runs
                // for the note request.
                Response.Clear(); Response.Write(output1); Response.End(); return;
            }
        }
        // tmptype "0" gives the first record-wise layout, and every other value, including "2",
        // gives Format2.
        if (identifier == "GSTR_4A_Recon_recordwise") { if (tmptype == "0") print_GSTR_4A_Recon_recordwise(); else print_GSTR_4A_Recon_recordwise_Format2(); return; }

        if (identifier.ToUpper() == "GSTR_4A_Recon_recordwise4a".ToUpper()) { print_GSTR_4A_Recon_recordwise4a(); return; }

        if (identifier.ToUpper() == "GSTR_4A_ReturnStatus".ToUpper()) { print_GSTR_4A_RetrunStatus(); return; }

        if (identifier.ToUpper() == "AnnualTurnOverView".ToUpper()) { print_AnnualTurnOverView(); return; }
        if (identifier.ToUpper() == "AnnualTurnOverViewNew".ToUpper()) { print_AnnualTurnOverViewNew(); return; }

        if (identifier.ToUpper() == "compareEWAybill".ToUpper()) { print_compareEWAybill(); return; }



        // Numeric action codes are compared as strings; ToUpper leaves digits unchanged.
        if (identifier.ToUpper() == "22".ToUpper()) { print_GSTR9(); return; }

        if (identifier.ToUpper() == "23".ToUpper())
        {
            string FormType = "";
            if (queryParams["FormType"] != null) FormType = queryParams["FormType"].ToString().Trim();
            // FormType is trimmed first. "9" gives the GSTR9 annex, "4x" in any case gives the 4X
            // annex, and anything else, including an empty value, gives the 9A annex.
            if (FormType == "9") { print_GSTR9Annex(); return; }
            else if (FormType.ToLower() == "4x") { print_GSTR4XAnnex(); return; }
            else { print_GSTR9AAnnex(); return; }
        }
        if (identifier.ToUpper() == "24".ToUpper()) { print_gstr9comapre(); return; }
        if (identifier.ToUpper() == "25".ToUpper()) { Download_ExcelFile(); return; }
        if (identifier.ToUpper() == "26".ToUpper()) { print_gstr9comapreDetail(); return; }
        if (identifier.ToUpper() == "27".ToUpper()) { print_HSNsummaryOutward(); return; }
        if (identifier.ToUpper() == "28".ToUpper()) { print_HSNsummaryInward(); return; }

        if (identifier == "IntPrdRecon") { fillExcelInterPeriodReconciliation(); return; }


        if (identifier.ToUpper() == "print2asummary".ToUpper()) { print_2asummary(); return; }
        if (identifier.ToUpper() == "print2bsummary".ToUpper()) { print_2bsummary(); return; }
        if (identifier.ToUpper() == "print2bsummaryIMPG".ToUpper()) { print_2bsummaryIMPG(); return; }
        if (identifier.ToUpper() == "29".ToUpper()) { print_GSTR4XAnnex_1(); return; }
        if (identifier.ToUpper() == "30".ToUpper()) { print_GSTR9_compare2a(); return; }
        if (identifier.ToUpper() == "31".ToUpper()) { print_QRMP_selfAssesment(); return; }
        if (identifier.ToUpper() == "32".ToUpper()) { print_GSTR9_compare4x(); return; }
        if (identifier.ToUpper() == "print2a2bsummary".ToUpper()) { print_2a2bsummary(); return; }
        if (identifier.ToUpper() == "Comapre_3B_2b_books".ToUpper()) { print_Comapre_3B_2b_books(); return; }
        // This last check has no return, because nothing follows it in the method.
        if (identifier.ToUpper() == "Comapre_3B_2b_booksDetails".ToUpper()) print_Comapre_3B_2b_booksDetails();
        #endregion
    }

    /// <summary>
    /// Returns the worksheet column for a month slot and tax head as 3 + (nmon − 4) × 5 + offset,
    /// where the offsets are IGST 0, CGST 1, SGST 2, CESS 3 and TOTAL 4. For example, nmon 6 with
    /// "CESS" gives 3 + 10 + 3 = 16. Slots run from 4 to 16. Any other slot, or an item not spelt
    /// exactly in upper case, returns 0.
    /// </summary>
    private int get_excelCol_forComapre_3B_2b_books(int nmon, string item)
    {
        int ii = 0;
        if (nmon == 4 && item == "IGST") ii = 3;
        else if (nmon == 4 && item == "CGST") ii = 4;
        else if (nmon == 4 && item == "SGST") ii = 5;
        else if (nmon == 4 && item == "CESS") ii = 6;
        else if (nmon == 4 && item == "TOTAL") ii = 7;

        else if (nmon == 5 && item == "IGST") ii = 8;
        else if (nmon == 5 && item == "CGST") ii = 9;
        else if (nmon == 5 && item == "SGST") ii = 10;
        else if (nmon == 5 && item == "CESS") ii = 11;
        else if (nmon == 5 && item == "TOTAL") ii = 12;

        else if (nmon == 6 && item == "IGST") ii = 13;
        else if (nmon == 6 && item == "CGST") ii = 14;
        else if (nmon == 6 && item == "SGST") ii = 15;
        else if (nmon == 6 && item == "CESS") ii = 16;
        else if (nmon == 6 && item == "TOTAL") ii = 17;

        else if (nmon == 7 && item == "IGST") ii = 18;
        else if (nmon == 7 && item == "CGST") ii = 19;
        else if (nmon == 7 && item == "SGST") ii = 20;
        else if (nmon == 7 && item == "CESS") ii = 21;
        else if (nmon == 7 && item == "TOTAL") ii = 22;

        else if (nmon == 8 && item == "IGST") ii = 23;
        else if (nmon == 8 && item == "CGST") ii = 24;
        else if (nmon == 8 && item == "SGST") ii = 25;
        else if (nmon == 8 && item == "CESS") ii = 26;
        else if (nmon == 8 && item == "TOTAL") ii = 27;

        else if (nmon == 9 && item == "IGST") ii = 28;
        else if (nmon == 9 && item == "CGST") ii = 29;
        else if (nmon == 9 && item == "SGST") ii = 30;
        else if (nmon == 9 && item == "CESS") ii = 31;
        else if (nmon == 9 && item == "TOTAL") ii = 32;

        else if (nmon == 10 && item == "IGST") ii = 33;
        else if (nmon == 10 && item == "CGST") ii = 34;
        else if (nmon == 10 && item == "SGST") ii = 35;
        else if (nmon == 10 && item == "CESS") ii = 36;
        else if (nmon == 10 && item == "TOTAL") ii = 37;

        else if (nmon == 11 && item == "IGST") ii = 38;
        else if (nmon == 11 && item == "CGST") ii = 39;
        else if (nmon == 11 && item == "SGST") ii = 40;
        else if (nmon == 11 && item == "CESS") ii = 41;
        else if (nmon == 11 && item == "TOTAL") ii = 42;

        else if (nmon == 12 && item == "IGST") ii = 43;
        else if (nmon == 12 && item == "CGST") ii = 44;
        else if (nmon == 12 && item == "SGST") ii = 45;
        else if (nmon == 12 && item == "CESS") ii = 46;
        else if (nmon == 12 && item == "TOTAL") ii = 47;

        else if (nmon == 13 && item == "IGST") ii = 48;
        else if (nmon == 13 && item == "CGST") ii = 49;
        else if (nmon == 13 && item == "SGST") ii = 50;
        else if (nmon == 13 && item == "CESS") ii = 51;
        else if (nmon == 13 && item == "TOTAL") ii = 52;

        else if (nmon == 14 && item == "IGST") ii = 53;
        else if (nmon == 14 && item == "CGST") ii = 54;
        else if (nmon == 14 && item == "SGST") ii = 55;
        else if (nmon == 14 && item == "CESS") ii = 56;
        else if (nmon == 14 && item == "TOTAL") ii = 57;

        else if (nmon == 15 && item == "IGST") ii = 58;
        else if (nmon == 15 && item == "CGST") ii = 59;
        else if (nmon == 15 && item == "SGST") ii = 60;
        else if (nmon == 15 && item == "CESS") ii = 61;
        else if (nmon == 15 && item == "TOTAL") ii = 62;

        else if (nmon == 16 && item == "IGST") ii = 63;
        else if (nmon == 16 && item == "CGST") ii = 64;
        else if (nmon == 16 && item == "SGST") ii = 65;
        else if (nmon == 16 && item == "CESS") ii = 66;
        else if (nmon == 16 && item == "TOTAL") ii = 67;




        return ii;
    }

    /// <summary>
    /// Writes a bold, centred heading at cell address s, then merges row rrr from col1 to col2 of
    /// sheet sheetno. Inside lines and the left and top edges get continuous borders; the right and
    /// bottom edges are left as they were.
    /// </summary>
    private void print_Comapre_3B_2b_books_SET_GRIDHeading(ref IWorkbook book, int sheetno, int rrr, string s, string value, int col1, int col2)
    {
        book.Worksheets[sheetno].Cells[s].Value = value;
        book.Worksheets[sheetno].Cells[s].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[s].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, col1, rrr, col2].Merge();

        book.Worksheets[sheetno].Cells[rrr, col1, rrr, col2].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, col1, rrr, col2].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, col1, rrr, col2].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, col1, rrr, col2].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
    }


    private void print_Comapre_3B_2b_books_SET_GRIDHeading2(ref IWorkbook book, int sheetno, int rrr, string s, string value, int col1, int col2)
    {
        // s and value are tilde-separated lists paired by position, and the row number is appended
        // to each column letter. For example, "A~B" with "Name~GSTIN" and rrr 5 fills A5 and B5.
        // value needs at least as many parts as s, or the indexing throws. The cells are neither
        // bold nor merged.
        string[] sval = s.Split('~');
        string[] valCol = value.Split('~');

        for (int k = 0; k < sval.Length; k++)
        {
            s = sval[k] + rrr;
            book.Worksheets[sheetno].Cells[s].Value = valCol[k];
            book.Worksheets[sheetno].Cells[s].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        }

        book.Worksheets[sheetno].Cells[rrr, col1, rrr, col2].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, col1, rrr, col2].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, col1, rrr, col2].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, col1, rrr, col2].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
    }


    /// <summary>
    /// Returns "" only for a blank period. Otherwise it takes the first two characters as the month
    /// and the next four as the year, and joins the result of getMonthshortSmall and the year with
    /// a comma. A nonblank string shorter than six characters makes Substring throw.
    /// </summary>
    private string getMonthYearL2(string speriod)
    {
        string tval = "";
        if (speriod.Trim() == "") return "";
        string mnthNo = speriod.Substring(0, 2);
        string YearNo = speriod.Substring(2, 4);
        tval = getMonthshortSmall(mnthNo) + "," + YearNo;
        return tval;
    }


}
