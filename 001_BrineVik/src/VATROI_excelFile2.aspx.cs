/*
 * Builds GSTR-4A reconciliation workbooks with NativeExcel. When supply_type is "out", the same
 * sheets are labelled as GSTR-1. print_GSTR_4A_Recon_recordwise reads year, period, filter, nature
 * and action from queryParams and creates the workbook. It then fills sheet 1 with invoices and
 * sheet 2 with notes, using a writer chosen by the action. The workbook is either written to the
 * response as base64 text or zipped and attached to a mail. The MAPINVOICE sheet writer lays out,
 * per party and per invoice, the books-side row, the GSTN-side row and a red Difference row when
 * they disagree. It shares page members such as queryParams, supply_type, sCodeNo and printExFlag
 * with the rest of the class.
 */
using System;
using System.Data;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    /// <summary>
    /// Writes one worksheet at index sheetno, named after type, for the mapped or marked-as-matched
    /// view. ismarkasMatched is passed to getMAPINVOICE to narrow the dataset, and type and nature
    /// select what Reconciliation_SummaryRecordWiseMAPINVOICE loads. Rows 1 and 2 hold the client
    /// title and the heading. From row 3 on, each party gets a caption and a header row, then three
    /// lines per invoice: books, GSTN and the optional Difference line.
    /// </summary>
    private void print_GSTR_4A_Recon_recordwiseDetailsMAPINVOICE(
        ref NativeExcel.IWorkbook book, string type, int sheetno
        , string ismarkasMatched, string nature
    )
    {
        // The first colour fills the books-side line of an invoice and the second fills the
        // GSTN-side line, so the two sources can be told apart in the sheet.
        System.Drawing.Color HighLightCol = System.Drawing.ColorTranslator.FromHtml("#fff2cc");
        System.Drawing.Color HighLightCol1 = System.Drawing.ColorTranslator.FromHtml("#e2efda");

        // These mismatch labels are rebuilt for every invoice. Each stays empty unless both sides
        // were found and the match description is not "ok"; otherwise it holds "Mismatch" or the
        // match-level text.
        string strMatchText = "";

        string strPeriodDiff = "";

        string strInvoiceNoDiff = "";

        string strPosDiff = "";

        string strDateDiff = "";

        string strMatchLevel = "";

        string strMatchLevelDesc = "";
        // These are 0/1 flags for whether the current invoice has a books row and a GSTN row. They
        // are reset per invoice, and the text comparisons below need both to be 1.
        int softFound = 0;
        int gstnFound = 0;

        // int.Parse throws if year or period is missing or not numeric, so the query must carry
        // both. Year 2023 gives the title suffix "F.Y.:2023-2024" further down.
        int iyear = int.Parse(queryParams["year"]);

        int iperiod = int.Parse(queryParams["period"]);

        // These seed values are replaced by each party's ctin and cname inside the party loop.
        string strctin = queryParams["ctin"].ToString();

        string strcname = queryParams["cname"].ToString();

        string strheading = "GSTR-4A Reconciliation Summary";

        // An outward supply_type switches the title to GSTR-1; the same test later switches the
        // row labels to "As per Books" and "As per GSTN".
        if (supply_type == "out") strheading = "GSTR-1 Reconciliation Summary";

        // A period of 0 means all months. Any other value is turned into a month name by
        // Return_MonName.
        if (iperiod != 0)
        {

            GstReporting.clspcommon objclspcommon = new GstReporting.clspcommon();

            strheading = strheading + "  Month : " + objclspcommon.Return_MonName(iperiod);
        }
        else strheading += "  Month : All";

        // The action from the query only adds a suffix to the heading here; which writer runs is
        // decided by the caller.
        string straction = "";

        if (queryParams["aAction"] != null) straction = queryParams["aAction"].ToString();

        if (straction == "MAPINVOICE") strheading += " (MAP INVOICE)";

        if (straction == "MARKASMATCHED") strheading += " (MARK AS MATCHED)";

        if (straction == "NOTELIGIBLE") strheading += " (Not eligible for ITC)";

        // These hold the last printed books and GSTN period, date, place of supply and invoice
        // number. They are not cleared per invoice. They are only compared when both sides were
        // found in the same pass, so a value left over from an earlier invoice never enters a
        // comparison.
        string emptyText = "";

        string softPeriod = emptyText;

        string gstnPeriod = emptyText;

        string softDate = emptyText;

        string gstnDate = emptyText;

        string softPos = emptyText;

        string gstnPos = emptyText;

        string softInvoiceNo = emptyText;

        string gstnInvoiceNo = emptyText;

        // The thirteen columns A to M are the span used for every merge, fill and border on this
        // sheet.
        int colCount = 13;

        // The dataset is fetched once for the whole sheet, and only its first table is read.
        System.Data.DataSet ds_recon = Reconciliation_SummaryRecordWiseMAPINVOICE(type, nature);

        string cellValue = "";

        // A sheet is added first, and all writes below go to Worksheets[sheetno]; the caller
        // passes the index of the sheet to fill.
        book.Worksheets.Add();

        string orw = "A1";

        EvraNia.Coffice objCoffice = new EvraNia.Coffice();

        // The client title comes from the Name column of the client row for sCodeNo, followed by
        // the financial year.
        System.Data.DataRow reader = objCoffice.GetClientDetailDro("Name", sCodeNo, 0);

        string sclient = reader["Name"].ToString();

        string fy = "F.Y.:" + iyear.ToString() + "-" + Convert.ToString(iyear + 1);

        sclient = sclient + " (" + fy + ")";

        // The sheet tab takes the type argument, such as "invoice" or "note".
        book.Worksheets[sheetno].Name = type;

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";

        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[orw].Value = sclient;

        book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

        // The client title in A1 is merged across A to M so it spans the whole table.
        book.Worksheets[sheetno].Range[1, 1, 1, colCount].Merge();

        orw = "A2";

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";

        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[orw].Value = strheading;

        book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

        // Row 3 is the first free row after the title and heading; print_row only moves forward
        // from here.
        int print_row = 3;

        // printExFlag is cleared here and tested after getMAPINVOICE. The whole party section is
        // written only if the flag is true again by then; otherwise the sheet holds just the two
        // title rows.
        printExFlag = false;

        // getMAPINVOICE filters the first table according to ismarkasMatched. Everything below
        // reads only reconTable.
        System.Data.DataTable reconTable = getMAPINVOICE(ds_recon.Tables[0], ismarkasMatched);

        System.Data.DataView view = reconTable.DefaultView;

        // ToTable with distinct set to true keeps one row per ctin and cname pair, so each party
        // gets exactly one block.
        System.Data.DataTable distTable = view.ToTable(true, "ctin", "cname");

        // These running amounts are split by side: soft is the books side, gstn the portal side,
        // and diff is gstn minus soft. All of them are zeroed again per party and per invoice.
        decimal softZero = new decimal(0);

        decimal softCsamt = softZero;

        decimal softSamt = softZero;

        decimal softCamt = softZero;

        decimal softIamt = softZero;

        decimal softTxval = softZero;

        decimal softVal = softZero;

        decimal gstnZero = new decimal(0);

        decimal gstnCsamt = gstnZero;

        decimal gstnSamt = gstnZero;

        decimal gstnCamt = gstnZero;

        decimal gstnIamt = gstnZero;

        decimal gstnTxval = gstnZero;

        decimal gstnVal = gstnZero;

        decimal diffZero = new decimal(0);

        decimal diffCsamt = diffZero;

        decimal diffSamt = diffZero;

        decimal diffCamt = diffZero;

        decimal diffIamt = diffZero;

        decimal diffTxval = diffZero;

        decimal diffVal = diffZero;

        int rowIndex = 0;

        int invoiceIndex = 0;

        System.Data.DataRow[] matchedRows = null;

        int srNo = 0;

        string rowFilter = "";

        // This gates the whole party and invoice output on the flag discussed where it was reset.
        if (printExFlag == true)
        {

            // Each pass prints one party block: a caption, a header row, then its invoices.
            for (int i = 0; i < distTable.Rows.Count; i++)
            {

                strcname = Convert.ToString(distTable.Rows[i]["cname"]);

                strctin = Convert.ToString(distTable.Rows[i]["ctin"]);

                orw = "A" + print_row.ToString();

                book.Worksheets[sheetno].Cells.Font.Name = "Arial";

                book.Worksheets[sheetno].Cells.Font.Size = 9;

                // The party caption reads "name( ctin )" and is merged and centred across A to M.
                book.Worksheets[sheetno].Cells[orw].Value = strcname + "( " + strctin + " )";

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                book.Worksheets[sheetno].Range[print_row, 1, print_row, colCount].Merge();

                book.Worksheets[sheetno].Cells[print_row, 1, print_row, colCount].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

                print_row++;

                // Widths set through row-1 cells apply to the whole columns. They are the same on
                // every pass, and only column C takes its width from PeriodWid.
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);

                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);

                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(PeriodWid);

                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);

                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12);

                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(13);

                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);

                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(30);

                // Header labels run A to M in the same order the invoice lines fill them.
                orw = "A" + print_row.ToString();

                book.Worksheets[sheetno].Cells[orw].Value = "Sr";

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                orw = "B" + print_row.ToString();

                book.Worksheets[sheetno].Cells[orw].Value = "Source";

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                orw = "C" + print_row.ToString();

                book.Worksheets[sheetno].Cells[orw].Value = "Period";

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                orw = "D" + print_row.ToString();

                book.Worksheets[sheetno].Cells[orw].Value = "Invoice No";

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                orw = "E" + print_row.ToString();

                book.Worksheets[sheetno].Cells[orw].Value = "Place of supply";

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                orw = "F" + print_row.ToString();

                book.Worksheets[sheetno].Cells[orw].Value = "Invoice Date";

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                orw = "G" + print_row.ToString();

                book.Worksheets[sheetno].Cells[orw].Value = "Invoice Value ";

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                orw = "H" + print_row.ToString();

                book.Worksheets[sheetno].Cells[orw].Value = "Taxable Value ";

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                orw = "I" + print_row.ToString();

                book.Worksheets[sheetno].Cells[orw].Value = "IGST";

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                orw = "J" + print_row.ToString();

                book.Worksheets[sheetno].Cells[orw].Value = "CGST";

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                orw = "K" + print_row.ToString();

                book.Worksheets[sheetno].Cells[orw].Value = "SGST";

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                orw = "L" + print_row.ToString();

                book.Worksheets[sheetno].Cells[orw].Value = "CESS";

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                orw = "M" + print_row.ToString();

                book.Worksheets[sheetno].Cells[orw].Value = "Remark/Matching Criteria";

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                // The totals are zeroed per party; the invoice loop zeroes them again before each
                // use.
                decimal headSoftZero = new decimal(0);

                softCsamt = headSoftZero;

                softSamt = headSoftZero;

                softCamt = headSoftZero;

                softIamt = headSoftZero;

                softTxval = headSoftZero;

                softVal = headSoftZero;

                decimal headGstnZero = new decimal(0);

                gstnCsamt = headGstnZero;

                gstnSamt = headGstnZero;

                gstnCamt = headGstnZero;

                gstnIamt = headGstnZero;

                gstnTxval = headGstnZero;

                gstnVal = headGstnZero;

                decimal headDiffZero = new decimal(0);

                diffCsamt = headDiffZero;

                diffSamt = headDiffZero;

                diffCamt = headDiffZero;

                diffIamt = headDiffZero;

                diffTxval = headDiffZero;

                diffVal = headDiffZero;

                book.Worksheets[sheetno].Cells[orw].Font.Bold = true;

                // The header row is wrapped, filled with ColHeadingGrid and given inner and outer
                // borders.
                book.Worksheets[sheetno].Range[print_row, 1, print_row, colCount].WrapText = true;

                book.Worksheets[sheetno].Range[print_row, 1, print_row, colCount].Interior.Color = ColHeadingGrid;

                book.Worksheets[sheetno].Cells[print_row, 1, print_row, colCount].Borders[NativeExcel.XlBordersIndex.xlInsideHorizontal].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

                book.Worksheets[sheetno].Cells[print_row, 1, print_row, colCount].Borders[NativeExcel.XlBordersIndex.xlInsideVertical].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

                book.Worksheets[sheetno].Cells[print_row, 1, print_row, colCount].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

                book.Worksheets[sheetno].Cells[print_row, 1, print_row, colCount].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

                print_row++;

                // Sr numbering restarts at 1 for each party.
                int resetIndex = 0;

                srNo = resetIndex;

                invoiceIndex = resetIndex;

                rowIndex = resetIndex;

                matchedRows = null;

                rowFilter = "";

                // partyView is the same DefaultView used for distTable. Changing its RowFilter
                // does not affect the party loop because distTable is already a separate table.
                // Apostrophes in cname are doubled for the filter syntax, so O'Neil becomes
                // 'O''Neil'.
                System.Data.DataView partyView = reconTable.DefaultView;

                partyView.RowFilter = "ctin= '" + strctin + "' and cname = '" + strcname.Replace("'", "''") + "'";

                // Each distinct invid and period pair of the party becomes one invoice block, so
                // the same invid in two periods prints twice.
                System.Data.DataTable dtInvoices = partyView.ToTable(true, "invid", "period");

                string strInvId = "";

                string strInvPeriod = "";

                invoiceIndex = 0;

                for (; invoiceIndex < dtInvoices.Rows.Count; invoiceIndex++)
                {

                    strInvId = dtInvoices.Rows[invoiceIndex]["invid"].ToString();

                    strInvPeriod = dtInvoices.Rows[invoiceIndex]["period"].ToString();

                    // This selects the books-side rows of the invoice by invid, period, party and
                    // source 'soft'.
                    rowFilter = "invid = " + strInvId + " and period = " + strInvPeriod + " and source = 'soft' and ctin ='" + strctin + "' and cname = '" + strcname.Replace("'", "''") + "'";

                    matchedRows = reconTable.Select(rowFilter, "");

                    // srNo counts invoice blocks, not sheet rows, and is printed only on the books
                    // line.
                    srNo++;

                    orw = "A" + print_row.ToString();

                    book.Worksheets[sheetno].Cells[orw].Value = srNo.ToString();

                    orw = "B" + print_row.ToString();

                    book.Worksheets[sheetno].Cells[orw].Value = "As per Records";

                    if (supply_type == "out") book.Worksheets[sheetno].Cells[orw].Value = "As per Books";

                    // Zeroing per invoice makes a missing side count as zero in the differences,
                    // instead of reusing the previous invoice's amounts.
                    decimal rowSoftZero = new decimal(0);

                    softCsamt = rowSoftZero;

                    softSamt = rowSoftZero;

                    softCamt = rowSoftZero;

                    softIamt = rowSoftZero;

                    softTxval = rowSoftZero;

                    softVal = rowSoftZero;

                    decimal rowGstnZero = new decimal(0);

                    gstnCsamt = rowGstnZero;

                    gstnSamt = rowGstnZero;

                    gstnCamt = rowGstnZero;

                    gstnIamt = rowGstnZero;

                    gstnTxval = rowGstnZero;

                    gstnVal = rowGstnZero;

                    decimal rowDiffZero = new decimal(0);

                    diffCsamt = rowDiffZero;

                    diffSamt = rowDiffZero;

                    diffCamt = rowDiffZero;

                    diffIamt = rowDiffZero;

                    diffTxval = rowDiffZero;

                    diffVal = rowDiffZero;

                    gstnFound = softFound = 0;

                    rowIndex = 0;

                    // Only the first matching row (rowIndex 0) is printed, even if the filter
                    // returns several.
                    if (matchedRows.Length > 0)
                    {

                        softFound = 1;

                        // swperiod is shown as a short month via getMonthshortFirstThree, but the
                        // raw value is what the period comparison uses.
                        softPeriod = matchedRows[rowIndex]["swperiod"].ToString();

                        orw = "C" + print_row.ToString();

                        cellValue = getMonthshortFirstThree(softPeriod);

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 0, false, sheetno);

                        orw = "D" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["inum"].ToString();

                        softInvoiceNo = cellValue;

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 0, false, sheetno);

                        orw = "E" + print_row.ToString();

                        // Column E shows the state name for the pos code, while softPos keeps the
                        // raw code, so the comparison is on codes, not names.
                        cellValue = gststatenamebygstcode(matchedRows[rowIndex]["pos"].ToString());

                        softPos = matchedRows[rowIndex]["pos"].ToString();

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 0, false, sheetno);

                        orw = "F" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["idt"].ToString();

                        // A non-blank date is reparsed and stored as dd/MMM/yyyy, and that string
                        // is what gets compared. Two dates that differ only in time of day
                        // therefore compare equal, and a blank date stays blank.
                        if (cellValue.Trim() != "") cellValue = Convert.ToDateTime(cellValue).ToString("dd/MMM/yyyy");

                        softDate = cellValue;

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 0, false, sheetno);

                        orw = "G" + print_row.ToString();

                        // Amount columns G to L print the raw text with flag 1, while text columns
                        // use 0. CDec parses the same value for the difference arithmetic.
                        cellValue = matchedRows[rowIndex]["val"].ToString();

                        softVal = CDec(matchedRows[rowIndex]["val"].ToString());

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                        orw = "H" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["txval"].ToString();

                        softTxval = CDec(matchedRows[rowIndex]["txval"].ToString());

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                        orw = "I" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["iamt"].ToString();

                        softIamt = CDec(matchedRows[rowIndex]["iamt"].ToString());

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                        orw = "J" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["camt"].ToString();

                        softCamt = CDec(matchedRows[rowIndex]["camt"].ToString());

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                        orw = "K" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["samt"].ToString();

                        softSamt = CDec(matchedRows[rowIndex]["samt"].ToString());

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                        orw = "L" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["csamt"].ToString();

                        softCsamt = CDec(matchedRows[rowIndex]["csamt"].ToString());

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                        orw = "M" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["remark"].ToString();

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 0, false, sheetno);

                        book.Worksheets[sheetno].Range[print_row, 1, print_row, colCount].Interior.Color = HighLightCol;

                        print_row++;

                    }

                    // A missing books row still uses one line, which shows only Sr and the source
                    // label. This keeps the books and GSTN lines of an invoice on fixed, adjacent
                    // rows.
                    if (matchedRows.Length == 0) print_row++;

                    // The GSTN side uses the same filter with source 'gstn'.
                    rowFilter = "invid = " + strInvId + " and period = " + strInvPeriod + " and source = 'gstn' and ctin ='" + strctin + "' and cname = '" + strcname.Replace("'", "''") + "'";

                    matchedRows = reconTable.Select(rowFilter, "");

                    // The GSTN label is written before the lookup, so it appears even when the
                    // portal has no row.
                    orw = "B" + print_row.ToString();

                    book.Worksheets[sheetno].Cells[orw].Value = "As per GSTR-4A";

                    if (supply_type == "out") book.Worksheets[sheetno].Cells[orw].Value = "As per GSTN";

                    // Match level and description come only from the GSTN row. With no GSTN row
                    // they stay empty, and an empty description counts as not "ok" below.
                    strMatchLevel = "";

                    strMatchLevelDesc = "";

                    if (matchedRows.Length > 0)
                    {

                        rowIndex = 0;

                        gstnFound = 1;

                        strMatchLevel = matchedRows[rowIndex]["matchlevel"].ToString();

                        strMatchLevelDesc = matchedRows[rowIndex]["matchlevel_desc"].ToString();

                        gstnPeriod = matchedRows[rowIndex]["swperiod"].ToString();

                        orw = "C" + print_row.ToString();

                        cellValue = getMonthshortFirstThree(gstnPeriod);

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 0, false, sheetno);

                        orw = "D" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["inum"].ToString();

                        gstnInvoiceNo = cellValue;

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 0, false, sheetno);

                        orw = "E" + print_row.ToString();

                        cellValue = gststatenamebygstcode(matchedRows[rowIndex]["pos"].ToString());

                        gstnPos = matchedRows[rowIndex]["pos"].ToString();

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 0, false, sheetno);

                        orw = "F" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["idt"].ToString();

                        if (cellValue.Trim() != "") cellValue = Convert.ToDateTime(cellValue).ToString("dd/MMM/yyyy");

                        gstnDate = cellValue;

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 0, false, sheetno);

                        orw = "G" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["val"].ToString();

                        gstnVal = CDec(matchedRows[rowIndex]["val"].ToString());

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                        orw = "H" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["txval"].ToString();

                        gstnTxval = CDec(matchedRows[rowIndex]["txval"].ToString());

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                        orw = "I" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["iamt"].ToString();

                        gstnIamt = CDec(matchedRows[rowIndex]["iamt"].ToString());

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                        orw = "J" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["camt"].ToString();

                        gstnCamt = CDec(matchedRows[rowIndex]["camt"].ToString());

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                        orw = "K" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["samt"].ToString();

                        gstnSamt = CDec(matchedRows[rowIndex]["samt"].ToString());

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                        orw = "L" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["csamt"].ToString();

                        gstnCsamt = CDec(matchedRows[rowIndex]["csamt"].ToString());

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                        orw = "M" + print_row.ToString();

                        cellValue = matchedRows[rowIndex]["remark"].ToString();

                        print_excelValueMultiplesheet(ref book, orw, cellValue, 0, false, sheetno);

                        book.Worksheets[sheetno].Range[print_row, 1, print_row, colCount].Interior.Color = HighLightCol1;

                        print_row++;

                    }

                    // As on the books side, a missing GSTN row still uses its line.
                    if (matchedRows.Length == 0) print_row++;
                    // Each difference is GSTN minus books. For example, books IGST 180 against
                    // GSTN IGST 0 with GSTN CGST 90 and SGST 90 gives IGST -180, CGST 90 and SGST
                    // 90. If the GSTN row is missing, books value 5000 gives -5000.
                    diffVal = gstnVal - softVal;

                    diffTxval = gstnTxval - softTxval;

                    diffIamt = gstnIamt - softIamt;

                    diffCamt = gstnCamt - softCamt;

                    diffSamt = gstnSamt - softSamt;

                    diffCsamt = gstnCsamt - softCsamt;

                    strMatchText = "";

                    // All four text comparisons and the match-level text need both sides found and
                    // a description other than "ok", compared after trimming and lowercasing.
                    if (gstnFound > 0 && softFound > 0 && strMatchLevelDesc.Trim().Trim().ToLower() != "ok") strMatchText = fnMatchLevelText(strMatchLevel);

                    strPeriodDiff = "";

                    // The period comparison uses the raw swperiod values, not the short month text
                    // shown in column C.
                    if (gstnFound > 0 && softFound > 0 && strMatchLevelDesc.Trim().Trim().ToLower() != "ok") strPeriodDiff = gstnPeriod == softPeriod ? "" : "Mismatch";

                    strInvoiceNoDiff = "";

                    if (gstnFound > 0 && softFound > 0 && strMatchLevelDesc.Trim().Trim().ToLower() != "ok") strInvoiceNoDiff = gstnInvoiceNo == softInvoiceNo ? "" : "Mismatch";

                    strPosDiff = "";

                    if (gstnFound > 0 && softFound > 0 && strMatchLevelDesc.Trim().Trim().ToLower() != "ok") strPosDiff = gstnPos == softPos ? "" : "Mismatch";

                    strDateDiff = "";

                    if (gstnFound > 0 && softFound > 0 && strMatchLevelDesc.Trim().Trim().ToLower() != "ok") strDateDiff = gstnDate == softDate ? "" : "Mismatch";

                    // A description of "ok" suppresses the Difference line even when amounts
                    // differ. Otherwise the line appears if any text mismatch or nonzero amount
                    // difference exists. An invoice found on one side only gets a Difference line
                    // whenever any of its amounts is nonzero.
                    if (strMatchLevelDesc.Trim().Trim().ToLower() != "ok")

                        if (strMatchText.Trim() != "" || strPeriodDiff.Trim() != "" || strInvoiceNoDiff.Trim() != "" || strPosDiff.Trim() != "" || strDateDiff.Trim() != "" || diffVal != new decimal(0) || diffTxval != new decimal(0) || diffIamt != new decimal(0) || diffCamt != new decimal(0) || diffSamt != new decimal(0) || diffCsamt != new decimal(0))
                        {

                            orw = "B" + print_row.ToString();

                            // The Difference label is red, italic and right-aligned, so it reads
                            // as a note under the two source lines.
                            book.Worksheets[sheetno].Cells[orw].Value = "Difference";

                            book.Worksheets[sheetno].Cells[orw].Font.Color = System.Drawing.Color.Red;

                            book.Worksheets[sheetno].Cells[orw].Font.Italic = true;

                            book.Worksheets[sheetno].Cells[orw].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;

                            orw = "C" + print_row.ToString();

                            cellValue = "";

                            // Columns C to F carry "Mismatch" or stay blank. They are blank
                            // whenever the text comparisons were skipped.
                            cellValue = strPeriodDiff;

                            print_excelValueMultiplesheet(ref book, orw, cellValue, 0, false, sheetno);

                            book.Worksheets[sheetno].Cells[orw].Font.Color = System.Drawing.Color.Red;

                            orw = "D" + print_row.ToString();

                            cellValue = "";

                            cellValue = strInvoiceNoDiff;

                            print_excelValueMultiplesheet(ref book, orw, cellValue, 0, false, sheetno);

                            book.Worksheets[sheetno].Cells[orw].Font.Color = System.Drawing.Color.Red;

                            orw = "E" + print_row.ToString();

                            cellValue = "";

                            cellValue = strPosDiff;

                            print_excelValueMultiplesheet(ref book, orw, cellValue, 0, false, sheetno);

                            book.Worksheets[sheetno].Cells[orw].Font.Color = System.Drawing.Color.Red;

                            orw = "F" + print_row.ToString();

                            cellValue = "";

                            cellValue = strDateDiff;

                            print_excelValueMultiplesheet(ref book, orw, cellValue, 0, false, sheetno);

                            book.Worksheets[sheetno].Cells[orw].Font.Color = System.Drawing.Color.Red;

                            orw = "G" + print_row.ToString();

                            // A zero difference prints as a blank cell, and a nonzero one prints
                            // in red.
                            cellValue = (diffVal != new decimal(0)) ? diffVal.ToString() : "";

                            print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                            if (diffVal != new decimal(0)) book.Worksheets[sheetno].Cells[orw].Font.Color = System.Drawing.Color.Red;

                            orw = "H" + print_row.ToString();

                            cellValue = (diffTxval != new decimal(0)) ? diffTxval.ToString() : "";

                            print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                            if (diffTxval != new decimal(0)) book.Worksheets[sheetno].Cells[orw].Font.Color = System.Drawing.Color.Red;

                            orw = "I" + print_row.ToString();

                            cellValue = (diffIamt != new decimal(0)) ? diffIamt.ToString() : "";

                            print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                            if (diffIamt != new decimal(0)) book.Worksheets[sheetno].Cells[orw].Font.Color = System.Drawing.Color.Red;

                            orw = "J" + print_row.ToString();

                            cellValue = (diffCamt != new decimal(0)) ? diffCamt.ToString() : "";

                            print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                            if (diffCamt != new decimal(0)) book.Worksheets[sheetno].Cells[orw].Font.Color = System.Drawing.Color.Red;

                            orw = "K" + print_row.ToString();

                            cellValue = (diffSamt != new decimal(0)) ? diffSamt.ToString() : "";

                            print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                            if (diffSamt != new decimal(0)) book.Worksheets[sheetno].Cells[orw].Font.Color = System.Drawing.Color.Red;

                            orw = "L" + print_row.ToString();

                            cellValue = (diffCsamt != new decimal(0)) ? diffCsamt.ToString() : "";

                            print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                            if (diffCsamt != new decimal(0)) book.Worksheets[sheetno].Cells[orw].Font.Color = System.Drawing.Color.Red;

                            orw = "M" + print_row.ToString();

                            // Column M carries the text fnMatchLevelText produced for the GSTN
                            // match level.
                            cellValue = strMatchText;

                            print_excelValueMultiplesheet(ref book, orw, cellValue, 1, false, sheetno);

                            book.Worksheets[sheetno].Cells[orw].Font.Color = System.Drawing.Color.Red;

                        }

                    // The two increments leave one blank row after a Difference line. When no
                    // Difference line was written they leave two blank rows, so invoice blocks
                    // stay separated.
                    print_row++;

                    print_row++;

                }

            }

        }



    }



    /// <summary>
    /// This is the request entry for the record-wise report. It builds the workbook, fills sheets 1
    /// and 2 with the writer matching the action and nature, then delivers the result. Without
    /// sendmail it sends base64 text in the response; with sendmail it zips the workbook, attaches
    /// it to a mail stored in session and redirects.
    /// </summary>
    private void print_GSTR_4A_Recon_recordwise()
    {

        // nature defaults to b2b. Only b2b or cdn select the original tables; any other value
        // selects the amended ones below.
        string ar_nature = "b2b";

        if (queryParams["nature"] != null) ar_nature = queryParams["nature"].ToString();

        // These flags depend only on whether the key is present, not on its value.
        bool isSendMael = (queryParams["sendmail"] != null) ? true : false;

        bool isMailGrid = (queryParams["mailgrid"] != null) ? true : false;

        string strEmailid = (queryParams["Emailid"] != null) ? queryParams["Emailid"].ToString() : "";

        // int.Parse throws here and on filter below if the value is missing or not numeric.
        int iyear = int.Parse(queryParams["year"]);

        int iperiod = int.Parse(queryParams["period"]);

        string strctin = queryParams["ctin"].ToString();

        string strcname = queryParams["cname"].ToString();

        // The workbook is created once and passed by reference to each sheet writer, which adds
        // its own sheet.
        NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();

        string strheading = "GSTR-4A Reconciliation Summary";

        string strsq = "";

        // filter picks a status label that is added to the heading in parentheses; a value outside
        // 1 to 4 adds none.
        if (int.Parse(queryParams["filter"]) == 1) strsq = "Partly Matched";

        if (int.Parse(queryParams["filter"]) == 2) strsq = "Matched";

        if (int.Parse(queryParams["filter"]) == 2) strsq = "UnMatched";

        if (int.Parse(queryParams["filter"]) == 3) strsq = "Not in GSTR-4A";

        if (int.Parse(queryParams["filter"]) == 4) strsq = "Not in Records";

        if (strsq.Trim() != "") strheading = strheading + " (" + strsq + ")";

        // A period of 0 reads "Month : All"; any other value is turned into a month name by
        // Return_MonName.
        if (iperiod != 0)
        {

            GstReporting.clspcommon objclspcommon = new GstReporting.clspcommon();

            strheading = strheading + "  Month : " + objclspcommon.Return_MonName(iperiod);
        }
        else strheading += "  Month : All";

        // The action both adds a heading suffix and, below, decides which sheet writers run.
        string straction = "";

        if (queryParams["aAction"] != null) straction = queryParams["aAction"].ToString();

        if (straction == "MAPINVOICE") strheading += " (MAP INVOICE)";

        if (straction == "MARKASMATCHED") strheading += " (MARK AS MATCHED)";

        if (straction == "NOTELIGIBLE") strheading += " (Not eligible for I/C)";

        // The financial year string is used only in the mail body.
        string fy = "F.Y.:" + iyear.ToString() + "-" + Convert.ToString(iyear + 1);

        if (book != null)
        {

            // Without braces, each inner if/else pairs with itself, so the later else-if chain
            // belongs to the outer action tests. MAPINVOICE and MARKASMATCHED write invoices to
            // sheet 1 and notes to sheet 2. They use b2b/cdn for the original nature and b2ba/cdna
            // for anything else. NOTELIGIBLE and delinkInvoice write only sheet 1.
            if (straction == "MAPINVOICE")

                if (ar_nature.Trim().ToLower() == "b2b" || ar_nature.Trim().ToLower() == "cdn")
                {

                    // The fourth argument is "0" for MAPINVOICE and "1" for MARKASMATCHED; it is
                    // what getMAPINVOICE receives as ismarkasMatched.
                    print_GSTR_4A_Recon_recordwiseDetailsMAPINVOICE(ref book, "invoice", 1, "0", "b2b");

                    print_GSTR_4A_Recon_recordwiseDetailsMAPINVOICE(ref book, "note", 2, "0", "cdn");

                }
                else
                {

                    print_GSTR_4A_Recon_recordwiseDetailsMAPINVOICE(ref book, "invoice", 1, "0", "b2ba");

                    print_GSTR_4A_Recon_recordwiseDetailsMAPINVOICE(ref book, "note", 2, "0", "cdna");

                }

            else if (straction == "MARKASMATCHED")

                if (ar_nature.Trim().ToLower() == "b2b" || ar_nature.Trim().ToLower() == "cdn")
                {

                    print_GSTR_4A_Recon_recordwiseDetailsMAPINVOICE(ref book, "invoice", 1, "1", "b2b");

                    print_GSTR_4A_Recon_recordwiseDetailsMAPINVOICE(ref book, "note", 2, "1", "cdn");

                }
                else
                {

                    print_GSTR_4A_Recon_recordwiseDetailsMAPINVOICE(ref book, "invoice", 1, "1", "b2ba");

                    print_GSTR_4A_Recon_recordwiseDetailsMAPINVOICE(ref book, "note", 2, "1", "cdna");

                }

            else if (straction == "NOTELIGIBLE") print_GSTR_4A_Recon_recordwiseDetailsNOTELIGIBLE(ref book, "invoice", 1);

            else if (straction == "delinkInvoice") print_GSTR_4A_Recon_recordwiseDetailsdelinkInvoice(ref book, "invoice", 1);

            else if (ar_nature.Trim().ToLower() == "b2b" || ar_nature.Trim().ToLower() == "cdn")
            {

                // With no action, or one not listed above, the standard detail and note writers
                // fill sheets 1 and 2.
                print_GSTR_4A_Recon_recordwiseDetails(ref book, "invoice", 1, "b2b");

                print_GSTR_4A_Recon_recordwiseDetailsNote(ref book, "note", 2, "cdn");
            }
            else
            {

                print_GSTR_4A_Recon_recordwiseDetails(ref book, "invoice", 1, "b2ba");

                print_GSTR_4A_Recon_recordwiseDetailsNote(ref book, "note", 2, "cdna");
            }

            System.IO.Stream stream;

            System.Byte[] binaryData;

            // Without sendmail the workbook goes straight back in this response, and the mail
            // branch never runs.
            if (isSendMael == false)
            {

                stream = new System.IO.MemoryStream();

                // xlExcel8 is the binary .xls format. The stream is rewound and copied into a byte
                // array of its exact length.
                book.SaveAs(stream, NativeExcel.XlFileFormat.xlExcel8);

                binaryData = new System.Byte[stream.Length];

                stream.Position = 0;

                stream.Read(binaryData, 0, (int)stream.Length);

                stream.Close();

                // The response body is just the base64 text of the workbook. The session also
                // keeps a file name, a marker and the raw bytes.
                hdnExcelData.Value = Convert.ToBase64String(binaryData);

                Session["sFilename"] = "clt.xls";

                Session["sXLVal"] = "ExcelReport";

                Session["ExcelExcel"] = binaryData;

                Response.Clear();

                Response.Write(hdnExcelData.Value);

                // Response.End stops the request (in ASP.NET it aborts the thread), so nothing
                // after it runs for a download.
                Response.End();
                return;
            }
            // The mail path needs a temporary file under ~/BrineVik, and the GUID in its name
            // keeps concurrent requests apart.
            string sPath = Server.MapPath("~/BrineVik");
            // Each request writes its zip to a path of its own.
            string strDocumentFileName = System.IO.Path.Combine(sPath, "GSTR_4A_Recordwise_" + Guid.NewGuid().ToString("N") + ".zip");

            //chk existance of zip and delete
            if (System.IO.File.Exists(strDocumentFileName)) System.IO.File.Delete(strDocumentFileName);

            //convert workoobk to xls format

            stream = new System.IO.MemoryStream();
            // The workbook is saved again here because the download branch, which saved it before,
            // was not taken.
            book.SaveAs(stream, NativeExcel.XlFileFormat.xlExcel8);
            binaryData = new System.Byte[stream.Length];
            stream.Position = 0;
            stream.Read(binaryData, 0, (int)stream.Length);
            stream.Close();

            //creat zipfile
            var buffer = new byte[4096];

            // The zip is built in memory at level 9, the highest compression, with one entry
            // holding the .xls bytes.
            System.IO.MemoryStream data_outputStream = new System.IO.MemoryStream();
            ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(data_outputStream);
            zipStream.SetLevel(9);

            System.IO.MemoryStream data_memoryStream = new System.IO.MemoryStream(binaryData);
            data_memoryStream.Position = 0;

            //create zip entry
            zipStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_Recordwise.xls"));
            // This copies the workbook bytes into the entry through a 4096-byte buffer.
            ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(data_memoryStream, zipStream, buffer);
            zipStream.CloseEntry();
            // Finish writes the zip's central directory while data_outputStream stays open for
            // reading.
            zipStream.Finish();

            // write to memorystream
            data_outputStream.Capacity = (int)data_outputStream.Length;
            data_outputStream.Position = 0;
            // GetBuffer returns the whole internal array. Trimming Capacity to Length first makes
            // the array exactly the zip's size, so no spare zero bytes reach the file.
            byte[] data = data_outputStream.GetBuffer();

            //write to zip file
            System.IO.File.WriteAllBytes(strDocumentFileName, data);

            //send the zipfile as attachment with mail
            binaryData = System.IO.File.ReadAllBytes(strDocumentFileName);
            // The zip is written to disk, read back as the attachment bytes, then deleted, so no
            // file remains after the request.
            System.IO.File.Delete(strDocumentFileName);

            // The mailer is built for sCodeNo, and the subject starts with the name getCompname
            // returns for it.
            EvraNia.CoMailer.MailUtil SM = new EvraNia.CoMailer.MailUtil(sCodeNo);
            SM.Subject = getCompname(sCodeNo) + " : Please find GSTR4A Reconciliation Summary Recordwise";
            SM.Header = "Dear Sir/Madam,";
            // The mail body repeats the heading built above, with its status, month and action
            // suffixes, plus the financial year.
            string strBody = " Please Check " + strheading + " " + fy;
            SM.Body = strBody;
            SM.Footer = "By BrineVik";
            SM.AddFile(binaryData, "GSTR4A_ReconciliationSummaryRecordwise.zip");
            SM.MailFrom = "BrineVik";
            // The mailer is stored in session as Co_Mail before the redirect.
            Session["Co_Mail"] = SM;

            // mailgrid picks the party-wise page and its absence the record-wise page. In both
            // cases the email id from the query is passed as mailidsend.
            if (isMailGrid == false)
            {

                SM.Redirect("~/BrineVik/GSTR1/GSTR4A_Reconciliation_Recordwise.htm", "~/BrineVik/GSTR1/GSTR4A_Reconciliation_Recordwise.htm", -1, "mailidsend=" + strEmailid);

            }
            else
            {

                SM.Redirect("~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", -1, "mailidsend=" + strEmailid);

            }

        }

    }

}
