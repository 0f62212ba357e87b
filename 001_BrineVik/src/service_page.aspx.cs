/*
 * Serves requests that name an action parameter: Page_Load copies the request parameters, checks
 * for an action and a session, then dispatches to one handler per action name. The handlers shown
 * call GSTREFiling.GstOnlineActivity to fetch JSON, store the raw text both as a file in the
 * directory from GSTExtLib.Utility.Util.GetPDataDirectory and as a row in tbl_gst_GSTR1JSON, or
 * read that row back. Rows are keyed by codeno, Period and form, and the file name is built from
 * the same code, year and period. Session["GstCodeNo"] and the finyear and period request values
 * choose the database, directory and row. So sysgenint_3b_WOTP must store data before
 * read_sysgenint_3b can return it. Each handler builds a small JSON status string and passes it to
 * writeToEnd.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Drawing.Imaging;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Security.Cryptography;
using EvraNia.CommFunctions;

public partial class BrineVik_servicepage : System.Web.UI.Page
{
    string errpoint;
    int resultsetcount;
    /// <summary>
    /// Grid heading colour, assigned on every request in Page_Load before dispatch so that any
    /// handler in this class can read it.
    /// </summary>
    System.Drawing.Color ColHeadingGrid;
    protected void Page_Load(object sender, EventArgs e)
    {
        // HttpCacheability.Server allows caching on the server only; clients and proxies receive a
        // no-cache header for these action responses.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // Request.Params merges query string, form, cookies and server variables; the handlers
        // read this writable copy rather than Request.
        requestParams = new System.Collections.Specialized.NameValueCollection(Request.Params);
        ColHeadingGrid = System.Drawing.Color.FromArgb(181, 199, 231);
        // The action can therefore arrive from the query string or the posted form.
        action = requestParams["action"];

        if (string.IsNullOrEmpty(action))
            writeToEnd("Invalid use of url !");

        bool issessionexpired = false;
        // A request with no UserId in session is still let through when the query string, not the
        // form, has reQSource equal to "driver" in any letter case, e.g. "Driver". A missing or
        // different value counts as expired.
        if (Session["UserId"] == null)
            issessionexpired = (!string.IsNullOrEmpty(Request.QueryString["reQSource"]) && Request.QueryString["reQSource"].ToLower() == "driver") ? false : true;
        else
            issessionexpired = false;

        if (issessionexpired)
        {
            // Clear drops any output already buffered, so the caller gets a bare 401. Response.End
            // then ends the request, so the switch below is not reached.
            Response.Clear();
            Response.StatusCode = 401;
            Response.End();
        }
        // Names must match exactly, including case. Several names share one handler, and only
        // ReadGstr2BJson is passed the action itself. An unknown name gets the reply "->".
        switch (action)
        {
            case "Gstr_LateFess":
                Gstr_LateFess();
                break;
            case "Gstr_3B_List":
                GetGstr_3B_List_Data();
                break;
            case "saveGstr_3B_item":
            case "saveGstr_3B_pymntTx_item":
            case "saveGstr_3B_3_2item":
                SaveGstr_3B_Data();
                break;
            case "get_templetelist":
                GetTemplete_Data();
                break;
            case "setdeflt_templete":
                SetDefTemplete();
                break;
            case "check_dublicatetmplet":
                CheckDublicateTemplete();
                break;
            case "load_addedittmplet":
                LoadAddEditTemplete();
                break;
            case "deleteGstr_3B_3_2item":
                DeleteGstr_3B3_2Data();
                break;
            case "save_templetedata":
                SaveTempleteData();
                break;
            case "delete_templetedata":
                DeleteTempleteData();
                break;
            case "get_gstr3b_json":
            case "get_gstr3b_json_Upload":
            case "generatejson2file":
                GetGSTR3BJson();
                break;
            case "gstr3b_jsonfile_download":
                Gstr3BDownloadFile();
                break;
            case "PrintGSTR3B":
            case "sndmailgst3brtf":
                PrintGSTR3B();
                break;
            case "PrintGSTR3Bcomputation":
            case "sndmail3bcomputation":
                PrintGSTR3Bcomputation();
                break;
            case "gstr3bxlimport":
                GSTR3BExcelImport();
                break;
            case "chk_3bstatus":
                Check3BStatus();
                break;
            case "chk_2bstatus":
                Check2BStatus();
                break;
            case "update_3bstatus":
                Update3BStatus();
                break;
            case "update_2bstatus":
                Update2BStatus();
                break;
            case "updateRCM_3B":
                updateRCM_3B();
                break;
            case "ins_autocal_3b_data":
                InsertAutoCalData();
                break;
            case "send_returnfilingform":
                SendReturnFilingForm();
                break;
            case "get_returnfilingstatus":
                GetReturnFilingStatus();
                break;
            case "XLSImport":
                GSTRXlsImport();
                break;
            case "create3bDataByGetApiJson":
                Create3bTableByGetApiJson();
                break;
            case "del_Gstr3B_GETdata":
                DeleteBulkData();
                break;
            case "gstr3b_GetTblData":
                Gstr3b_getApiTbleData();
                break;
            case "gstr3b_getapiupdatestatus":
                Gstr3b_getApiUpdateStatus();
                break;
            case "save_getallapidata":
                SaveAllGetApiToSW();
                break;
            case "save_eachgetapidata":
                SaveEachGetApiToSW();
                break;
            case "getg3boffsetlib_json":
                GetGSTR3BOffsetLibJson();
                break;
            case "get_gstr3_challandata":
                GetGstr_3_ChallanData();
                break;
            case "chkamtdiff_sw_gstn":
                CheckAmtDiff_Sw_Gstn();
                break;
            case "get_invinward_iarc":
                GetInwardSuppInvIARC();
                break;
            case "get_tbl_YesNo":
                Get3BTableYesNo();
                break;
            case "check_3b_validation":
                GetGstr3BDataForValidation();
                break;
            case "get_ConsoliOffsetSumm_3BData":
                GetConsoliOffsetSumm3BData();
                break;
            case "get_TotSumm_G1G3b_SWData_TilMnth":
                GetTotSumm_G1G3b_SWData_TilMnth();
                break;
            case "get_AutoCalG1_G3B_tilmnthdata":
                GetAutoCalG1_G3B_TilMnthData();
                break;
            case "insert_autoCalg1sw_tilmnthdata":
            case "insert_autoCalg1sw_tilmnthdata_refresh":
                InsAutoCalG1SW_TilMnthDataInTmpTbl();
                break;
            case "chk_qtrlystatus":
                CheckQtrlyStatus();
                break;
            case "chk_qtrlystatus1":
                CheckQtrlyStatus1();
                break;
            case "chk_qtrlystatus_QRMP":
                chk_qtrlystatus_QRMP();
                break;
            case "exlxpor_ConsoliOffsetSumm_3BData":
                // The boolean is false for the export action and true for its Mail action; both go
                // to the same method.
                ExlXport_ConsoliOffsetSumm3BData(false);
                break;
            case "exlxpor_ConsoliOffsetSumm_3BDataMail":
                ExlXport_ConsoliOffsetSumm3BData(true);
                break;
            case "del_Gstr3B_GETdata_gst_alltillperiod":
                DeleteData_All_TillMonth();
                break;
            case "get_alltillmonthgetapidate":
                Gstr3B_AllTillMonthGetApiDate();
                break;
            case "copyalldata_getapi_3btbl":
                CopyAllDataOFAllTillMonthGetApi();
                break;
            case "get_gstregdate":
                GetGstRegDate();
                break;
            case "getValidRegDateMonth_All":
                GetValidRegDateMonth_All();
                break;
            case "deleteg3bdata":
                DeleteG3BData();
                break;
            case "ins_upd_3busrrmrk":
                InsUpd3BUserRemark();
                break;
            case "get_3busrrmrk":
                Get3BUserRemark();
                break;
            case "get_3b3_1_1_autocal":
                Get3B3_1_1AutoCal();
                break;
            case "delete_3b3_1_autocal":
                DeleteG3B3_1Autocal();
                break;
            case "saveg3b_1_1_autocal":
                Ins3B3_1_1AutoCal();
                break;
            case "insupd_3b3_1_autocal_3bamend_main3b":
                InsUpd3B3_1AutocalInAmnd_3B();
                break;
            case "insert_autoCalg1sw_book":
                InsAutoCalG1SW_DataInTmpTbl_Book();
                break;
            case "get_TotSumm_G1G3b_SWData_book":
                GetTotSumm_G1G3b_SWData_Book();
                break;
            case "get_AutoCalG1_G3B_book":
                GetAutoCalG1_G3B_Book();
                break;
            case "save_totcumltivdiff_curyr":
                saveTotCumltivDiffCurntYr();
                break;
            case "excelexport_3bmaintbl":
                ExcelExport_GSTR3BData();
                break;
            case "downloadcomn3bfile":
                DownloadTempleteFile_Commn();
                break;
            case "exlexport_3bamnddet":
                ExcelExport3BAmndDetailData();
                break;
            case "get_date_lastgstndata":
                GetDateOfLastGstnData_All();
                break;
            case "get_3bgetdatelist":
                Get_3BGetablePeriodList();
                break;
            case "get_yearlist_retstatus":
                Get_RetStatusYearList();
                break;
            case "updtconsioutrevc":
                saveConsiOutREVC();
                break;
            case "get2adet_comp3b_1_2":
                GetG2ADetOfCopm3BWith1And2A();
                break;
            case "get2adet_comp3b_1_2_exl":
                GetG2ADetOfCopm3BWith1And2A_Exl();
                break;
            case "get_totrecintbl":
                GetTotalRecordInTable_Comm();
                break;
            case "get_2Aautocal_totalrow_data":
                Get2AAutoCalTotalRowData();
                break;
            case "get_prdslist_frmregtotilldt":
                GetPeriodsFromRegToTillDate();
                break;
            case "exlxpor_statewise3b3_2_1":
                // Same pattern as the consolidated export: false for the exlxpor_ action, true for
                // the mail_ action.
                ExlXport_3B3_2_1StateWise(false);
                break;
            case "mail_statewise3b3_2_1":
                ExlXport_3B3_2_1StateWise(true);
                break;
            case "exlxpor_rule86B":
                ExlXport_rule86B(false);
                break;
            case "mail_rule86B":
                ExlXport_rule86B(true);
                break;
            case "exlxpor_rule86B_de":
                // Only the _de actions pass true as the second argument.
                ExlXport_rule86B(false, true);
                break;
            case "mail_rule86B_de":
                ExlXport_rule86B(true, true);
                break;
            case "get_tot_get_filed_month":
                GetTotFiledGetMonthDet();
                break;
            case "get_2Aautocal_totrow_rule36_4":
                Get2AAutoCalTotRowRule36_4();
                break;
            case "get_autocal_2A_rul236_4":
                Get2AAutoCalDataRule36_4();
                break;
            case "insupd_3brule36_4":
                Save3BRule36_4();
                break;
            case "getdatainv_2a":
                GetInvoice2AData();
                break;
            case "mark_inelgelginv2a":
                MarkInelgElgInv2A();
                break;
            case "set_allothitc":
                SetAllOthItcG2Book();
                break;
            case "get_2Adetasper_comp3b12a":
                Get2ADetComp3B12A();
                break;
            case "get_Consointrst":
                get_Consointrst();
                break;
            case "get_ConsointrstMaster":
                get_ConsointrstMaster();
                break;
            case "save_intrst_itmrow":
                save_intrst_itmrow();
                break;
            case "delete_ConsointrstMaster":
                delete_ConsointrstMaster();
                break;
            case "export3bintrst":
            case "export3bintrst_mail":
                export3bintrst();
                break;
            case "read2bjson":
            case "read2bjsonbulk":
                ReadGstr2BJson(action);
                break;
            case "get2bjson_wotp":
                GetGstr2BJsonWOTP();
                break;
            case "GetGstr2BJsonWOTP_multi":
                GetGstr2BJsonWOTP_multi();
                break;
            case "Read2BJsonWOTP_multi":
                Read2BJsonWOTP_multi();
                break;
            case "get_itcsumm2b":
                GetItcSumm2B();
                break;
            case "get_docdet2b":
                GetDocDet2B();
                break;
            case "save_getjson":
                SaveJsonInGSTR1JSONTbl();
                break;
            case "save_getjsonbulk":
                SaveJsonInGSTR1JSONTbl_bulk();
                break;
            case "checklast2prd_data2b":
                checklast2prd_data2b();
                break;
            case "delete2bdata":
                delete2bdata();
                break;
            case "get_mode_2b":
                get_mode_2b();
                break;
            case "Gstr_3bcmpr2b":
                Gstr_3bcmpr2b();
                break;
            case "Gstr_3bcmpr2b_mail":
            case "Gstr_3bcmpr2b_print":
                Gstr_3bcmpr2b_mailPrint();
                break;
            case "GetBillAmt":
                GetBillAmt();
                break;
            case "sysgenint_3b_WOTP":
                sysgenint_3b_WOTP();
                break;
            case "read_sysgenint_3b":
                read_sysgenint_3b();
                break;
            case "Import_ICEGATE":
                Import_ICEGATE();
                break;
            default:
                writeToEnd("->");
                break;
        }
    }

    /// <summary>
    /// Fetches ICEGATE data for the requested finyear and period. It writes the raw response to a
    /// JSON file under the code's data directory, then replaces the matching form='ICEGATE' row in
    /// tbl_gst_GSTR1JSON. The reply is a status-only success, or failed with the exception message.
    /// </summary>
    private void Import_ICEGATE()
    {
        string finaloutput = string.Empty;
        string jsonResp_dt_new = "";
        GSTREFiling.GstOnlineActivity gstOnlineCls = new GSTREFiling.GstOnlineActivity();
        try
        {
            // Convert.ToInt32 returns 0 for a missing finyear and throws FormatException for
            // non-numeric text; the catch below turns that into a failed reply.
            int finyear = Convert.ToInt32(requestParams["finyear"]);
            string period = requestParams["period"].ToString();
            // A missing GstCodeNo in session throws here and is reported through the catch as
            // failed.
            string gstcodeno = Session["GstCodeNo"].ToString();

            jsonResp_dt_new = gstOnlineCls.Get_ICEGATE_data(period, finyear, true);
            // The check is a plain substring test on the raw response. When it matches, the whole
            // response text becomes the exception message and reaches the caller in the failed
            // reply.
            if (jsonResp_dt_new.Contains("error"))
                throw new Exception(jsonResp_dt_new);

            string ufolder = GSTExtLib.Utility.Util.GetPDataDirectory(gstcodeno, finyear.ToString());
            // Example: codeno "C1", finyear 5 and period "P1" give "GSTR_ICEGATE_C1_5_P1.json".
            string outfilename = "GSTR_ICEGATE_" + gstcodeno + "_" + finyear + "_" + period + ".json";
            string fullName = Path.Combine(ufolder, outfilename);
            // Because period comes from the request and is part of the file name, the combined
            // path is resolved and must stay under ufolder. Otherwise nothing is written and the
            // caller sees "Invalid period".
            if (!IsPathInsideFolder(ufolder, fullName))
                throw new ArgumentException("Invalid period");
            if (File.Exists(fullName))
                File.Delete(fullName);

            File.WriteAllText(fullName, jsonResp_dt_new);

            // Each single quote is doubled, e.g. O'X becomes O''X, so the value stays inside its
            // quoted SQL literal. The JSON body gets the same treatment because it is embedded
            // whole.
            string sqlCodeNo = gstcodeno.Replace("'", "''");
            string sqlPeriod = period.Replace("'", "''");
            string sqlJson = jsonResp_dt_new.Replace("'", "''");

            // The connection is chosen by software and finyear, so rows land in that year's
            // database.
            EvraNia.CommFunctions.dataConnSQL dconSQL = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFT_GST, finyear);
            string qrySql = "";
            // The delete and insert go out as one batch, leaving one ICEGATE row per codeno and
            // period. A repeat import replaces the earlier JSON instead of adding a second row.
            qrySql = "delete from tbl_gst_GSTR1JSON where codeno='" + sqlCodeNo + "' and Period='" + sqlPeriod + "' and form='ICEGATE'";
            qrySql += "; insert into tbl_gst_GSTR1JSON (codeno,Period,form,serverdowndate,B2B) values ";
            // serverdowndate gets today's date formatted dd-MMM-yyyy, and the JSON text is stored
            // in the B2B column regardless of its content.
            qrySql += "('" + sqlCodeNo + "','" + sqlPeriod + "','ICEGATE','" + DateTime.Today.ToString("dd-MMM-yyyy") + "','" + sqlJson + "')";
            dconSQL.ExecNonQryText(qrySql);
            finaloutput = "{\"status\":\"success\" }";
        }
        catch (Exception e)
        {
            // Any failure in the steps above, including file access or the SQL batch, ends here. A
            // failure after the file write leaves the new file in place without a matching row.
            finaloutput = "{ \"status\":\"failed\", \"data\":\"" + e.Message + "\" }";
        }
        writeToEnd(finaloutput);
    }

    /// <summary>
    /// Returns true when path, once resolved to a full path, lies inside folder. Both the save
    /// handlers use it to check the file name they build from request values.
    /// </summary>
    private static bool IsPathInsideFolder(string folder, string path)
    {
        // An empty or null folder falls back to the current directory. A separator is appended so
        // that folder "D\X" gives base "D\X\", which rejects a sibling such as "D\X2\a.json" that
        // a bare prefix test would accept.
        string baseDir = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        // GetFullPath collapses ".." segments before the compare. For example "D\X\..\Y\a.json"
        // becomes "D\Y\a.json" and fails. The match ignores case.
        return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Reads the form='3B_sys' row that sysgenint_3b_WOTP stores for the session's code and the
    /// requested period, and returns it as JSON. It only reads and never calls the online service.
    /// </summary>
    private void read_sysgenint_3b()
    {
        string finaloutput = string.Empty;

        try
        {
            int finyear = Convert.ToInt32(requestParams["finyear"]);
            string period = requestParams["period"].ToString();
            string gstcodeno = Session["GstCodeNo"].ToString();
            EvraNia.CommFunctions.dataConnSQL dconSQL = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFT_GST, finyear);
            string qrySql = "";
            // Style 113 formats serverdowndate as "dd mon yyyy hh:mi:ss:mmm". isnull turns a null
            // b2b into an empty string, so the caller always gets a string for that field.
            qrySql = "select convert(varchar(20),serverdowndate,113) as serverdowndate,isnull(b2b,'') as b2b from tbl_gst_GSTR1JSON where codeno='" + gstcodeno.Replace("'", "''") + "' and Period='" + period.Replace("'", "''") + "' and form='3B_sys'";
            System.Data.DataSet ds = dconSQL.FillDataset(qrySql, CommandType.Text);
            // The query can return at most the single row kept by the delete-then-insert save,
            // though the code accepts any row count.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // Json.NET writes a DataSet as an object keyed by table name. Renaming gives
                // {"tbl3b":[{"serverdowndate":...,"b2b":...}]} inside the data field.
                ds.Tables[0].TableName = "tbl3b";
                JsonSerializerSettings jss = new JsonSerializerSettings();
                jss.Formatting = Newtonsoft.Json.Formatting.None;
                // Null columns are written as explicit nulls rather than dropped, so every row
                // object has both keys.
                jss.NullValueHandling = NullValueHandling.Include;
                finaloutput = JsonConvert.SerializeObject(ds, jss);
                // The stored b2b JSON arrives as an escaped string value, not as nested JSON; the
                // caller must parse it a second time.
                finaloutput = "{\"status\":\"success\",\"data\":" + finaloutput + "}";
            }
            else
                finaloutput = "{\"status\":\"success\", \"data\":\"No Data found\" }";
        }
        catch (Exception e)
        {
            finaloutput = "{ \"status\":\"failed\", \"data\":\"" + e.Message + "\" }";
        }
        writeToEnd(finaloutput);
    }

    /// <summary>
    /// Fetches system-generated GSTR-3B data through GetGSTR3B_sysdata. It saves the response to a
    /// JSON file and replaces the form='3B_sys' row in tbl_gst_GSTR1JSON, the row read_sysgenint_3b
    /// later returns.
    /// </summary>
    private void sysgenint_3b_WOTP()
    {
        string finaloutput = string.Empty;
        string jsonResp_dt_new = "";
        GSTREFiling.GstOnlineActivity gstOnlineCls = new GSTREFiling.GstOnlineActivity();
        try
        {
            int finyear = Convert.ToInt32(requestParams["finyear"]);
            string period = requestParams["period"].ToString();
            string gstcodeno = Session["GstCodeNo"].ToString();

            jsonResp_dt_new = gstOnlineCls.GetGSTR3B_sysdata(period, finyear);
            // An error response is expected to be JSON with an "error" object holding a "message".
            // Only that message goes back to the caller. If the response has a different shape,
            // parsing throws and the catch reports the exception message instead.
            if (jsonResp_dt_new.Contains("error"))
            {
                JObject jasonObj = JsonConvert.DeserializeObject<JObject>(jsonResp_dt_new);
                JObject jasonObjCode = JsonConvert.DeserializeObject<JObject>(jasonObj["error"].ToString());
                finaloutput = "{ \"status\":\"failed\", \"data\":\"" + jasonObjCode["message"].ToString() + "\" }";
                // Returning here skips both the file and the database write, so data saved by an
                // earlier call stays as it was.
                writeToEnd(finaloutput);
                return;
            }


            string ufolder = GSTExtLib.Utility.Util.GetPDataDirectory(gstcodeno, finyear.ToString());
            // File name pattern is "GSTR3B_sysgen_" + code + "_" + finyear + "_" + period +
            // ".json", under the same directory rule as the ICEGATE import.
            string outfilename = "GSTR3B_sysgen_" + gstcodeno + "_" + finyear + "_" + period + ".json";
            string fullName = Path.Combine(ufolder, outfilename);
            // The same containment check as in Import_ICEGATE rejects a period that resolves
            // outside the code's directory, before any file is touched.
            if (!IsPathInsideFolder(ufolder, fullName))
                throw new ArgumentException("Invalid period");
            if (File.Exists(fullName))
                File.Delete(fullName);

            File.WriteAllText(fullName, jsonResp_dt_new);

            string sqlCodeNo = gstcodeno.Replace("'", "''");
            string sqlPeriod = period.Replace("'", "''");
            string sqlJson = jsonResp_dt_new.Replace("'", "''");

            EvraNia.CommFunctions.dataConnSQL dconSQL = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFT_GST, finyear);
            string qrySql = "";
            // Delete-then-insert in one batch keeps a single 3B_sys row per code and period;
            // read_sysgenint_3b relies on this row, with the JSON in the B2B column.
            qrySql = "delete from tbl_gst_GSTR1JSON where codeno='" + sqlCodeNo + "' and Period='" + sqlPeriod + "' and form='3B_sys'";
            qrySql += "; insert into tbl_gst_GSTR1JSON (codeno,Period,form,serverdowndate,B2B) values ";
            qrySql += "('" + sqlCodeNo + "','" + sqlPeriod + "','3B_sys','" + DateTime.Today.ToString("dd-MMM-yyyy") + "','" + sqlJson + "')";
            dconSQL.ExecNonQryText(qrySql);

            // Success carries no data; the caller must use the read_sysgenint_3b action to get the
            // stored content.
            finaloutput = "{\"status\":\"success\" }";
        }
        catch (Exception e)
        {
            finaloutput = "{ \"status\":\"failed\", \"data\":\"" + e.Message + "\" }";
        }
        writeToEnd(finaloutput);
    }
}
