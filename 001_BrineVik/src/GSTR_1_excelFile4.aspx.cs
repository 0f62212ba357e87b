/*
 * Builds Excel reports that compare GSTR-9 data against reconciliation sets and streams each
 * finished workbook back in the HTTP response. Each entry method reads the GSTIN from session and
 * the year from the query string, and looks up the client's name and GSTIN. It fetches a DataSet
 * whose first three tables hold the matched, partially matched and unmatched rows, then passes the
 * same workbook and a running sheet number to one printer per table. Each printer adds a worksheet
 * and fills it at that index, so the caller's increment between calls keeps the sections apart.
 * After printing, the workbook is saved to memory, Base64-encoded, stored in session and written
 * out as the whole response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvraNia;
using System.Data;
using System.Web.Configuration;
using NativeExcel;
using System.IO;
using System.Drawing;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Produces the GSTR-2A comparison workbook, with sheets in the order unmatched, partially
    /// matched, matched, then ends the request with the Base64 text of the file as the response
    /// body.
    /// </summary>
    private void print_GSTR9_compare2a()
    {
        #region Fetch and Process Data

        // If the session has no GstCodeNo entry, ToString on the null value throws
        // NullReferenceException before any work is done.
        string gstin = Session["GstCodeNo"].ToString();
        // Convert.ToInt16 throws FormatException for a blank or non-numeric AssYear and
        // OverflowException above 32767, so the year must be a plain number such as 2019.
        int year = Convert.ToInt16(queryParams["AssYear"].ToString());

        IWorkbook book = Factory.CreateWorkbook();
        Coffice objCoffice = new Coffice();
        // The returned row must carry both Name and GSTIN columns; the printed GSTIN comes from
        // this row, not from the session value used for the lookup.
        DataRow drClient = objCoffice.GetClientDetailDro("Name", gstin, 0);
        string cmpname = drClient["Name"].ToString();
        string gstinno = drClient["GSTIN"].ToString();
        int sheetno = 1;

        // The table order is the contract here: index 0 is matched, 1 is partially matched, 2 is
        // unmatched, and fewer than three tables makes the indexing below throw.
        DataSet ds = GetData_gstr9compare2a();
        DataTable dtMatched = ds.Tables[0];
        DataTable dtPartMatched = ds.Tables[1];
        DataTable dtUnMatched = ds.Tables[2];

        #endregion

        #region Excel

        // Unmatched rows are printed first so they land on the first sheet index; sheetno starts
        // at 1 because worksheet indexing here is one-based.
        print_GSTR9_compare2a_UnMatched(ref book, ref sheetno, cmpname, gstinno, year, dtUnMatched);
        // Each printer adds its own worksheet but never advances sheetno, so the caller must
        // increment it between calls or the next printer would overwrite the same sheet.
        sheetno++;
        print_GSTR9_compare2a_PartMatched(ref book, ref sheetno, cmpname, gstinno, year, dtPartMatched);
        sheetno++;
        print_GSTR9_compare2a_Matched(ref book, ref sheetno, cmpname, gstinno, year, dtMatched);

        #endregion

        #region Save

        if (book != null)
        {
            // The workbook is serialised into memory rather than to disk, so the bytes can be both
            // kept in session and sent in the response.
            System.IO.Stream fileData = new System.IO.MemoryStream();
            book.SaveAs(fileData, XlFileFormat.xlOpenXMLWorkbook);
            // The buffer is sized from the stream length, and the cast to int limits the file to
            // what fits in a single byte array.
            byte[] buffer = new byte[fileData.Length];
            // SaveAs leaves the position at the end of the stream; rewinding to 0 is needed or
            // Read would copy nothing into the buffer.
            fileData.Position = 0;
            fileData.Read(buffer, 0, (int)fileData.Length);
            fileData.Close();

            // Base64 turns the binary workbook into text so it can go into the hidden field and be
            // written with Response.Write.
            hdnExcelData.Value = Convert.ToBase64String(buffer);
            // These session entries keep the raw bytes and a file name for later requests,
            // alongside the text sent now.
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = buffer;

            // Clear drops any page markup already buffered so the body holds only the Base64 text,
            // and End stops the rest of the page lifecycle from rendering after it.
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();

        }
        #endregion
    
    }

    /// <summary>
    /// Produces the Table 4 comparison workbook by the same fetch, print and save sequence as the
    /// GSTR-2A report, differing only in its data source and in the sheet printers, which draw
    /// their heading from the query string.
    /// </summary>
    private void print_GSTR9_compare4x()
    {
        #region Fetch and Process Data

        string gstin = Session["GstCodeNo"].ToString();
        int year = Convert.ToInt16(queryParams["AssYear"].ToString());

        IWorkbook book = Factory.CreateWorkbook();
        Coffice objCoffice = new Coffice();
        DataRow drClient = objCoffice.GetClientDetailDro("Name", gstin, 0);
        string cmpname = drClient["Name"].ToString();
        string gstinno = drClient["GSTIN"].ToString();
        int sheetno = 1;

        // As with the GSTR-2A data, tables 0, 1 and 2 must be matched, partially matched and
        // unmatched in that order.
        DataSet ds = GetData_gstr9compare4x();
        DataTable dtMatched = ds.Tables[0];
        DataTable dtPartMatched = ds.Tables[1];
        DataTable dtUnMatched = ds.Tables[2];

        #endregion

        #region Excel

        // Same sheet order and the same increment between calls as the GSTR-2A report, so the
        // unmatched rows appear first.
        print_GSTR9_compare4x_UnMatched(ref book, ref sheetno, cmpname, gstinno, year, dtUnMatched);
        sheetno++;
        print_GSTR9_compare4x_PartMatched(ref book, ref sheetno, cmpname, gstinno, year, dtPartMatched);
        sheetno++;
        print_GSTR9_compare4x_Matched(ref book, ref sheetno, cmpname, gstinno, year, dtMatched);

        #endregion

        #region Save

        // The save steps match the GSTR-2A report: serialise, rewind, copy, encode, store in
        // session, then replace the response body and end the request.
        if (book != null)
        {
            System.IO.Stream fileData = new System.IO.MemoryStream();
            book.SaveAs(fileData, XlFileFormat.xlOpenXMLWorkbook);
            byte[] buffer = new byte[fileData.Length];
            fileData.Position = 0;
            fileData.Read(buffer, 0, (int)fileData.Length);
            fileData.Close();

            hdnExcelData.Value = Convert.ToBase64String(buffer);
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = buffer;

            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();

        }
        #endregion
    
    }
    
    /// <summary>
    /// Adds one worksheet named UnMatched for the GSTR-2A comparison, with a title row, a fixed
    /// heading row, a 13-column header row and one row per record of dt starting at row 4.
    /// </summary>
    private void print_GSTR9_compare2a_UnMatched(ref NativeExcel.IWorkbook book, ref int sheetno, string cmpname, string gstinno, int year, DataTable dt)
    {
        #region SetHeading

        // A new worksheet is added first, and everything below writes to Worksheets[sheetno]; the
        // caller supplies an index that points at the sheet just added.
        book.Worksheets.Add();

        int rowno = 1;
        string cellno = "A" + rowno;

        // Thirteen columns, A through M, match the thirteen header labels written below.
        int lastcol = 13;

        string heading = "8. Other ITC related information (A. ITC as per GSTR-2A (Table 3 & 5 thereof) (Compare Data with 8A)";

        // The financial-year label spans two calendar years, so year 2019 gives "F.Y.:2019-2020".
        string sheetperiod = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        // Only the local copy of cmpname changes, since the parameter is passed by value; the
        // caller's company name stays free of the period suffix for the next sheet.
        cmpname = cmpname + " (" + sheetperiod + ")";
        book.Worksheets[sheetno].Name = "UnMatched";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        // Row 1 reads like "Company (F.Y.:2019-2020) (GSTIN) ", combining name, period and GSTIN
        // in one merged title cell.
        book.Worksheets[sheetno].Cells[cellno].Value = cmpname + " (" + gstinno + ") ";
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        // The title merge spans all thirteen columns so it sits across the whole table.
        book.Worksheets[sheetno].Range[1, 1, 1, lastcol].Merge();

        rowno++;
        cellno = "A" + rowno;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellno].Value = heading;
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        // The heading row merge stops at column 10, whatever lastcol is, so this heading spans
        // only A to J.
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

        // Widths are set through row-1 cells, and each width applies to the whole column, so data
        // rows below inherit them.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(10);


        // Row 3 holds the column labels; data rows therefore start at row 4.
        rowno++;
        cellno = "A" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "GSTIN";
        cellno = "B" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Invoice Date";
        cellno = "C" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Invoice No";
        cellno = "D" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Taxable value";
        cellno = "E" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "IGST";
        cellno = "F" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "CGST";
        cellno = "G" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "SGST";
        cellno = "H" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "CESS";
        cellno = "I" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Invoice Type";
        cellno = "J" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Period";
        cellno = "K" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Filing Date";
        cellno = "L" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Rev Charge";
        cellno = "M" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Source";

        // Bold, wrapping, fill colour and borders cover only the header row from column 1 to
        // lastcol; data rows get whatever formatting print_excelValueMultiplesheet applies.
        book.Worksheets[sheetno].Range[rowno, 1, rowno, lastcol].Font.Bold = true;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, lastcol].WrapText = true;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, lastcol].Interior.Color = ColHeadingGrid;
        // Inside and top/bottom edge borders draw lines between and around the header cells; no
        // left or right outer edge is set.
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle =
           XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlInsideVertical].LineStyle =
           XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlEdgeTop].LineStyle =
            XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle =
            XlLineStyle.xlContinuous;
        #endregion

        int i = 0;
        // Rows are read through the default view, so any sort or row filter set on the table
        // controls both the order and which rows are printed.
        DataView dv = dt.DefaultView;
        string valPrint;
        DataRow dr = null;

        #region Table Data

        // An empty table skips the loop and leaves the sheet with only its title, heading and
        // header rows.
        for (i = 0; i < dv.Count; i++)
        {
            dr = dv[i].Row;
            // rowno is advanced before writing, so the first record lands on row 4, right under
            // the header.
            rowno++;

            cellno = "A" + rowno;
            valPrint = dr["ctin"].ToString();
            // The fourth argument is 0 for text columns and 1 for amount columns throughout; the
            // false and sheetno arguments are the same for every cell.
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "B" + rowno;
            // A blank invoice date, including a DBNull value, which ToString turns into an empty
            // string, stays blank; otherwise 2019-07-05 is shown as "05-Jul-19".
            valPrint = dr["idt"].ToString();
            if (valPrint.Trim() != "")
                valPrint = Convert.ToDateTime(valPrint).ToString("dd-MMM-yy");
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "C" + rowno;
            valPrint = dr["inum"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "D" + rowno;
            valPrint = dr["TxVal"].ToString();
            // Taxable value and the four tax amounts in D to H are passed with flag 1, unlike the
            // text columns.
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "e" + rowno;
            valPrint = dr["iamt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "f" + rowno;
            valPrint = dr["camt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "g" + rowno;
            valPrint = dr["samt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "H" + rowno;
            valPrint = dr["csamt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "i" + rowno;
            valPrint = dr["invtype"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "j" + rowno;
            // The period column is a month number; the text from getMonthshortFirstThree gets a
            // year suffix, so for year 2019 period 2 ends in "-2020" and period 7 ends in "-2019".
            valPrint = getMonthshortFirstThree(dr["period"].ToString()) + "-";
            // Months 1 to 3 belong to the second calendar year of the financial year; a blank or
            // non-numeric period makes Convert.ToInt16 throw and stops the whole export.
            if (Convert.ToInt16(dr["period"].ToString()) >= 1 && Convert.ToInt16(dr["period"].ToString()) <= 3)
                valPrint += Convert.ToString(year + 1);
            else
                valPrint += year.ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "k" + rowno;
            // The counter-party filing date uses a numeric month, so 2019-08-11 becomes
            // "11-08-19", unlike the invoice date's three-letter month.
            valPrint = dr["cntprtyFilingDt"].ToString();
            if (valPrint.Trim() != "")
                valPrint = Convert.ToDateTime(valPrint).ToString("dd-MM-yy");
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "L" + rowno;
            // The reverse-charge flag is passed through getYesNo before printing rather than shown
            // as stored.
            valPrint = getYesNo(dr["rchrg"].ToString());
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "M" + rowno;
            valPrint = dr["cSource"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);
        }

        #endregion
                
    }

    /// <summary>
    /// Adds one worksheet named UnMatched for the Table 4 comparison, with eleven columns
    /// identifying the party by GSTIN, place of supply and PAN plus amounts and rate, laid out like
    /// the GSTR-2A sheet with data from row 4.
    /// </summary>
    private void print_GSTR9_compare4x_UnMatched(ref NativeExcel.IWorkbook book, ref int sheetno, string cmpname, string gstinno, int year, DataTable dt)
    {
        #region SetHeading

        book.Worksheets.Add();

        int rowno = 1;
        string cellno = "A" + rowno;

        // Eleven columns, A through K, match the eleven header labels written below.
        int lastcol = 11;

        // mst_id and rowsrno must both be in the query string or ToString on the missing value
        // throws; together they pick the heading text.
        string mastertable = queryParams["mst_id"].ToString();
        string rowsrno = queryParams["rowsrno"].ToString();
        // The heading depends on the requested table and row, so all three Table 4 sheets of one
        // export share the same heading.
        string heading = get_HeadingCompare4x(mastertable, rowsrno);

        string sheetperiod = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        cmpname = cmpname + " (" + sheetperiod + ")";
        book.Worksheets[sheetno].Name = "UnMatched";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellno].Value = cmpname + " (" + gstinno + ") ";
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, lastcol].Merge();

        rowno++;
        cellno = "A" + rowno;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellno].Value = heading;
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        // As on the GSTR-2A sheet, the heading merge is fixed at columns 1 to 10, one short of
        // this sheet's eleven columns.
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);


        // Header labels in row 3 must stay in step with the column letters used in the data loop
        // below.
        rowno++;
        cellno = "A" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "GSTIN";
        cellno = "B" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "POS";
        cellno = "C" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "PAN";
        cellno = "D" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Taxable value";
        cellno = "E" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "IGST";
        cellno = "F" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "CGST";
        cellno = "G" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "SGST";
        cellno = "H" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "CESS";
        cellno = "I" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "RATE";
        cellno = "J" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Rev Charge";
        cellno = "K" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Source";

        book.Worksheets[sheetno].Range[rowno, 1, rowno, lastcol].Font.Bold = true;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, lastcol].WrapText = true;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, lastcol].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle =
           XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlInsideVertical].LineStyle =
           XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlEdgeTop].LineStyle =
            XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle =
            XlLineStyle.xlContinuous;
        #endregion

        int i = 0;
        DataView dv = dt.DefaultView;
        string valPrint;
        DataRow dr = null;

        #region Table Data

        // One spreadsheet row per view row; with no rows only the header block is written.
        for (i = 0; i < dv.Count; i++)
        {
            dr = dv[i].Row;
            rowno++;

            cellno = "A" + rowno;
            valPrint = dr["ctin"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "B" + rowno;
            // POS and PAN are printed as text with flag 0, exactly as stored.
            valPrint = dr["POS"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "C" + rowno;
            valPrint = dr["pan"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "D" + rowno;
            valPrint = dr["TxVal"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "e" + rowno;
            valPrint = dr["iamt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "f" + rowno;
            valPrint = dr["camt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "g" + rowno;
            valPrint = dr["samt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "H" + rowno;
            valPrint = dr["csamt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "I" + rowno;
            // The tax rate is passed with flag 1 like the amount columns, not as text.
            valPrint = dr["txRate"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "j" + rowno;
            // Reverse charge goes in column J here, two columns earlier than on the GSTR-2A sheet,
            // because this layout has no date, invoice-type or period columns.
            valPrint = getYesNo(dr["rchrg"].ToString());
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "k" + rowno;
            valPrint = dr["cSource"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);
        }

        #endregion
                
    }

    /// <summary>
    /// Writes the Matched sheet for the Table 4 comparison; layout, heading, widths and column
    /// mapping are the same as the unmatched printer, and only the sheet name differs.
    /// </summary>
    private void print_GSTR9_compare4x_Matched(ref NativeExcel.IWorkbook book, ref int sheetno, string cmpname, string gstinno, int year, DataTable dt)
    {
        #region SetHeading

        book.Worksheets.Add();

        int rowno = 1;
        string cellno = "A" + rowno;

        int lastcol = 11;

        string mastertable = queryParams["mst_id"].ToString();
        string rowsrno = queryParams["rowsrno"].ToString();
        // The heading comes from the same query-string values as the other Table 4 sheets, so the
        // titles agree across the workbook.
        string heading = get_HeadingCompare4x(mastertable, rowsrno);

        string sheetperiod = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        cmpname = cmpname + " (" + sheetperiod + ")";
        // Sheet names must differ within one workbook, which is why each of the three printers
        // sets its own name.
        book.Worksheets[sheetno].Name = "Matched";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellno].Value = cmpname + " (" + gstinno + ") ";
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, lastcol].Merge();

        rowno++;
        cellno = "A" + rowno;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellno].Value = heading;
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);


        rowno++;
        cellno = "A" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "GSTIN";
        cellno = "B" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "POS";
        cellno = "C" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "PAN";
        cellno = "D" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Taxable value";
        cellno = "E" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "IGST";
        cellno = "F" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "CGST";
        cellno = "G" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "SGST";
        cellno = "H" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "CESS";
        cellno = "I" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "RATE";
        cellno = "J" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Rev Charge";
        cellno = "K" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Source";

        book.Worksheets[sheetno].Range[rowno, 1, rowno, lastcol].Font.Bold = true;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, lastcol].WrapText = true;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, lastcol].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle =
           XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlInsideVertical].LineStyle =
           XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlEdgeTop].LineStyle =
            XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle =
            XlLineStyle.xlContinuous;
        #endregion

        int i = 0;
        DataView dv = dt.DefaultView;
        string valPrint;
        DataRow dr = null;

        #region Table Data

        // Rows are written from row 4 downward in default-view order, one spreadsheet row per
        // record.
        for (i = 0; i < dv.Count; i++)
        {
            dr = dv[i].Row;
            rowno++;

            cellno = "A" + rowno;
            valPrint = dr["ctin"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "B" + rowno;
            valPrint = dr["POS"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "C" + rowno;
            valPrint = dr["pan"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "D" + rowno;
            valPrint = dr["TxVal"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "e" + rowno;
            valPrint = dr["iamt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "f" + rowno;
            valPrint = dr["camt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "g" + rowno;
            valPrint = dr["samt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "H" + rowno;
            valPrint = dr["csamt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "I" + rowno;
            valPrint = dr["txRate"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "j" + rowno;
            valPrint = getYesNo(dr["rchrg"].ToString());
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "k" + rowno;
            valPrint = dr["cSource"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);
        }

        #endregion
    }

    /// <summary>
    /// Writes the Partially Matched sheet for the Table 4 comparison with the same eleven-column
    /// layout as the matched and unmatched sheets; a change to one of the three column mappings has
    /// to be repeated in the other two.
    /// </summary>
    private void print_GSTR9_compare4x_PartMatched(ref NativeExcel.IWorkbook book, ref int sheetno, string cmpname, string gstinno, int year, DataTable dt)
    {
        #region SetHeading

        book.Worksheets.Add();

        int rowno = 1;
        string cellno = "A" + rowno;

        int lastcol = 11;

        string mastertable = queryParams["mst_id"].ToString();
        string rowsrno = queryParams["rowsrno"].ToString();
        string heading = get_HeadingCompare4x(mastertable, rowsrno);

        string sheetperiod = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        cmpname = cmpname + " (" + sheetperiod + ")";
        // The name contains a space, which a worksheet name allows; it is placed between the
        // UnMatched and Matched sheets by the caller's order.
        book.Worksheets[sheetno].Name = "Partially Matched";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellno].Value = cmpname + " (" + gstinno + ") ";
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, lastcol].Merge();

        rowno++;
        cellno = "A" + rowno;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellno].Value = heading;
        book.Worksheets[sheetno].Cells[cellno].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);


        rowno++;
        cellno = "A" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "GSTIN";
        cellno = "B" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "POS";
        cellno = "C" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "PAN";
        cellno = "D" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Taxable value";
        cellno = "E" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "IGST";
        cellno = "F" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "CGST";
        cellno = "G" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "SGST";
        cellno = "H" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "CESS";
        cellno = "I" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "RATE";
        cellno = "J" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Rev Charge";
        cellno = "K" + rowno;
        book.Worksheets[sheetno].Cells[cellno].Value = "Source";

        book.Worksheets[sheetno].Range[rowno, 1, rowno, lastcol].Font.Bold = true;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, lastcol].WrapText = true;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, lastcol].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle =
           XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlInsideVertical].LineStyle =
           XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlEdgeTop].LineStyle =
            XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, lastcol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle =
            XlLineStyle.xlContinuous;
        #endregion

        int i = 0;
        DataView dv = dt.DefaultView;
        string valPrint;
        DataRow dr = null;

        #region Table Data

        // Each record fills columns A to K of its own row, using the same field-to-column mapping
        // as the other Table 4 sheets.
        for (i = 0; i < dv.Count; i++)
        {
            dr = dv[i].Row;
            rowno++;

            cellno = "A" + rowno;
            valPrint = dr["ctin"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "B" + rowno;
            valPrint = dr["POS"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "C" + rowno;
            valPrint = dr["pan"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "D" + rowno;
            valPrint = dr["TxVal"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "e" + rowno;
            valPrint = dr["iamt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "f" + rowno;
            valPrint = dr["camt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "g" + rowno;
            valPrint = dr["samt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "H" + rowno;
            valPrint = dr["csamt"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "I" + rowno;
            valPrint = dr["txRate"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 1, false, sheetno);

            cellno = "j" + rowno;
            valPrint = getYesNo(dr["rchrg"].ToString());
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);

            cellno = "k" + rowno;
            valPrint = dr["cSource"].ToString();
            print_excelValueMultiplesheet(ref book, cellno, valPrint, 0, false, sheetno);
        }

        #endregion
    }
}
