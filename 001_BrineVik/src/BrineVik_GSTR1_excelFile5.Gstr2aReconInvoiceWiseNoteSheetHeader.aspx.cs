/*
 * Builds the heading block of one worksheet in an Excel export of GSTR-2A/2B reconciliation
 * details for notes, writing into the NativeExcel workbook passed in. It reads year, period,
 * filter and an optional month range from QueryParams, and uses ReportId and client details looked
 * up by sCodeNo to compose a title row and a heading row. It then writes three coloured bands and
 * a row of column captions: the books side in A–S, the return side in T–AH labelled by
 * getAsper2a2b, and a difference side in AI–AT. It hides or sizes columns according to the filter.
 * The method returns the row where the caller should start writing note data on the same sheet
 * index.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Drawing;
using NativeExcel;
using System.Web.SessionState;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, IRequiresSessionState
{


    #region Declarations
    /// <summary>
    /// Adds a worksheet and fills rows 1, 2, 4 and 5, leaving row 3 empty as a spacer, then returns
    /// 6. The new sheet is reached only as Worksheets[sheetno], so the caller must pass the index
    /// that the added sheet will take. sheetno is passed by ref but is not changed here.
    /// </summary>
    private int addNewSheet22_note(ref IWorkbook book, string stype, ref int sheetno, string nature, DataSet ds)
    {
        Color A1 = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        // year and period come straight from the query string through int.Parse, so a missing or
        // non-numeric value throws before any sheet is added.
        int year = int.Parse(QueryParams["year"]);

        int period = int.Parse(QueryParams["period"]);

        // ReportId "2B" switches the label. Any other value keeps the 2A label.
        String head = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B") { head = "GSTR-2B Reconciliation Details"; }
        String t = "";
        // filter picks a status suffix: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 the
        // not-in-return label (itself switched by ReportId) and 4 Not in Records. Any other number
        // leaves t empty. filter is parsed again at each test and must parse as an integer every
        // time.
        if (int.Parse(QueryParams["filter"]) == 1) { t = "Partly Matched"; }
        if (int.Parse(QueryParams["filter"]) == 2) { t = "Matched"; }
        if (int.Parse(QueryParams["filter"]) == 5) { t = "UnMatched"; }
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            t = "Not in GSTR-2A";
            if (ReportId == "2B") { t = "Not in GSTR-2B"; }
        }
        if (int.Parse(QueryParams["filter"]) == 4) { t = "Not in Records"; }


        // The suffix is added only when a status was chosen. For example, ReportId "2B" with
        // filter 3 gives "GSTR-2B Reconciliation Details (Not in GSTR-2B)".
        if (t.Trim() != "") { head = head + " (" + t + ")"; }

        // A period of 0 stands for the whole year and appends "  Month : All". Any other value
        // appends month names obtained from Return_MonName.
        if (period != 0)
        {
            GstReporting.clspcommon objComm = new GstReporting.clspcommon();
            int pFrom = 0, pTo = 0;
            // pFrom and pTo are optional. A null value or the literal text "undefined" leaves the
            // bound at 0.
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") { pFrom = int.Parse(QueryParams["pFrom"]); }
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") { pTo = int.Parse(QueryParams["pTo"]); }
            // With both bounds 0, only the period month is named. Otherwise a range is shown:
            // pFrom 4 and pTo 6 give the names returned for 4 and 6 joined by a hyphen. If only
            // one bound is supplied, the other stays 0 and is passed to Return_MonName as is.
            if (pFrom == 0 && pTo == 0) { head = head + "  Month : " + objComm.Return_MonName(period); }
            else { head = head + "  Month : " + objComm.Return_MonName(pFrom) + "-" + objComm.Return_MonName(pTo); }
        }
        else
        {
            head += "  Month : All";
        }

        // The title merge and the wrapping and borders of the caption row use 50 columns. The
        // bands and captions themselves end at column 46 (AT).
        int noofcols = 50;
        // The added sheet is not kept in a variable; every later call reaches it through
        // Worksheets[sheetno].
        book.Worksheets.Add();
        int rowno = 1;
        string col2 = "";
        // Cell addresses are built as column letter plus row number, so "A" with rowno 1 gives
        // "A1".
        col2 = "A" + (rowno).ToString();
        EvraNia.Coffice co = new EvraNia.Coffice();
        // The client row is looked up by sCodeNo, and its Name and GSTIN columns are read by name,
        // so both must be present in the returned row.
        DataRow SetDetails = co.GetClientDetailDro("Name", sCodeNo, 0);
        string txtvalue = SetDetails["Name"].ToString();
        string txtgstin = SetDetails["GSTIN"].ToString();
        // The financial-year label spans two years: year 2023 gives "F.Y.:2023-2024", and the
        // title becomes "Name (GSTIN) (F.Y.:2023-2024)".
        string y = "F.Y.:" + year + "-" + Convert.ToString(year + 1);

        txtvalue = txtvalue + " (" + txtgstin + ") (" + y + ")";
        // The sheet name is stype followed by the index, so stype "CDN" and sheetno 3 give "CDN3".
        // Two calls with the same pair would produce the same name.
        book.Worksheets[sheetno].Name = stype + sheetno;
        // Font settings apply to every cell of the sheet, so the later repeated assignments
        // reassert Arial 9 rather than styling single cells.
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[col2].Value = txtvalue;
        book.Worksheets[sheetno].Cells[col2].Font.Bold = true;
        // The title is merged across row 1 through column 50 so that it spans the narrow or hidden
        // columns sized below.
        book.Worksheets[sheetno].Range[1, 1, 1, noofcols].Merge();
        rowno++;

        // For every filter except 4, the heading sits at A2 and is merged over columns 1–10.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            col2 = "A" + (rowno).ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[col2].Value = head;
            book.Worksheets[sheetno].Cells[col2].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        {
            // Filter 4 hides columns A–S further down, so the heading moves to Q2. Its merge runs
            // to column 28 (AB), reaching into the visible return-side columns.
            col2 = "Q" + (rowno).ToString();

            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[col2].Value = head;
            book.Worksheets[sheetno].Cells[col2].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 17, 2, 28].Merge();
        }
        // rowno goes from 2 to 3 here and from 3 to 4 below, so the band row lands on row 4 with
        // row 3 left blank.
        rowno++;


        // Fill colour for the books-side band, taken from ColHeadingGrid. The caption row reuses
        // it over the same span.
        Color A = this.ColHeadingGrid;
        Color B = System.Drawing.Color.FromArgb(242, 242, 242);
        Color C = System.Drawing.ColorTranslator.FromHtml("#fce4d6");


        rowno++;
        col2 = "A" + (rowno).ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        // Band row 4, columns 1–19 (A–S): centred, merged and filled so the label spans every
        // books-side column.
        book.Worksheets[sheetno].Cells[col2].Value = "As per Records";
        book.Worksheets[sheetno].Cells[col2].Font.Bold = true;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, 19].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, 19].Merge();
        book.Worksheets[sheetno].Range[rowno, 1, rowno, 19].Interior.Color = A;

        // This blue, paired with white text, marks both the return-side band and its captions.
        Color D1 = System.Drawing.Color.FromArgb(47, 117, 181);
        Color E = System.Drawing.ColorTranslator.FromHtml("#ddebf7");


        col2 = "T" + (rowno).ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        // The return-side band label comes from getAsper2a2b and covers columns 20–34 (T–AH),
        // matching the 15 captions written there later.
        book.Worksheets[sheetno].Cells[col2].Value = getAsper2a2b();
        book.Worksheets[sheetno].Cells[col2].Font.Bold = true;
        book.Worksheets[sheetno].Range[rowno, 20, rowno, 34].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rowno, 20, rowno, 34].Merge();
        book.Worksheets[sheetno].Range[rowno, 20, rowno, 34].Interior.Color = D1;
        book.Worksheets[sheetno].Range[rowno, 20, rowno, 34].Font.Color = System.Drawing.Color.White;



        Color F = System.Drawing.Color.FromArgb(248, 203, 173);
        Color G = System.Drawing.Color.LightYellow;

        // The difference band covers columns 35–46 (AI–AT), the span of its 12 captions.
        col2 = "AI" + (rowno).ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[col2].Value = "Difference";
        book.Worksheets[sheetno].Range[rowno, 35, rowno, 46].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[col2].Font.Bold = true;
        book.Worksheets[sheetno].Range[rowno, 35, rowno, 46].Merge();
        book.Worksheets[sheetno].Range[rowno, 35, rowno, 46].Interior.Color = F;

        // Widths are set through the row-1 cell of each column, and a width of 0 hides the column.
        // Filter 4 hides the whole books side, A through S.
        if (int.Parse(QueryParams["filter"]) == 4)
        {
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(0); ;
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
            // Otherwise A, B and E get fixed widths, and the remaining books-side widths depend on
            // whether filter is 3.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(8);

            if (int.Parse(QueryParams["filter"]) == 3)
            {
                // Filter 3 gives Party a width of 40 and GSTIN a width of 17, since the return and
                // difference sides are hidden for that filter further down.
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(40);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(17);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(12);
                // M–P, the IGST, CGST, SGST and CESS columns, are hidden in both branches, leaving
                // only the single TAX column of the books side visible.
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


        // The return side T–AH is sized for every filter except 3. Its IGST to CESS columns AB–AE
        // stay hidden, as on the books side.
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(7);

            // Filter 4 also hides the whole difference band AI–AT, so only the return side remains
            // visible for that filter.
            if (int.Parse(QueryParams["filter"]) == 4)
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
                // For the remaining filters the difference columns are shown, with AP–AS (the tax
                // splits) hidden and AT widened to 30 for the remark and criteria text.
                book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = Convert.ToDouble(30);
            }
        }
        else
        {
            // Filter 3 hides the return and difference sides except X, the return-side Note Type
            // column, which stays 10 wide.
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(0); ;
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
            book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0); ;
            book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AT1"].ColumnWidth = Convert.ToDouble(0);
        }



        // The caption row is row 5. Each caption's column letter must line up with the bands and
        // widths set above, or hidden columns will swallow the wrong field.
        rowno++;
        col2 = "A" + (rowno).ToString();
        // Books-side captions in A–S: four identity columns (Sr, Status, Party, GSTIN), then the
        // note fields that the return side repeats.
        book.Worksheets[sheetno].Cells[col2].Value = "Sr";


        col2 = "B" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Status";
        col2 = "C" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Party";
        col2 = "D" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "GSTIN";
        col2 = "E" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Period";
        col2 = "F" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Note No";
        col2 = "G" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "POS";
        col2 = "H" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Note Date";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "I" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Note Type";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "J" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "K" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        col2 = "L" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "TAX";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "M" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "IGST";
        col2 = "N" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "CGST";
        col2 = "O" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "SGST";
        col2 = "P" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "CESS";

        col2 = "Q" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "CFS";
        col2 = "R" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "RC";
        col2 = "S" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Remark";


        // Books-side captions share fill A with the band row above.
        book.Worksheets[sheetno].Range[rowno, 1, rowno, 19].Interior.Color = A;


        // Return-side captions start at Period in T, without the Sr, Status, Party and GSTIN
        // columns, so T–AH holds 15 fields.
        col2 = "T" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Period";
        col2 = "U" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Note No";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "V" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "POS";
        col2 = "W" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Note Date";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "X" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Note Type";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        col2 = "Y" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "Z" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "AA" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "TAX";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "AB" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "IGST";
        col2 = "AC" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "CGST";
        col2 = "AD" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "SGST";
        col2 = "AE" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "CESS";
        col2 = "AF" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "CFS";
        col2 = "AG" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "RC";
        col2 = "AH" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Remark";
        // This blue fill and white font run to column 37, covering AI–AK as well. The fill on
        // those three is replaced by the difference fill below.
        book.Worksheets[sheetno].Range[rowno, 20, rowno, 37].Interior.Color = D1;
        book.Worksheets[sheetno].Range[rowno, 20, rowno, 37].Font.Color = System.Drawing.Color.White;

        // Difference captions in AI–AT omit Note Type, CFS and RC. As a result, Note Value lands
        // in AM, not in the column that aligns with Y, and the last column AT holds the remark and
        // matching criteria.
        col2 = "AI" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Period";
        col2 = "AJ" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Note No";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "AK" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "POS";
        col2 = "AL" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Note Date";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "AM" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "AN" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "AO" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "TAX";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "AP" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "IGST";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "AQ" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "CGST";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "AR" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "SGST";
        book.Worksheets[sheetno].Cells[col2].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        col2 = "AS" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "CESS";
        col2 = "AT" + (rowno).ToString();
        book.Worksheets[sheetno].Cells[col2].Value = "Remark/Matching Criteria";

        // Repaints 35–46 after the blue fill, so the difference captions end with fill F. Running
        // it before the blue fill would leave AI–AK blue.
        book.Worksheets[sheetno].Range[rowno, 35, rowno, 46].Interior.Color = F;

        // col2 still holds AT at this point, so only that caption is bolded.
        book.Worksheets[sheetno].Cells[col2].Font.Bold = true;
        // Wrapping and the four edge line styles are set on the whole 50-column range of caption
        // row 5.
        book.Worksheets[sheetno].Range[rowno, 1, rowno, noofcols].WrapText = true;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, noofcols].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, noofcols].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, noofcols].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, noofcols].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        // rowno moves from 5 to 6, the first row after the captions, where the caller starts
        // writing note rows.
        rowno++;
        return rowno;
    }
    #endregion
}
