/*
 * Builds an .xls download of an e-way bill report. Page_Load reads the client code from session
 * and the year, supply type, action and date range from the query string, normalises the dates,
 * fetches a DataSet through GetReport and fills a workbook before streaming it as an attachment.
 * The "report" table goes to an "Invoice" sheet, and a "reportitem" table, when present, goes to a
 * second "InvoiceItem" sheet. Each sheet's columns come from a layout table whose rows give header
 * text, width, source column and a repeat flag. The builders read the fields that Page_Load sets,
 * so those fields must be filled before CreateExeclBook runs.
 */
using System;
using System.Data;
using System.Collections.Specialized;
using System.IO;
using System.Globalization;

public partial class BrineVik_EWay_EayReportFiles : System.Web.UI.Page
{
    /// <summary>
    /// Set from session in Page_Load; also used to look up the company name printed in each sheet's
    /// title cell.
    /// </summary>
    private string codeNo = "";

    private string periodid = "";
    private int finyear = 0;
    /// <summary>
    /// Supply type from the query string ("out", "in" or "trans" in the report names below); joined
    /// with action to choose the title and the layout.
    /// </summary>
    private string supplytyp="";
    private string action = "";
    /// <summary>
    /// Dates are kept as formatted strings because they are passed to GetReport and printed in row
    /// 3 of each sheet.
    /// </summary>
    private string fromDate="";
    private string toDate="";

    /// <summary>
    /// Accepted input date patterns, tried in order by TryParseExact; day and month may be one or
    /// two digits, and the month may be numeric, abbreviated or spelled out.
    /// </summary>
    string[] formats = { "d/M/yyyy", "d-M-yyyy", "d-MMM-yy", "dd-MMM-yyyy", "d-MMMM-yyyy" };
    /// <summary>
    /// Maps a zero-based column index to its column letter (0 → "A", 4 → "E"), so a layout can
    /// address at most 26 columns.
    /// </summary>
    string[] Alfa = {"A","B","C","D","E","F","G","H","I","J","K","L","M","N","O","P","Q","R","S","T","U","V","W","X","Y","Z" };

