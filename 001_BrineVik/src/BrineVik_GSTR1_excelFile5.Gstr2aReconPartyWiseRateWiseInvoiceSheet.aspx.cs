/*
 * Writes one worksheet of a reconciliation workbook that sets invoice rows from the client's own
 * records against GSTN-side rows, one block per counterparty GSTIN (ctin). Settings come from
 * QueryParams: filter picks which columns are shown and adds a status word to the heading, and
 * year and period build the heading text. For each distinct ctin in ds.Tables[0], the matching
 * rows of ds.Tables[1] are printed: records values in A–Q, GSTN values in R–AG, and per-invoice
 * differences and mismatch flags in AH–AS, followed by a yellow totals row. The workbook and sheet
 * index are passed by ref because the method may replace both: it saves and reopens the file at
 * mpath every 50 parties, and it moves to a new sheet through addNewSheet once the row counter
 * passes MaxRow. The next free row is left in MaxRowINvv when the method ends.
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
using System.Xml.Linq;
using System.Data.SqlClient;
using System.Drawing;
using EvraNia;
using GstReporting;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NativeExcel;
public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
    /// <summary>
    /// The book is passed by ref because it is replaced with a freshly reopened copy every 50
    /// parties. sheetno is passed by ref because any overflow sheet added here must stay visible to
    /// the caller. ds must hold at least two tables: table 0 supplies the distinct ctin values and
    /// table 1 the invoice rows.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format2DetailRatewise(ref NativeExcel.IWorkbook book, string stype, ref int sheetno, string mpath, string nature, DataSet ds)
    {
        // Row limit for each sheet. Both the party loop and the invoice loop compare row against
        // it before writing, and call addNewSheet once it is passed.
        int MaxRow = 60000;
        // Row where the difference, mismatch and status cells of the current invoice go. Both of
        // its assignments below set it to row, so those cells always share the invoice's row.
        int RCSheetRow = 0;
        // Fill for the full-width party banner row, and for the GSTN header block when filter is
        // 4.
        Color EmptyColor = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        string str7 = "";
        // Int32.Parse throws if year or period is missing or not numeric, so callers must always
        // send both.
        int yearr = Int32.Parse(QueryParams["year"]);
        int periodd = Int32.Parse(QueryParams["period"]);
        string ctinValue = "";
        string party = "";
        string heading = "GSTR-2A Reconciliation Details";

        if (ReportId == "2B") heading = "GSTR-2B Reconciliation Details";


        string statusText = "";
        // Filter codes used here: 1 Partly Matched, 2 Matched, 3 records only (Not in GSTR-2A/2B,
        // GSTN columns left out), 4 Not in Records (records columns hidden), 5 UnMatched. Any
        // other value leaves the heading without a status suffix.
        int filter = int.Parse(QueryParams["filter"]);
        if (filter == 1) { statusText = "Partly Matched"; }
        if (filter == 2) { statusText = "Matched"; }
        if (filter == 5) { statusText = "UnMatched"; }
        if (filter == 3)
        {
            statusText = "Not in GSTR-2A";
            if (ReportId == "2B") statusText = "Not in GSTR-2B";
        }
        if (filter == 4) { statusText = "Not in Records"; }
        // Example: filter 3 with ReportId "2B" turns the heading into "GSTR-2B Reconciliation
        // Details (Not in GSTR-2B)", and the month part is appended after that.
        if (statusText.Trim() != "") heading = heading + " (" + statusText + ")";


        // A period of 0 prints "Month : All". Otherwise a single month name is printed, or a
        // from–to pair when pFrom or pTo is supplied.
        if (periodd != 0)
        {
            clspcommon c1 = new clspcommon();
            int pfrom = 0;
            int pto = 0;
            // pFrom and pTo are optional. A missing value or the literal text "undefined" leaves
            // them at 0, while any other non-numeric text makes Int32.Parse throw.
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") pfrom = Int32.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") pto = Int32.Parse(QueryParams["pTo"]);

            // The range form is used when either bound is non-zero. For example, pfrom 4 and pto 0
            // prints Return_MonName(4) + "-" + Return_MonName(0).
            if (pfrom == 0 && pto == 0)
                heading = heading + "  Month : " + c1.Return_MonName(periodd);
            else
                heading = heading + "  Month : " + c1.Return_MonName(pfrom) + "-" + c1.Return_MonName(pto);
        }
        else
            heading = heading + "  Month : All";

        // Width in columns of the merged title and banner rows and of the header borders: 45
        // reaches column AS (the end of the difference block), and 17 stops at Q when only the
        // records side is printed.
        int MaxCoulumn = 45;
        if (filter == 3) MaxCoulumn = 17;

        // Running totals per party for the records side, printed in the yellow totals row after
        // each party's invoices.
        decimal rctotaxableV = 0;
        decimal rccgstV = 0;
        decimal rcsgstV = 0;
        decimal rcigstV = 0;
        decimal rccesstV = 0;
        decimal rctaxV = 0;
        decimal rcinvoiceValueV = 0;

        // Running totals per party for the GSTN side. They only grow when a row has a swperiodGSTN
        // value and filter is not 3.
        decimal GStotaxableV = 0;
        decimal GScgstV = 0;
        decimal GSsgstV = 0;
        decimal GSigstV = 0;
        decimal GScesstV = 0;
        decimal GStaxV = 0;
        decimal GSinvoiceValueV = 0;

        // Running totals per party for the differences. Only non-zero differences on rows whose
        // match description is not "ok" are added.
        decimal difftotaxableV = 0;
        decimal diffcgstV = 0;
        decimal diffsgstV = 0;
        decimal diffigstV = 0;
        decimal diffcesstV = 0;
        decimal difftaxV = 0;
        decimal diffinvoiceValueV = 0;



        string txt = "";
        //gst reconciliation details
        book.Worksheets.Add();
        // Row counter shared by every block. Row 1 holds the client line and row 2 the heading, so
        // the first party banner lands on row 3.
        int row = 1;
        string range = "";
        range = "A" + row.ToString();

        EvraNia.Coffice cf = new EvraNia.Coffice();
        // Reads the client's GSTIN and name for sCodeNo. Indexing drow throws if the lookup
        // returns no row.
        DataRow drow = cf.GetClientDetailDro("Name", sCodeNo, 0);
        string GSTIN_No = drow["GSTIN"].ToString();
        string ClientName = drow["Name"].ToString();
        // The financial-year label is yearr followed by yearr + 1, so a year value of N gives
        // "F.Y.:N-(N+1)".
        string p2 = "F.Y.:" + yearr + "-" + Convert.ToString(yearr + 1);
        ClientName = ClientName + " (" + p2 + ")";




        // Writes to Worksheets[sheetno], which assumes that index points at the sheet just added
        // above.
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[range].Value = ClientName + " (" + GSTIN_No + ") ";
        book.Worksheets[sheetno].Cells[range].Font.Bold = true;
        // Merges row 1 across the full report width so the client line spans every visible block.
        book.Worksheets[sheetno].Range[1, 1, 1, MaxCoulumn].Merge();
        row = row + 1;

        // When filter is 4, columns A–Q are later set to width 0. The heading is therefore put in
        // O and merged over columns 15–26 so that it runs into the visible GSTN block.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            range = "A" + row.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[range].Value = heading;
            book.Worksheets[sheetno].Cells[range].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        {
            range = "O" + row.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[range].Value = heading;
            book.Worksheets[sheetno].Cells[range].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();
        }
        row = row + 1;
        DataView view = ds.Tables[0].DefaultView;

        // The distinct ctin values from table 0 drive the outer loop, one section per
        // counterparty. Table 0 is not read again after this.
        DataTable dtctin = view.ToTable(true, "ctin");
        int KST = 0;
        int MAXLoop = dtctin.Rows.Count;

        // One view over table 1 is reused for every party. Its RowFilter and Sort are reset on
        // each pass of the loop.
        DataView reviewd = ds.Tables[1].DefaultView;

        // One pass per distinct ctin: banner, section headers, column headers, one line per
        // invoice row, then a totals row.
        for (KST = 0; KST < MAXLoop; KST++)
        {
            // Clears the party totals so that each party's totals row covers only its own
            // invoices.
            rctotaxableV = 0;
            rccgstV = 0;
            rcsgstV = 0;
            rcigstV = 0;
            rccesstV = 0;
            rctaxV = 0;
            rcinvoiceValueV = 0;

            GStotaxableV = 0;
            GScgstV = 0;
            GSsgstV = 0;
            GSigstV = 0;
            GScesstV = 0;
            GStaxV = 0;
            GSinvoiceValueV = 0;

            difftotaxableV = 0;
            diffcgstV = 0;
            diffsgstV = 0;
            diffigstV = 0;
            diffcesstV = 0;
            difftaxV = 0;
            diffinvoiceValueV = 0;
            // Adds two rows before every party after the first. Together with the increment at the
            // end of the loop, this leaves two blank rows between parties; for example, a totals
            // row on 9 puts the next banner on 12.
            if (KST > 0)
            {
                row = row + 1;
                row = row + 1;
            }

            // The row check happens before the banner. addNewSheet is given the already
            // incremented sheetno, and its return value becomes the row to continue from.
            if (row > MaxRow)
            {
                sheetno = sheetno + 1;
                row = addNewSheet(ref book, stype, ref sheetno, mpath, nature, ds);
            }
            // Also true when KST is 0. The workbook is saved to mpath and reopened before the
            // first party and again every 50 parties after it, and the reopened object replaces
            // book for the rest of the method and for the caller.
            if ((KST % 50) == 0)
            {
                book.SaveAs(mpath, (NativeExcel.XlFileFormat)2);
                book = NativeExcel.Factory.OpenWorkbook(mpath);
            }
            ctinValue = dtctin.Rows[KST]["ctin"].ToString();



            // Limits table 1 to the current party. Sorting by srno makes reviewd[0] the row with
            // the lowest srno, and that row supplies the party name.
            reviewd.RowFilter = "ctin='" + ctinValue + "'";
            reviewd.Sort = "srno";
            party = "";
            // If table 1 has no rows for this ctin, the banner shows only the GSTIN in brackets,
            // and the invoice loop below prints nothing before the zero totals row.
            if (reviewd.Count > 0) party = reviewd[0]["cname"].ToString();


            // The party name is written at F and merged over columns 6–13. Column F stays visible
            // in both the full layout and the records-only layout.
            range = "F" + row.ToString();

            book.Worksheets[sheetno].Cells[range].Value = party + " ( " + ctinValue + " )";
            book.Worksheets[sheetno].Cells[range].Font.Bold = true;
            book.Worksheets[sheetno].Range[row, 6, row, 13].Merge();

            book.Worksheets[sheetno].Range[row, 1, row, MaxCoulumn].Interior.Color = EmptyColor;

            Color col2 = ColHeadingGrid;
            Color col3 = System.Drawing.Color.FromArgb(242, 242, 242);
            Color col3n = System.Drawing.ColorTranslator.FromHtml("#fce4d6");

            // Next row: section titles. Records go over A–Q, the GSTN side over R–AG, and the
            // differences over AH–AS.
            row = row + 1;

            range = "A" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "As per Records";
            book.Worksheets[sheetno].Cells[range].Font.Bold = true;
            // Centres, merges and shades columns 1–17 as one title cell for the records block.
            book.Worksheets[sheetno].Range[row, 1, row, 17].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[row, 1, row, 17].Merge();
            book.Worksheets[sheetno].Range[row, 1, row, 17].Interior.Color = col2;

            Color col4 = System.Drawing.Color.FromArgb(47, 117, 181);
            Color col5 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
            Color col6 = System.Drawing.Color.FromArgb(248, 203, 173);
            Color col7 = System.Drawing.Color.LightYellow;
            Color col8 = System.Drawing.Color.Yellow;

            // When filter is 3, no GSTN or difference titles are written, which matches MaxCoulumn
            // being 17.
            if (filter != 3)
            {
                range = "R" + row.ToString();
                // When filter is 4 the records block is hidden, so the party name is repeated in R
                // as the section title. The banner row above has its GSTN-side fill set to white.
                if (filter == 4)
                {
                    // row - 1 is the banner row written just before this section-title row.
                    book.Worksheets[sheetno].Range[row - 1, 18, row - 1, 33].Interior.Color = System.Drawing.Color.White;
                    book.Worksheets[sheetno].Cells[range].Value = party + " ( " + ctinValue + " )";
                }
                else
                    book.Worksheets[sheetno].Cells[range].Value = getAsper2a2b();
                book.Worksheets[sheetno].Cells[range].Font.Bold = true;
                book.Worksheets[sheetno].Range[row, 18, row, 33].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Range[row, 18, row, 33].Merge();

                // The GSTN title takes the banner fill when filter is 4, and white text on blue
                // otherwise.
                if (filter == 4)
                    book.Worksheets[sheetno].Range[row, 18, row, 33].Interior.Color = EmptyColor;
                else
                {
                    book.Worksheets[sheetno].Range[row, 18, row, 33].Interior.Color = col4;
                    book.Worksheets[sheetno].Range[row, 18, row, 33].Font.Color = System.Drawing.Color.White;
                }


                // The difference block title sits over columns 34–45 (AH–AS).
                range = "AH" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "Difference";
                book.Worksheets[sheetno].Range[row, 34, row, 45].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Cells[range].Font.Bold = true;
                book.Worksheets[sheetno].Range[row, 34, row, 45].Merge();


                book.Worksheets[sheetno].Range[row, 34, row, 45].Interior.Color = col6;
            }

            // Width 0 hides every records column A–Q when filter is 4. The first row is used only
            // to address each column.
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
                book.Worksheets[sheetno].Cells["j1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["k1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(0);
            }
            else
            {
                // For every filter other than 4, the per-head tax columns K–N are given width 0.
                // Only the combined TAX column J is shown.
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);

                // filter 3 gets wider invoice, date and amount columns and a 25-wide Remark,
                // because only the records block is on the sheet.
                if (filter == 3)
                {
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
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
                    // The layout for filters other than 3 and 4. The columns are narrower to make
                    // room for the GSTN and difference blocks.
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
                    if (filter == 3)
                        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(25);
                    else
                        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(7);
                }
            }
            // GSTN-side widths. This block is skipped when filter is 3, because no columns past Q
            // are written then.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(8);

                // When filter is 4, the GSTN block is the only visible data, so its invoice and
                // amount columns are widened.
                if (filter == 4)
                {
                    book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
                    // The "3B Status" column AD is hidden when ReportId, ignoring case, is "2B",
                    // and 10 wide otherwise.
                    if (ReportId.ToUpper() == "2B")
                        book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
                    else
                        book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["Af1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["Ag1"].ColumnWidth = Convert.ToDouble(15);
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
                    if (ReportId.ToUpper() == "2B")
                        book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
                    else
                        book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(5);

                    book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(7);
                }




                // The difference block AH–AS is hidden entirely when filter is 4. Otherwise AO–AR
                // (the per-head differences) are hidden and AS gets 30 for the match text.
                if (int.Parse(QueryParams["filter"]) == 4)
                {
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
                }
                else
                {
                    // AH–AK hold the "Mismatch" flags and AL–AN the value differences. These
                    // widths are reapplied for every party.
                    book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble(30);
                }
            }

            // Next row: column captions. The layout follows the data writes below: J holds the
            // summed tax, K–N the heads, O and P yes/no flags, and Q the remark.
            row = row + 1;
            range = "A" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "Sr";

            range = "B" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "Status";

            range = "C" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "Period";

            range = "D" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "Invoice No";




            range = "E" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "POS";

            range = "F" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            range = "G" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            range = "H" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            range = "I" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "Rate ";
            book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            range = "J" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "TAX";
            book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            range = "K" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "IGST";

            range = "L" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "CGST";

            range = "M" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "SGST";

            range = "N" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "CESS";

            range = "O" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "CFS";

            range = "P" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "RC";

            range = "Q" + row.ToString();
            book.Worksheets[sheetno].Cells[range].Value = "Remark";
            // Shades the records caption cells with the same colour as the records section title.
            book.Worksheets[sheetno].Range[row, 1, row, 17].Interior.Color = col2;



            // The GSTN and difference captions are written only when filter is not 3. The GSTN
            // captions mirror the records ones, with "3B Status" and "R1 Date" in AD and AE.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                range = "R" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "Period";

                range = "S" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "Invoice No";
                book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                range = "T" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "POS";

                range = "U" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "Invoice Date";
                book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                range = "V" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "Invoice Value ";
                book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                range = "W" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                range = "X" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "RATE";
                book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                range = "Y" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "TAX";
                book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                range = "Z" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "IGST";

                range = "AA" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "CGST";

                range = "AB" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "SGST";

                range = "AC" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "CESS";

                range = "AD" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "3B Status";

                range = "AE" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "R1 Date";

                range = "AF" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "RC";

                range = "AG" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "Remark";
                // White text on blue for the GSTN caption row, matching its section title.
                book.Worksheets[sheetno].Range[row, 18, row, 33].Interior.Color = col4;
                book.Worksheets[sheetno].Range[row, 18, row, 33].Font.Color = System.Drawing.Color.White;


                // The difference captions reuse the record caption names. The cells below them
                // hold either "Mismatch" flags (AH–AK) or signed differences (AL–AR).
                range = "AH" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "Period";

                range = "AI" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "Invoice No";
                book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                range = "AJ" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "POS";

                range = "AK" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "Invoice Date";
                book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                range = "AL" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "Invoice Value ";
                book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                range = "AM" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                range = "AN" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "TAX";
                book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                range = "AO" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "IGST";
                book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                range = "AP" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "CGST";
                book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                range = "AQ" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "SGST";
                book.Worksheets[sheetno].Cells[range].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                range = "AR" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "CESS";



                range = "AS" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = "Remark/Matching Criteria";
                book.Worksheets[sheetno].Range[row, 34, row, 45].Interior.Color = col6;

            }




            // Values for each invoice row, reset at the start of every invoice. Any GSTN value not
            // filled for a row stays 0 and feeds into its differences as 0.
            decimal rctotaxable = 0;
            decimal rccgst = 0;
            decimal rcsgst = 0;
            decimal rcigst = 0;
            decimal rccesst = 0;
            decimal rctax = 0;
            decimal rcinvoiceValue = 0;

            decimal GStotaxable = 0;
            decimal GScgst = 0;
            decimal GSsgst = 0;
            decimal GSigst = 0;
            decimal GScesst = 0;
            decimal GStax = 0;
            decimal GSinvoiceValue = 0;

            decimal difftotaxableV1 = 0;
            decimal diffcgstV1 = 0;
            decimal diffsgstV1 = 0;
            decimal diffigstV1 = 0;
            decimal diffcesstV1 = 0;
            decimal difftaxV1 = 0;
            decimal diffinvoiceValueV1 = 0;
            // Bolds only the cell that range currently names. That is the last caption written: AS
            // when the GSTN captions were added, Q otherwise.
            book.Worksheets[sheetno].Cells[range].Font.Bold = true;
            // Wraps the caption row across the full width, so long captions such as
            // "Remark/Matching Criteria" break onto several lines instead of being cut off.
            book.Worksheets[sheetno].Range[row, 1, row, MaxCoulumn].WrapText = true;

            // Adds continuous inside and outer borders to the caption row across columns 1 to
            // MaxCoulumn.
            book.Worksheets[sheetno].Cells[row, 1, row, MaxCoulumn].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[row, 1, row, MaxCoulumn].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[row, 1, row, MaxCoulumn].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[row, 1, row, MaxCoulumn].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

            // Invoice rows start on the row after the captions. For a first party that gives
            // banner on 3, titles on 4, captions on 5, and data from 6.
            row = row + 1;
            int srnoo = 0;
            int printrec = 0;
            // Copies the filtered rows out of reviewd so that sorting them here does not change
            // the shared view.
            DataTable dtorg = reviewd.ToTable();

            //Create a DataView from the DataTable.
            DataView dviewa = dtorg.DefaultView;

            DataView dview = dviewa.ToTable().DefaultView;
            
            // Invoices are printed in order of records date, then GSTN date, then srno.
            dview.Sort = "idt,idtGSTN,srno";


            // printsub marks a row with a records-side period, and printsub1 a row with a
            // GSTN-side period. Both must be set before the mismatch flags at AH–AK and the match
            // text at AS are written.
            int printsub = 0;
            int printsub1 = 0;
            string subdate = "";
            string subdateGSTN = "";
            string cDate = "";
            string cDateGSTN = "";
            string ctinPOS = "";
            string ctinPOSt = "";
            string term1 = "";
            string term2 = "";
            string totaltax = "";

            // Clears the party totals again before the invoice loop, so each party's totals start
            // from zero.
            difftaxV = 0;
            difftotaxableV = 0;
            diffinvoiceValueV = 0;
            GStaxV = 0;
            GStotaxableV = 0;
            GSinvoiceValueV = 0;
            rctaxV = 0;
            rctotaxableV = 0;
            rcinvoiceValueV = 0;

            rccesstV = 0;
            rccgstV = 0;
            rcsgstV = 0;
            rcigstV = 0;

            GScesstV = 0;
            GScgstV = 0;
            GSsgstV = 0;
            GSigstV = 0;

            diffcesstV = 0;
            diffcgstV = 0;
            diffsgstV = 0;
            diffigstV = 0;
            // One worksheet line per invoice row of this party. The records side is always
            // written; the GSTN and difference sides only when filter is not 3.
            for (srnoo = 0; srnoo < dview.Count; srnoo++)
            {

                // The overflow check runs before each invoice line, so a party's invoices can
                // continue on a new sheet. There they carry no banner or caption rows unless
                // addNewSheet writes them.
                if (row > MaxRow)
                {
                    sheetno = sheetno + 1;
                    row = addNewSheet(ref book, stype, ref sheetno, mpath, nature, ds);
                }
                // printrec numbers the invoice lines within the party from 1. It is separate from
                // srno, which only orders them.
                printrec = printrec + 1;

                range = "A" + row.ToString();
                book.Worksheets[sheetno].Cells[range].Value = printrec.ToString();

                rctotaxable = 0;
                rccgst = 0;
                rcsgst = 0;
                rcigst = 0;
                rccesst = 0;
                rcinvoiceValue = 0;

                GStotaxable = 0;
                GScgst = 0;
                GSsgst = 0;
                GSigst = 0;
                GScesst = 0;
                GSinvoiceValue = 0;

                difftotaxableV1 = 0;
                diffcgstV1 = 0;
                diffsgstV1 = 0;
                diffigstV1 = 0;
                diffcesstV1 = 0;
                diffinvoiceValueV1 = 0;

                rctax = 0;
                GStax = 0;
                difftaxV1 = 0;

                printsub = 0;
                printsub1 = 0;
                str7 = ""; totaltax = "";
                // From here on, dr is the row in the party's date-sorted copy, not in table 1.
                DataRow dr = dview[srnoo].Row;
                dr["period"].ToString();
                printsub = 1;
                // A blank or "0" swperiod means the records side is absent for this row. Its
                // values are still printed, but no mismatch flags are produced.
                if (dr["swperiod"].ToString().Trim() == "" || dr["swperiod"].ToString().Trim() == "0") printsub = 0;
                subdate = dr["swperiod"].ToString();
                range = "C" + row.ToString();
                // Period is shown as getMonthshortFirstThree(swperiod) followed by a comma and
                // source_year.
                txt = getMonthshortFirstThree(subdate) + "," + dr["source_year"].ToString();
                print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);

                range = "D" + row.ToString();
                txt = dr["inum"].ToString();
                term1 = txt;
                print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);

                range = "E" + row.ToString();
                txt = gststatenamebygstcode(dr["pos"].ToString());
                ctinPOS = dr["pos"].ToString();
                print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);

                range = "F" + row.ToString();
                txt = dr["idt"].ToString();
                if (txt.Trim() != "") txt = Convert.ToDateTime(txt).ToString("dd-MMM-yy");
                cDate = txt;
                print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);


                range = "G" + row.ToString();
                txt = dr["val"].ToString();
                // Each amount is converted with CDec, added to the party total, and then printed
                // from its original text.
                rcinvoiceValue = CDec(dr["val"].ToString());
                rcinvoiceValueV = rcinvoiceValueV + rcinvoiceValue;
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);





                range = "H" + row.ToString();
                txt = dr["txval"].ToString();
                rctotaxable = CDec(dr["txval"].ToString());
                rctotaxableV = rctotaxableV + rctotaxable;
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                range = "I" + row.ToString();
                txt = dr["rate"].ToString();
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);



                range = "K" + row.ToString();
                txt = dr["iamt"].ToString();
                rcigst = CDec(dr["iamt"].ToString());
                rcigstV = rcigstV + rcigst;
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                range = "L" + row.ToString();
                txt = dr["camt"].ToString();
                rccgst = CDec(dr["camt"].ToString());
                rccgstV = rccgstV + rccgst;
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                range = "M" + row.ToString();
                txt = dr["samt"].ToString();
                rcsgst = CDec(dr["samt"].ToString());
                rcsgstV = rcsgstV + rcsgst;
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                range = "N" + row.ToString();
                txt = dr["csamt"].ToString();
                rccesst = CDec(dr["csamt"].ToString());
                rccesstV = rccesstV + rccesst;
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                // Row tax is the sum of the four heads. For example, IGST 0, CGST 90, SGST 90 and
                // CESS 0 give 180 in J, and that 180 is added to the party's TAX total.
                rctax = rcigst + rccgst + rcsgst + rccesst;
                range = "J" + row.ToString();
                txt = rctax.ToString();
                rctaxV = rctaxV + rctax;
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                range = "O" + row.ToString();
                // O and P show getYesNo of the cfs and rchrg codes.
                txt = getYesNo(dr["cfs"].ToString());
                print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);

                range = "P" + row.ToString();
                txt = getYesNo(dr["rchrg"].ToString());
                print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);

                range = "Q" + row.ToString();
                txt = dr["remark"].ToString();
                print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);
                totaltax = dr["matchlevel_desc"].ToString();

                // The GSTN side is only read when filter is not 3. For filter 3 all GSTN values
                // stay 0.
                if (int.Parse(QueryParams["filter"]) != 3)
                {

                    printsub1 = 0;

                    RCSheetRow = row;
                    // An empty swperiodGSTN means there is no GSTN match for this row. The R–AG
                    // cells are then left blank, and every difference equals minus the records
                    // value.
                    if (dr["swperiodGSTN"].ToString() != "")
                    {
                       
                         RCSheetRow = row ;

                         
                        printsub1 = 1;
                        subdateGSTN = dr["swperiodGSTN"].ToString();

                        range = "R" + row.ToString();
                        txt = getMonthshortFirstThree(subdateGSTN) + "," + dr["source_yearGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);

                        range = "S" + row.ToString();
                        txt = dr["inumGSTN"].ToString();
                        term2 = txt;
                        print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);

                        range = "T" + row.ToString();
                        txt = gststatenamebygstcode(dr["posGSTN"].ToString());
                        ctinPOSt = dr["posGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);

                        range = "U" + row.ToString();
                        txt = dr["idtGSTN"].ToString();
                        if (txt.Trim() != "") txt = Convert.ToDateTime(txt).ToString("dd-MMM-yy");
                        cDateGSTN = txt;
                        print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);



                        range = "V" + row.ToString();
                        txt = dr["valGSTN"].ToString();
                        GSinvoiceValue = CDec(dr["valGSTN"].ToString());
                        GSinvoiceValueV = GSinvoiceValueV + GSinvoiceValue;
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);





                        range = "W" + row.ToString();
                        txt = dr["txvalGSTN"].ToString();
                        GStotaxable = CDec(dr["txvalGSTN"].ToString());
                        GStotaxableV = GStotaxableV + GStotaxable;
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);


                        range = "X" + row.ToString();
                        txt = dr["rateGSTN"].ToString();

                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                        range = "Z" + row.ToString();
                        txt = dr["iamtGSTN"].ToString();
                        GSigst = CDec(dr["iamtGSTN"].ToString());
                        GSigstV = GSigstV + GSigst;
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                        range = "AA" + row.ToString();
                        txt = dr["camtGSTN"].ToString();
                        GScgst = CDec(dr["camtGSTN"].ToString());
                        GScgstV = GScgstV + GScgst;
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                        range = "AB" + row.ToString();
                        txt = dr["samtGSTN"].ToString();
                        GSsgst = CDec(dr["samtGSTN"].ToString());
                        GSsgstV = GSsgstV + GSsgst;
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                        range = "AC" + row.ToString();
                        txt = dr["csamtGSTN"].ToString();
                        GScesst = CDec(dr["csamtGSTN"].ToString());
                        GScesstV = GScesstV + GScesst;
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);


                        GStax = GSigst + GScgst + GSsgst + GScesst;
                        range = "Y" + row.ToString();
                        txt = GStax.ToString();
                        GStaxV = GStaxV + GStax;
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                        range = "AD" + row.ToString();
                        // AD shows get3BSTATUS of cfs3BGSTN. The column is hidden for 2B reports.
                        txt = get3BSTATUS(dr["cfs3BGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);

                        range = "AE" + row.ToString();
                        txt = dr["fldtr1GSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);

                        range = "Af" + row.ToString();
                        txt = getYesNo(dr["rchrgGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);

                        range = "AG" + row.ToString();
                        txt = dr["remarkGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, range, txt, 0, false, sheetno);
                        // The GSTN-side match description and level replace the records values.
                        // str7 stays empty unless this branch runs, so AS can only get match text
                        // on rows with a GSTN side.
                        totaltax = dr["matchlevel_descGSTN"].ToString();
                        str7 = dr["matchlevelGSTN"].ToString();
                        book.Worksheets[sheetno].Range[row, 18, row, 33].Interior.Color = col5;
                    }
                }
                // Every invoice line gets the grey records fill and the light-blue GSTN fill,
                // whether or not a GSTN side was written.
                book.Worksheets[sheetno].Range[row, 1, row, 17].Interior.Color = col3;
                book.Worksheets[sheetno].Range[row, 18, row, 32].Interior.Color = col5;

                // The differences are GSTN minus records. For example, a GSTN invoice value of
                // 1180 against a records value of 1000 gives 180, and a missing GSTN side gives
                // -1000.
                difftaxV1 = GStax - rctax;
                diffinvoiceValueV1 = GSinvoiceValue - rcinvoiceValue;
                difftotaxableV1 = GStotaxable - rctotaxable;
                diffigstV1 = GSigst - rcigst;
                diffcgstV1 = GScgst - rccgst;
                diffsgstV1 = GSsgst - rcsgst;
                diffcesstV1 = GScesst - rccesst;
                // Difference, mismatch and status cells exist only when filter is not 3.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    if (printsub1 > 0 && printsub > 0 && totaltax.Trim().Trim().ToLower()!="ok")
                    {
                        // The comparisons are exact string comparisons: raw period codes, invoice
                        // numbers as text, pos codes, and dd-MMM-yy dates. Equal values leave the
                        // cell blank, and unequal values show "Mismatch".
                        txt = subdateGSTN == subdate ? "" : "Mismatch";
                        range = "AH" + RCSheetRow.ToString();
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                        txt = term2 == term1 ? "" : "Mismatch";
                        range = "AI" + RCSheetRow.ToString();
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                        txt = ctinPOSt == ctinPOS ? "" : "Mismatch";
                        range = "AJ" + RCSheetRow.ToString();
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                        txt = cDateGSTN == cDate ? "" : "Mismatch";
                        range = "AK" + RCSheetRow.ToString();
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);




                    }
                    else
                    {
                        // Blanks are written to AH–AK when the flags are not computed.
                        txt = "";
                        range = "AH" + row.ToString();
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                        range = "AI" + row.ToString();
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                        range = "AJ" + row.ToString();
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                        range = "AK" + row.ToString();
                        print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);


                    }
                    // The value differences AL–AR follow one rule: a cell shows the signed
                    // difference and adds it to the party's difference total only if the row is
                    // not "ok" and the difference is non-zero. Otherwise the cell is blank.
                    range = "AL" + RCSheetRow.ToString();
                    // Example: a row described as "OK" with a difference of 180 shows a blank and
                    // adds nothing, while the same row described as "partial" shows 180 and adds
                    // 180 to the party's difference total.
                    if (totaltax.Trim().Trim().ToLower() != "ok" && diffinvoiceValueV1 != 0)
                    {
                        diffinvoiceValueV = diffinvoiceValueV + diffinvoiceValueV1;
                        txt = diffinvoiceValueV1.ToString();
                    }
                    else
                        txt = "";
                    print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                    range = "AM" + RCSheetRow.ToString();
                    if (totaltax.Trim().Trim().ToLower() != "ok" && difftotaxableV1 != 0)
                    {
                        txt = difftotaxableV1.ToString();
                        difftotaxableV = difftotaxableV + difftotaxableV1;
                    }
                    else
                        txt = "";
                    print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                    range = "AN" + RCSheetRow.ToString();
                    if (totaltax.Trim().Trim().ToLower() != "ok" && difftaxV1 != 0)
                    {
                        txt = difftaxV1.ToString();
                        difftaxV = difftaxV + difftaxV1;
                    }
                    else
                        txt = "";
                    print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                    range = "AO" + RCSheetRow.ToString();
                    if (totaltax.Trim().Trim().ToLower() != "ok" && diffigstV1 != 0)
                    {
                        txt = diffigstV1.ToString();
                        diffigstV = diffigstV + diffigstV1;
                    }
                    else
                        txt = "";
                    print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                    range = "AP" + RCSheetRow.ToString();
                    if (totaltax.Trim().Trim().ToLower() != "ok" && diffcgstV1 != 0)
                    {
                        txt = diffcgstV1.ToString();
                        diffcgstV = diffcgstV + diffcgstV1;
                    }
                    else
                        txt = "";
                    print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                    range = "AQ" + RCSheetRow.ToString();
                    if (totaltax.Trim().Trim().ToLower() != "ok" && diffsgstV1 != 0)
                    {
                        txt = diffsgstV1.ToString();
                        diffsgstV = diffsgstV + diffsgstV1;
                    }
                    else
                        txt = "";
                    print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                    range = "AR" + RCSheetRow.ToString();
                    if (totaltax.Trim().Trim().ToLower() != "ok" && diffcesstV1 != 0)
                    {
                        txt = diffcesstV1.ToString();
                        diffcesstV = diffcesstV + diffcesstV1;
                    }
                    else
                        txt = "";
                    print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                    // AS shows fnMatchLevelText of the GSTN match level, but only when both sides
                    // are present, the row is not "ok", and a level is present.
                    range = "AS" + RCSheetRow.ToString();
                    txt = "";
                    if ((printsub1 > 0) && (printsub > 0) && (totaltax.Trim().Trim().ToLower() != "ok") && (str7.Trim() != "")) txt = fnMatchLevelText(str7);
                    print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                    range = "B" + RCSheetRow.ToString();
                    // Column B gets GetStatusF of the match description and the two side-present
                    // markers. The status cell is written only when filter is not 3.
                    txt = GetStatusF(totaltax, printsub1, printsub);
                    print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);

                    // Red text on light yellow sets the difference cells of this invoice apart.
                    book.Worksheets[sheetno].Range[RCSheetRow, 34, RCSheetRow, 45].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Range[RCSheetRow, 34, RCSheetRow, 45].Interior.Color = col7;


                }
                // Moves to the next row. After the last invoice, row points at the line that
                // receives the party totals.
                row++;

            }


            range = "G" + row.ToString();
            // Totals are printed with "####0.00", so 1234.5 shows as "1234.50" and a party without
            // invoices shows "0.00".
            txt = rcinvoiceValueV.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

            range = "H" + row.ToString();
            txt = rctotaxableV.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

            range = "j" + row.ToString();
            txt = rctaxV.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

            range = "K" + row.ToString();
            txt = rcigstV.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

            range = "L" + row.ToString();
            txt = rccgstV.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

            range = "M" + row.ToString();
            txt = rcsgstV.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

            range = "N" + row.ToString();
            txt = rccesstV.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[range].Interior.Color = col8;
            // GSTN and difference totals are printed only when filter is not 3, and they sit on
            // the same row as the records totals.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                range = "V" + row.ToString();
                txt = GSinvoiceValueV.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

                range = "W" + row.ToString();
                txt = GStotaxableV.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

                range = "Y" + row.ToString();
                txt = GStaxV.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

                range = "Z" + row.ToString();
                txt = GSigstV.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

                range = "AA" + row.ToString();
                txt = GScgstV.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

                range = "AB" + row.ToString();
                txt = GSsgstV.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

                range = "AC" + row.ToString();
                txt = GScesstV.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

                range = "AL" + row.ToString();
                txt = diffinvoiceValueV.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

                range = "AM" + row.ToString();
                txt = difftotaxableV.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

                range = "AN" + row.ToString();
                txt = difftaxV.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

                range = "AO" + row.ToString();
                txt = diffigstV.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

                range = "AP" + row.ToString();
                txt = diffcgstV.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

                range = "AQ" + row.ToString();
                txt = diffsgstV.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

                range = "AR" + row.ToString();
                txt = diffcesstV.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range, txt, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[range].Interior.Color = col8;

            }

            // Leaves one row after the totals. The next party's two-row step then puts its banner
            // three rows below.
            row = row + 1;

        }
        // Records the row after the last party's totals in MaxRowINvv. If there were no parties,
        // it is the row just below the heading.
        MaxRowINvv = row;
    }
}
