/*
 * Writes the GSTR-9 Part-VI "Other Information" sheet, covering points 15 to 19, into a
 * NativeExcel workbook. print_GSTR9PART6_xls lays the sheet out from top to bottom with one row
 * cursor, rr, which it passes by ref into every helper it calls, so each section starts where the
 * previous one stopped. The point 15, 16 and 19 figures come from a summary table filtered by a
 * pdesc code, with one lookup for each printed row. Points 17 and 18 loop over their own tables
 * and add a totals row. The row helpers turn each lookup into a tilde-separated value string plus
 * a matching tilde-separated type string and pass both to set_TableData2. The two New variants
 * instead put raw decimals at fixed cell addresses and do not move any cursor.
 */
using GstReporting;
using GSTRJson;
using Ionic.Zip;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using NativeExcel;
using Newtonsoft.Json;
using System.Drawing;



public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Builds the "Part-VI" sheet from four tables in ds. Tables[1] holds the summary rows keyed by
    /// pdesc. Tables[2] feeds point 17 (outward) and Tables[3] feeds point 18 (inward).
    /// Sections are stacked one below another in a single pass, so their order
    /// sets the layout.
    /// </summary>
    public void print_GSTR9PART6_xls(ref NativeExcel.IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {
        // All four table lookups run before anything is written, so a DataSet with fewer than four
        // tables throws before the sheet is even added. This holds even when point 17 or 18 has no
        // data rows.
        DataTable dt = ds.Tables[0];
        DataTable dtGSTR9 = ds.Tables[1];
        DataTable dtPoint17 = ds.Tables[2];
        DataTable dtPoint18 = ds.Tables[3];
        string rangeId = "";
        // sheet1 is the worksheet index every write uses. rr is the row cursor and starts at row 1
        // in A1 notation. templateendcolindex is the number of columns, counted from column 1,
        // that each band is merged and bordered across: 9 for points 15 and 16, 10 for 17 and 18,
        // and 4 for 19.
        int sheet1 = 6; int rr = 1; int templateendcolindex = 9;
        // The sheet is used afterwards as Worksheets[6], not through anything Add returns. The
        // caller must therefore have built the earlier sheets so that the new one lands at index
        // 6; otherwise the name and every cell go to another sheet.
        book.Worksheets.Add();
        book.Worksheets[sheet1].Name = "Part-VI";

        //set column width
        book.Worksheets[sheet1].Cells["A1"].ColumnWidth = Convert.ToDouble(8);
        // Column A holds the short serial or letter codes and B the long descriptions. C to J, at
        // 18 each, hold the amounts. In this method only the ten-column HSN tables reach column J.
        book.Worksheets[sheet1].Cells["B1"].ColumnWidth = Convert.ToDouble(80);
        book.Worksheets[sheet1].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheet1].Cells["D1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheet1].Cells["E1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheet1].Cells["F1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheet1].Cells["G1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheet1].Cells["H1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheet1].Cells["I1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheet1].Cells["J1"].ColumnWidth = Convert.ToDouble(18);

        // Each section title uses the same steps. The text goes into column A only, then the row
        // from column 1 to templateendcolindex is merged so the centred text spans the band, and a
        // thin outline is drawn on the outer edges.
        rangeId = "A" + rr.ToString();
        book.Worksheets[sheet1].Cells[rangeId].Font.Name = "Arial";
        book.Worksheets[sheet1].Cells[rangeId].Font.Size = 12;
        book.Worksheets[sheet1].Cells[rangeId].Value = "Other Information";
        book.Worksheets[sheet1].Cells[rangeId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheet1].Cells[rangeId].Font.Bold = true;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].WrapText = true;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Interior.Color = System.Drawing.Color.LightGray;
        // The text survives the merge because it was written to A, the top-left cell of the merged
        // range.
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Merge();
        // Borders are set only on the outer edges of the whole range, so no vertical lines appear
        // inside the merged band.
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        // The point-15 heading uses the title steps again at size 10 instead of 12, so it reads as
        // a subtitle under the sheet title.
        rr++;
        rangeId = "A" + rr.ToString();
        book.Worksheets[sheet1].Cells[rangeId].Font.Name = "Arial";
        book.Worksheets[sheet1].Cells[rangeId].Font.Size = 10;
        book.Worksheets[sheet1].Cells[rangeId].Value = "15. Particulars of Demands and Refunds";
        book.Worksheets[sheet1].Cells[rangeId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheet1].Cells[rangeId].Font.Bold = true;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].WrapText = true;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Interior.Color = System.Drawing.Color.LightGray;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Merge();
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rr++;
        // An empty merged band, white on green and without borders, sits between each section
        // heading and its column header row. The same block repeats for points 16 to 19.
        rangeId = "A" + rr.ToString();
        book.Worksheets[sheet1].Cells[rangeId].Value = "";
        book.Worksheets[sheet1].Cells[rangeId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheet1].Cells[rangeId].Font.Bold = true;
        book.Worksheets[sheet1].Cells[rangeId].Font.Size = 10;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Font.Color = System.Drawing.Color.White;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Interior.Color = System.Drawing.Color.MediumSeaGreen;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Merge();
        // The cursor moves past the green band before the header row is written. The header has
        // nine captions and the type string has nine codes, one per column. Both counts must stay
        // equal, and every header column is typed S.
        rr++;
        set_TableData2(ref book, ref rr, sheet1, "Sno~Details~Central Tax~State Tax / UT Tax~Integrated Tax~Cess~Interest~Penalty~Late Fee / Others", "S~S~S~S~S~S~S~S~S", true);

        //POINT-15
        print_GSTR9_Point15(ref book, ref rr, sheet1, dtGSTR9, "15A", "A", "Total Refund claimed");
        print_GSTR9_Point15(ref book, ref rr, sheet1, dtGSTR9, "15B", "B", "Total Refund sanctioned");
        print_GSTR9_Point15(ref book, ref rr, sheet1, dtGSTR9, "15C", "C", "Total Refund Rejected");
        print_GSTR9_Point15(ref book, ref rr, sheet1, dtGSTR9, "15D", "D", "Total Refund Pending");
        print_GSTR9_Point15(ref book, ref rr, sheet1, dtGSTR9, "15E", "E", "Total demand of taxes");
        print_GSTR9_Point15(ref book, ref rr, sheet1, dtGSTR9, "15F", "F", "Total taxes paid in respect of E above");
        print_GSTR9_Point15(ref book, ref rr, sheet1, dtGSTR9, "15G", "G", "Total demands pending out of E above");

        //POINT-16
        rr++;
        rangeId = "A" + rr.ToString();
        book.Worksheets[sheet1].Cells[rangeId].Font.Name = "Arial";
        book.Worksheets[sheet1].Cells[rangeId].Font.Size = 12;
        // Unlike the first two rows, this title is not set to wrap, so the long text depends on
        // the merged band's width alone.
        book.Worksheets[sheet1].Cells[rangeId].Value = "16. Information on supplies received from composition taxpayers, deemed supply under section 143 and goods sent on approval basis";
        book.Worksheets[sheet1].Cells[rangeId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheet1].Cells[rangeId].Font.Bold = true;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Interior.Color = System.Drawing.Color.LightGray;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Merge();
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rr++;
        rangeId = "A" + rr.ToString();
        book.Worksheets[sheet1].Cells[rangeId].Value = ""; 
        book.Worksheets[sheet1].Cells[rangeId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheet1].Cells[rangeId].Font.Bold = true;
        book.Worksheets[sheet1].Cells[rangeId].Font.Size = 10;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Font.Color = System.Drawing.Color.White;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Interior.Color = System.Drawing.Color.MediumSeaGreen;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Merge();
        rr++;       
        // The point 16 header has seven columns, but the title and green band above it still span
        // nine. templateendcolindex only changes at point 17.
        set_TableData2(ref book, ref rr, sheet1, "Sno~Description~Taxable Value~Central Tax~State Tax / UT Tax~Integrated Tax~Cess", "S~S~S~S~S~S~S", true);

        // Point 16 rows go through print_GSTR9_Point10_13 with the same pdesc, letter and label
        // arguments that the point 15 rows use, against the same summary table.
        print_GSTR9_Point10_13(ref book, ref rr, sheet1, dtGSTR9, "16A", "A", "Supplies received from Composition taxpayers");
        print_GSTR9_Point10_13(ref book, ref rr, sheet1, dtGSTR9, "16B", "B", "Deemed supply under Section 143");
        print_GSTR9_Point10_13(ref book, ref rr, sheet1, dtGSTR9, "16C", "C", "Goods sent on approval basis but not returned");

        //POINT-17
        templateendcolindex = 10;
        rr++;
        rangeId = "A" + rr.ToString();
        book.Worksheets[sheet1].Cells[rangeId].Font.Name = "Arial";
        book.Worksheets[sheet1].Cells[rangeId].Font.Size = 12;
        book.Worksheets[sheet1].Cells[rangeId].Value = "17. HSN Wise Summary of outward supplies";
        book.Worksheets[sheet1].Cells[rangeId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheet1].Cells[rangeId].Font.Bold = true;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Interior.Color = System.Drawing.Color.LightGray;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Merge();
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rr++;
        rangeId = "A" + rr.ToString();
        book.Worksheets[sheet1].Cells[rangeId].Value = ""; 
        book.Worksheets[sheet1].Cells[rangeId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheet1].Cells[rangeId].Font.Bold = true;
        book.Worksheets[sheet1].Cells[rangeId].Font.Size = 10;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Font.Color = System.Drawing.Color.White;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Interior.Color = System.Drawing.Color.MediumSeaGreen;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Merge();
        rr++;
         set_TableData2(ref book, ref rr, sheet1, "Sno~HSN Code~UQC~Total Quantity~Taxable Value~Rate of Tax~Central Tax~State Tax / UT Tax~Integrated Tax~Cess", "S~S~S~S~S~S~S~S~S~S", true);
        // s indexes the data rows and s1 is the printed serial number, which starts at 1. Point 18
        // shares both counters and the five running totals, which is why they are reset there.
        int s = 0; int s1 = 0;
        decimal cessamt = 0; decimal iamt = 0; decimal samt = 0; decimal camt = 0; decimal txvaltotal = 0;
        // One formatter instance serves both HSN sections. Data rows pass amounts to FormatAmount
        // as strings, and the totals row passes them as decimals.
        GstReporting.clspcommon clspcommon = new GstReporting.clspcommon();
        // With no HSN rows the cursor moves one row and no totals row is printed. An empty section
        // therefore shows only its heading, green band and column header.
        if (dtPoint17.Rows.Count == 0) rr++;
        else
        {
            cessamt = 0; iamt = 0; samt = 0; camt = 0; txvaltotal = 0;
            for (s = 0; s < dtPoint17.Rows.Count; s++)
            {
                // The serial goes up and the cursor moves to a fresh row before each data row, so
                // the first data row sits directly below the header.
                s1++; rr++;
                // The ten fields, in column order, are serial, HSNCode, uqc, totQuantity, txval,
                // txrate, camt, samt, iamt and CessAmt. txrate is written as it comes, without
                // FormatAmount. Every column from Total Quantity onward is typed N here, while the
                // header row typed all of them S.
                set_TableData2(ref book, ref rr, sheet1, s1.ToString() + "~" + dtPoint17.Rows[s]["HSNCode"].ToString() + "~" + dtPoint17.Rows[s]["uqc"].ToString() + "~" + clspcommon.FormatAmount(dtPoint17.Rows[s]["totQuantity"].ToString(), true, "") + "~" + clspcommon.FormatAmount(dtPoint17.Rows[s]["txval"].ToString(), true, "") + "~" + dtPoint17.Rows[s]["txrate"].ToString() + "~" + clspcommon.FormatAmount(dtPoint17.Rows[s]["camt"].ToString(), true, "") + "~" + clspcommon.FormatAmount(dtPoint17.Rows[s]["samt"].ToString(), true, "") + "~" + clspcommon.FormatAmount(dtPoint17.Rows[s]["iamt"].ToString(), true, "") + "~" + clspcommon.FormatAmount(dtPoint17.Rows[s]["CessAmt"].ToString(), true, ""), "S~S~S~N~N~N~N~N~N~N", false);

                // Totals add the raw column values through CDec, not the formatted strings, so
                // formatting cannot change the sums. Quantity and rate are not totalled. For
                // example, two rows with txval 100 and 250 give a Taxable Value total of 350.
                txvaltotal += CDec(dtPoint17.Rows[s]["txval"].ToString());
                camt += CDec(dtPoint17.Rows[s]["camt"].ToString());
                samt += CDec(dtPoint17.Rows[s]["samt"].ToString());
                iamt += CDec(dtPoint17.Rows[s]["iamt"].ToString());
                cessamt += CDec(dtPoint17.Rows[s]["CessAmt"].ToString());
            }
            // The totals row has ten fields, like a data row. They are an empty Sno, the word
            // Total under HSN Code, empty UQC and quantity, the taxable-value total, an empty
            // rate, then the central, state, integrated and cess totals.
            rr++;
            set_TableData2(ref book, ref rr, sheet1, "~Total~~~" + clspcommon.FormatAmount(txvaltotal, true, "") + "~~" + clspcommon.FormatAmount(camt, true, "") + "~" + clspcommon.FormatAmount(samt, true, "") + "~" + clspcommon.FormatAmount(iamt, true, "") + "~" + clspcommon.FormatAmount(cessamt, true, ""), "S~S~S~N~N~N~N~N~N~N", true);
            // These colours are set after set_TableData2 has written the row, so the totals row
            // shows black on light grey across all ten columns whatever that call applied.
            book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Font.Color = System.Drawing.Color.Black;
            book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Interior.Color = System.Drawing.Color.LightGray;
        }

        //POINT-18
        templateendcolindex = 10;
        rr++;
        rangeId = "A" + rr.ToString();
        book.Worksheets[sheet1].Cells[rangeId].Font.Name = "Arial";
        book.Worksheets[sheet1].Cells[rangeId].Font.Size = 12;
        book.Worksheets[sheet1].Cells[rangeId].Value = "18. HSN Wise Summary of Inward supplies";
        book.Worksheets[sheet1].Cells[rangeId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheet1].Cells[rangeId].Font.Bold = true;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Interior.Color = System.Drawing.Color.LightGray;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Merge();
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rr++;
        rangeId = "A" + rr.ToString();
        book.Worksheets[sheet1].Cells[rangeId].Value = ""; 
        book.Worksheets[sheet1].Cells[rangeId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheet1].Cells[rangeId].Font.Bold = true;
        book.Worksheets[sheet1].Cells[rangeId].Font.Size = 10;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Font.Color = System.Drawing.Color.White;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Interior.Color = System.Drawing.Color.MediumSeaGreen;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Merge();
        rr++;
        set_TableData2(ref book, ref rr, sheet1, "Sno~HSN Code~UQC~Total Quantity~Taxable Value~Rate of Tax~Central Tax~State Tax / UT Tax~Integrated Tax~Cess", "S~S~S~S~S~S~S~S~S~S", true);
        // This reset is needed. Without it, point 18 would number its rows from where point 17
        // stopped, and its totals row would include point 17's amounts.
        s = 0; s1 = 0;
        cessamt = 0; iamt = 0; samt = 0; camt = 0; txvaltotal = 0;
         // Point 18 follows the same empty-table rule as point 17: the cursor skips one row and no
         // totals row is printed.
         if (dtPoint18.Rows.Count == 0) rr++;
        else
        {
            cessamt = 0; iamt = 0; samt = 0; camt = 0; txvaltotal = 0;
            for (s = 0; s < dtPoint18.Rows.Count; s++)
            {
                s1++; rr++;
                // Rows from dtPoint18 use the same ten columns, names and type codes as point 17.
                // A change to the HSN column layout has to be made in both loops and both totals
                // rows.
                set_TableData2(ref book, ref rr, sheet1, s1.ToString() + "~" + dtPoint18.Rows[s]["HSNCode"].ToString() + "~" + dtPoint18.Rows[s]["uqc"].ToString() + "~" + clspcommon.FormatAmount(dtPoint18.Rows[s]["totQuantity"].ToString(), true, "") + "~" + clspcommon.FormatAmount(dtPoint18.Rows[s]["txval"].ToString(), true, "") + "~" + dtPoint18.Rows[s]["txrate"].ToString() + "~" + clspcommon.FormatAmount(dtPoint18.Rows[s]["camt"].ToString(), true, "") + "~" + clspcommon.FormatAmount(dtPoint18.Rows[s]["samt"].ToString(), true, "") + "~" + clspcommon.FormatAmount(dtPoint18.Rows[s]["iamt"].ToString(), true, "") + "~" + clspcommon.FormatAmount(dtPoint18.Rows[s]["CessAmt"].ToString(), true, ""), "S~S~S~N~N~N~N~N~N~N", false);

                txvaltotal += CDec(dtPoint18.Rows[s]["txval"].ToString());
                camt += CDec(dtPoint18.Rows[s]["camt"].ToString());
                samt += CDec(dtPoint18.Rows[s]["samt"].ToString());
                iamt += CDec(dtPoint18.Rows[s]["iamt"].ToString());
                cessamt += CDec(dtPoint18.Rows[s]["CessAmt"].ToString());
            }
            rr++;
            set_TableData2(ref book, ref rr, sheet1, "~Total~~~" + clspcommon.FormatAmount(txvaltotal, true, "") + "~~" + clspcommon.FormatAmount(camt, true, "") + "~" + clspcommon.FormatAmount(samt, true, "") + "~" + clspcommon.FormatAmount(iamt, true, "") + "~" + clspcommon.FormatAmount(cessamt, true, ""), "S~S~S~N~N~N~N~N~N~N", true);
            book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Font.Color = System.Drawing.Color.Black;
            book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Interior.Color = System.Drawing.Color.LightGray;
        }

        //POINT-19
        templateendcolindex = 4;
        rr++;
        rangeId = "A" + rr.ToString();
        book.Worksheets[sheet1].Cells[rangeId].Font.Name = "Arial";
        book.Worksheets[sheet1].Cells[rangeId].Font.Size = 12;
        book.Worksheets[sheet1].Cells[rangeId].Value = "19. Late fee payable and paid";
        book.Worksheets[sheet1].Cells[rangeId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheet1].Cells[rangeId].Font.Bold = true;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Interior.Color = System.Drawing.Color.LightGray;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Merge();
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheet1].Cells[rr, 1, rr, templateendcolindex].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rr++;
        rangeId = "A" + rr.ToString();
        book.Worksheets[sheet1].Cells[rangeId].Value = ""; 
        book.Worksheets[sheet1].Cells[rangeId].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheet1].Cells[rangeId].Font.Bold = true;
        book.Worksheets[sheet1].Cells[rangeId].Font.Size = 10;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Font.Color = System.Drawing.Color.White;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Interior.Color = System.Drawing.Color.MediumSeaGreen;
        book.Worksheets[sheet1].Range[rr, 1, rr, templateendcolindex].Merge();
        rr++;
        set_TableData2(ref book, ref rr, sheet1, "Sno~Description~Central Tax~State Tax", "S~S~S~S", true);

        // Both rows print 19 in the Sno column and carry their letter inside the description text
        // instead.
        print_GSTR9_Point19(ref book, ref rr, sheet1, dtGSTR9, "19A", "19", "A.  Payable");
        print_GSTR9_Point19(ref book, ref rr, sheet1, dtGSTR9, "19B", "19", "B.  Paid");
    }

    /// <summary>
    /// Prints one point-19 row below the cursor from the first summary row whose pdesc matches,
    /// reading only camt and samt. When no row matches, both amounts print as zero; later matches
    /// are ignored. rrr is advanced before the write, which keeps the move-then-write order the
    /// caller relies on.
    /// </summary>
    private void print_GSTR9_Point19(ref NativeExcel.IWorkbook book, ref int rrr, int sheetno, DataTable dtGSTR9, string pdesc, string z1, string z2)
    {
        decimal camt = 0; decimal samt = 0;
        // The filter is built by joining strings into a DataTable.Select expression, so pdesc must
        // not contain a single quote. The callers here pass fixed codes such as 19A.
        string expt = "pdesc='" + pdesc + "'";
        DataRow[] getData = dtGSTR9.Select(expt, "");
        if (getData.Length > 0) { camt = CDec(getData[0]["camt"].ToString()); samt = CDec(getData[0]["samt"].ToString()); }
        GstReporting.clspcommon clspcommon = new GstReporting.clspcommon();

        rrr += 1;
        // The row has four fields to match the four-column header: the code, the label, then
        // central and state tax as N columns.
        set_TableData2(ref book, ref rrr, sheetno, z1 + "~" + z2 + "~" + clspcommon.FormatAmount(camt, true, "") + "~" + clspcommon.FormatAmount(samt, true, ""), "S~S~N~N", false);
    }

    /// <summary>
    /// Writes camt and samt straight into fixed cells instead of a new row: D9 and D10 for payable,
    /// and G9 and G10 for paid. It takes no row cursor and writes raw decimals without
    /// FormatAmount. On the Part-VI sheet built above it would overwrite whatever sits in rows 9
    /// and 10.
    /// </summary>
    private void print_GSTR9_Point19New(ref NativeExcel.IWorkbook book, int sheetno, DataTable dtGSTR9, string pdesc, string z1, string z2)
    {
        decimal camt = 0; decimal samt = 0;
        string expt = "pdesc='" + pdesc + "'";
        DataRow[] getData = dtGSTR9.Select(expt, "");
        if (getData.Length > 0) { camt = CDec(getData[0]["camt"].ToString()); samt = CDec(getData[0]["samt"].ToString()); }
        GstReporting.clspcommon clspcommon = new GstReporting.clspcommon();

        string rng = "";
        // z2 is trimmed and lowercased before comparing, so " Paid " fills G9 and G10. Any other
        // text, such as "Paid amount", matches neither branch and writes nothing.
        if (z2.Trim().ToLower() == "payable")
        { rng = "D9"; book.Worksheets[sheetno].Cells[rng].Value = camt; rng = "D10"; book.Worksheets[sheetno].Cells[rng].Value = samt; }
        else if (z2.Trim().ToLower() == "paid")
        { rng = "G9"; book.Worksheets[sheetno].Cells[rng].Value = camt; rng = "G10"; book.Worksheets[sheetno].Cells[rng].Value = samt; }
    }
    /// <summary>
    /// Prints one point-15 row. The first row with the matching pdesc supplies seven amounts, and a
    /// missing row prints all seven as zero rather than skipping the line. The A to G list
    /// therefore always shows every letter.
    /// </summary>
    private void print_GSTR9_Point15(ref NativeExcel.IWorkbook book, ref int rrr, int sheetno, DataTable dtGSTR9, string pdesc, string z1, string z2)
    {
        decimal camt = 0; decimal samt = 0; decimal iamt = 0; decimal csamt = 0; decimal Interest = 0; decimal Penalty = 0; decimal LateFees = 0;

        string expt = "pdesc='" + pdesc + "'";
        DataRow[] getData = dtGSTR9.Select(expt, "");
        // The column names read here are camt, samt, iamt, csamt, Interest, Penalty and LateFees.
        // A matching row that lacks any of these columns throws, while an absent row does not.
        if (getData.Length > 0) { camt = CDec(getData[0]["camt"].ToString()); samt = CDec(getData[0]["samt"].ToString()); iamt = CDec(getData[0]["iamt"].ToString()); csamt = CDec(getData[0]["csamt"].ToString()); Interest = CDec(getData[0]["Interest"].ToString()); Penalty = CDec(getData[0]["Penalty"].ToString()); LateFees = CDec(getData[0]["LateFees"].ToString()); }
        GstReporting.clspcommon clspcommon = new GstReporting.clspcommon();

        rrr += 1;
        // Nine fields follow the nine-column point-15 header: letter, label, then central tax,
        // state tax, integrated tax, cess, interest, penalty and late fee. The seven amounts are
        // typed N.
        set_TableData2(ref book, ref rrr, sheetno, z1 + "~" + z2 + "~" + clspcommon.FormatAmount(camt, true, "") + "~" + clspcommon.FormatAmount(samt, true, "") + "~" + clspcommon.FormatAmount(iamt, true, "") + "~" + clspcommon.FormatAmount(csamt, true, "") + "~" + clspcommon.FormatAmount(Interest, true, "") + "~" + clspcommon.FormatAmount(Penalty, true, "") + "~" + clspcommon.FormatAmount(LateFees, true, ""), "S~S~N~N~N~N~N~N~N", false);
    }

    /// <summary>
    /// Uses the same lookup as print_GSTR9_Point15, including zeros when no row matches, but fills
    /// columns D to J of the given row and leaves A to C untouched. rrr is taken by value, so the
    /// caller's cursor does not move.
    /// </summary>
    private void print_GSTR9_Point15New(ref NativeExcel.IWorkbook book, int rrr, int sheetno, DataTable dtGSTR9, string pdesc, string z1, string z2)
    {
        decimal camt = 0; decimal samt = 0; decimal iamt = 0; decimal csamt = 0; decimal Interest = 0; decimal Penalty = 0; decimal LateFees = 0;

        string expt = "pdesc='" + pdesc + "'";
        DataRow[] getData = dtGSTR9.Select(expt, "");
        if (getData.Length > 0) { camt = CDec(getData[0]["camt"].ToString()); samt = CDec(getData[0]["samt"].ToString()); iamt = CDec(getData[0]["iamt"].ToString()); csamt = CDec(getData[0]["csamt"].ToString()); Interest = CDec(getData[0]["Interest"].ToString()); Penalty = CDec(getData[0]["Penalty"].ToString()); LateFees = CDec(getData[0]["LateFees"].ToString()); }
        GstReporting.clspcommon clspcommon = new GstReporting.clspcommon();

        // Columns map as D camt, E samt, F iamt, G csamt, H Interest, I Penalty and J LateFees.
        // Values go in as decimals, not formatted strings, and each cell gets its own thin outline
        // on all four edges.
        string rng = "D" + rrr.ToString(); book.Worksheets[sheetno].Cells[rng].Value = camt;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rng = "E" + rrr.ToString(); book.Worksheets[sheetno].Cells[rng].Value = samt;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rng = "F" + rrr.ToString(); book.Worksheets[sheetno].Cells[rng].Value = iamt;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rng = "G" + rrr.ToString(); book.Worksheets[sheetno].Cells[rng].Value = csamt;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rng = "H" + rrr.ToString(); book.Worksheets[sheetno].Cells[rng].Value = Interest;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rng = "I" + rrr.ToString(); book.Worksheets[sheetno].Cells[rng].Value = Penalty;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        rng = "J" + rrr.ToString(); book.Worksheets[sheetno].Cells[rng].Value = LateFees;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rng].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
    }

}
