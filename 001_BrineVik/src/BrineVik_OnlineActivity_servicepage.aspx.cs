/*
 * Answers client requests in the form of a single action parameter and writes a JSON text, or for
 * the captcha handlers a bare string, back as the entire response. Page_Load copies the request
 * parameters into nvc, and a switch on "action" runs exactly one handler. Most handlers create a
 * fresh GstOnlineActivity, call one portal operation, wrap the reply as
 * {"status":"success","data":...} or a failed object carrying the exception message, and finish
 * with writeToEnd. State shared between requests lives in the session: GstCodeNo selects the
 * client, and GetGSTNCredential stores portal credentials there. Many fetch handlers also log out
 * of the portal afterwards, controlled by the islogout parameter.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using GSTREFiling;
using System.Data;
using System.Collections.Specialized;
using Newtonsoft.Json;
using GSTRJson;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;


public partial class BrineVik_OnlineActivity_servicepage : System.Web.UI.Page
{
    /// <summary>
    /// Snapshot of Request.Params, which merges query string, form, cookies and server variables;
    /// every handler reads its inputs from here rather than from Request directly.
    /// </summary>
    private NameValueCollection nvc;
    private string action;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Server cacheability allows the output to be cached on the server but not by the client.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        nvc = new NameValueCollection(Request.Params);
        action = nvc["action"];
        // writeToEnd calls Response.End, which aborts the request, so a missing action never
        // reaches the switch.
        if (string.IsNullOrEmpty(action))
            writeToEnd("Invalid use of url !");
        
        // Each case delegates to a handler that writes its own response; an unrecognised action
        // gets the fixed text "->".
        switch (action)
        {
            case "get_gstnCredential":
                    GetGSTNCredential();
                break;

            case "logout_gstwotp":
                LogoutGSTWOTP();
                break;

            case "get_gstnledgerdata":              
                GetGSTNLedgerDataWOTP();                 
                break;

            case "get_gstnledgerdatadetails":
                get_gstnledgerdatadetails();
                break;

            case "get_gstnServCashledgerdata":
                GetGSTNServCashLedgerDataWOTP();
                break;

            case "get_gstnServCreditledgerdata":
                GetGSTNServCreditLedgerDataWOTP();
                break;

            case "get_gstnServRetLibledgerdata":
                GetGSTNServRetLibLedgerDataWOTP();
                break;

            case "get_G3BGetDataWOTP":
                GetGSTR3BDataWOTP();
                break;

            case "getcaptcahWOTP":
                  GetCaptchaWOTP();
                break;

            case "logingstmainprocWOTP":
                MainProcLoginGstWOTP();
                break;
            case "GETGSTCaptcha":
                GETGSTCaptcha();
                break;
            case "ImportFromGSTN":
                ImportFromGSTN();
                break;
            case "Getdistrict":
                Getdistrict();
                break;
            case "GetGSTN_Turnover":
                GetGSTN_Turnover();
                break;
            case "BulkAadharVeri":
                BulkAadharVeri();
                break;
            case "get_gstnDRC03":
                get_gstnDRC03();
                break;
            case "get_gstnDRC03_byARN":
                get_gstnDRC03_byARN();
                break;
            default:
                writeToEnd("->");
                break;
        }
    }
    #region "DRC03 PDF"
    /// <summary>
    /// Fetches a DRC03 PDF for an ARN. Every request field read here must be present, because
    /// ToString on a missing key throws outside any try block. GstCodeNo must also be in the
    /// session.
    /// </summary>
    private void get_gstnDRC03_byARN()
    {
        string jsonStatus = "";
        string result = string.Empty;
        string codeno = string.Empty;
        string arnNo = nvc["arn"].ToString();
        string caseId = nvc["caseId"].ToString();
        string caseTypeCd = nvc["caseTypeCd"].ToString();
        string entityNum = nvc["entityNum"].ToString();
        string jurisdictionalTypeCd = nvc["jsonsite"].ToString();
        string caseFolderId = nvc["caseFolderId"].ToString();
        string docJson = nvc["itemJson"].ToString();
        string year = nvc["GstAssyear"].ToString();
        
        codeno = Session["GstCodeNo"].ToString();  
        JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
        jsonSettings.Formatting = Formatting.Indented;
        jsonSettings.NullValueHandling = NullValueHandling.Ignore;
        GSTRJson_DRC03.Root jsondata = null;
        GSTRJson_DRC03_Old.Root jsondata2 = null;
        bool isOldJson = false;
        // The newer DRC03 model is tried first; any deserialization failure falls back to the old
        // model, and a failure there escapes the handler.
        try
        {
              jsondata = JsonConvert.DeserializeObject<GSTRJson_DRC03.Root>(docJson, jsonSettings);      
        }
        catch
        {
            isOldJson = true;
            jsondata2 = JsonConvert.DeserializeObject<GSTRJson_DRC03_Old.Root>(docJson, jsonSettings);
        }
        string docId = "";
        // docId is the id of the first dcupdtls entry; with no entries it stays an empty string.
        if(!isOldJson)
        {
            if (jsondata.vp.pysum.dcupdtls.Count > 0)
                docId = jsondata.vp.pysum.dcupdtls[0].id.ToString();
        }
        else
        {
            if (jsondata2.vp.pysum.dcupdtls.Count > 0)
                docId = jsondata2.vp.pysum.dcupdtls[0].id.ToString();
        }
        var reqJson = "";
        // The request body is built by hand: arn "A1" and docId "7" give
        // {"arn":"A1","docIdList":["7"]}.
        reqJson = "{\"arn\":\"" + arnNo + "\",\"docIdList\":[\"" + docId + "\"]}";
        try
        {
            GSTREFiling.GstOnlineActivity objWeb = new GSTREFiling.GstOnlineActivity();
          result= objWeb.get_gstnDRC03_pdf(reqJson, docId, arnNo, caseId, entityNum, caseTypeCd, caseFolderId, jurisdictionalTypeCd, year, codeno);

            // The result is inserted unquoted as the data value, so it must already be JSON text.
            jsonStatus = "{\"status\":\"success\",\"data\":" + result + "}";
        }
        catch (Exception ex)
        {
            jsonStatus = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(jsonStatus);
    }
    #endregion "DRC03 PDF"
    #region "Get GSTN DRC03"
    /// <summary>
    /// Fetches DRC03 data between the fromdate and todate parameters; missing dates throw inside
    /// the try and come back as a failed status.
    /// </summary>
    private void get_gstnDRC03()
    {
        string strJson = string.Empty;
        string codeno = string.Empty;
        bool isSearch=false;
        try
        {
            GSTREFiling.GstOnlineActivity objWeb = new GSTREFiling.GstOnlineActivity();
            string getJson;
                string fromdate = nvc["fromdate"].ToString();
                string todate = nvc["todate"].ToString();
                getJson = objWeb.get_gstnDRC03(fromdate, todate);

            // Convert.ToBoolean returns false for a missing value, accepts "true"/"false" in any
            // case, and throws FormatException (reported as failed) for other text.
            if (Convert.ToBoolean(nvc["islogout"]))
                objWeb.LogOutGst();

            strJson = "{\"status\":\"success\",\"data\":" + getJson + "}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }
    #endregion "Get GSTN DRC03"
    #region "Bulk Aadhar Verification"
    /// <summary>
    /// Runs the portal's Aadhaar verification call and optionally logs out before checking the
    /// reply.
    /// </summary>
    public void BulkAadharVeri()
    {
        string jsonStatus = string.Empty;
        try
        {
            GSTREFiling.GstOnlineActivity objWeb = new GSTREFiling.GstOnlineActivity();
            string getRertnJson = objWeb.GetAadharVeri();

            if (Convert.ToBoolean(nvc["islogout"]))
                objWeb.LogOutGst();

            // Any reply that contains "error" anywhere is treated as failure, and its full text
            // becomes the failure message.
            if(getRertnJson.Contains("error"))
                throw new Exception(getRertnJson);
            

            jsonStatus = "{\"status\":\"success\",\"data\":" + getRertnJson + "}";

            jsonStatus = "{\"status\":\"success\",\"data\":" + jsonStatus + "}";

        }
        catch (Exception ex)
        {
            jsonStatus = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(jsonStatus);
    }
    #endregion "Bulk Aadhar Verification"

    #region " Functions Without OTP"

    /// <summary>
    /// Function to get GSTN Credential
    /// </summary>
    public void GetGSTNCredential()
    {
        // Loads the stored portal username and password for the session's client and returns the
        // query result.
        string jsonStatus = string.Empty;
        DataSet ds = new DataSet();
        string compCode = string.Empty;
        try
        {
            // The year selects which yearly database GetDatabaseString connects to; a missing or
            // non-numeric year fails here and is reported as failed.
            int year = Convert.ToInt32(nvc["year"]);
            compCode = Session["GstCodeNo"].ToString();
            
            string connStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID,year);
            using (SqlConnection objSQLConn = new SqlConnection(connStr))
            {
                objSQLConn.Open();
                SqlCommand objSQLComm = new SqlCommand("usp_gst_onlineActivity", objSQLConn);
                objSQLComm.CommandType = System.Data.CommandType.StoredProcedure;
                objSQLComm.Parameters.Add(new SqlParameter("@codeno", compCode));
                objSQLComm.Parameters.Add(new SqlParameter("@action", "get_gstnCredential"));
                new dataConnSQLGST().Fill(objSQLComm, ds);
                if (ds.Tables.Count > 0)
                {
                    // When several rows are returned, the last row's credentials are the ones left
                    // in the session for later portal calls.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        HttpContext.Current.Session["userid_gstWOTP"] = Convert.ToString(dr["Username"]).Trim();
                        HttpContext.Current.Session["password_gstWOTP"] = Convert.ToString(dr["Password"]).Trim();
                    }
                }
                objSQLConn.Close();
            }
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
            jsonSettings.Formatting = Formatting.None;
            jsonSettings.NullValueHandling = NullValueHandling.Include;
            // The whole DataSet, with every table and column the procedure returned, becomes the
            // data value.
            jsonStatus = JsonConvert.SerializeObject(ds, jsonSettings);

            jsonStatus = "{\"status\":\"success\",\"data\":" + jsonStatus + "}";
        }
        catch (Exception ex)
        {
            jsonStatus = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(jsonStatus);
    }

    /// <summary>
    /// Function to logout the gst session
    /// </summary>
    public void LogoutGSTWOTP()
    {
        // Ends the portal session; the reply carries no data beyond success or the exception
        // message.
        string jsonStatus = string.Empty;

        GSTREFiling.GstOnlineActivity objWeb = new GSTREFiling.GstOnlineActivity();
        try
        {
            objWeb.LogOutGst();
            jsonStatus = "{\"status\":\"success\",\"data\":\"success\"}";
        }
        catch (System.Exception ex)
        {
            jsonStatus = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(jsonStatus);
    }

    /// <summary>
    /// Returns the captcha image as produced by GetCaptchaImgWOTP, without a JSON wrapper.
    /// </summary>
    public void GetCaptchaWOTP()
    {
        string jsonStatus = string.Empty;
        // In bulk mode the per-client cookie entry ("GST_Cookie_" plus the code number) is dropped
        // so the captcha request starts without the previous portal cookies.
        if (nvc["GstBulkProcess"] != null && nvc["GstBulkProcess"].ToString().ToLower() == "true")
        {
            string codeno = Session["GstCodeNo"].ToString();
            var cookieKey = "GST_Cookie_" + codeno;
            Session.Remove(cookieKey);
        }
        GSTREFiling.GstOnlineActivity objWeb = new GSTREFiling.GstOnlineActivity();
        try
        {
            jsonStatus = objWeb.GetCaptchaImgWOTP();
        }
        catch (System.Exception ex)
        {
            // On failure only the raw exception message is written, so callers cannot rely on a
            // status field from this action.
            jsonStatus = ex.Message;
        }
        writeToEnd(jsonStatus);
    }

    /// <summary>
    /// Logs in to the portal using credentials read from the database for the chosen client, plus
    /// the captcha text and optional OTP.
    /// </summary>
    public void MainProcLoginGstWOTP()
    {
        string jsonStatus = string.Empty;
        try
        {
            string loginStatus = string.Empty;
            string userName = string.Empty;
            string pwd = string.Empty;
            DataSet ds = new DataSet();
            int year = Convert.ToInt32(nvc["year"]);
            // An explicit codeno parameter takes precedence over the session's GstCodeNo.
            string codeno = string.IsNullOrEmpty(nvc["codeno"]) ? Session["GstCodeNo"].ToString() : nvc["codeno"];
            string strCap = nvc["captchacode"];
            bool isGstinCheck = Convert.ToBoolean(nvc["isGstinCheck"]);
            string extPara = nvc["extPara"];
            bool isGetGSTNPeriods = false;
            // extPara is a JSON object of string values; only the isGetGSTNPeriods key is read,
            // e.g. {"isGetGSTNPeriods":"true"} turns on the periods fetch. A missing key leaves
            // extStr null, so the flag stays false.
            if (!string.IsNullOrEmpty(extPara) && extPara != "null" && extPara != "{}")
            {
                Dictionary<string, string> objExt = null;
                objExt = JsonConvert.DeserializeObject<Dictionary<string, string>>(extPara);
                string extStr = "";
                objExt.TryGetValue("isGetGSTNPeriods", out extStr);
                if (!string.IsNullOrEmpty(extStr))
                    isGetGSTNPeriods = Convert.ToBoolean(extStr);
            }
            string connStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            using (SqlConnection objSQLConn = new SqlConnection(connStr))
            {
                objSQLConn.Open();
                SqlCommand objSQLComm = new SqlCommand("usp_gst_onlineActivity", objSQLConn);
                objSQLComm.CommandType = System.Data.CommandType.StoredProcedure;
                objSQLComm.Parameters.Add(new SqlParameter("@codeno", codeno));
                objSQLComm.Parameters.Add(new SqlParameter("@action", "get_gstnCredential"));
                new dataConnSQLGST().Fill(objSQLComm, ds);
                if (ds.Tables.Count > 0)
                {
                    // As in GetGSTNCredential, the last returned row supplies the username and
                    // password.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        userName = Convert.ToString(dr["Username"]).Trim();
                        pwd = Convert.ToString(dr["Password"]).Trim();
                    }
                }
                objSQLConn.Close();
            }
            GSTRJson.GSTR.WriteLog(Server.MapPath("../GstLog/BulkProcess.txt"), "Login Start with UserId:" + userName);
            GSTREFiling.GstOnlineActivity objWeb = new GSTREFiling.GstOnlineActivity();
            // With no alreadyLogin parameter, the login runs without an OTP. "N" runs it with
            // OTPtxt, or an empty OTP if absent. Any other value skips the login and reports true.
            if (!string.IsNullOrEmpty(nvc["alreadyLogin"]))
            {
                if (nvc["alreadyLogin"].ToString() == "N")
                {
                    var OTP = "";
                    if(nvc["OTPtxt"]!=null)
                        OTP = nvc["OTPtxt"].ToString();
                    // The login result is lower-cased so a boolean becomes the JSON literal true
                    // or false when embedded below.
                    loginStatus = objWeb.LoginGstWithCaptchaIdPassWOTP(userName, pwd, strCap, codeno, isGstinCheck,OTP).ToString().ToLower();
                }
                else
                    loginStatus = "true";
            }
            else
                loginStatus = objWeb.LoginGstWithCaptchaIdPassWOTP(userName, pwd, strCap, codeno, isGstinCheck).ToString().ToLower();
            
            // When periods are requested, their result replaces the login status entirely in the
            // reply.
            if (isGetGSTNPeriods)
                loginStatus = "{\"GetGSTNPeriods\":" + objWeb.GstAftloginReqUrl() + "}";
            
            jsonStatus = "{\"status\":\"success\",\"data\":" + loginStatus + "}";
        }
        catch (Exception ex)
        {
            jsonStatus = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(jsonStatus);
    }

    /// <summary>
    /// Fetches cash ledger details up to the current date and always logs out afterwards, even on
    /// failure.
    /// </summary>
    public void get_gstnledgerdatadetails()
    {
        string jsonStatus = string.Empty;
        DataSet ds = new DataSet();
        GSTREFiling.GstOnlineActivity objWeb = new GSTREFiling.GstOnlineActivity();
        try
        {
            string getJson = objWeb.GetCashLedgerTillDateDetails();
            if (getJson.Contains("error"))
                throw new Exception(getJson);
            jsonStatus = "{\"status\":\"success\",\"data\":" + getJson + "}";
        }
        catch (Exception ex)
        {
            // The failure object is built by the serializer, so the exception message is
            // JSON-escaped, unlike the hand-built failure strings elsewhere.
            jsonStatus = JsonConvert.SerializeObject(new Dictionary<string, string> { { "status", "failed" }, { "data", ex.Message } });
        }
        objWeb.LogOutGst();
        writeToEnd(jsonStatus);
    }

    /// <summary>
    /// Fetches turnover for the client's GSTIN and a financial year derived from finyear.
    /// </summary>
    public void GetGSTN_Turnover()
    {
        string jsonStatus = string.Empty;
        string finyear = string.Empty;
        string gstinNo = string.Empty;
        // isLogout defaults to true, so an exception thrown before islogout is read still ends in
        // a logout.
        bool isLogout = true;
        GSTREFiling.GstOnlineActivity objWeb = new GSTREFiling.GstOnlineActivity();
        int Year1, Year2 = Year1 = 0;
        string codeno = string.Empty;
        if (!string.IsNullOrEmpty(nvc["codeno"]))
            codeno = nvc["codeno"];
        else
            codeno = Session["GstCodeNo"].ToString();
        finyear = nvc["finyear"];
        try
        {
            // An unparseable finyear leaves Year1 at 0 instead of throwing.
            int.TryParse(finyear, out Year1);

            // finyear is taken as the ending year: "2024" gives Year2 = 24 and Year1 = 2023,
            // producing "2023-24".
            Year2 = Year1 - 2000;
            Year1 = Year1 - 1;

            finyear = Year1.ToString() + "-" + Year2.ToString();

            EvraNia.Coffice objweb = new EvraNia.Coffice();
            // The GSTIN comes from the client record; with no record, gstinNo stays empty and is
            // still sent.
            DataRow Dr = objweb.GetClientDetailDro("Name", codeno, 0);
            if (Dr != null)
                gstinNo = Dr["GSTIN"].ToString();

            isLogout = Convert.ToBoolean(nvc["islogout"]);
            string getJson = objWeb.GetGSTN_Turnover(gstinNo, finyear);
            if (getJson.Contains("error"))
                throw new Exception(getJson);
            jsonStatus = "{\"status\":\"success\",\"data\":" + getJson + "}";
        }
        catch (Exception ex)
        {
            jsonStatus = JsonConvert.SerializeObject(new Dictionary<string, string> { { "status", "failed" }, { "data", ex.Message } });
        }
        if (isLogout)
            objWeb.LogOutGst();
        writeToEnd(jsonStatus);
    }

    /// <summary>
    /// Fetches the dashboard ledger and always logs out afterwards.
    /// </summary>
    public void GetGSTNLedgerDataWOTP()
    {
        string jsonStatus = string.Empty;
        DataSet ds = new DataSet();
        GSTREFiling.GstOnlineActivity objWeb = new GSTREFiling.GstOnlineActivity();
        try
        {
            string getJson = objWeb.GetDashBoardLedger();
            if (getJson.Contains("error"))
                throw new Exception(getJson);
            jsonStatus = "{\"status\":\"success\",\"data\":" + getJson + "}";
        }
        catch (Exception ex)
        {
            jsonStatus = JsonConvert.SerializeObject(new Dictionary<string, string> { { "status", "failed" }, { "data", ex.Message } });
        }
        objWeb.LogOutGst();
        writeToEnd(jsonStatus);
    }
    /// <summary>
    /// Fetches the cash ledger for a date range; the dates are passed through as received.
    /// </summary>
    public void GetGSTNServCashLedgerDataWOTP()
    {
        string jsonStatus = string.Empty;
        string fromdate = string.Empty;
        string todate = string.Empty; bool isLogout = true;
        GSTREFiling.GstOnlineActivity objWeb = new GSTREFiling.GstOnlineActivity();
        try
        {
            fromdate = nvc["fromdate"];
            todate = nvc["todate"];
            isLogout = Convert.ToBoolean(nvc["islogout"]);
            string getJson = objWeb.GetServicesCashLedger(fromdate, todate);
            if (getJson.Contains("error"))
                throw new Exception(getJson);
            jsonStatus = "{\"status\":\"success\",\"data\":" + getJson + "}";
        }
        catch (Exception ex)
        {
            jsonStatus = JsonConvert.SerializeObject(new Dictionary<string, string> { { "status", "failed" }, { "data", ex.Message } });
        }
        if (isLogout)
            objWeb.LogOutGst();
        writeToEnd(jsonStatus);
    }

    /// <summary>
    /// Same flow as the cash ledger handler, but for the credit ledger.
    /// </summary>
    public void GetGSTNServCreditLedgerDataWOTP()
    {
        string jsonStatus = string.Empty;
        string fromdate = string.Empty;
        string todate = string.Empty;
        bool isLogout = true;
        GSTREFiling.GstOnlineActivity objWeb = new GSTREFiling.GstOnlineActivity();
        try 
        {
            fromdate = nvc["fromdate"];
            todate = nvc["todate"];
            isLogout = Convert.ToBoolean(nvc["islogout"]);
            string getJson = objWeb.GetServicesCreditLedger(fromdate, todate);
            if (getJson.Contains("error"))
                throw new Exception(getJson);
            jsonStatus = "{\"status\":\"success\",\"data\":" + getJson + "}";
        }
        catch (Exception ex)
        {
            jsonStatus = JsonConvert.SerializeObject(new Dictionary<string, string> { { "status", "failed" }, { "data", ex.Message } });
        }
        if (isLogout)
            objWeb.LogOutGst();
        writeToEnd(jsonStatus);
    }
    /// <summary>
    /// Fetches the return liability ledger for a period within the given year's database.
    /// </summary>
    public void GetGSTNServRetLibLedgerDataWOTP()
    {
        string jsonStatus = string.Empty;
        string period = string.Empty;
        bool isLogout = true;
        GSTREFiling.GstOnlineActivity objWeb = new GSTREFiling.GstOnlineActivity();
        try
        {
            int year = Convert.ToInt32(nvc["year"]);
            period = nvc["period"];
            isLogout = Convert.ToBoolean(nvc["islogout"]);
            string getJson = objWeb.GetServicesRetLibLedger(period,year);
            // A reply that contains "error" but also the no-liabilities text is returned as
            // success rather than failure.
            if (getJson.Contains("error"))
            {
                if (getJson.Contains("No Liabilities found for the given Return Period"))
                    jsonStatus = "{\"status\":\"success\",\"data\":" + getJson + "}";
                else
                    throw new Exception(getJson);
            }
            jsonStatus = "{\"status\":\"success\",\"data\":" + getJson + "}";
        }
        catch (Exception ex)
        {
            jsonStatus = JsonConvert.SerializeObject(new Dictionary<string, string> { { "status", "failed" }, { "data", ex.Message } });
        }
        if (isLogout)
            objWeb.LogOutGst();
        writeToEnd(jsonStatus);
    }

    /// <summary>
    /// Fetches GSTR-3B data for a period, strips the portal envelope, and writes a success or
    /// failure log entry.
    /// </summary>
    public void GetGSTR3BDataWOTP()
    {
        string jsonStatus = string.Empty;
        int year = 0;
        string period = string.Empty;
        GSTREFiling.GstOnlineActivity objWeb = new GSTREFiling.GstOnlineActivity();
        string jsontxt = "";
        string codeno = string.Empty;
        try
        {
            year = Convert.ToInt32(nvc["year"]);
            period = nvc["period"];
            codeno = Session["GstCodeNo"].ToString();
            // callId must be present, or ToString throws. The value "offset" first clears
            // update_date on the client's COForm3B utilisation rows for that period.
            if (nvc["callId"].ToString() == "offset")
            {

                string connStr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
                using (SqlConnection objSQLconnL = new SqlConnection(connStr))
                {
                    string sqlstr = "update tbl_gst_ITCUtilization set update_date=Null where codeno=@codeno and period=@period and formno='COForm3B'";
                    objSQLconnL.Open();
                    SqlCommand objSQLComm = new SqlCommand(sqlstr, objSQLconnL);
                    objSQLComm.CommandType = System.Data.CommandType.Text;
                    objSQLComm.Parameters.Add(new SqlParameter("@codeno", codeno));
                    // A missing period is sent as DBNull, so the equality filter matches no rows.
                    objSQLComm.Parameters.Add(new SqlParameter("@period", (object)period ?? DBNull.Value));
                    new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, objSQLComm);
                    objSQLconnL.Close();
                }
            }
                
            jsontxt = objWeb.GetGSTR3BData(period, year);
            if (jsontxt.Contains("error"))
                throw new Exception(jsontxt);
            // The envelope must be removed before embedding; Make3BgetLikeJson throws for no-data
            // or unexpected replies, which then become a failed status.
            jsontxt = Make3BgetLikeJson(jsontxt);
            jsonStatus = "{\"status\":\"success\",\"data\":" + jsontxt + "}";
            objWeb.LogWriteRSJsir(codeno, period, year.ToString(), "3B", "GETGSTR3B", "Success", 0);
        }
        catch (Exception ex)
        {
            jsonStatus = JsonConvert.SerializeObject(new Dictionary<string, string> { { "status", "failed" }, { "data", ex.Message } });
            objWeb.LogWriteRSJsir(codeno, period, year.ToString(), "3B", "GETGSTR3B", "Failure", 0);
        }
        writeToEnd(jsonStatus);
    }


    /// <summary>
    /// Extracts the inner 3B object from a portal reply that begins with {"status":1. For
    /// {"status":1,"data":{"gstin":"X"}} it starts at {"gstin": and drops the final character,
    /// giving {"gstin":"X"}.
    /// </summary>
    public string Make3BgetLikeJson(string json)
    {
        try
        {
            if (json.StartsWith("{\"status\":1"))
            {
                int sIndex = json.IndexOf("{\"gstin\":");
                if (sIndex == -1)
                {
                    // Without a gstin object, the cut starts at {"sysint_updated":. If neither
                    // marker exists, IndexOf returns -1 and Substring throws
                    // ArgumentOutOfRangeException.
                    sIndex = json.IndexOf("{\"sysint_updated\":");
                    json = json.Substring(sIndex, (json.Length - sIndex) - 1);
                }
                else
                    json = json.Substring(sIndex, (json.Length - sIndex) - 1);
            }
            else
            {
                // Replies without the status-1 prefix are turned into exceptions, with a distinct
                // message when the text mentions no data found.
                if (json.Contains("No data found"))
                    throw new Exception("No data found");
                else
                    throw new Exception("Response invalid Json data");
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return json;
    }
    #endregion "Functions Without OTP"
    /// <summary>
    /// Reads the logged-in taxpayer's profile, then searches that profile type's submitted forms
    /// one by one until CheckRegistation finds an ARN, and finally fetches the submitted
    /// application for that ARN.
    /// </summary>
    private void ImportFromGSTN()
    {
        string jsonStatus = "";
        try
        {
            
            WebResponseHandler objWebResponse = new WebResponseHandler();
            objWebResponse.Url = "https://services.gst.gov.in/services/auth/profile/detail";
            objWebResponse.Type = "POST";
            objWebResponse.Referer = "https://services.gst.gov.in/services/auth/submissions";
            objWebResponse.Accept = "application/json, text/plain, */*";
            objWebResponse.ContentType = "application/json;charset=UTF-8";
            objWebResponse.Data = "";
            var jsonstr1= objWebResponse.GetWebResponse();
            // The profile reply must contain a dty property; otherwise Property returns null and
            // the NullReferenceException is reported as failed.
            var clientInfo = (JObject)JsonConvert.DeserializeObject(jsonstr1);
            var dty = clientInfo.Property("dty").Value.ToString();
            objWebResponse.Url = "https://services.gst.gov.in/services/auth/api/get/submissions";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            int rec = 0;
            // The form list for the profile type must have at least one entry, since formlist[0]
            // is read unconditionally.
            List<string> formlist = new ImportInfo().GetRecodelist(dty);
            dic.Add("formNo", formlist[rec].ToString());
            // Null start and end dates are serialized as JSON nulls in the search body.
            dic.Add("stdt", null);
            dic.Add("endt", null);
            dic.Add("type", "search");
            string jsonstr="";string ckh="";
            string res;
            while (true)
            {
                objWebResponse.Data = JsonConvert.SerializeObject(dic);
                jsonstr = objWebResponse.GetWebResponse();
                ckh = "";
                 res= CheckRegistation(ref ckh, dty, jsonstr);
                 // The loop moves to the next form only while no ARN has been found and forms
                 // remain. It stops on the first ARN or after the last form.
                 if (res == "NO" && formlist.Count > rec + 1)
                 {
                     rec++;
                     dic["formNo"] = formlist[rec].ToString();
                 }
                 else
                 {
                     break;
                 }
            }
            if (res != "NO")
            {
                objWebResponse.Url = "https://reg.gst.gov.in/registration/auth/api/get/submittedapp?arn=" + res;
                objWebResponse.Type = "GET";
                objWebResponse.Referer = "https://reg.gst.gov.in/registration/auth/newappl/business";
                jsonstr = objWebResponse.GetWebResponse();
                // Empty replies are replaced with {} so the combined reply remains valid JSON.
                if (jsonstr == "")
                    jsonstr = "{}";
                if (ckh == "")
                    ckh = "{}";
                // formNo reports the form whose search ended the loop, i.e. the one that produced
                // the ARN.
                jsonStatus = "{\"status\":\"success\",\"data\":" + jsonstr + ",\"ARNINFO\":" + ckh + ",\"gstindetail\":" + jsonstr1 + ",\"formNo\":\"" + dic["formNo"] + "\"}";
            }

            else
            {
                jsonStatus = "{\"status\":\"failed\", \"data\":\"No Data Found\"}";
            }
        }
        catch (Exception ex)
        {
            jsonStatus = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(jsonStatus);

    }
    /// <summary>
    /// Returns the ARN of the first submission matching a configured form number and description
    /// pair for the profile type, or "NO" if none matches. ARNINFO receives that row's form number,
    /// ARN and submission date.
    /// </summary>
    public string CheckRegistation(ref string ARNINFO,string dty, string jsonstr)
    {
        string arn = "NO";
        try
        {
            // Only replies containing "[" are parsed. Wrapping the array as {"Record": [...]} lets
            // the DataSet deserializer treat it as one table.
            if (jsonstr.Contains("["))
            {
                jsonstr = "{\"Record\": " + jsonstr + "}";
                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
                jsonSettings.Formatting = Formatting.None;
                jsonSettings.NullValueHandling = NullValueHandling.Ignore;
                // Each parsed reply is appended with a timestamp to logg.txt beside the page.
                File.AppendAllText(Server.MapPath("logg.txt"), jsonstr + Environment.NewLine + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt")+Environment.NewLine);
                DataSet json = JsonConvert.DeserializeObject<DataSet>(jsonstr);
                Dictionary<string, string> itemlist = new ImportInfo().GetRecodedic(dty);
                foreach (string key in itemlist.Keys)
                {
                    string value = itemlist[key].ToString();
                    // Each dictionary pair becomes a row filter on frmno and frmdc; the first pair
                    // with any matching row decides the result.
                    DataRow[] dr = json.Tables[0].Select("frmno = '" + key + "' AND frmdc = '" + value + "'");
                    if (dr.Length > 0)
                    {
                        arn = dr[0]["arn"].ToString();
                        ARNINFO = "{\"frmno\":\"" + dr[0]["frmno"].ToString() + "\",\"arn\":\"" + dr[0]["arn"].ToString() + "\",\"subdt\":\"" + dr[0]["subdt"].ToString() + "\"}";
                        break;
                    }
                }

            }
        }
        catch (Exception ex)
        {
            // Any exception, including a reply without the expected columns, is reported as no
            // registration found.
            arn = "NO";
        }
        return arn;
    }
    /// <summary>
    /// Fetches a fresh portal captcha and returns it as a bare base64 string.
    /// </summary>
    private void GETGSTCaptcha()
    {
        string jsonStatus = "";

        // Clearing the stored credentials and cookie means the next login starts from this captcha
        // rather than an earlier session.
        System.Web.HttpContext.Current.Session.Remove("userid_gstWOTP");
        System.Web.HttpContext.Current.Session.Remove("password_gstWOTP");
        System.Web.HttpContext.Current.Session.Remove("GST_Cookie");
        WebResponseHandler objWebResponse = new WebResponseHandler();

        // A random query value makes every captcha request a distinct URL.
        var reqUrl = "https://services.gst.gov.in/services/captcha?rnd="+new Random().NextDouble() ;
        objWebResponse.Url = reqUrl;
        objWebResponse.Referer = "https://services.gst.gov.in/services/login";
        objWebResponse.Accept = "*/*";
        try
        {
            
            Stream imgstream = objWebResponse.GetResponse().GetResponseStream();

            var ms = new MemoryStream();
            var buffer = new byte[256];
            // The image is copied in 256-byte chunks until Read returns 0, which marks the end of
            // the stream.
            var count = imgstream.Read(buffer, 0, buffer.Length);
            while (count > 0)
            {
                ms.Write(buffer, 0, count);
                count = imgstream.Read(buffer, 0, buffer.Length);
            }
            imgstream.Close();
            ms.Position = 0;
            byte[] bytes = ms.ToArray();
            var imgstr = Convert.ToBase64String(bytes);

            jsonStatus = imgstr;
        }
        catch (Exception ex)
        {
            
            // Any failure during download yields this fixed sentence instead of image data, with
            // no status field.
            jsonStatus = "The site is not responding properly, please try later.";
        }

        writeToEnd(jsonStatus);
    }
    /// <summary>
    /// Returns the district list and jurisdiction data for the state code stcd. No try block
    /// exists, so a failed request ends as an unhandled page error.
    /// </summary>
    private void Getdistrict()
    {
        string jsonStatus = "";
        var reqUrl = "https://reg.gst.gov.in/master/st/" + nvc["stcd"] + "/district";
        WebResponseHandler objWebResponse = new WebResponseHandler();
        objWebResponse.Url = reqUrl;
        objWebResponse.Accept = "*/*";
        var jsonDist = objWebResponse.GetWebResponse();
        var reqUrl1 = "https://reg.gst.gov.in/master/jursd/cd/state/" + nvc["stcd"];
        objWebResponse.Url = reqUrl1;
        objWebResponse.Accept = "*/*";
        var jsonWard = objWebResponse.GetWebResponse();
        // Both replies are embedded unquoted, so each must be JSON text.
        jsonStatus = "{\"status\":\"success\",\"Dist\":" + jsonDist + ",\"Ward\":" + jsonWard + "}";
        writeToEnd(jsonStatus);
    }
    /// <summary>
    /// Function to write the output content into HTTPResponse
    /// </summary>
    /// <param name="content">Output string</param>
    private void writeToEnd(string content)
    {
        
            // Clearing first discards anything already buffered, so the content is the whole
            // response. Response.End then stops the request, so code after a writeToEnd call does
            // not run.
            Response.Clear();
            Response.Write(content);
            Response.End();
        
    }
}
