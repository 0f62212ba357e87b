/*
 * Fills fixed rows of an annual turnover worksheet in a NativeExcel workbook. Five block printers
 * each call print_AnnualTurnOverView_Detailsnew once per row. Each call passes a row key and a
 * target row number, along with the same sheet index, DataTable and year. Four of those printers
 * then pass the DataTable on to set_netTurnoverDataV. print_AnnualTurnOverViewNetTurnover writes
 * rows 226 to 228 from the class fields Netgstrval1–12 and NetBooks1–12, choosing columns by year
 * and by GlobalIsoptQtr. Those rows show whatever values the fields hold when it runs, so their
 * contents depend on which calls came before it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Writes thirteen rows, 163 to 175, one per key, in the key order shared by the next three
    /// methods; each key gets its own row, so keys map one-to-one onto worksheet rows. Only after
    /// all thirteen detail calls does the same DataTable go to set_netTurnoverDataV, so that call
    /// sees the table as it stands after them.
    /// </summary>
    private void print_AnnualTurnOverViewcdnrcdnr(ref NativeExcel.IWorkbook book, int sheetno, DataTable dt, int year)
    {
        // Row numbers are absolute worksheet rows; nothing here derives them, so moving a block in
        // the template means changing every number in that block.
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 163);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-cy", 164);
        // 'total' sits between the current-year and previous-year preprd keys, so its row (165) is
        // the third of the block, not the last.
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "total", 165);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-py", 166);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmcy", 167);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-pd", 168);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-nd", 169);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmny", 170);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-pd", 171);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-nd", 172);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "gstrval", 173);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 174);
        // The 'differ' row closes each block: row 175 here, then 191, 207 and 223 in the next
        // three blocks.
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 175);
        // Called once per block, so running all four block methods calls it four times with the
        // same dt.
        set_netTurnoverDataV(dt);
    }

    /// <summary>
    /// Same thirteen keys in the same order as the method above, placed at rows 179 to 191, sixteen
    /// rows below the first block (163 + 16 = 179).
    /// </summary>
    private void print_AnnualTurnOverViewcdnurb2cl(ref NativeExcel.IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 179);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-cy", 180);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "total", 181);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-py", 182);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmcy", 183);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-pd", 184);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-nd", 185);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmny", 186);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-pd", 187);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-nd", 188);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "gstrval", 189);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 190);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 191);
        set_netTurnoverDataV(dt);
    }

    /// <summary>
    /// Third block, rows 195 to 207, again starting sixteen rows below the previous block's start.
    /// </summary>
    private void print_AnnualTurnOverViewcdnurexpwpt(ref NativeExcel.IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 195);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-cy", 196);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "total", 197);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-py", 198);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmcy", 199);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-pd", 200);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-nd", 201);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmny", 202);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-pd", 203);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-nd", 204);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "gstrval", 205);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 206);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 207);
        set_netTurnoverDataV(dt);
    }

    /// <summary>
    /// Fourth block, rows 211 to 223, ending two rows above the net turnover rows that start at row
    /// 226.
    /// </summary>
    private void print_AnnualTurnOverViewcdnurexpwopt(ref NativeExcel.IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 211);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-cy", 212);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "total", 213);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-py", 214);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmcy", 215);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-pd", 216);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-nd", 217);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmny", 218);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-pd", 219);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-nd", 220);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "gstrval", 221);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 222);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 223);
        set_netTurnoverDataV(dt);
    }

    /// <summary>
    /// Writes a shorter block of seven keys to rows 232 to 238: filed, cpdmcy, both amddiffny keys,
    /// then gstrval, books and differ. It leaves out the preprd, total, cpdmny and amddiffcy keys,
    /// and unlike the four methods above it does not call set_netTurnoverDataV.
    /// </summary>
    private void print_AnnualTurnOverViewAtNew(ref NativeExcel.IWorkbook book, int sheetno, DataTable dt, int year)
    {
        // Row 232 starts four rows after row 228, the last net turnover row.
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 232);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmcy", 233);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-pd", 234);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-nd", 235);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "gstrval", 236);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 237);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 238);
    }
    /// <summary>
    /// Writes three rows of net figures: row 226 from the Netgstrval fields, row 227 from the
    /// NetBooks fields and row 228 from their difference. It only reads those fields and never sets
    /// them, so it has to run after whatever fills them. All three rows use the same column layout,
    /// picked by two tests: year equal to 2017 and GlobalIsoptQtr equal to 0. Columns past the last
    /// one written in a branch are left as the workbook already has them.
    /// </summary>
    private void print_AnnualTurnOverViewNetTurnover(ref NativeExcel.IWorkbook book, int sheetno, int year)
    {
        // Row 226 sits just below the fourth detail block, which ends at row 223.
        int row_index = 226;

        // Addresses are column letter plus row number, e.g. "D" + 226 gives "D226", the A1-style
        // reference passed to the Cells indexer.
        String scol1 = "D" + row_index.ToString();
        decimal cellvaldec = new decimal(0);

        // Only the exact value 2017 takes this branch; every other year, earlier or later, uses
        // the twelve-column or four-column layout below.
        if (year == 2017)
        {
            // Zero selects the month-by-month layout; any nonzero value, not just 1, falls to the
            // quarterly branch.
            if (GlobalIsoptQtr == 0)
            {
                // Nine columns, D to L, are filled from suffixes 7 to 12 and then 1 to 3, so the
                // series wraps after 12: J226 takes Netgstrval1, not Netgstrval10.
                scol1 = "D" + row_index.ToString();
                cellvaldec = Netgstrval7;
                // Each assignment writes a numeric decimal value to the sheet chosen by sheetno,
                // replacing whatever the cell held.
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;

                scol1 = "E" + row_index.ToString();
                cellvaldec = Netgstrval8;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "F" + row_index.ToString();
                cellvaldec = Netgstrval9;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "G" + row_index.ToString();
                cellvaldec = Netgstrval10;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "H" + row_index.ToString();
                cellvaldec = Netgstrval11;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "I" + row_index.ToString();
                cellvaldec = Netgstrval12;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "J" + row_index.ToString();
                cellvaldec = Netgstrval1;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "K" + row_index.ToString();
                cellvaldec = Netgstrval2;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "L" + row_index.ToString();
                cellvaldec = Netgstrval3;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
            }
            else
            {//quarterly
                // Three columns, D to F, from suffixes 2, 3 and 4. Suffix 1 is not written in the
                // 2017 quarterly layout, and column G onward is left untouched.
                scol1 = "D" + row_index.ToString();
                cellvaldec = Netgstrval2;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "E" + row_index.ToString();
                cellvaldec = Netgstrval3;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "F" + row_index.ToString();
                cellvaldec = Netgstrval4;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
            }
        }
        else
        {
            if (GlobalIsoptQtr == 0)
            {
                // Twelve columns, D to O, from suffixes 4 to 12 then 1 to 3, so D takes
                // Netgstrval4 and M, the tenth column, wraps back to Netgstrval1.
                scol1 = "D" + row_index.ToString();
                cellvaldec = Netgstrval4;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "E" + row_index.ToString();
                cellvaldec = Netgstrval5;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "F" + row_index.ToString();
                cellvaldec = Netgstrval6;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "G" + row_index.ToString();
                cellvaldec = Netgstrval7;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "H" + row_index.ToString();
                cellvaldec = Netgstrval8;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "I" + row_index.ToString();
                cellvaldec = Netgstrval9;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "J" + row_index.ToString();
                cellvaldec = Netgstrval10;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "K" + row_index.ToString();
                cellvaldec = Netgstrval11;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "L" + row_index.ToString();
                cellvaldec = Netgstrval12;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                // Columns M, N and O are written only in this branch; the 2017 monthly layout
                // stops at L.
                scol1 = "M" + row_index.ToString();
                cellvaldec = Netgstrval1;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "N" + row_index.ToString();
                cellvaldec = Netgstrval2;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "O" + row_index.ToString();
                cellvaldec = Netgstrval3;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
            }
            else
            {//quarterly
                // Four columns, D to G, from suffixes 1 to 4 in order, unlike the 2017 quarterly
                // branch, which starts at suffix 2 and stops at F.
                scol1 = "D" + row_index.ToString();
                cellvaldec = Netgstrval1;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "E" + row_index.ToString();
                cellvaldec = Netgstrval2;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "F" + row_index.ToString();
                cellvaldec = Netgstrval3;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "G" + row_index.ToString();
                cellvaldec = Netgstrval4;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
            }
        }

        // Row 227 repeats row 226's column-to-suffix mapping exactly, with NetBooks fields in
        // place of Netgstrval. A change to one row's mapping has to be copied to the other two
        // rows, or the columns will no longer line up.
        row_index = 227;

        scol1 = "D" + row_index.ToString();
        if (year == 2017)
        {
            if (GlobalIsoptQtr == 0)
            {
                // Same nine-column wrap as row 226: D227 holds NetBooks7 and L227 holds NetBooks3.
                scol1 = "D" + row_index.ToString();
                cellvaldec = NetBooks7;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;

                scol1 = "E" + row_index.ToString();
                cellvaldec = NetBooks8;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "F" + row_index.ToString();
                cellvaldec = NetBooks9;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "G" + row_index.ToString();
                cellvaldec = NetBooks10;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "H" + row_index.ToString();
                cellvaldec = NetBooks11;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "I" + row_index.ToString();
                cellvaldec = NetBooks12;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "J" + row_index.ToString();
                cellvaldec = NetBooks1;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "K" + row_index.ToString();
                cellvaldec = NetBooks2;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "L" + row_index.ToString();
                cellvaldec = NetBooks3;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
            }
            else
            {//quarterly
                // Starts at suffix 2, as row 226 does in the 2017 quarterly case.
                scol1 = "D" + row_index.ToString();
                cellvaldec = NetBooks2;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "E" + row_index.ToString();
                cellvaldec = NetBooks3;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "F" + row_index.ToString();
                cellvaldec = NetBooks4;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
            }
        }
        else
        {
            if (GlobalIsoptQtr == 0)
            {
                // Same twelve-column order as row 226 for other years: D227 is NetBooks4, M227
                // wraps to NetBooks1, O227 is NetBooks3.
                scol1 = "D" + row_index.ToString();
                cellvaldec = NetBooks4;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "E" + row_index.ToString();
                cellvaldec = NetBooks5;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "F" + row_index.ToString();
                cellvaldec = NetBooks6;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "G" + row_index.ToString();
                cellvaldec = NetBooks7;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "H" + row_index.ToString();
                cellvaldec = NetBooks8;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "I" + row_index.ToString();
                cellvaldec = NetBooks9;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "J" + row_index.ToString();
                cellvaldec = NetBooks10;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "K" + row_index.ToString();
                cellvaldec = NetBooks11;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "L" + row_index.ToString();
                cellvaldec = NetBooks12;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "M" + row_index.ToString();
                cellvaldec = NetBooks1;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "N" + row_index.ToString();
                cellvaldec = NetBooks2;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "O" + row_index.ToString();
                cellvaldec = NetBooks3;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
            }
            else
            {//quarterly
                // Suffixes 1 to 4 in columns D to G, matching row 226's quarterly layout for years
                // other than 2017.
                scol1 = "D" + row_index.ToString();
                cellvaldec = NetBooks1;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "E" + row_index.ToString();
                cellvaldec = NetBooks2;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "F" + row_index.ToString();
                cellvaldec = NetBooks3;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "G" + row_index.ToString();
                cellvaldec = NetBooks4;
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
            }
        }

        // Row 228 holds values computed here, not spreadsheet formulas, so editing rows 226 or 227
        // in the saved file will not change it.
        row_index = 228;

        scol1 = "D" + row_index.ToString();
        if (year == 2017)
        {
            if (GlobalIsoptQtr == 0)
            {
                scol1 = "D" + row_index.ToString();
                // Each cell subtracts the books value from the gstrval value with the same suffix,
                // so a positive result means the gstrval figure is higher; e.g. Netgstrval7 =
                // 1,000 and NetBooks7 = 850 give D228 = 150. Decimal subtraction throws
                // OverflowException instead of wrapping if the result is out of range.
                cellvaldec = (Netgstrval7 - NetBooks7);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "E" + row_index.ToString();
                cellvaldec = (Netgstrval8 - NetBooks8);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "F" + row_index.ToString();
                cellvaldec = (Netgstrval9 - NetBooks9);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "G" + row_index.ToString();
                cellvaldec = (Netgstrval10 - NetBooks10);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "H" + row_index.ToString();
                cellvaldec = (Netgstrval11 - NetBooks11);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "I" + row_index.ToString();
                cellvaldec = (Netgstrval12 - NetBooks12);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "J" + row_index.ToString();
                cellvaldec = (Netgstrval1 - NetBooks1);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "K" + row_index.ToString();
                cellvaldec = (Netgstrval2 - NetBooks2);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "L" + row_index.ToString();
                cellvaldec = (Netgstrval3 - NetBooks3);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
            }
            else
            {//quarterly
                // The 2017 quarterly differences again use suffixes 2 to 4 in columns D to F,
                // matching the two rows above.
                scol1 = "D" + row_index.ToString();
                cellvaldec = (Netgstrval2 - NetBooks2);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "E" + row_index.ToString();
                cellvaldec = (Netgstrval3 - NetBooks3);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "F" + row_index.ToString();
                cellvaldec = (Netgstrval4 - NetBooks4);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
            }
        }
        else
        {
            if (GlobalIsoptQtr == 0)
            {
                // For years other than 2017 in the monthly layout, E228 = Netgstrval5 − NetBooks5;
                // with 500 and 620 the cell gets −120, and negative results are written as they
                // are.
                scol1 = "D" + row_index.ToString();
                cellvaldec = (Netgstrval4 - NetBooks4);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "E" + row_index.ToString();
                cellvaldec = (Netgstrval5 - NetBooks5);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "F" + row_index.ToString();
                cellvaldec = (Netgstrval6 - NetBooks6);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "G" + row_index.ToString();
                cellvaldec = (Netgstrval7 - NetBooks7);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "H" + row_index.ToString();
                cellvaldec = (Netgstrval8 - NetBooks8);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "I" + row_index.ToString();
                cellvaldec = (Netgstrval9 - NetBooks9);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "J" + row_index.ToString();
                cellvaldec = (Netgstrval10 - NetBooks10);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "K" + row_index.ToString();
                cellvaldec = (Netgstrval11 - NetBooks11);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "L" + row_index.ToString();
                cellvaldec = (Netgstrval12 - NetBooks12);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "M" + row_index.ToString();
                cellvaldec = (Netgstrval1 - NetBooks1);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "N" + row_index.ToString();
                cellvaldec = (Netgstrval2 - NetBooks2);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "O" + row_index.ToString();
                cellvaldec = (Netgstrval3 - NetBooks3);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
            }
            else
            {//quarterly
                // Quarterly differences for years other than 2017, columns D to G from suffixes 1
                // to 4, matching rows 226 and 227.
                scol1 = "D" + row_index.ToString();
                cellvaldec = (Netgstrval1 - NetBooks1);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "E" + row_index.ToString();
                cellvaldec = (Netgstrval2 - NetBooks2);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "F" + row_index.ToString();
                cellvaldec = (Netgstrval3 - NetBooks3);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
                scol1 = "G" + row_index.ToString();
                cellvaldec = (Netgstrval4 - NetBooks4);
                book.Worksheets[sheetno].Cells[scol1].Value = cellvaldec;
            }
        }
    }
}
