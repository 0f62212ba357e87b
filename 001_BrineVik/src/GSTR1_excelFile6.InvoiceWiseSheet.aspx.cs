/*
 * Builds one worksheet in an Excel workbook that puts invoice rows from GSTR-2B and GSTR-2A side
 * by side for each party, followed by a block of 2A-minus-2B differences. The query parameters
 * year, period and status set the heading text and which column groups stay visible, since columns
 * are hidden by setting their width to zero. Party GSTINs come as distinct ctin values from
 * ds.Tables[0]. The invoice rows for each party are filtered from ds.Tables[1], whose rows carry
 * both the 2B and the 2A fields. Cell writes go through print_excelValueMultiplesheet, and the
 * status, period and match-level text come from helper methods on the page.
 */
using System;
using System.Data;
using System.Drawing;
using NativeExcel;

public partial class BrineVik_GSTR1_excelFile6 : System.Web.UI.Page
{

    #region "Print"
    /// <summary>
    /// Adds a worksheet named stype and fills it on Worksheets[sheetno]. sheetno is passed by ref
    /// but is not changed here, so the caller must supply the index of the sheet that should
    /// receive this report. The layout is: row 1 holds the client line, row 2 the heading, row 4
    /// the group band and row 5 the column titles; data starts at row 6. Column groups are A-D
    /// (identity), E-P (2B), Q-AD (2A) and AE-AO (difference).
    /// </summary>
    private void print_GSTR_2A2B_Recon_partywise_Format22Detail(ref IWorkbook book, string stype, ref int sheetno, string nature, DataSet ds)
    {

        int i = 0;
        int j = 0;
        string stP = "A2";
        System.Drawing.Color color1 = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        string icellcolor = "";
        // int.Parse throws if the year, period or status query value is missing or not numeric, so
        // the caller must supply all three before this method runs.
        int year = int.Parse(QueryParams["year"]); ;
        int period = int.Parse(QueryParams["period"]); ;
        string Party_GSTIN = ""; ;
        string Party_Name = ""; ;
        string txtHeading = "";
        string txtstatus = "";
        // colno is the rightmost used column, AO. It bounds the client-name merge and the borders
        // and wrapping on the title row.
        int colno = 41;
        txtHeading = "GSTR-2A vs GSTR-2B Reconciliation Partywise Summary";
        // Status codes map to labels as 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in GSTR-2A
        // and 4 Not in GSTR-2B. Any other value, such as 0, leaves txtstatus empty.
        if (int.Parse(QueryParams["status"]) == 1)
            txtstatus = "Partly Matched";
        if (int.Parse(QueryParams["status"]) == 2)
            txtstatus = "Matched";
        if (int.Parse(QueryParams["status"]) == 5)
            txtstatus = "UnMatched";
        if (int.Parse(QueryParams["status"]) == 3)
            txtstatus = "Not in GSTR-2A";
        if (int.Parse(QueryParams["status"]) == 4)
            txtstatus = "Not in GSTR-2B";

        // The label is appended in parentheses only when a status matched. For status 2 the
        // heading reads "... Partywise Summary (Matched)".
        if (txtstatus.Trim() != "")
            txtHeading = txtHeading + " (" + txtstatus + ")";

        // A nonzero period appends that month's name from Return_MonName2A2B. A period of 0 means
        // every month, and "All" is shown instead.
        if (period != 0)
        {

            GstReporting.clspcommon cl2 = new GstReporting.clspcommon();
            txtHeading = txtHeading + "  Month : " + Return_MonName2A2B(period);
        }
        else
            txtHeading = txtHeading + "  Month : " + "All";


        // These per-row tax totals are reset at the start of every data row. tax2B and tax2A are
        // each the sum of IGST, CGST, SGST and cess for one side.
        decimal tax2B = 0;
        decimal tax2A = 0;
        decimal taxDiff = 0;

        string icolor;
        book.Worksheets.Add();
        // rno is the 1-based worksheet row being written. It only moves forward, and every cell
        // address is built as a column letter followed by rno.
        int rno = 1;
        stP = "A" + rno;
        string vtext = "";

        EvraNia.Coffice cc = new EvraNia.Coffice();

        // Reads the client's Name and GSTIN for the code in sCodeNo. Both fields must be present
        // on the returned row, or the indexer throws.
        DataRow dr = cc.GetClientDetailDro("Name", sCodeNo, 0);
        string cname = dr["Name"].ToString();
        string cGSTIN = dr["GSTIN"].ToString();
        // Builds the financial-year label from year and year + 1, so a year value y prints as
        // F.Y.:y-(y+1). This label is appended to the client name and GSTIN for row 1.
        string fy2 = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        string dformetpf = cname + " (" + cGSTIN + ") (" + fy2 + ")";
        cname = dformetpf;
        // The sheet is named from stype. All text on it defaults to Arial 9, and the later header
        // blocks set the same font again.
        book.Worksheets[sheetno].Name = stype;

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[stP].Value = cname;
        book.Worksheets[sheetno].Cells[stP].Font.Bold = true;
        // Row 1 is merged across all 41 columns so the client line spans the whole report.
        book.Worksheets[sheetno].Range[1, 1, 1, colno].Merge();
        rno++;
        // For status 4 (Not in GSTR-2B), columns A-P are hidden further down. The heading is
        // therefore placed at Q2 and merged over Q-AB so that it stays visible; otherwise it goes
        // at A2 and is merged over A-J.
        if (int.Parse(QueryParams["status"]) != 4)
        {
            stP = "A" + rno;
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[stP].Value = txtHeading;
            book.Worksheets[sheetno].Cells[stP].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        {
            stP = "Q" + rno;
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[stP].Value = txtHeading;
            book.Worksheets[sheetno].Cells[stP].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 17, 2, 28].Merge();

        }

        rno++;

        System.Drawing.Color go_color = ColHeadingGrid;
        System.Drawing.Color whitecolor = System.Drawing.Color.FromArgb(242, 242, 242);
        System.Drawing.Color color = System.Drawing.ColorTranslator.FromHtml("#fce4d6");

        // This is the second increment since the heading, so row 3 is left empty and the group
        // band lands on row 4.
        rno++;
        System.Drawing.Color bluecoloractive = System.Drawing.Color.FromArgb(47, 117, 181);
        System.Drawing.Color lightg = System.Drawing.ColorTranslator.FromHtml("#ddebf7");

        // Row 4, A-D: an empty merged blue band over the Sr, Status, Party and GSTIN columns.
        stP = "A" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "";
        book.Worksheets[sheetno].Cells[stP].Font.Bold = true;
        book.Worksheets[sheetno].Range[rno, 1, rno, 4].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rno, 1, rno, 4].Merge();
        book.Worksheets[sheetno].Range[rno, 1, rno, 4].Interior.Color = bluecoloractive;
        book.Worksheets[sheetno].Range[rno, 1, rno, 4].Font.Color = Color.White;


