/*
 * Builds one worksheet of a GSTR-2A vs GSTR-2B reconciliation workbook with NativeExcel: three
 * title rows, a frozen header row, then for each distinct 2B record a 2B line, its linked 2A line
 * and, when they disagree, a difference line. Page query parameters (year, period, status, ctin,
 * cname) set the heading text and decide which of these lines are written, and the status value is
 * parsed again at each decision. Record data come from ds.Tables[1], filtered by a source of '2B'
 * or '2A'. A 2A row is tied to a 2B record through its matchidentityid and matchperiod columns.
 * Cells are filled through print_excelValueMultiplesheet, and the row cursor rw moves down as each
 * line is written, so the order of the blocks fixes the layout.
 */
using System;
using System.Web;
using System.Data;
using System.Web.UI;
using EvraNia;
using System.Data.SqlClient;
using NativeExcel;
using System.Drawing.Imaging;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Data.OleDb;

public partial class BrineVik_GSTR1_excelFile6 : System.Web.UI.Page
{

    /// <summary>
    /// Writes into the sheet at index sheetno of the workbook passed by reference. The type
    /// argument becomes the sheet name, and the nature argument fills the Nature column of every
    /// record line. ds must hold at least two tables, and only Tables[1] is read.
    /// </summary>
    void print_GSTR_2A2B_Recon_recordwiseDetails(ref IWorkbook book, string type, int sheetno, string nature, DataSet ds)
    {

        // Fill colours for record lines: the pale orange one marks GSTR-2B lines and the pale
        // green one marks GSTR-2A lines.
        System.Drawing.Color colOrange = System.Drawing.ColorTranslator.FromHtml("#fff2cc");
        System.Drawing.Color colGreen = System.Drawing.ColorTranslator.FromHtml("#e2efda");
        // Per-record mismatch texts. Each is cleared again inside the loop before it is
        // recomputed, so no text carries over from one record to the next.
        string maxlevelmismatchmsg = "";
        string maxlevelmismatchmsg_period = "";
        string maxlevelmismatchmsg_dt = "";
        string maxlevelmismatchmsg_invnum = "";
        string maxlevelmismatchmsg_rcm = "";

        // int.Parse throws when year or period is missing or not numeric, so both parameters must
        // be present for the sheet to be built at all.
        int financialyear = int.Parse(QueryParams["year"]);
        int reportPeriod = int.Parse(QueryParams["period"]);
        string ctin = "";
        // ctin and cname are optional and default to empty, so row 3 then reads " (  )".
        if (QueryParams["ctin"] != null) ctin = QueryParams["ctin"].ToString();
        string cname = "";
        if (QueryParams["cname"] != null) cname = QueryParams["cname"].ToString();


        string heading = "GSTR-2A vs GSTR-2B Reconciliation Summary ";


        string heading1 = "";
        // Only status values 1 to 5 add a suffix to the heading. Any other value leaves heading1
        // empty, and the heading keeps just the base text and the month. For example, status 2
        // gives "... Summary  (Matched)".
        if (int.Parse(QueryParams["status"]) == 1) heading1 = "Partly Matched";
        if (int.Parse(QueryParams["status"]) == 2) heading1 = "Matched";
        if (int.Parse(QueryParams["status"]) == 5) heading1 = "UnMatched";
        if (int.Parse(QueryParams["status"]) == 3) heading1 = "Not in GSTR-2A";
        if (int.Parse(QueryParams["status"]) == 4) heading1 = "Not in GSTR-2B";
        // A reportPeriod of 0 means the whole year and prints "Month : All". Any other value is
        // turned into a month name by Return_MonName2A2B.
        if ((heading1.Trim() != "")) heading += " (" + heading1 + ")";

        if (reportPeriod != 0)
        {
            GstReporting.clspcommon objgcomm = new GstReporting.clspcommon();
            heading += ("  Month : " + Return_MonName2A2B(reportPeriod));


        }
        else
            heading = heading + "  Month : All";


        // colspan 16 covers columns A to P. It is the width used for the merged title rows, the
        // header styling, and, minus one, for the coloured record fills.
        int colspan = 16;
        string periodperchaser2A = "";
        int ctr = 0;
        // A worksheet is added here, but every later write goes to Worksheets[sheetno]. sheetno
        // must therefore address an existing sheet.
        book.Worksheets.Add();
        string cellname = "A1";
        EvraNia.Coffice ObjCo = new EvraNia.Coffice();
        // Row 1 shows the client's name and GSTIN, read by sCodeNo, with the financial year. For
        // example, financialyear 2023 gives "F.Y.:2023-2024".
        DataRow ds1 = ObjCo.GetClientDetailDro("Name", sCodeNo, 0);
        String mClientName = ds1["Name"].ToString();
        String mGstin = ds1["GSTIN"].ToString();
        string mfyr = "F.Y.:" + financialyear + "-" + Convert.ToString(financialyear + 1);
        mClientName = mClientName + " (" + mGstin + ") (" + mfyr + ")";
        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellname].Value = mClientName;
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        // Row 1 is merged across A to P. Row 2, which holds the heading, is left unmerged.
        book.Worksheets[sheetno].Range[1, 1, 1, colspan].Merge();

