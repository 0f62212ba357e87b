/*
 * Handles import and export requests for GST return data on an ASP.NET page. Each handler reads
 * request parameters, works with files and data, then puts a JSON status string in the shared json
 * field and passes it to WriteToEnd. Uploaded workbooks are saved under ~/BrineVik/excelFiles with
 * names built from codeNo, parsed into DataTables, and handed to validation or import classes;
 * their results or errors are serialized with Newtonsoft.Json. The nil-rated export copies an
 * Excel template, then writes a four-row header and one row per invoice into its sheets through
 * ExcelLib. RemoveDuplicateRow strips back-to-back repeated invoice rows from a DataSet.
 */
using System;
using System.Data;
using System.Web;
using System.IO;
using GSTRJson;
using Excel;



  public partial class BrineVik_ImportExport : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
    {
        /// <summary>
        /// Saves the uploaded workbook and reads one sheet from it: the first sheet for .xlsx, the
        /// E-Portal sheet otherwise. It validates that sheet against stored data for codeNo and
        /// year and returns the validation tables as JSON. It needs at least one uploaded file and
        /// a non-empty year parameter.
        /// </summary>
        private void processGSTEPortalDtlImport()
        {
            if (Request.Files.Count == 0)
            {
                json = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
                WriteToEnd(json);
            }

            checkMendatoryValues(new string[]{"year"});
            try
            {
                // The target folder is created on demand so that SaveAs below has a directory to
                // write to.
                string path = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
                if (!System.IO.Directory.Exists(path))
                    System.IO.Directory.CreateDirectory(path);
                string filePath = ""; ;
                // The stored extension follows the uploaded name: a name containing ".xlsx" keeps
                // .xlsx, and anything else is saved as .xls. The base name is
                // GSTEPortalDtl_{codeNo}_{year}, so uploads for the same client and year reuse one
                // file name.
                if(Request.Files[0].FileName.Contains(".xlsx"))
                   filePath = Path.Combine(path, "GSTEPortalDtl_" + codeNo.ToString() + "_" + RequestParams["year"].ToString() + ".xlsx");
                else
                   filePath = Path.Combine(path, "GSTEPortalDtl_" + codeNo.ToString() + "_" + RequestParams["year"].ToString() + ".xls");

                // Both paths are made absolute, and the base gets exactly one trailing separator,
                // so the prefix test cannot match a sibling folder such as excelFilesX. Year is
                // the only request text in the name, so any year value that resolves outside the
                // folder is rejected. Example: year 2023 gives
                // .../excelFiles/GSTEPortalDtl_{codeNo}_2023.xlsx, which starts with
                // .../excelFiles/ and passes.
                string fullBasePath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                filePath = Path.GetFullPath(filePath);
                if (!filePath.StartsWith(fullBasePath, StringComparison.OrdinalIgnoreCase))
                    throw new Exception("Invalid value for parameter [year] !");

                // The file is saved to disk first so that both readers below can reopen it by
                // path.
                Request.Files[0].SaveAs(filePath);
                ImportExportLibrary.ExcelLib xl = new ImportExportLibrary.ExcelLib();
                // The whole file is also loaded into a MemoryStream, because the .xls branch
                // parses from a stream rather than from a path.
                Byte[] bytes = System.IO.File.ReadAllBytes(filePath);
                System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes);
                DataTable dt = new DataTable();
                if (Request.Files[0].FileName.Contains(".xlsx"))
                {
                    // For .xlsx the ExcelDataReader OpenXml reader is used. Its first table is
                    // copied so that dt stays valid after the stream is closed and is detached
                    // from the reader's DataSet.
                    System.IO.FileStream stream = System.IO.File.Open(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    IExcelDataReader reader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                    dt = reader.AsDataSet().Tables[0].Copy();
                    stream.Close(); 
                }
                else
                { 
                // .xls files are parsed from the in-memory copy, taking the sheet named E-Portal;
                // the true flag is passed straight to ExcelLib.
                dt = xl.FillExcelInTable(ms, "E-Portal", true);
                    ms.Close();
                    
                }
                // A null table means the reader produced nothing usable, and it is reported as a
                // wrong-file failure.
                if (dt != null)
                {
                    DataSet  dataSet = new DataSet();
                    // A copy is added because a DataTable can belong to only one DataSet at a
                    // time.
                    dataSet.Tables.Add(dt.Copy());
                    Gst_XLimport.clsXL_import cls_xl = new Gst_XLimport.clsXL_import(dataSet);
                    // Table 0 must exist and holds the sheet errors. When more tables come back,
                    // tables 1 to 4 are renamed so the JSON keys read OnlyExcel, OnlySoft,
                    // Mismatch and Match; this step needs at least five tables whenever there is
                    // more than one.
                    DataSet dstValidate = cls_xl.ValidateXL_GSTEPortalDtl(codeNo.ToString(), RequestParams["year"].ToString());
                    dstValidate.Tables[0].TableName = "XlError";
                    if (dstValidate.Tables.Count > 1)
                    {
                        dstValidate.Tables[1].TableName = "OnlyExcel";
                        dstValidate.Tables[2].TableName = "OnlySoft";
                        dstValidate.Tables[3].TableName = "Mismatch";
                        dstValidate.Tables[4].TableName = "Match";
                    }
                    // An empty error table is dropped so that the client sees XlError only when
                    // there are errors.
                    if (dstValidate.Tables["XlError"].Rows.Count == 0)
                        dstValidate.Tables.Remove("XlError");
                    Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
                    setting.Formatting = Newtonsoft.Json.Formatting.None;
                    setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                 
                    // A DataSet serializes as an object keyed by table name, with each table as an
                    // array of row objects.
                    string data = Newtonsoft.Json.JsonConvert.SerializeObject(dstValidate, setting);
                    // Null values followed by a comma become empty strings. A null in the last
                    // column of a row is followed by a closing brace and stays null. Example:
                    // {"a":null,"b":null} becomes {"a":"","b":null}.
                    data = data.Replace(":null,", ":\"\",");

                    json = "{\"status\":\"success\", \"data\": " + data + "}";
                }
                else
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
            }
            catch (Exception e)
            {
                // Any failure raised in the try block, including the path check above, is reported
                // with its exception message as data.
                json = "{ \"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
            }
            WriteToEnd(json);
        }

        /// <summary>
        /// Records a tag against imported e-portal data by passing codeNo, year, AutoId and tagName
        /// to GSTEPortalDtlUpdateTemp. Only year goes through the mandatory check; AutoId and
        /// tagName are read directly from RequestParams.
        /// </summary>
        private void processGSTEPortalDtlUpdateTemp()
        {
            checkMendatoryValues(new string[] { "year" });
            try
            {
                Gst_XLimport.clsXL_import cls_xl = new Gst_XLimport.clsXL_import();
                cls_xl.GSTEPortalDtlUpdateTemp(codeNo.ToString(), RequestParams["year"].ToString(), RequestParams["AutoId"].ToString(),RequestParams["tagName"].ToString());
                json = "{\"status\":\"success\"}";
            }
            catch (Exception e)
            {
                // Failures from the update are reported with their exception message.
                json = "{ \"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
            }
            WriteToEnd(json);
        }

        /// <summary>
        /// Builds the nil-rated, exempted and non-GST workbook for one period. It copies a
        /// template, writes a header to each sheet, then fills invoice rows from GSTNilRatedExport.
        /// A supply_type of "in" (any case) selects the inward template and adds the Composition
        /// sheet; any other value uses the outward template.
        /// </summary>
        private void processNilRatedExport()
        {
            checkMendatoryValues(new string[] { "year" });
            try
            {
                // period must parse as an integer. It selects the month name in the header and is
                // also passed to the data query.
                int iperiod = Convert.ToInt32(RequestParams["period"].ToString());
                // The template folder is resolved relative to the current page, and the filled
                // copy goes in its Export subfolder.
                string path = HttpContext.Current.Server.MapPath("format//");

                string _ExportEFilePath = "";
                string _ExportMFilePath = "";
                // The outward template is the default; only supply_type equal to "in", ignoring
                // case, switches to the inward one.
                string fileName = "Nil_Nongst_out.xls";
                string supplytype = RequestParams["supply_type"].ToString();
                if (supplytype.ToLower() == "in") fileName = "Nil_Nongst_In.xls";
                _ExportEFilePath = path + "Export//";

                // The folders are created so that File.Copy has a target. The template file itself
                // must already exist, or Copy throws and the failure is reported.
                if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);
                if (!System.IO.Directory.Exists(_ExportEFilePath)) System.IO.Directory.CreateDirectory(_ExportEFilePath);

                _ExportMFilePath = path + fileName;
                _ExportEFilePath = _ExportEFilePath + fileName;

                ImportExportLibrary.ExcelLib xl = new ImportExportLibrary.ExcelLib();
                // The template is copied over any earlier export. Each request therefore starts
                // from a blank template, and the template file itself is only read.
                System.IO.File.Copy(_ExportMFilePath, _ExportEFilePath, true);
                Gst_XLimport.clsXL_import cls_xl = new Gst_XLimport.clsXL_import();
                DataSet ds = cls_xl.GSTNilRatedExport(codeNo.ToString(), RequestParams["year"].ToString(), RequestParams["supply_type"].ToString(), iperiod);

                EvraNia.Coffice cmp = new EvraNia.Coffice();
                // The client name and GSTIN come from the client-detail row for codeNo.
                DataRow dr = cmp.GetClientDetailDro("Name", codeNo, 0);
                // The header is a one-column table with four rows in this order: GSTIN, client
                // name, month name, financial year.
                DataTable hdr = new DataTable();
                hdr.Columns.Add(new DataColumn("Data"));
                DataRow dr2 = hdr.NewRow();
                dr2["Data"] = dr["GSTIN"].ToString();
                hdr.Rows.Add(dr2);
                dr2 = hdr.NewRow();
                dr2["Data"] = dr["Name"].ToString();
                hdr.Rows.Add(dr2);
                dr2 = hdr.NewRow();
                dr2["Data"] = getmonthname(iperiod);
                hdr.Rows.Add(dr2);
                dr2 = hdr.NewRow();
                // The financial-year row stays empty when year is missing. Example: year 2023
                // gives "2023-24", because (2023+1).ToString() is "2024" and Substring(2, 2) takes
                // "24". Convert.ToInt16 limits year to the Int16 range.
                if (!string.IsNullOrEmpty(RequestParams["year"]))
                {
                    int yr = Convert.ToInt16(RequestParams["year"]);
                    dr2["Data"] = yr.ToString() + "-" + (yr + 1).ToString().Substring(2, 2);
                }
                hdr.Rows.Add(dr2);

                // The same header table is written to each sheet with offsets 0 and 1. Composition
                // exists only for inward supply, so it is written only when supply_type is "in".
                xl.FillTableInExcel(_ExportEFilePath, hdr, "Nil Rated", 0, 1);
                xl.FillTableInExcel(_ExportEFilePath, hdr, "Exempted", 0, 1);
                xl.FillTableInExcel(_ExportEFilePath, hdr, "Non GST", 0, 1);
                if (supplytype.ToLower() == "in") xl.FillTableInExcel(_ExportEFilePath, hdr, "Composition", 0, 1);
                // An empty DataSet is reported as failed, even though the headers have already
                // been written to the exported file.
                if (ds.Tables.Count > 0)
                {
                    if (supplytype.ToLower() == "in")
                    {
                        // Inward composition rows are selected by ctype rather than by itemtype.
                        // The empty itemType here is the marker that fillNillXL_In recognises
                        // together with the Composition sheet name.
                        fillNillXL_In(ds, "", "Composition", xl, _ExportEFilePath);
                        fillNillXL_In(ds, "Nil Rated", "Nil Rated", xl, _ExportEFilePath);
                        fillNillXL_In(ds, "Exempted", "Exempted", xl, _ExportEFilePath);
                        fillNillXL_In(ds, "Non-Gst", "Non GST", xl, _ExportEFilePath);
                    }
                    else if (supplytype.ToLower() == "out")
                    {
                        fillNillXL_out(ds, "Nil Rated", "Nil Rated", xl, _ExportEFilePath);
                        fillNillXL_out(ds, "Exempted", "Exempted", xl, _ExportEFilePath);
                        fillNillXL_out(ds, "Non-Gst", "Non GST", xl, _ExportEFilePath);
                    }

                    // Success is set whenever the DataSet has a table. This includes a supply_type
                    // that is neither in nor out, where only the headers were written.
                    json = "{\"status\":\"success\"}";
                }
                else
                    json = "{ \"status\":\"failed\", \"data\":\"failed\"}";
            }

            catch (Exception e)
            {
                json = "{ \"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
            }
            WriteToEnd(json);
        }
        /// <summary>
        /// Writes one sheet of the outward export. Rows of table 0 with the given itemtype are
        /// grouped by invid into one line per invoice, numbered from 1, and written with offsets 6
        /// and 0. Nothing is written when no row matches.
        /// </summary>
        private void fillNillXL_out(DataSet ds, string itemType, string sheetName, ImportExportLibrary.ExcelLib xl, string ExportEFilePath)
        {
            // The filter is set on the shared DefaultView of table 0. Each call sets its own
            // filter before reading, so one call does not depend on the filter left by another.
            DataView dv = ds.Tables[0].DefaultView;
            dv.RowFilter = string.Format("[itemtype] = '{0}'", itemType);
            if (dv.Count > 0)
            {
                DataTable dt = new DataTable();
                dt.Columns.Add(new DataColumn("SrNo"));
                dt.Columns.Add(new DataColumn("ctin"));
                dt.Columns.Add(new DataColumn("cname"));
                dt.Columns.Add(new DataColumn("inum"));
                dt.Columns.Add(new DataColumn("idt"));
                dt.Columns.Add(new DataColumn("state_name"));
                dt.Columns.Add(new DataColumn("desc"));
                dt.Columns.Add(new DataColumn("txval", typeof(double)));
                dt.Columns.Add(new DataColumn("category"));

                // ToTable(true, "invid") gives the distinct invoice ids in view order, so each
                // invoice produces exactly one output row.
                DataTable dtUni = dv.ToTable(true, "invid");
                int srno = 0;
                for (int i = 0; i < dtUni.Rows.Count; i++)
                {
                    srno = srno + 1;
                    string stRowFilter = string.Format("[invid] = '{0}'", dtUni.Rows[i]["invid"].ToString()); ;
                    // The filtered view is copied to a table and searched for this invoice. The
                    // first matching row supplies the party, invoice, date, state and category
                    // fields.
                    DataRow[] drUni = dv.ToTable().Select(stRowFilter);
                    DataRow dr = dt.NewRow();
                    dr["SrNo"] = srno.ToString();
                    dr["ctin"] = drUni[0]["ctin"];
                    dr["cname"] = drUni[0]["cname"];
                    dr["inum"] = drUni[0]["inum"];
                    dr["idt"] = drUni[0]["idt"];
                    dr["state_name"] = drUni[0]["state_name"];
                    dr["desc"] = drUni[0]["desc"];
                    dr["txval"] = Convert.ToDouble(drUni[0]["txval"]);
                    // "INTRA" is tested first because it also contains "INTR". A value containing
                    // INTR but not INTRA gives Inter State, and a value with neither leaves the
                    // cell empty.
                    if (drUni[0]["category"].ToString().Contains("INTRA"))
                        dr["category"] = "Intra State";
                    else if (drUni[0]["category"].ToString().Contains("INTR"))
                        dr["category"] = "Inter State";
                    // The remaining rows of the same invoice add their txval and append non-blank
                    // descriptions with ", "; a blank first description is replaced by the next
                    // non-blank one. Example: rows (Rice, 100), (blank, 50) and (Salt, 25) give
                    // desc "Rice, Salt" and txval 175.
                    for (int j = 1; j < drUni.Length; j++)
                    {
                        if (drUni[j]["desc"].ToString().Trim() != "" && dr["desc"].ToString().Trim() != "")
                            dr["desc"] = dr["desc"].ToString() + ", " + drUni[j]["desc"];
                        else if (drUni[j]["desc"].ToString().Trim() != "")
                            dr["desc"] = drUni[j]["desc"];
                        dr["txval"] = Convert.ToDouble(dr["txval"]) + Convert.ToDouble(drUni[j]["txval"]);
                    }
                    dt.Rows.Add(dr);
                }
                xl.FillTableInExcel(ExportEFilePath, dt, sheetName, 6, 0);
            }
        }

        /// <summary>
        /// Uses the same grouping as fillNillXL_out but with inward filters. An empty itemType with
        /// the Composition sheet selects rows whose ctype is Composition. Every other call selects
        /// the given itemtype and excludes Composition rows, so no row is written to both the
        /// Composition sheet and an itemtype sheet.
        /// </summary>
        private void fillNillXL_In(DataSet ds, string itemType, string sheetName, ImportExportLibrary.ExcelLib xl, string ExportEFilePath)
        {
            DataView dv = ds.Tables[0].DefaultView; 
            if (itemType == "" && sheetName == "Composition")
                dv.RowFilter = string.Format("[ctype] = 'Composition'");
            else
                dv.RowFilter = string.Format("[itemtype] = '{0}' and [ctype] <> 'Composition'", itemType);
            if (dv.Count > 0)
            {
                DataTable dt = new DataTable();
                dt.Columns.Add(new DataColumn("SrNo"));
                dt.Columns.Add(new DataColumn("ctin"));
                dt.Columns.Add(new DataColumn("cname"));
                dt.Columns.Add(new DataColumn("inum"));
                dt.Columns.Add(new DataColumn("idt"));
                dt.Columns.Add(new DataColumn("state_name"));
                dt.Columns.Add(new DataColumn("desc"));
                dt.Columns.Add(new DataColumn("txval", typeof(double)));
                dt.Columns.Add(new DataColumn("category"));

                DataTable dtUni = dv.ToTable(true, "invid");
                int srno = 0;
                for (int i = 0; i < dtUni.Rows.Count; i++)
                {
                    srno = srno + 1;
                    string stRowFilter = string.Format("[invid] = '{0}'", dtUni.Rows[i]["invid"].ToString()); ;
                    DataRow[] drUni = dv.ToTable().Select(stRowFilter);
                    DataRow dr = dt.NewRow();
                    dr["SrNo"] = srno.ToString();
                    dr["ctin"] = drUni[0]["ctin"];
                    dr["cname"] = drUni[0]["cname"];
                    dr["inum"] = drUni[0]["inum"];
                    dr["idt"] = drUni[0]["idt"];
                    dr["state_name"] = drUni[0]["state_name"];
                    dr["desc"] = drUni[0]["desc"];
                    dr["txval"] = Convert.ToDouble(drUni[0]["txval"]);
                    if (drUni[0]["category"].ToString().Contains("INTRA"))
                        dr["category"] = "Intra State";
                    else if (drUni[0]["category"].ToString().Contains("INTR"))
                        dr["category"] = "Inter State";
                    // Descriptions are merged and txval summed by the same rules as in the outward
                    // sheet.
                    for (int j = 1; j < drUni.Length; j++)
                    {
                        if (drUni[j]["desc"].ToString().Trim() != "" && dr["desc"].ToString().Trim()!="")
                            dr["desc"] = dr["desc"].ToString() + ", " + drUni[j]["desc"];
                        else  if (drUni[j]["desc"].ToString().Trim() != "" )
                            dr["desc"] =   drUni[j]["desc"];
                        dr["txval"]=Convert.ToDouble(dr["txval"])+Convert.ToDouble(drUni[j]["txval"]);
                    }
                    dt.Rows.Add(dr);  
                }
                xl.FillTableInExcel(ExportEFilePath, dt, sheetName, 6, 0);
            }
        }

        /// <summary>
        /// Maps 1 to 12 to English month names. Any other period yields an empty string, which is
        /// then written as the header's month row.
        /// </summary>
        private string getmonthname( int iperiod)
        {
            string stmonth = ""; 
            switch (iperiod.ToString())
            {
                case "1":
                    stmonth = "January";
                    break;
                case "2":
                    stmonth = "February";
                    break;
                case "3":
                    stmonth = "March";
                    break;
                case "4":
                    stmonth = "April";
                    break;
                case "5":
                    stmonth = "May";
                    break;
                case "6":
                    stmonth = "June";
                    break;
                case "7":
                    stmonth = "July";
                    break;
                case "8":
                    stmonth = "August";
                    break;
                case "9":
                    stmonth = "September";
                    break;
                case "10":
                    stmonth = "October";
                    break;
                case "11":
                    stmonth = "November";
                    break;
                case "12":
                    stmonth = "December";
                    break;

            }
            return stmonth;

        }

        /// <summary>
        /// For each listed parameter that is null or empty, a failed JSON naming that parameter is
        /// set and passed to WriteToEnd.
        /// </summary>
        private void checkMendatoryValues(params string[] List)
        {
            // Check mandatory Values passed in method call 
            foreach (string per in List)
                if (string.IsNullOrEmpty(RequestParams[per]))
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url. Required parameter [" + per + "] is missing !\"}";
                    WriteToEnd(json);
                }
        }


        //========Import GSTR7= ========//
        private void excelImportV2()
        {
            // Imports a GSTR-7, GSTR-8 or e-way bill workbook. ft picks the sheet list and the
            // importer; impt picks the accepted file type (GST needs .xlsm, SOFT needs .xls). year
            // and period are passed to the importer. The result is success, an invalid status with
            // the importer's error table, or failed with an exception message.
            GC.Collect();
            try
            {
                string _ft = RequestParams["ft"].ToString();
                string _impt = RequestParams["impt"].ToString();
                int _Year = Convert.ToInt32(RequestParams["year"]);
                string _period = RequestParams["period"].ToString();
                string fileName = "";
                string _ExportEFilePath = "";
                DataSet ds = new DataSet();
                DataTable tblError = new DataTable();

                _ExportEFilePath = Path.Combine(Server.MapPath("~/BrineVik/excelFiles"));
                if (!Directory.Exists(_ExportEFilePath))
                    Directory.CreateDirectory(_ExportEFilePath);

                //**** Validate & save file ****//
                if (Request.Files.Count == 0) throw new Exception("No file(s) received to import !");
                // The uploaded name is lower-cased so that the extension checks below ignore case.
                fileName = Request.Files[0].FileName.ToLower().ToString();

                // The saved name is Imp_EX_{codeNo} with the extension chosen by impt, so each
                // client has a single upload file per extension.
                if ((_impt == "GST") && !fileName.Contains(".xlsm")) throw new Exception("Please choose correct excel file for import. Choose .xlsm file. !");
                else if ((_impt == "GST") && fileName.Contains(".xlsm"))
                    _ExportEFilePath = Path.Combine(_ExportEFilePath, "Imp_EX_" + codeNo.ToString() + ".xlsm");
                else if ((_impt == "SOFT") && !fileName.Contains(".xls")) throw new Exception("Please choose correct excel file for import. Choose .xls file. !");
                else if ((_impt == "SOFT") && fileName.Contains(".xls"))
                    _ExportEFilePath = Path.Combine(_ExportEFilePath, "Imp_EX_" + codeNo.ToString() + ".xls");

                // Any earlier upload is deleted before the new one is saved under the same name.
                if (System.IO.File.Exists(_ExportEFilePath)) System.IO.File.Delete(_ExportEFilePath);
                Request.Files[0].SaveAs(_ExportEFilePath);

                //***********//
                System.IO.File.AppendAllText(path1, "step : 1 Start " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + Environment.NewLine);
                // The NativeExcel assembly file is fetched by getNativeExcel2 when it is absent.
                // The second check turns a file that is still missing into a failed response.
                if (!System.IO.File.Exists(Server.MapPath("~/NativeExcel2.d__"))) getNativeExcel2();
                if (!System.IO.File.Exists(Server.MapPath("~/NativeExcel2.d__"))) throw new Exception("NativeExcel2.d__ file not found !");
                // The assembly is loaded at runtime and every member is reached by reflection.
                // Type, method and property names must match exactly, or the lookups return null
                // and the following calls throw.
                System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(Server.MapPath("~/NativeExcel2.d__"));
                Type factory = assembly.GetType("NativeExcel.Factory");
                // GetUninitializedObject creates the Factory instance without running any
                // constructor, and OpenWorkbook is then invoked on that instance.
                object factoryInstance = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(factory);

                //**** Sheet Name by Data ****//
                string[] sheetNames = new string[] { };
                // ft decides which sheets are read: 7 reads "3 TDS" and "4 Amend", 8 reads three
                // sheets, and EWB reads "eWayBill". Any other ft leaves the list empty and runs no
                // importer, so tblError stays empty and success is reported.
                if (_ft == "7")
                    sheetNames = new string[] { "3 TDS", "4 Amend" };
                else if (_ft == "8")
                    sheetNames = new string[] { "234234", "3 TCS", "4 Amend" };
                else if (_ft == "EWB")
                    sheetNames = new string[] { "eWayBill" };

                // The reflection chain is Factory.OpenWorkbook(path), then Worksheets, then the
                // by-name indexer get_Item, then UsedRange, then GetDataTable(true, false). Each
                // step is resolved from the runtime type of the previous result.
                var openWorkbookMethodInfo = factory.GetMethod("OpenWorkbook", new Type[] { typeof(string) });
                var workbook = openWorkbookMethodInfo.Invoke(factoryInstance, new object[] { _ExportEFilePath });
                var workbookType = workbook.GetType();
                var workbookWorksheetsProperty = workbookType.GetProperty("Worksheets").GetValue(workbook, null);
                var workbookWorksheetsType = workbookWorksheetsProperty.GetType();
                var worksheetsGetItemMethod = workbookWorksheetsType.GetMethod("get_Item", new Type[] { typeof(string) });
                // j counts only the tables actually added, so the rename below targets the table
                // just added even after a sheet has been skipped.
                int j = 0;
                for (int shtName = 0; shtName < sheetNames.Length; shtName++)
                {
                    // A sheet that is missing or fails to read is skipped silently, and only its
                    // log lines are written. Example: for ft 8, if the first sheet cannot be read,
                    // tables 0 and 1 are "3 TCS" and "4 Amend".
                    try
                    {
                        // The start and end of each sheet are appended to the log file path1 with
                        // a timestamp.
                        System.IO.File.AppendAllText(path1, "step : 2." + shtName + " Start " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + Environment.NewLine);
                        var sht = sheetNames[shtName].ToString();
                        var worksheetsGetItemResult = worksheetsGetItemMethod.Invoke(workbookWorksheetsProperty, new object[] { sht });
                        var worksheetResultType = worksheetsGetItemResult.GetType();
                        var worksheetResultUsedRangeProperty = worksheetResultType.GetProperty("UsedRange").GetValue(worksheetsGetItemResult, null);
                        var worksheetUsedRangeResultType = worksheetResultUsedRangeProperty.GetType();
                        var worksheetUsedRangeResultGetDataTableMethod = worksheetUsedRangeResultType.GetMethod("GetDataTable", new Type[] { typeof(bool), typeof(bool) });
                        var worksheetUsedRangeResultGetDataTableResult = worksheetUsedRangeResultGetDataTableMethod.Invoke(worksheetResultUsedRangeProperty, new object[] { true, false });
                        var shtDataTable = (System.Data.DataTable)worksheetUsedRangeResultGetDataTableResult;
                        // Each sheet becomes a table named after its sheet, so the importers can
                        // find data by sheet name.
                        ds.Tables.Add(shtDataTable);
                        ds.Tables[j].TableName = sht;
                        j = j + 1;
                    }
                    catch (Exception) {
                    }
                    System.IO.File.AppendAllText(path1, "step : 2." + shtName + " end " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + Environment.NewLine);
                }
                System.IO.File.AppendAllText(path1, "step : 3. Start " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + Environment.NewLine);
                //***********//

                string gstin = ""; EvraNia.Coffice cmp = new EvraNia.Coffice();
                // The GSTIN is looked up from the client details for codeNo and passed to the
                // importer.
                DataRow dr = cmp.GetClientDetailDro("Name", codeNo.ToString(), 0);
                gstin = dr["GSTIN"].ToString();

                //**** *****//
                if (_ft == "7")    //GSTR7
                {
                    // Every importer gets the same inputs: client code, GSTIN, the sheet DataSet,
                    // impt, year and period. Process runs the import and leaves any errors in
                    // tblError.
                    GstReporting.GSTR7Import.Import gstr7 = new GstReporting.GSTR7Import.Import();
                    gstr7.codeno = codeNo;
                    gstr7.GSTIN = gstin;
                    gstr7.Contant_ds = ds;
                    gstr7._impt = _impt;
                    gstr7.Year = _Year;
                    gstr7.period = _period;
                    gstr7.Process();
                    // A copy is taken so that the error table can later be added to a new DataSet,
                    // since a table cannot belong to two DataSets.
                    tblError = gstr7.tblError.Copy();
                }
                else if (_ft == "8")   //GSTR8
                {
                    GstReporting.GSTR8Import.Import gstr8 = new GstReporting.GSTR8Import.Import();
                    gstr8.codeno = codeNo;
                    gstr8.GSTIN = gstin;
                    gstr8.Contant_ds = ds;
                    gstr8._impt = _impt;
                    gstr8.Year = _Year;
                    gstr8.period = _period;
                    gstr8.Process();
                    tblError = gstr8.tblError.Copy();
                }
                else if (_ft == "EWB")
                {
                    GstReporting.GSTREWBImport.Import eway = new GstReporting.GSTREWBImport.Import();
                    eway.codeno = codeNo;
                    eway.GSTIN = gstin;
                    eway.Contant_ds = ds;
                    eway._impt = _impt;
                    eway.Year = _Year;
                    eway.period = _period;
                    // The e-way bill importer has mapRowColumn called before Process.
                    eway.mapRowColumn();
                    eway.Process();
                    tblError = eway.tblError.Copy();
                }
                //***********//

                if (tblError.Rows.Count == 0)
                    json = "{ \"status\":\"success\"}";
                else
                {
                    // Errors are sent back under status invalid, serialized as a DataSet holding
                    // the single error table.
                    Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
                    setting.Formatting = Newtonsoft.Json.Formatting.None;
                    setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                    DataSet dsNew = new DataSet();
                    dsNew.Tables.Add(tblError);
                    string data = Newtonsoft.Json.JsonConvert.SerializeObject(dsNew, setting);

                    json = "{\"status\":\"invalid\", \"data\": " + data + "}";
                }

            }
            catch (Exception ex)
            {
                json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            }
            WriteToEnd(json);
        }

        /// <summary>
        /// Removes back-to-back repeated rows within each table of the DataSet. Two adjacent rows
        /// count as repeats when ctin, inum, idtstr, val, pos_str, state_cd_str and txval all match
        /// as text. For each such pair, every row in that table with the same ctin and inum is then
        /// removed, not only the extra copy. The DataSet is changed in place and returned, and a
        /// null argument is returned as null.
        /// </summary>
        private DataSet RemoveDuplicateRow(DataSet dataSale)
        {
            string ctin = "", inum = "", cname = "", inumdt = "", val = "", pos = "", stCd = "", famt = "";
            int j = 0;
            string stFind = "",
                    filePath = Server.MapPath("log.txt");
            DataRow dr;
            System.IO.File.WriteAllText(filePath, "Start " + Environment.NewLine);
            for (int i = 0; dataSale != null && i < dataSale.Tables.Count; i++)
            {
                if (dataSale.Tables[i].Rows.Count > 0)
                {
                    stFind = "";
                    for (j = 0; j < dataSale.Tables[i].Rows.Count; j++)
                    {
                        dr = dataSale.Tables[i].Rows[j];
                        ctin = dr["ctin"].ToString();
                        inum = dr["inum"].ToString();
                        cname = dr["cname"].ToString();
                        inumdt = dr["idtstr"].ToString();
                        val = dr["val"].ToString();
                        pos = dr["pos_str"].ToString();
                        stCd = dr["state_cd_str"].ToString();
                        famt = dr["txval"].ToString();
                        // Only neighbours are compared, so repeats separated by another row are
                        // not found. After a match, j is advanced one extra step so the second row
                        // of the pair is not compared again.
                        if (j < dataSale.Tables[i].Rows.Count - 1 && ctin == dataSale.Tables[i].Rows[j + 1]["ctin"].ToString()
                            && inum == dataSale.Tables[i].Rows[j + 1]["inum"].ToString()
                            && inumdt == dataSale.Tables[i].Rows[j + 1]["idtstr"].ToString() && val == dataSale.Tables[i].Rows[j + 1]["val"].ToString()
                            && pos == dataSale.Tables[i].Rows[j + 1]["pos_str"].ToString() && stCd == dataSale.Tables[i].Rows[j + 1]["state_cd_str"].ToString()
                            && famt == dataSale.Tables[i].Rows[j + 1]["txval"].ToString())
                        {
                            if (stFind.Trim() != "")
                            {
                                // Matches are collected as ctin*inum pairs joined by "~". Example:
                                // rows A/1, A/1, B/2 give stFind "A*1".
                                stFind = stFind + "~" + ctin + "*" + inum;
                            }
                            else
                                stFind = ctin + "*" + inum;
                            j++;
                        }
                    }

                    System.IO.File.AppendAllText(filePath, "Table = " + i.ToString() + Environment.NewLine);
                    System.IO.File.AppendAllText(filePath, stFind + Environment.NewLine);
                    if (stFind != "")
                    {
                        String[] row = stFind.Split('~');

                        for (int j1 = 0; j1 < row.Length; j1++)
                        {
                            // Rows are scanned from the end so that RemoveAt does not shift rows
                            // not yet checked. Continuing the example, both A/1 rows are removed
                            // and only B/2 remains.
                            for (j = dataSale.Tables[i].Rows.Count - 1; j >= 0; j--)
                            {
                                String[] col = row[j1].Split('*');
                                if (dataSale.Tables[i].Rows[j]["ctin"].ToString() == col[0].ToString()
                                    && dataSale.Tables[i].Rows[j]["inum"].ToString() == col[1].ToString())
                                    dataSale.Tables[i].Rows.RemoveAt(j);
                            }
                        }
                    }
                }
            }
            return dataSale;
        }
    }
