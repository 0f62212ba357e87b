/*
 * Serves GST workbook exports and imports from one ASP.NET page, choosing a handler from the
 * "dispatch" request parameter. Page_Load copies the request parameters into nvc and reads codeNo
 * from session before any handler runs, and every handler reads period, year and similar keys from
 * that shared copy. Most exports follow the same path: copy a template workbook from the Format
 * folder into excelFiles, fill named sheets with DataSet tables from ClsXLimport.exportXL or the
 * Usp_Gst_XL_ExportLatest procedure, then return the file as base64 text, as a binary attachment
 * or by email. Export handlers write step timestamps to a per-code log file and report failures as
 * a JSON "failed" object through writeToEnd. Their catch blocks skip ThreadAbortException, which
 * Response.End raises after a successful write.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using ImportExportLibrary;
using System.Data;
using EvraNia.Function;
using System.Web;
using System.Net;
using GSTExtLib;
using ICSharpCode.SharpZipLib.Zip;
using NativeExcel;

public partial class BrineVik_TallyImport_invoice_export_import : System.Web.UI.Page
{
    /// <summary>
    /// Writable copy of the request parameters, shared by every handler; excelExport overwrites its
    /// "supply_type" entry for GSTR4 periods, so later steps in the same request see the changed
    /// value.
    /// </summary>
    private NameValueCollection nvc;
    /// <summary>
    /// Client code taken from session; it selects the data in every query and forms part of each
    /// output file name and of the log file name.
    /// </summary>
    private string codeNo;
    protected void Page_Load(object sender, EventArgs e)
    {

        // Server cacheability lets only the server cache the response, so clients and proxies do
        // not reuse one client's exported workbook for another request.
        Response.Cache.SetCacheability(HttpCacheability.Server);

        // Request.Params is read-only, so a NameValueCollection copy is needed for excelExport to
        // rewrite supply_type later in the request.
        nvc = new NameValueCollection(Request.Params);

        // Runs before the dispatch switch, so a missing "GstCodeNo" session value throws
        // NullReferenceException here and no handler runs.
        codeNo = Session["GstCodeNo"].ToString();
        // The four excelExport cases differ only in the mode number: 0 fills the full template, 1
        // sends a blank downloaded .xlsx template, 2 sends a blank GSTIN template and 3 fills the
        // GSTIN-format template.
        switch (nvc["dispatch"])
        {
            case "exportRecSup":
                ExportRecipientSuppliers();
                break;
            case "importRecSup":
                ImportRecipientSuppliers();
                break;
            case "excelExport":
                excelExport();
                break;
            case "excelExportIndef":
                excelExport(1);
                break;
            case "excelExportIngstn":
                excelExport(2);
                break;
            case "excelExportGSTIN":
                excelExport(3);
                break;
            case "getcodeno":
                getcodeno();
                break;
            case "excelexport_gstr2_annual":
                excelexport_gstr2_annual();
                break;
            case "ExcelExportWithAmd_Latest":
                // Selector "10" is the only value for which the overload also fills the amendment
                // sheets (b2ba, b2cla and the rest) in the GSTIN-format branch.
                ExcelExport_Latest("10");
                break;
            case "ExcelExport_Latest":
                ExcelExport_Latest();
                break;
            case "CheckLatestTempType":
                CheckLatestTempType();
                break;
            case "excelexport_gstr1_annual":
                excelexport_gstr1_annual();
                break;
            case "expratewise9c":
                expratewise9c();
                break;
            default:
                // Any unknown or missing dispatch value gets status 500 with a plain-text message
                // rather than JSON.
                writeToEnd("Invalid use of url", 500);
                break;
        }
    }
    private void getcodeno()
    {
        // Returns the session client code as the whole response body; Response.End stops the
        // request after the write.
        Response.Clear();
        Response.Write(codeNo);
        Response.End();
    }
    /// <summary>
    /// Builds a twelve-month inward workbook by calling exportXL once per month and stacking each
    /// month's rows below the previous ones on each sheet, then returns the file as base64 text.
    /// </summary>
    private void excelexport_gstr2_annual()
    {
        // The log folder is resolved relative to the current page, not the application root, so it
        // sits beside this page.
        if (!System.IO.Directory.Exists(HttpContext.Current.Server.MapPath("log")))
            System.IO.Directory.CreateDirectory(HttpContext.Current.Server.MapPath("log"));

        string path_log = HttpContext.Current.Server.MapPath("log/log_" + codeNo + ".txt");
        // WriteAllText truncates the log, so each run for a client code replaces the previous
        // run's steps; later steps use AppendAllText.
        System.IO.File.WriteAllText(path_log, "step : Start " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);

        try
        {
            string src = "";
            string ext = ".xls";

            string path = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (!System.IO.Directory.Exists(path))
                System.IO.Directory.CreateDirectory(path);

            string end_xlfile = "GSTR2_Exp.xls";
            // Output name is "GSTR2Data_" + code + "_" + period + "_" + year + ".xls"; a missing
            // period or year key throws NullReferenceException, which the catch reports as JSON.
            string outfilename = "GSTR2Data_" + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ext;
            src = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + end_xlfile); //Source

            path = GetExportFilePath(outfilename);
            // Clearing attributes first lets File.Delete remove a file left read-only by an
            // earlier run.
            if (File.Exists(path))
            {
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);

            }
            // Fresh template copy each run, so rows from a previous export never survive in the
            // output.
            File.Copy(src, path, true); // Destination
            File.AppendAllText(path_log, "step : xl file copied " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);


            ExcelLib excelLib = new ExcelLib();
            Gst_XLimport.ClsXLimport cls = new Gst_XLimport.ClsXLimport();
            DataSet ds = new DataSet();

            File.AppendAllText(path_log, "step : data get from dataset " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);

            // Months run from April, or from July when the year parameter equals the literal
            // checked below, through March of the following calendar year.
            int fromMonth = 4;
            if (nvc["year"].ToString() == "2017")
            { fromMonth = 7; }

            // Starting row index on each data sheet; every counter grows by the rows written each
            // month so the next month appends directly below.
            int row_B2B = 4;
            int row_crdtnote = 4;
            int row_TCS_CRDT = 4;
            int row_Advance = 4;
            int row_Advanceadjusted = 4;

            // Values 13 to 15 wrap to months 1 to 3: mon = 13 sends "1", mon = 15 sends "3", while
            // mon = 4 sends "4".
            for (int mon = fromMonth; mon <= 15; mon++)
            {
                ds = cls.exportXL(codeNo.ToString(), nvc["year"].ToString(), mon <= 12 ? mon.ToString() : (mon - 12).ToString(), "in");

                // A month that returns no tables is skipped and does not move any row counter.
                if (ds.Tables.Count > 0)
                {
                    // The client header sheet is filled only on the first month of the loop; if
                    // that month returns no tables, the sheet stays unfilled.
                    if (mon == fromMonth)
                    { excelLib.FillTableInExcel(path, ds.Tables[0], "GSTIN", 0, 1); }

                    // Only tables 1, 3, 5, 6 and 8 are written; each sheet is filled only when its
                    // table has rows, so empty months add nothing.
                    if (ds.Tables[1].Rows.Count > 0)
                    {
                        excelLib.FillTableInExcel(path, ds.Tables[1], "Inward_Supply", row_B2B, 0);
                    }
                    if (ds.Tables[3].Rows.Count > 0)
                    {
                        excelLib.FillTableInExcel(path, ds.Tables[3], "CRDRNOTE", row_crdtnote, 0);
                    }
                    if (ds.Tables[5].Rows.Count > 0)
                    {
                        excelLib.FillTableInExcel(path, ds.Tables[5], "TCS_Credit", row_TCS_CRDT, 0);
                    }
                    if (ds.Tables[6].Rows.Count > 0)
                    {
                        excelLib.FillTableInExcel(path, ds.Tables[6], "AdvancePaid_withoutInvoice", row_Advance, 0);
                    }
                    if (ds.Tables[8].Rows.Count > 0)
                    {
                        excelLib.FillTableInExcel(path, ds.Tables[8], "Advance_Adjusted", row_Advanceadjusted, 0);
                    }
                    // Example: April returns 10 inward rows, so April fills from row 4 and May
                    // starts at row 14; a month with 0 rows leaves the counter unchanged.
                    row_B2B = row_B2B + ds.Tables[1].Rows.Count;
                    row_crdtnote = row_crdtnote + ds.Tables[3].Rows.Count;
                    row_TCS_CRDT = row_TCS_CRDT + ds.Tables[5].Rows.Count;
                    row_Advance = row_Advance + ds.Tables[6].Rows.Count;
                    row_Advanceadjusted = row_Advanceadjusted + ds.Tables[8].Rows.Count;
                }

            }

            // The workbook is returned as base64 text in the response body, not as a binary
            // attachment.
            byte[] bookyByte = File.ReadAllBytes(path);
            Response.Clear();
            Response.Write(Convert.ToBase64String(bookyByte));
            Response.End();

        }
        catch (Exception ex)
        {
            // ex.Message is concatenated into the JSON unescaped; Response.End's
            // ThreadAbortException is filtered so a completed write is not replaced by an error
            // body.
            string o = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            if (!(ex is System.Threading.ThreadAbortException)) writeToEnd(o, 200);
        }
    }
    /// <summary>
    /// Fills a rate-wise outward workbook from one stored-procedure call, writing one table per
    /// rate sheet plus a shared header table, then returns base64 text.
    /// </summary>
    private void expratewise9c()
    {
        try
        {
            if (!System.IO.Directory.Exists(HttpContext.Current.Server.MapPath("log")))
                System.IO.Directory.CreateDirectory(HttpContext.Current.Server.MapPath("log"));

            string path_log = HttpContext.Current.Server.MapPath("log/log_" + codeNo + ".txt");
            System.IO.File.WriteAllText(path_log, "step : Start " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);

            string xlfile = "GSTR1Books_MonthRateWise.xls";
            string outfilename = "GSTR1Books_MonthRateWise_" + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".xls";
            string src = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + xlfile); //Source

            // The name is resolved inside excelFiles by GetExportFilePath, and File.Copy with
            // overwrite replaces any earlier output of the same name.
            string path = GetExportFilePath(outfilename);  // Destination
            File.Copy(src, path, true);
            File.AppendAllText(path_log, "step : xl file copied " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);


            ExcelLib excelLib = new ExcelLib();
            DataSet ds = new DataSet();

            // Selector "4" must return at least 16 tables, because indexes 1 to 15 are read below;
            // fewer tables throw IndexOutOfRangeException, which the catch reports.
            ds = ExecLatestXLExport_Usp("4");
            excelLib.FillTableInExcel(path, ds.Tables[2], "Taxable@0.25%", 5, 0); excelLib.FillTableInExcel(path, ds.Tables[15], "Taxable@0.25%", 0, 1);
            excelLib.FillTableInExcel(path, ds.Tables[3], "Taxable@1%", 5, 0); excelLib.FillTableInExcel(path, ds.Tables[15], "Taxable@1%", 0, 1);
            excelLib.FillTableInExcel(path, ds.Tables[4], "Taxable@1.5%", 5, 0); excelLib.FillTableInExcel(path, ds.Tables[15], "Taxable@1.5%", 0, 1);
            excelLib.FillTableInExcel(path, ds.Tables[5], "Taxable@3%", 5, 0); excelLib.FillTableInExcel(path, ds.Tables[15], "Taxable@3%", 0, 1);
            excelLib.FillTableInExcel(path, ds.Tables[6], "Taxable@5%", 5, 0); excelLib.FillTableInExcel(path, ds.Tables[15], "Taxable@5%", 0, 1);
            excelLib.FillTableInExcel(path, ds.Tables[7], "Taxable@7.5%", 5, 0); excelLib.FillTableInExcel(path, ds.Tables[15], "Taxable@7.5%", 0, 1);
            excelLib.FillTableInExcel(path, ds.Tables[8], "Taxable@12%", 5, 0); excelLib.FillTableInExcel(path, ds.Tables[15], "Taxable@12%", 0, 1);
            excelLib.FillTableInExcel(path, ds.Tables[9], "Taxable@18%", 5, 0); excelLib.FillTableInExcel(path, ds.Tables[15], "Taxable@18%", 0, 1);
            excelLib.FillTableInExcel(path, ds.Tables[10], "Taxable@28%", 5, 0); excelLib.FillTableInExcel(path, ds.Tables[15], "Taxable@28%", 0, 1);
            excelLib.FillTableInExcel(path, ds.Tables[11], "Taxable@5%RC", 5, 0); excelLib.FillTableInExcel(path, ds.Tables[15], "Taxable@5%RC", 0, 1);
            excelLib.FillTableInExcel(path, ds.Tables[12], "Taxable@12%RC", 5, 0); excelLib.FillTableInExcel(path, ds.Tables[15], "Taxable@12%RC", 0, 1);
            excelLib.FillTableInExcel(path, ds.Tables[13], "Taxable@18%RC", 5, 0); excelLib.FillTableInExcel(path, ds.Tables[15], "Taxable@18%RC", 0, 1);
            excelLib.FillTableInExcel(path, ds.Tables[14], "Taxable@28%RC", 5, 0); excelLib.FillTableInExcel(path, ds.Tables[15], "Taxable@28%RC", 0, 1);
            excelLib.FillTableInExcel(path, ds.Tables[1], "Taxable@0.1%", 5, 0); excelLib.FillTableInExcel(path, ds.Tables[15], "Taxable@0.1%", 0, 1);

            byte[] bookyByte = File.ReadAllBytes(path);
            Response.Clear();
            Response.Write(Convert.ToBase64String(bookyByte));
            Response.End();
        }
        catch (Exception ex)
        {
            string o = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            if (!(ex is System.Threading.ThreadAbortException)) writeToEnd(o, 200);
        }
    }
    /// <summary>
    /// Builds an annual outward workbook, either from one GSTIN-format query or from a
    /// month-by-month loop that stacks rows, then emails it or returns it as base64.
    /// </summary>
    private void excelexport_gstr1_annual()
    {
        if (!System.IO.Directory.Exists(HttpContext.Current.Server.MapPath("log")))
            System.IO.Directory.CreateDirectory(HttpContext.Current.Server.MapPath("log"));

        string path_log = HttpContext.Current.Server.MapPath("log/log_" + codeNo + ".txt");
        System.IO.File.WriteAllText(path_log, "step : Start " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);

        string tmpType = "";
        // Read outside the try block, so a missing "tmpType" parameter throws
        // NullReferenceException without the JSON error response.
        tmpType = nvc["tmpType"].ToString();

        try
        {
            string src = "";
            string ext = ".xls";

            string path = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (!System.IO.Directory.Exists(path))
                System.IO.Directory.CreateDirectory(path);

            string xlfile = "GSTR_Exp.xls";

            // "gstn" switches to the GSTIN-format template; any other value keeps the
            // monthly-format template.
            if (tmpType == "gstn")
            {
                xlfile = "GSTR1_GSTIN.xls";
            }

            // Same name pattern as the outward export in excelExport mode 0, so both write to the
            // same file in excelFiles for the same code, period and year.
            string outfilename = "GSTR1Data_" + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ext;
            src = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + xlfile); //Source

            path = GetExportFilePath(outfilename);
            if (File.Exists(path))
            {
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);

            }
            File.Copy(src, path, true); // Destination
            File.AppendAllText(path_log, "step : xl file copied " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);


            ExcelLib excelLib = new ExcelLib();
            Gst_XLimport.ClsXLimport cls = new Gst_XLimport.ClsXLimport();


            int fromMonth = 4;
            if (nvc["year"].ToString() == "2017")
            { fromMonth = 7; }

            // Document, HSN and b2cs sheets start at row index 3, the others at 4, matching their
            // template layouts; each counter advances by the rows written.
            int row_OutwardSuppy = 4;
            int row_crdtnote = 4;
            int row_Advance = 4;
            int row_AdvanceInvoice = 4;
            int row_DOC = 3;
            int rows_HSN = 3;
            int row_b2cs = 3;

            if (tmpType == "gstn")
            {

                // The GSTIN path makes one call with the request's period and supply_type and
                // selector "14" instead of looping over months.
                DataSet ds = cls.exportXL(codeNo.ToString(), nvc["year"].ToString(), nvc["period"].ToString(), nvc["supply_type"].ToString(), "14");

                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Table 0 is written to both "b2b" and "b2b,sez,de", so whichever of those
                    // sheet names the template uses receives the rows.
                    excelLib.FillTableInExcel(path, ds.Tables[0], "b2b", 4, 0);
                }
                if (ds.Tables[0].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[0], "b2b,sez,de", 4, 0);
                }
                if (ds.Tables[1].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[1], "b2ba", 4, 0);
                }
                if (ds.Tables[2].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[2], "b2cl", 4, 0);
                }
                if (ds.Tables[3].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[3], "b2cla", 4, 0);
                }
                if (ds.Tables[4].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[4], "b2cs", 4, 0);
                }
                if (ds.Tables[5].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[5], "b2csa", 4, 0);
                }
                if (ds.Tables[6].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[6], "cdnr", 4, 0);
                }
                if (ds.Tables[7].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[7], "cdnra", 4, 0);
                }
                if (ds.Tables[8].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[8], "cdnur", 4, 0);
                }
                if (ds.Tables[9].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[9], "cdnura", 4, 0);
                }
                if (ds.Tables[10].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[10], "exp", 4, 0);
                }
                if (ds.Tables[11].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[11], "expa", 4, 0);
                }
                if (ds.Tables[12].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[12], "at", 4, 0);
                }
                if (ds.Tables[13].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[13], "ata", 4, 0);
                }
                if (ds.Tables[14].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[14], "atadj", 4, 0);
                }
                if (ds.Tables[15].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[15], "atadja", 4, 0);
                }
                if (ds.Tables[16].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[16], "exemp", 4, 0);
                }
                if (ds.Tables[17].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[17], "hsn", 4, 0);
                }

                if (ds.Tables[18].Rows.Count > 0)
                {
                    excelLib.FillTableInExcel(path, ds.Tables[18], "docs", 4, 0);
                }




            }
            else
            {
                // Same April or July to March loop as the inward export, but with supply type
                // "out".
                for (int mon = fromMonth; mon <= 15; mon++)
                {
                    DataSet ds = new DataSet();
                    ds = cls.exportXL(codeNo.ToString(), nvc["year"].ToString(), mon <= 12 ? mon.ToString() : (mon - 12).ToString(), "out");
                    File.AppendAllText(path_log, "step : data get from dataset " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);

                    // The header sheet is rewritten every month at the same position, so the last
                    // month's header values are the ones kept.
                    excelLib.FillTableInExcel(path, ds.Tables[0], "GSTIN", 0, 1);
                    excelLib.FillTableInExcel(path, ds.Tables[1], "Outward Supply", row_OutwardSuppy, 0);
                    excelLib.FillTableInExcel(path, ds.Tables[5], "Advance Received InvoicePending", row_Advance, 0);
                    excelLib.FillTableInExcel(path, ds.Tables[7], "Earlier Advance Invoice Issued", row_AdvanceInvoice, 0);
                    // Tables 8, 9 and 10 are optional: each is written, and its counter advanced,
                    // only when the DataSet has enough tables, while tables 1, 3, 5 and 7 are
                    // always read.
                    if (ds.Tables.Count > 8)
                        excelLib.FillTableInExcel(path, ds.Tables[8], "DocumentIssued", row_DOC, 0);
                    if (ds.Tables.Count > 9)
                    {
                        // Each ItemUnit value is replaced by the text from GetUnitTextByValue
                        // before the HSN sheet is filled; concatenating "" turns a DBNull value
                        // into an empty string first.
                        foreach (DataRow r in ds.Tables[9].Rows)
                            r["ItemUnit"] = cls.GetUnitTextByValue(r["ItemUnit"] + "");
                        excelLib.FillTableInExcel(path, ds.Tables[9], "hsn", rows_HSN, 0);
                    }
                    excelLib.FillTableInExcel(path, ds.Tables[3], "CRDRNOTE", row_crdtnote, 0);
                    if (ds.Tables.Count > 10)
                        excelLib.FillTableInExcel(path, ds.Tables[10], "b2cs", row_b2cs, 0);



                    // Example: if April gives 3 outward rows, May's outward rows start at index 7.
                    row_OutwardSuppy = row_OutwardSuppy + ds.Tables[1].Rows.Count;
                    row_crdtnote = row_crdtnote + ds.Tables[3].Rows.Count;
                    row_Advance = row_Advance + ds.Tables[5].Rows.Count;
                    row_AdvanceInvoice = row_AdvanceInvoice + ds.Tables[7].Rows.Count;
                    if (ds.Tables.Count > 8) row_DOC = row_DOC + ds.Tables[8].Rows.Count;
                    if (ds.Tables.Count > 9) rows_HSN = rows_HSN + ds.Tables[9].Rows.Count;
                    if (ds.Tables.Count > 10) row_b2cs = row_b2cs + ds.Tables[10].Rows.Count;
                }



            }
            byte[] bookyByte = File.ReadAllBytes(path);
            //send attachment by mail if "email_xl" flag is Y
            if (nvc["email_xl"].ToString() == "Y")
            {
                email_excel("Annual GSTR1 Bill wise attachment", "Please find Annual GSTR1 Bill wise attachment", "GSTR1.xls", bookyByte);

            }
            else
            {
                // Before returning base64, the bytes are stored in session under "ExcelExcel" with
                // a fixed file name and report tag.
                Session["sFilename"] = "clt.xls"; Session["sXLVal"] = "ExcelReport"; Session["ExcelExcel"] = bookyByte;

                Response.Clear();
                Response.Write(Convert.ToBase64String(bookyByte));
                Response.End();
            }
        }
        catch (Exception ex)
        {
            string o = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            if (!(ex is System.Threading.ThreadAbortException)) writeToEnd(o, 200);
        }
    }
    /// <summary>
    /// Mode 0 fills the full template for the requested period and supply type.
    /// </summary>
    private void excelExport() { excelExport(0); }
    /// <summary>
    /// One method for four modes: 2 sends a blank GSTIN template, 1 sends a downloaded blank .xlsx
    /// template, 3 fills the GSTIN-format template and 0 fills the full template. Each mode chooses
    /// a template and an output name, and modes 1 and 2 return before any data is read.
    /// </summary>
    private void excelExport(int onlyfillgstinfo)
    {
        if (!System.IO.Directory.Exists(HttpContext.Current.Server.MapPath("log")))
            System.IO.Directory.CreateDirectory(HttpContext.Current.Server.MapPath("log"));

        string path_log = HttpContext.Current.Server.MapPath("log/log_" + codeNo + ".txt");
        System.IO.File.WriteAllText(path_log, "step : Start " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);
        try
        {
            string src = "";
            string path = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (!System.IO.Directory.Exists(path))
                System.IO.Directory.CreateDirectory(path);

            string outfilename = "";
            string ext = ".xls";
            string xlfile = "";

            // Only mode 1 produces .xlsx output; every other mode names its file .xls.
            if (onlyfillgstinfo == 1) { ext = ".xlsx"; }

            // Mode 3 uses .xls GSTIN templates and mode 2 uses .xlsx ones; a supply_type other
            // than "out" or "in" leaves xlfile empty.
            if (onlyfillgstinfo == 2 || onlyfillgstinfo == 3)
            {
                if (onlyfillgstinfo == 3)
                {
                    if (nvc["supply_type"].ToString() == "out") { xlfile = "GSTR1_GSTIN.xls"; }
                    if (nvc["supply_type"].ToString() == "in") { xlfile = "GSTR2_GSTIN.xls"; }
                }
                else
                {
                    if (nvc["supply_type"].ToString() == "out") { xlfile = "GSTR1_GSTIN.xlsx"; }
                    if (nvc["supply_type"].ToString() == "in") { xlfile = "GSTR2_GSTIN.xlsx"; }
                }
                // Convert.ToInt16 throws on a non-numeric period; any period above 12 selects the
                // GSTR4 GSTIN template with an .xls name.
                if (Convert.ToInt16(nvc["period"].ToString()) > 12)//if in annual person does job for quaterly
                {
                    xlfile = "GSTR4_GSTIN.xls";
                    outfilename = "GSTR4_GSTIN_" + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".xls";

                }
                else
                {
                    outfilename = "GSTR1_GSTIN_" + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ext;
                }
                src = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + xlfile); //Source
            }
            else
            {

                // The default template is chosen by supply type, and mode 1 swaps in the .xlsx
                // template named for the same return.
                if (nvc["supply_type"].ToString() == "out")
                {                  
                        xlfile = "GSTR_Exp.xls";
                        if (onlyfillgstinfo == 1) { xlfile = "GSTR.xlsx"; }

                        outfilename = "GSTR1Data_" + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ext;
                        src = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + xlfile); //Source                  
                    
                }
                else if (nvc["supply_type"].ToString() == "in")
                {                  
                        xlfile = "GSTR2_Exp.xls";
                        if (onlyfillgstinfo == 1) { xlfile = "GSTR2.xlsx"; }

                        outfilename = "GSTR2Data_" + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ext;
                        // Inward periods above 12 first pick the GSTR4 template here; the check
                        // just below picks the same values again for both supply types.
                        if (Convert.ToInt16(nvc["period"].ToString()) > 12)//if in annual person does job for quaterly
                        {
                            xlfile = "GSTR4_Exp.xls";
                            if (onlyfillgstinfo == 1) { xlfile = "GSTR4.xlsx"; }
                            outfilename = "GSTR4Data_" + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ext;
                        }
                        src = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + xlfile); //Source                  
                   
                }
                // For any period above 12 the GSTR4 template wins and supply_type is rewritten to
                // "in". Example: supply_type "out" with period 13 gives template GSTR4_Exp.xls,
                // output "GSTR4Data_" + code + "_13_" + year + ".xls", and the inward fill path
                // below.
                if (Convert.ToInt16(nvc["period"].ToString()) > 12)
                {
                    xlfile = "GSTR4_Exp.xls";
                    if (onlyfillgstinfo == 1) { xlfile = "GSTR4.xlsx"; }

                    outfilename = "GSTR4Data_" + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ext;
                    src = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + xlfile); //Source  
                    nvc["supply_type"] = "in";
                }
            }

            // An existing output of the same name is removed before the template is copied, so the
            // response never carries an earlier run's data.
            path = GetExportFilePath(outfilename);
            if (File.Exists(path))
            {
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);

            }
            File.AppendAllText(path_log, "step : destixlfile name decided " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);

            // Mode 2 sends the unfilled GSTIN template as base64 and stops; Response.End ends the
            // request before the return.
            if (onlyfillgstinfo == 2)
            {
                File.Copy(src, path, true); // Destination
                byte[] bookyByte = File.ReadAllBytes(path);
                Response.Clear();
                Response.Write(Convert.ToBase64String(bookyByte));
                Response.End();
                return;
            }
            // Mode 1 picks the remote archive by supply type; the response is a binary attachment
            // named after the output file.
            if (onlyfillgstinfo == 1)
            {
                string zipurl = "";
                if (nvc["supply_type"].ToString() == "out") { zipurl = "http://setup.example/gst/GSTR.zip"; }
                if (nvc["supply_type"].ToString() == "in") { zipurl = "http://setup.example/gst/GSTR2.zip"; }

                // For periods above 12 the local template is kept; otherwise extractZipFile
                // downloads the archive and overwrites the template at src with the extracted file
                // before it is copied.
                if (Convert.ToInt16(nvc["period"].ToString()) > 12)//if in annual person does job for quaterly
                { src = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + xlfile); }
               else
                    extractZipFile(zipurl, src, "");

                File.Copy(src, path, true); // Destination


                byte[] bookyByte = File.ReadAllBytes(path);

                Response.Clear();

                Response.Clear();
                Response.Buffer = true;
                Response.ContentType = "application/vnd.ms-excel";
                Response.AddHeader("Content-Disposition", "attachment;filename=" + outfilename);
                Response.BinaryWrite(bookyByte);
                Response.End();

                return;
            }


            // Modes 0 and 3 continue here and read the period's data before copying the template.
            ExcelLib excelLib = new ExcelLib();
            Gst_XLimport.ClsXLimport cls = new Gst_XLimport.ClsXLimport();
            DataSet ds = new DataSet();

            // Mode 3 passes selector "9" so exportXL returns tables in GSTIN sheet order; mode 0
            // uses the four-argument overload.
            if (onlyfillgstinfo == 3)
            { ds = cls.exportXL(codeNo.ToString(), nvc["year"].ToString(), nvc["period"].ToString(), nvc["supply_type"].ToString(), "9"); }
            else
            { ds = cls.exportXL(codeNo.ToString(), nvc["year"].ToString(), nvc["period"].ToString(), nvc["supply_type"].ToString()); }
            File.AppendAllText(path_log, "step : data get from dataset " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);

            // The template is copied only after the data query succeeds, so a failed query leaves
            // no output file, since any earlier one was deleted above.
            File.Copy(src, path, true); // Destination
            File.AppendAllText(path_log, "step : xl file copied " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);

            // Mode 3 writes each non-empty table to its GSTIN sheet at row index 4; the outward
            // list reads tables 0 to 18.
            if (onlyfillgstinfo == 3 && ds.Tables.Count > 0)
            {
                if (nvc["supply_type"].ToString() == "out")
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[0], "b2b", 4, 0); }
                    if (ds.Tables[0].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[0], "b2b,sez,de", 4, 0); }
                    if (ds.Tables[1].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[1], "b2ba", 4, 0); }
                    if (ds.Tables[2].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[2], "b2cl", 4, 0); }
                    if (ds.Tables[3].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[3], "b2cla", 4, 0); }
                    if (ds.Tables[4].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[4], "b2cs", 4, 0); }
                    if (ds.Tables[5].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[5], "b2csa", 4, 0); }
                    if (ds.Tables[6].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[6], "cdnr", 4, 0); }
                    if (ds.Tables[7].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[7], "cdnra", 4, 0); }
                    if (ds.Tables[8].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[8], "cdnur", 4, 0); }
                    if (ds.Tables[9].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[9], "cdnura", 4, 0); }
                    if (ds.Tables[10].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[10], "exp", 4, 0); }
                    if (ds.Tables[11].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[11], "expa", 4, 0); }
                    if (ds.Tables[12].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[12], "at", 4, 0); }
                    if (ds.Tables[13].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[13], "ata", 4, 0); }
                    if (ds.Tables[14].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[14], "atadj", 4, 0); }
                    if (ds.Tables[15].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[15], "atadja", 4, 0); }
                    if (ds.Tables[16].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[16], "exemp", 4, 0); }
                    if (ds.Tables[17].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[17], "hsn", 4, 0); }
                    if (ds.Tables[18].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[18], "docs", 4, 0); }
                }
                else
                {
                    // Inward list reads tables 0 to 10; only "itcr" is filled with flag 1 instead
                    // of 0.
                    if (ds.Tables[0].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[0], "b2b", 4, 0); }
                    if (ds.Tables[0].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[0], "b2b,sez,de", 4, 0); }
                    if (ds.Tables[1].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[1], "b2bur", 4, 0); }
                    if (ds.Tables[2].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[2], "imps", 4, 0); }
                    if (ds.Tables[3].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[3], "impg", 4, 0); }
                    if (ds.Tables[4].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[4], "cdnr", 4, 0); }
                    if (ds.Tables[5].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[5], "cdnur", 4, 0); }
                    if (ds.Tables[6].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[6], "at", 4, 0); }
                    if (ds.Tables[7].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[7], "atadj", 4, 0); }
                    if (ds.Tables[8].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[8], "exemp", 4, 0); }
                    if (ds.Tables[9].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[9], "itcr", 4, 1); }

                    if (ds.Tables[10].Rows.Count > 0)
                    { excelLib.FillTableInExcel(path, ds.Tables[10], "hsnsum", 4, 0); }
                }

                File.AppendAllText(path_log, "step : data filled " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);

                // The filled workbook is sent as a binary attachment named after the output file,
                // with log steps around the read and the write.
                byte[] bookyByte = File.ReadAllBytes(path);
                File.AppendAllText(path_log, "step : xl file converted in byte " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);

                Response.Clear();
                Response.Clear();
                Response.Buffer = true;
                Response.ContentType = "application/vnd.ms-excel";
                Response.AddHeader("Content-Disposition", "attachment;filename=" + outfilename);
                Response.BinaryWrite(bookyByte);
                File.AppendAllText(path_log, "step : xl file write " + System.DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);

                Response.End();
                return;


            }
            // Reached with data only in mode 0, since mode 3 with tables ends the request above;
            // mode 3 with no tables writes nothing here.
            if (ds.Tables.Count > 0)
            {

                // Table 0 always fills the header sheet, and its fourth and fifth rows also drive
                // the sheet hiding below.
                excelLib.FillTableInExcel(path, ds.Tables[0], "GSTIN", 0, 1);
                if (onlyfillgstinfo == 0)
                {
                    if (nvc["supply_type"].ToString() == "out")
                    {
                        // Outward sheets use tables 1 to 10 in this fixed order; tables 8 to 10
                        // are written only when present, and table 6 is not written.
                        excelLib.FillTableInExcel(path, ds.Tables[1], "Outward Supply", 4, 0);
                        excelLib.FillTableInExcel(path, ds.Tables[2], "Amendment outward supply", 4, 0);

                        excelLib.FillTableInExcel(path, ds.Tables[4], "Amendment_CRDRNOTES", 4, 0);
                        excelLib.FillTableInExcel(path, ds.Tables[5], "Advance Received InvoicePending", 4, 0);
                        excelLib.FillTableInExcel(path, ds.Tables[7], "Earlier Advance Invoice Issued", 4, 0);
                        if (ds.Tables.Count > 8)
                            excelLib.FillTableInExcel(path, ds.Tables[8], "DocumentIssued", 4, 0);
                        if (ds.Tables.Count > 9)
                        {
                            foreach (DataRow r in ds.Tables[9].Rows)
                                r["ItemUnit"] = cls.GetUnitTextByValue(r["ItemUnit"] + "");
                            excelLib.FillTableInExcel(path, ds.Tables[9], "hsn", 3, 0);
                        }
                        excelLib.FillTableInExcel(path, ds.Tables[3], "CRDRNOTE", 4, 0);
                        if (ds.Tables.Count > 10)
                            excelLib.FillTableInExcel(path, ds.Tables[10], "b2cs", 3, 0);

                    }
                    else if (nvc["supply_type"].ToString() == "in")
                    {
                        // Inward sheets use tables 1, 3, 5, 6 and 8, the same indexes as the
                        // annual inward export.
                        excelLib.FillTableInExcel(path, ds.Tables[1], "Inward_Supply", 4, 0);
                        excelLib.FillTableInExcel(path, ds.Tables[3], "CRDRNOTE", 4, 0);
                        excelLib.FillTableInExcel(path, ds.Tables[5], "TCS_Credit", 4, 0);
                        excelLib.FillTableInExcel(path, ds.Tables[6], "AdvancePaid_withoutInvoice", 4, 0);
                        excelLib.FillTableInExcel(path, ds.Tables[8], "Advance_Adjusted", 4, 0);
                    }
                    // For periods above 20, four more sheets are filled from tables 9, 10, 2 and 4
                    // on top of the inward or outward sheets already written.
                    if (Convert.ToInt16(nvc["period"].ToString()) > 20)//if in annual person does job for quaterly
                    {                      
                            excelLib.FillTableInExcel(path, ds.Tables[9], "Outward_Supply", 4, 0);
                            excelLib.FillTableInExcel(path, ds.Tables[10], "Amendment outward supply", 4, 0);
                            excelLib.FillTableInExcel(path, ds.Tables[2], "Amendment_Inward_supply", 4, 0);
                            excelLib.FillTableInExcel(path, ds.Tables[4], "CRDR_Amendment", 4, 0);                       
                    }
                }
                // A "yes" in column 0 of header row 3, compared case-insensitively, hides the
                // "hsn" sheet; one in row 4 hides "b2cs". Example: row 3 "YES" and row 4 "no"
                // hides only "hsn".
                if (ds.Tables[0].Rows.Count > 3)
                {
                    if (ds.Tables[0].Rows[3][0].ToString().ToLower() == "Yes".ToLower() || (ds.Tables[0].Rows.Count > 4 && ds.Tables[0].Rows[4][0].ToString().ToLower() == "Yes".ToLower()))
                    {
                        IWorkbook workbook = NativeExcel.Factory.OpenWorkbook(path);
                        if (ds.Tables[0].Rows[3][0].ToString().ToLower() == "Yes".ToLower()) { workbook.Worksheets["hsn"].Visible = XlSheetVisibility.xlSheetHidden; }
                        if (ds.Tables[0].Rows.Count > 4 && ds.Tables[0].Rows[4][0].ToString().ToLower() == "Yes".ToLower()) { workbook.Worksheets["b2cs"].Visible = XlSheetVisibility.xlSheetHidden; }
                        workbook.SaveAs(path);
                    }

                }
                // Outward exports always hide the two amendment sheets after filling, by reopening
                // and resaving the workbook.
                if (nvc["supply_type"].ToString() == "out")
                {

                    IWorkbook workbook = NativeExcel.Factory.OpenWorkbook(path);
                    workbook.Worksheets["Amendment outward supply"].Visible = XlSheetVisibility.xlSheetHidden;
                    workbook.Worksheets["Amendment_CRDRNOTES"].Visible = XlSheetVisibility.xlSheetHidden;

                    workbook.SaveAs(path);

                }

                // Writes the attachment without calling Response.End, so the rest of the page
                // lifecycle runs after this write.
                byte[] bookyByte = File.ReadAllBytes(path);
                Response.Clear();
                Response.Buffer = true;
                Response.ContentType = "application/vnd.ms-excel";
                Response.AddHeader("Content-Disposition", "attachment;filename=" + outfilename);
                Response.BinaryWrite(bookyByte);
            }
        }
        catch (Exception ex)
        {
            string o = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            if (!(ex is System.Threading.ThreadAbortException)) writeToEnd(o, 200);
        }
    }
    /// <summary>
    /// Imports the uploaded "exlfile" workbook through ImportExportHandler for the requested year
    /// and month, and replies with plain text.
    /// </summary>
    private void ImportRecipientSuppliers()
    {

        string outString = string.Empty;

        try
        {

            // Parsing happens inside the try, so a bad period or year is reported as its exception
            // message with status 200.
            int GstMonth = int.Parse(nvc["period"]);
            int GstYear = int.Parse(nvc["year"]);

            ImportExportHandler _impExp = new ImportExportHandler(codeNo, GstYear, GstMonth);
            _impExp.ImportPendingGSTINParties(Request.Files["exlfile"]);

            outString = "done";
        }
        catch (Exception ex)
        {
            outString = ex.Message;
        }

        // Success and failure both return status 200: the body is "done" or the exception message.
        writeToEnd(outString, 200);

    }
    /// <summary>
    /// Exports the pending-GSTIN party list from ImportExportHandler as an .xls attachment named
    /// GST.xls.
    /// </summary>
    private void ExportRecipientSuppliers()
    {

        // Parsed outside the try, so a non-numeric period or year throws out of this method
        // instead of producing the 500 reply below.
        int GstMonth = int.Parse(nvc["period"]);
        int GstYear = int.Parse(nvc["year"]);

        string Messages = string.Empty;
        byte[] xlBytes = new byte[0];

        try
        {

            ImportExportHandler _impExp = new ImportExportHandler(codeNo, GstYear, GstMonth);
            xlBytes = _impExp.ExportPendingGSTINParties();

        }
        catch (Exception ex)
        {
            Messages = ex.Message;
        }

        // A non-empty exception message turns the reply into status 500 with that message as plain
        // text.
        if (!string.IsNullOrEmpty(Messages))
        {
            writeToEnd(Messages, 500);
            return;
        }

        Response.Clear();
        Response.Buffer = true;
        Response.ContentType = "application/vnd.ms-excel";
        Response.AddHeader("Content-Disposition", "attachment;filename=GST.xls");
        Response.BinaryWrite(xlBytes);
        Response.End();

    }
    /// <summary>
    /// Replaces any buffered output with the given text and status code; Response.End raises
    /// ThreadAbortException, so no code after a call runs.
    /// </summary>
    private void writeToEnd(string Content, int StatusCode)
    {
        Response.Clear();
        Response.StatusCode = StatusCode;
        Response.Write(Content);
        Response.End();
    }

    /// <summary>
    /// Resolves an output name against excelFiles and throws ArgumentException when the resolved
    /// path falls outside that folder, for example a name that starts with "..\".
    /// </summary>
    private string GetExportFilePath(string outfilename)
    {
        // The trailing separator makes the prefix test match only the folder itself, so a sibling
        // such as "excelFiles2" does not pass.
        string folder = Path.GetFullPath(HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(Path.Combine(folder, outfilename));
        if (!fullPath.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
            throw new ArgumentException("Invalid export file name");
        return fullPath;
    }

    /// <summary>
    /// Downloads a zip next to Extractpath, with ".xlsx" replaced by ".zip" in the path, then
    /// writes the archive's file contents to Extractpath itself.
    /// </summary>
    private void extractZipFile(string zipfilefath, string Extractpath,string ZIP_PASSWORD)
    {
        getzipfilepath(zipfilefath, Extractpath.Replace(".xlsx", ".zip"));
        using (var s = new ZipInputStream(File.OpenRead(Extractpath.Replace(".xlsx", ".zip"))))
        {
            if (!string.IsNullOrEmpty(ZIP_PASSWORD))
            {
                s.Password = ZIP_PASSWORD;
            }
            ZipEntry theEntry;
            // Directory entries are skipped, and every file entry is written to the same
            // Extractpath, so with several files the last one is what remains.
            while ((theEntry = s.GetNextEntry()) != null)
            {
                if (theEntry.IsFile)
                {
                    string fullZipToPath = Extractpath;
                    using (FileStream streamWriter = File.Create(fullZipToPath))
                    {
                        // Copies the entry's data in 1024-byte chunks; the using block disposes
                        // the stream again after the explicit Close and Dispose.
                        ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(s, streamWriter, new byte[1024]);
                        streamWriter.Close();
                        streamWriter.Dispose();
                        // The written file takes the entry's timestamp from the archive.
                        File.SetLastWriteTime(fullZipToPath, theEntry.DateTime);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Downloads zipurl with an HTTP GET and saves the whole body to loacalzipfilepath, replacing
    /// any existing file.
    /// </summary>
    private void getzipfilepath(string zipurl, string loacalzipfilepath)
    {
        HttpWebResponse myHttpWebResponse = null;
        HttpWebRequest myHttpWebRequest = null;
        try
        {

            myHttpWebRequest = (HttpWebRequest)WebRequest.Create(zipurl);
            myHttpWebRequest.Headers.Add("Pragma", "no-cache");
            myHttpWebRequest.KeepAlive = true;
            myHttpWebRequest.Method = "GET";
            // Int32.MaxValue milliseconds is about 24.8 days, so the request timeout does not cut
            // off a slow download.
            myHttpWebRequest.Timeout = Int32.MaxValue;
            myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();
        }
        catch (Exception ex)
        {
            // Wraps a request failure in a new exception whose message includes the URL and the
            // original message.
            Exception outerException = new Exception("Error Occured While Resolving Url : " + zipurl
                           + Environment.NewLine + "Error Message : "
                           + ex.Message, ex.InnerException);
            throw outerException;
        }
        Stream stream = myHttpWebResponse.GetResponseStream();
        // The buffer starts at 999999 bytes and doubles each time it fills. Example: a
        // 1,200,000-byte body fills the buffer, it grows to 1,999,998, and the remaining 200,001
        // bytes are read before Read returns 0.
        byte[] buffer = new byte[999999];
        int bytesLeftToRead = buffer.Length;
        int ContentLength = 0;
        while (bytesLeftToRead > 0)
        {
            int readed = stream.Read(buffer, ContentLength, bytesLeftToRead);
            if (readed == 0) { break; }
            bytesLeftToRead -= readed;
            ContentLength += readed;
            // After doubling, bytesLeftToRead becomes the free space past what has been read, so
            // the next Read continues at offset ContentLength.
            if (bytesLeftToRead == 0) { Array.Resize(ref buffer, buffer.Length * 2); bytesLeftToRead = buffer.Length - ContentLength; }
        }
        // Trims the buffer to the bytes actually received so the saved file has no trailing zeros.
        Array.Resize(ref buffer, ContentLength);
        // Clearing attributes lets a read-only leftover be deleted before the new archive is
        // written.
        if (File.Exists(loacalzipfilepath))
        {
            File.SetAttributes(loacalzipfilepath, FileAttributes.Normal);
            File.Delete(loacalzipfilepath);

        }
        File.WriteAllBytes(loacalzipfilepath, buffer);
    }

    /// <summary>
    /// Maps temptype "0" to selector "8" and any other value to "9"; a missing temptype throws
    /// NullReferenceException.
    /// </summary>
    private void ExcelExport_Latest()
    {
        string tmpType = "0";
        tmpType = nvc["temptype"].ToString();

        if (tmpType == "0")
        { ExcelExport_Latest("8"); }
        else
        { ExcelExport_Latest("9"); }
    }

    /// <summary>
    /// Fills either the original or the GSTIN template from one stored-procedure call, then emails
    /// the workbook, sends it as an attachment, or returns it as base64.
    /// </summary>
    private void ExcelExport_Latest(string qrytype)
    {
        string tmpType = "0";
        int mon = int.Parse(nvc["period"]);
        int yer = int.Parse(nvc["year"]);
        tmpType = nvc["temptype"].ToString();
        // Despite its name this string holds the "email_xl" flag; only "Y" sends the workbook by
        // email.
        string bookyByte = "";
        if (nvc["email_xl"] != null)
        {
            bookyByte = nvc["email_xl"].ToString();
        }




        DataSet ds = new DataSet();


        string xlfile = "";
        string outfilename = "";


        // Both branches run the same query; temptype only chooses the template here and, below,
        // the fill layout.
        if (tmpType == "0")
        {
            //original gstr format
            xlfile = "GSTR_Exp.xls";

            ds = ExecLatestXLExport_Usp(qrytype);

        }
        else
        {
            //gstn default format
            xlfile = "GSTR1_GSTIN.xls";

            ds = ExecLatestXLExport_Usp(qrytype);
        }

        // Example: period 4 gives a name of "ExportXL_" + code + "_4" followed by the year digits
        // + ".xls", which is written into excelFiles.
        outfilename = "ExportXL_" + codeNo + "_" + mon.ToString() + yer.ToString() + ".xls";
        string path = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
        if (!System.IO.Directory.Exists(path))
            System.IO.Directory.CreateDirectory(path);
        String src = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + xlfile); //Source
        path = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles/" + outfilename);
        if (File.Exists(path))
        {
            File.SetAttributes(path, FileAttributes.Normal);
            File.Delete(path);

        }
        File.Copy(src, path, true); // Destination
        ExcelLib excelLib = new ExcelLib();
        // The GSTIN layout reads tables 0 to 18; each sheet is filled only when its table has
        // rows, at row index 4.
        if (tmpType == "1")
        {
            if (ds.Tables[0].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[0], "b2b", 4, 0); }
            if (ds.Tables[0].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[0], "b2b,sez,de", 4, 0); }
            // Amendment sheets are filled only for selector "10", so for "8" or "9" those tables
            // are never written.
            if (qrytype == "10" && ds.Tables[1].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[1], "b2ba", 4, 0); }
            if (ds.Tables[2].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[2], "b2cl", 4, 0); }
            if (qrytype == "10" && ds.Tables[3].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[3], "b2cla", 4, 0); }
            if (ds.Tables[4].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[4], "b2cs", 4, 0); }
            if (qrytype == "10" && ds.Tables[5].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[5], "b2csa", 4, 0); }
            if (ds.Tables[6].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[6], "cdnr", 4, 0); }
            if (qrytype == "10" && ds.Tables[7].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[7], "cdnra", 4, 0); }
            if (ds.Tables[8].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[8], "cdnur", 4, 0); }
            if (qrytype == "10" && ds.Tables[9].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[9], "cdnura", 4, 0); }
            if (ds.Tables[10].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[10], "exp", 4, 0); }
            if (qrytype == "10" && ds.Tables[11].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[11], "expa", 4, 0); }
            if (ds.Tables[12].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[12], "at", 4, 0); }
            if (qrytype == "10" && ds.Tables[13].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[13], "ata", 4, 0); }
            if (ds.Tables[14].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[14], "atadj", 4, 0); }
            if (qrytype == "10" && ds.Tables[15].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[15], "atadja", 4, 0); }
            if (ds.Tables[16].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[16], "exemp", 4, 0); }
            if (ds.Tables[17].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[17], "hsn", 4, 0); }
            if (ds.Tables[18].Rows.Count > 0)
            { excelLib.FillTableInExcel(path, ds.Tables[18], "docs", 4, 0); }
        }
        else
        {
            // The original layout fills the header, outward, advance and note sheets, and b2cs
            // only when at least 11 tables exist.
            excelLib.FillTableInExcel(path, ds.Tables[0], "GSTIN", 0, 1); excelLib.FillTableInExcel(path, ds.Tables[1], "Outward Supply", 4, 0);

            excelLib.FillTableInExcel(path, ds.Tables[5], "Advance Received InvoicePending", 4, 0);
            excelLib.FillTableInExcel(path, ds.Tables[3], "CRDRNOTE", 4, 0);
            if (ds.Tables.Count > 10)
                excelLib.FillTableInExcel(path, ds.Tables[10], "b2cs", 3, 0);
            // Same hiding rule as excelExport: "yes" in header row 3 hides "hsn", and in row 4
            // hides "b2cs".
            if (ds.Tables[0].Rows.Count > 3)
            {
                if (ds.Tables[0].Rows[3][0].ToString().ToLower() == "Yes".ToLower() || (ds.Tables[0].Rows.Count > 4 && ds.Tables[0].Rows[4][0].ToString().ToLower() == "Yes".ToLower()))
                {
                    IWorkbook workbook = NativeExcel.Factory.OpenWorkbook(path);
                    if (ds.Tables[0].Rows[3][0].ToString().ToLower() == "Yes".ToLower()) { workbook.Worksheets["hsn"].Visible = XlSheetVisibility.xlSheetHidden; }
                    if (ds.Tables[0].Rows.Count > 4 && ds.Tables[0].Rows[4][0].ToString().ToLower() == "Yes".ToLower()) { workbook.Worksheets["b2cs"].Visible = XlSheetVisibility.xlSheetHidden; }
                    workbook.SaveAs(path);
                }

            }
        }


        byte[] bookyBytes = File.ReadAllBytes(path);

        if (bookyByte == "Y")
        {
            email_excel("Annual GSTR1 Bill wise attachment", "Please find Annual GSTR1 Bill wise attachment", "GSTR1.xls", bookyBytes);
        }
        else
        {
            // With isopendirect "1" the bytes go out as an attachment named after the template
            // file rather than the ExportXL name, and no Response.End follows.
            if (nvc["isopendirect"] != null && nvc["isopendirect"].ToString() == "1")
            {
                Response.Clear();
                Response.Buffer = true;
                Response.ContentType = "application/vnd.ms-excel";
                Response.AddHeader("Content-Disposition", "attachment;filename=" + xlfile);
                Response.BinaryWrite(bookyBytes);
            }
            else
            {
                // Otherwise the bytes are stored in session under fixed keys and also returned as
                // base64 text.
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = bookyBytes;

                Response.Clear();
                Response.Write(Convert.ToBase64String(bookyBytes));
                Response.End();
            }
        }
    }
    /// <summary>
    /// Builds a MailUtil for the current client with a fixed greeting, footer and sender, attaches
    /// the workbook bytes, stores it in session under "Co_Mail" and calls its Redirect with the
    /// "returl" parameter.
    /// </summary>
    private void email_excel(string subject, string body, string sFilename, byte[] btBook)
    {

        EvraNia.CoMailer.MailUtil _mailutil = new EvraNia.CoMailer.MailUtil(codeNo);
        _mailutil.Subject = subject;
        _mailutil.Header = "Dear Sir/Madam,";
        _mailutil.Body = body;
        _mailutil.Footer = "By BrineVik";
        _mailutil.AddFile(btBook, sFilename);
        _mailutil.MailFrom = "BrineVik";

        HttpContext.Current.Session["Co_Mail"] = _mailutil;
        // A missing "returl" parameter throws NullReferenceException after the MailUtil is already
        // stored in session.
        string redirecturl = nvc["returl"].ToString();
        _mailutil.Redirect(redirecturl, redirecturl, -1, "");
    }
    /// <summary>
    /// Replies with JSON whose data is the first cell of selector "7"'s first table, or "0" when
    /// that table has no rows.
    /// </summary>
    private void CheckLatestTempType()
    {
        string ret = "";
        string tmp = "0";
        try
        {
            DataSet mds = new DataSet();
            mds = ExecLatestXLExport_Usp("7");
            if (mds.Tables[0].Rows.Count > 0)
            { tmp = mds.Tables[0].Rows[0][0].ToString(); }
            ret = "{ \"status\":\"success\", \"data\":\"" + tmp + "\"}";

        }
        catch (Exception ex)
        {
            ret = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        // Success and failure both reply with status 200; only the "status" field tells them
        // apart.
        writeToEnd(ret, 200);
    }

    /// <summary>
    /// Runs Usp_Gst_XL_ExportLatest for the session client with the given selector, using period
    /// and year from the request; the year also selects the database connection.
    /// </summary>
    private DataSet ExecLatestXLExport_Usp(string action_id)
    {
        int mon = int.Parse(nvc["period"]);
        int yer = int.Parse(nvc["year"]);
        // Supply type is always sent as "out", whatever the request carries.
        string supply_type = "out";


        Function fn = new Function();
        string connstr = fn.GetDatabaseString(DB.ID, Convert.ToInt32(yer));
        DataSet mds = new DataSet();
        // The tilde-separated parameter names pair by position with the five values: action_id,
        // client code, year, period, supply type.
        mds = (new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(yer))).FillDataset("Usp_Gst_XL_ExportLatest", "@action_id~@client_Id~@finyear~@period~@supplytype", new object[] { action_id, codeNo, yer, mon, supply_type });
        return mds;
    }
}
