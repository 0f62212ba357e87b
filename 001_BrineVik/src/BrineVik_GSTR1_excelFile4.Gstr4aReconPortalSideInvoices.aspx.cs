/*
 * Builds GSTR-4A reconciliation exports for one client, either as worksheets added to a
 * NativeExcel workbook or as a comma-separated file. All three builders read year, period and
 * filter from queryParams and fetch the client name through Coffice with sCodeNo. Each then writes
 * a client and financial-year line, a report title line and a column heading line ahead of the
 * data. The party-wise sheet pastes ds.Tables[1] in one block and then renumbers its rows. The CSV
 * builder creates the file first and then appends every line through write_csvfile. The
 * record-wise sheet loads its own DataSet and writes one row for each distinct invid and period
 * pair, taken from 'gstn' source rows.
 */
using System;
using System.Data;
using System.Web.SessionState;
using System.Data.OleDb;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Text;
using EvraNia;
using System.Web;
using GstReporting;
using QRCodeEncoderLib;
using System.Collections.Generic;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Adds a sheet named after type and puts the client title in row 1, the report title in row 2
    /// and headings in row 3. It then pastes ds.Tables[1] from row 4. year, period and filter must
    /// parse as integers or int.Parse throws. All writes go to Worksheets[sheetno], so the caller's
    /// index must point at the sheet meant for this report.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise4a_Details(ref NativeExcel.IWorkbook book, int sheetno, string type, string nature, DataSet ds)
    {

        int year = int.Parse(queryParams["year"]);
        int period = int.Parse(queryParams["period"]);

        string title = "GSTR-4A Reconciliation Summary (As per GSTR-4A)";

        string title1 = "";
        // Filter codes map to labels: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in GSTR-4A,
        // 4 Not in Records. Any other number leaves title1 empty, so no suffix is added.
        if (int.Parse(queryParams["filter"]) == 1) title1 = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) title1 = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) title1 = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) title1 = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) title1 = "Not in Records";

        // For example, filter=2 gives "GSTR-4A Reconciliation Summary (As per GSTR-4A) (Matched)".
        if (title1.Trim() != "") title = title + " (" + title1 + ")";

        // A period of 0 is labelled All. Here a non-zero period is turned into text by
        // Return_QuarterNameSalesSum, while the CSV and record-wise builders use Return_MonName.
        if (period != 0) title = title + "  Month : " + Return_QuarterNameSalesSum(period); else title += "  Month : All";

        int periodRconcile = 0;
        // periodRcon is optional, and when absent it stays 0 and adds nothing. Only 1 and 2 add a
        // reconcile phrase; other values are ignored.
        if (queryParams["periodRcon"] != null) periodRconcile = int.Parse(queryParams["periodRcon"]);
        if (periodRconcile == 1) title += "  Reconcile in : Same Period ";
        else if (periodRconcile == 2) title += "  Reconcile in : Different Period ";

        // There are 18 columns, A to R, matching the headings written below. The merge, fill and
        // border ranges all use this count.
        int cntCol = 18;

        book.Worksheets.Add();


        string ColRng = "A1";

        Coffice myCoffice = new Coffice();
        // The client row is looked up by sCodeNo. Row 1 shows the name plus the financial year,
        // for example year 2019 gives "(F.Y.:2019-2020)".
        DataRow drClient = myCoffice.GetClientDetailDro("Name", sCodeNo, 0);

        string tit1 = drClient["Name"].ToString();
        string titf2 = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

        tit1 = tit1 + " (" + titf2 + ")";

        book.Worksheets[sheetno].Name = type;

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[ColRng].Value = tit1;
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        // Row 1 is merged over columns 1 to 11 only, while the title in row 2 spans all cntCol
        // columns.
        book.Worksheets[sheetno].Range[1, 1, 1, 11].Merge();

        ColRng = "A2";

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[ColRng].Value = title;
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;

        // Row2 tracks the current row. After the increment below it is 3, the heading row, and
        // data starts at Row2 + 1.
        int Row2 = 2;



        book.Worksheets[sheetno].Range[Row2, 1, Row2, cntCol].Merge();
        book.Worksheets[sheetno].Cells[Row2, 1, Row2, cntCol].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        Row2++;


        // A width set on a row 1 cell applies to the whole column. The order A to R follows the
        // heading layout.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(30);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(9);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(9);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(20);

        ColRng = "A" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "sno";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;

        ColRng = "B" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "Supplier Name";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;

        ColRng = "C" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "GSTIN";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        ColRng = "D" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "Get in period";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;

        ColRng = "E" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "Reconcile in period";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        ColRng = "F" + Row2.ToString();
        if (type == "invoice") book.Worksheets[sheetno].Cells[ColRng].Value = "Invoice No"; else book.Worksheets[sheetno].Cells[ColRng].Value = "Note No";


        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        ColRng = "G" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "State";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        ColRng = "H" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "POS";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        ColRng = "I" + Row2.ToString();
        if (type == "invoice") book.Worksheets[sheetno].Cells[ColRng].Value = "Invoice Date"; else book.Worksheets[sheetno].Cells[ColRng].Value = "Note Date";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        ColRng = "J" + Row2.ToString();
        if (type == "invoice") book.Worksheets[sheetno].Cells[ColRng].Value = "Invoice Value"; else book.Worksheets[sheetno].Cells[ColRng].Value = "Note Value";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        ColRng = "K" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "Taxable Value";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        ColRng = "L" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "IGST";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        ColRng = "M" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "CGST";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        ColRng = "N" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "SGST";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        ColRng = "O" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "CESS";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        ColRng = "P" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "CFS";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        ColRng = "Q" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "RC";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        ColRng = "R" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "Remark/Matching Criteria";

        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;

        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;


        //------------


        book.Worksheets[sheetno].Range[Row2, 1, Row2, cntCol].WrapText = true;
        // ColHeadingGrid is the shared heading colour, also used by the record-wise sheet.
        book.Worksheets[sheetno].Range[Row2, 1, Row2, cntCol].Interior.Color = ColHeadingGrid;



        // All four outer edges of the heading row get a continuous border, which boxes the
        // headings as one band.
        book.Worksheets[sheetno].Cells[Row2, 1, Row2, cntCol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Row2, 1, Row2, cntCol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Row2, 1, Row2, cntCol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Row2, 1, Row2, cntCol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Freezing at row 3 keeps the title and headings visible while the data scrolls.
        book.Worksheets[sheetno].SplitRow = Row2;
        book.Worksheets[sheetno].FreezePanes = true;


        //------------
        DataTable ledData = ds.Tables[1];

        // swperiod and row are removed from the caller's DataTable itself, so the change persists
        // in ds after this call. The remaining columns are pasted by position and must line up
        // with headings A to R.
        if (ledData.Columns.Contains("swperiod"))
        {
            ledData.Columns.Remove("swperiod");
            ledData.AcceptChanges();
        }

        if (ledData.Columns.Contains("row"))
        {
            ledData.Columns.Remove("row");
            ledData.AcceptChanges();
        }


        // The target range covers rows 4 to Rows.Count + 3 and columns 1 to Columns.Count of the
        // trimmed table.
        book.Worksheets[sheetno].Range[1 + Row2, 1, ledData.Rows.Count + Row2, ledData.Columns.Count].SetDataTable(ledData, false);

        int l = 0;

        // Column A is renumbered over the pasted rows, counting only rows whose supplier name in B
        // is non-blank. For example, B values "X", "", "Y" get serials 1, blank, 2.
        for (int h = 1 + Row2; h < ledData.Rows.Count + Row2 + 1; h++)
        {

            ColRng = "B" + h.ToString();
            if (book.Worksheets[sheetno].Cells[ColRng].Value != null)
                if (book.Worksheets[sheetno].Cells[ColRng].Value.ToString().Trim() != "")
                {
                    l++;
                    ColRng = "A" + h.ToString();
                    book.Worksheets[sheetno].Cells[ColRng].Value = l.ToString();
                }

                else
                {
                    ColRng = "A" + h.ToString();
                    book.Worksheets[sheetno].Cells[ColRng].Value = "";
                }
            else
            {
                ColRng = "A" + h.ToString();
                book.Worksheets[sheetno].Cells[ColRng].Value = "";
            }

            ColRng = "J" + h.ToString();
            // Only a J value whose text is exactly "0" is blanked. A value such as "0.00" stays.
            if (book.Worksheets[sheetno].Cells[ColRng].Value != null && book.Worksheets[sheetno].Cells[ColRng].Value.ToString() == "0") book.Worksheets[sheetno].Cells[ColRng].Value = "";

        }

    }

    /// <summary>
    /// Appends one CSV line to mpath. Each value is wrapped in double quotes (char 34) and followed
    /// by a comma, so every line ends with a trailing comma. The file is opened and closed on each
    /// call, so lines land in call order.
    /// </summary>
    void write_csvfile(string[] xcol, string mpath)
    {
        // The second argument true opens the file in append mode. This adds after whatever the
        // caller's File.Create left instead of overwriting it.
        StreamWriter sw = new StreamWriter(mpath, true);
        string xs = "";
        for (int i = 0; i < xcol.Length; i++)
        {
            // For example, {"a","b"} becomes "a","b", with quotes around each value and a comma
            // after each.
            xs = xs + Convert.ToChar(34) + xcol[i].ToString() + Convert.ToChar(34) + ",";
        }
        sw.WriteLine(xs);
        sw.Close();
    }
    /// <summary>
    /// Writes the same report as CSV to mpath: a client line, a title line, 16 headings, then one
    /// line per row of ds.Tables[0]. Every line is padded to 16 quoted fields.
    /// </summary>
    private void print_GSTR_4A_partywise4A(string stype, string  mpath, string nature, DataSet ds)
    {
        int year = int.Parse(queryParams["year"]);
        int period = int.Parse(queryParams["period"]);

        string title = "GSTR-4A Reconciliation Summary (As per GSTR-4A)";

        string title1 = "";
        if (int.Parse(queryParams["filter"]) == 1) title1 = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) title1 = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) title1 = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) title1 = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) title1 = "Not in Records";


        if (title1.Trim() != "") title = title + " (" + title1 + ")";
 

        // Here a non-zero period is named with clspcommon.Return_MonName rather than the quarter
        // helper the party-wise sheet uses.
        if (period != 0)
        {
            clspcommon objComm = new clspcommon();
            title = title + "  Month : " + objComm.Return_MonName(period);
        }
        else title += "  Month : All";


        // 16 fields per line, matching the heading array filled below.
        int cntCol = 16;

        Coffice myCoffice = new Coffice();
        DataRow drClient = myCoffice.GetClientDetailDro("Name", sCodeNo, 0);

        string tit1 = drClient["Name"].ToString();
        string titf2 = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

        tit1 = tit1 + " (" + titf2 + ")";

        // File.Create creates or empties the file. Its stream is closed at once because it holds
        // the file exclusively, and write_csvfile could not open the file for append while it
        // stayed open.
        System.IO.FileStream fs1 = System.IO.File.Create(mpath);
        fs1.Close();


        string[] xcol = new string[cntCol];

        // xcol is reused for every line, so it is blanked first. Otherwise values from the
        // previous line would reappear in columns this line leaves empty.
        for (int i = 0; i < cntCol; ++i) xcol[i] = "";

        xcol[0] = tit1;
        write_csvfile(xcol, mpath);

        for (int i = 0; i < cntCol; ++i) xcol[i] = "";

        xcol[0] = title;
        write_csvfile(xcol, mpath);


        for (int i = 0; i < cntCol; ++i) xcol[i] = "";

        xcol[0] = "sno";
        xcol[1] = "Supplier Name";
        xcol[2] = "GSTIN";
        xcol[3] = "Period";
        xcol[4] = "Invoice No";
        xcol[5] = "State";
        xcol[6] = "Pos";
        xcol[7] = "Invoice Date";
        xcol[8] = "Invoice Value";
        xcol[9] = "Taxable Value";
        xcol[10] = "IGST";
        xcol[11] = "CGST";
        xcol[12] = "SGST";
        xcol[13] = "CESS";
        xcol[14] = "RC";
        xcol[15] = "Remark/Matching Criteria";

        write_csvfile(xcol, mpath);


        DataRow[] gstr1 = null;
        // An empty filter selects every row, sorted by GSTIN, then invoice number, then invoice
        // date.
        gstr1 = ds.Tables[0].Select("", "ctin,inum,idt");

        string xwork1 = "";
        int cntr = 0;

        for (int i = 0; i < gstr1.Length; i++)
        {


            // Clears the reused array so each data line starts blank.
            for (int j1 = 0; j1 < cntCol; j1++) xcol[j1] = "";

            cntr++;
            xcol[0] = cntr.ToString();
            xcol[1] = gstr1[i]["cname"].ToString();
            xcol[2] = gstr1[i]["ctin"].ToString();
            // The period code becomes text through getMonthshortFirstThree. The state and
            // place-of-supply codes become state names through gststatenamebygstcode.
            xcol[3] = getMonthshortFirstThree(gstr1[i]["period"].ToString());
            xcol[4] = gstr1[i]["inum"].ToString();
            xcol[5] = gststatenamebygstcode(gstr1[i]["state_cd"].ToString());
            xcol[6] = gststatenamebygstcode(gstr1[i]["pos"].ToString());
            

            xwork1 = gstr1[i]["idt"].ToString();

            // An empty date is kept empty. Otherwise it is parsed with Convert.ToDateTime under
            // the current culture and written as dd/MMM/yyyy, for example "05/Mar/2020". Text that
            // does not parse throws FormatException.
            if (xwork1.Trim() != "")
                xwork1 = Convert.ToDateTime(xwork1).ToString("dd/MMM/yyyy");
            xcol[7] = xwork1;
            xcol[8] = gstr1[i]["val"].ToString();
            xcol[9] = gstr1[i]["txval"].ToString();
            xcol[10] = gstr1[i]["iamt"].ToString();
            xcol[11] = gstr1[i]["camt"].ToString();
            xcol[12] = gstr1[i]["samt"].ToString();
            xcol[13] = gstr1[i]["csamt"].ToString();
            // The reverse-charge flag is turned into text by getYesNo.
            xcol[14] = getYesNo(gstr1[i]["rchrg"].ToString());
            xcol[15] = gstr1[i]["remark"].ToString();


            // Each row is appended as soon as it is built, so the file holds the rows in the
            // sorted order.
            write_csvfile(xcol, mpath);



        }

    }


    /// <summary>
    /// Builds a detail sheet for one supplier, taken from the ctin and cname query parameters. It
    /// fetches its own data with Reconciliation_SummaryRecordWise(stype, nature) and names the
    /// sheet stype. The sheet has 14 columns, A to N, with data from row 5.
    /// </summary>
    private void print_GSTR_4A_Recon_recordwise_Format22Detail(ref NativeExcel.IWorkbook book, string stype, int sheetno, string nature)
    {

        int year = int.Parse(queryParams["year"]);
        int period = int.Parse(queryParams["period"]);
        // ctin and cname are only used to label row 2 with the supplier name and GSTIN.
        string ctin = queryParams["ctin"].ToString();
        string cname = queryParams["cname"].ToString();

        string title = "GSTR-4A Reconciliation Summary";

        string title1 = "";
        if (int.Parse(queryParams["filter"]) == 1) title1 = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) title1 = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) title1 = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3) title1 = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) title1 = "Not in Records";

        if (title1.Trim() != "") title = title + " (" + title1 + ")";



        if (period != 0)
        {
            clspcommon objComm = new clspcommon();
            title = title + "  Month : " + objComm.Return_MonName(period);
        }
        else title += "  Month : All";

        // 14 columns, A to N, used for the heading fill, wrap and borders.
        int cntCol = 14;

        DataSet ds = Reconciliation_SummaryRecordWise(stype, nature);


        string curr_cat = "";
        string inv_no = "";


        book.Worksheets.Add();


        string ColRng = "A1";

        Coffice myCoffice = new Coffice();
        DataRow drClient = myCoffice.GetClientDetailDro("Name", sCodeNo, 0);

        string tit1 = drClient["Name"].ToString();
        string titf2 = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

        tit1 = tit1 + " (" + titf2 + ")";

        book.Worksheets[sheetno].Name = stype;

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[ColRng].Value = tit1;
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        // Row 1 is merged over all 14 columns for the client and financial-year title.
        book.Worksheets[sheetno].Range[1, 1, 1, cntCol].Merge();

        ColRng = "A2";

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[ColRng].Value = title;
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        // Row 2 is split in two: A to E hold the report title, and F to N hold the supplier name
        // and GSTIN.
        book.Worksheets[sheetno].Range[2, 1, 2, 5].Merge();


        ColRng = "F2";

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[ColRng].Value = cname + " ( " + ctin + " )";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 6, 2, 14].Merge();


        System.Drawing.Color mygreen = ColHeadingGrid;


        ColRng = "A3";

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[ColRng].Value = "As per GSTR-4A";
        book.Worksheets[sheetno].Cells[ColRng].Font.Bold = true;
        book.Worksheets[sheetno].Range[3, 1, 3, 14].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        // Row 3 is a centred band heading merged and shaded across A to N, above the column
        // headings in row 4.
        book.Worksheets[sheetno].Range[3, 1, 3, 14].Merge();


        //------

        book.Worksheets[sheetno].Range[3, 1, 3, 14].Interior.Color = mygreen;

        int Row2 = 4;


        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(4);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(PeriodWid);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(19);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(15);

        ColRng = "A" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "Sr";
        ColRng = "B" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "Period";
        ColRng = "C" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[ColRng].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        ColRng = "D" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "POS";
        ColRng = "E" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[ColRng].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        ColRng = "F" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[ColRng].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        ColRng = "G" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[ColRng].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        ColRng = "H" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "TAX";
        book.Worksheets[sheetno].Cells[ColRng].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        ColRng = "I" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "IGST";
        ColRng = "J" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "CGST";
        ColRng = "K" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "SGST";
        ColRng = "L" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "CESS";
        ColRng = "M" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "RC";
        ColRng = "N" + Row2.ToString();
        book.Worksheets[sheetno].Cells[ColRng].Value = "Remark/Matching Criteria";



        book.Worksheets[sheetno].Range[Row2, 1, Row2, cntCol].Interior.Color = mygreen;

        book.Worksheets[sheetno].Range[Row2, 1, Row2, cntCol].WrapText = true;

        book.Worksheets[sheetno].Cells[Row2, 1, Row2, cntCol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Row2, 1, Row2, cntCol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Row2, 1, Row2, cntCol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[Row2, 1, Row2, cntCol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Freezing at row 4 keeps all four title and heading rows in view.
        book.Worksheets[sheetno].SplitRow = Row2;
        book.Worksheets[sheetno].FreezePanes = true;

        // Data starts at row 5.
        Row2++;
        //------------


        decimal dd = 0;
        // These hold the IGST, CGST, SGST and CESS amounts of the current match, for the TAX total
        // in column H.
        decimal cg = dd;
        decimal sg = dd;
        decimal cs = dd;
        decimal tx = dd;


        int l = 0;

        DataRow[] foundRows = null;


        int j = 0;

        j = 0;

        // ToTable(true, ...) keeps distinct invid and period pairs. Each pair gets one sheet row
        // and a serial number, even when no 'gstn' row matches. In that case only column A is
        // filled.
        DataTable DistinctTable = ds.Tables[0].DefaultView.ToTable(true, "invid", "period");

        string fil = "";
       
        string per1 = "";

        string swperiod1 = "";

        for (int i1 = 0; i1 < DistinctTable.Rows.Count; i1++)
        {
            fil = DistinctTable.Rows[i1]["invid"].ToString();
            per1 = DistinctTable.Rows[i1]["period"].ToString();

            l++;

            ColRng = "A" + Row2.ToString();
            book.Worksheets[sheetno].Cells[ColRng].Value = l.ToString();

           


            j = 0;
            swperiod1 = "";


            // Builds the row filter with unquoted values, so invid and period must be numeric
            // text. For example, invid 12 and period 3 give "invid = 12 and period = 3and source =
            // 'gstn'".
            fil = "invid = " + fil + " and period = " + per1 + "and source = 'gstn'";


             foundRows = ds.Tables[0].Select(fil);

            // Only the first matching row, index j = 0, is printed for each pair.
            if (foundRows.Length > 0)
            {
                j = 0;

                swperiod1 = foundRows[j]["swperiod"].ToString();

                ColRng = "B" + Row2.ToString();
                // Column B holds getMonthshortFirstThree of swperiod, a comma, then source_year.
                inv_no = getMonthshortFirstThree(swperiod1) + "," + foundRows[j]["source_year"].ToString();
                // print_excelValueMultiplesheet writes the value into sheet sheetno. Text columns
                // pass 0 as the fourth argument and amount columns pass 1.
                print_excelValueMultiplesheet(ref book, ColRng, inv_no, 0, false, sheetno);

                ColRng = "C" + Row2.ToString();
                inv_no = foundRows[j]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, ColRng, inv_no, 0, false, sheetno);

                ColRng = "D" + Row2.ToString();
                curr_cat = gststatenamebygstcode(foundRows[j]["pos"].ToString());
                print_excelValueMultiplesheet(ref book, ColRng, curr_cat, 0, false, sheetno);


                ColRng = "E" + Row2.ToString();

                inv_no = foundRows[j]["idt"].ToString();
                // A non-empty date is parsed and shown as dd-MMM-yy, for example "05-Mar-20". An
                // empty date is written as empty text.
                if (inv_no.Trim() != "") inv_no = Convert.ToDateTime(inv_no).ToString("dd-MMM-yy");
                print_excelValueMultiplesheet(ref book, ColRng, inv_no, 0, false, sheetno);




                ColRng = "F" + Row2.ToString();
                inv_no = foundRows[j]["val"].ToString();
                print_excelValueMultiplesheet(ref book, ColRng, inv_no, 1, false, sheetno);

                ColRng = "G" + Row2.ToString();
                inv_no = foundRows[j]["txval"].ToString();
                print_excelValueMultiplesheet(ref book, ColRng, inv_no, 1, false, sheetno);


                ColRng = "I" + Row2.ToString();
                inv_no = foundRows[j]["iamt"].ToString();
                // CDec turns each amount into a decimal so the four parts can be summed for column
                // H.
                tx = CDec(foundRows[j]["iamt"].ToString());
                print_excelValueMultiplesheet(ref book, ColRng, inv_no, 1, false, sheetno);



                ColRng = "J" + Row2.ToString();
                inv_no = foundRows[j]["camt"].ToString();
                cg = CDec(foundRows[j]["camt"].ToString());
                print_excelValueMultiplesheet(ref book, ColRng, inv_no, 1, false, sheetno);
                ColRng = "K" + Row2.ToString();
                inv_no = foundRows[j]["samt"].ToString();
                sg = CDec(foundRows[j]["samt"].ToString());
                print_excelValueMultiplesheet(ref book, ColRng, inv_no, 1, false, sheetno);
                ColRng = "L" + Row2.ToString();
                inv_no = foundRows[j]["csamt"].ToString();
                cs = CDec(foundRows[j]["csamt"].ToString());
                print_excelValueMultiplesheet(ref book, ColRng, inv_no, 1, false, sheetno);
                // TAX is iamt + camt + samt + csamt. For example, 18.00 + 0 + 0 + 1.50 gives 19.50
                // in H.
                decimal gd = tx + cg + sg + cs;
                ColRng = "H" + Row2.ToString();
                inv_no = gd.ToString();
                print_excelValueMultiplesheet(ref book, ColRng, inv_no, 1, false, sheetno);


                ColRng = "M" + Row2.ToString();
                // The reverse-charge flag goes through getYesNo before it is written to M.
                inv_no = getYesNo(foundRows[j]["rchrg"].ToString());
                print_excelValueMultiplesheet(ref book, ColRng, inv_no, 0, false, sheetno);

                ColRng = "N" + Row2.ToString();
                inv_no = foundRows[j]["remark"].ToString();
                print_excelValueMultiplesheet(ref book, ColRng, inv_no, 0, false, sheetno);




            }


            // The row advances for every distinct pair, matched or not, so serials and rows stay
            // aligned.
            Row2++;

        }

    }
}
