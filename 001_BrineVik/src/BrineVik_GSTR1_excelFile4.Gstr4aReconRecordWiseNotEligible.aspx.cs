/*
 * Builds part of a GSTR-4A reconciliation Excel export for invoices marked as not eligible for
 * input credit, and narrows an invoice table to the manually matched invoices. The sheet method
 * reads year and period from the query string and gets its rows from getGSTR4A_notEligible. It
 * writes two title rows, then one block per distinct party: a party row, a column header row and
 * one row per invoice. The filter method gets its ids from getGSTR4A_MANUAL, and it sets the
 * page-level printExFlag to record whether a filter was applied.
 */
using System;
using System.Data;
using System.Drawing;
using EvraNia;
using GstReporting;
using NativeExcel;
using System.Web;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Writes onto the sheet at index sheetno after adding a new sheet, so the caller must pass the
    /// index that the added sheet takes. Columns A to K hold Sr, Period, Invoice No, Place of
    /// supply, Invoice Date, Invoice Value, Taxable Value, IGST, CGST, SGST and CESS.
    /// </summary>
    private void print_GSTR_4A_Recon_recordwiseDetailsNOTELIGIBLE(ref IWorkbook book, string type, int sheetno)
    {
        Color CountColColor = System.Drawing.ColorTranslator.FromHtml("#fff2cc");
        Color CreditColor = System.Drawing.ColorTranslator.FromHtml("#e2efda");

        // int.Parse throws if year or period is missing or not numeric. A period of 0 means all
        // months.
        int year = int.Parse(queryParams["year"]);
        int period = int.Parse(queryParams["period"]);
        string ctin = queryParams["ctin"].ToString();
        string Name = queryParams["cname"].ToString();
        string title = "GSTR-4A Reconciliation Summary";
        if (period != 0)
        {
            clspcommon c = new clspcommon();
            title = title + "  Month : " + c.Return_MonName(period);
        }
        else title = title + "  Month : All";
        title = title + " (Not eligible for I/C)";

        // 11 is column K, the last of the eleven columns written for each invoice, and it bounds
        // every merge, fill and border below.
        int MaxColumn = 11;

        DataTable view = getGSTR4A_notEligible();

        string str = "";
        book.Worksheets.Add();
        string headstr = "A1";
        Coffice c1 = new Coffice();
        // The client name comes from the client record for this.sCodeNo. Row 1 shows that name
        // with the financial year, for example year 2023 gives "Name (F.Y.:2023-2024)".
        DataRow dr = c1.GetClientDetailDro("Name", this.sCodeNo, 0);
        string tmp1 = dr["Name"].ToString();
        string tmp2 = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        tmp1 = tmp1 + " (" + tmp2 + ")";

        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[headstr].Value = tmp1;
        book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;
        // Only row 1 is merged across A to K. The title in row 2 stays in cell A2.
        book.Worksheets[sheetno].Range[1, 1, 1, MaxColumn].Merge();

        headstr = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[headstr].Value = title;
        book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;
        // Row numbering starts at 3 because rows 1 and 2 hold the name and the title.
        int Startrow = 3;

        // Gives distinct (ctin, cname) pairs. If one ctin appears with two names it yields two
        // blocks, and each block selects every row for that ctin.
        DataTable ctinview = view.DefaultView.ToTable(true, new string[] { "ctin", "cname" });
        for (int f1 = 0; f1 < ctinview.Rows.Count; f1++)
        {
            Name = ctinview.Rows[f1]["cname"].ToString();
            ctin = ctinview.Rows[f1]["ctin"].ToString();

            // Layout trace: for the first party, the name row is 3, the column headers are on row
            // 4 and invoices start on row 5. With two invoices they fill rows 5 and 6, row 7 is
            // left empty and the next party starts on row 8.
            headstr = "A" + Startrow.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[headstr].Value = Name + "( " + ctin + " )";
            book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;
            book.Worksheets[sheetno].Range[Startrow, 1, Startrow, MaxColumn].Merge();
            book.Worksheets[sheetno].Cells[Startrow, 1, Startrow, MaxColumn].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            Startrow++;

            // Widths are keyed on row-1 cells but apply to whole columns. They are set again for
            // each party with the same values.
            book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
            book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(PeriodWid);
            book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);//inum
            book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(12);
            book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);

            headstr = "A" + Startrow.ToString();
            book.Worksheets[sheetno].Cells[headstr].Value = "Sr";
            book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;

            headstr = "B" + Startrow.ToString();
            book.Worksheets[sheetno].Cells[headstr].Value = "Period";
            book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;

            headstr = "C" + Startrow.ToString();
            book.Worksheets[sheetno].Cells[headstr].Value = "Invoice No";
            book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;

            headstr = "D" + Startrow.ToString();
            book.Worksheets[sheetno].Cells[headstr].Value = "Place of supply";
            book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;

            headstr = "E" + Startrow.ToString();
            book.Worksheets[sheetno].Cells[headstr].Value = "Invoice Date";
            book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;

            headstr = "F" + Startrow.ToString();
            book.Worksheets[sheetno].Cells[headstr].Value = "Invoice Value ";
            book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;

            headstr = "G" + Startrow.ToString();
            book.Worksheets[sheetno].Cells[headstr].Value = "Taxable Value ";
            book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;


            headstr = "H" + Startrow.ToString();
            book.Worksheets[sheetno].Cells[headstr].Value = "IGST";
            book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;

            headstr = "I" + Startrow.ToString();
            book.Worksheets[sheetno].Cells[headstr].Value = "CGST";
            book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;

            headstr = "J" + Startrow.ToString();
            book.Worksheets[sheetno].Cells[headstr].Value = "SGST";
            book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;

            headstr = "K" + Startrow.ToString();
            book.Worksheets[sheetno].Cells[headstr].Value = "CESS";
            book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;

            headstr = "K" + Startrow.ToString();
            book.Worksheets[sheetno].Cells[headstr].Font.Bold = true;
            // Styling for the header row: wrapped text, the shared ColHeadingGrid fill, and inside
            // and outer top and bottom borders across A to K.
            book.Worksheets[sheetno].Range[Startrow, 1, Startrow, MaxColumn].WrapText = true;
            book.Worksheets[sheetno].Range[Startrow, 1, Startrow, MaxColumn].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno].Cells[Startrow, 1, Startrow, MaxColumn].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[Startrow, 1, Startrow, MaxColumn].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[Startrow, 1, Startrow, MaxColumn].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[Startrow, 1, Startrow, MaxColumn].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

            // This runs for every party, so the split that remains is at the last party's header
            // row.
            book.Worksheets[sheetno].SplitRow = Startrow;
            book.Worksheets[sheetno].FreezePanes = true;
            Startrow++;
            // The Sr number restarts at 1 for each party.
            int cnt = 0;

            // Picks this party's invoices sorted by invoice date. The ctin is placed inside single
            // quotes in the filter expression.
            DataRow[] dr1 = view.Select("ctin='" + ctin + "'", "idt,ctin");
            for (int i = 0; i < dr1.Length; i++)
            {
                cnt++;
                headstr = "A" + Startrow.ToString();
                book.Worksheets[sheetno].Cells[headstr].Value = cnt.ToString();

                headstr = "B" + Startrow.ToString();
                // Period is shown as a short month name built by getMonthshortFirstThree. Place of
                // supply is turned from a GST state code into a state name.
                str = getMonthshortFirstThree(dr1[i]["period"].ToString());
                print_excelValueMultiplesheet(ref book, headstr, str, 0, false, sheetno);

                headstr = "C" + Startrow.ToString();
                str = dr1[i]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, headstr, str, 0, false, sheetno);

                headstr = "D" + Startrow.ToString();
                str = gststatenamebygstcode(dr1[i]["pos"].ToString());
                print_excelValueMultiplesheet(ref book, headstr, str, 0, false, sheetno);

                headstr = "E" + Startrow.ToString();
                str = dr1[i]["idt"].ToString();
                // A blank date stays blank. Any other value is parsed and reformatted, for example
                // 5 April 2023 becomes "05/Apr/2023".
                if (str.Trim() != "") str = Convert.ToDateTime(str).ToString("dd/MMM/yyyy");
                print_excelValueMultiplesheet(ref book, headstr, str, 0, false, sheetno);

                headstr = "F" + Startrow.ToString();
                str = dr1[i]["val"].ToString();
                // Amount columns F to K pass 1 in the fourth argument, while the text columns B to
                // E pass 0.
                print_excelValueMultiplesheet(ref book, headstr, str, 1, false, sheetno);

                headstr = "G" + Startrow.ToString();
                str = dr1[i]["txval"].ToString();
                print_excelValueMultiplesheet(ref book, headstr, str, 1, false, sheetno);

                headstr = "H" + Startrow.ToString();
                str = dr1[i]["iamt"].ToString();
                print_excelValueMultiplesheet(ref book, headstr, str, 1, false, sheetno);
                headstr = "I" + Startrow.ToString();
                str = dr1[i]["camt"].ToString();
                print_excelValueMultiplesheet(ref book, headstr, str, 1, false, sheetno);
                headstr = "J" + Startrow.ToString();
                str = dr1[i]["samt"].ToString();
                print_excelValueMultiplesheet(ref book, headstr, str, 1, false, sheetno);
                headstr = "K" + Startrow.ToString();
                str = dr1[i]["csamt"].ToString();
                print_excelValueMultiplesheet(ref book, headstr, str, 1, false, sheetno);

                Startrow++;
            }
            // Leaves one empty row between party blocks.
            Startrow++;
        }
    }


    /// <summary>
    /// Returns the rows of dt whose invid is among the manually matched ids for the given
    /// ismarkasMatched value. It also sets printExFlag to tell the caller whether that filter was
    /// applied.
    /// </summary>
    private DataTable getMAPINVOICE(DataTable dt, string ismarkasMatched)
    {
        string invid = "";
        DataTable manualmaped = getGSTR4A_MANUAL(ismarkasMatched);
        // Joins the matchinvid values with commas and adds no comma before the first one, for
        // example ids 12 and 15 give "12,15".
        for (int i = 0; i < manualmaped.Rows.Count; i++)
        {
            if (invid.Trim() == "") invid = manualmaped.Rows[i]["matchinvid"].ToString();
            else invid = invid + "," + manualmaped.Rows[i]["matchinvid"].ToString();
        }
        // DV is dt's own DefaultView. A RowFilter set here stays on dt after the method returns.
        DataView DV = dt.DefaultView;
        if (invid.Trim() != "")
        {
            // Gives a filter such as "invid in (12,15) ". The values go in without quotes.
            DV.RowFilter = "invid in (" + invid + ") ";
            printExFlag = true;
        }
        else printExFlag = false;

        return DV.ToTable();
    }


}
