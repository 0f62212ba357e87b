/*
 * Builds one worksheet of a GSTR-2B reconciliation workbook. Each invoice as kept in the books
 * ("As per Records", rows whose source is 'soft') is placed beside its GSTR-2B rows (source
 * 'gstn') and a band of differences. The method reads year, period, filter and an optional salpha
 * prefix from QueryParams, writes a title, section bands and column headers in rows 1 to 5, and
 * sets column widths so that filter 4 hides the records side and filter 3 hides the GSTR-2B and
 * difference sides. From row 6, the rows of ds.Tables[0] are grouped by party GSTIN (ctin) and
 * then by distinct invid and period, and each group becomes a block of one or more sheet rows.
 * Per-invoice amounts are reset at the top of each block, so a side with no rows adds zeros to the
 * differences.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NativeExcel;
using GstReporting;
using System.Drawing;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
      /// <summary>
      /// Writes into book.Worksheets[sheetno], which gets the name stype. ds.Tables[0] must carry
      /// the columns ctin, cname, invid, period, source, swperiod, source_year, inum, pos, idt,
      /// val, txval, iamt, camt, samt, csamt, CFS, rchrg, remark, matchlevel and matchlevel_desc,
      /// because each of them is read by name below. Numeric columns are passed to
      /// print_excelValueMultiplesheet with 1 as the fourth argument, and text columns with 0.
      /// </summary>
      private void print_GSTR_2B_Recon_partywise_Format22Detail(ref IWorkbook book, string stype,
           int sheetno, string nature, DataSet ds)
    {

        int k = 0;
        Color colBack = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        
        
        string ss = "";
        int yy = 0;
        int mm = 0;
        int vv = 0;
        string ctin = "";
        string cname = "";
        string cpan = "";
      
        // int.Parse throws when a query value is missing or not a whole number, so year, period
        // and filter must all be present and numeric before this method is called.
        int year = int.Parse(QueryParams["year"]);

        int period = int.Parse(QueryParams["period"]);

      
       
        string filterText = "";
        string strheader = "GSTR-2B Reconciliation Details";

        // The filter codes map to header labels: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not
        // in GSTR-2B and 4 Not in Records. Any other value leaves filterText empty, and the title
        // then gets no bracketed label. The same filter value decides the column widths and the
        // title position further down.
        if (int.Parse(QueryParams["filter"]) == 1) filterText = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) filterText = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) filterText = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) filterText = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) filterText = "Not in Records";

        // Example: filter 2 with period 0 gives "GSTR-2B Reconciliation Details (Matched)  Month :
        // All". A non-zero period appends the text that Return_MonName returns for that number
        // instead of "All".
        if (filterText.Trim() != "") strheader = strheader + " (" + filterText + ")";

        if (period != 0)
        {
            clspcommon obj_common3 = new clspcommon();
            strheader = strheader + "  Month : " + obj_common3.Return_MonName(period); 
        }
        else 
        {
            strheader = strheader + "  Month : All";
        }

        // ncol 42 means columns A to AP. The title merge, the header wrap and the header borders
        // all use this width. The difference band is addressed separately, up to column 44 (AR).
        int ncol = 42;

        decimal cgst = 0;
        decimal igst = 0;
        decimal sgst = 0;
        decimal cess = 0;
        decimal tamt = 0;
        decimal tval = 0;
        decimal taxval = 0;
        decimal total_sec = 0;
        decimal total_diff = 0;
        decimal TOTALIGST = 0;
        decimal TOTALCGST = 0;
        decimal TOTALSGST = 0;
        decimal TOTALVALUE = 0;
        decimal TOTALTAXABLE = 0;
        decimal TOTALCESS = 0;
       

       
        string colvalue = "";
        decimal totinvoiceval = 0;

        decimal igst1 = 0;
        decimal cgst1 = 0;
        decimal sgst1 = 0;
        decimal cess1 = 0;
        decimal val1 = 0;
        decimal total_pri1 = 0;
        decimal taxable_total_sec = 0;

        decimal TOTALIGSTH = 0;
        decimal TOTALCGSTH = 0;
        decimal TOTALSGSTH = 0;
        decimal TOTALVALUEH = 0;
        decimal TOTALTAXABLEH = 0;
        decimal TOTALCESSH = 0;


        decimal igst_prisec1 = 0;
        decimal cgst_prisec1 = 0;
        decimal sgst_prisec1 = 0;
        decimal cess_prisec1 = 0;
        decimal val_prisec1 = 0;
        decimal total_prisec1 = 0;

        string statecode = "";

        string period1 = "";
        string pos = "";
        string fsupnm = "";
        string ftin = "";
        string source = "";
        string gstnSource = "";
        string action = "";
        string idt_text = "";
        string periodText = "";
        // A sheet is added here, but every write below goes to Worksheets[sheetno]. So sheetno,
        // not the Add call, decides which sheet receives the report.
        book.Worksheets.Add();

        int row = 1;
        string cellNumber = "";

        cellNumber = "A" + row.ToString();
        string stext = "";
        // The first title line is the client's Name, looked up with sCodeNo, followed by the
        // financial-year text built on the next lines.
        EvraNia.Coffice ocofficeExt = new EvraNia.Coffice();
        DataRow drow = ocofficeExt.GetClientDetailDro("Name", sCodeNo, 0);
        string orgname = drow["Name"].ToString();
        // Example: year 2023 gives "F.Y.:2023-2024", so the first title reads "<client name>
        // (F.Y.:2023-2024)".
        string prdText = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        orgname = orgname + " (" + prdText + ")";
        // The font name and size are applied to the whole sheet. They are set again before each
        // title block with the same values, so the order of these calls does not change the
        // result.
        book.Worksheets[(sheetno)].Name = (stype);
        book.Worksheets[(sheetno)].Cells.Font.Name = "Arial";
        book.Worksheets[(sheetno)].Cells.Font.Size = 9;
        book.Worksheets[(sheetno)].Cells[cellNumber].Value = orgname;
        book.Worksheets[(sheetno)].Cells[cellNumber].Font.Bold = true;
        // Row 1 is merged across columns 1 to ncol, so the title is one cell spanning A to AP.
        book.Worksheets[(sheetno)].Range[1, 1, 1, ncol].Merge();

    

        row = row + 1;

            // With filter 4, columns A to R get zero width further down. The title is therefore
            // placed in Q2 and merged over columns 17 to 28 (Q to AB) instead of A2 to J2, so that
            // it stays visible.
            if (int.Parse(QueryParams["filter"]) != 4)
            {
                cellNumber = "A" + row.ToString();
                book.Worksheets[(sheetno)].Cells.Font.Name = "Arial";
                book.Worksheets[(sheetno)].Cells.Font.Size = 9;
                book.Worksheets[(sheetno)].Cells[cellNumber].Value = strheader;
                book.Worksheets[(sheetno)].Cells[cellNumber].Font.Bold = true;
                book.Worksheets[(sheetno)].Range[2, 1, 2, 10].Merge();
            }
            else
            {
                cellNumber = "Q" + row.ToString();
                book.Worksheets[(sheetno)].Cells.Font.Name = "Arial";
                book.Worksheets[(sheetno)].Cells.Font.Size = 9;
                book.Worksheets[(sheetno)].Cells[cellNumber].Value = strheader;
                book.Worksheets[(sheetno)].Cells[cellNumber].Font.Bold = true;
                book.Worksheets[(sheetno)].Range[2, 17, 2, 28].Merge();
            }
            // The two increments leave row 3 blank, and the section bands go on row 4.
            row = row + 1;
            

            Color _color = ColHeadingGrid;
            Color secColor = System.Drawing.Color.FromArgb(242, 242, 242);
            Color secColor_shadow = System.Drawing.ColorTranslator.FromHtml("#fce4d6");

          
            row = row + 1;


            // The "As per Records" band covers columns 1 to 18 (A to R), the same span that the
            // records data fills on each invoice row.
            cellNumber = "A" + row.ToString();
            book.Worksheets[(sheetno)].Cells.Font.Name = "Arial";
            book.Worksheets[(sheetno)].Cells.Font.Size = 9;
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "As per Records";
            book.Worksheets[(sheetno)].Cells[cellNumber].Font.Bold = true;
            book.Worksheets[(sheetno)].Range[row, 1, row, 18].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[(sheetno)].Range[row, 1, row, 18].Merge();
            book.Worksheets[(sheetno)].Range[row, 1, row, 18].Interior.Color = _color;

           

            Color _color2 = System.Drawing.Color.FromArgb(47, 117, 181);
            Color secColor2 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");

            // The "As per GSTR-2B" band covers columns 19 to 32 (S to AF). Its white font on the
            // _color2 fill is repeated on the header row below.
            cellNumber = "S" + row.ToString();
            book.Worksheets[(sheetno)].Cells.Font.Name = "Arial";
            book.Worksheets[(sheetno)].Cells.Font.Size = 9;
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "As per GSTR-2B";
            book.Worksheets[(sheetno)].Cells[cellNumber].Font.Bold = true;
            book.Worksheets[(sheetno)].Range[row, 19, row, 32].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[(sheetno)].Range[row, 19, row, 32].Merge();
            book.Worksheets[(sheetno)].Range[row, 19, row, 32].Interior.Color = _color2;
            book.Worksheets[(sheetno)].Range[row, 19, row, 32].Font.Color = System.Drawing.Color.White;


            //diff

            Color _color3 = System.Drawing.Color.FromArgb(248, 203, 173);
            Color secColor3 = System.Drawing.Color.LightYellow;

            // The "Difference" band is merged over columns 33 to 44 (AG to AR). These columns hold
            // the mismatch flags, the amount differences and the matching criteria written for
            // each invoice block.
            cellNumber = "Ag" + row.ToString();
            book.Worksheets[(sheetno)].Cells.Font.Name = "Arial";
            book.Worksheets[(sheetno)].Cells.Font.Size = 9;
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Difference";
            book.Worksheets[(sheetno)].Range[row, 31, row, 42].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[(sheetno)].Cells[cellNumber].Font.Bold = true;
            book.Worksheets[(sheetno)].Range[row, 33, row, 44].Merge();
            book.Worksheets[(sheetno)].Range[row, 33, row, 44].Interior.Color = _color3;



            // Widths are set through cells of row 1, and a cell's ColumnWidth sets the width of
            // its whole column. Width 0 hides a column, so with filter 4 every records column from
            // A to R is hidden.
            if (int.Parse(QueryParams["filter"]) == 4)
            {
                book.Worksheets[(sheetno)].Cells["A1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["B1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["C1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["D1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["E1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["f1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["G1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["H1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["I1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["P1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["q1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["R1"].ColumnWidth = Convert.ToDouble(0);
            }
            else
            {
                // Columns L to O get width 0 in every branch, and so do Z to AC and AN to AQ
                // further down. The IGST, CGST, SGST and CESS amounts are still written, but only
                // the TAX total columns (K, Y, AM) show.
                book.Worksheets[(sheetno)].Cells["A1"].ColumnWidth = Convert.ToDouble(4.00);
                book.Worksheets[(sheetno)].Cells["B1"].ColumnWidth = Convert.ToDouble(8.00);
                book.Worksheets[(sheetno)].Cells["e1"].ColumnWidth = Convert.ToDouble(8.00);

                // With filter 3 only the records side is visible, so the party name column C is
                // widened to 40 and the GSTIN, invoice and amount columns are made wider than in
                // the other views.
                if (int.Parse(QueryParams["filter"]) == 3)
                {
                    book.Worksheets[(sheetno)].Cells["C1"].ColumnWidth = Convert.ToDouble(40.00);
                    book.Worksheets[(sheetno)].Cells["D1"].ColumnWidth = Convert.ToDouble(17.00);
                    book.Worksheets[(sheetno)].Cells["f1"].ColumnWidth = Convert.ToDouble(15.00);
                    book.Worksheets[(sheetno)].Cells["G1"].ColumnWidth = Convert.ToDouble(15.00);
                    book.Worksheets[(sheetno)].Cells["H1"].ColumnWidth = Convert.ToDouble(8.00);
                    book.Worksheets[(sheetno)].Cells["I1"].ColumnWidth = Convert.ToDouble(12.00);
                    book.Worksheets[(sheetno)].Cells["J1"].ColumnWidth = Convert.ToDouble(12.00);
                    book.Worksheets[(sheetno)].Cells["K1"].ColumnWidth = Convert.ToDouble(12.00);
                    book.Worksheets[(sheetno)].Cells["L1"].ColumnWidth = Convert.ToDouble(0.00);
                    book.Worksheets[(sheetno)].Cells["M1"].ColumnWidth = Convert.ToDouble(0.00);
                    book.Worksheets[(sheetno)].Cells["N1"].ColumnWidth = Convert.ToDouble(0.00);
                    book.Worksheets[(sheetno)].Cells["O1"].ColumnWidth = Convert.ToDouble(0.00);
                    book.Worksheets[(sheetno)].Cells["P1"].ColumnWidth = Convert.ToDouble(5.00);
                    book.Worksheets[(sheetno)].Cells["Q1"].ColumnWidth = Convert.ToDouble(5.00);
                    book.Worksheets[(sheetno)].Cells["R1"].ColumnWidth = Convert.ToDouble(15.00);
                }
                else
                {
                    book.Worksheets[(sheetno)].Cells["C1"].ColumnWidth = Convert.ToDouble(8.00);
                    book.Worksheets[(sheetno)].Cells["D1"].ColumnWidth = Convert.ToDouble(8.00);
                    book.Worksheets[(sheetno)].Cells["f1"].ColumnWidth = Convert.ToDouble(10.00);
                    book.Worksheets[(sheetno)].Cells["G1"].ColumnWidth = Convert.ToDouble(04.00);
                    book.Worksheets[(sheetno)].Cells["H1"].ColumnWidth = Convert.ToDouble(8.00);
                    book.Worksheets[(sheetno)].Cells["I1"].ColumnWidth = Convert.ToDouble(10.00);
                    book.Worksheets[(sheetno)].Cells["J1"].ColumnWidth = Convert.ToDouble(10.00);
                    book.Worksheets[(sheetno)].Cells["K1"].ColumnWidth = Convert.ToDouble(10.00);
                    book.Worksheets[(sheetno)].Cells["L1"].ColumnWidth = Convert.ToDouble(0.00);
                    book.Worksheets[(sheetno)].Cells["M1"].ColumnWidth = Convert.ToDouble(0.00);
                    book.Worksheets[(sheetno)].Cells["N1"].ColumnWidth = Convert.ToDouble(0.00);
                    book.Worksheets[(sheetno)].Cells["O1"].ColumnWidth = Convert.ToDouble(0.00);
                    book.Worksheets[(sheetno)].Cells["P1"].ColumnWidth = Convert.ToDouble(10.00);
                    book.Worksheets[(sheetno)].Cells["Q1"].ColumnWidth = Convert.ToDouble(10.00);
                    book.Worksheets[(sheetno)].Cells["R1"].ColumnWidth = Convert.ToDouble(07.00);
                }
            }

     
            // For every filter except 3, the GSTR-2B columns S to AF are shown. Inside this
            // branch, filter 4 also hides the whole difference band AG to AR, which leaves only
            // the GSTR-2B side on screen.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                book.Worksheets[(sheetno)].Cells["S1"].ColumnWidth = Convert.ToDouble(8.0);
                book.Worksheets[(sheetno)].Cells["T1"].ColumnWidth = Convert.ToDouble(10.0);
                book.Worksheets[(sheetno)].Cells["U1"].ColumnWidth = Convert.ToDouble(4.0);
                book.Worksheets[(sheetno)].Cells["V1"].ColumnWidth = Convert.ToDouble(8.0);
                book.Worksheets[(sheetno)].Cells["W1"].ColumnWidth = Convert.ToDouble(10.0);
                book.Worksheets[(sheetno)].Cells["X1"].ColumnWidth = Convert.ToDouble(10.0);
                book.Worksheets[(sheetno)].Cells["Y1"].ColumnWidth = Convert.ToDouble(10.0);
                book.Worksheets[(sheetno)].Cells["Z1"].ColumnWidth = Convert.ToDouble(0.0);
                book.Worksheets[(sheetno)].Cells["AA1"].ColumnWidth = Convert.ToDouble(0.0);
                book.Worksheets[(sheetno)].Cells["AB1"].ColumnWidth = Convert.ToDouble(0.0);
                book.Worksheets[(sheetno)].Cells["AC1"].ColumnWidth = Convert.ToDouble(0.0);
                book.Worksheets[(sheetno)].Cells["AD1"].ColumnWidth = Convert.ToDouble(05.0);
                book.Worksheets[(sheetno)].Cells["AE1"].ColumnWidth = Convert.ToDouble(05.0);
                book.Worksheets[(sheetno)].Cells["AF1"].ColumnWidth = Convert.ToDouble(7.0);

                if (int.Parse(QueryParams["filter"]) == 4)
                {
                    book.Worksheets[(sheetno)].Cells["AG1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[(sheetno)].Cells["AH1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[(sheetno)].Cells["AI1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[(sheetno)].Cells["AJ1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[(sheetno)].Cells["AK1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[(sheetno)].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[(sheetno)].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[(sheetno)].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[(sheetno)].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[(sheetno)].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[(sheetno)].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[(sheetno)].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
                }
                else
                {
                    // For filters other than 3 and 4, the difference band is shown. AR, which
                    // holds the matching-criteria text, is given width 30 because that text is the
                    // longest value in the band.
                    book.Worksheets[(sheetno)].Cells["Ag1"].ColumnWidth = Convert.ToDouble(10.0);
                    book.Worksheets[(sheetno)].Cells["AH1"].ColumnWidth = Convert.ToDouble(10.0);
                    book.Worksheets[(sheetno)].Cells["AI1"].ColumnWidth = Convert.ToDouble(4.0);
                    book.Worksheets[(sheetno)].Cells["AJ1"].ColumnWidth = Convert.ToDouble(10.0);
                    book.Worksheets[(sheetno)].Cells["AK1"].ColumnWidth = Convert.ToDouble(10.0);
                    book.Worksheets[(sheetno)].Cells["AL1"].ColumnWidth = Convert.ToDouble(10.0);
                    book.Worksheets[(sheetno)].Cells["AM1"].ColumnWidth = Convert.ToDouble(10.0);
                    book.Worksheets[(sheetno)].Cells["AN1"].ColumnWidth = Convert.ToDouble(0.0);
                    book.Worksheets[(sheetno)].Cells["AO1"].ColumnWidth = Convert.ToDouble(0.0);
                    book.Worksheets[(sheetno)].Cells["AP1"].ColumnWidth = Convert.ToDouble(0.0);
                    book.Worksheets[(sheetno)].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0.0);
                    book.Worksheets[(sheetno)].Cells["AR1"].ColumnWidth = Convert.ToDouble(30.0);
                }

            }
            else 
            {   
                // With filter 3 every column from S to AR is hidden, so only the records side A to
                // R remains visible.
                book.Worksheets[(sheetno)].Cells["S1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["T1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["U1"].ColumnWidth = Convert.ToDouble(0); 
                book.Worksheets[(sheetno)].Cells["V1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["W1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AA1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AB1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AF1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AG1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AH1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AI1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AJ1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AK1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AO1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AP1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AQ1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[(sheetno)].Cells["AR1"].ColumnWidth = Convert.ToDouble(0);
         }

        // Row 5 holds the column headers. Their letters must match the cells written for each
        // invoice below: records in A to R, GSTR-2B in S to AF, differences in AG to AR.
        row = row + 1;




            cellNumber = "A" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Sr";

            cellNumber = "B" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Status";

            cellNumber = "C" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Party";

            cellNumber = "D" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "GSTIN";

            cellNumber = "E" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Period";

            cellNumber = "F" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Invoice No";

            cellNumber = "G" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "POS";

            cellNumber = "H" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Invoice Date";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;


            cellNumber = "I" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Invoice Value ";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;


            cellNumber = "J" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Taxable Value ";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;


            // TAX is not read from the data. For each invoice it is written as the sum of the
            // IGST, CGST, SGST and CESS amounts that sit in the hidden columns next to it.
            cellNumber = "K" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "TAX";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            

            cellNumber = "L" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "IGST";

            cellNumber = "M" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "CGST";

            cellNumber = "N" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "SGST";
            
            cellNumber = "O" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "CESS";

            cellNumber = "P" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "CFS";

            cellNumber = "Q" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "RC";

            cellNumber = "R" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Remark";


            // The header cells get the same fill as their section band on row 4, so each side
            // reads as one coloured block.
            book.Worksheets[(sheetno)].Range[row, 1, row, 18].Interior.Color = _color;

            cellNumber = "S" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Period";

            cellNumber = "T" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Invoice No";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;


            cellNumber = "U" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "POS";

            cellNumber = "V" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Invoice Date";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            cellNumber = "W" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Invoice Value ";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;
          

            cellNumber = "X" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Taxable Value ";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            cellNumber = "Y" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "TAX";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            

            cellNumber = "Z" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "IGST";

            cellNumber = "AA" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "CGST";

            cellNumber = "AB" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "SGST";

            cellNumber = "AC" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "CESS";


            cellNumber = "AD" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "CFS";

            cellNumber = "AE" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "RC";

            cellNumber = "AF" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Remark";

            book.Worksheets[(sheetno)].Range[row, 19, row, 32].Interior.Color = _color2;
            book.Worksheets[(sheetno)].Range[row, 19, row, 32].Font.Color = System.Drawing.Color.White;



            cellNumber = "AG" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Period";

            cellNumber = "AH" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Invoice No";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;


            cellNumber = "AI" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "POS";

            cellNumber = "AJ" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Invoice Date";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;


            cellNumber = "AK" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Invoice Value ";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            cellNumber = "AL" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Taxable Value ";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            
            cellNumber = "AM" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "TAX";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            

            cellNumber = "AN" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "IGST";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            

            cellNumber = "AO" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "CGST";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            

            cellNumber = "AP" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "SGST";
            book.Worksheets[(sheetno)].Cells[cellNumber].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            

            cellNumber = "AQ" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "CESS";

            cellNumber = "AR" + row.ToString();
            book.Worksheets[(sheetno)].Cells[cellNumber].Value = "Remark/Matching Criteria";



            book.Worksheets[(sheetno)].Range[row, 33, row, 44].Interior.Color = _color3;

         
            // difx to difad hold the GSTR-2B amount minus the records amount for the current
            // invoice. The mapping is: difx invoice value (AK), dify taxable value (AL), difad tax
            // total (AM), difz IGST (AN), difaa CGST (AO), difab SGST (AP) and difac CESS (AQ).
            decimal difx = 0;
            decimal dify = 0;
            decimal difz = 0;
            decimal difaa = 0;
            decimal difab = 0;
            decimal difac = 0;
            decimal difad = 0;
            decimal valx = 0;
            decimal valy = 0;
            decimal valz = 0;
            decimal valaa = 0;
            decimal valab = 0;
            decimal valac = 0;

            decimal priSecx = 0;
            decimal priSecy = 0;
            decimal priSecz = 0;
            decimal priSecaa = 0;
            decimal priSecab = 0;
            decimal priSecac = 0;
            decimal priSecad = 0;
           

            // cellNumber still holds the AR header cell here, so this line sets bold on that one
            // cell only.
            book.Worksheets[(sheetno)].Cells[cellNumber].Font.Bold = true;
            // The header row wraps text and gets a continuous left, right, top and bottom edge
            // across columns 1 to ncol.
            book.Worksheets[(sheetno)].Range[row, 1, row, ncol].WrapText = true;

            book.Worksheets[(sheetno)].Cells[row, 1, row, ncol].Borders[(XlBordersIndex.xlEdgeLeft)].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[(sheetno)].Cells[row, 1, row, ncol].Borders[(XlBordersIndex.xlEdgeRight)].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[(sheetno)].Cells[row, 1, row, ncol].Borders[(XlBordersIndex.xlEdgeTop)].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[(sheetno)].Cells[row, 1, row, ncol].Borders[(XlBordersIndex.xlEdgeBottom)].LineStyle = XlLineStyle.xlContinuous;

           

            // The first invoice block starts on row 6.
            row = row + 1;


            

            // jj is the serial number shown in column A and is never reset between parties, so
            // numbering runs through the whole sheet. a keeps the first sheet row of the current
            // block. k2 counts the GSTR-2B rows of the invoice, and softCount is 1 when a records
            // row exists.
            int jj = 0;
            int a = 0;
            int kk = 0;
            int k2 = 0;
            int softCount = 0;


            // invidPrev, csamtPrev and iamtPrev take the invoice number, pos code and formatted
            // date of the first GSTR-2B row. They are compared with action, fsupnm and idt_text,
            // which come from the records row, to fill the mismatch flags.
            string invidPrev = "";
            string invid = "";
            string icname = "";
            string ictin = "";
            string remark = "";
            string matchlevel = "";
            string matchlevel_desc = "";
            string groupby = "";

            string csamtPrev = "";
            string samtPrev = "";
            string camtPrev = "";
            string iamtPrev = "";

        
            remark = "";

            string psearch = "";

         

            groupby = "";


            DataView dv;

            dv = ds.Tables[0].DefaultView;
            // The sort on cname and then idt fixes the order of parties and of invoices in the
            // output, because the distinct tables built below keep the view order.
            dv.Sort = "cname,idt";

            // A salpha value other than "ALL" (in any case, with surrounding spaces trimmed) keeps
            // only parties whose name starts with it. The * is the DataView wildcard, and single
            // quotes are doubled, so D'S becomes cname like 'D''S*'.
            if (QueryParams["salpha"] != null)
            {
                if (QueryParams["salpha"].ToString().Trim().ToUpper() != "ALL")
                    dv.RowFilter = "cname like '" + QueryParams["salpha"].ToString().Replace("'", "''") + "*' ";
            }

            cellNumber = "";
            cellNumber = "";

            DataTable idistGstin;
            // idistGstin takes one row per ctin from the sorted and filtered view. Only these
            // parties get blocks, and they appear in order of their first row under the cname, idt
            // sort.
            idistGstin = dv.ToTable(true, new string[] { "ctin" });

            DataView dv1;
            DataView dvSoft;
            DataView dvGstr2b;
            DataView dvParty;


            // DefaultView returns the same DataView object as dv. Setting dv1.RowFilter therefore
            // replaces the salpha filter, but the party list has already been taken from the
            // filtered view.
            dv1 = ds.Tables[0].DefaultView;

            for (int i1 = 0; i1 < idistGstin.Rows.Count; i1++)
            {
                ctin = idistGstin.Rows[i1]["ctin"].ToString();
                // The view now shows only this party's rows, in both sources, still sorted by
                // cname and idt. cname is taken from the first of them.
                dv1.RowFilter = "ctin='" + ctin + "'";

                cname = dv1.Count > 0 ? dv1[0]["cname"].ToString() : string.Empty;

                // ToTable copies the party's rows, so the filters set on dvParty, dvSoft and
                // dvGstr2b never change dv1. Each source filter on dvParty is copied out before
                // the next filter replaces it.
                dvParty = dv1.ToTable().DefaultView;

                dvParty.RowFilter = "source = 'soft'";
                dvSoft = dvParty.ToTable().DefaultView;

                dvParty.RowFilter = "source = 'gstn'";
                dvGstr2b = dvParty.ToTable().DefaultView;


                // idist holds one row per distinct invid and period across both sources. An
                // invoice found only in the records, or only in GSTR-2B, still gets its own block.
                DataTable idist = new DataView(dv1.ToTable(true, new string[] { "invid", "period" })).ToTable();

               

                for (int i = 0; i < idist.Rows.Count; i++)
                {


                    invid = idist.Rows[i]["invid"].ToString();

                    period1 = idist.Rows[i]["period"].ToString();

                    // The filter string is built without quotes, so invid and period are matched
                    // as numbers. Example: invid 1024 and period 5 give "invid = 1024 and period =
                    // 5". An empty period leaves only the invid test.
                    psearch = "invid = " + invid + (period1.Trim() != "" ? " and period = " + period1 : "");
                    dvSoft.RowFilter = psearch;
                    jj = jj + 1;

                    cellNumber = "A" + row.ToString();
                    book.Worksheets[(sheetno)].Cells[cellNumber].Value = jj.ToString();



                    statecode = "";

                    // Every amount and count is reset for each invoice. A side with no rows
                    // therefore keeps zeros, and its differences equal the other side's amounts,
                    // with a minus sign when only the records side exists.
                    decimal igst_prisec = 0;
                    decimal cgst_prisec = 0;
                    decimal sgst_prisec = 0;
                    decimal cess_prisec = 0;
                    decimal val_prisec = 0;
                    decimal total_pri = 0;
                    decimal total_prisec = 0;

                    igst_prisec = 0;
                    cgst_prisec = 0;
                    sgst_prisec = 0;
                    cess_prisec = 0;
                    val_prisec = 0;
                    total_pri = 0;

                    igst = 0;
                    cgst = 0;
                    sgst = 0;
                    cess = 0;
                    tamt = 0;
                    tval = 0;
                    taxval = 0;
                    total_sec = 0;
                    taxable_total_sec = 0;

                    igst1 = 0;
                    cgst1 = 0;
                    sgst1 = 0;
                    cess1 = 0;
                    val1 = 0;
                    total_pri1 = 0;
                    statecode = "";

                    kk = 0;
                    k2 = 0;
                    softCount = 0;

                    a = 0;

                    remark = "";
                    matchlevel = "";
                    action = "";
                    pos = "";

                    periodText = "";





                    // Only the first records row of the invoice, dvSoft[0], is written. Any
                    // further records rows with the same invid and period are not shown.
                    if (dvSoft.Count > 0)
                    {


                        softCount = 1;
                        System.Data.DataRow akey = dvSoft[0].Row;

                        periodText = akey["period"].ToString();
                        cellNumber = "c" + (row).ToString();
                        colvalue = cname;
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);


                        cellNumber = "d" + (row).ToString();
                        colvalue = ctin;
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);
                        
                        source = akey["swperiod"].ToString();
                        cellNumber = "e" + (row).ToString();
                        // The period column joins the value that getMonthshortFirstThree returns
                        // for swperiod with source_year, separated by a comma.
                        colvalue = getMonthshortFirstThree(source) + "," + akey["source_year"].ToString();
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);
                             

                        cellNumber = "F" + (row).ToString();
                        colvalue = akey["inum"].ToString();
                        // action keeps the raw records invoice number for the AH comparison. A
                        // blank number is written as a single space rather than an empty string.
                        action = colvalue;
                        if (colvalue.Trim() == "")
                            colvalue = " ";
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);



                        cellNumber = "g" + (row).ToString();
                        // Column G shows the state name that gststatenamebygstcode returns for the
                        // pos code. fsupnm keeps the raw code, and the AI flag compares codes, not
                        // names.
                        colvalue = gststatenamebygstcode(akey["pos"].ToString());
                        fsupnm = akey["pos"].ToString();
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);






                        cellNumber = "H" + (row).ToString();
                        // A non-empty date is rewritten as dd-MMM-yy, for example 05-Jul-23 in an
                        // English culture. Convert.ToDateTime throws FormatException on text it
                        // cannot read. idt_text keeps the formatted form, so the AJ flag compares
                        // dates as formatted text.
                        colvalue = akey["idt"].ToString();
                        if (colvalue.Trim() != "")
                            colvalue = Convert.ToDateTime(colvalue).ToString("dd-MMM-yy");
                        idt_text = colvalue;
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);

                        cellNumber = "I" + (row).ToString();
                        colvalue = akey["val"].ToString();
                        // Each amount is written as text to its cell and also kept as a decimal
                        // through CDec, because the difference columns are computed from the
                        // decimals.
                        total_pri = CDec(akey["val"].ToString());
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);

                        cellNumber = "J" + (row).ToString();
                        colvalue = akey["txval"].ToString();
                        taxval = CDec(akey["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);

                        cellNumber = "L" + (row).ToString();
                        colvalue = akey["iamt"].ToString();
                        igst = CDec(akey["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);

                        cellNumber = "M" + (row).ToString();
                        colvalue = akey["camt"].ToString();
                        cgst = CDec(akey["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);



                        cellNumber = "N" + (row).ToString();
                        colvalue = akey["samt"].ToString();
                        sgst = CDec(akey["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);

                        cellNumber = "O" + (row).ToString();
                        colvalue = akey["csamt"].ToString();
                        cess = CDec(akey["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);

                        // Example: IGST 0, CGST 90, SGST 90 and CESS 0 give a TAX value of 180 in
                        // column K.
                        tamt = igst + cgst + sgst + cess;

                        cellNumber = "K" + (row).ToString();
                        colvalue = tamt.ToString();
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);



                        cellNumber = "P" + (row).ToString();
                        colvalue = getYesNo(akey["CFS"].ToString());
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);

                        cellNumber = "q" + (row).ToString();
                        colvalue = getYesNo(akey["rchrg"].ToString());
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);

                        
                        cellNumber = "R" + (row).ToString();
                        colvalue = akey["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);

                        remark = akey["matchlevel_desc"].ToString();
                    }

                    // The records band on the first row of the block is shaded even when the
                    // invoice has no records row, so its empty cells stay coloured.
                    book.Worksheets[(sheetno)].Range[row, 1, row, 18].Interior.Color = secColor;

                    psearch = "invid = " + invid + (period1.Trim() != "" ? " and period = " + period1 : "");
                    dvGstr2b.RowFilter = psearch;

                    // remark and matchlevel are cleared here, so the status, the mismatch test and
                    // the matching criteria below use only the first GSTR-2B row's matchlevel_desc
                    // and matchlevel.
                    remark = "";
                    matchlevel = "";



                    // a keeps the first row of the block. The difference band, the status in
                    // column B and the mismatch flags are written on this row, even when several
                    // GSTR-2B rows push row further down.
                    a = row;



                    if (dvGstr2b.Count > 0)
                    {
                        k2 = dvGstr2b.Count;
                        for (kk = 0; kk < k2; kk++)
                        {

                            // The first GSTR-2B row shares the sheet row with the records data.
                            // Each further GSTR-2B row for the same invid and period gets a row of
                            // its own below it.
                            if (kk > 0)
                                row = row + 1;

                            System.Data.DataRow akey = dvGstr2b[kk].Row;



                            // Only the first GSTR-2B row (kk == 0) sets the values used in the
                            // comparisons and differences. Later rows are written to the sheet but
                            // do not change the totals.
                            if (kk == 0)
                            {
                                periodText = akey["period"].ToString();
                                matchlevel = akey["matchlevel"].ToString();
                            }

                            gstnSource = akey["swperiod"].ToString();
                            cellNumber = "S" + (row).ToString();
                            colvalue = getMonthshortFirstThree(gstnSource) + "," + akey["source_year"].ToString();
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);






                            cellNumber = "T" + (row).ToString();
                            colvalue = akey["inum"].ToString();
                            if (kk == 0)
                                invidPrev = colvalue;

                            if (colvalue.Trim() == "")
                                colvalue = " ";
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);




                            cellNumber = "U" + (row).ToString();
                            colvalue = gststatenamebygstcode(akey["pos"].ToString());
                            if (kk == 0)
                                csamtPrev = akey["pos"].ToString();

                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);




                            cellNumber = "V" + (row).ToString();
                            colvalue = akey["idt"].ToString();
                            if (colvalue.Trim() != "")
                                colvalue = Convert.ToDateTime(colvalue).ToString("dd-MMM-yy");

                            if (kk == 0)
                                iamtPrev = colvalue;
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);



                            cellNumber = "W" + (row).ToString();
                            colvalue = akey["val"].ToString();
                            // val_prisec, taxable_total_sec and the tax amounts below come from
                            // the first GSTR-2B row only. They stay at 0 when the invoice has no
                            // GSTR-2B row.
                            if (kk == 0)
                                val_prisec = CDec(akey["val"].ToString());
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);



                            cellNumber = "X" + (row).ToString();
                            colvalue = akey["txval"].ToString();
                            if (kk == 0)
                                taxable_total_sec = CDec(akey["txval"].ToString());
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);




                            cellNumber = "Z" + (row).ToString();
                            colvalue = akey["iamt"].ToString();
                            if (kk == 0)
                                igst_prisec = CDec(akey["iamt"].ToString());
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);




                            cellNumber = "AA" + (row).ToString();
                            colvalue = akey["camt"].ToString();
                            if (kk == 0)
                                cgst_prisec = CDec(akey["camt"].ToString());
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);





                            cellNumber = "AB" + (row).ToString();
                            colvalue = akey["samt"].ToString();
                            if (kk == 0)
                                sgst_prisec = CDec(akey["samt"].ToString());
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);



                            cellNumber = "AC" + (row).ToString();
                            colvalue = akey["csamt"].ToString();
                            if (kk == 0)
                                cess_prisec = CDec(akey["csamt"].ToString());
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);


                            // total_prisec is the first GSTR-2B row's IGST plus CGST plus SGST
                            // plus CESS, the counterpart of tamt on the records side.
                            if (kk == 0)
                                total_prisec = igst_prisec + cgst_prisec + sgst_prisec + cess_prisec;



                            cellNumber = "Y" + (row).ToString();
                            colvalue = total_prisec.ToString();
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);

                            cellNumber = "AD" + (row).ToString();
                            colvalue = getYesNo(akey["CFS"].ToString());
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);

                            cellNumber = "AE" + (row).ToString();
                            colvalue = getYesNo(akey["rchrg"].ToString());
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);



                            cellNumber = "AF" + (row).ToString();
                            colvalue = akey["remark"].ToString();
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);


                            if (kk == 0)
                                remark = akey["matchlevel_desc"].ToString();



                            // Party name and GSTIN are written on each GSTR-2B row as well.
                            // Invoices that exist only in GSTR-2B, and any extra GSTR-2B rows,
                            // therefore still show the party.
                            cellNumber = "c" + (row).ToString();
                            colvalue = cname;
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);


                            cellNumber = "d" + (row).ToString();
                            colvalue = ctin;
                            print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 0, false, sheetno);



                            // Each GSTR-2B row is shaded with the light band colour across columns
                            // 19 to 32.
                            book.Worksheets[(sheetno)].Range[row, 19, row, 32].Interior.Color = secColor2;

                            
                        }

                    }



                    // This shading covers the case where the invoice has no GSTR-2B row. row is
                    // then still equal to a, so the empty GSTR-2B band on the block's row is
                    // coloured too.
                    book.Worksheets[(sheetno)].Range[row, 19, row, 32].Interior.Color = secColor2;

                    // Each difference is GSTR-2B minus records. Example: taxable value 1000 in the
                    // records and 1050 in GSTR-2B gives dify = 50. A records-only invoice of 1000
                    // gives -1000.
                    difz = igst_prisec - igst;
                    difaa = cgst_prisec - cgst;
                    difab = sgst_prisec - sgst;
                    difac = cess_prisec - cess;
                    difad = total_prisec - tamt;


                    dify = taxable_total_sec - taxval;
                    difx = val_prisec - total_pri;



                    // Mismatch flags are computed only when both sides exist and the GSTR-2B
                    // remark is not "ok" (checked trimmed and in lower case). Each flag is blank
                    // when the period, invoice number, pos code or formatted date agree, and
                    // "Mismatch" when they differ.
                    if (k2 > 0 && softCount > 0 && remark.Trim().Trim().ToLower() != "ok")
                    {

                        colvalue = gstnSource == source ? "" : "Mismatch";
                        cellNumber = "AG" + (a).ToString();
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);

                        colvalue = invidPrev == action ? "" : "Mismatch";
                        cellNumber = "AH" + (a).ToString();
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);


                        colvalue = csamtPrev == fsupnm ? "" : "Mismatch";
                        cellNumber = "AI" + (a).ToString();
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);


                        colvalue = iamtPrev == idt_text ? "" : "Mismatch";
                        cellNumber = "AJ" + (a).ToString();
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);

                    }
                    else
                    {

                        // When the flags do not apply, empty strings are written to AG to AJ, so
                        // those cells are blank rather than unset.
                        colvalue = "";
                        cellNumber = "AG" + (row).ToString();
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);

                        cellNumber = "AH" + (row).ToString();
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);


                        cellNumber = "AI" + (row).ToString();
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);


                        cellNumber = "AJ" + (row).ToString();
                        print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);


                    }



                    // The seven amount differences go on the block's first row a, whatever the
                    // number of GSTR-2B rows, in the order value, taxable value, tax total, IGST,
                    // CGST, SGST and CESS.
                    cellNumber = "AK" + (a).ToString();

                    colvalue = difx.ToString();
                    print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);


                    cellNumber = "AL" + (a).ToString();
                    colvalue = dify.ToString();
                    print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);

                    cellNumber = "AM" + (a).ToString();
                    colvalue = difad.ToString();
                    print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);


                    cellNumber = "AN" + (a).ToString();
                    colvalue = difz.ToString();
                    print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);


                    cellNumber = "AO" + (a).ToString();
                    colvalue = difaa.ToString();
                    print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);

                    cellNumber = "AP" + (a).ToString();
                    colvalue = difab.ToString();
                    print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);

                    cellNumber = "AQ" + (a).ToString();
                    colvalue = difac.ToString();
                    print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);



                    cellNumber = "AR" + (a).ToString();
                    colvalue = "";
                    // The matching-criteria text is shown only under the same condition as the
                    // mismatch flags, and only when the first GSTR-2B row has a non-empty
                    // matchlevel. That value is turned into text by fnMatchLevelText.
                    if (k2 > 0 && softCount > 0 && remark.Trim().ToLower() != "ok")
                    {
                        if (matchlevel.Trim() != "")
                            colvalue = fnMatchLevelText(matchlevel);
                    }

                    print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);

                    cellNumber = "B" + (a).ToString();
                    // The status in column B is computed by GetStatusF from the first GSTR-2B
                    // row's matchlevel_desc, the number of GSTR-2B rows (k2) and whether a records
                    // row exists (softCount 0 or 1).
                    colvalue = GetStatusF(remark, k2, softCount);



                    print_excelValueMultiplesheet(ref book, cellNumber, colvalue, 1, false, sheetno);



                    // The difference band of the block's first row gets a red font on a light
                    // yellow fill. Other rows of the same block are not formatted here.
                    book.Worksheets[(sheetno)].Range[a, 33, a, 44].Font.Color = Color.Red;
                    book.Worksheets[(sheetno)].Range[a, 33, a, 44].Interior.Color = secColor3;



                    // Moving past the block's last row makes the next invoice start on a fresh
                    // row, below any extra GSTR-2B rows of this one.
                    row = row + 1;


                }
            }
    }
}
