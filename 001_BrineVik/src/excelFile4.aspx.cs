/*
 * Writes GST comparison worksheets into a NativeExcel workbook and loads the reconciliation data
 * behind such reports from stored procedures. The two print methods share one layout and differ
 * only in the sheet name. Each adds a sheet, writes a company title row, a section caption row and
 * a bordered heading row, then one row per DataView entry through print_excelValueMultiplesheet.
 * The loaders read the session and queryParams, open a dataConnSQL for the requested year, and
 * call FillDataset with tilde-separated parameter names matched by position to an object array.
 * The reconciliation loaders catch every exception and return null in that case.
 */
using System;
using System.Data;
using EvraNia;
using EvraNia.CommFunctions;
using GSTExtLib;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Fills the sheet at index sheetno with the "Partially Matched" rows of dt. sheetno is not
    /// changed here, so the caller must point it at the sheet that the first call below appends. dt
    /// must contain the columns ctin, idt, inum, TxVal, iamt, camt, samt, csamt, invtype, period,
    /// cntprtyFilingDt, rchrg and cSource.
    /// </summary>
    private void print_GSTR9_compare2a_PartMatched(ref NativeExcel.IWorkbook book, ref int sheetno, string cmpname, string gstinno, int year, DataTable dt)
    {

        book.Worksheets.Add();
        int rno = 1;
        string key = "A" + rno.ToString();
        int totalCols = 13;
        // Caption written to row 2, identical in both print methods.
        string line1 = "8. Other ITC related information (A. ITC as per GSTR-2A (Table 3 & 5 thereof) (Compare Data with aA)";

        // With year 2020 this gives "F.Y.:2020-2021", which is appended to the company name for
        // the title.
        string fy = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        cmpname = cmpname + " (" + fy + ")";
        book.Worksheets[sheetno].Name = "Partially Matched";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[key].Value = cmpname + " (" + gstinno + ") ";
        book.Worksheets[sheetno].Cells[key].Font.Bold = true;
        // The title cell A1 is merged across all 13 data columns.
        book.Worksheets[sheetno].Range[1, 1, 1, totalCols].Merge();
        rno = rno + 1;

        key = "A" + rno.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[key].Value = line1;
        book.Worksheets[sheetno].Cells[key].Font.Bold = true;
        // The caption row is merged over columns 1 to 10 only, not the full totalCols width.
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();

       

        // Widths are set through row-1 cells, which sizes the whole column: 18 for GSTIN, 15 for
        // the date and number columns, 12 for the amounts and invoice type, 10 for the last four.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);

        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);


       
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(10);

        // The heading row is row 3, so data rows start at row 4.
        rno = rno + 1;

        key = "A" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "GSTIN";
        key = "B" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Invoice Date";
        key = "C" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Invoice No";
        key = "D" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Taxable value";
        key = "E" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "IGST";
        key = "F" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "CGST";
        key = "G" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "SGST";
        key = "H" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "CESS";
        key = "I" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Invoice Type";
        key = "J" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Period";
        key = "K" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Filing Date";
        key = "L" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Rev Charge";
        key = "M" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Source";

        book.Worksheets[sheetno].Range[rno, 1, rno, totalCols].Font.Bold = true;
        book.Worksheets[sheetno].Range[rno, 1, rno, totalCols].WrapText = true;
        // ColHeadingGrid is a colour member of this page class shared by both print methods.
        book.Worksheets[sheetno].Range[rno, 1, rno, totalCols].Interior.Color = ColHeadingGrid;

        // The four edge borders are drawn around the heading range A3:M3 as a whole.
        book.Worksheets[sheetno].Cells[rno, 1, rno, totalCols].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rno, 1, rno, totalCols].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rno, 1, rno, totalCols].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rno, 1, rno, totalCols].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        int i = 0;
        DataView dv = dt.DefaultView;

        string value = "";
        DataRow dr = null;

        // rno is incremented before each write, so row i of the view lands on sheet row i + 4. An
        // empty table leaves only the three header rows.
        for (i = 0; i < dv.Count; i++)
        {
            dr = dv[i].Row;
            rno = rno + 1;

            key = "A" + rno.ToString();
            value = dr["ctin"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);

            key = "B" + rno.ToString();
            value = dr["idt"].ToString();
            // A blank date is written as blank. A non-blank value that Convert.ToDateTime cannot
            // parse throws and stops the export.
            if (value.Trim() != "")
                value = Convert.ToDateTime(value).ToString("dd-MMM-yy");
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);

            key = "C" + rno.ToString();
            value = dr["inum"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);

            key = "D" + rno.ToString();
            value = dr["TxVal"].ToString();
            // The flag 1 is passed for the amount columns D to H and 0 for the text columns.
            print_excelValueMultiplesheet(ref book, key, value, 1, false, sheetno);

            key = "e" + rno.ToString();
            value = dr["iamt"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 1, false, sheetno);

            key = "f" + rno.ToString();
            value = dr["camt"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 1, false, sheetno);

            key = "g" + rno.ToString();
            value = dr["samt"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 1, false, sheetno);

            key = "h" + rno.ToString();
            value = dr["csamt"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 1, false, sheetno);

            key = "i" + rno.ToString();
            value = dr["invtype"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);

            key = "j" + rno.ToString();
            // The period number picks the calendar year. Periods 1 to 3 fall in the second year of
            // the financial year. With year 2020, period 2 gets suffix -2021 and period 7 gets
            // -2020. A non-numeric or empty period makes Convert.ToInt16 throw.
            value = getMonthshortFirstThree(dr["period"].ToString()) + "-";
            if (Convert.ToInt16(dr["period"].ToString()) >= 1 && Convert.ToInt16(dr["period"].ToString()) <= 3)
                value += Convert.ToString(year + 1);
            else
                value += year.ToString();
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);

            key = "k" + rno.ToString();
            value = dr["cntprtyFilingDt"].ToString();
            if (value.Trim() != "")
                value = Convert.ToDateTime(value).ToString("dd-MM-yy");
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);

            key = "L" + rno.ToString();
            // getYesNo turns the stored reverse-charge value into the text shown in column L.
            value = getYesNo(dr["rchrg"].ToString());
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);

            key = "M" + rno.ToString();
            value = dr["cSource"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);
        }
    }
    /// <summary>
    /// Same layout and column mapping as the partially matched sheet, written to a sheet named
    /// "Matched". The same precondition on sheetno and the same dt columns apply.
    /// </summary>
    private void print_GSTR9_compare2a_Matched(ref NativeExcel.IWorkbook book,ref int sheetno, string cmpname, string gstinno, int year, DataTable dt)
    {
        book.Worksheets.Add();
        int rno = 1;
        string key = "A" + rno.ToString();
        int totalCols = 13;
        string line1 = "8. Other ITC related information (A. ITC as per GSTR-2A (Table 3 & 5 thereof) (Compare Data with aA)";

        string fy = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        cmpname = cmpname + " (" + fy + ")";
        // The sheet name is the only functional difference from print_GSTR9_compare2a_PartMatched.
        book.Worksheets[sheetno].Name = "Matched";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[key].Value = cmpname + " (" + gstinno + ") ";
        book.Worksheets[sheetno].Cells[key].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, totalCols].Merge();
        rno = rno + 1;

        key = "A" + rno.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[key].Value = line1;
        book.Worksheets[sheetno].Cells[key].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();



        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);

        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);



        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["m1"].ColumnWidth = Convert.ToDouble(10);

        rno = rno + 1;

        key = "A" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "GSTIN";
        key = "B" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Invoice Date";
        key = "C" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Invoice No";
        key = "D" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Taxable value";
        key = "E" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "IGST";
        key = "F" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "CGST";
        key = "G" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "SGST";
        key = "h" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "CESS";
        key = "i" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Invoice Type";
        key = "j" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Period";
        key = "k" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Filing Date";
        key = "L" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Rev Charge";
        key = "M" + rno.ToString();
        book.Worksheets[sheetno].Cells[key].Value = "Source"; 
        book.Worksheets[sheetno].Range[rno, 1, rno, totalCols].Font.Bold = true;
        book.Worksheets[sheetno].Range[rno, 1, rno, totalCols].WrapText = true;
        book.Worksheets[sheetno].Range[rno, 1, rno, totalCols].Interior.Color = ColHeadingGrid;

        book.Worksheets[sheetno].Cells[rno, 1, rno, totalCols].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rno, 1, rno, totalCols].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rno, 1, rno, totalCols].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rno, 1, rno, totalCols].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        int i = 0;
        DataView dv = dt.DefaultView;

        string value = "";
        DataRow dr = null;

        // Each view row becomes one sheet row from row 4 down, in the view's current sort order.
        for (i = 0; i < dv.Count; i++)
        {
            dr = dv[i].Row;
            rno = rno + 1;

            key = "A" + rno.ToString();
            value = dr["ctin"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);

            key = "B" + rno.ToString();
            value = dr["idt"].ToString();
            if (value.Trim() != "")
                value = Convert.ToDateTime(value).ToString("dd-MMM-yy");
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);

            key = "C" + rno.ToString();
            value = dr["inum"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);

            key = "D" + rno.ToString();
            value = dr["TxVal"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 1, false, sheetno);

            key = "e" + rno.ToString();
            value = dr["iamt"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 1, false, sheetno);

            key = "f" + rno.ToString();
            value = dr["camt"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 1, false, sheetno);

            key = "g" + rno.ToString();
            value = dr["samt"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 1, false, sheetno);

            key = "H" + rno.ToString();
            value = dr["csamt"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 1, false, sheetno);

            key = "i" + rno.ToString();
            value = dr["invtype"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);

            key = "j" + rno.ToString();
            value = getMonthshortFirstThree(dr["period"].ToString()) + "-";
            // Periods 1 to 3 take year + 1, and every other period takes year, as in the partially
            // matched sheet.
            if (Convert.ToInt16(dr["period"].ToString()) >= 1 && Convert.ToInt16(dr["period"].ToString()) <= 3)
                value += Convert.ToString(year + 1);
            else
                value += year.ToString();
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);

            key = "k" + rno.ToString();
            value = dr["cntprtyFilingDt"].ToString();
            if (value.Trim() != "")
                value = Convert.ToDateTime(value).ToString("dd-MM-yy");
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);

            key = "L" + rno.ToString();
            value = getYesNo(dr["rchrg"].ToString());
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);

            key = "M" + rno.ToString();
            value = dr["cSource"].ToString();
            print_excelValueMultiplesheet(ref book, key, value, 0, false, sheetno);
        }
    }
    /// <summary>
    /// Loads the GSTR-9 comparison data for the code number held in the session. A missing
    /// GstCodeNo session value or AssYear parameter throws, because nothing here catches
    /// exceptions.
    /// </summary>
    private DataSet GetData_gstr9compare2a()
    {
        string codeno = Session["GstCodeNo"].ToString();
        // AssYear is parsed as Int16 and also chooses the year-specific connection below.
        int year = Convert.ToInt16(queryParams["AssYear"].ToString()); 

        DataSet ds = new DataSet();
        dataConnSQL dataL1 = new dataConnSQL(DB.ID, year);

        // The names in the tilde list line up by position with the object array: QryTyp 46,
        // codenoNew from the session, FormNo 9.
        ds = dataL1.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormNo",
            new object[]{
                            46,
                            codeno, 
                            9
            });
        return ds;
    }
    /// <summary>
    /// Loads the form type "4x" data for one master id and row serial number taken from the query
    /// string. Any missing parameter throws a NullReferenceException from ToString.
    /// </summary>
    private DataSet GetData_gstr9compare4x()
    {
        string codeno = Session["GstCodeNo"].ToString();
        int year = Convert.ToInt16(queryParams["AssYear"].ToString());
        string mst_id = queryParams["mst_id"].ToString();
        string rowsrno = queryParams["rowsrno"].ToString();

        DataSet ds = new DataSet();
        dataConnSQL dataL1 = new dataConnSQL(DB.ID, year);

        // QryTyp 49 selects this query in the same procedure used by GetData_gstr9compare2a, with
        // FormType, mst_id and RowSrNo as extra parameters.
        ds = dataL1.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType~@mst_id~@RowSrNo",
            new object[]{
                            49,
                            codeno, 
                            "4x",
                            mst_id, 
                            rowsrno
            });
        return ds;
    }

    /// <summary>
    /// A one-argument overload that always requests the 2A summary.
    /// </summary>
    DataTable Reconciliation_Summary(string filter)
    {
        return Reconciliation_Summary(filter, "2A");
    }

    /// <summary>
    /// Returns the 2A-versus-2B comparison rows for the given status filter, or null if any step
    /// throws.
    /// </summary>
    private DataTable Reconciliation_Summary2A2B(string filter)
    {
        DataTable dt = null;
        try
        {
            // The access is logged before the query runs, so it is recorded even when parsing or
            // the query fails afterwards.
            UserPermission.AddCodeAccessLog(8, 16, sCodeNo);
            // year and period must be integer text. A missing or bad value throws, which is
            // caught, and the method returns null.
            int year = int.Parse(queryParams["year"]);
            int period = int.Parse(queryParams["period"]);
            string dispatch = queryParams["dispatch"].ToString();
            string matchin = queryParams["matchin"].ToString();
            string procString = "usp_Gst_GSTR2A_vs_2B";
            string tableName = "GSTR2AAB";

            DataSet ds = new DataSet();
            dataConnSQL dataCon = new dataConnSQL(DB.ID, year);
            // Parameter order matches the name list: codeno, dispatch, filter_period,
            // filter_status, filter_matchin.
            ds = dataCon.FillDataset(procString,
                "@codeno~@dispatch~@filter_period~@filter_status~@filter_matchin",
                new object[] { sCodeNo, dispatch, period, filter, matchin });
            ds.DataSetName = "Resultset";
            // The first result table is renamed GSTR2AAB, and only that table is returned.
            ds.Tables[0].TableName = tableName;
            dt = ds.Tables[0];
        }
        catch (Exception)
        { }
        return dt;
    }

    /// <summary>
    /// Returns the 2A or 2B reconciliation summary for the given filter. frmno "2B" selects the 2B
    /// procedure, table name and CFSN query, and any other value uses the 2A ones. On any exception
    /// the result is null.
    /// </summary>
    private DataTable Reconciliation_Summary(string filter, string frmno)
    {
        DataTable dt = null;
        try
        {
            UserPermission.AddCodeAccessLog(8, 16, sCodeNo);
            int year = int.Parse(queryParams["year"]);
            int period = int.Parse(queryParams["period"]);
            // The default of 0 applies when impg_sez is absent from the query string.
            int impg_sez = 0; // If this option is passed then we have to do only IMport data.

            if (queryParams["impg_sez"] != null)
                impg_sez = int.Parse(queryParams["impg_sez"]);

            // ReportId is a page member, so this assignment is visible to other methods after the
            // call. Null or empty input becomes "".
            if (string.IsNullOrEmpty(queryParams["ReportId"]))
                ReportId = "";
            else
                ReportId = queryParams["ReportId"];
           
            string procString = "usp_Gst_GSTR2A_Reconciliation_Summary";
            string tableName = "GSTR2A";
            // Doubling apostrophes keeps the code number inside its quoted SQL literal, so O'B
            // becomes O''B. A null sCodeNo becomes an empty literal.
            string safeCodeNo = (sCodeNo ?? "").Replace("'", "''");
            // isnull yields 'N' when the stored flag is null.
            string qryGstr2aCFSN="select isnull(GSTR2A_cfsn,'N') from syn_cd_tbl_gst_pinfo Where codeno='"+safeCodeNo+"'";
            string qryCFSN = qryGstr2aCFSN;
            if (frmno == "2B")
            {
                procString = "usp_Gst_GSTR2B_Reconciliation_Summary";
                tableName = "GSTR2B";
                string qryGstr2BCFSN="select isnull(GSTR2B_cfsn,'N') from syn_cd_tbl_gst_pinfo Where codeno='"+safeCodeNo+"'";
                qryCFSN = qryGstr2BCFSN;
            }
            DataSet ds = new DataSet();
            dataConnSQL dataCon = new dataConnSQL(DB.ID, year);
            // The 2B procedure takes only five parameters. The ccopy parameter must be present, or
            // ToString throws and the method returns null.
            if (frmno == "2B")
                ds = dataCon.FillDataset(procString, "@action~@codeno~@period~@filter~@copy",
            new object[] { "period", sCodeNo, period, filter, queryParams["ccopy"].ToString() });
            else
            {
                // The period range defaults to 0 to 0 when either bound is missing or sent as the
                // text "undefined". Any other non-numeric text makes int.Parse throw.
                int pFrom = 0, pTo = 0;
                if (queryParams["pFrom"] != null && queryParams["pFrom"].ToString() != "undefined")
                    pFrom = int.Parse(queryParams["pFrom"]);

                if (queryParams["pTo"] != null && queryParams["pTo"].ToString() != "undefined")
                    pTo = int.Parse(queryParams["pTo"]);

                // InterPeriodOption is a page member passed through unchanged, together with the
                // period range and the import/SEZ-only flag.
                ds = dataCon.FillDataset(procString, "@action~@codeno~@period~@filter~@copy~@ReportId~@InterPeriodOption~@periodFrom~@periodTo~@ImpgSezOnly",
            new object[] { "period", sCodeNo, period, filter, queryParams["ccopy"].ToString(), ReportId, InterPeriodOption, pFrom, pTo, impg_sez });
            }
            
            // The scalar result is cast to string and compared with "Y" only when it is not null.
            object objCfsn = dataCon.ExecSclrQryText(qryCFSN);

            if(objCfsn!=null)
            {
                    var CFSN = ((string)objCfsn == "Y") ? true : false;
            }

            ds.DataSetName = "Resultset";
            // The first table is renamed GSTR2A or GSTR2B to match frmno, and it is the table
            // returned.
            ds.Tables[0].TableName = tableName;

            dt = ds.Tables[0];
        }
        catch (Exception)
        { }
        return dt;
    }

    /// <summary>
    /// Returns the 2B import reconciliation summary for the filter, or null on any exception.
    /// </summary>
    private DataTable Reconciliation_SummaryIMPG(string filter)
    {
        DataTable dt = null;
        try
        {
            UserPermission.AddCodeAccessLog(8, 16, sCodeNo);
            int year = int.Parse(queryParams["year"]);
            int period = int.Parse(queryParams["period"]);
            string procString = "usp_Gst_GSTR2BImpgReconSmry";
            DataSet ds = new DataSet();
            dataConnSQL dataCon = new dataConnSQL(DB.ID, year);
            // The copy argument is always "0" here, unlike the other summaries, which take it from
            // ccopy.
            ds = dataCon.FillDataset(procString, "@action~@codeno~@period~@filter~@copy~@InterPeriodOption",
                new object[] { "period", sCodeNo, period, filter, "0", InterPeriodOption });
            ds.DataSetName = "Resultset";
            // The second result table is returned. If the procedure yields fewer than two tables,
            // the index throws, which is caught, and the method returns null.
            dt = ds.Tables[1];
        }
        catch (Exception)
        { }
        return dt;
    }
}
