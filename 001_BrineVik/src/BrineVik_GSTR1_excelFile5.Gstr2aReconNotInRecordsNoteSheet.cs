/*
 * Adds one worksheet to an Excel workbook that lists note records (Note No, Note Date, Note Type),
 * grouped by counterparty GSTIN. It first writes two title rows and a coloured banner. The titles
 * come from query parameters (year, period, filter, pFrom, pTo) and the client's name and GSTIN. A
 * 19-column header follows. The data rows come from table 1 of the dataset, and the parties are
 * visited in the order set by table 0, sorted by cname. One running counter, Sheet_rowindex,
 * carries the current sheet row through the header steps and both nested loops. Every data cell is
 * written through print_excelValueMultiplesheet.
 */
using EvraNia;
using GstReporting;
using NativeExcel;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Writes into book.Worksheets[sheetno] after adding a worksheet, and names it stype. Table 0
    /// of ds must have ctin and cname columns. Table 1 must have ctin, cname and the GSTN-suffixed
    /// note columns read below.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format222Detail_Note(ref NativeExcel.IWorkbook book, string stype,
       int sheetno, string nature, System.Data.DataSet ds)
    {


        Color FromColor = ColorTranslator.FromHtml("#fdd1da");

        // int.Parse throws if year or period is missing or not numeric. A period of 0 makes the
        // title read "Month : All".
        int Session_Year = int.Parse(QueryParams["year"]);
        int Session_Period = int.Parse(QueryParams["period"]);

        string Temp1 = "";
        string Temp2 = "";

        string NameOfPage = "GSTR-2A Reconciliation Details";

        if (ReportId == "2B")
            NameOfPage = "GSTR-2B Reconciliation Details";

        string matching = "";

        // The filter value is parsed again for each test. Codes 1 to 5 each pick a label, and any
        // other code leaves matching empty, so no suffix is added. For example, filter=3 with
        // ReportId "2B" gives "GSTR-2B Reconciliation Details (Not in GSTR-2B)".
        if (int.Parse(QueryParams["filter"]) == 1)
            matching = "Partly Matched";

        if (int.Parse(QueryParams["filter"]) == 2)
            matching = "Matched";

        if (int.Parse(QueryParams["filter"]) == 5)
            matching = "UnMatched";

        if (int.Parse(QueryParams["filter"]) == 3)
        {
            matching = "Not in GSTR-2A";
            if (ReportId == "2B")
                matching = "Not in GSTR-2B";
        }

        if (int.Parse(QueryParams["filter"]) == 4)
            matching = "Not in Records";

        if (matching.Trim() != "")
            NameOfPage += " (" + matching + ")";


        if (Session_Period != 0)
        {
            clspcommon objc = new clspcommon();
            int fromPeriod = 0;
            int toPeriod = 0;

            // The literal text "undefined" counts as absent, which leaves the bound at 0.
            if (QueryParams["pFrom"] != null)
            {
                if (QueryParams["pFrom"].ToString() != "undefined")
                    fromPeriod = int.Parse(QueryParams["pFrom"]);
            }
            if (QueryParams["pTo"] != null)
            {
                if (QueryParams["pTo"].ToString() != "undefined")
                    toPeriod = int.Parse(QueryParams["pTo"]);
            }

            // When both bounds are 0, the title shows the single month for Session_Period.
            // Otherwise it shows a range: pFrom=4 and pTo=6 give
            // Return_MonName(4)-Return_MonName(6). If only one bound is given, the other passes 0
            // to Return_MonName.
            if (fromPeriod == 0 && toPeriod == 0)
                NameOfPage = NameOfPage + "  Month : " + objc.Return_MonName(Session_Period);
            else
                NameOfPage = NameOfPage + "  Month : " + objc.Return_MonName(fromPeriod) + "-" + objc.Return_MonName(toPeriod);
        }
        else
            NameOfPage = NameOfPage + "  Month : All";

        // 19 columns, A through S. Merges, banner colours, header fill and borders all span this
        // width.
        int Maxcols = 19;

        decimal Txval = 0;
        string Period = "";


        book.Worksheets.Add();


        int Sheet_rowindex = 1;

        string CellName = "";


        CellName = "A" + Sheet_rowindex.ToString();

        Coffice ob = new Coffice();

        // The returned row must contain Name and GSTIN columns, or the indexers below throw.
        DataRow dr = ob.GetClientDetailDro("Name", sCodeNo, 0);

        string client_Name = dr["Name"].ToString();
        string GSTIN = dr["GSTIN"].ToString();

        // A year of 2023 gives "F.Y.:2023-2024", which is appended to the client name in row 1.
        string Slabs = "F.Y.:" + Session_Year.ToString() + "-" + Convert.ToString(Session_Year + 1);
        client_Name += " (" + Slabs + ")";

        book.Worksheets[sheetno].Name = stype;

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = Convert.ToDouble(9);
        book.Worksheets[sheetno].Cells[CellName].Value = client_Name + " (" + GSTIN + ") ";
        book.Worksheets[sheetno].Cells[CellName].Font.Bold = true;

        // Row 1 is merged across all 19 columns, while the page title in row 2 is merged only
        // across the first 10.
        book.Worksheets[sheetno].Range[1, 1, 1, Maxcols].Merge();

        Sheet_rowindex++;

        CellName = "A" + Sheet_rowindex.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = Convert.ToDouble(9);
        book.Worksheets[sheetno].Cells[CellName].Value = NameOfPage;
        book.Worksheets[sheetno].Cells[CellName].Font.Bold = true;

        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

        Sheet_rowindex++;





        Color HeaderBG = Color.FromArgb(242, 242, 242);
        Color FromColor1 = ColorTranslator.FromHtml("#fce4d6");

        // This second increment leaves row 3 blank, so the banner lands on row 4.
        Sheet_rowindex++;

        CellName = "A" + Sheet_rowindex.ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = Convert.ToDouble(9);

        book.Worksheets[sheetno].Cells[CellName].Value = getAsper2a2b();
        book.Worksheets[sheetno].Cells[CellName].Font.Bold = true;
        book.Worksheets[sheetno].Range[Sheet_rowindex, 1, Sheet_rowindex, Maxcols].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        book.Worksheets[sheetno].Range[Sheet_rowindex, 1, Sheet_rowindex, Maxcols].Merge();

        Color HeadingColor = Color.FromArgb(47, 117, 181);
        Color HeadingColor1 = ColorTranslator.FromHtml("#ddebf7");
        book.Worksheets[sheetno].Range[Sheet_rowindex, 1, Sheet_rowindex, Maxcols].Interior.Color = HeadingColor;
        book.Worksheets[sheetno].Range[Sheet_rowindex, 1, Sheet_rowindex, Maxcols].Font.Color = Color.White;

        Color FromColor11 = Color.FromArgb(248, 203, 173);

        Color LightYellow = Color.LightYellow;

        // Setting the width through a row-1 cell sizes the whole column. Columns L to O get width
        // 0, which hides the IGST, CGST, SGST and CESS values still written there. Column K shows
        // their sum.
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
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(20);

        // The column header row is row 5, and data rows start at row 6.
        Sheet_rowindex++;

        CellName = "A" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "Sr";
        CellName = "B" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "Period";
        CellName = "C" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "Note No";
        book.Worksheets[sheetno].Cells[CellName].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        CellName = "D" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "POS";
        CellName = "E" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "Party";
        CellName = "F" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "GSTIN";
        CellName = "G" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "Note Date";
        book.Worksheets[sheetno].Cells[CellName].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        CellName = "H" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "Note Type";
        book.Worksheets[sheetno].Cells[CellName].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        CellName = "I" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[CellName].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        CellName = "J" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[CellName].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        CellName = "K" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "TAX";
        book.Worksheets[sheetno].Cells[CellName].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        CellName = "L" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "IGST";
        CellName = "M" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "CGST";
        CellName = "N" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "SGST";
        CellName = "O" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "CESS";

        CellName = "P" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "3B Status";
        CellName = "Q" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "R1 Date";
        CellName = "R" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "RC";

        CellName = "S" + Sheet_rowindex.ToString(); book.Worksheets[sheetno].Cells[CellName].Value = "Remark/Matching Criteria";

        book.Worksheets[sheetno].Range[Sheet_rowindex, 1, Sheet_rowindex, Maxcols].Interior.Color = HeadingColor;
        book.Worksheets[sheetno].Range[Sheet_rowindex, 1, Sheet_rowindex, Maxcols].Font.Color = Color.White;

        decimal Itxval = 0;
        decimal Ctxval = 0;
        decimal Stxval = 0;
        decimal Csxval = 0;
        decimal TtxVal = 0;

        // CellName still holds the S column of the header row here, so only that one header cell
        // is made bold.
        book.Worksheets[sheetno].Cells[CellName].Font.Bold = true;

        book.Worksheets[sheetno].Range[Sheet_rowindex, 1, Sheet_rowindex, Maxcols].WrapText = true;

        // The four edge borders outline the header range as a whole, not each header cell.
        book.Worksheets[sheetno].Cells[Sheet_rowindex, 1, Sheet_rowindex, Maxcols].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Sheet_rowindex, 1, Sheet_rowindex, Maxcols].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Sheet_rowindex, 1, Sheet_rowindex, Maxcols].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Sheet_rowindex, 1, Sheet_rowindex, Maxcols].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;


        Sheet_rowindex++;







        System.Data.DataRow[] dr2 = null;
        int retrunsheetcnt = 0;


        int i = 0;
        int j = 0;
        string qry = "";



        qry = "";
        dr2 = null;

        // Setting Sort on DefaultView changes the table's shared default view. ToTable(true,
        // "ctin") keeps distinct ctin values, in the order of each value's first appearance in the
        // cname-sorted view.
        System.Data.DataView view = ds.Tables[0].DefaultView;
        view.Sort = "cname";
        System.Data.DataTable dtUnique = view.ToTable(true, "ctin");
        System.Data.DataRow[] dr3 = null;


        for (i = 0; i < dtUnique.Rows.Count; i++)
        {
            Temp1 = dtUnique.Rows[i]["ctin"].ToString();
            // The party name comes from the first table-1 row whose ctin matches. With no match,
            // the name is an empty string and the party's rows are still printed.
            dr3 = ds.Tables[1].Select("ctin='" + Temp1 + "'", "");

            if (dr3.Length > 0)
                Temp2 = dr3[0]["cname"].ToString();
            else
                Temp2 = "";



            // The RowFilter on table 1's DefaultView is replaced on each pass, so it narrows to
            // the current GSTIN only. The distinct (invidGSTN, periodGSTN) pairs each stand for
            // one note group.
            System.Data.DataView view2 = ds.Tables[1].DefaultView;
            view2.RowFilter = "ctinGSTN='" + Temp1 + "'";

            System.Data.DataTable dtUnique2 = view2.ToTable(true, "invidGSTN", "periodGSTN");


            string invID = "";
            string idt = "";
            string swperiod = "";



            for (j = 0; j < dtUnique2.Rows.Count; j++)
            {

                invID = dtUnique2.Rows[j]["invidGSTN"].ToString();
                idt = dtUnique2.Rows[j]["periodGSTN"].ToString();

                // The serial number advances once per note group, not once per record. It is
                // written only on the group's first row, in column A.
                retrunsheetcnt++;
                CellName = "A" + Sheet_rowindex.ToString();

                book.Worksheets[sheetno].Cells[CellName].Value = retrunsheetcnt.ToString();


                decimal IGSTA = 0;
                decimal CGSTA = 0;
                decimal SGSTA = 0;
                decimal CSGSTA = 0;


                // The per-group tax variables are reset so values from the previous group never
                // carry over.
                Itxval = 0;
                Ctxval = 0;
                Stxval = 0;
                Csxval = 0;
                TtxVal = 0;
                Txval = 0;




                int bb = 0;
                qry = "";
                System.Data.DataRow[] drcnt = null;



                // invidGSTN is compared without quotes, so its value is inserted into the filter
                // as a number. The period condition is added only when periodGSTN is non-blank, so
                // a blank period matches every period for that note id.
                if (idt.Trim() == "")
                    qry = "invidGSTN = " + invID + " and ctinGSTN = '" + Temp1 + "'  ";
                else
                    qry = "invidGSTN = " + invID + " and periodGSTN = " + idt + " and ctinGSTN = '" + Temp1 + "'  ";


                // When no record matches, the row keeps only its serial number. It is still shaded
                // and advanced below.
                drcnt = ds.Tables[1].Select(qry, "");

                if (drcnt.Length > 0)
                {
                    for (bb = 0; bb < drcnt.Length; bb++)
                    {
                        // The first record shares the row that holds the serial number, and each
                        // later record moves down one row.
                        if (bb > 0)
                            Sheet_rowindex++;

                        swperiod = drcnt[bb]["swperiodGSTN"].ToString();

                        CellName = "B" + Sheet_rowindex.ToString();
                        // Period is reused as a scratch string for every cell value. Here it holds
                        // a short month name, a comma and the source year.
                        Period = getMonthshortFirstThree(swperiod) + "," + drcnt[bb]["source_yearGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, CellName, Period, 0, false, sheetno);

                        CellName = "C" + Sheet_rowindex.ToString();
                        Period = drcnt[bb]["inumGSTN"].ToString();
                        // A blank note number is replaced by a single space before it is written.
                        if (Period.Trim() == "")
                            Period = " ";

                        print_excelValueMultiplesheet(ref book, CellName, Period, 0, false, sheetno);

                        CellName = "D" + Sheet_rowindex.ToString();
                        Period = gststatenamebygstcode(drcnt[bb]["posGSTN"].ToString());

                        print_excelValueMultiplesheet(ref book, CellName, Period, 0, false, sheetno);

                        CellName = "E" + Sheet_rowindex.ToString();
                        Period = Temp2;
                        print_excelValueMultiplesheet(ref book, CellName, Period, 0, false, sheetno);

                        CellName = "F" + Sheet_rowindex.ToString();
                        Period = Temp1;
                        print_excelValueMultiplesheet(ref book, CellName, Period, 0, false, sheetno);

                        CellName = "G" + Sheet_rowindex.ToString();

                        Period = drcnt[bb]["idtGSTN"].ToString();
                        // Non-blank dates are reformatted as dd-MMM-yy, and Convert.ToDateTime
                        // throws on text it cannot parse as a date.
                        if (Period.Trim() != "")
                            Period = Convert.ToDateTime(Period).ToString("dd-MMM-yy");

                        print_excelValueMultiplesheet(ref book, CellName, Period, 0, false, sheetno);

                        CellName = "H" + Sheet_rowindex.ToString();
                        Period = GetDebitCredit(drcnt[bb]["nttyGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, CellName, Period, 0, false, sheetno);

                        CellName = "I" + Sheet_rowindex.ToString();
                        Period = drcnt[bb]["valGSTN"].ToString();
                        Txval = CDec(drcnt[bb]["valGSTN"].ToString());
                        // Amount cells pass 1 as the fourth argument, where text cells pass 0.
                        // Each amount is also converted with CDec into a decimal variable.
                        print_excelValueMultiplesheet(ref book, CellName, Period, 1, false, sheetno);

                        CellName = "J" + Sheet_rowindex.ToString();
                        Period = drcnt[bb]["txvalGSTN"].ToString();
                        Itxval = CDec(drcnt[bb]["txvalGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, CellName, Period, 1, false, sheetno);


                        CellName = "L" + Sheet_rowindex.ToString();
                        Period = drcnt[bb]["iamtGSTN"].ToString();
                        IGSTA = CDec(drcnt[bb]["iamtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, CellName, Period, 1, false, sheetno);

                        CellName = "M" + Sheet_rowindex.ToString();
                        Period = drcnt[bb]["camtGSTN"].ToString();
                        CGSTA = CDec(drcnt[bb]["camtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, CellName, Period, 1, false, sheetno);

                        CellName = "N" + Sheet_rowindex.ToString();
                        Period = drcnt[bb]["samtGSTN"].ToString();
                        SGSTA = CDec(drcnt[bb]["samtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, CellName, Period, 1, false, sheetno);

                        CellName = "O" + Sheet_rowindex.ToString();
                        Period = drcnt[bb]["csamtGSTN"].ToString();
                        CSGSTA = CDec(drcnt[bb]["csamtGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, CellName, Period, 1, false, sheetno);

                        // Column K is filled after L to O because it needs their sum. For example,
                        // IGST 0, CGST 90, SGST 90 and CESS 0 write 180 into K, while the four
                        // parts stay in the hidden columns.
                        TtxVal = IGSTA + CGSTA + SGSTA + CSGSTA;

                        CellName = "K" + Sheet_rowindex.ToString();
                        Period = TtxVal.ToString();
                        print_excelValueMultiplesheet(ref book, CellName, Period, 1, false, sheetno);

                        CellName = "P" + Sheet_rowindex.ToString();
                        // The 3B status text and the reverse-charge Yes/No come from helpers that
                        // map the raw column values.
                        Period = get3BSTATUS(drcnt[bb]["cfs3BGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, CellName, Period, 0, false, sheetno);

                        CellName = "Q" + Sheet_rowindex.ToString();
                        Period = drcnt[bb]["fldtr1GSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, CellName, Period, 0, false, sheetno);

                        CellName = "R" + Sheet_rowindex.ToString();
                        Period = getYesNo(drcnt[bb]["rchrgGSTN"].ToString());
                        print_excelValueMultiplesheet(ref book, CellName, Period, 0, false, sheetno);
                        CellName = "S" + Sheet_rowindex.ToString();
                        Period = drcnt[bb]["remarkGSTN"].ToString();
                        print_excelValueMultiplesheet(ref book, CellName, Period, 0, false, sheetno);

                        // Each record row gets the light blue fill across all 19 columns.
                        book.Worksheets[sheetno].Range[Sheet_rowindex, 1, Sheet_rowindex, 19].Interior.Color = HeadingColor1;

                    }
                }


                // After the loop, this fills the group's last row again, or the serial-only row
                // when no records matched. The increment then makes the next group start on a
                // fresh row.
                book.Worksheets[sheetno].Range[Sheet_rowindex, 1, Sheet_rowindex, 19].Interior.Color = HeadingColor1;

                Sheet_rowindex++;

            }

        }



    }
}
