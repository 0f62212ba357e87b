/*
 * Writes one sheet of a reconciliation workbook that puts invoice lines from the business's own
 * records beside the matching lines from GSTR-2B, along with the gap between them.
 * print_GSTR_2B_Recon_recordwise_Format2DetailRateWise reads the year, period, party and filter
 * from QueryParams and fetches a two-table DataSet. It then lays out a title block, column widths
 * and a frozen header row, and writes one sheet row per data row. The filter value decides which
 * column blocks appear: records in A to Q, GSTR-2B in R to AG, and differences in AH to AS. Cell
 * writes go through print_excelValueMultiplesheet and other helpers of the same page class.
 */
using System;
using System.Web;
using System.Data;
using System.Drawing;
using EvraNia;
using System.Data.SqlClient;
using System.Data.OleDb;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web.SessionState;
using VarDec = System.Decimal;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Fills book.Worksheets[sheetno] with the reconciliation rows for stype, which also becomes
    /// the sheet name. Together with nature, stype selects the data. After the fetch, nature is
    /// reused as a per-row variable, so its incoming value matters only for the query. Filter 3
    /// writes only the records block. Filter 4 writes only the GSTR-2B block. Any other filter
    /// value writes all three blocks plus the status in column B.
    /// </summary>
    private void print_GSTR_2B_Recon_recordwise_Format2DetailRateWise(ref NativeExcel.IWorkbook book, string stype, int sheetno, string nature)
    {
        // Sheet row that receives the difference cells and the status. It is set from Totclm
        // before each row's GSTR-2B block, so it always equals the row being filled.
        int Totrw1 = 0;
        // Match description that controls the difference cells. By the time those cells are
        // written, it holds only the GSTR-2B side's matchlevel_descGSTN, or an empty string when
        // the row has no GSTR-2B data.
        string matchLevel = "";
        // Year and period are parsed with Int32.Parse, so a non-numeric value throws
        // FormatException before any sheet is added.
        int yr = Int32.Parse(QueryParams["year"].ToString());
        int periodflt = Int32.Parse(QueryParams["period"].ToString());
        // The ctin and cname parameters feed only the party caption in F2. Both variables are
        // overwritten for each ctin group inside the main loop.
        String sGstCode = QueryParams["ctin"].ToString();
        String sPartyName = QueryParams["cname"].ToString();
        string Ltitl = "GSTR-2B Reconciliation Summary";
        String mhead = "";
        // Filter values 1, 2, 5, 3 and 4 append Partly Matched, Matched, UnMatched, Not in GSTR-2B
        // and Not in Records. Any other value leaves mhead empty and the title without a suffix.
        // For example, filter 2 gives "GSTR-2B Reconciliation Summary (Matched)".
        if (Int32.Parse(QueryParams["filter"].ToString()) == 1) mhead = "Partly Matched";
        if (Int32.Parse(QueryParams["filter"].ToString()) == 2) mhead = "Matched";
        if (Int32.Parse(QueryParams["filter"].ToString()) == 5) mhead = "UnMatched";
        if (Int32.Parse(QueryParams["filter"].ToString()) == 3) mhead = "Not in GSTR-2B";
        if (Int32.Parse(QueryParams["filter"].ToString()) == 4) mhead = "Not in Records";
        if (mhead.Trim() != "") Ltitl = Ltitl + " (" + mhead + ")";
        // Period 0 stands for the whole year and prints "Month : All". Any other value is turned
        // into a month name by Return_MonName.
        if (periodflt != 0)
        {
            GstReporting.clspcommon csp = new GstReporting.clspcommon();
            Ltitl = Ltitl + "  Month : " + csp.Return_MonName(periodflt);
        }
        else
        {
            Ltitl = Ltitl + "  Month : All";
        }
        // Column count used to merge the title in row 1 and to set wrapping and borders on the
        // header row.
        int TotCol = 44;
        // Per-row tax totals: totitax is the records side, totitax1 the GSTR-2B side and totitax2
        // their difference. All three are reset at the start of every data row.
        decimal totitax = 0;
        decimal totitax1 = 0;
        decimal totitax2 = 0;

        // Table 0 supplies the ctin values that set the group order. Table 1 supplies the rows
        // printed for each group, matched on its ctin column.
        DataSet ds1 = Reconciliation_SummaryRecordWiseNew(stype, nature);

        // A sheet is added, but every later write addresses book.Worksheets[sheetno]. So sheetno
        // must point at the sheet meant to receive this report.
        book.Worksheets.Add();
        string cs = "A1";
        string outval = "";
        Coffice cf = new Coffice();
        // The client name comes from the client row for sCodeNo. The year is turned into a
        // financial-year label, for example yr 2023 gives "F.Y.:2023-2024", appended in brackets.
        DataRow dr = cf.GetClientDetailDro("Name", sCodeNo, 0);
        string cname = dr["Name"].ToString();
        string Yearn = "F.Y.:" + yr.ToString() + "-" + Convert.ToString(yr + 1);
        cname = cname + " (" + Yearn + ")";
        // The sheet is named after stype, and the whole sheet defaults to Arial 9. The client
        // title in A1 is bold and merged across TotCol columns.
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cs].Value = cname;
        book.Worksheets[sheetno].Cells[cs].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, TotCol].Merge();
        cs = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        // Row 2 holds the report title merged over columns 1 to 5 and the party name with its
        // GSTIN merged over columns 6 to 13.
        book.Worksheets[sheetno].Cells[cs].Value = Ltitl;
        book.Worksheets[sheetno].Cells[cs].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 1, 2, 5].Merge();
        cs = "F2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cs].Value = sPartyName + " ( " + sGstCode + " )";
        book.Worksheets[sheetno].Cells[cs].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 6, 2, 13].Merge();
        // Colour roles used below: Grid1 shades records cells of data rows and Grid2 the records
        // headings. Grid3 marks the GSTR-2B headings, with white text, and Grid4 the GSTR-2B cells
        // of data rows. Grid5 marks the difference headings and Grid6 the difference area of data
        // rows, which also gets red text.
        Color ColHeadingGrid1 = Color.FromArgb(242, 242, 242);
        Color ColHeadingGrid2 = ColorTranslator.FromHtml("#fce4d6");
        Color ColHeadingGrid3 = Color.FromArgb(47, 117, 181);
        Color ColHeadingGrid4 = ColorTranslator.FromHtml("#ddebf7");
        Color ColHeadingGrid5 = Color.FromArgb(248, 203, 173);
        Color ColHeadingGrid6 = Color.LightYellow;
        // Row 3 carries one caption per block. Each caption is written only when its block is
        // shown for the current filter: records unless filter 4, GSTR-2B unless filter 3,
        // difference unless either.
        if (Int32.Parse(QueryParams["filter"].ToString()) != 4)
        {
            cs = "A3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cs].Value = "As per Records";
            book.Worksheets[sheetno].Cells[cs].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 1, 3, 17].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 1, 3, 17].Merge();
            book.Worksheets[sheetno].Range[3, 1, 3, 17].Interior.Color = ColHeadingGrid2;
        }
        if (Int32.Parse(QueryParams["filter"].ToString()) != 3)
        {
            // R3 is the first cell of the range 3,18..3,32. Cell addresses are written with mixed
            // letter case in this method ("r3", "Ag3", "k"), and they are used to address the same
            // cells as the upper-case forms.
            cs = "r3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cs].Value = "As per GSTR-2B";
            book.Worksheets[sheetno].Cells[cs].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 18, 3, 32].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 18, 3, 32].Merge();
            book.Worksheets[sheetno].Range[3, 18, 3, 32].Interior.Color = ColHeadingGrid3;
            book.Worksheets[sheetno].Range[3, 18, 3, 32].Font.Color = Color.White;
        }
        // The Difference caption needs both sides, so it is skipped for filters 3 and 4.
        if (Int32.Parse(QueryParams["filter"].ToString()) != 3 && Int32.Parse(QueryParams["filter"].ToString()) != 4)
        {
            cs = "Ag3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cs].Value = "Difference";
            book.Worksheets[sheetno].Cells[cs].Font.Bold = true;
            book.Worksheets[sheetno].Range[3, 33, 3, 44].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[3, 33, 3, 44].Merge();
            book.Worksheets[sheetno].Range[3, 33, 3, 44].Interior.Color = ColHeadingGrid5;
        }
        // Despite its name, Totclm is a row index. It starts at the header row 4 and is advanced
        // once per data row.
        int Totclm = 4;
        // A width of 0 hides a column. Without filter 4, the per-head tax columns K to N are
        // hidden and J shows their sum. Filter 3 widens the invoice number, POS, amount and remark
        // columns, since the other blocks are absent. Filter 4 hides every records column except
        // the serial number in A.
        if (Int32.Parse(QueryParams["filter"].ToString()) != 4)
        {
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble("4");
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble("8");
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble("8");
            if (Int32.Parse(QueryParams["filter"].ToString()) == 3)
            {
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble("19");
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble("15");
            }
            else
            {
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble("10");
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble("4");
            }
            book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble("8");
            if (Int32.Parse(QueryParams["filter"].ToString()) == 3)
            {
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble("12");
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble("12");
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble("12");
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble("12");
            }
            else
            {
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble("10");
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble("10");
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble("10");
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble("10");
            }
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble("5");
            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble("5");
            if (Int32.Parse(QueryParams["filter"].ToString()) == 3) book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble("15");
            else book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble("7");
        }
        else
        {
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble("4");
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble("0");
        }
        // GSTR-2B widths follow the same pattern: Z to AC hold the per-head taxes and are hidden,
        // while Y shows their total. Filter 4 widens invoice number, POS and amounts because this
        // is then the only data block.
        if (Int32.Parse(QueryParams["filter"].ToString()) != 3)
        {
            book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble("8");
            if (Int32.Parse(QueryParams["filter"].ToString()) == 4)
            {
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble("19");
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble("15");
                book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble("8");
                book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble("12");
                book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble("15");
                book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble("15");
                book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble("15");
                book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble("0");
                book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble("0");
                book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble("0");
                book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble("0");
                book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble("10");
                book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble("10");
                book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble("5");
                book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble("15");
            }
            else
            {
                book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble("10");
                book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble("4");
                book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble("8");
                book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble("10");
                book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble("10");
                book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble("15");
                book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble("10");
                book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble("0");
                book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble("0");
                book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble("0");
                book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble("0");
                book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble("10");
                book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble("10");
                book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble("5");
                book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble("7");
            }
        }

        // Difference widths are set only when all three blocks are shown. AO to AR hold the
        // per-head tax differences and are hidden, while AN shows the total tax difference.
        if (Int32.Parse(QueryParams["filter"].ToString()) != 3 && Int32.Parse(QueryParams["filter"].ToString()) != 4)
        {
            book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble("10");
            book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble("10");
            book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble("4");
            book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble("10");
            book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble("10");
            book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble("10");
            book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble("10");
            book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = Convert.ToDouble("0");
            book.Worksheets[sheetno].Cells["AS1"].ColumnWidth = Convert.ToDouble("30");
        }

        // Headings go in row 4 (Totclm). Their column letters must stay in step with the letters
        // used when data rows are written below, because nothing else links a heading to its
        // values.
        if (Int32.Parse(QueryParams["filter"].ToString()) != 4)
        {
            cs = "A" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Sr";
            cs = "B" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Status";
            cs = "C" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Period";
            cs = "D" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Invoice No";
            cs = "E" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "POS";
            cs = "F" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "G" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "H" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "I" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Rate";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "J" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "TAX";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "K" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "IGST";
            cs = "L" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "CGST";
            cs = "M" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "SGST";
            cs = "N" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "CESS";
            cs = "O" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "CFS";
            cs = "P" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "RC";
            cs = "Q" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Remark";
            book.Worksheets[sheetno].Range[4, 1, 4, 17].Interior.Color = ColHeadingGrid2;
        }
        // GSTR-2B headings mirror the records headings. AD and AE carry the 3B status and R1 date
        // columns, which exist only on this side.
        if (Int32.Parse(QueryParams["filter"].ToString()) != 3)
        {
            cs = "R" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Period";
            cs = "S" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Invoice No";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "T" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "POS";
            cs = "U" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "V" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "W" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "X" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Rate ";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "Y" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "TAX";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "Z" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "IGST";
            cs = "AA" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "CGST";
            cs = "AB" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "SGST";
            cs = "AC" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "CESS";
            cs = "AD" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "3B Status";
            cs = "AE" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "R1 Date";
            cs = "AF" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "RC";
            cs = "AG" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Remark";

            book.Worksheets[sheetno].Range[4, 18, 4, 32].Interior.Color = ColHeadingGrid3;
            book.Worksheets[sheetno].Range[4, 18, 4, 32].Font.Color = Color.White;
        }
        // Difference headings repeat the invoice fields. AH to AK receive Mismatch flags, AL to AR
        // receive signed amounts, and AS receives the matching criteria text.
        if (Int32.Parse(QueryParams["filter"].ToString()) != 3 && Int32.Parse(QueryParams["filter"].ToString()) != 4)
        {
            cs = "AH" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Period";
            cs = "AI" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Invoice No";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "AJ" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "POS";
            cs = "AK" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "AL" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "AM" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "AN" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "TAX";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "AO" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "IGST";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "AP" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "CGST";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "AQ" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "SGST";
            book.Worksheets[sheetno].Cells[cs].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            cs = "AR" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "CESS";
            cs = "AS" + Totclm.ToString();
            book.Worksheets[sheetno].Cells[cs].Value = "Remark/Matching Criteria";
            book.Worksheets[sheetno].Range[4, 33, 4, 44].Interior.Color = ColHeadingGrid5;
        }
        // Per-row amounts: the plain names are the records side, names ending in 1 the GSTR-2B
        // side, and names ending in 2 the GSTR-2B minus records differences.
        decimal TotIAmt = 0, TotCAmt = 0, TotSAmt = 0, TotCSAmt = 0, TotInvAmt = 0, TotTxvAmt = 0;
        decimal TotIAmt1 = 0, TotCAmt1 = 0, TotSAmt1 = 0, TotCSAmt1 = 0, TotInvAmt1 = 0, TotTxvAmt1 = 0;
        decimal TotIAmt2 = 0, TotCAmt2 = 0, TotSAmt2 = 0, TotCSAmt2 = 0, TotInvAmt2 = 0, TotTxvAmt2 = 0;

        // The header row wraps its text and gets an outer border across TotCol columns. SplitRow
        // with FreezePanes keeps rows 1 to 4 in view while scrolling.
        book.Worksheets[sheetno].Range[Totclm, 1, Totclm, TotCol].WrapText = true;
        book.Worksheets[sheetno].Cells[Totclm, 1, Totclm, TotCol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Totclm, 1, Totclm, TotCol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Totclm, 1, Totclm, TotCol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Totclm, 1, Totclm, TotCol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].SplitRow = Totclm;
        book.Worksheets[sheetno].FreezePanes = true;
        // Data rows start at row 5.
        Totclm++;

        // Sr numbers every printed row in a single sequence across all ctin groups. It is not
        // restarted per group.
        int Sr = 0;

        // YearCnt is 1 when the current row has a records period, and YearloopCnt is 1 when it has
        // GSTR-2B data. Field mismatches and the matching criteria text are produced only when
        // both are 1.
        int YearCnt = 0;
        int YearloopCnt = 0;
        // Records-side period, invoice number, date and raw POS code, kept as strings for the
        // field-by-field comparison in AH to AK.
        String swperiod1 = "";
        String inum1 = "";
        String idt1 = "";
        String uph1 = "";

        // The same four fields from the GSTR-2B side, compared against the records values above.
        String swperiod1GSTN = "";
        String inum1GSTN = "";
        String idt1GSTN = "";
        String uan1GSTN = "";

        // ToTable with distinct set to true yields one row per different ctin in table 0. This
        // sets the order in which groups are printed.
        DataView dv1 = new DataView(ds1.Tables[0]);
        DataTable distinctValues = dv1.ToTable(true, "ctin");

        DataView dv2 = new DataView(ds1.Tables[1]);
        for (int loop = 0; loop < distinctValues.Rows.Count; loop++)
        {
            sGstCode = distinctValues.Rows[loop]["ctin"].ToString();
            // A quote in a ctin is doubled so the RowFilter expression stays valid. For example,
            // O'K becomes 'O''K'.
            dv2.RowFilter = "ctin='" + sGstCode.Replace("'", "''") + "'";
            sPartyName = string.Empty;
            // The party name is taken from the first matching row, or left empty when table 1 has
            // no row for this ctin. In that case the inner loop runs zero times and the group
            // prints nothing.
            if (dv2.Count > 0) sPartyName = dv2[0]["cname"].ToString();
            // The filtered rows are copied into a new table, so the next group's change to
            // dv2.RowFilter cannot alter the rows being walked.
            DataTable dt1 = dv2.ToTable();
            DataView dv = dt1.DefaultView;
            DataView newView = dv.ToTable().DefaultView;
            // Presence flags and comparison strings are cleared at the start of each ctin group.
            YearloopCnt = YearCnt = 0;
            String findval = "";
            swperiod1 = findval;
            inum1 = findval;
            idt1 = findval;
            uph1 = findval;
            swperiod1GSTN = findval;
            inum1GSTN = findval;
            idt1GSTN = findval;
            uan1GSTN = findval;

            for (int dgLnk = 0; dgLnk < newView.Count; dgLnk++)
            {
                // Each row of the group gets the next serial number in column A, whichever blocks
                // the filter shows.
                Sr++;
                cs = "A" + Totclm.ToString();
                book.Worksheets[sheetno].Cells[cs].Value = Sr.ToString();

                // All amounts are cleared per row, so a side with no data counts as zero when the
                // differences are taken.
                TotInvAmt = 0;
                TotIAmt = 0;
                TotCAmt = 0;
                TotSAmt = 0;
                TotCSAmt = 0;
                TotTxvAmt = 0;

                TotInvAmt1 = 0;
                TotIAmt1 = 0;
                TotCAmt1 = 0;
                TotSAmt1 = 0;
                TotCSAmt1 = 0;
                TotTxvAmt1 = 0;

                TotInvAmt2 = 0;
                TotIAmt2 = 0;
                TotCAmt2 = 0;
                TotSAmt2 = 0;
                TotCSAmt2 = 0;
                TotTxvAmt2 = 0;

                totitax = 0;
                totitax1 = 0;
                totitax2 = 0;

                YearloopCnt = YearCnt = 0;
                matchLevel = "";
                // nature is reused from here on. It is cleared per row and later holds
                // matchlevelGSTN, which feeds the matching criteria text in AS.
                nature = "";

                DataRow dRow = newView[dgLnk].Row;
                YearCnt = 1;
                // A blank swperiod marks a row with no records-side data.
                if (dRow["swperiod"].ToString().Trim() == "") YearCnt = 0;

                String S = dRow["period"].ToString();
                // The records block is skipped for filter 4. Its columns are then hidden and its
                // amounts stay zero.
                if (Int32.Parse(QueryParams["filter"].ToString()) != 4)
                {
                    swperiod1 = dRow["swperiod"].ToString();

                    cs = "C" + Totclm.ToString();
                    // The period cell joins the short month from getMonthshortFirstThree with
                    // source_year, separated by a comma.
                    outval = getMonthshortFirstThree(swperiod1) + "," + dRow["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);

                    cs = "D" + Totclm.ToString();
                    outval = dRow["inum"].ToString();
                    // The invoice number is kept exactly as read. The AI comparison is therefore
                    // case- and space-sensitive.
                    inum1 = outval;
                    print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);

                    cs = "E" + Totclm.ToString();
                    // The POS cell shows the result of gststatenamebygstcode, while uph1 keeps the
                    // raw pos value. The AJ comparison is therefore made on codes, not on names.
                    outval = gststatenamebygstcode(dRow["pos"].ToString());
                    uph1 = dRow["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);

                    cs = "F" + Totclm.ToString();
                    outval = dRow["idt"].ToString();
                    // A non-blank idt is reformatted to dd-MMM-yy with the current culture's month
                    // names, and an unparseable value throws FormatException. idt1 keeps the
                    // formatted text, so AK compares dates in the same form on both sides.
                    if (outval.Trim() != "")
                    {
                        outval = Convert.ToDateTime(outval).ToString("dd-MMM-yy");
                    }
                    idt1 = outval;
                    print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);

                    cs = "G" + Totclm.ToString();
                    outval = dRow["val"].ToString();
                    // Each amount is printed as read and also converted with CDec for the tax
                    // total and the differences.
                    TotInvAmt = CDec(dRow["val"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "H" + Totclm.ToString();
                    outval = dRow["txval"].ToString();
                    TotTxvAmt = CDec(dRow["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "I" + Totclm.ToString();
                    outval = dRow["rate"].ToString();
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "k" + Totclm.ToString();
                    outval = dRow["iamt"].ToString();
                    TotIAmt = CDec(dRow["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "L" + Totclm.ToString();
                    outval = dRow["camt"].ToString();
                    TotCAmt = CDec(dRow["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "M" + Totclm.ToString();
                    outval = dRow["samt"].ToString();
                    TotSAmt = CDec(dRow["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "N" + Totclm.ToString();
                    outval = dRow["csamt"].ToString();
                    TotCSAmt = CDec(dRow["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    // J shows the sum of the four tax heads. For example, IGST 180 with the rest 0
                    // gives 180, and CGST 90 plus SGST 90 also gives 180.
                    totitax = TotIAmt + TotCAmt + TotSAmt + TotCSAmt;
                    cs = "J" + Totclm.ToString();
                    outval = totitax.ToString();
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "O" + Totclm.ToString();
                    // CFS and RC cells show getYesNo of the cfs and rchrg flags. The remark is
                    // printed as read.
                    outval = getYesNo(dRow["cfs"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);

                    cs = "P" + Totclm.ToString();
                    outval = getYesNo(dRow["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);

                    cs = "Q" + Totclm.ToString();
                    outval = dRow["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);
                    matchLevel = dRow["matchlevel_desc"].ToString();
                    if (Int32.Parse(QueryParams["filter"].ToString()) != 3) book.Worksheets[sheetno].Range[Totclm, 1, Totclm, 17].Interior.Color = ColHeadingGrid1;
                }
                // The records cells of each data row are shaded Grid1 for every filter, including
                // filter 4 where they are hidden.
                book.Worksheets[sheetno].Range[Totclm, 1, Totclm, 17].Interior.Color = ColHeadingGrid1;

                nature = "";
                // matchLevel is cleared again here. The status and difference cells therefore read
                // only the GSTR-2B side's description, or an empty string when GSTR-2B data is
                // absent.
                matchLevel = "";
                YearloopCnt = 0;
                // Totrw1 marks the current row for the difference and status cells.
                Totrw1 = Totclm;
                if (Int32.Parse(QueryParams["filter"].ToString()) != 3)
                {
                    // A row has GSTR-2B data only when swperiodGSTN is non-empty. Otherwise the
                    // GSTR-2B cells stay blank but shaded, and all GSTR-2B amounts remain zero.
                    if (dRow["swperiodGSTN"].ToString() != "")
                    {
                        // matchlevelGSTN is kept in nature for the AS text. matchlevel_descGSTN
                        // goes into matchLevel for the status and the ok test.
                        nature = dRow["matchlevelGSTN"].ToString();
                        YearloopCnt = 1;
                        Totrw1 = Totclm;
                        swperiod1GSTN = dRow["swperiodGSTN"].ToString();

                        cs = "R" + Totclm.ToString();
                        outval = getMonthshortFirstThree(swperiod1GSTN) + "," + dRow["source_yearGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);

                        cs = "S" + Totclm.ToString();
                        outval = dRow["inumGSTN"].ToString();
                        inum1GSTN = outval;
                        print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);

                        cs = "T" + Totclm.ToString();
                        outval = gststatenamebygstcode(dRow["posGSTN"].ToString());
                        // As on the records side, the raw posGSTN value is kept for the POS
                        // comparison, while the cell shows the state name lookup.
                        uan1GSTN = dRow["posGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);

                        cs = "U" + Totclm.ToString();
                        outval = dRow["idtGSTN"].ToString();
                        // The same dd-MMM-yy formatting as the records date, so the two strings
                        // are comparable.
                        if (outval.Trim() != "")
                        {
                            outval = Convert.ToDateTime(outval).ToString("dd-MMM-yy");
                        }
                        idt1GSTN = outval;
                        print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);

                        cs = "V" + Totclm.ToString();
                        outval = dRow["valGSTN"].ToString();
                        TotInvAmt1 = CDec(dRow["valGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                        cs = "W" + Totclm.ToString();
                        outval = dRow["txvalGSTN"].ToString();
                        TotTxvAmt1 = CDec(dRow["txvalGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                        cs = "X" + Totclm.ToString();
                        outval = dRow["rateGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                        cs = "Z" + Totclm.ToString();
                        outval = dRow["iamtGSTN"].ToString();
                        TotIAmt1 = CDec(dRow["iamtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                        cs = "AA" + Totclm.ToString();
                        outval = dRow["camtGSTN"].ToString();
                        TotCAmt1 = CDec(dRow["camtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                        cs = "AB" + Totclm.ToString();
                        outval = dRow["samtGSTN"].ToString();
                        TotSAmt1 = CDec(dRow["samtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                        cs = "AC" + Totclm.ToString();
                        outval = dRow["csamtGSTN"].ToString();
                        TotCSAmt1 = CDec(dRow["csamtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                        // Y shows the GSTR-2B tax total, built the same way as J on the records
                        // side.
                        totitax1 = TotIAmt1 + TotCAmt1 + TotSAmt1 + TotCSAmt1;
                        cs = "Y" + Totclm.ToString();
                        outval = totitax1.ToString();
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                        cs = "AD" + Totclm.ToString();
                        // AD shows get3BSTATUS of cfs3bGSTN. AE shows fldtr1GSTN as read, without
                        // the date formatting applied to idtGSTN.
                        outval = get3BSTATUS(dRow["cfs3bGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);

                        cs = "AE" + Totclm.ToString();
                        outval = dRow["fldtr1GSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);


                        cs = "AF" + Totclm.ToString();
                        outval = getYesNo(dRow["rchrgGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);

                        cs = "AG" + Totclm.ToString();
                        outval = dRow["remarkGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cs, outval, 0, false, sheetno);
                        matchLevel = dRow["matchlevel_descGSTN"].ToString();
                        if (Int32.Parse(QueryParams["filter"].ToString()) != 4) book.Worksheets[sheetno].Range[Totclm, 18, Totclm, 32].Interior.Color = ColHeadingGrid4;
                    }
                    else
                    {
                        if (Int32.Parse(QueryParams["filter"].ToString()) != 4) book.Worksheets[sheetno].Range[Totclm, 18, Totclm, 32].Interior.Color = ColHeadingGrid4;
                    }
                }

                // Each difference is GSTR-2B minus records. For example, records value 1000 and
                // GSTR-2B 1050 gives 50. A row absent from GSTR-2B with value 1000 gives -1000.
                totitax2 = totitax1 - totitax;
                TotInvAmt2 = TotInvAmt1 - TotInvAmt;
                TotIAmt2 = TotIAmt1 - TotIAmt;
                TotCAmt2 = TotCAmt1 - TotCAmt;
                TotSAmt2 = TotSAmt1 - TotSAmt;
                TotTxvAmt2 = TotTxvAmt1 - TotTxvAmt;
                TotCSAmt2 = TotCSAmt1 - TotCSAmt;

                // Difference and status cells are written only when both data blocks are shown.
                if (Int32.Parse(QueryParams["filter"].ToString()) != 3 && Int32.Parse(QueryParams["filter"].ToString()) != 4)
                {
                    // Mismatch flags need both sides present and a description other than ok,
                    // ignoring case and surrounding spaces. Each flag is an exact ordinal string
                    // comparison, so "INV-1" against "inv-1" counts as a mismatch.
                    if (YearloopCnt > 0 && YearCnt > 0 && matchLevel.Trim().Trim().ToLower() != "ok")
                    {
                        if (swperiod1GSTN != swperiod1) outval = "Mismatch"; else outval = "";
                        cs = "AH" + Totrw1.ToString();
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                        if (inum1GSTN != inum1) outval = "Mismatch"; else outval = "";
                        cs = "AI" + Totrw1.ToString();
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                        if (uan1GSTN != uph1) outval = "Mismatch"; else outval = "";
                        cs = "AJ" + Totrw1.ToString();
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                        if (idt1GSTN != idt1) outval = "Mismatch"; else outval = "";
                        cs = "AK" + Totrw1.ToString();
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);
                    }
                    else
                    {
                        // Otherwise the four flag cells are written blank for this row.
                        outval = "";
                        cs = "AH" + Totclm.ToString();
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                        cs = "AI" + Totclm.ToString();
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                        cs = "AJ" + Totclm.ToString();
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                        cs = "AK" + Totclm.ToString();
                        print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);
                    }
                    cs = "AL" + Totrw1.ToString();
                    // Each amount difference is shown only when the description is not ok and the
                    // value is nonzero. A matched row or an equal amount therefore leaves a blank
                    // cell. With no GSTR-2B data, matchLevel is empty, which is not ok, so the
                    // negated records amounts appear.
                    if (matchLevel.Trim().Trim().ToLower() != "ok" && TotInvAmt2 != 0) outval = TotInvAmt2.ToString(); else outval = "";
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "AM" + Totrw1.ToString();
                    if (matchLevel.Trim().Trim().ToLower() != "ok" && TotTxvAmt2 != 0) outval = TotTxvAmt2.ToString(); else outval = "";
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "AN" + Totrw1.ToString();
                    if (matchLevel.Trim().Trim().ToLower() != "ok" && totitax2 != 0) outval = totitax2.ToString(); else outval = "";
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "AO" + Totrw1.ToString();
                    if (matchLevel.Trim().Trim().ToLower() != "ok" && TotIAmt2 != 0) outval = TotIAmt2.ToString(); else outval = "";
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "AP" + Totrw1.ToString();
                    if (matchLevel.Trim().Trim().ToLower() != "ok" && TotCAmt2 != 0) outval = TotCAmt2.ToString(); else outval = "";
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "AQ" + Totrw1.ToString();
                    if (matchLevel.Trim().Trim().ToLower() != "ok" && TotSAmt2 != 0) outval = TotSAmt2.ToString(); else outval = "";
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "AR" + Totrw1.ToString();
                    if (matchLevel.Trim().Trim().ToLower() != "ok" && TotCSAmt2 != 0) outval = TotCSAmt2.ToString(); else outval = "";
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "AS" + Totrw1.ToString();
                    outval = "";
                    // The matching criteria text comes from fnMatchLevelText only when both sides
                    // are present, the description is not ok and matchlevelGSTN is non-blank.
                    if (YearloopCnt > 0 && YearCnt > 0 && matchLevel.Trim().Trim().ToLower() != "ok" && nature.Trim() != "") outval = fnMatchLevelText(nature);

                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);

                    cs = "B" + Totrw1.ToString();
                    // The status in column B comes from GetStatusF, using the GSTR-2B description
                    // and the two presence flags.
                    outval = GetStatusF(matchLevel, YearloopCnt, YearCnt);
                    print_excelValueMultiplesheet(ref book, cs, outval, 1, false, sheetno);
                    // Columns 33 to 44 of this row get red text on the Grid6 fill.
                    book.Worksheets[sheetno].Range[Totrw1, 33, Totrw1, 44].Font.Color = Color.Red;
                    book.Worksheets[sheetno].Range[Totrw1, 33, Totrw1, 44].Interior.Color = ColHeadingGrid6;
                }
                // Totclm is advanced only here, once per data row, so each table row occupies
                // exactly one sheet row.
                Totclm++;
            }
        }
    }
}
