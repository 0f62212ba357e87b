/*
 * Builds one worksheet of a GSTR-2A versus GSTR-2B partywise reconciliation inside a NativeExcel
 * workbook, driven by the year, period and status values of the query string. The method writes a
 * client title row and a report heading row. It then walks the distinct ctin values of the
 * dataset's first table, and for each one that has rows in the second table it writes a party
 * title, section banners, column headings, one line per invoice pair and a totals line. Each
 * invoice line puts the 2B side in columns A to N, the 2A side in O to AB, and the 2A-minus-2B
 * differences with match remarks in AC to AM. Status 3 leaves out the last two sections, and
 * status 4 hides the 2B and difference columns by giving them zero width. The workbook is saved to
 * mpath and reopened at party indexes 0, 50, 100 and so on, which replaces the caller's ref
 * reference; the row after the last totals line is left in MaxRowINvv.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Linq;

using System.Drawing;
using GstReporting;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;

using QRCodeEncoderLib;
using System.Data.OleDb;
using EvraNia;
using COfficeExt;
using Microsoft.SqlServer.Server;

using static GstReporting.clspcommon;



public partial class BrineVik_GSTR1_excelFile6 : System.Web.UI.Page
{
    /// <summary>
    /// Writes the reconciliation into Worksheets[sheetno] after adding a sheet to book, so sheetno
    /// must already point at the sheet meant to receive it, because the newly added sheet is not
    /// looked up here. ds must hold at least two tables. Table 0 supplies the party list through
    /// its ctin column, and table 1 supplies the invoice pairs, keyed by ctin2A. stype becomes the
    /// sheet name. book is passed by ref because it is swapped for a reopened workbook during the
    /// party loop, and the caller has to keep using that new reference.
    /// </summary>
    private void print_GSTR_2A2B_Recon_partywise_Format2Detail(ref NativeExcel.IWorkbook book, string stype, ref int sheetno, string mpath, string nature, DataSet ds)
    {
        // t is the last column covered by full-width fills, merges and borders: 39 (AM) normally,
        // and 14 (N) when only the 2B section is printed.
        int t;
        EvraNia.Coffice cf = new EvraNia.Coffice();
        // Year and period come from the query string. int.Parse throws if either is missing or not
        // a whole number, and the same holds for every later parse of the status value.
        int syear = int.Parse(QueryParams["year"]);
        int per = int.Parse(QueryParams["period"]);
        string ctin = "";

        // Pink fill for the title row of each party block; status 4 also reuses it for the 2A
        // banner.
        Color colheading = ColorTranslator.FromHtml("#fdd1da");
        string mychallancode;
        string cname2A = "";
        string headText = "GSTR-2A vs GSTR-2B Reconciliation Partywise Summary";
        // str holds the label added to the heading. Status values 1 to 5 each map to one label,
        // and any other value leaves str empty, so the heading gets no bracketed suffix.
        string str = "";
        if (int.Parse(QueryParams["status"]) == 1)
            str = "Partly Matched";

        if (int.Parse(QueryParams["status"]) == 2)
            str = "Matched";
        if (int.Parse(QueryParams["status"]) == 5)
            str = "UnMatched";
        if (int.Parse(QueryParams["status"]) == 3)
            str = "Not in GSTR-2A";
        if (int.Parse(QueryParams["status"]) == 4)
            str = "Not in GSTR-2B";
        // For status 2 the heading becomes "GSTR-2A vs GSTR-2B Reconciliation Partywise Summary
        // (Matched)", followed by the month part added below.
        if (str.Trim() != "")
            headText = headText + " (" + str + ")";
        // A nonzero period appends the month text returned by Return_MonName2A2B for that period;
        // period 0 appends "All".
        if (per != 0)
        {
            clspcommon cu = new clspcommon();
            headText = headText + "  Month : " + Return_MonName2A2B(per);
        }
        else
            headText += "  Month : All";

        // Status 3 prints only the 2B columns A to N, so every range running from column 1 to t
        // shrinks to 14 columns; every other status uses all 39 columns up to AM.
        t = 39;
        if (int.Parse(QueryParams["status"]) == 3)
            t = 14;

        // cff and cff1 are the per-line total tax of the 2B and 2A sides, and tax is their
        // difference. iamtb, taxb and csff add up the shown differences per party. The tot2A_ and
        // tot2B_ values add up the printed side amounts per party.
        decimal cff = 0, cff1 = 0, tax = 0;
        decimal iamtb = 0, taxb = 0, csff = 0;
        decimal tot2A_fc = 0, tot2A_dv = 0, tot2A_dr = 0, tot2A_dt = 0, tot2A_tax = 0, tot2B_fp = 0;
        string valstr = "";

        // A sheet is added here, but all writes below go through Worksheets[sheetno], not through
        // the sheet just added.
        book.Worksheets.Add();

        // loopRow is the 1-based row being written and only moves forward. cellRow holds the
        // A1-style address built from a column letter plus loopRow.
        int loopRow = 1;
        string cellRow = "";
        cellRow = "A" + Convert.ToString(loopRow);

        // The returned client row must carry Name and GSTIN columns. With syear N the name becomes
        // "<name> (F.Y.:N-N+1)", and the GSTIN is then appended in brackets in A1.
        DataRow dr1=cf.GetClientDetailDro("Name", sCodeNo, 0);
        string cname=dr1["Name"].ToString();
        string GSTIN=dr1["GSTIN"].ToString();

        string nm= "F.Y.:" + syear.ToString() + "-" + Convert.ToString(syear + 1);
        cname = cname + " (" + nm + ")";

        // Arial 9 is set on all cells of the sheet before any value is written, so every later
        // cell uses it.
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellRow].Value = cname + " (" + GSTIN + ") ";
        book.Worksheets[sheetno].Cells[cellRow].Font.Bold = true;
        // Row 1 is merged across all t columns so the client line spans the printed width.
        book.Worksheets[sheetno].Range[1, 1, 1, t].Merge();
        loopRow++;


        // The heading normally goes in A2, merged over columns 1 to 10. For status 4, columns A to
        // N get zero width further down, so the heading is placed in O2 and merged over columns 15
        // to 26, where it stays visible.
        if (int.Parse(QueryParams["status"]) != 4)
        {
            cellRow = "A" + Convert.ToString(loopRow);
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellRow].Value = headText;
            book.Worksheets[sheetno].Cells[cellRow].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2,10].Merge();
        }

        else
        {
            cellRow = "O" + Convert.ToString(loopRow);
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellRow].Value = headText;
            book.Worksheets[sheetno].Cells[cellRow].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();
        }
        loopRow++;

        // dt holds the distinct ctin values of table 0 (ToTable with distinct set to true), in the
        // order of table 0's default view. Each value drives one party block.
        System.Data.DataTable dt;
        dt = ds.Tables[0].DefaultView.ToTable(true, "ctin");
        int ij, ijend;
        ijend = dt.Rows.Count;

        System.Data.DataView ds2;
        // ds2 is a live view over table 1. Its RowFilter is replaced for every party, and each
        // party's rows are copied out of it before the next filter is set.
        ds2 = ds.Tables[1].DefaultView;

        for (ij = 0; ij < ijend; ij++)
        {
            ctin = dt.Rows[ij]["ctin"].ToString();
            // Single quotes in the ctin are doubled so the RowFilter expression stays a valid
            // string literal; a ctin of O'X gives the filter ctin2A='O''X'.
            ds2.RowFilter = "ctin2A='" + ctin.Replace("'", "''") + "'";
            // The party name is taken from the first matching row. A ctin from table 0 with no
            // rows in table 1 writes nothing and uses no rows.
            cname2A = ds2.Count > 0 ? ds2[0]["cname2A"].ToString() : string.Empty;
            if (ds2.Count > 0)
            {
                // Per-party totals are cleared before the block starts and again before the
                // invoice loop, so each totals line counts only that party's lines.
                iamtb = 0; taxb = 0; csff = 0;
                tot2A_tax = 0; tot2A_dr = 0; tot2A_dt = 0; tot2A_dv = 0; tot2A_fc = 0; tot2B_fp = 0;

                // From the second party on, two rows are skipped here. Together with the increment
                // after the previous totals line, this leaves two blank rows between party blocks.
                if (ij > 0)
                {
                    loopRow++;
                    loopRow++;
                }

                // Only parties that reach this point are counted. If the party at index 50 has no
                // rows, no save happens for that batch. Each save writes mpath in xlWorkbookNormal
                // format, and the reopened workbook is assigned to book, so all later writes go to
                // the new object.
                if (ij % 50 == 0)
                {
                    book.SaveAs(mpath, NativeExcel.XlFileFormat.xlWorkbookNormal);
                    book = NativeExcel.Factory.OpenWorkbook(mpath);
                }

                // The party title (name, then ctin in brackets) is written in F and merged over
                // columns 6 to 13. The fill that follows colors the whole row from column 1 to t.
                cellRow = "F" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = cname2A + " ( " + ctin + " )";
                book.Worksheets[sheetno].Cells[cellRow].Font.Bold = true;
                book.Worksheets[sheetno].Range[loopRow, 6, loopRow, 13].Merge();

                book.Worksheets[sheetno].Range[loopRow, 1, loopRow, t].Interior.Color = colheading;

                // col fills the 2B banner and heading rows; col2 fills the 2B part of each invoice
                // line.
                System.Drawing.Color col = ColHeadingGrid;
                System.Drawing.Color col2 = System.Drawing.Color.FromArgb(242, 242, 242);

                // Next row holds the section banners, each centered and merged over its own column
                // group: A to N for 2B, O to AB for 2A, and AC to AM for the differences.
                loopRow++;
                cellRow = "A" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = "As per GSTR-2B";
                book.Worksheets[sheetno].Cells[cellRow].Font.Bold = true;

                book.Worksheets[sheetno].Range[loopRow, 1, loopRow, 14].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Range[loopRow, 1, loopRow, 14].Merge();
                book.Worksheets[sheetno].Range[loopRow, 1, loopRow, 14].Interior.Color = col;

                // c15c8c6 is the dark blue of the 2A banner and headings (used with white text).
                // c15c8c2 is the light blue of the 2A data cells, c1ffcc99 the peach of the
                // difference banner and headings, c15x the fill of the difference cells, and c3
                // the fill of the totals.
                System.Drawing.Color c15c8c6 = System.Drawing.Color.FromArgb(47, 117, 181);
                System.Drawing.Color c15c8c2 = ColorTranslator.FromHtml("#ddebf7");
                System.Drawing.Color c1ffcc99 = System.Drawing.Color.FromArgb(248, 203, 173);
                System.Drawing.Color c15x = System.Drawing.Color.LightYellow;
                System.Drawing.Color c3 = System.Drawing.Color.Yellow;

                // Status 3 leaves out the 2A and difference sections entirely, so their banners,
                // column widths and headings are written only inside status != 3 checks.
                if (int.Parse(QueryParams["status"]) != 3)
                {
                    cellRow = "o" + Convert.ToString(loopRow);

                    // For status 4, columns F to M are zero width, so the party title above would
                    // not show. The title row is whitened in O to AB, and the party name is
                    // written into this banner instead.
                    if (int.Parse(QueryParams["status"]) == 4)
                    {
                        book.Worksheets[sheetno].Range[loopRow - 1, 15, loopRow - 1, 28].Interior.Color = Color.White;
                        book.Worksheets[sheetno].Cells[cellRow].Value = cname2A + " ( " + ctin + " )"; ;
                    }
                    else

                        book.Worksheets[sheetno].Cells[cellRow].Value = "As per GSTR-2A";

                    book.Worksheets[sheetno].Cells[cellRow].Font.Bold = true;

                    book.Worksheets[sheetno].Range[loopRow, 15, loopRow, 28].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                    book.Worksheets[sheetno].Range[loopRow, 15, loopRow, 28].Merge();

                    // Status 4 gives the 2A banner the pink party fill instead of dark blue with
                    // white text.
                    if (int.Parse(QueryParams["status"]) == 4)
                        book.Worksheets[sheetno].Range[loopRow, 15, loopRow, 28].Interior.Color = colheading;
                    else
                    {
                        book.Worksheets[sheetno].Range[loopRow, 15, loopRow, 28].Interior.Color = c15c8c6;
                        book.Worksheets[sheetno].Range[loopRow, 15, loopRow, 28].Font.Color = System.Drawing.Color.White;
                    }



                    // Difference banner over columns 29 to 39, that is AC to AM, with the peach
                    // fill.
                    cellRow = "Ac" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "Difference";
                    book.Worksheets[sheetno].Range[loopRow, 29, loopRow, 39].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                    book.Worksheets[sheetno].Cells[cellRow].Font.Bold = true;
                    book.Worksheets[sheetno].Range[loopRow, 29, loopRow, 39].Merge();

                    book.Worksheets[sheetno].Range[loopRow, 29, loopRow, 39].Interior.Color = c1ffcc99;
                }

                // Column widths are set again for every party. Widths apply to whole columns, so
                // each pass writes the same values and the last one stands. A width of 0 hides a
                // column.
                if (int.Parse(QueryParams["status"]) == 4)
                {
                    // Status 4 hides the whole 2B section, A to N, leaving the 2A section as the
                    // visible part.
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
                }
                else
                {
                    book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(12);

                    if (int.Parse(QueryParams["status"]) == 3)
                    {
                        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
                        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(8);
                        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(12);
                        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
                        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
                        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["m1"].ColumnWidth = Convert.ToDouble(5);
                        book.Worksheets[sheetno].Cells["n1"].ColumnWidth = Convert.ToDouble(25);
                    }
                    else
                    {
                        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(8);
                        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(5);
                        if (int.Parse(QueryParams["status"]) == 3)
                            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(25);
                        else
                            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(7);
                    }
                }
                // Widths for the 2A section, O to AB. Status 4 uses wider number and amount
                // columns there, and a 15-wide remark column, because that is the only visible
                // section.
                if (int.Parse(QueryParams["status"]) != 3)
                {
                    book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(8);
                    if (int.Parse(QueryParams["status"]) == 4)
                    {
                        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(15);
                        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(8);
                        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(12);
                        book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(12);
                        book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(12);
                        book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(5);
                        book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(15);
                    }
                    else
                    {
                        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(8);
                        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(5);
                        book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(7);
                    }

                    // Status 4 hides the difference columns AC to AM. Otherwise AI to AL (the
                    // per-head differences) are hidden, and AM gets 30 for the match text.
                    if (int.Parse(QueryParams["status"]) == 4)
                    {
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
                    }
                    else
                    {
                        book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(10);
                        book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);
                        book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(30);
                    }
                }

                loopRow++;
                cellRow = "A" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = "Sr";
                cellRow = "B" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = "Status";
                cellRow = "C" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = "Period";
                cellRow = "D" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = "Invoice No";

                cellRow = "E" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = "Invoice Date";
                book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                cellRow = "F" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = "Invoice Value ";
                book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                cellRow = "G" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                cellRow = "H" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = "TAX";
                book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                cellRow = "I" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = "IGST";
                cellRow = "J" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = "CGST";
                cellRow = "K" + Convert.ToString(loopRow); book.Worksheets[sheetno].Cells[cellRow].Value = "SGST";
                cellRow = "L" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = "CESS";
                cellRow = "M" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = "RC";
                cellRow = "N" + Convert.ToString(loopRow);
                book.Worksheets[sheetno].Cells[cellRow].Value = "Remark";
                book.Worksheets[sheetno].Range[loopRow, 1, loopRow, 14].Interior.Color = col;

                // The 2A headings repeat the 2B layout in O to AB, with 3B status in Y and R1 date
                // in Z. AC to AM head the differences in the same order as the amounts.
                if (int.Parse(QueryParams["status"]) != 3)
                {
                    cellRow = "O" + Convert.ToString(loopRow); book.Worksheets[sheetno].Cells[cellRow].Value = "Period";
                    cellRow = "P" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "Invoice No";

                    book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                    cellRow = "Q" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "Invoice Date";
                    book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                    cellRow = "R" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "Invoice Value ";
                    book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                    cellRow = "S" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "Taxable Value ";
                    book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                    cellRow = "T" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "TAX";
                    book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                    cellRow = "U" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "IGST";
                    cellRow = "V" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "CGST";
                    cellRow = "W" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "SGST";
                    cellRow = "X" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "CESS";
                    cellRow = "Y" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "3B Status";

                    cellRow = "Z" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "R1 Date";
                    cellRow = "AA" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "RC";
                    cellRow = "AB" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "Remark";
                    // The O to AB heading cells are dark blue with white text, and AC to AM are
                    // peach, matching their banners.
                    book.Worksheets[sheetno].Range[loopRow, 15, loopRow, 28].Interior.Color = c15c8c6;
                    book.Worksheets[sheetno].Range[loopRow, 15, loopRow, 28].Font.Color = System.Drawing.Color.White;

                    cellRow = "AC" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "Period";
                    cellRow = "AD" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "Invoice No";


                    book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                    cellRow = "AE" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "Invoice Date";
                    book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                    cellRow = "AF" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "Invoice Value ";
                    book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                    cellRow = "AG" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "Taxable Value ";
                    book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                    cellRow = "AH" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "TAX";
                    book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                    cellRow = "AI" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "IGST";
                    book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                    cellRow = "AJ" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "CGST";
                    book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                    cellRow = "AK" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "SGST";
                    book.Worksheets[sheetno].Cells[cellRow].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                    cellRow = "AL" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "CESS";
                    cellRow = "AM" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = "Remark/Matching Criteria";
                    book.Worksheets[sheetno].Range[loopRow, 29, loopRow, 39].Interior.Color = c1ffcc99;
                }

                // Per-line amounts: fp, fc, fci, fk, fkl and sfp hold the 2B invoice value,
                // taxable value, IGST, CGST, SGST and CESS. The same names ending in 2 hold the 2A
                // amounts, and those ending in 1 hold the differences.
                decimal fp = 0, fc = 0, fk = 0, fkl = 0, fci = 0; decimal sfp = 0; decimal sfp1 = 0; decimal sfp2 = 0;
                decimal fp1 = 0; decimal fp2 = 0;
                decimal fc1 = 0; decimal fc2 = 0;
                decimal fk1 = 0; decimal fk2 = 0;
                decimal fkl1 = 0; decimal fkl2 = 0;
                decimal fci1 = 0; decimal fci2 = 0;

                book.Worksheets[sheetno].Cells[cellRow].Font.Bold = true;
                // The heading row gets wrapped text and continuous borders on the outer edges of
                // columns 1 to t.
                book.Worksheets[sheetno].Range[loopRow, 1, loopRow, t].WrapText = true;
                book.Worksheets[sheetno].Cells[loopRow, 1, loopRow, t].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[loopRow, 1, loopRow, t].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[loopRow, 1, loopRow, t].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[loopRow, 1, loopRow, t].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                loopRow++;

                // rowIndex walks the party's invoice lines, and sn1 numbers them from 1 in column
                // A. ijse is the row that receives the status and difference cells of the current
                // line; it is always set to loopRow.
                int rowIndex = 0;
                int sn1 = 0;
                int ijse = 0;
                DataTable dtAdvTaxDt;
                DataView dvAdvtax;
                // The filtered view is copied into a new table and copied again. dv2 is therefore
                // a snapshot of this party's rows that later RowFilter changes on ds2 do not
                // affect. It is sorted by 2A invoice date, then 2B invoice date.
                dtAdvTaxDt = ds2.ToTable();
                dvAdvtax = dtAdvTaxDt.DefaultView;

                DataView dv2;
                dv2 = dvAdvtax.ToTable().DefaultView;

                dv2.Sort = "idt2A,idt2B";
                int flg2A = 0;
                int flg2B = 0;
                string date2B = "";
                string invnum2B = "";
                string date2A = "";
                string invnum2A = "";
                string period2A = "";
                string period2B = "";

                string status2B = "";

                iamtb = 0; taxb = 0; csff = 0;
                tot2A_tax = 0;
                tot2B_fp = 0;
                tot2A_fc = 0;
                tot2A_dv = 0;
                tot2A_dr = 0;
                tot2A_dt = 0;


                // Each pass writes one worksheet row per invoice pair. Every amount, flag and
                // string is reset at the top of the pass, so no value from the previous pair can
                // reach a line that lacks that side.
                for (rowIndex = 0; rowIndex < dv2.Count; rowIndex++)
                {
                    sn1++;
                    cellRow = "A" + Convert.ToString(loopRow);
                    book.Worksheets[sheetno].Cells[cellRow].Value = (sn1).ToString();
                    fp = 0; fc = 0; fk = 0; fkl = 0; fci = 0; sfp = 0;
                    fp1 = 0; fc1 = 0; fk1 = 0; fkl1 = 0; fci1 = 0; sfp1 = 0;
                    fp2 = 0; fc2 = 0; fk2 = 0; fkl2 = 0; fci2 = 0; sfp2 = 0;
                    cff = 0; cff1 = 0; tax = 0;
                    flg2A = 0; flg2B = 0; valstr = "";
                    mychallancode = "";
                    date2B = "";
                    invnum2B = "";
                    date2A = "";
                    invnum2A = "";
                    period2A = "";
                    period2B = "";
                    status2B = "";
                    // flg2B starts at 1 and may be cleared below. flg2A is set only when the 2A
                    // side is actually read.
                    flg2B = 1;
                    DataRow dr = dv2[rowIndex].Row;

                    // A 2B period that is blank or "0" marks the row as having no 2B side, and
                    // leaves the period cell blank.
                    if (dr["period2B"].ToString().Trim() == "" || dr["period2B"].ToString().Trim() == "0")
                        flg2B = 0;
                    period2B = dr["period2B"].ToString();

                    cellRow = "C" + Convert.ToString(loopRow);
                    valstr = "";
                    // The period cell shows the month text for period2B and source_year2B. When
                    // flg2B is set, both must convert to Int32, or Convert.ToInt32 throws;
                    // otherwise the cell is written empty.
                    if (flg2B > 0) valstr = Return_MonName2A2B_ingrid(Convert.ToInt32(period2B), Convert.ToInt32(dr["source_year2B"].ToString()));
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 0, false, sheetno);

                    cellRow = "D" + Convert.ToString(loopRow);
                    valstr = dr["inum2B"].ToString();
                    invnum2B = valstr;
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 0, false, sheetno);

                    cellRow = "E" + Convert.ToString(loopRow);
                    valstr = dr["idt2B"].ToString();
                    // A nonblank date is reformatted as dd-MMM-yy, and text that
                    // Convert.ToDateTime cannot parse throws. The formatted string is kept in
                    // date2B for the date comparison with the 2A side.
                    if (valstr.Trim() != "")
                        valstr = Convert.ToDateTime(valstr).ToString("dd-MMM-yy");
                    date2B = valstr;
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 0, false, sheetno);

                    cellRow = "F" + Convert.ToString(loopRow);
                    // Amounts are written from the raw column text and converted with CDec for
                    // totals and differences. tot2B_fp adds the 2B invoice values, tot2A_fc the 2B
                    // taxable values, and below tot2A_dv the 2B total tax.
                    valstr = dr["val2B"].ToString();
                    fp = CDec(dr["val2B"].ToString());
                    tot2B_fp = tot2B_fp + fp;
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                    cellRow = "G" + Convert.ToString(loopRow);
                    valstr = dr["txval2B"].ToString();
                    fc = CDec(dr["txval2B"].ToString());
                    tot2A_fc = tot2A_fc + fc;
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                    cellRow = "I" + Convert.ToString(loopRow);
                    valstr = dr["iamt2B"].ToString();
                    fci = CDec(dr["iamt2B"].ToString());
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                    cellRow = "J" + Convert.ToString(loopRow);
                    valstr = dr["camt2B"].ToString();
                    fk = CDec(dr["camt2B"].ToString());
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                    cellRow = "K" + Convert.ToString(loopRow);
                    valstr = dr["samt2B"].ToString();
                    fkl = CDec(dr["samt2B"].ToString());
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                    cellRow = "L" + Convert.ToString(loopRow);
                    valstr = dr["csamt2B"].ToString();
                    sfp = CDec(dr["csamt2B"].ToString());
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                    // Total 2B tax is the sum of the four heads. For example, IGST 90, CGST 0,
                    // SGST 0 and CESS 10 give 100 in column H.
                    cff = fci + fk + fkl + sfp;

                    cellRow = "H" + Convert.ToString(loopRow);
                    valstr = cff.ToString();
                    tot2A_dv = tot2A_dv + cff;
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                    cellRow = "M" + Convert.ToString(loopRow);
                    // getYesNo maps the rchrg2B value to the text shown in M.
                    valstr = getYesNo(dr["rchrg2B"].ToString());
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 0, false, sheetno);

                    cellRow = "N" + Convert.ToString(loopRow);
                    valstr = dr["remark2B"].ToString();                    
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 0, false, sheetno);

                    
                    // The 2B match status and match level are the first choice for the line's
                    // status and criteria text. The 2A ones are used only when the 2B status is
                    // blank.
                    status2B = dr["matchstatus2B"].ToString();
                    mychallancode = dr["matchlevel2B"].ToString();
                    // The 2A side is read only outside status 3. In status 3, flg2A stays 0 and
                    // every 2A amount stays 0.
                    if (int.Parse(QueryParams["status"]) != 3)
                    {
                        flg2A = 0;
                        ijse = loopRow;

                        // Only an empty period2A string counts as a line without a 2A side.
                        if (dr["period2A"].ToString() != "")
                        {
                            ijse = loopRow;
                            flg2A = 1;
                            period2A = dr["period2A"].ToString();

                            cellRow = "O" + Convert.ToString(loopRow);
                            valstr = "";
                            if (period2A != "") valstr = Return_MonName2A2B_ingrid(Convert.ToInt32(period2A), Convert.ToInt32(dr["source_year2A"].ToString()));

                            // Column O shows the month text of the 2A invoice date, then a comma
                            // and the last two digits of its year (Substring(2) of a four-digit
                            // year). An empty date leaves O empty.
                            valstr = dr["idt2A"].ToString();
                            if (valstr.Trim() != "")
                                valstr = Return_MonName2A2B(Convert.ToDateTime(valstr).Month) + ", " + Convert.ToDateTime(valstr).Year.ToString().Substring(2);
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 0, false, sheetno);

                            cellRow = "P" + Convert.ToString(loopRow);
                            valstr = dr["inum2A"].ToString();
                            invnum2A = valstr;
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 0, false, sheetno);

                            cellRow = "Q" + Convert.ToString(loopRow);
                            valstr= dr["idt2A"].ToString();
                            // Same dd-MMM-yy format as the 2B date, kept in date2A so the two
                            // strings can be compared.
                            if (valstr.Trim() != "")
                                valstr = Convert.ToDateTime(valstr).ToString("dd-MMM-yy");
                            date2A = valstr;
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 0, false, sheetno);


                            cellRow = "R" + Convert.ToString(loopRow);
                            // 2A totals: tot2A_dt adds the invoice values, tot2A_dr the taxable
                            // values and, below, tot2A_tax the total tax. They are printed in R, S
                            // and T on the totals line.
                            valstr = dr["val2A"].ToString();
                            fp2 = CDec(dr["val2A"].ToString());
                            tot2A_dt = tot2A_dt + CDec(dr["val2A"].ToString());
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                            cellRow = "S" + Convert.ToString(loopRow);
                            valstr = dr["txval2A"].ToString();
                            fc2 = CDec(dr["txval2A"].ToString());
                            tot2A_dr = tot2A_dr + CDec(dr["txval2A"].ToString());
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                            cellRow = "U" + Convert.ToString(loopRow);
                            valstr = dr["iamt2A"].ToString();
                            fci2 = CDec(dr["iamt2A"].ToString());
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                            cellRow = "V" + Convert.ToString(loopRow);
                            valstr = dr["camt2A"].ToString();
                            fk2 = CDec(dr["camt2A"].ToString());
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);


                            cellRow = "W" + Convert.ToString(loopRow);
                            valstr = dr["samt2A"].ToString();
                            fkl2 = CDec(dr["samt2A"].ToString());
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                            cellRow = "X" + Convert.ToString(loopRow);
                            valstr = dr["csamt2A"].ToString();
                            sfp2 = CDec(dr["csamt2A"].ToString());
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                            // Total 2A tax is the same four-head sum as H on the 2B side, and it
                            // goes in T.
                            cff1 = fci2 + fk2 + fkl2 + sfp2;

                            cellRow = "T" + Convert.ToString(loopRow);
                            valstr = cff1.ToString();
                            tot2A_tax += cff1;

                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                            cellRow = "Y" + Convert.ToString(loopRow);
                            // get3BSTATUS maps cfs3B2A to the text in Y, while Z gets fldtr12A
                            // unchanged.
                            valstr = get3BSTATUS(dr["cfs3B2A"].ToString());
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 0, false, sheetno);

                            cellRow = "Z" + Convert.ToString(loopRow);
                            valstr = dr["fldtr12A"].ToString();
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 0, false, sheetno);

                    cellRow = "AA" + Convert.ToString(loopRow);
                    valstr = getYesNo(dr["rchrg2A"].ToString());
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 0, false, sheetno);

                    cellRow = "AB" + Convert.ToString(loopRow);
                    valstr = dr["remark2A"].ToString();
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 0, false, sheetno);

                            // The 2A cells get the light-blue fill. If the 2B side had a blank
                            // match status, the 2A status and level replace it here.
                            book.Worksheets[sheetno].Range[loopRow, 15, loopRow, 28].Interior.Color = c15c8c2;
                            if (status2B.Trim() == "")
                            {
                                status2B = dr["matchstatus2A"].ToString();
                                mychallancode = dr["matchlevel2A"].ToString();
                            }

                        }

                    }

                    //'We Will now write Matching Status
                    book.Worksheets[sheetno].Range[loopRow, 1, loopRow, 14].Interior.Color = col2; // top portion.
                    // O to AB get the light-blue fill on every line, including lines without a 2A
                    // side.
                    book.Worksheets[sheetno].Range[loopRow, 15, loopRow, 28].Interior.Color = c15c8c2;

                    // Each difference is 2A minus 2B. With a 2A invoice value of 1180 and a 2B
                    // value of 1000, fp1 is 180. A line with no 2A side has all 2A values at 0, so
                    // its differences are the negated 2B amounts, such as -1000.
                    tax = cff1 - cff;
                    fp1 = fp2 - fp;
                    fc1 = fc2 - fc;
                    fci1 = fci2 - fci;
                    fk1 = fk2 - fk;
                    fkl1 = fkl2 - fkl;
                    sfp1 = sfp2 - sfp;

                    // Status and differences are written only when the 2A section exists. In
                    // status 3, column B and AC to AM stay empty.
                    if (int.Parse(QueryParams["status"]) != 3)
                    {
                        // Number and date checks run only for lines with both sides whose status,
                        // trimmed and lower-cased, is not "fully". AD and AE then show "Mismatch"
                        // when the exact invoice-number strings differ or the dd-MMM-yy date
                        // strings differ, so a difference in time of day never counts.
                        if (flg2A == 1 && flg2B == 1 && status2B.Trim().Trim().ToLower() != "fully")
                        {
                            valstr = "";
                            cellRow = "Ac" + Convert.ToString(ijse);
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                            valstr = invnum2B == invnum2A ? "" : "Mismatch";
                            cellRow = "AD" + Convert.ToString(ijse);
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                            valstr = date2B == date2A ? "" : "Mismatch";
                            cellRow = "AE" + Convert.ToString(ijse);
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                        }
                        else
                        {
                            // For every other line, AC to AE are written empty.
                            valstr = "";
                            cellRow = "AC" + Convert.ToString(loopRow);
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                            cellRow = "AD" + Convert.ToString(loopRow);
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                            cellRow = "AE" + Convert.ToString(loopRow);
                            print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                        }

                        // Each amount difference from AF to AL is shown only when it is nonzero
                        // and the status is not "fully"; a fully matched line leaves them blank
                        // even if amounts differ. Only AF, AG and AH also add into the party
                        // totals csff, taxb and iamtb, so AI to AL have no totals.
                        cellRow = "AF" + Convert.ToString(ijse);
                        if (status2B.Trim().Trim().ToLower() != "fully" && fp1 != 0)
                        {
                            csff = csff + fp1;
                            valstr = (fp1).ToString();
                        }
                        else valstr = "";
                        print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                        cellRow = "AG" + Convert.ToString(ijse);
                        if (status2B.Trim().Trim().ToLower() != "fully" && fc1 != 0)
                        {
                            valstr = (fc1).ToString();
                            taxb = taxb + fc1;
                        }
                        else valstr = "";
                        print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                        cellRow = "AH" + Convert.ToString(ijse);
                        // AH uses tax, the total-tax difference of T minus H. With 2A tax 118 and
                        // 2B tax 100, it shows 18 and adds 18 to iamtb.
                        if (status2B.Trim().Trim().ToLower() != "fully" && tax != 0)
                        {
                            valstr = (tax).ToString();
                            iamtb = iamtb + tax;
                        }
                        else valstr = "";
                        print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                        cellRow = "AI" + Convert.ToString(ijse);
                        if (status2B.Trim().Trim().ToLower() != "fully" && fci1 != 0)
                            valstr = (fci1).ToString();
                        else valstr = "";
                        print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                        cellRow = "AJ" + Convert.ToString(ijse);
                        if (status2B.Trim().Trim().ToLower() != "fully" && fk1 != 0)
                            valstr = (fk1).ToString();
                        else valstr = "";
                        print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                        cellRow = "AK" + Convert.ToString(ijse);
                        if (status2B.Trim().Trim().ToLower() != "fully" && fkl1 != 0)
                            valstr = (fkl1).ToString();
                        else valstr = "";
                        print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                        cellRow = "AL" + Convert.ToString(ijse);
                        if (status2B.Trim().Trim().ToLower() != "fully" && sfp1 != 0)
                            valstr = (sfp1).ToString();
                        else valstr = "";
                        print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                        cellRow = "AM" + Convert.ToString(ijse);
                        valstr = "";
                        // The criteria text comes from fnMatchLevelText, and only for lines with
                        // both sides, a status other than "fully" and a nonblank match level.
                        if (flg2A == 1 && flg2B == 1 && status2B.Trim().Trim().ToLower() != "fully" && mychallancode.Trim() != "")
                            valstr = fnMatchLevelText(mychallancode);
                        print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                        cellRow = "B" + Convert.ToString(ijse);
                        // GetStatusF turns the chosen status and the presence flags of both sides
                        // into the text in column B.
                        valstr = GetStatusF(status2B, flg2A, flg2B);
                        print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);

                        // The difference cells of this line are drawn in red on light yellow.
                        book.Worksheets[sheetno].Range[ijse, 29, ijse, 39].Font.Color = System.Drawing.Color.Red;
                        book.Worksheets[sheetno].Range[ijse, 29, ijse, 39].Interior.Color = c15x;
                    }






                    // After the last pass, loopRow is the row just below the last invoice line,
                    // which is where the totals go.
                    loopRow = loopRow + 1;
                }

                // The "####0.00" format prints two decimals and no grouping, so 12345.6 becomes
                // "12345.60" and 0 becomes "0.00". F, G and H carry the 2B totals on a yellow
                // fill.
                cellRow = "F" + Convert.ToString(loopRow);
                valstr = tot2B_fp.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cellRow].Interior.Color = c3; // "Yellow";

                cellRow = "G" + Convert.ToString(loopRow);
                valstr = tot2A_fc.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cellRow].Interior.Color = c3; // "Yellow";

                cellRow = "H" + Convert.ToString(loopRow);
                valstr = tot2A_dv.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cellRow].Interior.Color = c3;

                // The 2A totals go in R, S and T and the difference totals in AF, AG and AH, only
                // when the 2A section exists.
                if (int.Parse(QueryParams["status"]) != 3)
                {
                    cellRow = "r" + Convert.ToString(loopRow);
                    valstr = tot2A_dt.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[cellRow].Interior.Color = c3;

                    cellRow = "S" + Convert.ToString(loopRow);
                    valstr = tot2A_dr.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[cellRow].Interior.Color = c3;

                    cellRow = "T" + Convert.ToString(loopRow);
                    valstr = tot2A_tax.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[cellRow].Interior.Color = c3;

                    cellRow = "AF" + Convert.ToString(loopRow);
                    valstr = csff.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[cellRow].Interior.Color = c3;

                    cellRow = "AG" + Convert.ToString(loopRow);
                    valstr = taxb.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[cellRow].Interior.Color = c3;

                    cellRow = "AH" + Convert.ToString(loopRow);
                    valstr = iamtb.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, cellRow, valstr, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[cellRow].Interior.Color = c3;
                }
                // Step past the totals line; the next party adds two more rows before its title.
                loopRow++;

            }
        }
        // MaxRowINvv is left one row below the last totals line. If no party had rows, it is 3,
        // because rows 1 and 2 hold only the titles.
        MaxRowINvv = loopRow;
    }
}
