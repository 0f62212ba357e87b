/*
 * Fills one worksheet of an already opened NativeExcel workbook with a table of outward supplies
 * grouped by HSN code, followed by a bold total line. The caller's DataSet supplies the data. Its
 * first table gives the GSTIN and the names for the header block. Its third table gives one sheet
 * row per data row. A few header cells are copied from class members gstr9filed, gstr9arndata and
 * gstr9arn rather than from the DataSet, so whatever those hold at call time is what the sheet
 * shows. Nothing is saved or returned here; the caller keeps working with the same workbook
 * afterwards.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Drawing;
using NativeExcel;
using GstReporting;


public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Writes into the workbook passed by reference and changes it in place. AssYear only builds
    /// the year text in C5. The ds argument must hold at least three tables, or the indexing below
    /// throws before any cell is written.
    /// </summary>
    public void print_GSTR9POINT17_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {
        // Despite its name, this value is only ever used as the worksheet index, so every write in
        // this method goes to Worksheets[11].
        int RowCount = 11;
        // Table 0 feeds the header, and table 2 feeds the HSN rows and totals.
        DataTable DT = ds.Tables[0];
        DataTable dt1 = ds.Tables[1];
        DataTable dt2 = ds.Tables[2];
        string GstNo = "", LegalName = "", TradeName = "", financialyear = "";
        // Builds a two-year label from the assessment year, for example 2019 gives "2019-2020".
        financialyear = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        // With an empty header table the three fields stay as empty strings, and blank header
        // cells are still written rather than skipping the writes.
        if (DT.Rows.Count > 0)
        {
            GstNo = DT.Rows[0]["GSTIN"].ToString();
            LegalName = DT.Rows[0]["LegalNamePAN"].ToString();
            TradeName = DT.Rows[0]["TradeName"].ToString();

        }

        // Each header value goes to a fixed cell address, so the template sheet must already have
        // its labels laid out to match C4, E4, G4, C5, E5, G5, C6 and E6.
        string excelCell = "C4";
        book.Worksheets[RowCount].Cells[excelCell].Value = GstNo;
        excelCell = "E4";
        book.Worksheets[RowCount].Cells[excelCell].Value = LegalName;
        excelCell = "G4";
        book.Worksheets[RowCount].Cells[excelCell].Value = TradeName;
        excelCell = "C5";
        book.Worksheets[RowCount].Cells[excelCell].Value = financialyear;
        excelCell = "E6";
        // The date written is the server's current day, formatted day first, for example
        // 05/03/2024, and not a date taken from the data.
        book.Worksheets[RowCount].Cells[excelCell].Value = System.DateTime.Today.ToString("dd/MM/yyyy");
        excelCell = "E5";
        // These three values come from class members, not from the DataSet, so they must be
        // assigned before this method is called or the cells show whatever those members currently
        // hold.
        book.Worksheets[RowCount].Cells[excelCell].Value = gstr9filed;
        excelCell = "C6";
        book.Worksheets[RowCount].Cells[excelCell].Value = gstr9arndata;
        excelCell = "G5";
        book.Worksheets[RowCount].Cells[excelCell].Value = gstr9arn;

        // Recolours the block spanning rows 3 to 6 and columns 2 to 12, which covers every header
        // cell written above, so the header shows black text on a light yellow fill.
        book.Worksheets[RowCount].Range[3, 2, 6, 12].Font.Color = Color.Black;
        book.Worksheets[RowCount].Range[3, 2, 6, 12].Interior.Color = Color.LightYellow;

        int m = 0;

        clspcommon FCommon = new clspcommon();

        // Row pointer for the HSN table. It is incremented before each write, so the first data
        // row lands on sheet row 9. With three rows in table 2, data goes to rows 9, 10 and 11 and
        // the total line to row 12. With no rows, the total line lands on row 9 with all totals at
        // zero.
        int RC = 8;
        // Running totals for the bold total line. They are summed per row inside the loop and
        // written only after it ends.
        decimal _totLTaxableValue=0, _totLIGST=0, _totLCGST=0, _totLSGST=0, _totLCESS=0;
        for (m = 0; m < dt2.Rows.Count; m++)
        {
            RC++;
            excelCell = "B" + RC.ToString();
            // Every cell in a data row gets all four edges set to a continuous line, so the table
            // shows a full grid. Changing the column range means repeating the same four border
            // lines for each new cell.
            book.Worksheets[RowCount].Cells[excelCell].Value = dt2.Rows[m]["HSNCode"].ToString();
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

            excelCell = "C" + RC.ToString();
            book.Worksheets[RowCount].Cells[excelCell].Value = dt2.Rows[m]["DESC"].ToString();
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            //D
            excelCell = "D" + RC.ToString();
            book.Worksheets[RowCount].Cells[excelCell].Value = dt2.Rows[m]["uqc"].ToString();
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;


            //E
            excelCell = "E" + RC.ToString();
            decimal tqty = 0;
            // A blank quantity is written as 0. Otherwise the text ".0000" is removed before
            // parsing, so "12.0000" becomes "12", while "12.5000" has no exact match and parses as
            // 12.5. decimal.Parse follows the current culture, and any other non-numeric text
            // throws and stops the whole sheet.
            if(dt2.Rows[m]["totQuantity"].ToString().Trim()!="")  tqty= decimal.Parse( dt2.Rows[m]["totQuantity"].ToString().Trim().Replace(".0000", "")); 
           
            book.Worksheets[RowCount].Cells[excelCell].Value = tqty;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

            //F
            excelCell = "F" + RC.ToString();
            decimal tot_tval = 0;
            // A blank or whitespace-only value gives 0. Any other text goes through
            // Convert.ToDecimal and throws if it is not a number, which aborts the rest of the
            // sheet.
            if(dt2.Rows[m]["txval"].ToString().Trim()!="")tot_tval= Convert.ToDecimal(dt2.Rows[m]["txval"].ToString());
            book.Worksheets[RowCount].Cells[excelCell].Value = tot_tval;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

            //G
            excelCell = "G" + RC.ToString();
            // Column G is written as an empty but bordered cell on every data row, so the grid
            // stays unbroken between the taxable value in F and the rate in H.
            book.Worksheets[RowCount].Cells[excelCell].Value = "";
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

            //H
            excelCell = "H" + RC.ToString();
            decimal tot_rate = 0;
            // The rate is copied as a plain number, for example 18 stays 18, and is not converted
            // to a fraction or summed in the total line.
            if(dt2.Rows[m]["txrate"].ToString().Trim()!="")tot_rate= Convert.ToDecimal(dt2.Rows[m]["txrate"].ToString());
            book.Worksheets[RowCount].Cells[excelCell].Value = tot_rate;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

            //I
            excelCell = "I" + RC.ToString();
            decimal tot_iamt = 0;
            if(dt2.Rows[m]["iamt"].ToString().Trim()!="")tot_iamt= Convert.ToDecimal(dt2.Rows[m]["iamt"].ToString());
            book.Worksheets[RowCount].Cells[excelCell].Value = tot_iamt;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

            //J
            excelCell = "J" + RC.ToString();
            decimal tot_camt = 0;
            if(dt2.Rows[m]["camt"].ToString().Trim()!="")tot_camt= Convert.ToDecimal(dt2.Rows[m]["camt"].ToString());
            book.Worksheets[RowCount].Cells[excelCell].Value = tot_camt;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

            //K
            excelCell = "K" + RC.ToString();
            decimal tot_samt = 0;
            if(dt2.Rows[m]["samt"].ToString().Trim()!="")tot_samt= Convert.ToDecimal(dt2.Rows[m]["samt"].ToString());

            book.Worksheets[RowCount].Cells[excelCell].Value = tot_samt;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

            //L
            excelCell = "L" + RC.ToString();
            decimal tot_cessamt = 0;
            if(dt2.Rows[m]["CessAmt"].ToString().Trim()!="")tot_cessamt= Convert.ToDecimal(dt2.Rows[m]["CessAmt"].ToString());

            book.Worksheets[RowCount].Cells[excelCell].Value = tot_cessamt;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

            // Totals are built from the raw column text through CDec, separately from the parsed
            // values written to the cells. So the total line matches the column cells only as far
            // as CDec treats the same text the same way. Quantity and rate are not added to any
            // total.
            _totLTaxableValue += CDec(dt2.Rows[m]["txval"].ToString());
            _totLCGST += CDec(dt2.Rows[m]["camt"].ToString());
            _totLSGST +=CDec(dt2.Rows[m]["samt"].ToString());
            _totLIGST +=CDec(dt2.Rows[m]["iamt"].ToString());
            _totLCESS += CDec(dt2.Rows[m]["CessAmt"].ToString());
        }

        //Total line
        RC++;
        // The total line sits one row below the last data row and uses the same bordered grid.
        // Only C gets a label, and only F, I, J, K and L get values.
        excelCell = "B" + RC.ToString();
        book.Worksheets[RowCount].Cells[excelCell].Value = "";
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        excelCell = "C" + RC.ToString();
        // The label and every amount in this row are bold so the total line stands apart from the
        // data rows above it.
        book.Worksheets[RowCount].Cells[excelCell].Value = "Total";
        book.Worksheets[RowCount].Cells[excelCell].Font.Bold=true;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        //D
        excelCell = "D" + RC.ToString();
        book.Worksheets[RowCount].Cells[excelCell].Value = "";
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;


        //E
        excelCell = "e" + RC.ToString();
        // Columns D, E, G and H in the total line are written as empty strings, so those cells
        // stay blank while keeping their borders.
        book.Worksheets[RowCount].Cells[excelCell].Value = "";
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        //F
        excelCell = "f" + RC.ToString();
        // Column F gets the sum of txval across all data rows, for example 1000.00 and 2500.50
        // give 3500.50.
        book.Worksheets[RowCount].Cells[excelCell].Value = _totLTaxableValue;
        book.Worksheets[RowCount].Cells[excelCell].Font.Bold = true;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        //G
        excelCell = "G" + RC.ToString();
        book.Worksheets[RowCount].Cells[excelCell].Value = "";
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        //H
        excelCell = "H" + RC.ToString();
        book.Worksheets[RowCount].Cells[excelCell].Value = "";
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        //I
        excelCell = "I" + RC.ToString();
        // The four tax totals go into the same columns as their per-row amounts: IGST under I,
        // CGST under J, SGST under K and cess under L.
        book.Worksheets[RowCount].Cells[excelCell].Value = _totLIGST;
        book.Worksheets[RowCount].Cells[excelCell].Font.Bold = true;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        //J
        excelCell = "J" + RC.ToString();
        book.Worksheets[RowCount].Cells[excelCell].Value = _totLCGST;
        book.Worksheets[RowCount].Cells[excelCell].Font.Bold = true;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        //K
        excelCell = "K" + RC.ToString();
        book.Worksheets[RowCount].Cells[excelCell].Value = _totLSGST;
        book.Worksheets[RowCount].Cells[excelCell].Font.Bold = true;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        //L
        excelCell = "L" + RC.ToString();
        // The cess total is the last write, and the method ends without saving the workbook.
        // Saving or streaming the file is left to the caller, which still holds the same book
        // reference.
        book.Worksheets[RowCount].Cells[excelCell].Value = _totLCESS;
        book.Worksheets[RowCount].Cells[excelCell].Font.Bold = true;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[RowCount].Cells[excelCell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

    }
}
