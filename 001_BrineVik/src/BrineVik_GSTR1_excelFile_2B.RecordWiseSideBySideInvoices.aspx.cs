/*
 * Builds one worksheet of a GSTR-2B reconciliation workbook in which each invoice's own-records
 * row sits beside its GSTR-2B row or rows, followed by a difference block. The method reads year,
 * period, ctin, cname and filter from QueryParams and fetches a DataSet through
 * Reconciliation_SummaryRecordWise(stype, nature). It then adds a sheet, writes title rows 1 to 3,
 * column widths and the row 4 headings, and loops over distinct (invid, period) pairs writing data
 * from row 5 down. The filter value decides which blocks are laid out: 3 drops the GSTR-2B and
 * difference blocks, and 4 collapses the records block and drops the difference block. Cell
 * writing, formatting of labels and status text all go through page helpers such as
 * print_excelValueMultiplesheet, getYesNo, GetStatusF and fnMatchLevelText.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Drawing;
using Microsoft.Practices.EnterpriseLibrary.Data;
using RTFDoc;
using System.Drawing.Imaging;
using Newtonsoft.Json;
using NativeExcel;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Writes one sheet into book. stype becomes the sheet name and, with nature, selects the rows
    /// to report; sheetno is the index used for every worksheet access. Every layout branch reads
    /// QueryParams["filter"], and a missing or non-numeric value makes int.Parse throw.
    /// </summary>
    private void print_GSTR_2B_Recon_recordwise_Format2Detail(ref IWorkbook book, string stype, int sheetno, string nature)
    {
        // i is set to the first row of each invoice group before the GSTR-2B rows are written. The
        // status in B and the difference block are then written on that first row, even when
        // several GSTR-2B rows push rw further down.
        int i = 0;
        // s keeps the matchlevel of the GSTR-2B row last seen for the current invoice, and
        // fnMatchLevelText turns it into the matching-criteria text in AQ.
        string s = "";
        // year and period must be numeric or int.Parse throws; a period of 0 takes the "Month :
        // All" branch below.
        int year = int.Parse(QueryParams["year"]);
        int month = int.Parse(QueryParams["period"]);

        string gstin = QueryParams["ctin"].ToString();
        string name = QueryParams["cname"].ToString();
        // t is the title written to A2. It is built in steps: the base text, then an optional
        // filter label in brackets, then the month part.
        string t = "GSTR-2B Reconciliation Summary";
        string filt = "";
        // Filter codes map to labels: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in GSTR-2B,
        // 4 Not in Records. Any other code leaves filt empty, so no bracket is added. For example,
        // filter 2 gives "GSTR-2B Reconciliation Summary (Matched)".
        if (int.Parse(QueryParams["filter"]) == 1) filt = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) filt = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) filt = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) filt = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) filt = "Not in Records";
        if (filt.Trim() != "") t = t + " (" + filt + ")";

        // A non-zero month appends the output of Return_MonName for that month number; zero
        // appends "All".
        if (month != 0)
        {
            GstReporting.clspcommon obj = new GstReporting.clspcommon();
            t = t + "  Month : " + obj.Return_MonName(month);
        }
        else t = t + "  Month : All";

        // Column 43 is AQ, the last column of the difference block: A–Z is 26 columns and AA–AQ is
        // 17. It bounds the row 1 merge and the bordered heading row.
        int max_col = 43;
        // Per-invoice tax totals, summing IGST, CGST, SGST and CESS, for the records side
        // (sTotTax) and the GSTR-2B side (gTotTax). Both are reset for every invoice group.
        decimal sTotTax = 0;
        decimal gTotTax = 0;
        decimal difference = 0;
        // Table 0 is expected to hold rows from both sides, told apart by source = 'soft' or
        // 'gstn'. The columns read later are invid, period, swperiod, source_year, inum, pos, idt,
        // val, txval, iamt, camt, samt, csamt, cfs, rchrg, remark, matchlevel, matchlevel_desc,
        // cfs3B and fldtr1.
        DataSet ds = Reconciliation_SummaryRecordWise(stype, nature);

        string value = "";
        // A new sheet is added, but all later code addresses Worksheets[sheetno]. The caller must
        // pass the index of the sheet just created; any other index renames and writes over an
        // existing sheet.
        book.Worksheets.Add();
        string cellname = "A1";
        EvraNia.Coffice objoff = new EvraNia.Coffice();
        // The client row for sCodeNo supplies the Name and GSTIN shown in row 1.
        DataRow dr = objoff.GetClientDetailDro("Name", sCodeNo, 0);
        string cname = dr["Name"].ToString();
        string cgstin = dr["GSTIN"].ToString();
        // Financial year label: a year value Y gives "F.Y.:Y-" followed by Y + 1, appended in
        // brackets after the client name and GSTIN.
        string gstr = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        cname = cname + " (" + cgstin + ") (" + gstr + ")";
        // The sheet takes stype as its name. The font name and size are applied to the whole sheet
        // before each heading is written.
        book.Worksheets[sheetno].Name = stype;
        // INSERT TITLE
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellname].Value = cname;
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        // Row 1 is merged across all 43 columns. Row 2 is split into A2:E2 for the report title
        // and F2:M2 for the counterparty name and GSTIN.
        book.Worksheets[sheetno].Range[1, 1, 1, max_col].Merge();

        cellname = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellname].Value = (t);
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 1, 2, 5].Merge();

        cellname = "F2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellname].Value = (name + " ( " + gstin + " )");
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 6, 2, 13].Merge();

        // Colours used below: the page's ColHeadingGrid for the records heading, light grey for
        // records data rows, blue with white text for the GSTR-2B heading, light blue for GSTR-2B
        // data rows, a light orange for the difference heading and light yellow for difference
        // data cells.
        Color bkHeadingColor = (ColHeadingGrid);
        Color bkHlfHeadingColor = Color.FromArgb(242, 242, 242);
        System.Drawing.Color hlfHeadingColor = ColorTranslator.FromHtml("#fce4d6");
        Color hlf2HeadingColor = Color.FromArgb(47, 117, 181);
        Color bk2HeadingColor = ColorTranslator.FromHtml("#ddebf7");
        Color hlf3HeadingColor = Color.FromArgb(248, 203, 173);
        Color otherColor = Color.LightYellow;
        // The "As per Records" band covers columns 1–16 (A–P) and is left out for filter 4, where
        // no records side exists.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            cellname = "A3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellname].Value = ("As per Records");
            book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 1, 3, 16].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            book.Worksheets[sheetno].Range[3, 1, 3, 16].Merge();
            book.Worksheets[sheetno].Range[3, 1, 3, 16].Interior.Color = bkHeadingColor;

        }
        // The "As per GSTR-2B" band covers columns 17–31 (Q–AE) and is left out for filter 3,
        // where no GSTR-2B side exists.
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            cellname = "q3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellname].Value = ("As per GSTR-2B");
            book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 17, 3, 31].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            book.Worksheets[sheetno].Range[3, 17, 3, 31].Merge();
            book.Worksheets[sheetno].Range[3, 17, 3, 31].Interior.Color = (hlf2HeadingColor);
            book.Worksheets[sheetno].Range[3, 17, 3, 31].Font.Color = Color.White;
        }

        // The "Difference" band covers columns 32–43 (AF–AQ) and is written only when both sides
        // are shown, that is, for any filter other than 3 and 4.
        if (int.Parse(QueryParams["filter"]) != 3 && int.Parse(QueryParams["filter"]) != 4)
        {
            cellname = "AF3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellname].Value = ("Difference");
            book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 32, 3, 43].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            book.Worksheets[sheetno].Range[3, 32, 3, 43].Merge();
            book.Worksheets[sheetno].Range[3, 32, 3, 43].Interior.Color = (hlf3HeadingColor);
        }
        // INSERT HEADINGS
        int rw = 4;
        // Records block widths. For filter 3 the invoice number, POS, amounts and remark columns
        // are widened because this block stands alone. In the side-by-side layout they are kept
        // narrow.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);
            if (int.Parse(QueryParams["filter"]) == 3) book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(19); else book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
            if (int.Parse(QueryParams["filter"]) == 3) book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(15); else book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
            if (int.Parse(QueryParams["filter"]) == 3)
            {
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
            }
            else
            {
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
            }

            // J–M are set to zero width, so the four tax-head columns are hidden. Their values are
            // still written and feed the visible total in column I.
            book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(5);

            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(5);
            if (int.Parse(QueryParams["filter"]) == 3) book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(15); else book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(7);
        }
        else
        {
            // For filter 4 every records column except the serial number in A gets zero width. The
            // sheet then shows the serial number followed by the GSTR-2B block.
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
        // GSTR-2B block widths. X–AA are hidden in the same way as J–M. For filter 4 this block is
        // the only one shown, so the invoice number, POS, amounts and remark columns get more
        // room.
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(8);
            if (int.Parse(QueryParams["filter"]) == 4)
            {
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(19);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(15);
            } else
            {
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(7);

            }
        }
        // Difference block widths. AM–AP, the per-head tax differences, are hidden while their
        // values are still written. AQ is made wide for the matching-criteria text.
        if (int.Parse(QueryParams["filter"]) != 3 && int.Parse(QueryParams["filter"]) != 4)
        {
            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(4);

            book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(10);

            book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(30);
        }
        // Row 4 headings for the records block, with A–P shaded in the heading colour.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            cellname = "A" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Sr");
            cellname = "B" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Status");
            cellname = "C" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Period");
            cellname = "D" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Invoice No");
            cellname = "E" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("POS");
            cellname = "F" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Invoice Date");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            cellname = "G" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Invoice Value ");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            cellname = "H" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Taxable Value ");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            cellname = "I" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("TAX");

            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            cellname = "J" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("IGST");
            cellname = "K" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("CGST");

            cellname = "L" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("SGST");
            cellname = "M" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("CESS");

            cellname = "N" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("CFS");

            cellname = "O" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("RC");

            cellname = "P" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Remark");
            book.Worksheets[sheetno].Range[4, 1, 4, 16].Interior.Color = bkHeadingColor;
        }
        // Row 4 headings for the GSTR-2B block. They mirror the records columns, then add 3B
        // status, R1 date, RC and remark in AB–AE.
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            cellname = "Q" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Period");

            cellname = "R" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Invoice No");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            cellname = "S" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("POS");
            cellname = "T" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Invoice Date");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            cellname = "U" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Invoice Value ");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            cellname = "V" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Taxable Value ");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);

            cellname = "W" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("TAX");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            cellname = "X" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("IGST");
            cellname = "Y" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("CGST");
            cellname = "Z" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("SGST");
            cellname = "AA" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("CESS");
            cellname = "AB" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("3B Status");

            cellname = "AC" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("R1 Date");
            cellname = "AD" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("RC");
            cellname = "AE" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Remark");
            book.Worksheets[sheetno].Range[4, 17, 4, 31].Interior.Color = hlf2HeadingColor;
            book.Worksheets[sheetno].Range[4, 17, 4, 31].Font.Color = Color.White;
        }

        // Row 4 headings for the difference block. AF–AI hold per-field mismatch flags, AJ–AP hold
        // amount differences and AQ holds the matching criteria.
        if (int.Parse(QueryParams["filter"]) != 3 && int.Parse(QueryParams["filter"]) != 4)
        {
            cellname = "AF" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Period");

            cellname = "AG" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Invoice No");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            cellname = "AH" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("POS");
            cellname = "AI" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Invoice Date");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            cellname = "AJ" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Invoice Value ");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            cellname = "AK" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Taxable Value ");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);

            cellname = "AL" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("TAX");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);

            cellname = "AM" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("IGST");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            cellname = "AN" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("CGST");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            cellname = "AO" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("SGST");
            book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = (XlHAlign.xlHAlignCenter);
            cellname = "AP" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("CESS");
            

            cellname = "AQ" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ("Remark/Matching Criteria");
            book.Worksheets[sheetno].Range[4, 32, 4, 43].Interior.Color = hlf3HeadingColor;


        }

        // write data as per invoice no wise
        decimal sum_iamt = 0;
        decimal sum_camt = 0;
        decimal sum_samt = 0;
        decimal sum_csamt = 0;
        decimal sum_val = 0;
        decimal sum_txval = 0;

        decimal sumTot_iamt = 0;
        decimal sumTot_camt = 0;
        decimal sumTot_samt = 0;
        decimal sumTot_csamt = 0;
        decimal sumTot_val = 0;
        decimal sumTot_txval = 0;
        decimal diffIgst = 0;
        decimal diffCGST = 0;
        decimal diffSGST = 0;
        decimal diffCSGST = 0;
        decimal diffVal = 0;
        decimal diffTaxVal = 0;
        // The heading row wraps text and is boxed with borders across all 43 columns. The panes
        // are then frozen at row 4, so the title and heading rows stay in view while scrolling.
        book.Worksheets[sheetno].Range[rw, 1, rw, max_col].WrapText = true;
        book.Worksheets[sheetno].Cells[rw, 1, rw, max_col].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rw, 1, rw, max_col].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rw, 1, rw, max_col].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rw, 1, rw, max_col].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].SplitRow = (rw);
        book.Worksheets[sheetno].FreezePanes = true;
        // Invoice data starts on row 5. rw always points at the next row to write.
        rw++;
        int j = 0;
        DataRow[] rssoft = null;
        int k1 = 0;
        string sSQlDes = "";
        sSQlDes = "";
        rssoft = null;
        // ToTable(true, "invid", "period") keeps one row per distinct pair. Each pair becomes one
        // numbered group, listed in the order of the table's default view.
        DataView dv = ds.Tables[0].DefaultView;
        DataTable dts = dv.ToTable(true, "invid", "period");
        string inid1 = "";
        string period1 = "";
        // gi is set to 1 when the group has a GSTR-2B row, and gg is set to 1 when it has a
        // records row. Together they drive GetStatusF and gate the field-by-field mismatch checks.
        int gi=0;
        int gg = 0;

        // Period, invoice number, POS and formatted date are kept for each side, so the two sides
        // can be compared as plain strings after both are written.
        string spSWPeriod = "";
        string spSourcePeriod = "";
        string spSwinum = "";
        string sinum = "";
        string spSWPOS = "";
        string sPos = "";
        string spSwIDT = "";
        string sIDT = "";
        string Smatch0 = "";


        for (int i1=0; i1 < dts.Rows.Count; i1++)
        {
            inid1 = dts.Rows[i1]["invid"].ToString();
            period1 = dts.Rows[i1]["period"].ToString();
            // The filter is built by string concatenation, so invid and period must be numeric. An
            // empty period drops the period term, as the GSTN lookup below
            // also does when it is empty.
            if (period1.Trim() == "") sSQlDes = "invid = " + inid1 + " and source = 'soft'"; else sSQlDes = "invid = " + inid1 + " and period = " + period1 + " and source = 'soft'";
            // Select returns every matching records row, but only the first (j = 0) is printed and
            // compared.
            rssoft = ds.Tables[0].Select(sSQlDes, "");
            // The serial number k1 counts invoice groups, not rows. It is written in A even for
            // filter 4, where that is the only visible records column.
            k1++;
            cellname = "A" + (rw).ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = k1.ToString();
            // All accumulators are reset per group, so a side that is missing counts as zero in
            // the differences. For example, an invoice found only in GSTR-2B with val 1000 gives
            // diffVal = 1000 - 0 = 1000.
            sum_val = 0;
            sum_txval = 0;
            sum_iamt = 0;
            sum_camt = 0;
            sum_samt = 0;
            sum_csamt = 0;
            sumTot_val = 0;
            sumTot_txval = 0;
            sumTot_iamt = 0;
            sumTot_camt = 0;
            sumTot_samt = 0;
            sumTot_csamt = 0;
            diffVal = 0;
            diffTaxVal = 0;
            diffIgst = 0;
            diffCGST = 0;
            diffSGST = 0;
            diffCSGST = 0;

            j = 0;
            gi = 0;
            gg = 0;

            s = "";
            Smatch0 = "";

            spSWPeriod = "";
            spSourcePeriod = "";
            spSwinum = "";
            sinum = "";
            spSWPOS = "";
            sPos = "";
            spSwIDT = "";
            sIDT = "";
            gTotTax = 0;
            sTotTax = 0;
            // The records side is skipped entirely for filter 4.
            if (int.Parse(QueryParams["filter"]) != 4)
            {
                if (rssoft.Length > 0)
                {
                    gg = 1;
                    j = 0;
                    spSourcePeriod = rssoft[j]["swperiod"].ToString();

                    cellname = "C" + (rw).ToString();

                    // The period is shown as the result of getMonthshortFirstThree on swperiod,
                    // then a comma, then source_year. The raw swperiod is kept in spSourcePeriod
                    // for comparison.
                    value = (getMonthshortFirstThree(spSourcePeriod) + "," + rssoft[j]["source_year"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);

                    cellname = "D" + (rw).ToString();
                    value = rssoft[j]["inum"].ToString();
                    sinum = value;
                    print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);

                    cellname = "E" + (rw).ToString();
                    // The POS cell shows the state name from gststatenamebygstcode, but sPos keeps
                    // the raw code. The comparison is therefore made on codes, not names.
                    value = (gststatenamebygstcode(rssoft[j]["pos"].ToString()));
                    sPos = rssoft[j]["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);

                    cellname = "F" + (rw).ToString();
                    value = rssoft[j]["idt"].ToString();
                    // A non-empty date is reformatted to dd-MMM-yy before it is stored in sIDT,
                    // and the GSTR-2B side uses the same format, so the date check compares like
                    // with like. Convert.ToDateTime throws on text it cannot parse.
                    if (value.Trim() != "")
                        value = Convert.ToDateTime(value).ToString("dd-MMM-yy");
                    
                    sIDT = value;
                    print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);
                    cellname = "G" + (rw).ToString();
                    value = rssoft[j]["val"].ToString();
                    // Each amount is printed with flag 1 while text cells use 0. The same amount
                    // is also converted with CDec into the per-side variable used for the
                    // differences.
                    sum_val = CDec(rssoft[j]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);
                    cellname = "H" + (rw).ToString();
                    value = rssoft[j]["txval"].ToString();
                    sum_txval = CDec(rssoft[j]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);
                    cellname = "J" + (rw).ToString();
                    value = rssoft[j]["iamt"].ToString();
                    sum_iamt = CDec(rssoft[j]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);
                    cellname = "K" + (rw).ToString();
                    value = rssoft[j]["camt"].ToString();
                    sum_camt = CDec(rssoft[j]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);
                    cellname = "L" + (rw).ToString();
                    value = rssoft[j]["samt"].ToString();
                    sum_samt = CDec(rssoft[j]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);
                    cellname = "M" + (rw).ToString();
                    value = rssoft[j]["csamt"].ToString();
                    sum_csamt = CDec(rssoft[j]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                    // The total tax is the sum of the four heads. For example, camt 90 and samt 90
                    // with no IGST or CESS give 180, which is printed in I.
                    sTotTax = sum_iamt + sum_camt + sum_samt + sum_csamt;

                    cellname = "I" + (rw).ToString();
                    value = (sTotTax).ToString();
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);
                    
                    // CFS and reverse charge flags go through getYesNo before printing. The remark
                    // is copied as stored.
                    cellname = "N" + (rw).ToString();
                    value = (getYesNo(rssoft[j]["cfs"].ToString()));
                    print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);
                    cellname = "o" + (rw).ToString();
                    value = (getYesNo(rssoft[j]["rchrg"].ToString()));
                    print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);
                    cellname = "p" + (rw).ToString();
                    value = (rssoft[j]["remark"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);

                    Smatch0 = rssoft[j]["matchlevel_desc"].ToString();
                }
                // Records data cells A–P are shaded light grey, except for filter 3.
                if (int.Parse(QueryParams["filter"]) != 3)
                    book.Worksheets[sheetno].Range[rw, 1, rw, 16].Interior.Color = bkHlfHeadingColor;
            }

            // The same pair filter is used again, this time for the 'gstn' source rows.
            if (period1.Trim() == "") sSQlDes = "invid = " + inid1 + " and source = 'gstn'"; else sSQlDes = "invid = " + inid1 + " and period = " + period1 + " and source = 'gstn'";
            rssoft = ds.Tables[0].Select(sSQlDes, "");
            s = "";
            Smatch0 = "";
            // The group's first row is captured before the GSTR-2B loop can advance rw.
            i = rw;
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                // Every matching GSTR-2B row is printed, and each one after the first moves to a
                // new row. The records side stays on the group's first row only.
                if (rssoft.Length > 0)
                {
                    for (j = 0; j < rssoft.Length; j++)
                    {
                        if (j > 0)
                            rw++;
                        gi = 1;
                        // Each GSTR-2B row overwrites s, the comparison strings and the sumTot_
                        // amounts. After the loop, the difference block works from the last
                        // GSTR-2B row of the group.
                        s = rssoft[j]["matchlevel"].ToString();

                        spSWPeriod = rssoft[j]["swperiod"].ToString();

                        cellname = "Q" + (rw).ToString();

                        value = (getMonthshortFirstThree(spSWPeriod) + "," + rssoft[j]["source_year"].ToString());
                        print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);

                        cellname = "R" + (rw).ToString();
                        value = rssoft[j]["inum"].ToString();
                        spSwinum = value;
                        print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);

                        cellname = "S" + (rw).ToString();
                        // As on the records side, the state name is printed but the raw POS code
                        // is kept in spSWPOS for comparison.
                        value = (gststatenamebygstcode(rssoft[j]["pos"].ToString()));
                        spSWPOS = rssoft[j]["pos"].ToString();
                        print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);

                        cellname = "T" + (rw).ToString();
                        value = rssoft[j]["idt"].ToString();

                        if (value.Trim() != "")
                            value = Convert.ToDateTime(value).ToString("dd-MMM-yy");

                        spSwIDT = value;
                        print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);
                        cellname = "U" + (rw).ToString();
                        value = rssoft[j]["val"].ToString();
                        sumTot_val = CDec(rssoft[j]["val"].ToString());
                        print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);
                        cellname = "V" + (rw).ToString();
                        value = rssoft[j]["txval"].ToString();
                        sumTot_txval = CDec(rssoft[j]["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                        cellname = "X" + (rw).ToString();
                        value = rssoft[j]["iamt"].ToString();
                        sumTot_iamt = CDec(rssoft[j]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);
                        cellname = "Y" + (rw).ToString();
                        value = rssoft[j]["camt"].ToString();
                        sumTot_camt = CDec(rssoft[j]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);
                        cellname = "Z" + (rw).ToString();
                        value = rssoft[j]["samt"].ToString();
                        sumTot_samt = CDec(rssoft[j]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);
                        cellname = "AA" + (rw).ToString();
                        value = rssoft[j]["csamt"].ToString();
                        sumTot_csamt = CDec(rssoft[j]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                        // The GSTR-2B tax total is built the same way as sTotTax and printed in W.
                        gTotTax = sumTot_iamt + sumTot_camt + sumTot_samt + sumTot_csamt;

                        cellname = "W" + (rw).ToString();
                        value = (gTotTax).ToString();
                        print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                        // AB shows the 3B status derived from cfs3B through get3BSTATUS. AC shows
                        // fldtr1 exactly as stored.
                        cellname = "Ab" + (rw).ToString();
                        value = get3BSTATUS(rssoft[j]["cfs3B"].ToString());

                        print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);

                        cellname = "AC" + (rw).ToString();
                        value = rssoft[j]["fldtr1"].ToString();

                        print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);

                        cellname = "AD" + (rw).ToString();
                        value = (getYesNo(rssoft[j]["rchrg"].ToString()));
                        print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);
                        cellname = "AE" + (rw).ToString();
                        value = (rssoft[j]["remark"].ToString());
                        print_excelValueMultiplesheet(ref book, cellname, value, 0, false, sheetno);
                        Smatch0 = rssoft[j]["matchlevel_desc"].ToString();
                        // Each printed GSTR-2B row gets the light blue fill on Q–AE.
                        if (int.Parse(QueryParams["filter"]) != 4)  book.Worksheets[sheetno].Range[rw, 17, rw, 31].Interior.Color = bk2HeadingColor;
                    }
                }
                // The fill is applied to the current row even when no GSTR-2B row was found, so an
                // empty GSTR-2B block is still shaded.
                if (int.Parse(QueryParams["filter"]) != 4) book.Worksheets[sheetno].Range[rw, 17, rw, 31].Interior.Color = bk2HeadingColor;
            }
            // Every difference is GSTR-2B minus records. For example, a records tax of 180 and a
            // GSTR-2B tax of 162 give -18.
            difference = gTotTax - sTotTax;

            diffVal = sumTot_val - sum_val;
            diffTaxVal = sumTot_txval - sum_txval;
            diffIgst = sumTot_iamt - sum_iamt;
            diffCGST = sumTot_camt - sum_camt;
            diffSGST = sumTot_samt - sum_samt;
            diffCSGST = sumTot_csamt - sum_csamt;
            // The difference block is filled only when both sides are on the sheet.
            if (int.Parse(QueryParams["filter"]) != 3 && int.Parse(QueryParams["filter"]) != 4)
            {
                
                // Field checks run only when both sides exist and matchlevel_desc, trimmed and
                // lower-cased, is not "ok". Each pair of strings prints blank when equal and
                // "Mismatch" otherwise; POS codes "27" and "29", for example, give "Mismatch".
                if (gi > 0 && gg > 0 && Smatch0.Trim().Trim().ToLower() != "ok")
                {
                    value = (spSWPeriod == spSourcePeriod ? "" : "Mismatch");
                    cellname = "Af" + (i).ToString();
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                    value = (spSwinum == sinum ? "" : "Mismatch");
                    cellname = "AG" + i.ToString();
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                    value = (spSWPOS == sPos ? "" : "Mismatch");
                    cellname = "AH" + (i).ToString();
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                    value = (spSwIDT == sIDT ? "" : "Mismatch");
                    cellname = "AI" + (i).ToString();
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);
                }
                else
                {
                    value = "";

                    cellname = "AF" + (rw).ToString();
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                    cellname = "AG" + (rw).ToString();
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                    cellname = "AH" + (rw).ToString();
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                    cellname = "AI" + (rw).ToString();
                    print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);
                }

                cellname = "AJ" + (i).ToString();
                // Each amount difference is printed only when the match is not "ok" and the value
                // is non-zero. A zero difference, or an "ok" match, leaves the cell blank.
                if (Smatch0.Trim().Trim().ToLower() != "ok" && diffVal != 0) value = diffVal.ToString(); else value = "";
                print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                cellname = "AK" + (i).ToString();
                if (Smatch0.Trim().Trim().ToLower() != "ok" && diffTaxVal != 0) value = diffTaxVal.ToString(); else value = "";
                print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                cellname = "AL" + (i).ToString();
                if (Smatch0.Trim().Trim().ToLower() != "ok" && difference != 0) value = difference.ToString(); else value = "";
                print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                cellname = "AM" + (i).ToString();
                if (Smatch0.Trim().Trim().ToLower() != "ok" && diffIgst != 0) value = diffIgst.ToString(); else value = "";
                print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                cellname = "AN" + (i).ToString();
                if (Smatch0.Trim().Trim().ToLower() != "ok" && diffCGST != 0) value = diffCGST.ToString(); else value = "";
                print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                cellname = "AO" + (i).ToString();
                if (Smatch0.Trim().Trim().ToLower() != "ok" && diffSGST != 0) value = diffSGST.ToString(); else value = "";
                print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                cellname = "AP" + (i).ToString();
                if (Smatch0.Trim().Trim().ToLower() != "ok" && diffCSGST != 0) value = diffCSGST.ToString(); else value = "";
                print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                cellname = "AQ" + (i).ToString();

                value = "";
                // The matching-criteria text is filled only when both sides exist, the match is
                // not "ok" and the GSTR-2B matchlevel is not blank.
                if (gi > 0 && gg > 0 && Smatch0.Trim().Trim().ToLower() != "ok" && s.Trim() != "")
                    value = (fnMatchLevelText(s));
                print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);
                cellname = "B" + (i).ToString();
                // GetStatusF computes the status from the last match description and the two
                // presence flags, and it is written in B on the group's first row.
                value = GetStatusF(Smatch0, gi, gg);
                print_excelValueMultiplesheet(ref book, cellname, value, 1, false, sheetno);

                // The difference cells on the group's first row get red text on a light yellow
                // fill.
                book.Worksheets[sheetno].Range[i, 32, i, 43].Font.Color = Color.Red;
                book.Worksheets[sheetno].Range[i, 32, i, 43].Interior.Color = otherColor;
            }

            // rw moves past the last row used by this group, so the next invoice starts on a fresh
            // row.
            rw++;

        }
    }
}
