/*
 * Imports GST return data and party masters from uploaded Excel workbooks and answers each request
 * with a JSON status object written through WriteToEnd. The return-data import loads the
 * workbook's sheets into a DataSet, checks its layout and the header values on its GSTIN sheet,
 * and hands it to Gst_XLimport.ClsXLimport. A second method lists the import content for a year
 * and period and marks the sections whose GSTR1 or GSTR2 return has been filed. The rate chart,
 * recipient and supplier flows each validate one sheet against stored data and return the
 * comparison tables; each has an UpdateTemp companion that works out the target year with the same
 * rule. All of these methods share the page's json, codeNo, RequestParams, FunctionCall and
 * ExportFor members.
 */
using System;
using System.Web;
using System.Data;
using System.IO;
using System.Data.OleDb;
using Excel;
using System.Text.RegularExpressions;
using System.Security.Principal;
using System.Web.SessionState;
using EvraNia;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Core;
using NativeExcel;
using GSTRJson;
public partial class BrineVik_ImportExport : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Reads a workbook that must already exist at the computed xlpath; this method opens it but
    /// never saves it. .xlsx files are read with ExcelDataReader, falling back to the ACE OLE DB
    /// provider, and .xls files are read through ExcelLib. The result is JSON "failed" for layout,
    /// header or exception problems, "invalid" with the error rows when ImportXL reports errors,
    /// and "valid" after earlier-period invoices are processed.
    /// </summary>
    private void processGSTCompubillImport()
    {

        int scriptingtimeOut = Server.ScriptTimeout;
        bool OldExcelFile = false;
        string xlfinename = "";
        if (RequestParams["xlfinename"] != null)
            xlfinename = RequestParams["xlfinename"].ToString();
        // Year, period and supply_type must be present; all three are used to build the file path
        // and are passed on to the import.
        checkMendatoryValues(new string[] { "year", "period", "supply_type" });
        try
        {
            ImportExportLibrary.ExcelLib CI = new ImportExportLibrary.ExcelLib();
            string depo = ".xlsx";
            // Shared upload folder, also used by the rate chart, recipient and supplier imports;
            // it is created on first use.
            string folderDir = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (!Directory.Exists(folderDir)) Directory.CreateDirectory(folderDir);

            string xlfile_type = "";
            // Only outward supply gets the GSTR1Data_ prefix. For any other supply_type the file
            // name starts directly with codeNo.
            if (RequestParams["supply_type"].ToString() == "out") xlfile_type = "GSTR1Data_";
            string xlpath = "";
            // The path is codeNo_period_year plus the extension, so it must match the name the
            // workbook was saved under. The extension is chosen by whether the client file name
            // contains ".xlsx" anywhere; any other name is treated as .xls, and depo records the
            // extension that is passed to ImportXL.
            if (xlfinename.Contains(".xlsx")) xlpath = Path.Combine(folderDir, xlfile_type + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString() + ".xlsx");
            else
            {
                xlpath = Path.Combine(folderDir, xlfile_type + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString() + ".xls");
                depo = ".xls";
            }
            // Marks the import source in session state as Excel for code that reads it later in
            // the session.
            Session["importsource"] = "Excel";
            DataSet dsxlimport = new DataSet();
            DataTable dt_GSTIN = new DataTable();
            DataTable dt_error = new DataTable();
            string isDispatchOnly = RequestParams["dispatch"].ToLower().Trim();
            scriptingtimeOut = Server.ScriptTimeout;
            // Lifts the script timeout for the rest of the import; every exit path below sets it
            // back to scriptingtimeOut before writing its response.
            Server.ScriptTimeout = Int32.MaxValue;
            if (xlfinename.Contains(".xlsx"))
            {
                double fileSize = Request.Files[0].ContentLength;
                double roundOfFileSize = 0;
                // Converts bytes to megabytes and rounds to a whole number before comparing. For
                // example, 15.4 MB rounds to 15 and is accepted, while 15.6 MB rounds to 16 and
                // the user is asked to resave the file as .xls.
                roundOfFileSize = Math.Round((Math.Round(fileSize) / 1024) / 1024);
                if (roundOfFileSize > 15)
                {
                    json = "{ \"status\":\"failed\", \"data\":\"" + "Please save file in .xls format and then import !" + "\"}";
                    WriteToEnd(json);
                    return;
                }

                try
                {
                    // The first attempt reads every sheet into dsxlimport with the OpenXML reader.
                    // Any exception, such as a file the reader cannot parse, switches to the OLE
                    // DB path in the catch block.
                    using (FileStream stream = File.Open(xlpath, FileMode.Open, FileAccess.Read))
                    {
                        IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                        dsxlimport = excelReader.AsDataSet();
                        stream.Close();
                    }
                }
                catch (Exception)
                {
                    // Records that the OLE DB path was used. This skips the layout and GSTIN
                    // header checks further down, and the flag is also passed to ImportXL.
                    OldExcelFile = true;
                    // IMEX=1 tells the ACE provider to read columns of mixed type as text, so
                    // numeric and text cells in one column are not dropped.
                    string connectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + xlpath + ";Extended Properties='Excel 12.0;IMEX=1;'";
                    OleDbConnection con = new OleDbConnection(connectionString);
                    con.Open();
                    // Lists the workbook's sheets. Their TABLE_NAME values can be wrapped in
                    // quotes and end in '$', and those characters are stripped before matching.
                    DataTable table = con.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new Object[] { null, null, null, "TABLE" });
                    dsxlimport = new DataSet();
                    foreach (DataRow dr in table.Rows)
                    {
                        string tablenam = dr["TABLE_NAME"].ToString().Replace("'", "").Replace("$", "").ToLower().Trim();
                        // Only the sheets named in this list are loaded, compared in lower case
                        // after trimming. For any other sheet, continue skips to the next sheet in
                        // the foreach.
                        switch (tablenam)
                        {
                            case "gstin":
                            case "outward supply":
                            case "amendment outward supply":
                            case "crdrnote":
                            case "amendment_crdrnotes":
                            case "advance payment invoice issued":
                            case "advance payment invoice pending":
                            case "amendment_advance payment":
                            case "documentissued":
                            case "hsn":
                            case "inward_supply":
                            case "amendment_inward_supply":
                            case "crdr_amendment":
                            case "tcs_credit":
                            case "reversecharge_withoutinvoice":
                            case "amend_rcharge_withoutinvoice":
                            case "taxpaid_reversecharge":
                                break;
                            default: continue;
                        }
                        // Selects the whole sheet, using the raw TABLE_NAME in brackets so that
                        // names with spaces resolve.
                        string CBsqlquery = "SELECT * FROM [" + dr["TABLE_NAME"] + "]";
                        //For the outward supply sheet, skip rows without a value in the fifth column
                        if (dr["TABLE_NAME"].ToString().Replace("'", "").Replace("$", "").ToLower().Trim() == "outward supply")
                        {
                            // Reads the sheet's column metadata and sorts it by ordinal_position,
                            // so that dv[4] is the fifth column regardless of the order the
                            // provider returns.
                            DataTable dtgetCols = con.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, dr["TABLE_NAME"], null });
                            DataView dv = dtgetCols.DefaultView;
                            dv.Sort = "ordinal_position";
                            CBsqlquery += " where [" + dv[4]["COLUMN_NAME"] + "] is not null";
                        }
                        OleDbCommand CBolecmd = new OleDbCommand(CBsqlquery, con);
                        OleDbDataAdapter CBoleda = new OleDbDataAdapter();
                        CBoleda.SelectCommand = CBolecmd;
                        DataSet CBdsdata = new DataSet();
                        CBoleda.Fill(CBdsdata);
                        // The filled table is detached from its temporary DataSet before being
                        // added to dsxlimport, because a DataTable can belong to only one DataSet.
                        DataTable dtTestTable = CBdsdata.Tables[0];
                        CBdsdata.Tables.Remove(dtTestTable);
                        // The table name keeps the sheet's original casing without quotes or '$',
                        // for example "Outward Supply".
                        dtTestTable.TableName = dr["TABLE_NAME"].ToString().Replace("'", "").Replace("$", "").Trim();
                        // The GSTIN sheet is also kept separately for the header checks, but those
                        // checks run only when OldExcelFile is false.
                        if (dtTestTable.TableName.ToLower() == "gstin") dt_GSTIN = dtTestTable;
                        dsxlimport.Tables.Add(dtTestTable);
                    }
                    con.Close();
                }
            }
            else
            {
                // For .xls the file is read twice: once for the whole workbook and once for the
                // GSTIN sheet alone. Each read copies the file into a fresh MemoryStream in
                // 4096-byte chunks and rewinds it to position 0 before parsing.
                byte[] AllBytes = File.ReadAllBytes(xlpath);
                byte[] buf = new byte[4096];
                using (var ms = new MemoryStream())
                {
                    FileStream fs = File.Open(xlpath, FileMode.Open, FileAccess.Read);
                    StreamUtils.Copy(fs, ms, buf);
                    ms.Position = 0;
                    dsxlimport = CI.FillExcelInDs(ms);
                    ms.Close();
                    fs.Close();
                }
                using (var ms = new MemoryStream())
                {
                    FileStream fs = File.Open(xlpath, FileMode.Open, FileAccess.Read);
                    StreamUtils.Copy(fs, ms, buf);
                    ms.Position = 0;
                    // Loads only the sheet named "GSTIN". Its rows 0, 1 and 2, column 1, hold the
                    // GSTIN, financial year and period that are checked below.
                    dt_GSTIN = CI.FillExcelInTable(ms, "GSTIN", false);
                    ms.Close();
                    fs.Close();
                }
            }
            // Layout and header checks, applied only when the OLE DB fallback was not used.
            if (!OldExcelFile)
            {
                // A workbook with fewer than eight sheets is reported as the wrong template.
                if (dsxlimport.Tables.Count < 8)
                {
                    json = "{ \"status\":\"failed\", \"data\":\"" + "Please choose correct excel file for import !" + "\"}";
                    Server.ScriptTimeout = scriptingtimeOut;
                    WriteToEnd(json);
                }

                if (dsxlimport.Tables[1].Rows.Count > 0)
                {
                    // If the cell at row 2, column 8 of the second sheet reads "Taxable value*"
                    // (compared trimmed and in lower case), the workbook is rejected as the wrong
                    // template.
                    if (dsxlimport.Tables[1].Rows[2][8].ToString().ToLower().Trim() == "Taxable value*".ToLower().Trim())
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"" + "Please choose correct excel file for import !" + "\"}";
                        Server.ScriptTimeout = scriptingtimeOut;
                        WriteToEnd(json);
                    }
                }
                else
                {
                    json = "{ \"status\":\"failed\", \"data\":\"" + "Please choose correct excel file for import !" + "\"}";
                    Server.ScriptTimeout = scriptingtimeOut;
                    WriteToEnd(json);
                }
                // With more than eight sheets, the first must be GSTIN and is removed, so that
                // ImportXL receives only data sheets. Otherwise the upload is rejected.
                if (dsxlimport.Tables.Count > 8)
                    if (dsxlimport.Tables[0].TableName == "GSTIN") dsxlimport.Tables.Remove("GSTIN"); else { json = "{ \"status\":\"failed\", \"data\":\"" + "Please choose correct excel file for import !" + "\"}"; Server.ScriptTimeout = scriptingtimeOut; WriteToEnd(json); }

                DataSet ds_GstIn = new DataSet();
                ds_GstIn.Merge(dt_GSTIN);
                // Fewer than three rows means the GSTIN, year and period cells cannot all exist;
                // the exception is turned into a "failed" response by the outer catch.
                if (dt_GSTIN.Rows.Count <= 2) throw new Exception("Records not found !");
                if (dt_GSTIN.Rows.Count > 0)
                {
                    string GSTINError = "";
                    // Messages are appended with a JSON-escaped newline, "\\n", so that the client
                    // shows each problem on its own line inside one JSON string.
                    if (dt_GSTIN.Rows[0][1].ToString() == "") GSTINError = "Please enter GSTIN before import data \\n";
                    if (dt_GSTIN.Rows[1][1].ToString() == "") GSTINError += "Please enter financial year before import data \\n";
                    if (dt_GSTIN.Rows[2][1].ToString() == "") GSTINError += "Please enter Period before import data \\n";

                    Coffice gstin = new Coffice();
                    // Looks up the client's GSTIN stored in the software for codeNo and compares
                    // it with the sheet value, ignoring case and surrounding spaces.
                    DataRow drClienDetails = gstin.GetClientDetailDro("Name", codeNo, 0);
                    string gstin_online = drClienDetails["GSTIN"].ToString();
                    if (dt_GSTIN.Rows[0][1].ToString() != "" && dt_GSTIN.Rows[0][1].ToString().ToUpper().Trim() != gstin_online.ToUpper().Trim())
                        GSTINError = "GSTIN entered in excel (" + dt_GSTIN.Rows[0][1].ToString().ToUpper().Trim() + ") not match with software (" + gstin_online.ToUpper().Trim() + ") \\n";
                    if (dt_GSTIN.Rows[1][1].ToString() != "")
                    {
                        // Only the first four characters of the financial year cell are compared
                        // with the year parameter; for example, "2017-18" gives "2017". A value
                        // shorter than four characters throws, and the outer catch reports it.
                        string xlsFinyr = dt_GSTIN.Rows[1][1].ToString().Substring(0, 4);
                        if (xlsFinyr != RequestParams["year"].ToString()) GSTINError += "Please enter correct financial year before import data \\n";
                    }
                    if (dt_GSTIN.Rows[2][1].ToString() != "")
                    {
                        // The period name is mapped to an id by getmonthid. A name it does not
                        // know gives "", which TryParse turns into 0, so it matches only when the
                        // period parameter also parses as 0.
                        string xlsPrd = getmonthid(dt_GSTIN.Rows[2][1].ToString());
                        int xlsperiodid = 0, serverPeriodId = 0;
                        int.TryParse(xlsPrd, out xlsperiodid);
                        int.TryParse(RequestParams["period"].ToString(), out serverPeriodId);
                        if (xlsperiodid != serverPeriodId) GSTINError += "Please enter correct Period before import data \\n";
                    }
                    if (GSTINError != "")
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"" + GSTINError + "\"}";
                        Server.ScriptTimeout = scriptingtimeOut;
                        WriteToEnd(json);
                    }
                }
            }
            // ClsXLimport works on the whole DataSet; it receives the client, year, period,
            // extension, supply type and which reader path was used.
            Gst_XLimport.ClsXLimport ClsXLimport = new Gst_XLimport.ClsXLimport(dsxlimport);
            dt_error = ClsXLimport.ImportXL(codeNo.ToString(), RequestParams["year"].ToString(), RequestParams["period"].ToString(), depo, RequestParams["supply_type"].ToString(), Gst_XLimport.ClsXLimport.ExecutionSource.serverapplication, OldExcelFile);
            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonsetting.NullValueHandling = NullValueHandling.Include;
            // Any returned error row makes the response "invalid", and the error table is
            // serialized inside a DataSet so that the client gets it keyed by table name.
            if (dt_error.Rows.Count > 0)
            {
                DataSet ds_error = new DataSet();
                ds_error.Tables.Add(dt_error);
                json = JsonConvert.SerializeObject(ds_error, jsonsetting);
                json = "{\"status\":\"invalid\", \"data\": " + json + "}";
            }
            else
            {
                // Runs only on an error-free import. Int32.Parse throws on a non-numeric year or
                // period, and the catch reports it as "failed".
                ImportExportHandler importHandler = new ImportExportHandler(codeNo, Int32.Parse(RequestParams["year"]), Int32.Parse(RequestParams["period"]));
                importHandler.ProcessEarlierPeriodInvoices();
                json = "{\"status\":\"valid\"}";
            }
        }
        catch (Exception ex)
        {
            // Every failure inside the try, including the "Records not found !" exception above,
            // is reported as "failed" with a simplified message.
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        Server.ScriptTimeout = scriptingtimeOut;
        WriteToEnd(json);

    }
    /// <summary>
    /// Returns the import content table for a year and period with a ReturnFiled column, marking
    /// sections whose GSTR1 or GSTR2 filing record exists. The label of the filed return's row gets
    /// a green "filed on" date.
    /// </summary>
    private void funGetExlImpContentDisp()
    {

        checkMendatoryValues(new string[] { "year" });
        deleteXL_Files();
        try
        {
            // Convert.ToInt32 throws on a missing or non-numeric period or year; the catch turns
            // that into a "failed" response.
            int qid = Convert.ToInt32(RequestParams["period"].ToString());
            int fy_id = Convert.ToInt32(RequestParams["year"].ToString());
            Gst_XLimport.clsXL_import ContView = new Gst_XLimport.clsXL_import();
            // The content rows are fetched with the period as sent, before any quarter mapping.
            DataSet dtable = ContView.ExlImpContentDisp(codeNo.ToString(), RequestParams["year"].ToString(), qid);
            dtable.Tables[0].TableName = "ExlImpContentDisp";
            // When isOptQtr is "1", the month is moved to the last month of its quarter for the
            // filing lookup; for example, 5 becomes 6 and 2 becomes 3. Values outside 1–12 are
            // left unchanged.
            if (RequestParams["isOptQtr"] != null && RequestParams["isOptQtr"].ToString() == "1")
                switch (qid.ToString())
                {
                    case "4": case "5": case "6": qid = 6; break;
                    case "7": case "8": case "9": qid = 9; break;
                    case "10": case "11": case "12": qid = 12; break;
                    case "1": case "2": case "3": qid = 3; break;
                }
            // New column for the client; it stays null for rows whose return has no filing record.
            dtable.Tables[0].Columns.Add("ReturnFiled");
            dtable.Tables[0].AcceptChanges();
            GSTExtLib.GST.FilingDetail gstr1_filing = null;
            GSTExtLib.GST.FilingDetail gstr2_filing = null;
            // Filing information is looked up for the quarter-mapped period; a null result means
            // the return is not shown as filed.
            ImportExportHandler ie = new ImportExportHandler(codeNo, fy_id, qid);
            gstr1_filing = ie.GetFilingInfo("GSTR1");
            gstr2_filing = ie.GetFilingInfo("GSTR2");
            if (gstr1_filing != null)
            {
                // When GSTR1 is filed, the child rows of particulars 15, 18 and 31 are flagged.
                DataRow[] dr = dtable.Tables[0].Select("ParentParticularId=15 or ParentParticularId=18 or ParentParticularId=31");
                foreach (DataRow d in dr)
                {
                    d["ReturnFiled"] = "true";
                    dtable.Tables[0].AcceptChanges();
                    // SetModified is allowed only on an Unchanged row, so AcceptChanges runs
                    // first; each flagged row ends in the Modified state.
                    d.SetModified();
                }
                DataRow[] dt = dtable.Tables[0].Select("ParticularId=15");
                // Appends an HTML green "filed on" label using the day-abbreviated
                // month-four-digit year format. dt[0] throws if no row has ParticularId 15, and
                // the catch reports it.
                dt[0]["Particular"] = dt[0]["Particular"].ToString() + " <font color='green'>filed on: " + gstr1_filing.FilingDate.ToString("dd-MMM-yyyy") + "</font>";
                dtable.Tables[0].AcceptChanges();
                dt[0].SetModified();
            }
            if (gstr2_filing != null)
            {
                // The same marking for GSTR2, with particular 16 as both the parent and the
                // labelled row.
                DataRow[] dr = dtable.Tables[0].Select("ParentParticularId=16");
                foreach (DataRow d in dr)
                {
                    d["ReturnFiled"] = "true";
                    dtable.Tables[0].AcceptChanges();
                    d.SetModified();
                }
                DataRow[] dt = dtable.Tables[0].Select("ParticularId=16");
                dt[0]["Particular"] = dt[0]["Particular"].ToString() + " <font color='green'>filed on: " + gstr2_filing.FilingDate.ToString("dd-MMM-yyyy") + "</font>";
                dtable.Tables[0].AcceptChanges();
                dt[0].SetModified();
            }
            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonsetting.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(dtable, jsonsetting);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            // Line breaks in the exception text are replaced with spaces, so the message stays on
            // one line inside the JSON string.
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message.ToString().Replace("\r\n", " ") + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Maps an exact, case-sensitive month name to "1"–"12" and a quarter name to "21"–"24"; for
    /// example, "April-June" gives "21". Any other text returns "".
    /// </summary>
    private string getmonthid(string xlprd)
    {
        string prd = "";
        switch (xlprd)
        {
            case "January": prd = "1"; break;
            case "February": prd = "2"; break;
            case "March": prd = "3"; break;
            case "April": prd = "4"; break;
            case "May": prd = "5"; break;
            case "June": prd = "6"; break;
            case "July": prd = "7"; break;
            case "August": prd = "8"; break;
            case "September": prd = "9"; break;
            case "October": prd = "10"; break;
            case "November": prd = "11"; break;
            case "December": prd = "12"; break;
            case "April-June": prd = "21"; break;
            case "July-September": prd = "22"; break;
            case "October-December": prd = "23"; break;
            case "January-March": prd = "24"; break;
        }
        return prd;
    }
    /// <summary>
    /// Compares a rate chart sheet with the software's data for a year. In Indirect mode the sheet
    /// comes from the uploaded file; in Direct mode it comes from the server's Rate-Chart.xls
    /// export. The response carries XlError, OnlyExcel, OnlySoft, Mismatch and Match tables.
    /// </summary>
    private void processGSTRateChartImport()
    {
        // The year is parsed before checkMendatoryValues runs, so a missing or non-numeric year
        // throws here, outside the try block.
        int year = Convert.ToInt32(RequestParams["year"].ToString());
        if (RequestParams["FunctionCall"] != null) FunctionCall = RequestParams["FunctionCall"].ToString();
        if (RequestParams["ExportFor"] != null) ExportFor = RequestParams["ExportFor"].ToString();
        if (Request.Files.Count == 0 && FunctionCall == "Indirect")
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + "No file(s) received to import !" + "\"}";
            WriteToEnd(json);
        }
        checkMendatoryValues(new string[] { "year" });
        try
        {
            string folderDir = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (!Directory.Exists(folderDir)) Directory.CreateDirectory(folderDir);
            string xlpath = "";
            // Indirect saves the upload as GSTRate_codeNo_year with the extension guessed from the
            // client file name, overwriting any earlier file for the same client and year.
            if (FunctionCall == "Indirect")
            {
                if (Request.Files[0].FileName.Contains(".xlsx"))
                    xlpath = Path.Combine(folderDir, "GSTRate_" + codeNo.ToString() + "_" + RequestParams["year"].ToString() + ".xlsx");
                else
                    xlpath = Path.Combine(folderDir, "GSTRate_" + codeNo.ToString() + "_" + RequestParams["year"].ToString() + ".xls");

                Request.Files[0].SaveAs(xlpath);
            }
            else if (FunctionCall == "Direct")
            {
                xlpath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/Export/Rate-Chart.xls");
                // ToNextYr compares the exported rate chart against the following year, for
                // example 2018 becomes 2019; processGSTRateChartUpdateTemp applies the same shift.
                if (ExportFor == "ToNextYr") year++;
            }

            ImportExportLibrary.ExcelLib CI = new ImportExportLibrary.ExcelLib();
            DataTable dt_RateChart = new DataTable();
            // Only an uploaded .xlsx goes through ExcelDataReader, which takes its first sheet.
            // Every other case reads the sheet named "Rates" through ExcelLib.
            if (FunctionCall == "Indirect" && Request.Files[0].FileName.Contains(".xlsx"))
            {
                FileStream stream = File.Open(xlpath, FileMode.Open, FileAccess.Read);
                IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                dt_RateChart = excelReader.AsDataSet().Tables[0].Copy();
                stream.Close();
            }
            else
                dt_RateChart = CI.FillExcelInTable(xlpath, "Rates", true);
            if (dt_RateChart != null)
            {
                DataSet dsxlimport = new DataSet();
                dsxlimport.Tables.Add(dt_RateChart.Copy());
                Gst_XLimport.clsXL_import CI_GstRate = new Gst_XLimport.clsXL_import(dsxlimport);
                // Table 0 holds validation errors. Tables 1 to 4 exist only when the validator
                // returns more than one table, and are then named for rows found only in Excel,
                // only in the software, mismatched and matched.
                DataSet ds_RateChart = CI_GstRate.ValidateXL_GSTRateChart(codeNo.ToString(), year.ToString());
                ds_RateChart.Tables[0].TableName = "XlError";
                if (ds_RateChart.Tables.Count > 1)
                {
                    ds_RateChart.Tables[1].TableName = "OnlyExcel";
                    ds_RateChart.Tables[2].TableName = "OnlySoft";
                    ds_RateChart.Tables[3].TableName = "Mismatch";
                    ds_RateChart.Tables[4].TableName = "Match";
                }
                // An empty error table is dropped, so the client can tell that validation passed
                // from its absence.
                if (ds_RateChart.Tables["XlError"].Rows.Count == 0) ds_RateChart.Tables.Remove("XlError");
                JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
                jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
                jsonsetting.NullValueHandling = NullValueHandling.Include;
                json = JsonConvert.SerializeObject(ds_RateChart, jsonsetting);
                // Turns null values into empty strings. Only a null followed by a comma changes,
                // so a null in the last property of an object stays null.
                json = json.Replace(":null,", ":\"\",");
                json = "{\"status\":\"success\", \"data\": " + json + "}";
            }
            else
                json = "{ \"status\":\"failed\", \"data\":\"" + "Please choose correct excel file for import !" + "\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Applies a change to the temporary rate chart data for the row given by AutoId and the action
    /// given by tagName. It uses the same year rule as the import, so a Direct ToNextYr update
    /// targets the following year.
    /// </summary>
    private void processGSTRateChartUpdateTemp()
    {
        checkMendatoryValues(new string[] { "year" }); 
        try
        {
            int year = Convert.ToInt32(RequestParams["year"].ToString());
            if (RequestParams["FunctionCall"] != null) FunctionCall = RequestParams["FunctionCall"].ToString();
            if (RequestParams["ExportFor"] != null) ExportFor = RequestParams["ExportFor"].ToString();
            // This must match the year used by processGSTRateChartImport; otherwise the update
            // goes to a different year from the one that was compared.
            if (FunctionCall == "Direct" && ExportFor == "ToNextYr") year++;
            Gst_XLimport.clsXL_import XL_Gst = new Gst_XLimport.clsXL_import();
            XL_Gst.GSTRateChartUpdateTemp(codeNo.ToString(), year.ToString(), RequestParams["AutoId"].ToString(), RequestParams["tagName"].ToString());
            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Follows the same flow as the rate chart import, but for the recipient details sheet, which
    /// it reads from the upload or from Recipient-Details.xls.
    /// </summary>
    private void processGSTRecipientsDtlImport()
    {
        int year = Convert.ToInt32(RequestParams["year"].ToString());
        if (RequestParams["FunctionCall"] != null) FunctionCall = RequestParams["FunctionCall"].ToString();
        if (RequestParams["ExportFor"] != null) ExportFor = RequestParams["ExportFor"].ToString();
        if (Request.Files.Count == 0 && FunctionCall == "Indirect")
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + "No file(s) received to import !" + "\"}";
            WriteToEnd(json);
        }
        checkMendatoryValues(new string[] { "year" });
        try
        {
            string folderDir = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (!Directory.Exists(folderDir)) Directory.CreateDirectory(folderDir);
            string xlpath = "";
            if (FunctionCall == "Indirect")
            {
                // The upload is saved as GSTRecipientsDtl_codeNo_year, replacing any earlier file
                // for the same client and year.
                if (Request.Files[0].FileName.Contains(".xlsx"))
                    xlpath = Path.Combine(folderDir, "GSTRecipientsDtl_" + codeNo.ToString() + "_" + RequestParams["year"].ToString() + ".xlsx");
                else
                    xlpath = Path.Combine(folderDir, "GSTRecipientsDtl_" + codeNo.ToString() + "_" + RequestParams["year"].ToString() + ".xls");
                Request.Files[0].SaveAs(xlpath);
            }
            else if (FunctionCall == "Direct")
            {
                xlpath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/Export/Recipient-Details.xls");
                if (ExportFor == "ToNextYr") year++;
            }
            ImportExportLibrary.ExcelLib CI = new ImportExportLibrary.ExcelLib();
            // The whole file is read into memory and that copy is parsed for .xls, while an
            // uploaded .xlsx is opened again from disk for ExcelDataReader.
            byte[] AllBytes = File.ReadAllBytes(xlpath);
            MemoryStream stream = new MemoryStream(AllBytes);
            DataTable dt_RecipientsDtl = new DataTable();
            if (FunctionCall == "Indirect" && Request.Files[0].FileName.Contains(".xlsx"))
            {
                FileStream stream2 = File.Open(xlpath, FileMode.Open, FileAccess.Read);
                IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream2);
                dt_RecipientsDtl = excelReader.AsDataSet().Tables[0].Copy();
                stream2.Close();
            }
            else
            {
                // The sheet name "Recipients " is passed exactly as written, including its
                // trailing space.
                dt_RecipientsDtl = CI.FillExcelInTable(stream, "Recipients ", true);
                stream.Close();
            }
            if (dt_RecipientsDtl != null)
            {
                DataSet dsxlimport = new DataSet();
                dsxlimport.Tables.Add(dt_RecipientsDtl.Copy());
                Gst_XLimport.clsXL_import CI_GSTRecipientsDtl = new Gst_XLimport.clsXL_import(dsxlimport);
                // The validator's tables are renamed and trimmed in the same way as in the rate
                // chart import.
                DataSet ds_RecipientsDtl = CI_GSTRecipientsDtl.ValidateXL_GSTRecipientsDtl(codeNo.ToString(), year.ToString());
                ds_RecipientsDtl.Tables[0].TableName = "XlError";
                if (ds_RecipientsDtl.Tables.Count > 1)
                {
                    ds_RecipientsDtl.Tables[1].TableName = "OnlyExcel";
                    ds_RecipientsDtl.Tables[2].TableName = "OnlySoft";
                    ds_RecipientsDtl.Tables[3].TableName = "Mismatch";
                    ds_RecipientsDtl.Tables[4].TableName = "Match";
                }
                if (ds_RecipientsDtl.Tables["XlError"].Rows.Count == 0) ds_RecipientsDtl.Tables.Remove("XlError");
                JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
                jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
                jsonsetting.NullValueHandling = NullValueHandling.Include;
                json = JsonConvert.SerializeObject(ds_RecipientsDtl, jsonsetting);
                // As in the rate chart import, only nulls followed by a comma become empty
                // strings.
                json = json.Replace(":null,", ":\"\",");
                json = "{\"status\":\"success\", \"data\": " + json + "}";
            }
            else
                json = "{ \"status\":\"failed\", \"data\":\"" + "Please choose correct excel file for import !" + "\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Updates the temporary recipient data for AutoId and tagName, targeting the following year
    /// for Direct ToNextYr just as processGSTRecipientsDtlImport does.
    /// </summary>
    private void processGSTRecipientsDtlUpdateTemp()
    {
        checkMendatoryValues(new string[] { "year" }); 
        try
        {
            int year = Convert.ToInt32(RequestParams["year"].ToString());
            if (RequestParams["FunctionCall"] != null) FunctionCall = RequestParams["FunctionCall"].ToString();
            if (RequestParams["ExportFor"] != null) ExportFor = RequestParams["ExportFor"].ToString();
            if (FunctionCall == "Direct" && ExportFor == "ToNextYr") year++;
            Gst_XLimport.clsXL_import XL_GSTRecipientsDtl = new Gst_XLimport.clsXL_import();
            XL_GSTRecipientsDtl.GSTRecipientsDtlUpdateTemp(codeNo.ToString(), year.ToString(), RequestParams["AutoId"].ToString(), RequestParams["tagName"].ToString());
            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Follows the same flow as the recipient import, but for supplier details, read from the
    /// upload or from Supplier-Details.xls.
    /// </summary>
    private void processGSTSuppliersDtlImport()
    {
        int year = Convert.ToInt32(RequestParams["year"].ToString());
        if (RequestParams["FunctionCall"] != null) FunctionCall = RequestParams["FunctionCall"].ToString();
        if (RequestParams["ExportFor"] != null) ExportFor = RequestParams["ExportFor"].ToString();
        if (Request.Files.Count == 0 && FunctionCall == "Indirect")
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + "No file(s) received to import !" + "\"}";
            WriteToEnd(json);
        }
        checkMendatoryValues(new string[] { "year" });
        try
        {
            string folderDir = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (!Directory.Exists(folderDir)) Directory.CreateDirectory(folderDir);
            string xlpath = "";
            if (FunctionCall == "Indirect")
            {
                if (Request.Files[0].FileName.Contains(".xlsx"))
                    xlpath = Path.Combine(folderDir, "GSTSuppliersDtl_" + codeNo.ToString() + "_" + RequestParams["year"].ToString() + ".xlsx");
                else
                    xlpath = Path.Combine(folderDir, "GSTSuppliersDtl_" + codeNo.ToString() + "_" + RequestParams["year"].ToString() + ".xls");
                // The upload is saved as GSTSuppliersDtl_codeNo_year, with the extension taken
                // from the client file name.
                Request.Files[0].SaveAs(xlpath);
            }
            else if (FunctionCall == "Direct")
            {
                xlpath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/Export/Supplier-Details.xls");
                if (ExportFor == "ToNextYr") year++;
            }
            ImportExportLibrary.ExcelLib CI = new ImportExportLibrary.ExcelLib();
            byte[] AllBytes = File.ReadAllBytes(xlpath);
            MemoryStream stream = new MemoryStream(AllBytes);
            DataTable dt_SuppliersDtl = new DataTable();
            if (FunctionCall == "Indirect" && Request.Files[0].FileName.Contains(".xlsx"))
            {
                FileStream stream2 = File.Open(xlpath, FileMode.Open, FileAccess.Read);
                IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream2);
                dt_SuppliersDtl = excelReader.AsDataSet().Tables[0].Copy();
                stream2.Close();
            }
            else
            {
                // Reads the sheet named "Supplier" from the in-memory copy for .xls files and for
                // Direct mode.
                dt_SuppliersDtl = CI.FillExcelInTable(stream, "Supplier", true);
                stream.Close();
            }
            if (dt_SuppliersDtl != null)
            {
                DataSet dsxlimport = new DataSet();
                dsxlimport.Tables.Add(dt_SuppliersDtl.Copy());
                Gst_XLimport.clsXL_import CI_GSTSuppliersDtl = new Gst_XLimport.clsXL_import(dsxlimport);
                // Table 0 holds errors and tables 1 to 4 hold the Excel-versus-software
                // comparison; they are renamed only when the validator returns more than one
                // table.
                DataSet ds_SuppliersDtl = CI_GSTSuppliersDtl.ValidateXL_GSTSuppliersDtl(codeNo.ToString(), year.ToString());
                ds_SuppliersDtl.Tables[0].TableName = "XlError";
                if (ds_SuppliersDtl.Tables.Count > 1)
                {
                    ds_SuppliersDtl.Tables[1].TableName = "OnlyExcel";
                    ds_SuppliersDtl.Tables[2].TableName = "OnlySoft";
                    ds_SuppliersDtl.Tables[3].TableName = "Mismatch";
                    ds_SuppliersDtl.Tables[4].TableName = "Match";
                }
                if (ds_SuppliersDtl.Tables["XlError"].Rows.Count == 0) ds_SuppliersDtl.Tables.Remove("XlError");
                JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
                jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
                jsonsetting.NullValueHandling = NullValueHandling.Include;
                json = JsonConvert.SerializeObject(ds_SuppliersDtl, jsonsetting);
                // Nulls followed by a comma become empty strings so the client can display them
                // directly; a final property's null is left as is.
                json = json.Replace(":null,", ":\"\",");
                json = "{\"status\":\"success\", \"data\": " + json + "}";
            }
            else
                json = "{ \"status\":\"failed\", \"data\":\"" + "Please choose correct excel file for import !" + "\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Updates the temporary supplier data for AutoId and tagName; Direct ToNextYr shifts the year
    /// by one, as the supplier import does.
    /// </summary>
    private void processGSTSuppliersDtlUpdateTemp()
    {
        checkMendatoryValues(new string[] { "year" }); 
        try
        {
            int year = Convert.ToInt32(RequestParams["year"].ToString());
            if (RequestParams["FunctionCall"] != null) FunctionCall = RequestParams["FunctionCall"].ToString();
            if (RequestParams["ExportFor"] != null) ExportFor = RequestParams["ExportFor"].ToString();
            if (FunctionCall == "Direct" && ExportFor == "ToNextYr") year++;
            Gst_XLimport.clsXL_import XL_GSTSuppliersDtl = new Gst_XLimport.clsXL_import();
            XL_GSTSuppliersDtl.GSTSuppliersDtlUpdateTemp(codeNo.ToString(), year.ToString(), RequestParams["AutoId"].ToString(), RequestParams["tagName"].ToString());
            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);
    }
}
