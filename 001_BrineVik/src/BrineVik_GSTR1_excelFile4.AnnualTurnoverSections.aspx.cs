/*
 * Fills and tidies the sheets of an annual turnover workbook. The section printers pass each row
 * key, with its fixed sheet row, to the shared detail writers. The date setters stamp the first
 * day of a month into one column of every section's header row. The ratewise helpers map a return
 * period to a worksheet index and a tax rate to a row inside its schedule's block. Column numbers
 * become Excel letters through two mutually recursive methods. The hide pass walks every period
 * sheet and collapses rows whose H and J cells sum to zero, choosing monthly or quarterly periods
 * by GlobalIsoptQtr just as the sheet lookup does.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.CSharp;
using NativeExcel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Ionic.Zip;
using System.Drawing.Imaging;
using System.Web.Configuration;
using GSTRJson;
using System.IO.Compression;
public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    #region GSTR1_Excel_GenerationV_EXCEL
    /// <summary>
    /// Writes thirteen rows of one section, rows 23 to 35, through
    /// print_AnnualTurnOverView_Detailsnew. Each call pairs a row key, such as filed, total or
    /// differ, with the sheet row it lands on, so the order of calls matches the row order. After
    /// the rows, set_netTurnoverDataV is given the same table.
    /// </summary>
    private void print_AnnualTurnOverViewB2BNEW_RCM(ref IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 23);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-cy", 24);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "total", 25);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-py", 26);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmcy", 27);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-pd", 28);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-nd", 29);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmny", 30);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-pd", 31);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-nd", 32);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "gstrval", 33);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 34);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 35);
        // Runs after the section's rows are written, as in the other layouts that use the
        // Detailsnew writer.
        set_netTurnoverDataV(dt);
    }
    /// <summary>
    /// Older-layout writer for this section. Six row keys go to print_AnnualTurnOverView_Details at
    /// rows 55 to 59 and 61, so row 60 is not written by this method. Unlike the Detailsnew
    /// layouts, no net-turnover call follows.
    /// </summary>
    private void print_AnnualTurnOverViewcdnr(ref IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "filed", 55); //Debit / Credit Notes (Registered)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "preprd", 56); //Debit / Credit Notes (Registered)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "amddiff", 57); //Debit / Credit Notes (Registered)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "cpdmcy", 58); //Debit / Credit Notes (Registered)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "cpdmny", 59); //Debit / Credit Notes (Registered)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "books", 61); //Debit / Credit Notes (Registered)
    }
    /// <summary>
    /// Same six keys as the registered notes section, placed at rows 66 to 70 and 72; row 71 is not
    /// written here.
    /// </summary>
    private void print_AnnualTurnOverViewcdnur(ref IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "filed", 66); //Debit / Credit Notes (UnRegistered)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "preprd", 67); //Debit / Credit Notes (UnRegistered)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "amddiff", 68); //Debit / Credit Notes (UnRegistered)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "cpdmcy", 69); //Debit / Credit Notes (UnRegistered)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "cpdmny", 70); //Debit / Credit Notes (UnRegistered)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "books", 72); //Debit / Credit Notes (UnRegistered)
    }
    /// <summary>
    /// Older-layout invoice rows: six keys at rows 18 to 22 and 24, with row 23 left out of these
    /// calls.
    /// </summary>
    private void print_AnnualTurnOverViewB2CL(ref IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "filed", 18); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "preprd", 19); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "amddiff", 20); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "cpdmcy", 21); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "cpdmny", 22); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "books", 24); //Invoice Details ( B2CL)
    }
    /// <summary>
    /// Newer layout of the same section. It uses the same thirteen keys and order as the first
    /// method of this file, shifted to rows 39 to 51, and then calls set_netTurnoverDataV.
    /// </summary>
    private void print_AnnualTurnOverViewB2CLnew(ref IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 39); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-cy", 40); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "total", 41); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-py", 42); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmcy", 43); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-pd", 44); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-nd", 45); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmny", 46); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-pd", 47); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-nd", 48); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "gstrval", 49); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 50); //Invoice Details ( B2CL)
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 51); //Invoice Details ( B2CL)
        set_netTurnoverDataV(dt);
    }
    /// <summary>
    /// Six keys at rows 38 to 42 and 44; row 43 is not written by these calls.
    /// </summary>
    private void print_AnnualTurnOverViewEXP(ref IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "filed", 38); //Exports
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "preprd", 39); //Exports
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "amddiff", 40); //Exports
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "cpdmcy", 41); //Exports
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "cpdmny", 42); //Exports
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "books", 44); //Exports
    }
    /// <summary>
    /// Only three keys, filed, books and differ, at rows 49 to 51; this section gets no preprd,
    /// amddiff or cpdm rows.
    /// </summary>
    private void print_AnnualTurnOverViewNIL(ref IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "filed", 49); //Nil Rated,Exempted & Non-GST Supplies
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "books", 50); //Nil Rated,Exempted & Non-GST Supplies
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "differ", 51); //Nil Rated,Exempted & Non-GST Supplies
    }
    /// <summary>
    /// Four keys at rows 29, 30, 31 and 33; there are no preprd or amddiff rows here, and row 32 is
    /// skipped.
    /// </summary>
    private void print_AnnualTurnOverViewB2CS(ref IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "filed", 29); //Taxable outward supplies to 7) unregistered persons 
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "cpdmcy", 30); //Taxable outward supplies to 7) unregistered persons 
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "cpdmny", 31); //Taxable outward supplies to 7) unregistered persons 
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "books", 33); //Taxable outward supplies to 7) unregistered persons 
    }
    /// <summary>
    /// Seven keys at rows 55 to 61. Unlike the other newer layouts, this one has no preprd, total
    /// or amddiffcy rows, then it calls set_netTurnoverDataV.
    /// </summary>
    private void print_AnnualTurnOverViewB2CSnew(ref IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 55); //Taxable outward supplies to 7) unregistered persons 
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmcy", 56); //Taxable outward supplies to 7) unregistered persons 
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-pd", 57); //Taxable outward supplies to 7) unregistered persons 
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-nd", 58); //Taxable outward supplies to 7) unregistered persons 
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "gstrval", 59); //Taxable outward supplies to 7) unregistered persons 
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 60); //Taxable outward supplies to 7) unregistered persons 
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 61); //Taxable outward supplies to 7) unregistered persons 
        set_netTurnoverDataV(dt);
    }
    /// <summary>
    /// Four keys at rows 82, 83, 84 and 86, the same key set as the older small-supply layout.
    /// </summary>
    private void print_AnnualTurnOverViewAT(ref IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "filed", 82); //Advance Tax
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "cpdmcy", 83); //Advance Tax
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "cpdmny", 84); //Advance Tax
        print_AnnualTurnOverView_Details(ref book, sheetno, dt, year, "books", 86); //Advance Tax
    }
    /// <summary>
    /// Turns a 1-based column number into Excel letters. Return_excelcolBeforeadd splits the number
    /// into the index of the last letter and an already converted prefix, joined by a tilde. The
    /// switch then maps the index to a letter, and the prefix goes in front. For example, 30 splits
    /// to "4~A", 4 becomes D, and the result is AD. A number of 0 or less passes through unsplit,
    /// matches no case and yields an empty string.
    /// </summary>
    private string Return_excelcol(int col)
    {
        string colstr = "";
        string charadd = "";
        // The split text has the form index~prefix. The index is parsed back with Convert.ToInt16,
        // and the prefix may be empty.
        string[] cols = Return_excelcolBeforeadd(col).Split('~');
        col = Convert.ToInt16(cols[0].ToString());
        charadd = cols[1].ToString();
        // For positive input, the split leaves an index from 1 to 26 at this point.
        switch (col)
        {
            case 1:
                colstr = "A";
                break;
            case 2:
                colstr = "B";
                break;
            case 3:
                colstr = "C";
                break;
            case 4:
                colstr = "D";
                break;
            case 5:
                colstr = "E";
                break;
            case 6:
                colstr = "F";
                break;
            case 7:
                colstr = "G";
                break;
            case 8:
                colstr = "H";
                break;
            case 9:
                colstr = "I";
                break;
            case 10:
                colstr = "J";
                break;
            case 11:
                colstr = "K";
                break;
            case 12:
                colstr = "L";
                break;
            case 13:
                colstr = "M";
                break;
            case 14:
                colstr = "N";
                break;
            case 15:
                colstr = "O";
                break;
            case 16:
                colstr = "P";
                break;
            case 17:
                colstr = "Q";
                break;
            case 18:
                colstr = "R";
                break;
            case 19:
                colstr = "S";
                break;
            case 20:
                colstr = "T";
                break;
            case 21:
                colstr = "U";
                break;
            case 22:
                colstr = "V";
                break;
            case 23:
                colstr = "W";
                break;
            case 24:
                colstr = "X";
                break;
            case 25:
                colstr = "Y";
                break;
            case 26:
                colstr = "Z";
                break;
            case 27:
                colstr = "AA";
                break;
            case 28:
                colstr = "AB";
                break;
            case 29:
                colstr = "AC";
                break;
            case 30:
                colstr = "AD";
                break;
            case 31:
                colstr = "AE";
                break;
            case 32:
                colstr = "AF";
                break;
            case 33:
                colstr = "AG";
                break;
            case 34:
                colstr = "AH";
                break;
            case 35:
                colstr = "AI";
                break;
            case 36:
                colstr = "AJ";
                break;
            case 37:
                colstr = "AK";
                break;
            case 38:
                colstr = "AL";
                break;
            case 39:
                colstr = "AM";
                break;
            case 40:
                colstr = "AN";
                break;
            case 41:
                colstr = "AO";
                break;
            case 42:
                colstr = "AP";
                break;
            case 43:
                colstr = "AQ";
                break;
            case 44:
                colstr = "AR";
                break;
            case 45:
                colstr = "AS";
                break;
            case 46:
                colstr = "AT";
                break;
            case 47:
                colstr = "AU";
                break;
            case 48:
                colstr = "AV";
                break;
            case 49:
                colstr = "AW";
                break;
            case 50:
                colstr = "AX";
                break;
            case 51:
                colstr = "AY";
                break;
            case 52:
                colstr = "AZ";
                break;
            case 53:
                colstr = "BA";
                break;
            case 54:
                colstr = "BB";
                break;
            case 55:
                colstr = "BC";
                break;
            case 56:
                colstr = "BD";
                break;
            case 57:
                colstr = "BE";
                break;
            case 58:
                colstr = "BF";
                break;
            case 59:
                colstr = "BG";
                break;
            case 60:
                colstr = "BH";
                break;
            case 61:
                colstr = "BI";
                break;
            case 62:
                colstr = "BJ";
                break;
            case 63:
                colstr = "BK";
                break;
            case 64:
                colstr = "BL";
                break;
            case 65:
                colstr = "BM";
                break;
            case 66:
                colstr = "BN";
                break;
            case 67:
                colstr = "BO";
                break;
            case 68:
                colstr = "BP";
                break;
            case 69:
                colstr = "BQ";
                break;
            case 70:
                colstr = "BR";
                break;
            case 71:
                colstr = "BS";
                break;
            case 72:
                colstr = "BT";
                break;
            case 73:
                colstr = "BU";
                break;
            case 74:
                colstr = "BV";
                break;
            case 75:
                colstr = "BW";
                break;
            case 76:
                colstr = "BX";
                break;
            case 77:
                colstr = "BY";
                break;
            case 78:
                colstr = "BZ";
                break;
        }
        // Prefix first: for 52, the prefix is A and index 26 gives Z, so the result is AZ.
        return charadd + colstr;
    }
    /// <summary>
    /// Returns "index~prefix". The index is the last letter's 1-based position, and the prefix is
    /// the letters for the leading part, built by calling back into Return_excelcol. The two
    /// methods recurse until the leading part is 26 or less. Up to 26 the prefix is empty, so 7
    /// gives "7~".
    /// </summary>
    private string Return_excelcolBeforeadd(int col)
    {
        string colstr = "";
        int num26 = 0;
        if (col <= 26)
            return col.ToString() + "~" + colstr;
        else
        {
            // Integer division counts the full runs of 26 before the column. For 30, that is 30 /
            // 26 = 1, which leaves index 30 - 26 = 4.
            num26 = col / 26;
            int num26mul = 26 * num26;
            // An exact multiple of 26 leaves no remainder, so the last letter is taken as Z (26)
            // and one run is borrowed from the leading part. For 52, num26 is 2, so the index
            // becomes 26 and num26 becomes 1, giving prefix A. Without this branch the index would
            // be 0 and match no letter.
            if (col > num26mul)
                col = col - num26mul;
            else
            {
                col = 26;
                num26--;
            }
            // The leading part is itself converted, so it can have several letters. For 703, the
            // leading part is 27, which converts to AA; the index is 1, so the result is AAA.
            colstr = Return_excelcol(num26);
            return col.ToString() + "~" + colstr;
        }
    }
    /// <summary>
    /// Hides the rows of one schedule on one period sheet whose H and J values add up to zero, by
    /// setting the row height to 0. Each schedule fixes its first row, its last row and the heading
    /// cell above them; b2b, for example, covers rows 5 to 13 with heading A4. When every row in
    /// the block is hidden, the heading row is hidden as well. For nil and net the heading cell is
    /// empty, so their heading is never hidden.
    /// </summary>
    private void Hide_AnnualTurnOverViewRatewise2(ref IWorkbook book, int year, string period, string schedule)
    {
        string cellno = "";
        string tablecell = "";
        // A period that getSheetnoRatewise does not recognise gives sheet index 0.
        int sheetno = getSheetnoRatewise(period, year);
        int length = 0;
        int i = 0;
        // Schedule names are compared exactly here, with no trimming or lowercasing, unlike in
        // getRownoRatewise. A name that matches none of these leaves i and length at 0.
        if (schedule == "b2b")
        {
            i = 5;
            length = 13;
            tablecell = "A4";
        }
        if (schedule == "b2cs")
        {
            i = 15;
            length = 22;
            tablecell = "A14";
        }
        if (schedule == "b2cl")
        {
            i = 25;
            length = 33;
            tablecell = "A24";
        }
        if (schedule == "exp")
        {
            i = 35;
            length = 43;
            tablecell = "A34";
        }
        if (schedule == "nil")
        {
            i = 45;
            length = 47;
            tablecell = "";
        }
        if (schedule == "cdnr")
        {
            i = 52;
            length = 60;
            tablecell = "A51";
        }
        if (schedule == "cdnur")
        {
            i = 62;
            length = 70;
            tablecell = "A61";
        }
        if (schedule == "net")
        {
            i = 73;
            length = 84;
            tablecell = "";
        }
        if (schedule == "at")
        {
            i = 87;
            length = 95;
            tablecell = "A86";
        }
        int j = 0;
        int colcount = 0;
        // Both bounds are inclusive, so b2b checks the nine rows 5 to 13.
        for (j = i; j <= length; j++)
        {
            decimal nnRate, cessamt;
            nnRate = cessamt = 0;
            cellno = "H" + j.ToString();
            // An empty cell skips parsing and stays 0, so a blank row counts as zero and is
            // hidden. A non-null value is passed as text to CDec.
            if (book.Worksheets[sheetno].Cells[cellno].Value != null)
                nnRate = CDec(book.Worksheets[sheetno].Cells[cellno].Value.ToString());
            cellno = "J" + j.ToString();
            if (book.Worksheets[sheetno].Cells[cellno].Value != null)
                cessamt = CDec(book.Worksheets[sheetno].Cells[cellno].Value.ToString());
            // At this point cellno names the J cell, but RowHeight acts on the whole row, so
            // setting it to 0 collapses that row.
            if ((nnRate + cessamt) == 0)
            {
                IRange oRange = book.Worksheets[sheetno].Range[cellno];
                oRange.RowHeight = 0;
                colcount++;
            }
        }
        // colcount equals the block size only when every row summed to zero. For b2b that is 13 -
        // 5 + 1 = 9 hidden rows, after which row 4 is collapsed through A4.
        if (tablecell.Trim() != "" && colcount == (length - i + 1))
        {
            IRange oRange = book.Worksheets[sheetno].Range[tablecell];
            oRange.RowHeight = 0;
        }
    }
    /// <summary>
    /// Runs the hide pass on every period sheet of the year for all nine schedules. When
    /// GlobalIsoptQtr is 0, the periods are the two-digit months 01 to 12; otherwise they are q1 to
    /// q4. For 2017, months 04 to 06 and quarter q1 are skipped, which matches getSheetnoRatewise,
    /// as it gives no sheet for them in that year.
    /// </summary>
    private void Hide_AnnualTurnOverViewRatewise(ref IWorkbook book, int year)
    {
        int j = 0;
        string period = "";
        if (GlobalIsoptQtr == 0)
        {
            for (j = 1; j <= 12; j++)
            {
                // Zero padding gives 04 for April, and this two-digit form is one that
                // getSheetnoRatewise accepts.
                period = j < 10 ? ("0" + j.ToString()) : j.ToString();
                if (year > 2017 || (year == 2017 && j != 4 && j != 5 && j != 6))
                {
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "b2b");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "b2cs");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "b2cl");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "exp");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "nil");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "cdnr");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "cdnur");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "at");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "net");
                }
            }
        }
        else
        {
            for (j = 1; j <= 4; j++)
            {
                period = "q" + j.ToString();
                // For 2017 only q2 to q4 are processed, the quarters that have sheets 2 to 4.
                if (year > 2017 || (year == 2017 && j != 1))
                {
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "b2b");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "b2cs");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "b2cl");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "exp");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "nil");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "cdnr");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "cdnur");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "at");
                    Hide_AnnualTurnOverViewRatewise2(ref book, year, period, "net");
                }
            }
        }
    }
    /// <summary>
    /// Writes the first day of month nmon of year into one column of the header row of each
    /// older-layout section, so the column shows that month in every section. The date text is
    /// built as day-month-year, using the month text from getMonthshortFirstThree.
    /// Convert.ToDateTime parses it with the current culture and throws if it cannot. excol goes
    /// through Return_excelcol, so column 3 writes to C5, C16, C27 and so on.
    /// </summary>
    private void set_dtAnnualTurnOverView(ref IWorkbook book, int sheetno, int excol, int nmon, int year)
    {
        string yemon = "01" + "-" + getMonthshortFirstThree(nmon.ToString()) + "-" + year.ToString();
        DateTime DTAC = Convert.ToDateTime(yemon);
        string col = Return_excelcol(excol);
        string cellno = "";
        cellno = col + "5";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //B2B Rows
        cellno = col + "16";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //B2CS Rows
        cellno = col + "27";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //B2CL Rows
        cellno = col + "36";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //EXP Rows
        cellno = col + "47";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //Hsn/Sac code
        cellno = col + "53";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //CR/DR Rows
        cellno = col + "64";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //CR/DR Rows
        cellno = col + "80";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //Advance Rows
    }
    /// <summary>
    /// Does the same date stamping for the newer layout, writing the one DateTime value to eighteen
    /// header cells in the column, from row 5 down to row 230. The sections mostly start 16 rows
    /// apart, such as 5, 21, 37 and 53, but the later advance rows are 6 apart and the last two are
    /// 5 apart.
    /// </summary>
    private void set_dtAnnualTurnOverViewnew(ref IWorkbook book, int sheetno, int excol, int nmon, int year)
    {
        string yemon = "01" + "-" + getMonthshortFirstThree(nmon.ToString()) + "-" + year.ToString();
        DateTime DTAC = Convert.ToDateTime(yemon);
        string col = Return_excelcol(excol);
        string cellno = "";
        cellno = col + "5";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //B2B Rows
        cellno = col + "21";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //B2B-RCM Rows
        cellno = col + "37";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //B2CL Rows
        cellno = col + "53";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //B2CS Rows
        cellno = col + "63";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //EXP Rows1
        cellno = col + "79";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //EXP Rows2
        cellno = col + "95";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //Nil and exempted
        cellno = col + "111";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //CRDR registered
        cellno = col + "127";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //CRDR un registered
        cellno = col + "143";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //adv 1
        cellno = col + "149";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //adv 2
        cellno = col + "155";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //adv 3
        cellno = col + "161";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //adv 4
        cellno = col + "177";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //HSN 
        cellno = col + "193";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //Hsn/Sac code
        cellno = col + "209";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //advance 3
        cellno = col + "225";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC; //Table 6
        cellno = col + "230";
        book.Worksheets[sheetno].Cells[cellno].Value = DTAC;
    }
    /// <summary>
    /// Maps a period to the worksheet index holding that period's rate-wise view. For monthly
    /// periods, months below 10 may be written with one or two digits. Sheets run from April
    /// through to the following March, so other years put April on sheet 2 and March on sheet 13.
    /// In 2017 July comes first, on sheet 2, and March is on sheet 10. Anything unmatched,
    /// including April to June 2017, returns 0.
    /// </summary>
    private int getSheetnoRatewise(string period, int year)
    {
        int isheetno = 0;
        if (GlobalIsoptQtr == 0)
        {
            // Only 2017 is treated specially; every other year, earlier or later, uses the
            // April-first layout.
            if (year == 2017)
            {
                if (period == "07" || period == "7")
                    isheetno = 2;
                if (period == "08" || period == "8")
                    isheetno = 3;
                if (period == "09" || period == "9")
                    isheetno = 4;
                if (period == "10")
                    isheetno = 5;
                if (period == "11")
                    isheetno = 6;
                if (period == "12")
                    isheetno = 7;
                if (period == "01" || period == "1")
                    isheetno = 8;
                if (period == "02" || period == "2")
                    isheetno = 9;
                if (period == "03" || period == "3")
                    isheetno = 10;
            }
            else
            {
                if (period == "04" || period == "4")
                    isheetno = 2;
                if (period == "05" || period == "5")
                    isheetno = 3;
                if (period == "06" || period == "6")
                    isheetno = 4;
                if (period == "07" || period == "7")
                    isheetno = 5;
                if (period == "08" || period == "8")
                    isheetno = 6;
                if (period == "09" || period == "9")
                    isheetno = 7;
                if (period == "10")
                    isheetno = 8;
                if (period == "11")
                    isheetno = 9;
                if (period == "12")
                    isheetno = 10;
                if (period == "01" || period == "1")
                    isheetno = 11;
                if (period == "02" || period == "2")
                    isheetno = 12;
                if (period == "03" || period == "3")
                    isheetno = 13;
            }
        }
        else
        {
            if (year == 2017)
            {
                // Quarters are compared after lowercasing, so Q2 and q2 both match. In 2017 there
                // is no sheet for q1, so it falls through to 0.
                if (period.ToLower() == "q2")
                    isheetno = 2;
                if (period.ToLower() == "q3")
                    isheetno = 3;
                if (period.ToLower() == "q4")
                    isheetno = 4;
            }
            else
            {
                if (period.ToLower() == "q1")
                    isheetno = 2;
                if (period.ToLower() == "q2")
                    isheetno = 3;
                if (period.ToLower() == "q3")
                    isheetno = 4;
                if (period.ToLower() == "q4")
                    isheetno = 5;
            }
        }
        return isheetno;
    }
    /// <summary>
    /// Returns the sheet row for a rate within a schedule's block, with eight rates per block in
    /// the order 0, 0.1, 0.25, 3, 5, 12, 18, 28. For example, a 12 rate under cdnr gives row 52 + 5
    /// = 57. The schedule is trimmed and lowercased first. Every row returned lies inside the range
    /// that Hide_AnnualTurnOverViewRatewise2 scans for the same schedule.
    /// </summary>
    private int getRownoRatewise(decimal nnRate, string schedule)
    {
        int nrows = 0;
        if (schedule.Trim().ToLower() == "b2b")
        {
            if (nnRate == 0)
                nrows = 5;
            // The fractional rates are matched on their formatted text rather than by value.
            // Decimal keeps its scale when formatted, so 0.1 and 0.10 both match, while 0.100, or
            // text formatted with a comma separator under another culture, matches nothing.
            if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10")
                nrows = 6;
            if (nnRate.ToString() == "0.25")
                nrows = 7;
            if (nnRate == 3)
                nrows = 8;
            if (nnRate == 5)
                nrows = 9;
            if (nnRate == 12)
                nrows = 10;
            if (nnRate == 18)
                nrows = 11;
            if (nnRate == 28)
                nrows = 12;
        }
        if (schedule.Trim().ToLower() == "b2cs")
        {
            if (nnRate == 0)
                nrows = 15;
            if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10")
                nrows = 16;
            if (nnRate.ToString() == "0.25")
                nrows = 17;
            if (nnRate == 3)
                nrows = 18;
            if (nnRate == 5)
                nrows = 19;
            if (nnRate == 12)
                nrows = 20;
            if (nnRate == 18)
                nrows = 21;
            if (nnRate == 28)
                nrows = 22;
        }
        if (schedule.Trim().ToLower() == "b2cl")
        {
            if (nnRate == 0)
                nrows = 25;
            if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10")
                nrows = 26;
            if (nnRate.ToString() == "0.25")
                nrows = 27;
            if (nnRate == 3)
                nrows = 28;
            if (nnRate == 5)
                nrows = 29;
            if (nnRate == 12)
                nrows = 30;
            if (nnRate == 18)
                nrows = 31;
            if (nnRate == 28)
                nrows = 32;
        }
        if (schedule.Trim().ToLower() == "exp")
        {
            if (nnRate == 0)
                nrows = 35;
            if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10")
                nrows = 36;
            if (nnRate.ToString() == "0.25")
                nrows = 37;
            if (nnRate == 3)
                nrows = 38;
            if (nnRate == 5)
                nrows = 39;
            if (nnRate == 12)
                nrows = 40;
            if (nnRate == 18)
                nrows = 41;
            if (nnRate == 28)
                nrows = 42;
        }
        if (schedule.Trim().ToLower() == "cdnr")
        {
            if (nnRate == 0)
                nrows = 52;
            if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10")
                nrows = 53;
            if (nnRate.ToString() == "0.25")
                nrows = 54;
            if (nnRate == 3)
                nrows = 55;
            if (nnRate == 5)
                nrows = 56;
            if (nnRate == 12)
                nrows = 57;
            if (nnRate == 18)
                nrows = 58;
            if (nnRate == 28)
                nrows = 59;
        }
        if (schedule.Trim().ToLower() == "cdnur")
        {
            if (nnRate == 0)
                nrows = 62;
            if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10")
                nrows = 63;
            if (nnRate.ToString() == "0.25")
                nrows = 64;
            if (nnRate == 3)
                nrows = 65;
            if (nnRate == 5)
                nrows = 66;
            if (nnRate == 12)
                nrows = 67;
            if (nnRate == 18)
                nrows = 68;
            if (nnRate == 28)
                nrows = 69;
        }
        if (schedule.Trim().ToLower() == "at")
        {
            if (nnRate == 0)
                nrows = 87;
            if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10")
                nrows = 88;
            if (nnRate.ToString() == "0.25")
                nrows = 89;
            if (nnRate == 3)
                nrows = 90;
            if (nnRate == 5)
                nrows = 91;
            if (nnRate == 12)
                nrows = 92;
            if (nnRate == 18)
                nrows = 93;
            if (nnRate == 28)
                nrows = 94;
        }
        // Rates outside the eight listed, and schedules such as nil or net that have no block
        // here, return 0. Row 0 is not part of any block.
        return nrows;
    }
    #endregion
}
