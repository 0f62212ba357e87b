/*
 * Dispatches utility actions for the client code number held in the session, selected by an action
 * request parameter. Two database actions call the usp_EInvoice_MultipleCode procedure to reopen a
 * period or list linked codes. One action exports invoicing data as a file path or as Base64 Excel
 * content. Two actions work as a pair: ExportParty builds a password-protected zip holding a
 * backup and an Export.xml manifest and stores it in Session["save_data"], and PromptToSave later
 * streams it once as a download. Every response ends through writeToEnd or Response.End.
 */
using System;
using System.Web;
using System.Linq;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Net.Mail;
using GSTREFiling;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.Xml;
using EvraNia.Function;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using GstReporting;
using System.Net.Sockets;
using System.Xml.XPath;
using GstHandler;
using System.Data.OleDb;
using GSTExtLib;
using EWayBillSystem;
using QRCodeEncoderLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GSTRJson;
using System.Data.Common;

public partial class BrineVik_utility : System.Web.UI.Page
{
    /// <summary>
    /// Shared state filled by Page_Load before any action runs: the session code number, the
    /// financial start year, the outgoing JSON text and a copy of all request values.
    /// </summary>
    string codeNo = null;
    int year;
    string json = null;
    NameValueCollection nvc = null;
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);
       
        // Request.Params merges query string, form, cookie and server variables into one lookup,
        // so actions can read their arguments from either GET or POST.
        nvc = new NameValueCollection(Request.Params);
       
        // Throws when no GstCodeNo is in the session, and year must parse for every action. An
        // unrecognised action writes nothing beyond the page's normal output.
        codeNo = Session["GstCodeNo"].ToString();
       
        year = int.Parse(nvc["year"]);

        switch (nvc["action"])
        {
            case "export_party":
                ExportParty();
                break;
            case "prompt_save":
                PromptToSave();
                break;
            case "exportinvdata":
                ExportInvoicingData();
                break;
            case "getmultiparty":
                getmultiparty();
                break;
            case "reopen":
                reopen();
                break;
        }
    }
    void reopen()
    {
        int period = Int32.Parse(nvc["period"]);
        int year = Int32.Parse(nvc["year"]);
        string supply_type = nvc["supply_type"].ToString();
        string codelist = nvc["multicodeno"].ToString();
        try
        {
            DataSet ds = new DataSet();
            string ConStr = new Function().GetDatabaseString(21, year);
            using (SqlConnection cn = new SqlConnection(ConStr))
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand("usp_EInvoice_MultipleCode", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                // QryTyp "reopen" selects the reopen branch of the shared procedure. HO_codeno is
                // the session code, and codeno carries the multicodeno list from the request as
                // one string.
                cmd.Parameters.Add(new SqlParameter("@QryTyp", "reopen"));
                cmd.Parameters.Add(new SqlParameter("@HO_codeno", codeNo));
                cmd.Parameters.Add(new SqlParameter("@codeno", codelist));
                cmd.Parameters.Add(new SqlParameter("@period", period));
                cmd.Parameters.Add(new SqlParameter("@gstin", nvc["gstin"].ToString()));
                cmd.Parameters.Add(new SqlParameter("@ReOpenRemark", nvc["ReOpenRemark"].ToString()));
                cmd.Parameters.Add(new SqlParameter("@supply_type", nvc["supply_type"].ToString()));
                dataConnSQLGST dbcon = new dataConnSQLGST();
                // The command runs through dataConnSQLGST for gateway 21 and the selected year,
                // the same pair used to build the connection string.
                dbcon.ExecuteNonQuery(21, year, cmd);
                cn.Close();
            }
            json = "{ \"status\":\"success\" }";
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
        writeToEnd(json);
    }
    void getmultiparty()
    {
        int period = Int32.Parse(nvc["period"]);
        int year = Int32.Parse(nvc["year"]);
        string supply_type = nvc["supply_type"].ToString();
        try
        {
            DataSet ds = new DataSet();
            string ConStr = new Function().GetDatabaseString(21, year);
            using (SqlConnection cn = new SqlConnection(ConStr))
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand("usp_EInvoice_MultipleCode", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                // No QryTyp is passed here, unlike reopen, so this call uses the procedure's
                // default query type with the session code number.
                cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                cmd.Parameters.Add(new SqlParameter("@period", period));
                cmd.Parameters.Add(new SqlParameter("@gstin", nvc["gstin"].ToString()));
                cmd.Parameters.Add(new SqlParameter("@supply_type", nvc["supply_type"].ToString()));
                dataConnSQLGST dbcon = new dataConnSQLGST();
                dbcon.Fill(cmd, ds);
                cn.Close();
            }
            // Naming the first result table "Multi" makes the serialized DataSet an object with a
            // Multi array of rows, for example {"Multi":[{...}]}, inside the data property.
            ds.Tables[0].TableName = "Multi";
            JsonSerializerSettings js = new JsonSerializerSettings();
            js.Formatting = Newtonsoft.Json.Formatting.None;
            // Null columns are kept as explicit nulls so every row has the same set of properties.
            js.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(ds, js);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception e)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
        writeToEnd(json);
    }
    void ExportInvoicingData()
    {
        DateTime sRepFrom = Convert.ToDateTime(nvc["from"]);
        DateTime sRepTo = Convert.ToDateTime(nvc["to"]);
        // The financial year runs from 1 April of year to 31 March of the next year. For example,
        // year 2023 accepts dates from 2023-04-01 to 2024-03-31.
        DateTime FinYearBegins = new DateTime(year, 4, 1);
        DateTime FinYearEnds = new DateTime(year + 1, 3, 31);
        // Response.End inside writeToEnd stops the request, so a failed range check never reaches
        // the export below.
        if (sRepFrom< FinYearBegins || sRepFrom> FinYearEnds || sRepTo< FinYearBegins || sRepTo> FinYearEnds) writeToEnd("{ \"status\":\"failed\", \"data\": \"From/To date must be between selected financial year !\" }");
        if (sRepFrom > sRepTo) writeToEnd("{ \"status\":\"failed\", \"data\": \"From date should be less then equal to To date !\" }");
        // These session values hand the gateway, source flag, code number and code list to
        // ImportExportHandler. When no codelist is sent, the list falls back to the single session
        // code.
        Session["GatewayId"] = 21;
        Session["isFromRenlarelInvoice"] = "Y";
        Session["FromRenlarelInvoiceCodeNo"] = codeNo;
        if (nvc["codelist"] != null)
            Session["FromRenlarelInvoiceCodeNolist"] = nvc["codelist"].ToString();
        else
            Session["FromRenlarelInvoiceCodeNolist"] = codeNo;
        ImportExportHandler hand = new ImportExportHandler(codeNo, year);
        hand.codelist = "";
        if (nvc["codelist"] != null)
            hand.codelist = Session["FromRenlarelInvoiceCodeNolist"].ToString();
        // The handler returns the path of the written file. An empty string means nothing was
        // produced, and then this method writes no response of its own.
        string result = hand.ExportInvoicingDataToFile(sRepFrom, sRepTo, nvc["supplytype"].ToString());
        if (result.Length > 0)
        {
            // Download In Excel
            if (nvc["isExportXL"].ToString() == "1")
            {
                // The file bytes are also kept in the session under ExcelExcel with the name
                // invoice.xls. The response body is the Base64 text of the file, not raw binary,
                // even though the content type is Excel.
                byte[] bytes = System.IO.File.ReadAllBytes(result.ToString());
                System.Web.HttpContext.Current.Session["ExcelExcel"] = bytes;
                System.Web.HttpContext.Current.Session["sFilename"] = "invoice.xls";
                System.Web.HttpContext.Current.Response.Clear();
                System.Web.HttpContext.Current.Response.Buffer = true;
                System.Web.HttpContext.Current.Response.ContentType = "application/vnd.ms-excel";
                System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;" + "filename=abc.xls");
                System.Web.HttpContext.Current.Response.Write(Convert.ToBase64String(bytes));
                System.Web.HttpContext.Current.Response.End();
            }
            else
            {
                // The JSON is built with single quotes and an @ before the path. JObject.Parse
                // converts it to standard double-quoted JSON, and then every @ is stripped.
                // InvoicePeriod is the To month in two digits, for example March gives "03".
                json = "{'status':'success','filepath':'@" + result.Replace(@"\", @"\\") + "','InvoicePeriod':'" + sRepTo.Month.ToString("00") + "'}";
                json = (JObject.Parse(json)).ToString().Replace("@", "");
                writeToEnd(json);
            }
        }
    }
    void PromptToSave()
    {
        // Session["save_data"] must have been set by ExportParty. Without it the request ends here
        // with a plain-text message.
        if (Session["save_data"] == null)
            writeToEnd("Invalid use of url");
        byte[] Content = (byte[])Session["save_data"];
        // The zip is removed from the session before streaming, so each export can be downloaded
        // only once.
        Session.Remove("save_data");
        string ExportFileName = string.Empty;
        if (nvc["swid"] == "16")
            ExportFileName = "Export_Gst" + year.ToString().Substring(2, 2) + ".zip";
        else
            ExportFileName = "Export_Invoice" + year.ToString().Substring(2, 2) + ".zip";
        Response.Clear();
        Response.ContentType = "application/x-zip-compressed";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + ExportFileName + "\"");
        Response.Flush();
        Response.BinaryWrite(Content);
        Response.End();
    }
    void ExportParty()
    {
        EvraNia.Coffice cli = new EvraNia.Coffice();
        DataRow dcom = cli.GetClientDetailDro("Name", codeNo, 0);
        byte[] buffer = new byte[4096];
        MemoryStream ms = new MemoryStream();
        ZipOutputStream zipstream = new ZipOutputStream(ms);
        // Level 9 is the highest compression SharpZipLib offers. Setting Password encrypts each
        // entry added after this point.
        zipstream.SetLevel(9);
        zipstream.Password = "EXPORT_ZIP_PASSWORD_PLACEHOLDER";
        string CodeNo = codeNo;
        DBBackupRestore.BackupData objCoi = new DBBackupRestore.BackupData(year.ToString());
        objCoi.ExportSoftwareId = Int32.Parse(nvc["swid"]);
        if (objCoi.ExportSoftwareId == 21)
            objCoi.AddComment = "Created By RenlarelInvoice";
        else
            objCoi.AddComment = "Created By BrineVik";
        objCoi.AddCreationDate = true;
        // swid is cast to the SoftwareforBackup enum and decides what CreateBackUp writes into the
        // open zip stream before the manifest is added. A swid of 21 also changes the zip comment.
        objCoi.CreateBackUp(((DBBackupRestore.SoftwareforBackup)objCoi.ExportSoftwareId), CodeNo, zipstream);
        DataTable TblExport = new DataTable("TblExportUser");
        TblExport.Columns.Add("Code");
        TblExport.Columns.Add("Name");
        TblExport.Columns.Add("Pan");
        // The manifest row holds the code number, the client name and the "statu" column of the
        // client record, stored in a column named Pan.
        TblExport.Rows.Add(new object[] { CodeNo, dcom["name"].ToString(), dcom["statu"].ToString() });
        MemoryStream strm = AddExportClientList(objCoi.ExportSoftwareId, TblExport);
        strm.Position = 0;
        zipstream.PutNextEntry(new ZipEntry(@"Export.xml"));
        StreamUtils.Copy(strm, zipstream, buffer);
        zipstream.CloseEntry();
        // Finish writes the zip central directory. Only after that does the memory stream hold a
        // complete archive.
        zipstream.Finish();
        // GetBuffer returns the whole backing array, which can be longer than the data. Trimming
        // Capacity to Length first makes the stored array exactly the zip bytes.
        ms.Capacity = (int)ms.Length;
        ms.Position = 0;
        Byte[] tmp = ms.GetBuffer();
        strm.Close();
        zipstream.Close();
        Session["save_data"] = tmp;
        // With an xhr query parameter the zip streams back at once in this same request. Otherwise
        // the client gets a JSON success message with swid and must call prompt_save afterwards.
        if (Request.QueryString["xhr"] != null)
        {
            PromptToSave();
            return;
        }
        json = "{ \"status\": \"success\", \"data\":\"export file created successfully.\", \"swid\":" + objCoi.ExportSoftwareId + " }";
        writeToEnd(json);
    }

    /// <summary>
    /// Write Content to End Stream and display same
    /// </summary>
    /// <param name="Content">Request Content as String</param>
    void writeToEnd(string Content)
    {
        Response.Clear();
        Response.Write(Content);
        Response.End();
    }

    /// <summary>
    /// Create MemoryStream by adding Right Export File Xml
    /// </summary>
    /// <param name="TblExport">Export Info as DataTable</param>
    /// <returns>Export Xml as MemoryStream</returns>
    MemoryStream AddExportClientList(int SwId, DataTable TblExport)
    {
        // Produces ClientExportDetail, holding BackUpInfo/IBackUp with SoftwareName and AssYear,
        // followed by ClientList with the DataSet XML (ExportList/TblExportUser rows) written raw.
        MemoryStream strm = new MemoryStream();
        DataSet dsexp = new DataSet("ExportList");
        dsexp.Tables.Add(TblExport);
        XmlTextWriter xml = new XmlTextWriter(strm, null);
        xml.WriteStartDocument();
        // The helper is only given the year and is not otherwise used in this method.
        DBBackupRestore.commonDataFunctions dataFunc = new DBBackupRestore.commonDataFunctions();
        dataFunc.SetYear(year.ToString());
        xml.WriteStartElement("ClientExportDetail");
        xml.WriteStartElement("BackUpInfo");
        xml.WriteStartElement("IBackUp");
        // SoftwareName is BrineVik only for SwId 16, and RenlarelInvoice for every other id,
        // including 21.
        if (SwId == 16)
            wxs(xml, "SoftwareName", "BrineVik");
        else
            wxs(xml, "SoftwareName", "RenlarelInvoice");
        wxs(xml, "AssYear", year.ToString());
        xml.WriteEndElement();
        xml.WriteEndElement();
        xml.WriteStartElement("ClientList");
        xml.WriteRaw(dsexp.GetXml());
        xml.WriteEndElement();
        xml.WriteEndElement();
        // Flush pushes the buffered writer output into the stream before it is rewound. Without it
        // the returned stream could be incomplete.
        xml.Flush();
        strm.Position = 0;
        return strm;
    }

    /// <summary>
    /// Writes one element holding escaped text, for example &lt;AssYear&gt;2023&lt;/AssYear&gt;.
    /// </summary>
    void wxs(XmlTextWriter xw, string sNodeName, string sNodeData)
    {
        xw.WriteStartElement(sNodeName);
        xw.WriteString(sNodeData);
        xw.WriteEndElement();
    }
}
