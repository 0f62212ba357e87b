/*
 * Imports an uploaded GST return or e-way bill JSON file for a client and period, and writes a
 * JSON status back to the caller. JsonImport checks the upload, reads its text, and picks the
 * database by year. It then hands the text to the importer that matches formType and turns the
 * importer's error table into a success, invalid or failed reply. Every reply goes through
 * WriteToEnd, which appends it to the file named by path1 and then ends the HTTP response.
 * getNativeExcel2 stands apart: it downloads a zip archive from a fixed URL and extracts one named
 * entry into the site folder.
 */
using System;
using System.Data;
using System.IO;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web.UI.HtmlControls;
using EvraNia;
using System.IO.Compression;
using EvraNia.Function;
using System.Net;

using System.Xml;
using ImportExportLibrary;
using System.Web;
using GSTExtLib;



public partial class BrineVik_ImportExport : System.Web.UI.Page
{
    private string FunctionCall = "Indirect";
    private string ExportFor = "";
    /// <summary>
    /// Log file path that WriteToEnd appends each reply to; if the append fails, the error is
    /// swallowed and the reply is still sent.
    /// </summary>
    private string path1 = "";
    private string BranchId = "";
    public EvraNia.CoMailer.MailUtil _Mail = new EvraNia.CoMailer.MailUtil("");

