/*
 * Writes one period's block of a GSTR-3B comparison sheet into a NativeExcel workbook. The block
 * has a period heading, a section 3.1 table that sets GSTR-3B outward figures against GSTR-1 (and
 * against amendments when requested), and a section 4 table that sets GSTR-3B figures against rows
 * printed as GSTR-2A, GSTR-2B or GSTR-2(Books). The method filters a DataTable by period and sums
 * the tax columns for each source. It writes the rows through print_excelValueMultiplesheet and
 * moves a row counter that the caller passes by reference. Running differences are kept in page
 * fields (the diff*Cumm_3 set for 3.1 and the diff*Cumm_4 set for 4) that persist between calls,
 * so each Cumulative Difference row depends on the blocks written before it. Query-string values
 * and the page's dsQRPM and dt_cry_forwrd_cumltiv tables steer the labels, the rows used and the
 * carry-forward amounts.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using NativeExcel;
using System.Drawing;

public partial class BrineVik_GSTR1_excelFile2 : System.Web.UI.Page
{
    /// <summary>
    /// Writes the block for one period starting at row rrr of worksheet sheetno, and leaves rrr on
    /// the row where the next block may start. If dt has no row for the period, nothing is written
    /// and rrr is unchanged. Example: a block starting at row 10 with suppy_typ other than out
    /// fills rows 10 to 21, leaves row 22 blank and returns rrr as 23. With out, the amendment row
    /// shifts every later row down by one and rrr returns as 24. maxcol sets how far the header-row
    /// fill and borders reach.
    /// </summary>
    private void print_Gstr3B_SW_Compr_G1Month(ref NativeExcel.IWorkbook book, ref int rrr, int sheetno, System.Data.DataTable dt, int period, int maxcol)
    {

        System.Data.DataRow[] dr1;
        // The filter is built from the integer period, so period 4 gives "period=4". The empty
        // sort string is harmless because the matched rows are only summed.
        dr1 = dt.Select("period=" + period.ToString(), "");

        // Returning here skips the sheet output and every update of the running cumulative fields,
        // so a period without data leaves those figures as the previous block left them.
        if (dr1.Length == 0) return;
        String per;
        // Pads single-digit periods to two digits before they go to getMonthshort: 4 becomes "04"
        // and 11 stays "11".
        if (period < 10) per = "0" + period.ToString(); else per = period.ToString();
        // Stays empty when no branch below assigns it, for example period 7 for a 2020 quarterly
        // filer. Column A of the heading row is then written blank.
        string periodLabel = "";

        // Int32.Parse throws when finyear is missing or not an integer, so the query string must
        // carry it before this method runs.
        int finyear = Int32.Parse(QueryStrings["finyear"]);
        // filopt is compared after ToLower, so "Qtrly" and "qtrly" match. It is dereferenced on
        // every path before 2020 and on the 2020 path outside periods 1 to 3, so it must be
        // present there.
        string qtropt = QueryStrings["filopt"];
        // suppy_typ decides two things: with out, amendment rows are summed and printed; with
        // book, the Book labels are used.
        string bookopt = QueryStrings["suppy_typ"];
        string gstr2ver = "2A";
        // gstr2ver only changes the label of the second row in section 4. Any frmno other than 2B
        // still prints the 2A label.
        if (!string.IsNullOrEmpty(QueryStrings["frmno"])) gstr2ver = QueryStrings["frmno"].ToString();
        // Labels follow three regimes. Before 2020, filopt decides for every period. In 2020,
        // periods 1 to 3 follow Qtr4Opt and the other periods follow filopt. After 2020, each
        // quarter-end period follows its own option flag in row 0 of dsQRPM, and every other
        // period gets a month name. The first else below pairs with the filopt test and the second
        // with finyear < 2020.
        if (finyear < 2020)
            if (qtropt.ToLower() == "qtrly") {
            // A quarterly filer gets a quarter name only on quarter-end periods; any other period
            // leaves periodLabel empty and the heading cell blank.
            if (period == 6) periodLabel = "April-June";
            else if (period == 9) periodLabel = "July-September";

            else if (period == 12) periodLabel = "October-December";
            else if (period == 3) periodLabel = "January-March";

            // For 2017 this runs after the quarter names are set and overrides them: period 7 gets
            // July, and period 9 gets August-September instead of July-September.
            if (finyear == 2017) {
                if (period == 7) periodLabel = "July";
                else if (period == 9) periodLabel = "August-September";
            }
        }
        else
            periodLabel = getMonthshort(per);
        else
            if (finyear == 2020) {
            if (period >= 1 && period <= 3) {
                // Periods 1, 2 and 3 of 2020 all read the same Qtr4Opt flag, so with Q each of
                // them is headed January-March. ToUpper makes q and Q equivalent.
                if (dsQRPM.Tables[0].Rows[0]["Qtr4Opt"].ToString().ToUpper() == "Q") periodLabel = "January-March";
                else
                    periodLabel = getMonthshort(per);
            } else if (qtropt.ToLower() == "qtrly") {
                // Only quarter-end periods get a name on this branch. Other periods of a 2020
                // quarterly filer keep the empty label.
                if (period == 6) periodLabel = "April-June";
                else if (period == 9) periodLabel = "July-September";
                else if (period == 12) periodLabel = "October-December";
            } else
                periodLabel = getMonthshort(per);
        } else {
            // Each quarter-end period checks its own flag in the first row of dsQRPM, so that
            // table must have at least one row on this path. Example: period 9 with Qtr2Opt equal
            // to Q prints July-September, while any other value prints getMonthshort("09").
            if (period == 6) {
                if ( dsQRPM.Tables[0].Rows[0]["Qtr1Opt"].ToString().ToUpper()=="Q") periodLabel = "April-June"; else
                periodLabel = getMonthshort(per);
            } else if (period == 9) {
                if (dsQRPM.Tables[0].Rows[0]["Qtr2Opt"].ToString().ToUpper() == "Q") periodLabel = "July-September"; else 
                periodLabel = getMonthshort(per);
            } else if (period == 12) {
                if (dsQRPM.Tables[0].Rows[0]["Qtr3Opt"].ToString().ToUpper() == "Q") periodLabel = "October-December";
                else
                    periodLabel = getMonthshort(per);
            } else if (period == 3) {
                // Period 3 reads Qtr4Opt, the same flag the 2020 branch uses for periods 1 to 3.
                if (dsQRPM.Tables[0].Rows[0]["Qtr4Opt"].ToString().ToUpper() == "Q") periodLabel = "January-March"; else periodLabel = getMonthshort(per);
            } else
                periodLabel = getMonthshort(per);


        }
        // The period heading goes in column A: bold white Arial 10 on the ColHeading fill, with no
        // merge.
        string celval = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells[celval].Font.Name = "Arial";
        book.Worksheets[sheetno].Cells[celval].Font.Size = (10);
        book.Worksheets[sheetno].Cells[celval].Value = periodLabel;
        book.Worksheets[sheetno].Cells[celval].Font.Bold = true;
        book.Worksheets[sheetno].Cells[celval].Font.Color = Color.White;
        book.Worksheets[sheetno].Cells[celval].Interior.Color = this.ColHeading;
        // rrr is a ref parameter, so every increment is visible to the caller. Each row of the
        // block moves it down by exactly one.
        rrr = rrr + (1);

        celval = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells[celval].Font.Name = "Arial";
        book.Worksheets[sheetno].Cells[celval].Font.Size = (10);
        book.Worksheets[sheetno].Cells[celval].Value = "3.1 Details of Outward Supplies";
        book.Worksheets[sheetno].Cells[celval].Font.Bold = true;
        // The section title is merged over columns A to F whatever maxcol is.
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 6].Merge();

        rrr = rrr + (1);

        // Header row for the 3.1 table: columns A to G each get a bold centred caption and a thin
        // border on all four sides. Section 4 reuses these captions and gets no header row of its
        // own.
        celval = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells[celval].Value = "Total As Per..";
        book.Worksheets[sheetno].Cells[celval].Font.Bold = true;
        book.Worksheets[sheetno].Cells[celval].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;


        celval = "B" + rrr.ToString();
        book.Worksheets[sheetno].Cells[celval].Value = "Total Taxable Value";
        book.Worksheets[sheetno].Cells[celval].Font.Bold = true;
        book.Worksheets[sheetno].Cells[celval].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;


        celval = "C" + rrr.ToString();
        book.Worksheets[sheetno].Cells[celval].Value = "IGST";
        book.Worksheets[sheetno].Cells[celval].Font.Bold = true;
        book.Worksheets[sheetno].Cells[celval].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;


        celval = "D" + rrr.ToString();
        book.Worksheets[sheetno].Cells[celval].Value = "CGST";
        book.Worksheets[sheetno].Cells[celval].Font.Bold = true;
        book.Worksheets[sheetno].Cells[celval].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;


        celval = "E" + rrr.ToString();
        book.Worksheets[sheetno].Cells[celval].Value = "SGST";
        book.Worksheets[sheetno].Cells[celval].Font.Bold = true;
        book.Worksheets[sheetno].Cells[celval].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;


        celval = "F" + rrr.ToString();
        book.Worksheets[sheetno].Cells[celval].Value = "CESS";
        book.Worksheets[sheetno].Cells[celval].Font.Bold = true;
        book.Worksheets[sheetno].Cells[celval].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Font.Bold = true;





        // Wrapping, the grid fill and the borders over columns 1 to maxcol are applied here and
        // again after column G is captioned. Column G gets the fill only when maxcol is at least
        // 7.
        book.Worksheets[sheetno].Range[rrr, 1, rrr, maxcol].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, maxcol].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, maxcol].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, maxcol].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, maxcol].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, maxcol].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;


        celval = "G" + rrr.ToString();
        book.Worksheets[sheetno].Cells[celval].Value = "GST Total";
        book.Worksheets[sheetno].Cells[celval].Font.Bold = true;
        book.Worksheets[sheetno].Cells[celval].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[celval].Font.Bold = true;

        book.Worksheets[sheetno].Range[rrr, 1, rrr, maxcol].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, maxcol].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, maxcol].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, maxcol].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, maxcol].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, maxcol].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;

        // Five groups of sums, each holding one taxable value and four tax amounts. They are:
        // GSTR3B rows with 3B3_1, GSTR1 rows with 3B3_1, GSTR1Amend rows with 3B3_1, GSTR3B rows
        // with 3B4_C, and GSTR1 rows with 3B4_C.
        decimal tot_3B;
        decimal igst_3B = new decimal(0);
        decimal cgst_3B = new decimal(0);
        decimal sgst_3B = new decimal(0);
        decimal cess_3B = new decimal(0);
        decimal tot_amend;
        decimal igst_amend = new decimal(0);
        decimal cgst_amend = new decimal(0);
        decimal sgst_amend = new decimal(0);
        decimal cess_amend = new decimal(0);
        decimal tot_1;
        decimal igst_1 = new decimal(0);
        decimal cgst_1 = new decimal(0);
        decimal sgst_1 = new decimal(0);
        decimal cess_1 = new decimal(0);
        decimal tot_3B_2b;
        decimal igst_3B_2b = new decimal(0);
        decimal cgst_3B_2b = new decimal(0);
        decimal sgst_3B_2b = new decimal(0);
        decimal cess_3B_2b = new decimal(0);
        decimal tot_2;
        decimal igst_2 = new decimal(0);
        decimal cgst_2 = new decimal(0);
        decimal sgst_2 = new decimal(0);
        decimal cess_2 = new decimal(0);
        // Despite the names, tot_txval3B, tot_txval1, tot_amend_gst, tot_amend_gst2 and
        // tot_txval3B2b hold the column G totals, which are the sum of the four tax amounts and
        // not a taxable value.
        decimal tot_txval3B = new decimal(0);
        decimal tot_txval1 = new decimal(0);
        decimal tot_amend_gst = new decimal(0);
        decimal tot_txval3B2b = new decimal(0);
        decimal tot_amend_gst2 = new decimal(0);

        tot_3B = 0; igst_3B = 0; cgst_3B = 0; sgst_3B = 0; cess_3B = 0;
        tot_1 = 0; igst_1 = 0; cgst_1 = 0; sgst_1 = 0; cess_1 = 0;
        tot_amend = 0; igst_amend = 0; cgst_amend = 0; sgst_amend = 0; cess_amend = 0;

        tot_3B_2b = 0; igst_3B_2b = 0; cgst_3B_2b = 0; sgst_3B_2b = 0; cess_3B_2b = 0;
        tot_2 = 0; igst_2 = 0; cgst_2 = 0; sgst_2 = 0; cess_2 = 0;

        // Each row is tested against all five pointnm and mst_id pairs independently. A row that
        // matches none is ignored, and several matching rows for the same period are added
        // together. CDec receives the cell text of each of the five amount columns.
        for (int i = 0; i < dr1.Length; i++)
        {
            if (dr1[i]["pointnm"].ToString() == "GSTR3B" && dr1[i]["mst_id"].ToString() == "3B3_1")
            {
                tot_3B = tot_3B + CDec(dr1[i]["tot_txval"].ToString());
                igst_3B = igst_3B + CDec(dr1[i]["igst"].ToString());
                cgst_3B = cgst_3B + CDec(dr1[i]["cgst"].ToString());
                sgst_3B = sgst_3B + CDec(dr1[i]["sgst"].ToString());
                cess_3B = cess_3B + CDec(dr1[i]["cess"].ToString());

            }
            if (dr1[i]["pointnm"].ToString() == "GSTR1" && dr1[i]["mst_id"].ToString() == "3B3_1")
            {
                tot_1 = tot_1 + CDec(dr1[i]["tot_txval"].ToString());
                igst_1 = igst_1 + CDec(dr1[i]["igst"].ToString());
                cgst_1 = cgst_1 + CDec(dr1[i]["cgst"].ToString());
                sgst_1 = sgst_1 + CDec(dr1[i]["sgst"].ToString());
                cess_1 = cess_1 + CDec(dr1[i]["cess"].ToString());
            }

            // Amendment rows are summed only when suppy_typ is out. Otherwise the amend sums stay
            // zero, and the difference below reduces to GSTR-3B minus GSTR-1.
            if (bookopt == "out" && dr1[i]["pointnm"].ToString() == "GSTR1Amend" && dr1[i]["mst_id"].ToString() == "3B3_1")
            {
                tot_amend = tot_amend + CDec(dr1[i]["tot_txval"].ToString());
                igst_amend = igst_amend + CDec(dr1[i]["igst"].ToString());
                cgst_amend = cgst_amend + CDec(dr1[i]["cgst"].ToString());
                sgst_amend = sgst_amend + CDec(dr1[i]["sgst"].ToString());
                cess_amend = cess_amend + CDec(dr1[i]["cess"].ToString());

            }

            // The 3B4_C sums feed only section 4. The GSTR1 rows for this mst_id are the figures
            // printed under the GSTR-2A, GSTR-2B or GSTR-2(Books) label.
            if (dr1[i]["pointnm"].ToString() == "GSTR3B" && dr1[i]["mst_id"].ToString() == "3B4_C")
            {
                tot_3B_2b = tot_3B_2b + CDec(dr1[i]["tot_txval"].ToString());
                igst_3B_2b = igst_3B_2b + CDec(dr1[i]["igst"].ToString());
                cgst_3B_2b = cgst_3B_2b + CDec(dr1[i]["cgst"].ToString());
                sgst_3B_2b = sgst_3B_2b + CDec(dr1[i]["sgst"].ToString());
                cess_3B_2b = cess_3B_2b + CDec(dr1[i]["cess"].ToString());
            }

            if (dr1[i]["pointnm"].ToString() == "GSTR1" && dr1[i]["mst_id"].ToString() == "3B4_C")
            {
                tot_2 = tot_2 + CDec(dr1[i]["tot_txval"].ToString());
                igst_2 = igst_2 + CDec(dr1[i]["igst"].ToString());
                cgst_2 = cgst_2 + CDec(dr1[i]["cgst"].ToString());
                sgst_2 = sgst_2 + CDec(dr1[i]["sgst"].ToString());
                cess_2 = cess_2 + CDec(dr1[i]["cess"].ToString());
            }

        }




        // The column G totals leave out the taxable value. Example: igst 100, cgst 50, sgst 50 and
        // cess 10 give 210.
        tot_amend_gst = igst_amend + cgst_amend + sgst_amend + cess_amend;
        tot_txval3B = igst_3B + cgst_3B + sgst_3B + cess_3B;
        tot_txval1 = igst_1 + cgst_1 + sgst_1 + cess_1;
        tot_amend_gst2 = igst_2 + cgst_2 + sgst_2 + cess_2;
        tot_txval3B2b = igst_3B_2b + cgst_3B_2b + sgst_3B_2b + cess_3B_2b;

        celval = "";




        // Steps past the header row to the first data row of the 3.1 table.
        rrr = rrr + (1);

        // celval first holds the cell address and is then replaced by the text to write. The
        // address actually used is built again inside the call. The fourth argument is 0 for
        // column A captions and 1 for amount columns throughout the method.
        celval = "A" + rrr.ToString();
        celval = "GSTR-3B";
        print_excelValueMultiplesheet(ref book, "A" + rrr.ToString(), celval, 0, false, sheetno);

        celval = "B" + rrr.ToString();
        // The ####0.00 format prints two decimals with at least one integer digit and no thousands
        // separator. Example: 1234.5 gives 1234.50 and -7 gives -7.00.
        celval = tot_3B.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "B" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "C" + rrr.ToString();
        celval = igst_3B.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "C" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "D" + rrr.ToString();
        celval = cgst_3B.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "D" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "E" + rrr.ToString();
        celval = sgst_3B.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "E" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "F" + rrr.ToString();
        celval = cess_3B.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "F" + rrr.ToString(), celval, 1, false, sheetno);
        celval = "G" + rrr.ToString();
        celval = tot_txval3B.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "G" + rrr.ToString(), celval, 1, false, sheetno);
        //gSTR-1 

        rrr = rrr + (1);

        celval = "A" + rrr.ToString();
        // With suppy_typ book, the second row is captioned as book figures. The sums themselves
        // still come from the GSTR1 rows.
        celval = (bookopt == "book") ? "GSTR-1(Book)" : "GSTR-1";
        print_excelValueMultiplesheet(ref book, "A" + rrr.ToString(), celval, 0, false, sheetno);

        celval = "B" + rrr.ToString();
        celval = tot_1.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "B" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "C" + rrr.ToString();
        celval = igst_1.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "C" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "D" + rrr.ToString();
        celval = cgst_1.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "D" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "E" + rrr.ToString();
        celval = sgst_1.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "E" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "F" + rrr.ToString();
        celval = cess_1.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "F" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "G" + rrr.ToString();
        celval = tot_txval1.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "G" + rrr.ToString(), celval, 1, false, sheetno);


        // This row, and therefore one extra sheet row in the block, appears only for out, which
        // matches the condition on the amendment sums.
        if (bookopt == "out")
        {
            rrr = rrr + (1);

            celval = "A" + rrr.ToString();
            celval = "GSTR-1 Amend(Difference)";
            print_excelValueMultiplesheet(ref book, "A" + rrr.ToString(), celval, 0, false, sheetno);

            celval = "B" + rrr.ToString();
            celval = tot_amend.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, "B" + rrr.ToString(), celval, 1, false, sheetno);

            celval = "C" + rrr.ToString();
            celval = igst_amend.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, "C" + rrr.ToString(), celval, 1, false, sheetno);

            celval = "D" + rrr.ToString();
            celval = cgst_amend.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, "D" + rrr.ToString(), celval, 1, false, sheetno);

            celval = "E" + rrr.ToString();
            celval = sgst_amend.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, "E" + rrr.ToString(), celval, 1, false, sheetno);

            celval = "F" + rrr.ToString();
            celval = cess_amend.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, "F" + rrr.ToString(), celval, 1, false, sheetno);

            celval = "G" + rrr.ToString();
            celval = tot_amend_gst.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, "G" + rrr.ToString(), celval, 1, false, sheetno);
        }

        decimal dif1 = new decimal(0);
        decimal dif2 = new decimal(0);
        decimal dif3 = new decimal(0);
        decimal dif4 = new decimal(0);
        decimal dif5 = new decimal(0);
        decimal dif6 = new decimal(0);
        // The dif numbers run opposite to the columns: dif6 is B (taxable value), dif5 is C, dif4
        // is D, dif3 is E, dif2 is F and dif1 is G. Example: tot_3B 1000, tot_1 900 and tot_amend
        // 50 give dif6 = 50.
        dif6 = tot_3B - (tot_1 + tot_amend);
        dif5 = igst_3B - (igst_1 + igst_amend);
        dif4 = cgst_3B - (cgst_1 + cgst_amend);
        dif3 = sgst_3B - (sgst_1 + sgst_amend);
        dif2 = cess_3B - (cess_1 + cess_amend);
        dif1 = tot_txval3B - (tot_txval1 + tot_amend_gst);

        rrr = rrr + (1);


        celval = "A" + rrr.ToString();
        // For book the caption is shortened. The formula is the same, with amend sums of zero.
        celval = (bookopt == "book") ? "Difference" : "(3B - (GSTR-1 + Amend)) Difference";
        print_excelValueMultiplesheet(ref book, "A" + rrr.ToString(), celval, 0, false, sheetno);
        // Column A of the difference row is right-aligned and red, and each amount cell below is
        // turned red after it is written.
        book.Worksheets[sheetno].Cells["A" + rrr.ToString()].HorizontalAlignment = XlHAlign.xlHAlignRight;
        book.Worksheets[sheetno].Cells["A" + rrr.ToString()].Font.Color = Color.Red;

        celval = "B" + rrr.ToString();
        celval = dif6.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "B" + rrr.ToString(), celval, 1, false, sheetno);
        book.Worksheets[sheetno].Cells["B" + rrr.ToString()].Font.Color = Color.Red;


        celval = "C" + rrr.ToString();
        celval = dif5.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "C" + rrr.ToString(), celval, 1, false, sheetno);
        book.Worksheets[sheetno].Cells["C" + rrr.ToString()].Font.Color = Color.Red;

        celval = "D" + rrr.ToString();
        celval = dif4.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "D" + rrr.ToString(), celval, 1, false, sheetno);
        book.Worksheets[sheetno].Cells["D" + rrr.ToString()].Font.Color = Color.Red;

        celval = "E" + rrr.ToString();
        celval = dif3.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "E" + rrr.ToString(), celval, 1, false, sheetno);
        book.Worksheets[sheetno].Cells["E" + rrr.ToString()].Font.Color = Color.Red;


        celval = "F" + rrr.ToString();
        celval = dif2.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "F" + rrr.ToString(), celval, 1, false, sheetno);
        book.Worksheets[sheetno].Cells["F" + rrr.ToString()].Font.Color = Color.Red;

        celval = "G" + rrr.ToString();
        celval = dif1.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "G" + rrr.ToString(), celval, 1, false, sheetno);
        book.Worksheets[sheetno].Cells["G" + rrr.ToString()].Font.Color = Color.Red;
        // Holds the column G sum of the four carry-forward tax amounts. Section 4 reuses it, and
        // there it keeps the row 0 sum when dt_cry_forwrd_cumltiv has only one row.
        decimal igst_1b=new decimal(0);


        // status_prevpick comes from the first row of dt_cry_forwrd_cumltiv. An empty table, or a
        // value that Convert.ToInt16 cannot handle (the catch absorbs the exception), leaves it at
        // 0 and turns off both carry-forward steps below.
        int status_prevpick = 0;
        if (dt_cry_forwrd_cumltiv.Rows.Count > 0)
        {
            try
            {
                status_prevpick = Convert.ToInt16(dt_cry_forwrd_cumltiv.Rows[0]["status_prevpick"]);
            }
            catch (Exception)
            {
                status_prevpick = 0;
            }
        }
        // With status_prevpick equal to 1, row 0 of dt_cry_forwrd_cumltiv supplies the opening
        // amounts for the 3.1 running figures and row 1 supplies those for section 4. The amounts
        // are added only in the period 3 block, so other periods read them but add nothing.
        if (status_prevpick == 1)
        {
            decimal igst_1b_cum = new decimal(0);
            decimal cgst_1b_cum= new decimal(0);
            decimal sgst_1b_cum= new decimal(0);
            decimal cess_1b_cum = new decimal(0);
            decimal tot_1b_cum = new decimal(0);


            igst_1b_cum = new decimal(0);
            cgst_1b_cum = new decimal(0);
            sgst_1b_cum = new decimal(0);
            cess_1b_cum = new decimal(0);
            tot_1b_cum = new decimal(0);


            if (dt_cry_forwrd_cumltiv.Rows.Count > 0)
            {
                // Here the cell objects go straight to CDec, whereas the main loop passes cell
                // text.
                tot_1b_cum = CDec(dt_cry_forwrd_cumltiv.Rows[0]["tot_txval"]);
                igst_1b_cum = CDec(dt_cry_forwrd_cumltiv.Rows[0]["igst"]);
                cgst_1b_cum = CDec(dt_cry_forwrd_cumltiv.Rows[0]["cgst"]);
                sgst_1b_cum = CDec(dt_cry_forwrd_cumltiv.Rows[0]["sgst"]);
                cess_1b_cum = CDec(dt_cry_forwrd_cumltiv.Rows[0]["cess"]);
                igst_1b = igst_1b_cum +  cgst_1b_cum +  sgst_1b_cum +  cess_1b_cum;
                
            }
            // The carry-forward is added before the Cumulative Difference row is printed, so it
            // shows in period 3's own block. Example: diff2Cumm_3 at 0 plus an igst carry-forward
            // of 40 prints 40 in column C.
            if (period == 3)
            {
                diff1Cumm_3 = diff1Cumm_3 + tot_1b_cum;
                diff2Cumm_3 = diff2Cumm_3 + igst_1b_cum;
                diff3Cumm_3 = diff3Cumm_3 + cgst_1b_cum;
                diff4Cumm_3 = diff4Cumm_3 + sgst_1b_cum;
                diff5Cumm_3 = diff5Cumm_3 + cess_1b_cum;
                diff6Cumm_3 = diff6Cumm_3 + igst_1b;
            }

        }
        // The G cumulative is always rebuilt as the sum of the C to F running figures just before
        // printing, so any amount added to it separately above does not survive.
        diff6Cumm_3 = diff2Cumm_3 + diff3Cumm_3 + diff4Cumm_3 + diff5Cumm_3;


        // The cumulative row prints the running figures as they stood on entry, plus any period 3
        // carry-forward. This period's difference is not yet included.
        rrr = rrr + (1);
        celval = "A" + rrr.ToString();
        celval = "Cumulative Difference";
        print_excelValueMultiplesheet(ref book, "A" + rrr.ToString(), celval, 0, false, sheetno);
        book.Worksheets[sheetno].Cells["A" + rrr.ToString()].HorizontalAlignment = XlHAlign.xlHAlignRight;
        book.Worksheets[sheetno].Cells["A" + rrr.ToString()].Font.Color = Color.Red;

        celval = "B" + rrr.ToString();
        celval = diff1Cumm_3.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "B" + rrr.ToString(), celval, 1, false, sheetno);


        celval = "C" + rrr.ToString();
        celval = diff2Cumm_3.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "C" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "D" + rrr.ToString();
        celval = diff3Cumm_3.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "D" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "E" + rrr.ToString();
        celval = diff4Cumm_3.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "E" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "F" + rrr.ToString();
        celval = diff5Cumm_3.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "F" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "G" + rrr.ToString();
        celval = diff6Cumm_3.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "G" + rrr.ToString(), celval, 1, false, sheetno);


        // This period's difference is folded in only after printing, and it is subtracted.
        // Example: with the C figure at 0 and dif5 of 100, this block prints 0 and hands on -100.
        // The next block prints -100 and, with its own dif5 of 50, hands on -150. The order of
        // calls therefore decides what each cumulative row shows.
        diff1Cumm_3 = diff1Cumm_3 - dif6;
        diff2Cumm_3 = diff2Cumm_3 - dif5;
        diff3Cumm_3 = diff3Cumm_3 - dif4;
        diff4Cumm_3 = diff4Cumm_3 - dif3;
        diff5Cumm_3 = diff5Cumm_3 - dif2;
        diff6Cumm_3 = diff6Cumm_3 - dif1;



        // Section 4 starts directly with a merged title row (A to F) and no caption row of its
        // own.
        rrr = rrr + (1);

        celval = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells[celval].Font.Name = "Arial";
        book.Worksheets[sheetno].Cells[celval].Font.Size = (10);
        book.Worksheets[sheetno].Cells[celval].Value = "4 Eligible ITC";
        book.Worksheets[sheetno].Cells[celval].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 6].Merge();

        rrr = rrr + (1);

        celval = "A" + rrr.ToString();
        celval = "GSTR-3B";
        print_excelValueMultiplesheet(ref book, "A" + rrr.ToString(), celval, 0, false, sheetno);

        celval = "B" + rrr.ToString();
        celval = tot_3B_2b.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "B" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "C" + rrr.ToString();
        celval = igst_3B_2b.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "C" + rrr.ToString(), celval, 1, false, sheetno);


        celval = "D" + rrr.ToString();
        celval = cgst_3B_2b.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "D" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "E" + rrr.ToString();
        celval = sgst_3B_2b.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "E" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "F" + rrr.ToString();
        celval = cess_3B_2b.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "F" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "G" + rrr.ToString();
        celval = tot_txval3B2b.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "G" + rrr.ToString(), celval, 1, false, sheetno);


        rrr = rrr + (1);

        celval = "A" + rrr.ToString();
        // With book, the label is GSTR-2(Books) whichever form frmno names. Otherwise 2B selects
        // GSTR-2B and anything else selects GSTR-2A.
        if (gstr2ver == "2B")
            celval = (bookopt == "book") ? "GSTR-2(Books)" : "GSTR-2B";
        else
            celval = (bookopt == "book") ? "GSTR-2(Books)" : "GSTR-2A";
        print_excelValueMultiplesheet(ref book, "A" + rrr.ToString(), celval, 0, false, sheetno);


        celval = "B" + rrr.ToString();
        celval = tot_2.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "B" + rrr.ToString(), celval, 1, false, sheetno);


        celval = "C" + rrr.ToString();
        celval = igst_2.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "C" + rrr.ToString(), celval, 1,false, sheetno);


        celval = "D" + rrr.ToString();
        celval = cgst_2.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "D" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "E" + rrr.ToString();
        celval = sgst_2.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "E" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "F" + rrr.ToString();
        celval = cess_2.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "F" + rrr.ToString(), celval, 1, false, sheetno);


        celval = "G" + rrr.ToString();
        celval = tot_amend_gst2.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "G" + rrr.ToString(), celval, 1, false, sheetno);


        // The section 4 difference has no amendment term. It is GSTR-3B minus the second source,
        // column by column. Example: igst_3B_2b 500 and igst_2 450 give dif5 = 50.
        dif6 = tot_3B_2b - (tot_2);
        dif5 = igst_3B_2b - (igst_2);
        dif4 = cgst_3B_2b - (cgst_2);
        dif3 = sgst_3B_2b - (sgst_2);
        dif2 = cess_3B_2b - (cess_2);
        dif1 = tot_txval3B2b - (tot_amend_gst2);

        rrr = rrr + (1);

        celval = "A" + rrr.ToString();
        celval = "Difference" ;
        print_excelValueMultiplesheet(ref book, "A" + rrr.ToString(), celval, 0, false, sheetno);
        book.Worksheets[sheetno].Cells["A" + rrr.ToString()].HorizontalAlignment = XlHAlign.xlHAlignRight;
        book.Worksheets[sheetno].Cells["A" + rrr.ToString()].Font.Color = Color.Red;

        celval = "B" + rrr.ToString();
        celval = dif6.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "B" + rrr.ToString(), celval, 1, false, sheetno);
        book.Worksheets[sheetno].Cells["B" + rrr.ToString()].Font.Color = Color.Red;


        celval = "C" + rrr.ToString();
        celval = dif5.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "C" + rrr.ToString(), celval, 1, false, sheetno);
        book.Worksheets[sheetno].Cells["C" + rrr.ToString()].Font.Color = Color.Red;

        celval = "D" + rrr.ToString();
        celval = dif4.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "D" + rrr.ToString(), celval, 1, false, sheetno);
        book.Worksheets[sheetno].Cells["D" + rrr.ToString()].Font.Color = Color.Red;

        celval = "E" + rrr.ToString();
        celval = dif3.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "E" + rrr.ToString(), celval, 1, false, sheetno);
        book.Worksheets[sheetno].Cells["E" + rrr.ToString()].Font.Color = Color.Red;


        celval = "F" + rrr.ToString();
        celval = dif2.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "F" + rrr.ToString(), celval, 1, false, sheetno);
        book.Worksheets[sheetno].Cells["F" + rrr.ToString()].Font.Color = Color.Red;


        celval = "G" + rrr.ToString();
        celval = dif1.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "G" + rrr.ToString(), celval, 1, false, sheetno);
        book.Worksheets[sheetno].Cells["G" + rrr.ToString()].Font.Color = Color.Red;

        // Uses the same carry-forward scheme as section 3.1 but reads row 1, and only when the
        // table has at least two rows. With a single row, the section 4 amounts stay zero.
        if (status_prevpick == 1)
        {
            decimal igst2_1b_cum = new decimal(0);
            decimal cgst2_1b_cum= new decimal(0);
            decimal sgst2_1b_cum = new decimal(0);
            decimal cess2_1b_cum = new decimal(0);
            decimal tot2_1b_cum = new decimal(0);


            igst2_1b_cum = new decimal(0);
                cgst2_1b_cum = new decimal(0);
                sgst2_1b_cum = new decimal(0);
                cess2_1b_cum = new decimal(0);
                tot2_1b_cum = new decimal(0);

                if (dt_cry_forwrd_cumltiv.Rows.Count > 1)
                {
                    tot2_1b_cum = CDec(dt_cry_forwrd_cumltiv.Rows[1]["tot_txval"]);
                    igst2_1b_cum = CDec(dt_cry_forwrd_cumltiv.Rows[1]["igst"]);
                    cgst2_1b_cum = CDec(dt_cry_forwrd_cumltiv.Rows[1]["cgst"]);
                    sgst2_1b_cum = CDec(dt_cry_forwrd_cumltiv.Rows[1]["sgst"]);
                    cess2_1b_cum = CDec(dt_cry_forwrd_cumltiv.Rows[1]["cess"]);
                    igst_1b = igst2_1b_cum + cgst2_1b_cum + sgst2_1b_cum + cess2_1b_cum;

                }
                if (period == 3)
                {
                    diff1Cumm_4 = diff1Cumm_4 + tot2_1b_cum;
                    diff2Cumm_4 = diff2Cumm_4 + igst2_1b_cum;
                    diff3Cumm_4 = diff3Cumm_4 + cgst2_1b_cum;
                    diff4Cumm_4 = diff4Cumm_4 + sgst2_1b_cum;
                    diff5Cumm_4 = diff5Cumm_4 + cess2_1b_cum;
                    diff6Cumm_4 = diff6Cumm_4 + igst_1b;
                }

                
            }
            // As in section 3.1, the G running figure is rebuilt from the C to F figures before it
            // is printed.
            diff6Cumm_4 = diff2Cumm_4 + diff3Cumm_4 + diff4Cumm_4 + diff5Cumm_4;
        // As in section 3.1, these figures are printed before this period's section 4 difference
        // is folded in.
        rrr = rrr + (1);
        celval = "A" + rrr.ToString();
        celval = "Cumulative Difference";
        print_excelValueMultiplesheet(ref book, "A" + rrr.ToString(), celval, 0, false, sheetno);
        book.Worksheets[sheetno].Cells["A" + rrr.ToString()].HorizontalAlignment = XlHAlign.xlHAlignRight;
        book.Worksheets[sheetno].Cells["A" + rrr.ToString()].Font.Color = Color.Red;

        celval = "B" + rrr.ToString();
        celval = diff1Cumm_4.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "B" + rrr.ToString(), celval, 1, false, sheetno);


        celval = "C" + rrr.ToString();
        celval = diff2Cumm_4.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "C" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "D" + rrr.ToString();
        celval = diff3Cumm_4.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "D" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "E" + rrr.ToString();
        celval = diff4Cumm_4.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "E" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "F" + rrr.ToString();
        celval = diff5Cumm_4.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "F" + rrr.ToString(), celval, 1, false, sheetno);

        celval = "G" + rrr.ToString();
        celval = diff6Cumm_4.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, "G" + rrr.ToString(), celval, 1, false, sheetno);





        // Two increments: the first leaves the cumulative row and the second leaves one blank row.
        // rrr then points where the next block's heading will go.
        rrr = rrr + (1);

        rrr = rrr + (1);



        // Subtracts this period's section 4 difference from the running figures that the next
        // block will print, in the same way as section 3.1.
        diff1Cumm_4 = diff1Cumm_4 - dif6;
        diff2Cumm_4 = diff2Cumm_4 - dif5;
        diff3Cumm_4 = diff3Cumm_4 - dif4;
        diff4Cumm_4 = diff4Cumm_4 - dif3;
        diff5Cumm_4 = diff5Cumm_4 - dif2;
        diff6Cumm_4 = diff6Cumm_4 - dif1;
    }
}
