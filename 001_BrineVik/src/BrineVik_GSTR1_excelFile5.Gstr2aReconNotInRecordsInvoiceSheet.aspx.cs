/*
 * Builds one worksheet of a GSTR-2A or GSTR-2B reconciliation workbook, listing supplier invoices
 * party by party with a yellow total row after each party. The page's query parameters, ReportId
 * and sCodeNo choose the heading text and the client shown at the top, while the rows come from
 * the passed DataSet: table 0 supplies the party GSTINs and table 1 the invoice lines and party
 * names. Heading rows are written first, then the column captions, then each party's invoice rows
 * and its total row, all placed by a single row counter that only moves downward.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using NativeExcel;
using EvraNia;

public partial class BrineVik_GSTR1_excelFile5 : Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// The sheet addressed by sheetno is renamed to stype after a worksheet is added, and every
    /// later write goes through that index. Each cell is addressed A1-style, built from a column
    /// letter and the current row number.
    /// </summary>
    void print_GSTR_2A_Recon_partywise_Format222Detail(ref IWorkbook book, string stype, int sheetno, string nature, System.Data.DataSet ds)
    {
        System.Drawing.Color c02 = System.Drawing.ColorTranslator.FromHtml("#fdd1da");

        // year, period and filter are parsed with int.Parse, so an absent or non-numeric value
        // throws before any worksheet is added.
        int year = int.Parse(QueryParams["year"]);
        int iVal = int.Parse(QueryParams["period"]);
        string ctin = "", cname = "";

        // The title starts as the 2A caption and switches to 2B only when ReportId is exactly
        // "2B"; the filter code then appends a status in brackets, e.g. filter 3 with ReportId
        // "2B" gives "GSTR-2B Reconciliation Details (Not in GSTR-2B)".
        string EName = "GSTR-2A Reconciliation Details";
        if (this.ReportId == "2B") EName = "GSTR-2B Reconciliation Details";
        string mm = "";
        // Codes map 1 to Partly Matched, 2 to Matched, 5 to UnMatched, 3 to Not in GSTR-2A or 2B
        // and 4 to Not in Records; any other code leaves mm empty, so no bracketed suffix is
        // added.
        if (int.Parse(QueryParams["filter"]) == 1) mm = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) mm = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) mm = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            mm = "Not in GSTR-2A";
            if (this.ReportId == "2B") mm = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) mm = "Not in Records";
        if (mm.Trim() != "")
        {
            EName = EName + " (" + mm + ")";
        }
        // A non-zero period adds a month suffix and a period of 0 yields "Month : All". When pFrom
        // and pTo both stay 0, the single month named by Return_MonName(iVal) is used; otherwise
        // the range pFrom-pTo is shown, even when only one of the two was supplied.
        if (iVal != 0)
        {
            GstReporting.clspcommon oc2 = new GstReporting.clspcommon();
            int pFrom = 0, pTo = 0;
            // The text "undefined" counts as absent and leaves the bound at 0; any other text must
            // parse as an integer.
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                pFrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined")
                pTo = int.Parse(QueryParams["pTo"]);
            if (pFrom == 0 && pTo == 0)
                EName = EName + "  Month : " + oc2.Return_MonName(iVal);
            else
                EName = EName + "  Month : " + oc2.Return_MonName(pFrom) + "-" + oc2.Return_MonName(pTo);
        }
        else
            EName = EName + "  Month : All";

        // Eighteen columns, A to R, make up the table; this count sets the width of the merged
        // banner rows and the coloured caption band.
        int iheadercount = 18;
        decimal at = 0;
        string cnt = "";

        book.Worksheets.Add();
        int intRow = 1;
        string cr = "";
        cr = "A" + intRow.ToString();

        EvraNia.Coffice oc1 = new EvraNia.Coffice();
        // Client name and GSTIN are read by column name from the row returned for sCodeNo, so that
        // row must carry both Name and GSTIN columns.
        System.Data.DataRow dr = oc1.GetClientDetailDro("Name", this.sCodeNo, 0);
        string clname = dr["Name"].ToString();
        string gstnumber = dr["GSTIN"].ToString();

        // The financial-year label spans year and year + 1, so a year value Y reads
        // "F.Y.:Y-(Y+1)".
        string bt3 = "F.Y.:" + System.Convert.ToInt32(year) + "-" + System.Convert.ToString(System.Convert.ToInt32(year) + 1);
        clname = clname + " (" + bt3 + ")";
        
        // Row 1 holds client name, financial year and GSTIN in bold, merged across all 18 columns;
        // the Arial 9 setting applies to every cell of the sheet.
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial"; 
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cr].Value = clname + " (" + gstnumber + ") ";
        book.Worksheets[sheetno].Cells[cr].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, iheadercount].Merge();
        intRow += 1;
        cr = "A" + intRow.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cr].Value = EName;
        book.Worksheets[sheetno].Cells[cr].Font.Bold = true;
        // The report title in row 2 is merged only over columns A to J, not the full table width.
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        intRow += 1;

        System.Drawing.Color c2header = System.Drawing.Color.FromArgb(242, 242, 242);
        System.Drawing.Color c2header1 = System.Drawing.ColorTranslator.FromHtml("#fce4d6");

        // The counter moves from 3 to 4, leaving row 3 blank between the title and the banner.
        intRow += 1;
        cr = "A" + intRow.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        // Row 4 carries the text returned by getAsper2a2b, centred and merged across the table,
        // with white text on the blue colour c1 that the caption row reuses.
        book.Worksheets[sheetno].Cells[cr].Value = getAsper2a2b();
        book.Worksheets[sheetno].Cells[cr].Font.Bold = true;
        book.Worksheets[sheetno].Range[intRow, 1, intRow,iheadercount].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[intRow, 1, intRow, iheadercount].Merge();

        System.Drawing.Color c1 = System.Drawing.Color.FromArgb(47, 117, 181);
        System.Drawing.Color c2 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");


        book.Worksheets[sheetno].Range[intRow, 1, intRow, iheadercount].Interior.Color = c1;
        book.Worksheets[sheetno].Range[intRow, 1, intRow, iheadercount].Font.Color = System.Drawing.Color.White;


        System.Drawing.Color c3 = System.Drawing.Color.FromArgb(248, 203, 173);
        System.Drawing.Color c4 = System.Drawing.Color.LightYellow;
        
        // Widths are set through row 1 cells but apply to whole columns. Columns K to N, which
        // receive IGST, CGST, SGST and CESS, get width 0, so those values are written yet not
        // visible, leaving J's combined tax as the visible tax figure.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(4);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(40);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = System.Convert.ToDouble(20);
        
        // Captions go in row 5, in A to R, matching the columns the data loop fills.
        intRow++;
        cr = "A" + intRow.ToString();
        book.Worksheets[sheetno].Cells[cr].Value = "Sr";

        cr = "B" + intRow.ToString();
        book.Worksheets[sheetno].Cells[cr].Value = "Period";

        cr = "C" + intRow.ToString();
        book.Worksheets[sheetno].Cells[cr].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[cr].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cr = "D" + intRow.ToString();
        book.Worksheets[sheetno].Cells[cr].Value = "POS";


        cr = "E" + intRow.ToString();
        book.Worksheets[sheetno].Cells[cr].Value = "Party";

        cr = "F" + intRow.ToString();
        book.Worksheets[sheetno].Cells[cr].Value = "GSTIN";

        cr = "G" + intRow.ToString();
        book.Worksheets[sheetno].Cells[cr].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cr].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cr = "H" + intRow.ToString();
        book.Worksheets[sheetno].Cells[cr].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[cr].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cr = "I" + intRow.ToString();
            book.Worksheets[sheetno].Cells[cr].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cr].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cr = "J" + intRow.ToString();
            book.Worksheets[sheetno].Cells[cr].Value = "TAX";
        book.Worksheets[sheetno].Cells[cr].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        cr = "K" + intRow.ToString();
            book.Worksheets[sheetno].Cells[cr].Value = "IGST";

            cr = "L" + intRow.ToString();
            book.Worksheets[sheetno].Cells[cr].Value = "CGST";

            cr = "M" + intRow.ToString();
            book.Worksheets[sheetno].Cells[cr].Value = "SGST";

        cr = "N" + intRow.ToString();
        book.Worksheets[sheetno].Cells[cr].Value = "CESS";

        cr = "O" + intRow.ToString();
        book.Worksheets[sheetno].Cells[cr].Value = "3B Status";

        cr = "P" + intRow.ToString();
        book.Worksheets[sheetno].Cells[cr].Value = "R1 Date";

        cr = "Q" + intRow.ToString();
        book.Worksheets[sheetno].Cells[cr].Value = "RC";

        cr = "R" + intRow.ToString();
        book.Worksheets[sheetno].Cells[cr].Value = "Remark/Matching Criteria";



        // The caption row gets the same blue fill and white font as row 4, wrapped text and an
        // outline border around the A-to-R block; data rows start at row 6.
        book.Worksheets[sheetno].Range[intRow, 1, intRow, iheadercount].Interior.Color = c1;
        book.Worksheets[sheetno].Range[intRow, 1, intRow, iheadercount].Font.Color = System.Drawing.Color.White;

        decimal ItotVal = 0;
        decimal Gamt = ItotVal, camt = ItotVal, Iamt = ItotVal, Cessamt = ItotVal, samt = ItotVal, val = ItotVal;
       
        book.Worksheets[sheetno].Cells[cr].Font.Bold = true;
        book.Worksheets[sheetno].Range[intRow, 1, intRow, iheadercount].WrapText = true;
        book.Worksheets[sheetno].Cells[intRow, 1, intRow, iheadercount].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[intRow, 1, intRow, iheadercount].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[intRow, 1, intRow, iheadercount].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[intRow, 1, intRow, iheadercount].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        intRow += 1;

        int cnt1 = 0;
        DataRow[] dr4 = null;
        int cnt12 = 0;

        string cvf = "";

        cvf = "";
        dr4 = null;

        // ToTable with distinct set to true reduces table 0 to one row per ctin, so a party is
        // listed once however many lines table 0 holds for it.
        DataView view3 = ds.Tables[0].DefaultView;
        DataTable dt99 = view3.ToTable(true, new string[] { "ctin" });

        DataRow[] dr6 = null;
        int i99 = 0;
        // These totals are declared outside the party loop and never reset, so each party's yellow
        // row shows the running sum of every party written so far: parties invoiced 100 and then
        // 250 give total rows of 100.00 and 350.00. gsttotal holds invoice value, od7 taxable, od6
        // IGST, od5 CGST, od8 SGST, od3 CESS and od4 combined tax.
        decimal gsttotal = 0,od3=0,od4=0,od5=0,od6=0,od7=0,od8=0;
        for (i99 = 0; i99 < dt99.Rows.Count; i99++)
        {
            ctin = dt99.Rows[i99]["ctin"].ToString();

            // The party name is taken from the first table 1 row whose ctin column matches; with
            // no match the Party column stays blank.
            dr6 = ds.Tables[1].Select("ctin='" + ctin + "'", "");
            if (dr6.Length > 0)
                cname = dr6[0]["cname"].ToString();
            else
                cname = "";

            DataView view2 = ds.Tables[1].DefaultView;

            // view2 is table 1's shared DefaultView, so this RowFilter replaces the previous
            // party's filter and stays on the table after the method returns; the Select calls on
            // the table do not use it. ToTable(true, ...) yields each distinct invoice id and
            // period pair once.
            view2.RowFilter = "ctinGSTN='" + ctin + "'";
            DataTable dt = view2.ToTable(true, new string[] { "invidGSTN", "periodGSTN" });
           
            string invid = "";
            string iperiod = "";
            int i1 = 0;
            for (i1 = 0; i1 < dt.Rows.Count; i1++)
            {
                invid = dt.Rows[i1]["invidGSTN"].ToString();
                iperiod = dt.Rows[i1]["periodGSTN"].ToString();

                // cnt12 numbers invoices, not lines, keeps counting across parties, and is written
                // only on the invoice's first row.
                cnt12 += 1;
                cr = "A" + intRow.ToString();
                book.Worksheets[sheetno].Cells[cr].Value = cnt12.ToString();
                
                // Per-line amounts are reset for each invoice, while the od totals keep
                // accumulating.
                ItotVal = 0; Gamt = ItotVal; camt = ItotVal; Iamt = ItotVal; Cessamt = ItotVal; samt = ItotVal; val = ItotVal;
                at = 0;

                // invid and iperiod are spliced in unquoted, so the filter reads them as numbers;
                // a blank period drops the period condition and matches that invoice id in any
                // period for the party.
                if (iperiod.Trim() == "")
                    cvf = "invidGSTN = " + invid + " and ctinGSTN = '" + ctin + "'";
                else
                    cvf = "invidGSTN = " + invid + " and periodGSTN = " + iperiod + " and ctinGSTN = '" + ctin + "'";
                dr4 = ds.Tables[1].Select(cvf, "");
                if (dr4.Length > 0)
                {
                    for (cnt1 = 0; cnt1 < dr4.Length; cnt1++)
                    {
                        // The first matched line goes on the current row and each further line
                        // moves down one, so an invoice with two lines starting at row 6 fills
                        // rows 6 and 7.
                        if (cnt1 > 0) intRow++;

                        string sp = dr4[cnt1]["periodGSTN"].ToString();
                        string matchf = dr4[cnt1]["matchlevelGSTN"].ToString();
                        string pmonth = dr4[cnt1]["swperiodGSTN"].ToString();

                        cr = "B" + intRow.ToString();
                        // The Period column joins the text from getMonthshortFirstThree for
                        // swperiodGSTN with source_yearGSTN, separated by a comma.
                        cnt = getMonthshortFirstThree(pmonth) + "," + dr4[cnt1]["source_yearGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cr, cnt, 0, false, sheetno);

                        cr = "C" + intRow.ToString();
                        cnt = dr4[cnt1]["inumGSTN"].ToString();
                        // A blank invoice number is written as a single space rather than an empty
                        // string.
                        if (cnt.Trim() == "")
                            cnt = " ";
                        print_excelValueMultiplesheet(ref book, cr, cnt, 0, false, sheetno);

                        cr = "D" + intRow.ToString();
                        // POS shows the text returned by gststatenamebygstcode for the posGSTN
                        // code, not the code itself.
                        cnt= gststatenamebygstcode(dr4[cnt1]["posGSTN"].ToString())  ;
                        string pos = dr4[cnt1]["posGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cr, cnt, 0, false, sheetno);

                        cr = "E" + intRow.ToString();
                        cnt = cname;
                        print_excelValueMultiplesheet(ref book, cr, cnt, 0, false, sheetno);

                        cr = "F" + intRow.ToString();
                        cnt = ctin;
                        print_excelValueMultiplesheet(ref book, cr, cnt, 0, false, sheetno);

                        cr = "G" + intRow.ToString();
                        cnt = dr4[cnt1]["idtGSTN"].ToString();
                        // A non-blank invoice date is parsed with Convert.ToDateTime under the
                        // current culture and rewritten as day, short month and two-digit year; a
                        // blank date is written as blank text.
                        if (cnt.Trim() != "")
                            cnt = Convert.ToDateTime(cnt).ToString("dd-MMM-yy");
                        print_excelValueMultiplesheet(ref book, cr, cnt, 0, false, sheetno);

                        cr = "H" + intRow.ToString();
                        cnt = dr4[cnt1]["valGSTN"].ToString();
                        // Each amount is printed from its raw text and also converted with CDec
                        // into the running totals; amount cells pass 1 where text cells pass 0.
                        Gamt = CDec(dr4[cnt1]["valGSTN"].ToString());
                        gsttotal = gsttotal + Gamt;
                        print_excelValueMultiplesheet(ref book, cr, cnt, 1, false, sheetno);

                        cr = "I" + intRow.ToString();
                        cnt = dr4[cnt1]["txvalGSTN"].ToString();
                        val = CDec(dr4[cnt1]["txvalGSTN"].ToString());
                        od7 = od7 + val;
                        print_excelValueMultiplesheet(ref book, cr, cnt, 1, false, sheetno);

                        cr = "k" + intRow.ToString();
                        cnt = dr4[cnt1]["iamtGSTN"].ToString();
                        Iamt = CDec(dr4[cnt1]["iamtGSTN"].ToString());
                        od6 = od6 + Iamt;
                        print_excelValueMultiplesheet(ref book, cr, cnt, 1, false, sheetno);

                        cr = "l" + intRow.ToString();
                        cnt = dr4[cnt1]["camtGSTN"].ToString();
                        camt = CDec(dr4[cnt1]["camtGSTN"].ToString());
                        od5 = od5 + camt;
                        print_excelValueMultiplesheet(ref book, cr, cnt, 1, false, sheetno);

                        cr = "m" + intRow.ToString();
                        cnt = dr4[cnt1]["samtGSTN"].ToString();
                        samt = CDec(dr4[cnt1]["samtGSTN"].ToString());
                        od8 = od8 + samt;
                        print_excelValueMultiplesheet(ref book, cr, cnt, 1, false, sheetno);

                        cr = "n" + intRow.ToString();

                        cnt = dr4[cnt1]["csamtGSTN"].ToString();
                        Cessamt = CDec(dr4[cnt1]["csamtGSTN"].ToString());
                        od3 = od3 + Cessamt;
                        
                        print_excelValueMultiplesheet(ref book, cr, cnt, 1, false, sheetno);

                        // Column J's tax is the line's IGST + CGST + SGST + CESS, e.g. 0 + 9 + 9 +
                        // 0 gives 18, and that sum is added to od4.
                        at = Iamt + camt + samt + Cessamt;
                        od4 = od4 + at;
                        cr = "j" + intRow.ToString();
                        cnt = at.ToString();
                        print_excelValueMultiplesheet(ref book, cr, cnt, 1, false, sheetno);

                        cr = "O" + intRow.ToString();
                        // The 3B status and RC columns show the text from get3BSTATUS and getYesNo
                        // for the raw codes; R1 date and remark are copied as stored.
                        cnt = get3BSTATUS(dr4[cnt1]["cfs3BGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cr, cnt, 0, false, sheetno);

                        cr = "P" + intRow.ToString();
                        cnt = dr4[cnt1]["fldtr1GSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cr, cnt, 0, false, sheetno);

                        cr = "Q" + intRow.ToString();
                        cnt = getYesNo(dr4[cnt1]["rchrgGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cr, cnt, 0, false, sheetno);

                        cr = "R" + intRow.ToString();
                        cnt = dr4[cnt1]["remarkGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cr, cnt, 0, false, sheetno);

                        string w2 = dr4[cnt1]["matchlevel_descGSTN"].ToString();
                        // Each written line is filled with the light blue c2 across A to R.
                        book.Worksheets[sheetno].Range[intRow, 1, intRow, 18].Interior.Color = c2;
                    }

                }
                
                // After the lines, the current row is filled again and the counter moves past it;
                // when Select matched nothing, this leaves a row holding only the serial number in
                // column A.
                book.Worksheets[sheetno].Range[intRow, 1, intRow, 18].Interior.Color = c2;
                intRow = intRow + 1;
            }

            // The total row follows straight after the party's last invoice, with yellow cells
            // only in H to N; amounts use "####0.00", so 1234.5 prints as 1234.50, and these cells
            // pass true where line cells pass false.
            System.Drawing.Color cc = System.Drawing.Color.Yellow;
            cr = "H" + intRow.ToString();
            cnt =gsttotal.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cr, cnt, 1, true, sheetno);
            book.Worksheets[sheetno].Cells[cr].Interior.Color = cc;
            
            cr = "I" + intRow.ToString();
            cnt = od7.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cr, cnt, 1, true, sheetno);
            book.Worksheets[sheetno].Cells[cr].Interior.Color = cc;

            cr = "K" + intRow.ToString();
            cnt = od6.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cr, cnt, 1, true, sheetno);
            book.Worksheets[sheetno].Cells[cr].Interior.Color = cc;

            cr = "L" + intRow.ToString();
            cnt = od5.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cr, cnt, 1, true, sheetno);
            book.Worksheets[sheetno].Cells[cr].Interior.Color = cc;

            cr = "M" + intRow.ToString();
            cnt = od8.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cr, cnt, 1, true, sheetno);
            book.Worksheets[sheetno].Cells[cr].Interior.Color = cc;

            cr = "N" + intRow.ToString();
            cnt = od3.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cr, cnt, 1, true, sheetno);
            book.Worksheets[sheetno].Cells[cr].Interior.Color = cc;

            cr = "J" + intRow.ToString();
            cnt = od4.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cr, cnt, 1, true, sheetno);
            book.Worksheets[sheetno].Cells[cr].Interior.Color = cc;
            // Moving past the total row makes the next party's first invoice start directly below
            // it.
            intRow = intRow + 1;
        }
    }
}
