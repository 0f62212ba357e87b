/*
 * Turns the SEZ rows of a GSTR1 dataset into two formatted worksheets in a NativeExcel workbook
 * that is passed in by reference. The client code comes from session and the assessment year from
 * the query string. Each sheet then gets a title block, a header row, one row per matching invoice
 * and a totals row. The caller supplies the workbook and the index `sheetno` at which the first
 * added sheet appears; the method adds two sheets and fills `sheetno` and `sheetno + 1`. Each data
 * and total cell goes through `print_excelValueMultiplesheet`, with flag 1 on amount columns and 0
 * on text columns.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Drawing;
using System.Net.Mail;
using System.Net.Mime;
using System.Web.SessionState;
using NativeExcel;
using System.Net.NetworkInformation;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
public partial class BrineVik_GSTR1_excelFile2 : System.Web.UI.Page,IRequiresSessionState
{
    /// <summary>
    /// Builds two sheets from ds.Tables[0]: "SEZ_withGST" at index sheetno (rows with ex_tp '01')
    /// and "SEZ_withoutGST" at index sheetno + 1 (rows with ex_tp '02'). Both sheets share the same client
    /// title and period line. Throws if Session["GstCodeNo"] or the AssYear query value is missing.
    /// </summary>
    private void ShowBtBStateRatewiseSEZ_year(DataSet ds, ref IWorkbook book, int sheetno, string periodfrom, string periodto)
    {
        // The client code from session feeds the client lookup, and that row's Name field becomes
        // the A1 title on both sheets.
        string clcode = Session["GstCodeNo"].ToString();
        EvraNia.Coffice ClsOff = new EvraNia.Coffice();
        DataRow dt = ClsOff.GetClientDetailDro("Name", clcode, 0);
        string cname = dt["Name"].ToString();
        string Strtitle = cname;
        // `Add` runs before any write at index `sheetno`, so the new sheet is expected to be the
        // one at that index. Every write goes back through `book.Worksheets[sheetno]` rather than
        // through a held sheet reference.
        book.Worksheets.Add();
        
        string strcell = "A1";
        book.Worksheets[sheetno].Name = "SEZ_withGST";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[strcell].Value = Strtitle;
        book.Worksheets[sheetno].Cells[strcell].Font.Bold = true;

        strcell = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[strcell].Value = "Details of supply made to sez unit/developer with payment of GST";
        book.Worksheets[sheetno].Cells[strcell].Font.Bold = true;
        // `Convert.ToInt16` throws `FormatException` on a non-numeric AssYear and
        // `OverflowException` above 32767. The year is read once here and reused in the second
        // sheet's period line.
        int assyear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        strcell = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        // Period months arrive as strings. Months "1", "2" and "3" get the year after `assyear`,
        // and every other month gets `assyear` itself, so a range runs from month 4 of one year to
        // month 3 of the next. Example: with `assyear` N, `periodfrom` "4" and `periodto` "3`, the
        // from-year is N and the to-year is N + 1. Only the exact strings "1" to "3" match, so
        // "01" takes the `assyear` branch.
        string Periodtitle = "Period: " + getMonthshortFirstThree(periodfrom);
        if (periodfrom == "1" || periodfrom == "2" || periodfrom == "3")
            Periodtitle = Periodtitle + ", " + Convert.ToString(assyear + 1);
        else
            Periodtitle = Periodtitle + ", " + Convert.ToString(assyear);
        Periodtitle = Periodtitle + " To " + getMonthshortFirstThree(periodto);

        // The same year rule is applied separately to the to-month, so a range of "1" to "2" puts
        // `assyear + 1` on both ends.
        if (periodto == "1" || periodto == "2" || periodto == "3")
            Periodtitle = Periodtitle + ", " + Convert.ToString(assyear + 1);
        else
            Periodtitle = Periodtitle + ", " + Convert.ToString(assyear);


        book.Worksheets[sheetno].Cells[strcell].Value = Periodtitle;
        book.Worksheets[sheetno].Cells[strcell].Font.Bold = true;

        // The first sheet has ten columns, A to J. The heading, border and total-row ranges below
        // all run up to this column number.
        int COLCNT = 10;



        // Widths are set through the row-1 cell of each column, which sizes the whole column.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(30);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);

        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);




        // Table

        int rowno = 4;
        var cell = "I" + rowno.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cell].Value = "Total Tax";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        // The merge spans columns 9 to 10 (I:J) on row 4. The text was placed in I4, the top-left
        // cell of the merged area.
        book.Worksheets[sheetno].Range[rowno, 9, rowno, 10].Merge();
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[rowno, 9, rowno, COLCNT].WrapText = true;

        // The heading fill covers all of A4:J4, while the borders below frame only I4:J4.
        book.Worksheets[sheetno].Range[rowno, 1, rowno, COLCNT].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[rowno, 9, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 9, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 9, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 9, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;


        // Row 5 carries the column headings, in the same order in which the loop writes data
        // columns A to J.
        rowno++;
        cell = "A" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "GSTIN";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


        cell = "B" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Name";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "C" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "D" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "E" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Shipping Bill No";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "F" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Shipping Bill Date";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "G" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Invoice Value";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "H" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "I" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "IGST";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "J" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "CESS";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;




        // Wrap, fill and the four edge borders apply to A5:J5 as one range. The edge indices
        // outline the range as a whole; inner lines are not set here.
        book.Worksheets[sheetno].Range[rowno, 1, rowno, COLCNT].WrapText = true;

        book.Worksheets[sheetno].Range[rowno, 1, rowno, COLCNT].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;




        int k = 0;
        string fdt = "";
        string fdtsb = "";
        string cval = "";


        // Both sheets read from the first table of `ds`, with rows split by `ex_tp`. A row whose
        // `ex_tp` is neither '01' nor '02' appears on neither sheet.
        DataTable dt_ws = ds.Tables[0];
        DataRow[] foundRows;
        // The filter keeps rows with `ex_tp` '01' and sorts them ascending by `idt`, so invoices
        // are listed in date order.
        foundRows = dt_ws.Select("ex_tp='01'", "idt");

        // These are running sums for columns G to J, printed in the totals row after the loop.
        decimal val1 = 0, val2 = 0, val3 = 0, val4 = 0;

        // `rowno` is 5 here and is incremented before each row is written, so data starts on row
        // 6.
        for (k = 0; k <= foundRows.Length - 1; k++)
        {
            fdt = "";
            // A blank `idt` leaves the date cell empty. Otherwise the value is parsed and written
            // as a short date string in the server's current culture, not as a numeric date value.
            if (foundRows[k]["idt"].ToString() != "")
                fdt = Convert.ToDateTime(foundRows[k]["idt"].ToString()).ToShortDateString();
            fdtsb = "";
            if (foundRows[k]["sbdt"].ToString() != "")
                fdtsb = Convert.ToDateTime(foundRows[k]["sbdt"].ToString()).ToShortDateString();

            rowno++;
            cell = "A" + rowno.ToString();
            cval = foundRows[k]["ctin"].ToString();
            print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);

            cell = "B" + rowno.ToString();
            cval = foundRows[k]["cname"].ToString();
            print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);

            cell = "C" + rowno.ToString();
            cval = fdt;
            print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);

            cell = "D" + rowno.ToString();
            cval = foundRows[k]["inum"].ToString();
            print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);



            cell = "E" + rowno.ToString();
            cval = foundRows[k]["sbnum"].ToString();
            print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);

            cell = "F" + rowno.ToString();
            cval = fdtsb;
            print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);



            cell = "G" + rowno.ToString();
            cval = foundRows[k]["VAL"].ToString();
            print_excelValueMultiplesheet(ref book, cell, cval, 1, false, sheetno);
            // Each sum parses the same string that was printed. `Convert.ToDecimal` throws
            // `FormatException` on an empty string, so a null VAL, txval, igst or cess (which
            // `ToString` renders as "") stops the export.
            val1 = val1 + Convert.ToDecimal(foundRows[k]["VAL"].ToString());

            cell = "H" + rowno.ToString();
            cval = foundRows[k]["txval"].ToString();
            val2 = val2 + Convert.ToDecimal(foundRows[k]["txval"].ToString());
            print_excelValueMultiplesheet(ref book, cell, cval, 1, false, sheetno);

            cell = "I" + rowno.ToString();
            cval = foundRows[k]["igst"].ToString();
            val3 = val3 + Convert.ToDecimal(foundRows[k]["igst"].ToString());
            print_excelValueMultiplesheet(ref book, cell, cval, 1, false, sheetno);
            cell = "j" + rowno.ToString();
            cval = foundRows[k]["cess"].ToString();
            val4 = val4 + Convert.ToDecimal(foundRows[k]["cess"].ToString());
            print_excelValueMultiplesheet(ref book, cell, cval, 1, false, sheetno);
        }

        // The totals row sits directly under the last data row. With no matching rows it lands on
        // row 6 and shows 0.00 in every amount column.
        rowno++;
        cell = "A" + rowno.ToString();
        // Columns A to E get empty strings, so every cell of the totals row still passes through
        // the helper.
        cval = "";
        print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);
        cell = "B" + rowno.ToString();
        cval = "";
        print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);
        cell = "C" + rowno.ToString();
        cval = "";
        print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);
        cell = "D" + rowno.ToString();
        cval = "";
        print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);
        cell = "E" + rowno.ToString();
        cval = "";
        print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);
        cell = "F" + rowno.ToString();
        cval = "Total";
        print_excelValueMultiplesheet(ref book, cell, cval, 0, true, sheetno);
        cell = "G" + rowno.ToString();
        // The format "####0.00" gives two decimals with no thousands separator; for example,
        // 1234.5 becomes "1234.50".
        cval = val1.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cell, cval, 1, true, sheetno);
        cell = "H" + rowno.ToString();
        cval = val2.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cell, cval, 1, true, sheetno);
        cell = "I" + rowno.ToString();
        cval = val3.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cell, cval, 1, true, sheetno);
        cell = "j" + rowno.ToString();
        cval = val4.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cell, cval, 1, true, sheetno);


        // The total fill and borders cover only G through the last column, where the amounts are.
        book.Worksheets[sheetno].Range[rowno, 7, rowno, COLCNT].Interior.Color = ColGridTotal;
        book.Worksheets[sheetno].Cells[rowno, 7, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 7, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 7, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 7, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

        // The second sheet is added right after the first, so it lands at index sheetno + 1.
        // The result depends on how the workbook indexes sheets after each Add.
        sheetno = sheetno + 1;
        book.Worksheets.Add();
        // The second sheet repeats the title block with the same client name and the `Periodtitle`
        // already built for the first sheet.
        strcell = "A1";
        book.Worksheets[sheetno].Name = "SEZ_withoutGST";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[strcell].Value = Strtitle;
        book.Worksheets[sheetno].Cells[strcell].Font.Bold = true;

        strcell = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[strcell].Value = "Details of supply made to sez unit/developer without payment of GST";
        book.Worksheets[sheetno].Cells[strcell].Font.Bold = true;

        strcell = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[strcell].Value = Periodtitle;
        book.Worksheets[sheetno].Cells[strcell].Font.Bold = true;


        // The second sheet has eight columns, A to H, with no IGST or CESS columns. Its heading,
        // border and total ranges below use this narrower width.
        COLCNT = 8;



        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(30);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);

        // There is no "Total Tax" banner row here, so headings go on row 4 and data starts on row
        // 5, one row higher than on the first sheet.
        rowno = 3;
        rowno++;
        cell = "A" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "GSTIN";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


        cell = "B" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Name";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "C" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "D" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "E" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Shipping Bill No";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "F" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Shipping Bill Date";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "G" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Invoice Value";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "H" + rowno.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;




        book.Worksheets[sheetno].Range[rowno, 1, rowno, COLCNT].WrapText = true;

        book.Worksheets[sheetno].Range[rowno, 1, rowno, COLCNT].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;




        // Loop variables and sums are reset so that nothing from the first sheet carries into the
        // second sheet's rows or totals.
        k = 0;
        fdt = "";
        fdtsb = "";
        cval = "";

        // This uses the same date-ordered filter, now for `ex_tp` '02'.
        foundRows = dt_ws.Select("ex_tp='02'", "idt");

        val1 = 0; val2 = 0; val3 = 0; val4 = 0;

        // Only columns G and H are written and summed per row. The igst and cess fields of these
        // rows are neither read nor printed, so a blank value there cannot break this loop.
        for (k = 0; k <= foundRows.Length - 1; k++)
        {
            fdt = "";
            if (foundRows[k]["idt"].ToString() != "")
                fdt = Convert.ToDateTime(foundRows[k]["idt"].ToString()).ToShortDateString();
            fdtsb = "";
            if (foundRows[k]["sbdt"].ToString() != "")
                fdtsb = Convert.ToDateTime(foundRows[k]["sbdt"].ToString()).ToShortDateString();

            rowno++;
            cell = "A" + rowno.ToString();
            cval = foundRows[k]["ctin"].ToString();
            print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);

            cell = "B" + rowno.ToString();
            cval = foundRows[k]["cname"].ToString();
            print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);

            cell = "C" + rowno.ToString();
            cval = fdt;
            print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);

            cell = "D" + rowno.ToString();
            cval = foundRows[k]["inum"].ToString();
            print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);



            cell = "E" + rowno.ToString();
            cval = foundRows[k]["sbnum"].ToString();
            print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);

            cell = "F" + rowno.ToString();
            cval = fdtsb;
            print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);



            cell = "G" + rowno.ToString();
            cval = foundRows[k]["VAL"].ToString();
            print_excelValueMultiplesheet(ref book, cell, cval, 1, false, sheetno);
            val1 = val1 + Convert.ToDecimal(foundRows[k]["VAL"].ToString());

            cell = "H" + rowno.ToString();
            cval = foundRows[k]["txval"].ToString();
            val2 = val2 + Convert.ToDecimal(foundRows[k]["txval"].ToString());
            print_excelValueMultiplesheet(ref book, cell, cval, 1, false, sheetno);




        }

        // This totals row mirrors the first sheet's but stops at column H, with "Total" again in
        // F.
        rowno++;
        cell = "A" + rowno.ToString();
        cval = "";
        print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);
        cell = "B" + rowno.ToString();
        cval = "";
        print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);
        cell = "C" + rowno.ToString();
        cval = "";
        print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);
        cell = "D" + rowno.ToString();
        cval = "";
        print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);
        cell = "E" + rowno.ToString();
        cval = "";
        print_excelValueMultiplesheet(ref book, cell, cval, 0, false, sheetno);
        cell = "F" + rowno.ToString();
        cval = "Total";
        print_excelValueMultiplesheet(ref book, cell, cval, 0, true, sheetno);
        cell = "G" + rowno.ToString();
        cval = val1.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cell, cval, 1, true, sheetno);
        cell = "H" + rowno.ToString();
        cval = val2.ToString("####0.00");
        print_excelValueMultiplesheet(ref book, cell, cval, 1, true, sheetno);


        // With `COLCNT` now 8, the total fill and border cover only G:H.
        book.Worksheets[sheetno].Range[rowno, 7, rowno, COLCNT].Interior.Color = ColGridTotal;
        book.Worksheets[sheetno].Cells[rowno, 7, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 7, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 7, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 7, rowno, COLCNT].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;


    }

}
