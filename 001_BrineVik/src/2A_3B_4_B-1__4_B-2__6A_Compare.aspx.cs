/*
 * Writes a row-by-row comparison into one worksheet of an Excel workbook. For each GSTR record in
 * dvgstn it prints that record in columns A–O, looks up its cross-linked books record in dv1 and
 * prints it in P–AA, then writes red per-amount differences from column AB onward. Two variants
 * share this flow: the _p6 one also compares document number and date and computes differences for
 * every row, while the first writes differences only when a matched books amount is positive. Both
 * move the caller's row cursor rrr through ref, leave a row filter set on dv1, and end with a
 * totals row for the taxable and tax columns of both sides.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NativeExcel;
using System.Drawing;


public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    # region Methods

    # region 3B vs 2B

    /// <summary>
    /// Prints one block of GSTR rows against their books counterparts, starting on the row after
    /// rrr on sheet sheetno. flag true selects invoice number and date (inum/idt); false selects
    /// note number and date where those columns exist. dvMain[j] is read only for its id, and an id
    /// of P1 turns matching off, so only the GSTR half and the totals are written. On return rrr
    /// points at the totals row, so the caller goes on below it.
    /// </summary>
    private void print_Comapre_3B_2b_booksDetails_InvoiceNote(bool flag, ref IWorkbook book, ref int sheetno, ref int rrr, DataView dvgstn, DataView dvMain, int j, Color colHeadAsperGSTR, Color colGridAsperRecord, Color colGridAsperGSTR, Color colGridDiff, DataSet _dsDetail, DataView dv1)
    {
        string sval;
        // A 1-based serial for column A. It is kept apart from rrr, so numbering restarts at 1 on
        // each call while sheet rows keep going down.
        int TableSrNo = 0;
        int i = 0;

        // The s-prefixed amounts hold the current GSTR row only and are overwritten on each pass;
        // they form the left side of the per-row difference.
        decimal sVal = 0; decimal sIgst_Amt = 0; decimal sCgst_Amt = 0; decimal sSgst_Amt = 0; decimal sCess_Amt = 0; decimal sTaxable_Amt = 0;
        // The taxable and tax totals add up across all GSTR rows for the totals row. gVal is
        // assigned rather than added, so it holds only the current row's value.
        decimal gVal = 0; decimal gIgst_Amt = 0; decimal gCgst_Amt = 0; decimal gSgst_Amt = 0; decimal gCess_Amt = 0; decimal gTaxable_Amt = 0;
        // These add up the matched books amounts themselves, not the differences, and are printed
        // in S–W of the totals row.
        decimal gDiff_Taxable_Amt = 0; decimal gDiff_Igst_Amt = 0; decimal gDiff_Cgst_Amt = 0; decimal gDiff_Sgst_Amt = 0; decimal gDiff_Cess_Amt = 0;

        // The matched books row's amounts for the current row. They are reset at the start of each
        // comparison, so a row without a match compares against zero.
        decimal Diff_Val = 0; decimal Diff_Taxable_Amt = 0; decimal Diff_Igst_Amt = 0; decimal Diff_Cgst_Amt = 0; decimal Diff_Sgst_Amt = 0; decimal Diff_Cess_Amt = 0;

        string my_identity_id = ""; string matching_identity = "";
        string cellname = "";

        // With an empty dvgstn the loop is skipped, rrr still moves down one row after it, and no
        // totals are written because every total stays zero.
        for (i = 0; i < dvgstn.Count; i++)
        {
            TableSrNo = TableSrNo + 1;
            // rrr is incremented before writing, so the first data row is one below the row passed
            // in: rrr 5 on entry puts the first record on row 6.
            rrr = rrr + 1;
            #region FirstSheetData


            // These are declared inside the loop, so each row's differences start at zero.
            decimal sDiff_Val = 0; decimal sDiff_Taxable_Amt = 0; decimal sDiff_Igst_Amt = 0; decimal sDiff_Cgst_Amt = 0; decimal sDiff_Sgst_Amt = 0; decimal sDiff_Cess_Amt = 0;

            my_identity_id = ""; matching_identity = "";
            // The identity pair is read only when the block id is not P1 and the first table of
            // _dsDetail has IDENTITY_ID. Otherwise both stay empty, and that blocks the books
            // lookup further down.
            if (dvMain[j]["id"].ToString() != "P1" && (_dsDetail.Tables[0].Columns.Contains("IDENTITY_ID")))
            {
                my_identity_id = dvgstn[i]["IDENTITY_ID"].ToString();
                matching_identity = dvgstn[i]["MATCHIDENTITY_ID"].ToString();
            }

            cellname = "A" + rrr.ToString();
            sval = TableSrNo.ToString();
            print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);

            cellname = "B" + rrr.ToString();
            sval = dvgstn[i]["ctin"].ToString();
            print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);

            cellname = "C" + rrr.ToString();
            sval = dvgstn[i]["trdnm"].ToString();
            print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);

            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = colHeadAsperGSTR;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = System.Drawing.Color.White;

            // In invoice mode inum and idt are read with no column check, so dvgstn must carry
            // them.
            if (flag)
            {
                cellname = "D" + rrr.ToString();
                sval = dvgstn[i]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);

                cellname = "E" + rrr.ToString();
                sval = dvgstn[i]["idt"].ToString();
                print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
            }
            else
            {
                // Whether an optional column exists is judged from the first table of _dsDetail,
                // while the value is read from dvgstn. Falling back to inum/idt means D and E are
                // always filled.
                if (_dsDetail.Tables[0].Columns.Contains("notenum"))
                {
                    cellname = "D" + rrr.ToString();
                    sval = dvgstn[i]["notenum"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                }
                else
                {
                    cellname = "D" + rrr.ToString();
                    sval = dvgstn[i]["inum"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                }

                if (_dsDetail.Tables[0].Columns.Contains("notedt"))
                {
                    cellname = "E" + rrr.ToString();
                    sval = dvgstn[i]["notedt"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                }
                else
                {
                    cellname = "E" + rrr.ToString();
                    sval = dvgstn[i]["idt"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                }
            }

            cellname = "F" + rrr.ToString();
            sval = dvgstn[i]["val"].ToString(); ;
            // Only the current row's value is kept here; it is the GSTR side of the value
            // difference at 266.
            gVal = CDec(sval);
            // Amount cells are passed 1 as the fourth argument and text cells 0, a pattern that
            // holds for every cell in both methods.
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
            cellname = "G" + rrr.ToString();
            sval = dvgstn[i]["txval"].ToString();
            // The same text feeds both the running total and the per-row copy, so each amount is
            // converted twice by CDec.
            gTaxable_Amt += CDec(sval);
            sTaxable_Amt = CDec(sval);
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
            cellname = "H" + rrr.ToString();
            sval = dvgstn[i]["iamt"].ToString();
            gIgst_Amt += CDec(sval);
            sIgst_Amt = CDec(sval);
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
            cellname = "I" + rrr.ToString();
            sval = dvgstn[i]["camt"].ToString();
            gCgst_Amt += CDec(sval);
            sCgst_Amt = CDec(sval);
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
            cellname = "J" + rrr.ToString();
            sval = dvgstn[i]["samt"].ToString();
            gSgst_Amt += CDec(sval);
            sSgst_Amt = CDec(sval);
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
            cellname = "K" + rrr.ToString();
            sval = dvgstn[i]["csamt"].ToString();
            gCess_Amt += CDec(sval);
            sCess_Amt = CDec(sval);
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);


            cellname = "L" + rrr.ToString();
            sval = dvgstn[i]["jsonnature"].ToString();
            print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);


            // M–O are written only when their column exists. Otherwise they stay empty but are
            // still coloured by the range at 165.
            if (_dsDetail.Tables[0].Columns.Contains("itcClaimFlag"))
            {
                cellname = "M" + rrr.ToString();
                // The GSTR side counts only the text "1" as Yes, so empty or "True" gives No. The
                // books side at 238 tests for a lowercased "true" instead.
                sval = dvgstn[i]["itcClaimFlag"].ToString() == "1" ? "Yes" : "No";
                print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
            }

            if (_dsDetail.Tables[0].Columns.Contains("periodOfClaim"))
            {
                cellname = "N" + rrr.ToString();
                // The GSTR period goes through getMonthYearL2 without touching GlobalIsoptQtr, so
                // it uses whatever value that field holds at the time.
                sval = getMonthYearL2(dvgstn[i]["periodOfClaim"].ToString());
                print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
            }

            if (_dsDetail.Tables[0].Columns.Contains("defClaimChgReason"))
            {
                cellname = "O" + rrr.ToString();
                sval = dvgstn[i]["defClaimChgReason"].ToString();
                print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
            }

            // A–O take the record colour, then A–C are repainted with the GSTR colour and black
            // text. That overwrites the colours set just after column C was written, and swapping
            // the order would leave A–C in the record colour.
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 15].Interior.Color = colGridAsperRecord;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = colGridAsperGSTR; ;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = System.Drawing.Color.Black;
            #endregion
            #region 2ndSheetDtata

            // Clearing these before the lookup stops an unmatched row from carrying amounts over
            // from the previous matched row.
            Diff_Val = 0; Diff_Taxable_Amt = 0; Diff_Igst_Amt = 0; Diff_Cgst_Amt = 0; Diff_Sgst_Amt = 0; Diff_Cess_Amt = 0;
            // The lookup runs only when the block is not P1 and both ids are non-blank after
            // trimming.
            if (dvMain[j]["id"].ToString() != "P1" && matching_identity.Trim() != "" && my_identity_id.Trim() != "")
            {

                // Cross-linked lookup: it selects the 'soft' row whose MATCHIDENTITY_ID equals
                // this row's IDENTITY_ID and whose IDENTITY_ID equals this row's MATCHIDENTITY_ID.
                // For example, GSTR ids 12/40 find the books row with IDENTITY_ID 40 and
                // MATCHIDENTITY_ID 12. The ids go in unquoted, so they are compared as numbers,
                // and the filter stays on dv1 after return.
                dv1.RowFilter = "source='soft' and  MATCHIDENTITY_ID = " + my_identity_id + " and IDENTITY_ID = " + matching_identity;
                // Only the first filtered row is used and any others are ignored. With no match,
                // P–AA stay blank and the difference check below fails because every Diff amount
                // is zero.
                if (dv1.Count > 0)
                {
                    // In note mode the books side reads notenum and notedt directly, with none of
                    // the fallback used for the GSTR side.
                    if (flag)
                    {
                        cellname = "p" + rrr.ToString();
                        sval = dv1[0]["inum"].ToString();
                        print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);


                        cellname = "q" + rrr.ToString();
                        sval = dv1[0]["idt"].ToString();
                        print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                    }
                    else
                    {
                        cellname = "p" + rrr.ToString();
                        sval = dv1[0]["notenum"].ToString();
                        print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);

                        cellname = "q" + rrr.ToString();
                        sval = dv1[0]["notedt"].ToString();
                        print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                    }
                    cellname = "r" + rrr.ToString();
                    sval = dv1[0]["val"].ToString();
                    // The books value is compared per row but is not added to any total, and no
                    // value total is printed on either side.
                    Diff_Val = CDec(sval);
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
                    cellname = "s" + rrr.ToString();
                    sval = dv1[0]["txval"].ToString();
                    // Added to the books-side total and also kept for this row's comparison.
                    gDiff_Taxable_Amt += CDec(sval);
                    Diff_Taxable_Amt = CDec(sval);
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
                    cellname = "t" + rrr.ToString();
                    sval = dv1[0]["iamt"].ToString();
                    gDiff_Igst_Amt += CDec(sval);
                    Diff_Igst_Amt = CDec(sval);
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
                    cellname = "U" + rrr.ToString();
                    sval = dv1[0]["camt"].ToString();
                    gDiff_Cgst_Amt += CDec(sval);
                    Diff_Cgst_Amt = CDec(sval);
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
                    cellname = "V" + rrr.ToString();
                    sval = dv1[0]["samt"].ToString();
                    gDiff_Sgst_Amt += CDec(sval);
                    Diff_Sgst_Amt = CDec(sval);
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
                    cellname = "W" + rrr.ToString();
                    sval = dv1[0]["csamt"].ToString();
                    gDiff_Cess_Amt += CDec(sval);
                    Diff_Cess_Amt = CDec(sval);
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);


                    cellname = "X" + rrr.ToString();
                    sval = dv1[0]["jsonnature"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);


                    if (_dsDetail.Tables[0].Columns.Contains("itcClaimFlag"))
                    {
                        cellname = "Y" + rrr.ToString();
                        sval = dv1[0]["itcClaimFlag"].ToString().ToLower() == "true" ? "Yes" : "No";
                        print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                    }

                    if (_dsDetail.Tables[0].Columns.Contains("periodOfClaim"))
                    {
                        // The shared field GlobalIsoptQtr is set to 0 before the books period is
                        // formatted. The change persists past this call, so later GSTR-side period
                        // calls see 0 as well.
                        GlobalIsoptQtr = 0;
                        cellname = "Z" + rrr.ToString();
                        sval = getMonthYearL2(dv1[0]["periodOfClaim"].ToString());
                        print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                    }

                    if (_dsDetail.Tables[0].Columns.Contains("defClaimChgReason"))
                    {
                        cellname = "AA" + rrr.ToString();
                        sval = dv1[0]["defClaimChgReason"].ToString();
                        print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                    }

                    // The books half, columns 16–27 (P–AA), is coloured only when a match was
                    // found.
                    book.Worksheets[sheetno].Range[rrr, 16, rrr, 27].Interior.Color = colGridAsperGSTR;
                }
            }

            #endregion
            #region Compare

            // Differences are considered only when at least one books amount is positive.
            // Unmatched rows, and matched rows whose books amounts are all zero or negative (for
            // example a note with txval -500), get no difference cells.
            if (Diff_Val > 0 || Diff_Taxable_Amt > 0 || Diff_Igst_Amt > 0 || Diff_Cgst_Amt > 0 || Diff_Sgst_Amt > 0 || Diff_Cess_Amt > 0)
            {
                // GSTR minus books: txval 1000 against 900 gives 100.00, and 900 against 1000
                // gives -100.00.
                sDiff_Val = gVal - Diff_Val;
                sDiff_Taxable_Amt = sTaxable_Amt - Diff_Taxable_Amt;
                sDiff_Igst_Amt = sIgst_Amt - Diff_Igst_Amt;
                sDiff_Sgst_Amt = sSgst_Amt - Diff_Sgst_Amt;
                sDiff_Cgst_Amt = sCgst_Amt - Diff_Cgst_Amt;
                sDiff_Cess_Amt = sCess_Amt - Diff_Cess_Amt;


                // A matched row whose six amounts agree prints nothing in AB–AG, so a blank
                // difference area means agreement.
                if (sDiff_Val != 0 || sDiff_Taxable_Amt != 0 || sDiff_Igst_Amt != 0 || sDiff_Sgst_Amt != 0 || sDiff_Cgst_Amt != 0 || sDiff_Cess_Amt != 0)
                {
                    cellname = "AB" + rrr.ToString();
                    // "####0.00" gives two decimals, no group separators and a leading minus for
                    // negatives: 1234.5 becomes 1234.50 and -50 becomes -50.00.
                    sval = sDiff_Val.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
                    cellname = "AC" + rrr.ToString();
                    sval = sDiff_Taxable_Amt.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
                    cellname = "AD" + rrr.ToString();
                    sval = sDiff_Igst_Amt.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
                    cellname = "AE" + rrr.ToString();
                    sval = sDiff_Cgst_Amt.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
                    cellname = "AF" + rrr.ToString();
                    sval = sDiff_Sgst_Amt.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
                    cellname = "AG" + rrr.ToString();
                    sval = sDiff_Cess_Amt.ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);


                    // Columns 28–33 are AB–AG, the six difference cells, shown in red on the
                    // difference colour.
                    book.Worksheets[sheetno].Range[rrr, 28, rrr, 33].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Range[rrr, 28, rrr, 33].Interior.Color = colGridDiff;
                }
            }
            #endregion
        }
        // One more row so the totals sit directly under the last data row. It is added even when
        // totals are skipped, so the caller then sees a blank row.
        rrr = rrr + 1;
        // The totals row appears only if some total is positive; a block whose amounts are all
        // zero or negative gets none.
        if (gTaxable_Amt > 0 || gIgst_Amt > 0 || gCgst_Amt > 0 || gSgst_Amt > 0 || gCess_Amt > 0 ||
            gDiff_Taxable_Amt > 0 || gDiff_Igst_Amt > 0 || gDiff_Cgst_Amt > 0 || gDiff_Sgst_Amt > 0 || gDiff_Cess_Amt > 0)
        {
            // Only the label "Total" goes in F; the value column gets no sum.
            cellname = "F" + rrr.ToString();
            sval = "Total";
            print_excelValueMultiplesheet(ref book, cellname, sval, 0, true, sheetno);

            cellname = "G" + rrr.ToString();
            sval = gTaxable_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "H" + rrr.ToString();
            sval = gIgst_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "I" + rrr.ToString();
            sval = gCgst_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "J" + rrr.ToString();
            sval = gSgst_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "K" + rrr.ToString();
            sval = gCess_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);

            // Books totals go in S–W, under the books taxable and tax columns; books value column
            // R gets no total.
            cellname = "S" + rrr.ToString();
            sval = gDiff_Taxable_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "T" + rrr.ToString();
            sval = gDiff_Igst_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "U" + rrr.ToString();
            sval = gDiff_Cgst_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "V" + rrr.ToString();
            sval = gDiff_Sgst_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "W" + rrr.ToString();
            sval = gDiff_Cess_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
        }

    }

    /// <summary>
    /// Same flow as the method above, but the comparison also covers document number and date, runs
    /// for every row whether or not a books match was found, and uses AB–AI for its difference
    /// area. Totals and row movement through rrr work the same way.
    /// </summary>
    private void print_Comapre_3B_2b_booksDetails_InvoiceNote_p6(bool flag, ref IWorkbook book, ref int sheetno, ref int rrr, DataView dvgstn, DataView dvMain, int j, Color colHeadAsperGSTR, Color colGridAsperRecord, Color colGridAsperGSTR, Color colGridDiff, DataSet _dsDetail, DataView dv1)
    {
        string sval;
        int TableSrNo = 0;
        int i = 0;

        decimal sVal = 0; decimal sIgst_Amt = 0; decimal sCgst_Amt = 0; decimal sSgst_Amt = 0; decimal sCess_Amt = 0; decimal sTaxable_Amt = 0;
        decimal gVal = 0; decimal gIgst_Amt = 0; decimal gCgst_Amt = 0; decimal gSgst_Amt = 0; decimal gCess_Amt = 0; decimal gTaxable_Amt = 0;
        decimal gDiff_Taxable_Amt = 0; decimal gDiff_Igst_Amt = 0; decimal gDiff_Cgst_Amt = 0; decimal gDiff_Sgst_Amt = 0; decimal gDiff_Cess_Amt = 0;

        decimal Diff_Val = 0; decimal Diff_Taxable_Amt = 0; decimal Diff_Igst_Amt = 0; decimal Diff_Cgst_Amt = 0; decimal Diff_Sgst_Amt = 0; decimal Diff_Cess_Amt = 0;

        string my_identity_id = ""; string matching_identity = "";
        string cellname = "";

        for (i = 0; i < dvgstn.Count; i++)
        {
            TableSrNo = TableSrNo + 1;
            rrr = rrr + 1;
            #region FirstSheetData


            decimal sDiff_Val = 0; decimal sDiff_Taxable_Amt = 0; decimal sDiff_Igst_Amt = 0; decimal sDiff_Cgst_Amt = 0; decimal sDiff_Sgst_Amt = 0; decimal sDiff_Cess_Amt = 0;

            // matchINV and matchInvDate take the GSTR side's number and date; myINV and myInvDate
            // take the books side's. They stay empty without a match, so an unmatched row reports
            // a mismatch unless its GSTR number and date are blank too.
            string myINV = ""; string matchINV = ""; string myInvDate = ""; string matchInvDate = "";

            my_identity_id = ""; matching_identity = "";
            if (dvMain[j]["id"].ToString() != "P1" && (_dsDetail.Tables[0].Columns.Contains("IDENTITY_ID")))
            {
                my_identity_id = dvgstn[i]["IDENTITY_ID"].ToString();
                matching_identity = dvgstn[i]["MATCHIDENTITY_ID"].ToString();
            }

            cellname = "A" + rrr.ToString();
            sval = TableSrNo.ToString();
            print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);

            cellname = "B" + rrr.ToString();
            sval = dvgstn[i]["ctin"].ToString();
            print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);

            cellname = "C" + rrr.ToString();
            sval = dvgstn[i]["trdnm"].ToString();
            print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);

            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = colHeadAsperGSTR;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = System.Drawing.Color.White;

            if (flag)
            {
                cellname = "D" + rrr.ToString();
                sval = dvgstn[i]["inum"].ToString();
                // The GSTR number is kept for the number comparison as well as printed.
                matchINV = dvgstn[i]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);

                cellname = "E" + rrr.ToString();
                sval = dvgstn[i]["idt"].ToString();
                matchInvDate = dvgstn[i]["idt"].ToString();
                print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
            }
            else
            {
                if (_dsDetail.Tables[0].Columns.Contains("notenum"))
                {
                    cellname = "D" + rrr.ToString();
                    sval = dvgstn[i]["notenum"].ToString();
                    matchINV = dvgstn[i]["notenum"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                }
                else
                {
                    cellname = "D" + rrr.ToString();
                    sval = dvgstn[i]["inum"].ToString();
                    matchINV = dvgstn[i]["inum"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                }

                if (_dsDetail.Tables[0].Columns.Contains("notedt"))
                {
                    cellname = "E" + rrr.ToString();
                    sval = dvgstn[i]["notedt"].ToString();
                    matchInvDate = dvgstn[i]["notedt"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                }
                else
                {
                    cellname = "E" + rrr.ToString();
                    sval = dvgstn[i]["idt"].ToString();
                    matchInvDate = dvgstn[i]["idt"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                }
            }

            cellname = "F" + rrr.ToString();
            sval = dvgstn[i]["val"].ToString(); ;
            gVal = CDec(sval);
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
            cellname = "G" + rrr.ToString();
            sval = dvgstn[i]["txval"].ToString();
            gTaxable_Amt += CDec(sval);
            sTaxable_Amt = CDec(sval);
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
            cellname = "H" + rrr.ToString();
            sval = dvgstn[i]["iamt"].ToString();
            gIgst_Amt += CDec(sval);
            sIgst_Amt = CDec(sval);
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
            cellname = "I" + rrr.ToString();
            sval = dvgstn[i]["camt"].ToString();
            gCgst_Amt += CDec(sval);
            sCgst_Amt = CDec(sval);
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
            cellname = "J" + rrr.ToString();
            sval = dvgstn[i]["samt"].ToString();
            gSgst_Amt += CDec(sval);
            sSgst_Amt = CDec(sval);
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
            cellname = "K" + rrr.ToString();
            sval = dvgstn[i]["csamt"].ToString();
            gCess_Amt += CDec(sval);
            sCess_Amt = CDec(sval);
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);

            cellname = "L" + rrr.ToString();
            sval = dvgstn[i]["jsonnature"].ToString();
            print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);


            if (_dsDetail.Tables[0].Columns.Contains("itcClaimFlag"))
            {
                cellname = "M" + rrr.ToString();
                sval = dvgstn[i]["itcClaimFlag"].ToString() == "1" ? "Yes" : "No";
                print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
            }

            if (_dsDetail.Tables[0].Columns.Contains("periodOfClaim"))
            {
                cellname = "N" + rrr.ToString();
                sval = getMonthYearL2(dvgstn[i]["periodOfClaim"].ToString());
                print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
            }

            if (_dsDetail.Tables[0].Columns.Contains("defClaimChgReason"))
            {
                cellname = "O" + rrr.ToString();
                sval = dvgstn[i]["defClaimChgReason"].ToString();
                print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
            }

            book.Worksheets[sheetno].Range[rrr, 1, rrr, 15].Interior.Color = colGridAsperRecord;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Interior.Color = colGridAsperGSTR; ;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 3].Font.Color = System.Drawing.Color.Black;
            #endregion
            #region 2ndSheetDtata

            Diff_Val = 0; Diff_Taxable_Amt = 0; Diff_Igst_Amt = 0; Diff_Cgst_Amt = 0; Diff_Sgst_Amt = 0; Diff_Cess_Amt = 0;
            if (dvMain[j]["id"].ToString() != "P1" && matching_identity.Trim() != "" && my_identity_id.Trim() != "")
            {

                dv1.RowFilter = "source='soft' and  MATCHIDENTITY_ID = " + my_identity_id + " and IDENTITY_ID = " + matching_identity;
                if (dv1.Count > 0)
                {
                    if (flag)
                    {
                        cellname = "p" + rrr.ToString();
                        sval = dv1[0]["inum"].ToString();
                        print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                        // The books number is kept so it can be compared with the GSTR number
                        // after the lookup.
                        myINV = dv1[0]["inum"].ToString();

                        cellname = "q" + rrr.ToString();
                        sval = dv1[0]["idt"].ToString();
                        myInvDate = dv1[0]["idt"].ToString();
                        print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                    }
                    else
                    {
                        // When flag is false, notenum and notedt are read from dv1 with no
                        // column check or fallback, so dv1 must have them.
                        cellname = "p" + rrr.ToString();
                        sval = dv1[0]["notenum"].ToString();
                        myINV = dv1[0]["notenum"].ToString();
                        print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);

                        cellname = "q" + rrr.ToString();
                        sval = dv1[0]["notedt"].ToString();
                        myInvDate = dv1[0]["notedt"].ToString();
                        print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                    }
                    cellname = "r" + rrr.ToString();
                    sval = dv1[0]["val"].ToString();
                    Diff_Val = CDec(sval);
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
                    cellname = "s" + rrr.ToString();
                    sval = dv1[0]["txval"].ToString();
                    gDiff_Taxable_Amt += CDec(sval);
                    Diff_Taxable_Amt = CDec(sval);
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
                    cellname = "t" + rrr.ToString();
                    sval = dv1[0]["iamt"].ToString();
                    gDiff_Igst_Amt += CDec(sval);
                    Diff_Igst_Amt = CDec(sval);
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
                    cellname = "U" + rrr.ToString();
                    sval = dv1[0]["camt"].ToString();
                    gDiff_Cgst_Amt += CDec(sval);
                    Diff_Cgst_Amt = CDec(sval);
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
                    cellname = "V" + rrr.ToString();
                    sval = dv1[0]["samt"].ToString();
                    gDiff_Sgst_Amt += CDec(sval);
                    Diff_Sgst_Amt = CDec(sval);
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);
                    cellname = "W" + rrr.ToString();
                    sval = dv1[0]["csamt"].ToString();
                    gDiff_Cess_Amt += CDec(sval);
                    Diff_Cess_Amt = CDec(sval);
                    print_excelValueMultiplesheet(ref book, cellname, sval, 1, false, sheetno);


                    cellname = "X" + rrr.ToString();
                    sval = dv1[0]["jsonnature"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);


                    if (_dsDetail.Tables[0].Columns.Contains("itcClaimFlag"))
                    {
                        cellname = "Y" + rrr.ToString();
                        sval = dv1[0]["itcClaimFlag"].ToString().ToLower() == "true" ? "Yes" : "No";
                        print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                    }

                    if (_dsDetail.Tables[0].Columns.Contains("periodOfClaim"))
                    {
                        GlobalIsoptQtr = 0;
                        cellname = "Z" + rrr.ToString();
                        sval = getMonthYearL2(dv1[0]["periodOfClaim"].ToString());
                        print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                    }

                    if (_dsDetail.Tables[0].Columns.Contains("defClaimChgReason"))
                    {
                        cellname = "AA" + rrr.ToString();
                        sval = dv1[0]["defClaimChgReason"].ToString();
                        print_excelValueMultiplesheet(ref book, cellname, sval, 0, false, sheetno);
                    }

                    book.Worksheets[sheetno].Range[rrr, 16, rrr, 27].Interior.Color = colGridAsperGSTR;
                }
            }

            #endregion
            #region Compare

            // Computed on every row with no gate. Without a match the Diff amounts are zero, so
            // the differences equal the GSTR amounts: txval 1000 with no books row gives 1000.00
            // in AE.
            sDiff_Val = gVal - Diff_Val;
            sDiff_Taxable_Amt = sTaxable_Amt - Diff_Taxable_Amt;
            sDiff_Igst_Amt = sIgst_Amt - Diff_Igst_Amt;
            sDiff_Sgst_Amt = sSgst_Amt - Diff_Sgst_Amt;
            sDiff_Cgst_Amt = sCgst_Amt - Diff_Cgst_Amt;
            sDiff_Cess_Amt = sCess_Amt - Diff_Cess_Amt;

            // Any text or amount difference opens the block. The texts are compared exactly after
            // Trim, so the same date written in another format or a change in letter case counts
            // as a mismatch.
            if (myINV.Trim() != matchINV.Trim() || myInvDate.Trim() != matchInvDate.Trim() ||
                 sDiff_Val != 0 || sDiff_Taxable_Amt != 0 || sDiff_Igst_Amt != 0 || sDiff_Sgst_Amt != 0 || sDiff_Cgst_Amt != 0 || sDiff_Cess_Amt != 0)
            {
                // Number and date results go in AB and AC as the word Mismatch. When they agree
                // those cells stay blank while the amounts are still written.
                if (myINV.Trim() != matchINV.Trim())
                {

                    cellname = "AB" + rrr.ToString();
                    sval = "Mismatch";
                    print_excelValueMultiplesheet(ref book, cellname, sval, 0, true, sheetno);
                }
                if (myInvDate.Trim() != matchInvDate.Trim())
                {

                    cellname = "AC" + rrr.ToString();
                    sval = "Mismatch";
                    print_excelValueMultiplesheet(ref book, cellname, sval, 0, true, sheetno);
                }

                // All six amount differences are written in AD–AI whenever the block is entered,
                // including any that are 0.00, two columns to the right of the first method's
                // AB–AG.
                cellname = "AD" + rrr.ToString();
                sval = sDiff_Val.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
                cellname = "AE" + rrr.ToString();
                sval = sDiff_Taxable_Amt.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
                cellname = "AF" + rrr.ToString();
                sval = sDiff_Igst_Amt.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
                cellname = "AG" + rrr.ToString();
                sval = sDiff_Cgst_Amt.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
                cellname = "AH" + rrr.ToString();
                sval = sDiff_Sgst_Amt.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
                cellname = "AI" + rrr.ToString();
                sval = sDiff_Cess_Amt.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);


                // Columns 28–35 are AB–AI, covering the two mismatch cells and the six amount
                // differences.
                book.Worksheets[sheetno].Range[rrr, 28, rrr, 35].Font.Color = System.Drawing.Color.Red;
                book.Worksheets[sheetno].Range[rrr, 28, rrr, 35].Interior.Color = colGridDiff;
            }
            #endregion
        }
        // Same totals row as the first method: it is written only if some total is positive, and
        // rrr moves down one row either way.
        rrr = rrr + 1;
        if (gTaxable_Amt > 0 || gIgst_Amt > 0 || gCgst_Amt > 0 || gSgst_Amt > 0 || gCess_Amt > 0 ||
            gDiff_Taxable_Amt > 0 || gDiff_Igst_Amt > 0 || gDiff_Cgst_Amt > 0 || gDiff_Sgst_Amt > 0 || gDiff_Cess_Amt > 0)
        {
            cellname = "F" + rrr.ToString();
            sval = "Total";
            print_excelValueMultiplesheet(ref book, cellname, sval, 0, true, sheetno);

            cellname = "G" + rrr.ToString();
            sval = gTaxable_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "H" + rrr.ToString();
            sval = gIgst_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "I" + rrr.ToString();
            sval = gCgst_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "J" + rrr.ToString();
            sval = gSgst_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "k" + rrr.ToString();
            sval = gCess_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);

            // Books-side totals in S–W come from the matched rows only, so unmatched GSTR rows add
            // nothing here.
            cellname = "S" + rrr.ToString();
            sval = gDiff_Taxable_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "T" + rrr.ToString();
            sval = gDiff_Igst_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "U" + rrr.ToString();
            sval = gDiff_Cgst_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "V" + rrr.ToString();
            sval = gDiff_Sgst_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
            cellname = "W" + rrr.ToString();
            sval = gDiff_Cess_Amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cellname, sval, 1, true, sheetno);
        }

    }

    #endregion


    #endregion


}
