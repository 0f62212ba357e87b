/*
 * Builds a party-wise GSTR-2B reconciliation worksheet in a NativeExcel workbook, and fetches
 * reconciliation summary tables from stored procedures through the Reconciliation_Summary
 * overloads. The print method reads year, period and filter from QueryParams and gets its rows
 * from Reconciliation_SummaryPartyWise. It writes a company line, a title row and a frozen heading
 * row. It then writes one block of rows per distinct GSTIN, taken from the "soft", "gstn" and
 * "unmatch" sources, and the filter value decides which of those rows appear. The summary
 * overloads open a dataConnSQL for the year, pass the code number and period to the procedure,
 * name the result tables, and return null if anything inside their try block throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvraNia;
using EvraNia.CommFunctions;
using GSTExtLib;
using NativeExcel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page
{
    /// <summary>
    /// Writes one sheet for the given type. Each ctin in table 0 gets up to three rows: "As per
    /// Records" (source soft), "As per GSTR-2B" (source gstn) and "Difference" (source unmatch).
    /// Filter 3 keeps only the records row and filter 4 keeps only the GSTR-2B row. Any other
    /// filter keeps all three rows and adds blank spacer rows after each group. A non-numeric year,
    /// period or filter parameter makes Int32.Parse throw, and nothing in this method catches it.
    /// </summary>
    private void print_GSTR_2B_Recon_partywise_Details(ref NativeExcel.IWorkbook book, int sheetno, string type, string nature)
    {
        // Fill colours for the two kinds of data row: a light yellow for the records row and a
        // light green for the GSTR-2B row.
        System.Drawing.Color RowcolorErr = System.Drawing.ColorTranslator.FromHtml("#fff2cc");
        System.Drawing.Color RowcolorGSTN = System.Drawing.ColorTranslator.FromHtml("#e2efda");

        int iyear = Int32.Parse(QueryParams["year"]);
        int iperiod = Int32.Parse(QueryParams["period"]);

        // Table 0 of this result must have the columns ctin, source, cnt, cname, val, txval, tax,
        // filed and remark, because every one of them is read below.
        DataSet ds = Reconciliation_SummaryPartyWise(type, 0, nature);

        string sval = "";
        string title = "GSTR-2B Reconciliation Summary";
        string heading = "";
        // The filter value sets the title suffix. For example, filter 3 gives "GSTR-2B
        // Reconciliation Summary (Not in GSTR-2B)". Any value not listed leaves the heading empty,
        // so the title stays unsuffixed.
        if (Int32.Parse(QueryParams["filter"]) == 1) heading = "Partly Matched";
        if (Int32.Parse(QueryParams["filter"]) == 2) heading = "Matched";
        if (Int32.Parse(QueryParams["filter"]) == 5) heading = "UnMatched";
        if (Int32.Parse(QueryParams["filter"]) == 3) heading = "Not in GSTR-2B";
        if (Int32.Parse(QueryParams["filter"]) == 4) heading = "Not in Records";
        if (heading.Trim() != "")
            title = title + " (" + heading + ")";

        // Period 0 means all months. Any other value is turned into a month name by
        // Return_MonName.
        if (iperiod != 0)
        {
            GstReporting.clspcommon clsgost = new GstReporting.clspcommon();
            title = title + "  Month : " + clsgost.Return_MonName(iperiod);
        }
        else
            title += "  Month : All";

        // The heading row and the title merge span the ten columns A to J. Only row 1 is merged
        // across eleven columns.
        int columnno = 10;
        // A new worksheet is added, but all the writing below goes to Worksheets[sheetno], which
        // is the index chosen by the caller.
        book.Worksheets.Add();
        string ckey = "A1";

        EvraNia.Coffice clscom = new EvraNia.Coffice();
        DataRow dr = clscom.GetClientDetailDro("Name", sCodeNo, 0);
        string comp_name = dr["Name"].ToString();
        string comp_gstno = dr["GSTIN"].ToString();
        // The financial-year label joins the year with the next one, so a year N gives
        // "F.Y.:N-(N+1)".
        string finyear2 = "F.Y.:" + iyear.ToString() + "-" + Convert.ToString(iyear + 1);
        comp_name = comp_name + " (" + comp_gstno + ") (" + finyear2 + ")";

        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[ckey].Value = comp_name;
        book.Worksheets[sheetno].Cells[ckey].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, 11].Merge();

        ckey = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[ckey].Value = title;
        book.Worksheets[sheetno].Cells[ckey].Font.Bold = true;

        // Row 2 holds the title. After the increment, row 3 becomes the heading row and data
        // starts at row 4.
        int row = 2;
        book.Worksheets[sheetno].Range[row, 1, row, columnno].Merge();
        book.Worksheets[sheetno].Cells[row, 1, row, columnno].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        row++;

        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(7);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(30);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(30);

        ckey = "A" + row.ToString();
        book.Worksheets[sheetno].Cells[ckey].Value = "sno";
        book.Worksheets[sheetno].Cells[ckey].Font.Bold = true;
        ckey = "B" + row.ToString();
        book.Worksheets[sheetno].Cells[ckey].Value = "Source";
        book.Worksheets[sheetno].Cells[ckey].Font.Bold = true;

        ckey = "C" + row.ToString();
        book.Worksheets[sheetno].Cells[ckey].Value = "Count";
        book.Worksheets[sheetno].Cells[ckey].Font.Bold = true;

        ckey = "D" + row.ToString();
        book.Worksheets[sheetno].Cells[ckey].Value = "Supplier Name";
        book.Worksheets[sheetno].Cells[ckey].Font.Bold = true;

        ckey = "E" + row.ToString();
        book.Worksheets[sheetno].Cells[ckey].Value = "GSTIN";
        book.Worksheets[sheetno].Cells[ckey].Font.Bold = true;

        ckey = "F" + row.ToString();
        book.Worksheets[sheetno].Cells[ckey].Value = "Invoice Value";
        book.Worksheets[sheetno].Cells[ckey].Font.Bold = true;

        ckey = "G" + row.ToString();
        book.Worksheets[sheetno].Cells[ckey].Value = "Taxable Value";
        book.Worksheets[sheetno].Cells[ckey].Font.Bold = true;

        ckey = "H" + row.ToString();
        book.Worksheets[sheetno].Cells[ckey].Value = "Tax Value";
        book.Worksheets[sheetno].Cells[ckey].Font.Bold = true;

        ckey = "I" + row.ToString();
        book.Worksheets[sheetno].Cells[ckey].Value = "Filing";
        book.Worksheets[sheetno].Cells[ckey].Font.Bold = true;


        ckey = "J" + row.ToString();
        book.Worksheets[sheetno].Cells[ckey].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[ckey].Font.Bold = true;
        book.Worksheets[sheetno].Cells[ckey].Font.Bold = true;

        book.Worksheets[sheetno].Range[row, 1, row, columnno].WrapText = true;

        // ColHeadingGrid is a colour member defined outside this method. It fills the heading
        // cells A3 to J3.
        book.Worksheets[sheetno].Range[row, 1, row, columnno].Interior.Color = ColHeadingGrid;

        book.Worksheets[sheetno].Cells[row, 1, row, columnno].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, columnno].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, columnno].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, columnno].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Splits the panes at the heading row and freezes them, so the company line, the title and
        // the headings stay in view while the rows scroll.
        book.Worksheets[sheetno].SplitRow = row;
        book.Worksheets[sheetno].FreezePanes = true;

        row++;

        // ToTable(true, "ctin") keeps only the distinct ctin values. As a result, each GSTIN gets
        // one serial number and one block, however many source rows it has.
        DataTable dv = ds.Tables[0].DefaultView.ToTable(true, "ctin");
        int j = 0;
        int i = 0;
        string ctin = "";
        DataRow[] dw = null;
        int SNO = 0;
        for (i = 0; i < dv.Rows.Count; i++)
        {
            ctin = dv.Rows[i]["ctin"].ToString();
            // The ctin is placed directly inside the quoted filter expression passed to
            // DataTable.Select.
            dw = ds.Tables[0].Select("ctin = '" + ctin + "' and source = 'soft'", "");
            SNO++;
            ckey = "A" + row.ToString(); book.Worksheets[sheetno].Cells[ckey].Value = SNO.ToString();
            // Filter 4 skips the records row entirely. That row then takes no row number, so the
            // GSTR-2B row lands on the serial-number row.
            if (Int32.Parse(QueryParams["filter"]) != 4)
            {
                ckey = "B" + row.ToString(); book.Worksheets[sheetno].Cells[ckey].Value = "As per Records";
                if (dw.Length > 0)
                {
                    j = 0;

                    ckey = "C" + row.ToString();
                    // Only the first matching row (j = 0) is printed. If a ctin has several soft
                    // rows, the later ones are not shown.
                    sval = dw[j]["cnt"].ToString();
                    CDec(dw[j]["cnt"].ToString());
                    // Removing ".00" turns a count such as "12.00" into "12". The value passed
                    // after the cell key is 0 for text and count columns and 1 for the amount
                    // columns F to H.
                    print_excelValueMultiplesheet(ref book, ckey, sval.Replace(".00", ""), 0, false, sheetno);

                    ckey = "D" + row.ToString();
                    sval = dw[j]["cname"].ToString();
                    print_excelValueMultiplesheet(ref book, ckey, sval, 0, false, sheetno);

                    ckey = "E" + row.ToString();
                    sval = dw[j]["ctin"].ToString();
                    print_excelValueMultiplesheet(ref book, ckey, sval, 0, false, sheetno);

                    ckey = "F" + row.ToString();
                    sval = dw[j]["val"].ToString();
                    print_excelValueMultiplesheet(ref book, ckey, sval, 1, false, sheetno);
                    CDec(dw[j]["val"].ToString());

                    ckey = "G" + row.ToString();
                    sval = dw[j]["txval"].ToString();
                    print_excelValueMultiplesheet(ref book, ckey, sval, 1, false, sheetno);
                    CDec(dw[j]["txval"].ToString());

                    ckey = "H" + row.ToString();
                    sval = dw[j]["tax"].ToString();
                    CDec(dw[j]["tax"].ToString());
                    print_excelValueMultiplesheet(ref book, ckey, sval, 1, false, sheetno);

                    ckey = "I" + row.ToString();
                    sval = dw[j]["filed"].ToString();
                    print_excelValueMultiplesheet(ref book, ckey, sval, 0, false, sheetno);

                    ckey = "J" + row.ToString();
                    sval = dw[j]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, ckey, sval, 0, false, sheetno);

                    // Under filter 3 this row is the only row in its block, and it is left without
                    // a fill colour. Column J is never filled, because the range stops at columnno
                    // - 1.
                    if (Int32.Parse(QueryParams["filter"]) != 3)
                        book.Worksheets[sheetno].Range[row, 1, row, columnno - 1].Interior.Color = RowcolorErr;

                    row++;
                }
                // When no soft row exists, the row keeps only its serial number and label, and the
                // next row is still used for the GSTR-2B line.
                if (dw.Length == 0)
                {
                    row++;
                }
            }
            // Filter 3 omits the GSTR-2B row. Every other filter writes it below the records row,
            // using the same field layout.
            if (Int32.Parse(QueryParams["filter"]) != 3)
            {
                dw = ds.Tables[0].Select("ctin = '" + ctin + "' and source = 'gstn'", "");
                ckey = "B" + row.ToString(); book.Worksheets[sheetno].Cells[ckey].Value = "As per GSTR-2B";
                if (dw.Length > 0)
                {
                    j = 0;

                    ckey = "C" + row.ToString();
                    sval = dw[j]["cnt"].ToString();
                    CDec(dw[j]["cnt"].ToString());
                    print_excelValueMultiplesheet(ref book, ckey, sval.Replace(".00", ""), 0, false, sheetno);

                    ckey = "D" + row.ToString();
                    sval = dw[j]["cname"].ToString();
                    print_excelValueMultiplesheet(ref book, ckey, sval, 0, false, sheetno);

                    ckey = "E" + row.ToString();
                    sval = dw[j]["ctin"].ToString();
                    print_excelValueMultiplesheet(ref book, ckey, sval, 0, false, sheetno);

                    ckey = "F" + row.ToString();
                    sval = dw[j]["val"].ToString();
                    print_excelValueMultiplesheet(ref book, ckey, sval, 1, false, sheetno);
                    CDec(dw[j]["val"].ToString());

                    ckey = "G" + row.ToString();
                    sval = dw[j]["txval"].ToString();
                    print_excelValueMultiplesheet(ref book, ckey, sval, 1, false, sheetno);
                    CDec(dw[j]["txval"].ToString());

                    ckey = "H" + row.ToString();
                    sval = dw[j]["tax"].ToString();
                    CDec(dw[j]["tax"].ToString());
                    print_excelValueMultiplesheet(ref book, ckey, sval, 1, false, sheetno);

                    ckey = "I" + row.ToString();
                    sval = dw[j]["filed"].ToString();
                    print_excelValueMultiplesheet(ref book, ckey, sval, 0, false, sheetno);

                    ckey = "J" + row.ToString();
                    sval = dw[j]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, ckey, sval, 0, false, sheetno);

                    // Mirrors the rule for the records row: under filter 4 the GSTR-2B row is the
                    // only row in its block and gets no fill.
                    if (Int32.Parse(QueryParams["filter"]) != 4)
                        book.Worksheets[sheetno].Range[row, 1, row, columnno - 1].Interior.Color = RowcolorGSTN;

                    row++;
                }
                if (dw.Length == 0)
                {
                    row++;
                }
            }
            // The difference row appears only when both the records row and the GSTR-2B row are
            // shown. It is written in red, and its label is italic and right-aligned.
            if (Int32.Parse(QueryParams["filter"]) != 4 && Int32.Parse(QueryParams["filter"]) != 3)
            {
                ckey = "B" + row.ToString(); book.Worksheets[sheetno].Cells[ckey].Value = "Difference";
                book.Worksheets[sheetno].Cells[ckey].Font.Color = Color.Red;
                book.Worksheets[sheetno].Cells[ckey].Font.Italic = true;
                book.Worksheets[sheetno].Cells[ckey].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
                dw = ds.Tables[0].Select("ctin = '" + ctin + "' and source = 'unmatch'", "");
                if (dw.Length > 0)
                {
                    j = 0;

                    ckey = "C" + row.ToString();
                    sval = dw[j]["cnt"].ToString();
                    CDec(dw[j]["cnt"].ToString());
                    print_excelValueMultiplesheet(ref book, ckey, sval.Replace(".00", ""), 0, false, sheetno);
                    book.Worksheets[sheetno].Cells[ckey].Font.Color = Color.Red;


                    ckey = "D" + row.ToString();
                    sval = "";
                    print_excelValueMultiplesheet(ref book, ckey, sval, 0, false, sheetno);
                    book.Worksheets[sheetno].Cells[ckey].Font.Color = Color.Red;


                    ckey = "E" + row.ToString();
                    sval = "";
                    print_excelValueMultiplesheet(ref book, ckey, sval, 0, false, sheetno);
                    book.Worksheets[sheetno].Cells[ckey].Font.Color = Color.Red;

                    ckey = "F" + row.ToString();
                    sval = dw[j]["val"].ToString();
                    print_excelValueMultiplesheet(ref book, ckey, sval, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[ckey].Font.Color = Color.Red;
                    CDec(dw[j]["val"].ToString());

                    ckey = "G" + row.ToString();
                    sval = dw[j]["txval"].ToString();
                    print_excelValueMultiplesheet(ref book, ckey, sval, 1, false, sheetno);
                    CDec(dw[j]["txval"].ToString());
                    book.Worksheets[sheetno].Cells[ckey].Font.Color = Color.Red;

                    ckey = "H" + row.ToString();
                    sval = dw[j]["tax"].ToString();
                    CDec(dw[j]["tax"].ToString());
                    print_excelValueMultiplesheet(ref book, ckey, sval, 1, false, sheetno);
                    book.Worksheets[sheetno].Cells[ckey].Font.Color = Color.Red;

                    row++;
                }
                // This increment always runs, even after the row++ above. Take filter 2 with data
                // at row 4: records goes to row 4, GSTR-2B to row 5 and the difference to row 6.
                // The steps at 309, 311 and 314 then move row to 9, so the next group starts at
                // row 9.
                row++;
            }

            // Adds one more spacer row between GSTIN groups whenever the three-row layout is in
            // use. Under filters 3 and 4, the single-row groups are written back to back.
            if (Int32.Parse(QueryParams["filter"]) != 4 && Int32.Parse(QueryParams["filter"]) != 3)
                row++;
        }
    }

    /// <summary>
    /// Defaults the form to "2A" and calls the two-argument overload.
    /// </summary>
    private DataTable Reconciliation_Summary(string filter)
    {
        return Reconciliation_Summary(filter, "2A");
    }

    /// <summary>
    /// Chooses the stored procedure and the result table name from frmno: "2B" selects the GSTR2B
    /// procedure and table, and any other value keeps the GSTR2A ones. It returns only the first
    /// table. The result is null if any step throws, because ds starts as null and the catch leaves
    /// it unchanged.
    /// </summary>
    private DataTable Reconciliation_Summary(string filter, string frmno)
    {
        DataTable ds = null;
        try
        {
            // Runs before the connection and the queries, so this call happens even when the
            // queries later fail.
            UserPermission.AddCodeAccessLog(8, 16, sCodeNo);

            int lcnoval = Int32.Parse(QueryParams["year"]);
            int iperiod = Int32.Parse(QueryParams["period"]);

            // Doubles each single quote so that the code number fits inside the quoted literal of
            // the text query.
            string safeCodeNo = sCodeNo.Replace("'", "''");
            string spnm = "usp_Gst_GSTR2A_Reconciliation_Summary";
            string tab = "GSTR2A";
            string qry = "select isnull(GSTR2A_cfsn,'N') from syn_cd_tbl_gst_pinfo Where codeno='" + safeCodeNo + "'";

            if (frmno == "2B")
            {
                spnm = "usp_Gst_GSTR2B_Reconciliation_Summary";
                tab = "GSTR2B";
                qry = "select isnull(GSTR2B_cfsn,'N') from syn_cd_tbl_gst_pinfo Where codeno='" + safeCodeNo + "'";
            }

            DataSet dd = new DataSet();
            EvraNia.CommFunctions.dataConnSQL clscon = new EvraNia.CommFunctions.dataConnSQL(DB.ID, lcnoval);
            // The parameter names are separated by "~" and matched by position to the object
            // array. The filter is passed through as given, and the copy value comes from the
            // ccopy query parameter.
            dd = clscon.FillDataset(spnm, "@action~@codeno~@period~@filter~@copy", new object[] { "period", sCodeNo, iperiod, filter, QueryParams["ccopy"].ToString() });

            object val = clscon.ExecSclrQryText(qry);

            dd.DataSetName = "Resultset";
            dd.Tables[0].TableName = tab;
            ds = dd.Tables[0];
        }
        catch (Exception)
        {
        }

        return ds;
    }

    /// <summary>
    /// Always calls the GSTR2B procedure. It passes no filter, and takes the copy value from the
    /// copyEE query parameter. The result must contain at least three tables, because tables 0 to 2
    /// are renamed GSTR2A, APIHit and GSTR2AA. If it has fewer, or any other step throws, the
    /// method returns null.
    /// </summary>
    private DataSet Reconciliation_Summary()
    {
        DataSet ds = new DataSet();
        try
        {
            int lcnoval = Int32.Parse(QueryParams["year"]);
            int iperiod = Int32.Parse(QueryParams["period"]);

            EvraNia.CommFunctions.dataConnSQL clscon = new EvraNia.CommFunctions.dataConnSQL(DB.ID, lcnoval);
            ds = clscon.FillDataset("usp_Gst_GSTR2B_Reconciliation_Summary", "@action~@codeno~@period~@copy", new object[] { "period", sCodeNo, iperiod, QueryParams["copyEE"].ToString() });
            ds.DataSetName = "Resultset";
            ds.Tables[0].TableName = "GSTR2A";
            ds.Tables[1].TableName = "APIHit";
            ds.Tables[2].TableName = "GSTR2AA";
        }
        catch (Exception)
        {
            ds = null;
        }
        return ds;
    }
}
