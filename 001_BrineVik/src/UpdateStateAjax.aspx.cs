/*
 * Answers AJAX calls for a state-mapping screen and an e-commerce cancellation summary. Page_Load
 * reads the 'dispatch' request value and routes to exactly one handler. Each handler builds a
 * single response body and passes it to WriteToEnd, which ends the request. The database handlers
 * call usp_gst_MargStateUpdate_ForXl with a query-type code and the session's gstCodeNo value, and
 * return the resulting DataSet as JSON inside a status envelope. The summary handlers read up to
 * three XML log files, named from a prefix, the session code and an optional marketplace suffix,
 * and merge them into one DataSet. That DataSet is either returned as JSON (with session flags
 * choosing which summary is offered, and each flag removed once used) or rendered into a
 * three-sheet xlsx workbook and sent back as base64 text.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Profile;
using System.Collections.Specialized;
using System.IO;
using System.Data;
using System.Net.Mail;
using System.Globalization;
using System.Security.Cryptography;
using EvraNia.CommFunctions;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft;
using Newtonsoft.Json;
using System.IO.Compression;
using System.Drawing;
using NativeExcel;
using System.Xml;
using Excel = Microsoft.Office.Interop.Excel;

public partial class BrineVik_XLimport_UpdateStateAjax : System.Web.UI.Page,  System.Web.SessionState.IRequiresSessionState
{
    private string source = "";
    private Dictionary<string, string> dicParam = new Dictionary<string, string>();
    /// <summary>
    /// Placeholder connection. Every database handler replaces it with a connection built for
    /// sSoftwares.SOFTWARE_ID_PRO_QSYS before calling the stored procedure, so the queries never
    /// run on this initial instance.
    /// </summary>
    private dataConnSQL dcngst = new dataConnSQL();
    /// <summary>
    /// A direct cast of the request's profile, so reading this throws InvalidCastException if the
    /// configured profile is not a DefaultProfile.
    /// </summary>
    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)this.Context.Profile;
        }
    }
    protected HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// Copy of Request.Params, which merges query string, form, cookies and server variables.
    /// Handlers therefore read 'dispatch', 'STATENAME', 'PARTYLEDGERNAME' and 'ecomtemp' from
    /// whichever of these carries them.
    /// </summary>
    private NameValueCollection nvc;
    /// <summary>
    /// Response body under construction. Each handler fills it and hands it to WriteToEnd.
    /// </summary>
    private string json;
    /// <summary>
    /// Set from the session in Page_Load before any handler runs. logFilePath builds every summary
    /// file name from it, so it must be set before a summary file is read.
    /// </summary>
    private string codeNo;
    private int lpi;
    /// <summary>
    /// Entry point. It validates the request, loads the session code, then dispatches on the
    /// lower-cased, trimmed 'dispatch' value so that exactly one handler writes the reply.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Server-only caching means clients and proxies are told not to cache these replies.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        nvc = new NameValueCollection(Request.Params);
        // Response.End inside WriteToEnd stops the request. That is what keeps the switch below
        // from calling ToLower on a missing dispatch value.
        if (String.IsNullOrEmpty(nvc["dispatch"]))
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }
        // If the session has no GstCodeNo entry, ToString on null throws NullReferenceException.
        // The catch turns this into the same failed reply instead of an error page, and processing
        // stops there.
        try
        {
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }
        // Each action maps to a query-type code for the stored procedure: getmultipleoccureddata
        // uses 5, getdata uses 0, updatestate uses 1, updatecomplete uses 2 and updatestatedtlbulk
        // uses 4. The two summary actions read files instead of the database.
        switch (nvc["dispatch"].ToLower().Trim())
        {
            case "getmultipleoccureddata":
                getData("5");
                break;

            case "getdata":
                getData("0");
                break;

            case "updatestate":
                UpdateState("1");
                break;
            case "updatecomplete":
                UpdateComplete();
                break;

            case "updatestatedtlbulk":
                UpdateState("4");
                break;
            case "getecomcansummary":
                getecomcansummary();
                break;

            case "printecomcansummary":
                printecomcansummary();
                break;

            // Any unknown action gets the same failure reply as a missing one.
            default:
                json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
                WriteToEnd(json);
                break;
        }

    }

    /// <summary>
    /// Returns at most one pending cancellation summary per call, chosen by session flags in a
    /// fixed order: Amazon, then Flipkart, then the common one. Each flag is removed as its summary
    /// is sent. For example, with the Amazon and Flipkart flags both set, the first call returns
    /// amazon, the second returns flipkart, and a third returns status close unless ShowCancelSum
    /// is set.
    /// </summary>
    private void getecomcansummary()
    {
        // With no flag present there is nothing to show, so the client is told to close and the
        // request ends here.
        if (Session["ShowCancelSum_Multi_Amazon"] == null && Session["ShowCancelSum_Multi_Flipkart"] == null && Session["ShowCancelSum"] == null)
        {
            json = "{ \"status\":\"close\"}";
            WriteToEnd(json);
        }
        else if (Session["ShowCancelSum_Multi_Amazon"] != null)
        {
            // The flag is removed before reading, so this summary is offered only once even if
            // reading or serializing fails afterward.
            Session.Remove("ShowCancelSum_Multi_Amazon");
            DataSet dsEcom = new DataSet();
            dsEcom = readEcomcansummary("amazon");
            // Formatting.None keeps the reply on one line. NullValueHandling.Include writes null
            // columns, so every row object carries the same keys.
            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = NullValueHandling.Include;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(dsEcom, setting);
            // The 'ecom' field tells the client which summary it received. The client can send
            // that value back as 'ecomtemp' when asking for the printed workbook.
            json = "{\"status\":\"success\", \"data\": " + json + ", \"ecom\": \"amazon\"}";

        }
        else if (Session["ShowCancelSum_Multi_Flipkart"] != null)
        {
            // Files for this branch are read with the suffix 'flipkartxl', while the reply labels
            // the summary 'flipkart'.
            Session.Remove("ShowCancelSum_Multi_Flipkart");
            DataSet dsEcom = new DataSet();
            dsEcom = readEcomcansummary("flipkartxl");
            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = NullValueHandling.Include;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(dsEcom, setting);
            json = "{\"status\":\"success\", \"data\": " + json + ", \"ecom\": \"flipkart\"}";

        }
        else
        {
            // This branch is reached only with ShowCancelSum set, because the first test already
            // handled the case where all three flags are missing. The flag is removed so the
            // common summary is offered once.
            if (Session["ShowCancelSum"] == null)
            {
                json = "{ \"status\":\"close\"}";
                WriteToEnd(json);
            }
            else
                Session.Remove("ShowCancelSum");
            // Only the common-summary read is inside this try. A failure here comes back in the
            // normal envelope with status failed and the exception message as data.
            try
            {
                DataSet dsEcom = new DataSet();
                dsEcom = readEcomcansummary();
                JsonSerializerSettings setting = new JsonSerializerSettings();
                setting.Formatting = Newtonsoft.Json.Formatting.None;
                setting.NullValueHandling = NullValueHandling.Include;
                json = Newtonsoft.Json.JsonConvert.SerializeObject(dsEcom, setting);
                json = "{\"status\":\"success\", \"data\": " + json + ", \"ecom\": \"common\"}";


            }
            catch (Exception ex)
            {
                this.json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
            }
        }
        // Single exit for the three branches that did not already end the request.
        WriteToEnd(json);


    }
    /// <summary>
    /// Reads the summary files that have no marketplace suffix.
    /// </summary>
    private DataSet readEcomcansummary()
    {
        return readEcomcansummary("");
    }
    /// <summary>
    /// Builds one DataSet from three files read in order: the cancellations whose originals were
    /// found, those whose originals were not found, and the summary totals. A missing or
    /// unreadable-named file contributes an empty table instead of an error. Each file is parsed
    /// into its own fresh DataSet, and only that DataSet's first table is kept.
    /// </summary>
    private DataSet readEcomcansummary(string eccomName)
    {
        DataSet dsEcomSummary = new DataSet();
        DataSet resultSet = new DataSet();
        // logFilePath returns null for a rejected name. File.Exists returns false for null, so
        // such a file is treated like a missing one.
        string path = logFilePath("CancelWhichFound", eccomName);
        if (System.IO.File.Exists(path))
        {
            // The whole file is read into memory first, so the file handle is released before XML
            // parsing begins.
            byte[] bytes = System.IO.File.ReadAllBytes(path);
            using (MemoryStream mstream = new MemoryStream(bytes))
            {;
                using (XmlTextReader text_Reader = new XmlTextReader(mstream))
                {
                    // With no resolver, external references in the file are not fetched while
                    // parsing.
                    text_Reader.XmlResolver = null;
                    // Whitespace-only nodes are dropped, so indentation in the file does not
                    // become data.
                    text_Reader.WhitespaceHandling = WhitespaceHandling.None;
                    resultSet.ReadXml(text_Reader);
                }
            }
        }
        DataTable dtCancelFnd = new DataTable();
        // Copy gives a table that belongs to no DataSet. This lets it be merged later after
        // resultSet is replaced by a new instance.
        if (resultSet.Tables.Count > 0)
            dtCancelFnd = resultSet.Tables[0].Copy();
        // A fresh DataSet per file keeps the tables of one file from mixing with the next.
        resultSet = new DataSet();
        path = logFilePath("CancelWhichNotFound", eccomName);
        if (System.IO.File.Exists(path))
        {
            byte[] bytes = System.IO.File.ReadAllBytes(path);
            using (MemoryStream mstream = new MemoryStream(bytes))
            {;
                using (XmlTextReader text_Reader = new XmlTextReader(mstream))
                {
                    text_Reader.XmlResolver = null;
                    text_Reader.WhitespaceHandling = WhitespaceHandling.None;
                    resultSet.ReadXml(text_Reader);
                }
            }
        }
        DataTable dtCancelNOtFnd = new DataTable();
        if (resultSet.Tables.Count > 0)
            dtCancelNOtFnd = resultSet.Tables[0].Copy();
        resultSet = new DataSet();
        // The summary-totals file. Its first table supplies the Total, Cancel and Net figures on
        // the printed Summary sheet.
        path = logFilePath("EcomCanSummary", eccomName);
        if (System.IO.File.Exists(path))
        {
            byte[] bytes = System.IO.File.ReadAllBytes(path);
            using (MemoryStream mstream = new MemoryStream(bytes))
            {
                using (XmlTextReader text_Reader = new XmlTextReader(mstream))
                {
                    text_Reader.XmlResolver = null;
                    text_Reader.WhitespaceHandling = WhitespaceHandling.None;
                    resultSet.ReadXml(text_Reader);
                }
            }
        }
        DataTable dtSummary = new DataTable();
        if (resultSet.Tables.Count > 0)
            dtSummary = resultSet.Tables[0].Copy();

        // Tables are merged in the order summary, found, not found, and keep the names ReadXml
        // gave them from the file contents. filldatainxlsheet later looks the tables up by those
        // names.
        dsEcomSummary.Merge(dtSummary);
        dsEcomSummary.Merge(dtCancelFnd);
        dsEcomSummary.Merge(dtCancelNOtFnd);
        return dsEcomSummary;
    }

    /// <summary>
    /// Builds prefix_code[_suffix].xml under the log folder. For example, prefix CancelWhichFound
    /// with codeNo 42 and suffix amazon gives CancelWhichFound_42_amazon.xml; with an empty suffix
    /// it gives CancelWhichFound_42.xml.
    /// </summary>
    private string logFilePath(string prefix, string eccomName)
    {
        string fileName = prefix + "_" + codeNo + (eccomName != "" ? "_" + eccomName : "") + ".xml";
        // Rejects names containing invalid file-name characters or any directory part. This keeps
        // the session code and the request-supplied suffix from pointing outside the log folder.
        if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || Path.GetFileName(fileName) != fileName)
            return null;
        // MapPath turns the application-relative path into a physical path on the server.
        return HttpContext.Current.Server.MapPath("~/BrineVik/Format/log/" + fileName);
    }

    /// <summary>
    /// Renders a summary as an xlsx workbook. If 'ecomtemp' is missing or equals 'common', the
    /// unsuffixed files are used. Any other value is used as the file suffix and goes through
    /// logFilePath's name check.
    /// </summary>
    private void printecomcansummary()
    {
        DataSet resultSet = new DataSet();
        if (nvc["ecomtemp"] != null)
        {
            if (nvc["ecomtemp"] != "common")
                resultSet = readEcomcansummary((nvc["ecomtemp"].ToString()));
            else
                resultSet = readEcomcansummary();
        }
        else
        {
            resultSet = readEcomcansummary();
        }


        // The workbook is returned as base64 text, and the request ends inside filldatainxlsheet.
        filldatainxlsheet(resultSet);

    }


    /// <summary>
    /// Writes three sheets in order: Summary, Inv_org_can and Inv_can_org_Not_fnd. Each has a
    /// merged bold heading on row 1, a green header on row 2 and data from row 3. A table missing
    /// from resultSet leaves its sheet with headers only: on the Summary sheet no figures at all,
    /// and on the two invoice sheets just a total row of zeros.
    /// </summary>
    private void filldatainxlsheet(DataSet resultSet)
    {
        NativeExcel.IWorkbook workbook = NativeExcel.Factory.CreateWorkbook();
        // endcol is the last column styled as header; it is widened to 9 for the two invoice
        // sheets. summaryOffset is the first data row on every sheet.
        int endcol = 7;
        int summaryOffset = 3;
        int sheetNo = 1;
        string heading = "";
        int offSet = 1;

        // bgx and fgx give the header rows their green background and white text.
        System.Drawing.Color bgx = System.Drawing.Color.FromArgb(0, 176, 80);
        System.Drawing.Color bg1 = System.Drawing.Color.FromArgb(181, 199, 231);
        System.Drawing.Color bg2 = System.Drawing.Color.FromArgb(255, 217, 102);
        System.Drawing.Color fgx = System.Drawing.Color.White;
        System.Drawing.Color grayColor = System.Drawing.Color.FromArgb(212, 208, 200);


        // Summary sheet: column A holds row labels and columns B to G hold the six amounts.
        workbook.Worksheets.Add();
        workbook.Worksheets[sheetNo].Name = "Summary";
        workbook.Worksheets[sheetNo].Cells["A1"].ColumnWidth = Convert.ToDouble(10);
        workbook.Worksheets[sheetNo].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
        heading = "Summary";
        workbook.Worksheets[sheetNo].Cells.Font.Name = "Arial";
        workbook.Worksheets[sheetNo].Cells.Font.Size = 10;
        //  header
        workbook.Worksheets[sheetNo].Cells["A1"].Value = heading;
        workbook.Worksheets[sheetNo].Cells["A1"].Font.Bold = true;
        // Range arguments are first row, first column, last row, last column. Here the heading
        // spans A1 to G1.
        workbook.Worksheets[sheetNo].Range[1, 1, 1, 7].Merge();

        workbook.Worksheets[sheetNo].Cells["A2"].Value = "Particular";
        workbook.Worksheets[sheetNo].Cells["B2"].Value = "Invoice Value";
        workbook.Worksheets[sheetNo].Cells["C2"].Value = "Taxable Value";
        workbook.Worksheets[sheetNo].Cells["D2"].Value = "IGST";
        workbook.Worksheets[sheetNo].Cells["E2"].Value = "CGST";
        workbook.Worksheets[sheetNo].Cells["F2"].Value = "SGST";
        workbook.Worksheets[sheetNo].Cells["G2"].Value = "Cess";

        workbook.Worksheets[sheetNo].Range[1, 1, 2, endcol].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        workbook.Worksheets[sheetNo].Range[1, 1, 2, endcol].Font.Bold = true;
        workbook.Worksheets[sheetNo].Range[1, 1, 2, endcol].Interior.Color = bgx;
        workbook.Worksheets[sheetNo].Range[1, 1, 2, endcol].Font.Color = fgx;
        // Splitting after row 2 with frozen panes keeps the heading and column titles in view
        // while scrolling.
        workbook.Worksheets[sheetNo].SplitRow = 2;
        workbook.Worksheets[sheetNo].FreezePanes = true;

        DataTable dtSummary = new DataTable();
        // Looking up a table name that is not in the collection returns null. The test below then
        // skips the figures entirely.
        dtSummary = resultSet.Tables["EcomCanSummary"];
        if (dtSummary != null && dtSummary.Rows.Count > 0)
        {
            // Only the first row of the summary table is used. Any further rows are ignored.
            DataRow dr = dtSummary.Rows[0];

            offSet = summaryOffset;
            workbook.Worksheets[sheetNo].Cells["A" + offSet].Value = "Total";
            // A DBNull value prints as an empty string, so a missing amount leaves its cell blank
            // instead of showing zero. The hi-IN culture groups digits the Indian way, so
            // 1234567.5 is written as the text 12,34,567.50.
            if (!string.IsNullOrEmpty(dr["InvValue"].ToString()))
                workbook.Worksheets[sheetNo].Cells["B" + offSet].Value = Convert.ToDecimal(dr["InvValue"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["InvTaxValue"].ToString()))
                workbook.Worksheets[sheetNo].Cells["C" + offSet].Value = Convert.ToDecimal(dr["InvTaxValue"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["IGST_Amt"].ToString()))
                workbook.Worksheets[sheetNo].Cells["D" + offSet].Value = Convert.ToDecimal(dr["IGST_Amt"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["CGST_Amt"].ToString()))
                workbook.Worksheets[sheetNo].Cells["E" + offSet].Value = Convert.ToDecimal(dr["CGST_Amt"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["SGST_Amt"].ToString()))
                workbook.Worksheets[sheetNo].Cells["F" + offSet].Value = Convert.ToDecimal(dr["SGST_Amt"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["Cess_Amt"].ToString()))
                workbook.Worksheets[sheetNo].Cells["G" + offSet].Value = Convert.ToDecimal(dr["Cess_Amt"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));



            // Row 4 holds the cancelled amounts, read from the columns with the _Can suffix.
            offSet = summaryOffset + 1;
            workbook.Worksheets[sheetNo].Cells["A" + offSet].Value = "Cancel";
            if (!string.IsNullOrEmpty(dr["InvValue_Can"].ToString()))
                workbook.Worksheets[sheetNo].Cells["B" + offSet].Value = Convert.ToDecimal(dr["InvValue_Can"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["InvTaxValue_Can"].ToString()))
                workbook.Worksheets[sheetNo].Cells["C" + offSet].Value = Convert.ToDecimal(dr["InvTaxValue_Can"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["IGST_Amt_Can"].ToString()))
                workbook.Worksheets[sheetNo].Cells["D" + offSet].Value = Convert.ToDecimal(dr["IGST_Amt_Can"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["CGST_Amt_Can"].ToString()))
                workbook.Worksheets[sheetNo].Cells["E" + offSet].Value = Convert.ToDecimal(dr["CGST_Amt_Can"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["SGST_Amt_Can"].ToString()))
                workbook.Worksheets[sheetNo].Cells["F" + offSet].Value = Convert.ToDecimal(dr["SGST_Amt_Can"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["Cess_Amt_Can"].ToString()))
                workbook.Worksheets[sheetNo].Cells["G" + offSet].Value = Convert.ToDecimal(dr["Cess_Amt_Can"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));



            // Row 5 holds the net amounts, read from the columns with the _Net suffix.
            offSet = summaryOffset + 2;
            workbook.Worksheets[sheetNo].Cells["A" + offSet].Value = "Net";
            if (!string.IsNullOrEmpty(dr["InvValue_Net"].ToString()))
                workbook.Worksheets[sheetNo].Cells["B" + offSet].Value = Convert.ToDecimal(dr["InvValue_Net"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["InvTaxValue_Net"].ToString()))
                workbook.Worksheets[sheetNo].Cells["C" + offSet].Value = Convert.ToDecimal(dr["InvTaxValue_Net"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["IGST_Amt_Net"].ToString()))
                workbook.Worksheets[sheetNo].Cells["D" + offSet].Value = Convert.ToDecimal(dr["IGST_Amt_Net"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["CGST_Amt_Net"].ToString()))
                workbook.Worksheets[sheetNo].Cells["E" + offSet].Value = Convert.ToDecimal(dr["CGST_Amt_Net"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["SGST_Amt_Net"].ToString()))
                workbook.Worksheets[sheetNo].Cells["F" + offSet].Value = Convert.ToDecimal(dr["SGST_Amt_Net"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            if (!string.IsNullOrEmpty(dr["Cess_Amt_Net"].ToString()))
                workbook.Worksheets[sheetNo].Cells["G" + offSet].Value = Convert.ToDecimal(dr["Cess_Amt_Net"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));

            // Right-aligns the amounts on rows 3 to 5, because they are written as formatted text
            // rather than numbers.
            workbook.Worksheets[sheetNo].Range[summaryOffset, 2, offSet, endcol].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;

        }

        // Second sheet: one line per cancelled invoice whose original was found, followed by a
        // bold total line.
        sheetNo++;
        workbook.Worksheets.Add();
        workbook.Worksheets[sheetNo].Name = "Inv_org_can";
        workbook.Worksheets[sheetNo].Cells["A1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["I1"].ColumnWidth = Convert.ToDouble(15);
        heading = "Invoices orignal and canceled in same sheet";
        workbook.Worksheets[sheetNo].Cells.Font.Name = "Arial";
        workbook.Worksheets[sheetNo].Cells.Font.Size = 10;
        //  header
        workbook.Worksheets[sheetNo].Cells["A1"].Value = heading;
        workbook.Worksheets[sheetNo].Cells["A1"].Font.Bold = true;
        workbook.Worksheets[sheetNo].Range[1, 1, 1, 9].Merge();
        endcol = 9;

        workbook.Worksheets[sheetNo].Cells["A2"].Value = "Invoice Number";
        workbook.Worksheets[sheetNo].Cells["B2"].Value = "Invoice Date";
        workbook.Worksheets[sheetNo].Cells["C2"].Value = "Order Id";
        workbook.Worksheets[sheetNo].Cells["D2"].Value = "Invoice Value";
        workbook.Worksheets[sheetNo].Cells["E2"].Value = "Taxable Value";
        workbook.Worksheets[sheetNo].Cells["F2"].Value = "IGST";
        workbook.Worksheets[sheetNo].Cells["G2"].Value = "CGST";
        workbook.Worksheets[sheetNo].Cells["H2"].Value = "SGST";
        workbook.Worksheets[sheetNo].Cells["I2"].Value = "Cess";
        workbook.Worksheets[sheetNo].Range[1, 1, 2, endcol].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        workbook.Worksheets[sheetNo].Range[1, 1, 2, endcol].Font.Bold = true;
        workbook.Worksheets[sheetNo].Range[1, 1, 2, endcol].Interior.Color = bgx;
        workbook.Worksheets[sheetNo].Range[1, 1, 2, endcol].Font.Color = fgx;
        workbook.Worksheets[sheetNo].SplitRow = 2;
        workbook.Worksheets[sheetNo].FreezePanes = true;

        // Rows come from the table named cancelfnd in the merged DataSet.
        dtSummary = new DataTable();
        dtSummary = resultSet.Tables["cancelfnd"];
        // offSet tracks the last data row written, so the total line can be placed just below it.
        offSet = 0;
        // Running totals for this sheet, added up from the raw cell values rather than from the
        // formatted text.
        decimal dcVal = 0;
        decimal dcInvValue = 0;
        decimal dcInvTaxValue = 0;
        decimal dcIGST_Amt = 0;
        decimal dcCGST_Amt = 0;
        decimal dcSGST_Amt = 0;
        decimal dcCess_Amt = 0;
        if (dtSummary != null)
            for (int i = 0; i < dtSummary.Rows.Count; i++)
            {
                DataRow dr = dtSummary.Rows[i];
                // Row i of the table goes to sheet row 3 + i, so the first invoice lands on row 3
                // and the tenth on row 12.
                offSet = summaryOffset + i;
                if (dr["InvValue"] != null)
                    workbook.Worksheets[sheetNo].Cells["A" + offSet].Value = dr["Invno"].ToString();
                if (dr["InvValue"] != null)
                    workbook.Worksheets[sheetNo].Cells["B" + offSet].Value = dr["InvDate"].ToString();
                if (dr["InvValue"] != null)
                    workbook.Worksheets[sheetNo].Cells["C" + offSet].Value = dr["OrderId"].ToString();

                // TryParse sets dcVal to 0 when it fails, so blank or unparsable values add
                // nothing. For example, rows with 1000 and 250.5 plus one blank row give a total
                // of 1,250.50.
                dcVal = 0;
                decimal.TryParse(dr["InvValue"].ToString(), out dcVal);
                dcInvValue += dcVal;
                decimal.TryParse(dr["InvTaxValue"].ToString(), out dcVal);
                dcInvTaxValue += dcVal;
                decimal.TryParse(dr["IGST_Amt"].ToString(), out dcVal);
                dcIGST_Amt += dcVal;
                decimal.TryParse(dr["CGST_Amt"].ToString(), out dcVal);
                dcCGST_Amt += dcVal;
                decimal.TryParse(dr["SGST_Amt"].ToString(), out dcVal);
                dcSGST_Amt += dcVal;
                decimal.TryParse(dr["Cess_Amt"].ToString(), out dcVal);
                dcCess_Amt += dcVal;

                // The displayed amounts are formatted the same way as on the Summary sheet and are
                // left blank when the value is empty.
                if (!string.IsNullOrEmpty(dr["InvValue"].ToString()))
                    workbook.Worksheets[sheetNo].Cells["D" + offSet].Value = Convert.ToDecimal(dr["InvValue"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                if (!string.IsNullOrEmpty(dr["InvTaxValue"].ToString()))
                    workbook.Worksheets[sheetNo].Cells["E" + offSet].Value = Convert.ToDecimal(dr["InvTaxValue"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                if (!string.IsNullOrEmpty(dr["IGST_Amt"].ToString()))
                    workbook.Worksheets[sheetNo].Cells["F" + offSet].Value = Convert.ToDecimal(dr["IGST_Amt"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                if (!string.IsNullOrEmpty(dr["CGST_Amt"].ToString()))
                    workbook.Worksheets[sheetNo].Cells["G" + offSet].Value = Convert.ToDecimal(dr["CGST_Amt"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                if (!string.IsNullOrEmpty(dr["SGST_Amt"].ToString()))
                    workbook.Worksheets[sheetNo].Cells["H" + offSet].Value = Convert.ToDecimal(dr["SGST_Amt"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                if (!string.IsNullOrEmpty(dr["Cess_Amt"].ToString()))
                    workbook.Worksheets[sheetNo].Cells["I" + offSet].Value = Convert.ToDecimal(dr["Cess_Amt"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));

                workbook.Worksheets[sheetNo].Range[offSet, 4, offSet, endcol].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;

            }
        // The total line goes directly under the last invoice. For example, with three rows on 3
        // to 5, the totals go on row 6.
        offSet = offSet + 1;
        workbook.Worksheets[sheetNo].Cells["C" + offSet].Value = "Total";
        workbook.Worksheets[sheetNo].Cells["D" + offSet].Value = dcInvValue.ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
        workbook.Worksheets[sheetNo].Cells["E" + offSet].Value = dcInvTaxValue.ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
        workbook.Worksheets[sheetNo].Cells["F" + offSet].Value = dcIGST_Amt.ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
        workbook.Worksheets[sheetNo].Cells["G" + offSet].Value = dcCGST_Amt.ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
        workbook.Worksheets[sheetNo].Cells["H" + offSet].Value = dcSGST_Amt.ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
        workbook.Worksheets[sheetNo].Cells["I" + offSet].Value = dcCess_Amt.ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
        workbook.Worksheets[sheetNo].Range[offSet, 4, offSet, endcol].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
        workbook.Worksheets[sheetNo].Range[offSet, 3, offSet, endcol].Font.Bold = true;

        // Third sheet: the same layout, listing cancelled invoices whose original was not found.
        sheetNo++;
        workbook.Worksheets.Add();
        workbook.Worksheets[sheetNo].Name = "Inv_can_org_Not_fnd";
        workbook.Worksheets[sheetNo].Cells["A1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
        workbook.Worksheets[sheetNo].Cells["I1"].ColumnWidth = Convert.ToDouble(15);
        heading = "Invoices canceld but orignal Invoices Not found";
        workbook.Worksheets[sheetNo].Cells.Font.Name = "Arial";
        workbook.Worksheets[sheetNo].Cells.Font.Size = 10;
        //  header
        workbook.Worksheets[sheetNo].Cells["A1"].Value = heading;
        workbook.Worksheets[sheetNo].Cells["A1"].Font.Bold = true;
        workbook.Worksheets[sheetNo].Range[1, 1, 1, 9].Merge();
        endcol = 9;

        workbook.Worksheets[sheetNo].Cells["A2"].Value = "Invoice Number";
        workbook.Worksheets[sheetNo].Cells["B2"].Value = "Invoice Date";
        workbook.Worksheets[sheetNo].Cells["C2"].Value = "Order Id";
        workbook.Worksheets[sheetNo].Cells["D2"].Value = "Invoice Value";
        workbook.Worksheets[sheetNo].Cells["E2"].Value = "Taxable Value";
        workbook.Worksheets[sheetNo].Cells["F2"].Value = "IGST";
        workbook.Worksheets[sheetNo].Cells["G2"].Value = "CGST";
        workbook.Worksheets[sheetNo].Cells["H2"].Value = "SGST";
        workbook.Worksheets[sheetNo].Cells["I2"].Value = "Cess";
        workbook.Worksheets[sheetNo].Range[1, 1, 2, endcol].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        workbook.Worksheets[sheetNo].Range[1, 1, 2, endcol].Font.Bold = true;
        workbook.Worksheets[sheetNo].Range[1, 1, 2, endcol].Interior.Color = bgx;
        workbook.Worksheets[sheetNo].Range[1, 1, 2, endcol].Font.Color = fgx;
        workbook.Worksheets[sheetNo].SplitRow = 2;
        workbook.Worksheets[sheetNo].FreezePanes = true;



        // Totals are reset so the third sheet's total line covers only its own rows.
        dcVal = dcInvValue = dcInvTaxValue = dcIGST_Amt = dcCGST_Amt = dcSGST_Amt = dcCess_Amt = 0;


        dtSummary = new DataTable();
        // Rows come from the table named cancelNofnd in the merged DataSet.
        dtSummary = resultSet.Tables["cancelNofnd"];
        offSet = 0;
        if (dtSummary != null)
            for (int i = 0; i < dtSummary.Rows.Count; i++)
            {
                DataRow dr = dtSummary.Rows[i];
                offSet = summaryOffset + i;
                if (dr["InvValue"] != null)
                    workbook.Worksheets[sheetNo].Cells["A" + offSet].Value = dr["Invno"].ToString();
                if (dr["InvValue"] != null)
                    workbook.Worksheets[sheetNo].Cells["B" + offSet].Value = dr["InvDate"].ToString();
                if (dr["InvValue"] != null)
                    workbook.Worksheets[sheetNo].Cells["C" + offSet].Value = dr["OrderId"].ToString();
                dcVal = 0;
                decimal.TryParse(dr["InvValue"].ToString(), out dcVal);
                dcInvValue += dcVal;
                decimal.TryParse(dr["InvTaxValue"].ToString(), out dcVal);
                dcInvTaxValue += dcVal;
                decimal.TryParse(dr["IGST_Amt"].ToString(), out dcVal);
                dcIGST_Amt += dcVal;
                decimal.TryParse(dr["CGST_Amt"].ToString(), out dcVal);
                dcCGST_Amt += dcVal;
                decimal.TryParse(dr["SGST_Amt"].ToString(), out dcVal);
                dcSGST_Amt += dcVal;
                decimal.TryParse(dr["Cess_Amt"].ToString(), out dcVal);
                dcCess_Amt += dcVal;


                if (!string.IsNullOrEmpty(dr["InvValue"].ToString()))
                    workbook.Worksheets[sheetNo].Cells["D" + offSet].Value = Convert.ToDecimal(dr["InvValue"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                if (!string.IsNullOrEmpty(dr["InvTaxValue"].ToString()))
                    workbook.Worksheets[sheetNo].Cells["E" + offSet].Value = Convert.ToDecimal(dr["InvTaxValue"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                if (!string.IsNullOrEmpty(dr["IGST_Amt"].ToString()))
                    workbook.Worksheets[sheetNo].Cells["F" + offSet].Value = Convert.ToDecimal(dr["IGST_Amt"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                if (!string.IsNullOrEmpty(dr["CGST_Amt"].ToString()))
                    workbook.Worksheets[sheetNo].Cells["G" + offSet].Value = Convert.ToDecimal(dr["CGST_Amt"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                if (!string.IsNullOrEmpty(dr["SGST_Amt"].ToString()))
                    workbook.Worksheets[sheetNo].Cells["H" + offSet].Value = Convert.ToDecimal(dr["SGST_Amt"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                if (!string.IsNullOrEmpty(dr["Cess_Amt"].ToString()))
                    workbook.Worksheets[sheetNo].Cells["I" + offSet].Value = Convert.ToDecimal(dr["Cess_Amt"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));

                workbook.Worksheets[sheetNo].Range[offSet, 4, offSet, endcol].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;

            }
        // Total line for the third sheet, placed and styled like the one on the second sheet.
        offSet = offSet + 1;
        workbook.Worksheets[sheetNo].Cells["C" + offSet].Value = "Total";
        workbook.Worksheets[sheetNo].Cells["D" + offSet].Value = dcInvValue.ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
        workbook.Worksheets[sheetNo].Cells["E" + offSet].Value = dcInvTaxValue.ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
        workbook.Worksheets[sheetNo].Cells["F" + offSet].Value = dcIGST_Amt.ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
        workbook.Worksheets[sheetNo].Cells["G" + offSet].Value = dcCGST_Amt.ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
        workbook.Worksheets[sheetNo].Cells["H" + offSet].Value = dcSGST_Amt.ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
        workbook.Worksheets[sheetNo].Cells["I" + offSet].Value = dcCess_Amt.ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
        workbook.Worksheets[sheetNo].Range[offSet, 4, offSet, endcol].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
        workbook.Worksheets[sheetNo].Range[offSet, 3, offSet, endcol].Font.Bold = true;

        // The workbook is saved in the xlsx format into memory rather than to disk.
        Stream outFile = new MemoryStream();
        workbook.SaveAs(outFile, NativeExcel.XlFileFormat.xlOpenXMLWorkbook);
        Byte[] data = new Byte[outFile.Length];

        // Saving leaves the stream positioned at its end, so it is rewound before the bytes are
        // copied out.
        outFile.Position = 0;
        outFile.Read(data, 0, (int)outFile.Length);
        outFile.Close();
        // The reply body is bare base64 with no JSON envelope. The client must decode it to get
        // the xlsx file.
        json = Convert.ToBase64String(data);
        WriteToEnd(json);

    }
    /// <summary>
    /// Runs the stored procedure with the given query type and the session code, then returns every
    /// result table as JSON. Any failure comes back as status failed with the exception message.
    /// </summary>
    private void getData(string QryType)
    {
        try
        {
            DataSet resultSet = new DataSet();
            dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            resultSet = dcngst.FillDataset("usp_gst_MargStateUpdate_ForXl", "@QryType~@Client_Id", QryType, Session["gstCodeNo"].ToString());
            // Query type 0 returns a table of entries to map and a state list. Naming the tables
            // sets the keys the client reads from the JSON.
            if (QryType == "0")
            {
                resultSet.Tables[0].TableName = "tbl_ForStateMapping";
                resultSet.Tables[1].TableName = "stateMaster";
            }
            else if (QryType == "5")
            {
                resultSet.Tables[0].TableName = "tbl_MultipleOccured";
            }


            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = NullValueHandling.Include;
            // Json.NET writes a DataSet as an object keyed by table name, with each table as an
            // array of row objects.
            json = Newtonsoft.Json.JsonConvert.SerializeObject(resultSet, setting);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";

        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Sends one state and party-ledger pair to the stored procedure under query type 1 for
    /// updatestate or 4 for updatestatedtlbulk. A missing STATENAME or PARTYLEDGERNAME makes
    /// ToString throw, and the catch reports it as status failed.
    /// </summary>
    private void UpdateState(string qryType)
    {
        try
        {
            dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DataSet resultSet = dcngst.FillDataset("usp_gst_MargStateUpdate_ForXl", "@QryType~@Client_Id~@STATENAME~@PARTYLEDGERNAME", qryType, Session["gstCodeNo"].ToString(), nvc["STATENAME"].ToString(), nvc["PARTYLEDGERNAME"].ToString());

            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = NullValueHandling.Include;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(resultSet, setting);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Calls the stored procedure with query type 2 and the session code, and returns whatever it
    /// yields in the standard envelope.
    /// </summary>
    private void UpdateComplete()
    {
        try
        {
            dcngst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DataSet resultSet = dcngst.FillDataset("usp_gst_MargStateUpdate_ForXl", "@QryType~@Client_Id~@STATENAME~@PARTYLEDGERNAME", "2", Session["gstCodeNo"].ToString());

            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = NullValueHandling.Include;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(resultSet, setting);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Single point where replies are written. Every handler relies on it to end the request.
    /// </summary>
    private void WriteToEnd(string Content)
    {
        // Clearing drops any page output already buffered, so the body contains only the given
        // content.
        Response.Clear();
        Response.Write(Content);
        // Ending the response stops the rest of the request processing, so no code after a
        // WriteToEnd call runs.
        Response.End();
    }
}
