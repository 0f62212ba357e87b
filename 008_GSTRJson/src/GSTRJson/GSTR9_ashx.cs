/*
 * Runs one annual-return operation per request, chosen by the integer execution type passed to the
 * constructor, for the record given by year and code number. Query values arrive in the name-value
 * collection, and several branches also read a JSON or plain-text body from the request stream.
 * Most branches hand the work to the GSTR9 instance built in the constructor, wrap its output in a
 * JSON envelope with a status field, and write that as the entire response before ending it. A few
 * branches build SQL text here, formatting numbers with SqlNum and quoting strings with SqlStr.
 * contxt must be assigned before PageLoad for every branch that reads it.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Excel;
using GSTExtLib;
using EvraNia;
using EvraNia.CommFunctions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GSTRJson
{
    /// <summary>
    /// Holds the state for one request. It is constructed with the year, code number, query values,
    /// execution type and database id, and PageLoad is then called once.
    /// </summary>
    public class GSTR9_ashx : GSTR
    {
        /// <summary>
        /// Opened for the given database id and numeric year. Cases 20 and 48 replace it with a
        /// connection built from a different software id and year 0.
        /// </summary>
        dataConnSQL dcn;
        /// <summary>
        /// Built from the same database id and year as the connection. Cases 20 and 48 replace it
        /// with an instance for year 2021 and an empty code number.
        /// </summary>
        GSTR9 _gstr9;
        /// <summary>
        /// Filled only by cases 1, 10 and 34, where it is serialized straight back into the
        /// response.
        /// </summary>
        DataSet DsGSTR;
        int DbId;
        string Year;
        string sCodeNo;
        /// <summary>
        /// Selects the switch branch in PageLoad; a value with no matching case does nothing.
        /// </summary>
        int eXeType;
        /// <summary>
        /// Public and assigned by the caller. ReadnGetPostString and many branches read the request
        /// and write the response through it, while the rest use HttpContext.Current.
        /// </summary>
        public HttpContext contxt;
        /// <summary>
        /// The initial empty collection is replaced by the constructor's argument.
        /// </summary>
        NameValueCollection _nC = new NameValueCollection();

        /// <summary>
        /// Year must be numeric text. Convert.ToInt32 throws FormatException otherwise, so no
        /// instance is created.
        /// </summary>
        public GSTR9_ashx(string _Year, string _sCodeNo, NameValueCollection nC, int _eXeType,int _DbId)
        {
            Year = _Year;
            sCodeNo = _sCodeNo;
            _nC = nC;
            eXeType = _eXeType;
            dcn = new dataConnSQL(_DbId, Convert.ToInt32(Year));
            _gstr9 = new GSTR9(_DbId, Convert.ToInt32(Year), sCodeNo);
            DbId = _DbId;
        }

        /// <summary>
        /// Filled through the out parameter of isAnyModificationChangesV2. When it has entries,
        /// case 1/10/34 adds its keys to the response envelope.
        /// </summary>
        NameValueCollection nCJson = new NameValueCollection();

        /// <summary>
        /// Output buffer shared by the branches; each branch that responds assigns it before
        /// writing.
        /// </summary>
        string json = "";
        /// <summary>
        /// Every branch that writes a body calls Response.End. In classic ASP.NET that stops the
        /// request by raising ThreadAbortException, so nothing after that call runs. Branches
        /// without a write return an empty response.
        /// </summary>
        public void PageLoad()
        {
            switch (eXeType)
            {
                case 1: case 10: case 34:
                    // recalc defaults to 1 when it is absent. "0" yields 0, which skips the access
                    // log below. Non-numeric text throws.
                    int Recalc = _nC["recalc"]!=null?Convert.ToInt32(_nC["recalc"]):1;
                    // Type 1 loads the GSTR9 details with the recalc flag, type 34 loads the 4X
                    // details, and type 10 loads the 9A details.
                    if (eXeType == 1)
                    {
                        DsGSTR = _gstr9.GetDetailsGSTR9(Recalc);
                    }
                    else if (eXeType==34)
                    {
                        DsGSTR = _gstr9.GetDetailsGSTR4X();
                        // For type 34 with no gapitype, the modification check runs here with
                        // "4X". When gapitype is present, the check further down runs with that
                        // value instead, so each request checks at most once.
                        if (_nC["gapitype"]==null)
                        {
                         _gstr9.isAnyModificationChangesV2("4X",out nCJson);
                        }
                    }
                    else
                    {
                        DsGSTR = _gstr9.GetDetailsGSTR9A();
                    }


                    if (_nC["gapitype"] != null)
                    {
                        _gstr9.isAnyModificationChangesV2(_nC["gapitype"], out nCJson);

                    }
                    json = _gstr9.Ds2Json(DsGSTR);
                    if (nCJson != null && nCJson.Count > 0)
                    {
                        // NoOfRecModified is inserted without quotes, so it has to be numeric text
                        // to keep the JSON valid. The date fields are wrapped in quotes as they
                        // stand. gapitype goes through JsonConvert.ToString, which quotes and
                        // escapes it, and an absent value becomes "".
                        json = "{\"status\":\"success\", \"NoOfRecModified\":" + nCJson["NoOfRecModified"] + ",\"Date2Show\":\"" + nCJson["Date2Show"] + "\",\"serverdowndate\":\"" + nCJson["serverdowndate"] + "\",\"serverdowndate2\":\"" + nCJson["serverdowndate2"] + "\",\"serverdowndate4\":\"" + nCJson["serverdowndate4"] + "\",\"gapitype\":" + JsonConvert.ToString(_nC["gapitype"] ?? "") + ",\"data\":" + json + "}";
                    }
                    else
                    {
                        json = "{\"status\":\"success\", \"data\":" + json+ "}";
                    }

                    // The access log is written only when recalc is 1, including when recalc is
                    // missing and defaults to 1.
                    if (Recalc == 1)
                    {
                        EvraNia.UserPermission.AddCodeAccessLog(13, 16, sCodeNo);
                    }
                    // Clear discards anything already buffered, so the JSON is the whole body.
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.Write(json);
                    HttpContext.Current.Response.End();
                    break;
                case 2:
                    // Passes the raw query values through; the returned string is written back
                    // unchanged.
                    string strLogOut = _gstr9.SaveUpdateRow(_nC["ColName"], _nC["ColValue"],_nC["mst_id"],_nC["RowSrNo"],_nC["rInfo"], _nC["FormType"],_nC["AvblSources"]);
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.Write(strLogOut);
                    HttpContext.Current.Response.End();
                    break;
                case 3:
                    int Recalc1 = _nC["recalc"] != null ? Convert.ToInt32(_nC["recalc"]) : 1;
                    // Uses the string-returning LoadAnnexure overload. The access log below is
                    // written unconditionally in this branch.
                    json = _gstr9.LoadAnnexure(sCodeNo, _nC["mst_id"], _nC["RowSrNo"], _nC["rInfo"], _nC["FormType"]);
                    EvraNia.UserPermission.AddCodeAccessLog(13, 16, sCodeNo);
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.Write(json);
                    HttpContext.Current.Response.End();
                    break;
                case 4: case 45:
                    // Reads the raw body without URL decoding, unlike ReadnGetPostString. The
                    // execution type is copied onto the GSTR9 instance before the save, and no
                    // response body is written.
                    string retrunjson = new StreamReader(HttpContext.Current.Request.InputStream).ReadToEnd();
                    _gstr9.exeType = eXeType;
                    _gstr9.SaveGstr9Json(_nC["gapitype"], retrunjson);
                    json = _gstr9.ReadJsonGstr9(_nC["gapitype"]);
                    break;
                case 5:
                    // Strips the action suffix to get the form name. For example "9ACOMPARE"
                    // becomes "9A", "4XGETSUM" becomes "4X" and "9RECORDS" becomes "9". gapitype
                    // must be present, because Replace on null throws.
                    string _flName = _nC["gapitype"].Replace("CALRCDS", "").Replace("RECORDS", "").Replace("COMPARE", "").Replace("GETSUM", "");
                    // Both 4XGETSUM and 4XCOMPARE reach Show4XDataComparision. MapPath("../")
                    // passes the physical folder one level above the current request path.
                    if (_flName == "4X" && _nC["gapitype"] == "4XGETSUM")
                    {
                        json = _gstr9.Show4XDataComparision(_flName, HttpContext.Current.Server.MapPath("../"));
                    }
                    else if (_nC["gapitype"] == "4XCOMPARE")
                    {
                        json = _gstr9.Show4XDataComparision(_flName, HttpContext.Current.Server.MapPath("../"));
                    }
                    else if (_nC["gapitype"] == "9COMPARE" || _nC["gapitype"] == "9ACOMPARE")
                    {
                        // Only the 9 and 9A compare types pass ShowResults.
                        json = _gstr9.ShowAllCompareJson(_flName, HttpContext.Current.Server.MapPath("../"), _nC["ShowResults"]);
                    }
                    else
                    {
                        // Every other gapitype, such as the CALRCDS, RECORDS or GETSUM variants of
                        // 9 and 9A, goes to the general comparison.
                        json = _gstr9.CompareGSTR9Json(_flName, _nC["gapitype"], HttpContext.Current.Server.MapPath("../"));
                    }
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.Write(json);
                    HttpContext.Current.Response.End();
                    break;
                case 6:
                    // "ALL" copies every row, and 4XCOMPARE has its own copy routine. Any other
                    // mst_id must be an integer, or Convert throws.
                    if (_nC["mst_id"] == "ALL")
                    {
                        if (_nC["gapitype"] == "4XCOMPARE")
                        {
                            _gstr9.Copy4XGstnDataToSoftware();
                        }
                        else
                        {
                            _gstr9.CopyGstnDataToSoftwareAll(_nC["gapitype"]);
                        }
                    }
                    else {
                        int mst_id = Convert.ToInt32(_nC["mst_id"]);
                        _gstr9.CopyGstnDataToSoftware(mst_id, _nC["gapitype"]);
                    }
                    break;
                case 7:
                    string json2 = "";
                    // "9" is compared case-sensitively, while 9a and 4x are compared in lower
                    // case. FormType must be present, because a null value fails the first test
                    // and then throws at ToLower. If no form matches, json2 stays empty.
                    if (_nC["FormType"]=="9")
                    {
                        // The details are loaded on the same instance before generation, and the
                        // returned DataSet is discarded. Keep this order so generation runs after
                        // the load.
                        _gstr9.GetDetailsGSTR9(1);
                        json2 = _gstr9.GenerateGSTR9(sCodeNo);
                    }
                    else if (_nC["FormType"].ToLower() == "9a")
                    {
                        _gstr9.GetDetailsGSTR9A();
                        json2 = _gstr9.GenerateGSTR9A(sCodeNo);
                    }
                    else if (_nC["FormType"].ToLower() == "4x")
                    {
                        _gstr9.GetDetailsGSTR4X();
                        json2 = _gstr9.GenerateGSTR4X(sCodeNo);
                    }

                    //store data in file and save value in session
                    if (_nC["isUpload"] == "2")
                    {
                        // With isUpload "2", the session holds the path of a new unique temp file
                        // containing the content, instead of the content itself.
                        var fileName = Path.GetTempFileName();
                        File.WriteAllText(fileName, json2);
                        HttpContext.Current.Session["DocContent"] = fileName;
                    }
                    else {
                        HttpContext.Current.Session["DocContent"] = json2;
                    }

                    string json3 = json2;
                    // If generation filled dtJsonError2Show, the error table is returned with
                    // status Failed. Otherwise the generated JSON is returned as data. The session
                    // is set either way.
                    if (_gstr9.dtJsonError2Show.Rows.Count > 0)
                    {
                        DataSet toShow = new DataSet();
                        toShow.Tables.Add(_gstr9.dtJsonError2Show);
                        json3 = _gstr9.Ds2Json(toShow);
                        json3 = "{\"status\":\"Failed\", \"data\":" + json3 + "}";
                    }
                    else
                    {
                        json3 = "{\"status\":\"success\", \"data\":" + json3 + "}";
                    }
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.Write(json3);
                    HttpContext.Current.Response.End();
                    break;
                case 8:
                    _gstr9.ChangeRowDataSource(sCodeNo, _nC["mst_id"], _nC["RowSrNo"], _nC["rInfo"], _nC["eSource"]);
                    break;
                case 9: case 12:
                    _gstr9.ChangeDataFillTemplate(sCodeNo, _nC["Template2Save"],eXeType==9?"9":"9A");
                    break;
                case 11:
                    string mapPath = HttpContext.Current.Server.MapPath("../Format/gstr9Hsn.xls");
                    // Random.Next's upper bound is exclusive, so the name carries a number from
                    // 10000 to 99998. A stale file with the same name is deleted before the
                    // template is copied over it.
                    string logPath = HttpContext.Current.Server.MapPath("../log/gstr9Hsn" + new Random().Next(10000, 99999) +".xls");
                    if (File.Exists(logPath))
                    {
                        File.Delete(logPath);
                    }
                    File.Copy(mapPath, logPath);
                    // Uses the LoadAnnexure overload that takes an integer mst_id and returns a
                    // DataSet; only its first table is used.
                    DataTable dtHSN = _gstr9.LoadAnnexure(sCodeNo, Convert.ToInt32(_nC["mst_id"]), _nC["RowSrNo"], "", _nC["pageid"]).Tables[0];
                    // TotalValue is added empty so that one column of the output stays blank.
                    dtHSN.Columns.Add("TotalValue");
                    int _i = 0;
                    // SetOrdinal moves the ten named columns to positions 0 to 9 in this order,
                    // and the loop then removes everything from index 10 onward. For example, a
                    // 14-column table loses 4 columns. Each named column must exist, because a
                    // missing one returns null and throws.
                    dtHSN.Columns["HSNCode"].SetOrdinal(_i++);
                    dtHSN.Columns["desc"].SetOrdinal(_i++);
                    dtHSN.Columns["UQC"].SetOrdinal(_i++);
                    dtHSN.Columns["TotQuantity"].SetOrdinal(_i++);
                    dtHSN.Columns["TotalValue"].SetOrdinal(_i++);
                    dtHSN.Columns["TxVal"].SetOrdinal(_i++);
                    dtHSN.Columns["iamt"].SetOrdinal(_i++);
                    dtHSN.Columns["camt"].SetOrdinal(_i++);
                    dtHSN.Columns["samt"].SetOrdinal(_i++);
                    dtHSN.Columns["CessAmt"].SetOrdinal(_i++);
                    while(_i < dtHSN.Columns.Count)
                    {
                        dtHSN.Columns.RemoveAt(_i);
                    }
                    ImportExportLibrary.ExcelLib _impo = new ImportExportLibrary.ExcelLib();
                    _impo.FillTableInExcel(logPath, dtHSN, Convert.ToInt16(1), 4, 0);
                    // The bytes are read before the file is deleted, and a failed delete is
                    // ignored so the download still goes out.
                    byte[] fileByte = File.ReadAllBytes(logPath);
                    try
                    {
                        File.Delete(logPath);
                    }
                    catch { }
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.ContentType = "application/octet-stream";
                    HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + logPath + "\"");
                    HttpContext.Current.Response.Flush();
                    HttpContext.Current.Response.BinaryWrite(fileByte);
                    HttpContext.Current.Response.End();
                    break;
                case 13:
                        // Stores the generated 9A content in the session. The response carries
                        // only the status, or the error table when generation reported errors.
                        json = _gstr9.GenerateGSTR9A(sCodeNo);
                        HttpContext.Current.Session["DocContent"] = json;

                        string _jsonData = "";
                        if (_gstr9.dtJsonError2Show.Rows.Count > 0)
                        {
                            DataSet toShow = new DataSet();
                            toShow.Tables.Add(_gstr9.dtJsonError2Show);
                            _jsonData = _gstr9.Ds2Json(toShow);
                            _jsonData = "{\"status\":\"Failed\", \"data\":" + _jsonData + "}";
                        }
                        else
                        {
                            _jsonData = "{\"status\":\"success\"}";
                        }
                        HttpContext.Current.Response.Clear();
                        HttpContext.Current.Response.Write(_jsonData);
                        HttpContext.Current.Response.End();
                    break;
                    case 14:
                    DataSet dsI = _gstr9.changeDataSourceRow(sCodeNo, _nC["FormType"], Convert.ToInt32(_nC["mst_id"]), Convert.ToInt32(_nC["rowSrNo"]), _nC["rInfo"], _nC["Source"]);
                    // Only a source other than "M" writes the dataset back, with status "Failed".
                    // Source "M" ends with an empty response.
                    if (_nC["Source"] != "M")
                    {
                        string jsonI = _gstr9.Ds2Json(dsI);
                        jsonI = "{\"status\":\"Failed\", \"data\":" + jsonI + "}";
                        HttpContext.Current.Response.Clear();
                        HttpContext.Current.Response.Write(jsonI);
                        HttpContext.Current.Response.End();
                    }
                    break;
                case 15:
                    _gstr9.ClearGSTR9JsonData(_nC["gapitype"]);
                    break;
                case 16:
                        // The body must contain every property read below. A missing one makes
                        // Property return null and throws. Decimals are parsed with the server's
                        // current culture.
                        JObject jO1 = JsonConvert.DeserializeObject<JObject>(ReadnGetPostString());
                    _gstr9.SaveManualChangeInAnnex(jO1.Property("FormType").Value.ToString(), Convert.ToInt32(jO1.Property("mst_id").Value.ToString()), Convert.ToInt32(jO1.Property("RowSrNo").Value.ToString()), jO1.Property("rInfo").Value.ToString(), Convert.ToDecimal(jO1.Property("txval").Value.ToString()), Convert.ToDecimal(jO1.Property("camt").Value.ToString()), Convert.ToDecimal(jO1.Property("samt").Value.ToString()), Convert.ToDecimal(jO1.Property("iamt").Value.ToString()), Convert.ToDecimal(jO1.Property("csamt").Value.ToString()), Convert.ToDecimal(jO1.Property("TaxPayble").Value.ToString()), Convert.ToDecimal(jO1.Property("PayCash").Value.ToString()), Convert.ToDecimal(jO1.Property("Interest").Value.ToString()), Convert.ToDecimal(jO1.Property("Penalty").Value.ToString()), Convert.ToDecimal(jO1.Property("LateFees").Value.ToString()), Convert.ToDecimal(jO1.Property("trnovr").Value.ToString()), jO1.Property("src").Value.ToString(), jO1.Property("AvblSources").Value.ToString());
                    
                    break;
                case 17:
                  string strResult=  _gstr9.isAnyModificationChanges(_nC["gapitype"]);
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.Write(strResult);
                    HttpContext.Current.Response.End();
                    break;
                case 18:
                    HttpContext.Current.Session["CodeNo"] = HttpContext.Current.Session["GstCodeNo"].ToString();
                    HttpContext.Current.Session["SoftwareId"] = "16";
                    // For example, Year "2023" gives "2023-2024".
                    HttpContext.Current.Session["FinancialYear"] = Year + "-" + (Convert.ToInt32(Year)+1).ToString();
                    // Form "9" and "4X" choose their own pages, and any other value falls to 9A.
                    // Redirect with the default end flag stops the request.
                    if (_nC["Form"]=="9")
                    {
                        HttpContext.Current.Session["FormNo"] = "GSTR9";
                        HttpContext.Current.Response.Redirect("~/master/OfficeAssistance/ReturnFilingForm.aspx?ExitForm=~/BrineVik/Gstr9/formGstr9.htm");
                    }
                    else if (_nC["Form"] == "4X")
                    {
                        HttpContext.Current.Session["FormNo"] = "GSTR4X";
                        HttpContext.Current.Response.Redirect("~/master/OfficeAssistance/ReturnFilingForm.aspx?ExitForm=~/BrineVik/Gstr9/formGtr4X.htm");

                    }
                    else
                    {
                        HttpContext.Current.Session["FormNo"] = "GSTR9A";
                        HttpContext.Current.Response.Redirect("~/master/OfficeAssistance/ReturnFilingForm.aspx?ExitForm=~/BrineVik/Gstr9/form_Gstr9A.htm");
                    }

                    break;
                case 19:
                   json =  _gstr9.getPointWiseComparision(Convert.ToInt32(_nC["mst_id"]), _nC["FormType"],_nC["FromSources"]);
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.Write(json);
                    HttpContext.Current.Response.End();
                    break;
                case 20: case 48:
                    // The success message is the default. Any exception in the block below
                    // replaces it with the failed message.
                    json = "{\"status\":\"success\", \"msg\":\"Import Successfully\"}";
                    try
                    {
                        WriteLog(HttpContext.Current.Server.MapPath("logJson.txt"), "Downloading");
                        var path = HttpContext.Current.Server.MapPath("../log/HSN_SAC.xlsx");
                        // Type 48 saves the first uploaded file, and type 20 downloads the
                        // published list. Both overwrite the same path.
                        if (eXeType == 48)
                        {
                          //record upload data

                          contxt.Request.Files[0].SaveAs(path);
                        }
                        else
                        {
                            WebClient webClient = new WebClient();
                            webClient.DownloadFile("https://tutorial.gst.gov.in/downloads/HSN_SAC.xlsx", path);
                         }
                        
                        FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read);
                        // Opens the read-only stream as an OpenXml workbook. AsDataSet gives one
                        // table per sheet, named after the sheet, and the stream is closed once
                        // the data is read.
                        IExcelDataReader excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                        DataSet ds = excelReader.AsDataSet();//DataSet - The result of each spreadsheet will be created in the result.Tables
                        stream.Close();


                        _gstr9 = new GSTR9(GSTExtLib.DB.ID, 2021, "");
                        // Both an "HSN" and a "SAC" sheet are required; a missing sheet gives null
                        // and ends in the failed message.
                        var dtHsnSheet = ds.Tables["HSN"];
                        var dtSAC = ds.Tables["SAC"];
                        // The first two columns are renamed, and the first row is dropped because
                        // it holds the sheet's own headings. The added GoodService column carries
                        // G or S.
                        dtHsnSheet.Columns[0].ColumnName = "HsnCode";
                        dtHsnSheet.Columns[1].ColumnName = "HsnDesc";
                        dtHsnSheet.Rows.RemoveAt(0);
                        dtHsnSheet.Columns.Add("GoodService");

                        dtSAC.Columns[0].ColumnName = "HsnCode";
                        dtSAC.Columns[1].ColumnName = "HsnDesc";
                        dtSAC.Rows.RemoveAt(0);
                        dtSAC.Columns.Add("GoodService");

                        dcn = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                        dcn.ExecNonQryText("create table tbl_gst_HsnList(tId int identity,HsnCode varchar(10),HsnDesc varchar(max),GoodService varchar(2))");
                        // Truncating before the insert replaces the list rather than appending to
                        // it.
                        dcn.ExecNonQryText("truncate table tbl_gst_HsnList");
                        DataTable dtImport = new DataTable();
                        dtImport.Columns.AddRange(
                            new DataColumn[] {
                               new DataColumn("HsnCode"),
                               new DataColumn("HsnDesc"),
                               new DataColumn("GoodService")
                            });

                        for (int i = 0; i < dtHsnSheet.Rows.Count; i++)
                        {
                            // Codes of odd length get one leading zero to make the length even.
                            // For example, "101" becomes "0101" and "9" becomes "09", while "1011"
                            // is left unchanged.
                            if (dtHsnSheet.Rows[i]["HsnCode"].ToString().Length % 2 > 0)
                            {
                                int lenTotal = dtHsnSheet.Rows[i]["HsnCode"].ToString().Length + 1;
                                dtHsnSheet.Rows[i]["HsnCode"] = dtHsnSheet.Rows[i]["HsnCode"].ToString().PadLeft(lenTotal, '0');
                            }
                            // Rows from the HSN sheet are marked "G".
                            dtHsnSheet.Rows[i]["GoodService"] = "G";
                            DataRow dr = dtImport.NewRow();
                            dr["HsnCode"] = dtHsnSheet.Rows[i]["HsnCode"].ToString();
                            dr["HsnDesc"] = dtHsnSheet.Rows[i]["HsnDesc"].ToString();
                            dr["GoodService"] = dtHsnSheet.Rows[i]["GoodService"].ToString();
                            dtImport.Rows.Add(dr);
                        }

                        for (int i = 0; i < dtSAC.Rows.Count; i++)
                        {
                            if (dtSAC.Rows[i]["HsnCode"].ToString().Length % 2 > 0)
                            {
                                int lenTotal = dtSAC.Rows[i]["HsnCode"].ToString().Length + 1;
                                dtSAC.Rows[i]["HsnCode"] = dtSAC.Rows[i]["HsnCode"].ToString().PadLeft(lenTotal, '0');
                            }
                            // Rows from the SAC sheet are marked "S", and both sheets are appended
                            // to the same import table.
                            dtSAC.Rows[i]["GoodService"] = "S";
                            DataRow dr = dtImport.NewRow();
                            dr["HsnCode"] = dtSAC.Rows[i]["HsnCode"].ToString();
                            dr["HsnDesc"] = dtSAC.Rows[i]["HsnDesc"].ToString();
                            dr["GoodService"] = dtSAC.Rows[i]["GoodService"].ToString();
                            dtImport.Rows.Add(dr);
                        }

                        // Writes the combined rows of both sheets into tbl_gst_HsnList in one bulk
                        // call.
                        _gstr9.BulkInsertInDB(99, 0, new DataTable[] { dtImport }, "tbl_gst_HsnList", "", false, false, "");
                    }
                    catch (Exception)
                    {
                        json = "{\"status\":\"failed\", \"msg\":\"List not import auto due to connectivity problem, so download file from GSTN portal & import to update.\"}";
                    }
                    contxt.Response.Clear();
                    contxt.Response.Write(json);
                    contxt.Response.End();

                    break;
                case 22:
                    // With no FieldName, the full list is returned. Otherwise the body's "text"
                    // property, if present, is the search value. Any read or parse failure is
                    // ignored, json stays as it was, and that is what gets written.
                    if (String.IsNullOrEmpty(_nC["FieldName"]))
                    {
                        json = _gstr9.LoadHsnFullList("", "");
                    }
                    else
                    {
                        string Vs = string.Empty;
                        StringBuilder sb = new StringBuilder();
                        try
                        {
                            using (var reader = new System.IO.StreamReader(contxt.Request.InputStream))
                            {
                                sb = new StringBuilder(reader.ReadToEnd());
                                reader.Close();
                            }
                            JObject data = JsonConvert.DeserializeObject<JObject>(sb.ToString());
                            if (data.Property("text") != null)
                            {
                                Vs = data.Property("text").Value.ToString();
                            }
                          json = _gstr9.LoadHsnFullList(_nC["FieldName"],Vs);
                        }
                        catch { }
                        
                    }
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.Write(json);
                    HttpContext.Current.Response.End();
                    break;
                case 23:
                    //HSN,UOM wise //Point 17 and 18
                    JObject jO = JsonConvert.DeserializeObject<JObject>(ReadnGetPostString());
                    // gJsonV throws if any listed property is missing from the body. The saved
                    // entry's identifier comes from iTid.
                    string strMsgLog = _gstr9.SavePoint17_18GridValues(gJsonV(jO, "FormType"), sCodeNo, ConvertToInt(gJsonV(jO, "mst_id")), 1, gJsonV(jO, "hsn_sc"), gJsonV(jO, "desc"), gJsonV(jO, "uqc"), ConvertToNum(gJsonV(jO, "qty")), ConvertToNum(gJsonV(jO, "TxRate")), ConvertToNum(gJsonV(jO, "txval")), ConvertToNum(gJsonV(jO, "camt")), ConvertToNum(gJsonV(jO, "samt")), ConvertToNum(gJsonV(jO, "iamt")), ConvertToNum(gJsonV(jO, "csamt")),ConvertToInt(gJsonV(jO, "iTid")));
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.Write(strMsgLog);
                    HttpContext.Current.Response.End();
                    break;
                case 24:
                    _gstr9.ChangeFeedingOrder(_nC["MadeOrDeclared"]);
                    break;
                case 25:
                    _gstr9.DeleteHSN(_nC["iTId"]);
                    break;
                case 26:
                    _gstr9.ResetGSTR9DATA(_nC["FormType"]);
                    break;
                case 27:
                    _gstr9.SavePoint2Remember(ReadnGetPostString());
                    break;
                case 28:
                    //Fill Software data to 17,
                    _gstr9.ImportSoftwareEntries(_nC["FormGSTRType"],Convert.ToInt32(_nC["mst_id"]), _nC["RowSrNo"] == null? 1: Convert.ToInt32(_nC["RowSrNo"]), _nC["AvblSources"]);
                    break;
                case 29:
                    // The parameter names are separated by "~" and match the value array in order.
                    // The first table is renamed before serialization.
                    DataSet ds2Show = dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codeNoNew~@FormType", new object[] { 30, sCodeNo, _nC["FormType"] });
                    ds2Show.Tables[0].TableName = "TblComputation";
                    string _json_2 = _gstr9.Ds2Json(ds2Show);
                    _json_2 = "{\"status\":\"success\", \"data\":" + _json_2 + "}";
                    contxt.Response.Clear();
                    contxt.Response.Write(_json_2);
                    contxt.Response.End();
                    break;
                case 30: case 46:
                    string json_error = "";
                    // Import failures are caught, and the exception message is escaped through
                    // JsonConvert.ToString. Rows left in dtJsonError2Show turn the status to
                    // failed.
                    try
                    {
                        if (eXeType == 30)
                        {
                            _gstr9.ImportGSTR9Xls(_nC, contxt);
                        }
                        else {
                            _gstr9.ImportJsonGSTR9(_nC, contxt);
                        }

                        if (_gstr9.dtJsonError2Show.Rows.Count > 0)
                        {
                            DataSet toShow = new DataSet();
                            toShow.Tables.Add(_gstr9.dtJsonError2Show);
                            json_error = _gstr9.Ds2Json(toShow);
                            json_error = "{\"status\":\"failed\", \"data\":" + json_error + "}";
                        }
                        else
                        {
                            json_error = "{\"status\":\"success\"}";
                        }
                    }
                    catch (Exception ex)
                    {
                        json_error = "{\"status\":\"failed\", \"message\":"+JsonConvert.ToString(ex.Message)+"}";
                    }

                    contxt.Response.Clear();
                    contxt.Response.Write(json_error);
                    contxt.Response.End();
                    break;
                case 32: case 43: 
                    JObject jOITC2 = JsonConvert.DeserializeObject<JObject>(ReadnGetPostString());
                    string sqLs = "";
                    // sVal names the body property used as a flag: gstr9DiffTaxPaid for type 32
                    // and gstr9itcInwrdSply_P13 for type 43. The first statement stores that value
                    // on the info row for the session's code number.
                    string sVal = "gstr9itcInwrdSply_P13";
                    if(eXeType==32)
                    {//update gstr9DiffTaxPaid_P14
                        sVal = "gstr9DiffTaxPaid";
                        sqLs = "update tbl_gst_ginfo set gstr9DiffTaxPaid_P14=" + SqlNum(jOITC2.Property("gstr9DiffTaxPaid").Value.ToString()) + " where CodeNo='" + SqlStr(HttpContext.Current.Session["gstcodeno"].ToString()) + "';";
                    }
                    else
                    {
                        sqLs = "update tbl_gst_ginfo set gstr9itcInwrdSply_P13=" + SqlNum(jOITC2.Property("gstr9itcInwrdSply_P13").Value.ToString()) + " where CodeNo='" + SqlStr(HttpContext.Current.Session["gstcodeno"].ToString()) + "';";
                    }

                    
                    // For type 32 with the flag at "1", a second statement is appended to the
                    // batch. It marks the matching annual row as source "M" with the posted
                    // amounts, matched by mst_id, RowSrNo, code number and FormType.
                    if (eXeType!=43 && jOITC2.Property(sVal).Value.ToString() == "1")
                    {
                        sqLs = sqLs + "update tbl_gst_AnnualGSTR9 set isSourceChange=1,eSource='M',";
                        sqLs = sqLs + "camt=" + SqlNum(jOITC2.Property("camt").Value.ToString()) + ",samt=" + SqlNum(jOITC2.Property("samt").Value.ToString()) + ",iamt=" + SqlNum(jOITC2.Property("iamt").Value.ToString()) + ",csamt=" + SqlNum(jOITC2.Property("csamt").Value.ToString()) ;
                        sqLs = sqLs + " where mst_id=" + SqlNum(jOITC2.Property("mst_id").Value.ToString()) + " and RowSrNo=" + SqlNum(jOITC2.Property("RowSrNo").Value.ToString());
                        sqLs = sqLs + " and CodeNo='" + SqlStr(HttpContext.Current.Session["gstcodeno"].ToString()) + "'";
                        sqLs = sqLs + " and FormType='" + SqlStr(jOITC2.Property("FormType").Value.ToString()) + "'";
                    }

                    // For type 43 with the flag at "1", the update runs and the recalculated
                    // amounts are read back and returned. The break skips the later execution, so
                    // the statement runs only once.
                    if (eXeType == 43 && jOITC2.Property(sVal).Value.ToString() == "1")
                    {
                        dcn.ExecNonQryText(sqLs);
                        DataSet ds_RCV = dcn.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codeNoNew~@FormType", new object[] { 48, sCodeNo, _nC["FormType"] });

                        json = "{\"status\":\"success\",\"iamt\":"+ ConvertToNum(ds_RCV.Tables[0].Rows[0]["iamt"]) + ",\"camt\":"+ ConvertToNum(ds_RCV.Tables[0].Rows[0]["camt"]) + ",\"samt\":"+ ConvertToNum(ds_RCV.Tables[0].Rows[0]["samt"]) + ",\"csamt\":"+ConvertToNum(ds_RCV.Tables[0].Rows[0]["csamt"])+"}";

                        contxt.Response.Clear();
                        contxt.Response.Write(json);
                        contxt.Response.End();
                        break;
                    }

                    // Every other combination runs the batch and ends with no response body.
                    dcn.ExecNonQryText(sqLs);
                    break;
                case 33:
                    // The body is a JSON array, wrapped under a "GSTR9" key so that Json.NET can
                    // read it as a DataSet with a table named GSTR9.
                    DataSet dsHSN33 = JsonConvert.DeserializeObject<DataSet>("{\"GSTR9\":" + ReadnGetPostString() + "}");
                    DataTable dtToSave33 = dsHSN33.Tables[0];
                    string strMSG = "";
                    for (int iq = 0; iq < dtToSave33.Rows.Count; iq++)
                    {
                        DataRow dr33 = dtToSave33.Rows[iq];
                        // Each row is saved as a new entry with iTid -1. The returned text is
                        // split on "~" and its last piece is written back as the row's iTid, so
                        // "x~y~57" stores "57". The row must already have an iTid column.
                        strMSG= _gstr9.SavePoint17_18GridValues(dr33["FormType"].ToString(), dr33["CodeNo"].ToString(), ConvertToInt(dr33["mst_id"]), 1, dr33["HSNCode"].ToString(), dr33["desc"].ToString(), dr33["UQC"].ToString(), ConvertToNum(dr33["TotQuantity"]), ConvertToNum(dr33["TxRate"]), ConvertToNum(dr33["TxVal"]), ConvertToNum(dr33["camt"]), ConvertToNum(dr33["samt"]), ConvertToNum(dr33["iamt"]), ConvertToNum(dr33["CessAmt"]), -1);
                        string[] _WL = strMSG.Split('~');
                        dr33["iTid"] = _WL[_WL.Length - 1];
                    }
                    json = _gstr9.Ds2Json(dsHSN33);
                    // TotalValues comes from the last row's save only; an empty array leaves it
                    // "".
                    json = "{\"status\":\"success\", \"data\":" + json + ",\"TotalValues\":\"" + strMSG + "\"}";
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.Write(json);
                    HttpContext.Current.Response.End();
                    break;
                case 35:
                    JObject jOR = JsonConvert.DeserializeObject<JObject>(ReadnGetPostString());
                    // Saves one 4X entry from the body. An iTid above zero identifies an existing
                    // entry, as the batch callers pass -1 for new ones.
                    string strRSP = _gstr9.SaveUpdate4XEntries(sCodeNo, ConvertToInt(gJsonV(jOR, "mst_id")), ConvertToInt(gJsonV(jOR, "RowSrNo")), gJsonV(jOR, "ctin"), gJsonV(jOR, "pos"), ConvertToNum(gJsonV(jOR, "TxVal")), ConvertToNum(gJsonV(jOR, "TxRate")), ConvertToNum(gJsonV(jOR, "iamt")), ConvertToNum(gJsonV(jOR, "camt")), ConvertToNum(gJsonV(jOR, "samt")), ConvertToNum(gJsonV(jOR, "CessAmt")), gJsonV(jOR, "period"), gJsonV(jOR, "rchrg"), ConvertToInt(gJsonV(jOR, "iTid")),gJsonV(jOR,"pan"));
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.Write(strRSP);
                    HttpContext.Current.Response.End();
                    break;
                case 49:
                    JObject jOR49 = JsonConvert.DeserializeObject<JObject>(ReadnGetPostString());
                   string FormType = gJsonV(jOR49, "FormType");
                    // FormType falls back to "4X" when it is missing or empty.
                    FormType = string.IsNullOrEmpty(FormType) ? "4X" : FormType;
                    // Only the fields read from the body are passed; the remaining arguments are
                    // fixed at -1 or empty strings.
                    string strRSP49 = _gstr9.SaveUpdateGstr9AnxEntries(sCodeNo,ConvertToInt(gJsonV(jOR49, "mst_id")),ConvertToInt(gJsonV(jOR49, "RowSrNo")), "","","" ,gJsonV(jOR49,"desc"), "", -1, ConvertToNum(gJsonV(jOR49, "TaxablValue")), ConvertToNum(gJsonV(jOR49, "Rate")), ConvertToNum(gJsonV(jOR49, "IGST")), ConvertToNum(gJsonV(jOR49, "CGST")), ConvertToNum( gJsonV(jOR49, "SGST")),ConvertToNum( gJsonV(jOR49, "Cess")),  ConvertToInt(gJsonV(jOR49, "Period")), -1,"", -1, -1, -1, -1, gJsonV(jOR49,"InvoiceNo"), gJsonV(jOR49, "InvoiceDate"), "", "", "", gJsonV(jOR49, "gstin"), FormType, "", -1, gJsonV(jOR49, "Pos"), -1, -1, -1,-1,-1,-1, "","","", ConvertToInt(gJsonV(jOR49, "iTid")));
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.Write(strRSP49);
                    HttpContext.Current.Response.End();
                    break;
                case 36:
                    DataSet ds36 = _gstr9.GetFormAnnexureSummary(_nC["FormType"], Convert.ToInt32(_nC["mst_id"]), Convert.ToInt32(_nC["rowSrNo"]));
                    string json36 = _gstr9.Ds2Json(ds36);
                    json36 = "{\"status\":\"success\", \"data\":" + json36 + "}";
                    contxt.Response.Clear();
                    contxt.Response.Write(json36);
                    contxt.Response.End();
                    break;
                case 37:
                    DataSet dsWD37 = JsonConvert.DeserializeObject<DataSet>("{\"GSTR9\":" + ReadnGetPostString() + "}");
                    DataTable dtToSave37 = dsWD37.Tables[0];
                    string _strRS = "";
                    // The state list is loaded once, and each row's place-of-supply name is
                    // converted to its state code against that list.
                    DataTable _dtStateList = _gstr9.GetStateList();
                    for (int iq = 0; iq < dtToSave37.Rows.Count; iq++)
                    {
                        DataRow dr37 = dtToSave37.Rows[iq];
                        _strRS = _gstr9.SaveUpdate4XEntries(sCodeNo, ConvertToInt(dr37["mst_id"]), ConvertToInt( dr37["RowSrNo"]), dr37["ctin"].ToString(), _gstr9.gststateCodeByName( dr37["pos"].ToString(),_dtStateList), ConvertToNum( dr37["TxVal"]), ConvertToNum( dr37["TxRate"]), ConvertToNum(dr37["iamt"]), ConvertToNum(dr37["camt"]), ConvertToNum(dr37["samt"]), ConvertToNum(dr37["CessAmt"]), dr37["Period"].ToString(), dr37["rchrg"].ToString(), -1,dr37["pan"].ToString());
                        string[] _WL = _strRS.Split('~');
                        dr37["iTid"] = _WL[_WL.Length - 1];
                    }
                    json = _gstr9.Ds2Json(dsWD37);
                    json = "{\"status\":\"success\", \"data\":" + json + ",\"TotalValues\":\"" + _strRS + "\"}";
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.Write(json);
                    HttpContext.Current.Response.End();
                    break;
                case 38:
                    DataSet ds38 = JsonConvert.DeserializeObject<DataSet>("{\"GSTR9\":" + ReadnGetPostString() + "}");
                    DataTable dt38 = ds38.Tables[0];
                    string _str38 = "";
                    for (int iq = 0; iq < dt38.Rows.Count; iq++)
                    {
                        // Builds a comma list with a trailing comma; for example, ids 5 and 9 give
                        // "5,9,". mst_id and rowSrNo come from the first row only, so an empty
                        // array throws.
                        _str38 = _str38 + dt38.Rows[iq]["iTid"].ToString() + ",";
                    }
                    _gstr9.DeleteEntry4X(_str38, dt38.Rows[0]["mst_id"].ToString(), dt38.Rows[0]["rowSrNo"].ToString(),sCodeNo);
                    break;
                case 39:
                    int _cnt = _gstr9.CheckGSTINValidated(_nC["FormType"]);
                    json = "{\"status\":\"success\", \"NoOfRec2Check\":"+ _cnt.ToString() + "}";
                    contxt.Response.Clear();
                    contxt.Response.Write(json);
                    contxt.Response.End();
                    break;
                case 40:
                        DataSet dsvk=_gstr9.getComparison8AData(_nC["FormType"]);
                        string json40 = _gstr9.Ds2Json(dsvk);
                        json40 = "{\"status\":\"success\", \"data\":" + json40 + "}";
                        contxt.Response.Clear();
                        contxt.Response.Write(json40);
                        contxt.Response.End();
                    break;
                case 41:
                    // Runs the procedure for the session code number with the form fixed at "9"
                    // and writes no response.
                    dcn.ExecNonQry("usp_Gst_GSTR9","@QryTyp~@codeNoNew~@FormType", new object[] { 47, sCodeNo, "9" });
                    break;
                case 42:
                    DataSet ds42 = _gstr9.getComparision4XPointWise("4X", Convert.ToInt32(_nC["mst_id"]), Convert.ToInt32(_nC["rowsrno"]));
                    string jsonevk = _gstr9.Ds2Json(ds42);
                    jsonevk = "{\"status\":\"success\", \"data\":" + jsonevk + "}";
                    contxt.Response.Clear();
                    contxt.Response.Write(jsonevk);
                    contxt.Response.End();
                    break;
                case 44:
                    // Logs the raw decoded body and parses it, which throws on invalid JSON. No
                    // response is written.
                    string retrunjson44 = ReadnGetPostString();
                    WriteLog(HttpContext.Current.Server.MapPath("logJson.txt"), retrunjson44);
                    JObject jO44 = JsonConvert.DeserializeObject<JObject>(retrunjson44);
                    break;
                case 47:
                    string strIds = ReadnGetPostString();
                    // The body is "igst~cgst~sgst", for example "100~50~50". Fewer than three
                    // parts throws IndexOutOfRangeException.
                    string[] _IdsA = strIds.Split('~');
                    // Adds the igst part to the lowest-iTid detail row with positive iamt that
                    // matches code number, HSN, rate and mst_id. UQC is matched too, unless the
                    // HSN starts with "99". HSNCode must have at least two characters, or
                    // Substring throws.
                    strIds = "update tbl_gst_AnnualGSTR9Details set iamt=iamt+" + SqlNum(_IdsA[0]) + " where iTId=(select min(iTid) from tbl_gst_AnnualGSTR9Details where CodeNo='" + SqlStr(sCodeNo) + "' and HSNCode='" + SqlStr(_nC["HSNCode"]) + "' and TxRate=" + SqlNum(_nC["TaxRate"]) + " and isnull(iamt,0)>0 and mst_id=" + SqlNum(_nC["mst_id"]) + (_nC["HSNCode"].Substring(0, 2) == "99" ? "" : " and isnull(UQC,'')='" + SqlStr(_nC["uqc"]) + "'") + ");";
                    // Adds cgst and sgst the same way, to the lowest-iTid row with positive camt.
                    // Both statements run as one batch.
                    strIds = strIds + "update tbl_gst_AnnualGSTR9Details set camt=camt+" + SqlNum(_IdsA[1]) + ",samt=samt+" + SqlNum(_IdsA[2]) + " where iTId=(select min(iTid) from tbl_gst_AnnualGSTR9Details where CodeNo='" + SqlStr(sCodeNo) + "' and HSNCode='" + SqlStr(_nC["HSNCode"]) + "' and TxRate=" + SqlNum(_nC["TaxRate"]) + " and isnull(camt,0)>0 and mst_id="+ SqlNum(_nC["mst_id"]) + (_nC["HSNCode"].Substring(0, 2) == "99"?"": " and isnull(UQC,'')='" + SqlStr(_nC["uqc"]) + "'") + ");";
                    dcn.ExecNonQryText(strIds);
                    contxt.Response.Clear();
                    contxt.Response.Write("{\"status\":\"success\"}");
                    contxt.Response.End();
                    break;
            }
        }

        /// <summary>
        /// Reads the whole body and URL-decodes it, so "+" becomes a space and "%7E" becomes "~".
        /// Disposing the reader also closes the input stream, so the body can be read only once per
        /// request.
        /// </summary>
        string ReadnGetPostString()
        {
            string retStrReadJson = "";
            using (System.IO.TextReader reader = new System.IO.StreamReader(contxt.Request.InputStream))
            {
                retStrReadJson = contxt.Server.UrlDecode(reader.ReadToEnd());
            }
            return retStrReadJson;
        }
        /// <summary>
        /// Property returns null for a missing name, which throws here. A JSON null yields "", and
        /// a nested object yields its formatted JSON text.
        /// </summary>
        string gJsonV(JObject jo, string PropName)
        {
            return jo.Property(PropName).Value.ToString();
        }

        /// <summary>
        /// Parses with invariant culture and NumberStyles.Float, which allows a sign, a decimal
        /// point and an exponent but no thousands separator. Text that fails to parse gives 0,
        /// because TryParse sets the out value to zero. For example, "1.5e2" gives "150", "1,234"
        /// gives "0", null gives "0", and "12.50" keeps its scale as "12.50".
        /// </summary>
        string SqlNum(string value)
        {
            decimal num;
            decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out num);
            return num.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
        /// "it's" becomes "it''s". Null becomes "".
        /// </summary>
        string SqlStr(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
