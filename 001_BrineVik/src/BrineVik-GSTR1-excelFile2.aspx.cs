/*
 * Writes one period's comparison block into a NativeExcel workbook: outward supplies as filed in
 * GSTR-3B against GSTR-1, then eligible ITC as filed in GSTR-3B against GSTR-2A or the books. Rows
 * come from one detail table, filtered first by period and then by a src tag per sub-table. A
 * second table supplies an optional remark after each section. The caller passes a row cursor by
 * reference. Each section moves it down and starts from where the last one stopped, so the
 * sections must be written in the order the code uses.
 */
#region NameSpaces

using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Excel;
using Newtonsoft.Json;

#endregion

public partial class BrineVik_GSTR1_excelFile2 : System.Web.UI.Page
{
    /// <summary>
    /// Builds the full block for one gridperiod on worksheet sheetno. rrr is a shared row cursor:
    /// on entry it is the last row the caller used, and on return it is the last row written here.
    /// dt_dtldata needs the columns period, src, descrip, id, tot_txval, igst, cgst, sgst and cess.
    /// dt_rmrkdata needs period, mst_id and remark. When book is null, nothing is written and rrr
    /// is left unchanged.
    /// </summary>
    private void Print_G3B_SW_Compr_G1_Yr(Int32 year, Int32 gridperiod, string filedoption, int sheetno, DataTable dt_dtldata, DataTable dt_rmrkdata, ref NativeExcel.IWorkbook book, ref int rrr)
    {
        // Zero-pads the period to two digits, so 4 becomes "04" and 11 stays "11". Only the
        // non-quarterly branch uses this string: it is passed to getMonthshort, and the result
        // becomes the period title.
        string str_gstr1_op_fp = gridperiod < 10 ? "0" + gridperiod.ToString() : gridperiod.ToString();
        // For quarterly filing, "All" remains the title when gridperiod is not one of the values
        // matched below.
        string perioddesc = "All";
        // The comparison ignores case, so "Qtrly" and "QTRLY" both take this branch. filedoption
        // must not be null, because ToLower is called on it directly.
        if (filedoption.ToLower() == "qtrly")
        {
            // In quarterly mode, gridperiod is the closing month of the quarter: 6, 9, 12 or 3.
            if (gridperiod == 6)
                perioddesc = "April-June";
            else if (gridperiod == 9)
                perioddesc = "July-September";
            else if (gridperiod == 12)
                perioddesc = "October-December";
            else if (gridperiod == 3)
                perioddesc = "January-March";

            // For year 2017, two values get their own titles. A gridperiod of 7 becomes "July",
            // and 9 becomes "August-September". The 9 case overwrites the "July-September" that
            // was set just above. Other 2017 periods keep the quarter titles.
            if (year == 2017)
            {
                if (gridperiod == 7)
                    perioddesc = "July";
                else if (gridperiod == 9)
                    perioddesc = "August-September";
            }
        }
        else
            perioddesc = getMonthshort(str_gstr1_op_fp);

        // gst_out decides the GSTR-1 and GSTR-2 labels, and also how the second ITC table is laid
        // out. The code acts on the values "book" and "out". With any other value, the GSTR-2
        // heading is still printed, but no rows follow it.
        string gst_out = QueryStrings["suppy_typ"];

        // DefaultView is the table's own shared view, so the period filter set here remains on
        // dt_dtldata.DefaultView after this method returns. For gridperiod 6 the filter text is
        // "period=6".
        DataView dvWeb = dt_dtldata.DefaultView;
        dvWeb.RowFilter = "period=" + gridperiod;
        // ToTable copies only the rows for this period. The view is then rebound to that copy, so
        // each later src filter applies inside this period alone.
        DataTable dt = dvWeb.ToTable();
        dvWeb = dt.DefaultView;
        // Holds the result of each remark lookup in dt_rmrkdata. It is reused for the 3.1 section
        // and then for the section 4 remark.
        DataRow[] dr_private1;

        // range1 and typ are scratch values, overwritten for every cell. range1 holds an A1-style
        // address such as "C15", and typ holds the text passed to print_excelValueMultiplesheet.
        string remarkval = string.Empty;
        string typ = string.Empty;
        // Seven columns (A to G) cover the 3.1 tables: description, taxable value, IGST, CGST,
        // SGST, CESS and GST total. It is lowered to 6 before section 4.
        int columncount = Convert.ToInt32(7);
        string range1 = string.Empty;


        // These accumulators are shared by all sub-tables. They are reset to zero before each
        // sub-table that sums its rows.
        decimal colGSTT = 0;
        decimal colIGSTT = 0;
        decimal colCGSTT = 0;
        decimal colSGSTT = 0;
        decimal colCESST = 0;
        decimal taxval = 0;
        decimal gsttval = 0;

        // Every write below depends on a workbook. Without one, the method ends here, writing
        // nothing and leaving rrr unchanged.
        if (book != null)
        {
            // Two increments leave one empty row before the title. For example, if the caller
            // passes rrr = 10, the title lands in A12.
            rrr++;
            rrr++;
            range1 = "A" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Font.Name = "Arial";
            book.Worksheets[sheetno].Cells[range1].Font.Size = 10.0;
            book.Worksheets[sheetno].Cells[range1].Value = perioddesc;
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            book.Worksheets[sheetno].Cells[range1].Font.Color = System.Drawing.Color.White;
            // The title cell gets white bold text on the ColHeading fill, which sets it apart from
            // the ColHeadingGrid fill used on column header rows.
            book.Worksheets[sheetno].Cells[range1].Interior.Color = ColHeading;

            rrr++;
            range1 = "A" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Font.Name = "Arial";
            book.Worksheets[sheetno].Cells[range1].Font.Size = 10.0;
            book.Worksheets[sheetno].Cells[range1].Value = "3.1 Details of Outward Supplies";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            // Range takes (first row, first column, last row, last column), so this merges A
            // through F on the current row.
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 6].Merge();

            rrr++;
            range1 = "A" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Font.Name = "Arial";
            book.Worksheets[sheetno].Cells[range1].Font.Size = 10.0;
            book.Worksheets[sheetno].Cells[range1].Value = "-As Per GSTR-3B";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 6].Merge();
            // The light-yellow source label marks the start of a sub-table. The same style is used
            // for each GSTR-1, GSTR-2 and GSTR-3B label below.
            book.Worksheets[sheetno].Cells[range1].Interior.Color = System.Drawing.Color.LightYellow;

