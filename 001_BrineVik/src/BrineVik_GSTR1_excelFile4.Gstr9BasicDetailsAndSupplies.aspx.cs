/*
 * Builds the first two sheets of a GSTR-9 report workbook from a DataSet. print_GSTR9PART1_xls
 * writes a "Part-I" sheet of basic details. print_GSTR9PART2_xls writes a "Part-II" sheet whose
 * sections 4 and 5 are filled one row per table code through set_TableData2 and
 * print_GSTR9_Point4. Both part writers walk a row counter j down the sheet, writing a merged grey
 * title row, a merged green spacer bar and then data rows. print_GSTR9_Point4NEW and
 * print_GSTR9_Point5NEW look up one GSTR-9 row by its pdesc code and write its five amounts across
 * a given row, starting at F or D. They also add the 5N amounts into page-level totals that
 * persist across calls on the same page object.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Drawing;
using System.Web;
using GstReporting;
using Microsoft.Practices.EnterpriseLibrary.Data;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
    {
    
    
    /// <summary>
    /// Running totals fed by the 5N branch of print_GSTR9_Point4NEW and print_GSTR9_Point5NEW.
    /// Those branches only add to them, so two 5N calls on one page instance with a taxable value
    /// of 1000 leave Taxable_Value13 at 2000.
    /// </summary>
    decimal Taxable_Value13 = 0;
    decimal Central_Tax13 = 0;
    decimal state_tax13 = 0;
    decimal Integrated_Tax13 = 0;
    decimal Cess13 = 0;

    
    private void print_GSTR9_Point4NEW(ref NativeExcel.IWorkbook book, int rrr, int sheetno, DataTable dtGSTR9, string pdesc, string z1, string z2)
        {

        // All five amounts start at 0, so every cell is filled even when the lookup finds nothing.
        decimal CGST_amount = 0;
        decimal SGST_amount = 0;
        decimal IGST_amount = 0;
        decimal CESS_amount = 0;
        decimal Taxable_amount = 0;



        // Builds a filter such as pdesc='4A' and uses only the first matching row. Any later rows
        // with the same code are ignored.
        DataRow[] drpdesc = dtGSTR9.Select("pdesc='" + pdesc + "'" + "");
        if (drpdesc.Length > 0)
            {
            // Each column is read through its string form and passed to CDec. The columns txval,
            // camt, samt, iamt and csamt must exist in the table, or the DataRow indexer throws.
            Taxable_amount = CDec(drpdesc[0]["txval"].ToString());
            CGST_amount = CDec(drpdesc[0]["camt"].ToString());
            SGST_amount = CDec(drpdesc[0]["samt"].ToString());
            IGST_amount = CDec(drpdesc[0]["iamt"].ToString());
            CESS_amount = CDec(drpdesc[0]["csamt"].ToString());

            // Only the 5N row feeds the page-level totals; every other code is just written out.
            // With a 5N row of txval 1000 and camt 90, Taxable_Value13 grows by 1000 and
            // Central_Tax13 by 90.
            if (pdesc == "5N")
                {
                Taxable_Value13 += Taxable_amount;
                Central_Tax13 += CGST_amount;
                state_tax13 += SGST_amount;
                Integrated_Tax13 += IGST_amount;
                Cess13 += CESS_amount;
                }
            }

        clspcommon c = new clspcommon();

        string range = "";

        // The cell address is the column letter plus the row number, so rrr = 12 gives F12.
        range = "F" + (rrr).ToString();
        //Taxable Amount
        book.Worksheets[sheetno].Cells[range].Value = Taxable_amount;
        // Sets a continuous line on border indices 0 to 3 of this one cell, so each amount is
        // boxed on its own. The same four lines repeat for every column below.
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Central tax goes one column right of the taxable value, in G.
        range = "G" + (rrr).ToString();
        //CGST Amount
        book.Worksheets[sheetno].Cells[range].Value = CGST_amount;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // State tax follows in H.
        range = "H" + (rrr).ToString();
        //SGST Amount
        book.Worksheets[sheetno].Cells[range].Value = SGST_amount;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Integrated tax goes in I.
        range = "I" + (rrr).ToString();
        
        //IGST Amount
        book.Worksheets[sheetno].Cells[range].Value = IGST_amount;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Cess goes in J, the last column this writer touches.
        range = "J" + (rrr).ToString();
        //CESS Amount
        book.Worksheets[sheetno].Cells[range].Value = CESS_amount;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;


       

        }

    /// <summary>
    /// Same lookup and 5N accumulation as print_GSTR9_Point4NEW, but the five amounts start two
    /// columns further left, in D to H of row rrr. Calling both writers for 5N on the same page
    /// instance adds that row's amounts into the totals twice.
    /// </summary>
    private void print_GSTR9_Point5NEW(ref NativeExcel.IWorkbook book, int rrr, int sheetno, DataTable dtGSTR9, string pdesc, string z1, string z2)
        {

        // Zero defaults again, so an unmatched code prints zeros in D to H.
        decimal CGST_amount = 0;
        decimal SGST_amount = 0;
        decimal IGST_amount = 0;
        decimal CESS_amount = 0;
        decimal Taxable_amount = 0;
        // Takes the first row whose pdesc equals the code, for example pdesc='5A'. With no match,
        // every amount stays 0.
        DataRow[] drpdesc = dtGSTR9.Select("pdesc='" + pdesc + "'" + "");
        if (drpdesc.Length > 0)
            {
            Taxable_amount = CDec(drpdesc[0]["txval"].ToString());
            CGST_amount = CDec(drpdesc[0]["camt"].ToString());
            SGST_amount = CDec(drpdesc[0]["samt"].ToString());
            IGST_amount = CDec(drpdesc[0]["iamt"].ToString());
            CESS_amount = CDec(drpdesc[0]["csamt"].ToString());

            // Same rule as the other writer: only 5N adds into the page-level totals.
            if (pdesc == "5N")
                {
                Taxable_Value13 += Taxable_amount;
                Central_Tax13 += CGST_amount;
                state_tax13 += SGST_amount;
                Integrated_Tax13 += IGST_amount;
                Cess13 += CESS_amount;
                }
            }

        clspcommon c = new clspcommon();

        string range = "";

        // Taxable value lands in D here rather than F, so rrr = 7 gives D7.
        range = "D" + (rrr).ToString();
        //Taxable Amount
        book.Worksheets[sheetno].Cells[range].Value = Taxable_amount;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Central tax goes in E.
        range = "E" + (rrr).ToString();
        //CGST Amount
        book.Worksheets[sheetno].Cells[range].Value = CGST_amount;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // State tax goes in F.
        range = "F" + (rrr).ToString();
        //SGST Amount
        book.Worksheets[sheetno].Cells[range].Value = SGST_amount;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Integrated tax goes in G.
        range = "G" + (rrr).ToString();

        //IGST Amount
        book.Worksheets[sheetno].Cells[range].Value = IGST_amount;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Cess goes in H, the last column of this block.
        range = "H" + (rrr).ToString();
        //CESS Amount
        book.Worksheets[sheetno].Cells[range].Value = CESS_amount;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[range].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;



       

        }

    /// <summary>
    /// Adds a sheet and fills it with the Part-I basic details block. It writes a merged grey title
    /// row and a green spacer bar, then numbered rows 1, 2, 3A and 3B for financial year, GSTIN,
    /// legal name and trade name. The identity values come from the first row of ds.Tables[0].
    /// </summary>
    public void print_GSTR9PART1_xls(ref NativeExcel.IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
        {
        // Position 0 must be the summary table. Positions up to 3 are indexed here, so a DataSet
        // with fewer than four tables throws at these lines.
        DataTable dtgstr1summary = ds.Tables[0];
        DataTable dtGSTR1B2B = ds.Tables[1];
        DataTable dtGSTR1B2BA = ds.Tables[2];
        DataTable dtGSTR9 = ds.Tables[3];


        string range;
        // i is the sheet index being written and j is the current sheet row. cols is how many
        // columns the title and spacer rows merge across, here A to C.
        int i = 1;
        int j = 1;
        int cols = 3;
        // Adds a sheet but then addresses the fixed index 1. Which sheet receives this name and
        // content therefore depends on how many sheets the book already holds.
        book.Worksheets.Add();
        book.Worksheets[i].Name = "Part-I";
        // Setting ColumnWidth through a first-row cell sizes the whole column. A is narrow for the
        // serial number, B holds labels and C is widest for values.
        book.Worksheets[i].Cells["A1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[i].Cells["B1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[i].Cells["C1"].ColumnWidth = Convert.ToDouble(70);
        // Row 1 holds the sheet title.
        range = "A" + j.ToString();
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 12;
        book.Worksheets[i].Cells[range].Value = ("Basic Details");
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[i].Cells[range].Font.Bold = true;
        // Colour, fill and merge apply to columns 1 to cols of row j. The title, written in A, is
        // therefore centred across A to C.
        book.Worksheets[i].Range[j, 1, j, cols].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[i].Range[j, 1, j, cols].Interior.Color = System.Drawing.Color.LightGray;
        book.Worksheets[i].Range[j, 1, j, cols].Merge();
        // Borders go on the same A to C span, boxing the merged title.
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        // Each j++ moves to the next sheet row; every label and value below relies on this order.
        j++;

        range = "A" + j.ToString();
        // Row 2 is an empty merged green bar that separates the title from the items. Unlike the
        // title, it gets no borders.
        book.Worksheets[i].Cells[range].Value = "";
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[i].Cells[range].Font.Bold = true;
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Range[j, 1, j, cols].Font.Color = System.Drawing.Color.White;
        book.Worksheets[i].Range[j, 1, j, cols].Interior.Color = System.Drawing.Color.MediumSeaGreen;
        book.Worksheets[i].Range[j, 1, j, cols].Merge();
        j++;


        // Row 3 starts the numbered items with serial 1 in column A.
        range = "A" + j.ToString();
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Cells[range].Value = ("1");
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[i].Cells[range].Font.Bold = false;


        // The financial year is the start year and the next, so AssYear 2019 gives 2019-2020.
        string fyrslt = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);

        // The label goes in B and the value in C in bold. Every item row below uses the same A/B/C
        // layout.
        range = "B" + j.ToString();
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Cells[range].Value = ("Financial Year");
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
        book.Worksheets[i].Cells[range].Font.Bold = false;

        range = "C" + j.ToString();
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Cells[range].Value = (fyrslt);
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
        book.Worksheets[i].Cells[range].Font.Bold = true;
        // Moves to row 4 for the GSTIN item.
        j++;

        // These defaults stay empty when the summary has no rows, so the labels still print with
        // blank values.
        string ctin = "", legalname = "", tradename = "";

        if (dtgstr1summary.Rows.Count > 0)
            {


            // Only the first summary row is used. GSTIN, LegalNamePAN and TradeName must be
            // columns of that table.
            ctin = dtgstr1summary.Rows[0]["GSTIN"].ToString();
            legalname = dtgstr1summary.Rows[0]["LegalNamePAN"].ToString();
            tradename = dtgstr1summary.Rows[0]["TradeName"].ToString();

            }
        range = "A" + j.ToString();
        // Row 4 holds item 2, the GSTIN.
        book.Worksheets[i].Cells[range].Value = "2";
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[i].Cells[range].Font.Bold = false;


        range = "B" + j.ToString();
        book.Worksheets[i].Cells[range].Value = "GSTIN";
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
        book.Worksheets[i].Cells[range].Font.Bold = false;

        range = "C" + j.ToString();
        book.Worksheets[i].Cells[range].Value = ctin;
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
        book.Worksheets[i].Cells[range].Font.Bold = true;

        // Moves to row 5 for the legal name.
        j++;

        range = "A" + j.ToString();
        // Row 5 holds item 3A, the legal name.
        book.Worksheets[i].Cells[range].Value = "3A";
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[i].Cells[range].Font.Bold = false;


        range = "B" + j.ToString();
        book.Worksheets[i].Cells[range].Value = "Legal Name";
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
        book.Worksheets[i].Cells[range].Font.Bold = false;

        range = "C" + j.ToString();
        book.Worksheets[i].Cells[range].Value = legalname;
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
        book.Worksheets[i].Cells[range].Font.Bold = true;
        // Moves to row 6 for the trade name.
        j++;

        range = "A" + j.ToString();
        // Row 6 holds item 3B, the trade name. It is the last row of the sheet, and j is not
        // advanced after it.
        book.Worksheets[i].Cells[range].Value = "3B";
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[i].Cells[range].Font.Bold = false;


        range = "B" + j.ToString();
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Cells[range].Value = ("Trade Name (if any)");
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
        book.Worksheets[i].Cells[range].Font.Bold = false;

        range = "C" + j.ToString();
        book.Worksheets[i].Cells[range].Value = tradename;
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
        book.Worksheets[i].Cells[range].Font.Bold = true;
        }

    /// <summary>
    /// Adds the Part-II sheet: a grey sheet title, then section 4 and section 5. Each section has a
    /// grey heading, a green bar, a header row from set_TableData2 and one print_GSTR9_Point4 call
    /// per table code. The row counter j is passed by reference, so each helper continues from
    /// where the previous one left it.
    /// </summary>
    public void print_GSTR9PART2_xls(ref NativeExcel.IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
        {
        // These positions differ from print_GSTR9PART1_xls: here the GSTR-9 amounts are at 1 and
        // the B2B tables at 2 and 3. The caller must order the DataSet for this method.
        DataTable dtgstr1summary = ds.Tables[0];
        DataTable dtGSTR9 = ds.Tables[1];
        DataTable dtGSTR1B2B = ds.Tables[2];
        DataTable dtGSTR1B2BA = ds.Tables[3];


        string range;
        // Writes to sheet index 2 across seven columns, A to G, matching the seven section-4
        // captions.
        int i = 2;
        int j = 1;
        int cols = 7;
        // As in Part I, the sheet is added but then named by the fixed index 2.
        book.Worksheets.Add();
        book.Worksheets[i].Name = "Part-II";
        book.Worksheets[i].Cells["A1"].ColumnWidth = Convert.ToDouble(8);
        // B is wide for the long nature-of-supply descriptions; C to G hold the amounts.
        book.Worksheets[i].Cells["B1"].ColumnWidth = Convert.ToDouble(80);
        book.Worksheets[i].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[i].Cells["D1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[i].Cells["E1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[i].Cells["F1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[i].Cells["G1"].ColumnWidth = Convert.ToDouble(18);



        // Row 1 holds the sheet title, merged and boxed across A to G.
        range = "A" + j.ToString();
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 12;
        book.Worksheets[i].Cells[range].Value = ("Details of Outward and inward supplies made during the financial year");
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[i].Cells[range].Font.Bold = true;
        book.Worksheets[i].Range[j, 1, j, cols].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[i].Range[j, 1, j, cols].Interior.Color = System.Drawing.Color.LightGray;
        book.Worksheets[i].Range[j, 1, j, cols].Merge();
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        j++;

        // Row 2 holds the section 4 heading, in the same style one point smaller.
        range = "A" + j.ToString();
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 11;
        book.Worksheets[i].Cells[range].Value = ("4. Details of advances, inward and outward supplies made during the financial year on which tax is payable");
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[i].Cells[range].Font.Bold = true;
        book.Worksheets[i].Range[j, 1, j, cols].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[i].Range[j, 1, j, cols].Interior.Color = System.Drawing.Color.LightGray;
        book.Worksheets[i].Range[j, 1, j, cols].Merge();
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        j++;

        // Row 3 is an empty green separator bar without borders.
        range = "A" + j.ToString();
        book.Worksheets[i].Cells[range].Value = "";
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[i].Cells[range].Font.Bold = true;
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Range[j, 1, j, cols].Font.Color = System.Drawing.Color.White;
        book.Worksheets[i].Range[j, 1, j, cols].Interior.Color = System.Drawing.Color.MediumSeaGreen;
        book.Worksheets[i].Range[j, 1, j, cols].Merge();
        j++;


        // Header row for section 4: seven tilde-separated captions paired with seven
        // tilde-separated codes, one pair per column. j goes by ref, so the data rows start after
        // whatever rows this call uses.
        set_TableData2(ref book, ref j, i, "Sno~Nature of Supplies~Taxable Value~Central Tax~State Tax / UT Tax~Integrated Tax~Cess", "S~S~S~S~S~S~S", true);




        #region Part 4
        //4
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "4A", "A", "Supplies made to un-registered persons (B2C)");
        // Each call passes the pdesc code to look up in dtGSTR9, the letter for column A and the
        // caption. Rows are written in call order, so reordering these calls reorders the sheet.
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "4B", "B", "Supplies made to registered persons (B2B)");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "4C", "C", "Zero rated supply (Export) on payment of tax (except supplies to SEZs)");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "4D", "D", "Supply to SEZs on payment of tax");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "4E", "E", "Deemed Exports");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "4F", "F", "Advances on which tax has been paid but invoice has not been issued (not covered under (A) to (E) above)");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "4G", "G", "Inward supplies on which tax is to be paid on reverse charge basis");
        // The sub-total and total codes 4H, 4M and 4N are requested like any other code; this
        // method adds nothing up itself.
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "4H", "H", "Sub-total (A to G above)");

        // Credit notes (4I) and debit notes (4J) come after the 4H sub-total, then amendments (4K,
        // 4L).
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "4I", "I", "Credit Notes issued in respect of transactions specified in (B) to (E) above (-)");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "4J", "J", "Debit Notes issued in respect of transactions specified in (B) to (E) above (+)");

        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "4K", "K", "Supplies / tax declared through Amendments (+)");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "4L", "L", "Supplies / tax reduced through Amendments (-)");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "4M", "M", "Sub-total (I to L above)");
        // 4N closes section 4; section 5 begins after one blank row.
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "4N", "N", "Supplies and advances on which tax is to be paid (H + M) above");

        #endregion part 4


        #region Part 5
        //5

        j++;
        // The j++ above left a blank row, so the section 5 heading lands one row lower, merged
        // across A to G.
        range = "A" + j.ToString();
        book.Worksheets[i].Cells[range].Font.Name = "Arial";
        book.Worksheets[i].Cells[range].Font.Size = 11;
        book.Worksheets[i].Cells[range].Value = ("5. Details of Outward supplies during the financial year on which tax is not payable ");
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[i].Cells[range].Font.Bold = true;
        book.Worksheets[i].Range[j, 1, j, cols].Font.Color = System.Drawing.Color.Black;
        book.Worksheets[i].Range[j, 1, j, cols].Interior.Color = System.Drawing.Color.LightGray;
        book.Worksheets[i].Range[j, 1, j, cols].Merge();
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[i].Cells[j, 1, j, cols].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        // Moves to the green separator row for section 5.
        j++;


        // Empty green separator bar, the same as the one under the section 4 heading.
        range = "A" + j.ToString();
        book.Worksheets[i].Cells[range].Value = "";
        book.Worksheets[i].Cells[range].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[i].Cells[range].Font.Bold = true;
        book.Worksheets[i].Cells[range].Font.Size = 10;
        book.Worksheets[i].Range[j, 1, j, cols].Font.Color = System.Drawing.Color.White;
        book.Worksheets[i].Range[j, 1, j, cols].Interior.Color = System.Drawing.Color.MediumSeaGreen;
        book.Worksheets[i].Range[j, 1, j, cols].Merge();
        j++;

        // The section 5 header has only three captions and three codes: serial, nature of supply
        // and taxable value.
        set_TableData2(ref book, ref j, i, "Sno~Nature of Supplies~Taxable Value", "S~S~S", true);

        // Section 5 codes go through the same print_GSTR9_Point4 helper as section 4, only with
        // 5-prefixed pdesc values.
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "5A", "A", "Zero rated supply (Export) without payment of tax");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "5B", "B", "Supply to SEZs without payment of tax");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "5C", "C", "Supplies on which tax is to be paid by the recipient on reverse charge basis");


        // Exempted, nil-rated and non-GST supplies (5D to 5F) follow the three zero-rated and
        // reverse-charge rows.
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "5D", "D", "Exempted");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "5E", "E", "Nil Rated");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "5F", "F", "Non-GST supply");
        // Like 4H, the sub-totals 5G, 5L and 5M are looked up by code rather than computed here.
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "5G", "G", "Sub-total (A to F above)");

        // Credit notes, debit notes and amendment adjustments (5H to 5K) follow the 5G sub-total.
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "5H", "H", "Credit Notes issued in respect of transactions specified in A to F above (-)");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "5I", "I", "Debit Notes issued in respect of transactions specified in A to F above (+)");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "5J", "J", "Supplies declared through Amendments (+)");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "5K", "K", "Supplies reduced through Amendments (-)");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "5L", "L", "Sub-Total (H to K above)");
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "5M", "M", "Turnover on which tax is not to be paid (G + L above)");
        // 5N is the last row written on this sheet. It is also the code whose amounts the two NEW
        // writers add into the page-level totals.
        print_GSTR9_Point4(ref book, ref j, i, dtGSTR9, "5N", "N", "Total Turnover (including advances) (4N + 5M - 4G above)");

        #endregion part 5

        }

    }
