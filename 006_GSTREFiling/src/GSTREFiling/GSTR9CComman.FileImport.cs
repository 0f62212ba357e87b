/*
 * Imports an uploaded GSTR-9C file for one GSTIN and financial year and stores its data. The first
 * posted file is read according to its extension. Excel workbooks go through
 * ConvertExlDataInto9CTbl, and JSON goes through Conv9CSummJsonToTable after its header checks.
 * Either conversion can collect row problems in the shared dterr_9c table, which is handed back
 * through dterr. Insert9CdataInTables runs only when that table is empty.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using GSTRJson;
using GSTRJson_Save9C;
using Newtonsoft.Json;
using Excel;
using ImportExportLibrary;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;


namespace GSTREFiling
{
   public partial class GSTR9CComman : ClsComnFunAll
    {
        /// <summary>
        /// Read data from Excel file into dataset and then insert it in temp table
        /// </summary>
        public void Import9cDataReadWirte(string codeno, int finyear, string gstin, HttpRequest Request, string fileextn, out System.Data.DataTable dterr)
        {
            dterr = new System.Data.DataTable();
            ExcelLib objExclib = new ExcelLib();
            DataSet exceldataset = new DataSet();
            DataSet manupulated9CDs = new DataSet();
            string flag = string.Empty;
            // The instance-level _FinYear is filled only when it is zero or negative, so a year
            // already set on this object is kept.
            if (_FinYear <= 0)
            {
                _FinYear = finyear;
            }
            try
            {
                // The extension is expected without a dot, and lower-casing lets "XLSX" or "Json"
                // match the branches below.
                fileextn = fileextn.ToLower();
                if (fileextn == "xlsx" || fileextn == "xlsm")
                {
                    // Only the first posted file is read, even if the request carries several.
                    Stream stream = Request.Files[0].InputStream;
                    exceldataset = Excel.ExcelReaderFactory.CreateOpenXmlReader(stream).AsDataSet();
                    stream.Close();
                    // The flag is "E" for Excel and "J" for JSON, and it is passed to both the
                    // conversion and the insert step.
                    flag = "E";
                    manupulated9CDs = ConvertExlDataInto9CTbl(fileextn, exceldataset, codeno, finyear, gstin, flag);
                    // A copy is returned so the caller gets its own table, and any rows in it stop
                    // the insert further down.
                    if (dterr_9c != null) { dterr = dterr_9c.Copy(); }
                }
                else if (fileextn == "xls")
                {
                    // For "xls" the file is copied into memory and read, but no 9C layout exists
                    // for it, so the upload is refused rather than reported as saved.
                    byte[] buffer = new byte[4096];
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        StreamUtils.Copy(Request.Files[0].InputStream, memoryStream, buffer);
                        memoryStream.Position = 0;
                        exceldataset = objExclib.FillExcelInDs(memoryStream);
                    }
                    throw new Exception("Please select valid 9c excel file!");
                }
                else if (fileextn == "json")
                {
                    string fileContent = "";
                    using (StreamReader inputStreamReader = new StreamReader(Request.Files[0].InputStream))
                    {
                        fileContent = inputStreamReader.ReadToEnd();
                    }
                    // This is a plain text search, so any file containing "error_report" anywhere
                    // is refused.
                    if (fileContent.Contains("error_report")) { throw new Exception("Do not select error report file!"); }

                    // For years before 2020, both markers must appear in the raw text before
                    // deserializing. Later years skip this check.
                    if (finyear < 2020)
                    {
                        if (!fileContent.Contains("audited_data") || !fileContent.Contains("certificate"))
                        {
                            throw new Exception("Please select valid 9c json file!");
                        }
                    }
                    Save9CJson objsave9cdata = JsonConvert.DeserializeObject<Save9CJson>(fileContent);
                    // Empty content or a missing gstr9cdata section yields "No record(s) found."
                    // rather than a null failure later.
                    if (objsave9cdata == null || objsave9cdata.gstr9cdata == null) { throw new Exception("No record(s) found."); }

                    // For example, fp "032020" gives Substring(2) = "2020", minus 1 = 2019, so
                    // finyear must be 2019. An fp shorter than six characters skips this check.
                    if (objsave9cdata.gstr9cdata.audited_data.fp.Length >= 6)
                    {
                        if (finyear != Convert.ToInt32(objsave9cdata.gstr9cdata.audited_data.fp.Substring(2)) - 1)
                        {
                            throw new Exception("Financial Year is not matched!");
                        }
                    }

                    // The GSTIN is compared without regard to case.
                    if (gstin.ToLower() != objsave9cdata.gstr9cdata.audited_data.gstin.ToLower())
                    {
                        throw new Exception("GSTIN is not matched!");
                    }
                    // For years before 2020, isauditor must be "y" or "n" in any case.
                    if (finyear < 2020 && objsave9cdata.gstr9cdata.audited_data.isauditor.ToLower() != "y" && objsave9cdata.gstr9cdata.audited_data.isauditor.ToLower() != "n")
                    {
                        throw new Exception("Please define : Is the person making reconciliation statement (FORM GSTR-9C) is same person who had conducted the audit of mentioned GSTIN. 'Yes or No'");
                    }
                    if (objsave9cdata.gstr9cdata.audited_data.act_name.Length > 30)
                    {
                        throw new Exception("Name of Act, not more than 30 characters!");
                    }
                    flag = "J";
                    manupulated9CDs = Conv9CSummJsonToTable(codeno, finyear, objsave9cdata, flag);
                    if (dterr_9c != null) { dterr = dterr_9c.Copy(); }
                }

                // Error rows from either conversion block the insert entirely, so nothing partial
                // is saved.
                if (dterr == null || dterr.Rows.Count <= 0)
                {
                    Insert9CdataInTables(fileextn, manupulated9CDs, finyear, codeno, flag);
                }
            }
            catch (Exception ex)
            {
                // Each validation message above reaches the caller as the exception's Message.
                throw ex;
            }
        }
    }
}
