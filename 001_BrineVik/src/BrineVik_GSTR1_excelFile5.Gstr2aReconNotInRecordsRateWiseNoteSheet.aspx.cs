/*
 * Builds one worksheet of a GSTR-2A or GSTR-2B reconciliation workbook that lists debit and credit
 * notes line by line, writing cells through NativeExcel. The page's query parameters choose the
 * heading wording and the month shown, and the client record supplies the name and GSTIN for the
 * top row. Rows come from the caller's DataSet: table 0 gives the distinct party GSTINs in cname
 * order, and table 1 gives the note lines, grouped per party by note id and period. Each group
 * gets one serial number and one row per matching line, and the four tax heads are summed into a
 * TAX column.
 */
using System;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using System.Drawing;

using GstReporting;
using NativeExcel;



public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
    /// <summary>
    /// Adds a worksheet to book, then writes everything to the sheet at index sheetno, so the
    /// caller must pass the index of the sheet being filled; stype becomes its name. Layout: row 1
    /// is the client title, row 2 the heading, row 3 is blank, row 4 the banner, row 5 the column
    /// headers, and data starts at row 6.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format222Detail_Noteratewise(ref NativeExcel.IWorkbook book, string stype, int sheetno, string nature, DataSet ds)
    {
        // year and period must be present and numeric, since int.Parse throws otherwise, before
        // anything is written to the book.
        int year = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);

        //  for GSTR2A DISPLAY
        string tin = "";
        // tin and party hold the current party across the outer loop, so every note row of that
        // party repeats its name and GSTIN in columns E and F.
        string party = "";

        string heading = "GSTR-2A Reconciliation Details";
        // Only a ReportId of "2B" switches the wording; any other value keeps the 2A title.
        if (ReportId == "2B") heading = "GSTR-2B Reconciliation Details";

        // FILTER
        string extraheading = "";
        // Filter codes 1 to 5 each add a suffix, and code 3 names whichever return the report is
        // built on; any other number leaves the heading bare. The parameter is parsed again at
        // each test, so a missing or non-numeric filter throws here.
        if (int.Parse(QueryParams["filter"]) == 1) extraheading = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) extraheading = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) extraheading = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            extraheading = "Not in GSTR-2A";
            if (ReportId == "2B") extraheading = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) extraheading = "Not in Records";

        // Example: ReportId "2B" with filter 3 gives "GSTR-2B Reconciliation Details (Not in
        // GSTR-2B)".
        if (extraheading.Trim() != "") heading = heading + " (" + extraheading + ")";

        // HERE ADD PERIOD SELECTED
        if (period != 0)
        {
            clspcommon cdlcommon = new clspcommon();
            int pFrom = 0;
            int pTo = 0;
            // pFrom and pTo stay 0 when absent or sent as the text "undefined", which selects the
            // single-month form below.
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") pFrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") pTo = int.Parse(QueryParams["pTo"]);
            // With both bounds zero only period is named; otherwise a range is shown, e.g. pFrom 4
            // and pTo 6 give Return_MonName(4) + "-" + Return_MonName(6). When period is 0 the
            // bounds are not read and "All" is shown.
            if (pFrom == 0 && pTo == 0)
                heading = heading + "  Month : " + cdlcommon.Return_MonName(period);
            else
                heading = heading + "  Month : " + cdlcommon.Return_MonName(pFrom) + "-" + cdlcommon.Return_MonName(pTo);
        }
        else
            heading += "  Month : All";


        // Column count for A to T, used by every full-width merge, fill and alignment below.
        int Glbtotalcolumn = 20;
        decimal total_tax = 0;
        string fld = "";

        book.Worksheets.Add();
        int rowno = 1;
        string rng = "";
        rng = "A" + rowno.ToString();

        // GET CLIENT NAME IN FELD
        EvraNia.Coffice cff = new EvraNia.Coffice();
        // Looks up the client by sCodeNo; the returned row must carry Name and GSTIN columns.
        DataRow Dr_Client = cff.GetClientDetailDro("Name", sCodeNo, 0);
        string toppartyname = Dr_Client["Name"].ToString();
        string toppartygstin = Dr_Client["GSTIN"].ToString();
        // The financial year label spans year and year + 1, so year N reads "F.Y.:N-(N+1)".
        string fy = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

        toppartyname = toppartyname + " (" + fy + ")";

        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[rng].Value = toppartyname + " (" + toppartygstin + ") ";
        book.Worksheets[sheetno].Cells[rng].Font.Bold = true;
        // The title row is merged across all 20 columns, while the heading in row 2 is merged over
        // A to J only.
        book.Worksheets[sheetno].Range[1, 1, 1, Glbtotalcolumn].Merge();

        rowno++;

        rng = "A" + rowno.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[rng].Value = heading;
        book.Worksheets[sheetno].Cells[rng].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

        rowno++;

        // The second increment leaves row 3 blank, so the banner lands on row 4.
        rowno++;

        rng = "A" + rowno.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        // getAsper2a2b supplies the banner text, which is then centred, merged across A to T and
        // given the dark fill with white font.
        book.Worksheets[sheetno].Cells[rng].Value = getAsper2a2b();

        book.Worksheets[sheetno].Cells[rng].Font.Bold = true;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, Glbtotalcolumn].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, Glbtotalcolumn].Merge();
        System.Drawing.Color colThead = System.Drawing.Color.FromArgb(47, 117, 181);

        System.Drawing.Color colFirst = System.Drawing.Color.FromArgb(221, 235, 247);
        // colFirst, the light fill used on data rows, is set from the hex value, replacing the
        // ARGB value assigned just above.
        colFirst = (System.Drawing.Color)System.Drawing.ColorTranslator.FromHtml("#ddebf7");
        book.Worksheets[sheetno].Range[rowno, 1, rowno, Glbtotalcolumn].Interior.Color = colThead;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, Glbtotalcolumn].Font.Color = Color.White;


        // Widths are set through row 1 cells but apply to whole columns.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(40);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(12);
        // M to P (IGST, CGST, SGST, CESS) get width 0, so the per-head amounts are written but
        // hidden and only their sum in L is visible.
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(20);


        // rowno is now 5, the column header row.
        rowno++;

        rng = "A" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "Sr";

        rng = "B" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "Period";

        rng = "C" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "Note No";
        book.Worksheets[sheetno].Cells[rng].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rng = "D" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "POS";

        rng = "E" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "Party";

        rng = "F" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "GSTIN";

        rng = "G" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "Note Date";
        book.Worksheets[sheetno].Cells[rng].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rng = "H" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "Note Type";
        book.Worksheets[sheetno].Cells[rng].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rng = "I" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[rng].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rng = "J" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[rng].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rng = "K" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "RATE";
        book.Worksheets[sheetno].Cells[rng].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        rng = "L" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "TAX";
        book.Worksheets[sheetno].Cells[rng].HorizontalAlignment = XlHAlign.xlHAlignCenter;


        rng = "M" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "IGST";

        rng = "N" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "CGST";

        rng = "O" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "SGST";

        rng = "P" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "CESS";


        rng = "Q" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "3B Status";
        

        rng = "R" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "R1 Date";

        rng = "S" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "RC";

        rng = "T" + rowno.ToString();
        book.Worksheets[sheetno].Cells[rng].Value = "Remark/Matching Criteria";


        // Fill and white font cover A to T, while the bold line below acts only on the cell in
        // rng, which is T at this point.
        book.Worksheets[sheetno].Range[rowno, 1, rowno, Glbtotalcolumn].Interior.Color = colThead;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, Glbtotalcolumn].Font.Color = Color.White;


        book.Worksheets[sheetno].Cells[rng].Font.Bold = true;

        book.Worksheets[sheetno].Range[rowno, 1, rowno, Glbtotalcolumn].WrapText = true;

        // Border line styles are applied to the outer edges of the A to T header row.
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, Glbtotalcolumn].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, Glbtotalcolumn].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, Glbtotalcolumn].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, Glbtotalcolumn].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;



        // Data rows start at row 6.
        rowno++;

        int i = 0;
        System.Data.DataRow[] mdr1 = null;



        int srno = 0;
        // print gst entries
        string filterTxt = "";

        filterTxt = "";
        mdr1 = null;

        // Sorting table 0's default view by cname before ToTable(true, "ctin") makes the distinct
        // GSTIN list come out in cname order, so parties print in that order.
        DataView view = ds.Tables[0].DefaultView;
        view.Sort = "cname";
        DataTable dd = view.ToTable(true, "ctin");



        DataRow[] Dr1 = null;
        for (int k = 0; k < dd.Rows.Count; k++)
        {
            tin = dd.Rows[k]["ctin"].ToString();
            // The party name is taken from the first table 1 row whose ctin matches; with no
            // match, column E is written empty.
            Dr1 = ds.Tables[1].Select("ctin='" + tin + "'", "");
            if (Dr1.Length > 0)
                party = Dr1[0]["cname"].ToString();
            else
                party = "";

            // view2 is table 1's shared DefaultView, and its RowFilter is replaced for each party
            // before ToTable, so the distinct note id and period pairs belong to this party only.
            DataView view2 = ds.Tables[1].DefaultView;
            view2.RowFilter = "ctinGSTN='" + tin + "'";

            // Each distinct id and period pair forms one group, so the same note id under two
            // periods yields two groups.
            DataTable dd2 = view2.ToTable(true, "invidGSTN", "periodGSTN");

            string invid = "";

            string rptperiodGstn = "";

            for (int j = 0; j < dd2.Rows.Count; j++)
            {
                invid = dd2.Rows[j]["invidGSTN"].ToString();
                rptperiodGstn = dd2.Rows[j]["periodGSTN"].ToString();

                // srno counts groups, not rows, and keeps counting across parties; it is written
                // only on the group's first row.
                srno++;

                rng = "A" + rowno.ToString();
                book.Worksheets[sheetno].Cells[rng].Value = srno.ToString();

                // These totals are reset per group, and each line below recomputes them from its
                // own row.
                total_tax = 0;

                decimal dIGST = 0;
                decimal dSGST = 0;
                decimal dCGST = 0;
                decimal dCES = 0;

                // invidGSTN and periodGSTN are compared unquoted and the GSTIN as quoted text. A
                // blank period drops the period term, so the group matches on id and GSTIN alone.
                if (rptperiodGstn.Trim() == "")
                    filterTxt = "invidGSTN = " + invid + " and ctinGSTN = '" + tin + "'";
                else
                    filterTxt = "invidGSTN = " + invid + " and periodGSTN = " + rptperiodGstn + " and ctinGSTN = '" + tin + "'";

                // Every matching line of the group is fetched here, and each becomes its own row.
                mdr1 = ds.Tables[1].Select(filterTxt, "");
                if (mdr1.Length > 0)
                {
                    for (i = 0; i < mdr1.Length; i++)
                    {
                        // The first line shares the row that already holds the serial number, and
                        // later lines move down one row each; e.g. a note with two lines fills
                        // rows r and r+1, with the serial only on r.
                        if (i > 0)
                            rowno++;


                        string swperiodGSTN = "";
                        string periodGSTN = "";
                        string matchlevelGSTN = "";

                        periodGSTN = mdr1[i]["periodGSTN"].ToString();
                        matchlevelGSTN = mdr1[i]["matchlevelGSTN"].ToString();

                        swperiodGSTN = mdr1[i]["swperiodGSTN"].ToString();

                        rng = "B" + rowno.ToString();
                        // Shows getMonthshortFirstThree of swperiodGSTN, then a comma and
                        // source_yearGSTN.
                        fld = getMonthshortFirstThree(swperiodGSTN) + "," + mdr1[i]["source_yearGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, rng, fld, 0, false, sheetno);

                        rng = "C" + rowno.ToString();
                        fld = mdr1[i]["inumGSTN"].ToString();
                        // A blank note number is written as a single space rather than an empty
                        // value.
                        if (fld.Trim() == "")
                            fld = " ";
                        print_excelValueMultiplesheet(ref book, rng, fld, 0, false, sheetno);

                        rng = "D" + rowno.ToString();
                        // The POS column shows the state name that gststatenamebygstcode returns
                        // for the place-of-supply code.
                        fld = gststatenamebygstcode(mdr1[i]["posGSTN"].ToString());
                        string pos = mdr1[i]["posGSTN"].ToString(); ;
                        print_excelValueMultiplesheet(ref book, rng, fld, 0, false, sheetno);

                        rng = "E" + rowno.ToString();
                        fld = party;
                        print_excelValueMultiplesheet(ref book, rng, fld, 0, false, sheetno);

                        rng = "F" + rowno.ToString();
                        fld = tin;
                        print_excelValueMultiplesheet(ref book, rng, fld, 0, false, sheetno);


                        rng = "G" + rowno.ToString();
                        fld = mdr1[i]["idtGSTN"].ToString();
                        // Non-blank note dates are reformatted as dd-MMM-yy; a value
                        // Convert.ToDateTime cannot parse throws and stops the sheet.
                        if (fld.Trim() != "")
                        {
                            fld = Convert.ToDateTime(fld).ToString("dd-MMM-yy");
                        }
                        print_excelValueMultiplesheet(ref book, rng, fld, 0, false, sheetno);

                        rng = "H" + rowno.ToString();
                        // GetDebitCredit turns the note type code into the Note Type text.
                        fld = GetDebitCredit(mdr1[i]["nttyGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, rng, fld, 0, false, sheetno);

                        rng = "I" + rowno.ToString();
                        fld = mdr1[i]["valGSTN"].ToString();
                        decimal dval = CDec(mdr1[i]["valGSTN"].ToString());
                        // Amount columns pass 1 as the format flag to
                        // print_excelValueMultiplesheet, and text columns pass 0.
                        print_excelValueMultiplesheet(ref book, rng, fld, 1, false, sheetno);

                        rng = "J" + rowno.ToString();
                        fld = mdr1[i]["txvalGSTN"].ToString();
                        decimal dtxval = CDec(mdr1[i]["txvalGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, rng, fld, 1, false, sheetno);


                        rng = "K" + rowno.ToString();
                        fld = mdr1[i]["rateGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, rng, fld, 1, false, sheetno);


                        rng = "M" + rowno.ToString();
                        fld = mdr1[i]["iamtGSTN"].ToString();
                        dIGST = CDec(mdr1[i]["iamtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, rng, fld, 1, false, sheetno);

                        rng = "N" + rowno.ToString();
                        fld = mdr1[i]["camtGSTN"].ToString();
                        dCGST = CDec(mdr1[i]["camtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, rng, fld, 1, false, sheetno);


                        rng = "O" + rowno.ToString();
                        fld = mdr1[i]["samtGSTN"].ToString();
                        dSGST = CDec(mdr1[i]["samtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, rng, fld, 1, false, sheetno);

                        rng = "P" + rowno.ToString();
                        fld = mdr1[i]["csamtGSTN"].ToString();
                        dCES = CDec(mdr1[i]["csamtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, rng, fld, 1, false, sheetno);



                        // TAX is the sum of the four hidden heads, each converted by CDec; e.g.
                        // IGST 0, CGST 90, SGST 90 and cess 0 give 180 in column L.
                        total_tax = dIGST + dCGST + dSGST + dCES;

                        rng = "L" + rowno.ToString();
                        fld = total_tax.ToString();
                        print_excelValueMultiplesheet(ref book, rng, fld, 1, false, sheetno);



                        rng = "Q" + rowno.ToString();
                        // get3BSTATUS and, below, getYesNo map the stored codes to display text
                        // for the 3B status and reverse-charge columns.
                        fld = get3BSTATUS(mdr1[i]["cfs3BGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, rng, fld, 0, false, sheetno);

                        rng = "R" + rowno.ToString();
                        fld = mdr1[i]["fldtr1GSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, rng, fld, 0, false, sheetno);

                        rng = "S" + rowno.ToString();
                        fld = getYesNo(mdr1[i]["rchrgGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, rng, fld, 0, false, sheetno);

                        rng = "T" + rowno.ToString();
                        fld = mdr1[i]["remarkGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, rng, fld, 0, false, sheetno);

                        string criteria = mdr1[i]["matchlevel_descGSTN"].ToString();





                        // Shades the current line across A to T.
                        book.Worksheets[sheetno].Range[rowno, 1, rowno, 20].Interior.Color = colFirst;







                    }
                }



                // This runs for every group, even when the select matched nothing; then the row
                // holding only the serial number is shaded and still takes up a row.
                book.Worksheets[sheetno].Range[rowno, 1, rowno, 20].Interior.Color = colFirst;

                // Moves to the row after the group's last line, where the next serial number goes.
                rowno++;
            }
        }


    }
}
