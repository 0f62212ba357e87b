/*
 * Writes one worksheet of a reconciliation workbook that sets each counterparty's invoices from
 * the company's own records beside the matching GSTR-2B rows and the differences between them. The
 * method reads the filter, period and name-prefix request parameters and writes a client heading
 * and a report heading. It then groups the first table of the supplied DataSet by ctin and emits
 * one block per party: a title band, column headings, one line group per distinct invoice id and
 * period, and a totals row. Rows whose source is 'soft' fill columns A to P, rows whose source is
 * 'gstn' fill Q to AD, and columns AE to AP hold GSTR-2B minus records. The workbook is passed by
 * ref because it is saved to mpath and reopened every fifty parties, so the caller ends up holding
 * the reopened instance; filter 3 drops the GSTR-2B and difference sections, and filter 4
 * zero-widths the records columns.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using EvraNia;
using GstReporting;
using NativeExcel;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Fills worksheet sheetno of book with party blocks built from ds.Tables[0] and names the
    /// sheet stype. The table must carry the ctin, cname, idt, source, invid, period, swperiod,
    /// source_year, inum, pos, val, txval, iamt, camt, samt, csamt, cfs, rchrg, remark, matchlevel
    /// and matchlevel_desc columns read below; a missing one makes the row lookup throw. The query
    /// string must hold numeric year, period and filter values, because each is passed straight to
    /// int.Parse, which throws on a missing or non-numeric value.
    /// </summary>
    private void print_GSTR_2B_Recon_partywise_Format2Detail(ref NativeExcel.IWorkbook book, string stype, int sheetno, string mpath, string nature, System.Data.DataSet ds)
    {
        System.Drawing.Color myRGBOrange;
        string Bk, id;
        Bk = "";
        int year = int.Parse(QueryParams["year"]);
        // period is a month number; 0 stands for every month, as the heading logic below shows.
        int month = int.Parse(QueryParams["period"]);

        string gstn;
        string cname;
        gstn = "";
        cname = "";
        // Fill colour of each party's title band, applied across the full report width.
        myRGBOrange = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        string reportheader = @"GSTR-2B Reconciliation Details";
        string hfilter = "";

        // Filter codes map to heading suffixes: 1 partly matched, 2 matched, 5 unmatched, 3 not in
        // GSTR-2B, 4 not in records. Any other code leaves hfilter empty, so no suffix is added.
        // Codes 3 and 4 also change the sheet layout further down.
        if (int.Parse(QueryParams["filter"]) == 1) hfilter = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) hfilter = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) hfilter = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) hfilter = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) hfilter = "Not in Records";
        if (hfilter.Trim() != "") reportheader = reportheader + " (" + hfilter + ")";

        // A month of 0 gives 'Month : All'; any other value is turned into a month name by
        // clspcommon for the heading.
        if (month != 0)
        {
            clspcommon clspcommon = new clspcommon();
            reportheader = reportheader + @"  Month : " + clspcommon.Return_MonName(month);
        }
        else reportheader = reportheader + "  Month : All";

        // maxcol is the rightmost column spanned by the first-row merge, the party band fill, the
        // header wrap and the header borders. 42 is column AP, the end of the difference section;
        // with filter 3 it drops to 15, column O, because the GSTR-2B and difference sections are
        // not written.
        int maxcol = 42;
        if (int.Parse(QueryParams["filter"]) == 3) maxcol = 15;

        // tax2, tax3 and tiamt are per-invoice values (records tax, first GSTR-2B row tax, and
        // their difference) that are cleared for each invoice. The d1, d2 and df sums are
        // per-party totals for the records side, the GSTR-2B side and the difference columns,
        // cleared for each party.
        decimal tax2 = 0;
        decimal tax3 = 0;
        decimal tiamt = 0;
        decimal d1invval = 0;
        decimal d1txval = 0;
        decimal d1iamt = 0;
        decimal d2invval = 0;
        decimal d2txval = 0;
        decimal d2iamt = 0;
        decimal dfinvval = 0;
        decimal dftxval = 0;
        decimal dftax = 0;
        string sValue = "";

        // A sheet is appended here, but every write below goes to Worksheets[sheetno], so the
        // caller's sheetno alone decides which sheet receives the report.
        book.Worksheets.Add();

        int iRow = 1;
        id = "A" + iRow.ToString();
        string sName = "";
        Coffice myoffice = new Coffice();

        // Row 1 carries the client's Name, fetched through Coffice for sCodeNo, followed by the
        // financial year.
        DataRow oDataRow = myoffice.GetClientDetailDro("Name", sCodeNo, 0);
        string ss = oDataRow["Name"].ToString();
        // The year is the first year of the span: year 2023 gives 'F.Y.:2023-2024'.
        string sFy = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        ss = ss + " (" + sFy + ")";
        book.Worksheets[sheetno].Name = stype;

        //defalut page font customize 
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[id].Value = ss;
        book.Worksheets[sheetno].Cells[id].Font.Bold = true;
        // The title is merged across the full report width maxcol, so with filter 3 it spans A to
        // O.
        book.Worksheets[sheetno].Range[1, 1, 1, maxcol].Merge();
        iRow++;

        // With filter 4 the records columns later get zero width, so the heading is written in O2
        // and merged across columns 15 to 26 to stay visible. In every other case it sits in A2,
        // merged over the first ten columns.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            id = "A" + iRow.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[id].Value = reportheader;
            book.Worksheets[sheetno].Cells[id].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        {
            id = "O" + iRow.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[id].Value = reportheader;
            book.Worksheets[sheetno].Cells[id].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();
        }
        iRow++;

        DataView view;
        DataTable distinctValues;

        // view and view2 below refer to the same DefaultView object. Its sort of cname then idt
        // decides both the party order and, through view2[0], which row supplies a party's name.
        // The salpha prefix filter doubles single quotes so a prefix with an apostrophe still
        // forms a valid expression; 'ALL', in any case, or a missing value applies no prefix
        // filter.
        view = ds.Tables[0].DefaultView;
        view.Sort = "cname,idt";
        if (QueryParams["salpha"] != null && QueryParams["salpha"].ToString().Trim().ToUpper() != "ALL") view.RowFilter = "cname like '" + QueryParams["salpha"].ToString().Replace("'", "''") + "*' ";

        // The distinct ctin list is taken while the prefix filter is still in force, so it alone
        // decides which parties appear; the loop later replaces the shared RowFilter with a ctin
        // test. If no party matches, the loop never runs and only the two heading rows are
        // written.
        distinctValues = view.ToTable(true, "ctin"); ;
        int icnt = 0;
        int maxrow = distinctValues.Rows.Count;
        DataView view2;
        view2 = ds.Tables[0].DefaultView;
        icnt = 0;

        // One pass per party. Each pass writes a title row, a section band row, a column heading
        // row, one or more lines per invoice, and a totals row.
        for (icnt = 0; icnt < maxrow; icnt++)
        {
            // Party totals restart at zero, so each totals row covers only this party.
            d1invval = 0;
            d1txval = 0;
            d1iamt = 0;
            d2invval = 0;
            d2txval = 0;
            d2iamt = 0;
            dfinvval = 0;
            dftxval = 0;
            dftax = 0;

            // After totals row r, the iRow++ at the loop end and these two increments put the next
            // party's title on r + 3, which leaves two blank rows between blocks.
            if (icnt > 0) { iRow++; iRow++; }
            // Every fiftieth party, starting with the first, the workbook is written to mpath in
            // Open XML format and reopened from that file. book is replaced, and because it is a
            // ref parameter the caller's variable then points at the reopened workbook. With 120
            // parties this happens at parties 0, 50 and 100.
            if (icnt % 50 == 0)
            {
                book.SaveAs(mpath, XlFileFormat.xlOpenXMLWorkbook);
                book = NativeExcel.Factory.OpenWorkbook(mpath);
            }
            gstn = distinctValues.Rows[icnt]["ctin"].ToString();

            // Setting view2.RowFilter replaces the prefix filter on the shared view and keeps only
            // this party's rows. gstn is placed inside quotes exactly as read from the table.
            view2.RowFilter = "ctin='" + gstn + "'";
            // The first row in cname, idt order supplies the displayed name; a party with no rows
            // gets an empty name.
            cname = view2.Count > 0 ? view2[0]["cname"].ToString() : string.Empty;

            // The party title goes in F and is merged over F to M, while the orange fill covers
            // the whole row up to maxcol.
            id = "F" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = cname + " ( " + gstn + " )";
            book.Worksheets[sheetno].Cells[id].Font.Bold = true;
            book.Worksheets[sheetno].Range[iRow, 6, iRow, 13].Merge();
            book.Worksheets[sheetno].Range[iRow, 1, iRow, maxcol].Interior.Color = myRGBOrange;

            // myRGB, taken from ColHeadingGrid, fills the records band and the records heading
            // row; myRGB2 is the light grey used for records data rows.
            System.Drawing.Color myRGB = ColHeadingGrid;
            System.Drawing.Color myRGB2 = System.Drawing.Color.FromArgb(242, 242, 242);


            iRow++;


            // Section band row: 'As per Records' is merged over columns 1 to 16, A to P.
            id = "A" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "As per Records";

            book.Worksheets[sheetno].Cells[id].Font.Bold = true;
            book.Worksheets[sheetno].Range[iRow, 1, iRow, 16].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[iRow, 1, iRow, 16].Merge();
            book.Worksheets[sheetno].Range[iRow, 1, iRow, 16].Interior.Color = myRGB;

            // Blue with white text marks the GSTR-2B band and headings, the pale blue marks
            // GSTR-2B data rows, and the light orange marks the difference section.
            System.Drawing.Color myRGBsky = System.Drawing.Color.FromArgb(47, 117, 181);
            System.Drawing.Color myRGBsky1 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
            System.Drawing.Color myRGBsky2 = System.Drawing.Color.FromArgb(248, 203, 173);
            System.Drawing.Color myRGBLightYellow = System.Drawing.Color.LightYellow;
            System.Drawing.Color myRGBYellow = System.Drawing.Color.Yellow;

            // Unless filter is 3, the band gains the GSTR-2B section over columns 17 to 30 (Q to
            // AD) and the difference section over 31 to 42 (AE to AP). With filter 4 the GSTR-2B
            // band shows the party name instead of its label, which keeps the name visible because
            // the title cell F lies in the zero-width records columns.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                id = "Q" + iRow.ToString();
                if (int.Parse(QueryParams["filter"]) == 4)
                    book.Worksheets[sheetno].Cells[id].Value = cname + " ( " + gstn + " )";
                else
                    book.Worksheets[sheetno].Cells[id].Value = "As per GSTR-2B";
                book.Worksheets[sheetno].Cells[id].Font.Bold = true;
                book.Worksheets[sheetno].Range[iRow, 17, iRow, 30].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Range[iRow, 17, iRow, 30].Merge();
                book.Worksheets[sheetno].Range[iRow, 17, iRow, 30].Interior.Color = myRGBsky;
                book.Worksheets[sheetno].Range[iRow, 17, iRow, 30].Font.Color = System.Drawing.Color.White;

                id = "aE" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "Difference";
                book.Worksheets[sheetno].Range[iRow, 31, iRow, 42].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Cells[id].Font.Bold = true;
                book.Worksheets[sheetno].Range[iRow, 31, iRow, 42].Merge();
                book.Worksheets[sheetno].Range[iRow, 31, iRow, 42].Interior.Color = myRGBsky2;
            }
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


            }
            else
            {
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);

                // Filter 3 gets wider invoice number and amount columns and a 25-wide Remark
                // column, because the records section is the only one written.
                if (int.Parse(QueryParams["filter"]) == 3)
                {
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(5);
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
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(5);

                    if (int.Parse(QueryParams["filter"]) == 3)
                        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(25);
                    else
                        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(7);
                }
            }

            // The GSTR-2B widths mirror the records widths. X to AA, the separate GSTR-2B tax
            // heads, are hidden in both variants, and filter 4 uses the wider widths because this
            // section carries the visible data.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(8);
                if (int.Parse(QueryParams["filter"]) == 4)
                {
                    book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(5);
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
                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(7);
                }

                // Filter 4 hides the whole difference section, AE to AP. The other layouts hide AL
                // to AO, the per-tax differences, and make AP, the match text, the widest column
                // at 30.
                if (int.Parse(QueryParams["filter"]) == 4)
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
                    book.Worksheets[sheetno].Cells["Ae1"].ColumnWidth = Convert.ToDouble(10);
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

            // Column heading row. The records headings A to P are always written, even when their
            // columns have zero width.
            iRow++;
            id = "A" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "Sr";
            id = "B" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "Status"; ;
            id = "C" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "Period";
            id = "D" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "Invoice No";
            id = "E" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "POS";
            id = "F" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            id = "G" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            id = "H" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            id = "I" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "TAX";
            book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            id = "J" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "IGST";
            id = "K" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "CGST";
            id = "L" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "SGST";
            id = "M" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "CESS";
            id = "N" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "CFS";
            id = "O" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "RC";
            id = "P" + iRow.ToString();
            book.Worksheets[sheetno].Cells[id].Value = "Remark";
            book.Worksheets[sheetno].Range[iRow, 1, iRow, 16].Interior.Color = myRGB;

            // The GSTR-2B headings Q to AD repeat the records set without Sr and Status, and the
            // difference headings AE to AP follow them; filter 3 writes neither group.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                id = "Q" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "Period";
                id = "R" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "Invoice No";
                book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;


                id = "S" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "POS";
                id = "T" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "Invoice Date";
                book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                id = "U" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "Invoice Value ";
                book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                id = "V" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                id = "W" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "TAX";
                book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                id = "X" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "IGST";
                id = "Y" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "CGST";
                id = "Z" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "SGST";
                id = "AA" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "CESS";
                id = "AB" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "CFS";
                id = "AC" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "RC";
                id = "AD" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "Remark";
                book.Worksheets[sheetno].Range[iRow, 17, iRow, 30].Interior.Color = myRGBsky;
                book.Worksheets[sheetno].Range[iRow, 17, iRow, 30].Font.Color = System.Drawing.Color.White;

                id = "AE" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "Period";
                id = "AF" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "Invoice No";
                book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;


                id = "AG" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "POS";
                id = "AH" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "Invoice Date";
                book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                id = "AI" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "Invoice Value ";
                book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                id = "AJ" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;


                id = "AK" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "TAX";
                book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                id = "AL" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "IGST";
                book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                id = "AM" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "CGST";
                book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                id = "AN" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "SGST";
                book.Worksheets[sheetno].Cells[id].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                id = "AO" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "CESS";
                id = "AP" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = "Remark/Matching Criteria";
                book.Worksheets[sheetno].Range[iRow, 31, iRow, 42].Interior.Color = myRGBsky2;
            }


            // Per-invoice amounts: suffix 2 is the records row, suffix 3 the first GSTR-2B row,
            // and suffix 1 their difference, 3 minus 2.
            decimal cess2, samt2, camt2, iamt2, txval2, val2;
            decimal cess3, samt3, camt3, iamt3, txval3, val3;
            decimal cess1, samt1, camt1, iamt1, txval1, val1;


            cess2 = 0;
            samt2 = 0;
            camt2 = 0;
            iamt2 = 0;
            txval2 = 0;
            val2 = 0;

            cess3 = 0;
            samt3 = 0;
            camt3 = 0;
            iamt3 = 0;
            txval3 = 0;
            val3 = 0;

            cess1 = 0;
            samt1 = 0;
            camt1 = 0;
            iamt1 = 0;
            txval1 = 0;
            val1 = 0;


            // Only the cell named by id is bolded here, which is the last heading written: AP
            // normally, P under filter 3. The wrap and the four border lines cover the heading row
            // from column 1 to maxcol.
            book.Worksheets[sheetno].Cells[id].Font.Bold = true;
            book.Worksheets[sheetno].Range[iRow, 1, iRow, maxcol].WrapText = true;
            book.Worksheets[sheetno].Cells[iRow, 1, iRow, maxcol].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[iRow, 1, iRow, maxcol].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[iRow, 1, iRow, maxcol].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[iRow, 1, iRow, maxcol].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            iRow++;
            // irowsub will mark the first sheet row of the current invoice group, where the
            // records line, Status and the difference columns are written.
            int irowsub = 0;


            int sicnt = 0;
            int recordcnt = 0;

            int iCol = 0;
            string strqry = "";

            // distinctValues5 copies this party's rows. Each ToTable call makes an independent
            // table, so viewsoft4 keeps only rows whose source is 'soft' and viewgstn only rows
            // whose source is 'gstn', even though viewsoft's own filter changes in between. Rows
            // with any other source fall into neither view, but they still create an invoice line
            // through distvalue1 below.
            DataTable distinctValues5 = view2.ToTable();

            DataView viewsoft;
            viewsoft = distinctValues5.DefaultView;
            viewsoft.RowFilter = "source = 'soft'";
            DataView viewsoft4 = viewsoft.ToTable().DefaultView;
            viewsoft.RowFilter = "source = 'gstn'";
            DataView viewgstn = viewsoft.ToTable().DefaultView;


            DataView view31;
            view31 = view2;

            // Each distinct invid and period pair among the party's rows becomes one numbered
            // invoice group, whatever its source. This gives an invoice that exists on only one
            // side its own line as well.
            DataTable distvalue1 = view31.ToTable(true, "invid", "period");
            string invid = "";
            string period = "";
            int iscount = 0;
            int igstperc = 0;
            string sourcenm = "";

            // These hold the values compared in the Mismatch columns. They are not cleared for
            // each invoice, but the comparison runs only when both sides were found for the
            // current invoice, and finding both sides sets them anew.
            string period_desc = sourcenm;
            string gstr2_period_desc = sourcenm;
            string sheetdist_idt = sourcenm;
            string gstr2_idt = sourcenm;
            string sheetdist_pos = sourcenm;
            string gstr2_pos = sourcenm;
            string sheetdist_inum = sourcenm;
            string gstr2_inum = sourcenm;



            int maxrx1 = distvalue1.Rows.Count;

            sicnt = 0;

            for (sicnt = 0; sicnt < maxrx1; sicnt++)
            {
                invid = distvalue1.Rows[sicnt]["invid"].ToString();
                period = distvalue1.Rows[sicnt]["period"].ToString();

                // The filter inserts invid and period without quotes, so both must read as numeric
                // literals for the expression to parse. A blank period drops the period test. For
                // invid 17 and period 4 the filter is 'invid = 17 and period = 4'.
                strqry = "invid = " + invid + (period.Trim() != "" ? " and period = " + period : "");
                viewsoft4.RowFilter = strqry;

                // recordcnt numbers the invoice groups within the party, starting at 1, and fills
                // the Sr column.
                recordcnt++;
                id = "A" + iRow.ToString();
                book.Worksheets[sheetno].Cells[id].Value = recordcnt.ToString();

                // All per-invoice amounts and flags are cleared, so a side that is missing for
                // this invoice counts as zero in the differences below.
                cess2 = 0;
                samt2 = 0;
                camt2 = 0;
                iamt2 = 0;
                txval2 = 0;
                val2 = 0;
                cess3 = 0;
                samt3 = 0;
                camt3 = 0;
                iamt3 = 0;
                txval3 = 0;
                val3 = 0;
                cess1 = 0;
                samt1 = 0;
                camt1 = 0;
                iamt1 = 0;
                txval1 = 0;
                val1 = 0;
                tax2 = 0;
                tax3 = 0;
                tiamt = 0;

                iCol = 0;
                iscount = 0;
                igstperc = 0;
                Bk = "";
                sName = "";
                // Only the first records row for the invoice is shown. Setting igstperc to 1 marks
                // that the records side exists; GetStatusF and the mismatch test both read it.
                if (viewsoft4.Count > 0)
                {
                    igstperc = 1;
                    DataRow orow2 = viewsoft4[0].Row;
                    period_desc = orow2["swperiod"].ToString();
                    id = "C" + iRow.ToString();
                    // The period shows as the short month name from swperiod, then a comma and
                    // source_year.
                    sValue = getMonthshortFirstThree(period_desc) + "," + orow2["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, id, sValue, 0, false, sheetno);

                    id = "D" + iRow.ToString();
                    sValue = orow2["inum"].ToString();
                    sheetdist_inum = sValue;
                    print_excelValueMultiplesheet(ref book, id, sValue, 0, false, sheetno);



                    id = "E" + iRow.ToString();
                    // E shows the state name looked up from the pos code, while sheetdist_pos
                    // keeps the raw code for comparison with the GSTR-2B side.
                    sValue = gststatenamebygstcode(orow2["pos"].ToString());
                    sheetdist_pos = orow2["pos"].ToString();

                    print_excelValueMultiplesheet(ref book, id, sValue, 0, false, sheetno);

                    id = "F" + iRow.ToString();
                    sValue = orow2["idt"].ToString();
                    // Non-blank dates are parsed with Convert.ToDateTime, which throws on text it
                    // cannot read, and are reformatted as dd-MMM-yy. Blank dates pass through
                    // unchanged, so a blank date on both sides compares equal.
                    if (sValue.Trim() != "") sValue = Convert.ToDateTime(sValue).ToString("dd-MMM-yy");
                    sheetdist_idt = sValue;
                    print_excelValueMultiplesheet(ref book, id, sValue, 0, false, sheetno);


                    id = "G" + iRow.ToString();
                    sValue = orow2["val"].ToString();
                    // Each amount is written to its cell as the raw text and also converted with
                    // CDec for the totals and differences; the records amounts are written with
                    // third argument 1, the text fields with 0.
                    val2 = CDec(orow2["val"].ToString());
                    d1invval += val2;
                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);


                    id = "H" + iRow.ToString();
                    sValue = orow2["txval"].ToString();
                    txval2 = CDec(orow2["txval"].ToString());
                    d1txval += txval2;
                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);




                    id = "J" + iRow.ToString();
                    sValue = orow2["iamt"].ToString();
                    iamt2 = CDec(orow2["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);

                    id = "K" + iRow.ToString();
                    sValue = orow2["camt"].ToString();
                    camt2 = CDec(orow2["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);

                    id = "L" + iRow.ToString();
                    sValue = orow2["samt"].ToString();
                    samt2 = CDec(orow2["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);


                    id = "M" + iRow.ToString();
                    sValue = orow2["csamt"].ToString();
                    cess2 = CDec(orow2["csamt"].ToString());

                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);

                    tax2 = iamt2 + camt2 + samt2 + cess2;
                    id = "I" + iRow.ToString();
                    sValue = tax2.ToString();
                    d1iamt += tax2;
                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);

                    id = "N" + iRow.ToString();
                    sValue = getYesNo(orow2["cfs"].ToString());
                    print_excelValueMultiplesheet(ref book, id, sValue, 0, false, sheetno);

                    id = "o" + iRow.ToString();
                    sValue = getYesNo(orow2["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, id, sValue, 0, false, sheetno);



                    id = "P" + iRow.ToString();
                    sValue = orow2["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, id, sValue, 0, false, sheetno);

                    // sName takes the records row's match description here, but when filter is not
                    // 3 it is cleared again before the GSTR-2B lookup.
                    sName = orow2["matchlevel_desc"].ToString();
                }
                // The records part of the line is shaded grey even when no records row was found.
                book.Worksheets[sheetno].Range[iRow, 1, iRow, 16].Interior.Color = myRGB2;

                irowsub = iRow;

                // With filter 3 the GSTR-2B lookup is skipped entirely, which leaves iscount at 0.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    strqry = "invid = " + invid + (period.Trim() != "" ? " and period = " + period : "");
                    viewgstn.RowFilter = strqry;

                    Bk = "";
                    sName = "";
                    // Every GSTR-2B row for the invoice is listed on its own line; the second and
                    // later rows push iRow down, so a group can be taller than one row while the
                    // records side stays on irowsub. Bk, sName and the compared fields come from
                    // the first row, except gstr2_period_desc, which each row overwrites, so it
                    // ends with the last row's period.
                    if (viewgstn.Count > 0)
                    {
                        iscount = viewgstn.Count;
                        iCol = 0;
                        for (iCol = 0; iCol < iscount; iCol++)
                        {
                            DataRow orow3 = viewgstn[iCol].Row;
                            if (iCol > 0) iRow++;
                            if (iCol == 0)
                            {
                                Bk = orow3["matchlevel"].ToString();
                            }

                            gstr2_period_desc = orow3["swperiod"].ToString();
                            id = "Q" + iRow.ToString();

                            sValue = getMonthshortFirstThree(gstr2_period_desc) + "," + orow3["source_year"].ToString();
                            print_excelValueMultiplesheet(ref book, id, sValue, 0, false, sheetno);


                            id = "R" + iRow.ToString();
                            sValue = orow3["inum"].ToString();
                            if (iCol == 0) gstr2_inum = sValue;
                            print_excelValueMultiplesheet(ref book, id, sValue, 0, false, sheetno);

                            id = "S" + iRow.ToString();
                            sValue = gststatenamebygstcode(orow3["pos"].ToString());
                            if (iCol == 0) gstr2_pos = orow3["pos"].ToString();

                            print_excelValueMultiplesheet(ref book, id, sValue, 0, false, sheetno);

                            id = "T" + iRow.ToString();
                            sValue = orow3["idt"].ToString();
                            if (sValue.Trim() != "") sValue = Convert.ToDateTime(sValue).ToString("dd-MMM-yy");
                            if (iCol == 0) gstr2_idt = sValue;
                            print_excelValueMultiplesheet(ref book, id, sValue, 0, false, sheetno);


                            // The val and txval totals add every GSTR-2B row, while val3 and
                            // txval3 take only the first row for the difference. With rows of 1000
                            // and 200, d2invval grows by 1200 but val3 is 1000.
                            id = "U" + iRow.ToString();
                            sValue = orow3["val"].ToString();
                            if (iCol == 0) val3 = CDec(orow3["val"].ToString());
                            d2invval += CDec(orow3["val"].ToString());
                            print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);


                            id = "V" + iRow.ToString();
                            sValue = orow3["txval"].ToString();
                            if (iCol == 0) txval3 = CDec(orow3["txval"].ToString());
                            d2txval += CDec(orow3["txval"].ToString());
                            print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);



                            id = "X" + iRow.ToString();
                            sValue = orow3["iamt"].ToString();
                            if (iCol == 0) iamt3 = CDec(orow3["iamt"].ToString());
                            print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);

                            id = "Y" + iRow.ToString();
                            sValue = orow3["camt"].ToString();
                            if (iCol == 0) camt3 = CDec(orow3["camt"].ToString());
                            print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);

                            id = "Z" + iRow.ToString();
                            sValue = orow3["samt"].ToString();
                            if (iCol == 0) samt3 = CDec(orow3["samt"].ToString());
                            print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);



                            id = "AA" + iRow.ToString();
                            sValue = orow3["csamt"].ToString();
                            if (iCol == 0) cess3 = CDec(orow3["csamt"].ToString());

                            print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);


                            // tax3 is computed only from the first GSTR-2B row. Each row prints
                            // and adds its own tax to the tax total.
                            decimal rowtax = CDec(orow3["iamt"].ToString()) + CDec(orow3["camt"].ToString()) + CDec(orow3["samt"].ToString()) + CDec(orow3["csamt"].ToString());
                            if (iCol == 0) tax3 = rowtax;
                            id = "W" + iRow.ToString();
                            sValue = rowtax.ToString();
                            d2iamt += rowtax;
                            print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);

                            id = "AB" + iRow.ToString();
                            sValue = getYesNo(orow3["CFS"].ToString());

                            print_excelValueMultiplesheet(ref book, id, sValue, 0, false, sheetno);


                            id = "AC" + iRow.ToString();
                            sValue = getYesNo(orow3["rchrg"].ToString());

                            print_excelValueMultiplesheet(ref book, id, sValue, 0, false, sheetno);



                            id = "AD" + iRow.ToString();
                            sValue = orow3["remark"].ToString();

                            print_excelValueMultiplesheet(ref book, id, sValue, 0, false, sheetno);
                            if (iCol == 0) sName = orow3["matchlevel_desc"].ToString(); ;

                            book.Worksheets[sheetno].Range[iRow, 17, iRow, 30].Interior.Color = myRGBsky1;
                        }

                    }

                    // The fill is applied again to the final row of the group; when no GSTR-2B row
                    // was found, this still shades the GSTR-2B part of the records line.
                    book.Worksheets[sheetno].Range[iRow, 17, iRow, 30].Interior.Color = myRGBsky1;
                }

                // Differences are the first GSTR-2B row minus the records row. If records hold
                // 1150 and GSTR-2B holds 1180, val1 is 30. An invoice found only in GSTR-2B yields
                // its full amounts, and one found only in records yields their negatives.
                tiamt = tax3 - tax2;
                val1 = val3 - val2;
                txval1 = txval3 - txval2;
                iamt1 = iamt3 - iamt2;
                camt1 = camt3 - camt2;
                samt1 = samt3 - samt2;
                cess1 = cess3 - cess2;

                if (int.Parse(QueryParams["filter"]) != 3)
                {

                    // Field-by-field Mismatch flags go on the group's first row only when both
                    // sides were found and the match description is not 'ok', ignoring case and
                    // padding. Otherwise blanks go to iRow, the group's last row, which differs
                    // from irowsub when several GSTR-2B rows were listed.
                    if (iscount > 0 && igstperc > 0 && sName.Trim().Trim().ToLower() != "ok")
                    {


                        sValue = (gstr2_period_desc == period_desc ? "" : "Mismatch");
                        id = "AE" + irowsub.ToString();
                        print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                        sValue = (gstr2_inum == sheetdist_inum ? "" : "Mismatch");
                        id = "AF" + irowsub.ToString();
                        print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                        sValue = (gstr2_pos == sheetdist_pos ? "" : "Mismatch");
                        id = "AG" + irowsub.ToString();
                        print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                        sValue = (gstr2_idt == sheetdist_idt ? "" : "Mismatch");
                        id = "AH" + irowsub.ToString();
                        print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);




                    }
                    else
                    {
                        sValue = "";
                        id = "AE" + iRow.ToString();
                        print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                        id = "AF" + iRow.ToString();
                        print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                        id = "AG" + iRow.ToString();
                        print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                        id = "AH" + iRow.ToString();
                        print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);


                    }


                    // A difference is shown only when it is non-zero and the match is not 'ok'.
                    // Only the invoice value, taxable value and tax differences in AI to AK add to
                    // the party's difference totals; the per-tax differences in AL to AO are
                    // written but not totalled.
                    id = "AI" + irowsub.ToString();
                    if (sName.Trim().Trim().ToLower() != "ok" && val1 != 0)
                    {
                        dfinvval += val1;
                        sValue = val1.ToString();
                    }
                    else sValue = "";
                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                    id = "AJ" + irowsub.ToString();
                    if (sName.Trim().Trim().ToLower() != "ok" && txval1 != 0)
                    {
                        sValue = txval1.ToString();
                        dftxval += txval1;
                    }
                    else sValue = "";

                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                    id = "AK" + irowsub.ToString();
                    if (sName.Trim().Trim().ToLower() != "ok" && tiamt != 0)
                    {
                        sValue = tiamt.ToString();
                        dftax += tiamt;
                    }
                    else sValue = "";

                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                    id = "AL" + irowsub.ToString();
                    if (sName.Trim().Trim().ToLower() != "ok" && iamt1 != 0) sValue = iamt1.ToString(); else sValue = "";

                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                    id = "AM" + irowsub.ToString();
                    if (sName.Trim().Trim().ToLower() != "ok" && camt1 != 0) sValue = camt1.ToString(); else sValue = "";

                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                    id = "AN" + irowsub.ToString();
                    if (sName.Trim().Trim().ToLower() != "ok" && samt1 != 0) sValue = samt1.ToString(); else sValue = "";

                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                    id = "AO" + irowsub.ToString();
                    if (sName.Trim().Trim().ToLower() != "ok" && cess1 != 0) sValue = cess1.ToString(); else sValue = "";

                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);

                    id = "AP" + irowsub.ToString();
                    sValue = "";
                    // The match text is produced by fnMatchLevelText from the first GSTR-2B row's
                    // matchlevel. It follows the same rule of both sides present and a match that
                    // is not 'ok', and also requires a non-blank Bk.
                    if (iscount > 0 && igstperc > 0 && sName.Trim().Trim().ToLower() != "ok" && Bk.Trim() != "") sValue = fnMatchLevelText(Bk);
                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);

                    // Status in B comes from GetStatusF, given the match description and the
                    // presence counts of each side; it is written only when filter is not 3.
                    id = "B" + irowsub.ToString();
                    sValue = GetStatusF(sName, iscount, igstperc);

                    print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);

                    // Red text on light yellow marks the difference columns of the group's first
                    // row, whether or not any value was written there.
                    book.Worksheets[sheetno].Range[irowsub, 31, irowsub, 42].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Range[irowsub, 31, irowsub, 42].Interior.Color = myRGBLightYellow;
                }

                // The next invoice starts below the last row used by this group.
                iRow++;
            }


            // The party's totals row sits directly after its last invoice line. The format
            // ####0.00 always prints two decimals and no thousands separator, so 1234.5 becomes
            // 1234.50.
            id = "G" + iRow.ToString();
            sValue = d1invval.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[id].Interior.Color = myRGBYellow;

            id = "H" + iRow.ToString();
            sValue = d1txval.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[id].Interior.Color = myRGBYellow;
            id = "I" + iRow.ToString();
            sValue = d1iamt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[id].Interior.Color = myRGBYellow;
            // The GSTR-2B totals in U to W and the difference totals in AI to AK are written only
            // when those sections exist.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                id = "U" + iRow.ToString();
                sValue = d2invval.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[id].Interior.Color = myRGBYellow;
                id = "V" + iRow.ToString();
                sValue = d2txval.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[id].Interior.Color = myRGBYellow;
                id = "W" + iRow.ToString();
                sValue = d2iamt.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[id].Interior.Color = myRGBYellow;
                id = "AI" + iRow.ToString();
                sValue = dfinvval.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[id].Interior.Color = myRGBYellow;
                id = "AJ" + iRow.ToString();
                sValue = dftxval.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[id].Interior.Color = myRGBYellow;
                id = "AK" + iRow.ToString();
                sValue = dftax.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, id, sValue, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[id].Interior.Color = myRGBYellow;
            }
            // Moves past the totals row; the spacing before the next party is set at the top of
            // the loop.
            iRow++;

        }



    }
}
