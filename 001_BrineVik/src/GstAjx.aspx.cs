/*
 * Serves asynchronous requests for GST party data and writes JSON, plain text or an Excel file to
 * the response. Page_Load takes the party code from the request or the session and the year from
 * the request. It first handles actions that end the response at once, then checks that the year
 * databases are updated. On an "init" request it loads the party's online account details into the
 * session, and it then runs a second action switch. Only the "OnAct" action goes on to build the
 * full account JSON. The fields CodeNo, AssYear, _nC and DsGstOnline are set in Page_Load and read
 * by the helper methods, so the helpers rely on Page_Load having filled them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Net;
using Newtonsoft.Json;
using GSTExtLib;

using GstReporting;
using GstHandler.Repository;
using System.IO;
using GstHandler;
using EvraNia.Function;
using Newtonsoft.Json.Linq;
using EvraNia.CommFunctions;

/// <summary>
/// Implements IRequiresSessionState so that Session can be read and written. All request handling
/// starts in Page_Load.
/// </summary>
public class BrineVik_GstAjx : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Selects the branch in both switches of Page_Load. When the request does not send it, the
    /// value is null and matches no case.
    /// </summary>
    string ActionType = "";
    /// <summary>
    /// Defaults to 1. The value 7010 triggers the background GSTIN refresh branch, and the values 2
    /// and 4 suppress most enrollment errors in GetData4Upload.
    /// </summary>
    int RegType = 1;
    /// <summary>
    /// Holds Request.Params, which merges the query string, form, cookie and server-variable values
    /// into one lookup.
    /// </summary>
    System.Collections.Specialized.NameValueCollection _nC;

    /// <summary>
    /// Party code taken from the request or from Session["GstCodeNo"]. The helper methods use it as
    /// the key for their database calls.
    /// </summary>
    string CodeNo;
    /// <summary>
    /// Taken from the AssYear parameter, or from Year if AssYear is absent, and stays 0 when
    /// neither is sent. It selects the year database that the helpers connect to.
    /// </summary>
    int AssYear;
    /// <summary>
    /// Stays null until the init block or the tail of Page_Load loads it. The tail fills it only
    /// when the init block has not.
    /// </summary>
    DataSet DsGstOnline;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// Works in stages, and each stage can end the request: the 7010 refresh, session resolution,
    /// the first action switch, the database update check, init loading, and the second action
    /// switch. Only the "OnAct" action reaches the tail, which writes the full account JSON.
    /// Response.End stops the rest of the method by ending the request.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        _nC = Request.Params;
        // Convert.ToInt32 throws on a non-numeric RegType, so only blank or numeric values are
        // accepted here.
        if (_nC["RegType"] != null && _nC["RegType"].ToString().Trim() != "")
            RegType = Convert.ToInt32(_nC["RegType"].ToString());

        // Refreshes the stored GSTIN details for ctin and replies "ok". The tail of this method
        // fires exactly this URL in the background when the stored details are older than two
        // days.
        if (RegType == 7010)
        {
            EvraNia.GSTINDetails clgstindetails = new EvraNia.GSTINDetails();
            clgstindetails.GetGSTINDetails(_nC["ctin"], false);

            Response.Clear();
            Response.Write("ok");
            Response.End();
        }
        string usage = _nC["usage"];
        // On init, a CodeNo sent in the request takes priority and is remembered in the session.
        // Without one, the code falls back to the session value. When neither exists, the reply is
        // a "session expired" JSON and the request ends.
        if (!string.IsNullOrEmpty(usage) && usage == "init")
        {
            CodeNo = _nC["CodeNo"];
            if (!string.IsNullOrEmpty(CodeNo))
                Session["GstCodeNo"] = CodeNo;
            else if (Session["GstCodeNo"] == null)
            {
                Response.Clear();
                Response.Write("{ \"status\": \"failed\", \"data\": \"session expired\" }");
                Response.ContentType = "application/json";
                Response.End();
            }
            else
                CodeNo = Session["GstCodeNo"].ToString();
        }
        else
        {
            try
            {
                // When the session has no GstCodeNo, ToString throws. The catch then tries the
                // codeno parameter and after it the CodeNo parameter, and CodeNo stays null if
                // both are absent.
                CodeNo = Session["GstCodeNo"].ToString();
            }
            catch { if (Request.Params["codeno"] != null) CodeNo = Request.Params["codeno"]; else if (_nC["CodeNo"] != null) CodeNo = _nC["CodeNo"]; }
        }

        ActionType = _nC["ActionType"];
        // Convert.ToInt16 throws on non-numeric input or on values above 32767, so the year must
        // be a plain number.
        if (_nC["AssYear"] != null) AssYear = Convert.ToInt16(_nC["AssYear"]);
        else if (_nC["Year"] != null) AssYear = Convert.ToInt16(_nC["Year"]);

        // InvoicingType "1" stores gateway 21 in the session. Any other value that is present
        // stores 16. When the parameter is absent, the session value is left unchanged.
        if (Request.QueryString["InvoicingType"] != null)
        {
            string InvoicingType = Request.QueryString["InvoicingType"];
            switch (InvoicingType)
            {
                case "1":
                    Session["GatewayId"] = 21;
                    break;
                default:
                    Session["GatewayId"] = 16;
                    break;
            }
        }

        // Actions in this switch run before the database update check, and each one writes its
        // reply and ends the request. Any other ActionType falls through to the update check.
        switch (ActionType)
        {
            case "jurisdiction":
                EvraNia.CommFunctions.dataConnSQL Dc = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS);
                // Lists active GST parties: blank changedt, gst flag 1, a 15-character GSTIN, a
                // code not starting with ZZXX, and a GSTIN not in the invalid list. The left join
                // keeps parties that have no stored jurisdiction. The trade name falls back to the
                // party name, and upddate is formatted with SQL style 103 (dd/mm/yyyy).
                string sql = "select a.codeno,a.gstin,coalesce(d.tradeNam,a.name) tradeNam,d.lgnm,d.stj,d.stjCd,d.ctj,d.ctjCd,"
             + "case when d.upddate is null then null else convert(varchar(10), d.upddate, 103) end upddate "
             + "from evrania.dbo.pmnam a left join [compudata].[dbo].[tbl_gst_GSTNoDb] d on d.gstin=a.gstin "
             + "where (changedt='' or changedt is null) and gst=1 and len(a.gstin)=15 and a.codeno not like 'ZZXX%' "
             + "and a.gstin not in ( select invgstin from [renlarelData].[dbo].[tbl_gst_InvalidGstin]) order by a.codeno";
                DataTable dtJurisdiction = Dc.FillDataset(sql).Tables[0];
                // A DataTable serializes to a JSON array with one object per row, keyed by column
                // name.
                var strTmpDtl = JsonConvert.SerializeObject(dtJurisdiction);
                Response.Clear();
                Response.ContentType = "application/json";
                Response.Write(strTmpDtl);
                Response.End();
                break;
            // Runs the same query as "jurisdiction" but returns it as an .xls attachment instead
            // of JSON.
            case "jurisdictionExport":
                Dc = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS);
                sql = "select a.codeno,a.gstin,coalesce(d.tradeNam,a.name) tradeNam,d.lgnm,d.stj,d.stjCd,d.ctj,d.ctjCd,"
             + "case when d.upddate is null then null else convert(varchar(10), d.upddate, 103) end upddate "
             + "from evrania.dbo.pmnam a left join [compudata].[dbo].[tbl_gst_GSTNoDb] d on d.gstin=a.gstin "
             + "where (changedt='' or changedt is null) and gst=1 and len(a.gstin)=15 and a.codeno not like 'ZZXX%' "
             + "and a.gstin not in ( select invgstin from [renlarelData].[dbo].[tbl_gst_InvalidGstin]) order by a.codeno";
                DataTable dtJurisdictionExport = Dc.FillDataset(sql).Tables[0];
                GstHandler.ExcelWork ew = new ExcelWork();
                GstHandler.ExSheet ws = new GstHandler.ExSheet();
                ws.Name = "WorkBook";
                ws.Title = new string[] { " Bulk Function Utility", "Jurisdiction Details" };
                // The third argument of each column names a field of the query result, such as
                // codeno or tradeNam, and the second is the header text shown in the sheet.
                ws.Column.Add(new ExSheetColumn(20, "Code", "codeno", "string"));
                ws.Column.Add(new ExSheetColumn(25, "GSTIN", "GSTIN", "string"));
                ws.Column.Add(new ExSheetColumn(40, "Name", "tradeNam", "string"));
                ws.Column.Add(new ExSheetColumn(40, "State Jurisdiction", "stj", "string"));
                ws.Column.Add(new ExSheetColumn(40, "Centre Jurisdiction", "ctj", "string"));
                ws.Column.Add(new ExSheetColumn(20, "Updated On", "upddate", "string"));
                ws.Table = dtJurisdictionExport;
                ew.Sheet(ws);

                Response.Clear();
                Response.ContentType = "application/vnd.ms-excel";
                Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                Response.AddHeader("Content-Disposition", "attachment;filename=JurisdictionDetails.xls");
                // The workbook is written directly into the response stream before Response.End
                // ends the request.
                ew.book.SaveAs(HttpContext.Current.Response.OutputStream);
                Response.End();
                break;
            // Fetches fresh details for one ctin and echoes back the row parameter so the client
            // can update that grid row. upddate is the server's current date in dd/MM/yyyy.
            case "update_jurisdiction":
                EvraNia.GSTINDetails cls = new EvraNia.GSTINDetails();
                string str = cls.GetGSTINDetails(Request.Params["ctin"], false);
                EvraNia.GSTINDetails.gstindetail objgstin = (EvraNia.GSTINDetails.gstindetail)JsonConvert.DeserializeObject(str, typeof(EvraNia.GSTINDetails.gstindetail));
                Response.Clear();
                Response.ContentType = "application/json";
                // The row value is inserted without quotes, so a numeric row produces a JSON
                // number.
                Response.Write("{ \"status\": \"success\", \"row\": " + Request.Params["row"] + ", \"stj\": \"" + objgstin.stj + "\", \"stjCd\": \"" + objgstin.stjCd + "\", \"ctj\": \"" + objgstin.ctj + "\", \"ctjCd\": \"" + objgstin.ctjCd + "\", \"upddate\": \"" + System.DateTime.Now.ToString("dd/MM/yyyy") + "\" }");
                Response.End();
                break;
            // The outstanding amount is looked up only when the setup flag outstandingfees is 1 or
            // null, which the query maps to 'Y'. Otherwise, or when the stored procedure or
            // parsing fails, the reply carries 0.
            case "outstbill":
                EvraNia.Function.GF gF1 = new EvraNia.Function.GF(0);
                string fun01 = gF1.ExecuteScalerQuery("Select Case IsNull(outstandingfees,1) When 1 Then 'Y' Else 'N' End disp_os From dbo.tbl_co_gst_setup");
                decimal outfees = 0;
                if (fun01 == "Y")
                {
                    try
                    {
                        // The object array supplies a type, a value and a third entry for each of
                        // the four ~-separated parameter names, so it has twelve items.
                        DataTable dt = ((DataSet)gF1.ExecuteSP(EvraNia.Function.GF.RetType.DataTable, "UspBillOutStading_Rep", "@SoftType~@ReportType~@CodeNo~@FORTAX", new object[] { DbType.String, "OFFLINE", 0, DbType.String, "outbillpartyone", 0, DbType.String, CodeNo, 0, DbType.Int32, 1, 0 })).Tables[0];
                        // Reads only the first cell of the first row. An empty or non-numeric cell
                        // leaves outfees at 0.
                        decimal.TryParse(dt.Rows[0][0] + "", out outfees);
                    }
                    catch
                    {
                        outfees = 0;
                    }
                }
                Response.Clear();
                Response.ContentType = "application/json";
                Response.Write("{ \"outstdamt\": \"" + outfees + "\" }");
                Response.End();
                break;
            default:
                break;
        }

        bool isCyUpdated = true, isPyUpdated = true, isNyUpdated = true;
        // Every request that reaches this point is checked. If the current, previous or next year
        // database is not updated, the reply lists those years under the DBNOUPDATE marker and the
        // request ends.
        eSetUpdateVariables(out isCyUpdated, out isPyUpdated, out isNyUpdated);
        if (!isCyUpdated || !isPyUpdated || !isNyUpdated)
        {
            Response.Clear();
            // The flags are negated here because GetDbUpdateJson expects "needs update" flags.
            Response.Write(GetDbUpdateJson(!isCyUpdated, !isPyUpdated, !isNyUpdated));
            Response.End();
        }

        // Points the synonyms at the AssYear database and clears the session credential keys. It
        // then refills them from the online account row, so values from a previous party do not
        // carry over.
        if (usage != null && usage == "init" && !string.IsNullOrEmpty(CodeNo))
        {
            GSTExtLib.DB.UpdateSynonym(GSTExtLib.DB.ID, AssYear);
            Session["GSTIN"] = "";
            Session["GSTUID"] = "";
            Session["GSTMOB"] = "";
            Session["GSTEWBUID"] = "";
            Session["GSTEWBPWD"] = "";
            Session["GSTPARTYNAME"] = "";

            try
            {
                // If loading fails, the exception message is returned as an error JSON and the
                // request ends.
                DsGstOnline = GetOnlineActData();
            }
            catch (Exception ex1)
            {
                JObject jobj = new JObject();
                jobj.Add("status", "error");
                jobj.Add("data", ex1.Message);
                Response.Write(JsonConvert.SerializeObject(jobj));
                Response.End();
            }
            // A DBNull column leaves the empty string set above, so each session key is always a
            // string after init.
            if (DsGstOnline.Tables.Count > 0 && DsGstOnline.Tables[0].Rows.Count > 0)
            {
                DataRow row = DsGstOnline.Tables[0].Rows[0];
                if (!DBNull.Value.Equals(row["GSTIN"]))
                {
                    Session["GSTIN"] = row["GSTIN"].ToString();
                    // A 15-character GSTIN whose vGst is "1" is marked VALID under a session key
                    // equal to the GSTIN itself.
                    if (row["GSTIN"].ToString().Length == 15 && !DBNull.Value.Equals(row["vGst"]) && row["vGst"].ToString() == "1")
                        Session[row["GSTIN"].ToString()] = "VALID";
                }
                if (!DBNull.Value.Equals(row["USERNAME"]))
                    Session["GSTUID"] = row["USERNAME"].ToString();
                if (!DBNull.Value.Equals(row["MobileNo"]))
                    Session["GSTMOB"] = row["MobileNo"].ToString();
                if (!DBNull.Value.Equals(row["PARTYnAME"]))
                    Session["GSTPARTYNAME"] = row["PARTYnAME"].ToString();
                if (!DBNull.Value.Equals(row["EWApiUser"]))
                    Session["GSTEWBUID"] = row["EWApiUser"].ToString();
                if (!DBNull.Value.Equals(row["EWApiPassword"]))
                    Session["GSTEWBPWD"] = HttpUtility.UrlEncode(row["EWApiPassword"].ToString());
            }
        }
        // Every case here, including default, returns. Only "OnAct" breaks out to the tail below,
        // so an unknown or missing ActionType ends without the account JSON.
        switch (ActionType)
        {
            case "enterMivatia":
                GstReporting.GSTMivaTia gstMivaTia = new GstReporting.GSTMivaTia();
                gstMivaTia.InsertPartyTask();
                Response.Clear();
                Response.Write("ok");
                Response.End();
                return;
            case "OnAct":
                break;
            case "enlorupfl":
                DataSet dsUpData = GetData4Upload();
                Response.Write(SetJSON(dsUpData));
                return;
            // The request body is the JSON of a DataSet. Each column of row 0 of the first table
            // becomes an @column parameter of usp_gst_OnlineAct with QryTyp 3. For example,
            // {"t":[{"Username":"u1"}]} adds @Username = "u1", so the column names must match the
            // stored procedure's parameters.
            case "saveonline":
                string jsonSaveOnline = "";
                using (TextReader sr = new StreamReader(Request.InputStream))
                {
                    jsonSaveOnline = sr.ReadToEnd();
                }
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Ignore;
                string colnm = "", svcoln = "";
                DataSet dsOnline = Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(jsonSaveOnline);
                Microsoft.Practices.EnterpriseLibrary.Data.Database dbOnline = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
                System.Data.Common.DbCommand cmdOnline = dbOnline.GetStoredProcCommand("usp_gst_OnlineAct");
                dbOnline.AddInParameter(cmdOnline, "@QryTyp", DbType.Int32, 3);
                dbOnline.AddInParameter(cmdOnline, "@CodeNo", DbType.String, CodeNo);
                // Only row 0 is read. An empty first table makes the Rows[0] access throw.
                for (int k = 0; k < dsOnline.Tables[0].Columns.Count; k++)
                {
                    colnm = dsOnline.Tables[0].Columns[k].ColumnName;
                    svcoln = dsOnline.Tables[0].Rows[0][colnm].ToString();
                    dbOnline.AddInParameter(cmdOnline, "@" + colnm, DbType.String, svcoln);
                }
                new dataConnSQLGST().ExecuteNonQuery(DB.ID, AssYear, cmdOnline);
                Response.Write("{\"OK\":1}");
                return;
            case "changepassword":
                dataConnSQL dcSql = new dataConnSQL(DB.ID, AssYear);
                dcSql.ExecNonQry("usp_gst_OnlineAct", "@QryTyp~@CodeNo~@Password",
                    13, CodeNo, HttpUtility.UrlDecode(_nC["Password"]));
                Response.Write("{\"OK\":1}");
                return;
            case "savctdonline":
                // The posted form is turned back into a string and URL-decoded before being parsed
                // as a DataSet JSON. Its row 0 is then sent like "saveonline", but with QryTyp 4
                // and the CTDstate parameter.
                string strCTD = Request.Form.ToString();
                strCTD = HttpUtility.UrlDecode(strCTD);
                JsonSerializerSettings settingsCTD = new JsonSerializerSettings();
                settingsCTD.Formatting = Newtonsoft.Json.Formatting.None;
                settingsCTD.NullValueHandling = NullValueHandling.Ignore;
                string coln = "", sval = "";
                DataSet ds = Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(strCTD);
                Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
                System.Data.Common.DbCommand cmd = db.GetStoredProcCommand("usp_gst_OnlineAct");
                db.AddInParameter(cmd, "@QryTyp", DbType.Int32, 4);
                db.AddInParameter(cmd, "@CodeNo", DbType.String, CodeNo);
                db.AddInParameter(cmd, "@CTDstate", DbType.String, _nC["CTDstate"]);
                for (int k = 0; k < ds.Tables[0].Columns.Count; k++)
                {
                    coln = ds.Tables[0].Columns[k].ColumnName;
                    sval = ds.Tables[0].Rows[0][coln].ToString();
                    db.AddInParameter(cmd, "@" + coln, DbType.String, sval);
                }
                new dataConnSQLGST().ExecuteNonQuery(DB.ID, AssYear, cmd);
                Response.Write("{\"OK\":1}");
                return;
            case "setarn":
                if (_nC["arndate"] != "")
                {
                    // Accepts "/" or "-" as separators and reads the parts as day, month and year.
                    // The date is sent to the database formatted as dd-MMM-yyyy.
                    string[] dateArray = _nC["arndate"].ToString().Replace('/', '-').Split('-');
                    UpdateArnInformation(AssYear, CodeNo, _nC["arnno"].ToString(), new DateTime(Convert.ToInt32(dateArray[2]), Convert.ToInt32(dateArray[1]), Convert.ToInt32(dateArray[0])).ToString("dd-MMM-yyyy"), _nC["FormNo"].ToString());
                }
                else
                    UpdateArnInformation(AssYear, CodeNo, _nC["arnno"].ToString(), "", "");
                return;
            case "downloadAck":
                // AckTyp 1 selects the .pdf acknowledgement and any other number selects .zip. The
                // reply is the server-side file path, or an error text when the file is missing.
                string filePath = MapPath("../RenlarelDMS/uploadedFiles/ack_" + CodeNo);
                if (Convert.ToInt32(_nC["AckTyp"]) == 1) filePath += ".pdf";
                else filePath += ".zip";
                if (File.Exists(filePath))
                    Response.Write(filePath);
                else
                    Response.Write("Error:File Not Found");
                return;
            case "comissionarate":
                clspcommon objCommissionarate = new clspcommon();
                // AssYear has already passed Convert.ToInt16, so it is numeric. Substring(0, 4)
                // takes its first four digits and throws on a shorter value.
                DataSet dsCommissionarate = objCommissionarate.getCommissionarateList(Convert.ToInt32(_nC["AssYear"].Substring(0, 4)));
                Response.Write(SetJSON(dsCommissionarate));
                return;
            case "division":
                clspcommon objDivision = new clspcommon();
                DataSet dsDivision = objDivision.getDivisionList(_nC["comissionarate"], Convert.ToInt32(_nC["AssYear"].Substring(0, 4)));
                Response.Write(SetJSON(dsDivision));
                return;
            case "range":
                clspcommon objRange = new clspcommon();
                DataSet dsRange = objRange.getRangeList(_nC["division"], Convert.ToInt32(_nC["AssYear"].Substring(0, 4)));
                Response.Write(SetJSON(dsRange));
                return;
            default:
                return;
        }
        // Reached only for "OnAct". The provider-id update runs once per application folder,
        // guarded by the prvidup.txt marker file, and deleting that file makes it run again.
        setMivaTiaSession();
        if (!Directory.Exists(Server.MapPath("~/BrineVik/GstLog")))
            Directory.CreateDirectory(Server.MapPath("~/BrineVik/GstLog"));
        if (!File.Exists(Server.MapPath("~/BrineVik/GstLog/prvidup.txt")))
            UpProvIdtoMaster();
        // After an init request the data is already loaded, so it is fetched here only on the
        // other requests.
        if (DsGstOnline == null)
        {
            try
            {
                DsGstOnline = GetOnlineActData();
            }
            catch (Exception ex1)
            {
                JObject jobj = new JObject();
                jobj.Add("status", "error");
                jobj.Add("data", ex1.Message);
                Response.Write(JsonConvert.SerializeObject(jobj));
                Response.End();
            }
        }

        if (DsGstOnline.Tables.Count > 0)
        {
            // When the stored showpassword flag is "1" and SwRights has at least 39 characters,
            // the flag is replaced by the 39th character (index 38) of SwRights.
            if (DsGstOnline.Tables["onlineact"].Rows.Count > 0 && DsGstOnline.Tables["onlineact"].Rows[0]["showpassword"].ToString() == "1" && Session["SwRights"] != null && Session["SwRights"].ToString().Length >= 39)
                DsGstOnline.Tables["onlineact"].Rows[0]["showpassword"] = Session["SwRights"].ToString().Substring(38, 1);
            // Defaults to "3". The RegOpt values Composition_Scheme, ISD, TDS and TCS switch it to
            // 4, 6, 7 and 8.
            Session["FormType"] = "3";
            if (DsGstOnline.Tables[0].Rows.Count > 0)
            {
            string strCTD = DsGstOnline.Tables[0].Rows[0]["GSTINVDType"].ToString();
            EvraNia.GSTINDetails clgstindetails = new EvraNia.GSTINDetails();
            // When the stored GSTIN data is not INVALID and its upddate is more than two days old,
            // a request to this page with RegType=7010 is fired. BeginGetResponse has no callback,
            // so the refresh is not awaited, and any exception is ignored.
            string gstinJson = clgstindetails.CheckGSTINDBOnlineData(DsGstOnline.Tables[0].Rows[0]["GSTIN"].ToString());
            if (!gstinJson.Contains("INVALID"))
            {
                try
                {
                    var objgstin = (EvraNia.GSTINDetails.gstindetail)JsonConvert.DeserializeObject(gstinJson, typeof(EvraNia.GSTINDetails.gstindetail));
                    var strtsts = objgstin.dty;
                    if (clgstindetails.upddate < DateTime.Now.AddDays(-2))
                    {
                        // The base URL is everything before "brinevik/", found case-insensitively,
                        // with the page path then appended to it.
                        var strServerUrl = System.Web.HttpContext.Current.Request.Url.AbsoluteUri.Substring(0, System.Web.HttpContext.Current.Request.Url.AbsoluteUri.ToLower().IndexOf("brinevik/"));
                        strServerUrl = strServerUrl + "BrineVik/GstAjx.aspx?RegType=7010&ctin=" + objgstin.gstin;
                        var cgstReq = (HttpWebRequest)WebRequest.Create(strServerUrl);
                        cgstReq.BeginGetResponse(null, null);
                    }
                }
                catch (Exception ex1)
                {
                }
            }

            if (DsGstOnline.Tables[0].Rows[0]["RegOpt"].ToString() == "Composition_Scheme")
                Session["FormType"] = "4";
            else if (DsGstOnline.Tables[0].Rows[0]["RegOpt"].ToString() == "ISD")
                Session["FormType"] = "6";
            else if (DsGstOnline.Tables[0].Rows[0]["RegOpt"].ToString() == "TDS")
                Session["FormType"] = "7";
            else if (DsGstOnline.Tables[0].Rows[0]["RegOpt"].ToString() == "TCS")
                Session["FormType"] = "8";
            }

            // With ftally=1 the session credentials are copied again, without clearing them first.
            // PAN and Aadhaar come from the client details, and userid is set to "0". The latest
            // download dates are appended as the table tblfrmlst.
            if (!string.IsNullOrEmpty(_nC["ftally"]) && _nC["ftally"] == "1")
            {
                if (DsGstOnline.Tables.Count > 0 && DsGstOnline.Tables[0].Rows.Count > 0)
                {
                    DataRow row = DsGstOnline.Tables[0].Rows[0];
                    if (!DBNull.Value.Equals(row["GSTIN"]))
                        Session["GSTIN"] = row["GSTIN"].ToString();
                    if (!DBNull.Value.Equals(row["USERNAME"]))
                        Session["GSTUID"] = row["USERNAME"].ToString();
                    if (!DBNull.Value.Equals(row["MobileNo"]))
                        Session["GSTMOB"] = row["MobileNo"].ToString();
                    if (!DBNull.Value.Equals(row["PARTYnAME"]))
                        Session["GSTPARTYNAME"] = row["PARTYnAME"].ToString();
                    if (!DBNull.Value.Equals(row["EWApiUser"]))
                        Session["GSTEWBUID"] = row["EWApiUser"].ToString();
                    if (!DBNull.Value.Equals(row["EWApiPassword"]))
                        Session["GSTEWBPWD"] = HttpUtility.UrlEncode(row["EWApiPassword"].ToString());

                    EvraNia.Coffice objcoset = new EvraNia.Coffice();
                    DataRow dr0 = objcoset.GetClientDetailDro("Name", CodeNo);
                    string ltpan = "";
                    string ltaadhar = "";
                    if (dr0 != null)
                    {
                        ltpan = dr0["paccno"].ToString().Trim();
                        ltaadhar = dr0["AadharNo"].ToString().Trim();
                    }
                    Session["GSTPAN"] = ltpan;
                    Session["GSTAADHAAR"] = ltaadhar;
                    Session["userid"] = "0";
                }
                //get invoice max dt
                string strqry = "";
                // Returns one row per form "1" and "2" with the latest serverdowndate from the
                // GSTR-1 JSON table. It adds a "3b" row with the latest update_date of the 3B
                // data, all for this party code.
                strqry = "SELECT codeno,form,MAX(serverdowndate)serverdowndate FROM dbo.tbl_gst_GSTR1JSON ";
                strqry += " WHERE codeno=@CodeNo AND form IN('1','2') GROUP BY codeno,form ";
                strqry = strqry + " UNION ALL ";
                strqry = strqry + " SELECT codeno,'3b',MAX(update_date) FROM dbo.tbl_gst_GSTR_3BGET WHERE codeno=@CodeNo GROUP BY codeno";
                Microsoft.Practices.EnterpriseLibrary.Data.Database db0 = new EvraNia.Function.Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
                System.Data.Common.DbCommand cmdFrm = db0.GetSqlStringCommand(strqry);
                db0.AddInParameter(cmdFrm, "@CodeNo", DbType.String, CodeNo ?? "");
                DataSet dsfrm = db0.ExecuteDataSet(cmdFrm);
                dsfrm.Tables[0].TableName = "tblfrmlst";
                // Merge adds the table under its name tblfrmlst to DsGstOnline.
                DsGstOnline.Merge(dsfrm.Tables[0]);
            }
            /************************************/
            //Shared Notice Resend For Conitnuity
            GstHandler.Repository.repAdditionalNotices objGst = new GstHandler.Repository.repAdditionalNotices();
            // The static codeno is set before GetNoticeNotification is called, and the notices
            // table is then merged into the reply.
            Handler.HandlerCommon.codeno = CodeNo;
            var dtNotices = objGst.GetNoticeNotification();
            DsGstOnline.Merge(dtNotices);
            /************************************/
            string demoJson = IsRegistered(DsGstOnline.Tables[2]);
            if (demoJson != "")
            {
                return;
            }
            try
            {
                // Stamps the reply time. A missing row or column is ignored.
                DsGstOnline.Tables[0].Rows[0]["returnDate"] = DateTime.Now;
            }
            catch { }
            // Serialized with nulls included, so every column appears in the JSON.
            Response.Write(SetJSON(DsGstOnline));
            return;
        }
    }
    /// <summary>
    /// Stores "code#year~time" in the session. It is replaced only when the code#year part changes,
    /// so the time of the first visit for a pair is kept. For example, CodeNo "A1" with AssYear
    /// 2020 gives "A1#2020~" followed by DateTime.Now.ToString().
    /// </summary>
    void setMivaTiaSession()
    {
        DateTime localDate = DateTime.Now;
        String cult = localDate.ToString();
        if (Session["CodeYearTime"] == null)
        {
            Session["CodeYearTime"] = CodeNo + "#" + AssYear.ToString() + "~" + cult;
        }
        else
        {
            if (Session["CodeYearTime"] != null)
                if (Session["CodeYearTime"].ToString().Split('~')[0] !=
                    CodeNo + "#" + AssYear.ToString()
                    )
                    Session["CodeYearTime"] = CodeNo + "#" + AssYear.ToString() + "~" + cult;
        }
    }
    /// <summary>
    /// Builds a single-row table named onlineact whose CTDUsername is the DBNOUPDATE marker and
    /// whose DBYr is a comma-separated list of the years to update, in previous, current, next
    /// order. For example, AssYear 2022 with updateCy and updateNy gives "2022,2023".
    /// </summary>
    string GetDbUpdateJson(bool updateCy, bool updatePy, bool updateNy)
    {
        DataTable dt = new DataTable("onlineact");

        dt.Columns.Add("CTDUsername", typeof(string));
        dt.Columns.Add("DBYr", typeof(string));
        dt.AcceptChanges();
        string YearList = "";

        if (updatePy) YearList += (YearList == string.Empty ? "" : ",") + (AssYear - 1).ToString();
        if (updateCy) YearList += (YearList == string.Empty ? "" : ",") + (AssYear).ToString();
        if (updateNy) YearList += (YearList == string.Empty ? "" : ",") + (AssYear + 1).ToString();

        DataRow dr = dt.NewRow();
        dr["CTDUsername"] = "DBNOUPDATE";
        dr["DBYr"] = YearList;
        dt.Rows.Add(dr);
        dt.AcceptChanges();
        DataSet ds = new DataSet();
        ds.Tables.Add(dt);
        return SetJSON(ds);
    }
    /// <summary>
    /// Saves the ARN number, date and form number with QryTyp 6. The parameters shadow the fields
    /// of the same names.
    /// </summary>
    void UpdateArnInformation(int AssYear, string CodeNo, string arnno, string arndate, string ArnFormNo)
    {
        dataConnSQL dcSql = new dataConnSQL(GSTExtLib.DB.ID, AssYear);
        dcSql.ExecNonQry("usp_gst_OnlineAct", "@QryTyp~@CodeNo~@arnno~@arndate~@ArnFormNo", 6, CodeNo, arnno, arndate, ArnFormNo);
    }
    /// <summary>
    /// Assembles the enrollment upload data. It takes the party's info tables, removes pmbank rows
    /// with no bankdetail match, adds the mandatory-field errors, turns stored document names into
    /// URLs under the Curl parameter, and collects missing-file errors. It finally adds the tables
    /// tblerror, docfilenames and logindata.
    /// </summary>
    DataSet GetData4Upload()
    {
        GstFun gstFun = new GstFun();
        DataSet dsPinfoFnwise = gstFun.GetPinfoDataForEnrollment(CodeNo, AssYear);
        DataTable tbErrors = new DataTable("tblerror");
        string docFilenames = "";

        //Error SrNo
        tbErrors.Columns.Add("SrNo");
        tbErrors.Columns.Add("Decription");

        DataSet dsOnline = GetOnlineActData();

        string[] DtTbnames = new string[] { "tblgst", "propdata", "tblpr", "addressDetail", "addressDetailadd", "bankdetail", "tbladditionalSignatory", "tblDDO" };
        DataTable pmBankTb = dsPinfoFnwise.Tables["pmbank"];
        DataTable bankTb = dsPinfoFnwise.Tables["bankdetail"];
        // After a removal the index is stepped back, so the row that moved into slot i is not
        // skipped.
        for (int i = 0; i < pmBankTb.Rows.Count; i++)
        {
            DataRow dr1 = pmBankTb.Rows[i];
            DataRow[] dr2 = bankTb.Select("BankID=" + dr1["BankID"].ToString());
            if (dr2.Length == 0)
            {
                pmBankTb.Rows.RemoveAt(i);
                i--;
            }
        }
        dsPinfoFnwise.AcceptChanges();

        DataSet dstbMandatory = new GstFun().GetErrors(CodeNo, AssYear, "Enrollment");
        dstbMandatory.Tables[0].TableName = "tblMandatoryErr";
        // Copy is needed because a DataTable can belong to only one DataSet.
        dsPinfoFnwise.Tables.Add(dstbMandatory.Tables[0].Copy());
        string proofName = "";
        // tblgst comes first in DtTbnames, so proofName is set from its first row before tblpr is
        // processed. filecol is the document column that goes into DocFullPath. filecolIndi is a
        // second column that is rewritten in place.
        for (int i = 0; i < DtTbnames.Length; i++)
        {
            dsPinfoFnwise.Tables[DtTbnames[i]].Columns.Add("DocFullPath");
            string tbname = dsPinfoFnwise.Tables[DtTbnames[i]].TableName;
            string filecol = "";
            string filecolIndi = "";
            if (tbname == "tblgst")
            {
                filecol = "ProofConstDocsName";
                proofName = dsPinfoFnwise.Tables[DtTbnames[i]].Rows[0]["ConstituBuss"].ToString();
            }
            else if (tbname == "tblpr")
            {
                filecol = "DocName";
                filecolIndi = "photoDocName";
            }
            else if (tbname == "tblDDO")
            {
                filecol = "photoDocName";
            }
            else if (tbname == "addressDetail")
            {
                filecol = "DocName";
                filecolIndi = "ProofPrincipalPlaceDocName";
            }
            else if (tbname == "addressDetailadd")
            {
                filecol = "DocName";
            }
            else if (tbname == "bankdetail")
            {
                filecol = "BankDocPath";
            }
            else if (tbname == "propdata")
            {
                filecol = "propImage";
            }
            else if (tbname == "tbladditionalSignatory")
            {
                filecol = "ProofDocName";
                filecolIndi = "PhotoDocName";
            }
            for (int j = 0; j < dsPinfoFnwise.Tables[DtTbnames[i]].Rows.Count; j++)
            {
                if (filecol == "") continue;
                DataRow dr = dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j];
                if (tbname == "propdata")
                {
                    // Only propdata rows with statu 1 are checked for documents.
                    if (Convert.ToInt32(dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j]["statu"].ToString()) != 1)
                        continue;
                }
                else if (tbname == "bankdetail" && dr["NotIncludeInEnrollment"].ToString().ToLower() == "true")
                {
                    string bankid = dr["BankID"].ToString();
                    DataRow[] drb = dsPinfoFnwise.Tables["pmbank"].Select("bankid=" + bankid);
                    for (int b = 0; b < drb.Length; b++)
                        dsPinfoFnwise.Tables["pmbank"].Rows.Remove(drb[b]);
                    dsPinfoFnwise.Tables[DtTbnames[i]].Rows.Remove(dr);
                    j--;
                    continue;
                }
                string path = MapPath("../RenlarelDMS/uploadedFiles");
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                string physicalPath = "";
                // For tblpr of a PRO constitution, a found photo becomes a URL and a missing one
                // is not reported. tbladditionalSignatory always reports a missing photo as "Photo
                // not Found". addressDetail and non-PRO tblpr do the same only when RegType is not
                // 4.
                if (tbname == "tblpr" || tbname == "tbladditionalSignatory" || tbname == "addressDetail")
                {
                    if (tbname == "tblpr" && proofName == "PRO" && RegType != 4)
                    {
                        physicalPath = path + "\\" + dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j][filecolIndi].ToString();
                        if (File.Exists(physicalPath))
                        {
                            dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j][filecolIndi] = _nC["Curl"] + "RenlarelDMS/uploadedFiles/" + dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j][filecolIndi].ToString();
                            docFilenames += dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j][filecolIndi].ToString() + "@~@";
                        }
                    }
                    else if (tbname == "tbladditionalSignatory" || (tbname == "addressDetail" && RegType != 4 || tbname == "tblpr" && proofName != "PRO" && RegType != 4))
                    {
                        physicalPath = path + "\\" + dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j][filecolIndi].ToString();
                        if (File.Exists(physicalPath))
                        {
                            dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j][filecolIndi] = _nC["Curl"] + "RenlarelDMS/uploadedFiles/" + dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j][filecolIndi].ToString();
                            docFilenames += dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j][filecolIndi].ToString() + "@~@";
                        }
                        else
                        {
                            DataRow errorRow = tbErrors.NewRow();
                            // The serial number is the row count plus one at creation time. A row
                            // that is not added does not use up a number.
                            errorRow["SrNo"] = Convert.ToString(tbErrors.Rows.Count + 1);
                            errorRow["Decription"] = "Photo not Found";
                            if (errorRow["Decription"].ToString().Trim() != "")
                                tbErrors.Rows.Add(errorRow);
                        }
                    }
                }
                // A found main document gets its URL in DocFullPath. A missing one gets a
                // table-specific message, and RegType 2 or 4 keeps every such message out of
                // tblerror.
                physicalPath = path + "\\" + dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j][filecol].ToString();
                if (File.Exists(physicalPath))
                {
                    dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j]["DocFullPath"] = _nC["Curl"] + "RenlarelDMS/uploadedFiles/" + dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j][filecol].ToString();
                    docFilenames += dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j]["DocFullPath"].ToString() + "@~@";
                }
                else
                {
                    DataRow errorRow = tbErrors.NewRow();
                    errorRow["SrNo"] = Convert.ToString(tbErrors.Rows.Count + 1);

                    if (tbname == "tblgst" && RegType != 2 && RegType != 4)
                        errorRow["Decription"] = "Document of Proof of Constitution not Found";

                    else if (tbname == "tblpr" && RegType != 2 && RegType != 4)
                    {
                        if (dr["prAuthorised"].ToString().Trim() == "1")
                            errorRow["Decription"] = "Proof of Appointment not found";
                    }
                    else if (tbname == "addressDetail" && RegType != 2 && RegType != 4)
                        errorRow["Decription"] = "Principal Place Address Proof not found";
                    else if (tbname == "bankdetail" && RegType != 4)
                    {
                        // The account number for the message comes from the pmbank row with the
                        // same bank id. Without one, the generic message is used.
                        DataView dv = dsPinfoFnwise.Tables["pmbank"].DefaultView;
                        dv.RowFilter = "bankid=" + dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j]["bankID"].ToString();
                        if (dv.Count == 0)
                            errorRow["Decription"] = "Bank Document proof not found";
                        else
                            errorRow["Decription"] = "Bank Document proof not found for A/C No." + dv[0]["bankno"].ToString();
                    }
                    else if (tbname == "propdata" && RegType != 4)
                    {
                        if (dsPinfoFnwise.Tables[DtTbnames[i]].Rows[j]["statu"].ToString() == "1")
                            errorRow["Decription"] = "Photo of Prop / Partner not found";
                    }
                    else if (tbname == "tbladditionalSignatory")
                        errorRow["Decription"] = "Additional Signatory Proof of Document not found";
                    if (errorRow["Decription"].ToString().Trim() != "" && RegType != 2 && RegType != 4)
                        tbErrors.Rows.Add(errorRow);
                }
            }
        }

        // Blank portal user names and passwords are reported from the first online account row
        // unless RegType is 2 or 4.
        if (dsOnline.Tables[0].Rows[0]["Username"].ToString() == "" && RegType != 2 && RegType != 4)
        {
            DataRow errorRow = tbErrors.NewRow();
            errorRow["SrNo"] = Convert.ToString(tbErrors.Rows.Count + 1);
            errorRow["Decription"] = "User Name cann't be blank";
            tbErrors.Rows.Add(errorRow);
        }
        if (dsOnline.Tables[0].Rows[0]["Password"].ToString() == "" && RegType != 2 && RegType != 4)
        {
            DataRow errorRow = tbErrors.NewRow();
            errorRow["SrNo"] = Convert.ToString(tbErrors.Rows.Count + 1);
            errorRow["Decription"] = "Password cann't be blank";
            tbErrors.Rows.Add(errorRow);
        }

        dsPinfoFnwise.Tables.Add(tbErrors);
        DataTable dtFileName = new DataTable("docfilenames");
        dtFileName.Columns.Add("DocFileNames");
        if (docFilenames.Trim() != "")
        {
            DataRow dr = dtFileName.NewRow();
            // Removes the trailing three-character "@~@" separator.
            dr["DocFileNames"] = docFilenames.Substring(0, docFilenames.Length - 3);
            dtFileName.Rows.Add(dr);
        }
        dsPinfoFnwise.Tables.Add(dtFileName);

        dsOnline.Tables[0].TableName = "logindata";
        dsPinfoFnwise.Tables.Add(dsOnline.Tables[0].Copy());

        return dsPinfoFnwise;
    }
    DataSet GetOnlineActData()
    {
        GstFun gstFun = new GstFun();
        return gstFun.GetOnlineActData(AssYear, CodeNo);
    }
    /// <summary>
    /// Serializes compactly with nulls included. A DataSet becomes an object with one property per
    /// table name, each holding an array of rows.
    /// </summary>
    string SetJSON(DataSet DsJ)
    {
        JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
        jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
        jsonSettings.NullValueHandling = NullValueHandling.Include;
        return JsonConvert.SerializeObject(DsJ, jsonSettings);
    }
    /// <summary>
    /// Fills in missing portal credentials from the party's older state record. The party-count
    /// report is sent once, guarded by NoOfClientRpt.rpt, and the method stops when both
    /// credentials are already set. The vrn of the latest pmnam row picks the source by its first
    /// two digits: 23, 08 or 09. The found values are saved with QryTyp 4 and CTDstate set to that
    /// prefix.
    /// </summary>
    void updateUserIdPwd()
    {
        string Mcname = "";
        string onLineUserId = "";
        string ctdUserName = "";
        string ctdPassword = "";
        string dbName = EvraNia.DBConnect.GetDbName();

        GstFun gstFun = new GstFun();
        DataSet dscli = gstFun.GetOnlineActData(AssYear, CodeNo);
        if (dscli.Tables[0].Rows.Count > 0)
        {
            onLineUserId = dscli.Tables[0].Rows[0]["CTDUsername"].ToString();
            ctdPassword = dscli.Tables[0].Rows[0]["CTDPassword"].ToString();
        }

        if (!File.Exists(Server.MapPath("NoOfClientRpt.rpt")) && dscli.Tables.Count > 1)
        {
            // The second table's first cell holds the party count that is reported.
            string Msg = "Gst Parties Count: " + dscli.Tables[1].Rows[0][0].ToString();
            EvraNia.CoSettings.sendErrorReportToCMS(EvraNia.CMSSettings.CmsUserId, 8, Msg, DateTime.Now, "GSTPartyCount", "GSTPartyCount");
            File.WriteAllText(Server.MapPath("NoOfClientRpt.rpt"), Msg);
        }
        if (onLineUserId != "" && ctdPassword != "") return;

        var db = new Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
        DbCommand vrnCmd = db.GetSqlStringCommand("select top 1 vrn from pmnam where CodeNo=@CodeNo and nameid=(select max(nameid) from pmnam where CodeNo=@CodeNo)");
        db.AddInParameter(vrnCmd, "@CodeNo", DbType.String, CodeNo ?? "");
        object objMc = db.ExecuteScalar(vrnCmd);
        // Concatenating with "" turns null or DBNull into an empty string.
        try { Mcname = objMc + ""; }
        catch { }

        // A stored user id that differs from the vrn stops the method, so an existing different
        // login is not overwritten.
        if (onLineUserId != "" && onLineUserId != Mcname) return;

        // Length above 2 is required before the two-character prefix is taken.
        if (Mcname.Length > 2)
        {
            if (Mcname.Substring(0, 2) == "23")
            {
                if (!new GstFun().IsDataBaseExist(AssYear, 63)) return;
                db = new Function().GetDatabaseConnection(63, AssYear);
                DbCommand pwdCmd = db.GetSqlStringCommand("select pwd From tbl_mpvat_PermanentInfo Where ClientId=@ClientId");
                db.AddInParameter(pwdCmd, "@ClientId", DbType.String, CodeNo ?? "");
                object objCTDPassword = db.ExecuteScalar(pwdCmd);
                try { ctdPassword = objCTDPassword + ""; }
                catch { }
                db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
                DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_OnlineAct");
                db.AddInParameter(dbCmd, "@QryTyp", DbType.Int32, 4);
                db.AddInParameter(dbCmd, "@CodeNo", DbType.String, CodeNo);
                db.AddInParameter(dbCmd, "@CTDstate", DbType.String, "23");
                if (Mcname.Trim() != "") db.AddInParameter(dbCmd, "@CTDUsername", DbType.String, Mcname);
                if (ctdPassword.Trim() != "") db.AddInParameter(dbCmd, "@CTDPassword", DbType.String, ctdPassword);
                new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, AssYear, dbCmd);
            }
            else if (Mcname.Substring(0, 2) == "08")
            {
                // This branch queries the office database connection opened above, not a year
                // database.
                DbCommand pwdCmd = db.GetSqlStringCommand("select top 1 LoginPwd From tbl_rvt_FirmCLose_Detail Where clientId=@ClientId and isnull(isTransfer,0)=1");
                db.AddInParameter(pwdCmd, "@ClientId", DbType.String, CodeNo ?? "");
                object objCTDPassword = db.ExecuteScalar(pwdCmd);
                try { ctdPassword = objCTDPassword + ""; }
                catch { }
                db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
                DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_OnlineAct");
                db.AddInParameter(dbCmd, "@QryTyp", DbType.Int32, 4);
                db.AddInParameter(dbCmd, "@CodeNo", DbType.String, CodeNo);
                db.AddInParameter(dbCmd, "@CTDstate", DbType.String, "08");
                if (Mcname.Trim() != "") db.AddInParameter(dbCmd, "@CTDUsername", DbType.String, Mcname);
                if (ctdPassword.Trim() != "") db.AddInParameter(dbCmd, "@CTDPassword", DbType.String, ctdPassword);
                new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, AssYear, dbCmd);
            }
            else if (Mcname.Substring(0, 2) == "09")
            {
                if (!new GstFun().IsDataBaseExist(AssYear, 62)) return;
                db = new Function().GetDatabaseConnection(62, AssYear);
                DbCommand pwdCmd = db.GetSqlStringCommand("select top 1 RCPwd From tbl_upvt_PermanentInfo Where ClientId=@ClientId");
                db.AddInParameter(pwdCmd, "@ClientId", DbType.String, CodeNo ?? "");
                object objCTDPassword = db.ExecuteScalar(pwdCmd);
                try { ctdPassword = objCTDPassword + ""; }
                catch { }
                db = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
                DbCommand dbCmd = db.GetStoredProcCommand("usp_gst_OnlineAct");
                db.AddInParameter(dbCmd, "@QryTyp", DbType.Int32, 4);
                db.AddInParameter(dbCmd, "@CodeNo", DbType.String, CodeNo);
                db.AddInParameter(dbCmd, "@CTDstate", DbType.String, "09");
                if (Mcname.Trim() != "") db.AddInParameter(dbCmd, "@CTDUsername", DbType.String, Mcname);
                if (ctdPassword.Trim() != "") db.AddInParameter(dbCmd, "@CTDPassword", DbType.String, ctdPassword);
                new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, AssYear, dbCmd);
            }
        }
    }
    /// <summary>
    /// Caches the licensed year in the session and sets FinancialYear, for example "2020-2021".
    /// When the licensed year is below AssYear, the top-client table has exactly five rows and this
    /// code is not among them, it writes a Demo licence JSON listing those five codes and returns
    /// "demo". Otherwise it returns "".
    /// </summary>
    string IsRegistered(DataTable TblTopClient)
    {
        string isRegisterd = "";
        if (Session["LicUpToGST"] == null)
            Session["LicUpToGST"] = EvraNia.UserPermission.getInstalledSwYear(16);
        string AllCodes = "";
        Session["FinancialYear"] = AssYear + "-" + Convert.ToString(AssYear + 1);
        if (Convert.ToInt32(Session["LicUpToGST"].ToString()) < AssYear && TblTopClient.Rows.Count == 5)
        {
            DataRow[] ri = TblTopClient.Select("codeno = '" + CodeNo + "'");
            if (ri.Length <= 0)
            {
                for (int i = 0; i < TblTopClient.Rows.Count; i++)
                    AllCodes = AllCodes + TblTopClient.Rows[i]["codeno"].ToString().Trim() + ", ";
                // Cuts off the trailing ", ", so "A, B, C, D, E, " becomes "A, B, C, D, E".
                AllCodes = AllCodes.Substring(0, AllCodes.LastIndexOf(','));
                DataTable dt = new DataTable();
                dt.TableName = "license";
                dt.Columns.Add("license");
                dt.Columns.Add("Codes");
                dt.AcceptChanges();
                DataRow iRow = dt.NewRow();
                iRow["license"] = "Demo";
                iRow["Codes"] = AllCodes;
                dt.Rows.Add(iRow);
                dt.AcceptChanges();
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                Response.Write(SetJSON(ds));
                isRegisterd = "demo";
            }
        }
        return isRegisterd;
    }
    /// <summary>
    /// Runs QryTyp 11 once and then creates the marker file that Page_Load checks to skip it later.
    /// </summary>
    void UpProvIdtoMaster()
    {
        dataConnSQL dcSql = new dataConnSQL(DB.ID, AssYear);
        dcSql.ExecNonQry("usp_gst_OnlineAct", "@QryTyp", 11);
        File.Create(Server.MapPath("~/BrineVik/GstLog/prvidup.txt"));
    }
    /// <summary>
    /// The current year is always checked. The previous year is checked only when AssYear is above
    /// 2017 and is otherwise flagged false, but it is forced back to true when AssYear is 2017. The
    /// next year is checked only when the highest registered year for this software is at least
    /// AssYear + 1, and otherwise stays true.
    /// </summary>
    void eSetUpdateVariables(out Boolean isCyUpdated, out Boolean isPyUpdated, out Boolean isNyUpdated)
    {
        isCyUpdated = isPyUpdated = isNyUpdated = true;
        isCyUpdated = EvraNia.DBConnect.IsDBUpdated(DB.ID, AssYear);
        if (AssYear > 2017)
            isPyUpdated = EvraNia.DBConnect.IsDBUpdated(GSTExtLib.DB.ID, AssYear - 1);
        else
            isPyUpdated = false;
        string sql = "Select Max([Year]) From dbo.tbl_co_AppDatabases Where SoftId=16";
        dataConnSQL dc = new dataConnSQL(sSoftwares.OfficeDB, 0);
        string objYear = dc.ExecSclrQryText(sql);
        int ny = 0, next = AssYear + 1;
        // A null or non-numeric result leaves ny at 0, so the next year is then never checked.
        int.TryParse(objYear ?? "", out ny);
        if (next <= ny)
            isNyUpdated = EvraNia.DBConnect.IsDBUpdated(DB.ID, next);

        if (AssYear - 1 == 2016)
            isPyUpdated = true;
    }
}
