/*
 * Writes a GSTR-9A comparison onto one new worksheet of a NativeExcel workbook from a DataTable of
 * per-section figures. A bold title and a company/GSTIN/financial-year line come first. Each
 * distinct mst_id then becomes a section: a heading from get_HeadingCompare, a shaded header row,
 * and one data row per source record. The header and data columns depend on the id, and the data
 * rows are labelled through get_TotalAsPer and written through print_excelValueMultiplesheet.
 * diffflag picks the sheet index and name and limits the sections to ids that have modified rows.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Drawing;
using NativeExcel;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Fills the sheet at index j of book, which is 1 when diffflag is 1 and 2 when it is 0. After
    /// the single Add below, the workbook must already hold enough sheets for that index. A
    /// diffflag other than 0 or 1 writes to index 1 under the name "All" with no filter. AssYear is
    /// the first year of the financial year, and tblprint must carry mst_id, cSource, isModified
    /// and the amount columns read in the loop.
    /// </summary>
    private void print_gstr9AcomapreExcel_All(ref IWorkbook book, int AssYear, string cmpname, string gstinno, string codeno, DataTable tblprint, int diffflag)
    {

        // tbl ends up referring to the caller's tblprint itself, so the new DataTable made here is
        // dropped and the view below is tblprint's own DefaultView.
        DataTable tbl = new DataTable();tbl = tblprint;
        DataView dv = new DataView();dv = tbl.DefaultView;
        // The filter is cleared first because it is set on the shared DefaultView and stays there
        // after the method returns. Without the reset, a filter left by a diffflag 1 call would
        // hide rows from a later "All" sheet.
        dv.RowFilter = "";
        if(diffflag ==1)dv.RowFilter ="isModified=1";
        DataTable dt = new DataTable();
        // Yields each mst_id once, in view order, and each one becomes a section. With diffflag 1,
        // only ids having at least one row with isModified=1 survive.
        dt = dv.ToTable(true, new string[] { "mst_id" });
        int i = 0; string cCell = "";

        int j=1;
        // j is the worksheet index used for every write below; the "Difference" sheet goes to
        // index 1 and the "All" sheet to index 2.
        if (diffflag == 0) j= 2;
        int dataRowcount = 1;
        book.Worksheets.Add();
        if (diffflag == 1)book.Worksheets[j].Name ="Difference"; else book.Worksheets[j].Name ="All";
        // Column A holds the source label and B a wide amount column, so both get width 20; C to H
        // hold the other amounts at 18.
        book.Worksheets[j].Cells["A1"].ColumnWidth = Convert.ToDouble( 20);
        book.Worksheets[j].Cells["B1"].ColumnWidth = Convert.ToDouble( 20);
        book.Worksheets[j].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[j].Cells["D1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[j].Cells["E1"].ColumnWidth = Convert.ToDouble( 18);
        book.Worksheets[j].Cells["F1"].ColumnWidth = Convert.ToDouble( 18);
        book.Worksheets[j].Cells["g1"].ColumnWidth = Convert.ToDouble( 18);
        book.Worksheets[j].Cells["h1"].ColumnWidth = Convert.ToDouble(18);


        // The title and the company line are merged across columns 1 to 7, A to G. The widest
        // section, 15, uses 8 columns, so its H column sits outside that merge.
        int spanCol = 7;
        cCell = "A" + dataRowcount.ToString();
        // Sets Arial 10 on every cell of the sheet; the same call is repeated before the second
        // line and before each heading, with the same values.
        book.Worksheets[j].Cells.Font.Name = "Arial"; book.Worksheets[j].Cells.Font.Size = 10;
        book.Worksheets[j].Cells[cCell].Value = "GSTR - 9A Comparison";
        book.Worksheets[j].Cells[cCell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[j].Cells[cCell].Font.Bold = true;
        // Merges row 1 from A to G so the centred title spans the table.
        book.Worksheets[j].Range[1, 1, 1, spanCol].Merge();
        dataRowcount++;

        // For AssYear 2019 this gives "F.Y.:2019-2020", and the line reads "name (gstin)
        // F.Y.:2019-2020".
        string ctext = "F.Y.:" + AssYear + "-" + Convert.ToString(AssYear + 1);
        string text = cmpname + " (" + gstinno + ") " + ctext;
        cCell = "A" + dataRowcount.ToString();
        book.Worksheets[j].Cells.Font.Name = "Arial"; book.Worksheets[j].Cells.Font.Size = 10;
        book.Worksheets[j].Cells[cCell].Value = text;
        book.Worksheets[j].Cells[cCell].Font.Bold = true;
        book.Worksheets[j].Range[dataRowcount, 1, dataRowcount, spanCol].Merge();


        DataRow[] result;
        int k = 0; string cSource = "";
        string cValue = "";
        i = 0;
        // One pass per section id. dataRowcount is 2 on entry, so the first heading lands on row
        // 3, directly under the company line.
        for (i = 0; i < dt.Rows.Count; i++)
        {
            // scol is the number of columns used by the section, counted from A. It is 6 for the
            // default layout (label, taxable value, CGST, SGST, IGST, CESS), 5 for id 8, 7 for id
            // 9, 3 for id 14 and 8 for id 15. It must agree with the header branch below, since it
            // sizes the heading merge and the header shading and borders.
            int scol = 6;

            string cno = dt.Rows[i]["mst_id"].ToString();
            if (cno == "8") scol = 5;
            if (cno == "9") scol = 7;
            if (cno == "14") scol = 3;
            if (cno == "15") scol = 8;
            // Moves to the heading row. After an earlier section, row 367 has already stepped past
            // its last data row, so this increment leaves one blank row between sections.
            dataRowcount++;
            text = get_HeadingCompare(cno);
            cCell = "A" + dataRowcount.ToString();
            book.Worksheets[j].Cells.Font.Name = "Arial"; book.Worksheets[j].Cells.Font.Size = 10;
            book.Worksheets[j].Cells[cCell].Value = text;
            book.Worksheets[j].Cells[cCell].Font.Bold = true;
            book.Worksheets[j].Cells[cCell].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            book.Worksheets[j].Cells[cCell].WrapText = true;
            // Merges the heading across the section's own width, and wrap text lets a long heading
            // grow in height instead of spilling.
            book.Worksheets[j].Range[dataRowcount, 1, dataRowcount, scol].Merge();



            
            dataRowcount++;
             // DataTable.Select filters the table itself and ignores the DefaultView RowFilter.
             // Even on the Difference sheet, a section therefore lists all its rows, modified or
             // not, sorted by cSource. The list is never empty, because the id was taken from
             // these same rows.
             result = tbl.Select("mst_id = " + cno + " ", "mst_id,cSource");
             // The default layout covers every id other than 8, 9, 14 and 15: a source label plus
             // taxable value and the four tax heads.
             if (cno != "8" && cno != "9" && cno != "14" && cno !="15")
             {


                 cCell = "A" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "Total As Per..";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "B" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "Total Taxable Value";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "C" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "CGST ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "D" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "SGST ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "E" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "IGST ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "F" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "CESS ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;
             }
             else if (cno == "8")
             {
                 cCell = "A" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "Total As Per..";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "B" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "CGST ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "C" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "SGST ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "D" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "IGST ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "E" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "CESS ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;
             }
             else if (cno == "9")
             {
                 cCell = "A" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "Total As Per..";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "B" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "CGST ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "C" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "SGST ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "D" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "IGST ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;
                 cCell = "E" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "CESS ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;
                 cCell = "F" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "INTEREST";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "G" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "FEES";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;
             }
             else if (cno == "14")
             {

                 cCell = "A" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "Total As Per..";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "B" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "Tax Payble";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "C" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "Paid Cash";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;
             }

             else if (cno == "15")
             {

                 cCell = "A" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "Total As Per..";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "B" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = " Central Tax";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "C" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "State Tax/UT Tax";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "D" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "Integrated Tax ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "E" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "Cess ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "F" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "Interest ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "G" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "Late Fee / Others";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;

                 cCell = "H" + dataRowcount.ToString();
                 book.Worksheets[j].Cells[cCell].Value = "Penalty  ";
                 book.Worksheets[j].Cells[cCell].Font.Bold = true;
             }



             // cCell still names the last header cell written by whichever branch ran, so this
             // bolds that one cell again.
             book.Worksheets[j].Cells[cCell].Font.Bold = true;
             book.Worksheets[j].Range[dataRowcount,1,dataRowcount,scol].WrapText = true;
             // Shades the header cells from A to the section's last column with the class's
             // ColHeadingGrid colour.
             book.Worksheets[j].Range[dataRowcount, 1, dataRowcount, scol].Interior.Color = ColHeadingGrid;
             // The xlEdge borders draw one outline around the header range as a whole, not lines
             // between its cells.
             book.Worksheets[j].Cells[dataRowcount, 1, dataRowcount, scol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
             book.Worksheets[j].Cells[dataRowcount, 1, dataRowcount, scol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

             book.Worksheets[j].Cells[dataRowcount, 1, dataRowcount, scol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
             book.Worksheets[j].Cells[dataRowcount, 1, dataRowcount, scol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

             // The first data row follows the header. Example: heading on row 3, header on row 4,
             // data from row 5.
             dataRowcount++;
             // Writes one row per source record. Each branch must read the same columns its header
             // branch labelled, in the same order.
             for (k = 0; k < result.Length; k++)
             {
                 // cSource selects the label in column A through get_TotalAsPer. Labels are
                 // written with flag 0 and amounts with flag 1, on sheet j.
                 cSource = result[k]["cSource"].ToString();
                 if (cno != "8" && cno != "9" && cno != "14" && cno != "15")
                 {
                     cCell = "A" + dataRowcount.ToString();
                     cValue = get_TotalAsPer(cSource);
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 0, false, j);

                     cCell = "B" + dataRowcount.ToString();
                     cValue = result[k]["txval"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);


                     cCell = "C" + dataRowcount.ToString();
                     cValue = result[k]["camt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);

                     cCell = "D" + dataRowcount.ToString();
                     cValue = result[k]["Samt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);

                     cCell = "E" + dataRowcount.ToString();
                     cValue = result[k]["iamt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);

                     cCell = "F" + dataRowcount.ToString();
                     cValue = result[k]["csamt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);
                 }
                 else if (cno == "8")
                 {
                     cCell = "A" + dataRowcount.ToString();
                     cValue = get_TotalAsPer(cSource);
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 0, false, j);

                     cCell = "B" + dataRowcount.ToString();
                     cValue = result[k]["camt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);


                     cCell = "C" + dataRowcount.ToString();
                     cValue = result[k]["Samt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);

                     cCell = "D" + dataRowcount.ToString();
                     cValue = result[k]["iamt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);

                     cCell = "E" + dataRowcount.ToString();
                     cValue = result[k]["csamt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);
                 }
                 else if (cno == "9")
                 {
                     cCell = "A" + dataRowcount.ToString();
                     cValue = get_TotalAsPer(cSource);
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 0, false, j);

                     cCell = "b" + dataRowcount.ToString();
                     cValue = result[k]["camt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);


                     cCell = "C" + dataRowcount.ToString();
                     cValue = result[k]["Samt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);


                     cCell = "D" + dataRowcount.ToString();
                     cValue = result[k]["iamt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);

                     cCell = "E" + dataRowcount.ToString();
                     cValue = result[k]["csamt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);

                     cCell = "F" + dataRowcount.ToString();
                     cValue = result[k]["Interest"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);

                     cCell = "G" + dataRowcount.ToString();
                     cValue = result[k]["LateFees"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);
                 }
                 else if (cno == "14")
                 {
                     cCell = "A" + dataRowcount.ToString();
                     cValue = get_TotalAsPer(cSource);
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 0, false, j);

                     cCell = "B" + dataRowcount.ToString();
                     cValue = result[k]["TaxPayble"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);


                     cCell = "C" + dataRowcount.ToString();
                     cValue = result[k]["Paycash"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);

                 }

                 else if (cno == "15")
                 {
                     cCell = "A" + dataRowcount.ToString();
                     cValue = get_TotalAsPer(cSource);
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 0, false, j);

                     cCell = "B" + dataRowcount.ToString();
                     cValue = result[k]["camt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);


                     cCell = "c" + dataRowcount.ToString();
                     cValue = result[k]["Samt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);


                     cCell = "D" + dataRowcount.ToString();
                     cValue = result[k]["iamt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);

                     cCell = "E" + dataRowcount.ToString();
                     cValue = result[k]["csamt"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);

                     cCell = "F" + dataRowcount.ToString();
                     cValue = result[k]["Interest"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);

                     cCell = "G" + dataRowcount.ToString();
                     cValue = result[k]["LateFees"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);
                     cCell = "H" + dataRowcount.ToString();
                     cValue = result[k]["Penalty"].ToString();
                     print_excelValueMultiplesheet(ref book, cCell, cValue, 1, false, j);
                 }

                 // Advances once per record. Example: two records starting on row 5 fill rows 5
                 // and 6 and leave the counter at 7, so the next heading lands on row 8.
                 dataRowcount++;

             }




         }
    }
}