        cellname = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellname].Value = heading;
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        cellname = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellname].Value = cname + " ( " + ctin + " )";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        int rw = 3;
        // Row 3 shows the counterparty name and GSTIN from the query. It is merged across A to P
        // and centred.
        book.Worksheets[sheetno].Range[rw, 1, rw, colspan].Merge();
        book.Worksheets[sheetno].Cells[rw, 1, rw, colspan].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rw++;
        // Column widths are set through the cells of row 1; each width applies to the whole
        // column.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(10);

        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(30);

        // Row 4 is the header row. Its sixteen captions, from "Sr" in A to the remark caption in
        // P, line up with the record columns written in the loop below.
        cellname = "A" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "Sr";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;

        cellname = "B" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "Source";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        cellname = "C" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "Period";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        cellname = "D" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "Nature";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        cellname = "E" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;

        cellname = "F" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        cellname = "G" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        cellname = "H" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        cellname = "I" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "IGST";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        cellname = "J" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "CGST";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        cellname = "K" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "SGST";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        cellname = "L" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "CESS";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        cellname = "M" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "3B Status";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        cellname = "N" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "R1 Date";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;

        cellname = "O" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "RC";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;
        cellname = "p" + rw.ToString();
        book.Worksheets[sheetno].Cells[cellname].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;


        book.Worksheets[sheetno].Cells[cellname].Font.Bold = true;


        // The header row is wrapped, shaded with ColHeadingGrid and given inside and side borders
        // across all sixteen columns.
        book.Worksheets[sheetno].Range[rw, 1, rw, colspan].WrapText = true;
        book.Worksheets[sheetno].Range[rw, 1, rw, colspan].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[rw, 1, rw, colspan].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rw, 1, rw, colspan].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rw, 1, rw, colspan].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rw, 1, rw, colspan].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        // SplitRow set to 4 with FreezePanes keeps rows 1 to 4 visible while the record lines
        // scroll.
        book.Worksheets[sheetno].SplitRow = rw;

        book.Worksheets[sheetno].FreezePanes = true;

        // Record lines start at row 5.
        rw++;
        DataRow[] rows = null;
        string selectFilter = "";
        selectFilter = "";


        rows = null;


        // A distinct projection over identityid, period, sourcedb and source gives one entry per
        // record and side. Because sourcedb is part of the key, the same identityid and period
        // under two sourcedb values yields two entries, and each of them is printed.
        DataView viewf = ds.Tables[1].DefaultView;
        bool distinctf = true;
        DataTable giantTableGSTR1 = viewf.ToTable(distinctf, new string[] { "identityid", "period", "sourcedb", "source" });
        string str2A, str2B;

        string identityid = "";
        string period = "";


        // Only the 2B entries drive the loop. A 2A row is printed only when it links to one of
        // these through matchidentityid and matchperiod, so 2A rows that link to no 2B record
        // never appear on this sheet.
        DataRow[] rows2B = giantTableGSTR1.Select("source='2B'", "");
        string narration_2A;
        string source;


        // Each pass lays out one record group: the 2B line, the 2A line, an optional difference
        // line and a spacer.
        for (int x = 0; x < rows2B.Length; x++)
        {

            identityid = rows2B[x]["identityid"].ToString();
            period = rows2B[x]["period"].ToString();
            // identityid and period are placed into the filter without quotes, so they are
            // compared as numbers. They must be numeric text for Select to parse the expression.
            selectFilter = "identityid = " + identityid + " and period = " + period + " and source = '2B'";
            rows = ds.Tables[1].Select(selectFilter, "");

            // ctr numbers record groups, not sheet rows, so the Sr column counts 1, 2, 3 down the
            // groups.
            ctr = ctr + 1;
            cellname = "A" + rw.ToString();
            book.Worksheets[sheetno].Cells[cellname].Value = ctr.ToString();

            // Status 4 (Not in GSTR-2B) suppresses the whole 2B line, including its label.
            if (int.Parse(QueryParams["status"]) != 4)
            {
                cellname = "B" + rw.ToString();
                book.Worksheets[sheetno].Cells[cellname].Value = "As per GSTR-2B";
            }

            // All amounts start at zero, so a side that is not printed counts as zero in the
            // differences below.
            decimal cess2B = 0, camt2B = 0, samt2B = 0, iamt2B = 0, txval2B = 0, val2B = 0;
            decimal cess2A = 0, camt2A = 0, samt2A = 0, iamt2A = 0, txval2A = 0, val2A = 0;
            decimal diffCess = 0, diffCamt = 0, diffSamt = 0, diffIamt = 0, diffTxval = 0, diffVal = 0;


            string period2Bprint = "", dt2Bprint = "", invnum2Bprint = "", nature2Bprint = "";
            string period2Aprint = "", dt2Aprint = "", invnum2Aprint = "", nature2Aprint = "";

            // isData2B and isData2A record whether each side was actually printed. The text
            // mismatch checks run only when both are 1. cntrper stays 0, so only the first
            // matching row on each side is shown.
            int isData2B = 0, isData2A = 0;
            int cntrper = 0;

            // When the 2B filter matches several rows, only the first one is written.
            if (int.Parse(QueryParams["status"]) != 4)
            {
                if ((rows.Length > 0))
                {
                    isData2B = 1;
                    // The raw period string is kept in period2Bprint for comparison with the 2A
                    // period. The cell shows the month text that Return_MonName2A2B_ingrid builds
                    // from the period and sourcedb.
                    str2B = rows[cntrper]["period"].ToString();
                    period2Bprint = str2B;
                    cellname = "C" + rw.ToString();

                    string period1B2A = "";
                    // Convert.ToInt32 throws if period or sourcedb is empty or non-numeric.
                    period1B2A = Return_MonName2A2B_ingrid(System.Convert.ToInt32(str2B), System.Convert.ToInt32(rows[cntrper]["sourcedb"].ToString()));

                    print_excelValueMultiplesheet(ref book, cellname, period1B2A, 0, false, sheetno);
                    cellname = "D" + rw.ToString();
                    // The Nature cell comes from the method's nature argument, not from the row.
                    // The 2A line below uses the same argument, so the nature check can only find
                    // a mismatch if the two texts differ, which this code does not produce.
                    period1B2A = nature.ToUpper();
                    nature2Bprint = period1B2A;
                    print_excelValueMultiplesheet(ref book, cellname, period1B2A, 0, false, sheetno);
                    cellname = "e" + rw.ToString();
                    period1B2A = rows[cntrper]["inum"].ToString();
                    invnum2Bprint = period1B2A;
                    print_excelValueMultiplesheet(ref book, cellname, period1B2A, 0, false, sheetno);
                    cellname = "F" + rw.ToString();
                    period1B2A = rows[cntrper]["idt"].ToString();
                    // A non-empty invoice date is reformatted as dd/MMM/yyyy, for example
                    // 2023-04-05 becomes "05/Apr/2023", and a blank date stays blank. The same
                    // formatting is applied to the 2A date, so the comparison below is between
                    // these formatted strings.
                    if (period1B2A.Trim() != "")
                        period1B2A = System.Convert.ToDateTime(period1B2A).ToString("dd/MMM/yyyy");
                    dt2Bprint = period1B2A;
                    print_excelValueMultiplesheet(ref book, cellname, period1B2A, 0, false, sheetno);
                    cellname = "G" + rw.ToString();
                    period1B2A = rows[cntrper]["val"].ToString();
                    // The fourth argument to print_excelValueMultiplesheet is 1 for the amount
                    // columns G to L and 0 for the text columns. CDec turns each amount into the
                    // decimal used for the differences.
                    val2B = CDec(rows[cntrper]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, period1B2A, 1, false, sheetno);
                    cellname = "H" + rw.ToString();
                    period1B2A = rows[cntrper]["txval"].ToString();
                    txval2B = CDec(rows[cntrper]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, period1B2A, 1, false, sheetno);
                    cellname = "I" + rw.ToString();
                    period1B2A = rows[cntrper]["iamt"].ToString();
                    iamt2B = CDec(rows[cntrper]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, period1B2A, 1, false, sheetno);
                    cellname = "J" + rw.ToString();
                    period1B2A = rows[cntrper]["camt"].ToString();
                    camt2B = CDec(rows[cntrper]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, period1B2A, 1, false, sheetno);
                    cellname = "K" + rw.ToString();
                    period1B2A = rows[cntrper]["samt"].ToString();
                    samt2B = CDec(rows[cntrper]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, period1B2A, 1, false, sheetno);
                    cellname = "L" + rw.ToString();
                    period1B2A = rows[cntrper]["csamt"].ToString();
                    cess2B = CDec(rows[cntrper]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, period1B2A, 1, false, sheetno);
                    cellname = "M" + rw.ToString();
                    // The 3B status and reverse-charge flag are shown through get3BSTATUS and
                    // getYesNo. The filing date in N is written as stored.
                    period1B2A = get3BSTATUS(rows[cntrper]["cfs3B"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, period1B2A, 0, false, sheetno);
                    cellname = "N" + rw.ToString();
                    period1B2A = rows[cntrper]["fldtr1"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, period1B2A, 0, false, sheetno);
                    cellname = "O" + rw.ToString();
                    period1B2A = getYesNo(rows[cntrper]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, period1B2A, 0, false, sheetno);



                    cellname = "P" + rw.ToString();
                    period1B2A = rows[cntrper]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, period1B2A, 0, false, sheetno);

                    // The orange fill covers columns A to O; the remark column P is left unshaded.
                    // With status 3 the 2B line is left unfilled.
                    if (int.Parse(QueryParams["status"]) != 3)
                        book.Worksheets[sheetno].Range[rw, 1, rw, colspan - 1].Interior.Color = colOrange;
                    rw++;
                }
                // When no 2B row matches, one row is still skipped, so the "As per GSTR-2B" label
                // sits alone on a blank line.
                if (rows.Length == 0)
                    rw++;

            }




            // The 2A side is found through the match columns, which hold the identityid and period
            // of the 2B record it was paired with.
            selectFilter = "matchidentityid = " + identityid + " and matchperiod = " + period + " and source = '2A'";
            rows = ds.Tables[1].Select(selectFilter, "");

            // Status 3 (Not in GSTR-2A) suppresses the whole 2A line, including its label.
            if (int.Parse(QueryParams["status"]) != 3)
            {
                cellname = "B" + rw.ToString();
                book.Worksheets[sheetno].Cells[cellname].Value = "As per GSTR-2A";
            }
            narration_2A = "";
            source = "";

            // The 2A line mirrors the 2B line column for column, so a change to one layout needs
            // the same change to the other.
            if (int.Parse(QueryParams["status"]) != 3)
            {
                if ((rows.Length > 0))
                {

                    cntrper = 0;
                    isData2A = 1;
                    // The 2A row also supplies matchstatus and matchlevel (read below). These
                    // decide whether mismatch texts are computed and which match-level text is
                    // shown.
                    str2A = rows[cntrper]["period"].ToString();
                    period2Aprint = str2A;
                    cellname = "C" + rw.ToString();
                    periodperchaser2A = "";

                    periodperchaser2A = Return_MonName2A2B_ingrid(System.Convert.ToInt32(str2A), System.Convert.ToInt32(rows[cntrper]["sourcedb"].ToString()));
                    print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 0, false, sheetno);
                    cellname = "D" + rw.ToString();


                    periodperchaser2A = nature.ToUpper();
                    nature2Aprint = periodperchaser2A;
                    print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 0, false, sheetno);
                    cellname = "E" + rw.ToString();


                    periodperchaser2A = rows[cntrper]["inum"].ToString();

                    invnum2Aprint = periodperchaser2A;
                    print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 0, false, sheetno);
                    cellname = "F" + rw.ToString();

                    periodperchaser2A = rows[cntrper]["idt"].ToString();
                    if (periodperchaser2A.Trim() != "")
                        periodperchaser2A = System.Convert.ToDateTime(periodperchaser2A).ToString("dd/MMM/yyyy");
                    dt2Aprint = periodperchaser2A;
                    print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 0, false, sheetno);


                    cellname = "G" + rw.ToString();

                    periodperchaser2A = rows[cntrper]["val"].ToString();

                    val2A = CDec(rows[cntrper]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 1, false, sheetno);
                    cellname = "H" + rw.ToString();
                    periodperchaser2A = rows[cntrper]["txval"].ToString();
                    txval2A = CDec(rows[cntrper]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 1, false, sheetno);
                    cellname = "I" + rw.ToString();
                    periodperchaser2A = rows[cntrper]["iamt"].ToString();
                    iamt2A = CDec(rows[cntrper]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 1, false, sheetno);
                    cellname = "J" + rw.ToString();
                    periodperchaser2A = rows[cntrper]["camt"].ToString();
                    camt2A = CDec(rows[cntrper]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 1, false, sheetno);


                    cellname = "K" + rw.ToString();
                    periodperchaser2A = rows[cntrper]["samt"].ToString();
                    samt2A = CDec(rows[cntrper]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 1, false, sheetno);
                    cellname = "L" + rw.ToString();
                    periodperchaser2A = rows[cntrper]["csamt"].ToString();
                    cess2A = CDec(rows[cntrper]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 1, false, sheetno);

                    cellname = "M" + rw.ToString();
                    periodperchaser2A = get3BSTATUS(rows[cntrper]["cfs3B"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 0, false, sheetno);
                    cellname = "N" + rw.ToString();
                    periodperchaser2A = rows[cntrper]["fldtr1"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 0, false, sheetno);
                    cellname = "O" + rw.ToString();

                    periodperchaser2A = getYesNo(rows[cntrper]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 0, false, sheetno);

                    cellname = "P" + rw.ToString();
                    periodperchaser2A = rows[cntrper]["remark"].ToString();
                    // source ends up as the 2A row's matchstatus, or empty when no 2A row was
                    // printed. An empty source counts as "not ok" in the checks below.
                    source = rows[cntrper]["matchstatus"].ToString();
                    narration_2A = rows[cntrper]["matchlevel"].ToString();
                    print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 0, false, sheetno);

                    // The green fill is skipped for status 4, where the 2A line is the only line
                    // of the group.
                    if (int.Parse(QueryParams["status"]) != 4)
                        book.Worksheets[sheetno].Range[rw, 1, rw, colspan - 1].Interior.Color = colGreen;
                    rw++;

                }
                // As on the 2B side, a missing 2A row still takes one line, leaving the label on a
                // blank row.
                if (rows.Length == 0)
                    rw++;
            }

            // Differences are 2A minus 2B. For example, a 2A value of 1180 against a 2B value of
            // 1000 gives diffVal 180. When only one side printed, the difference is that side's
            // amount, positive for 2A and negative for 2B.
            diffVal = val2A - val2B;
            diffIamt = iamt2A - iamt2B;
            diffCamt = camt2A - camt2B;
            diffSamt = samt2A - samt2B;
            diffTxval = txval2A - txval2B;
            diffCess = cess2A - cess2B;



            // The match-level text from fnMatchLevelText is used only when both sides exist and
            // matchstatus, trimmed and lower-cased, is not "fully".
            maxlevelmismatchmsg = "";
            if ((isData2A > 0 && isData2B > 0 && source.Trim().Trim().ToLower() != "fully"))
                maxlevelmismatchmsg = fnMatchLevelText(narration_2A);

            // The period, nature, invoice number and date flags are set only when both sides exist
            // and matchstatus is not "ok". Each flag compares the printed strings exactly, so "A1"
            // against "A-1" gives "Mismatch".
            maxlevelmismatchmsg_period = "";
            if ((isData2A > 0 && isData2B > 0 && source.Trim().Trim().ToLower() != "ok"))
                maxlevelmismatchmsg_period = (period2Aprint == period2Bprint ? "" : "Mismatch");
            maxlevelmismatchmsg_rcm = "";
            if ((isData2A > 0 && isData2B > 0 && source.Trim().Trim().ToLower() != "ok"))
                maxlevelmismatchmsg_rcm = (nature2Aprint == nature2Bprint ? "" : "Mismatch");
            maxlevelmismatchmsg_invnum = "";
            if ((isData2A > 0 && isData2B > 0 && source.Trim().Trim().ToLower() != "ok"))
                maxlevelmismatchmsg_invnum = (invnum2Aprint == invnum2Bprint ? "" : "Mismatch");
            maxlevelmismatchmsg_dt = "";
            if ((isData2A > 0 && isData2B > 0 && source.Trim().Trim().ToLower() != "ok"))
                maxlevelmismatchmsg_dt = (dt2Aprint == dt2Bprint ? "" : "Mismatch");


            // A difference line is considered only when matchstatus is not "ok" and at least one
            // text flag is set or one amount differs. With a status of "ok", even unequal amounts
            // produce no difference line.
            if (source.Trim().Trim().ToLower() != "ok")
                if (maxlevelmismatchmsg.Trim() != "" ||
                    maxlevelmismatchmsg_period.Trim() != "" ||
                    maxlevelmismatchmsg_rcm.Trim() != "" ||
                    maxlevelmismatchmsg_invnum.Trim() != "" ||
                    maxlevelmismatchmsg_dt.Trim() != "" ||
                diffVal != 0 || diffTxval != 0 || diffIamt != 0 || diffCamt != 0 || diffSamt != 0 || diffCess != 0)
                {

                    // Statuses 3 and 4 show one side only, so no difference line is written for
                    // them.
                    if (int.Parse(QueryParams["status"]) != 4 && int.Parse(QueryParams["status"]) != 3)
                    {

                        cellname = "B" + rw.ToString();
                        book.Worksheets[sheetno].Cells[cellname].Value = "Difference";
                        book.Worksheets[sheetno].Cells[cellname].Font.Color = System.Drawing.Color.Red;
                        book.Worksheets[sheetno].Cells[cellname].Font.Italic = true;
                        book.Worksheets[sheetno].Cells[cellname].HorizontalAlignment = XlHAlign.xlHAlignRight;






                        // The mismatch flags go under the Period, Nature, Invoice No and Invoice
                        // Date columns in red. Empty flags still write an empty cell.
                        cellname = "C" + rw.ToString();
                        periodperchaser2A = "";
                        periodperchaser2A = maxlevelmismatchmsg_period;
                        print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[cellname].Font.Color = System.Drawing.Color.Red;

                        cellname = "D" + rw.ToString();
                        periodperchaser2A = "";
                        periodperchaser2A = maxlevelmismatchmsg_rcm;
                        print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[cellname].Font.Color = System.Drawing.Color.Red;

                        cellname = "E" + rw.ToString();
                        periodperchaser2A = "";
                        periodperchaser2A = maxlevelmismatchmsg_invnum;
                        print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 0, false, sheetno);

                        book.Worksheets[sheetno].Cells[cellname].Font.Color = System.Drawing.Color.Red;

                        cellname = "F" + rw.ToString();
                        periodperchaser2A = "";
                        periodperchaser2A = maxlevelmismatchmsg_dt;
                        print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[cellname].Font.Color = System.Drawing.Color.Red;



                        // A zero difference leaves its cell empty. A non-zero one is written as
                        // the decimal's string form and coloured red.
                        cellname = "G" + rw.ToString();
                        periodperchaser2A = (diffVal != 0 ? diffVal.ToString() : "");
                        print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 1, false, sheetno);

                        if (diffVal != 0)
                            book.Worksheets[sheetno].Cells[cellname].Font.Color = System.Drawing.Color.Red;
                        cellname = "H" + rw.ToString();
                        periodperchaser2A = (diffTxval != 0 ? diffTxval.ToString() : "");
                        print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 1, false, sheetno);
                        if (diffTxval != 0)
                            book.Worksheets[sheetno].Cells[cellname].Font.Color = System.Drawing.Color.Red;
                        cellname = "I" + rw.ToString();
                        periodperchaser2A = (diffIamt != 0 ? diffIamt.ToString() : "");
                        print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 1, false, sheetno);
                        if (diffIamt != 0)
                            book.Worksheets[sheetno].Cells[cellname].Font.Color = System.Drawing.Color.Red;

                        cellname = "J" + rw.ToString();
                        periodperchaser2A = (diffCamt != 0 ? diffCamt.ToString() : "");
                        print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 1, false, sheetno);
                        if (diffCamt != 0)
                            book.Worksheets[sheetno].Cells[cellname].Font.Color = System.Drawing.Color.Red;
                        cellname = "K" + rw.ToString();
                        periodperchaser2A = (diffSamt != 0 ? diffSamt.ToString() : "");
                        print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 1, false, sheetno);
                        if (diffSamt != 0)
                            book.Worksheets[sheetno].Cells[cellname].Font.Color = System.Drawing.Color.Red;
                        cellname = "L" + rw.ToString();
                        periodperchaser2A = (diffCess != 0 ? diffCess.ToString() : "");
                        print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 1, false, sheetno);

                        if (diffCess != 0)
                            book.Worksheets[sheetno].Cells[cellname].Font.Color = System.Drawing.Color.Red;


                        // Columns M and N are blanked on the difference line.
                        cellname = "M" + rw.ToString();
                        periodperchaser2A = "";
                        print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 0, false, sheetno);


                        cellname = "n" + rw.ToString();
                        periodperchaser2A = "";
                        print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 0, false, sheetno);


                        // The match-level text is written in red into column O of the difference
                        // line, under the "RC" caption.
                        cellname = "o" + rw.ToString();
                        periodperchaser2A = "";
                        periodperchaser2A = maxlevelmismatchmsg;
                        print_excelValueMultiplesheet(ref book, cellname, periodperchaser2A, 1, false, sheetno);

                        book.Worksheets[sheetno].Cells[cellname].Font.Color = System.Drawing.Color.Red;

                    }


                }
            // The difference line is written on the current row without moving rw. Adding two here
            // steps past it and leaves one blank row before the next group. With status 3 or 4,
            // groups follow one another with no gap.
            if (int.Parse(QueryParams["status"]) != 3 && int.Parse(QueryParams["status"]) != 4)
            {
                rw++;
                rw++;
            }
        }


    }

}
