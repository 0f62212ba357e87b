/*
 * Builds a "Compare" worksheet in a NativeExcel workbook that sets GSTR-9 table totals from
 * different sources side by side, with one block per summary row. The layout is chosen once, from
 * the mst_id of the first summary row. That choice fixes how many columns the title rows are
 * merged across, which labels appear in the header row, and which amount columns are read from
 * each comparison row. The header branch and the data branch test mst_id in the same way, so
 * labels and values line up. The detail loop walks the summary rows and writes a heading for each,
 * then one line per comparison row whose pdesc matches and whose cSource is in the comma-separated
 * ShowResults list, labelled through get_TotalAsPer. All writing goes through the shared row
 * counter rcnt, which only ever increases, so each new row lands below the last.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Web.Security;
using System.Web.SessionState;
using System.Data.OleDb;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web.UI.HtmlControls;
using NativeExcel;
using Newtonsoft.Json;

using System.Net.Mail;
using System.Xml.XPath;
using System.Linq.Expressions;
public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Adds a worksheet to the workbook passed by reference, names the sheet at index 1 "Compare"
    /// and fills it top to bottom: two merged title rows, a shaded header row, then for every
    /// TblSummary row a heading followed by one line per matching TblCompare row. AssYear becomes
    /// the financial-year text, and cmpname and gstinno form the second title row. TblSummary must
    /// hold at least one row with mst_id, pdesc and Particular columns. TblCompare needs pdesc,
    /// cSource and the amount columns named for the chosen layout; a missing column makes the
    /// DataRow indexer throw.
    /// </summary>
    private void print_gstr9comapreExcel_Detail(ref IWorkbook book, int AssYear, string cmpname, string gstinno, string codeno, DataTable TblCompare, DataTable TblSummary)
    {
        // Holds the A1-style address of the cell being written; it is rebuilt from a column letter
        // and rcnt before each write.
        string cell = "";
        // Index into the summary rows in the main loop.
        int ii = 0;
        // Fixed at 1; every read and write below targets this worksheet index.
        int sheet = 1;
        // The 1-based row to write next; it starts at the title row and is incremented after each
        // finished row, never decremented.
        int rcnt = 1;
        // Carries the text handed to print_excelValueMultiplesheet for the current cell.
        string v = "";
        // Adds a sheet; the code then works through the index held in sheet rather than through a
        // reference returned by Add.
        book.Worksheets.Add();
        book.Worksheets[sheet].Name = "Compare";
        // Widths are set through row-1 cells but apply to whole columns: A and B get 20 and C to H
        // get 18. This covers the widest layout, which uses eight columns.
        book.Worksheets[sheet].Cells["A1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheet].Cells["B1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheet].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheet].Cells["D1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheet].Cells["E1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheet].Cells["F1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheet].Cells["g1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheet].Cells["h1"].ColumnWidth = Convert.ToDouble(18);
        // An empty filter makes Select return every row of TblSummary. With no rows, dr[0] on the
        // next line throws IndexOutOfRangeException.
        DataRow[] dr = TblSummary.Select("");
        // Only the first row's mst_id is read, so the whole sheet uses one layout even if later
        // rows carry a different value.
        string mstid = dr[0]["mst_id"].ToString();
        // merg is the number of columns, counted from A, that the chosen layout spans; the default
        // 6 covers A to F.
        int merg = 6;
        // Layout widths: "8" gives 5 (A to E: label plus four tax columns), "9" gives 7 (A to G),
        // "14" gives 3 (A to C) and "15" gives 8 (A to H). Any other value keeps 6. These are
        // string comparisons, so a value such as "08" or " 8" falls into the default layout.
        if (mstid == "8") merg = 5; if (mstid == "9") merg = 7; if (mstid == "14") merg = 3; if (mstid == "15") merg = 8;
        cell = "A" + rcnt.ToString();
        // Font name and size are set on all cells of the sheet before any text is written.
        book.Worksheets[sheet].Cells.Font.Name = "Arial";
        book.Worksheets[sheet].Cells.Font.Size = 10;
        // Row 1 carries the fixed report title, centred and bold.
        book.Worksheets[sheet].Cells[cell].Value = "GSTR - 9 Comparison";
        book.Worksheets[sheet].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheet].Cells[cell].Font.Bold = true;
        // The merge spans row 1 from column 1 to merg, so the centred title sits over exactly the
        // columns the layout uses.
        book.Worksheets[sheet].Range[1, 1, 1, merg].Merge();
        rcnt++;
        // With AssYear 2023 this gives "F.Y.:2023-2024"; the second year is computed as AssYear +
        // 1.
        string finyr = "F.Y.:" + AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        // Joins company name, GSTIN in parentheses and the year into one line, e.g. "Name (GSTIN)
        // F.Y.:2023-2024".
        string lresult = cmpname + " (" + gstinno + ") " + finyr;
        cell = "A" + rcnt.ToString();
        book.Worksheets[sheet].Cells.Font.Name = "Arial";
        book.Worksheets[sheet].Cells.Font.Size = 10;
        book.Worksheets[sheet].Cells[cell].Value = lresult;
        book.Worksheets[sheet].Cells[cell].Font.Bold = true;
        // The second title row is merged across the same width as the first, from column 1 to
        // merg.
        book.Worksheets[sheet].Range[rcnt, 1, rcnt, merg].Merge();
        rcnt++;
        // These three strings are reused across loop iterations and overwritten before each use.
        string getPdesc = ""; string getPartiular = ""; string getCsource = "";
        // The header row starts here at row 3; column A reads "Total As Per.." in every layout.
        cell = "A" + rcnt.ToString();
        book.Worksheets[sheet].Cells[cell].Value = "Total As Per..";
        book.Worksheets[sheet].Cells[cell].Font.Bold = true;
        // Each header cell gets both diagonal borders plus its bottom and left edges as continuous
        // lines. The same four settings repeat for every label below and once more for the whole
        // header range afterwards.
        book.Worksheets[sheet].Cells[rcnt, 1, rcnt, 1].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet].Cells[rcnt, 1, rcnt, 1].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet].Cells[rcnt, 1, rcnt, 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet].Cells[rcnt, 1, rcnt, 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        // Default layout, taken for every mst_id other than 8, 9, 14 and 15. It is the only one
        // with a taxable-value column; labels in B to F match merg = 6.
        if (mstid != "8" && mstid != "9" && mstid != "14" && mstid != "15")
        {
            cell = "B" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "Total Taxable Value";            
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "C" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "IGST ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "D" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "CGST ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "E" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "SGST ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "F" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "CESS ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 6, rcnt, 6].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 6, rcnt, 6].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 6, rcnt, 6].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 6, rcnt, 6].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        }
        else if(mstid=="8")
        {
            // Layout for mst_id "8": no taxable-value column, with four tax labels in B to E,
            // matching merg = 5.
            cell = "B" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "IGST ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "C" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "CGST ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "D" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "SGST ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "E" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "CESS ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        }
        else if(mstid=="9")
        {
            // Layout for mst_id "9": payable and cash columns come before the four tax labels,
            // filling B to G, matching merg = 7.
            cell = "B" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "Tax Payable";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "C" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "Pay Cash";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "D" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "IGST ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "E" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "CGST ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "F" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "SGST ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 6, rcnt, 6].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 6, rcnt, 6].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 6, rcnt, 6].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 6, rcnt, 6].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "G" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "CESS ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 7, rcnt, 7].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 7, rcnt, 7].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 7, rcnt, 7].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 7, rcnt, 7].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        }
        else if (mstid == "14")
        {
            // Layout for mst_id "14": only two amount labels, in B and C, matching merg = 3.
            cell = "B" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "Tax Payable";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "C" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "Paid Cash";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        }
        else if (mstid == "15")
        {
            // Layout for mst_id "15": three tax heads and cess, then interest, penalty and late
            // fees, filling B to H, matching merg = 8.
            cell = "B" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "IGST";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 2, rcnt, 2].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "C" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "CGST";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 3, rcnt, 3].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "D" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "SGST";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 4, rcnt, 4].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "E" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "CESS ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 5, rcnt, 5].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "F" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "Interest ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 6, rcnt, 6].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 6, rcnt, 6].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 6, rcnt, 6].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 6, rcnt, 6].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "G" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "Penalty ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 7, rcnt, 7].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 7, rcnt, 7].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 7, rcnt, 7].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 7, rcnt, 7].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            cell = "H" + rcnt.ToString();
            book.Worksheets[sheet].Cells[cell].Value = "LateFees ";
            book.Worksheets[sheet].Cells[cell].Font.Bold = true;
            book.Worksheets[sheet].Cells[rcnt, 8, rcnt, 8].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 8, rcnt, 8].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 8, rcnt, 8].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheet].Cells[rcnt, 8, rcnt, 8].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        }

        // cell still holds the address of the last header label written by whichever branch ran
        // (F, E, G, C or H of this row). This line therefore sets bold on that one cell again.
        book.Worksheets[sheet].Cells[cell].Font.Bold = true;
        // The range from column 1 to merg covers exactly the header cells of the chosen layout.
        // Wrapping lets a long label such as "Total Taxable Value" stay inside its column width,
        // and ColHeadingGrid supplies the fill colour.
        book.Worksheets[sheet].Range[rcnt, 1, rcnt, merg].WrapText = true;
        book.Worksheets[sheet].Range[rcnt, 1, rcnt, merg].Interior.Color = ColHeadingGrid;
        // The four border settings are applied once more across the whole header range, on top of
        // the per-cell borders set in the branches.
        book.Worksheets[sheet].Cells[rcnt, 1, rcnt, merg].Borders[XlBordersIndex.xlDiagonalDown].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet].Cells[rcnt, 1, rcnt, merg].Borders[XlBordersIndex.xlDiagonalUp].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet].Cells[rcnt, 1, rcnt, merg].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet].Cells[rcnt, 1, rcnt, merg].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        // rcnt now points at row 4, the first detail row.
        rcnt++;
        // compareRows is reassigned for each summary row. ck is used first to build the IN list
        // and then, separately, to index compareRows.
        DataRow[] compareRows = null;
        int ck = 0;
        // The ShowResults entry of queryParams is read as text and split on commas with no
        // trimming. A space after a comma stays part of the code and is compared with cSource as
        // written.
        string[] showResults = queryParams["ShowResults"].ToString().Split(',');
        // wherecol becomes a DataTable filter fragment. For ShowResults "AUTO,DB" the loop builds
        // " cSource in ('AUTO','DB')".
        string wherecol = " cSource in (";
        for (ck = 0; ck <= showResults.Length - 1; ck++)
        {
            // The first value is written without a leading comma and later ones with one. Each
            // value has single quotes doubled, so a code like O'X is quoted as 'O''X' and the
            // string literal in the filter stays closed.
            if (ck == 0)
                wherecol = wherecol + "'" + showResults[ck].ToString().Replace("'", "''") + "'";
            else
                wherecol = wherecol + ",'" + showResults[ck].ToString().Replace("'", "''") + "'";
        }
        // Closing the parenthesis completes the IN expression that is appended to every
        // per-summary-row filter below.
        wherecol = wherecol + ")";
        // One block per summary row, in the order Select returned them; each block is a heading
        // line followed by its source lines.
        for (ii = 0; ii <= dr.Length - 1; ii++)
        {
            getPdesc =dr[ii]["pdesc"].ToString();
            // With pdesc "4A" and Particular "Supplies" the heading reads "4A.Supplies". The bare
            // pdesc is kept in getPdesc for the filter below.
            getPartiular = getPdesc + "." + dr[ii]["Particular"].ToString();
            cell = "A" + rcnt.ToString();
            v = getPartiular;
            // The heading goes in column A with 0 and true as the last flag arguments; source
            // labels below pass 0 and false, and amounts pass 1 and false.
            print_excelValueMultiplesheet(ref book, cell, v, 0, true, sheet);
            rcnt++;
            // Selects compare rows whose pdesc equals this summary row's pdesc exactly and whose
            // cSource is among the chosen sources, with quotes in pdesc doubled as above. When
            // nothing matches, the heading stands alone and the next heading goes on the very next
            // row.
            compareRows = TblCompare.Select("pdesc='" + getPdesc.Replace("'", "''") + "' and " + wherecol + "");
            for (ck = 0; ck <= compareRows.Length - 1; ck++)
            {
                // The source code of this comparison row decides the text printed in column A.
                getCsource = compareRows[ck]["cSource"].ToString();
                cell = "A" + rcnt.ToString();
                // A code other than AUTO, LINK, GSTN or DB gets an empty label, but its amounts
                // are still written on the row.
                v = get_TotalAsPer(getCsource);
                print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheet);
                // The same mst_id test as the header, so each value lands under the label written
                // for its column.
                if (mstid != "8" && mstid != "9" && mstid != "14" && mstid != "15")
                {
                    cell = "B" + rcnt.ToString();
                    // DataRow values are converted with ToString, so a DBNull amount is written as
                    // an empty string.
                    v = compareRows[ck]["txval"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "C" + rcnt.ToString();
                    v = compareRows[ck]["iamt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "D" + rcnt.ToString();
                    v = compareRows[ck]["camt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "E" + rcnt.ToString();
                    v = compareRows[ck]["samt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "F" + rcnt.ToString();
                    v = compareRows[ck]["csamt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                }
                else if (mstid=="8")
                {
                    
                    // Layout "8" reads iamt, camt, samt and csamt into B to E, matching its four
                    // header labels.
                    cell = "B" + rcnt.ToString();
                    v = compareRows[ck]["iamt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "C" + rcnt.ToString();
                    v = compareRows[ck]["camt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);                    
                    cell = "D" + rcnt.ToString();
                    v = compareRows[ck]["samt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);                    
                    cell = "E" + rcnt.ToString();
                    v = compareRows[ck]["csamt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                }
                else if (mstid == "9")
                {
                    cell = "B" + rcnt.ToString();
                    // Layouts "9" and "14" require TblCompare columns spelled TaxPayble and
                    // Paycash.
                    v = compareRows[ck]["TaxPayble"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "C" + rcnt.ToString();
                    v = compareRows[ck]["Paycash"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "D" + rcnt.ToString();
                    // The four tax amounts follow in D to G, one column to the right of where
                    // layout "8" puts them.
                    v = compareRows[ck]["iamt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "E" + rcnt.ToString();
                    v = compareRows[ck]["camt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "F" + rcnt.ToString();
                    v = compareRows[ck]["samt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "G" + rcnt.ToString();
                    v = compareRows[ck]["csamt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                }
                else if (mstid == "14")
                {
                    // Layout "14" writes only the payable and cash amounts, in B and C.
                    cell = "B" + rcnt.ToString();
                    v = compareRows[ck]["TaxPayble"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "C" + rcnt.ToString();
                    v = compareRows[ck]["Paycash"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);                    
                }
                else if (mstid == "15")
                {
                    // Layout "15" reads seven columns, ending with Interest, Penalty and LateFees
                    // in F to H.
                    cell = "B" + rcnt.ToString();
                    v = compareRows[ck]["iamt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "C" + rcnt.ToString();
                    v = compareRows[ck]["camt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "D" + rcnt.ToString();
                    v = compareRows[ck]["samt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "E" + rcnt.ToString();
                    v = compareRows[ck]["csamt"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "F" + rcnt.ToString();
                    v = compareRows[ck]["Interest"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "G" + rcnt.ToString();
                    v = compareRows[ck]["Penalty"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                    cell = "H" + rcnt.ToString();
                    v = compareRows[ck]["LateFees"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheet);
                }
                // One worksheet row per comparison row, whatever the layout; the next source or
                // heading starts on the following row.
                rcnt++;
            }
           
        }

    }
    /// <summary>
    /// Maps a cSource code to the label printed in column A. The comparisons are exact and
    /// case-sensitive, so any other text, a lower-case code or null returns the empty string. The
    /// ifs are independent, but the four codes differ, so at most one can match. For example,
    /// "LINK" gives "Filed GSTR-1/3B/2A".
    /// </summary>
    private string get_TotalAsPer(string z1)
    {
        string vret = "";
        if (z1 == "AUTO") vret = "GSTN (Auto)";
        if (z1 == "LINK") vret = "Filed GSTR-1/3B/2A";
        if (z1 == "GSTN") vret = "GSTN (Saved)";
        if (z1 == "DB") vret = "Feeded in GSTR-9";
        return vret;
    }
    /// <summary>
    /// A shorter mapping with only GSTN and DB. Here DB maps to "As per software" instead of
    /// "Feeded in GSTR-9", and every other input, including AUTO and LINK, gives the empty string.
    /// </summary>
    private string get_TotalAsPer4x(string z1)
    {
        string vret = "";
        if (z1 == "GSTN") vret = "GSTN (Saved)";
        if (z1 == "DB") vret = "As per software";
        return vret;
    }
}
