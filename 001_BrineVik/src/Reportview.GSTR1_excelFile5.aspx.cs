/*
 * Builds a one-sheet Excel report for a client of HSN-wise taxable value, GST payable, credit
 * utilised and cash paid, and sends it to the browser. It covers the assessment year from the
 * query string and up to two earlier years. The sheet is laid out top to bottom: a title row, a
 * heading row, a two-row column header, then one block of data rows per year, with the next free
 * row carried in iRow throughout. Each year's figures come from getGetITCPAID: its first table
 * supplies the per-HSN rows, and its second and sixth tables decide and supply the cash-paid
 * columns. The finished workbook is turned into bytes and kept in a hidden field and in session,
 * then written out as Base64 text or as an .xls attachment, depending on UtilInstal.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Data;
using System.IO;
using EvraNia;

using NativeExcel;

using System.Drawing;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
    /// <summary>
    /// Depends on the page members sCodeNo, QueryParams, ColHeadingGrid, hdnExcelData and
    /// UtilInstal. When a workbook is created, the method ends the response itself with
    /// Response.End, so page processing stops there for this request.
    /// </summary>
    void PrintHSNWisetaxpaid()
    {
        EvraNia.Coffice obj = new EvraNia.Coffice();
        // The client row is looked up by sCodeNo. Only its Name and GSTIN columns are used, and
        // both go into the title in A1.
        DataRow dr = obj.GetClientDetailDro("Name", sCodeNo,0);
        string clientname = dr["Name"].ToString();
        string gstno = dr["GSTIN"].ToString();


        // Every cell write below targets worksheet index 1. Changing this value moves the whole
        // report, headers and data alike, to another sheet.
        int iSheetNo = 1;
        // int.Parse throws if AssYear is not a whole number, and it does so before any workbook
        // exists. The value is the first year of the financial year: 2019 gives the period text
        // "F.Y.:2019-2020".
        int iYear = int.Parse(QueryParams["AssYear"]);

        // sTitle is reused as the text for every data cell passed to
        // print_excelValueMultiplesheet, and it is reassigned before each call.
        string sTitle = "";

        string sHeading = "(a) HSN-Wise details of value of goods supplied and ITC paid for (3 years)";
        String sPeriod = "F.Y.:" + iYear.ToString() + "-" + Convert.ToString(iYear + 1);


        IWorkbook workbook = Factory.CreateWorkbook();

        // If CreateWorkbook returns null, the method writes no sheet, sets no session values and
        // leaves the response untouched.
        if (workbook != null)
        {
            // A sheet is added before any formatting is applied, and all later calls reach the
            // sheet through index iSheetNo.
            workbook.Worksheets.Add();

            // no_col is the report width of 13 columns, A to M. The row-2 merge and the fills and
            // outer borders on rows 3 and 4 span this many columns, while the row-1 merge uses the
            // literal 13.
            int no_col = 13;


            string sRange = "A1";

            // The period is appended to the name first and the GSTIN after it. A client "ABC" with
            // year 2019 and GSTIN "G" gives "ABC (F.Y.:2019-2020) (G) " in A1.
            clientname = clientname + " (" + sPeriod + ")";

            // Font name and size are set on the whole sheet's cells, so every cell written later,
            // including data rows, is Arial 10.
            workbook.Worksheets[iSheetNo].Cells.Font.Name = "Arial";
            workbook.Worksheets[iSheetNo].Cells.Font.Size = 10;

            workbook.Worksheets[iSheetNo].Cells[sRange].Value = clientname + " (" + gstno + ") ";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;

            // Merges A1:M1 so the title spans the full width of the report.
            workbook.Worksheets[iSheetNo].Range[1, 1, 1,13].Merge();

            sRange = "A2";
            workbook.Worksheets[iSheetNo].Cells.Font.Name = "Arial";
            workbook.Worksheets[iSheetNo].Cells.Font.Size = 10;
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = sHeading;
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;

            // iRow holds the row being written. Every block after this reads it and moves it
            // forward, which keeps the header rows and the year blocks in order with no gaps.
            int iRow = 2;

            // The heading is merged across A2:M2 and left-aligned.
            workbook.Worksheets[iSheetNo].Range[iRow, 1, iRow, no_col].Merge();
            workbook.Worksheets[iSheetNo].Cells[iRow, 1, iRow, no_col].HorizontalAlignment = XlHAlign.xlHAlignLeft;
          

            // Row 3 holds the top-level column headers.
            iRow++;

            // Widths set on the row-1 cells apply to whole columns. A to M get 7, 35, 20, 10, 20,
            // 15, 15, 15, 10, 10, 15, 10 and 10 characters.
            workbook.Worksheets[iSheetNo].Cells["A1"].ColumnWidth = Convert.ToDouble(7);
            workbook.Worksheets[iSheetNo].Cells["B1"].ColumnWidth = Convert.ToDouble(35);
            workbook.Worksheets[iSheetNo].Cells["C1"].ColumnWidth = Convert.ToDouble(20);
            workbook.Worksheets[iSheetNo].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
            workbook.Worksheets[iSheetNo].Cells["E1"].ColumnWidth = Convert.ToDouble(20);
            workbook.Worksheets[iSheetNo].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
            workbook.Worksheets[iSheetNo].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
            workbook.Worksheets[iSheetNo].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
            workbook.Worksheets[iSheetNo].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
            workbook.Worksheets[iSheetNo].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
            workbook.Worksheets[iSheetNo].Cells["K1"].ColumnWidth = Convert.ToDouble(15);
            workbook.Worksheets[iSheetNo].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
            workbook.Worksheets[iSheetNo].Cells["M1"].ColumnWidth = Convert.ToDouble(10);


            // Columns A to E have a header cell only in row 3. Row 4 below them gets no text, and
            // each of these cells is given its own four-edge border.
            sRange = "A" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "Period";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            // The four edges are set one call at a time. The row-wide border calls further down
            // draw only the outer edges of the whole A:M range, not the lines between cells.
            workbook.Worksheets[iSheetNo].Cells[iRow, 1, iRow, 1].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 1, iRow, 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 1, iRow, 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 1, iRow, 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            sRange = "B" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "Name and Description of goods";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Cells[iRow, 2, iRow, 2].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 2, iRow, 2].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 2, iRow, 2].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 2, iRow, 2].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            sRange = "C" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "Taxable value of goods";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Cells[iRow, 3, iRow, 3].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 3, iRow, 3].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 3, iRow, 3].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 3, iRow, 3].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            

            sRange = "D" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "HSN code";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Cells[iRow, 4, iRow, 4].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 4, iRow, 4].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 4, iRow, 4].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 4, iRow, 4].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            sRange = "E" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "GST payble/paid";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Cells[iRow, 5, iRow, 5].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 5, iRow, 5].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 5, iRow, 5].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 5, iRow, 5].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;


            // F3 is the group header over the four credit-utilised columns F to I, whose own
            // headings go in row 4.
            sRange = "F" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "Total credit utilized";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            // The merge uses an A1-style range string (F3:I3 when iRow is 3), while the borders
            // address the same cells by numbers 6 to 9.
            workbook.Worksheets[iSheetNo].Cells["f"+ iRow.ToString()+":I"+ iRow.ToString()].Merge();
            workbook.Worksheets[iSheetNo].Cells[iRow, 6, iRow, 9].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 6, iRow, 9].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 6, iRow, 9].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 6, iRow, 9].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            // J3 is the group header over the four cash-paid columns J to M. The data loops fill
            // these columns only from the sixth table of the data set.
            sRange = "J" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "Net GST paid in cash (GST-PMT-06)";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Cells[sRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            workbook.Worksheets[iSheetNo].Cells["j" + iRow.ToString() + ":m" + iRow.ToString()].Merge();
            workbook.Worksheets[iSheetNo].Cells[iRow, 10, iRow, 13].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 10, iRow, 13].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 10, iRow, 13].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 10, iRow, 13].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;


            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            // Formatting for all of row 3: wrapped text so the long headings fit the widths set
            // above, the ColHeadingGrid fill, and an outer border round A3:M3.
            workbook.Worksheets[iSheetNo].Range[iRow, 1,iRow, no_col].WrapText = true;
            workbook.Worksheets[iSheetNo].Range[iRow, 1, iRow, no_col].Interior.Color = ColHeadingGrid;
            workbook.Worksheets[iSheetNo].Cells[iRow, 1, iRow, no_col].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 1, iRow, no_col].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 1, iRow, no_col].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 1, iRow, no_col].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            iRow++;
            sRange = "F" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "CGST";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Cells[iRow, 6, iRow, 6].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 6, iRow, 6].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 6, iRow, 6].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 6, iRow, 6].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            sRange = "G" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "SGST/UTST";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Cells[iRow, 7, iRow, 7].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 7, iRow, 7].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 7, iRow, 7].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 7, iRow, 7].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
           
            sRange = "H" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "IGST";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Cells[iRow, 8, iRow, 8].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 8, iRow, 8].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 8, iRow, 8].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 8, iRow, 8].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
          
            sRange = "I" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "CESS";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Cells[iRow, 9, iRow, 9].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 9, iRow, 9].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 9, iRow, 9].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 9, iRow, 9].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;


            // J to M repeat the same four tax heads for cash paid, so J pairs with F, K with G, L
            // with H and M with I.
            sRange = "j" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "CGST";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Cells[iRow, 10, iRow, 10].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 10, iRow, 10].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 10, iRow, 10].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 10, iRow, 10].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            
            sRange = "k" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "SGST/UTST";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Cells[iRow, 11, iRow, 11].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 11, iRow, 11].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 11, iRow, 11].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 11, iRow, 11].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            sRange = "l" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "IGST";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Cells[iRow, 12, iRow, 12].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 12, iRow, 12].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 12, iRow, 12].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 12, iRow, 12].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
           
            sRange = "m" + iRow.ToString();
            workbook.Worksheets[iSheetNo].Cells[sRange].Value = "CESS";
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Cells[iRow, 13, iRow, 13].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 13, iRow, 13].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 13, iRow, 13].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 13, iRow, 13].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            // Row 4 gets the same wrap, fill and outer border as row 3, so the two header rows
            // read as one block.
            workbook.Worksheets[iSheetNo].Cells[sRange].Font.Bold = true;
            workbook.Worksheets[iSheetNo].Range[iRow, 1, iRow, no_col].WrapText = true;
            workbook.Worksheets[iSheetNo].Range[iRow, 1, iRow, no_col].Interior.Color = ColHeadingGrid;
            workbook.Worksheets[iSheetNo].Cells[iRow, 1, iRow, no_col].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 1, iRow, no_col].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 1, iRow, no_col].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNo].Cells[iRow, 1, iRow, no_col].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            // Data rows start at row 5.
            iRow++;

            // getGetITCPAID returns the data set for one year. Tables[0] has one row per HSN line
            // and is read by the column names desc, txval, hsn_sc, samt, camt, iamt, csamt and the
            // four columns ending in "used".
            DataSet ds = getGetITCPAID(iYear);
            DataTable gst1 = ds.Tables[0];
            // IGstcess is true only when Tables[1] has no rows, and only then are the J to M
            // cash-paid columns filled, from Tables[5].
            bool IGstcess = false;
            if (ds.Tables[1].Rows.Count == 0)
                IGstcess = true;

            int i = 0;
            decimal Tot = 0;
            // Each row of Tables[0] becomes one sheet row. A year with no rows adds nothing at
            // all: no label, no figures and no cash-paid values.
            for (i = 0; i < gst1.Rows.Count; i++)
            {
                sRange = "a" + iRow.ToString();
                // The year label goes in column A of a block's first row only, and A stays blank
                // on the rows after it. Year1 is the AssYear itself.
                sTitle = (i == 0 ? "Year1" : "");
                // In every call in this method, the fourth argument is 0 for columns A and B and 1
                // for columns C to M.
                print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 0, false, iSheetNo); 

                sRange = "b" + iRow.ToString();
                sTitle = gst1.Rows[i]["desc"].ToString();
                print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 0, false, iSheetNo);


                sRange = "c" + iRow.ToString();
                // Values are passed as their ToString text, and print_excelValueMultiplesheet
                // decides how each cell stores them.
                sTitle = gst1.Rows[i]["txval"].ToString();
                print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);


                sRange = "d" + iRow.ToString();
                sTitle = gst1.Rows[i]["hsn_sc"].ToString();
                print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                // Column E is the sum of samt, camt, iamt and csamt, each converted with CDec. For
                // example, 900, 900, 0 and 0 give 1800. Tot is overwritten, not added to, for each
                // row, so E is a per-row figure and not a running total.
                Tot = CDec(gst1.Rows[i]["samt"].ToString());
                Tot += CDec(gst1.Rows[i]["camt"].ToString());
                Tot += CDec(gst1.Rows[i]["iamt"].ToString());
                Tot += CDec(gst1.Rows[i]["csamt"].ToString());

                sRange = "e" + iRow.ToString();
                sTitle = Tot.ToString();
                print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                sRange = "f" + iRow.ToString();
                sTitle = gst1.Rows[i]["cgstused"].ToString();
                print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                sRange = "g" + iRow.ToString();
                sTitle = gst1.Rows[i]["sgstused"].ToString();
                print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                sRange = "h" + iRow.ToString();
                sTitle = gst1.Rows[i]["igstused"].ToString();
                print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                sRange = "i" + iRow.ToString();
                sTitle = gst1.Rows[i]["cessused"].ToString();
                print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                // The cash-paid figures are one set per year, so they are written on the block's
                // first row only, and the rows after it leave J to M empty.
                if (IGstcess && i==0)
                {
                    // Only row 0 of Tables[5] is read, by the columns CGST, SGST, IGST and Cess.
                    DataTable IGSTreport = ds.Tables[5];

                    sRange = "j" + iRow.ToString();
                    sTitle = IGSTreport.Rows[0]["CGST"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    sRange = "k" + iRow.ToString();
                    sTitle = IGSTreport.Rows[0]["SGST"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    sRange = "l" + iRow.ToString();
                    sTitle = IGSTreport.Rows[0]["IGST"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    sRange = "m" + iRow.ToString();
                    sTitle = IGSTreport.Rows[0]["Cess"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);
                }

                iRow++;
            }

            // Year2 is the year before AssYear. iYear is lowered whether or not the block below
            // runs, and the Year3 check depends on that.
            iYear -= 1;

            // Earlier years are added only while iYear is above 2016. AssYear 2019 gives 2019,
            // 2018 and 2017. AssYear 2018 gives 2018 and 2017, because the Year3 check sees 2016
            // and skips. AssYear 2017 or earlier gives only Year1.
            if (iYear> 2016)
            {
                // Follows the same steps as the Year1 loop, reusing ds, gst1 and IGstcess. Its
                // rows continue from wherever the Year1 block left iRow.
                ds = getGetITCPAID(iYear);
                gst1 = ds.Tables[0];
                IGstcess = false;
                if (ds.Tables[1].Rows.Count == 0)
                    IGstcess = true;

                Tot = 0;
                for (i = 0; i < gst1.Rows.Count; i++)
                {
                    sRange = "a" + iRow.ToString();
                    // Year2 rows carry the label "Year2" in column A of their first row only.
                    sTitle = (i == 0 ? "Year2" : "");
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 0, false, iSheetNo);

                    sRange = "b" + iRow.ToString();
                    sTitle = gst1.Rows[i]["desc"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 0, false, iSheetNo);


                    sRange = "c" + iRow.ToString();
                    sTitle = gst1.Rows[i]["txval"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);


                    sRange = "d" + iRow.ToString();
                    sTitle = gst1.Rows[i]["hsn_sc"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    Tot = CDec(gst1.Rows[i]["samt"].ToString());
                    Tot += CDec(gst1.Rows[i]["camt"].ToString());
                    Tot += CDec(gst1.Rows[i]["iamt"].ToString());
                    Tot += CDec(gst1.Rows[i]["csamt"].ToString());

                    sRange = "e" + iRow.ToString();
                    sTitle = Tot.ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    sRange = "f" + iRow.ToString();
                    sTitle = gst1.Rows[i]["cgstused"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    sRange = "g" + iRow.ToString();
                    sTitle = gst1.Rows[i]["sgstused"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    sRange = "h" + iRow.ToString();
                    sTitle = gst1.Rows[i]["igstused"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    sRange = "i" + iRow.ToString();
                    sTitle = gst1.Rows[i]["cessused"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    // Cash-paid figures for Year2 come from this year's own Tables[1] check and
                    // Tables[5], not from Year1's data set.
                    if (IGstcess && i == 0)
                    {
                        DataTable IGSTreport = ds.Tables[5];

                        sRange = "j" + iRow.ToString();
                        sTitle = IGSTreport.Rows[0]["CGST"].ToString();
                        print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                        sRange = "k" + iRow.ToString();
                        sTitle = IGSTreport.Rows[0]["SGST"].ToString();
                        print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                        sRange = "l" + iRow.ToString();
                        sTitle = IGSTreport.Rows[0]["IGST"].ToString();
                        print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                        sRange = "m" + iRow.ToString();
                        sTitle = IGSTreport.Rows[0]["Cess"].ToString();
                        print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);
                    }

                    iRow++;
                }
            }

            // Year3 is two years before AssYear and uses the same 2016 cut-off.
            iYear -= 1;

            if (iYear > 2016)
            {
                ds = getGetITCPAID(iYear);
                gst1 = ds.Tables[0];
                IGstcess = false;
                if (ds.Tables[1].Rows.Count == 0)
                    IGstcess = true;

                Tot = 0;
                for (i = 0; i < gst1.Rows.Count; i++)
                {
                    sRange = "a" + iRow.ToString();
                    // Year3 rows start directly under the last Year2 row, or under the last Year1
                    // row if Year2 added none.
                    sTitle = (i == 0 ? "Year3" : "");
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 0, false, iSheetNo);

                    sRange = "b" + iRow.ToString();
                    sTitle = gst1.Rows[i]["desc"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 0, false, iSheetNo);


                    sRange = "c" + iRow.ToString();
                    sTitle = gst1.Rows[i]["txval"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);


                    sRange = "d" + iRow.ToString();
                    sTitle = gst1.Rows[i]["hsn_sc"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    Tot = CDec(gst1.Rows[i]["samt"].ToString());
                    Tot += CDec(gst1.Rows[i]["camt"].ToString());
                    Tot += CDec(gst1.Rows[i]["iamt"].ToString());
                    Tot += CDec(gst1.Rows[i]["csamt"].ToString());

                    sRange = "e" + iRow.ToString();
                    sTitle = Tot.ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    sRange = "f" + iRow.ToString();
                    sTitle = gst1.Rows[i]["cgstused"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    sRange = "g" + iRow.ToString();
                    sTitle = gst1.Rows[i]["sgstused"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    sRange = "h" + iRow.ToString();
                    sTitle = gst1.Rows[i]["igstused"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    sRange = "i" + iRow.ToString();
                    sTitle = gst1.Rows[i]["cessused"].ToString();
                    print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                    // The same first-row-only rule applies to Year3's cash-paid columns.
                    if (IGstcess && i == 0)
                    {
                        DataTable IGSTreport = ds.Tables[5];

                        sRange = "j" + iRow.ToString();
                        sTitle = IGSTreport.Rows[0]["CGST"].ToString();
                        print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                        sRange = "k" + iRow.ToString();
                        sTitle = IGSTreport.Rows[0]["SGST"].ToString();
                        print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                        sRange = "l" + iRow.ToString();
                        sTitle = IGSTreport.Rows[0]["IGST"].ToString();
                        print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);

                        sRange = "m" + iRow.ToString();
                        sTitle = IGSTreport.Rows[0]["Cess"].ToString();
                        print_excelValueMultiplesheet(ref workbook, sRange, sTitle, 1, false, iSheetNo);
                    }

                    iRow++;
                }
            }

            // The workbook is saved once into memory in the xlExcel8 format, which is the binary
            // .xls format matching the .xls file names used below.
            MemoryStream getStream = new MemoryStream();
            workbook.SaveAs(getStream, XlFileFormat.xlExcel8);
            
            // The stream is rewound to position 0 and then copied into getContent in one read of
            // its full length.
            byte[] getContent = new Byte[getStream.Length];
            getStream.Position = 0;
            getStream.Read(getContent, 0, (int)getStream.Length);
            getStream.Close();

            // The file's Base64 text is kept in hdnExcelData, and the raw bytes go into session
            // under ExcelExcel, along with the fixed name clt.xls and the ExcelReport marker.
            hdnExcelData.Value = System.Convert.ToBase64String(getContent);

            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = getContent;

            // When UtilInstal is "1", the response body is the Base64 text of the file rather than
            // the binary file, so the receiver gets text that decodes to the .xls bytes.
            if (UtilInstal == "1")
            {
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                // Response.End stops the page's processing once the Base64 text is written.
                Response.End();
            }
            else
            {
                // Otherwise the workbook is saved a second time, straight to the response stream,
                // as an attachment named tmp1.xls with the Excel content type. The bytes prepared
                // above are not what this branch sends.
                string fileName = "tmp1.xls";
                Response.Clear();
                Response.ContentType = "application/vnd.ms-excel";
                Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                Response.AddHeader("Content-Disposition", "attachment;filename=" + fileName);
                workbook.SaveAs(Response.OutputStream);
                Response.End();
            }
        }
    }
}
