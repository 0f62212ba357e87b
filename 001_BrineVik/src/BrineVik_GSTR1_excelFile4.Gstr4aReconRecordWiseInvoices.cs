/*
 * Builds one worksheet of a GSTR-4A reconciliation workbook that lists each invoice as it appears
 * in the records (rows whose source is 'soft') and as it appears in GSTR-4A (source 'gstn').
 * Request parameters set the year, month, counterparty and a filter code. The filter code picks
 * the header text and decides which of the two sides, and whether a difference row, are printed.
 * The rows come from Reconciliation_SummaryRecordWise and are grouped by distinct invid and period
 * pairs. Cells are written through print_excelValueMultiplesheet. The method keeps no state
 * outside the workbook it receives, apart from the page members it reads.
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
using EvraNia;
using GSTREFiling;
using System.Drawing;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NativeExcel;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Adds a sheet to the workbook, writes the title block and column headings, then prints one
    /// block per invoice: a records row, a GSTR-4A row and, when they disagree, a red difference
    /// row. The sheet is addressed by sheetno, not by the result of Worksheets.Add, so the caller
    /// must pass the index of the sheet that Add creates.
    /// </summary>
    private void print_GSTR_4A_Recon_recordwiseDetails(ref NativeExcel.IWorkbook book, string type, int sheetno, string nature)
    {
        // imatch fills records rows and gmatch fills GSTR-4A rows, across columns A to M only.
        Color imatch = ColorTranslator.FromHtml("#fff2cc");
        Color gmatch = ColorTranslator.FromHtml("#e2efda");

        // Key fields of the records row. Each is compared with its GSTR-4A twin below to mark a
        // mismatch.
        string ds = "";
        string din = "";
        string dpos = "";
        string idt = "";

        // GSTR-4A counterparts of the fields above, with the match level and its description taken
        // from the same row.
        string gt = "";
        string gin = "";
        string gpos = "";
        string gidt = "";
        string mlevel = "";
        string mlevel_desc = "";
        // icount and gcount become 1 only when the records row or the GSTR-4A row was found for
        // the current invoice. The comparisons later depend on both being set.
        int icount = 0;
        int gcount = 0;

        string Emailid = "";
        if (queryParams["Emailid"] != null)
        {
            Emailid = queryParams["Emailid"].ToString();
        }

        // int.Parse throws if year, period or filter is missing or not numeric, and the sheet is
        // then not built.
        int ryear = int.Parse(queryParams["year"]);
        int rperiod = int.Parse(queryParams["period"]);
        string ctin = queryParams["ctin"].ToString();
        string cname = queryParams["cname"].ToString();

        string header = "GSTR-4A Reconciliation Summary";
        string filter = "";

        // Filter codes: 1 partly matched, 2 matched, 5 unmatched, 3 not in GSTR-4A, 4 not in
        // records. Any other code leaves the header without a suffix.
        if (int.Parse(queryParams["filter"]) == 1) filter = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) filter = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) filter = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) filter = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) filter = "Not in Records";

        if (filter.Trim() != "")
            header = header + " (" + filter + ")";

        // A period of 0 means every month, so the header reads "Month : All" and no month name is
        // looked up.
        if (rperiod != 0)
        {
            GstReporting.clspcommon obj = new GstReporting.clspcommon();
            header = header + "  Month : " + obj.Return_MonName(rperiod);
        }
        else
            header += "  Month : All";

        // Used as the last column index (14 is column N). It sets the width of the merges, fills
        // and borders so they match the A to N heading columns.
        int GlobalRowID = 14;

        // Every invoice row on the sheet comes from the first table of this dataset. The type
        // argument also names the sheet.
        DataSet ds1 = Reconciliation_SummaryRecordWise(type, nature);

        string ss = "";
        book.Worksheets.Add();
        string cell = "A1"; // cell name like A1

        EvraNia.Coffice clsobj = new EvraNia.Coffice();

        DataRow MyRow = null;
        // Looks up the client name for sCodeNo. Row A1 shows it together with the financial year.
        MyRow = clsobj.GetClientDetailDro("Name", sCodeNo, 0);
        string CompanyName = MyRow["Name"].ToString();

        // For ryear 2017 this gives "F.Y.:2017-2018".
        string FY = "F.Y.:" + ryear.ToString() + "-" + Convert.ToString(ryear + 1);
        CompanyName = CompanyName + " (" + FY + ")";

        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        // set CompanyName
        cell = "A1";
        book.Worksheets[sheetno].Cells[cell].Value = CompanyName;
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        // Only rows 1 and 3 are merged across A to N. The header in A2 stays a single cell and may
        // spill over its neighbours.
        book.Worksheets[sheetno].Range[1, 1, 1, GlobalRowID].Merge();

        // set GSTR Report
        cell = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cell].Value = header;
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        // set GSTIN
        cell = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cell].Value = cname + "( " + ctin + " )";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        // Row 3 holds the counterparty name and GSTIN and is centred. After the increment, the
        // headings go on row 4.
        int rw = 3;
        book.Worksheets[sheetno].Range[rw, 1, rw, GlobalRowID].Merge();
        book.Worksheets[sheetno].Cells[rw, 1, rw, GlobalRowID].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        rw++;

        // column width
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        // The Period column width comes from the page member PeriodWid. All the other widths are
        // fixed.
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(PeriodWid);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(30);

        // headings
        cell = "A" + rw.ToString();
        // The headings on row 4 must stay in the same A to N order that the data writes below use.
        book.Worksheets[sheetno].Cells[cell].Value = "Sr";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "B" + rw.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Source";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "C" + rw.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Period";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


        cell = "D" + rw.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "E" + rw.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Place of supply";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


        cell = "F" + rw.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


        cell = "G" + rw.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "H" + rw.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "I" + rw.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "IGST";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "J" + rw.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "CGST";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "K" + rw.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "SGST";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "L" + rw.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "CESS";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        cell = "M" + rw.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "RC";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        cell = "N" + rw.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


        decimal gcesvalue = 0;
        decimal gigtval = 0;
        decimal gcgstval = 0;
        decimal gsgstval = 0;
        decimal gtxval = 0;
        decimal gval = 0;

        decimal dc = 0;
        decimal di = 0;
        decimal dsamt = 0;
        decimal dct = 0;
        decimal dtv = 0;
        decimal gtv = 0;

        cell = "B" + rw.ToString();
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[rw, 1, rw, GlobalRowID].WrapText = true;
        // Row 4 gets the heading fill, wrapped text and borders.
        book.Worksheets[sheetno].Range[rw, 1, rw, GlobalRowID].Interior.Color = ColHeadingGrid;

        // Border of the Column Headings
        book.Worksheets[sheetno].Cells[rw, 1, rw, GlobalRowID].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rw, 1, rw, GlobalRowID].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rw, 1, rw, GlobalRowID].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rw, 1, rw, GlobalRowID].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

        // Frozen the Column Headings
        book.Worksheets[sheetno].SplitRow = rw;
        book.Worksheets[sheetno].FreezePanes = true;

        rw++;

        int icnt = 0;

        DataRow[] dro = null;

        int i;
        int rowNo;

        string strwh = "";

        string iper = "";

        strwh = "";

        dro = null;

        // Takes the distinct invid and period pairs from the dataset. Each pair becomes one
        // numbered invoice block, whether it appears on one side or on both.
        DataView dv = ds1.Tables[0].DefaultView;
        bool distinct = true;
        string[] col = new string[2]
        {
                            "invid",
                            "period"
        };

        DataTable t = dv.ToTable(distinct, col);

        string invid = "";
        string period = "";

        for (rowNo = 0; rowNo < t.Rows.Count; rowNo++)
        {

            invid = t.Rows[rowNo]["invid"].ToString();
            period = t.Rows[rowNo]["period"].ToString();

            // The invid and period values go into the filter expression without quotes. Only the
            // records side ('soft') is selected here.
            strwh = "invid = " + invid + " and period = " + period + " and source = 'soft'";
            dro = ds1.Tables[0].Select(strwh, "");

            // icnt numbers the blocks, not the sheet rows. It goes into column A of the block's
            // first row.
            icnt = icnt + 1;

            cell = "A" + rw.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = icnt.ToString();

            // With filter 4 (not in records) the records row is skipped. The "As per GSTR-4A" row
            // below then lands on the same row as the serial number.
            if (int.Parse(queryParams["filter"]) != 4)
            {
                cell = "B" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "As per Records";
            }

            // All totals and presence flags are reset for each invoice. A side with no row
            // therefore counts as zeros when the differences are worked out.
            gcesvalue = 0;
            gigtval = 0;
            gcgstval = 0;
            gsgstval = 0;
            gtxval = 0;
            gval = 0;

            dc = 0;
            di = 0;
            dsamt = 0;
            dct = 0;
            dtv = 0;
            gtv = 0;

            icount = 0;
            gcount = 0;

            // Only dro[0] is printed and summed. Any further records rows with the same invid and
            // period are ignored.
            if (int.Parse(queryParams["filter"]) != 4)
            {
                if (dro.Length > 0)
                {
                    icount = 1;

                    iper = dro[0]["period"].ToString();
                    ds = dro[0]["swperiod"].ToString();

                    cell = "C" + rw.ToString();
                    // The Period cell joins the shortened swperiod month with source_year,
                    // separated by a comma.
                    ss = getMonthshortFirstThree(ds) + "," + dro[0]["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);

                    cell = "D" + rw.ToString();
                    ss = dro[0]["inum"].ToString();
                    din = ss;
                    print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);

                    cell = "E" + rw.ToString();
                    ss = gststatenamebygstcode(dro[0]["pos"].ToString());
                    dpos = dro[0]["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);

                    cell = "F" + rw.ToString();
                    ss = dro[0]["idt"].ToString();
                    // A non-blank date is reformatted. For example, 2018-04-05 becomes 05/Apr/2018
                    // with the current culture's month abbreviation. A blank date stays blank.
                    if (ss.Trim() != "") ss = Convert.ToDateTime(ss).ToString("dd/MMM/yyyy");
                    idt = ss;
                    print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);

                    cell = "G" + rw.ToString();
                    ss = dro[0]["val"].ToString();
                    // These totals hold the records-side amounts. The GSTR-4A side is summed into
                    // gtv, dtv, di, dc, dsamt and dct.
                    gval = gval + CDec(dro[0]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);

                    cell = "H" + rw.ToString();
                    ss = dro[0]["txval"].ToString();
                    gtxval = gtxval + CDec(dro[0]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);

                    cell = "I" + rw.ToString();
                    ss = dro[0]["iamt"].ToString();
                    gigtval = gigtval + CDec(dro[0]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);

                    cell = "J" + rw.ToString();
                    ss = dro[0]["camt"].ToString();
                    gcgstval = gcgstval + CDec(dro[0]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);

                    cell = "K" + rw.ToString();
                    ss = dro[0]["samt"].ToString();
                    gsgstval = gsgstval + CDec(dro[0]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);

                    cell = "L" + rw.ToString();
                    ss = dro[0]["csamt"].ToString();
                    gcesvalue = gcesvalue + CDec(dro[0]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);

                    cell = "M" + rw.ToString();
                    ss = getYesNo(dro[0]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);

                    cell = "n" + rw.ToString();
                    ss = dro[0]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);

                    // With filter 3 (not in GSTR-4A) the records row is left unfilled.
                    if (int.Parse(queryParams["filter"]) != 3)
                        book.Worksheets[sheetno].Range[rw, 1, rw, GlobalRowID - 1].Interior.Color = imatch;

                    rw++;
                }

                // A missing records row still uses up a blank row, so the GSTR-4A row always sits
                // one row below when both sides print.
                if (dro.Length == 0)
                    rw++;
            }

            // Same invoice key, now for the GSTR-4A side ('gstn').
            strwh = "invid = " + invid + " and period = " + period + " and source = 'gstn'";
            dro = ds1.Tables[0].Select(strwh, "");

            // With filter 3 no GSTR-4A row is printed, and this label is skipped.
            if (int.Parse(queryParams["filter"]) != 3)
            {
                cell = "B" + rw.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "As per GSTR-4A";
            }

            mlevel = "";
            mlevel_desc = "";

            // As on the records side, only the first GSTR-4A row is printed. Its match level
            // drives the difference row below.
            if (int.Parse(queryParams["filter"]) != 3)
            {
                if (dro.Length > 0)
                {
                    i = 0;
                    gcount = 1;
                    // mlevel goes through fnMatchLevelText to become the remark. mlevel_desc equal
                    // to "ok", ignoring case and spaces, suppresses the whole difference row.
                    mlevel = dro[i]["matchlevel"].ToString();
                    mlevel_desc = dro[i]["matchlevel_desc"].ToString();
                    iper = dro[i]["period"].ToString();
                    gt = dro[i]["swperiod"].ToString();

                    cell = "C" + rw.ToString();
                    ss = getMonthshortFirstThree(gt) + "," + dro[i]["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);

                    cell = "D" + rw.ToString();
                    ss = dro[i]["inum"].ToString();
                    gin = ss;
                    print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);

                    cell = "E" + rw.ToString();
                    ss = gststatenamebygstcode(dro[i]["pos"].ToString());
                    gpos = dro[i]["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);

                    cell = "F" + rw.ToString();
                    ss = dro[i]["idt"].ToString();
                    if (ss.Trim() != "") ss = Convert.ToDateTime(ss).ToString("dd/MMM/yyyy");
                    gidt = ss;
                    print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);

                    cell = "G" + rw.ToString();
                    ss = dro[i]["val"].ToString();
                    gtv = gtv + CDec(dro[i]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);

                    cell = "H" + rw.ToString();
                    ss = dro[i]["txval"].ToString();
                    dtv = dtv + CDec(dro[i]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);

                    cell = "I" + rw.ToString();
                    ss = dro[i]["iamt"].ToString();
                    di = di + CDec(dro[i]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);

                    cell = "J" + rw.ToString();
                    ss = dro[i]["camt"].ToString();
                    dc = dc + CDec(dro[i]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);

                    cell = "K" + rw.ToString();
                    ss = dro[i]["samt"].ToString();
                    dsamt = dsamt + CDec(dro[i]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);

                    cell = "L" + rw.ToString();
                    ss = dro[i]["csamt"].ToString();
                    dct = dct + CDec(dro[i]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);

                    cell = "M" + rw.ToString();
                    ss = getYesNo(dro[i]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);

                    cell = "N" + rw.ToString();
                    ss = dro[i]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);

                    // With filter 4 the GSTR-4A row is left unfilled.
                    if (int.Parse(queryParams["filter"]) != 4)
                        book.Worksheets[sheetno].Range[rw, 1, rw, GlobalRowID - 1].Interior.Color = gmatch;

                    rw++;
                }

                // A missing GSTR-4A row still uses up one row, which keeps the block height the
                // same.
                if (dro.Length == 0)
                    rw++;
            }


            // Each difference is GSTR-4A minus records. For example, a GSTR-4A taxable value of
            // 1000 against 900 in the records shows 100. With no GSTR-4A row, a records value of
            // 500 shows -500.
            decimal valpayablevalue2 = gtv - gval;
            decimal txvalpayablevalue2 = dtv - gtxval;
            decimal igstpayablevalue2 = di - gigtval;
            decimal cgstpayablevalue2 = dc - gcgstval;
            decimal sgstpayablevalue2 = dsamt - gsgstval;
            decimal cePayablevalue2 = dct - gcesvalue;

            string shoverall = "";
            // The remark and the four field comparisons are filled in only when both sides were
            // found and the match level is not "ok". Otherwise they stay blank.
            if (icount > 0 && gcount > 0 && mlevel_desc.Trim().Trim().ToLower() != "ok")
                shoverall = fnMatchLevelText(mlevel);

            string sh1 = "";
            // Compares swperiod on the two sides. The invoice number, place of supply and
            // formatted date are checked the same way below.
            if (icount > 0 && gcount > 0 && mlevel_desc.Trim().Trim().ToLower() != "ok")
                sh1 = gt == ds ? "" : "Mismatch";

            string sh2 = "";
            if (icount > 0 && gcount > 0 && mlevel_desc.Trim().Trim().ToLower() != "ok")
                sh2 = din == gin ? "" : "Mismatch";

            string sh3 = "";
            if (icount > 0 && gcount > 0 && mlevel_desc.Trim().Trim().ToLower() != "ok")
                sh3 = dpos == gpos ? "" : "Mismatch";

            string sh4 = "";
            if (icount > 0 && gcount > 0 && mlevel_desc.Trim().Trim().ToLower() != "ok")
                sh4 = idt == gidt ? "" : "Mismatch";

            // The difference row appears when the match level is not "ok" and at least one text
            // mismatch or non-zero amount gap exists. Filters 3 and 4 never show it, because only
            // one side is printed there.
            if (mlevel_desc.Trim().Trim().ToLower() != "ok")
                if (shoverall.Trim() != "" || sh1.Trim() != "" || sh2.Trim() != "" || sh3.Trim() != "" || sh4.Trim() != ""
                || valpayablevalue2 != 0 || txvalpayablevalue2 != 0 || igstpayablevalue2 != 0 || cgstpayablevalue2 != 0 ||
                sgstpayablevalue2 != 0 || cePayablevalue2 != 0)
                    if (int.Parse(queryParams["filter"]) != 4 && int.Parse(queryParams["filter"]) != 3)
                    {

                        // The difference row goes on the current row without moving rw. The two
                        // increments at the end of the loop skip past it.
                        cell = "B" + rw.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "Difference";
                        book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                        book.Worksheets[sheetno].Cells[cell].Font.Italic = true;
                        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignRight;

                        cell = "C" + rw.ToString();
                        ss = "";
                        ss = sh1;
                        print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                        cell = "D" + rw.ToString();
                        ss = "";
                        ss = sh2;
                        print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                        cell = "E" + rw.ToString();
                        ss = "";
                        ss = sh3;
                        print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                        cell = "F" + rw.ToString();
                        ss = "";
                        ss = sh4;
                        print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                        cell = "G" + rw.ToString();
                        // Zero differences stay blank, so only the amounts that differ show up in
                        // red.
                        ss = valpayablevalue2 != 0 ? valpayablevalue2.ToString() : "";
                        print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);
                        if (valpayablevalue2 != 0) book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                        cell = "H" + rw.ToString();
                        ss = txvalpayablevalue2 != 0 ? txvalpayablevalue2.ToString() : "";
                        print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);
                        if (txvalpayablevalue2 != 0) book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                        cell = "I" + rw.ToString();
                        ss = igstpayablevalue2 != 0 ? igstpayablevalue2.ToString() : "";
                        print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);
                        if (igstpayablevalue2 != 0) book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                        cell = "J" + rw.ToString();
                        ss = cgstpayablevalue2 != 0 ? cgstpayablevalue2.ToString() : "";
                        print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);
                        if (cgstpayablevalue2 != 0) book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                        cell = "K" + rw.ToString();
                        ss = sgstpayablevalue2 != 0 ? sgstpayablevalue2.ToString() : "";
                        print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);
                        if (sgstpayablevalue2 != 0) book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                        cell = "L" + rw.ToString();
                        ss = cePayablevalue2 != 0 ? cePayablevalue2.ToString() : "";
                        print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);
                        if (cePayablevalue2 != 0) book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                        // RC
                        cell = "M" + rw.ToString();
                        ss = "";
                        print_excelValueMultiplesheet(ref book, cell, ss, 0, false, sheetno);

                        // Remark
                        cell = "N" + rw.ToString();
                        // Column N gets the match-level text from fnMatchLevelText, in red.
                        ss = shoverall;
                        print_excelValueMultiplesheet(ref book, cell, ss, 1, false, sheetno);
                        book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;
                    }


            // In the two-sided views, rw moves past the difference row (written or not) and one
            // blank spacer row. That gives each invoice a five-row block. Filters 3 and 4 give one
            // row per invoice.
            if (int.Parse(queryParams["filter"]) != 3 && int.Parse(queryParams["filter"]) != 4)
            {
                rw++;
                rw++;
            }
        }
    }
}
