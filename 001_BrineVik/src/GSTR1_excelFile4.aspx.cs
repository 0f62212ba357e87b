using System;
using System.Windows.Forms;
using NativeExcel;
using System.Drawing;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using GstReporting;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{



    /// <summary>
    /// Builds the Part-IV sheet: a gray title row, a green spacer band, and a two-row header in
    /// which "Paid through ITC" spans columns E to H over the four tax heads. One row then follows
    /// for each code from 9A to 9H. The row cursor rr only moves forward, so every block is placed
    /// by the running count rather than at fixed row numbers.
    /// </summary>
    public void print_GSTR9PART4_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {
        // Only dtGSTR9 feeds the rows below, but the tables are taken out of ds by position up to
        // Tables[3], so ds must hold at least four tables or the indexing throws.
        DataTable dtotherinfo = ds.Tables[0];
        DataTable dtGSTR9 = ds.Tables[1];
        DataTable dtcomplaince = ds.Tables[2];
        DataTable dtdate = ds.Tables[3];
        string sno;

        // The sheet index is fixed at 4 rather than taken from the sheet Add has just created. The
        // name and every later write reach the new sheet only if the workbook already holds the
        // expected sheets when this runs. print_GSTR9PART3_xls uses 3 in the same way, so Part III
        // has to be built before Part IV.
        int ws = 4;
        int rr = 1;

        //check GSTR9
        int colcnt = 8;
        book.Worksheets.Add();
        book.Worksheets[ws].Name = "Part-IV";



        // Eight columns A to H match colcnt: A holds the serial, B (80 wide) the description, and
        // C to H the amounts. The widths are set through the row 1 cells of each column.
        book.Worksheets[ws].Cells["A1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[ws].Cells["B1"].ColumnWidth = Convert.ToDouble(80);
        book.Worksheets[ws].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[ws].Cells["D1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[ws].Cells["E1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[ws].Cells["F1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[ws].Cells["G1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[ws].Cells["H1"].ColumnWidth = Convert.ToDouble(18);

        //#################################

        sno = "A" + rr;
        // The text goes into A1 first and the span A to H is merged afterwards, so the text sits
        // in the top-left cell of the merged block and shows centred across all eight columns.
        book.Worksheets[ws].Cells[sno].Font.Name = "Arial";
        book.Worksheets[ws].Cells[sno].Font.Size = 12;
        book.Worksheets[ws].Cells[sno].Value = "9. Details of tax paid as declared in returns filed during the financial year";

        book.Worksheets[ws].Cells[sno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[ws].Cells[sno].Font.Bold = true;

        // Colours are applied to the whole row span, not just column A, so the fill covers the
        // entire merged band.
        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Interior.Color = System.Drawing.Color.LightGray;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Merge();

        // Only the four outer edges of the span are drawn, which outlines the merged title as one
        // box with no inner lines.
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rr++;
        //###########################################3
        sno = "A" + rr;
        // The second row is an empty merged band in green. Its white bold font has no text to
        // show, so it acts as a coloured separator between the title and the table header.
        book.Worksheets[ws].Cells[sno].Value = "";
        book.Worksheets[ws].Cells[sno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[ws].Cells[sno].Font.Bold = true;
        book.Worksheets[ws].Cells[sno].Font.Size = 10;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Font.Color = System.Drawing.Color.White;
        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Interior.Color = System.Drawing.Color.MediumSeaGreen;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Merge();

        //########################


        rr++;
        // First header row: five tilde-separated captions paired with five S flags. The fifth
        // caption, "Paid through ITC", sits in column E and is then merged across E to H, so it
        // spans the four tax heads placed under it on the next row.
        set_TableData2(ref book, ref rr, ws, "Sno~Description~Tax Payable~Paid through cash~Paid through ITC", "S~S~S~S~S", true);
        book.Worksheets[ws].Range[rr, 5, rr, colcnt].Merge();
        book.Worksheets[ws].Range[rr, 5, rr, colcnt].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rr++;
        // In the second header row, the four leading empty pieces leave A to D blank under Sno,
        // Description, Tax Payable and Paid through cash. The last four pieces place the tax heads
        // in E to H, and the eight pieces match the eight S flags and colcnt.
        set_TableData2(ref book, ref rr, ws, "~~~~Central Tax~State Tax / UT Tax~Integrated Tax~Cess", "S~S~S~S~S~S~S~S", true);

        // Each of E to H on this row is boxed separately, so the four tax heads read as distinct
        // cells under the merged caption above them.
        book.Worksheets[ws].Cells[rr, 5, rr, 5].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 5, rr, 5].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 5, rr, 5].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 5, rr, 5].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        book.Worksheets[ws].Cells[rr, 6, rr, 6].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 6, rr, 6].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 6, rr, 6].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 6, rr, 6].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        book.Worksheets[ws].Cells[rr, 7, rr, 7].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 7, rr, 7].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 7, rr, 7].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 7, rr, 7].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;


        book.Worksheets[ws].Cells[rr, 8, rr, 8].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 8, rr, 8].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 8, rr, 8].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 8, rr, 8].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;


        // Eight calls, one per code. Each call advances rr by one before writing, so 9A lands on
        // the row after the second header and 9H on the eighth row below it. A code absent from
        // dtGSTR9 still produces a row, with every amount zero.
        print_GSTR9_Point9(ref book, ref rr, ws, dtGSTR9, "9A", "Integrated Tax");
        print_GSTR9_Point9(ref book, ref rr, ws, dtGSTR9, "9B", "Central Tax");
        print_GSTR9_Point9(ref book, ref rr, ws, dtGSTR9, "9C", "State/UT Tax");
        print_GSTR9_Point9(ref book, ref rr, ws, dtGSTR9, "9D", "Cess");
        print_GSTR9_Point9(ref book, ref rr, ws, dtGSTR9, "9E", "Interest");
        print_GSTR9_Point9(ref book, ref rr, ws, dtGSTR9, "9F", "Late fee");
        print_GSTR9_Point9(ref book, ref rr, ws, dtGSTR9, "9G", "Penalty");
        print_GSTR9_Point9(ref book, ref rr, ws, dtGSTR9, "9H", "Other");





    }

    /// <summary>
    /// Writes one Part-IV data row for code pdesc with label z1. It takes the first dtGSTR9 row
    /// whose pdesc column equals the code and reads six amount columns from it; when nothing
    /// matches, every amount stays 0 and the line still appears. rrr is incremented before writing,
    /// so the caller's cursor ends on the row just filled, and anything placed below must step past
    /// it first.
    /// </summary>
    void print_GSTR9_Point9(ref IWorkbook book, ref int rrr, int sheetno, DataTable dtGSTR9, string pdesc, string z1)
    {


        // All six amounts start at zero; camt through paycash copy iamt's initial value only and
        // are not tied to it afterwards.
        decimal iamt = 0;
        decimal camt = iamt;
        decimal samt = iamt;
        decimal csamt = iamt;
        decimal taxpayble = iamt;
        decimal paycash = iamt;

        // The filter is a DataTable expression comparing the pdesc column with a quoted literal;
        // for example, the State/UT Tax line filters on pdesc='9C'.
        string cond = "pdesc='" + pdesc + "'";
        DataRow[] dr = dtGSTR9.Select(cond, "");
        // Only dr[0] is read, so if several rows share the code, the rest are ignored.
        if (dr.Length > 0)
        {
            camt = CDec(dr[0]["camt"].ToString());
            samt = CDec(dr[0]["samt"].ToString());
            iamt = CDec(dr[0]["iamt"].ToString());
            csamt = CDec(dr[0]["csamt"].ToString());
            taxpayble = CDec(dr[0]["taxpayble"].ToString());
            paycash = CDec(dr[0]["paycash"].ToString());




        }

        clspcommon cspcomm = new clspcommon();
        rrr++;
        // The row string starts with an empty piece so Sno stays blank. Then come the label, the
        // tax payable, the amount paid in cash, and the Central, State/UT, Integrated and Cess
        // amounts, matching header columns C to H. The flag string marks the first two pieces S
        // and the six amounts N. Example: for 9B with taxpayble 1500 and paycash 500, the row
        // reads blank, "Central Tax", 1500 and 500 as formatted by FormatAmount, then the four tax
        // amounts.
        set_TableData2(ref book, ref rrr, sheetno, "~" + z1 + "~" + cspcomm.FormatAmount(taxpayble, true) + "~" + cspcomm.FormatAmount(paycash, true) + "~" + cspcomm.FormatAmount(camt, true) + "~" + cspcomm.FormatAmount(samt, true) + "~" + cspcomm.FormatAmount(iamt, true) + "~" + cspcomm.FormatAmount(csamt, true), "S~S~N~N~N~N~N~N", false);



    }

    void print_GSTR9_Point9New(ref IWorkbook book, int rrr, int sheetno, DataTable dtGSTR9, string pdesc, string z1)
    {


        decimal iamt = 0;
        decimal camt = iamt;
        decimal samt = iamt;
        decimal csamt = iamt;
        decimal taxpayble = iamt;
        decimal paycash = iamt;

        string cond = "pdesc='" + pdesc + "'";
        DataRow[] dr = dtGSTR9.Select(cond, "");
        if (dr.Length > 0)
        {
            camt = CDec(dr[0]["camt"].ToString());
            samt = CDec(dr[0]["samt"].ToString());
            iamt = CDec(dr[0]["iamt"].ToString());
            csamt = CDec(dr[0]["csamt"].ToString());
            taxpayble = CDec(dr[0]["taxpayble"].ToString());
            paycash = CDec(dr[0]["paycash"].ToString());




        }

        clspcommon cspcomm = new clspcommon();
        string sno;


        // Column mapping: D tax payable, E paid in cash, F Central, G State/UT, H Integrated, I
        // Cess. For example, with rrr set to 7 the cells written are D7 through I7.
        sno = "D" + rrr;
        book.Worksheets[sheetno].Cells[sno].Value = taxpayble;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        sno = "E" + rrr;
        book.Worksheets[sheetno].Cells[sno].Value = paycash;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        sno = "F" + rrr;
        book.Worksheets[sheetno].Cells[sno].Value = camt;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        sno = "G" + rrr;
        book.Worksheets[sheetno].Cells[sno].Value = samt;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        sno = "H" + rrr;
        book.Worksheets[sheetno].Cells[sno].Value = iamt;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        sno = "I" + rrr;
        book.Worksheets[sheetno].Cells[sno].Value = csamt;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[sno].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;




    }

    /// <summary>
    /// Builds the Part-III sheet with three ITC tables, for sections 6, 7 and 8. Each table has a
    /// gray section title, a green spacer band, a seven-column header and one line per code. Like
    /// Part IV, it uses a fixed sheet index, here 3, so the sheets before it must already exist.
    /// The section 6 block also merges fixed row ranges, so that block cannot move on the sheet
    /// without updating those numbers.
    /// </summary>
    public void print_GSTR9PART3_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {
        // The four tables are read by position, so ds needs at least four of them; only dtGSTR9 is
        // passed to the row writers.
        DataTable dtotherinfo = ds.Tables[0];
        DataTable dtGSTR9 = ds.Tables[1];
        DataTable dtcomplaince = ds.Tables[2];
        DataTable dtdate = ds.Tables[3];
        string sno;
        int ws = 3;
        int rr = 1;

        //check GSTR9
        int colcnt = 7;
        book.Worksheets.Add();
        book.Worksheets[ws].Name = "Part-III";



        // Seven columns A to G match colcnt: the serial, an 80-wide description, then Type and the
        // four tax heads.
        book.Worksheets[ws].Cells["A1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[ws].Cells["B1"].ColumnWidth = Convert.ToDouble(80);
        book.Worksheets[ws].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[ws].Cells["D1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[ws].Cells["E1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[ws].Cells["F1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[ws].Cells["G1"].ColumnWidth = Convert.ToDouble(18);
        //#################################

        sno = "A" + rr;
        // Row 1 carries the overall sheet title and row 2 the section 6 title in a font one point
        // smaller; both are merged across A to G and outlined.
        book.Worksheets[ws].Cells[sno].Font.Name = "Arial";
        book.Worksheets[ws].Cells[sno].Font.Size = 12;
        book.Worksheets[ws].Cells[sno].Value = "Details of ITC for the financial year";

        book.Worksheets[ws].Cells[sno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[ws].Cells[sno].Font.Bold = true;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Interior.Color = System.Drawing.Color.LightGray;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Merge();

        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rr++;
        sno = "A" + rr;
        book.Worksheets[ws].Cells[sno].Font.Name = "Arial";
        book.Worksheets[ws].Cells[sno].Font.Size = 11;
        book.Worksheets[ws].Cells[sno].Value = "6. Details of ITC availed during the financial year ";

        book.Worksheets[ws].Cells[sno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[ws].Cells[sno].Font.Bold = true;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Interior.Color = System.Drawing.Color.LightGray;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Merge();

        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        // rr is 3 here, for the green spacer band; the header then goes on row 4.
        rr++;
        //###########################################3
        sno = "A" + rr;
        book.Worksheets[ws].Cells[sno].Value = "";
        book.Worksheets[ws].Cells[sno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[ws].Cells[sno].Font.Bold = true;
        book.Worksheets[ws].Cells[sno].Font.Size = 10;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Font.Color = System.Drawing.Color.White;
        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Interior.Color = System.Drawing.Color.MediumSeaGreen;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Merge();

        //########################


        rr++;
        // Seven captions and seven S flags, one per column A to G; sections 7 and 8 repeat the
        // same header.
        set_TableData2(ref book, ref rr, ws, "Sno~Description~Type~Central Tax~State Tax / UT Tax~Integrated Tax~Cess", "S~S~S~S~S~S~S", true);

        // Each call passes the data code, a second argument, the Type text, the serial letter, the
        // description and a trailing 0 or 1. Standalone lines such as 6A pass an empty Type and 0,
        // while lines that share a letter and description (the B, C, D and E groups) pass a Type
        // and 1. The 6A description contains Environment.NewLine, so its text is split over two
        // lines in the cell.
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6A", "", "", "A", "Total amount of input tax credit availed through FORM" + System.Environment.NewLine + "GSTR-3B (sum total of Table 4A of FORM GSTR-3B)", 0);
        // bb and catediscr are reassigned before each group, so all calls within a group carry the
        // same letter and description text.
        string bb = "B";
        string catediscr = "Inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs)"; ;
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6BA", "", "Inputs", bb, catediscr,1);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6BB", "", "Capital Goods", bb, catediscr,1);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6BC", "", "Input Services", bb, catediscr,1);

        bb = "C";
        catediscr = "Inward supplies received from unregistered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed";
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6CA", "", "Inputs", bb, catediscr,1);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6CB", "", "Capital Goods", bb, catediscr,1);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6CC", "", "Input Services", bb, catediscr,1);

        bb = "D";
        catediscr = "Inward supplies received from registered persons liable to reverse charge (other than B above) on which tax is paid and ITC availed";

        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6DA", "", "Inputs", bb, catediscr,1);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6DB", "", "Capital Goods", bb, catediscr,1);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6DC", "", "Input Services", bb, catediscr,1);

        bb = "E";
        catediscr = "Import of goods (including supplies from SEZs)";
        // Only the two 6E calls pass a non-empty second argument, "A" and "B". This group has just
        // two lines, Inputs and Capital Goods, with no Input Services line.
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6EA", "A", "Inputs", bb, catediscr,1);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6EB", "B", "Capital Goods", bb, catediscr,1);

        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6F", "", "", "F", "Import of services (excluding inward supplies from SEZs)", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6G", "", "", "G", "Input Tax credit received from ISD", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6H", "", "", "H", "Amount of ITC reclaimed (other than B above) under the provisions of the Act", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6I", "", "", "I", "Sub-total (B to H above)", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6J", "", "", "J", "Difference (I - A above)", 0);

        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6K", "", "", "K", "Transition Credit through TRAN-I (including revisions if any)", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6L", "", "", "L", "Transition Credit through TRAN-II", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6M", "", "", "M", "Any other ITC availed but not specified above", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6N", "", "", "N", "Sub-total (K to M above)", 0);

        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "6O", "", "", "O", "Total ITC availed (I + N above)", 0);



        // These fixed row numbers assume the header is on row 4 and each call above fills one row.
        // That places 6A on row 5, the 6B group on 6–8, 6C on 9–11, 6D on 12–14 and 6E on 15–16.
        // Merging columns A and B over each group shows its letter and description once beside its
        // Type lines. Adding, removing or reordering any row above shifts the data but not these
        // merges.
        book.Worksheets[ws].Range[6, 1, 8, 1].Merge();
        book.Worksheets[ws].Range[6, 1, 8, 1].VerticalAlignment = XlVAlign.xlVAlignCenter;

        book.Worksheets[ws].Range[6, 2, 8, 2].Merge();
        book.Worksheets[ws].Range[6, 2, 8, 2].VerticalAlignment = XlVAlign.xlVAlignCenter;


        book.Worksheets[ws].Range[9, 1, 11, 1].Merge();
        book.Worksheets[ws].Range[9, 1, 11, 1].VerticalAlignment = XlVAlign.xlVAlignCenter;

        book.Worksheets[ws].Range[9, 2, 11, 2].Merge();
        book.Worksheets[ws].Range[9, 2, 11, 2].VerticalAlignment = XlVAlign.xlVAlignCenter;


        book.Worksheets[ws].Range[12, 1, 14, 1].Merge();
        book.Worksheets[ws].Range[12, 1, 14, 1].VerticalAlignment = XlVAlign.xlVAlignCenter;

        book.Worksheets[ws].Range[12, 2, 14, 2].Merge();
        book.Worksheets[ws].Range[12, 2, 14, 2].VerticalAlignment = XlVAlign.xlVAlignCenter;

        book.Worksheets[ws].Range[15, 1, 16, 1].Merge();
        book.Worksheets[ws].Range[15, 1, 16, 1].VerticalAlignment = XlVAlign.xlVAlignCenter;

        book.Worksheets[ws].Range[15, 2, 16, 2].Merge();
        book.Worksheets[ws].Range[15, 2, 16, 2].VerticalAlignment = XlVAlign.xlVAlignCenter;








        // Steps off the row rr points at after 6O before the section 7 title is written, since
        // that title overwrites and merges whatever row it lands on.
        rr++;
        //#################################


        sno = "A" + rr;
        // Section 7 repeats the section block pattern: Arial 11 bold gray title, green band,
        // header, then one call for each code from 7A to 7J.
        book.Worksheets[ws].Cells[sno].Font.Name = "Arial";
        book.Worksheets[ws].Cells[sno].Font.Size = 11;
        book.Worksheets[ws].Cells[sno].Value = "7. Details of ITC Reversed and Ineligible ITC for the financial year";

        book.Worksheets[ws].Cells[sno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[ws].Cells[sno].Font.Bold = true;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Interior.Color = System.Drawing.Color.LightGray;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Merge();

        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rr++;
        //###########################################3
        sno = "A" + rr;
        book.Worksheets[ws].Cells[sno].Value = "";
        book.Worksheets[ws].Cells[sno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[ws].Cells[sno].Font.Bold = true;
        book.Worksheets[ws].Cells[sno].Font.Size = 10;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Font.Color = System.Drawing.Color.White;
        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Interior.Color = System.Drawing.Color.MediumSeaGreen;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Merge();

        //########################


        rr++;
        set_TableData2(ref book, ref rr, ws, "Sno~Description~Type~Central Tax~State Tax / UT Tax~Integrated Tax~Cess", "S~S~S~S~S~S~S", true);


        // Every section 7 line is standalone, so each passes empty second and Type arguments with
        // 0. Unlike section 6, no rows are merged afterwards.
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "7A", "", "", "A", "As per Rule 37", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "7B", "", "", "B", "As per Rule 39", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "7C", "", "", "C", "As per Rule 42", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "7D", "", "", "D", "As per Rule 43", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "7E", "", "", "E", "As per section 17(5)", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "7F", "", "", "F", "Reversal of TRAN-I credit", 0);

        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "7G", "", "", "G", "Reversal of TRAN-II credit", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "7H", "", "", "H", "Other reversals (pl. specify)", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "7I", "", "", "I", "Total ITC Reversed (A to H above)", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "7J", "", "", "J", "Net ITC Available for Utilization (6O - 7I)", 0);



        // Same step as before section 7, keeping the section 8 title off the 7J row.
        rr++;
        //#################################


        sno = "A" + rr;
        // The section 8 title uses the same style as the section 6 and 7 titles: Arial 11, bold,
        // centred, black on light gray, merged across A to G with an outline.
        book.Worksheets[ws].Cells[sno].Font.Name = "Arial";
        book.Worksheets[ws].Cells[sno].Font.Size = 11;
        book.Worksheets[ws].Cells[sno].Value = "8. Other ITC related information";

        book.Worksheets[ws].Cells[sno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[ws].Cells[sno].Font.Bold = true;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Interior.Color = System.Drawing.Color.LightGray;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Merge();

        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[ws].Cells[rr, 1, rr, colcnt].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rr++;
        //###########################################3
        sno = "A" + rr;
        book.Worksheets[ws].Cells[sno].Value = "";
        book.Worksheets[ws].Cells[sno].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[ws].Cells[sno].Font.Bold = true;
        book.Worksheets[ws].Cells[sno].Font.Size = 10;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Font.Color = System.Drawing.Color.White;
        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Interior.Color = System.Drawing.Color.MediumSeaGreen;

        book.Worksheets[ws].Range[rr, 1, rr, colcnt].Merge();

        //########################


        rr++;
        // Section 8 reuses the seven-column header even though every line below passes an empty
        // Type.
        set_TableData2(ref book, ref rr, ws, "Sno~Description~Type~Central Tax~State Tax / UT Tax~Integrated Tax~Cess", "S~S~S~S~S~S~S", true);


        // Eleven standalone lines, one call for each code from 8A to 8K. 8D, 8I and 8K are
        // labelled as derived figures, but this method passes only their codes, like every other
        // line, and does no arithmetic itself.
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "8A", "", "", "A", "ITC as per GSTR-2A (Table 3 & 5 thereof)", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "8B", "", "", "B", "ITC as per sum total of 6(B) and 6(H) above", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "8C", "", "", "C", "ITC on inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs) received during 2017-18 but availed during April to September, 2018", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "8D", "", "", "D", "Difference [A-(B+C)]", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "8E", "", "", "E", "ITC available but not availed (out of D)", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "8F", "", "", "F", "ITC available but ineligible (out of D)", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "8G", "", "", "G", "IGST paid on import of goods (including supplies from SEZ)", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "8H", "", "", "H", "IGST credit availed on import of goods (as per 6(E) above)", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "8I", "", "", "I", "Difference (G-H)", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "8J", "", "", "J", "ITC available but not availed on import of goods (Equal to I)", 0);
        print_GSTR9_Point678(ref book, ref rr, ws, dtGSTR9, "8K", "", "", "K", "Total ITC to be lapsed in current financial year (E + F + J)", 0);







    }
}
