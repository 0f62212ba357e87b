public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Builds one worksheet that compares, invoice by invoice, the records rows (source 'soft')
    /// with the GSTR-4A rows (source 'gstn') from one dataset. Records go in columns A–R, GSTR-4A
    /// in S–AF and differences in AG–AR, and each party's invoices are grouped together. The
    /// numeric "filter" query value picks the title suffix and which column groups are shown. It
    /// also picks the column widths: a width of zero hides a column. The caller must make sure
    /// sheetno is the index of the sheet that the Worksheets.Add call below creates or leaves
    /// available.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format22Detail_Note(ref NativeExcel.IWorkbook book, string stype, int sheetno, string nature)
    {
        int l_row = 0;
        System.Drawing.Color grdHeading;
        grdHeading = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        string matchlevel = "";
        // The year and period come straight from the query values, and int.Parse throws if either
        // is not an integer. The year is used only in the client heading, and the period only in
        // the title.
        int financialyear = int.Parse(queryParams["year"]);
        int finalperiod = int.Parse(queryParams["period"]);
        string lo_ctin = "";
        string lo_tradename = "";
        string reportname = "GSTR-4A Reconciliation Details";
        string filtername = "";
        // Only filter values 1 to 5 give a suffix. Any other value leaves filtername empty, so the
        // title stays "GSTR-4A Reconciliation Details" with no bracketed part. For example, filter
        // 2 with period 0 gives "GSTR-4A Reconciliation Details (Matched)  Month : All".
        if (int.Parse(queryParams["filter"]) == 1) filtername = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) filtername = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) filtername = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) filtername = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) filtername = "Not in Records";

        if (filtername.Trim() != "") reportname = reportname + " (" + filtername + ")";

        // A period of 0 means all months. Any other value is passed to Return_MonName, and
        // whatever that returns is appended after "Month :".
        if (finalperiod != 0)
        {
            GstReporting.clspcommon chk_firstdata = new GstReporting.clspcommon();
            reportname = reportname + "  Month : " + chk_firstdata.Return_MonName(finalperiod);
        }
        else
            reportname = reportname + "  Month : All";

        // Column 44 is AR, the last difference column. The heading merge and the header-row
        // borders use this value as their right edge.
        int last_col = 44;
        decimal ldec_systax = 0;
        decimal ldec_gstrtax = 0;
        decimal ldec_taxdiff = 0;

        // The dataset is fetched once. Every later lookup, whether through Select or DefaultView,
        // reads its first table. The code uses these columns from it: ctin, cname, idt, invid,
        // period, source, swperiod, source_year, inum, pos, ntty, val, txval, iamt, camt, samt,
        // csamt, rchrg, remark, matchlevel and matchlevel_desc.
        System.Data.DataSet clvar_ds_exceldepo = Reconciliation_SummaryRecordWise(stype, nature);

        string localdtable = "";

        book.Worksheets.Add();

        int rowno = 1;
        string colno = "";

        colno = "A" + rowno.ToString();
        string matchleveldesc = "";

        EvraNia.Coffice objcls = new EvraNia.Coffice();
        // Row 1 carries the client name, looked up by sCodeNo, followed by the financial year. A
        // year value Y is shown as "F.Y.:Y-(Y+1)". This cell is merged across all 44 columns.
        System.Data.DataRow dtrowc = objcls.GetClientDetailDro("Name", sCodeNo, 0);
        string clname = dtrowc["Name"].ToString();
        string dtfilter = System.Convert.ToString("F.Y.:" + financialyear + "-" + (financialyear + 1));
        clname = clname + " (" + dtfilter + ")";

        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[colno].Value = clname;
        book.Worksheets[sheetno].Cells[colno].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, last_col].Merge();
        rowno = rowno + 1;

        // With filter 4 the records columns A–R are hidden further down. So the title goes into
        // Q2, and that cell is merged across Q–AB, which carries the text into the visible GSTR-4A
        // columns. Every other filter puts the title in A2, merged across A–J.
        if (int.Parse(queryParams["filter"]) != 4)
        {
            colno = "A" + rowno.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[colno].Value = reportname;
            book.Worksheets[sheetno].Cells[colno].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else
        {
            colno = "Q" + rowno.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[colno].Value = reportname;
            book.Worksheets[sheetno].Cells[colno].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 17, 2, 28].Merge();
        }

        rowno = rowno + 1;

        System.Drawing.Color grey_col = ColHeadingGrid;
        System.Drawing.Color rowcolor = System.Drawing.Color.FromArgb(242, 242, 242);
        System.Drawing.Color apirowcolor = System.Drawing.ColorTranslator.FromHtml("#fce4d6");

        // This is the second increment after row 2, so row 3 is left blank and the band headings
        // land on row 4.
        rowno = rowno + 1;
        colno = "A" + rowno.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[colno].Value = "As per Records";
        book.Worksheets[sheetno].Cells[colno].Font.Bold = true;

        // The "As per Records" band spans columns 1–18 (A–R) and is shaded grey. The GSTR-4A band
        // (19–32, S–AF) and the Difference band (33–44, AG–AR) follow it.
        book.Worksheets[sheetno].Range[rowno, 1, rowno, 18].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rowno, 1, rowno, 18].Merge();

        book.Worksheets[sheetno].Range[rowno, 1, rowno, 18].Interior.Color = grey_col;

        System.Drawing.Color gstn_header = System.Drawing.Color.FromArgb(47, 117, 181);
        System.Drawing.Color gstn_row = System.Drawing.ColorTranslator.FromHtml("#ddebf7");

        colno = "S" + rowno.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[colno].Value = "As per GSTR-4A";
        book.Worksheets[sheetno].Cells[colno].Font.Bold = true;

        book.Worksheets[sheetno].Range[rowno, 19, rowno, 32].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[rowno, 19, rowno, 32].Merge();
        book.Worksheets[sheetno].Range[rowno, 19, rowno, 32].Interior.Color = gstn_header;

        // The GSTR-4A band has a dark blue fill, so its heading text is set to white to stay
        // readable. The column-header row below repeats this for the same columns.
        book.Worksheets[sheetno].Range[rowno, 19, rowno, 32].Font.Color = System.Drawing.Color.White;

        System.Drawing.Color diff_header = System.Drawing.Color.FromArgb(248, 203, 173);
        System.Drawing.Color diff_row = System.Drawing.Color.LightYellow;

        colno = "AG" + rowno.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[colno].Value = "Difference";
        book.Worksheets[sheetno].Range[rowno, 33, rowno, 44].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[colno].Font.Bold = true;
        book.Worksheets[sheetno].Range[rowno, 33, rowno, 44].Merge();
        book.Worksheets[sheetno].Range[rowno, 33, rowno, 44].Interior.Color = diff_header;

        // Column widths are set through row-1 cells, and each setting applies to the whole column.
        // Filter 4 gives zero width to A–R, which hides the whole records side.
        if (int.Parse(queryParams["filter"]) == 4)
        {
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["f1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["R1"].ColumnWidth = System.Convert.ToDouble(0);
        }
        else
        {
            // For filters other than 4, the split tax columns M–P are always hidden and only the
            // TAX total in L shows. Filter 3 gives the party column C a width of 40 instead of 8,
            // and also widens D, F, G and R.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["e1"].ColumnWidth = System.Convert.ToDouble(PeriodWid);
            if (int.Parse(queryParams["filter"]) == 3)
            {
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(40);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(17);
                book.Worksheets[sheetno].Cells["f1"].ColumnWidth = System.Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(12);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = System.Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = System.Convert.ToDouble(15);
            }
            else
            {
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["f1"].ColumnWidth = System.Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["j1"].ColumnWidth = System.Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["k1"].ColumnWidth = System.Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["l1"].ColumnWidth = System.Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = System.Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = System.Convert.ToDouble(7);
            }
        }

        // For filter 3 the GSTR-4A and difference sides are hidden, except that W keeps a width of
        // 10. For the other filters S–AF are shown, with the split tax columns AA–AD hidden. The
        // difference group AG–AR is then either fully hidden (filter 4) or shown with AN–AQ hidden
        // and AR widened to 30.
        if (int.Parse(queryParams["filter"]) != 3)
        {
            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = System.Convert.ToDouble(PeriodWid);
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = System.Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = System.Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = System.Convert.ToDouble(7);

            if (int.Parse(queryParams["filter"]) == 4)
            {
                book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = System.Convert.ToDouble(0);
            }
            else
            {
                book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = System.Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = System.Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = System.Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = System.Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = System.Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = System.Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = System.Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = System.Convert.ToDouble(30);
            }
        }
        else
        {
            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["T1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["U1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["V1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["W1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["X1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = System.Convert.ToDouble(0);

            book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AO1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AP1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AQ1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["AR1"].ColumnWidth = System.Convert.ToDouble(0);
        }

        // This row, row 5, holds the column captions. The three sides use parallel captions, so
        // for example Period sits in E, S and AG. The records side alone has an Invoice Value
        // caption in J, while the other two sides say Note Value.
        rowno = rowno + 1;

        colno = "A" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Sr";


        colno = "B" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Status";


        colno = "C" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Party";


        colno = "D" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "GSTIN";

        colno = "E" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Period";

        colno = "F" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Note No";


        colno = "G" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "POS";

        colno = "H" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Note Date";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "I" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Note Type";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "j" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "k" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "l" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "TAX";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "m" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "IGST";

        colno = "n" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "CGST";

        colno = "O" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "SGST";

        colno = "P" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "CESS";

        colno = "Q" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "RC";

        colno = "R" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Remark";



        // The grey fill for the records captions is applied here, after A–R are filled. The
        // GSTR-4A and difference captions get their own fills below.
        book.Worksheets[sheetno].Range[rowno, 1, rowno, 18].Interior.Color = grey_col;
        colno = "S" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Period";

        colno = "T" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Note No";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "U" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "POS";


        colno = "V" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Note Date";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "W" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Note Type";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "X" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "Y" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "Z" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "TAX";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "AA" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "IGST";

        colno = "AB" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "CGST";

        colno = "AC" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "SGST";

        colno = "AD" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "CESS";

        colno = "AE" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "RC";

        colno = "AF" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Remark";

        book.Worksheets[sheetno].Range[rowno, 19, rowno, 32].Interior.Color = gstn_header;

        book.Worksheets[sheetno].Range[rowno, 19, rowno, 32].Font.Color = System.Drawing.Color.White;


        colno = "AG" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Period";

        colno = "AH" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Note No";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "AI" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "POS";


        colno = "AJ" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Note Date";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;


        // The difference side has no Note Type or RC column. After Note Date in AJ it goes
        // straight to the value columns, so its letters are one column to the left of the matching
        // GSTR-4A columns from AK on.
        colno = "AK" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "AL" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "AM" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "TAX";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "AN" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "IGST";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "AO" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "CGST";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "AP" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "SGST";
        book.Worksheets[sheetno].Cells[colno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        colno = "AQ" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "CESS";

        colno = "AR" + rowno.ToString();
        book.Worksheets[sheetno].Cells[colno].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Range[rowno, 33, rowno, 44].Interior.Color = diff_header;


        // These hold the amounts of the current invoice pair: records values (clvar_*), GSTR-4A
        // values (clvar_gstr*) and their differences (ldec_*). The invoice loop resets all of them
        // to zero before reading each pair.
        decimal clvar_camt = 0;
        decimal clvar_samt = 0;
        decimal clvar_iamt = 0;

        decimal clvar_txval = 0, clvar_csamt = 0;
        decimal clvar_ival = 0;

        decimal clvar_gstrcess = 0, clvar_gstrsamt = 0, clvar_gstrcamt = 0, clvar_gstriamt = 0, clvar_gstrtxval = 0, clvar_gstrival = 0;
        decimal ldec_txdiff = 0, ldec_Ivsdiff = 0, ldec_idiff = 0, ldec_cdiff = 0, ldec_sdiff = 0, ldec_csdiff = 0;

        // At this point colno still holds the AR caption cell, so this line bolds only that
        // caption. The borders and text wrapping below cover the whole caption row from A to AR.
        book.Worksheets[sheetno].Cells[colno].Font.Bold = true;

        book.Worksheets[sheetno].Range[rowno, 1, rowno, last_col].WrapText = true;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, last_col].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        book.Worksheets[sheetno].Cells[rowno, 1, rowno, last_col].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, last_col].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowno, 1, rowno, last_col].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        rowno = rowno + 1;
        int lri_rows = 0;
        int lri_RecordCount = 0;
        System.Data.DataRow[] lo_foundRows1 = null;

        int c_row = 0;

        string lo_salsource = "";

        lo_salsource = "";
        lo_foundRows1 = null;

        // DefaultView is one shared view of the table. dv3 below is this same object, so setting
        // its RowFilter for each party replaces the name filter set here. drca is copied out
        // before that happens, so the list of parties is not affected.
        System.Data.DataView dv2 = clvar_ds_exceldepo.Tables[0].DefaultView;
        dv2.Sort = "cname,idt";
        // If the salpha query value is present and is not "ALL", only parties whose name starts
        // with that text are included. Any single quotes in it are doubled so the filter
        // expression stays valid. For example, "A" becomes the filter cname like 'A*'.
        if (queryParams["salpha"] != null && queryParams["salpha"].ToString().Trim().ToUpper() != "ALL")
            dv2.RowFilter = "cname like '" + queryParams["salpha"].ToString().Replace("'", "''") + "*' ";

        // This takes the distinct GSTINs in the view's cname, idt order, so parties are written
        // grouped by name. Each GSTIN becomes one party group on the sheet.
        System.Data.DataTable drca = dv2.ToTable(true, "ctin");
        System.Data.DataRow[] foundRows2 = null;
        int lri_row = 0;

        for (lri_row = 0; lri_row < drca.Rows.Count; lri_row++)
        {
            lo_ctin = drca.Rows[lri_row]["ctin"].ToString();

            // The trade name comes from the first table row with this GSTIN. If there is no such
            // row, the name is left empty.
            foundRows2 = clvar_ds_exceldepo.Tables[0].Select("ctin='" + lo_ctin + "'", "");
            if (foundRows2.Length > 0)
                lo_tradename = foundRows2[0]["cname"].ToString();
            else
                lo_tradename = "";
            System.Data.DataView dv3 = clvar_ds_exceldepo.Tables[0].DefaultView;
            dv3.RowFilter = "ctin='" + lo_ctin + "'";

            // Each distinct pair of invid and period for the party becomes one block on the sheet.
            // The block holds the records row on its first line and one line per GSTR-4A row found
            // for that pair.
            System.Data.DataTable drow = dv3.ToTable(true, "invid", "period");
            string inv_ID = "";
            string inv_period = "";
            int lri_rccn;
            int lri_rc = lri_rccn = 0;

            // These strings hold the values compared for the Mismatch flags. They are declared
            // once per party and are not cleared for each invoice. The comparison below runs only
            // when both sides were found for the current pair, and in that case both sides have
            // just been overwritten.
            string gstr_period = "";
            string gstr_gstrperiod = "";
            string lo_invdate = "";
            string gstr_gstrinvdate = "";
            string lo_pos = "";
            string gstr_gstrpos = "";
            string lo_inum = "";
            string gstr_gstrinum = "";

            for (lri_RecordCount = 0; lri_RecordCount < drow.Rows.Count; lri_RecordCount++)
            {
                inv_ID = drow.Rows[lri_RecordCount]["invid"].ToString();
                inv_period = drow.Rows[lri_RecordCount]["period"].ToString(); ;

                // The invid and period values are placed into the Select filter without quotes.
                // This expression picks the records-side rows of the pair.
                lo_salsource = "invid = " + inv_ID + " and period = " + inv_period + " and source = 'soft'";

                lo_foundRows1 = clvar_ds_exceldepo.Tables[0].Select(lo_salsource, "");

                // The serial number in column A counts invoice pairs across the whole sheet. It is
                // not restarted for each party.
                c_row = c_row + 1;
                colno = "A" + rowno.ToString();
                book.Worksheets[sheetno].Cells[colno].Value = c_row.ToString();

                // All amounts are reset to zero for each pair. If one side is missing, its values
                // stay 0, so each difference equals the other side's amount, negated when the
                // GSTR-4A side is the missing one.
                decimal clvar_val2 = 0;
                clvar_csamt = clvar_val2;
                clvar_samt = clvar_val2;
                clvar_camt = clvar_val2;
                clvar_iamt = clvar_val2;
                clvar_txval = clvar_val2;
                clvar_ival = clvar_val2;

                decimal clvar_csamt2 = 0;
                clvar_gstrcess = clvar_csamt2;
                clvar_gstrsamt = clvar_csamt2;
                clvar_gstrcamt = clvar_csamt2;
                clvar_gstriamt = clvar_csamt2;
                clvar_gstrtxval = clvar_csamt2;
                clvar_gstrival = clvar_csamt2;

                decimal clvar_txval2 = 0;
                ldec_csdiff = clvar_txval2;
                ldec_sdiff = clvar_txval2;
                ldec_cdiff = clvar_txval2;
                ldec_idiff = clvar_txval2;
                ldec_txdiff = clvar_txval2;
                ldec_Ivsdiff = clvar_txval2;

                decimal clvar_amt3 = 0;
                ldec_systax = clvar_amt3;
                ldec_gstrtax = clvar_amt3;
                ldec_taxdiff = clvar_amt3;

                // lri_rows stays 0 on the records side, so only the first records row of a pair is
                // printed. lri_rc becomes 1 only if such a row exists, and lri_rccn is set later
                // to the number of GSTR-4A rows.
                lri_rows = 0;
                lri_rc = lri_rccn = 0;
                matchlevel = "";
                matchleveldesc = "";
                if (lo_foundRows1.Length > 0)
                {
                    lri_rc = 1;

                    colno = "c" + rowno.ToString();
                    print_excelValueMultiplesheet(ref book, colno, lo_tradename, 0, false, sheetno);

                    colno = "d" + rowno.ToString();
                    print_excelValueMultiplesheet(ref book, colno, lo_ctin, 0, false, sheetno);

                    // Column E joins the converted swperiod value and source_year with a comma.
                    // Only the raw swperiod string is kept for the period comparison, without the
                    // year.
                    gstr_period = lo_foundRows1[lri_rows]["swperiod"].ToString(); ;
                    colno = "e" + rowno.ToString();
                    print_excelValueMultiplesheet(ref book, colno, getMonthshortFirstThree(gstr_period) + "," + lo_foundRows1[lri_rows]["source_year"].ToString(), 0, false, sheetno);

                    colno = "F" + rowno.ToString();
                    localdtable = lo_foundRows1[lri_rows]["inum"].ToString(); ;
                    lo_inum = localdtable;
                    // An empty note number is written as a single space. lo_inum keeps the
                    // unaltered value for the comparison.
                    if (localdtable.Trim() == "") localdtable = " ";
                    print_excelValueMultiplesheet(ref book, colno, localdtable, 0, false, sheetno);

                    colno = "g" + rowno.ToString();
                    print_excelValueMultiplesheet(ref book, colno, gststatenamebygstcode(lo_foundRows1[lri_rows]["pos"].ToString()), 0, false, sheetno);
                    lo_pos = lo_foundRows1[lri_rows]["pos"].ToString();

                    colno = "H" + rowno.ToString();
                    localdtable = lo_foundRows1[lri_rows]["idt"].ToString();
                    // A non-empty idt goes through Convert.ToDateTime and is written in dd-MMM-yy
                    // form. That call throws on text it cannot parse. The GSTR-4A side is
                    // formatted the same way, so the date comparison is made on matching text.
                    if (localdtable.Trim() != "") localdtable = System.Convert.ToDateTime(localdtable).ToString("dd-MMM-yy");
                    lo_invdate = localdtable;
                    print_excelValueMultiplesheet(ref book, colno, localdtable, 0, false, sheetno);

                    colno = "I" + rowno.ToString();
                    print_excelValueMultiplesheet(ref book, colno, GetDebitCredit(lo_foundRows1[lri_rows]["ntty"].ToString()), 0, false, sheetno);

                    // For amount columns the fourth argument to print_excelValueMultiplesheet is
                    // 1, and for text columns it is 0. The value is also parsed with CDec so it
                    // can take part in the difference calculations.
                    colno = "J" + rowno.ToString();
                    localdtable = lo_foundRows1[lri_rows]["val"].ToString(); ;
                    clvar_ival = CDec(lo_foundRows1[lri_rows]["val"].ToString());

                    print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                    colno = "K" + rowno.ToString();
                    localdtable = lo_foundRows1[lri_rows]["txval"].ToString();
                    clvar_txval = CDec(lo_foundRows1[lri_rows]["txval"].ToString());

                    print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                    colno = "m" + rowno.ToString();
                    localdtable = lo_foundRows1[lri_rows]["iamt"].ToString();
                    clvar_iamt = CDec(lo_foundRows1[lri_rows]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                    colno = "N" + rowno.ToString();
                    localdtable = lo_foundRows1[lri_rows]["camt"].ToString();
                    clvar_camt = CDec(lo_foundRows1[lri_rows]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                    colno = "O" + rowno.ToString();
                    localdtable = lo_foundRows1[lri_rows]["samt"].ToString();
                    clvar_samt = CDec(lo_foundRows1[lri_rows]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                    colno = "P" + rowno.ToString();
                    localdtable = lo_foundRows1[lri_rows]["csamt"].ToString(); ;
                    clvar_csamt = CDec(lo_foundRows1[lri_rows]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                    // TAX in column L is written after M–P because it is their sum. For example,
                    // IGST 18, CGST 0, SGST 0 and CESS 2 give 20.
                    ldec_systax = clvar_iamt + clvar_camt + clvar_samt + clvar_csamt;

                    colno = "L" + rowno.ToString();
                    localdtable = ldec_systax.ToString();
                    print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                    colno = "Q" + rowno.ToString();
                    localdtable = getYesNo(lo_foundRows1[lri_rows]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, colno, localdtable, 0, false, sheetno);

                    colno = "R" + rowno.ToString();
                    localdtable = lo_foundRows1[lri_rows]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, colno, localdtable, 0, false, sheetno);

                    // This value is cleared just below, before the GSTR-4A rows are read. The
                    // status and criteria columns therefore depend only on the first GSTR-4A row's
                    // matchlevel_desc.
                    matchleveldesc = lo_foundRows1[lri_rows]["matchlevel_desc"].ToString();
                }
                // Only the block's first row gets the grey records fill. Any extra GSTR-4A rows
                // below it leave A–R unfilled.
                book.Worksheets[sheetno].Range[rowno, 1, rowno, 18].Interior.Color = rowcolor;


                //4A
                lo_salsource = "invid = " + inv_ID + " and period = " + inv_period + "and source = 'gstn'";

                // This selects all GSTR-4A rows of the same pair. Each one is printed on its own
                // sheet row.
                lo_foundRows1 = clvar_ds_exceldepo.Tables[0].Select(lo_salsource, "");
                matchlevel = "";
                matchleveldesc = "";

                // l_row keeps the block's first row. The difference columns, the status in B and
                // the Mismatch flags are all written there, even when rowno has moved down for
                // extra GSTR-4A rows.
                l_row = rowno;

                if (lo_foundRows1.Length > 0)
                {
                    lri_rccn = lo_foundRows1.Length;

                    for (lri_rows = 0; lri_rows < lo_foundRows1.Length; lri_rows++)
                    {
                        // The second and later GSTR-4A rows go on new sheet rows. The records
                        // columns on those rows stay empty, except C and D, which repeat the party
                        // name and GSTIN.
                        if (lri_rows > 0) rowno = rowno + 1;
                        if (lri_rows == 0)
                        {
                            matchlevel = lo_foundRows1[lri_rows]["matchlevel"].ToString();
                        }
                        // Every GSTR-4A row is printed in full. Only the first row's period, note
                        // number, POS, date and amounts are stored for the comparisons and
                        // differences.
                        gstr_gstrperiod = lo_foundRows1[lri_rows]["swperiod"].ToString();
                        colno = "S" + rowno.ToString();
                        print_excelValueMultiplesheet(ref book, colno, getMonthshortFirstThree(gstr_gstrperiod) + "," + lo_foundRows1[lri_rows]["source_year"].ToString(), 0, false, sheetno);

                        colno = "T" + rowno.ToString();
                        localdtable = lo_foundRows1[lri_rows]["inum"].ToString();

                        if (lri_rows == 0) gstr_gstrinum = localdtable;
                        if (localdtable.Trim() == "") localdtable = " ";
                        print_excelValueMultiplesheet(ref book, colno, localdtable, 0, false, sheetno);

                        colno = "U" + rowno.ToString();
                        print_excelValueMultiplesheet(ref book, colno, gststatenamebygstcode(lo_foundRows1[lri_rows]["pos"].ToString()), 0, false, sheetno);
                        if (lri_rows == 0) gstr_gstrpos = lo_foundRows1[lri_rows]["pos"].ToString(); ;

                        colno = "V" + rowno.ToString();
                        localdtable = lo_foundRows1[lri_rows]["idt"].ToString();
                        if (localdtable.Trim() != "") localdtable = System.Convert.ToDateTime(localdtable).ToString("dd-MMM-yy");
                        if (lri_rows == 0) gstr_gstrinvdate = localdtable;
                        print_excelValueMultiplesheet(ref book, colno, localdtable, 0, false, sheetno);

                        colno = "W" + rowno.ToString();
                        print_excelValueMultiplesheet(ref book, colno, GetDebitCredit(lo_foundRows1[lri_rows]["ntty"].ToString()), 0, false, sheetno);

                        colno = "X" + rowno.ToString();
                        localdtable = lo_foundRows1[lri_rows]["val"].ToString(); ;
                        if (lri_rows == 0) clvar_gstrival = CDec(lo_foundRows1[lri_rows]["val"].ToString());

                        print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                        colno = "Y" + rowno.ToString();
                        localdtable = lo_foundRows1[lri_rows]["txval"].ToString(); ;
                        if (lri_rows == 0) clvar_gstrtxval = CDec(lo_foundRows1[lri_rows]["txval"].ToString());

                        print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                        colno = "AA" + rowno.ToString();
                        localdtable = lo_foundRows1[lri_rows]["iamt"].ToString();
                        if (lri_rows == 0) clvar_gstriamt = CDec(lo_foundRows1[lri_rows]["iamt"].ToString());
                        print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                        colno = "AB" + rowno.ToString();
                        localdtable = lo_foundRows1[lri_rows]["camt"].ToString();
                        if (lri_rows == 0) clvar_gstrcamt = CDec(lo_foundRows1[lri_rows]["camt"].ToString());
                        print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                        colno = "AC" + rowno.ToString();
                        localdtable = lo_foundRows1[lri_rows]["samt"].ToString();
                        if (lri_rows == 0) clvar_gstrsamt = CDec(lo_foundRows1[lri_rows]["samt"].ToString());
                        print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                        colno = "AD" + rowno.ToString();
                        localdtable = lo_foundRows1[lri_rows]["csamt"].ToString(); ;
                        if (lri_rows == 0) clvar_gstrcess = CDec(lo_foundRows1[lri_rows]["csamt"].ToString());
                        print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                        // The GSTR-4A tax total is computed once from the first row. Each row of
                        // the block writes its own tax into Z.
                        if (lri_rows == 0) ldec_gstrtax = clvar_gstriamt + clvar_gstrcamt + clvar_gstrsamt + clvar_gstrcess;

                        colno = "Z" + rowno.ToString();
                        // Column Z sums the four tax amounts of this row. This can differ from the
                        // stored ldec_gstrtax when a block has more than one row.
                        localdtable = (CDec(lo_foundRows1[lri_rows]["iamt"].ToString()) + CDec(lo_foundRows1[lri_rows]["camt"].ToString()) + CDec(lo_foundRows1[lri_rows]["samt"].ToString()) + CDec(lo_foundRows1[lri_rows]["csamt"].ToString())).ToString();
                        print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                        colno = "AE" + rowno.ToString();
                        localdtable = getYesNo(lo_foundRows1[lri_rows]["rchrg"].ToString());
                        print_excelValueMultiplesheet(ref book, colno, localdtable, 0, false, sheetno);

                        colno = "AF" + rowno.ToString();
                        localdtable = lo_foundRows1[lri_rows]["remark"].ToString();
                        print_excelValueMultiplesheet(ref book, colno, localdtable, 0, false, sheetno);
                        if (lri_rows == 0)
                            matchleveldesc = lo_foundRows1[lri_rows]["matchlevel_desc"].ToString();

                        colno = "c" + rowno.ToString();
                        print_excelValueMultiplesheet(ref book, colno, lo_tradename, 0, false, sheetno);

                        colno = "d" + rowno.ToString();
                        print_excelValueMultiplesheet(ref book, colno, lo_ctin, 0, false, sheetno);
                        // Each GSTR-4A row gets the light blue fill. The fill after the loop also
                        // covers the case with no GSTR-4A rows, so the single block row is still
                        // tinted in S–AF.
                        book.Worksheets[sheetno].Range[rowno, 19, rowno, 32].Interior.Color = gstn_row;

                    }
                }
                book.Worksheets[sheetno].Range[rowno, 19, rowno, 32].Interior.Color = gstn_row;

                // Each difference is the GSTR-4A value minus the records value, using the first
                // row on each side. For example, a taxable value of 900 in GSTR-4A against 1000 in
                // the records gives -100 in AL.
                ldec_taxdiff = ldec_gstrtax - ldec_systax;
                ldec_Ivsdiff = clvar_gstrival - clvar_ival;
                ldec_txdiff = clvar_gstrtxval - clvar_txval;
                ldec_idiff = clvar_gstriamt - clvar_iamt;
                ldec_cdiff = clvar_gstrcamt - clvar_camt;
                ldec_sdiff = clvar_gstrsamt - clvar_samt;
                ldec_csdiff = clvar_gstrcess - clvar_csamt;

                // Mismatch flags are written only when both sides were found and the trimmed,
                // case-insensitive matchlevel_desc is not "ok". In that case each of period, note
                // number, POS and date is marked "Mismatch" in AG–AJ of the first row when its
                // strings differ. Otherwise those four cells are written with empty text on the
                // block's current row, which is its last row.
                if (lri_rccn > 0 && lri_rc > 0 && matchleveldesc.Trim().Trim().ToLower() != "ok")
                {

                    string localstring = "";
                    localstring = (gstr_gstrperiod != gstr_period ? "Mismatch" : "");
                    colno = "AG" + l_row.ToString();
                    print_excelValueMultiplesheet(ref book, colno, localstring, 1, false, sheetno);

                    localstring = (gstr_gstrinum != lo_inum ? "Mismatch" : "");
                    colno = "AH" + l_row.ToString();
                    print_excelValueMultiplesheet(ref book, colno, localstring, 1, false, sheetno);

                    localstring = (gstr_gstrpos != lo_pos ? "Mismatch" : "");
                    colno = "AI" + l_row.ToString();
                    print_excelValueMultiplesheet(ref book, colno, localstring, 1, false, sheetno);

                    localstring = (gstr_gstrinvdate != lo_invdate ? "Mismatch" : "");
                    colno = "AJ" + l_row.ToString();
                    print_excelValueMultiplesheet(ref book, colno, localstring, 1, false, sheetno);

                }
                else
                {
                    string localstring = "";
                    colno = "AG" + rowno.ToString();
                    print_excelValueMultiplesheet(ref book, colno, localstring, 1, false, sheetno);

                    colno = "AH" + rowno.ToString();
                    print_excelValueMultiplesheet(ref book, colno, localstring, 1, false, sheetno);

                    colno = "AI" + rowno.ToString();
                    print_excelValueMultiplesheet(ref book, colno, localstring, 1, false, sheetno);

                    colno = "AJ" + rowno.ToString();
                    print_excelValueMultiplesheet(ref book, colno, localstring, 1, false, sheetno);
                }

                // The amount differences are always written on the first row of the block, even
                // when one side is missing.
                colno = "AK" + l_row.ToString();
                print_excelValueMultiplesheet(ref book, colno, ldec_Ivsdiff.ToString(), 1, false, sheetno);

                colno = "AL" + l_row.ToString();
                print_excelValueMultiplesheet(ref book, colno, ldec_txdiff.ToString(), 1, false, sheetno);

                colno = "AM" + l_row.ToString();
                print_excelValueMultiplesheet(ref book, colno, ldec_taxdiff.ToString(), 1, false, sheetno);

                colno = "AN" + l_row.ToString();
                print_excelValueMultiplesheet(ref book, colno, ldec_idiff.ToString(), 1, false, sheetno);

                colno = "AO" + l_row.ToString();
                print_excelValueMultiplesheet(ref book, colno, ldec_cdiff.ToString(), 1, false, sheetno);

                colno = "AP" + l_row.ToString();
                print_excelValueMultiplesheet(ref book, colno, ldec_sdiff.ToString(), 1, false, sheetno);

                colno = "AQ" + l_row.ToString();
                print_excelValueMultiplesheet(ref book, colno, ldec_csdiff.ToString(), 1, false, sheetno);

                colno = "AR" + l_row.ToString();
                localdtable = "";
                // AR shows the text from fnMatchLevelText only under the same condition that
                // writes the Mismatch flags, and only when the first GSTR-4A row had a non-empty
                // matchlevel.
                if (lri_rccn > 0 && lri_rc > 0 && matchleveldesc.Trim().Trim().ToLower() != "ok" && matchlevel.Trim() != "")
                    localdtable = fnMatchLevelText(matchlevel);

                print_excelValueMultiplesheet(ref book, colno, localdtable, 1, false, sheetno);

                // The status in B is worked out from matchleveldesc and the two row counts.
                // lri_rccn is the number of GSTR-4A rows and lri_rc is 1 when a records row
                // exists.
                colno = "B" + l_row.ToString();
                print_excelValueMultiplesheet(ref book, colno, GetStatusF(matchleveldesc, lri_rccn, lri_rc), 1, false, sheetno);

                // The red font covers AG–AR on every row of the block. The light yellow fill stops
                // at AQ (column 43), so the criteria text in AR has no fill.
                book.Worksheets[sheetno].Range[l_row, 33, rowno, 44].Font.Color = System.Drawing.Color.Red;
                book.Worksheets[sheetno].Range[l_row, 33, rowno, 43].Interior.Color = diff_row;

                // This moves past the block's last row, so the next invoice pair starts on a fresh
                // row.
                rowno = rowno + 1;
            }
        }
    }
}