        // Row 4, E-P (columns 5-16): a merged "As per GSTR-2B" band in the grid heading colour.
        stP = "E" + rno;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[stP].Value = "As per GSTR-2B";
        book.Worksheets[sheetno].Cells[stP].Font.Bold = true;
        book.Worksheets[sheetno].Range[rno, 5, rno, 16].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rno, 5, rno, 16].Merge();
        book.Worksheets[sheetno].Range[rno, 5, rno, 16].Interior.Color = go_color;

        // Row 4, Q-AD (columns 17-30): a merged blue "As per GSTR-2A" band with white text.
        stP = "Q" + rno;

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[stP].Value = "As per GSTR-2A";
        book.Worksheets[sheetno].Cells[stP].Font.Bold = true;
        book.Worksheets[sheetno].Range[rno, 17, rno, 30].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rno, 17, rno, 30].Merge();
        book.Worksheets[sheetno].Range[rno, 17, rno, 30].Interior.Color = bluecoloractive;
        book.Worksheets[sheetno].Range[rno, 17, rno, 30].Font.Color = Color.White;


        System.Drawing.Color colordifference = System.Drawing.Color.FromArgb(248, 203, 173);
        System.Drawing.Color colordifference2 = System.Drawing.Color.LightYellow;
        // Row 4, AE-AO (columns 31-41): a merged "Difference" band in a peach tint.
        stP = "AE" + rno;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;


        book.Worksheets[sheetno].Cells[stP].Value = "Difference";
        book.Worksheets[sheetno].Range[rno, 31, rno, 41].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[stP].Font.Bold = true;
        book.Worksheets[sheetno].Range[rno, 31, rno, 41].Merge();
        book.Worksheets[sheetno].Range[rno, 31, rno, 41].Interior.Color = colordifference;
        // Column widths decide what is visible. For status 4, A-P are set to width 0, which hides
        // the identity and 2B blocks so that only the 2A side and whatever follows can show.
        if (int.Parse(QueryParams["status"]) == 4)
        {
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(0.00);

        }
        else
        {
            // Widths are set on row-1 cells but apply to whole columns. K-N (the separate IGST,
            // CGST, SGST and cess values) are given width 0 in both branches below, so only the
            // combined TAX column J shows for 2B.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4.00);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8.00);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12.00);
            // For status 3 (Not in GSTR-2A), the party column C is widened to 40 and the invoice
            // columns are widened. This is because the 2A and difference blocks are hidden below
            // and the 2B side has the whole page.
            if (int.Parse(QueryParams["status"]) == 3)
            {
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(40.00);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(18.00);
                book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(15.00);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(8.00);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12.00);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12.00);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12.00);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(5.00);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(15.00);
            }
            else
            {
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8.00);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(18.00);
                book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(10.00);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(8.00);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10.00);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10.00);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10.00);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["o1"].ColumnWidth = Convert.ToDouble(10.00);
                book.Worksheets[sheetno].Cells["p1"].ColumnWidth = Convert.ToDouble(7.00);
            }

        }




        // Every status except 3 shows the 2A block Q-AD. W-Z (the separate 2A tax heads) are set
        // to width 0 so that only the TAX column V is visible.
        if (int.Parse(QueryParams["status"]) != 3)
        {
            book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(12.00);

            book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(10.00);
            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(8.00);
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(10.00);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(10.00);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10.00);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0.00);

            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(10.00);
            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(10.00);
            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(5.00);
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(7.00);


            // Status 4 has no 2B side to compare against, so every difference column AE-AO is
            // hidden as well.
            if (int.Parse(QueryParams["status"]) == 4)
            {
                book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0.00);

                book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0.00);
            }
            else
            {
                // For other statuses, AE-AJ and the remark column AO are shown, while the per-head
                // differences AK-AN are given width 0.
                book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(10.00);
                book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10.00);
                book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10.00);
                book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(10.00);
                book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10.00);
                book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10.00);
                book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0.00);

                book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0.00);
                book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(30.00);
            }

        }
        else
        {

            // Status 3 hides everything from Q to AO, leaving only the identity and 2B columns
            // visible.
            book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(0.00);

            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0.00);

            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0.00);


            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0.00);

            book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0.00);
            book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble(0.00);
        }

        // Row 5 holds the column titles. The 2B block runs E-P, the 2A block Q-AD and the
        // difference block AE-AO, and each block carries the same invoice fields in the same
        // order.
        rno++;


        stP = "A" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Sr";

        stP = "B" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Status";

        stP = "C" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Party";

        stP = "D" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "GSTIN";


        stP = "E" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Period";

        stP = "F" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Invoice No";


        stP = "G" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "H" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "I" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "J" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "TAX";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "K" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "IGST";

        stP = "L" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "CGST";

        stP = "M" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "SGST";

        stP = "N" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "CESS";

        stP = "O" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "RC";

        stP = "P" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Remark";

        // The whole 2B title range is filled first and then A-D is repainted blue. The order
        // matters, because the second fill overrides the first on A-D.
        book.Worksheets[sheetno].Range[rno, 1, rno, 16].Interior.Color = go_color;
        book.Worksheets[sheetno].Range[rno, 1, rno, 4].Interior.Color = bluecoloractive;
        book.Worksheets[sheetno].Range[rno, 1, rno, 4].Font.Color = Color.White;


        // The 2A titles start at Q. The 2A block adds "3B Status" and "R1 Date" columns that the
        // 2B block does not have.
        stP = "q" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Period";

        stP = "R" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;


        stP = "S" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "T" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "U" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "V" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "TAX";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "W" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "IGST";

        stP = "X" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "CGST";

        stP = "Y" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "SGST";

        stP = "Z" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "CESS";

        stP = "AA" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "3B Status";

        stP = "AB" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "R1 Date";

        stP = "AC" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "RC";

        stP = "AD" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Remark";


        // Paints the 2A titles blue with white text, matching the "As per GSTR-2A" band above
        // them.
        book.Worksheets[sheetno].Range[rno, 17, rno, 30].Interior.Color = bluecoloractive;
        book.Worksheets[sheetno].Range[rno, 17, rno, 30].Font.Color = Color.White;

        // The difference titles mirror the invoice fields. AF and AG hold "Mismatch" text rather
        // than numbers, and AO holds the match-level text.
        stP = "AE" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Period";

        stP = "AF" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;


        stP = "AG" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "AH" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "AI" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "AJ" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "TAX";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "AK" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "IGST";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "AL" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "CGST";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "AM" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "SGST";
        book.Worksheets[sheetno].Cells[stP].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        stP = "AN" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "CESS";

        stP = "AO" + rno;
        book.Worksheets[sheetno].Cells[stP].Value = "Remark/Matching Criteria";

        book.Worksheets[sheetno].Range[rno, 31, rno, 41].Interior.Color = colordifference;


        // The t-values hold the 2A amounts for the current row: t6 invoice value, t5 taxable
        // value, t3 IGST, t2 CGST, t1 SGST and t4 cess. t7-t12 later hold the 2A-minus-2B
        // differences.
        decimal t1 = 0;
        decimal t2 = 0;
        decimal t3 = 0;
        decimal t4 = 0;
        decimal t5 = 0;
        decimal t6 = 0;


        decimal t7 = 0;
        decimal t9 = 0;
        decimal t10 = 0;
        decimal t11 = 0;
        decimal t12 = 0;
        decimal t8 = 0;

        // The d-values hold the 2B amounts in the same roles: d6 invoice value, d5 taxable value,
        // d3 IGST, d2 CGST, d1 SGST and d4 cess.
        decimal d1 = 0;
        decimal d2 = 0;
        decimal d3 = 0;
        decimal d4 = 0;
        decimal d5 = 0;
        decimal d6 = 0;
        book.Worksheets[sheetno].Cells[stP].Font.Bold = true;
        // Wraps text and draws edge borders on the title row across all 41 columns so the long
        // titles fit the narrow widths.
        book.Worksheets[sheetno].Range[rno, 1, rno, colno].WrapText = true;
        book.Worksheets[sheetno].Cells[rno, 1, rno, colno].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        book.Worksheets[sheetno].Cells[rno, 1, rno, colno].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rno, 1, rno, colno].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

        book.Worksheets[sheetno].Cells[rno, 1, rno, colno].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        // The first data row is row 6.
        rno++;

        // r2 is the running serial number printed in column A. It is never reset between parties,
        // so numbering continues across the whole sheet: 1, 2, 3 and so on.
        int r1 = 0;
        int r2 = 0;

        // ds must hold at least two tables. Table 0 supplies the party list, and table 1 supplies
        // the invoice rows with both the 2B and the 2A fields.
        DataView dv1 = ds.Tables[0].DefaultView;

        // ToTable(true, "ctin") keeps only distinct ctin values, so each party appears once, in
        // the order of its first appearance in table 0.
        DataTable dtparty = dv1.ToTable(true, "ctin");
        DataView dv1_2A = ds.Tables[1].DefaultView;

        // There is one pass per party GSTIN. A party with no matching rows in table 1 produces no
        // output rows.
        for (j = 0; j < dtparty.Rows.Count; j++)
        {


            Party_GSTIN = dtparty.Rows[j]["ctin"].ToString();

            // Single quotes are doubled so that a GSTIN containing an apostrophe does not break
            // the RowFilter expression. The filter stays set on table 1's default view until the
            // next party replaces it.
            dv1_2A.RowFilter = "ctin2A='" + Party_GSTIN.Replace("'", "''") + "'";
            // The party name is taken from the first filtered row's cname2A. If nothing matches,
            // the name is empty.
            Party_Name = dv1_2A.Count > 0 ? dv1_2A[0]["cname2A"].ToString() : string.Empty;
            DataTable dtPartyb2B = dv1_2A.ToTable();
        
            DataView dtPartyb2Bnew = dtPartyb2B.DefaultView;

            // The filtered rows are copied into a new table, so the row loop reads a stable copy
            // that later RowFilter changes on table 1 cannot shift.
            DataView dv1_newdis = dtPartyb2Bnew.ToTable().DefaultView;
            int ki2 = 0;
            int ki3 = 0;
            string invDate2B = "";
            string invDate2A = "";
            string invNo2B = "";
            string invNo2A = "";
            // Each source row becomes exactly one worksheet row, carrying its 2B side, its 2A side
            // and their differences.
            for (r1 = 0; r1 < dv1_newdis.Count; r1++)
            {
                r2++;
                stP = "A" + rno;
                book.Worksheets[sheetno].Cells[stP].Value = r2.ToString();

                // Every amount and total is cleared per row. Without this, a row missing its 2A
                // side would carry the previous row's 2A amounts into its differences.
                t1 = 0;
                t2 = 0;
                t3 = 0;
                t4 = 0;
                t5 = 0;
                t6 = 0;


                t7 = 0;
                t9 = 0;
                t10 = 0;
                t11 = 0;
                t12 = 0;
                t8 = 0;

                d1 = 0;
                d2 = 0;
                d3 = 0;
                d4 = 0;
                d5 = 0;
                d6 = 0;
                tax2B = 0;
                tax2A = 0;
                taxDiff = 0;
                ki3 = ki2 = 0;
                icellcolor = "";
                DataRow nr3 = dv1_newdis[r1].Row;
                // ki3 marks whether the 2B side exists. period2B empty or "0" means no 2B invoice
                // (ki3 = 0), and any other value sets ki3 = 1.
                ki3 = 1;
                if (nr3["period2B"].ToString().Trim() == "" || nr3["period2B"].ToString().Trim() == "0")
                    ki3 = 0;
                string per = nr3["period2B"].ToString();

                // The party name and GSTIN are written to C and D for every row, not only the
                // first row of a party.
                stP = "c" + rno;
                vtext = Party_Name;
                print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);

                stP = "d" + rno;
                vtext = Party_GSTIN;
                print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);

                string c_period0 = nr3["period2B"].ToString();

                stP = "e" + rno;
                vtext = "";
                // The 2B period text is built only when the 2B side exists. It needs period2B and
                // source_year2B to be integer strings, because Convert.ToInt32 throws otherwise.
                if (ki3 > 0)
                {
                    vtext = Return_MonName2A2B_ingrid(Convert.ToInt32(c_period0), Convert.ToInt32(nr3["source_year2B"].ToString()));
                }
                print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);

                stP = "F" + rno;
                // invNo2B keeps the raw value for the mismatch check, while an empty number is
                // written to the sheet as a single space.
                vtext = nr3["inum2B"].ToString();
                invNo2B = vtext;
                if (vtext.Trim() == "")
                    vtext = " ";
                print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);


                stP = "G" + rno;
                // A non-empty idt2B must be a parseable date. It is reformatted as dd-MMM-yy, and
                // that formatted string is what gets compared with the 2A date later.
                vtext = nr3["idt2B"].ToString();
                if (vtext.Trim() != "")
                    vtext = Convert.ToDateTime(vtext).ToString("dd-MMM-yy");
                invDate2B = vtext;
                print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);



                // Numeric cells pass 1 as the fourth argument of print_excelValueMultiplesheet,
                // and text cells pass 0. Each amount is also parsed with CDec for the totals and
                // differences.
                stP = "H" + rno;
                vtext = nr3["val2B"].ToString();
                d6 = CDec(nr3["val2B"].ToString());

                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                stP = "I" + rno;
                vtext = nr3["txval2B"].ToString();
                d5 = CDec(nr3["txval2B"].ToString());

                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);



                stP = "K" + rno;
                vtext = nr3["iamt2B"].ToString();
                d3 = CDec(nr3["iamt2B"].ToString());

                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                stP = "L" + rno;
                vtext = nr3["camt2B"].ToString();
                d2 = CDec(nr3["camt2B"].ToString());

                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                stP = "M" + rno;
                vtext = nr3["samt2B"].ToString();
                d1 = CDec(nr3["samt2B"].ToString());

                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                stP = "N" + rno;
                vtext = nr3["csamt2B"].ToString();

                d4 = CDec(nr3["csamt2B"].ToString());
                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);


                // The 2B total tax is IGST + CGST + SGST + cess. For example, 90 + 0 + 0 + 0
                // prints 90 in J, while K-N stay hidden.
                tax2B = d3 + d2 + d1 + d4;
                stP = "J" + rno;
                vtext = tax2B.ToString();

                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                stP = "O" + rno;
                // getYesNo turns the reverse-charge flag into the text shown in column O.
                vtext = getYesNo(nr3["rchrg2B"].ToString());
                print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);
                stP = "P" + rno;
                vtext = nr3["remark2B"].ToString();
                print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);


                // The match status is taken from the 2B side first, and the 2A side is consulted
                // only when this is blank (see below).
                icolor = nr3["matchstatus2B"].ToString();
                icellcolor = nr3["matchlevel2B"].ToString();

                // Row shading is applied per row: light grey across the 2B block, with the
                // identity columns A-D tinted light blue on top.
                book.Worksheets[sheetno].Range[rno, 1, rno, 16].Interior.Color = whitecolor;
                book.Worksheets[sheetno].Range[rno, 1, rno, 4].Interior.Color = lightg;

                icellcolor = "";
                ki2 = 0;
                i = rno;
                // ki2 marks whether the 2A side exists, which is when period2A is non-empty. Only
                // then are the 2A cells filled and the t-values set; otherwise the t-values stay
                // 0.
                if (nr3["period2A"].ToString() != "")
                {
                    ki2 = 1;
                    i = rno;
                    string per2A = nr3["period2A"].ToString();
                    stP = "Q" + rno;
                    // The 2A period is built from the invoice date rather than period2A: month
                    // name from Return_MonName2A2B, a comma, and the last two digits of the
                    // four-digit year taken by Substring(2, 2).
                    vtext = nr3["idt2A"].ToString();
                    if (vtext.Trim() != "")

                        vtext = Return_MonName2A2B(Convert.ToDateTime(vtext).Month) + ", " + Convert.ToDateTime(vtext).Year.ToString().Substring(2, 2);
                    print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);

                    stP = "R" + rno;
                    vtext = nr3["inum2A"].ToString();
                    invNo2A = vtext;
                    if (vtext.Trim() == "")
                        vtext = " ";
                    print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);
                    stP = "S" + rno;
                    vtext = nr3["idt2A"].ToString();
                    if (vtext.Trim() != "")
                        vtext = Convert.ToDateTime(vtext).ToString("dd-MMM-yy");
                    invDate2A = vtext;
                    print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);

                    stP = "T" + rno;
                    vtext = nr3["val2A"].ToString();
                    t6 = CDec(nr3["val2A"].ToString());

                    print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                    stP = "U" + rno;
                    vtext = nr3["txval2A"].ToString();
                    t5 = CDec(nr3["txval2A"].ToString());

                    print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);



                    stP = "W" + rno;
                    vtext = nr3["iamt2A"].ToString();
                    t3 = CDec(nr3["iamt2A"].ToString());

                    print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                    stP = "X" + rno;
                    vtext = nr3["camt2A"].ToString();
                    t2 = CDec(nr3["camt2A"].ToString());

                    print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                    stP = "Y" + rno;
                    vtext = nr3["samt2A"].ToString();
                    t1 = CDec(nr3["samt2A"].ToString());

                    print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                    stP = "Z" + rno;
                    vtext = nr3["csamt2A"].ToString();
                    t4 = CDec(nr3["csamt2A"].ToString());

                    print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);


                    // The 2A total tax uses the same four heads as the 2B total, so taxDiff
                    // compares like with like.
                    tax2A = t3 + t2 + t1 + t4;


                    stP = "V" + rno;
                    vtext = tax2A.ToString();

                    print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);



                    stP = "AA" + rno;
                    // The 3B filing status, the R1 date and the reverse-charge flag are shown only
                    // for 2A, in AA, AB and AC.
                    vtext = get3BSTATUS(nr3["cfs3B2A"].ToString());
                    print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);
                    stP = "AB" + rno;
                    vtext = nr3["fldtr12A"].ToString();
                    print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);
                    stP = "AC" + rno;
                    vtext = getYesNo(nr3["rchrg2A"].ToString());
                    print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);

                    stP = "AD" + rno;
                    vtext = nr3["remark2A"].ToString();
                    print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);

                    // C and D are written again here, with the same values as before.
                    stP = "c" + rno;
                    vtext = Party_Name;
                    print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);
                    stP = "d" + rno;
                    vtext = Party_GSTIN;
                    print_excelValueMultiplesheet(ref book, stP, vtext, 0, false, sheetno);
                    // When the 2B side carries no match status, the 2A side's status and level are
                    // used, so rows found only in 2A still get a status.
                    if (icolor.Trim() == "")
                    {
                        icolor = nr3["matchstatus2A"].ToString();
                        icellcolor = nr3["matchlevel2A"].ToString();
                    }

                    book.Worksheets[sheetno].Range[rno, 17, rno, 30].Interior.Color = lightg;
                }
                book.Worksheets[sheetno].Range[rno, 17, rno, 30].Interior.Color = lightg;

                // Every difference is 2A minus 2B. With 2A invoice value 1180 and 2B invoice value
                // 1000, AH shows 180. If one side is missing, its values are 0, so a 2B-only row
                // with tax 180 shows -180 in AJ.
                taxDiff = tax2A - tax2B;
                t7 = t6 - d6;
                t8 = t5 - d5;
                t9 = t3 - d3;
                t10 = t2 - d2;
                t11 = t1 - d1;
                t12 = t4 - d4;


                // Invoice number and date are compared only when both sides exist and the status
                // is not "fully", with the check trimmed and case-insensitive. Otherwise the text
                // columns get empty values.
                if (ki2 > 0 && ki3 > 0 && icolor.Trim().Trim().ToLower() != "fully")

                {
                    vtext = "";
                    stP = "AE" + rno;
                    print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                    vtext = "";
                    // Exact string comparison is used, so any difference in case or spacing
                    // between the 2A and 2B invoice numbers is flagged as Mismatch.
                    if (invNo2A != invNo2B)
                        vtext = "Mismatch";

                    stP = "AF" + rno;
                    print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                    vtext = "";
                    // Dates are compared as their dd-MMM-yy strings, so two values on the same day
                    // match even if their time parts differ.
                    if (invDate2A != invDate2B)
                        vtext = "Mismatch";


                    stP = "AG" + rno;
                    print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);
                }
                else
                {
                    // When no comparison applies, empty text is written to the difference columns
                    // AE and AG.
                    vtext = "";
                    stP = "AE" + rno;
                    print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);
                    stP = "AG" + rno;
                    print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);
                    stP = "AG" + rno;
                    print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                }

                // i was set to rno at the start of this row, so the amount differences land on the
                // same row as the invoices they compare.
                stP = "AH" + i;
                vtext = t7.ToString();

                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                stP = "AI" + i;
                vtext = t8.ToString();
                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);
                stP = "AJ" + i;
                // AJ holds the total-tax difference. AK-AN hold the per-head differences, which
                // are hidden by their zero widths.
                vtext = taxDiff.ToString();
                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                stP = "AK" + i;
                vtext = t9.ToString();
                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                stP = "AL" + i;
                vtext = t10.ToString();
                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);


                stP = "AM" + i;
                vtext = t11.ToString();
                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                stP = "AN" + i;
                vtext = t12.ToString();
                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);


                stP = "AO" + i;
                vtext = "";
                // The match-level description in AO uses the same conditions as the mismatch
                // flags, plus a non-empty match level.
                if (ki2 > 0 && ki3 > 0 && icolor.Trim().Trim().ToLower() != "fully" && icellcolor.Trim() != "")
                    vtext = fnMatchLevelText(icellcolor);
                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);

                stP = "B" + i;
                // GetStatusF derives the Status text in B from the match status and from which
                // sides (2A, 2B) exist for the row.
                vtext = GetStatusF(icolor, ki2, ki3);
                print_excelValueMultiplesheet(ref book, stP, vtext, 1, false, sheetno);


                book.Worksheets[sheetno].Range[i, 33, i, 44].Font.Color = Color.Red;


                // The difference block is tinted light yellow after its cells are written, and the
                // numbers show in red.
                book.Worksheets[sheetno].Range[rno, 31, rno, 41].Interior.Color = colordifference2;
                // Moving to the next row here means every source row takes exactly one sheet row,
                // whether it has one side or both.
                rno++;
            }
        }
    }
    #endregion

}
