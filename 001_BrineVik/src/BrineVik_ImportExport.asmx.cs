/*
 * Routes each request to one handler by its dispatch value. Page_Load copies the request values,
 * requires a dispatch key and a session code number, keeps a branch id in session, appends a start
 * line to a per-code log file, and then switches on the lower-cased dispatch. Page_Load must fill
 * the shared fields RequestParams and codeNo before any handler runs, because every handler reads
 * them. Handlers read year, period and other keys from RequestParams, run SQL or stored
 * procedures, and build a JSON reply in the shared json field. They send it through WriteToEnd or
 * write it to Response themselves, and some return spreadsheet files as base64 text.
 */
using System;
using System.Linq;
using System.IO;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Collections.Specialized;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Data;
using System.Xml;
using Excel;
using System.Runtime.InteropServices;
using EvraNia;
using EvraNia.CommFunctions;
using System.Web;
using System.Web.UI;
using Newtonsoft.Json;

public partial class BrineVik_ImportExport : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Casts Context.Profile to DefaultProfile, so this getter throws InvalidCastException when the
    /// configured profile is of another type.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)Context.Profile; } }
    protected HttpApplication ApplicationInstance { get { return Context.ApplicationInstance; } }

    /// <summary>
    /// Writable copy of Request.Params, which merges query string, form, cookie and server values.
    /// Handlers read their inputs only from this copy.
    /// </summary>
    NameValueCollection RequestParams;

    /// <summary>
    /// Shared reply buffer: each handler overwrites it with a complete JSON string before sending
    /// it.
    /// </summary>
    string json;

    /// <summary>
    /// Client code read from Session["GstCodeNo"]. It keys every query below and is part of the log
    /// and spreadsheet file names.
    /// </summary>
    string codeNo;

    protected void Page_Load(object sender, EventArgs e)
    {
        // HttpCacheability.Server lets the output be cached on the server only, while clients are
        // sent no-cache.
        Response.Cache.SetCacheability(HttpCacheability.Server);

        // Request.Params is read-only; copying it into a new NameValueCollection keeps its
        // case-insensitive key lookup, so "Period" and "period" find the same value.
        RequestParams = new NameValueCollection(Request.Params);

        // A request with no dispatch key gets the same "Invalid use of Url" failure as an unknown
        // key.
        if (string.IsNullOrEmpty(RequestParams["dispatch"]))
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }

        // When the session has no GstCodeNo, ToString on null throws NullReferenceException, and
        // the catch reports it as an expired session.
        try
        {
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            json = "{ \"status\":\"failed\", \"data\":\"Session expired !\"}";
            WriteToEnd(json);
        }

        #region Set BranchId value in Session
        // A branchId in the request wins and is saved to session, so later requests can omit it.
        // For example, one request with branchId=3 stores "3", and a later request without
        // branchId reads "3" back. The catch repeats the request-to-session copy when reading the
        // session throws.
        try
        {
            if (!string.IsNullOrEmpty(RequestParams["branchId"]))
            {
                BranchId = RequestParams["branchId"].ToString();
                Session["BranchId"] = BranchId;
            }

            if (Session["BranchId"] != null)
                BranchId = Session["BranchId"].ToString();
        }
        catch
        {
            if (!string.IsNullOrEmpty(RequestParams["branchId"]))
            {
                BranchId = RequestParams["branchId"].ToString();
                Session["BranchId"] = BranchId;
            }
        }
        #endregion

        // MapPath("log") is relative, so the folder is resolved against the current request's
        // virtual directory.
        if (!Directory.Exists(HttpContext.Current.Server.MapPath("log")))
            Directory.CreateDirectory(HttpContext.Current.Server.MapPath("log"));
        // One log file per client code: codeNo 1001 writes to log/logImp_1001.txt.
        path1 = HttpContext.Current.Server.MapPath("log/logImp_" + codeNo + ".txt");

        // Lower-casing and trimming let " GSTRC" match the case label "gstrc"; all case labels are
        // lower case.
        string dispatch = RequestParams["dispatch"].ToLower().Trim();

        // Failures to write the log line are swallowed, so logging never stops the request. The
        // format prints a 12-hour time with an AM/PM marker.
        try
        {
            File.AppendAllText(path1,
                "step : " + dispatch + " Start " + DateTime.Now.ToString("dd/MMM/yyy hh:mm:ss tt") + System.Environment.NewLine);
        }
        catch { }

        // Each key calls exactly one handler. Some handlers serve several keys, either unchanged
        // or with a flag or the dispatch text passed in.
        switch (dispatch)
        {
            case "setver": setVersion(); break;
            case "finlinghistory": populateFinlingHistory(); break;
            case "vbtool": GetTool(); break;

            // GSTR Rate Chart Details Import Export
            case "gstrc": processGSTRateChartImport(); break;
            case "gstrcfinal": finaliseGSTRateChartImport(); break;
            case "gstrcupdatetemp": processGSTRateChartUpdateTemp(); break;
            case "gstrcexpexl": processGSTRateChartExport(); break;
            // GSTR Recipients Details Import Export
            case "recipientsdtl": processGSTRecipientsDtlImport(); break;
            case "recipientsdtlfinal": finaliseGSTRecipientsDtlImport(); break;
            case "recipientsdtlupdatetemp": processGSTRecipientsDtlUpdateTemp(); break;
            case "recipientsdtlexpexl": processGSTRecipientsDtlExport(); break;
            // GSTR Suppliers Details Import Export
            case "suppliersdtl": processGSTSuppliersDtlImport(); break;
            case "suppliersdtlfinal": finaliseGSTSuppliersDtlImport(); break;
            case "suppliersdtlupdatetemp": processGSTSuppliersDtlUpdateTemp(); break;
            case "suppliersdtlexpexl": processGSTSuppliersDtlExport(); break;

            // GSTR Transporter Details Import Export
            case "transporterdtlexpexl": processGSTTransporterDtlExport(); break;
            case "transporterdtl": processGSTTransporterDtlImport(); break;
            case "transporterdtlfinal": finaliseGSTtransporterDtlImport(); break;
            case "transporterdtlupdatetemp": processGSTtransporterDtlUpdateTemp(); break;

            // GSTR E-Portal Details Import Export
            case "eportaldtl": processGSTEPortalDtlImport(); break;
            case "eportaldtlfinal": finaliseGSTEPortalDtlImport(); break;
            case "eportaldtlupdatetemp": processGSTEPortalDtlUpdateTemp(); break;

            // Tally Data Transfer
            case "tlydaybook": processDirectImport(); break;
            // The payment and invoice keys come in pairs that share a handler and differ only in
            // the boolean passed.
            case "paymentxml": processPaymentImport(false); break;
            case "paymentxmldirect": processPaymentImport(true); break;
            case "pendingpayment": processPaymentVoucherFile(); break;
            case "invoice": processInvoiceImport(false); break;
            case "invoicedirect": processInvoiceImport(true); break;

            case "grpmapping": processPrimaryGroupMapping(); break;
            case "stockitem": stockItemMapping(); break;
            case "ledgeritem": LedgerItemMapping(); break;
            case "vchnomapping": VoucherNumberMapping(); break;

            case "updatestockitemdtl": updateStockItemDtl(); break;
            case "updatestockitemdtlbulk": updateStockItemDtlBulk(); break;
            case "clearstockitemdtlbulk": ClearStockItemDtlBulk(); break;


            case "updateledgeritemdtl": updateLedgerItemDtl(); break;
            case "saveledgermapping": saveLedgerMapping(); break;
            case "createmismatch": createMismatch(); break;
            case "setselection": setSelectionToTransfer(); break;
            case "validatetransfer": ValidateTransfer(); break;
            case "onvldtcont": OnValidateContinue(); break;
            case "resolvetransfer": ResolveBeforeTransfer(); break;
            case "finalisetransfer": FinaliseTransfer(); break;
            case "calcsmry": CalculateHomeSummary(); break;
            // excelimport, excelimportgstin, excelimportgstin_6 and excelimportmarg all run the
            // same handler with no argument.
            case "excelimport": processGSTExcelImport(); break;
            case "compubillexcelimport":processGSTCompubillImport();break;
            case "excelimportgstin": processGSTExcelImport(); break;
            case "excelimportgstin_6": processGSTExcelImport(); break;
            case "excelimportmarg": processGSTExcelImport(); break;
            case "excelimport_sap": processGSTExcelImport_SAP(); break;
            case "excelimportecom": processGSTEcomImport(); break;
            case "processcleartaximport": processcleartaximport(); break;
            case "chkecommerceoperator": chkEcommerceOperator(); break;

            case "partymapping": PartyMapping(); break;
            case "servicemapping": ServiceMapping(); break;
            case "journalmapping": JournalMapping(); break;
            case "updpartymapping": UpdatePartyMapping(); break;
            case "updservicemapping": UpdateServiceMapping(); break;
            case "applypartymapping": ApplyPartyMapping(); break;
            case "applyservicemapping": ApplyServiceMapping(); break;

            case "vchmapping": VoucherTypesMapping(); break;
            case "vchmappingupd": VoucherTypesMappingUpdate(); break;
            case "gstnilratedexpexl": processNilRatedExport(); break;
            case "getexlimpcontentdisp": funGetExlImpContentDisp(); break;

            case "gettallyadvancerec": getTallyAdvanceRec(); break;
            case "getadvrecdetails": getAdvRecDetails(); break;
            case "saveadvancedetail": SaveAdvanceDetail(); break;
            case "gettallyadvrecload": AdvanceReceivedLoad(); break;
            case "setdataintemp": SetDataInTemp(); break;
            case "checkinvalidhsn": CheckInvalidHSN(); break;
            case "clearmapping": ClearMapping(); break;
            #region                
            case "processbusyimport": processbusyimport(); break;
            case "mismatchexcel": createmismatchExcel(); break;
            case "chkfilestatus": Chkfilestatus(); break;
            case "branch_list": PopulateBranchList(); break;
            case "company_listcompubill": PopulateCompanyListcompubill(); break;
            case "get_compubillfilepath":Getcompubillfilepath();break;
            case "openinvalidxlfile": openInvalidXLFile(); break;
            case "getexlimpmaxyr": getExlImpMaxYr(); break;
            case "excelimportv2": excelImportV2(); break;
            case "jsonload": JsonLoad(); break;
            case "jsonimport": JsonImport(); break;
            //19/jan/2021 : to check if import is for current branch 
            case "checkbranchwiseimport": checkBranchWiseImport(); break;
            case "importewayinvoice": importeWayInvoice(); break;

            case "imphsndoc": ImpHSNDoc(); break;

            // 04/jan/2021 : logging of api 
            case "apiaccesslog":
                apiaccesslog(); break;

            // 20210227 : check in single tran
            case "recipientsupdatedtlexist":
            case "recipientsadddtlexist":
            case "supplierupdatedtlexist":
            case "supplieradddtlexist":
            case "eportalupdatedtlexist":
            case "eportaladddtlexist":
            case "gstrcupdatedtlexist":
            // The eight *dtlexist keys share one handler, which gets the dispatch text and the
            // Purpose value. Purpose must be present, because ToString on a null value throws
            // here.
            case "gstrcadddtlexist": RecipientsaddUpdateDtlExist(dispatch, RequestParams["Purpose"].ToString()); break;
            case "checkdataexists_in_gstr1and2": checkdataexists_in_gstr1and2(); break;
            case "editcount":
            // editcount and addcount share one handler, which uses the dispatch text to choose
            // which rows to delete.
            case "addcount": add_editCountBeforeTransfer(dispatch); break;

            case "importpymasterdata": importpyMasterdata();break;
            case "checkchallanstatus":checkChallanStatus();break;
            case "updatechallanstatus":UpdateChallanStatus();break;
            #endregion

            // 20210117 : v16 : invoicing : format download for exporting GSTR1/2 data
            case "opencompuinvoicexlfile": opencompuinvoicexlfile(); break;
            case "openexportxl":openexportxl();break;

            // Unknown keys get the same failure reply as a request with no dispatch.
            default:
                json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
                WriteToEnd(json);
                break;
        }
    }

    /// <summary>
    /// Sends one of the fixed export format spreadsheets chosen by the typ value.
    /// </summary>
    private void openexportxl()
    {
        string strfilename="";
        // typ must match one of these four spellings exactly, case included. Any other value
        // leaves strfilename empty, so the path names the Export folder itself and
        // File.ReadAllBytes throws.
        if (RequestParams["typ"].ToString()=="Transporter") strfilename = "Transporter-Details.xls";
        if (RequestParams["typ"].ToString()=="Suppliers") strfilename = "Supplier-Details.xls";
        if (RequestParams["typ"].ToString() == "Receipients") strfilename = "Recipient-Details.xls";
        if (RequestParams["typ"].ToString() == "Rate-Chart") strfilename = "Rate-Chart.xls";
        string filePath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/Export/" + strfilename);
        Byte[] bytes = File.ReadAllBytes(filePath);
        // Besides being sent, the bytes and a file name are stored under the Session keys
        // ExcelExcel and sFilename.
        HttpContext.Current.Session["ExcelExcel"] = bytes;
        HttpContext.Current.Session["sFilename"] = "invoice.xls";
        HttpContext.Current.Response.Clear();
        HttpContext.Current.Response.Buffer = true;
        HttpContext.Current.Response.ContentType = "application/vnd.ms-excel";
        HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=" + "abc.xls");
        // The body is base64 text of the file, not raw bytes, even with the spreadsheet content
        // type, so the client must decode it. The download name is always abc.xls.
        HttpContext.Current.Response.Write(Convert.ToBase64String(bytes));
        // Response.End ends the request by throwing ThreadAbortException, so nothing after this
        // line runs.
        HttpContext.Current.Response.End();
    }
    /// <summary>
    /// Sends the previously generated GSTR1 or GSTR2 data spreadsheet for one client, month and
    /// year, as base64 text.
    /// </summary>
    private void opencompuinvoicexlfile()
    {
            // Names the request values this handler relies on.
            checkMendatoryValues("year", "period", "supply_type");

            int intYear = int.Parse(RequestParams["year"]);
            int intMonth = int.Parse(RequestParams["Period"]); 
            // This runs outside the try block, so a period outside 1–12 throws
            // ArgumentOutOfRangeException and gets no JSON failure reply.
            DateTime dt = new DateTime(intYear, intMonth, 1);
            try
            {
                // The file name joins the code, the abbreviated month name and the year. For
                // example, codeNo 1001 with period 4 gives GSTR1Data_1001_Apr_<year>.xls under an
                // English culture.
                string strfilename1 = "GSTR1Data_" + codeNo.ToString() + "_" + dt.ToString("MMM") + "_" + intYear.ToString() + ".xls";

                string strfilename2 = "GSTR2Data_" + codeNo.ToString() + "_" + dt.ToString("MMM") + "_" + intYear.ToString() + ".xls";

                string strfilepath1 = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles/" + strfilename1);
                string strfilepath2 = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles/" + strfilename2);
                string strfilepath = "";
                // A supply_type of "out", in any case, picks the GSTR1 file; any other value picks
                // the GSTR2 file.
                if (RequestParams["supply_type"].ToString().ToLower() == "out") strfilepath = strfilepath1;
                else strfilepath = strfilepath2;
                Byte[] bytes = File.ReadAllBytes(strfilepath);
                HttpContext.Current.Session["ExcelExcel"] = bytes;
                HttpContext.Current.Session["sFilename"] = "invoice.xls";
                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.Buffer = true;
                HttpContext.Current.Response.ContentType = "application/vnd.ms-excel";
                HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=" + "abc.xls");
                HttpContext.Current.Response.Write(Convert.ToBase64String(bytes));
                HttpContext.Current.Response.End();
            }
            catch (Exception ex)
            {
                // A missing file or another read error comes back as a failed reply with a
                // simplified message.
                json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
                WriteToEnd(json);
            }
        
    }
    /// <summary>
    /// Doubles each single quote so the value can sit inside a T-SQL string literal, for example
    /// a'b becomes a''b. Null becomes an empty string.
    /// </summary>
    private static string SqlEscape(string value)
    {
        return (value ?? "").Replace("'", "''");
    }
    /// <summary>
    /// Updates one challan register row for the client, identified by cpin, with the bank details
    /// and optionally the challan dates.
    /// </summary>
    private void UpdateChallanStatus() {
        int intYear = int.Parse(RequestParams["year"]);
        int intMonth = int.Parse(RequestParams["Period"]); 
        
        try
        {
            string sqlcmd = "";
            string challanDt = "";
            string ExpDt = "";
            sqlcmd = "update tbl_cr_ChallanRegister set challanno=@challanno ";
            // Dates are parsed with Convert.ToDateTime under the current culture and passed on as
            // dd-MMM-yyyy text. An empty input leaves its column out of the SET clause.
            if (RequestParams["challandepDate"].ToString() != "") challanDt = Convert.ToDateTime(RequestParams["challandepDate"].ToString()).ToString("dd-MMM-yyyy");
            if (RequestParams["chln_exp_dt"].ToString() != "") ExpDt = Convert.ToDateTime(RequestParams["chln_exp_dt"].ToString()).ToString("dd-MMM-yyyy");
            // A single deposit date fills ChallanDate, DispatchDate and ClearingDate alike.
            if (challanDt != "") sqlcmd = sqlcmd + ", ChallanDate=@challandate,DispatchDate=@challandate, ClearingDate=@challandate ";
            if (ExpDt != "") sqlcmd = sqlcmd + ", ChallanExpireDate=@challanexpdate ";
            // The leading comma works because the SET clause always starts with challanno.
            sqlcmd = sqlcmd + ",EPayBank=@epaybank,EpayBankVal=@epaybankval,BRN=@brn ";
            sqlcmd = sqlcmd + "where deductorcode=@deductorcode and cpin=@cpin";
            Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
            DbCommand dbCmd = db.GetSqlStringCommand(sqlcmd);
            db.AddInParameter(dbCmd, "@challanno", DbType.String, RequestParams["cin"].ToString());
            // Optional parameters are added under the same conditions that added their
            // placeholders, so the SQL text and the parameter list stay matched.
            if (challanDt != "") db.AddInParameter(dbCmd, "@challandate", DbType.String, challanDt);
            if (ExpDt != "") db.AddInParameter(dbCmd, "@challanexpdate", DbType.String, ExpDt);
            db.AddInParameter(dbCmd, "@epaybank", DbType.String, RequestParams["bank_nam"].ToString());
            db.AddInParameter(dbCmd, "@epaybankval", DbType.String, RequestParams["bank_cd"].ToString());
            db.AddInParameter(dbCmd, "@brn", DbType.String, RequestParams["brn_num"].ToString());
            db.AddInParameter(dbCmd, "@deductorcode", DbType.String, codeNo ?? "");
            // cin, bank_nam, bank_cd, brn_num and cpin are read with ToString, so a missing one
            // throws inside the try and gives a failed reply.
            db.AddInParameter(dbCmd, "@cpin", DbType.String, RequestParams["cpin"].ToString());
            db.ExecuteNonQuery(dbCmd);
            // Qry echoes the built SQL text, which holds parameter names only, not the values.
            json = "{ \"status\":\"success\", \"data\":\"Data found\", \"Qry\":\"" + sqlcmd + "\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }

        WriteToEnd(json);
    }
    /// <summary>
    /// Lists a client's pending challans for the requested month, year and date range.
    /// </summary>
    private void checkChallanStatus() {
        int intYear = int.Parse(RequestParams["year"]);
        int intMonth = int.Parse(RequestParams["Period"]); 
        
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
            // Query type "5" for form "PMT-6" of uspGetChallanRegister. ChdtForm and ChdtTo are
            // passed as received and must convert to DateTime.
            DbCommand dbCmd = db.GetStoredProcCommand("uspGetChallanRegister");
            db.AddInParameter(dbCmd, "@QryType", DbType.String, "5");
            db.AddInParameter(dbCmd, "@DrCode", DbType.String, codeNo);
            db.AddInParameter(dbCmd, "@FormNo", DbType.String, "PMT-6");
            db.AddInParameter(dbCmd, "@UserId", DbType.Int16, "0");
            db.AddInParameter(dbCmd, "@Period", DbType.Int16, intMonth);
            db.AddInParameter(dbCmd, "@AssYear", DbType.Int16, intYear);
            db.AddInParameter(dbCmd, "@DtFrom", DbType.DateTime, RequestParams["ChdtForm"]);
            db.AddInParameter(dbCmd, "@DtTo", DbType.DateTime, RequestParams["ChdtTo"]);
            DataSet dsChallanLodgement = new DataSet();
            dsChallanLodgement = new dataConnSQLGST().FillDataset(db, 0, 0, dbCmd);
            DataTable dt = new DataTable();
            // With no result table or no rows, dt stays an empty table, and the reply is "No Data
            // found".
            if (dsChallanLodgement.Tables.Count> 0){
                if (dsChallanLodgement.Tables[0].Rows.Count>0)
                    dt= new DataView(dsChallanLodgement.Tables[0])
                    {
                        RowFilter = "ChallanStatus='Pending'"
                    }.ToTable();
            }
            string fromChdate="";
            string ToChdate="";
            if (dt.Rows.Count > 0)
            {
                // dtFrom and dtTo come from the first and last pending rows in the order the
                // procedure returns them.
                fromChdate = dt.Rows[0]["ChallanDate"].ToString();
                ToChdate= dt.Rows[(dt.Rows.Count-1)]["ChallanDate"].ToString();

                Newtonsoft.Json.JsonSerializerSettings JsonSetting = new Newtonsoft.Json.JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.None, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include };
                // Newtonsoft serializes a DataTable as an array of row objects, and null cells are
                // kept as JSON null.
                json = Newtonsoft.Json.JsonConvert.SerializeObject(dt, JsonSetting);
                json = "{ \"status\":\"success\", \"data\":\"Data found\", \"dtFrom\":\"" + fromChdate + "\", \"dtTo\":\"" + ToChdate + "\", \"tbl\": " + json + "}";
            }
            else
                json = "{ \"status\":\"success\", \"data\":\"No Data found\"}";
        }
        catch(Exception ex){
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Runs a stored-procedure import of recipient or supplier master data for the client and year
    /// and reports the count returned.
    /// </summary>
    private void importpyMasterdata() {
        int intYear = int.Parse(RequestParams["year"]); 
        string dataToimport = RequestParams["impfor"].ToString();
        int count=0;
        string purpose="";
        // Only "Recipients" and "Supplier" set a purpose; any other impfor value sends an empty
        // purpose to the procedure.
        if (dataToimport == "Recipients") purpose = "ImportRecDetailpy";
        if (dataToimport == "Supplier") purpose = "ImportsupDetailpy";
        try
        {
            // Parameter names are joined with '~' and paired in order with the values array, so
            // both must keep the same order.
            count = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, intYear).ExecNonQry("usp_gst_Import_ExportData", "@purpose~@codeno~@finyear",
                                   new Object[] { purpose, codeNo, intYear.ToString() });
            json = "{\"status\":\"success\", \"noofrec\": " + count.ToString() + "}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Removes duplicate e-portal rows for the client and returns the remaining GSTIN and name
    /// pairs.
    /// </summary>
    private void chkEcommerceOperator() //20210820 : e-com
    {
        int intYear = int.Parse(RequestParams["year"]); //20210613 multi yr
        DataSet ds = new DataSet();
        DataTable dt = new DataTable();
        try
        {
            String strConnectionString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, intYear);
            using (SqlConnection con = new SqlConnection(strConnectionString))
            {
                    con.Open();
                    String sqlCommand = "";
                    //20210823 : deleted duplicates
                    sqlCommand = "";
                    // One batch. The CTE numbers the client's undeleted rows per GSTIN_UID, newest
                    // AutoId first, and deletes every row numbered above 1. For example, three
                    // rows for one GSTIN with AutoId 5, 8 and 9 leave only row 9. The leading ';'
                    // ends any earlier statement before WITH.
                    sqlCommand += " ; WITH cte ";
                    sqlCommand += " AS ";
                    sqlCommand += " ( ";
                    sqlCommand += "     SELECT ROW_NUMBER() OVER(PARTITION BY GSTIN_UID ORDER BY AutoId Desc) AS[Index], *FROM tbl_gst_EPortalDtl WHERE CodeNo = @codeno AND ISNULL(is_deleted, 0) = 0 ";
                    sqlCommand += " ) ";
                    sqlCommand += " DELETE FROM cte WHERE cte.[Index] > 1; ";
                    // Rows with an empty GSTIN_UID are left out, and a null Name is returned as a
                    // single space.
                    sqlCommand += " select GSTIN_UID,isnull(Name,' ') as Name from tbl_gst_EPortalDtl where isnull(gstin_uid,'')<>'' and isnull(is_deleted,0) = 0 and codeno = @codeno";
                    SqlCommand command = new SqlCommand(sqlCommand, con);
                    command.CommandType = CommandType.Text;
                    // The batch may run for up to 240 seconds before SqlCommand times out.
                    command.CommandTimeout = 240;
                    command.Parameters.Add(new SqlParameter("@codeno", codeNo ?? ""));
                    SqlDataAdapter adapter = new SqlDataAdapter(command);
                    // The DELETE returns no result set, so Tables[0] holds the SELECT rows.
                    adapter.Fill(ds);
                    con.Close();
            }
            Newtonsoft.Json.JsonSerializerSettings JsonSetting = new Newtonsoft.Json.JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.None, NullValueHandling = Newtonsoft.Json.NullValueHandling.Include };
            if (ds.Tables[0].Rows.Count > 0)
            {
                // Serializing a DataSet keys each table by its name, so the rows appear under
                // "tblecom" in the reply.
                ds.Tables[0].TableName = "tblecom";
                json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, JsonSetting);
                string respDir = Server.MapPath("~/App_Data");
                Directory.CreateDirectory(respDir);
                // A copy of the serialized rows overwrites App_Data/responsedata_<codeNo>.txt on
                // each call.
                File.WriteAllText(Path.Combine(respDir, "responsedata_" + codeNo + ".txt"), json);
                json = "{\"status\":\"success\", \"data\": " + json + ", \"noofrec\": " + ds.Tables[0].Rows.Count.ToString() + "}";
            }
            else
                json = "{\"status\":\"success\", \"noofrec\": " + ds.Tables[0].Rows.Count.ToString() + "}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
            // The message and stack trace overwrite xlerror.txt in the page's folder.
            File.WriteAllText(Server.MapPath("xlerror.txt"), ex.Message + Environment.NewLine + ex.StackTrace.ToString());
        }
        WriteToEnd(json); 
    }
    /// <summary>
    /// Clears staged rows in tempdb tables for the client and purpose before an add or update is
    /// finalised, and reports how many rows were deleted.
    /// </summary>
    private void RecipientsaddUpdateDtlExist(string _dispatch,string purpose)
    {
        int cnt = 0;
        int intYear = int.Parse(RequestParams["year"]);
        string sqlcmd = null;
        string sqlcmd1 = null;

        // Both sides are lower-cased, so the test ignores case. Only the two gstrc keys use the
        // GSTRC tables; every other key, the supplier and e-portal ones included, uses the
        // RecipientsDtl tables.
        if(_dispatch.ToLower() == "gstrcUpdateDtlExist".ToLower() || _dispatch.ToLower() == "gstrcAddDtlExist".ToLower())
        {
            if(_dispatch.ToLower() == "gstrcAddDtlExist".ToLower())
                sqlcmd = "Delete From tempdb.dbo.tbl_gst_XL_GSTRC_OnlyExcel Where codeno=@codeno and IsInsert = 1 and Purpose=@purpose";
            else
            {  // 20210308 : update purpose deletes 
                  sqlcmd = "Delete From tempdb.dbo.tbl_gst_XL_GSTRC_Mismatch Where codeno=@codeno and Is_E = 1 and Purpose=@purpose";
                  sqlcmd1 = "Delete From tempdb.dbo.tbl_gst_XL_GSTRC_OnlySoft Where codeno=@codeno and IsDeleted = 1 and Purpose=@purpose";
            }
        }
        else 
        {
            // "add" keys delete IsInsert rows from the OnlyExcel table. "update" keys delete Is_E
            // rows from the Mismatch table and IsDeleted rows from the OnlySoft table.
            if (_dispatch.ToLower().Contains("adddtlexist".ToLower()))
                sqlcmd = "Delete From tempdb.dbo.tbl_gst_XL_RecipientsDtl_OnlyExcel Where codeno=@codeno and IsInsert = 1 and Purpose=@purpose";
            else
            {  // 20210308 : update purpose deletes 
                  sqlcmd = "Delete From tempdb.dbo.tbl_gst_XL_RecipientsDtl_Mismatch Where codeno=@codeno and Is_E = 1 and Purpose=@purpose";
                  sqlcmd1 = "Delete From tempdb.dbo.tbl_gst_XL_RecipientsDtl_OnlySoft Where codeno=@codeno and IsDeleted = 1 and Purpose=@purpose";
            }
        }
        String strConnectionString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, intYear);
        using (SqlConnection con = new SqlConnection(strConnectionString))
        {
            con.Open();
            try
            {
                SqlCommand command = new SqlCommand(sqlcmd, con);
                command.CommandType = CommandType.Text;
                command.Parameters.Add(new SqlParameter("@codeno", codeNo));
                command.Parameters.Add(new SqlParameter("@purpose", purpose ?? ""));
                cnt = command.ExecuteNonQuery();

                // The second delete runs only for update keys, and its count is added. For
                // example, 3 mismatch rows plus 2 soft rows report cnt 5.
                if(sqlcmd1 != null) // 20210308 : added
                {
                    int cnt1 = 0;
                    command = new SqlCommand(sqlcmd1, con);
                    command.CommandType = CommandType.Text;
                    command.Parameters.Add(new SqlParameter("@codeno", codeNo));
                    command.Parameters.Add(new SqlParameter("@purpose", purpose ?? ""));
                    cnt1 = command.ExecuteNonQuery();
                    cnt = cnt + cnt1;
                }

            }
            catch
            {
                // Any SQL error reports cnt 0 while the status still reads success.
                cnt = 0;
            }
            finally
            {
                con.Close();
            }

        }

        Response.Clear();
        Response.ContentType = "application/json";
        // Written straight to Response rather than through WriteToEnd. A null sqlcmd1 concatenates
        // as an empty string, so sCommand1 is "" for add keys.
        Response.Write("{ \"status\":\"success\", \"dispatch\":\"" + _dispatch + "\", \"sCommand\":\"" + sqlcmd + "\", \"sCommand1\":\"" + sqlcmd1 + "\", \"cnt\":" + cnt + " }");
        Response.End();

    }
    /// <summary>
    /// Deletes the client's import-count rows for one year and period from tempdb: update and
    /// delete rows for editcount, new rows for addcount.
    /// </summary>
    private void add_editCountBeforeTransfer(string Dispatch)
    {
        int cnt = 0;

        // int.Parse throws on a missing or non-numeric year or period before any SQL runs, though
        // the raw strings are what reach the query.
        int intYear = int.Parse(RequestParams["year"]);
        int _month = int.Parse(RequestParams["period"]);
        string sqlcmd = null;
        if (Dispatch == "editcount")
            sqlcmd = "Delete From [tempdb].[dbo].[tblGstImportInfo] Where codeno=@codeno And finyear=@finyear And period=@period And dtltype in('update','delete')";
        else if(Dispatch == "addcount") // new records 
            sqlcmd = "Delete From [tempdb].[dbo].[tblGstImportInfo] Where codeno=@codeno And finyear=@finyear And period=@period And dtltype in('new')";
        // Any other dispatch value leaves sqlcmd null, skips the database and reports recs 0.
        if(!string.IsNullOrEmpty(sqlcmd))
        {
            String strConnectionString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, intYear);
            using (SqlConnection con = new SqlConnection(strConnectionString))
            {
                con.Open();
                try
                {
                    SqlCommand command = new SqlCommand(sqlcmd, con);
                    command.CommandType = CommandType.Text;
                    command.Parameters.Add(new SqlParameter("@codeno", codeNo));
                    command.Parameters.Add(new SqlParameter("@finyear", RequestParams["year"]));
                    command.Parameters.Add(new SqlParameter("@period", RequestParams["period"]));
                    // recs in the reply is the number of rows this delete removed.
                    cnt = command.ExecuteNonQuery();
                }
                catch
                {
                    cnt = 0;
                }
                finally
                {
                    con.Close();
                }

            }
        }
        Response.Clear();
        Response.ContentType = "application/json";
        string msg = "{ \"status\":\"success\", \"dispatch\":\"" + Dispatch + "\", \"recs\":" + cnt + " }";
        Response.Write(msg);
        Response.End();
    }
    /// <summary>
    /// Reports a count from action 15 of Usp_Gst_XL_Import for the client, year, period and supply
    /// type.
    /// </summary>
    private void checkdataexists_in_gstr1and2()
    {
        // 20210308 : for db
        checkMendatoryValues("year", "period","supply_type");
        int cnt = 0;
        try
        {
            int intYear = int.Parse(RequestParams["year"]);
            int _month = int.Parse(RequestParams["period"]);
            string sSql = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, intYear)
                .ExecSclrQry("Usp_Gst_XL_Import", "@action_id~@client_Id~@finyear~@period~@supplytype",
                             new Object[] { "15", codeNo, RequestParams["year"], RequestParams["period"],RequestParams["supply_type"] });
            // Convert.ToInt32 turns a null string into 0 and throws FormatException on non-numeric
            // text, which gives a failed reply.
            cnt = Convert.ToInt32(sSql);
            json = "{ \"status\":\"success\", \"data\":\"" + cnt.ToString() + "\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);

    }

    /// <summary>
    /// Stores the ver value as importVersion on the client's row in a separate database selected
    /// with year 0.
    /// </summary>
    private void setVersion()
    {
        string appVersion = RequestParams["ver"];

        String strConnectionString = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        // There is no try block, so any connection or SQL error leaves this method without a JSON
        // reply.
        using (SqlConnection con = new SqlConnection(strConnectionString))
        {
            con.Open();
            new SqlCommand("update [dbo].[tbl_gst_pinfo] set [importVersion]=@version where [codeno]=@codeno", con)
            {
                CommandType = CommandType.Text,
                Parameters =
                {
                    new SqlParameter("@codeno", codeNo),
                    new SqlParameter("@version", appVersion)
                }
            }.ExecuteNonQuery();

            con.Close();
        }

        WriteToEnd("{ \"status\": \"success\" }");
    }
    /// <summary>
    /// Records an access-log entry for the client and the requested FId.
    /// </summary>
    private void apiaccesslog()
    {
        checkMendatoryValues("FId");
        try
        {
            int fId = 0;
            // TryParse leaves fId at 0 when FId is not numeric, and the entry is still written.
            int.TryParse(RequestParams["FId"].ToString(), out fId);
            EvraNia.UserPermission.AddCodeAccessLog(fId, 16, codeNo);
            json = "{ \"status\":\"success\", \"data\":\"done\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Rebuilds the client's HSN and document-issue data for one period and supply type.
    /// </summary>
    private void ImpHSNDoc() {
        checkMendatoryValues("year", "period", "supply_type");
        try
        {
            Gst_XLimport.ClsXLimport gstxlimport;
            gstxlimport = new Gst_XLimport.ClsXLimport(codeNo.ToString(), RequestParams["period"].ToString(), RequestParams["year"].ToString(), RequestParams["supply_type"].ToString());
            // The branch comes from ClientMaster.BranchId, not from the page's BranchId value.
            gstxlimport._BranchId = ClientMaster.BranchId; //25/Mar/2021 : branch wise
            //20201220 : v16 : added for hsn / docs
            gstxlimport.deleteHSNDocData(Gst_XLimport.ClsXLimport.ExecutionSource.Web);
            gstxlimport.bulkinsertHSN_byxml(Gst_XLimport.ClsXLimport.ExecutionSource.Web);
            gstxlimport.bulkinsertDocissue_byxml(Gst_XLimport.ClsXLimport.ExecutionSource.Web);
            if(RequestParams["supply_type"].ToString().ToLower() == "in")
                gstxlimport.bulkinsertITCR_byxml(Gst_XLimport.ClsXLimport.ExecutionSource.Web);

            json = "{ \"status\":\"success\", \"data\":\"imported\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json); 
    }
    /// <summary>
    /// Runs the e-way invoice import procedure for the client, year, period, supply type and type,
    /// and returns its count as text.
    /// </summary>
    private void importeWayInvoice()
    {
        checkMendatoryValues("year", "period", "supply_type", "type");

        int cnt = 0;
        try
        {
            int intYear = int.Parse(RequestParams["year"]);
            int _month = int.Parse(RequestParams["period"]);
            cnt = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, intYear).ExecNonQry("usp_gst_ImportData_Eway", "@purpose~@codeno~@finyear~@period~@supplytype~@type",
                                   new Object[] { "ImporteWay", codeNo, RequestParams["year"], RequestParams["period"],RequestParams["supply_type"], RequestParams["type"] });
            json = "{ \"status\":\"success\", \"data\":\"" + cnt.ToString() + "\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
 
    }
    #region Export Excel Proc. Trial
    /// <summary>
    /// Fills a DataSet from Usp_Gst_XL_ExportLatest for the requested period, with the supply type
    /// fixed to "out".
    /// </summary>
    private DataSet ExecLatestXLExport_Usp(string action_id)
    {
        int _month = int.Parse(RequestParams["period"]); //20210818 : for FY
        int intYear = int.Parse(RequestParams["year"]); //20210818 : for FY
        // Period 13 becomes 3 unless the database ID is 16. For example, year 2022 with period 13
        // and another database ID queries finyear 2021 with period 3.
        if (_month == 13 && GSTExtLib.DB.ID!= 16) _month = 3;

        string i = "out";
        //20210618 : for MY
        if (intYear > 2017)
            intYear--;

        System.Data.DataSet ds = new System.Data.DataSet();
        ds = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(intYear)).FillDataset("Usp_Gst_XL_ExportLatest", "@action_id~@client_Id~@finyear~@period~@supplytype",
                                    new Object[] { action_id, codeNo, intYear, _month, i }); //20210818 : for FY : int yr min max 
        return ds;
    }

    #endregion

}
