/*
 * Builds a one-sheet Excel workbook for the zero-rated supplies section of a GST return and sends
 * it back on the current HTTP response. PrintDetailsofZeroratedsupplies reads the client name and
 * GSTIN, writes a title row, a heading row and a bordered, shaded five-column header. It then
 * fills one block of rows from each of three tables of a DataSet fetched for the assessment year,
 * using a shared row counter. The finished workbook is serialised once into memory for the hidden
 * field and session, and is either returned as Base64 text or streamed again as an .xls download,
 * depending on UtilInstal.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Specialized;
using EvraNia;
using System.Web.SessionState;


using Microsoft.Practices.EnterpriseLibrary.Data;
using NativeExcel;
using System.IO;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page,IRequiresSessionState
{
    /// <summary>
    /// Lays out the whole sheet and ends the response, so it should be the last work the page does.
    /// The caller must have set sCodeNo and an AssYear query value first.
    /// </summary>
    private void PrintDetailsofZeroratedsupplies()
    {
        Coffice Cuff = new Coffice();
        DataRow clietdt;

        // The client row supplies both the title text ("Name") and the GSTIN shown in brackets on
        // row 1.
        clietdt = Cuff.GetClientDetailDro("Name", sCodeNo, 0);
        String Class1 = clietdt["Name"].ToString();
        String GST_Reg_NUmber1 = clietdt["GSTIN"].ToString();

        // All output goes to this one sheet index. Linecnt is reused as the loop counter for each
        // of the three data blocks.
        int sheet = 1;
        int Linecnt = 0;
        // A non-numeric AssYear makes int.Parse throw before any workbook is created.
        int year1 = int.Parse(QueryParams["AssYear"]);



        string print_str = "";

        IWorkbook book = Factory.CreateWorkbook();

        string heading = "(c) Details of Zero rated supplies and Deemed exports made ";
        // The year becomes a financial-year span; for example, year1 = 2017 gives
        // "F.Y.:2017-2018".
        string heading2 = "F.Y.:" + year1.ToString() + "-" + Convert.ToString(year1 + 1);

        if (book != null)
        {
            book.Worksheets.Add();
            int cols = 5;

            string WordToWrite = "A1";
            // Row 1 ends up as name, then the year span, then the GSTIN, e.g. "Acme
            // (F.Y.:2017-2018) (GSTIN) ".
            Class1 = Class1 + " (" + heading2 + ")";
            book.Worksheets[sheet].Cells.Font.Name = "Arial";
            book.Worksheets[sheet].Cells.Font.Size = 10;
            book.Worksheets[sheet].Cells[WordToWrite].Value = Class1 + " (" + GST_Reg_NUmber1 + ") ";
            book.Worksheets[sheet].Cells[WordToWrite].Font.Bold = true;
            // The title is merged across 13 columns. The heading on row 2 is merged only across
            // the five data columns (cols).
            book.Worksheets[sheet].Range[1, 1, 1, 13].Merge();

            WordToWrite = "A2";
            book.Worksheets[sheet].Cells.Font.Name = "Arial";
            book.Worksheets[sheet].Cells.Font.Size = 10;
            book.Worksheets[sheet].Cells[WordToWrite].Value = heading;
            book.Worksheets[sheet].Cells[WordToWrite].Font.Bold = true;

            // row tracks the next row to write. The heading takes row 2, the column headers row 3,
            // and data starts on row 4.
            int row = 2;
            book.Worksheets[sheet].Range[row, 1, row, cols].Merge();
            book.Worksheets[sheet].Cells[row, 1, row, cols].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            row++;

            // Widths are set through row-1 cells, but each setting applies to the whole column A
            // to E.
            book.Worksheets[sheet].Cells["A1"].ColumnWidth = Convert.ToDouble(40);
            book.Worksheets[sheet].Cells["B1"].ColumnWidth = Convert.ToDouble(40);
            book.Worksheets[sheet].Cells["C1"].ColumnWidth = Convert.ToDouble(20);
            book.Worksheets[sheet].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheet].Cells["E1"].ColumnWidth = Convert.ToDouble(20);

            // Column A's header is left blank because that column only carries the section label
            // on the first row of each block.
            WordToWrite = "A" + row.ToString();
            book.Worksheets[sheet].Cells[WordToWrite].Value = "";
            book.Worksheets[sheet].Cells[WordToWrite].Font.Bold = true;

            book.Worksheets[sheet].Cells[row, 1, row, 1].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 1, row, 1].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 1, row, 1].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 1, row, 1].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;

            WordToWrite = "B" + row.ToString();
            book.Worksheets[sheet].Cells[WordToWrite].Value = "Description of goods/services";
            book.Worksheets[sheet].Cells[WordToWrite].Font.Bold = true;

            book.Worksheets[sheet].Cells[row, 2, row, 2].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 2, row, 2].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 2, row, 2].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 2, row, 2].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;

            WordToWrite = "C" + row.ToString();
            book.Worksheets[sheet].Cells[WordToWrite].Value = "HSN";
            book.Worksheets[sheet].Cells[WordToWrite].Font.Bold = true;

            book.Worksheets[sheet].Cells[row, 3, row, 3].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 3, row, 3].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 3, row, 3].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 3, row, 3].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;

            WordToWrite = "D" + row.ToString();
            book.Worksheets[sheet].Cells[WordToWrite].Value = "Quantity";
            book.Worksheets[sheet].Cells[WordToWrite].Font.Bold = true;

            book.Worksheets[sheet].Cells[row, 4, row, 4].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 4, row, 4].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 4, row, 4].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 4, row, 4].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;

            WordToWrite = "E" + row.ToString();
            book.Worksheets[sheet].Cells[WordToWrite].Value = "Value";
            book.Worksheets[sheet].Cells[WordToWrite].Font.Bold = true;
            book.Worksheets[sheet].Cells[row, 5, row, 5].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 5, row, 5].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 5, row, 5].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 5, row, 5].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;


            book.Worksheets[sheet].Cells[WordToWrite].Font.Bold = true;
            // After each header cell gets its own border, the whole header row is wrapped, shaded
            // with ColHeadingGrid and bordered again as one range.
            book.Worksheets[sheet].Range[row, 1, row, cols].WrapText = true;
            book.Worksheets[sheet].Range[row, 1, row, cols].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheet].Cells[row, 1, row, cols].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 1, row, cols].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 1, row, cols].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[row, 1, row, cols].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
            row++;

            DataSet retsheetDS;
            DataTable tblSalesCaptions;
            // Tables at indexes 2, 3 and 4 of this DataSet feed the three blocks. Each must have
            // desc, hsn_sc, qty and txval columns, or the column lookups throw.
            retsheetDS = getGetITCPAID(year1);

            tblSalesCaptions = retsheetDS.Tables[2];
            for (Linecnt = 0; Linecnt < tblSalesCaptions.Rows.Count; Linecnt++)
            {
                WordToWrite = "a" + row.ToString();
                // The section label goes only on the block's first row, and later rows get an
                // empty column A. A table with no rows writes neither the label nor any row, and
                // row does not move.
                print_str = Linecnt == 0 ? "Exports" : "";

                // Columns A and B are passed mflag 0 and C to E mflag 1, which tells the writer to
                // handle them as text or as numbers.
                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 0, false, sheet);

                WordToWrite = "b" + row.ToString();
                print_str = tblSalesCaptions.Rows[Linecnt]["desc"].ToString();

                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 0, false, sheet);

                WordToWrite = "c" + row.ToString();
                print_str = tblSalesCaptions.Rows[Linecnt]["hsn_sc"].ToString();
                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 1, false, sheet);

                WordToWrite = "d" + row.ToString();
                print_str = tblSalesCaptions.Rows[Linecnt]["qty"].ToString();
                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 1, false, sheet);

                WordToWrite = "e" + row.ToString();
                print_str = tblSalesCaptions.Rows[Linecnt]["txval"].ToString();
                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 1, false, sheet);

                row++;
            }

            // This block starts on whatever row the previous loop left in row, so the blocks stack
            // with no gap between them.
            tblSalesCaptions = retsheetDS.Tables[3];
            for (Linecnt = 0; Linecnt < tblSalesCaptions.Rows.Count; Linecnt++)
            {
                WordToWrite = "a" + row.ToString();
                // Same layout as the first block, with its own label on its first row only.
                print_str = Linecnt == 0 ? "Supplies made to SEZ unit or SEZ developer" : "";

                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 0, false, sheet);

                WordToWrite = "b" + row.ToString();
                print_str = tblSalesCaptions.Rows[Linecnt]["desc"].ToString();

                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 0, false, sheet);

                WordToWrite = "c" + row.ToString();
                print_str = tblSalesCaptions.Rows[Linecnt]["hsn_sc"].ToString();
                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 1, false, sheet);

                WordToWrite = "d" + row.ToString();
                print_str = tblSalesCaptions.Rows[Linecnt]["qty"].ToString();
                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 1, false, sheet);
                WordToWrite = "e" + row.ToString();
                print_str = tblSalesCaptions.Rows[Linecnt]["txval"].ToString();
                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 1, false, sheet);

                row++;
            }

            // This block's rows come last. The data region ends at the final value of row minus
            // one.
            tblSalesCaptions = retsheetDS.Tables[4];
            for (Linecnt = 0; Linecnt < tblSalesCaptions.Rows.Count; Linecnt++)
            {
                WordToWrite = "a" + row.ToString();
                print_str = Linecnt == 0 ? "Deemed Exports" : "";

                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 0, false, sheet);

                WordToWrite = "b" + row.ToString();
                print_str = tblSalesCaptions.Rows[Linecnt]["desc"].ToString();

                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 0, false, sheet);

                WordToWrite = "c" + row.ToString();
                print_str = tblSalesCaptions.Rows[Linecnt]["hsn_sc"].ToString();
                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 1, false, sheet);

                WordToWrite = "d" + row.ToString();
                print_str = tblSalesCaptions.Rows[Linecnt]["qty"].ToString();
                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 1, false, sheet);

                WordToWrite = "e" + row.ToString();
                print_str = tblSalesCaptions.Rows[Linecnt]["txval"].ToString();
                print_excelValueMultiplesheet(ref book, WordToWrite, print_str, 1, false, sheet);

                row++;
            }
 
            // The workbook is saved in the legacy .xls format into memory so its bytes can go into
            // the hidden field and the session.
            Stream MyStream = new MemoryStream();

            book.SaveAs(MyStream, XlFileFormat.xlWorkbookNormal);

            // Position is reset to 0 because SaveAs leaves the stream at its end, and a read from
            // there would return no bytes.
            byte[] Barr = new byte[MyStream.Length];
            MyStream.Position = 0;

            MyStream.Read(Barr, 0, (int)MyStream.Length);
            MyStream.Close();

            NameValueCollection Params = new NameValueCollection(Request.Params);
            // The same bytes are kept three ways: Base64 in hdnExcelData, raw in
            // Session["ExcelExcel"], and with the name and type markers in the other two session
            // keys.
            hdnExcelData.Value = Convert.ToBase64String(Barr);
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = Barr;
            // When UtilInstal is "1", the response body is only the Base64 text of the workbook,
            // not a file download.
            if (UtilInstal == "1")
            {


                // Clear drops any page markup already buffered, so the body holds only the Base64
                // text. Response.End then stops page processing.
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
                return;
            }
            else
            {
                // The download name here differs from the one stored in Session["sFilename"].
                string file = "tmp1.xls";
                Response.Clear();
                Response.ContentType = "application/vnd.ms-excel";
                Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                Response.AddHeader("Content-Disposition", "attachment;filename=" + file);
                // The book is serialised a second time, straight to the output stream, rather than
                // reusing Barr.
                book.SaveAs(Response.OutputStream);
                Response.End();
            }

        }
    }

    /// <summary>
    /// Writes one value into cell s at font size 9 and always puts thin borders on all four sides,
    /// even when no value is written.
    /// </summary>
    void print_excelValueMultiplesheetWithLine(ref IWorkbook book, string s, string printstr, int mflag, bool bold, int sheet)
    {
        string print_str = printstr;
        decimal amt = 0;
        book.Worksheets[sheet].Cells[s].Font.Size = 9;
        // With mflag 0 the text goes in unchanged, even if it looks like a number, so those cells
        // stay text in Excel.
        if (mflag == 0) book.Worksheets[sheet].Cells[s].Value = print_str;

        else if (print_str.Trim() != "")
        {
            try
            {
                // Text is parsed with the current culture. For example, "1234.5" is stored as the
                // number 1234.5 and shown as 1,234.50.
                amt = Convert.ToDecimal(print_str);
                book.Worksheets[sheet].Cells[s].Value = amt; book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
            }
            catch
            {
                // When parsing fails, a lone "-" becomes an empty cell and any other text is
                // written as is. With a nonzero mflag and a blank string, the cell's value is
                // never set.
                if (print_str.Trim() == "-") book.Worksheets[sheet].Cells[s].Value = "";
                else book.Worksheets[sheet].Cells[s].Value = print_str; book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
            }

        }


        // bold only turns bold on; passing false leaves any existing bold on the cell.
        if (bold) book.Worksheets[sheet].Cells[s].Font.Bold = true;

        book.Worksheets[sheet].Cells[s].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet].Cells[s].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet].Cells[s].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet].Cells[s].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
    }
 
}
