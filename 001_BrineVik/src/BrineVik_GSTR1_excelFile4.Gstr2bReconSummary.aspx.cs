/*
 * Exports a yearly GSTR-2B reconciliation summary as a legacy Excel workbook, and holds the data
 * queries behind it. print_Comapre_3B_2b_books gets the layout table from a stored procedure and
 * writes a company line, a title line, a month banner row and an IGST/CGST/SGST/CESS/TOTAL
 * sub-heading row. It then writes one worksheet row per data row, with five tax columns for each
 * month from April to March and a final total block. The workbook is base64-encoded into a hidden
 * field and into the response body, and its raw bytes are kept in session state. The detail
 * queries build their connection from the year they are given; get_TradeName instead reads its
 * code and year from session and query string.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using NativeExcel;
using EvraNia;
using System.Web.Configuration;
using EvraNia.CommFunctions;
using System.Data.SqlTypes;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia.Function;
using GSTExtLib;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Builds the summary sheet for the year taken from queryParams and the code in sCodeNo, then
    /// ends the response, so the page renders nothing else on this request. Rows are laid out as: 1
    /// company, 2 title, 3 month banners, 4 column sub-headings, 5 onward data.
    /// </summary>
    private void print_Comapre_3B_2b_books()
    {
        // The year is the start of the financial year. For example, 2023 gives the label
        // "F.Y.:2023-2024", headings from "Apr, 2023" to "Dec, 2023", and "Jan, 2024" to "Mar,
        // 2024".
        int year = Convert.ToInt16(queryParams["year"]);
        // Only Tables[0] of the returned set is written to the sheet; the second table is fetched
        // but not used here.
        DataSet ds = get_dataComapre_3B_2b_books(sCodeNo, year);
        IWorkbook workbook = Factory.CreateWorkbook();
        string sHeadingText = "GSTR-2B Reconciliation Summary";
        int iSheetNum = 1;
        // When the factory returns no workbook, nothing is written and the response is left
        // untouched.
        if (workbook != null)
        {
            workbook.Worksheets.Add();
            // rowPointer is the current 1-based sheet row. Each block increments it before writing
            // its row, so the header rows and data rows follow one another without gaps.
            int rowPointer = 1;
            string excelcol = "";
            excelcol = "A" + rowPointer;

            //Company Details
            Coffice comp = new Coffice();
            // The returned row must carry Name and GSTIN columns, which are read straight away.
            DataRow dRow = comp.GetClientDetailDro("Name", sCodeNo);
            string sCompName = dRow["Name"].ToString();
            string sCompGSTIN = dRow["GSTIN"].ToString();            
            string sFY = "F.Y.:" + year + "-" + Convert.ToString(year + 1);
            sCompName = sCompName + " (" + sFY + ")";

            workbook.Worksheets[iSheetNum].Name = "Summary";
            workbook.Worksheets[iSheetNum].Cells.Font.Name = "Arial";
            workbook.Worksheets[iSheetNum].Cells.Font.Size = 9;
            // Cell A1 ends up as "Name (F.Y.:2023-2024) (GSTIN) ", with a trailing space, because
            // the year label was already appended to the name above.
            workbook.Worksheets[iSheetNum].Cells[excelcol].Value = sCompName + " (" + sCompGSTIN + ") ";
            workbook.Worksheets[iSheetNum].Cells[excelcol].Font.Bold = true;            
            // The company line is merged over row 1, columns 1 to 20 (A through T), so the long
            // text shows as one cell.
            workbook.Worksheets[iSheetNum].Range[1, 1, 1, 20].Merge();

            rowPointer++;
            excelcol = "A" + rowPointer;
            // The whole-sheet font is set again here; it is the same Arial 9 as above.
            workbook.Worksheets[iSheetNum].Cells.Font.Name = "Arial";
            workbook.Worksheets[iSheetNum].Cells.Font.Size = 9;
            workbook.Worksheets[iSheetNum].Cells[excelcol].Value = sHeadingText;
            workbook.Worksheets[iSheetNum].Cells[excelcol].Font.Bold = true;
            // The title is merged over a narrower span, row 2, columns 1 to 10 (A through J).
            workbook.Worksheets[iSheetNum].Range[2, 1, 2, 10].Merge();
            rowPointer++;

            //Set SIZE
            workbook.Worksheets[iSheetNum].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
            // Column B holds the Particular text, so it is far wider than the serial-number column
            // A.
            workbook.Worksheets[iSheetNum].Cells["B1"].ColumnWidth = Convert.ToDouble(85);
            int m = 0;
            int excelcolnew = 0;
            // Runs for m = 4 through 16, which is 13 passes. Each pass gives width 15 to the five
            // columns that the lookup returns for the IGST, CGST, SGST, CESS and TOTAL labels.
            for (m = 4; m <= 16; m++)
            {
                excelcolnew = get_excelCol_forComapre_3B_2b_books(m, "IGST");
                // The column number is turned into a letter address and suffixed with row 1;
                // ColumnWidth set through that one cell applies to the whole column.
                excelcol = Return_excelcol(excelcolnew) + "1";
                workbook.Worksheets[iSheetNum].Cells[excelcol].ColumnWidth = Convert.ToDouble(15);

                excelcolnew = get_excelCol_forComapre_3B_2b_books(m, "CGST");
                excelcol = Return_excelcol(excelcolnew) + "1";
                workbook.Worksheets[iSheetNum].Cells[excelcol].ColumnWidth = Convert.ToDouble(15);

                excelcolnew = get_excelCol_forComapre_3B_2b_books(m, "SGST");
                excelcol = Return_excelcol(excelcolnew) + "1";
                workbook.Worksheets[iSheetNum].Cells[excelcol].ColumnWidth = Convert.ToDouble(15);

                excelcolnew = get_excelCol_forComapre_3B_2b_books(m, "CESS");
                excelcol = Return_excelcol(excelcolnew) + "1";
                workbook.Worksheets[iSheetNum].Cells[excelcol].ColumnWidth = Convert.ToDouble(15);

                excelcolnew = get_excelCol_forComapre_3B_2b_books(m, "TOTAL");
                excelcol = Return_excelcol(excelcolnew) + "1";
                workbook.Worksheets[iSheetNum].Cells[excelcol].ColumnWidth = Convert.ToDouble(15);

            }

            //Set Month Heading
            string year1 = Convert.ToString(year + 1);
            // Each banner gets an anchor cell and a first and last column number five apart. Apr
            // covers 3–7 (C–G), May 8–12 (H–L), and so on, up to TOTAL at 63–67 (BK–BO). The
            // letters and numbers are kept in step by hand, so they must change together.
            print_Comapre_3B_2b_books_SET_GRIDHeading(ref workbook, iSheetNum, rowPointer, "C" + rowPointer, "Apr, " + year, 3, 7);
            print_Comapre_3B_2b_books_SET_GRIDHeading(ref workbook, iSheetNum, rowPointer, "H" + rowPointer, "May, " + year, 8, 12);
            print_Comapre_3B_2b_books_SET_GRIDHeading(ref workbook, iSheetNum, rowPointer, "M" + rowPointer, "Jun, " + year, 13, 17);
            print_Comapre_3B_2b_books_SET_GRIDHeading(ref workbook, iSheetNum, rowPointer, "R" + rowPointer, "Jul, " + year, 18, 22);
            print_Comapre_3B_2b_books_SET_GRIDHeading(ref workbook, iSheetNum, rowPointer, "W" + rowPointer, "Aug, " + year, 23, 27);
            print_Comapre_3B_2b_books_SET_GRIDHeading(ref workbook, iSheetNum, rowPointer, "AB" + rowPointer, "Sep, " + year, 28, 32);
            print_Comapre_3B_2b_books_SET_GRIDHeading(ref workbook, iSheetNum, rowPointer, "AG" + rowPointer, "Oct, " + year, 33, 37);
            print_Comapre_3B_2b_books_SET_GRIDHeading(ref workbook, iSheetNum, rowPointer, "AL" + rowPointer, "Nov, " + year, 38, 42);
            print_Comapre_3B_2b_books_SET_GRIDHeading(ref workbook, iSheetNum, rowPointer, "AQ" + rowPointer, "Dec, " + year, 43, 47);
            // January to March fall in the next calendar year, so these three banners use year1
            // rather than year.
            print_Comapre_3B_2b_books_SET_GRIDHeading(ref workbook, iSheetNum, rowPointer, "AV" + rowPointer, "Jan, " + year1, 48, 52);
            print_Comapre_3B_2b_books_SET_GRIDHeading(ref workbook, iSheetNum, rowPointer, "BA" + rowPointer, "Feb, " + year1, 53, 57);
            print_Comapre_3B_2b_books_SET_GRIDHeading(ref workbook, iSheetNum, rowPointer, "BF" + rowPointer, "Mar, " + year1, 58, 62);
            print_Comapre_3B_2b_books_SET_GRIDHeading(ref workbook, iSheetNum, rowPointer, "BK" + rowPointer, "TOTAL", 63, 67);

            // Row 4 holds the column sub-headings. Columns A and B are drawn here with all four
            // borders; the tax columns are handled by the calls below.
            rowPointer++;
            excelcol = "A" + rowPointer;
            //Set SubHeading Gird Fitting
            workbook.Worksheets[iSheetNum].Cells.Font.Name = "Arial";
            workbook.Worksheets[iSheetNum].Cells.Font.Size = 9;
            workbook.Worksheets[iSheetNum].Cells[excelcol].Value = "sno";
            workbook.Worksheets[iSheetNum].Cells[excelcol].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            workbook.Worksheets[iSheetNum].Cells[excelcol].Font.Bold = true;
            workbook.Worksheets[iSheetNum].Cells[rowPointer, 1, rowPointer, 1].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNum].Cells[rowPointer, 1, rowPointer, 1].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNum].Cells[rowPointer, 1, rowPointer, 1].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNum].Cells[rowPointer, 1, rowPointer, 1].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            excelcol = "B" + rowPointer;
            workbook.Worksheets[iSheetNum].Cells[excelcol].Value = "Particular";
            workbook.Worksheets[iSheetNum].Cells[excelcol].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            workbook.Worksheets[iSheetNum].Cells[excelcol].Font.Bold = true;
            workbook.Worksheets[iSheetNum].Cells[rowPointer, 2, rowPointer, 2].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNum].Cells[rowPointer, 2, rowPointer, 2].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNum].Cells[rowPointer, 2, rowPointer, 2].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            workbook.Worksheets[iSheetNum].Cells[rowPointer, 2, rowPointer, 2].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            // Both strings are split on '~' and paired by position. Each block needs five letters
            // and five labels in the same order, for example C→IGST up to G→TOTAL.
            print_Comapre_3B_2b_books_SET_GRIDHeading2(ref workbook, iSheetNum, rowPointer, "C~D~E~F~G", "IGST~CGST~SGST~CESS~TOTAL", 3, 7);
            print_Comapre_3B_2b_books_SET_GRIDHeading2(ref workbook, iSheetNum, rowPointer, "H~I~J~K~L", "IGST~CGST~SGST~CESS~TOTAL", 8, 12);
            print_Comapre_3B_2b_books_SET_GRIDHeading2(ref workbook, iSheetNum, rowPointer, "M~N~O~P~Q", "IGST~CGST~SGST~CESS~TOTAL", 13, 17);
            print_Comapre_3B_2b_books_SET_GRIDHeading2(ref workbook, iSheetNum, rowPointer, "R~S~T~U~V", "IGST~CGST~SGST~CESS~TOTAL", 18, 22);
            print_Comapre_3B_2b_books_SET_GRIDHeading2(ref workbook, iSheetNum, rowPointer, "W~X~Y~Z~AA", "IGST~CGST~SGST~CESS~TOTAL", 23, 27);
            print_Comapre_3B_2b_books_SET_GRIDHeading2(ref workbook, iSheetNum, rowPointer, "AB~AC~AD~AE~AF", "IGST~CGST~SGST~CESS~TOTAL", 28, 32);
            print_Comapre_3B_2b_books_SET_GRIDHeading2(ref workbook, iSheetNum, rowPointer, "AG~AH~AI~AJ~AK", "IGST~CGST~SGST~CESS~TOTAL", 33, 37);
            print_Comapre_3B_2b_books_SET_GRIDHeading2(ref workbook, iSheetNum, rowPointer, "AL~AM~AN~AO~AP", "IGST~CGST~SGST~CESS~TOTAL", 38, 42);
            print_Comapre_3B_2b_books_SET_GRIDHeading2(ref workbook, iSheetNum, rowPointer, "AQ~AR~AS~AT~AU", "IGST~CGST~SGST~CESS~TOTAL", 43, 47);
            print_Comapre_3B_2b_books_SET_GRIDHeading2(ref workbook, iSheetNum, rowPointer, "AV~AW~AX~AY~AZ", "IGST~CGST~SGST~CESS~TOTAL", 48, 52);
            print_Comapre_3B_2b_books_SET_GRIDHeading2(ref workbook, iSheetNum, rowPointer, "BA~BB~BC~BD~BE", "IGST~CGST~SGST~CESS~TOTAL", 53, 57);
            print_Comapre_3B_2b_books_SET_GRIDHeading2(ref workbook, iSheetNum, rowPointer, "BF~BG~BH~BI~BJ", "IGST~CGST~SGST~CESS~TOTAL", 58, 62);
            print_Comapre_3B_2b_books_SET_GRIDHeading2(ref workbook, iSheetNum, rowPointer, "BK~BL~BM~BN~BO", "IGST~CGST~SGST~CESS~TOTAL", 63, 67);

            // Rows are read through the table's default view, which has no sort or filter set
            // here, so they come out in the order the procedure returned them.
            DataView dv = ds.Tables[0].DefaultView;
            string value = "";
            int dataIndex = 0;
            // An empty result leaves the sheet with only its four header rows. Otherwise data
            // starts on row 5 and each record takes exactly one row.
            for (dataIndex = 0; dataIndex < dv.Count; dataIndex++)
            {
                rowPointer++;
                excelcol = "A" + rowPointer;
                // Values are read by fixed column names; a result set lacking any of these names
                // makes the indexer throw and stops the export.
                value = dv[dataIndex]["SrNo"].ToString();
                // Serial number and Particular cells are written with 0 as the fourth argument,
                // while every amount cell below passes 1.
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 0, false, iSheetNum);

                excelcol = "B" + rowPointer;
                value = dv[dataIndex]["Particular"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 0, false, iSheetNum);

                excelcol = "C" + rowPointer;
                // Amount columns are named tax type plus a two-digit calendar month. Suffix 04
                // (April) fills C–G, and the sheet follows financial-year order, so 01–03 come
                // after 12.
                value = dv[dataIndex]["IGST04"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "D" + rowPointer;
                value = dv[dataIndex]["CGST04"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "E" + rowPointer;
                value = dv[dataIndex]["SGST04"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "F" + rowPointer;
                value = dv[dataIndex]["CESS04"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "G" + rowPointer;
                value = dv[dataIndex]["TOTAL04"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                // May amounts, suffix 05, fill H–L under the second banner.
                excelcol = "H" + rowPointer;
                value = dv[dataIndex]["IGST05"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "I" + rowPointer;
                value = dv[dataIndex]["CGST05"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "J" + rowPointer;
                value = dv[dataIndex]["SGST05"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "K" + rowPointer;
                value = dv[dataIndex]["CESS05"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "L" + rowPointer;
                value = dv[dataIndex]["TOTAL05"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "M" + rowPointer;
                value = dv[dataIndex]["IGST06"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "N" + rowPointer;
                value = dv[dataIndex]["CGST06"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "O" + rowPointer;
                value = dv[dataIndex]["SGST06"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "P" + rowPointer;
                value = dv[dataIndex]["CESS06"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "Q" + rowPointer;
                value = dv[dataIndex]["TOTAL06"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                // July amounts, suffix 07, fill R–V; each later month moves five columns to the
                // right.
                excelcol = "R" + rowPointer;
                value = dv[dataIndex]["IGST07"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "S" + rowPointer;
                value = dv[dataIndex]["CGST07"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "T" + rowPointer;
                value = dv[dataIndex]["SGST07"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "U" + rowPointer;
                value = dv[dataIndex]["CESS07"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "V" + rowPointer;
                value = dv[dataIndex]["TOTAL07"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);



                // August, suffix 08, fills W–AA; this is the first block whose last column has a
                // two-letter name.
                excelcol = "W" + rowPointer;
                value = dv[dataIndex]["IGST08"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "X" + rowPointer;
                value = dv[dataIndex]["CGST08"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "Y" + rowPointer;
                value = dv[dataIndex]["SGST08"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "Z" + rowPointer;
                value = dv[dataIndex]["CESS08"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AA" + rowPointer;
                value = dv[dataIndex]["TOTAL08"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AB" + rowPointer;
                value = dv[dataIndex]["IGST09"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AC" + rowPointer;
                value = dv[dataIndex]["CGST09"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AD" + rowPointer;
                value = dv[dataIndex]["SGST09"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AE" + rowPointer;
                value = dv[dataIndex]["CESS09"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AF" + rowPointer;
                value = dv[dataIndex]["TOTAL09"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);



                // October, suffix 10, fills AG–AK.
                excelcol = "AG" + rowPointer;
                value = dv[dataIndex]["IGST10"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AH" + rowPointer;
                value = dv[dataIndex]["CGST10"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AI" + rowPointer;
                value = dv[dataIndex]["SGST10"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AJ" + rowPointer;
                value = dv[dataIndex]["CESS10"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AK" + rowPointer;
                value = dv[dataIndex]["TOTAL10"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AL" + rowPointer;
                value = dv[dataIndex]["IGST11"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AM" + rowPointer;
                value = dv[dataIndex]["CGST11"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AN" + rowPointer;
                value = dv[dataIndex]["SGST11"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AO" + rowPointer;
                value = dv[dataIndex]["CESS11"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AP" + rowPointer;
                value = dv[dataIndex]["TOTAL11"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "Aq" + rowPointer;
                value = dv[dataIndex]["IGST12"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AR" + rowPointer;
                value = dv[dataIndex]["CGST12"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AS" + rowPointer;
                value = dv[dataIndex]["SGST12"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AT" + rowPointer;
                value = dv[dataIndex]["CESS12"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AU" + rowPointer;
                value = dv[dataIndex]["TOTAL12"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                // January, suffix 01, fills AV–AZ under the "Jan" banner labelled with year + 1.
                excelcol = "AV" + rowPointer;
                value = dv[dataIndex]["IGST01"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AW" + rowPointer;
                value = dv[dataIndex]["CGST01"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AX" + rowPointer;
                value = dv[dataIndex]["SGST01"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AY" + rowPointer;
                value = dv[dataIndex]["CESS01"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "AZ" + rowPointer;
                value = dv[dataIndex]["TOTAL01"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BA" + rowPointer;
                value = dv[dataIndex]["IGST02"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BB" + rowPointer;
                value = dv[dataIndex]["CGST02"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BC" + rowPointer;
                value = dv[dataIndex]["SGST02"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BD" + rowPointer;
                value = dv[dataIndex]["CESS02"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BE" + rowPointer;
                value = dv[dataIndex]["TOTAL02"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);


                excelcol = "BA" + rowPointer;
                value = dv[dataIndex]["IGST02"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BB" + rowPointer;
                value = dv[dataIndex]["CGST02"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BC" + rowPointer;
                value = dv[dataIndex]["SGST02"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BD" + rowPointer;
                value = dv[dataIndex]["CESS02"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BE" + rowPointer;
                value = dv[dataIndex]["TOTAL02"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                // March, suffix 03, fills BF–BJ, the last month block before the totals.
                excelcol = "BF" + rowPointer;
                value = dv[dataIndex]["IGST03"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "Bg" + rowPointer;
                value = dv[dataIndex]["CGST03"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BH" + rowPointer;
                value = dv[dataIndex]["SGST03"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BI" + rowPointer;
                value = dv[dataIndex]["CESS03"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BJ" + rowPointer;
                value = dv[dataIndex]["TOTAL03"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);



                // The total block BK–BO takes TOTALIGST, TOTALCGST, TOTALSGST, TOTALCESS and
                // TOTALALL as returned by the query; nothing is summed in this method.
                excelcol = "Bk" + rowPointer;
                value = dv[dataIndex]["TOTALIGST"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BL" + rowPointer;
                value = dv[dataIndex]["TOTALCGST"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BM" + rowPointer;
                value = dv[dataIndex]["TOTALSGST"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BN" + rowPointer;
                value = dv[dataIndex]["TOTALCESS"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);

                excelcol = "BO" + rowPointer;
                value = dv[dataIndex]["TOTALALL"].ToString();
                print_excelValueMultiplesheet(ref workbook, excelcol, value, 1, false, iSheetNum);






            }


            // xlWorkbookNormal is the binary .xls format, which matches the "clt.xls" name stored
            // in session below.
            MemoryStream ms = new MemoryStream();
            workbook.SaveAs(ms, XlFileFormat.xlWorkbookNormal);
            // The buffer is sized from the stream length, and the position is rewound to 0 first,
            // because SaveAs leaves it at the end. Reading from the end would copy nothing.
            byte[] bytes = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(bytes, 0, (int)ms.Length);
            ms.Close();
            // The client receives the workbook as base64 text rather than as a binary attachment.
            hdnExcelData.Value = Convert.ToBase64String(bytes);
            // Session keeps the file name, a marker string and the raw bytes under fixed keys, so
            // other code can read them by those names.
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = bytes;
            // Clear discards any buffered page output, so the body is only the base64 text. End
            // then stops the page lifecycle.
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();
        }
    }
    
    private DataSet get_dataComapre_3B_2b_books(string codeno, int year)
    {
        DataSet ds = new DataSet();
        // The connection string is built for the GST software and the given year, so each
        // financial year is read from the store that year selects.
        string sConnectionString = new Function().GetDatabaseString(sSoftwares.SOFT_GST, year);
        using (SqlConnection conn = new SqlConnection(sConnectionString))
        {
            conn.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_GSTR2B_layout2", conn);            
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@codeNo", codeno));
            // CommandTimeout is in seconds, so 300000 allows about 83 hours before ADO.NET gives
            // up on the procedure.
            cmd.CommandTimeout = 300000;
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            // Fill reads every result set into its own table in the order the procedure returns
            // them.
            da.Fill(ds);
            conn.Close();
        }
        ds.Tables[0].TableName = "LayOut";
        ds.Tables[1].TableName = "Options";
        return ds;
    }

    private DataSet get_dataComapre_3B_2b_books_P5758(string codeno, int year,string RowID, int period)
    {
        DataSet ds = new DataSet();
        string sConnectionString = new Function().GetDatabaseString(sSoftwares.SOFT_GST, year);
        using (SqlConnection conn = new SqlConnection(sConnectionString))
        {
            conn.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_GSTR2B_layout2", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@codeNo", codeno));
            cmd.Parameters.Add(new SqlParameter("@Action", "view"));
            cmd.Parameters.Add(new SqlParameter("@RowID", RowID));
            cmd.Parameters.Add(new SqlParameter("@Period", period.ToString()));
            cmd.CommandTimeout = 300000;
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            da.Fill(ds);
            conn.Close();
        }
        ds.Tables[0].TableName = "LayOut";
        return ds;
    }
    
    /// <summary>
    /// Fetches the detail rows behind one summary row, always as a table named LayOutDetail. Row
    /// P31 reads the details table directly, while every other row ID goes through the report
    /// procedure with action "vchView".
    /// </summary>
    private DataSet get_dataComapre_3B_2b_booksDetail(string codeno, int year, string RowID, string Period,string schedule)
    {

        DataSet ds = new DataSet();
        if (RowID == "P31")
        {
            // Code and period are bound as parameters, and rows come back ordered by Id, so detail
            // lines keep their insertion order.
            string sqlQ = "SELECT* FROM dbo.tbl_gst_GSTR2B_layout2Dtls WHERE[CodeNo] = @CodeNo And[Period] = @Period And Point = 'P31' ORDER BY Id";
            // This branch uses an Enterprise Library Database for the DB.ID store. ExecuteDataSet
            // opens and closes its own connection, so no using block is needed here.
            Database db = new Function().GetDatabaseConnection(DB.ID, year);
            DbCommand dtlCmd = db.GetSqlStringCommand(sqlQ);
            db.AddInParameter(dtlCmd, "@CodeNo", DbType.String, codeno);
            db.AddInParameter(dtlCmd, "@Period", DbType.String, Period);
            ds = db.ExecuteDataSet(dtlCmd);
        }
        else
        {
            string sConnectionString = new Function().GetDatabaseString(sSoftwares.SOFT_GST, year);
            using (SqlConnection conn = new SqlConnection(sConnectionString))
            {
                conn.Open();
                // For P55 the caller's schedule argument is replaced with "INV~37", so whatever
                // was passed in has no effect for that row.
                if (RowID == "P55")
                    schedule = "INV~37";
                SqlCommand cmd = new SqlCommand("usp_gst_GSTR2B_layout2_Report", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@Action", "vchView"));
                cmd.Parameters.Add(new SqlParameter("@codeNo", codeno));
                cmd.Parameters.Add(new SqlParameter("@RowID", RowID));
                cmd.Parameters.Add(new SqlParameter("@Period", Period));
                cmd.Parameters.Add(new SqlParameter("@schedule", schedule));
                // int.MaxValue seconds means the report command is given no practical time limit.
                cmd.CommandTimeout = int.MaxValue;
                SqlDataAdapter da = new SqlDataAdapter(cmd);
                da.Fill(ds);
                conn.Close();
            }
        }
        // Both branches must return at least one table; an empty DataSet would make this rename
        // throw.
        ds.Tables[0].TableName = "LayOutDetail";
        return ds;
    }

    /// <summary>
    /// Returns the trade name for the code held in session under GstCodeNo, reading the year from
    /// the AssYear query value. A missing session entry or query value throws on ToString.
    /// </summary>
    string get_TradeName()
    {
        string codeno = Session["GstCodeNo"].ToString();
        int year = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        Database Db1 = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, year);
        // ISNULL turns a null trade name into an empty string, so the caller sees "" either for no
        // row or for a blank value.
        DbCommand cmd = Db1.GetSqlStringCommand("select isnull(tradename,'') tradename  from tbl_gst_ginfo where codeno = @codeno ");
        Db1.AddInParameter(cmd, "@codeno", DbType.String, codeno);
        DataSet ds1 = Db1.ExecuteDataSet(cmd);
        string tradename = "";
        // With several matching rows only the first is used; with none the empty default is
        // returned.
        if(ds1.Tables[0].Rows.Count >0)
            tradename = ds1.Tables[0].Rows[0][0].ToString();
        return tradename;
    }
}
