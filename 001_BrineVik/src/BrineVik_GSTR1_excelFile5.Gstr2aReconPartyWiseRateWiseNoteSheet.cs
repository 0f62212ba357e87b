/*
 * Builds one worksheet of a credit/debit note reconciliation workbook, grouped by supplier GSTIN
 * ("ctin"). It puts each note from the caller's records beside the matching GSTR-2A or GSTR-2B
 * note and shows the differences between them. The workbook itself is not returned: the method
 * writes into the caller's `book`, moves the caller's `sheetno` forward when a sheet fills up, and
 * leaves the next free row in the page field `maxRowCdn`. Table 0 of the DataSet supplies the list
 * of parties, and table 1 supplies one row per note, with the records side in plain columns and
 * the portal side in columns ending in "GSTN". The query-string `filter` chooses which column
 * blocks are written and which are hidden. `ReportId` switches every label between 2A and 2B.
 */
using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia;
using GstReporting;
using Excel;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json;
using Ionic.Zip;
using System.Drawing;
using System.Drawing.Imaging;
using GstHandler;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Appends a new worksheet named `stype` at index `sheetno` and fills it party by party. `book`
    /// is passed by ref because every 50 parties the workbook is saved to `mpath` and reopened, so
    /// the caller must continue with the new instance. `sheetno` is passed by ref because
    /// `addNewSheetnote` moves it on when a sheet passes `MaxRow`. `nature` and `ds` are only
    /// passed through to that helper. Year, period and filter are read from `QueryParams`, and each
    /// must parse as an integer or `int.Parse` throws.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format2Detail_noteRatewise(ref NativeExcel.IWorkbook book, string stype, ref int sheetno, string mpath, string nature, DataSet ds)
    {

        // The row limit is checked only before each party block and before each note row. The
        // three header rows of a party, its totals row and the gap rows are written without a
        // check, so a sheet can run a few rows past 60000 before the next rollover.
        int MaxRow = 60000;

        // Pink fill for the party band row. With filter 4 it is also the fill of the portal-side
        // section heading that carries the party name.
        Color clrHead1 = ColorTranslator.FromHtml("#fdd1da");

        // Holds the portal-side match level of the current note. It feeds `fnMatchLevelText` for
        // the "Remark/Matching Criteria" column and is cleared for every note.
        string itype = "";
        int igstyear = int.Parse(QueryParams["year"]);
        int curperiodon = int.Parse(QueryParams["period"]);

        string stb = "";
        string cname = "";

        // The title is built in three steps: the base text, an optional filter suffix in brackets,
        // and then the month part. For example, filter 3, ReportId "2B" and period 0 give "GSTR-2B
        // Reconciliation Details (Not in GSTR-2B)  Month : All".
        string sgstno = "GSTR-2A Reconciliation Details";

        if (ReportId == "2B") sgstno = "GSTR-2B Reconciliation Details";

        // Filter codes map to titles as follows: 1 partly matched, 2 matched, 3 missing from the
        // portal return, 4 missing from records, 5 unmatched. Any other value leaves
        // `strMsgFitler` empty, and the check at the end of this block then adds no bracketed
        // suffix.
        string strMsgFitler = "";
        if (int.Parse(QueryParams["filter"]) == 1) strMsgFitler = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) strMsgFitler = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) strMsgFitler = "UnMatched";

        if (int.Parse(QueryParams["filter"]) == 3)
        {
            strMsgFitler = "Not in GSTR-2A";
            if (ReportId == "2B") strMsgFitler = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) strMsgFitler = "Not in Records";
        if (strMsgFitler.Trim() != "") sgstno = sgstno + " (" + strMsgFitler + ")";

        // A period of 0 means the whole year and prints "Month : All". Otherwise the optional
        // `pFrom`/`pTo` parameters can widen the single month to a range. Both are skipped when
        // absent or when they hold the literal text "undefined", so each stays 0.
        if (curperiodon != 0)
        {
            clspcommon objP = new clspcommon();

            int period_from = 0, period_To = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") period_from = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") period_To = int.Parse(QueryParams["pTo"]);
            // Only when both range bounds are 0 is the single `period` month shown. If either
            // bound is non-zero, the range form "from-to" is used and both values are passed to
            // `Return_MonName`.
            if (period_from == 0 && period_To == 0)
                sgstno = sgstno + "  Month : " + objP.Return_MonName(curperiodon);
            else
                sgstno += "  Month : " + objP.Return_MonName(period_from) + "-" + objP.Return_MonName(period_To);
        }
        else
            sgstno += "  Month : All";
        // 47 is column AU, the last difference column. 17 is column Q. `MaxCol` sets the width of
        // the title merge, the party band fill and the heading row borders, so filter 3 (records
        // side only) keeps all three narrow.
        int MaxCol = 47;
        if (int.Parse(QueryParams["filter"]) == 3) MaxCol = 17;
        // These three hold per-note tax totals, not running totals: they are reset at the top of
        // every note. The running per-party totals are declared on the next lines.
        decimal tNoteTot = 0, tNote_3BTot = 0, Dift_Tax = 0;

        decimal tDiffTax = 0, tDiffTaxVal = 0, tDiffVal = 0, t3BTOT = 0, t3BTaxVal = 0, t3BVal = 0, tTotal = 0, tTaxVal = 0, tVal = 0;
        decimal tCESS = 0, tCGST = 0, tSGST = 0, tIGST = 0;
        decimal t3BCESS = 0, t3BCGST = 0, t3BSGST = 0, t3BIGST = 0;
        decimal tDiff_CESS = 0, tDiff_CGST = 0, tDiff_SGST = 0, tDiff_IGST = 0;

        // The sheet added here is then addressed through the caller's `sheetno`, so the caller
        // must pass the index that this new sheet will take.
        book.Worksheets.Add();

        int row = 1;
        string cell = "";
        cell = "A" + row.ToString();
        string strVal = "";

        Coffice objCommon = new Coffice();

        // Reads the client's row by `sCodeNo`. Both its "Name" and "GSTIN" columns are used for
        // the title line in A1.
        DataRow dr3 = objCommon.GetClientDetailDro("Name", sCodeNo, 0);
        string c_name = dr3["Name"].ToString();

        string gstno = dr3["GSTIN"].ToString();
        // For `year` = N the label reads "F.Y.:N-N+1", built from the integer year and the next
        // one.
        string fy_fromto = "F.Y.:" + igstyear.ToString() + "-" + Convert.ToString(igstyear + 1);
        c_name = c_name + " (" + fy_fromto + ")";
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cell].Value = c_name + " (" + gstno + ") ";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        // The first title line is merged across every column in use, so its width follows `MaxCol`
        // (A–AU normally, A–Q for filter 3).
        book.Worksheets[sheetno].Range[1, 1, 1, MaxCol].Merge();

        row = row + 1;
        // With filter 4 the records columns A–R are later set to width 0. The second title line is
        // therefore written at O2 and merged over columns 15–26, which runs into the visible S–Z
        // range. Every other filter puts it at A2 merged over A–L.
        if (int.Parse(QueryParams["filter"]) != 4)
        {

            cell = "A" + row.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = sgstno;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 12].Merge();
        }
        else
        {
            cell = "O" + row.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = sgstno;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();
        }

        // Row 3 is where the first party block starts.
        row = row + 1;

        // `ToTable(true, "ctin")` gives one row per distinct supplier GSTIN in table 0. That list
        // decides how many party blocks are printed. The note rows for each party come from table
        // 1.
        DataView dv3 = ds.Tables[0].DefaultView;
        DataTable dt = dv3.ToTable(true, "ctin");

        int irow;
        int ictinRows = 0;
        ictinRows = dt.Rows.Count;
        DataTable tblctin;
        // `dvc` is reused for every party: its `RowFilter` is reset on each pass, and each party's
        // rows are taken from it through `ToTable()` before the next filter is set.
        DataView dvc = ds.Tables[1].DefaultView;

        for (irow = 0; irow < ictinRows; irow++)
        {
            // Running totals are per party. They restart here, so the yellow totals row under each
            // party covers only that party's notes.
            tDiffTax = 0; tDiffTaxVal = 0; tDiffVal = 0; t3BTOT = 0; t3BTaxVal = 0; t3BVal = 0; tTotal = 0; tTaxVal = 0; tVal = 0;
            tCESS = 0; tCGST = 0; tSGST = 0; tIGST = 0;
            t3BCESS = 0; t3BCGST = 0; t3BSGST = 0; t3BIGST = 0;
            tDiff_CESS = 0; tDiff_CGST = 0; tDiff_SGST = 0; tDiff_IGST = 0;

            // After the first party, `row` already points one past the previous totals row. Adding
            // two more leaves two empty rows between party blocks.
            if (irow > 0)
            {
                row = row + 1;
                row = row + 1;
            }
            // A rollover before the header keeps a party's band, section headings and column
            // headings together on the new sheet. `addNewSheetnote` returns the row where writing
            // continues.
            if (row > MaxRow)
            {
                sheetno = sheetno + 1;
                row = addNewSheetnote(ref book, stype, ref sheetno, mpath, nature, ds);
            }

            // The modulo test is true at `irow` 0 and then every 50 parties. Each time, the
            // workbook is written to `mpath` in xlsx format and `book` is replaced by a freshly
            // opened copy of that file. Because `book` is a ref parameter, the caller also ends up
            // holding the reopened workbook.
            if (((irow % 50) == 0))
            {
                book.SaveAs(mpath, NativeExcel.XlFileFormat.xlOpenXMLWorkbook);
                book = NativeExcel.Factory.OpenWorkbook(mpath);
            }

            // The party name comes from the first detail row for this GSTIN. If table 1 has no
            // rows for it, the name is empty and the band shows only "( GSTIN )".
            stb = dt.Rows[irow]["ctin"].ToString();
            dvc.RowFilter = "ctin='" + stb + "'";
            cname = dvc.Count > 0 ? dvc[0]["cname"].ToString() : string.Empty;

            cell = "F" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = cname + " ( " + stb + " )";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            // The party name sits in the merged F–M block, while the pink fill spans the full
            // width up to `MaxCol`.
            book.Worksheets[sheetno].Range[row, 6, row, 13].Merge();
            book.Worksheets[sheetno].Range[row, 1, row, MaxCol].Interior.Color = clrHead1;
            Color clrHead = ColHeadingGrid;
            Color clrHeadE = System.Drawing.Color.FromArgb(242, 242, 242);

            // Section heading row: "As per Records" over A–R, the portal side over S–AI, and
            // "Difference" over AJ–AU.
            row = row + 1;

            cell = "A" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "As per Records";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            book.Worksheets[sheetno].Range[row, 1, row, 18].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[row, 1, row, 18].Merge();
            book.Worksheets[sheetno].Range[row, 1, row, 18].Interior.Color = clrHead;
            Color clrHead3Bsh = Color.FromArgb(47, 117, 181);
            Color clrH2Bsh = ColorTranslator.FromHtml("#ddebf7");
            Color clrH3Bsh = Color.FromArgb(248, 203, 173);
            Color clrHead1_2bh = Color.LightYellow;
            Color clrHead1_2bh2 = Color.Yellow;
            // Filter 3 lists notes that have no portal counterpart, so neither the portal section
            // nor the difference section is written for it.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                cell = "S" + row.ToString();
                // With filter 4 the records side is hidden, so the section heading over S shows
                // the party name instead of the portal label. The part of the band row above it
                // (S–AI) is repainted white.
                if (int.Parse(QueryParams["filter"]) == 4)
                {
                    book.Worksheets[sheetno].Range[row - 1, 19, row - 1, 35].Interior.Color = Color.White;
                    book.Worksheets[sheetno].Cells[cell].Value = cname + " ( " + stb + " )";
                }
                else
                    book.Worksheets[sheetno].Cells[cell].Value = getAsper2a2b();
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
                book.Worksheets[sheetno].Range[row, 19, row, 35].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Range[row, 19, row, 35].Merge();
                if (int.Parse(QueryParams["filter"]) == 4)
                    book.Worksheets[sheetno].Range[row, 19, row, 35].Interior.Color = clrHead1;
                else
                {
                    book.Worksheets[sheetno].Range[row, 19, row, 35].Interior.Color = clrHead3Bsh;
                    book.Worksheets[sheetno].Range[row, 18, row, 32].Font.Color = System.Drawing.Color.White;
                }

                // The "Difference" block is merged over AJ–AU (columns 36–47). That is the same
                // span the per-note difference cells and their red text use further down.
                cell = "AJ" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Difference";
                book.Worksheets[sheetno].Range[row, 36, row, 47].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
                book.Worksheets[sheetno].Range[row, 36, row, 47].Merge();
                book.Worksheets[sheetno].Range[row, 36, row, 47].Interior.Color = clrH3Bsh;
            }
            // Widths are set through the row 1 cell of each column, which sizes the whole column.
            // They are re-applied for every party, so a sheet started by a rollover gets its
            // widths when the next party begins. A width of 0 hides the column while its values
            // are still written and totalled.
            if (int.Parse(QueryParams["filter"]) == 4)
            {
                // Filter 4 hides every records column A–R, leaving only the portal side visible.
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(0);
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
            }
            else
            {
                // Columns L–O (the separate tax heads on the records side) are hidden in both
                // branches below. Only the combined "TAX" column K stays visible.
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);
                // Filter 3 shows only the records side, so it widens the note number, date and
                // remark columns.
                if (int.Parse(QueryParams["filter"]) == 3)
                {
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(25);
                }
                else
                {

                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["k1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["l1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(5);
                    if (int.Parse(QueryParams["filter"]) == 3)
                        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(25);
                    else
                        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(7);
                }
            }
            // On the portal side, columns AB–AE (its separate tax heads) are hidden in both
            // branches, matching L–O on the records side.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(8);
                if (int.Parse(QueryParams["filter"]) == 4)
                {
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);

                    book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(15);

                }
                else
                {
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);
                    // For a 2B report the "3B Status" column AF is hidden. Its values are still
                    // written.
                    if (ReportId.ToUpper() == "2B")
                        book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(0);
                    else
                        book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(7);
                }
                // With filter 4 every difference column AJ–AU is hidden. Otherwise the four
                // mismatch-flag columns and the combined value, taxable and tax differences are
                // visible, the per-head differences AQ–AT are hidden, and AU is kept wide for the
                // match-level text.
                if (int.Parse(QueryParams["filter"]) == 4)
                {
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
                    book.Worksheets[sheetno].Cells["AU1"].ColumnWidth = Convert.ToDouble(0);
                }
                else
                {
                    book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AU1"].ColumnWidth = Convert.ToDouble(30);
                }
            }
            // Column headings row. Columns A–R always get headings. S–AI and AJ–AU get them only
            // when filter is not 3, matching the data written for each note below.
            row = row + 1;
            cell = "A" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Sr";

            cell = "B" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Status";

            cell = "C" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Period";

            cell = "D" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Note No";

            cell = "E" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "POS";

            cell = "F" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Note Date";
            book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cell = "G" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Note Type";
            book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            cell = "H" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Note Value ";
            book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            cell = "I" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            cell = "J" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "RATE";
            book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            cell = "K" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "TAX";
            book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            cell = "L" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "IGST";

            cell = "M" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "CGST";

            cell = "N" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "SGST";

            cell = "O" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "CESS";


            // P and Q show yes/no values built from the note's CFS and reverse-charge flags
            // (`getYesNo`).
            cell = "P" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "CFS";

            cell = "Q" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "RC";
            cell = "R" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Remark";

            // Gray heading fill across the records block, A to R.
            book.Worksheets[sheetno].Range[row, 1, row, 18].Interior.Color = clrHead;
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                cell = "S" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Period";

                cell = "T" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Note No";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;


                cell = "U" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "POS";

                cell = "V" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Note Date";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                cell = "W" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Note Type";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;


                cell = "X" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Note Value ";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;



                cell = "Y" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Rate";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                cell = "Z" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                cell = "AA" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "TAX";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                cell = "AB" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "IGST";

                cell = "AC" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "CGST";

                cell = "AD" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "SGST";

                cell = "AE" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "CESS";

                // AF takes the portal's 3B status (`get3BSTATUS`) and AG the portal's R1 date, as
                // written; neither has a records-side counterpart.
                cell = "AF" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "3B Status";

                cell = "AG" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "R1 Date";

                cell = "AH" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "RC";

                cell = "AI" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Remark";


                // Blue fill with white text marks the portal heading block S–AI.
                book.Worksheets[sheetno].Range[row, 19, row, 35].Interior.Color = clrHead3Bsh;
                book.Worksheets[sheetno].Range[row, 19, row, 35].Font.Color = System.Drawing.Color.White;

                // AJ–AM hold "Mismatch" flags for period, note number, POS and note date. AN–AT
                // hold amount differences, and AU holds the match-level text.
                cell = "Aj" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Period";

                cell = "Ak" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Note No";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;


                cell = "Al" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "POS";

                cell = "AM" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Note Date";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;


                cell = "AN" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Note Value ";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                cell = "AO" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                cell = "AP" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "TAX";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;


                cell = "AQ" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "IGST";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                cell = "AR" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "CGST";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                cell = "AS" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "SGST";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                cell = "AT" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "CESS";

                cell = "AU" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Remark/Matching Criteria";

                book.Worksheets[sheetno].Range[row, 36, row, 47].Interior.Color = clrH3Bsh;
            }


            // Per-note amounts for each side, plus their differences, are all reset at the start
            // of each note. The differences are always portal minus records.
            decimal tNoteCESS = 0, tNoteSGST = 0, tNoteCGST = 0, tNoteIGST = 0, tNoteAmt = 0, tNoteVal = 0;
            decimal tNote_3BCESS = 0, tNote_3BSGST = 0, tNote_3BCGST = 0, tNote_3BIGST = 0, tNote_3BTaxVal = 0, tNote_3BVal = 0;
            decimal Diff_CESS = 0, Diff_SGST = 0, Diff_CGST = 0, Diff_IGST = 0, Diff_TaxVal = 0, Diff_Val = 0;

            // Bolds the cell in `cell`, which holds whichever heading was written last, then wraps
            // and borders the whole heading row up to `MaxCol`.
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            book.Worksheets[sheetno].Range[row, 1, row, MaxCol].WrapText = true;
            book.Worksheets[sheetno].Cells[row, 1, row, MaxCol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[row, 1, row, MaxCol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[row, 1, row, MaxCol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[row, 1, row, MaxCol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;


            row = row + 1;
            int intSRNO = 0;
            int intRow3B = 0, intReconRow = 0;
            // `ToTable()` copies the rows currently passing this party's filter. Sorting that copy
            // by records note date and then portal note date sets the print order without changing
            // `dvc`'s own sort.
            tblctin = dvc.ToTable();
            DataView view2 = tblctin.DefaultView;
            DataView newView = view2.ToTable().DefaultView;

            newView.Sort = "idt,idtGSTN";
            int intRecord = 0;
            string My3BPeriod = "";
            string MyPeriod = "";

            string MyIdt = "";
            string MyInum = "";
            string MyPOS = "";

            string My3BIdt = "";
            string My3BInum = "";
            string My3BPOS = "";

            string strMyMsg = "";
            // The running totals start from zero again here, just before this party's note rows
            // are written.
            tDiffTax = 0; tDiffTaxVal = 0; tDiffVal = 0; t3BTOT = 0; t3BTaxVal = 0; t3BVal = 0; tTotal = 0; tTaxVal = 0; tVal = 0;
            tCESS = 0; tCGST = 0; tSGST = 0; tIGST = 0;
            t3BCESS = 0; t3BCGST = 0; t3BSGST = 0; t3BIGST = 0;
            tDiff_CESS = 0; tDiff_CGST = 0; tDiff_SGST = 0; tDiff_IGST = 0;


            intRecord = 0;
            intRow3B = 0;

            // One worksheet row per note row. The records and portal sides of a matched pair share
            // the same row.
            for (int idtExport = 0; idtExport < newView.Count; idtExport++)
            {
                // A rollover inside a party continues the rows on the next sheet at the row
                // `addNewSheetnote` returns. The heading rows written above are not repeated by
                // this method.
                if (row > MaxRow)
                {
                    sheetno = sheetno + 1;
                    row = addNewSheetnote(ref book, stype, ref sheetno, mpath, nature, ds);
                }

                // The serial number counts notes within the current party, not across the sheet,
                // because `intSRNO` is reset for each party.
                intSRNO++;
                cell = "A" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = intSRNO.ToString();


                tNoteCESS = 0; tNoteSGST = 0; tNoteCGST = 0; tNoteIGST = 0; tNoteAmt = 0; tNoteVal = 0;
                tNote_3BCESS = 0; tNote_3BSGST = 0; tNote_3BCGST = 0; tNote_3BIGST = 0; tNote_3BTaxVal = 0; tNote_3BVal = 0;
                Diff_CESS = 0; Diff_SGST = 0; Diff_CGST = 0; Diff_IGST = 0; Diff_TaxVal = 0; Diff_Val = 0;
                tNoteTot = 0; tNote_3BTot = 0; Dift_Tax = 0;

                intRecord = 0;
                intRow3B = 0;
                itype = "";
                strMyMsg = "";

                // `intRecord` is 1 when the records side exists, and a blank or "0" `swperiod`
                // clears it. It feeds the status text and decides whether mismatch flags and
                // match-level text are shown.
                intRecord = 1;

                DataRow dr = newView[idtExport].Row;

                string asper3BPeriod = dr["swperiod"].ToString();
                if (asper3BPeriod.Trim() == "" || asper3BPeriod.Trim() == "0") intRecord = 0;

                MyPeriod = dr["swperiod"].ToString();
                cell = "C" + row.ToString();
                // Period text is the short month name from `getMonthshortFirstThree` plus the
                // source year after a comma. `MyPeriod` keeps the raw period code, and the
                // mismatch test below compares only those codes, not the year.
                strVal = getMonthshortFirstThree(MyPeriod) + "," + dr["source_year"].ToString();
                print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                cell = "D" + row.ToString();
                strVal = dr["inum"].ToString();
                MyInum = strVal;
                print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                cell = "E" + row.ToString();
                // The cell shows the state name looked up from the POS code, but `MyPOS` keeps the
                // raw code, so the POS mismatch test compares codes.
                strVal = gststatenamebygstcode(dr["pos"].ToString());
                MyPOS = dr["pos"].ToString();
                print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                cell = "F" + row.ToString();
                strVal = dr["idt"].ToString();
                // A non-empty date is parsed with the current culture and reformatted as
                // dd-MMM-yy, and a value that will not parse throws. `MyIdt` holds the formatted
                // text, so the later date comparison works on the formatted strings.
                if (strVal.Trim() != "") strVal = Convert.ToDateTime(strVal).ToString("dd-MMM-yy");
                MyIdt = strVal;
                print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                cell = "G" + row.ToString();
                // The note type code is turned into its display text by `GetDebitCredit` before it
                // is written.
                strVal = GetDebitCredit(dr["ntty"].ToString());
                print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);


                cell = "H" + row.ToString();
                strVal = dr["val"].ToString();
                // Each amount is both written as text and converted with `CDec`, so it can be
                // added to the party totals and subtracted from the portal amount.
                tNoteVal = CDec(dr["val"].ToString());
                tVal = tVal + tNoteVal;
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);


                cell = "I" + row.ToString();
                strVal = dr["txval"].ToString();
                tNoteAmt = CDec(dr["txval"].ToString());
                tTaxVal = tTaxVal + tNoteAmt;
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                cell = "J" + row.ToString();
                strVal = dr["rate"].ToString();
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                // IGST, CGST, SGST and CESS are written into columns that are width 0, but they
                // are still summed into the party totals and into the combined tax in K.
                cell = "L" + row.ToString();
                strVal = dr["iamt"].ToString();
                tNoteIGST = CDec(dr["iamt"].ToString());
                tIGST = tIGST + tNoteIGST;
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                cell = "M" + row.ToString();
                strVal = dr["camt"].ToString();
                tNoteCGST = CDec(dr["camt"].ToString());
                tCGST = tCGST + tNoteCGST;
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                cell = "N" + row.ToString();
                strVal = dr["samt"].ToString();
                tNoteSGST = CDec(dr["samt"].ToString());
                tSGST = tSGST + tNoteSGST;
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                cell = "O" + row.ToString();
                strVal = dr["csamt"].ToString();
                tNoteCESS = CDec(dr["csamt"].ToString());
                tCESS = tCESS + tNoteCESS;
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                // K is written after L–O because it is their sum. For example, IGST 90, CGST 0,
                // SGST 0 and CESS 10 give 100 in K.
                tNoteTot = tNoteIGST + tNoteCGST + tNoteSGST + tNoteCESS;
                cell = "K" + row.ToString();
                strVal = tNoteTot.ToString();
                tTotal = tTotal + tNoteTot;
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                cell = "P" + row.ToString();

                strVal = getYesNo(dr["CFS"].ToString());

                print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                cell = "Q" + row.ToString();
                strVal = getYesNo(dr["rchrg"].ToString());
                print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                cell = "R" + row.ToString();
                strVal = dr["remark"].ToString();

                print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                // The records side's match description is the default. If the note has a portal
                // side, it is replaced by the portal's description below.
                strMyMsg = dr["matchlevel_desc"].ToString();

                book.Worksheets[sheetno].Range[row, 1, row, 18].Interior.Color = clrHeadE;
                intReconRow = row;
                // The portal side is filled only when filter is not 3 and the row has a portal
                // period (`swperiodGSTN`). In that case `intRow3B` becomes 1 and the portal
                // amounts feed the differences. Otherwise all portal amounts stay 0.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    intRow3B = 0;
                    intReconRow = row;
                    if ((dr["swperiodGSTN"].ToString()) != "")
                    {
                        intReconRow = row;
                        intRow3B = 1;
                        My3BPeriod = dr["swperiodGSTN"].ToString();
                        cell = "s" + row.ToString();
                        // Same period text as column C, built from the portal's period code and
                        // year. `My3BPeriod` keeps the raw code for comparison.
                        strVal = getMonthshortFirstThree(My3BPeriod) + "," + dr["source_yearGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                        cell = "T" + row.ToString();
                        strVal = dr["inumGSTN"].ToString();
                        My3BInum = strVal;
                        print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                        cell = "U" + row.ToString();
                        strVal = gststatenamebygstcode(dr["posGSTN"].ToString());
                        My3BPOS = dr["posGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                        cell = "V" + row.ToString();
                        strVal = dr["idtGSTN"].ToString();
                        if (strVal.Trim() != "") strVal = Convert.ToDateTime(strVal).ToString("dd-MMM-yy");
                        My3BIdt = strVal;
                        print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                        cell = "W" + row.ToString();
                        strVal = GetDebitCredit(dr["nttyGSTN"].ToString());

                        print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                        cell = "X" + row.ToString();
                        strVal = dr["valGSTN"].ToString();
                        // Portal value and taxable value are added to the party's portal totals,
                        // which appear in X and Z of the totals row.
                        tNote_3BVal = CDec(dr["valGSTN"].ToString());
                        t3BVal = t3BVal + CDec(dr["valGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                        cell = "Y" + row.ToString();
                        strVal = dr["rateGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                        cell = "Z" + row.ToString();
                        strVal = dr["txvalGSTN"].ToString();
                        tNote_3BTaxVal = CDec(dr["txvalGSTN"].ToString());
                        t3BTaxVal = t3BTaxVal + CDec(dr["txvalGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                        cell = "AB" + row.ToString();
                        strVal = dr["iamtGSTN"].ToString();
                        tNote_3BIGST = CDec(dr["iamtGSTN"].ToString());
                        t3BIGST = t3BIGST + tNote_3BIGST;
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                        cell = "AC" + row.ToString();
                        strVal = dr["camtGSTN"].ToString();
                        tNote_3BCGST = CDec(dr["camtGSTN"].ToString());
                        t3BCGST = t3BCGST + tNote_3BCGST;
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                        cell = "AD" + row.ToString();
                        strVal = dr["samtGSTN"].ToString();
                        tNote_3BSGST = CDec(dr["samtGSTN"].ToString());
                        t3BSGST = t3BSGST + tNote_3BSGST;
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                        cell = "AE" + row.ToString();
                        strVal = dr["csamtGSTN"].ToString();
                        tNote_3BCESS = CDec(dr["csamtGSTN"].ToString());
                        t3BCESS = t3BCESS + tNote_3BCESS;
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                        // AA is the portal's combined tax, the sum of its four heads, mirroring K
                        // on the records side.
                        tNote_3BTot = tNote_3BIGST + tNote_3BCGST + tNote_3BSGST + tNote_3BCESS;
                        cell = "AA" + row.ToString();
                        strVal = tNote_3BTot.ToString();
                        t3BTOT = t3BTOT + tNote_3BTot;
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                        // The portal's 3B status text is produced by `get3BSTATUS` from the
                        // `cfs3BGSTN` flag.
                        cell = "AF" + row.ToString();
                        strVal = get3BSTATUS(dr["cfs3BGSTN"].ToString());

                        print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                        cell = "AG" + row.ToString();
                        strVal = dr["fldtr1GSTN"].ToString();

                        print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                        cell = "AH" + row.ToString();
                        strVal = getYesNo(dr["rchrgGSTN"].ToString());

                        print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                        cell = "AI" + row.ToString();
                        strVal = dr["remarkGSTN"].ToString();

                        print_excelValueMultiplesheet(ref book, cell, strVal, 0, false, sheetno);

                        // When a portal side exists, its match description decides the "ok" test
                        // and the status text. Its match level code is kept for the AU column.
                        strMyMsg = dr["matchlevel_descGSTN"].ToString();
                        itype = dr["matchlevelGSTN"].ToString();
                        book.Worksheets[sheetno].Range[row, 19, row, 35].Interior.Color = clrH2Bsh;
                    }

                }
                // The records block always gets the light gray fill and the portal block S–AI the
                // light blue fill. The blue is applied even when no portal data was written for
                // this note.
                book.Worksheets[sheetno].Range[row, 1, row, 18].Interior.Color = clrHeadE;
                book.Worksheets[sheetno].Range[row, 19, row, 35].Interior.Color = clrH2Bsh;
                // Every difference is portal minus records. For example, a records value of 1000
                // against a portal value of 1180 gives 180. With no portal side the portal amounts
                // are 0, so a records taxable value of 500 gives -500.
                Dift_Tax = tNote_3BTot - tNoteTot;
                Diff_Val = tNote_3BVal - tNoteVal;
                Diff_TaxVal = tNote_3BTaxVal - tNoteAmt;
                Diff_IGST = tNote_3BIGST - tNoteIGST;
                Diff_CGST = tNote_3BCGST - tNoteCGST;
                Diff_SGST = tNote_3BSGST - tNoteSGST;
                Diff_CESS = tNote_3BCESS - tNoteCESS;

                // The difference and status section exists only when filter is not 3. For filter 3
                // the differences are computed but neither written nor totalled, and column B
                // stays blank.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    // Mismatch flags need both sides (`intRow3B` and `intRecord`) and a match
                    // description other than "ok", compared after trimming and ignoring case. Each
                    // flag is blank when the two sides are equal and "Mismatch" when they differ.
                    if (intRow3B > 0 && intRecord > 0 && strMyMsg.Trim().Trim().ToLower() != "ok")
                    {
                        strVal = My3BPeriod == MyPeriod ? "" : "Mismatch";
                        cell = "AJ" + intReconRow.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                        strVal = My3BInum == MyInum ? "" : "Mismatch";
                        cell = "AK" + intReconRow.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                        strVal = My3BPOS == MyPOS ? "" : "Mismatch";
                        cell = "AL" + intReconRow.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                        // Dates are compared as their dd-MMM-yy strings, so two dates that print
                        // the same count as equal.
                        strVal = My3BIdt == MyIdt ? "" : "Mismatch";
                        cell = "AM" + intReconRow.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                    }
                    else
                    {
                        // When the flag test fails, the four flag cells are written as empty
                        // strings, so nothing shows in them for this row.
                        strVal = "";
                        cell = "AJ" + row.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                        cell = "AK" + row.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                        cell = "AL" + row.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                        cell = "AM" + row.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                    }

                    // Each difference cell is filled only when the note is not "ok" and that
                    // difference is non-zero, and only then is it added to the party's difference
                    // total. An "ok" note with a non-zero difference therefore shows a blank and
                    // adds nothing to the total.
                    cell = "AN" + intReconRow.ToString();
                    if (strMyMsg.Trim().Trim().ToLower() != "ok" && Diff_Val != 0)
                    {
                        strVal = Diff_Val.ToString();
                        tDiffVal = tDiffVal + Diff_Val;
                    }
                    else
                    {
                        strVal = "";
                    }
                    print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);


                    cell = "AO" + intReconRow.ToString();
                    if (strMyMsg.Trim().Trim().ToLower() != "ok" && Diff_TaxVal != 0)
                    {
                        strVal = Diff_TaxVal.ToString();
                        tDiffTaxVal = tDiffTaxVal + Diff_TaxVal;
                    }
                    else
                    {
                        strVal = "";
                    }
                    print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);


                    cell = "AP" + intReconRow.ToString();
                    // The tax difference compares the combined totals (AA minus K), not any one
                    // head. For example, 118 on the portal against 100 in records gives 18.
                    if (strMyMsg.Trim().Trim().ToLower() != "ok" && Dift_Tax != 0)
                    {
                        tDiffTax = tDiffTax + Dift_Tax;
                        strVal = Dift_Tax.ToString();
                    }
                    else
                    {
                        strVal = "";
                    }
                    print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                    cell = "AQ" + intReconRow.ToString();
                    if (strMyMsg.Trim().Trim().ToLower() != "ok" && Diff_IGST != 0)
                    {
                        strVal = Diff_IGST.ToString();
                        tDiff_IGST = tDiff_IGST + Diff_IGST;
                    }
                    else
                    {
                        strVal = "";
                    }
                    print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                    cell = "AR" + intReconRow.ToString();
                    if (strMyMsg.Trim().Trim().ToLower() != "ok" && Diff_CGST != 0)
                    {
                        strVal = Diff_CGST.ToString();
                        tDiff_CGST = tDiff_CGST + Diff_CGST;
                    }
                    else
                    {
                        strVal = "";
                    }
                    print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                    cell = "AS" + intReconRow.ToString();
                    if (strMyMsg.Trim().Trim().ToLower() != "ok" && Diff_SGST != 0)
                    {
                        strVal = Diff_SGST.ToString();
                        tDiff_SGST = tDiff_SGST + Diff_SGST;
                    }
                    else
                    {
                        strVal = "";
                    }
                    print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                    cell = "AT" + intReconRow.ToString();
                    if (strMyMsg.Trim().Trim().ToLower() != "ok" && Diff_CESS != 0)
                    {
                        strVal = Diff_CESS.ToString();
                        tDiff_CESS = tDiff_CESS + Diff_CESS;
                    }
                    else
                    {
                        strVal = "";
                    }
                    print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                    // The match-level text follows the same conditions as the mismatch flags, plus
                    // a non-empty portal match level. Otherwise AU is blank.
                    cell = "AU" + intReconRow.ToString();
                    strVal = "";
                    if (intRow3B > 0 && intRecord > 0 && strMyMsg.Trim().Trim().ToLower() != "ok" && itype.Trim() != "")
                        strVal = fnMatchLevelText(itype);
                    print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                    // The status in column B is derived by `GetStatusF` from the match description
                    // and from whether each side is present. It is written on the note's own row.
                    cell = "B" + intReconRow.ToString();
                    strVal = GetStatusF(strMyMsg, intRow3B, intRecord);
                    print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);

                    // Red text on a light yellow fill marks the difference block of every note
                    // row, including rows where the cells are blank.
                    book.Worksheets[sheetno].Range[intReconRow, 36, intReconRow, 47].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Range[intReconRow, 36, intReconRow, 47].Interior.Color = clrHead1_2bh;

                }
                // Moves to the next note's row. After the last note, `row` is the party's totals
                // row.
                row++;
            }

            cell = "H" + row.ToString();
            // The "####0.00" format always gives two decimals and no grouping, so 1234.5 prints as
            // "1234.50" and -180 as "-180.00".
            strVal = tVal.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

            cell = "I" + row.ToString();
            strVal = tTaxVal.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

            cell = "K" + row.ToString();
            strVal = tTotal.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

            cell = "L" + row.ToString();
            strVal = tIGST.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

            cell = "M" + row.ToString();
            strVal = tCGST.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

            cell = "N" + row.ToString();
            strVal = tSGST.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

            cell = "O" + row.ToString();
            strVal = tCESS.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

            // Portal totals (X, Z, AA–AE) and difference totals (AN–AT) are written only when
            // filter is not 3, matching the columns filled for each note.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                cell = "X" + row.ToString();
                strVal = t3BVal.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

                cell = "Z" + row.ToString();
                strVal = t3BTaxVal.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

                cell = "AA" + row.ToString();
                strVal = t3BTOT.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

                cell = "AB" + row.ToString();
                strVal = t3BIGST.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

                cell = "AC" + row.ToString();
                strVal = t3BCGST.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

                cell = "AD" + row.ToString();
                strVal = t3BSGST.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

                cell = "AE" + row.ToString();
                strVal = t3BCESS.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

                // The difference totals include only the amounts shown on the note rows: notes
                // marked "ok" and zero differences add nothing.
                cell = "An" + row.ToString();
                strVal = tDiffVal.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

                cell = "Ao" + row.ToString();
                strVal = tDiffTaxVal.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

                cell = "AP" + row.ToString();
                strVal = tDiffTax.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;


                cell = "AQ" + row.ToString();
                strVal = tDiff_IGST.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

                cell = "AR" + row.ToString();
                strVal = tDiff_CGST.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

                cell = "AS" + row.ToString();
                strVal = tDiff_SGST.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;

                cell = "AT" + row.ToString();
                strVal = tDiff_CESS.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, strVal, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = clrHead1_2bh2;
            }

            // Steps past the totals row. The next party adds two more rows to leave its gap.
            row++;

        }

        // The next free row on the current sheet (`sheetno`) is stored for use after this method
        // returns. With no parties at all it stays 3.
        maxRowCdn = row;
    }
}
