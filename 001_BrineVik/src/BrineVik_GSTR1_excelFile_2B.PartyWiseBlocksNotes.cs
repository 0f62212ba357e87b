/*
 * Builds one worksheet of a GSTR-2B reconciliation report for debit and credit notes, grouped by
 * party GSTIN (the ctin column). Rows of ds.Tables[0] whose source is 'soft' fill the "As per
 * Records" block in columns A–Q. Rows whose source is 'gstn' fill the "As per GSTR-2B" block in
 * columns R–AF. The "Difference" block in columns AG–AR holds mismatch flags and amounts, worked
 * out from the first row of each side. The filter query parameter sets the title suffix and the
 * layout: filter 3 writes only the records block, and filter 4 hides columns A–Q and the
 * difference columns. The workbook is passed by reference because it is saved to mpath and
 * reopened every 50 parties, so the caller must go on using the instance left in book.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Drawing;
using NativeExcel;


public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Writes into book.Worksheets[sheetno] and renames that sheet to stype, so the caller must
    /// pass the index of the sheet meant for this report. ds.Tables[0] must hold both sides in one
    /// table: the ctin, cname, invid, period, source, swperiod, source_year, inum, pos, idt, ntty,
    /// val, txval, iamt, camt, samt, csamt, CFS, rchrg, remark, matchlevel and matchlevel_desc
    /// columns.
    /// </summary>
    private void print_GSTR_2B_Recon_partywise_Format2Detail_note(ref NativeExcel.IWorkbook book, string stype, int sheetno, string mpath, string nature, DataSet ds)
    {
        // Pink fill for each party's name row, across columns 1 to Cols1.
        System.Drawing.Color clrl = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        // Holds the matchlevel of the first GSTR-2B row of the current note. It is reset for every
        // note and, when non-blank, is turned into text for column AR.
        string status = "";

        // int.Parse throws if year or period is missing or not numeric. A period of 0 is taken to
        // mean all months in the title.
        int year = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);

        string gstn = "";
        string trade = "";

        string title = "GSTR-2B Reconciliation Details";

        // Maps the filter code to a title suffix: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not
        // in GSTR-2B, 4 Not in Records. Any other number leaves sCLAE blank, so no bracketed
        // suffix is added.
        string sCLAE = "";
        if (int.Parse(QueryParams["filter"]) == 1) sCLAE = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) sCLAE = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) sCLAE = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) sCLAE = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) sCLAE = "Not in Records";
        if (sCLAE.Trim() != "") title += " (" + sCLAE + ")";

        // The month name comes from Return_MonName for a non-zero period. With a period of 0 the
        // title reads "Month : All".
        if (period != 0)
        {
            GstReporting.clspcommon cs = new GstReporting.clspcommon();
            title += "  Month : " + cs.Return_MonName(period);
        }
        else title += "  Month : All";

        // Cols1 is the last column index that the party row fill, the heading wrap and the heading
        // borders reach. 44 is column AR, the end of the Difference block. Filter 3, which writes
        // no GSTR-2B or Difference block, narrows this to 15.
        int Cols1 = 44;
        if (int.Parse(QueryParams["filter"]) == 3) Cols1 = 15;

        // Scratch text for each cell written through print_excelValueMultiplesheet. It is
        // reassigned before every write.
        string sval = "";

        // Records-side amounts of the current note. They are zeroed before each note, so a note
        // with no 'soft' row compares against zeros and its differences equal the GSTR-2B amounts.
        decimal cess = 0;
        decimal iamt = 0;
        decimal tax = 0;
        decimal camt = 0;
        decimal samt = 0;
        decimal txval = 0;

        book.Worksheets.Add();

        // Row1 is the running sheet row. Every block below writes at Row1 and then advances it, so
        // the order of the increments decides the layout.
        int Row1 = 1;
        string bodyrange = "";


        bodyrange = "A" + Row1.ToString();

        // The firm name in cell A1 is read from the "Name" column of the client row returned for
        // sCodeNo.
        EvraNia.Coffice csc = new EvraNia.Coffice();
        DataRow drClient = csc.GetClientDetailDro("Name", sCodeNo, 0);
        string sFirm_name = drClient["Name"].ToString();


        // The financial-year label joins year and year + 1, so a year value N gives "F.Y.:N-"
        // followed by N+1, appended in brackets after the firm name.
        string fy = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        sFirm_name = sFirm_name + " (" + fy + ")";
        book.Worksheets[sheetno].Name = stype;
        // The font name and size are set on the whole Cells collection, so they apply to every
        // cell of the sheet, not just the header.
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[bodyrange].Value = sFirm_name;
        book.Worksheets[sheetno].Cells[bodyrange].Font.Bold = true;
        // Merges row 1 from column A to column Cols1 so the firm name spans the full report width.
        book.Worksheets[sheetno].Range[1, 1, 1, Cols1].Merge();

        Row1++;

        // With filter 4 the title goes to O2 and is merged over columns 15–26. Otherwise it goes
        // to A2 over columns 1–12. This matches the filter 4 layout, where columns A–Q are given
        // zero width further down.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            bodyrange = "A" + Row1.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[bodyrange].Value = title;
            book.Worksheets[sheetno].Cells[bodyrange].Font.Bold = true;

            book.Worksheets[sheetno].Range[2, 1, 2, 12].Merge();
        }
        else
        {
            bodyrange = "O" + Row1.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[bodyrange].Value = title;
            book.Worksheets[sheetno].Cells[bodyrange].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();
        }
        Row1++;
        // Sorting the shared DefaultView by cname and then idt sets the order of the parties taken
        // from it below.
        DataView dvnews = ds.Tables[0].DefaultView;
        dvnews.Sort = "cname,idt";

        // An optional salpha value other than ALL keeps only parties whose name starts with it.
        // Single quotes are doubled so the filter expression stays a valid literal, so salpha "A"
        // gives cname like 'A*'.
        if (QueryParams["salpha"] != null && QueryParams["salpha"].ToString().Trim().ToUpper() != "ALL") dvnews.RowFilter = "cname like '" + QueryParams["salpha"].ToString().Replace("'", "''") + "*' ";

        // ToTable(true, "ctin") copies the distinct GSTINs into a separate table. Because it is a
        // snapshot, the later RowFilter changes on the same DefaultView do not change this party
        // list.
        DataTable newds = dvnews.ToTable(true, "ctin");

        DataRow[] dr = null;

        // One pass per party. Each pass writes a name row, a section header row, a column heading
        // row and then the note rows for that GSTIN.
        for (int k = 0; k < newds.Rows.Count; k += 1)
        {
            // From the second party on, two extra increments follow the increment after the
            // previous party's last note. This leaves two blank rows between parties.
            if (k > 0)
            {
                Row1++;
                Row1++;
            }
            // Runs at k = 0, 50, 100 and so on. The workbook is saved in the xlWorkbookNormal
            // format and reopened from mpath. The reopened instance is assigned back through the
            // ref parameter, so every later write, and the caller, use it.
            if (k % 50 == 0)
            {
                book.SaveAs(mpath, NativeExcel.XlFileFormat.xlWorkbookNormal);

                book = NativeExcel.Factory.OpenWorkbook(mpath);
            }
            gstn = newds.Rows[k]["ctin"].ToString();

            // Select runs on the whole table, not on the filtered view, so the salpha filter does
            // not apply here. The first matching row supplies the trade name, and the name is left
            // blank if no row matches.
            dr = ds.Tables[0].Select("ctin='" + gstn + "'", "");

            if (dr.Length > 0) trade = dr[0]["cname"].ToString(); else trade = "";

            // The party label "name ( GSTIN )" is written in column F and merged across columns
            // 6–13 on the party row.
            bodyrange = "F" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = trade + " ( " + gstn + " )";
            book.Worksheets[sheetno].Cells[bodyrange].Font.Bold = true;
            book.Worksheets[sheetno].Range[Row1, 6, Row1, 13].Merge();

            book.Worksheets[sheetno].Range[Row1, 1, Row1, Cols1].Interior.Color = clrl;


            // Colours used below: Yellow (from ColHeadingGrid) for the records headings, light
            // grey for records note rows, and dark blue with white text for the GSTR-2B headings.
            // Light blue is used for GSTR-2B note rows, and peach for the Difference headings.
            System.Drawing.Color Yellow = ColHeadingGrid;

            System.Drawing.Color O_Grd = System.Drawing.Color.FromArgb(242, 242, 242);


            // Section header row: "As per Records" is merged and centred across columns 1–17
            // (A–Q).
            Row1++;
            bodyrange = "A" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "As per Records";
            book.Worksheets[sheetno].Cells[bodyrange].Font.Bold = true;
            book.Worksheets[sheetno].Range[Row1, 1, Row1, 17].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[Row1, 1, Row1, 17].Merge();
            book.Worksheets[sheetno].Range[Row1, 1, Row1, 17].Interior.Color = Yellow;

            System.Drawing.Color O_Ex = System.Drawing.Color.FromArgb(47, 117, 181);
            System.Drawing.Color N_Ex = System.Drawing.ColorTranslator.FromHtml("#ddebf7");

            System.Drawing.Color N_Org = System.Drawing.Color.FromArgb(248, 203, 173);
            System.Drawing.Color incomplete = System.Drawing.Color.LightYellow;

            // Filter 3 has no GSTR-2B side, so the R–AF and AG–AR section headers are skipped.
            // With filter 4 the R header shows the party label instead of "As per GSTR-2B",
            // because the A–Q block, where the label is merged, is given zero width.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                bodyrange = "R" + Row1.ToString();
                if (int.Parse(QueryParams["filter"]) == 4)
                    book.Worksheets[sheetno].Cells[bodyrange].Value = trade + " ( " + gstn + " )"; else
                    book.Worksheets[sheetno].Cells[bodyrange].Value = "As per GSTR-2B";


                book.Worksheets[sheetno].Cells[bodyrange].Font.Bold = true;
                book.Worksheets[sheetno].Range[Row1, 18, Row1, 32].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Range[Row1, 18, Row1, 32].Merge();
                book.Worksheets[sheetno].Range[Row1, 18, Row1, 32].Interior.Color = O_Ex;
                book.Worksheets[sheetno].Range[Row1, 18, Row1, 32].Font.Color = System.Drawing.Color.White;

                // The "Difference" header is written in column AG and merged across columns 33–44
                // (AG–AR) in peach.
                bodyrange = "ag" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "Difference";
                book.Worksheets[sheetno].Range[Row1, 33, Row1, 44].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Cells[bodyrange].Font.Bold = true;
                book.Worksheets[sheetno].Range[Row1, 33, Row1, 44].Merge();
                book.Worksheets[sheetno].Range[Row1, 33, Row1, 44].Interior.Color = N_Org;
            }
            // The widths are set through row 1 cells and apply to whole columns, and they are set
            // again with the same values on every party pass. A width of 0 hides a column, so
            // filter 4 hides all of A–Q.
            if (int.Parse(QueryParams["filter"]) == 4)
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
            }
            else
            {
                // K–N are set to width 0 in both branches. This hides the separate IGST, CGST,
                // SGST and CESS columns of the records block and leaves the TAX total in J
                // visible. Filter 3 gives wider note number and amount columns and a 25-wide
                // Remark column.
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);

                if (int.Parse(QueryParams["filter"]) == 3)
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
                    book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(25);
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
                    book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);
                    if (int.Parse(QueryParams["filter"]) == 3)
                        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(25); else
                        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(7);
                }
            }

            // Widths for the GSTR-2B block follow the same pattern. Z–AC, the separate tax heads,
            // are hidden, and filter 4 widens the note number, POS and remark columns.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(8);

                if (int.Parse(QueryParams["filter"]) == 4)
                {
                    book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(15);
                }
                else
                {
                    book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(7);
                }


                // Filter 4 hides the whole Difference block, AG–AR. Otherwise AN–AQ are hidden and
                // AR, which holds the match text, is given width 30.
                if (int.Parse(QueryParams["filter"]) == 4)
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
                    book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10);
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


            // Column heading row for the records block. Its order (Period, Note No, POS, Note
            // Date, Note Type, Note Value, Taxable Value, TAX, the four tax heads, CFS, RC,
            // Remark) matches the cells written for each note below.
            Row1++;

            bodyrange = "A" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "Sr";
            bodyrange = "B" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "Status";
            bodyrange = "C" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "Period";

            bodyrange = "D" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "Note No";

            bodyrange = "E" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "POS";

            bodyrange = "F" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "Note Date";
            book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            bodyrange = "G" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "Note Type";
            book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            bodyrange = "H" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "Note Value ";
            book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            bodyrange = "I" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            bodyrange = "J" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "TAX";
            book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            bodyrange = "K" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "IGST";

            bodyrange = "L" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "CGST";

            bodyrange = "M" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "SGST";

            bodyrange = "N" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "CESS";

            bodyrange = "O" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "CFS";

            bodyrange = "P" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "RC";
            bodyrange = "Q" + Row1.ToString();
            book.Worksheets[sheetno].Cells[bodyrange].Value = "Remark";


            book.Worksheets[sheetno].Range[Row1, 1, Row1, 17].Interior.Color = Yellow;

            // The GSTR-2B headings in R–AF repeat the records columns, without Sr and Status. The
            // Difference headings in AG–AR leave out Note Type, CFS and RC, and end with the
            // match-criteria column.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                bodyrange = "R" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "Period";

                bodyrange = "S" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "Note No";
                book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                bodyrange = "T" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "POS";


                bodyrange = "U" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "Note Date";
                book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;


                bodyrange = "V" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "Note Type";
                book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                bodyrange = "W" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "Note Value ";
                book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;


                bodyrange = "X" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;


                bodyrange = "Y" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "TAX";
                book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                bodyrange = "Z" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "IGST";

                bodyrange = "AA" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "CGST";

                bodyrange = "AB" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "SGST";

                bodyrange = "AC" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "CESS";

                bodyrange = "AD" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "CFS";

                bodyrange = "AE" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "RC";

                bodyrange = "AF" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "Remark";


                book.Worksheets[sheetno].Range[Row1, 18, Row1, 32].Interior.Color = O_Ex;
                book.Worksheets[sheetno].Range[Row1, 18, Row1, 32].Font.Color = System.Drawing.Color.White;

                //Difference
                bodyrange = "AG" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "Period";

                bodyrange = "AH" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "Note No";
                book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                bodyrange = "AI" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "POS";


                bodyrange = "AJ" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "Note Date";
                book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                bodyrange = "AK" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "Note Value ";
                book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;


                bodyrange = "AL" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;


                bodyrange = "AM" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "TAX";
                book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                bodyrange = "AN" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "IGST";
                book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                bodyrange = "AO" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "CGST";
                book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                bodyrange = "AP" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "SGST";
                book.Worksheets[sheetno].Cells[bodyrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                bodyrange = "AQ" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "CESS";


                bodyrange = "AR" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = "Remark/Matching Criteria";


                book.Worksheets[sheetno].Range[Row1, 33, Row1, 44].Interior.Color = N_Org;
            }

            // Bold is applied only to the cell last put in bodyrange. That is Q with filter 3, or
            // AR otherwise.
            book.Worksheets[sheetno].Cells[bodyrange].Font.Bold = true;
            // Wrap text and the four edge borders are set on the heading row across columns 1 to
            // Cols1.
            book.Worksheets[sheetno].Range[Row1, 1, Row1, Cols1].WrapText = true;
            book.Worksheets[sheetno].Cells[Row1, 1, Row1, Cols1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[Row1, 1, Row1, Cols1].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[Row1, 1, Row1, Cols1].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[Row1, 1, Row1, Cols1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            Row1++;

            // Row11 keeps the sheet row where the current note starts. The status and difference
            // cells are written on that row even after extra GSTR-2B rows have moved Row1 further
            // down.
            Int32 Row11 = 0;
            int k1 = 0;

            int Rows1 = 0;
            DataRow[] dr1 = null;
            int rs = 0;
            string invid = "";
            string quff = "";
            string speriod = "";
            rs = 0;
            dr1 = null;
            // This is the same DefaultView object that was sorted and filtered above. Setting
            // RowFilter to this ctin replaces the salpha filter. Each distinct (invid, period)
            // pair under the GSTIN becomes one note group on the sheet.
            DataView dvfilter = ds.Tables[0].DefaultView;
            dvfilter.RowFilter = "ctin='" + gstn + "'";
            DataTable newdsinside = dvfilter.ToTable(true, "invid", "period");

            // gstnRows is the number of GSTR-2B rows found for the note and bookRows is 1 when a
            // records row exists. Both are reset per note and steer the status text and the
            // mismatch flags.
            int gstnRows = 0;
            int bookRows = 0;
            string pdate = "";
            string pmatchlevel_desc = "";
            string ppos = "";

            // These hold values from the first GSTR-2B row of the note: Gsource_year holds the
            // formatted note date, Gpos the place-of-supply code, and Gidt1 the note number
            // (inum). They are compared with the records values in the Difference block.
            string Gsource_year = "";
            string Gpos = "";
            string Gidt1 = "";

            decimal novalue = 0;

            // One pass per (invid, period) pair of this party.
            for (k1 = 0; k1 < newdsinside.Rows.Count; k1 += 1)
            {

                invid = newdsinside.Rows[k1]["invid"].ToString();
                speriod = newdsinside.Rows[k1]["period"].ToString();
                // For example, invid 12, period 3 and GSTIN X give: invid = 12 and period = 3 and
                // source = 'soft' and ctin = 'X'. When period is blank the period clause is
                // dropped. invid is placed without quotes.
                quff = "" + "invid = " + invid + (speriod.Trim() != "" ? " and period = " + speriod : "") + " and source = 'soft' and ctin = '" + gstn + "'";
                dr1 = ds.Tables[0].Select(quff, "");

                // Rows1 is the serial number in column A. It is declared inside the party loop, so
                // it starts again at 1 for each party.
                Rows1++;
                bodyrange = "A" + Row1.ToString();
                book.Worksheets[sheetno].Cells[bodyrange].Value = Rows1.ToString();

                decimal diff01 = 0;
                decimal diff02 = 0;
                decimal diff03 = 0;
                decimal diff04 = 0;
                decimal diff05 = 0;
                decimal diff06 = 0;
                decimal diffta = 0;

                // Despite the book prefix, these hold the amounts of the first GSTR-2B row of the
                // note. The records-side amounts stay in novalue, txval, iamt, camt, samt, cess
                // and tax.
                decimal booktc = 0;
                decimal booka = 0;
                decimal booki = 0;
                decimal bookc = 0;
                decimal bookcs = 0;
                decimal bookcc = 0;
                decimal bookss = 0;

                // The records-side amounts are cleared before each note so that values from the
                // previous note cannot flow into this note's differences.
                cess = 0;
                iamt = 0;
                camt = 0;
                samt = 0;
                txval = 0;
                novalue = 0;
                tax = 0;

                rs = 0;
                gstnRows = 0;
                bookRows = 0;
                status = "";
                pmatchlevel_desc = "";
                string pcnote = "";
                string pperiod = "";
                string gperiod = "";

                // Only the first matching records row (rs is 0 here) is printed and used in the
                // comparisons. With no records row, C–Q stay empty and every records amount stays
                // zero.
                if (dr1.Length > 0)
                {
                    bookRows = 1;

                    pperiod = dr1[rs]["swperiod"].ToString();

                    bodyrange = "C" + Row1.ToString();
                    // The period cell joins the short month name for swperiod and source_year,
                    // separated by a comma.
                    sval = getMonthshortFirstThree(pperiod) + "," + dr1[rs]["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);

                    bodyrange = "D" + Row1.ToString();
                    sval = dr1[rs]["inum"].ToString();
                    // pcnote keeps the records note number, so it can be compared with Gidt1 in
                    // column AH.
                    pcnote = sval;
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);

                    bodyrange = "E" + Row1.ToString();
                    sval = gststatenamebygstcode(dr1[rs]["pos"].ToString());
                    // ppos keeps the raw place-of-supply code, not the state name written to the
                    // cell, so the comparison with Gpos is code against code.
                    ppos = dr1[rs]["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);

                    bodyrange = "F" + Row1.ToString();
                    sval = dr1[rs]["idt"].ToString();
                    // A blank idt is left as is, because Convert.ToDateTime on an empty string
                    // throws. Any other value is formatted as two-digit day, short month name and
                    // two-digit year, and that same text is later compared with Gsource_year.
                    if (sval.Trim() != "")
                        sval = System.Convert.ToDateTime(sval).ToString("dd-MMM-yy");
                    pdate = sval;
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);


                    bodyrange = "G" + Row1.ToString();
                    sval = GetDebitCredit(dr1[rs]["ntty"].ToString());
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);

                    bodyrange = "H" + Row1.ToString();
                    sval = dr1[rs]["val"].ToString();
                    // The numeric columns pass 1 as the fourth argument to
                    // print_excelValueMultiplesheet, and the text columns pass 0.
                    novalue = CDec(dr1[rs]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);


                    bodyrange = "I" + Row1.ToString();
                    sval = dr1[rs]["txval"].ToString();
                    txval = CDec(dr1[rs]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);


                    bodyrange = "K" + Row1.ToString();
                    sval = dr1[rs]["iamt"].ToString();
                    iamt = CDec(dr1[rs]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);


                    bodyrange = "L" + Row1.ToString();
                    sval = dr1[rs]["camt"].ToString();
                    camt = CDec(dr1[rs]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);


                    bodyrange = "M" + Row1.ToString();
                    sval = dr1[rs]["samt"].ToString();
                    samt = CDec(dr1[rs]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);


                    bodyrange = "N" + Row1.ToString();
                    sval = dr1[rs]["csamt"].ToString();
                    cess = CDec(dr1[rs]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                    // TAX is the sum of the four tax heads. For example, IGST 90, CGST 0, SGST 0
                    // and CESS 10 give 100 in column J, written after the parts.
                    tax = iamt + camt + samt + cess;

                    bodyrange = "J" + Row1.ToString();
                    sval = tax.ToString();
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);


                    bodyrange = "O" + Row1.ToString();
                    sval = getYesNo(dr1[rs]["CFS"].ToString());
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);


                    bodyrange = "P" + Row1.ToString();
                    sval = getYesNo(dr1[rs]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);
                    bodyrange = "Q" + Row1.ToString();
                    sval = dr1[rs]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);

                    // Kept for filter 3 only. When GSTR-2B data is written, this value is cleared
                    // and taken from the GSTR-2B row instead.
                    pmatchlevel_desc = dr1[rs]["matchlevel_desc"].ToString();
                }

                // Light grey fill on A–Q of the note's first row, whether or not a records row was
                // found.
                book.Worksheets[sheetno].Range[Row1, 1, Row1, 17].Interior.Color = O_Grd;

                Row11 = Row1;

                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    quff = "" + "invid = " + invid + (speriod.Trim() != "" ? " and period = " + speriod : "") + " and source = 'gstn' and ctin = '" + gstn + "'";
                    dr1 = ds.Tables[0].Select(quff, "");

                    status = "";
                    // Cleared so that status and pmatchlevel_desc come only from the first GSTR-2B
                    // row. With no GSTR-2B row both stay blank.
                    pmatchlevel_desc = "";
                    if (dr1.Length > 0)
                    {
                        gstnRows = dr1.Length;

                        rs = 0;
                        // Every GSTR-2B row of the note is printed. Each row after the first moves
                        // Row1 down one, so multiple GSTR-2B rows stack beneath the single records
                        // row.
                        for (rs = 0; rs < dr1.Length; rs += 1)
                        {

                            if (rs > 0) Row1++;

                            if (rs == 0)
                            {
                                // The matchlevel is taken from the first GSTR-2B row only. It
                                // later feeds fnMatchLevelText for column AR.
                                status = dr1[rs]["matchlevel"].ToString();
                            }

                            // gperiod is overwritten on every pass, so after the loop it holds
                            // swperiod of the last GSTR-2B row printed.
                            gperiod = dr1[rs]["swperiod"].ToString();

                            bodyrange = "R" + Row1.ToString();
                            sval = getMonthshortFirstThree(gperiod) + "," + dr1[rs]["source_year"].ToString();
                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);


                            bodyrange = "S" + Row1.ToString();
                            sval = dr1[rs]["inum"].ToString();
                            if (rs == 0) Gidt1 = sval;

                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);


                            bodyrange = "T" + Row1.ToString();
                            sval = gststatenamebygstcode(dr1[rs]["pos"].ToString());
                            if (rs == 0) Gpos = dr1[rs]["pos"].ToString();
                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);

                            bodyrange = "U" + Row1.ToString();
                            sval = dr1[rs]["idt"].ToString();
                            if (sval.Trim() != "") sval = System.Convert.ToDateTime(sval).ToString("dd-MMM-yy");
                            if (rs == 0) Gsource_year = sval;
                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);


                            bodyrange = "V" + Row1.ToString();
                            sval = GetDebitCredit(dr1[rs]["ntty"].ToString());
                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);


                            bodyrange = "W" + Row1.ToString();
                            sval = dr1[rs]["val"].ToString();
                            // Only the first GSTR-2B row's amounts are captured for the
                            // differences. Later rows are printed but not totalled.
                            if (rs == 0) booktc = CDec(dr1[rs]["val"].ToString());
                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                            bodyrange = "X" + Row1.ToString();
                            sval = dr1[rs]["txval"].ToString();
                            if (rs == 0) booka = CDec(dr1[rs]["txval"].ToString());
                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                            bodyrange = "Z" + Row1.ToString();
                            sval = dr1[rs]["iamt"].ToString();
                            if (rs == 0) booki = CDec(dr1[rs]["iamt"].ToString());
                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                            bodyrange = "AA" + Row1.ToString();
                            sval = dr1[rs]["camt"].ToString();
                            if (rs == 0) bookc = CDec(dr1[rs]["camt"].ToString());
                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                            bodyrange = "AB" + Row1.ToString();
                            sval = dr1[rs]["samt"].ToString();
                            if (rs == 0) bookcs = CDec(dr1[rs]["samt"].ToString());
                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                            bodyrange = "AC" + Row1.ToString();
                            sval = dr1[rs]["csamt"].ToString();
                            if (rs == 0) bookcc = CDec(dr1[rs]["csamt"].ToString());
                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                            // The GSTR-2B TAX total is the sum of the first row's four tax heads,
                            // worked the same way as the records TAX in column J.
                            if (rs == 0) bookss = booki + bookc + bookcs + bookcc;

                            bodyrange = "Y" + Row1.ToString();
                            sval = bookss.ToString();
                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);


                            bodyrange = "AD" + Row1.ToString();
                            sval = getYesNo(dr1[rs]["CFS"].ToString());
                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);


                            bodyrange = "AE" + Row1.ToString();
                            sval = getYesNo(dr1[rs]["rchrg"].ToString());
                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);
                            bodyrange = "AF" + Row1.ToString();
                            sval = dr1[rs]["remark"].ToString();
                            print_excelValueMultiplesheet(ref book, bodyrange, sval, 0, false, sheetno);


                            if (rs == 0) pmatchlevel_desc = dr1[rs]["matchlevel_desc"].ToString();


                            // Light blue fill on R–AF of each GSTR-2B row as it is written.
                            book.Worksheets[sheetno].Range[Row1, 18, Row1, 32].Interior.Color = N_Ex;
                        }
                    }

                    // Fills R–AF on the current row once more. When no GSTR-2B row exists this is
                    // the only fill the note row gets there.
                    book.Worksheets[sheetno].Range[Row1, 18, Row1, 32].Interior.Color = N_Ex;

                }

                // Each difference is the GSTR-2B amount minus the records amount. For example, a
                // GSTR-2B note value of 1180 against a records value of 1000 gives diff01 = 180.
                // When one side is missing its amounts are zero, so a records-only note shows the
                // negated records amounts.
                diffta = bookss - tax;
                diff01 = booktc - novalue;
                diff02 = booka - txval;
                diff03 = booki - iamt;
                diff04 = bookc - camt;
                diff05 = bookcs - samt;
                diff06 = bookcc - cess;

                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    // Field flags are written only when both sides exist and the GSTR-2B
                    // matchlevel_desc is not "ok" after trimming and lower-casing. Each flag is
                    // blank when the values are equal and "Mismatch" when they differ.
                    if (gstnRows > 0 && bookRows > 0 && pmatchlevel_desc.Trim().Trim().ToLower() != "ok")
                    {
                        // The records swperiod is compared with gperiod, which holds the last
                        // GSTR-2B row's swperiod.
                        if (gperiod == pperiod)
                            sval = ""; else

                            sval = "Mismatch";

                        bodyrange = "AG" + Row11.ToString();
                        print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                        // The records note number (pcnote) is compared with the first GSTR-2B note
                        // number (Gidt1).
                        if (Gidt1 == pcnote)
                            sval = ""; else

                            sval = "Mismatch";

                        bodyrange = "AH" + Row11.ToString();
                        print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                        // The place-of-supply codes are compared, not the state names shown in E
                        // and T.
                        if (Gpos == ppos)
                            sval = ""; else

                            sval = "Mismatch";

                        bodyrange = "AI" + Row11.ToString();
                        print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                        // The dates are compared as formatted text, so two blank dates count as
                        // equal.
                        if (Gsource_year == pdate)
                            sval = ""; else

                            sval = "Mismatch";

                        bodyrange = "AJ" + Row11.ToString();
                        print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);
                    }

                    else
                    {
                        // When the flags do not apply, blank text is written to AG–AJ on the
                        // current row, which is the last GSTR-2B row when several were printed.
                        sval = "";

                        bodyrange = "AG" + Row1.ToString();
                        print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);


                        bodyrange = "AH" + Row1.ToString();
                        print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                        bodyrange = "AI" + Row1.ToString();
                        print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                        bodyrange = "AJ" + Row1.ToString();
                        print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);
                    }
                    // Each difference amount is shown on the note's first row only when it is
                    // non-zero and matchlevel_desc is not "ok". A zero difference, or an "ok"
                    // match, leaves the cell blank.
                    bodyrange = "AK" + Row11.ToString();
                    if (pmatchlevel_desc.Trim().Trim().ToLower() != "ok" && diff01 != 0)
                        sval = diff01.ToString(); else sval = "";
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                    bodyrange = "AL" + Row11.ToString();
                    if (pmatchlevel_desc.Trim().Trim().ToLower() != "ok" && diff02 != 0)
                        sval = diff02.ToString(); else sval = "";
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                    // The TAX total difference (diffta) goes in AM, between the taxable value
                    // difference and the separate tax heads.
                    bodyrange = "AM" + Row11.ToString();
                    if (pmatchlevel_desc.Trim().Trim().ToLower() != "ok" && diffta != 0)
                        sval = diffta.ToString(); else sval = "";
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                    bodyrange = "AN" + Row11.ToString();
                    if (pmatchlevel_desc.Trim().Trim().ToLower() != "ok" && diff03 != 0)
                        sval = diff03.ToString(); else sval = "";
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                    bodyrange = "AO" + Row11.ToString();
                    if (pmatchlevel_desc.Trim().Trim().ToLower() != "ok" && diff04 != 0)
                        sval = diff04.ToString(); else sval = "";
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                    bodyrange = "AP" + Row11.ToString();
                    if (pmatchlevel_desc.Trim().Trim().ToLower() != "ok" && diff05 != 0)
                        sval = diff05.ToString(); else sval = "";
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                    bodyrange = "AQ" + Row11.ToString();
                    if (pmatchlevel_desc.Trim().Trim().ToLower() != "ok" && diff06 != 0)
                        sval = diff06.ToString(); else sval = "";
                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);

                    bodyrange = "AR" + Row11.ToString();
                    sval = "";

                    // The match-criteria text in AR is filled only when both sides exist, the
                    // match is not "ok", and a matchlevel was read from the first GSTR-2B row.
                    if (gstnRows > 0 && bookRows > 0 && pmatchlevel_desc.Trim().Trim().ToLower() != "ok" && status.Trim() != "")
                        sval = fnMatchLevelText(status);

                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);


                    bodyrange = "B" + Row11.ToString();

                    // The status in column B is derived by GetStatusF from the GSTR-2B
                    // matchlevel_desc and the counts of GSTR-2B and records rows found for the
                    // note.
                    sval = GetStatusF(pmatchlevel_desc, gstnRows, bookRows);

                    print_excelValueMultiplesheet(ref book, bodyrange, sval, 1, false, sheetno);
                    // Red text on a light yellow fill marks AG–AR of the note's first row,
                    // including rows where every difference is blank.
                    book.Worksheets[sheetno].Range[Row11, 33, Row11, 44].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Range[Row11, 33, Row11, 44].Interior.Color = incomplete;
                }


                // Moves past the last row used by this note, so the next note starts on a fresh
                // row.
                Row1++;
            }
        }
    }
}