            // Header row for the 3.1 GSTR-3B table. Each header cell gets bold text, the same
            // horizontal alignment value and borders on all four sides.
            rrr++;
            range1 = "A" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "Nature of Supplies";

            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            // The numeric cast gives the alignment value that every header cell in this method
            // uses. Keep it the same across headers so the tables stay consistent.
            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "B" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "Total Taxable Value";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "C" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "IGST";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "D" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "CGST";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "E" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "SGST";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "F" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "CESS";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            // The row-wide settings span columns 1 to columncount (A to G here). They apply
            // wrapping, the ColHeadingGrid fill and borders to the whole header row, so they also
            // cover column G, which is filled in next.
            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].WrapText = true;

            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;


            range1 = "G" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "GST Total";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].WrapText = true;

            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            // Selects the GSTR-3B rows for 3.1 from the period copy. Because dt was rebuilt from
            // the period-filtered table, the effective filter is period plus src.
            dvWeb.RowFilter = "src='1_3bsw'";
            dt = dvWeb.ToTable();


            // Every total starts again at zero, because each sub-table below reuses the same
            // variables.
            taxval = 0;
            colIGSTT = 0;
            colCGSTT = 0;
            colSGSTT = 0;
            colCESST = 0;
            colGSTT = 0;
            gsttval = 0;

            // Each filtered row becomes one worksheet row, and the row order of dt is kept. The
            // loop body does not run when there are no matching rows; in that case the Total row
            // follows the header directly.
            for (int imc = 0; imc < dt.Rows.Count; imc++)
            {
                rrr++;

                range1 = "A" + rrr.ToString();
                typ = dt.Rows[imc]["descrip"].ToString();
                bool bold = false;
                // The id column is compared as text. A row whose id reads "-1" gets a bold
                // description; its amount cells stay non-bold.
                if (dt.Rows[imc]["id"].ToString() == "-1") bold = true;
                // In every call in this method, the fourth argument is 0 for description cells and
                // 1 for amount cells. The fifth argument sets bold.
                print_excelValueMultiplesheet(ref book, range1, typ, 0, bold, sheetno);

                range1 = "B" + rrr.ToString();
                // Amount cells are written from the raw column text, with no number format
                // applied. Only the Total row uses a format.
                typ = dt.Rows[imc]["tot_txval"].ToString();
                print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                range1 = "C" + rrr.ToString();
                typ = dt.Rows[imc]["igst"].ToString();
                print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                range1 = "D" + rrr.ToString();
                typ = dt.Rows[imc]["cgst"].ToString();
                print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                range1 = "E" + rrr.ToString();
                typ = dt.Rows[imc]["sgst"].ToString();
                print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                range1 = "F" + rrr.ToString();
                typ = dt.Rows[imc]["cess"].ToString();
                print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                colGSTT = 0;
                // Column G is IGST + CGST + SGST + CESS, each converted through CDec. For example,
                // igst 100, cgst 0, sgst 0 and cess 5 give 105. Taxable value is not part of this
                // sum.
                colGSTT = CDec(dt.Rows[imc]["igst"].ToString()) + CDec(dt.Rows[imc]["cgst"].ToString()) + CDec(dt.Rows[imc]["sgst"].ToString()) + CDec(dt.Rows[imc]["cess"].ToString());

                range1 = "G" + rrr.ToString();
                // The per-row GST total uses plain ToString, so 105.5 is written as "105.5". The
                // Total row would show that amount as "105.50".
                typ = colGSTT.ToString();
                print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                // Running sums for the Total row. Every row adds in, including bold rows with id
                // "-1", so those values count toward the total as well.
                taxval += CDec(dt.Rows[imc]["tot_txval"].ToString());
                colIGSTT += CDec(dt.Rows[imc]["igst"].ToString());
                colCGSTT += CDec(dt.Rows[imc]["cgst"].ToString());
                colSGSTT += CDec(dt.Rows[imc]["sgst"].ToString());
                colCESST += CDec(dt.Rows[imc]["cess"].ToString());
                // gsttval adds up the per-row G values, so the G total equals the sum of the C to
                // F totals.
                gsttval += colGSTT;
            }

            // The Total row goes right after the last data row. With no data rows, it shows 0.00
            // in every amount column.
            rrr++;

            range1 = "A" + rrr.ToString();
            typ = "Total";
            print_excelValueMultiplesheet(ref book, range1, typ, 0, true, sheetno);

            range1 = "B" + rrr.ToString();
            // "####0.00" gives two decimals with no thousands separator. For example, 1234.5
            // becomes "1234.50" and -200 becomes "-200.00".
            typ = taxval.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

            range1 = "C" + rrr.ToString();
            typ = colIGSTT.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

            range1 = "D" + rrr.ToString();
            typ = colCGSTT.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

            range1 = "E" + rrr.ToString();
            typ = colSGSTT.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

            range1 = "F" + rrr.ToString();
            typ = colCESST.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

            range1 = "G" + rrr.ToString();
            typ = gsttval.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

            // Leaves one blank row between the GSTR-3B table and the GSTR-1 table.
            rrr++;
            rrr++;

            range1 = "A" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Font.Name = "Arial";
            book.Worksheets[sheetno].Cells[range1].Font.Size = 10.0;
            // When gst_out is "book", the label reads GSTR-1(Books). Every other value of gst_out
            // gets the plain GSTR-1 label.
            book.Worksheets[sheetno].Cells[range1].Value = (gst_out == "book" ? "-As Per GSTR-1(Books)" : "-As Per GSTR-1");
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 6].Merge();
            book.Worksheets[sheetno].Cells[range1].Interior.Color = System.Drawing.Color.LightYellow;

            // The GSTR-1 header repeats the GSTR-3B header, with the same seven columns and
            // styling, so the two tables line up column for column.
            rrr++;
            range1 = "A" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "Nature of Supplies";

            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "B" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "Total Taxable Value";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "C" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "IGST";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "D" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "CGST";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "E" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "SGST";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "F" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "CESS";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].WrapText = true;

            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;


            range1 = "G" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "GST Total";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].WrapText = true;

            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            // Selects the GSTR-1 comparison rows for this period, using the same period copy as
            // the first table.
            dvWeb.RowFilter = "src='2_g1autocal'";
            dt = dvWeb.ToTable();


            // The totals are reset so the GSTR-3B sums do not carry into this table.
            taxval = 0;
            colIGSTT = 0;
            colCGSTT = 0;
            colSGSTT = 0;
            colCESST = 0;
            colGSTT = 0;
            gsttval = 0;

            // Works like the first table, except that descriptions are never bold here. The id
            // column is not consulted.
            for (int imc = 0; imc < dt.Rows.Count; imc++)
            {
                rrr++;
                range1 = "A" + rrr.ToString();
                typ = dt.Rows[imc]["descrip"].ToString();
                print_excelValueMultiplesheet(ref book, range1, typ, 0, false, sheetno);

                range1 = "B" + rrr.ToString();
                typ = dt.Rows[imc]["tot_txval"].ToString();
                print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                range1 = "C" + rrr.ToString();
                typ = dt.Rows[imc]["igst"].ToString();
                print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                range1 = "D" + rrr.ToString();
                typ = dt.Rows[imc]["cgst"].ToString();
                print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                range1 = "E" + rrr.ToString();
                typ = dt.Rows[imc]["sgst"].ToString();
                print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                range1 = "F" + rrr.ToString();
                typ = dt.Rows[imc]["cess"].ToString();
                print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                colGSTT = 0;
                colGSTT = CDec(dt.Rows[imc]["igst"].ToString()) + CDec(dt.Rows[imc]["cgst"].ToString()) + CDec(dt.Rows[imc]["sgst"].ToString()) + CDec(dt.Rows[imc]["cess"].ToString());

                range1 = "G" + rrr.ToString();
                typ = colGSTT.ToString();
                print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                taxval += CDec(dt.Rows[imc]["tot_txval"].ToString());
                colIGSTT += CDec(dt.Rows[imc]["igst"].ToString());
                colCGSTT += CDec(dt.Rows[imc]["cgst"].ToString());
                colSGSTT += CDec(dt.Rows[imc]["sgst"].ToString());
                colCESST += CDec(dt.Rows[imc]["cess"].ToString());
                gsttval += colGSTT;
            }
            // Total row for the GSTR-1 table. It uses the same formatting and sums as the GSTR-3B
            // Total row, so the two can be compared line by line.
            rrr++;

            range1 = "A" + rrr.ToString();
            typ = "Total";
            print_excelValueMultiplesheet(ref book, range1, typ, 0, true, sheetno);

            range1 = "B" + rrr.ToString();
            typ = taxval.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

            range1 = "C" + rrr.ToString();
            typ = colIGSTT.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

            range1 = "D" + rrr.ToString();
            typ = colCGSTT.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

            range1 = "E" + rrr.ToString();
            typ = colSGSTT.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

            range1 = "F" + rrr.ToString();
            typ = colCESST.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

            range1 = "G" + rrr.ToString();
            typ = gsttval.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

            // One blank row, then the remarks area for section 3.1.
            rrr++;
            rrr++;
            range1 = "A" + rrr.ToString();

            // The remarks area is written to the same worksheet as the tables, sheetno.
            book.Worksheets[sheetno].Cells[range1].Font.Name = "Arial";
            book.Worksheets[sheetno].Cells[range1].Font.Size = 10.0;
            book.Worksheets[sheetno].Cells[range1].Value = "Remarks :- ";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            // The numeric cast picks the underline style. Both remark headings use the same value.
            book.Worksheets[sheetno].Cells[range1].Font.Underline = (NativeExcel.XlUnderlineStyle)1;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 6].Merge();
            book.Worksheets[sheetno].Cells[range1].Font.Color = System.Drawing.Color.Green;

            rrr++;
            range1 = "A" + rrr.ToString();

            book.Worksheets[sheetno].Cells[range1].Font.Name = "Arial";
            book.Worksheets[sheetno].Cells[range1].Font.Size = 10.0;
            // A grey placeholder is written first. It stays only when no remark is found below.
            book.Worksheets[sheetno].Cells[range1].Value = "Write your Remarks...";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = false;
            // The placeholder is merged over two rows (rrr and rrr + 1) and columns A to F. rrr
            // itself is not moved past the second row here.
            book.Worksheets[sheetno].Range[rrr, 1, rrr + 1, 6].Merge();
            book.Worksheets[sheetno].Cells[range1].Font.Color = System.Drawing.Color.DarkGray;
            book.Worksheets[sheetno].Cells[range1].WrapText = true;
            // The numeric cast sets vertical alignment for the wrapped remark text. Both remark
            // areas use the same value.
            book.Worksheets[sheetno].Cells[range1].VerticalAlignment = (NativeExcel.XlVAlign)0;

            // Looks up the remark for this period under mst_id "3B3_1". For gridperiod 6 the
            // filter is "period=6 and mst_id='3B3_1'".
            dr_private1 = dt_rmrkdata.Select("period=" + gridperiod + " and mst_id='3B3_1'");

            // Only the first matching row is used. Any later duplicates for the same period and
            // mst_id are ignored.
            if (dr_private1.Length > 0)
                remarkval = Convert.ToString(dr_private1[0]["remark"]);
            else
                remarkval = string.Empty;
            // An empty or missing remark leaves the grey placeholder and rrr unchanged.
            if (!String.IsNullOrEmpty(remarkval))
            {
                book.Worksheets[sheetno].Cells[range1].Value = remarkval;
                book.Worksheets[sheetno].Cells[range1].Font.Color = System.Drawing.Color.Black;

                // A multi-line remark needs more rows. The number of parts from Split('\n') is
                // added to rrr, and a wider block is merged from the old row to the new one. For
                // example, "a\nb\nc" gives 3 parts: the cursor moves from row 40 to 43, and rows
                // 40 to 43 are merged over A to F.
                if (remarkval.Contains("\n"))
                {
                    int addrows = remarkval.Split('\n').Length;
                    rrr = rrr + addrows;
                    book.Worksheets[sheetno].Range[rrr - addrows, 1, rrr, 6].Merge();
                }
            }


            // Section 4 tables have no taxable value column, so they span six columns (A to F),
            // with GST total in F.
            columncount = Convert.ToInt32(6);
            rrr++;
            rrr++;
            range1 = "A" + rrr.ToString();

            book.Worksheets[sheetno].Cells[range1].Font.Name = "Arial";
            book.Worksheets[sheetno].Cells[range1].Font.Size = 10.0;
            book.Worksheets[sheetno].Cells[range1].Value = "4 Eligible ITC";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            // The section 4 title is merged over A to E, while the source label and header rows
            // below span columncount (A to F).
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Merge();

            rrr++;
            range1 = "A" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Font.Name = "Arial";
            book.Worksheets[sheetno].Cells[range1].Font.Size = 10.0;
            book.Worksheets[sheetno].Cells[range1].Value = "-As Per GSTR-3B";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].Merge();
            book.Worksheets[sheetno].Cells[range1].Interior.Color = System.Drawing.Color.LightYellow;

            //ROW1
            rrr++;
            range1 = "A" + rrr.ToString();
            // The header for the section 4 GSTR-3B table: Details, IGST, CGST, SGST, CESS and, in
            // column F, GST Total.
            book.Worksheets[sheetno].Cells[range1].Value = "Details";

            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "B" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "IGST";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "C" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "CGST";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "D" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "SGST";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "E" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "CESS";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].WrapText = true;

            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;


            // Column F holds the per-row GST total in section 4, as column G did in section 3.1.
            range1 = "F" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "GST Total";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].WrapText = true;

            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            // Selects the GSTR-3B ITC rows for this period.
            dvWeb.RowFilter = "src='3_3bsw'";
            dt = dvWeb.ToTable();


            taxval = 0;
            colIGSTT = 0;
            colCGSTT = 0;
            colSGSTT = 0;
            colCESST = 0;
            colGSTT = 0;
            gsttval = 0;
            // isbold is declared here and also used by the "book" branch further down, which sets
            // it back to false before its own loop.
            bool isbold = false;

            // This ITC table writes no Total row. Each row is written as it is, and the row order
            // comes from dt.
            for (int imc = 0; imc < dt.Rows.Count; imc++)
            {
                rrr++;
                // Rows whose description matches the (A) or (B) heading text, ignoring case, are
                // headings. They get a bold description and no amount cells.
                if (dt.Rows[imc]["descrip"].ToString().ToLower() == "(A) ITC Available (whether in full or part)".ToLower() || dt.Rows[imc]["descrip"].ToString().ToLower() == "(B) ITC Reversed".ToLower())
                {
                    range1 = "A" + rrr.ToString();
                    typ = dt.Rows[imc]["descrip"].ToString();
                    print_excelValueMultiplesheet(ref book, range1, typ, 0, true, sheetno);
                }
                else
                {
                    // The (C) net row and the "Excluding Reverse Charge of ITC" row, matched
                    // ignoring case, set isbold. That makes their description and amounts bold.
                    if (dt.Rows[imc]["descrip"].ToString().ToLower() == "(C) Net ITC Available (A) - (B)".ToLower() || dt.Rows[imc]["descrip"].ToString().ToLower() == "Excluding Reverse Charge of ITC".ToLower())
                        isbold = true;
                    range1 = "A" + rrr.ToString();
                    typ = dt.Rows[imc]["descrip"].ToString();
                    print_excelValueMultiplesheet(ref book, range1, typ, 0, isbold, sheetno);

                    range1 = "B" + rrr.ToString();
                    typ = dt.Rows[imc]["igst"].ToString();
                    print_excelValueMultiplesheet(ref book, range1, typ, 1, isbold, sheetno);

                    range1 = "C" + rrr.ToString();
                    typ = dt.Rows[imc]["cgst"].ToString();
                    print_excelValueMultiplesheet(ref book, range1, typ, 1, isbold, sheetno);

                    range1 = "D" + rrr.ToString();
                    typ = dt.Rows[imc]["sgst"].ToString();
                    print_excelValueMultiplesheet(ref book, range1, typ, 1, isbold, sheetno);

                    range1 = "E" + rrr.ToString();
                    typ = dt.Rows[imc]["cess"].ToString();
                    print_excelValueMultiplesheet(ref book, range1, typ, 1, isbold, sheetno);

                    colGSTT = 0;
                    // Column F is IGST + CGST + SGST + CESS for the row. For example, 50 + 25 + 25
                    // + 0 gives 100.
                    colGSTT = CDec(dt.Rows[imc]["igst"].ToString()) + CDec(dt.Rows[imc]["cgst"].ToString()) + CDec(dt.Rows[imc]["sgst"].ToString()) + CDec(dt.Rows[imc]["cess"].ToString());

                    range1 = "F" + rrr.ToString();
                    typ = colGSTT.ToString();
                    // The GST total cell is written non-bold whatever isbold is, and as
                    // unformatted text.
                    print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                }
            }
            // One blank row separates the GSTR-3B ITC table from the GSTR-2 table.
            rrr++;
            rrr++;
            range1 = "A" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Font.Name = "Arial";
            book.Worksheets[sheetno].Cells[range1].Font.Size = 10.0;
            // When gst_out is "book", the label reads GSTR-2(Books). Every other value gets
            // GSTR-2A.
            book.Worksheets[sheetno].Cells[range1].Value = (gst_out == "book" ? "-As Per GSTR-2(Books)" : "-As Per GSTR-2A");
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].Merge();
            book.Worksheets[sheetno].Cells[range1].Interior.Color = System.Drawing.Color.LightYellow;

            //ROW1
            rrr++;
            range1 = "A" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "Details";

            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "B" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "IGST";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "C" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "CGST";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "D" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "SGST";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            range1 = "E" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "CESS";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].WrapText = true;

            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;


            range1 = "F" + rrr.ToString();
            book.Worksheets[sheetno].Cells[range1].Value = "GST Total";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;

            book.Worksheets[sheetno].Cells[range1].HorizontalAlignment = (NativeExcel.XlHAlign)2;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].WrapText = true;

            book.Worksheets[sheetno].Range[rrr, 1, rrr, columncount].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, columncount].Borders[NativeExcel.XlBordersIndex.xlTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            // Selects the GSTR-2 comparison rows. How they are laid out depends on gst_out,
            // checked below.
            dvWeb.RowFilter = "src='4_2aautocal'";
            dt = dvWeb.ToTable();
            // For "out", the rows are document-type lines, and a signed Total row follows them.
            // For "book", they use the (A)/(B)/(C) ITC layout of the GSTR-3B table. Any other
            // value writes no rows at all.
            if (gst_out == "out")
            {
                taxval = 0;
                colIGSTT = 0;
                colCGSTT = 0;
                colSGSTT = 0;
                colCESST = 0;
                colGSTT = 0;

                // Every row is printed with a non-bold description and raw amount text. The row's
                // sign in the Total is decided after it is printed.
                for (int imc = 0; imc < dt.Rows.Count; imc++)
                {
                    rrr++;
                    range1 = "A" + rrr.ToString();
                    typ = dt.Rows[imc]["descrip"].ToString();
                    print_excelValueMultiplesheet(ref book, range1, typ, 0, false, sheetno);

                    range1 = "B" + rrr.ToString();
                    typ = dt.Rows[imc]["igst"].ToString();
                    print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                    range1 = "C" + rrr.ToString();
                    typ = dt.Rows[imc]["cgst"].ToString();
                    print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                    range1 = "D" + rrr.ToString();
                    typ = dt.Rows[imc]["sgst"].ToString();
                    print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                    range1 = "E" + rrr.ToString();
                    typ = dt.Rows[imc]["cess"].ToString();
                    print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                    colGSTT = 0;
                    colGSTT = CDec(dt.Rows[imc]["igst"].ToString()) + CDec(dt.Rows[imc]["cgst"].ToString()) + CDec(dt.Rows[imc]["sgst"].ToString()) + CDec(dt.Rows[imc]["cess"].ToString());

                    range1 = "F" + rrr.ToString();
                    typ = colGSTT.ToString();
                    print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);

                    // Only descriptions exactly equal to "Invoice", "Debit Note" or "ISD"
                    // (case-sensitive) are added to the totals. Every other description is
                    // subtracted. For example, Invoice IGST 1000 and Credit Note IGST 200 give a
                    // total IGST of 800.
                    if (dt.Rows[imc]["descrip"].ToString() == "Invoice" || dt.Rows[imc]["descrip"].ToString() == "Debit Note" || dt.Rows[imc]["descrip"].ToString() == "ISD")
                    {
                        colIGSTT += CDec(dt.Rows[imc]["igst"].ToString());
                        colCGSTT += CDec(dt.Rows[imc]["cgst"].ToString());
                        colSGSTT += CDec(dt.Rows[imc]["sgst"].ToString());
                        colCESST += CDec(dt.Rows[imc]["cess"].ToString());
                        // In this branch, taxval holds the signed sum of per-row GST totals, not a
                        // taxable value. It becomes the column F figure on the Total row.
                        taxval += colGSTT;
                    }
                    else
                    {
                        colIGSTT -= CDec(dt.Rows[imc]["igst"].ToString());
                        colCGSTT -= CDec(dt.Rows[imc]["cgst"].ToString());
                        colSGSTT -= CDec(dt.Rows[imc]["sgst"].ToString());
                        colCESST -= CDec(dt.Rows[imc]["cess"].ToString());
                        taxval -= colGSTT;
                    }
                }

                // The Total row label spells out the sign rule used above. The amounts use
                // "####0.00", so a net negative shows as, for example, "-150.00".
                rrr++;
                range1 = "A" + rrr.ToString();
                typ = "Total (Invoice + Debit Note - Credit Note + ISD)";
                print_excelValueMultiplesheet(ref book, range1, typ, 0, true, sheetno);

                range1 = "B" + rrr.ToString();
                typ = colIGSTT.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

                range1 = "C" + rrr.ToString();
                typ = colCGSTT.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

                range1 = "D" + rrr.ToString();
                typ = colSGSTT.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

                range1 = "E" + rrr.ToString();
                typ = colCESST.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);

                range1 = "F" + rrr.ToString();
                typ = taxval.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, range1, typ, 1, true, sheetno);
                // This extra increment leaves one blank row before the remarks in "out" mode. The
                // "book" branch has no such row.
                rrr++;
            }
            else if (gst_out == "book")
            {
                // The "book" branch keeps no totals. It lays the rows out the same way as the
                // GSTR-3B ITC table above: (A)/(B) heading rows, and bold (C) and reverse-charge
                // rows.
                colIGSTT = 0;
                colCGSTT = 0;
                colSGSTT = 0;
                colCESST = 0;
                colGSTT = 0;
                // isbold is set back to false here so that a true value left from the GSTR-3B loop
                // does not make the first rows of this table bold.
                isbold = false;

                for (int imc = 0; imc < dt.Rows.Count; imc++)
                {
                    rrr++;
                    if (dt.Rows[imc]["descrip"].ToString().ToLower() == "(A) ITC Available (whether in full or part)".ToLower() || dt.Rows[imc]["descrip"].ToString().ToLower() == "(B) ITC Reversed".ToLower())
                    {
                        range1 = "A" + rrr.ToString();
                        typ = dt.Rows[imc]["descrip"].ToString();
                        print_excelValueMultiplesheet(ref book, range1, typ, 0, true, sheetno);
                    }
                    else
                    {
                        if (dt.Rows[imc]["descrip"].ToString().ToLower() == "(C) Net ITC Available (A) - (B)".ToLower() || dt.Rows[imc]["descrip"].ToString().ToLower() == "Excluding Reverse Charge of ITC".ToLower())
                            isbold = true;
                        range1 = "A" + rrr.ToString();
                        typ = dt.Rows[imc]["descrip"].ToString();
                        print_excelValueMultiplesheet(ref book, range1, typ, 0, isbold, sheetno);

                        range1 = "B" + rrr.ToString();
                        typ = dt.Rows[imc]["igst"].ToString();
                        print_excelValueMultiplesheet(ref book, range1, typ, 1, isbold, sheetno);

                        range1 = "C" + rrr.ToString();
                        typ = dt.Rows[imc]["cgst"].ToString();
                        print_excelValueMultiplesheet(ref book, range1, typ, 1, isbold, sheetno);

                        range1 = "D" + rrr.ToString();
                        typ = dt.Rows[imc]["sgst"].ToString();
                        print_excelValueMultiplesheet(ref book, range1, typ, 1, isbold, sheetno);

                        range1 = "E" + rrr.ToString();
                        typ = dt.Rows[imc]["cess"].ToString();
                        print_excelValueMultiplesheet(ref book, range1, typ, 1, isbold, sheetno);

                        colGSTT = 0;
                        colGSTT = CDec(dt.Rows[imc]["igst"].ToString()) + CDec(dt.Rows[imc]["cgst"].ToString()) + CDec(dt.Rows[imc]["sgst"].ToString()) + CDec(dt.Rows[imc]["cess"].ToString());

                        range1 = "F" + rrr.ToString();
                        typ = colGSTT.ToString();
                        print_excelValueMultiplesheet(ref book, range1, typ, 1, false, sheetno);
                    }
                }
            }

            // The remarks for section 4 start on the next row. In "out" mode that leaves one blank
            // row after the Total row; in "book" mode it follows the last data row directly.
            rrr++;
            range1 = "A" + rrr.ToString();

            book.Worksheets[sheetno].Cells[range1].Font.Name = "Arial";
            book.Worksheets[sheetno].Cells[range1].Font.Size = 10.0;
            book.Worksheets[sheetno].Cells[range1].Value = "Remarks :- ";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = true;
            book.Worksheets[sheetno].Cells[range1].Font.Underline = (NativeExcel.XlUnderlineStyle)1;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 6].Merge();
            book.Worksheets[sheetno].Cells[range1].Font.Color = System.Drawing.Color.Green;

            rrr++;
            range1 = "A" + rrr.ToString();

            book.Worksheets[sheetno].Cells[range1].Font.Name = "Arial";
            book.Worksheets[sheetno].Cells[range1].Font.Size = 10.0;
            book.Worksheets[sheetno].Cells[range1].Value = "Write your Remarks...";
            book.Worksheets[sheetno].Cells[range1].Font.Bold = false;
            // As in section 3.1, the placeholder spans two rows and columns A to F, and rrr stays
            // on the first of them.
            book.Worksheets[sheetno].Range[rrr, 1, rrr + 1, 6].Merge();
            book.Worksheets[sheetno].Cells[range1].Font.Color = System.Drawing.Color.DarkGray;
            book.Worksheets[sheetno].Cells[range1].WrapText = true;
            book.Worksheets[sheetno].Cells[range1].VerticalAlignment = (NativeExcel.XlVAlign)0;

            // Looks up the section 4 remark for this period under mst_id "3B4_". Only the first
            // match is used, as with the 3.1 remark.
            dr_private1 = dt_rmrkdata.Select("period=" + gridperiod + " and mst_id='3B4_'");

            if (dr_private1.Length > 0)
                remarkval = Convert.ToString(dr_private1[0]["remark"]);
            else
                remarkval = string.Empty;
            // When no remark text is found, the grey placeholder stays, and rrr ends on the
            // placeholder's first row.
            if (!String.IsNullOrEmpty(remarkval))
            {
                book.Worksheets[sheetno].Cells[range1].Value = remarkval;
                book.Worksheets[sheetno].Cells[range1].Font.Color = System.Drawing.Color.Black;

                // A multi-line remark moves rrr down by the number of lines and merges the rows it
                // covers, as in the 3.1 remark. That final rrr is what the caller gets back.
                if (remarkval.Contains("\n"))
                {
                    int addrows = remarkval.Split('\n').Length;
                    rrr = rrr + addrows;
                    book.Worksheets[sheetno].Range[rrr - addrows, 1, rrr, 6].Merge();
                }
            }
        }
    }

}
