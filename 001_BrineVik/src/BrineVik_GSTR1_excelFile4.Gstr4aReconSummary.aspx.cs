/*
 * Builds a one-sheet Excel workbook summarising a GSTR-4A reconciliation, then either returns it
 * to the browser as Base64 text or hands it to a mailer. print_GSTR_4A_Recon reads year, period
 * and an optional sendmail flag from queryParams and pulls summary rows from
 * Reconciliation_Summary4A. It writes a fixed layout: a company and financial-year heading, a
 * title row and a frozen column-header row, then an invoice block and a notes block. Each block
 * has three rows (records, GSTR-4A and difference), filled from the dataset's first table by type
 * and source. The finished workbook is saved to memory in the legacy .xls format before either
 * output path runs.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Drawing;
using System.IO;
using GstReporting;
using EvraNia;
using Ionic.Zip;
using NativeExcel;
using EvraNia.CoMailer;


public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Takes no parameters and reads its inputs from queryParams and sCodeNo, so that page state
    /// must be set before it is called. It finishes in one of two ways: by writing to the response
    /// and calling Response.End, or by handing the mailer to Redirect.
    /// </summary>
    private void print_GSTR_4A_Recon()
    {

        #region DeclareVariables
       
        // Every cell write in the method goes to the worksheet at this index.
        int iSheetNo = 1;
        int iYear = 0;
        int iMonth = 0;

        string sVal, sCell;

        DataRow[] dr;    
        DataSet dsRecon;

        // Set only by the presence of the sendmail key; its value is never read, so sendmail=0
        // still selects the email path.
        bool sendEmail = false; 

        #endregion

        #region GET DATAFROM QUERY STRING AND CREATE NEW FILE AND FILEPATH

        // int.Parse throws on a value that is not an integer string, so a request without a usable
        // year and period fails before any workbook is built.
        iYear = int.Parse(queryParams["year"]);
        iMonth = int.Parse(queryParams["period"]);

        if (queryParams["sendmail"] != null)
            sendEmail = true;


        // The whole report is drawn from Tables[0] of this dataset. Each block below expects rows
        // with type 'invoice' or 'note' and source 'soft', 'gstn' or 'unmatch', with the columns
        // count, suppliers, val, txval, iamt, camt, samt and csamt.
        dsRecon = Reconciliation_Summary4A();

        sVal = "";

        IWorkbook oBook = Factory.CreateWorkbook();

        string sTitle = "GSTR-4A Reconciliation Summary";
        // The financial-year label spans the given year and the next, so a year value Y yields
        // "F.Y.:Y-" followed by Y+1; the same text is reused in the email body.
        string s1 = "F.Y.:" + iYear.ToString() + "-" + Convert.ToString(iYear + 1);
        // A period of 0 means the whole year and gives the title "Month : All"; any other value is
        // passed to Return_MonName for the month name.
        if (iMonth != 0)
        {
            clspcommon clspCom = new clspcommon();
            sTitle = sTitle + "  Month : " + clspCom.Return_MonName(iMonth);
        }
        else
            sTitle += "  Month : All";
        // The sheet uses ten columns, A to J. Every merge, header style and border range below
        // uses this value as its right edge, so adding a column means changing it together with
        // the width and header blocks.
        int lastCol = 10;
        #region Declare Excel Sheetname
        if (oBook != null)
        {
            // A worksheet is added before any write; every cell written afterwards is addressed
            // through index iSheetNo.
            oBook.Worksheets.Add();

            #region Declare Excel sheet name and Header

            string _sCoName = "A1";

            Coffice clsOffice = new Coffice();

            DataRow dro;
            // Looks up the client's Name by sCodeNo and indexes the returned row directly, so a
            // null row here stops the method with an exception before any data is written.
            dro = clsOffice.GetClientDetailDro("Name", sCodeNo, 0);
            string sCompName = dro["Name"].ToString();
            oBook.Worksheets[iSheetNo].Cells.Font.Name = "Arial";
            oBook.Worksheets[iSheetNo].Cells.Font.Size = 10;
            oBook.Worksheets[iSheetNo].Cells[_sCoName].Value = sCompName;
            oBook.Worksheets[iSheetNo].Cells[_sCoName].Font.Bold = true;

            // Row 1 is split into two merged regions: the company name across A1:F1 and the
            // financial year across G1:J1, aligned right.
            oBook.Worksheets[iSheetNo].Range[1, 1, 1, 6].Merge();

            //--------------------------

            _sCoName = "G1";
            oBook.Worksheets[iSheetNo].Cells.Font.Name = "Arial";
            oBook.Worksheets[iSheetNo].Cells.Font.Size = 10;
            oBook.Worksheets[iSheetNo].Cells[_sCoName].Value = s1;
            oBook.Worksheets[iSheetNo].Cells[_sCoName].Font.Bold = true;
            oBook.Worksheets[iSheetNo].Range[1, 7, 1, 10].Merge();
            oBook.Worksheets[iSheetNo].Cells[_sCoName].HorizontalAlignment = XlHAlign.xlHAlignRight;

            //---------------------------
            _sCoName = "A2";

            oBook.Worksheets[iSheetNo].Cells.Font.Name = "Arial";
            oBook.Worksheets[iSheetNo].Cells.Font.Size = 10;
            oBook.Worksheets[iSheetNo].Cells[_sCoName].Value = sTitle;
            oBook.Worksheets[iSheetNo].Cells[_sCoName].Font.Bold = true;
            int row_no = 2;
            // The title is merged across the full width A2:J2 and centred; row_no then moves to 3,
            // the column-header row.
            oBook.Worksheets[iSheetNo].Range[row_no, 1, row_no, lastCol].Merge();
            oBook.Worksheets[iSheetNo].Cells[row_no, 1, row_no, lastCol].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            row_no++;

            #endregion

            // Widths are set through row-1 cells but apply to whole columns. Column A gets the
            // narrowest width and stays empty in both header and data rows, while C and D, the
            // count columns, get 10.
            oBook.Worksheets[iSheetNo].Cells["A1"].ColumnWidth = Convert.ToDouble(7);
            oBook.Worksheets[iSheetNo].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
            oBook.Worksheets[iSheetNo].Cells["C1"].ColumnWidth = Convert.ToDouble(10);
            oBook.Worksheets[iSheetNo].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
            oBook.Worksheets[iSheetNo].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
            oBook.Worksheets[iSheetNo].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
            oBook.Worksheets[iSheetNo].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
            oBook.Worksheets[iSheetNo].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
            oBook.Worksheets[iSheetNo].Cells["I1"].ColumnWidth = Convert.ToDouble(15);
            oBook.Worksheets[iSheetNo].Cells["J1"].ColumnWidth = Convert.ToDouble(15);

            // Columns A and B get empty bold headings; B later carries the block and row labels
            // such as "As per Records", and the numeric headings start at C.
            sCell = "A" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "";
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Bold = true;

            sCell = "B" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "";
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Bold = true;

            sCell = "C" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "Count";
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Bold = true;

            sCell = "D" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "Suppliers";
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Bold = true;

            sCell = "E" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "Invoice Value";
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Bold = true;

            sCell = "f" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "Taxable Value";
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Bold = true;

            sCell = "G" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "IGST";
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Bold = true;

            sCell = "H" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "CGST";
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Bold = true;

            sCell = "I" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "SGST";
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Bold = true;

            sCell = "J" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "CESS";
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Bold = true;
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Bold = true;

            //=============For table Header properties

            oBook.Worksheets[iSheetNo].Range[row_no, 1, row_no, lastCol].WrapText = true;
            // Styling covers A3:J3 only: wrapped text, the ColHeadingGrid fill, and inner
            // vertical, inner horizontal, left and right borders.
            oBook.Worksheets[iSheetNo].Range[row_no, 1, row_no, lastCol].Interior.Color = ColHeadingGrid;
            oBook.Worksheets[iSheetNo].Cells[row_no, 1, row_no, lastCol].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
            oBook.Worksheets[iSheetNo].Cells[row_no, 1, row_no, lastCol].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
            oBook.Worksheets[iSheetNo].Cells[row_no, 1, row_no, lastCol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;//Right
            oBook.Worksheets[iSheetNo].Cells[row_no, 1, row_no, lastCol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;//LeftHeader

            // Splitting the view at the header row and turning on FreezePanes keeps the heading
            // rows in view while the data is scrolled.
            oBook.Worksheets[iSheetNo].SplitRow = row_no;
            oBook.Worksheets[iSheetNo].FreezePanes = true;
            row_no++;

            // The invoice block starts at row 4 with a red bold label; its three data rows follow
            // at rows 5, 6 and 7.
            sCell = "B" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "Invoice (B2B)";
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Bold = true;
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Color = Color.Red;
            row_no++;
            //summary - soft
            dr = dsRecon.Tables[0].Select("type='invoice' and source = 'soft'", "");
            // Row labels are written before the check for data, so a source with no rows still
            // shows its label, with blank values beside it.
            sCell = "B" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "As per Records";
            // i stays 0 throughout, so only the first row matched by each Select is printed; any
            // further matches are ignored.
            int i = 0;
            if (dr.Length > 0)
            {
                // Each of the eight columns C to J is filled the same way. The column's raw text
                // goes to print_excelValueMultiplesheet with the arguments 1 and false and the
                // sheet index.
                sCell = "C" + row_no.ToString();
                sVal = dr[i]["count"].ToString().Trim();
                CDec(dr[i]["count"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "D" + row_no.ToString();
                sVal = dr[i]["suppliers"].ToString();
                CDec(dr[i]["suppliers"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "E" + row_no.ToString();
                sVal = dr[i]["val"].ToString();
                CDec(dr[i]["val"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "F" + row_no.ToString();
                sVal = dr[i]["txval"].ToString();
                CDec(dr[i]["txval"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "G" + row_no.ToString();
                sVal = dr[i]["iamt"].ToString();
                CDec(dr[i]["iamt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "H" + row_no.ToString();
                sVal = dr[i]["camt"].ToString();
                CDec(dr[i]["camt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "I" + row_no.ToString();
                sVal = dr[i]["samt"].ToString();
                CDec(dr[i]["samt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "J" + row_no.ToString();
                sVal = dr[i]["csamt"].ToString();
                CDec(dr[i]["csamt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                row_no++;
            }
            // The row counter advances by exactly one whether or not data was found, so each block
            // keeps the same row positions: records, then GSTR-4A, then difference.
            if (dr.Length == 0)
                row_no++;

            //summary - gstn
            dr = dsRecon.Tables[0].Select("type='invoice' and source = 'gstn'", "");
            sCell = "B" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "As per GSTR-4A";
            if (dr.Length > 0)
            {
                sCell = "C" + row_no.ToString();
                sVal = dr[i]["count"].ToString();
                CDec(dr[i]["count"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "D" + row_no.ToString();
                sVal = dr[i]["suppliers"].ToString();
                CDec(dr[i]["suppliers"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "E" + row_no.ToString();
                sVal = dr[i]["val"].ToString();
                CDec(dr[i]["val"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "F" + row_no.ToString();
                sVal = dr[i]["txval"].ToString();
                CDec(dr[i]["txval"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "G" + row_no.ToString();
                sVal = dr[i]["iamt"].ToString();
                CDec(dr[i]["iamt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "H" + row_no.ToString();
                sVal = dr[i]["camt"].ToString();
                CDec(dr[i]["camt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "I" + row_no.ToString();
                sVal = dr[i]["samt"].ToString();
                CDec(dr[i]["samt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "J" + row_no.ToString();
                sVal = dr[i]["csamt"].ToString();
                CDec(dr[i]["csamt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                row_no++;
            }
            if (dr.Length == 0)
                row_no++;

            //summary - diff
            sCell = "B" + row_no.ToString();
            // The Difference label sits in B, red and aligned right. Its figures are read straight
            // from the 'unmatch' row rather than computed here from the two rows above.
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "Difference";
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Color = Color.Red;
            oBook.Worksheets[iSheetNo].Cells[sCell].HorizontalAlignment = XlHAlign.xlHAlignRight;

            dr = dsRecon.Tables[0].Select("type='invoice' and source = 'unmatch'", "");
            if (dr.Length > 0)
            {
                sCell = "C" + row_no.ToString();
                sVal = dr[i]["count"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "D" + row_no.ToString();
                sVal = dr[i]["suppliers"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "E" + row_no.ToString();
                sVal = dr[i]["val"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "F" + row_no.ToString();
                sVal = dr[i]["txval"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "G" + row_no.ToString();
                sVal = dr[i]["iamt"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "H" + row_no.ToString();
                sVal = dr[i]["camt"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "I" + row_no.ToString();
                sVal = dr[i]["samt"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "J" + row_no.ToString();
                sVal = dr[i]["csamt"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                row_no++;
            }
            // After the difference row, whether or not it had data, the counter moves to row 8.
            if (dr.Length == 0)
                row_no++;
            // This extra advance leaves row 8 blank as a gap between the invoice block and the
            // notes block.
            row_no++;
            //---------------Credit/Debit Notes Details -----------------
            sCell = "B" + row_no.ToString();
            // The notes block repeats the invoice layout with type 'note': heading on row 9,
            // records on row 10, GSTR-4A on row 11 and difference on row 12.
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "Notes (CDN)";
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Bold = true;
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Color = Color.Red;
            row_no++;
            //summary - soft
            dr = dsRecon.Tables[0].Select("type='note' and source = 'soft'", "");
            sCell = "B" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "As per Records";
            if (dr.Length > 0)
            {
                sCell = "C" + row_no.ToString();
                sVal = dr[i]["count"].ToString();
                CDec(dr[i]["count"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "D" + row_no.ToString();
                sVal = dr[i]["suppliers"].ToString();
                CDec(dr[i]["suppliers"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "E" + row_no.ToString();
                sVal = dr[i]["val"].ToString();
                CDec(dr[i]["val"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "F" + row_no.ToString();
                sVal = dr[i]["txval"].ToString();
                CDec(dr[i]["txval"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "G" + row_no.ToString();
                sVal = dr[i]["iamt"].ToString();
                CDec(dr[i]["iamt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "H" + row_no.ToString();
                sVal = dr[i]["camt"].ToString();
                CDec(dr[i]["camt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "I" + row_no.ToString();
                sVal = dr[i]["samt"].ToString();
                CDec(dr[i]["samt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "J" + row_no.ToString();
                sVal = dr[i]["csamt"].ToString();
                CDec(dr[i]["csamt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                row_no++;
            }
            if (dr.Length == 0)
                row_no++;

            //summary - gstn
            dr = dsRecon.Tables[0].Select("type='note' and source = 'gstn'", "");
            sCell = "B" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "As per GSTR-4A";
            if (dr.Length > 0)
            {
                sCell = "C" + row_no.ToString();
                sVal = dr[i]["count"].ToString();
                CDec(dr[i]["count"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "D" + row_no.ToString();
                sVal = dr[i]["suppliers"].ToString();
                CDec(dr[i]["suppliers"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "E" + row_no.ToString();
                sVal = dr[i]["val"].ToString();
                CDec(dr[i]["val"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "F" + row_no.ToString();
                sVal = dr[i]["txval"].ToString();
                CDec(dr[i]["txval"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "G" + row_no.ToString();
                sVal = dr[i]["iamt"].ToString();
                CDec(dr[i]["iamt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "H" + row_no.ToString();
                sVal = dr[i]["camt"].ToString();
                CDec(dr[i]["camt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "I" + row_no.ToString();
                sVal = dr[i]["samt"].ToString();
                CDec(dr[i]["samt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "J" + row_no.ToString();
                sVal = dr[i]["csamt"].ToString();
                CDec(dr[i]["csamt"].ToString());
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                row_no++;
            }
            if (dr.Length == 0)
                row_no++;

            //summary - diff
            sCell = "B" + row_no.ToString();
            oBook.Worksheets[iSheetNo].Cells[sCell].Value = "Difference";
            oBook.Worksheets[iSheetNo].Cells[sCell].Font.Color = Color.Red;
            oBook.Worksheets[iSheetNo].Cells[sCell].HorizontalAlignment = XlHAlign.xlHAlignRight;

            // As with invoices, note differences are taken from the 'unmatch' row and are not
            // derived from the records and GSTR-4A rows.
            dr = dsRecon.Tables[0].Select("type='note' and source = 'unmatch'", "");
            if (dr.Length > 0)
            {
                sCell = "C" + row_no.ToString();
                sVal = dr[i]["count"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "D" + row_no.ToString();
                sVal = dr[i]["suppliers"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "E" + row_no.ToString();
                sVal = dr[i]["val"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "F" + row_no.ToString();
                sVal = dr[i]["txval"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "G" + row_no.ToString();
                sVal = dr[i]["iamt"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "H" + row_no.ToString();
                sVal = dr[i]["camt"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "I" + row_no.ToString();
                sVal = dr[i]["samt"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                sCell = "J" + row_no.ToString();
                sVal = dr[i]["csamt"].ToString();
                print_excelValueMultiplesheet(ref oBook, sCell, sVal, 1, false, iSheetNo);

                row_no++;
            }
            if (dr.Length == 0)
                row_no++;
            //---------------------
        #endregion
            #region write excel in memory and fetch as bytes

            Stream MemoryFStream = new MemoryStream();
            // SaveAs writes the legacy Excel 97-2003 binary format into the memory stream, so both
            // output paths deliver .xls bytes.
            oBook.SaveAs(MemoryFStream, XlFileFormat.xlExcel8);
            byte[] fileByteData = new byte[MemoryFStream.Length];
            // The stream position sits at the end after SaveAs; rewinding it to 0 is required, or
            // Read would copy nothing into the buffer.
            MemoryFStream.Position = 0;
            MemoryFStream.Read(fileByteData, 0, (int)MemoryFStream.Length);
            MemoryFStream.Close();

            // Without sendmail the bytes go back in this response; with sendmail they go to a
            // mailer instead, and nothing is written to the response here.
            if (!sendEmail)
            {
                // The file is sent as Base64 text rather than as a binary download, so the
                // receiving client must decode it; the same text is also kept in the hidden field.
                hdnExcelData.Value = System.Convert.ToBase64String(fileByteData);
                // The session keeps the raw bytes under ExcelExcel, along with the file name
                // clt.xls and the marker ExcelReport, in addition to what is written to the
                // response.
                HttpContext.Current.Session["sFilename"] = "clt.xls";
                HttpContext.Current.Session["sXLVal"] = "ExcelReport";
                HttpContext.Current.Session["ExcelExcel"] = fileByteData;
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                // Response.End stops the page right after the Base64 text by raising
                // ThreadAbortException, so no other page output is appended and no code after this
                // call runs.
                Response.End();
            }
            else
            {
                // The mailer is keyed by sCodeNo, the same client code used for the subject line
                // and for the company name in A1.
                MailUtil clsMail = new MailUtil(sCodeNo);

                clsMail.Subject = getCompname(sCodeNo) + " : Please find GSTR4A Reconciliation Summary";
                clsMail.Header = "Dear Sir/Madam,";
                // The body reuses the title and financial-year text from the sheet heading, for
                // example "Please Check GSTR-4A Reconciliation Summary  Month : All" followed by
                // the year label.
                string sbody = " Please Check " + sTitle + " " + s1;
                clsMail.Body = sbody;
                clsMail.Footer = "By BrineVik";
                // The workbook bytes are attached under a fixed file name, which is separate from
                // the clt.xls name stored in session on the download path.
                clsMail.AddFile(fileByteData, "GSTR4A_ReconciliationSummary.xls");
                clsMail.MailFrom = "BrineVik";
                // The configured mailer is placed in session under Co_Mail before Redirect is
                // called, so it is already stored by the time control leaves through Redirect.
                Session["Co_Mail"] = clsMail;
                clsMail.Redirect("~/BrineVik/GSTR1/GSTR4A_Reconciliation_Summary.htm", "~/BrineVik/GSTR1/GSTR4A_Reconciliation_Summary.htm", -1, "");
                
            }

            #endregion

        }
        #endregion
    }
}
