/*
 * Builds Excel workbooks with NativeExcel for an inward HSN summary and for GSTR-9 style
 * comparison reports, then sends them to the browser. print_gstr9comapre and
 * print_gstr9comapreDetail read JSON from the request body and stop with an "E01" text reply when
 * GetPinfoData returns no rows. Otherwise they fetch the company name and GSTIN, fill the workbook
 * through the sheet writers, save it as .xls, and answer with the bytes in Base64. They also store
 * the raw bytes in Session["ExcelExcel"], which Download_ExcelFile streams in a later request. The
 * two HSN sheet writers share one twelve-column layout with three heading rows, and
 * GetHsnWisSmry_Data_Ex and GetHsnWisSmry_New load data through stored procedures.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using NativeExcel;
using EvraNia;
using System.Drawing;
using System.Data;
using Newtonsoft.Json.Linq;
using EvraNia.CommFunctions;
using System.IO;
using Newtonsoft.Json;
using GstReporting;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    #region HSNsummary_Inward
    /// <summary>
    /// Adds a yearly HSN inward sheet at index sheetno from the first table of ds. It writes a
    /// title row, a company/GSTIN/financial-year row and a period row, each merged across columns A
    /// to L, followed by a serially numbered row per HSN record. The period months come from the
    /// periodfrom and periodto query values, not from the arguments.
    /// </summary>
    private void print_HSNsummaryInward_Detail(ref IWorkbook book, int AssYear, string cmpname, string gstinno, string codeno, DataSet ds, int sheetno)
    {
        string cellvalue = "";
        int i = 0;
        int row = 1;
        // Twelve columns, A to L, matching the twelve tilde-separated headings, so each merged
        // heading row spans the whole table.
        int cellcolumn = 12;


        // A sheet is appended first and then addressed by sheetno, so the caller must pass an
        // index that exists once the new sheet is added.
        book.Worksheets.Add();
        book.Worksheets[sheetno].Name = "HSNsummary Yearly";

        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(8);

        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(40);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(18);


        cellvalue = "A" + row.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[cellvalue].Value = "HSN Summary Inward";
        book.Worksheets[sheetno].Cells[cellvalue].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[cellvalue].Font.Bold = true;
        // Merges row 1 from column 1 to column 12 so the centred title sits over the whole table.
        book.Worksheets[sheetno].Range[1, 1, 1, cellcolumn].Merge();


        row = row + 1;
        // With AssYear 2023 this gives "F.Y.:2023-2024", and the heading becomes "<name> (<GSTIN>)
        // F.Y.:2023-2024".
        string workingperiod = "F.Y.:" + AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        string heading = cmpname + " (" + gstinno + ") " + workingperiod;
        cellvalue = "A" + row.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellvalue].Value = heading;
        book.Worksheets[sheetno].Cells[cellvalue].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 1, row, cellcolumn].Merge();


        // A missing or non-numeric query value makes int.Parse throw, so the sheet is only half
        // written in that case.
        int periodfrom = int.Parse(queryParams["periodfrom"]);
        int periodto = int.Parse(queryParams["periodto"]);
        row = row + 1;
        heading = "Period Between (" + getMonthshortFirstThree(periodfrom.ToString()) + ", ";
        // Months 4 to 12 fall in AssYear and months 1 to 3 in the following year. For example,
        // with AssYear 2023, periodfrom 4 gets 2023, while periodto 3 fails the 4..12 test and
        // gets 2024.
        if (periodfrom >= 4 && periodfrom <= 12) heading += AssYear.ToString();
        else heading += Convert.ToString(AssYear + 1);

        heading = heading + "  To " + getMonthshortFirstThree(periodto.ToString()) + ", ";
        if (periodto >= 4 && periodto <= 12) heading += AssYear.ToString();
        else heading += Convert.ToString(AssYear + 1);

        heading = heading + ")";

        cellvalue = "A" + row.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellvalue].Value = heading;
        book.Worksheets[sheetno].Cells[cellvalue].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 1, row, cellcolumn].Merge();




        //Detail Section

        int sno = 1;
        // The UQC table is loaded once per sheet and passed to GetUqcByValue for every row, rather
        // than being queried per row.
        DataSet dsUqc = getUQC2();
        clspcommon clsp = new clspcommon();

        int dsTable = 0;
        DataTable tb = null;
        DataRow[] dr = null;

        row = row + 1;

        // The yearly sheet reads table 0, while the month-wise sheet reads table 1 of the same
        // DataSet. An empty filter and empty sort return every row of the table.
        tb = ds.Tables[dsTable];
        dr = tb.Select("", "");


        // row is passed by reference so the helper can leave it at the line it finished on. The
        // header has twelve tilde-separated parts, which must stay in step with the twelve values
        // and twelve type markers passed for each data row.
        set_TableHeading2(ref book, ref row, sheetno, "sno~HSN~Description~UQC~Quantity~Total Value~Taxable Value~Rate~IGST~CGST~SGST~CESS", false);
        row = row + 1;

        for (i = 0; i < dr.Length; i++)
        {
            // Each row is one tilde-joined string in heading order. The quantity goes through CDec
            // and the "####" format, which drops decimals: 12.6 becomes "13", and a zero quantity
            // becomes an empty cell. The unit code is swapped for its UQC key, and the amounts use
            // FormatAmount. The first four columns are tagged S and the other eight N.
            set_TableData2(ref book, ref row, sheetno, sno.ToString() + "~" + dr[i]["hsn_sc"].ToString() + "~" + dr[i]["desc"].ToString()

                 + "~" + GetUqcByValue(dr[i]["ItemUnit"].ToString(), dsUqc) + "~" + GstPrintReport.CDec(dr[i]["qty"].ToString()).ToString("####")
                 + "~" + clsp.FormatAmount(dr[i]["Val"].ToString(), true, "")
                 + "~" + clsp.FormatAmount(dr[i]["TxVal"].ToString(), true, "")
                 + "~" + clsp.FormatAmount(dr[i]["rate"].ToString(), true, "")
                 + "~" + clsp.FormatAmount(dr[i]["iamt"].ToString(), true, "")
                 + "~" + clsp.FormatAmount(dr[i]["camt"].ToString(), true, "")
                 + "~" + clsp.FormatAmount(dr[i]["samt"].ToString(), true, "")
                 + "~" + clsp.FormatAmount(dr[i]["cessamt"].ToString(), true, "")


                 , "S~S~S~S~N~N~N~N~N~N~N~N", false);
            // The serial number starts at 1 and runs across the whole sheet without resetting.
            sno++;
            row = row + 1;

        }






    }
    //end of Print Excel------------------------------------------------------->


    private void print_HSNsummaryInward_DetailMonthwise(ref IWorkbook book, int AssYear, string cmpname, string gstinno, string codeno, DataSet ds)
    {
        // Unlike the yearly writer, this one always targets index 1, so it relies on exactly one
        // sheet existing before its Add call.
        int sheetno = 1;
        string cellvalue = "";
        int i = 0;
        int row = 1;
        int cellcolumn = 12;


        book.Worksheets.Add();
        book.Worksheets[sheetno].Name = "HSNsummary Month wise";

        // Column A is 20 wide here instead of 8, leaving room for the "Month : ..." label that
        // each block writes into column A.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(20);

        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(40);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(18);


        cellvalue = "A" + row.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[cellvalue].Value = "HSN Summary Inward";
        book.Worksheets[sheetno].Cells[cellvalue].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[cellvalue].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, cellcolumn].Merge();


        row = row + 1;
        string workingperiod = "F.Y.:" + AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        string heading = cmpname + " (" + gstinno + ") " + workingperiod;
        cellvalue = "A" + row.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellvalue].Value = heading;
        book.Worksheets[sheetno].Cells[cellvalue].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 1, row, cellcolumn].Merge();


        int periodfrom = int.Parse(queryParams["periodfrom"]);
        int periodto = int.Parse(queryParams["periodto"]);
        row = row + 1;
        heading = "Period Between (" + getMonthshortFirstThree(periodfrom.ToString()) + ", ";
        if (periodfrom >= 4 && periodfrom <= 12) heading += AssYear.ToString();
        else heading += Convert.ToString(AssYear + 1);

        heading = heading + "  To " + getMonthshortFirstThree(periodto.ToString()) + ", ";
        if (periodto >= 4 && periodto <= 12) heading += AssYear.ToString();
        else heading += Convert.ToString(AssYear + 1);

        heading = heading + ")";

        cellvalue = "A" + row.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cellvalue].Value = heading;
        book.Worksheets[sheetno].Cells[cellvalue].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 1, row, cellcolumn].Merge();




        //Detail Section

        int sno = 1;
        DataSet dsUqc = getUQC2();
        clspcommon clsp = new clspcommon();

        // Month-wise rows come from table 1, which must have a numeric "month" column alongside
        // the same value columns as table 0.
        int dsTable = 1;
        DataRow[] dr = null;

        row = row + 1;
        DataView view = ds.Tables[dsTable].DefaultView;
        // Builds a one-column table of the distinct month values, sorted by month. Each value then
        // produces one block with its own heading, column header and rows.
        DataTable distinctValues = view.ToTable(true, "month");
        DataRow[] distinctValue = distinctValues.Select("", "month");


        string storeHeading = "";
        string hsn = "";
        int j1 = 0;
        for (i = 0; i < distinctValue.Length; i++)
        {
            // Month values past 12 roll into the next calendar year: 13, 14 and 15 become "01",
            // "02" and "03". Values below 10 are zero-padded, so 4 becomes "04", and 11 stays
            // "11". Convert.ToInt16 throws if the value is not numeric.
            j1 = System.Convert.ToInt16(distinctValue[i]["month"].ToString());
            hsn = ((j1 < 10) ? ("0" + j1.ToString()) : (j1.ToString()));
            if (j1 == 13) hsn = "01";
            if (j1 == 14) hsn = "02";
            if (j1 == 15) hsn = "03";

            storeHeading = "Month : " + getMonthshort(hsn);
            cellvalue = "A" + row.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cellvalue].Value = storeHeading;
            book.Worksheets[sheetno].Cells[cellvalue].Font.Bold = true;
            book.Worksheets[sheetno].Cells[cellvalue].Font.Color = Color.White;
            // Only column A of the block label row gets white bold text on the ColHeading fill;
            // the label row is not merged.
            book.Worksheets[sheetno].Cells[cellvalue].Interior.Color = ColHeading;

            // The filter compares month as an unquoted number, for example "month=13", to pick
            // this block's rows from table 1.
            dr = ds.Tables[dsTable].Select("month=" + distinctValue[i]["month"].ToString(), "");

            row = row + 1;
            set_TableHeading2(ref book, ref row, sheetno, "sno~HSN~Description~UQC~Quantity~Total Value~Taxable Value~Rate~IGST~CGST~SGST~CESS", false);
            // The serial number resets for each month block and is incremented before use, so
            // every block starts at 1.
            sno = 0;
            for (int j = 0; j < dr.Length; j++)
            {
                // Here row advances before each data row is written, which places the first record
                // on the line after the column header.
                row = row + 1;
                sno++;

                set_TableData2(ref book, ref row, sheetno, sno.ToString() + "~" + dr[j]["hsn_sc"].ToString() + "~" + dr[j]["desc"].ToString()

                   + "~" + GetUqcByValue(dr[j]["ItemUnit"].ToString(), dsUqc) + "~" + GstPrintReport.CDec(dr[j]["qty"].ToString()).ToString("####")
                   + "~" + clsp.FormatAmount(dr[j]["Val"].ToString(), true, "")
                   + "~" + clsp.FormatAmount(dr[j]["TxVal"].ToString(), true, "")
                   + "~" + clsp.FormatAmount(dr[j]["rate"].ToString(), true, "")
                   + "~" + clsp.FormatAmount(dr[j]["iamt"].ToString(), true, "")
                   + "~" + clsp.FormatAmount(dr[j]["camt"].ToString(), true, "")
                   + "~" + clsp.FormatAmount(dr[j]["samt"].ToString(), true, "")
                   + "~" + clsp.FormatAmount(dr[j]["cessamt"].ToString(), true, "")

                    , "S~S~S~S~N~N~N~N~N~N~N~N", false);
            }
            // Two increments leave one blank line between the last data row and the next month's
            // label.
            row = row + 1;
            row = row + 1;
        }




    }

    //end of Print Excel------------------------------------------------------->
    #endregion

    #region "methods"
    //--------------- table cell wise get UQC --------------

    private string GetUqcByValue(string val, DataSet ds)
    {
        // Looks up the UQC key for a stored unit value in the first table of ds. It returns the
        // "key" of the first row whose "value" matches, and returns an empty string when nothing
        // matches or when any exception occurs.
        string str = "";
        try
        {
            DataView per = ds.Tables[0].DefaultView;
            // isnull maps DBNull values to '' so they can match an empty unit, and a null val is
            // treated as "". Quotes are doubled for the filter syntax, so O'B becomes 'O''B'.
            per.RowFilter = "isnull(value,'')='" + (val ?? "").Replace("'", "''") + "'";
            DataTable pdt = per.ToTable();
            if (pdt.Rows.Count > 0)
                str = Convert.ToString(pdt.Rows[0]["key"]);
        }
        catch (Exception)
        {
        }
        return str;
    }
    //-----End---------------- table cell wise get UQC --------------

    private DataSet GetHsnWisSmry_Data_Ex(int finYear, string period, string codeno, string supplytype, string loadOrg, string uplaodstatus)
    {
        DataSet ds = new DataSet();
        try
        {
            // The connection is opened for the given financial year, so each finYear reads its own
            // data.
            dataConnSQL db = new dataConnSQL(GSTExtLib.DB.ID, finYear);
            // The tilde-separated parameter names are paired by position with the object array, so
            // both lists must stay in the same order and be the same length.
            ds = db.FillDataset("usp_gst_HsnWisSmry", "@period~@codeno~@supply_type~@loadorignal~@upload_status~@action",
                                new object[] { period, codeno, supplytype, loadOrg, uplaodstatus, "get_HsnWisSmry_mst_data" });


            // Only the first result table is renamed; any further tables keep their default names.
            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "HsnWisSmry";

            return ds;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    private DataSet GetHsnWisSmry_New(int finYear, string codeno, string supplytype, int pfrom, int pto)
    {
        DataSet ds = new DataSet();
        try
        {
            dataConnSQL db = new dataConnSQL(GSTExtLib.DB.ID, finYear);
            ds = db.FillDataset("usp_gst_Report_others", "@qrytype~@codeno~@sypply_type~@periodfrom~@periodto",
                                new object[] { "getHSNwisesummary", codeno, supplytype, pfrom, pto });


            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "HsnWisSmry";

            return ds;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }


    /// <summary>
    /// Sends the workbook bytes stored in Session["ExcelExcel"] as an attachment named Compare.xls.
    /// An earlier request in the same session must have run print_gstr9comapre or
    /// print_gstr9comapreDetail to store them.
    /// </summary>
    private void Download_ExcelFile()
    {
        string filename = "Compare.xls";
        byte[] buffer = (byte[])Session["ExcelExcel"];
        Response.Clear();
        Response.ContentType = "application/octet-stream";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + filename + "\"");
        // Headers are flushed before the body, so the attachment headers are fixed before the
        // bytes go out.
        Response.Flush();
        Response.BinaryWrite(buffer);
        // Response.End stops the rest of the page lifecycle, so nothing else can be appended to
        // the binary download.
        Response.End();


    }

    #region New Excel On  Gst9comapre Report


    /// <summary>
    /// Builds a two-pass comparison workbook from a JSON table posted in the request body. It picks
    /// the GSTR-9, 4X or 9A writer from the Formtype query value, then returns the .xls as Base64
    /// text and keeps the raw bytes in session.
    /// </summary>
    private void print_gstr9comapre()
    {
        string radiResultId = "";

        string codeno = Session["GstCodeNo"].ToString();
        int AssYear = Convert.ToInt16(queryParams["AssYear"].ToString());
        string Formtype = queryParams["Formtype"].ToString();

        string tableJson;
        // The whole request body is read as text; it is expected to be a JSON array of row
        // objects.
        using (StreamReader reader = new StreamReader(Request.InputStream))
        {
            tableJson = reader.ReadToEnd();
        }
        // Newtonsoft's DataTable conversion turns each array element into a row, and each property
        // becomes a column.
        DataTable TblCompare = (DataTable)Newtonsoft.Json.JsonConvert.DeserializeObject(tableJson, (typeof(DataTable)));
        DataSet TableInfo = GetPinfoData(codeno, AssYear);



        IWorkbook book = Factory.CreateWorkbook();

        // An empty first table from GetPinfoData ends the request with the "E01" message instead
        // of a workbook.
        if (TableInfo.Tables[0].Rows.Count > 0)
        {

            Coffice cmpdetail = new Coffice();
            DataRow dr = cmpdetail.GetClientDetailDro("Name", codeno, 0);

            string compname = dr["Name"].ToString();
            string compgstin = dr["GSTIN"].ToString();


            if (book != null)
            {

                // "9" must match exactly, while "4x" is compared case-insensitively, so "4X" also
                // selects the 4X writer. Any other value, including an empty one, falls to the 9A
                // writer. Each writer is called first with 1 and then with 0.
                if (Formtype == "9")
                {
                    print_gstr9comapreExcel_All(ref book, AssYear, compname, compgstin, codeno, TblCompare, 1);
                    print_gstr9comapreExcel_All(ref book, AssYear, compname, compgstin, codeno, TblCompare, 0);

                }
                else if (Formtype.ToLower() == "4x".ToLower())
                {
                    print_gstr4xcomapreExcel_All(ref book, AssYear, compname, compgstin, codeno, TblCompare, 1);
                    print_gstr4xcomapreExcel_All(ref book, AssYear, compname, compgstin, codeno, TblCompare, 0);


                }
                else
                {
                    print_gstr9AcomapreExcel_All(ref book, AssYear, compname, compgstin, codeno, TblCompare, 1);
                    print_gstr9AcomapreExcel_All(ref book, AssYear, compname, compgstin, codeno, TblCompare, 0);
                }





            }

        }
        else
        {
            radiResultId = "E01 There is no record available to print";
            Response.Clear();
            Response.Write(radiResultId);
            Response.End();
            return;

        }

        if (book != null)
        {

            // The workbook is saved in the legacy .xls format to memory and then copied into a
            // byte array of the stream's full length.
            System.IO.Stream stream = new System.IO.MemoryStream();
            book.SaveAs(stream, XlFileFormat.xlWorkbookNormal);

            byte[] bytes = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(bytes, 0, (int)stream.Length);
            stream.Close();

            // The Base64 text is both stored in the hidden field and written as the whole response
            // body, so the client receives text rather than binary.
            hdnExcelData.Value = Convert.ToBase64String(bytes);

            // sFilename and sXLVal are set with Session.Add, so a repeat call overwrites the
            // earlier values.
            Session.Add("sFilename", "clt.xls");

            Session.Add("sXLVal", "ExcelReport");


            // The raw bytes stay in session for Download_ExcelFile; each new report replaces the
            // previous one.
            Session["ExcelExcel"] = bytes;
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();




        }



    }


    #endregion




    #region New Excel On  Gst9comapre Report



    /// <summary>
    /// Creates an empty 17-column table for comparison rows. Columns added by name are
    /// string-typed, and their order must match the Rows.Add call in print_gstr9comapreDetail.
    /// </summary>
    private DataTable getTblCompare()
    {
        DataTable TblCompare = new DataTable

        {
            Columns = { "mst_id", "RowSrNo", "rInfo", "Particular", "Pdesc", "TaxPayble", "PayCash", "trnovr", "txval", "camt", "samt", "iamt", "csamt", "Interest", "Penalty", "LateFees", "cSource" }
        };
        return TblCompare;
    }
    /// <summary>
    /// Creates an empty 13-column table for summary rows. Its column order must match the
    /// TblSummary Rows.Add call.
    /// </summary>
    private DataTable getTblCompareSummary()
    {
        DataTable TblSummary = new DataTable

        {
            Columns = { "tid", "mst_id", "RowSrNo", "rInfo", "pdesc", "eSource", "TemplateId", "FormType", "AutoCal", "Details", "Particular", "Linked", "ShwSource" }
        };

        return TblSummary;
    }
    /// <summary>
    /// Reads a posted JSON object whose "data" property holds "TblCompare" and "TblSummary" arrays,
    /// copies them into the two string tables, and passes both to print_gstr9comapreExcel_Detail.
    /// The output steps match print_gstr9comapre: the same E01 check, the same Base64 reply and the
    /// same session bytes.
    /// </summary>
    private void print_gstr9comapreDetail()
    {
        string radiResultId = "";

        string codeno = Session["GstCodeNo"].ToString();
        int AssYear = Convert.ToInt16(queryParams["AssYear"].ToString());


        string tableJson;
        using (StreamReader reader = new StreamReader(Request.InputStream))
        {
            tableJson = reader.ReadToEnd();
        }


        JObject obj = (JObject)JsonConvert.DeserializeObject(tableJson);
        DataTable TblCompare = getTblCompare();
        DataTable TblSummary = getTblCompareSummary();


        // These holders are declared once and never cleared. A property missing from an element
        // keeps the previous element's value, or "" for the first. mst_id, RowSrNo, rInfo,
        // Particular and Pdesc are shared by both arrays, so a summary row can inherit them from
        // the last compare row.
        String mst_id = "", RowSrNo = "", rInfo = "", Particular = "", Pdesc = "", TaxPayble = "", PayCash = "", trnovr = "", txval = "", camt = "", samt = "", iamt = "", csamt = "";
        String Interest = "", Penalty = "", LateFees = "", cSource = "";
        String tid = "", TemplateId = "", FormType = "", AutoCal = "", Details = "", Linked = "", ShwSource = "", eSource = "";


        // Only the "data" property is processed; every other top-level property is skipped. The
        // cast to JProperty holds because every child of a JObject is a property.
        foreach (JToken token in obj.Children())
        {
            JProperty prop = (JProperty)token;

            if (prop.Name == "data")
            {
                JObject Data = (JObject)prop.Value.ToObject<JObject>();
                foreach (JToken token1 in Data.Children())
                {
                    JProperty prop1 = (JProperty)token1;
                    // Array names and field names are matched case-insensitively, and fields with
                    // any other names are ignored. Each value is stored as its ToString text.
                    if (prop1.Name.ToLower() == "TblCompare".ToLower())
                    {

                        JArray main2 = (JArray)prop1.Value.ToObject<JArray>();
                        for (int ij = 0; ij < main2.Count; ij++)
                        {
                            // Every array element must be a JSON object; anything else makes this
                            // cast throw.
                            JObject det2 = (JObject)main2[ij];


                            foreach (JToken token2 in det2.Children())
                            {

                                JProperty prop2 = (JProperty)token2;
                                if (prop2.Name.ToLower() == "mst_id".ToLower()) mst_id = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "RowSrNo".ToLower()) RowSrNo = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "rInfo".ToLower()) rInfo = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "Particular".ToLower()) Particular = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "Pdesc".ToLower()) Pdesc = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "TaxPayble".ToLower()) TaxPayble = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "PayCash".ToLower()) PayCash = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "trnovr".ToLower()) trnovr = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "txval".ToLower()) txval = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "camt".ToLower()) camt = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "samt".ToLower()) samt = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "iamt".ToLower()) iamt = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "csamt".ToLower()) csamt = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "Interest".ToLower()) Interest = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "Penalty".ToLower()) Penalty = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "LateFees".ToLower()) LateFees = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "cSource".ToLower()) cSource = (prop2.Value).ToString();
                            }
                            // One row is added per array element, even if it had none of the
                            // expected fields.
                            TblCompare.Rows.Add(mst_id, RowSrNo, rInfo, Particular, Pdesc, TaxPayble, PayCash, trnovr, txval, camt, samt, iamt, csamt, Interest, Penalty, LateFees, cSource);
                        }
                    }
                    // This is a separate if rather than else-if, so both arrays are read from the
                    // same "data" object in whatever order they appear.
                    if (prop1.Name.ToLower() == "TblSummary".ToLower())
                    {

                        JArray main2 = (JArray)prop1.Value.ToObject<JArray>();
                        for (int ij = 0; ij < main2.Count; ij++)
                        {
                            JObject det2 = (JObject)main2[ij];
                            foreach (JToken token2 in det2.Children())
                            {
                                JProperty prop2 = (JProperty)token2;
                                if (prop2.Name.ToLower() == "tid".ToLower()) tid = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "mst_id".ToLower()) mst_id = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "RowSrNo".ToLower()) RowSrNo = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "rInfo".ToLower()) rInfo = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "Pdesc".ToLower()) Pdesc = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "eSource".ToLower()) eSource = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "TemplateId".ToLower()) TemplateId = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "FormType".ToLower()) FormType = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "AutoCal".ToLower()) AutoCal = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "Details".ToLower()) Details = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "Particular".ToLower()) Particular = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "Linked".ToLower()) Linked = (prop2.Value).ToString();
                                if (prop2.Name.ToLower() == "ShwSource".ToLower()) ShwSource = (prop2.Value).ToString();

                            }
                            // The values are listed in getTblCompareSummary's column order.
                            TblSummary.Rows.Add(tid, mst_id, RowSrNo, rInfo, Pdesc, eSource, TemplateId, FormType, AutoCal, Details, Particular, Linked, ShwSource);

                        }
                    }
                }
            }

        }

        DataSet TableInfo = GetPinfoData(codeno, AssYear);



        IWorkbook book = Factory.CreateWorkbook();

        if (TableInfo.Tables[0].Rows.Count > 0)
        {

            Coffice cmpdetail = new Coffice();
            DataRow dr = cmpdetail.GetClientDetailDro("Name", codeno, 0);

            string compname = dr["Name"].ToString();
            string compgstin = dr["GSTIN"].ToString();


            if (book != null)
            {


                // Unlike print_gstr9comapre, there is no Formtype branch here: a single detail
                // writer receives both tables.
                print_gstr9comapreExcel_Detail(ref book, AssYear, compname, compgstin, codeno, TblCompare, TblSummary);

            }

        }
        else
        {
            radiResultId = "E01 There is no record available to print";
            Response.Clear();
            Response.Write(radiResultId);
            Response.End();
            return;

        }

        if (book != null)
        {

            System.IO.Stream stream = new System.IO.MemoryStream();
            book.SaveAs(stream, XlFileFormat.xlWorkbookNormal);

            byte[] bytes = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(bytes, 0, (int)stream.Length);
            stream.Close();

            hdnExcelData.Value = Convert.ToBase64String(bytes);

            Session.Add("sFilename", "clt.xls");

            Session.Add("sXLVal", "ExcelReport");


            Session["ExcelExcel"] = bytes;
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();




        }



    }

    #endregion

    #endregion
}
