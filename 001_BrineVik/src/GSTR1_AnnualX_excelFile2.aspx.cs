/*
 * Turns a DataSet of SEZ supply invoices into a NativeExcel workbook and returns it to the browser
 * as Base64 text. ShowExcelB2BDateStatewiseSEZYear reads the year and period range from the query
 * string and fetches the data. It has ShowBtBStateRatewiseSEZ_year fill the workbook, then saves
 * it to an in-memory OpenXML file that goes into a hidden field, session state and the response
 * body. ShowBtBStateRatewiseSEZ fills two sheets from the first table of the DataSet: rows with
 * ex_tp '01' go to a with-GST sheet that has IGST and CESS columns, and rows with ex_tp '02' go to
 * a without-GST sheet that stops at taxable value. Both sheets share the company name taken from
 * the session's GST code and a period label built from the query string, and each ends in a totals
 * row.
 */
using NativeExcel;
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvraNia;
using System.Drawing;
using GSTRJson;

public partial class BrineVik_GSTR1_excelFile2 : System.Web.UI.Page
{
    /// <summary>
    /// Entry point for the yearly export. AssYear, periodfrom and periodto must all be in the query
    /// string, because calling ToString on a missing one throws NullReferenceException before any
    /// data is fetched.
    /// </summary>
    private void ShowExcelB2BDateStatewiseSEZYear()
    {
        // AssYear must fit a 16-bit integer: a non-numeric value throws FormatException, and one
        // outside -32768 to 32767 throws OverflowException.
        short i = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        string strPeriodFrom = Request.QueryString["periodfrom"].ToString();
        string strPeriodTo = Request.QueryString["periodto"].ToString();

        // The "b2b" argument and the period bounds go to the query helper unchanged.
        DataSet ds = GetInvoiceStateRatewiseyearSEZ(i, strPeriodFrom, strPeriodTo, "b2b");
        IWorkbook book = Factory.CreateWorkbook();
        // When either the workbook or the data is null, the method returns without touching the
        // response.
        if (book != null && ds != null)
        {
            // Sheet index 1 is passed as the first sheet the builder fills, and the workbook goes
            // by ref so the builder works on this same object.
            ShowBtBStateRatewiseSEZ_year(ds, ref book,1 , strPeriodFrom, strPeriodTo);

            // The workbook is saved as an OpenXML package into memory. The stream is then rewound
            // to the start so all of it is copied into a byte array of exactly its length.
            Stream stream = new MemoryStream();
            book.SaveAs(stream, XlFileFormat.xlOpenXMLWorkbook);
            byte[] buf = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(buf, 0, (int)stream.Length);
            stream.Close();

            // The bytes are used in two forms: as Base64 in the hidden field and the response
            // body, and as raw bytes in Session["ExcelExcel"].
            hdnExcelData.Value = Convert.ToBase64String(buf);
            // Session["sFilename"] and Session["sXLVal"] are set alongside the raw bytes.
            Session["sFilename"] = ("clt.xls");
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = buf;
            // Clear discards any buffered page output, so the body holds only the Base64 text.
            // Response.End then ends the request by raising ThreadAbortException, so no later page
            // code runs in this request.
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();
        }

    }    
    /// <summary>
    /// Fills two sheets from ds.Tables[0]. The sheet at index sheetno gets the ex_tp '01' rows, and
    /// the sheet at index 2 gets the ex_tp '02' rows. The sheetno argument affects only the first
    /// sheet, because the variable is set to 2 before the second block.
    /// </summary>
    private void ShowBtBStateRatewiseSEZ(DataSet ds, ref IWorkbook book,int sheetno)
    {
        // Session["GstCodeNo"] must be set. The company name on both sheets is the Name column of
        // the client row looked up by that code.
        string gstCode = Session["GstCodeNo"].ToString();
        Coffice co = new Coffice();
        DataRow drClt = co.GetClientDetailDro("Name", gstCode, 0);
        string hcompany = drClt["Name"].ToString();
        string company = hcompany;
               
        // A sheet is added before anything is written to Worksheets[sheetno]. The index is not
        // taken from the Add call, so the caller's sheetno has to match the position of the new
        // sheet.
        book.Worksheets.Add();        
        string cellRef = "A1";
        book.Worksheets[sheetno].Name = "SEZ_withGST";
        // Font settings on Cells apply to the whole sheet, and the later size-9 settings on the
        // same range come after this size-10 one.
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[cellRef].Value = company;
        book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

        cellRef = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellRef].Value = "Details of supply made to sez unit/developer with payment of GST";
        book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

