/*
 * Writes the title rows, section bands and column headings of one worksheet in a GSTR-4A
 * reconciliation Excel export, and returns the row where data rows should begin. The "filter"
 * query value chooses the title suffix and hides column blocks by setting their width to zero. The
 * records block is columns A–R, the GSTR-4A block is S–AF and the difference block starts at AG. A
 * caller must add data rows from the returned row onward, on the same sheet index it passed in.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using NativeExcel;
using EvraNia;
using GstReporting;
using System.Drawing;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Adds a worksheet and builds its header on the sheet at index sheetno, which is passed by ref
    /// but not changed here. Rows are laid out as: row 1 client name and financial year, row 2 the
    /// title, row 3 left blank, row 4 the three section bands, and row 5 the column headings. The
    /// method returns 6, the first row free for data. The nature and ds arguments are not read in
    /// this method.
    /// </summary>
    private int addNewSheet22(ref NativeExcel.IWorkbook book, String stype, ref Int32 sheetno, String nature, DataSet ds)
    {
        // Both values come from the query string through int.Parse, so a missing or non-numeric
        // "year" or "period" throws before any sheet is added.
        int year = int.Parse(queryParams["year"]);
        int curmonth = int.Parse(queryParams["period"]);

        // The title gets a status suffix from the filter code: 1 Partly Matched, 2 Matched, 5
        // UnMatched, 3 Not in GSTR-4A, 4 Not in Records. Any other code leaves st empty and the
        // title has no suffix.
        string head7 = "GSTR-4A Reconciliation Details";
        string st = "";
        if (int.Parse(queryParams["filter"]) == 1)
            st = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2)
            st = "Matched";
        if (int.Parse(queryParams["filter"]) == 5)
            st = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3)
            st = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4)
            st = "Not in Records";
        // The suffix is added only when a filter code matched, so filter 2 gives "GSTR-4A
        // Reconciliation Details (Matched)".
        if(st.Trim()!="")
            head7 = head7 + " ("+st+")";
        // A period of 0 means every month and prints "Month : All". Any other value is turned into
        // a month name by Return_MonName.
        if(curmonth!=0)
        {
            clspcommon objclspcommon = new clspcommon();
            head7 = head7 + "  Month : " + objclspcommon.Return_MonName(curmonth);            
        }
        else
            head7 += "  Month : All";
        // The value 42 is the last column index used for the row-1 merge and for the wrap and
        // border settings on the heading row.
        int ilastcol = 42;
        
        // The new sheet is then reached through Worksheets[sheetno], so the caller's sheetno has
        // to match the index of the sheet just added.
        book.Worksheets.Add();
        int sno = 1;
        string Range = "";

        Range = "A" + sno.ToString();
        // GetClientDetailDro is called with sCodeNo. Its row's "Name" column gives the client name
        // for row 1, and a missing row or column would fail here.
        Coffice cobj = new Coffice();
        DataRow dr = cobj.GetClientDetailDro("Name", sCodeNo, 0);
        string cname = dr["Name"].ToString();

        // The financial year label is built from the year value and the next year. A year value of
        // N gives "F.Y.:N-(N+1)", which is appended in brackets after the client name.
        string FyPr = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        cname = cname + " (" + FyPr + ")";
        // The sheet is named by joining stype and the sheet number, so stype "R" on sheet 3
        // becomes "R3".
        book.Worksheets[sheetno].Name = stype + sheetno;
        // The font is set on the whole sheet's Cells, so later rows also use Arial 9. The same
        // assignment is repeated before each title block with the same values.
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[Range].Value = cname;
        book.Worksheets[sheetno].Cells[Range].Font.Bold = true;
        // Row 1 is merged across columns 1 to ilastcol so the client name spans the full width.
        book.Worksheets[sheetno].Range[1, 1, 1, ilastcol].Merge();

        sno++;
        // For every filter except 4, the title goes in A2 and is merged over columns 1–10.
        if (int.Parse(queryParams["filter"]) != 4)
        {
            Range = "A" + sno.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[Range].Value = head7;
            book.Worksheets[sheetno].Cells[Range].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        {
            // Filter 4 later sets columns A–R to zero width, so an A2 title would be hidden. The
            // title is placed in Q2 instead and merged over columns 17–28, so it can spill into
            // the visible GSTR-4A columns.
            Range = "Q" + sno.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[Range].Value = head7;
            book.Worksheets[sheetno].Cells[Range].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 17, 2, 28].Merge();
        }
        sno++;

        // This colour comes from ColHeadingGrid and is reused for both the records band and the
        // records heading row.
        System.Drawing.Color ColHedding1fordetail1 = ColHeadingGrid;
        // This second increment leaves row 3 empty, so the bands land on row 4.
        sno++;

        // The "As per Records" band is centred and merged over columns 1–18 (A–R), above the
        // records heading columns.
        Range = "A" + sno.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[Range].Value = "As per Records";
        book.Worksheets[sheetno].Cells[Range].Font.Bold = true;
        book.Worksheets[sheetno].Range[sno, 1, sno, 18].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[sno, 1, sno, 18].Merge();
        book.Worksheets[sheetno].Range[sno, 1, sno, 18].Interior.Color = ColHedding1fordetail1;

        // The GSTR-4A block uses RGB 47,117,181 with white font. The same pair is applied again to
        // the heading row below.
        System.Drawing.Color ColHedding2fordetail1 = System.Drawing.Color.FromArgb(47, 117, 181);

        Range = "S" + sno.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[Range].Value = "As per GSTR-4A";
        book.Worksheets[sheetno].Cells[Range].Font.Bold = true;
        book.Worksheets[sheetno].Range[sno, 19, sno, 32].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[sno, 19, sno, 32].Merge();
        book.Worksheets[sheetno].Range[sno, 19, sno, 32].Interior.Color = ColHedding2fordetail1;
        book.Worksheets[sheetno].Range[sno, 19, sno, 32].Font.Color = System.Drawing.Color.White;
        
        // The "Difference" band starts at column AG (33) with fill RGB 248,203,173. The merge and
        // fill cover columns 33–44, while the centring is applied to columns 31–42.
        System.Drawing.Color ColHedding3fordetail1 = System.Drawing.Color.FromArgb(248,203,173);
        Range = "Ag" + sno.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[Range].Value = "Difference";
        book.Worksheets[sheetno].Range[sno, 31, sno, 42].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[Range].Font.Bold = true;
        book.Worksheets[sheetno].Range[sno, 33, sno, 44].Merge();
        book.Worksheets[sheetno].Range[sno, 33, sno, 44].Interior.Color = ColHedding3fordetail1;

        // Column widths are set through the row-1 cell of each column, and width 0 hides that
        // column. With filter 4, the whole records block A–R is hidden.
        if (int.Parse(queryParams["filter"]) == 4)
        {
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
            // A, B and E get fixed widths for every filter other than 4. The remaining records
            // columns depend on whether filter is 3.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["e1"].ColumnWidth = Convert.ToDouble(8);
            // Filter 3 is the only case where the records block is shown alone. Party (C) is
            // widened to 40, and GSTIN and invoice columns are widened to fit.
            if (int.Parse(queryParams["filter"]) == 3)
            {
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(40);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(17);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(15);
            }
            else
            {
                // In the general case, narrower widths are used so all three blocks fit side by
                // side.
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);
                // L–O hold the IGST/CGST/SGST/CESS headings and are set to zero width in both
                // branches. In this sheet only the combined TAX column K shows.
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(7);
            }            
        }

        // Filter 3 hides everything from S to AR. Every other filter shows the GSTR-4A block S–AF
        // with the same widths, and the difference block depends on filter 4.
        if (int.Parse(queryParams["filter"]) != 3)
        {
            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);
            // Z–AC, the GSTR-4A tax split columns, are hidden in the same way as L–O in the
            // records block.
            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(7);
            // With filter 4, the difference columns AG–AR are all zero width, so only the GSTR-4A
            // block stays visible.
            if (int.Parse(queryParams["filter"]) == 4)
            {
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

            }
            else
            {
                // When the difference block is shown, its tax split columns AN–AQ are hidden. The
                // remark column AR is widened to 30 to hold the matching criteria text.
                book.Worksheets[sheetno].Cells["Ag1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(30);
            }
        }
        else
        {
            // For filter 3, every column from S through AR is set to zero width. The headings
            // below are still written to these hidden columns.
            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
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
        }
        // The heading row is row 5. All three blocks share this row, and each block's heading
        // cells are written with the colours of its band.
        sno++;
        Range = "A" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Sr";
        Range = "B" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Status";
        Range = "C" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Party";
        Range = "D" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "GSTIN";
        Range = "E" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Period";
        Range = "F" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Invoice No";
        Range = "G" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "POS";
        Range = "H" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "I" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "J" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "K" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "TAX";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "L" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "IGST";
        Range = "M" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "CGST";
        Range = "N" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "SGST";
        Range = "O" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "CESS";
        Range = "P" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "CFS";
        Range = "Q" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "RC";
        Range = "R" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Remark";
        // The records heading cells A–R take the same fill as the "As per Records" band above
        // them.
        book.Worksheets[sheetno].Range[sno, 1, sno, 18].Interior.Color = ColHedding1fordetail1;

        // The GSTR-4A headings in S–AF use the same labels as A–R, leaving out Sr, Status, Party
        // and GSTIN. Each label sits in the column with the matching width set above.
        Range = "S" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Period";
        Range = "T" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "U" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "POS";
        Range = "V" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "W" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "X" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "Y" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "TAX";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "Z" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "IGST";
        Range = "AA" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "CGST";
        Range = "AB" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "SGST";
        Range = "AC" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "CESS";
        Range = "AD" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "CFS";
        Range = "AE" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "RC";
        Range = "AF" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Remark";
        // The dark fill and white font are applied again here because the band colours were set
        // only on row 4.
        book.Worksheets[sheetno].Range[sno, 19, sno, 32].Interior.Color = ColHedding2fordetail1;
        book.Worksheets[sheetno].Range[sno, 19, sno, 32].Font.Color = System.Drawing.Color.White;

        // The difference headings in AG–AR cover period, invoice, POS, date, values and the tax
        // split. They have no CFS or RC columns, and AR holds the remark or matching criteria.
        Range = "AG" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Period";
        Range = "AH" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "AI" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "POS";
        Range = "AJ" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "AK" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "AL" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "AM" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "TAX";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "AN" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "IGST";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "AO" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "CGST";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "AP" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "SGST";
        book.Worksheets[sheetno].Cells[Range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        Range = "AQ" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "CESS";
        // Only this AR heading is set bold within the heading row. The fill on the next line
        // covers columns 33–44 to match the band above.
        Range = "AR" + sno.ToString();
        book.Worksheets[sheetno].Cells[Range].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Range[sno, 33, sno, 44].Interior.Color = ColHedding3fordetail1;
        book.Worksheets[sheetno].Cells[Range].Font.Bold = true;

        // Wrapping lets long labels such as "Remark/Matching Criteria" fit in narrow columns. The
        // four border edges outline the heading row from column 1 to ilastcol.
        book.Worksheets[sheetno].Range[sno, 1, sno, (ilastcol)].WrapText = true;        
        book.Worksheets[sheetno].Cells[sno, 1, sno, ilastcol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno, 1, sno, ilastcol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno, 1, sno, ilastcol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno, 1, sno, ilastcol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        // The row after the headings, row 6, is returned so the caller writes data from there
        // without overwriting the header.
        sno++;
        return sno;
    }
}
