/*
 * Builds comparison worksheets in a NativeExcel workbook from a DataTable of tax figures grouped
 * by an mst_id key. One method lays out GSTR-9 sections and the other lays out GSTR-4 sections.
 * Each method adds a worksheet and names it "Difference" or "All" from a flag. It then writes a
 * merged title and a company/GSTIN/year line, and loops over the distinct section keys to write a
 * heading, a shaded, bordered column-header row and one row per source record. Heading text, row
 * labels and cell writes come from helper methods of the same page class, and both methods read
 * the shared ColHeadingGrid colour.
 */
using Excel;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Data.SqlClient;
using System.Web.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO.Compression;
using System.Drawing;
using System.Data.SqlTypes;
using System.Security.Cryptography;
using System.Security.Principal;
using NativeExcel;
using GSTRJson;
using HtmlAgilityPack;
using System.Net.Mail;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    /// <summary>
    /// Writes one GSTR-9 comparison sheet into book. When diffflag is 1, only mst_id values that
    /// have at least one row with isModified=1 become sections, and the sheet is named "Difference"
    /// at index 1. When diffflag is 0, every section is listed on a sheet named "All" at index 2.
    /// Any other value gives the name "All" with no filter but keeps index 1.
    /// </summary>
    void print_gstr9comapreExcel_All(ref NativeExcel.IWorkbook book, int AssYear, string cmpname, string gstinno, string codeno, DataTable tblprint, int diffflag)
    {

        // The caller's table is used by reference, not copied, so the filter set on its
        // DefaultView below is still on that table after this method returns.
        DataTable dtGstr3b = tblprint;

        DataView dvgstr3b = dtGstr3b.DefaultView;
        // Clears any filter left on the shared default view by an earlier call, so the All sheet
        // sees every row.
        dvgstr3b.RowFilter = "";


      


        if (diffflag == 1)
            dvgstr3b.RowFilter = "isModified=1";
       
        // ToTable with distinct set to true keeps one row per mst_id value from the filtered view.
        // This list decides which sections are printed and in what order.
        DataTable dtGstr3bdistinct = dvgstr3b.ToTable(true, "mst_id");
        string mstid = "";
        string tstr = "";
        int i = 0;
        // The sheet index depends on the mode: 1 for Difference and 2 for All. The sheet found at
        // that index after Add below depends on how many sheets the workbook already holds at call
        // time.
        int sheetno = 1;
        if (diffflag == 0)
            sheetno = 2;
        // rno is the current 1-based row. It is used both to build A1-style addresses such as "A5"
        // and as the row argument of Range and Cells merges.
        int rno = 1;


        book.Worksheets.Add();

        if (diffflag == 1)
            book.Worksheets[sheetno].Name = "Difference";
        else
            book.Worksheets[sheetno].Name = "All";

        // Fixed widths for columns A to H, set through each column's row-1 cell.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["g1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["h1"].ColumnWidth = Convert.ToDouble(18);




        // colno is the last column a merged title or header row spans. The value 7 covers columns
        // A to G for the two sheet titles, and the loop resets it for each section.
        int colno = 7;

        tstr = "A" + rno.ToString();
        // Font name and size are applied to all cells of the sheet, so every later cell starts as
        // Arial 10.
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[tstr].Value ="GSTR - 9 Comparison";

        book.Worksheets[sheetno].Cells[tstr].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

        // Merges row 1 across columns 1 to colno so the centred title spans the table width.
        book.Worksheets[sheetno].Range[1, 1, 1, colno].Merge();
        rno = rno + 1;



        // For example, AssYear 2019 gives "F.Y.:2019-2020", and the company line reads name, GSTIN
        // in brackets, then that text.
        string tyear = "F.Y.:" + AssYear.ToString() + "-" + Convert.ToString( AssYear + 1);

        string title = cmpname + " (" + gstinno + ") " + tyear;

        tstr = "A" + rno.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[tstr].Value =title;
        book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;
        book.Worksheets[sheetno].Range[rno, 1, rno, colno].Merge();


        DataRow[] drinv = null;
        int j = 0;
        string cSource = "";
        string strval = "";

        // One pass per distinct section. The two titles sit on rows 1 and 2, the first heading
        // goes on row 3, its column headers on row 4 and its data from row 5. With two source
        // rows, the data lands on rows 5 and 6 and rno ends at 7. The next heading then goes on
        // row 8, which leaves row 7 blank as a spacer.
        for (i = 0; i < dtGstr3bdistinct.Rows.Count; i++)
        {

            // Section width depends on mst_id: 8 has five columns (A–E), 9 has seven (A–G), 14 has
            // three (A–C), 15 has eight (A–H), and any other id has six (A–F). This width controls
            // the heading merge and the shading and borders of the header row.
            colno = 6;
            mstid = dtGstr3bdistinct.Rows[i]["mst_id"].ToString();
            if (mstid == "8")
                colno = 5;
            if (mstid == "9")
                colno = 7;
            if (mstid == "14")
                colno = 3;
            if (mstid == "15")
                colno = 8;


            rno = rno + 1;
            // The heading text comes from get_HeadingCompare, given the id as a string.
            title = get_HeadingCompare(mstid);




            tstr = "A" + rno.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 10;
            book.Worksheets[sheetno].Cells[tstr].Value = title;
            book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;
            book.Worksheets[sheetno].Cells[tstr].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            book.Worksheets[sheetno].Cells[tstr].WrapText = true;
            // The heading is merged across the section's width and wrapped, so long text flows
            // inside the merged block.
            book.Worksheets[sheetno].Range[rno, 1, rno, colno].Merge();

            rno = rno + 1;


            // Rows are selected from the full table, not the filtered view. In Difference mode the
            // filter therefore only decides which sections appear, and each section still lists
            // every source row with that id. The id is placed into the filter text unquoted, and
            // results are sorted by mst_id, then cSource.
            drinv = dtGstr3b.Select("mst_id = " + mstid + " ", " mst_id,cSource");

            // Header layouts: the default layout shows taxable value and four tax amounts, while
            // ids 8, 9, 14 and 15 each get their own header set. Each set must stay in step with
            // the matching value branch in the inner loop below and with the colno chosen above.
            if (mstid != "8" && mstid != "9" && mstid != "14" && mstid != "15")
            {
                tstr = "A" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "Total As Per..";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;


                tstr = "B" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "Total Taxable Value";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;


                tstr = "C" + rno.ToString();

                book.Worksheets[sheetno].Cells[tstr].Value = "CGST ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                tstr = "D" + rno.ToString();

                book.Worksheets[sheetno].Cells[tstr].Value = "SGST ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;



                tstr = "E" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "IGST ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;


                tstr = "F" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "CESS ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

            }
            else if (mstid == "8")
            {
                // Section 8 drops the taxable-value column, so the four tax heads shift left into
                // B to E.
                tstr = "A" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "Total As Per..";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;


                tstr = "B" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "CGST ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                tstr = "C" + rno.ToString();

                book.Worksheets[sheetno].Cells[tstr].Value = "SGST ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;



                tstr = "D" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "IGST ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;


                tstr = "E" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "CESS ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;


            }
            else if (mstid == "9")
            {
                // Section 9 puts Tax Payble and Paid Cash ahead of the four tax heads, giving
                // seven columns A to G.
                tstr = "A" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "Total As Per..";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                tstr = "B" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "Tax Payble";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                tstr = "C" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "Paid Cash";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                tstr = "D" + rno.ToString();

                book.Worksheets[sheetno].Cells[tstr].Value = "CGST ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                tstr = "E" + rno.ToString();

                book.Worksheets[sheetno].Cells[tstr].Value = "SGST ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;



                tstr = "F" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "IGST ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;


                tstr = "G" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "CESS ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;


            }
            else if (mstid == "14")
            {
                // Section 14 shows only Tax Payble and Paid Cash, which matches colno 3.
                tstr = "A" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "Total As Per..";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                tstr = "B" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "Tax Payble";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                tstr = "C" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "Paid Cash";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;
               


            }
            else if (mstid == "15")
            {
                // Section 15 spans eight columns A to H, ending with interest, penalty and
                // late-fee headers.
                tstr = "A" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "Total As Per..";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                tstr = "B" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "Central Tax";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                tstr = "C" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "State Tax/UT Tax";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                

                tstr = "D" + rno.ToString();

                book.Worksheets[sheetno].Cells[tstr].Value = "Integrated Tax";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                tstr = "E" + rno.ToString();

                book.Worksheets[sheetno].Cells[tstr].Value = "Cess ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;



                tstr = "F" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "Interest ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                tstr = "G" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "Penalty ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                tstr = "H" + rno.ToString();
                book.Worksheets[sheetno].Cells[tstr].Value = "Late Fee / Others ";
                book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

                

            }



            // tstr still holds the last header cell written by whichever branch ran, so this line
            // re-bolds that cell. Shading and borders then cover columns 1 to colno of the header
            // row.
            book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;
            book.Worksheets[sheetno].Range[rno, 1, rno, colno].WrapText = true;
            // The header fill comes from the ColHeadingGrid field, whatever colour it holds at
            // this point.
            book.Worksheets[sheetno].Range[rno, 1, rno, colno].Interior.Color = ColHeadingGrid;
            // Borders are set on the four outer edges of the header-row range only.
            book.Worksheets[sheetno].Cells[rno, 1, rno, colno].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            book.Worksheets[sheetno].Cells[rno, 1, rno, colno].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rno, 1, rno, colno].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rno, 1, rno, colno].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;


            // Data rows start on the row after the header.
            rno = rno + 1;

            // Each selected record becomes one row. Its cSource gives the column-A label, and its
            // amount fields follow in the same column order as the header row written above.
            for (j = 0; j < drinv.Length; j++)
            {
                cSource = drinv[j]["cSource"].ToString();


                if (mstid != "8" && mstid != "9" && mstid != "14" && mstid != "15")
                {
                    tstr = "A" + rno.ToString();
                    // get_TotalAsPer turns cSource into the text shown in column A.
                    strval = get_TotalAsPer(cSource);
                    // The label is written with 0 as the fourth argument and amounts with 1. The
                    // last argument sends each write to this sheet.
                    print_excelValueMultiplesheet(ref book, tstr, strval, 0, false, sheetno);
                    tstr = "B" + rno.ToString();
                    strval = drinv[j]["txval"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "C" + rno.ToString();
                    strval = drinv[j]["camt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "D" + rno.ToString();
                    strval = drinv[j]["Samt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "E" + rno.ToString();
                    strval = drinv[j]["iamt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "F" + rno.ToString();
                    strval = drinv[j]["csamt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);


                }
                else if (mstid == "8")
                {
                    // Section 8 rows skip txval and write camt, Samt, iamt and csamt into B to E.
                    tstr = "A" + rno.ToString();
                    strval = get_TotalAsPer(cSource);
                    print_excelValueMultiplesheet(ref book, tstr, strval, 0, false, sheetno);


                    tstr = "B" + rno.ToString();
                    strval = drinv[j]["camt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "C" + rno.ToString();
                    strval = drinv[j]["Samt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "D" + rno.ToString();
                    strval = drinv[j]["iamt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);
                    tstr = "E" + rno.ToString();
                    strval = drinv[j]["csamt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);
                }
                else if (mstid == "9")
                {

                    tstr = "A" + rno.ToString();
                    strval = get_TotalAsPer(cSource);
                    print_excelValueMultiplesheet(ref book, tstr, strval, 0, false, sheetno);


                    tstr = "B" + rno.ToString();
                    // For section 9, TaxPayble and Paycash fill B and C, and the four tax amounts
                    // follow in D to G.
                    strval = drinv[j]["TaxPayble"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "C" + rno.ToString();
                    strval = drinv[j]["Paycash"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "D" + rno.ToString();
                    strval = drinv[j]["camt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "E" + rno.ToString();
                    strval = drinv[j]["Samt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "F" + rno.ToString();
                    strval = drinv[j]["iamt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);
                    tstr = "G" + rno.ToString();
                    strval = drinv[j]["csamt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);
                }

                else if (mstid == "14")
                {

                    // Section 14 rows carry only the label, TaxPayble and Paycash, which matches
                    // its three header columns.
                    tstr = "A" + rno.ToString();
                    strval = get_TotalAsPer(cSource);
                    print_excelValueMultiplesheet(ref book, tstr, strval, 0, false, sheetno);


                    tstr = "B" + rno.ToString();
                    strval = drinv[j]["TaxPayble"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "C" + rno.ToString();
                    strval = drinv[j]["Paycash"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                  


                }

                else if (mstid == "15")
                {

                    tstr = "A" + rno.ToString();
                    strval = get_TotalAsPer(cSource);
                    print_excelValueMultiplesheet(ref book, tstr, strval, 0, false, sheetno);


                    // In section 15, column B takes txval and C to F take camt, Samt, iamt and
                    // csamt.
                    tstr = "B" + rno.ToString();
                    strval = drinv[j]["txval"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "C" + rno.ToString();
                    strval = drinv[j]["camt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "D" + rno.ToString();
                    strval = drinv[j]["Samt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "E" + rno.ToString();
                    strval = drinv[j]["iamt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);
                    tstr = "F" + rno.ToString();
                    strval = drinv[j]["csamt"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);


                    // Columns G and H of section 15 take the TaxPayble and PayCash fields.
                    tstr = "G" + rno.ToString();
                    strval = drinv[j]["TaxPayble"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                    tstr = "H" + rno.ToString();
                    strval = drinv[j]["PayCash"].ToString();
                    print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                }

                // Advances one row per record, so after the last record rno sits on an empty row,
                // which becomes the spacer before the next heading.
                rno = rno + 1;

            }


        }

    }


    /// <summary>
    /// Colour shared by both methods for the column-header fill. Whatever value it holds when they
    /// run is used unchanged.
    /// </summary>
    private System.Drawing.Color ColHeadingGrid;
    /// <summary>
    /// GSTR-4 version of the method above, with the same diffflag rules for filter, sheet name and
    /// index. Sections are keyed by mst_id together with Rowsrno, and every section uses one
    /// six-column layout from A to F.
    /// </summary>
    void print_gstr4xcomapreExcel_All(ref NativeExcel.IWorkbook book, int AssYear, string cmpname, string gstinno, string codeno, DataTable tblprint, int diffflag)
    {

        DataTable dtGstr3b = tblprint;

        DataView dvgstr3b = dtGstr3b.DefaultView;
        // Clears any filter an earlier call left on the table's shared default view before the
        // diffflag check below.
        dvgstr3b.RowFilter = "";

        if (diffflag == 1)
            dvgstr3b.RowFilter = "isModified=1";

        // Distinct pairs of mst_id and Rowsrno, so one mst_id can yield several sections, one per
        // row serial, in the filtered view's order.
        DataTable dtGstr3bdistinct = dvgstr3b.ToTable(true, "mst_id", "Rowsrno");
        string mstid = "";
        string tstr = "";
        int i = 0;
        int sheetno = 1;
        if (diffflag == 0)
            sheetno = 2;
        int rno = 1;


        book.Worksheets.Add();

        if (diffflag == 1)
            book.Worksheets[sheetno].Name = "Difference";
        else
            book.Worksheets[sheetno].Name = "All";

        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(18);

        // Six columns, A to F, for the titles and for every section on this sheet.
        int colno = 6;

        tstr = "A" + rno.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[tstr].Value ="GSTR - 4 Comparison";

        book.Worksheets[sheetno].Cells[tstr].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

        book.Worksheets[sheetno].Range[1, 1, 1, colno].Merge();
        rno = rno + 1;



        // Same year text as the GSTR-9 sheet; for example, 2020 gives "F.Y.:2020-2021".
        string tyear = "F.Y.:" + AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);

        string title = cmpname + " (" + gstinno + ") " + tyear;

        tstr = "A" + rno.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[tstr].Value =title;
        book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;
        book.Worksheets[sheetno].Range[rno, 1, rno, colno].Merge();
        

        DataRow[] drinv = null;
        int j = 0;
        string cSource = "";
        string strval = "";

        // Same row layout as the GSTR-9 method: heading, header row, data rows, then one blank
        // spacer row before the next heading.
        for (i = 0; i < dtGstr3bdistinct.Rows.Count; i++)
        {

            // The width stays at 6 for every section, so headings and header shading always span A
            // to F.
            colno = 6;
            mstid = dtGstr3bdistinct.Rows[i]["mst_id"].ToString();
            // Pairs with mst_id 3 are skipped before rno moves, so they leave no heading or blank
            // rows behind.
            if (mstid == "3")
                continue;

            rno = rno + 1;
            // The heading depends on both the id and the row serial of this pair.
            title = get_HeadingCompare4x(mstid, dtGstr3bdistinct.Rows[i]["rowsrno"].ToString());




            tstr = "A" + rno.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 10;
            book.Worksheets[sheetno].Cells[tstr].Value = title;
            book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;
            book.Worksheets[sheetno].Cells[tstr].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            book.Worksheets[sheetno].Cells[tstr].WrapText = true;
            book.Worksheets[sheetno].Range[rno, 1, rno, colno].Merge();

            rno = rno + 1;


            // Both keys are matched against the full table, not the filtered view. cSource is
            // sorted descending here, whereas the GSTR-9 method sorts it ascending, so source rows
            // within a section print in the reverse order.
            drinv = dtGstr3b.Select("mst_id = " + mstid +" and rowsrno = " +dtGstr3bdistinct.Rows[i]["rowsrno"].ToString(), "mst_id,cSource desc");

            tstr = "A" + rno.ToString();
            // Column A's header reads "Particular" here instead of "Total As Per..".
            book.Worksheets[sheetno].Cells[tstr].Value = "Particular";
            book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;


            tstr = "B" + rno.ToString();
            book.Worksheets[sheetno].Cells[tstr].Value = "Total Taxable Value";
            book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;


            tstr = "C" + rno.ToString();

            book.Worksheets[sheetno].Cells[tstr].Value = "CGST ";
            book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;

            tstr = "D" + rno.ToString();

            book.Worksheets[sheetno].Cells[tstr].Value = "SGST ";
            book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;



            tstr = "E" + rno.ToString();
            book.Worksheets[sheetno].Cells[tstr].Value = "IGST ";
            book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;


            tstr = "F" + rno.ToString();
            book.Worksheets[sheetno].Cells[tstr].Value = "CESS ";
            book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;



            // tstr points at F, the last header cell, so F is bolded again before the header row
            // is shaded and bordered.
            book.Worksheets[sheetno].Cells[tstr].Font.Bold = true;
            book.Worksheets[sheetno].Range[rno, 1, rno, colno].WrapText = true;
            book.Worksheets[sheetno].Range[rno, 1, rno, colno].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno].Cells[rno, 1, rno, colno].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

            book.Worksheets[sheetno].Cells[rno, 1, rno, colno].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rno, 1, rno, colno].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rno, 1, rno, colno].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;


            rno = rno + 1;

            // Each source row writes its label through get_TotalAsPer4x, followed by txval, camt,
            // Samt, iamt and csamt in B to F, matching the header.
            for (j = 0; j < drinv.Length; j++)
            {
                cSource = drinv[j]["cSource"].ToString();



                tstr = "A" + rno.ToString();
                strval = get_TotalAsPer4x(cSource);
                print_excelValueMultiplesheet(ref book, tstr, strval, 0, false, sheetno);


                tstr = "B" + rno.ToString();
                strval = drinv[j]["txval"].ToString();
                print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                tstr = "C" + rno.ToString();
                strval = drinv[j]["camt"].ToString();
                print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                tstr = "D" + rno.ToString();
                strval = drinv[j]["Samt"].ToString();
                print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                tstr = "E" + rno.ToString();
                strval = drinv[j]["iamt"].ToString();
                print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);

                tstr = "F" + rno.ToString();
                strval = drinv[j]["csamt"].ToString();
                print_excelValueMultiplesheet(ref book, tstr, strval, 1, false, sheetno);



                // Moves to the next row; after the last record this row stays blank and separates
                // this section from the next heading.
                rno = rno + 1;

            }


        }

    }
}
