    /*
     * Builds the detail sections of a reconciliation workbook, which is a NativeExcel IWorkbook.
     * The four section writers (P1, P2, P6, P55) each draw a banded caption row and fetch rows
     * through get_dataComapre_3B_2b_booksDetail. Each then narrows those rows by their source
     * column, writes a column-heading row through set_TableHeading2WithColumnWidth and passes the
     * filtered view to a row writer. The two row writers shown (InvoiceNote_P1 and
     * InvoiceNote_p11) write one worksheet row per data row, keep running tax sums and end with a
     * totals row. All of them share the caller's sheet index and the row cursor rrr by ref, and
     * each step advances rrr, so the order is always caption, heading, then data, and the next
     * section starts below the last row written.
     */
    #region " System Defined Namespaces "

using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Data.SqlClient;
using NativeExcel;
using System.Net.NetworkInformation;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Drawing;

using ICSharpCode.SharpZipLib.Zip;
using Ionic.Zip;

using EWayBillSystem;


    #endregion


public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, IRequiresSessionState
{
    #region Common

    /// <summary>
    /// Writes one worksheet row per row of dvgstn into columns A to O, then a totals row. The
    /// caller's rrr is moved to that totals row. D and E come from invoice fields or note fields
    /// depending on flag. M to O are written only when the dataset's first table has the matching
    /// columns.
    /// </summary>
    private void print_Comapre_3B_2b_booksDetails_InvoiceNote_p11(bool flag, ref IWorkbook book, ref int sheetno, ref int rrr, DataView dvgstn, DataView dvMain, int j, Color colHeadAsperGSTR, Color colGridAsperRecord, Color colGridAsperGSTR, Color colGridDiff
        , DataSet _dsDetail, DataView dv1)
    {
        string text = ""; int sno = 0;
        int k = 0;
        decimal dval = 0, dtxval = 0, diamt = 0, dcamt = 0, dsamt = 0, csamt = 0, dtotValue = 0;
        decimal diamtRow = 0, dcamtRow = 0, dsamtRow = 0, csamtRow = 0;
        string S = "";

        string ctin = "", inum = "";
        for (k = 0; k < dvgstn.Count; k++)
        {
            // The serial number restarts at 1 on every call. rrr is increased before anything is
            // written, so on entry it must point at the last used row. For example, with rrr = 10
            // and two rows, data lands on rows 11 and 12 and the totals go on row 13.
            sno = sno + 1;
            rrr = rrr + 1;
            // The inner if is the only statement of the outer one, so the IDENTITY_ID lookup
            // happens only for sections whose id is not "P1" and only when that column exists.
            if (dvMain[j]["id"].ToString() != "P1")
                if (_dsDetail.Tables[0].Columns.Contains("IDENTITY_ID"))
                {
                    ctin = dvgstn[k]["IDENTITY_ID"].ToString();
                    inum = dvgstn[k]["MATCHIDENTITY_ID"].ToString();
                }

            S = "A" + rrr.ToString();
            text = sno.ToString();
            print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
            S = "B" + rrr.ToString();
            text = dvgstn[k]["ctin"].ToString();
            print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);

            S = "C" + rrr.ToString();
            text = dvgstn[k]["trdnm"].ToString();
            print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
            // These colours are temporary, because the same cells are repainted after the row is
            // filled. The lasting look is A to C in colGridAsperGSTR with black text and D to O in
            // colGridAsperRecord.
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = colHeadAsperGSTR;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.White;
            // When flag is true, the row is treated as an invoice and D and E always use inum and
            // idt. When flag is false, note fields are used where the table has notenum or notedt,
            // and each field falls back to the invoice field when its column is absent.
            if (flag)
            {
                S = "D" + rrr.ToString();
                text = dvgstn[k]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
                text = dvgstn[k]["inum"].ToString();

                S = "E" + rrr.ToString();
                text = dvgstn[k]["idt"].ToString();
                text = dvgstn[k]["idt"].ToString();
                print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
            }
            else
            {
                if (_dsDetail.Tables[0].Columns.Contains("notenum"))
                {
                    S = "D" + rrr.ToString();
                    text = dvgstn[k]["notenum"].ToString();
                    text = dvgstn[k]["notenum"].ToString();
                    print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
                }
                else
                {
                    S = "D" + rrr.ToString();
                    text = dvgstn[k]["inum"].ToString();
                    text = dvgstn[k]["inum"].ToString();
                    print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
                }
                if (_dsDetail.Tables[0].Columns.Contains("notedt"))
                {
                    S = "E" + rrr.ToString();
                    text = dvgstn[k]["notedt"].ToString();
                    text = dvgstn[k]["notedt"].ToString();
                    print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
                }
                else
                {
                    S = "E" + rrr.ToString();
                    text = dvgstn[k]["idt"].ToString();
                    text = dvgstn[k]["idt"].ToString();
                    print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
                }
            }



            // Invoice value goes to the sheet but is not added to any total, so the totals row has
            // no figure under F. The "Total" label is written there instead.
            S = "F" + rrr.ToString();
            text = dvgstn[k]["val"].ToString(); dval = CDec(text);
            print_excelValueMultiplesheet(ref book, S, text, 1, false, sheetno);

            S = "G" + rrr.ToString();
            // Running sums are parsed with CDec from the same text that is written to the cell. G,
            // H, I, J and K each get one sum, used for the totals row.
            text = dvgstn[k]["txval"].ToString(); dtotValue = dtotValue + CDec(text); dtxval = CDec(text);
            print_excelValueMultiplesheet(ref book, S, text, 1, false, sheetno);
            
            S = "H" + rrr.ToString();
            text = dvgstn[k]["iamt"].ToString(); diamt = diamt + CDec(text); diamtRow = CDec(text);
            print_excelValueMultiplesheet(ref book, S, text, 1, false, sheetno);

            S = "I" + rrr.ToString();
            text = dvgstn[k]["camt"].ToString(); dcamt = dcamt + CDec(text); dcamtRow = CDec(text);
            print_excelValueMultiplesheet(ref book, S, text, 1, false, sheetno);

            S = "J" + rrr.ToString();
            text = dvgstn[k]["samt"].ToString(); dsamt = dsamt + CDec(text); dsamtRow = CDec(text);
            print_excelValueMultiplesheet(ref book, S, text, 1, false, sheetno);

            S = "K" + rrr.ToString();
            text = dvgstn[k]["csamt"].ToString(); csamt = csamt + CDec(text); csamtRow = CDec(text);
            print_excelValueMultiplesheet(ref book, S, text, 1, false, sheetno);

            S = "L" + rrr.ToString();
            text = dvgstn[k]["jsonnature"].ToString();
            print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);

            // The optional columns M to O are checked on _dsDetail's first table, not on dvgstn.
            // When a column is missing, its cell is simply left empty for every row.
            if (_dsDetail.Tables[0].Columns.Contains("itcClaimFlag"))
            {
                S = "M" + rrr.ToString();
                // Only the exact text "1" becomes "Yes". Any other value, including an empty or
                // DBNull field (which gives empty text), becomes "No".
                text = dvgstn[k]["itcClaimFlag"].ToString() == "1" ? "Yes" : "No";
                print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
            }

            if (_dsDetail.Tables[0].Columns.Contains("periodOfClaim"))
            {
                S = "N" + rrr.ToString();
                // The stored claim period is passed through getMonthYearL2 before it is written,
                // so the sheet shows that helper's text rather than the raw value.
                text = getMonthYearL2(dvgstn[k]["periodOfClaim"].ToString());
                print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
            }

            if (_dsDetail.Tables[0].Columns.Contains("defClaimChgReason"))
            {
                S = "O" + rrr.ToString();
                text = dvgstn[k]["defClaimChgReason"].ToString();
                print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
            }


            // The whole row A to O is painted first and A to C second, so the narrower range wins.
            // Swapping these two lines would leave A to C in the record colour.
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 15].Interior.Color = colGridAsperRecord;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = colGridAsperGSTR;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.Black;

        }
        // rrr is moved past the last data row even when no totals are written. A blank row then
        // remains, and the caller continues from it.
        rrr = rrr + 1;
        // Totals appear only if at least one of the five sums is positive. For example, if every
        // amount is zero, or a section holds only negative values, no totals row is written.
        if (dtotValue > 0 || diamt > 0 || dcamt > 0 || dsamt > 0 || csamt > 0)
        {


            // The label sits under F and the sums go under G to K, with the bold argument set. The
            // format "####0.00" keeps two decimals and has no group separator, so a sum of
            // 123456.7 is written as "123456.70".
            S = "f" + rrr.ToString();
            text = "Total";
            print_excelValueMultiplesheet(ref book, S, text, 0, true, sheetno);


            S = "g" + rrr.ToString();
            text = dtotValue.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, S, text, 1, true, sheetno);

            S = "h" + rrr.ToString();
            text = diamt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, S, text, 1, true, sheetno);

            S = "i" + rrr.ToString();
            text = dcamt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, S, text, 1, true, sheetno);

            S = "j" + rrr.ToString();
            text = dsamt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, S, text, 1, true, sheetno);

            S = "k" + rrr.ToString();
            text = csamt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, S, text, 1, true, sheetno);
        }



    }
    /// <summary>
    /// Same row layout, colouring and totals as the p11 writer, but without the IDENTITY_ID lookup.
    /// The totals cells are addressed with upper-case column letters.
    /// </summary>
    private void print_Comapre_3B_2b_booksDetails_InvoiceNote_P1(bool flag, ref IWorkbook book, ref int sheetno, ref int rrr, DataView dvgstn, DataView dvMain, int j, Color colHeadAsperGSTR, Color colGridAsperRecord, Color colGridAsperGSTR, Color colGridDiff
        , DataSet _dsDetail, DataView dv1)
    {
        string text = ""; int sno = 0;
        int k = 0;
        decimal dval = 0, dtxval = 0, diamt = 0, dcamt = 0, dsamt = 0, csamt = 0, dtotValue = 0;
        decimal diamtRow = 0, dcamtRow = 0, dsamtRow = 0, csamtRow = 0;
        string S = "";

        // Each row of dvgstn fills one worksheet row. rrr is increased first, so the caller must
        // leave it on the heading row. With an empty view the loop is skipped and only the blank
        // totals row is advanced over.
        for (k = 0; k < dvgstn.Count; k++)
        {
            sno = sno + 1;
            rrr = rrr + 1;
            S = "A" + rrr.ToString();
            text = sno.ToString();
            print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
            S = "B" + rrr.ToString();
            text = dvgstn[k]["ctin"].ToString();
            print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);

            S = "C" + rrr.ToString();
            text = dvgstn[k]["trdnm"].ToString();
            print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = colHeadAsperGSTR;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.White;
            // flag true takes invoice number and date. flag false prefers notenum and notedt when
            // the first table has them, and falls back to inum and idt otherwise.
            if (flag)
            {
                S = "D" + rrr.ToString();
                text = dvgstn[k]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
                S = "E" + rrr.ToString();
                text = dvgstn[k]["idt"].ToString();
                print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
            }
            else
            {
                if (_dsDetail.Tables[0].Columns.Contains("notenum"))
                {
                    S = "D" + rrr.ToString();
                    text = dvgstn[k]["notenum"].ToString();
                    print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
                }
                else
                {
                    S = "D" + rrr.ToString();
                    text = dvgstn[k]["inum"].ToString();
                    print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
                }
                if (_dsDetail.Tables[0].Columns.Contains("notedt"))
                {
                    S = "E" + rrr.ToString();
                    text = dvgstn[k]["notedt"].ToString();
                    print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
                }
                else
                {
                    S = "E" + rrr.ToString();
                    text = dvgstn[k]["idt"].ToString();
                    print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
                }
            }



            // F shows the value only. G to K feed the running sums used by the totals row after
            // the loop.
            S = "F" + rrr.ToString();
            text = dvgstn[k]["val"].ToString(); dval = CDec(text);
            print_excelValueMultiplesheet(ref book, S, text, 1, false, sheetno);

            S = "G" + rrr.ToString();
            text = dvgstn[k]["txval"].ToString(); dtotValue = dtotValue + CDec(text); dtxval = CDec(text);
            print_excelValueMultiplesheet(ref book, S, text, 1, false, sheetno);
            
            S = "H" + rrr.ToString();
            text = dvgstn[k]["iamt"].ToString(); diamt = diamt + CDec(text); diamtRow = CDec(text);
            print_excelValueMultiplesheet(ref book, S, text, 1, false, sheetno);

            S = "I" + rrr.ToString();
            text = dvgstn[k]["camt"].ToString(); dcamt = dcamt + CDec(text); dcamtRow = CDec(text);
            print_excelValueMultiplesheet(ref book, S, text, 1, false, sheetno);

            S = "J" + rrr.ToString();
            text = dvgstn[k]["samt"].ToString(); dsamt = dsamt + CDec(text); dsamtRow = CDec(text);
            print_excelValueMultiplesheet(ref book, S, text, 1, false, sheetno);

            S = "K" + rrr.ToString();
            text = dvgstn[k]["csamt"].ToString(); csamt = csamt + CDec(text); csamtRow = CDec(text);
            print_excelValueMultiplesheet(ref book, S, text, 1, false, sheetno);

            S = "L" + rrr.ToString();
            text = dvgstn[k]["jsonnature"].ToString();
            print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);

            if (_dsDetail.Tables[0].Columns.Contains("itcClaimFlag"))
            {
                S = "M" + rrr.ToString();
                text = dvgstn[k]["itcClaimFlag"].ToString() == "1" ? "Yes" : "No";
                print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
            }

            if (_dsDetail.Tables[0].Columns.Contains("periodOfClaim"))
            {
                S = "N" + rrr.ToString();
                text = getMonthYearL2(dvgstn[k]["periodOfClaim"].ToString());
                print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
            }

            if (_dsDetail.Tables[0].Columns.Contains("defClaimChgReason"))
            {
                S = "O" + rrr.ToString();
                text = dvgstn[k]["defClaimChgReason"].ToString();
                print_excelValueMultiplesheet(ref book, S, text, 0, false, sheetno);
            }


            // The final colours are set after all cells are written, and the narrow A to C range
            // is painted last so it overrides the full-row fill.
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 15].Interior.Color = colGridAsperRecord;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = colGridAsperGSTR;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.Black;

        }
        // The totals row is always the row after the last data row, written or not, and rrr is
        // left there for the caller.
        rrr = rrr + 1;
        // If all five sums are zero or negative, the totals row stays empty. For example, two rows
        // with txval 100 and 50.5 give "150.50" in G.
        if (dtotValue > 0 || diamt > 0 || dcamt > 0 || dsamt > 0 || csamt > 0)
        {


            S = "F" + rrr.ToString();
            text = "Total";
            print_excelValueMultiplesheet(ref book, S, text, 0, true, sheetno);


            S = "G" + rrr.ToString();
            text = dtotValue.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, S, text, 1, true, sheetno);

            S = "H" + rrr.ToString();
            text = diamt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, S, text, 1, true, sheetno);

            S = "I" + rrr.ToString();
            text = dcamt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, S, text, 1, true, sheetno);

            S = "J" + rrr.ToString();
            text = dsamt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, S, text, 1, true, sheetno);

            S = "K" + rrr.ToString();
            text = csamt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, S, text, 1, true, sheetno);
        }



    }
    /// <summary>
    /// Writes the P1 section, which shows only the portal-side rows. Its steps are a caption row, a
    /// 12-column heading and invoice rows through the P1 row writer. rrr ends on that writer's
    /// totals row.
    /// </summary>
    private void print_Comapre_3B_2b_booksDetails_P1(ref IWorkbook book, ref int rrr, ref int sheetno, int year, int perioid, string Mid, DataView dvMain, int j)
    {

        Color print_row_color = Color.FromArgb(248, 203, 173);
        Color print_row_color1 = Color.LightYellow;
        Color print_row_color2 = ColHeadingGrid;
        Color print_row_color5 = Color.FromArgb(242, 242, 242);
        Color print_row_color3 = ColorTranslator.FromHtml("#fce4d6");
        Color print_row_color4 = Color.FromArgb(47, 117, 181);
        Color print_row_color6 = ColorTranslator.FromHtml("#ddebf7");

        // Caption row: A to C are merged as a blank blue block with white text, and D to L
        // (columns 4 to 12) are merged under the "As per GSTN" label.
        string S = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells[S].Value = "";
        book.Worksheets[sheetno].Cells[S].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Merge();
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = print_row_color4;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.White;

        S = "D" + rrr.ToString();
        book.Worksheets[sheetno].Cells[S].Value = "As per GSTN";
        book.Worksheets[sheetno].Cells[S].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 12].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 12].Merge();
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 12].Interior.Color = print_row_color2;
        rrr = rrr + 1;

        // "INV" selects invoice rows for the code, year, section id and period. Each view is built
        // on its own ToTable copy, so setting one RowFilter does not affect the other or the
        // original table's DefaultView.
        DataSet ds = get_dataComapre_3B_2b_booksDetail(sCodeNo, year, Mid, perioid.ToString(), "INV");
        DataView dv = ds.Tables[0].DefaultView;
        DataView dv1 = dv.ToTable().DefaultView;
        // The filter matches rows whose source column is 'gstn'. Only dv1 is passed on to be
        // printed.
        dv1.RowFilter = "source='gstn'";
        DataView dv2 = dv.ToTable().DefaultView;
        dv2.RowFilter = "source='soft'";

        // Headings and widths are "~"-separated lists matched by position. Here there are 12 of
        // each, for columns A to L.
        string heading_5R = "S.no.~GSTIN~Party~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS~NATURE";
        string columnwidth_5R = "5~10~17~15~12~15~15~15~15~15~15~15";
        set_TableHeading2WithColumnWidth(ref book, ref rrr, sheetno, heading_5R, false, columnwidth_5R);
        // The heading row gets the grid colour across A to L, and then A to C are repainted blue
        // with white text to match the caption block above.
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 12].Interior.Color = print_row_color2;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = print_row_color4;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.White;

        // flag true makes the row writer take inum and idt. The colours map by position to the
        // writer's four colour roles: blue for the first, light grey for the record grid, light
        // blue for the A to C grid, and light yellow for the difference role.
        print_Comapre_3B_2b_booksDetails_InvoiceNote_P1(true, ref book, ref sheetno, ref rrr, dv1, dvMain, j, print_row_color4, print_row_color5, print_row_color6, print_row_color1, ds, dv);





    }
    /// <summary>
    /// Writes the P6 section as three side-by-side bands: portal data in columns 1 to 15, record
    /// data in 16 to 27 and differences in 28 to 35. It prints invoice rows and then, except for
    /// the P55 section, debit/credit note rows on the same running rrr.
    /// </summary>
    private void print_Comapre_3B_2b_booksDetails_P6(ref IWorkbook book, ref int rrr, ref int sheetno, int year, int perioid, string Mid, DataView dvMain, int j)
    {
        Color print_row_color = Color.FromArgb(248, 203, 173);
        Color print_row_color1 = Color.LightYellow;
        Color print_row_color2 = ColHeadingGrid;
        Color print_row_color5 = Color.FromArgb(242, 242, 242);
        Color print_row_color3 = ColorTranslator.FromHtml("#fce4d6");
        Color print_row_color4 = Color.FromArgb(47, 117, 181);
        Color print_row_color6 = ColorTranslator.FromHtml("#ddebf7");

        string S = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells[S].Value = "";
        book.Worksheets[sheetno].Cells[S].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Merge();
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = print_row_color4;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.White;

        S = "D" + rrr.ToString();
        book.Worksheets[sheetno].Cells[S].Value = "As per GSTN";
        book.Worksheets[sheetno].Cells[S].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 15].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 15].Merge();
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 15].Interior.Color = print_row_color2;

        // The "As per Record" band starts at column P (16) and runs to 27, filled blue with white
        // text.
        S = "p" + rrr.ToString();
        book.Worksheets[sheetno].Cells[S].Value = "As per Record";
        book.Worksheets[sheetno].Cells[S].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 16, rrr, 27].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 16, rrr, 27].Merge();
        book.Worksheets[sheetno].Range[rrr, 16, rrr, 27].Interior.Color = print_row_color4;
        book.Worksheets[sheetno].Range[rrr, 16, rrr, 27].Font.Color = Color.White;

        // The "Difference" band covers AB to AI (28 to 35) and is shaded in the first, peach
        // colour.
        S = "AB" + rrr.ToString();
        book.Worksheets[sheetno].Cells[S].Value = "Difference";
        book.Worksheets[sheetno].Range[rrr, 28, rrr, 35].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[S].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 28, rrr, 35].Merge();
        book.Worksheets[sheetno].Range[rrr, 28, rrr, 35].Interior.Color = print_row_color;

        rrr = rrr + 1;

        DataSet ds = get_dataComapre_3B_2b_booksDetail(sCodeNo, year, Mid, perioid.ToString(), "INV");
        // The "CDN" query takes its section id from dvMain[j]["id"], while the "INV" query above
        // uses the Mid parameter.
        DataSet dsCDN = get_dataComapre_3B_2b_booksDetail(sCodeNo, year, dvMain[j]["id"].ToString(), perioid.ToString(), "CDN");

        DataView dv = ds.Tables[0].DefaultView;
        DataView dvCDN = dsCDN.Tables[0].DefaultView;
        DataView dv1 = dv.ToTable().DefaultView;
        dv1.RowFilter = "source='gstn'";
        DataView dv2 = dv.ToTable().DefaultView;
        dv2.RowFilter = "source='soft'";
        // The note rows get their own ToTable copies so that their gstn and soft filters stay
        // independent of the invoice views.
        DataView dv1CDN = dvCDN.ToTable().DefaultView;
        dv1CDN.RowFilter = "source='gstn'";
        DataView dv2CDN = dvCDN.ToTable().DefaultView;
        dv2CDN.RowFilter = "source='soft'";
                
        // There are 35 headings: 15 on the portal side (including claim, claim period and reason),
        // 12 on the record side starting at Vchno, and 8 difference columns. They line up with the
        // three merged bands of the caption row.
        string heading_5R = "S.no.~GSTIN~Party~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS~NATURE~CLAIM~Period of claim~Reason of changes in default option" +
            "~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS~NATURE~CLAIM~Period of claim~Reason of changes in default option" +
            "~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS";
        // Widths follow the headings by position. The two 12 entries fall on the two record-side
        // date columns (E and Q).
        string columnwidth_5R = "5~10~17~15~12~15~15~15~15~15~15~15~15~15~15~15~12~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15";
        set_TableHeading2WithColumnWidth(ref book, ref rrr, sheetno, heading_5R, false, columnwidth_5R);
        // The heading row is coloured per band: the grid colour over A to L, blue over A to C and
        // 16 to 27, and peach over 28 to 35.
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 12].Interior.Color = print_row_color2;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = print_row_color4;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.White;
        book.Worksheets[sheetno].Range[rrr, 16, rrr, 27].Interior.Color = print_row_color4;
        book.Worksheets[sheetno].Range[rrr, 16, rrr, 27].Font.Color = Color.White;
        book.Worksheets[sheetno].Range[rrr, 28, rrr, 35].Interior.Color = print_row_color;
        

        // Invoice rows print first, and the note call then continues from the rrr the first call
        // leaves behind. Both calls pass flag true, and each passes its own unfiltered view as the
        // last argument.
        print_Comapre_3B_2b_booksDetails_InvoiceNote_p6(true, ref book, ref sheetno, ref rrr, dv1, dvMain, j, print_row_color4, print_row_color5, print_row_color6, print_row_color1, ds, dv);
        if (dvMain[j]["id"].ToString() != "P55") print_Comapre_3B_2b_booksDetails_InvoiceNote_p6(true, ref book, ref sheetno, ref rrr, dv1CDN, dvMain, j, print_row_color4, print_row_color5, print_row_color6, print_row_color1, ds, dvCDN);

    }
    /// <summary>
    /// Writes the P2 section, which shows only the books-side rows. It has a 16-column heading that
    /// adds reversed-tax columns, and the rows are handed to the p2 row writer.
    /// </summary>
    private void print_Comapre_3B_2b_booksDetails_P2(ref IWorkbook book, ref int rrr, ref int sheetno, int year, int perioid, string Mid, DataView dvMain, int j)
    {

        Color print_row_color = Color.FromArgb(248, 203, 173);
        Color print_row_color1 = Color.LightYellow;
        Color print_row_color2 = ColHeadingGrid;
        Color print_row_color5 = Color.FromArgb(242, 242, 242);
        Color print_row_color3 = ColorTranslator.FromHtml("#fce4d6");
        Color print_row_color4 = Color.FromArgb(47, 117, 181);
        Color print_row_color6 = ColorTranslator.FromHtml("#ddebf7");


        string S = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells[S].Value = "";
        book.Worksheets[sheetno].Cells[S].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Merge();
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = print_row_color4;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.White;



        // The single "As per Record" band spans D to P (columns 4 to 16), so together with A to C
        // it covers all 16 heading columns.
        S = "D" + rrr.ToString();
        book.Worksheets[sheetno].Cells[S].Value = "As per Record";
        book.Worksheets[sheetno].Cells[S].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 16].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 16].Merge();
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 16].Interior.Color = print_row_color2;

        rrr = rrr + 1;

        DataSet ds = get_dataComapre_3B_2b_booksDetail(sCodeNo, year, Mid, perioid.ToString(), "INV");
        DataView dv = ds.Tables[0].DefaultView;
        DataView dv1 = dv.ToTable().DefaultView;
        // Rows are kept by source 'SOFT'. Whether this matches lower-case 'soft' depends on the
        // copied table's case-sensitivity setting.
        dv1.RowFilter = "source='SOFT'";

        // There are 16 headings: the 12 columns of the base layout followed by IGST, CGST, SGST
        // and CESS reversed.
        string heading_5R = "S.no.~GSTIN~Party~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS~NATURE~IGST Reversed~CGST Reversed~SGST Reversed~CESS Reversed";
        string columnwidth_5R = "5~10~17~15~12~15~15~15~15~15~15~15~15~15~15~15";
        set_TableHeading2WithColumnWidth(ref book, ref rrr, sheetno, heading_5R, false, columnwidth_5R);
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 16].Interior.Color = print_row_color2;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = print_row_color4;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.White;

        // flag true and the same four colour roles are passed as in the other sections. Only the
        // SOFT-filtered view is printed.
        print_Comapre_3B_2b_booksDetails_InvoiceNote_p2(true, ref book, ref sheetno, ref rrr, dv1, dvMain, j, print_row_color4, print_row_color5, print_row_color6, print_row_color1, ds, dv);





    }
    /// <summary>
    /// Writes the P55 section from portal-side rows, with the same 16-column layout as P2, and
    /// hands the rows to the p55 row writer.
    /// </summary>
    private void print_Comapre_3B_2b_booksDetails_P55(ref IWorkbook book, ref int rrr, ref int sheetno, int year, int perioid, string Mid, DataView dvMain, int j)
    {

        
        Color print_row_color = Color.FromArgb(248, 203, 173);
        Color print_row_color1 = Color.LightYellow;
        Color print_row_color2 = ColHeadingGrid;
        Color print_row_color5 = Color.FromArgb(242, 242, 242);
        Color print_row_color3 = ColorTranslator.FromHtml("#fce4d6");
        Color print_row_color4 = Color.FromArgb(47, 117, 181);
        Color print_row_color6 = ColorTranslator.FromHtml("#ddebf7");


        string S = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells[S].Value = "";
        book.Worksheets[sheetno].Cells[S].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Merge();
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = print_row_color4;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.White;

        S = "D" + rrr.ToString();
        book.Worksheets[sheetno].Cells[S].Value = "As per GSTN";
        book.Worksheets[sheetno].Cells[S].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 16].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 16].Merge();
        book.Worksheets[sheetno].Range[rrr, 4, rrr, 16].Interior.Color = print_row_color2;

        rrr = rrr + 1;

        DataSet ds = get_dataComapre_3B_2b_booksDetail(sCodeNo, year, Mid, perioid.ToString(), "INV");
        DataView dv = ds.Tables[0].DefaultView;

        DataView dv1 = dv.ToTable().DefaultView;
        // For section id "P55", only gstn rows whose itc180days is 1 are kept. isnull turns a
        // missing value into 0, so such rows are excluded. Every other section id gets all gstn
        // rows.
        if (dvMain[j]["id"].ToString() == "P55") dv1.RowFilter = "source='gstn' and isnull(itc180days,0) = 1 ";
        else dv1.RowFilter = "source='gstn' ";
        DataView dv2 = dv.ToTable().DefaultView;
        dv2.RowFilter = "source='soft'";
        
        string heading_5R = "S.no.~GSTIN~Party~Vchno~Date~Invoice Value~Taxable Value~IGST~CGST~SGST~CESS~NATURE~IGST Reversed~CGST Reversed~SGST Reversed~CESS Reversed";
        string columnwidth_5R = "5~10~17~15~12~15~15~15~15~15~15~15~15~15~15~15~12~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15~15";
        set_TableHeading2WithColumnWidth(ref book, ref rrr, sheetno, heading_5R, false, columnwidth_5R);
        // Heading colours cover A to P, matching the 16 heading columns, and A to C are repainted
        // blue with white text.
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 16].Interior.Color = print_row_color2;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = print_row_color4;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = Color.White;

        // The 180-day filter chosen above is the only difference in what reaches the p55 writer,
        // which again gets flag true and the same colour roles.
        print_Comapre_3B_2b_booksDetails_InvoiceNote_p55(true, ref book, ref sheetno, ref rrr, dv1, dvMain, j, print_row_color4, print_row_color5, print_row_color6, print_row_color1, ds, dv);



    }
     
    #endregion


    #region Compare_3B_2b_booksDetail:GSTR1/3B

    #endregion
}
