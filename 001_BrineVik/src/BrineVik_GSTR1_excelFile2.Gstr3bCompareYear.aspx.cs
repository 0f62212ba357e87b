/*
 * Builds a year-wide GSTR-3B comparison spreadsheet for an ASP.NET page, then either returns it to
 * the browser or mails it as a zip. G3B_SW_Compr_G1_Yr reads the query string and session, works
 * out which periods to print and in what order, and loads one data set. It writes the title rows,
 * then calls the period printer once per period, passing a running row counter by ref.
 * print_excelValueMultiplesheet writes text or numbers into a NativeExcel workbook, and
 * print_CumltivDiffPrevYr uses the same kind of row counter to append a block of previous-year
 * figures. The other helpers turn month and quarter codes into labels and fetch per-period
 * comparison data from a stored procedure.
 */
#region "USING"
using System;
using System.Web.UI;
using System.Web.Services;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using GSTExtLib;
using System.Net.Mail;
using EvraNia;
using EvraNia.CommFunctions;
using System.IO;
using System.Net.Security;
using System.Xml.XPath;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using EvraNia.CoMailer;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using NativeExcel;
#endregion
public partial class BrineVik_GSTR1_excelFile2 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Writes a title row, a bordered header row and two figure rows starting at rrr, and leaves
    /// rrr one past a blank spacer row so the caller can continue below. Example: rrr 10 puts the
    /// title at 10, headers at 11 and figures at 12 and 13, and returns 15. maxcol sets how far the
    /// header fill and borders reach; the labels always go in columns A to F.
    /// </summary>
    private void print_CumltivDiffPrevYr(ref IWorkbook book, ref int rrr, int sheetno, DataTable dtcumltiv, int maxcol)
    {
        String suppy_typ = QueryStrings["suppy_typ"];
        string rngg = "A" + rrr.ToString();

        book.Worksheets[sheetno].Cells[rngg].Font.Name = "Arial";
        book.Worksheets[sheetno].Cells[rngg].Font.Size = 10;
        book.Worksheets[sheetno].Cells[rngg].Value = "Cumulative Difference of Previous Year";
        book.Worksheets[sheetno].Cells[rngg].Font.Bold = true;

        book.Worksheets[sheetno].Cells[rngg].Font.Color = System.Drawing.Color.White;
        book.Worksheets[sheetno].Cells[rngg].Interior.Color = ColHeading;

        // The title is merged across A and B only, so its white text sits on the ColHeading fill
        // in that span.
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 2].Merge();
        rrr = rrr + 1;

        rngg = "A" + rrr.ToString();

        book.Worksheets[sheetno].Cells[rngg].Value = "Total As Per..";
        book.Worksheets[sheetno].Cells[rngg].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rngg].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        
        rngg = "B" + rrr.ToString();

        book.Worksheets[sheetno].Cells[rngg].Value = "Total Taxable Value";
        book.Worksheets[sheetno].Cells[rngg].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rngg].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

        rngg = "C" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rngg].Value = "IGST";
        book.Worksheets[sheetno].Cells[rngg].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rngg].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

        rngg = "D" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rngg].Value = "CGST";
        book.Worksheets[sheetno].Cells[rngg].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rngg].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

        rngg = "E" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rngg].Value = "SGST";
        book.Worksheets[sheetno].Cells[rngg].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rngg].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

        rngg = "F" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rngg].Value = "CESS";
        book.Worksheets[sheetno].Cells[rngg].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rngg].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rngg].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;


        book.Worksheets[sheetno].Cells[rngg].Font.Bold = true;
        // Wrap, fill and borders are applied to the whole header row up to maxcol after the single
        // cells are done, so columns past F also get the grid colour even though they hold no
        // label.
        book.Worksheets[sheetno].Range[rrr, 1, rrr, maxcol].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, maxcol].Interior.Color = ColHeadingGrid;

        book.Worksheets[sheetno].Cells[rrr, 1, rrr, maxcol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, maxcol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, maxcol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, maxcol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;


        // Each figure starts at zero, so a missing row still prints 0.00 rather than leaving the
        // cell empty.
        decimal tot_txval = 0.00M; 
        decimal igst = 0.00M;
        decimal cgst = 0.00M;
        decimal sgst = 0.00M;
        decimal cess = 0.00M;

        // Row 0 carries the 3.1 outward-supply totals; when the table has no rows the zeros are
        // printed.
        if (dtcumltiv.Rows.Count > 0)
        {
            tot_txval = CDec(dt_cry_forwrd_cumltiv.Rows[0]["tot_txval"]);
            igst = CDec(dt_cry_forwrd_cumltiv.Rows[0]["igst"]);
            cgst = CDec(dt_cry_forwrd_cumltiv.Rows[0]["cgst"]);
            sgst = CDec(dt_cry_forwrd_cumltiv.Rows[0]["sgst"]);
            cess = CDec(dt_cry_forwrd_cumltiv.Rows[0]["cess"]);
        }

        rrr = rrr + 1;
        rngg = "A" + rrr.ToString();
        string printstr = "3.1 Details of Outward Supplies";
        print_excelValueMultiplesheet(ref book, rngg, printstr, 0, false, sheetno);
        book.Worksheets[sheetno].Cells[rngg].HorizontalAlignment = XlHAlign.xlHAlignLeft;
        rngg = "B" + rrr.ToString();
        // Values are passed as "####0.00" strings with mflag 1, so the helper parses them back to
        // decimals and shows them with separators. For example, 123456.7 is passed as "123456.70"
        // and displayed as 123,456.70.
        printstr = tot_txval.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, rngg, printstr, 1, false, sheetno);

        rngg = "C" + rrr.ToString();
        printstr = igst.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, rngg, printstr, 1, false, sheetno);

        rngg = "D" + rrr.ToString();
        printstr = cgst.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, rngg, printstr, 1, false, sheetno);

        rngg = "E" + rrr.ToString();
        printstr = sgst.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, rngg, printstr, 1, false, sheetno);

        rngg = "F" + rrr.ToString();
        printstr = cess.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, rngg, printstr, 1, false, sheetno);

        // All five figures are reset before row 1 is read, so nothing from the 3.1 row carries
        // into the ITC row when the table has only one row.
        igst = 0.00M;
        cgst = 0.00M;
        sgst = 0.00M;
        tot_txval = 0.00M;
        cess = 0.00M;

        // Row 1 holds the ITC figures. Its taxable value is never read, so column B of this row
        // always shows 0.00.
        if (dtcumltiv.Rows.Count > 1)
        {
            igst = CDec(dt_cry_forwrd_cumltiv.Rows[1]["igst"]);
            cgst = CDec(dt_cry_forwrd_cumltiv.Rows[1]["cgst"]);
            sgst = CDec(dt_cry_forwrd_cumltiv.Rows[1]["sgst"]);
            cess = CDec(dt_cry_forwrd_cumltiv.Rows[1]["cess"]);
        }
        rrr = rrr + 1;
        rngg = "A" + rrr.ToString();
        printstr = "4 Eligible ITC";
        print_excelValueMultiplesheet(ref book, rngg, printstr, 0, false, sheetno);
        book.Worksheets[sheetno].Cells[rngg].HorizontalAlignment = XlHAlign.xlHAlignLeft;
        rngg = "B" + rrr.ToString();
        printstr = tot_txval.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, rngg, printstr, 1, false, sheetno);

        rngg = "C" + rrr.ToString();
        printstr = igst.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, rngg, printstr, 1, false, sheetno);

        rngg = "D" + rrr.ToString();
        printstr = cgst.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, rngg, printstr, 1, false, sheetno);

        rngg = "E" + rrr.ToString();
        printstr = sgst.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, rngg, printstr, 1, false, sheetno);

        rngg = "F" + rrr.ToString();
        printstr = cess.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, rngg, printstr, 1, false, sheetno);

        // Two increments move past the last figure row and leave one blank row as a gap.
        rrr = rrr + 1;
        rrr = rrr + 1;

    }
    /// <summary>
    /// Writes one cell on the given sheet. mflag 0 stores the text as it is; any other mflag treats
    /// the text as a number. The bold flag can only add bold, never remove it.
    /// </summary>
    private void print_excelValueMultiplesheet(ref IWorkbook book, string s, string printstr, int mflag, bool bold, int sheet)
    {
        string prnstr = printstr;
        decimal vl = 0;
        if (mflag == 0)
            book.Worksheets[sheet].Cells[s].Value = prnstr;
        else
        {
            // With a numeric mflag, a blank or whitespace string writes nothing, so the cell keeps
            // whatever it already held.
            if (prnstr.Trim() != "")
            {
                try
                {
                    // Convert.ToDecimal follows the current culture. If parsing fails, control
                    // falls to the catch and the text is kept instead.
                    vl = Convert.ToDecimal(prnstr);
                    book.Worksheets[sheet].Cells[s].Value = vl;
                    book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                }
                catch
                {
                    if (s.Trim() != "")
                    {
                        // A lone dash is written as an empty cell, and any other unparsable text
                        // is stored as text. The number format is set in both cases.
                        if (prnstr.Trim() == "-")
                            book.Worksheets[sheet].Cells[s].Value = "";
                        else
                            book.Worksheets[sheet].Cells[s].Value = prnstr;
                        book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                    }
                }
            }
        }
        if (bold) book.Worksheets[sheet].Cells[s].Font.Bold = true;
    }
    /// <summary>
    /// Turns any value into a decimal rounded to two places. Convert.ToString gives an empty string
    /// for null and DBNull, so TryParse fails and leaves 0, and missing or bad values read as 0.00
    /// without throwing. Example: "12.3449" parses to 12.3449, formats as "12.34" and converts back
    /// to 12.34.
    /// </summary>
    public decimal CDec(object value)
    {
        decimal result = 0.00M;

        Decimal.TryParse(Convert.ToString(value), out result);

        return Convert.ToDecimal(result.ToString("0.00")); // Enough precision & range
    }
    /// <summary>
    /// Maps a two-digit month code to its full name. Anything else returns "All", including "1"
    /// without a leading zero. A null argument throws on ToLower.
    /// </summary>
    private string getMonthshort(string sMonth)
    {
        string sMLong = "All";
        if (sMonth.ToLower() == "01".ToLower()) sMLong = "January";
        else if (sMonth.ToLower() == "02".ToLower()) sMLong = "February";
        else if (sMonth.ToLower() == "03".ToLower()) sMLong = "March";
        else if (sMonth.ToLower() == "04".ToLower()) sMLong = "April";
        else if (sMonth.ToLower() == "05".ToLower()) sMLong = "May";
        else if (sMonth.ToLower() == "06".ToLower()) sMLong = "June";
        else if (sMonth.ToLower() == "07".ToLower()) sMLong = "July";
        else if (sMonth.ToLower() == "08".ToLower()) sMLong = "August";
        else if (sMonth.ToLower() == "09".ToLower()) sMLong = "September";
        else if (sMonth.ToLower() == "10".ToLower()) sMLong = "October";
        else if (sMonth.ToLower() == "11".ToLower()) sMLong = "November";
        else if (sMonth.ToLower() == "12".ToLower()) sMLong = "December";
        return sMLong;
    }
    /// <summary>
    /// Takes two-digit month codes and returns short labels; an unknown code gives an empty string.
    /// Every test runs even after a match, but the codes cannot overlap, so at most one sets the
    /// result.
    /// </summary>
    private string getMonthshortSmall(string sMonth)
    {
        string sMLong = "";
        if (sMonth.ToLower() == "01".ToLower()) sMLong = "Jan";
        if (sMonth.ToLower() == "02".ToLower()) sMLong = "Feb";
        if (sMonth.ToLower() == "03".ToLower()) sMLong = "Mar";
        if (sMonth.ToLower() == "04".ToLower()) sMLong = "Apr";
        if (sMonth.ToLower() == "05".ToLower()) sMLong = "May";
        if (sMonth.ToLower() == "06".ToLower()) sMLong = "Jun";
        if (sMonth.ToLower() == "07".ToLower()) sMLong = "Jul";
        if (sMonth.ToLower() == "08".ToLower()) sMLong = "Augt";
        if (sMonth.ToLower() == "09".ToLower()) sMLong = "Sep";
        if (sMonth.ToLower() == "10".ToLower()) sMLong = "Oct";
        if (sMonth.ToLower() == "11".ToLower()) sMLong = "Nov";
        if (sMonth.ToLower() == "12".ToLower()) sMLong = "Dec";
        return sMLong;
    }
    /// <summary>
    /// Reads unpadded numbers. When GlobalIsoptQtr is 0, they are months 1 to 12. Otherwise 1 to 4
    /// become quarter labels, and higher numbers give an empty string.
    /// </summary>
    private string getMonthshortFirstThree(string sMonth)
    {
        string sMLong = "";
        if (GlobalIsoptQtr == 0)
        {
            if (sMonth.ToLower() == "1".ToLower()) sMLong = "Jan";
            if (sMonth.ToLower() == "2".ToLower()) sMLong = "Feb";
            if (sMonth.ToLower() == "3".ToLower()) sMLong = "Mar";
            if (sMonth.ToLower() == "4".ToLower()) sMLong = "Apr";
            if (sMonth.ToLower() == "5".ToLower()) sMLong = "May";
            if (sMonth.ToLower() == "6".ToLower()) sMLong = "Jun";
            if (sMonth.ToLower() == "7".ToLower()) sMLong = "Jul";
            if (sMonth.ToLower() == "8".ToLower()) sMLong = "Aug";
            if (sMonth.ToLower() == "9".ToLower()) sMLong = "Sep";
            if (sMonth.ToLower() == "10".ToLower()) sMLong = "Oct";
            if (sMonth.ToLower() == "11".ToLower()) sMLong = "Nov";
            if (sMonth.ToLower() == "12".ToLower()) sMLong = "Dec";
        }
        else
        {
            if (sMonth.ToLower() == "1".ToLower()) sMLong = "Qtr-I";
            if (sMonth.ToLower() == "2".ToLower()) sMLong = "Qtr-II";
            if (sMonth.ToLower() == "3".ToLower()) sMLong = "Qtr-III";
            if (sMonth.ToLower() == "4".ToLower()) sMLong = "Qtr-IV";
        }
        return sMLong;
    }
    /// <summary>
    /// Quarters count from April, so quarter 1 is April-June and quarter 4 is January-March. Any
    /// other number returns an empty string.
    /// </summary>
    private string get_periodQtr(int quarter)
    {
        string fromMonth = "";
        if (quarter == 1) fromMonth = "April-June";
        if (quarter == 2) fromMonth = "July-September";
        if (quarter == 3) fromMonth = "October-December";
        if (quarter == 4) fromMonth = "January-March";
        return fromMonth;
    }
    /// <summary>
    /// Loads comparison data for one grid period and names the first four result tables so callers
    /// can look them up by name. Any exception, such as a missing filopt or session code, is
    /// swallowed, and an empty or partly filled DataSet is returned.
    /// </summary>
    private DataSet GetAutoCalG1_G3B_TilMnthData(int gridperiod)
    {
        DataSet dsret = new DataSet();
        int finyear = 0, iMnth = 0;
        string codeno = string.Empty;
        string suppy_typ = string.Empty;
        string filopt = string.Empty;
        string pTxt = string.Empty;
        try
        {
            finyear = Convert.ToInt32(QueryStrings["finyear"]);
            iMnth = gridperiod;
            codeno = Session["GstCodeNo"].ToString();
            filopt = QueryStrings["filopt"];
            // Quarterly filers pass a quarter-end month, which expands to that quarter's months;
            // for example, 9 becomes "7,8,9". A month that is not a quarter end leaves the period
            // list empty.
            if (filopt.ToLower() == "qtrly")
            {
                if (iMnth == 6) pTxt = "4,5,6";
                else if (iMnth == 9) pTxt = "7,8,9";
                else if (iMnth == 12) pTxt = "10,11,12";
                else if (iMnth == 3) pTxt = "1,2,3";

                // For 2017 two cases are overridden: 7 gives "7" alone, and 9 gives "8,9" instead
                // of "7,8,9".
                if (finyear == 2017)
                {
                    if (iMnth == 7) pTxt = "7";
                    else if (iMnth == 9) pTxt = "8,9";
                }
            }
            else
                pTxt = iMnth.ToString();

            EvraNia.CommFunctions.dataConnSQL objc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, finyear);
            // Parameter names are joined with "~" and matched by position to the value array, so
            // the two must stay in the same order.
            dsret = objc.FillDataset("usp_gst_Gstr_3B_cmprG1", "@periods" + "~" + "@codeno" + "~" + "@action", new object[] {pTxt, codeno,"get_AutoCalG1_G3B_tilmnthdata"});

            // Tables are renamed only when at least four come back; otherwise they keep their
            // default names.
            if (dsret.Tables.Count >= 4)
            {
                dsret.Tables[0].TableName = "sw3b_point_3_1";
                dsret.Tables[1].TableName = "sw3b_point_4";
                dsret.Tables[2].TableName = "swautocalg1_point_3_1";
                dsret.Tables[3].TableName = "swautocalg1_point_4";
            }
        }
        catch (Exception)
        {
        }
        return dsret;
    }
    /// <summary>
    /// Builds the yearly comparison workbook, then either returns it to the browser or mails it
    /// zipped. QueryStrings must carry griddivid, finyear, filopt and period, and the session must
    /// hold GstCodeNo; otherwise a parse or null error is thrown before any workbook exists.
    /// </summary>
    private void G3B_SW_Compr_G1_Yr()
    {
        int sheet_no = 1;
        bool sendmail = false;
        // Mailing is chosen only by whether the sendmail key is present; its value is never read.
        if (QueryStrings["sendmail"] != null) sendmail = true;

        string gridDivalto = QueryStrings["griddivid"].ToString();

        int finyear = int.Parse(QueryStrings["finyear"]);
        string filopt = QueryStrings["filopt"];
        string suppy_typ = QueryStrings["suppy_typ"];


        // The year label spans two calendar years; for example, finyear 2019 gives "2019-2020".
        string yr = finyear.ToString() + "-" + Convert.ToString(finyear + 1);
        string quQtr1 = QueryStrings["Qtr1Opt"];
        string quQtr2 = QueryStrings["Qtr2Opt"];
        string quQtr3 = QueryStrings["Qtr3Opt"];
        string quQtr4 = QueryStrings["Qtr4Opt"];
        int mnth = int.Parse(QueryStrings["period"]);

        string codeno = Session["GstCodeNo"].ToString();

        String finYearAutocal = "";
        // For 2017 the month list starts in July; every later year runs from April to March.
        finYearAutocal = finyear == 2017 ? "07,08,09,10,11,12,01,02,03" : "04,05,06,07,08,09,10,11,12,01,02,03";

        String ptext = string.Empty; 
        // ptext sets the print order: "0" first, then periods from March back towards April.
        // Quarterly filers list only quarter-end months, and for 2017 the last quarter entry is 07
        // rather than 06.
        if (filopt.ToLower() == "qtrly")
        {
            if (finyear == 2017) ptext = "0,03,12,09,07"; else ptext = "0,03,12,09,06";
        }        
        else  ptext = finyear == 2017 ? "0,03,02,01,12,11,10,09,08,07" : "0,03,02,01,12,11,10,09,08,07,06,05,04";
        // For 2020, Q1 to Q3 follow filopt. Q4 is listed as just March when Qtr4Opt is "Q", and as
        // March, February and January otherwise.
        if (finyear == 2020)
        {
            if (filopt.ToLower() == "qtrly")
                ptext = "12,09,06";
            else
                ptext = "12,11,10,09,08,07,06,05,04";

            if (quQtr4 == "Q")
                ptext = "0,03," + ptext;
            else
                ptext = "0,03,02,01," + ptext;
        }
        // From 2021 each quarter follows its own flag and filopt is ignored. Example: Qtr4Opt "Q",
        // Qtr3Opt any other value, Qtr2Opt "Q" and Qtr1Opt any other value give
        // "0,03,12,11,10,09,06,05,04".
        if (finyear >= 2021)
        {
            if (quQtr4 == "Q") ptext = "0,03,";
            else ptext = "0,03,02,01,";

            if (quQtr3 == "Q") ptext += "12,";
            else ptext += "12,11,10,";

            if (quQtr2 == "Q") ptext += "09,";
            else ptext += "09,08,07,";

            if (quQtr1 == "Q") ptext += "06";
            else ptext += "06,05,04";
        }

        DataSet ds = new DataSet();
        String header = string.Empty;
        string subject = string.Empty;
        // Only the exact value "book" selects the books data set. Any other value, including null,
        // uses the GSTR-1 and GSTR-2A data.
        if (suppy_typ == "book")
        {
            ds = new Cls3BCommon1().GetDet_AutoCalG1_G3B_BookData_Yr(codeno, finyear, finYearAutocal, suppy_typ, filopt);
            header = "Comparison of GSTR-3B with Books for the year " + yr + ".";
            subject = "Compare 3B with Books";
        }
        else
        {
            ds = new Cls3BCommon1().GetAutoCalG1_G3B_TilMnthData_Yr(codeno, finyear, finYearAutocal, suppy_typ, filopt);
            header = "Comparison of GSTR-3B with GSTR-1 & GSTR-2A for the year " + yr + ".";
            subject = "Compare 3B with GSTR-1 and 2A";
        }
        // Both tables are looked up by name and passed unchanged to every period; a missing name
        // gives null.
        DataTable dtblg12a = ds.Tables["tbl_3bg12adtl"];
        DataTable dtrmrkss = ds.Tables["tbl_rmrks"];
        IWorkbook blBook = Factory.CreateWorkbook();
        if (blBook != null)
        {
            string compname = ((GSTREFiling.ClsComnFunAll)new GSTREFiling.GSTR9CComman()).GetPrintablePartyName(sCodeNo, finyear);
            blBook.Worksheets.Add();
            int irr = 1;
            string rng = "A" + irr.ToString();

            // Column A is wide to hold the row captions, and B to G hold figures.
            blBook.Worksheets[sheet_no].Cells["A1"].ColumnWidth = Convert.ToDouble(80);
            blBook.Worksheets[sheet_no].Cells["B1"].ColumnWidth = Convert.ToDouble(25);
            blBook.Worksheets[sheet_no].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
            blBook.Worksheets[sheet_no].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
            blBook.Worksheets[sheet_no].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
            blBook.Worksheets[sheet_no].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
            blBook.Worksheets[sheet_no].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
            blBook.Worksheets[sheet_no].Name = subject;

            blBook.Worksheets[sheet_no].Cells[rng].Font.Name = "Arial";
            blBook.Worksheets[sheet_no].Cells[rng].Font.Size = 10;
            blBook.Worksheets[sheet_no].Cells[rng].Value = compname;
            blBook.Worksheets[sheet_no].Cells[rng].Font.Bold = true;
            // Rows 1 and 2 are merged across A to F, so the company name and the red header span
            // the figure columns. Period blocks start from irr, which is 2 at that point and is
            // then advanced by the printer.
            blBook.Worksheets[sheet_no].Range[irr, 1, irr, 6].Merge();

            irr++;
            rng = "A" + irr.ToString();
            blBook.Worksheets[sheet_no].Cells[rng].Font.Name = "Arial";
            blBook.Worksheets[sheet_no].Cells[rng].Font.Size = 10;
            blBook.Worksheets[sheet_no].Cells[rng].Value = header;
            blBook.Worksheets[sheet_no].Cells[rng].Font.Bold = true;
            blBook.Worksheets[sheet_no].Range[irr, 1, irr, 6].Merge();
            blBook.Worksheets[sheet_no].Cells[rng].Font.Color = System.Drawing.Color.Red;

            // splitOpt carries over between passes, and preOpt starts each pass with that value.
            // Before 2021 splitOpt never changes, so preOpt equals filopt, except March in 2020
            // with Qtr4Opt "Q", which is forced to "qtrly".
            string splitOpt = filopt, preOpt = splitOpt;
            foreach (string sp1 in ptext.Split(','))
            {
                preOpt = splitOpt;
                int mths = int.Parse(sp1);
                if (mths == 3 && finyear >= 2020)
                {
                    if (quQtr4 == "Q") preOpt = "qtrly";
                    else if (finyear == 2020) preOpt = splitOpt; else preOpt = "";
                }

                // From 2021 splitOpt is reset on every pass. Only a quarter-end month whose
                // quarter flag is "Q" prints as "qtrly"; "0" and all other months print with an
                // empty option.
                if (finyear >= 2021)
                {
                    splitOpt = "";
                    if (mths == 3)
                        if (quQtr4 == "Q") splitOpt = "qtrly"; else splitOpt = "";
                    if (mths == 12)
                        if (quQtr3 == "Q") splitOpt = "qtrly"; else splitOpt = "";
                    if (mths == 9)
                        if (quQtr2 == "Q") splitOpt = "qtrly"; else splitOpt = "";
                    if (mths == 6)
                        if (quQtr1 == "Q") splitOpt = "qtrly"; else splitOpt = "";
                    preOpt = splitOpt;
                }

                // irr is passed by ref, so each period block starts where the previous one ended.
                Print_G3B_SW_Compr_G1_Yr(finyear, mths, preOpt, sheet_no, dtblg12a, dtrmrkss, ref blBook, ref irr);
            }

            // xlExcel8 writes the binary .xls format, which matches the .xls names used below. The
            // stream is rewound before the copy so it reads from the first byte.
            Stream myStream = new MemoryStream();
            blBook.SaveAs(myStream, XlFileFormat.xlExcel8);
            Byte[] bytes = new Byte[myStream.Length];
            myStream.Position = 0;
            myStream.Read(bytes, 0, (int)myStream.Length);
            myStream.Close();
            string filopt2 = QueryStrings["filopt"].ToString();
            if (!sendmail)
            {
                string ss = "../Gstr3B_SW_Compr_G1.htm?filopt=" + filopt2;
                // The file travels as Base64 text, either in the hidden field or as the response
                // body.
                hdnExcelData.Value = Convert.ToBase64String(bytes);
                // Without the hdnCheckAX control, the method returns and the page renders normally
                // with the hidden field filled. With it, the bytes are also kept in session and
                // the Base64 text is written as the whole response.
                if (Page.FindControl("hdnCheckAX") == null)
                {
                    return;
                }
                else
                {
                    Session["sFilename"] = "clt.xls";
                    Session["sXLVal"] = "ExcelReport";
                    Session["ExcelExcel"] = bytes;
                    Response.Clear();
                    Response.Write(hdnExcelData.Value);
                    // Response.End stops the request here, so the rest of the page lifecycle does
                    // not run.
                    Response.End();
                }
            }
            else
            {
                String path1 = Server.MapPath("~/BrineVik");
                String filename = Path.Combine(path1, "Gstr3B_SW_Compr_G1_" + Guid.NewGuid().ToString("N") + ".zip");

                // The zip has a unique name inside the BrineVik folder, so each mailing request
                // writes its own file.
                if (File.Exists(filename))
                    File.Delete(filename);

                // The workbook is put into a single-entry zip at maximum compression, built in
                // memory.
                byte[] buffer = new byte[4096];
                MemoryStream ms = new MemoryStream();
                ZipOutputStream zipOut = new ZipOutputStream(ms);
                zipOut.SetLevel(9);
                MemoryStream ms3 = new MemoryStream(bytes);
                ms3.Position = 0;
                zipOut.PutNextEntry(new ZipEntry("Gstr3B_SW_Compr_G1.xls"));
                StreamUtils.Copy(ms3, zipOut, buffer);
                zipOut.CloseEntry();
                zipOut.Finish();
                // GetBuffer returns the whole internal array, including unused capacity. Trimming
                // Capacity to Length first means the written file holds only the zip bytes.
                ms.Capacity = (int)ms.Length;
                ms.Position = 0;
                byte[] zipbuffer = ms.GetBuffer();
                // The zip is written to disk, read back and deleted, so bytes ends up holding the
                // zip rather than the workbook.
                File.WriteAllBytes(filename, zipbuffer);
                bytes = File.ReadAllBytes(filename);
                File.Delete(filename);

                MailUtil mailObj = new MailUtil(sCodeNo);
                // The report name follows the same "book" test as the sheet header, so the mail
                // subject and body always match the data source.
                string repname = suppy_typ == "book" ? "Please find Compare 3B with Books" : "Please find Compare 3B with GSTR-1 & 2A";
                mailObj.Subject = getCompname(sCodeNo) + " : " + repname;
                mailObj.Header = "Dear Sir/Madam,";
                string body = " Please Check " + header;
                mailObj.Body = body;
                mailObj.Footer = "By BrineVik";
                mailObj.AddFile(bytes, "Gstr3B_SW_Compr_G1.zip");
                mailObj.MailFrom = "BrineVik";
                // The mail object is stored in session under Co_Mail before Redirect is called
                // with return URLs that carry filopt.
                Session["Co_Mail"] = mailObj;
                mailObj.Redirect("~/BrineVik/Gstr3B_SW_Compr_G1.htm?filopt=" + filopt2, "~/BrineVik/Gstr3B_SW_Compr_G1.htm?filopt=" + filopt2, -1, "");

            }
        }
    }
}
