/*
 * Serves AJAX calls for a client's annual GST return work. Page_Load takes the client code from
 * session or the request, records the branch, and hands the request to one handler chosen by the
 * "dispatch" parameter. Handlers store uploaded JSON, Excel, CSV or XML files under per-client
 * folders, run importers from referenced libraries, and call per-year stored procedures through
 * dataConnSQL or direct SqlConnection calls. Each handler ends the response with a JSON status
 * string through WriteToEnd or WriteToEndTally. The handlers share the page fields nvc, codeNo,
 * branchid and json, plus the dicParam/strParm/lpi trio used to build tilde-separated parameter
 * lists. The Tally flow has two steps: a store call saves a file into a period folder, and a later
 * import call picks it up and renames it so it is read once, while the monthly loops write each
 * month into nvc before calling a per-month handler with its reply switched off.
 */
#region using....
using System;
using System.IO;
using System.Web;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using EvraNia;
using EvraNia.Function;
using ImportExportLibrary;
using ICSharpCode.SharpZipLib.Core;
using EvraNia.CommFunctions;
using System.Collections.Specialized;
using System.Threading;
using System.Web.UI;
using System.Data.SqlClient;

#endregion

public partial class BrineVik_GSTR1_AjaxXLAnnual : System.Web.UI.Page
{
    #region Variable decleration....

    /// <summary>
    /// Writable copy of the request parameters, made in Page_Load. The copy keeps the source
    /// collection's case-insensitive key comparison, so nvc["Year"], nvc["year"] and nvc["YEAR"]
    /// all read the same value. Because it is writable, the monthly loops can put a new "period" or
    /// "annPeriod" into it before calling a per-month handler.
    /// </summary>
    NameValueCollection nvc;
    /// <summary>
    /// Response text that most handlers build and pass to WriteToEnd. Because it is a field,
    /// whatever was assigned last is what goes out.
    /// </summary>
    string json;
    /// <summary>
    /// Client code that scopes every query, storage folder and error file on this page. Set once in
    /// Page_Load from the session or the request.
    /// </summary>
    string codeNo;
    /// <summary>
    /// Running index used while copying dicParam values into the positional value array.
    /// </summary>
    int lpi;
    /// <summary>
    /// Branch filter taken from the "branchid" parameter. It stays 0 when the parameter is absent
    /// or not an integer, because TryParse writes 0 on failure.
    /// </summary>
    int branchid;
    /// <summary>
    /// Log file path fixed by the first log call in a request. Later calls reuse it even when they
    /// pass a different GSTIN.
    /// </summary>
    string log_path;

    string strParm = "";
    /// <summary>
    /// Name/value pairs that get flattened into strParm and a value array. Each name and its value
    /// come from the same pair, so they stay aligned whatever order enumeration gives.
    /// </summary>
    Dictionary<string, string> dicParam = new Dictionary<string, string>();
    string FunctionCall = "Indirect";
    string ExportFor = "";
    /// <summary>
    /// Replaced in most handlers by a connection bound to a database id and a financial year.
    /// </summary>
    dataConnSQL dcngst = new dataConnSQL();

    #endregion