        // The year and period id are read again from the query string here. Only the period label
        // on row 3 uses them.
        short intyr = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        string strPeriodid = Request.QueryString["periodid"].ToString();

        cellRef = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        string strPeriod = "Period: " + getMonthshortFirstThree(strPeriodid);
        // Period ids 1 to 3 get the following year. With AssYear 2023, periodid "2" ends the label
        // with ", 2024", while periodid "7" ends it with ", 2023". The text before the comma comes
        // from getMonthshortFirstThree.
        if(strPeriodid=="1" || strPeriodid=="2" || strPeriodid=="3")
            strPeriod = strPeriod + ", " + Convert.ToString(intyr + 1);
        else
            strPeriod = strPeriod + ", " + Convert.ToString(intyr );
        book.Worksheets[sheetno].Cells[cellRef].Value = strPeriod;
        book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

        // colLast 10 is column J, the rightmost column of this sheet. Every heading, fill and
        // border range below ends there.
        int colLast = 10;
        // Width belongs to the whole column, so setting it through the row-1 cells sizes columns A
        // to J for every row.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(30);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
        // Row 4 holds a caption band over the two tax columns. Column headings go on row 5, and
        // invoice data starts at row 6.
        int rowno = 4;

      
            cellRef = "I" + rowno.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellRef].Value = "Total Tax";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;
            book.Worksheets[sheetno].Cells[cellRef].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[rowno, 9, rowno, 10].Merge();
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;
                      
            book.Worksheets[sheetno].Range[rowno, 9, rowno, colLast].WrapText = true;
            // The heading fill covers A4 to J4 even though only I4 to J4 has text. The border
            // calls that follow draw only the outline of I4 to J4.
            book.Worksheets[sheetno].Range[rowno, 1, rowno, colLast].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno].Cells[rowno, 9, rowno, colLast].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 9, rowno, colLast].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 9, rowno, colLast].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 9, rowno, colLast].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

            rowno++;
            // The headings on row 5 match, column by column, the values written for each invoice
            // below.
            cellRef = "A" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "GSTIN";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "B" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "Name";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "C" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "D" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "Invoice No";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "E" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "Shipping Bill No";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "F" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "Shipping Bill Date";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "G" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "Invoice Value";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "H" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "Taxable Value";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "I" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "IGST";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "J" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "CESS";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            book.Worksheets[sheetno].Range[rowno, 1, rowno, colLast].WrapText = true;
            book.Worksheets[sheetno].Range[rowno, 1, rowno, colLast].Interior.Color = ColHeadingGrid;
            // The xlEdge borders draw the outer rectangle of A5 to J5, not lines between the
            // individual heading cells.
            book.Worksheets[sheetno].Cells[rowno, 1, rowno, colLast].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 1, rowno, colLast].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 1, rowno, colLast].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 1, rowno, colLast].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

           int  intI = 0;
            string strinvdate = "";
            string strsbdate = "";
            string strVal = "";

            // Only the first table of the DataSet is read, and both sheets filter this same table.
            DataTable dt = ds.Tables[0];
            // Select keeps rows whose ex_tp is the text '01' and sorts them by idt in ascending
            // order. With no match the loop is skipped, and the sheet shows only headings plus a
            // totals row of 0.00 on row 6.
            DataRow[] dr = dt.Select("ex_tp='01'", "idt");

            // The running totals for the with-GST sheet are kept as decimal. Nothing is rounded
            // until the totals row formats them.
            decimal tIgst = 0;
            decimal tCess = 0;
            decimal tTaxval = 0;
            decimal tVAl = 0;
            for (intI = 0; intI < dr.Length; intI++)
            {
                strinvdate = "";
                // A date is left blank when the column's text is empty, which includes DBNull. Any
                // other value must parse as a date, or Convert.ToDateTime throws FormatException.
                // ToShortDateString uses the current culture's pattern.
                if (dr[intI]["idt"].ToString() != "") strinvdate = Convert.ToDateTime(dr[intI]["idt"].ToString()).ToShortDateString();
                strsbdate = "";
                if (dr[intI]["sbdt"].ToString() != "") strsbdate = Convert.ToDateTime(dr[intI]["sbdt"].ToString()).ToShortDateString();

                rowno++;
                cellRef = "A" + rowno.ToString();
                strVal = dr[intI]["ctin"].ToString();
                // Text columns are written with mode 0 and amounts with mode 1. The last argument
                // is false for invoice rows and true for the totals row.
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);

                cellRef = "B" + rowno.ToString();
                strVal = dr[intI]["cname"].ToString();
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);

                cellRef = "C" + rowno.ToString();
                strVal = strinvdate;
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);

                cellRef = "D" + rowno.ToString();
                strVal = dr[intI]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);

                cellRef = "E" + rowno.ToString();
                strVal = dr[intI]["sbnum"].ToString();
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);

                cellRef = "F" + rowno.ToString();
                strVal = strsbdate;
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);

                cellRef = "G" + rowno.ToString();
                strVal = dr[intI]["VAL"].ToString();
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 1, false,sheetno);
                // Each amount is written as its source text and also added to its total. An empty
                // or DBNull amount makes Convert.ToDecimal throw FormatException, so every
                // matching row needs VAL, txval, igst and cess.
                tVAl = tVAl + Convert.ToDecimal(dr[intI]["VAL"].ToString());


                cellRef = "H" + rowno.ToString();
                strVal = dr[intI]["txval"].ToString();
                tTaxval = tTaxval + Convert.ToDecimal(dr[intI]["txval"].ToString());
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 1, false,sheetno);

                cellRef = "I" + rowno.ToString();
                strVal = dr[intI]["igst"].ToString();
                tIgst = tIgst + Convert.ToDecimal(dr[intI]["igst"].ToString());
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 1, false,sheetno);


                cellRef = "j" + rowno.ToString();
                strVal = dr[intI]["cess"].ToString();
                tCess = tCess + Convert.ToDecimal(dr[intI]["cess"].ToString());
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 1, false,sheetno);

            }

            // The totals row comes right after the last invoice. For example, three matching
            // invoices fill rows 6 to 8 and the totals go on row 9.
            rowno++;
            cellRef = "A" + rowno.ToString();
            strVal = "";
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);
            cellRef = "B" + rowno.ToString();
            strVal = "";
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);
            cellRef = "C" + rowno.ToString();
            strVal = "";
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);
            cellRef = "D" + rowno.ToString();
            strVal = "";
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);
            cellRef = "E" + rowno.ToString();
            strVal = "";
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);
            cellRef = "F" + rowno.ToString();
            strVal = "Total";
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, true,sheetno);
            cellRef = "G" + rowno.ToString();
            // The "#####0.00" format always gives two decimals and at least one integer digit,
            // with no grouping separator. So 1234.5 prints as 1234.50 and 0 prints as 0.00.
            strVal = tVAl.ToString("#####0.00");
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 1, true,sheetno);

            cellRef = "H" + rowno.ToString();
            strVal = tTaxval.ToString("#####0.00");
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 1, true,sheetno);

            cellRef = "I" + rowno.ToString();
            strVal = tIgst.ToString("#####0.00");
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 1, true,sheetno);

            cellRef = "j" + rowno.ToString();
            strVal = tCess.ToString("#####0.00");
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 1, true,sheetno);


            // Only G to J, the amount columns, get the total fill and outline. F holds the "Total"
            // caption outside that box.
            book.Worksheets[sheetno].Range[rowno, 7, rowno, colLast].Interior.Color = ColGridTotal;
            book.Worksheets[sheetno].Cells[rowno, 7, rowno, colLast].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 7, rowno, colLast].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 7, rowno, colLast].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 7, rowno, colLast].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

            //export without GST

            sheetno = 2;
            // The second sheet is always at index 2, whatever sheetno was passed. It reuses the
            // company name and the period label built for the first sheet.
            book.Worksheets.Add();
            cellRef = "A1";
            book.Worksheets[sheetno].Name = "SEZ_withoutGST";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 10;
            book.Worksheets[sheetno].Cells[cellRef].Value = company;
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "A2";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellRef].Value = "Details of supply made to sez unit/developer without payment of GST" ;
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "A3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellRef].Value = strPeriod;
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;


            // colLast 8 ends this sheet at column H. Rows for this sheet have no IGST or CESS
            // columns, so it also has no "Total Tax" band.
            colLast = 8;
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(20);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(30);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
            book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
            book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);

            // Without the tax band, the headings sit on row 4 and invoices start on row 5, one row
            // higher than on the first sheet.
            rowno = 3;
            rowno++;
            cellRef = "A" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "GSTIN";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "B" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "Name";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "C" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "D" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "Invoice No";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "E" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "Shipping Bill No";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "F" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "Shipping Bill Date";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "G" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "Invoice Value";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

            cellRef = "H" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cellRef].Value = "Taxable Value";
            book.Worksheets[sheetno].Cells[cellRef].Font.Bold = true;

           

            // As on the first sheet, the fill and the outer border cover the whole heading row,
            // here A4 to H4.
            book.Worksheets[sheetno].Range[rowno, 1, rowno, colLast].WrapText = true;
            book.Worksheets[sheetno].Range[rowno, 1, rowno, colLast].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno].Cells[rowno, 1, rowno, colLast].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 1, rowno, colLast].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 1, rowno, colLast].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 1, rowno, colLast].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        

            intI = 0;
            strinvdate = "";
            strsbdate = "";
            strVal = "";

            // Uses the same filter and sort as the first sheet, but for ex_tp '02'. The dt table
            // and the dr variable are reused.
            dr = dt.Select("ex_tp='02'", "idt");

            // Only the two totals this sheet writes are reset. tIgst and tCess keep their
            // first-sheet values but are not written here.
            tTaxval = 0;
            tVAl = 0;
            for (intI = 0; intI < dr.Length; intI++)
            {
                strinvdate = "";
                if (dr[intI]["idt"].ToString() != "") strinvdate = Convert.ToDateTime(dr[intI]["idt"].ToString()).ToShortDateString();
                strsbdate = "";
                if (dr[intI]["sbdt"].ToString() != "") strsbdate = Convert.ToDateTime(dr[intI]["sbdt"].ToString()).ToShortDateString();

                rowno++;
                cellRef = "A" + rowno.ToString();
                strVal = dr[intI]["ctin"].ToString();
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);

                cellRef = "B" + rowno.ToString();
                strVal = dr[intI]["cname"].ToString();
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);

                cellRef = "C" + rowno.ToString();
                strVal = strinvdate;
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);

                cellRef = "D" + rowno.ToString();
                strVal = dr[intI]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);

                cellRef = "E" + rowno.ToString();
                strVal = dr[intI]["sbnum"].ToString();
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);

                cellRef = "F" + rowno.ToString();
                strVal = strsbdate;
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);

                cellRef = "G" + rowno.ToString();
                strVal = dr[intI]["VAL"].ToString();
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 1, false,sheetno);
                // The rule from the first sheet applies here too: an empty or DBNull VAL or txval
                // throws while being summed.
                tVAl = tVAl + Convert.ToDecimal(dr[intI]["VAL"].ToString());


                cellRef = "H" + rowno.ToString();
                strVal = dr[intI]["txval"].ToString();
                tTaxval = tTaxval + Convert.ToDecimal(dr[intI]["txval"].ToString());
                print_excelValueMultiplesheet(ref book, cellRef, strVal, 1, false,sheetno);  

            }

            // On the second sheet's totals row, A to E are blank, F holds the caption, and G and H
            // hold the sums formatted as on the first sheet.
            rowno++;
            cellRef = "A" + rowno.ToString();
            strVal = "";
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);
            cellRef = "B" + rowno.ToString();
            strVal = "";
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);
            cellRef = "C" + rowno.ToString();
            strVal = "";
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);
            cellRef = "D" + rowno.ToString();
            strVal = "";
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);
            cellRef = "E" + rowno.ToString();
            strVal = "";
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, false,sheetno);
            cellRef = "F" + rowno.ToString();
            strVal = "Total";
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 0, true,sheetno);
            cellRef = "G" + rowno.ToString();
            strVal = tVAl.ToString("#####0.00");
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 1, true,sheetno);

            cellRef = "H" + rowno.ToString();
            strVal = tTaxval.ToString("#####0.00");
            print_excelValueMultiplesheet(ref book, cellRef, strVal, 1, true,sheetno);

           
            // The total fill and outline cover G and H, the only amount columns on this sheet.
            book.Worksheets[sheetno].Range[rowno, 7, rowno, colLast].Interior.Color = ColGridTotal;
            book.Worksheets[sheetno].Cells[rowno, 7, rowno, colLast].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 7, rowno, colLast].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 7, rowno, colLast].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 7, rowno, colLast].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
       
    }
    
}
