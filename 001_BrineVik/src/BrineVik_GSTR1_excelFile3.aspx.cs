/*
 * Builds an Excel mismatch report for the b2cs, nil or at section and returns it as Base64 text.
 * Page_Load copies the query string, sets the grid colors and, when action is createMismatch,
 * calls the print method chosen by type. Each print method gets a DataSet from
 * GetData_createMismatch, which picks a per-month stored procedure or the ClsXLimport call. It
 * then writes, for each non-empty even-indexed table, two title rows, a two-sided band header, one
 * line per data row and a totals line. Cells go through print_excelValueMultiplesheet, amounts are
 * summed through CDec, and the bytes go into the session and the response body.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using BrineVik;
using EvraNia.CommFunctions;
using Gst_XLimport;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.GZip;


using ICSharpCode.SharpZipLib.Zip;

using ICSharpCode.SharpZipLib.Core;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using NativeExcel;
using System.Security.Cryptography;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using COfficeExt;

public partial class BrineVik_GSTR1_excelFile3 : System.Web.UI.Page
{


    /// <summary>
    /// Holds the Base64 text of the generated workbook. Each print method sets it just before
    /// writing that same text as the entire response, so its value only matters within one report
    /// request.
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField hdnExcelData;
    /// <summary>
    /// Read by getMonthshortFirstThree. While it is 0 that method returns month abbreviations for
    /// "1" to "12"; any other value switches it to quarter labels for "1" to "4".
    /// </summary>
    int GlobalIsoptQtr = 0;
    /// <summary>
    /// ColHeadingGridinner and ColGridTotal receive their colors at construction. The other Color
    /// fields here stay Color.Empty until Page_Load assigns them on each request.
    /// </summary>
    protected Color ColHeadingBack;
    protected Color ColHeading;
    protected Color ColHeading3;
    protected Color ColHeadingGridinner = Color.LightYellow;
    protected Color ColHeadingGrid;
    protected Color ColGridTotal = Color.LightGray;
    protected Color ColGrossNet;
    protected decimal[] printGrossAmt = new decimal[5];
    protected decimal[] printNetAmt = new decimal[5];
    decimal diff1Cumm_3, diff2Cumm_3, diff3Cumm_3, diff4Cumm_3, diff5Cumm_3;
    decimal diff1Cumm_4, diff2Cumm_4, diff3Cumm_4, diff4Cumm_4, diff5Cumm_4;

    /// <summary>
    /// Writable copy of the request query string, made in Page_Load. GetData_createMismatch and the
    /// print methods read type, year, period, amdYear and IsPrintAllMonth from it, so Page_Load
    /// must fill it before any of them runs.
    /// </summary>
    NameValueCollection q;
    /// <summary>
    /// Defaults to "1" and is replaced only when the query string carries a UtilInstal value.
    /// </summary>
    private string UtilInstal = "1";
    private string invtype = "";
    private string action = "";
    private string Heading2Rows = "";
    private string supply_type = "in";
    int maxitemxls = 25000;

    string tempPath = System.IO.Path.GetTempPath();

    decimal[] Gntottxval = new decimal[12];
    decimal[] Gntotiamt = new decimal[12];
    decimal[] Gntotcamt = new decimal[12];
    decimal[] Gntotsamt = new decimal[12];
    decimal[] Gntotcess = new decimal[12];

    /// <summary>
    /// Runs on every request. It sets colors, reads the query string and, only for action
    /// createMismatch, hands control to one print method, which ends the response itself. For any
    /// other action no report is generated and the method simply returns.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

        // These colors are assigned before the dispatch below because the print methods read
        // ColHeadingGrid to fill the left-hand band of their header rows. Without this assignment
        // that band would use Color.Empty.
        ColHeading = System.Drawing.Color.FromArgb(41, 117, 181);
        ColHeadingGrid = System.Drawing.Color.FromArgb(181, 199, 231);
        ColGrossNet = System.Drawing.Color.FromArgb(255, 217, 102);
        ColHeadingBack = System.Drawing.Color.White;
        ColHeading3 = System.Drawing.Color.FromArgb(212, 208, 200);

        // Request.QueryString is read-only, so a new NameValueCollection is built from it. Looking
        // up an absent key on it returns null rather than throwing.
        q = new NameValueCollection(HttpContext.Current.Request.QueryString);
        if (q["UtilInstal"] != null)
            this.UtilInstal = q["UtilInstal"].ToString();
        invtype = "";
        action = "";


       string tmptype = (q["tmptype"] != null) ? q["tmptype"].ToString() : "";

       // With an empty query string, action and invtype keep the empty values set just above. The
       // createMismatch check below then fails and no report is produced.
       if (Request.QueryString.Count > 0)
       {


           if (q["action"] != null)
            this.action = q["action"];

           if (q["invtype"] != null)
            this.invtype = q["invtype"];


       }
       // q["type"] must be present once action is createMismatch, because ToString is called on it
       // directly. The value is trimmed and lower-cased first, so " B2CS " selects the same branch
       // as "b2cs".
       if (action == "createMismatch")
       {
           #region b2cs

           // The three checks are separate if statements, but their literals differ, so at most
           // one print method runs. Each of them ends the response with Response.End, which stops
           // the request at that point.
           if (q["type"].ToString().Trim().ToLower() == "b2cs")
               print_createMismatch_b2cs();


           #endregion
           #region nil

           if (q["type"].ToString().Trim().ToLower() == "nil")
               print_createMismatch_nil();


           #endregion
           #region at

           if (q["type"].ToString().Trim().ToLower() == "at")
               print_createMismatch_at();


           #endregion
       }

    }



    /// <summary>
    /// Passes an empty IsPrintAllMonth, which is not "1". Callers of this overload therefore always
    /// get the ClsXLimport path, never the per-month stored procedure.
    /// </summary>
    DataSet GetData_createMismatch(string qtype, string amdYear)
    {
        return GetData_createMismatch(qtype, amdYear, "");
    }

    /// <summary>
    /// Maps the section code to the action name and type text used by the data calls, fetches the
    /// mismatch tables and names the first four by position. Returns null when the fetch fails: the
    /// inner catch leaves ds null, and the table naming that follows then throws into the outer
    /// catch.
    /// </summary>
    DataSet GetData_createMismatch(string qtype, string amdYear, string IsPrintAllMonth)
    {
        DataSet ds = null;
        string nd_qType = "";
        string rv_qtype = "";

        // Comparisons are case-insensitive because both sides are lower-cased. Each test is an
        // exact match, so "MisMatchAdvance" never catches "MisMatchAdvanceInv", whatever the order
        // of the tests.
        if (qtype.ToLower() == "MisMatchAdvanceInv".ToLower())
        {
            nd_qType = "MisMatchAdvanceInv";
            rv_qtype = "Advance payment invoice Issued";
        }
        else if (qtype.ToLower() == "MisMatchAdvance".ToLower())
        {
            nd_qType = "MisMatchAdvance";
            rv_qtype = "Advance payment invoice pending";
        }
        else if (qtype.ToLower() == "b2b".ToLower() || qtype.ToLower() == "b2cl".ToLower() ||
            qtype.ToLower() == "b2cs".ToLower() || qtype.ToLower() == "exp".ToLower() || qtype.ToLower() == "nil".ToLower() ||
            qtype.ToLower() == "at".ToLower())
        {
            // All six sale sections share the MisMatchSale action. Each forwards the caller's own
            // qtype text, with its original casing, as the type argument.
            nd_qType = "MisMatchSale";
            rv_qtype = qtype;
        }
        else if (qtype.ToLower() == "CRDR_RD".ToLower())
        {
            nd_qType = "MisMatchCrDr";
            rv_qtype = "CRDR_RD";
        }
        else if (qtype.ToLower() == "CRDR_URD".ToLower())
        {
            nd_qType = "MisMatchCrDr";
            rv_qtype = "CRDR_URD";
        }


        // An unrecognised qtype reaches this point with nd_qType and rv_qtype both still empty.
        // The per-month branch then overwrites nd_qType, while the ClsXLimport branch receives
        // both empty strings.
        try
        {


                    // Only the exact string "1" selects the per-month path. It replaces the action
                    // name chosen above rather than adding to it, and rv_qtype is still passed
                    // through as @type.
                    if (IsPrintAllMonth == "1")
                    {
                        string ncSpname = "usp_gst_XL_MismatchReportB2CS_Annual";
                        nd_qType = "MisMatchSale_monthly";
                        
                        // nil and at share the advance annual procedure and differ only in the
                        // action name they pass. Any other type, b2cs included, keeps the B2CS
                        // annual procedure and MisMatchSale_monthly set just above.
                        if (qtype.ToLower() == "nil".ToLower())
                        {
                            ncSpname = "usp_gst_XL_MismatchReportAdv_Annual";
                            nd_qType = "MisMatchNil_monthly";
                        }
                        else if(qtype.ToLower() == "at".ToLower())
                        {
                            ncSpname = "usp_gst_XL_MismatchReportAdv_Annual";
                            nd_qType = "MisMatchAdv_monthly";
                        }
                        // Created for the financial year parsed from q["year"]. This line sits
                        // outside the inner try, so a non-numeric year throws from Convert.ToInt32
                        // straight into the outer catch, and the method returns null.
                        dataConnSQL dbclx = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(q["year"]));
                        try
                        {
                            // The tilde-separated name list pairs with the value array by
                            // position. @action_type gets nd_qType, @codeno the session client
                            // code, @finyear and @period the query values, @supplytype "out",
                            // @Source "E" and @type rv_qtype. A new parameter must be added at the
                            // same position in both.
                            ds = dbclx.FillDataset(ncSpname,
                            "@action_type~@codeno~@finyear~@period~@supplytype~@Source~@type",
                            new object[] { nd_qType, Session["gstCodeNo"].ToString(), q["year"].ToString(), q["period"].ToString(), "out", "E", rv_qtype });

                             // The first result table is discarded, so the procedure's second
                             // table becomes Tables[0] and is the one named newInvoice below. If
                             // the fill throws, the empty catch keeps ds null.
                             ds.Tables.Remove(ds.Tables[0]);
                        }
                        catch(Exception exx)
                        {
                            
                        }
                    }
                    else
                    {
                        // Non-monthly path. The ClsXLimport helper receives, in order: the session
                        // client code, year, period, "out", the mapped action, "0", the type text,
                        // "Excel", the WithSqlParameters source, false, the amdYear received and
                        // an empty string.
                        ClsXLimport cls = new ClsXLimport();


                       ds = cls.CreateMismatchXL_Amd(Session["gstCodeNo"].ToString(),
                                               q["year"].ToString(),
                                               q["period"].ToString(),
                                               "out",
                                               nd_qType,
                                               "0", rv_qtype, "Excel", ClsXLimport.ExecutionSource.WithSqlParameters, false, amdYear, "");

                    }
                    
			// Tables are named by position after any removal above. A DataSet with fewer tables
			// gets only the names that apply, and tables past the fourth keep their own names. A
			// null ds throws here, and the outer catch turns that into a null return.
			ds.Tables[0].TableName = "newInvoice";
			  if (ds.Tables.Count > 1)
				ds.Tables[1].TableName = "missingInvoice";
			  if (ds.Tables.Count > 2) 
				ds.Tables[2].TableName = "editedInvoice";
            if (ds.Tables.Count > 3) 
                ds.Tables[3].TableName = "detailInvoice";

        }
        catch (Exception ex)
        {
        }

        // Returns the named DataSet, or null when the fetch failed. The print methods use
        // ds.Tables directly, so they require a non-null result.
        return ds;
    }
    /// <summary>
    /// Writes the b2cs mismatch workbook. Columns A–D identify the row (serial, type, place of
    /// supply, rate). E–J show the values from the fields without the _soft suffix under "As per
    /// Books", K–P show the _soft fields under "As per data Filed on GSTN", and Q holds the match
    /// status.
    /// </summary>
    void print_createMismatch_b2cs()
    {
        // A missing year yields 0 through Convert.ToInt32 of a null string, while non-numeric text
        // throws. The value appears in every block's first title line.
        int year = Convert.ToInt32(q["year"]);


        // amdYear and IsPrintAllMonth are required here, since ToString is called on them
        // directly. The returned ds must be non-null for the loop below to run.
        DataSet ds = GetData_createMismatch(q["type"].ToString(), q["amdYear"].ToString(), q["IsPrintAllMonth"].ToString());

        // Factory.CreateWorkbook builds the workbook in memory. If it returns null, the method
        // returns without writing any response.
        IWorkbook wb = Factory.CreateWorkbook();
        string sheetname = "B2c Small Mismatch (Annual)";

        // col_width is the number of columns, counted from A, that the title merge and the
        // title-row wrap and borders span. A value of 11 reaches column K, while the data uses
        // columns A to Q.
        int col_width = 11;
        int sheet = 1;

        if (wb != null)
        {
            string printStr = "";
            // One worksheet is added, and every block is written to the worksheet at index sheet,
            // one below another. The row counter, not the sheet, separates the tables.
            wb.Worksheets.Add();
            int row = 1;
            string rng_cell;
            // Only even-indexed tables (0, 2, 4, …) are printed as blocks, so with four tables the
            // loop prints Tables[0] and Tables[2]. If no even-indexed table has rows, an empty
            // workbook is still saved and sent.
            for (int i = 0; i < ds.Tables.Count; i += 2)
            {

                // Empty tables are skipped entirely. No title, header or totals appear for them,
                // and row does not advance.
                if (ds.Tables[i].Rows.Count > 0)
                {

                    rng_cell = "A" + row.ToString();


                    // The client name is looked up again for every printed block, using the
                    // session client code through sCodeNo.
                    EvraNia.Coffice ocommfun = new EvraNia.Coffice();
                    System.Data.DataRow dc = ocommfun.GetClientDetailDro("Name", this.sCodeNo, 0);

                    string headerName = dc["Name"].ToString();
                    // With year 2023, the first title row reads "<client name> (F.Y.:2023-2024)".
                    string headerRowYear = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

                    headerName = headerName + " (" + headerRowYear + ")";
                    // The sheet is renamed on every block, to the same text each time.
                    wb.Worksheets[sheet].Name = "B2c Small";




                    wb.Worksheets[sheet].Cells[rng_cell].Font.Name = "Arial";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Size = 10;
                    wb.Worksheets[sheet].Cells[rng_cell].Value = headerName;
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[1,1, 1, col_width].Merge();

                    row++;
                    rng_cell = "A" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Name = "Arial";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Size = 10;
                    // In per-month mode each block's second title line comes from its first row's
                    // Period. Values up to 9 gain a leading zero so getMonthshort can match them:
                    // Period "3" → "03" → "B2c Small Mismatch (March)", while "11" passes through
                    // as "November". A Period that is not a whole number makes Convert.ToInt16
                    // throw.
                    if (q["IsPrintAllMonth"].ToString() == "1")
                         sheetname = "B2c Small Mismatch (" + getMonthshort(Convert.ToInt16(ds.Tables[i].Rows[0]["Period"].ToString()) <= 9 ? "0" + Convert.ToInt16(ds.Tables[i].Rows[0]["Period"].ToString()).ToString() : ds.Tables[i].Rows[0]["Period"].ToString()) + ")";
                    wb.Worksheets[sheet].Cells[rng_cell].Value = sheetname;
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[1, 1, 1, col_width].Merge();



                    // Setting ColumnWidth on a row-1 cell sizes the whole column, so these widths
                    // hold for every block below. They are re-applied with the same values on each
                    // block.
                    wb.Worksheets[sheet].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
                    wb.Worksheets[sheet].Cells["B1"].ColumnWidth = Convert.ToDouble(10);
                    wb.Worksheets[sheet].Cells["C1"].ColumnWidth = Convert.ToDouble(20);
                    wb.Worksheets[sheet].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
                    wb.Worksheets[sheet].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["I1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["J1"].ColumnWidth = Convert.ToDouble(20);
                    wb.Worksheets[sheet].Cells["K1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["L1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["M1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["N1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["O1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["P1"].ColumnWidth = Convert.ToDouble(20);
                    wb.Worksheets[sheet].Cells["Q1"].ColumnWidth = Convert.ToDouble(10);



                    // Band row. A–D is an unlabeled merged cell in the base grid color, E–J and
                    // K–P are merged captions for the two sides, and Q is a bordered blank above
                    // the Matched column.
                    row++;
                    rng_cell = "A" + row.ToString();

                    wb.Worksheets[sheet].Cells[rng_cell].Value = "";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[row, 1, row, 4].Merge();
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    wb.Worksheets[sheet].Range[row, 1, row, 4].Interior.Color = ColHeadingGrid;
                    wb.Worksheets[sheet].Range[row, 1, row, 4].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 1, row, 4].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 1, row, 4].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 1, row, 4].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;


                    // The book side spans columns 5 to 10 (E–J), matching the six value fields
                    // without the _soft suffix written in each data row.
                    rng_cell = "E" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "As per Books";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[row, 5, row, 10].Merge();
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    wb.Worksheets[sheet].Range[row, 5, row, 10].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 5, row, 10].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 5, row, 10].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 5, row, 10].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    // Local fills for the book side: the dark fill with white text marks its
                    // header, and the lighter one is used for its data cells. The two colors
                    // defined further down play the same roles for the GSTN side.
                    Color ColHeadingGrid2 = System.Drawing.Color.FromArgb(47, 117, 181);
                    Color ColHeadingGrid20 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
                    wb.Worksheets[sheet].Range[row, 5, row, 10].Interior.Color = ColHeadingGrid2;
                    wb.Worksheets[sheet].Range[row, 5, row, 10].Font.Color = System.Drawing.Color.White;

                    // The GSTN side spans columns 11 to 16 (K–P), matching the six _soft fields
                    // written in each data row.
                    rng_cell = "K" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "As per data Filed on GSTN";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[row, 11, row, 16].Merge();
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    wb.Worksheets[sheet].Range[row, 11, row, 16].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 11, row, 16].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 11, row, 16].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 11, row, 16].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    Color ColHeadingGrid3 = System.Drawing.ColorTranslator.FromHtml("#ffc000");
                    Color ColHeadingGrid4 = System.Drawing.ColorTranslator.FromHtml("#fff2cc");
                    wb.Worksheets[sheet].Range[row, 11, row, 16].Interior.Color = ColHeadingGrid3;

                    rng_cell = "Q" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;



                    // Column-title row. Each caption is written cell by cell with bold, centered
                    // text and four borders. The order of the captions must stay in step with the
                    // fields written in the data loop.
                    row++;
                    rng_cell = "A" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "SRNo.";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;



                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "B" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Type";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;



                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    rng_cell = "C" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Place of supply";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "D" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Rate";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "E" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Taxable Value";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "F" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "IGST";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "G" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "CGST";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "H" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "SGST";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "I" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Cess Amount";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "J" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "E-Commerce GSTIN";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "K" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Taxable Value";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "L" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "IGST";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "M" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "CGST";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "N" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "SGST";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "O" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Cess Amount";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "P" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "E-Commerce GSTIN";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "Q" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Matched";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;




                    // Gives the column-title row the same three fills as the band row above. The
                    // per-cell writes before this only set text, bold, alignment and borders.
                    wb.Worksheets[sheet].Range[row, 1, row, 4].Interior.Color = ColHeadingGrid;
                    wb.Worksheets[sheet].Range[row, 5, row, 10].Interior.Color = ColHeadingGrid2;
                    wb.Worksheets[sheet].Range[row, 5, row, 10].Font.Color = System.Drawing.Color.White;
                    wb.Worksheets[sheet].Range[row, 11, row, 16].Interior.Color = ColHeadingGrid3;
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    // WrapText and the outer borders here span col_width columns from A, so they
                    // cover A–K of the title row.
                    wb.Worksheets[sheet].Range[row, 1, row, col_width].WrapText = true;
                    wb.Worksheets[sheet].Cells[row, 1, row, col_width].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[row, 1, row, col_width].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[row, 1, row, col_width].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[row, 1, row, col_width].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    // SrNo restarts at 1 for every block.
                    int SrNo = 0;
                    // Select with an empty filter and sort returns every row of the table, in its
                    // current order, as an array.
                    DataRow[] rows = ds.Tables[i].Select("", "");
                    // The tot_ letters do not follow the column letters: E→tot_e, F→tot_d,
                    // G→tot_j, H→tot_h, I→tot_i, K→tot_k, L→tot_c, M→tot_g, N→tot_b, O→tot_a.
                    // Check this map when adding or moving a column.
                    decimal tot_a, tot_b, tot_c, tot_d, tot_e, tot_f, tot_g, tot_h, tot_i, tot_j, tot_k;
                    tot_a = tot_b = tot_c = tot_d = tot_e = tot_f = tot_g = tot_h = tot_i = tot_j = tot_k = 0;

                    for (int j = 0; j < rows.Length; j++)
                    {
                        SrNo++;

                        #region rows
                        // Each data row moves down one line, so the first data row of a block
                        // lands directly under the column titles. For the first block that is row
                        // 5.
                        row++;
                        rng_cell = "A" + row.ToString();
                        printStr = SrNo.ToString();
                        // mflag 0 writes the text as-is, so the serial, type, place and rate cells
                        // stay text.
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);

                        rng_cell = "B" + row.ToString();
                        printStr = rows[j]["b2cstype"].ToString();

                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);

                        rng_cell = "C" + row.ToString();
                        printStr = rows[j]["state_cd"].ToString();

                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);
                        rng_cell = "D" + row.ToString();
                        printStr = rows[j]["rate"].ToString();

                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);

                        // Book-side data cells get the light fill before their values are written.
                        // The GSTN side gets its fill after the whole row is written.
                        wb.Worksheets[sheet].Range[row, 5, row, 10].Interior.Color = ColHeadingGrid20;

                        rng_cell = "E" + row.ToString();
                        printStr = rows[j]["Taxablevalue"].ToString();
                        // Totals add CDec of each text, which is rounded to two places, while the
                        // cell stores the full parsed value. Rows "10.234" and "5.118" store
                        // 10.234 and 5.118, but the total becomes 10.23 + 5.12 = 15.35.
                        // Non-numeric text adds 0.
                        tot_e += CDec(printStr);
                        // mflag 1 stores the amount as a number with a two-decimal display format.
                        // An empty value leaves the cell unwritten.
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);


                        rng_cell = "F" + row.ToString();
                        printStr = rows[j]["iamt"].ToString();
                        tot_d += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        rng_cell = "G" + row.ToString();
                        printStr = rows[j]["camt"].ToString();
                        tot_j += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        rng_cell = "H" + row.ToString();
                        printStr = rows[j]["samt"].ToString();
                        tot_h += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        rng_cell = "I" + row.ToString();
                        printStr = rows[j]["csamt"].ToString();
                        tot_i += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        rng_cell = "J" + row.ToString();
                        printStr = rows[j]["etin"].ToString();
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);

                        rng_cell = "K" + row.ToString();
                        // From here the same measures are read from the _soft fields and placed on
                        // the GSTN side.
                        printStr = rows[j]["taxablevalue_soft"].ToString();
                        tot_k += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);


                        rng_cell = "L" + row.ToString();
                        printStr = rows[j]["iamt_soft"].ToString();
                        tot_c += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        rng_cell = "M" + row.ToString();
                        printStr = rows[j]["camt_soft"].ToString();
                        tot_g += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        rng_cell = "N" + row.ToString();
                        printStr = rows[j]["samt_soft"].ToString();
                        tot_b += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        rng_cell = "O" + row.ToString();
                        printStr = rows[j]["csamt_soft"].ToString();
                        tot_a += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        rng_cell = "P" + row.ToString();
                        printStr = rows[j]["etin_soft"].ToString();
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);

                        rng_cell = "Q" + row.ToString();
                        // The match status is written as plain text for each row.
                        printStr = rows[j]["MatchStatus"].ToString();
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);
                        wb.Worksheets[sheet].Range[row, 11, row, 16].Interior.Color = ColHeadingGrid4;


                        #endregion
                    }
                    // Two increments leave one blank line before the totals. With three data rows
                    // on rows 5, 6 and 7, the totals land on row 9.
                    row++; row++;
                    #region totals
                    rng_cell = "A" + row.ToString();
                    printStr = "";
                    // Totals cells are written bold, and the label cells carry empty text.
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, true, sheet);

                    rng_cell = "B" + row.ToString();
                    printStr = "";
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, true, sheet);

                    rng_cell = "C" + row.ToString();
                    printStr = "Total";
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, true, sheet);

                    rng_cell = "D" + row.ToString();
                    printStr = "";
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, true, sheet);

                    wb.Worksheets[sheet].Range[row, 5, row, 10].Interior.Color = ColHeadingGrid20;

                    rng_cell = "E" + row.ToString();
                    // "####0.00" gives two decimals with no grouping (15.35 → "15.35", 0 →
                    // "0.00"). print_excelValueMultiplesheet then parses that text back into a
                    // number.
                    printStr = tot_e.ToString("####0.00");
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);


                    rng_cell = "F" + row.ToString();
                    printStr = tot_d.ToString("####0.00");
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);

                    rng_cell = "G" + row.ToString();
                    printStr = tot_j.ToString("####0.00");
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);

                    rng_cell = "H" + row.ToString();
                    printStr = tot_h.ToString("####0.00");
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);

                    rng_cell = "I" + row.ToString();
                    printStr = tot_i.ToString("####0.00");
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);

                    rng_cell = "J" + row.ToString();
                    printStr = "";
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, true, sheet);

                    rng_cell = "K" + row.ToString();
                    printStr = tot_k.ToString("####0.00");
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);

                    rng_cell = "L" + row.ToString();
                    printStr = tot_c.ToString("####0.00");
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);

                    rng_cell = "M" + row.ToString();
                    printStr = tot_g.ToString("####0.00");
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);

                    rng_cell = "N" + row.ToString();
                    printStr = tot_b.ToString("####0.00");
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);

                    rng_cell = "O" + row.ToString();
                    printStr = tot_a.ToString("####0.00");
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);

                    rng_cell = "P" + row.ToString();
                    printStr = "";
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, true, sheet);
                    printStr = "";
                    rng_cell = "Q" + row.ToString();
                    // The Matched cell of every block's totals row takes MatchStatus from the
                    // first row of Tables[1], whichever table is being printed. It stays empty
                    // when that table has no rows, and ds must hold at least two tables.
                    if (ds.Tables[1].Rows.Count > 0)
                        printStr = ds.Tables[1].Rows[0]["MatchStatus"].ToString();
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, true, sheet);

                    wb.Worksheets[sheet].Range[row, 8, row, 10].Interior.Color = ColHeadingGrid4;
                    #endregion
                    // Two more increments leave one blank line before the next block. After totals
                    // on row 9, the next block's first title goes on row 11.
                    row++;
                    row++;
                }


            }

            // The workbook is saved into memory in the xlWorkbookNormal format and then copied out
            // as a byte array.
            Stream stream1 = new MemoryStream();
            wb.SaveAs(stream1, XlFileFormat.xlWorkbookNormal);
            byte[] res = new byte[stream1.Length];
            stream1.Position = 0;
            // A MemoryStream returns all requested bytes in one Read, so this single call fills
            // res completely.
            stream1.Read(res, 0, (int)stream1.Length);
            stream1.Close();

            string period = q["period"].ToString();
           
            
            // The same bytes leave two ways: as Base64 text into the hidden field and the
            // response, and as raw bytes into the session.
            hdnExcelData.Value = Convert.ToBase64String((byte[])res);
           
            // These session keys store a file name, a report tag and the raw bytes. Each report
            // request overwrites them.
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = res;
            // Clear discards any output buffered so far, so the body is only the Base64 text. End
            // then stops the request, so the page markup is not rendered.
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();
             
        }


    }
    /// <summary>
    /// Writes the advance-tax mismatch workbook in the same block layout as the b2cs report, but
    /// narrower. A–C hold serial, place of supply and rate; D–E the taxable and cess values from
    /// the fields without the _soft suffix; F–G their _soft counterparts; H the match status.
    /// </summary>
    void print_createMismatch_at()
    {
        int year = Convert.ToInt32(q["year"]);


        DataSet ds = GetData_createMismatch(q["type"].ToString(), q["amdYear"].ToString(), q["IsPrintAllMonth"].ToString());

        IWorkbook wb = Factory.CreateWorkbook();
        string sheetname = "Advance Tax Mismatch (Annual)";

        // col_width 8 makes the title merge and the title-row wrap and borders reach column H, the
        // last column this report writes.
        int col_width = 8;
        int sheet = 1;

        if (wb != null)
        {
            string printStr = "";
            wb.Worksheets.Add();
            int row = 1;
            string rng_cell;
            // Same pairing as the b2cs report: only even-indexed tables become blocks, and empty
            // ones are skipped.
            for (int i = 0; i < ds.Tables.Count; i += 2)
            {

                if (ds.Tables[i].Rows.Count > 0)
                {

                    rng_cell = "A" + row.ToString();


                    EvraNia.Coffice ocommfun = new EvraNia.Coffice();
                    System.Data.DataRow dc = ocommfun.GetClientDetailDro("Name", this.sCodeNo, 0);

                    string headerName = dc["Name"].ToString();
                    string headerRowYear = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

                    headerName = headerName + " (" + headerRowYear + ")";
                    // The sheet name is set to "AT" on every block.
                    wb.Worksheets[sheet].Name = "AT";




                    wb.Worksheets[sheet].Cells[rng_cell].Font.Name = "Arial";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Size = 10;
                    wb.Worksheets[sheet].Cells[rng_cell].Value = headerName;
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[1,1, 1, col_width].Merge();
                    row++;

                    rng_cell = "A" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Name = "Arial";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Size = 10;
                    // Per-month titles follow the same padding rule as the b2cs report. Period "4"
                    // becomes "04", and the line reads "Advance Tax Mismatch (April)".
                    if (q["IsPrintAllMonth"].ToString() == "1")
                        sheetname = "Advance Tax Mismatch (" + getMonthshort(Convert.ToInt16(ds.Tables[i].Rows[0]["Period"].ToString()) <= 9 ? "0" + Convert.ToInt16(ds.Tables[i].Rows[0]["Period"].ToString()).ToString() : ds.Tables[i].Rows[0]["Period"].ToString()) + ")";
                    wb.Worksheets[sheet].Cells[rng_cell].Value = sheetname;
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[1, 1, 1, col_width].Merge();



                    // Column widths for the eight columns A–H, applied through row-1 cells and
                    // repeated for each block.
                    wb.Worksheets[sheet].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
                    wb.Worksheets[sheet].Cells["B1"].ColumnWidth = Convert.ToDouble(20);
                    wb.Worksheets[sheet].Cells["C1"].ColumnWidth = Convert.ToDouble(10);
                    wb.Worksheets[sheet].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["H1"].ColumnWidth = Convert.ToDouble(10);



                    // Band row: A–C unlabeled, D–E the merged "As per Books", F–G the merged "As
                    // per data Filed on GSTN", and H a bordered blank.
                    row++;
                    rng_cell = "A" + row.ToString();

                    wb.Worksheets[sheet].Cells[rng_cell].Value = "";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[row, 1, row, 3].Merge();
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    wb.Worksheets[sheet].Range[row, 1, row, 3].Interior.Color = ColHeadingGrid;
                    wb.Worksheets[sheet].Range[row, 1, row, 3].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 1, row, 3].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 1, row, 3].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 1, row, 3].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;


                    // Each side has two columns here, covering taxable value and cess amount only.
                    rng_cell = "D" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "As per Books";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[row, 4, row, 5].Merge();
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    wb.Worksheets[sheet].Range[row, 4, row, 5].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 4, row, 5].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 4, row, 5].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 4, row, 5].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    Color ColHeadingGrid2 = System.Drawing.Color.FromArgb(47, 117, 181);
                    Color ColHeadingGrid20 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
                    wb.Worksheets[sheet].Range[row, 4, row, 5].Interior.Color = ColHeadingGrid2;
                    wb.Worksheets[sheet].Range[row, 4, row, 5].Font.Color = System.Drawing.Color.White;

                    rng_cell = "F" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "As per data Filed on GSTN";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[row, 6, row, 7].Merge();
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    wb.Worksheets[sheet].Range[row, 6, row, 7].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 6, row, 7].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 6, row, 7].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 6, row, 7].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    Color ColHeadingGrid3 = System.Drawing.ColorTranslator.FromHtml("#ffc000");
                    Color ColHeadingGrid4 = System.Drawing.ColorTranslator.FromHtml("#fff2cc");
                    wb.Worksheets[sheet].Range[row, 6, row, 7].Interior.Color = ColHeadingGrid3;

                    rng_cell = "H" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;



                    // The Taxable Value and Cess Amount captions appear twice, once for each side,
                    // in the order the data loop writes them.
                    row++;
                    rng_cell = "A" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "SRNo.";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;



                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "B" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Place of supply";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;



                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    rng_cell = "C" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Rate";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "D" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Taxable Value";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "E" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Cess Amount";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "F" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Taxable Value";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "G" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Cess Amount";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "H" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Matched";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;



                    // Re-applies the band fills to the column-title row, this time over the ranges
                    // A–C, D–E and F–G.
                    wb.Worksheets[sheet].Range[row, 1, row, 3].Interior.Color = ColHeadingGrid;
                    wb.Worksheets[sheet].Range[row, 4, row, 5].Interior.Color = ColHeadingGrid2;
                    wb.Worksheets[sheet].Range[row, 4, row, 5].Font.Color = System.Drawing.Color.White;
                    wb.Worksheets[sheet].Range[row, 6, row, 7].Interior.Color = ColHeadingGrid3;
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[row, 1, row, col_width].WrapText = true;
                    wb.Worksheets[sheet].Cells[row, 1, row, col_width].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[row, 1, row, col_width].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[row, 1, row, col_width].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[row, 1, row, col_width].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    int SrNo = 0;
                    DataRow[] rows = ds.Tables[i].Select("", "");
                    // Column-to-total map: D→tot_d, E→tot_c, F→tot_e, G→tot_h.
                    decimal tot_c, tot_d, tot_e, tot_f, tot_g, tot_h;
                    tot_c = tot_d = tot_e = tot_f = tot_g = tot_h = 0;

                    for (int j = 0; j < rows.Length; j++)
                    {
                        SrNo++;

                        #region rows
                        row++;
                        rng_cell = "A" + row.ToString();
                        printStr = SrNo.ToString();
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);



                        rng_cell = "B" + row.ToString();
                        printStr = rows[j]["state_cd"].ToString();

                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);

                        rng_cell = "C" + row.ToString();
                        printStr = rows[j]["rate"].ToString();

                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);

                        // Light fill for the book-side D–E cells of each data row.
                        wb.Worksheets[sheet].Range[row, 4, row, 5].Interior.Color = ColHeadingGrid20;

                        rng_cell = "D" + row.ToString();
                        printStr = rows[j]["Taxablevalue"].ToString();
                        // Each amount is summed after CDec rounds it to two places. A blank or
                        // non-numeric value adds 0.
                        tot_d += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);


                        rng_cell = "E" + row.ToString();
                        printStr = rows[j]["csamt"].ToString();
                        tot_c += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        rng_cell = "F" + row.ToString();
                        // The _soft fields feed the GSTN side, in columns F and G.
                        printStr = rows[j]["taxablevalue_soft"].ToString();
                        tot_e += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        rng_cell = "G" + row.ToString();
                        printStr = rows[j]["csamt_soft"].ToString();
                        tot_h += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        rng_cell = "h" + row.ToString();
                        printStr = rows[j]["MatchStatus"].ToString();
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);
                        wb.Worksheets[sheet].Range[row, 6, row, 7].Interior.Color = ColHeadingGrid4;


                        #endregion
                    }
                    // Leaves one blank line before the totals, as in the b2cs report.
                    row++; row++;
                    #region totals
                    rng_cell = "A" + row.ToString();
                    printStr = "";
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);

                    // The Total label sits in column B, the first descriptive column of this
                    // layout.
                    rng_cell = "B" + row.ToString();
                    printStr = "Total";
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, true, sheet);

                    rng_cell = "C" + row.ToString();
                    printStr = "";
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, true, sheet);

                    wb.Worksheets[sheet].Range[row, 4, row, 5].Interior.Color = ColHeadingGrid20;

                    rng_cell = "D" + row.ToString();
                    // "###0.00" formats each total with two decimals and no grouping before it is
                    // written back as a number.
                    printStr = tot_d.ToString("###0.00");
                    tot_d += CDec(printStr);
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);


                    rng_cell = "E" + row.ToString();
                    printStr = tot_c.ToString("###0.00");
                    tot_c += CDec(printStr);
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);

                    rng_cell = "F" + row.ToString();
                    printStr = tot_e.ToString("###0.00");
                    tot_e += CDec(printStr);
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);


                    rng_cell = "G" + row.ToString();
                    printStr = tot_h.ToString("###0.00");
                    tot_h += CDec(printStr);
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);


                    rng_cell = "h" + row.ToString();
                    printStr = "";
                    // As in the b2cs report, the Matched cell of the totals row comes from the
                    // first row of Tables[1], so ds needs at least two tables.
                    if (ds.Tables[1].Rows.Count > 0)
                        printStr = ds.Tables[1].Rows[0]["MatchStatus"].ToString();
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, true, sheet);

                    wb.Worksheets[sheet].Range[row, 6, row, 7].Interior.Color = ColHeadingGrid4;
                    #endregion
                    row++;
                    row++;
                }


            }

            // The save, Base64 encoding, session storage and response follow the same sequence as
            // the b2cs report.
            Stream stream1 = new MemoryStream();
            wb.SaveAs(stream1, XlFileFormat.xlWorkbookNormal);
            byte[] res = new byte[stream1.Length];
            stream1.Position = 0;
            stream1.Read(res, 0, (int)stream1.Length);
            stream1.Close();

            string period = q["period"].ToString();
           
            
            hdnExcelData.Value = Convert.ToBase64String((byte[])res);
           
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = res;
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();
            

        }
            

    }
    void print_createMismatch_nil()
    {
        int year = Convert.ToInt32(q["year"]);


        DataSet ds = GetData_createMismatch(q["type"].ToString(), q["amdYear"].ToString(), q["IsPrintAllMonth"].ToString());

        IWorkbook wb = Factory.CreateWorkbook();
        string sheetname = "NIL Mismatch (Annual)";

        // col_width 9 lets the title merge and the title-row borders reach column I, the last
        // column written.
        int col_width = 9;
        int sheet = 1;

        if (wb != null)
        {
            string printStr = "";
            wb.Worksheets.Add();
            int row = 1;
            string rng_cell;
            // Only even-indexed tables are printed and empty ones are skipped, as in the other two
            // reports.
            for (int i = 0; i < ds.Tables.Count; i += 2)
            {

                if (ds.Tables[i].Rows.Count > 0)
                {

                    rng_cell = "A" + row.ToString();


                    EvraNia.Coffice ocommfun = new EvraNia.Coffice();
                    System.Data.DataRow dc = ocommfun.GetClientDetailDro("Name", this.sCodeNo, 0);

                    string headerName = dc["Name"].ToString();
                    string headerRowYear = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

                    headerName = headerName + " (" + headerRowYear + ")";
                    // The sheet is renamed "NIL" on each block.
                    wb.Worksheets[sheet].Name = "NIL";




                    wb.Worksheets[sheet].Cells[rng_cell].Font.Name = "Arial";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Size = 10;
                    wb.Worksheets[sheet].Cells[rng_cell].Value = headerName;
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[1,1, 1, col_width].Merge();
                    row++;

                    rng_cell = "A" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Name = "Arial";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Size = 10;
                    // The per-month title uses the padded Period, so "12" gives "NIL Mismatch
                    // (December)".
                    if (q["IsPrintAllMonth"].ToString() == "1")
                        sheetname = "NIL Mismatch (" + getMonthshort(Convert.ToInt16(ds.Tables[i].Rows[0]["Period"].ToString()) <= 9 ? "0" + Convert.ToInt16(ds.Tables[i].Rows[0]["Period"].ToString()).ToString() : ds.Tables[i].Rows[0]["Period"].ToString()) + ")";
                    wb.Worksheets[sheet].Cells[rng_cell].Value = sheetname;
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[1, 1, 1, col_width].Merge();



                    // Widths for columns A–I.
                    wb.Worksheets[sheet].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
                    wb.Worksheets[sheet].Cells["B1"].ColumnWidth = Convert.ToDouble(10);
                    wb.Worksheets[sheet].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
                    wb.Worksheets[sheet].Cells["I1"].ColumnWidth = Convert.ToDouble(10);



                    row++;
                    rng_cell = "A" + row.ToString();

                    wb.Worksheets[sheet].Cells[rng_cell].Value = "";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[row, 1, row, 2].Merge();
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    wb.Worksheets[sheet].Range[row, 1, row, 2].Interior.Color = ColHeadingGrid;
                    wb.Worksheets[sheet].Range[row, 1, row, 2].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 1, row, 2].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 1, row, 2].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 1, row, 2].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;


                    rng_cell = "C" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "As per Books";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[row, 3, row, 5].Merge();
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    wb.Worksheets[sheet].Range[row, 3, row, 5].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 3, row, 5].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 3, row, 5].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 3, row, 5].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    Color ColHeadingGrid2 = System.Drawing.Color.FromArgb(47, 117, 181);
                    Color ColHeadingGrid20 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
                    wb.Worksheets[sheet].Range[row, 3, row, 5].Interior.Color = ColHeadingGrid2;
                    wb.Worksheets[sheet].Range[row, 3, row, 5].Font.Color = System.Drawing.Color.White;

                    rng_cell = "F" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "As per data Filed on GSTN";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[row, 6, row, 8].Merge();
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    wb.Worksheets[sheet].Range[row, 6, row, 8].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 6, row, 8].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 6, row, 8].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Range[row, 6, row, 8].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    Color ColHeadingGrid3 = System.Drawing.ColorTranslator.FromHtml("#ffc000");
                    Color ColHeadingGrid4 = System.Drawing.ColorTranslator.FromHtml("#fff2cc");
                    wb.Worksheets[sheet].Range[row, 6, row, 8].Interior.Color = ColHeadingGrid3;

                    rng_cell = "I" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;



                    // The Nil Rated, Exempted and Non GST captions repeat on both sides, in the
                    // column order the data loop uses.
                    row++;
                    rng_cell = "A" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "SRNo.";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;



                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "B" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Type";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;



                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    rng_cell = "C" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Nil Rated";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "D" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Exempted";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "E" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Non GST";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "F" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Nil Rated";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "G" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Exempted";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "H" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Non GST";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    rng_cell = "i" + row.ToString();
                    wb.Worksheets[sheet].Cells[rng_cell].Value = "Matched";
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Cells[rng_cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[rng_cell].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;



                    // The band fills are re-applied to the title row over A–B, C–E and F–H.
                    wb.Worksheets[sheet].Range[row, 1, row, 2].Interior.Color = ColHeadingGrid;
                    wb.Worksheets[sheet].Range[row, 3, row, 5].Interior.Color = ColHeadingGrid2;
                    wb.Worksheets[sheet].Range[row, 3, row, 5].Font.Color = System.Drawing.Color.White;
                    wb.Worksheets[sheet].Range[row, 6, row, 8].Interior.Color = ColHeadingGrid3;
                    wb.Worksheets[sheet].Cells[rng_cell].Font.Bold = true;
                    wb.Worksheets[sheet].Range[row, 1, row, col_width].WrapText = true;
                    wb.Worksheets[sheet].Cells[row, 1, row, col_width].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[row, 1, row, col_width].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[row, 1, row, col_width].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    wb.Worksheets[sheet].Cells[row, 1, row, col_width].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;

                    int SrNo = 0;
                    DataRow[] rows = ds.Tables[i].Select("", "");
                    // Column-to-total map: C→tot_i, D→tot_c, E→tot_h, F→tot_j, G→tot_g, H→tot_f.
                    decimal tot_c, tot_d, tot_e, tot_f, tot_g, tot_h, tot_i, tot_j;
                    tot_c = tot_d = tot_e = tot_f = tot_g = tot_h = tot_i = tot_j = 0;

                    for (int j = 0; j < rows.Length; j++)
                    {
                        SrNo++;

                        #region rows
                        // Data rows start directly below the column titles. For the first block
                        // that is row 5, since title, subtitle, band and captions take rows 1 to
                        // 4.
                        row++;
                        rng_cell = "A" + row.ToString();
                        printStr = SrNo.ToString();
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);



                        rng_cell = "B" + row.ToString();
                        // The niltype text goes in B as plain text. It is the only descriptive
                        // column in this report.
                        printStr = rows[j]["niltype"].ToString();
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);

                        wb.Worksheets[sheet].Range[row, 3, row, 5].Interior.Color = ColHeadingGrid20;

                        rng_cell = "C" + row.ToString();
                        // Book-side amounts are each rounded by CDec before being added, while the
                        // cell keeps the full parsed value.
                        printStr = rows[j]["nilamt"].ToString();
                        tot_i += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);


                        rng_cell = "D" + row.ToString();
                        printStr = rows[j]["Exmamt"].ToString();
                        tot_c += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        rng_cell = "E" + row.ToString();
                        printStr = rows[j]["NonGstAMT"].ToString();
                        tot_h += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        rng_cell = "F" + row.ToString();
                        // GSTN-side amounts are read from the _soft fields.
                        printStr = rows[j]["nilamt_soft"].ToString();
                        tot_j += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);


                        rng_cell = "G" + row.ToString();
                        printStr = rows[j]["Exmamt_soft"].ToString();
                        tot_g += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        rng_cell = "H" + row.ToString();
                        printStr = rows[j]["NonGstAMT_soft"].ToString();
                        tot_f += CDec(printStr);
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, false, sheet);

                        

                        // The match status is written as plain text in I, followed by the light
                        // GSTN fill on F–H.
                        rng_cell = "I" + row.ToString();
                        printStr = rows[j]["MatchStatus"].ToString();
                        print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, false, sheet);
                        wb.Worksheets[sheet].Range[row, 6, row, 8].Interior.Color = ColHeadingGrid4;


                        #endregion
                    }
                    // Leaves one blank line before the totals.
                    row++; row++;
                    #region totals
                    rng_cell = "A" + row.ToString();
                    printStr = "";
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, true, sheet);

                    rng_cell = "B" + row.ToString();
                    printStr = "Total";
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, true, sheet);

                    wb.Worksheets[sheet].Range[row, 3, row, 5].Interior.Color = ColHeadingGrid20;

                    rng_cell = "C" + row.ToString();
                    // Totals are formatted with two decimals and no grouping, then written back as
                    // bold numbers.
                    printStr = tot_i.ToString("####0.00");
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);


                    rng_cell = "D" + row.ToString();
                    printStr = tot_c.ToString("####0.00");
                    tot_c += CDec(printStr);
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);

                    rng_cell = "E" + row.ToString();
                    printStr = tot_h.ToString("####0.00");
                    tot_h += CDec(printStr);
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);

                    rng_cell = "F" + row.ToString();
                    printStr = tot_j.ToString("####0.00");
                    tot_j += CDec(printStr);
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);


                    rng_cell = "G" + row.ToString();
                    printStr = tot_g.ToString("####0.00");
                    tot_g += CDec(printStr);
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);


                    rng_cell = "H" + row.ToString();
                    printStr = tot_f.ToString("####0.00");
                    tot_f += CDec(printStr);
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 1, true, sheet);


                    rng_cell = "I" + row.ToString();
                    printStr = "";
                    // The Matched cell of the totals row comes from the first row of Tables[1], as
                    // in the other reports.
                    if (ds.Tables[1].Rows.Count > 0)
                        printStr = ds.Tables[1].Rows[0]["MatchStatus"].ToString();
                    print_excelValueMultiplesheet(ref wb, rng_cell, printStr, 0, true, sheet);

                    wb.Worksheets[sheet].Range[row, 6, row, 8].Interior.Color = ColHeadingGrid4;
                    #endregion
                    row++;
                    row++;
                }


            }

            // The same save and send sequence as the other reports.
            Stream stream1 = new MemoryStream();
            wb.SaveAs(stream1, XlFileFormat.xlWorkbookNormal);
            byte[] res = new byte[stream1.Length];
            stream1.Position = 0;
            stream1.Read(res, 0, (int)stream1.Length);
            stream1.Close();

            string period = q["period"].ToString();
           
            
            // Base64 text goes into the hidden field and the response, and the raw bytes go into
            // the session under the same keys the other two reports use.
            hdnExcelData.Value = Convert.ToBase64String((byte[])res);
           
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = res;
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();
           

        }
            

    }

    #region desciption

    /// <summary>
    /// Writes one cell on the given sheet. mflag 0 stores the text unchanged; any other mflag tries
    /// to store a number with the "#,##0.00" display format. bold adds bold on top of either path,
    /// even when no value was written.
    /// </summary>
    private void print_excelValueMultiplesheet(ref IWorkbook book, string s, string printstr, int mflag, bool bold, int sheet)
    {
        string printStr = printstr;
        decimal res = 0;

        // Text path: the string is stored as-is, so "0012" keeps its leading zeros.
        if (mflag == 0)
            book.Worksheets[sheet].Cells[s].Value = printStr;
        else
        {

            // Blank or whitespace-only numeric input writes nothing and leaves the cell as it was.
            if (printStr.Trim() != "")
            {
                try
                {

                    // Convert.ToDecimal parses with the current culture. In a culture that uses
                    // "." for decimals, "1234.5" becomes 1234.5 and is shown as "1,234.50".
                    res = Convert.ToDecimal(printStr);
                    book.Worksheets[sheet].Cells[s].Value = res;
                    book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                }
                catch
                {
                    // Text that does not parse lands here. A lone "-" is written as empty,
                    // anything else is stored as text, and both still get the numeric format.
                    if (s.Trim() != "")
                    {
                        if (printStr.Trim() == "-") book.Worksheets[sheet].Cells[s].Value = "";
                        else
                            book.Worksheets[sheet].Cells[s].Value = printStr;

                        book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                    }
                }
            }

        }

        // Bold is applied last, independent of mflag and of whether a value was written.
        if (bold)
            book.Worksheets[sheet].Cells[s].Font.Bold = true;

    }



 

    /// <summary>
    /// Turns any value into a decimal rounded to two places. value + "" turns null into an empty
    /// string, and a TryParse failure leaves val at 0, so blank or non-numeric input gives 0.
    /// Example: "12.344" → 12.344 → "12.34" → 12.34.
    /// </summary>
    public Decimal CDec(object value)
    {
        Decimal val = new decimal(0);
        Decimal.TryParse(value + "", out val);
        // Rounding works by formatting and re-parsing in the current culture, so the result always
        // has at most two decimal places.
        return Convert.ToDecimal(val.ToString("0.00"));
    }

    /// <summary>
    /// Maps a two-digit month string "01"–"12" to the full month name; single-digit or other input
    /// returns "". The print methods pad a Period below 10 with a leading zero before calling it.
    /// </summary>
    private string getMonthshort(string sMonth)
    {
        string returnval = "";
        if (sMonth.ToLower() == "01".ToLower()) returnval = "January";
        if (sMonth.ToLower() == "02".ToLower()) returnval = "February";
        if (sMonth.ToLower() == "03".ToLower()) returnval = "March";
        if (sMonth.ToLower() == "04".ToLower()) returnval = "April";
        if (sMonth.ToLower() == "05".ToLower()) returnval = "May";
        if (sMonth.ToLower() == "06".ToLower()) returnval = "June";
        if (sMonth.ToLower() == "07".ToLower()) returnval = "July";
        if (sMonth.ToLower() == "08".ToLower()) returnval = "August";
        if (sMonth.ToLower() == "09".ToLower()) returnval = "September";
        if (sMonth.ToLower() == "10".ToLower()) returnval = "October";
        if (sMonth.ToLower() == "11".ToLower()) returnval = "November";
        if (sMonth.ToLower() == "12".ToLower()) returnval = "December";
        return returnval;
    }

    /// <summary>
    /// Takes the same two-digit input as getMonthshort and returns the short labels below.
    /// Unmatched input returns "".
    /// </summary>
    private string getMonthshortSmall(string sMonth)
    {
        string returnval = "";
        if (sMonth.ToLower() == "01".ToLower()) returnval = "Jan";
        if (sMonth.ToLower() == "02".ToLower()) returnval = "Feb";
        if (sMonth.ToLower() == "03".ToLower()) returnval = "Mar";
        if (sMonth.ToLower() == "04".ToLower()) returnval = "Apr";
        if (sMonth.ToLower() == "05".ToLower()) returnval = "May";
        if (sMonth.ToLower() == "06".ToLower()) returnval = "Jun";
        if (sMonth.ToLower() == "07".ToLower()) returnval = "Jul";
        if (sMonth.ToLower() == "08".ToLower()) returnval = "Augt";
        if (sMonth.ToLower() == "09".ToLower()) returnval = "Sep";
        if (sMonth.ToLower() == "10".ToLower()) returnval = "Oct";
        if (sMonth.ToLower() == "11".ToLower()) returnval = "Nov";
        if (sMonth.ToLower() == "12".ToLower()) returnval = "Dec";
        return returnval;
    }

    /// <summary>
    /// Unlike the two methods above, this expects numbers without a leading zero. While
    /// GlobalIsoptQtr is 0, "1"–"12" give month abbreviations; otherwise "1"–"4" give Qtr-I to
    /// Qtr-IV. Anything else gives "", and "01" matches nothing.
    /// </summary>
    private string getMonthshortFirstThree(string sMonth)
    {
        string returnval = "";
        if (GlobalIsoptQtr == 0)
        {

            if (sMonth.ToLower() == "1".ToLower()) returnval = "Jan";
            if (sMonth.ToLower() == "2".ToLower()) returnval = "Feb";
            if (sMonth.ToLower() == "3".ToLower()) returnval = "Mar";
            if (sMonth.ToLower() == "4".ToLower()) returnval = "Apr";
            if (sMonth.ToLower() == "5".ToLower()) returnval = "May";
            if (sMonth.ToLower() == "6".ToLower()) returnval = "Jun";
            if (sMonth.ToLower() == "7".ToLower()) returnval = "Jul";
            if (sMonth.ToLower() == "8".ToLower()) returnval = "Aug";
            if (sMonth.ToLower() == "9".ToLower()) returnval = "Sep";
            if (sMonth.ToLower() == "10".ToLower()) returnval = "Oct";
            if (sMonth.ToLower() == "11".ToLower()) returnval = "Nov";
            if (sMonth.ToLower() == "12".ToLower()) returnval = "Dec";
        }
        else
        {
            if (sMonth.ToLower() == "1".ToLower()) returnval = "Qtr-I";
            if (sMonth.ToLower() == "2".ToLower()) returnval = "Qtr-II";
            if (sMonth.ToLower() == "3".ToLower()) returnval = "Qtr-III";
            if (sMonth.ToLower() == "4".ToLower()) returnval = "Qtr-IV";
        }
        return returnval;
    }

    /// <summary>
    /// Maps quarter 1–4 to month ranges starting from April, so quarter 4 is January-March. Any
    /// other number returns "".
    /// </summary>
    string get_periodQtr(int quarter)
    {

        string returnval = "";
        if (quarter == 1) returnval = "April-June";
        if (quarter == 2) returnval = "July-September";
        if (quarter == 3) returnval = "October-December";
        if (quarter == 4) returnval = "January-March";
        return returnval;
    }

    #endregion

    bool printExFlag;

    decimal tt1 = 0;
    decimal tt2 = 0;
    decimal tt3 = 0;
    decimal tt4 = 0;
    decimal tt5 = 0;
    decimal tt6 = 0;
    decimal tt7 = 0;
    decimal tt8 = 0;
    decimal tt9 = 0;
    decimal tt10 = 0;

    bool isNewFormatPrint;

    #region properties

    /// <summary>
    /// Reads the client code from Session["gstCodeNo"] on every access; a missing session entry
    /// makes ToString throw NullReferenceException. Each print method uses it for the client-name
    /// lookup in its header.
    /// </summary>
    private string sCodeNo
    {
        get { return Session["gstCodeNo"].ToString(); }
    }

    #endregion
}
