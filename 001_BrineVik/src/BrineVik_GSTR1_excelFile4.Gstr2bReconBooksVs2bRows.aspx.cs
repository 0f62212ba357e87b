/*
 * Writes reconciliation detail rows into one worksheet of a NativeExcel workbook, one spreadsheet
 * row per row of the dvgstn view, starting just below the row that the shared cursor rrr points
 * at. Each row gets a serial number, a status label chosen from dvMain[j]["id"], party and period
 * columns, a document number and date, amounts and optional claim columns. The p18 method also
 * looks up a paired row in dv1 through the IDENTITY_ID/MATCHIDENTITY_ID columns, writes it beside
 * the first side, and writes any per-row differences in red. Both methods advance rrr by reference
 * and end with a totals row, so successive calls stack sections down the same sheet.
 */
using System;
using System.Data;
using NativeExcel;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{

    /// <summary>
    /// Renders both sides of a comparison section. Columns A–Q hold the dvgstn row, R–AD the paired
    /// dv1 row, AE–AF number/date mismatch flags and AG–AL amount differences. The loop leaves
    /// dv1.RowFilter set to the last lookup, and rrr pointing at the totals row.
    /// </summary>
    private void print_Comapre_3B_2b_booksDetails_InvoiceNote_p18(bool flag, ref IWorkbook book, ref int sheetno, ref int rrr, System.Data.DataView dvgstn, System.Data.DataView dvMain, int j, System.Drawing.Color colHeadAsperGSTR, System.Drawing.Color colGridAsperRecord, System.Drawing.Color colGridAsperGSTR, System.Drawing.Color colGridDiff, System.Data.DataSet _dsDetail, System.Data.DataView dv1)
    {
        // bookinvno and booktrandt keep the document number and date just written for the dvgstn
        // row, so they can be compared with the paired row's b03inum and b03idt.
        string bookinvno, booktrandt;
        // Running totals over all dvgstn rows for columns I–M; they are summed across the loop and
        // printed in the totals row.
        decimal tototigst, tototcgst, tototsgst, tototcess, totTxval;
        // Running totals of the paired rows' taxable value and tax amounts, printed under columns
        // V–Z in the totals row.
        decimal totB03_igst, totB03_cgst, totB03_sgst, totB03cess, totB03_Txval;
        // Despite the "tot" prefix, these hold only the current row's values (val, txval, iamt,
        // camt, samt, csamt); each is overwritten per row and used for the differences.
        decimal totval, totigstTxval, totigst, totcgst, totsgst, totTAXcess;
        // Current paired row's values, reset for every dvgstn row so that a row with no match
        // compares against zeros.
        decimal totB03_val, totigstTxvalB03, totigstB03, totcgstB03, totsgstB03, totcessB03;
        // Per-row differences, first side minus paired side: r5 value, r4 taxable value, r3 iamt,
        // r2 camt, r1 samt, r6 csamt.
        decimal r1, r2, r3, r4, r5, r6;
        bookinvno = booktrandt = "";
        tototigst = tototcgst = tototsgst = tototcess = totTxval = 0;
        totB03_igst = totB03_cgst = totB03_sgst = totB03cess = totB03_Txval = 0;
        totval = totigstTxval = totigst = totcgst = totsgst = totTAXcess = 0;
        totB03_val = totigstTxvalB03 = totigstB03 = totcgstB03 = totsgstB03 = totcessB03 = 0;
        r1 = r2 = r3 = r4 = r5 = r6 = 0;
        // sno numbers rows from 1 within this section and is independent of the spreadsheet row
        // rrr.
        int sno = 0;

        int i = 0;
        string strws1, strexcelWsColName = "";

        // An empty dvgstn writes no detail rows but still moves rrr down one row for the totals
        // position.
        for (i = 0; i < dvgstn.Count; i++)
        {
            sno = sno + 1;
            rrr = rrr + 1;
            // Clears the current row's first-side amounts so that values from the previous
            // iteration never reach this row's difference check.
            totTAXcess = totsgst = totcgst = totigst = totigstTxval = 0;
            totcessB03 = totsgstB03 = totcgstB03 = totigstB03 = totigstTxvalB03 = 0;

            bookinvno = booktrandt = "";
            string b03inum, b03idt;
            b03inum = b03idt = "";

            string b2bAvailable = "", b03Available = "";
            // The pairing ids are read only when the section id is not "P1" and the first table of
            // _dsDetail has an IDENTITY_ID column. In that case dvgstn must also expose
            // IDENTITY_ID and MATCHIDENTITY_ID, or the indexer throws.
            if (dvMain[j]["id"].ToString() != "P1" && _dsDetail.Tables[0].Columns.Contains("IDENTITY_ID"))
            {
                b2bAvailable = dvgstn[i]["IDENTITY_ID"].ToString();
                b03Available = dvgstn[i]["MATCHIDENTITY_ID"].ToString();
            }
           
                // Cell addresses are built as column letter plus the current value of rrr, for
                // example "A12" when rrr is 12.
                strws1 = "A" + rrr.ToString();
                strexcelWsColName = sno.ToString();
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                strws1 = "B" + rrr.ToString();
                strexcelWsColName = "Match";
                // Picks the column B status from the section id: P19, P5, P16, P10 and P23 give
                // "Partially Match", P11 and P20 get their own labels, and any other id gives
                // "Match".
                if (dvMain[j]["id"].ToString() == "P19" || dvMain[j]["id"].ToString() == "P5" || dvMain[j]["id"].ToString() == "P16" || dvMain[j]["id"].ToString() == "P10" || dvMain[j]["id"].ToString() == "P23")
                    strexcelWsColName = "Partially Match";
                else if (dvMain[j]["id"].ToString() == "P11")
                    strexcelWsColName = "Current Period Unreconciled ITC";
                else if (dvMain[j]["id"].ToString() == "P20")
                    strexcelWsColName = "Not Reflect in 2B in any period";
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                strws1 = "C" + rrr.ToString();
                strexcelWsColName = dvgstn[i]["ctin"].ToString();
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                strws1 = "D" + rrr.ToString();
                strexcelWsColName = dvgstn[i]["trdnm"].ToString();
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                strws1 = "E" + rrr.ToString();
                // swperiod must parse as an Int16, otherwise Convert.ToInt16 throws and the rest
                // of the sheet is not written. The period cell reads as the month name from
                // Return_MonName2A2B, a comma, then source_year.
                strexcelWsColName = Return_MonName2A2B(Convert.ToInt16(dvgstn[i]["swperiod"].ToString())) + "," + dvgstn[i]["source_year"].ToString();
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);

                // Range arguments are (firstRow, firstCol, lastRow, lastCol), so columns 1–5 cover
                // A–E on the current row.
                book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Interior.Color = colHeadAsperGSTR;
                book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Font.Color = System.Drawing.Color.White;
                // When flag is true the row is an invoice and takes inum/idt. Otherwise note
                // columns are preferred when the first table of _dsDetail has them, falling back
                // to inum/idt column by column.
                if (flag)
                {
                    strws1 = "F" + rrr.ToString();
                    strexcelWsColName = dvgstn[i]["inum"].ToString();
                    print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                    bookinvno = dvgstn[i]["inum"].ToString();
                    strws1 = "G" + rrr.ToString();
                    strexcelWsColName = dvgstn[i]["idt"].ToString();
                    booktrandt = dvgstn[i]["idt"].ToString(); print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                }
                else
                {

                    if (_dsDetail.Tables[0].Columns.Contains("notenum"))
                    {
                        strws1 = "F" + rrr.ToString();
                        strexcelWsColName = dvgstn[i]["notenum"].ToString();
                        bookinvno = dvgstn[i]["notenum"].ToString();
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                    }
                    else
                    {
                        strws1 = "F" + rrr.ToString();
                        strexcelWsColName = dvgstn[i]["inum"].ToString();
                        bookinvno = dvgstn[i]["inum"].ToString();
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                    }
                    if (_dsDetail.Tables[0].Columns.Contains("notedt"))
                    {
                        strws1 = "G" + rrr.ToString();
                        strexcelWsColName = dvgstn[i]["notedt"].ToString();
                        booktrandt = dvgstn[i]["notedt"].ToString(); print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                    }
                    else
                    {
                        strws1 = "G" + rrr.ToString();
                        strexcelWsColName = dvgstn[i]["idt"].ToString();
                        booktrandt = dvgstn[i]["idt"].ToString(); print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                    }
                }
                // Passes 1 for numeric amount cells and 0 for text cells to
                // print_excelValueMultiplesheet; the detail cells use false for the fifth
                // argument, while the difference and totals cells pass true.
                strws1 = "H" + rrr.ToString();
                strexcelWsColName = dvgstn[i]["val"].ToString(); totval = CDec(strexcelWsColName); print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);

                strws1 = "I" + rrr.ToString();
                // Each amount is both added to its running total and kept as the current row's
                // value for the difference calculation further down.
                strexcelWsColName = dvgstn[i]["txval"].ToString(); totTxval = totTxval + CDec(strexcelWsColName); totigstTxval = CDec(strexcelWsColName);
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);
                strws1 = "J" + rrr.ToString();
                strexcelWsColName = dvgstn[i]["iamt"].ToString(); tototigst = tototigst + CDec(strexcelWsColName); totigst = CDec(strexcelWsColName);
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);
                strws1 = "K" + rrr.ToString();
                strexcelWsColName = dvgstn[i]["camt"].ToString(); tototcgst = tototcgst + CDec(strexcelWsColName); totcgst = CDec(strexcelWsColName);
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);
                strws1 = "L" + rrr.ToString();
                strexcelWsColName = dvgstn[i]["samt"].ToString(); tototsgst = tototsgst + CDec(strexcelWsColName); totsgst = CDec(strexcelWsColName);
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);
                strws1 = "M" + rrr.ToString();
                strexcelWsColName = dvgstn[i]["csamt"].ToString(); tototcess = tototcess + CDec(strexcelWsColName); totTAXcess = CDec(strexcelWsColName);
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);
                strws1 = "N" + rrr.ToString();
                strexcelWsColName = dvgstn[i]["jsonnature"].ToString();
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);

                // Columns O–Q are written only when the first table of _dsDetail has the matching
                // column, so these cells stay blank on sheets without claim data.
                if (_dsDetail.Tables[0].Columns.Contains("itcClaimFlag"))
                {
                    strws1 = "O" + rrr.ToString();
                    // On this side "Yes" is written only for the exact text "1"; any other value,
                    // including "true", gives "No".
                    strexcelWsColName = dvgstn[i]["itcClaimFlag"].ToString() == "1" ? "Yes" : "No";
                    print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                }

                if (_dsDetail.Tables[0].Columns.Contains("periodOfClaim"))
                {
                    strws1 = "P" + rrr.ToString();
                    strexcelWsColName = getMonthYearL2(dvgstn[i]["periodOfClaim"].ToString());
                    print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                }

                if (_dsDetail.Tables[0].Columns.Contains("defClaimChgReason"))
                {
                    strws1 = "Q" + rrr.ToString();
                    strexcelWsColName = dvgstn[i]["defClaimChgReason"].ToString();
                    print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                }

                // Colours A–Q with the record colour first, then recolours A–E, so the later call
                // wins for those five cells.
                book.Worksheets[sheetno].Range[rrr, 1, rrr, 17].Interior.Color = colGridAsperRecord;
                book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Interior.Color = colGridAsperGSTR;
                book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Font.Color = System.Drawing.Color.Black;
                // Clears the paired-row values again just before the lookup. If no paired row is
                // found, all stay zero and b03inum stays empty, which skips the difference block
                // below.
                totcessB03 = totsgstB03 = totcgstB03 = totigstB03 = totigstTxvalB03 = 0;
                totB03_val = 0;
                // The lookup runs only for sections other than "P1" and only when both ids are
                // non-blank after trimming.
                if (dvMain[j]["id"].ToString() != "P1" && b2bAvailable.Trim() != "" && b03Available.Trim() != "")
                {
                    // Looks for the row in dv1 whose ids are crossed with this row's: dv1's
                    // MATCHIDENTITY_ID must equal this row's IDENTITY_ID and dv1's IDENTITY_ID
                    // this row's MATCHIDENTITY_ID, limited to source 'soft'. The ids are inserted
                    // unquoted, so the comparison is numeric. The filter stays on dv1 after this
                    // method returns.
                    dv1.RowFilter = "source='soft' and  MATCHIDENTITY_ID = " + b2bAvailable + " and IDENTITY_ID = " + b03Available;
                    // Only the first filtered row, dv1[0], is used if several rows satisfy the
                    // filter.
                    if (dv1.Count > 0)
                    {
                        strws1 = "R" + rrr.ToString();
                        strexcelWsColName = Return_MonName2A2B(Convert.ToInt16(dv1[0]["swperiod"].ToString())) + "," + dv1[0]["source_year"].ToString();
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                        // Unlike the first side, the paired side with flag false reads notenum and
                        // notedt with no column check, so dv1 must carry those columns for note
                        // sections.
                        if (flag)
                        {
                            strws1 = "S" + rrr.ToString();
                            strexcelWsColName = dv1[0]["inum"].ToString();
                            b03inum = dv1[0]["inum"].ToString();
                            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                            strws1 = "T" + rrr.ToString();
                            strexcelWsColName = dv1[0]["idt"].ToString();
                            b03idt = dv1[0]["idt"].ToString();
                            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                        }
                        else
                        {
                            strws1 = "S" + rrr.ToString();
                            strexcelWsColName = dv1[0]["notenum"].ToString();
                            b03inum = dv1[0]["notenum"].ToString();
                            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);

                            strws1 = "T" + rrr.ToString();
                            strexcelWsColName = dv1[0]["notedt"].ToString();
                            b03idt = dv1[0]["notedt"].ToString();
                            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                        }
                        // Columns U–X are addressed in lowercase here; the other paired-side
                        // columns use uppercase.
                        strws1 = "u" + rrr.ToString();
                        strexcelWsColName = dv1[0]["val"].ToString();

                        totB03_val = CDec(strexcelWsColName); print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);

                        strws1 = "v" + rrr.ToString();
                        strexcelWsColName = dv1[0]["txval"].ToString();
                        // Same pattern as the first side: the running paired total for the totals
                        // row, and the current paired value for the differences.
                        totB03_Txval = totB03_Txval + CDec(strexcelWsColName);
                        totigstTxvalB03 = CDec(strexcelWsColName);
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);
                        strws1 = "w" + rrr.ToString();
                        strexcelWsColName = dv1[0]["iamt"].ToString();
                        totB03_igst = totB03_igst + CDec(strexcelWsColName);
                        totigstB03 = CDec(strexcelWsColName);
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);
                        strws1 = "x" + rrr.ToString();
                        strexcelWsColName = dv1[0]["camt"].ToString();
                        totB03_cgst = totB03_cgst + CDec(strexcelWsColName);
                        totcgstB03 = CDec(strexcelWsColName);
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);
                        strws1 = "Y" + rrr.ToString();
                        strexcelWsColName = dv1[0]["samt"].ToString();
                        totB03_sgst = totB03_sgst + CDec(strexcelWsColName);
                        totsgstB03 = CDec(strexcelWsColName);
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);
                        strws1 = "Z" + rrr.ToString();
                        strexcelWsColName = dv1[0]["csamt"].ToString(); totB03cess = totB03cess + CDec(strexcelWsColName); totcessB03 = CDec(strexcelWsColName);
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);

                        strws1 = "AA" + rrr.ToString();
                        strexcelWsColName = dv1[0]["jsonnature"].ToString();
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);

                        if (_dsDetail.Tables[0].Columns.Contains("itcClaimFlag"))
                        {
                            strws1 = "AB" + rrr.ToString();
                            // On the paired side the flag reads as "Yes" when its text,
                            // lowercased, is "true", so a value of "1" here gives "No".
                            strexcelWsColName = dv1[0]["itcClaimFlag"].ToString().ToLower() == "true" ? "Yes" : "No";
                            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                        }

                        if (_dsDetail.Tables[0].Columns.Contains("periodOfClaim"))
                        {
                            // Sets the page-level GlobalIsoptQtr to 0 right before formatting the
                            // paired row's claim period. The assignment stays in effect for later
                            // rows and later calls, including the first-side getMonthYearL2 call
                            // of the next row.
                            GlobalIsoptQtr = 0;
                            strws1 = "AC" + rrr.ToString();
                            strexcelWsColName = getMonthYearL2(dv1[0]["periodOfClaim"].ToString());
                            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);

                        }

                        if (_dsDetail.Tables[0].Columns.Contains("defClaimChgReason"))
                        {
                            strws1 = "AD" + rrr.ToString();
                            strexcelWsColName = dv1[0]["defClaimChgReason"].ToString();
                            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                        }


                        // Columns 18–30 are R–AD, the block written for the paired row, and are
                        // coloured only when a paired row was found.
                        book.Worksheets[sheetno].Range[rrr, 18, rrr, 30].Interior.Color = colGridAsperGSTR;
                    }

                }
                // Differences are computed only when a paired row supplied at least one positive
                // amount or a non-blank document number. An unmatched row, or a paired row with
                // all amounts zero or negative and a blank number, gets no difference cells.
                if (totigstB03 > 0 || totcgstB03 > 0 || totsgstB03 > 0 || totcessB03 > 0 || totigstTxvalB03 > 0 || totB03_val > 0 || b03inum.Trim() != "")
                {
                    // Each difference is first side minus paired side. For example, a taxable
                    // value of 1000 against a paired 950 gives r4 = 50, shown as "50.00" in AH.
                    r5 = totval - totB03_val;
                    r4 = totigstTxval - totigstTxvalB03;
                    r3 = totigst - totigstB03;
                    r2 = totcgst - totcgstB03;
                    r1 = totsgst - totsgstB03;
                    r6 = totTAXcess - totcessB03;
                    // The difference block is written only when at least one amount differs or the
                    // trimmed number or date text differs; a row that matches exactly leaves AE–AL
                    // empty.
                    if (r5 != 0 || r4 != 0 || r3 != 0 || r2 != 0 || r1 != 0 || r6 != 0 || b03inum.Trim() != bookinvno.Trim() || b03idt.Trim() != booktrandt.Trim())
                    {

                        // Number and date are compared as trimmed strings, so "INV-1" and "inv-1",
                        // or two spellings of the same date, count as a mismatch.
                        if (b03inum.Trim() != bookinvno.Trim())
                        {
                            strws1 = "AE" + rrr.ToString();
                            strexcelWsColName = "Mismatch";
                            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, true, sheetno);
                        }
                        if (b03idt.Trim() != booktrandt.Trim())
                        {
                            strws1 = "AF" + rrr.ToString();
                            strexcelWsColName = "Mismatch";
                            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, true, sheetno);
                        }

                        // The "####0.00" format gives two decimals with no thousands separator, so
                        // 1234.5 becomes "1234.50" and -12 becomes "-12.00".
                        strws1 = "AG" + rrr.ToString();
                        strexcelWsColName = r5.ToString("####0.00");
                        // A difference that rounds to "0.00" is written as an empty cell, so only
                        // the amounts that actually differ show a number.
                        if (strexcelWsColName.Trim() == "0.00") strexcelWsColName = "";
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
                        strws1 = "AH" + rrr.ToString();
                        strexcelWsColName = r4.ToString("####0.00");
                        if (strexcelWsColName.Trim() == "0.00") strexcelWsColName = "";
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
                        strws1 = "AI" + rrr.ToString();
                        strexcelWsColName = r3.ToString("####0.00");
                        if (strexcelWsColName.Trim() == "0.00") strexcelWsColName = "";
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
                        strws1 = "AJ" + rrr.ToString();
                        strexcelWsColName = r2.ToString("####0.00");
                        if (strexcelWsColName.Trim() == "0.00") strexcelWsColName = "";
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
                        strws1 = "AK" + rrr.ToString();
                        strexcelWsColName = r1.ToString("####0.00");
                        if (strexcelWsColName.Trim() == "0.00") strexcelWsColName = "";
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
                        strws1 = "AL" + rrr.ToString();
                        strexcelWsColName = r6.ToString("####0.00");
                        if (strexcelWsColName.Trim() == "0.00") strexcelWsColName = "";
                        print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
                        // Columns 31–38 are AE–AL: the mismatch flags and the six differences are
                        // shown in red on the difference colour.
                        book.Worksheets[sheetno].Range[rrr, 31, rrr, 38].Font.Color = System.Drawing.Color.Red;

                        book.Worksheets[sheetno].Range[rrr, 31, rrr, 38].Interior.Color = colGridDiff;

                    }
                }

        }
        // Moves to the row right below the last detail row. rrr stays there even when no totals
        // are written, so the next section starts after a blank row.
        rrr = rrr + 1;
        // Totals are written only when at least one running total is positive; if every total is
        // zero or negative, the row is left empty.
        if (totTxval > 0 || tototigst > 0 || tototcgst > 0 || tototsgst > 0 || tototcess > 0 || totB03_Txval > 0 || totB03_igst > 0 || totB03_cgst > 0 || totB03_sgst > 0 || totB03cess > 0)
        {
            // The label goes in H, so the document value column (H) and the paired value (U) get
            // no total; only I–M and V–Z are summed.
            strws1 = "H" + rrr.ToString();
            strexcelWsColName = "Total";
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, true, sheetno);

            strws1 = "I" + rrr.ToString();
            strexcelWsColName = totTxval.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
            strws1 = "J" + rrr.ToString();
            strexcelWsColName = tototigst.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
            strws1 = "K" + rrr.ToString();
            strexcelWsColName = tototcgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
            strws1 = "L" + rrr.ToString();
            strexcelWsColName = tototsgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
            strws1 = "M" + rrr.ToString();
            strexcelWsColName = tototcess.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);

            // Paired-side totals go under V–Z, in line with the paired taxable value and tax
            // columns of the detail rows.
            strws1 = "V" + rrr.ToString();
            strexcelWsColName = totB03_Txval.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
            strws1 = "W" + rrr.ToString();
            strexcelWsColName = totB03_igst.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
            strws1 = "X" + rrr.ToString();
            strexcelWsColName = totB03_cgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
            strws1 = "Y" + rrr.ToString();
            strexcelWsColName = totB03_sgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
            strws1 = "Z" + rrr.ToString();
            strexcelWsColName = totB03cess.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
        }
    }

    /// <summary>
    /// Writes the same A–Q layout as the p18 method for each dvgstn row but never reads the
    /// identity columns, never touches dv1 and writes no differences. Totals cover only I–M. The
    /// parameters colGridDiff and dv1 are accepted but not used here.
    /// </summary>
    private void print_Comapre_3B_2b_booksDetails_InvoiceNote_p20(bool flag, ref IWorkbook book, ref int sheetno, ref int rrr, System.Data.DataView dvgstn, System.Data.DataView dvMain, int j, System.Drawing.Color colHeadAsperGSTR, System.Drawing.Color colGridAsperRecord, System.Drawing.Color colGridAsperGSTR, System.Drawing.Color colGridDiff, System.Data.DataSet _dsDetail, System.Data.DataView dv1)
    {
        decimal tototigst, tototcgst, tototsgst, tototcess, totTxval;
        tototigst = tototcgst = tototsgst = tototcess = totTxval = 0;
        int sno = 0;

        int i = 0;
        string strws1, strexcelWsColName = "";

        // As in p18, an empty dvgstn still moves rrr down by one for the totals row.
        for (i = 0; i < dvgstn.Count; i++)
        {
            sno = sno + 1;
            rrr = rrr + 1;

            strws1 = "A" + rrr.ToString();
            strexcelWsColName = sno.ToString();
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
            strws1 = "B" + rrr.ToString();
            strexcelWsColName = "Match";
            // Same section-id-to-label mapping as in p18, so both layouts show the same column B
            // status for a given id.
            if (dvMain[j]["id"].ToString() == "P19" || dvMain[j]["id"].ToString() == "P5" || dvMain[j]["id"].ToString() == "P16" || dvMain[j]["id"].ToString() == "P10" || dvMain[j]["id"].ToString() == "P23")
                strexcelWsColName = "Partially Match";
            else if (dvMain[j]["id"].ToString() == "P11")
                strexcelWsColName = "Current Period Unreconciled ITC";
            else if (dvMain[j]["id"].ToString() == "P20")
                strexcelWsColName = "Not Reflect in 2B in any period";
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
            strws1 = "C" + rrr.ToString();
            strexcelWsColName = dvgstn[i]["ctin"].ToString();
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
            strws1 = "D" + rrr.ToString();
            strexcelWsColName = dvgstn[i]["trdnm"].ToString();
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
            strws1 = "E" + rrr.ToString();
            strexcelWsColName = Return_MonName2A2B(Convert.ToInt16(dvgstn[i]["swperiod"].ToString())) + "," + dvgstn[i]["source_year"].ToString();
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);

            book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Interior.Color = colHeadAsperGSTR;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Font.Color = System.Drawing.Color.White;
            // flag true takes inum/idt; otherwise notenum/notedt are used when the first table of
            // _dsDetail has them, else inum/idt.
            if (flag)
            {
                strws1 = "F" + rrr.ToString();
                strexcelWsColName = dvgstn[i]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                strws1 = "G" + rrr.ToString();
                strexcelWsColName = dvgstn[i]["idt"].ToString();
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
            }
            else
            {

                if (_dsDetail.Tables[0].Columns.Contains("notenum"))
                {
                    strws1 = "F" + rrr.ToString();
                    strexcelWsColName = dvgstn[i]["notenum"].ToString();
                    print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                }
                else
                {
                    strws1 = "F" + rrr.ToString();
                    strexcelWsColName = dvgstn[i]["inum"].ToString();
                    print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                }
                if (_dsDetail.Tables[0].Columns.Contains("notedt"))
                {
                    strws1 = "G" + rrr.ToString();
                    strexcelWsColName = dvgstn[i]["notedt"].ToString();
                    print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                }
                else
                {
                    strws1 = "G" + rrr.ToString();
                    strexcelWsColName = dvgstn[i]["idt"].ToString();
                    print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
                }
            }
            strws1 = "H" + rrr.ToString();
            // The document value in H is printed but not totalled, matching the p18 totals row.
            strexcelWsColName = dvgstn[i]["val"].ToString(); print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);

            strws1 = "I" + rrr.ToString();
            // Only running totals are kept here, because this layout compares no rows and needs no
            // per-row values.
            strexcelWsColName = dvgstn[i]["txval"].ToString(); totTxval = totTxval + CDec(strexcelWsColName);
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);
            strws1 = "J" + rrr.ToString();
            strexcelWsColName = dvgstn[i]["iamt"].ToString(); tototigst = tototigst + CDec(strexcelWsColName);
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);
            strws1 = "K" + rrr.ToString();
            strexcelWsColName = dvgstn[i]["camt"].ToString(); tototcgst = tototcgst + CDec(strexcelWsColName);
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);
            strws1 = "L" + rrr.ToString();
            strexcelWsColName = dvgstn[i]["samt"].ToString(); tototsgst = tototsgst + CDec(strexcelWsColName);
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);
            strws1 = "M" + rrr.ToString();
            strexcelWsColName = dvgstn[i]["csamt"].ToString(); tototcess = tototcess + CDec(strexcelWsColName);
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, false, sheetno);
            strws1 = "N" + rrr.ToString();
            strexcelWsColName = dvgstn[i]["jsonnature"].ToString();
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);

            if (_dsDetail.Tables[0].Columns.Contains("itcClaimFlag"))
            {
                strws1 = "O" + rrr.ToString();
                // "Yes" only for the exact text "1", as on the first side of p18.
                strexcelWsColName = dvgstn[i]["itcClaimFlag"].ToString() == "1" ? "Yes" : "No";
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
            }

            if (_dsDetail.Tables[0].Columns.Contains("periodOfClaim"))
            {
                strws1 = "P" + rrr.ToString();
                strexcelWsColName = getMonthYearL2(dvgstn[i]["periodOfClaim"].ToString());
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
            }

            if (_dsDetail.Tables[0].Columns.Contains("defClaimChgReason"))
            {
                strws1 = "Q" + rrr.ToString();
                strexcelWsColName = dvgstn[i]["defClaimChgReason"].ToString();
                print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, false, sheetno);
            }

            // Columns 1–17 (A–Q) get the record colour, then A–E are recoloured and their font set
            // to black.
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 17].Interior.Color = colGridAsperRecord;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Interior.Color = colGridAsperGSTR;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, 5].Font.Color = System.Drawing.Color.Black;
        }
        // rrr ends on the totals row, whether or not anything is written there.
        rrr = rrr + 1;
        // Skipped when all five totals are zero or negative, leaving the row blank.
        if (totTxval > 0 || tototigst > 0 || tototcgst > 0 || tototsgst > 0 || tototcess > 0)
        {
            strws1 = "H" + rrr.ToString();
            strexcelWsColName = "Total";
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 0, true, sheetno);

            // Each total uses the "####0.00" format, so 5000 appears as "5000.00" under I.
            strws1 = "I" + rrr.ToString();
            strexcelWsColName = totTxval.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
            strws1 = "J" + rrr.ToString();
            strexcelWsColName = tototigst.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
            strws1 = "K" + rrr.ToString();
            strexcelWsColName = tototcgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
            strws1 = "L" + rrr.ToString();
            strexcelWsColName = tototsgst.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
            strws1 = "M" + rrr.ToString();
            strexcelWsColName = tototcess.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, strws1, strexcelWsColName, 1, true, sheetno);
        }
    }
}
