/*
 * Writes a GSTR-4A reconciliation report into a NativeExcel workbook. It builds a title block and
 * a three-part column header, then writes one row per reconciled invoice: book-record figures in
 * columns A–R, the GSTN-suffixed portal figures in S–AG, and portal-minus-record differences in
 * AH–AS. The query-string year, period and filter set the heading text and decide which column
 * groups are hidden by a zero width. Distinct party GSTINs come from the first DataSet table, and
 * each one filters the second table, whose rows become the printed lines. The current row, serial
 * number and sheet index carry across parties, and once the row passes 60000, addNewSheet22
 * continues the output on a new sheet.
 */
using System;



using System.Data;




using System.Web;

using System.Web.UI;

using System.Web.UI.WebControls;

using System.Net.Mail;

using System.Net.Mime;


using Excel;

using System.Web.Configuration;

using NativeExcel;

using System.Data.SqlClient;


using GstReporting;

using EvraNia;

using ICSharpCode.SharpZipLib;

using ICSharpCode.SharpZipLib.Zip;

using System.Drawing;

 

 

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page

{

 

 

    /// <summary>
    /// Fills the worksheet at index sheetno, named stype, and may advance sheetno through
    /// addNewSheet22 when a sheet overflows. Because sheetno is passed by ref, the caller sees the
    /// index of the last sheet written. ds must hold the party list in Tables[0] (column ctin) and
    /// the detail rows in Tables[1], which are filtered here by ctin. nature is only passed on to
    /// addNewSheet22. The method reads the page's queryParams and sCodeNo, so both must be
    /// populated before it runs.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format22Detailratewise(ref IWorkbook book, string stype, ref int sheetno,string nature,DataSet ds)

    {

        // Row limit per sheet. The overflow test is currow > maxrow and runs before each write, so
        // row 60000 is still written on the current sheet and row 60001 starts a new one.
        int maxrow = 60000;

        // Row that receives the difference, mismatch and status cells for the current line. It is
        // set to currow on every line, so the two always point at the same row.
        int testrow = 0;

        string cStatus = "";

        // int.Parse throws on a missing or non-numeric value, so year, period and filter must all
        // be present in the query parameters.
        int year = int.Parse(queryParams["year"]);

        int cperiod = int.Parse(queryParams["period"]);

        string ctin = "";

        string cname = "";

        string heading = "GSTR-4A Reconciliation Details";

        string head2 = "";

        // Filter codes: 1 partly matched, 2 matched, 5 unmatched, 3 not in GSTR-4A, 4 not in
        // records. Any other value leaves head2 empty, so the heading gets no suffix. Codes 3 and
        // 4 also change which columns are hidden below.
        if (int.Parse(queryParams["filter"]) == 1) head2 = "Partly Matched";

        if (int.Parse(queryParams["filter"]) == 2) head2 = "Matched";

        if (int.Parse(queryParams["filter"]) == 5) head2 = "UnMatched";

        if (int.Parse(queryParams["filter"]) == 3) head2 = "Not in GSTR-4A";

        if (int.Parse(queryParams["filter"]) == 4) head2 = "Not in Records";

        // The suffix is appended in parentheses, e.g. filter 2 gives "GSTR-4A Reconciliation
        // Details (Matched)".
        if (head2.Trim() != "") heading = heading + " (" + head2 + ")";

 

        // Column count used for the title merge and for the wrap and border range on the caption
        // row. The Difference group caption is merged out to column 45.
        int totalcol = 43;

        // A period of 0 means the whole year and appends "Month : All". Any other period appends
        // the month name returned by Return_MonName.
        if (cperiod != 0)

        {

            clspcommon commom = new clspcommon();

            heading = heading + "  Month : " + commom.Return_MonName(cperiod);

 

        }

        else

            heading = heading + "  Month : All";

 

        // Per-line tax totals (IGST + CGST + SGST + cess) for each side, plus their difference.
        // All three are reset at the start of every printed line.
        decimal TOTAL_transvalue = 0;

        decimal TOTAL_transvalue_gstn = 0;

        decimal DIFF_totaltax = 0;



        // A sheet is added before anything is written, and every later write addresses
        // Worksheets[sheetno], so the incoming sheetno must index the sheet this call is meant to
        // fill.
        book.Worksheets.Add();

 

        // Layout: row 1 holds the company title, row 2 the report heading, row 3 is left blank,
        // row 4 holds the group captions and row 5 the column captions. Data begins at row 6.
        int currow = 1;

 

        string cols = "";



        cols = "A" + currow.ToString();

 

        // The company name for the title comes from the client record for sCodeNo. The year is
        // shown as a financial-year span, e.g. year 2023 gives "F.Y.:2023-2024".
        EvraNia.Coffice coff1 = new Coffice();

         DataRow dr3 = coff1.GetClientDetailDro("Name", sCodeNo, 0);

         string compname1 = dr3["Name"].ToString();

         string period1 = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

         compname1 = compname1 + " (" + period1 + ")";



 

        // These font settings apply to every cell of the sheet. The later repeats only reapply the
        // same Arial 9.
        book.Worksheets[sheetno].Name = stype;

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";

        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cols].Value = compname1;

 

        book.Worksheets[sheetno].Cells[cols].Font.Bold = true;

        

        

        // Merges the title cell across the first 43 columns so it spans the report.
        book.Worksheets[sheetno].Range[1, 1, 1, totalcol].Merge();



 

        currow++;

        // Filter 4 later hides the record columns A–R. For that filter the heading therefore goes
        // to Q2 and is merged over columns 17–28, reaching the visible portal columns. Otherwise
        // it sits at A2, merged across columns 1–10.
        if (int.Parse(queryParams["filter"]) != 4)

        {

            cols = "A" + currow.ToString();

 

            book.Worksheets[sheetno].Cells.Font.Name = "Arial";

            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[cols].Value = heading;

            book.Worksheets[sheetno].Cells[cols].Font.Bold = true;

            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

        }

        else

        {

            cols = "Q" + currow.ToString();

 

            book.Worksheets[sheetno].Cells.Font.Name = "Arial";

            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[cols].Value = heading;

            book.Worksheets[sheetno].Cells[cols].Font.Bold = true;

            book.Worksheets[sheetno].Range[2, 17, 2, 28].Merge();

 

 

        }

 

        // Together with the increment further down, this leaves row 3 empty between the heading
        // and the group captions on row 4.
        currow++;

 

        // ColHeadingGrid1 takes the page-level ColHeadingGrid colour for record captions.
        // ColHeadingGridAlt2, a light grey, later fills the record-side data cells.
        Color ColHeadingGrid1 = ColHeadingGrid;



        Color ColHeadingGridAlt2 = System.Drawing.Color.FromArgb(242, 242, 242);

      

        

        currow++;

 

 

        // Each group caption is written into the first cell of its range before the range is
        // centred, merged and filled: records over columns 1–18 (A–R), portal over 19–33 (S–AG)
        // and difference over 34–45 (AH–AS).
        cols = "A" + currow.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";

        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cols].Value = "As per Records";

        book.Worksheets[sheetno].Cells[cols].Font.Bold = true;

        book.Worksheets[sheetno].Range[currow, 1, currow, 18].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        book.Worksheets[sheetno].Range[currow, 1, currow, 18].Merge();

        book.Worksheets[sheetno].Range[currow, 1, currow, 18].Interior.Color = ColHeadingGrid1;



 

        // Dark blue is used behind the white portal captions, and the light blue from the HTML
        // code fills the portal data cells of each line.
        Color ColHeadingGridAlt = System.Drawing.Color.FromArgb(47, 117, 181);

        Color ColHeadingGridAlt1 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");



        

        cols = "S" + currow.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";

        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cols].Value = "As per GSTR-2A";

        book.Worksheets[sheetno].Cells[cols].Font.Bold = true;

        book.Worksheets[sheetno].Range[currow, 19, currow, 33].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        book.Worksheets[sheetno].Range[currow, 19, currow, 33].Merge();

        book.Worksheets[sheetno].Range[currow, 19, currow, 33].Interior.Color = ColHeadingGridAlt;

        book.Worksheets[sheetno].Range[currow, 19, currow, 33].Font.Color =System.Drawing.Color.White;

 

        // Peach is used behind the difference captions, and LightYellow fills the difference data
        // cells of each line.
        Color ColHeadingGridAlt4 = System.Drawing.Color.FromArgb(248, 203, 173);



        Color ColGridAlt1 = System.Drawing.Color.LightYellow;

        

        cols = "Ah" + currow.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";

        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cols].Value = "Difference";

        book.Worksheets[sheetno].Range[currow, 34, currow, 45].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        book.Worksheets[sheetno].Cells[cols].Font.Bold = true;

        book.Worksheets[sheetno].Range[currow, 34, currow, 45].Merge();

        book.Worksheets[sheetno].Range[currow, 34, currow, 45].Interior.Color = ColHeadingGridAlt4;

 

        // Widths are set through row-1 cells, which applies them to whole columns, and a width of
        // 0 hides the column. Filter 4 hides every record column A–R.
        if (int.Parse(queryParams["filter"]) == 4)

        {

            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(0);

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

            book.Worksheets[sheetno].Cells["q1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(0);

 

        }

        else

        {

            // A, B and E get the same widths in both non-4 layouts. Filter 3 widens C (party) to
            // 40 and D (GSTIN) to 17, since the portal and difference groups are mostly hidden for
            // that filter. L–O (IGST, CGST, SGST, CESS) are hidden in both layouts, leaving only
            // K's tax total visible.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);

            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);

            book.Worksheets[sheetno].Cells["e1"].ColumnWidth = Convert.ToDouble(8);

            

            if (int.Parse(queryParams["filter"]) == 3)

            {

                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(40);

                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(17);

                book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(15);

                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);

                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);

                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);

                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);

                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);

 

                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);

                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(5);

                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(15);



 

            }

            else

            {

 

                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);

                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(8);

                book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(4);

                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);

                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(7);

 

            }

 

 

        }



        // Any filter other than 3 shows the portal columns S–AG, with the per-head tax columns
        // AA–AD hidden. Filter 4 also hides the whole difference group AH–AS. Other filters show
        // that group but hide AO–AR and widen AS to 30 for the remark text.
        if (int.Parse(queryParams["filter"]) != 3)

        {

            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(8);

            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(10);

            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(4);

            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(8);

            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10);

            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);

            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);

            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(10);

            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(5);

            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(5);

            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(7);

            if (int.Parse(queryParams["filter"]) == 4)

            {

                book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);

            }

            else

            {

                book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(4);

                book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(30);

 

            }

        }

        else

        {

 

            // Filter 3 hides every portal and difference column except Y (rate), which keeps a
            // width of 10.
            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);

            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);



        }

        // Row 5 holds the column captions, in the same letters the per-line code later writes to.
        currow++;

 

        cols = "A" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Sr";

        cols = "B" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Status";

        cols = "C" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Party";

        cols = "D" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "GSTIN";

        cols = "E" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Period";

        cols = "F" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Invoice No";

         cols = "G" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "POS";

        cols = "H" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Invoice Date";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

 

        cols = "I" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Invoice Value ";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cols = "J" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Taxable Value ";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cols = "K" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "TAX";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

 

        cols = "L" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "IGST";

 

        cols = "M" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "CGST";

 

        cols = "N" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "SGST";

 

        cols = "O" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "CESS";

 

         

        cols = "P" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "CFS";



        cols = "Q" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "RC";

 

        

        cols = "R" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Remark";



        // Gives the record captions the same fill as their group caption above them.
        book.Worksheets[sheetno].Range[currow, 1, currow, 18].Interior.Color = ColHeadingGrid1;



        cols = "S" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Period";

        cols = "T" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Invoice No";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cols = "U" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "POS";

        cols = "V" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Invoice Date";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

 

        cols = "W" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Invoice Value ";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cols = "X" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Taxable Value ";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cols = "Y" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Rate";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        // Z holds the computed portal tax total, and Y just before it holds the portal rate. The
        // record side has no rate column.
        cols = "z" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "TAX";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cols = "aa" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "IGST";

        cols = "AB" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "CGST";

        cols = "AC" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "SGST";

        cols = "AD" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "CESS";

 

         

        cols = "AE" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "CFS";

 

        cols = "AF" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "RC";

 

        cols = "AG" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Remark";



        book.Worksheets[sheetno].Range[currow, 19, currow, 33].Interior.Color = ColHeadingGridAlt;

        book.Worksheets[sheetno].Range[currow, 19, currow, 33].Font.Color = System.Drawing.Color.White;



        cols = "AH" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Period";

        cols = "AI" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Invoice No";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cols = "AJ" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "POS";

        cols = "AK" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Invoice Date";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

 

        cols = "AL" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Invoice Value ";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cols = "AM" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Taxable Value ";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cols = "AN" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "TAX";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cols = "AO" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "IGST";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cols = "AP" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "CGST";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cols = "AQ" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "SGST";

        book.Worksheets[sheetno].Cells[cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cols = "AR" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "CESS";

         

        cols = "AS" + currow.ToString();

        book.Worksheets[sheetno].Cells[cols].Value = "Remark/Matching Criteria";



        book.Worksheets[sheetno].Range[currow, 34, currow, 45].Interior.Color = ColHeadingGridAlt4;



        // Per-line amounts: CCAMT_* for the record side, CCAMT_*_gstn for the portal side and
        // DIFF_* for portal minus record. All of them are zeroed at the start of every printed
        // line.
        decimal CCAMT_cess_trans = 0, CCAMT_samt_trans = 0, CCAMT_camt_trans = 0, CCAMT_iamt_trans = 0, CCAMT_trans_txval = 0, CCAMT_transvalue = 0;

        

        decimal CCAMT_cess_trans_gstn = 0;

        decimal CCAMT_samt_trans_gstn = 0;

        decimal CCAMT_camt_trans_gstn = 0;

        decimal CCAMT_iamt_trans_gstn = 0;

        decimal CCAMT_trans_txval_gstn = 0;

        decimal CCAMT_transvalue_gstn = 0;

              

        decimal DIFF_totalcess = 0;

        decimal DIFF_totalsamt = 0;

        decimal DIFF_totalcamt = 0;

        decimal DIFF_totaliamt = 0;

        decimal DIFF_totaltxval = 0;

        decimal DIFF_totalvalue = 0;



        // cols still holds the AS caption cell at this point, so only that cell is set bold. Wrap
        // text and the four border edges cover columns 1–43 of the caption row.
        book.Worksheets[sheetno].Cells[cols].Font.Bold = true;

        book.Worksheets[sheetno].Range[currow, 1, currow, totalcol].WrapText = true;

        book.Worksheets[sheetno].Cells[currow, 1, currow, totalcol].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;

        book.Worksheets[sheetno].Cells[currow, 1, currow, totalcol].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;

        book.Worksheets[sheetno].Cells[currow, 1, currow, totalcol].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;

        book.Worksheets[sheetno].Cells[currow, 1, currow, totalcol].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;

 

        currow++;

        int pficnt = 0;



        // Distinct GSTINs from Tables[0] set the party order. ToTable(true, ...) drops duplicate
        // values, so a GSTIN listed twice is processed once.
        System.Data.DataView view = ds.Tables[0].DefaultView;

        System.Data.DataTable selected = view.ToTable(true, new string[] { "ctin" });



        // firmview is re-filtered for each party, so at any moment it shows only the current
        // GSTIN's detail rows from Tables[1].
        System.Data.DataView firmview = ds.Tables[1].DefaultView;



        int iaftr = 0;

        for (iaftr = 0; iaftr < selected.Rows.Count; iaftr++)

        {

            

 

            // Overflow check before each party. addNewSheet22 receives the incremented sheetno by
            // ref, and its return value becomes the row where writing resumes.
            if (currow > maxrow)

            {

                sheetno = sheetno + 1;

                currow = addNewSheet22(ref book, stype, ref sheetno, nature, ds);



            }



            ctin = selected.Rows[iaftr]["ctin"].ToString();

            // Single quotes in the GSTIN are doubled because the value is embedded in a DataView
            // filter expression, where an unescaped quote would end the string literal early.
            firmview.RowFilter = "ctin='" + ctin.Replace("'", "''") + "'";



            // The party name comes from the first matching detail row. With no matching rows cname
            // is empty, and the inner loop prints nothing for this GSTIN.
            if (firmview.Count > 0)

            {

                cname = firmview[0]["cname"].ToString();

            }

            else

            {

               cname = string.Empty;

            }

 

     

            // Copying the filtered view to a table, and then again into view3, gives a detached
            // snapshot. The inner loop therefore walks a fixed set of rows in a fixed order.
            System.Data.DataTable tbled = firmview.ToTable();

            System.Data.DataView view2 = tbled.DefaultView;



            System.Data.DataView view3 = view2.ToTable().DefaultView;

 

            // AB marks that a line has a record-side entry (non-blank swperiod), and PR marks a
            // portal-side entry (non-empty swperiodGSTN). Both flags gate the mismatch checks and
            // are passed to GetStatusF.
            int PR = 0, AB = 0;



            

            // The *_rev strings hold portal values for comparison with the record values. They are
            // declared per party rather than per line, but they are only compared when PR is 1,
            // which means they were just reassigned for the current line.
            string swperiod = "";

            string swperiod_rev = "";

            string inum_rev = "";

            string period = "";

            string inum = "";

            string pos="";

            string pos_rev="";

            string idt = "";

            string idt_rev = "";



            for (int Li = 0; Li < view3.Count; Li++)

            {

                     

                // Per-line overflow check, so one party's lines can continue onto the next sheet.
                if (currow > maxrow)

                {

                    sheetno = sheetno + 1;

                    currow = addNewSheet22(ref book, stype, ref sheetno, nature, ds);

                }



                // The serial number is written before any amounts, so every line gets one whether
                // or not it has a record or portal entry.
                pficnt++;

                cols = "A" + currow.ToString();

                book.Worksheets[sheetno].Cells[cols].Value = pficnt.ToString();



                // Zeroing every amount is required because the portal block runs only when PR is
                // 1. Without this reset, a line with no portal entry would reuse the previous
                // line's portal figures when its differences are computed.
                CCAMT_transvalue = 0;

                CCAMT_trans_txval = 0;

                CCAMT_iamt_trans = 0;

                CCAMT_camt_trans = 0;

                CCAMT_samt_trans = 0;

                CCAMT_cess_trans = 0;



                CCAMT_transvalue_gstn = 0;

                CCAMT_trans_txval_gstn = 0;

                CCAMT_iamt_trans_gstn = 0;

                CCAMT_camt_trans_gstn = 0;

                CCAMT_samt_trans_gstn = 0;

                CCAMT_cess_trans_gstn = 0;



                DIFF_totalcess = 0;

                DIFF_totalsamt = 0;

                DIFF_totalcamt = 0;

                DIFF_totaliamt = 0;

                DIFF_totaltxval = 0;

                DIFF_totalvalue = 0;



                TOTAL_transvalue = 0;

                TOTAL_transvalue_gstn = 0;

                DIFF_totaltax = 0;



                PR = 0;

                AB = 0;



                DataRow drr = view3[Li].Row;

                // A blank record period means the line exists only on the portal side.
                AB = 1;

                if (drr["swperiod"].ToString().Trim() == "")

                {

                    AB = 0;

                }



                period = drr["period"].ToString();



                // Record-side cells are written for every line, even when AB is 0, so a
                // portal-only line still shows party, GSTIN and whatever the record columns hold.
                cols = "c" + currow.ToString();

                cStatus = cname;

                print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);



                cols = "d" + currow.ToString();

                cStatus = ctin;

                print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);

        

                 swperiod = drr["swperiod"].ToString();

                cols = "e" + currow.ToString();

                // The period cell joins getMonthshortFirstThree of swperiod with source_year,
                // separated by a comma.
                cStatus = getMonthshortFirstThree(swperiod) + "," + drr["source_year"].ToString() ;

                print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);



                 cols = "F" + currow.ToString();

                cStatus = drr["inum"].ToString();

                 // inum keeps the raw invoice number for the mismatch check. Only the printed
                 // value is replaced by a single space when it is blank.
                 inum = cStatus;



                if (cStatus.Trim() == "") cStatus = " ";

                print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);





                cols = "g" + currow.ToString();

                // G shows the state name for the place-of-supply code, while pos keeps the raw
                // code that the mismatch check compares.
                cStatus = gststatenamebygstcode(drr["pos"].ToString());

                pos = drr["pos"].ToString();

                print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);



                cols = "H" + currow.ToString();

                cStatus = drr["idt"].ToString();

                // A non-blank date is reformatted as dd-MMM-yy before being stored in idt, so the
                // later comparison with the portal date ignores time of day. Convert.ToDateTime
                // throws if the text cannot be parsed under the current culture.
                if (cStatus.Trim() != "") cStatus = Convert.ToDateTime(cStatus).ToString("dd-MMM-yy");

                idt = cStatus;

                print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);



 

                cols = "I" + currow.ToString();

                cStatus = drr["val"].ToString();

                // Each amount is printed as text and also parsed with CDec into the record
                // accumulators, which feed the tax total and the differences.
                CCAMT_transvalue = CDec(drr["val"].ToString());

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                cols = "J" + currow.ToString();

                cStatus = drr["txval"].ToString();

                CCAMT_trans_txval = CDec(drr["txval"].ToString());

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);





                cols = "L" + currow.ToString();

                cStatus = drr["iamt"].ToString();

                CCAMT_iamt_trans = CDec(drr["iamt"].ToString());

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                cols = "M" + currow.ToString();

                cStatus = drr["camt"].ToString();

                CCAMT_camt_trans = CDec(drr["camt"].ToString());

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                cols = "N" + currow.ToString();

                cStatus = drr["samt"].ToString();

                CCAMT_samt_trans = CDec(drr["samt"].ToString());

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                cols = "O" + currow.ToString();

                cStatus = drr["csamt"].ToString();

                CCAMT_cess_trans = CDec(drr["csamt"].ToString());

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);







                // K is computed, not read: IGST + CGST + SGST + cess, e.g. 0 + 90 + 90 + 0 = 180.
                // It is written after L–O because it needs their parsed values.
                TOTAL_transvalue = CCAMT_iamt_trans+ CCAMT_camt_trans + CCAMT_samt_trans + CCAMT_cess_trans;



                cols = "K" + currow.ToString();

                cStatus = TOTAL_transvalue.ToString();

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



               

                cols = "P" + currow.ToString();

                // Composition (CFS) and reverse-charge (rchrg) flags are printed as the text
                // getYesNo returns for the stored value.
                cStatus = getYesNo(drr["CFS"].ToString());

               

                print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);

 



                cols = "q" + currow.ToString();

                cStatus = getYesNo(drr["rchrg"].ToString());



                print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);





                cols = "R" + currow.ToString();

                cStatus = drr["remark"].ToString();

                print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);



                // matchlevel_desc is read from the record side but cleared a few lines later. Only
                // the portal-side matchlevel_descGSTN, assigned inside the PR block, reaches the
                // checks below.
                string matchlevel_desc = "";

                string matchlevel_i = "";



                matchlevel_desc = drr["matchlevel_desc"].ToString();



                // Light grey fills the record-side cells A–R of this line.
                book.Worksheets[sheetno].Range[currow, 1, currow, 18].Interior.Color = ColHeadingGridAlt2;



                matchlevel_desc = "";

                matchlevel_i = "";



                PR = 0;

                testrow = currow;







                // The portal block runs only when swperiodGSTN is non-empty. The test does not
                // trim the value, unlike the record-side test that sets AB.
                if (drr["swperiodGSTN"].ToString() != "")

                {



                    PR = 1;



                    testrow = currow;

                        swperiod_rev = drr["swperiodGSTN"].ToString();

                        cols = "S" + currow.ToString();

                        // The portal period is built the same way as the record period in column
                        // E, from swperiodGSTN and source_yearGSTN.
                        cStatus = getMonthshortFirstThree(swperiod_rev) + "," + drr["source_yearGSTN"].ToString() ;

                        print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);



                    cols = "T" + currow.ToString();

                    cStatus = drr["inumGSTN"].ToString();

                    // inum_rev keeps the raw portal invoice number for comparison with inum. Only
                    // the printed value is swapped for a space when blank.
                    inum_rev = cStatus;

                    if (cStatus.Trim() == "") cStatus = " ";

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);



                    cols = "U" + currow.ToString();

                    cStatus = gststatenamebygstcode(drr["posGSTN"].ToString());

                    // pos_rev keeps the raw portal place-of-supply code, matching how pos is kept
                    // on the record side.
                    pos_rev = drr["posGSTN"].ToString();

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);

                    cols = "V" + currow.ToString();

                    cStatus = drr["idtGSTN"].ToString();

                    // Uses the same dd-MMM-yy formatting as the record date, so the two strings
                    // compare on the same terms.
                    if (cStatus.Trim() != "") cStatus = Convert.ToDateTime(cStatus).ToString("dd-MMM-yy");

                    idt_rev = cStatus;

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);



                    cols = "W" + currow.ToString();

                    cStatus = drr["valGSTN"].ToString();

                    CCAMT_transvalue_gstn = CDec(drr["valGSTN"].ToString());

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                    cols = "X" + currow.ToString();

                    cStatus = drr["txvalGSTN"].ToString();

                    CCAMT_trans_txval_gstn = CDec(drr["txvalGSTN"].ToString());

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                    // Y shows the portal rate. It has no record-side counterpart, so no difference
                    // is computed for it.
                    cols = "Y" + currow.ToString();

                    cStatus = drr["rateGSTN"].ToString();

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);





                    cols = "AA" + currow.ToString();

                    cStatus = drr["iamtGSTN"].ToString();

                    CCAMT_iamt_trans_gstn = CDec(drr["iamtGSTN"].ToString());

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                    cols = "AB" + currow.ToString();

                    cStatus = drr["camtGSTN"].ToString();

                    CCAMT_camt_trans_gstn = CDec(drr["camtGSTN"].ToString());

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                    cols = "AC" + currow.ToString();

                    cStatus = drr["samtGSTN"].ToString();

                    CCAMT_samt_trans_gstn = CDec(drr["samtGSTN"].ToString());

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                    cols = "AD" + currow.ToString();

                    cStatus = drr["csamtGSTN"].ToString();

                    CCAMT_cess_trans_gstn = CDec(drr["csamtGSTN"].ToString());

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                    // Z is the portal tax total, computed the same way as K, e.g. IGST 180 plus
                    // cess 18 gives 198.
                    TOTAL_transvalue_gstn = CCAMT_iamt_trans_gstn + CCAMT_camt_trans_gstn + CCAMT_samt_trans_gstn + CCAMT_cess_trans_gstn;



                    cols = "Z" + currow.ToString();

                    cStatus = TOTAL_transvalue_gstn.ToString();

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);





                    cols = "AE" + currow.ToString();

                    cStatus = getYesNo(drr["CFSGSTN"].ToString());



                    print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);





                    cols = "AF" + currow.ToString();

                    cStatus = getYesNo(drr["rchrgGSTN"].ToString());





                    print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);



                    cols = "AG" + currow.ToString();

                    cStatus = drr["remarkGSTN"].ToString();



                    print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);



                    // The portal match description decides whether the mismatch flags and the
                    // remark are filled for this line.
                    matchlevel_desc = drr["matchlevel_descGSTN"].ToString();

 

                    // Party and GSTIN are written again into C and D with the same values already
                    // placed there for this line.
                    cols = "c" + currow.ToString();

                    cStatus = cname;

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);



                    cols = "d" + currow.ToString();

                    cStatus = ctin;

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 0, false, sheetno);



                    book.Worksheets[sheetno].Range[currow, 19, currow, 33].Interior.Color = ColHeadingGridAlt1;



                }



                // Light blue fills S–AG on every line, including lines without a portal entry.
                book.Worksheets[sheetno].Range[currow, 19, currow, 33].Interior.Color = ColHeadingGridAlt1;

  



                // Differences are portal minus record. For example, valGSTN 1180 and val 1150 give
                // 30 in AL. A line with no portal entry keeps zero portal amounts, so val 1150
                // gives -1150.
                DIFF_totaltax = TOTAL_transvalue_gstn - TOTAL_transvalue;



                   

                DIFF_totalvalue = CCAMT_transvalue_gstn - CCAMT_transvalue;

                DIFF_totaltxval = CCAMT_trans_txval_gstn - CCAMT_trans_txval;

                DIFF_totaliamt = CCAMT_iamt_trans_gstn - CCAMT_iamt_trans;

                DIFF_totalcamt = CCAMT_camt_trans_gstn - CCAMT_camt_trans;

                DIFF_totalsamt = CCAMT_samt_trans_gstn - CCAMT_samt_trans;

                DIFF_totalcess = CCAMT_cess_trans_gstn - CCAMT_cess_trans;

 



                // Field-by-field mismatch flags are written only when both sides exist and the
                // portal match description is not "ok" (trimmed, case-insensitive). Otherwise
                // AH–AK are written blank. Each flag is blank when the two values are equal and
                // "Mismatch" when they differ.
                if (PR > 0 && AB > 0 && matchlevel_desc.Trim().Trim().ToLower() != "ok")

                {

                    // Compares the raw swperiod values only, so the source year plays no part in
                    // this flag.
                    cStatus = swperiod_rev == swperiod ? "" : "Mismatch";

                    cols = "AH" + testrow.ToString();

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                    cStatus = inum_rev == inum ? "" : "Mismatch";

                    cols = "AI" + testrow.ToString();

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                    // Place of supply is compared by raw code, not by the printed state name.
                    cStatus = pos_rev == pos ? "" : "Mismatch";

                    cols = "AJ" + testrow.ToString();

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);





                    // Both dates were formatted as dd-MMM-yy, so two timestamps on the same day
                    // compare equal.
                    cStatus = idt_rev == idt ? "" : "Mismatch";

                    cols = "AK" + testrow.ToString();

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);

 

                }

                else

                {



                    // The same empty string is written to all four flag cells so that no flag text
                    // shows for matched or one-sided lines.
                    cStatus = "";

                    cols = "AH" + currow.ToString();

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                    cols = "AI" + currow.ToString();

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                    cols = "AJ" + currow.ToString();

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                    cols = "AK" + currow.ToString();

                    print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                }



 

                // The amount differences AL–AR are written on every line, whichever branch ran. AN
                // is the tax-total difference, e.g. Z 198 minus K 180 gives 18.
                cols = "AL" + (testrow).ToString();

                cStatus = (DIFF_totalvalue).ToString();

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



 

                cols = "AM" + (testrow).ToString();

                cStatus = (DIFF_totaltxval).ToString();

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                cols = "AN" + (testrow).ToString();

                cStatus = (DIFF_totaltax).ToString();

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



 

                cols = "AO" + (testrow).ToString();

                cStatus = (DIFF_totaliamt).ToString();

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



       

                cols = "AP" + (testrow).ToString();

                cStatus = (DIFF_totalcamt).ToString();

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



         

                cols = "AQ" + (testrow).ToString();

                cStatus = (DIFF_totalsamt).ToString();

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



          

                cols = "AR" + (testrow).ToString();

                cStatus = (DIFF_totalcess).ToString();

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



                // The AS remark stays blank unless the same mismatch condition holds and
                // matchlevel_i has text, in which case fnMatchLevelText supplies the remark.
                cols = "AS" + (testrow).ToString();

                cStatus = "";



                if (PR > 0 && AB > 0 && matchlevel_desc.Trim().Trim().ToLower() != "ok")

                {

                    if (matchlevel_i.Trim() != "")

                    {

                        cStatus = fnMatchLevelText(matchlevel_i);

                    }



                }

 

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);





                // The status in B comes from GetStatusF, using the portal match description and
                // the PR and AB presence flags.
                cols = "B" + (testrow).ToString();

                cStatus = GetStatusF(matchlevel_desc,PR,AB);

                print_excelValueMultiplesheet(ref book, cols, cStatus, 1, false, sheetno);



            

                // The difference cells AH–AS of every line get red text on a light-yellow fill.
                book.Worksheets[sheetno].Range[(testrow), 34, (testrow), 45].Font.Color = System.Drawing.Color.Red;

         

        

                book.Worksheets[sheetno].Range[(testrow), 34, (testrow), 45].Interior.Color = ColGridAlt1;



                    // Moves to the next line. The overflow check at the top of the loop handles
                    // the sheet limit before the next write.
                    currow++;



            }



        }



    }



}
