/*
 * Handles one upload request that carries up to twelve sales-summary files, each in its own
 * template slot. Page_Load requires a dispatch parameter and a code number in the session, records
 * the branch id, opens a per-code log file and sends the one known dispatch value to impMultiXL.
 * impMultiXL saves each uploaded file under a fixed folder, checks that each file has the expected
 * sheets or header columns, and loads the parsed rows and request values into one ClsXLimportEcom
 * object, whose import_multi_ecom call does the import and returns an error table. Every reply is
 * a small JSON object with status failed, invalid or valid, and every reply goes out through
 * WriteToEnd, which logs it, restores the script timeout and ends the response, so the first
 * template that fails stops all later steps. The fields nvc, codeNo, path1, _timeout, json,
 * tableNames and tblError carry state between these methods within a single request.
 */
using System;
using System.Linq;
using GstReporting;
using ImportExportLibrary;
using System.IO;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Collections.Specialized;
using Gst_XLimport;
using Newtonsoft.Json.Linq;
using System.Xml;
using Excel;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using QRCodeEncoderLib;
using XLimportEcom;
using ICSharpCode.SharpZipLib.Core;

public partial class BrineVik_ImportExport_New : System.Web.UI.Page
{
    #region Private Variables
    private string FunctionCall = "Indirect";

    public EvraNia.CoMailer.MailUtil _Mail = new EvraNia.CoMailer.MailUtil("");

    private string ExportFor = "";
    /// <summary>
    /// json holds the reply being built, and inside impMultiXL a non-empty value after a template's
    /// checks means that template failed. codeNo comes from the session and becomes part of the log
    /// name and of every saved file name.
    /// </summary>
    string json = "", codeNo = "";

    /// <summary>
    /// A copy of Request.Params, so one lookup reads query string, form, cookie and server values
    /// alike; every parameter read below goes through it.
    /// </summary>
    System.Collections.Specialized.NameValueCollection nvc;

    #endregion

    /// <summary>
    /// path1 stays empty until Page_Load builds the log path, so a WriteToEnd call made before that
    /// cannot log. BranchId ends up as the request value, the session value or "".
    /// </summary>
    string path1 = "", BranchId = "";
    /// <summary>
    /// Checks the request and session, sets up logging and dispatches. Each failure here ends the
    /// request inside WriteToEnd, so later steps run only when the earlier checks passed.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // HttpCacheability.Server allows caching only at the origin server, not in browser or
        // proxy caches.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        nvc = new System.Collections.Specialized.NameValueCollection(Request.Params);

