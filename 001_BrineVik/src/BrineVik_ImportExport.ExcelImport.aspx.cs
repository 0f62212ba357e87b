/*
 * Imports a GST return spreadsheet for one client, year and period, and replies with a JSON
 * status. processGSTExcelImport stores the uploaded or already staged workbook under
 * ~/BrineVik/excelFiles, unzipping .zip uploads first. It names the file from the supply type,
 * codeNo, period and year. It then reads the sheets into a DataSet with a reader chosen by
 * extension, period and the "dispatch" parameter. The same parameter picks the importer that
 * receives the DataSet. A non-empty error table from that importer gives an "invalid" reply,
 * otherwise "valid", and exceptions give "failed". The script timeout is raised for the work and
 * restored before the final WriteToEnd.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.IO;
using System.Xml;
using NativeExcel;
using System.Xml.Xsl;
using System.Xml.XPath;
using ImportExportLibrary;
using Newtonsoft.Json.Linq;
using Excel;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.Security.AccessControl;
using GstReporting;

public partial class BrineVik_ImportExport : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Runs one import request from start to finish, using the request parameters year, period,
    /// supply_type, dispatch, chkmerge, xlfinename, impSoft and codelist, plus the page fields
    /// codeNo, path1 and json. Every reply, whether failed, invalid or valid, is built as a JSON
    /// string in json and handed to WriteToEnd.
    /// </summary>
    private void processGSTExcelImport()
    {
        GC.Collect();
        // Holds the server's script timeout so it can be put back after Int32.MaxValue is set
        // below. It stays 0 until that point.
        int current_timeout = 0;
        // isaddgs_ret marks the GSTR-6 inward layout read by sheet name. The isimp flags carry the
        // sheet choices that the importer receives.
        bool isaddgs_ret = false;
        bool isimpHSN = false, isimpB2CS = false, isimpECOM = false;
        bool ischecked_margMerge = false;
        string xlfinename = "";
        // The merge option counts as on only when chkmerge equals "true", ignoring case. Any other
        // value, or none, leaves it off.
        if (RequestParams["chkmerge"] != null && RequestParams["chkmerge"].ToString().ToLower() == "true")
            ischecked_margMerge = true;
        if (RequestParams["xlfinename"] != null)
            xlfinename = RequestParams["xlfinename"].ToString();
        // A request must either upload a file or name one already staged in the excelFiles folder.
        // With neither, a failure JSON is written.
        if (xlfinename.Trim()== "" && (Request.Files.Count == 0))
        {
            json = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
            this.WriteToEnd(json);
        }
        // When a file is uploaded, its own name replaces any xlfinename parameter, so the
        // extension checks below follow the upload.
        if (Request.Files.Count > 0)
            xlfinename = Request.Files[0].FileName.ToString();

        // An "Invoice" import source clears the GatewayId kept in the session.
        if (RequestParams["impSoft"] != null && RequestParams["impSoft"].ToString()== "Invoice")            
                 System.Web.HttpContext.Current.Session["GatewayId"] = null;

        // year, period and supply_type are handed to checkMendatoryValues as the keys this method
        // depends on throughout.
        string[] mendatoryFlds = { "year", "period", "supply_type" };
        checkMendatoryValues(mendatoryFlds);

        try
        {
            EvraNia.Coffice objCoffice = new EvraNia.Coffice();
            DataRow dr;
            // Looks up the client master row for codeNo. Its GSTIN is later compared with the
            // GSTIN typed in the workbook, and a blank master GSTIN gives a failure reply.
            dr = objCoffice.GetClientDetailDro("Name", codeNo, 0);
            string gstin = dr["GSTIN"].ToString();
            if (gstin == "")
            {
                json = "{ \"status\":\"failed\", \"data\":\"Before import, first enter party gstin in master. it cannot be blank !\"}";
                this.WriteToEnd(json);
            }
            // Defaults to .xlsx. The extension checks below may change this to .xlsm or .xls, or
            // the unzip result may replace it. The chosen value is passed to every importer.
            string excelFormat = ".xlsx";
            ExcelLib xllib = new ExcelLib();
            // Every workbook, whether uploaded, unzipped or copied, is placed in this folder,
            // which is created on first use.
            string path = Server.MapPath("~/BrineVik/excelFiles");
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            string filename = "";
            // The stored name starts with GSTR1Data_ for outward ("out") or GSTR2Data_ for inward
            // ("in"). Any other supply_type gives no prefix.
            if (RequestParams["supply_type"].ToString() == "out")
                filename = "GSTR1Data_";
            else if (RequestParams["supply_type"].ToString() == "in")
                filename = "GSTR2Data_";
            // dispatch selects the reading and import branch. It is lower-cased and trimmed, and
            // the literals it is compared with are lower-cased too, so "excelImportgstin" matches
            // "EXCELIMPORTGSTIN ".
            string excelBatch = RequestParams["dispatch"].ToLower().Trim();
            current_timeout = Server.ScriptTimeout;
            // Lifts the script timeout for the length of the import. Each failure path below that
            // sets the timeout puts back current_timeout before writing its reply.
            Server.ScriptTimeout = Int32.MaxValue;

            // The parsed values are discarded. These calls only make a non-numeric period or year
            // throw here, so the outer catch replies "failed" before any file is written.
            int.Parse(RequestParams["period"].ToString());
            int.Parse(RequestParams["year"].ToString());
            string finalxlname = "";
            string finalname = "";
            // The target name is prefix + codeNo + "_" + period + "_" + year plus an extension.
            // For example, out, codeNo 15, period 4 and year 2019 give GSTR1Data_15_4_2019.xlsx.
            // ".xlsx" is tested before ".xlsm", and any other name, a .zip upload included, falls
            // to .xls.
            if (xlfinename.ToLower().Contains(".xlsx"))
            {
                finalxlname = Path.Combine(path, filename + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString() + ".xlsx");
            }
            else if (xlfinename.ToLower().Contains(".xlsm"))
            {
                finalxlname = Path.Combine(path, filename + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString() + ".xlsm");
                excelFormat = ".xlsm";
            }
            else
            {
                finalxlname = Path.Combine(path, filename + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString() + ".xls");
                excelFormat = ".xls";
            }
            // The same stem without an extension, used as the base name when a zip is unpacked.
            finalname = filename + codeNo.ToString() + "_" + RequestParams["period"].ToString() + "_" + RequestParams["year"].ToString();
            if (Request.Files.Count > 0)
            {
                // UnzipZipFile_XL unpacks the zip into the folder under the stem and returns text
                // that is appended to it. When that text is non-empty it becomes excelFormat and
                // completes the file path. xlfinename is set to the stem plus that text, so the
                // .xlsx/.xlsm check below follows the unpacked file.
                if (Request.Files[0].FileName.Contains(".zip"))
                {
                    ImportExportHandler objImpExpHand = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]));
                    string retext = objImpExpHand.UnzipZipFile_XL(Request.Files[0].InputStream, path, finalname);
                    finalname += retext;
                    if (retext != "")
                    {
                        excelFormat = retext;
                        finalxlname = Path.Combine(path, finalname);
                    }
                    xlfinename = finalname;
                }
                else
                    Request.Files[0].SaveAs(finalxlname);
            }
            else
            {
                // With no upload, the named file must already be in the excelFiles folder. If it
                // is the target file itself it is used in place. Otherwise it is copied onto the
                // target name.
                if (xlfinename.ToLower()== finalxlname.ToLower())
                    finalxlname = xlfinename;
                else
                {
                // copy and paste situation
                    if (System.IO.File.Exists(finalxlname))
                    {
                        // Resets the attributes to Normal first, so a read-only leftover target
                        // does not make Delete fail before the copy.
                        System.IO.File.SetAttributes(finalxlname, FileAttributes.Normal);
                        System.IO.File.Delete(finalxlname);
                    }
                    // Path.GetFileName drops any directory part of xlfinename, so the source is
                    // looked up only inside the excelFiles folder.
                    System.IO.File.Copy(Path.Combine(path, Path.GetFileName(xlfinename)), finalxlname);
                }
            }
            
            // Records in the session that the current import came from Excel.
            Session["importsource"] = "Excel";
            DataSet dsExcelRecords = new DataSet();
            DataTable dt1 = new DataTable();

            // Open XML workbooks (.xlsx, .xlsm, or a zip that unpacked to one) are read here.
            // Older .xls files use the NativeExcel and ExcelLib readers in the else branch.
            if (xlfinename.ToLower().Contains(".xlsm") || xlfinename.ToLower().Contains(".xlsx"))
            {
                // xlsm workbook
                try
                {
                    isaddgs_ret = false;
                    string _sheetnamelist = "";
                    // Only GSTR-6 inward imports (dispatch excelImportgstin_6 with supply_type
                    // "in") read a fixed list of sheets by name. The '~'-separated names in
                    // _sheetnamelist are split and passed to FillExcelInDataSetV2.
                    if (excelBatch == "excelImportgstin_6".ToLower().Trim() && RequestParams["supply_type"].ToString() == "in")
                    {
                        isaddgs_ret= true;
                        _sheetnamelist = "Home~3.B2B~6A. ITC received (B2BA)~6B CDN~6C. CDNA~5,8 Distribution of ITC~9. Amend of Distribution of ITC";
                    }
                    else if (excelBatch == "excelimport".ToLower().Trim())
                    {
                        if (RequestParams["supply_type"].ToString() == "in")
                        {
                            if (Convert.ToInt16(RequestParams["period"].ToString()) <= 13)
                                _sheetnamelist = "GSTIN~Inward_Supply~CRDRNOTE~AdvancePaid_withoutInvoice~Amendment_Inward_supply~CRDR_Amendment";
                        }
                        else
                        _sheetnamelist = "GSTIN~Outward Supply~CRDRNOTE~Advance Received InvoicePending~Earlier Advance Invoice Issued~DocumentIssued~hsn~exemp~b2cs~Advance payment invoice pending~Advance payment invoice Issued~Amendment outward supply~Amendment_CRDRNOTES~RCMSEZIMP~CRDR_RCMSEZIMP";
                    }
                    // In the other case the whole workbook is loaded with ExcelDataReader, giving
                    // one DataTable per worksheet.
                    if (isaddgs_ret == false)
                    {
                        using (FileStream stream = File.Open(finalxlname, FileMode.Open, FileAccess.Read))
                        {
                            IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                            dsExcelRecords = excelReader.AsDataSet();
                            stream.Close();
                        }
                    }
                    else
                    {
                        var tee = new GstReporting.ClsProcessXLSX();
                        dsExcelRecords = tee.FillExcelInDataSetV2(finalxlname, _sheetnamelist.Split(char.Parse("~")));
                    }
                }
                catch (Exception exMsg2)
                {
                    // Any read error, such as a corrupt or wrongly typed file, is replaced by a
                    // generic message that the outer catch turns into a "failed" reply.
                    throw new Exception("Please choose correct excel file");
                }
                if (dsExcelRecords == null)
                {
                    throw new Exception("Please choose correct excel file or save as in .xls format for import");
                }
            }
            else
            {
                // For .xls files with period 13 or lower, the file is copied into memory so that
                // ExcelLib can read it twice.
                if (Convert.ToInt32(RequestParams["period"].ToString()) <= 13)
                {
                    byte[] byteArray = System.IO.File.ReadAllBytes(finalxlname);
                    byte[] myBuffer = new byte[4096];
                    using (System.IO.MemoryStream m = new System.IO.MemoryStream())
                    {
                        System.IO.FileStream f = System.IO.File.Open(finalxlname, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(f, m, myBuffer);
                        f.Close();

                        if (Convert.ToInt32(RequestParams["period"].ToString()) <= 13)
                        {
                            // Position is reset to 0 before each ExcelLib call, because each read
                            // leaves the stream at its end. dt1 receives the "GSTIN" header sheet,
                            // and dsExcelRecords the whole workbook.
                            m.Position = 0;
                            dt1 = xllib.FillExcelInTable(m, "GSTIN", 1, 1, 10, 3, false);
                        }
                        m.Position = 0;
                        dsExcelRecords = xllib.FillExcelInDs(m);
                    }
                }
                else if (excelBatch == "excelImportgstin".ToLower().Trim())
                {
                    // For .xls government templates with period above 13, the workbook is opened
                    // with NativeExcel and each worksheet's used range is turned into a DataTable.
                    IWorkbook workbook = Factory.OpenWorkbook(finalxlname);
                    int _countsheet = 0;
                    for (int i = 0; i < workbook.Worksheets.Count; i++)
                    {
                        // Sheets named master, readme or home are skipped, ignoring case.
                        // _countsheet counts only the added tables, so the name is set on the
                        // table just added and not on the sheet index.
                        if (workbook.Worksheets[i + 1].Name.ToLower() != "master" && workbook.Worksheets[i + 1].Name.ToLower() != "readme" && workbook.Worksheets[i + 1].Name.ToLower() != "home")
                        {
                            File.AppendAllText(path1, "Getting data of sheet : " + workbook.Worksheets[i + 1].Name + Environment.NewLine);
                            dsExcelRecords.Tables.Add(workbook.Worksheets[i + 1].UsedRange.GetDataTable(true, false));
                            dsExcelRecords.Tables[_countsheet].TableName = workbook.Worksheets[i + 1].Name;
                            File.AppendAllText(path1, "Data got of sheet : " + workbook.Worksheets[i + 1].Name + Environment.NewLine);
                            _countsheet += 1;
                        }
                    }
                    // remove all null row
                    bool _result = true;
                    // Drops every row whose cells all convert to an empty string in each table.
                    // For example, a sheet with rows A, empty, B keeps A and B.
                    for (int i = 0; i < dsExcelRecords.Tables.Count; i++)
                    {
                        // Walks rows backwards so that deleting row j leaves the indexes of rows
                        // still to be visited unchanged.
                        for (int j = dsExcelRecords.Tables[i].Rows.Count - 1; j >= 0; j--)
                        {
                            _result = true;
                            for (int z = 0; z < dsExcelRecords.Tables[i].Columns.Count; z++)
                            {
                                if (dsExcelRecords.Tables[i].Rows[j][z].ToString() != "")
                                { _result = false; break; }
                            }
                            if (_result)
                                dsExcelRecords.Tables[i].Rows[j].Delete();
                        }
                        // AcceptChanges commits the deletions, so the removed rows no longer count
                        // in Rows.Count for the importers.
                        dsExcelRecords.Tables[i].AcceptChanges();
                    }
                }
                else
                {
                    // For all other .xls cases the same in-memory double read as above is used,
                    // and dt1 is filled whatever the period.
                    byte[] byteArray = System.IO.File.ReadAllBytes(finalxlname);
                    byte[] myBuffer = new byte[4096];
                    using (System.IO.MemoryStream m = new System.IO.MemoryStream())
                    {
                        System.IO.FileStream f = System.IO.File.Open(finalxlname, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                        ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(f, m, myBuffer);
                        f.Close();

                        m.Position = 0;
                        dt1 = xllib.FillExcelInTable(m, "GSTIN", 1, 1, 10, 3, false);
                        m.Position = 0;
                        dsExcelRecords = xllib.FillExcelInDs(m);
                    }
                }
            }
            if (Request.Files.Count > 0)
            {
                // Releases the uploaded file's stream, since the workbook has now been read from
                // its stored copy.
                Request.Files[0].InputStream.Flush();
                Request.Files[0].InputStream.Close();
                Request.Files[0].InputStream.Dispose();
            }
            // Receives the importer's error rows. One or more rows makes the reply "invalid" and
            // returns those rows to the caller.
            DataTable dtErr = new DataTable();
            if (excelBatch == "excelImportgstin".ToLower().Trim())
            {
                // The government template path always reports isimpHSN as true in the final reply.
                isimpHSN = true;
                // A government template must give at least 10 tables. Fewer gives the "choose
                // correct excel file" failure.
                if (dsExcelRecords.Tables.Count < 10)
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                    Server.ScriptTimeout = current_timeout;
                    this.WriteToEnd(json);
                }
                // For period 12 or lower, an inward file must contain the b2bur, imps, impg and
                // itcr sheets.
                if (Convert.ToInt16(RequestParams["period"]) <= 12)
                {
                    if (RequestParams["supply_type"].ToString() == "in")
                    {
                        if (dsExcelRecords.Tables["b2bur"] == null || dsExcelRecords.Tables["imps"] == null || dsExcelRecords.Tables["impg"] == null || dsExcelRecords.Tables["itcr"] == null)
                        {
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                            this.WriteToEnd(json);
                        }
                    }
                    else if (dsExcelRecords.Tables["b2cl"] == null || dsExcelRecords.Tables["b2cs"] == null || dsExcelRecords.Tables["exp"] == null || dsExcelRecords.Tables["docs"] == null)
                        if (dsExcelRecords.Tables["b2c"] == null || dsExcelRecords.Tables["b2b"] == null || dsExcelRecords.Tables["exp"] == null || dsExcelRecords.Tables["sez"] == null || dsExcelRecords.Tables["DE"] == null || dsExcelRecords.Tables["de"] == null)
                        {
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                            this.WriteToEnd(json);
                        }
                }
                // The whole DataSet goes to ImportXL_fromGovttemp with the merge flag, together
                // with codeNo, year, period, format and supply type. Its return value becomes
                // dtErr.
                dtErr = new Gst_XLimport.ClsXLimport(dsExcelRecords) { chkmerge = ischecked_margMerge }.ImportXL_fromGovttemp(codeNo.ToString(), RequestParams["year"].ToString(), RequestParams["period"].ToString(), excelFormat, RequestParams["supply_type"].ToString());
            }
            else if (excelBatch == "excelImportmarg".ToLower().Trim())
            {
                System.Data.DataView dvMarg = new System.Data.DataView();
                // The excelImportmarg layout is recognised from its first table. It must exist and
                // be named MONSUMM, GST_DETAIL or GSTR.
                if (dsExcelRecords.Tables.Count < 1)
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                    Server.ScriptTimeout = current_timeout;
                    this.WriteToEnd(json);
                }
                if (dsExcelRecords.Tables[0].TableName != "MONSUMM" && dsExcelRecords.Tables[0].TableName != "GST_DETAIL" && dsExcelRecords.Tables[0].TableName != "GSTR")
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                    Server.ScriptTimeout = current_timeout;
                    this.WriteToEnd(json);
                }
                dvMarg = dsExcelRecords.Tables[0].DefaultView;
                string dvfilterexp = "";
                // Renames the column holding row descriptions to "sno" so the row filter can name
                // it. For MONSUMM and GSTR this is column 0 in .xls files and column 1 in other
                // formats. For GST_DETAIL it is column 1.
                if (dsExcelRecords.Tables[0].TableName == "MONSUMM")
                {
                    if (excelFormat == ".xls")
                        dsExcelRecords.Tables[0].Columns[0].ColumnName = "sno";
                    else
                        dsExcelRecords.Tables[0].Columns[1].ColumnName = "sno";
                }
                else if (dsExcelRecords.Tables[0].TableName == "GSTR")
                {
                    if (excelFormat == ".xls")
                        dsExcelRecords.Tables[0].Columns[0].ColumnName = "sno";
                    else
                        dsExcelRecords.Tables[0].Columns[1].ColumnName = "sno";
                }
                else if (dsExcelRecords.Tables[0].TableName == "GST_DETAIL")
                    dsExcelRecords.Tables[0].Columns[1].ColumnName = "sno";
                // The filter keeps only rows whose description is one of the listed section titles
                // for the chosen direction. The leading spaces in some titles are part of the text
                // that must match.
                if (RequestParams["supply_type"].ToString() == "out")
                    dvfilterexp = "isnull(sno,'') in ('Export Invoices','Export Invoice',' Tax Liability on Advance','Set/off Tax on Advance of prior period')";
                else
                    dvfilterexp = "isnull(sno,'') in ('Import of Goods Invoices','Import of Goods Invoice',' Import of Services Invoices',' Import of Services Invoice','ISD Credit','ITC Received','ITC Reversal','Tax Paid on Reverse Charges','Tax Paid under Reverse Charge on Advance')";
                try
                {
                    dvMarg.RowFilter = dvfilterexp;
                }
                catch { dvMarg.RowFilter = dvfilterexp; }
                string margchkColName = "";
                // If no row matched and the first table is not GSTR, column 2 is tried as the
                // description column under the name des1. A match there sets _margchkColName to
                // "RecName" for the importer. Still no match gives a failure.
                if (dvMarg.Count == 0 && dsExcelRecords.Tables[0].TableName != "GSTR")
                {
                    dsExcelRecords.Tables[0].Columns[2].ColumnName = "des1";
                    if (RequestParams["supply_type"].ToString() == "out")
                        dvfilterexp = "isnull(des1,'') in ('Export Invoices','Export Invoice',' Tax Liability on Advance','Set/off Tax on Advance of prior period')";
                    else
                        dvfilterexp = "isnull(des1,'') in ('Import of Goods Invoices','Import of Goods Invoice',' Import of Services Invoices',' Import of Services Invoice','ISD Credit','ITC Received','ITC Reversal','Tax Paid on Reverse Charges','Tax Paid under Reverse Charge on Advance')";
                    try
                    {
                        dvMarg.RowFilter = dvfilterexp;
                    }
                    catch { dvMarg.RowFilter = dvfilterexp; }
                    if (dvMarg.Count == 0)
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                        Server.ScriptTimeout = current_timeout;
                        this.WriteToEnd(json);
                    }
                    else
                        margchkColName = "RecName";
                }
                // ImportXL_fromMargTemp receives the DataSet with the renamed columns, the merge
                // flag and, when it was set, _margchkColName.
                var dd = new Gst_XLimport.ClsXLimport(dsExcelRecords);
                dd.chkmerge = ischecked_margMerge;
                if (margchkColName != "")
                    dd._margchkColName = margchkColName;
                dtErr = dd.ImportXL_fromMargTemp(codeNo.ToString(), RequestParams["year"].ToString(), RequestParams["period"].ToString(), excelFormat, RequestParams["supply_type"].ToString());
            }
            else if (excelBatch == "excelImportgstin_6".ToLower().Trim() && RequestParams["supply_type"].ToString() == "in")
            {
                bool isAmazEcom = false;
                // A GSTR-6 inward file is accepted only when all four sheets 3.B2B, 6A, 6B and 6C
                // were read. The name list above included them.
                if (dsExcelRecords.Tables["3.B2B"] == null || dsExcelRecords.Tables["6A. ITC received (B2BA)"] == null || dsExcelRecords.Tables["6B CDN"] == null || dsExcelRecords.Tables["6C. CDNA"] == null)
                    isAmazEcom = false;
                else
                    isAmazEcom = true;
                if (!isAmazEcom)
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                    this.WriteToEnd(json);
                }
                else
                {
                    // The GSTR-6 importer receives the client, period, year and supply type with
                    // empty e-commerce GSTIN and name. isAmazonEcom is set on and merge is set
                    // off, whatever chkmerge was.
                    var objGSTR6import = new XLimportEcom.ClsXLimportEcom();
                    objGSTR6import.Codeno = codeNo.ToString();
                    objGSTR6import.Period = RequestParams["period"].ToString();
                    objGSTR6import.FinYear = Convert.ToInt16(RequestParams["year"].ToString());
                    objGSTR6import.supplyType = RequestParams["supply_type"].ToString();
                    objGSTR6import.ecomtin = "";
                    objGSTR6import.ecomname = "";
                    ((Gst_XLimport.ClsXLimport)objGSTR6import).isAmazonEcom = true;
                    ((Gst_XLimport.ClsXLimport)objGSTR6import).chkmerge = false;
                    dtErr = objGSTR6import.importGSTR6GSTN_Data(dsExcelRecords);

                }
            }
            else
            {
                // The remaining dispatch values use the software's own template, which must give
                // at least 8 tables.
                if (dsExcelRecords.Tables.Count < 8)
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                    Server.ScriptTimeout = current_timeout;
                    this.WriteToEnd(json);
                }
                // The second table must have rows. If its row 2, column 8 reads "Taxable value*"
                // (ignoring case and spaces), the file is refused. A table with fewer than 3 rows
                // makes this lookup throw into the outer catch.
                if (dsExcelRecords.Tables[1].Rows.Count > 0)
                {
                    if (dsExcelRecords.Tables[1].Rows[2][8].ToString().ToLower().Trim() == "Taxable value*".ToLower().Trim())
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                        Server.ScriptTimeout = current_timeout;
                        this.WriteToEnd(json);
                    }
                }
                else
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                    Server.ScriptTimeout = current_timeout;
                    this.WriteToEnd(json);
                }
                // With more than 8 tables, the first must be the GSTIN header sheet. For .xlsx and
                // .xlsm it becomes dt1 and is taken out of the set, so only data sheets reach the
                // importer. For .xls, dt1 was already filled by ExcelLib.
                if (dsExcelRecords.Tables.Count > 8)
                    if (dsExcelRecords.Tables[0].TableName == "GSTIN")
                    {
                        if (xlfinename.ToLower().Contains(".xlsx"))
                            dt1 = dsExcelRecords.Tables[0];
                        if (xlfinename.ToLower().Contains(".xlsm"))
                            dt1 = dsExcelRecords.Tables[0];
                        dsExcelRecords.Tables.Remove("GSTIN");
                    }
                    else
                    {
                        json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                        Server.ScriptTimeout = current_timeout;
                        this.WriteToEnd(json);
                    }
                // Up to period 13, the file must have an Inward_supply sheet for inward imports or
                // an outward supply sheet for outward ones.
                if (RequestParams["supply_type"].ToString() == "in")
                {
                    if (dsExcelRecords.Tables["Inward_supply"] == null)
                    {
                        if (Convert.ToInt16(RequestParams["period"].ToString()) <= 13)
                        {
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                            Server.ScriptTimeout = current_timeout;
                            this.WriteToEnd(json);
                        }
                    }
                }
                else if (RequestParams["supply_type"].ToString() == "out")
                    if (Convert.ToInt16(RequestParams["period"].ToString()) <= 13)
                    {
                        if (dsExcelRecords.Tables["outward supply"] == null)
                        {
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                            Server.ScriptTimeout = current_timeout;
                            this.WriteToEnd(json);
                        }
                    }
                // The header sheet needs at least 3 rows, because rows 0 to 2 are read below. Two
                // or fewer rows throws "Records not found !".
                if (dt1.Rows.Count <= 2)
                    throw new Exception("Records not found !");
                if (dt1.Rows.Count > 0)
                {
                    string _err = "";
                    // Each header value that is empty adds a message. The "\\n" in the source
                    // becomes the \n escape inside the JSON string built below.
                    if (dt1.Rows[0][1].ToString() == "")
                        _err = "Please enter GSTIN before import data \\n";
                    if (dt1.Rows[1][1].ToString() == "")
                        _err += "Please enter financial year before import data \\n";
                    if (dt1.Rows[2][1].ToString() == "")
                        _err += "Please enter Period before import data \\n";
                    string gstinfrmexcel = "";
                    // Two header layouts are handled. When the first column header is "GSTIN *",
                    // the reader took the GSTIN row as column names, so the GSTIN is the second
                    // column's name, the year is in row 0 and the period is in row 1. Otherwise
                    // the GSTIN, year and period are in rows 0, 1 and 2.
                    if (dt1.Columns[0].ColumnName.ToString().Trim().ToUpper() == "GSTIN *".ToUpper())
                    {
                        gstinfrmexcel = dt1.Columns[1].ColumnName.ToString().Trim().ToUpper();
                        if (gstinfrmexcel != "" && gstinfrmexcel != gstin.ToUpper().Trim())
                            _err = "GSTIN entered in excel (" + gstinfrmexcel + ") not match with software (" + gstin.ToUpper().Trim() + ") \\n";
                        if (dt1.Rows[0][1].ToString() != "")
                        {
                            // Only the first four characters of the financial year cell are
                            // compared with the year parameter, so "2019-20" passes for year 2019.
                            // A cell shorter than four characters throws into the outer catch.
                            string finyr = dt1.Rows[0][1].ToString().Substring(0, 4);
                            if (finyr != RequestParams["year"].ToString())
                                _err += "Please enter correct financial year before import data \\n";
                        }
                        if (dt1.Rows[1][1].ToString() != "")
                        {
                            // getmonthid maps the period cell to a month id. TryParse gives 0 when
                            // it cannot parse that id or the period parameter, and any mismatch
                            // adds the period message.
                            string _mmid = getmonthid(dt1.Rows[1][1].ToString());
                            int _mmidint = 0;
                            int perinp = 0;
                            int.TryParse(_mmid, out _mmidint);
                            int.TryParse(RequestParams["period"].ToString(), out perinp);
                            if (_mmidint != perinp)
                                _err += "Please enter correct Period before import data \\n";
                        }
                    }
                    else
                    {
                        gstinfrmexcel = dt1.Rows[0][1].ToString().ToUpper().Trim();
                        if ((dt1.Rows[0][1].ToString() != "") && (dt1.Rows[0][1].ToString().ToUpper().Trim() != gstin.ToUpper().Trim()))
                        {
                            _err = "GSTIN entered in excel (" + dt1.Rows[0][1].ToString().ToUpper().Trim() + ") not match with software (" + gstin.ToUpper().Trim() + ") \\n";
                        }
                        if (dt1.Rows[1][1].ToString() != "")
                        {
                            string finyr = dt1.Rows[1][1].ToString().Substring(0, 4);
                            if (finyr != RequestParams["year"].ToString())
                                _err += "Please enter correct financial year before import data \\n";
                        }
                        if (dt1.Rows[2][1].ToString() != "")
                        {
                            string _mmid = getmonthid(dt1.Rows[2][1].ToString());
                            int _mmidint = 0;
                            int perinp = 0;
                            int.TryParse(_mmid, out _mmidint);
                            int.TryParse(RequestParams["period"].ToString(), out perinp);
                            if (_mmidint != perinp)
                                _err += "Please enter correct Period before import data \\n";
                        }
                    }
                    if (_err != "")
                    {
                        // All collected header messages go back together in one failure reply, and
                        // the timeout is restored first.
                        json = "{ \"status\":\"failed\", \"data\":\"" + _err + "\"}";
                        Server.ScriptTimeout = current_timeout;
                        this.WriteToEnd(json);
                    }
                    // Reads the summary-sheet options from column 0 labels and column 1 values in
                    // at most the first 11 header rows. The loop stops early once all three flags
                    // are true. Only the exact text "Yes" sets a flag.
                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        if (i > 10)
                            break;
                        if (isimpHSN && isimpB2CS != false && isimpECOM != false)
                            break;
                        if (dt1.Rows[i][0].ToString() == "Show HSN Summary Sheet" && dt1.Rows[i][1].ToString() == "Yes")
                            isimpHSN = true;
                        if (dt1.Rows[i][0].ToString() == "Show B2CS Summary Sheet" && dt1.Rows[i][1].ToString() == "Yes")
                            isimpB2CS = true;
                        if (dt1.Rows[i][0].ToString() == "Show Exempted Summary Sheet" && dt1.Rows[i][1].ToString() == "Yes")
                            isimpECOM = true;
                    }
                }
                // The Sheet2 table is removed and not imported.
                if (dsExcelRecords.Tables["Sheet2"] != null)
                    dsExcelRecords.Tables.Remove("Sheet2");
                // Amendment sheets are removed before import. For inward files this happens only
                // up to period 13. For outward files it happens for any period.
                if (RequestParams["supply_type"].ToString() == "in")
                {
                    if (Convert.ToInt16(RequestParams["period"].ToString()) <= 13)
                    {
                        if (dsExcelRecords.Tables["Amendment_Inward_supply"] != null)
                            dsExcelRecords.Tables.Remove("Amendment_Inward_supply");
                        if (dsExcelRecords.Tables["CRDR_Amendment"] != null)
                            dsExcelRecords.Tables.Remove("CRDR_Amendment");
                    }
                }
                else
                {
                    if (dsExcelRecords.Tables["Amendment outward supply"] != null)
                        dsExcelRecords.Tables.Remove("Amendment outward supply");
                    if (dsExcelRecords.Tables["Amendment_CRDRNOTES"] != null)
                        dsExcelRecords.Tables.Remove("Amendment_CRDRNOTES");
                }
                var clsXLobj = new Gst_XLimport.ClsXLimport(dsExcelRecords);
                clsXLobj.chkmerge = ischecked_margMerge;
                bool isClearTax = false;
                string cd = "";
                // A codelist containing "~" turns on isClearTax and sets the code to "1". Any
                // other codelist turns it on only if logoprint.txt exists under ~/BrineVik.
                // Without a codelist the flag stays false.
                if (RequestParams["codelist"] != null)
                    if (RequestParams["codelist"].ToString().Contains("~"))
                    {
                        isClearTax = true;
                        cd = "1";
                    }
                    else
                    {
                        string p = HttpContext.Current.Server.MapPath("~/BrineVik");
                        string i = "logoprint.txt";
                        string c = Path.Combine(p, i);
                        if (File.Exists(c))
                            isClearTax = true;
                        else
                            isClearTax = false;
                    }
                clsXLobj.isClearTaxCSV = isClearTax;
                clsXLobj.codelist = cd;
                // The main import receives the DataSet, the EXCEL_GST source, the summary-sheet
                // flags and isClearTax. isClearTax is also set on the object as isClearTaxCSV.
                dtErr = clsXLobj.ImportXL(codeNo.ToString(), RequestParams["year"].ToString(), RequestParams["period"].ToString(), excelFormat, RequestParams["supply_type"].ToString(), Gst_XLimport.ClsXLimport.ExecutionSource.EXCEL_GST, isaddgs_ret, isimpHSN, isimpB2CS, false, RequestParams["year"].ToString(), isClearTax, isimpECOM);
                if (isClearTax)
                {
                    // When isClearTax is on, document-issue details are also run twice against the
                    // year's database. The second call passes a named procedure and "6".
                    var connString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, Convert.ToInt32(RequestParams["year"].ToString()));
                    clsXLobj.set_docissue_details_auto(RequestParams["year"].ToString(), codeNo.ToString(), RequestParams["period"].ToString(), RequestParams["supply_type"].ToString(), Gst_XLimport.ClsXLimport.ExecutionSource.EXCEL_GST, connString);
                    clsXLobj.set_docissue_details_auto(RequestParams["year"].ToString(), codeNo.ToString(), RequestParams["period"].ToString(), RequestParams["supply_type"].ToString(), Gst_XLimport.ClsXLimport.ExecutionSource.EXCEL_GST, connString, "set_docissue_detailsAdv_auto1", "6");
                }
            }
            JsonSerializerSettings settings = new JsonSerializerSettings()
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = NullValueHandling.Include
            };
            // Clears the client's tbl_gst_importLog rows for this period in the year's database,
            // whether or not the import produced errors. A null codeNo is sent as DBNull.
            var con_excel = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, int.Parse(RequestParams["year"]));
            using (var conn = new SqlConnection(con_excel))
            {
                conn.Open();
                string dsql = "delete from tbl_gst_importLog where codeno = @codeno and period = @period";
                var cmd = new SqlCommand(dsql, conn);
                cmd.Parameters.AddWithValue("@codeno", (object)codeNo ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@period", int.Parse(RequestParams["period"]));
                cmd.ExecuteNonQuery();
                conn.Close();
            }
            // Error rows are wrapped in a DataSet so the serialized JSON is keyed by table name.
            // That JSON is saved to App_Data/responsedata_<codeNo>.txt and returned as "invalid"
            // with isimpHSN and the error count.
            if (dtErr.Rows.Count > 0)
            {
                DataSet _dsette = new DataSet();
                _dsette.Tables.Add(dtErr);
                json = JsonConvert.SerializeObject(_dsette, settings);
                string respDir = Server.MapPath("~/App_Data");
                Directory.CreateDirectory(respDir);
                File.WriteAllText(Path.Combine(respDir, "responsedata_" + codeNo + ".txt"), json);
                json = "{\"status\":\"invalid\", \"data\": " + json + ", \"isimpHSN\": " + isimpHSN.ToString().ToLower() + ", \"NoofErrors\": " + dtErr.Rows.Count.ToString() + "}";
            }
            else
            {
                // Only an import with no error rows goes on to ProcessEarlierPeriodInvoices for
                // the same client, year and period before replying "valid".
                var objiih = new ImportExportHandler(codeNo, int.Parse(RequestParams["year"]), int.Parse(RequestParams["period"]));
                objiih.ProcessEarlierPeriodInvoices();
                json = "{\"status\":\"valid\", \"isimpHSN\": " + isimpHSN.ToString().ToLower() + "}";
            }
        }
        catch (Exception ex)
        {
            // Every exception in the import, including the validation throws above, becomes a
            // "failed" reply with GstComFun's simplified message.
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
            try
            {
                // Writes the error and stack trace to xlerror.txt and appends them to the path1
                // log. The empty catch keeps a logging failure from replacing the reply.
                File.WriteAllText(Server.MapPath("xlerror.txt"), ex.Message + Environment.NewLine + ex.StackTrace.ToString());
                File.AppendAllText(path1, ex.Message + Environment.NewLine + ex.StackTrace.ToString()+ Environment.NewLine);
            }
            catch { }
        }
        // Runs after both success and catch, restoring the saved timeout and sending whichever
        // JSON was built.
        Server.ScriptTimeout = current_timeout;
        this.WriteToEnd(json);
    }
}
