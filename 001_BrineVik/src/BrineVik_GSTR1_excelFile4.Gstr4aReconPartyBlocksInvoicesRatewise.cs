/*
 * Writes a GSTR-4A reconciliation worksheet into a NativeExcel workbook, one block per party
 * identifier (ctin). Each block places every invoice as kept in the records beside its GSTR-4A
 * counterpart, with the differences between them alongside. The method reads the distinct ctin
 * values from the DataSet's first table and filters its second table down to each party's invoice
 * rows. For each party it writes a name row, a section header row, a column heading row, one row
 * per invoice and a totals row. The queryParams "filter" value changes the layout: 3 keeps only
 * the records columns A–Q, 4 hides those columns and shows the GSTR-4A side, and any other value
 * shows all 44 columns. The caller's book and sheetno are passed by ref and are replaced when the
 * workbook is saved and reopened or when rows spill onto a new sheet.
 */
using System;
using System.Data;
using System.Drawing;
using NativeExcel;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Builds the report on the sheet at index sheetno and names that sheet stype. mpath is the
    /// file the workbook is periodically saved to and reopened from. stype, mpath, nature and ds
    /// are also passed on to addNewSheet when the row limit is passed. On return, sheetno and book
    /// reflect any sheets added and any reopen that happened during the run.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format2DetailRatewise(ref IWorkbook book, string stype, ref int sheetno, string mpath, string nature, DataSet ds)
    {
        // Row ceiling per sheet. It is checked before each party block and before each invoice
        // row. Once rowsn exceeds 60000, sheetno is advanced and writing continues at the row that
        // addNewSheet returns.
        long mimit = 60000;

        // Worksheet row that receives the difference columns and the status for the current
        // invoice. It is set to rowsn at the start of each invoice's GSTR-4A handling, so it
        // addresses the same row as the invoice itself.
        int iksrno = 0;

        Color Detailc = System.Drawing.ColorTranslator.FromHtml("#fdd1da");

        string print_option = "";
        string ctin = "";
        string trdnm = "";

        // int.Parse throws if the year or period parameter is missing or is not numeric, so both
        // must be present in queryParams before this method is called.
        int source_year = int.Parse(queryParams["year"]);
        int source_period = int.Parse(queryParams["period"]);


        string title = "GSTR-4A Reconciliation Details";
        string filtertext = "";
        // Maps the filter code to a title suffix: 1 gives Partly Matched, 2 Matched, 5 UnMatched,
        // 3 Not in GSTR-4A and 4 Not in Records. Any other code leaves filtertext empty, and the
        // title then carries no suffix in brackets.
        if (int.Parse(queryParams["filter"]) == 1) filtertext = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) filtertext = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) filtertext = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) filtertext = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) filtertext = "Not in Records";

        if (filtertext.Trim() != "") title = title + " (" + filtertext + ")";


        // A period of 0 means the whole year, so the title reads "Month : All". Any other value is
        // turned into a month name by clspcommon.Return_MonName.
        if (source_period != 0)
        {
            GstReporting.clspcommon cs = new GstReporting.clspcommon();
            title = title + "  Month : " + cs.Return_MonName(source_period);
        }
        else
            title = title + "  Month : All";
        // 44 is the column count from A through AR: 26 for A–Z plus 18 for AA–AR. With filter 3
        // only the records block A–Q, 17 columns, is used. This width bounds the merges, fills and
        // borders that span a full row.
        int totalcol = 44;


        if (int.Parse(queryParams["filter"]) == 3) totalcol = 17;

        // Per-invoice tax figures. tott_iamt is the records-side tax sum, totrev_AURefundAmt is
        // the GSTR-4A-side tax sum, and diff_tax is the second minus the first.
        decimal tott_iamt = 0;
        decimal totrev_AURefundAmt = 0;
        decimal diff_tax = 0;

        // Per-party totals that feed the totals row. They are reset at the start of each party.
        // tot_gt and tot_gs sum the records invoice and taxable values, and total_tax_amt sums
        // column J. iamttotal, txtotal and total_rev_tax_amt sum the GSTR-4A invoice value,
        // taxable value and tax. total_diff_iamt, tot_diffval and totsac_iamt sum the printed AK,
        // AL and AM differences.
        decimal totsac_iamt = 0;
        decimal tot_diffval = 0;
        decimal total_diff_iamt = 0;
        decimal total_rev_tax_amt = 0;
        decimal txtotal = 0;
        decimal iamttotal = 0;
        decimal total_tax_amt = 0;
        decimal tot_gs = 0;
        decimal tot_gt = 0;

        string v = "";

        // A new worksheet is added here. All later writes address Worksheets[sheetno] as passed in
        // by the caller.
        book.Worksheets.Add();

        int rowsn = 1;
        string cell = "";
        cell = "A" + rowsn.ToString();

        EvraNia.Coffice cof = new EvraNia.Coffice();
        // Row 1 holds the client name looked up by sCodeNo, followed by the financial year. For
        // example, a source_year of Y gives "F.Y.:Y-(Y+1)".
        DataRow dro = cof.GetClientDetailDro("Name", sCodeNo, 0);
        string compName = dro["Name"].ToString();



        string yrstr = "F.Y.:" + source_year.ToString() + "-" + Convert.ToString(source_year + 1);
        compName = compName + " (" + yrstr + ")";

        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cell].Value = compName;
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        // The company line is merged across the full report width, which is 44 or 17 columns
        // depending on the filter.
        book.Worksheets[sheetno].Range[1, 1, 1, totalcol].Merge();
        rowsn++;
        // For filters other than 4, the title goes in A2 and is merged over A2:J2. Filter 4 later
        // gives columns A–Q zero width, so its title is placed in O2 and merged over columns
        // 15–26. That merge reaches into the visible R–Z area.
        if (int.Parse(queryParams["filter"]) != 4)
        {
            cell = "A" + rowsn.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = title;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

        }
        else
        {
            cell = "O" + rowsn.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = title;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();
        }
        rowsn++;

        string hh = "";

        // ToTable with distinct set to true yields one row per ctin value found in the first
        // table. The party blocks follow that order.
        DataView dv1 = ds.Tables[0].DefaultView;
        DataTable dt1 = dv1.ToTable(true, new String[] { "ctin" });
        int i = 0;
        int cnt = dt1.Rows.Count;

        // One view over the second table is reused for every party. Its RowFilter and Sort are
        // replaced on each pass.
        DataView dv3 = ds.Tables[1].DefaultView;

        for (i = 0; i < cnt; i++)
        {
            // All per-party totals start from zero, so each block's totals row covers only that
            // party's invoices.
            totsac_iamt = 0;
            tot_diffval = 0;
            total_diff_iamt = 0;
            total_rev_tax_amt = 0;
            txtotal = 0;
            iamttotal = 0;
            total_tax_amt = 0;
            tot_gs = 0;
            tot_gt = 0;

            // Row 996 has already moved past the previous totals row. These two increments leave
            // two blank rows between party blocks.
            if (i > 0)
            {
                rowsn++;
                rowsn++;
            }

            // If the previous block pushed past the row ceiling, the new party block starts on a
            // fresh sheet at the row that addNewSheet returns.
            if (rowsn > mimit)
            {
                sheetno = sheetno + 1;
                rowsn = addNewSheet(ref book, stype, ref sheetno, mpath, nature, ds);
            }

            // Because i % 50 is 0 on the first party, a save happens before the first block as
            // well as every 50 parties after it. The workbook is written as .xlsx to mpath and
            // reopened, and since book is passed by ref, the caller's reference now points at the
            // reopened copy.
            if (i % 50 == 0)
            {

                book.SaveAs(mpath, XlFileFormat.xlOpenXMLWorkbook);
                book = Factory.OpenWorkbook(mpath);

            }

            ctin = dt1.Rows[i]["ctin"].ToString();
            // Single quotes in the ctin are doubled so that the value stays a valid string literal
            // inside the DataView filter expression.
            dv3.RowFilter = "ctin='" + ctin.Replace("'", "''") + "'";
            dv3.Sort = "srno";
            // A ctin that appears in the first table but has no rows in the second gets an empty
            // party name. Its invoice loop then runs zero times, so the block holds only headings
            // and a totals row of zeros.
            trdnm = dv3.Count > 0 ? dv3[0]["cname"].ToString() : string.Empty;
            cell = "F" + rowsn.ToString();
            // The party name row shows "name ( ctin )" in F, merged over F–M, and the whole row is
            // filled with the detail colour across the report width.
            book.Worksheets[sheetno].Cells[cell].Value = trdnm + " ( " + ctin + " )";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

            book.Worksheets[sheetno].Range[rowsn, 6, rowsn, 13].Merge();


            book.Worksheets[sheetno].Range[rowsn, 1, rowsn, totalcol].Interior.Color = Detailc;



            Color headc = ColHeadingGrid;
            Color headc1 = Color.FromArgb(242, 242, 242);
            Color AUheadc = System.Drawing.ColorTranslator.FromHtml("#fce4d6");

            rowsn++;
            cell = "A" + rowsn.ToString();

            // Section header row. "As per Records" is centred over A–Q.
            book.Worksheets[sheetno].Cells[cell].Value = "As per Records";
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            book.Worksheets[sheetno].Range[rowsn, 1, rowsn, 17].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[rowsn, 1, rowsn, 17].Merge();

            book.Worksheets[sheetno].Range[rowsn, 1, rowsn, 17].Interior.Color = headc;


            Color ngheadc = Color.FromArgb(47, 117, 181);
            Color ngheadc1 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
            Color chartc = Color.FromArgb(248, 203, 173);

            Color yc = System.Drawing.Color.LightYellow;
            Color ych = Color.Yellow;

            // The GSTR-4A and Difference section headers are written only when filter is not 3.
            // With filter 4, the name row above is repainted white and the party name is repeated
            // in R, because the copy in F falls inside columns that are hidden below.
            if (int.Parse(queryParams["filter"]) != 3)
            {
                cell = "R" + rowsn.ToString();
                if (int.Parse(queryParams["filter"]) == 4)
                {
                    book.Worksheets[sheetno].Range[rowsn - 1, 1, rowsn - 1, totalcol].Interior.Color = Color.White;
                    book.Worksheets[sheetno].Cells[cell].Value = trdnm + " ( " + ctin + " )";
                }
                else
                    book.Worksheets[sheetno].Cells[cell].Value = "As per GSTR-4A";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
                book.Worksheets[sheetno].Range[rowsn, 18, rowsn, 32].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                book.Worksheets[sheetno].Range[rowsn, 18, rowsn, 32].Merge();

                if (int.Parse(queryParams["filter"]) == 4)
                    book.Worksheets[sheetno].Range[rowsn, 18, rowsn, 32].Interior.Color = Detailc;
                else
                    book.Worksheets[sheetno].Range[rowsn, 18, rowsn, 32].Interior.Color = ngheadc1;
                // The Difference label is merged and centred over columns 33–44, AG through AR,
                // and given the chart colour.
                cell = "aG" + rowsn.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Difference";
                book.Worksheets[sheetno].Range[rowsn, 33, rowsn, 44].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                book.Worksheets[sheetno].Range[rowsn, 33, rowsn, 44].Merge();
                book.Worksheets[sheetno].Range[rowsn, 33, rowsn, 44].Interior.Color = chartc;
            }

            // Column widths are set on row-1 cells on every party pass, so a sheet added by
            // addNewSheet also gets them. A width of 0 hides a column. Filter 4 hides the entire
            // records block A–Q.
            if (int.Parse(queryParams["filter"]) == 4)
            {
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["j1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["k1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = System.Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = System.Convert.ToDouble(0);
            }
            else
            {
                // In the records layout, K–N (IGST, CGST, SGST, CESS) get zero width. Values are
                // still written to those columns, but only the combined TAX in J is visible.
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(8);
                if (int.Parse(queryParams["filter"]) == 3)
                {
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(0);

                    book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["P1"].ColumnWidth = System.Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = System.Convert.ToDouble(25);
                }
                else
                {

                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(0);

                    book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["P1"].ColumnWidth = System.Convert.ToDouble(5);
                    if (int.Parse(queryParams["filter"]) == 3)
                        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = System.Convert.ToDouble(25);
                    else
                        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = System.Convert.ToDouble(7);
                }
            }

            // GSTR-4A block widths. As on the records side, Z–AC (the individual tax heads) are
            // hidden and the combined tax shows in Y. Filter 4 widens the invoice number and POS
            // columns.
            if (int.Parse(queryParams["filter"]) != 3)
            {
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = System.Convert.ToDouble(8);
                if (int.Parse(queryParams["filter"]) == 4)
                {
                    book.Worksheets[sheetno].Cells["S1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = System.Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = System.Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = System.Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = System.Convert.ToDouble(12);

                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = System.Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = System.Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = System.Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = System.Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = System.Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = System.Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = System.Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = System.Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = System.Convert.ToDouble(15);
                }
                else
                {
                    book.Worksheets[sheetno].Cells["S1"].ColumnWidth = System.Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = System.Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = System.Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = System.Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = System.Convert.ToDouble(10);

                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = System.Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = System.Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = System.Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = System.Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = System.Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = System.Convert.ToDouble(0);

                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = System.Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = System.Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = System.Convert.ToDouble(7);
                }


                // Filter 4 hides every Difference column, AG–AR. With other filters, AN–AQ are
                // hidden and AR is kept wide for its remark text.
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

            // Column heading row for the records block, A–Q. The GSTR-4A side repeats these
            // headings from R, but has no status column.
            rowsn++;
            cell = "A" + rowsn.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "Sr";



            cell = "B" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "Status";

            cell = "C" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "Period";

            cell = "D" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "Invoice No";

            cell = "E" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "POS";

            cell = "F" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cell = "G" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            cell = "H" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            cell = "I" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "Rate ";
            book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            cell = "J" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "TAX";
            book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cell = "K" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "IGST";
            cell = "L" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "CGST";

            cell = "M" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "SGST";

            cell = "N" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "CESS";

            cell = "O" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "CFS";

            cell = "P" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "RC";

            cell = "Q" + rowsn.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "Remark";

            book.Worksheets[sheetno].Range[rowsn, 1, rowsn, 17].Interior.Color = headc;

            // GSTR-4A headings R–AF get a white font on the darker header colour. Difference
            // headings AG–AR reuse the period, invoice, POS, date, value and tax labels, and AR
            // carries the remark.
            if (int.Parse(queryParams["filter"]) != 3)
            {
                cell = "R" + rowsn.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Period";

                cell = "S" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "Invoice No";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell = "T" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "POS";

                cell = "U" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "Invoice Date";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "V" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "Invoice Value ";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "W" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "X" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "RATE";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "Y" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "TAX";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "Z" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "IGST";

                cell = "AA" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "CGST";

                cell = "AB" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "SGST";

                cell = "AC" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "CESS";

                cell = "AD" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "CFS";

                cell = "AE" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "RC";

                cell = "AF" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "Remark";

                book.Worksheets[sheetno].Range[rowsn, 18, rowsn, 32].Interior.Color = ngheadc;
                book.Worksheets[sheetno].Range[rowsn, 18, rowsn, 32].Font.Color = Color.White;
                cell = "AG" + rowsn.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Period";

                cell = "AH" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "Invoice No";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell = "AI" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "POS";

                cell = "AJ" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "Invoice Date";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "AK" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "Invoice Value ";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "AL" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;




                cell = "AM" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "TAX";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cell = "AN" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "IGST";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "AO" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "CGST";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "AP" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "SGST";
                book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                cell = "AQ" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "CESS";
                cell = "AR" + rowsn.ToString();

                book.Worksheets[sheetno].Cells[cell].Value = "Remark/Matching Criteria";

                book.Worksheets[sheetno].Range[rowsn, 33, rowsn, 44].Interior.Color = chartc;
            }


            // Bold applies only to the cell named in cell, which is the last one written: AR
            // normally, or Q when filter is 3.
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            // Wrap and a continuous outer border are applied to the heading row across the full
            // report width.
            book.Worksheets[sheetno].Range[rowsn, 1, rowsn, totalcol].WrapText = true;
            book.Worksheets[sheetno].Cells[rowsn, 1, rowsn, totalcol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowsn, 1, rowsn, totalcol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowsn, 1, rowsn, totalcol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rowsn, 1, rowsn, totalcol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;


            rowsn++;


            int slnum = 0;

            int hy = 0;
            // The party's filtered rows are copied into a new table so that they can be re-sorted.
            // Invoices are ordered by records invoice date, then GSTR-4A invoice date, then srno.
            DataTable dtx = dv3.ToTable();
            DataView dt3 = dtx.DefaultView;


            DataView dv = dt3.ToTable().DefaultView;
            dv.Sort = "idt,idtGSTN,srno";

            int swGSTN = 0;
            int sw = 0;

            string swperiodGSTN = "", swperiod = "";

            string posGSTN = "", pos = "", idtGSTN = "", idt = "";
            string inumGSTN = "", inum = "", status = "";

            totsac_iamt = 0;
            tot_diffval = 0;
            total_diff_iamt = 0;
            total_rev_tax_amt = 0;
            txtotal = 0;
            iamttotal = 0;
            total_tax_amt = 0;
            tot_gs = 0;
            tot_gt = 0;


            hy = 0;
            // One worksheet row per invoice pair. slnum restarts at 1 for each party and is
            // written to A.
            for (hy = 0; hy < dv.Count; hy++)
            {

                // The row ceiling is checked again for each invoice, so a long party block can
                // continue onto a new sheet part-way through.
                if (rowsn > mimit)
                {
                    sheetno = sheetno + 1;
                    rowsn = addNewSheet(ref book, stype, ref sheetno, mpath, nature, ds);
                }
                slnum = slnum + 1;
                cell = "A" + rowsn.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = slnum.ToString();
                Decimal csamt = 0;
                Decimal samt = 0;
                Decimal camt = 0;
                Decimal iamt = 0;
                Decimal txval = 0;
                Decimal invval = 0;

                Decimal totrev_csamt = 0;
                Decimal totrev_samt = 0;
                Decimal totrev_camt = 0;
                Decimal totrev_iamt = 0;
                Decimal totrev_txval = 0;
                Decimal totrev_invval = 0;

                // These are declared outside the loop, so they must be reset for each invoice.
                // Without the reset, a row with no GSTR-4A side would carry the previous row's
                // GSTN tax into diff_tax.
                tott_iamt = 0;
                totrev_AURefundAmt = 0;
                diff_tax = 0;
                swGSTN = 0;
                sw = 0;
                print_option = "";
                status = "";
                // sw marks that a records-side invoice exists. It stays 1 unless swperiod is
                // blank. swGSTN, set further down, marks that a GSTR-4A side exists. Both flags
                // gate the Mismatch text and feed GetStatusF.
                sw = 1;

                DataRow dr3 = dv[hy].Row;
                string swperiod1 = dr3["period"].ToString();
                if (dr3["swperiod"].ToString().Trim() == "") sw = 0;

                swperiod = dr3["swperiod"].ToString();

                cell = "C" + rowsn.ToString();
                // The period shown in C is built from swperiod through getMonthshortFirstThree,
                // followed by the row's source_year.
                v = getMonthshortFirstThree(swperiod) + "," + dr3["source_year"].ToString();
                print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheetno);

                cell = "D" + rowsn.ToString();
                v = dr3["inum"].ToString();
                inum = v;
                print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheetno);

                cell = "E" + rowsn.ToString();
                v = gststatenamebygstcode(dr3["pos"].ToString());
                pos = dr3["pos"].ToString();
                print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheetno);

                cell = "F" + rowsn.ToString();
                v = dr3["idt"].ToString();
                // A non-blank date is parsed with Convert.ToDateTime and reformatted as dd-MMM-yy,
                // which throws if the text is not a date. A blank date stays blank. The formatted
                // string is kept in idt for the later comparison with idtGSTN.
                if (v.Trim() != "")
                    v = Convert.ToDateTime(v).ToString("dd-MMM-yy");
                idt = v;
                print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheetno);

                cell = "G" + rowsn.ToString();
                v = dr3["val"].ToString();
                // The invoice value and the taxable value are added into the party's tot_gt and
                // tot_gs at the same time as they are printed.
                invval = CDec(dr3["val"].ToString());
                tot_gt = tot_gt + invval;
                print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);

                cell = "H" + rowsn.ToString();
                v = dr3["txval"].ToString();
                txval = CDec(dr3["txval"].ToString());
                tot_gs = tot_gs + txval;
                print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);

                cell = "I" + rowsn.ToString();
                v = dr3["rate"].ToString();
                print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);


                cell = "K" + rowsn.ToString();
                v = dr3["iamt"].ToString();
                iamt = CDec(dr3["iamt"].ToString());
                print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);

                cell = "L" + rowsn.ToString();
                v = dr3["camt"].ToString();
                camt = CDec(dr3["camt"].ToString());
                print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);

                cell = "M" + rowsn.ToString();
                v = dr3["samt"].ToString();
                samt = CDec(dr3["samt"].ToString());
                print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);

                cell = "N" + rowsn.ToString();
                v = dr3["csamt"].ToString();
                csamt = CDec(dr3["csamt"].ToString());
                print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);


                // J holds the sum of the four tax heads. For example, iamt 180, camt 0, samt 0 and
                // csamt 10 give 190, and that amount is added to total_tax_amt for the totals row.
                tott_iamt = iamt + camt + samt + csamt;
                cell = "J" + rowsn.ToString();
                v = tott_iamt.ToString();
                total_tax_amt += tott_iamt;
                print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);

                cell = "O" + rowsn.ToString();
                v = getYesNo(dr3["cfs"].ToString());
                print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheetno);

                cell = "P" + rowsn.ToString();
                v = getYesNo(dr3["rchrg"].ToString());
                print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheetno);

                cell = "Q" + rowsn.ToString();
                v = dr3["remark"].ToString();
                print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheetno);


                // The status starts as the records-side match description. It is replaced by the
                // GSTR-4A description when that side is present.
                status = dr3["matchlevel_desc"].ToString();
                if (int.Parse(queryParams["filter"]) != 3)
                {

                    swGSTN = 0;
                    iksrno = rowsn;

                    // The GSTR-4A columns R–AF are filled only when swperiodGSTN is non-empty.
                    // Otherwise they stay blank and every totrev value remains 0.
                    if (dr3["swperiodGSTN"].ToString() != "")
                    {
                        iksrno = rowsn;
                        swGSTN = 1;

                        swperiodGSTN = dr3["swperiodGSTN"].ToString();

                        cell = "R" + rowsn.ToString();
                        v = getMonthshortFirstThree(swperiodGSTN) + "," + dr3["source_yearGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheetno);

                        cell = "S" + rowsn.ToString();
                        v = dr3["inumGSTN"].ToString();
                        inumGSTN = v;
                        print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheetno);


                        cell = "T" + rowsn.ToString();
                        v = gststatenamebygstcode(dr3["posGSTN"].ToString());
                        posGSTN = dr3["posGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheetno);

                        cell = "U" + rowsn.ToString();
                        v = dr3["idtGSTN"].ToString();
                        if (v.Trim() != "")
                            v = Convert.ToDateTime(v).ToString("dd-MMM-yy");
                        idtGSTN = v;

                        print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheetno);

                        cell = "V" + rowsn.ToString();
                        v = dr3["valGSTN"].ToString();
                        totrev_invval = CDec(dr3["valGSTN"].ToString());
                        // iamttotal accumulates the GSTR-4A invoice value (valGSTN) that is shown
                        // in V, not an IGST amount.
                        iamttotal = iamttotal + CDec(dr3["valGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);

                        cell = "W" + rowsn.ToString();
                        v = dr3["txvalGSTN"].ToString();
                        totrev_txval = CDec(dr3["txvalGSTN"].ToString());
                        txtotal = txtotal + CDec(dr3["txvalGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);

                        cell = "X" + rowsn.ToString();
                        v = dr3["rateGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);


                        cell = "Z" + rowsn.ToString();
                        v = dr3["iamtGSTN"].ToString();
                        totrev_iamt = CDec(dr3["iamtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);

                        cell = "AA" + rowsn.ToString();
                        v = dr3["camtGSTN"].ToString();
                        totrev_camt = CDec(dr3["camtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);

                        cell = "AB" + rowsn.ToString();
                        v = dr3["samtGSTN"].ToString();
                        totrev_samt = CDec(dr3["samtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);

                        cell = "AC" + rowsn.ToString();
                        v = dr3["csamtGSTN"].ToString();
                        totrev_csamt = CDec(dr3["csamtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);

                        // Y holds the GSTR-4A tax sum. For example, IGST 200 with the other heads
                        // at 0 gives 200, which is added to total_rev_tax_amt.
                        totrev_AURefundAmt = totrev_iamt + totrev_camt + totrev_samt + totrev_csamt;
                        cell = "Y" + rowsn.ToString();
                        v = totrev_AURefundAmt.ToString();
                        total_rev_tax_amt += totrev_AURefundAmt;
                        print_excelValueMultiplesheet(ref book, cell, v, 1, false, sheetno);

                        cell = "AD" + rowsn.ToString();
                        v = getYesNo(dr3["CFSGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheetno);

                        cell = "AE" + rowsn.ToString();
                        v = getYesNo(dr3["rchrgGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheetno);

                        cell = "AF" + rowsn.ToString();
                        v = dr3["remarkGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, cell, v, 0, false, sheetno);

                        status = dr3["matchlevel_descGSTN"].ToString();

                        book.Worksheets[sheetno].Range[rowsn, 18, rowsn, 32].Interior.Color = ngheadc1;
                    }
                }
                // Every invoice row gets the light fills in both blocks, whether or not the
                // GSTR-4A side was filled.
                book.Worksheets[sheetno].Range[rowsn, 1, rowsn, 17].Interior.Color = headc1;
                book.Worksheets[sheetno].Range[rowsn, 18, rowsn, 32].Interior.Color = ngheadc1;

                // Each difference is GSTR-4A minus records. For example, a GSTN tax of 200 against
                // records tax of 190 gives diff_tax 10. When the row has no GSTR-4A side, the
                // totrev values are 0, so each difference is the negative of the records amount.
                diff_tax = totrev_AURefundAmt - tott_iamt;
                decimal diff_invval = totrev_invval - invval;
                decimal diff_txval = totrev_txval - txval;
                decimal diff_iamt = totrev_iamt - iamt;
                decimal diff_camt = totrev_camt - camt;
                decimal diff_samt = totrev_samt - samt;
                decimal diff_csamt = totrev_csamt - csamt;

                if (int.Parse(queryParams["filter"]) != 3)
                {
                    // "Mismatch" is written only when both sides exist and the status, trimmed and
                    // lowercased, is not "ok". The comparisons are plain string equality: raw
                    // period strings, raw invoice numbers, raw POS codes, and dates already
                    // formatted as dd-MMM-yy.
                    if (swGSTN > 0 && sw > 0 && status.Trim().Trim().ToLower() != "ok")
                    {
                        hh = swperiodGSTN == swperiod ? "" : "Mismatch";
                        cell = "AG" + Convert.ToString(iksrno);
                        print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);

                        hh = inumGSTN == inum ? "" : "Mismatch";
                        cell = "AH" + Convert.ToString(iksrno);
                        print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);

                        hh = posGSTN == pos ? "" : "Mismatch";
                        cell = "AI" + Convert.ToString(iksrno);
                        print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);

                        hh = idtGSTN == idt ? "" : "Mismatch";
                        cell = "AJ" + Convert.ToString(iksrno);
                        print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
                    }
                    else
                    {
                        // In every other case, AG–AJ are written as empty strings on the current
                        // row.
                        hh = "";
                        cell = "AG" + Convert.ToString(rowsn);

                        print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
                        cell = "AH" + Convert.ToString(rowsn);

                        print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);

                        cell = "AI" + Convert.ToString(rowsn);

                        print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
                        cell = "AJ" + Convert.ToString(rowsn);

                        print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
                    }
                    // AK–AQ show a difference only when the status is not "ok" and the difference
                    // is non-zero. Otherwise the cell gets an empty string.
                    cell = "AK" + Convert.ToString(iksrno);

                    // Only the three printed differences AK (invoice value), AL (taxable value)
                    // and AM (total tax) are accumulated into the party totals. total_diff_iamt
                    // therefore sums invoice-value differences.
                    if (status.Trim().Trim().ToLower() != "ok" && diff_invval != Convert.ToDecimal(0))
                    {
                        total_diff_iamt = total_diff_iamt + diff_invval;
                        hh = diff_invval.ToString();
                    }
                    else
                        hh = "";
                    print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);

                    cell = "AL" + Convert.ToString(iksrno);
                    if (status.Trim().Trim().ToLower() != "ok" && diff_txval != Convert.ToDecimal(0))
                    {
                        hh = diff_txval.ToString();
                        tot_diffval = tot_diffval + diff_txval;
                    }
                    else
                        hh = "";
                    print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);

                    cell = "AM" + Convert.ToString(iksrno);
                    if (status.Trim().Trim().ToLower() != "ok" && diff_tax != Convert.ToDecimal(0))
                    {
                        hh = diff_tax.ToString();
                        totsac_iamt = totsac_iamt + diff_tax;
                    }
                    else
                        hh = "";
                    print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);

                    // The per-head differences AN–AQ are printed but not totalled. Their columns
                    // are hidden by the widths set above.
                    cell = "AN" + Convert.ToString(iksrno);
                    if (status.Trim().Trim().ToLower() != "ok" && diff_iamt != Convert.ToDecimal(0))
                        hh = diff_iamt.ToString();
                    else
                        hh = "";
                    print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);

                    cell = "AO" + Convert.ToString(iksrno);
                    if (status.Trim().Trim().ToLower() != "ok" && diff_camt != Convert.ToDecimal(0))
                        hh = diff_camt.ToString();
                    else
                        hh = "";
                    print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);

                    cell = "AP" + Convert.ToString(iksrno);

                    if (status.Trim().Trim().ToLower() != "ok" && diff_samt != Convert.ToDecimal(0))
                        hh = diff_samt.ToString();
                    else
                        hh = "";
                    print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
                    cell = "AQ" + Convert.ToString(iksrno);
                    if (status.Trim().Trim().ToLower() != "ok" && diff_csamt != Convert.ToDecimal(0))
                        hh = diff_csamt.ToString();
                    else
                        hh = "";
                    print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
                    cell = "AR" + Convert.ToString(iksrno);
                    hh = "";
                    // AR gets fnMatchLevelText text only when both sides exist, the status is not
                    // "ok", and print_option is non-blank.
                    if (swGSTN > 0 && sw > 0 && status.Trim().Trim().ToLower() != "ok" && print_option.Trim() != "")
                    {
                        hh = fnMatchLevelText(print_option);
                    }

                    print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
                    // Column B shows the status text returned by GetStatusF, which receives the
                    // match description and both presence flags.
                    cell = "B" + Convert.ToString(iksrno);
                    hh = GetStatusF(status, swGSTN, sw);
                    print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);

                    // Difference cells AG–AR on this row use a red font over a light yellow fill.
                    book.Worksheets[sheetno].Range[iksrno, 33, iksrno, 44].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Range[iksrno, 33, iksrno, 44].Interior.Color = yc;
                }
                rowsn++;

            }

            // Totals row for the party, formatted with "####0.00". For example, 1234.5 prints as
            // 1234.50 and 0 prints as 0.00. The records totals go in G, H and J with a yellow
            // fill.
            cell = "G" + rowsn.ToString();


            hh = tot_gt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[cell].Interior.Color = ych;


            cell = "H" + rowsn.ToString();
            hh = tot_gs.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[cell].Interior.Color = ych;

            cell = "j" + rowsn.ToString();
            hh = total_tax_amt.ToString("####0.00");
            print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
            book.Worksheets[sheetno].Cells[cell].Interior.Color = ych;


            // When the GSTR-4A and Difference blocks are shown, their totals go in V, W and Y and
            // in AK, AL and AM.
            if (int.Parse(queryParams["filter"]) != 3)
            {
                cell = "V" + rowsn.ToString();
                hh = iamttotal.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = ych;

                cell = "W" + rowsn.ToString();
                hh = txtotal.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = ych;

                cell = "Y" + rowsn.ToString();
                hh = total_rev_tax_amt.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = ych;


                cell = "AK" + rowsn.ToString();

                hh = total_diff_iamt.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = ych;

                cell = "AL" + rowsn.ToString();
                hh = tot_diffval.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = ych;

                cell = "AM" + rowsn.ToString();
                hh = totsac_iamt.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, cell, hh, 1, false, sheetno);
                book.Worksheets[sheetno].Cells[cell].Interior.Color = ych;

            }
            // Moves past the totals row. The next party then adds two more rows before its name
            // row.
            rowsn++;


        }

    }
}
