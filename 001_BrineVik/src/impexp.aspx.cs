/*
 * Imports GST sales and purchase data from uploaded spreadsheet or CSV files for the client
 * identified by codeNo, and answers each request with a JSON status string. Each import method
 * reads year, period and supply_type from RequestParams and picks a parser by file extension and
 * header text. It then hands the parsed lines or tables to an importer object set up with the
 * client code, period, year and supply type. A returned table with rows becomes an "invalid" reply
 * carrying those rows, which are also saved under App_Data, while an empty table becomes a success
 * reply. Failures are written into the shared json field and passed to WriteToEnd, and
 * ResolveUploadPath builds every upload path saved by the first two methods.
 */
using System;
using System.IO;
using System.Data;
using System.Xml;
using System.Data.SqlClient;
using Excel;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public partial class BrineVik_ImportExport : System.Web.UI.Page
{
    #region Clear tax json Import
    /// <summary>
    /// Handles an upload of invoice and credit/debit note data in one of two forms. One or two
    /// .xlsx workbooks have their invoice and note sheets passed together to importClearTaxXL, or a
    /// single .csv file has its lines passed to importClearTax_CSV. A supply_type of "in" selects
    /// the GSTR2 sheet names, and any other value selects the GSTR1 names.
    /// </summary>
    void processcleartaximport()
    {
        // Called first, with the three parameters that every later step reads.
        checkMendatoryValues("year", "period", "supply_type");
        System.Data.DataTable dtResp = new System.Data.DataTable();
        string xlname = "";
        if (RequestParams["xlfinename"] != null)
            xlname = RequestParams["xlfinename"].ToString();
        // The request is refused only when there is neither an xlfinename parameter nor an
        // uploaded file.
        if (xlname.Trim() == "" && Request.Files.Count == 0)
        {
            json = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";

            WriteToEnd(json);
        }
        EvraNia.Coffice coffice = new EvraNia.Coffice();
        // Loads the client's master row by codeNo. Its GSTIN column must be filled before any
        // import is attempted.
        DataRow dr0 = coffice.GetClientDetailDro("Name", codeNo, 0);
        string pgstin = dr0["GSTIN"].ToString();
        if (pgstin == "")
        {
            json = "{ \"status\":\"failed\", \"data\":\"Before import, first enter party gstin in master. it cannot be blank !\"}";

            WriteToEnd(json);
        }
        // Uploads are stored under the application's BrineVik/excelFiles folder, which is created
        // on first use.
        String saveDir = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
        if (!Directory.Exists(saveDir))
            Directory.CreateDirectory(saveDir);
        String fileName = "ecomXL_";

        // These two tables collect the invoice sheet and the credit/debit note sheet. Either one
        // stays empty when the workbook lacks that sheet, and both are handed to the importer
        // together.
        System.Data.DataTable dtsalesInv = new System.Data.DataTable();
        System.Data.DataTable dtCrDr = new System.Data.DataTable();

        try
        {
            string sheetnames = "";
            // The comma-separated list is split and passed to the workbook reader as the sheets to
            // load.
            sheetnames = "GSTR1 Invoice,GSTR1 Credit Debit Note";
            if (RequestParams["supply_type"].ToString() == "in")
                sheetnames = "GSTR2 INVOICE,GSTR2 Invoice,GSTR2 Credit Debit Note";
            json = "";
            GstReporting.ClsProcessXLSX clsprxls = new GstReporting.ClsProcessXLSX();
            System.Data.DataSet dsxlt = new System.Data.DataSet();
            // The extension test uses Contains on the lower-cased file name, so a name such as
            // Data.XLSX matches as well.
            if (Request.Files[0].FileName.ToLower().Contains(".xlsx"))
            {
                // Example: codeNo 12, period "3" and year "5" give ecomXL_12_3_5.xlsx. A later
                // upload for the same client, period and year overwrites it.
                string filePath = ResolveUploadPath(saveDir, fileName + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString() + ".xlsx");
                Request.Files[0].SaveAs(filePath);


                // A read failure only records the failure JSON. dsxlt keeps its empty DataSet, so
                // the Tables.Count test below also lands in the failure branch.
                try
                {
                    dsxlt = clsprxls.FillExcelInDataSetV2(filePath, sheetnames.Split(','));
                }
                catch (Exception ex)
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                }


                // The workbook is accepted when at least one of the two sheets expected for the
                // supply type is present. Each sheet that is present replaces the matching empty
                // table.
                if (dsxlt != null && dsxlt.Tables.Count > 0)
                {
                    if (RequestParams["supply_type"].ToString() == "in")
                    {
                        if (dsxlt.Tables["GSTR2 Invoice"] == null && dsxlt.Tables["GSTR2 Credit Debit Note"] == null)
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                        else
                        {
                            if (dsxlt.Tables["GSTR2 Invoice"] != null)
                                dtsalesInv = dsxlt.Tables["GSTR2 Invoice"];

                            if (dsxlt.Tables["GSTR2 Credit Debit Note"] != null)
                                dtCrDr = dsxlt.Tables["GSTR2 Credit Debit Note"];
                        }
                    }
                    else
                    {
                        if (dsxlt.Tables["GSTR1 Invoice"] == null && dsxlt.Tables["GSTR1 Credit Debit Note"] == null)
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                        else
                        {
                            if (dsxlt.Tables["GSTR1 Invoice"] != null)
                                dtsalesInv = dsxlt.Tables["GSTR1 Invoice"];

                            if (dsxlt.Tables["GSTR1 Credit Debit Note"] != null)
                                dtCrDr = dsxlt.Tables["GSTR1 Credit Debit Note"];
                        }
                    }
                }
                else
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                }


            }
            else if (Request.Files[0].FileName.ToLower().Contains(".csv"))
            {
                string filePath = ResolveUploadPath(saveDir, fileName + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString() + ".csv");
                Request.Files[0].SaveAs(filePath);

                string data = "";
                StreamReader sr = new StreamReader(Request.Files[0].InputStream);
                data = sr.ReadToEnd();
                // Any '~' in the data becomes '-', so '~' can then serve as the record separator
                // without clashing with field content.
                data = data.Replace('~', '-');
                // When the file has no quotes at all, each comma becomes ",". For example, a,b,c
                // becomes a","b","c, which still splits on commas into a", "b" and "c. The header
                // checks strip the quotes again before comparing.
                if (!(data.Contains("\"")))
                    data = data.Replace(",", "\",\"");
                // If any field ends with a quote just before a newline, only quote-newline pairs
                // mark the end of a record, and newlines not preceded by a quote stay inside their
                // record. Otherwise every newline ends a record.
                if (data.Contains("\"\n"))
                    data = data.Replace("\"\n", "\"~");
                else
                    data = data.Replace("\n", "~");
                // This quoted header contains commas of its own. Shortening it keeps the comma
                // split from breaking it into extra fields and shifting the columns after it. In
                // unquoted files the earlier comma rewrite has already changed this text, so the
                // replacement finds nothing there.
                data = data.Replace("Type of Import (Goods, Services, SEZ)", "Type of Import");
                // RemoveEmptyEntries drops empty records, such as the one left after a trailing
                // line break.
                string[] allLines = data.Split(new char[] { '~' }, StringSplitOptions.RemoveEmptyEntries);
                string bh = "";
                // Splitting the empty string yields an array holding one empty string, and that
                // array is what the importer receives as its key array.
                string[] client_bhind_keyarr = bh.Split(',');
                string[] linetoTest = allLines[0].Split(',');
                // The file needs a header line plus at least one data line, and the header must
                // split into at least 50 fields.
                int lkk = allLines.Length; int l1 = allLines[0].Split(',').Length;
                if ((lkk > 1) && (l1 >= 50))
                {
                    // The three conditions are joined with &&. The file is therefore refused only
                    // when none of the first three headers equals Invoice Date, Invoice Number and
                    // State Place of Supply respectively.
                    if (linetoTest[0].ToString().ToLower().Trim().Replace("\"", "") != "Invoice Date".ToLower() && linetoTest[1].ToString().ToLower().Trim().Replace("\"", "") != "Invoice Number".ToLower() && linetoTest[2].ToString().ToLower().Trim().Replace("\"", "") != "State Place of Supply".ToLower()
                        )
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                        WriteToEnd(json);
                    }
                    else
                    {
                        XLimportEcom.ClsXLimportEcom clsxl = new XLimportEcom.ClsXLimportEcom();
                        clsxl.Codeno = codeNo.ToString();
                        clsxl.Period = RequestParams["period"].ToString();
                        // Convert.ToInt16 throws on a non-numeric year, and that exception reaches
                        // the outer catch and becomes a failed reply.
                        clsxl.FinYear = Convert.ToInt16(RequestParams["year"].ToString());
                        clsxl.supplyType = RequestParams["supply_type"].ToString();
                        clsxl.isAmazonEcom = true;

                        dtResp = clsxl.importClearTax_CSV(allLines, client_bhind_keyarr);
                    }
                }
                else
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";

                    WriteToEnd(json);
                }
            }
            else
            {
                json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";

                WriteToEnd(json);
            }


            // A second workbook is read only when the first upload is .xlsx. Each sheet it
            // contains replaces the table taken from the first file, while a sheet it lacks leaves
            // the first file's table in place.
            if (Request.Files[0].FileName.ToLower().Contains(".xlsx"))
            {
                if (Request.Files.Count > 1)
                {
                    // The second file is saved with an _1 suffix, for example
                    // ecomXL_12_3_5_1.xlsx, so it does not overwrite the first.
                    string filePath = ResolveUploadPath(saveDir, fileName + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString() + "_1.xlsx");
                    Request.Files[1].SaveAs(filePath);
                    try
                    {
                        dsxlt = clsprxls.FillExcelInDataSetV2(filePath, sheetnames.Split(','));
                    }
                    catch (Exception ex)
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                    }
                    if (dsxlt != null && dsxlt.Tables.Count > 0)
                    {
                        // The second file is checked against the GSTR2 sheet names for inward
                        // supplies and the GSTR1 sheet names otherwise.
                        string shpfx = RequestParams["supply_type"].ToString() == "in" ? "GSTR2" : "GSTR1";
                        if (dsxlt.Tables[shpfx + " Invoice"] == null && dsxlt.Tables[shpfx + " Credit Debit Note"] == null)
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                        else
                        {
                            if (dsxlt.Tables[shpfx + " Invoice"] != null)
                                dtsalesInv = dsxlt.Tables[shpfx + " Invoice"];

                            if (dsxlt.Tables[shpfx + " Credit Debit Note"] != null)
                                dtCrDr = dsxlt.Tables[shpfx + " Credit Debit Note"];
                        }
                    }
                    else
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                    }
                }
                // json is still empty only when neither workbook recorded a failure, so a failure
                // from either file blocks the import.
                if (json == "")
                {
                    XLimportEcom.ClsXLimportEcom clsxl = new XLimportEcom.ClsXLimportEcom();
                    clsxl.Codeno = codeNo.ToString();
                    clsxl.Period = RequestParams["period"].ToString();
                    clsxl.FinYear = Convert.ToInt16(RequestParams["year"].ToString());
                    clsxl.supplyType = RequestParams["supply_type"].ToString();
                    clsxl.ecomtin = "";
                    clsxl.ecomname = "";
                    // ClrTax_NotSingle is set to 1 only on this path. The CSV path leaves it unset
                    // and also leaves ecomtin and ecomname unset.
                    clsxl.ClrTax_NotSingle = 1;
                    clsxl.isAmazonEcom = true;

                    dtResp = clsxl.importClearTaxXL(dtsalesInv, dtCrDr);
                }
                else
                    WriteToEnd(json);
            }
            JsonSerializerSettings settings_def = new JsonSerializerSettings();
            settings_def.Formatting = Newtonsoft.Json.Formatting.None;
            // Null values are kept in the output, so every column of each returned row appears in
            // the reply.
            settings_def.NullValueHandling = NullValueHandling.Include;
            // Any row from the importer turns the reply into an invalid status, with the
            // serialized DataSet embedded as raw JSON. Wrapping the table in a DataSet places its
            // rows under the table's name.
            if (dtResp.Rows.Count > 0)
            {
                System.Data.DataSet dsx = new System.Data.DataSet();
                dsx.Tables.Add(dtResp);
                json = JsonConvert.SerializeObject(dsx, settings_def);
                // The last rejected-rows response is also written to the client's own file in
                // App_Data, which the web server does not serve.
                string respDir = Server.MapPath("~/App_Data");
                Directory.CreateDirectory(respDir);
                // There is one file per client code, so each such reply replaces the previous one.
                File.WriteAllText(Path.Combine(respDir, "responsedata_" + codeNo + ".txt"), json);
                json = "{\"status\":\"invalid\", \"data\": " + json + ", \"isimpHSN\": \"false\"}";
            }
            else
                json = "{\"status\":\"success\", \"isimpHSN\": \"false\"}";
        }
        catch (Exception ex)
        {
            // Only a simplified message goes to the client. The full message and stack trace go to
            // xlerror.txt beside the page, and that file is replaced on each failure.
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
            System.IO.File.WriteAllText(Server.MapPath("xlerror.txt"), ex.Message + System.Environment.NewLine + ex.StackTrace.ToString());
        }
        WriteToEnd(json);
    }


    /// <summary>
    /// Imports a sales export. A .csv file is routed by its header line to one of three line
    /// importers. An .xlsx workbook is routed by the sheets and columns it contains to one of
    /// several table importers. An .xls workbook is accepted only when a known header cell appears
    /// in its first four rows.
    /// </summary>
    void processGSTEcomImport()
    {
        checkMendatoryValues("year", "period", "supply_type");
        System.Data.DataTable dtResp = new System.Data.DataTable();
        bool ischeckmerge = false;
        bool ismeeshoexist = false;
        string xlname = "";
        // The merge option is on only when chkmerge is present and equals "true" in any letter
        // case. Every importer configured below except the first CSV one receives it.
        if (RequestParams["chkmerge"] != null && RequestParams["chkmerge"].ToString().ToLower() == "true")
            ischeckmerge = true;
        if (RequestParams["xlfinename"] != null)
            xlname = RequestParams["xlfinename"].ToString();
        if (xlname.Trim() == "" && Request.Files.Count == 0)
        {
            json = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
            WriteToEnd(json);
        }
        EvraNia.Coffice coffice = new EvraNia.Coffice();
        DataRow dr0 = coffice.GetClientDetailDro("Name", codeNo, 0);
        string pgstin = dr0["GSTIN"].ToString();
        if (pgstin == "")
        {
            json = "{ \"status\":\"failed\", \"data\":\"Before import, first enter party gstin in master. it cannot be blank !\"}";

            WriteToEnd(json);
        }
        String saveDir = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
        if (!Directory.Exists(saveDir))
            Directory.CreateDirectory(saveDir);
        String fileName = "ecomXL_";
        try
        {
            if (Request.Files[0].FileName.ToLower().Contains(".csv"))
            {
                string data = "";
                StreamReader sr = new StreamReader(Request.Files[0].InputStream);
                data = sr.ReadToEnd();
                data = data.Replace('~', '-');
                // Turning each '\n' into '\r' and splitting on '\r' with empty entries removed
                // handles \n, \r\n and \r line endings alike. A \r\n pair leaves an empty entry,
                // which is then dropped.
                data = data.Replace('\n', '\r');
                if (!(data.Contains("\"")))
                    data = data.Replace(",", "\",\"");
                string[] allLines = data.Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
                string[] f1 = allLines[0].Split(',');
                int lkk = allLines.Length; int l1 = allLines[0].Split(',').Length;
                // A header line plus at least one data line is required, with at least 15 header
                // fields. This also ensures that the field indexes up to 12 used below exist.
                if ((lkk > 1) && (l1 >= 15))
                {
                    // The header checks run in order and the first match wins. Seller GSTIN, Order
                    // ID and Order Item ID select one importer, and the seven-column Order ID
                    // layout selects another. Any other file must pass the Seller Gstin layout
                    // test.
                    if (f1[0].ToString().ToLower().Trim().Replace("\"", "") == "Seller GSTIN".ToLower() && f1[1].ToString().ToLower().Trim().Replace("\"", "") == "Order ID".ToLower() && f1[2].ToString().ToLower().Trim().Replace("\"", "") == "Order Item ID".ToLower())
                    {
                        XLimportEcom.ClsXLimportEcom clsxl = new XLimportEcom.ClsXLimportEcom();
                        clsxl.Codeno = codeNo.ToString();
                        clsxl.Period = RequestParams["period"].ToString();
                        clsxl.FinYear = Convert.ToInt16(RequestParams["year"].ToString());
                        clsxl.supplyType = RequestParams["supply_type"].ToString();
                        clsxl.isAmazonEcom = true;

                        dtResp = clsxl.importJioMartdata(allLines);
                    }
                    else if (f1[0].ToString().ToLower().Trim().Replace("\"", "") == "Order ID".ToLower() && f1[1].ToString().ToLower().Trim().Replace("\"", "") == "Order Item ID".ToLower() && f1[2].ToString().ToLower().Trim().Replace("\"", "") == "Merchant ID".ToLower() && f1[3].ToString().ToLower().Trim().Replace("\"", "") == "Order Creation Date".ToLower() &&
                        f1[4].ToString().ToLower().Trim().Replace("\"", "") == "Return Date".ToLower() && f1[5].ToString().ToLower().Trim().Replace("\"", "") == "Product ID".ToLower() && f1[6].ToString().ToLower().Trim().Replace("\"", "") == "Product Name".ToLower())
                    {
                        XLimportEcom.EcomImport clsxl = new XLimportEcom.EcomImport();
                        clsxl.Codeno = codeNo.ToString();
                        clsxl.Period = RequestParams["period"].ToString();
                        clsxl.FinYear = Convert.ToInt16(RequestParams["year"].ToString());
                        clsxl.supplyType = RequestParams["supply_type"].ToString();
                        // This importer and the last CSV one also read ecomtin and ecomname from
                        // the request.
                        clsxl.ecomtin = RequestParams["ecomtin"].ToString();
                        clsxl.ecomname = RequestParams["ecomname"].ToString().Trim();
                        clsxl.isAmazonEcom = true;
                        clsxl.chkmerge = ischeckmerge;
                        dtResp = clsxl.importPaytmdataCSV(allLines);
                    }
                    else if (f1[0].ToString().ToLower().Trim().Replace("\"", "") != "Seller Gstin".ToLower() || f1[1].ToString().ToLower().Trim().Replace("\"", "") != "Invoice Number".ToLower() || f1[2].ToString().ToLower().Trim().Replace("\"", "") != "Invoice Date".ToLower() || f1[3].ToString().ToLower().Trim().Replace("\"", "") != "Transaction Type".ToLower() ||
                        f1[9].ToString().ToLower().Trim().Replace("\"", "") != "Quantity".ToLower() || f1[10].ToString().ToLower().Trim().Replace("\"", "") != "Item Description".ToLower() || f1[12].ToString().ToLower().Trim().Replace("\"", "") != "Hsn/sac".ToLower())
                    {
                        // Reached when any one of the seven checked headers, at columns 0 to 3, 9,
                        // 10 and 12, differs from the expected text. The last importer therefore
                        // runs only when all seven match.
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                        WriteToEnd(json);
                    }
                    else
                    {
                        XLimportEcom.EcomImport clsxl = new XLimportEcom.EcomImport();
                        clsxl.Codeno = codeNo.ToString();
                        clsxl.Period = RequestParams["period"].ToString();
                        clsxl.FinYear = Convert.ToInt16(RequestParams["year"].ToString());
                        clsxl.supplyType = RequestParams["supply_type"].ToString();
                        clsxl.ecomtin = RequestParams["ecomtin"].ToString();
                        clsxl.ecomname = RequestParams["ecomname"].ToString().Trim();

                        // Only this layout sets the ShowCancelSum session flag to "1".
                        Session["ShowCancelSum"] = "1";
                        clsxl.isAmazonEcom = true;
                        clsxl.chkmerge = ischeckmerge;
                        dtResp = clsxl.importAmazondata(allLines);
                    }
                }
                else
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";

                    WriteToEnd(json);
                }
            }
            else if (Request.Files[0].FileName.ToLower().Contains(".xlsx"))
            {
                string filePath = ResolveUploadPath(saveDir, fileName + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString() + ".xlsx");
                
                Request.Files[0].SaveAs(filePath);

                // Clears attributes such as read-only on the saved copy before it is opened for
                // reading.
                System.IO.File.SetAttributes(filePath, FileAttributes.Normal);

                string sheetnames = "";
                // These are the sheets the reader is asked to load. The dispatch below decides
                // which importer to use by which of them came back.
                sheetnames = "InvoiceDetailItem,sales Report,Sales Report,Cash Back Report,Section 5B in GSTR-1,Section 7(A)(2) in GSTR-1,Section 7(B)(2) in GSTR-1,Section 13 in GSTR-1,Section 12 in GSTR-1,Section 3 in GSTR-8,Section 10A(1) in GSTR-1,Section 10B(1) in GSTR-1,InvoiceDetailItem,Sheet1";
                json = "";
                GstReporting.ClsProcessXLSX clsprxls = new GstReporting.ClsProcessXLSX();
                System.Data.DataSet dsxlt = new System.Data.DataSet();
                // For a period value of 21 or more, only the Purchase invoice sheet is requested.
                // A non-numeric period makes Convert.ToInt16 throw into the outer catch.
                if (Convert.ToInt16(RequestParams["period"].ToString()) >= 21)
                    sheetnames = "Purchase invoice";
                try
                {
                    dsxlt = clsprxls.FillExcelInDataSetV2(filePath, sheetnames.Split(','));
                }
                catch (Exception ex)
                {
                    // Unlike the other read failures in this method, this one replies at once and
                    // returns.
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import or open excel file and save then try\"}";
                    WriteToEnd(json);
                    return;
                }
                // When the sheet-list reader returns no tables, the whole workbook is read again
                // with the OpenXML reader, and its tables are then checked below.
                if (dsxlt == null || dsxlt.Tables.Count == 0)
                {
                    using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read)) //open excel file using path
                    {
                        IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(fs);
                        dsxlt = excelReader.AsDataSet();
                        fs.Close();
                    }
                }
                if (dsxlt != null && dsxlt.Tables.Count > 0)
                {
                    // If none of the named sheets is present, the first row of the first table is
                    // scanned for one fixed column header. Finding it sets the flag and lets the
                    // import go on; otherwise the file is refused.
                    if (dsxlt.Tables["InvoiceDetailItem"] == null && dsxlt.Tables["sales Report"] == null &&
                        dsxlt.Tables["Sales Report"] == null && dsxlt.Tables["Section 5B in GSTR-1"] == null &&
                        dsxlt.Tables["Section 7(A)(2) in GSTR-1"] == null && dsxlt.Tables["Purchase invoice"] == null &&
                        dsxlt.Tables["InvoiceDetailItem"] == null && dsxlt.Tables["Sheet1"] == null)
                    {
                        ismeeshoexist = false;
                        if (dsxlt.Tables[0].Rows.Count >= 1)
                        {
                            for (int i = 0; i < dsxlt.Tables[0].Columns.Count; i++)
                                if (dsxlt.Tables[0].Rows[0][i].ToString().ToLower().Trim() == "meesho_price_plus_shipping_charges_total".ToLower().Trim())
                                {
                                    ismeeshoexist = true; break;
                                }
                        }
                        if (ismeeshoexist == false)
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                    }
                    // A Sheet1 workbook is refused unless the first loaded table, Tables[0], has a
                    // final_invoice_amount_r column.
                    if (dsxlt.Tables["Sheet1"] != null)
                    {
                        if (!dsxlt.Tables[0].Columns.Contains("final_invoice_amount_r"))
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                    }
                }
                else
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                }
                if (json == "")
                {
                    XLimportEcom.ClsXLimportEcom clsxl = new XLimportEcom.ClsXLimportEcom();
                    clsxl.Codeno = codeNo.ToString();
                    clsxl.Period = RequestParams["period"].ToString();
                    clsxl.FinYear = Convert.ToInt16(RequestParams["year"].ToString());
                    // supplyType is fixed to "out" here, whatever the request sent.
                    clsxl.supplyType = "out";
                    clsxl.ecomtin = RequestParams["ecomtin"].ToString();
                    clsxl.ecomname = RequestParams["ecomname"].ToString().Trim();
                    clsxl.isAmazonEcom = true;
                    clsxl.chkmerge = ischeckmerge;
                    // The importer is chosen by the first table found in this order. Once one
                    // matches, the later checks are skipped, so a workbook holding several known
                    // sheets is imported by the earliest one.
                    if (dsxlt.Tables["GSTR1 Invoice"] != null)
                        dtResp = clsxl.importClearTax_Sales_XLdata(dsxlt.Tables["GSTR1 Invoice"]);
                    else if (dsxlt.Tables["GSTR1 Credit Debit Note"] != null)
                        dtResp = clsxl.importClearTax_CrDr_XLdata(dsxlt.Tables["GSTR1 Credit Debit Note"]);
                    else if (dsxlt.Tables["Section 5B in GSTR-1"] != null)
                    {
                        // A Section 5B workbook also needs its 7(A)(2), 7(B)(2) and 12 sheets. The
                        // whole DataSet is then passed, so the importer receives all of them
                        // together.
                        if (dsxlt.Tables["Section 7(A)(2) in GSTR-1"] == null || dsxlt.Tables["Section 7(B)(2) in GSTR-1"] == null || dsxlt.Tables["Section 12 in GSTR-1"] == null)
                        {
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";

                            WriteToEnd(json);
                        }
                        else
                            dtResp = clsxl.importConsoFlipKartXLdata(dsxlt);
                    }
                    else if (dsxlt.Tables["Purchase invoice"] != null)
                        dtResp = clsxl.importGSTR4XLData(dsxlt);
                    else if (dsxlt.Tables["sales Report"] != null)
                    {
                        // The presence of an Event Sub Type column decides which of the two
                        // importers reads the sales Report workbook.
                        if (dsxlt.Tables["sales Report"].Columns.Contains("Event Sub Type"))
                            dtResp = clsxl.importFlipKartXLdata(dsxlt);
                        else
                            dtResp = clsxl.importsalesReportXLData(dsxlt, -1, 0);
                    }
                    else if (ismeeshoexist)
                    {
                        // These last three layouts set isRowindex and a startMxRow of 1 or 2
                        // before their import. The first two also turn isAmazonEcom off.
                        clsxl.isAmazonEcom = false;
                        clsxl.isRowindex = true;
                        clsxl.startMxRow = 1;
                        dtResp = clsxl.importMeeshoXLData_New(dsxlt, 0, 1);
                    }
                    else if (dsxlt.Tables["InvoiceDetailItem"] != null)
                    {
                        clsxl.isAmazonEcom = false;
                        clsxl.isRowindex = true;
                        clsxl.startMxRow = 2;
                        dtResp = clsxl.importInvoiceDetailItemXLData(dsxlt);
                    }
                    else if(dsxlt.Tables["Sheet1"] != null)
                    {
                        clsxl.isRowindex = true;
                        clsxl.startMxRow = 2;
                        dtResp = clsxl.importShopifyXLData(dsxlt,0,1);
                    }
                    else
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";

                        WriteToEnd(json);
                    }
                }
                else
                {
                    WriteToEnd(json);
                }
            }
            else if (Request.Files[0].FileName.ToLower().Contains(".xls"))
            {
                ImportExportLibrary.ExcelLib clsxls = new ImportExportLibrary.ExcelLib();
                int rowrel = 0;
                string filePath = ResolveUploadPath(saveDir, fileName + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString() + ".xls");
                Request.Files[0].SaveAs(filePath);

                System.IO.File.SetAttributes(filePath, FileAttributes.Normal);
                System.Data.DataSet dt = new DataSet();
                byte[] bytefileload = System.IO.File.ReadAllBytes(filePath);

                // The file is copied into memory in 4096-byte chunks, and the file handle is
                // closed before parsing begins.
                byte[] buffer = new byte[4096];
                using (MemoryStream memory = new MemoryStream())
                {
                    FileStream fsource = File.Open(filePath, FileMode.Open, FileAccess.Read);
                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(fsource, memory, buffer);
                    fsource.Close();

                    // The stream is rewound after the copy, so the reader starts at the first byte
                    // rather than at the end.
                    memory.Position = 0;
                    dt = clsxls.FillExcelInDs(memory);
                }

                bool flagfindrelease = false;
                if (dt != null && dt.Tables.Count > 0 && dt.Tables[0].Rows.Count > 0)
                {
                    // Searches rows 0 to 3 of the first table for a fixed header cell, comparing
                    // case-insensitively with spaces removed. The row where it appears becomes
                    // rowrel. For example, a header in row 1 gives rowrel 1, and the importer then
                    // receives 1 and 3.
                    for (int aa = 0; aa <= 3; aa++)
                    {
                        if (dt.Tables[0].Rows.Count > aa)
                        {
                            for (int bb = 0; bb < dt.Tables[0].Columns.Count; bb++)
                            {
                                if (dt.Tables[0].Rows[aa][bb].ToString().ToLower().Replace(" ", "") == "Total Meesho commission (Incl. GST)".ToLower().Replace(" ", ""))
                                {
                                    rowrel = aa; flagfindrelease = true; break;
                                }
                            }
                        }
                        // The inner break leaves only the column loop, so this test stops the row
                        // loop as well.
                        if (flagfindrelease == true)
                            break;
                    }
                }
                if (flagfindrelease == false)
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                    WriteToEnd(json);
                }
                else
                {
                    XLimportEcom.ClsXLimportEcom clsxl = new XLimportEcom.ClsXLimportEcom();
                    clsxl.Codeno = codeNo.ToString();
                    clsxl.Period = RequestParams["period"].ToString();
                    clsxl.FinYear = Convert.ToInt16(RequestParams["year"].ToString());
                    clsxl.supplyType = RequestParams["supply_type"].ToString();
                    clsxl.ecomtin = RequestParams["ecomtin"].ToString();
                    clsxl.ecomname = RequestParams["ecomname"].ToString().Trim();
                    clsxl.isAmazonEcom = true;
                    clsxl.chkmerge = ischeckmerge;
                    dtResp = clsxl.importMeeshoXLData(dt, rowrel, rowrel + 2);
                }
            }
            else
            {
                json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";

                WriteToEnd(json);
            }
            JsonSerializerSettings settings_def = new JsonSerializerSettings();
            settings_def.Formatting = Newtonsoft.Json.Formatting.None;
            settings_def.NullValueHandling = NullValueHandling.Include;
            // An empty result is reported here as "valid", whereas the first method reports it as
            // "success".
            if (dtResp.Rows.Count > 0)
            {
                System.Data.DataSet dsx = new System.Data.DataSet();
                dsx.Tables.Add(dtResp);
                json = JsonConvert.SerializeObject(dsx, settings_def);
                string respDir = Server.MapPath("~/App_Data");
                Directory.CreateDirectory(respDir);
                File.WriteAllText(Path.Combine(respDir, "responsedata_" + codeNo + ".txt"), json);
                json = "{\"status\":\"invalid\", \"data\": " + json + ", \"isimpHSN\": \"false\"}";
            }
            else
                json = "{\"status\":\"valid\", \"isimpHSN\": \"false\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
            // The log write has its own try, so a failure to write the log cannot replace the
            // failed reply built above.
            try
            {
                System.IO.File.WriteAllText(Server.MapPath("xlerror.txt"), ex.Message + System.Environment.NewLine + ex.StackTrace.ToString());
            }
            catch
            { 
            }
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Imports one CSV file in a fixed template whose first three headers are RS Name, Transactions
    /// and GSTR Format. Every step, including the parameter check, runs inside the try, so any
    /// exception becomes a failed reply.
    /// </summary>
    void processGSTExcelImport_SAP()
    { 
        System.GC.Collect();
        int servscriptimeout = 0;
        string xlname = "";
        System.Data.DataTable dtResp = new System.Data.DataTable();
        try
        {
            if (RequestParams["xlfinename"] != null)
                xlname = RequestParams["xlfinename"].ToString();
            if (xlname.Trim() == "" && Request.Files.Count == 0)
            {
                json = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
                WriteToEnd(json);
            }
            // When a file was uploaded, xlname takes that file's name in place of the xlfinename
            // parameter.
            if (Request.Files.Count > 0)
                xlname = Request.Files[0].FileName.ToString();
            // When impSoft is "Invoice", the GatewayId session value is cleared before the import.
            if (RequestParams["impSoft"] != null)
                if (RequestParams["impSoft"].ToString() == "Invoice")
                   System.Web.HttpContext.Current.Session["GatewayId"] = null;

            checkMendatoryValues("year", "period", "supply_type");

            String saveDir = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (!Directory.Exists(saveDir))
                Directory.CreateDirectory(saveDir);
            String fileName = "";
            if (RequestParams["supply_type"].ToString() == "out")
                fileName = "GSTR1Data_";
            else if (RequestParams["supply_type"].ToString() == "in")
                fileName = "GSTR2Data_";
            // The current script timeout is saved and raised to the maximum for the import. It is
            // restored after the catch block, whether or not the import fails.
            servscriptimeout = Server.ScriptTimeout;
            Server.ScriptTimeout = Int32.MaxValue;
            string filePath = Path.Combine(saveDir, fileName + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString() + ".csv");

                string data1 = "";
                StreamReader sr = new StreamReader(Request.Files[0].InputStream);
                data1 = sr.ReadToEnd();
                data1 = data1.Replace('~', '-');
                data1 = data1.Replace('\n', '\r');

                // Tabs are removed from every field, in addition to the line-ending and quoting
                // rewrites used by the other CSV paths.
                data1 = data1.Replace("\t","");
                if (!(data1.Contains("\"")))
                    data1 = data1.Replace(",", "\",\"");
                string[] allLines = data1.Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
                string[] f1 = allLines[0].Split(',');
                int lkk = allLines.Length; int l1 = allLines[0].Split(',').Length;
                // The importer is configured before the header check, with isAmazonEcom_Multi
                // turned off.
                XLimportEcom.ClsXLimportEcom clsxl = new XLimportEcom.ClsXLimportEcom();
                clsxl.Codeno = codeNo.ToString();
                clsxl.Period = RequestParams["period"].ToString();
                clsxl.FinYear = Convert.ToInt16(RequestParams["year"].ToString());
                clsxl.supplyType = RequestParams["supply_type"].ToString();
                clsxl.isAmazonEcom = true;
                clsxl.isAmazonEcom_Multi = false;
                // The file needs a header plus at least one data line and at least 15 header
                // fields; otherwise it is refused with the template message.
                if ((lkk > 1) && (l1 >= 15))
                {
                    // The file is rejected unless all three headers match the template.
                    if (f1[0].ToString().ToLower().Trim().Replace("\"", "") != "RS Name".ToLower() || f1[1].ToString().ToLower().Trim().Replace("\"", "") != "Transactions".ToLower() || f1[2].ToString().ToLower().Trim().Replace("\"", "") != "GSTR Format".ToLower())
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template1 for import !\"}";
                        WriteToEnd(json);
                    }
                    else
                    {
                        // The supply type reaches the importer both as a property and as an
                        // argument.
                        dtResp = clsxl.importSAPdata(allLines, RequestParams["supply_type"].ToString());
                    }
                }
                else
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template1 for import !\"}";
                    WriteToEnd(json);
                }
            JsonSerializerSettings settings_def = new JsonSerializerSettings();
            settings_def.Formatting = Newtonsoft.Json.Formatting.None;
            settings_def.NullValueHandling = NullValueHandling.Include;
            if (dtResp.Rows.Count > 0)
            {
                System.Data.DataSet dsx = new System.Data.DataSet();
                dsx.Tables.Add(dtResp);
                json = JsonConvert.SerializeObject(dsx, settings_def);
                string respDir = Server.MapPath("~/App_Data");
                Directory.CreateDirectory(respDir);
                File.WriteAllText(Path.Combine(respDir, "responsedata_" + codeNo + ".txt"), json);
                json = "{\"status\":\"invalid\", \"data\": " + json + ", \"isimpHSN\": \"false\"}";
            }
            else
                json = "{\"status\":\"valid\", \"isimpHSN\": \"false\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
            try
            {
                System.IO.File.WriteAllText(Server.MapPath("xlerror.txt"), ex.Message + System.Environment.NewLine + ex.StackTrace.ToString());
                System.IO.File.AppendAllText(path1, ex.Message + System.Environment.NewLine + ex.StackTrace.ToString() + System.Environment.NewLine);
            }
            catch { }
        }
        Server.ScriptTimeout = servscriptimeout;
        WriteToEnd(json);
    }

    /// <summary>
    /// Builds the full path of an upload inside saveDir and refuses any name that would resolve
    /// outside it. The base path gets exactly one trailing separator, so the prefix test cannot
    /// accept a sibling folder whose name merely starts the same way. Example: saveDir
    /// C:\app\excelFiles with name ecomXL_12_3_5.xlsx gives C:\app\excelFiles\ecomXL_12_3_5.xlsx. A
    /// period of ..\x changes the resolved file name, so GetFileName no longer equals name and an
    /// ArgumentException is thrown, which the caller's catch turns into a failed reply.
    /// </summary>
    private static string ResolveUploadPath(string saveDir, string name)
    {
        string baseDir = Path.GetFullPath(saveDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(Path.Combine(baseDir, name));
        if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) || Path.GetFileName(fullPath) != name)
            throw new ArgumentException("Invalid period or year for import file name.");
        return fullPath;
    }
    #endregion
}
