/*
 * Builds one worksheet of a GSTR-4A reconciliation workbook that puts each invoice from the books
 * ("As per Records", columns A–O) beside the matching GSTR-4A invoices (columns P–AB) and a column
 * block of differences (AC–AN). It reads its options from the page's queryParams and fills a
 * dataset through Reconciliation_SummaryRecordWise. Each dataset row carries a source tag: 'soft'
 * marks the records side and 'gstn' marks the GSTR-4A side. The dataset is reduced to distinct
 * invid/period pairs, and both sides are looked up for each pair. The sides are written row by
 * row, and the difference and status cells are then filled on the pair's first row.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Data.SqlClient;

using ICSharpCode.SharpZipLib.Zip;
using NativeExcel;
using System.Drawing;
using System.Web.SessionState;
public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page,IRequiresSessionState
{


        /// <summary>
        /// Adds and fills the sheet for one reconciliation type. stype becomes the sheet name and,
        /// with nature, selects the data. The "filter" query value decides which column blocks
        /// appear: 3 shows only the records side, 4 shows only the GSTR-4A side, and any other
        /// value shows all three blocks. Every filter test calls int.Parse again, so a non-numeric
        /// filter value throws a FormatException at the first test.
        /// </summary>
        private void print_GSTR_4A_Recon_recordwise_Format2Detail(ref IWorkbook book, string stype, int sheetno, string nature)
        {
            // rno keeps the sheet row where the current invoice pair starts. When one record is
            // matched by several GSTR-4A rows, the pair spans several rows, and the comparison and
            // status cells still go on the first of them.
            int rno = 0;
            string p_matchlevel = "";
            // year and period come straight from the query string. year is the first calendar year
            // of the financial year, and a period of 0 means all months.
            int year = int.Parse(queryParams["year"]);
            int period = int.Parse(queryParams["period"]);
            string ctinno = queryParams["ctin"].ToString();
            string ctinname = queryParams["cname"].ToString();
            // The title grows in steps. For example, with filter 2 and period 0 it becomes
            // "GSTR-4A Reconciliation Summary (Matched)  Month : All".
            string thisFormname = "GSTR-4A Reconciliation Summary";
            string xfilter = "";
            // Filter codes map to labels as follows: 1 Partly Matched, 2 Matched, 5 UnMatched, 3
            // Not in GSTR-4A, 4 Not in Records. Any other value leaves xfilter empty, and the
            // title then has no bracketed part.
            if (int.Parse(queryParams["filter"]) == 1) xfilter = "Partly Matched";
            if (int.Parse(queryParams["filter"]) == 2) xfilter = "Matched";
            if (int.Parse(queryParams["filter"]) == 5) xfilter = "UnMatched";
            if (int.Parse(queryParams["filter"]) == 3) xfilter = "Not in GSTR-4A";
            if (int.Parse(queryParams["filter"]) == 4) xfilter = "Not in Records";

            // The bracketed label is added only when a filter code matched one of the five values
            // above.
            if (xfilter.Trim() != "")
            {
                thisFormname = thisFormname + " (" + xfilter + ")";
            }

            // Return_MonName turns the numeric period into a month name for the title. A period of
            // zero is shown as "All" instead.
            if (period != 0)
            {
                GstReporting.clspcommon obj = new GstReporting.clspcommon();
                thisFormname = thisFormname + "  Month : " + obj.Return_MonName(period);
            }
            else
            {
                thisFormname = thisFormname + "  Month : All";
            }


            // icols is the last column used on the sheet, which is AN, column 40. Row 1's merge
            // and the heading-row borders both span columns 1 to icols.
            int icols =40;

            // strCrl is the one text buffer that every cell write goes through. RowTot holds the
            // records tax total, RowTot2 holds the GSTR-4A tax total, and RowTot1 holds their
            // difference.
            string strCrl = "";
            decimal RowTot = 0;
            decimal RowTot1 = 0;
            decimal RowTot2 = 0;

           

            // The dataset's first table holds both sides of the reconciliation. Rows are told
            // apart by the source column ('soft' or 'gstn') and are keyed by invid and period.
            System.Data.DataSet mdsconso = Reconciliation_SummaryRecordWise(stype, nature);
                
            
            // A new sheet is added, but all later writes address Worksheets[sheetno]. The caller's
            // sheetno must therefore point at the sheet intended for this report.
            book.Worksheets.Add(); 


                string cell = "A1";
                string p_status="";

                EvraNia.Coffice obj1 = new EvraNia.Coffice();
            // The client name is looked up by the page's sCodeNo. It opens the row 1 title
            // together with the financial-year span.
            System.Data.DataRow dr1 = obj1.GetClientDetailDro("Name", sCodeNo,0);
            string strname = dr1["Name"].ToString();
            // The financial year is written as a span of two years. For example, year 2019 gives
            // "F.Y.:2019-2020".
            string factyear = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1); ;
            strname = strname + " (" + factyear + ")";


            // The sheet takes the name of the reconciliation type passed in as stype.
            book.Worksheets[sheetno].Name = stype;

            // The font is set on the whole sheet, so every later cell inherits Arial 9 unless it
            // is changed. The same settings are repeated before each title cell.
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[cell].Value = strname;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            // Row 1 is merged across all 40 columns so that the client and year title spans the
            // full width.
            book.Worksheets[sheetno].Range[1, 1, 1, icols].Merge();


            cell = "A2";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[cell].Value = thisFormname;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            // Row 2 is split into two parts. A2:E2 holds the report title, and F2:M2 holds the
            // counterparty name and its GSTIN from the ctin and cname query values.
            book.Worksheets[sheetno].Range[2, 1, 2, 5].Merge();


            cell = "F2";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[cell].Value = ctinname + " ( " + ctinno + " )";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


            book.Worksheets[sheetno].Range[2, 6, 2, 13].Merge();




             // These are the colour sets for each block. fc and fp are used for the records side,
             // gs and gt for the GSTR-4A side, and hh and sespan for the difference side. fps is
             // defined but not used in this method.
             Color fc = ColHeadingGrid;

             Color fp = Color.FromArgb(242, 242, 242);
             Color fps = ColorTranslator.FromHtml("#fce4d6");

          
             Color gs = Color.FromArgb(47, 117, 181);
             Color gt = ColorTranslator.FromHtml("#ddebf7");

             Color hh = Color.FromArgb(248, 203, 173);
             Color sespan = Color.LightYellow;

             // The records caption in row 3 (A3:O3) is left out for filter 4, because that view
             // lists only GSTR-4A invoices.
             if (int.Parse(queryParams["filter"]) != 4)
             {
                 cell = "A3";
                 book.Worksheets[sheetno].Cells.Font.Name = "Arial";
                 book.Worksheets[sheetno].Cells.Font.Size = 9;

                 book.Worksheets[sheetno].Cells[cell].Value = "As per Records";
                 book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
                 book.Worksheets[sheetno].Range[3, 1, 3, 15].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                 book.Worksheets[sheetno].Range[3, 1, 3, 15].Merge();
                 book.Worksheets[sheetno].Range[3, 1, 3, 15].Interior.Color = fc;
             }


             // The GSTR-4A caption (P3:AB3) is left out for filter 3, because that view lists only
             // invoices from the records. It uses white text on the gs colour.
             if (int.Parse(queryParams["filter"]) != 3)
             {
                 cell = "P3";
                 book.Worksheets[sheetno].Cells.Font.Name = "Arial";
                 book.Worksheets[sheetno].Cells.Font.Size = 9;

                 book.Worksheets[sheetno].Cells[cell].Value = "As per GSTR-4A";
                 book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
                 book.Worksheets[sheetno].Range[3, 16, 3, 28].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                 book.Worksheets[sheetno].Range[3, 16, 3, 28].Merge();
                 book.Worksheets[sheetno].Range[3, 16, 3, 28].Interior.Color = gs;
                 book.Worksheets[sheetno].Range[3, 16, 3, 28].Font.Color = Color.White;


             }


             // The Difference block only makes sense when both sides are shown. It is therefore
             // skipped for filter 3 and for filter 4.
             if (int.Parse(queryParams["filter"]) != 3 && int.Parse(queryParams["filter"]) != 4)
             {
                 cell = "AC3";
                 book.Worksheets[sheetno].Cells.Font.Name = "Arial";
                 book.Worksheets[sheetno].Cells.Font.Size = 9;

                 book.Worksheets[sheetno].Cells[cell].Value = "Difference";
                 book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
                 book.Worksheets[sheetno].Range[3, 29, 3, 40].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                 book.Worksheets[sheetno].Range[3, 29, 3, 40].Merge();
                 book.Worksheets[sheetno].Range[3, 29, 3, 40].Interior.Color = hh;
             }




             // Row 4 is the column heading row. Data rows begin at row 5.
             int rw = 4;

             // Column widths depend on the filter. In the single-side views the visible side gets
             // wider invoice number, POS and amount columns. For filter 4, every records column
             // A–O except A is set to width 0, which hides it.
             if (int.Parse(queryParams["filter"]) != 4)
             {
                 book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);                 
                 book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
                 // PeriodWid is a page-level width shared by the Period columns of all three
                 // blocks (C, P and AC).
                 book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(PeriodWid);

                 // The invoice number column D and the POS column E are widened only when the
                 // records side is the only side shown.
                 if (int.Parse(queryParams["filter"]) == 3)
                 {
                     book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(19);
                     book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
                 }
                 else
                 {
                     book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
                     book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(4);
                 }

                 book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);

                 if (int.Parse(queryParams["filter"]) == 3)
                 {
                     book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
                     book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
                     book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
                 }
                 else
                 {
                     book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
                     book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
                     book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
                 }

                 // Columns J–M hold the separate IGST, CGST, SGST and CESS amounts. They are given
                 // zero width, so only their sum in column I (TAX) is visible. The values are
                 // still written and can be seen by unhiding the columns.
                 book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);

                 book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(5);
                 if (int.Parse(queryParams["filter"]) == 3)
                     book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(15);
                 else
                     book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(7);
             }
             else
             {
                 // Filter 4 hides the records block by setting every column except A (the serial
                 // number) to zero width.
                 book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
                 book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["o1"].ColumnWidth = Convert.ToDouble(0);

             }



             // The GSTR-4A widths follow the same pattern as the records side. Filter 4 widens its
             // invoice and amount columns, and the per-tax columns W–Z are set to width 0.
             if (int.Parse(queryParams["filter"]) != 3)
             {
                 book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(PeriodWid);

                 if (int.Parse(queryParams["filter"]) == 4)
                 {
                     book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(19);
                     book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(15);
                     book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(8);
                     book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(12);
                     book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(15);
                     book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(15);
                     book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(0);
                     book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                     book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                     book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                     book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(5);
                     book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(15);

                 }
                 else 
                 {
                     book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(10);
                     book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(4);
                     book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(8);
                     book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(10);
                     book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble( 10);
                     book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10);
                     book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(0);
                     book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                     book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                     book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(5);
                     book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(7);

                 }


             }

             // The difference block keeps its per-tax columns AJ–AM at width 0 and gives AN extra
             // width for the match-criteria text.
             if (int.Parse(queryParams["filter"]) != 3 && int.Parse(queryParams["filter"]) != 4)
             {
                 book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(PeriodWid);
                 book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(10);
                 book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(4);
                 book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
                 book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10);
                 book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble( 10);
                 book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
                 book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
                 book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(30);

             }





             if (int.Parse(queryParams["filter"]) != 4)
             {
                 cell = "A" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "Sr";

                 cell = "B" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "Status";

                 cell = "C" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "Period";

                 cell = "D" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "Invoice No";

                 cell = "E" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "POS";

                 cell = "F" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "Invoice Date";
                 book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                 cell = "G" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "Invoice Value ";
                 book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                 cell = "H" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
                 book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                 cell = "I" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "TAX";
                 book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                 cell = "J" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "IGST";

                 cell = "K" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "CGST";

                 cell = "L" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "SGST";


                 cell = "M" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "CESS";

                 cell = "N" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "RC";

                 cell = "O" + rw.ToString();
                 book.Worksheets[sheetno].Cells[cell].Value = "Remark";

                 // The records heading row uses the same fc colour as the row 3 caption above it.
                 book.Worksheets[sheetno].Range[4, 1, 4, 15].Interior.Color = fc;


             }
            


            // The GSTR-4A headings repeat the record-side set without Sr and Status. P holds the
            // period and AB the remark.
            if (int.Parse(queryParams["filter"]) != 3)
            {
                cell = "P" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Period";

                cell = "Q" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Invoice No";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "R" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "POS";

                cell = "S" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Invoice Date";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "T" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Invoice Value ";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "U" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "V" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "TAX";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "W" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "IGST";

                cell = "X" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "CGST";

                cell = "Y" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "SGST";


                cell = "Z" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "CESS";

                
                cell = "AA" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "RC";

                cell = "AB" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Remark";

                // The GSTR-4A headings use the same gs fill and white text as the caption in row
                // 3.
                book.Worksheets[sheetno].Range[4,16, 4, 28].Interior.Color = gs;
                book.Worksheets[sheetno].Range[4, 16, 4, 28].Font.Color = Color.White;
            }


             // The difference headings give columns AC–AF for the identity fields, where
             // "Mismatch" flags are shown. AG–AM are for amount differences, and AN is for the
             // match criteria text.
             if (int.Parse(queryParams["filter"]) != 3 && int.Parse(queryParams["filter"]) != 4)
             {
                cell = "AC" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Period";

                cell = "AD" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Invoice No";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "AE" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "POS";

                cell = "AF" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Invoice Date";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "AG" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Invoice Value ";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "AH" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "AI" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "TAX";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "AJ" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "IGST";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "AK" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "CGST";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "AL" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "SGST";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "AM" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "CESS";

                cell = "AN" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Remark/Matching Criteria";


                book.Worksheets[sheetno].Range[4, 29, 4, 40].Interior.Color = hh;
             }


           

            // These accumulators hold the records side values (invoice value, taxable value and
            // each tax) for the current invoice pair.
            decimal invval = 0;
            decimal taxval = 0;
            decimal iamt = 0;
            decimal samt = 0;
            decimal camt = 0;
            decimal csamt = 0;

            // The same accumulators with a trailing "t" hold the GSTR-4A side values for the
            // current pair.
            decimal invvalt = 0;
            decimal taxvalt = 0;
            decimal iamtt = 0;
            decimal samtt = 0;
            decimal camtt = 0;
            decimal csamtt = 0;


            // The _diff values are always computed as GSTR-4A minus records. A positive difference
            // means GSTR-4A shows more than the books.
            decimal invval_diff = 0;
            decimal taxval_diff = 0;
            decimal iamt_diff = 0;
            decimal samt_diff = 0;
            decimal camt_diff = 0;
            decimal csamt_diff = 0;




            // Borders and wrapping apply only to heading row 4 (rw is still 4 here). Data rows get
            // fills but no borders.
            book.Worksheets[sheetno].Range[rw, 1, rw, icols].WrapText = true;
            book.Worksheets[sheetno].Cells[rw, 1, rw, icols].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rw, 1, rw, icols].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rw, 1, rw, icols].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rw, 1, rw, icols].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

            // The split is set at the heading row and freezing is turned on, so the rows down to
            // the headings stay in view while the data scrolls.
            book.Worksheets[sheetno].SplitRow = rw;
            book.Worksheets[sheetno].FreezePanes = true;



            // rw moves to row 5, the first data row. sr is the running serial number written in
            // column A, one for each invoice pair.
            rw++;
            // flgrec and flggstn mark whether the current pair was found on the records side and
            // the GSTR-4A side. They drive the status text and decide whether "Mismatch" checks
            // run.
            int sr = 0;
            int flgrec=0;
            int flggstn=0;

            // foundRows1 is reused for both the 'soft' lookup and the 'gstn' lookup of each pair.
            // After the second Select it no longer holds the record rows.
            DataRow[] foundRows1 = null;


            int teno1=0;
            string selcolstr = "";

            selcolstr = "";
            foundRows1 = null;
          
            // ToTable with distinct set to true keeps one row for each different invid/period
            // combination. Each such pair becomes one block of output rows.
            System.Data.DataView view = mdsconso.Tables[0].DefaultView;
            bool distinct = true;
            string[] colNames={"invid","period"};
            // Only the two key columns are kept, so amounts from both sources collapse into a
            // single pair entry.
            DataTable table = view.ToTable(distinct,colNames);

            string invid = "";
            string mperiod = "";



            // These strings keep the identity fields of each side: the p_ prefix is for records
            // and the g_ prefix for GSTR-4A. They are compared as text after the pair's rows are
            // written, so a date is compared in its formatted dd-MMM-yy form.
            string p_period = "", p_inum = "", p_idt = "", p_pos = "";
            string g_period = "", g_inum = "", g_idt = "", g_pos = "";


            // Each loop pass handles one invid/period pair. It writes the records row, then one or
            // more GSTR-4A rows, then the difference and status on the pair's first row, and
            // finally moves rw past the block.
            for (int row1 = 0; row1 < table.Rows.Count; row1++)
            {
                invid = table.Rows[row1]["invid"].ToString();
                mperiod = table.Rows[row1]["period"].ToString();

                // The key values are put into the filter string without quotes. For example, invid
                // 12 and period 4 give "invid = 12 and period = 4 and source = 'soft'", so both
                // keys must be valid as unquoted numbers in a DataTable filter.
                selcolstr = "invid = " + invid + " and period = " + mperiod + " and source = 'soft'";
                foundRows1 = mdsconso.Tables[0].Select(selcolstr, "");
                // The serial number is written before any lookup, so a pair still gets a number in
                // column A even when the records side is hidden or has no row.
                sr += 1;
                cell = "A" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = sr.ToString();





                // All per-pair values are reset so that a side missing for this pair counts as
                // zero in the difference. For example, an invoice only in GSTR-4A with value 500
                // gives invval_diff = 500 - 0 = 500.
                invval = 0;
                taxval = 0;
                camt = 0;
                csamt = 0;
                samt = 0;
                iamt = 0;


                invvalt = 0;
                taxvalt = 0;
                camtt = 0;
                csamtt = 0;
                samtt = 0;
                iamtt = 0;


                invval_diff = 0;
                taxval_diff = 0;
                camt_diff = 0;
                csamt_diff = 0;
                samt_diff = 0;
                iamt_diff = 0;



                // teno1 stays 0, so only the first 'soft' row of a pair is printed, even if the
                // Select returned several.
                flgrec = 0;
                teno1 = 0;

                p_period = ""; p_inum = ""; p_idt = ""; p_pos = "";
                g_period = ""; g_inum = ""; g_idt = ""; g_pos = "";
             
                // strCrl, the totals and the status fields are cleared here so that nothing from
                // the previous pair reaches this pair's cells.
                flggstn = 0; strCrl = "";

                RowTot = 0;
                RowTot2 = 0;

                p_matchlevel = "";
                p_status = "";

                // For filter 4 the records lookup result is not written, because those columns are
                // hidden and the view lists only GSTR-4A invoices.
                if (int.Parse(queryParams["filter"]) != 4)
                {

                    // With no 'soft' row, flgrec stays 0 and the record cells of this row remain
                    // empty. GetStatusF later receives this flag.
                    if (foundRows1.Length > 0)
                    {
                        flgrec = 1;

                        // mperiod is taken again from the matched row. This is the period used in
                        // the 'gstn' lookup below.
                        mperiod = foundRows1[teno1]["period"].ToString();
                        teno1 = 0;
                        p_period = foundRows1[teno1]["swperiod"].ToString();
                        cell = "C" + rw.ToString();
                        // The period cell combines a short month name from swperiod with
                        // source_year. For example, month 4 of 2019 could read "Apr,2019",
                        // depending on getMonthshortFirstThree.
                        strCrl = getMonthshortFirstThree(p_period) + "," + foundRows1[teno1]["source_year"].ToString();
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 0, false,sheetno);
                       

                        cell = "D" + rw.ToString();
                        strCrl = foundRows1[teno1]["inum"].ToString();
                        p_inum = strCrl;
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 0, false, sheetno);


                        cell = "E" + rw.ToString();
                        // The POS code is stored raw in p_pos for the comparison, while the cell
                        // shows the state name returned by gststatenamebygstcode.
                        strCrl = gststatenamebygstcode(foundRows1[teno1]["pos"].ToString());
                        p_pos = foundRows1[teno1]["pos"].ToString();
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 0, false, sheetno);

                        cell = "F" + rw.ToString();
                        strCrl = foundRows1[teno1]["idt"].ToString();
                        // A non-empty date is parsed with Convert.ToDateTime under the current
                        // culture and reformatted, for example to "05-Apr-19". A value that cannot
                        // be parsed throws a FormatException.
                        if (strCrl.Trim() != "") strCrl = Convert.ToDateTime(strCrl).ToString("dd-MMM-yy");
                        p_idt = strCrl;
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 0, false, sheetno);

                        cell = "G" + rw.ToString();
                        strCrl = foundRows1[teno1]["val"].ToString();
                        // CDec converts the text to a decimal for the difference calculation,
                        // while the cell receives the original text.
                        invval = CDec(foundRows1[teno1]["val"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);


                        cell = "H" + rw.ToString();
                        strCrl = foundRows1[teno1]["txval"].ToString();
                        taxval = CDec(foundRows1[teno1]["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);

                        cell = "J" + rw.ToString();
                        strCrl = foundRows1[teno1]["iamt"].ToString();
                        iamt = CDec(foundRows1[teno1]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);

                        cell = "K" + rw.ToString();
                        strCrl = foundRows1[teno1]["camt"].ToString();
                        camt = CDec(foundRows1[teno1]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);


                        cell = "L" + rw.ToString();
                        strCrl = foundRows1[teno1]["samt"].ToString();
                        samt = CDec(foundRows1[teno1]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);

                        cell = "M" + rw.ToString();
                        strCrl = foundRows1[teno1]["csamt"].ToString();
                        csamt = CDec(foundRows1[teno1]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);



                        RowTot = iamt + camt + samt + csamt;

                        cell = "I" + rw.ToString();
                        strCrl = RowTot.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);

                        cell = "N" + rw.ToString();
                        // getYesNo turns the rchrg value into the text shown in the RC column.
                        strCrl = getYesNo(foundRows1[teno1]["rchrg"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 0, false, sheetno);


                        cell = "o" + rw.ToString();
                        strCrl = foundRows1[teno1]["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 0, false, sheetno);

                        // This value is cleared again before the GSTR-4A lookup. The status and
                        // matching text used later therefore come only from the 'gstn' rows.
                        p_status = foundRows1[teno1]["matchlevel_desc"].ToString();

                       
                    
                    }
                
                    // The records row is filled with the fp colour even when no 'soft' row was
                    // found. The fill is skipped for filter 3.
                    if ( int.Parse(queryParams["filter"]) != 3)  book.Worksheets[sheetno].Range[rw, 1, rw, 15].Interior.Color = fp;

                    
                    }


                // The second lookup uses the same invid and the mperiod value it has reached by
                // now, and it selects the GSTR-4A rows.
                selcolstr = "invid = " + invid + " and period = " + mperiod + "and source = 'gstn'";
                foundRows1 = mdsconso.Tables[0].Select(selcolstr, "");


                // Both status fields start empty for the GSTR-4A side. If no 'gstn' row is found,
                // status and match level stay empty for this pair.
                p_matchlevel = "";
                p_status = "";




                // The pair's first row is remembered before extra GSTR-4A rows can advance rw.
                rno = rw;
                // For filter 3 the GSTR-4A lookup result is not written, because that view lists
                // only invoices missing from GSTR-4A.
                if (int.Parse(queryParams["filter"]) != 3)
                {
                    if (foundRows1.Length > 0)
                    {
                        // Every GSTR-4A row of the pair is printed. The first shares the row of
                        // the records entry, and each further row moves rw down by one. For
                        // example, three 'gstn' rows fill rows rno, rno+1 and rno+2.
                        for (int row = 0; row < foundRows1.Length; row++)
                        {
                            // The records side columns on the extra rows stay empty, so one book
                            // entry can be seen against several GSTR-4A entries.
                            if (row > 0) rw++;

                            flggstn = 1;
                            mperiod = foundRows1[row]["period"].ToString();
                            // The match level and status are overwritten on each pass. After the
                            // loop they hold the values of the last GSTR-4A row.
                            p_matchlevel = foundRows1[row]["matchlevel"].ToString();
                          

                            g_period = foundRows1[row]["swperiod"].ToString();
                            cell = "p" + rw.ToString();
                            strCrl = getMonthshortFirstThree(g_period) + "," + foundRows1[row]["source_year"].ToString();
                            print_excelValueMultiplesheet(ref book, cell, strCrl, 0, false, sheetno);


                            cell = "q" + rw.ToString();
                            strCrl = foundRows1[row]["inum"].ToString();
                            g_inum = strCrl;
                            print_excelValueMultiplesheet(ref book, cell, strCrl, 0, false, sheetno);


                            cell = "R" + rw.ToString();
                            strCrl = gststatenamebygstcode(foundRows1[row]["pos"].ToString());
                            g_pos = foundRows1[row]["pos"].ToString();
                            print_excelValueMultiplesheet(ref book, cell, strCrl, 0, false, sheetno);

                            cell = "S" + rw.ToString();
                            strCrl = foundRows1[row]["idt"].ToString();
                            // The GSTR-4A date is formatted the same way as the records date, so
                            // the two can be compared as text later.
                            if (strCrl.Trim() != "") strCrl = Convert.ToDateTime(strCrl).ToString("dd-MMM-yy");
                            g_idt = strCrl;
                            print_excelValueMultiplesheet(ref book, cell, strCrl, 0, false, sheetno);


                            cell = "T" + rw.ToString();
                            strCrl = foundRows1[row]["val"].ToString();
                            invvalt = CDec(foundRows1[row]["val"].ToString());
                            print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);


                            cell = "U" + rw.ToString();
                            strCrl = foundRows1[row]["txval"].ToString();
                            taxvalt = CDec(foundRows1[row]["txval"].ToString());
                            print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);

                            cell = "W" + rw.ToString();
                            strCrl = foundRows1[row]["iamt"].ToString();
                            iamtt = CDec(foundRows1[row]["iamt"].ToString());
                            print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);



                            cell = "X" + rw.ToString();
                            strCrl = foundRows1[row]["camt"].ToString();
                            camtt = CDec(foundRows1[row]["camt"].ToString());
                            print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);


                            cell = "Y" + rw.ToString();
                            strCrl = foundRows1[row]["samt"].ToString();
                            samtt = CDec(foundRows1[row]["samt"].ToString());
                            print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);

                            cell = "Z" + rw.ToString();
                            strCrl = foundRows1[row]["csamt"].ToString();
                            csamtt = CDec(foundRows1[row]["csamt"].ToString());
                            print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);

                            // The GSTR-4A tax total is built in the same way as RowTot. Only the
                            // last GSTR-4A row's total is used in the difference.
                            RowTot2 = iamtt + camtt + samtt + csamtt;

                            cell = "V" + rw.ToString();
                            strCrl = RowTot2.ToString();
                            print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);


                            cell = "AA" + rw.ToString();
                            strCrl = getYesNo(foundRows1[row]["rchrg"].ToString());
                            print_excelValueMultiplesheet(ref book, cell, strCrl, 0, false, sheetno);


                            cell = "AB" + rw.ToString();
                            strCrl = foundRows1[row]["remark"].ToString();
                            print_excelValueMultiplesheet(ref book, cell, strCrl, 0, false, sheetno);

                            p_status = foundRows1[row]["matchlevel_desc"].ToString();

                           
                          
                      // Each GSTR-4A row written gets the gt fill across P–AB.
                      if (int.Parse(queryParams["filter"]) != 4)  book.Worksheets[sheetno].Range[rw, 16, rw, 28].Interior.Color = gt;




                        }

                    }
                     
                    // This fills the current row's GSTR-4A block even when no 'gstn' row was
                    // found, so a pair missing from GSTR-4A still shows the block colour.
                    if (int.Parse(queryParams["filter"]) != 4)  book.Worksheets[sheetno].Range[rw, 16, rw, 28].Interior.Color = gt;

                }

                   
                // The differences use the last GSTR-4A row's values against the single records
                // row. For example, a records tax of 100 and a GSTR-4A tax of 120 give RowTot1 =
                // 20.
                RowTot1 = RowTot2 - RowTot;

                 // For example, an invoice value of 1000 in the books and 1050 in GSTR-4A give
                 // invval_diff = 50, which is shown in AG.
                 invval_diff = invvalt - invval;
                taxval_diff = taxvalt - taxval;
                camt_diff = camtt - camt;
                csamt_diff = csamtt - csamt;
                samt_diff = samtt - samt;
                iamt_diff = iamtt - iamt;
                 




                // The comparison block is written only when both sides are visible, that is, for
                // filters other than 3 and 4.
                if (int.Parse(queryParams["filter"]) != 3 && int.Parse(queryParams["filter"]) != 4)
                {
                    // Field-by-field "Mismatch" flags are written only when both sides were found
                    // and the status is not "ok". The comparison is case-insensitive and ignores
                    // surrounding spaces.
                    if (flggstn > 0 && flgrec > 0 && p_status.Trim().Trim().ToLower() != "ok")
                    {
                        // Each identity field (period, invoice number, POS, date) of the records
                        // row is compared as text with the last GSTR-4A row. A differing field
                        // puts "Mismatch" in its column on the pair's first row.
                        if (g_period != p_period)
                        {
                            strCrl = "Mismatch";  
                        }
                       
                        else
                        {
                            strCrl = ""; 
                        }
                        // Comparison cells are written at rno, the pair's first row, even when
                        // extra GSTR-4A rows moved rw further down.
                        cell = "AC" + rno.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false,sheetno);

                        if (g_inum != p_inum)
                        {
                            strCrl = "Mismatch";

                        }
                       
                        else
                        {
                            strCrl ="";
                        }
                        cell = "AD" + rno.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);


                        if (g_pos != p_pos)
                        {
                            strCrl = "Mismatch"; 
                        }
                      
                        else
                        {
                            strCrl = "";
                        }
                        cell = "AE" + rno.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);


                        // The dates are compared in their dd-MMM-yy text form. An empty date on
                        // one side and a filled date on the other counts as a mismatch.
                        if (g_idt != p_idt)
                        {
                            strCrl = "Mismatch"; 
                        }
                        
                        else
                        {
                            strCrl = ""; 
                        }
                        cell = "AF" + rno.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);

                    }
                    else
                    {
                        // When the pair lacks a side or its status is "ok", the four flag cells
                        // are written empty. They are written at rw, the pair's last row, which is
                        // the same as rno when there is only one GSTR-4A row.
                        strCrl = ""; 

                        cell = "AC" + rw.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);

                        cell = "AD" + rw.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);

                        cell = "AE" + rw.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);

                        cell = "AF" + rw.ToString();
                        print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);
                    }



                    // Each amount difference is printed only when the status is not "ok" and the
                    // difference is nonzero. Otherwise the cell is written empty, so a fully
                    // matched pair shows a blank difference block.
                    cell = "AG" + rno.ToString();
                    if (p_status.Trim().Trim().ToLower() != "ok" && invval_diff != 0)
                    {
                        strCrl = invval_diff.ToString();
                    }
                    else
                    {
                        strCrl = ""; 
                    }
                    print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);


                    cell = "AH" + rno.ToString();
                    if (p_status.Trim().Trim().ToLower() != "ok" && taxval_diff != 0)
                    {
                        strCrl = taxval_diff.ToString();
                    }
                    else
                    {
                        strCrl = ""; 
                    }
                    print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);

                    cell = "AI" + rno.ToString();
                    // Column AI shows the difference in total tax (RowTot1) and not any single tax
                    // head.
                    if (p_status.Trim().Trim().ToLower() != "ok" && RowTot1 != 0)
                    {
                        strCrl = RowTot1.ToString();
                    }
                    else
                    {
                        strCrl = ""; 
                    }
                    print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);


                    cell = "AJ" + rno.ToString();
                    if (p_status.Trim().Trim().ToLower() != "ok" && iamt_diff != 0)
                    {
                        strCrl = iamt_diff.ToString();
                    }
                    else
                    {
                        strCrl = ""; 
                    }
                    print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);



                    cell = "AK" + rno.ToString();
                    if (p_status.Trim().Trim().ToLower() != "ok" && camt_diff != 0)
                    {
                        strCrl = camt_diff.ToString();
                    }
                    else
                    {
                        strCrl = ""; 
                    }
                    print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);


                    cell = "AL" + rno.ToString();
                    if (p_status.Trim().Trim().ToLower() != "ok" && samt_diff != 0)
                    {
                        strCrl = samt_diff.ToString();
                    }
                    else
                    {
                        strCrl = ""; 
                    }
                    print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);


                    cell = "AM" + rno.ToString();
                    if (p_status.Trim().Trim().ToLower() != "ok" && csamt_diff != 0)
                    {
                        strCrl = csamt_diff.ToString();
                    }
                    else
                    {
                        strCrl = ""; 
                    }
                    print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);



                    // The matching-criteria text appears only when both sides exist, the status is
                    // not "ok" and the last GSTR-4A row had a match level. fnMatchLevelText turns
                    // that level into the text shown.
                    cell = "AN" + rno.ToString();
                    strCrl = "";
                    if (flggstn > 0 && flgrec > 0 && p_status.Trim().Trim().ToLower() != "ok")
                    {
                        if (p_matchlevel.Trim() != "")
                        {
                            strCrl = fnMatchLevelText(p_matchlevel);
                        }
                    }

                    print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno);


                    // The Status column on the records side is filled for every pair. GetStatusF
                    // receives the GSTR-4A status text along with both presence flags, so a pair
                    // missing on either side can still get a status.
                    cell = "B" + rno.ToString();

                    strCrl = GetStatusF(p_status,flggstn, flgrec);
                    print_excelValueMultiplesheet(ref book, cell, strCrl, 1, false, sheetno); 


                    // Red text covers AC–AN on the pair's first row, but the sespan fill stops at
                    // AM. The AN criteria cell therefore keeps the default background.
                    book.Worksheets[sheetno].Range[rno, 29, rno, 40].Font.Color = Color.Red;
                    book.Worksheets[sheetno].Range[rno, 29, rno, 39].Interior.Color = sespan;
                }

                
                
                
                
                // The next pair starts on the row after this pair's last GSTR-4A row, or on the
                // row after its single row.
                rw += 1;

            }


        }
    
}
