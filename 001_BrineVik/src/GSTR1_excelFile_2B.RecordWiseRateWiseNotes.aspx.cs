/*
 * Builds one worksheet of a GSTR-2B reconciliation report for notes, placing each note as held in
 * the records beside the same note as reported in GSTR-2B, followed by a block of differences. The
 * filter, year, period and party come from QueryParams. The rows come from the DataSet returned by
 * Reconciliation_SummaryRecordWiseNew: its first table gives the distinct supplier GSTINs, and its
 * second table gives the note rows for each supplier. Rows 1 to 4 hold titles, section bands and
 * column captions, and each note row then fills one sheet row from row 5 down. The filter code
 * decides which of the three column blocks are captioned, sized, filled and compared.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvraNia;
using NativeExcel;
using System.Drawing;
using GstReporting;
using GstHandler;
using System.Drawing.Imaging;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page
{
    /// <summary>
    /// Adds a sheet to book and names it stype, then fills it from the rows that the reconciliation
    /// query returns for stype and nature. Every cell is written through Worksheets[sheetno], so
    /// the caller must pass the index of the sheet meant to hold this report. Each QueryParams
    /// value read with int.Parse must be present and numeric, or an exception stops the export
    /// before the sheet is added.
    /// </summary>
    private void print_GSTR_2B_Recon_recordwise_Format2DetailNoteRatewise(ref IWorkbook book, string stype, int sheetno, string nature)
    {
        // The row that receives the difference block, status and criteria of the current note. In
        // this method it is always set to the current row pr.
        int l2 = 0;
        // Receives the raw match-level code only when the row has a GSTR-2B side. Otherwise it
        // stays empty, which keeps the criteria column AU blank.
        string gets = "";
        // year is the first year of the financial year shown in row 1. period is a month number,
        // and 0 stands for all months.
        int year = int.Parse(QueryParams["year"]);
        int month = int.Parse(QueryParams["period"]);
        string gstin = QueryParams["ctin"].ToString();
        string client = QueryParams["cname"].ToString();
        string heading = "GSTR-2B Reconciliation Summary";
        string filter_desc = "";
        // Filter codes map to heading suffixes: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in
        // GSTR-2B, 4 Not in Records. Any other value leaves the heading with no suffix. The same
        // codes later shape the layout: 3 leaves out the GSTR-2B and difference blocks, and 4
        // hides the record block and leaves out the difference block.
        if (int.Parse(QueryParams["filter"]) == 1) filter_desc = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) filter_desc = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) filter_desc = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) filter_desc = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) filter_desc = "Not in Records";
        if (filter_desc.Trim() != "") heading += " (" + filter_desc + ")";

        // The month name comes from clspcommon.Return_MonName. A period of 0 skips that lookup and
        // prints All.
        if (month != 0)
        {
            clspcommon com = new clspcommon();
            heading += "  Month : " + com.Return_MonName(month);
        }
        else heading += "  Month : All";
        // The 47 columns run from A to AU: records in A–R (1–18), GSTR-2B in S–AI (19–35), and
        // differences in AJ–AU (36–47). Row 1 is merged across all of them, and the row-4 wrap and
        // borders use the same span.
        int colcount = 47;

        // Sum of the four tax heads on the record side, on the GSTR-2B side, and GSTR-2B minus
        // records. All three are reset for every note row so one note's totals never reach the
        // next.
        decimal rt_camt = 0;
        decimal rt_camt2 = 0;
        decimal rt_diff = 0;
        // Table 0 is used only for its distinct ctin values. Table 1 supplies every printed row,
        // including the paired GSTR-2B fields whose column names end in GSTN.
        DataSet ds = Reconciliation_SummaryRecordWiseNew(stype, nature);

        string cellId;
        string value;

        book.Worksheets.Add();

        cellId = "A1";
        string land = "";
        EvraNia.Coffice com1 = new EvraNia.Coffice();
        DataRow dr1 = com1.GetClientDetailDro("Name", sCodeNo, 0);
        string client1 = dr1["Name"].ToString();
        // The label is built from year and year + 1, so year 2023 gives F.Y.:2023-2024, which is
        // appended in brackets to the name returned for sCodeNo.
        string fy = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

        client1 = client1 + " (" + fy + ")";

        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellId].Value = client1;
        book.Worksheets[sheetno].Cells[cellId].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, colcount].Merge();


        // Row 2 carries the report heading in A2:E2, merged, next to the query-string party in
        // F2:M2.
        cellId = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellId].Value = heading;
        book.Worksheets[sheetno].Cells[cellId].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 1, 2, 5].Merge();

        // client and gstin here still hold the query-string values. The loop below reuses both
        // variables for each supplier, but it never writes them back into this cell.
        cellId = "F2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellId].Value = client + " ( " + gstin + " )";
        book.Worksheets[sheetno].Cells[cellId].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 6, 2, 13].Merge();


        // gstr1Cols (ColHeadingGrid) marks record captions and commongstr1 (light grey) marks
        // record data cells. gst2bcol (blue, with white text) marks GSTR-2B captions and records
        // (light blue) marks GSTR-2B data cells. diff marks the difference captions, and
        // mismatchcol (light yellow) sits behind every difference row.
        System.Drawing.Color gstr1Cols = ColHeadingGrid;
        System.Drawing.Color commongstr1 = System.Drawing.Color.FromArgb(242, 242, 242);
        System.Drawing.Color recColor = System.Drawing.ColorTranslator.FromHtml("#fce4d6");
        System.Drawing.Color gst2bcol = System.Drawing.Color.FromArgb(47, 117, 181);
        System.Drawing.Color records = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
        System.Drawing.Color diff = System.Drawing.Color.FromArgb(248, 203, 173);
        System.Drawing.Color mismatchcol = System.Drawing.Color.LightYellow;

        // The row-3 band over A–R names the record block. It is skipped for filter 4, where those
        // columns are hidden.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            cellId = "A3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellId].Value = "As per Records";
            book.Worksheets[sheetno].Cells[cellId].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 1, 3, 18].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 1, 3, 18].Merge();
            book.Worksheets[sheetno].Range[3, 1, 3, 18].Interior.Color = gstr1Cols;
        }

        // The row-3 band over S–AI names the GSTR-2B block. It is skipped for filter 3, where that
        // block holds no data.
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            cellId = "S3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellId].Value = "As per GSTR-2B";
            book.Worksheets[sheetno].Cells[cellId].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 19, 3, 35].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 19, 3, 35].Merge();
            book.Worksheets[sheetno].Range[3, 19, 3, 35].Interior.Color = gst2bcol;
            book.Worksheets[sheetno].Range[3, 19, 3, 35].Font.Color = System.Drawing.Color.White;
        }

        // The difference band is drawn only when both sides can be present, so neither one-sided
        // filter (3 or 4) gets it.
        if (int.Parse(QueryParams["filter"]) != 3 && int.Parse(QueryParams["filter"]) != 4)
        {
            cellId = "AJ3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellId].Value = "Difference";
            book.Worksheets[sheetno].Range[3, 36, 3, 47].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[cellId].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 36, 3, 47].Merge();
            book.Worksheets[sheetno].Range[3, 36, 3, 47].Interior.Color = diff;
        }

        // pr is the current sheet row. It starts on the caption row 4 and advances one row per
        // printed note.
        int pr = 4;

        // A width of 0 hides a column. L–O (the separate IGST, CGST, SGST and CESS) are always
        // hidden, so only the combined TAX in K shows. Filter 3 widens the note number, POS and
        // amount columns because the GSTR-2B block beside them stays empty. Filter 4 hides every
        // record column except the serial number in A.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);
            if (int.Parse(QueryParams["filter"]) == 3)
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
            if (int.Parse(QueryParams["filter"]) == 3)
            {
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
            }
            else
            {
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["k1"].ColumnWidth = Convert.ToDouble(10);
            }

            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(5);
            if (int.Parse(QueryParams["filter"]) == 3) book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(15);
            else book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(7);
        }
        else
        {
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
            book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(0);
        }

        // With filter 3 the S–AI widths are not set here and keep the sheet default. Both other
        // branches hide AB–AE, the separate tax heads, so only the total TAX in AA shows. Filter 4
        // widens the note number, POS and value columns.
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(8);


            if (int.Parse(QueryParams["filter"]) == 4)
            {
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(19);
                book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(15);
            }
            else
            {
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["z1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(15);
            }
        }

        // In the difference block AQ–AT (the per-head differences) are hidden, and AU is made wide
        // for the matching-criteria text.
        if (int.Parse(QueryParams["filter"]) != 3 && int.Parse(QueryParams["filter"]) != 4)
        {
            book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AU1"].ColumnWidth = Convert.ToDouble(30);
        }


        // Record-side captions on row 4. K is the sum of L–O, which stay hidden.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            cellId = "A" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Sr";
            cellId = "B" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Status";
            cellId = "C" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Period";
            cellId = "D" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Note No";
            cellId = "E" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "POS";
            cellId = "F" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Note Date";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "G" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Note Type";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "H" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Note Value ";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "I" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "J" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Rate ";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "K" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "TAX";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "L" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "IGST";
            cellId = "M" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "CGST";
            cellId = "N" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "SGST";
            cellId = "O" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "CESS";
            cellId = "P" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "CFS";
            cellId = "Q" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "RC";
            cellId = "R" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Remark";
            book.Worksheets[sheetno].Range[4, 1, 4, 18].Interior.Color = gstr1Cols;
        }

        // GSTR-2B captions. AF (3B Status) and AG (R1 Date) are captioned, but this method writes
        // no data into them.
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            cellId = "S" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Period";
            cellId = "T" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Note No";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "U" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "POS";
            cellId = "V" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Note Date";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "W" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Note Type";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "X" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Note Value ";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "Y" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "Z" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Rate ";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "AA" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "TAX";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "AB" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "IGST";
            cellId = "AC" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "CGST";
            cellId = "AD" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "SGST";
            cellId = "AE" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "CESS";
            cellId = "AF" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "3B Status";
            cellId = "AG" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "R1 Date";
            cellId = "AH" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "RC";
            cellId = "AI" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Remark";
            book.Worksheets[sheetno].Range[4, 19, 4, 35].Interior.Color = gst2bcol;
            book.Worksheets[sheetno].Range[4, 19, 4, 35].Font.Color = System.Drawing.Color.White;
        }

        // Unlike the two data blocks, the difference block has no note-type, rate, CFS or RC
        // column. AJ–AM hold mismatch flags, AN–AT hold amount differences and AU holds the
        // criteria text.
        if (int.Parse(QueryParams["filter"]) != 3 && int.Parse(QueryParams["filter"]) != 4)
        {
            cellId = "Aj" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Period";
            cellId = "Ak" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Note No";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "Al" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "POS";
            cellId = "Am" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Note Date";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            cellId = "AN" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Note Value ";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "AO" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            cellId = "AP" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "TAX";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "AQ" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "IGST";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "AR" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "CGST";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "AS" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "SGST";
            book.Worksheets[sheetno].Cells[cellId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellId = "AT" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "CESS";
            cellId = "AU" + pr.ToString();
            book.Worksheets[sheetno].Cells[cellId].Value = "Remark/Matching Criteria";
            book.Worksheets[sheetno].Range[4, 36, 4, 47].Interior.Color = diff;
        }

        // Amounts for the two sides of one note. A side that is absent keeps its zeros, so every
        // difference for that row equals the other side's amount, negated when only the record
        // side exists.
        decimal val1 = 0;
        decimal txval1 = 0;
        decimal iamt = 0;
        decimal camt1 = 0;
        decimal samt1 = 0;
        decimal csamt = 0;
        decimal val2 = 0;
        decimal txval2 = 0;
        decimal iamt2 = 0;
        decimal camt2 = 0;
        decimal samt2 = 0;
        decimal csamt2 = 0;
        decimal vdiff = 0;
        decimal txdiff = 0;
        decimal idiff = 0;
        decimal cdiff = 0;
        decimal sdiff = 0;
        decimal cesdiff = 0;

        // Only row 4 gets wrapping and edge borders. SplitRow at pr with FreezePanes keeps rows
        // 1–4 in view while the data scrolls.
        book.Worksheets[sheetno].Range[pr, 1, pr, colcount].WrapText = true;
        book.Worksheets[sheetno].Cells[pr, 1, pr, colcount].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[pr, 1, pr, colcount].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[pr, 1, pr, colcount].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[pr, 1, pr, colcount].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].SplitRow = pr;
        book.Worksheets[sheetno].FreezePanes = true;
        // Data rows begin at row 5.
        pr++;
        // l is the serial number in column A. It keeps counting across all suppliers without
        // restarting, while j indexes rows within one supplier.
        int j = 0;
        int l = 0;
        int outer;
        // inner is 1 when the row has a record side and outer is 1 when it has a GSTR-2B side.
        // Both must be 1 before mismatch flags or criteria text are written.
        int inner = outer = 0;
        // The GSTR-2B side is kept in note_p, note_inum2, note_pos2 and note_date2, and the record
        // side in note_p2, inum2, pos2 and date2. Pairs of them are compared as strings for the
        // AJ–AM flags.
        string note_p = "";
        string note_p2 = note_p;
        string note_inum2 = note_p;
        string note_pos2 = note_p;
        string note_date2 = note_p;
        string date2 = note_p;
        string pos2 = note_p;
        string inum2 = note_p;

        // ToTable(true, ...) keeps one row per distinct ctin, which sets the order in which
        // supplier groups appear on the sheet.
        DataView matchgstr1 = ds.Tables[0].DefaultView;
        DataTable tw = matchgstr1.ToTable(true, new string[] { "ctin" });

        // One view over table 1 is reused for every supplier by resetting its RowFilter.
        DataView tw2 = ds.Tables[1].DefaultView;

        int k = 0;
        for (k = 0; k < tw.Rows.Count; k++)
        {
            gstin = tw.Rows[k]["ctin"].ToString();

            // Doubling single quotes keeps a GSTIN containing an apostrophe from ending the filter
            // literal. For example, O'X becomes 'O''X'.
            tw2.RowFilter = "ctin='" + gstin.Replace("'", "''") + "'";
            // The supplier name is taken from the first matching row and falls back to an empty
            // string when the filter matches nothing.
            if (tw2.Count > 0) client = tw2[0]["cname"].ToString();
            else client = String.Empty;

            // ToTable copies the filtered rows, and a second ToTable copies them again.
            // filterNotGstr3 therefore no longer depends on tw2 or on the next supplier's
            // RowFilter.
            DataTable filterNotGstr1 = tw2.ToTable();

            DataView filterNotGstr2 = filterNotGstr1.DefaultView;
            DataView filterNotGstr3 = filterNotGstr2.ToTable().DefaultView;

            // The comparison strings are cleared for each supplier so the previous supplier's last
            // note cannot be compared with this one.
            inner = outer = 0;
            note_p = "";
            note_p2 = note_p;
            note_inum2 = note_p;
            note_pos2 = note_p;
            note_date2 = note_p;
            date2 = note_p;
            pos2 = note_p;
            inum2 = note_p;

            // Each row of the supplier's group becomes one sheet row, even when only one side of
            // the note is present.
            for (j = 0; j < filterNotGstr3.Count; j++)
            {
                // l counts every printed note, so the serial number in A goes up by one for each
                // row whether or not the record side is printed.
                l++;
                cellId = "A" + pr.ToString();
                book.Worksheets[sheetno].Cells[cellId].Value = l.ToString();

                // All amounts and differences return to zero each row, so a side missing on this
                // row contributes zero instead of the previous row's values.
                val1 = 0;
                txval1 = 0;
                iamt = 0;
                camt1 = 0;
                samt1 = 0;
                csamt = 0;

                val2 = 0;
                txval2 = 0;
                iamt2 = 0;
                camt2 = 0;
                samt2 = 0;
                csamt2 = 0;

                vdiff = 0;
                txdiff = 0;
                idiff = 0;
                cdiff = 0;
                sdiff = 0;
                cesdiff = 0;

                rt_camt = 0;
                rt_camt2 = 0;
                rt_diff = 0;

                inner = outer = 0;

                gets = "";
                land = "";

                DataRow thisRow = filterNotGstr3[j].Row;

                inner = 1;
                // An empty swperiod means the row has no record side. inner then stays 0 and
                // suppresses the mismatch flags and criteria text.
                if (thisRow["swperiod"].ToString().Trim() == "") inner = 0;
                thisRow["period"].ToString();


                // The record side is written only when filter is not 4. Its period, note number,
                // POS and formatted date are also stored for the later string comparison with the
                // GSTR-2B side.
                if (int.Parse(QueryParams["filter"]) != 4)
                {
                    // common for all

                    note_p2 = thisRow["swperiod"].ToString();
                    cellId = "C" + pr.ToString();
                    // Period prints as the short month name from getMonthshortFirstThree, then a
                    // comma and source_year.
                    value = getMonthshortFirstThree(note_p2) + "," + thisRow["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);

                    cellId = "D" + pr.ToString();
                    value = thisRow["inum"].ToString();
                    inum2 = value;
                    print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);

                    cellId = "E" + pr.ToString();
                    value = gststatenamebygstcode(thisRow["pos"].ToString());
                    pos2 = thisRow["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);


                    cellId = "F" + pr.ToString();
                    value = thisRow["idt"].ToString();
                    // A non-empty date is reformatted as dd-MMM-yy, so 5 March 2024 prints as
                    // 05-Mar-24. Text that Convert.ToDateTime cannot parse throws and stops the
                    // export.
                    if (value.Trim() != "") value = Convert.ToDateTime(value).ToString("dd-MMM-yy");
                    // The stored value is the formatted text, so the later date comparison sees
                    // only day, month and two-digit year, and any time part is ignored.
                    date2 = value;
                    print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);

                    cellId = "G" + pr.ToString();
                    value = GetDebitCredit(thisRow["ntty"].ToString());
                    print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);

                    cellId = "H" + pr.ToString();
                    value = thisRow["val"].ToString();
                    // The cell receives the column's text as it stands, and CDec gives the decimal
                    // used for the differences.
                    val1 = CDec(thisRow["val"].ToString());
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    cellId = "I" + pr.ToString();
                    value = thisRow["txval"].ToString();
                    txval1 = CDec(thisRow["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    cellId = "J" + pr.ToString();
                    value = thisRow["rate"].ToString();
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    cellId = "L" + pr.ToString();
                    value = thisRow["iamt"].ToString();
                    iamt = CDec(thisRow["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    cellId = "M" + pr.ToString();
                    value = thisRow["camt"].ToString();
                    camt1 = CDec(thisRow["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    cellId = "N" + pr.ToString();
                    value = thisRow["samt"].ToString();
                    samt1 = CDec(thisRow["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    cellId = "O" + pr.ToString();
                    value = thisRow["csamt"].ToString();
                    csamt = CDec(thisRow["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    // K is the total of the four heads. For example, IGST 0, CGST 90, SGST 90 and
                    // CESS 0 give 180.
                    rt_camt = iamt + camt1 + samt1 + csamt;

                    cellId = "K" + pr.ToString();
                    value = rt_camt.ToString();
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);


                    // P (CFS) and Q (reverse charge) are turned into the text returned by
                    // getYesNo.
                    cellId = "P" + pr.ToString();
                    value = getYesNo(thisRow["cfs"].ToString());
                    print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);

                    cellId = "Q" + pr.ToString();
                    value = getYesNo(thisRow["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);

                    cellId = "R" + pr.ToString();
                    value = thisRow["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);

                    land = thisRow["matchlevel_desc"].ToString();


                    if (int.Parse(QueryParams["filter"]) != 3) book.Worksheets[sheetno].Range[pr, 1, pr, 18].Interior.Color = commongstr1;

                }

                // Light grey is put on A–R for every row, including filter 4, where those columns
                // are hidden.
                book.Worksheets[sheetno].Range[pr, 1, pr, 18].Interior.Color = commongstr1;


                // gets, land and outer are cleared here, so any matchlevel_desc read on the record
                // side is dropped. Only a row with a GSTR-2B side sets land again, so a one-sided
                // row reaches the difference logic with an empty land.
                gets = "";
                land = "";
                outer = 0;
                l2 = pr;


                // The GSTR-2B side is considered only when filter is not 3. A non-empty
                // swperiodGSTN marks the row as having that side.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    if (thisRow["swperiodGSTN"].ToString() != "")
                    {
                        // matchlevel is kept in gets so it can be turned into the
                        // matching-criteria text in column AU.
                        gets = thisRow["matchlevel"].ToString();
                        // outer = 1 records that a GSTR-2B side exists. Together with inner, it
                        // gates the mismatch flags and the criteria text.
                        outer = 1;
                        l2 = pr;

                        note_p = thisRow["swperiodGSTN"].ToString();
                        cellId = "S" + pr.ToString();
                        value = getMonthshortFirstThree(note_p) + "," + thisRow["source_yearGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);

                        cellId = "T" + pr.ToString();
                        value = thisRow["inumGSTN"].ToString();
                        note_inum2 = value;
                        print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);

                        cellId = "U" + pr.ToString();
                        value = gststatenamebygstcode(thisRow["posGSTN"].ToString());
                        note_pos2 = thisRow["posGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);

                        cellId = "V" + pr.ToString();
                        value = thisRow["idtGSTN"].ToString();
                        if (value.Trim() != "") value = Convert.ToDateTime(value).ToString("dd-MMM-yy");
                        note_date2 = value;
                        print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);

                        cellId = "W" + pr.ToString();
                        value = GetDebitCredit(thisRow["nttyGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);


                        cellId = "X" + pr.ToString();
                        value = thisRow["valGSTN"].ToString();
                        val2 = CDec(thisRow["valGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                        cellId = "Y" + pr.ToString();
                        value = thisRow["txvalGSTN"].ToString();
                        txval2 = CDec(thisRow["txvalGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                        cellId = "Z" + pr.ToString();
                        value = thisRow["rateGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                        cellId = "AB" + pr.ToString();
                        value = thisRow["iamtGSTN"].ToString();
                        iamt2 = CDec(thisRow["iamtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                        cellId = "AC" + pr.ToString();
                        value = thisRow["camtGSTN"].ToString();
                        camt2 = CDec(thisRow["camtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                        cellId = "AD" + pr.ToString();
                        value = thisRow["samtGSTN"].ToString();
                        samt2 = CDec(thisRow["samtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                        cellId = "AE" + pr.ToString();
                        value = thisRow["csamtGSTN"].ToString();
                        csamt2 = CDec(thisRow["csamtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                        // AA is the GSTR-2B total of the four heads, computed the same way as K on
                        // the record side.
                        rt_camt2 = iamt2 + camt2 + samt2 + csamt2;

                        cellId = "AA" + pr.ToString();
                        value = rt_camt2.ToString();
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                        // AH and AI are the last filled GSTR-2B cells. AF and AG are left empty.
                        cellId = "AH" + pr.ToString();
                        value = getYesNo(thisRow["rchrgGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);

                        cellId = "AI" + pr.ToString();
                        value = thisRow["remarkGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cellId, value, 0, false, sheetno);
                        // land takes the row's matchlevel_desc. The value ok (trimmed, any case)
                        // later blanks the difference amounts and the mismatch flags.
                        land = thisRow["matchlevel_desc"].ToString();

                        if (int.Parse(QueryParams["filter"]) != 4) book.Worksheets[sheetno].Range[pr, 19, pr, 35].Interior.Color = records;
                    }

                    // Light blue goes on S–AI for every row with filter other than 3 or 4, even
                    // when the row has no GSTR-2B data.
                    if (int.Parse(QueryParams["filter"]) != 4) book.Worksheets[sheetno].Range[pr, 19, pr, 35].Interior.Color = records;



                }
                // Every difference is GSTR-2B minus records. Taxable 10000 against 9500 gives 500.
                // A record-only row with taxable 9500 gives -9500.
                rt_diff = rt_camt2 - rt_camt;

                vdiff = val2 - val1;
                txdiff = txval2 - txval1;
                idiff = iamt2 - iamt;
                cdiff = camt2 - camt1;
                sdiff = samt2 - samt1;
                cesdiff = csamt2 - csamt;

                // The difference block is filled only for filters other than 3 and 4, matching the
                // columns that were captioned and sized.
                if (int.Parse(QueryParams["filter"]) != 3 && int.Parse(QueryParams["filter"]) != 4)
                {
                    // Field flags need both sides present and a match level other than ok.
                    // Otherwise AJ–AM are written blank.
                    if (outer > 0 && inner > 0 && land.Trim().Trim().ToLower() != "ok")
                    {
                        value = "";
                        // The comparisons are plain string tests on the raw period code, the note
                        // number (case and spacing count), the POS code and the formatted date.
                        // Any inequality writes Mismatch.
                        if (note_p2 != note_p) value = "Mismatch";
                        cellId = "AJ" + l2.ToString();
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                        value = "";
                        if (note_inum2 != inum2) value = "Mismatch";
                        cellId = "AK" + l2.ToString();
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                        value = "";
                        if (note_pos2 != pos2) value = "Mismatch";
                        cellId = "AL" + l2.ToString();
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                        value = "";
                        if (note_date2 != date2) value = "Mismatch";
                        cellId = "AM" + l2.ToString();
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    }
                    else
                    {

                        // Blank values are still written so that the difference row is formed the
                        // same way as a flagged one.
                        value = "";
                        cellId = "AJ" + pr.ToString();
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);
                        cellId = "AK" + pr.ToString();
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);
                        cellId = "AL" + pr.ToString();
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);
                        cellId = "AM" + pr.ToString();
                        print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);
                    }

                    // An amount difference is printed only when the match level is not ok and the
                    // difference is non-zero. A one-sided row therefore shows the other side's
                    // full amount.
                    cellId = "AN" + l2.ToString();
                    if (land.Trim().Trim().ToLower() != "ok" && vdiff != 0) value = vdiff.ToString();
                    else value = "";
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    cellId = "AO" + l2.ToString();
                    if (land.Trim().Trim().ToLower() != "ok" && txdiff != 0) value = txdiff.ToString();
                    else value = "";
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    cellId = "AP" + l2.ToString();
                    if (land.Trim().Trim().ToLower() != "ok" && rt_diff != 0) value = rt_diff.ToString();
                    else value = "";
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    cellId = "AQ" + l2.ToString();
                    if (land.Trim().Trim().ToLower() != "ok" && idiff != 0) value = idiff.ToString();
                    else value = "";
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    cellId = "AR" + l2.ToString();
                    if (land.Trim().Trim().ToLower() != "ok" && cdiff != 0) value = cdiff.ToString();
                    else value = "";
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    cellId = "AS" + l2.ToString();
                    if (land.Trim().Trim().ToLower() != "ok" && sdiff != 0) value = sdiff.ToString();
                    else value = "";
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    cellId = "AT" + l2.ToString();
                    if (land.Trim().Trim().ToLower() != "ok" && cesdiff != 0) value = cesdiff.ToString();
                    else value = "";
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    cellId = "AU" + l2.ToString();
                    value = "";
                    // The criteria text comes from fnMatchLevelText only when both sides exist,
                    // the level is not ok and a match-level code was read.
                    if (outer > 0 && inner > 0 && land.Trim().Trim().ToLower() != "ok" && gets.Trim() != "") value = fnMatchLevelText(gets);
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    cellId = "B" + l2.ToString();
                    // The status in B is chosen by GetStatusF from the match description and the
                    // two presence flags.
                    value = GetStatusF(land, outer, inner);
                    print_excelValueMultiplesheet(ref book, cellId, value, 1, false, sheetno);

                    // Red text on light yellow is applied to AJ–AU on every row of this block, not
                    // only to rows that hold a mismatch or a difference.
                    book.Worksheets[sheetno].Range[l2, 36, l2, 47].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Range[l2, 36, l2, 47].Interior.Color = mismatchcol;
                }

                // The sheet row advances once per note row, whichever sides were printed.
                pr++;

            }
        }
    }
}
