/*
 * Builds the "Part-V" worksheet of a GSTR-9 Excel workbook, which reports the previous year's
 * transactions declared in the current year, using NativeExcel cell and range calls.
 * print_GSTR9PART5_xls adds the sheet and writes two sections in order, each made of a title row,
 * a green spacer row and a header row, and then calls the row helpers, which pass the row cursor
 * rrr by reference. Every row helper looks up one row of ds.Tables[1] by its pdesc value and
 * writes the amounts as formatted text through set_TableData2. The rows for points 10 and 11 also
 * add to or subtract from the shared fields Taxable_Value13, Central_Tax13, state_tax13,
 * Integrated_Tax13 and Cess13, which the total turnover row reads afterwards, so the call order
 * matters. The methods whose names end in "New" instead write raw numbers into fixed cells with
 * borders and do not move the cursor.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using NativeExcel;
using GstReporting;
using System.Drawing;
using System.Net.Mail;
using System.Security.Cryptography;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Excel;
public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Builds the Part-V sheet from top to bottom. Only ds.Tables[1] is read for amounts. The
    /// cursor rrr starts at 1 and only moves forward, either here with rrr++ or inside the helpers,
    /// so moving a block means moving its rrr++ with it.
    /// </summary>
    public void print_GSTR9PART5_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {
        DataTable dt = ds.Tables[0];
        // Every helper below filters this table by its pdesc column and reads the columns camt,
        // samt, iamt, csamt, txval and Interest.
        DataTable dtGSTR9 = ds.Tables[1];
        DataTable dt2 = ds.Tables[2];
        DataTable dt3 = ds.Tables[3];

        // The sheet is reached by fixed index 5 right after Add(), so the workbook must already
        // hold sheets 0 to 4 for the name and formatting to land on the new sheet.
        int sheetno = 5; // 0-based sheet index
        int rrr = 1; // 1-based for cells
        // This is the seven columns A to G, used for merges, borders and fills. The total turnover
        // helper hard-codes the same 7.
        const int numCols = 7; // Number of columns in the table header row  
        string rng = "";

        // Add a new worksheet  
        book.Worksheets.Add();

        // Set the name of the newly added worksheet  
        book.Worksheets[sheetno].Name = "Part-V";

        // Set column widths  
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(8);
        // Column B holds the long descriptions, some with embedded line breaks, so it is far wider
        // than the amount columns C to G.
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(80);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(18);

        // rrr = 1  
        rng = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rng].Font.Name = "Arial";
        book.Worksheets[sheetno].Cells[rng].Font.Size = 12;
        // The title is written into A1 only. The merge across A to G below is what makes it span
        // the table.
        book.Worksheets[sheetno].Cells[rng].Value = "Particulars of the transactions for the previous FY declared in returns of April to September of current FY or upto date of filing of annual return of previous FY whichever is earlier";
        book.Worksheets[sheetno].Cells[rng].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rng].Font.Bold = true;
        // The height of 31 together with WrapText lets the long title wrap onto a second line
        // inside the merged row rather than being cut off.
        book.Worksheets[sheetno].Range[rrr, 1, rrr, numCols].RowHeight = 31;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, numCols].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, numCols].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, numCols].Interior.Color = System.Drawing.Color.LightGray;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, numCols].Merge();
        // Each edge is set on the whole A to G span, so the merged title gets one outline box.
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, numCols].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, numCols].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, numCols].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, numCols].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        // rrr = 2  
        rrr++;
        // Row 2 is an empty, merged, green band that separates the title from the table header.
        rng = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "";
        book.Worksheets[sheetno].Cells[rng].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rng].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rng].Font.Size = 10;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, numCols].Font.Color = System.Drawing.Color.White;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, numCols].Interior.Color = System.Drawing.Color.MediumSeaGreen;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, numCols].Merge();

        // rrr = 3  
        rrr++;
        // The header row is written as a "~"-separated list of seven cells, with a matching "~"
        // list of cell types. Here all seven are "S", and the final true marks it as a header row,
        // where data rows pass false.
        set_TableData2(ref book, ref rrr, sheetno, "Sno~Description~Tax Payable~Central Tax~State Tax / UT Tax~Integrated Tax~Cess", "S~S~S~S~S~S~S", true);

        // Points 10 and 11 must run before the total row, because they add to and subtract from
        // the shared total fields that print_GSTR9_Point10_13TotalTurnover reads. Points 12 and 13
        // are printed only and leave the totals unchanged.
        print_GSTR9_Point10_13(ref book, ref rrr, sheetno, dtGSTR9, "10", "10", "Supplies / tax declared through" + Environment.NewLine + "Amendments (+) (net of debit notes)");
        print_GSTR9_Point10_13(ref book, ref rrr, sheetno, dtGSTR9, "11", "11", "Supplies / tax reduced through" + Environment.NewLine + "Amendments (-) (net of credit notes)");
        print_GSTR9_Point10_13(ref book, ref rrr, sheetno, dtGSTR9, "12", "12", "Reversal of ITC availed during" + Environment.NewLine + "previous financial year");
        print_GSTR9_Point10_13(ref book, ref rrr, sheetno, dtGSTR9, "13", "13", "ITC availed for the previous financial year");
        // The Sno cell is left empty for the total row. The label names 5N, but this file only
        // applies the 10 and 11 adjustments to whatever the shared fields already held on entry.
        print_GSTR9_Point10_13TotalTurnover(ref book, ref rrr, sheetno, "", "Total Turnover (5N+10-11) ");

        // This begins the second section, for point 14, laid out like the first: a gray bordered
        // title, a green spacer and a header.
        rrr++;
        rng = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rng].Font.Name = "Arial";
        book.Worksheets[sheetno].Cells[rng].Font.Size = 12;
        book.Worksheets[sheetno].Cells[rng].Value = "14. Differential tax paid on account of declaration in 10 & 11 above";
        book.Worksheets[sheetno].Cells[rng].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rng].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, numCols].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, numCols].Interior.Color = System.Drawing.Color.LightGray;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, numCols].Merge();
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, numCols].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, numCols].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, numCols].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, numCols].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        rrr++;
        rng = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "";
        book.Worksheets[sheetno].Cells[rng].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rng].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rng].Font.Size = 10;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, numCols].Font.Color = System.Drawing.Color.White;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, numCols].Interior.Color = System.Drawing.Color.MediumSeaGreen;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, numCols].Merge();

        rrr++;
        // This header has no "Tax Payable" column and ends with Interest, matching the five
        // amounts print_GSTR9_Point14 writes: camt, samt, iamt, csamt and Interest.
        set_TableData2(ref book, ref rrr, sheetno, "Sno~Description~Central Tax~State Tax / UT Tax~Integrated Tax~Cess~Interest", "S~S~S~S~S~S~S", true);

        // The pdesc keys "14A" and "14B" pick the payable and paid rows of the table. z1 is empty,
        // so the Sno cell of these rows stays blank.
        print_GSTR9_Point14(ref book, ref rrr, sheetno, dtGSTR9, "14A", "", "Payable");
        print_GSTR9_Point14(ref book, ref rrr, sheetno, dtGSTR9, "14B", "", "Paid");

    }
    /// <summary>
    /// Writes the total turnover row from the five shared fields, formatted by FormatAmount. It
    /// only reads the fields, so it must run after every point row that adjusts them.
    /// </summary>
    void print_GSTR9_Point10_13TotalTurnover(ref IWorkbook book, ref int rrr, int sheetno, string z1, string z2)
    {
        clspcommon Fn = new clspcommon();
        // Moves the cursor to the next row before writing, the same as the other cursor-based row
        // helpers.
        rrr = rrr + 1;
        // The two "S" cells are the Sno and label, and the five "N" cells are the amounts in
        // header order: taxable value, central, state or UT, integrated and cess.
        set_TableData2(ref book, ref rrr, sheetno, z1 + "~" + z2 + "~" + Fn.FormatAmount(Taxable_Value13, true, "")
                                  + "~" + Fn.FormatAmount(Central_Tax13, true, "") + "~" + Fn.FormatAmount(state_tax13, true, "")
                                  + "~" + Fn.FormatAmount(Integrated_Tax13, true, "") + "~" + Fn.FormatAmount(Cess13, true, ""), "S~S~N~N~N~N~N", false);
        // The gray fill is applied after set_TableData2 and relies on rrr still pointing at the
        // written row. Columns 1 to 7 match numCols in the caller.
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 7].Interior.Color = System.Drawing.Color.LightGray;
    }
    /// <summary>
    /// Fixed-row variant: rrr is passed by value and not advanced. The five shared totals are
    /// written as raw decimals into D to H of that row, each with a full border, without
    /// FormatAmount.
    /// </summary>
    void print_GSTR9_Point10_13TotalTurnoverNew(ref IWorkbook book, int rrr, int sheetno, string z1, string z2)
    {
        clspcommon Fn = new clspcommon();
        // The amounts start at D here, one column to the right of the cursor-based layout, where
        // taxable value sits in C.
        string rng = "D" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = Taxable_Value13;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        rng = "E" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = Central_Tax13;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        rng = "F" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = state_tax13;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        rng = "g" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = Integrated_Tax13;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        rng = "h" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = Cess13;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
    }
    /// <summary>
    /// Writes one point 14 row. The amounts come from the first table row whose pdesc matches,
    /// converted with CDec, and all five stay 0 when there is no match. The shared totals are not
    /// touched.
    /// </summary>
    void print_GSTR9_Point14(ref IWorkbook book, ref int rrr, int sheetno, DataTable dtGSTR9, string pdesc, string z1, string z2)
    {
        decimal camt = 0, samt = 0, iamt = 0, csamt = 0, Interest = 0;

        // This is a DataTable.Select expression that compares pdesc as text, so the key must match
        // the stored value exactly; "14A" does not match "14a ".
        string dfilter = "pdesc='" + pdesc + "'";
        DataRow[] dr55 = dtGSTR9.Select(dfilter, "");
        if (dr55.Length > 0)
        {
            // Only the first match is used, so duplicate pdesc rows in the table are ignored and
            // never summed.
            camt = CDec(dr55[0]["camt"].ToString());
            samt = CDec(dr55[0]["samt"].ToString());
            iamt = CDec(dr55[0]["iamt"].ToString());
            csamt = CDec(dr55[0]["csamt"].ToString());
            Interest = CDec(dr55[0]["Interest"].ToString());
        }
        clspcommon Fn = new clspcommon();
        rrr = rrr + 1;
        // The amount order, camt, samt, iamt, csamt and then Interest, must stay in step with the
        // section 14 header written by print_GSTR9PART5_xls.
        set_TableData2(ref book, ref rrr, sheetno, z1 + "~" + z2 + "~" + Fn.FormatAmount(camt, true, "")
                   + "~" + Fn.FormatAmount(samt, true, "")
                   + "~" + Fn.FormatAmount(iamt, true, "")
                   + "~" + Fn.FormatAmount(csamt, true, "")
                   + "~" + Fn.FormatAmount(Interest, true, "") , "S~S~N~N~N~N~N", false);
    }
    /// <summary>
    /// Fixed-cell variant of print_GSTR9_Point14 that writes raw decimals down one column of rows 9
    /// to 13 instead of a formatted row across.
    /// </summary>
    void print_GSTR9_Point14New(ref IWorkbook book, int rrr, int sheetno, DataTable dtGSTR9, string pdesc, string z1, string z2)
    {
        decimal camt = 0, samt = 0, iamt = 0, csamt = 0, Interest = 0;

        string dfilter = "pdesc='" + pdesc + "'";
        DataRow[] dr55 = dtGSTR9.Select(dfilter, "");
        if (dr55.Length > 0)
        {
            camt = CDec(dr55[0]["camt"].ToString());
            samt = CDec(dr55[0]["samt"].ToString());
            iamt = CDec(dr55[0]["iamt"].ToString());
            csamt = CDec(dr55[0]["csamt"].ToString());
            Interest = CDec(dr55[0]["Interest"].ToString());
        }
        clspcommon Fn = new clspcommon();

        string trng = "D9";
        // A description equal to "paid", after trimming and ignoring case, sends the values to
        // column F; any other text uses column D. For example, "Paid" fills F9 to F13 and
        // "Payable" fills D9 to D13.
        if (z2.Trim().ToLower() == "paid") trng = "F9";
        // The vertical order is integrated tax at row 9, then central at 10, state or UT at 11,
        // cess at 12 and interest at 13, which differs from the column order of
        // print_GSTR9_Point14.
        book.Worksheets[sheetno].Cells[trng].Value = iamt;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        trng = "D10";
        if (z2.Trim().ToLower() == "paid") trng = "F10";
        book.Worksheets[sheetno].Cells[trng].Value = camt;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        trng = "D11";
        if (z2.Trim().ToLower() == "paid") trng = "F11";
        book.Worksheets[sheetno].Cells[trng].Value = samt;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        trng = "D12";
        if (z2.Trim().ToLower() == "paid") trng = "F12";
        book.Worksheets[sheetno].Cells[trng].Value = csamt;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        trng = "D13";
        if (z2.Trim().ToLower() == "paid") trng = "F13";
        book.Worksheets[sheetno].Cells[trng].Value = Interest; 
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[trng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

    }
    /// <summary>
    /// Writes one row for points 10 to 13 and keeps the running totals. Amounts come from the first
    /// table row matching pdesc, and all stay 0 when none matches, which also leaves the totals
    /// unchanged.
    /// </summary>
    void print_GSTR9_Point10_13(ref IWorkbook book, ref int rrr, int sheetno, DataTable dtGSTR9, string pdesc, string z1, string z2)
    {
        decimal camt = 0, samt = 0, iamt = 0, csamt = 0, txval=0;

        string dfilter = "pdesc='" + pdesc + "'";
        DataRow[] dr55 = dtGSTR9.Select(dfilter, "");
        if (dr55.Length > 0)
        {
            camt = CDec(dr55[0]["camt"].ToString());
            samt = CDec(dr55[0]["samt"].ToString());
            iamt = CDec(dr55[0]["iamt"].ToString());
            csamt = CDec(dr55[0]["csamt"].ToString());
            // txval is read only here and in the New variant. It fills the "Tax Payable" column
            // and feeds Taxable_Value13.
            txval = CDec(dr55[0]["txval"].ToString());

            // Point 10 adds to the totals and point 11 subtracts from them. For example, if
            // Taxable_Value13 is 1000 on entry, point 10 has txval 200 and point 11 has txval 50,
            // the total row shows 1000 + 200 - 50 = 1150. Each call adjusts the fields again, so
            // printing a point twice counts it twice.
            if (pdesc == "10")
            {
                Taxable_Value13 = Taxable_Value13 + txval;
                Central_Tax13 = Central_Tax13 + camt;
                state_tax13 = state_tax13 + samt;
                Integrated_Tax13 = Integrated_Tax13 + iamt;
                Cess13 = Cess13 + csamt;
            }
            else if (pdesc == "11")
            {
                Taxable_Value13 = Taxable_Value13 - txval;
                Central_Tax13 = Central_Tax13 - camt;
                state_tax13 = state_tax13 - samt;
                Integrated_Tax13 = Integrated_Tax13 - iamt;
                Cess13 = Cess13 - csamt;
            }
        }

        clspcommon Fn = new clspcommon();
        // The cursor advances before the row is written, so after the header the rows for points
        // 10, 11, 12 and 13 and the total follow one after another.
        rrr = rrr + 1;
        // The "N" cells take the strings from FormatAmount, so the sheet holds formatted text for
        // these amounts rather than the raw decimals the New variant writes.
        set_TableData2(ref book, ref rrr, sheetno, z1 + "~" + z2 + "~" + Fn.FormatAmount(txval, true, "")
                    + "~" + Fn.FormatAmount(camt, true, "")
                    + "~" + Fn.FormatAmount(samt, true, "")
                    + "~" + Fn.FormatAmount(iamt, true, "")
                    + "~" + Fn.FormatAmount(csamt, true, ""), "S~S~N~N~N~N~N", false);
    }

    /// <summary>
    /// Fixed-row variant of print_GSTR9_Point10_13 that writes raw decimals into D to H of row rrr
    /// with borders. It applies the same point 10 and 11 adjustments to the shared totals, so
    /// calling both variants for one pdesc adjusts them twice.
    /// </summary>
    void print_GSTR9_Point10_13New(ref IWorkbook book, int rrr, int sheetno, DataTable dtGSTR9, string pdesc, string z1, string z2)
    {
        decimal camt = 0, samt = 0, iamt = 0, csamt = 0, txval = 0;

        string dfilter = "pdesc='" + pdesc + "'";
        DataRow[] dr55 = dtGSTR9.Select(dfilter, "");
        if (dr55.Length > 0)
        {
            camt = CDec(dr55[0]["camt"].ToString());
            samt = CDec(dr55[0]["samt"].ToString());
            iamt = CDec(dr55[0]["iamt"].ToString());
            csamt = CDec(dr55[0]["csamt"].ToString());
            txval = CDec(dr55[0]["txval"].ToString());

            if (pdesc == "10")
            {
                Taxable_Value13 = Taxable_Value13 + txval;
                Central_Tax13 = Central_Tax13 + camt;
                state_tax13 = state_tax13 + samt;
                Integrated_Tax13 = Integrated_Tax13 + iamt;
                Cess13 = Cess13 + csamt;
            }
            else if (pdesc == "11")
            {
                Taxable_Value13 = Taxable_Value13 - txval;
                Central_Tax13 = Central_Tax13 - camt;
                state_tax13 = state_tax13 - samt;
                Integrated_Tax13 = Integrated_Tax13 - iamt;
                Cess13 = Cess13 - csamt;
            }
        }

        clspcommon Fn = new clspcommon();
        // D to H hold txval, camt, samt, iamt and csamt. This is the same order as the
        // cursor-based row, but one column further right.
        string rng = "D" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = txval;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        rng = "E" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = camt;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        rng = "F" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = samt;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        rng = "G" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = iamt;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        rng = "H" + rrr.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = csamt;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
    }


}
