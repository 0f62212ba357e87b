/*
 * Builds a three-sheet Excel workbook for one client and the assessment year given in the query
 * string, then sends it back to the browser. PrintHSNWisetaxpaid_Service reads the client's name
 * and GSTIN, then calls getGetITCPAID once for each year shown. It lays the returned tables out as
 * rows: goods lines on the first sheet, service lines on the second, and export, SEZ and
 * deemed-export lines on the third. Each sheet gets two title rows and bold, shaded, boxed heading
 * rows, then data rows written through print_excelValueMultiplesheet at a running row counter. The
 * finished workbook is turned into bytes, kept in session state and a hidden field, and written to
 * the response either as Base64 text or as an .xls attachment.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using System.IO;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{

    /// <summary>
    /// Create Excel for HSN Wise Tax paid on Services
    /// </summary>
    private void PrintHSNWisetaxpaid_Service()
    {

        // Looks up the client row by sCodeNo. The returned row must carry both a Name and a GSTIN
        // column, because both are read by name straight away; a null row or a missing column
        // throws here, before any workbook exists.
        EvraNia.Coffice objclient = new EvraNia.Coffice();
        DataRow dr = objclient.GetClientDetailDro("Name", sCodeNo, 0);
        string cutilname = dr["Name"].ToString();
        string cgstin = dr["GSTIN"].ToString();

        // Worksheets are addressed by this number throughout. It is 1 for the goods sheet and is
        // later set to 2 and 3 for the sheets added after it, so each Add call and the sheetno
        // value that follows it must stay in step.
        int sheetno = 1;
        // The selected year drives every title and data fetch. int.Parse throws when the query
        // value is not a whole number, so a bad or missing AssYear stops the export before
        // anything is written. Later sections decrement this variable and then parse it again from
        // the query string.
        int iAssYear = int.Parse(QueryParams["AssYear"]);

        // A single scratch string that holds the text of whichever cell is being written next. It
        // is overwritten before every print_excelValueMultiplesheet call, so it never carries a
        // value from one cell into another.
        string strHeader = "";

        // Everything that builds, saves and sends the workbook runs inside the null check below.
        // When CreateWorkbook returns null, the method ends without writing anything to the
        // response.
        var xlApp = NativeExcel.Factory.CreateWorkbook();
        string strTitle = "(a) HSN-Wise details of value of goods supplied and ITC paid for (3 years)";
        // The financial-year label is the selected year followed by the next one. For example,
        // AssYear 2019 gives "F.Y.:2019-2020".
        string year = "F.Y.:" + iAssYear.ToString() + "-" + Convert.ToString(iAssYear + 1);
        if (xlApp != null)
        {
            // Adds the first sheet, which sheetno 1 then addresses, and names it for the HSN-wise
            // goods listing.
            xlApp.Worksheets.Add();
            xlApp.Worksheets[sheetno].Name = "HSN-Wise";

            // icol 13 means columns A through M. The title merges, the wrap and fill of the
            // heading rows, and their outer borders all span this many columns.
            int icol = 13;
            // Row 1 is built from the client name, the year label in brackets and then the GSTIN
            // in brackets. For example, a client with AssYear 2019 shows as "Name (F.Y.:2019-2020)
            // (GSTIN) ".
            string cell = "A1"; cutilname = cutilname + " (" + year + ")";
            xlApp.Worksheets[sheetno].Cells.Font.Name = "Arial";
            xlApp.Worksheets[sheetno].Cells.Font.Size = 10;
            xlApp.Worksheets[sheetno].Cells[cell].Value = cutilname + " (" + cgstin + ") ";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            // Merges A1 through M1 so the client line reads across the whole table width instead
            // of being clipped at column A.
            xlApp.Worksheets[sheetno].Range[1, 1, 1, 13].Merge();
            cell = "A2";
            xlApp.Worksheets[sheetno].Cells.Font.Name = "Arial";
            xlApp.Worksheets[sheetno].Cells.Font.Size = 10;
            xlApp.Worksheets[sheetno].Cells[cell].Value = strTitle;
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            // irow is the running row counter for this sheet. Row 2 holds the section title and is
            // merged across A–M. Once it is incremented below, irow points at row 3, where the
            // column headings begin.
            int irow = 2;
            xlApp.Worksheets[sheetno].Range[irow, 1, irow, icol].Merge();
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignGeneral;
            irow++;

            // Widths are set through the row-1 cell of each column, but a column width applies to
            // the whole column. This gives the description column B the widest space and the
            // four-column tax groups narrower widths.
            xlApp.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(15);
            xlApp.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(35);
            xlApp.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(20);
            xlApp.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
            xlApp.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(20);
            xlApp.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
            xlApp.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
            xlApp.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
            xlApp.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
            xlApp.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
            xlApp.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(15);
            xlApp.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
            xlApp.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(10);

            // Heading row 3 starts here. Each heading cell is written, made bold and given a
            // border on all four edges. This repeats for columns A to E, one column at a time.
            cell = "A" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "Period";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, 1].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, 1].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, 1].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, 1].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "B" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "Name and Description of goods";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 2, irow, 2].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 2, irow, 2].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 2, irow, 2].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 2, irow, 2].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "C" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "Taxable value of goods";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 3, irow, 3].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 3, irow, 3].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 3, irow, 3].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 3, irow, 3].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "D" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "HSN code";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 4, irow, 4].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 4, irow, 4].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 4, irow, 4].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 4, irow, 4].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "E" + irow.ToString();
            // Column E holds, in each data row, the sum of the four tax amounts for that line. The
            // worked example is at the point in the loop where the sum is built.
            xlApp.Worksheets[sheetno].Cells[cell].Value = "GST payble/paid";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 5, irow, 5].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 5, irow, 5].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 5, irow, 5].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 5, irow, 5].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            // "Total credit utilized" sits in F and is then merged across F–I, so it becomes one
            // centered heading over the four credit columns that row 4 labels separately. The
            // border set right after is drawn around the merged block.
            cell = "F" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "Total credit utilized";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            xlApp.Worksheets[sheetno].Cells["f" + irow.ToString() + ":I" + irow.ToString()].Merge();
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            // The same pattern repeats for J–M: one centered, merged heading over the four cash
            // columns whose separate labels go on row 4.
            cell = "J" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "Net GST paid in cash (GST-PMT-06)";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            xlApp.Worksheets[sheetno].Cells["j" + irow.ToString() + ":m" + irow.ToString()].Merge();
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            // After the individual cells are done, the whole A–M heading row gets wrapped text and
            // the ColHeadingGrid fill, and then an outer border. Wrapping lets the long headings
            // in narrow columns break over several lines instead of spilling into the next cell.
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Range[irow, 1, irow, icol].WrapText = true;
            xlApp.Worksheets[sheetno].Range[irow, 1, irow, icol].Interior.Color = ColHeadingGrid;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            // Row 4 is a second heading row. It carries only the CGST, SGST/UTST, IGST and CESS
            // labels under each merged group. Columns A–E on this row get no text, but they are
            // still shaded and boxed as part of the row.
            irow++;
            cell = "F" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "CGST";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 6].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 6].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 6].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 6].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "G" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "SGST/UTST";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 7, irow, 7].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 7, irow, 7].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 7, irow, 7].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 7, irow, 7].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "H" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "IGST";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 8, irow, 8].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 8, irow, 8].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 8, irow, 8].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 8, irow, 8].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "I" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "CESS";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 9, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 9, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 9, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 9, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "j" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "CGST";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 10].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 10].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 10].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 10].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "k" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "SGST/UTST";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 11, irow, 11].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 11, irow, 11].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 11, irow, 11].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 11, irow, 11].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "l" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "IGST";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 12, irow, 12].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 12, irow, 12].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 12, irow, 12].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 12, irow, 12].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "m" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "CESS";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 13, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 13, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 13, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 13, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            // Row 4 gets the same wrap, fill and outer border as row 3, so the two heading rows
            // read as one shaded block.
            xlApp.Worksheets[sheetno].Range[irow, 1, irow, icol].WrapText = true;
            xlApp.Worksheets[sheetno].Range[irow, 1, irow, icol].Interior.Color = ColHeadingGrid;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            // Data rows on this sheet start at row 5. Every year block below appends from wherever
            // irow has reached.
            irow++;

            // Fetches the data for the selected year. The tables are used by position: 0 supplies
            // the rows on this sheet; 1 is only counted here and supplies the service sheet; 2 to
            // 4 feed the third sheet; and the first row of 5 holds the cash amounts.
            DataSet dst = getGetITCPAID(iAssYear);


            // bFlag decides whether this year's cash amounts (J–M) go on this sheet. It is true
            // only when table 1 has no rows. The service sheet makes the opposite test on the same
            // table, so a year's cash figures appear on only one of the two sheets.
            bool bFlag = false;
            if (dst.Tables[1].Rows.Count == 0)
                bFlag = true;
            // Each row of table 0 becomes one sheet row. When the table is empty, this year adds
            // no rows at all, including no "Year" label.
            DataTable dtExport = dst.Tables[0];
            int i = 0;
            decimal tot = 0;

            for (i = 0; i < dtExport.Rows.Count; i++)
            {
                cell = "a" + irow.ToString();
                // The year label goes only on the first row of the block, and later rows get an
                // empty string. Column A therefore names the year once, at the top of its group.
                // For example, AssYear 2019 gives "Year : 2019-2020" on the first row only.
                strHeader = i == 0 ? "Year : " + iAssYear.ToString() + "-" + Convert.ToString(iAssYear + 1) : "";
                // Every call in this method passes 0 as the fourth argument for the text columns
                // (period, description) and 1 for the code and amount columns. The flag before
                // sheetno is true only for column A.
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, true, sheetno);

                cell = "b" + irow.ToString();
                strHeader = dtExport.Rows[i]["desc"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, false, sheetno);

                cell = "c" + irow.ToString();
                strHeader = dtExport.Rows[i]["txval"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                cell = "d" + irow.ToString();
                strHeader = dtExport.Rows[i]["hsn_sc"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                // The value in E is the sum of the samt, camt, iamt and csamt columns, each passed
                // through CDec first. For example, 900, 900, 0 and 50 give 1850. tot is reassigned
                // on the first of the four lines, so nothing carries over from the previous row.
                tot = CDec(dtExport.Rows[i]["samt"].ToString());
                tot += CDec(dtExport.Rows[i]["camt"].ToString());
                tot += CDec(dtExport.Rows[i]["iamt"].ToString());
                tot += CDec(dtExport.Rows[i]["csamt"].ToString());
                cell = "e" + irow.ToString();
                strHeader = tot.ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                cell = "f" + irow.ToString();
                strHeader = dtExport.Rows[i]["cgstused"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                cell = "g" + irow.ToString();
                strHeader = dtExport.Rows[i]["sgstused"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                cell = "h" + irow.ToString();
                strHeader = dtExport.Rows[i]["igstused"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                cell = "i" + irow.ToString();
                strHeader = dtExport.Rows[i]["cessused"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                // The cash amounts are written only once per year, on the block's first row, and
                // are read from the first row of table 5. Whenever this branch runs, table 5 must
                // have at least one row with CGST, SGST, IGST and Cess columns, otherwise Rows[0]
                // throws.
                if (bFlag && i == 0)
                {
                    DataTable dtNet = dst.Tables[5];
                    cell = "j" + irow.ToString();
                    strHeader = dtNet.Rows[0]["CGST"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "k" + irow.ToString();
                    strHeader = dtNet.Rows[0]["SGST"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "l" + irow.ToString();
                    strHeader = dtNet.Rows[0]["IGST"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "m" + irow.ToString();
                    strHeader = dtNet.Rows[0]["Cess"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);
                }

                // Moving to the next row after every source row means the next year's block
                // continues straight below this one, with no blank row between years.
                irow++;
            }


            // Steps back one year and adds that year's block only while the year stays above 2016.
            // For example, AssYear 2018 shows 2018-2019 and then 2017-2018. With 2017, the
            // decrement gives 2016 and the earlier block is skipped.
            iAssYear--;
            if (iAssYear > 2016)
            {
                // Re-fetches for the earlier year and recomputes bFlag from that year's own table
                // 1. Whether cash amounts appear is decided separately for each year.
                dst = getGetITCPAID(iAssYear);
                bFlag = false;
                if (dst.Tables[1].Rows.Count == 0)
                    bFlag = true;
                dtExport = dst.Tables[0];

                // Resetting tot here has no effect on the result, because the first sum line
                // inside the loop reassigns it. The sum for each row is built fresh.
                tot = 0;
                for (i = 0; i < dtExport.Rows.Count; i++)
                {
                    cell = "a" + irow.ToString();
                    // The label uses the already-decremented year. For example, starting from
                    // 2019, this block reads "Year : 2018-2019" on its first row.
                    strHeader = i == 0 ? "Year : " + iAssYear.ToString() + "-" + Convert.ToString(iAssYear + 1) : "";
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, true, sheetno);

                    cell = "b" + irow.ToString();
                    strHeader = dtExport.Rows[i]["desc"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, false, sheetno);

                    cell = "c" + irow.ToString();
                    strHeader = dtExport.Rows[i]["txval"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "d" + irow.ToString();
                    strHeader = dtExport.Rows[i]["hsn_sc"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    // The same four-column sum as in the first year, applied to this year's row;
                    // for example, 100, 100, 0 and 0 put 200 in column E.
                    tot = CDec(dtExport.Rows[i]["samt"].ToString());
                    tot += CDec(dtExport.Rows[i]["camt"].ToString());
                    tot += CDec(dtExport.Rows[i]["iamt"].ToString());
                    tot += CDec(dtExport.Rows[i]["csamt"].ToString());
                    cell = "e" + irow.ToString();
                    strHeader = tot.ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "f" + irow.ToString();
                    strHeader = dtExport.Rows[i]["cgstused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "g" + irow.ToString();
                    strHeader = dtExport.Rows[i]["sgstused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "h" + irow.ToString();
                    strHeader = dtExport.Rows[i]["igstused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "i" + irow.ToString();
                    strHeader = dtExport.Rows[i]["cessused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    // The cash figures for the earlier year come from that year's own table 5,
                    // fetched above, not from the first fetch.
                    if (bFlag && i == 0)
                    {
                        DataTable dtNet = dst.Tables[5];
                        cell = "j" + irow.ToString();
                        strHeader = dtNet.Rows[0]["CGST"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                        cell = "k" + irow.ToString();
                        strHeader = dtNet.Rows[0]["SGST"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                        cell = "l" + irow.ToString();
                        strHeader = dtNet.Rows[0]["IGST"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                        cell = "m" + irow.ToString();
                        strHeader = dtNet.Rows[0]["Cess"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);
                    }

                    // irow keeps running after this loop, so the third year's rows follow directly
                    // beneath.
                    irow++;
                }
            }


            // A second decrement reaches back a third year, with the same above-2016 test. For
            // example, AssYear 2020 lists 2020, 2019 and 2018; AssYear 2018 stops after two years,
            // because 2016 fails the test.
            iAssYear--;
            if (iAssYear > 2016)
            {
                dst = getGetITCPAID(iAssYear);
                // Here the data table is taken before bFlag is computed, the reverse of the block
                // above. Both read different tables of the same DataSet, so the order does not
                // change the result.
                dtExport = dst.Tables[0];
                bFlag = false;
                if (dst.Tables[1].Rows.Count == 0)
                    bFlag = true;
                tot = 0;
                for (i = 0; i < dtExport.Rows.Count; i++)
                {
                    cell = "a" + irow.ToString();
                    strHeader = i == 0 ? "Year : " + iAssYear.ToString() + "-" + Convert.ToString(iAssYear + 1) : "";
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, true, sheetno);

                    cell = "b" + irow.ToString();
                    strHeader = dtExport.Rows[i]["desc"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, false, sheetno);

                    cell = "c" + irow.ToString();
                    strHeader = dtExport.Rows[i]["txval"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "d" + irow.ToString();
                    strHeader = dtExport.Rows[i]["hsn_sc"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    // Same per-row sum into column E; for example, 0, 0, 1800 and 0 (an IGST-only
                    // line) give 1800.
                    tot = CDec(dtExport.Rows[i]["samt"].ToString());
                    tot += CDec(dtExport.Rows[i]["camt"].ToString());
                    tot += CDec(dtExport.Rows[i]["iamt"].ToString());
                    tot += CDec(dtExport.Rows[i]["csamt"].ToString());
                    cell = "e" + irow.ToString();
                    strHeader = tot.ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "f" + irow.ToString();
                    strHeader = dtExport.Rows[i]["cgstused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "g" + irow.ToString();
                    strHeader = dtExport.Rows[i]["sgstused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "h" + irow.ToString();
                    strHeader = dtExport.Rows[i]["igstused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "i" + irow.ToString();
                    strHeader = dtExport.Rows[i]["cessused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    // Again, this year's first row alone receives the cash amounts from its own
                    // table 5, and only when its table 1 is empty.
                    if (bFlag && i == 0)
                    {
                        DataTable dtNet = dst.Tables[5];
                        cell = "j" + irow.ToString();
                        strHeader = dtNet.Rows[0]["CGST"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                        cell = "k" + irow.ToString();
                        strHeader = dtNet.Rows[0]["SGST"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                        cell = "l" + irow.ToString();
                        strHeader = dtNet.Rows[0]["IGST"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                        cell = "m" + irow.ToString();
                        strHeader = dtNet.Rows[0]["Cess"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);
                    }

                    // After this loop irow is left at the row below the last goods line. It is not
                    // used again on this sheet, because the service sheet resets it.
                    irow++;
                }
            }




            // Adds the second sheet and points sheetno at it. Every Worksheets[sheetno] call from
            // here to the third sheet writes to the service sheet.
            xlApp.Worksheets.Add();
            sheetno = 2;
            xlApp.Worksheets[sheetno].Name = "service code-wise";
            // The year is parsed again because the goods sheet decremented iAssYear by up to two.
            // Without this, the service sheet would start from an earlier year.
            iAssYear = int.Parse(QueryParams["AssYear"]);
            strTitle = "(b) GST Service code-wise details of value of services supplied and ITC paid for (3 years)";
            year = "F.Y.:" + iAssYear.ToString() + "-" + Convert.ToString(iAssYear + 1);

            icol = 13;
            // On this sheet, row 1 shows the cutilname variable alone, with no GSTIN appended,
            // unlike the first sheet's row 1.
            cell = "A1"; cutilname = cutilname + " (" + year + ")";
            xlApp.Worksheets[sheetno].Cells.Font.Name = "Arial";
            xlApp.Worksheets[sheetno].Cells.Font.Size = 10;
            xlApp.Worksheets[sheetno].Cells[cell].Value = cutilname;
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Range[1, 1, 1, 13].Merge();
            cell = "A2";
            xlApp.Worksheets[sheetno].Cells.Font.Name = "Arial";
            xlApp.Worksheets[sheetno].Cells.Font.Size = 10;
            xlApp.Worksheets[sheetno].Cells[cell].Value = strTitle;
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            // irow restarts at 2, so this sheet's title and headings sit in the same rows as on
            // the goods sheet, and its data again starts at row 5.
            irow = 2;
            xlApp.Worksheets[sheetno].Range[irow, 1, irow, icol].Merge();
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignGeneral;
            irow++;

            // Uses the same column widths as the goods sheet, so the two sheets line up column for
            // column.
            xlApp.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(15);
            xlApp.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(35);
            xlApp.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(20);
            xlApp.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
            xlApp.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(20);
            xlApp.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
            xlApp.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
            xlApp.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
            xlApp.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
            xlApp.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
            xlApp.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(15);
            xlApp.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
            xlApp.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(10);


            // The heading layout repeats the goods sheet. Only the wording of B, C and D changes
            // to refer to services and a service code, while E to M keep the same meaning and
            // order.
            cell = "A" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "Period";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, 1].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, 1].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, 1].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, 1].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "B" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "Name and Description of service";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 2, irow, 2].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 2, irow, 2].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 2, irow, 2].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 2, irow, 2].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "C" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "Taxable value of service";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 3, irow, 3].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 3, irow, 3].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 3, irow, 3].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 3, irow, 3].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "D" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "GST ST code";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 4, irow, 4].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 4, irow, 4].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 4, irow, 4].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 4, irow, 4].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "E" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "GST payble/paid";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 5, irow, 5].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 5, irow, 5].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 5, irow, 5].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 5, irow, 5].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "F" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "Total credit utilized";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            xlApp.Worksheets[sheetno].Cells["f" + irow.ToString() + ":I" + irow.ToString()].Merge();
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "J" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "Net GST paid in cash (GST-PMT-06)";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            xlApp.Worksheets[sheetno].Cells["j" + irow.ToString() + ":m" + irow.ToString()].Merge();
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Range[irow, 1, irow, icol].WrapText = true;
            xlApp.Worksheets[sheetno].Range[irow, 1, irow, icol].Interior.Color = ColHeadingGrid;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            // Row 4 again carries the CGST, SGST/UTST, IGST and CESS labels for both groups,
            // leaving A–E unlabeled but shaded.
            irow++;
            cell = "F" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "CGST";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 6].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 6].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 6].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 6, irow, 6].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "G" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "SGST/UTST";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 7, irow, 7].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 7, irow, 7].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 7, irow, 7].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 7, irow, 7].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "H" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "IGST";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 8, irow, 8].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 8, irow, 8].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 8, irow, 8].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 8, irow, 8].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "I" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "CESS";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 9, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 9, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 9, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 9, irow, 9].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            // The lowercase cell letters address the same columns as the uppercase ones used in
            // the heading row.
            cell = "j" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "CGST";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 10].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 10].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 10].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 10, irow, 10].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "k" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "SGST/UTST";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 11, irow, 11].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 11, irow, 11].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 11, irow, 11].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 11, irow, 11].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "l" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "IGST";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 12, irow, 12].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 12, irow, 12].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 12, irow, 12].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 12, irow, 12].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "m" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "CESS";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 13, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 13, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 13, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 13, irow, 13].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Range[irow, 1, irow, icol].WrapText = true;
            xlApp.Worksheets[sheetno].Range[irow, 1, irow, icol].Interior.Color = ColHeadingGrid;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            // Service data rows start at row 5, directly under the two heading rows.
            irow++;



            // Fetches the selected year again and uses table 1, the table the goods sheet only
            // counted. On this sheet, each of its rows becomes one line.
            dst = getGetITCPAID(iAssYear);
            DataTable dtss = dst.Tables[1];
            // Here bFlag is true when table 1 has rows, the opposite of the goods-sheet test. For
            // example, a year with service lines shows its cash amounts on this sheet and not on
            // the goods sheet; a year with none shows them on the goods sheet.
            bFlag = false;
            if (dtss.Rows.Count > 0)
                bFlag = true;
            i = 0;
            tot = 0;
            // With no service rows, this loop writes nothing, so the year gets no label and no
            // cash figures on this sheet.
            for (i = 0; i < dtss.Rows.Count; i++)
            {
                cell = "a" + irow.ToString();
                // The year label marks only the first service row of each year, in the same format
                // as the goods sheet.
                strHeader = i == 0 ? "Year : " + iAssYear.ToString() + "-" + Convert.ToString(iAssYear + 1) : "";
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, true, sheetno);

                cell = "b" + irow.ToString();
                strHeader = dtss.Rows[i]["desc"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, false, sheetno);

                cell = "c" + irow.ToString();
                strHeader = dtss.Rows[i]["txval"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                cell = "d" + irow.ToString();
                strHeader = dtss.Rows[i]["hsn_sc"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                // Sums samt, camt, iamt and csamt for the service line into column E; for example,
                // 450, 450, 0 and 0 give 900.
                tot = CDec(dtss.Rows[i]["samt"].ToString());
                tot += CDec(dtss.Rows[i]["camt"].ToString());
                tot += CDec(dtss.Rows[i]["iamt"].ToString());
                tot += CDec(dtss.Rows[i]["csamt"].ToString());
                cell = "e" + irow.ToString();
                strHeader = tot.ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                cell = "f" + irow.ToString();
                strHeader = dtss.Rows[i]["cgstused"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                cell = "g" + irow.ToString();
                strHeader = dtss.Rows[i]["sgstused"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                cell = "h" + irow.ToString();
                strHeader = dtss.Rows[i]["igstused"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                cell = "i" + irow.ToString();
                strHeader = dtss.Rows[i]["cessused"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                // Cash amounts are read from the first row of this year's table 5. That table must
                // have a row whenever table 1 has rows, or indexing Rows[0] throws.
                if (bFlag && i == 0)
                {
                    DataTable dtNet = dst.Tables[5];
                    cell = "j" + irow.ToString();
                    strHeader = dtNet.Rows[0]["CGST"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "k" + irow.ToString();
                    strHeader = dtNet.Rows[0]["SGST"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "l" + irow.ToString();
                    strHeader = dtNet.Rows[0]["IGST"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "m" + irow.ToString();
                    strHeader = dtNet.Rows[0]["Cess"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);
                }

                // irow advances once per service row, so the earlier years' blocks stack directly
                // beneath.
                irow++;

            }


            // Steps back one year, with the same above-2016 limit as on the goods sheet. The two
            // sheets therefore cover the same set of years.
            iAssYear--;
            if (iAssYear > 2016)
            {
                // Each earlier year is fetched again here, independently of the fetches made for
                // the goods sheet.
                dst = getGetITCPAID(iAssYear);
                dtss = dst.Tables[1];
                // bFlag is recomputed for the earlier year. Only years with service rows place
                // their cash amounts on this sheet.
                bFlag = false;
                if (dtss.Rows.Count > 0)
                    bFlag = true;
                tot = 0;
                for (i = 0; i < dtss.Rows.Count; i++)
                {
                    cell = "a" + irow.ToString();
                    strHeader = i == 0 ? "Year : " + iAssYear.ToString() + "-" + Convert.ToString(iAssYear + 1) : "";
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, true, sheetno);

                    cell = "b" + irow.ToString();
                    strHeader = dtss.Rows[i]["desc"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, false, sheetno);

                    cell = "c" + irow.ToString();
                    strHeader = dtss.Rows[i]["txval"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "d" + irow.ToString();
                    strHeader = dtss.Rows[i]["hsn_sc"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    // Same four-column sum for the earlier year's service line; for example, 0, 0,
                    // 360 and 0 give 360.
                    tot = CDec(dtss.Rows[i]["samt"].ToString());
                    tot += CDec(dtss.Rows[i]["camt"].ToString());
                    tot += CDec(dtss.Rows[i]["iamt"].ToString());
                    tot += CDec(dtss.Rows[i]["csamt"].ToString());
                    cell = "e" + irow.ToString();
                    strHeader = tot.ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "f" + irow.ToString();
                    strHeader = dtss.Rows[i]["cgstused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "g" + irow.ToString();
                    strHeader = dtss.Rows[i]["sgstused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "h" + irow.ToString();
                    strHeader = dtss.Rows[i]["igstused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "i" + irow.ToString();
                    strHeader = dtss.Rows[i]["cessused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    // The first row of the earlier year's block carries that year's cash amounts,
                    // from the first row of its own table 5.
                    if (bFlag && i == 0)
                    {
                        DataTable dtNet = dst.Tables[5];
                        cell = "j" + irow.ToString();
                        strHeader = dtNet.Rows[0]["CGST"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                        cell = "k" + irow.ToString();
                        strHeader = dtNet.Rows[0]["SGST"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                        cell = "l" + irow.ToString();
                        strHeader = dtNet.Rows[0]["IGST"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                        cell = "m" + irow.ToString();
                        strHeader = dtNet.Rows[0]["Cess"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);
                    }

                    // After this row, the third-year block, if any, continues on the next row.
                    irow++;

                }
            }



            // Third and oldest year on this sheet. For example, starting from 2020 this block
            // covers 2018-2019; starting from 2018, the year falls to 2016 and the block is
            // skipped.
            iAssYear--;
            if (iAssYear > 2016)
            {
                // Fetches the oldest year's data; its table 1 again supplies the service lines.
                dst = getGetITCPAID(iAssYear);
                dtss = dst.Tables[1];
                bFlag = false;
                if (dtss.Rows.Count > 0)
                    bFlag = true;
                tot = 0;
                for (i = 0; i < dtss.Rows.Count; i++)
                {
                    cell = "a" + irow.ToString();
                    strHeader = i == 0 ? "Year : " + iAssYear.ToString() + "-" + Convert.ToString(iAssYear + 1) : "";
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, true, sheetno);

                    cell = "b" + irow.ToString();
                    strHeader = dtss.Rows[i]["desc"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, false, sheetno);

                    cell = "c" + irow.ToString();
                    strHeader = dtss.Rows[i]["txval"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "d" + irow.ToString();
                    strHeader = dtss.Rows[i]["hsn_sc"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    // Same per-row sum into column E for the oldest year.
                    tot = CDec(dtss.Rows[i]["samt"].ToString());
                    tot += CDec(dtss.Rows[i]["camt"].ToString());
                    tot += CDec(dtss.Rows[i]["iamt"].ToString());
                    tot += CDec(dtss.Rows[i]["csamt"].ToString());
                    cell = "e" + irow.ToString();
                    strHeader = tot.ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "f" + irow.ToString();
                    strHeader = dtss.Rows[i]["cgstused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "g" + irow.ToString();
                    strHeader = dtss.Rows[i]["sgstused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "h" + irow.ToString();
                    strHeader = dtss.Rows[i]["igstused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "i" + irow.ToString();
                    strHeader = dtss.Rows[i]["cessused"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    // Cash amounts for the oldest year go on its first service row only.
                    if (bFlag && i == 0)
                    {
                        DataTable dtNet = dst.Tables[5];
                        cell = "j" + irow.ToString();
                        strHeader = dtNet.Rows[0]["CGST"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                        cell = "k" + irow.ToString();
                        strHeader = dtNet.Rows[0]["SGST"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                        cell = "l" + irow.ToString();
                        strHeader = dtNet.Rows[0]["IGST"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                        cell = "m" + irow.ToString();
                        strHeader = dtNet.Rows[0]["Cess"].ToString();
                        print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);
                    }

                    // This is the last row written on the service sheet. The third sheet keeps its
                    // own counter.
                    irow++;

                }
            }





            // The third sheet covers the selected year alone. No earlier years are fetched for it.
            strTitle = "(c) Details of Zero rated supplies and Deemed exports made ";
            iAssYear = int.Parse(QueryParams["AssYear"]);
            year = "F.Y.:" + iAssYear.ToString() + "-" + Convert.ToString(iAssYear + 1);


            // sheetno is set to 3 before the matching Add call below. This works because nothing
            // indexes the sheet until after the Add.
            sheetno = 3;

            xlApp.Worksheets.Add();
            // This sheet has five columns, so icol becomes 5. The heading rows' wrap, fill and
            // borders, and the row-2 title merge, span A–E. Row 1 is still merged across A–M by
            // the fixed range below.
            icol = 5;
            xlApp.Worksheets[sheetno].Name = "Zero rated";
            // The year is parsed from the query string again. It is used for the single fetch
            // below.
            iAssYear = int.Parse(QueryParams["AssYear"]);
            cell = "A1"; cutilname = cutilname + " (" + year + ")";
            xlApp.Worksheets[sheetno].Cells.Font.Name = "Arial";
            xlApp.Worksheets[sheetno].Cells.Font.Size = 10;
            xlApp.Worksheets[sheetno].Cells[cell].Value = cutilname;
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Range[1, 1, 1, 13].Merge();
            cell = "A2";
            xlApp.Worksheets[sheetno].Cells.Font.Name = "Arial";
            xlApp.Worksheets[sheetno].Cells.Font.Size = 10;
            xlApp.Worksheets[sheetno].Cells[cell].Value = strTitle;
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            irow = 2;
            xlApp.Worksheets[sheetno].Range[irow, 1, irow, icol].Merge();
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignGeneral;
            irow++;

            // This sheet has its own widths, with a wider description column than on the other two
            // sheets.
            xlApp.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(20);
            xlApp.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(40);
            xlApp.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(20);
            xlApp.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
            xlApp.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(20);

            // The A3 heading is left empty. Column A holds the category labels (Exports, SEZ
            // supplies, Deemed Exports) on the first row of each group instead.
            cell = "A" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, 1].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, 1].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, 1].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, 1].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "B" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "Description of goods/services";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 2, irow, 2].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 2, irow, 2].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 2, irow, 2].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 2, irow, 2].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            // The column order differs from the first two sheets. Here C holds the HSN code, D the
            // quantity and E the value, and the data loops below write in that order.
            cell = "C" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "HSN";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 3, irow, 3].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 3, irow, 3].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 3, irow, 3].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 3, irow, 3].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "D" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "Quantity";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 4, irow, 4].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 4, irow, 4].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 4, irow, 4].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 4, irow, 4].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            cell = "E" + irow.ToString();
            xlApp.Worksheets[sheetno].Cells[cell].Value = "Value";
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Cells[irow, 5, irow, 5].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 5, irow, 5].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 5, irow, 5].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 5, irow, 5].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            // The single heading row gets the wrap, fill and outer border across A–E. This sheet
            // has no second heading row.
            xlApp.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            xlApp.Worksheets[sheetno].Range[irow, 1, irow, icol].WrapText = true;
            xlApp.Worksheets[sheetno].Range[irow, 1, irow, icol].Interior.Color = ColHeadingGrid;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            xlApp.Worksheets[sheetno].Cells[irow, 1, irow, icol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            // Data starts at row 4 on this sheet, one row higher than on the first two, because
            // there is only one heading row.
            irow++;

            // One fetch supplies all three groups. Tables 2, 3 and 4 are written one after
            // another, each continuing from the current irow, so the groups stack with no gap
            // between them.
            dst = getGetITCPAID(iAssYear);
            dtss = dst.Tables[2];
            i = 0;

            for (i = 0; i < dtss.Rows.Count; i++)
            {
                cell = "a" + irow.ToString();
                // The group label goes only on the first row of the group, and an empty table
                // writes neither a label nor any rows.
                strHeader = i == 0 ? "Exports" : "";
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, true, sheetno);

                cell = "b" + irow.ToString();
                strHeader = dtss.Rows[i]["desc"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, false, sheetno);

                cell = "c" + irow.ToString();
                strHeader = dtss.Rows[i]["hsn_sc"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                cell = "d" + irow.ToString();
                // Quantity and value come straight from the qty and txval columns as text; no sum
                // is taken on this sheet.
                strHeader = dtss.Rows[i]["qty"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                cell = "e" + irow.ToString();
                strHeader = dtss.Rows[i]["txval"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);


                irow++;
            }
            // Table 3 is the second group. Its rows start directly below the last export row.
            dtss = dst.Tables[3];
            i = 0;
            for (i = 0; i < dtss.Rows.Count; i++)
                {
                    cell = "a" + irow.ToString();
                    // Labels the first row of this group as supplies to SEZ units or developers;
                    // the rest of the group leaves column A blank.
                    strHeader = i == 0 ? "Supplies made to SEZ unit or SEZ developer" : "";
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, true, sheetno);

                    cell = "b" + irow.ToString();
                    strHeader = dtss.Rows[i]["desc"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, false, sheetno);

                    cell = "c" + irow.ToString();
                    strHeader = dtss.Rows[i]["hsn_sc"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "d" + irow.ToString();
                    strHeader = dtss.Rows[i]["qty"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                    cell = "e" + irow.ToString();
                    strHeader = dtss.Rows[i]["txval"].ToString();
                    print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);


                    irow++;
                }

            // Table 4 is the last group and is labeled as deemed exports on its first row.
            dtss = dst.Tables[4];
            i = 0;
            for (i = 0; i < dtss.Rows.Count; i++)
            {
                cell = "a" + irow.ToString();
                strHeader = i == 0 ? "Deemed Exports" : "";
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, true, sheetno);

                cell = "b" + irow.ToString();
                strHeader = dtss.Rows[i]["desc"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 0, false, sheetno);

                cell = "c" + irow.ToString();
                strHeader = dtss.Rows[i]["hsn_sc"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                cell = "d" + irow.ToString();
                strHeader = dtss.Rows[i]["qty"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);

                cell = "e" + irow.ToString();
                strHeader = dtss.Rows[i]["txval"].ToString();
                print_excelValueMultiplesheet(ref xlApp, cell, strHeader, 1, false, sheetno);


                // This increment ends the last data row on the workbook. Nothing else is written
                // after it.
                irow++;
            }


            // The workbook is serialized into memory first, so the bytes can be kept in the hidden
            // field and session state before the response is written.
            System.IO.Stream oStream = new System.IO.MemoryStream();
            // Saves in the xlWorkbookNormal format, which matches the .xls names and the ms-excel
            // content type used below.
            xlApp.SaveAs(oStream, NativeExcel.XlFileFormat.xlWorkbookNormal);
            byte[] bts;
            bts = new byte[oStream.Length];
            // The stream is rewound after saving, because the save leaves the position at the end;
            // reading without this would fill nothing into the array.
            oStream.Position = 0;
            // Reads the whole stream in one call into an array sized from its length. The length
            // is cast to int.
            oStream.Read(bts, 0, (int)oStream.Length);

            oStream.Close();
            NameValueCollection appSettings = new NameValueCollection(Request.Params);
            // The Base64 form of the bytes is stored in the hidden field. The branch below sends
            // exactly this text as the response body.
            hdnExcelData.Value = Convert.ToBase64String(bts);
            // Stores a file name, a marker value and the raw bytes under three session keys.
            // Anything reading the workbook back from the session depends on these exact key
            // names.
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = bts;
            // When UtilInstal is "1", the response body is the Base64 text instead of a binary
            // file. The method returns there and never reaches the attachment path.
            if (UtilInstal == "1")
            {
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                // Response.End stops the request by aborting the thread, so the return after it is
                // not reached in practice.
                Response.End();
                return;
            }
            string attachment;

            // The download is offered under the fixed name tmp1.xls. This differs from the name
            // stored in the session.
            attachment = "tmp1.xls";
            Response.Clear();
            // The content type is set through the property and then also added as a header, both
            // to the Excel MIME type.
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Type", "application/vnd.ms-excel");
            // The attachment disposition makes the browser save the file rather than try to
            // display it.
            Response.AddHeader("Content-Disposition", "attachment;filename=" + attachment);
            // The workbook is saved a second time, straight into the output stream, so this path
            // does not use the byte array built earlier.
            xlApp.SaveAs(Response.OutputStream);
            // Ends the response so no page markup is appended after the workbook bytes.
            Response.End();
        }
    }
}
