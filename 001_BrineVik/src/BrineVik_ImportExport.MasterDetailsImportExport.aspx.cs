/*
 * Handles the import and export requests of a page for GST data, and answers each one by building
 * a JSON string in the shared json field and passing it to WriteToEnd. Invoice import takes Tally
 * XML either from a server folder (extracted from zip files) or from uploaded files, and then
 * chooses which mapping page the client opens next. The rate chart, recipient, supplier and
 * transporter handlers fill Excel templates to export data, and validate or finalise imported data
 * through clsXL_import. Most handlers first resolve the working financial year from the year,
 * FunctionCall and ExportFor parameters. Exports from the previous year and imports into the next
 * year move it by one year in opposite directions.
 */
using Excel;
using GSTExtLib;
using GSTExtLib.Utility;
using GSTRJson;
using GstReporting;
using Gst_XLimport;
using ImportExportLibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Web;
using System.Web.UI;

public partial class BrineVik_ImportExport : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region PRIVATE_FUNCTIONS


    /// <summary>
    /// Runs a Tally invoice import for one code, year, period and branch, and replies with the page
    /// the client opens next. When direct is true, the files come from the Tally folder on the
    /// server. Otherwise they come from four uploaded files. The mcontinue parameter chooses
    /// between a fresh import, a reprocess run on the database, and a run that reprocesses the
    /// files already in the folder.
    /// </summary>
    private void processInvoiceImport(bool direct)
    {
        checkMendatoryValues("year", "period");
        try
        {
            string page = "ledgermapping.htm";
            DataTable dt = new DataTable();

            int branchid = 0;
            // A missing branchid becomes "0". A value that does not parse also becomes 0 through
            // TryParse, so "abc" is stored back as "0". This lets the int.Parse calls below
            // succeed.
            if (RequestParams["branchid"] == null)
                RequestParams.Add("branchid", "0");

            int.TryParse(RequestParams["branchid"].ToString(), out branchid);
            RequestParams["branchid"] = branchid.ToString();

            // The handler is bound to this code, year, period and branch, so every later call on
            // ei works on that same scope.
            ImportExportHandler ei = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), int.Parse(RequestParams["branchid"]));

            // When mcontinue is present, the session flag chk_prtnm is removed, and a "Y" (in any
            // case) also clears the saved Tally mapping first. When mcontinue is absent, the flag
            // is set to "y".
            if (RequestParams["mcontinue"] != null)
            {
                if (RequestParams["mcontinue"].ToUpper() == "Y")
                    ei.ClearTallyMapping();

                Session.Remove("chk_prtnm");
            }
            else
                Session["chk_prtnm"] = "y";

            if (direct)
            {
                //Export TALLY MASTERS, DAYBOOK, STOCKSUMMARY, GSTRATES
                String tallyFolder = ei.CreateTallyDirectory();
                // This is a fresh import. Old XML is deleted, the zips are extracted, and the zips
                // are then deleted, so only the newly extracted XML is processed. The order
                // matters: deleting the zips before extracting them would leave nothing to
                // process.
                if (RequestParams["mcontinue"] == null)
                {
                    ei.DeleteFiles(tallyFolder, "*.xml");

                    // Any non-empty protected value makes the extraction use the shared zip
                    // password.
                    if (!string.IsNullOrEmpty(RequestParams["protected"]))
                        ei.ExtractZipFiles(tallyFolder, Util.ZIP_PASSWORD);
                    else
                        ei.ExtractZipFiles(tallyFolder);

                    ei.DeleteFiles(tallyFolder, "*.zip");

                    if (RequestParams["supply_type"] != null)
                        ei._supply_type = RequestParams["supply_type"].ToString();

                    // A missing ischeckHsn calls the overload without the HSN flag. Only the exact
                    // value "Y" passes true, and any other value passes false.
                    if (RequestParams["ischeckHsn"] == null)
                        ei.ProcessInvoiceFiles(tallyFolder, true, out dt);
                    else
                        ei.ProcessInvoiceFiles(tallyFolder, true, out dt, RequestParams["ischeckHsn"].ToString() == "Y" ? true : false);
                }
                else if (RequestParams["mcontinue"].ToLower() == "reprocess")
                {
                    // A reprocess run does not read the files again. It runs five stored
                    // procedures in a fixed order against the same year's database, and then reads
                    // the other voucher types. Each later procedure works on what the earlier ones
                    // left, so the order must be kept.
                    GSTExtLib.Sql.SqlManager sm = new GSTExtLib.Sql.SqlManager(int.Parse(RequestParams["year"]));
                    sm.ExecuteNonQuery("usp_gst_ImportExportDataHelper", CommandType.StoredProcedure, "HelpId~CodeNo~Period~BranchId~Year", 1, codeNo, int.Parse(RequestParams["period"]), branchid, int.Parse(RequestParams["year"]));

                    sm.ExecuteNonQuery("usp_gst_tally_MappingAction", CommandType.StoredProcedure, "@action~@codeno~@finyear~@period~@BranchId"
                        , "RenameCode", codeNo, int.Parse(RequestParams["year"]).ToString(), int.Parse(RequestParams["period"]).ToString(), branchid);

                    sm.ExecuteNonQuery("usp_gst_CopyTempDBDataToGST", CommandType.StoredProcedure, "@qryType~@codeno~@year~@period~@BranchId", 2, codeNo
                        , int.Parse(RequestParams["year"]).ToString(), int.Parse(RequestParams["period"]).ToString(), branchid);

                    sm.ExecuteNonQuery("usp_gst_ImportExportData", CommandType.StoredProcedure, "@codenoNew~@purposeNew~@finyearNew~@periodNew~@BranchIdNew", codeNo, "setInventoryFlags", int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), branchid);

                    sm.ExecuteNonQuery("usp_gst_tally_ApplyPreviousMapping", CommandType.StoredProcedure, "@codeno~@finyear~@period~@reprocess~@BranchId", codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]), "Y", branchid);

                    if (RequestParams["supply_type"] != null)
                        ei._supply_type = RequestParams["supply_type"].ToString();

                    // The table returned here decides the next page, just as the table from
                    // ProcessInvoiceFiles does on the other paths.
                    dt = ei.GetOtherVoucherTypes();
                }
                else
                {
                    // Any other mcontinue value, such as "Y" or "N", processes the XML already in
                    // the folder without deleting or extracting anything.
                    if (RequestParams["supply_type"] != null)
                        ei._supply_type = RequestParams["supply_type"].ToString();

                    if (RequestParams["ischeckHsn"] == null)
                        ei.ProcessInvoiceFiles(tallyFolder, true, out dt);
                    else
                        ei.ProcessInvoiceFiles(tallyFolder, true, out dt, RequestParams["ischeckHsn"].ToString() == "Y" ? true : false);
                }
            }
            else
            {
                // Without direct, the uploads are read by field name: masterXml, dayBook,
                // stockSummary and gstRates. A field that was not sent comes back from the
                // collection as null.
                HttpFileCollection fileCollection = base.Request.Files;
                if (RequestParams["supply_type"] != null)
                    ei._supply_type = RequestParams["supply_type"].ToString();

                if (RequestParams["ischeckHsn"] == null)
                    ei.ValidateInvoiceImport(fileCollection["masterXml"], fileCollection["dayBook"], fileCollection["stockSummary"], fileCollection["gstRates"], out dt);
                else
                    ei.ValidateInvoiceImport(fileCollection["masterXml"], fileCollection["dayBook"], fileCollection["stockSummary"], fileCollection["gstRates"], out dt, RequestParams["ischeckHsn"].ToString() == "Y" ? true : false);
            }

            // Rows in dt send the client to voucher type mapping. A null or empty dt keeps the
            // default of ledger mapping.
            if (dt != null && dt.Rows.Count > 0)
                page = "VchTypeMapping.htm";

            json = "{ \"status\":\"success\", \"page\": \"" + page + "\" }";
        }
        catch (TinyBoxException e)
        {
            // A TinyBoxException is marked with tinybox and b64data flags, which tells the client
            // to treat data as encoded content for a box view rather than as plain text.
            JObject oRet = new JObject();
            oRet.Add("status", "failed");
            oRet.Add("tinybox", "true");
            oRet.Add("b64data", "true");
            oRet.Add("data", e.Message);
            json = JsonConvert.SerializeObject(oRet);

            // File.WriteAllText replaces the whole file, so xlerror.txt only ever holds the last
            // failure.
            File.WriteAllText(Server.MapPath("xlerror.txt"), e.Message + Environment.NewLine + e.StackTrace.ToString());
        }
        catch (Exception e)
        {
            JObject oRet = new JObject();
            oRet.Add("status", "failed");
            oRet.Add("data", e.Message);
            json = JsonConvert.SerializeObject(oRet);
            File.WriteAllText(Server.MapPath("xlerror.txt"), e.Message + Environment.NewLine + e.StackTrace.ToString());
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Asks the database for HSN/SAC codes in the GST rate chart that fail validation. It replies
    /// failed with a message when any are found, and success when none are.
    /// </summary>
    private void CheckInvalidHSN()
    {
        string message = "";
        string invalidHSNCodes = "";
        try
        {
            GSTExtLib.Sql.SqlManager sm = new GSTExtLib.Sql.SqlManager(int.Parse(RequestParams["year"]));
            DataSet ds = sm.ExecuteDataSet("usp_gst_tally_GSTRates", CommandType.StoredProcedure, "@CodeNo~@Purpose~@FinYear~@Period"
                                              , codeNo, "validateCodes", RequestParams["year"], RequestParams["period"]);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                message = "Invalid HSN/SAC code(s) found in GSTRate chart. ";
                invalidHSNCodes = "";
                //if less than 5 item/goods exists then only report them.
                if (ds.Tables[0].Rows.Count <= 5)
                {
                    message += "Following codes found = ";
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        invalidHSNCodes = invalidHSNCodes + " " + row["GSTHSNCODE"].ToString();
                    }

                    message += invalidHSNCodes;
                }

                // The message is placed inside a hand-built JSON string. Line breaks are removed
                // and backslashes become slashes so that the string keeps its quoting and carries
                // no escape sequences.
                message = message.Replace("\r", "").Replace("\n", "").Replace(Environment.NewLine, "").Replace("\\", "/");
                json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(message) + "\" }";
            }
            else
            {
                message = "no invalid hsn code found";
                json = "{ \"status\":\"success\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(message) + "\" }";
            }

        }
        catch (Exception e)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(e.Message) + "\" }";
        }

        WriteToEnd(json);
    }
    /// <summary>
    /// Finalises the imported GST rate chart for the resolved year.
    /// </summary>
    private void finaliseGSTRateChartImport()
    {
        checkMendatoryValues("year");
        try
        {
            // FunctionCall and ExportFor are page fields. They are set only when the request
            // carries them, and otherwise they keep their current values. Only a Direct call with
            // ToNextYr moves the year, for example 2023 becomes 2024. This matches the export
            // side, which reads from the previous year.
            int finyear = System.Convert.ToInt32(RequestParams["year"].ToString());
            if (RequestParams["FunctionCall"] != null)
                FunctionCall = RequestParams["FunctionCall"].ToString();
            if (RequestParams["ExportFor"] != null)
                ExportFor = RequestParams["ExportFor"].ToString();
            if (FunctionCall == "Direct")
            {
                if (ExportFor == "ToNextYr")
                    finyear = finyear + 1;
            }
            clsXL_import obj = new clsXL_import();
            obj.FinaliseGSTRateChart(codeNo.ToString(), finyear.ToString());
            json = "{\"status\":\"success\"}";
        }
        catch (Exception error)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + error.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Exports the rate chart. A fresh copy of the Rate-Chart.xls template is made in
    /// format/Export, and the first table from GSTRateChartExport is filled into its Rates sheet.
    /// </summary>
    private void processGSTRateChartExport()
    {
        int finyear = System.Convert.ToInt32(RequestParams["year"].ToString());
        if (RequestParams["FunctionCall"] != null)
            FunctionCall = RequestParams["FunctionCall"].ToString();
        if (RequestParams["ExportFor"] != null)
            ExportFor = RequestParams["ExportFor"].ToString();
        // On a Direct call with FromPrvYr, the data comes from the year before. For example, year
        // 2023 exports 2022 data, which the import side then finalises into 2023 through ToNextYr.
        if (FunctionCall == "Direct")
        {
            if (ExportFor == "FromPrvYr")
                finyear = finyear - 1;
        }

        checkMendatoryValues("year");
        try
        {
            // The template is read from the format folder of the current request path. It must
            // already exist there, because File.Copy fails on a missing source and that failure
            // becomes a failed reply.
            string formatsPath = HttpContext.Current.Server.MapPath(@"format//");
            string exportPath = "";
            string frmPath = "";
            exportPath = formatsPath + "Export//";
            if (!Directory.Exists(formatsPath))
                Directory.CreateDirectory(formatsPath);
            if (!Directory.Exists(exportPath))
                Directory.CreateDirectory(exportPath);
            frmPath = formatsPath + "Rate-Chart.xls";
            exportPath = exportPath + "Rate-Chart.xls";
            ExcelLib bjXL = new ExcelLib();
            // Overwrite is true, so each export starts from a clean template copy instead of
            // filling over rows from an earlier export.
            File.Copy(frmPath, exportPath, true);

            clsXL_import objXl = new clsXL_import();
            DataSet ds = objXl.GSTRateChartExport(codeNo.ToString(), finyear.ToString());
            // A DataSet with no tables is reported as a plain failure. A table with zero rows
            // still counts as success and leaves the template unfilled.
            if (ds.Tables.Count > 0)
            {
                bjXL.FillTableInExcel(exportPath, ds.Tables[0], "Rates", 3, 0);
                json = "{\"status\":\"success\"}";
            }
            else
            {
                json = "{ \"status\":\"failed\", \"data\":\"failed\"}";
            }
        }
        catch (Exception error)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + error.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Finalises imported recipient details. It resolves the year in the same way as the rate chart
    /// finalise, moving it by one year only for a Direct ToNextYr call.
    /// </summary>
    private void finaliseGSTRecipientsDtlImport()
    {
        checkMendatoryValues("year");
        try
        {
            int finyear = System.Convert.ToInt32(RequestParams["year"].ToString());
            if (RequestParams["FunctionCall"] != null)
                FunctionCall = RequestParams["FunctionCall"].ToString();
            if (RequestParams["ExportFor"] != null)
                ExportFor = RequestParams["ExportFor"].ToString();
            if (FunctionCall == "Direct")
            {
                if (ExportFor == "ToNextYr")
                    finyear = finyear + 1;
            }
            clsXL_import obj = new clsXL_import();
            obj.FinaliseGSTRecipientsDtl(codeNo.ToString(), finyear.ToString());
            json = "{\"status\":\"success\"}";
        }
        catch (Exception error)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + error.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Exports recipient details into a fresh copy of the Recipient-Details.xls template. It
    /// follows the same year rule and copy-then-fill steps as the rate chart export.
    /// </summary>
    private void processGSTRecipientsDtlExport()
    {
        int finyear = System.Convert.ToInt32(RequestParams["year"].ToString());
        if (RequestParams["FunctionCall"] != null)
            FunctionCall = RequestParams["FunctionCall"].ToString();
        if (RequestParams["ExportFor"] != null)
            ExportFor = RequestParams["ExportFor"].ToString();
        if (FunctionCall == "Direct")
        {
            if (ExportFor == "FromPrvYr")
                finyear = finyear - 1;
        }
        checkMendatoryValues("year");
        try
        {
            string formatsPath = HttpContext.Current.Server.MapPath(@"format//");
            string exportPath = "";
            string frmPath = "";
            exportPath = formatsPath + "Export//";
            if (!Directory.Exists(formatsPath))
                Directory.CreateDirectory(formatsPath);
            if (!Directory.Exists(exportPath))
                Directory.CreateDirectory(exportPath);
            frmPath = formatsPath + "Recipient-Details.xls";
            exportPath = exportPath + "Recipient-Details.xls";
            ExcelLib bjXL = new ExcelLib();
            File.Copy(frmPath, exportPath, true);

            clsXL_import objXl = new clsXL_import();
            DataSet ds = objXl.GSTRecipientsDtlExport(codeNo.ToString(), finyear.ToString());
            if (ds.Tables.Count > 0)
            {
                // The sheet name is passed exactly as written here, including its trailing space.
                bjXL.FillTableInExcel(exportPath, ds.Tables[0], "Recipients ", 3, 0);
                json = "{\"status\":\"success\"}";
            }
            else
            {
                json = "{ \"status\":\"failed\", \"data\":\"failed\"}";
            }
        }
        catch (Exception error)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + error.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Finalises imported supplier details, moving the year forward only for a Direct ToNextYr
    /// call.
    /// </summary>
    private void finaliseGSTSuppliersDtlImport()
    {
        checkMendatoryValues("year");
        try
        {
            int finyear = System.Convert.ToInt32(RequestParams["year"].ToString());
            if (RequestParams["FunctionCall"] != null)
                FunctionCall = RequestParams["FunctionCall"].ToString();
            if (RequestParams["ExportFor"] != null)
                ExportFor = RequestParams["ExportFor"].ToString();
            if (FunctionCall == "Direct")
            {
                if (ExportFor == "ToNextYr")
                    finyear = finyear + 1;
            }
            clsXL_import obj = new clsXL_import();
            obj.FinaliseGSTSuppliersDtl(codeNo.ToString(), finyear.ToString());
            json = "{\"status\":\"success\"}";
        }
        catch (Exception error)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + error.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Exports supplier details into a fresh copy of Supplier-Details.xls and fills the Supplier
    /// sheet. It uses the previous year on a Direct FromPrvYr call.
    /// </summary>
    private void processGSTSuppliersDtlExport()
    {
        int finyear = System.Convert.ToInt32(RequestParams["year"].ToString());
        if (RequestParams["FunctionCall"] != null)
            FunctionCall = RequestParams["FunctionCall"].ToString();
        if (RequestParams["ExportFor"] != null)
            ExportFor = RequestParams["ExportFor"].ToString();
        if (FunctionCall == "Direct")
        {
            if (ExportFor == "FromPrvYr")
                finyear = finyear - 1;
        }
        checkMendatoryValues("year");
        try
        {
            string formatsPath = HttpContext.Current.Server.MapPath(@"format//");
            string exportPath = "";
            string frmPath = "";
            exportPath = formatsPath + "Export//";
            if (!Directory.Exists(formatsPath))
                Directory.CreateDirectory(formatsPath);
            if (!Directory.Exists(exportPath))
                Directory.CreateDirectory(exportPath);
            frmPath = formatsPath + "Supplier-Details.xls";
            exportPath = exportPath + "Supplier-Details.xls";
            ExcelLib bjXL = new ExcelLib();
            File.Copy(frmPath, exportPath, true);

            clsXL_import objXl = new clsXL_import();
            DataSet ds = objXl.GSTSuppliersDtlExport(codeNo.ToString(), finyear.ToString());
            if (ds.Tables.Count > 0)
            {
                bjXL.FillTableInExcel(exportPath, ds.Tables[0], "Supplier", 3, 0);
                json = "{\"status\":\"success\"}";
            }
            else
            {
                json = "{ \"status\":\"failed\", \"data\":\"failed\"}";
            }
        }
        catch (Exception error)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + error.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Exports transporter details under the file name Transporter-Details.xls in format/Export.
    /// That is the same file the Direct branch of the transporter import later reads back.
    /// </summary>
    private void processGSTTransporterDtlExport()
    {
        int finyear = System.Convert.ToInt32(RequestParams["year"].ToString());
        if (RequestParams["FunctionCall"] != null)
            FunctionCall = RequestParams["FunctionCall"].ToString();
        if (RequestParams["ExportFor"] != null)
            ExportFor = RequestParams["ExportFor"].ToString();
        if (FunctionCall == "Direct")
        {
            if (ExportFor == "FromPrvYr")
                finyear = finyear - 1;
        }
        checkMendatoryValues("year");
        try
        {
            string formatsPath = HttpContext.Current.Server.MapPath(@"format//");
            string exportPath = "";
            string frmPath = "";
            exportPath = formatsPath + "Export//";
            if (!Directory.Exists(formatsPath))
                Directory.CreateDirectory(formatsPath);
            if (!Directory.Exists(exportPath))
                Directory.CreateDirectory(exportPath);
            frmPath = formatsPath + "Supplier-Details.xls";
            exportPath = exportPath + "Transporter-Details.xls";
            ExcelLib bjXL = new ExcelLib();
            File.Copy(frmPath, exportPath, true);

            clsXL_import objXl = new clsXL_import();
            DataSet ds = objXl.GSTTransporterDtlExport(codeNo.ToString(), finyear.ToString());
            if (ds.Tables.Count > 0)
            {
                bjXL.FillTableInExcel(exportPath, ds.Tables[0], "Supplier", 3, 0);
                json = "{\"status\":\"success\"}";
            }
            else
            {
                json = "{ \"status\":\"failed\", \"data\":\"failed\"}";
            }
        }
        catch (Exception error)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + error.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Validates a transporter details workbook against stored data and returns the comparison
    /// tables. An Indirect call reads the first uploaded file. A Direct call reads the workbook
    /// written by the transporter export, and with ToNextYr it validates into the following year.
    /// </summary>
    private void processGSTTransporterDtlImport()
    {
        int finyear = System.Convert.ToInt32(RequestParams["year"].ToString());
        if (RequestParams["FunctionCall"] != null)
            FunctionCall = RequestParams["FunctionCall"].ToString();
        if (RequestParams["ExportFor"] != null)
            ExportFor = RequestParams["ExportFor"].ToString();
        if (base.Request.Files.Count == 0 && FunctionCall == "Indirect")
        {
            json = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
            WriteToEnd(json);
        }
        checkMendatoryValues("year");
        try
        {
            string physicalPath = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (!Directory.Exists(physicalPath))
                Directory.CreateDirectory(physicalPath);
            string fileName = "";

            // An upload is stored as GSTTransporterDtl_<codeNo>_<year> with an extension picked by
            // whether the uploaded name contains ".xlsx". For example, code 101, year 2023 and
            // report.xlsx give GSTTransporterDtl_101_2023.xlsx. A later upload for the same code
            // and year replaces the earlier file.
            if (FunctionCall == "Indirect")
            {
                if (base.Request.Files[0].FileName.Contains(".xlsx"))
                {
                    fileName = Path.Combine(physicalPath, "GSTTransporterDtl_" + codeNo.ToString() + "_" + RequestParams["year"].ToString() + ".xlsx");
                }
                else
                {
                    fileName = Path.Combine(physicalPath, "GSTTransporterDtl_" + codeNo.ToString() + "_" + RequestParams["year"].ToString() + ".xls");
                }
                base.Request.Files[0].SaveAs(fileName);
            }
            else if (FunctionCall == "Direct")
            {
                fileName = HttpContext.Current.Server.MapPath(@"~/BrineVik/Format/Export/Transporter-Details.xls");
                if (ExportFor == "ToNextYr")
                {
                    finyear = finyear + 1;
                }
            }

            ExcelLib excelInport = new ExcelLib();
            // The bytes are read in full into memory for the .xls reader. The .xlsx branch opens
            // the file again itself and does not use this stream.
            byte[] bytes = System.IO.File.ReadAllBytes(fileName);
            MemoryStream ms = new MemoryStream(bytes);
            DataTable dt = new DataTable();
            #region
            // The reader is chosen by FunctionCall and the upload name. Indirect uploads whose
            // names contain .xlsx use the OpenXml reader and take the first sheet. Every other
            // case, including the Direct file, reads the Supplier sheet through ExcelLib.
            if (FunctionCall == "Indirect" && base.Request.Files[0].FileName.Contains(".xlsx"))
            {
                FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read);
                IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                DataSet result1 = excelReader.AsDataSet();
                dt = result1.Tables[0].Copy();
                stream.Close();
            }
            else
            {
                dt = excelInport.FillExcelInTable(ms, "Supplier", true);
                ms.Close();
            }
            #endregion
            if (dt != null)
            {
                DataSet ds = new DataSet();
                ds.Tables.Add(dt.Copy());
                // clsXL_import is built over a copy of the sheet. Validation then returns a first
                // table of row errors and, when it returns more than one table, four comparison
                // tables that are named here by position.
                Gst_XLimport.clsXL_import objXl = new Gst_XLimport.clsXL_import(ds);
                DataSet dsXL = objXl.ValidateXL_GSTTransporterDtl(codeNo.ToString(), finyear.ToString());
                dsXL.Tables[0].TableName = "XlError";
                if (dsXL.Tables.Count > 1)
                {
                    dsXL.Tables[1].TableName = "OnlyExcel";
                    dsXL.Tables[2].TableName = "OnlySoft";
                    dsXL.Tables[3].TableName = "Mismatch";
                    dsXL.Tables[4].TableName = "Match";
                }
                // An empty error table is removed, so the reply carries XlError only when some row
                // failed validation.
                if (dsXL.Tables["XlError"].Rows.Count == 0)
                {
                    dsXL.Tables.Remove("XlError");
                }
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;
                json = JsonConvert.SerializeObject(dsXL, settings);
                // Null properties become empty strings only where a comma follows them. For
                // example, {"a":null,"b":null} becomes {"a":"","b":null}, so a null in the last
                // property of an object stays null.
                json = json.Replace(":null,", ":\"\",");
                json = "{\"status\":\"success\", \"data\": " + json + "}";
            }
            else
            {
                json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
            }
        }
        catch (Exception error)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + error.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Records a choice on one row of the temporary transporter data. The AutoId and tagName
    /// parameters are passed through unchanged, and the year is resolved in the same way as in the
    /// finalise handlers.
    /// </summary>
    private void processGSTtransporterDtlUpdateTemp()
    {
        checkMendatoryValues("year");
        try
        {
            int finyear = System.Convert.ToInt32(RequestParams["year"].ToString());
            if (RequestParams["FunctionCall"] != null)
                FunctionCall = RequestParams["FunctionCall"].ToString();
            if (RequestParams["ExportFor"] != null)
                ExportFor = RequestParams["ExportFor"].ToString();
            if (FunctionCall == "Direct")
            {
                if (ExportFor == "ToNextYr")
                    finyear = finyear + 1;
            }

            clsXL_import objXl = new clsXL_import();
            objXl.GSTTransporterDtlUpdateTemp(codeNo.ToString(), finyear.ToString(), RequestParams["AutoId"].ToString(), RequestParams["tagName"].ToString());
            json = "{\"status\":\"success\"}";
        }
        catch (Exception error)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + error.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Finalises transporter details for the resolved year, moving it forward one year on a Direct
    /// ToNextYr call.
    /// </summary>
    private void finaliseGSTtransporterDtlImport()
    {
        checkMendatoryValues("year");
        try
        {
            int finyear = System.Convert.ToInt32(RequestParams["year"].ToString());
            if (RequestParams["FunctionCall"] != null)
                FunctionCall = RequestParams["FunctionCall"].ToString();
            if (RequestParams["ExportFor"] != null)
                ExportFor = RequestParams["ExportFor"].ToString();
            if (FunctionCall == "Direct")
            {
                if (ExportFor == "ToNextYr")
                    finyear = finyear + 1;
            }
            clsXL_import obj = new clsXL_import();
            obj.FinaliseGSTTransporterDtl(codeNo.ToString(), finyear.ToString());
            json = "{\"status\":\"success\"}";
        }
        catch (Exception error)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + error.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Finalises e-portal details for the requested year as given, with no FunctionCall or
    /// ExportFor adjustment.
    /// </summary>
    private void finaliseGSTEPortalDtlImport()
    {
        checkMendatoryValues("year");
        try
        {
            clsXL_import obj = new clsXL_import();
            obj.FinaliseGSTEPortalDtl(codeNo.ToString(), RequestParams["year"].ToString());
            json = "{\"status\":\"success\"}";
        }
        catch (Exception error)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + error.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Sends a tool file to the client as a Base64 string. The file is chosen by the numeric toolId
    /// parameter, and only id 1 is mapped. A missing or non-numeric toolId parses to 0 and takes
    /// the default branch.
    /// </summary>
    private void GetTool()
    {
        int toolId = 0;
        int.TryParse(RequestParams["toolId"], out toolId);

        string path = string.Empty;
        switch (toolId)
        {
            case 1:
                path = Server.MapPath("~/Master/Common/CompubalTool.exe");
                break;
            default:
                WriteToEnd("error:Invalid use of url !");
                break;
        }

        if (!File.Exists(path))
            WriteToEnd("error:Tool is missing !");

        byte[] bytes = System.IO.File.ReadAllBytes(path);

        WriteToEnd(Convert.ToBase64String(bytes));
    }
    /// <summary>
    /// Imports sale and purchase summary XML files through BusyImport. It replies invalid with the
    /// problem rows when the importer returns any, and success when it returns none.
    /// </summary>
    private void processbusyimport()
    {
        DataTable dt = new DataTable();
        if (base.Request.Files.Count == 0)
        {
            json = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
            WriteToEnd(json);
        }
        checkMendatoryValues("year", "period");
        try
        {
            string physicalPath = HttpContext.Current.Server.MapPath("~/BrineVik/BusyFiles");
            if (!Directory.Exists(physicalPath))
                Directory.CreateDirectory(physicalPath);
            string fileName = "";
            string SaleFileName = "";
            string PurchaseFileName = "";
            // Saved names follow the pattern GSTR1Data_/GSTR2Data_ plus
            // <codeNo>_<period>_<year>.xml. For example, code 101, period 4 and year 2023 give
            // GSTR1Data_101_4_2023.xml, so a new upload for the same period replaces the old file.
            SaleFileName = "GSTR1Data_";
            PurchaseFileName = "GSTR2Data_";


            var myReq = base.Request.Files;
            string saleSummaryFile = "";
            string purSummaryFile = "";
            // Each summary is optional. A field that was not sent, or that has an empty file name,
            // leaves its path as an empty string, and that empty string is what BusyImport
            // receives.
            if (myReq["SaleSummary"] != null && myReq["SaleSummary"].FileName != "")
            {
                saleSummaryFile = PathInFolder(physicalPath, SaleFileName + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString() + ".xml");
                myReq["SaleSummary"].SaveAs(saleSummaryFile);
            }
            if (myReq["PurchaseSummary"] != null && myReq["PurchaseSummary"].FileName != "")
            {
                purSummaryFile = PathInFolder(physicalPath, PurchaseFileName + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString() + ".xml");
                myReq["PurchaseSummary"].SaveAs(purSummaryFile);
            }
            XLimportEcom.BusyImport obj = new XLimportEcom.BusyImport(codeNo.ToString(), RequestParams["period"].ToString(), RequestParams["year"].ToString(), saleSummaryFile, purSummaryFile);
            // The returned table lists rows that could not be imported, so a non-empty table is
            // reported as invalid rather than as an error.
            dt = obj.importdata();
            if (dt.Rows.Count > 0)
            {
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;
                json = JsonConvert.SerializeObject(ds, settings);
                json = "{\"status\":\"invalid\", \"data\": " + json + "}";
            }
            else
            {
                json = "{ \"status\":\"success\"}";
            }
        }
        catch (Exception error)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(error.Message) + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Resolves fileName inside folder and throws ArgumentException when the result lands outside
    /// it. For example, "..\x.xml" resolves to the parent of folder, fails the prefix test, and
    /// throws. The comparison ignores case.
    /// </summary>
    private static string PathInFolder(string folder, string fileName)
    {
        // A single trailing separator is forced onto the base path. Without it, a sibling folder
        // such as BusyFiles2 would pass the prefix test for BusyFiles.
        string basePath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
        if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            throw new ArgumentException("Invalid file name !");
        return fullPath;
    }

    #endregion
}