        // A request with no dispatch value is answered with the generic failure and ended here, so
        // nvc["dispatch"] is never empty by the time it is lowered further down.
        if (string.IsNullOrEmpty(nvc["dispatch"]))
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }
        // A missing session entry makes ToString throw on null, and the catch turns that into the
        // same failure reply as a bad dispatch.
        try
        { codeNo = Session["GstCodeNo"].ToString(); }
        catch
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }
        // A branchId in the request wins and is copied into the session, and otherwise the session
        // value is used. When neither exists, the session read throws, the catch repeats the
        // request check, which does nothing for an empty value, and BranchId stays "".
        try
        {
            if (!string.IsNullOrEmpty(nvc["branchId"])) { BranchId = nvc["branchId"].ToString(); Session["BranchId"] = BranchId; }
            BranchId = Session["BranchId"].ToString();
        }
        catch
        {
            if (!string.IsNullOrEmpty(nvc["branchId"])) { BranchId = nvc["branchId"].ToString(); Session["BranchId"] = BranchId; }
        }
        // MapPath("log") resolves relative to the page's own folder, so the log folder sits beside
        // this page and is created on first use.
        if (!Directory.Exists(HttpContext.Current.Server.MapPath("log"))) Directory.CreateDirectory(HttpContext.Current.Server.MapPath("log"));
        // Path.GetFileName keeps only the last segment of codeNo, so a code such as "a/b" yields
        // "logImp_b.txt" inside the log folder.
        path1 = HttpContext.Current.Server.MapPath("log/logImp_" + Path.GetFileName(codeNo) + ".txt");

        // Lowering and trimming make the dispatch match case- and space-insensitive, so "
        // ImpMultiXL" reaches the same case as "impmultixl".
        string step = nvc["dispatch"].ToLower().Trim();
        // A failed log write is swallowed so that logging can never stop the import.
        try
        {
            File.AppendAllText(path1, "step : " + step + " Start " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + Environment.NewLine);
        }
        catch
        { }

        // Only one dispatch value is recognised, and every other value gets the generic failure
        // reply.
        switch (step)
        {
            case "impmultixl":
                impMultiXL();
                break;
            default:
                json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
                WriteToEnd(json); break;
        }
    }

    /// <summary>
    /// Holds the script timeout that was in force before impMultiXL raised it. Zero means it was
    /// never raised, and WriteToEnd then leaves the timeout alone.
    /// </summary>
    int _timeout = 0;
    /// <summary>
    /// Imports the uploaded templates in slot order 1 to 12. Each present slot is first saved to
    /// disk, then validated, and on success its data is copied onto one shared ClsXLimportEcom
    /// object. The first failure ends the request, and import_multi_ecom runs only after every
    /// uploaded slot has passed.
    /// </summary>
    private void impMultiXL()
    {
        int t = Server.ScriptTimeout;
        _timeout = t;
        // The timeout is raised to int.MaxValue so that large files are not cut off, and
        // WriteToEnd puts the saved value back before the response ends.
        Server.ScriptTimeout = int.MaxValue;
        // Each variable holds the client file name of one upload slot. An empty string means that
        // slot was not sent, and every later step tests these values to decide whether it runs.
        string file1 = "", file2 = "",file3="",file4="",file5="",file6="",file7="",file8="",file9="",file10="",file11="", file12 = "";
        // Saved disk paths for the slots that are reread from disk. The CSV slots 1, 11 and 12 are
        // parsed straight from the upload stream, so no path is kept for them.
        string file_flipkart = "", fileFlipkartConso = "", fileMeeshoPath = "", fileShopPath = "", fileMeeshoNewPath = "", fileGSTIN = "", fileMasterSalesPath = "", fileAmazonNewPath = "", file10path = "";
        // Only slot 7 can change this default. It decides both the saved extension and the reader
        // used for that slot.
        string fileExtension = ".xls";
        if (Request.Files.Count > 0)
        {
            if (Request.Files["SaleSummary_ecom1"] != null)
                file1 = Request.Files["SaleSummary_ecom1"].FileName.ToString();
            if (Request.Files["SaleSummary_ecom2"] != null)
                file2 = Request.Files["SaleSummary_ecom2"].FileName.ToString();
            if (Request.Files["SaleSummary_ecom3"] != null)
                file3 = Request.Files["SaleSummary_ecom3"].FileName.ToString();
            if (Request.Files["SaleSummary_ecom4"] != null)
                file4 = Request.Files["SaleSummary_ecom4"].FileName.ToString();
            if (Request.Files["SaleSummary_ecom5"] != null)
                file5 = Request.Files["SaleSummary_ecom5"].FileName.ToString();
            if (Request.Files["SaleSummary_ecom6"] != null)
                file6 = Request.Files["SaleSummary_ecom6"].FileName.ToString();
            if (Request.Files["SaleSummary_ecom7"] != null)
                file7 = Request.Files["SaleSummary_ecom7"].FileName.ToString();
            if (Request.Files["SaleSummary_ecom8"] != null)
                file8 = Request.Files["SaleSummary_ecom8"].FileName.ToString();
            if (Request.Files["SaleSummary_ecom9"] != null)
                file9 = Request.Files["SaleSummary_ecom9"].FileName.ToString();
            if (Request.Files["SaleSummary_ecom10"] != null)
                file10 = Request.Files["SaleSummary_ecom10"].FileName.ToString();
            if (Request.Files["SaleSummary_ecom11"] != null)
                file11 = Request.Files["SaleSummary_ecom11"].FileName.ToString();
            if (Request.Files["SaleSummary_ecom12"] != null)
                file12 = Request.Files["SaleSummary_ecom12"].FileName.ToString();
        }
        // All saved uploads go into this one folder under the application root, which is created
        // on first use.
        string isoPath = Server.MapPath("~/BrineVik/excelFiles");
        if (!Directory.Exists(isoPath))
            Directory.CreateDirectory(isoPath);
        // Reassigned to a fixed prefix for each slot before that slot's file name is built.
        string filenamer = "ecomXL_";
        // Any exception from here on, including a bad period or year, an unreadable workbook or a
        // rejected file name, is turned by the catch at the end into a failed reply.
        try
        {
            // tableNames and json are fields, so they are cleared before the first slot uses them.
            tableNames = "";
            json = "";

            // One XLSX reader is shared by slots 2, 3 and 5, which all read named sheets through
            // FillExcelInDataSetV2.
            ClsProcessXLSX objXlsXReader = new ClsProcessXLSX();
            string fullPath = "";
            if (file1 != "")
            {
                filenamer = "MultiXL_Amazon_";
                // Saved names follow prefix + codeNo + "_" + period + "_" + year + extension, so
                // code C1, period 04 and year 2023 give prefix + "C1_04_2023.csv". The same code,
                // period and year always map to the same name. CombineInside throws if the result
                // resolves outside isoPath.
                fullPath = CombineInside(isoPath, filenamer + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".csv");
                Request.Files["SaleSummary_ecom1"].SaveAs(fullPath);
            }
            if (file2 != "")
            {
                filenamer = "MultiXL_Flipcart_";
                fullPath = CombineInside(isoPath, filenamer + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".xlsx");
                Request.Files["SaleSummary_ecom2"].SaveAs(fullPath);
                // The saved path is kept because the workbook checks below read the file from disk
                // rather than from the upload.
                file_flipkart = fullPath;
            }            
            if (file3 != "")
            {
                filenamer = "MultiXL_FlipkartConso_";
                fullPath = CombineInside(isoPath, filenamer + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".xlsx");
                Request.Files["SaleSummary_ecom3"].SaveAs(fullPath);
                fileFlipkartConso = fullPath;
            }            
            if (file4 != "")
            {
                filenamer = "MultiXL_Meesho_";
                fullPath = CombineInside(isoPath, filenamer + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".xls");
                Request.Files["SaleSummary_ecom4"].SaveAs(fullPath);
                fileMeeshoPath = fullPath;
            }
            if (file5 != "")
            {
                filenamer = "MultiXL_shopify_";
                fullPath = CombineInside(isoPath, filenamer + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".xlsx");
                Request.Files["SaleSummary_ecom5"].SaveAs(fullPath);
                fileShopPath = fullPath;
            }
            if (file6 != "")
            {
                filenamer = "MultiXL_MeeshoNew_";
                fullPath = CombineInside(isoPath, filenamer + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".xlsx");
                Request.Files["SaleSummary_ecom6"].SaveAs(fullPath);
                fileMeeshoNewPath = fullPath;
            }
            if (file7 != "")
            {
                filenamer = "MultiXL_GSTIN_";
                // The extension follows the client file name: "Returns.XLSX" lowers to contain
                // ".xlsx" and is saved as .xlsx, while "returns.xls" keeps the default ".xls".
                if (file7.ToLower().Contains(".xlsx"))
                    fileExtension = ".xlsx";
                fullPath = CombineInside(isoPath, filenamer + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + fileExtension);
                Request.Files["SaleSummary_ecom7"].SaveAs(fullPath);
                fileGSTIN = fullPath;
            }
            if (file8 != "")
            {
                filenamer = "MultiXL_MasterSalesReport_";
                fullPath = CombineInside(isoPath, filenamer + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".xlsx");
                Request.Files["SaleSummary_ecom8"].SaveAs(fullPath);
                fileMasterSalesPath = fullPath;
            }
            if (file9 != "")
            {
                filenamer = "MultiXL_AmazonNew_";
                fullPath = CombineInside(isoPath, filenamer + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".xlsx");
                Request.Files["SaleSummary_ecom9"].SaveAs(fullPath);
                fileAmazonNewPath = fullPath;
            }
            if (file10 != "")
            {
                filenamer = "MultiXL_MeeshoNew_rev_";
                fullPath = CombineInside(isoPath, filenamer + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".xlsx");
                Request.Files["SaleSummary_ecom10"].SaveAs(fullPath);
                file10path = fullPath;
            }
            if (file11 != "")
            {
                filenamer = "MultiXL_JIOMART_";
                fullPath = CombineInside(isoPath, filenamer + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".csv");
                Request.Files["SaleSummary_ecom11"].SaveAs(fullPath);                
            }            
            if (file12 != "")
            {
                filenamer = "MultiXL_SAP_";
                fullPath = CombineInside(isoPath, filenamer + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".csv");
                Request.Files["SaleSummary_ecom12"].SaveAs(fullPath);
            }

            // Every slot that passes its checks adds its data and settings to this object, so it
            // gathers all templates before the single import call.
            ClsXLimportEcom ObjE = new ClsXLimportEcom();
            ObjE.Codeno = codeNo.ToString();
            ObjE.Period = nvc["period"].ToString();
            // A year that is not a number or is outside the Int16 range throws here and ends in
            // the outer catch.
            ObjE.FinYear = Convert.ToInt16(nvc["year"].ToString());
            ObjE.supplyType = "out";            
            ObjE.ecomtin = "";
            ObjE.ecomname = "";
            #region Amazon ecom
            // Both flags are set whether or not slot 1 was uploaded.
            ObjE.isAmazonEcom_Multi = true;
            ObjE.isAmazonEcom = true;
            if (file1 != "")
            {
                #region ecom start
                String fileContent;
                StreamReader sr;
                string[] strln;
                // Slot 1 is parsed as text from the upload stream itself.
                sr = new StreamReader(Request.Files["SaleSummary_ecom1"].InputStream);
                fileContent = sr.ReadToEnd();
                // Every '~' becomes '-', and every '\n' becomes '\r'. After that, both "\r\n" and
                // bare "\n" line ends split on '\r', and RemoveEmptyEntries drops the empty pieces
                // a CRLF leaves.
                fileContent = fileContent.Replace('~', '-');
                fileContent = fileContent.Replace('\n', '\r');
                // In a file with no quotes at all, each comma becomes "\",\"", so a,b,c turns into
                // a","b","c. The header split below still splits on the commas, and the quotes are
                // stripped before each name is compared.
                if (!fileContent.Contains("\""))
                    fileContent = fileContent.Replace(",", "\",\"");
                // An empty file leaves no lines, and the strln[0] read below then throws and is
                // reported by the outer catch.
                strln = fileContent.Split(new[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
                string[] strrows = strln[0].Split(',');
                int intRows = strln.Length;
                int intCols = strln[0].Split(',').Length;
                // The file needs a header plus at least one data line and at least 15 header
                // columns, and header cells 0 to 3, 9, 10 and 12 must match the expected names,
                // compared lower-case and unquoted. The else further down pairs with the size
                // test, so a file that is too small gets the same reply as one with wrong headers.
                if (intRows > 1 && intCols >= 15)
                    if (strrows[0].ToString().ToLower().Trim().Replace("\"", "") != "Seller Gstin".ToLower() || strrows[1].ToString().ToLower().Trim().Replace("\"", "") != "Invoice Number".ToLower() || strrows[2].ToString().ToLower().Trim().Replace("\"", "") != "Invoice Date".ToLower() || strrows[3].ToString().ToLower().Trim().Replace("\"", "") != "Transaction Type".ToLower() || strrows[9].ToString().ToLower().Trim().Replace("\"", "") != "Quantity".ToLower() || strrows[10].ToString().ToLower().Trim().Replace("\"", "") != "Item Description".ToLower() || strrows[12].ToString().ToLower().Trim().Replace("\"", "") != "Hsn/sac".ToLower())
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template1 for import !\"}";
                        WriteToEnd(json);
                    }
                    else
                    {
                        // Slots 1 to 4 each set a session flag to "1" when accepted, and the other
                        // slots set none.
                        Session["ShowCancelSum_Multi_Amazon"] = "1";
                        ObjE.xlf1 = file1;
                        // The whole line array, header line included, is handed over as the slot's
                        // data.
                        ObjE.arrAmazon = strln;
                        ObjE.chkmerge = false;
                        ObjE.ecomtin_Amazon = nvc["ecomtin_Amazon"].ToString();
                        ObjE.ecomname_Amazon = nvc["ecomname_Amazon"].ToString().Trim();
                    }
                else 
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template1 for import !\"}";
                    WriteToEnd(json);
                }
                #endregion
            }
            #endregion Amazon ecom

            #region Flipkart ecom
            if (file2 != "")
            {
                // tableNames lists, comma-separated, the sheet names the reader is asked to load.
                tableNames = "Sales Report,Cash Back Report";
                json = "";
                DataSet ds = new DataSet();
                try
                {
                    // If the reader throws, json records the failure and ds stays the empty
                    // DataSet created above, so the table-count test below fails as well.
                    ds = objXlsXReader.FillExcelInDataSetV2(file_flipkart, tableNames.Split(','));
                }
                catch (Exception ex)
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template2 for import !\"}";
                }

                if (ds != null && ds.Tables.Count > 0)
                {
                    // The test uses &&, so a workbook passes with either one of the two sheets.
                    if (ds.Tables["Sales Report"] == null && ds.Tables["Cash Back Report"] == null)
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template2 for import !\"}";
                    }
                }
                else
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template2 for import !\"}";
                }
                // Each workbook slot repeats this pattern: a non-empty json ends the request, and
                // otherwise the slot's data and request values are copied onto ObjE.
                if (json != "")
                    WriteToEnd(json);
                else
                {
                    Session["ShowCancelSum_Multi_Flipkart"] = "1";
                    ObjE.dsFlipkart = ds;                
                    ObjE.xlf2 = file2;                
                    // startMxRow_Multi is shared, and slots 2, 4 and 5 all set it to 2.
                    ObjE.startMxRow_Multi = 2;
                    ObjE.ecomtin_Flipkart = nvc["ecomtin_Flipkart"].ToString();
                    ObjE.ecomname_Flipkart = nvc["ecomname_Flipkart"].ToString().Trim();
                }
            }
            #endregion Flipkart ecom

            #region Flipkart conso ecom
            if (file3 != "")
            {
                // Four sheet names are requested here, and all four must be present.
                tableNames = "Section 5B in GSTR-1,Section 7(A)(2) in GSTR-1,Section 7(B)(2) in GSTR-1,Section 12 in GSTR-1";
                json = "";
                DataSet ds = new DataSet();
                try
                {
                    ds = objXlsXReader.FillExcelInDataSetV2(fileFlipkartConso, tableNames.Split(','));
                }
                catch (Exception ex)
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template1 for import !\"}";
                }

                if (ds != null && ds.Tables.Count > 0)
                {
                    // Unlike slot 2, the test uses ||, so a single missing sheet rejects the file.
                    if (ds.Tables["Section 5B in GSTR-1"] == null || ds.Tables["Section 7(A)(2) in GSTR-1"] == null || ds.Tables["Section 7(B)(2) in GSTR-1"] == null || ds.Tables["Section 12 in GSTR-1"] == null)
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template3 for import !\"}";
                    }
                }
                else
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template3 for import !\"}";
                }
                if (json != "")
                    WriteToEnd(json);
                else
                {
                    Session["ShowCancelSum_Multi_FlipkartConso"] = "1";
                    ObjE.dsFlipkartConso = ds;
                    ObjE.xlf3 = file3;
                    ObjE.ecomtin_Flipkartconso = nvc["ecomtin_Flipkartconso"].ToString();
                    ObjE.ecomname_Flipkartconso = nvc["ecomname_Flipkartconso"].ToString().Trim();
                }
            }
            #endregion Flipkart conso ecom


            #region Meesho ecom
            if (file4 != "")
            {
                // get the title and names of tables in the excel
                ExcelLib objXlsReader = new ExcelLib();
                // Slot 4 is read from the saved file through ExcelLib, which takes a stream.
                DataSet ds1 = new DataSet();
                int rowindex = 0;
                // The copy buffer size only sets the chunk size for StreamUtils.Copy and has no
                // effect on the result.
                byte[] buffer = new byte[4096];
                using (MemoryStream memstream = new MemoryStream())
                {
                    // The file is copied into memory and closed before parsing, so the reader
                    // works on the memory copy.
                    using (Stream stream = File.Open(fileMeeshoPath, FileMode.Open, FileAccess.Read))
                    {
                        StreamUtils.Copy(stream, memstream, buffer);
                        stream.Close();
                    }
                    // After the copy the position is at the end, so it must be rewound, or the
                    // reader would start at the end and see no data.
                    memstream.Position = 0;
                    ds1 = objXlsReader.FillExcelInDs(memstream);
                }

                bool headingrowfound = false;
                if (ds1 != null && ds1.Tables.Count > 0 && ds1.Tables[0].Rows.Count > 0)
                {
                    // Only rows 0 to 3 of the first sheet are searched for the commission heading,
                    // and the first match wins. A heading in row 2 gives rowindex 2, while one in
                    // row 5 is never found and the file is rejected.
                    for (int r = 0; r <= 3; r++)
                    {
                        if (ds1.Tables[0].Rows.Count > r)
                        {
                            for (int c = 0; c < ds1.Tables[0].Columns.Count; c++)
                            {
                                // Both sides are lowered and stripped of spaces, so spacing and
                                // case in the cell do not matter.
                                if (ds1.Tables[0].Rows[r][c].ToString().ToLower().Replace(" ", "") == "Total Meesho commission (Incl. GST)".ToLower().Replace(" ", ""))
                                {
                                    rowindex = r;
                                    headingrowfound = true;
                                    break;
                                }
                            }
                        }
                        if (headingrowfound)
                            break;
                    }
                    // A sheet that has rows but no matching heading fails here, and an empty sheet
                    // or workbook fails in the else below.
                    if (!headingrowfound)
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template4 for import !\"}";
                }
                else
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template4 for import !\"}";
                }
                if (json != "")
                    WriteToEnd(json);
                else
                {
                    Session["ShowCancelSum_Multi_Meesho"] = "1";
                    ObjE.dsMeesho = ds1;
                    // headingrow_Multi is one shared property, and slots 6, 8 and 10 set it to 0
                    // afterwards, so with several of these slots the value from the last one
                    // stays.
                    ObjE.headingrow_Multi = rowindex;
                    ObjE.startMxRow_Multi = 2;
                    ObjE.xlf4 = file4;
                    ObjE.ecomtin_Meesho = nvc["ecomtin_Meesho"].ToString();
                    ObjE.ecomname_Meesho = nvc["ecomname_Meesho"].ToString().Trim();
                }
            }
            #endregion Meesho ecom

            #region Shopify ecom
            if (file5 != "")
            {
                // The workbook only needs a sheet named Sheet1, and its columns are not checked
                // here.
                tableNames = "Sheet1";
                json = "";
                DataSet ds = new DataSet();
                try
                {
                    ds = objXlsXReader.FillExcelInDataSetV2(fileShopPath, tableNames.Split(','));
                }
                catch (Exception ex)
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template5 for import !\"}";
                }

                if (ds != null && ds.Tables.Count > 0)
                {
                    if (ds.Tables["Sheet1"] == null)
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template5 for import !\"}";
                    }
                }
                else
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template5 for import !\"}";
                }
                if (json != "")
                    WriteToEnd(json);
                else
                {
                    ObjE.isRowindex_Multi = true;
                    ObjE.startMxRow_Multi = 2;
                    ObjE.xlf5 = file5;
                    ObjE.dsShopify = ds;
                    ObjE.ecomtin_Shopify = nvc["ecomtin_Shopify"].ToString();
                    ObjE.ecomname_Shopify = nvc["ecomname_Shopify"].ToString().Trim();
                }
            }
            #endregion Shopify ecom


            #region Meesho New ecom

            if (file6 != "")
            {
                json = "";
                DataSet ds = new DataSet();
                // CreateOpenXmlReader reads only the .xlsx format, which matches the extension
                // this slot was saved with.
                using (var stream = File.Open(fileMeeshoNewPath, FileMode.Open, FileAccess.Read))
                {
                    IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                    // AsDataSet is called without options, so header cells stay in row 0 as plain
                    // data, which is why row 0 is searched.
                    ds = excelReader.AsDataSet();
                    stream.Close();
                }
                bool headingrowfound = false;                
                // ds.Tables[0] is read before any table count check, so a workbook with no sheet
                // throws here and is reported by the outer catch.
                if (ds.Tables[0].Rows.Count >= 1)
                {
                    for (int c = 0; c < ds.Tables[0].Columns.Count; c++)
                    {
                        // Only row 0 is searched here, compared lower-case and trimmed, unlike
                        // slot 4's four-row, space-free search.
                        if (ds.Tables[0].Rows[0][c].ToString().ToLower().Trim() == "meesho_price_plus_shipping_charges_total".ToLower().Trim())
                        {
                            headingrowfound = true;
                            break;
                        }
                    }
                }
                if (!headingrowfound)
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import in template 6 !\"}";
                if (json != "")
                    WriteToEnd(json);
                else
                {
                    // Heading at row 0 and data from row 1 follow from AsDataSet keeping the
                    // header as the first row.
                    ObjE.isRowindexMeeshoNew_Multi = true;
                    ObjE.startMxRowMeeshoNew_Multi = 1;
                    ObjE.headingrow_Multi = 0;
                    ObjE.startDataRowMeeshoNew_Multi = 1;
                    ObjE.xlf6 = file6;
                    ObjE.dsMeesho_New = ds;
                    ObjE.ecomtin_MeeshoNew = nvc["ecomtin_MeeshoNew"].ToString();
                    ObjE.ecomname_MeeshoNew = nvc["ecomname_MeeshoNew"].ToString().Trim();
                }
            }

            #endregion Meesho New ecom


            #region B2B, B2C(L) GSTIN template

            if (file7 != "")
            {
                DataSet ds = new DataSet();
                // The extension chosen when the file was saved picks the reader: the OpenXML
                // reader for .xlsx, and ExcelLib over a memory copy for anything else.
                if (fileExtension == ".xlsx")
                {
                    using (var stream = File.Open(fileGSTIN, FileMode.Open, FileAccess.Read))
                    {
                        IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                        ds = excelReader.AsDataSet();
                        stream.Close();
                    }
                }
                else
                {
                    byte[] buffer1 = File.ReadAllBytes(fileGSTIN);
                    byte[] buffer = new byte[4096];
                    using (MemoryStream memstream = new MemoryStream())
                    {
                        using (Stream stream = File.Open(fileGSTIN, FileMode.Open, FileAccess.Read))
                        {
                            StreamUtils.Copy(stream, memstream, buffer);
                            stream.Close();
                        }

                        memstream.Position = 0;
                        ExcelLib objXlsReader = new ExcelLib();
                        ds = objXlsReader.FillExcelInDs(memstream);
                    }
                }

                json = "";
                // A workbook with fewer than 10 sheets is rejected before any sheet name is
                // checked.
                if (ds.Tables.Count < 10)
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                // The file is rejected only when both name groups fail: either b2cl, b2cs, exp and
                // docs are all present, or b2c, b2b, exp, sez and both DE lookups succeed.
                if (json == "")
                    if (ds.Tables["b2cl"] == null || ds.Tables["b2cs"] == null || ds.Tables["exp"] == null || ds.Tables["docs"] == null)
                        if (ds.Tables["b2c"] == null || ds.Tables["b2b"] == null || ds.Tables["exp"] == null || ds.Tables["sez"] == null || ds.Tables["DE"] == null || ds.Tables["de"] == null)
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                if (json != "")
                    WriteToEnd(json);
                else
                {
                    ObjE.xlf7 = file7;
                    // The extension is passed on so the importer knows which reader produced the
                    // DataSet.
                    ObjE.fileext_f7 = fileExtension;
                    ObjE.dsGSTIN = ds;
                }
            }

            #endregion B2B, B2C(L) GSTIN template            

            #region Master Sales ecom
            if (file8 != "")
            {
                json = "";
                DataSet ds = new DataSet();
                using (var stream = File.Open(fileMasterSalesPath, FileMode.Open, FileAccess.Read))
                {
                    IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                    ds = excelReader.AsDataSet();
                    stream.Close();
                }
                bool headingrowfound = false;
                if (ds.Tables[0].Rows.Count >= 1)
                {
                    for (int c = 0; c < ds.Tables[0].Columns.Count; c++)
                    {
                        if (ds.Tables[0].Rows[0][c].ToString().ToLower().Trim().Replace(" ", "") == "MSS Mother Pack Code".ToLower().Trim().Replace(" ", ""))
                        {
                            headingrowfound = true;
                            break;
                        }
                    }
                }
                if (!headingrowfound)
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import in template 8 !\"}";
                if (json != "")
                    WriteToEnd(json);
                else
                {
                    ObjE.isRowindexMasterSales_Multi = true;
                    ObjE.startMxRowMasterSales_Multi = 1;
                    ObjE.headingrow_Multi = 0;
                    ObjE.startDataRowMasterSales_Multi = 1;
                    ObjE.xlf8 = file8;
                    ObjE.dsMasterSales = ds;
                    ObjE.ecomtin_MasterSales = nvc["Ecomtin_MasterSales"].ToString();
                    ObjE.ecomname_MasterSales = nvc["Ecomname_MasterSales"].ToString().Trim();
                }
            }
            #endregion Master Sales ecom


            #region Amazon New ecom

            if (file9 != "")
            {
                DataSet ds = new DataSet();
                using (var stream = File.Open(fileAmazonNewPath, FileMode.Open, FileAccess.Read))
                {
                    IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                    ds = excelReader.AsDataSet();
                    stream.Close();
                }

                json = "";
                // At least 6 sheets are required, and then the three named sheets must exist.
                if (ds.Tables.Count < 6)
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                if (json == "")
                {
                    if (ds.Tables["B2B CN (cdnr)"] == null || ds.Tables["B2CL CN (cdnur)"] == null || ds.Tables["GSTIN"] == null)
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import in template 9 !\"}";

                    if (json == "")
                    {
                        EvraNia.Coffice objCoffice = new EvraNia.Coffice();
                        // The client record for the session's code supplies the GSTIN that the
                        // file must carry.
                        DataRow dr1 = objCoffice.GetClientDetailDro("Name", codeNo, 0);
                        string GSTIN_EvraNia = dr1["GSTIN"].ToString();
                        // The GSTIN is read from the third row, first cell, of the GSTIN sheet. An
                        // empty cell and a different value get separate replies, and a sheet with
                        // fewer than three rows throws into the outer catch.
                        if (ds.Tables["GSTIN"].Rows[2][0].ToString() == "")
                            json = "{ \"status\":\"failed\", \"data\":\"Please enter GSTIN in GSTIN sheet of template 9 file for import !\"}";
                        else if (ds.Tables["GSTIN"].Rows[2][0].ToString() != GSTIN_EvraNia)
                            json = "{ \"status\":\"failed\", \"data\":\"Please enter correct GSTIN in GSTIN sheet of template 9 file for import !\"}";
                    }
                }
                if (json != "")
                    WriteToEnd(json);
                else
                {
                    ObjE.xlf9 = file9;
                    ObjE.fileext_f9 = ".xlsx";
                    ObjE.dsAmazonNew = ds;
                }
            }

            #endregion Amazon New ecom

            #region Meesho New review ecom

            if (file10 != "")
            {
                json = "";
                DataSet ds = new DataSet();
                // Slot 10 uses the same reader and the same row-0 heading check as slot 6, but
                // sets its own row settings below.
                using (var stream = File.Open(file10path, FileMode.Open, FileAccess.Read))
                {
                    IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                    ds = excelReader.AsDataSet();
                    stream.Close();
                }
                bool headingrowfound = false;
                if (ds.Tables[0].Rows.Count >= 1)
                {
                    for (int c = 0; c < ds.Tables[0].Columns.Count; c++)
                    {
                        if (ds.Tables[0].Rows[0][c].ToString().ToLower().Trim() == "meesho_price_plus_shipping_charges_total".ToLower().Trim())
                        {
                            headingrowfound = true;
                            break;
                        }
                    }
                }
                if (!headingrowfound)
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import in template 10 !\"}";
                if (json != "")
                    WriteToEnd(json);
                else
                {
                    ObjE.isRowindexMeeshoNew_rev_Multi = true;
                    ObjE.startMxRowMeeshoNew_rev_Multi = 1;
                    ObjE.headingrow_Multi = 0;
                    ObjE.startDataRowMeeshoNew_rev_Multi = 1;
                    ObjE.xlf10 = file10;
                    ObjE.dsMeesho_New_rev = ds;
                    ObjE.ecomtin_MeeshoNew_rev = nvc["ecomtin_MeeshoNew_rev"].ToString();
                    ObjE.ecomname_MeeshoNew_rev = nvc["ecomname_MeeshoNew_rev"].ToString().Trim();
                }
            }
            #endregion Meesho New review ecom    
            
            #region JIOMART ecom
            if (file11 != "")
            {
                String fileContent;
                StreamReader sr;
                string[] strln;
                // Slot 11 is parsed like slot 1, with the same 15-column minimum, but only header
                // cells 0 to 2 are checked.
                sr = new StreamReader(Request.Files["SaleSummary_ecom11"].InputStream);
                fileContent = sr.ReadToEnd();
                fileContent = fileContent.Replace('~', '-');
                fileContent = fileContent.Replace('\n', '\r');
                if (!fileContent.Contains("\""))
                    fileContent = fileContent.Replace(",", "\",\"");
                strln = fileContent.Split(new[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
                string[] strrows = strln[0].Split(',');
                int intRows = strln.Length;
                int intCols = strln[0].Split(',').Length;
                if (intRows > 1 && intCols >= 15)
                    if (strrows[0].ToString().ToLower().Trim().Replace("\"", "") != "Seller GSTIN".ToLower() || strrows[1].ToString().ToLower().Trim().Replace("\"", "") != "Order ID".ToLower() || strrows[2].ToString().ToLower().Trim().Replace("\"", "") != "Order Item ID".ToLower())
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template1 for import !\"}";
                        WriteToEnd(json);
                    }
                    else
                    {
                        ObjE.xlf11 = file11;
                        ObjE.arrJIOMART = strln;
                        ObjE.chkmerge = false;
                        ObjE.ecomtin_JIOMART = nvc["ecomtin_JIOMART"].ToString();
                        ObjE.ecomname_JIOMART = nvc["ecomname_JIOMART"].ToString().Trim();
                    }
                else
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template1 for import !\"}";
                    WriteToEnd(json);
                }
            }
            #endregion             

            #region SAP ecom
            if (file12 != "")
            {
                String fileContent;
                StreamReader sr;
                string[] strln;
                sr = new StreamReader(Request.Files["SaleSummary_ecom12"].InputStream);
                fileContent = sr.ReadToEnd();
                fileContent = fileContent.Replace('~', '-');
                fileContent = fileContent.Replace('\n', '\r');
                // Slot 12 also removes every tab before the comma quoting, so tab characters never
                // reach the header compare or the line data.
                fileContent = fileContent.Replace("\t", "");
                if (!fileContent.Contains("\""))
                    fileContent = fileContent.Replace(",", "\",\"");
                strln = fileContent.Split(new[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
                string[] strrows = strln[0].Split(',');
                int intRows = strln.Length;
                int intCols = strln[0].Split(',').Length;
                if (intRows > 1 && intCols >= 15)
                    if (strrows[0].ToString().ToLower().Trim().Replace("\"", "") != "RS Name".ToLower() || strrows[1].ToString().ToLower().Trim().Replace("\"", "") != "Transactions".ToLower() || strrows[2].ToString().ToLower().Trim().Replace("\"", "") != "GSTR Format".ToLower())
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template1 for import !\"}";
                        WriteToEnd(json);
                    }
                    else
                    {
                        ObjE.xlf12 = file12;
                        ObjE.arrSAP = strln;
                        ObjE.chkmerge = false;
                        ObjE.ecomtin_SAP = nvc["ecomtin_SAP"].ToString();
                        ObjE.ecomname_SAP = nvc["ecomname_SAP"].ToString().Trim();
                    }
                else
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file in template1 for import !\"}";
                    WriteToEnd(json);
                }
            }
            #endregion             

            // The import runs only after every uploaded slot has passed its checks. Its result
            // replaces the empty tblError, and any rows in it are treated as import errors.
            tblError = ObjE.import_multi_ecom();

            // Compact output, with nulls kept, so every column of every error row shows up in the
            // JSON.
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Include;

            if (tblError.Rows.Count > 0)
            {
                DataSet ds = new DataSet();
                ds.Tables.Add(tblError);
                // The error table is wrapped in a DataSet so it serialises as a named table
                // holding its rows.
                json = JsonConvert.SerializeObject(ds, settings);
                string respDir = Server.MapPath("~/App_Data");
                Directory.CreateDirectory(respDir);
                // The same JSON is also written to App_Data under a name keyed by codeNo, so each
                // import for a code replaces the previous file.
                File.WriteAllText(Path.Combine(respDir, "responsedata_" + codeNo + ".txt"), json);
                // The serialised errors are embedded raw as the data value, with status "invalid".
                // isimpHSN is always "false" in both replies.
                json = "{\"status\":\"invalid\", \"data\": " + json + ", \"isimpHSN\": \"false\"}";
            }
            else
            {
                json = "{\"status\":\"valid\", \"isimpHSN\": \"false\"}";
            }
        }
        catch (Exception e1)
        {
            // The exception message goes through GstComFun.SimplifyExceptionMessage before it is
            // placed in the reply. The full message and stack trace go to xlerror.txt beside the
            // page, and a failed write there is ignored.
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(e1.Message) + "\"}";
            try
            {
                File.WriteAllText(Server.MapPath("xlerror.txt"), e1.Message + Environment.NewLine + e1.StackTrace.ToString());
            }
            catch { }
        }
        //writing it to output
        WriteToEnd(json);
    }

    public BrineVik_ImportExport_New()
    {
    }
    /// <summary>
    /// Starts as an empty table and is replaced by the result of import_multi_ecom.
    /// </summary>
    DataTable tblError = new DataTable();
    /// <summary>
    /// The single exit for every reply. It logs the content, restores the script timeout, then
    /// replaces any buffered output with the content and ends the response, so no code after a call
    /// to it runs.
    /// </summary>
    private void WriteToEnd(string Content)
    {
        try
        {
            // On the early failures in Page_Load path1 is still "", so the append throws and is
            // swallowed, and the reply is still sent.
            File.AppendAllText(path1, Content + Environment.NewLine);
            // Only impMultiXL sets _timeout, so replies from Page_Load leave the timeout
            // unchanged.
            if (_timeout > 0)
                Server.ScriptTimeout = _timeout;
        }
        catch { }

        // Clear discards anything already buffered so the reply holds only this JSON.
        Response.Clear();
        Response.Write(Content);
        Response.End();
    }

    /// <summary>
    /// Builds a path for fileName inside baseFolder and throws ArgumentException when the resolved
    /// path leaves that folder. In impMultiXL that exception becomes a failed reply through the
    /// outer catch.
    /// </summary>
    private static string CombineInside(string baseFolder, string fileName)
    {
        // The trailing separator makes the prefix test exact, so a sibling such as
        // "excelFiles2\x.xlsx" does not pass as being inside "excelFiles".
        string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(Path.Combine(basePath, fileName));
        // GetFullPath has already resolved any ".." segments, so a name like "..\x.csv" ends up
        // outside basePath and is rejected. The compare ignores case, matching how Windows paths
        // behave.
        if (!full.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            throw new ArgumentException("Invalid file name.");
        return full;
    }

    /// <summary>
    /// Holds the comma-separated sheet names for the slot currently being read, and is reset by
    /// each slot that uses it.
    /// </summary>
    string tableNames = "";
}
