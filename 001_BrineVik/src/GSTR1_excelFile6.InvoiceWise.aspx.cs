/*
 * Produces the GSTR-2A versus GSTR-2B invoice-level reconciliation report from the request's
 * status, period, year, matchin and sendmail values. print_GSTR_2A2B_Recon_partywise_Format22
 * fetches a b2b DataSet and a cdn DataSet and uses their row counts to choose between an Excel
 * workbook and CSV files. It writes the invoice sheet and then the note sheet through a temporary
 * .xls that is saved and reopened between sheets. It then returns the result as Base64 in the
 * response, or zips it and hands it to a MailUtil kept in session. The ratewise writer lays out
 * one sheet from the same DataSet shape, and get3BSTATUS turns a Y/N flag into a label.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Drawing;
using NativeExcel;
using EvraNia;
using System.Data.SqlClient;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using EvraNia.CoMailer;
using GstReporting;
using Microsoft.Practices.EnterpriseLibrary.Data;

public partial class BrineVik_GSTR1_excelFile6 : System.Web.UI.Page
{
    /// <summary>
    /// Writes one worksheet in this order: client in row 1, heading in row 2, source banner in row
    /// 4, column captions in row 5, and invoice lines from row 6. Parties come from the distinct
    /// ctin values of table 0. Invoice lines come from table 1, whose columns carry a 2A or 2B
    /// suffix.
    /// </summary>
    private void print_GSTR_2A2B_Recon_partywise_Format222DetailRatewise(ref IWorkbook book, string stype, int sheetno, string nature, System.Data.DataSet ds)
    {

        Color c1 = System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        
        
        // Year and period must be integer strings, because int.Parse throws on a missing or
        // non-numeric value; period 0 stands for every month.
        int FY = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);

        string PartyGst = "";
        string PartyName = "";
        string reportHeading = "GSTR-2A vs GSTR-2B Reconciliation Partywise Summary";

        string statusname = "";

        // Status codes map to labels: 1 Partly Matched, 2 Matched, 3 Not in GSTR-2A, 4 Not in
        // GSTR-2B, 5 UnMatched. Any other number leaves the heading without a status suffix.
        if (int.Parse(QueryParams["status"]) == 1)
            statusname = "Partly Matched";

        if (int.Parse(QueryParams["status"]) == 2)
            statusname = "Matched";
        if (int.Parse(QueryParams["status"]) == 5)
            statusname = "UnMatched";

        if (int.Parse(QueryParams["status"]) == 3)
            statusname = "Not in GSTR-2A";

        if (int.Parse(QueryParams["status"]) == 4)
            statusname = "Not in GSTR-2B";

        if (statusname.Trim() != "")
            reportHeading = reportHeading + " (" + statusname + ")";


        // A non-zero period appends "Month : " plus the name from Return_MonName2A2B(period); zero
        // appends "Month : All".
        if (period != 0)
        {
            clspcommon sk = new clspcommon();

            reportHeading = reportHeading + "  Month : " + Return_MonName2A2B(period);

        }
        else
            reportHeading = reportHeading + "  Month : All";

        // ColNos is the number of columns spanned by the merged rows, fills and borders. 17 covers
        // A to Q, which status 4 needs for its extra 3B Status column; status 3 uses 16 (A to P).
        int ColNos = 17;
        if (QueryParams["status"].ToString() == "3") ColNos = 16;

        decimal TaxableVal = 0;

        string inum2;

        // One sheet is added, and the sheet at index sheetno is then renamed and written, so
        // sheetno must name a sheet that exists after this Add.
        book.Worksheets.Add();
        int r = 1;
        string dr;
        dr = "A" + r.ToString();

        Coffice cl = new Coffice();
        // The first row shows the Name and GSTIN of the current sCodeNo, with "F.Y.:" followed by
        // FY and FY+1 appended to the name.
        System.Data.DataRow d = cl.GetClientDetailDro("Name", sCodeNo, 0);

        string clientname = d["Name"].ToString();
        string sgst = d["GSTIN"].ToString();

        string s1 = "F.Y.:" + FY.ToString() + "-" + Convert.ToString(FY + 1);

        clientname = clientname + " (" + s1 + ")";

        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[dr].Value = clientname + " (" + sgst + ") ";
        book.Worksheets[sheetno].Cells[dr].Font.Bold = true;
        // Row 1 is merged across all ColNos columns, while the heading in row 2 is merged across
        // columns 1 to 10 only.
        book.Worksheets[sheetno].Range[1, 1, 1, ColNos].Merge();

        r = r + 1;
        dr = "A" + r.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[dr].Value = reportHeading;
        book.Worksheets[sheetno].Cells[dr].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        r = r + 1;
        Color c2;
        Color c3;

        c2 = System.Drawing.Color.FromArgb(242, 242, 242);
        c3 = System.Drawing.ColorTranslator.FromHtml("#fce4d6");
        // With the increment above, r moves twice, so row 3 stays empty and the source banner
        // lands on row 4.
        r = r + 1;


        dr = "A" + r.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        // Status 4 lists rows absent from GSTR-2B, so the banner names GSTR-2A as the source;
        // every other status names GSTR-2B.
        if (QueryParams["status"].ToString() == "4")
        {
            book.Worksheets[sheetno].Cells[dr].Value = "As per GSTR-2A";
        }
        else
            book.Worksheets[sheetno].Cells[dr].Value = "As per GSTR-2B";
        book.Worksheets[sheetno].Cells[dr].Font.Bold = true;
        book.Worksheets[sheetno].Range[r, 1, r, ColNos].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[r, 1, r, ColNos].Merge();

        Color c4 = Color.FromArgb(47, 117, 181);
        Color c6 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
        book.Worksheets[sheetno].Range[r, 1, r, ColNos].Interior.Color = c4;
        book.Worksheets[sheetno].Range[r, 1, r, ColNos].Font.Color = Color.White;

        Color c5;
        c5 = Color.FromArgb(248, 203, 173);
        Color c7 = Color.LightYellow;

        // Widths are set through each column's row-1 cell. Columns K to N get width 0, which hides
        // the IGST, CGST, SGST and CESS amounts; they are still written and summed into column J.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(40);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);

        // Status 4 has one more trailing column (O 3B Status, P R1 Date, Q Remark) than the other
        // statuses (O R1 Date, P Remark).
        if (QueryParams["status"].ToString() == "4")
        {
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(20);
        }
        else
        {
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(20);

        }
        // Row 5 carries the column captions, and their letters must stay in step with the data
        // columns written in the loop below.
        r = r + 1;

        dr = "A" + r.ToString();
        book.Worksheets[sheetno].Cells[dr].Value = "Sr";

        dr = "B" + r.ToString();
        book.Worksheets[sheetno].Cells[dr].Value = "Period";

        dr = "C" + r.ToString();
        book.Worksheets[sheetno].Cells[dr].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[dr].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        dr = "D" + r.ToString();
        book.Worksheets[sheetno].Cells[dr].Value = "Party";

        dr = "E" + r.ToString();
        book.Worksheets[sheetno].Cells[dr].Value = "GSTIN";

        dr = "F" + r.ToString();
        book.Worksheets[sheetno].Cells[dr].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[dr].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        dr = "G" + r.ToString();
        book.Worksheets[sheetno].Cells[dr].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[dr].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        dr = "H" + r.ToString();
        book.Worksheets[sheetno].Cells[dr].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[dr].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        dr = "I" + r.ToString();
        book.Worksheets[sheetno].Cells[dr].Value = "Rate";
        book.Worksheets[sheetno].Cells[dr].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        dr = "J" + r.ToString();
        book.Worksheets[sheetno].Cells[dr].Value = "TAX";
        book.Worksheets[sheetno].Cells[dr].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        dr = "K" + r.ToString();
        book.Worksheets[sheetno].Cells[dr].Value = "IGST";
        dr = "L" + r.ToString();
        book.Worksheets[sheetno].Cells[dr].Value = "CGST";
        dr = "M" + r.ToString();
        book.Worksheets[sheetno].Cells[dr].Value = "SGST";
        dr = "N" + r.ToString();
        book.Worksheets[sheetno].Cells[dr].Value = "CESS";
        if (QueryParams["status"].ToString() == "4")
        {
            dr = "O" + r.ToString();
            book.Worksheets[sheetno].Cells[dr].Value = "3B Status";
            dr = "P" + r.ToString();
            book.Worksheets[sheetno].Cells[dr].Value = "R1 Date";
            dr = "Q" + r.ToString();
            book.Worksheets[sheetno].Cells[dr].Value = "Remark/Matching Criteria";

        }
        else
        {
            dr = "O" + r.ToString();
            book.Worksheets[sheetno].Cells[dr].Value = "R1 Date";
            dr = "P" + r.ToString();
            book.Worksheets[sheetno].Cells[dr].Value = "Remark/Matching Criteria";
        }

        book.Worksheets[sheetno].Range[r, 1, r, ColNos].Interior.Color = c4;
        book.Worksheets[sheetno].Range[r, 1, r, ColNos].Font.Color = Color.White;
        decimal fp = new decimal(0), fc = new decimal(0), dv = new decimal(0), dt = new decimal(0), totaltax = new decimal(0);
        // dr still points at the last caption written (Q or P), so only that cell is made bold
        // here.
        book.Worksheets[sheetno].Cells[dr].Font.Bold = true;
        book.Worksheets[sheetno].Range[r, 1, r, ColNos].WrapText = true;
        // The four edge borders outline the caption row as one block across the ColNos columns.
        book.Worksheets[sheetno].Cells[r, 1, r, ColNos].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[r, 1, r, ColNos].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[r, 1, r, ColNos].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[r, 1, r, ColNos].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

        r = r + 1;
        int i = 0;
        string rowPeriod;
        System.Data.DataRow[] view;
        int m1 = 0;
        string where = "";
        rowPeriod = where = "";
        view = null;

        // Party order follows the distinct ctin values of table 0, while names and invoice lines
        // are looked up in table 1.
        DataView view1 = ds.Tables[0].DefaultView;
        DataTable distinctValues = view1.ToTable(true, "ctin");
        DataRow[] view4 = null;

        int i1;
        // Table 1 columns carry a suffix naming their return: "2A" by default and "2B" for status
        // 3. For status 3 the code reads ctin2B, inum2B, period2B and the like.
        string m2A_m2B = "2A";
        if (QueryParams["status"].ToString() == "3") m2A_m2B = "2B";
        for (i1 = 0; i1 < distinctValues.Rows.Count; i1++)
        {
            PartyGst = distinctValues.Rows[i1]["ctin"].ToString();
            // The party name comes from the first table-1 row with this GSTIN; a party with no row
            // there gets an empty name.
            view4 = ds.Tables[1].Select("ctin" + m2A_m2B + "= '" + PartyGst + "'", "");
            if (view4.Length > 0)
                PartyName = view4[0]["cname" + m2A_m2B].ToString();
            else
                PartyName = "";

            // Setting RowFilter on DefaultView changes the table's shared view. Each party
            // replaces the filter, and the last one stays set after the method returns. The
            // distinct (invoice number, period) pairs each give one numbered entry.
            DataView view22 = ds.Tables[1].DefaultView;
            view22.RowFilter = "ctin" + m2A_m2B + "= '" + PartyGst + "'";
            DataTable distinctValues2 = view22.ToTable(true, "inum" + m2A_m2B, "period" + m2A_m2B);
            string inum, period2A;
            int k1;
            for (k1 = 0; k1 < distinctValues2.Rows.Count; k1++)
            {
                inum = distinctValues2.Rows[k1]["inum" + m2A_m2B].ToString();
                period2A = distinctValues2.Rows[k1]["period" + m2A_m2B].ToString();
                // The serial i counts invoice/period pairs, not sheet rows, and it is written only
                // in column A of the pair's first row.
                i = i + 1;
                dr = "A" + r.ToString();
                book.Worksheets[sheetno].Cells[dr].Value = i.ToString();
                // Amounts are reset for each pair so nothing carries over from the previous
                // invoice.
                fp = new decimal(0); fc = new decimal(0); dv = new decimal(0); dt = new decimal(0);
                TaxableVal = 0;
                // A blank period filters by invoice number and GSTIN alone, across all periods.
                // Otherwise the period is compared without quotes, so it has to be numeric.
                if (period2A.Trim() == "")
                {
                    where = "inum" + m2A_m2B + " = '" + inum + "' and ctin" + m2A_m2B + " = '" + PartyGst + "'";
                }
                else
                {
                    where = "inum" + m2A_m2B + " = '" + inum + "' and period" + m2A_m2B + " = " + period2A + " and ctin" + m2A_m2B + " = '" + PartyGst + "'";
                }
                // Each matching row is one rate line of the invoice and becomes one sheet row.
                view = ds.Tables[1].Select(where, "");
                if (view.Length > 0)
                {
                    for (m1 = 0; m1 < view.Length; m1++)
                    {
                        // The first line reuses the row that holds the serial, and each further
                        // line moves r down. For example, three rate lines starting at row 6 use
                        // rows 6, 7 and 8, and the increment after the loop leaves r at 9.
                        if (m1 > 0) r = r + 1;
                        rowPeriod = view[m1]["period" + m2A_m2B].ToString();



                        // This value is overwritten from the cess column below before it is used.
                        // The only effect that remains is that an invalid, non-blank invoice date
                        // throws here.
                        if (view[m1]["idt" + m2A_m2B].ToString().Trim() != "")
                            dt = Convert.ToDateTime(view[m1]["idt" + m2A_m2B].ToString()).Year;


                        dr = "B" + r.ToString();
                        // The month label is built from the row's own period and "source_year",
                        // not from the requested period. A blank period gives a blank label;
                        // otherwise both must parse as integers.
                        string month2A = rowPeriod.Trim() == "" ? "" : Return_MonName2A2B_ingrid(Convert.ToInt32(rowPeriod), Convert.ToInt32(view[m1]["source_year" + m2A_m2B].ToString()));

                        print_excelValueMultiplesheet(ref book, dr, month2A, 0, false, sheetno);
                        dr = "C" + r.ToString();

                        // A blank invoice number is written as a single space instead of an empty
                        // string.
                        inum2 = view[m1]["inum" + m2A_m2B].ToString();
                        if (inum2.Trim() == "")
                            inum2 = " ";
                        print_excelValueMultiplesheet(ref book, dr, inum2, 0, false, sheetno);
                        dr = "D" + r.ToString();

                        print_excelValueMultiplesheet(ref book, dr, PartyName, 0, false, sheetno);
                        dr = "E" + r.ToString();

                        print_excelValueMultiplesheet(ref book, dr, PartyGst, 0, false, sheetno);
                        dr = "F" + r.ToString();

                        // A non-blank date is parsed and written as day, three-letter month and
                        // two-digit year; a blank one is written as empty text.
                        string idt2 = view[m1]["idt" + m2A_m2B].ToString();
                        if (idt2.Trim() != "") idt2 = Convert.ToDateTime(idt2).ToString("dd-MMM-yy");
                        print_excelValueMultiplesheet(ref book, dr, idt2, 0, false, sheetno);
                        dr = "G" + r.ToString();

                        // The fourth argument to print_excelValueMultiplesheet is 0 for text
                        // columns and 1 for the amount and rate columns.
                        string dv2 = view[m1]["val" + m2A_m2B].ToString();
                        decimal fp2 = CDec(view[m1]["val" + m2A_m2B].ToString());
                        print_excelValueMultiplesheet(ref book, dr, dv2, 1, false, sheetno);
                        dr = "H" + r.ToString();

                        string dv3 = view[m1]["txval" + m2A_m2B].ToString();
                        decimal fp3 = CDec(view[m1]["txval" + m2A_m2B].ToString());
                        print_excelValueMultiplesheet(ref book, dr, dv3, 1, false, sheetno);

                        dr = "I" + r.ToString();
                        string rate = view[m1]["rate" + m2A_m2B].ToString();
                        print_excelValueMultiplesheet(ref book, dr, rate, 1, false, sheetno);

                        dr = "k" + r.ToString();
                        string dv4 = view[m1]["iamt" + m2A_m2B].ToString();
                        fp = CDec(view[m1]["iamt" + m2A_m2B].ToString());
                        print_excelValueMultiplesheet(ref book, dr, dv4, 1, false, sheetno);
                        dr = "L" + r.ToString();
                        string dv5 = view[m1]["camt" + m2A_m2B].ToString();
                        fc = CDec(view[m1]["camt" + m2A_m2B].ToString());
                        print_excelValueMultiplesheet(ref book, dr, dv5, 1, false, sheetno);
                        dr = "M" + r.ToString();
                        string dv6 = view[m1]["samt" + m2A_m2B].ToString();
                        dv = CDec(view[m1]["samt" + m2A_m2B].ToString());
                        print_excelValueMultiplesheet(ref book, dr, dv6, 1, false, sheetno);
                        dr = "N" + r.ToString();
                        string dv7 = view[m1]["csamt" + m2A_m2B].ToString();
                        dt = CDec(view[m1]["csamt" + m2A_m2B].ToString());
                        print_excelValueMultiplesheet(ref book, dr, dv7, 1, false, sheetno);
                        // Column J holds the total of the four hidden tax columns. For example,
                        // IGST 0, CGST 45, SGST 45 and cess 5 give 95.
                        totaltax = fp + fc + dv + dt;
                        dr = "J" + r.ToString();
                        string dv8 = totaltax.ToString();
                        print_excelValueMultiplesheet(ref book, dr, dv8, 1, false, sheetno);


                        // The status 4 layout puts the 3B filing status in O and shifts the R1
                        // date and remark to P and Q; other statuses start with the R1 date in O.
                        if (QueryParams["status"].ToString() == "4")
                        {
                            dr = "O" + r.ToString();
                            string v1 = get3BSTATUS(view[m1]["cfs3B" + m2A_m2B].ToString());
                            print_excelValueMultiplesheet(ref book, dr, v1, 0, false, sheetno);

                            dr = "P" + r.ToString();
                            string v2 = view[m1]["fldtr1" + m2A_m2B].ToString();
                            print_excelValueMultiplesheet(ref book, dr, v2, 0, false, sheetno);
                            dr = "Q" + r.ToString();
                            string v3 = view[m1]["remark" + m2A_m2B].ToString();
                            print_excelValueMultiplesheet(ref book, dr, v3, 0, false, sheetno);

                        }
                        else
                        {
                            dr = "O" + r.ToString();
                            string v1 = view[m1]["fldtr1" + m2A_m2B].ToString();
                            print_excelValueMultiplesheet(ref book, dr, v1, 0, false, sheetno);

                            dr = "P" + r.ToString();
                            string v2 = view[m1]["remark" + m2A_m2B].ToString();
                            print_excelValueMultiplesheet(ref book, dr, v2, 0, false, sheetno);
                        }
                        // Each written line gets the light blue fill across all ColNos columns.
                        book.Worksheets[sheetno].Range[r, 1, r, ColNos].Interior.Color = c6;

                    }
                }

                // This fills row r even when no table-1 row matched, so an entry holding only its
                // serial is still shaded; r then moves past the pair.
                book.Worksheets[sheetno].Range[r, 1, r, ColNos].Interior.Color = c6;

                r = r + 1;
            }
        }
    }
    /// <summary>
    /// Maps a 3B filing flag without regard to case: Y gives Filed, N gives Not Filed, and anything
    /// else, including an empty string, gives an empty label. The first assignment is overwritten
    /// on every path.
    /// </summary>
    private string get3BSTATUS(string Rr)
    {
        string suppTYPE = Rr;

        if (Rr.ToUpper() == "Y")
            suppTYPE = "Filed";
        else
            if (Rr.ToUpper() == "N")
            suppTYPE = "Not Filed";
        else
            suppTYPE = "";

        return suppTYPE;
    }
    /// <summary>
    /// Builds and delivers the invoice-wise report for the current request. Status, period and year
    /// must be integer strings, and statuses 1 and 2 also read matchin. The b2b result becomes the
    /// invoice sheet or CSV, and the cdn result becomes the note sheet or CSV.
    /// </summary>
    private void print_GSTR_2A2B_Recon_partywise_Format22()
    {

        // maxitemxls is the row limit for the workbook format. With 60000, a b2b table of 59,999
        // rows and a cdn table of 100 rows stay in Excel, while 60,000 rows in either table switch
        // to CSV, except for statuses 3 and 4.
        maxitemxls = 60000;
        string tnature = "";

        if (QueryParams["nature"] != null)
            tnature = QueryParams["nature"].ToString();

        // Mailing is chosen by the mere presence of sendmail in QueryParams, whatever its value.
        bool sendMail = false;
        if (QueryParams["sendmail"] != null)
            sendMail = true;
        Coffice cl = new Coffice();
        System.Data.DataRow d = cl.GetClientDetailDro("Name", sCodeNo, 0);

        string clientSupplyerName = d["Name"].ToString();
        int printpage = 1;


        int FY = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);



        IWorkbook book2 = Factory.CreateWorkbook();
        string reportHeading = "GSTR-2A vs GSTR-2B Reconciliation Summary";
        string statusname = "";
        string mstatusname = "";
        if (int.Parse(QueryParams["status"]) == 1)
            statusname = "Partly Matched";
        if (int.Parse(QueryParams["status"]) == 2)
            statusname = "Matched";
        if (int.Parse(QueryParams["status"]) == 5)
            statusname = "UnMatched";
        if (int.Parse(QueryParams["status"]) == 3)
            statusname = "Not in GSTR-2A";
        if (int.Parse(QueryParams["status"]) == 4)
            statusname = "Not in GSTR-2B";
        // Only matched and partly matched reports carry the matchin subheading: 0 means same
        // period or quarter, 1 means other periods, and other values add nothing.
        if (int.Parse(QueryParams["status"]) == 1 || int.Parse(QueryParams["status"]) == 2)
        {
            string MN = QueryParams["matchin"].ToString();
            if (MN == "0")
                mstatusname = " (Same Period/ Quarter) ";
            if (MN == "1")
                mstatusname = " (Other Periods/Quarter) ";
        }
        if (statusname.Trim() != "")
            reportHeading = reportHeading + " (" + statusname + ")";
        if (mstatusname.Trim() != "")
            reportHeading = reportHeading + " (" + mstatusname + ")";


        if (period != 0)
        {
            clspcommon sk = new clspcommon();

            reportHeading = reportHeading + "  Month : " + Return_MonName2A2B(period);

        }
        else
            reportHeading = reportHeading + "  Month : All";

        // Table 1 of each DataSet holds the detail lines, and its row count decides the output
        // format below.
        DataSet ds = Reconciliation_Summary2A2B("b2b");
        DataSet dscdn = Reconciliation_Summary2A2B("cdn");
        if (book2 != null)
        {
            

            string LogFilePath2_B = "";
            string LogFilePath2_AtXInv = "";

            if (File.Exists(LogFilePath2_B))
                File.Delete(LogFilePath2_B);

            if (ds.Tables[1].Rows.Count < maxitemxls && dscdn.Tables[1].Rows.Count < maxitemxls )
                isNewFormatPrint = false;
            else
                isNewFormatPrint = true;



            // A log left from an earlier request is removed first, and any IO error here is
            // swallowed so the report still runs.
            string LogFilePath2 = this.LogFilePath2;
            try
            {
                if (System.IO.File.Exists(LogFilePath2))
                    File.Delete(LogFilePath2);
            }
            catch
            {
            }
            WriteLogCheck("isNewFormatPrint : " + isNewFormatPrint.ToString());
            WriteLogCheck("Filter : " + QueryParams["status"].ToString());
            // For statuses 3 and 4, the invoice and note sheets are always written by the
            // Format222Detail routine as a workbook, whatever the row count.
            if (int.Parse(QueryParams["status"]) == 4 || int.Parse(QueryParams["status"]) == 3)
            {
                // isNewFormatPrint is reset so that delivery below takes the workbook branch.
                isNewFormatPrint = false;
                print_GSTR_2A2B_Recon_partywise_Format222Detail(ref book2, "invoice", 1, "b2b", ds);
                // The temporary .xls is named by session ID, so concurrent sessions use different
                // files. The book is saved and reopened from that file after each sheet, and the
                // note sheet is written into the reopened workbook at index 2.
                LogFilePath2_B = System.IO.Path.Combine(tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + ".xls");
                if (System.IO.File.Exists(LogFilePath2_B))
                    System.IO.File.Delete(LogFilePath2_B);
                book2.SaveAs(LogFilePath2_B, XlFileFormat.xlExcel8);
                book2 = Factory.OpenWorkbook(LogFilePath2_B);
                print_GSTR_2A2B_Recon_partywise_Format222Detail(ref book2, "note", 2, "cdn", dscdn);
                book2.SaveAs(LogFilePath2_B, XlFileFormat.xlExcel8);
                book2 = Factory.OpenWorkbook(LogFilePath2_B);
                
            
            }
            else
            {
                WriteLogCheck("isNewFormatPrint : " + isNewFormatPrint.ToString());
                if (isNewFormatPrint == false)
                {
                    // printpage starts at 1 and is passed by ref; one is added after the invoice
                    // sheet so the note sheet gets the next index.
                    print_GSTR_2A2B_Recon_partywise_Format22Detail(ref book2, "invoice", ref printpage, "b2b", ds);
                    LogFilePath2_B = System.IO.Path.Combine(tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + ".xls");

                    if (System.IO.File.Exists(LogFilePath2_B))
                        System.IO.File.Delete(LogFilePath2_B);
                    book2.SaveAs(LogFilePath2_B, XlFileFormat.xlExcel8);
                    printpage = printpage + 1;
                    book2 = Factory.OpenWorkbook(LogFilePath2_B);
                    print_GSTR_2A2B_Recon_partywise_Format22Detail(ref book2, "note", ref printpage, "cdn", dscdn);

                    book2.SaveAs(LogFilePath2_B, XlFileFormat.xlExcel8);
                    book2 = Factory.OpenWorkbook(LogFilePath2_B);
                }
                else
                {

                    // CSV mode writes into a folder named by client code and remote address,
                    // creates it when missing, and replaces any earlier invoice and note CSVs.
                    tempPath = Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());

                    if (System.IO.Directory.Exists(tempPath) == false)
                        System.IO.Directory.CreateDirectory(tempPath);

                    LogFilePath2_B = System.IO.Path.Combine(tempPath, sCodeNo + "_tmp_Invoice.csv");

                    if (System.IO.File.Exists(LogFilePath2_B))
                        System.IO.File.Delete(LogFilePath2_B);
                    print_GSTR_2A2B_Recon_partywise_Format22DetailCSV(ds, LogFilePath2_B);
                    WriteLogCheck(" Finish  : ");
                    LogFilePath2_AtXInv = System.IO.Path.Combine(tempPath, sCodeNo + "_tmp_note.csv");
                    if (System.IO.File.Exists(LogFilePath2_AtXInv))
                        System.IO.File.Delete(LogFilePath2_AtXInv);
                    print_GSTR_2A2B_Recon_partywise_Format22DetailCSV(dscdn, LogFilePath2_AtXInv);
                    WriteLogCheck(" Finish  : ");

                    if (sendMail == false)
                    {
                        // Without mail, a b2b result over 200,000 rows is not returned inline. The
                        // response carries "E01" and the folder path with each backslash doubled
                        // (C:\a becomes C:\\a), and Response.End stops the request.
                        if (ds.Tables[1].Rows.Count > 200000)
                        {
                            string s1 = "E01 Csv Path for Invoice and Note is " + tempPath.Replace("\\", @"\\");
                            Response.Clear();
                            Response.Write(s1);
                            Response.End();
                            return;
                        }
                        // Otherwise the invoice CSV text, prefixed with "CSV ", is ASCII-encoded
                        // and sent as Base64 as the whole response.
                        string rt = "CSV " + System.IO.File.ReadAllText(LogFilePath2_B);
                        var plainTextBytes = System.Text.Encoding.ASCII.GetBytes(rt);
                        var frdata = System.Convert.ToBase64String(plainTextBytes);


                        string rtnote = System.IO.File.ReadAllText(LogFilePath2_AtXInv);
                        var plainTextBytesatX = System.Text.Encoding.ASCII.GetBytes(rtnote);
                        var frdatatAtX = System.Convert.ToBase64String(plainTextBytesatX);
                        Response.Clear();
                        Response.Write(frdata);
                        Response.End();
                        return;
                    }

                }


            }
            // For FY n the fiscal-year text is "F.Y.:n-(n+1)", and it is used in the mail body.
            string dtablehead = "F.Y.:" + FY.ToString() + "-" + Convert.ToString(FY + 1);


            // For a direct download, the workbook holding both sheets is saved to memory. Its
            // bytes go to the hidden field and to Session as clt.xls, and the Base64 text is
            // written as the whole response.
            if (sendMail == false && isNewFormatPrint == false)
            {
                System.IO.Stream objFilestreamExcel;

                objFilestreamExcel = new MemoryStream();

                book2.SaveAs(objFilestreamExcel, XlFileFormat.xlExcel8);


                // The stream is rewound before reading so the bytes are copied from its start.
                byte[] bytesExcel = new byte[objFilestreamExcel.Length];
                objFilestreamExcel.Position = 0;

                objFilestreamExcel.Read(bytesExcel, 0, (int)objFilestreamExcel.Length);
                objFilestreamExcel.Close();




                NameValueCollection sColl = new NameValueCollection(this.Request.Params);


                hdnExcelData.Value = System.Convert.ToBase64String(bytesExcel);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";

                Session["ExcelExcel"] = bytesExcel;
                Response.Clear();

                Response.Write(hdnExcelData.Value);
                Response.End();
                return;
            }
            else if (sendMail)
            {
                string xmlPath = Server.MapPath("~/BrineVik");

                // The zip is written to a path under ~/BrineVik named per session and then read
                // back.
                string zipfilepath = System.IO.Path.Combine(xmlPath, "GSTR_2A_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + "_INVOICE.zip");
                // A zip left over from the same session is deleted before the new one is written.
                if (System.IO.File.Exists(zipfilepath))
                    System.IO.File.Delete(zipfilepath);

                
                byte[] bytesExcel = null;
                System.IO.Stream objFilestreamExcel;
                // In workbook mode the zip gets one .xls holding both sheets. In CSV mode it gets
                // the invoice CSV from disk, plus the note CSV as a second entry.
                if (isNewFormatPrint == false)
                {
                    objFilestreamExcel = new MemoryStream();
                    book2.SaveAs(objFilestreamExcel, XlFileFormat.xlExcel8);


                    bytesExcel = new byte[objFilestreamExcel.Length];
                    objFilestreamExcel.Position = 0;

                    objFilestreamExcel.Read(bytesExcel, 0, (int)objFilestreamExcel.Length);
                    objFilestreamExcel.Close();
                }
                else
                {

                    bytesExcel = System.IO.File.ReadAllBytes(LogFilePath2_B);

                }

                byte[] data = new byte[4096];

                MemoryStream ms = new MemoryStream();

                ZipOutputStream zipOut = new ZipOutputStream(ms);

                // Level 9 is the highest Deflate compression level.
                zipOut.SetLevel(9);


                System.IO.MemoryStream ret = new MemoryStream(bytesExcel);
                ret.Position = 0;
                if (isNewFormatPrint == false)
                    zipOut.PutNextEntry(new ZipEntry("GSTR_2A2B_INVOICEWISE.xls"));
                else
                    zipOut.PutNextEntry(new ZipEntry("GSTR_2A2B_INVOICEWISE.csv"));
                StreamUtils.Copy(ret, zipOut, data);
                if (isNewFormatPrint == true && LogFilePath2_AtXInv != "")
                {
                    ret = new MemoryStream(System.IO.File.ReadAllBytes(LogFilePath2_AtXInv));
                    ret.Position = 0;
                    zipOut.PutNextEntry(new ZipEntry("GSTR_2A2B_NOTEWISE.csv"));
                    StreamUtils.Copy(ret, zipOut, data);

                }

                zipOut.CloseEntry();
                // Finish writes the zip's central directory, and without it the archive cannot be
                // opened.
                zipOut.Finish(); // Finish Here
                // GetBuffer returns the stream's whole internal array, which can be longer than
                // the data. Trimming Capacity to Length first makes the buffer hold exactly the
                // zip bytes.
                ms.Capacity = (int)ms.Length;
                ms.Position = 0;
                byte[] buffer = ms.GetBuffer();
                System.IO.File.WriteAllBytes(zipfilepath, buffer);

                bytesExcel = System.IO.File.ReadAllBytes(zipfilepath);


                MailUtil mailUtil = new MailUtil(sCodeNo);

                // The subject adds the status, the subheading and the month in the same way as the
                // heading, but it adds no month text when period is 0.
                string mailCaption = getCompname(sCodeNo) + " : Please find GSTR-2A vs GSTR-2B Reconciliation Summary invoicewise";
                if (statusname.Trim() != "")
                    mailCaption = mailCaption + " (" + statusname + ")";
                if (mstatusname.Trim() != "")
                    mailCaption = mailCaption + " (" + mstatusname + ")";


                if (period != 0)
                {
                    clspcommon sk = new clspcommon();

                    mailCaption = mailCaption + "  Month : " + Return_MonName2A2B(period);

                }
                mailUtil.Subject = mailCaption;
                mailUtil.Header = "Dear Sir/Madam,";
                string strBody = " Please Check " + reportHeading + " " + dtablehead ;
                mailUtil.Body = strBody;
                mailUtil.Footer = "By BrineVik";
                    
                // The zip read back from disk is attached, and the MailUtil is stored in Session
                // under Co_Mail before Redirect is called.
                mailUtil.AddFile(bytesExcel, "GSTR2A2B_ReconciliationSummaryinvoicewise.zip");
                mailUtil.MailFrom = "BrineVik";

                Session["Co_Mail"] = mailUtil;
                mailUtil.Redirect("~/BrineVik/GSTR1/GSTR2A-2B.htm?0.19039187155441356", "~/BrineVik/GSTR1/GSTR2A-2B.htm?0.19039187155441356", -1, "");


            }
        }
    }
}