    private void JsonImport()
    {
        string json = "";
        // This check sits outside the try, so an upload with no files raises an exception rather
        // than a JSON "failed" reply.
        if (Request.Files.Count == 0) { throw new System.Exception("No file(s) received to import !"); }
        try
        {
            int year = Convert.ToInt32(RequestParams["year"]);
            string period = RequestParams["period"].ToString();
            string formType = RequestParams["formType"].ToString();
            int branchid = 0;
            // A non-numeric branchid leaves branchid at 0 instead of failing the import.
            int.TryParse(RequestParams["branchid"].ToString(), out branchid);
            DataTable tblError = new DataTable();

            Coffice ObjOffice = new Coffice();
            DataRow dr1 = ObjOffice.GetClientDetailDro("Name", codeNo.ToString(), 0);
            string GSTIN = dr1["GSTIN"].ToString();


            string filename = Request.Files[0].FileName;
            // Keeps the last five characters as the extension, e.g. "may.JSON" gives ".JSON",
            // which matches after ToLower; a name shorter than five characters throws and is
            // reported as failed.
            filename = filename.Substring(filename.Length - 5, 5);
            if(filename.ToLower()!=".json")
                throw new System.Exception("Only Json file Allow.....!!!!");


            System.IO.Stream fileContent = Request.Files[0].InputStream;
            System.IO.StreamReader reader = new System.IO.StreamReader(fileContent);
            string text = reader.ReadToEnd();
            reader.Close();
            // Renames every "$ref" key so it no longer starts with "$", which Json.NET can treat
            // as reference metadata.
            text= text.Replace("$ref", "refVals");
            String constr = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);

            // Pads single-digit periods to two digits, e.g. "7" becomes "07" while "10" stays as
            // it is; a non-numeric period makes int.Parse throw, and the import is reported as
            // failed.
            if (int.Parse(period) <= 9 && period.Length==1)
                period = "0" + period;
            //Return
            if (formType == "1")
            {
                GSTRJson.GSTR1Import.Import ob = new GSTRJson.GSTR1Import.Import();
                ob.codeno = codeNo;
                ob.baranchId= branchid;
                ob.constr = constr;
                ob.GSTIN = GSTIN;
                ob.ContantJson = text;
                ob.Year = year;
                ob.period = period;
                ob.Process();
                // Copies the importer's error table so the reply does not depend on the importer
                // object.
                tblError = ob.tblError.Copy();
            }
            if (formType == "2")
            {
                GSTRJson.GSTR2Import.Import ob = new GSTRJson.GSTR2Import.Import();
                ob.codeno = codeNo;
                ob.baranchId= branchid;
                ob.constr = constr;
                ob.GSTIN = GSTIN;
                ob.ContantJson = text;
                ob.Year = year;
                ob.period = period;
                ob.Process();
                tblError = ob.tblError.Copy();
            }
            if (formType == "4")
            {
                GSTRJson.GSTR4Import.Import ob = new GSTRJson.GSTR4Import.Import();
                ob.codeno = codeNo;
                ob.baranchId= branchid;
                ob.constr = constr;
                ob.GSTIN = GSTIN;
                ob.ContantJson = text;
                ob.Year = year;
                ob.period = period;
                ob.Process();
                tblError = ob.tblError.Copy();
            }
            if (formType == "7")
            {
                GSTRJson.GSTR7Import.Import ob = new GSTRJson.GSTR7Import.Import();
                ob.codeno = codeNo;
                ob.baranchId= branchid;
                ob.constr = constr;
                ob.GSTIN = GSTIN;
                ob.ContantJson = text;
                ob.Year = year;
                ob.period = period;
                ob.Process();
                tblError = ob.tblError.Copy();
            }
            if (formType == "8")
            {
                GSTRJson.GSTR8Import.Import ob = new GSTRJson.GSTR8Import.Import();
                ob.codeno = codeNo;
                ob.baranchId=branchid;
                ob.constr = constr;
                ob.GSTIN = GSTIN;
                ob.ContantJson = text;
                ob.Year = year;
                ob.period = period;
                ob.Process();
                tblError = ob.tblError.Copy();
            }
            //EWayBill
            if (formType == "EWB")
            {
                GSTRJson.EWBImport.Import ob = new GSTRJson.EWBImport.Import();
                ob.codeno = codeNo;
                ob.constr = constr;
                ob.GSTIN = GSTIN;
                ob.ContantJson = text;
                ob.Year = year;
                ob.period = period;
                ob.Process();
                tblError = ob.tblError.Copy();
            }



            if (tblError.Rows.Count == 0)
                json = "{ \"status\":\"success\"}";
            else
            {
                Newtonsoft.Json.JsonSerializerSettings setting_errow = new Newtonsoft.Json.JsonSerializerSettings();
                setting_errow.Formatting = Newtonsoft.Json.Formatting.None;
                setting_errow.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                // Wrapping the table in a DataSet serializes the rows under the table's name as a
                // key.
                json = Newtonsoft.Json.JsonConvert.SerializeObject(new DataSet() { Tables = { tblError } }, setting_errow);
                json = "{\"status\":\"invalid\", \"data\": " + json + "}";
            }
        }
        catch (System.Exception ex)
        {
            // The message is serialized so quotes and backslashes in it stay valid JSON.
            json = "{ \"status\":\"failed\", \"data\":" + Newtonsoft.Json.JsonConvert.SerializeObject(ex.Message) + "}";
        }
        WriteToEnd(json);
    }

    private void getNativeExcel2()
    {
        string url = "https://setup.example/NativeExcel2.zip";
        string toFile = Server.MapPath("~/NativeExcel2.zip");
        string destFolder = Server.MapPath("~/NativeExcel2.d__");
        string entryName = "NativeExcel2.d__";
        WebClient objWC = new WebClient();
        objWC.DownloadFile(url, toFile);

        ICSharpCode.SharpZipLib.Zip.ZipFile zf = new ICSharpCode.SharpZipLib.Zip.ZipFile(toFile);
        // Extracts only when TestArchive, with data testing on, finds the archive intact;
        // otherwise the downloaded zip is left and nothing is extracted.
        if (zf.TestArchive(true) == true)//check to see if zip uncorrupt.
        {
            long Index = zf.FindEntry(entryName, true);
            if (Index != -1)
            {
                // FileMode.Create overwrites any earlier extracted file of the same name.
                using (FileStream streamWriter = File.Open(destFolder, FileMode.Create))
                {
                    ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry = zf.GetEntry(entryName);
                    using (Stream reader = zf.GetInputStream(theEntry))
                    {
                        ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(reader, streamWriter, new byte[4096]);
                    }
                }
            }
        }

    }

    private void WriteToEnd(string Content)
    {
        try
        {
            System.IO.File.AppendAllText(path1, Content + Environment.NewLine);
        }
        catch
        {
        }
        // Clear drops any page output already buffered, so the reply is the only body;
        // Response.End then stops the rest of the page from running.
        Response.Clear();
        Response.Write(Content);
        Response.End();
    }


}
