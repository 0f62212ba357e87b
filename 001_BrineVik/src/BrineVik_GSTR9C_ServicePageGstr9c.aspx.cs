/*
 * Serves the GSTR-9C screens as one ASP.NET endpoint. Page_Load reads the "action" request value
 * and dispatches to one handler, and nearly every handler answers with a JSON string sent through
 * WriteToEnd. Handlers load or save form parts, part 6 certificate details and part 7 documents by
 * calling stored procedures in a database picked per financial year, mostly through ClsComnFunAll
 * or GSTR9CComman. In most handlers the client code comes from Session["GstCodeNo"]. The filing
 * JSON is built over several requests: the generators put it in Session["g9cfiledownlsess"], and
 * later actions reshape, sign, hash or download it, several also writing a temporary file whose
 * path goes into Session["DocContent9c"].
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using System.IO;
using NativeExcel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using GstReporting;
using System.Data.SqlClient;
using EvraNia.Function;
using GSTRJson_Save9C;

using EvraNia.CommFunctions;
using Ionic.Zip;
using GSTREFiling;
using GSTExtLib;

public partial class BrineVik_GSTR9C_ServicePageGstr9c : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Typed access to the profile of the current HttpContext, cast to DefaultProfile; no handler
    /// in this page reads it.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }
    /// <summary>
    /// The HttpApplication serving the current request, taken from the context.
    /// </summary>
    protected System.Web.HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }

    /// <summary>
    /// One GSTR9CComman instance, created with the page and so living for one request, used by the
    /// handlers that call its helper methods directly instead of building a ClsComnFunAll.
    /// </summary>
    private GSTR9CComman obj9ccomm = new GSTR9CComman();
    /// <summary>
    /// Copy of Request.Params (query string, form, cookies and server variables together), filled
    /// first in Page_Load; every handler reads its inputs from here, so it must be set before any
    /// handler runs.
    /// </summary>
    private NameValueCollection nvc;
    /// <summary>
    /// Reassigned with a fresh ClsComnFunAll in each handler that needs it; no value carries over
    /// between handlers.
    /// </summary>
    private GSTREFiling.ClsComnFunAll cfa;
    /// <summary>
    /// Set in Page_Load from the version_9C request value; the handlers in this page do not read
    /// it.
    /// </summary>
    string version_9c = "";
    /// <summary>
    /// Entry point for every request: it checks that an action was sent, records the version value,
    /// then runs exactly one handler chosen by the action name. Each handler writes and ends the
    /// response itself.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Lets responses be cached on the server only, so clients and proxies are told not to keep
        // a copy.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // Copied once so later reads do not go back to Request.Params, which merges several
        // sources; keys are looked up without regard to case, so "finYear" and "finyear" read the
        // same value.
        nvc = new NameValueCollection(Request.Params);
        string action = nvc["action"];
        // WriteToEnd ends the response, so with no action nothing after this line runs and the
        // switch is never reached.
        if (string.IsNullOrEmpty(action)) WriteToEnd("Invalid use of url !");
        // The client may send the literal text "undefined" for an unset value; it is treated the
        // same as an absent parameter and leaves version_9c empty.
        if (nvc["version_9C"] == null || nvc["version_9C"] == "undefined")
            version_9c = "";
        else version_9c = nvc["version_9C"];
        // Action names are matched exactly and with case, for example "GetQLFromPY" and
        // "get_pinfofor9c" must arrive with that exact spelling.
        switch (action)
        {
            //for GSTR9C
            case "get_pinfofor9c":
                _GetPinfoData();
                break;
            case "get_multigstn9c":
                GetMultiGSTN();
                break;
            case "get_gstr9cdata_part":
                GetGstr9cDataByPart();
                break;
            case "save_gstr9c_itmrow":
                SaveGstr9cItmRow();
                break;
            case "get_gstr9clnkdata_point":
                GetGstr9CLinkValPoint();
                break;
            case "exclexp_gstr9cdata":
                ExcelExportGstr9CData();
                break;
            case "downloadfilegstr9c":
                DownloadTempleteFile();
                break;
            //----------------Part 6 Certificate-------------------//
            case "saveg9c_certificate":
                SaveG9cP6Certificate();
                break;
            case "saveg9cgrd_certificate":
                SaveG9cGrdP6Certificate();
                break;
            case "del9cgrd_certificate":
                DeleteG9cGrdP6Certificate();
                break;
            case "ins_updt_autopickvals":
                InsUpdt_AutoPickVals9C();
                break;
            case "get_certifadddatabyaddtype":
                GetCertifAddDataByAddType();
                break;
            case "GetCertifAddDataFromPY":
                GetCertifAddDataFromPY();
                break;
            case "GetQLFromPY":
                GetQLFromPY();
                break;
            case "GetAudFromPY":
                GetAudFromPY();
                break;
            case "get_selectedaudtrinfo":
                GetSelectedAudtrInfo();
                break;
            //----------------Part 6 Certificate-------------------//

            //-----------Part 7 upload document ---------------//
            case "upload_9cdoc":
                Upload9CDoc();
                break;
            case "del_9cuolddoc":
                Del9CUpldDoc();
                break;
            //-----------Part 7 upload document ---------------//

            //save other comment for all parts
            case "save_g9c_othcomm":
                SaveG9cOthComm();
                break;
            //save other comment for all parts
            case "genrate9c_save_json":
                Genrate9CSaveJson();
                break;
            case "hashgenrate9c_save_json":
                HashGenrate9CSaveJson();
                break;
            case "reset_tbl14q1q2q3":
                ResetTbl14Q1Q2Q3();
                break;
            case "download_9c_file":
                Download9Cfile();
                break;
            case "gen9csavejson_auditsign":
                Gen9CSaveJsonWithAuditedSign();
                break;
            case "set_session_sortedjson":
                SetSortedJSONInSession();
                break;
            case "gendocjsonupload":
                Upload9CDocAPI();
                break;
            case "upd_gstndocid":
                UpdtDocidOfGSTN();
                break;
            case "set_certificat_temp":
                Set9cCertificatInTmp();
                break;
            case "set_for9chashgen_temp":
                SetFor9cHashGenInTmp();
                break;
            case "get_9cgstnuplded_doc":
                Get9CGSTNUploadedDocAll();
                break;
            case "redirctfinlingentry_9c":
                RedirectToFilingEntry();
                break;
            // community
            case "read9cjsonandinsintbl":
                Read9CSummjson();
                break;
            case "upd_pkermmstr_docupld_9c":
                UpdDocUpldPckFrmMstr();
                break;
            case "set_docfrmcbal":
                GetSetDocUpldFromCBal();
                break;
            case "Get9CUploadDoc":
                Get9CUploadDoc();
                break;
            // Two action names share one handler; FillAutoCalRtWiseG1BkData reads the action again
            // to choose the stored-procedure action.
            case "fill_autocaldata_rtwiseG1bk":
            case "fill_gstr1Books_data":
                FillAutoCalRtWiseG1BkData();
                break;
            case "import_data9c":
                Import9CData();
                break;
            //Summary and Complete 9C
            case "get_summcomp9c":
                GetSummComp9C();
                break;
            case "get_viewdetdata":
                GetViewDetComp9C();
                break;
            case "copy_totitcintoelgitc":
                CopyTotItcInElgItc();
                break;
            case "copy_getdatain9c":
                CopyGetDataIn9C();
                break;

            //Summary and Complete 9C
            case "get9ccomppageloaddet":
                GetComp9CPageLoad();
                break;
            case "getcompubalauditorinfo":
                GetSelectedAudtrInfoFromBAL();
                break;


            case "getreconcileddiffdata":
                GetUnreconciledAmountDiff();
                break;
            case "getudinvalues":
                GetUDINvalues();
                break;
            case "get_9c_mappling":
                get_9c_mappling();
                break;
            case "save_9c_mappling":
                save_9c_mappling();
                break;
            case "impgtr2in9c":
                impgtr2in9c();
                break;
            case "saveChkval":
                saveChkval();
                break;
            case "ResetGSTR2Mapping":
                ResetGSTR2Mapping();
                break;
            // Any unknown action gets the bare text "->" rather than a status JSON, so clients can
            // tell it from a handler failure.
            default:
                WriteToEnd("->");
                break;
        }
    }
    /// <summary>
    /// Runs the ResetGSTR2Mapping action of usp_gst_gstr9c_impGST for the session client in the
    /// year's database and returns the procedure's return count as data.
    /// </summary>
    private void ResetGSTR2Mapping()
    {
        string sJson = string.Empty;
        int finYear = 0;
        string codenoPageLoad = string.Empty;
        string LedgerName = string.Empty;
        string Group9c = string.Empty;

        try
        {

            codenoPageLoad = Session["GstCodeNo"].ToString();
            finYear = Convert.ToInt32(nvc["finyear"]);

            LedgerName = nvc["chklinkGSTR2Books"];
            Group9c = nvc["chklinkGSTR1Books"];

            cfa = new ClsComnFunAll();

            object[,] arrParam = new object[2, 2]{{ "codeno", codenoPageLoad},
                                           { "query_action", "ResetGSTR2Mapping"}};


            // The int returned by ExecNonQry_Comm is placed into the JSON without quotes, so data
            // is a number, for example {"status":"success","data":3}.
            int retVal = cfa.ExecNonQry_Comm("usp_gst_gstr9c_impGST", DB.ID, finYear, arrParam);
            sJson = "{\"status\":\"success\",\"data\":" + retVal + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Stores the two link checkbox values (chklinkGSTR2Books and chklinkGSTR1Books) for the
    /// session client through usp_gst_gstr9c_impGST with action saveChkval.
    /// </summary>
    private void saveChkval()
    {
        string sJson = string.Empty;
        int finYear = 0;
        string codenoPageLoad = string.Empty;
        string LedgerName = string.Empty;
        string Group9c = string.Empty;

        try
        {

            codenoPageLoad = Session["GstCodeNo"].ToString();
            finYear = Convert.ToInt32(nvc["finyear"]);

            LedgerName = nvc["chklinkGSTR2Books"];
            Group9c = nvc["chklinkGSTR1Books"];
            cfa = new ClsComnFunAll();
            object[,] arrParam = new object[4, 2]{{ "codeno", codenoPageLoad},
                                           { "query_action", "saveChkval"},
                                           { "chklinkGSTR2Books", LedgerName},
                                           { "chklinkGSTR1Books", Group9c}};


            int retVal = cfa.ExecNonQry_Comm("usp_gst_gstr9c_impGST", DB.ID, finYear, arrParam);
            sJson = "{\"status\":\"success\",\"data\":" + retVal + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Runs the impgtr2in9c action of usp_gst_gstr9c_impGST for the session client and returns the
    /// procedure's return count as a number.
    /// </summary>
    private void impgtr2in9c()
    {
        string sJson = string.Empty;
        int finYear = 0;
        string codenoPageLoad = string.Empty;
        try
        {

            codenoPageLoad = Session["GstCodeNo"].ToString();
            finYear = Convert.ToInt32(nvc["finyear"]);
            cfa = new ClsComnFunAll();
            object[,] arrParam = new object[2, 2]{{ "codeno", codenoPageLoad},
                                           { "query_action", "impgtr2in9c"}};


            int retVal = cfa.ExecNonQry_Comm("usp_gst_gstr9c_impGST", DB.ID, finYear, arrParam);
            sJson = "{\"status\":\"success\",\"data\":" + retVal + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Saves one ledger-to-group mapping (LedgerName to Group9c) for the session client in the
    /// selected year's database through usp_gst_gstr9c_impGST.
    /// </summary>
    private void save_9c_mappling()
    {
        string sJson = string.Empty;
        int finYear = 0;
        string codenoPageLoad = string.Empty;
        string LedgerName = string.Empty;
        string Group9c = string.Empty;

        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);

            LedgerName = nvc["LedgerName"];

            Group9c = nvc["Group9c"];

            codenoPageLoad = Session["GstCodeNo"].ToString();
            cfa = new ClsComnFunAll();
            object[,] arrParam = new object[4, 2]{{ "codeno", codenoPageLoad},
                                           { "query_action", "save_9c_mappling"},
                                           { "LedgerName", LedgerName},
                                           { "Group9c", Group9c}};


            int retVal = cfa.ExecNonQry_Comm("usp_gst_gstr9c_impGST", DB.ID, finYear, arrParam);
            sJson = "{\"status\":\"success\",\"data\":" + retVal + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Reads the saved ledger mappings for the session client and returns the whole DataSet
    /// serialized with nulls kept, so the client sees every column even when its value is empty.
    /// </summary>
    private void get_9c_mappling()
    {
        string sJson = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        string CodeNo = string.Empty;

        string codenoPageLoad = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);

            codenoPageLoad = Session["GstCodeNo"].ToString();

            cfa = new ClsComnFunAll();

            object[,] arrParam = new object[2, 2]{{ "codeno", codenoPageLoad},
                                           { "query_action", "get_9c_mappling"}};


            ds = cfa.FillDataset_Comm("usp_gst_gstr9c_impGST", DB.ID, finYear, arrParam);

            // The first result table is renamed so the JSON key the client reads is
            // tbl_9c_mappling instead of the default table name.
            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "tbl_9c_mappling";

            JsonSerializerSettings jsSettings = new JsonSerializerSettings();
            jsSettings.Formatting = Formatting.None;
            jsSettings.NullValueHandling = NullValueHandling.Include;
            sJson = JsonConvert.SerializeObject(ds, jsSettings);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";

        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Client code resolution: a non-empty codeno in the request wins, otherwise the session value
    /// is used; if neither exists the ToString call throws and the caller's catch reports it.
    /// </summary>
    private string GetCodeNo()
    {
        if (!string.IsNullOrEmpty(nvc["codeno"]))
            return nvc["codeno"];

        return Session["GstCodeNo"].ToString();
    }

    /// <summary>
    /// Doubles every single quote so a value can sit inside a quoted SQL literal, for example it's
    /// becomes it''s; null stays null, which becomes an empty string when concatenated.
    /// </summary>
    private static string SqlStr(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// True only when docName matches, ignoring case, a doc_name already recorded for this year,
    /// client and part; the caller uses it to act only on files the database lists for that client.
    /// </summary>
    private static bool IsOwnUploadDoc(int finYear, string codeno, int part, string docName)
    {
        DataSet ds = new GSTR9CComman().Get9CUploadDocAll_ex(finYear, codeno, part);
        // With no result table there is nothing to match, so the answer is false.
        if (ds.Tables.Count == 0) return false;
        foreach (DataRow dr in ds.Tables[0].Rows)
            if (string.Equals(Convert.ToString(dr["doc_name"]), docName, StringComparison.OrdinalIgnoreCase))
                return true;
        return false;
    }

    private static string PathInFolder(string baseDir, string name)
    {
        string basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(Path.Combine(basePath, name ?? string.Empty));
        // A rooted name makes Path.Combine drop the base entirely; the prefix check then rejects
        // it too.
        if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            throw new Exception("Invalid file name");
        return fullPath;
    }

    #region Gstr9C
    /// <summary>
    /// Returns the client's general information for the year as JSON; data is a JSON array of rows
    /// because a single DataTable is serialized.
    /// </summary>
    private void _GetPinfoData()
    {
        string sJson = string.Empty;
        string CodeNo = string.Empty;
        int AssYear = 0;

        try
        {
            CodeNo = Session["GstCodeNo"].ToString();
            // Convert.ToInt16 limits the year to 32767; a missing finyear gives 0 instead of an
            // exception.
            AssYear = Convert.ToInt16(nvc["finyear"]);

            DataTable dt = _GetPinfoData_ex(CodeNo, AssYear);

            JsonSerializerSettings jsSettings = new JsonSerializerSettings();
            jsSettings.Formatting = Formatting.None;
            jsSettings.NullValueHandling = NullValueHandling.Include;
            sJson = JsonConvert.SerializeObject(dt, jsSettings);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Reads the first table from _GetPinfoData_ex2 and returns a copy named tblgInfo; callers in
    /// this page use it both for the info screen and as a sheet source in the Excel export.
    /// </summary>
    private DataTable _GetPinfoData_ex(string codeno, int AssYear)
    {
        try
        {
            ClsComnFunAll cfa = new GSTR9CComman();
            DataSet ds = cfa._GetPinfoData_ex2(codeno, AssYear);
            // Copy gives a table that belongs to no DataSet; ExcelExportGstr9CData adds this table
            // to a new DataSet, which would throw if it still belonged to ds.
            DataTable dt = ds.Tables[0].Copy();
            dt.TableName = "tblgInfo";
            return dt;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    /// <summary>
    /// Lists the GSTIN entries the procedure returns for the given GSTIN (action
    /// get_gstr9cgstn_ddl) under the JSON key tbl_multigstn.
    /// </summary>
    private void GetMultiGSTN()
    {
        string sJson = string.Empty;
        DataSet ds = new DataSet();

        int finYear = 0;
        string gstin = string.Empty;
        string CodeNo = string.Empty;

        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            gstin = nvc["gstin"];

            cfa = new ClsComnFunAll();

            object[,] arrParam = new object[2, 2]{{ "GSTIN", gstin},
                                        { "query_action","get_gstr9cgstn_ddl"}};

            ds = cfa.FillDataset_Comm("usp_gst_gstr9c", DB.ID, finYear, arrParam);

            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "tbl_multigstn";

            JsonSerializerSettings jsSettings = new JsonSerializerSettings();
            jsSettings.Formatting = Formatting.None;
            jsSettings.NullValueHandling = NullValueHandling.Include;
            sJson = JsonConvert.SerializeObject(ds, jsSettings);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Loads one part of the form. Parts 1, 6 and 7 use the session client code; every other part
    /// uses codeno and codenoall from the request and is then split into one table per point.
    /// </summary>
    private void GetGstr9cDataByPart()
    {
        string sJson = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        string codeno = string.Empty;
        string codenoall = string.Empty;
        int part = 0;
        string liable_to_audit = string.Empty;
        int part_b = 0;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            part = Convert.ToInt32(nvc["part"]);
            codeno = nvc["codeno"];
            codenoall = nvc["codenoall"];
            liable_to_audit = nvc["liable_to_audit"];
            // part_b and part fall back to 0 when missing, because Convert.ToInt32 of a null
            // string returns 0.
            part_b = Convert.ToInt32(nvc["part_b"]);

            // Part 1 arrives as a single table named point1; part 6 as certificate lists, main
            // data, addresses and qualifications; part 7 as the uploaded document list.
            if (part == 1)
                ds = GetGstr9cPart1Data(finYear, part, Session["GstCodeNo"].ToString());
            else if (part == 6)
                ds = Get9cPart6CertificDDLTmplt(finYear, part, Session["GstCodeNo"].ToString(), liable_to_audit, part_b);
            else if (part == 7)
                ds = Get9CUploadDocAll(finYear, Session["GstCodeNo"].ToString(), part);
            else
            {
                ds = GetGstr9cDataByPart_Data(finYear, part, codeno, codenoall);
                ds = MakeDsAsPointTable(part, ds);
            }


            JsonSerializerSettings jsSettings = new JsonSerializerSettings();
            jsSettings.Formatting = Formatting.None;
            jsSettings.NullValueHandling = NullValueHandling.Include;
            sJson = JsonConvert.SerializeObject(ds, jsSettings);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Fetches the raw rows of a part and names the first table tbl_gstr9c_part; the part 2 to 5
    /// screens expect MakeDsAsPointTable to split this table further.
    /// </summary>
    private DataSet GetGstr9cDataByPart_Data(int finYear, int part, string codeno, string codenoall)
    {
        DataSet resDs = new DataSet();
        string sJson = string.Empty;
        try
        {
            resDs = new GSTR9CComman().GetGstr9cDataByPart_Data_ex(finYear, part, codeno, codenoall);
            if (resDs.Tables.Count > 0)
                resDs.Tables[0].TableName = "tbl_gstr9c_part";

            return resDs;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    /// <summary>
    /// Splits the part's single table into one table per point by filtering on mst_id. Part 2 gives
    /// point5 to point8, part 3 point9 to point11, part 4 point12 to point16, and part 5 one table
    /// pointp5; any other part yields an empty DataSet.
    /// </summary>
    private DataSet MakeDsAsPointTable(int part, DataSet ds)
    {
        try
        {
            DataView dv = ds.Tables[0].DefaultView;
            DataTable dt = new DataTable();
            DataSet qry = new DataSet();

            if (part == 2)
            {
                for (int i = 5; i <= 8; i++)
                {
                    // The filter compares mst_id with a quoted value, so for i = 7 it is
                    // mst_id='7'; rows whose mst_id is another point fall into other tables.
                    dv.RowFilter = "mst_id='" + i + "'";
                    dt = dv.ToTable();
                    dt.TableName = "point" + i;
                    qry.Tables.Add(dt);
                    dt = new DataTable();
                }
            }
            else if (part == 3)
            {
                for (int i = 9; i <= 11; i++)
                {
                    dv.RowFilter = "mst_id='" + i + "'";
                    dt = dv.ToTable();
                    dt.TableName = "point" + i;
                    qry.Tables.Add(dt);
                    dt = new DataTable();
                }
            }
            else if (part == 4)
            {
                for (int i = 12; i <= 16; i++)
                {
                    dv.RowFilter = "mst_id='" + i + "'";
                    dt = dv.ToTable();
                    dt.TableName = "point" + i;
                    qry.Tables.Add(dt);
                    dt = new DataTable();
                }
            }
            else if (part == 5)
            {
                // Part 5 has no numbered points; its rows carry mst_id p5, so the filter and the
                // table name use that text.
                dv.RowFilter = "mst_id='" + "p" + part + "'";
                dt = dv.ToTable();
                dt.TableName = "point" + "p" + part;
                qry.Tables.Add(dt);
            }

            // A new DataSet is returned, and ds itself is left unchanged apart from its default
            // view filter.
            return qry;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    /// <summary>
    /// Part 1 data for the session client, with its first table named point1 as the client expects.
    /// </summary>
    private DataSet GetGstr9cPart1Data(int finYear, int part, string codeno)
    {
        DataSet resDs = new DataSet();
        try
        {

            resDs = new GSTR9CComman().GetGstr9cPart1Data_ex(finYear, part, codeno);
            if (resDs.Tables.Count > 0)
                resDs.Tables[0].TableName = "point1";

            return resDs;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    #region Gstr9c Part 6 Certificate
    /// <summary>
    /// Part 6 template: dropdown lists, saved certificate values, addresses and qualifications.
    /// Names are only assigned when at least four tables come back; with fewer, the tables keep the
    /// names the fill produced.
    /// </summary>
    private DataSet Get9cPart6CertificDDLTmplt(int finYear, int part, string codeno, string liable_to_audit, int part_b)
    {
        DataSet resDs = new DataSet();
        try
        {
            resDs = new GSTR9CComman().Get9cPart6CertificDDLTmplt_ex(finYear, part, codeno, liable_to_audit, part_b);

            // The four names map by position, so table order from Get9cPart6CertificDDLTmplt_ex
            // must stay fixed.
            if (resDs.Tables.Count >= 4)
            {
                resDs.Tables[0].TableName = "certificate_all_ddl";
                resDs.Tables[1].TableName = "certificate_maindata";
                resDs.Tables[2].TableName = "certificate_all_address";
                resDs.Tables[3].TableName = "certificate_qualification";
            }

            return resDs;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    /// <summary>
    /// Report variant of the part 6 data used by the Excel export; only the first table is named
    /// and the export reads only that one.
    /// </summary>
    private DataSet Get9cPart6CertificDDLTmplt_Rpt(int finYear, int part, string codeno, string liable_to_audit, int part_b)
    {
        DataSet resDs = new DataSet();
        try
        {
            resDs = new GSTR9CComman().Get9cPart6CertificDDLTmplt_Rpt_ex(finYear, part, codeno, liable_to_audit, part_b);

            if (resDs.Tables.Count > 0)
                resDs.Tables[0].TableName = "certificate_alldata";

            return resDs;
        }
        catch (Exception ex)
        {
            throw ex;
        }

    }
    #endregion Gstr9c Part 6 Certificate

    /// <summary>
    /// Saves one item row of a form part. The request body is a JSON object whose properties become
    /// named procedure arguments beside codeno, GSTIN and query_action save_gstr9c_itmrow.
    /// </summary>
    public void SaveGstr9cItmRow()
    {
        string sJson = string.Empty;
        int finYear = 0;
        string codeno = string.Empty;
        string gstin = string.Empty;
        string rdata1 = "";
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            // Client code and GSTIN come from the request here, not from the session.
            codeno = nvc["codeno"];
            gstin = nvc["gstin"];
            using (var reader = new System.IO.StreamReader(Request.InputStream))
            {
                rdata1 = reader.ReadToEnd();
            }
            JObject objRoles = (JObject)JsonConvert.DeserializeObject(rdata1);
            cfa = new ClsComnFunAll();

            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("codeno", codeno);
            args.Add("GSTIN", gstin);
            args.Add("query_action", "save_gstr9c_itmrow");
            JEnumerable<JToken> js11 = objRoles.Children();
            foreach (JToken itm in js11)
            {
                JProperty itmData = (JProperty)itm;
                // A property whose value is exactly the text #27&; is sent as a database null; any
                // other value is passed as its JToken. A body property named codeno, GSTIN or
                // query_action would make Dictionary.Add throw, ending in a failed status.
                if (itmData.Value.ToString() == "#27&;")
                    args.Add(itmData.Name, DBNull.Value);
                else args.Add(itmData.Name, itmData.Value);
            }

            cfa.ExecNonQry_Comm("usp_gst_gstr9c", DB.ID, finYear, args);

            sJson = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";

        }
        WriteToEnd(sJson);
    }
    public void SaveG9cOthComm()
    {
        string sJson = string.Empty;
        int finyear;
        string codeno;
        int part;
        string gstin;
        string mst_id;
        int id;
        string fieldname;
        string fieldvalue;
        string getfield;
        string retval = string.Empty;

        try
        {
            finyear = Convert.ToInt32(nvc["finyear"]);
            codeno = Session["GstCodeNo"].ToString();
            part = Convert.ToInt32(nvc["part"]);
            gstin = nvc["gstin"];
            mst_id = nvc["mst_id"];
            id = Convert.ToInt32(nvc["id"]);
            fieldname = nvc["fieldname"];
            fieldvalue = nvc["fieldvalue"];
            getfield = nvc["getfield"];

            // Each financial year has its own connection string, so finyear picks which database
            // the write lands in.
            string connetionString = new Function().GetDatabaseString(DB.ID, finyear);

            using (SqlConnection cn = new SqlConnection(connetionString))
            {
                cn.Open();
                using (SqlTransaction tran = cn.BeginTransaction())
                {
                    try
                    {
                        SqlCommand cmd = new SqlCommand("usp_gst_gstr9c", cn, tran);
                        cmd.CommandType = CommandType.StoredProcedure;

                        cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                        cmd.Parameters.Add(new SqlParameter("@GSTIN", gstin));
                        cmd.Parameters.Add(new SqlParameter("@mst_id", mst_id));
                        cmd.Parameters.Add(new SqlParameter("@id", id));
                        cmd.Parameters.Add(new SqlParameter("@part", part));
                        cmd.Parameters.Add(new SqlParameter("@fieldname", fieldname));
                        cmd.Parameters.Add(new SqlParameter("@fieldvalue", fieldvalue));
                        cmd.Parameters.Add(new SqlParameter("@getfield", getfield));
                        cmd.Parameters.Add(new SqlParameter("@query_action", "save_g9c_commoth"));
                        // The output parameter is only added for udin, so the procedure must treat
                        // @retval_str as optional.
                        if (getfield == "udin")
                        {
                            cmd.Parameters.Add(new SqlParameter("@retval_str", SqlDbType.VarChar, 500));
                            cmd.Parameters["@retval_str"].Direction = ParameterDirection.Output;
                        }

                        cmd.ExecuteNonQuery();

                        tran.Commit();
                        // Output values are read from the command after execution; reading before
                        // ExecuteNonQuery would give null.
                        if (getfield == "udin")
                            retval = Convert.ToString(cmd.Parameters["@retval_str"].Value);
                        cn.Close();
                    }
                    catch (Exception ex)
                    {
                        // Any failure undoes the write and is rethrown so the outer catch reports
                        // it as a failed status.
                        tran.Rollback();
                        cn.Close();
                        throw ex;
                    }
                }
            }
            sJson = "{\"status\":\"success\",\"data\":\"" + retval + "\"}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Returns the linked calculated values for one point from usp_gst_gstr9c_linkcal, named
    /// tbl_gstr9clnk_point.
    /// </summary>
    private void GetGstr9CLinkValPoint()
    {
        string sJson = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        string codeno = string.Empty;
        string point = string.Empty;

        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            codeno = nvc["codeno"];
            point = nvc["point"];

            cfa = new ClsComnFunAll();

            object[,] arrParam = new object[3, 2]{{ "codeno", codeno},
                                                  { "point", point},
                                                  { "query_action", "get_linkcaldata9c_point"}};

            ds = cfa.FillDataset_Comm("usp_gst_gstr9c_linkcal", DB.ID, finYear, arrParam);

            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "tbl_gstr9clnk_point";

            JsonSerializerSettings jsSettings = new JsonSerializerSettings();
            jsSettings.Formatting = Formatting.None;
            jsSettings.NullValueHandling = NullValueHandling.Include;
            sJson = JsonConvert.SerializeObject(ds, jsSettings);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Builds an .xls workbook of parts 1 to 6 and keeps its bytes in the session; the response
    /// only names the file and session key, and the client then calls downloadfilegstr9c with both
    /// to fetch the content.
    /// </summary>
    public void ExcelExportGstr9CData()
    {
        DataTable dt = new DataTable();
        DataTable dtgPdf = new DataTable();
        string sJson = string.Empty;
        int finYear = 0;
        string codeno = "";
        string codenoall = "";
        string liable_to_audit = string.Empty;
        int part_b = 0;
        // Part 7 documents are not part of the export.
        int[] arrPart = new int[] { 1, 2, 3, 4, 5, 6 };
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            codeno = nvc["codeno"];
            codenoall = nvc["codenoall"];
            liable_to_audit = nvc["liable_to_audit"];
            part_b = Convert.ToInt32(nvc["part_b"]);
            // The info table uses the session client code while parts 2 to 5 use the request
            // codeno and codenoall.
            dtgPdf = _GetPinfoData_ex(Session["GstCodeNo"].ToString(), finYear);
            DataSet ds = null;
            DataTable dt_;
            foreach (int part in arrPart)
            {
                ds = null;
                if (part == 1)
                    ds = GetGstr9cPart1Data(finYear, part, Session["GstCodeNo"].ToString());
                else if (part == 6)
                    ds = Get9cPart6CertificDDLTmplt_Rpt(finYear, part, Session["GstCodeNo"].ToString(), liable_to_audit, part_b);
                else
                    ds = GetGstr9cDataByPart_Data(finYear, part, codeno, codenoall);

                if (ds.Tables.Count > 0)
                {
                    dt_ = ds.Tables[0];
                    // Merge copies rows and adds any columns dt does not have yet, so the result
                    // holds every part's rows under the union of their columns.
                    dt.Merge(dt_);
                }
            }
            dt.TableName = "gstr9cdata";

            DataSet dsExp = new DataSet();
            dsExp.Tables.Add(dtgPdf);
            dsExp.Tables.Add(dt);

            // ExcelExpGstr9CData receives two tables: tblgInfo (general information) and
            // gstr9cdata (all part rows).
            IWorkbook pckWorkBook = new ClsGSTR9C().ExcelExpGstr9CData(dsExp, finYear);

            Stream stream = new MemoryStream();
            // xlExcel8 is the older binary Excel format, matching the .xls extension in filenm.
            pckWorkBook.SaveAs(stream, XlFileFormat.xlExcel8);
            Byte[] contents = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(contents, 0, (int)stream.Length);
            stream.Close();

            string filenm = "GSTR9C_" + codeno + "_.xls";
            string seessionnm = "gstr9cexclexp";
            // The bytes stay in the session under a fixed key, so a second export in the same
            // session replaces the first.
            Session[seessionnm] = contents;
            sJson = "{\"status\":\"success\",\"data\":{\"filenm\":\"" + filenm + "\",\"seessionnm\":\"" + seessionnm + "\"}}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Sends a byte array stored in the session as base64 text; the client passes the key it got
    /// from ExcelExportGstr9CData. There is no try/catch, so a missing entry ends in an unhandled
    /// error instead of a status JSON.
    /// </summary>
    private void DownloadTempleteFile()
    {

        string filenm = nvc["filenm"];
        string seessionnm = nvc["seessionnm"];
        // The cast requires the session value to be a byte array.
        Byte[] bytes = (Byte[])Session[seessionnm];
        string base64String = Convert.ToBase64String(bytes);

        Response.Clear();
        Response.Write(base64String);
        Response.End();
    }
    #endregion Gstr9C
    #region Part 6 Certificate and Upload Document
    /// <summary>
    /// Saves one field of the part 6 certificate: fieldname says which field, fieldvalue the value,
    /// and add_type which address block it belongs to.
    /// </summary>
    public void SaveG9cP6Certificate()
    {
        string sJson = string.Empty;
        int finyear;
        string codeno;
        int part;
        string liable_to_audit;
        int part_b;
        string fieldname;
        string fieldvalue;
        string add_type;
        try
        {
            finyear = Convert.ToInt32(nvc["finyear"]);
            codeno = Session["GstCodeNo"].ToString();
            part = Convert.ToInt32(nvc["part"]);
            liable_to_audit = nvc["liable_to_audit"];
            part_b = Convert.ToInt32(nvc["part_b"]);
            fieldname = nvc["fieldname"];
            fieldvalue = nvc["fieldvalue"];
            add_type = nvc["add_type"];

            cfa = new ClsComnFunAll();

            object[,] arrParam = new object[8, 2]{{ "codeno", codeno},
                                           { "part", part},
                                           { "liable_to_audit", liable_to_audit},
                                           { "part_b", part_b},
                                           { "fieldname", fieldname},
                                           { "fieldvalue", fieldvalue},
                                           { "add_type", add_type},
                                           { "query_action", "save_g9c_certificate"}};


            cfa.ExecNonQry_Comm("usp_gst_gstr9c", DB.ID, finyear, arrParam);
            sJson = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    public void SaveG9cGrdP6Certificate()
    {
        string sJson = string.Empty;
        int finyear;
        string codeno;
        int part;
        string liable_to_audit;
        int part_b;
        int retval = 0;
        string add_type = string.Empty;

        try
        {
            finyear = Convert.ToInt32(nvc["finyear"]);
            codeno = Session["GstCodeNo"].ToString();
            part = Convert.ToInt32(nvc["part"]);
            liable_to_audit = nvc["liable_to_audit"];
            part_b = Convert.ToInt32(nvc["part_b"]);
            add_type = nvc["add_type"];
            string rdata1 = string.Empty;
            using (var reader = new System.IO.StreamReader(Request.InputStream))
            {
                rdata1 = reader.ReadToEnd();
            }
            JObject objRoles = (JObject)JsonConvert.DeserializeObject(rdata1);

            string connetionString = new Function().GetDatabaseString(DB.ID, finyear);

            using (SqlConnection cn = new SqlConnection(connetionString))
            {
                cn.Open();
                using (SqlTransaction tran = cn.BeginTransaction())
                {
                    try
                    {
                        SqlCommand cmd = new SqlCommand("usp_gst_gstr9c", cn, tran);
                        cmd.CommandType = CommandType.StoredProcedure;

                        cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                        cmd.Parameters.Add(new SqlParameter("@part", part));
                        cmd.Parameters.Add(new SqlParameter("@liable_to_audit", liable_to_audit));
                        cmd.Parameters.Add(new SqlParameter("@part_b", part_b));
                        cmd.Parameters.Add(new SqlParameter("@add_type", add_type));
                        cmd.Parameters.Add(new SqlParameter("@query_action", "save_g9c_grd_certificate"));

                        JEnumerable<JToken> js11 = objRoles.Children();
                        foreach (JToken itm in js11)
                        {
                            JProperty itmData = (JProperty)itm;
                            string paramName = string.Empty;
                            // The JSON property names must match the procedure's parameter names
                            // exactly, for example a property pin_code becomes @pin_code.
                            paramName = "@" + itmData.Name;
                            if (itmData.Value.ToString() == "#27&;")
                                cmd.Parameters.Add(new SqlParameter(paramName, DBNull.Value));
                            else cmd.Parameters.Add(new SqlParameter(paramName, (string)itmData.Value));
                        }

                        // The size 0 is allowed for an Int parameter, whose size is fixed by its
                        // type.
                        cmd.Parameters.Add(new SqlParameter("@retval", SqlDbType.Int, 0));
                        cmd.Parameters["@retval"].Direction = ParameterDirection.Output;

                        cmd.ExecuteNonQuery();

                        tran.Commit();
                        // The unboxing cast needs the procedure to set @retval; a DBNull would
                        // throw even though the transaction is already committed.
                        retval = (int)cmd.Parameters["@retval"].Value;

                        cn.Close();
                    }
                    catch (Exception ex)
                    {
                        tran.Rollback();
                        cn.Close();
                        throw ex;
                    }
                }
            }
            sJson = "{\"status\":\"success\", \"data\":\"" + retval + "\"}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Deletes one certificate grid row identified by autoid, within the given part, part_b and
    /// add_type.
    /// </summary>
    public void DeleteG9cGrdP6Certificate()
    {
        string sJson = string.Empty;
        int finyear;
        string codeno;
        int part;
        string liable_to_audit;
        int part_b;
        int autoid = 0;
        string add_type = string.Empty;
        try
        {
            finyear = Convert.ToInt32(nvc["finyear"]);
            codeno = Session["GstCodeNo"].ToString();
            part = Convert.ToInt32(nvc["part"]);
            liable_to_audit = nvc["liable_to_audit"];
            part_b = Convert.ToInt32(nvc["part_b"]);
            add_type = nvc["add_type"];
            autoid = Convert.ToInt32(nvc["autoid"]);

            cfa = new ClsComnFunAll();

            object[,] arrParam = new object[7, 2]{{ "codeno", codeno},
                                           { "part", part},
                                           { "liable_to_audit", liable_to_audit},
                                           { "part_b", part_b},
                                           { "add_type", add_type},
                                           { "autoid", autoid},
                                           { "query_action", "del_g9c_grd_certificate"}};

            cfa.ExecNonQry_Comm("usp_gst_gstr9c", DB.ID, finyear, arrParam);
            sJson = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }

    /// <summary>
    /// Fills or refreshes the values part 9C can take automatically, through GSTR9CComman, for the
    /// session client and year.
    /// </summary>
    public void InsUpdt_AutoPickVals9C()
    {
        string sJson = string.Empty;
        try
        {
            int FinYear = Convert.ToInt32(nvc["finyear"]);
            string codeno = Session["GstCodeNo"].ToString();
            obj9ccomm.InsUpdt_AutoPickVals9C_ex(FinYear, codeno);
            sJson = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }

    /// <summary>
    /// Copies auditor details from the previous year's database into the current one. Current rows
    /// for this add_type are deleted, each matching previous-year row is inserted again, and name,
    /// audit_typ and bea_mem_no from the first previous-year row with no add_type update the
    /// current rows with no add_type. It returns both current sets as tblconduct and tblaud.
    /// </summary>
    public void GetAudFromPY()
    {
        string sJson = string.Empty;
        try
        {
            int FinYear = Convert.ToInt32(nvc["finyear"]);
            int finYearPy = Convert.ToInt32(nvc["finYearPy"]);
            string codeno = Session["GstCodeNo"].ToString();
            int part = Convert.ToInt32(nvc["part"]);
            string liable_to_audit = nvc["liable_to_audit"];
            int part_b = Convert.ToInt32(nvc["part_b"]);
            string add_type = nvc["add_type"];
            string fillothadddet = nvc["fillothadddet"];

            cfa = new ClsComnFunAll();
            string sqlcmd = "";

            // SQL text is built by concatenation; every string value goes through SqlStr and
            // part_b is an int, so only numbers and quoted literals reach the statement.
            string sqlq = "delete from tbl_gst_gstr9c_certificate where codeno='" + SqlStr(codeno) + "' and part_b=" + part_b.ToString() + " and add_type='" + SqlStr(add_type) + "' and part=6";
            dataConnSQL dc = new dataConnSQL(DB.ID, FinYear);
            // Two connections: dc targets the current year's database and dc_py the previous
            // year's, chosen by finYearPy.
            dataConnSQL dc_py = new dataConnSQL(DB.ID, finYearPy);
            dc.ExecNonQryText(sqlq);
            sqlq = "select * from tbl_gst_gstr9c_certificate where codeno='" + SqlStr(codeno) + "' and part_b=" + part_b.ToString() + " and add_type='" + SqlStr(add_type) + "' and part=6";
            DataSet ds = new DataSet();
            ds = dc_py.FillDataset(sqlq, CommandType.Text);

            // With no previous-year rows the current rows stay deleted and nothing is inserted.
            if (ds.Tables[0].Rows.Count > 0)
            {
                sqlq = "";
                // The insert head is built once and each row's values are appended, for example
                // codeno, 6, part_b, add_type, liable_to_audit, then the eight address fields; one
                // statement runs per row.
                sqlcmd = "insert into tbl_gst_gstr9c_certificate(codeno,part,part_b,add_type,liable_to_audit,bno,fno,building,road,city,district,[state],pin_code)" +
                 "values('" + SqlStr(codeno) + "',6," + part_b.ToString() + ",'" + SqlStr(add_type) + "','" + SqlStr(liable_to_audit) + "',";
                for (int ic = 0; ic < ds.Tables[0].Rows.Count; ic++)
                {
                    sqlq = "'" + SqlStr(ds.Tables[0].Rows[ic]["bno"].ToString()) + "','" +
                             SqlStr(ds.Tables[0].Rows[ic]["fno"].ToString()) + "','" +
                             SqlStr(ds.Tables[0].Rows[ic]["building"].ToString()) + "','" +
                             SqlStr(ds.Tables[0].Rows[ic]["road"].ToString()) + "','" +
                             SqlStr(ds.Tables[0].Rows[ic]["city"].ToString()) + "','" +
                             SqlStr(ds.Tables[0].Rows[ic]["district"].ToString()) + "','" +
                             SqlStr(ds.Tables[0].Rows[ic]["state"].ToString()) + "','" +
                             SqlStr(ds.Tables[0].Rows[ic]["pin_code"].ToString()) + "')";
                    sqlq = sqlcmd + sqlq;
                    dc.ExecNonQryText(sqlq);
                    sqlq = "";
                }
            }
            sqlq = "";
            // Rows with a null or empty add_type hold the auditor's identity instead of an
            // address.
            sqlq = "select * from tbl_gst_gstr9c_certificate where codeno='" + SqlStr(codeno) + "' and part_b=" + part_b.ToString() + " and isnull(add_type,'')='' and part=6";
            ds = dc_py.FillDataset(sqlq, CommandType.Text);
            if (ds.Tables[0].Rows.Count > 0)
            {
                sqlq = "";
                sqlq = "update tbl_gst_gstr9c_certificate set ";
                sqlq = sqlq + " name='" + SqlStr(ds.Tables[0].Rows[0]["name"].ToString()) + "', ";
                sqlq = sqlq + " audit_typ='" + SqlStr(ds.Tables[0].Rows[0]["audit_typ"].ToString()) + "', ";
                sqlq = sqlq + " bea_mem_no='" + SqlStr(ds.Tables[0].Rows[0]["bea_mem_no"].ToString()) + "' ";
                sqlcmd = sqlq;
                // This is an update only; if the current year has no row with an empty add_type,
                // nothing is written.
                sqlq = sqlcmd + " where codeno='" + SqlStr(codeno) + "' and part_b=" + part_b.ToString() + " and isnull(add_type,'')='' and part=6 ";
                dc.ExecNonQryText(sqlq);
            }
            sqlq = "";
            // Both reads come from the current year after the copy, so the client sees what was
            // actually stored.
            sqlq = "select * from tbl_gst_gstr9c_certificate where codeno='" + SqlStr(codeno) + "' and part_b=" + part_b.ToString() + " and add_type='" + SqlStr(add_type) + "' and part=6;";
            ds = dc.FillDataset(sqlq, CommandType.Text);
            sqlq = "";
            sqlq = "select * from tbl_gst_gstr9c_certificate where codeno='" + SqlStr(codeno) + "' and part_b=" + part_b.ToString() + " and isnull(add_type,'')='' and part=6";
            DataSet ds1 = dc.FillDataset(sqlq, CommandType.Text);
            // ds1.Tables[0] is used without a count check; the merge adds it as a second table
            // next to tblconduct.
            if (ds.Tables.Count > 0)
            {
                ds.Tables[0].TableName = "tblconduct";
                ds1.Tables[0].TableName = "tblaud";
                ds.Merge(ds1.Tables[0]);
            }
            sJson = cfa.GetJson_Comm(ds);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }

    /// <summary>
    /// Copies qualification rows of one add_type from the previous year into the current year after
    /// deleting the current ones, then returns the full part 6 template for the current year.
    /// </summary>
    public void GetQLFromPY()
    {
        string sJson = string.Empty;
        try
        {
            int FinYear = Convert.ToInt32(nvc["finyear"]);
            int finYearPy = Convert.ToInt32(nvc["finYearPy"]);
            string codeno = Session["GstCodeNo"].ToString();
            int part = Convert.ToInt32(nvc["part"]);
            string liable_to_audit = nvc["liable_to_audit"];
            int part_b = Convert.ToInt32(nvc["part_b"]);
            string add_type = nvc["add_type"];
            string fillothadddet = nvc["fillothadddet"];

            cfa = new ClsComnFunAll();
            string sqlcmd = "";

            string sqlq = "delete from tbl_gst_gstr9c_certificate where codeno='" + SqlStr(codeno) + "' and part_b=" + part_b.ToString() + " and add_type='" + SqlStr(add_type) + "' and part=6";
            dataConnSQL dc = new dataConnSQL(DB.ID, FinYear);
            dataConnSQL dc_py = new dataConnSQL(DB.ID, finYearPy);
            dc.ExecNonQryText(sqlq);
            sqlq = "select * from tbl_gst_gstr9c_certificate where codeno='" + SqlStr(codeno) + "' and part_b=" + part_b.ToString() + " and add_type='" + SqlStr(add_type) + "' and part=6";
            DataSet ds = new DataSet();
            ds = dc_py.FillDataset(sqlq, CommandType.Text);

            if (ds.Tables[0].Rows.Count > 0)
            {
                sqlq = "";
                sqlcmd = "insert into tbl_gst_gstr9c_certificate(codeno,part,part_b,add_type,liable_to_audit,qual_type,value)" +
                 "values('" + SqlStr(codeno) + "',6," + part_b.ToString() + ",'" + SqlStr(add_type) + "','" + SqlStr(liable_to_audit) + "',";
                for (int ic = 0; ic < ds.Tables[0].Rows.Count; ic++)
                {
                    sqlq = "'" + SqlStr(ds.Tables[0].Rows[ic]["qual_type"].ToString()) + "','" +
                             SqlStr(ds.Tables[0].Rows[ic]["value"].ToString()) + "')";
                    sqlq = sqlcmd + sqlq;
                    dc.ExecNonQryText(sqlq);
                    sqlq = "";
                }
            }
            // Part is fixed at 6 here, whatever part the request sent.
            ds = Get9cPart6CertificDDLTmplt(FinYear, 6, Session["GstCodeNo"].ToString(), liable_to_audit, part_b);
            sJson = cfa.GetJson_Comm(ds);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }

    /// <summary>
    /// Same lookup as GetCertifAddDataByAddType, but reads from the previous year's database chosen
    /// by finYearPy instead of finyear.
    /// </summary>
    public void GetCertifAddDataFromPY()
    {
        string sJson = string.Empty;
        try
        {
            int FinYear = Convert.ToInt32(nvc["finyear"]);
            int finYearPy = Convert.ToInt32(nvc["finYearPy"]);
            string codeno = Session["GstCodeNo"].ToString();
            int part = Convert.ToInt32(nvc["part"]);
            string liable_to_audit = nvc["liable_to_audit"];
            int part_b = Convert.ToInt32(nvc["part_b"]);
            string add_type = nvc["add_type"];
            string fillothadddet = nvc["fillothadddet"];

            cfa = new ClsComnFunAll();

            object[,] args = new object[5, 2]{{ "codeno", codeno},
                                           { "part", part},
                                           { "liable_to_audit", liable_to_audit},
                                           { "part_b", part_b},
                                           { "add_type", add_type}};

            // fillothadddet picks the procedure action: fill_mand_addplace maps to
            // fill_mandtry_addplace, fill_counductby_det to fill_counductby_fromcompubal with
            // extra inputs, and anything else to get_cretiaddbyaddtype.
            if (fillothadddet == "fill_mand_addplace")
            {
                args = cfa.Reset2DArray(args, new object[1, 2]{{ "query_action", "fill_mandtry_addplace"}});
            }
            else if (fillothadddet == "fill_counductby_det")
            {
                string AuditedDate = string.Empty;
                // The audit date is only converted when sent, using the dd/MM/yyyy pattern;
                // otherwise an empty string is passed. ApplicableCA becomes 0 when missing.
                if (!cfa.IsNullOrEmpty_comm(nvc["AuditedDate"]))
                    AuditedDate = cfa.TryConvertToDate(nvc["AuditedDate"], "dd/MM/yyyy");
                object[,] arrParam = new object[3, 2]{  { "query_action", "fill_counductby_fromcompubal" },
						        	                    { "ApplicableCA", Convert.ToInt32(nvc["ApplicableCA"]) },
                                                        { "audit_date", AuditedDate } };
                args = cfa.Reset2DArray(args, arrParam);
            }
            else
                args = cfa.Reset2DArray(args, new object[1, 2]{{ "query_action", "get_cretiaddbyaddtype"}});

            // Only the previous year is queried; nothing is written to the current year by this
            // handler.
            DataSet ds = cfa.FillDataset_Comm("usp_gst_gstr9c", DB.ID, finYearPy, args);

            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "tbl_selectedadd";

            sJson = cfa.GetJson_Comm(ds);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }

    /// <summary>
    /// Returns certificate address or auditor data of one add_type for the current year;
    /// fillothadddet selects the procedure action as in GetCertifAddDataFromPY.
    /// </summary>
    public void GetCertifAddDataByAddType()
    {
        string sJson = string.Empty;
        try
        {
            int FinYear = Convert.ToInt32(nvc["finyear"]);
            string codeno = Session["GstCodeNo"].ToString();
            int part = Convert.ToInt32(nvc["part"]);
            string liable_to_audit = nvc["liable_to_audit"];
            int part_b = Convert.ToInt32(nvc["part_b"]);
            string add_type = nvc["add_type"];
            string fillothadddet = nvc["fillothadddet"];

            cfa = new ClsComnFunAll();

            object[,] args = new object[5, 2]{{ "codeno", codeno},
                                           { "part", part},
                                           { "liable_to_audit", liable_to_audit},
                                           { "part_b", part_b},
                                           { "add_type", add_type}};

            if (fillothadddet == "fill_mand_addplace")
            {
                args = cfa.Reset2DArray(args, new object[1, 2]{{ "query_action", "fill_mandtry_addplace"}});
            }
            else if (fillothadddet == "fill_counductby_det")
            {
                string AuditedDate = string.Empty;
                if (!cfa.IsNullOrEmpty_comm(nvc["AuditedDate"]))
                    AuditedDate = cfa.TryConvertToDate(nvc["AuditedDate"], "dd/MM/yyyy");
                object[,] arrParam = new object[3, 2]{  { "query_action", "fill_counductby_fromcompubal" },
						        	                    { "ApplicableCA", Convert.ToInt32(nvc["ApplicableCA"]) },
                                                        { "audit_date", AuditedDate } };
                args = cfa.Reset2DArray(args, arrParam);
            }
            else
                args = cfa.Reset2DArray(args, new object[1, 2]{{ "query_action", "get_cretiaddbyaddtype"}});

            DataSet ds = cfa.FillDataset_Comm("usp_gst_gstr9c", DB.ID, FinYear, args);

            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "tbl_selectedadd";

            sJson = cfa.GetJson_Comm(ds);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }



    /// <summary>
    /// Reads the auditor who conducted the audit from the balance data for the session client; the
    /// year goes both into the database choice and as a procedure argument.
    /// </summary>
    public void GetSelectedAudtrInfoFromBAL()
    {
        string sJson = string.Empty;
        try
        {
            int FinYear = Convert.ToInt32(nvc["finyear"]);

            cfa = new ClsComnFunAll();

            object[,] arrParam = new object[3, 2]{
                                        { "codeno", Session["GstCodeNo"].ToString()},
                                        { "finyear", FinYear},
                                        { "query_action", "get_counductby_auditorfrombal"}};
            DataSet ds = cfa.FillDataset_Comm("usp_gst_gstr9c", DB.ID, FinYear, arrParam);
            sJson = cfa.GetJson_Comm(ds);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }

    /// <summary>
    /// Returns the auditor information already selected for the session client and year, named
    /// tbl_selectedaudtinfo.
    /// </summary>
    public void GetSelectedAudtrInfo()
    {
        string sJson = string.Empty;
        try
        {
            int FinYear = Convert.ToInt32(nvc["finyear"]);
            string codeno = Session["GstCodeNo"].ToString();
            DataSet ds = obj9ccomm.GetSelectedAudtrInfo_ex(FinYear, codeno);

            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "tbl_selectedaudtinfo";

            cfa = new ClsComnFunAll();

            sJson = cfa.GetJson_Comm(ds);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Part 7 document list for one client and part, named tbl_9cuplddoc_all; also used by
    /// GetGstr9cDataByPart for part 7.
    /// </summary>
    public DataSet Get9CUploadDocAll(int finYear, string codeno, int part)
    {
        DataSet resDs = new DataSet();
        try
        {
            resDs = new GSTR9CComman().Get9CUploadDocAll_ex(finYear, codeno, part);
            if (resDs.Tables.Count > 0)
                resDs.Tables[0].TableName = "tbl_9cuplddoc_all";
        }
        catch (Exception ex)
        {
            throw ex;

        }
        return resDs;
    }
    /// <summary>
    /// Lists the documents of a part as recorded with their portal upload state, under the same
    /// table name as the local list so the client can read both the same way.
    /// </summary>
    public void Get9CGSTNUploadedDocAll()
    {
        DataSet resDs = new DataSet();
        int finYear = 0;
        string codeno = string.Empty;
        int part = 0;
        string sJson = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            codeno = Session["GstCodeNo"].ToString();
            part = Convert.ToInt32(nvc["part"]);

            resDs = new GSTR9CComman().Get9CGSTNUploadedDocAll_ex(finYear, codeno, part);

            if (resDs.Tables.Count > 0)
                resDs.Tables[0].TableName = "tbl_9cuplddoc_all";

            JsonSerializerSettings jsSettings = new JsonSerializerSettings();
            jsSettings.Formatting = Formatting.None;
            jsSettings.NullValueHandling = NullValueHandling.Include;
            sJson = JsonConvert.SerializeObject(resDs, jsSettings);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";

        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Accepts one uploaded file for a document slot: checks extension, size and the count already
    /// stored, records it in the database and then saves it under a generated name. The response is
    /// the slot's updated document list.
    /// </summary>
    public void Upload9CDoc()
    {
        string sJson = string.Empty;
        int finyear;
        string codeno;
        string gstin;
        string filenm = string.Empty;
        string fileextn = string.Empty;
        string docname = string.Empty;
        string mst_id = string.Empty;
        int part;
        DataSet ds = new DataSet();
        try
        {
            finyear = Convert.ToInt32(nvc["finyear"]);
            codeno = Session["GstCodeNo"].ToString();
            docname = nvc["docname"];
            mst_id = nvc["mst_id"];
            part = Convert.ToInt32(nvc["part"]);
            if (Request.Files.Count == 0) throw new Exception("Please select file");
            // The extension is the text after the last dot, for example scan.final.PDF gives PDF;
            // a name with no dot gives the whole name, which then fails the format check.
            string[] list = Request.Files[0].FileName.Split('.');
            if (list.Length > 0)
                fileextn = list[list.Length - 1];

            if (fileextn.ToLower() != "pdf" && fileextn.ToLower() != "jpg" && fileextn.ToLower() != "jpeg")
                throw new Exception("Please select file format in .JPEG or .PDF");

            // Integer division rounds down, so a file of 5.9 MB gives 5 and passes, while 6 MB
            // (6291456 bytes) gives 6 and is rejected.
            long megabytes = Request.Files[0].ContentLength / 1048576;
            if (megabytes > 5) throw new Exception("Please select file maximum size of 5MB");
            // The limit counts documents already recorded for this client, part and mst_id; a
            // third upload is refused once two exist.
            int totuplddoc = Check9CTotUpldDoc(finyear, codeno, mst_id, part);
            if (totuplddoc >= 2) throw new Exception("Maximum 2 files allowed");

            string dir_docupld = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/GSTR9C/uploadfiles");
            if (!System.IO.Directory.Exists(dir_docupld))
                System.IO.Directory.CreateDirectory(dir_docupld);

            // Stored name is docname plus a timestamp, for example doc1 uploaded at 3:04:05 PM on
            // 7 March 2024 becomes doc107032024030405PM.pdf; the 12-hour clock needs the AM/PM
            // suffix to keep names apart.
            string suffix = docname + DateTime.Now.ToString("ddMMyyyyhhmmsstt") + "." + fileextn;
            // Resolving the path before the database call means a docname that escapes the upload
            // folder throws before anything is recorded.
            string saveLocation = PathInFolder(dir_docupld, suffix);

            // The database row is written first and the file saved afterwards.
            ds = SaveG9cUploadFile(finyear, codeno, mst_id, part, suffix);
            Request.Files[0].SaveAs(saveLocation);

            JsonSerializerSettings jsSettings = new JsonSerializerSettings();
            jsSettings.Formatting = Formatting.None;
            jsSettings.NullValueHandling = NullValueHandling.Include;
            sJson = JsonConvert.SerializeObject(ds, jsSettings);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Returns how many documents are recorded for the client, part and mst_id, read as a scalar; a
    /// null result converts to 0.
    /// </summary>
    public int Check9CTotUpldDoc(int finYear, string codeno, string mst_id, int part)
    {
        int retval = 0;
        try
        {
            cfa = new ClsComnFunAll();

            object[,] arrParam = new object[4, 2]{{ "codeno", codeno},
                                           { "part", part},
                                           { "mst_id", mst_id},
                                           { "query_action", "get_9cupldcount"}};


            // The scalar comes back as a string and is converted to int below.
            string retVal = cfa.ExecSclrQry_Comm("usp_gst_gstr9c",  DB.ID, finYear, arrParam);

            retval = Convert.ToInt32(retVal);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return retval;
    }
    /// <summary>
    /// Inserts or updates the record of an uploaded file and returns the slot's document list named
    /// tbl_9cuplddoc.
    /// </summary>
    public DataSet SaveG9cUploadFile(int finYear, string codeno, string mst_id, int part, string filenm)
    {
        DataSet resDs = new DataSet();
        try
        {
            cfa = new ClsComnFunAll();

            object[,] arrParam = new object[5, 2]{{ "codeno", codeno},
                                           { "part", part},
                                           { "mst_id", mst_id},
                                           { "doc_name", filenm},
                                           { "query_action", "ins_upd_get_9cupldfile"}};


            resDs = cfa.FillDataset_Comm("usp_gst_gstr9c",  DB.ID, finYear, arrParam);

            if (resDs.Tables.Count > 0)
                resDs.Tables[0].TableName = "tbl_9cuplddoc";
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return resDs;
    }

    /// <summary>
    /// Removes a document record and, if the database listed it for this client and part, its file
    /// from the upload folder. The response is the updated document list.
    /// </summary>
    public void Del9CUpldDoc()
    {
        string sJson = string.Empty;
        int finyear;
        string codeno;
        string mst_id;
        int part;
        int doc_id;
        string doc_name;
        DataSet ds = new DataSet();
        try
        {
            finyear = Convert.ToInt32(nvc["finyear"]);
            codeno = Session["GstCodeNo"].ToString();
            mst_id = nvc["mst_id"];
            part = Convert.ToInt32(nvc["part"]);
            doc_id = Convert.ToInt32(nvc["doc_id"]);
            doc_name = nvc["doc_name"];

            string dir_docupld = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/GSTR9C/uploadfiles");
            // The path is resolved up front so a name outside the upload folder throws before the
            // database is touched.
            string saveLocation = PathInFolder(dir_docupld, doc_name);
            // Checked before the procedure runs, so it sees the document list as it was before
            // this request changed it.
            bool ownDoc = IsOwnUploadDoc(finyear, codeno, part, doc_name);

            cfa = new ClsComnFunAll();

            object[,] arrParam = new object[5, 2]{{ "codeno", codeno},
                                           { "part", part},
                                           { "mst_id", mst_id},
                                           { "doc_id", doc_id},
                                           { "query_action", "del_get_9cuplddoc"}};


            ds = cfa.FillDataset_Comm("usp_gst_gstr9c",  DB.ID, finyear, arrParam);

            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "tbl_9cuplddoc";

            // Files that were never recorded for this client, or are already gone, are left alone
            // and the request still succeeds.
            if (ownDoc && File.Exists(saveLocation))
            {
                // Clearing the attributes lets File.Delete remove a read-only file, which it would
                // otherwise refuse.
                System.IO.File.SetAttributes(saveLocation, System.IO.FileAttributes.Normal);
                System.IO.File.Delete(saveLocation);
            }
            JsonSerializerSettings jsSettings = new JsonSerializerSettings();
            jsSettings.Formatting = Formatting.None;
            jsSettings.NullValueHandling = NullValueHandling.Include;
            sJson = JsonConvert.SerializeObject(ds, jsSettings);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    //----------------Part 6 Certificate and Upload Document-------------------//
    public string setformating_gstr9C_new(JObject json9c)
    {
        string str = "";
        str = JsonConvert.SerializeObject(json9c, Formatting.None);
        // Whole-number zeros written as 0.0 are shortened, for example {"a":0.0,"b":0.0} becomes
        // {"a":0,"b":0}; only values followed by a comma or closing brace change.
        str = str.Replace(":0.0,", ":0,");
        str = str.Replace(":0.0}", ":0}");
        return str;
    }
    /// <summary>
    /// Overload with an empty flag, which takes the non-upload path of the generator.
    /// </summary>
    public void Genrate9CSaveJson_new()
    {
        Genrate9CSaveJson_new("");
    }
    /// <summary>
    /// Builds the filing JSON for years from 2020 through GetSaveJson9C_new. If validation rows
    /// come back they are returned as status invalidate; otherwise empty audited tables are dropped
    /// and the JSON is stored or returned according to isforupload, genjsonfor and actbtn.
    /// </summary>
    public void Genrate9CSaveJson_new(string isforupload)
    {
        string sJson = string.Empty;
        int finYear = 0;
        string codeno = string.Empty;
        string gstin = string.Empty;
        // Each listed table is kept only if its serialized value contains the text desc, which
        // this code treats as a table with entries.
        string[] removejson_tblarry = { "table6", "table8", "table10", "table13", "table15" };
        object[] retVal = null;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            codeno = Session["GstCodeNo"].ToString();
            gstin = nvc["gstin"];

            GSTRJson_Save9C_New.Save9CJson_new save9cjson = new GSTR9CComman().GetSaveJson9C_new(codeno, finYear, gstin, ref retVal);

            JsonSerializerSettings jsSettings = new JsonSerializerSettings();
            jsSettings.Formatting = Formatting.None;
            jsSettings.NullValueHandling = NullValueHandling.Include;

            // retVal is filled by GetSaveJson9C_new; slot 2 holds validation failures, and any row
            // there stops generation.
            DataTable dt = (DataTable)retVal[2];
            if (dt != null && dt.Rows.Count > 0)
            {
                sJson = JsonConvert.SerializeObject(dt, jsSettings);
                sJson = "{\"status\":\"invalidate\",\"data\":" + sJson + "}";
            }
            else if (isforupload == "1")
            {
                string str0 = JsonConvert.SerializeObject(save9cjson, jsSettings);
                JObject jObject = (JObject)JsonConvert.DeserializeObject(str0);
                var objInv = (JObject)jObject.Property("gstr9cdata").Value;
                var objAuditedData = (JObject)objInv.Property("audited_data").Value;
                // The same pruning runs in every generator, so the session JSON never carries
                // these tables without rows.
                foreach (string key in removejson_tblarry)
                {
                    var tblval = Convert.ToString(objAuditedData.Property(key).Value);
                    if (!tblval.Contains("desc"))
                    {
                        objAuditedData.Property(key).Remove();
                    }
                }
                // For offline files actbtn decides the outcome: 3 or 7 keep the JSON in the
                // session for Download9Cfile, 2 returns it with the part's document list, and 5
                // puts it in Session["DocContent"]. Any other actbtn leaves sJson empty, so an
                // empty body is sent.
                if (nvc["genjsonfor"] == "offline")
                {
                    str0 = JsonConvert.SerializeObject(jObject, jsSettings);
                    str0 = setformating_gstr9C_new(jObject);


                    // nvc["actbtn"].ToString() throws when actbtn is missing, which ends as a
                    // failed status.
                    if (nvc["actbtn"].ToString() == "3" || nvc["actbtn"].ToString() == "7")
                    {
                        Session["g9cfiledownlsess"] = str0;
                        sJson = "{\"status\":\"success\"}";

                    }
                    else
                        if (nvc["actbtn"].ToString() == "2")
                    {
                        // The document list is taken from the requested part, not fixed to part 7.
                        string sDocData = Get9CDocUpldForChrome(Convert.ToInt32(nvc["finyear"]), Session["GstCodeNo"].ToString(), Convert.ToInt32(nvc["part"]));
                        sJson = "{\"status\":\"success\", \"data\": " + str0 + ",\"filinfo\":" + sDocData + "}";
                    }
                    else if (nvc["actbtn"].ToString() == "5")
                    {
                        Session["DocContent"] = str0;
                        sJson = "{\"status\":\"success\"}";

                    }
                }
                // For api only, the JSON is also written to a temp file whose path goes into
                // Session["DocContent9c"]; api_json skips the file. Both keep the JSON in the
                // session and answer success.
                if (nvc["genjsonfor"] == "api" || nvc["genjsonfor"] == "api_json")
                {
                    str0 = JsonConvert.SerializeObject(jObject, jsSettings);
                    str0 = setformating_gstr9C_new(jObject);
                    if (nvc["genjsonfor"] == "api")
                    {
                        // GetTempFileName creates a new empty file each call; the path is what
                        // later steps read from the session.
                        string fileloc = System.IO.Path.GetTempFileName();
                        File.WriteAllText(fileloc, str0);
                        Session["DocContent9c"] = fileloc;
                    }
                    Session["g9cfiledownlsess"] = str0;
                    sJson = "{\"status\":\"success\"}";
                }
            }
            else
            {
                // Non-upload path: the pruned JSON goes into both session keys and is also sent
                // back as the whole body, without a status wrapper.
                string str0 = JsonConvert.SerializeObject(save9cjson, jsSettings);
                JObject jObject = (JObject)JsonConvert.DeserializeObject(str0);
                var objInv = (JObject)jObject.Property("gstr9cdata").Value;
                var objAuditedData = (JObject)objInv.Property("audited_data").Value;
                foreach (string key in removejson_tblarry)
                {
                    var tblval = Convert.ToString(objAuditedData.Property(key).Value);
                    if (!tblval.Contains("desc"))
                    {
                        objAuditedData.Property(key).Remove();
                    }
                }
                str0 = JsonConvert.SerializeObject(jObject, jsSettings);
                str0 = setformating_gstr9C_new(jObject);
                Session["g9cfiledownlsess"] = str0;
                Session["DocContent"] = str0;
                sJson = str0;
            }
        }
        catch (Exception ex)
        {
            sJson = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Entry for generating the filing JSON. Years from 2020 are handed to Genrate9CSaveJson_new;
    /// earlier years use GetSaveJson9C, prune empty tables, remove audited_sign, keep only the
    /// certificate text for the audit case that applies, and return the JSON.
    /// </summary>
    public void Genrate9CSaveJson()
    {
        string sJson = string.Empty;
        int finYear = 0;
        string codeno = string.Empty;
        string gstin = string.Empty;
        string[] removejson_tblarry = { "table6", "table8", "table10", "table13", "table15" };
        object[] retVal = null;
        string solver = "";
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            codeno = Session["GstCodeNo"].ToString();
            gstin = nvc["gstin"];

            // The new generator answers the request itself; return stops this method from writing
            // a second response.
            if (finYear >= 2020)
            {
                solver = "";
                if (nvc["genjsonfor"] == "api")
                    solver = "1";

                Genrate9CSaveJson_new(solver);
                return;
            }

            // retVal comes back with three slots: [0] and [1] choose certificate sections below
            // and [2] is the validation table.
            Save9CJson save9cjson = new GSTR9CComman().GetSaveJson9C(codeno, finYear, gstin, out retVal);

            JsonSerializerSettings jsSettings = new JsonSerializerSettings();
            jsSettings.Formatting = Formatting.None;
            jsSettings.NullValueHandling = NullValueHandling.Include;

            // Validation rows come back as status invalidate, and the session keeps whatever it
            // held before.
            DataTable dt = (DataTable)retVal[2];
            if (dt != null && dt.Rows.Count > 0)
            {
                sJson = JsonConvert.SerializeObject(dt, jsSettings);
                sJson = "{\"status\":\"invalidate\",\"data\":" + sJson + "}";
            }
            else
            {
                string str0 = JsonConvert.SerializeObject(save9cjson, jsSettings);
                JObject jObject = (JObject)JsonConvert.DeserializeObject(str0);
                var objInv = (JObject)jObject.Property("gstr9cdata").Value;
                var objCert = (JObject)objInv.Property("certificate").Value;
                var objCertDate = (JObject)objCert.Property("cert_data").Value;
                var objCertText = (JObject)objCert.Property("cert_text").Value;
                var objAuditedData = (JObject)objInv.Property("audited_data").Value;
                foreach (string key in removejson_tblarry)
                {
                    var tblval = Convert.ToString(objAuditedData.Property(key).Value);
                    if (!tblval.Contains("desc"))
                    {
                        objAuditedData.Property(key).Remove();
                    }
                }
                // The signature is added later by Gen9CSaveJsonWithAuditedSign, so the unsigned
                // JSON must not carry it.
                objInv.Property("audited_sign").Remove();
                // retVal[0] equal to 1 keeps part B1 text and drops B2; any other value keeps B2
                // and drops B1, so only one certificate variant is sent.
                if (Convert.ToInt16(retVal[0]) == 1)
                {
                    objCertDate.Property("cert_textpartb2").Remove();
                    objCertText.Property("cert_text_partb2").Remove();

                    // With retVal[1] equal to 0 the additional address of part B1 loses its
                    // pin_code and state fields.
                    if (Convert.ToInt16(retVal[1]) == 0)
                    {
                        var objDate = (JObject)objCertDate.Property("cert_textpartb1").Value;
                        var objTable = (JObject)objDate.Property("add_addr").Value;

                        objTable.Property("pin_code").Remove();
                        objTable.Property("state").Remove();
                    }
                }
                else
                {
                    objCertDate.Property("cert_textpartb1").Remove();
                    objCertText.Property("cert_text_partb1").Remove();
                }

                // Table 14's itc_avail is rewritten as a plain integer 0 when its value converts
                // to zero, so it is not sent as a decimal zero.
                var obj1 = (JObject)objAuditedData.Property("table14").Value;
                var obj2 = (JObject)obj1.Property("itc_claim").Value;

                double itc_avail = new ClsComnFunAll().TryConvertToDouble(obj2.Property("itc_avail").Value);
                if (itc_avail == 0)
                    obj2.Property("itc_avail").Value = 0;

                str0 = JsonConvert.SerializeObject(jObject, jsSettings);
                Session["g9cfiledownlsess"] = str0;
                // Stored for Download9Cfile and later steps, and also sent back as the raw body.
                sJson = str0;
            }
        }
        catch (Exception ex)
        {
            sJson = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Returns the SHA256 value computed by GSTR9CComman over the raw request body, wrapped in a
    /// status JSON.
    /// </summary>
    public void HashGenrate9CSaveJson()
    {
        string sJson = string.Empty;
        try
        {
            #region Get Post Data
            string contenttoSave = string.Empty;
            using (var reader = new System.IO.StreamReader(Request.InputStream))
            {
                contenttoSave = reader.ReadToEnd();
            }
            #endregion Get Post Data

            string encry_payload = new GSTR9CComman().SHA256(contenttoSave);
            sJson = "{\"status\":\"success\", \"data\":\"" + encry_payload + "\"}";

        }
        catch (Exception ex)
        {
            sJson = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Adds the auditor's signature, posted as the request body, to the stored JSON. Years from
    /// 2020 go to Genrate9CSaveJson_new with the upload flag instead. For earlier years the offline
    /// path signs the session JSON, and the api paths sign the certificate JSON that
    /// SetFor9cHashGenInTmp stored, so that step must run first.
    /// </summary>
    public void Gen9CSaveJsonWithAuditedSign()
    {
        string sJson = string.Empty;
        string sContent = string.Empty;
        int finYear = 0;
        // This conversion sits outside the try block, so a bad finyear is not turned into a status
        // JSON.
        finYear = Convert.ToInt32(nvc["finyear"]);

        if (finYear >= 2020)
        {
            Genrate9CSaveJson_new("1");
            return;
        }
        try
        {
            #region Get GET Data
            // Needs a JSON already placed in the session by a generator or by
            // SetSortedJSONInSession.
            string saleJsnstr = Session["g9cfiledownlsess"].ToString();
            #endregion Get GET Data

            #region Get Post Data
            string contenttoSave = string.Empty;
            using (var reader = new System.IO.StreamReader(Request.InputStream))
            {
                contenttoSave = reader.ReadToEnd();
            }
            #endregion Get Post Data
            JsonSerializerSettings jsSettings = new JsonSerializerSettings();
            jsSettings.Formatting = Formatting.None;
            jsSettings.NullValueHandling = NullValueHandling.Include;

            JObject jObject = (JObject)JsonConvert.DeserializeObject(saleJsnstr);
            var objInv = (JObject)jObject.Property("gstr9cdata").Value;
            var objAuditedData = (JObject)objInv.Property("audited_data").Value;

            if (nvc["genjsonfor"] == "offline")
            {
                // The offline file carries no dcupdtls; the signature is added as a string under
                // gstr9cdata.
                jObject.Property("dcupdtls").Remove();
                objInv.Add("audited_sign", contenttoSave);
                sContent = JsonConvert.SerializeObject(jObject, jsSettings);
                if (nvc["actbtn"].ToString() == "3" || nvc["actbtn"].ToString() == "7")
                {
                    Session["g9cfiledownlsess"] = sContent;
                    sJson = "{\"status\":\"success\"}";
                }
                else
                if (nvc["actbtn"].ToString() == "2")
                {
                    string sDocData = Get9CDocUpldForChrome(Convert.ToInt32(nvc["finyear"]), Session["GstCodeNo"].ToString(), Convert.ToInt32(nvc["part"]));
                    sJson = "{\"status\":\"success\", \"data\": " + sContent + ",\"filinfo\":" + sDocData + "}";
                }
                else if (nvc["actbtn"].ToString() == "5")
                {
                    Session["DocContent"] = sContent;
                    sJson = "{\"status\":\"success\"}";

                }
            }

            if (nvc["genjsonfor"] == "api" || nvc["genjsonfor"] == "api_json")
            {
                // The certificate JSON was saved without dcupdtls, so it is taken here from the
                // session JSON and added back before saving.
                string sContentor1 = Session["g9cjson_gstr9c_cert"].ToString();
                JObject jObject1 = (JObject)JsonConvert.DeserializeObject(sContentor1);
                var objInv1 = (JObject)jObject1.Property("gstr9cdata").Value;
                var objAuditedData1 = (JObject)objInv1.Property("audited_data").Value;
                objInv1.Add("audited_sign", contenttoSave);
                // The cast needs dcupdtls to be present in the session JSON.
                var dcupdtls = (JObject)jObject.Property("dcupdtls").Value;
                jObject1.Add("dcupdtls", dcupdtls);
                sContent = JsonConvert.SerializeObject(jObject1, jsSettings);
                if (nvc["genjsonfor"] == "api")
                {
                    string fileloc = System.IO.Path.GetTempFileName();
                    File.WriteAllText(fileloc, sContent);
                    Session["DocContent9c"] = fileloc;
                }
                Session["g9cfiledownlsess"] = sContent;
                sJson = "{\"status\":\"success\"}";
            }
        }
        catch (Exception ex)
        {
            // Errors here use the key msg instead of data, so clients must read a different field
            // for this action.
            sJson = "{ \"status\":\"failed\", \"msg\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Accepts a JSON posted by the client, drops the empty audited tables as the generators do,
    /// and stores it as the session filing JSON. The answer is plain text: success or the error
    /// message.
    /// </summary>
    public void SetSortedJSONInSession()
    {
        string sJson = string.Empty;
        try
        {
            #region Get Post Data
            string contenttoSave = string.Empty;
            using (var reader = new System.IO.StreamReader(Request.InputStream))
            {
                contenttoSave = reader.ReadToEnd();
            }
            #endregion Get Post Data

            JObject jObject = (JObject)JsonConvert.DeserializeObject(contenttoSave);
            var objInv = (JObject)jObject.Property("gstr9cdata").Value;
            var objAuditedData = (JObject)objInv.Property("audited_data").Value;
            string[] removejson_tblarry = { "table6", "table8", "table10", "table13", "table15" };
            foreach (string key in removejson_tblarry)
            {
                var tblval = Convert.ToString(objAuditedData.Property(key).Value);
                if (!tblval.Contains("desc"))
                {
                    objAuditedData.Property(key).Remove();
                }
            }

            // Serialized with default settings, so later steps read this JSON in the same shape
            // the client sent, minus the pruned tables.
            Session["g9cfiledownlsess"] = JsonConvert.SerializeObject(jObject);

            // Not a JSON response, unlike most handlers.
            sJson = "success";
        }
        catch (Exception ex)
        {
            sJson = ex.Message;

        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Runs the resettbl14_q1q2q3 action for the client code given in the request; the scalar
    /// result is ignored and only success or failure is returned.
    /// </summary>
    public void ResetTbl14Q1Q2Q3()
    {
        int finYear = 0;
        string codeno = string.Empty;
        string sJson = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            codeno = nvc["codeno"];

            cfa = new ClsComnFunAll();

            object[,] arrParam = new object[2, 2]{{ "codeno", codeno},
                                        { "query_action", "resettbl14_q1q2q3"}};

            cfa.ExecSclrQry_Comm("usp_gst_gstr9c", DB.ID, finYear, arrParam);

            sJson = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            sJson = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Sends the session filing JSON as a file download named by the filenm request value; a
    /// missing session value sends an empty file because Convert.ToString of null gives an empty
    /// string.
    /// </summary>
    private void Download9Cfile()
    {
        string fileName = nvc["filenm"];
        string stifData = Convert.ToString(Session["g9cfiledownlsess"]);

        Response.Clear();
        Response.ContentType = "application/octet-stream";
        // The name is placed inside quotes in the header as received.
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
        Response.Flush();
        Response.Write(stifData);
        Response.End();
    }
    /// <summary>
    /// Binary variant of the download that expects the session entry to hold a byte array.
    /// </summary>
    private void Download9Cfile_Binary()
    {
        string fileName = nvc["filenm"];
        Byte[] bytes = (Byte[])Session["g9cfiledownlsess"];

        Response.Clear();
        Response.ContentType = "application/octet-stream";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
        Response.Flush();
        Response.BinaryWrite(bytes);
        Response.End();
    }
    /// <summary>
    /// Reads a recorded part 7 file, wraps it as JSON with content type, base64 data and name, and
    /// saves that JSON to a temp file whose path goes into Session["DocContent9c"].
    /// </summary>
    private void Upload9CDocAPI()
    {
        string sJson = string.Empty;
        string filenm = string.Empty;
        string fileextn = string.Empty;
        string content_type = string.Empty;

        try
        {
            filenm = nvc["filenm"];
            //Read File
            string dir_docupld = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/GSTR9C/uploadfiles");
            // Path resolution runs before the ownership check, so a name outside the folder fails
            // here with the same message.
            string saveLocation = PathInFolder(dir_docupld, filenm);
            // Only names the database lists for this client, year and part are read.
            if (!IsOwnUploadDoc(Convert.ToInt32(nvc["finyear"]), Session["GstCodeNo"].ToString(), Convert.ToInt32(nvc["part"]), filenm))
                throw new Exception("Invalid file name");

            Byte[] bytes = File.ReadAllBytes(saveLocation);
            string base64String = Convert.ToBase64String(bytes);

            string[] list = filenm.Split('.');
            if (list.Length > 0)
                fileextn = list[list.Length - 1].ToLower();
            // Content type comes from the extension: pdf gives application/pdf, jpg or jpeg gives
            // image/jpeg, for example scan.JPG becomes image/jpeg.
            if (fileextn == "pdf")
                content_type = "application/pdf";
            else
            {
                if (fileextn == "jpg")
                    fileextn = "jpeg";
                content_type = "image/" + fileextn;
            }


            // The doc_nam key holds the stored file name.
            sJson = "{\"ct\": \"" + content_type +
                         "\",\"data\": \"" + base64String +
                         "\",\"doc_nam\": \"" + filenm + "\"}";
            // The base64 content is kept in a temp file and only the path goes into the session.
            string fileloc = System.IO.Path.GetTempFileName();
            File.WriteAllText(fileloc, sJson);
            Session["DocContent9c"] = fileloc;

            sJson = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            sJson = "{ \"status\":\"failed\", \"msg\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }

    /// <summary>
    /// Records the document id returned by the portal against the local document identified by
    /// doc_id, mst_id and part.
    /// </summary>
    public void UpdtDocidOfGSTN()
    {
        string sJson = string.Empty;
        int finyear;
        string codeno;
        string mst_id;
        int part;
        int doc_id;
        string doc_id_gstn;
        try
        {
            finyear = Convert.ToInt32(nvc["finyear"]);
            codeno = Session["GstCodeNo"].ToString();
            mst_id = nvc["mst_id"];
            part = Convert.ToInt32(nvc["part"]);
            doc_id = Convert.ToInt32(nvc["doc_id"]);
            doc_id_gstn = nvc["doc_id_gstn"];


            cfa = new ClsComnFunAll();

            object[,] arrParam = new object[6, 2]{{ "codeno", codeno},
                                           { "mst_id", mst_id},
                                           { "part", part},
                                           { "doc_id", doc_id},
                                           { "doc_id_gstn", doc_id_gstn},
                                           { "query_action", "upd_docidgstn"}};


            cfa.ExecNonQry_Comm("usp_gst_gstr9c", DB.ID, finyear, arrParam);
            sJson = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Takes the certificate object from the session filing JSON, removes its cert_text, adds
    /// gstin, fp and isauditor from the request, and writes just that object to a temp file whose
    /// path goes into Session["DocContent9c"]. Answers with plain text.
    /// </summary>
    public void Set9cCertificatInTmp()
    {
        string sJson = string.Empty;
        try
        {
            string sContent = Session["g9cfiledownlsess"].ToString();

            JsonSerializerSettings jsSettings = new JsonSerializerSettings();
            jsSettings.Formatting = Formatting.None;
            jsSettings.NullValueHandling = NullValueHandling.Include;

            JObject jObject = (JObject)JsonConvert.DeserializeObject(sContent);
            var objInv = (JObject)jObject.Property("gstr9cdata").Value;
            var objCert = (JObject)objInv.Property("certificate").Value;
            // The session JSON itself is not changed; only this parsed copy loses cert_text.
            objCert.Property("cert_text").Remove();
            objCert.Add("gstin", nvc["gstin"]);
            objCert.Add("fp", nvc["fp"]);
            objCert.Add("isauditor", nvc["isauditor"]);

            // Only the certificate object is written, not the whole filing JSON.
            string savedFileContents = JsonConvert.SerializeObject(objCert, jsSettings);

            string fileloc = System.IO.Path.GetTempFileName();
            File.WriteAllText(fileloc, savedFileContents);
            Session["DocContent9c"] = fileloc;

            sJson = "success";
        }
        catch (Exception ex)
        {
            sJson = ex.Message;
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Builds the certificate JSON for the api: the session filing JSON without dcupdtls, with
    /// cert_text replaced by the one in the posted body. It is stored in
    /// Session["g9cjson_gstr9c_cert"], which Gen9CSaveJsonWithAuditedSign reads, and in a temp file
    /// for Session["DocContent9c"].
    /// </summary>
    public void SetFor9cHashGenInTmp()
    {
        string sJson = string.Empty;
        try
        {

            string sContent = Session["g9cfiledownlsess"].ToString();

            #region Get Post Data
            string contenttoSave = string.Empty;
            using (var reader = new System.IO.StreamReader(Request.InputStream))
            {
                contenttoSave = reader.ReadToEnd();
            }
            #endregion Get Post Data

            JsonSerializerSettings jsSettings = new JsonSerializerSettings();
            jsSettings.Formatting = Formatting.None;
            jsSettings.NullValueHandling = NullValueHandling.Include;

            JObject jObject = (JObject)JsonConvert.DeserializeObject(sContent);
            var objInv = (JObject)jObject.Property("gstr9cdata").Value;
            // Removed here and restored from the session JSON later when the signature is added.
            jObject.Property("dcupdtls").Remove();
            var objCert = (JObject)objInv.Property("certificate").Value;

            JObject rdataCert = (JObject)JsonConvert.DeserializeObject(contenttoSave);
            var objCertCT = (JObject)rdataCert.Property("cert_text").Value;
            // Removing first lets Add reuse the name; adding a duplicate property to a JObject
            // throws.
            objCert.Property("cert_text").Remove();
            objCert.Add("cert_text", objCertCT);
            string jsonForApi = JsonConvert.SerializeObject(jObject, jsSettings);

            // The session copy of g9cfiledownlsess is untouched, so it still holds dcupdtls for
            // the later signing step.
            Session["g9cjson_gstr9c_cert"] = jsonForApi; 	//this json is used for the api, including the certificate

            string fileloc = System.IO.Path.GetTempFileName();
            File.WriteAllText(fileloc, jsonForApi);
            Session["DocContent9c"] = fileloc;

            sJson = "success";
        }
        catch (Exception ex)
        {
            sJson = ex.Message;

        }
        WriteToEnd(sJson);
    }
    #region Community
    /// <summary>
    /// Returns the part's document list under filinfo.
    /// </summary>
    private void Get9CUploadDoc()
    {
        string sJson = "";
        try
        {
            string sDocData = Get9CDocUpldForChrome(Convert.ToInt32(nvc["finyear"]), Session["GstCodeNo"].ToString(), Convert.ToInt32(nvc["part"]));
            sJson = "{\"status\":\"success\", \"filinfo\":" + sDocData + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"msg\":" + ex.Message.ToString() + "}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Serializes only the first table of the document list as a JSON array; used to attach filinfo
    /// to generator and document responses.
    /// </summary>
    public string Get9CDocUpldForChrome(int finYear, string codeno, int part)
    {
        DataSet resDs = new DataSet();
        string sJson = string.Empty;
        try
        {
            resDs = new GSTR9CComman().Get9CUploadDocAll_ex(finYear, codeno, part);

            JsonSerializerSettings jsSettings = new JsonSerializerSettings();
            jsSettings.Formatting = Formatting.None;
            jsSettings.NullValueHandling = NullValueHandling.Include;
            // An empty result set with no tables makes Tables[0] throw, which the caller reports.
            sJson = JsonConvert.SerializeObject(resDs.Tables[0], jsSettings);

            return sJson;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    /// <summary>
    /// Prepares session values for the common return-filing form and redirects there, telling it to
    /// come back to the GSTR9C page on exit.
    /// </summary>
    public void RedirectToFilingEntry()
    {
        int finYear = Convert.ToInt32(nvc["finyear"]);
        Session["CodeNo"] = Session["GstCodeNo"].ToString();
        Session["SoftwareId"] = "16";
        // Financial year text is the year and the next, for example 2021 gives 2021-2022.
        Session["FinancialYear"] = finYear + "-" + (Convert.ToInt32(finYear) + 1).ToString();
        Session["FormNo"] = "GSTR9C";
        // Response.Redirect ends the response by default, so nothing after it runs; there is no
        // try/catch here.
        Response.Redirect("~/master/OfficeAssistance/ReturnFilingForm.aspx?ExitForm=~/BrineVik/GSTR9C/frmGstr9C.htm");
    }
    /// <summary>
    /// Imports a GSTR-9C summary JSON posted as the body: it is turned into tables, inserted for
    /// the session client, and the import time is recorded as a remark.
    /// </summary>
    public void Read9CSummjson()
    {
        string sJson = string.Empty;
        int finYear = 0;
        string codeno = string.Empty;
        DataSet ds = new DataSet();
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            codeno = Session["GstCodeNo"].ToString();
            string jsonSummry = "";

            using (var reader = new System.IO.StreamReader(Request.InputStream))
            {
                jsonSummry = reader.ReadToEnd();
            }
            string file_type = "G";
            // The body must match the shape of Save9CJson; file type G is passed to both
            // conversion and insert.
            Save9CJson myDeserializedObjList = JsonConvert.DeserializeObject<Save9CJson>(jsonSummry);
            ds = obj9ccomm.Conv9CSummJsonToTable(codeno, finYear, myDeserializedObjList, file_type);

            // json names the data source for the insert.
            obj9ccomm.Insert9CdataInTables("json", ds, finYear, codeno, file_type);

            DateTime dt_now = DateTime.Now;
            string str_now = dt_now.ToString("dd-MMM-yyyy hh:mm:ss tt");

            // The remark is the current time as text, for example 07-Mar-2024 03:04:05 PM; this
            // procedure takes the key action, not query_action.
            object[,] arrParam = new object[6, 2]{{ "codeno", codeno},
                                           { "period", 0},
                                           { "mst_id", "9c_getdate"},
                                           { "suppy_type", "gstr9c"},
                                           { "remark", str_now},
                                           { "action", "ins_upt_3busrremark"}};

            obj9ccomm.ExecNonQry_Comm("usp_gst_del3Bdata_othcomm", DB.ID, finYear, arrParam);

            sJson = "{\"status\":\"success\"}";

        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Sets whether the part's documents are picked from the master data, through
    /// UpdDocUpldPckFrmMstr_ex.
    /// </summary>
    public void UpdDocUpldPckFrmMstr()
    {
        string sJson = string.Empty;
        DataSet ds = new DataSet();

        try
        {
            int finYear = Convert.ToInt32(nvc["finyear"]);
            int part = Convert.ToInt32(nvc["part"]);
            string pck_frm_mstr = nvc["pck_frm_mstr"];
            string codenopageload = Session["GstCodeNo"].ToString();
            new GSTR9CComman().UpdDocUpldPckFrmMstr_ex(finYear, codenopageload, part, pck_frm_mstr);
            sJson = "{\"status\":\"success\"}";

        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Imports documents from the balance-sheet folder of the client into part 7. Files over 5 MB
    /// are skipped, the four known file names are matched, existing part documents are removed
    /// through DelDocUpld, and the matches are copied and bulk inserted.
    /// </summary>
    public void GetSetDocUpldFromCBal()
    {
        string sJson = string.Empty;
        DataSet resDs = new DataSet();
        string doc_save_msg = "Data imported successfully";
        try
        {
            int finYear = Convert.ToInt32(nvc["finyear"]);
            int part = Convert.ToInt32(nvc["part"]);
            // The request codeno picks the source folder, while the session client code is used
            // for the document records.
            string codeno = string.IsNullOrEmpty(nvc["codeno"]) ? Session["GstCodeNo"].ToString() : nvc["codeno"];

            // Source is the year folder and then the client folder, for example
            // ~/RenlarelBal/FormsOtherThanITR/2021/<codeno>; PathInFolder keeps codeno inside the
            // year folder.
            string bal_pth = PathInFolder(Server.MapPath("~/RenlarelBal/FormsOtherThanITR/" + finYear), codeno);

            if (!System.IO.Directory.Exists(bal_pth))
                throw new Exception("No document found.");

            System.Collections.ArrayList arrFiles = new System.Collections.ArrayList();
            int cntNotUpld = 0;
            string notUpldFiles = string.Empty;
            System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(bal_pth);
            System.IO.FileInfo[] fileInfoArr = directoryInfo.GetFiles();
            if (fileInfoArr.Length <= 0)
                throw new Exception("No document found.");

            foreach (System.IO.FileInfo fil in fileInfoArr)
            {
                // Integer division: 5.5 MB gives 5 and is kept, 6 MB gives 6 and is skipped.
                if ((fil.Length / (int)1048576L) > 5)
                {
                    cntNotUpld++;
                    notUpldFiles += (fil.Name + ", ");
                }
                else
                    arrFiles.Add(fil.FullName);
            }
            if (!string.IsNullOrEmpty(notUpldFiles))
                doc_save_msg = notUpldFiles.Substring(0, notUpldFiles.Length - 1) + " file(s) not imported (more than 5MB)";

            // If every file was too large the import stops with an error instead of a success
            // message.
            if (fileInfoArr.Length == cntNotUpld)
                throw new Exception("All files not imported (more than 5MB)");

            string[] filesArr = (string[])arrFiles.ToArray(typeof(string));

            string dir_docupld = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/GSTR9C/uploadfiles/");
            if (!System.IO.Directory.Exists(dir_docupld))
                System.IO.Directory.CreateDirectory(dir_docupld);

            resDs = new GSTR9CComman().Get9CUploadDocAll_ex(finYear, Session["GstCodeNo"].ToString(), part);

            // Clone copies only the columns, so the new rows start from the document table's
            // schema.
            DataTable dt_doc = resDs.Tables[0].Clone();
            dt_doc = CreateBalDocTable(dt_doc, filesArr, Session["GstCodeNo"].ToString(), part, "1", dir_docupld);

            if (dt_doc.Rows.Count <= 0)
                throw new Exception("No document found.");

            // Existing documents are removed before the insert, so the import replaces the part's
            // documents rather than adding to them.
            if (resDs.Tables[0].Rows.Count > 0)
                new GSTR9CComman().DelDocUpld(finYear, Session["GstCodeNo"].ToString(), part, dir_docupld, resDs);

            // Files are copied and rows inserted only after every check has passed.
            BulkInsDocFrmBalIn9C(dt_doc, finYear);
            sJson = "{\"status\":\"success\",\"data\":\"" + doc_save_msg + "\"}";

        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Builds one row for each of the four expected balance files found: BalanceSheet, ProfitLoss,
    /// Other and CostAudit, matched by index to mst_id 1 to 4 and to a stored-name prefix. Each row
    /// has both the source path and the target path in the upload folder.
    /// </summary>
    public DataTable CreateBalDocTable(DataTable dtcolne, string[] files, string codeno, int part, string pk_frm_mstr, string dir_docupld)
    {
        try
        {
            string[] filenm = { "BalanceSheet.pdf", "ProfitLoss.pdf", "Other.pdf", "CostAudit.pdf" };
            string[] filenm9c = { "balsheet_", "profitloss_", "othdoc1_", "othdoc2_" };
            string[] mst_id = { "1", "2", "3", "4" };
            DataView dv = dtcolne.DefaultView;

            // Keeps only the three columns shared with the document table and adds the columns the
            // bulk insert and file copy need.
            dtcolne = dv.ToTable(false, new string[] { "mst_id", "doc_name", "pick_frm_mstr" });
            dtcolne.Columns.Add("codeno", typeof(string));
            dtcolne.Columns.Add("part", typeof(string));
            dtcolne.Columns.Add("balfilepath", typeof(string));
            dtcolne.Columns.Add("filepath9c", typeof(string));
            // The three arrays are read by the same index, so they must stay in the same order and
            // length.
            for (int i = 0; i < filenm.Length; i++)
            {
                string gotnm = GetFilePathFromCBal(files, filenm[i]);

                if (!string.IsNullOrEmpty(gotnm))
                {
                    DateTime dt_now = DateTime.Now;
                    // Each index adds i seconds, so names made within one second still differ, for
                    // example balsheet_ at 10:00:00 and othdoc1_ at 10:00:02.
                    dt_now = dt_now.AddSeconds(i);
                    string suffix_new = filenm9c[i] + dt_now.ToString("ddMMyyyyhhmmsstt") + "." + "pdf";
                    DataRow row = dtcolne.NewRow();
                    row["codeno"] = codeno;
                    row["mst_id"] = mst_id[i];
                    row["part"] = part;
                    row["doc_name"] = suffix_new;
                    row["pick_frm_mstr"] = pk_frm_mstr;
                    row["balfilepath"] = gotnm;
                    row["filepath9c"] = dir_docupld + "\\" + suffix_new;
                    dtcolne.Rows.Add(row);
                }

            }
            return dtcolne;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    /// <summary>
    /// Returns the first path that ends with filenm, ignoring case, or an empty string; any path
    /// ending in the name matches, including one with a longer file name such as
    /// OldBalanceSheet.pdf.
    /// </summary>
    public string GetFilePathFromCBal(string[] files, string filenm)
    {
        string retvl = string.Empty;
        try
        {
            for (int i = 0; i < files.Length; i++)
            {
                // Matching is on the end of the full path, so folder names play no part.
                if (files[i].ToLower().EndsWith(filenm.ToLower()))
                {
                    retvl = files[i];
                    break;
                }
            }
        }
        catch (Exception)
        {

        }
        return retvl;
    }
    /// <summary>
    /// Copies each source file to its target and then writes the rows to dbo.tbl_gst_gstr9c_uplddoc
    /// with SqlBulkCopy in the year's database.
    /// </summary>
    public void BulkInsDocFrmBalIn9C(DataTable dt, int finyear)
    {
        //Bulk Insert
        try
        {
            foreach (DataRow dr in dt.Rows)
            {
                string filepath = Convert.ToString(dr["balfilepath"]);
                string filepath9c = Convert.ToString(dr["filepath9c"]);
                // Overwrite is allowed, so a target file with the same name is replaced.
                System.IO.File.Copy(filepath, filepath9c, true);

            }

            DataView dv = dt.DefaultView;
            // Only the five mapped columns are sent; the path columns exist only for the copy
            // above.
            dt = dv.ToTable(false, new string[] { "codeno", "mst_id", "part", "doc_name", "pick_frm_mstr" });

            string connetionString = new Function().GetDatabaseString(DB.ID, finyear);
            // The bulk copy runs outside any transaction opened in this page, so files already
            // copied stay if the insert fails.
            using (SqlBulkCopy sbc = new SqlBulkCopy(connetionString))
            {
                sbc.ColumnMappings.Add("codeno", "codeno");
                sbc.ColumnMappings.Add("mst_id", "mst_id");
                sbc.ColumnMappings.Add("part", "part");
                sbc.ColumnMappings.Add("doc_name", "doc_name");
                sbc.ColumnMappings.Add("pick_frm_mstr", "pick_frm_mstr");
                sbc.DestinationTableName = "dbo.tbl_gst_gstr9c_uplddoc";
                sbc.WriteToServer(dt);
                sbc.Close();
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    /// <summary>
    /// Runs an automatic calculation action of usp_gst_gstr9c for the client code from the request,
    /// passing the year both as argument and as database choice.
    /// </summary>
    public void FillAutoCalRtWiseG1BkData()
    {
        string sJson = "";
        int intFinYear = 0;
        string codeno = "";
        try
        {
            intFinYear = Convert.ToInt32(nvc["finYear"]);
            codeno = nvc["codeno"];
            cfa = new ClsComnFunAll();
            string spname = "";
            spname = nvc["action"];
            // fill_autocaldata_rtwiseG1bk maps to the procedure action fill_autocal_rtwisdata;
            // fill_gstr1Books_data is passed through with the same name.
            if (spname == "fill_autocaldata_rtwiseG1bk")
                spname = "fill_autocal_rtwisdata";
            object[,] arrParam = new object[3, 2]{{"codeno", codeno},
                                           {"finyear", intFinYear},
                                           {"query_action", spname}};
            cfa.ExecNonQry_Comm("usp_gst_gstr9c", DB.ID, intFinYear, arrParam);
            sJson = "{\"status\":\"success\",\"data\":\"Completed successfully\"}";

        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Imports 9C data from the request's uploaded content through Import9cDataReadWirte; rows it
    /// reports as exceptions are returned with status invalidate.
    /// </summary>
    public void Import9CData()
    {
        string sJson = string.Empty;
        int finYear = 0;
        string gstin = string.Empty;
        string codeno = string.Empty;
        string fileextn = string.Empty;
        DataTable dtexcpt = new DataTable();
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            fileextn = nvc["fileextn"];
            gstin = nvc["gstin"];
            codeno = Session["GstCodeNo"].ToString();
            GSTR9CComman gstCm = new GSTR9CComman();
            // The whole Request is handed over, so the import reads the posted file itself;
            // fileextn tells it the format.
            gstCm.Import9cDataReadWirte(codeno, finYear, gstin, Request, fileextn, out dtexcpt);

            if (dtexcpt != null && dtexcpt.Rows.Count > 0)
            {
                JsonSerializerSettings jsSettings = new JsonSerializerSettings();
                jsSettings.Formatting = Formatting.None;
                jsSettings.NullValueHandling = NullValueHandling.Include;
                sJson = JsonConvert.SerializeObject(dtexcpt, jsSettings);
                sJson = "{\"status\":\"invalidate\",\"data\":" + sJson + "}";

            }
            else
                sJson = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Returns the page-load details for the complete 9C screen, first table named
    /// tbl_comp9cgetdate.
    /// </summary>
    public void GetComp9CPageLoad()
    {
        string sJson = string.Empty;
        try
        {
            int FinYear = Convert.ToInt32(nvc["finYear"]);
            string codeno = Session["GstCodeNo"].ToString();
            DataSet ds = obj9ccomm.GetComp9CPageLoad_ex(FinYear, codeno);

            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "tbl_comp9cgetdate";

            sJson = obj9ccomm.GetJson_Comm(ds);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Returns the summary of the complete 9C screen for a part and part_b, with table names set by
    /// position.
    /// </summary>
    public void GetSummComp9C()
    {
        string sJson = string.Empty;
        try
        {
            int FinYear = Convert.ToInt32(nvc["finYear"]);
            int part = Convert.ToInt32(nvc["part"]);
            int part_b = Convert.ToInt32(nvc["part_b"]);
            string liable_to_audit = nvc["liable_to_audit"];
            object[,] arrParam = new object[5, 2]{
                                        { "codeno", Session["GstCodeNo"]},
                                        { "part", part},
                                        { "part_b", part_b},
                                        { "liable_to_audit", liable_to_audit},
                                        { "query_action", "get_9ccmpsummdata"}};
            DataSet ds = obj9ccomm.FillDataset_Comm("usp_gst_gstr9c", DB.ID, FinYear, arrParam);

            // Table 0 becomes tbl_summcomp9c, table 1 tbl_summcomp9cCert, and later tables shift
            // down by one: table 2 becomes Table1, table 3 Table2.
            for (int i = 0; i < ds.Tables.Count; i++)
                if (i == 0)
                    ds.Tables[i].TableName = "tbl_summcomp9c";
                else if (i == 1)
                    ds.Tables[i].TableName = "tbl_summcomp9cCert";
                else ds.Tables[i].TableName = "Table" + (i - 1);

            sJson = obj9ccomm.GetJson_Comm(ds);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }

    /// <summary>
    /// Returns the detail rows of one point (mst_id) of a part for the summary screen.
    /// </summary>
    public void GetViewDetComp9C()
    {
        string sJson = string.Empty;
        try
        {
            int FinYear = Convert.ToInt32(nvc["finYear"]);
            int part = Convert.ToInt32(nvc["part"]);
            string mst_id = nvc["mst_id"];
            object[,] arrParam = new object[4, 2]{
                                        { "codeno", Session["GstCodeNo"]},
                                        { "part", part},
                                        { "mst_id", mst_id},
                                        { "query_action", "get_gstr9csummcompdata_part"}};
            DataSet ds = obj9ccomm.FillDataset_Comm("usp_gst_gstr9c", DB.ID, FinYear, arrParam);
            // No count check, so an empty DataSet throws and is reported as a failed status.
            ds.Tables[0].TableName = "tbl_viewdet";
            sJson = obj9ccomm.GetJson_Comm(ds);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }

    /// <summary>
    /// Copies total ITC into eligible ITC of table 14 for the client code given in the request.
    /// </summary>
    public void CopyTotItcInElgItc()
    {
        string sJson = string.Empty;
        try
        {
            int FinYear = Convert.ToInt32(nvc["finYear"]);
            string codeno = nvc["codeno"];
            object[,] arrParam = new object[2, 2]{
                                        { "codeno", codeno},
                                        { "query_action", "cpy_totitcInelgitcTbl14"}};
            obj9ccomm.ExecNonQry_Comm("usp_gst_gstr9c", DB.ID, FinYear, arrParam);
            sJson = "{\"status\":\"success\",\"data\":\"Data copied successfully.\"}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Copies data fetched from the portal into the 9C tables for the resolved client code.
    /// </summary>
    public void CopyGetDataIn9C()
    {
        string sJson = string.Empty;
        try
        {
            int FinYear = Convert.ToInt32(nvc["finYear"]);
            // GetCodeNo lets the request override the session client.
            string codeno = GetCodeNo();
            object[,] arrParam = new object[2, 2]{
                                        { "codeno", codeno},
                                        { "query_action", "cpy_getdatain9c"}};
            obj9ccomm.ExecNonQry_Comm("usp_gst_gstr9c", DB.ID, FinYear, arrParam);
            sJson = "{\"status\":\"success\",\"data\":\"Data copied successfully.\"}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    /// <summary>
    /// Returns the unreconciled amount differences for the session client as all result tables.
    /// </summary>
    public void GetUnreconciledAmountDiff()
    {
        string sJson = string.Empty;
        try
        {
            int finyear = Convert.ToInt32(nvc["finyear"]);
            cfa = new ClsComnFunAll();

            object[,] arrParam = new object[2, 2]{
                                        { "codeno", Session["GstCodeNo"].ToString()},
                                        { "query_action","get_unreconciledamt_diff"}};
            DataSet ds = cfa.FillDataset_Comm("usp_gst_gstr9c", DB.ID, finyear, arrParam);
            sJson = cfa.GetJson_Comm(ds);
            sJson = "{\"status\":\"success\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }

    /// <summary>
    /// Returns the UDIN values of the session client and, when an audid is sent, the firm type of
    /// that auditor as CAStatus.
    /// </summary>
    public void GetUDINvalues()
    {
        string sJson = string.Empty;
        try
        {
            int FinYear = 0;
            // The auditor id is held in FinYear and read only for getAuditorInfo; the year for the
            // database comes from finyear.
            if (!string.IsNullOrEmpty(nvc["audid"]))
                FinYear = Convert.ToInt32(nvc["audid"]);
            int finyear = Convert.ToInt32(nvc["finyear"]);
            cfa = new ClsComnFunAll();
            string capsts = "";
            if (FinYear > 0)
            {
                // An empty or null FirmType leaves CAStatus as an empty string.
                var dr = new Function().getAuditorInfo(FinYear);
                if (dr != null && !dr.IsNull("FirmType"))
                    capsts = dr["FirmType"].ToString();
            }
            object[,] arrParam = new object[2, 2]{
                                        { "codeno", Session["GstCodeNo"].ToString()},
                                        { "query_action","get_udin_values"}};
            DataSet ds = cfa.FillDataset_Comm("usp_gst_gstr9c", DB.ID, finyear, arrParam);
            sJson = cfa.GetJson_Comm(ds);
            // CAStatus is a sibling of data in the response, not inside it.
            sJson = "{\"status\":\"success\",\"CAStatus\":\"" + capsts + "\",\"data\":" + sJson + "}";
        }
        catch (Exception ex)
        {
            sJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(sJson);
    }
    #endregion Community
    #endregion Part 6 Certificate and Upload Document
    /// <summary>
    /// Single exit for handler output: buffered content is cleared, the text is written, and
    /// Response.End stops the request so nothing after the call runs.
    /// </summary>
    private void WriteToEnd(string content)
    {
        // Clearing drops anything already buffered, so the body holds only this content.
        Response.Clear();
        Response.Write(content);
        Response.End();
    }
}
