/*
 * Builds worksheets for the GSTR-1 Excel export with the NativeExcel workbook API. The method
 * shown adds one sheet: the GSTR-2A vs GSTR-2B reconciliation summary, party by party. It reads
 * its rows from Reconciliation_Summary2A2B and its filters from QueryParams. The "status"
 * parameter decides both the title and which lines are printed for each supplier. Each cell is
 * written through print_excelValueMultiplesheet, addressed by the sheet index the caller passes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia;
using System.Drawing;
using System.Data.OleDb;
using NativeExcel;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib;
using GstReporting;
using System.Data.Odbc;


public partial class BrineVik_GSTR1_excelFile6 : System.Web.UI.Page
{
    #region Declarations
    decimal[] Gntottxval = new decimal[12];
    decimal[] Gntotiamt = new decimal[12];
    decimal[] Gntotcamt = new decimal[12];
    decimal[] Gntotsamt = new decimal[12];
    decimal[] Gntotcess = new decimal[12];


    Color ColHeadingGridinner = Color.LightYellow;
    Color ColGridTotal = Color.LightGray;
    decimal[] printGrossAmt = new decimal[5];
    decimal[] printNetAmt = new decimal[5];
    string Heading2Rows = "";
    string supply_type = "in";
    int maxitemxls = 30000;

    string tempPath = System.IO.Path.GetTempPath();
    #endregion
    #region 2A vs 2B reconciliation


    string xlsxFormatpath = "";
    /// <summary>
    /// Adds a worksheet and fills it with a title block, a frozen header row, and blocks of lines
    /// for each supplier GSTIN. The sheet is named after type. Rows come from the DataSet for
    /// nature: table 1 holds the 2A and 2B lines and table 0 holds the difference lines. Writes go
    /// to Worksheets[sheetno], so the caller passes the index the newly added sheet takes.
    /// </summary>
    private void print_GSTR_2A2B_Recon_partywise_Details(ref IWorkbook book, int sheetno, string type, string nature)
    {
        Color clr1 = System.Drawing.ColorTranslator.FromHtml("#fff2cc");
        Color clr2 = System.Drawing.ColorTranslator.FromHtml("#e2efda");
        int year = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);
        DataSet ds = Reconciliation_Summary2A2B(nature);
        string fs = "";
        string MTarget = "GSTR-2A vs GSTR-2B Reconciliation Partywise Summary";
        string status1 = "";
        // The status query value is parsed on each use, and a missing or non-numeric value throws.
        // Codes 1, 2, 5, 3 and 4 add a label to the title in brackets. Any other code leaves the
        // title without one.
        if (int.Parse(QueryParams["status"]) == 1) status1 = "Partly Matched";
        if (int.Parse(QueryParams["status"]) == 2) status1 = "Matched";
        if (int.Parse(QueryParams["status"]) == 5) status1 = "UnMatched";
        if (int.Parse(QueryParams["status"]) == 3) status1 = "Not in GSTR-2A";
        if (int.Parse(QueryParams["status"]) == 4) status1 = "Not in GSTR-2B";
        if (status1.Trim() != "") MTarget = MTarget + " (" + status1 + ")";
        // A non-zero period appends the month name from Return_MonName2A2B. Period 0 means the
        // whole year and prints "Month : All".
        if (period != 0)
        {
            clspcommon cc = new clspcommon();
            MTarget = MTarget + "  Month : " + Return_MonName2A2B(period);
        }
        else
            MTarget += "  Month : All";

        int RecordIDXLColoumn = 9;
        book.Worksheets.Add();
        string cellText = "A1";
        EvraNia.Coffice cmOff = new EvraNia.Coffice();
        // Looks up the client by sCodeNo. The returned row must contain Name and GSTIN, both shown
        // in cell A1.
        DataRow drClient = cmOff.GetClientDetailDro("Name", sCodeNo, 0);
        string Client_Name = drClient["Name"].ToString();
        string Client_GSTNo = drClient["GSTIN"].ToString();
        // The financial year label is built from the year parameter. For example, 2023 gives
        // "F.Y.:2023-2024".
        string SelMnth = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        Client_Name = Client_Name + " (" + SelMnth + ")";
        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[cellText].Value = Client_Name + " (" + Client_GSTNo + ") ";
        book.Worksheets[sheetno].Cells[cellText].Font.Bold = true;
        // Row 1 is merged over columns A–K. The title row below is merged over A–I
        // (RecordIDXLColoumn = 9) and centred.
        book.Worksheets[sheetno].Range[1, 1, 1, 11].Merge();

        cellText = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[cellText].Value = MTarget;
        book.Worksheets[sheetno].Cells[cellText].Font.Bold = true;
        int rowcnt = 2;
        book.Worksheets[sheetno].Range[rowcnt, 1, rowcnt, RecordIDXLColoumn].Merge();
        book.Worksheets[sheetno].Cells[rowcnt, 1, rowcnt, RecordIDXLColoumn].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        rowcnt++;

        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(7);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(30);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(30);

        // The header row is row 3: sno, Source, Count, Supplier Name, GSTIN, three amount columns,
        // and Remark/Matching Criteria.
        cellText = "A" + rowcnt.ToString();
        book.Worksheets[sheetno].Cells[cellText].Value = "sno";
        book.Worksheets[sheetno].Cells[cellText].Font.Bold = true;

        cellText = "B" + rowcnt.ToString();
        book.Worksheets[sheetno].Cells[cellText].Value = "Source";
        book.Worksheets[sheetno].Cells[cellText].Font.Bold = true;

        cellText = "C" + rowcnt.ToString();
        book.Worksheets[sheetno].Cells[cellText].Value = "Count";
        book.Worksheets[sheetno].Cells[cellText].Font.Bold = true;

        cellText = "D" + rowcnt.ToString();
        book.Worksheets[sheetno].Cells[cellText].Value = "Supplier Name";
        book.Worksheets[sheetno].Cells[cellText].Font.Bold = true;

        cellText = "E" + rowcnt.ToString();
        book.Worksheets[sheetno].Cells[cellText].Value = "GSTIN";
        book.Worksheets[sheetno].Cells[cellText].Font.Bold = true;

        cellText = "F" + rowcnt.ToString();
        book.Worksheets[sheetno].Cells[cellText].Value = "Invoice Value";
        book.Worksheets[sheetno].Cells[cellText].Font.Bold = true;

        cellText = "G" + rowcnt.ToString();
        book.Worksheets[sheetno].Cells[cellText].Value = "Taxable Value";
        book.Worksheets[sheetno].Cells[cellText].Font.Bold = true;

        cellText = "H" + rowcnt.ToString();
        book.Worksheets[sheetno].Cells[cellText].Value = "Tax Value";
        book.Worksheets[sheetno].Cells[cellText].Font.Bold = true;

        cellText = "I" + rowcnt.ToString();
        book.Worksheets[sheetno].Cells[cellText].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[cellText].Font.Bold = true;

        book.Worksheets[sheetno].Cells[cellText].Font.Bold = true;


        book.Worksheets[sheetno].Range[rowcnt, 1, rowcnt, RecordIDXLColoumn].WrapText = true;
        book.Worksheets[sheetno].Range[rowcnt, 1, rowcnt, RecordIDXLColoumn].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[rowcnt, 1, rowcnt, RecordIDXLColoumn].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowcnt, 1, rowcnt, RecordIDXLColoumn].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowcnt, 1, rowcnt, RecordIDXLColoumn].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rowcnt, 1, rowcnt, RecordIDXLColoumn].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

        // Splitting after row 3 and freezing keeps the client line, the title and the header
        // visible while scrolling. Data starts at row 4.
        book.Worksheets[sheetno].SplitRow = rowcnt;
        book.Worksheets[sheetno].FreezePanes = true;

        rowcnt++;

        // Distinct ctin values from table 1 give one block per supplier. The order is the order in
        // which each GSTIN first appears in the table.
        DataTable dtGSTRDocType = ds.Tables[1].DefaultView.ToTable(true, new string[] { "ctin" });
        int y = 0;
        int j = 0;
        string ctin = "";
        DataRow[] dr;
        int rowvalprint = 0;
        for (j = 0; j < dtGSTRDocType.Rows.Count; j++)
        {
            ctin = dtGSTRDocType.Rows[j]["ctin"].ToString();
            // Selects this supplier's 2A rows by filter expression. Only the first match (dr[0])
            // is printed, so further 2A rows for the same GSTIN do not appear.
            dr = ds.Tables[1].Select("ctin = '" + ctin + "' and source = '2A'", "");
            rowvalprint++;
            cellText = "A" + rowcnt.ToString();
            book.Worksheets[sheetno].Cells[cellText].Value = rowvalprint.ToString();
            // Status 4 omits the 2A line. Otherwise the serial number and the "As per GSTR2A"
            // label are written even when there is no 2A row for the supplier.
            if (int.Parse(QueryParams["status"]) != 4)
            {
                cellText = "B" + rowcnt.ToString();
                book.Worksheets[sheetno].Cells[cellText].Value = "As per GSTR2A";
                if (dr.Length > 0)
                {
                    y = 0;
                    cellText = "C" + rowcnt.ToString();
                    // The count is printed with ".00" removed, so "12.00" shows as 12. The fourth
                    // argument is 1 only for the three amount columns.
                    fs = dr[y]["count"].ToString();
                    CDec(dr[y]["count"].ToString());
                    print_excelValueMultiplesheet(ref book, cellText, fs.Replace(".00", ""), 0, false, sheetno);
                    cellText = "D" + rowcnt.ToString();
                    fs = dr[y]["cname"].ToString();
                    print_excelValueMultiplesheet(ref book, cellText, fs, 0, false, sheetno);
                    cellText = "E" + rowcnt.ToString();
                    fs = dr[y]["ctin"].ToString();
                    print_excelValueMultiplesheet(ref book, cellText, fs, 0, false, sheetno);
                    cellText = "F" + rowcnt.ToString();
                    fs = dr[y]["val"].ToString();
                    print_excelValueMultiplesheet(ref book, cellText, fs, 1, false, sheetno);
                    CDec(dr[y]["val"].ToString());
                    cellText = "G" + rowcnt.ToString();
                    fs = dr[y]["txval"].ToString();
                    print_excelValueMultiplesheet(ref book, cellText, fs, 1, false, sheetno);
                    CDec(dr[y]["txval"].ToString());
                    cellText = "H" + rowcnt.ToString();
                    fs = dr[y]["tax"].ToString();
                    CDec(dr[y]["tax"].ToString());
                    print_excelValueMultiplesheet(ref book, cellText, fs, 1, false, sheetno);
                    cellText = "I" + rowcnt.ToString();
                    fs = dr[y]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, cellText, fs, 0, false, sheetno);
                    if (int.Parse(QueryParams["status"]) != 3)
                        book.Worksheets[sheetno].Range[rowcnt, 1, rowcnt, RecordIDXLColoumn-1].Interior.Color = clr1;

                    rowcnt++;
                }
                // With no matching row, the row still advances, leaving a line that holds only the
                // serial number and source label.
                if (dr.Length == 0)
                    rowcnt++;
            }
            // Status 3 omits the 2B line. Its label comes from getAsper2a2b, and the same
            // single-row rule as the 2A line applies.
            if (int.Parse(QueryParams["status"]) != 3)
            {
                dr = ds.Tables[1].Select("ctin = '" + ctin + "' and source = '2B'", "");
                cellText = "B" + rowcnt.ToString();
                book.Worksheets[sheetno].Cells[cellText].Value = getAsper2a2b();

                if (dr.Length > 0)
                {
                    y = 0;
                    cellText = "C" + rowcnt.ToString();
                    fs = dr[y]["count"].ToString();
                    CDec(dr[y]["count"].ToString());
                    print_excelValueMultiplesheet(ref book, cellText, fs.Replace(".00", ""), 0, false, sheetno);
                    cellText = "D" + rowcnt.ToString();
                    fs = dr[y]["cname"].ToString();
                    print_excelValueMultiplesheet(ref book, cellText, fs, 0, false, sheetno);
                    cellText = "E" + rowcnt.ToString();
                    fs = dr[y]["ctin"].ToString();
                    print_excelValueMultiplesheet(ref book, cellText, fs, 0, false, sheetno);
                    cellText = "F" + rowcnt.ToString();
                    fs = dr[y]["val"].ToString();
                    print_excelValueMultiplesheet(ref book, cellText, fs, 1, false, sheetno);
                    CDec(dr[y]["val"].ToString());
                    cellText = "G" + rowcnt.ToString();
                    fs = dr[y]["txval"].ToString();
                    print_excelValueMultiplesheet(ref book, cellText, fs, 1, false, sheetno);
                    CDec(dr[y]["txval"].ToString());
                    cellText = "H" + rowcnt.ToString();
                    fs = dr[y]["tax"].ToString();
                    CDec(dr[y]["tax"].ToString());
                    print_excelValueMultiplesheet(ref book, cellText, fs, 1, false, sheetno);
                    cellText = "I" + rowcnt.ToString();
                    fs = dr[y]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, cellText, fs, 0, false, sheetno);
                    if (int.Parse(QueryParams["status"]) != 4)
                        book.Worksheets[sheetno].Range[rowcnt, 1, rowcnt, RecordIDXLColoumn-1].Interior.Color = clr2;

                    rowcnt++;
                }
                if (dr.Length == 0)
                    rowcnt++;
            }

            // The Difference line is printed only when both sources are shown, so not for status 3
            // or 4. It is read from table 0's rows marked 'UR' and written in red, with blank name
            // and GSTIN cells.
            if (int.Parse(QueryParams["status"]) != 4 && int.Parse(QueryParams["status"]) != 3)
            {
                cellText = "B" + rowcnt.ToString();
                book.Worksheets[sheetno].Cells[cellText].Value = "Difference";
                book.Worksheets[sheetno].Cells[cellText].Font.Color = System.Drawing.Color.Red;
                book.Worksheets[sheetno].Cells[cellText].Font.Italic = true;
                book.Worksheets[sheetno].Cells[cellText].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignLeft;
                dr = ds.Tables[0].Select("ctin = '" + ctin + "' and source = 'UR'", "");
                if (dr.Length > 0)
                {

                    y = 0;
                    cellText = "C" + rowcnt.ToString();
                    fs = dr[y]["cnt"].ToString();
                    CDec(dr[y]["cnt"].ToString());
                    print_excelValueMultiplesheet(ref book, cellText, fs.Replace(".00", ""), 0, false, sheetno);
                    book.Worksheets[sheetno].Cells[cellText].Font.Color = System.Drawing.Color.Red;
                    cellText = "D" + rowcnt.ToString();
                    fs = "";
                    print_excelValueMultiplesheet(ref book, cellText, fs, 0, false, sheetno);
                    book.Worksheets[sheetno].Cells[cellText].Font.Color = System.Drawing.Color.Red;
                    cellText = "E" + rowcnt.ToString();
                    fs = "";
                    print_excelValueMultiplesheet(ref book, cellText, fs, 0, false, sheetno);
                    book.Worksheets[sheetno].Cells[cellText].Font.Color = System.Drawing.Color.Red;
                    cellText = "F" + rowcnt.ToString();
                    fs = dr[y]["val"].ToString();
                    print_excelValueMultiplesheet(ref book, cellText, fs, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[cellText].Font.Color = System.Drawing.Color.Red;
                    CDec(dr[y]["val"].ToString());
                    cellText = "G" + rowcnt.ToString();
                    fs = dr[y]["txval"].ToString();
                    print_excelValueMultiplesheet(ref book, cellText, fs, 1, false, sheetno);
                    CDec(dr[y]["txval"].ToString());
                    book.Worksheets[sheetno].Cells[cellText].Font.Color = System.Drawing.Color.Red;
                    cellText = "H" + rowcnt.ToString();
                    fs = dr[y]["tax"].ToString();
                    CDec(dr[y]["tax"].ToString());
                    print_excelValueMultiplesheet(ref book, cellText, fs, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[cellText].Font.Color = System.Drawing.Color.Red;
                    rowcnt++;
                }
                // Spacing for one supplier starting at row r: 2A is on r, 2B on r+1 and Difference
                // on r+2. With difference data the next supplier starts at r+5. Without it the
                // label stays on r+2 and the next supplier starts at r+4.
                rowcnt++;
            }
            // Status 3 and 4 skip both extra increments. Each supplier then takes one line with no
            // blank line between blocks.
            if (int.Parse(QueryParams["status"]) != 4 && int.Parse(QueryParams["status"]) != 3)
                rowcnt++;

        }

    }
    #endregion

}
