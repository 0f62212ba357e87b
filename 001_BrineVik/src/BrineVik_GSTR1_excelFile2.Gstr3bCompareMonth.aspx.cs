/*
 * Builds a one-sheet Excel workbook that sets GSTR-3B figures for one period against either GSTR-1
 * and GSTR-2A figures or book figures. It then delivers the workbook in one of two ways: as base64
 * text in the response, or zipped as a mail attachment. The method reads the period, filing option
 * and supply type from the query string and the party code from session, then fetches a four-table
 * data set. It writes the sheet from top to bottom with a row cursor that only moves down. The
 * griddivid value picks which comparison block is written; a remarks area follows, and the saved
 * bytes then take one of the two delivery paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Ionic.Zip;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using QRCodeEncoderLib;
using System.Drawing;
using EvraNia.CoMailer;
using GSTREFiling;
using GSTRJson;
using Newtonsoft.Json.Linq;
using NativeExcel;
using System.Web.Services;
using GSTExtLib;
using EvraNia.CommFunctions;



public partial class BrineVik_GSTR1_excelFile2  : System.Web.UI.Page,System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Writes the comparison sheet for one period. The query string must carry griddivid, finyear,
    /// filopt and period, and Session must hold GstCodeNo; otherwise the ToString and int.Parse
    /// calls below throw before anything is written. gridperiod is used three times: for the banner
    /// label, for the data fetch, and as the key for the saved remark. The method ends in one of
    /// two ways. Either it writes the workbook into the response and ends it, or it puts a mail
    /// object carrying a zipped copy into session and redirects.
    /// </summary>
    private void print_Gstr3B_SW_Compr_G1Monthone(int gridperiod)
    {
        // Chooses the block to write. "gstr0" writes the outward-supply comparison and "gstr1"
        // writes the eligible-ITC comparison. Any other value writes only the title rows, the
        // period banner and the remarks area.
        string flag = QueryStrings["griddivid"].ToString();
        // Zero-pads single-digit periods so the month-name helper always gets two characters:
        // period 4 becomes "04", while 11 stays "11".
        string mno = gridperiod < 10 ? "0" + gridperiod.ToString() : gridperiod.ToString();
        // block holds the label printed in the period banner row; sCodeno is the party code taken
        // from session and passed to the book data fetch.
        string block = "", sCodeno = Session["GstCodeNo"].ToString();
        // finyear is the starting year of the financial year; it builds the caption below and goes
        // into the data fetch and the remark lookup.
        int year = int.Parse(QueryStrings["finyear"]);
        string fopt = QueryStrings["filopt"];
        string suppyTyp = QueryStrings["suppy_typ"];
        // Quarterly filers get a quarter name keyed by the quarter's last month; for example,
        // period 9 gives "July-September". ToLower is called on filopt directly, so the parameter
        // must be present. A quarterly period other than 3, 6, 9 or 12 leaves the label empty,
        // unless the 2017 rule below sets it.
        if (fopt.ToLower() == "qtrly")
        {
            if (gridperiod == 6) block = "April-June";
            else if (gridperiod == 9) block = "July-September";
            else if (gridperiod == 12) block = "October-December";
            else if (gridperiod == 3) block = "January-March";
            // For the 2017 year the July quarter is labelled differently. Period 7 gives "July",
            // and period 9 gives "August-September", which replaces the "July-September" set just
            // above.
            if (year == 2017)
            {
                if (gridperiod == 7) block = "July";
                else if (gridperiod == 9) block = "August-September";
            }
        }
        else if (fopt.ToLower() == "yearly")
            block = "April-March";
        else
            block = getMonthshort(mno);


        // Index of the one worksheet written below. The remarks code near the end uses index 1
        // directly, so it reaches the same sheet only while this value stays 1.
        int gen_sheetno = 1;

        // Any sendmail parameter, whatever its value, switches delivery from the response body to
        // a zipped mail attachment.
        bool isoneZipfile = false;
        if (QueryStrings["sendmail"] != null) isoneZipfile = true;


        // Financial-year caption built from the start year; for example, finyear 2019 gives
        // "2019-2020".
        string stfinyr = year.ToString() + "-" + Convert.ToString(year + 1);
        // period must parse as an integer as well; int.Parse throws on a missing or non-numeric
        // value, so the request fails before the workbook is created.
        int monthno = int.Parse(QueryStrings["period"]);


        // subhdr1 becomes the red caption on row 2 and is reused in the mail body; subhdr2 becomes
        // the worksheet name.
        string subhdr1 = string.Empty, subhdr2 = string.Empty;

        DataSet ds = new DataSet();
        // Supply type "book" fetches book-based figures by party, year, period and filing option.
        // Every other value, including a missing parameter, falls to GetAutoCalG1_G3B_TilMnthData,
        // which takes only the period.
        if (suppyTyp == "book")
        {
            ds = new Cls3BCommon1().GetAutoCalG1_G3B_Book_EX(sCodeno, year, gridperiod, fopt);
            subhdr1 = "Comparison of GSTR-3B with Books for the year " + stfinyr + ".";
            subhdr2 = "Compare 3B with Books";
        }
        else
        {
            ds = GetAutoCalG1_G3B_TilMnthData(gridperiod);
            subhdr1 = "Comparison of GSTR-3B with GSTR-1 & GSTR-2A for the year " + stfinyr + ".";
            subhdr2 = "Compare 3B with GSTR-1 and 2A";
        }

        // The data set must hold at least four tables, because the collection indexer throws for a
        // missing one. Table 0 feeds the 3B outward rows, table 1 the 3B ITC rows, table 2 the
        // GSTR-1 or book outward rows, and table 3 the 2A or book ITC rows.
        DataTable dt = ds.Tables[0];
        DataTable dt2 = ds.Tables[1];

        DataTable dt3 = ds.Tables[2];
        DataTable dt4 = ds.Tables[3];


        // Last column covered by heading fills, borders and some merges. It is 7 (A to G) for the
        // outward block; the ITC block lowers it to 6 because that block has no taxable-value
        // column.
        int fincol = 7;



        // All writing and delivery sit inside this check, so a null workbook means the method
        // returns with no sheet, no response body and no mail.
        IWorkbook workbook = NativeExcel.Factory.CreateWorkbook();
        if (workbook != null)
        {
            // Printable party name for the party code and year; it becomes the first title row.
            string seltaxType = new GSTREFiling.GSTR9CComman().GetPrintablePartyName(sCodeNo, year);
            string val = "";
            //*********Create spreadsheet object************//

            workbook.Worksheets.Add();


            // rowno is the 1-based row cursor shared by every block below. Each block increments
            // it before writing a row, and the extra increments leave blank spacer rows.
            int rowno = 1;
            string excelrange = "A" + rowno.ToString();

            // Widths are set through row-1 cells but apply to whole columns: A is wide for
            // descriptions, B holds taxable value, and C to G hold tax amounts.
            workbook.Worksheets[gen_sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(80);
            workbook.Worksheets[gen_sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(25);
            workbook.Worksheets[gen_sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
            workbook.Worksheets[gen_sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
            workbook.Worksheets[gen_sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
            workbook.Worksheets[gen_sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
            workbook.Worksheets[gen_sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);

            // The sheet takes the short comparison name, so its tab reads either "Compare 3B with
            // Books" or "Compare 3B with GSTR-1 and 2A".
            workbook.Worksheets[gen_sheetno].Name = subhdr2;
            workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Name = "Arial";
            workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Size = 10;
            workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = seltaxType;
            workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
            // The party name row is merged across columns A to G.
            workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, 7].Merge();

            rowno = rowno + 1;
            excelrange = "A" + rowno.ToString();
            workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Name = "Arial";
            workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Size = 10;
            workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = subhdr1;
            workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
            // The caption is merged across A to F; the red font is applied to its first cell after
            // the merge.
            workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, 6].Merge();

            workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Color = Color.Red;
            ///Heading Row


            rowno = rowno + 1;
            // The two increments leave row 3 blank, so the period banner lands on row 4.
            rowno = rowno + 1;
            excelrange = "A" + rowno.ToString();
            workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Name = "Arial";
            workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Size = 10;
            // Period banner in bold white text on the ColHeading fill; with quarterly or yearly
            // filing it shows a range of months.
            workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = block;
            workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
            workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Color = Color.White;
            workbook.Worksheets[gen_sheetno].Cells[excelrange].Interior.Color = ColHeading;

            // Running totals shared by all blocks. Each block zeroes them before its loop, so each
            // Total row reflects only the rows of its own table.
            decimal gstGrandTot = 0, igst = 0, cgst = 0, sgst = 0, cess = 0, gstTot = 0, tottxval = 0;
            // Outward-supply block: two tables of the same shape, the 3B figures from table 0 and
            // then the GSTR-1 or book figures from table 2. Each table gets a sub-heading, a
            // column heading row, one sheet row per data row and a bold Total row.
            if (flag=="gstr0")
            {
                rowno = rowno + 1;
                excelrange = "A" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Name = "Arial";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Size = 10;
                // Section title merged across A to F, one column short of the seven-column grid
                // below.
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "3.1 Details of Outward Supplies";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, 6].Merge();

                rowno = rowno + 1;
                excelrange = "A" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Name = "Arial";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Size = 10;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "-As Per GSTR-3B";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, 6].Merge();
                // Sub-heading on a light yellow fill that marks the first table as the 3B figures.
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Interior.Color = System.Drawing.Color.LightYellow;

                rowno = rowno + 1;
                excelrange = "A" + rowno.ToString();
                // Column heading row. Each of A to G gets a bold, centred label and a border on
                // all four edges of its own cell.
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "Nature of Supplies";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "B" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "Total Taxable Value";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "C" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "IGST";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "D" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "CGST";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "E" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "SGST";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "F" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "CESS";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                // After the CESS label, the whole heading row from column 1 to fincol gets text
                // wrapping, the ColHeadingGrid fill and an outer border.
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].WrapText = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].Interior.Color = ColHeadingGrid;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                // The GST Total label goes into G, and the row-wide wrap, fill and border over A
                // to fincol are applied once more.
                excelrange = "G" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "GST Total";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].WrapText = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].Interior.Color = ColHeadingGrid;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;


                  // Totals are zeroed before the 3B outward rows are summed.
                  gstGrandTot = 0; igst = 0; cgst = 0; sgst = 0; cess = 0; gstTot = 0; tottxval = 0;
                // Each row of table 0 becomes one sheet row. An empty table gives just the heading
                // row followed by a Total row of zeros.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    rowno = rowno + 1;
                    excelrange = "A" + rowno.ToString();
                    val = dt.Rows[i]["descrip"].ToString();
                    bool isBold = false;
                    // Rows whose id is "-1" print their description in bold; their amount cells
                    // keep normal weight.
                    if (dt.Rows[i]["id"].ToString() == "-1") isBold = true;
                    // In every call in this method, the fourth argument is 0 for the description
                    // column and 1 for the amount columns.
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 0, isBold, gen_sheetno);
                    excelrange = "B" + rowno.ToString();
                    val = dt.Rows[i]["tot_txval"].ToString();
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);
                    excelrange = "C" + rowno.ToString();
                    val = dt.Rows[i]["igst"].ToString();
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);
                    excelrange = "D" + rowno.ToString();
                    val = dt.Rows[i]["cgst"].ToString();
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);
                    excelrange = "E" + rowno.ToString();
                    val = dt.Rows[i]["sgst"].ToString();
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);
                    excelrange = "F" + rowno.ToString();
                    val = dt.Rows[i]["cess"].ToString();
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);

                    gstTot = new decimal(0);
                    // The row's GST total adds the four tax columns; for example, 100 + 9 + 9 + 1
                    // = 119. It is printed with decimal's default ToString, so it keeps the scale
                    // of its inputs rather than a fixed two decimals.
                    gstTot = CDec(dt.Rows[i]["igst"].ToString()) + CDec(dt.Rows[i]["cgst"].ToString()) + CDec(dt.Rows[i]["sgst"].ToString())
                            + CDec(dt.Rows[i]["cess"].ToString());
                    excelrange = "G" + rowno.ToString();
                    val = gstTot.ToString();
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);

                    // Every row, bold ones included, is added to the column totals; taxable value
                    // is summed here but is not part of gstTot.
                    tottxval += CDec(dt.Rows[i]["tot_txval"].ToString());
                    igst += CDec(dt.Rows[i]["igst"].ToString());
                    cgst += CDec(dt.Rows[i]["cgst"].ToString());
                    sgst += CDec(dt.Rows[i]["sgst"].ToString());
                    cess += CDec(dt.Rows[i]["cess"].ToString());
                    gstGrandTot += gstTot;

                }

                rowno = rowno + 1;
                excelrange = "A" + rowno.ToString();
                val = "Total";
                // The Total row is bold in all seven columns.
                print_excelValueMultiplesheet(ref workbook, excelrange, val, 0, true, gen_sheetno);
                excelrange = "B" + rowno.ToString();
                // Totals use the "####0.00" pattern, with no thousands separator: 1234.5 prints as
                // 1234.50 and 0 prints as 0.00.
                val = tottxval.ToString("####0.00");
                print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                excelrange = "C" + rowno.ToString();
                val = igst.ToString("####0.00");
                print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                excelrange = "D" + rowno.ToString();
                val = cgst.ToString("####0.00");
                print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                excelrange = "E" + rowno.ToString();
                val = sgst.ToString("####0.00");
                print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                excelrange = "F" + rowno.ToString();
                val = cess.ToString("####0.00");
                print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                excelrange = "G" + rowno.ToString();
                val = gstGrandTot.ToString("####0.00");
                print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);

                ///Column heading
                rowno = rowno + 1;
                // Two increments leave one blank row between the 3B Total row and the second
                // table.
                rowno = rowno + 1;
                excelrange = "A" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Name = "Arial";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Size = 10;
                // The sub-heading names the second source by supply type: book figures, or GSTR-1.
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = suppyTyp == "book" ? "-As Per GSTR-1(Book)" : "-As Per GSTR-1";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, 6].Merge();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Interior.Color = System.Drawing.Color.LightYellow;

                rowno = rowno + 1;
                excelrange = "A" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "Nature of Supplies";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "B" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "Total Taxable Value";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "C" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "IGST";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "D" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "CGST";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "E" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "SGST";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "F" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "CESS";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].WrapText = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].Interior.Color = ColHeadingGrid;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "G" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "GST Total";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].WrapText = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].Interior.Color = ColHeadingGrid;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                // Totals are zeroed so the second Total row covers only table 2.
                gstGrandTot = 0; igst = 0; cgst = 0; sgst = 0; cess = 0; gstTot = 0; tottxval = 0;

                // Same layout and totalling as the 3B loop, except that no row is bolded by id;
                // every description prints in normal weight.
                for (int i = 0; i < dt3.Rows.Count; i++)
                {
                    rowno = rowno + 1;
                    excelrange = "A" + rowno.ToString();
                    val = dt3.Rows[i]["descrip"].ToString();
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 0, false, gen_sheetno);
                    excelrange = "B" + rowno.ToString();
                    val = dt3.Rows[i]["tot_txval"].ToString();
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);
                    excelrange = "C" + rowno.ToString();
                    val = dt3.Rows[i]["igst"].ToString();
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);
                    excelrange = "D" + rowno.ToString();
                    val = dt3.Rows[i]["cgst"].ToString();
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);
                    excelrange = "E" + rowno.ToString();
                    val = dt3.Rows[i]["sgst"].ToString();
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);
                    excelrange = "F" + rowno.ToString();
                    val = dt3.Rows[i]["cess"].ToString();
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);

                     gstTot = new decimal(0);
                    gstTot = CDec(dt3.Rows[i]["igst"].ToString()) + CDec(dt3.Rows[i]["cgst"].ToString()) + CDec(dt3.Rows[i]["sgst"].ToString())
                            + CDec(dt3.Rows[i]["cess"].ToString());
                    excelrange = "G" + rowno.ToString();
                    val = gstTot.ToString();
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);

                    tottxval += CDec(dt3.Rows[i]["tot_txval"].ToString());
                    igst += CDec(dt3.Rows[i]["igst"].ToString());
                    cgst += CDec(dt3.Rows[i]["cgst"].ToString());
                    sgst += CDec(dt3.Rows[i]["sgst"].ToString());
                    cess += CDec(dt3.Rows[i]["cess"].ToString());
                    gstGrandTot += gstTot;

                }

                rowno = rowno + 1;
                excelrange = "A" + rowno.ToString();
                val = "Total";
                print_excelValueMultiplesheet(ref workbook, excelrange, val, 0, true, gen_sheetno);
                excelrange = "B" + rowno.ToString();
                val = tottxval.ToString("####0.00");
                print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                excelrange = "C" + rowno.ToString();
                val = igst.ToString("####0.00");
                print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                excelrange = "D" + rowno.ToString();
                val = cgst.ToString("####0.00");
                print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                excelrange = "E" + rowno.ToString();
                val = sgst.ToString("####0.00");
                print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                excelrange = "F" + rowno.ToString();
                val = cess.ToString("####0.00");
                print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                excelrange = "G" + rowno.ToString();
                val = gstGrandTot.ToString("####0.00");
                print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);

                // Trailing increment after the outward block; the remarks area starts two rows
                // below wherever the cursor ends.
                rowno = rowno + 1;


            }

            // ITC block: 3B ITC rows from table 1, then 2A or book ITC rows from table 3. Columns
            // run A to F, with IGST starting in B because there is no taxable value.
            if (flag == "gstr1")
            {
                // Narrows the heading styling and the fincol merges to A to F for this block.
                fincol = 6;
                rowno = rowno + 1;
                excelrange = "A" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Name = "Arial";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Size = 10;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "4 Eligible ITC";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                // The section title is merged across A to E, one column narrower than the
                // sub-heading merges that use fincol.
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, 5].Merge();

                rowno = rowno + 1;
                excelrange = "A" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Name = "Arial";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Size = 10;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "-As Per GSTR-3B";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].Merge();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Interior.Color = System.Drawing.Color.LightYellow;

                rowno = rowno + 1;
                excelrange = "A" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "Details";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "B" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "IGST";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "C" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "CGST";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "D" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "SGST";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "E" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "CESS";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].WrapText = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].Interior.Color = ColHeadingGrid;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "F" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "GST Total";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].WrapText = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].Interior.Color = ColHeadingGrid;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                // istotaBlock starts false and is never reset inside this loop. Once a row
                // matching the net-ITC or the reverse-charge description appears, that row and
                // every later row print in bold.
                gstGrandTot = 0; igst = 0; cgst = 0; sgst = 0; cess = 0; gstTot = 0; tottxval = 0;
                bool istotaBlock = false;
                // Nothing is summed in this loop and no Total row follows; the net figures come
                // from rows supplied in table 1 itself.
                for (int i = 0; i < dt2.Rows.Count; i++)
                {
                    rowno = rowno + 1;
                    // Group heading rows (A) and (B) print only their description, in bold, and
                    // leave the amount columns empty. Both sides are lowercased, so case
                    // differences in the data still match.
                    if (dt2.Rows[i]["descrip"].ToString().ToLower() == "(A) ITC Available (whether in full or part)".ToLower()
                        || dt2.Rows[i]["descrip"].ToString().ToLower() == "(B) ITC Reversed".ToLower())
                    {
                        excelrange = "A" + rowno.ToString();
                        val = dt2.Rows[i]["descrip"].ToString();
                        print_excelValueMultiplesheet(ref workbook, excelrange, val, 0, true, gen_sheetno);
                    }
                    else
                    {
                        // Sets the flag that makes the rest of the table bold, as described above.
                        if (dt2.Rows[i]["descrip"].ToString().ToLower() == "(C) Net ITC Available (A) - (B)".ToLower()
                               || dt2.Rows[i]["descrip"].ToString().ToLower() == "Excluding Reverse Charge of ITC".ToLower())
                            istotaBlock = true;

                        excelrange = "A" + rowno.ToString();
                        val = dt2.Rows[i]["descrip"].ToString();
                        // Description and amounts in this row follow istotaBlock for bold, so the
                        // row reads as one unit.
                        print_excelValueMultiplesheet(ref workbook, excelrange, val, 0, istotaBlock, gen_sheetno);
                        excelrange = "B" + rowno.ToString();

                        val = dt2.Rows[i]["igst"].ToString();
                        print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, istotaBlock, gen_sheetno);
                        excelrange = "C" + rowno.ToString();
                        val = dt2.Rows[i]["cgst"].ToString();
                        print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, istotaBlock, gen_sheetno);
                        excelrange = "D" + rowno.ToString();
                        val = dt2.Rows[i]["sgst"].ToString();
                        print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, istotaBlock, gen_sheetno);
                        excelrange = "E" + rowno.ToString();
                        val = dt2.Rows[i]["cess"].ToString();
                        print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, istotaBlock, gen_sheetno);
                        
                        gstTot = new decimal(0);
                        // GST total for the row, the sum of the four tax columns, written in
                        // column F.
                        gstTot = CDec(dt2.Rows[i]["igst"].ToString()) + CDec(dt2.Rows[i]["cgst"].ToString()) + CDec(dt2.Rows[i]["sgst"].ToString())
                                + CDec(dt2.Rows[i]["cess"].ToString());
                        excelrange = "F" + rowno.ToString();
                        val = gstTot.ToString();
                        print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, istotaBlock, gen_sheetno);
                    }

                }


                rowno = rowno + 1;
                // The second increment leaves a blank row between the 3B ITC table and the second
                // ITC table.
                rowno = rowno + 1;
                excelrange = "A" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Name = "Arial";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Size = 10;
                // The sub-heading names the second ITC source by supply type: book figures, or
                // GSTR-2A.
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = suppyTyp == "book" ? "-As Per GSTR-2(Books)" : "-As Per GSTR-2A";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].Merge();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Interior.Color = System.Drawing.Color.LightYellow;

                rowno = rowno + 1;
                excelrange = "A" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "Details";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "B" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "IGST";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "C" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "CGST";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "D" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "SGST";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "E" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "CESS";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].WrapText = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].Interior.Color = ColHeadingGrid;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                excelrange = "F" + rowno.ToString();
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Value = "GST Total";
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[excelrange].Font.Bold = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].WrapText = true;
                workbook.Worksheets[gen_sheetno].Range[rowno, 1, rowno, fincol].Interior.Color = ColHeadingGrid;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                workbook.Worksheets[gen_sheetno].Cells[rowno, 1, rowno, fincol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                // Totals are zeroed before the second ITC table.
                gstGrandTot = 0; igst = 0; cgst = 0; sgst = 0; cess = 0; gstTot = 0; tottxval = 0;
                // Supply type "out" prints table 3 as document-type rows followed by a signed
                // total. "book" prints it with the same heading-and-bold layout as the 3B ITC
                // table. Any other value prints only the heading row.
                if (suppyTyp == "out")
                {
                    // Every row of table 3 is printed whatever its description; only the sign of
                    // its contribution to the totals changes.
                    for (int i = 0; i < dt4.Rows.Count; i++)
                    {
                        rowno = rowno + 1;
                        excelrange = "A" + rowno.ToString();
                        val = dt4.Rows[i]["descrip"].ToString();
                        print_excelValueMultiplesheet(ref workbook, excelrange, val, 0, false, gen_sheetno);

                        excelrange = "B" + rowno.ToString();
                        val = dt4.Rows[i]["igst"].ToString();
                        print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);
                        excelrange = "C" + rowno.ToString();
                        val = dt4.Rows[i]["cgst"].ToString();
                        print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);
                        excelrange = "D" + rowno.ToString();
                        val = dt4.Rows[i]["sgst"].ToString();
                        print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);
                        excelrange = "E" + rowno.ToString();
                        val = dt4.Rows[i]["cess"].ToString();
                        print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);

                        gstTot = new decimal(0);
                        gstTot = CDec(dt4.Rows[i]["igst"].ToString()) + CDec(dt4.Rows[i]["cgst"].ToString()) + CDec(dt4.Rows[i]["sgst"].ToString())
                                + CDec(dt4.Rows[i]["cess"].ToString());
                        excelrange = "F" + rowno.ToString();
                        val = gstTot.ToString();
                        print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, false, gen_sheetno);
                        // This is an exact, case-sensitive match. Invoice, Debit Note and ISD rows
                        // add to the totals, and any other description subtracts. For example,
                        // Invoice IGST 100, Debit Note 20 and a credit note row of 30 give a total
                        // IGST of 90.
                        if (dt4.Rows[i]["descrip"].ToString() == "Invoice" || dt4.Rows[i]["descrip"].ToString() == "Debit Note" || dt4.Rows[i]["descrip"].ToString() == "ISD")
                        {
                            igst += CDec(dt4.Rows[i]["igst"].ToString());
                            cgst += CDec(dt4.Rows[i]["cgst"].ToString());
                            sgst += CDec(dt4.Rows[i]["sgst"].ToString());
                            cess += CDec(dt4.Rows[i]["cess"].ToString());
                            gstGrandTot += gstTot;
                        }
                        else
                        {
                            igst -= CDec(dt4.Rows[i]["igst"].ToString());
                            cgst -= CDec(dt4.Rows[i]["cgst"].ToString());
                            sgst -= CDec(dt4.Rows[i]["sgst"].ToString());
                            cess -= CDec(dt4.Rows[i]["cess"].ToString());
                            gstGrandTot -= gstTot;

                        }

                    }

                    rowno = rowno + 1;
                    excelrange = "A" + rowno.ToString();
                    // The label states the signed sum that the loop builds.
                    val = "Total (Invoice + Debit Note - Credit Note + ISD)";
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 0, true, gen_sheetno);
                    excelrange = "B" + rowno.ToString();
                    val = igst.ToString("####0.00");
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                    excelrange = "C" + rowno.ToString();
                    val = cgst.ToString("####0.00");
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                    excelrange = "D" + rowno.ToString();
                    val = sgst.ToString("####0.00");
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                    excelrange = "E" + rowno.ToString();
                    val = cess.ToString("####0.00");
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                    excelrange = "F" + rowno.ToString();
                    val = gstGrandTot.ToString("####0.00");
                    print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, true, gen_sheetno);
                }
                else if (suppyTyp == "book")
                {
                    // Repeats the table 1 layout for table 3. The totals and the bold flag are
                    // reset here, and nothing is summed.
                    gstGrandTot = 0; igst = 0; cgst = 0; sgst = 0; cess = 0; gstTot = 0; tottxval = 0;
                    istotaBlock = false;
                    for (int i = 0; i < dt4.Rows.Count; i++)
                    {
                        rowno = rowno + 1;
                        // Same rule for the (A) and (B) group headings as in the 3B ITC table,
                        // compared without regard to case.
                        if (dt4.Rows[i]["descrip"].ToString().ToLower() == "(A) ITC Available (whether in full or part)".ToLower()
                            || dt4.Rows[i]["descrip"].ToString().ToLower() == "(B) ITC Reversed".ToLower())
                        {
                            excelrange = "A" + rowno.ToString();
                            val = dt4.Rows[i]["descrip"].ToString();
                            print_excelValueMultiplesheet(ref workbook, excelrange, val, 0, true, gen_sheetno);
                        }
                        else
                        {
                            // From the row matched here onward, every row of table 3 prints in
                            // bold.
                            if (dt4.Rows[i]["descrip"].ToString().ToLower() == "(C) Net ITC Available (A) - (B)".ToLower()
                                   || dt4.Rows[i]["descrip"].ToString().ToLower() == "Excluding Reverse Charge of ITC".ToLower())
                                istotaBlock = true;

                            excelrange = "A" + rowno.ToString();
                            val = dt4.Rows[i]["descrip"].ToString();
                            print_excelValueMultiplesheet(ref workbook, excelrange, val, 0, istotaBlock, gen_sheetno);
                            excelrange = "B" + rowno.ToString();

                            val = dt4.Rows[i]["igst"].ToString();
                            print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, istotaBlock, gen_sheetno);
                            excelrange = "C" + rowno.ToString();
                            val = dt4.Rows[i]["cgst"].ToString();
                            print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, istotaBlock, gen_sheetno);
                            excelrange = "D" + rowno.ToString();
                            val = dt4.Rows[i]["sgst"].ToString();
                            print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, istotaBlock, gen_sheetno);
                            excelrange = "E" + rowno.ToString();
                            val = dt4.Rows[i]["cess"].ToString();
                            print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, istotaBlock, gen_sheetno);

                            gstTot = new decimal(0);
                            gstTot = CDec(dt4.Rows[i]["igst"].ToString()) + CDec(dt4.Rows[i]["cgst"].ToString()) + CDec(dt4.Rows[i]["sgst"].ToString())
                            + CDec(dt4.Rows[i]["cess"].ToString());
                            excelrange = "F" + rowno.ToString();
                            val = gstTot.ToString();
                            print_excelValueMultiplesheet(ref workbook, excelrange, val, 1, istotaBlock, gen_sheetno);
                        }

                    }

                }



                // Cursor step after the ITC block, before the remarks offset is added.
                rowno = rowno + 1;
            }
            // The remarks heading sits two rows below the cursor, in bold green underlined text
            // merged over A to F. This part runs for every flag value and writes to index 1, the
            // sheet filled above.
            int nolineadd = rowno + 2;
            excelrange = "A" + nolineadd.ToString();
            workbook.Worksheets[1].Cells[excelrange].Font.Name = "Arial";
            workbook.Worksheets[1].Cells[excelrange].Font.Size = 10;
            workbook.Worksheets[1].Cells[excelrange].Value = "Remarks :- ";
            workbook.Worksheets[1].Cells[excelrange].Font.Bold = true;
            workbook.Worksheets[1].Cells[excelrange].Font.Underline=XlUnderlineStyle.xlUnderlineStyleSingle;
            workbook.Worksheets[1].Range[nolineadd, 1, nolineadd,6].Merge();
            workbook.Worksheets[1].Cells[excelrange].Font.Color=Color.Green;

            // Remark body row under the heading, filled first with grey placeholder text that
            // wraps and aligns to the top.
            nolineadd++;
            excelrange = "A" + nolineadd.ToString();
            workbook.Worksheets[1].Cells[excelrange].Font.Name = "Arial";
            workbook.Worksheets[1].Cells[excelrange].Font.Size = 10;
            workbook.Worksheets[1].Cells[excelrange].Value = "Write your Remarks...";
            workbook.Worksheets[1].Cells[excelrange].Font.Bold = false;
            // By default the remark cell is merged over this row and the next, across A to F.
            workbook.Worksheets[1].Range[nolineadd, 1, nolineadd + 1, 6].Merge();
            workbook.Worksheets[1].Cells[excelrange].Font.Color = Color.DarkGray;
            workbook.Worksheets[1].Cells[excelrange].WrapText = true;
            workbook.Worksheets[1].Cells[excelrange].VerticalAlignment = XlVAlign.xlVAlignTop;
            // The remark key depends on the section: "3B3_1" for the outward block, and "3B4_" for
            // every other flag, including unrecognised ones.
            string block1 = flag == "gstr0" ? "3B3_1" : "3B4_";
            // The saved remark is looked up by year, period, section key, supply type and the
            // party code in session.
            string strrmk = new Cls3BCommon1().Get3BUserRemark_Ex(year, gridperiod, block1, suppyTyp, Session["GstCodeNo"].ToString());
            // A saved remark replaces the placeholder and turns the text black; a null or empty
            // result keeps the grey placeholder.
            if (!string.IsNullOrEmpty(strrmk))
            {
                workbook.Worksheets[1].Cells[excelrange].Value = strrmk;
                workbook.Worksheets[1].Cells[excelrange].Font.Color = Color.Black;
                // Multi-line remarks get a taller merge. Starting at row 40, a remark with two
                // newlines splits into 3 pieces, so rows 40 to 43 are merged across A to F.
                if (strrmk.Contains("\n"))
                {
                    int cnew1 = nolineadd + strrmk.Split('\n').Length;
                    workbook.Worksheets[1].Range[nolineadd, 1, cnew1, 6].Merge();
                }
            }


            //////*********creating excel workbook************////
            Stream stream = new MemoryStream();
            // Saved in the binary Excel 97-2003 format, which the .xls names used below match.
            workbook.SaveAs(stream, XlFileFormat.xlExcel8);
            byte[] xlyte = new byte[stream.Length];
            // SaveAs leaves the stream positioned at its end, so it is rewound before its whole
            // length is read into xlyte in a single Read.
            stream.Position = 0;
            stream.Read(xlyte, 0, (int)stream.Length);
            stream.Close();
            //// xlyte now contains the data


            /////******sending mail*********//////

            string selopt = QueryStrings["filopt"].ToString();

            // Download path: the workbook returns as base64 text in the response. Mail path: it is
            // zipped and attached.
            if (!isoneZipfile)
            {
                string CallbackUrl = "../Gstr3B_SW_Compr_G1.htm?filopt=" + selopt;
                // The base64 text goes into the hidden field before the control check; on the
                // download path it is also the entire response body.
                hdnExcelData.Value = Convert.ToBase64String(xlyte);
                // When the page has no hdnCheckAX control, the method returns here. The session
                // keys are then left unset, and this method writes nothing to the response.
                if (this.Page.FindControl("hdnCheckAX") == null) return;

                // Session keeps a file name, a marker value and the raw workbook bytes, under
                // fixed keys, for use beyond this request.
                Session["sFilename"] = "clt.xls";


                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = xlyte;

                // The response is cleared so only the base64 text is sent. Response.End then stops
                // page processing, so nothing after it runs on this path.
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
            }
            else
            {
                //////********* zipping files********///////


                string fd = Server.MapPath("~/BrineVik");
                // The zip uses a per-request file name in the application folder, so concurrent
                // calls do not share one file.
                string fil = Path.Combine(fd, Guid.NewGuid().ToString("N") + "_Gstr3B_SW_Compr_G1.zip");

                // Removes any file already at that path before the zip is written there.
                if (File.Exists(fil)) File.Delete(fil);

                // 4 KB copy buffer used by StreamUtils.Copy.
                byte[] buffer = new byte[4096];
                MemoryStream stredirect = new MemoryStream();
                var s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(stredirect);
                // Level 9 is the highest compression level on SharpZipLib's 0 to 9 scale.
                s.SetLevel(9);

                MemoryStream strmpdf = new MemoryStream(xlyte);
                strmpdf.Position = 0;
                // The archive holds one entry, Gstr3B_SW_Compr_G1.xls, whose content is copied
                // from a fresh MemoryStream over the workbook bytes.
                s.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("Gstr3B_SW_Compr_G1.xls"));
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(strmpdf, s, buffer);
                s.CloseEntry();

                // Finish writes the zip's central directory but leaves the underlying MemoryStream
                // open, so its bytes can still be read below.
                s.Finish();
                // GetBuffer returns the whole internal buffer, which can be longer than the data
                // written. Trimming Capacity to Length first makes bt exactly the zip bytes.
                stredirect.Capacity = (int)stredirect.Length;
                stredirect.Position = 0;
                byte[] bt = stredirect.GetBuffer();
                // The zip bytes pass through the file on disk and are read back into xlyte, so
                // from here on xlyte holds the zip rather than the xls. The file is deleted
                // straight after.
                File.WriteAllBytes(fil, bt);
                xlyte = File.ReadAllBytes(fil);
                File.Delete(fil);
                // The mail object is created for the party code. Its subject is the company name
                // followed by a text chosen by supply type.
                EvraNia.CoMailer.MailUtil clk = new EvraNia.CoMailer.MailUtil(sCodeNo);
                string strsubjt = suppyTyp == "book" ? "Please find Compare 3B with Books" : "Please find Compare 3B with GSTR-1 & 2A";
                clk.Subject = getCompname(sCodeNo) + " : " + strsubjt;
                clk.Header = "Dear Sir/Madam,";
                // The body reuses the row-2 caption, for example " Please Check Comparison of
                // GSTR-3B with Books for the year 2019-2020.", including the leading space.
                string str = " Please Check " + subhdr1;
                clk.Body = str;
                clk.Footer = "By BrineVik";
                // The attachment is named with a .zip extension because xlyte now holds the zipped
                // workbook.
                clk.AddFile(xlyte, "Gstr3B_SW_Compr_G1.zip");
                clk.MailFrom = "BrineVik";
                // The mail object is stored in session before the redirect. Both redirect targets
                // point at the comparison page with the same filing option.
                Session["Co_Mail"] = clk;
                clk.Redirect("~/BrineVik/Gstr3B_SW_Compr_G1.htm?filopt=" + selopt, "~/BrineVik/Gstr3B_SW_Compr_G1.htm?filopt=" + selopt, -1, "");
            }

        }
    }
}
