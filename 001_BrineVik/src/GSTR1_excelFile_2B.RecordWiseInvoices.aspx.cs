/*
 * Builds a record-wise reconciliation sheet that sets each invoice from the user's own records
 * (source 'soft') beside the same invoice from the return data (source 'gstn'). It also loads the
 * rows for that sheet through two stored-procedure wrappers. The wrappers read the page's
 * QueryParams and sCodeNo, rename the first table of the result, and return null if anything
 * inside them throws. The print method reads year, period, ctin or the ctinBulk/cnameBulk fields,
 * and the filter code from the same QueryParams. It writes a four-row header block, then one block
 * per distinct invid/period pair: a records row, a return-data row, and an optional difference
 * row. Filter codes 3 and 4 each suppress one side and the difference row, so those sheets hold
 * one row per invoice.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web.SessionState;
using System.Web.UI;
using EvraNia;
using GstReporting;
using NativeExcel;
using GSTExtLib;
using EvraNia.CommFunctions;
using Newtonsoft.Json.Linq;

public partial class BrineVik_GSTR1_excelFile_2B : Page, IRequiresSessionState
{
    /// <summary>
    /// Fills Worksheets[sheetno] from ds.Tables[0], which must carry invid, period, source,
    /// swperiod, source_year, inum, pos, idt, val, txval, iamt, camt, samt, csamt, cfs3B, fldtr1,
    /// rchrg, remark, matchlevel and matchlevel_desc. Worksheets.Add appends a sheet, but every
    /// later write goes to index sheetno, so the caller's sheetno alone decides which sheet is
    /// named type and filled.
    /// </summary>
    private void print_GSTR_2B_Recon_recordwiseDetails(ref IWorkbook book, string type, int sheetno, string nature,
        DataSet ds)
    {
        // Light fills that tell the two sides apart: the first shades records rows and the second
        // shades return-data rows, across columns A to O only.
        Color recordsRowColor = ColorTranslator.FromHtml("#fff2cc");
        Color gstnRowColor = ColorTranslator.FromHtml("#e2efda");
        string matchLevelText = "";
        string periodMismatch = "";
        string invoiceNoMismatch = "";
        string posMismatch = "";
        string dateMismatch = "";
        string matchLevel = "";
        string matchLevelDesc = "";
        int recordsFound;
        // Both flags start at 0 and are set to 1 per invoice when that side has a row; the
        // mismatch checks further down run only when both are 1.
        int gstnFound = recordsFound = 0;
        // int.Parse throws on a missing or non-numeric value, and nothing here catches it, so a
        // bad year or period ends the export with an exception.
        int year = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);
        string ctin = "";
        string cname = "";
        // A single-party request names the party in the query string; otherwise the ctinBulk and
        // cnameBulk fields supply it for the row-3 caption.
        if (QueryParams["ctin"] != null)
        {
            ctin = QueryParams["ctin"].ToString();
            cname = QueryParams["cname"].ToString();
        }
        else
        {
            ctin = ctinBulk;
            cname = cnameBulk;
        }

        string title = "GSTR-2A Reconciliation Summary";
        string filterText = "";
        // Filter codes map to title suffixes as 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in
        // GSTR-2A, 4 Not in Records; any other code leaves the title without a suffix. The same
        // codes later decide which rows are printed.
        if (int.Parse(QueryParams["filter"]) == 1) filterText = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) filterText = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) filterText = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) filterText = "Not in GSTR-2A";
        if (int.Parse(QueryParams["filter"]) == 4) filterText = "Not in Records";
        if (filterText.Trim() != "") title = title + " (" + filterText + ")";
        clspcommon common;
        // A period of 0 stands for every month, so the title says All instead of looking up a
        // month name.
        if (period != 0)
        {
            common = new clspcommon();
            title = title + "  Month : " + common.Return_MonName(period);
        }
        else
        {
            title += "  Month : All";
        }

        var blank = "";
        var recordsPeriod = blank;
        var gstnPeriod = blank;
        var recordsDate = blank;
        var gstnDate = blank;
        var recordsPos = blank;
        var gstnPos = blank;
        var recordsInvoiceNo = blank;
        var gstnInvoiceNo = blank;
        // Sixteen columns are A to P; merges, header styling and borders use all of them, while
        // row shading stops at columnCount - 1 so column P, the remark, is never filled.
        int columnCount = 16;
        string cellValue = "";
        book.Worksheets.Add();
        var cellLocation = "A1";
        var coffice = new Coffice();
        // The client's name and GSTIN come from the row returned for sCodeNo; for a year Y the
        // heading reads "Name (GSTIN) (F.Y.:Y-Y+1)".
        DataRow clientDetailDro = coffice.GetClientDetailDro("Name", sCodeNo, 0);
        var heading = clientDetailDro["Name"].ToString();
        var gstin = clientDetailDro["GSTIN"].ToString();
        var financialYear = "F.Y.:" + year + "-" + Convert.ToString(year + 1);
        var clientName = heading;
        var parts = new string[6]
        {
            clientName,
            " (",
            gstin,
            ") (",
            financialYear,
            ")"
        };
        heading = string.Concat(parts);
        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9.0;
        book.Worksheets[sheetno].Cells[cellLocation].Value = heading;
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        // Row 1 is merged across A to P, row 2 (the title) stays unmerged, and row 3 (the party
        // caption) is merged and centred.
        book.Worksheets[sheetno].Range[1, 1, 1, columnCount].Merge();
        cellLocation = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9.0;
        book.Worksheets[sheetno].Cells[cellLocation].Value = title;
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9.0;
        book.Worksheets[sheetno].Cells[cellLocation].Value = (cname + "( " + ctin + " )");
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        // row always holds the next sheet row to write; after the caption it moves to 4, the
        // column-header row.
        var row = 3;
        book.Worksheets[sheetno].Range[row, 1, row, columnCount].Merge();
        book.Worksheets[sheetno].Cells[row, 1, row, columnCount].HorizontalAlignment =
            XlHAlign.xlHAlignCenter;
        row++;
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["n1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["o1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["p1"].ColumnWidth = Convert.ToDouble(30);
        // Column headers go on row 4 in the same A to P order that each data row uses below.
        cellLocation = "A" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "Sr";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "B" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "Source";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "C" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "Period";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "D" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "E" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "Place of supply";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "F" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "G" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "H" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "I" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "IGST";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "J" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "CGST";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "K" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "SGST";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "L" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "CESS";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "M" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "3B Status";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "N" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "R1 Date";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "O" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "RC";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        cellLocation = "p" + row;
        book.Worksheets[sheetno].Cells[cellLocation].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        // Six amounts per side plus their differences; they are reset at the start of every
        // invoice so one block's figures never carry into the next.
        decimal zero = default(decimal);
        var recordsCess = zero;
        var recordsSgst = zero;
        var recordsCgst = zero;
        var recordsIgst = zero;
        var recordsTaxable = zero;
        var recordsValue = zero;
        zero = default(decimal);
        var gstnCess = zero;
        var gstnSgst = zero;
        var gstnCgst = zero;
        var gstnIgst = zero;
        var gstnTaxable = zero;
        var gstnValue = zero;
        zero = default(decimal);
        var diffCess = zero;
        var diffSgst = zero;
        var diffCgst = zero;
        var diffIgst = zero;
        var diffTaxable = zero;
        var diffValue = zero;
        // cellLocation still points at the P header cell here, so this only re-bolds it.
        book.Worksheets[sheetno].Cells[cellLocation].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 1, row, columnCount].WrapText = true;
        book.Worksheets[sheetno].Range[row, 1, row, columnCount].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[row, 1, row, columnCount].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, columnCount].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, columnCount].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, columnCount].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        // The panes are frozen at row 4, the header row, so the heading rows stay in place while
        // the data scrolls.
        book.Worksheets[sheetno].SplitRow = row;
        book.Worksheets[sheetno].FreezePanes = true;
        row++;
        var rowIndex = 0;
        var invoiceIndex = 0;
        DataRow[] rows = null;
        var serialNo = 0;
        var filterExpr = string.Empty;
        filterExpr = "";
        rows = null;
        // The distinct invid/period pairs form the loop's work list; one block is printed per
        // pair, and both sources for that pair are picked out by the Select calls below.
        var defaultView = ds.Tables[0].DefaultView;
        var distinct = true;
        parts = new string[2]
        {
            "invid",
            "period"
        };
        DataTable invoiceTable = defaultView.ToTable(distinct, parts);
        string invId = "";
        string invPeriod = "";
        for (invoiceIndex = 0; invoiceIndex < invoiceTable.Rows.Count; invoiceIndex++)
        {
            invId = invoiceTable.Rows[invoiceIndex]["invid"].ToString();
            invPeriod = invoiceTable.Rows[invoiceIndex]["period"].ToString();
            // A blank period selects on invid and source alone; otherwise period is added. Both
            // values go into the Select expression without quotes, so they are read as literals,
            // not strings.
            if (invPeriod.Trim() == "")
                filterExpr = "invid = " + invId + " and source = 'soft'";
            else
            {
                parts = new string[5] { "invid = ", invId, " and period = ", invPeriod, " and source = 'soft'" };
                filterExpr = string.Concat(parts);
            }

            rows = ds.Tables[0].Select(filterExpr);
            // The serial number counts invoices, not sheet rows, so a four-row block still gets a
            // single number in column A.
            serialNo++;
            cellLocation = "A" + row;
            book.Worksheets[sheetno].Cells[cellLocation].Value = serialNo.ToString();
            // Filter 4 (Not in Records) prints no records side at all, neither the label nor the
            // row.
            if (int.Parse(QueryParams["filter"]) != 4)
            {
                cellLocation = "B" + row;
                book.Worksheets[sheetno].Cells[cellLocation].Value = "As per Records";
            }

            zero = default(decimal);
            recordsCess = zero;
            recordsSgst = zero;
            recordsCgst = zero;
            recordsIgst = zero;
            recordsTaxable = zero;
            recordsValue = zero;
            zero = default(decimal);
            gstnCess = zero;
            gstnSgst = zero;
            gstnCgst = zero;
            gstnIgst = zero;
            gstnTaxable = zero;
            gstnValue = zero;
            zero = default(decimal);
            diffCess = zero;
            diffSgst = zero;
            diffCgst = zero;
            diffIgst = zero;
            diffTaxable = zero;
            diffValue = zero;
            // Flags and the row cursor are cleared so a side found for the previous invoice cannot
            // count as found for this one.
            gstnFound = recordsFound = 0;
            rowIndex = 0;
            if (int.Parse(QueryParams["filter"]) != 4)
            {
                // Only the first matching row (rowIndex 0) is printed and compared; any further
                // rows with the same invid, period and source are ignored.
                if (rows.Length > 0)
                {
                    recordsFound = 1;
                    recordsPeriod = rows[rowIndex]["swperiod"].ToString();
                    cellLocation = "C" + row;
                    // Column C shows the month short name from swperiod, a comma, then
                    // source_year; the raw swperiod is kept for the period comparison.
                    cellValue = getMonthshortFirstThree(recordsPeriod) + "," + rows[rowIndex]["source_year"];
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    cellLocation = "D" + row;
                    cellValue = rows[rowIndex]["inum"].ToString();
                    recordsInvoiceNo = cellValue;
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    cellLocation = "E" + row;
                    // The state code is shown as a state name, but the raw code is what gets
                    // compared with the return-data side.
                    cellValue = gststatenamebygstcode(rows[rowIndex]["pos"].ToString());
                    recordsPos = rows[rowIndex]["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    cellLocation = "F" + row;
                    cellValue = rows[rowIndex]["idt"].ToString();
                    // The date is re-formatted to dd/MMM/yyyy on both sides, so the later date
                    // comparison works on the same layout; a blank date stays blank and
                    // Convert.ToDateTime parses with the current culture.
                    if (cellValue.Trim() != "")
                        cellValue = Convert.ToDateTime(cellValue).ToString("dd/MMM/yyyy");
                    recordsDate = cellValue;
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    cellLocation = "G" + row;
                    cellValue = rows[rowIndex]["val"].ToString();
                    // Each amount is both printed as text and parsed with CDec, because the parsed
                    // value feeds the difference row.
                    recordsValue = CDec(rows[rowIndex]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                    cellLocation = "H" + row;
                    cellValue = rows[rowIndex]["txval"].ToString();
                    recordsTaxable = CDec(rows[rowIndex]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                    cellLocation = "I" + row;
                    cellValue = rows[rowIndex]["iamt"].ToString();
                    recordsIgst = CDec(rows[rowIndex]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                    cellLocation = "J" + row;
                    cellValue = rows[rowIndex]["camt"].ToString();
                    recordsCgst = CDec(rows[rowIndex]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                    cellLocation = "K" + row;
                    cellValue = rows[rowIndex]["samt"].ToString();
                    recordsSgst = CDec(rows[rowIndex]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                    cellLocation = "L" + row;
                    cellValue = rows[rowIndex]["csamt"].ToString();
                    recordsCess = CDec(rows[rowIndex]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                    cellLocation = "M" + row;
                    cellValue = get3BSTATUS(rows[rowIndex]["cfs3B"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    cellLocation = "N" + row;
                    cellValue = rows[rowIndex]["fldtr1"].ToString();
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    cellLocation = "O" + row;
                    cellValue = getYesNo(rows[rowIndex]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    cellLocation = "P" + row;
                    cellValue = rows[rowIndex]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    // Under filter 3 the records row is left unshaded; in every other case columns
                    // A to O get the records colour.
                    if (int.Parse(QueryParams["filter"]) != 3)
                        book.Worksheets[sheetno].Range[row, 1, row, columnCount - 1].Interior.Color = recordsRowColor;
                    row++;
                }

                // With no records row the slot is still skipped, so the return-data row keeps its
                // place below a blank line.
                if (rows.Length == 0) row++;
            }

            if (invPeriod.Trim() == "")
                filterExpr = "invid = " + invId + " and source = 'gstn'";
            else
            {
                parts = new string[5] { "invid = ", invId, " and period = ", invPeriod, " and source = 'gstn'" };
                filterExpr = string.Concat(parts);
            }

            rows = ds.Tables[0].Select(filterExpr);
            // Filter 3 (Not in GSTR-2A) prints no return-data side. Otherwise the label is written
            // before the rows are checked, so a missing return-data row still leaves the label on
            // an empty line.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                cellLocation = "B" + row;
                book.Worksheets[sheetno].Cells[cellLocation].Value = "As per GSTR-2A";
            }

            matchLevel = "";
            matchLevelDesc = "";
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                if (rows.Length > 0)
                {
                    rowIndex = 0;
                    gstnFound = 1;
                    // Match level and its description come only from the return-data row; when
                    // that row is missing both stay empty, which never equals "ok".
                    matchLevel = rows[rowIndex]["matchlevel"].ToString();
                    matchLevelDesc = rows[rowIndex]["matchlevel_desc"].ToString();
                    gstnPeriod = rows[rowIndex]["swperiod"].ToString();
                    cellLocation = "C" + row;
                    cellValue = getMonthshortFirstThree(gstnPeriod) + "," + rows[rowIndex]["source_year"];
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    cellLocation = "D" + row;
                    cellValue = rows[rowIndex]["inum"].ToString();
                    gstnInvoiceNo = cellValue;
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    cellLocation = "E" + row;
                    cellValue = gststatenamebygstcode(rows[rowIndex]["pos"].ToString());
                    gstnPos = rows[rowIndex]["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    cellLocation = "F" + row;
                    cellValue = rows[rowIndex]["idt"].ToString();
                    if (cellValue.Trim() != "")
                        cellValue = Convert.ToDateTime(cellValue).ToString("dd/MMM/yyyy");
                    gstnDate = cellValue;
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    cellLocation = "G" + row;
                    cellValue = rows[rowIndex]["val"].ToString();
                    gstnValue = CDec(rows[rowIndex]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                    cellLocation = "H" + row;
                    cellValue = rows[rowIndex]["txval"].ToString();
                    gstnTaxable = CDec(rows[rowIndex]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                    cellLocation = "I" + row;
                    cellValue = rows[rowIndex]["iamt"].ToString();
                    gstnIgst = CDec(rows[rowIndex]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                    cellLocation = "J" + row;
                    cellValue = rows[rowIndex]["camt"].ToString();
                    gstnCgst = CDec(rows[rowIndex]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                    cellLocation = "K" + row;
                    cellValue = rows[rowIndex]["samt"].ToString();
                    gstnSgst = CDec(rows[rowIndex]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                    cellLocation = "L" + row;
                    cellValue = rows[rowIndex]["csamt"].ToString();
                    gstnCess = CDec(rows[rowIndex]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                    cellLocation = "M" + row;
                    cellValue = get3BSTATUS(rows[rowIndex]["cfs3B"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    cellLocation = "N" + row;
                    cellValue = rows[rowIndex]["fldtr1"].ToString();
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    cellLocation = "O" + row;
                    cellValue = getYesNo(rows[rowIndex]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    cellLocation = "P" + row;
                    cellValue = rows[rowIndex]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                    // Under filter 4 the return-data row is left unshaded, matching how filter 3
                    // treats the records row.
                    if (int.Parse(QueryParams["filter"]) != 4)
                        book.Worksheets[sheetno].Range[row, 1, row, columnCount - 1].Interior.Color = gstnRowColor;
                    row++;
                }

                if (rows.Length == 0) row++;
            }

            // Differences are return data minus records, and a side that was not found contributes
            // 0. For example, taxable 1000 against 950 gives 50, and a records value of 1180 with
            // no return-data row gives -1180.
            diffValue = gstnValue - recordsValue;
            diffTaxable = gstnTaxable - recordsTaxable;
            diffIgst = gstnIgst - recordsIgst;
            diffCgst = gstnCgst - recordsCgst;
            diffSgst = gstnSgst - recordsSgst;
            diffCess = gstnCess - recordsCess;
            matchLevelText = "";
            // The match text and the four field checks run only when both sides exist and the
            // description is not "ok" in any case; otherwise each stays empty.
            if (gstnFound > 0 && recordsFound > 0 && matchLevelDesc.Trim().Trim().ToLower() != "ok") matchLevelText = fnMatchLevelText(matchLevel);
            periodMismatch = "";
            if (gstnFound > 0 && recordsFound > 0 && matchLevelDesc.Trim().Trim().ToLower() != "ok")
                periodMismatch = gstnPeriod == recordsPeriod ? "" : "Mismatch";
            invoiceNoMismatch = "";
            if (gstnFound > 0 && recordsFound > 0 && matchLevelDesc.Trim().Trim().ToLower() != "ok")
                invoiceNoMismatch = gstnInvoiceNo == recordsInvoiceNo ? "" : "Mismatch";
            posMismatch = "";
            if (gstnFound > 0 && recordsFound > 0 && matchLevelDesc.Trim().Trim().ToLower() != "ok")
                posMismatch = gstnPos == recordsPos ? "" : "Mismatch";
            dateMismatch = "";
            if (gstnFound > 0 && recordsFound > 0 && matchLevelDesc.Trim().Trim().ToLower() != "ok")
                dateMismatch = gstnDate == recordsDate ? "" : "Mismatch";
            // A difference row is written only when the description is not "ok", at least one
            // field mismatch or non-zero difference exists, and the filter is neither 3 nor 4. So
            // a row marked "ok" prints no difference line even if its amounts differ.
            if (matchLevelDesc.Trim().Trim().ToLower() != "ok")
                if (!(matchLevelText.Trim() == "" && periodMismatch.Trim() == "" && invoiceNoMismatch.Trim() == "" && posMismatch.Trim() == "" &&
                      dateMismatch.Trim() == "" &&
                      !(diffValue != default(decimal)) && !(diffTaxable != default(decimal)) && !(diffIgst != default(decimal)) &&
                      !(diffCgst != default(decimal)) &&
                      !(diffSgst != default(decimal)) && !(diffCess != default(decimal))))
                    if (int.Parse(QueryParams["filter"]) != 4)
                        if (int.Parse(QueryParams["filter"]) != 3)
                        {
                            // The label is right-aligned red italics so the difference line reads
                            // as a note under the two data rows.
                            cellLocation = "B" + row;
                            book.Worksheets[sheetno].Cells[cellLocation].Value = "Difference";
                            book.Worksheets[sheetno].Cells[cellLocation].Font.Color = Color.Red;
                            book.Worksheets[sheetno].Cells[cellLocation].Font.Italic = true;
                            book.Worksheets[sheetno].Cells[cellLocation].HorizontalAlignment = XlHAlign.xlHAlignRight;
                            cellLocation = "C" + row;
                            cellValue = "";
                            cellValue = periodMismatch;
                            print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                            book.Worksheets[sheetno].Cells[cellLocation].Font.Color = Color.Red;
                            cellLocation = "D" + row;
                            cellValue = "";
                            cellValue = invoiceNoMismatch;
                            print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                            book.Worksheets[sheetno].Cells[cellLocation].Font.Color = Color.Red;
                            cellLocation = "E" + row;
                            cellValue = "";
                            cellValue = posMismatch;
                            print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                            book.Worksheets[sheetno].Cells[cellLocation].Font.Color = Color.Red;
                            cellLocation = "F" + row;
                            cellValue = "";
                            cellValue = dateMismatch;
                            print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                            book.Worksheets[sheetno].Cells[cellLocation].Font.Color = Color.Red;
                            cellLocation = "G" + row;
                            // Zero differences print as blank cells and only non-zero ones turn
                            // red, so the eye lands on the amounts that differ.
                            cellValue = diffValue != default(decimal) ? diffValue.ToString() : "";
                            print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                            if (diffValue != default(decimal)) book.Worksheets[sheetno].Cells[cellLocation].Font.Color = Color.Red;
                            cellLocation = "H" + row;
                            cellValue = diffTaxable != default(decimal) ? diffTaxable.ToString() : "";
                            print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                            if (diffTaxable != default(decimal)) book.Worksheets[sheetno].Cells[cellLocation].Font.Color = Color.Red;
                            cellLocation = "I" + row;
                            cellValue = diffIgst != default(decimal) ? diffIgst.ToString() : "";
                            print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                            if (diffIgst != default(decimal)) book.Worksheets[sheetno].Cells[cellLocation].Font.Color = Color.Red;
                            cellLocation = "J" + row;
                            cellValue = diffCgst != default(decimal) ? diffCgst.ToString() : "";
                            print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                            if (diffCgst != default(decimal)) book.Worksheets[sheetno].Cells[cellLocation].Font.Color = Color.Red;
                            cellLocation = "K" + row;
                            cellValue = diffSgst != default(decimal) ? diffSgst.ToString() : "";
                            print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                            if (diffSgst != default(decimal)) book.Worksheets[sheetno].Cells[cellLocation].Font.Color = Color.Red;
                            cellLocation = "L" + row;
                            cellValue = diffCess != default(decimal) ? diffCess.ToString() : "";
                            print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 1, false, sheetno);
                            if (diffCess != default(decimal)) book.Worksheets[sheetno].Cells[cellLocation].Font.Color = Color.Red;
                            // Columns M and N get empty values because 3B status and R1 date have
                            // no difference to show.
                            cellLocation = "M" + row;
                            cellValue = "";
                            print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                            cellLocation = "n" + row;
                            cellValue = "";
                            print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                            cellLocation = "p" + row;
                            // The match-level text goes into column P (Remark/Matching Criteria). Its value is
                            // empty unless both sides were found.
                            cellValue = matchLevelText;
                            print_excelValueMultiplesheet(ref book, cellLocation, cellValue, 0, false, sheetno);
                            book.Worksheets[sheetno].Cells[cellLocation].Font.Color = Color.Red;
                        }

            // The two increments skip the difference-row slot and one spacer line, so each block
            // takes four rows. Under filter 3 or 4 nothing is added, so each invoice takes exactly
            // the one row its visible side used.
            if (int.Parse(QueryParams["filter"]) != 3 && int.Parse(QueryParams["filter"]) != 4)
            {
                row++;
                row++;
            }
        }
    }

    /// <summary>
    /// Loads the record-wise reconciliation rows for the current query string. ctin defaults to
    /// "All", ratewiseflag to "0", and cname and pos to empty. Any exception, including a missing
    /// year, period or filter, is caught and the method returns null, so callers have to test for
    /// null before printing.
    /// </summary>
    private DataSet Reconciliation_SummaryRecordWiseNew(string stype, string nature)
    {
        var dataSet = new DataSet();
        try
        {
            string ctin = "All";
            var cname = "";
            var pos = "";
            var rateWiseFlag = "0";
            if (QueryParams["ctin"] != null) ctin = QueryParams["ctin"].ToString();
            if (QueryParams["cname"] != null) cname = QueryParams["cname"].ToString();
            if (QueryParams["pos"] != null) pos = QueryParams["pos"].ToString();
            if (QueryParams["ratewiseflag"] != null) rateWiseFlag = QueryParams["ratewiseflag"].ToString();
            int year = int.Parse(QueryParams["year"]);
            int period = int.Parse(QueryParams["period"]);
            // The connection is picked by DB.ID and the parsed year.
            dataConnSQL conn = new dataConnSQL(DB.ID, year);
            // The eleven parameter names line up in order with the eleven values after them, so
            // @action receives "period", @report receives 1 and @filter receives the raw filter
            // string.
            dataSet = conn.FillDataset("usp_gst_Report_GSTR2A_RecNew",
                "@action~@codeno~@nature~@period~@report~@type~@ctin~@cname~@pos~@filter~@ratewiseflag", "period",
                sCodeNo, nature, period, 1, stype, ctin, cname, pos, QueryParams["filter"].ToString(), rateWiseFlag);
            // Tables[0] throws if the procedure returned no table; that lands in the catch and the
            // method yields null.
            dataSet.DataSetName = "Resultset";
            dataSet.Tables[0].TableName = "GSTR2A";
        }
        catch (Exception)
        {
            dataSet = null;
        }

        return dataSet;
    }

    /// <summary>
    /// Same load for a caller that supplies the party itself: ctin and cname come from the
    /// arguments, pos is always empty, no rate-wise flag is sent, and a different procedure is
    /// called. It also returns null on any exception.
    /// </summary>
    private DataSet Reconciliation_SummaryRecordWiseMail(string stype, string nature, string ctin, string cname)
    {
        var dataSet = new DataSet();
        try
        {
            var pos = "";
            int year = int.Parse(QueryParams["year"]);
            int period = int.Parse(QueryParams["period"]);
            dataConnSQL conn = new dataConnSQL(DB.ID, year);
            // Ten names match ten values in order here, so the missing @ratewiseflag is not just a
            // shifted argument.
            dataSet = conn.FillDataset("usp_Gst_GSTR2A_Reconciliation_Summary_Recordwise",
                "@action~@codeno~@nature~@period~@report~@type~@ctin~@cname~@pos~@filter", "period", sCodeNo, nature,
                period, 1, stype, ctin, cname, pos, QueryParams["filter"].ToString());
            dataSet.DataSetName = "Resultset";
            dataSet.Tables[0].TableName = "GSTR2A";
        }
        catch (Exception)
        {
            dataSet = null;
        }

        return dataSet;
    }
}
