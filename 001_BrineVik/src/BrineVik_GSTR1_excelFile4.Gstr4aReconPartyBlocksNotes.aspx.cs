/*
 * Builds one sheet of an Excel GSTR-4A reconciliation report for credit and debit notes. It reads
 * rows from Reconciliation_SummaryRecordWise, groups them by party (ctin) and then by (invid,
 * period), and lays each pair out side by side: the records row in columns A–P, the GSTR-4A rows
 * in Q–AD and their differences in AE–AP. The query parameter filter sets the title suffix and
 * picks the layout. A value of 3 drops the GSTR-4A and Difference sections, and 4 hides the
 * records columns. The workbook is passed by ref because it is saved to mpath and reopened every
 * 50 parties, so the caller ends up holding the reopened instance. It also relies on page state
 * and helpers: queryParams, sCodeNo, PeriodWid, ColHeadingGrid and the formatting functions.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.OleDb;
using NativeExcel;
using System.Drawing;
public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Writes into Worksheets[sheetno]. stype names the sheet and, with nature, selects the rows
    /// from Reconciliation_SummaryRecordWise. mpath is the file the workbook is saved to and
    /// reopened from. The code reads these columns from the first table: ctin, cname, idt, invid,
    /// period, source, swperiod, source_year, inum, pos, ntty, val, txval, iamt, camt, samt, csamt,
    /// rchrg, remark, matchlevel and matchlevel_desc.
    /// </summary>
    void print_GSTR_4A_Recon_partywise_Format2Detail_note(ref IWorkbook book, string stype, int sheetno, string mpath, string nature)
    {
        // First sheet row of the current (invid, period) pair. The difference cells and the status
        // are written on this row even when the GSTR-4A side spills onto more rows below it.
        int startRow = 0;
        // Fill colour for each party's name row, and for the GSTR-4A heading cell when filter is
        // 4.
        System.Drawing.Color rbkColor = System.Drawing.ColorTranslator.FromHtml("#fdd1da");

        // Match-level code taken from the first GSTR-4A row of a pair. Column AP is built from
        // this code through fnMatchLevelText, not from matchlevel_desc.
        string matchlevel = "";
        // int.Parse throws if year or period is absent or not an integer. A period of 0 prints All
        // in the title.
        int iyear = int.Parse(queryParams["year"]);
        int iperiod = int.Parse(queryParams["period"]);

        string ctin = "";
        string bname = "";
        string rpttitle = "GSTR-4A Reconciliation Details";

        string _strFilter = "";
        // filter maps to a title suffix: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in
        // GSTR-4A, 4 Not in Records. Any other value leaves the title plain. The same value is
        // parsed again at every layout check further down.
        if (int.Parse(queryParams["filter"]) == 1)
        {
            _strFilter = "Partly Matched";
        }
        if (int.Parse(queryParams["filter"]) == 2)
        {
            _strFilter = "Matched";
        }
        if (int.Parse(queryParams["filter"]) == 5)
        {
            _strFilter = "UnMatched";
        }
        if (int.Parse(queryParams["filter"]) == 3)
        {
            _strFilter = "Not in GSTR-4A";
        }
        if (int.Parse(queryParams["filter"]) == 4)
        {
            _strFilter = "Not in Records";
        }
        // Example: filter 2 gives "GSTR-4A Reconciliation Details (Matched)" before the month
        // label is appended.
        if (_strFilter.Trim() != "")
            rpttitle = rpttitle + " (" + _strFilter + ")";

        // A nonzero period is turned into a month label by Return_MonName. A zero period prints
        // All.
        if (iperiod != 0)
        {
            GstReporting.clspcommon objc = new GstReporting.clspcommon();
            rpttitle = rpttitle + "  Month : " + objc.Return_MonName(iperiod);
        }
        else
        {
            rpttitle = rpttitle + "  Month : All";
        }

        // colcnt is the last column index used by the title merge, the party-row fill, wrapping
        // and borders. 42 reaches column AP for the three-section layout, and 15 is used when
        // filter is 3 and only the records side is printed.
        int colcnt = 42;

        if (int.Parse(queryParams["filter"]) == 3)
        { colcnt = 15; }

        // Tax totals for one pair. They are reset at the start of every (invid, period) iteration,
        // so no total carries over from one pair to the next.
        decimal bookTax = 0, gstrTax = 0, diffTax = 0;
        // Both sides of the report come from the first table of this DataSet. They are told apart
        // by the source column: 'soft' for the records side and 'gstn' for the GSTR-4A side.
        DataSet ds_rr = Reconciliation_SummaryRecordWise(stype, nature);
        string str = "";

        // A worksheet is appended, but every write below goes through Worksheets[sheetno], so the
        // caller's sheetno decides which sheet is filled.
        book.Worksheets.Add();
        int cellcount = 1; string cellref = "";
        cellref = "A" + cellcount.ToString();
        string suppinv = "";
        EvraNia.Coffice dtr = new EvraNia.Coffice();

        // Row 1 holds the client name looked up by sCodeNo, followed by "F.Y.:" with iyear and
        // iyear + 1 joined by a hyphen.
        DataRow thisdr = dtr.GetClientDetailDro("Name", sCodeNo, 0);
        string outputdir1 = thisdr["Name"].ToString();

        string s1 = "F.Y.:" + iyear.ToString() + "-" + Convert.ToString((iyear + 1));

        outputdir1 = outputdir1 + " (" + s1 + ")";

        book.Worksheets[sheetno].Name = stype;

        // Arial 9 is applied to the whole sheet before any cell is written. Both title branches
        // apply the same setting again.
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cellref].Value = outputdir1;
        book.Worksheets[sheetno].Cells[cellref].Font.Bold = true;

        // Row 1 is merged over columns 1 to colcnt, so its span follows the chosen layout.
        book.Worksheets[sheetno].Range[1, 1, 1, colcnt].Merge();

        cellcount++;

        cellref = "A" + cellcount.ToString();

        // Row 2 holds the title. With filter 4 the records columns A–P are later set to width 0,
        // so the title goes to O2, merged over columns 15–26. Otherwise it sits in A2, merged over
        // columns 1–10.
        if (int.Parse(queryParams["filter"]) != 4)
        {
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[cellref].Value = rpttitle;
            book.Worksheets[sheetno].Cells[cellref].Font.Bold = true;

            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        {
            cellref = "O" + cellcount.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[cellref].Value = rpttitle;
            book.Worksheets[sheetno].Cells[cellref].Font.Bold = true;

            book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();
        }

        // cellcount is now 3, the row where the first party block begins.
        cellcount++;

        // A table has a single DefaultView object. The cname, idt sort set here is still in force
        // when dv1 takes the same DefaultView later, and dv1's RowFilter then replaces the salpha
        // filter set here.
        DataView dv = ds_rr.Tables[0].DefaultView;
        dv.Sort = "cname,idt";
        // salpha keeps only parties whose name starts with the given text. Quotes are doubled so
        // they cannot end the literal, and the trailing * makes LIKE a prefix match. A null
        // salpha, or ALL in any case, skips the filter.
        if (queryParams["salpha"] != null && queryParams["salpha"].ToString().Trim().ToUpper() != "ALL")
        {
            dv.RowFilter = "cname like '" + queryParams["salpha"].ToString().Replace("'", "''") + "*' ";
        }
        DataView view = dv;
        // Distinct ctin values in view order, so parties come out sorted by cname. ToTable copies
        // the rows, so a later RowFilter change on the shared view does not alter this list. An
        // empty list leaves only the two title rows on the sheet.
        DataTable t1 = view.ToTable(true, "ctin");

        DataRow[] rdd1 = null;


        // Each party block has a name row, a section-heading row, a column-heading row, then at
        // least one row per (invid, period) pair.
        for (int t = 0; t < t1.Rows.Count; t++)
        {
            // These two extra steps leave blank rows between parties. Example: a first party with
            // two single-row pairs uses rows 3 to 7, cellcount ends at 8, and the next party
            // starts at row 10.
            if (t > 0)
            {
                cellcount++;
                cellcount++;
            }
            // At t = 0, 50, 100 and so on, the workbook is saved to mpath in xlExcel8 format and
            // reopened. Because book is ref, all later writes and the caller use the reopened
            // object. The first save happens right after the title rows, before any party block
            // exists.
            if (t % 50 == 0)
            {
                book.SaveAs(mpath, XlFileFormat.xlExcel8);
                book = NativeExcel.Factory.OpenWorkbook(mpath);
            }
            ctin = t1.Rows[t]["ctin"].ToString();
            // The displayed name is the cname of the first table row with this ctin. It is empty
            // when no row matches.
            rdd1 = ds_rr.Tables[0].Select("ctin='" + ctin + "'", "");
            if (rdd1.Length > 0)
                bname = rdd1[0]["cname"].ToString();
            else
                bname = "";

            // The party label goes in F, merged over columns 6–13. The whole row up to colcnt gets
            // the rbkColor fill.
            cellref = "F" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = bname + " ( " + ctin + " )";
            book.Worksheets[sheetno].Cells[cellref].Font.Bold = true;
            book.Worksheets[sheetno].Range[cellcount, 6, cellcount, 13].Merge();
            book.Worksheets[sheetno].Range[cellcount, 1, cellcount, colcnt].Interior.Color = rbkColor;
            System.Drawing.Color mycol = this.ColHeadingGrid;
            System.Drawing.Color mycol1 = System.Drawing.Color.FromArgb(242, 242, 242);

            // Section-heading row: "As per Records" is centred and merged over columns 1–16 (A–P).
            cellcount++;
            cellref = "A" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "As per Records";
            book.Worksheets[sheetno].Cells[cellref].Font.Bold = true;
            book.Worksheets[sheetno].Range[cellcount, 1, cellcount, 16].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            book.Worksheets[sheetno].Range[cellcount, 1, cellcount, 16].Merge();

            book.Worksheets[sheetno].Range[cellcount, 1, cellcount, 16].Interior.Color = mycol;

            System.Drawing.Color mycol5 = System.Drawing.Color.FromArgb(47, 117, 181);
            System.Drawing.Color mycol3 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
            System.Drawing.Color mycol10 = System.Drawing.Color.FromArgb(248, 203, 173);
            System.Drawing.Color mycol20 = System.Drawing.Color.LightYellow;

            // The GSTR-4A and Difference headings are skipped for filter 3, which matches colcnt
            // 15.
            if (int.Parse(queryParams["filter"]) != 3)
            {

                cellref = "q" + cellcount.ToString();

                // With filter 4, A–P are hidden, so the label in F would not show. The Q–AD fill
                // on the party row is set to white (cellcount - 1 is the party row, because
                // cellcount has already moved on), and the party name is written in Q instead of
                // "As per GSTR-4A".
                if (int.Parse(queryParams["filter"]) == 4)
                {
                    book.Worksheets[sheetno].Range[cellcount - 1, 17, cellcount - 1, 30].Interior.Color = System.Drawing.Color.White;

                    book.Worksheets[sheetno].Cells[cellref].Value = bname + " ( " + ctin + " )";
                }
                else
                    book.Worksheets[sheetno].Cells[cellref].Value = "As per GSTR-4A";
                book.Worksheets[sheetno].Cells[cellref].Font.Bold = true;

                book.Worksheets[sheetno].Range[cellcount, 17, cellcount, 30].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                book.Worksheets[sheetno].Range[cellcount, 17, cellcount, 30].Merge();

                // With filter 4, the Q heading takes the party colour because it now carries the
                // party name.
                if (int.Parse(queryParams["filter"]) == 4)
                    book.Worksheets[sheetno].Range[cellcount, 17, cellcount, 30].Interior.Color = rbkColor;
                else
                    book.Worksheets[sheetno].Range[cellcount, 17, cellcount, 30].Interior.Color = mycol3;


                // The Difference heading is centred and merged over columns 31–42 (AE–AP).
                cellref = "ae" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "Difference";
                book.Worksheets[sheetno].Range[cellcount, 31, cellcount, 42].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Cells[cellref].Font.Bold = true;
                book.Worksheets[sheetno].Range[cellcount, 31, cellcount, 42].Merge();

                book.Worksheets[sheetno].Range[cellcount, 31, cellcount, 42].Interior.Color = mycol10;

            }

            // Column widths are sheet-wide but are applied again for every party. A width of 0
            // hides a column, so filter 4 hides the whole of A–P.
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
            }
            else
            {
                // In the remaining layouts the tax-head columns K–N are hidden, although their
                // values are still written. Only the TAX total in J stays visible, and O and P
                // hold RC and Remark.
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(PeriodWid);

                // Filter 3 gets wider D and H–J, and a P column 25 wide for the remark.
                if (int.Parse(queryParams["filter"]) == 3)
                {
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(25);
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
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(5);

                    if (int.Parse(queryParams["filter"]) == 3)
                        book.Worksheets[sheetno].Cells["p1"].ColumnWidth = Convert.ToDouble(25);
                    else
                        book.Worksheets[sheetno].Cells["p1"].ColumnWidth = Convert.ToDouble(7);
                }
            }

            // Widths for the GSTR-4A and Difference sections are set only when those sections are
            // printed.
            if (int.Parse(queryParams["filter"]) != 3)
            {
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(PeriodWid);

                // Filter 4 widens the GSTR-4A side. The other layouts hide Y–AB, so only the TAX
                // total in X shows for that side.
                if (int.Parse(queryParams["filter"]) == 4)
                {
                    book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(15);
                }
                else
                {
                    book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(7);
                }

                // Filter 4 hides the whole Difference section AE–AP.
                if (int.Parse(queryParams["filter"]) == 4)
                {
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

                }
                else
                {
                    // AE takes PeriodWid like C and Q. AL–AO are hidden, leaving the TAX
                    // difference in AK, and AP gets width 30 for the match text.
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(PeriodWid);

                    book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(30);
                }

            }

            // Column-heading row for the records side, A–P.
            cellcount++;
            cellref = "A" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "Sr";
            cellref = "B" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "Status";
            cellref = "C" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "Period";
            cellref = "D" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "Note No";
            cellref = "E" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "POS";
            cellref = "F" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "Note Date";
            book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellref = "G" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "Note Type";
            book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellref = "h" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "Note Value ";
            book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellref = "I" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellref = "J" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "TAX";
            book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            cellref = "K" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "IGST";
            cellref = "L" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "CGST";
            cellref = "M" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "SGST";
            cellref = "N" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "CESS";
            cellref = "O" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "RC";

            cellref = "P" + cellcount.ToString();
            book.Worksheets[sheetno].Cells[cellref].Value = "Remark";

            book.Worksheets[sheetno].Range[cellcount, 1, cellcount, 16].Interior.Color = mycol;




            // The GSTR-4A headings in Q–AD are white on blue. The Difference headings in AE–AP
            // have no Note Type or RC column, so that side has twelve columns against fourteen on
            // each of the other two.
            if (int.Parse(queryParams["filter"]) != 3)
            {
                cellref = "Q" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "Period";
                cellref = "R" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "Invoice No";
                book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellref = "S" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "POS";
                cellref = "T" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "Note Date";
                book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellref = "U" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "Note Type";
                book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellref = "V" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "Note Value ";
                book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellref = "W" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellref = "X" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "TAX";
                book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cellref = "Y" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "IGST";
                cellref = "Z" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "CGST";
                cellref = "AA" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "SGST";
                cellref = "AB" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "CESS";
                cellref = "AC" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "RC";

                cellref = "AD" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "Remark";

                book.Worksheets[sheetno].Range[cellcount, 17, cellcount, 30].Interior.Color = mycol5;
                book.Worksheets[sheetno].Range[cellcount, 17, cellcount, 30].Font.Color = System.Drawing.Color.White;

                cellref = "AE" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "Period";
                cellref = "AF" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "Note No";
                book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellref = "AG" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "POS";
                cellref = "AH" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "Note Date";
                book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellref = "AI" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "Note Value ";
                book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellref = "AJ" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellref = "AK" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "TAX";
                book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cellref = "AL" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "IGST";
                book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellref = "AM" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "CGST";
                book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellref = "AN" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "SGST";
                book.Worksheets[sheetno].Cells[cellref].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellref = "AO" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "CESS";

                cellref = "AP" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = "Remark/Matching Criteria";

                book.Worksheets[sheetno].Range[cellcount, 31, cellcount, 42].Interior.Color = mycol10;

            }

            // Per-head amounts for one pair. Book comes from the records row, Gstr from the first
            // GSTR-4A row, and Diff is Gstr minus Book.
            decimal cessBook = 0, sgstBook = 0, cgstBook = 0, igstBook = 0, txvalBook = 0, valBook = 0;
            decimal cessGstr = 0, sgstGstr = 0, cgstGstr = 0, igstGstr = 0, txvalGstr = 0, valGstr = 0;
            decimal cessDiff = 0, sgstDiff = 0, cgstDiff = 0, igstDiff = 0, txvalDiff = 0, valDiff = 0;

            // Only the cell that cellref last pointed at is bolded: AP in the full layouts, P when
            // filter is 3.
            book.Worksheets[sheetno].Cells[cellref].Font.Bold = true;

            // Wrapping and the four outer borders cover the heading row from column 1 to colcnt.
            book.Worksheets[sheetno].Range[cellcount, 1, cellcount, colcnt].WrapText = true;

            book.Worksheets[sheetno].Cells[cellcount, 1, cellcount, colcnt].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[cellcount, 1, cellcount, colcnt].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[cellcount, 1, cellcount, colcnt].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[cellcount, 1, cellcount, colcnt].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;


            // cellcount now points at the party's first data row.
            cellcount++;

            DataRow[] rdd = null;
            int scount = 0;
            string Qstr = "";

            // dv1 is the same DefaultView as dv. Setting RowFilter to this ctin replaces the
            // salpha filter, while the cname, idt sort still applies, so pairs follow that order.
            DataView dv1 = ds_rr.Tables[0].DefaultView;
            dv1.RowFilter = "ctin='" + ctin + "'";
            DataView view1 = dv1;
            // Distinct (invid, period) pairs for the party, taken across both sources, so a pair
            // that exists on only one side still gets a row.
            DataTable dt12 = view1.ToTable(true, "invid", "period");

            string invid = "";
            string invperiod = "";
            int softCount = 0;
            int gstnCount = 0;
            string bookPeriod = "", gstrPeriod = "", bookDate = "", gstrDate = "";
            string bookPos = "", gstrPos = "", bookInum = "", gstrInum = "";

            // Each pair takes startRow plus one extra row for every GSTR-4A row after the first.
            for (int b = 0; b < dt12.Rows.Count; b++)
            {
                invid = dt12.Rows[b]["invid"].ToString();
                invperiod = dt12.Rows[b]["period"].ToString();

                // invid and period are inserted unquoted, so the filter expression reads them as
                // literals. If several 'soft' rows match, only the first is printed.
                Qstr = "invid = " + invid + " and period = " + invperiod + " and source = 'soft'";
                rdd = ds_rr.Tables[0].Select(Qstr, "");

                // scount numbers pairs within a party and starts again at 1 for each party,
                // because it is declared inside the party loop.
                scount = scount + 1;
                cellref = "A" + cellcount.ToString();
                book.Worksheets[sheetno].Cells[cellref].Value = scount.ToString();

                // Amounts, counts and match values are reset here. The period, number, POS and
                // date strings of both sides are not, but they are compared only when both sides
                // were found, and in that case both were overwritten for this pair.
                cessBook = 0; sgstBook = 0; cgstBook = 0; igstBook = 0; txvalBook = 0; valBook = 0;
                cessGstr = 0; sgstGstr = 0; cgstGstr = 0; igstGstr = 0; txvalGstr = 0; valGstr = 0;
                cessDiff = 0; sgstDiff = 0; cgstDiff = 0; igstDiff = 0; txvalDiff = 0; valDiff = 0;
                bookTax = 0; gstrTax = 0; diffTax = 0;
                softCount = 0;
                gstnCount = 0;
                matchlevel = "";
                suppinv = "";

                // With no records row, C–P stay empty and every Book amount stays 0, so each
                // difference equals the GSTR-4A amount.
                if (rdd.Length > 0)
                {
                    softCount = 1;
                    bookPeriod = rdd[0]["swperiod"].ToString();

                    cellref = "C" + cellcount.ToString();
                    // The period cell is the month abbreviation of swperiod, a comma, then
                    // source_year.
                    str = getMonthshortFirstThree(bookPeriod) + "," + rdd[0]["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, cellref, str, 0, false, sheetno);

                    cellref = "D" + cellcount.ToString();
                    str = rdd[0]["inum"].ToString();
                    bookInum = str;
                    print_excelValueMultiplesheet(ref book, cellref, str, 0, false, sheetno);

                    cellref = "E" + cellcount.ToString();
                    // POS is displayed as the state name from gststatenamebygstcode. The raw code
                    // is kept in bookPos for the comparison.
                    str = gststatenamebygstcode(rdd[0]["pos"].ToString());
                    bookPos = rdd[0]["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, cellref, str, 0, false, sheetno);

                    cellref = "F" + cellcount.ToString();
                    // An empty idt is passed through unchanged, since Convert.ToDateTime throws on
                    // a blank string. Dates are formatted dd-MMM-yy in the current culture and
                    // compared as those strings, so two times on the same day count as equal.
                    str = rdd[0]["idt"].ToString();
                    if (str.Trim() != "")
                        str = Convert.ToDateTime(str).ToString("dd-MMM-yy");
                    bookDate = str;
                    print_excelValueMultiplesheet(ref book, cellref, str, 0, false, sheetno);

                    cellref = "G" + cellcount.ToString();
                    // ntty is shown through GetDebitCredit. Further on, rchrg is shown through
                    // getYesNo.
                    str = GetDebitCredit(rdd[0]["ntty"].ToString());
                    print_excelValueMultiplesheet(ref book, cellref, str, 0, false, sheetno);

                    // The raw text is what goes into the cell, while CDec converts the same text
                    // for the arithmetic.
                    cellref = "H" + cellcount.ToString();
                    str = rdd[0]["val"].ToString();
                    valBook = CDec(rdd[0]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    cellref = "I" + cellcount.ToString();
                    str = rdd[0]["txval"].ToString();
                    txvalBook = CDec(rdd[0]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    cellref = "K" + cellcount.ToString();
                    str = rdd[0]["iamt"].ToString();
                    igstBook = CDec(rdd[0]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    cellref = "L" + cellcount.ToString();
                    str = rdd[0]["camt"].ToString();
                    cgstBook = CDec(rdd[0]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    cellref = "M" + cellcount.ToString();
                    str = rdd[0]["samt"].ToString();
                    sgstBook = CDec(rdd[0]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    cellref = "N" + cellcount.ToString();
                    str = rdd[0]["csamt"].ToString();
                    cessBook = CDec(rdd[0]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    // Book TAX is IGST + CGST + SGST + CESS, written to J only after K–N are
                    // known. Example: IGST 90 and CESS 10 give 100.
                    bookTax = igstBook + cgstBook + sgstBook + cessBook;

                    cellref = "J" + cellcount.ToString();
                    str = bookTax.ToString();
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    cellref = "O" + cellcount.ToString();
                    str = getYesNo(rdd[0]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, cellref, str, 0, false, sheetno);

                    cellref = "P" + cellcount.ToString();
                    str = rdd[0]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, cellref, str, 0, false, sheetno);

                    // suppinv is cleared again before the GSTR-4A lookup, and everything that
                    // reads it runs only when that lookup runs. So the value actually used comes
                    // from the GSTR-4A row.
                    suppinv = rdd[0]["matchlevel_desc"].ToString();
                }

                // The records side of the pair's first row gets the light grey fill even when no
                // records row was found.
                book.Worksheets[sheetno].Range[cellcount, 1, cellcount, 16].Interior.Color = mycol1;

                // startRow is captured before the GSTR-4A loop can advance cellcount.
                startRow = cellcount;

                if (int.Parse(queryParams["filter"]) != 3)
                {
                    // Every 'gstn' row for the pair is printed on its own sheet row, starting at
                    // startRow.
                    Qstr = "invid = " + invid + " and period = " + invperiod + "and source = 'gstn'";
                    rdd = ds_rr.Tables[0].Select(Qstr, "");
                    matchlevel = "";
                    suppinv = "";

                    if (rdd.Length > 0)
                    {
                        // gstnCount, the number of GSTR-4A rows, serves below together with
                        // softCount as a found/not-found test.
                        gstnCount = rdd.Length;

                        for (int k = 0; k < rdd.Length; k++)
                        {
                            // Extra GSTR-4A rows move down the sheet and leave A–P of those rows
                            // blank. The next pair starts after the last of them.
                            if (k > 0)
                                cellcount++;

                            // Only row k = 0 feeds matchlevel, the compared number, POS and date,
                            // the Gstr amounts and suppinv. Later rows are displayed but do not
                            // change the differences.
                            if (k == 0)
                                matchlevel = rdd[k]["matchlevel"].ToString();

                            // gstrPeriod is overwritten on every row, so after the loop it holds
                            // the last GSTR-4A row's period, and that is the value the period
                            // comparison uses.
                            gstrPeriod = rdd[k]["swperiod"].ToString();

                            cellref = "Q" + cellcount.ToString();
                            str = getMonthshortFirstThree(gstrPeriod) + "," + rdd[k]["source_year"].ToString();
                            print_excelValueMultiplesheet(ref book, cellref, str, 0, false, sheetno);

                            cellref = "R" + cellcount.ToString();
                            str = rdd[k]["inum"].ToString();
                            if (k == 0) gstrInum = str;
                            print_excelValueMultiplesheet(ref book, cellref, str, 0, false, sheetno);

                            cellref = "S" + cellcount.ToString();
                            str = gststatenamebygstcode(rdd[k]["pos"].ToString());
                            if (k == 0) gstrPos = rdd[k]["pos"].ToString();
                            print_excelValueMultiplesheet(ref book, cellref, str, 0, false, sheetno);

                            cellref = "T" + cellcount.ToString();
                            str = rdd[k]["idt"].ToString();
                            if (str.Trim() != "")
                                str = Convert.ToDateTime(str).ToString("dd-MMM-yy");
                            if (k == 0) gstrDate = str;
                            print_excelValueMultiplesheet(ref book, cellref, str, 0, false, sheetno);

                            cellref = "u" + cellcount.ToString();
                            str = GetDebitCredit(rdd[k]["ntty"].ToString());
                            print_excelValueMultiplesheet(ref book, cellref, str, 0, false, sheetno);

                            cellref = "V" + cellcount.ToString();
                            str = rdd[k]["val"].ToString();
                            if (k == 0) valGstr = CDec(rdd[k]["val"].ToString());
                            print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                            cellref = "w" + cellcount.ToString();
                            str = rdd[k]["txval"].ToString();
                            if (k == 0) txvalGstr = CDec(rdd[k]["txval"].ToString());
                            print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                            cellref = "y" + cellcount.ToString();
                            str = rdd[k]["iamt"].ToString();
                            if (k == 0) igstGstr = CDec(rdd[k]["iamt"].ToString());
                            print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                            cellref = "z" + cellcount.ToString();
                            str = rdd[k]["camt"].ToString();
                            if (k == 0) cgstGstr = CDec(rdd[k]["camt"].ToString());
                            print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                            cellref = "AA" + cellcount.ToString();
                            str = rdd[k]["samt"].ToString();
                            if (k == 0) sgstGstr = CDec(rdd[k]["samt"].ToString());
                            print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                            cellref = "AB" + cellcount.ToString();
                            str = rdd[k]["csamt"].ToString();
                            if (k == 0) cessGstr = CDec(rdd[k]["csamt"].ToString());
                            print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                            // The GSTR-4A TAX used for the differences comes from row 0 only.
                            if (k == 0) gstrTax = igstGstr + cgstGstr + sgstGstr + cessGstr;

                            // Column X shows each row's own tax sum. Example: a second row with
                            // only IGST 18 shows 18 in X, while gstrTax keeps the first row's
                            // total.
                            cellref = "X" + cellcount.ToString();
                            str = (CDec(rdd[k]["iamt"].ToString()) + CDec(rdd[k]["camt"].ToString()) + CDec(rdd[k]["samt"].ToString()) + CDec(rdd[k]["csamt"].ToString())).ToString();
                            print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                            cellref = "AC" + cellcount.ToString();
                            str = getYesNo(rdd[k]["rchrg"].ToString());
                            print_excelValueMultiplesheet(ref book, cellref, str, 0, false, sheetno);

                            cellref = "AD" + cellcount.ToString();
                            str = rdd[k]["remark"].ToString();
                            print_excelValueMultiplesheet(ref book, cellref, str, 0, false, sheetno);

                            if (k == 0) suppinv = rdd[k]["matchlevel_desc"].ToString();

                            book.Worksheets[sheetno].Range[cellcount, 17, cellcount, 30].Interior.Color = mycol3;
                        }
                    }

                    // Applied again after the loop so that the GSTR-4A cells of the current row
                    // are filled even when no GSTR-4A row was found.
                    book.Worksheets[sheetno].Range[cellcount, 17, cellcount, 30].Interior.Color = mycol3;
                }

                // Every difference is GSTR-4A minus records. Example: valGstr 1180 and valBook
                // 1000 give valDiff 180, and with no GSTR-4A row a valBook of 1000 gives -1000.
                // For filter 3 these are computed but never written.
                diffTax = gstrTax - bookTax;
                valDiff = valGstr - valBook;
                txvalDiff = txvalGstr - txvalBook;
                igstDiff = igstGstr - igstBook;
                cgstDiff = cgstGstr - cgstBook;
                sgstDiff = sgstGstr - sgstBook;
                cessDiff = cessGstr - cessBook;

                // Difference cells, match text and the status in B are written only outside filter
                // 3, so column B stays empty for that filter.
                if (int.Parse(queryParams["filter"]) != 3)
                {
                    // Field mismatches are flagged only when both sides exist and the description
                    // is not "ok", ignoring case and surrounding spaces. An empty cell means the
                    // field agrees. POS is compared as the raw code, not the state name shown.
                    if (gstnCount > 0 && softCount > 0 && suppinv.Trim().ToLower() != "ok")
                    {
                        str = gstrPeriod == bookPeriod ? "" : "Mismatch";
                        cellref = "Ae" + startRow.ToString();
                        print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                        str = gstrInum == bookInum ? "" : "Mismatch";
                        cellref = "AF" + startRow.ToString();
                        print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                        str = gstrPos == bookPos ? "" : "Mismatch";
                        cellref = "AG" + startRow.ToString();
                        print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                        str = gstrDate == bookDate ? "" : "Mismatch";
                        cellref = "AH" + startRow.ToString();
                        print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);
                    }
                    else
                    {
                        // Otherwise AE–AH are blanked on cellcount, the pair's last row. That row
                        // is startRow unless there were several GSTR-4A rows.
                        str = "";
                        cellref = "AE" + cellcount.ToString();
                        print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);
                        cellref = "AF" + cellcount.ToString();
                        print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);
                        cellref = "AG" + cellcount.ToString();
                        print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);
                        cellref = "AH" + cellcount.ToString();
                        print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);
                    }

                    // Each amount difference is written only when it is nonzero and the pair is
                    // not "ok". With no GSTR-4A row suppinv is empty, so the negated records
                    // amounts appear.
                    cellref = "AI" + startRow.ToString();
                    if (suppinv.Trim().ToLower() != "ok" && valDiff != 0)
                        str = valDiff.ToString();
                    else
                        str = "";
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    cellref = "AJ" + startRow.ToString();
                    if (suppinv.Trim().ToLower() != "ok" && txvalDiff != 0)
                        str = txvalDiff.ToString();
                    else
                        str = "";
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    cellref = "AK" + startRow.ToString();
                    if (suppinv.Trim().ToLower() != "ok" && diffTax != 0)
                        str = diffTax.ToString();
                    else
                        str = "";
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    cellref = "AL" + startRow.ToString();
                    if (suppinv.Trim().ToLower() != "ok" && igstDiff != 0)
                        str = igstDiff.ToString();
                    else
                        str = "";
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    cellref = "AM" + startRow.ToString();
                    if (suppinv.Trim().ToLower() != "ok" && cgstDiff != 0)
                        str = cgstDiff.ToString();
                    else
                        str = "";
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    cellref = "AN" + startRow.ToString();
                    if (suppinv.Trim().ToLower() != "ok" && sgstDiff != 0)
                        str = sgstDiff.ToString();
                    else
                        str = "";
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    cellref = "AO" + startRow.ToString();
                    if (suppinv.Trim().ToLower() != "ok" && cessDiff != 0)
                        str = cessDiff.ToString();
                    else
                        str = "";
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    // The match text in AP needs both sides present, a description other than "ok"
                    // and a nonempty matchlevel from the first GSTR-4A row.
                    cellref = "AP" + startRow.ToString();
                    str = "";
                    if (gstnCount > 0 && softCount > 0 && suppinv.Trim().ToLower() != "ok" && matchlevel.Trim() != "")
                        str = fnMatchLevelText(matchlevel);
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    // The status in B comes from GetStatusF, given the description and the two
                    // counts, and is written on the pair's first row.
                    cellref = "B" + startRow.ToString();
                    str = GetStatusF(suppinv, gstnCount, softCount);
                    print_excelValueMultiplesheet(ref book, cellref, str, 1, false, sheetno);

                    // The Difference cells of the pair's first row are always red on light yellow,
                    // whatever their values.
                    book.Worksheets[sheetno].Range[startRow, 31, startRow, 42].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Range[startRow, 31, startRow, 42].Interior.Color = mycol20;
                }

                // Moves past the pair's last row so the next pair starts on a fresh row.
                cellcount++;
            }
        }
    }
}
