/*
 * Builds one worksheet of a GSTR-4A reconciliation workbook that lists each invoice party by
 * party, with the records-side row beside the matching GSTN rows and the differences between them.
 * The single method reads year, period, filter and an optional name prefix from queryParams and
 * fetches one record-level DataSet. It groups that data by ctin and then by distinct invid and
 * period pairs, and writes every cell value through print_excelValueMultiplesheet. The running row
 * counter firstChangeNo is the cursor that every block advances. The book parameter is passed by
 * reference because the workbook is saved to mpath and reopened every fifty parties. The filter
 * value decides which of the three column blocks (records A–O, GSTN P–AB, difference AC–AN) are
 * written and which are left visible.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;


using GstReporting;
using EvraNia;


using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

using Excel;
using System.Net.NetworkInformation;
using NativeExcel;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page {

    /// <summary>
    /// Fills the sheet at index sheetno with one block per party: a party title row, a
    /// section-title row, a column-header row and one or more rows per invoice. The caller owns
    /// book, but the periodic save replaces it with a reopened instance through the ref parameter,
    /// so the caller must use the returned reference afterwards. mpath must be a writable path for
    /// the xlsx save. stype becomes the sheet name and, together with nature, selects the data.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format2Detail(ref IWorkbook book, string stype, int sheetno, string mpath, string nature) {

        // Row of the current invoice's records line. The difference, mismatch and status cells are
        // written on this row even when several GSTN rows push firstChangeNo further down.
        int linecnt = 0;
        // Fill for the party title row. Under filter 4 it also fills the section title above the
        // GSTN block, which then carries the party name.
        System.Drawing.Color objColorParty = System.Drawing.ColorTranslator.FromHtml("#fdd1da");

        String gstnored = "";
        String pp1 = "";

        // The year and period query values must be present and parse as integers, or int.Parse
        // throws. A period of 0 means all months.
        int year = int.Parse(queryParams["year"]);
        int period = int.Parse(queryParams["period"]);
        String cl_Text = "";
        String heading = "GSTR-4A Reconciliation Details";
        string S = "";

        // Maps the filter code to a label that is appended to the heading. A code outside 1 to 5
        // leaves S empty and the heading unchanged. The same code is parsed again at each later
        // branch rather than stored once.
        if (int.Parse(queryParams["filter"]) == 1) S = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) S = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) S = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) S = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) S = "Not in Records";

        if (S.Trim() != "") { heading = heading + " (" + S + ")"; }
        clspcommon ccs;
        // Return_MonName turns a non-zero period into the month shown in the heading, and period 0
        // prints All.
        if (period != 0) { ccs = new clspcommon(); heading = heading + "  Month : " + ccs.Return_MonName(period); } else heading += "  Month : All";

        // endcnt is the last column that the title, the party band, the header wrap and the header
        // borders span. A value of 40 reaches AN and covers all three blocks. Filter 3 writes only
        // the records block, so it stops at column 15 (O).
        int endcnt = 40;
        if (int.Parse(queryParams["filter"]) == 3) endcnt = 15;

        decimal dif_iamt = 0, dif_camt = 0, dif_samt = 0, dif_csamt = 0, dif_tottax = 0, dif_txval = 0, dif_val = 0;
        // Every row of the report comes from this one DataSet. Later code reads the columns ctin,
        // cname, idt, invid, period, swperiod, source, source_year, inum, pos, val, txval, iamt,
        // camt, samt, csamt, rchrg, remark, matchlevel and matchlevel_desc from its first table.
        DataSet ds = Reconciliation_SummaryRecordWise(stype, nature);

        String cstr = "";

        // A new sheet is appended, but every write below addresses Worksheets[sheetno], so sheetno
        // must be the index the caller intends this report to occupy.
        book.Worksheets.Add();
        // firstChangeNo is the row cursor for the whole sheet: it starts at 1 and only grows.
        // cellnam is rebuilt from a column letter plus this row before each write.
        int firstChangeNo = 1; string cellnam = "";
        cellnam = "A" + firstChangeNo.ToString();

        EvraNia.Coffice co = new EvraNia.Coffice();

        // Looks up the client name for sCodeNo, and the row's Name column becomes the title placed
        // in A1.
        System.Data.DataRow dro = co.GetClientDetailDro("Name", sCodeNo, 0);
        string companyname = dro["Name"].ToString();

        // The financial-year label pairs the report year with the following year, so year is taken
        // as the starting year.
        string finyear = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

        companyname = companyname + " (" + finyear + ")";

        book.Worksheets[sheetno].Name = stype;

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cellnam].Value = companyname;
        book.Worksheets[sheetno].Cells[cellnam].Font.Bold = true;
        // The company title spans row 1 from column 1 to endcnt.
        book.Worksheets[sheetno].Range[1, 1, 1, endcnt].Merge();

        firstChangeNo++;

        // Under filter 4 the records block A–O is later given zero width. The heading is therefore
        // placed at O2 and merged across columns 15–26, so it shows over the GSTN columns.
        // Otherwise it sits at A2, merged over the first ten columns.
        if (int.Parse(queryParams["filter"]) != 4) {
            cellnam = "A" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellnam].Value = heading;
            book.Worksheets[sheetno].Cells[cellnam].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        }
        else {
            cellnam = "O" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellnam].Value = heading;
            book.Worksheets[sheetno].Cells[cellnam].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();
        }

        firstChangeNo++;


        // Sorting by party name and then invoice date fixes the order in which the distinct
        // parties are taken below.
        DataView dvs = ds.Tables[0].DefaultView;
        dvs.Sort = "cname,idt";
        // When salpha is given and is not ALL, only parties whose name starts with that text are
        // kept, using the DataView LIKE wildcard. Single quotes are doubled so the text stays
        // inside the string literal. Without salpha, all rows remain.
        if (queryParams["salpha"] != null) { if (queryParams["salpha"].ToString().Trim().ToUpper() != "ALL") dvs.RowFilter = "cname like '" + queryParams["salpha"].ToString().Replace("'", "''") + "*' "; }

        // view is the same object as dvs; the as cast changes nothing.
        DataView view = dvs as DataView;

        // The distinct ctin values from the sorted, filtered view give one loop iteration per
        // party, in the view's sort order.
        DataTable ctinlist = view.ToTable(true, "ctin");

        DataRow[] drr = null;

        for (int i = 0; i < ctinlist.Rows.Count; i++) {

            // Two extra rows separate each party from the one before, and the first party starts
            // directly on row 3.
            if (i > 0) { firstChangeNo++; firstChangeNo++; }

            // The save and reopen runs when i is 0, 50, 100 and so on, including once before the
            // first party is written. The reopened instance replaces book, which is why book is a
            // ref parameter.
            if (i % 50 == 0) {  //save at 50 parties
                book.SaveAs(mpath, XlFileFormat.xlOpenXMLWorkbook);
                book = NativeExcel.Factory.OpenWorkbook(mpath);
            }

            gstnored = ctinlist.Rows[i]["ctin"].ToString();

            // Select on the table ignores the view's prefix filter and sort. Only the first
            // matching row's cname is used as the party name, and an empty result leaves the name
            // blank.
            drr = ds.Tables[0].Select("ctin='" + gstnored + "'", "");
            if (drr.Length > 0) cl_Text = drr[0]["cname"].ToString(); else cl_Text = "";

            cellnam = "F" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = cl_Text + " ( " + gstnored + " )";
            book.Worksheets[sheetno].Cells[cellnam].Font.Bold = true;
            // The party label goes in F and is merged across columns 6–13, while the colour band
            // spans the full width up to endcnt.
            book.Worksheets[sheetno].Range[firstChangeNo, 6, firstChangeNo, 13].Merge();

            book.Worksheets[sheetno].Range[firstChangeNo, 1, firstChangeNo, endcnt].Interior.Color = objColorParty;
            // objColor3 is the header fill shared with the column-header row, and objColor2 is the
            // grey fill for each invoice's records line.
            System.Drawing.Color objColor3 = ColHeadingGrid; System.Drawing.Color objColor2 = System.Drawing.Color.FromArgb(242, 242, 242);

            firstChangeNo++;
            cellnam = "A" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "As per Records";
            book.Worksheets[sheetno].Cells[cellnam].Font.Bold = true;
            book.Worksheets[sheetno].Range[firstChangeNo, 1, firstChangeNo, 15].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[firstChangeNo, 1, firstChangeNo, 15].Merge();
            book.Worksheets[sheetno].Range[firstChangeNo, 1, firstChangeNo, 15].Interior.Color = objColor3;

            // K fills the GSTN section title and its header row, and P fills the GSTN data cells.
            // Y fills the difference title and header, and X fills the difference cells of each
            // invoice line.
            var K = System.Drawing.Color.FromArgb(47, 117, 181);
            var P = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
            var Y = System.Drawing.Color.FromArgb(248, 203, 173);
            var X = System.Drawing.Color.LightYellow;


            // Filter 3 has no GSTN or difference blocks, so their section titles are skipped.
            if (int.Parse(queryParams["filter"]) != 3) {

                cellnam = "P" + firstChangeNo.ToString();
                // Under filter 4 the party band is reset to white and the party name is shown over
                // the GSTN block instead, because the records columns that hold it, starting at F,
                // are hidden.
                if (int.Parse(queryParams["filter"]) == 4) {
                    book.Worksheets[sheetno].Range[firstChangeNo - 1, 1, firstChangeNo - 1, endcnt].Interior.Color = System.Drawing.Color.White;
                    book.Worksheets[sheetno].Cells[cellnam].Value = cl_Text + " ( " + gstnored + " )";
                }
                else book.Worksheets[sheetno].Cells[cellnam].Value = "As per GSTR-4A";

                book.Worksheets[sheetno].Cells[cellnam].Font.Bold = true;
                book.Worksheets[sheetno].Range[firstChangeNo, 16, firstChangeNo, 28].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Range[firstChangeNo, 16, firstChangeNo, 28].Merge();

                // Under filter 4 this title row carries the party name, so it takes the party
                // colour rather than K.
                if (int.Parse(queryParams["filter"]) == 4) book.Worksheets[sheetno].Range[firstChangeNo, 16, firstChangeNo, 28].Interior.Color = objColorParty;
                else book.Worksheets[sheetno].Range[firstChangeNo, 16, firstChangeNo, 28].Interior.Color = K;


                // The difference section title spans columns 29–40 (AC–AN).
                cellnam = "ac" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "Difference";
                book.Worksheets[sheetno].Range[firstChangeNo, 29, firstChangeNo, 40].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                book.Worksheets[sheetno].Cells[cellnam].Font.Bold = true;
                book.Worksheets[sheetno].Range[firstChangeNo, 29, firstChangeNo, 40].Merge();
                book.Worksheets[sheetno].Range[firstChangeNo, 29, firstChangeNo, 40].Interior.Color = Y;

            }


            // Column widths are applied on every party iteration with the same values, so
            // repeating them changes nothing after the first party. A width of 0 hides a column,
            // and filter 4 hides the whole records block A–O.
            if (int.Parse(queryParams["filter"]) == 4) {

                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);

                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);

            }
            else {


                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(PeriodWid);

                // Filter 3 gives the invoice-number and amount columns more room and widens the
                // remark in O to 25.
                if (int.Parse(queryParams["filter"]) == 3) {
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(5);

                    book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(25);

                }
                else {
                    book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(5);
                    if (int.Parse(queryParams["filter"]) == 3) book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(25);
                    else
                        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(7);
                }
            }

            // The GSTN block follows the same layout, hiding W–Z so that only its combined TAX in
            // V shows. Filter 4 widens the invoice number, the POS and the remark in AB.
            if (int.Parse(queryParams["filter"]) != 3) {

                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(PeriodWid);

                if (int.Parse(queryParams["filter"]) == 4) {

                    book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(15);
                    book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(12);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(15);
                }
                else {

                    book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(8);
                    book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["V1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["W1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["X1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["Y1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["Z1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AA1"].ColumnWidth = Convert.ToDouble(5);
                    book.Worksheets[sheetno].Cells["AB1"].ColumnWidth = Convert.ToDouble(7);
                }

                // Filter 4 hides the entire difference block. Otherwise the per-head differences
                // AJ–AM are hidden and the remark in AN gets width 30.
                if (int.Parse(queryParams["filter"]) == 4) {
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(0);
                }
                else {
                    book.Worksheets[sheetno].Cells["AC1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AD1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AE1"].ColumnWidth = Convert.ToDouble(4);
                    book.Worksheets[sheetno].Cells["AF1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AG1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AH1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AI1"].ColumnWidth = Convert.ToDouble(10);
                    book.Worksheets[sheetno].Cells["AJ1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AK1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AL1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AM1"].ColumnWidth = Convert.ToDouble(0);
                    book.Worksheets[sheetno].Cells["AN1"].ColumnWidth = Convert.ToDouble(30);

                }
            }


            // Column-header row for the records block. The letters here must stay in step with the
            // letters used when each invoice row is written below.
            firstChangeNo++;
            cellnam = "A" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "Sr";
            cellnam = "B" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "Status";
            cellnam = "C" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "Period";
            cellnam = "D" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "Invoice No";
            cellnam = "E" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "POS";
            cellnam = "F" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellnam = "G" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellnam = "H" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellnam = "I" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "TAX";
            book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            cellnam = "J" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "IGST";
            cellnam = "K" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "CGST";
            cellnam = "L" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "SGST";
            cellnam = "M" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "CESS";
            cellnam = "N" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "RC";
            cellnam = "O" + firstChangeNo.ToString();
            book.Worksheets[sheetno].Cells[cellnam].Value = "Remark";
            book.Worksheets[sheetno].Range[firstChangeNo, 1, firstChangeNo, 15].Interior.Color = objColor3;

            // The GSTN headers mirror the records headers without Sr and Status and are shown in
            // white on K. The difference headers that follow use AC–AN: AC–AF carry Mismatch
            // flags, AG–AM carry amounts and AN carries the criteria text.
            if (int.Parse(queryParams["filter"]) != 3) {
                cellnam = "P" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "Period";
                cellnam = "Q" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "Invoice No";
                book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellnam = "R" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "POS";
                cellnam = "S" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "Invoice Date";
                book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellnam = "T" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "Invoice Value ";
                book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellnam = "U" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellnam = "V" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "TAX";
                book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellnam = "W" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "IGST";
                cellnam = "X" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "CGST";
                cellnam = "Y" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "SGST";
                cellnam = "Z" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "CESS";
                cellnam = "AA" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "RC";



                cellnam = "Ab" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "Remark";

                book.Worksheets[sheetno].Range[firstChangeNo, 16, firstChangeNo, 28].Interior.Color = K;
                book.Worksheets[sheetno].Range[firstChangeNo, 16, firstChangeNo, 28].Font.Color = System.Drawing.Color.White;

                cellnam = "AC" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "Period";
                cellnam = "AD" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "Invoice No";
                book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellnam = "AE" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "POS";
                cellnam = "AF" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "Invoice Date";
                book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellnam = "AG" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "Invoice Value ";
                book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellnam = "AH" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "Taxable Value ";
                book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellnam = "AI" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "TAX";
                book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellnam = "AJ" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "IGST";
                book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellnam = "AK" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "CGST";
                book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellnam = "AL" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "SGST";
                book.Worksheets[sheetno].Cells[cellnam].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                cellnam = "AM" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "CESS";
                cellnam = "AN" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = "Remark/Matching Criteria";

                book.Worksheets[sheetno].Range[firstChangeNo, 29, firstChangeNo, 40].Interior.Color = Y;
            }


            // The first set of totals holds the records line and the second holds the first GSTN
            // line of the current invoice. Both are reset for each invoice before being filled.
            decimal totiamt = 0, totcamt = 0, totsamt = 0, totcsamt = 0, tottottax = 0, tottxval = 0, totval = 0;
            decimal totiamt2 = 0, totcamt2 = 0, totsamt2 = 0, totcsamt2 = 0, tottottax2 = 0, tottxval2 = 0, totval2 = 0;

            // cellnam still holds the last header cell written (AN, or O when the filter is 3), so
            // this bold applies to that single cell.
            book.Worksheets[sheetno].Cells[cellnam].Font.Bold = true;
            // Text wrap and the four edge borders cover the header row from column 1 to endcnt.
            // Edge borders outline the range as a whole rather than separating each cell.
            book.Worksheets[sheetno].Range[firstChangeNo, 1, firstChangeNo, endcnt].WrapText = true;
            book.Worksheets[sheetno].Cells[firstChangeNo, 1, firstChangeNo, endcnt].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[firstChangeNo, 1, firstChangeNo, endcnt].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[firstChangeNo, 1, firstChangeNo, endcnt].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[firstChangeNo, 1, firstChangeNo, endcnt].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;


            firstChangeNo++;
            // ii is the records-row index and stays 0, so only the first records row is ever
            // printed. ij numbers invoices from 1 and is declared inside the party loop, so each
            // party restarts at 1.
            int ii = 0;

            int ij = 0;
            // inacount holds how many GSTN rows matched the invoice, and inumbershow is 1 when a
            // records row exists. Together they tell the mismatch logic and GetStatusF which sides
            // are present.
            int inacount = 0, inumbershow = 0;
            string mfilter = "";
            mfilter = "";

            // view2 is the same DefaultView instance as dvs, so this RowFilter replaces the
            // name-prefix filter. ctinlist was already copied into its own table, so the party
            // list is unaffected.
            DataView view2 = ds.Tables[0].DefaultView;
            view2.RowFilter = "ctin='" + gstnored + "'";
            // Each distinct invid and period pair of the party becomes one invoice block,
            // whichever source its rows came from.
            DataTable distInvData = view2.ToTable(true, "invid", "period");

            string invid = "";
            string invperiod = "";
            for (int k = 0; k < distInvData.Rows.Count; k++) {

                invid = distInvData.Rows[k]["invid"].ToString();
                invperiod = distInvData.Rows[k]["period"].ToString();

                // invid and period are inserted unquoted, so their text must form valid literals
                // in the Select expression. source 'soft' picks the rows shown under As per
                // Records.
                mfilter = "invid = " + invid + " and period = " + invperiod + " and source = 'soft'";
                drr = ds.Tables[0].Select(mfilter, "");

                ij++;
                cellnam = "A" + firstChangeNo.ToString();
                book.Worksheets[sheetno].Cells[cellnam].Value = ij.ToString();
                // Totals are reset for every invoice. A side with no row keeps zeros, and its
                // difference then equals the other side's amount with sign.
                totiamt = 0; totcamt = 0; totsamt = 0; totcsamt = 0; tottottax = 0; tottxval = 0; totval = 0;
                totiamt2 = 0; totcamt2 = 0; totsamt2 = 0; totcsamt2 = 0; tottottax2 = 0; tottxval2 = 0; totval2 = 0;

                ii = 0;
                inacount = 0;
                pp1 = "";

                string s2 = "";
                string pstr2 = "", pstrgstr2 = "";
                string recinum = "", gstrinum = "", recpos = "", gstrpos = "";

                string recperiod = "";
                string recswperiod = "";
                string gstrperiod = "";

                inumbershow = 0;
                // Only drr[0] is printed even if several records rows share the pair. Its values
                // also become the comparison keys recinum, recpos, recswperiod and pstrgstr2.
                if (drr.Length > 0) {
                    inumbershow = 1;
                    recperiod = drr[ii]["period"].ToString();
                    recswperiod = drr[ii]["swperiod"].ToString();

                    cellnam = "C" + firstChangeNo.ToString();
                    // The period is shown as the month text from swperiod, a comma and
                    // source_year.
                    cstr = getMonthshortFirstThree(recswperiod) + "," + drr[ii]["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 0, false, sheetno);

                    cellnam = "D" + firstChangeNo.ToString();
                    cstr = drr[ii]["inum"].ToString();
                    recinum = cstr;
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 0, false, sheetno);


                    cellnam = "E" + firstChangeNo.ToString(); // /pos
                    // The POS code is converted to a state name for display, while the raw code is
                    // kept for the POS mismatch test.
                    cstr = gststatenamebygstcode(drr[ii]["pos"].ToString());
                    recpos = drr[ii]["pos"].ToString();
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 0, false, sheetno);


                    cellnam = "F" + firstChangeNo.ToString();
                    cstr = drr[ii]["idt"].ToString();
                    // A non-blank idt is parsed and reformatted as day, abbreviated month and
                    // two-digit year. The mismatch check compares this formatted text, so both
                    // sides use the same format.
                    if (cstr.Trim() != "") cstr = Convert.ToDateTime(cstr).ToString("dd-MMM-yy");
                    pstrgstr2 = cstr;
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 0, false, sheetno);

                    cellnam = "G" + firstChangeNo.ToString();
                    cstr = drr[ii]["val"].ToString();
                    totval = CDec(drr[ii]["val"].ToString());
                    // Amount columns pass 1 as the fourth argument of
                    // print_excelValueMultiplesheet, and text columns pass 0.
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    cellnam = "H" + firstChangeNo.ToString();
                    cstr = drr[ii]["txval"].ToString();
                    tottxval = CDec(drr[ii]["txval"].ToString());
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    cellnam = "J" + firstChangeNo.ToString();
                    cstr = drr[ii]["iamt"].ToString();
                    totiamt = CDec(drr[ii]["iamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    cellnam = "K" + firstChangeNo.ToString();
                    cstr = drr[ii]["camt"].ToString();
                    totcamt = CDec(drr[ii]["camt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    cellnam = "L" + firstChangeNo.ToString();
                    cstr = drr[ii]["samt"].ToString();
                    totsamt = CDec(drr[ii]["samt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    cellnam = "M" + firstChangeNo.ToString();
                    cstr = drr[ii]["csamt"].ToString();
                    totcsamt = CDec(drr[ii]["csamt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    tottottax = totiamt + totcamt + totsamt + totcsamt;

                    cellnam = "I" + firstChangeNo.ToString();
                    cstr = tottottax.ToString();
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    cellnam = "N" + firstChangeNo.ToString();
                    cstr = getYesNo(drr[ii]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 0, false, sheetno);

                    cellnam = "O" + firstChangeNo.ToString();
                    cstr = drr[ii]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 0, false, sheetno);


                    // s2 is reset before the GSTN lookup, so outside filter 3 the status and the
                    // not-ok tests use the GSTN row's matchlevel_desc instead. Under filter 3 no
                    // status is written.
                    s2 = drr[ii]["matchlevel_desc"].ToString();
                }
                // The grey fill is applied even when there is no records row, so every invoice
                // line keeps the same look.
                book.Worksheets[sheetno].Range[firstChangeNo, 1, firstChangeNo, 15].Interior.Color = objColor2;
                // linecnt fixes the first row of this invoice before the GSTN rows can advance
                // firstChangeNo.
                linecnt = firstChangeNo;

                if (int.Parse(queryParams["filter"]) != 3) {
                    // Same invid and period pair, this time for the source 'gstn' rows.
                    mfilter = "invid = " + invid + " and period = " + invperiod + "and source = 'gstn'";

                    drr = ds.Tables[0].Select(mfilter, "");
                    pp1 = "";
                    s2 = "";
                    // Each GSTN row gets its own line: the first shares the records line and each
                    // further match moves down one row. Only row 0 supplies the keys, the
                    // matchlevel pp1 and the status text.
                    if (drr.Length > 0) {
                        inacount = drr.Length;
                        for (int n = 0; n < drr.Length; n++) {
                            if (n > 0) firstChangeNo++;
                            if (n == 0) {
                                recperiod = drr[n]["period"].ToString();
                                pp1 = drr[n]["matchlevel"].ToString();
                            }
                            // gstrperiod is set on every pass, so after the loop it holds the
                            // swperiod of the last GSTN row. The invoice number, POS and date keys
                            // come from the first row.
                            gstrperiod = drr[n]["swperiod"].ToString();

                            cellnam = "p" + firstChangeNo.ToString();
                            cstr = getMonthshortFirstThree(gstrperiod) + "," + drr[n]["source_year"].ToString();
                            print_excelValueMultiplesheet(ref book, cellnam, cstr, 0, false, sheetno);

                            cellnam = "Q" + firstChangeNo.ToString();
                            cstr = drr[n]["inum"].ToString();
                            if (n == 0) gstrinum = cstr;
                            print_excelValueMultiplesheet(ref book, cellnam, cstr, 0, false, sheetno);


                            cellnam = "R" + firstChangeNo.ToString(); // /pos
                            cstr = gststatenamebygstcode(drr[n]["pos"].ToString());
                            if (n == 0) gstrpos = drr[n]["pos"].ToString();
                            print_excelValueMultiplesheet(ref book, cellnam, cstr, 0, false, sheetno);


                            cellnam = "S" + firstChangeNo.ToString();
                            cstr = drr[n]["idt"].ToString();
                            if (cstr.Trim() != "") cstr = Convert.ToDateTime(cstr).ToString("dd-MMM-yy");
                            if (n == 0) pstr2 = cstr;
                            print_excelValueMultiplesheet(ref book, cellnam, cstr, 0, false, sheetno);

                            cellnam = "T" + firstChangeNo.ToString();
                            cstr = drr[n]["val"].ToString();
                            // GSTN totals come only from row 0, so extra matches are displayed but
                            // do not enter the differences.
                            if (n == 0) totval2 = CDec(drr[n]["val"].ToString());
                            print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                            cellnam = "U" + firstChangeNo.ToString();
                            cstr = drr[n]["txval"].ToString();
                            if (n == 0) tottxval2 = CDec(drr[n]["txval"].ToString());
                            print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                            cellnam = "W" + firstChangeNo.ToString();
                            cstr = drr[n]["iamt"].ToString();
                            if (n == 0) totiamt2 = CDec(drr[n]["iamt"].ToString());
                            print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                            cellnam = "X" + firstChangeNo.ToString();
                            cstr = drr[n]["camt"].ToString();
                            if (n == 0) totcamt2 = CDec(drr[n]["camt"].ToString());
                            print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                            cellnam = "Y" + firstChangeNo.ToString();
                            cstr = drr[n]["samt"].ToString();
                            if (n == 0) totsamt2 = CDec(drr[n]["samt"].ToString());
                            print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                            cellnam = "Z" + firstChangeNo.ToString();
                            cstr = drr[n]["csamt"].ToString();
                            if (n == 0) totcsamt2 = CDec(drr[n]["csamt"].ToString());
                            print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);
                            if (n == 0) tottottax2 = totiamt2 + totcamt2 + totsamt2 + totcsamt2;

                            cellnam = "V" + firstChangeNo.ToString();
                            // The per-row TAX is summed inline, so each extra GSTN row shows its
                            // own total, independent of the row-0 totals.
                            cstr = (CDec(drr[n]["iamt"].ToString()) + CDec(drr[n]["camt"].ToString()) + CDec(drr[n]["samt"].ToString()) + CDec(drr[n]["csamt"].ToString())).ToString();
                            print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                            cellnam = "AA" + firstChangeNo.ToString();
                            cstr = getYesNo(drr[n]["rchrg"].ToString());
                            print_excelValueMultiplesheet(ref book, cellnam, cstr, 0, false, sheetno);

                            cellnam = "AB" + firstChangeNo.ToString();
                            cstr = drr[n]["remark"].ToString();
                            print_excelValueMultiplesheet(ref book, cellnam, cstr, 0, false, sheetno);

                            if (n == 0) s2 = drr[n]["matchlevel_desc"].ToString();
                            book.Worksheets[sheetno].Range[firstChangeNo, 16, firstChangeNo, 28].Interior.Color = P;
                        }
                    }
                    // Repeats the GSTN fill on the current row so the P–AB band is coloured even
                    // when no GSTN row matched.
                    book.Worksheets[sheetno].Range[firstChangeNo, 16, firstChangeNo, 28].Interior.Color = P;
                }

                // Differences are GSTN minus records: with records val 1180 and GSTN val 1000,
                // dif_val is -180.
                dif_iamt = totiamt2 - totiamt; dif_camt = totcamt2 - totcamt; dif_samt = totsamt2 - totsamt; dif_csamt = totcsamt2 - totcsamt;
                dif_tottax = tottottax2 - tottottax;
                dif_txval = tottxval2 - tottxval;
                dif_val = totval2 - totval;

                if (int.Parse(queryParams["filter"]) != 3) {
                    // Field mismatch flags are written only when both sides exist and the status
                    // text, trimmed and lowercased, is not ok. Each flag compares raw strings, so
                    // a difference in case or spacing in the invoice number counts as Mismatch.
                    if (inacount > 0 && inumbershow > 0 && s2.Trim().Trim().ToLower() != "ok") {

                        cstr = gstrperiod == recswperiod ? "" : "Mismatch";
                        cellnam = "AC" + linecnt.ToString();
                        print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                        cstr = gstrinum == recinum ? "" : "Mismatch";
                        cellnam = "AD" + linecnt.ToString();
                        print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                        cstr = gstrpos == recpos ? "" : "Mismatch";
                        cellnam = "AE" + linecnt.ToString();
                        print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                        cstr = pstrgstr2 == pstr2 ? "" : "Mismatch";
                        cellnam = "AF" + linecnt.ToString();
                        print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    }
                    else {
                        // Otherwise the four flag cells are blanked on firstChangeNo. That is the
                        // last row this invoice used, and it equals linecnt when at most one GSTN
                        // row matched.
                        cstr = "";
                        cellnam = "AC" + firstChangeNo.ToString();
                        print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                        cellnam = "AD" + firstChangeNo.ToString();
                        print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                        cellnam = "AE" + firstChangeNo.ToString();
                        print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                        cellnam = "AF" + firstChangeNo.ToString();
                        print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);
                    }

                    cellnam = "AG" + linecnt.ToString();
                    // Each amount difference is shown only when it is non-zero and the status is
                    // not ok, so a zero difference leaves the cell blank.
                    if (s2.Trim().Trim().ToLower() != "ok" && dif_val != 0) cstr = dif_val.ToString(); else cstr = "";
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    cellnam = "AH" + linecnt.ToString();
                    if (s2.Trim().Trim().ToLower() != "ok" && dif_txval != 0) cstr = dif_txval.ToString(); else cstr = "";
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    cellnam = "AI" + linecnt.ToString();
                    if (s2.Trim().Trim().ToLower() != "ok" && dif_tottax != 0) cstr = dif_tottax.ToString(); else cstr = "";
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    cellnam = "AJ" + linecnt.ToString();
                    if (s2.Trim().Trim().ToLower() != "ok" && dif_iamt != 0) cstr = dif_iamt.ToString(); else cstr = "";
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    cellnam = "AK" + linecnt.ToString();
                    if (s2.Trim().Trim().ToLower() != "ok" && dif_camt != 0) cstr = dif_camt.ToString(); else cstr = "";
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    cellnam = "AL" + linecnt.ToString();
                    if (s2.Trim().Trim().ToLower() != "ok" && dif_samt != 0) cstr = dif_samt.ToString(); else cstr = "";
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    cellnam = "AM" + linecnt.ToString();
                    if (s2.Trim().Trim().ToLower() != "ok" && dif_csamt != 0) cstr = dif_csamt.ToString(); else cstr = "";
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    cellnam = "AN" + linecnt.ToString();
                    cstr = "";
                    // The matching-criteria text comes from fnMatchLevelText, using the first GSTN
                    // row's matchlevel. It needs the same both-sides and not-ok condition as the
                    // flags, plus a non-blank level.
                    if (inacount > 0 && inumbershow > 0 && s2.Trim().Trim().ToLower() != "ok" && pp1.Trim() != "") cstr = fnMatchLevelText(pp1);
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    cellnam = "B" + linecnt.ToString();
                    // The status in B depends on the GSTN status text, the number of GSTN matches
                    // and whether a records row exists. It is written only outside filter 3.
                    cstr = GetStatusF(s2, inacount, inumbershow);
                    print_excelValueMultiplesheet(ref book, cellnam, cstr, 1, false, sheetno);

                    // The red text covers AC–AN, while the X fill stops at column 39 (AM).
                    book.Worksheets[sheetno].Range[linecnt, 29, linecnt, 40].Font.Color = System.Drawing.Color.Red;
                    book.Worksheets[sheetno].Range[linecnt, 29, linecnt, 39].Interior.Color = X;
                }

                // Moves past the last row this invoice used, so the next invoice starts directly
                // below any extra GSTN rows.
                firstChangeNo++;
            }

        }
    }
}
