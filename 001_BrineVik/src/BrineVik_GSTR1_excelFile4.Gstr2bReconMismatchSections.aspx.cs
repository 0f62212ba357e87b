/*
 * Builds sections of an Excel reconciliation workbook (a NativeExcel IWorkbook) that set GSTN
 * invoice data beside book records. The P11, P18 and P20 writers each draw a coloured banner row
 * and a column heading. They then load the period's invoice rows through
 * get_dataComapre_3B_2b_booksDetail, filter them by the source column, and pass them to a matching
 * InvoiceNote writer that fills the table body. The P57 writer loops over a fixed list of
 * sub-section codes instead, printing each non-empty group and its total row itself. All four
 * share the row cursor rrr by reference, so each section starts where earlier output ended and the
 * caller receives the advanced cursor for the next section.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.OleDb;
using System.Drawing;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Ionic.Zip;
using NativeExcel;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using GstHandler;
using ImportExportLibrary;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Writes the banner and heading of the GSTN-only invoice table, a 15-column layout, then
    /// delegates the data rows to print_Comapre_3B_2b_booksDetails_InvoiceNote_p11, which also
    /// receives the cursor and sheet index by reference.
    /// </summary>
    void print_Comapre_3B_2b_booksDetails_P11(ref IWorkbook book, ref int rrr, ref int sheetno, int year, int perioid, string Mid, DataView dvMain, int j)
    {
        // Local palette. Some of these colours are applied here, and the rest are passed to the
        // InvoiceNote writer, which chooses where they go.
        System.Drawing.Color MismatchColor1 = System.Drawing.Color.FromArgb(248, 203, 173);
        System.Drawing.Color MatchColor = System.Drawing.Color.LightYellow;
        System.Drawing.Color MisMatchColor = ColHeadingGrid;
        System.Drawing.Color GSTRMatchColor = System.Drawing.Color.FromArgb(242, 242, 242);
        System.Drawing.Color OnlyGridColor1 = System.Drawing.ColorTranslator.FromHtml("#fce4d6");
        System.Drawing.Color OnlyInGSTRColor1 = System.Drawing.Color.FromArgb(47, 117, 181);
        System.Drawing.Color RecordCol1 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
        // Banner row: columns A–C are merged, left blank and filled blue with white font; columns
        // D–O (4–15) are merged under the "As per GSTN" caption.
        string cellname = "A" + rrr.ToString() + "";
        book.Worksheets[sheetno].Cells[cellname].Value = "";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Merge();
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = OnlyInGSTRColor1;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = System.Drawing.Color.White;

        cellname = "d" + rrr.ToString() + "";
        book.Worksheets[sheetno].Cells[cellname].Value = "As per GSTN";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 15].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 15].Merge();
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 15].Interior.Color = MisMatchColor;
        // Moves the cursor off the banner so the heading call writes on the next row.
        rrr++;
        DataSet ds;
        // sCodeNo is a class-level value passed straight through; Mid selects the section, and the
        // period is passed as text. Table 0 of the result is the only table read.
        ds = get_dataComapre_3B_2b_booksDetail(sCodeNo, year, Mid, perioid.ToString(), "INV");
        DataView dvSource;
        dvSource = ds.Tables[0].DefaultView;
        // ToTable makes an independent copy, so the RowFilter set on this view affects neither
        // dvSource nor the books view built next.
        DataView dvgstr = dvSource.ToTable().DefaultView;
        dvgstr.RowFilter = "source='gstn'";
        DataView dvbooks = dvSource.ToTable().DefaultView;
        dvbooks.RowFilter = "source='soft'";
        // The fifteen tilde-separated captions line up with columns 1–15, the same span covered by
        // the banner above.
        string heading = "S.no.~GSTIN~Party~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS~NATURE~CLAIM~Period of claim~Reason of changes in default option";
        string columnwidth = "5~10~12~15~12~15~15~15~15~15~15~15~15~15~15";
        set_TableHeading2WithColumnWidth(ref book, ref rrr, sheetno, heading, false, columnwidth);
        // Recolours the row at the cursor as left by the heading call: the full 15 columns get the
        // heading colour, then columns 1–3 are overpainted blue with white text to match the
        // banner.
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 15].Interior.Color = MisMatchColor;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = OnlyInGSTRColor1;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = System.Drawing.Color.White;


        // Only the gstn-filtered view is passed as the row source. The unfiltered ds and dvSource
        // go along too, so the writer can still reach every row of the result.
        print_Comapre_3B_2b_booksDetails_InvoiceNote_p11(true, ref book, ref sheetno, ref rrr, dvgstr, dvMain, j, OnlyInGSTRColor1, GSTRMatchColor, RecordCol1, MatchColor, ds, dvSource);
    }

    /// <summary>
    /// Writes the three-part comparison table. GSTN values sit on the left, book values in the
    /// middle and differences on the right, in 38 columns. The data rows come from
    /// print_Comapre_3B_2b_booksDetails_InvoiceNote_p18.
    /// </summary>
    void print_Comapre_3B_2b_booksDetails_P18(ref IWorkbook book, ref int rrr, ref int sheetno, int year, int perioid, string Mid, DataView dvMain, int j)
    {
        System.Drawing.Color MismatchColor1 = System.Drawing.Color.FromArgb(248, 203, 173);
        System.Drawing.Color MatchColor = System.Drawing.Color.LightYellow;
        System.Drawing.Color MisMatchColor = ColHeadingGrid;
        System.Drawing.Color GSTRMatchColor = System.Drawing.Color.FromArgb(242, 242, 242);
        System.Drawing.Color OnlyGridColor1 = System.Drawing.ColorTranslator.FromHtml("#fce4d6");
        System.Drawing.Color OnlyInGSTRColor1 = System.Drawing.Color.FromArgb(47, 117, 181);
        System.Drawing.Color RecordCol1 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");

        // Banner blocks on one row: columns 1–5 blank, 6–17 "As per GSTN", 18–30 "As per Record",
        // and 31–38 "Difference". Each block is merged and coloured separately.
        string cellname = "A" + rrr.ToString() + "";
        book.Worksheets[sheetno].Cells[cellname].Value = "";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Merge();
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Interior.Color = OnlyInGSTRColor1;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Font.Color = System.Drawing.Color.White;

        cellname = "f" + rrr.ToString() + "";
        book.Worksheets[sheetno].Cells[cellname].Value = "As per GSTN";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 6, rrr, 17].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 6, rrr, 17].Merge();
        book.Worksheets[sheetno].Range[rrr, 6, rrr, 17].Interior.Color = MisMatchColor;

        cellname = "R" + rrr.ToString() + "";
        book.Worksheets[sheetno].Cells[cellname].Value = "As per Record";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 18, rrr, 30].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 18, rrr, 30].Merge();
        book.Worksheets[sheetno].Range[rrr, 18, rrr, 30].Interior.Color = OnlyInGSTRColor1;
        book.Worksheets[sheetno].Range[rrr, 18, rrr, 30].Font.Color = System.Drawing.Color.White;

        // The Difference caption is placed at AE, which is column 31, the first column of its
        // merged block.
        cellname = "AE" + rrr.ToString() + "";
        book.Worksheets[sheetno].Cells[cellname].Value = "Difference";
        book.Worksheets[sheetno].Range[rrr, 31, rrr, 36].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 31, rrr, 38].Merge();
        book.Worksheets[sheetno].Range[rrr, 31, rrr, 38].Interior.Color = MismatchColor1;
        rrr++;

        // The fetch is the same as in the P11 writer: the same query and the same gstn/soft split
        // on independent copies of the result table.
        DataSet ds;
        ds = get_dataComapre_3B_2b_booksDetail(sCodeNo, year, Mid, perioid.ToString(), "INV");
        DataView dvSource;
        dvSource = ds.Tables[0].DefaultView;
        DataView dvgstr = dvSource.ToTable().DefaultView;
        dvgstr.RowFilter = "source='gstn'";
        DataView dvbooks = dvSource.ToTable().DefaultView;
        dvbooks.RowFilter = "source='soft'";

        // Captions count 17 for the GSTN side (five identity columns plus twelve invoice columns),
        // 13 for the record side (12 invoice columns preceded by a Period column) and 8 for the
        // differences, 38 in total. This matches the banner blocks at 1–17, 18–30 and 31–38.
        string heading = "S.no.~Status~GSTIN~Party~Period~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS~NATURE~CLAIM~Period of claim~Reason of changes in default option" +
            "~Period~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS~NATURE~CLAIM~Period of claim~Reason of changes in default option~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS";
        string columnwidth = "5~15~10~17~12~15~12~15~15~15~15~15~15~15~15~15~15~15~12~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15";
        set_TableHeading2WithColumnWidth(ref book, ref rrr, sheetno, heading, false, columnwidth);
        // Heading row colours mirror the banner: 1–17 in the heading colour with 1–5 overpainted
        // blue, 18–30 blue with white text, and 31–38 in the difference colour.
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 17].Interior.Color = MisMatchColor;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Interior.Color = OnlyInGSTRColor1;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Font.Color = System.Drawing.Color.White;
        book.Worksheets[sheetno].Range[rrr, 18, rrr, 30].Interior.Color = OnlyInGSTRColor1;
        book.Worksheets[sheetno].Range[rrr, 18, rrr, 30].Font.Color = System.Drawing.Color.White;
        book.Worksheets[sheetno].Range[rrr, 31, rrr, 38].Interior.Color = MismatchColor1;

        // As in P11, only the gstn rows are passed as the row source; the writer gets the
        // unfiltered result through ds and dvSource.
        print_Comapre_3B_2b_booksDetails_InvoiceNote_p18(true, ref book, ref sheetno, ref rrr, dvgstr, dvMain, j, OnlyInGSTRColor1, GSTRMatchColor, RecordCol1, MatchColor, ds, dvSource);

    }
    /// <summary>
    /// Writes the banner and heading for a 17-column table of book-side invoices, then delegates
    /// the rows to print_Comapre_3B_2b_booksDetails_InvoiceNote_p20.
    /// </summary>
    void print_Comapre_3B_2b_booksDetails_P20(ref IWorkbook book, ref int rrr, ref int sheetno, int year, int perioid, string Mid, DataView dvMain, int j)
    {

        System.Drawing.Color MismatchColor1 = System.Drawing.Color.FromArgb(248, 203, 173);
        System.Drawing.Color MatchColor = System.Drawing.Color.LightYellow;
        System.Drawing.Color MisMatchColor = ColHeadingGrid;
        System.Drawing.Color GSTRMatchColor = System.Drawing.Color.FromArgb(242, 242, 242);
        System.Drawing.Color OnlyGridColor1 = System.Drawing.ColorTranslator.FromHtml("#fce4d6");
        System.Drawing.Color OnlyInGSTRColor1 = System.Drawing.Color.FromArgb(47, 117, 181);
        System.Drawing.Color RecordCol1 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");

        string cellname = "A" + rrr.ToString() + "";
        book.Worksheets[sheetno].Cells[cellname].Value = "";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Merge();
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Interior.Color = OnlyInGSTRColor1;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Font.Color = System.Drawing.Color.White;

        // This section's caption is "As per Record", not "As per GSTN", because the rows shown
        // come from the books side.
        cellname = "f" + rrr.ToString() + "";
        book.Worksheets[sheetno].Cells[cellname].Value = "As per Record";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 6, rrr, 17].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 6, rrr, 17].Merge();
        book.Worksheets[sheetno].Range[rrr, 6, rrr, 17].Interior.Color = MisMatchColor;
        rrr++;
        DataSet ds;
        ds = get_dataComapre_3B_2b_booksDetail(sCodeNo, year, Mid, perioid.ToString(), "INV");
        DataView dvSource;
        dvSource = ds.Tables[0].DefaultView;
        DataView dvgstr = dvSource.ToTable().DefaultView;
        // Despite its name, this view holds the source='soft' (book) rows, which is what the "As
        // per Record" banner describes.
        dvgstr.RowFilter = "source='soft'";

        // 17 captions for columns 1–17. The width string is the same one the P18 heading uses.
        string heading = "S.no.~Status~GSTIN~Party~Period~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS~NATURE~CLAIM~Period of claim~Reason of changes in default option";
        string columnwidth = "5~15~10~17~12~15~12~15~15~15~15~15~15~15~15~15~15~15~12~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15";
        set_TableHeading2WithColumnWidth(ref book, ref rrr, sheetno, heading, false, columnwidth);
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 17].Interior.Color = MisMatchColor;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Interior.Color = OnlyInGSTRColor1;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Font.Color = System.Drawing.Color.White;

        // Passes the book-side view in the slot where P11 and P18 pass GSTN rows.
        print_Comapre_3B_2b_booksDetails_InvoiceNote_p20(true, ref book, ref sheetno, ref rrr, dvgstr, dvMain, j, OnlyInGSTRColor1, GSTRMatchColor, RecordCol1, MatchColor, ds, dvSource);

    }

    /// <summary>
    /// Prints the P57 or P58 adjustment lists. For every sub-code that has rows, it writes a red
    /// caption, an "As per Record" band, a 12-column heading, one line per invoice and a totals
    /// line.
    /// </summary>
    void print_Comapre_3B_2b_booksDetails_P57(ref IWorkbook book, ref int rrr, ref int sheetno, int year, int perioid, string Mid)
    {
        DataSet ds;

        // This summary query receives the period as an int, while the detail queries below receive
        // it as a string.
        ds = get_dataComapre_3B_2b_books_P5758(sCodeNo, year, Mid, perioid);
        string namecell = "";
        DataView dvSource;
        dvSource = ds.Tables[0].DefaultView;

        // Fixes the widths of columns A–C and E–M on this sheet; column D is left at its existing
        // width.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(17);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(15);
        DataSet ds1 = null;
        int p = 0;
        string st = "P58.1~P58.2~P58.3~P58.4~P58.5~P58.6~P57.1~P57.2~P57.3~P57.4~P57.5";
        string[] stperiod = st.Split('~');
        // The comparison is exact and case-sensitive. Only "P57" selects the five P57 codes; any
        // other Mid, including "p57" or "P58", gets the six P58 codes.
        if (Mid == "P57")
        {
            string st1 = "P57.1~P57.2~P57.3~P57.4~P57.5";
            stperiod = st1.Split('~');
        }
        else
        {
            string st1 = "P58.1~P58.2~P58.3~P58.4~P58.5~P58.6";
            stperiod = st1.Split('~');
        }

        DataView dv1 = null;
        int s = 0;
        string varn = "";
        p = 0;
        // Codes are visited in list order, so the sub-sections always appear in ascending order of
        // their numbering.
        for (p = 0; p < stperiod.Length; p++)
        {
            // The same view is re-filtered on every pass. Each pass keeps only the summary rows
            // whose srno equals the current code exactly.
            dvSource.RowFilter = "srno='" + stperiod[p] + "'";
            // Codes with no summary rows are skipped entirely, so no caption or heading is printed
            // for them.
            if (dvSource.Count > 0)
            {
                namecell = "A" + rrr + "";
                // Maps each sub-code to its caption. A code outside this chain would leave column
                // A's value unchanged, but both lists above only contain codes handled here.
                if (stperiod[p].ToUpper() == "P58.1")
                {
                    book.Worksheets[sheetno].Cells[namecell].Value = "1. Less: entries eligible as per Point (II+III) but manually not claimed in any period";
                }
                else if (stperiod[p].ToUpper() == "P58.2")
                {
                    book.Worksheets[sheetno].Cells[namecell].Value = "2. Less: entries eligible as per Point (II+III) but manually claim in other period";
                }
                else if (stperiod[p].ToUpper() == "P58.3")
                {
                    book.Worksheets[sheetno].Cells[namecell].Value = "3. Less: entries fully matched in same period but not claimed in any period";
                }
                else if (stperiod[p].ToUpper() == "P58.4")
                {
                    book.Worksheets[sheetno].Cells[namecell].Value = "4. Less: entries fully matched in same period but claimed in any other period";
                }
                else if (stperiod[p].ToUpper() == "P58.5")
                {
                    book.Worksheets[sheetno].Cells[namecell].Value = "5. Less: Entries showing as per Point (XVII) but manually not claimed in any period";
                }
                else if (stperiod[p].ToUpper() == "P58.6")
                {
                    book.Worksheets[sheetno].Cells[namecell].Value = "6. Less: Entries showing as per Point (XVII) but manually claimed in other period";
                }
                else if (stperiod[p].ToUpper() == "P57.1")
                {
                    book.Worksheets[sheetno].Cells[namecell].Value = "1. Add: Entries Reversed in earlier period at Point VII, reclaimed in Current Period";
                }
                else if (stperiod[p].ToUpper() == "P57.2")
                {
                    book.Worksheets[sheetno].Cells[namecell].Value = "2. Add : entries ineligible as per Point (VIII+XVI) but manually claim by user in same Period";
                }
                else if (stperiod[p].ToUpper() == "P57.3")
                {
                    book.Worksheets[sheetno].Cells[namecell].Value = "3. Add: entries eligible as per Point(II + III + XVII) relating to earlier period  but manually claim in current period";
                }
                else if (stperiod[p].ToUpper() == "P57.4")
                {
                    book.Worksheets[sheetno].Cells[namecell].Value = "4. Add: entries fully matched in earlier period but claimed in current period";
                }
                else if (stperiod[p].ToUpper() == "P57.5")
                {
                    book.Worksheets[sheetno].Cells[namecell].Value = "5. Add: Partially mismatch entries claimed as per books in 3B";
                }
                // The caption is bold red, left-aligned and merged across A–L, the width of the
                // table that follows.
                book.Worksheets[sheetno].Cells[namecell].Font.Bold = true;
                book.Worksheets[sheetno].Cells[namecell].Font.Color = System.Drawing.Color.Red;
                book.Worksheets[sheetno].Range[rrr, 1, rrr, 12].HorizontalAlignment = XlHAlign.xlHAlignLeft;
                book.Worksheets[sheetno].Range[rrr, 1, rrr, 12].Merge();
                rrr++;
                namecell = "A" + rrr + "";
                // The "As per Record" band spans the same A–L columns and uses the heading colour,
                // like the record banners in the other writers.
                book.Worksheets[sheetno].Cells[namecell].Value = "As per Record";
                book.Worksheets[sheetno].Cells[namecell].Font.Bold = true; book.Worksheets[sheetno].Range[rrr, 1, rrr, 12].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Range[rrr, 1, rrr, 12].Merge();
                book.Worksheets[sheetno].Range[rrr, 1, rrr, 12].Interior.Color = ColHeadingGrid;

                rrr++;
                // The 12 captions map to columns A–L, which the loop below fills in the same
                // order.
                set_TableHeading2(ref book, ref rrr, sheetno, "S.no.~GSTIN~Party~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS~NATURE", false);

                // The detail rows are fetched per sub-code, with the code itself standing in the
                // Mid slot. As a result, a code with summary rows can still produce no detail
                // lines.
                ds1 = get_dataComapre_3B_2b_booksDetail(sCodeNo, year, stperiod[p].ToUpper(), perioid.ToString(), "INV");
                dv1 = ds1.Tables[0].DefaultView;
                s = 0;
                // Running totals restart for each sub-code, so each totals line covers only its
                // own section. The invoice value column (val) is printed but not totalled.
                decimal taxvalue = 0, csamt = 0, samt = 0, camt = 0, iamt = 0, txval = 0;
                int t1 = 0;
                for (t1 = 0; t1 < dv1.Count; t1++)
                {
                    s = s + 1;
                    // The cursor is advanced before each line is written. The first invoice
                    // therefore lands one row below wherever set_TableHeading2 left rrr.
                    rrr++;
                    namecell = "A" + rrr + "";
                    varn = s.ToString();
                    // In this method the fourth argument is 0 for text columns (serial, GSTIN,
                    // party, number, date, nature) and 1 for every amount column.
                    print_excelValueMultiplesheet(ref book, namecell, varn, 0, false, sheetno);

                    namecell = "B" + rrr + "";
                    varn = dv1[t1]["ctin"].ToString();
                    print_excelValueMultiplesheet(ref book, namecell, varn, 0, false, sheetno);

                    namecell = "c" + rrr + "";
                    varn = dv1[t1]["trdnm"].ToString();
                    print_excelValueMultiplesheet(ref book, namecell, varn, 0, false, sheetno);

                    namecell = "D" + rrr + "";
                    varn = dv1[t1]["inum"].ToString();
                    print_excelValueMultiplesheet(ref book, namecell, varn, 0, false, sheetno);

                    namecell = "E" + rrr + "";
                    varn = dv1[t1]["IDT"].ToString();
                    print_excelValueMultiplesheet(ref book, namecell, varn, 0, false, sheetno);

                    namecell = "F" + rrr + "";
                    varn = dv1[t1]["val"].ToString();
                    print_excelValueMultiplesheet(ref book, namecell, varn, 1, false, sheetno);

                    namecell = "G" + rrr + "";
                    varn = dv1[t1]["txval"].ToString();
                    // The text written to the cell is also converted with CDec and added to the
                    // matching running total, so the printed figures and the totals come from the
                    // same values.
                    txval = txval + CDec(varn);
                    print_excelValueMultiplesheet(ref book, namecell, varn, 1, false, sheetno);

                    namecell = "H" + rrr + "";
                    varn = dv1[t1]["iamt"].ToString();
                    iamt = iamt + CDec(varn);
                    print_excelValueMultiplesheet(ref book, namecell, varn, 1, false, sheetno);

                    namecell = "I" + rrr + "";
                    varn = dv1[t1]["camt"].ToString();
                    camt = camt + CDec(varn);
                    print_excelValueMultiplesheet(ref book, namecell, varn, 1, false, sheetno);

                    namecell = "J" + rrr + "";
                    varn = dv1[t1]["samt"].ToString();
                    samt = samt + CDec(varn);
                    print_excelValueMultiplesheet(ref book, namecell, varn, 1, false, sheetno);

                    namecell = "k" + rrr + "";
                    varn = dv1[t1]["csamt"].ToString();
                    csamt = csamt + CDec(varn);
                    print_excelValueMultiplesheet(ref book, namecell, varn, 1, false, sheetno);

                    namecell = "L" + rrr + "";
                    varn = dv1[t1]["jsonnature"].ToString();
                    print_excelValueMultiplesheet(ref book, namecell, varn, 0, false, sheetno);
                }
                // The totals line is written only when at least one invoice was printed, so an
                // empty detail result leaves just the caption, band and heading.
                if (dv1.Count > 0)
                {
                    // The totals go on the row after the last invoice; "Total" sits in F as a
                    // label above the summed G–K columns.
                    rrr = rrr + 1;

                    namecell = "F" + rrr + "";
                    varn = "Total";
                    print_excelValueMultiplesheet(ref book, namecell, varn, 0, true, sheetno);

                    namecell = "G" + rrr + "";
                    // The format gives two decimals with no thousands separator: 1234.5 becomes
                    // "1234.50", 0 becomes "0.00" and 1500000 becomes "1500000.00".
                    varn = txval.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, namecell, varn, 1, true, sheetno);

                    namecell = "H" + rrr + "";
                    varn = iamt.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, namecell, varn, 1, true, sheetno);

                    namecell = "I" + rrr + "";
                    varn = camt.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, namecell, varn, 1, true, sheetno);

                    namecell = "J" + rrr + "";
                    varn = samt.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, namecell, varn, 1, true, sheetno);

                    namecell = "K" + rrr + "";
                    varn = csamt.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, namecell, varn, 1, true, sheetno);
                }

                // Two increments leave a blank row between this section's last line and the next
                // sub-code's caption.
                rrr = rrr + 1;

                rrr = rrr + 1;
            }
        }
    }
}
