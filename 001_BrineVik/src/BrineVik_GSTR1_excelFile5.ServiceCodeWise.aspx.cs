/*
 * Builds a one-sheet Excel report of GST service-code-wise figures and sends it back to the
 * browser. For each code it lists taxable value, tax payable, credit used and net cash paid, for
 * the requested financial year and up to two earlier years. The client name and GSTIN come from a
 * Coffice lookup and form the title. Two header rows follow, then one data block per year, in
 * descending order. Each block uses a getGetITCPAID dataset: one sheet row per row of Tables[1],
 * and Tables[5] row 0 beside the block's first row, with the shared row counter rno carrying on
 * across blocks. The finished workbook goes to memory, to a hidden field as base64 and to session
 * state, and the response ends as base64 text or as an .xls attachment, depending on UtilInstal.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvraNia;
using NativeExcel;
using System.IO;
using System.Collections.Specialized;
using System.Drawing;
using Ionic.Zip;
using System.Data;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
    /// <summary>
    /// Export the GST service-code-wise details of services supplied and ITC paid to Excel
    /// </summary>

    private void PrintGSTservicecodewise()
    {
        // Coffice is used only for the client lookup below. The row it returns must carry both a
        // Name and a GSTIN column, or the DataRow indexers on the next lines throw before any
        // workbook exists.
        EvraNia.Coffice co = new EvraNia.Coffice(); ;

        // The lookup is keyed by the page's sCodeNo. A null row here makes the next line throw a
        // NullReferenceException, so nothing is built or sent.
        DataRow r = co.GetClientDetailDro("Name", sCodeNo, 0); //Name    
        string pCompName = r["Name"].ToString(); ;
        string pGSTNo = r["GSTIN"].ToString();

        // Every write below targets worksheet index 1. That includes each
        // print_excelValueMultiplesheet call, which receives it as its last argument, so any
        // change to the target sheet must be made here.
        int pSheetNo = 1;

        // The starting financial year comes from the query parameters. int.Parse throws on a
        // missing or non-numeric value, so the page fails before any layout is done. The same
        // variable is decremented later to pick the two earlier year blocks, so its value changes
        // during the method.
        int AssYear = int.Parse(QueryParams["AssYear"]);
         // Scratch text for each data cell, reassigned before every print_excelValueMultiplesheet
         // call; it is set to an empty string when a cell should stay blank.
         string sText = "";

        IWorkbook oWb;
        oWb = Factory.CreateWorkbook();

        // Title text written to row 2, merged and centred across columns A to M.
        string Headline6 = "(b) GST Service code-wise details of value of services supplied and ITC paid for (3 years)";

        // Financial-year label built from the start year and the next one. For example, AssYear
        // 2019 gives "F.Y.:2019-2020". It is computed before AssYear is decremented, so it always
        // names the requested year.
        string Headline8 = "F.Y.:" + AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        // All layout, data and response writing sit inside this check. If no workbook is created,
        // no file or text is written and no Response.End is reached in this method.
        if (oWb != null)
        {
            oWb.Worksheets.Add();
            // Last report column: 13 is column M, matching the A to M merges and the thirteen
            // column widths set below. Adding a column means changing this value as well as the
            // widths and merges.
            int colto = 13;
            string strText = "A1";

            // Row 1 text is built in two steps: the year label here, then the GSTIN on the cell
            // write. For example, "<name> (F.Y.:2019-2020) (<GSTIN>) ".
            pCompName = pCompName + " (" + Headline8 + ")";


            // The font is applied to the whole Cells collection of the sheet rather than to single
            // cells.
            oWb.Worksheets[pSheetNo].Cells.Font.Name = "Arial";
            oWb.Worksheets[pSheetNo].Cells.Font.Size = 10;
            oWb.Worksheets[pSheetNo].Cells[strText].Value = pCompName + " (" + pGSTNo + ") ";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            // Row 1 is merged across A to M, but unlike row 2 it is not given centred alignment.
            oWb.Worksheets[pSheetNo].Range[1, 1, 1, 13].Merge();

            strText = "A2";

            oWb.Worksheets[pSheetNo].Cells.Font.Name = "Arial";
            oWb.Worksheets[pSheetNo].Cells.Font.Size = 10;
            oWb.Worksheets[pSheetNo].Cells[strText].Value = Headline6;
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;

            // rno always holds the next sheet row to write. It starts at 2 for the title, and each
            // rno++ moves down one row: row 3 and row 4 hold the two header rows, and data begins
            // at row 5.
            int rno = 2;

            // Merge first, then centre the merged span, so the title sits in the middle of columns
            // A to M.
            oWb.Worksheets[pSheetNo].Range[rno, 1, rno, colto].Merge();
            oWb.Worksheets[pSheetNo].Cells[rno, 1, rno, colto].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            rno++;

            // Widths are set through row-1 cells but size whole columns. B (35) is the widest
            // because it holds the service description; D, I, J, L and M are narrow at 10.
            oWb.Worksheets[pSheetNo].Cells["A1"].ColumnWidth = Convert.ToDouble(7);
            oWb.Worksheets[pSheetNo].Cells["B1"].ColumnWidth = Convert.ToDouble(35);
            oWb.Worksheets[pSheetNo].Cells["C1"].ColumnWidth = Convert.ToDouble(20);
            oWb.Worksheets[pSheetNo].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
            oWb.Worksheets[pSheetNo].Cells["E1"].ColumnWidth = Convert.ToDouble(20);
            oWb.Worksheets[pSheetNo].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
            oWb.Worksheets[pSheetNo].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
            oWb.Worksheets[pSheetNo].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
            oWb.Worksheets[pSheetNo].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
            oWb.Worksheets[pSheetNo].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
            oWb.Worksheets[pSheetNo].Cells["K1"].ColumnWidth = Convert.ToDouble(15);
            oWb.Worksheets[pSheetNo].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
            oWb.Worksheets[pSheetNo].Cells["M1"].ColumnWidth = Convert.ToDouble(10);

            strText = "A" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "Period";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[rno, 1, rno, 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 1, rno, 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 1, rno, 1].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 1, rno, 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            strText = "B" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "Name and Description of service";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[rno, 2, rno, 2].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 2, rno, 2].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 2, rno, 2].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 2, rno, 2].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            strText = "C" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "Taxable value of service";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[rno, 3, rno, 3].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 3, rno, 3].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 3, rno, 3].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 3, rno, 3].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            strText = "D" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "GST ST code";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[rno, 4, rno, 4].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 4, rno, 4].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 4, rno, 4].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 4, rno, 4].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            strText = "E" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "GST payble/paid";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[rno, 5, rno, 5].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 5, rno, 5].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 5, rno, 5].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 5, rno, 5].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            strText = "F" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "Total credit utilized";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[strText].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            // F3:I3 is merged so the credit caption spans the four credit-used columns, and left
            // alignment is set on F before the merge.
            oWb.Worksheets[pSheetNo].Cells["f" + rno.ToString() + ":I" + rno.ToString()].Merge();
            oWb.Worksheets[pSheetNo].Cells[rno, 6, rno, 9].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 6, rno, 9].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 6, rno, 9].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 6, rno, 9].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            strText = "J" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "Net GST paid in cash (GST-PMT-06)";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[strText].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            // J3:M3 is merged the same way for the net-cash caption; the borders below box the
            // merged span as one block.
            oWb.Worksheets[pSheetNo].Cells["j" + rno.ToString() + ":m" + rno.ToString()].Merge();
            oWb.Worksheets[pSheetNo].Cells[rno, 10, rno, 13].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 10, rno, 13].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 10, rno, 13].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 10, rno, 13].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;

            // Wrap and fill apply to the full A to M span of row 3, so the long captions fit the
            // fixed column widths. ColHeadingGrid supplies the fill colour.
            oWb.Worksheets[pSheetNo].Range[rno, 1, rno, colto].WrapText = true;
            oWb.Worksheets[pSheetNo].Range[rno, 1, rno, colto].Interior.Color = ColHeadingGrid;

            // Draws an outer box around the whole A to M span of the row, in addition to the
            // per-cell borders drawn above.
            oWb.Worksheets[pSheetNo].Cells[rno, 1, rno, colto].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 1, rno, colto].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 1, rno, colto].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 1, rno, colto].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            // Second header row (row 4) holds the component heads under each merged group: CGST,
            // SGST/UTST, IGST and CESS. They appear once for credit used (F to I) and once for
            // cash paid (J to M). Columns A to E get no text on this row, only the fill and the
            // outer box.
            rno++;
            strText = "F" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "CGST";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[rno, 6, rno, 6].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 6, rno, 6].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 6, rno, 6].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 6, rno, 6].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            strText = "G" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "SGST/UTST";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[rno, 7, rno, 7].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 7, rno, 7].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 7, rno, 7].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 7, rno, 7].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            strText = "H" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "IGST";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[rno, 8, rno, 8].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 8, rno, 8].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 8, rno, 8].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 8, rno, 8].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            strText = "I" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "CESS";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[rno, 9, rno, 9].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 9, rno, 9].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 9, rno, 9].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 9, rno, 9].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            strText = "j" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "CGST";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[rno, 10, rno, 10].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 10, rno, 10].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 10, rno, 10].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 10, rno, 10].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            strText = "k" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "SGST/UTST";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[rno, 11, rno, 11].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 11, rno, 11].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 11, rno, 11].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 11, rno, 11].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            strText = "l" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "IGST";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[rno, 12, rno, 12].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 12, rno, 12].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 12, rno, 12].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 12, rno, 12].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            strText = "m" + rno.ToString();
            oWb.Worksheets[pSheetNo].Cells[strText].Value = "CESS";
            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            oWb.Worksheets[pSheetNo].Cells[rno, 13, rno, 13].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 13, rno, 13].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 13, rno, 13].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 13, rno, 13].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            oWb.Worksheets[pSheetNo].Cells[strText].Font.Bold = true;
            // Row 4 gets the same wrap, fill and outer box as row 3, so the two header rows read
            // as one shaded block.
            oWb.Worksheets[pSheetNo].Range[rno, 1, rno, colto].WrapText = true;
            oWb.Worksheets[pSheetNo].Range[rno, 1, rno, colto].Interior.Color = ColHeadingGrid;

            oWb.Worksheets[pSheetNo].Cells[rno, 1, rno, colto].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 1, rno, colto].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 1, rno, colto].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            oWb.Worksheets[pSheetNo].Cells[rno, 1, rno, colto].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            // Data starts at row 5. Rows are written one per Tables[1] row, year after year, with
            // no blank or total row between year blocks.
            rno++;
            DataSet ds = null;
  
      
                // getGetITCPAID is called once per printed year, with that year as argument. The
                // requested year is read first, so the newest year appears at the top.
                ds = getGetITCPAID(AssYear);
                // The per-code rows and their column names (desc, txval, hsn_sc, the four amounts
                // and the four used figures) must come back in Tables[1], and the year's net cash
                // paid in Tables[5].
                DataTable dt = ds.Tables[1];
                // i serves both as the loop index and as the first-row test that controls the year
                // label and the cash columns.
                int i = 0;
                decimal totamt = 0;
                for (i = 0; i < dt.Rows.Count; i++)
                {
                    strText = "a" + rno.ToString();
                    // Only a year's first row shows the label, for example "Year : 2019-2020".
                    // Later rows of the same year get an empty column A, so the label marks where
                    // each block begins.
                    sText = i == 0 ? "Year : " + AssYear.ToString() + "-" + Convert.ToString(AssYear + 1) : "";
                    // Columns A and B pass 0 as the fourth argument; columns C to M, including the
                    // hsn_sc code in D, pass 1.
                    print_excelValueMultiplesheet(ref oWb, strText, sText, 0, false, pSheetNo);

                    strText = "b" + rno.ToString();
                    sText = dt.Rows[i]["desc"].ToString();
                    print_excelValueMultiplesheet(ref oWb, strText, sText, 0, false, pSheetNo);
                    strText = "c" + rno.ToString();
                    sText = dt.Rows[i]["txval"].ToString();
                    print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                    strText = "d" + rno.ToString();
                    sText = dt.Rows[i]["hsn_sc"].ToString();
                    print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                    // Column E is this row's total tax, the sum of samt, camt, iamt and csamt
                    // through CDec. The first line assigns rather than adds, so it is per row, not
                    // a running total. For example, samt 900, camt 900, iamt 0 and csamt 0 give
                    // 1800.
                    totamt = CDec(dt.Rows[i]["samt"].ToString());
                    totamt += CDec(dt.Rows[i]["camt"].ToString());
                    totamt += CDec(dt.Rows[i]["iamt"].ToString());
                    totamt += CDec(dt.Rows[i]["csamt"].ToString());
                    strText = "e" + rno.ToString();
                    // decimal.ToString uses the current culture, so the separator in the text
                    // passed for column E follows the server's culture settings.
                    sText = totamt.ToString();
                    print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                    strText = "f" + rno.ToString();
                    sText = dt.Rows[i]["cgstused"].ToString();
                    print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                    strText = "g" + rno.ToString();
                    sText = dt.Rows[i]["sgstused"].ToString();
                    print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                    strText = "h" + rno.ToString();
                    sText = dt.Rows[i]["igstused"].ToString();
                    print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                    strText = "i" + rno.ToString();
                    sText = dt.Rows[i]["cessused"].ToString();
                    print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                    // Net cash paid for the year is a single row (Tables[5].Rows[0]), written beside the
                    // year's first row, as the combined export does.
                    if (i == 0)
                    {
                        // Rows[0] throws IndexOutOfRangeException if Tables[5] is empty, but only
                        // when the year has at least one row in Tables[1]. A year with no
                        // Tables[1] rows writes nothing at all, not even its label or cash
                        // figures. On later rows of the year, columns J to M stay blank.
                        strText = "j" + rno.ToString();
                        sText = ds.Tables[5].Rows[0]["CGST"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        strText = "k" + rno.ToString();
                        sText = ds.Tables[5].Rows[0]["SGST"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        strText = "l" + rno.ToString();
                        sText = ds.Tables[5].Rows[0]["IGST"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        strText = "m" + rno.ToString();
                        sText = ds.Tables[5].Rows[0]["Cess"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                    }

                    // Advance after all thirteen columns of the row are written, so the next
                    // service code, or the next year's first row, lands on a fresh row.
                    rno++;

                }
                // Step back one year. A block is printed only for years after 2016. Starting at
                // 2019 prints 2019, 2018 and 2017. Starting at 2018 prints 2018 and 2017. Starting
                // at 2017 prints only 2017.
                AssYear = AssYear - 1;
                if (AssYear > 2016)
                {
                    // Same layout and column mapping as the first block. rno is not reset, so
                    // these rows follow the previous year's last row directly.
                    ds = getGetITCPAID(AssYear);
                    dt = ds.Tables[1];
                    i = 0;
                    totamt = 0;
                    for (i = 0; i < dt.Rows.Count; i++)
                    {
                        strText = "a" + rno.ToString();
                        sText = i == 0 ? "Year : " + AssYear.ToString() + "-" + Convert.ToString(AssYear + 1) : "";
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 0, false, pSheetNo);

                        strText = "b" + rno.ToString();
                        sText = dt.Rows[i]["desc"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 0, false, pSheetNo);
                        strText = "c" + rno.ToString();
                        sText = dt.Rows[i]["txval"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        strText = "d" + rno.ToString();
                        sText = dt.Rows[i]["hsn_sc"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        // Per-row tax sum as in the first block; the reset of totamt above has no
                        // effect on the result because this line assigns.
                        totamt = CDec(dt.Rows[i]["samt"].ToString());
                        totamt += CDec(dt.Rows[i]["camt"].ToString());
                        totamt += CDec(dt.Rows[i]["iamt"].ToString());
                        totamt += CDec(dt.Rows[i]["csamt"].ToString());
                        strText = "e" + rno.ToString();
                        sText = totamt.ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        strText = "f" + rno.ToString();
                        sText = dt.Rows[i]["cgstused"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        strText = "g" + rno.ToString();
                        sText = dt.Rows[i]["sgstused"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        strText = "h" + rno.ToString();
                        sText = dt.Rows[i]["igstused"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        strText = "i" + rno.ToString();
                        sText = dt.Rows[i]["cessused"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        // Net cash paid for the year is a single row (Tables[5].Rows[0]), written beside the
                        // year's first row, as the combined export does.
                        if (i == 0)
                        {
                            strText = "j" + rno.ToString();
                            sText = ds.Tables[5].Rows[0]["CGST"].ToString();
                            print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                            strText = "k" + rno.ToString();
                            sText = ds.Tables[5].Rows[0]["SGST"].ToString();
                            print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                            strText = "l" + rno.ToString();
                            sText = ds.Tables[5].Rows[0]["IGST"].ToString();
                            print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                            strText = "m" + rno.ToString();
                            sText = ds.Tables[5].Rows[0]["Cess"].ToString();
                            print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        }

                        rno++;

                    }
                }
                // This second decrement runs even when the previous block was skipped. Once a year
                // fails the test, this one fails too, so years are never printed out of order.
                AssYear = AssYear - 1;
                if (AssYear > 2016)
                {
                    // Third and last year block, with the same layout. At most three years are
                    // ever written, however large the starting year is.
                    ds = getGetITCPAID(AssYear);
                    dt = ds.Tables[1];
                    totamt = 0;
                    i = 0;
                    for (i = 0; i < dt.Rows.Count; i++)
                    {
                        strText = "a" + rno.ToString();
                        sText = i == 0 ? "Year : " + AssYear.ToString() + "-" + Convert.ToString(AssYear + 1) : "";
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 0, false, pSheetNo);

                        strText = "b" + rno.ToString();
                        sText = dt.Rows[i]["desc"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 0, false, pSheetNo);
                        strText = "c" + rno.ToString();
                        sText = dt.Rows[i]["txval"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        strText = "d" + rno.ToString();
                        sText = dt.Rows[i]["hsn_sc"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        // Same four-amount sum into column E as the other blocks.
                        totamt = CDec(dt.Rows[i]["samt"].ToString());
                        totamt += CDec(dt.Rows[i]["camt"].ToString());
                        totamt += CDec(dt.Rows[i]["iamt"].ToString());
                        totamt += CDec(dt.Rows[i]["csamt"].ToString());
                        strText = "e" + rno.ToString();
                        sText = totamt.ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        strText = "f" + rno.ToString();
                        sText = dt.Rows[i]["cgstused"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        strText = "g" + rno.ToString();
                        sText = dt.Rows[i]["sgstused"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        strText = "h" + rno.ToString();
                        sText = dt.Rows[i]["igstused"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        strText = "i" + rno.ToString();
                        sText = dt.Rows[i]["cessused"].ToString();
                        print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        // Net cash paid for the year is a single row (Tables[5].Rows[0]), written beside the
                        // year's first row, as the combined export does.
                        if (i == 0)
                        {
                            strText = "j" + rno.ToString();
                            sText = ds.Tables[5].Rows[0]["CGST"].ToString();
                            print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                            strText = "k" + rno.ToString();
                            sText = ds.Tables[5].Rows[0]["SGST"].ToString();
                            print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                            strText = "l" + rno.ToString();
                            sText = ds.Tables[5].Rows[0]["IGST"].ToString();
                            print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                            strText = "m" + rno.ToString();
                            sText = ds.Tables[5].Rows[0]["Cess"].ToString();
                            print_excelValueMultiplesheet(ref oWb, strText, sText, 1, false, pSheetNo);
                        }

                        rno++;
                    }

                }


                // The workbook is first saved to memory in Excel 97-2003 (.xls) format, so its
                // bytes can be stored in the hidden field and session before any response is
                // written.
                Stream myStream = new MemoryStream();
                oWb.SaveAs(myStream, XlFileFormat.xlExcel8);

                // set the return values for the stream
                Byte[] buff = new Byte[myStream.Length];
                // Reset to the start before reading, so the buffer is filled from the first byte.
                // The buffer length equals the stream length, so one read copies the whole file.
                myStream.Position = 0;
                myStream.Read(buff, 0, (int)myStream.Length);
                myStream.Close();

                NameValueCollection qq = new NameValueCollection(Request.Params);
                // The base64 text of the .xls bytes goes into the hidden field. In the UtilInstal
                // branch below, the same text is the whole response body.
                hdnExcelData.Value = Convert.ToBase64String(buff);

                // The raw bytes, a fixed file name "clt.xls" and the "ExcelReport" marker are
                // stored under these session keys. They remain available for the rest of the
                // user's session.
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = buff;
                // When UtilInstal is "1", the caller gets the base64 text instead of a file.
                // Response.End stops the request, so the attachment path below is not reached.
                if (UtilInstal == "1")
                {
                    Response.Clear();
                    Response.Write(hdnExcelData.Value);
                    Response.End();
                    return;
                }
                string strFileName = "tmp1.xls";
                // Otherwise the response is cleared and the workbook is sent as a downloadable
                // attachment named tmp1.xls, with the Excel content type.
                Response.Clear();
                Response.ContentType = "application/vnd.ms-excel";
                Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                Response.AddHeader("Content-Disposition", "attachment;filename=" + strFileName);

                // The workbook is saved a second time, straight into the response stream, instead
                // of writing the buffer taken earlier. This call passes no file-format argument.
                oWb.SaveAs(Response.OutputStream);

                // Response.End closes the request after the file is written, so no page markup is
                // appended to the attachment body.
                Response.End();
          
            


        }

    }
   }
