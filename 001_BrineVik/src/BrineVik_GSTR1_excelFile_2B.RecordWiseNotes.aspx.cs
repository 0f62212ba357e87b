/*
 * Builds one Excel worksheet that sets notes from two sources side by side. Rows from ds.Tables[0]
 * are grouped by distinct invid and period. Each group gets a row for source 'soft', shown as "As
 * per Records", then a row for source 'gstn', shown as "As per GSTR-2A", then a red "Difference"
 * row when fields or amounts disagree. The "filter" query value picks the heading suffix and which
 * of those rows are drawn. Shared page state feeds the sheet: QueryParams, ctinBulk, cnameBulk,
 * sCodeNo and ColHeadingGrid. The other helpers send the period-wise export on by its form value,
 * build an address line from its non-blank parts, load a client's GST info with that address, and
 * map period codes to month names.
 */
using System;
using System.Web.SessionState;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Data;
using System.Linq;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Globalization;
using System.Net.Mail;
using GSTExtLib;
using static System.Globalization.CultureInfo;
using System.Drawing;
using EvraNia.CommFunctions;


public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Fills the sheet at index sheetno after adding a new worksheet, and names it with type.
    /// ds.Tables[0] must carry invid, period, source, swperiod, source_year, inum, pos, idt, ntty,
    /// val, txval, iamt, camt, samt, csamt, cfs3B, fldtr1, rchrg, remark, matchlevel and
    /// matchlevel_desc. The query values year, period and filter must parse as integers, or
    /// int.Parse throws before anything is written. Row layout is driven by the single counter j,
    /// which only ever moves forward.
    /// </summary>
    private void print_GSTR_2B_Recon_recordwiseDetailsNote(ref NativeExcel.IWorkbook book, string type, int sheetno, string nature, DataSet ds)
    {
        // This fill colours the 'soft' (records) row, and the next colour fills the 'gstn' row, so
        // the two sides of a pair can be told apart.
        System.Drawing.Color highlight = System.Drawing.ColorTranslator.FromHtml("#fff2cc");
        System.Drawing.Color highlightsoft = System.Drawing.ColorTranslator.FromHtml("#e2efda");
        // These are the texts for the Difference row; apart from sMatchLTxt, each ends up either
        // empty or "Mismatch". sDtTxt is first reused to hold each row's period label and is only
        // overwritten with the comparison result after both rows are drawn.
        string sMatchLTxt = "", sDtTxt = "", sOrgdtTxt = "", sCur_pos = "", sOrg_pos = "", sofmatchlevel = "", sofmatchlevel_desc = "";
        // record_available2B is set to 1 when 'soft' rows are found, and record_available_soft
        // when 'gstn' rows are found. Both must be 1 before any field comparison is made.
        int record_available_soft = 0, record_available2B = 0;
        // With year 2023 the financial-year label below becomes "F.Y.:2023-2024". A period of 0
        // puts "Month : All" in the heading.
        int iYear = int.Parse(QueryParams["year"]);
        int iPeriod = int.Parse(QueryParams["period"]);

        string sendmail = QueryParams["sendmail"];
        string mailgrid = QueryParams["mailgrid"];
        string sMailIds = "";
        // Emailid is optional; sMailIds stays empty when it is absent.
        if (QueryParams["Emailid"] != null)
            sMailIds = QueryParams["Emailid"].ToString();

        string ctinfo = "";
        string cnameinfo = "";
        // The counterparty's GSTIN and name come from the query when ctin is given, and otherwise
        // from the page's bulk values. cname is read only in the ctin branch.
        if (QueryParams["ctin"] != null)
        {
            ctinfo = QueryParams["ctin"].ToString();
            cnameinfo = QueryParams["cname"].ToString();
        }
        else
        {
            ctinfo = ctinBulk;
            cnameinfo = cnameBulk;
        }

        string sHeading = "GSTR-2A Reconciliation Summary";
        string sFilter = "";
        // Filter codes map as 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in GSTR-2A and 4 Not
        // in Records. Any other code leaves the heading without a suffix, so filter=3 gives
        // "GSTR-2A Reconciliation Summary (Not in GSTR-2A)".
        if (int.Parse(QueryParams["filter"]) == 1)
            sFilter = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2)
            sFilter = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5)
            sFilter = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
            sFilter = "Not in GSTR-2A";
        if (int.Parse(QueryParams["filter"]) == 4)
            sFilter = "Not in Records";
        if (sFilter.Trim() != "")
            sHeading = sHeading + " (" + sFilter + ")";

        if (iPeriod != 0)
        {

            GstReporting.clspcommon objc = new GstReporting.clspcommon();
            sHeading = sHeading + "  Month : " + objc.Return_MonName(iPeriod);
        }
        else
            sHeading = sHeading + "  Month : All";
        string sInv1 = "", sInv = "", sdt = "", sdt1 = "";


        string sofinvno = "", sofpos = "", sofInvDtTxt = "", sgstinvno = "", sgstpos = "", sgstInvDtTxt = "";
        // There are 17 columns, A through Q. Row fills use colCount - 1, which stops at column P.
        int colCount = 17;
        string sVal = "";

        // The new sheet is addressed afterwards only through sheetno, so the caller's index
        // decides which sheet gets filled.
        book.Worksheets.Add();
        string sWVRange = "A1";
        EvraNia.Coffice objcm = new EvraNia.Coffice();
        // Client name and GSTIN come from the row looked up by sCodeNo, giving a title such as
        // "Name (GSTIN) (F.Y.:2023-2024)" in A1.
        DataRow dR = objcm.GetClientDetailDro("Name", sCodeNo, 0);
        string Client_name1 = dR["Name"].ToString();
        string Client_gstin = dR["GSTIN"].ToString();
        string supply_cond = "F.Y.:" + iYear.ToString() + "-" + Convert.ToString(iYear + 1);
        Client_name1 = Client_name1 + " (" + Client_gstin + ") (" + supply_cond + ")";
        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[sWVRange].Value = Client_name1;
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        // Row 1 is merged across all 17 columns (A to Q), while row 2 is not merged. colCount is
        // the column count used for every merge, border and fill below.
        book.Worksheets[sheetno].Range[1, 1, 1, colCount].Merge();
        // Row 2 holds the report heading and row 3 the counterparty as "name( ctin )". Setting the
        // font on Cells each time re-applies Arial 9 to the whole sheet.
        sWVRange = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[sWVRange].Value = sHeading;
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[sWVRange].Value = cnameinfo + "( " + ctinfo + " )";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;

        // j tracks the next row to write. Row 3 is merged and centred here, and j then moves to 4,
        // which becomes the column-header row.
        int j = 3;
        book.Worksheets[sheetno].Range[j, 1, j, colCount].Merge();
        book.Worksheets[sheetno].Cells[j, 1, j, colCount].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        j++;

        // Widths are set through row-1 cells, which sizes each whole column. Q is the widest
        // because it holds remarks and match criteria.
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
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(30);
        // The header row labels columns A to Q in the same order the data rows fill them below.
        sWVRange = "A" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "Sr";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "B" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "Source";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "C" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "Period";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "D" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "Note No";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "E" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "Place of supply";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "F" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "Note Date";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "G" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "Note Type";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "H" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "I" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "J" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "IGST";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "K" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "CGST";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "L" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "SGST";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "M" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "CESS";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "N" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "3B Status";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "O" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "R1 Date";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "P" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "RC";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        sWVRange = "Q" + j.ToString();
        book.Worksheets[sheetno].Cells[sWVRange].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;


        // damt holds the records-side amounts and trpamt the GSTN-side amounts. Slot 7 is val, 6
        // txval, 5 iamt, 4 camt, 3 samt and 2 csamt. trdamt1 to trdamt6 hold GSTN minus records
        // for val, txval, iamt, camt, samt and csamt in that order.
        decimal damt1 = 0, damt2 = 0, damt3 = 0, damt4 = 0, damt5 = 0, damt6 = 0, damt7 = 0;
        decimal trpamt1 = 0, trpamt2 = 0, trpamt3 = 0, trpamt4 = 0, trpamt5 = 0, trpamt6 = 0, trpamt7 = 0;
        decimal trdamt1 = 0, trdamt2 = 0, trdamt3 = 0, trdamt4 = 0, trdamt5 = 0, trdamt6 = 0, trdamt7 = 0;



        // The header row gets wrap, fill and four outer borders. The sheet is then split at row j
        // with frozen panes, so the heading block stays in view while the data scrolls.
        book.Worksheets[sheetno].Cells[sWVRange].Font.Bold = true;
        book.Worksheets[sheetno].Range[j, 1, j, colCount].WrapText = true;
        book.Worksheets[sheetno].Range[j, 1, j, colCount].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[j, 1, j, colCount].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[j, 1, j, colCount].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[j, 1, j, colCount].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[j, 1, j, colCount].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].SplitRow = j;
        book.Worksheets[sheetno].FreezePanes = true;
        j++;

        int ir = 0, i1 = 0;
        DataRow[] rfiles = null;
        int srno = 0;
        string where = "";
        where = "";
        rfiles = null;
        // Each distinct (invid, period) pair becomes one group. For example, a 'soft' row and a
        // 'gstn' row that share invid 7 and period 5 collapse into one group with one serial
        // number.
        DataView defaultView = ds.Tables[0].DefaultView;
        bool distinct = true;
        DataTable tblNew = defaultView.ToTable(distinct, new string[] { "invid", "period" });


        string invid = "";
        string period = "";
        for (i1 = 0; i1 < tblNew.Rows.Count; i1++)
        {

            invid = tblNew.Rows[i1]["invid"].ToString();
            period = tblNew.Rows[i1]["period"].ToString();
            // The filter string is built by concatenation, with invid and period left unquoted, so
            // both must be numeric text. invid 12 with period 5 gives "invid = 12 and period = 5
            // and source = 'soft'". A blank period drops the period condition, so every 'soft' row
            // with that invid matches.
            if (period.Trim() == "")
                where = "invid = " + invid + " and source = 'soft'";
            else
                where = "invid = " + invid + " and period = " + period + " and source = 'soft'";

            // When Select returns several rows, only the first one, at ir = 0, is printed.
            rfiles = ds.Tables[0].Select(where, "");
            // The serial number goes up once per group, whether or not either side has rows.
            srno = srno + 1;
            sWVRange = "A" + j.ToString();
            book.Worksheets[sheetno].Cells[sWVRange].Value = srno.ToString();


            // Filter 4 suppresses the records side entirely, so neither the label nor the row is
            // written and j does not move.
            if (int.Parse(QueryParams["filter"]) != 4)
            {
                sWVRange = "B" + j.ToString();
                book.Worksheets[sheetno].Cells[sWVRange].Value = "As per Records";
            }
            // Amounts, availability flags and the row index are reset for each group, so one
            // group's values cannot feed the next group's differences.
            damt1 = 0; damt2 = 0; damt3 = 0; damt4 = 0; damt5 = 0; damt6 = 0; damt7 = 0;
            trpamt1 = 0; trpamt2 = 0; trpamt3 = 0; trpamt4 = 0; trpamt5 = 0; trpamt6 = 0; trpamt7 = 0;
            trdamt1 = 0; trdamt2 = 0; trdamt3 = 0; trdamt4 = 0; trdamt5 = 0; trdamt6 = 0; trdamt7 = 0;
            record_available_soft = 0;
            record_available2B = 0;
            ir = 0;
            if (int.Parse(QueryParams["filter"]) != 4)
            {
                if (rfiles.Length > 0)
                {

                    record_available2B = 1;
                    // sdt keeps the records-side swperiod so it can be compared with the GSTN
                    // side's sdt1 after both rows are printed.
                    sInv = rfiles[ir]["period"].ToString();
                    sdt = rfiles[ir]["swperiod"].ToString();

                    sWVRange = "C" + j.ToString();
                    sDtTxt = getMonthshortFirstThree(sdt) + "," + rfiles[ir]["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, sWVRange, sDtTxt, 0, false, sheetno);

                    sWVRange = "D" + j.ToString();
                    sVal = rfiles[ir]["inum"].ToString();
                    sofinvno = sVal;
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                    sWVRange = "E" + j.ToString();
                    // The place-of-supply code is shown as a state name, but the raw code is kept
                    // in sofpos, so the later comparison is between codes.
                    sVal = gststatenamebygstcode(rfiles[ir]["pos"].ToString());
                    sofpos = rfiles[ir]["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                    sWVRange = "F" + j.ToString();
                    sVal = rfiles[ir]["idt"].ToString();
                    // A non-blank date is reformatted, for example 2023-05-07 becomes
                    // "07/May/2023". The formatted text is kept for comparison, so both sides are
                    // compared in the same format. Convert.ToDateTime parses with the current
                    // culture.
                    if (sVal.Trim() != "")
                        sVal = Convert.ToDateTime(sVal).ToString("dd/MMM/yyyy");
                    sofInvDtTxt = sVal;
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                    sWVRange = "G" + j.ToString();
                    sVal = GetDebitCredit(rfiles[ir]["ntty"].ToString());
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);


                    sWVRange = "H" + j.ToString();
                    sVal = rfiles[ir]["val"].ToString();
                    damt7 = CDec(rfiles[ir]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);

                    sWVRange = "I" + j.ToString();
                    sVal = rfiles[ir]["txval"].ToString();
                    damt6 = CDec(rfiles[ir]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);

                    sWVRange = "J" + j.ToString();
                    sVal = rfiles[ir]["iamt"].ToString();
                    damt5 = CDec(rfiles[ir]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);

                    sWVRange = "K" + j.ToString();
                    sVal = rfiles[ir]["camt"].ToString();
                    damt4 = CDec(rfiles[ir]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);

                    sWVRange = "L" + j.ToString();
                    sVal = rfiles[ir]["samt"].ToString();
                    damt3 = CDec(rfiles[ir]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);

                    sWVRange = "M" + j.ToString();
                    sVal = rfiles[ir]["csamt"].ToString();
                    damt2 = CDec(rfiles[ir]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);

                    sWVRange = "N" + j.ToString();
                    sVal = get3BSTATUS(rfiles[ir]["cfs3B"].ToString());
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                    sWVRange = "o" + j.ToString();
                    sVal = rfiles[ir]["fldtr1"].ToString();
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                    sWVRange = "P" + j.ToString();
                    sVal = getYesNo(rfiles[ir]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                    sWVRange = "Q" + j.ToString();
                    sVal = rfiles[ir]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                    // The fill spans columns A to P. Under filter 3 the records row is left
                    // without fill.
                    if (int.Parse(QueryParams["filter"]) != 3)
                        book.Worksheets[sheetno].Range[j, 1, j, colCount - 1].Interior.Color = highlight;
                    j++;


                }

                // When no 'soft' row exists, a row is still used up and left blank apart from Sr
                // and the label, so the GSTN row lands one row lower.
                if (rfiles.Length == 0)
                {
                    j++;
                }
            }

            if (period.Trim() == "")
                where = "invid = " + invid + " and source = 'gstn'";
            else
                where = "invid = " + invid + " and period = " + period + " and source = 'gstn'";

            // The same filter as before is applied with source 'gstn', and rfiles is reused for
            // the GSTN side.
            rfiles = ds.Tables[0].Select(where, "");

            // Filter 3 suppresses the GSTN side, so neither its label nor its row is written.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                sWVRange = "B" + j.ToString();
                book.Worksheets[sheetno].Cells[sWVRange].Value = "As per GSTR-2A";
            }

            // The match level is cleared for each group, so a group with no GSTN row has an empty
            // description. An empty description does not equal "ok", but the field checks below
            // still need both rows to exist.
            sofmatchlevel = "";
            sofmatchlevel_desc = "";
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                if (rfiles.Length > 0)
                {

                    ir = 0;
                    record_available_soft = 1;
                    // matchlevel and matchlevel_desc are read only from the GSTN-side row. They
                    // decide whether a Difference row can appear and which match-criteria text it
                    // shows.
                    sofmatchlevel = rfiles[ir]["matchlevel"].ToString();
                    sofmatchlevel_desc = rfiles[ir]["matchlevel_desc"].ToString();
                    sInv1 = rfiles[ir]["period"].ToString();
                    sdt1 = rfiles[ir]["swperiod"].ToString();

                    sWVRange = "C" + j.ToString();
                    sDtTxt = getMonthshortFirstThree(sdt1) + "," + rfiles[ir]["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, sWVRange, sDtTxt, 0, false, sheetno);

                    sWVRange = "D" + j.ToString();
                    sVal = rfiles[ir]["inum"].ToString();
                    sgstinvno = sVal;
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                    sWVRange = "E" + j.ToString();
                    sVal = gststatenamebygstcode(rfiles[ir]["pos"].ToString());
                    sgstpos = rfiles[ir]["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                    sWVRange = "F" + j.ToString();
                    sVal = rfiles[ir]["idt"].ToString();
                    if (sVal.Trim() != "")
                        sVal = Convert.ToDateTime(sVal).ToString("dd/MMM/yyyy");
                    sgstInvDtTxt = sVal;
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                    sWVRange = "G" + j.ToString();
                    sVal = GetDebitCredit(rfiles[ir]["ntty"].ToString());
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);

                    sWVRange = "H" + j.ToString();
                    sVal = rfiles[ir]["val"].ToString();
                    trpamt7 = CDec(rfiles[ir]["val"].ToString());
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);

                    sWVRange = "I" + j.ToString();
                    sVal = rfiles[ir]["txval"].ToString();
                    trpamt6 = CDec(rfiles[ir]["txval"].ToString());

                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);

                    sWVRange = "J" + j.ToString();
                    sVal = rfiles[ir]["iamt"].ToString();
                    trpamt5 = CDec(rfiles[ir]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);

                    sWVRange = "K" + j.ToString();
                    sVal = rfiles[ir]["camt"].ToString();
                    trpamt4 = CDec(rfiles[ir]["camt"].ToString());

                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);

                    sWVRange = "L" + j.ToString();
                    sVal = rfiles[ir]["samt"].ToString();
                    trpamt3 = CDec(rfiles[ir]["samt"].ToString());

                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);

                    sWVRange = "M" + j.ToString();
                    sVal = rfiles[ir]["csamt"].ToString();
                    trpamt2 = CDec(rfiles[ir]["csamt"].ToString());

                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);

                    sWVRange = "N" + j.ToString();
                    sVal = get3BSTATUS(rfiles[ir]["cfs3B"].ToString());
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                    sWVRange = "o" + j.ToString();
                    sVal = rfiles[ir]["fldtr1"].ToString();
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                    sWVRange = "p" + j.ToString();
                    sVal = getYesNo(rfiles[ir]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                    sWVRange = "q" + j.ToString();
                    sVal = rfiles[ir]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);
                    // This check sits inside the filter-not-3 branch, so the GSTN row is filled
                    // for every filter except 4.
                    if (int.Parse(QueryParams["filter"]) != 4)
                        book.Worksheets[sheetno].Range[j, 1, j, colCount - 1].Interior.Color = highlightsoft;
                    j++;


                }

                // As on the records side, a missing GSTN row still consumes one row.
                if (rfiles.Length == 0)
                {

                    j++;
                }
            }




            // Each difference is GSTN minus records: a records val of 1000 against a GSTN val of
            // 1180 gives trdamt1 = 180. If the GSTN row is missing, its amounts stay 0 and trdamt1
            // becomes -1000. trdamt7 is fixed at zero and takes no part in the check for a
            // Difference row.
            trdamt1 = trpamt7 - damt7;
            trdamt2 = trpamt6 - damt6;
            trdamt3 = trpamt5 - damt5;
            trdamt4 = trpamt4 - damt4;
            trdamt5 = trpamt3 - damt3;
            trdamt6 = trpamt2 - damt2;
            trdamt7 = 0;

            sMatchLTxt = "";
            // Each text check runs only when both sides were found and the trimmed, lower-cased
            // description is not "ok". The checks fill column C from the swperiod comparison, D
            // from the note numbers, E from the place-of-supply codes and F from the formatted
            // dates.
            if (record_available2B > 0 && record_available_soft > 0 && sofmatchlevel_desc.Trim().Trim().ToLower() != "ok")
                sMatchLTxt = fnMatchLevelText(sofmatchlevel);




            sDtTxt = "";
            if (record_available2B > 0 && record_available_soft > 0 && sofmatchlevel_desc.Trim().Trim().ToLower() != "ok")
                sDtTxt = sdt1 == sdt ? "" : "Mismatch";

            sOrgdtTxt = "";
            if (record_available2B > 0 && record_available_soft > 0 && sofmatchlevel_desc.Trim().Trim().ToLower() != "ok")
                sOrgdtTxt = sgstinvno == sofinvno ? "" : "Mismatch";

            sCur_pos = "";
            if (record_available2B > 0 && record_available_soft > 0 && sofmatchlevel_desc.Trim().Trim().ToLower() != "ok")
                sCur_pos = sgstpos == sofpos ? "" : "Mismatch";

            sOrg_pos = "";
            if (record_available2B > 0 && record_available_soft > 0 && sofmatchlevel_desc.Trim().Trim().ToLower() != "ok")
                sOrg_pos = sgstInvDtTxt == sofInvDtTxt ? "" : "Mismatch";

            // A Difference row is written only when the description is not "ok", at least one text
            // check or amount difference is non-empty or non-zero, and the filter is neither 3 nor
            // 4. A description of "OK " becomes "ok" after trim and lower-casing, so it suppresses
            // the row even when amounts differ.
            if (sofmatchlevel_desc.Trim().Trim().ToLower() != "ok")
                if (sMatchLTxt.Trim() != "" || sDtTxt.Trim() != "" || sOrgdtTxt != "" || sCur_pos != "" || sOrg_pos != "" ||
                    trdamt1 != 0 || trdamt2 != 0 || trdamt3 != 0 || trdamt4 != 0 || trdamt5 != 0 || trdamt6 != 0)
                    if (int.Parse(QueryParams["filter"]) != 4 && int.Parse(QueryParams["filter"]) != 3)
                    {
                        // The "Difference" label is red, italic and right-aligned, which marks
                        // this row apart from the two source rows above it.
                        sWVRange = "B" + j.ToString();
                        book.Worksheets[sheetno].Cells[sWVRange].Value = "Difference";
                        book.Worksheets[sheetno].Cells[sWVRange].Font.Color = System.Drawing.Color.Red;
                        book.Worksheets[sheetno].Cells[sWVRange].Font.Italic = true;
                        book.Worksheets[sheetno].Cells[sWVRange].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;

                        // Empty check texts still go through the print helper, so cells C to F are
                        // written as blanks when they match.
                        sWVRange = "C" + j.ToString();
                        sVal = "";
                        sVal = sDtTxt;
                        print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[sWVRange].Font.Color = System.Drawing.Color.Red;

                        sWVRange = "D" + j.ToString();
                        sVal = "";
                        sVal = sOrgdtTxt;
                        print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[sWVRange].Font.Color = System.Drawing.Color.Red;

                        sWVRange = "E" + j.ToString();
                        sVal = "";
                        sVal = sCur_pos;
                        print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[sWVRange].Font.Color = System.Drawing.Color.Red;



                        sWVRange = "F" + j.ToString();
                        sVal = "";
                        sVal = sOrg_pos;
                        print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[sWVRange].Font.Color = System.Drawing.Color.Red;

                        sWVRange = "H" + j.ToString();
                        // Only non-zero differences are printed and coloured red; a zero leaves
                        // the cell blank. For example, a txval difference of 0 and an iamt
                        // difference of 18 show only 18, in red, under IGST.
                        sVal = trdamt1 != 0 ? trdamt1.ToString() : "";
                        print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);
                        if (trdamt1 != 0)
                            book.Worksheets[sheetno].Cells[sWVRange].Font.Color = System.Drawing.Color.Red;

                        sWVRange = "I" + j.ToString();
                        sVal = trdamt2 != 0 ? trdamt2.ToString() : "";
                        print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);
                        if (trdamt2 != 0)
                            book.Worksheets[sheetno].Cells[sWVRange].Font.Color = System.Drawing.Color.Red;

                        sWVRange = "J" + j.ToString();
                        sVal = trdamt3 != 0 ? trdamt3.ToString() : "";
                        print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);
                        if (trdamt3 != 0)
                            book.Worksheets[sheetno].Cells[sWVRange].Font.Color = System.Drawing.Color.Red;


                        sWVRange = "K" + j.ToString();
                        sVal = trdamt4 != 0 ? trdamt4.ToString() : "";
                        print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);
                        if (trdamt4 != 0)
                            book.Worksheets[sheetno].Cells[sWVRange].Font.Color = System.Drawing.Color.Red;

                        sWVRange = "L" + j.ToString();
                        sVal = trdamt5 != 0 ? trdamt5.ToString() : "";
                        print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);
                        if (trdamt5 != 0)
                            book.Worksheets[sheetno].Cells[sWVRange].Font.Color = System.Drawing.Color.Red;

                        sWVRange = "M" + j.ToString();
                        sVal = trdamt6 != 0 ? trdamt6.ToString() : "";
                        print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);
                        if (trdamt6 != 0)
                            book.Worksheets[sheetno].Cells[sWVRange].Font.Color = System.Drawing.Color.Red;

                        // N and O are written as blanks, and P is not written at all on the
                        // Difference row.
                        sWVRange = "N" + j.ToString();
                        sVal = "";
                        print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                        sWVRange = "O" + j.ToString();
                        sVal = "";
                        print_excelValueMultiplesheet(ref book, sWVRange, sVal, 0, false, sheetno);

                        // Q shows the text that fnMatchLevelText returns for the GSTN match level.
                        // It stays empty when the description was "ok" or either side was missing.
                        sWVRange = "Q" + j.ToString();
                        sVal = sMatchLTxt;
                        print_excelValueMultiplesheet(ref book, sWVRange, sVal, 1, false, sheetno);
                        book.Worksheets[sheetno].Cells[sWVRange].Font.Color = System.Drawing.Color.Red;
                    }

            // These two increments reserve the Difference slot, whether used or not, plus one
            // spacer. A full group therefore takes four rows: records, GSTN, difference and blank.
            // Under filter 3 or 4 only one source row is drawn, and groups follow each other with
            // no gaps.
            if (int.Parse(QueryParams["filter"]) != 3 && int.Parse(QueryParams["filter"]) != 4)
            {
                j++;
                j++;
            }
        }
    }

    #region fill excel Period wise
    /// <summary>
    /// Sends the period-wise export on according to the "form" value read directly from
    /// Request.QueryString. Only "2B" triggers work; any other value, or no value at all, does
    /// nothing.
    /// </summary>
    private void fillExcelInterPeriodReconciliation()
    {
        string form = Request.QueryString["form"];

        if (form == "2B")
        {
            fillExcelInterPeriodReconciliation2B();
        }
    }

    #endregion

    #region GSTR Json data comman code

    /// <summary>
    /// Returns an empty string when no address row is found for the client, address id and type.
    /// Otherwise each non-blank part is added in a fixed order followed by ", ", and city and state
    /// are title-cased. A state of "0" is skipped.
    /// </summary>
    private string GetAddressDetailByCode(string ClintId, int AddId, int AddrType)
    {
        string Address = "";
        EvraNia.Coffice dal = new EvraNia.Coffice();

        DataRow dr = dal.GetClientDetailAddressDro("Address", ClintId, AddId, AddrType);
        if (dr == null)
            return Address;

        // The en-US culture is created with user overrides off, so title-casing does not depend on
        // the server's regional settings. For example, "NEW DELHI" is lower-cased and becomes "New
        // Delhi".
        var cultureInfoTitle = new CultureInfo("en-US", false);
        var textInfoTitle = cultureInfoTitle.TextInfo;

        if (dr["flatno"].ToString().Trim() != "") Address = Address + dr["flatno"].ToString().Trim() + ", ";
        if (dr["hno"].ToString().Trim() != "") Address = Address + dr["hno"].ToString().Trim() + ", ";
        if (dr["bunm"].ToString().Trim() != "") Address = Address + dr["bunm"].ToString().Trim() + ", ";
        if (dr["street"].ToString().Trim() != "") Address = Address + dr["street"].ToString().Trim() + ", ";
        if (dr["area"].ToString().Trim() != "") Address = Address + dr["area"].ToString().Trim() + ", ";
        if (dr["postoffice"].ToString().Trim() != "") Address = Address + dr["postoffice"].ToString().Trim() + ", ";
        if (dr["taluka"].ToString().Trim() != "") Address = Address + dr["taluka"].ToString().Trim() + ", ";
        // The title-cased city and state are also written back into the fetched row, not only
        // appended to the result.
        if (dr["city"].ToString().Trim() != "") { dr["city"] = textInfoTitle.ToTitleCase(dr["city"].ToString().Trim().ToLower()); Address = Address + textInfoTitle.ToTitleCase(dr["city"].ToString().Trim().ToLower()) + ", "; }
        if (dr["district"].ToString().Trim() != "") Address = Address + dr["district"].ToString().Trim() + ", ";
        if (dr["pin"].ToString().Trim() != "") Address = Address + dr["pin"].ToString().Trim() + ", ";
        if (dr["state"].ToString().Trim() != "" && dr["state"].ToString().Trim() != "0") { dr["state"] = textInfoTitle.ToTitleCase(dr["state"].ToString().Trim().ToLower()); Address = Address + textInfoTitle.ToTitleCase(dr["state"].ToString().Trim().ToLower()); }
        // A trailing ", " is stripped when the second-to-last character is a comma. flatno "12",
        // city "PUNE", pin "411001" and a blank state give "12, Pune, 411001, ", which ends as
        // "12, Pune, 411001". A non-blank state is appended without a separator, so nothing is
        // stripped in that case.
        if (Address.Trim() != "" && Address.Substring(Address.Length - 2, 1).Trim() == ",") Address = Address.Substring(0, Address.Length - 2);

        return Address;
    }

    /// <summary>
    /// Loads the client's GST info through the stored procedure usp_gst_ginfo with query type
    /// GETALLDATA, passing codeno, AssYear and the client's status. The returned DataSet holds that
    /// info table, with the composed address added to its first row.
    /// </summary>
    private DataSet GetPinfoData(string codeno, int AssYear)
    {
        int iUserID = 0;
        EvraNia.Coffice cofiles = new EvraNia.Coffice();
        DataTable dt = cofiles.GetClientDetailDro("Name", codeno, iUserID).Table.Copy();
        dt.TableName = "pmnam";
        EvraNia.CommFunctions.dataConnSQL cn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, AssYear);

        string status = "";
        // The status stays empty when the client lookup returns no rows, and is passed on to the
        // procedure in that state.
        if (dt.Rows.Count > 0)
            status = dt.Rows[0]["statu"].ToString();

        DataSet ds = cn.FillDataset("usp_gst_ginfo", "@QryType~@codeno~@AssYear~@status", new object[] { "GETALLDATA", codeno, AssYear, status });

        cn = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0);
        DataSet ds1 = cn.FillDataset("Select * From tbl_co_CountryList Order By CountryName", CommandType.Text);
        DataTable cntry = ds1.Tables[0].Copy();
        cntry.TableName = "tblcntry";

        DataTable state = new DataTable();
        state = GetStateList();
        state.TableName = "tblstate";

        DataTable ginfo = ds.Tables[0].Copy();
        ginfo.TableName = "tblgInfo";

        // Each multi-address row gets a key of type and id joined by a tilde, so type 2 with id 15
        // gives "2~15".
        DataTable dt1 = new EvraNia.Function.Function().GetClientMultiAdd(codeno).Copy();
        dt1.TableName = "pmadd";
        dt1.Columns.Add("AddressId_Type");
        for (int j = 0; j < dt1.Rows.Count; j++)
            dt1.Rows[j]["AddressId_Type"] = dt1.Rows[j]["AddressTyp"].ToString().Trim() + "~" + dt1.Rows[j]["Id"].ToString().Trim();

        // Only the first ginfo row gets AddrDetail. TryParse leaves an id or type at 0 when the
        // stored value is not numeric, and that 0 is passed to the address lookup.
        if (ginfo.Rows.Count > 0)
        {
            string Address_Multi = "";
            int Multi_addresstype = 0;
            int Multi_addressId = 0;
            int.TryParse(ginfo.Rows[0]["AddressId"].ToString(), out Multi_addressId);
            int.TryParse(ginfo.Rows[0]["AddressType"].ToString(), out Multi_addresstype);
            Address_Multi = GetAddressDetailByCode(codeno, Multi_addressId, Multi_addresstype);
            ginfo.Columns.Add("AddrDetail");
            ginfo.Rows[0]["AddrDetail"] = Address_Multi;

        }

        // ginfo is a copy of the procedure's table, so it can join this new DataSet. A DataTable
        // can belong to only one DataSet at a time. AcceptChanges marks the added address value as
        // unchanged.
        DataSet dsData = new DataSet();
        dsData.Tables.Add(ginfo);
        dsData.AcceptChanges();



        return dsData;
    }

    /// <summary>
    /// Codes 1 to 12 give three-letter month names, 13 gives "Ann", and 21 to 24 give quarters from
    /// "Apr-Jun" to "Jan-Mar". Any other code returns an empty string.
    /// </summary>
    public string getmontName_short(int xlprd)
    {
        string mm = "";
        switch (xlprd)
        {

            case 1: mm = "Jan"; break;
            case 2: mm = "Feb"; break;
            case 3: mm = "Mar"; break;
            case 4: mm = "Apr"; break;
            case 5: mm = "May"; break;
            case 6: mm = "Jun"; break;
            case 7: mm = "Jul"; break;
            case 8: mm = "Aug"; break;
            case 9: mm = "Sep"; break;
            case 10: mm = "Oct"; break;
            case 11: mm = "Nov"; break;
            case 12: mm = "Dec"; break;
            case 13: mm = "Ann"; break;
            case 21: mm = "Apr-Jun"; break;
            case 22: mm = "Jul-Sep"; break;
            case 23: mm = "Oct-Dec"; break;
            case 24: mm = "Jan-Mar"; break;

        }

        return mm;
    }
    #endregion



}
