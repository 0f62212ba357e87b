/*
 * Fills an annual-turnover workbook one tax rate at a time. Each print method loads a DataTable
 * for one schedule and period, picks a worksheet from period and year, maps each row's rate to a
 * fixed spreadsheet row, and writes that row's amounts into fixed columns.
 * print_AnnualTurnOverView_RatewiseNEw places rows with getRownoRatewiseNew, which reads the year
 * from the shared queryParams field, so that field must be filled before the call.
 * print_AnnualTurnOverView_Ratewise uses getRownoRatewise, which takes no filter. Both printers
 * skip any rate that has no mapped row, and both send the nil schedule to a few fixed rows instead
 * of mapping by rate.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using NativeExcel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections.Specialized;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Request parameters read by getRownoRatewiseNew. Its "year" entry decides which row layout is
    /// used. int.Parse throws when that entry is absent or is not a whole number.
    /// </summary>
    NameValueCollection queryParams;
    /// <summary>
    /// Maps a tax rate to a worksheet row for one schedule and filter pair, and returns 0 when no
    /// block matches. Each pair owns a block of consecutive rows in ascending rate order. The 2017
    /// layout has eight rates. Every other year adds a 1.5 row after 0.25, which lengthens each
    /// block to nine rows and moves later blocks down. Both text inputs are trimmed and
    /// lower-cased, so " B2B " and "b2b" select the same block.
    /// </summary>
    private int getRownoRatewiseNew(decimal nnRate, string schedule, string filter)
    {

            // Only the exact year 2017 takes the eight-row layout. Any other year, earlier or
            // later, takes the nine-row layout. A missing or non-numeric year stops the export
            // here with an exception rather than returning 0.
            int YR = int.Parse(queryParams["year"]);
            // Stays 0 when the schedule, filter or rate fits no block. The printers test for rowno
            // > 0, so 0 means "do not write".
            int rowno = 0;
            // The ifs are not chained with else. This works because each schedule and filter test
            // excludes the others, and within a block at most one rate test can hold, so rowno is
            // set at most once.
            if (schedule.Trim().ToLower() == "b2b" && filter.Trim().ToLower() == "b2b-only")
            {
                if (YR == 2017)
                {
                    // Whole rates are compared as decimals, so scale does not matter: 5, 5.0 and
                    // 5.00 all equal 5 and land on row 10 here.
                    if (nnRate == 0) rowno = 6;
                    // Fractional rates are compared by their printed text instead. A decimal keeps
                    // its scale when printed, so 0.1 prints "0.1" and 0.10 prints "0.10", which is
                    // why both spellings are listed. For 0.25, only the two-decimal form is
                    // accepted.
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 7;
                    if (nnRate.ToString() == "0.25") rowno = 8;
                    // The 2017 layout has no 1.5 row, so in 2017 a 1.5 rate falls through with
                    // rowno 0, and 3 follows 0.25 directly.
                    if (nnRate == 3) rowno = 9;
                    if (nnRate == 5) rowno = 10;
                    if (nnRate == 12) rowno = 11;
                    if (nnRate == 18) rowno = 12;
                    if (nnRate == 28) rowno = 13;
                }
                else
                {
                    // The nine-row layout uses the same rates plus 1.5 in fourth place. Example:
                    // schedule "b2b", filter "b2b-only", year 2019 and rate 1.50 prints "1.50",
                    // matches the test below and gives row 9. Rate 28 gives row 14.
                    if (nnRate == 0) rowno = 6;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 7;
                    if (nnRate.ToString() == "0.25") rowno = 8;
                    if (nnRate.ToString() == "1.5" || nnRate.ToString() == "1.50") rowno = 9;
                    if (nnRate == 3) rowno = 10;
                    if (nnRate == 5) rowno = 11;
                    if (nnRate == 12) rowno = 12;
                    if (nnRate == 18) rowno = 13;
                    if (nnRate == 28) rowno = 14;
                }
            }
            // Two rows separate this block from the b2b-only block: rows 14-15 in 2017 and rows
            // 15-16 in other years. So the block starts at 16 in 2017 and at 17 otherwise.
            if (schedule.Trim().ToLower() == "b2b" && filter.Trim().ToLower() == "b2b-rcm")
            {
                if (YR == 2017)
                {
                    if (nnRate == 0) rowno = 16;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 17;
                    if (nnRate.ToString() == "0.25") rowno = 18;
                    if (nnRate == 3) rowno = 19;
                    if (nnRate == 5) rowno = 20;
                    if (nnRate == 12) rowno = 21;
                    if (nnRate == 18) rowno = 22;
                    if (nnRate == 28) rowno = 23;
                }
                else
                {
                    if (nnRate == 0) rowno = 17;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 18;
                    if (nnRate.ToString() == "0.25") rowno = 19;
                    if (nnRate.ToString() == "1.5" || nnRate.ToString() == "1.50") rowno = 20;
                    if (nnRate == 3) rowno = 21;
                    if (nnRate == 5) rowno = 22;
                    if (nnRate == 12) rowno = 23;
                    if (nnRate == 18) rowno = 24;
                    if (nnRate == 28) rowno = 25;
                }
            }
            // b2cs, b2cl and at test only the schedule, so any filter value reaches their blocks.
            if (schedule.Trim().ToLower() == "b2cs")
            {
                if (YR == 2017)
                {
                    if (nnRate == 0) rowno = 26;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 27;
                    if (nnRate.ToString() == "0.25") rowno = 28;
                    if (nnRate == 3) rowno = 29;
                    if (nnRate == 5) rowno = 30;
                    if (nnRate == 12) rowno = 31;
                    if (nnRate == 18) rowno = 32;
                    if (nnRate == 28) rowno = 33;
                }
                else
                {
                    if (nnRate == 0) rowno = 28;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 29;
                    if (nnRate.ToString() == "0.25") rowno = 30;
                    if (nnRate.ToString() == "1.5" || nnRate.ToString() == "1.50") rowno = 31;
                    if (nnRate == 3) rowno = 32;
                    if (nnRate == 5) rowno = 33;
                    if (nnRate == 12) rowno = 34;
                    if (nnRate == 18) rowno = 35;
                    if (nnRate == 28) rowno = 36;
                }
            }
            if (schedule.Trim().ToLower() == "b2cl")
            {
                if (YR == 2017)
                {
                    if (nnRate == 0) rowno = 36;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 37;
                    if (nnRate.ToString() == "0.25") rowno = 38;
                    if (nnRate == 3) rowno = 39;
                    if (nnRate == 5) rowno = 40;
                    if (nnRate == 12) rowno = 41;
                    if (nnRate == 18) rowno = 42;
                    if (nnRate == 28) rowno = 43;
                }
                else
                {
                    if (nnRate == 0) rowno = 39;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 40;
                    if (nnRate.ToString() == "0.25") rowno = 41;
                    if (nnRate.ToString() == "1.5" || nnRate.ToString() == "1.50") rowno = 42;
                    if (nnRate == 3) rowno = 43;
                    if (nnRate == 5) rowno = 44;
                    if (nnRate == 12) rowno = 45;
                    if (nnRate == 18) rowno = 46;
                    if (nnRate == 28) rowno = 47;
                }
            }
            // exp-wpt and exp-wopt share the same rate list but have separate rows. A schedule of
            // "exp" with any other filter returns 0.
            if (schedule.Trim().ToLower() == "exp" && filter.Trim().ToLower() == "exp-wpt")
            {
                if (YR == 2017)
                {
                    if (nnRate == 0) rowno = 46;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 47;
                    if (nnRate.ToString() == "0.25") rowno = 48;
                    if (nnRate == 3) rowno = 49;
                    if (nnRate == 5) rowno = 50;
                    if (nnRate == 12) rowno = 51;
                    if (nnRate == 18) rowno = 52;
                    if (nnRate == 28) rowno = 53;
                }
                else
                {
                    if (nnRate == 0) rowno = 50;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 51;
                    if (nnRate.ToString() == "0.25") rowno = 52;
                    if (nnRate.ToString() == "1.5" || nnRate.ToString() == "1.50") rowno = 53;
                    if (nnRate == 3) rowno = 54;
                    if (nnRate == 5) rowno = 55;
                    if (nnRate == 12) rowno = 56;
                    if (nnRate == 18) rowno = 57;
                    if (nnRate == 28) rowno = 58;
                }
            }
            if (schedule.Trim().ToLower() == "exp" && filter.Trim().ToLower() == "exp-wopt")
            {
                if (YR == 2017)
                {
                    if (nnRate == 0) rowno = 56;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 57;
                    if (nnRate.ToString() == "0.25") rowno = 58;
                    if (nnRate == 3) rowno = 59;
                    if (nnRate == 5) rowno = 60;
                    if (nnRate == 12) rowno = 61;
                    if (nnRate == 18) rowno = 62;
                    if (nnRate == 28) rowno = 63;
                }
                else
                {
                    if (nnRate == 0) rowno = 61;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 62;
                    if (nnRate.ToString() == "0.25") rowno = 63;
                    if (nnRate.ToString() == "1.5" || nnRate.ToString() == "1.50") rowno = 64;
                    if (nnRate == 3) rowno = 65;
                    if (nnRate == 5) rowno = 66;
                    if (nnRate == 12) rowno = 67;
                    if (nnRate == 18) rowno = 68;
                    if (nnRate == 28) rowno = 69;
                }
            }
            // The sez-wpt, sez-wopt and eou filters sit under the "b2b" schedule, so they are
            // reached only when the schedule is "b2b".
            if (schedule.Trim().ToLower() == "b2b" && filter.Trim().ToLower() == "sez-wpt")
            {
                if (YR == 2017)
                {
                    if (nnRate == 0) rowno = 66;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 67;
                    if (nnRate.ToString() == "0.25") rowno = 68;
                    if (nnRate == 3) rowno = 69;
                    if (nnRate == 5) rowno = 70;
                    if (nnRate == 12) rowno = 71;
                    if (nnRate == 18) rowno = 72;
                    if (nnRate == 28) rowno = 73;
                }
                else
                {
                    if (nnRate == 0) rowno = 72;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 73;
                    if (nnRate.ToString() == "0.25") rowno = 74;
                    if (nnRate.ToString() == "1.5" || nnRate.ToString() == "1.50") rowno = 75;
                    if (nnRate == 3) rowno = 76;
                    if (nnRate == 5) rowno = 77;
                    if (nnRate == 12) rowno = 78;
                    if (nnRate == 18) rowno = 79;
                    if (nnRate == 28) rowno = 80;
                }
            }
            if (schedule.Trim().ToLower() == "b2b" && filter.Trim().ToLower() == "sez-wopt")
            {
                if (YR == 2017)
                {
                    if (nnRate == 0) rowno = 76;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 77;
                    if (nnRate.ToString() == "0.25") rowno = 78;
                    if (nnRate == 3) rowno = 79;
                    if (nnRate == 5) rowno = 80;
                    if (nnRate == 12) rowno = 81;
                    if (nnRate == 18) rowno = 82;
                    if (nnRate == 28) rowno = 83;
                }
                else
                {
                    if (nnRate == 0) rowno = 83;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 84;
                    if (nnRate.ToString() == "0.25") rowno = 85;
                    if (nnRate.ToString() == "1.5" || nnRate.ToString() == "1.50") rowno = 86;
                    if (nnRate == 3) rowno = 87;
                    if (nnRate == 5) rowno = 88;
                    if (nnRate == 12) rowno = 89;
                    if (nnRate == 18) rowno = 90;
                    if (nnRate == 28) rowno = 91;
                }
            }
            if (schedule.Trim().ToLower() == "b2b" && filter.Trim().ToLower() == "eou")
            {
                if (YR == 2017)
                {
                    if (nnRate == 0) rowno = 86;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 87;
                    if (nnRate.ToString() == "0.25") rowno = 88;
                    if (nnRate == 3) rowno = 89;
                    if (nnRate == 5) rowno = 90;
                    if (nnRate == 12) rowno = 91;
                    if (nnRate == 18) rowno = 92;
                    if (nnRate == 28) rowno = 93;
                }
                else
                {
                    if (nnRate == 0) rowno = 94;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 95;
                    if (nnRate.ToString() == "0.25") rowno = 96;
                    if (nnRate.ToString() == "1.5" || nnRate.ToString() == "1.50") rowno = 97;
                    if (nnRate == 3) rowno = 98;
                    if (nnRate == 5) rowno = 99;
                    if (nnRate == 12) rowno = 100;
                    if (nnRate == 18) rowno = 101;
                    if (nnRate == 28) rowno = 102;
                }
            }
            // This block needs both schedule and filter to be "cdnr". Its 2017 rows are 103-110.
            if (schedule.Trim().ToLower() == "cdnr" && filter.Trim().ToLower() == "cdnr")
            {
                if (YR == 2017)
                {
                    if (nnRate == 0) rowno = 103;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 104;
                    if (nnRate.ToString() == "0.25") rowno = 105;
                    if (nnRate == 3) rowno = 106;
                    if (nnRate == 5) rowno = 107;
                    if (nnRate == 12) rowno = 108;
                    if (nnRate == 18) rowno = 109;
                    if (nnRate == 28) rowno = 110;
                }
                else
                {
                    if (nnRate == 0) rowno = 112;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 113;
                    if (nnRate.ToString() == "0.25") rowno = 114;
                    if (nnRate.ToString() == "1.5" || nnRate.ToString() == "1.50") rowno = 115;
                    if (nnRate == 3) rowno = 116;
                    if (nnRate == 5) rowno = 117;
                    if (nnRate == 12) rowno = 118;
                    if (nnRate == 18) rowno = 119;
                    if (nnRate == 28) rowno = 120;
                }
            }
            // Each of the three cdnur filters has its own block. In 2017, cdnur-b2cl uses rows
            // 113-120, cdnur-exp-wpt uses 123-130 and cdnur-exp-wopt uses 133-140.
            if (schedule.Trim().ToLower() == "cdnur" && filter.Trim().ToLower() == "cdnur-b2cl")
            {
                if (YR == 2017)
                {
                    if (nnRate == 0) rowno = 113;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 114;
                    if (nnRate.ToString() == "0.25") rowno = 115;
                    if (nnRate == 3) rowno = 116;
                    if (nnRate == 5) rowno = 117;
                    if (nnRate == 12) rowno = 118;
                    if (nnRate == 18) rowno = 119;
                    if (nnRate == 28) rowno = 120;
                }
                else
                {
                    if (nnRate == 0) rowno = 123;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 124;
                    if (nnRate.ToString() == "0.25") rowno = 125;
                    if (nnRate.ToString() == "1.5" || nnRate.ToString() == "1.50") rowno = 126;
                    if (nnRate == 3) rowno = 127;
                    if (nnRate == 5) rowno = 128;
                    if (nnRate == 12) rowno = 129;
                    if (nnRate == 18) rowno = 130;
                    if (nnRate == 28) rowno = 131;
                }
            }
            if (schedule.Trim().ToLower() == "cdnur" && filter.Trim().ToLower() == "cdnur-exp-wpt")
            {
                if (YR == 2017)
                {
                    if (nnRate == 0) rowno = 123;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 124;
                    if (nnRate.ToString() == "0.25") rowno = 125;
                    if (nnRate == 3) rowno = 126;
                    if (nnRate == 5) rowno = 127;
                    if (nnRate == 12) rowno = 128;
                    if (nnRate == 18) rowno = 129;
                    if (nnRate == 28) rowno = 130;
                }
                else
                {
                    if (nnRate == 0) rowno = 134;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 135;
                    if (nnRate.ToString() == "0.25") rowno = 136;
                    if (nnRate.ToString() == "1.5" || nnRate.ToString() == "1.50") rowno = 137;
                    if (nnRate == 3) rowno = 138;
                    if (nnRate == 5) rowno = 139;
                    if (nnRate == 12) rowno = 140;
                    if (nnRate == 18) rowno = 141;
                    if (nnRate == 28) rowno = 142;
                }
            }
            if (schedule.Trim().ToLower() == "cdnur" && filter.Trim().ToLower() == "cdnur-exp-wopt")
            {
                if (YR == 2017)
                {
                    if (nnRate == 0) rowno = 133;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 134;
                    if (nnRate.ToString() == "0.25") rowno = 135;
                    if (nnRate == 3) rowno = 136;
                    if (nnRate == 5) rowno = 137;
                    if (nnRate == 12) rowno = 138;
                    if (nnRate == 18) rowno = 139;
                    if (nnRate == 28) rowno = 140;
                }
                else
                {
                    if (nnRate == 0) rowno = 145;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 146;
                    if (nnRate.ToString() == "0.25") rowno = 147;
                    if (nnRate.ToString() == "1.5" || nnRate.ToString() == "1.50") rowno = 148;
                    if (nnRate == 3) rowno = 149;
                    if (nnRate == 5) rowno = 150;
                    if (nnRate == 12) rowno = 151;
                    if (nnRate == 18) rowno = 152;
                    if (nnRate == 28) rowno = 153;
                }
            }
            // Like b2cs, this block ignores the filter. Its rows are 156-163 in 2017 and 170-178
            // otherwise, the highest in either layout.
            if (schedule.Trim().ToLower() == "at")
            {
                if (YR == 2017)
                {
                    if (nnRate == 0) rowno = 156;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 157;
                    if (nnRate.ToString() == "0.25") rowno = 158;
                    if (nnRate == 3) rowno = 159;
                    if (nnRate == 5) rowno = 160;
                    if (nnRate == 12) rowno = 161;
                    if (nnRate == 18) rowno = 162;
                    if (nnRate == 28) rowno = 163;
                }
                else
                {
                    if (nnRate == 0) rowno = 170;
                    if (nnRate.ToString() == "0.1" || nnRate.ToString() == "0.10") rowno = 171;
                    if (nnRate.ToString() == "0.25") rowno = 172;
                    if (nnRate.ToString() == "1.5" || nnRate.ToString() == "1.50") rowno = 173;
                    if (nnRate == 3) rowno = 174;
                    if (nnRate == 5) rowno = 175;
                    if (nnRate == 12) rowno = 176;
                    if (nnRate == 18) rowno = 177;
                    if (nnRate == 28) rowno = 178;
                }
            }
            // A row is returned only for a rate that exactly matches a listed value. For example,
            // 7.5 or 40 returns 0.
            return rowno;
    }
    /// <summary>
    /// Writes one schedule's amounts for a period into the workbook. Rows come from
    /// getRownoRatewise, and the columns written depend on the schedule. The nil schedule writes to
    /// rows 45-47 instead. The book is passed by ref, but only its cell values change.
    /// </summary>
    private void print_AnnualTurnOverView_Ratewise(ref IWorkbook book, string schedule, string period, int year)
    {
        decimal rate = 0;
        // The year argument affects only the sheet index. Row placement here depends only on rate
        // and schedule.
        DataTable dt = getAnnualTurnOverDataRateWise(schedule, period);
        int sheetno = getSheetnoRatewise(period, year);
        int n = 0;
        decimal bvalue = 0;
        int rowno = 0;
        string location_range;
        // The schedule is trimmed and lower-cased, so "NIL" and " nil" also take the fixed-row
        // branch below.
        if (schedule.Trim().ToLower() != "nil")
        {
            n = 0;
            while (n < dt.Rows.Count - 1)
            {
                // Each amount passes through CDec in its string form. The columns read here must
                // exist in dt, or the DataRow indexer throws.
                rate = CDec(dt.Rows[n]["rate"].ToString());
                rowno = getRownoRatewise(rate, schedule);
                // Rates without a mapped row are skipped silently, so their amounts never reach
                // the sheet.
                if (rowno > 0)
                {
                    // Each cell address is a column letter followed by the row number. For
                    // example, row 12 gives C12, D12 and so on.
                    location_range = "C" + rowno.ToString();
                    bvalue = CDec(dt.Rows[n]["filed"].ToString());
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                    
                    location_range = "D" + rowno.ToString();
                    bvalue = CDec(dt.Rows[n]["preprd"].ToString());
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                    
                    // b2cs and at get a single E value, the sum of cpdmcy and cpdmny: values of
                    // 100 and 40 write 140 to E. Other schedules keep the two apart in F and G and
                    // put amddiff in E.
                    if (schedule.Trim().ToLower() == "b2cs" || schedule.Trim().ToLower() == "at")
                    {
                        location_range = "E" + rowno.ToString();
                        bvalue = CDec(dt.Rows[n]["cpdmcy"].ToString()) + CDec(dt.Rows[n]["cpdmny"].ToString());
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                    }
                    else
                    {
                        location_range = "E" + rowno.ToString();
                        bvalue = CDec(dt.Rows[n]["amddiff"].ToString());
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                        location_range = "F" + rowno.ToString();
                        bvalue = CDec(dt.Rows[n]["cpdmcy"].ToString());
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                        location_range = "G" + rowno.ToString();
                        bvalue = CDec(dt.Rows[n]["cpdmny"].ToString());
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                    }

                    location_range = "I" + rowno.ToString();
                    bvalue = CDec(dt.Rows[n]["books"].ToString());
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                }

                n = n + 1;
            }
        }
        else
        {
            n = 0;
            while (n < dt.Rows.Count - 1)
            {
                // Rows are classified by their itemtype text. The comparison ignores case but not
                // spaces, so "Nil Rated " with a trailing space matches nothing.
                string itemtype = dt.Rows[n]["itemtype"].ToString();
                if (itemtype.ToLower() == "Exempted".ToLower())
                {
                    location_range = "C45";
                    bvalue = CDec(dt.Rows[n]["filed"].ToString());
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;                    
                    location_range = "I45";
                    bvalue = CDec(dt.Rows[n]["books"].ToString());
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                }
                if (itemtype.ToLower() == "Nil Rated".ToLower())
                {
                    location_range = "C46";
                    bvalue = CDec(dt.Rows[n]["filed"].ToString());
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                    location_range = "I46";
                    bvalue = CDec(dt.Rows[n]["books"].ToString());
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                }
                if (itemtype.ToLower() == "Non-Gst".ToLower())
                {
                    location_range = "C47";
                    bvalue = CDec(dt.Rows[n]["filed"].ToString());
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                    location_range = "I47";
                    bvalue = CDec(dt.Rows[n]["books"].ToString());
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                }
                n = n + 1;
            }
        }
    }
    /// <summary>
    /// Loads data with the filter, places rows with getRownoRatewiseNew, and guards most column
    /// reads with Columns.Contains, so a missing column writes 0 instead of throwing. There are
    /// three paths: b2cs, other rated schedules, and nil with fixed rows 105-107.
    /// </summary>
    private void print_AnnualTurnOverView_RatewiseNEw(ref IWorkbook book, string schedule, string period, int year, string filter)
    {
        decimal rate = 0;
        // The year argument picks only the sheet. The row layout inside getRownoRatewiseNew
        // follows queryParams["year"], so sheet and rows draw on separate year sources.
        DataTable dt = getAnnualTurnOverDataRateWiseNew(schedule, period,filter);
        int sheetno = getSheetnoRatewise(period, year);
        int n = 0;
        decimal bvalue = 0;
        int rowno = 0;
        string location_range;
        // b2cs is handled apart from the other schedules because it writes a narrower set of
        // columns: C, E, H, K, L and N.
        if (schedule.Trim().ToLower() == "b2cs")
        {
            n = 0;
            while (n < dt.Rows.Count - 1)
            {
                rate = CDec(dt.Rows[n]["rate"].ToString());
                rowno = getRownoRatewiseNew(rate, schedule,filter);
                if (rowno > 0)
                {
                    location_range = "C" + rowno.ToString();
                    // A missing column still writes 0, so the cell is overwritten rather than
                    // keeping its earlier content.
                    if (dt.Columns.Contains("filed")) bvalue = CDec(dt.Rows[n]["filed"].ToString()); else bvalue = 0;
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                    location_range = "E" + rowno.ToString();
                    if (dt.Columns.Contains("total")) bvalue = CDec(dt.Rows[n]["total"].ToString()); else bvalue = 0;
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                    location_range = "H" + rowno.ToString();
                    // For b2cs, cpdmcy goes to H, whereas the general branch below writes it to G
                    // and writes amddiffcy-pd to H.
                    if (dt.Columns.Contains("cpdmcy")) bvalue = CDec(dt.Rows[n]["cpdmcy"].ToString()); else bvalue = 0;
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                    // K and L take amddiffny-pd and amddiffny-nd, the same columns the general
                    // branch uses.
                    location_range = "K" + rowno.ToString();
                    if (dt.Columns.Contains("amddiffny-pd")) bvalue = CDec(dt.Rows[n]["amddiffny-pd"].ToString()); else bvalue = 0;
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                    location_range = "L" + rowno.ToString();
                    if (dt.Columns.Contains("amddiffny-nd")) bvalue = CDec(dt.Rows[n]["amddiffny-nd"].ToString()); else bvalue = 0;
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                    location_range = "N" + rowno.ToString();
                    if (dt.Columns.Contains("books")) bvalue = CDec(dt.Rows[n]["books"].ToString()); else bvalue = 0;
                    book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                }

                n = n + 1;
            }
        }
        else
        {
            if (schedule.Trim().ToLower() != "nil")
            {
                n = 0;
                while (n < dt.Rows.Count - 1)
                {
                    rate = CDec(dt.Rows[n]["rate"].ToString());
                    rowno = getRownoRatewiseNew(rate, schedule, filter);
                    if (rowno > 0)
                    {
                        // Rated schedules other than b2cs fill C through L plus N. This method
                        // never writes column M.
                        location_range = "C" + rowno.ToString();
                        if (dt.Columns.Contains("filed")) bvalue = CDec(dt.Rows[n]["filed"].ToString()); else bvalue = 0;
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                        location_range = "D" + rowno.ToString();
                        // preprd-cy goes to D and preprd-py to F, with total between them in E.
                        if (dt.Columns.Contains("preprd-cy")) bvalue = CDec(dt.Rows[n]["preprd-cy"].ToString()); else bvalue = 0;
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                        location_range = "E" + rowno.ToString();
                        if (dt.Columns.Contains("total")) bvalue = CDec(dt.Rows[n]["total"].ToString()); else bvalue = 0;
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                        location_range = "F" + rowno.ToString();
                        if (dt.Columns.Contains("preprd-py")) bvalue = CDec(dt.Rows[n]["preprd-py"].ToString()); else bvalue = 0;
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                        location_range = "G" + rowno.ToString();
                        if (dt.Columns.Contains("cpdmcy")) bvalue = CDec(dt.Rows[n]["cpdmcy"].ToString()); else bvalue = 0;
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                        location_range = "H" + rowno.ToString();
                        if (dt.Columns.Contains("amddiffcy-pd")) bvalue = CDec(dt.Rows[n]["amddiffcy-pd"].ToString()); else bvalue = 0;
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                        location_range = "I" + rowno.ToString();
                        if (dt.Columns.Contains("amddiffcy-nd")) bvalue = CDec(dt.Rows[n]["amddiffcy-nd"].ToString()); else bvalue = 0;
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                        location_range = "J" + rowno.ToString();
                        if (dt.Columns.Contains("cpdmny")) bvalue = CDec(dt.Rows[n]["cpdmny"].ToString()); else bvalue = 0;
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                        location_range = "K" + rowno.ToString();
                        if (dt.Columns.Contains("amddiffny-pd")) bvalue = CDec(dt.Rows[n]["amddiffny-pd"].ToString()); else bvalue = 0;
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                        location_range = "L" + rowno.ToString();
                        if (dt.Columns.Contains("amddiffny-nd")) bvalue = CDec(dt.Rows[n]["amddiffny-nd"].ToString()); else bvalue = 0;
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;

                        // Every path of this method writes books to column N, including the
                        // N105-N107 cells of the nil path.
                        location_range = "N" + rowno.ToString();
                        if (dt.Columns.Contains("books")) bvalue = CDec(dt.Rows[n]["books"].ToString()); else bvalue = 0;
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                    }

                    n = n + 1;
                }
            }
            else
            {
                // For nil, the target row comes from the filter, not from the row data: exempt
                // goes to 105, nil rated or nil to 106, and non-gst to 107. Any other filter
                // writes nothing.
                n = 0;
                while (n < dt.Rows.Count - 1)
                {
                    // Unlike the schedule, the filter is lower-cased but not trimmed, so
                    // surrounding spaces make every test fail.
                    if (filter.ToLower() == "exempt")
                    {
                        location_range = "C105";
                        // These reads have no Columns.Contains guard, so dt must include filed and
                        // books on this path.
                        bvalue = CDec(dt.Rows[n]["filed"].ToString());
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                        location_range = "N105";
                        bvalue = CDec(dt.Rows[n]["books"].ToString());
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                    }
                    // The filter stays the same for the whole loop, so every row writes to the
                    // same two cells, and the last row visited leaves the final values.
                    if (filter.ToLower() == "Nil Rated".ToLower() || filter.ToLower() == "Nil".ToLower())
                    {
                        location_range = "C106";
                        bvalue = CDec(dt.Rows[n]["filed"].ToString());
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                        location_range = "N106";
                        bvalue = CDec(dt.Rows[n]["books"].ToString());
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                    }
                    if (filter.ToLower() == "Non-Gst".ToLower())
                    {
                        location_range = "C107";
                        bvalue = CDec(dt.Rows[n]["filed"].ToString());
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                        location_range = "N107";
                        bvalue = CDec(dt.Rows[n]["books"].ToString());
                        book.Worksheets[sheetno].Cells[location_range].Value = bvalue;
                    }
                    n = n + 1;
                }
            }
        }
    }
}
