/*
 * Builds one Excel worksheet that compares debit and credit notes from the client's own records
 * with the same notes as reported in GSTR-4A, one invoice/period pair at a time. The rows come
 * from Reconciliation_SummaryRecordWise. The method writes a three-line title block and a frozen
 * column header. Then, for each distinct invid and period, it writes an "As per Records" row from
 * the 'soft' source and an "As per GSTR-4A" row from the 'gstn' source. Where they disagree, a red
 * "Difference" row follows. The query-string filter decides which of these rows, highlights and
 * spacer rows appear.
 */
using System;
using System.Linq;
using System.Data;


public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    /// <summary>
    /// Writes into book.Worksheets[sheetno] and names that sheet after type. type and nature are
    /// passed unchanged to Reconciliation_SummaryRecordWise, which supplies the rows. The title,
    /// financial year and filter come from queryParams, so the request must carry integer "year",
    /// "period" and "filter" values and also "ctin" and "cname"; int.Parse throws when any of these
    /// integer values is absent or not numeric.
    /// </summary>
    private void print_GSTR_4A_Recon_recordwiseDetailsNote(ref NativeExcel.IWorkbook book, string type, Int32 sheetno, string nature)
    {
       
        // Fill colours for data rows: pale yellow marks the records row and pale green marks the
        // GSTR-4A row.
        System.Drawing.Color colorYellow1 = System.Drawing.ColorTranslator.FromHtml("#fff2cc");
        System.Drawing.Color colorGreen1 = System.Drawing.ColorTranslator.FromHtml("#e2efda");
        

        // These hold "Mismatch" or "" for each compared field of the current pair. They are reset
        // on every loop pass before use.
        string strDiff_Date = "";
        string strDiff_Period = "";
        string strDiff_InvNo = "";
        string strDiff_POS = "";
     

        // found_data is true when the current pair has a GSTR-4A ('gstn') row, and foundR1 is true
        // when it has a records ('soft') row. Field-level mismatches are only computed when both
        // are true.
        bool found_data = false;
       
        bool foundR1 = false;

        // period 0 means all months. Any other value is turned into a month name for the title by
        // Return_MonName.
        Int32 year = int.Parse(queryParams["year"]);
        Int32 period = int.Parse(queryParams["period"]);
        
        string ctin = queryParams["ctin"].ToString();
        string cname = queryParams["cname"].ToString();
        string title = "GSTR-4A Reconciliation Summary";
        // Maps the numeric filter to a label: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in
        // GSTR-4A, 4 Not in Records. Any other value leaves strFilter empty, and the title then
        // gets no suffix. The label strings are also compared later to skip whole sections, so
        // changing their text changes behaviour.
        string strFilter = "";
        if (int.Parse(queryParams["filter"]) == 1) strFilter = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) strFilter = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) strFilter = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) strFilter = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) strFilter = "Not in Records";
        // For example, filter 2 gives "GSTR-4A Reconciliation Summary (Matched)", followed by the
        // month part.
        if (strFilter.Trim() != "") title = title + " (" + strFilter + ")";
        if (period != 0)
        {
            GstReporting.clspcommon objclspmonth = new GstReporting.clspcommon();
            title = title + "  Month : " + objclspmonth.Return_MonName(period);
        }
        else title += "  Month : All";

        

        // Key fields of the records row (a1...) and of the GSTR-4A row (a2...). They are declared
        // outside the loop and are not cleared per pair. They are only compared when both rows
        // were found in the same pass, so both sets have been overwritten by then.
        string a1PosStateCode = "";
        string a1PeriodNo = "";
        string a1InvNo = "";
        string a1InvDt = "";

        string a2PosStateCode = "";
        string a2PeriodNo = "";
        string a2InvNo = "";
        string a2InvDt = "";

        // Despite its name, LastRow is used as the last column index in every Range call: 15
        // covers columns A through O. LastRow - 1, which is column N, limits the row shading so
        // the Remarks column stays unfilled.
        Int32 LastRow = 15;

       // Every row for this note type is in Tables[0]. Each row carries a source of 'soft' or
       // 'gstn' plus invid and period, which the loop below groups by.
       DataSet dsR42B2B = Reconciliation_SummaryRecordWise(type, nature);
            string value = "";
            // A sheet is appended, but all writes address Worksheets[sheetno]. The caller must
            // therefore pass the index of the sheet meant to receive this report.
            book.Worksheets.Add();
            string cell = "A1";

            EvraNia.Coffice objCoffice = new EvraNia.Coffice();
            // The company name is looked up through the page's sCodeNo member. Only the "Name"
            // column of the returned row is used.
            DataRow drComp = objCoffice.GetClientDetailDro("Name", sCodeNo, 0);
            String CompanyName = drComp["Name"].ToString();
            // For year 2019 this gives "F.Y.:2019-2020", which is appended in brackets after the
            // company name.
            String FinancialYear = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
            CompanyName = CompanyName + " (" + FinancialYear + ")";
            book.Worksheets[sheetno].Name = type;

            // Font settings on Cells apply to the whole sheet. Repeating them for rows 2 and 3
            // leaves the result unchanged.
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = CompanyName;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            
            // Merges row 1 across A to O so the company name spans the table width. Row 2, which
            // holds the title, is not merged.
            book.Worksheets[sheetno].Range[1, 1, 1, LastRow ].Merge();

            cell = "A2";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = title;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
           
            cell = "A3";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = cname + "( " + ctin + " )";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            // rowno starts at 3, so the merge and left alignment below apply to the party name and
            // GSTIN line in A3. The increment then moves to row 4 for the column headers.
            Int32 rowno = 3;

            book.Worksheets[sheetno].Range[rowno, 1, rowno, LastRow ].Merge();
            book.Worksheets[sheetno].Cells[rowno, 1, rowno, LastRow ].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
            rowno++;


            // Widths are set once per column through the row-1 cell. The trailing comments name
            // each column's content.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);     //Sr NUmber
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);     //Source
            // The Period column width comes from the page member PeriodWid rather than a fixed
            // number.
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(this .PeriodWid); 
            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);    //Note No

            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12);    //POS
            book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(10);     //Note Date
            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);     //Note Type
            book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);    //Note Total

            book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);    //Taxable Val
            book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);    //IGST
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);    //CGST

            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);    //SGST
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(10);    //CESS


            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(5);     //reverse Charge, 
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(30);   //Remarks

            // Header row 4 holds one caption per column A to O. The data columns below must keep
            // this order, because every write addresses its cell by letter.
            cell = "A" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Sr";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            cell = "B" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Source";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            cell = "C" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Period";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            cell = "D" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Note No";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            cell = "E" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Place of supply";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            cell = "F" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Note Date";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            cell = "G" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Note Type";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            cell = "H" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Note Value ";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            cell = "I" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            cell = "J" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "IGST";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            cell = "K" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "CGST";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            cell = "L" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "SGST";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            cell = "M" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "CESS";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            cell ="N" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "RC";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            cell = "O" + rowno.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Remark/Matching Criteria";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


            // Per-pair amounts. rincgst_* come from the records row, r2incgst_* from the GSTR-4A
            // row, and ramt_* hold GSTR-4A minus records. All of them are zeroed at the start of
            // each pair, so a side with no row counts as zero.
            Decimal rincgst_txval = 0;
            Decimal rincgst_igst = 0;
            Decimal rincgst_cgst = 0;
            Decimal rincgst_sgst = 0;
            Decimal rincgst_cess = 0;
            Decimal rincgst_value = 0;

            Decimal r2incgst_txval = 0;
            Decimal r2incgst_igst = 0;
            Decimal r2incgst_cgst = 0;
            Decimal r2incgst_sgst = 0;
            Decimal r2incgst_cess = 0;
            Decimal r2incgst_value = 0;

            Decimal ramt_txval = 0;
            Decimal ramt_igst = 0;
            Decimal ramt_cgst = 0;
            Decimal ramt_sgst = 0;
            Decimal ramt_cess = 0;
            Decimal ramt_value = 0;

            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

           // Styles the header row: wrapped text, the ColHeadingGrid fill and a continuous outer
           // border across A to O.
           book.Worksheets[sheetno].Range[rowno, 1, rowno, LastRow ].WrapText = true;

            book.Worksheets[sheetno].Range[rowno, 1, rowno, LastRow].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno].Cells[rowno, 1, rowno, LastRow].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 1, rowno, LastRow].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 1, rowno, LastRow].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowno, 1, rowno, LastRow].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;


            // Freezes the panes at the header row (row 4) so the title and captions stay visible
            // while scrolling. rowno then moves to row 5, where the first data block starts.
            book.Worksheets[sheetno].SplitRow = rowno;
            book.Worksheets[sheetno].FreezePanes = true;
            rowno++;


            Int32 i1 = 0;
            Int32 i2 = 0;

            System.Data.DataRow[] dr = null;
            Int32 sno = 0;
            string strsql = "";
     


            strsql = "";
            dr = null;
            // ToTable(true, ...) returns distinct invid and period pairs, in the order they first
            // appear in the table's default view. Each pair becomes one block of up to three rows.
            DataView v = dsR42B2B.Tables[0].DefaultView;
            string[] col1 = { "invid","period" };

            DataTable sortedDT = v.ToTable(true,col1);
            string fpinvid = "";
            string fpperiod = "";

            // Each pass prints the first matching 'soft' row and then the first matching 'gstn'
            // row for the pair. Any further rows with the same invid, period and source are not
            // printed.
            for (i2 = 0; i2 < sortedDT.Rows.Count; i2++)
            {

                fpinvid = sortedDT.Rows[i2]["invid"].ToString();
                fpperiod = sortedDT.Rows[i2]["period"].ToString();
                // invid and period are placed unquoted into the DataTable.Select filter
                // expression.
                strsql = "invid = " + fpinvid + " and period = " + fpperiod + " and source = 'soft'";
                dr = dsR42B2B.Tables[0].Select(strsql, "");
                // The serial number counts pairs, not rows. It is written in column A of the first
                // row of each block.
                sno = sno + 1;

                cell = "A" + rowno.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = sno.ToString();
                // Under the "Not in Records" filter, the records row is left out altogether,
                // including its label. The label is otherwise written even when no 'soft' row
                // exists, leaving a labelled empty row.
                if (strFilter != "Not in Records")
                {
                    cell = "B" + rowno.ToString();
                    book.Worksheets[sheetno].Cells[cell].Value = "As per Records";

                }
                rincgst_igst = 0;
                rincgst_cgst = 0;
                rincgst_sgst = 0;
                rincgst_cess = 0;
                rincgst_value = 0;
                rincgst_txval = 0;

                r2incgst_igst = 0;
                r2incgst_cgst = 0;
                r2incgst_sgst = 0;
                r2incgst_cess = 0;
                r2incgst_value = 0;
                r2incgst_txval = 0;

                ramt_igst = 0;
                ramt_cgst = 0;
                ramt_sgst = 0;
                ramt_cess = 0;
                ramt_value = 0;
                ramt_txval = 0;

                found_data = false;
                foundR1 = false;
                
                i1 = 0;
                // With filter 4 this whole section is skipped and rowno does not advance, so the
                // GSTR-4A row takes the block's first line.
                if (strFilter != "Not in Records")
                {
                    if (dr.Length > 0)
                    {
                        foundR1 = true;

                        // swperiod is kept raw for the period comparison. Column C shows it as a
                        // short month name plus source_year, so a comparison on swperiod alone
                        // ignores source_year.
                        a1PeriodNo = dr[i1]["swperiod"].ToString();

                        cell = "C" + rowno.ToString();
                       value = getMonthshortFirstThree(a1PeriodNo) + "," + dr[i1]["source_year"].ToString();
                         print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);
                         
                        cell = "D" + rowno.ToString();
                        value = dr[i1]["inum"].ToString();
                        a1InvNo = value;
                        print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);


                        cell = "E" + rowno.ToString();
                        value = gststatenamebygstcode(dr[i1]["pos"].ToString());
                        a1PosStateCode = dr[i1]["pos"].ToString();
                        print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);

                        cell = "F" + rowno.ToString();
                        value = dr[i1]["idt"].ToString();
                        // A non-blank date is reformatted as dd/MMM/yyyy before it is stored in
                        // a1InvDt. The later date comparison therefore compares these formatted
                        // strings.
                        if (value.Trim() != "") value = Convert.ToDateTime(value).ToString("dd/MMM/yyyy");
                        a1InvDt = value;
                        print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);

                       cell = "G" + rowno.ToString();
                       value = GetDebitCredit(dr[i1]["ntty"].ToString());
                       print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);

                        cell = "H" + rowno.ToString();
                        value = dr[i1]["val"].ToString();
                        // Each amount is printed from its raw text and also kept as a decimal for
                        // the difference calculation after both sides are read.
                        rincgst_value = CDec(dr[i1]["val"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);

                        cell = "I" + rowno.ToString();
                        value = dr[i1]["txval"].ToString();
                        rincgst_txval = CDec(dr[i1]["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);

                        cell = "J" + rowno.ToString();
                        value = dr[i1]["iamt"].ToString();
                        rincgst_igst = CDec(dr[i1]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);


                        cell = "K" + rowno.ToString();
                        value = dr[i1]["camt"].ToString();
                        rincgst_cgst = CDec(dr[i1]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);

                        cell = "L" + rowno.ToString();
                        value = dr[i1]["samt"].ToString();
                        rincgst_sgst = CDec(dr[i1]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);

                        cell = "M" + rowno.ToString();
                        value = dr[i1]["csamt"].ToString();
                        rincgst_cess = CDec(dr[i1]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);

                        cell = "N" + rowno.ToString();
                        value = getYesNo(dr[i1]["rchrg"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);



                        cell = "O" + rowno.ToString();
                        value = dr[i1]["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);
                        // The yellow fill covers A to N. It is left off when filter is 3, as is
                        // the green fill for the GSTR-4A row when filter is 4.
                        if (int.Parse(queryParams["filter"]) != 3) book.Worksheets[sheetno].Range[rowno, 1, rowno, LastRow - 1].Interior.Color = colorYellow1;


                        rowno++;
                    }
                    // When the pair has no 'soft' row, an empty line is still reserved. This keeps
                    // the GSTR-4A row on the second line of the block.
                    if (dr.Length == 0) rowno++;
                }

                // dr is reused for the GSTR-4A side. From here on it holds only 'gstn' rows for
                // the same pair.
                strsql = "invid = " + fpinvid + " and period = " + fpperiod + " and source = 'gstn'";
                dr = dsR42B2B.Tables[0].Select(strsql, "");

                // Same pattern as the records side. Under "Not in GSTR-4A" this row is skipped
                // with its label and no line is reserved.
                if (strFilter != "Not in GSTR-4A")
                {
                    cell = "B" + rowno.ToString();
                    book.Worksheets[sheetno].Cells[cell].Value = "As per GSTR-4A";
                }
                String diff = "";
                String rMatchLevel = "";
                String rmismatchLevel = "";

                if (strFilter != "Not in GSTR-4A")
                {
                    if (dr.Length > 0)
                    {

                        i1 = 0;

                        found_data = true;
                        // matchlevel feeds fnMatchLevelText for the remark, and matchlevel_desc
                        // decides whether the pair counts as matched. Both are read only from the
                        // GSTR-4A row, so they stay empty when that row is absent.
                        rMatchLevel = dr[i1]["matchlevel"].ToString();
                        rmismatchLevel = dr[i1]["matchlevel_desc"].ToString();

                        a2PeriodNo = dr[i1]["swperiod"].ToString();

                        cell = "C" + rowno.ToString();
                       value = getMonthshortFirstThree(a2PeriodNo) + "," + dr[i1]["source_year"].ToString();
                       print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);
                       
                        
                        cell = "D" + rowno.ToString();
                        value = dr[i1]["inum"].ToString();
                        a2InvNo = value;
                        print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);


                        cell = "E" + rowno.ToString();
                        value = gststatenamebygstcode(dr[i1]["pos"].ToString());
                        a2PosStateCode = dr[i1]["pos"].ToString();
                        print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);

                        cell = "F" + rowno.ToString();
                        value = dr[i1]["idt"].ToString();
                        if (value.Trim() != "") value = Convert.ToDateTime(value).ToString("dd/MMM/yyyy");
                        a2InvDt = value;
                        print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);

                        cell = "G" + rowno.ToString();
                        value = GetDebitCredit(dr[i1]["ntty"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);

                        cell = "H" + rowno.ToString();
                        value = dr[i1]["val"].ToString();
                        r2incgst_value = CDec(dr[i1]["val"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);


                        cell = "I" + rowno.ToString();
                        value = dr[i1]["txval"].ToString();
                        r2incgst_txval = CDec(dr[i1]["txval"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);

                        cell = "J" + rowno.ToString();
                        value = dr[i1]["iamt"].ToString();
                        r2incgst_igst = CDec(dr[i1]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);


                        cell = "K" + rowno.ToString();
                        value = dr[i1]["camt"].ToString();
                        r2incgst_cgst = CDec(dr[i1]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);

                        cell = "L" + rowno.ToString();
                        value = dr[i1]["samt"].ToString();
                        r2incgst_sgst = CDec(dr[i1]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);

                        cell = "M" + rowno.ToString();
                        value = dr[i1]["csamt"].ToString();
                        r2incgst_cess = CDec(dr[i1]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);

                        cell = "N" + rowno.ToString();
                        value = getYesNo(dr[i1]["rchrg"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);


                        cell = "O" + rowno.ToString();
                        value = dr[i1]["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);
                        // Green fill for the GSTR-4A row over columns A to N, skipped when filter
                        // is 4.
                        if (int.Parse(queryParams["filter"]) != 4) book.Worksheets[sheetno].Range[rowno, 1, rowno, LastRow-1].Interior.Color = colorGreen1;


                        rowno++;
                    }
                    // Reserves an empty line when there is no 'gstn' row. This keeps the
                    // difference row, if any, on the third line of the block.
                    if (dr.Length == 0) rowno++;
                }

                // The differences are GSTR-4A minus records. For example, a taxable value of 1000
                // in records and 1200 in GSTR-4A gives 200. If one side is missing, the other
                // side's amounts appear negated or unchanged, because the missing side stays at
                // zero.
                ramt_value = r2incgst_value - rincgst_value;
                ramt_txval = r2incgst_txval - rincgst_txval;
                ramt_igst = r2incgst_igst - rincgst_igst;
                ramt_cgst = r2incgst_cgst - rincgst_cgst;
                ramt_sgst = r2incgst_sgst - rincgst_sgst;
                ramt_cess = r2incgst_cess - rincgst_cess;


                // The remark and the field-level "Mismatch" flags are produced only when both rows
                // exist and matchlevel_desc, trimmed and lower-cased, is not "ok".
                diff = "";
                if (found_data && foundR1 && rmismatchLevel.Trim().Trim().ToLower() != "ok")
                {
                    diff = fnMatchLevelText(rMatchLevel);
                    
                }

                strDiff_Period = "";
                // Each flag compares the raw key values of the two rows. Period uses swperiod, POS
                // uses the state code rather than the displayed state name, and the date uses the
                // formatted string.
                if (found_data && foundR1 && rmismatchLevel.Trim().Trim().ToLower() != "ok") strDiff_Period = a2PeriodNo == a1PeriodNo ? "" : "Mismatch";
                strDiff_InvNo = "";
                if (found_data && foundR1 && rmismatchLevel.Trim().Trim().ToLower() != "ok") strDiff_InvNo = a2InvNo == a1InvNo ? "" : "Mismatch";

                strDiff_POS = "";
                if (found_data && foundR1 && rmismatchLevel.Trim().Trim().ToLower() != "ok") strDiff_POS = a2PosStateCode == a1PosStateCode ? "" : "Mismatch";

                strDiff_Date = "";
                if (found_data && foundR1 && rmismatchLevel.Trim().Trim().ToLower() != "ok") strDiff_Date = a2InvDt == a1InvDt ? "" : "Mismatch";

                // When the pair is marked "ok", no difference row is written, even if the amounts
                // differ. When matchlevel_desc is empty, as it is when the GSTR-4A row is missing,
                // this test passes, and any nonzero amount difference triggers the row.
                if (rmismatchLevel.Trim().Trim().ToLower() != "ok")
                    if (diff.Trim() != "" || strDiff_Period.Trim() != "" || strDiff_InvNo.Trim() != ""
                    || strDiff_POS.Trim() != "" || strDiff_Date.Trim() != "" ||
                    ramt_value != 0 || ramt_txval != 0 || ramt_igst != 0 || ramt_cgst != 0 || ramt_sgst != 0 || ramt_cess != 0)
                    {
                        // Under the one-sided filters 3 and 4 there is never a difference row.
                        if (int.Parse(queryParams["filter"]) != 4 && int.Parse(queryParams["filter"]) != 3)
                        {

                            // The "Difference" label is right-aligned in red italics in column B.
                            // The flag and amount cells that follow are coloured red.
                            cell = "B" + rowno.ToString();
                            book.Worksheets[sheetno].Cells[cell].Value = "Difference";
                            book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;
                            book.Worksheets[sheetno].Cells[cell].Font.Italic = true;
                            book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
                           


                            // Columns C to F get the Period, Note No, POS and Date flags. Each
                            // cell is red whether or not its flag text is empty.
                            cell = "C" + rowno.ToString();
                            value = "";
                            value = strDiff_Period;
                            print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);

                            book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;
                            cell = "D" + rowno.ToString();
                            value = "";
                            value = strDiff_InvNo;
                            print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);

                            book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;
                            cell = "E" + rowno.ToString();
                            value = "";
                            value = strDiff_POS;
                            print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);

                            book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;
                            cell = "F" + rowno.ToString();
                            value = "";
                            value = strDiff_Date;
                            print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);
                            book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                            // Amount cells stay blank when their difference is zero, and only
                            // nonzero differences are coloured red. Column G, Note Type, is not
                            // written on this row.
                            cell = "H" + rowno.ToString();
                            value = (ramt_value != 0) ? ramt_value.ToString() : "";
                            print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);
                            if (ramt_value != 0) book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                            cell = "I" + rowno.ToString();
                            value = (ramt_txval != 0) ? ramt_txval.ToString() : "";
                            print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);
                            if (ramt_txval != 0) book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                            cell = "J" + rowno.ToString();
                            value = (ramt_igst != 0) ? ramt_igst.ToString() : "";
                            print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);
                            if (ramt_igst != 0) book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                            cell = "K" + rowno.ToString();
                            value = (ramt_cgst != 0) ? ramt_cgst.ToString() : "";
                            print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);
                            if (ramt_cgst != 0) book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                            cell = "L" + rowno.ToString();
                            value = (ramt_sgst != 0) ? ramt_sgst.ToString() : "";
                            print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);
                            if (ramt_sgst != 0) book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                            cell = "M" + rowno.ToString();
                            value = (ramt_cess != 0) ? ramt_cess.ToString() : "";
                            print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);
                            if (ramt_cess != 0) book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;

                            cell = "N" + rowno.ToString();
                            value = "";
                            print_excelValueMultiplesheet(ref book, cell, value, 0, false, sheetno);

                            // Column O gets the text from fnMatchLevelText. It is only non-empty
                            // when both rows were found and the pair was not "ok".
                            cell = "O" + rowno.ToString();
                            value = diff;
                            print_excelValueMultiplesheet(ref book, cell, value, 1, false, sheetno);
                            book.Worksheets[sheetno].Cells[cell].Font.Color = System.Drawing.Color.Red;
                        }
                    }//end if for diff strings

                // Under the filters other than 3 and 4, rowno advances by two. One step covers the
                // difference line, which is written at rowno without its own increment, and the
                // other leaves a blank spacer before the next block. Under filters 3 and 4, blocks
                // follow each other with no gap.
                if (int.Parse(queryParams["filter"]) != 3 && int.Parse(queryParams["filter"]) != 4)
                {
                    
                    rowno++;
                    rowno++;
                }
            }
    }

}
