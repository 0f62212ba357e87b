/*
 * Writes one worksheet of a GSTR-2A or GSTR-2B reconciliation workbook, listing supplier invoices
 * rate line by rate line, grouped by party. The single method reads the report year, period, month
 * range and filter code from QueryParams and turns them into a title, then fills the header rows,
 * column widths and a blue column-header row. It then walks the distinct party GSTINs of the first
 * table in the passed DataSet and pulls each party's invoices from the second table. Each matching
 * line becomes one sheet row written through print_excelValueMultiplesheet, and each party closes
 * with a yellow totals row. Row position is carried in one counter that every step advances, so
 * the order of the writes fixes the layout.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Drawing;
using System.Drawing.Printing;
using EvraNia;
using System.Data.OleDb;
using GSTREFiling;
using System.Data.SqlClient;
using NativeExcel;
using co_rtfpdf;
using Newtonsoft.Json;
using System.Drawing.Drawing2D;



public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Adds a worksheet to book, then writes into book.Worksheets[sheetno] and not into anything
    /// returned by Add, naming that sheet stype. ds must hold a table 0 with a ctin column, and a
    /// table 1 with the ctin, cname and *GSTN columns read below.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format222Detailratewise(ref NativeExcel.IWorkbook book, string stype, int sheetno, string nature, DataSet ds)
   {

            Color pink = ColorTranslator.FromHtml("#fdd1da");
            // year and period must be present and numeric, because int.Parse throws otherwise. A
            // period of 0 selects the whole-year title branch further down.
            int year = int.Parse(QueryParams["year"]);
            int period = int.Parse(QueryParams["period"]);

            string ctin = ""; string cname = "";
            string heda1 = "GSTR-2A Reconciliation Details";
            if (ReportId == "2B")
                heda1 = "GSTR-2B Reconciliation Details";
            string filterby = "";
            // Filter codes 1, 2, 5, 3 and 4 each pick a label that is appended to the title in
            // brackets. Any other code leaves filterby empty and the title without a suffix. Code
            // 3 changes its wording for a 2B report.
            if (int.Parse(QueryParams["filter"]) == 1)
                filterby = "Partly Matched";

            if (int.Parse(QueryParams["filter"]) == 2)
                filterby = "Matched";
            if (int.Parse(QueryParams["filter"]) == 5)
                filterby = "UnMatched";
            if (int.Parse(QueryParams["filter"]) == 3)
            {
                filterby = "Not in GSTR-2A";
                if (ReportId == "2B")
                    filterby = "Not in GSTR-2B";
            }
            if (int.Parse(QueryParams["filter"]) == 4)
                filterby = "Not in Records";
          
            // For example, ReportId "2B" with filter 3 gives "GSTR-2B Reconciliation Details (Not
            // in GSTR-2B)".
            if (filterby.Trim() != "")
                heda1 = heda1 + " (" + filterby + ")";
            GstReporting.clspcommon cs1;
            // With a period set, the month part comes from Return_MonName. It shows the single
            // period when both pFrom and pTo are 0, and the pFrom-pTo range otherwise.
            if (period != 0)
            {
                cs1 = new GstReporting.clspcommon();
            
                int pFrom = 0; int pTo = 0;
                // A missing pFrom or pTo, or the literal text "undefined", leaves that bound at 0;
                // any other text must parse as an integer. If only one bound is given, the other
                // stays 0 and is still printed as part of the range.
                if (QueryParams["pFrom"] != null)
                    if (QueryParams["pFrom"].ToString() != "undefined")
                        pFrom = int.Parse(QueryParams["pFrom"]);

                if (QueryParams["pTo"] != null)
                    if (QueryParams["pTo"].ToString() != "undefined")
                        pTo = int.Parse(QueryParams["pTo"]);
                if (pFrom == 0 && pTo == 0)
                    heda1 = heda1 + "  Month : " + cs1.Return_MonName(period);
                else
                    heda1 = heda1 + "  Month : " + cs1.Return_MonName(pFrom) + "-" + cs1.Return_MonName(pTo);
            }
            else
            {
                int pFrom = 0; int pTo = 0;
                if (QueryParams["pFrom"] != null)
                    if (QueryParams["pFrom"].ToString() != "undefined")
                        pFrom = int.Parse(QueryParams["pFrom"]);

                if (QueryParams["pTo"] != null)
                    if (QueryParams["pTo"].ToString() != "undefined")
                        pTo = int.Parse(QueryParams["pTo"]);

                // Without a period, a 2B report is always titled "Month : All". Other reports are
                // titled "All" only when both bounds are 0, and otherwise show the pFrom - pTo
                // range through getMonthshortFirstThree.
                if (ReportId != "2B")
                    if (pFrom == 0 && pTo == 0)
                        heda1 = heda1 + "  Month : All";
                    else
                        heda1 = heda1 + "  Month : " + getMonthshortFirstThree(pFrom.ToString()) + " - " + getMonthshortFirstThree(pTo.ToString());
                else
                    heda1 = heda1 + "  Month : All";
            }
            // colcount 19 spans columns A to S, the full width of the header rows and of the
            // merged rows 1 and 4.
            int colcount = 19;

            decimal colt = 0; 

            string eForm = "";
            book.Worksheets.Add();

            // iiSno is the current 1-based sheet row. aa holds the A1-style address built from a
            // column letter and that row, and is rebuilt before each write.
            int iiSno = 1;
            string aa = "";
            aa = "A" + iiSno.ToString();
           
            EvraNia.Coffice fd = new Coffice();
            // The client name and GSTIN come from the client record for sCodeNo.
            DataRow dr1 = fd.GetClientDetailDro("Name", sCodeNo, 0);
            string clientname = dr1["Name"].ToString();
            string gstin = dr1["GSTIN"].ToString();

            // For year 2023 the label is "F.Y.:2023-2024", so row 1 reads "Name (F.Y.:2023-2024)
            // (GSTIN) ".
            string fyLabel = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
            clientname = clientname + " (" + fyLabel + ")";

            // The sheet gets Arial 9 as its default font before any values are written.
            book.Worksheets[sheetno].Name = stype;
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[aa].Value = clientname + " (" + gstin + ") ";
            book.Worksheets[sheetno].Cells[aa].Font.Bold = true;
            // Row 1 is merged across all 19 columns, while the title in row 2 is merged across
            // only the first 10.
            book.Worksheets[sheetno].Range[1, 1, 1, colcount].Merge();
            iiSno = iiSno + 1;
            aa = "A" + iiSno.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[aa].Value = heda1;
            book.Worksheets[sheetno].Cells[aa].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
            iiSno = iiSno + 1;
       
            Color lightGrey = Color.FromArgb(242, 242, 242);
            Color peach = ColorTranslator.FromHtml("#fce4d6");
            // This second increment leaves row 3 blank, so the banner from getAsper2a2b lands in
            // row 4, centred and merged across all columns in header blue with white text.
            iiSno = iiSno + 1;
            aa = "A" + iiSno.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[aa].Value = getAsper2a2b();
            book.Worksheets[sheetno].Cells[aa].Font.Bold = true;
            book.Worksheets[sheetno].Range[iiSno, 1, iiSno, colcount].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            book.Worksheets[sheetno].Range[iiSno, 1, iiSno, colcount].Merge();
            Color headerBlue = Color.FromArgb(47, 117, 181);
            Color lightBlue = ColorTranslator.FromHtml("#ddebf7");
            Color lightYellow = System.Drawing.Color.LightYellow;
            book.Worksheets[sheetno].Range[iiSno, 1, iiSno, colcount].Interior.Color = headerBlue;
            book.Worksheets[sheetno].Range[iiSno, 1, iiSno, colcount].Font.Color = Color.White;
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(40);
            book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(20);
            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(8);
            book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
            book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
            book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
            // Width 0 hides the IGST, CGST, SGST and CESS columns L to O. Their values and totals
            // are still written, so they reappear if the columns are widened.
            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
         
            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(20);



            // Row 5 carries the column headings. The letters used here must stay in step with the
            // letters used for each data field further down.
            iiSno = iiSno + 1;
            aa = "A" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "Sr";
            aa = "B" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "Period";
            aa = "C" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "Invoice No";
            book.Worksheets[sheetno].Cells[aa].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            aa = "D" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "POS";
            aa = "E" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "Party";
            aa = "F" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "GSTIN";

            aa = "G" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[aa].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            aa = "H" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[aa].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            aa = "I" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[aa].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            aa = "J" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "RATE";
            book.Worksheets[sheetno].Cells[aa].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            aa = "K" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "TAX";
            book.Worksheets[sheetno].Cells[aa].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            aa = "L" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "IGST";
            aa = "M" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "CGST";
            aa = "N" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "SGST";
            aa = "O" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "CESS";

            aa = "P" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "3B Status";
            aa = "Q" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "R1 Date";
            aa = "R" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "RC";
            aa = "S" + iiSno.ToString();
            book.Worksheets[sheetno].Cells[aa].Value = "Remark/Matching Criteria";


            book.Worksheets[sheetno].Range[iiSno, 1, iiSno, colcount].Interior.Color = headerBlue;
            book.Worksheets[sheetno].Range[iiSno, 1, iiSno, colcount].Font.Color = Color.White;

            decimal cessAmt = 0; decimal sgstAmt = 0; decimal cgstAmt = 0; decimal igstAmt = 0; decimal taxableAmt = 0; decimal invoiceAmt = 0;
            cessAmt = 0; sgstAmt = 0; cgstAmt = 0; igstAmt = 0; taxableAmt = 0; invoiceAmt = 0;
            // aa still points at S5 here, so only the last heading cell is set bold.
            book.Worksheets[sheetno].Cells[aa].Font.Bold = true;
            book.Worksheets[sheetno].Range[iiSno, 1, iiSno, colcount].WrapText = true;
            // A continuous line is drawn along the outer edges of the header row.
            book.Worksheets[sheetno].Cells[iiSno, 1, iiSno, colcount].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[iiSno, 1, iiSno, colcount].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[iiSno, 1, iiSno, colcount].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[iiSno, 1, iiSno, colcount].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            // Data rows start at row 6.
            iiSno = iiSno + 1;

            int nosb1 = 0; int netcount1 = 0;
            System.Data.DataRow[] foundrow1 = null;
            int serial = 0;
         
            eForm = "";
            foundrow1 = null;
            DataView hg = ds.Tables[0].DefaultView;
            // The distinct ctin values of table 0 decide which parties are printed and in what
            // order. A ctin with no rows in table 1 gets an empty name, no invoice rows and still
            // a totals row.
            DataTable hierarchy = hg.ToTable(true, new string[]{"ctin"});
            DataRow[] foundrow;
            int ie = 0;
            // The seven tt_val totals are declared outside the party loop and never reset, so each
            // party's totals row shows sums over all parties printed so far. For example, taxable
            // values of 1000 for the first party and 500 for the second make the second totals row
            // show 1500.00. tt_val holds tax, tt_val2 to tt_val5 hold cess, SGST, CGST and IGST,
            // tt_val6 holds taxable value and tt_val7 holds invoice value.
            decimal tt_val = 0; decimal tt_val2 = 0; decimal tt_val3 = 0; decimal tt_val4 = 0; decimal tt_val5 = 0; decimal tt_val6 = 0; decimal tt_val7 = 0;
            for (ie = 0; ie < hierarchy.Rows.Count; ie++)
            {
                ctin = hierarchy.Rows[ie]["ctin"].ToString();
                // The party name comes from the first table 1 row whose ctin column matches.
                // Select reads the table's rows and ignores the view filter set below.
                foundrow = ds.Tables[1].Select("ctin='" + ctin + "'", "");

                if (foundrow.Length > 0)
                    cname = foundrow[0]["cname"].ToString();
                else
                    cname = "";
                DataView dsview = ds.Tables[1].DefaultView;
                // Setting RowFilter on the table's DefaultView changes that shared view, which
                // stays filtered to the last party after the method returns. Distinct (invidGSTN,
                // periodGSTN) pairs give one entry per invoice and period, so the rate lines of
                // one invoice collapse into a single entry.
                dsview.RowFilter = "ctinGSTN='" + ctin + "'";
                DataTable dtinvforinv = dsview.ToTable(true, new string[] { "invidGSTN", "periodGSTN" });

                string invid = "";
                string periodid = "";
                string periodM1 = "";
                netcount1 = 0;
                for (netcount1 = 0; netcount1 < dtinvforinv.Rows.Count; netcount1++)
                {
                    invid = dtinvforinv.Rows[netcount1]["invidGSTN"].ToString();
                    periodid = dtinvforinv.Rows[netcount1]["periodGSTN"].ToString();



                    // serial counts invoices across the whole sheet, not per party, and is written
                    // only on each invoice's first row.
                    serial = serial + 1;
                    aa = "A" + iiSno.ToString();
                    book.Worksheets[sheetno].Cells[aa].Value = serial.ToString();


                    // The per-line amounts and colt are cleared for each invoice, and each line
                    // overwrites them before they are added to the running totals.
                    cessAmt = 0; sgstAmt = 0; cgstAmt = 0; igstAmt = 0; taxableAmt = 0; invoiceAmt = 0;
                    colt = 0;
                    nosb1 = 0;
                    // invid and periodid go into the expression unquoted, so they are read as
                    // numeric literals. A blank period is left out of the filter, and then lines
                    // from any period with that invoice id and party match.
                    if (periodid.Trim() == "")
                        eForm = "invidGSTN = " + invid + " and ctinGSTN = '" + ctin + "'";
                    else
                        eForm = "invidGSTN = " + invid + " and periodGSTN = " + periodid  +" and ctinGSTN = '" + ctin + "'";

                    foundrow1 = ds.Tables[1].Select(eForm, "");

                    if (foundrow1.Length > 0)
                    {
                        nosb1 = 0;
                        // Each matching row is one rate line. From the second line on, the row
                        // counter moves before writing, so all lines of an invoice sit on
                        // consecutive rows and only the first carries the Sr value.
                        for (nosb1 = 0; nosb1 < foundrow1.Length; nosb1++)
                        {
                            if (nosb1 > 0)
                                iiSno = iiSno + 1;

                            string source_type = ""; string matchlevel_desc = "";
                            source_type = foundrow1[nosb1]["periodGSTN"].ToString();
                            string matchlevel = foundrow1[nosb1]["matchlevelGSTN"].ToString();
                            periodM1 = foundrow1[nosb1]["swperiodGSTN"].ToString();
                            aa = "B" + iiSno.ToString();
                            // The Period cell joins the short month of swperiodGSTN with
                            // source_yearGSTN, separated by a comma.
                            eForm = getMonthshortFirstThree(periodM1) + "," + foundrow1[nosb1]["source_yearGSTN"].ToString();
                            print_excelValueMultiplesheet(ref book, aa, eForm, 0, false, sheetno);

                            aa = "C" + iiSno.ToString();
                            eForm = foundrow1[nosb1]["inumGSTN"].ToString();
                                // A blank invoice number is written as a single space.
                                if (eForm.Trim() == "")
                                    eForm = " ";
                            print_excelValueMultiplesheet(ref book, aa, eForm, 0, false, sheetno);
                            aa = "D" + iiSno.ToString();
                            // POS shows the state name looked up from the posGSTN code.
                            eForm = gststatenamebygstcode(foundrow1[nosb1]["posGSTN"].ToString());
                            string bill_from_state_code = foundrow1[nosb1]["posGSTN"].ToString();

                            print_excelValueMultiplesheet(ref book, aa, eForm, 0, false, sheetno);
                            aa = "E" + iiSno.ToString();
                            eForm = cname;
                            print_excelValueMultiplesheet(ref book, aa, eForm, 0, false, sheetno);
                            aa = "F" + iiSno.ToString();
                            eForm = ctin;
                            print_excelValueMultiplesheet(ref book, aa, eForm, 0, false, sheetno);
                            aa = "G" + iiSno.ToString();
                            eForm = foundrow1[nosb1]["idtGSTN"].ToString();
                            // A non-empty idtGSTN is parsed with Convert.ToDateTime and shown as
                            // dd-MMM-yy, so 5 April 2023 becomes 05-Apr-23 under an English
                            // culture. An empty value is written unchanged.
                            if (eForm.Trim() != "")
                                eForm = Convert.ToDateTime(eForm).ToString("dd-MMM-yy");
                            print_excelValueMultiplesheet(ref book, aa, eForm, 0, false, sheetno);


                            aa = "H" + iiSno.ToString();
                            eForm = foundrow1[nosb1]["valGSTN"].ToString();
                            // Each amount is printed from its raw text and also converted with
                            // CDec into the per-line value that feeds its running total.
                            invoiceAmt = CDec(foundrow1[nosb1]["valGSTN"].ToString());
                            tt_val7 = tt_val7 + invoiceAmt;

                            // Amount columns pass 1 as the fourth argument and text columns pass
                            // 0. The fifth argument is false on detail rows and true on the totals
                            // row.
                            print_excelValueMultiplesheet(ref book, aa, eForm, 1, false, sheetno);


                            aa = "I" + iiSno.ToString();
                            eForm = foundrow1[nosb1]["txvalGSTN"].ToString();
                            taxableAmt = CDec(foundrow1[nosb1]["txvalGSTN"].ToString());
                            tt_val6 = tt_val6 + taxableAmt;

                            print_excelValueMultiplesheet(ref book, aa, eForm, 1, false, sheetno);
                            aa = "J" + iiSno.ToString();
                            eForm = foundrow1[nosb1]["rateGSTN"].ToString();
                            print_excelValueMultiplesheet(ref book, aa, eForm, 1, false, sheetno);

                            aa = "L" + iiSno.ToString();
                            eForm = foundrow1[nosb1]["iamtGSTN"].ToString();
                            igstAmt = CDec(foundrow1[nosb1]["iamtGSTN"].ToString());
                            tt_val5 = tt_val5 + igstAmt;
                            print_excelValueMultiplesheet(ref book, aa, eForm, 1, false, sheetno);
                            aa = "M" + iiSno.ToString();
                            eForm = foundrow1[nosb1]["camtGSTN"].ToString();
                            cgstAmt = CDec(foundrow1[nosb1]["camtGSTN"].ToString());
                            tt_val4 = tt_val4 + cgstAmt;
                            print_excelValueMultiplesheet(ref book, aa, eForm, 1, false, sheetno);
                            aa = "N" + iiSno.ToString();
                            eForm = foundrow1[nosb1]["samtGSTN"].ToString();
                            sgstAmt = CDec(foundrow1[nosb1]["samtGSTN"].ToString());
                            tt_val3 = tt_val3 + sgstAmt;
                            print_excelValueMultiplesheet(ref book, aa, eForm, 1, false, sheetno);
                            aa = "O" + iiSno.ToString();
                            eForm = foundrow1[nosb1]["csamtGSTN"].ToString();
                            cessAmt = CDec(foundrow1[nosb1]["csamtGSTN"].ToString());
                            tt_val2 = tt_val2 + cessAmt;
                            print_excelValueMultiplesheet(ref book, aa, eForm, 1, false, sheetno);

                            // TAX in column K is the sum of the four tax heads, so IGST 180, CGST
                            // 0, SGST 0 and cess 10 give 190. It is written after L to O because
                            // it needs their values.
                            colt = igstAmt + cgstAmt + sgstAmt + cessAmt;
                            tt_val = tt_val + colt;
                            aa = "K" + iiSno.ToString();
                            eForm = colt.ToString();
                            print_excelValueMultiplesheet(ref book, aa, eForm, 1, false, sheetno);

                            aa = "P" + iiSno.ToString();
                            // 3B status and RC are mapped through get3BSTATUS and getYesNo. R1
                            // Date and the remark are copied as stored, with no date formatting.
                            eForm = get3BSTATUS(foundrow1[nosb1]["cfs3BGSTN"].ToString());
                            print_excelValueMultiplesheet(ref book, aa, eForm, 0, false, sheetno);
                            aa = "q" + iiSno.ToString();
                            eForm = foundrow1[nosb1]["fldtr1GSTN"].ToString();
                            print_excelValueMultiplesheet(ref book, aa, eForm, 0, false, sheetno);
                            aa = "R" + iiSno.ToString();
                            eForm = getYesNo(foundrow1[nosb1]["rchrgGSTN"].ToString());
                            print_excelValueMultiplesheet(ref book, aa, eForm, 0, false, sheetno);
                            aa = "S" + iiSno.ToString();
                            eForm = foundrow1[nosb1]["remarkGSTN"].ToString();
                            print_excelValueMultiplesheet(ref book, aa, eForm, 0, false, sheetno);

                            matchlevel_desc = foundrow1[nosb1]["matchlevel_descGSTN"].ToString();

                            // Each line is shaded light blue over A to O. After the loop, the
                            // invoice's last row is shaded across all 19 columns.
                            book.Worksheets[sheetno].Range[iiSno, 1, iiSno, 15].Interior.Color = lightBlue;
                        }
                    }
                    // This runs even when Select found no line, which leaves a shaded row holding
                    // only the Sr value. The counter then moves to the next free row.
                    book.Worksheets[sheetno].Range[iiSno, 1, iiSno, 19].Interior.Color = lightBlue;
                    iiSno = iiSno + 1;
                }


                // After a party's invoices, a totals row is written on the next row. It fills only
                // H, I, L to O and K, and the RATE column J is not summed.
                Color totalRowColor = Color.Yellow;
                aa = "H" + iiSno.ToString();
                // Format ####0.00 gives two decimals and no group separators, so 12345.5 becomes
                // 12345.50.
                eForm = tt_val7.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, aa, eForm, 1, true, sheetno);
                book.Worksheets[sheetno].Cells[aa].Interior.Color = totalRowColor;
               
                aa = "I" + iiSno.ToString();
                eForm = tt_val6.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, aa, eForm, 1, true, sheetno);
                book.Worksheets[sheetno].Cells[aa].Interior.Color = totalRowColor;
                aa = "L" + iiSno.ToString();
                eForm = tt_val5.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, aa, eForm, 1, true, sheetno);
                book.Worksheets[sheetno].Cells[aa].Interior.Color = totalRowColor;
                aa = "M" + iiSno.ToString();
                eForm = tt_val4.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, aa, eForm, 1, true, sheetno);
                book.Worksheets[sheetno].Cells[aa].Interior.Color = totalRowColor;
                aa = "N" + iiSno.ToString();
                eForm = tt_val3.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, aa, eForm, 1, true, sheetno);
                book.Worksheets[sheetno].Cells[aa].Interior.Color = totalRowColor;
                aa = "O" + iiSno.ToString();
                eForm = tt_val2.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, aa, eForm, 1, true, sheetno);
                book.Worksheets[sheetno].Cells[aa].Interior.Color = totalRowColor;
                aa = "K" + iiSno.ToString();
                eForm = tt_val.ToString("####0.00");
                print_excelValueMultiplesheet(ref book, aa, eForm, 1, true, sheetno);
                book.Worksheets[sheetno].Cells[aa].Interior.Color = totalRowColor;
                // The next party starts directly below this totals row, with no blank row in
                // between.
                iiSno = iiSno + 1;
             
            }
       
    }
}
