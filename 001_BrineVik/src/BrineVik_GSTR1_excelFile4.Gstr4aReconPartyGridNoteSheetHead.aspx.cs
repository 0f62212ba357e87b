/*
 * Adds one worksheet to a NativeExcel workbook and writes only the header block of a
 * reconciliation grid for notes, then returns the row where data should start. The method reads
 * year, period and filter from the page's queryParams and the client's name through Coffice using
 * sCodeNo. The grid has three side-by-side blocks: the records side in columns A–S (1–19), the
 * portal side in T–AH (20–34) and the difference side in AI–AT (35–46). The filter value decides
 * the title suffix and which columns get zero width, so one layout serves every filter. The caller
 * must fill rows from the returned index onward on the same sheet index.
 */
using System;
using System.Data;
using System.Drawing;
using NativeExcel;
using GstReporting;
using EvraNia;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Writes rows 1 to 5 of sheet sheetno and returns 6, the first free data row. The return value
    /// is the same for every filter because row is advanced unconditionally at each step. The sheet
    /// is added here and then addressed as book.Worksheets[sheetno], so the caller must pass the
    /// index the new sheet will occupy. sheetno is read but never advanced in this method, and
    /// stype, nature and ds only matter as far as stype feeds the sheet name.
    /// </summary>
    private int addNewSheet22_note(ref IWorkbook book, string stype, ref int sheetno, string nature, DataSet ds)
    {
        Color noteColor = ColorTranslator.FromHtml("#fdd1da");
        // int.Parse throws if year, period or filter is not an integer string, so the whole sheet
        // fails before anything is written past Worksheets.Add is reached only after these parses.
        int year = int.Parse(queryParams["year"]);
        int period = int.Parse(queryParams["period"]);
        string title = "GSTR-4A Reconciliation Details";
        string filterText = "";
        // Filter codes map to suffixes: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in
        // GSTR-4A, 4 Not in Records; the checks are independent ifs, and any other code leaves
        // filterText empty.
        if (int.Parse(queryParams["filter"]) == 1)
        {
            filterText = "Partly Matched";
        }
        if (int.Parse(queryParams["filter"]) == 2)
        {
            filterText = "Matched";
        }
        if (int.Parse(queryParams["filter"]) == 5)
        {
            filterText = "UnMatched";
        }
        if (int.Parse(queryParams["filter"]) == 3)
        {
            filterText = "Not in GSTR-4A";
        }
        if (int.Parse(queryParams["filter"]) == 4)
        {
            filterText = "Not in Records";
        }
        // Only a non-empty suffix is appended, e.g. filter 2 gives "GSTR-4A Reconciliation Details
        // (Matched)"; an unknown filter keeps the bare title.
        if (filterText.Trim() != "")
        {
            title = title + " (" + filterText + ")";
        }
        // Period 0 means every month, so the title ends with "Month : All"; any other value is
        // passed to Return_MonName and its returned text is appended after two spaces.
        if (period != 0)
        {
            clspcommon common = new clspcommon();
            title = title + "  Month : " + common.Return_MonName(period);
        }
        else
        {
            title += "  Month : All";
        }
        // Column 50 (AX) is the right edge used for the merged first row and for the heading row's
        // wrap and borders, wider than the 46 columns that carry headings.
        int lastColumn = 50;
        // The new sheet must land at position sheetno, because every later call reaches it only
        // through that index.
        book.Worksheets.Add();
        int row = 1;
        string cell = "";
        cell = "A" + row;
        // Financial-year label built from year and year + 1, e.g. year 2023 gives
        // "F.Y.:2023-2024", later wrapped as clientName + " (F.Y.:2023-2024)".
        string name = "F.Y.:" + year + "-" + Convert.ToString(year + 1);
        Coffice coffice = new Coffice();
        // The client row is looked up by sCodeNo and its "Name" column is read; the code assumes a
        // row comes back, since the indexer is used directly.
        DataRow clientRow = coffice.GetClientDetailDro("Name", sCodeNo, 0);
        string clientName = clientRow["Name"].ToString();
        name = clientName + " (" + name + ")";
        // Sheet name is stype followed by the index, e.g. stype "Note" with sheetno 3 gives
        // "Note3", so two calls with the same stype and index would ask for the same name.
        book.Worksheets[sheetno].Name = stype + sheetno;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9.0;
        book.Worksheets[sheetno].Cells[cell].Value = name;
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        // Row 1 holds the client and year label merged across columns 1–50 so it spans the whole
        // grid.
        book.Worksheets[sheetno].Range[1, 1, 1, lastColumn].Merge();
        row++;
        // For every filter except 4 the title goes in A2 merged over columns 1–10, above the
        // records block.
        if (int.Parse(queryParams["filter"]) != 4)
        {
            cell = "A" + row;
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9.0;
            book.Worksheets[sheetno].Cells[cell].Value = title;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        {
            // Filter 4 hides columns A–S further down, so the title is placed at Q2 and merged
            // over columns 17–28 (Q–AB), reaching into the visible portal block that starts at T.
            cell = "Q" + row;
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9.0;
            book.Worksheets[sheetno].Cells[cell].Value = title;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 17, 2, 28].Merge();
        }
        row++;
        Color colHeadingGrid = ColHeadingGrid;
        Color lightGrey = Color.FromArgb(242, 242, 242);
        Color lightOrange = ColorTranslator.FromHtml("#fce4d6");
        // Row is advanced twice after the title, so row 3 stays blank and the group headings go on
        // row 4.
        row++;
        cell = "A" + row;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9.0;
        // Group heading for the records side, centred and merged over columns 1–19 (A–S) in the
        // ColHeadingGrid color.
        book.Worksheets[sheetno].Cells[cell].Value = "As per Records";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 1, row, 19].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[row, 1, row, 19].Merge();
        book.Worksheets[sheetno].Range[row, 1, row, 19].Interior.Color = colHeadingGrid;
        Color portalHeading = Color.FromArgb(47, 117, 181);
        Color col_headingBlue = ColorTranslator.FromHtml("#ddebf7");
        // Portal group heading over columns 20–34 (T–AH), filled with the blue from RGB 47,117,181
        // and given white text for contrast.
        cell = "T" + row;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9.0;
        book.Worksheets[sheetno].Cells[cell].Value = "As per GSTR-2A";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 20, row, 34].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[row, 20, row, 34].Merge();
        book.Worksheets[sheetno].Range[row, 20, row, 34].Interior.Color = portalHeading;
        book.Worksheets[sheetno].Range[row, 20, row, 34].Font.Color = Color.White;
        Color differenceHeading = Color.FromArgb(248, 203, 173);
        Color lightYellow = Color.LightYellow;
        // Difference group heading over columns 35–46 (AI–AT); its alignment is set on the range
        // before the merge, which works as the merge keeps the range's format.
        cell = "AI" + row;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9.0;
        book.Worksheets[sheetno].Cells[cell].Value = "Difference";
        book.Worksheets[sheetno].Range[row, 35, row, 46].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 35, row, 46].Merge();
        book.Worksheets[sheetno].Range[row, 35, row, 46].Interior.Color = differenceHeading;
        // Widths are set through the row-1 cell of each column; a width of 0 hides the column.
        // Filter 4 hides the whole records side A–S, leaving the portal columns for rows that
        // exist only there.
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
            book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(0);
        }
        else
        {
            // For filters other than 4, A, B and E get the same narrow widths; C, D and F–S depend
            // on whether the filter is 3.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(8);
            // Filter 3 shows only the records side, so party name (C, 40) and GSTIN (D, 17) are
            // widened along with F, G and the remark column S (15).
            if (int.Parse(queryParams["filter"]) == 3)
            {
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(40);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(17);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(12);
                // M–P (IGST, CGST, SGST, CESS on the records side) are hidden in both branches,
                // leaving the combined TAX column L as the visible tax figure.
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(15);
            }
            else
            {
                // This branch sets F through the "f1" address and the remaining widths narrow,
                // since all three blocks share the screen width here.
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(7);
            }
        }
        // Widths of the portal and difference blocks depend on whether filter 3 is active; any
        // filter other than 3 shows the portal block.
        if (int.Parse(queryParams["filter"]) != 3)
        {
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(10);
            // AB–AE (split taxes on the portal side) are hidden, mirroring M–P on the records side
            // so each visible block shows one TAX column.
            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(7);
            // Filter 4 rows have no records counterpart, so the whole difference block AI–AT is
            // hidden along with the records side.
            if (int.Parse(queryParams["filter"]) == 4)
            {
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
                book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = Convert.ToDouble(0);
            }
            else
            {
                book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(10);
                // AP–AS hold the split tax differences and are hidden, leaving AO as the visible
                // tax difference.
                book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);
                // The last heading column AT, "Remark/Matching Criteria", gets width 30 as the
                // widest column of the difference block.
                book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = Convert.ToDouble(30);
            }
        }
        else
        {
            // Filter 3 hides every portal and difference column from T to AT except X, which keeps
            // width 10.
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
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
            book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = Convert.ToDouble(0);
        }
        // Row 5 holds the column headings; A–S describe the records side, with Sr, Status and
        // Party only on this side.
        row++;
        cell = "A" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Sr";
        cell = "B" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Status";
        cell = "C" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Party";
        cell = "D" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "GSTIN";
        cell = "E" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Period";
        cell = "F" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Note No";
        cell = "G" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "POS";
        cell = "H" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Note Date";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "I" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Note Type";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "J" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "K" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "L" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "TAX";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "M" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "IGST";
        cell = "N" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "CGST";
        cell = "O" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "SGST";
        cell = "P" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "CESS";
        cell = "Q" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "CFS";
        cell = "R" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "RC";
        cell = "S" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Remark";
        // The records headings get the same fill as their group heading on row 4 across columns
        // 1–19.
        book.Worksheets[sheetno].Range[row, 1, row, 19].Interior.Color = colHeadingGrid;
        cell = "T" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Period";
        cell = "U" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Note No";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "V" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "POS";
        cell = "W" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Note Date";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "X" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Note Type";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "Y" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "Z" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "AA" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "TAX";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "AB" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "IGST";
        cell = "AC" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "CGST";
        cell = "AD" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "SGST";
        cell = "AE" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "CESS";
        cell = "AF" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "CFS";
        cell = "AG" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "RC";
        cell = "AH" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Remark";
        // The blue fill and white font here cover columns 20–37, which includes AI–AK of the
        // difference block; the difference fill below replaces the fill on those three, so it must
        // run after this line, while the white font stays on them.
        book.Worksheets[sheetno].Range[row, 20, row, 37].Interior.Color = portalHeading;
        book.Worksheets[sheetno].Range[row, 20, row, 37].Font.Color = Color.White;
        cell = "AI" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Period";
        cell = "AJ" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Note No";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "AK" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "POS";
        cell = "AL" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Note Date";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "AM" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "AN" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "AO" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "TAX";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "AP" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "IGST";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "AQ" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "CGST";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "AR" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "SGST";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cell = "AS" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "CESS";
        cell = "AT" + row;
        book.Worksheets[sheetno].Cells[cell].Value = "Remark/Matching Criteria";
        // Columns 35–46 get the difference fill, overriding the earlier portal fill on AI–AK.
        book.Worksheets[sheetno].Range[row, 35, row, 46].Interior.Color = differenceHeading;
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        // Wrapping is enabled across columns 1–50 so the heading texts in the narrow columns break
        // onto several lines instead of being cut off.
        book.Worksheets[sheetno].Range[row, 1, row, lastColumn].WrapText = true;
        // Inside verticals plus bottom, left and top edges outline each heading cell across
        // columns 1–50; no right edge is set on this range.
        book.Worksheets[sheetno].Cells[row, 1, row, lastColumn].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, lastColumn].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, lastColumn].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, lastColumn].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        // Row moves past the heading row, so the returned value is 6 and the caller's first data
        // row sits directly under the column headings.
        row++;
        return row;
    }
}
