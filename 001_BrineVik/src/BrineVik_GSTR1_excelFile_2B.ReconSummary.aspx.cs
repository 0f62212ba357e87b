/*
 * Builds GSTR-2B reconciliation workbooks with NativeExcel and either returns them to the browser
 * or hands them to the mailer. The summary report reads one dataset from Reconciliation_Summary
 * and lays out a fixed ten-column sheet. Each of its two blocks, invoices and credit/debit notes,
 * holds three rows: the records figures, the GSTR-2B figures and the unmatched figures. The
 * return-status report builds a title from the "filter" query value and leaves the sheet content
 * to print_GSTR_2B_Recon_ReturnStatus. Both reports read the year and period query values,
 * serialize the workbook into a byte array and store it base64-encoded in hdnExcelData.
 * getDtStatusTable joins the ctin/cname rows of two tables into one new table.
 */
using System;
using System.Web;
using System.Web.UI;
using System.IO;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using System.Data ;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Drawing; 
using GstReporting ;
using EvraNia;
using NativeExcel;
using Microsoft.Practices.EnterpriseLibrary.Data;
public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page
{

    /// <summary>
    /// Writes the reconciliation summary into worksheet 1, one cell at a time, while nRow tracks
    /// the next free row. The finished workbook is then either downloaded, returned as base64 text,
    /// or attached to a mail and followed by a redirect.
    /// </summary>
    private void print_GSTR_2B_Recon()
    {
        // Every cell, range and freeze setting below uses this worksheet index, so the whole
        // report lands on a single sheet.
        int colWorksheet = 1;
        // int.Parse throws on a value it cannot read, so a bad year or period fails the request
        // before any workbook is created.
        int nyear = int.Parse(QueryParams["year"]);
        int nPeriod = int.Parse(QueryParams["period"]);

        // Only the presence of "sendmail" matters, so any value, even an empty one, selects the
        // mail branch at the end.
        bool segmail = false;
        if (QueryParams["sendmail"] != null) segmail = true;


        // Table 0 of this dataset is looked up by its type ('invoice' or 'note') and source
        // ('soft', 'gstn' or 'unmatch') columns. Its count, suppliers, val, txval, iamt, camt,
        // samt and csamt columns feed columns C to J.
        DataSet dsSumm = Reconciliation_Summary();
        string strValue = "";
        IWorkbook mworkBook = Factory.CreateWorkbook();
        string strFileName = "GSTR-2B Reconciliation Summary";
        // For nyear = 2023 this gives "F.Y.:2023-2024". The second year is always nyear + 1.
        string strFYString = "F.Y.:" + nyear.ToString() + "-" + Convert.ToString((nyear + 1));
        // A period of 0 labels the report "Month : All". Any other value is turned into a month
        // name by Return_MonName.
        if (nPeriod != 0)
        {
            clspcommon cn = new clspcommon();
            strFileName = strFileName + "  Month : " + cn.Return_MonName(nPeriod);
        }
        else
        {
            strFileName = strFileName + "  Month : All";
        }

        // Ten columns, A to J. The title merge, the header fill and the header borders all span
        // columns 1 to TotCol.
        int TotCol = 10;
        string strCell = "";


        // All sheet building, saving and sending happens inside this check, so a null workbook
        // produces no response body from this method.
        if (mworkBook != null)
        {
            mworkBook.Worksheets.Add();
            strCell = "A1";
            Coffice Cmn = new Coffice();
            // The client row is looked up by sCodeNo. Its Name and GSTIN columns form the first
            // line of the sheet, for example "Name (GSTIN) ".
            DataRow drClient = Cmn.GetClientDetailDro("Name", sCodeNo, 0);
            string strCName = drClient["Name"].ToString();
            string strGSTINo = drClient["GSTIN"].ToString();
            mworkBook.Worksheets[colWorksheet].Cells.Font.Name = "Arial";
            mworkBook.Worksheets[colWorksheet].Cells.Font.Size = 10;
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = strCName + " (" + strGSTINo + ") ";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            // Range[1,1,1,6] merges A1:F1 for the client name. The fiscal-year text below is
            // merged over G1:J1 and right-aligned, so the two halves of row 1 together cover the
            // same ten columns as the title row.
            mworkBook.Worksheets[colWorksheet].Range[1, 1, 1, 6].Merge();

            strCell = "G1";
            mworkBook.Worksheets[colWorksheet].Cells.Font.Name = "Arial";
            mworkBook.Worksheets[colWorksheet].Cells.Font.Size = 10;
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = strFYString;
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            mworkBook.Worksheets[colWorksheet].Range[1, 7, 1, 10].Merge();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].HorizontalAlignment = XlHAlign.xlHAlignRight;


            strCell = "A2";
            mworkBook.Worksheets[colWorksheet].Cells.Font.Name = "Arial";
            mworkBook.Worksheets[colWorksheet].Cells.Font.Size = 10;
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = strFileName;
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            // Row 2 carries the report title, for example "GSTR-2B Reconciliation Summary  Month :
            // All", merged over A2:J2 and centred.
            int nRow = 2;
            mworkBook.Worksheets[colWorksheet].Range[nRow, 1, nRow, TotCol].Merge();
            mworkBook.Worksheets[colWorksheet].Cells[nRow, 1, nRow, TotCol].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            nRow = nRow + 1;
            // Setting ColumnWidth through a row-1 cell sizes the whole column. Column A is kept
            // narrow at 7 because only B to J carry labels and numbers.
            mworkBook.Worksheets[colWorksheet].Cells["A1"].ColumnWidth = Convert.ToDouble(7);
            mworkBook.Worksheets[colWorksheet].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
            mworkBook.Worksheets[colWorksheet].Cells["C1"].ColumnWidth = Convert.ToDouble(10);
            mworkBook.Worksheets[colWorksheet].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
            mworkBook.Worksheets[colWorksheet].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
            mworkBook.Worksheets[colWorksheet].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
            mworkBook.Worksheets[colWorksheet].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
            mworkBook.Worksheets[colWorksheet].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
            mworkBook.Worksheets[colWorksheet].Cells["I1"].ColumnWidth = Convert.ToDouble(15);
            mworkBook.Worksheets[colWorksheet].Cells["J1"].ColumnWidth = Convert.ToDouble(15);

            // Row 3 is the column header row. A and B stay blank here because column B below holds
            // the row labels, not a heading.
            strCell = "A" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            strCell = "B" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            strCell = "C" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "Count";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            strCell = "D" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "Suppliers";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            strCell = "E" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "Invoice Value";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            strCell = "f" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "Taxable Value";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            strCell = "G" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "IGST";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            strCell = "H" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "CGST";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            strCell = "I" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "SGST";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            strCell = "J" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "CESS";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            // Wrapping lets long headings such as "Taxable Value" fit the 15-wide columns. The
            // fill colour comes from ColHeadingGrid, and the four edge borders outline the header
            // band A3:J3.
            mworkBook.Worksheets[colWorksheet].Range[nRow, 1, nRow, TotCol].WrapText = true;
            mworkBook.Worksheets[colWorksheet].Range[nRow, 1, nRow, TotCol].Interior.Color = ColHeadingGrid;
            mworkBook.Worksheets[colWorksheet].Cells[nRow, 1, nRow, TotCol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            mworkBook.Worksheets[colWorksheet].Cells[nRow, 1, nRow, TotCol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            mworkBook.Worksheets[colWorksheet].Cells[nRow, 1, nRow, TotCol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            mworkBook.Worksheets[colWorksheet].Cells[nRow, 1, nRow, TotCol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            // SplitRow is 3 at this point, so with FreezePanes the client line, the title and the
            // header stay visible while scrolling.
            mworkBook.Worksheets[colWorksheet].SplitRow = nRow;
            mworkBook.Worksheets[colWorksheet].FreezePanes = true;

            // The invoice block starts on row 4. Its heading is here, "As per Records" goes on row
            // 5, "As per GSTR-2B" on row 6 and "Difference" on row 7.
            nRow = nRow + 1;
            strCell = "B" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "Invoice (B2B)";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Color = Color.Red;
            nRow = nRow + 1;
            // Only the first matching row (dr = 0) is written, so any further rows with the same
            // type and source do not appear in the sheet.
            DataRow[] drstatus = dsSumm.Tables[0].Select("type='invoice' and source = 'soft'", "");
            strCell = "B" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "As per Records";
            // dr stays 0 for every lookup below, so each section reads only the first row of its
            // selection.
            int dr = 0;
            // Each figure is passed as its string form, with the sheet index, to
            // print_excelValueMultiplesheet. Count is the only value trimmed before it is passed.
            if (drstatus.Length > 0)
            {
                strCell = "C" + nRow.ToString();
                strValue = drstatus[dr]["count"].ToString().Trim();
                decimal deccount = CDec(drstatus[dr]["count"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "D" + nRow.ToString();
                strValue = drstatus[dr]["suppliers"].ToString();
                decimal decsupp = CDec(drstatus[dr]["suppliers"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);

                strCell = "E" + nRow.ToString();
                strValue = drstatus[dr]["val"].ToString();
                decimal decval = CDec(drstatus[dr]["val"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "F" + nRow.ToString();
                strValue = drstatus[dr]["txval"].ToString();
                decimal dectxval = CDec(drstatus[dr]["txval"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);

                strCell = "G" + nRow.ToString();
                strValue = drstatus[dr]["iamt"].ToString();
                decimal deciamt = CDec(drstatus[dr]["iamt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "H" + nRow.ToString();
                strValue = drstatus[dr]["camt"].ToString();
                decimal deccamt = CDec(drstatus[dr]["camt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "I" + nRow.ToString();
                strValue = drstatus[dr]["samt"].ToString();
                decimal decsamt = CDec(drstatus[dr]["samt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "J" + nRow.ToString();
                strValue = drstatus[dr]["csamt"].ToString();
                decimal deccsamt = CDec(drstatus[dr]["csamt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                nRow = nRow + 1;
            }
            // The row advances whether data was found or not, so each label keeps its own row.
            // With no 'soft' invoice row, row 5 holds only "As per Records" and the GSTR-2B label
            // still goes on row 6.
            if (drstatus.Length == 0)
                nRow = nRow + 1;

            // drstatus is reused for the GSTR-2B selection. The label is written before the check,
            // so it appears even when no 'gstn' row exists.
            drstatus = dsSumm.Tables[0].Select("type='invoice' and source = 'gstn'", "");
            strCell = "B" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "As per GSTR-2B";
            if (drstatus.Length > 0)
            {
                strCell = "C" + nRow.ToString();
                strValue = drstatus[dr]["count"].ToString();
                decimal deccount = CDec(drstatus[dr]["count"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "D" + nRow.ToString();
                strValue = drstatus[dr]["suppliers"].ToString();
                decimal decsupp = CDec(drstatus[dr]["suppliers"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "E" + nRow.ToString();
                strValue = drstatus[dr]["val"].ToString();
                decimal decval = CDec(drstatus[dr]["val"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "F" + nRow.ToString();
                strValue = drstatus[dr]["txval"].ToString();
                decimal dectxval = CDec(drstatus[dr]["txval"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "G" + nRow.ToString();
                strValue = drstatus[dr]["iamt"].ToString();
                decimal deciamt = CDec(drstatus[dr]["iamt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "H" + nRow.ToString();
                strValue = drstatus[dr]["camt"].ToString();
                decimal deccamt = CDec(drstatus[dr]["camt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "I" + nRow.ToString();
                strValue = drstatus[dr]["samt"].ToString();
                decimal decsamt = CDec(drstatus[dr]["samt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "J" + nRow.ToString();
                strValue = drstatus[dr]["csamt"].ToString();
                decimal deccsamt = CDec(drstatus[dr]["csamt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                nRow = nRow + 1;
            }
            if (drstatus.Length == 0)
                nRow = nRow + 1;


            // The Difference row is filled from the 'unmatch' source rows of the dataset. It is
            // not computed from the two rows above, so its figures are exactly what
            // Reconciliation_Summary returned.
            strCell = "B" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "Difference";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Color = Color.Red;
            mworkBook.Worksheets[colWorksheet].Cells[strCell].HorizontalAlignment = XlHAlign.xlHAlignRight;
            drstatus = dsSumm.Tables[0].Select("type='invoice' and source = 'unmatch'", "");
            if (drstatus.Length > 0)
            {
                strCell = "C" + nRow.ToString();
                strValue = drstatus[dr]["count"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "D" + nRow.ToString();
                strValue = drstatus[dr]["suppliers"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "E" + nRow.ToString();
                strValue = drstatus[dr]["val"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "F" + nRow.ToString();
                strValue = drstatus[dr]["txval"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "G" + nRow.ToString();
                strValue = drstatus[dr]["iamt"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "H" + nRow.ToString();
                strValue = drstatus[dr]["camt"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "I" + nRow.ToString();
                strValue = drstatus[dr]["samt"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "J" + nRow.ToString();
                strValue = drstatus[dr]["csamt"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                nRow = nRow + 1;
            }
            if (drstatus.Length == 0)
                nRow = nRow + 1;
            // This extra increment leaves one blank row between the invoice block and the notes
            // block. The notes heading therefore lands on row 9 when every lookup above found
            // data.
            nRow = nRow + 1;

            // The notes block repeats the invoice layout with type='note': its heading is on row
            // 9, then records, GSTR-2B and difference on rows 10 to 12.
            strCell = "B" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "Notes (CDN)";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Bold = true;
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Color = Color.Red;
            nRow = nRow + 1;

            drstatus = dsSumm.Tables[0].Select("type='note' and source = 'soft'", "");
            strCell = "B" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "As per Records";
            if (drstatus.Length > 0)
            {
                strCell = "C" + nRow.ToString();
                strValue = drstatus[dr]["count"].ToString();
                decimal deccount = CDec(drstatus[dr]["count"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "D" + nRow.ToString();
                strValue = drstatus[dr]["suppliers"].ToString();
                decimal decsupp = CDec(drstatus[dr]["suppliers"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "E" + nRow.ToString();
                strValue = drstatus[dr]["val"].ToString();
                decimal decval = CDec(drstatus[dr]["val"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "F" + nRow.ToString();
                strValue = drstatus[dr]["txval"].ToString();
                decimal dectxval = CDec(drstatus[dr]["txval"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "G" + nRow.ToString();
                strValue = drstatus[dr]["iamt"].ToString();
                decimal deciamt = CDec(drstatus[dr]["iamt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "H" + nRow.ToString();
                strValue = drstatus[dr]["camt"].ToString();
                decimal deccamt = CDec(drstatus[dr]["camt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "I" + nRow.ToString();
                strValue = drstatus[dr]["samt"].ToString();
                decimal decsamt = CDec(drstatus[dr]["samt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "J" + nRow.ToString();
                strValue = drstatus[dr]["csamt"].ToString();
                decimal deccsamt = CDec(drstatus[dr]["csamt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                nRow = nRow + 1;
            }
            if (drstatus.Length == 0)
                nRow = nRow + 1;
            // Same pattern as the invoice GSTR-2B row. The label is written first, and the row
            // advances even when no 'gstn' note row exists.
            drstatus = dsSumm.Tables[0].Select("type='note' and source = 'gstn'", "");
            strCell = "B" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "As per GSTR-2B";
            if (drstatus.Length > 0)
            {
                strCell = "C" + nRow.ToString();
                strValue = drstatus[dr]["count"].ToString();
                decimal deccount = CDec(drstatus[dr]["count"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "D" + nRow.ToString();
                strValue = drstatus[dr]["suppliers"].ToString();
                decimal decsupp = CDec(drstatus[dr]["suppliers"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "E" + nRow.ToString();
                strValue = drstatus[dr]["val"].ToString();
                decimal decval = CDec(drstatus[dr]["val"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "F" + nRow.ToString();
                strValue = drstatus[dr]["txval"].ToString();
                decimal dectxval = CDec(drstatus[dr]["txval"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "G" + nRow.ToString();
                strValue = drstatus[dr]["iamt"].ToString();
                decimal deciamt = CDec(drstatus[dr]["iamt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "H" + nRow.ToString();
                strValue = drstatus[dr]["camt"].ToString();
                decimal deccamt = CDec(drstatus[dr]["camt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "I" + nRow.ToString();
                strValue = drstatus[dr]["samt"].ToString();
                decimal decsamt = CDec(drstatus[dr]["samt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "J" + nRow.ToString();
                strValue = drstatus[dr]["csamt"].ToString();
                decimal deccsamt = CDec(drstatus[dr]["csamt"].ToString());
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                nRow = nRow + 1;
            }
            if (drstatus.Length == 0)
                nRow = nRow + 1;


            // The notes Difference row is also read from source 'unmatch' rows, here with
            // type='note'. It is not worked out from rows 10 and 11.
            strCell = "B" + nRow.ToString();
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Value = "Difference";
            mworkBook.Worksheets[colWorksheet].Cells[strCell].Font.Color = Color.Red;
            mworkBook.Worksheets[colWorksheet].Cells[strCell].HorizontalAlignment = XlHAlign.xlHAlignRight;
            drstatus = dsSumm.Tables[0].Select("type='note' and source = 'unmatch'", "");
            if (drstatus.Length > 0)
            {
                strCell = "C" + nRow.ToString();
                strValue = drstatus[dr]["count"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "D" + nRow.ToString();
                strValue = drstatus[dr]["suppliers"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "E" + nRow.ToString();
                strValue = drstatus[dr]["val"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "F" + nRow.ToString();
                strValue = drstatus[dr]["txval"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "G" + nRow.ToString();
                strValue = drstatus[dr]["iamt"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "H" + nRow.ToString();
                strValue = drstatus[dr]["camt"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "I" + nRow.ToString();
                strValue = drstatus[dr]["samt"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                strCell = "J" + nRow.ToString();
                strValue = drstatus[dr]["csamt"].ToString();
                print_excelValueMultiplesheet(ref mworkBook, strCell, strValue.ToString(), 1, false, colWorksheet);
                nRow = nRow + 1;
            }
            if (drstatus.Length == 0)
                nRow = nRow + 1;

            // The workbook is saved once into memory, in the legacy .xls format, to get its bytes.
            // The stream is rewound before Read because SaveAs leaves the position at the end.
            System.IO.Stream saveStream = new System.IO.MemoryStream();
            mworkBook.SaveAs(saveStream, XlFileFormat.xlWorkbookNormal);
            Byte[] AttachFile = new Byte[saveStream.Length];
            saveStream.Position = 0;
            saveStream.Read(AttachFile, 0, (int)saveStream.Length);

            saveStream.Close();
            // In the non-mail branch the bytes are always stored base64-encoded in hdnExcelData,
            // before either of the two response paths below runs.
            if (!segmail)
            {
                NameValueCollection params1 = new NameValueCollection(Request.Params);
                hdnExcelData.Value = Convert.ToBase64String(AttachFile);
                // When UtilInstal is "1", the response body is just the base64 text of the
                // workbook. The return skips the file download below.
                if (UtilInstal == "1")
                {
                    Response.Clear();
                    Response.Write(hdnExcelData.Value);
                    Response.End();
                    return;
                }
                // Otherwise the browser gets an attachment named tmp1.xls. The workbook is saved a
                // second time, straight into the output stream, and Response.End stops the rest of
                // the page from being written.
                string filename = "tmp1.xls";
                Response.Clear();
                Response.ContentType = "application/vnd.ms-excel";
                Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                Response.AddHeader("Content-Disposition", "attachment;filename=" + filename);
                mworkBook.SaveAs(Response.OutputStream);
                Response.End();
            }
            else
            {
                // In the mail branch the in-memory bytes become the .xls attachment. The MailUtil
                // object is put in Session under "Co_Mail" before Redirect is called with the
                // summary page path.
                EvraNia.CoMailer.MailUtil Mail = new EvraNia.CoMailer.MailUtil(sCodeNo);
                Mail.Subject = getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary";
                Mail.Header = "Dear Sir/Madam,";
                string strbody = " Please Check " + strFileName + " " + strFYString;
                Mail.Body = strbody;
                Mail.Footer = "By BrineVik";
                Mail.AddFile(AttachFile, "GSTR2B_ReconciliationSummary.xls");
                Mail.MailFrom = "BrineVik";
                Session["Co_Mail"] = Mail;
                Mail.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Summary.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Summary.htm", -1, "");
            }
        }
    }

    /// <summary>
    /// Builds the return-status workbook for the "filter" query value. The sheet content is left to
    /// print_GSTR_2B_Recon_ReturnStatus, and the result then goes through the same download or
    /// base64 paths as the summary report.
    /// </summary>
    private void print_GSTR_2B_RetrunStatus()
    {
        Coffice Cmn = new Coffice();
        DataRow dr = Cmn.GetClientDetailDro("Name", sCodeNo, 0);
        string strCName = dr["Name"].ToString();
        bool segmail = false;

        int nyear = int.Parse(QueryParams["year"]);
        int nPeriod = int.Parse(QueryParams["period"]);
        IWorkbook mworkBook = Factory.CreateWorkbook();
        string strFileName = "GSTR Return Status ";
        string strFilterName = "";
        // Filter 1 gives "Partly Matched", 2 "Matched", 3 "Not in GSTR-2B", 4 "Not in Records" and
        // 5 "UnMatched". Each check parses the value again, so an unreadable filter throws on the
        // first one.
        if (int.Parse(QueryParams["filter"]) == 1) strFilterName = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) strFilterName = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) strFilterName = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) strFilterName = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) strFilterName = "Not in Records";

        // Any other filter number leaves strFilterName empty and the title without a suffix.
        // Filter 3 gives "GSTR Return Status  (Not in GSTR-2B)", with two spaces because of the
        // trailing space in the base name.
        if (strFilterName.Trim() != "") strFileName = strFileName + " (" + strFilterName + ")";
        if (nPeriod != 0)
        {
            clspcommon cn = new clspcommon();
            strFileName = strFileName + "  Month : " + cn.Return_MonName(nPeriod);
        }
        else
        {
            strFileName = strFileName + "  Month : All";
        }
        // Same fiscal-year label as the summary report: nyear 2023 gives "F.Y.:2023-2024".
        string strFYString = "F.Y.:" + nyear.ToString() + "-" + Convert.ToString((nyear + 1));
        if (mworkBook != null)
        {
            // The workbook is passed by ref with sheet index 1 and the type "invoice". Whatever
            // that method writes is what gets serialized below.
            print_GSTR_2B_Recon_ReturnStatus(ref mworkBook, 1, "invoice");
            if (!segmail)
            {
                // Same memory serialization as in the summary report. The stream is rewound before
                // Read so that all of its bytes are copied into AttachFile.
                System.IO.Stream StreamExcel = new System.IO.MemoryStream();
                mworkBook.SaveAs(StreamExcel, XlFileFormat.xlWorkbookNormal);
                Byte[] AttachFile = new Byte[StreamExcel.Length];
                StreamExcel.Position = 0;
                StreamExcel.Read(AttachFile, 0, (int)StreamExcel.Length);

                StreamExcel.Close();
                hdnExcelData.Value = Convert.ToBase64String(AttachFile);
                // A UtilInstal value of "1" returns the base64 text instead of a file, exactly as
                // in the summary report.
                if (UtilInstal == "1")
                {
                    Response.Clear();
                    Response.Write(hdnExcelData.Value);
                    Response.End();
                    return;
                }
                string filename = "tmp1.xls"; ;
                Response.Clear();
                Response.ContentType = "application/vnd.ms-excel";
                Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                Response.AddHeader("Content-Disposition", "attachment;filename=" + filename);
                mworkBook.SaveAs(Response.OutputStream);
                Response.End();

            }
            else
            {
                // The zip is written to a path of its own under the site root and deleted after it
                // is read back, so two requests at the same time do not share one file.
                string path = Server.MapPath("~/BrineVik");
                // The "N" format gives a GUID of 32 hex digits without hyphens, so the file name
                // stays a plain run of letters and digits.
                string filenameFull = Path.Combine(path, "GSTR_2B_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");
                if (File.Exists(filenameFull)) File.Delete(filenameFull);
                System.IO.Stream saveStream = new System.IO.MemoryStream();
                mworkBook.SaveAs(saveStream, XlFileFormat.xlWorkbookNormal);
                Byte[] AttachFile = new Byte[saveStream.Length];
                saveStream.Position = 0;
                saveStream.Read(AttachFile, 0, (int)saveStream.Length);

                saveStream.Close();

                // The .xls bytes are packed into a single-entry zip in memory. The 4096-byte
                // buffer is only the copy chunk size used by StreamUtils.Copy.
                Byte[] buffer = new Byte[4096];
                MemoryStream ms = new MemoryStream();
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(ms);
                // Level 9 is the highest deflate compression SharpZipLib offers. It trades CPU
                // time for a smaller attachment.
                s.SetLevel(9);
                MemoryStream strFile = new System.IO.MemoryStream(AttachFile);
                strFile.Position = 0;
                // The zip holds one entry, GSTR_2B_PARTYWISE.xls. The entry is closed before
                // Finish so that its sizes are recorded.
                s.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_PARTYWISE.xls"));
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(strFile, s, buffer);
                s.CloseEntry();

                // Finish writes the zip central directory but leaves ms open, which lets the
                // buffer be read below.
                s.Finish();
                // GetBuffer returns the whole backing array, including unused capacity. Trimming
                // Capacity to Length first means that, for example, 1000 written bytes in a
                // 1024-byte buffer do not carry 24 trailing zero bytes into the file.
                ms.Capacity = (int)ms.Length;
                ms.Position = 0;
                byte[] output = ms.GetBuffer();
                System.IO.File.WriteAllBytes(filenameFull, output);
                // The attachment is read back from disk, so the mailed bytes match what was
                // written to that path.
                AttachFile = System.IO.File.ReadAllBytes(filenameFull);
                // The temporary zip is removed once its bytes are in memory, so nothing from this
                // request stays in the site folder.
                System.IO.File.Delete(filenameFull);
                // The zip bytes are attached under their own name, the mailer is stored in Session
                // under "Co_Mail", and Redirect goes to the partywise page path.
                EvraNia.CoMailer.MailUtil Mail = new EvraNia.CoMailer.MailUtil(sCodeNo);
                Mail.Subject = getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary Partywise";
                Mail.Header = "Dear Sir/Madam,";
                string strbody = " Please Check " + strFileName + " " + strFYString;

                Mail.Body = strbody;
                Mail.Footer = "By BrineVik";
                Mail.AddFile(AttachFile, "GSTR2B_ReconciliationSummaryPartywise.zip");
                Mail.MailFrom = "BrineVik";
                Session["Co_Mail"] = Mail;
                Mail.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", -1, "");

            }
        }
    }
    /// <summary>
    /// Returns a new two-column table (ctin, cname) holding every row of dt1's default view
    /// followed by every row of dt2's. For example, 2 rows and 3 rows give 5 rows, in that order.
    /// </summary>
    DataTable getDtStatusTable(DataTable dt1, DataTable dt2)
    {

        DataTable dt = new DataTable();
        dt.Columns.Add("ctin");
        dt.Columns.Add("cname");
        // Rows are read through DefaultView, so any sort or row filter already set on either input
        // table decides which rows are copied and in what order.
        DataView dv1 = dt1.DefaultView;
        DataView dv2 = dt2.DefaultView;
        string strStatus, stCGSTIN;
        strStatus = stCGSTIN = "";
        int nRow = 0;
        for (nRow = 0; nRow < dv1.Count; nRow++)
        {
            // Values are copied as strings, so a DBNull ctin or cname becomes an empty string in
            // the result.
            stCGSTIN = dv1[nRow]["ctin"].ToString();
            strStatus = dv1[nRow]["cname"].ToString();
            dt.Rows.Add(stCGSTIN, strStatus);
        }
        for (nRow = 0; nRow < dv2.Count; nRow++)
        {
            stCGSTIN = dv2[nRow]["ctin"].ToString();
            strStatus = dv2[nRow]["cname"].ToString();

            // Rows are appended without any check for an existing ctin, so a GSTIN present in both
            // inputs appears twice.
            dt.Rows.Add(stCGSTIN, strStatus);
        }
        // With two empty inputs the result is an empty table that still has both columns.
        return dt;
    }
}