    #region Default Properties
    /// <summary>
    /// Typed view of the profile object of the current request.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }
    /// <summary>
    /// Gives the HttpApplication instance serving this request.
    /// </summary>
    protected HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }
    #endregion

    #region Events....

    #region Page Load....
    /// <summary>
    /// Entry point for every call. It validates dispatch and the client code, records the branch,
    /// then runs one handler chosen by dispatch; the handlers write and end the response
    /// themselves.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Responses are cached only on the server; clients are sent no-cache.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // Copied first so that later code and the monthly loops can overwrite values such as
        // "period".
        nvc = new NameValueCollection(Request.Params);

        // A call without dispatch is refused before the session is touched.
        if (string.IsNullOrEmpty(nvc["dispatch"]))
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
            return;
        }

        // A code already in the session wins over the CodeNo parameter. When the session has none,
        // ToString on null throws, and the catch falls back to the request value and stores it in
        // the session for later calls.
        try
        {
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            codeNo = nvc["CodeNo"];
            Session["GstCodeNo"] = codeNo;
        }

        // Neither the session nor the request gave a code, so nothing can be scoped and the call
        // is refused.
        if (string.IsNullOrEmpty(codeNo))
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url codeno is missing !\"}";
            WriteToEnd(json);
            return;
        }

        // Lower-cased and trimmed, so "JsonImport " matches the case "jsonimport".
        string dispatch = nvc["dispatch"].ToLower().Trim();

        // The branch is updated only when the parameter is sent. A non-numeric value ends up
        // stored in the session as "0".
        if (!string.IsNullOrEmpty(nvc["branchid"]))
        {
            int.TryParse(nvc["branchid"].ToString(), out branchid);
            Session["BranchId"] = branchid.ToString();
        }

        // Created up front because many handlers' catch blocks append to files in this folder.
        string strmapath = Server.MapPath("~/BrineVik/GSTR1/JsonError");
        if (!Directory.Exists(strmapath))
            Directory.CreateDirectory(strmapath);

        // Several names share one handler. Both summary names reach showsummarydata and both
        // delete names reach DeleteBooksData; these read dispatch again to choose the einv
        // procedure. "excelimporttally1" and "jsonimporttally1" both run JsonImportTally1(1),
        // which looks for a .json file before an .xls one.
        switch (dispatch)
        {
            case "excelimportgstin":
                processGSTExcelImport();
                break;
            case "busyimport":
                busyImport();
                break;
            case "jsonimport":
                JsonImport();
                break;
            case "clrtaximport":
                clrtaxImport();
                break;
            case "checkbooksmode":
                checkbooksmode();
                break;
            case "delbooksdiffmode":
                delbooksdiffmode();
                break;
            case "jsonimporttally_old":
                SaveTallyJsonFille_old();
                break;
            case "jsonimporttally1_old":
                JsonImportTally1_old();
                break;
            case "excelimporttally":
                SaveTallyExcelFille();
                break;
            case "excelimporttally1":
                JsonImportTally1(1);
                break;
            case "jsonimporttally":
                SaveTallyJsonFille();
                break;
            case "jsonimporttally1":
                JsonImportTally1(1);
                break;
            case "readgstnjsonandaccept":
                ReadGSTNJsonAndAccept();
                break;
            case "checkmismatchmonthbulk":
                checkMisMatchMonthBulk();
                break;
            case "showsummarydata":
            case "showsummarydata_einv":
                showsummarydata();
                break;
            case "gstr1mismatch":
                GSTR1Mismatch();
                break;
            case "checkmismatchmonth":
                checkMisMatchMonth();
                break;
            case "acceptjson":
                Acceptjson();
                break;
            case "clearjsonlog":
                clearjsonlog();
                break;
            case "saveerrorstatus":
                saveErrorStatus();
                break;
            case "savenodatafoundstatus":
                saveNoDataFoundStatus();
                break;
            case "savenodatafoundstatus_withfiled":
                saveErrorStatus("saveNoDataFoundStatus_withFiled");
                break;
            case "showmatchstatus":
                showMatchStatus();
                break;
            case "deletebooksdata":
            case "deleteeinvdata":
                DeleteBooksData();
                break;
            case "setstatusmismatch":
                setStatusMismatch();
                break;
            case "mergechallaninqtr":
                mergechallaninqtr();
                break;
            case "checkdatatransintempdb":
                CheckdataTransInTempdb();
                break;
            case "checkretfileornot":
                checkretfileornot();
                break;
            case "importposaddr":
                importposaddr();
                break;
            case "importposaddr_dcnote":
                importposaddr_dcnote();
                break;
            case "saveeinvjson":
                saveeinvjson();
                break;
            case "impeinvjson":
                impeinvjson();
                break;
            case "checkinvjson":
                checkinvjson();
                break;
            case "delinvjson":
                delinvjson();
                break;
            case "createmismatchtallyann":
                createmismatchtallyann();
                break;
            case "getmissingmonths_einv":
                GetMissingMonths_einv();
                break;
            // Any other value gets the same failure reply as a missing dispatch.
            default:
                json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
                WriteToEnd(json);
                return;
        }

    }
    #endregion

    #region getmissingmonths_einv
    /// <summary>
    /// Calls usp_gst_einv_AnnualGSTR1 with QType "showdownhistory" for outward data of the client
    /// and year. It replies with the first result table under the key "Missing".
    /// </summary>
    void GetMissingMonths_einv()
    {
        try
        {
            string formno = "1";
            if (!string.IsNullOrEmpty(nvc["formno"]) && nvc["formno"] == "4")
                formno = nvc["formno"];
            string supplytype = nvc["supplytype"];

            // Overwrites xlerror.txt in this page's folder with the code and year on every call. A
            // missing year throws here and goes to the catch.
            File.WriteAllText(Server.MapPath("xlerror.txt"), "codeNo=" + codeNo + ",Year=" + nvc["year"].ToString() + Environment.NewLine);
            string dispatch = nvc["dispatch"].ToLower().Trim();
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@QType", "showdownhistory");
            dicParam.Add("@codeno", codeNo.ToString());
            dicParam.Add("@supply_type", "out");
            dicParam.Add("@finyear", nvc["year"].ToString());
            strParm = "";
            // Flattening loop shared by many handlers. Here it yields strParm
            // "@QType~@codeno~@supply_type~@finyear" and the values {"showdownhistory", codeNo,
            // "out", year}, which the data class matches by position.
            string[] strVal = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> s in dicParam)
            {
                if (strParm == "")
                    strParm = s.Key.ToString();
                else
                    strParm = strParm + "~" + s.Key.ToString();
                strVal[lpi] = s.Value;
                lpi = lpi + 1;
            }
            // The year selects which per-year database is used. A non-numeric year throws into the
            // catch.
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["year"]));

            string strsp = "usp_gst_einv_AnnualGSTR1";
            DataSet dsdt = new DataSet();
            dsdt = dcngst.FillDataset(strsp, strParm, strVal);
            dsdt.DataSetName = "Resultset";
            // Throws when the procedure returns no table; the catch then reports a failure.
            dsdt.Tables[0].TableName = "Missing";
            Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
            jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
            jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            // Json.NET writes a DataSet as an object keyed by table name, so the data looks like
            // {"Missing":[{...}]}. Null column values are kept as null.
            json = Newtonsoft.Json.JsonConvert.SerializeObject(dsdt, jSerSetProfile);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            this.json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
            // The full message and stack trace are appended to JsonError/xlerror.txt; the client
            // only sees the simplified message.
            File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/xlerror.txt"),ex.Message+ Environment.NewLine+ex.StackTrace.ToString());
        }
        this.WriteToEnd(this.json);
    }
    #endregion material

    #region createmismatchtallyann
    /// <summary>
    /// Rebuilds Tally mismatch rows for the year. It first updates vouchers for the period and
    /// branch, then runs the mismatch procedure once per document kind through the six-argument
    /// createmismatchcall.
    /// </summary>
    void createmismatchtallyann()
    {
        // Parsed outside the try, so a missing or non-numeric period or Year throws before any
        // JSON reply is built.
        int period = int.Parse(nvc["period"].ToString());
        int year = int.Parse(nvc["Year"].ToString());
        string supply_type = nvc["supply_type"].ToString();
        bool _isEInv = false;
        try
        {
            DataSet dsmain = new DataSet("invoice");
            GSTExtLib.Sql.SqlManager o = new GSTExtLib.Sql.SqlManager(year);
            // The voucher update finishes before any mismatch call below starts, so those calls
            // see its result.
            o.ExecuteNonQuery("usp_gst_tally_updateVoucher", CommandType.StoredProcedure, "@codeNo~@finyear~@period~@BranchId", new object[] { codeNo, year , period, branchid });
            GSTExtLib.GST.Client.ClientMaster client = new GSTExtLib.GST.Client.ClientMaster(codeNo, year);
            // State code read from the client master for this code and year; it is passed to every
            // mismatch call.
            var _StateCode = client.GetValue("state_code").ToString();
           
            // Outward supplies process Credit Note, then Sales. Any other supply type processes
            // Debit Note, then purchase. Both end with MisMatchAdvance; e.g. "in" runs Debit Note,
            // purchase, MisMatchAdvance.
            if (supply_type == "out")
            {
                createmismatchcall("Credit Note", _StateCode, year, supply_type, branchid, _isEInv);
                createmismatchcall("Sales", _StateCode, year, supply_type, branchid, _isEInv);
            }
            else
            {
                createmismatchcall("Debit Note", _StateCode, year, supply_type, branchid, _isEInv);
                createmismatchcall("purchase", _StateCode, year, supply_type, branchid, _isEInv);
            }
            createmismatchcall("MisMatchAdvance", _StateCode, year, supply_type, branchid, _isEInv);
            // Reached only if every call returned; the first exception skips the remaining kinds
            // and replies failed.
            json = "{ \"status\":\"success\", \"data\":\"done\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Six-argument form used by the Tally path. It opens its own connection and runs
    /// usp_gst_XL_AnnualMismatch with purpose createXLMismatch, period and annPeriod fixed at "13",
    /// and source "T". Unlike the two- and three-argument forms, it takes year, supply type and
    /// branch from its arguments instead of nvc. Nothing from the filled DataSet is returned to the
    /// caller.
    /// </summary>
    void createmismatchcall(string type, string statecode, int _Year, string _SupplyType, int branchid, bool _isNilToB2cs)
    {
        DataSet dsdt2 = new DataSet();
        var function = new Function();
        string constr = function.GetDatabaseString(GSTExtLib.DB.ID, _Year);

        using (var conn = new SqlConnection(constr))
        {

            conn.Open();
            var cmd = new SqlCommand("usp_gst_XL_AnnualMismatch", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            // CommandTimeout is in seconds, so int.MaxValue leaves the procedure practically
            // without a time limit.
            cmd.CommandTimeout = int.MaxValue;
            cmd.Parameters.Add(new SqlParameter("@purpose", "createXLMismatch"));
            cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
            cmd.Parameters.Add(new SqlParameter("@finyear", _Year));
            cmd.Parameters.Add(new SqlParameter("@period", "13"));
            cmd.Parameters.Add(new SqlParameter("@supplytype", _SupplyType));
            cmd.Parameters.Add(new SqlParameter("@type", type));
            cmd.Parameters.Add(new SqlParameter("@gstStateCode", statecode));
            cmd.Parameters.Add(new SqlParameter("@AmdYear", _Year));
            cmd.Parameters.Add(new SqlParameter("@isDeleteOldData", SqlDbType.BigInt));
            cmd.Parameters.Add(new SqlParameter("@annPeriod", "13"));
            cmd.Parameters.Add(new SqlParameter("@isNilToB2cs", _isNilToB2cs));
            cmd.Parameters.Add(new SqlParameter("@src", "T"));
            cmd.Parameters.Add(new SqlParameter("@BranchId", branchid));
            // Any exception from the fill propagates to the caller's catch.
            new dataConnSQLGST().Fill(cmd, dsdt2);

        }
    }
    #endregion

    #region delinvjson
    /// <summary>
    /// Deletes the stored e-invoice JSON for one schedule and return period. This is the same file
    /// that saveeinvjson writes and checkinvjson waits for.
    /// </summary>
    void delinvjson()
    {
        try
        {
            string sch = nvc["sch"].ToString();
            string gstretperiod = nvc["gstretperiod"].ToString();
            // The folder chain is created so the path checks below resolve even when nothing was
            // ever saved.
            if (!System.IO.Directory.Exists(Server.MapPath("~/tempdata/BrineVik")))
                System.IO.Directory.CreateDirectory(Server.MapPath("~/tempdata/BrineVik"));
            if (!System.IO.Directory.Exists(Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles")))
                System.IO.Directory.CreateDirectory(Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles"));
            // PathInside throws when codeNo resolves outside EinvJsonFiles; the catch turns that
            // into a failed reply.
            string clientDir = PathInside(Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles"), Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/") + codeNo);
            if (!System.IO.Directory.Exists(Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/") + codeNo))
                System.IO.Directory.CreateDirectory(Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/") + codeNo);

            string mapath = "";
            // Files are named sch_gstretperiod.json; e.g. sch "b2b" with gstretperiod "P1" gives
            // b2b_P1.json inside the client folder.
            mapath = PathInside(clientDir, HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/" + codeNo + "/" + sch + "_" + gstretperiod + ".json"));
            if (File.Exists(mapath))
            {
                // File.Delete refuses read-only files, so the attributes are reset to Normal
                // first.
                File.SetAttributes(mapath, FileAttributes.Normal);
                File.Delete(mapath);
            }
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);
    }
    #endregion

    #region checkinvjson
    /// <summary>
    /// Waits for a separate request to save the file. It checks up to 61 times, two seconds apart,
    /// then replies "File Found" as success or "File not Found" as failure.
    /// </summary>
    void checkinvjson()
    {
        string sch = nvc["sch"].ToString();
        string gstretperiod = nvc["gstretperiod"].ToString();
        // The reply starts as a failure and switches to success only when the file is seen.
        string status = "File not Found";
        json = "{ \"status\":\"failed\", \"data\":\"" + status + "\"}";
        // Built outside any try, so a path that resolves outside the client folder throws out of
        // this method.
        string clientDir = PathInside(Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles"), Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/") + codeNo);
        string filePath = PathInside(clientDir, HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/" + codeNo + "/" + sch + "_" + gstretperiod + ".json"));
        // a runs from 0 to 60: 61 checks, each miss followed by a two-second sleep, so a file that
        // never appears holds the request for about 122 seconds.
        for (int a=0; a <= 60; a++)
        {
            if (System.IO.File.Exists(filePath))
            {
                status = "File Found";
                break;
            }
            System.Threading.Thread.Sleep(2000);
        }
        if (status == "File Found")
            json = "{ \"status\":\"success\", \"data\":\"" + status + "\"}";
        WriteToEnd(json);
    }
    #endregion

    #region impeinvjson
    /// <summary>
    /// Imports the saved e-invoice JSON for gstretperiod through EinvoiceJSONIMP. It replies
    /// "valid" when the returned table is empty, otherwise "invalid" with its rows.
    /// </summary>
    void impeinvjson()
    {
        try
        {
            string gstretperiod = nvc["gstretperiod"].ToString();
            // period and Year are parsed to integers and passed on as strings. A non-numeric value
            // fails here into the catch.
            int period = int.Parse(nvc["period"].ToString());
            int year = int.Parse(nvc["Year"].ToString());
            GstReporting.EinvoiceJSONIMP xlimport = new GstReporting.EinvoiceJSONIMP(codeNo, period.ToString(), year.ToString());
            DataTable dt = xlimport.importdata(gstretperiod);
            // These status words ("valid"/"invalid") differ from the "success" used by most
            // handlers, so callers must check for them.
            if (dt.Rows.Count == 0)
                json = "{ \"status\":\"valid\"}";
            else
            {
                Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
                jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
                jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, jSerSetProfile);
                json = "{\"status\":\"invalid\", \"data\": " + json + "}";
            }
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);
    }
    #endregion

    #region saveeinvjson
    /// <summary>
    /// Saves the raw request body as the e-invoice JSON file for sch and gstretperiod. It writes no
    /// JSON status of its own.
    /// </summary>
    void saveeinvjson()
    {
        string sch = nvc["sch"].ToString();
        string gstretperiod = nvc["gstretperiod"].ToString();
        string rawText = string.Empty;

        // The whole body is read as text; the using block then disposes the input stream.
        using (System.IO.Stream iStream = Request.InputStream)
        {
            var sr = new StreamReader(iStream);
            rawText=sr.ReadToEnd();
        }

        if (!System.IO.Directory.Exists(Server.MapPath("~/tempdata/BrineVik")))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/tempdata/BrineVik"));
        if (!System.IO.Directory.Exists(Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles")))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles"));
        // Both paths are checked before the client folder exists, which works because GetFullPath
        // does not need the folder to exist. The folder is then created before the write.
        string clientDir = PathInside(Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles"), Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/") + codeNo);
        string filePath = PathInside(clientDir, Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/" + codeNo + "/" + sch + "_" + gstretperiod + ".json"));
        if (!System.IO.Directory.Exists(Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/") + codeNo))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/") + codeNo);
        // An existing file with the same name is overwritten.
        System.IO.File.WriteAllText(filePath, rawText);
    }
    #endregion

    #region importposaddr_dcnote_dcnote
    /// <summary>
    /// Returns place-of-supply address fields from earlier credit/debit notes of this client,
    /// newest noteid first, leaving out the note being edited.
    /// </summary>
    void importposaddr_dcnote()
    {
        try
        {
            // Parsed as int, so the value concatenated into the query below can only contain
            // digits and a sign. period, Year and isAmendment are also parsed, so a missing one
            // fails into the catch.
            int invoiceid = int.Parse(nvc["invoiceid"].ToString());
            var period = int.Parse(nvc["period"].ToString());
            var year = int.Parse(nvc["Year"].ToString());
            var isAmendment = bool.Parse(nvc["isAmendment"].ToString());

            var qryoffset = "";
            // isAmendment true reads the amendment table, false reads the regular note table.
            // bool.Parse accepts any casing of "true"/"false" and throws on other text.
            if (isAmendment)
                qryoffset = "select pos_flat,pos_building,pos_road,pos_area,pos_city,pos_pincode,pos_country,pos_officephone,pos_otherphone,pos_name,pos_gstin,pos_state_cd from tbl_gst_InvoiceDCNote_Amendment where CodeNo=@codeno  ";
            else
                qryoffset = "select pos_flat,pos_building,pos_road,pos_area,pos_city,pos_pincode,pos_country,pos_officephone,pos_otherphone,pos_name,pos_gstin,pos_state_cd from tbl_gst_invoicedcnote where CodeNo=@codeno  ";

            // A note id of 0 or less means no current note, so no row is excluded.
            if (invoiceid > 0)
                qryoffset = qryoffset + " and noteid not in (" + invoiceid.ToString() + ")  order by noteid desc";
            else
                qryoffset = qryoffset + " order by noteid desc";
            // Only codeno travels as a parameter; the year selects the database.
            DataSet ds = FillDatasetText(qryoffset, Convert.ToInt32(nvc["year"]), new SqlParameter("@codeno", codeNo));
            // Renamed so the reply reads {"posDtl":[...]}.
            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "posDtl";
            Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
            jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
            jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, jSerSetProfile);
            json = "{\"status\":\"success\", \"data\": " + json + "}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);
    }
    #endregion

    #region importposaddr_offset
    /// <summary>
    /// Returns place-of-supply fields from earlier invoices of this client to the same counterparty
    /// ctin, latest invoice date first.
    /// </summary>
    void importposaddr()
    {
        try
        {
            int invoiceid = int.Parse(nvc["invoiceid"].ToString());
            var period = int.Parse(nvc["period"].ToString());
            var year = int.Parse(nvc["Year"].ToString());
            string ctin = nvc["ctin"].ToString();
            string invoice_no = nvc["inum"].ToString();

            var qryoffset = "";
            qryoffset = "select pos_flat,pos_building,pos_road,pos_area,pos_city,pos_pincode,pos_country,pos_officephone,pos_otherphone,pos_name,pos_gstin,pos_state_cd from vw_gst_Invoice where CodeNo=@codeno  and ctin=@ctin ";
            // When invoiceid is positive, "not in (@inum)" with a single value drops only rows
            // whose inum equals the sent number. @inum is added as a parameter in both cases.
            if (invoiceid > 0)
                qryoffset = qryoffset + " and inum not in (@inum)  order by idt desc";
            else
                qryoffset = qryoffset + " order by idt desc";
            DataSet ds = FillDatasetText(qryoffset, Convert.ToInt32(nvc["year"]), new SqlParameter("@codeno", codeNo), new SqlParameter("@ctin", ctin), new SqlParameter("@inum", invoice_no));
            // Renamed so the reply reads {"posDtl":[...]}.
            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "posDtl";
            Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
            jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
            jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, jSerSetProfile);
            json = "{\"status\":\"success\", \"data\": " + json + "}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(json);
    }
    #endregion

    #region clrtaxImport
    /// <summary>
    /// Imports one uploaded CSV of invoice rows through ClsXLimportEcom.importClearTax_CSV as
    /// annual period 13 of the year. It replies success, invalid with the error rows, or failed.
    /// </summary>
    void clrtaxImport()
    {
        // Requires year, annPeriod and Gtype. A missing one ends the request with a failure reply.
        checkMendatoryValues("year", "annPeriod", "Gtype");
        string result = "";
        // WriteToEnd ends the response, so the import is not reached when no file came.
        if (Request.Files.Count == 0)
        {
            result = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
            WriteToEnd(result);
        }
        try
        {
            int year = Convert.ToInt32(nvc["year"]);
            string annPeriod = nvc["annPeriod"].ToString();
            DataTable dtError = new DataTable();
            EvraNia.Coffice comfun = new EvraNia.Coffice();
            DataRow dr = comfun.GetClientDetailDro("Name", codeNo.ToString(), 0);
            string gstin = dr["GSTIN"].ToString();

            String strfilename = Request.Files[0].FileName;
            // The last four characters must be exactly ".csv", so "data.CSV" is refused. A name
            // shorter than four characters throws into the catch.
            strfilename = strfilename.Substring(strfilename.Length - 4, 4);
            if (strfilename != ".csv")
            {
                result = "{ \"status\":\"failed\", \"data\":\"Only csv file Allow.....!!!!\"}";
                WriteToEnd(result);
                return;
            }
            string csvString = "";
            StreamReader sr = new StreamReader(Request.Files[0].InputStream);
            csvString = sr.ReadToEnd();
            // Rewrites an unquoted file to a quote-comma-quote separator. For example, "Invoice
            // Date,Invoice Number" becomes Invoice Date","Invoice Number, which still splits on
            // commas and has its quotes stripped during the header check. Files that already
            // contain quotes are left unchanged.
            if (!csvString.Contains("\""))
                csvString = csvString.Replace(",", "\",\"");
            // Row ends become "~". If a quote precedes the newline, the pair becomes quote-tilde;
            // otherwise each bare newline is replaced.
            if (csvString.Contains("\"\n"))
                csvString = csvString.Replace("\"\n", "\"~");
            else
                csvString = csvString.Replace("\n", "~");
            // Shortened before splitting because the long header text contains commas, which would
            // otherwise cut that header cell into extra columns.
            csvString = csvString.Replace("Type of Import (Goods, Services, SEZ)", "Type of Import");
            // Empty entries are dropped, so blank lines and a trailing newline produce no rows.
            string[] TableRow = csvString.Split(new string[] { "~" }, StringSplitOptions.RemoveEmptyEntries);
            string orgfile = "";
            // Splitting an empty string gives one empty element, so the importer receives a
            // one-item header array.
            string[] orgheader = orgfile.Split(',');
            string[] row = TableRow[0].Split(',');

            int len = TableRow.Length;
            var cols = TableRow[0].Split(',').Length;

            // The import runs only when there is at least one row after the header and the header
            // has at least 50 columns. Otherwise dtError stays an empty table and the reply is
            // success.
            if (len > 1 && cols >= 50)
            {
                // Header cells are compared after lower-casing, trimming and removing quotes,
                // against the expected labels of the first three columns.
                if (row[0].ToString().ToLower().Trim().Replace("\"", "") != "Invoice Date".ToLower()
                    && row[1].ToString().ToLower().Trim().Replace("\"", "") != "Invoice Number".ToLower()
                    && row[2].ToString().ToLower().Trim().Replace("\"", "") != "State Place of Supply".ToLower())
                {
                    result = "{ \"status\":\"failed\", \"data\":\"Please choose correct file for import !\"}";
                    WriteToEnd(result);
                    return;
                }
                else
                {
                    // Set up for annual period 13 with the request's branch. supply_type is read
                    // here without the mandatory check, so a missing one throws into the catch.
                    XLimportEcom.ClsXLimportEcom imp = new XLimportEcom.ClsXLimportEcom();
                    imp.Codeno = codeNo.ToString();
                    imp.Period = "13";
                    imp.FinYear = Convert.ToInt16(nvc["year"].ToString());
                    imp.supplyType = nvc["supply_type"].ToString();
                    imp._AnnPeriodXL = 13;
                    imp._BranchId = branchid;
                    imp.isAmazonEcom = true;
                    dtError = imp.importClearTax_CSV(TableRow, orgheader);
                }
            }

            // An empty error table means every row was accepted.
            if (dtError.Rows.Count == 0)
                result = "{ \"status\":\"success\"}";
            else
            {
                // Wrapped in a DataSet so the rows go out keyed by the error table's name.
                DataSet ds = new DataSet { Tables = { dtError } };
                Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
                jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
                jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                result = Newtonsoft.Json.JsonConvert.SerializeObject(ds, jSerSetProfile);
                result = "{\"status\":\"invalid\", \"data\": " + result + "}";
            }
        }
        catch (Exception ex)
        {
            result = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(result);

    }
    #endregion clrtaximport

    #region delbooksdiffmode
    /// <summary>
    /// Clears outward invoice rows stored in the other mode. annPeriod 13 deletes rows saved per
    /// month (annPeriod below 13); any other annPeriod deletes rows saved as annual (annPeriod 13).
    /// Both cases stay within Period 13, this code and this branch.
    /// </summary>
    void delbooksdiffmode()
    {
        try
        {
            // All three values are parsed, so a missing or non-numeric one fails into the catch.
            // Only annPeriod is used in the query.
            var annPeriod = int.Parse(nvc["annPeriod"].ToString());
            var period = int.Parse(nvc["period"].ToString());
            var year = int.Parse(nvc["Year"].ToString());
            string deleteqry = "";
            // annPeriod and branchid are integers here, so concatenation only adds digits to the
            // SQL; e.g. annPeriod 13 and branch 2 give "annPeriod<13 and branchid=2".
            if (annPeriod == 13)
                deleteqry = "delete from tbl_gst_listofinvoice where CodeNo=@codeno and Period=13 AND supply_type='out' and annPeriod<" + annPeriod + " and branchid=" + branchid.ToString() + ";" +
                    "delete from tbl_gst_listofinvoiceItem where CodeNo=@codeno and Period=13 AND supply_type='out' and annPeriod<" + annPeriod + " and branchid=" + branchid.ToString() + " ";
            else
                deleteqry = "delete from tbl_gst_listofinvoice where CodeNo=@codeno and Period=13 AND supply_type='out' and annPeriod=13" + " and branchid=" + branchid.ToString() + ";" +
                    "delete from tbl_gst_listofinvoiceItem where CodeNo=@codeno and Period=13 AND supply_type='out' and annPeriod=13" + " and branchid=" + branchid.ToString();

            // Both deletes run as one batch, and the count ExecuteNonQuery reports is sent back as
            // data.
            var result = ExecNonQryText(deleteqry, Convert.ToInt32(nvc["year"]), new SqlParameter("@codeno", codeNo));

            json = "{ \"status\":\"success\", \"data\":\"" + result.ToString() + "\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        this.WriteToEnd(this.json);
    }
    #endregion

    #region checkbooksmode
    /// <summary>
    /// Reports which mode the stored outward rows were imported in: "Annual" when the row found has
    /// annPeriod 13, "Monthly" for any other value, and "no data" when the client has none. It
    /// pairs with delbooksdiffmode.
    /// </summary>
    void checkbooksmode()
    {
        string result = "";
        try
        {
            var period = int.Parse(nvc["period"].ToString());
            var year = int.Parse(nvc["Year"].ToString());

            string qry = "";
            // There is no order by, so whichever row the server returns first decides the answer.
            qry = "select top 1 annPeriod,Period from tbl_gst_listofinvoice where CodeNo=@codeno and Period=13 AND supply_type='out'";

            DataSet ds = FillDatasetText(qry, Convert.ToInt32(nvc["year"]), new SqlParameter("@codeno", codeNo));
            result = "no data";
            if (ds.Tables[0].Rows.Count > 0)
            {
                result = ds.Tables[0].Rows[0]["annPeriod"].ToString();
                if (result == "13")
                    result = "Annual";
                else
                    result = "Monthly";
            }

            json = "{ \"status\":\"success\", \"data\":\"" + result + "\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
    }
    #endregion

    #region checkretfileornot
    /// <summary>
    /// Looks in the office database for a GSTR1 filing record for the client, year and month, and
    /// replies "Filed" when one exists.
    /// </summary>
    void checkretfileornot()
    {
        string status = "";
        try
        {
            var month = int.Parse(nvc["period"].ToString());
            var year = int.Parse(nvc["Year"].ToString());
            string fy = year.ToString();
            string symbol = "-";
            // Year 2023 becomes "2023-2024", the form matched against the yr column.
            int nextyear = (year + 1);
            string ay = fy + symbol + nextyear.ToString();
            // Maps the month onto the Quarter numbering with April first. April 4 gives 8 and
            // December 12 gives 16; January 1 gives 17 and March 3 gives 19. The financial year
            // thus runs from 8 to 19 without a gap.
            if (month >= 4 && month <= 12)
                month = month + 4;
            else
                month = month + 16;
            string gstnqry = "";
            // codeNo is embedded with single quotes doubled. The other values are an int and a
            // string built from ints.
            gstnqry = "select max(filingdate) as filingdate from tblReturnFilingMaster where CodeNo='" + codeNo.Replace("'", "''") + "' and SoftwareId=16 AND FormNo='GSTR1' and yr='" + ay + "' and [Quarter]=" + month.ToString();
            dataConnSQL dcngst2 = new dataConnSQL(sSoftwares.OfficeDB,0);
            status = dcngst2.ExecSclrQryText(gstnqry);
            // max() always returns one row. A non-empty scalar counts as filed; an empty one is
            // sent back as an empty data value.
            if (status != "")
                status = "Filed";
            json = "{ \"status\":\"success\", \"data\":\"" + status + "\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        WriteToEnd(json);
    }
    #endregion

    #region CheckdataTransInTempdb
    /// <summary>
    /// Gets a single value from usp_gst_XL_AnnualGSTR1 with QType CheckdataTransInTempdb for the
    /// client's outward period-13 data. It returns that value as the data string.
    /// </summary>
    void CheckdataTransInTempdb()
    {
        try
        {
            string supplytype = nvc["supplytype"];

            // Overwrites xlerror.txt in this page's folder with the code and year of the call.
            File.WriteAllText(Server.MapPath("xlerror.txt"), "codeNo=" + codeNo + ",Year=" + nvc["year"].ToString() + Environment.NewLine);
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@QType", "CheckdataTransInTempdb");
            dicParam.Add("@codeno", codeNo.ToString());
            dicParam.Add("@period", "13");
            dicParam.Add("@FORMNO", "1");
            dicParam.Add("@supply_type", "out");
            dicParam.Add("@finyear", nvc["year"].ToString());
            strParm = "";
            string[] strVal = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> s in dicParam)
            {
                if (strParm == "")
                    strParm = s.Key.ToString();
                else
                    strParm = strParm + "~" + s.Key.ToString();
                strVal[lpi] = s.Value;
                lpi = lpi + 1;
            }
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["year"]));
            string strsp = "usp_gst_XL_AnnualGSTR1";

            // The scalar is placed into the JSON text without escaping.
            string returnval = dcngst.ExecSclrQry(strsp, strParm, strVal);
            json = "{ \"status\":\"success\", \"data\":\"" + returnval + "\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
            File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/xlerror.txt"), ex.Message + Environment.NewLine + ex.StackTrace.ToString());
        }
        WriteToEnd(json);
    }
    #endregion

    #region mergechallaninqtr
    /// <summary>
    /// Runs uspGetChallanRegister in the office database with QryType "6" and form PMT-6 for the
    /// client, the "to_period" parameter and the year. It replies success when the call does not
    /// throw.
    /// </summary>
    void mergechallaninqtr()
    {
        try
        {
            string formno = "PMT-6";
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@QryType", "6");
            dicParam.Add("@DrCode", codeNo.ToString());
            dicParam.Add("@Period", nvc["to_period"].ToString());
            dicParam.Add("@FormNo", formno.ToString());
            dicParam.Add("@AssYear", nvc["year"].ToString());
            strParm = "";
            string[] strVal = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> s in dicParam)
            {
                if (strParm == "")
                    strParm = s.Key.ToString();
                else
                    strParm = strParm + "~" + s.Key.ToString();
                strVal[lpi] = s.Value;
                lpi = lpi + 1;
            }
            // Year 0 is passed for the office database, unlike the per-year GST connections.
            dcngst = new dataConnSQL(sSoftwares.OfficeDB, 0);
            dcngst.ExecNonQry("uspGetChallanRegister", strParm, strVal);
            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            this.json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        this.WriteToEnd(this.json);
    }
    #endregion

    #region DeleteBooksData
    /// <summary>
    /// Deletes stored period-13 outward data. Dispatch "deletebooksdata" calls
    /// usp_gst_XL_AnnualGSTR1 with QType DeleteBooksData; "deleteeinvdata" passes its own name as
    /// QType to usp_gst_einv_AnnualGSTR1.
    /// </summary>
    void DeleteBooksData()
    {
        try
        {
            string formno = "1";
            if (!string.IsNullOrEmpty(nvc["formno"]) && nvc["formno"] == "4")
                formno = nvc["formno"];
            string supplytype = nvc["supplytype"];

            // Needs year and ReportFlag; a missing one throws here into the catch before anything
            // is deleted.
            File.WriteAllText(Server.MapPath("xlerror.txt"), "codeNo=" + codeNo + ",Year=" + nvc["year"].ToString() + ",report flag="+ nvc["ReportFlag"].ToString() + Environment.NewLine);
            string dispatch = nvc["dispatch"].ToLower().Trim();
            dicParam = new Dictionary<string, string>();
            if (dispatch == "deletebooksdata")
                dicParam.Add("@QType", "DeleteBooksData");
            else if (dispatch == "getmissingmonths_einv")
                dicParam.Add("@QType", "showdownhistory");
            else
                dicParam.Add("@QType", dispatch);
            dicParam.Add("@codeno", codeNo.ToString());
            dicParam.Add("@period", "13");
            dicParam.Add("@FORMNO", "1");
            dicParam.Add("@gstjson", "");
            dicParam.Add("@showopt", "ShowCP");
            dicParam.Add("@supply_type", "out");
            dicParam.Add("@finyear", nvc["year"].ToString());
            dicParam.Add("ReportFlag", nvc["ReportFlag"].ToString());
            strParm = "";
            string[] strVal = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> s in dicParam)
            {
                if (strParm == "")
                    strParm = s.Key.ToString();
                else
                    strParm = strParm + "~" + s.Key.ToString();
                strVal[lpi] = s.Value;
                lpi = lpi + 1;
            }
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["year"]));
            string strsp = "usp_gst_XL_AnnualGSTR1";
            // The same parameter list goes to both procedures; only the procedure name changes.
            if (dispatch == "deleteeinvdata" || dispatch == "getmissingmonths_einv")
                strsp = "usp_gst_einv_AnnualGSTR1";
            dcngst.ExecNonQry(strsp, strParm, strVal);

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
            File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/xlerror.txt"), ex.Message + Environment.NewLine + ex.StackTrace.ToString());
        }
        WriteToEnd(json);
    }
    #endregion

    #region busyImport
    /// <summary>
    /// Imports one uploaded XML file through BusyImport. When no errors come back, it sets invoice
    /// natures and rebuilds mismatch rows for the period through the nvc-based createmismatchcall.
    /// </summary>
    void busyImport()
    {
        DataTable dtError = new DataTable();
        string supply_type = nvc["supply_type"];
        // WriteToEnd ends the response, so the import is not reached without a file.
        if (Request.Files.Count == 0)
        {
            json = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
            WriteToEnd(json);
        }
        try
        {
            string strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/BusyFiles");
            if (!System.IO.Directory.Exists(strmapath))
                System.IO.Directory.CreateDirectory(strmapath);
            string filename = "";
            // "in" gets the prefix GSTR2Data_, every other value GSTR1Data_. For example, code
            // C01, period 4, year 2023 and supply "out" give GSTR1Data_C01_4_2023.xml.
            filename = "GSTR1Data_";
            if (supply_type=="in")
                filename = "GSTR2Data_";

            System.Web.HttpFileCollection filecollection = Request.Files;
            string salespath = "";
            string purchasepath = "";
            // Saved only when the first file has a name; otherwise salespath stays empty and the
            // importer gets an empty path.
            if (filecollection[0] != null)
                if (filecollection[0].FileName != "")
                {
                    salespath = PathInside(strmapath, Path.Combine(strmapath, filename + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".xml"));
                    filecollection[0].SaveAs(salespath);
                }

            XLimportEcom.BusyImport bi;
            // For "out" the saved file goes in the sales position, otherwise in the purchase
            // position. The other position is always an empty string.
            if (supply_type == "out")
                bi = new XLimportEcom.BusyImport(codeNo.ToString(), nvc["period"].ToString(), nvc["year"].ToString(), salespath, purchasepath, nvc["annPeriod"].ToString());
            else
                bi = new XLimportEcom.BusyImport(codeNo.ToString(), nvc["period"].ToString(), nvc["year"].ToString(), purchasepath, salespath, nvc["annPeriod"].ToString());

            // Any row in the returned table is an error, and the follow-up updates are skipped.
            dtError = bi.importdata();
            if (dtError.Rows.Count > 0)
            {
                DataSet ds = new DataSet();
                ds.Tables.Add(dtError);
                Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
                jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
                jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, jSerSetProfile);
                json = "{\"status\":\"invalid\", \"data\": " + json + "}";
            }
            else
            {
                EvraNia.Coffice comfun = new EvraNia.Coffice();
                DataRow dr = comfun.GetClientDetailDro("Name", codeNo, 0);
                string gstin = dr["GSTIN"].ToString();
                string statecode = "";
                // The state code is the first two characters of the client's GSTIN, e.g.
                // "09ABC..." gives "09". A GSTIN of two characters or fewer leaves it empty.
                if (gstin.Length > 2)
                    statecode = gstin.Substring(0, 2);
                // Invoice natures (Sales or Purchase, then Credit Note) are updated before any
                // mismatch call. The mismatch calls then cover the same kinds plus
                // MisMatchAdvance, all with source "B".
                if (supply_type == "out")
                    updateInvoiceNature("Sales");
                else
                    updateInvoiceNature("Purchase");
                updateInvoiceNature("Credit Note");
                if (supply_type == "out")
                    createmismatchcall("Sales", statecode);
                else
                    createmismatchcall("Purchase", statecode);
                createmismatchcall("Credit Note", statecode);
                createmismatchcall("MisMatchAdvance", statecode);
                json = "{ \"status\":\"success\", \"data\":\"imported successfully\"}";
            }
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        WriteToEnd(json);
    }
    #endregion

    #region SaveTallyJsonFille_old
    /// <summary>
    /// Older store step for Tally JSON. It empties the year folder, then saves the uploaded file or
    /// the raw body, URL-decoded, as &lt;Gtype&gt;.json for JsonImportTally1_old to read.
    /// </summary>
    void SaveTallyJsonFille_old()
    {
        string result = "";
        try
        {
            int year = Convert.ToInt32(nvc["year"]);
            string annPeriod = nvc["annPeriod"].ToString();

            string strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles");
            if (!System.IO.Directory.Exists(strmapath))
                System.IO.Directory.CreateDirectory(strmapath);
            strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeNo.ToString());
            if (!System.IO.Directory.Exists(strmapath))
                System.IO.Directory.CreateDirectory(strmapath);
            strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeNo.ToString() + "/" + year.ToString());
            // PathInside refuses a code or year that resolves outside JSONAnnualFiles.
            strmapath = PathInside(HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles"), strmapath);
            if (!System.IO.Directory.Exists(strmapath))
                System.IO.Directory.CreateDirectory(strmapath);
            // Every file in the year folder is deleted first, so only the newest upload remains.
            string[] files = System.IO.Directory.GetFiles(strmapath);
            if (files.Length > 0)
            {
                for (int i = 0; i < files.Length; i++)
                    System.IO.File.Delete(files[i]);
            }
            string filename = nvc["Gtype"].ToString() + ".json";
            string salespath = "";
            salespath = PathInside(strmapath, Path.Combine(strmapath, filename));

            if (System.IO.File.Exists(salespath))
                System.IO.File.Delete(salespath);

            string rawText = "";
            // An uploaded file is preferred over a raw body. UrlDecode turns %XX sequences and "+"
            // into characters before saving.
            if (Request.Files.Count > 0 || Request.ContentLength > 0)
            {
                if (Request.Files.Count > 0)
                {
                    using (TextReader reader = new StreamReader(Request.Files[0].InputStream))
                        rawText = Server.UrlDecode(reader.ReadToEnd());
                }
                else
                {
                    using (StreamReader sr = new StreamReader(Request.InputStream))
                        rawText = Server.UrlDecode(sr.ReadToEnd());
                }
                // Text that decodes to nothing is refused without writing a file.
                if (string.IsNullOrEmpty(rawText))
                {
                    result = "{ \"status\":\"error\", \"error\":\"No file(s) received to import !\"}";
                    this.WriteToEndTally(result);
                    return;
                }

                File.WriteAllText(salespath, rawText);
            }
            else
            {
                result = "{ \"status\":\"error\", \"error\":\"No file(s) received to import !\"}";
                this.WriteToEndTally(result);
            }
            result = "{ \"status\":\"done\"}";
        }
        catch (Exception e)
        {
            result = "{ \"status\": \"error\", \"error\":\"" + e.Message + "\"}";
        }

        this.WriteToEndTally(result);
    }
    #endregion

    #region SaveTallyExcelFille
    /// <summary>
    /// Saves an uploaded Tally Excel file as &lt;Gtype&gt;.xls in the folder for one code, year and
    /// period, after emptying that folder; JsonImportTally1 reads it from there later.
    /// </summary>
    void SaveTallyExcelFille()
    {
        string result = "";
        try
        {
            int year = Convert.ToInt32(nvc["year"]);
            string annPeriod = nvc["annPeriod"].ToString().Trim();
            // Period folders always have two digits: "4" becomes "04", and "13" stays "13".
            if (annPeriod.Length == 1)
                annPeriod = "0" + annPeriod;
            string strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles");
            if (!System.IO.Directory.Exists(strmapath))
                System.IO.Directory.CreateDirectory(strmapath);
            strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeNo.ToString());
            if (!System.IO.Directory.Exists(strmapath))
                System.IO.Directory.CreateDirectory(strmapath);
            strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeNo.ToString() + "/" + year.ToString());
            if (!System.IO.Directory.Exists(strmapath))
                System.IO.Directory.CreateDirectory(strmapath);
            strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeNo.ToString() + "/" + year.ToString() + "/" + annPeriod.ToString());
            strmapath = PathInside(HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles"), strmapath);
            if (!System.IO.Directory.Exists(strmapath))
                System.IO.Directory.CreateDirectory(strmapath);
            // Clearing also removes any _read copies left by JsonImportTally1 and any .json of
            // another Gtype, so one period folder holds one upload.
            string[] files = System.IO.Directory.GetFiles(strmapath);
            if (files.Length > 0)
            {
                for (int i = 0; i < files.Length; i++)
                    System.IO.File.Delete(files[i]);
            }

            string filename = nvc["Gtype"].ToString() + ".xls";

            string salespath = "";
            salespath = PathInside(strmapath, Path.Combine(strmapath, filename));

            if (System.IO.File.Exists(salespath))
                System.IO.File.Delete(salespath);

            // Whatever the uploaded name was, the file is stored with .xls. As a result,
            // processTallyExcelImport later takes its .xls branch for it.
            if (Request.Files.Count > 0 || Request.ContentLength > 0)
            {
                if (Request.Files.Count > 0)
                    Request.Files[0].SaveAs(salespath);
            }
            else
            {
                result = "{ \"status\":\"error\", \"error\":\"No file(s) received to import !\"}";
                this.WriteToEndTally(result);
            }

            result = "{ \"status\":\"done\"}";
        }
        catch (Exception e)
        {
            result = "{ \"status\": \"error\", \"error\":\"" + e.Message + "\"}";
        }

        this.WriteToEndTally(result);
    }
    #endregion

    #region SaveTallyJsonFille
    /// <summary>
    /// Current store step for Tally JSON. It checks parameters, empties the folder for the code,
    /// year and two-digit period, and clears stored inward period-13 rows when Gtype is "2A". It
    /// then saves the decoded upload or body as &lt;Gtype&gt;.json.
    /// </summary>
    void SaveTallyJsonFille()
    {
        checkMendatoryValues("year", "annPeriod", "Gtype");
        string result = "";
        try
        {
            int year = Convert.ToInt32(nvc["year"]);
            // Padded as in SaveTallyExcelFille, so "4" and "04" both land in folder 04.
            string annPeriod = nvc["annPeriod"].ToString().Trim();
            if (annPeriod.Length == 1)
                annPeriod = "0" + annPeriod;
            string strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles");
            if (!Directory.Exists(strmapath))
                Directory.CreateDirectory(strmapath);
            strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeNo.ToString());
            if (!Directory.Exists(strmapath))
                Directory.CreateDirectory(strmapath);
            strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeNo.ToString() + "/" + year.ToString());
            if (!Directory.Exists(strmapath))
                Directory.CreateDirectory(strmapath);
            strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeNo.ToString() + "/" + year.ToString() + "/" + annPeriod.ToString());
            strmapath = PathInside(HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles"), strmapath);
            if (!Directory.Exists(strmapath))
                Directory.CreateDirectory(strmapath);
            string[] files = Directory.GetFiles(strmapath);
            if (files.Length > 0)
            {
                for (int i = 0; i < files.Length; i++)
                    File.Delete(files[i]);
            }
            // For 2A, existing inward invoices and items for period 13 are deleted before the file
            // is saved. A failure here is ignored and the save still happens.
            if (nvc["Gtype"].ToString() == "2A")
            {
                try
                {
                    var function = new Function();
                    string constr = function.GetDatabaseString(GSTExtLib.DB.ID, year);

                    using (var conn = new SqlConnection(constr))
                    {
                        conn.Open();
                        var qry = "delete from tbl_gst_listofinvoice where codeno=@codeno and period=13 and supply_type='in';";
                        qry += " delete from tbl_gst_listofinvoiceItem where codeno=@codeno and period=13 and supply_type='in';";
                        var cmd = new SqlCommand(qry, conn);
                        cmd.CommandType = CommandType.Text;
                        // Up to 900 seconds for the two deletes.
                        cmd.CommandTimeout = 900;
                        cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                        cmd.ExecuteNonQuery();
                        conn.Close();
                    }
                }
                catch (Exception) { result = ""; }
            }

            string filename = nvc["Gtype"].ToString() + ".json";
            string salespath = "";
            salespath = PathInside(strmapath, Path.Combine(strmapath, filename));

            if (File.Exists(salespath))
                File.Delete(salespath);

            string rawText = "";
            // Same file-or-body rule and URL decoding as the older store step.
            if (Request.Files.Count > 0 || Request.ContentLength > 0)
            {
                if (Request.Files.Count > 0)
                {
                    using (TextReader reader = new StreamReader(Request.Files[0].InputStream))
                        rawText = Server.UrlDecode(reader.ReadToEnd());
                }
                else
                {
                    using (StreamReader sr = new StreamReader(Request.InputStream))
                        rawText = Server.UrlDecode(sr.ReadToEnd());
                }
                if (string.IsNullOrEmpty(rawText))
                {
                    result = "{ \"status\":\"error\", \"error\":\"No file(s) received to import !\"}";
                    this.WriteToEndTally(result);
                    return;
                }
                File.WriteAllText(salespath, rawText);
            }
            else
            {
                result = "{ \"status\":\"error\", \"error\":\"No file(s) received to import !\"}";
                this.WriteToEndTally(result);
            }
            result = "{ \"status\":\"done\"}";
        }
        catch (Exception e)
        {
            result = "{ \"status\": \"error\", \"error\":\"" + e.Message + "\"}";
        }

        this.WriteToEndTally(result);
    }
    #endregion

    #region checkMisMatchMonthBulk
    /// <summary>
    /// Runs checkMisMatchMonth for every month from April to March, writing each month into
    /// nvc["period"] first. The per-month call writes no reply, and the first exception stops the
    /// loop.
    /// </summary>
    void checkMisMatchMonthBulk()
    {
        string result = "";
        string GSTIN = nvc["GSTIN"];
        try
        {
            // Two-digit months; checkMisMatchMonth pads again, which leaves "04" unchanged.
            string[] arr = { "04", "05", "06", "07", "08", "09", "10", "11", "12", "01", "02", "03" };
            for (int i = 0; i < arr.Length; i++)
            {
                nvc["period"] = arr[i];
                log(GSTIN, "create mismatch: period-" + nvc["period"]);
                // Argument 0 keeps the per-month call from ending the response, so the loop can go
                // on.
                checkMisMatchMonth(0);
            }
            result = "{ \"status\":\"done\"}";
        }
        catch (Exception e)
        {
            result = "{ \"status\": \"error\", \"error\":\"" + e.Message + Environment.NewLine + e.StackTrace.ToString() + "\"}";
            // If the first append throws, it is tried once more after two seconds.
            try
            {
                File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/annual_" + codeNo + ".txt"), result + " in checkMisMatchMonthBulk " + System.Environment.NewLine);
            }
            catch
            {
                System.Threading.Thread.Sleep(2000);
                File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/annual_" + codeNo + ".txt"), result + " in checkMisMatchMonthBulk " + System.Environment.NewLine);
            }
        }
        // Logged on success and on failure alike, into the file chosen by the first log call.
        log(GSTIN, "finished");
        this.WriteToEndTally(result);
    }
    #endregion

    #region ReadGSTNJsonAndAccept

    /// <summary>
    /// For each month from April to March, loads the saved portal JSON files into the staging
    /// tables with ReadGSTR1JSON, then runs Acceptjson(0) for that month. An error text from the
    /// read stops the whole loop.
    /// </summary>
    void ReadGSTNJsonAndAccept()
    {
        string result = "";
        string GSTIN = nvc["GSTIN"];
        try
        {
            string[] arr = { "04", "05", "06", "07", "08", "09", "10", "11", "12", "01", "02", "03" };
            for (int i = 0; i < arr.Length; i++)
            {
                nvc["period"] = arr[i];
                log(GSTIN, "read gstn json: period-" + nvc["period"]);
                string readResponse = ReadGSTR1JSON();
                // ReadGSTR1JSON returns an empty string on success, so any text counts as a
                // failure and is rethrown to reach the catch.
                if (!string.IsNullOrEmpty(readResponse))
                    throw new Exception(readResponse);
                log(GSTIN, "accept json: period-" + nvc["period"]);
                Acceptjson(0);
            }
            result = "{ \"status\":\"done\"}";
        }
        catch (Exception e)
        {
            result = "{ \"status\": \"error\", \"error\":\"" + e.Message + Environment.NewLine + e.StackTrace.ToString() + "\"}";
            try
            {
                File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/annual_" + codeNo + ".txt"), result + " in ReadGSTNJsonAndAccept " + System.Environment.NewLine);
            }
            catch
            {
                System.Threading.Thread.Sleep(2000);
                File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/annual_" + codeNo + ".txt"), result + " in ReadGSTNJsonAndAccept " + System.Environment.NewLine);
            }
        }
        this.WriteToEndTally(result);
    }
    #endregion

    #region ReadGSTR1JSON
    /// <summary>
    /// Loads one month's section files from JsonFiles/&lt;code&gt;/&lt;year&gt;/&lt;period&gt;, or
    /// from .../Gstr2/&lt;period&gt; when FORMNO is "2". It parses them through ReadGSTR1 and
    /// bulk-copies each resulting table into its staging table. It returns "" on success and an
    /// error text when the body throws.
    /// </summary>
    string ReadGSTR1JSON()
    {
        string response = "";
        try
        {
            string codeno = codeNo;
            var year = int.Parse(nvc["year"]);
            string period = nvc["period"];
            // Read through the case-insensitive collection, so a "formno" parameter also counts.
            // Without it, ToLower throws and an error text is returned.
            string fileFormat = nvc["FORMNO"].ToLower();

            string b2b = "", b2ba = "", b2cl = "", b2cla = "", b2cs = "", b2csa = "", cdn = "", cdna = "", nil = "", exp2 = "", expa = "", at = "", ata = "", txpa = "";
            string txos = "", txosa = "", B2bura = "", itcrev = "", Imps = "", Impg = "", Cdnur = "", Isd = "", Tds = "", Tcs = "", Itc = "";
            string Hsnsum = "", cdnura = "", B2burar = "";

            // The folder chain is created so a month with no files gives empty sections instead of
            // an exception.
            if (!System.IO.Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles")))
                System.IO.Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles"));
            if (!System.IO.Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles/") + codeno))
                System.IO.Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles/") + codeno);
            if (!System.IO.Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles/") + codeno + "/" + year.ToString()))
                System.IO.Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles/") + codeno + "/" + year.ToString());
            if (fileFormat == "2")
            {
                if (!Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles") + "/" + codeno + "/" + year.ToString() + "/" + "Gstr2"))
                    Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles") + "/" + codeno + "/" + year.ToString() + "/" + "Gstr2");
                if (!Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles") + "/" + codeno + "/" + year.ToString() + "/" + "Gstr2" + "/" + period))
                    Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles") + "/" + codeno + "/" + year.ToString() + "/" + "Gstr2" + "/" + period);
            }
            else
            {
                if (!Directory.Exists(Server.MapPath("~/BrineVik/JsonFiles") + "/" + codeno + "/" + year.ToString() + "/" + period))
                    Directory.CreateDirectory(Server.MapPath("~/BrineVik/JsonFiles") + "/" + codeno + "/" + year.ToString() + "/" + period);
            }
            // Example: code C01, year 2023, period "04" and FORMNO "1" give
            // ~/BrineVik/JsonFiles/C01/2023/04.
            string filepath = Server.MapPath("~/BrineVik/JsonFiles") + "/" + codeno + "/" + year.ToString() + "/" + period;
            if (fileFormat == "2")
                filepath = Server.MapPath("~/BrineVik/JsonFiles") + "/" + codeno + "/" + year.ToString() + "/" + "Gstr2" + "/" + period;
            // Each section file is optional; a missing file leaves its string empty.
            if (File.Exists(filepath + "/b2b.json"))
                b2b = File.ReadAllText(filepath + "/b2b.json");
            if (File.Exists(filepath + "/b2ba.json"))
                b2ba = File.ReadAllText(filepath + "/b2ba.json");
            if (File.Exists(filepath + "/b2cl.json"))
                b2cl = File.ReadAllText(filepath + "/b2cl.json");
            if (File.Exists(filepath + "/b2cla.json"))
                b2cla = File.ReadAllText(filepath + "/b2cla.json");
            if (File.Exists(filepath + "/b2cs.json"))
                b2cs = File.ReadAllText(filepath + "/b2cs.json");
            if (File.Exists(filepath + "/b2csa.json"))
                b2csa = File.ReadAllText(filepath + "/b2csa.json");
            if (File.Exists(filepath + "/cdnr.json"))
                cdn = File.ReadAllText(filepath + "/cdnr.json");
            if (File.Exists(filepath + "/cdnra.json"))
                cdna = File.ReadAllText(filepath + "/cdnra.json");
            if (File.Exists(filepath + "/nilrate.json"))
                nil = File.ReadAllText(filepath + "/nilrate.json");
            if (File.Exists(filepath + "/exp.json"))
                exp2 = File.ReadAllText(filepath + "/exp.json");
            if (File.Exists(filepath + "/expa.json"))
                expa = File.ReadAllText(filepath + "/expa.json");
            if (File.Exists(filepath + "/at.json"))
                at = File.ReadAllText(filepath + "/at.json");
            if (File.Exists(filepath + "/ata.json"))
                ata = File.ReadAllText(filepath + "/ata.json");
            // B2bur.json is read into B2bura and B2bura.json into B2burar; both go to ReadGSTR1 in
            // that order.
            if (File.Exists(filepath + "/B2bur.json"))
                B2bura = File.ReadAllText(filepath + "/B2bur.json");
            if (File.Exists(filepath + "/Impg.json"))
                Impg = File.ReadAllText(filepath + "/Impg.json");
            if (File.Exists(filepath + "/Imps.json"))
                Imps = File.ReadAllText(filepath + "/Imps.json");
            if (File.Exists(filepath + "/Cdnur.json"))
                Cdnur = File.ReadAllText(filepath + "/Cdnur.json");
            if (File.Exists(filepath + "/Isd.json"))
                Isd = File.ReadAllText(filepath + "/Isd.json");
            if (File.Exists(filepath + "/Tds.json"))
                Tds = File.ReadAllText(filepath + "/Tds.json");
            if (File.Exists(filepath + "/Tcs.json"))
                Tcs = File.ReadAllText(filepath + "/Tcs.json");
            if (File.Exists(filepath + "/Itc.json"))
                Itc = File.ReadAllText(filepath + "/Itc.json");
            if (File.Exists(filepath + "/Hsnsum.json"))
                Hsnsum = File.ReadAllText(filepath + "/Hsnsum.json");
            if (File.Exists(filepath + "/itc_rvsl.json"))
                itcrev = File.ReadAllText(filepath + "/itc_rvsl.json");
            if (File.Exists(filepath + "/B2bura.json"))
                B2burar = File.ReadAllText(filepath + "/B2bura.json");

            string formno = "out";
            codeno = codeNo;
            if (fileFormat == "2")
                formno = "in";
            // Called with "in" for FORMNO "2" and "out" otherwise, before any of the bulk copies
            // below.
            new GstFun().deleteOldJsonEntries(codeno, year, period, formno);

            GSTRJson.ReadGSTR1 obj = new GSTRJson.ReadGSTR1(b2b, b2ba, b2cl, b2cla, b2cs, b2csa, cdn, cdna, nil, exp2, expa, at, ata, txpa, txos, codeno, (int)Convert.ToInt16(period), fileFormat, B2bura, Impg, Imps, Isd, Tds, Tcs, Itc, Hsnsum, itcrev, B2burar, Cdnur);
            obj.Txpa = txpa;
            obj.txos = txos;
            obj.txosa = txosa;
            obj.cdnura = cdnura;
            // The state code is the first two characters of the GSTIN parameter. GSTIN is
            // required, and a missing one throws into the catch.
            if (nvc["GSTIN"].ToString().Length > 2)
                obj._stateCode = nvc["GSTIN"].ToString().Trim().Substring(0, 2);
            else
                obj._stateCode = "";
            bool formAnnual = false;
            // Only the exact value "1" turns on the annual form.
            if (nvc["formAnnual"] != null && nvc["formAnnual"] == "1")
                formAnnual = true;
            var json = obj.GetChkSumDs(formAnnual);

            // One SqlBulkCopy is reused for every table: the destination name changes each time,
            // and the column mappings are rebuilt or cleared.
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(new Function().GetDatabaseConnection(GSTExtLib.DB.ID, year).ConnectionStringWithoutCredentials))
            {
                bulkCopy.DestinationTableName = "tbl_gst_invoiceb2b_json";
                bulkCopy.BulkCopyTimeout = 10000;
                // getmap pairs each source column with the destination column of the same name.
                string[] tbcols = getmap(json.Tables["tblinvoice"]);
                foreach (string tbcols1 in tbcols)
                {
                    string[] mapcols = tbcols1.Split(new char[] { ',' });
                    bulkCopy.ColumnMappings.Add(mapcols[0], mapcols[1]);
                }
                bulkCopy.BatchSize = 100;
                bulkCopy.WriteToServer(json.Tables["tblinvoice"]);
                System.Threading.Thread.Sleep(500);
                bulkCopy.ColumnMappings.Clear();

                tbcols = getmap(json.Tables["tblb2cs"]);
                foreach (string tbcols1 in tbcols)
                {
                    string[] mapcols = tbcols1.Split(new char[] { ',' });
                    bulkCopy.ColumnMappings.Add(mapcols[0], mapcols[1]);
                }
                bulkCopy.BatchSize = 100;
                bulkCopy.DestinationTableName = "tbl_gst_invoiceb2cs_json";

                bulkCopy.WriteToServer(json.Tables["tblb2cs"]);
                System.Threading.Thread.Sleep(500);
                bulkCopy.ColumnMappings.Clear();
                tbcols = getmap(json.Tables["tblb2csa"]);
                foreach (string tbcols1 in tbcols)
                {
                    string[] mapcols = tbcols1.Split(new char[] { ',' });
                    bulkCopy.ColumnMappings.Add(mapcols[0], mapcols[1]);
                }
                bulkCopy.BatchSize = 100;
                bulkCopy.DestinationTableName = "tbl_gst_invoiceb2csa_json";
                bulkCopy.WriteToServer(json.Tables["tblb2csa"]);
                System.Threading.Thread.Sleep(500);
                bulkCopy.ColumnMappings.Clear();

                // No mappings are set for this table, so SqlBulkCopy matches columns by position;
                // the source column order must match the destination table.
                bulkCopy.DestinationTableName = "tbl_gst_invoicetxos_json";
                bulkCopy.BatchSize = 100;
                bulkCopy.WriteToServer(json.Tables["tbltxos"]);
                System.Threading.Thread.Sleep(500);
                bulkCopy.ColumnMappings.Clear();

                bulkCopy.DestinationTableName = "tbl_gst_GSTN_inv_Item";
                bulkCopy.BatchSize = 100;
                // Also copied by position, since the mappings were cleared just before.
                bulkCopy.WriteToServer(json.Tables["tblitem"]);
                System.Threading.Thread.Sleep(500);


                bulkCopy.DestinationTableName = "tbl_gst_nil_json";
                tbcols = getmap(json.Tables["tblnil"]);
                foreach (string tbcols1 in tbcols)
                {
                    string[] mapcols = tbcols1.Split(new char[] { ',' });
                    bulkCopy.ColumnMappings.Add(mapcols[0], mapcols[1]);
                }
                bulkCopy.BatchSize = 100;
                bulkCopy.WriteToServer(json.Tables["tblnil"]);
                System.Threading.Thread.Sleep(500);
                bulkCopy.ColumnMappings.Clear();

                bulkCopy.DestinationTableName = "tbl_gst_cdnr_json";
                tbcols = getmap(json.Tables["tblcdn"]);
                foreach (string tbcols1 in tbcols)
                {
                    string[] mapcols = tbcols1.Split(new char[] { ',' });
                    bulkCopy.ColumnMappings.Add(mapcols[0], mapcols[1]);
                }
                bulkCopy.BatchSize = 100;
                bulkCopy.WriteToServer(json.Tables["tblcdn"]);
                System.Threading.Thread.Sleep(500);
                bulkCopy.ColumnMappings.Clear();

                // tblat and tblata both go into tbl_gst_At_json. Below, both advance-paid tables
                // go into tbl_gst_Atpd_json.
                bulkCopy.DestinationTableName = "tbl_gst_At_json";
                tbcols = getmap(json.Tables["tblat"]);
                foreach (string tbcols1 in tbcols)
                {
                    string[] mapcols = tbcols1.Split(new char[] { ',' });
                    bulkCopy.ColumnMappings.Add(mapcols[0], mapcols[1]);
                }
                bulkCopy.BatchSize = 100;
                bulkCopy.WriteToServer(json.Tables["tblat"]);
                System.Threading.Thread.Sleep(500);
                bulkCopy.ColumnMappings.Clear();

                bulkCopy.DestinationTableName = "tbl_gst_At_json";
                tbcols = getmap(json.Tables["tblata"]);
                foreach (string tbcols1 in tbcols)
                {
                    string[] mapcols = tbcols1.Split(new char[] { ',' });
                    bulkCopy.ColumnMappings.Add(mapcols[0], mapcols[1]);
                }
                bulkCopy.BatchSize = 100;
                bulkCopy.WriteToServer(json.Tables["tblata"]);
                System.Threading.Thread.Sleep(500);
                bulkCopy.ColumnMappings.Clear();

                bulkCopy.DestinationTableName = "tbl_gst_Atpd_json";
                tbcols = getmap(json.Tables["tblatpd"]);
                foreach (string tbcols1 in tbcols)
                {
                    string[] mapcols = tbcols1.Split(new char[] { ',' });
                    // Source column invtype is written to the destination column invType; all
                    // other columns keep their names.
                    if (mapcols[0] == "invtype")
                        bulkCopy.ColumnMappings.Add("invtype", "invType");
                    else
                        bulkCopy.ColumnMappings.Add(mapcols[0], mapcols[1]);
                }
                bulkCopy.BatchSize = 100;
                bulkCopy.WriteToServer(json.Tables["tblatpd"]);
                System.Threading.Thread.Sleep(500);
                bulkCopy.ColumnMappings.Clear();

                bulkCopy.DestinationTableName = "tbl_gst_Atpd_json";
                tbcols = getmap(json.Tables["tblatpda"]);
                foreach (string tbcols1 in tbcols)
                {
                    string[] mapcols = tbcols1.Split(new char[] { ',' });
                    if (mapcols[0] == "invtype")
                        bulkCopy.ColumnMappings.Add(mapcols[0], "invType");
                    else
                        bulkCopy.ColumnMappings.Add(mapcols[0], mapcols[1]);
                }
                bulkCopy.BatchSize = 100;
                bulkCopy.WriteToServer(json.Tables["tblatpda"]);
                System.Threading.Thread.Sleep(500);
                bulkCopy.ColumnMappings.Clear();

                // Inward-only tables. The two ITC reversal copies run with no mappings, so they
                // match by position.
                if (fileFormat == "2")
                {
                    bulkCopy.DestinationTableName = "tbl_gst_ITCRev_json";
                    bulkCopy.WriteToServer(json.Tables["tblitcrevcrd"]);

                    bulkCopy.DestinationTableName = "tbl_gst_ITCRev_Itms_json";
                    bulkCopy.WriteToServer(json.Tables["tblitcrevcrditems"]);

                    bulkCopy.DestinationTableName = "tbl_gst_CreditReceived_json";
                    tbcols = getmap(json.Tables["tblTdsTcsIsd"]);
                    foreach (string tbcols1 in tbcols)
                    {
                        string[] mapcols = tbcols1.Split(new char[] { ',' });
                        bulkCopy.ColumnMappings.Add(mapcols[0], mapcols[1]);
                    }
                    bulkCopy.WriteToServer(json.Tables["tblTdsTcsIsd"]);
                    System.Threading.Thread.Sleep(500);
                    bulkCopy.ColumnMappings.Clear();
                }
                // Copied by position, since the mappings were cleared after the previous table.
                bulkCopy.DestinationTableName = "tbl_gst_hsnsum_json";
                bulkCopy.WriteToServer(json.Tables["tblhsnsumry"]);
                System.Threading.Thread.Sleep(500);
                bulkCopy.Close();
            }
            // Runs after all the copies, and only for the inward direction.
            if (formno == "in")
                new GstFun().UpdateJsonInvoiceUserMarking(codeno, year, period);
        }
        catch (Exception ex)
        {
            // Message and stack trace are combined and simplified into the returned text, which
            // ReadGSTNJsonAndAccept rethrows.
            response = "Error Occured :-" + GstComFun.SimplifyExceptionMessage(ex.Message + ex.StackTrace);
            try
            {
                File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/annual_" + codeNo + ".txt"), response + " in ReadGSTR1JSON " + System.Environment.NewLine);
            }
            catch
            {
                System.Threading.Thread.Sleep(2000);
                File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/annual_" + codeNo + ".txt"), response + " in ReadGSTR1JSON " + System.Environment.NewLine);
            }
        }

        return response;
    }
    /// <summary>
    /// Builds "name,name" for each column; e.g. columns inum and idt give {"inum,inum", "idt,idt"}.
    /// Callers split each entry on the comma into source and destination.
    /// </summary>
    string[] getmap(DataTable tb)
    {
        string[] str = new string[tb.Columns.Count];

        for (int i = 0; i < tb.Columns.Count; i++)
            str[i] = tb.Columns[i].ColumnName + "," + tb.Columns[i].ColumnName;

        return str;
    }
    #endregion

    #region JsonImportTally1_new
    /// <summary>
    /// Runs JsonImportTally1(0) for each month from April to March by writing the month into
    /// nvc["annPeriod"]. Errors inside a month's import are caught and logged there, so they do not
    /// stop the loop.
    /// </summary>
    void JsonImportTally1_new()
    {
        EvraNia.Coffice comfun = new EvraNia.Coffice();
        // Looked up outside the try, so a code without a client row throws out of the method.
        DataRow dr = comfun.GetClientDetailDro("Name", codeNo.ToString(), 0);
        string GSTIN = dr["GSTIN"].ToString();
        string result = "";
        try
        {
            string[] arr = { "04", "05", "06", "07", "08", "09", "10", "11", "12", "01", "02", "03" };
            for (int i = 0; i < arr.Length; i++)
            {
                // Months are two-digit, matching the padded folder names that the Tally store
                // steps create.
                nvc["annPeriod"] = arr[i];
                log(GSTIN, "read Tally json: period-" + arr[i]);
                JsonImportTally1(0);
            }
            result = "{ \"status\":\"done\"}";
        }
        catch (Exception e)
        {
            result = "{ \"status\": \"error\", \"error\":\"" + e.Message + "\"}";
        }
        this.WriteToEndTally(result);

    }
    #endregion

    #region JsonImportTally1
    /// <summary>
    /// Picks up the file a Tally store step saved for one period: &lt;Gtype&gt;.json first, else
    /// &lt;Gtype&gt;.xls. It copies the file to a _read name and deletes the original so it is
    /// processed once. 2A goes through the Excel path or GSTR2XLImport, other types through
    /// GSTR1Import. isWriteJson 1 replies to the client; 0 stays silent for the monthly loop.
    /// </summary>
    void JsonImportTally1(int isWriteJson)
    {
        checkMendatoryValues("year", "annPeriod", "Gtype");
        string result = "";
        try
        {
            string content = "";
            int year = Convert.ToInt32(nvc["year"]);
            // Used as given, not padded. The request must send the two-digit form the store step
            // wrote, e.g. "04"; otherwise an empty folder is created, no file is found, and the
            // reply is done with nothing imported.
            string annPeriod = nvc["annPeriod"].ToString();

            DataTable dtError = new DataTable();
            EvraNia.Coffice comfun = new EvraNia.Coffice();
            DataRow dr = comfun.GetClientDetailDro("Name", codeNo.ToString(), 0);
            string gstin = "";
            // Without a client row there is no GSTIN, so the call replies failed and stops.
            if (dr != null)
                gstin = dr["GSTIN"].ToString();
            else
            {
                result = "{ \"status\":\"failed\", \"data\":\"In this code [" + codeNo + "] GSTIN is missing !\"}";
                this.WriteToEnd(result);
                return;
            }
            string strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles");
            if (!Directory.Exists(strmapath))
                Directory.CreateDirectory(strmapath);
            strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeNo.ToString());
            if (!Directory.Exists(strmapath))
                Directory.CreateDirectory(strmapath);
            strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeNo.ToString() + "/" + year.ToString());
            if (!Directory.Exists(strmapath))
                Directory.CreateDirectory(strmapath);
            strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeNo.ToString() + "/" + year.ToString() + "/" + annPeriod.ToString());
            strmapath = PathInside(HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles"), strmapath);
            if (!Directory.Exists(strmapath))
                Directory.CreateDirectory(strmapath);

            string exten;
            string filename;
            string salespath = "";
            string duplpath = "";
            exten = ".json";
            filename = nvc["Gtype"].ToString() + exten;
            // Example: Gtype "2A", year 2023 and period "04" give
            // JSONAnnualFiles/<code>/2023/04/2A.json, which is copied to 2A_read.json before the
            // original is deleted.
            salespath = PathInside(strmapath, Path.Combine(strmapath, filename));
            if (File.Exists(salespath))
            {
                content = File.ReadAllText(salespath);
                duplpath = salespath.Replace(exten, "_read" + exten);
                // The copy overwrites any earlier _read file. Deleting the original means a repeat
                // call finds nothing and reports done.
                File.Copy(salespath, duplpath, true);
                File.Delete(salespath);
            }
            else
            {
                // Falls back to the Excel upload, using the same naming with .xls.
                exten = ""; filename = ""; salespath = ""; duplpath = "";
                exten = ".xls";
                filename = nvc["Gtype"].ToString() + exten;
                salespath = PathInside(strmapath, Path.Combine(strmapath, filename));
                if (File.Exists(salespath))
                {
                    // The Excel file is read as text only to confirm it is not empty. The actual
                    // parsing uses the _read copy.
                    content = File.ReadAllText(salespath);
                    duplpath = salespath.Replace(exten, "_read" + exten);
                    File.Copy(salespath, duplpath, true);
                    File.Delete(salespath);
                }
            }

            // Having nothing to import counts as done.
            if (content == "")
            {
                result = "{ \"status\":\"done\"}";
                if (isWriteJson == 1)
                    this.WriteToEndTally(result);
            }
            else
            {
                // Every "$ref" in the text is renamed to "refVals" before any importer sees it.
                content = content.Replace("$ref", "refVals");
                var function = new Function();
                string constr = function.GetDatabaseString(GSTExtLib.DB.ID, year);

                if (Convert.ToString(nvc["Gtype"]) == "2A")
                {
                    log(gstin, "gstr2 reading start");
                    if (duplpath != "")
                    {
                        // processTallyExcelImport gets the _read path. SaveTallyExcelFille always
                        // names the file .xls, so the .xls reader is used. When isWriteJson is 1,
                        // that method ends the request with its own reply, and dtError here stays
                        // empty.
                        if (duplpath.Contains(".xls"))
                            processTallyExcelImport(duplpath, isWriteJson);
                        else
                        {
                            GSTRJson.GSTR2XLImport.Import Import2 = new GSTRJson.GSTR2XLImport.Import();
                            Import2.codeno = codeNo;
                            // Branch 0 is passed to both importers in this path, whatever branchid
                            // the request sent.
                            Import2.baranchId = 0;
                            Import2.constr = constr;
                            Import2.GSTIN = gstin;
                            Import2.ContantJson = content;
                            Import2.Year = year;
                            Import2.period = annPeriod;
                            Import2.CallFromTallyAddon = "Y";
                            Import2.AnnualProcess();
                            dtError = Import2.tblError.Copy();
                        }
                        log(gstin, "gstr2 reading complete");
                    }
                }
                else
                {
                    log(gstin, "reading json");
                    GSTRJson.GSTR1Import.Import Import = new GSTRJson.GSTR1Import.Import();
                    Import.codeno = codeNo;
                    Import.baranchId = 0;
                    Import.constr = constr;
                    Import.GSTIN = gstin;
                    Import.ContantJson = content;
                    Import.Year = year;
                    Import.period = annPeriod;
                    Import.isNilToB2cs = Convert.ToString(nvc["isNilToB2cs"]);
                    Import.CallFromTallyAddon = "Y";
                    Import.AnnualProcess();
                    dtError = Import.tblError.Copy();
                    log(gstin, "reading complete");
                }

                // With isWriteJson 0, a clean month leaves result empty and nothing is written.
                if (dtError.Rows.Count == 0)
                {
                    if (isWriteJson == 1)
                        result = "{ \"status\":\"done\"}";
                }
                else
                {
                    DataSet ds = new DataSet { Tables = { dtError } };
                    Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
                    jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
                    jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                    result = Newtonsoft.Json.JsonConvert.SerializeObject(ds, jSerSetProfile);
                    if (isWriteJson == 1)
                        result = "{\"status\":\"invalid\", \"data\": " + result + "}";
                }
            }
        }
        catch (Exception e)
        {
            // Full message and stack trace go to annual_<code>.txt. The client later gets only the
            // simplified message set below.
            result = "{ \"status\": \"error\", \"error\":\"" + GstComFun.SimplifyExceptionMessage(e.Message) + Environment.NewLine + GstComFun.SimplifyExceptionMessage(e.StackTrace.ToString()) + "\"}";
            try
            {
                File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/annual_" + codeNo + ".txt"), result + " in JsonImportTally1 " + System.Environment.NewLine);
            }
            catch
            {
                System.Threading.Thread.Sleep(2000);
                File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/annual_" + codeNo + ".txt"), result + " in JsonImportTally1 " + System.Environment.NewLine);
            }
            result = "{ \"status\": \"error\", \"error\":\"" + GstComFun.SimplifyExceptionMessage(e.Message) + "\"}";
            // result changes only if serializing it throws; in that case a fixed generic error
            // text replaces it.
            try
            {
                Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
                jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
                jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                Newtonsoft.Json.JsonConvert.SerializeObject(result, jSerSetProfile);
            }
            catch
            {
                result = "{ \"status\": \"error\", \"error\":\"Error occured while processing file\"}";
            }
        }
        // Replies only when called directly; the monthly loop depends on this staying silent.
        if (isWriteJson == 1)
            this.WriteToEndTally(result);
    }
    #endregion

    #region JsonImportTally1_old
    /// <summary>
    /// Dispatch entry for the older Tally import; it always writes a reply.
    /// </summary>
    void JsonImportTally1_old()
    {
        JsonImportTally1_old(1);
    }
    /// <summary>
    /// Older variant. It reads &lt;Gtype&gt;.json from the year folder (no period folder), renames
    /// it to _read.json, and imports through GSTR2Import for 2A or GSTR1Import otherwise, with
    /// branch 0.
    /// </summary>
    void JsonImportTally1_old(int isWriteJson)
    {
        string result = "";
        try
        {
            string content = "";
            int year = Convert.ToInt32(nvc["year"]);
            string annPeriod = nvc["annPeriod"].ToString();

            DataTable dtError = new DataTable();
            EvraNia.Coffice comfun = new EvraNia.Coffice();
            DataRow dr = comfun.GetClientDetailDro("Name", codeNo.ToString(), 0);
            // Throws into the catch when the code has no client row.
            string gstin = dr["GSTIN"].ToString();

            string strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles");
            if (!Directory.Exists(strmapath))
                Directory.CreateDirectory(strmapath);
            strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeNo.ToString());
            if (!Directory.Exists(strmapath))
                Directory.CreateDirectory(strmapath);
            strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeNo.ToString() + "/" + year.ToString());
            strmapath = PathInside(HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles"), strmapath);
            if (!Directory.Exists(strmapath))
                Directory.CreateDirectory(strmapath);

            string filename = nvc["Gtype"].ToString() + ".json";
            string salespath = "";
            salespath = PathInside(strmapath, Path.Combine(strmapath, filename));
            if (File.Exists(salespath))
            {
                content = File.ReadAllText(salespath);
                string duplpath = salespath.Replace(".json", "_read.json");
                File.Copy(salespath, duplpath, true);
                File.Delete(salespath);
            }

            if (content == "")
            {
                result = "{ \"status\":\"done\"}";
                if (isWriteJson == 1)
                    this.WriteToEndTally(result);
            }
            else
            {
                content = content.Replace("$ref", "refVals");
                var function = new Function();
                string constr = function.GetDatabaseString(GSTExtLib.DB.ID, year);

                if (Convert.ToString(nvc["Gtype"]) == "2A")
                {
                    GSTRJson.GSTR2Import.Import Import2 = new GSTRJson.GSTR2Import.Import();
                    Import2.codeno = codeNo;
                    Import2.baranchId = 0;
                    Import2.constr = constr;
                    Import2.GSTIN = gstin;
                    Import2.ContantJson = content;
                    Import2.Year = year;
                    Import2.period = annPeriod;
                    Import2.AnnualProcess();
                    dtError = Import2.tblError.Copy();
                }
                else
                {
                    log(gstin, "reading json");
                    GSTRJson.GSTR1Import.Import Import2 = new GSTRJson.GSTR1Import.Import();
                    Import2.codeno = codeNo;
                    Import2.baranchId = 0;
                    Import2.constr = constr;
                    Import2.GSTIN = gstin;
                    Import2.ContantJson = content;
                    Import2.Year = year;
                    Import2.period = annPeriod;
                    Import2.isNilToB2cs = Convert.ToString(nvc["isNilToB2cs"]);
                    Import2.AnnualProcess();
                    dtError = Import2.tblError.Copy();
                    log(gstin, "reading complete");
                }

                if (dtError.Rows.Count == 0)
                {
                    if (isWriteJson == 1)
                        result = "{ \"status\":\"done\"}";
                }
                else
                {
                    DataSet ds = new DataSet { Tables = { dtError } };
                    Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
                    jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
                    jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                    result = Newtonsoft.Json.JsonConvert.SerializeObject(ds, jSerSetProfile);
                    if (isWriteJson == 1)
                        result = "{\"status\":\"invalid\", \"data\": " + result + "}";
                }
            }
        }
        catch (Exception e)
        {
            result = "{ \"status\": \"error\", \"error\":\"" + e.Message + "\"}";
            try
            {
                Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
                jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
                jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                Newtonsoft.Json.JsonConvert.SerializeObject(result, jSerSetProfile);
            }
            catch
            {
                result = "{ \"status\": \"error\", \"error\":\"Error occured while processing file\"}";
            }
        }
        if (isWriteJson == 1)
            this.WriteToEndTally(result);
    }
    #endregion
    /// <summary>
    /// Appends a timestamped line to ~/GstLogFiles/&lt;GSTIN&gt;.txt, such as "03:07:09 PM -
    /// reading json". The folder is not created here, so AppendAllText throws if it is missing.
    /// </summary>
    void log(string Gstn, string Content)
    {
        if (string.IsNullOrEmpty(log_path))
        {
            log_path = HttpContext.Current.Server.MapPath("~/GstLogFiles");
            // GetFileName drops any directory part of the GSTIN, so the file stays inside
            // GstLogFiles. A null GSTIN gives ".txt".
            log_path = Path.Combine(log_path, Path.GetFileName(Gstn ?? "") + ".txt");
        }
        // 12-hour clock time, with no date.
        Content = DateTime.Now.ToString("hh:mm:ss tt") + " - " + Content + Environment.NewLine;
        File.AppendAllText(log_path, Content);
    }
    #region JsonImport
    /// <summary>
    /// Imports one uploaded return JSON for the period, through GSTR2Import when Gtype is "2A" and
    /// GSTR1Import otherwise, using the request's branch. It replies success, invalid with the
    /// error rows, or failed.
    /// </summary>
    void JsonImport()
    {
        checkMendatoryValues("year", "annPeriod", "Gtype");
        string result = "";
        // WriteToEnd ends the response, so the import is not reached without a file.
        if (Request.Files.Count == 0)
        {
            result = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
            WriteToEnd(result);
        }
        try
        {
            int year = Convert.ToInt32(nvc["year"]);
            string annPeriod = nvc["annPeriod"].ToString();

            DataTable dtError = new DataTable();
            EvraNia.Coffice comfun = new EvraNia.Coffice();
            DataRow dr = comfun.GetClientDetailDro("Name", codeNo.ToString(), 0);
            // Throws into the catch when the code has no client row.
            string gstin = dr["GSTIN"].ToString();

            string strfilename = Request.Files[0].FileName;
            // The name must end exactly in ".json". A name shorter than five characters throws
            // into the catch.
            strfilename = strfilename.Substring(strfilename.Length - 5, 5);
            if (strfilename != ".json")
            {
                result = "{ \"status\":\"failed\", \"data\":\"Only Json file Allow.....!!!!\"}";
                WriteToEnd(result);
                return;
            }

            Stream inputStream = Request.Files[0].InputStream;
            StreamReader sr = new StreamReader(inputStream);
            string ContantJson = sr.ReadToEnd();
            // Closing the reader also closes the upload stream; the content is already in memory.
            sr.Close();
            ContantJson = ContantJson.Replace("$ref", "refVals");

            var function = new Function();
            string constr = function.GetDatabaseString(GSTExtLib.DB.ID, year);

            if (Convert.ToString(nvc["Gtype"]) == "2A")
            {
                GSTRJson.GSTR2Import.Import Import = new GSTRJson.GSTR2Import.Import();
                Import.codeno = codeNo;
                Import.baranchId = branchid;
                Import.constr = constr;
                Import.GSTIN = gstin;
                Import.ContantJson = ContantJson;
                Import.Year = year;
                Import.period = annPeriod;
                Import.AnnualProcess();
                dtError = Import.tblError.Copy();
            }
            else
            {
                GSTRJson.GSTR1Import.Import Import = new GSTRJson.GSTR1Import.Import();
                Import.codeno = codeNo;
                Import.baranchId = branchid;
                Import.constr = constr;
                Import.GSTIN = gstin;
                Import.ContantJson = ContantJson;
                Import.Year = year;
                Import.period = annPeriod;
                Import.isNilToB2cs = Convert.ToString(nvc["isNilToB2cs"]);
                Import.AnnualProcess();
                dtError = Import.tblError.Copy();
            }

            if (dtError.Rows.Count == 0)
                result = "{ \"status\":\"success\"}";
            else
            {
                DataSet ds = new DataSet { Tables = { dtError } };
                Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
                jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
                jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                result = Newtonsoft.Json.JsonConvert.SerializeObject(ds, jSerSetProfile);
                result = "{\"status\":\"invalid\", \"data\": " + result + "}";
            }
        }
        catch (Exception ex)
        {
            result = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        this.WriteToEnd(result);
    }
    #endregion

    #region NoDataFoundStatus
    /// <summary>
    /// saveErrorStatus with action "saveNoDataFoundStatus".
    /// </summary>
    void saveNoDataFoundStatus()
    {
        saveErrorStatus("saveNoDataFoundStatus");
    }
    #endregion

    #region saveErrorStatus
    /// <summary>
    /// saveErrorStatus with its default action "saveErrorStatus".
    /// </summary>
    void saveErrorStatus()
    {
        saveErrorStatus("saveErrorStatus");
    }
    /// <summary>
    /// Records a status for one month through usp_Gst_GSTR1A_Reconciliation_Summary. The action
    /// names the kind of status, and the simplified errDesc is its text. It replies with the number
    /// the data call returns.
    /// </summary>
    void saveErrorStatus(string action)
    {
        string formno = "1";
        // A missing formno stays null; only an empty one becomes "1".
        formno = nvc["formno"];
        if (formno == "")
            formno = "1";
        string supplytype = nvc["supplytype"];
        string period = nvc["period"].ToString();
        // One-digit months are padded: "4" becomes "04", "04" stays "04", and "12" is unchanged.
        // This runs outside the try, so a non-numeric period throws out of the method; errDesc is
        // required too.
        if (Convert.ToInt16(period) <= 9)
            period = "0" + Convert.ToInt16(period).ToString();
        string errDesc = nvc["errDesc"].ToString();
        try
        {
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["year"]));

            string strsp = "";
            strsp = "usp_Gst_GSTR1A_Reconciliation_Summary";
            // Values follow the tilde-separated names in order: codeno, period, action, copy "0",
            // errDesc, formno.
            int output = dcngst.ExecNonQry(strsp, "@codeno~@period~@action~@copy~@errDesc~@Formno", codeNo, period, action, "0", GstComFun.SimplifyExceptionMessage(errDesc), formno);
            json = "{ \"status\":\"success\",\"data\": " + output.ToString() + " }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        // Same ending as WriteToEnd, written inline.
        Response.Clear();
        Response.Write(json);
        Response.End();
    }
    #endregion

    #region setStatusMismatch
    /// <summary>
    /// Marks the month as mismatched through the reconciliation procedure with action
    /// "setStatusMismatch", using the same padding rule for period.
    /// </summary>
    void setStatusMismatch()
    {
        string formno = "1";
        formno = nvc["formno"];
        string supplytype = nvc["supplytype"];
        string period = nvc["period"].ToString();
        if (Convert.ToInt16(period) <= 9)
            period = "0" + Convert.ToInt16(period).ToString();
        try
        {
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["year"]));

            string strsp = "";
            strsp = "usp_Gst_GSTR1A_Reconciliation_Summary";
            int output = dcngst.ExecNonQry(strsp, "@codeno~@period~@action~@copy", codeNo, period, "setStatusMismatch", "0");
            json = "{ \"status\":\"success\",\"data\": " + output.ToString() + " }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        Response.Clear();
        Response.Write(json);
        Response.End();
    }
    #endregion

    #region clearjsonlog
    /// <summary>
    /// Clears the month's JSON log through the reconciliation procedure with action "delete_log".
    /// </summary>
    void clearjsonlog()
    {
        string formno = "1";
        formno = nvc["formno"];
        string supplytype = nvc["supplytype"];
        string period = nvc["period"].ToString();
        if (Convert.ToInt16(period) <= 9)
            period = "0" + Convert.ToInt16(period).ToString();
        try
        {
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["year"]));

            string strsp = "";
            strsp = "usp_Gst_GSTR1A_Reconciliation_Summary";
            int output = dcngst.ExecNonQry(strsp, "@codeno~@period~@action~@copy", codeNo, period, "delete_log", "0");
            json = "{ \"status\":\"success\",\"data\": " + output.ToString() + " }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        Response.Clear();
        Response.Write(json);
        Response.End();
    }
    #endregion

    #region Acceptjson
    /// <summary>
    /// Dispatch entry; it always replies.
    /// </summary>
    void Acceptjson()
    {
        Acceptjson(1);
    }
    /// <summary>
    /// Accepts downloaded portal data for one month. It regenerates the B2CS amendment and advance
    /// summaries for the month and branch, then runs usp_gst_ImportDataGSTN_Annual with purpose
    /// SaveAction. ReadGSTNJsonAndAccept passes 0 so no reply is written per month.
    /// </summary>
    void Acceptjson(int iswriteJson)
    {
        string CallFromTallyAddon = "N";
        string formno = "1";
        formno = nvc["formno"];

        // A missing or empty CallFromTallyAddon means "N"; any other text passes through
        // unchanged.
        if (nvc["CallFromTallyAddon"] != null)
            CallFromTallyAddon = nvc["CallFromTallyAddon"].ToString();
        if (CallFromTallyAddon == "")
            CallFromTallyAddon = "N";

        string supplytype = nvc["supply_type"];
        string period = nvc["period"].ToString();
        // Padded outside the try, so "4" becomes "04"; Convert.ToInt32 below turns it back into 4
        // for the summaries.
        if (Convert.ToInt16(period) <= 9)
            period = "0" + Convert.ToInt16(period).ToString();
        try
        {
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["year"]));

            // Both summaries are generated before the procedure runs, in this order. Their branch
            // comes from ClientMaster.BranchId, not from this page's branchid field.
            var b2cs = new GSTRJson.B2CSASummary(codeNo, Convert.ToInt32(nvc["year"]), Convert.ToInt32(period),ClientMaster.BranchId);
                        b2cs.Generate();

            var at = new GSTRJson.AT_ASummary(codeNo, Convert.ToInt32(nvc["year"]), Convert.ToInt32(period),ClientMaster.BranchId,supplytype, "AT");
                 at.Generate();
            string strsp = "";
            strsp = "usp_gst_ImportDataGSTN_Annual";
            int output = 0;

            dicParam = new Dictionary<string, string>();
            dicParam.Add("@purpose", "SaveAction");
            dicParam.Add("@codeno", codeNo.ToString());
            dicParam.Add("@period", period.ToString());
            // The procedure always gets supply type "out", while the advance summary above
            // receives the request's supply_type.
            dicParam.Add("@supplytype", "out");
            dicParam.Add("@finyear", nvc["year"].ToString());
            dicParam.Add("@CallFromTallyAddon", CallFromTallyAddon.ToString());
            strParm = "";
            string[] strVal = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> s in dicParam)
            {
                if (strParm == "")
                    strParm = s.Key.ToString();
                else
                    strParm = strParm + "~" + s.Key.ToString();
                strVal[lpi] = s.Value;
                lpi = lpi + 1;
            }
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["year"]));
            output = dcngst.ExecNonQry(strsp, strParm, strVal);

            json = "{ \"status\":\"success\",\"data\": " + output.ToString() + " }";
        }
        catch (Exception ex)
        {
            // The reply includes the stack trace after simplification, and the same JSON is
            // appended to annual_<code>.txt, with one retry after two seconds.
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message + Environment.NewLine + ex.StackTrace.ToString()) + "\" }";
            try
            {
                File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/annual_" + codeNo + ".txt"), json + System.Environment.NewLine);
            }
            catch
            {
                System.Threading.Thread.Sleep(2000);
                File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/annual_" + codeNo + ".txt"), json + System.Environment.NewLine);
            }
        }
        if (iswriteJson == 1)
        {
            System.Threading.Thread.Sleep(500);
            Response.Clear();
            Response.Write(json);
            Response.End();
        }
    }
    #endregion

    #region checkMisMatchMonth
    /// <summary>
    /// Dispatch entry; it always replies.
    /// </summary>
    void checkMisMatchMonth()
    {
        checkMisMatchMonth(1);
    }
    /// <summary>
    /// Regenerates the month's B2CS amendment and advance summaries, then runs usp_gst_GSTR1GSTN
    /// with onlycheckdiff to get the month's differences. It replies with the result when
    /// isWriteJson is 1.
    /// </summary>
    void checkMisMatchMonth(int isWriteJson)
    {
        string formno = "1";
        formno = nvc["formno"];
        string supplytype = nvc["supply_type"];
        string period = nvc["period"].ToString();
        if (Convert.ToInt16(period) <= 9)
            period = "0" + Convert.ToInt16(period).ToString();
        try
        {
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["year"]));

            string result = "";

            var b2cs = new GSTRJson.B2CSASummary(codeNo, Convert.ToInt32(nvc["year"]), Convert.ToInt32(period),ClientMaster.BranchId);
                        b2cs.Generate();

                        var at = new GSTRJson.AT_ASummary(codeNo, Convert.ToInt32(nvc["year"]), Convert.ToInt32(period),ClientMaster.BranchId,supplytype, "AT");
                        at.Generate();
            
            result = "usp_gst_GSTR1GSTN";

            DataSet dsdt = new DataSet();
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@codeno", codeNo.ToString());
            dicParam.Add("@period", period.ToString());
            dicParam.Add("@supply_type", "out");
            // bool.ToString gives "True", which is the text the procedure receives.
            dicParam.Add("@onlycheckdiff", true.ToString());
            // formno is sent as received; a missing one throws here into the catch.
            dicParam.Add("@FORMNO", formno.ToString());
            strParm = "";
            string[] strVal = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> s in dicParam)
            {
                if (strParm == "")
                    strParm = s.Key.ToString();
                else
                    strParm = strParm + "~" + s.Key.ToString();
                strVal[lpi] = s.Value;
                lpi = lpi + 1;
            }
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["year"]));
            dsdt = dcngst.FillDataset(result, strParm, strVal);
            // Only the first table is renamed; the others keep default names such as "Table1" in
            // the JSON.
            if (dsdt.Tables.Count > 0)
                dsdt.Tables[0].TableName = "tbl";
            Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
            jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
            jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

            string json1 = Newtonsoft.Json.JsonConvert.SerializeObject(dsdt, jSerSetProfile);
            json = "{ \"status\":\"success\",\"data\": " + json1 + " }";

        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message + Environment.NewLine + ex.StackTrace.ToString()) + "\" }";
            try
            {
                File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/annual_" + codeNo + ".txt"), json + " in checkMisMatchMonth " + System.Environment.NewLine);
            }
            catch
            {
                System.Threading.Thread.Sleep(2000);
                File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/annual_" + codeNo + ".txt"), json + " in checkMisMatchMonth " + System.Environment.NewLine);
            }
        }
        if (isWriteJson == 1)
        {
            Response.Clear();
            Response.Write(json);
            Response.End();
        }
    }
    #endregion

    #region GSTR1Mismatch

    /// <summary>
    /// Returns the annual mismatch report for one nature as three named tables: matched, missing
    /// and edited invoices.
    /// </summary>
    void GSTR1Mismatch()
    {
        string formno = "";
        if (!string.IsNullOrEmpty(nvc["formno"]) && nvc["formno"] == "4")
            formno = nvc["formno"];
        else
            formno = nvc["formno"];
        string source = "";
        // Source defaults to "E" and filterPrd to 13 when they are not sent.
        if (!string.IsNullOrEmpty(nvc["src"]))
            source = nvc["src"];
        else
            source = "E";
        string supplytype = nvc["supply_type"];
        int filterPrd = 13;
        if (!string.IsNullOrEmpty(nvc["filterPrd"]))
            filterPrd = Convert.ToInt32(nvc["filterPrd"]);
        try
        {
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["year"]));
            string strsp = "";
            strsp = "usp_gst_XL_MismatchReport_Annual";
            // Nature selects the procedure and is compared in upper case. "cdn" or "CDNUR" use the
            // credit/debit report, "at" uses the advance report, and anything else the general
            // one. A missing Nature throws into the catch.
            if (nvc["Nature"].ToString().ToUpper() == "CDNUR" || nvc["Nature"].ToString().ToUpper() == "CDN")
                strsp = "usp_gst_XL_MismatchReportCrDr_Annual";
            if (nvc["Nature"].ToString().ToUpper() == "AT")
                strsp = "usp_gst_XL_MismatchReportAdv_Annual";

            DataSet dsdt = dcngst.FillDataset(strsp, "@codeno~@period~@Nature~@supplytype~@finyear~@filterPrd~@source", codeNo, "13", nvc["Nature"], "out", nvc["year"], filterPrd.ToString(), source);
            // Tables are named only when at least three come back; otherwise they keep their
            // default names.
            if (dsdt.Tables.Count > 2) { dsdt.Tables[0].TableName = "matchedInvoice"; dsdt.Tables[1].TableName = "missingInvoice";dsdt.Tables[2].TableName = "editedInvoice"; }
            Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
            jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
            jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            string json1 = Newtonsoft.Json.JsonConvert.SerializeObject(dsdt, jSerSetProfile);
            json = "{ \"status\":\"success\",\"data\": " + json1 + " }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        Response.Clear();
        Response.Write(json);
        Response.End();
    }
    #endregion

    #region showMatchStatus
    /// <summary>
    /// Returns the match status table from usp_gst_XL_AnnualGSTR1 (empty QType, FLD "MatchStatus",
    /// ReportFlag "1") for period-13 outward data.
    /// </summary>
    void showMatchStatus()
    {
        string formno = "1";

        // Created outside the try, so a missing or non-numeric year throws out of the method.
        dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["year"]));
        try
        {
            DataSet ds = dcngst.FillDataset("usp_gst_XL_AnnualGSTR1", "@QType~@codeno~@period~@FORMNO~@FLD~@supply_type~@finyear~@ReportFlag", "", codeNo, "13", formno, "MatchStatus", "out", nvc["year"],"1");
            DataTable dtsumm = new DataTable();
            if (ds.Tables.Count > 0)
            { ds.Tables[0].TableName = "sec_sum";dtsumm = ds.Tables[0]; }

            Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
            jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
            jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            // Only the table is serialized, so data is a JSON array of row objects. With no tables
            // it is an empty array.
            string json1 = Newtonsoft.Json.JsonConvert.SerializeObject(dtsumm, jSerSetProfile);
            json = "{\"status\":\"success\", \"data\": " + json1 + "}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
            // Unlike most handlers, this catch overwrites xlerror.txt instead of appending to it.
            File.WriteAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/xlerror.txt"), ex.Message + Environment.NewLine + ex.StackTrace.ToString());
        }
        this.WriteToEnd(json);
    }
    #endregion

    #region showsummarydata
    /// <summary>
    /// Returns the annual summary from usp_gst_XL_AnnualGSTR1, or from the einv procedure for
    /// "showsummarydata_einv". The success reply is {"sec_sum": [...]} with no status key.
    /// </summary>
    void showsummarydata()
    {
        try
        {
            string formno = "1";
            if (!string.IsNullOrEmpty(nvc["formno"]) && nvc["formno"] == "4")
                formno = nvc["formno"];
            string supplytype = nvc["supplytype"];

            // Needs year and ReportFlag here, and filterPrd below; a missing one throws into the
            // catch.
            File.WriteAllText(Server.MapPath("xlerror.txt"), "codeNo=" + codeNo + ",Year=" + nvc["year"].ToString() + ",report flag=" + nvc["ReportFlag"].ToString() + Environment.NewLine);
            DataSet dsdt = new DataSet();
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@QType", "");
            dicParam.Add("@codeno", codeNo.ToString());
            dicParam.Add("@period", "13");
            dicParam.Add("@FORMNO", "1");
            dicParam.Add("@gstjson", "");
            dicParam.Add("@showopt", "ShowCP");
            dicParam.Add("@supply_type", "out");
            dicParam.Add("@finyear", nvc["year"].ToString());
            dicParam.Add("@ReportFlag", nvc["ReportFlag"].ToString());
            dicParam.Add("@filterPrd", nvc["filterPrd"].ToString());
            strParm = "";
            string[] strVal = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> s in dicParam)
            {
                if (strParm == "")
                    strParm = s.Key.ToString();
                else
                    strParm = strParm + "~" + s.Key.ToString();
                strVal[lpi] = s.Value;
                lpi = lpi + 1;
            }
            dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["year"]));
            string strsp = "usp_gst_XL_AnnualGSTR1";
            if (nvc["dispatch"].ToLower().Trim() == "showsummarydata_einv")
                strsp = "usp_gst_einv_AnnualGSTR1";
            dsdt = dcngst.FillDataset(strsp, strParm, strVal);
            // Reads Tables[0] before the count check below, so a result with no tables throws here
            // and ends in the failed reply.
            File.AppendAllText(Server.MapPath("xlerror.txt"), "dsdt.Tables.Count=" + dsdt.Tables.Count.ToString() +
                ",dsdt.Tables[0]=" + dsdt.Tables[0].Rows.Count.ToString() + Environment.NewLine);

            DataTable dtsumm = new DataTable();
            if (dsdt.Tables.Count > 0)
            { dsdt.Tables[0].TableName = "sec_sum"; dtsumm = dsdt.Tables[0]; }
            Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
            jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
            jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;  
            string json1 = Newtonsoft.Json.JsonConvert.SerializeObject(dtsumm, jSerSetProfile);
            json = "{ \"sec_sum\": " + json1 + " }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
            File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/xlerror.txt"), ex.Message + Environment.NewLine + ex.StackTrace.ToString());
        }
        WriteToEnd(json);
    }
    #endregion

    #region processTallyExcelImport
    /// <summary>
    /// Reads a Tally Excel workbook from disk, checks its GSTIN header sheet against the client and
    /// the request, and reads the option flags. It then imports the data sheets through
    /// ClsGSTR1AnnualXL as template type 1, replying through WriteToEnd when isWriteJson is 1.
    /// </summary>
    void processTallyExcelImport(string xlfile, int isWriteJson)
    {
        DataSet e = new DataSet();
        DataTable dttables = new DataTable();
        DataTable dtError = new DataTable();
        ExcelLib shliblxl = new ExcelLib();
        string exten = "";

        // to send response back to caller
        string result = "";
        try
        {
            // A path containing ".xlsx" uses the Open XML reader, with the first sheet as the
            // header sheet; every other path is read as .xls.
            if (xlfile.Contains(".xlsx"))
            {
                exten = ".xlsx";
                FileStream fs = File.Open(xlfile, FileMode.Open, FileAccess.Read);
                Excel.IExcelDataReader openOpenXmlReader = Excel.ExcelReaderFactory.CreateOpenXmlReader(fs);
                e = openOpenXmlReader.AsDataSet();
                fs.Close();
                dttables = e.Tables[0];
            }
            else
            {
                exten = ".xls";

                var _filebytes = File.ReadAllBytes(xlfile);
                byte[] buffer = new byte[4096];
                using (var outFile = new MemoryStream())
                {
                    FileStream inFile = File.Open(xlfile, FileMode.Open, FileAccess.Read);
                    // Copied into memory because ExcelLib reads the same stream twice.
                    StreamUtils.Copy(inFile, outFile, buffer);
                    inFile.Close();
                    outFile.Position = 0;
                    // The header sheet "GSTIN" is read with ExcelLib's fixed arguments. The stream
                    // is then rewound so the full workbook read starts from the beginning.
                    dttables = shliblxl.FillExcelInTable(outFile, "GSTIN", 1, 1, 10, 3, false);

                    outFile.Position = 0;
                    e = shliblxl.FillExcelInDs(outFile);
                }
            }

            bool isdeleteolddata = false;
            bool isNilToB2cs = false;
            string annPeriod = "";
            if (nvc["isdeleteolddata"] != null && nvc["isdeleteolddata"].ToString().ToLower() == "false")
                isdeleteolddata = false;
            if (nvc["isNilToB2cs"] != null && nvc["isNilToB2cs"].ToString().ToLower() == "true")
                isNilToB2cs = true;
            if (nvc["annPeriod"] != null)
                annPeriod = nvc["annPeriod"].ToString();
            // A supply_type of "int" is rewritten to "in" in nvc before the importer is built.
            if (nvc["supply_type"].ToString().ToLower() == "int")
                nvc["supply_type"] = "in";
            // Period is fixed at "13" and the Year parameter fills both year arguments; annPeriod
            // and isNilToB2cs come from the request.
            GstAannual_XLimport.ClsGSTR1AnnualXL objAnnXL = new GstAannual_XLimport.ClsGSTR1AnnualXL(codeNo, "13", nvc["Year"].ToString(), nvc["supply_type"].ToString(), exten, isdeleteolddata, nvc["Year"].ToString(), annPeriod, isNilToB2cs);
            objAnnXL.branchid = this.branchid;
            bool hsnsumm = false, b2csumm = false, orgInvno = false, exempted = false;

            string importMisError = "";
            EvraNia.Coffice comfun = new EvraNia.Coffice();
            DataRow dr = comfun.GetClientDetailDro("Name", codeNo, 0);
            string gstin1 = dr["GSTIN"].ToString();
            // The header sheet's second column holds GSTIN, year and period on its first three
            // rows, and each blank one adds a message. Messages end in "\\n", a backslash-n inside
            // the JSON string that the client's parser reads as a newline. With fewer than three
            // rows, this throws into the catch.
            if (dttables.Rows[0][1].ToString() == "")
                importMisError = "Please enter GSTIN before import data \\n";
            if (dttables.Rows[1][1].ToString() == "")
                importMisError = importMisError + "Please enter financial year before import data \\n";
            if (dttables.Rows[2][1].ToString() == "")
                importMisError = importMisError + "Please enter Period before import data \\n";
            // GSTIN is compared trimmed and upper-cased against the client master value.
            if (dttables.Rows[0][1].ToString() != "")
                if (dttables.Rows[0][1].ToString().ToUpper().Trim() != gstin1.ToUpper().Trim())
                    importMisError = importMisError + "GSTIN entered in excel (" + dttables.Rows[0][1].ToString().ToUpper().Trim() + ") not match with software (" + gstin1.ToUpper().Trim() + ") \\n";
            // The year cell is compared on its first four characters: "2023-24" gives "2023",
            // matched against the Year parameter. A cell shorter than four characters throws into
            // the catch.
            if (dttables.Rows[1][1].ToString() != "")
            {
                string finyr = dttables.Rows[1][1].ToString().Substring(0, 4);
                if (finyr != nvc["Year"].ToString()) importMisError = importMisError + "Please enter correct financial year before import data \\n";
            }
            // The period is checked only for non-annual imports. getmonthid maps the month name,
            // and both sides are compared as integers, so "April" (4) matches annPeriod "04" or
            // "4". Quarter names give 21–24 and only match those values.
            if (annPeriod != "13")
                if (dttables.Rows[2][1].ToString() != "")
                {
                    string xlprd = getmonthid(dttables.Rows[2][1].ToString());
                    int mxl = 0;
                    int.TryParse(xlprd, out mxl);
                    int mnu = 0;
                    int.TryParse(annPeriod, out mnu);
                    if (mxl != mnu) importMisError = importMisError + "Please enter correct Period before import data \\n";
                }
            // Any message fails the import, with the list sent through WriteToEndTally.
            if (importMisError != "")
            {
                result = "{ \"status\":\"failed\", \"data\":\"" + importMisError + "\"}";
                this.WriteToEndTally(result);
            }

            // Option flags are looked for in the first 11 rows only, and the loop stops early once
            // all four are set. Each flag needs the exact text "Yes" in the second column.
            for (int i = 0; i < dttables.Rows.Count; i++)
            {
                if (i > 10 || (hsnsumm && b2csumm != false && orgInvno != false && exempted != false))
                {
                    break;
                }
                if (dttables.Rows[i][0].ToString() == "Show HSN Summary Sheet" && dttables.Rows[i][1].ToString() == "Yes")
                    hsnsumm = true;
                if (dttables.Rows[i][0].ToString() == "Show B2CS Summary Sheet" && dttables.Rows[i][1].ToString() == "Yes")
                    b2csumm = true;
                // This label is matched case-insensitively as a substring; the other three must
                // match exactly.
                if (dttables.Rows[i][0].ToString().ToLower().Contains("Show orignal inv. No. column".ToLower()) && dttables.Rows[i][1].ToString() == "Yes")
                    orgInvno = true;
                if (dttables.Rows[i][0].ToString() == "Show Exempted Summary Sheet" && dttables.Rows[i][1].ToString() == "Yes")
                    exempted = true;
            }
            // The header sheet is removed so the importer receives only data sheets.
            // DataTableCollection.Remove throws if no sheet is named GSTIN.
            e.Tables.Remove("GSTIN");

            int isGSTR4 = 0;
            short templatetype = 1;
            objAnnXL._isGSTR4 = isGSTR4;
            objAnnXL.CallFromTallyAddon = "Y";
            dtError = objAnnXL.importfromXLtemplate(e, templatetype, hsnsumm, b2csumm, orgInvno, exempted);

            if (dtError.Rows.Count > 0)
            {
                // Five blank columns are added so each error row carries these keys, as null, in
                // the JSON reply.
                dtError.Columns.Add(new DataColumn("GSTIN"));
                dtError.Columns.Add(new DataColumn("Inum"));
                dtError.Columns.Add(new DataColumn("idt"));
                dtError.Columns.Add(new DataColumn("type"));
                dtError.Columns.Add(new DataColumn("cname"));

                dtError.AcceptChanges();

                dtError.Columns["GSTIN"].Expression = "";
                dtError.Columns["Inum"].Expression = "";
                dtError.Columns["idt"].Expression = "";
                dtError.Columns["type"].Expression = "";
                dtError.Columns["cname"].Expression = "";
                dtError.AcceptChanges();

                Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
                jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
                jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                result = Newtonsoft.Json.JsonConvert.SerializeObject(new DataSet { Tables = { dtError } }, jSerSetProfile);
                result = "{\"status\":\"invalid\", \"data\": " + result + "}";
            }
            else
                result = "{ \"status\":\"done\"}";


        }
        catch (Exception e1)
        {
            result = "{ \"status\": \"error\", \"error\":\"" + e1.Message + Environment.NewLine + e1.StackTrace.ToString() + "\"}";
            try
            {
                File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/annual_" + codeNo + ".txt"), result + " in processTallyExcelImport " + System.Environment.NewLine);
            }
            catch
            {
                System.Threading.Thread.Sleep(2000);
                File.AppendAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/annual_" + codeNo + ".txt"), result + " in processTallyExcelImport " + System.Environment.NewLine);
            }
            try
            {
                Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
                jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
                jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                Newtonsoft.Json.JsonConvert.SerializeObject(result, jSerSetProfile);
            }
            catch
            {
                result = "{ \"status\": \"error\", \"error\":\"Error occured while processing file\"}";
            }
        }
        if (isWriteJson == 1)
            this.WriteToEnd(result);
    }
    #endregion

    #region processGSTExcelImport
    /// <summary>
    /// Imports an uploaded GST Excel template, or a zip holding one, for the year. It saves the
    /// file under excelAnnualFiles/&lt;code&gt;, reads the sheets with one of three readers, checks
    /// the expected sheets and header cells, and passes the sheets to ClsGSTR1AnnualXL. It replies
    /// "valid", "invalid" with error rows, or "failed".
    /// </summary>
    void processGSTExcelImport()
    {
        int Oldscripttime = 0;
        DataSet e = new DataSet();
        DataTable dttables = new DataTable();
        bool isdeleteolddata = true;
        // A space is written and flushed before any work starts. Flushed output cannot be cleared,
        // so the final JSON reply follows leading spaces.
        Response.Write(" ");
        Response.Flush();
        bool isNilToB2cs = false;
        bool ismerge = false;

        EvraNia.Coffice comfun = new EvraNia.Coffice();
        DataRow dr = comfun.GetClientDetailDro("Name", codeNo, 0);
        string gstin = dr["GSTIN"].ToString();
        // A client without a GSTIN is refused, and WriteToEnd ends the request there.
        if (gstin == "")
        {
            json = "{ \"status\":\"failed\", \"data\":\"Before import, first enter party gstin in master. it cannot be blank !\"}";
            WriteToEnd(json);
        }

        string strfilename = "";
        string strmapath = "";

        try
        {
            if (Request.Files.Count > 0)
                strfilename = Request.Files[0].FileName.ToString();

            ExcelLib shliblxl = new ExcelLib();

            strmapath = HttpContext.Current.Server.MapPath("~/BrineVik/excelAnnualFiles");
            if (!System.IO.Directory.Exists(strmapath))
                System.IO.Directory.CreateDirectory(strmapath);
            // The client folder must resolve inside excelAnnualFiles, otherwise PathInside throws
            // into the catch.
            strmapath = PathInside(HttpContext.Current.Server.MapPath("~/BrineVik/excelAnnualFiles"), HttpContext.Current.Server.MapPath("~/BrineVik/excelAnnualFiles/" + codeNo.ToString()));
            if (!System.IO.Directory.Exists(strmapath))
                System.IO.Directory.CreateDirectory(strmapath);

            string filename = "GSTR1Data_";
            string GSTfilepath = "";

            // Extension checks use Contains on the uploaded name, so ".xlsm" anywhere in it is
            // refused.
            if (strfilename.Contains(".xlsm"))
                throw new Exception("Choose Correct Excel file format only .xls");

            // The timeout is lifted for the import; each reply path below restores the saved value
            // first.
            Oldscripttime = Server.ScriptTimeout;
            Server.ScriptTimeout = int.MaxValue;

            // Saved as GSTR1Data_<code>_<year>, with .xlsx when the name contains .xlsx and .xls
            // otherwise, e.g. GSTR1Data_C01_2023.xls.
            if (strfilename.Contains(".xlsx"))
                GSTfilepath = PathInside(strmapath, Path.Combine(strmapath, filename + codeNo.ToString() + "_" + nvc["year"].ToString() + ".xlsx"));
            else
                GSTfilepath = PathInside(strmapath, Path.Combine(strmapath, filename + codeNo.ToString() + "_" + nvc["year"].ToString() + ".xls"));

            // A zip is unpacked into the client folder, and UnzipZipFile_XL returns the extension
            // it found. For example, ".xlsx" gives GSTR1Data_C01_2023.xlsx, and strfilename takes
            // that name so later extension checks follow the unpacked file.
            if (strfilename.Contains(".zip"))
            {
                string sourceFileName = filename + codeNo.ToString() + "_" + nvc["year"].ToString();
                PathInside(strmapath, Path.Combine(strmapath, sourceFileName));
                ImportExportHandler ieHandler = new ImportExportHandler(codeNo, int.Parse(nvc["year"]), 4);
                string strext = ieHandler.UnzipZipFile_XL(Request.Files[0].InputStream, strmapath, sourceFileName);
                sourceFileName = sourceFileName + strext;
                if (strext != "")
                    GSTfilepath = PathInside(strmapath, Path.Combine(strmapath, sourceFileName));
                strfilename = sourceFileName;
            }
            else
                Request.Files[0].SaveAs(GSTfilepath);

            // Old data is deleted unless isdeleteolddata is "false". The parameter is required; a
            // missing one throws into the catch.
            if (nvc["isdeleteolddata"].ToString().ToLower() == "false")
                isdeleteolddata = false;

            if (nvc["isNilToB2cs"] != null && nvc["isNilToB2cs"].ToString().ToLower() == "true")
                isNilToB2cs = true;
            string annPeriod = nvc["annPeriod"].ToString();
            if (nvc["chkmerge"] != null && nvc["chkmerge"].ToString().ToLower() == "true")
                ismerge = true;


            int isGSTR4 = 0;
            // isGSTR4 stays 0 when it is absent or not an integer.
            if (nvc["isGSTR4"] != null)
                int.TryParse(nvc["isGSTR4"].ToString(), out isGSTR4);
            // templatetype "1" selects template 1 and anything else template 0. The parameter is
            // required.
            short templatetype = 0;
            if (nvc["templatetype"].ToString().ToLower() == "1")
                templatetype = 1;

            var _filebytes = File.ReadAllBytes(GSTfilepath);
            byte[] buffer = new byte[4096];
            // With isGSTR4 0, .xlsx is read with the Open XML reader and .xls with ExcelLib.
            // Otherwise template 0 uses NativeExcel sheet by sheet, and template 1 uses ExcelLib's
            // header read followed by the whole-workbook read.
            if (isGSTR4 == 0)
            {
                if (strfilename.Contains(".xlsx"))
                {
                    FileStream fs = File.Open(GSTfilepath, FileMode.Open, FileAccess.Read);
                    Excel.IExcelDataReader openOpenXmlReader = Excel.ExcelReaderFactory.CreateOpenXmlReader(fs);
                    e = openOpenXmlReader.AsDataSet();
                    fs.Close();
                    dttables = e.Tables[0];
                }
                else
                {
                    using (var outFile = new MemoryStream())
                    {
                        FileStream inFile = File.Open(GSTfilepath, FileMode.Open, FileAccess.Read);
                        StreamUtils.Copy(inFile, outFile, buffer);
                        inFile.Close();
                        outFile.Position = 0;
                        e = shliblxl.FillExcelInDs(outFile);
                        dttables = shliblxl.FillExcelInTable(GSTfilepath, "GSTIN", false);
                    }
                }
            }
            else if (templatetype == 0)
            {
                NativeExcel.IWorkbook book = NativeExcel.Factory.OpenWorkbook(GSTfilepath);
                int i = 0;
                // NativeExcel worksheets are indexed from 1, hence j + 1. Sheets named master,
                // readme or home in any case are skipped, and each table takes its sheet's name.
                for (int j = 0; j < book.Worksheets.Count; j++)
                    if (book.Worksheets[j + 1].Name.ToLower() != "master" && book.Worksheets[j + 1].Name.ToLower() != "readme" && book.Worksheets[j + 1].Name.ToLower() != "home")
                    {
                        // Progress lines go to xlerror1.txt in this page's folder.
                        System.IO.File.AppendAllText(Server.MapPath("xlerror1.txt"), "Getting data of sheet : " + book.Worksheets[j + 1].Name + Environment.NewLine);
                        e.Tables.Add(book.Worksheets[j + 1].UsedRange.GetDataTable(true, false));
                        e.Tables[i].TableName = book.Worksheets[j + 1].Name;
                        System.IO.File.AppendAllText(Server.MapPath("xlerror1.txt"), "Data got of sheet : " + book.Worksheets[j + 1].Name + Environment.NewLine);
                        i = i + 1;
                    }
                System.IO.File.AppendAllText(Server.MapPath("xlerror1.txt"), "Total sheet found : " + e.Tables.Count + Environment.NewLine);
                bool isblank = true;
                // Rows whose cells all read as empty text are deleted, and AcceptChanges then
                // commits the deletions for each sheet.
                for (int i1 = 0; i1 < e.Tables.Count; i1++)
                {
                    for (int j1 = 0; j1 < e.Tables[i1].Rows.Count; j1++)
                    {
                        isblank = true;
                        for (int k1 = 0; k1 < e.Tables[i1].Columns.Count; k1++)
                        {
                            if (e.Tables[i1].Rows[j1][k1].ToString() != "")
                            {
                                isblank = false;
                                break;
                            }
                        }
                        if (isblank)
                            e.Tables[i1].Rows[j1].Delete();
                    }
                    e.Tables[i1].AcceptChanges();
                }
                System.IO.File.AppendAllText(Server.MapPath("xlerror1.txt"), "all sheet data got and blank rows removed" + Environment.NewLine);
            }
            else if (templatetype == 1)
            {
                using (var outFile = new MemoryStream())
                {
                    FileStream inFile = File.Open(GSTfilepath, FileMode.Open, FileAccess.Read);
                    StreamUtils.Copy(inFile, outFile, buffer);
                    inFile.Close();
                    outFile.Position = 0;
                    dttables = shliblxl.FillExcelInTable(outFile, "GSTIN", 1, 1, 10, 3, false);
                    outFile.Position = 0;
                    e = shliblxl.FillExcelInDs(outFile);
                }
            }


            string extn = "";
            // extn follows the final file name, which after a zip is the unpacked one.
            if (strfilename.Contains(".xlsx"))
                extn = ".xlsx";
            else
                extn = ".xls";

            // Another space is flushed before the import object is built.
            Response.Write(" ");
            Response.Flush();

            GstAannual_XLimport.ClsGSTR1AnnualXL objAnnXL = new GstAannual_XLimport.ClsGSTR1AnnualXL(codeNo, "13", nvc["Year"].ToString(), nvc["supply_type"].ToString(), extn, isdeleteolddata, nvc["Year"].ToString(), annPeriod, isNilToB2cs);
            objAnnXL.branchid = this.branchid;
            bool hsnsumm = false, b2csumm = false, orgInvno = false, exempted = false;
            if (templatetype == 0)
                if (isGSTR4 == 0)
                    if (nvc["supply_type"].ToString().ToLower() == "out")
                    {
                        // Template 0 outward files must contain the sheets b2cl, b2cs, exp and
                        // docs; inward files need b2bur, itcr, imps and impg. DataTableCollection
                        // returns null for a missing name, and its lookup ignores case when there
                        // is no exact match.
                        if (e.Tables["b2cl"] == null || e.Tables["b2cs"] == null || e.Tables["exp"] == null || e.Tables["docs"] == null)
                        {
                            Server.ScriptTimeout = Oldscripttime;
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                            WriteToEnd(json);
                        }
                    }
                    else
                    {
                        if (e.Tables["b2bur"] == null || e.Tables["itcr"] == null || e.Tables["imps"] == null || e.Tables["impg"] == null)
                        {
                            Server.ScriptTimeout = Oldscripttime;
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                            WriteToEnd(json);
                        }
                    }
                else
                { }
            else if (templatetype == 1)
            {
                // Template 1 requires the header sheet to be first.
                if (e.Tables[0].TableName != "GSTIN")
                {
                    Server.ScriptTimeout = Oldscripttime;
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                    WriteToEnd(json);
                }

                // Inward template-1 files need an "Inward_supply" sheet and outward ones an
                // "outward supply" sheet. The numeric period parameter is read for these checks,
                // so it must be present.
                if (nvc["supply_type"].ToString() == "in")
                {
                    if (e.Tables["Inward_supply"] == null)
                    {
                        if (Convert.ToInt16(nvc["period"].ToString()) <= 13)
                        {
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                            Server.ScriptTimeout = Oldscripttime;
                            WriteToEnd(json);
                        }
                    }
                }
                else if (nvc["supply_type"].ToString() == "out")
                {
                    if (Convert.ToInt16(nvc["period"].ToString()) <= 13)
                    {
                        if (e.Tables["outward supply"] == null)
                        {
                            json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                            Server.ScriptTimeout = Oldscripttime;
                            WriteToEnd(json);
                        }
                    }
                }
            }

            // Same header-sheet checks as processTallyExcelImport, against the GSTIN read at the
            // start of this method.
            if (templatetype == 1)
            {
                string importMisError = "";
                if (dttables.Rows[0][1].ToString() == "")
                    importMisError = "Please enter GSTIN before import data \\n";
                if (dttables.Rows[1][1].ToString() == "")
                    importMisError = importMisError + "Please enter financial year before import data \\n";
                if (dttables.Rows[2][1].ToString() == "")
                    importMisError = importMisError + "Please enter Period before import data \\n";

                if (dttables.Rows[0][1].ToString() != "")
                    if (dttables.Rows[0][1].ToString().ToUpper().Trim() != gstin.ToUpper().Trim())
                        importMisError = importMisError + "GSTIN entered in excel (" + dttables.Rows[0][1].ToString().ToUpper().Trim() + ") not match with software (" + gstin.ToUpper().Trim() + ") \\n";
                if (dttables.Rows[1][1].ToString() != "")
                {
                    string finyr = dttables.Rows[1][1].ToString().Substring(0, 4);
                    if (finyr != nvc["Year"].ToString()) importMisError = importMisError + "Please enter correct financial year before import data \\n";
                }
                if (annPeriod != "13")
                    if (dttables.Rows[2][1].ToString() != "")
                    {
                        string xlprd = getmonthid(dttables.Rows[2][1].ToString());
                        int mxl = 0;
                        int.TryParse(xlprd, out mxl);
                        int mnu = 0;
                        int.TryParse(annPeriod, out mnu);
                        if (mxl != mnu) importMisError = importMisError + "Please enter correct Period before import data \\n";
                    }
                if (importMisError != "")
                {
                    json = "{ \"status\":\"failed\", \"data\":\"" + importMisError + "\"}";
                    Server.ScriptTimeout = Oldscripttime;
                    WriteToEnd(json);
                }

                for (int i = 0; i < dttables.Rows.Count; i++)
                {
                    if (i > 10 || (hsnsumm && b2csumm != false && orgInvno != false && exempted != false))
                    {
                        break;
                    }
                    if (dttables.Rows[i][0].ToString() == "Show HSN Summary Sheet" && dttables.Rows[i][1].ToString() == "Yes")
                        hsnsumm = true;
                    if (dttables.Rows[i][0].ToString() == "Show B2CS Summary Sheet" && dttables.Rows[i][1].ToString() == "Yes")
                        b2csumm = true;
                    if (dttables.Rows[i][0].ToString().ToLower().Contains("Show orignal inv. No. column".ToLower()) && dttables.Rows[i][1].ToString() == "Yes")
                        orgInvno = true;
                    if (dttables.Rows[i][0].ToString() == "Show Exempted Summary Sheet" && dttables.Rows[i][1].ToString() == "Yes")
                        exempted = true;
                }
                // Removed so that only data sheets reach the importer.
                e.Tables.Remove("GSTIN");

            }
            DataTable dterrors = new DataTable();
            // Merge and GSTR4 flags are set on the importer just before it runs.
            objAnnXL._chkmerge = ismerge;
            objAnnXL._isGSTR4 = isGSTR4;
            dterrors = objAnnXL.importfromXLtemplate(e, templatetype, hsnsumm, b2csumm, orgInvno, exempted);
            if (dterrors.Rows.Count > 0)
            {
                Newtonsoft.Json.JsonSerializerSettings jSerSetProfile = new Newtonsoft.Json.JsonSerializerSettings();
                jSerSetProfile.Formatting = Newtonsoft.Json.Formatting.None;
                jSerSetProfile.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
                json = Newtonsoft.Json.JsonConvert.SerializeObject(new DataSet { Tables = { dterrors } }, jSerSetProfile);
                json = "{\"status\":\"invalid\", \"data\": " + json + "}";
            }
            else
                json = "{ \"status\":\"valid\", \"data\":\"correct\" }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
            // Overwrites xlerror.txt with the full error text.
            File.WriteAllText(Server.MapPath("~/BrineVik/GSTR1/JsonError/xlerror.txt"), ex.Message + Environment.NewLine + ex.StackTrace.ToString());
        }

        // The script timeout is restored before the reply is written.
        Server.ScriptTimeout = Oldscripttime;
        WriteToEnd(json);
    }
    #endregion

    #endregion

    #region Functions....

    #region createmismatchcall
    /// <summary>
    /// Source "B" form, used by busyImport.
    /// </summary>
    void createmismatchcall(string type, string statecode)
    {
        createmismatchcall(type, statecode, "B");
    }

    /// <summary>
    /// Runs usp_gst_XL_AnnualMismatch (purpose createXLMismatch) with Year, Period, supply_type and
    /// annPeriod read from nvc, branch "0", old-data deletion "True", and the given source.
    /// isNilToB2cs is sent only when the request has it. Year, Period, supply_type and annPeriod
    /// are required. Nothing from the filled DataSet is returned.
    /// </summary>
    void createmismatchcall(string type, string statecode, string src)
    {
        DataSet dsdt2 = new DataSet();
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@purpose", "createXLMismatch");
        dicParam.Add("@codeno", codeNo.ToString());
        dicParam.Add("@finyear", nvc["Year"].ToString());
        dicParam.Add("@period", nvc["Period"].ToString());
        dicParam.Add("@supplytype", nvc["supply_type"].ToString());
        dicParam.Add("@type", type.ToString());
        dicParam.Add("@gstStateCode", statecode.ToString());
        dicParam.Add("@BranchId", "0");
        dicParam.Add("@AmdYear", nvc["Year"].ToString());
        dicParam.Add("@isDeleteOldData", true.ToString());
        dicParam.Add("@src", src.ToString());
        dicParam.Add("@annPeriod", nvc["annPeriod"].ToString());
        if (nvc["isNilToB2cs"] != null)
            dicParam.Add("@isNilToB2cs", nvc["isNilToB2cs"].ToString());
        strParm = "";
        string[] strVal = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> s in dicParam)
        {
            if (strParm == "")
                strParm = s.Key.ToString();
            else
                strParm = strParm + "~" + s.Key.ToString();
            strVal[lpi] = s.Value;
            lpi = lpi + 1;
        }
        dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["Year"]));
        dsdt2 = dcngst.FillDataset("usp_gst_XL_AnnualMismatch", strParm, strVal);
    }
    #endregion

    #region updateInvoiceNature
    /// <summary>
    /// Runs usp_gst_updateInvoiceNature with action "22" for the given type, using Year, Period and
    /// supply_type from nvc and branch "0".
    /// </summary>
    void updateInvoiceNature(string type)
    {
        dicParam = new Dictionary<string, string>();
        dicParam.Add("@action", "22");
        dicParam.Add("@codeno", codeNo.ToString());
        dicParam.Add("@year", nvc["Year"].ToString());
        dicParam.Add("@period", nvc["Period"].ToString());
        dicParam.Add("@supplytype", nvc["supply_type"].ToString());
        dicParam.Add("@type", type.ToString());
        dicParam.Add("@BranchId", "0");
        strParm = "";
        string[] strVal = new string[dicParam.Count];
        lpi = 0;
        foreach (KeyValuePair<string, string> s in dicParam)
        {
            if (strParm == "")
                strParm = s.Key.ToString();
            else
                strParm = strParm + "~" + s.Key.ToString();
            strVal[lpi] = s.Value;
            lpi = lpi + 1;
        }
        dcngst = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(nvc["Year"]));
        dcngst.ExecNonQry("usp_gst_updateInvoiceNature", strParm, strVal);
    }
    #endregion updateInvoiceNature

    #region FillDatasetText
    /// <summary>
    /// Runs a parameterised text query on the year's database and returns every result set it
    /// produces. The SqlParameter objects become part of this command's collection, so callers
    /// create new ones for each call.
    /// </summary>
    DataSet FillDatasetText(string qry, int year, params SqlParameter[] parameters)
    {
        DataSet ds = new DataSet();
        var function = new Function();
        string constr = function.GetDatabaseString(GSTExtLib.DB.ID, year);
        using (var conn = new SqlConnection(constr))
        {
            conn.Open();
            var cmd = new SqlCommand(qry, conn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.AddRange(parameters);
            using (var da = new SqlDataAdapter(cmd))
                da.Fill(ds);
        }
        return ds;
    }
    #endregion

    #region ExecNonQryText
    /// <summary>
    /// Runs a parameterised text command on the year's database and returns the ExecuteNonQuery
    /// count. The using block closes the connection after that value is taken.
    /// </summary>
    int ExecNonQryText(string qry, int year, params SqlParameter[] parameters)
    {
        var function = new Function();
        string constr = function.GetDatabaseString(GSTExtLib.DB.ID, year);
        using (var conn = new SqlConnection(constr))
        {
            conn.Open();
            var cmd = new SqlCommand(qry, conn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.AddRange(parameters);
            return cmd.ExecuteNonQuery();
        }
    }
    #endregion

    #region PathInside
    /// <summary>
    /// Returns the fully resolved path when it lies under baseDir, and throws ArgumentException
    /// otherwise. The root gets exactly one trailing separator, so a sibling folder such as
    /// EinvJsonFiles2 does not count as inside EinvJsonFiles; the comparison ignores case. Example:
    /// base C:\a\x with path C:\a\x\..\y\f.json resolves to C:\a\y\f.json and is refused. The base
    /// folder itself is refused too.
    /// </summary>
    private string PathInside(string baseDir, string path)
    {
        string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path);
        if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            throw new ArgumentException("Invalid file path");
        return full;
    }
    #endregion

    #region getmonthid
    /// <summary>
    /// Maps an exact, case-sensitive English month name to "1"–"12", and a quarter such as
    /// "April-June" to "21"–"24". Any other text, including "april" or "Apr", gives "", which
    /// callers' TryParse turns into 0.
    /// </summary>
    string getmonthid(string xlprd)
    {
        string monthid = "";
        switch (xlprd)
        {
            case "January":
                monthid = "1";
                break;
            case "February":
                monthid = "2";
                break;
            case "March":
                monthid = "3";
                break;
            case "April":
                monthid = "4";
                break;
            case "May":
                monthid = "5";
                break;
            case "June":
                monthid = "6";
                break;
            case "July":
                monthid = "7";
                break;
            case "August":
                monthid = "8";
                break;
            case "September":
                monthid = "9";
                break;
            case "October":
                monthid = "10";
                break;
            case "November":
                monthid = "11";
                break;
            case "December":
                monthid = "12";
                break;

            // for quarterly
            case "April-June":
                monthid = "21";
                break;
            case "July-September":
                monthid = "22";
                break;
            case "October-December":
                monthid = "23";
                break;
            case "January-March":
                monthid = "24";
                break;
        }
        return monthid;
    }
    #endregion

    #region WriteToEnd
    /// <summary>
    /// Discards buffered output, writes Content and calls Response.End, which stops further
    /// processing of the page. Unlike WriteToEndTally, it sets no content type.
    /// </summary>
    void WriteToEnd(string Content)
    {
        Response.Clear();
        Response.Write(Content);
        Response.End();
    }
    #endregion

    /// <summary>
    /// Same as WriteToEnd, but it marks the body as application/json; used by the Tally-facing
    /// handlers.
    /// </summary>
    void WriteToEndTally(string Content)
    {
        Response.Clear();
        Response.ContentType = "application/json";
        Response.Write(Content);
        Response.End();
    }

    #region checkMendatoryValues
    /// <summary>
    /// Checks the named parameters in order and replies about the first one that is missing or
    /// empty. WriteToEnd ends the request there, so later names are not checked.
    /// </summary>
    void checkMendatoryValues(params string[] List)
    {
        // To Check whether url contain required variable value..!
        foreach (var r in List)
            if (string.IsNullOrEmpty(nvc[r]))
            {
                this.json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url. Required parameter [" + r + "] is missing !\"}";
                this.WriteToEnd(this.json);
            }
    }
    #endregion

    #endregion
}
