/*
 * Builds one worksheet of a GSTR-4A reconciliation workbook that sets credit and debit notes side
 * by side: the notes from the books on the left (columns A to P), the GSTR-4A notes in the middle
 * (Q to AD), and the differences on the right (AE to AP). The single method reads year, period,
 * counterparty and filter from queryParams and fetches rows through
 * Reconciliation_SummaryRecordWise. It writes title and heading rows 1 to 4, then walks each
 * distinct invid/period pair in the data. For each pair it writes the 'soft' row on the left and
 * every 'gstn' row in the middle. On the first sheet row of the pair it writes the status, the
 * field mismatch flags and the amount differences. The filter value decides which of the three
 * column blocks are labelled, sized and filled.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Drawing;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NativeExcel;
using System.Data.OleDb;
using System.Data.SqlClient;
using Coffice = EvraNia;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Adds a sheet to book and fills the sheet at index sheetno with the note-level side-by-side
    /// view. stype becomes the sheet name and, together with nature, selects the data passed to
    /// Reconciliation_SummaryRecordWise. Amount columns are passed 1 and text columns 0 as the
    /// fourth argument of print_excelValueMultiplesheet throughout.
    /// </summary>
    private void print_GSTR_4A_Recon_recordwise_Format2DetailNote(ref IWorkbook book, string stype, int sheetno, string nature)
    {
        // Loop index over the 'gstn' rows of one invid/period pair.
        int i;

        // Holds the matchlevel of the last 'gstn' row read for the current pair and feeds the
        // criteria text in column AP.
        string stepnote = "";

        // int.Parse throws if year or period is missing or not numeric, so the sheet is never
        // started in that case.
        int nyear = int.Parse(queryParams["year"]);
        int nmonth = int.Parse(queryParams["period"]);
        string CTIN = queryParams["ctin"].ToString();
        string ownername = queryParams["cname"].ToString();
        // Title text for row 2, extended below with the filter label and the month.
        string s1 = "GSTR-4A Reconciliation Summary";

        string sfilter = "";

        // Filter codes map to labels: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in GSTR-4A,
        // 4 Not in Records. Any other number leaves sfilter empty and adds no label, and the later
        // checks treat it like 1, 2 or 5, showing all three blocks.
        if (int.Parse(queryParams["filter"]) == 1) sfilter = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) sfilter = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) sfilter = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) sfilter = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) sfilter = "Not in Records";


        // For filter 2 the title becomes "GSTR-4A Reconciliation Summary (Matched)".
        if (sfilter.Trim() != "") s1 = s1 + " (" + sfilter + ")";
        // A period of 0 stands for the whole year and prints "Month : All". Any other value is
        // turned into a name by Return_MonName.
        if (nmonth != 0)
        {
            GstReporting.clspcommon common1 = new GstReporting.clspcommon();
            s1 = s1 + "  Month : " + common1.Return_MonName(nmonth);
        }
        else s1 = s1 + "  Month : All";
        // Column 41 is AO. It is the right edge for the row 1 merge and for the wrap and border
        // settings on heading row 4.
        int hidecol = 41;

        // Tax totals for one pair: nTaxamtA from the books row, nTaxamtAll from the GSTR-4A row,
        // and nTaxamtPend as their difference. They are reset at the start of each pair.
        decimal nTaxamtA = new decimal(0);
        decimal nTaxamtAll = new decimal(0);
        decimal nTaxamtPend = new decimal(0);
        DataSet ds1 = new DataSet();
        // Table 0 of the result must carry invid, period, source ('soft' or 'gstn'), swperiod,
        // source_year, inum, pos, idt, ntty, val, txval, iamt, camt, samt, csamt, rchrg, remark,
        // matchlevel and matchlevel_desc, because each is read by name below.
        ds1 = Reconciliation_SummaryRecordWise(stype, nature);
        string sval = "";

        // The sheet is added here, but every later write goes through Worksheets[sheetno], so the
        // caller's sheetno decides which sheet is named and filled.
        book.Worksheets.Add();
        string cs = "A1";
        EvraNia.Coffice addmod = new EvraNia.Coffice();
        // Row 1 shows the client name looked up with sCodeNo, followed by the financial year.
        DataRow dr_addmod = addmod.GetClientDetailDro("Name", sCodeNo, 0);
        string sclntname = dr_addmod["Name"].ToString();
        // The year label is nyear followed by nyear + 1, both printed in full after "F.Y.:".
        string fyear = "F.Y.:" + nyear.ToString() + "-" + System.Convert.ToString(nyear + 1);
        sclntname = sclntname + " (" + fyear + ")";
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cs].Value = sclntname;
        book.Worksheets[sheetno].Cells[cs].Font.Bold = true;
        // Merges row 1 across columns 1 to 41 so the client name spans the sheet.
        book.Worksheets[sheetno].Range[1, 1, 1, hidecol].Merge();
        cs = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cs].Value = s1;
        book.Worksheets[sheetno].Cells[cs].Font.Bold = true;
        // The title takes A2:E2, and the counterparty name with its GSTIN in brackets takes F2:M2.
        book.Worksheets[sheetno].Range[2, 1, 2, 5].Merge();
        cs = "F2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cs].Value = ownername + " ( " + CTIN + " )";
        book.Worksheets[sheetno].Cells[cs].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 6, 2, 13].Merge();

        // color1 shades the books headings, color1p the books data rows, color3 the GSTR-4A
        // headings (with white text), color3p the GSTR-4A data rows, color4 the difference
        // headings, and fixedratecol the difference data cells.
        Color color1 = ColHeadingGrid;
        Color color1p = Color.FromArgb(242, 242, 242);
        Color color2 = ColorTranslator.FromHtml("#fce4d6");
        Color color3 = Color.FromArgb(47, 117, 181);
        Color color3p = ColorTranslator.FromHtml("#ddebf7");
        Color color4 = Color.FromArgb(248, 203, 173);
        Color fixedratecol = System.Drawing.Color.LightYellow;


        // Filter 4 (Not in Records) has no books side, so the "As per Records" band over columns 1
        // to 16 is left out.
        if (int.Parse(queryParams["filter"]) != 4)
        {
            cs = "A3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cs].Value = "As per Records";
            book.Worksheets[sheetno].Cells[cs].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 1, 3, 16].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 1, 3, 16].Merge();
            book.Worksheets[sheetno].Range[3, 1, 3, 16].Interior.Color = color1;
        }

        // Filter 3 (Not in GSTR-4A) has no GSTR-4A side, so the band over columns 17 to 30 is left
        // out.
        if (int.Parse(queryParams["filter"]) != 3)
        {
            cs = "q3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cs].Value = "As per GSTR-4A";
            book.Worksheets[sheetno].Cells[cs].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 17, 3, 30].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 17, 3, 30].Merge();
            book.Worksheets[sheetno].Range[3, 17, 3, 30].Interior.Color = color3;
            book.Worksheets[sheetno].Range[3, 17, 3, 30].Font.Color = Color.White;
        }

        // The Difference band over columns 31 to 42 appears only when both sides can be present,
        // which means any filter other than 3 and 4.
        if (int.Parse(queryParams["filter"]) != 3 && int.Parse(queryParams["filter"]) != 4)
        {
            cs = "ae3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cs].Value = "Difference";
            book.Worksheets[sheetno].Range[3, 31, 3, 42].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[cs].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 31, 3, 42].Merge();
            book.Worksheets[sheetno].Range[3, 31, 3, 42].Interior.Color = color4;
        }
        // Row 4 holds the column headings. Data starts on row 5.
        int r = 4;
        // Widths for the books block. K to N are set to zero, so the per-head IGST, CGST, SGST and
        // CESS values are written but hidden, and only their sum in J shows. Filter 3 widens D, E,
        // H to J and P because only this block is visible.
        if (int.Parse(queryParams["filter"]) != 4)
        {
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(PeriodWid);
            if (int.Parse(queryParams["filter"]) == 3)
            {
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(19);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
            }
            else
            {
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(4);
            }
            book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(8);
            if (int.Parse(queryParams["filter"]) == 3)
            {
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
            }
            else
            {
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
            }
            book.Worksheets[sheetno].Cells["k1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(5);
            if (int.Parse(queryParams["filter"]) == 3)
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(15);
            else
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);

        }
        else
        {
            // For filter 4 every books column except A is collapsed to zero width, leaving only
            // the serial number visible on the left.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(0);
        }
        // Widths for the GSTR-4A block. Y to AB are zero-width, so only the tax sum in X shows.
        // For filter 3 these widths are not set at all.
        if (int.Parse(queryParams["filter"]) != 3)
        {
            book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(PeriodWid);
            if (int.Parse(queryParams["filter"]) == 4)
            {
                // For filter 4 only this block carries data, so the note number, POS, value and
                // remark columns get extra width.
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(19);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(15);
            }
            else
            {
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(7);
            }
        }
        // Widths for the difference block. AL to AO are zero-width and hide the per-head
        // differences. AP is 30 wide to hold the matching-criteria text.
        if (int.Parse(queryParams["filter"]) != 3 && int.Parse(queryParams["filter"]) != 4)
        {
            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(PeriodWid);
            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(30);
        }
        // Headings for the books block on row 4, written only when that block is in use.
        if (int.Parse(queryParams["filter"]) != 4)
        {
            cs = "A" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Sr";
            cs = "B" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Status";
            cs = "C" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Period";
            cs = "D" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Note No";
            cs = "E" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "POS";
            cs = "F" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Note Date";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "G" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Note Type";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "H" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Note Value ";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "I" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "J" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "TAX";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "K" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "IGST";
            cs = "L" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "CGST";
            cs = "M" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "SGST";
            cs = "N" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "CESS";
            cs = "O" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "RC";
            cs = "P" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Remark";
            book.Worksheets[sheetno].Range[4, 1, 4, 16].Interior.Color = color1;
        }
        // Headings for the GSTR-4A block on row 4. They mirror the books headings but have no Sr
        // or Status column.
        if (int.Parse(queryParams["filter"]) != 3)
        {
            cs = "q" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Period";
            cs = "R" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Note No";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "S" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "POS";
            cs = "T" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Note Date";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "U" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Note Type";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "V" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Note Value ";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "W" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "X" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "TAX";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "Y" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "IGST";
            cs = "Z" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "CGST";
            cs = "AA" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "SGST";
            cs = "AB" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "CESS";
            cs = "AC" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "RC";
            cs = "AD" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Remark";
            book.Worksheets[sheetno].Range[4, 17, 4, 30].Interior.Color = color3;
            book.Worksheets[sheetno].Range[4, 17, 4, 30].Font.Color = Color.White;
        }
        // Headings for the difference block. AE to AH hold "Mismatch" flags for period, note
        // number, POS and date. AI to AO hold amount differences, and AP holds the criteria text.
        if (int.Parse(queryParams["filter"]) != 3 && int.Parse(queryParams["filter"]) != 4)
        {
            cs = "AE" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Period";
            cs = "AF" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Note No";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "AG" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "POS";
            cs = "AH" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Note Date";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "AI" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Note Value ";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "AJ" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "AK" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "TAX";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "AL" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "IGST";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "AM" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "CGST";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "AN" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "SGST";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cs = "AO" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "CESS";
            cs = "AP" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Remark/Matching Criteria";
            book.Worksheets[sheetno].Range[4, 31, 4, 42].Interior.Color = color4;
        }

        // Per-head tax amounts for one pair. The Gstr-suffixed names hold the GSTR-4A side and the
        // D-suffixed names hold the books side. Differences are taken as GSTR-4A minus books.
        decimal nIGSTGstr = 0, nCGSTGstr = 0, nSGSTGstr = 0, nCESSGstr = 0;
        decimal nIGSTD = 0, nCGSTD = 0, nSGSTD = 0, nCESSD = 0;

        decimal nvalueG = 0, ntaxvalG = 0;
        decimal nvalue = 0, ntaxval = 0;

        // Heading row 4 gets wrapped text and full borders across columns 1 to 41.
        book.Worksheets[sheetno].Range[r, 1, r, hidecol].WrapText = true;

        book.Worksheets[sheetno].Cells[r, 1, r, hidecol].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[r, 1, r, hidecol].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[r, 1, r, hidecol].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[r, 1, r, hidecol].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
        // Freezes the panes at row 4 so the title and heading rows stay in view while scrolling
        // through the notes.
        book.Worksheets[sheetno].SplitRow = r;
        book.Worksheets[sheetno].FreezePanes = true;
        r = r + 1;
        int i1 = 0;
        int nw = 0;
        DataRow[] drStk = null;
        // Serial number shown in column A, counting pairs rather than sheet rows.
        int nslno = 0;
        string snn = "";
        snn = "";
        drStk = null;
        //Distinct

        DataView dvdistinct = ds1.Tables[0].DefaultView;
        bool distinct = true;
        // Reduces table 0 to distinct invid/period pairs. A note that appears once on each side
        // therefore yields one pair, and duplicate pairs collapse into one group of sheet rows.
        DataTable dtnew = dvdistinct.ToTable(distinct, @"invid", @"period");
        string sinvid = "";
        string speriod = "";
        int ppgstr1 = 0;
        int nalready_not1 = 0;
        string STPerioditc = "";
        string STPeriodgstr1 = "";
        string STInumitc = "";
        string STInumgstr1 = "";
        string STPIditc = "";
        string STPOSitc = "";
        string STPOSgstr1 = "";
        string STPIDgstr1 = "";
        string stepdesc = "";

        // Each pass writes one group of sheet rows: one row when there is at most one 'gstn' row,
        // otherwise one row per 'gstn' row.
        for (nw = 0; nw < dtnew.Rows.Count; nw++)
        {
            sinvid = dtnew.Rows[nw]["invid"].ToString();
            speriod = dtnew.Rows[nw]["period"].ToString();

            // invid and period are placed into the DataTable.Select expression without quotes, so
            // they must read as literals there, such as numbers.
            snn = "invid = " + sinvid + " and period = " + speriod + " and source = 'soft'";
            drStk = ds1.Tables[0].Select(snn, "");
            // The serial number is written for every pair, including filter 4, where column A is
            // the only books column left visible.
            nslno = nslno + 1;
            cs = "A" + r.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = nslno.ToString();
            // All per-pair accumulators and strings are cleared here so that values from the
            // previous pair do not carry into the comparisons and differences.
            nIGSTGstr = 0; nCGSTGstr = 0; nSGSTGstr = 0; nCESSGstr = 0;
            nIGSTD = 0; nCGSTD = 0; nSGSTD = 0; nCESSD = 0;

            nvalueG = 0; ntaxvalG = 0;
            nvalue = 0; ntaxval = 0;
            i1 = 0;
            ppgstr1 = 0;
            nalready_not1 = 0;
            stepnote = "";
            stepdesc = "";
            string emptyText = "";

            STPerioditc = emptyText;
            STPeriodgstr1 = emptyText;
            STInumitc = emptyText;
            STInumgstr1 = emptyText;
            STPIditc = emptyText;
            STPOSitc = emptyText;
            STPOSgstr1 = emptyText;
            STPIDgstr1 = emptyText;
            nTaxamtA = 0;
            nTaxamtAll = 0;
            // The books side is skipped entirely for filter 4.
            if (int.Parse(queryParams["filter"]) != 4)
            {
                // Only the first matching 'soft' row is printed. nalready_not1 records that the
                // books side exists for this pair.
                if (drStk.Length > 0)
                {
                    nalready_not1 = 1;
                    drStk[i1]["period"].ToString();
                    i1 = 0;
                    STPerioditc = drStk[i1]["swperiod"].ToString();
                    cs = "C" + r.ToString();
                    // Period is shown as the short month from swperiod, a comma, and source_year.
                    sval = getMonthshortFirstThree(STPerioditc) + "," + drStk[i1]["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, cs, sval, 0, false, sheetno);
                    cs = "D" + r.ToString();
                    sval = drStk[i1]["inum"].ToString();
                    STInumitc = sval;
                    print_excelValueMultiplesheet(ref book, cs, sval, 0, false, sheetno);
                    cs = "E" + r.ToString();
                    // Column E shows the state name for the POS code, while STPOSitc keeps the raw
                    // code, which is what the mismatch check compares.
                    sval = gststatenamebygstcode(drStk[i1]["pos"].ToString());
                    STPOSitc = drStk[i1]["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, cs, sval, 0, false, sheetno);
                    cs = "F" + r.ToString();
                    sval = drStk[i1]["idt"].ToString();
                    // A non-empty date is reformatted to two-digit day, short month and two-digit
                    // year. An empty one stays empty. Text that is not a date makes
                    // Convert.ToDateTime throw.
                    if (sval.Trim() != "") sval = Convert.ToDateTime(sval).ToString("dd-MMM-yy");
                    STPIditc = sval;
                    print_excelValueMultiplesheet(ref book, cs, sval, 0, false, sheetno);
                    cs = "G" + r.ToString();
                    // Column G shows the note type that GetDebitCredit returns for ntty.
                    sval = GetDebitCredit(drStk[i1]["ntty"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, sval, 0, false, sheetno);
                    cs = "H" + r.ToString();
                    sval = drStk[i1]["val"].ToString();
                    nvalue = CDec(drStk[i1]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                    cs = "I" + r.ToString();
                    sval = drStk[i1]["txval"].ToString();
                    ntaxval = CDec(drStk[i1]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                    cs = "K" + r.ToString();
                    sval = drStk[i1]["iamt"].ToString();
                    nIGSTD = CDec(drStk[i1]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                    cs = "L" + r.ToString();
                    sval = drStk[i1]["camt"].ToString();
                    nCGSTD = CDec(drStk[i1]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                    cs = "M" + r.ToString();
                    sval = drStk[i1]["samt"].ToString();
                    nSGSTD = CDec(drStk[i1]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                    cs = "N" + r.ToString();
                    sval = drStk[i1]["csamt"].ToString();
                    nCESSD = CDec(drStk[i1]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                    // J shows the sum of the four heads. For example, CGST 900 plus SGST 900 with
                    // zero IGST and CESS gives 1800.
                    nTaxamtA = nIGSTD + nCGSTD + nSGSTD + nCESSD;
                    cs = "J" + r.ToString();
                    sval = nTaxamtA.ToString();
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                    cs = "O" + r.ToString();
                    sval = getYesNo(drStk[i1]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, sval, 0, false, sheetno);
                    cs = "P" + r.ToString();
                    sval = drStk[i1]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, cs, sval, 0, false, sheetno);
                    stepdesc = drStk[i1]["matchlevel_desc"].ToString();
                }
                // Shades the books cells of this row light grey, except under filter 3.
                if (int.Parse(queryParams["filter"]) != 3) book.Worksheets[sheetno].Range[r, 1, r, 16].Interior.Color = color1p;
            }

            // Selects the GSTR-4A rows for the same invid and period.
            snn = "invid = " + sinvid + " and period = " + speriod + "and source = 'gstn'";
            drStk = ds1.Tables[0].Select(snn, "");
            stepnote = "";
            // stepdesc is cleared after the books side, so the status and difference checks use
            // matchlevel_desc from a 'gstn' row only. When there is no 'gstn' row, stepdesc stays
            // empty.
            stepdesc = "";
            int nRowold = 0;
            // nRowold keeps the first sheet row of this pair. The status, the mismatch flags and
            // most difference cells are written there even when several 'gstn' rows push r further
            // down.
            nRowold = r;
            if (int.Parse(queryParams["filter"]) != 3)
            {
                if (drStk.Length > 0)
                {
                    // The first 'gstn' row shares the sheet row with the books row. Each further
                    // row advances r. The amount variables are overwritten on each pass, so the
                    // differences use the last 'gstn' row.
                    for (i = 0; i < drStk.Length; i++)
                    {
                        if (i > 0) r = r + 1;
                        // Marks that the GSTR-4A side exists for this pair.
                        ppgstr1 = 1;
                        string ss11 = drStk[i]["period"].ToString();
                        stepnote = drStk[i]["matchlevel"].ToString();
                        STPeriodgstr1 = drStk[i]["swperiod"].ToString();
                        cs = "Q" + r.ToString();
                        sval = getMonthshortFirstThree(STPeriodgstr1) + "," + drStk[i]["source_year"].ToString();
                        print_excelValueMultiplesheet(ref book, cs, sval, 0, false, sheetno);
                        cs = "R" + r.ToString();
                        sval = drStk[i]["inum"].ToString();
                        STInumgstr1 = sval;
                        print_excelValueMultiplesheet(ref book, cs, sval, 0, false, sheetno);
                        cs = "S" + r.ToString();
                        sval = gststatenamebygstcode(drStk[i]["pos"].ToString());
                        STPOSgstr1 = drStk[i]["pos"].ToString();
                        print_excelValueMultiplesheet(ref book, cs, sval, 0, false, sheetno);
                        cs = "T" + r.ToString();
                        sval = drStk[i]["idt"].ToString();
                        if (sval.Trim() != "") sval = Convert.ToDateTime(sval).ToString("dd-MMM-yy");
                        STPIDgstr1 = sval;
                        print_excelValueMultiplesheet(ref book, cs, sval, 0, false, sheetno);
                        cs = "U" + r.ToString();
                        sval = GetDebitCredit(drStk[i]["ntty"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, sval, 0, false, sheetno);
                        cs = "V" + r.ToString();
                        sval = drStk[i]["val"].ToString();
                        nvalueG = CDec(drStk[i]["val"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                        cs = "W" + r.ToString();
                        sval = drStk[i]["txval"].ToString();
                        ntaxvalG = CDec(drStk[i]["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                        cs = "Y" + r.ToString();
                        sval = drStk[i]["iamt"].ToString();
                        nIGSTGstr = CDec(drStk[i]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                        cs = "Z" + r.ToString();
                        sval = drStk[i]["camt"].ToString();
                        nCGSTGstr = CDec(drStk[i]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                        cs = "AA" + r.ToString();
                        sval = drStk[i]["samt"].ToString();
                        nSGSTGstr = CDec(drStk[i]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                        cs = "AB" + r.ToString();
                        sval = drStk[i]["csamt"].ToString();
                        nCESSGstr = CDec(drStk[i]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                        // X shows the GSTR-4A tax as the sum of the four heads, in the same way as
                        // J on the books side.
                        nTaxamtAll = nIGSTGstr + nCGSTGstr + nSGSTGstr + nCESSGstr;
                        cs = "X" + r.ToString();
                        sval = nTaxamtAll.ToString();
                        print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                        cs = "AC" + r.ToString();
                        sval = getYesNo(drStk[i]["rchrg"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, sval, 0, false, sheetno);
                        cs = "AD" + r.ToString();
                        sval = drStk[i]["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, cs, sval, 0, false, sheetno);
                        stepdesc = drStk[i]["matchlevel_desc"].ToString();
                        if (int.Parse(queryParams["filter"]) != 4) book.Worksheets[sheetno].Range[r, 17, r, 30].Interior.Color = color3p;
                    }
                }
                if (int.Parse(queryParams["filter"]) != 4) book.Worksheets[sheetno].Range[r, 17, r, 30].Interior.Color = color3p;
            }
            // Tax difference is GSTR-4A minus books. For example, 1620 against 1800 gives -180.
            // With no 'gstn' row nTaxamtAll stays 0, so the result is the negative books total.
            nTaxamtPend = nTaxamtAll - nTaxamtA;

            decimal nIGSTQ = 0, nCGSTQ = 0, nSGSTQ = 0, nCESSQ = 0, nValue = 0, ntaxval1 = 0;

            // Each head, the note value and the taxable value are differenced the same way,
            // GSTR-4A minus books.
            nIGSTQ = nIGSTGstr - nIGSTD; nCGSTQ = nCGSTGstr - nCGSTD; nSGSTQ = nSGSTGstr - nSGSTD; nCESSQ = nCESSGstr - nCESSD; nValue = nvalueG - nvalue; ntaxval1 = ntaxvalG - ntaxval;

            if (int.Parse(queryParams["filter"]) != 3 && int.Parse(queryParams["filter"]) != 4)
            {
                // Mismatch flags are written only when both sides exist and matchlevel_desc,
                // trimmed and lower-cased, is not "ok". Each flag compares the raw strings:
                // swperiod, inum (exact, so case and spacing count), the POS code and the
                // formatted date.
                if (ppgstr1 > 0 && nalready_not1 > 0 && stepdesc.Trim().Trim().ToLower() != "ok")
                {
                    if (STPeriodgstr1 == STPerioditc) sval = ""; else sval = "Mismatch";
                    cs = "AE" + nRowold.ToString();
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                    if (STInumgstr1 == STInumitc) sval = ""; else sval = "Mismatch";
                    cs = "AF" + nRowold.ToString();
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                    if (STPOSgstr1 == STPOSitc) sval = ""; else sval = "Mismatch";
                    cs = "AG" + nRowold.ToString();
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                    if (STPIDgstr1 == STPIditc) sval = ""; else sval = "Mismatch";
                    cs = "AH" + nRowold.ToString();
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                }
                else
                {
                    // Otherwise the four flag cells on row r are written as empty strings.
                    sval = "";
                    cs = "AE" + r.ToString();
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                    cs = "AF" + r.ToString();
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                    cs = "AG" + r.ToString();
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                    cs = "AH" + r.ToString();
                    print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                }
                cs = "AI" + nRowold.ToString();
                // An amount difference is shown only when the pair is not "ok" and the difference
                // is non-zero. A pair marked ok shows blanks even if its amounts differ.
                if (stepdesc.Trim().Trim().ToLower() != "ok" && nValue != 0) sval = nValue.ToString(); else sval = "";
                print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                cs = "AJ" + nRowold.ToString();
                if (stepdesc.Trim().Trim().ToLower() != "ok" && ntaxval1 != 0) sval = ntaxval1.ToString(); else sval = "";
                print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                cs = "AK" + nRowold.ToString();
                if (stepdesc.Trim().Trim().ToLower() != "ok" && nTaxamtPend != 0) sval = nTaxamtPend.ToString(); else sval = "";
                print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                cs = "AL" + nRowold.ToString();
                if (stepdesc.Trim().Trim().ToLower() != "ok" && nIGSTQ != 0) sval = nIGSTQ.ToString(); else sval = "";
                print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                cs = "AM" + nRowold.ToString();
                if (stepdesc.Trim().Trim().ToLower() != "ok" && nCGSTQ != 0) sval = nCGSTQ.ToString(); else sval = "";
                print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                cs = "AN" + nRowold.ToString();
                if (stepdesc.Trim().Trim().ToLower() != "ok" && nSGSTQ != 0) sval = nSGSTQ.ToString(); else sval = "";
                print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                cs = "AO" + nRowold.ToString();
                if (stepdesc.Trim().Trim().ToLower() != "ok" && nCESSQ != 0) sval = nCESSQ.ToString(); else sval = "";
                print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                cs = "AP" + nRowold.ToString();
                sval = "";
                // The criteria text comes from fnMatchLevelText. It is written only when both
                // sides exist, the pair is not "ok", and a matchlevel was read.
                if (ppgstr1 > 0 && nalready_not1 > 0 && stepdesc.Trim().Trim().ToLower() != "ok" && stepnote.Trim() != "") sval = fnMatchLevelText(stepnote);
                print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                cs = "B" + nRowold.ToString();
                // Column B gets the status from GetStatusF, based on the match description and on
                // which of the two sides were found.
                sval = GetStatusF(stepdesc, ppgstr1, nalready_not1);
                print_excelValueMultiplesheet(ref book, cs, sval, 1, false, sheetno);
                // Difference cells of the first row of the pair are shown in red on light yellow.
                book.Worksheets[sheetno].Range[nRowold, 31, nRowold, 42].Font.Color = Color.Red;
                book.Worksheets[sheetno].Range[nRowold, 31, nRowold, 42].Interior.Color = fixedratecol;

            }

            // Moves past the last row written for this pair, so the next pair starts on a fresh
            // row.
            r = r + 1;
        }
    }
}
