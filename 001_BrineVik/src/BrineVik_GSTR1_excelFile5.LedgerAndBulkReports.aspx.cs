/*
 * Turns row data into a single-sheet Excel 97-2003 workbook and sends it back as Base64 text. Four
 * of the methods take a JSON array from the request body and deserialize it into a DataTable.
 * print_BuLkDirect instead fetches its table from a stored procedure, using query parameters. Each
 * method writes a bold title merged across the report width in row 1, then heading rows through
 * set_TableHeading2, then one numbered line per source row through set_TableData2. A row counter
 * is passed by reference to both helpers throughout. The finished workbook is saved to memory,
 * stored under four session keys and written as the whole response before the request is ended.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using Newtonsoft.Json;
using EvraNia.CommFunctions;
using System.Web.Configuration;
using System.Data.OleDb;
using System.Reflection.Emit;
using System.Drawing;
using NativeExcel;
using System.Web;
using Ionic.Zip;
using System.Security.Cryptography;


public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
    /// <summary>
    /// Builds the credit, cash or tax liability ledger sheet, chosen by the typ query value. That
    /// value drives three things that must stay in step: the title, the column count colCount2 used
    /// for the title merge and the border block, and the heading and data layouts. Credit has 12
    /// columns and one heading row. Cash has 39 columns and Tax has 38, each with a band row of
    /// merged group labels above a sub-label row. Any other typ, or none, leaves an empty title, 12
    /// columns, and no headings or data cells.
    /// </summary>
    private void print_ledgerreport()
    {

        string ledType = "";
        // The comparisons below are exact and case-sensitive, so a value such as "credit" matches
        // no layout.
        if (QueryParams["typ"] != null)
            ledType = QueryParams["typ"].ToString();

        string gv_data = string.Empty;
        // The whole request body is read as text. It is expected to be a JSON array of objects
        // whose property names match the column names read in the data loop.
        using (StreamReader sr = new StreamReader(Request.InputStream))
        {
            gv_data = sr.ReadToEnd();
        }

        DataSet dsOutput = new DataSet();
        // Merging the deserialized table into a fresh DataSet makes it reachable as Tables[0]
        // below.
        DataTable datatableop = JsonConvert.DeserializeObject<DataTable>(gv_data);
        dsOutput.Merge(datatableop);

        IWorkbook WorkBook = Factory.CreateWorkbook();



        // When the factory returns no workbook, nothing is written to the response.
        if (WorkBook != null)
        {
            DataTable dt1 = dsOutput.Tables[0];

            #region Block_Excel

            // All later cell calls address the sheet at index 1 through WSheetNo.
            WorkBook.Worksheets.Add();
            string cell = "A1";
            int WSheetNo = 1;
            WorkBook.Worksheets[WSheetNo].Name = "Ledger Report";
            string reportHeader = "";
            if (ledType == "Credit")
                reportHeader = "Credit Ledger Report";
            if (ledType == "Cash")
                reportHeader = "Cash Ledger Report";
            if (ledType == "Tax")
                reportHeader = "Tax Liability Ledger Report";


            // Font is set on the whole sheet's Cells range, not only on the block that gets
            // written.
            WorkBook.Worksheets[WSheetNo].Cells.Font.Name = "Arial";
            WorkBook.Worksheets[WSheetNo].Cells.Font.Size = 10;
            WorkBook.Worksheets[WSheetNo].Cells[cell].Value = reportHeader;
            WorkBook.Worksheets[WSheetNo].Cells[cell].Font.Bold = true;



            int RowsCount1 = 1;
            // 12 is the fallback, so an unmatched typ still gives a defined width. The Credit
            // branch repeats it.
            int colCount2 = 12;
            if (ledType == "Credit")
                colCount2 = 12;
            if (ledType == "Cash")
                colCount2 = 39;
            if (ledType == "Tax")
                colCount2 = 38;

            // Row 1 holds only the title, merged from column 1 to colCount2 and centred. colCount2
            // must equal the table width for the title to sit centred over it.
            WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 1, RowsCount1, colCount2].Merge();
            WorkBook.Worksheets[WSheetNo].Cells[RowsCount1, 1, RowsCount1, colCount2].HorizontalAlignment = XlHAlign.xlHAlignCenter;


            RowsCount1++;
            // stRow1 records row 2, the first heading row, as the top of the border block drawn
            // after the data.
            int stRow1 = RowsCount1;
            if (ledType == "Credit")
            {
                // Both tilde-separated lists are positional, one entry per column, so they need
                // the same count: here 12, matching colCount2 and the 12 values written per data
                // row.
                set_TableHeading2(ref WorkBook, ref RowsCount1, WSheetNo, "SrNo.~Date~Reference Number~Month~Year~Description~Transaction Type~IGST~CGST~SGST~Cess~Total", "6~15~25~10~10~25~15~15~15~15~15~15");
            }
            else if (ledType == "Cash")
            {
                // The Cash band row groups the labels that the next heading call repeats. Tax
                // Period covers columns 6-7, then IGST, CGST, SGST, Cess and Balance cover six
                // columns each, from 9 to 38. Column 8 has an empty band label and is not merged.
                // Column 39 holds Total Running Balance.
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 6, RowsCount1, 7].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 6, RowsCount1, 7].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 9, RowsCount1, 14].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 9, RowsCount1, 14].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 15, RowsCount1, 20].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 15, RowsCount1, 20].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 21, RowsCount1, 26].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 21, RowsCount1, 26].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 27, RowsCount1, 32].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 27, RowsCount1, 31].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 33, RowsCount1, 38].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 33, RowsCount1, 38].HorizontalAlignment = XlHAlign.xlHAlignCenter;


                // Each merged group still repeats its label in every column it covers, so the list
                // stays 39 entries long: 8 leading columns, five groups of 6, and Total Running
                // Balance.
                set_TableHeading2(ref WorkBook, ref RowsCount1, WSheetNo, "S.No.~Date~Refrence Number~Description~Bank Reporting Date~Tax Period~Tax Period~~IGST~IGST~IGST~IGST~IGST~IGST~CGST~CGST~CGST~CGST~CGST~CGST~SGST~SGST~SGST~SGST~SGST~SGST~Cess~Cess~Cess~Cess~Cess~Cess~Balance~Balance~Balance~Balance~Balance~Balance~Total Running Balance", "6~15~25~25~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15");

                // Moving the counter down one row puts the sub-labels directly under the band row.
                RowsCount1++;



                // Sub-labels repeat Tax, Intrest, Panelty, fess, other and Total for each of the
                // five groups, so group k starts at column 9 + 6k. For example, CGST is k = 1, so
                // its Total is column 15 + 5 = 20. Columns 6 and 7 split Tax Period into Month and
                // Year, and column 8 carries Transaction Type under the blank band cell.
                set_TableHeading2(ref WorkBook, ref RowsCount1, WSheetNo, "S.No.~Date~Refrence Number~Description~Bank Reporting Date~Month~Year~Transaction Type~Tax~Intrest~Panelty~fess~other~Total~Tax~Intrest~Panelty~fess~other~Total~Tax~Intrest~Panelty~fess~other~Total~Tax~Intrest~Panelty~fess~other~Total~Tax~Intrest~Panelty~fess~other~Total~Total Running Balance", "6~15~25~25~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15");



                // Columns 1 to 5 and 39 are merged across the band and sub-label rows, so each
                // label shows once, vertically centred. Columns 6 to 8 stay split so Month, Year
                // and Transaction Type stay visible under their band cells.
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 1, RowsCount1, 1].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 1, RowsCount1, 1].VerticalAlignment = XlVAlign.xlVAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 2, RowsCount1, 2].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 2, RowsCount1, 2].VerticalAlignment = XlVAlign.xlVAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 3, RowsCount1, 3].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 3, RowsCount1, 3].VerticalAlignment = XlVAlign.xlVAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 4, RowsCount1, 4].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 4, RowsCount1, 4].VerticalAlignment = XlVAlign.xlVAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 5, RowsCount1, 5].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 5, RowsCount1, 5].VerticalAlignment = XlVAlign.xlVAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 39, RowsCount1, 39].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 39, RowsCount1, 39].VerticalAlignment = XlVAlign.xlVAlignCenter;
            }
            else if (ledType == "Tax")
            {
                // The Tax band row puts Tax Period over columns 4-5, not 6-7 as in Cash. The five
                // six-column groups again run from 9 to 38, with Balance last and no
                // running-balance column.
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 4, RowsCount1, 5].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 4, RowsCount1, 5].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 9, RowsCount1, 14].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 9, RowsCount1, 14].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 15, RowsCount1, 20].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 15, RowsCount1, 20].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 21, RowsCount1, 26].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 21, RowsCount1, 26].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 27, RowsCount1, 32].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 27, RowsCount1, 31].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 33, RowsCount1, 38].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 33, RowsCount1, 38].HorizontalAlignment = XlHAlign.xlHAlignCenter;


                // 38 labels: 8 leading columns, then IGST, CGST, SGST, Cess and Balance repeated
                // six times each. This matches colCount2 = 38 and the band merges above.
                set_TableHeading2(ref WorkBook, ref RowsCount1, WSheetNo, "S.No.~Date~Refrence Number~Tax Period~Tax Period~Ledger used for Discharge Liability~Description~Transaction Type~IGST~IGST~IGST~IGST~IGST~IGST~CGST~CGST~CGST~CGST~CGST~CGST~SGST~SGST~SGST~SGST~SGST~SGST~Cess~Cess~Cess~Cess~Cess~Cess~Balance~Balance~Balance~Balance~Balance~Balance", "6~15~25~25~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15");

                // The sub-label row goes one below the band row. The merges that follow address
                // the two rows as RowsCount1 - 1 and RowsCount1.
                RowsCount1++;



                // Columns 1 to 8 of this sub-heading carry their own labels, and all but Month and
                // Year are merged vertically below. The sub-labels start at column 9.
                set_TableHeading2(ref WorkBook, ref RowsCount1, WSheetNo, "S.No.~Date~Refrence Number~Month~Year~Ledger used for Discharge Liability~Description~Transaction Type~Tax~Intrest~Panelty~fess~other~Total~Tax~Intrest~Panelty~fess~other~Total~Tax~Intrest~Panelty~fess~other~Total~Tax~Intrest~Panelty~fess~other~Total~Tax~Intrest~Panelty~fess~other~Total", "6~15~25~25~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15");



                // Columns 1 to 3 and 6 to 8 are merged across both heading rows, including Ledger,
                // Description and Transaction Type. Columns 4 and 5 keep the Tax Period band above
                // the Month and Year sub-labels.
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 1, RowsCount1, 1].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 1, RowsCount1, 1].VerticalAlignment = XlVAlign.xlVAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 2, RowsCount1, 2].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 2, RowsCount1, 2].VerticalAlignment = XlVAlign.xlVAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 3, RowsCount1, 3].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 3, RowsCount1, 3].VerticalAlignment = XlVAlign.xlVAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 4, RowsCount1 - 1, 5].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 4, RowsCount1 - 1, 5].VerticalAlignment = XlVAlign.xlVAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 4, RowsCount1, 4].VerticalAlignment = XlVAlign.xlVAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 5, RowsCount1, 5].VerticalAlignment = XlVAlign.xlVAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 6, RowsCount1, 6].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 6, RowsCount1, 6].VerticalAlignment = XlVAlign.xlVAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 7, RowsCount1, 7].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 7, RowsCount1, 7].VerticalAlignment = XlVAlign.xlVAlignCenter;
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 8, RowsCount1, 8].Merge();
                WorkBook.Worksheets[WSheetNo].Range[RowsCount1 - 1, 8, RowsCount1, 8].VerticalAlignment = XlVAlign.xlVAlignCenter;
            }





            // rcnt is the 1-based serial written in column 1. It rises with DataRows, so it equals
            // DataRows + 1 on every pass, even when typ matched no layout.
            int DataRows = 0;
            int rcnt = 0;





            // No RowFilter or Sort is set on the view in this method, so rows are visited in the
            // view's current order.
            DataView fltdata = dt1.DefaultView;
            DataRows = 0;
            for (DataRows = 0; DataRows < fltdata.Count; DataRows++)
            {
                rcnt++;
                // The counter advances before writing, so the first data row lands one below the
                // last heading row.
                RowsCount1++;

                if (ledType == "Credit")
                {
                    // Values and the format list are positional and must match the heading count,
                    // here 12: seven S entries, then five N entries for the tax amounts and total.
                    // Indexing a column name that the deserialized JSON did not supply throws.
                    set_TableData2(ref WorkBook, ref RowsCount1, WSheetNo, rcnt.ToString() + "~" + fltdata[DataRows]["CashDate"].ToString() + "~" + fltdata[DataRows]["Refno"].ToString() + "~" + fltdata[DataRows]["TaxPeriod"].ToString() + "~" + fltdata[DataRows]["TaxPrdYear"].ToString() + "~" + fltdata[DataRows]["Description1"].ToString() + "~" + fltdata[DataRows]["trantype"].ToString() + "~" + fltdata[DataRows]["IGST_tax"].ToString() + "~" + fltdata[DataRows]["CGST_tax"].ToString() + "~" + fltdata[DataRows]["SGST_tax"].ToString() + "~" + fltdata[DataRows]["cess_tax"].ToString() + "~" + fltdata[DataRows]["Bal_Total"].ToString(), "S~S~S~S~S~S~S~N~N~N~N~N", false);
                }
                else if (ledType == "Cash")
                {
                    // 39 values in heading order. Eight descriptive columns come first. Then tax,
                    // interest, penalty, fees, other and total follow for IGST, CGST, SGST, Cess
                    // and the balance, and totalrunbal comes last. The format list marks the first
                    // 8 as S and the remaining 31 as N.
                    set_TableData2(ref WorkBook, ref RowsCount1, WSheetNo, rcnt.ToString() + "~" + fltdata[DataRows]["CashDate"].ToString() + "~" + fltdata[DataRows]["Refno"].ToString() + "~" + fltdata[DataRows]["Description1"].ToString() + "~" + fltdata[DataRows]["rpt_dt"].ToString() + "~" + fltdata[DataRows]["TaxPeriod"].ToString() + "~" + fltdata[DataRows]["TaxPrdYear"].ToString() + "~" + fltdata[DataRows]["trantype"].ToString() + "~" + fltdata[DataRows]["IGST_tax"].ToString() + "~" + fltdata[DataRows]["IGST_intrest"].ToString() + "~" + fltdata[DataRows]["IGST_Panelty"].ToString() + "~" + fltdata[DataRows]["IGST_Fees"].ToString() + "~" + fltdata[DataRows]["IGST_Other"].ToString() + "~" + fltdata[DataRows]["IGST_Total"].ToString() + "~" + fltdata[DataRows]["CGST_tax"].ToString() + "~" + fltdata[DataRows]["CGST_intrest"].ToString() + "~" + fltdata[DataRows]["CGST_Panelty"].ToString() + "~" + fltdata[DataRows]["CGST_Fees"].ToString() + "~" + fltdata[DataRows]["CGST_Other"].ToString() + "~" + fltdata[DataRows]["CGST_Total"].ToString() + "~" + fltdata[DataRows]["SGST_tax"].ToString() + "~" + fltdata[DataRows]["SGST_intrest"].ToString() + "~" + fltdata[DataRows]["SGST_Panelty"].ToString() + "~" + fltdata[DataRows]["SGST_Fees"].ToString() + "~" + fltdata[DataRows]["SGST_Other"].ToString() + "~" + fltdata[DataRows]["SGST_Total"].ToString() + "~" + fltdata[DataRows]["Cess_tax"].ToString() + "~" + fltdata[DataRows]["Cess_intrest"].ToString() + "~" + fltdata[DataRows]["Cess_Panelty"].ToString() + "~" + fltdata[DataRows]["Cess_Fees"].ToString() + "~" + fltdata[DataRows]["Cess_Other"].ToString() + "~" + fltdata[DataRows]["Cess_Total"].ToString() + "~" + fltdata[DataRows]["Bal_tax"].ToString() + "~" + fltdata[DataRows]["Bal_intrest"].ToString() + "~" + fltdata[DataRows]["Bal_Panelty"].ToString() + "~" + fltdata[DataRows]["Bal_Fees"].ToString() + "~" + fltdata[DataRows]["Bal_Other"].ToString() + "~" + fltdata[DataRows]["Bal_Total"].ToString() + "~" + fltdata[DataRows]["totalrunbal"].ToString(), "S~S~S~S~S~S~S~S~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N", false);
                }
                else if (ledType == "Tax")
                {
                    // Tax writes 38 values. LedgerDisCharge sits in column 6 after the month and
                    // year, and the row ends with Bal_Total because there is no running balance.
                    // The format list has 8 S entries followed by 30 N entries.
                    set_TableData2(ref WorkBook, ref RowsCount1, WSheetNo, rcnt.ToString() + "~" + fltdata[DataRows]["CashDate"].ToString() + "~" + fltdata[DataRows]["Refno"].ToString() + "~" + fltdata[DataRows]["TaxPeriod"].ToString() + "~" + fltdata[DataRows]["TaxPrdYear"].ToString() + "~" + fltdata[DataRows]["LedgerDisCharge"].ToString() + "~" + fltdata[DataRows]["Description1"].ToString() + "~" + fltdata[DataRows]["trantype"].ToString() + "~" + fltdata[DataRows]["IGST_tax"].ToString() + "~" + fltdata[DataRows]["IGST_intrest"].ToString() + "~" + fltdata[DataRows]["IGST_Panelty"].ToString() + "~" + fltdata[DataRows]["IGST_Fees"].ToString() + "~" + fltdata[DataRows]["IGST_Other"].ToString() + "~" + fltdata[DataRows]["IGST_Total"].ToString() + "~" + fltdata[DataRows]["CGST_tax"].ToString() + "~" + fltdata[DataRows]["CGST_intrest"].ToString() + "~" + fltdata[DataRows]["CGST_Panelty"].ToString() + "~" + fltdata[DataRows]["CGST_Fees"].ToString() + "~" + fltdata[DataRows]["CGST_Other"].ToString() + "~" + fltdata[DataRows]["CGST_Total"].ToString() + "~" + fltdata[DataRows]["SGST_tax"].ToString() + "~" + fltdata[DataRows]["SGST_intrest"].ToString() + "~" + fltdata[DataRows]["SGST_Panelty"].ToString() + "~" + fltdata[DataRows]["SGST_Fees"].ToString() + "~" + fltdata[DataRows]["SGST_Other"].ToString() + "~" + fltdata[DataRows]["SGST_Total"].ToString() + "~" + fltdata[DataRows]["Cess_tax"].ToString() + "~" + fltdata[DataRows]["Cess_intrest"].ToString() + "~" + fltdata[DataRows]["Cess_Panelty"].ToString() + "~" + fltdata[DataRows]["Cess_Fees"].ToString() + "~" + fltdata[DataRows]["Cess_Other"].ToString() + "~" + fltdata[DataRows]["Cess_Total"].ToString() + "~" + fltdata[DataRows]["Bal_tax"].ToString() + "~" + fltdata[DataRows]["Bal_intrest"].ToString() + "~" + fltdata[DataRows]["Bal_Panelty"].ToString() + "~" + fltdata[DataRows]["Bal_Fees"].ToString() + "~" + fltdata[DataRows]["Bal_Other"].ToString() + "~" + fltdata[DataRows]["Bal_Total"].ToString(), "S~S~S~S~S~S~S~S~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N~N", false);
                }

            }
            // One line style is applied to four border indices over the block from stRow1 down to
            // the final RowsCount1 and across colCount2 columns. With no data rows, the block ends
            // wherever the headings left the counter.
            WorkBook.Worksheets[WSheetNo].Cells[stRow1, 1, RowsCount1, colCount2].Borders[(XlBordersIndex)2].LineStyle = (XlLineStyle)1;
            WorkBook.Worksheets[WSheetNo].Cells[stRow1, 1, RowsCount1, colCount2].Borders[(XlBordersIndex)3].LineStyle = (XlLineStyle)1;
            WorkBook.Worksheets[WSheetNo].Cells[stRow1, 1, RowsCount1, colCount2].Borders[(XlBordersIndex)1].LineStyle = (XlLineStyle)1;
            WorkBook.Worksheets[WSheetNo].Cells[stRow1, 1, RowsCount1, colCount2].Borders[(XlBordersIndex)0].LineStyle = (XlLineStyle)1;

            #endregion

            // The workbook is saved in the Excel 97-2003 binary format into memory and copied into
            // an array sized to the stream. The position is reset to 0 first so the read starts at
            // the first byte.
            Stream ms = new MemoryStream();
            WorkBook.SaveAs(ms, XlFileFormat.xlExcel8);
            byte[] bytes = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(bytes, 0, (int)ms.Length);
            ms.Close();

            NameValueCollection b_penal = new NameValueCollection(Request.Params);

            // The Base64 text goes to the hidden field and to session, along with the raw bytes, a
            // fixed file name and a tag. Every report in this class writes the same four keys, so
            // the latest one replaces whatever was stored before.
            hdnExcelData.Value = Convert.ToBase64String(bytes);
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = bytes;
            Session["sRtfVal"] = hdnExcelData.Value;

            // The Base64 string is the entire response body. Response.End stops the page so no
            // markup follows it.
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();

        }
    }

    /// <summary>
    /// Builds the e-Invoice enabled sheet from the JSON rows in the request body. The action value
    /// picks the layout: printeinvenable_bulk adds a Code No column after the serial number, giving
    /// 8 columns, while the other layout has 7.
    /// </summary>
    private void printeinvenable()
    {
        string gv_data = string.Empty;
        using (StreamReader sr = new StreamReader(Request.InputStream))
        {
            gv_data = sr.ReadToEnd();
        }

        DataSet dsOutput = new DataSet();
        // The posted JSON must carry gstin, Legalname, RegDate, lastGetTime, Status and
        // AadharAuth, plus codeno for the bulk variant.
        DataTable datatableop = JsonConvert.DeserializeObject<DataTable>(gv_data);
        dsOutput.Merge(datatableop);

        IWorkbook WorkBook = Factory.CreateWorkbook();



        if (WorkBook != null)
        {
            DataTable dt1 = dsOutput.Tables[0];

            #region Block_Excel

            WorkBook.Worksheets.Add();
            string cell = "A1";
            int WSheetNo = 1;
            WorkBook.Worksheets[WSheetNo].Name = "e-Invoice_enabled";
            string reportHeader = "e-Invoice enabled Report";

            WorkBook.Worksheets[WSheetNo].Cells.Font.Name = "Arial";
            WorkBook.Worksheets[WSheetNo].Cells.Font.Size = 10;
            WorkBook.Worksheets[WSheetNo].Cells[cell].Value = reportHeader;
            WorkBook.Worksheets[WSheetNo].Cells[cell].Font.Bold = true;



            int RowsCount1 = 1;
            int colCount2 = 8;

            WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 1, RowsCount1, colCount2].Merge();
            WorkBook.Worksheets[WSheetNo].Cells[RowsCount1, 1, RowsCount1, colCount2].HorizontalAlignment = XlHAlign.xlHAlignCenter;


            RowsCount1++;
            // This test and the one in the data loop must agree, or values land under the wrong
            // labels. Each label list has a width list of the same length: 8 entries for bulk, 7
            // otherwise.
            if (action == "printeinvenable_bulk")
                set_TableHeading2(ref WorkBook, ref RowsCount1, WSheetNo, "SrNo.~Code No~GSTIN~Dealer Name~Registration Date~Last Updated On~Status~enabled e-Invoice", "6~10~20~40~20~20~45~15");
            else
                set_TableHeading2(ref WorkBook, ref RowsCount1, WSheetNo, "SrNo.~GSTIN~Dealer Name~Registration Date~Last Updated On~Status~enabled e-Invoice", "6~20~40~20~20~45~15");
            int DataRows = 0;
            int rcnt = 0;





            DataView fltdata = dt1.DefaultView;
            DataRows = 0;
            for (DataRows = 0; DataRows < fltdata.Count; DataRows++)
            {
                rcnt++;
                // Advancing before the write keeps each data row below the heading and the rows
                // before it.
                RowsCount1++;

                // AadharAuth fills the last column, under the enabled e-Invoice label, in both
                // variants.
                if (action == "printeinvenable_bulk")
                    set_TableData2(ref WorkBook, ref RowsCount1, WSheetNo, rcnt.ToString() + "~" + fltdata[DataRows]["codeno"].ToString() + "~" + fltdata[DataRows]["gstin"].ToString() + "~" + fltdata[DataRows]["Legalname"].ToString() + "~" + fltdata[DataRows]["RegDate"].ToString() + "~" + fltdata[DataRows]["lastGetTime"].ToString() + "~" + fltdata[DataRows]["Status"].ToString() + "~" + fltdata[DataRows]["AadharAuth"].ToString(), "S~S~S~S~S~S~S~S", false);
                else
                    set_TableData2(ref WorkBook, ref RowsCount1, WSheetNo, rcnt.ToString() + "~" + fltdata[DataRows]["gstin"].ToString() + "~" + fltdata[DataRows]["Legalname"].ToString() + "~" + fltdata[DataRows]["RegDate"].ToString() + "~" + fltdata[DataRows]["lastGetTime"].ToString() + "~" + fltdata[DataRows]["Status"].ToString() + "~" + fltdata[DataRows]["AadharAuth"].ToString(), "S~S~S~S~S~S~S", false);
            }

            #endregion

            // Same save, copy and response steps as the ledger report, ending the request with the
            // Base64 text.
            Stream ms = new MemoryStream();
            WorkBook.SaveAs(ms, XlFileFormat.xlExcel8);
            byte[] bytes = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(bytes, 0, (int)ms.Length);
            ms.Close();

            NameValueCollection b_penal = new NameValueCollection(Request.Params);

            // These session keys overwrite any workbook stored earlier by another report in this
            // class.
            hdnExcelData.Value = Convert.ToBase64String(bytes);
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = bytes;
            Session["sRtfVal"] = hdnExcelData.Value;

            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();

        }
    }

    /// <summary>
    /// Builds the bulk registration detail sheet from the posted JSON rows: a serial number plus
    /// nine text columns, including ARN, cancellation date and GSTN status.
    /// </summary>
    private void print_BulkRegInfo()
    {
        string gv_data = string.Empty;
        using (StreamReader sr = new StreamReader(Request.InputStream))
        {
            gv_data = sr.ReadToEnd();
        }

        DataSet dsOutput = new DataSet();
        DataTable datatableop = JsonConvert.DeserializeObject<DataTable>(gv_data);
        dsOutput.Merge(datatableop);

        IWorkbook WorkBook = Factory.CreateWorkbook();



        if (WorkBook != null)
        {
            DataTable dt1 = dsOutput.Tables[0];

            #region Block_Excel

            WorkBook.Worksheets.Add();
            string cell = "A1";
            int WSheetNo = 1;
            WorkBook.Worksheets[WSheetNo].Name = "BULK Registration Detail";
            string reportHeader = "Bulk Registration Detail Report";

            WorkBook.Worksheets[WSheetNo].Cells.Font.Name = "Arial";
            WorkBook.Worksheets[WSheetNo].Cells.Font.Size = 10;
            WorkBook.Worksheets[WSheetNo].Cells[cell].Value = reportHeader;
            WorkBook.Worksheets[WSheetNo].Cells[cell].Font.Bold = true;



            int RowsCount1 = 1;
            // colCount2 = 10 matches the ten labels, widths and values below, so the title spans
            // the whole table.
            int colCount2 = 10;

            WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 1, RowsCount1, colCount2].Merge();
            WorkBook.Worksheets[WSheetNo].Cells[RowsCount1, 1, RowsCount1, colCount2].HorizontalAlignment = XlHAlign.xlHAlignCenter;


            RowsCount1++;
            // Every label has a matching width entry, and the row counter is shared by reference
            // with the data loop.
            set_TableHeading2(ref WorkBook, ref RowsCount1, WSheetNo, "SrNo.~codeno~GSTIN~Dealer Name~ARN~Registation Date~Cancellation Date~GSTN Status~Last Get~Last Status", "6~13~20~40~25~15~13~13~13~25");
            int DataRows = 0;
            int rcnt = 0;





            DataView fltdata = dt1.DefaultView;
            DataRows = 0;
            for (DataRows = 0; DataRows < fltdata.Count; DataRows++)
            {
                rcnt++;
                RowsCount1++;
                // Every format entry is S, including the date and last-get columns.
                set_TableData2(ref WorkBook, ref RowsCount1, WSheetNo, rcnt.ToString() + "~" + fltdata[DataRows]["codeno"].ToString() + "~" + fltdata[DataRows]["GSTIN"].ToString() + "~" + fltdata[DataRows]["LegalName"].ToString() + "~" + fltdata[DataRows]["Arn"].ToString() + "~" + fltdata[DataRows]["RegDate"].ToString() + "~" + fltdata[DataRows]["RegcnDate"].ToString() + "~" + fltdata[DataRows]["GSTN_Status"].ToString() + "~" + fltdata[DataRows]["lastGetTime"].ToString() + "~" + fltdata[DataRows]["Status"].ToString(), "S~S~S~S~S~S~S~S~S~S", false);

            }

            #endregion

            // The saved bytes are read back in full after rewinding the memory stream.
            Stream ms = new MemoryStream();
            WorkBook.SaveAs(ms, XlFileFormat.xlExcel8);
            byte[] bytes = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(bytes, 0, (int)ms.Length);
            ms.Close();

            NameValueCollection b_penal = new NameValueCollection(Request.Params);

            // The Base64 text is kept in the hidden field and session and then becomes the whole
            // response.
            hdnExcelData.Value = Convert.ToBase64String(bytes);
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = bytes;
            Session["sRtfVal"] = hdnExcelData.Value;

            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();

        }
    }

    /// <summary>
    /// Builds the bulk Aadhar authentication sheet from the posted JSON rows, eight S columns wide,
    /// with the same save and response steps as the other reports.
    /// </summary>
    private void print_BulkAdhar()
    {
        string gv_data = string.Empty;
        using (StreamReader sr = new StreamReader(Request.InputStream))
        {
            gv_data = sr.ReadToEnd();
        }

        DataSet dsOutput = new DataSet();
        DataTable datatableop = JsonConvert.DeserializeObject<DataTable>(gv_data);
        dsOutput.Merge(datatableop);

        IWorkbook WorkBook = Factory.CreateWorkbook();



        if (WorkBook != null)
        {
            DataTable dt1 = dsOutput.Tables[0];

            #region Block_Excel

            WorkBook.Worksheets.Add();
            string cell = "A1";
            int WSheetNo = 1;
            WorkBook.Worksheets[WSheetNo].Name = "BULK Aadhar";
            string reportHeader = "Bulk Aadhar Authentication Report";

            WorkBook.Worksheets[WSheetNo].Cells.Font.Name = "Arial";
            WorkBook.Worksheets[WSheetNo].Cells.Font.Size = 10;
            WorkBook.Worksheets[WSheetNo].Cells[cell].Value = reportHeader;
            WorkBook.Worksheets[WSheetNo].Cells[cell].Font.Bold = true;



            int RowsCount1 = 1;
            // colCount2 = 8 matches the eight labels and values, so the merged title covers the
            // full table.
            int colCount2 = 8;

            WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 1, RowsCount1, colCount2].Merge();
            WorkBook.Worksheets[WSheetNo].Cells[RowsCount1, 1, RowsCount1, colCount2].HorizontalAlignment = XlHAlign.xlHAlignCenter;


            RowsCount1++;
            // Status comes before Last Updated On here, the reverse of the e-Invoice layout.
            set_TableHeading2(ref WorkBook, ref RowsCount1, WSheetNo, "SrNo.~Code No~GSTIN~Dealer Name~Registration Date~Status~Last Updated On~Aadhar Authenticate", "6~10~20~40~15~10~20~15");
            int DataRows = 0;
            int rcnt = 0;





            DataView fltdata = dt1.DefaultView;
            DataRows = 0;
            for (DataRows = 0; DataRows < fltdata.Count; DataRows++)
            {
                rcnt++;
                RowsCount1++;

                // Value order follows the heading: Status before lastGetTime, then AadharAuth
                // last.
                set_TableData2(ref WorkBook, ref RowsCount1, WSheetNo, rcnt.ToString() + "~" + fltdata[DataRows]["codeno"].ToString() + "~" + fltdata[DataRows]["gstin"].ToString() + "~" + fltdata[DataRows]["Legalname"].ToString() + "~" + fltdata[DataRows]["RegDate"].ToString() + "~" + fltdata[DataRows]["Status"].ToString() + "~" + fltdata[DataRows]["lastGetTime"].ToString() + "~" + fltdata[DataRows]["AadharAuth"].ToString(), "S~S~S~S~S~S~S~S", false);

            }

            #endregion

            // Saved as Excel 97-2003 into memory, then copied out after rewinding.
            Stream ms = new MemoryStream();
            WorkBook.SaveAs(ms, XlFileFormat.xlExcel8);
            byte[] bytes = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(bytes, 0, (int)ms.Length);
            ms.Close();

            NameValueCollection b_penal = new NameValueCollection(Request.Params);

            // The shared session keys mean this workbook replaces any report stored before it.
            hdnExcelData.Value = Convert.ToBase64String(bytes);
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = bytes;
            Session["sRtfVal"] = hdnExcelData.Value;

            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();

        }
    }
    /// <summary>
    /// Reads its rows from the database instead of the request body. usp_gst_getBulkData is run
    /// with query type 14 and the period, year and return type from the query parameters. The first
    /// result table then fills an 8-column sheet titled with the return type and period.
    /// </summary>
    private void print_BuLkDirect()
    {
        // YearId is converted twice: in full to a 16-bit integer for the connection object here,
        // and by its first four characters to an int for @YearId below. For "1234" both give 1234.
        // A non-numeric value throws here, and a missing one throws at Substring.
        EvraNia.CommFunctions.dataConnSQL objData = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt16(QueryParams["YearId"]));
        DataSet ds = null;

        string Group_No = "";
        string Pan = "";


        string RTYPE = QueryParams["ReturnType"];
        string Period = QueryParams["Period"];
        string YRID = QueryParams["YearId"];




        // grpno is optional. The parameter list and the value array gain @grpno only when it is
        // non-empty.
        if (QueryParams["grpno"] != null)
            Group_No = QueryParams["grpno"].ToString();

        // Parameter names are tilde-joined and matched to the object array by position, so any
        // added or removed name needs the same change in the array.
        if (Group_No == "")
            ds = objData.FillDataset("usp_gst_getBulkData", "@QType~@Period~@YearId~@ReturnType~@Pan", new object[]{14, Period, Convert.ToInt32(YRID.Substring(0, 4)),
            RTYPE,Pan});
        else
            ds = objData.FillDataset("usp_gst_getBulkData", "@QType~@Period~@YearId~@ReturnType~@grpno~@Pan", new object[]{ 14, Period  , Convert.ToInt32(YRID.Substring(0, 4)),
            RTYPE,Group_No, Pan});


        IWorkbook WorkBook = Factory.CreateWorkbook();



        if (WorkBook != null)
        {
            // Only the first result table is used.
            DataTable dt1 = ds.Tables[0];

            #region Block_Excel

            WorkBook.Worksheets.Add();
            string cell = "A1";
            int WSheetNo = 1;
            WorkBook.Worksheets[WSheetNo].Name = "BULK 2A2b";
            // The title joins the raw return type with Period as rendered by
            // getMonthshortFirstThree.
            string reportHeader = "Return Type : " + RTYPE + "  Period : " + getMonthshortFirstThree(Period);

            WorkBook.Worksheets[WSheetNo].Cells.Font.Name = "Arial";
            WorkBook.Worksheets[WSheetNo].Cells.Font.Size = 10;
            WorkBook.Worksheets[WSheetNo].Cells[cell].Value = reportHeader;
            WorkBook.Worksheets[WSheetNo].Cells[cell].Font.Bold = true;



            int RowsCount1 = 1;
            int colCount2 = 8;

            WorkBook.Worksheets[WSheetNo].Range[RowsCount1, 1, RowsCount1, colCount2].Merge();
            WorkBook.Worksheets[WSheetNo].Cells[RowsCount1, 1, RowsCount1, colCount2].HorizontalAlignment = XlHAlign.xlHAlignCenter;


            RowsCount1++;
            // Eight labels and eight width entries, matching colCount2 = 8.
            set_TableHeading2(ref WorkBook, ref RowsCount1, WSheetNo, "SrNo.~Code No~GSTIN~Dealer Name~Mobile No~Status~Error (If any)~Last Updated On", "6~10~20~40~15~10~20~15");
            int DataRows = 0;
            int rcnt = 0;





            DataView fltdata = dt1.DefaultView;
            DataRows = 0;
            for (DataRows = 0; DataRows < fltdata.Count; DataRows++)
            {
                rcnt++;
                RowsCount1++;

                // These column names come from the stored procedure's result set, not from posted
                // JSON.
                set_TableData2(ref WorkBook, ref RowsCount1, WSheetNo, rcnt.ToString() + "~" + fltdata[DataRows]["codeno"].ToString() + "~" + fltdata[DataRows]["gstin"].ToString() + "~" + fltdata[DataRows]["name"].ToString() + "~" + fltdata[DataRows]["gMobileNo"].ToString() + "~" + fltdata[DataRows]["taskStatus"].ToString() + "~" + fltdata[DataRows]["TaskDesc"].ToString() + "~" + fltdata[DataRows]["LastStatusUpdated"].ToString(), "S~S~S~S~S~S~S~S", false);

            }

            #endregion

            // Same in-memory save and copy as the JSON-driven reports.
            Stream ms = new MemoryStream();
            WorkBook.SaveAs(ms, XlFileFormat.xlExcel8);
            byte[] bytes = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(bytes, 0, (int)ms.Length);
            ms.Close();

            NameValueCollection b_penal = new NameValueCollection(Request.Params);

            // Stored under the same session keys and written back as Base64, replacing any earlier
            // report in the session.
            hdnExcelData.Value = Convert.ToBase64String(bytes);
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = bytes;
            Session["sRtfVal"] = hdnExcelData.Value;

            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();

        }
    }
}
