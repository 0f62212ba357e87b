/*
 * Builds two worksheets of a GSTR-4A reconciliation Excel workbook from a DataSet: one laid out
 * for notes (with a debit/credit type column) and one for invoices. Each method adds a sheet and
 * writes a title block from the page's queryParams (year, period, filter) and the client name for
 * sCodeNo. It then writes a coloured banner and header row. Next it takes the distinct party
 * GSTINs of ds.Tables[0], and for each one the distinct invoice/period pairs in ds.Tables[1].
 * Every Tables[1] line of a pair goes on its own row, with a tax total. Cells are written through
 * print_excelValueMultiplesheet into book.Worksheets[sheetno], so the caller's sheetno picks the
 * sheet that is filled.
 */
#region USING DIRECTIVES
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using GSTRJson;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Linq;
using GstReporting;

using Excel;
using NativeExcel;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using co_rtfpdf;
using System.Web.Hosting;
using GstHandler;
#endregion
public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Writes the note-wise sheet in 18 columns, A to R, with Note No, Note Date and a Note Type
    /// column in H. stype becomes the tab name. ds.Tables[0] supplies party GSTINs in ctin, and
    /// ds.Tables[1] supplies the detail lines, whose column names end in GSTN.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format222Detail_Noteratewise(ref IWorkbook book, string stype, int sheetno, string nature, System.Data.DataSet ds)
    {
        Color codered1 = System.Drawing.ColorTranslator.FromHtml("#fdd1da");

        // year and period come from the page's query values. int.Parse throws if either is not a
        // whole number, so nothing is laid out without them.
        int year = int.Parse(queryParams["year"]);
        int period = int.Parse(queryParams["period"]);

        string gstin = "";
        string gstname = "";

        string heading = "GSTR-4A Reconciliation Details";
        string sfilter = "";
        // A filter of 1 to 5 picks the label added in brackets; any other value leaves sfilter
        // empty and the heading unbracketed. For example, filter 4 gives "GSTR-4A Reconciliation
        // Details (Not in Records)".
        if (int.Parse(queryParams["filter"]) == 1) sfilter = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) sfilter = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) sfilter = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) sfilter = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) sfilter = "Not in Records";
        if (sfilter.Trim() != "") heading = heading + " (" + sfilter + ")";

        // Period 0 stands for every month and prints "All". Any other period is turned into a
        // month name by Return_MonName and appended after "  Month : ".
        if (period != 0)
        {
            clspcommon clspcommon = new clspcommon();
            heading = heading + "  Month : " + clspcommon.Return_MonName(period);
        }
        else
            heading = heading + "  Month : All";

        // nCol is the width of this layout, A..R = 18. It bounds the title merge, the banner, the
        // header fill, the wrap and the header border.
        int nCol = 18;
        decimal tax = 0;
        string sRow = "";

        // A worksheet is added, but every later write goes to book.Worksheets[sheetno], so the
        // caller must pass the index of the sheet meant to receive this layout.
        book.Worksheets.Add();

        // x is the current 1-based row and only ever moves forward. Each cell address below is a
        // column letter plus x, such as "A1".
        int x = 1;

        string Col = "";
        Col = "A" + x.ToString();

        // The client name is read from the Name column of the row returned for sCodeNo and becomes
        // the title in row 1.
        EvraNia.Coffice o1 = new EvraNia.Coffice();
        DataRow compRow = o1.GetClientDetailDro("Name", sCodeNo);
        string cname = compRow["Name"].ToString();


        // The financial-year label spans year and year + 1, so a year Y prints "F.Y.:Y-Y+1" in
        // brackets after the client name.
        string fnm = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        cname = cname + " (" + fnm + ")";
        book.Worksheets[sheetno].Name = stype;

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[Col].Value = cname;
        book.Worksheets[sheetno].Cells[Col].Font.Bold = true;
        // The title row is merged over all nCol columns so it spans the full table.
        book.Worksheets[sheetno].Range[1, 1, 1, nCol].Merge();

        x += 1;
        Col = "A" + x.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[Col].Value = heading;
        book.Worksheets[sheetno].Cells[Col].Font.Bold = true;
        // The heading in row 2 is merged over columns A to J only (1..10), whatever nCol is.
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

        // This skips row 3, which stays blank; the next increment puts the banner on row 4.
        x += 1;

        Color collight1 = System.Drawing.Color.FromArgb(242, 242, 242);

        Color Headingcolor1 = System.Drawing.ColorTranslator.FromHtml("#fce4d6");

        x += 1;
        Col = "A" + x.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[Col].Value = "As per GSTR-4A";
        book.Worksheets[sheetno].Cells[Col].Font.Bold = true;
        // Row 4 holds the "As per GSTR-4A" banner, centred and merged over A..R, then filled with
        // collight and given a white font.
        book.Worksheets[sheetno].Range[x, 1, x, nCol].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Range[x, 1, x, nCol].Merge();

        Color collight = System.Drawing.Color.FromArgb(47, 117, 181);

        Color collight2 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");

        book.Worksheets[sheetno].Range[x, 1, x, nCol].Interior.Color = collight;
        book.Worksheets[sheetno].Range[x, 1, x, nCol].Font.Color = Color.White;


        Color collight3 = System.Drawing.Color.FromArgb(248, 203, 173);
        Color LightYelloColor = System.Drawing.Color.LightYellow;


        // Widths are set through row-1 cells because ColumnWidth applies to the whole column.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(4);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(40);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(12);
        // Columns M to P (IGST, CGST, SGST, CESS) get width 0. Their values are still written but
        // stay hidden; only their sum shows, in column L (TAX).
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = System.Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = System.Convert.ToDouble(20);

        // Row 5 is the header row. Its letters are hard-coded separately from the data letters
        // below, so a column moved in one place must be moved in the other.
        x += 1;
        Col = "A" + x.ToString();

        book.Worksheets[sheetno].Cells[Col].Value = "Sr";

        Col = "B" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "Period";

        Col = "C" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "Note No";
        book.Worksheets[sheetno].Cells[Col].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        Col = "D" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "POS";

        Col = "E" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "Party";

        Col = "F" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "GSTIN";

        Col = "G" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "Note Date";
        book.Worksheets[sheetno].Cells[Col].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        Col = "H" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "Note Type";
        book.Worksheets[sheetno].Cells[Col].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        Col = "I" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[Col].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        Col = "J" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[Col].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        Col = "K" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "RATE";
        book.Worksheets[sheetno].Cells[Col].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        Col = "L" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "TAX";
        book.Worksheets[sheetno].Cells[Col].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        Col = "M" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "IGST";

        Col = "N" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "CGST";

        Col = "O" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "SGST";

        Col = "P" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "CESS";

        Col = "Q" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "RC";

        Col = "R" + x.ToString();
        book.Worksheets[sheetno].Cells[Col].Value = "Remark/Matching Criteria";
        // The header row gets the same fill and white font as the banner.
        book.Worksheets[sheetno].Range[x, 1, x, nCol].Interior.Color = collight;
        book.Worksheets[sheetno].Range[x, 1, x, nCol].Font.Color = Color.White;

        decimal csamt = 0;
        decimal samt = 0;
        decimal camt = 0;
        decimal iamt = 0;

        // Col still holds the address of column R here, so only the Remark header cell is set
        // bold.
        book.Worksheets[sheetno].Cells[Col].Font.Bold = true;
        //use nCol instread of 14 else outer book broder will remain
        book.Worksheets[sheetno].Range[x, 1, x, nCol].WrapText = true;
        // Draws the four outer edges of the header range A..R. Taking nCol as the end keeps the
        // edge on the last column.
        book.Worksheets[sheetno].Cells[x, 1, x, nCol].Borders[(XlBordersIndex)XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[x, 1, x, nCol].Borders[(XlBordersIndex)XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[x, 1, x, nCol].Borders[(XlBordersIndex)XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[x, 1, x, nCol].Borders[(XlBordersIndex)XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        // Data rows start at row 6.
        x += 1;


        int i1 = 0;
        int j1 = 0;

        DataRow[] tRow1 = null;
        int id = 0;
        string swhere;
        swhere = "";
        tRow1 = null;
        // Parties come from Tables[0]. Its DefaultView is sorted by cname, and ToTable(true,
        // "ctin") keeps one row per distinct GSTIN, so each party is handled once.
        DataView view = ds.Tables[0].DefaultView;
        view.Sort = "cname";
        DataTable distinctValues = view.ToTable(true, "ctin");
        DataRow[] mRow = null;

        for (int i = 0; i < distinctValues.Rows.Count; i++)
        {
            gstin = distinctValues.Rows[i]["ctin"].ToString();
            // The party name is the cname of the first Tables[1] row whose ctin equals the GSTIN.
            // If none matches, the Party column stays empty for every line of that party.
            mRow = ds.Tables[1].Select("ctin='" + gstin + "'", "");
            if (mRow.Length > 0)
                gstname = mRow[0]["cname"].ToString();
            else
                gstname = "";
                // Despite its indentation, this statement sits outside the else and runs for every
                // GSTIN. Setting RowFilter changes the shared DefaultView of Tables[1], and the
                // filter is still on it when this method returns.
                DataView view1 = ds.Tables[1].DefaultView;
            view1.RowFilter = "ctinGSTN='" + gstin + "'";
            // This gives the distinct (invidGSTN, periodGSTN) pairs for the GSTIN. Each pair
            // becomes one numbered entry, however many lines it has.
            DataTable distinctValues1 = view1.ToTable(true, new[] { "invidGSTN", "periodGSTN" });

            string inum;
            string periodGSTN;
            string swperiodGSTN1;

                        // One pass per entry: the Sr number is written once on the entry's first
                        // row, then every matching Tables[1] line is printed below it.
                        for (j1 = 0; j1 < distinctValues1.Rows.Count; j1++)
                       {
                                inum = distinctValues1.Rows[j1]["invidGSTN"].ToString();
                                periodGSTN = distinctValues1.Rows[j1]["periodGSTN"].ToString();
                

                // id runs across all parties, so Sr numbering continues from one GSTIN to the next
                // instead of restarting.
                id++;
                Col = "A" + x.ToString();
                book.Worksheets[sheetno].Cells[Col].Value = id.ToString();


                // The four tax heads and tax are cleared per entry. Each line below assigns them
                // again before they are summed.
                samt = 0;
                camt = 0;
                iamt = 0;
                csamt = 0;
                tax = 0;
                int ii = 0;
                // invidGSTN and periodGSTN go into the expression without quotes, so they are
                // compared as numbers. When the period is blank, the condition covers only invoice
                // id and GSTIN.
                if (periodGSTN.Trim() == "")
                    swhere = "invidGSTN = " + inum + " and ctinGSTN = '" + gstin + "'";
                else
                    swhere = "invidGSTN = " + inum + " and periodGSTN = " + periodGSTN + " and ctinGSTN = '" + gstin + "'";

                // DataTable.Select queries the table itself, so the RowFilter left on the
                // DefaultView does not narrow this result. Lines come back in the table's own
                // order.
                tRow1 = ds.Tables[1].Select(swhere);
                string txst = "";
                if (tRow1.Length > 0)
                {
                    for (ii = 0; ii < tRow1.Length; ii++)
                    {
                        // The first line of an entry shares the row that holds Sr; each further
                        // line moves down one row. An entry with three rate lines therefore takes
                        // three rows, with Sr only on the first.
                        if (ii > 0)
                            x += 1;

                        string rowPeriod;
                        string ml;

                        rowPeriod = tRow1[ii]["periodGSTN"].ToString();
                        ml = tRow1[ii]["matchlevelGSTN"].ToString();
                        swperiodGSTN1 = tRow1[ii]["swperiodGSTN"].ToString();
                        //"Period"
                        Col = "B" + x.ToString();
                        // Period prints the short month name for swperiodGSTN, a comma, then
                        // source_yearGSTN.
                        txst = getMonthshortFirstThree(swperiodGSTN1)+ "," + tRow1[ii]["source_yearGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);

                        //"Inv_No"
                        Col = "C" + x.ToString();
                        txst = tRow1[ii]["inumGSTN"].ToString();
                        // A blank note number is replaced by a single space before it is written.
                        if (txst.Trim() == "")
                            txst = " ";
                        print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);

                        //POS
                        Col = "D" + x.ToString();
                        // POS shows the state name that gststatenamebygstcode returns for the
                        // posGSTN code.
                        txst = gststatenamebygstcode(tRow1[ii]["posGSTN"].ToString());
                        string pos = tRow1[ii]["posGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);


                        //Party
                        Col = "E" + x.ToString();
                        txst = gstname;
                        print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);

                        //GSTIN
                        Col = "F" + x.ToString();
                        txst = gstin;
                        print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);

                        //Inv Date
                        Col = "G" + x.ToString();
                        // Non-empty dates are parsed and reprinted as dd-MMM-yy (day, short month,
                        // two-digit year). Convert.ToDateTime throws if the text cannot be read as
                        // a date, which stops the sheet.
                        txst = tRow1[ii]["idtGSTN"].ToString();
                        if (txst.Trim() != "")
                            txst = Convert.ToDateTime(txst).ToString("dd-MMM-yy");
                        print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);

                        //Inv Type
                        Col = "H" + x.ToString();
                        // Column H holds the label GetDebitCredit returns for nttyGSTN; the
                        // invoice-wise sheet has no such column.
                        txst = GetDebitCredit(tRow1[ii]["nttyGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);


                        //"Invoice Value"
                        Col = "I" + x.ToString();
                        // Amount columns pass 1 as the fourth argument of
                        // print_excelValueMultiplesheet, while text columns pass 0.
                        txst = tRow1[ii]["valGSTN"].ToString();
                        decimal val = CDec(tRow1[ii]["valGSTN"].ToString());

                        print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);

                        //"Taxable Value"
                        Col = "J" + x.ToString();
                        txst = tRow1[ii]["txvalGSTN"].ToString();

                        decimal txval = CDec(tRow1[ii]["txvalGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);

                        //RATE
                        Col = "K" + x.ToString();
                        txst = tRow1[ii]["rateGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);

                        //IGST
                        Col = "M" + x.ToString();
                        // Each tax head is written into its hidden column and also parsed with
                        // CDec so it can be added into TAX.
                        txst = tRow1[ii]["iamtGSTN"].ToString();
                        iamt = CDec(tRow1[ii]["iamtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);
                        //CGST

                        Col = "N" + x.ToString();
                        txst = tRow1[ii]["camtGSTN"].ToString();
                        camt = CDec(tRow1[ii]["camtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);

                        //SGST
                        Col = "O" + x.ToString();
                        txst = tRow1[ii]["samtGSTN"].ToString();

                        samt = CDec(tRow1[ii]["samtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);
                        //CESS

                        Col = "P" + x.ToString();
                        txst = tRow1[ii]["csamtGSTN"].ToString();

                        csamt = CDec(tRow1[ii]["csamtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);

                        // TAX in column L is the sum of the four heads. For example, IGST 0, CGST
                        // 9, SGST 9 and CESS 0 give 18. It is written after M..P because it needs
                        // their parsed values.
                        tax = iamt + camt + samt + csamt;
                        Col = "L" + x.ToString();
                        txst = tax.ToString();
                        print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);

                        Col = "Q" + x.ToString();
                        // RC shows the text getYesNo returns for rchrgGSTN.
                        txst = getYesNo(tRow1[ii]["rchrgGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);

                        //Remark
                        Col = "R" + x.ToString();
                        txst = tRow1[ii]["remarkGSTN"].ToString();

                        print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);
                        string prelevel;
                        prelevel = tRow1[ii]["matchlevel_descGSTN"].ToString();

                        //for all column and lastly all will get dark
                        book.Worksheets[sheetno].Range[x, 1, x, 17].Interior.Color = collight2;
                    }
                }
                // The entry's last row is filled over A..R, then the row pointer moves past it so
                // the next entry starts on a fresh row. When Select finds no lines, the entry
                // keeps one row with only its Sr number and the fill.
                book.Worksheets[sheetno].Range[x, 1, x, 18].Interior.Color = collight2;
                // Moving here, not inside the line loop, keeps each entry's rows contiguous with
                // no gap between entries.
                x += 1;
            }
        }
    }

    /// <summary>
    /// Writes the invoice-wise sheet with the same flow as the note-wise one, but in 17 columns, A
    /// to Q. With no Note Type column, every column from Invoice Value onward sits one letter
    /// further left, and the headings read Invoice No and Invoice Date.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format222Detailratewise(ref IWorkbook book, string stype, int sheetno, string nature, System.Data.DataSet ds)

    {
        Color codered1 = System.Drawing.ColorTranslator.FromHtml("#fdd1da");


        // The same query values drive the title: a filter of 1 to 5 adds a bracketed label, and
        // period 0 prints "Month : All".
        int year = int.Parse(queryParams["year"]);
            int period = int.Parse(queryParams["period"]);
        

        string gstin = "";
        string gstname = "";

        string heading = "GSTR-4A Reconciliation Details";
        string sfilter = "";
        if (int.Parse(queryParams["filter"]) == 1) sfilter = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) sfilter = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) sfilter = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) sfilter = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) sfilter = "Not in Records";
        if (sfilter.Trim() != "") heading = heading + " (" + sfilter + ")";

            if (period != 0)
            {
                clspcommon clspcommon = new clspcommon();
                heading = heading + "  Month : " + clspcommon.Return_MonName(period);
            }
            else
                heading = heading + "  Month : All";

            // nCol is 17 here (A..Q), so the title, banner, header fill and header border stop at
            // column Q.
            int nCol = 17;
            decimal tax = 0;
            string sRow = "";

            // As in the note-wise sheet, the sheet that is filled is book.Worksheets[sheetno], not
            // necessarily the one just added.
            book.Worksheets.Add();

            int x = 1;

            string Col = "";
            Col = "A" + x.ToString();

            EvraNia.Coffice o1 = new EvraNia.Coffice();
            DataRow compRow = o1.GetClientDetailDro("Name", sCodeNo);
            string cname = compRow["Name"].ToString();

            string fnm = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
            cname = cname + " (" + fnm + ")";
            book.Worksheets[sheetno].Name = stype;

            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[Col].Value = cname;
            book.Worksheets[sheetno].Cells[Col].Font.Bold = true;
            book.Worksheets[sheetno].Range[1, 1, 1, nCol].Merge();

            x += 1;
            Col = "A" + x.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[Col].Value = heading;
            book.Worksheets[sheetno].Cells[Col].Font.Bold = true;
            // The heading merge stays fixed at columns A to J, as in the other layout.
            book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

            x += 1;

            Color collight1 = System.Drawing.Color.FromArgb(242, 242, 242);

        Color Headingcolor1 = System.Drawing.ColorTranslator.FromHtml("#fce4d6");

        // Row 3 is left blank, the banner goes on row 4 and the header on row 5.
        x += 1;
            Col = "A" + x.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;

            book.Worksheets[sheetno].Cells[Col].Value = "As per GSTR-4A";
            book.Worksheets[sheetno].Cells[Col].Font.Bold = true;
            book.Worksheets[sheetno].Range[x, 1, x, nCol].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Range[x, 1, x, nCol].Merge();

            Color collight = System.Drawing.Color.FromArgb(47, 117, 181);

            Color collight2 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");

        book.Worksheets[sheetno].Range[x, 1, x, nCol].Interior.Color = collight;
        book.Worksheets[sheetno].Range[x, 1, x, nCol].Font.Color = Color.White;


        Color collight3 = System.Drawing.Color.FromArgb(248, 203, 173);
        Color LightYelloColor = System.Drawing.Color.LightYellow;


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
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(12);
            // Columns L to O hold IGST, CGST, SGST and CESS, hidden by width 0. Their sum shows in
            // column K.
            book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble(0);
            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = System.Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = System.Convert.ToDouble(20);

            // These header letters must stay in step with the data letters further down, which are
            // shifted one column left of the note-wise sheet from H onward.
            x += 1;
            Col = "A" + x.ToString();

            book.Worksheets[sheetno].Cells[Col].Value = "Sr";

            Col = "B" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "Period";

            Col = "C" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "Invoice No";
            book.Worksheets[sheetno].Cells[Col].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            Col = "D" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "POS";

            Col = "E" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "Party";

            Col = "F" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "GSTIN";

            Col = "G" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[Col].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            Col = "H" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[Col].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            Col = "I" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[Col].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            Col = "J" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "RATE";
            book.Worksheets[sheetno].Cells[Col].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            Col = "K" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "TAX";
            book.Worksheets[sheetno].Cells[Col].HorizontalAlignment = XlHAlign.xlHAlignCenter;

            Col = "L" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "IGST";

            Col = "M" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "CGST";

            Col = "N" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "SGST";

            Col = "O" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "CESS";

            Col = "P" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "RC";

            Col = "Q" + x.ToString();
            book.Worksheets[sheetno].Cells[Col].Value = "Remark/Matching Criteria";
            book.Worksheets[sheetno].Range[x, 1, x, nCol].Interior.Color = collight;
            book.Worksheets[sheetno].Range[x, 1, x, nCol].Font.Color = Color.White;

            decimal csamt = 0; decimal samt = 0; decimal camt = 0; decimal iamt = 0;

            // Col still points at Q, so only the Remark header cell is set bold.
            book.Worksheets[sheetno].Cells[Col].Font.Bold = true;
            //use nCol instread of 14 else outer book broder will remain
            book.Worksheets[sheetno].Range[x, 1, x, nCol].WrapText = true;
            // Borders outline the header row over A..Q, following nCol.
            book.Worksheets[sheetno].Cells[x, 1, x, nCol].Borders[(XlBordersIndex)XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[x, 1, x, nCol].Borders[(XlBordersIndex)XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[x, 1, x, nCol].Borders[(XlBordersIndex)XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[x, 1, x, nCol].Borders[(XlBordersIndex)XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            x += 1;


            int i1 = 0;
            int j1 = 0;

      DataRow[] tRow1 = null; 
            int id = 0;
            string swhere;
            swhere = "";
            tRow1 = null;
            // Unlike the note-wise sheet, no Sort is set on the view here, so parties follow
            // whatever Sort the shared DefaultView of Tables[0] already has. ToTable(true, "ctin")
            // still gives one row per GSTIN.
            DataView view = ds.Tables[0].DefaultView;
            DataTable distinctValues = view.ToTable(true, "ctin");
            DataRow[] mRow = null;

            for (int i = 0; i < distinctValues.Rows.Count; i++)
            {
                gstin = distinctValues.Rows[i]["ctin"].ToString();
                // The party name comes from the first Tables[1] row with this ctin, or stays empty
                // when none matches.
                mRow = ds.Tables[1].Select("ctin='" + gstin + "'", "");
                if (mRow.Length > 0)
                    gstname = mRow[0]["cname"].ToString();
                else
                    gstname = "";
                // RowFilter is set on the shared DefaultView of Tables[1] and stays set after the
                // method ends. It only affects the distinct pairs taken next, not the Select
                // below.
                DataView view1 = ds.Tables[1].DefaultView;
                view1.RowFilter = "ctinGSTN='" + gstin + "'";
                // Each distinct (invidGSTN, periodGSTN) pair of the GSTIN becomes one numbered
                // entry.
                DataTable distinctValues1 = view1.ToTable(true, new[] { "invidGSTN", "periodGSTN" });

                string inum;
                string periodGSTN;
                string swperiodGSTN1;

                for (j1 = 0; j1 < distinctValues1.Rows.Count; j1++)
                {
                    inum = distinctValues1.Rows[j1]["invidGSTN"].ToString();
                    periodGSTN = distinctValues1.Rows[j1]["periodGSTN"].ToString();


                    // id runs on across parties, so Sr numbering is continuous over the whole
                    // sheet.
                    id++;
                    Col = "A" + x.ToString();
                    book.Worksheets[sheetno].Cells[Col].Value = id.ToString();


                    samt = 0;
                    camt = 0;
                    iamt = 0;
                    csamt = 0;
                    tax = 0;
                    int ii = 0;
                    // Unquoted numeric comparison on invoice id and period. A blank period drops
                    // the period test, so the match is on invoice id and GSTIN alone.
                    if (periodGSTN.Trim() == "")
                        swhere = "invidGSTN = " + inum + " and ctinGSTN = '" + gstin + "'";
                    else
                        swhere = "invidGSTN = " + inum + " and periodGSTN = " + periodGSTN + " and ctinGSTN = '" + gstin + "'";

                    // Select reads the table directly, ignoring the DefaultView filter set above.
                    tRow1 = ds.Tables[1].Select(swhere);
                    string txst = "";
                    if (tRow1.Length > 0)
                    {
                        for (ii = 0; ii < tRow1.Length; ii++)
                        {
                            // Additional lines of the same entry move down one row each; the first
                            // line shares the Sr row.
                            if (ii > 0)
                                x += 1;
                            
                            string rowPeriod;
                            string ml;

                        rowPeriod = tRow1[ii]["periodGSTN"].ToString();
                        ml= tRow1[ii]["matchlevelGSTN"].ToString();
                            swperiodGSTN1= tRow1[ii]["swperiodGSTN"].ToString();
                            //"Period"
                            Col = "B" + x.ToString();
                            txst  =  getMonthshortFirstThree(swperiodGSTN1)  + "," + tRow1[ii]["source_yearGSTN"].ToString();
                            print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);

                            //"Inv_No"
                            Col = "C" + x.ToString();
                            txst = tRow1[ii]["inumGSTN"].ToString();
                            if (txst.Trim() == "")
                                txst = " ";
                            print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);

                            //POS
                            Col = "D" + x.ToString();
                            txst = gststatenamebygstcode(tRow1[ii]["posGSTN"].ToString());
                            string pos= tRow1[ii]["posGSTN"].ToString();
                            print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);


                            //Party
                            Col = "E" + x.ToString();
                            txst = gstname;
                      print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);

                            //GSTIN
                            Col = "F" + x.ToString();
                            txst = gstin;
                            print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);

                            //Inv Date
                            Col = "G" + x.ToString();
                            txst = tRow1[ii]["idtGSTN"].ToString();
                            // Non-empty dates are reformatted as dd-MMM-yy. Text that is not a
                            // date makes Convert.ToDateTime throw.
                            if (txst.Trim() != "")
                                txst = Convert.ToDateTime(txst).ToString("dd-MMM-yy");
                            print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);


                            //"Invoice Value"
                            Col = "H" + x.ToString();
                            // Invoice Value lands in H and Taxable Value in I, one column left of
                            // their place on the note-wise sheet.
                            txst = tRow1[ii]["valGSTN"].ToString();
                            decimal val = CDec(tRow1[ii]["valGSTN"].ToString());

                            print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);

                            //"Taxable Value"
                            Col = "I" + x.ToString();
                            txst = tRow1[ii]["txvalGSTN"].ToString();

                            decimal txval =  CDec(tRow1[ii]["txvalGSTN"].ToString());
                            print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);

                            //RATE
                            Col = "J" + x.ToString();
                            txst = tRow1[ii]["rateGSTN"].ToString();
                         print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);

                            //IGST
                            Col = "L" + x.ToString();
                            txst = tRow1[ii]["iamtGSTN"].ToString();
                            iamt = CDec(tRow1[ii]["iamtGSTN"].ToString());
                       print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);
                            //CGST

                            Col = "M" + x.ToString();
                            txst = tRow1[ii]["camtGSTN"].ToString();
                            camt =  CDec(tRow1[ii]["camtGSTN"].ToString());
                       print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);

                            //SGST
                            Col = "N" + x.ToString();
                            txst = tRow1[ii]["samtGSTN"].ToString();

                            samt = CDec(tRow1[ii]["samtGSTN"].ToString());
                      print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);
                            //CESS

                            Col = "O" + x.ToString();
                        txst = tRow1[ii]["csamtGSTN"].ToString();
                            
                            csamt =  CDec(tRow1[ii]["csamtGSTN"].ToString());
                         print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);

                            // TAX in column K sums the four parsed heads. For example, IGST 18
                            // with the other three at 0 gives 18.
                            tax = iamt + camt + samt + csamt;
                            Col = "K" + x.ToString();
                            txst = tax.ToString();
                            print_excelValueMultiplesheet(ref book, Col, txst, 1, false, sheetno);

                        // RC goes to P with getYesNo's text for rchrgGSTN, and the remark goes to
                        // Q.
                        Col = "P" + x.ToString();
                        txst = getYesNo(tRow1[ii]["rchrgGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);

                        //Remark
                        Col = "Q" + x.ToString();
                            txst = tRow1[ii]["remarkGSTN"].ToString();

                        print_excelValueMultiplesheet(ref book, Col, txst, 0, false, sheetno);
                            string prelevel;
                            prelevel = tRow1[ii]["matchlevel_descGSTN"].ToString();

                            //for all column and lastly all will get dark
                            book.Worksheets[sheetno].Range[x, 1, x, 15].Interior.Color = collight2;
                        }
                    }
                        // The entry's last row is filled over A..O, then the row pointer moves on.
                        // An entry whose Select found nothing keeps a single row holding only its
                        // Sr number.
                        book.Worksheets[sheetno].Range[x, 1, x, 15].Interior.Color = collight2;
                    x += 1;
                }
            }
        }
}