    protected void Page_Load(object sender, EventArgs e)
    {
        NameValueCollection nvc1 = new NameValueCollection(Request.QueryString);
        // Session["gstCodeNo"] must be set; ToString on a missing value throws.
        codeNo = Session["gstCodeNo"].ToString();
        finyear = Convert.ToInt32(nvc1["AssYear"].ToString());
        supplytyp = nvc1["supplytyp"].ToString();
        action = nvc1["action"].ToString();
        DateTime resFromDate = new DateTime();
        // If no format matches, TryParseExact leaves the default DateTime (year 1), and that value
        // is what gets formatted and sent on.
        DateTime.TryParseExact(nvc1["fromDate"], formats, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out resFromDate);
        // In the custom format "dd/MM/yyyy" the slash is the current culture's date separator, so
        // the exact text depends on the server culture.
        fromDate = resFromDate.ToString("dd/MM/yyyy");
        DateTime resToDate = new DateTime();
        DateTime.TryParseExact(nvc1["toDate"], formats, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out resToDate);
        toDate = resToDate.ToString("dd/MM/yyyy");
        // The download name is the action value plus ".xls".
        string fileName = action + ".xls";
        string databaseString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, finyear);
        DataSet dsreport = new EWayBillSystem.EWInfo(databaseString, codeNo, finyear).GetReport(supplytyp,action, fromDate, toDate);
        NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
        // When either the workbook or the report DataSet is null, nothing is written and the page
        // produces no file.
        if (book != null && dsreport != null)
        {
            // Sheet number 1 receives the main report; CreateExeclBook adds the item sheet after
            // it when one is needed.
            CreateExeclBook(dsreport, ref book, 1);
            System.IO.Stream outstream = new MemoryStream();
            book.SaveAs(outstream, NativeExcel.XlFileFormat.xlExcel8);
            Byte[] barray = new Byte[outstream.Length];
            outstream.Position = 0;
            outstream.Read(barray, 0, (int)outstream.Length);
            outstream.Close();

            outstream.Close();
            System.Web.HttpContext.Current.Response.Clear();
            // Content type and attachment disposition make the browser save the workbook under
            // fileName rather than display it.
            System.Web.HttpContext.Current.Response.ContentType = "application/vnd.ms-excel";
            System.Web.HttpContext.Current.Response.AddHeader("Content-Type", "application/vnd.ms-excel");
            System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=" + fileName);
            // The workbook is written straight into the response output stream.
            book.SaveAs(System.Web.HttpContext.Current.Response.OutputStream);
            // Response.End finishes the request so no page markup is appended after the binary
            // data.
            System.Web.HttpContext.Current.Response.End();
        }
    }

    /// <summary>
    /// Fills one sheet from the "report" table: title, report name and date range in A1 to A3, bold
    /// headers on row 5 with a border, then one row per record from row 6. Then, if the DataSet
    /// also carries "reportitem", it builds the item sheet at the next sheet number with the same
    /// title.
    /// </summary>
    private void CreateExeclBook(DataSet ds, ref NativeExcel.IWorkbook book, int sheetno)
    {
        // Throws if the DataSet has no table named "report".
        DataTable dtInvoices = ds.Tables["report"].Copy();
        EvraNia.Coffice objCoffice = new EvraNia.Coffice();
        DataRow comName = objCoffice.GetClientDetailDro("Name", codeNo, 0);
        string cName = comName["Name"].ToString();


        // The title is the company name followed by a line break, shown in A1 of both sheets.
        string Title = cName + System.Environment.NewLine + " ";

        book.Worksheets.Add();
        string cellNo = "A1";
        book.Worksheets[sheetno].Name = "Invoice";

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[cellNo].Value = Title;
        book.Worksheets[sheetno].Cells[cellNo].Font.Bold = true;
        cellNo = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        // The title key is action and supply type joined by an underscore, for example
        // "ChangeV_out".
        book.Worksheets[sheetno].Cells[cellNo].Value = Reportname(action+"_"+supplytyp);
        book.Worksheets[sheetno].Cells[cellNo].Font.Bold = true;
        cellNo = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[cellNo].Value = "Date (" + fromDate + " to " + toDate + ")";
        book.Worksheets[sheetno].Cells[cellNo].Font.Bold = true;
        // Header row; rows 1 to 3 hold the title block and row 4 stays empty.
        int srow = 5;
        string sprintstr = "";

        DataTable dt = ReportStructure();
        int cols = dt.Rows.Count;
        for (int cc = 0; cc < cols; cc++)
        {
            cellNo = Alfa[cc].ToUpper() + "1";
            // Column width is set through the row-1 cell of each column and applies to the whole
            // column.
            book.Worksheets[sheetno].Cells[cellNo].ColumnWidth = System.Convert.ToDouble(dt.Rows[cc]["Width"].ToString());
            cellNo = Alfa[cc].ToLower() + srow.ToString();
            book.Worksheets[sheetno].Cells[cellNo].Value = dt.Rows[cc]["ColumnName"].ToString();
            book.Worksheets[sheetno].Cells[cellNo].Font.Bold = true;
        }

        // The four edge borders outline header row 5 from column 1 to the last layout column.
        book.Worksheets[sheetno].Cells[srow, 1, srow,cols].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[srow, 1, srow,cols].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[srow, 1, srow,cols].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[srow, 1, srow,cols].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        for (int x = 0; x < dtInvoices.Rows.Count; x++)
        {
            // srow is incremented before writing, so the first record lands on row 6.
            srow++;
            for (int cc = 0; cc < cols; cc++)
            {

                // The first record is always written in full, and short-circuiting means x-1 is
                // never read for it. Later records skip a column flagged notrepart "1" when their
                // Ew_billno equals the previous record's. In the ChangeV layout, two consecutive
                // rows for one bill therefore print bill number, GSTIN and amounts once, while
                // vehicle, place and reason columns print on both rows.
                if (x <= 0 || dt.Rows[cc]["notrepart"].ToString() != "1" || dtInvoices.Rows[x]["Ew_billno"].ToString() != dtInvoices.Rows[x-1]["Ew_billno"].ToString())
                    {
                    cellNo = Alfa[cc].ToUpper() + srow.ToString();
                    // The layout's Databind value names the source column in the report table, and
                    // a missing column throws.
                    sprintstr = dtInvoices.Rows[x][dt.Rows[cc]["Databind"].ToString()].ToString();
                    // mflag 0 and bold false mean every data cell is stored as plain text.
                    print_excelValueMultiplesheet(ref book, cellNo, sprintstr, 0, false, sheetno);
                }
            }
        }
        if (ds.Tables.Contains("reportitem"))
        {
            DataTable dtInvoicesItem = ds.Tables["reportitem"].Copy();
            // The item sheet goes at the next sheet number after the one just filled.
            sheetno = sheetno + 1;

            CreateExeclBookItem(dtInvoicesItem, ref book, sheetno, Title);
        }
    }
    /// <summary>
    /// Builds the item sheet with the same three-line header block as the invoice sheet and the
    /// ReportItemStructure layout. Every item row is written in full, with no comparison against
    /// the previous row.
    /// </summary>
    private void CreateExeclBookItem(DataTable dt, ref NativeExcel.IWorkbook book, int sheetno, string Title)
    {
        
        book.Worksheets.Add();
        string cellNo = "A1";
        book.Worksheets[sheetno].Name = "InvoiceItem";

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[cellNo].Value = Title;
        book.Worksheets[sheetno].Cells[cellNo].Font.Bold = true;
        cellNo = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellNo].Value = Reportname(action + "_" + supplytyp); ;
        book.Worksheets[sheetno].Cells[cellNo].Font.Bold = true;
        cellNo = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[cellNo].Value = "Date (" + fromDate + " to " + toDate + ")";
        book.Worksheets[sheetno].Cells[cellNo].Font.Bold = true;
        int srow = 5;
        string sprintstr = "";

        DataTable dt1 = ReportItemStructure();
        int cols = dt1.Rows.Count;
        for (int cc = 0; cc < cols; cc++)
        {
            cellNo = Alfa[cc].ToUpper() + "1";
            book.Worksheets[sheetno].Cells[cellNo].ColumnWidth = System.Convert.ToDouble(dt1.Rows[cc]["Width"].ToString());
            cellNo = Alfa[cc].ToLower() + srow.ToString();
            book.Worksheets[sheetno].Cells[cellNo].Value = dt1.Rows[cc]["ColumnName"].ToString();
            book.Worksheets[sheetno].Cells[cellNo].Font.Bold = true;
        }

        book.Worksheets[sheetno].Cells[srow, 1, srow, cols].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[srow, 1, srow, cols].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[srow, 1, srow, cols].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[srow, 1, srow, cols].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;


        for (int x = 0; x < dt.Rows.Count; x++)
        {
            srow++;
            for (int cc = 0; cc < cols; cc++)
            {
                cellNo = Alfa[cc].ToUpper() + srow.ToString();
                sprintstr = dt.Rows[x][dt1.Rows[cc]["Databind"].ToString()].ToString();
                print_excelValueMultiplesheet(ref book, cellNo, sprintstr, 0, false, sheetno);
            }
        }
    }

    /// <summary>
    /// Maps "action_supplytyp" to the text printed in A2. Several keys share one title, and an
    /// unmatched key returns an empty string, leaving A2 blank.
    /// </summary>
    private string Reportname(string tempname)
    {
        string Retval = "";
        switch (tempname)
        {
            case "PartB_out":
                Retval = "Outward Supply Part B Pending Report";
                break;
            case "Generated_out":
                Retval = "Outward Supply E-Way Bill Generated Report";
                break;
            case "Cancel_out":
                Retval = "Outward Supply E-Way Bill Cancel Report";
                break;
            case "Reject_out":
                Retval = "Outward Supply E-Way Bill Cancel Report";
                break;
            case "TransporterU_out":
                Retval = "Outward Supply E-Way Bill Cancel Report";
                break;
            case "ChangeV_out":
                Retval = "Outward Supply E-Way Bill Vehicle Change Report";
                break;
            case "Generated_in":
                Retval = "Inward Supply E-Way Bill Generated Report";
                break;
            case "Cancel_in":
                Retval = "Inward Supply E-Way Bill Cancel Report";
                break;
            case "Reject_in":
                Retval = "Inward Supply E-Way Bill Cancel Report";
                break;
            case "TransporterU_in":
                Retval = "Inward Supply E-Way Bill Cancel Report";
                break;
            case "ChangeV_in":
                Retval = "Inward Supply E-Way Bill Vehicle Change Report";
                break;
            case "Generatedco_trans":
                Retval = "Transporters E-Way Conso. Bill Generated Report";
                break;
            case "reGeneratedco_trans":
                Retval = "Transporters E-Way Conso. Bill Re-Generated Report";
                break;
            case "Cancel_trans":
                Retval = "Transporters E-Way Bill Cancel Report";
                break;
            case "Reject_trans":
                Retval = "Transporters E-Way Bill Cancel Report";
                break;
            case "TransporterU_trans":
                Retval = "Transporters E-Way Bill Cancel Report";
                break;
            case "ChangeV_trans":
                Retval = "Transporters E-Way Bill Cancel Report";
                break;
        }
        return Retval;
    }

    /// <summary>
    /// Returns the column layout for the main sheet. Its columns are created without a type, so
    /// Width and notrepart are stored as strings, which is why the builder compares notrepart with
    /// "1" and converts Width back to double.
    /// </summary>
    private DataTable ReportStructure()
    {
        DataTable dt = new DataTable("Report");
        
            dt.Columns.Add("ColumnName");
            dt.Columns.Add("Width");
            dt.Columns.Add("Databind");
        dt.Columns.Add("notrepart");


        // This layout is chosen by action alone, whatever the supply type, and all its columns are
        // written on every row.
        if (action == "reGeneratedco")
        {
            dt.Rows.Add(new Object[] { "Conso. Bill No", 15, "cEwbNo",0 });
            dt.Rows.Add(new Object[] { "Conso. Bill Date", 25,"cEwbDate",0 });
            dt.Rows.Add(new Object[] { "Old Conso. Bill No", 15,"cEwbNo_old",0 });
            dt.Rows.Add(new Object[] { "Change Place", 15, "fromPlace",0 });
            dt.Rows.Add(new Object[] { "Change State", 15, "frmstate",0 });
            dt.Rows.Add(new Object[] { "Change Trans Mode", 15, "sMode",0 });
            dt.Rows.Add(new Object[] { "Change Vehicle No", 15, "vehicleNo",0 });
            dt.Rows.Add(new Object[] { "Change Transport Doc No", 15, "transDocNo",0 });
            dt.Rows.Add(new Object[] { "Change Transportation Date", 15, "indt",0 });
            dt.Rows.Add(new Object[] { "Change Reason", 15, "sreason",0 });
        }
        else if (action == "ChangeV")
        {
            // For transporter reports the consolidated bill number and date are prepended,
            // shifting every later column one letter to the right; this layout then has 21
            // columns.
            if (supplytyp == "trans")
            {
                dt.Rows.Add(new Object[] { "Conso. Bill No", 15, "cEwbNo",1 });
                dt.Rows.Add(new Object[] { "Conso. Bill Date", 25, "cEwbDate",1 });
            }
            dt.Rows.Add(new Object[] { "E-Way Bill No.", 15, "Ew_billno",1 });
            dt.Rows.Add(new Object[] { "E-Way Bill Date", 25, "Ew_billDate",1 });
            dt.Rows.Add(new Object[] { "validUpto", 25, "Ew_validUpto",1 });
            dt.Rows.Add(new Object[] { "GSTIN", 20, "ctin",1 });
            dt.Rows.Add(new Object[] { "Name", 25, "cname",1 });
            dt.Rows.Add(new Object[] { "Pos", 15, "poss",1 });
            dt.Rows.Add(new Object[] { "Dispatch From", 50, "DisAddr",0 });
            dt.Rows.Add(new Object[] { "Invoice No", 15, "inum",1 });
            dt.Rows.Add(new Object[] { "Invoice Date", 15, "indt" ,1});
            dt.Rows.Add(new Object[] { "Taxable Value", 15, "txval" ,1});
            dt.Rows.Add(new Object[] { "Transporter Name", 25, "Ew_TransporterName",1 });
            dt.Rows.Add(new Object[] { "Vehicle No.", 15, "sVehicleNo",0 });
            dt.Rows.Add(new Object[] { "Mode", 15, "sMode",0 });
            dt.Rows.Add(new Object[] { "Place", 15, "sPlace",0 });
            dt.Rows.Add(new Object[] { "State.", 15, "sState",0 });
            dt.Rows.Add(new Object[] { "Reason", 15, "sReason",0 });
            dt.Rows.Add(new Object[] { "DocNo", 15, "sDocNo",0 });
            dt.Rows.Add(new Object[] { "DocDate", 15, "sDocDate",0 });
            dt.Rows.Add(new Object[] { "Group Name", 15, "GroupName",0 });
        }
        else
        {
            // In the default layout every column has notrepart 0, so each row is printed in full.
            if (supplytyp == "trans")
            {
                dt.Rows.Add(new Object[] { "Conso. Bill No", 15,"cEwbNo" ,0});
                dt.Rows.Add(new Object[] { "Conso. Bill Date", 25,"cEwbDate",0 });
            }
            dt.Rows.Add(new Object[] { "E-Way Bill No.", 15, "Ew_billno",0 });
            dt.Rows.Add(new Object[] { "E-Way Bill Date", 25, "Ew_billDate",0 });
            dt.Rows.Add(new Object[] { "validUpto", 25, "Ew_validUpto",0 });
            dt.Rows.Add(new Object[] { "GSTIN", 20, "ctin",0 });
            dt.Rows.Add(new Object[] { "Name", 25, "cname",0 });
            dt.Rows.Add(new Object[] { "Pos", 15, "poss"  ,0});
            dt.Rows.Add(new Object[] { "Dispatch From", 50, "DisAddr" ,0});
            dt.Rows.Add(new Object[] { "Invoice No", 15, "inum" ,0});
            dt.Rows.Add(new Object[] { "Invoice Date", 15, "indt" ,0});
            dt.Rows.Add(new Object[] { "Taxable Value", 15, "txval",0 });
            dt.Rows.Add(new Object[] { "GST Amount", 15, "tax",0 });
            dt.Rows.Add(new Object[] { "Invoice Amount", 15, "val",0 });
            dt.Rows.Add(new Object[] { "Transporter Name", 25, "Ew_TransporterName",0 });
            dt.Rows.Add(new Object[] { "Vehicle No.", 15, "Ew_VehicleNo",0 });
            dt.Rows.Add(new Object[] { "Supply Type", 15, "E_SubType",0 });
            dt.Rows.Add(new Object[] { "Bill To", 50, "Add1",0 });
            dt.Rows.Add(new Object[] { "Ship To", 50, "Add2",0 });
            dt.Rows.Add(new Object[] { "Document Type", 20, "Ew_DOCUMENTTYPE1" ,0});
        }
        return dt;
    }

    /// <summary>
    /// Returns the fixed 13-column layout for the item sheet, built the same way as
    /// ReportStructure.
    /// </summary>
    private DataTable ReportItemStructure()
    {
        DataTable dt = new DataTable("Report");

            dt.Columns.Add("ColumnName");
            dt.Columns.Add("Width");
            dt.Columns.Add("Databind");
        dt.Columns.Add("notrepart");

        dt.Rows.Add(new Object[] { "Invoice No", 15, "inum",0 });
        dt.Rows.Add(new Object[] { "Invoice Date", 15, "indt",0 });
        dt.Rows.Add(new Object[] { "HSN/SAC", 15, "hsn_sc",0 });
        dt.Rows.Add(new Object[] { "Description", 25, "desc",0 });
        dt.Rows.Add(new Object[] { "Qty", 15, "Qty",1 });
        dt.Rows.Add(new Object[] { "Unit", 15, "Unit",0 });
        dt.Rows.Add(new Object[] { "Taxable Value", 15, "AssAmt",1 });
        dt.Rows.Add(new Object[] { "Rate", 15, "GstRt",1 });
        dt.Rows.Add(new Object[] { "CGST Amount", 15, "CgstAmt",1 });
        dt.Rows.Add(new Object[] { "SGST Amount", 15, "SgstAmt",1 });
        dt.Rows.Add(new Object[] { "IGST Amount", 15, "IgstAmt",1 });
        dt.Rows.Add(new Object[] { "CESS Rate", 15, "CesRt",1 });
        dt.Rows.Add(new Object[] { "CESS Amount", 15, "CesAmt",1 });

        return dt;
    }
    /// <summary>
    /// Writes one cell of a sheet. With mflag 0 the string is stored unchanged as text. Any other
    /// mflag skips blank input, writes text that Convert.ToDecimal accepts as a number formatted
    /// "#,##0.00" (for example "1234.5" shows as 1,234.50), and on conversion failure writes "-" as
    /// empty and any other text as is.
    /// </summary>
    private void print_excelValueMultiplesheet(ref NativeExcel.IWorkbook book, string s, string printstr, int mflag, bool bold, int sheet)
    {
        string valstr = printstr;
        decimal valdec = 0;
        if (mflag == 0) book.Worksheets[sheet].Cells[s].Value = valstr;
        else
        {
            if (valstr.Trim() != "")
            {
                try
                {
                    valdec = Convert.ToDecimal(valstr);
                    book.Worksheets[sheet].Cells[s].Value = valdec;
                    book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                }
                catch
                {
                    if (valstr.Trim() == "-") book.Worksheets[sheet].Cells[s].Value = "";
                    else book.Worksheets[sheet].Cells[s].Value = valstr;
                    book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                }
            }
        }
        // Bold is applied after the value, so it holds in either branch.
        if (bold == true) book.Worksheets[sheet].Cells[s].Font.Bold = true;
    }

}
