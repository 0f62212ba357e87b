/*
 * Builds one worksheet of a reconciliation workbook that lists invoices paired by manual matching.
 * For each invoice it shows the row from the company's own records beside the row from the GSTN
 * side and, when they differ, a red Difference row. The record-wise data comes from a stored
 * procedure via Reconciliation_SummaryRecordWiseMAPINVOICE, is narrowed by getMAPINVOICE to the
 * invoice ids that getGSTR2B_MANUAL returns, and is then written party by party. getMAPINVOICE
 * also sets the page field printExFlag, which the writer reads afterwards to decide whether any
 * body is printed, so the filter call must come before that check. Two further queries return
 * delinked and not-eligible invoices for the same client code.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using EvraNia;
using EvraNia.CommFunctions;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using GstReporting;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page 
{
    /// <summary>
    /// Adds a worksheet and writes into the sheet at index sheetno: the client heading in row 1,
    /// the title in row 2, then from row 3 one block per distinct ctin and cname pair. Each block
    /// has a merged party line, a bold bordered heading over columns A to M, and four rows per
    /// invoice id and period. ismarkasMatched selects which manual matches are listed, and nature
    /// is passed through to the stored procedure.
    /// </summary>
    void print_GSTR_2B_Recon_recordwiseDetailsMAPINVOICE(ref NativeExcel.IWorkbook book, string type, int sheetno,string ismarkasMatched,string nature)
    {
        // Shading for the records-side row of each invoice; the GSTN-side row uses the next
        // colour, so the two lines of a pair can be told apart.
        Color _C_MAP_BY_REF = ColorTranslator.FromHtml("#fff2cc");
        Color _C_MAP_BY_ORDER = ColorTranslator.FromHtml("#e2efda");
        // Per-invoice mismatch texts for the match criteria, period, invoice number, place of
        // supply and invoice date; each is recomputed for every invoice before the Difference row
        // is decided.
        string strErrmatchcriteria = "";
        string strErrdt = "";
        string strErrnum = "";
        string strErrpos = "";
        string strErridt = "";
        // Match level code and description taken from the GSTN-side row; a description of ok,
        // trimmed and in any case, suppresses the Difference row altogether.
        string strMatchLevel = "";
        string strMatchLevelDesc = "";

        // Both values are parsed without checks, so a missing or non-numeric year or period query
        // value throws here. Period 0 means the whole year and gives a title ending in Month :
        // All.
        int year = Int32.Parse(QueryParams["year"]);
        int period = Int32.Parse(QueryParams["period"]);

        string sctin = "" + QueryParams["ctin"];
        string scname = "" + QueryParams["cname"];
        string title = "GSTR-2B Reconciliation Summary";
        // supply_type is a page member; the value out switches the labels here and below to the
        // outward GSTR-1 wording.
        if (supply_type == "out")
            title = "GSTR-1 Reconciliation Summary";
        if (period != 0)
        {
            clspcommon obj = new clspcommon();
            title = title + "  Month : " + obj.Return_MonName(period);
        }
        else
            title += "  Month : All";
        string saction = "";
        // aAction is optional; each of the three recognised values appends its label to the title,
        // and any other value leaves the title unchanged.
        if (QueryParams["aAction"] != null)
        {
            saction = "" + QueryParams["aAction"].ToString();
        }
        if (saction == "MAPINVOICE")
            title =title + " (MAP INVOICE)";
        if (saction == "MARKASMATCHED")
            title = title + " (MARK AS MATCHED)";
        if (saction == "NOTELIGIBLE")
            title = title + " (Not eligible for ITC)";

            string strddn = "";
        // Values read from the current source and compare rows, kept so the two sides can be
        // compared as text after both are printed. They are not cleared between invoices, but they
        // are only compared when both rows were found for the same invoice, which means both were
        // just assigned.
        string strddn_compare = strddn, strdt = strddn, strdt_compare = strddn, strnum = strddn, strnum_compare = strddn;
        string strpos = strddn, strpos_compare = strddn, stridt = strddn, stridt_compare = strddn;
        // Thirteen columns, A to M, used as the width of every merge, heading fill and border
        // range.
        int colNum = 13;
        // Fetched before any writing; the data access method returns null if the procedure call
        // throws.
        System.Data.DataSet dsRecordWiseRecon = Reconciliation_SummaryRecordWiseMAPINVOICE(type, nature);
        string strData = "";
        book.Worksheets.Add();

      
        string rngCell = "A1";
        EvraNia.Coffice obj1 = new EvraNia.Coffice();
        // Client row looked up by the page's code number; its Name and GSTIN form row 1, followed
        // by the financial year written as the query year and the next year joined by a hyphen.
        System.Data.DataRow drClient = obj1.GetClientDetailDro("Name", sCodeNo, 0);
        string sclientName = drClient["Name"].ToString();
        string gstin = drClient["GSTIN"].ToString();
        string fy = "F.Y.:" + year.ToString() +"-"+ Convert.ToString(year+1);
        sclientName = sclientName + " (" + gstin + ") ("+ fy +")";
        // The sheet is named after the report type passed in by the caller.
        book.Worksheets[sheetno].Name = type;
        // FORMATTING
        //Font
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        //Company Name
        book.Worksheets[sheetno].Cells[rngCell].Value = sclientName;
        book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;
        // Row 1 is merged across all 13 columns; the title in row 2 is not merged.
        book.Worksheets[sheetno].Range[1, 1, 1, colNum].Merge();

        //Title
        rngCell = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[rngCell].Value = title;
        book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;

        int currentRow = 3;
        // Reset here and then set by getMAPINVOICE, which turns it on only when at least one
        // manual match id was found; the check below depends on that call running first.
        printExFlag = false;
        DataTable dt = dsRecordWiseRecon.Tables[0];
       
        // Keeps only rows whose invid is among the manual match ids; with no ids no filter is
        // applied.
        dt = getMAPINVOICE(dt,ismarkasMatched);
        DataView dv = dt.DefaultView;
       
        // Distinct ctin and cname pairs in view order; each pair gets its own output block.
        DataTable dt_ctin_cname = dv.ToTable(true, "ctin", "cname");

        // Amounts for the current invoice: source side, compare side, and compare minus source.
        // All are zeroed again for every invoice, so no totals carry across invoices or parties.
        decimal _source_csamt = 0;
        decimal _source_samt = 0;
        decimal _source_camt = 0;
        decimal _source_iamt = 0;
        decimal _source_txval = 0;
        decimal _source_val = 0;


        decimal _compare_csamt = 0;
        decimal _compare_samt = 0;
        decimal _compare_camt = 0;
        decimal _compare_iamt = 0;
        decimal _compare_txval = 0;
        decimal _compare_val = 0;

        decimal _diff_csamt = 0;
        decimal _diff_samt = 0;
        decimal _diff_camt = 0;
        decimal _diff_iamt = 0;
        decimal _diff_txval = 0;
        decimal _diff_val = 0;


        // _Sr indexes the distinct invoice list and _iSr is the printed serial, restarting at 1
        // per party. _scnt is set to 0 each time, so only the first matching row of each side is
        // printed. _t and _x become 1 when the source and compare rows are found.
        int _Sr = 0;
        int _scnt = 0;
        int _x = 0;
        int _t = 0;
        DataRow[] dr = null;
        int _iSr = 0;
       
        string sSelect = "";
        // Without manual matches the sheet ends after the title row.
        if (printExFlag == true)
        {
            for (int i = 0; i < dt_ctin_cname.Rows.Count; i++)
            {
                scname = dt_ctin_cname.Rows[i]["cname"].ToString();
                sctin = dt_ctin_cname.Rows[i]["ctin"].ToString();
                // Party line written as name( ctin ), merged and centred across A to M.
                rngCell = "A" + currentRow;
                book.Worksheets[sheetno].Cells.Font.Name = "Arial";
                book.Worksheets[sheetno].Cells.Font.Size = 9;
                book.Worksheets[sheetno].Cells[rngCell].Value = scname + "( " + sctin + " )";
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;
                book.Worksheets[sheetno].Range[currentRow, 1, currentRow, colNum].Merge();
                book.Worksheets[sheetno].Cells[currentRow, 1, currentRow, colNum].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                currentRow++;

                //Width
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5.0);
                // Column widths are set again for every party with the same values; setting them
                // through row 1 cells sizes the whole column.
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15.0);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(8.0);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15.0);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12.0);//pos
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(10.0);//invoicedate
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10.0);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(13.0);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10.0);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10.0);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10.0);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10.0);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(30.0);
                //Heading
                rngCell = "A" + currentRow;
                // Heading row in the same column order the values are written below: Sr, Source,
                // Period, invoice fields, the two values, the four tax heads and the remark.
                book.Worksheets[sheetno].Cells[rngCell].Value = "Sr";
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;
                rngCell = "B" + currentRow;
                book.Worksheets[sheetno].Cells[rngCell].Value = "Source";
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;
                rngCell = "C" + currentRow;
                book.Worksheets[sheetno].Cells[rngCell].Value = "Period";
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;
                rngCell = "D" + currentRow;
                book.Worksheets[sheetno].Cells[rngCell].Value = "Invoice No";
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;
                rngCell = "E" + currentRow;
                book.Worksheets[sheetno].Cells[rngCell].Value = "Place of supply";
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;
                rngCell = "F" + currentRow;
                book.Worksheets[sheetno].Cells[rngCell].Value = "Invoice Date";
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;
                rngCell = "G" + currentRow;
                book.Worksheets[sheetno].Cells[rngCell].Value = "Invoice Value ";
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;
                rngCell = "H" + currentRow;
                book.Worksheets[sheetno].Cells[rngCell].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;
                rngCell = "I" + currentRow;
                book.Worksheets[sheetno].Cells[rngCell].Value = "IGST";
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;
                rngCell = "J" + currentRow;
                book.Worksheets[sheetno].Cells[rngCell].Value = "CGST";
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;
                rngCell = "K" + currentRow;
                book.Worksheets[sheetno].Cells[rngCell].Value = "SGST";
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;
                rngCell = "L" + currentRow;
                book.Worksheets[sheetno].Cells[rngCell].Value = "CESS";
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;
                rngCell = "M" + currentRow;
                book.Worksheets[sheetno].Cells[rngCell].Value = "Remark/Matching Criteria";
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;

                //initialize decimal value 
                _source_csamt = 0;
                // These resets repeat the per-invoice ones below and leave every amount at zero
                // before the first invoice of the party.
                _source_samt = 0;
                _source_camt = 0;
                _source_iamt = 0;
                _source_txval = 0;
                _source_val = 0;

                _compare_csamt = 0;
                _compare_samt = 0;
                _compare_camt = 0;
                _compare_iamt = 0;
                _compare_txval = 0;
                _compare_val = 0;

                _diff_csamt = 0;
                _diff_samt = 0;
                _diff_camt = 0;
                _diff_iamt = 0;
                _diff_txval = 0;
                _diff_val = 0;

                // Column M heading is bolded again; the whole heading row then gets wrapping, the
                // ColHeadingGrid fill, both diagonals and top and bottom borders.
                book.Worksheets[sheetno].Cells[rngCell].Font.Bold = true;//Remarks
                book.Worksheets[sheetno].Range[currentRow, 1, currentRow, colNum].WrapText = true;
                book.Worksheets[sheetno].Range[currentRow, 1, currentRow, colNum].Interior.Color = ColHeadingGrid;
                book.Worksheets[sheetno].Cells[currentRow, 1, currentRow, colNum].Borders[NativeExcel.XlBordersIndex.xlDiagonalDown].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[currentRow, 1, currentRow, colNum].Borders[NativeExcel.XlBordersIndex.xlDiagonalUp].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[currentRow, 1, currentRow, colNum].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[currentRow, 1, currentRow, colNum].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                currentRow++;

                //drildown by ctin and cname
                _iSr = 0;
                // Per-party counters restart so the serial numbers begin at 1 for each party.
                _t = 0;
                _scnt = 0;
                dr = null;
                sSelect = "";

                // DV, DV1 and DVBooksInvSelect are the same view object, so the RowFilter set
                // through DV1 also narrows the distinct list built from DVBooksInvSelect.
                // Apostrophes in cname are doubled because the filter is a quoted string
                // expression, so a name containing an apostrophe still parses.
                DataView DV = dt.DefaultView;
                DataView DV1 = DV;
                DV1.RowFilter = "ctin= '" + sctin + "' and cname = '" + scname.Replace("'", "''") + "'";
                DataView DVBooksInvSelect = DV;
                // Distinct invid and period pairs for this party; each pair produces one four-row
                // group.
                DataTable dtBooksInvSelect = DVBooksInvSelect.ToTable(true, "invid", "period");


                string invid = "";
                string sPeriod = "";

                for (_Sr = 0; _Sr < dtBooksInvSelect.Rows.Count; _Sr++)
                {

                    invid = dtBooksInvSelect.Rows[_Sr]["invid"].ToString();
                    sPeriod = dtBooksInvSelect.Rows[_Sr]["period"].ToString();
                    // invid is inserted as a bare number, and the period clause is dropped when
                    // period is blank; source soft picks the records side. Example: invid 57 and
                    // period 4 give invid = 57 and period = 4 and source = 'soft' followed by the
                    // party clauses.
                    sSelect = "invid = " + invid + (sPeriod.Trim() != "" ? " and period = " + sPeriod : "") + " and source = 'soft' and ctin ='" + sctin + "' and cname = '" + scname.Replace("'", "''") + "'";
                    dr = dt.Select(sSelect, "");
                    _iSr++;
                    rngCell = "A" + currentRow;
                    // Serial and source label are written even when no records-side row exists, so
                    // the group keeps its place.
                    book.Worksheets[sheetno].Cells[rngCell].Value = _iSr.ToString();
                    rngCell = "B" + currentRow;
                    book.Worksheets[sheetno].Cells[rngCell].Value = "As per Records";
                    if (supply_type=="out") book.Worksheets[sheetno].Cells[rngCell].Value = "As per Books";

                    _source_csamt = 0;
                    _source_samt = 0;
                    _source_camt = 0;
                    _source_iamt = 0;
                    _source_txval = 0;
                    _source_val = 0;

                    _compare_csamt = 0;
                    _compare_samt = 0;
                    _compare_camt = 0;
                    _compare_iamt = 0;
                    _compare_txval = 0;
                    _compare_val = 0;

                    _diff_csamt = 0;
                    _diff_samt = 0;
                    _diff_camt = 0;
                    _diff_iamt = 0;
                    _diff_txval = 0;
                    _diff_val = 0;
                    _x = 0;
                    _t = 0;
                    _scnt = 0;
                    // Only the first matching row is used; each amount is both printed and parsed
                    // with CDec into its _source variable for the difference.
                    if (dr.Length > 0)
                    {
                        _t = 1;
                        strddn = dr[_scnt]["swperiod"].ToString();
                        rngCell = "C" + currentRow;
                        strData = getMonthshortFirstThree(strddn) + "," + dr[_scnt]["source_year"].ToString();
                        // The Period column shows the short month name from swperiod and the
                        // source_year, separated by a comma.
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 0,false,sheetno);

                        rngCell = "D" + currentRow;
                        strData = dr[_scnt]["inum"].ToString();
                        strnum = strData;
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 0,false, sheetno);

                        rngCell = "E" + currentRow;
                        // The raw pos code is kept for comparison, while the state name derived
                        // from it is what gets printed.
                        strData = gststatenamebygstcode(dr[_scnt]["pos"].ToString());
                        strpos = dr[_scnt]["pos"].ToString();
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 0,false, sheetno);

                        rngCell = "F" + currentRow;
                        strData = dr[_scnt]["idt"].ToString();
                        // Blank dates stay blank; others are reformatted as dd/MMM/yyyy so both
                        // sides compare in the same form.
                        if (strData.Trim() != "")
                            strData = Convert.ToDateTime(strData).ToString("dd/MMM/yyyy");
                        stridt = strData;
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 0,false, sheetno);

                        rngCell = "G" + currentRow;
                        strData = dr[_scnt]["val"].ToString();
                        _source_val =CDec(dr[_scnt]["val"].ToString());
                        // Amount columns pass 1 in the fifth argument and text columns pass 0.
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);

                        rngCell = "H" + currentRow;
                        strData = dr[_scnt]["txval"].ToString();
                        _source_txval = CDec(dr[_scnt]["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);

                        rngCell = "I" + currentRow;
                        strData = dr[_scnt]["iamt"].ToString();
                        _source_iamt = CDec(dr[_scnt]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);

                        rngCell = "J" + currentRow;
                        strData = dr[_scnt]["camt"].ToString();
                        _source_camt = CDec(dr[_scnt]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);

                        rngCell = "K" + currentRow;
                        strData = dr[_scnt]["samt"].ToString();
                        _source_samt = CDec(dr[_scnt]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);

                        rngCell = "L" + currentRow;
                        strData = dr[_scnt]["csamt"].ToString();
                        _source_csamt = CDec(dr[_scnt]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);

                        rngCell = "M" + currentRow;
                        strData = dr[_scnt]["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 0, false, sheetno);

                        // Shades the whole A to M row of the records side.
                        book.Worksheets[sheetno].Range[currentRow, 1, currentRow, colNum].Interior.Color = _C_MAP_BY_REF;
                        currentRow++;
                    }
                    // A missing records-side row still takes one line, blank apart from the serial
                    // and label already written.
                    if (dr.Length == 0)
                        currentRow++;
               
                    //drildown by invoice and period COMPAREOR DATA
                    sSelect = "invid = " + invid + (sPeriod.Trim() != "" ? " and period = " + sPeriod : "") + " and source = 'gstn' and ctin ='" + sctin + "' and cname = '" + scname.Replace("'", "''") + "'";
                    // The same selection with source gstn picks the compare side for the same
                    // invoice and period.
                    dr = dt.Select(sSelect, "");

                    rngCell = "B" + currentRow;
                    book.Worksheets[sheetno].Cells[rngCell].Value = "As per GSTR-2B";
                    if (supply_type == "out") book.Worksheets[sheetno].Cells[rngCell].Value = "As per GSTN";
                    // Cleared per invoice, so a missing compare row leaves an empty description.
                    // That is not ok, so a Difference row can still follow.
                    strMatchLevel = "";
                    strMatchLevelDesc = "";

                    if (dr.Length > 0)
                    {
                        _scnt = 0;
                        _x = 1;
                        // matchlevel and matchlevel_desc are read only from the compare side.
                        strMatchLevel = dr[_scnt]["matchlevel"].ToString();
                        strMatchLevelDesc = dr[_scnt]["matchlevel_desc"].ToString();
                        strddn_compare= dr[_scnt]["swperiod"].ToString();
                        rngCell = "C" + currentRow;
                        strData = getMonthshortFirstThree(strddn_compare) + "," + dr[_scnt]["source_year"].ToString();
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 0, false, sheetno);

                        rngCell = "D" + currentRow;
                        strData = dr[_scnt]["inum"].ToString();
                        strnum_compare = strData;
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 0, false, sheetno);

                        rngCell = "E" + currentRow;
                        strData = gststatenamebygstcode(dr[_scnt]["pos"].ToString());
                        strpos_compare = dr[_scnt]["pos"].ToString();
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 0, false, sheetno);

                        rngCell = "F" + currentRow;
                        strData = dr[_scnt]["idt"].ToString();
                        if (strData.Trim() != "")
                            strData = Convert.ToDateTime(strData).ToString("dd/MMM/yyyy");
                        stridt_compare = strData;
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 0, false, sheetno);

                        rngCell = "G" + currentRow;
                        strData = dr[_scnt]["val"].ToString();
                        _compare_val = CDec(dr[_scnt]["val"].ToString());
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);

                        rngCell = "H" + currentRow;
                        strData = dr[_scnt]["txval"].ToString();
                        _compare_txval = CDec(dr[_scnt]["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);

                        rngCell = "I" + currentRow;
                        strData = dr[_scnt]["iamt"].ToString();
                        _compare_iamt = CDec(dr[_scnt]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);

                        rngCell = "J" + currentRow;
                        strData = dr[_scnt]["camt"].ToString();
                        _compare_camt = CDec(dr[_scnt]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);

                        rngCell = "K" + currentRow;
                        strData = dr[_scnt]["samt"].ToString();
                        _compare_samt = CDec(dr[_scnt]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);

                        rngCell = "L" + currentRow;
                        strData = dr[_scnt]["csamt"].ToString();
                        _compare_csamt = CDec(dr[_scnt]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);

                        rngCell = "M" + currentRow;
                        strData = dr[_scnt]["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 0, false, sheetno);

                        book.Worksheets[sheetno].Range[currentRow, 1, currentRow, colNum].Interior.Color = _C_MAP_BY_ORDER;
                        currentRow++;
                    }
                    // A missing compare row also keeps its line, blank apart from the label in
                    // column B.
                    if (dr.Length == 0)
                        currentRow++;
                    // Differences are compare minus source. Example: source txval 1000 and compare
                    // 1050 give 50. If one side is missing, its amounts stay 0, so a lone records
                    // row with txval 1000 gives -1000.
                    _diff_txval = _compare_txval - _source_txval;
                    _diff_iamt = _compare_iamt - _source_iamt;
                    _diff_camt = _compare_camt - _source_camt;
                    _diff_samt = _compare_samt - _source_samt;
                    _diff_csamt = _compare_csamt - _source_csamt;
                    _diff_val = _compare_val - _source_val;

                    // Text mismatches are checked only when both rows were found and the match
                    // level is not ok. The criteria text comes from fnMatchLevelText; the others
                    // read Mismatch when the two printed values differ as strings.
                    strErrmatchcriteria = ""; if (_x > 0 && _t > 0 && strMatchLevelDesc.Trim().ToLower() != "ok") strErrmatchcriteria = fnMatchLevelText(strMatchLevel);
                    strErrdt = ""; if (_x > 0 && _t > 0 && strMatchLevelDesc.Trim().ToLower() != "ok") strErrdt = strddn_compare == strddn ? "" : "Mismatch";
                    strErrnum = ""; if (_x > 0 && _t > 0 && strMatchLevelDesc.Trim().ToLower() != "ok") strErrnum = strnum_compare == strnum ? "" : "Mismatch";
                    strErrpos = ""; if (_x > 0 && _t > 0 && strMatchLevelDesc.Trim().ToLower() != "ok") strErrpos = strpos_compare == strpos ? "" : "Mismatch";
                    strErridt = ""; if (_x > 0 && _t > 0 && strMatchLevelDesc.Trim().ToLower() != "ok") strErridt = stridt_compare == stridt ? "" : "Mismatch";
                   
                    //Difference
                    if (strMatchLevelDesc.Trim().ToLower() != "ok")
                        if (
                            strErrmatchcriteria.Trim() != "" ||
                        strErrdt.Trim() != "" ||
                        strErrnum.Trim() != "" ||
                        strErrpos.Trim() != "" ||
                        strErridt.Trim() != "" ||
                        _diff_val != 0 ||
                        _diff_txval != 0 ||
                        _diff_iamt != 0 ||
                        _diff_camt != 0 ||
                        _diff_samt != 0 ||
                        _diff_csamt != 0)
                    {
                        // Reached only when the match level is not ok and at least one text check
                        // or amount differs. The row goes on the line after the compare row and
                        // does not advance currentRow itself.
                        rngCell = "B" + currentRow;
                        book.Worksheets[sheetno].Cells[rngCell].Value = "Difference";
                        book.Worksheets[sheetno].Cells[rngCell].Font.Color = System.Drawing.Color.Red;
                        book.Worksheets[sheetno].Cells[rngCell].Font.Italic = true;
                        book.Worksheets[sheetno].Cells[rngCell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;

                        rngCell = "C" + currentRow;
                        strData = "";
                        // Each mismatch text goes under the column it concerns, all in red: period
                        // in C, number in D, place of supply in E, date in F.
                        strData = strErrdt;
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[rngCell].Font.Color = System.Drawing.Color.Red;

                        rngCell = "D" + currentRow;
                        strData = "";
                        strData = strErrnum;
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[rngCell].Font.Color = System.Drawing.Color.Red;

                        rngCell = "E" + currentRow;
                        strData = "";
                        strData = strErrpos;
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[rngCell].Font.Color = System.Drawing.Color.Red;

                        rngCell = "F" + currentRow;
                        strData = "";
                        strData = strErridt;
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 0, false, sheetno);
                        book.Worksheets[sheetno].Cells[rngCell].Font.Color = System.Drawing.Color.Red;

                        rngCell = "G" + currentRow;
                        strData = "";
                        // Zero differences print as empty cells and keep the default colour;
                        // non-zero ones are red.
                        if (_diff_val != 0)
                            strData = _diff_val.ToString();
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);
                        if (_diff_val != 0)
                            book.Worksheets[sheetno].Cells[rngCell].Font.Color = System.Drawing.Color.Red;

                        rngCell = "H" + currentRow;
                        strData = "";
                        if (_diff_txval != 0)
                            strData = _diff_txval.ToString();
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);
                        if (_diff_txval != 0)
                            book.Worksheets[sheetno].Cells[rngCell].Font.Color = System.Drawing.Color.Red;

                        rngCell = "I" + currentRow;
                        strData = "";
                        if (_diff_iamt != 0)
                            strData = _diff_iamt.ToString();
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);
                        if (_diff_iamt != 0)
                            book.Worksheets[sheetno].Cells[rngCell].Font.Color = System.Drawing.Color.Red;

                        rngCell = "J" + currentRow;
                        strData = "";
                        if (_diff_camt != 0)
                            strData = _diff_camt.ToString();
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);
                        if (_diff_camt != 0)
                            book.Worksheets[sheetno].Cells[rngCell].Font.Color = System.Drawing.Color.Red;

                        rngCell = "K" + currentRow;
                        strData = "";
                        if (_diff_samt != 0)
                            strData = _diff_samt.ToString();
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);
                        if (_diff_samt != 0)
                            book.Worksheets[sheetno].Cells[rngCell].Font.Color = System.Drawing.Color.Red;

                        rngCell = "L" + currentRow;
                        strData = "";
                        if (_diff_csamt != 0)
                            strData = _diff_csamt.ToString();
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);
                        if (_diff_csamt != 0)
                            book.Worksheets[sheetno].Cells[rngCell].Font.Color = System.Drawing.Color.Red;

                        rngCell = "M" + currentRow;
                        // Column M carries the match criteria text from fnMatchLevelText.
                        strData = strErrmatchcriteria;
                        print_excelValueMultiplesheet(ref book, rngCell, strData, 1, false, sheetno);
                        book.Worksheets[sheetno].Cells[rngCell].Font.Color = System.Drawing.Color.Red;

                    }
                    // Two increments: the first passes the Difference line, used or not, and the
                    // second leaves a blank spacer. Example: a group starting at row 5 uses rows
                    // 5, 6 and optionally 7, keeps 8 blank, and the next group starts at row 9.
                    currentRow++;
                    currentRow++;
                }
               
            }
        }
    }

    /// <summary>
    /// Reduces the record-wise table to invoices that appear as manual matches and records in
    /// printExFlag whether any were found. The matchinvid values are joined into an IN list, so
    /// rows 101 and 205 give invid in (101,205); a repeated id only repeats in the list. The filter
    /// is set on the input table's DefaultView and a new table is copied from it; with no ids, no
    /// filter is set here and the copy reflects the view as it stands.
    /// </summary>
    private DataTable getMAPINVOICE(DataTable dt,string ismarkasMatched)
    {
        string invid = "";
        DataTable dt1 = getGSTR2B_MANUAL(ismarkasMatched);
        for (int i = 0; i < dt1.Rows.Count; i++)
        {
            // The first id starts the list; later ids are prefixed with a comma.
            if (invid.Trim() == "")
                invid = dt1.Rows[i]["matchinvid"].ToString();
            else
                invid = invid + "," + dt1.Rows[i]["matchinvid"].ToString();
        }

        DataView dv = dt.DefaultView;
        if (invid.Trim() != "")
        {
            dv.RowFilter = "invid in (" + invid + ") ";
            printExFlag = true;
        }
        else
            printExFlag = false;
            DataTable dtSelectOnly = dv.ToTable();
        return dtSelectOnly;
    }
    /// <summary>
    /// Returns this client code's invoice rows with MatchedBy GSTR2B_MANUAL whose mark-as-matched
    /// flag equals the parsed argument. int.TryParse leaves markFlag at 0 for null or non-numeric
    /// input, and isnull treats a stored NULL flag as 0. So 1 selects rows marked as matched, while
    /// 0 or unparsable input selects the unmarked ones. The connection is chosen by the query year,
    /// which must parse.
    /// </summary>
    private DataTable getGSTR2B_MANUAL(string ismarkasMatched)
    {
        int markFlag;
        int.TryParse(ismarkasMatched, out markFlag);
        string sql = "select matchinvid,inum,idt,val from tbl_gst_invoiceb2b_json " +
                      " where codeno = '" + ("" + sCodeNo).Replace("'", "''") + "' and " +
                      "MatchedBy = 'GSTR2B_MANUAL' and " +
                      "isnull(ismarkasMatched,0) = " + markFlag;
        return new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Int32.Parse(QueryParams["year"])).FillDataset(sql, System.Data.CommandType.Text).Tables[0];
    }
    /// <summary>
    /// Returns this client's invoice rows flagged as delinked from reconciliation, with the party,
    /// identity and amount columns of the record-wise layout; a NULL flag counts as not delinked.
    /// </summary>
    private DataTable getGSTR2B_delinkInvoice()
    {
        string sql = "select codeno,cname,period,ctin,invtype,inum,idt,val,pos,invid,txval,iamt,camt,samt,csamt from tbl_gst_invoiceb2b_json " +
                      " where codeno = '" + ("" + sCodeNo).Replace("'", "''") + "' and " +
                       "isnull(Recon_delinked,0) = 1";
        return new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Int32.Parse(QueryParams["year"])).FillDataset(sql, System.Data.CommandType.Text).Tables[0];
    }
    /// <summary>
    /// Returns this client's invoice rows flagged as not eligible for input credit, with the same
    /// columns as the delinked query. Rows whose flag is NULL do not satisfy the equality and are
    /// left out.
    /// </summary>
    private DataTable getGSTR2B_notEligible()
    {
        string sql = "select codeno,cname,period,ctin,invtype,inum,idt,val,pos,invid,txval,iamt,camt,samt,csamt from tbl_gst_invoiceb2b_json " +
                      " where codeno = '" + ("" + sCodeNo).Replace("'", "''") + "' and " +
                       "notEligibleForInputCredit = 1";

        return new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Int32.Parse(QueryParams["year"])).FillDataset(sql, System.Data.CommandType.Text).Tables[0];
    }

    /// <summary>
    /// Runs the record-wise reconciliation stored procedure for the client code and query filters
    /// and returns its result set. ctin defaults to All, while cname and pos default to empty when
    /// absent from the query; the action is period, report is 1 and filter is 0. Any exception,
    /// including an unparsable year or period, is caught, and null is returned instead of a
    /// DataSet.
    /// </summary>
    System.Data.DataSet Reconciliation_SummaryRecordWiseMAPINVOICE(string stype,string nature)
    {
        System.Data.DataSet dsRecordWiseRecon = new System.Data.DataSet();
        try
        {
            string ctin = "All";
            string cname = "";
            string pos = "";
            if (QueryParams["ctin"] != null)
            {
                ctin = (QueryParams["ctin"].ToString());
            }
            if (QueryParams["cname"] != null)
            {
                cname = (QueryParams["cname"].ToString());
            }

            if (QueryParams["pos"] != null)
            {
                pos = (QueryParams["pos"].ToString());
            }

            int year = Int32.Parse(QueryParams["year"]);
            int period = Int32.Parse(QueryParams["period"]);

            EvraNia.CommFunctions.dataConnSQL dConnObj = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, year);
            // Parameter names are separated by ~ and matched by position to the values array, so
            // both must keep the same order and count.
            dsRecordWiseRecon = dConnObj.FillDataset("usp_Gst_GSTR2B_Reconciliation_Summary_Recordwise", "@action~@codeno~@period~@report~@type~@nature~@ctin~@cname~@pos~@filter",
            new object[] { "period", sCodeNo, period, 1, stype, nature, ctin, cname,pos,"0" });
            // Renames the set and its first table; if the procedure returns no table, the indexing
            // throws and the catch turns that into a null result.
            dsRecordWiseRecon.DataSetName = "Resultset";
            dsRecordWiseRecon.Tables[0].TableName = "GSTR2B";


        }
        catch (Exception)
        {
            dsRecordWiseRecon = null;
        }
        return dsRecordWiseRecon;
    }


}
