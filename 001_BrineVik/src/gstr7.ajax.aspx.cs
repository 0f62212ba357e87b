/*
 * Answers the AJAX calls of a GST return page: TDS entries kept through usp_gst_GSTR7_TDS, plus
 * bulk correction of invoice data, reconciliation reports and auto-invoice settings. Page_Load
 * copies the request parameters, reads the company code from session, opens a data connection for
 * the requested year, and then runs one handler chosen by the action parameter. Each handler reads
 * its own extra parameters from that copy and calls a stored procedure, where a qrytype or QType
 * number selects the operation. It answers with a JSON string, plain text or an Excel download,
 * and most handlers finish through SendResponse, which ends the response. The fields set in
 * Page_Load must be filled before any handler runs, and two handlers replace the connection with
 * one to a different database.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using GSTExtLib;
using GSTExtLib.GST.Client;
using System.Web.Script.Serialization;
using System.Web.Configuration;
using System.Data.OleDb;
using GSTRJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using NativeExcel;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Core;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Net.Mail;
using HtmlAgilityPack;
using GSTREFiling;
using Microsoft.Practices.EnterpriseLibrary.Data;
using GstHandler;
using EWayBillSystem;
using System.Xml.Serialization;
using System.Xml;
using System.Drawing;
using System.IO.Compression;

public partial class BrineVik_GSTR7_gstr7_ajax : System.Web.UI.Page
{
    /// <summary>
    /// Copy of Request.Params made in Page_Load. Handlers read their inputs from this collection,
    /// except where a handler reads Request.Form[0], the raw input stream or an uploaded file.
    /// </summary>
    NameValueCollection q;
    /// <summary>
    /// Opened in Page_Load for the database ID and the numeric year. getautoinvoiceData and
    /// saveautoinvoice overwrite it with a connection to another software ID at year 0 before
    /// making their own calls.
    /// </summary>
    EvraNia.CommFunctions.dataConnSQL dcn;

    /// <summary>
    /// Year and Period come straight from the request strings. Year must parse as an integer
    /// because Page_Load converts it to build the connection.
    /// </summary>
    string Year;
    /// <summary>
    /// Company code taken from the GstCodeNo session entry. Nearly every stored procedure call
    /// passes it as the code number, and the few SQL text statements embed it with single quotes
    /// doubled.
    /// </summary>
    string sCodeNo;
    string Period;

    /// <summary>
    /// Client master record, created only by tdsdeduction and revisetds, which put its state_code
    /// and gstin values into their JSON reply.
    /// </summary>
    ClientMaster client;

    /// <summary>
    /// Entry point for every AJAX call. The fields are set first, then the action name selects one
    /// handler; no handler runs for an unknown or absent action.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Request.Params combines the query string, form, cookies and server variables, so a
        // handler can receive a value under the same name from either the URL or the posted form.
        q = new NameValueCollection(Request.Params);
        if (q.Count > 0)
        {
            // Throws if the GstCodeNo session entry is missing, because ToString is called on it
            // directly. A caller therefore needs a session that already holds a company code.
            sCodeNo = Session["GstCodeNo"].ToString();
            Period = q["period"];
            Year = q["year"];

            // Convert.ToInt32 throws on a missing or non-numeric year, which stops the request
            // before any handler is chosen.
            dcn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(Year));

            // Action names are matched exactly and case-sensitively. Some names differ only by
            // case or a trailing digit, such as getmismatchTallydetails and
            // getmismatchtallydetails1, and each maps to a distinct handler.
            switch (q["action"])
            {
                case "tdsdeduction":
                    tdsdeduction();
                    break;
                case "Savegstr7":
                    Savegstr7();
                    break;
                case "revisetds":
                    revisetds();
                    break;
                case "SaveRevisegstr7":
                    SaveRevisegstr7();
                    break;
                case "tdsLiability":
                    tdsLiability();
                    break;
                case "SaveTDSLiabilitygstr7":
                    SaveTDSLiabilitygstr7();
                    break;
                case "deletegstr7TDS":
                    deletegstr7TDS();
                    break;
                case "saveautoinvoice":
                    saveautoinvoice();
                    break;
                case "getautoinvoiceData":
                    getautoinvoiceData();
                    break;
                case "getReverseCharge":
                    getReverseCharge();
                    break;
                case "getMisMatchTally":
                    getMisMatchTally();
                    break;
                case "getmismatchTallydetails":
                    getMisMatchTallyDetails();
                    break;
                case "getmismatchtallydetails1":
                    getMisMatchTallyDetails1();
                    break;
                case "getTotalGST":
                    getTotalGST();
                    break;
                case "getBulkUpdate":
                    getBulkUpdate();
                    break;
                case "savebulkitem":
                    SaveBulkItem();
                    break;
                case "savebulkitem1":
                    SaveBulkUpdate1();
                    break;
                case "getBulkReplace":
                    getBulkReplace();
                    break;
                case "getBulkReplaceVarify":
                    getBulkReplaceVarify();
                    break;
                case "savebulkreplace":
                    SaveBulkReplace();
                    break;
                case "reportTallyReconciliation":
                    reportTallyReconciliation();
                    break;
                case "checkbulkstatus2":
                    checkbulkstatus2();
                    break;
                case "getbulkdetails":
                    getbulkdetails();
                    break;
                case "savebulkFinal":
                    savebulkFinal();
                    break;
                case "AcceptB2CS":
                    AcceptB2CS();
                    break;
                case "transfer_advancedata":
                    transfer_advancedata();
                    break;
                case "removegstin":
                    DeleteGSTINWithSelection();
                    break;
                case "UpdateBulkNameByGSTIN":
                    UpdateBulkNameByGSTIN();
                    break;
                case "refresherror":
                    refresherror();
                    break;
                case "updatetemptable":
                    updateTempTable();
                    break;
                case "exportexcelfile":
                    ExportExcelFile();
                    break;
                case "importexcelfile":
                    ImportExcelFile();
                    break;
                case "updateRecordInBlank":
                    updateRecordInBlank();
                    break;
                case "editInvoiceSetting":
                    editInvoiceSetting();
                    break;
                case "getb2c":
                    getb2c();
                    break;
                case "getb2csNew":
                    getb2csNew();
                    break;
                case "setfiledEntriesAmendment":
                    setfiledEntriesAmendment();
                    break;
                case "setPeriodFromMaster":
                    setPeriodFromMaster();
                    break;
                case "getBulkReplaceB2CSWN":
                    getBulkReplaceB2CSWN();
                    break;
                case "FiledB2CSAmend":
                    FiledB2CSAmend();
                    break;
                case "SaveAATO":
                    SaveAATO();
                    break;
            }
        }
    }
    /// <summary>
    /// Reads one scalar from usp_co_autoInvoice with qrytype 4 through a separate connection to
    /// another software ID at year 0, which leaves the shared connection untouched. The value goes
    /// back as the data string of a success envelope.
    /// </summary>
    private void editInvoiceSetting()
    {

        EvraNia.CommFunctions.dataConnSQL dcnInvoice = new EvraNia.CommFunctions.dataConnSQL(EvraNia.CommFunctions.sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        String readedPath;
        String invType = q["invoiceFlag"];
        String suptype = q["supply_type"];

        readedPath = dcnInvoice.ExecSclrQry("usp_co_autoInvoice", "@qrytype~@codeno~@year~@invoiceFlag~@supply_type", new object[] { 4, sCodeNo, Year, invType,suptype});
        string sVal = "{\"status\":\"success\", \"data\":\"" + readedPath + "\"}";
        SendResponse(sVal);
    }
    /// <summary>
    /// Runs a non-query on usp_gst_invoicerevcrd with the detail type, record name, new value,
    /// replacement mode and old GSTIN, and reports the returned count as the data string.
    /// </summary>
    private void updateRecordInBlank()
    {
        string dtlType = q["dtlType"];
        string rec_name = q["rec_name"];
        string newvalue = q["newvalue"];
        string repWith = q["repWith"];
        String oldGSTIN = q["oldGSTIN"];
        // When the new value is the text Legal Name, the record name is taken from rec_name1
        // instead of rec_name, so the client must send rec_name1 in that case.
        if (newvalue == "Legal Name") rec_name = q["rec_name1"];
        // The query type depends on formno: 7 gives 221, 8 gives 222, and any other value keeps
        // 22. formno must be present because ToString is called on it.
        int formNo = 22;
        if (q["formno"].ToString() == "7") //for GSTR7
        {
            formNo = 221;
        }
        else if (q["formno"].ToString() == "8")
        {
            formNo = 222;
        }
        int retval = dcn.ExecNonQry("usp_gst_invoicerevcrd", "@qrytype~@codeno~@finyear~@period~@dtlType~@rec_name~@newvalue~@repWith~@oldGSTIN", new object[] { formNo, sCodeNo, Year, Period, dtlType, rec_name, newvalue, repWith, oldGSTIN });
        string sVal = "{\"status\":\"success\", \"data\":\"" + retval + "\"}";
        SendResponse(sVal);
    }
    /// <summary>
    /// Imports a spreadsheet of GSTIN pairs. The first uploaded file is saved to the Format folder,
    /// read into a table, filtered to rows whose third column looks like a GSTIN, and sent as XML
    /// to usp_gst_invoicerevcrd with qrytype 21. The reply is written without ending the response.
    /// </summary>
    private void ImportExcelFile()
    {
        HttpPostedFile f = Request.Files[0];
        // The folder is created on first use so that SaveAs can write into it.
        string strUploadFolder = HttpContext.Current.Server.MapPath("~/BrineVik/Format");
        if (!Directory.Exists(strUploadFolder))
            Directory.CreateDirectory(strUploadFolder);
        // Every upload is saved under its own file name, so two imports running at once do not
        // share a file.
        String fileLocation = Path.Combine(strUploadFolder, "copybulkGSTINUpdate_" + Guid.NewGuid().ToString("N") + ".xls");
        f.SaveAs(fileLocation);
        ImportExportLibrary.ExcelLib xlsLib = new ImportExportLibrary.ExcelLib();
        // FillExcelInTable yields generic columns Column1 to Column3. Column2 and Column3 carry
        // the old and new GSTIN, and Column1 is reused below as a scratch flag.
        DataTable dtExcel = xlsLib.FillExcelInTable(fileLocation, 0x1, 0x3, 0x1, 0x3, false);
        // Matches a 15-character GSTIN: two digits, five letters, four digits, one letter, a digit
        // 1-9 or a letter, one of Z, 1-9 or A-J, and one alphanumeric. The pattern has no anchors,
        // so a cell passes when any part of it matches; 27ABCDE1234F1Z5 is valid, and so is the
        // same text with extra characters around it.
        Regex gstinRegexp = new Regex(@"[0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[Zz1-9A-Ja-j]{1}[0-9a-zA-Z]{1}", RegexOptions.IgnoreCase);
        dtExcel.TableName = "Table0";
        DataView dv = dtExcel.DefaultView;
        // Rows with an empty new GSTIN are dropped before validation. ToTable builds a new table,
        // so the DataView filter does not carry into later steps.
        dv.RowFilter = "Column3<>''";
        dtExcel = dv.ToTable();
        // Each remaining row is marked valid or invalid in Column1, which overwrites whatever that
        // spreadsheet column held.
        foreach (DataRow dr in dtExcel.Rows)
            if (gstinRegexp.Match(dr["Column3"].ToString()).Length > 0)
                dr["Column1"] = "valid";
            else
                dr["Column1"] = "invalid";
        dv = dtExcel.DefaultView;
        // Only valid rows go on to the database; invalid ones are left out and are not reported to
        // the client.
        dv.RowFilter = "Column1='valid'";
        dtExcel = dv.ToTable();
        // The renames set the element names in the generated XML, which become oldgstin and
        // newgstin inside Table0 elements.
        dtExcel.Columns["Column2"].ColumnName = "oldgstin";
        dtExcel.Columns["Column3"].ColumnName = "newgstin";
        dtExcel.Columns.Remove("Column1");
        // The NewDataSet name and the Table0 table name together set the XML shape that the stored
        // procedure parses.
        DataSet dsExcel = new DataSet("NewDataSet");
        dsExcel.Tables.Add(dtExcel);
        dcn.ExecNonQry("usp_gst_invoicerevcrd", "@qrytype~@codeNo~@xmlDt", new object[] { 21, sCodeNo,  dsExcel.GetXml() });
        var sVal = "ok";
        sVal = "{ \"status\":\"success\", \"data\": \" " + sVal + " \" }";
        Response.Write(sVal);
        // The saved copy is deleted last, after the database call and the reply text.
        File.Delete(fileLocation);
    }
    /// <summary>
    /// Builds an Excel workbook from the bulkGSTINUpdate.xls template and returns it as Base64
    /// inside JSON or as a file download, depending on the err parameter. The bulkGSTIN type lists
    /// records for bulk update. The bulkGSTINnew type lists records or validation errors drawn from
    /// the database or the session.
    /// </summary>
    private void ExportExcelFile()
    {
        MemoryStream ms = new MemoryStream();
        ImportExportLibrary.ExcelLib xlLib = new ImportExportLibrary.ExcelLib();
        string strFile = "";

        string exceltype = q["excelType"];
        // Equals throws when excelType is missing. For any value other than the two handled names,
        // strFile stays empty and the stream stays empty.
        if (exceltype.Equals("bulkGSTIN"))
        {
            strFile = "bulkGSTINUpdate.xls";
            ms = new MemoryStream(File.ReadAllBytes(Server.MapPath("..//Format//" + strFile)));
            DataTable dtXlsTableData = new DataTable();

            string dtlType = q["dtlType"];
            string updType = q["updType"];
            string repWith = q["repWith"];

            // Same formno mapping as getBulkReplace: 7 gives 111, 8 gives 112, and any other value
            // gives 11.
            int formNo = 11;
            if (q["formno"].ToString() == "7") //for GSTR7
            {
                formNo = 111;
            }
            else if (q["formno"].ToString() == "8")
            {
                formNo = 112;
            }
            dtXlsTableData = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period~@dtlType~@updType~@repWith", new Object[] { formNo, sCodeNo, Period, dtlType, updType, repWith }).Tables[0];
            // srno is removed before the sheet is filled, and Remove throws if the procedure does
            // not return that column.
            dtXlsTableData.Columns.Remove("srno");
            ms = xlLib.FillTableInExcel(ms, dtXlsTableData, 1, 2, 0);
        }
        if (exceltype.Equals("bulkGSTINnew"))
        {
            strFile = "bulkGSTINUpdate.xls";
            ms = new MemoryStream(File.ReadAllBytes(Server.MapPath("..//Format//" + strFile)));

            string dtlType = q["dtlType"];
            string updType = q["updType"];
            string repWith = q["repWith"];
            string rType = q["rType"];
            string errorStatus = q["errorStatus"];
            string GSTIN = q["GSTIN"];

            DataSet dsTableData = new DataSet();
            DataTable dtErrorList = new DataTable("JsonErrors");
            // For status PE the error list is read from the database with qrytype 23. Any other
            // status uses the table cached in session under Gstr1Errortbl, which is null when no
            // earlier step stored it.
            if (errorStatus == "PE")
            {
                dtErrorList = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period", new object[] { 23, sCodeNo, Period }).Tables[0];
                // Naming the table JsonErrors gives its rows that element name when the set is
                // turned into XML below.
                dtErrorList.TableName = "JsonErrors";
            }
            else
                dtErrorList = (DataTable)Session["Gstr1Errortbl"];

            DataSet dsXmlUpd = new DataSet();
            if (dtErrorList != null && updType == "1")
            {
                // A copy is added because a DataTable can belong to only one DataSet, and the
                // table from FillDataset already belongs to its own result set.
                dsXmlUpd.Tables.Add(dtErrorList.Copy());
                dsXmlUpd.AcceptChanges();

                // A non-empty GSTIN narrows the query to that GSTIN with qrytype 24 and does not
                // use the error list. GSTIN must be sent, since its Length is read.
                if (GSTIN.Length > 0)
                    dsTableData = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period~@GSTIN", new object[] { 24, sCodeNo, Period, GSTIN });
                else
                    dsTableData = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period~@dtlType~@updType~@repWith~@xmlDt~@rType", new object[] { 19, sCodeNo, Period, dtlType, updType, repWith, dsXmlUpd.GetXml(), rType });
                dsTableData.Tables[0].TableName = "tblbulk";
            }
            else if (dtErrorList != null && updType == "2")
            {
                // In error-list mode, rows about the ctin column are left out and the filtered
                // rows become the data table.
                DataView dvErrorList = dtErrorList.DefaultView;
                dvErrorList.RowFilter = "PColName <> 'ctin'";
                dsTableData.Tables.Add(dvErrorList.ToTable());
                dsTableData.Tables[0].TableName = "tblbulk";
            }
            else
                dsTableData.Tables.Add("tblbulk");

            // For updType 1, srno and gstinStatus are removed when present. The final else branch
            // adds an empty tblbulk that has neither column.
            if (updType == "1")
            {
                if (dsTableData.Tables[0].Columns.Contains("srno")) dsTableData.Tables[0].Columns.Remove("srno");
                if (dsTableData.Tables[0].Columns.Contains("gstinStatus")) dsTableData.Tables[0].Columns.Remove("gstinStatus");
            }
            else
            {
                // The header row is written at the first row position and the data one row lower,
                // so the error rows sit under these six captions.
                DataTable dtHeader = new DataTable();
                dtHeader.Columns.Add("c0");
                dtHeader.Columns.Add("c1");
                dtHeader.Columns.Add("c2");
                dtHeader.Columns.Add("c3");
                dtHeader.Columns.Add("c4");
                dtHeader.Columns.Add("c5");
                dtHeader.Rows.Add(dtHeader.NewRow());
                dtHeader.Rows[0][0] = "Name Of Dealer";
                dtHeader.Rows[0][1] = "GSTIN";
                dtHeader.Rows[0][2] = "Type of Supply";
                dtHeader.Rows[0][3] = "Number";
                dtHeader.Rows[0][4] = "Date";
                dtHeader.Rows[0][5] = "Error Desc";
                ms = xlLib.FillTableInExcel(ms, dtHeader, 1, 1, 0);

                string error = "";
                string errorDetails = "";
                for (int i = 0; i < dsTableData.Tables[0].Rows.Count; i++)
                {
                    error = dsTableData.Tables[0].Rows[i]["ErrorDesc"].ToString();
                    errorDetails = dsTableData.Tables[0].Rows[i]["ValueEntered"].ToString();
                    // Error texts that contain HSN Code are rewritten to show the value entered.
                    // For example, ErrorDesc "Invalid HSN Code length" with ValueEntered 99 splits
                    // into "Invalid " and " length" and becomes "HSN Code (99) length". Text
                    // before the first HSN Code and after any second one is dropped, and other
                    // texts are written back unchanged.
                    if (error.Split(new string[] { "HSN Code" }, StringSplitOptions.None).Length > 1)
                        dsTableData.Tables[0].Rows[i]["ErrorDesc"] = "HSN Code (" + errorDetails + ")" + error.Split(new string[] { "HSN Code" }, StringSplitOptions.None)[1];
                    else
                        dsTableData.Tables[0].Rows[i]["ErrorDesc"] = error;

                }
                // Helper columns are removed and the remaining six are reordered to match the
                // header captions. Each Remove and SetOrdinal throws if its column is absent,
                // except link1, which is checked first.
                if (dsTableData.Tables[0].Columns.Contains("link1")) dsTableData.Tables[0].Columns.Remove("link1");
                dsTableData.Tables[0].Columns.Remove("PgPath");
                dsTableData.Tables[0].Columns.Remove("ValueEntered");
                dsTableData.Tables[0].Columns.Remove("DataType");
                dsTableData.Tables[0].Columns.Remove("Invid");
                dsTableData.Tables[0].Columns.Remove("IsEditable");
                dsTableData.Tables[0].Columns.Remove("PColName");
                dsTableData.Tables[0].Columns["cname"].SetOrdinal(0);
                dsTableData.Tables[0].Columns["gstin"].SetOrdinal(1);
                dsTableData.Tables[0].Columns["blockName"].SetOrdinal(2);
                dsTableData.Tables[0].Columns["inum"].SetOrdinal(3);
                dsTableData.Tables[0].Columns["idt"].SetOrdinal(4);
                dsTableData.Tables[0].Columns["ErrorDesc"].SetOrdinal(5);
            }

            ms = xlLib.FillTableInExcel(ms, dsTableData.Tables[0], 1, 2, 0);
        }
        string jsonstrFinal = "";
        string bytearray = "";
        // The whole stream is copied into one byte array, which both the JSON path and the
        // download path use.
        byte[] bb = new byte[ms.Length];
        ms.Read(bb, 0, (int)ms.Length);
        ms.Close();
        // Base64 data is produced only when strFile names an existing file. For an unknown
        // excelType the path names the Format folder itself, so File.Exists is false and the data
        // string is empty.
        if (File.Exists(Server.MapPath("..//Format//" + strFile)))
            bytearray = Convert.ToBase64String(bb);
        // err must be present. The value false, in any case, returns JSON; any other value streams
        // the workbook as an attachment named after the export type.
        if (q["err"].ToLower() == "false")
        {
            jsonstrFinal = "{\"status\":\"success\",\"data\":\"" + bytearray + "\"}";
            SendResponse(jsonstrFinal);
        }
        else
        {
            Response.Clear();
            Response.Buffer = true;
            Response.ContentType = "application/vnd.ms-excel";

            if (exceltype.Equals("bulkGSTIN"))
                Response.AddHeader("Content-Disposition", "attachment;filename=BulkUpdate.xls");
            else
                Response.AddHeader("Content-Disposition", "attachment;filename=ValidationErrors.xls");

            Response.BinaryWrite(bb);
            Response.End();
        }
    }
    /// <summary>
    /// Calls qrytype 17 with supply type out. The response carries ok whatever the procedure
    /// returns, so only an exception changes the outcome.
    /// </summary>
    private void transfer_advancedata()
    {
        string valueS = dcn.ExecSclrQry("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period~@supplytype", new object[] { 17, sCodeNo, Period, "out" });
        valueS = "ok";
        string sVal = "{\"status\":\"success\", \"data\":\"" + valueS + "\"}";
        SendResponse(sVal);
    }
    /// <summary>
    /// Sets the isUpdate flag for one invoice in two tempdb tables through SQL text: unticked rows
    /// get 1 and ticked rows get 0. No reply is written, and the response is not ended here.
    /// </summary>
    private void updateTempTable()
    {
        int invid = Convert.ToInt32(q["invid"]);
        Period = q["period"];
        int updstatus = 0;
        // Convert.ToBoolean accepts true or false in any case and returns false for a missing
        // value, so an absent tick gives isUpdate 1. Any other text throws FormatException.
        if (!Convert.ToBoolean(q["tick"])) updstatus = 1;
        // invid and period are converted to numbers and the code number's quotes are doubled
        // before these values go into the SQL text. Non-numeric input throws before any statement
        // runs.
        long periodNo = Convert.ToInt64(Period);
        string codeNo = sCodeNo.Replace("'", "''");
        // The first table is matched by code, period and invoice id. The second is matched only by
        // code and invoice id, so its update reaches rows of that invoice id in any period.
        dcn.ExecSclrQryText("update tempdb.dbo.tbl_sgt_bulkUpdateOnWhich set isUpdate=" + Convert.ToInt16(updstatus) + " where codeno='" + codeNo + "' and period=" + periodNo + " and invid=" + invid + " ");
        dcn.ExecSclrQryText("update tempdb.dbo.tbl_sgt_bulkUpdate set isUpdate=" + Convert.ToInt16(updstatus) + " where codeno='" + codeNo + "' and invid=" + invid + " ");

    }
    /// <summary>
    /// Runs two steps in order. First, qrytype 16 returns the scalar that is sent back as data;
    /// then qrytype 14 runs with the record name and new value, and the dataset it returns is not
    /// read here.
    /// </summary>
    private void savebulkFinal()
    {
        string dtlType = q["dtlType"];
        string repWith = q["repWith"];
        string valueS = dcn.ExecSclrQry("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period~@dtlType~@repWith", new object[] { 16, sCodeNo, Period, dtlType, repWith });

        string rec_name = q["rec_name"];
        string newvalue = q["newvalue"];
        String oldGSTIN = q["oldGSTIN"];
        dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeno~@finyear~@period~@dtlType~@rec_name~@newvalue~@repWith~@oldGSTIN",
            new object[] { 14, sCodeNo, Year, Period, dtlType, rec_name, newvalue, repWith, oldGSTIN });

        string sVal = "{\"status\":\"success\", \"data\":\"" + valueS + "\"}";
        SendResponse(sVal);
    }
    /// <summary>
    /// Deserializes the first posted form field into a DataSet, drops the tick, id and cname
    /// columns, and sends the rest as XML with qrytype 267. Each Remove throws if the client left
    /// that column out, and flagB2CS must be an integer string.
    /// </summary>
    private void AcceptB2CS()
    {
        string dtlType = q["dtlType"];
        int flagB2CS = Convert.ToInt32(q["flagB2CS"]);
        var sVal = "ok";
        // Request.Form[0] is the first posted field whatever its name, so the JSON must come first
        // in the body.
        var sData = Request.Form[0];
        var ds_profile_importedData = (DataSet)getObjFromJSON(sData, typeof(DataSet));
        ds_profile_importedData.Tables[0].Columns.Remove("tick");
        ds_profile_importedData.Tables[0].Columns.Remove("id");
        ds_profile_importedData.Tables[0].Columns.Remove("cname");
        string xmldata = ds_profile_importedData.GetXml();
        sVal = dcn.ExecSclrQry("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period~@dtlType~@finyear~@xmlDt~@flagB2CS", new object[] { 267, sCodeNo, Period, dtlType, Year, xmldata, flagB2CS });
        sVal = "{\"status\":\"success\", \"data\":\"" + sVal + "\"}";
        SendResponse(sVal);
    }
    /// <summary>
    /// Runs qrytype 15 with the given filter values. The first table is named Details because
    /// getJSON turns table names into the property names the client reads.
    /// </summary>
    private void getbulkdetails()
    {
        string dtlType = q["dtlType"];
        string rec_name = q["rec_name"];
        string newvalue = q["newvalue"];
        string gstin = q["gstin"];
        string repWith = q["repWith"];
        DataSet dsUpd = new DataSet();
        dsUpd = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period~@dtlType~@rec_name~@gstin~@repWith~@newvalue",
            new object[] { 15, sCodeNo, Period, dtlType, rec_name, gstin, repWith, newvalue });
        dsUpd.Tables[0].TableName = "Details";

        string jsonstrFinal = getJSON(dsUpd);
        jsonstrFinal = "{\"status\":\"success\", \"data\":" + jsonstrFinal + "}";
        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Posts the client's rows as XML. updType 1 first renames oldvalue to gstinI, so the XML
    /// element carries that name, and uses qrytype 255; any other updType uses 25 with the rows as
    /// sent.
    /// </summary>
    private void getb2c()
    {
        string dtlType = q["dtlType"];


        var sData = Request.Form[0];
        var ds_profile_importedData = (DataSet)getObjFromJSON(sData, typeof(DataSet));
        string updType = q["updType"];
        DataSet b2csdt = new DataSet();
        if (updType == "1")
        {
            // Throws if updType is 1 and the posted table has no oldvalue column.
            ds_profile_importedData.Tables[0].Columns["oldvalue"].ColumnName = "gstinI";
            b2csdt = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeNo~@finyear~@period~@dtlType~@xmlDt", new object[] { 255, sCodeNo, Year, Period, dtlType, ds_profile_importedData.GetXml() });
        }
        else
            b2csdt = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeNo~@finyear~@period~@dtlType~@xmlDt", new object[] { 25, sCodeNo, Year, Period, dtlType, ds_profile_importedData.GetXml() });

        b2csdt.Tables[0].TableName = "tblbulk";
        string jsonstrFinal = getJSON(b2csdt);
        string sVal = "{\"status\":\"success\", \"data\":" + jsonstrFinal + "}";
        SendResponse(sVal);
    }
    /// <summary>
    /// Runs qrytype 256 with the return status. The result must contain at least two tables, which
    /// are named tblbulk and table1 for the client.
    /// </summary>
    private void getb2csNew()
    {
        string dtlType = q["dtlType"];
        var sData = Request.Form[0];
        var ds_profile_importedData = (DataSet)getObjFromJSON(sData, typeof(DataSet));
        string RetStatus = q["RetStatus"];
        DataSet b2csdt = new DataSet();
        b2csdt = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeNo~@finyear~@period~@dtlType~@RetStatus~@xmlDt", new object[] { 256, sCodeNo, Year, Period, dtlType, RetStatus, ds_profile_importedData.GetXml() });

        b2csdt.Tables[0].TableName = "tblbulk";
        b2csdt.Tables[1].TableName = "table1";
        string jsonstrFinal = getJSON(b2csdt);
        string sVal = "{\"status\":\"success\", \"data\":" + jsonstrFinal + "}";
        SendResponse(sVal);
    }
    /// <summary>
    /// Runs qrytype 2566 with the posted rows as XML, and the first result table is returned as
    /// tblbulk.
    /// </summary>
    private void getBulkReplaceB2CSWN()
    {
        string dtlType = q["dtlType"];
     

        var sData = Request.Form[0];
        var ds_profile_importedData = (DataSet)getObjFromJSON(sData, typeof(DataSet));
        DataSet b2csdt = new DataSet();

        b2csdt = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeNo~@finyear~@period~@dtlType~@xmlDt", new object[] { 2566, sCodeNo, Year, Period, dtlType,  ds_profile_importedData.GetXml() });


        b2csdt.Tables[0].TableName = "tblbulk";
        string jsonstrFinal = getJSON(b2csdt);
        string sVal = "{\"status\":\"success\", \"data\":" + jsonstrFinal + "}";
        SendResponse(sVal);
    }
    /// <summary>
    /// Checks one proposed bulk change with qrytype 14 and returns the first row's tvalid,
    /// currentgst and proposedgst values. With no rows, all three are empty strings.
    /// </summary>
    private void checkbulkstatus2()
    {
        string dtlType = q["dtlType"];
        string rec_name = q["rec_name"];
        string newvalue = q["newvalue"];
        string repWith = q["repWith"];
        string oldGSTIN = q["oldGSTIN"];
        // For ITC replacements, three display labels are shortened before the call: Inputs becomes
        // Input, Input Services becomes Input Service, and Capital Goods becomes Capital. Other
        // values pass unchanged.
        if (repWith == "ITC")
        {
            if (newvalue == "Inputs")
                newvalue = "Input";
            else if (newvalue == "Input Services")
                newvalue = "Input Service";
            else if (newvalue == "Capital Goods")
                newvalue = "Capital";
        }

        DataSet dsUpd = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeno~@finyear~@period~@dtlType~@rec_name~@newvalue~@repWith~@oldGSTIN",
            new object[] { 14, sCodeNo, Year, Period, dtlType, rec_name, newvalue, repWith, oldGSTIN });

        String status = "";
        String currentgst = "";
        String proposedgst = "";
        if (dsUpd.Tables[0].Rows.Count > 0)
        {
            status = dsUpd.Tables[0].Rows[0]["tvalid"].ToString();
            currentgst = dsUpd.Tables[0].Rows[0]["currentgst"].ToString();
            proposedgst = dsUpd.Tables[0].Rows[0]["proposedgst"].ToString();
        }
        string sVal = "{\"status\":\"success\", \"data\":\"" + status + "\", \"currentgst\":\"" + currentgst + "\", \"proposedgst\":\"" + proposedgst + "\"}";
        SendResponse(sVal);
    }
    /// <summary>
    /// Applies a name update keyed by the old value, which is passed as the GSTIN parameter. formno
    /// 7 gives qrytype 201, 8 gives 202, and any other value gives 20. The scalar result is not
    /// read, and success is reported whenever the call does not throw.
    /// </summary>
    private void UpdateBulkNameByGSTIN()
    {
        string dtlType = q["dtlType"];
        string rec_name = q["rec_name"];
        string oldvalue = q["oldvalue"];
        int formNo = 20;
        if (q["formno"].ToString() == "7") //for GSTR7
        {
            formNo = 201;
        }
        else if (q["formno"].ToString() == "8")
        {
            formNo = 202;
        }
        dcn.ExecSclrQry("usp_gst_invoicerevcrd", "@qrytype~@codeno~@finyear~@period~@dtlType~@rec_name~@GSTIN",
            new object[] { formNo, sCodeNo, Year, Period, dtlType, rec_name, oldvalue });

        string sVal = "{\"status\":\"success\"}";
        SendResponse(sVal);
    }
    /// <summary>
    /// Loads the bulk replace grid, with formno choosing 11, 111 or 112. The second table's name
    /// depends on repWith: table1 for category, PERes for b2cs and StateList otherwise. At least
    /// two tables must come back.
    /// </summary>
    private void getBulkReplace()
    {
        string dtlType = q["dtlType"];
        string updType = q["updType"];
        string repWith = q["repWith"];
        int formno = 11;

        if (q["formno"].ToString() == "7") //for GSTR7
        {
            formno = 111;
        }
        else if (q["formno"].ToString() == "8")
        {
            formno = 112;
        }
        DataSet dsUpd = new DataSet();
        dsUpd = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period~@dtlType~@updType~@repWith",
            new object[] { formno, sCodeNo, Period, dtlType, updType, repWith });
        dsUpd.Tables[0].TableName = "tblbulk";
        if (repWith == "category")
            dsUpd.Tables[1].TableName = "table1";
        else if (repWith == "b2cs")
            dsUpd.Tables[1].TableName = "PERes";
        else
            dsUpd.Tables[1].TableName = "StateList";
        string jsonstrFinal = getJSON(dsUpd);
        jsonstrFinal = "{\"status\":\"success\", \"data\":" + jsonstrFinal + "}";

        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Writes the period as HTML-encoded plain text, not JSON. Only when wn is mast and repWith is
    /// gstin is the period first replaced by the scalar from qrytype 27, which uses the old and new
    /// GSTINs; otherwise the request's own period is echoed.
    /// </summary>
    private void setPeriodFromMaster()
    {
        string dtlType = q["dtlType"];
        string updType = q["updType"];
        string repWith = q["repWith"];
        if (q["wn"] == "mast" && repWith == "gstin")
        {
            Period = dcn.ExecSclrQry("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period~@dtlType~@updType~@repWith~@oldGSTIN~@finyear~@GSTIN",
                new object[] { 27, sCodeNo, Period, dtlType, updType, repWith, q["ogstn"], Year, q["ngstn"] });

        }
        Response.Clear();
        Response.Write(HttpUtility.HtmlEncode(Period));
        Response.End();
    }
    /// <summary>
    /// Makes the same data selection as the bulkGSTINnew export but returns it as JSON. The error
    /// list comes from the database for PE and from session otherwise. updType 1 queries records,
    /// updType 2 lists errors, and any other case returns an empty tblbulk.
    /// </summary>
    private void getBulkReplaceVarify()
    {
        string dtlType = q["dtlType"];
        string updType = q["updType"];
        string repWith = q["repWith"];
        string rType = q["rType"];
        string errorStatus = q["errorStatus"];
        string GSTIN = q["GSTIN"];

        DataSet dsUpd = new DataSet();

        DataTable dtErrorList1;
        if (errorStatus == "PE")
        {
            dtErrorList1 = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period", new object[] { 23, sCodeNo, Period }).Tables[0];
            dtErrorList1.TableName = "JsonErrors";
        }
        else
            dtErrorList1 = (DataTable)Session["Gstr1Errortbl"];

        DataSet dsXmlUpd = new DataSet();
        if (dtErrorList1 != null && updType == "1")
        {
            dsXmlUpd.Tables.Add(dtErrorList1.Copy());
            dsXmlUpd.AcceptChanges();

            if (GSTIN.Length > 0)
                dsUpd = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period~@GSTIN", new object[] { 24, sCodeNo, Period, GSTIN });
            else
                dsUpd = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period~@dtlType~@updType~@repWith~@xmlDt~@rType", new object[] { 19, sCodeNo, Period, dtlType, updType, repWith, dsXmlUpd.GetXml(), rType });
            dsUpd.Tables[0].TableName = "tblbulk";
        }
        else if (dtErrorList1 != null && updType == "2")
        {
            DataView dvErrorList1 = dtErrorList1.DefaultView;
            // Keeps every error that is not about ctin, plus ctin errors with no value entered, so
            // ctin rows where a value was typed are left out.
            dvErrorList1.RowFilter = "PColName <> 'ctin' or ( PColName = 'ctin' and ValueEntered = '') ";
            dsUpd.Tables.Add(dvErrorList1.ToTable());
            dsUpd.Tables[0].TableName = "tblbulk";
            // When no errors remain, the set gains the SAVE entries from usp_gst_apicall as
            // tblbulkNew and the prior-year aggregate turnover as tblginfo. The client then
            // receives three tables in that order.
            if (dsUpd.Tables[0].Rows.Count == 0)
            {
                // The return period is the period text followed directly by the year text, with no
                // separator.
                DataTable dtSaveResult = dcn.FillDataset("usp_gst_apicall",
                    "@QType~@returnperiod~@form~@CodeNO~@action",
                    new object[] { 1, q["period"] + Year, 1, sCodeNo, "SAVE" }).Tables[0];
                dsUpd.Tables.Add(dtSaveResult.Copy());
                dsUpd.Tables[1].TableName = "tblbulkNew";
                // The turnover query is SQL text with the code number's quotes doubled. isnull
                // turns a null turnover into 0, but the table is empty if the code has no ginfo
                // row.
                DataTable dtAATO = dcn.FillDataset("select isnull(Aggr_TurnoverPY,0) as Aggr_TurnoverPY from tbl_gst_ginfo where codeno='" + sCodeNo.Replace("'", "''") + "'", CommandType.Text).Tables[0];
                dsUpd.Tables.Add(dtAATO.Copy());
                dsUpd.Tables[2].TableName = "tblginfo";
            }
        }
        else
            dsUpd.Tables.Add("tblbulk");
        string jsonstrFinal = getJSON(dsUpd);
        jsonstrFinal = "{\"status\":\"success\", \"data\":" + jsonstrFinal + "}";
        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Reads the raw request body as JSON holding a data array of objects, each with an oldgstin,
    /// and calls qrytype 18 once per entry. Entries handled before an exception stay handled, and
    /// the reply then reports failed with the exception message.
    /// </summary>
    private void DeleteGSTINWithSelection()
    {
        string dtlType = q["dtlType"];
        string jsonstrFinal;
        try
        {
            String JsonContainer = string.Empty;
            using (Stream stream = Request.InputStream)
            {
                JsonContainer = new StreamReader(stream).ReadToEnd();
            }

            // The cast fails when the body is not a JSON object, and Property returns null when
            // data is absent; either case lands in the catch.
            JObject JsonObj = (JObject)JsonConvert.DeserializeObject(JsonContainer);
            JArray ja = (JArray)JsonObj.Property("data").Value;
            foreach (JObject oJson in ja)
            {
                string oldgstin = oJson["oldgstin"].ToString();
                dcn.ExecSclrQry("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period~@dtlType~@oldgstin", new object[] { 18, sCodeNo, Period, dtlType, oldgstin });
            }


            jsonstrFinal = "{\"status\":\"success\", \"data\":\"done\"}";
        }
        catch (Exception ex)
        {
            jsonstrFinal = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Saves the posted replacement rows as XML with qrytype 12 and the repWith mode.
    /// Deserialization or database errors become a failed envelope carrying the exception message.
    /// </summary>
    private void SaveBulkReplace()
    {
        string sData = string.Empty;
        string dtlType = q["dtlType"];
        string repWith = q["repWith"];
        sData = Request.Form[0];
        string jsonstrFinal;

        try
        {
            var objRecord = (DataSet)getObjFromJSON(sData, typeof(DataSet));
            string result = dcn.ExecSclrQry("usp_gst_invoicerevcrd", "@qrytype~@codeNo~@period~@dtlType~@xmlDt~@repWith", new object[] { 12, sCodeNo, Period, dtlType, objRecord.GetXml(), repWith });
            jsonstrFinal = "{\"status\":\"success\", \"data\":\"" + result + "\"}";
        }
        catch (Exception ex)
        {
            jsonstrFinal = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Runs qrytype 8 for the detail type and reports success without reading any result.
    /// </summary>
    private void SaveBulkUpdate1()
    {
        string dtlType = q["dtlType"];
        dcn.ExecNonQry("usp_gst_invoicerevcrd",
            "@qrytype~@codeno~@period~@dtlType", new object[] { 8, sCodeNo, Period, dtlType });

        string jsonstrFinal = "{\"status\":\"success\"}";
        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Saves the posted bulk item rows with qrytype 10 and the financial year. Errors are caught
    /// and returned as failed with their message.
    /// </summary>
    private void SaveBulkItem()
    {
        string sData = string.Empty;
        string dtlType = q["dtlType"];
        sData = Request.Form[0];
        string jsonstrFinal;

        try
        {
            var objRecord = (DataSet)getObjFromJSON(sData, typeof(DataSet));

            string result = dcn.ExecSclrQry("usp_gst_invoicerevcrd", "@qrytype~@codeNo~@period~@dtlType~@xmlDt~@finyear", new object[] { 10, sCodeNo, Period, dtlType, objRecord.GetXml(), Year });
            jsonstrFinal = "{\"status\":\"success\", \"data\":\"" + result + "\"}";
        }
        catch (Exception ex)
        {
            jsonstrFinal = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// qrytype 7 returns the bulk update grid and a state list, named tblbulk and StateList for the
    /// client. At least two tables must come back.
    /// </summary>
    private void getBulkUpdate()
    {
        string dtlType = q["dtlType"];
        string repWith = q["repWith"];
        DataSet dsUpd = new DataSet();
        dsUpd = dcn.FillDataset("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period~@repWith~@dtlType~@finyear",
            new object[] { 7, sCodeNo, Period, repWith, dtlType, Year });
        dsUpd.Tables[0].TableName = "tblbulk";
        dsUpd.Tables[1].TableName = "StateList";
        string jsonstrFinal = getJSON(dsUpd);
        jsonstrFinal = "{\"status\":\"success\", \"data\":" + jsonstrFinal + "}";

        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Returns two amounts from usp_gst_AccountSummary: txval of the os_gst row in the first table
    /// and txval of the tiitc row in the second. Each amount is 0 when its value is DBNull.
    /// </summary>
    private void getTotalGST()
    {
        DataSet dsSal = new DataSet();

        dsSal = dcn.FillDataset("usp_gst_AccountSummary",
            "@codenoNew~@periodNew~@yearNew",
            new object[] { sCodeNo, Period, Year });
        dsSal.Tables[0].TableName = "Outword";
        dsSal.Tables[1].TableName = "Inword";

        DataView dvOutword = dsSal.Tables[0].DefaultView;
        DataView dvInword = dsSal.Tables[1].DefaultView;

        // Indexing the filtered view throws if no row carries the tag, so the procedure must
        // return both rows.
        dvOutword.RowFilter = "tag = 'os_gst'";
        string osgst = Convert.ToString(dvOutword[0]["txval"] != DBNull.Value ? Convert.ToDecimal(dvOutword[0]["txval"]) : 0);
        dvInword.RowFilter = "tag = 'tiitc'";
        string tiitc = Convert.ToString(dvInword[0]["txval"] != DBNull.Value ? Convert.ToDecimal(dvInword[0]["txval"]) : 0);

        // The serialized tables are replaced on the next line, so the reply holds only the two
        // amounts.
        string jsonstrFinal = getJSON(dsSal);
        jsonstrFinal = "{\"status\":\"success\", \"GSTR1Amt\":" + osgst + ", \"GSTR2Amt\":" + tiitc + "}";

        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Returns the mismatch rows and totals from usp_gst_invoiceMisMatch qrytype 1. It adds seven
    /// account group amounts read from the third result table and two sums built from them.
    /// </summary>
    private void getMisMatchTally()
    {
        string filter = q["filter"];
        DataSet dsSal = new DataSet();

        dsSal = dcn.FillDataset("usp_gst_invoiceMisMatch",
            "@qrytype~@codeno~@Period~@finyear~@filter",
            new object[] { 1, sCodeNo, Period, Year, filter });
        dsSal.Tables[0].TableName = "mismatch";
        dsSal.Tables[1].TableName = "total";

        DataView dvTotal = dsSal.Tables[2].DefaultView;
        string sales = "0";
        // Each group lookup sits in its own empty catch, so a group with no row leaves its amount
        // at 0 instead of failing the request.
        dvTotal.RowFilter = "GroupHead = 'Sales Accounts'";
        try
        {
            sales = Convert.ToString(dvTotal[0]["AMOUNT"] != DBNull.Value ? Convert.ToDecimal(dvTotal[0]["AMOUNT"]) : 0);
        }
        catch (Exception)
        {
        }
        dvTotal.RowFilter = "GroupHead = 'Purchase Accounts'";
        string purchase = "0";
        try
        {
            purchase = Convert.ToString(dvTotal[0]["AMOUNT"] != DBNull.Value ? Convert.ToDecimal(dvTotal[0]["AMOUNT"]) : 0);
        }
        catch (Exception)
        {
        }
        dvTotal.RowFilter = "GroupHead = 'Direct Incomes'";
        string directincome = "0";
        try
        {
            directincome = Convert.ToString(dvTotal[0]["AMOUNT"] != DBNull.Value ? Convert.ToDecimal(dvTotal[0]["AMOUNT"]) : 0);
        }
        catch (Exception)
        {
        }
        dvTotal.RowFilter = "GroupHead = 'Indirect Incomes'";
        string indirectincome = "0";
        try
        {
            indirectincome = Convert.ToString(dvTotal[0]["AMOUNT"] != DBNull.Value ? Convert.ToDecimal(dvTotal[0]["AMOUNT"]) : 0);
        }
        catch (Exception)
        {
        }
        dvTotal.RowFilter = "GroupHead = 'Direct Expenses'";
        string directexpense = "0";
        try
        {
            directexpense = Convert.ToString(dvTotal[0]["AMOUNT"] != DBNull.Value ? Convert.ToDecimal(dvTotal[0]["AMOUNT"]) : 0);
        }
        catch (Exception)
        {
        }
        dvTotal.RowFilter = "GroupHead = 'Indirect Expenses'";
        string indirectexpense = "0";
        try
        {
            indirectexpense = Convert.ToString(dvTotal[0]["AMOUNT"] != DBNull.Value ? Convert.ToDecimal(dvTotal[0]["AMOUNT"]) : 0);
        }
        catch (Exception)
        {
        }
        dvTotal.RowFilter = "GroupHead = 'Fixed Assets'";
        string fixedassets = "0";
        try
        {
            fixedassets = Convert.ToString(dvTotal[0]["AMOUNT"] != DBNull.Value ? Convert.ToDecimal(dvTotal[0]["AMOUNT"]) : 0);
        }
        catch (Exception)
        {
        }
        // The sales total adds sales, direct incomes and indirect incomes. The purchase total adds
        // purchase, direct and indirect expenses, and fixed assets. For example, sales 1000,
        // direct incomes 200 and no indirect incomes row give totSale 1200.
        string totSale = Convert.ToString(Convert.ToDecimal(sales) + Convert.ToDecimal(directincome) + Convert.ToDecimal(indirectincome));
        string totPurchase = Convert.ToString(Convert.ToDecimal(purchase) + Convert.ToDecimal(directexpense) + Convert.ToDecimal(indirectexpense) + Convert.ToDecimal(fixedassets));

        string jsonstrFinal = getJSON(dsSal);

        // The amounts are written as bare JSON numbers, not quoted strings.
        jsonstrFinal = "{\"status\":\"success\", \"data\":" + jsonstrFinal + ", \"SalesAccount\":" + sales + ", \"PurchaseAccount\":" + purchase +
        ", \"DirectIncomes\":" + directincome + ", \"IndirectIncomes\":" + indirectincome + ", \"DirectExpenses\":" + directexpense + ", \"IndirectExpenses\":" + indirectexpense + ", \"FixedAssets\":" + fixedassets + ", \"totSale\":" + totSale + ", \"totPurchase\":" + totPurchase + "}";

        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Runs qrytype 2 of the mismatch procedure for one ledger and supply type. The tables are
    /// named Details and total for the client.
    /// </summary>
    private void getMisMatchTallyDetails()
    {
        string filter = q["filter"];
        string ledgerName = q["ledgerName"];
        string TypeOfSupply = q["TypeOfSupply"];
        DataSet dsSal = new DataSet();

        dsSal = dcn.FillDataset("usp_gst_invoiceMisMatch",
            "@qrytype~@codeno~@Period~@finyear~@ledgerName~@TypeOfSupply~@filter",
            new object[] { 2, sCodeNo, Period, Year, ledgerName, TypeOfSupply, filter });
        dsSal.Tables[0].TableName = "Details";
        dsSal.Tables[1].TableName = "total";

        string jsonstrFinal = getJSON(dsSal);
        jsonstrFinal = "{\"status\":\"success\", \"data\":" + jsonstrFinal + "}";
        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Same as getMisMatchTallyDetails but with qrytype 3.
    /// </summary>
    private void getMisMatchTallyDetails1()
    {
        string filter = q["filter"];
        string ledgerName = q["ledgerName"];
        string TypeOfSupply = q["TypeOfSupply"];
        DataSet dsSal = new DataSet();

        dsSal = dcn.FillDataset("usp_gst_invoiceMisMatch",
            "@qrytype~@codeno~@Period~@finyear~@ledgerName~@TypeOfSupply~@filter",
            new object[] { 3, sCodeNo, Period, Year, ledgerName, TypeOfSupply, filter });
        dsSal.Tables[0].TableName = "Details";
        dsSal.Tables[1].TableName = "total";

        string jsonstrFinal = getJSON(dsSal);
        jsonstrFinal = "{\"status\":\"success\", \"data\":" + jsonstrFinal + "}";
        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Loads reverse-charge data with qrytype 2. The second result table is then split into one
    /// table per row of the first, each named by that row's show value.
    /// </summary>
    private void getReverseCharge()
    {
        string tabfilter = q["tabfilter"];
        string subtabFilter = q["subtabFilter"];
        DataSet dsRRG = new DataSet();

        dsRRG = dcn.FillDataset("usp_gst_invoicerevcrd",
            "@qrytype~@codeno~@Period~@tabfilter~@type",
            new object[] { 2, sCodeNo, Period, tabfilter, subtabFilter });
        // Names are assigned before the second table is removed. After RemoveAt, the named tables
        // keep their names while their positions move down by one.
        dsRRG.Tables[0].TableName = "expand";
        dsRRG.Tables[2].TableName = "total";
        dsRRG.Tables[3].TableName = "tblRegister";
        dsRRG.Tables[4].TableName = "tblURD";

        DataTable dt = new DataTable();
        dt = dsRRG.Tables[1].Copy();
        dsRRG.Tables.RemoveAt(1);
        for (int i = 0; i < dsRRG.Tables[0].Rows.Count; i++)
        {
            DataRow[] dRow = null;
            // idtDy goes into the filter unquoted, so it is compared as a number and must be
            // numeric text.
            dRow = dt.Select("idtDy=" + dsRRG.Tables[0].Rows[i]["idtDy"].ToString());
            // Merge places the rows in a table named like their source table. Since the previous
            // merged table was renamed, each pass adds a new last table, which is then given the
            // show value. Two rows with the same show value make the rename throw, because table
            // names must be unique.
            dsRRG.Merge(dRow);
            dsRRG.Tables[dsRRG.Tables.Count - 1].TableName = dsRRG.Tables[0].Rows[i]["show"].ToString();
        }

        string jsonstrFinal = getJSON(dsRRG);
        jsonstrFinal = "{\"status\":\"success\", \"data\":" + jsonstrFinal + "}";
        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Switches the shared connection to another software ID at year 0 and lists auto-invoice
    /// settings with qrytype 0 for the chosen invoice and supply types. The result is returned
    /// under the name invoice.
    /// </summary>
    private void getautoinvoiceData()
    {
        dcn = new EvraNia.CommFunctions.dataConnSQL(EvraNia.CommFunctions.sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DataSet dsRelPeriod = new DataSet();
        dsRelPeriod = dcn.FillDataset("usp_co_autoInvoice", "@qrytype~@codeno~@invoiceFlag~@supply_type", new object[] { 0, sCodeNo, q["rdotype"], q["rdosupplytype"] });
        dsRelPeriod.Tables[0].TableName = "invoice";
        string jsonstrFinal = getJSON(dsRelPeriod);
        jsonstrFinal = "{\"status\":\"success\", \"data\":" + jsonstrFinal + "}";
        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Saves the auto-invoice settings form with qrytype 1 on the other software's connection,
    /// sending an empty start bill number as null. The reply is the connection's LastError text,
    /// not a JSON envelope.
    /// </summary>
    private void saveautoinvoice()
    {
        dcn = new EvraNia.CommFunctions.dataConnSQL(EvraNia.CommFunctions.sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        string startBill = q["txtstart"];
        if (startBill == "") startBill = null;
        dcn.ExecSclrQry("usp_co_autoInvoice",
            "@qrytype~@codeno~@invoiceFlag~@includedept~@sepSeriesdept~@departments~@deptShort~@includeyear~@includemonth~@repeatFlag~@startBillNo~@separator~@invoiceType~@supply_type~@prefix", new object[] { 1, sCodeNo, q["rdotype"], q["chkdept"], q["chksepdept"], q["txtdepartment"], q["txtdeptShort"], q["chkyear"], q["chkmonth"], q["rdorepeat"], startBill, q["ddlSeparator"], q["rdoInv"], q["rdosupplytype"],   q["txtprefix"] });
        SendResponse(dcn.LastError);
    }
    /// <summary>
    /// Reads TDS liability rows and totals with QType 21, named tds and total.
    /// </summary>
    private void tdsLiability()
    {
        DataSet dsRelPeriod = new DataSet();

        dsRelPeriod = dcn.FillDataset("usp_gst_GSTR7_TDS",
            "@QType~@codeno~@Period",
            new object[] { 21, sCodeNo, Period });
        dsRelPeriod.Tables[0].TableName = "tds";
        dsRelPeriod.Tables[1].TableName = "total";

        string jsonstrFinal = getJSON(dsRelPeriod);
        jsonstrFinal = "{\"status\":\"success\", \"data\":" + jsonstrFinal + "}";

        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Saves one liability row. The first row of the first posted table is cleaned with checkValue,
    /// the set is renamed ds so the XML root is ds, and QType 22 runs.
    /// </summary>
    private void SaveTDSLiabilitygstr7()
    {
        var sData = Request.Form[0];


        var objRecord = (DataSet)getObjFromJSON(sData, typeof(DataSet));
        objRecord.DataSetName = "ds";
        // Blank, undefined or null values become null, and a null cell is left out of the GetXml
        // output, so the procedure sees those fields as absent. autoid is the only field given a
        // default, which is 0.
        if (checkValue(objRecord.Tables[0].Rows[0]["otherDesc"].ToString()))
            objRecord.Tables[0].Rows[0]["otherDesc"] = null;
        if (checkValue(objRecord.Tables[0].Rows[0]["payable_igst"].ToString()))
            objRecord.Tables[0].Rows[0]["payable_igst"] = null;
        if (checkValue(objRecord.Tables[0].Rows[0]["payable_cgst"].ToString()))
            objRecord.Tables[0].Rows[0]["payable_cgst"] = null;
        if (checkValue(objRecord.Tables[0].Rows[0]["payable_sgst"].ToString()))
            objRecord.Tables[0].Rows[0]["payable_sgst"] = null;
        if (checkValue(objRecord.Tables[0].Rows[0]["DrNumber"].ToString()))
            objRecord.Tables[0].Rows[0]["DrNumber"] = null;
        if (checkValue(objRecord.Tables[0].Rows[0]["paid_igst"].ToString()))
            objRecord.Tables[0].Rows[0]["paid_igst"] = null;
        if (checkValue(objRecord.Tables[0].Rows[0]["paid_cgst"].ToString()))
            objRecord.Tables[0].Rows[0]["paid_cgst"] = null;
        if (checkValue(objRecord.Tables[0].Rows[0]["paid_sgst"].ToString()))
            objRecord.Tables[0].Rows[0]["paid_sgst"] = null;
        if (checkValue(objRecord.Tables[0].Rows[0]["autoid"].ToString()))
            objRecord.Tables[0].Rows[0]["autoid"] = "0";

        string xmlData = objRecord.GetXml();

        string res = dcn.ExecSclrQry("usp_gst_GSTR7_TDS", "@QType~@codeno~@Period~@xmlDt",
            new object[] { 22, sCodeNo, Period, xmlData });
        string sVal = res;
        // A result shorter than five characters is taken as the saved id, so 42 gives
        // {"status":"success", "autoid":42}. A result of five or more characters, such as 12345 or
        // an error text, is reported as an error carrying LastError.
        if (sVal.Length < 5)
            sVal = "{\"status\":\"success\", \"autoid\":" + sVal + "}";
        else
            sVal = "{\"status\":\"error\", \"data\":\"" + dcn.LastError+ "\"}";

        SendResponse(sVal);
    }
    /// <summary>
    /// Loads TDS deduction rows and totals with QType 1, adds the recipient lists, and returns
    /// everything with the client's state code and GSTIN.
    /// </summary>
    private void tdsdeduction()
    {
        client = new ClientMaster(sCodeNo, Convert.ToInt32(Year));

        string stat = q["stat"];
        string filter = q["filter"];

        DataSet dsRelPeriod = new DataSet();

        dsRelPeriod = dcn.FillDataset("usp_gst_GSTR7_TDS",
            "@QType~@codeno~@Period~@stat~@filter",
            new object[] { 1, sCodeNo, Period, stat, filter });
        dsRelPeriod.Tables[0].TableName = "tds";
        dsRelPeriod.Tables[1].TableName = "total";
        // With no detail rows, a zero total row is added so the client can show totals; this
        // relies on the total table coming back empty.
        if (dsRelPeriod.Tables[0].Rows.Count == 0)
        {
            dsRelPeriod.Tables[1].Rows.Add(dsRelPeriod.Tables[1].NewRow());
            dsRelPeriod.Tables[1].Rows[0]["pdval"] = "0";
            dsRelPeriod.Tables[1].Rows[0]["igst_tds"] = "0";
            dsRelPeriod.Tables[1].Rows[0]["cgst_tds"] = "0";
            dsRelPeriod.Tables[1].Rows[0]["sgst_tds"] = "0";
        }
        System.Data.DataTable dtGSTIN = new DataTable();
        // Recipient details with dtlType R become two tables: GstinList holds only rows with a
        // non-empty GSTIN_UID, and ItemList holds all rows.
        DataSet dsRGITU = dcn.FillDataset("usp_gst_RecipientsDtl", "@action~@codeNo~@dtlType", new object[] { 1, sCodeNo, "R" });
        DataView dvGST = dsRGITU.Tables[0].DefaultView;
        dvGST.RowFilter = "GSTIN_UID <> '' ";
        dtGSTIN = dvGST.ToTable();
        dtGSTIN.TableName = "GstinList";
        // Merge adds each list as a new table, since the set has no table of that name yet.
        dsRelPeriod.Merge(dtGSTIN);
        dtGSTIN = dsRGITU.Tables[0].Copy();
        dtGSTIN.TableName = "ItemList";
        dsRelPeriod.Merge(dtGSTIN);

        string jsonstrFinal = getJSON(dsRelPeriod);
        jsonstrFinal = "{\"status\":\"success\", \"state_code\":\"" + client.GetValue("state_code").ToString() + "\", \"client_gstin\":\"" + client.GetValue("gstin").ToString() + "\", \"data\":" + jsonstrFinal + "}";

        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Saves one TDS deduction entry. The first posted row is normalized field by field, serialized
    /// as XML under the ds root, and stored with QType 2. The reply follows the same five-character
    /// rule as SaveTDSLiabilitygstr7.
    /// </summary>
    private void Savegstr7()
    {
        var sData = Request.Form[0];


        var objRecord = (DataSet)getObjFromJSON(sData, typeof(DataSet));

        objRecord.DataSetName = "ds";

        // When blank, undefined or null, text fields become empty strings, the dates and cdval
        // become null, and ddval and pdval become 0.
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["gstin"].ToString()) || objRecord.Tables[0].Rows[0]["gstin"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["gstin"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["gstin"] = "";
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["name"].ToString()) || objRecord.Tables[0].Rows[0]["name"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["name"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["name"] = "";
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["state"].ToString()) || objRecord.Tables[0].Rows[0]["state"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["state"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["state"] = "";
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["cdno"].ToString()) || objRecord.Tables[0].Rows[0]["cdno"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["cdno"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["cdno"] = "";
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["cddate"].ToString()) || objRecord.Tables[0].Rows[0]["cddate"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["cddate"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["cddate"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["cdval"].ToString()) || objRecord.Tables[0].Rows[0]["cdval"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["cdval"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["cdval"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["ddno"].ToString()) || objRecord.Tables[0].Rows[0]["ddno"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["ddno"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["ddno"] = "";
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["dddate"].ToString()) || objRecord.Tables[0].Rows[0]["dddate"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["dddate"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["dddate"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["ddval"].ToString()) || objRecord.Tables[0].Rows[0]["ddval"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["ddval"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["ddval"] = "0";
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["pddate"].ToString()) || objRecord.Tables[0].Rows[0]["pddate"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["pddate"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["pddate"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["pdval"].ToString()) || objRecord.Tables[0].Rows[0]["pdval"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["pdval"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["pdval"] = "0";
        // Rates and TDS amounts also become null when they are numerically zero, so 0.00 is
        // treated like a blank. The decimal conversion runs only after the text checks pass, and
        // other non-numeric text throws FormatException.
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["igst_rate"].ToString()) || objRecord.Tables[0].Rows[0]["igst_rate"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["igst_rate"].ToString().Equals("null") || Convert.ToDecimal(objRecord.Tables[0].Rows[0]["igst_rate"]) == 0) objRecord.Tables[0].Rows[0]["igst_rate"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["igst_tds"].ToString()) || objRecord.Tables[0].Rows[0]["igst_tds"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["igst_tds"].ToString().Equals("null") || Convert.ToDecimal(objRecord.Tables[0].Rows[0]["igst_tds"]) == 0) objRecord.Tables[0].Rows[0]["igst_tds"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["cgst_rate"].ToString()) || objRecord.Tables[0].Rows[0]["cgst_rate"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["cgst_rate"].ToString().Equals("null") || Convert.ToDecimal(objRecord.Tables[0].Rows[0]["cgst_rate"]) == 0) objRecord.Tables[0].Rows[0]["cgst_rate"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["cgst_tds"].ToString()) || objRecord.Tables[0].Rows[0]["cgst_tds"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["cgst_tds"].ToString().Equals("null") || Convert.ToDecimal(objRecord.Tables[0].Rows[0]["cgst_tds"]) == 0) objRecord.Tables[0].Rows[0]["cgst_tds"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["sgst_rate"].ToString()) || objRecord.Tables[0].Rows[0]["sgst_rate"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["sgst_rate"].ToString().Equals("null") || Convert.ToDecimal(objRecord.Tables[0].Rows[0]["sgst_rate"]) == 0) objRecord.Tables[0].Rows[0]["sgst_rate"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["sgst_tds"].ToString()) || objRecord.Tables[0].Rows[0]["sgst_tds"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["sgst_tds"].ToString().Equals("null") || Convert.ToDecimal(objRecord.Tables[0].Rows[0]["sgst_tds"]) == 0) objRecord.Tables[0].Rows[0]["sgst_tds"] = null;
        // autoid 0 is sent when the client has none.
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["autoid"].ToString()) || objRecord.Tables[0].Rows[0]["autoid"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["autoid"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["autoid"] = "0";

        string xmlData = objRecord.GetXml();

        string res = dcn.ExecSclrQry("usp_gst_GSTR7_TDS", "@QType~@codeno~@Period~@xmlDt",
            new object[] { 2, sCodeNo, Period, xmlData });
        string sVal = res;
        if (sVal.Length < 5)
            sVal = "{\"status\":\"success\", \"autoid\":" + sVal + "}";
        else
            sVal = "{\"status\":\"error\", \"data\":\"" + dcn.LastError + "\"}";

        SendResponse(sVal);
    }
    /// <summary>
    /// Posts amendment rows as XML with the amendment year and period, using qrytype 266 for
    /// updType 1 and 26 otherwise. The scalar result is sent back unwrapped.
    /// </summary>
    private void setfiledEntriesAmendment()
    {
        string amdyear = q["amdyear"];
        string amdperiod = q["amdperiod"];
        string dtlType = q["dtlType"];
        string updType = q["updType"];
        var sData = Request.Form[0];
        var objectData = (DataSet)getObjFromJSON(sData, typeof(DataSet));
        string xmldata = objectData.GetXml();
        string ret;

        if (updType == "1")
            ret = dcn.ExecSclrQry("usp_gst_invoicerevcrd", "@qrytype~@codeno~@dtlType~@finyear~@amdyear~@amdperiod~@xmlDt", new object[] { 266, sCodeNo, dtlType, Year, amdyear, amdperiod, xmldata });
        else
            ret = dcn.ExecSclrQry("usp_gst_invoicerevcrd", "@qrytype~@codeno~@dtlType~@finyear~@amdyear~@amdperiod~@xmlDt", new object[] { 26, sCodeNo, dtlType, Year, amdyear, amdperiod, xmldata });

        SendResponse(ret);
    }
    /// <summary>
    /// Only updType 1 reaches the database, with qrytype 2666 and the current period; any other
    /// updType returns an empty body.
    /// </summary>
    private void FiledB2CSAmend()
    {
        string amdyear = q["amdyear"];
        string amdperiod = q["amdperiod"];
        string dtlType = q["dtlType"];
        string updType = q["updType"];
        int flagB2CS = Convert.ToInt32(q["flagB2CS"]);
        var sData = Request.Form[0];
        var objectData = (DataSet)getObjFromJSON(sData, typeof(DataSet));
        string xmldata = objectData.GetXml();
        string ret="";
        if (updType == "1")
            ret = dcn.ExecSclrQry("usp_gst_invoicerevcrd", "@qrytype~@codeno~@period~@dtlType~@finyear~@amdyear~@amdperiod~@flagB2CS~@xmlDt", new object[] { 2666, sCodeNo, Period, dtlType, Year, amdyear, amdperiod, flagB2CS, xmldata });
        SendResponse(ret);
    }
    /// <summary>
    /// Same flow as tdsdeduction but with QType 11 for the rows being revised.
    /// </summary>
    private void revisetds()
    {
        client = new ClientMaster(sCodeNo, Convert.ToInt32(Year));

        string stat = q["stat"];
        string filter = q["filter"];

        DataSet dsRelPeriod = new DataSet();

        dsRelPeriod = dcn.FillDataset("usp_gst_GSTR7_TDS",
            "@QType~@codeno~@Period~@stat~@filter",
            new object[] { 11, sCodeNo, Period, stat, filter });
        dsRelPeriod.Tables[0].TableName = "tds";
        dsRelPeriod.Tables[1].TableName = "total";
        if (dsRelPeriod.Tables[0].Rows.Count == 0)
        {
            dsRelPeriod.Tables[1].Rows.Add(dsRelPeriod.Tables[1].NewRow());
            dsRelPeriod.Tables[1].Rows[0]["pdval"] = "0";
            dsRelPeriod.Tables[1].Rows[0]["igst_tds"] = "0";
            dsRelPeriod.Tables[1].Rows[0]["cgst_tds"] = "0";
            dsRelPeriod.Tables[1].Rows[0]["sgst_tds"] = "0";
        }
        System.Data.DataTable dtGSTIN = new DataTable();
        DataSet dsRGITU = dcn.FillDataset("usp_gst_RecipientsDtl", "@action~@codeNo~@dtlType", new object[] { 1, sCodeNo, "R" });
        DataView dvGST = dsRGITU.Tables[0].DefaultView;
        dvGST.RowFilter = "GSTIN_UID <> '' ";
        dtGSTIN = dvGST.ToTable();
        dtGSTIN.TableName = "GstinList";
        dsRelPeriod.Merge(dtGSTIN);
        dtGSTIN = dsRGITU.Tables[0].Copy();
        dtGSTIN.TableName = "ItemList";

        dsRelPeriod.Merge(dtGSTIN);

        string jsonstrFinal = getJSON(dsRelPeriod);
        jsonstrFinal = "{\"status\":\"success\", \"state_code\":\"" + client.GetValue("state_code").ToString() + "\", \"client_gstin\":\"" + client.GetValue("gstin").ToString() + "\", \"data\":" + jsonstrFinal + "}";

        SendResponse(jsonstrFinal);
    }
    /// <summary>
    /// Same normalization as Savegstr7, stored with QType 12.
    /// </summary>
    private void SaveRevisegstr7()
    {
        var sData = Request.Form[0];
        var objRecord = (DataSet)getObjFromJSON(sData, typeof(DataSet));

        objRecord.DataSetName = "ds";

        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["gstin"].ToString()) || objRecord.Tables[0].Rows[0]["gstin"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["gstin"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["gstin"] = "";
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["name"].ToString()) || objRecord.Tables[0].Rows[0]["name"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["name"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["name"] = "";
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["state"].ToString()) || objRecord.Tables[0].Rows[0]["state"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["state"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["state"] = "";
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["cdno"].ToString()) || objRecord.Tables[0].Rows[0]["cdno"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["cdno"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["cdno"] = "";
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["cddate"].ToString()) || objRecord.Tables[0].Rows[0]["cddate"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["cddate"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["cddate"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["cdval"].ToString()) || objRecord.Tables[0].Rows[0]["cdval"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["cdval"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["cdval"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["ddno"].ToString()) || objRecord.Tables[0].Rows[0]["ddno"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["ddno"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["ddno"] = "";
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["dddate"].ToString()) || objRecord.Tables[0].Rows[0]["dddate"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["dddate"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["dddate"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["ddval"].ToString()) || objRecord.Tables[0].Rows[0]["ddval"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["ddval"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["ddval"] = "0";
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["pddate"].ToString()) || objRecord.Tables[0].Rows[0]["pddate"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["pddate"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["pddate"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["pdval"].ToString()) || objRecord.Tables[0].Rows[0]["pdval"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["pdval"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["pdval"] = "0";
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["igst_rate"].ToString()) || objRecord.Tables[0].Rows[0]["igst_rate"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["igst_rate"].ToString().Equals("null") || Convert.ToDecimal(objRecord.Tables[0].Rows[0]["igst_rate"]) == 0) objRecord.Tables[0].Rows[0]["igst_rate"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["igst_tds"].ToString()) || objRecord.Tables[0].Rows[0]["igst_tds"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["igst_tds"].ToString().Equals("null") || Convert.ToDecimal(objRecord.Tables[0].Rows[0]["igst_tds"]) == 0) objRecord.Tables[0].Rows[0]["igst_tds"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["cgst_rate"].ToString()) || objRecord.Tables[0].Rows[0]["cgst_rate"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["cgst_rate"].ToString().Equals("null") || Convert.ToDecimal(objRecord.Tables[0].Rows[0]["cgst_rate"]) == 0) objRecord.Tables[0].Rows[0]["cgst_rate"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["cgst_tds"].ToString()) || objRecord.Tables[0].Rows[0]["cgst_tds"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["cgst_tds"].ToString().Equals("null") || Convert.ToDecimal(objRecord.Tables[0].Rows[0]["cgst_tds"]) == 0) objRecord.Tables[0].Rows[0]["cgst_tds"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["sgst_rate"].ToString()) || objRecord.Tables[0].Rows[0]["sgst_rate"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["sgst_rate"].ToString().Equals("null") || Convert.ToDecimal(objRecord.Tables[0].Rows[0]["sgst_rate"]) == 0) objRecord.Tables[0].Rows[0]["sgst_rate"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["sgst_tds"].ToString()) || objRecord.Tables[0].Rows[0]["sgst_tds"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["sgst_tds"].ToString().Equals("null") || Convert.ToDecimal(objRecord.Tables[0].Rows[0]["sgst_tds"]) == 0) objRecord.Tables[0].Rows[0]["sgst_tds"] = null;
        if (string.IsNullOrEmpty(objRecord.Tables[0].Rows[0]["autoid"].ToString()) || objRecord.Tables[0].Rows[0]["autoid"].ToString().Equals("undefined") || objRecord.Tables[0].Rows[0]["autoid"].ToString().Equals("null")) objRecord.Tables[0].Rows[0]["autoid"] = "0";

        string xmlData = objRecord.GetXml();

        string res = dcn.ExecSclrQry("usp_gst_GSTR7_TDS", "@QType~@codeno~@Period~@xmlDt",
            new object[] { 12, sCodeNo, Period, xmlData });
        string sVal = res;
        if (sVal.Length < 5)
            sVal = "{\"status\":\"success\", \"autoid\":" + sVal + "}";
        else
            sVal = "{\"status\":\"error\", \"data\":\"" + dcn.LastError + "\"}";

        SendResponse(sVal);
    }
    /// <summary>
    /// Stores the prior-year aggregate turnover. The value is parsed with the invariant culture, so
    /// 12345.67 is accepted and a comma decimal separator is not. It is written back in invariant
    /// form into the SQL text, and the reply is plain OK.
    /// </summary>
    private void SaveAATO()
    {
        decimal aggrTurnover = Convert.ToDecimal(q["Aggr_TurnoverPY"], CultureInfo.InvariantCulture);
        dcn.ExecSclrQryText("update tbl_gst_ginfo set Aggr_TurnoverPY=" + aggrTurnover.ToString(CultureInfo.InvariantCulture) + " where Codeno='" + sCodeNo.Replace("'", "''") + "' ");
        Response.Clear();
        Response.Write("OK");
        Response.End();
    }
    /// <summary>
    /// Builds a reconciliation workbook from the TallyReconciliation.xls template and streams it as
    /// a download. Nothing is written when the template cannot be opened.
    /// </summary>
    private void reportTallyReconciliation()
    {
        NativeExcel.IWorkbook workbook = null;

        string[] grpListload = { "Sales Accounts", "Direct Income", "Indirect Incomes", "Purchase Accounts", "Direct Expenses", "Indirect Expenses", "Fixed Assets" };
        string xlsfilename = "~/BrineVik/GSTR7/TallyReconciliation.xls";
        // The NativeExcel workbook is only checked for null. The sheet itself is filled through
        // ExcelLib on a byte copy of the same file.
        workbook = Factory.OpenWorkbook(Server.MapPath(xlsfilename));
        if (workbook != null)
        {

            ImportExportLibrary.ExcelLib xlsLib = new ImportExportLibrary.ExcelLib();
            MemoryStream ms = new MemoryStream(File.ReadAllBytes(Server.MapPath(xlsfilename)));

            DataSet listload = new DataSet();

            DataTable dtlistgrp = new DataTable();
            dtlistgrp.Columns.Add("groupName");
            dtlistgrp.Rows.Add(dtlistgrp.NewRow());
            int rowAdd = 0;
            // Each group gets a title row, its data rows and a total row. setRow starts at 6 and
            // grows by 2 per written group, while rowAdd sums the data rows. A first group with 3
            // rows puts its title at row argument 4, data from 5 and total at 8. A second group
            // with 2 rows then puts its title at 9, data from 10 and total at 12.
            int setRow = 6;
            for (int i = 0; i < grpListload.Length; i++)
            {
                listload = dcn.FillDataset("usp_gst_invoiceMisMatch",
                    "@qrytype~@codeno~@Period~@finyear~@filter",
                    new object[] { 1, sCodeNo, Period, Year, grpListload[i] });
                DataTable dtMis = listload.Tables[0];
                DataTable dtTotal = listload.Tables[1];
                // Groups with no mismatch rows are skipped and change neither counter.
                if (dtMis.Rows.Count > 0)
                {

                    // The same six columns are dropped from the rows and from the totals so both
                    // line up under the template's columns. Remove throws if any of them is
                    // missing.
                    dtMis.Columns.Remove("TallyAmount");
                    dtMis.Columns.Remove("Diff");
                    dtMis.Columns.Remove("EComm");
                    dtMis.Columns.Remove("rvchg");
                    dtMis.Columns.Remove("tallyGST");
                    dtMis.Columns.Remove("GSTDiff");
                    dtTotal.Columns.Remove("TallyAmount");
                    dtTotal.Columns.Remove("Diff");
                    dtTotal.Columns.Remove("EComm");
                    dtTotal.Columns.Remove("rvchg");
                    dtTotal.Columns.Remove("tallyGST");
                    dtTotal.Columns.Remove("GSTDiff");

                    dtlistgrp.Rows[0][0] = grpListload[i];
                    ms = xlsLib.FillTableInExcel(ms, dtlistgrp, 1, (setRow - 2) + rowAdd, 0);
                    // Style addresses use the row argument plus one: title row argument 4 styles
                    // cell A5, and total row argument 8 styles A9:N9.
                    ms = xlsLib.SetExcelCellsStyle(ms, 1, "A" + ((setRow - 2) + rowAdd + 1), Color.Black, Color.White, "", 12, true);
                    ms = xlsLib.FillTableInExcel(ms, dtMis, 1, (setRow - 1) + rowAdd, 0);
                    rowAdd += dtMis.Rows.Count;
                    ms = xlsLib.FillTableInExcel(ms, dtTotal, 1, (setRow - 1) + rowAdd, 1);
                    ms = xlsLib.SetExcelCellsStyle(ms, 1, "A" + ((setRow - 1) + rowAdd + 1) + ":N" + ((setRow - 1) + rowAdd + 1), Color.Black, Color.Silver, "", 11, true);

                    setRow = setRow + 2;
                }
            }
            byte[] bb = new byte[ms.Length];
            // The stream is rewound before reading so the whole workbook is copied.
            ms.Position = 0;
            ms.Read(bb, 0, (int)ms.Length);
            ms.Close();
            Response.Clear();
            Response.Buffer = true;
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Disposition", "attachment;filename=TallyReconciliation.xls");

            Response.BinaryWrite(bb);
            Response.End();
        }
    }
    /// <summary>
    /// Deletes one TDS entry by autoid with QType 3. autoid must be an integer string, and the
    /// scalar result is returned as data.
    /// </summary>
    private void deletegstr7TDS()
    {
        int autoid = Convert.ToInt32(q["autoid"]);

        string sVal = dcn.ExecSclrQry("usp_gst_GSTR7_TDS", "@QType~@codeno~@Period~@autoid", new object[] { 3, sCodeNo, Period, autoid });
        sVal = "{\"status\":\"success\", \"data\":\"" + sVal + "\"}";

        SendResponse(sVal);
    }


    /// <summary>
    /// True for null, empty, or the exact texts undefined and null that a browser script can send
    /// for unset values. The comparison is case-sensitive, so NULL counts as a real value.
    /// </summary>
    private bool checkValue(String value)
    {
        bool retVal = false;
        if (string.IsNullOrEmpty(value) || value.Equals("undefined") || value.Equals("null")) retVal = true;
        return retVal;
    }

    #region "Common Funtions"
    /// <summary>
    /// Clears buffered output first so that only sVal is sent. Response.End stops the request, so
    /// no code after a call to this method runs.
    /// </summary>
    private void SendResponse(string sVal)
    {
        Response.Clear();
        Response.Write(sVal);
        Response.End();
    }
    /// <summary>
    /// Sends text as a plain-text attachment with the given file name. The headers are flushed
    /// before the body is written.
    /// </summary>
    private void CloseRTF(string sFilename, string retval)
    {
        Response.Clear();
        Response.ContentType = "text/plain";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + sFilename + "\"");
        Response.Flush();
        Response.Write(retval);
        Response.End();
    }
    /// <summary>
    /// Serializes without indentation and keeps null members. A DataSet becomes an object whose
    /// properties are its table names, each holding an array of row objects, which is why handlers
    /// rename tables before calling this.
    /// </summary>
    private string getJSON(object DsJ)
    {
        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;
        return JsonConvert.SerializeObject(DsJ, settings);
    }
    /// <summary>
    /// Wrapper over Newtonsoft deserialization. For DataSet targets the JSON must be an object of
    /// named arrays, and malformed JSON throws.
    /// </summary>
    public object getObjFromJSON(string sData, Type ty)
    {
        return JsonConvert.DeserializeObject(sData, ty);
    }
    private string JsV(JObject jsnP, string KeyField)
    {
        // Returns the named property's value as text. It throws when the property is absent,
        // because Property then returns null.
        return jsnP.Property(KeyField).Value.ToString();
    }
    #endregion
}
