/*
 * Serves as a request dispatcher for a GST web client. Page_Load copies the request values,
 * requires a client code in session and picks one private handler from the ActionType value. Most
 * handlers take JSON or '^'-separated text from the query string, form or body and map display
 * labels to the codes the database expects. They then either call stored procedures with one
 * parameter per field or bulk copy rows into tables, and answer with a small JSON reply before
 * ending the response. The shared per-request state is codeNo, the nvc copy of the request values
 * and tblError for spreadsheet checks. DMNReturn also builds RTF return reports under the PData
 * folder and packs them into zip files, while Createlog appends raw inputs to a text log under
 * App_Data.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using GSTExtLib.Sql;
using EvraNia.Function;
using System.Collections.Specialized;
using GSTREFiling; 
using System.Xml;
using Excel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.RegularExpressions;
using System.IO;
using EvraNia.ClientCreation;
using System.Data.SqlClient;
using EvraNia.ClientCreation.ClientCreation;
using ImportExportLibrary;
using ICSharpCode.SharpZipLib.Zip;
using RTFDoc;
using EvraNia.CommFunctions;

public partial class BrineVik_onlinegstin : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Client code read from session key "GstCodeNo" in Page_Load. Nearly every handler passes it
    /// as the client key to stored procedures and uses it in folder and file names. DMNReturn may
    /// replace it with a posted "codeno" value.
    /// </summary>
    private string codeNo = string.Empty;
    /// <summary>
    /// Handler selector read in Page_Load. It stays empty when neither the query string nor the
    /// other request values carry ActionType, and then no switch case matches.
    /// </summary>
    private string _ActionType = string.Empty;
    /// <summary>
    /// Copy of Request.Params, which merges query string, form, cookies and server variables. The
    /// AssetReg handlers, SaveLoad, DMNReturn and the GSTIN log calls read their inputs through it.
    /// Most SaveData handlers read Request.QueryString directly instead.
    /// </summary>
    NameValueCollection nvc;
    /// <summary>
    /// Collects per-row validation messages during AssetReg_Import. It starts with no columns, and
    /// inserterror adds the three-column schema on first use. A page object serves one request, so
    /// the table begins empty for each upload.
    /// </summary>
    DataTable tblError = new DataTable();
    /// <summary>
    /// Anchored only at the start, so it checks just that the first character is a digit. For
    /// example "12.5" and "12abc" match, while ".5", "-3" and " 7" do not. AssetReg_Import applies
    /// it to the amount columns.
    /// </summary>
    protected Regex regexdecimal = new Regex(@"^\d");
    /// <summary>
    /// Describes 15 characters: 2 digits, 5 letters, 4 digits, 1 letter, then one of 1-9 or a
    /// letter, then Z/z, 1-9 or A-J/a-j, then any letter or digit. It has no anchors, so IsMatch
    /// succeeds when any substring fits. For example "27ABCDE1234F1Z5" matches.
    /// </summary>
    protected Regex regGSTIN = new Regex(@"[0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[Zz1-9A-Ja-j]{1}[0-9a-zA-Z]{1}");
    /// <summary>
    /// Runs for every request. It sets caching, resolves the action and client code, then hands
    /// control to exactly one handler or to none.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // HttpCacheability.Server allows caching only on the server and sends no-cache to clients
        // and proxies. This keeps browsers from reusing an earlier JSON reply for the same URL.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // Discards anything already buffered, so a handler's JSON is the only content in the body.
        Response.Clear();
        // Taken once so later handlers read all request sources through one collection without
        // touching Request.Params again.
        nvc = new NameValueCollection(Request.Params);
        // A query-string ActionType takes priority over a form field or cookie of the same name.
        if (Request.QueryString["ActionType"] != null)
            _ActionType = Request.QueryString["ActionType"].ToString();
        else if (nvc["ActionType"] != null)
            _ActionType = nvc["ActionType"].ToString();

        // A missing session value makes ToString throw a NullReferenceException. The catch then
        // answers 401, and Response.End stops the request, so no handler runs without a client
        // code.
        try { codeNo = Session["GstCodeNo"].ToString(); }
        catch { Response.Clear(); Response.StatusCode = 401; Response.End(); }

        // Matching is exact and case-sensitive, so "saveload" works but "SaveLoad" or "savegstin"
        // falls through with no handler.
        switch (_ActionType)
        {
            case "saveload":
                SaveLoad();
                break;
            case "Savegstin":
                Savegstin();
                break;
            case "SaveData2":
                SaveData2();
                break;
            case "SaveData3":
                SaveData3();
                break;
            case "SaveData4":
                SaveData4();
                break;
            case "SaveData5":
                SaveData5();
                break;
            case "SaveData6":
                SaveData6();
                break;
            case "SaveData7":
                SaveData7();
                break;

            case "SaveData8":
                SaveData8();
                break;

            case "SaveData9":
                SaveData9();
                break;
            case "gstrupload":
                GSTRUpload();
                break;
            case "gstrproccedfiled":
                GSTRProccedFiled();
                break;
            case "EWSSR":
                EWSSR();
                break;
            case "validGSTIN8":
                validGSTIN8();
                break;
            case "InvalidGSTIN8":
                InvalidGSTIN8();
                break;
            case "AssetReg_load":
                AssetReg_load();
                break;
            case "AssetReg_update":
                AssetReg_update();
                break;
            case "AssetReg_delete":
                AssetReg_delete();
                break;
            case "AssetReg_Export":
                AssetReg_Export();
                break;
            case "AssetReg_Import":
                AssetReg_Import();
                break;
            case "AssetReg_ImpGSTR2Data":
                AssetReg_ImpGSTR2Data();
                break;
            case "DMNReturn":
                DMNReturn();
                break;
        }
        // Reached only when no case matched, because every handler ends the response itself
        // through Response.End or WriteToEnd. The client then gets an empty body.
        Response.Clear();
        Response.End();
    }
    /// <summary>
    /// Returns the data for an import grid and its drop-down, both obtained from ImportInfo for the
    /// "dty" value. A missing "dty" makes ToString throw before any output.
    /// </summary>
    private void SaveLoad()
    {
        string df = nvc["dty"].ToString();
        ImportInfo obj = new ImportInfo();
        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        // Ignoring nulls drops null properties from the serialized objects rather than writing
        // them as null.
        settings.NullValueHandling = NullValueHandling.Ignore;
        string recod = JsonConvert.SerializeObject(obj.GetRecodedic(df), settings);
        string recodli = JsonConvert.SerializeObject(obj.GetRecodelistChrome(df), settings);
        // The two pre-serialized fragments are spliced into a hand-built wrapper. The reply is
        // therefore {"grid" : <records>,"ddl" : <list>} without a second serialization pass.
        string as11 = "{\"grid\" : " + recod + ",\"ddl\" : " + recodli + "}";
        WriteToEnd(as11);
    }
    /// <summary>
    /// Stores the client's GSTIN through usp_gst_OnlineadditionalSignatoryDtl with query type
    /// "GSTIN", replies OK or with the database error, then records the attempt through
    /// GSTApiRequest.GSTDirectLog.
    /// </summary>
    private void Savegstin()
    {
        // Convert.ToInt16 returns 0 for a missing value. It throws FormatException for non-numeric
        // text and OverflowException above 32767, before any database work.
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string Infogstin = Request.QueryString["Infogstin"].ToString();
        // QueryString values arrive already decoded once, so this second decode turns '+' into a
        // space and any remaining %xx sequence into its character. A client must encode such
        // characters twice to keep them.
        Infogstin = HttpUtility.UrlDecode(Infogstin);

        Function fun = new Function();
        // The database is chosen per assessment year, so the same client code can hit different
        // databases for different AssYear values.
        Database dbInstance = fun.GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd;
        dbCmd = dbInstance.GetStoredProcCommand("usp_gst_OnlineadditionalSignatoryDtl");
        dbInstance.AddInParameter(dbCmd, "@qrytype", DbType.String, "GSTIN");
        dbInstance.AddInParameter(dbCmd, "@codeno", DbType.String, codeNo);
        dbInstance.AddInParameter(dbCmd, "@GSTIN", DbType.String, Infogstin);
        string mesg = "";
        try
        {
            SqlManager.ExecuteNonQuery(dbInstance, dbCmd);         
            Response.Clear();
            Response.Write("{\"OK\":1}");
        }
        catch (Exception exx)
        {
            Response.Clear();
            mesg = "";
            // CR and LF are stripped from the exception message so the error JSON stays on one
            // line.
            Response.Write("{\"Error\":\"" + exx.Message.Replace("\r", "").Replace("\n", "") + "\"}");
         
        
        }
        // The log call sits in its own try with an empty catch, so a logging failure never changes
        // the reply already written.
        try {
            GSTApiRequest gstReq = new GSTApiRequest();
            gstReq.GSTDirectLog(Infogstin, "000000", "0", "Permanent Information", mesg == "" ? "Sucess" : "Failure", 0L);  
        }
        catch {}
      
        // Ends the request here, which also keeps Page_Load's trailing Clear from erasing the
        // reply.
        Response.End();
    }
    /// <summary>
    /// Saves business registration details. A JSON DataSet from the query string becomes a single
    /// usp_gst_pinfo call, and the first row's columns supply the parameters. Each column's SQL
    /// type and value mapping is chosen by checking its name against fixed lists.
    /// </summary>
    private void SaveData2()
    {
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string InfoBusiness = Request.QueryString["InfoBusiness"].ToString();
        InfoBusiness = HttpUtility.UrlDecode(InfoBusiness);

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Ignore;

        string keyname = "";
        string valname = "";
        // Logged before parsing, so the raw input is kept in the log even when deserialization
        // fails.
        Createlog("SaveData2", InfoBusiness);
        // Json.NET reads a JSON object whose properties are arrays of row objects as tables. For
        // example {"t":[{"GstStatus":"LLP","regtype":"2"}]} gives one table with two columns. Only
        // the first table and its first row are used below.
        DataSet dsjsonInfo = JsonConvert.DeserializeObject<DataSet>(InfoBusiness);
        Database dbInstance = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd;
        dbCmd = dbInstance.GetStoredProcCommand("usp_gst_pinfo");
        dbInstance.AddInParameter(dbCmd, "@qrytype", DbType.String, "savedata2");      
        dbInstance.AddInParameter(dbCmd, "@codeno", DbType.String, codeNo);      
        dbInstance.AddInParameter(dbCmd, "@assYear", DbType.Int16, AssYear);
      
 
        // Every column becomes a parameter named "@" plus the column name, so column names must
        // match the procedure's parameter names. SQL Server rejects a call that passes a parameter
        // the procedure does not declare.
        for (int j = 0; j < dsjsonInfo.Tables[0].Columns.Count; j++)
        {
            keyname = dsjsonInfo.Tables[0].Columns[j].ColumnName;
            // Rows[0] throws IndexOutOfRangeException when the first table has no rows, and the
            // exception leaves this method uncaught.
            valname = dsjsonInfo.Tables[0].Rows[0][keyname].ToString();

            // Date fields are sent only when present and not "undefined", so an absent date leaves
            // the parameter out entirely. The value is parsed with the server culture and re-sent
            // as text, for example "2017-07-01" becomes "01-Jul-2017".
            if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "StateVatRegDate", "CstRegDate", "ServiceTaxRegDate", "CentralExciseRegDate", "IecregDate", "CinRegDate", "LLPRegDate", "EntryTaxRegDate", "ETaxRegDate", "HotelRegDate", "ExciseDate", "BusComDt", "RegLiaDt", "RegFromDt", "RegToDt", "RegSEZunitDt", "RegSEZdevDt", "GSTIN_Date","dtliabty"}))
            {
                if (valname != "" && valname != "undefined")
                    dbInstance.AddInParameter(dbCmd, "@" + keyname, DbType.DateTime, Convert.ToDateTime(valname).ToString("dd-MMM-yyyy"));
            }
            else if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "GstStatusProof","GovtType","regtype"}))
            {
                if (valname == "" || valname == "undefined")
                    valname = "0";
                dbInstance.AddInParameter(dbCmd, "@" + keyname, DbType.Int16, valname);
            }
            else if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "IsStateVatReg", "IsCstReg", "IsServiceTax", "IsCentralExcise", "IsIecReg", "IsCinReg", "IsLLPReg", "IsEntryTaxReg", "IsETaxReg", "IsHotelReg", "IsExciseReg" }))
            {
                if (valname.ToLower() == "yes" || valname == "1")
                    valname = "1";
                else if (valname.ToLower() == "no" || valname == "0")
                    valname = "0";
                else
                    valname = "-1";
                dbInstance.AddInParameter(dbCmd, "@" + keyname, DbType.Int16, valname);
            }
            else if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "RegOpt" }))
            {
                // Composition_Scheme, Regular_Taxpayer, TDS, TCS
                if (valname.ToLower() == "composition")
                    valname = "Composition_Scheme";
                else if (valname.ToLower() == "tax deductor")
                    valname = "TDS";
                else if (valname.ToLower() == "tax collector")
                    valname = "TCS";
                else
                    valname = "Regular_Taxpayer";
                dbInstance.AddInParameter(dbCmd, "@" + keyname, DbType.String, valname);
            }
            else if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "IsComposition", "IsRegCTP", "IsRegSEZunit", "IsRegSEZdev" }))
            {
                if (valname.ToLower() == "yes" || valname == "1")
                    valname = "1";
                else if (valname.ToLower() == "no" || valname == "2")
                    valname = "2";
                else
                    valname = "0";
                dbInstance.AddInParameter(dbCmd, "@" + keyname, DbType.Byte, Convert.ToByte(valname));
            }
            else if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "anystgst"}))
            {
                if (valname.ToLower() == "true" || valname == "1")
                    valname = "Y";
                else if (valname.ToLower() == "false" || valname == "0")
                    valname = "N";
                else
                    valname = "";
                dbInstance.AddInParameter(dbCmd, "@" + keyname, DbType.String, valname);
            }
            else if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "IT_Turnover", "IT_NetTaxLia", "CT_Turnover", "CT_NetTaxLia", "ST_Turnover", "ST_NetTaxLia", "UTT_Turnover", "UTT_NetTaxLia", "Cess_Turnover", "Cess_NetTaxLia" }))
            {
                if (valname != "" && valname != "undefined")
                    dbInstance.AddInParameter(dbCmd, "@" + keyname, DbType.Double, Convert.ToDecimal(valname));
            }
            else
            {
                // Converts the constitution label to its numeric code. Labels must match exactly,
                // including case and spacing, and an unmatched label becomes "0".
                if (keyname == "GstStatus")
                {
                    switch (valname)
                    {
                        case "Proprietorship":
                            valname = "1";
                            break;
                        case "Hindu Undivided Family":
                            valname = "3";
                            break;
                        case "LLP":
                            valname = "6";
                            break;
                        case "Foreign LLP":
                            valname = "66";
                            break;
                        case "Partnership":
                            valname = "5";
                            break;
                        case "Society/Club/Trust/AOP":
                            valname = "7";
                            break;
                        case "Private Limited Company":
                            valname = "14";
                            break;
                        case "Public Limited Company":
                            valname = "12";
                            break;
                        case "Unlimited Company":
                            valname = "11";
                            break;
                        case "Public Sector Undertaking":
                            valname = "13";
                            break;
                        case "Foreign Company":
                            valname = "77";
                            break;
                        case "Statutory Body":
                            valname = "15";
                            break;
                        case "Local Authority":
                            valname = "16";
                            break;
                        case "Government Department":
                            valname = "17";
                            break;
                        default:
                            valname = "0";
                            break;


                    }

                }
                // Converts the registration reason into a 16-character Y/N string with a single Y
                // at that reason's position in this list. For example "De-merger" puts Y in the
                // sixth position, and an unknown reason gives all N, so one call carries one
                // reason at most.
                if (keyname == "RegReason")
                {
                    switch (valname)
                    {
                        case "Crossing the threshold":
                            valname = "YNNNNNNNNNNNNNNN";
                            break;
                        case "Inter-State supply":
                            valname = "NYNNNNNNNNNNNNNN";
                            break;
                        case "Liability to pay tax as recipient of goods or services u/s 9(3) or 9(4)":
                            valname = "NNYNNNNNNNNNNNNN";
                            break;
                        case "Transfer / Succession of business":
                            valname = "NNNYNNNNNNNNNNNN";
                            break;
                        case "Death of the Proprietor":
                            valname = "NNNNYNNNNNNNNNNN";
                            break;
                        case "De-merger":
                            valname = "NNNNNYNNNNNNNNNN";
                            break;
                        case "Change in constitution of business":
                            valname = "NNNNNNYNNNNNNNNN";
                            break;
                        case "Merger /Amalgamation":
                            valname = "NNNNNNNYNNNNNNNN";
                            break;
                        case "E-Commerce Operator":
                            valname = "NNNNNNNNYNNNNNNN";
                            break;
                        case "Selling through e-Commerce portal":
                            valname = "NNNNNNNNNYNNNNNN";
                            break;
                        case "Voluntary Basis":
                            valname = "NNNNNNNNNNYNNNNN";
                            break;
                        case "Input Service Distributor only":
                            valname = "NNNNNNNNNNNYNNNN";
                            break;
                        case "Supplies on behalf of other taxable Person":
                            valname = "NNNNNNNNNNNNYNNN";
                            break;
                        case "SEZ Unit":
                            valname = "NNNNNNNNNNNNNYNN";
                            break;
                        case "SEZ Developer":
                            valname = "NNNNNNNNNNNNNNYN";
                            break;
                        case "Others":
                            valname = "NNNNNNNNNNNNNNNY";
                            break;
                        default:
                            valname = "NNNNNNNNNNNNNNNN";
                            break;


                    }

                }

                // All remaining columns, including the mapped GstStatus and RegReason, are sent as
                // strings.
                dbInstance.AddInParameter(dbCmd, "@" + keyname, DbType.String, valname);
            }
        }

        // The procedure runs once after every column has been added, so one bad value fails the
        // whole record.
        try
        {
            SqlManager.ExecuteNonQuery(dbInstance, dbCmd);
            Response.Clear();
            Response.Write("{\"OK\":1}");
        }
        catch (Exception exx)
        {
            Response.Clear();
            Response.Write("{\"Error\":\"" + exx.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }
         
        Response.End();
    }
    /// <summary>
    /// Saves one or more partner or director records. Each table in the posted JSON DataSet becomes
    /// one usp_gst_OnlineUpdatetblpr call with query type "savedata", using that table's first row.
    /// The reply reflects the first failure, if any.
    /// </summary>
    private void SaveData3()
    {
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string IsPropiter = Request.QueryString["IsPropiter"].ToString();
        // A missing IsPropiter or InfoDirectors parameter makes ToString throw before anything is
        // saved.
        string InfoDirectors = Request.QueryString["InfoDirectors"].ToString();

        InfoDirectors = HttpUtility.UrlDecode(InfoDirectors);

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Ignore;

        string keyname = "";
        string valname = "";
        DataSet dsjsonInfo = JsonConvert.DeserializeObject<DataSet>(InfoDirectors);
        Createlog("SaveData3", InfoDirectors);
        // Once any table fails, later successes no longer overwrite the reply, while a later
        // failure does. For example, if tables A, B and C give ok, error, ok, the reply is B's
        // error.
        bool failed = false;
        for (int i = 0; i < dsjsonInfo.Tables.Count; i++)
        {
            // Each table gets its own command and call. Records saved before a failing one stay
            // saved, because nothing groups the calls into one transaction.
            Database dbInstance = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
            DbCommand dbCmdtblpr;
            dbCmdtblpr = dbInstance.GetStoredProcCommand("usp_gst_OnlineUpdatetblpr");
            dbInstance.AddInParameter(dbCmdtblpr, "@qrytype", DbType.String, "savedata");
            dbInstance.AddInParameter(dbCmdtblpr, "@ClientId", DbType.String, codeNo);
            dbInstance.AddInParameter(dbCmdtblpr, "@AssYear", DbType.Int16, AssYear);
            dbInstance.AddInParameter(dbCmdtblpr, "@IsPropiter", DbType.String, IsPropiter);

            for (int j = 0; j < dsjsonInfo.Tables[i].Columns.Count; j++)
            {
                keyname = dsjsonInfo.Tables[i].Columns[j].ColumnName;
                valname = dsjsonInfo.Tables[i].Rows[0][keyname].ToString();

                // Dates are passed as the raw posted string and left out when empty, so the
                // database parses their format.
                if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "JoinDate", "RetireDate", "prDob" }))
                {
                    if (valname != "")
                        dbInstance.AddInParameter(dbCmdtblpr, "@" + keyname, DbType.DateTime, valname);
                }
                else if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "PRState", "PRid", "prAuthorised", "prPrimary" }))
                {
                    if (valname == "")
                        valname = "0";
                    dbInstance.AddInParameter(dbCmdtblpr, "@" + keyname, DbType.Int16, valname);
                }
                else if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "isNRI"}))
                {
                    if (valname.ToLower() == "yes" || valname == "1")
                        valname = "1";
                    else if (valname.ToLower() == "no" || valname == "2")
                        valname = "2";
                    else
                        valname = "0";
                    dbInstance.AddInParameter(dbCmdtblpr, "@" + keyname, DbType.Byte, Convert.ToByte(valname));
                }
                else if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "PRRTLS", "PRRT1LS", "PRrt", "PRrt1" }))
                {
                    if (valname != "")
                        dbInstance.AddInParameter(dbCmdtblpr, "@" + keyname, DbType.Double, Convert.ToDecimal(valname));
                }
                else
                {
                    // Gender letters M, F and O map to 1, 2 and 3 in any case. Any other value is
                    // sent unchanged.
                    if (keyname == "prGender")
                    {
                        if (valname.ToUpper() == "M")
                            valname = "1";
                        if (valname.ToUpper() == "F")
                            valname = "2";
                        if (valname.ToUpper() == "O")
                            valname = "3";
                    }
                    // Citizenship "1" becomes "Y" and "0" becomes "N". Other values pass through
                    // as sent.
                    if (keyname == "prCitizen")
                    {
                        if (valname.ToUpper() == "1")
                            valname = "Y";
                        if (valname.ToUpper() == "0")
                            valname = "N";
                    }
                    dbInstance.AddInParameter(dbCmdtblpr, "@" + keyname, DbType.String, valname);
                }
            }
            try
            {
                SqlManager.ExecuteNonQuery(dbInstance, dbCmdtblpr);
                if (!failed)
                {
                    Response.Clear();
                    Response.Write("{\"OK\":1}");
                }
            }
            catch (Exception exx)
            {
                failed = true;
                Response.Clear();
                Response.Write("{\"Error\":\"" + exx.Message.Replace("\r", "").Replace("\n", "") + "\"}");
            }
             
        }
        Response.End();
    }
    /// <summary>
    /// Saves authorised signatories. The JSON DataSet is read from the request body instead of the
    /// query string, and each table becomes one usp_gst_OnlineadditionalSignatoryDtl call with
    /// query type "savedata", using that table's first row.
    /// </summary>
    private void SaveData4()
    {
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string InfoDirectors = "";
        // The whole body is read into one string. Disposing the reader also disposes the request
        // input stream, so nothing else can read the body afterwards.
        using (StreamReader reader = new StreamReader(HttpContext.Current.Request.InputStream))
        {
            InfoDirectors = reader.ReadToEnd();
        }

        // The body is URL-decoded before parsing, so the client may send the JSON form-encoded or
        // plain, as long as it has no literal '+' characters.
        InfoDirectors = HttpUtility.UrlDecode(InfoDirectors);

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Ignore;

        string keyname = "";
        string valname = "";
        DataSet dsjsonInfo = JsonConvert.DeserializeObject<DataSet>(InfoDirectors);
        Createlog("SaveData4", InfoDirectors);
        bool failed = false;
        for (int i = 0; i < dsjsonInfo.Tables.Count; i++)
        {
            Database dbInstance = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
            DbCommand dbCmdtblpr;
            dbCmdtblpr = dbInstance.GetStoredProcCommand("usp_gst_OnlineadditionalSignatoryDtl");      
            dbInstance.AddInParameter(dbCmdtblpr, "@qrytype", DbType.String, "savedata");
            dbInstance.AddInParameter(dbCmdtblpr, "@CodeNo", DbType.String, codeNo);

            // The column count of the first table bounds the loop for every table. Each table
            // therefore needs at least as many columns as the first, and columns beyond that count
            // are not sent.
            for (int j = 0; j < dsjsonInfo.Tables[0].Columns.Count; j++)
            {
                keyname = dsjsonInfo.Tables[i].Columns[j].ColumnName;
                valname = dsjsonInfo.Tables[i].Rows[0][keyname].ToString();

                // A birth date is sent as the raw string and omitted when empty.
                if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "BirthDate" }))
                {
                    if (valname != "")
                        dbInstance.AddInParameter(dbCmdtblpr, "@" + keyname, DbType.DateTime, valname);
                }
                else if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "PersonId" }))
                {
                    if (valname == "")
                        valname = "0";
                    dbInstance.AddInParameter(dbCmdtblpr, "@" + keyname, DbType.Int16, valname);
                }
                else if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "IsPrimarySignatory" }))
                {
                    if (valname.ToLower() == "yes" || valname == "1")
                        valname = "1";
                    else if (valname.ToLower() == "no" || valname == "2")
                        valname = "2";
                    else
                        valname = "0";
                    dbInstance.AddInParameter(dbCmdtblpr, "@" + keyname, DbType.Byte, Convert.ToByte(valname));
                }
                else
                {

                    // IndianCitizen "1" becomes "Y" and "0" becomes "N". Other values are sent
                    // unchanged.
                    if (keyname == "IndianCitizen")
                    {
                        if (valname.ToUpper() == "1")
                            valname = "Y";
                        if (valname.ToUpper() == "0")
                            valname = "N";
                    }
                    dbInstance.AddInParameter(dbCmdtblpr, "@" + keyname, DbType.String, valname);
                }
            }
            try
            {
                SqlManager.ExecuteNonQuery(dbInstance, dbCmdtblpr);
                if (!failed)
                {
                    Response.Clear();
                    Response.Write("{\"OK\":1}");
                }
            }
            catch (Exception exx)
            {
                failed = true;
                Response.Clear();
                Response.Write("{\"Error\":\"" + exx.Message.Replace("\r", "").Replace("\n", "") + "\"}");
            }
        }
        Response.End();
    }
    /// <summary>
    /// Saves the client's goods codes. InfoGoods is a '^'-separated list, and each item becomes one
    /// usp_gst_OnlineadditionalSignatoryDtl call with query type "G".
    /// </summary>
    private void SaveData5()
    {
        string codeNo = this.codeNo;
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string InfoGoods = Request.QueryString["InfoGoods"].ToString();
        // The raw list is quoted before logging so the log entry stays a JSON string value.
        Createlog("SaveData5", "\"" + InfoGoods + "\"");
        Database dbInstance = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);

        // The loop stops one short of the split length, so the list is expected to end with '^'.
        // For example "8471^8523^" splits into three pieces and saves two codes. Without the
        // trailing '^', the last code is not saved.
        string[] json_Service = InfoGoods.Split('^');

        bool failed = false;
        for (int i = 0; i < json_Service.Length - 1; i++)
        {
            // Each item has its own try, so a bad code fails only that item while the loop
            // continues with the rest.
            try
            {
                // HSNCode takes the first four characters and HSNChapterCode the full item, for
                // example "84713010" gives 8471 and 84713010. An item shorter than four characters
                // throws and is reported through the catch.
                string servc = json_Service[i].Substring(0, 4);
                DbCommand dbCmd;
                dbCmd = dbInstance.GetStoredProcCommand("usp_gst_OnlineadditionalSignatoryDtl");
                dbInstance.AddInParameter(dbCmd, "@qrytype", DbType.String, "G");
                dbInstance.AddInParameter(dbCmd, "@CodeNo", DbType.String, codeNo);
                dbInstance.AddInParameter(dbCmd, "@HSNCode", DbType.Int32, servc);
                dbInstance.AddInParameter(dbCmd, "@HSNChapterCode", DbType.Int32, json_Service[i]);
                SqlManager.ExecuteNonQuery(dbInstance, dbCmd);

                if (!failed)
                {
                    Response.Clear();
                    Response.Write("{\"OK\":1}");
                }
            }
            catch (Exception exx)
            {
                failed = true;
                Response.Clear();
                Response.Write("{\"Error\":\"" + exx.Message.Replace("\r", "").Replace("\n", "") + "\"}");
            }
        }
        Response.End();
    }
    /// <summary>
    /// Saves the client's service codes with descriptions. Infoservice and Infoservicedes are
    /// parallel '^'-separated lists matched by position, and each pair becomes one call with query
    /// type "S".
    /// </summary>
    private void SaveData8()
    {
        string codeNo = this.codeNo;
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string Infoservice = Request.QueryString["Infoservice"].ToString();
        string Infoservicedes = Request.QueryString["Infoservicedes"].ToString();
        Createlog("SaveData8", Infoservice);
        // Both lists are logged separately, under "SaveData8" and "SaveData8_2".
        Createlog("SaveData8_2", Infoservicedes);
        Database dbInstance = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);

        string[] json_Service = Infoservice.Split('^');
        // The description at index i goes with the code at index i. A shorter description list
        // makes the extra items throw inside the per-item try and report an error.
        string[] json_Servicedes = Infoservicedes.Split('^');

        bool failed = false;
        for (int i = 0; i < json_Service.Length - 1; i++)
        {
            try
            {

                DbCommand dbCmd;
                dbCmd = dbInstance.GetStoredProcCommand("usp_gst_OnlineadditionalSignatoryDtl");
                dbInstance.AddInParameter(dbCmd, "@qrytype", DbType.String, "S");
                dbInstance.AddInParameter(dbCmd, "@CodeNo", DbType.String, codeNo);
                // The code is sent as Int32, so a non-numeric or out-of-range code fails that item
                // at execute time.
                dbInstance.AddInParameter(dbCmd, "@HSNCode", DbType.Int32, json_Service[i]);
                dbInstance.AddInParameter(dbCmd, "@DescGoods", DbType.String, json_Servicedes[i]);
                SqlManager.ExecuteNonQuery(dbInstance, dbCmd);

                if (!failed)
                {
                    Response.Clear();
                    Response.Write("{\"OK\":1}");
                }
            }
            catch (Exception exx)
            {
                failed = true;
                Response.Clear();
                Response.Write("{\"Error\":\"" + exx.Message.Replace("\r", "").Replace("\n", "") + "\"}");
            }
        }
        Response.End();
    }
    /// <summary>
    /// Saves bank accounts into the office database through UspBank, with QryType "OnlineInsert"
    /// and Type "GSTREG". Each posted table's first row becomes one call.
    /// </summary>
    private void SaveData6()
    {
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string InfoBank = Request.QueryString["InfoBank"].ToString();
        InfoBank = HttpUtility.UrlDecode(InfoBank);

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Ignore;

        string keyname = "";
        string valname = "";
        DataSet dsjsonInfo = JsonConvert.DeserializeObject<DataSet>(InfoBank);
        Createlog("SaveData6", InfoBank);
        // This database is not tied to the assessment year; the year argument is 0, unlike most
        // other handlers, which pass AssYear.
        Database dbInstance = new Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);

        bool failed = false;
        for (int i = 0; i < dsjsonInfo.Tables.Count; i++)
        {
            DbCommand dbCmdtblpr;
            dbCmdtblpr = dbInstance.GetStoredProcCommand("UspBank");
            dbInstance.AddInParameter(dbCmdtblpr, "@QryType", DbType.String, "OnlineInsert");
            dbInstance.AddInParameter(dbCmdtblpr, "@Type", DbType.String, "GSTREG");
            dbInstance.AddInParameter(dbCmdtblpr, "@CodeNo", DbType.String, codeNo);

            for (int j = 0; j < dsjsonInfo.Tables[i].Columns.Count; j++)
            {
                keyname = dsjsonInfo.Tables[i].Columns[j].ColumnName;
                valname = dsjsonInfo.Tables[i].Rows[0][keyname].ToString();

                // Account type letters C, S and T become "Current", "Saving" and "Cash Credit",
                // ignoring case. Any other value is sent as an empty string.
                if (keyname == "banktype")
                {
                    if (valname.ToUpper() == "C")
                        valname = "Current";
                    else if (valname.ToUpper() == "S")
                        valname = "Saving";
                    else if (valname.ToUpper() == "T")
                        valname = "Cash Credit";
                    else
                        valname = "";
                }
                // Every column, including banktype after mapping, becomes a string parameter named
                // after the column.
                dbInstance.AddInParameter(dbCmdtblpr, "@" + keyname, DbType.String, valname);
            }
            try
            {
                SqlManager.ExecuteNonQuery(dbInstance, dbCmdtblpr);
                if (!failed)
                {
                    Response.Clear();
                    Response.Write("{\"OK\":1}");
                }
            }
            catch (Exception exx)
            {
                failed = true;
                Response.Clear();
                Response.Write("{\"Error\":\"" + exx.Message.Replace("\r", "").Replace("\n", "") + "\"}");
            }
        }
        Response.End();
    }
    /// <summary>
    /// Saves the principal place of business. It resolves the state code, decides whether the
    /// posted address matches an existing one, inserts it if needed, finds its AddressId, and then
    /// saves premises and activity details for it. Any exception anywhere ends in one error reply.
    /// </summary>
    private void SaveData7()
    {
        try
        {
            string codeNo = this.codeNo;
            // The address type to use. It is fixed below as the matched row's type, 9 for an
            // unmatched extra address, or 2 when no active type-2 address exists.
            int addressType = 0;
            // Passed as the count argument to each new ClientAddress and never changed, so it is 0
            // on every call.
            int insCouunt = 0;
            int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
            string InfoPrincipalMast = Request.QueryString["InfoPrincipalMast"].ToString();
            InfoPrincipalMast = HttpUtility.UrlDecode(InfoPrincipalMast);
            Createlog("SaveData7", InfoPrincipalMast);
            ClientAddress ClntAdres = new ClientAddress(codeNo, 0);

            string jsonString = "";
            // Wrapping the posted object as {"tblgst":[...]} lets it deserialize as a DataSet with
            // one single-row table.
            jsonString = "{\"tblgst\":[" + InfoPrincipalMast + "]}";
            DataSet dsPrincipalMast = Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(jsonString);
            Database dbInstance = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
            DbCommand dbCmdtblpr;
            dbCmdtblpr = dbInstance.GetStoredProcCommand("usp_gst_OnlineadditionalSignatoryDtl");
            // The posted state name is looked up to get its state code from the database.
            dbInstance.AddInParameter(dbCmdtblpr, "@qrytype", DbType.String, "StateCode");
            dbInstance.AddInParameter(dbCmdtblpr, "@CityDistrict", DbType.String, dsPrincipalMast.Tables[0].Rows[0]["state"].ToString());
            
            DataSet dsStcd = SqlManager.GetDataSet(dbInstance, dbCmdtblpr);
            // Replaces the exact text "statecode":"27" in the raw JSON with the looked-up code, or
            // with "0" when the lookup returns no row. Any other statecode value is left as sent,
            // because the replacement matches that literal only.
            if (dsStcd.Tables[0].Rows.Count > 0)
                InfoPrincipalMast = InfoPrincipalMast.Replace("\"statecode\":\"27\"", "\"statecode\":\"" + dsStcd.Tables[0].Rows[0]["StateCode"].ToString() + "\"");
            else
                InfoPrincipalMast = InfoPrincipalMast.Replace("\"statecode\":\"27\"", "\"statecode\":\"0\"");

            DataTable dtadres = new DataTable();
            dtadres = ClntAdres.GetAddressList();
            // Checks whether the client already has a type-2 address not marked deleted; the scan
            // below runs only when one exists.
            DataRow[] dr = dtadres.Select("addresstyp=2 and isnull(isdeleted,0)=0");
            int flag = 0;

            if (dr.Length > 0)
            {
                // Scans every address row that is not deleted and has no change date. The first
                // row that equals the posted flatno wins; failing that, a row matching bunm, then
                // street, in that order within each row. Comparisons ignore case, and blank posted
                // values never match.
                for (int j = 0; j < dtadres.Rows.Count; j++)
                {
                    if (dtadres.Rows[j]["isdeleted"].ToString() != "1" && dtadres.Rows[j]["isdeleted"].ToString() != "True" && dtadres.Rows[j]["changedt"].ToString()=="")
                    {
                        if (dsPrincipalMast.Tables[0].Rows[0]["flatno"].ToString().ToUpper() == dtadres.Rows[j]["flatno"].ToString().ToUpper() && dsPrincipalMast.Tables[0].Rows[0]["flatno"].ToString().Trim() != "")
                        {
                            flag = 1;
                            addressType = Convert.ToInt32(dtadres.Rows[j]["addresstyp"].ToString());
                            break;
                        }
                        else if (dsPrincipalMast.Tables[0].Rows[0]["bunm"].ToString().ToUpper() == dtadres.Rows[j]["bunm"].ToString().ToUpper() && dsPrincipalMast.Tables[0].Rows[0]["bunm"].ToString().Trim() != "")
                        {
                            flag = 1;
                            addressType = Convert.ToInt32(dtadres.Rows[j]["addresstyp"].ToString());
                            break;
                        }
                        else if (dsPrincipalMast.Tables[0].Rows[0]["street"].ToString().ToUpper() == dtadres.Rows[j]["street"].ToString().ToUpper() && dsPrincipalMast.Tables[0].Rows[0]["street"].ToString().Trim() != "")
                        {
                            flag = 1;
                            addressType = Convert.ToInt32(dtadres.Rows[j]["addresstyp"].ToString());
                            break;
                        }
                    }
                }
                // No existing address matched, so the posted address is saved as type 9. The
                // existing type-2 address stays as it is.
                if (flag == 0)
                {
                    addressType = 9;
                    ClientAddress ClntAdresToPrin = new ClientAddress(codeNo, insCouunt, addressType);
                    ClientAddress.ClientAddressDetail AdresToPrin = new ClientAddress.ClientAddressDetail();
                    // The posted address, with its statecode already rewritten, is converted into
                    // a ClientAddressDetail and saved for this client and type.
                    AdresToPrin = (ClientAddress.ClientAddressDetail)JSon.GetObjectJson(InfoPrincipalMast, typeof(ClientAddress.ClientAddressDetail));
                    ClntAdresToPrin.AddressDetail = AdresToPrin;
                    ClntAdresToPrin.SaveUpdateAddress();
                }
            }
            else
            {
                // The client has no active type-2 address, so the posted one is saved as type 2.
                addressType = 2;
                ClientAddress ClntAdresToPrin = new ClientAddress(codeNo, insCouunt, addressType);
                ClientAddress.ClientAddressDetail AdresToPrin = new ClientAddress.ClientAddressDetail();
                AdresToPrin = (ClientAddress.ClientAddressDetail)JSon.GetObjectJson(InfoPrincipalMast, typeof(ClientAddress.ClientAddressDetail));
                ClntAdresToPrin.AddressDetail = AdresToPrin;
                ClntAdresToPrin.SaveUpdateAddress();
            }
            //------------- Select addressid to update ------------------//
            ClientAddress ClntAdres1 = new ClientAddress(codeNo, 0);
            DataTable dtaress = new DataTable();
            dtaress = ClntAdres1.GetAddressList();
            // Takes the highest AddressId for the chosen type and this client. When an existing
            // row matched, this is the highest id of that row's type, not necessarily the matched
            // row.
            string AddressId = Convert.ToString(dtaress.Compute("max(AddressId)", "addresstyp=" + addressType + " and CodeNo='" + codeNo + "'"));
            string InfoPrincipalReg = Request.QueryString["InfoPrincipalReg"].ToString();

            InfoPrincipalReg = HttpUtility.UrlDecode(InfoPrincipalReg);

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Ignore;

            // The registration details are a second JSON DataSet, and only the first row of its
            // first table is read.
            DataSet dsPrincipalReg = JsonConvert.DeserializeObject<DataSet>(InfoPrincipalReg);
            Createlog("SaveData7_2", InfoPrincipalReg);
            Database dbInstance1 = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
            DbCommand dbCmdPUpd1;
            // usp_gst_addressDetail is called against the AddressId found above.
            dbCmdPUpd1 = dbInstance1.GetStoredProcCommand("usp_gst_addressDetail");
            dbInstance1.AddInParameter(dbCmdPUpd1, "@codeno", DbType.String, codeNo);
            dbInstance1.AddInParameter(dbCmdPUpd1, "@AddressId", DbType.Int16, AddressId);
            dbInstance1.AddInParameter(dbCmdPUpd1, "@AddressType", DbType.Int16, addressType);
            string NaturePremises = dsPrincipalReg.Tables[0].Rows[0]["NaturePremises"].ToString();
            string NatureBusActivity = dsPrincipalReg.Tables[0].Rows[0]["NatureBusActivity"].ToString().ToUpper();
            // Premises text maps case-insensitively to 1 through 5 (own, leased, rented, consent,
            // shared). Any other value leaves the parameter out.
            if (NaturePremises.ToUpper() == "OWN")
                dbInstance1.AddInParameter(dbCmdPUpd1, "@NaturePremises", DbType.Int16, 1);
            else if (NaturePremises.ToUpper() == "LEASED")
                dbInstance1.AddInParameter(dbCmdPUpd1, "@NaturePremises", DbType.Int16, 2);
            else if (NaturePremises.ToUpper() == "RENTED")
                dbInstance1.AddInParameter(dbCmdPUpd1, "@NaturePremises", DbType.Int16, 3);
            else if (NaturePremises.ToUpper() == "CONSENT")
                dbInstance1.AddInParameter(dbCmdPUpd1, "@NaturePremises", DbType.Int16, 4);
            else if (NaturePremises.ToUpper() == "SHARED")
                dbInstance1.AddInParameter(dbCmdPUpd1, "@NaturePremises", DbType.Int16, 5);

            // After upper-casing, the digit flags become letters, for example "1010" gives "YNYN".
            // Other characters stay as they are.
            NatureBusActivity = NatureBusActivity.Replace('1', 'Y');
            NatureBusActivity = NatureBusActivity.Replace('0', 'N');

            dbInstance1.AddInParameter(dbCmdPUpd1, "@NatureBusActivity", DbType.String, NatureBusActivity);
            try
            {
                SqlManager.ExecuteNonQuery(dbInstance1, dbCmdPUpd1);
                Response.Write("{\"OK\":1}");
            }
            catch (Exception exx)
            {
                Response.Write("{\"Error\":\"" + exx.Message.Replace("\r", "").Replace("\n", "") + "\"}");
                // Rethrowing sends control to the outer catch, which clears this partial reply and
                // writes the error once.
                throw;
            }
            // Clearing first discards the OK written just above, so the reply holds a single
            // {"OK":1}.
            Response.Clear();
            Response.Write("{\"OK\":1}");
        }
        catch (Exception exx)
        {
            Response.Clear();
            Response.Write("{\"Error\":\"" + exx.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }

        Response.End();
    }
    /// <summary>
    /// Saves drawing and disbursing officer details through usp_gst_DDO with query type "savedata".
    /// Each posted table's first row becomes one call against a database selected with year 0.
    /// </summary>
    private void SaveData9()
    {
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string InfoDDO = Request.QueryString["InfoDDO"].ToString();

        InfoDDO = HttpUtility.UrlDecode(InfoDDO);

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Ignore;

        string keyname = "";
        string valname = "";
        DataSet dsjsonInfo = JsonConvert.DeserializeObject<DataSet>(InfoDDO);
        Createlog("SaveData9", InfoDDO);
        bool failed = false;
        for (int i = 0; i < dsjsonInfo.Tables.Count; i++)
        {
            Database dbInstance = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DbCommand dbCmdDDO;
            dbCmdDDO = dbInstance.GetStoredProcCommand("usp_gst_DDO");
            dbInstance.AddInParameter(dbCmdDDO, "@qrytype", DbType.String, "savedata");
            dbInstance.AddInParameter(dbCmdDDO, "@codeno", DbType.String, codeNo);
            dbInstance.AddInParameter(dbCmdDDO, "@AssYear", DbType.Int16, AssYear);

            for (int j = 0; j < dsjsonInfo.Tables[i].Columns.Count; j++)
            {
                keyname = dsjsonInfo.Tables[i].Columns[j].ColumnName;
                valname = dsjsonInfo.Tables[i].Rows[0][keyname].ToString();

                // DDODob is sent as the raw string and omitted when empty.
                if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "DDODob" }))
                {
                    if (valname != "")
                        dbInstance.AddInParameter(dbCmdDDO, "@" + keyname, DbType.DateTime, valname);
                }
                else if (new ClsGSTAllForms().IsStrValExist(keyname, new string[] { "DDOState", "DDOAuthorised", "DDOPrimary" }))
                {
                    if (valname == "")
                        valname = "0";
                    dbInstance.AddInParameter(dbCmdDDO, "@" + keyname, DbType.Int16, valname);
                }
                else
                {

                    // The same gender and citizenship mappings as SaveData3 apply when the posted
                    // columns carry those names.
                    if (keyname == "prGender")
                    {
                        if (valname.ToUpper() == "M")
                            valname = "1";
                        if (valname.ToUpper() == "F")
                            valname = "2";
                        if (valname.ToUpper() == "O")
                            valname = "3";
                    }
                    if (keyname == "prCitizen")
                    {
                        if (valname.ToUpper() == "1")
                            valname = "Y";
                        if (valname.ToUpper() == "0")
                            valname = "N";
                    }
                    dbInstance.AddInParameter(dbCmdDDO, "@" + keyname, DbType.String, valname);
                }
            }
            try
            {
                SqlManager.ExecuteNonQuery(dbInstance, dbCmdDDO);
                if (!failed)
                {
                    Response.Clear();
                    Response.Write("{\"OK\":1}");
                }
            }
            catch (Exception exx)
            {
                failed = true;
                Response.Clear();
                Response.Write("{\"Error\":\"" + exx.Message.Replace("\r", "").Replace("\n", "") + "\"}");
            }

        }
        Response.End();
    }
    /// <summary>
    /// Loads supplier report rows from a JSON body. A Createtemp call prepares a staging table, the
    /// rows are bulk copied into it, and an Insert call moves them on. The three steps must run in
    /// this order.
    /// </summary>
    private void EWSSR()
    {
        try
        {

            string json = "";
            int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
            try
            {
                // A failure reading the body leaves json empty. Deserializing an empty string
                // gives null, and the next line then throws into the outer catch, which sends the
                // error reply.
                using (Stream receiveStream = Request.InputStream)
                {
                    StreamReader readStream = new StreamReader(receiveStream);
                    json = readStream.ReadToEnd();
                }
            }
            catch
            {
                json = "";
            }

            json = HttpUtility.UrlDecode(json);

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Ignore;


            DataSet dsjsonInfo = JsonConvert.DeserializeObject<DataSet>(json);
            // The body must contain a table named "DataBoth". Only that table's row count decides
            // whether work is done, while the rows copied come from the first table in the JSON.
            if (dsjsonInfo.Tables["DataBoth"].Rows.Count > 0)
            {
                // A raw connection string is used here because SqlConnection and SqlBulkCopy need
                // one rather than an Enterprise Library Database.
                String DbConnection = new Function().GetDatabaseString(21, AssYear);
                DataTable _dt = dsjsonInfo.Tables[0];
                using (SqlConnection con = new SqlConnection(DbConnection))
                {
                    con.Open();
                    try
                    {
                        // The inner catch writes the error and rethrows. The outer catch then
                        // clears that text and writes the error again, so the reply holds one
                        // error object.
                        SqlManager.ExecuteNonQuery(new SqlCommand("usp_EW_SupRepData", con) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@Qrtyp", "Createtemp"), new SqlParameter("@codeno", codeNo), new SqlParameter("@finyear", AssYear) }, CommandTimeout = 240 });
                    }
                    catch (Exception ex) { Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}"); throw; }
                    con.Close();
                }
                // tempdb.dbo.tblsuprep is a named table in tempdb, not a session temp table, so it
                // survives between the separate connections used for each step. Every mapped
                // source column must exist in the posted table or WriteToServer throws.
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(DbConnection))
                {
                    bulkCopy.ColumnMappings.Add("codeno", "codeno");
                    bulkCopy.ColumnMappings.Add("finyear", "finyear");
                    bulkCopy.ColumnMappings.Add("GSTIN", "GSTIN");
                    bulkCopy.ColumnMappings.Add("Name", "Name");
                    bulkCopy.ColumnMappings.Add("Addres1", "Addres1");
                    bulkCopy.ColumnMappings.Add("Addres2", "Addres2");
                    bulkCopy.ColumnMappings.Add("Place", "Place");
                    bulkCopy.ColumnMappings.Add("Pincode", "Pincode");
                    bulkCopy.ColumnMappings.Add("tbltype", "tbltype");
                    bulkCopy.DestinationTableName = "tempdb.dbo.tblsuprep";
                    // Bulk copy may run up to 1000 seconds, while each procedure call is limited
                    // to 240.
                    bulkCopy.BulkCopyTimeout = 1000;
                    bulkCopy.WriteToServer(_dt);
                    bulkCopy.Close();
                }
                using (SqlConnection con = new SqlConnection(DbConnection))
                {
                    con.Open();
                    try
                    {
                        // The Insert step reads what the bulk copy just staged for this client and
                        // year.
                        SqlManager.ExecuteNonQuery(new SqlCommand("usp_EW_SupRepData", con) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@Qrtyp", "Insert"), new SqlParameter("@codeno", codeNo), new SqlParameter("@finyear", AssYear) }, CommandTimeout = 240 });
                    }
                    catch (Exception ex) { Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}"); throw; }

                    con.Close();
                }

            }


            Response.Clear();
            Response.Write("{\"OK\":1}");
        }
        catch (Exception exx)
        {
            Response.Clear();
            Response.Write("{\"Error\":\"" + exx.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }

        Response.End();
    }
    /// <summary>
    /// Records the result of a return upload. UT picks the transaction name and form id, the first
    /// row of the posted JSON supplies reference id, status and error text, and one usp_gst_apicall
    /// call stores them before a direct log entry is written.
    /// </summary>
    private void GSTRUpload()
    {
        string UT = Request.QueryString["UT"].ToString();
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string returnperiod = Request.QueryString["returnperiod"].ToString();
        string info = Request.QueryString["Info"].ToString();
        info = HttpUtility.UrlDecode(info);
        // The JSON's first table must have Referenceid, Status and ErrorReport columns in its
        // first row, or the lookups below throw before anything is stored.
        DataSet dsjsonInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(info);
        string Qtype = "";
        string _formid = "";
        // UT matching ignores case. Any unlisted value, including "GSTR1", falls to the last
        // branch and is stored as form "1".
        if (UT.ToUpper() == "GSTR3B")
        {
            Qtype = "gstr3BUpload";
            _formid = "3B";
        }
        else if (UT.ToUpper() == "GSTR4")
        {
            Qtype = "gstr4Upload";
            _formid = "4";
        }
        else if (UT.ToUpper() == "GSTR7")
        {
            Qtype = "gstr7Upload";
            _formid = "7";
        }
        else if (UT.ToUpper() == "GSTR8")
        {
            Qtype = "gstr8Upload";
            _formid = "8";
        }
        else if (UT.ToUpper() == "GSTR9A")
        {
            Qtype = "gstr9AUpload";
            _formid = "9A";
        }
        else if (UT.ToUpper() == "GSTR9")
        {
            Qtype = "gstr9Upload";
            _formid = "9";
        }
        else if (UT.ToUpper() == "GSTR9C")
        {
            Qtype = "gstr9CUpload";
            _formid = "9C";
        }
        else
        {
            Qtype = "gstr1Upload";
            _formid = "1";
        }
        GSTApiRequest gstrequset = new GSTApiRequest();
        Database dbInstance = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd;
        dbCmd = dbInstance.GetStoredProcCommand("usp_gst_apicall");
        dbInstance.AddInParameter(dbCmd, "@QType", DbType.Int16, 509);
        dbInstance.AddInParameter(dbCmd, "@codeno", DbType.String, codeNo);
        dbInstance.AddInParameter(dbCmd, "@returnperiod", DbType.String, returnperiod);
        dbInstance.AddInParameter(dbCmd, "@refid", DbType.String, dsjsonInfo.Tables[0].Rows[0]["Referenceid"].ToString());
        dbInstance.AddInParameter(dbCmd, "@response", DbType.String, dsjsonInfo.Tables[0].Rows[0]["Status"].ToString());
        dbInstance.AddInParameter(dbCmd, "@error_msg", DbType.String, dsjsonInfo.Tables[0].Rows[0]["ErrorReport"].ToString());
        dbInstance.AddInParameter(dbCmd, "@transid", DbType.String, Qtype);
        dbInstance.AddInParameter(dbCmd, "@form", DbType.String, _formid);
        string _log = dsjsonInfo.Tables[0].Rows[0]["Status"].ToString();
        string _error = dsjsonInfo.Tables[0].Rows[0]["ErrorReport"].ToString();
        try
        {
            SqlManager.ExecuteNonQuery(dbInstance, dbCmd);
            Response.Clear();
            Response.Write("{\"OK\":1}");
        }
        catch (Exception exx)
        {
            Response.Clear();
            // A database failure forces the logged status to "error", so the log entry records a
            // failure even when the posted status was "Processed".
            _log = "error";
            Response.Write("{\"Error\":\"" + exx.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }
        try
        {
            // The period is the return period padded to two digits followed by the year, for
            // example "7" and 2017 give "072017". Only a status of exactly "Processed" logs
            // success with "0". Otherwise the detail is "status~errortext", for example
            // "Failed~bad invoice".
            gstrequset.GSTDirectLog(nvc["GSTIN"].ToString(), returnperiod.PadLeft(2, '0') + AssYear.ToString(), _formid, Qtype, _log == "Processed" ? "Sucess" : "Failure", _log == "Processed" ? "0" : _log + "~" + _error);
        }
        catch { }
        Response.End();
    }
    /// <summary>
    /// Records a processed or filed state for a return. It works like GSTRUpload, but every value
    /// comes from the query string and the transaction name is the form prefix plus RqType.
    /// </summary>
    private void GSTRProccedFiled()
    {
        string UT = Request.QueryString["UT"].ToString();
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string returnperiod = Request.QueryString["returnperiod"].ToString();
        string RqType = Request.QueryString["RqType"].ToString();
        string Status = Request.QueryString["Status"].ToString();
        // Status is prepended to both the instance and error values, for example Status "P" and
        // Inst "123" give refid "P123".
        string Inst = Status + Request.QueryString["Inst"].ToString();
        string error = Status + Request.QueryString["error"].ToString();
        string Qtype = "";
        string _formid = "";
        // Matching ignores case. GSTR2X is accepted here, and anything unlisted is treated as
        // GSTR1 with RqType appended, for example "gstr1Filed".
        if (UT.ToUpper() == "GSTR3B")
        {
            Qtype = "gstr3B" + RqType;
            _formid = "3B";
        }
        else if (UT.ToUpper() == "GSTR4")
        {
            Qtype = "gstr4" + RqType;
            _formid = "4";
        }
        else if (UT.ToUpper() == "GSTR7")
        {
            Qtype = "gstr7" + RqType;
            _formid = "7";
        }
        else if (UT.ToUpper() == "GSTR8")
        {
            Qtype = "gstr8" + RqType;
            _formid = "8";
        }
        else if (UT.ToUpper() == "GSTR2X")
        {
            Qtype = "gstr2x" + RqType;
            _formid = "2x";
        }
        else
        {
            Qtype = "gstr1" + RqType;
            _formid = "1";
        }
        GSTApiRequest gstrequset = new GSTApiRequest();
        Database dbInstance = new Function().GetDatabaseConnection(GSTExtLib.DB.ID, AssYear);
        DbCommand dbCmd;
        dbCmd = dbInstance.GetStoredProcCommand("usp_gst_apicall");
        dbInstance.AddInParameter(dbCmd, "@QType", DbType.Int16, 509);
        dbInstance.AddInParameter(dbCmd, "@codeno", DbType.String, codeNo);
        dbInstance.AddInParameter(dbCmd, "@returnperiod", DbType.String, returnperiod);
        dbInstance.AddInParameter(dbCmd, "@refid", DbType.String, Inst);
        dbInstance.AddInParameter(dbCmd, "@response", DbType.String, Status);
        dbInstance.AddInParameter(dbCmd, "@error_msg", DbType.String, error);
        dbInstance.AddInParameter(dbCmd, "@transid", DbType.String, Qtype);
        dbInstance.AddInParameter(dbCmd, "@form", DbType.String, _formid);
        string _log = Status;
        try
        {
            SqlManager.ExecuteNonQuery(dbInstance, dbCmd);
            Response.Clear();
            Response.Write("{\"OK\":1}");
        }
        catch (Exception exx)
        {
            Response.Clear();
            _log = "error";
            Response.Write("{\"Error\":\"" + exx.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }
        try
        {
            // Success is logged only when Status is exactly "Processed"; the detail argument here
            // is always 0.
            gstrequset.GSTDirectLog(nvc["GSTIN"].ToString(), returnperiod.PadLeft(2, '0') + AssYear.ToString(), _formid, Qtype, _log == "Processed" ? "Sucess" : "Failure", 0L);
        }
        catch { }
        Response.End();
    }
    /// <summary>
    /// Stores details of a valid GSTIN. The posted form is turned back into one string,
    /// URL-decoded, and read as a gstindetail JSON object before being passed to AddGstinDetails.
    /// No reply body is written.
    /// </summary>
    private void validGSTIN8()
    {   
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string response1 = Request.Form.ToString();
        response1 = HttpUtility.UrlDecode(response1);

        EvraNia.GSTINDetails.gstindetail objgstinnew = new EvraNia.GSTINDetails.gstindetail();
        objgstinnew = (EvraNia.GSTINDetails.gstindetail)JsonConvert.DeserializeObject(response1, typeof(EvraNia.GSTINDetails.gstindetail));
        EvraNia.GSTINDetails objnew = new EvraNia.GSTINDetails();
        objnew.AddGstinDetails(objgstinnew);
     
        Response.End();
    }
    private void InvalidGSTIN8()
    {
        int AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        // The GSTIN comes from the "Gistin" query value and is stored through
        // AddInvalidGstinDetails. A missing value throws before the call.
        string gistin = Request.QueryString["Gistin"].ToString();
        EvraNia.GSTINDetails objnew = new EvraNia.GSTINDetails();
        objnew.AddInvalidGstinDetails(gistin);
        Response.End();
    }
    /// <summary>
    /// Returns the client's asset register rows for the chosen year, plus a fixed list of purpose
    /// options, as one JSON object. Any failure becomes a status "failed" reply carrying the
    /// message.
    /// </summary>
    private void AssetReg_load()
    {
        string response = "";
        try
        {
            int fyear = Convert.ToInt32(nvc["fyear"]);
            DataSet dsasreq = new DataSet();
            String DbConnectionall = new Function().GetDatabaseString(Convert.ToInt32(GSTExtLib.DB.ID), fyear);
            using (SqlConnection conall = new SqlConnection(DbConnectionall))
            {
                conall.Open();
                SqlCommand selectCommandall = new SqlCommand("usp_gst_AssetRegister", conall);
                selectCommandall.CommandType = CommandType.StoredProcedure;
                selectCommandall.Parameters.Add(new SqlParameter("@queryType", "GetAll"));
                selectCommandall.Parameters.Add(new SqlParameter("@Codeno", codeNo));
                SqlDataAdapter dadall = new SqlDataAdapter(selectCommandall);
                dsasreq = SqlManager.GetDataSet(dadall);
                // Renaming the first table makes its JSON property "record", which the client
                // reads alongside the "Purpose" table.
                dsasreq.Tables[0].TableName = "record";
            }
            DataTable dt = new DataTable("Purpose");
            dt.Columns.Add("val", typeof(string)); 
            dt.Columns.Add("txt", typeof(string));
            // The blank first row gives an empty choice. Values use "AND" while texts use "&";
            // AssetReg_update turns " AND " back into " & " before storing.
            dt.Rows.Add("", "");
            dt.Rows.Add("Wholly in Taxable Supply", "Wholly in Taxable Supply");
            dt.Rows.Add("Wholly in Exempted Supply", "Wholly in Exempted Supply");
            dt.Rows.Add("Wholly in Non business", "Wholly in Non business");
            dt.Rows.Add("Taxable AND Exempted", "Taxable & Exempted");
            dt.Rows.Add("Taxable AND Non Business", "Taxable & Non Business");
            dsasreq.Tables.Add(dt);
            JsonSerializerSettings settings11 = new JsonSerializerSettings();
            settings11.Formatting = Newtonsoft.Json.Formatting.None;
            // Including nulls keeps every column present in each JSON row even when the database
            // value is null.
            settings11.NullValueHandling = NullValueHandling.Include;
            response = JsonConvert.SerializeObject(dsasreq, settings11);
            response = "{ \"status\":\"success\",\"codeno\":\"" + codeNo + "\", \"data\":" + response + "}";
        }
        catch (Exception ex) { response = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}"; }
        WriteToEnd(response);
    }
    /// <summary>
    /// Updates one field of one asset row. The field name decides the data type flag, and the
    /// procedure's first result cell is returned as the row Id.
    /// </summary>
    private void AssetReg_update()
    {
        string response = "";
        try
        {
            int Id;
            // A missing or non-numeric Id parses to 0 rather than failing.
            Int32.TryParse(nvc["Id"], out Id);
            int fyear = Convert.ToInt32(nvc["fyear"]);
            string field_Name = nvc["field_Name"];
            string field_Value = nvc["field_Value"];
            string valuetype = "";
            // The type flag is chosen case-insensitively: "dop" gives "D", the five tax and amount
            // fields give "N", and everything else gives "S". A missing field_Name throws into the
            // failed reply.
            if (field_Name.ToUpper()=="DOP")
                valuetype = "D";
            else if (field_Name.ToUpper() == "TAXABLE" || field_Name.ToUpper() == "IGST" || field_Name.ToUpper() == "CGST" || field_Name.ToUpper() == "SGST"|| field_Name.ToUpper() == "CESS")
                valuetype = "N";
            else
                valuetype = "S";

            // For example "Taxable AND Exempted" is stored as "Taxable & Exempted", which matches
            // the texts accepted by AssetReg_Import.
            if(field_Name.ToUpper() == "PURPOSE")
                field_Value = field_Value.Replace(" AND ", " & ");

            String DbConnectionall = new Function().GetDatabaseString(Convert.ToInt32(GSTExtLib.DB.ID), fyear);
            DataSet dsasreq = new DataSet();
            using (SqlConnection conall = new SqlConnection(DbConnectionall))
            {
                conall.Open();
                SqlCommand selectCommandall = new SqlCommand("usp_gst_AssetRegister", conall);
                selectCommandall.CommandType = CommandType.StoredProcedure;
                selectCommandall.Parameters.Add(new SqlParameter("@queryType", "UPDATE"));
                selectCommandall.Parameters.Add(new SqlParameter("@Codeno", codeNo));
                selectCommandall.Parameters.Add(new SqlParameter("@Id", Id));
                selectCommandall.Parameters.Add(new SqlParameter("@FieldName", field_Name));
                selectCommandall.Parameters.Add(new SqlParameter("@FieldValue", field_Value));
                selectCommandall.Parameters.Add(new SqlParameter("@FieldDataType", valuetype));
                SqlDataAdapter dadall = new SqlDataAdapter(selectCommandall);
                dsasreq = SqlManager.GetDataSet(dadall);
                // The reply Id is the first column of the first row the procedure returns. An
                // empty result throws into the failed reply.
                response = "{ \"status\":\"success\",\"Id\":" + dsasreq.Tables[0].Rows[0][0].ToString() + "}";
            }
        }
        catch (Exception ex) { response = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}"; }
        WriteToEnd(response);
    }
    /// <summary>
    /// Deletes one asset row by Id for this client. An Id that does not parse is sent as 0.
    /// </summary>
    private void AssetReg_delete()
    {
        string response = "";
        try
        {
            int Id;
            Int32.TryParse(nvc["Id"], out Id);
            int fyear = Convert.ToInt32(nvc["fyear"]);
            String DbConnectionall = new Function().GetDatabaseString(Convert.ToInt32(GSTExtLib.DB.ID), fyear);
            using (SqlConnection conall = new SqlConnection(DbConnectionall))
            {
                conall.Open();
                SqlManager.ExecuteNonQuery(new SqlCommand("usp_gst_AssetRegister", conall) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@queryType", "Delete"), new SqlParameter("@Codeno", codeNo), new SqlParameter("@Id", Id) } });
            }
            response = "{ \"status\":\"success\"}";
        }
        catch (Exception ex) { response = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}"; }
        WriteToEnd(response);
    }
    /// <summary>
    /// Produces a downloadable asset register spreadsheet. A template is copied to a per-client
    /// file, filled with the client's rows unless a blank sheet was asked for, and the relative
    /// file path is returned.
    /// </summary>
    private void AssetReg_Export()
    {
        string response = "";
        try
        {
            string excel = Context.Server.MapPath("~/BrineVik/excelFiles");
            if (!Directory.Exists(excel))  Directory.CreateDirectory(excel); 
            // One file per client code, so each export overwrites the previous one.
            string filename = "AssetReg_" + codeNo.ToString() + ".xls";
            string excelfilename = Path.Combine(excel, filename);
            string excelfrmt = Context.Server.MapPath("~/BrineVik/Format/AssetRegister.xls");
            // Copying with overwrite gives a fresh template every time, so rows from an earlier
            // export are not carried over.
            File.Copy(excelfrmt, excelfilename, true);
            // Only "0" fills in data. Any other value returns the empty template, and a missing
            // IsBlank throws into the failed reply.
            if (nvc["IsBlank"].ToString() == "0")
            {
                int fyear = 0;
                // A non-numeric fyear leaves 0, which is then used to pick the database.
                int.TryParse(nvc["fyear"], out fyear);

                DataSet dsasreq = new DataSet();
                String DbConnectionall = new Function().GetDatabaseString(Convert.ToInt32(GSTExtLib.DB.ID), fyear);
                using (SqlConnection conall = new SqlConnection(DbConnectionall))
                {
                    conall.Open();
                    SqlCommand selectCommandall = new SqlCommand("usp_gst_AssetRegister", conall);
                    selectCommandall.CommandType = CommandType.StoredProcedure;
                    selectCommandall.Parameters.Add(new SqlParameter("@queryType", "Getexcel"));
                    selectCommandall.Parameters.Add(new SqlParameter("@Codeno", codeNo));
                    SqlDataAdapter dadall = new SqlDataAdapter(selectCommandall);
                    dsasreq = SqlManager.GetDataSet(dadall);
                    dsasreq.Tables[0].TableName = "record";
                }
                if (dsasreq.Tables.Count > 0)
                {
                    ExcelLib fillexcel = new ExcelLib();
                    // Rows are written into "Sheet1" of the copied template at the offsets given.
                    fillexcel.FillTableInExcel(excelfilename, dsasreq.Tables[0], "Sheet1", 2, 0);
                    // The path is relative to the BrineVik folder so the client can build a
                    // download link from it.
                    string exfile = "excelFiles" + "/" + filename;
                    response = "{ \"status\":\"success\", \"File\":\"" + exfile + "\"}";
                }
                else
                    response = "{\"status\":\"failed\", \"data\":\"The record for the selected period is not available.\"}";
            }
            else
            {
                string exfile = "excelFiles" + "/" + filename;
                response = "{ \"status\":\"success\", \"File\":\"" + exfile + "\"}";
            }
        }
        catch (Exception ex) { response = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}"; }
        WriteToEnd(response);
    }
    /// <summary>
    /// Imports the asset register from an uploaded spreadsheet. The file is saved and read into a
    /// table, every row is checked, and either the row errors or a success status is returned after
    /// a bulk insert. Unlike the other AssetReg handlers, exceptions here are not caught.
    /// </summary>
    private void AssetReg_Import()
    {
        string response = "";
        if (Request.Files.Count == 0)
            response = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
        else
        {
            #region File_uploding_for_fileupload_control 
            string _fileame = "";
            DataTable aDt = new DataTable();
            string excel = Context.Server.MapPath("~/BrineVik/excelFiles");
            if (!Directory.Exists(excel))  Directory.CreateDirectory(excel);
            // Any name containing ".xlsx" is read as OpenXML. Every other upload, whatever its
            // extension, is saved as .xls and read through ExcelLib.
            if (Request.Files[0].FileName.Contains(".xlsx"))
                _fileame = "AssetReg_" + codeNo.ToString() + ".xlsx";
            else
                _fileame = "AssetReg_" + codeNo.ToString() + ".xls";

            _fileame = Path.Combine(excel, _fileame);
            // The upload overwrites the previous import file for this client.
            Request.Files[0].SaveAs(_fileame);
            ExcelLib exceloleobj = new ExcelLib();
            if (Request.Files[0].FileName.Contains(".xlsx"))
            {
                // The first worksheet of an .xlsx is read with ExcelDataReader and copied into a
                // standalone table. The .xls path reads "Sheet1" with the header flag set.
                FileStream stream = File.Open(_fileame, FileMode.Open, FileAccess.Read);
                IExcelDataReader excelReader2007 = ExcelReaderFactory.CreateOpenXmlReader(stream);
                aDt = excelReader2007.AsDataSet().Tables[0].Copy();
                stream.Close();
            }
            else aDt = exceloleobj.FillExcelInTable(_fileame, "Sheet1", true);
            #endregion
            // Fewer than two rows is reported as a blank file, because the next two lines drop two
            // rows.
            if (aDt.Rows.Count < 2)
                response = "{ \"status\":\"failed\", \"data\":\"Blank execl file !\"}";
            else
            {
                #region all file sheet validation and save during upload 
                // The first two rows are removed and never validated or saved. The error row
                // reported below is r + 3, so r = 0 is reported as row "3".
                aDt.Rows.RemoveAt(0);
                aDt.Rows.RemoveAt(0);
                // Columns are renamed by position, so the sheet must have these ten columns in
                // this order. More than ten columns throws here, and fewer makes a later name
                // lookup fail.
                string[] cols = { "GSTIN", "PartyName", "DOP", "AssetName", "Taxable", "IGST", "CGST", "SGST", "Cess", "Purpose" };
                for (int c = 0; c < aDt.Columns.Count; c++)
                    aDt.Columns[c].ColumnName = cols[c].ToString();

                string er = "";
                for (int r = 0; r < aDt.Rows.Count; r++)
                {
                    er = "";
                    // A blank GSTIN is allowed; a non-blank one must contain a match for regGSTIN.
                    if (aDt.Rows[r]["GSTIN"].ToString().Trim() != "" && !regGSTIN.IsMatch(aDt.Rows[r]["GSTIN"].ToString()))
                        er += "<br/>GSTN is Invalid !";
                    // Each amount column works the same way: blank becomes 0, and non-blank must
                    // start with a digit.
                    if (aDt.Rows[r]["Taxable"].ToString().Trim() != "" && !regexdecimal.IsMatch(aDt.Rows[r]["Taxable"].ToString()))
                        er += "<br/> Taxable value Decimal Only !";
                    else if (aDt.Rows[r]["Taxable"].ToString().Trim() == "")
                        aDt.Rows[r]["Taxable"] = 0;

                    if (aDt.Rows[r]["IGST"].ToString().Trim() != "" && !regexdecimal.IsMatch(aDt.Rows[r]["IGST"].ToString()))
                        er += "<br/> IGST value Decimal Only !";
                    else if (aDt.Rows[r]["IGST"].ToString().Trim() == "")
                        aDt.Rows[r]["IGST"] = 0;

                    if (aDt.Rows[r]["CGST"].ToString().Trim() != "" && !regexdecimal.IsMatch(aDt.Rows[r]["CGST"].ToString()))
                        er += "<br/> CGST value Decimal Only !";
                    else if (aDt.Rows[r]["CGST"].ToString().Trim() == "")
                        aDt.Rows[r]["CGST"] = 0;

                    if (aDt.Rows[r]["SGST"].ToString().Trim() != "" && !regexdecimal.IsMatch(aDt.Rows[r]["SGST"].ToString()))
                        er += "<br/> SGST value Decimal Only !";
                    else if (aDt.Rows[r]["SGST"].ToString().Trim() == "")
                        aDt.Rows[r]["SGST"] = 0;

                    if (aDt.Rows[r]["Cess"].ToString().Trim() != "" && !regexdecimal.IsMatch(aDt.Rows[r]["Cess"].ToString()))
                        er += "<br/> Cess value Decimal Only !";
                    else if (aDt.Rows[r]["Cess"].ToString().Trim() == "")
                        aDt.Rows[r]["Cess"] = 0;

                    string pur = aDt.Rows[r]["Purpose"].ToString();

                    // Purpose must be blank or exactly one of the five "&" texts, so "Taxable AND
                    // Exempted" is rejected here.
                    if (pur.Trim() != "" && pur != "Wholly in Taxable Supply" && pur != "Wholly in Exempted Supply" && pur != "Wholly in Non business" && pur != "Taxable & Exempted" && pur != "Taxable & Non Business")
                        er += "<br/> Incorrect Purpose .!";

                    // Errors are collected for all rows before deciding. A single bad row blocks
                    // the whole import, and nothing is deleted or inserted.
                    if(er!="")
                        inserterror("", Convert.ToString(r+3), er);
                }
                if (tblError.Rows.Count > 0)
                {
                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    settings.Formatting = Newtonsoft.Json.Formatting.None;
                    settings.NullValueHandling = NullValueHandling.Include;
                    response = JsonConvert.SerializeObject(new DataSet() { Tables = { tblError } }, settings);
                    response = "{\"status\":\"errors\", \"data\": "+response+"}";
                }
                else
                {
                    #region save delete before update
                    // The added Codeno column gets a constant expression so every row carries the
                    // client code into the bulk copy.
                    aDt.Columns.Add(new DataColumn("Codeno", typeof(System.String)));
                    aDt.AcceptChanges();
                    aDt.Columns["Codeno"].Expression = "'" + codeNo.ToString() + "'";
                    int fyear = Convert.ToInt32(nvc["fyear"]);
                    String DbConnectionall = new Function().GetDatabaseString(Convert.ToInt32(GSTExtLib.DB.ID), fyear);
                    // When RepExistingFile is "true" (parsed by Convert.ToBoolean), all existing
                    // rows for the client are deleted first. Otherwise the new rows are added to
                    // what is already stored.
                    if (Convert.ToBoolean(nvc["RepExistingFile"].ToString()))
                    {
                        using (SqlConnection conall = new SqlConnection(DbConnectionall))
                        {
                            conall.Open();
                            SqlManager.ExecuteNonQuery(new SqlCommand("usp_gst_AssetRegister", conall) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@queryType", "DeleteAll"), new SqlParameter("@Codeno", codeNo) } });
                        }
                    }
                    #endregion
                    #region save data after selection

                    // The bulk insert uses a connection selected with year 0, which is separate
                    // from the fyear connection used by DeleteAll above.
                    DbConnectionall = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(DbConnectionall))
                    {
                        bulkCopy.ColumnMappings.Add("Codeno"    , "Codeno");
                        bulkCopy.ColumnMappings.Add("GSTIN"     , "GSTIN");
                        bulkCopy.ColumnMappings.Add("PartyName" , "PartyName");
                        bulkCopy.ColumnMappings.Add("DOP"       , "DOP");
                        bulkCopy.ColumnMappings.Add("AssetName" , "AssetName");
                        bulkCopy.ColumnMappings.Add("Taxable"   , "Taxable");
                        bulkCopy.ColumnMappings.Add("IGST"      , "IGST");
                        bulkCopy.ColumnMappings.Add("CGST"      , "CGST");
                        bulkCopy.ColumnMappings.Add("SGST"      , "SGST");
                        bulkCopy.ColumnMappings.Add("Cess"      , "Cess");
                        bulkCopy.ColumnMappings.Add("Purpose"   , "Purpose");
                        // Only the eleven mapped columns are copied. SqlBulkCopy converts the
                        // sheet's text values to the destination column types and throws if one
                        // cannot convert.
                        bulkCopy.DestinationTableName = "tbl_gst_AssetRegister";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(aDt);
                        bulkCopy.Close();
                    }


                    
                    response = "{ \"status\":\"success\"}";

                    #endregion
                }
                #endregion
            }
        }
        WriteToEnd(response);
    }
    /// <summary>
    /// Asks the database to import asset rows from GSTR-2 data for one period through the "ImpData"
    /// query type. ReplaceExisting, period and year are passed as integers.
    /// </summary>
    private void AssetReg_ImpGSTR2Data()
    {
        string response = "";
        try
        {
            // Each value goes through Convert.ToInt32, so missing values become 0 and non-numeric
            // ones throw into the failed reply.
            int ReplaceExisting = Convert.ToInt32(nvc["ReplaceExisting"]);
            int period = Convert.ToInt32(nvc["period"]);
            int fyear = Convert.ToInt32(nvc["fyear"]);
            String DbConnectionall = new Function().GetDatabaseString(Convert.ToInt32(GSTExtLib.DB.ID), fyear);
            using (SqlConnection conall = new SqlConnection(DbConnectionall))
            {
                conall.Open();
                SqlManager.ExecuteNonQuery(new SqlCommand("usp_gst_AssetRegister", conall) { CommandType = CommandType.StoredProcedure, Parameters = { new SqlParameter("@queryType", "ImpData"), new SqlParameter("@Codeno", codeNo), new SqlParameter("@ReplaceExisting", ReplaceExisting), new SqlParameter("@period", period), new SqlParameter("@year", fyear) } });
            }
            response = "{ \"status\":\"success\"}";
        }
        catch (Exception ex) { response = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}"; }
        WriteToEnd(response);
    }
    #region Common Function
    /// <summary>
    /// Adds one validation message to tblError, creating the table and its columns the first time
    /// it is called. An empty message adds nothing.
    /// </summary>
    void inserterror(string Error_Sheet, string Error_Row, string Error_Msg)
    {
        if (this.tblError.Columns.Count <= 0)
        {
            tblError = new DataTable();
            tblError.TableName = "XlError";
            tblError.Columns.Add(new DataColumn("Error_Sheet"));
            tblError.Columns.Add(new DataColumn("Error_Row"));
            tblError.Columns.Add(new DataColumn("Error"));
        }

        if (Error_Msg != "")
        {
            DataRow dr = tblError.NewRow();
            dr["Error_Sheet"] = Error_Sheet;
            dr["Error"] = Error_Msg;
            dr["Error_Row"] = Error_Row;
            tblError.Rows.Add(dr);
        }
    }
    /// <summary>
    /// Replaces the whole body with Content and ends the request. Response.End stops execution, so
    /// no code after a WriteToEnd call runs.
    /// </summary>
    private void WriteToEnd(string Content)
    {
        Response.Clear();
        Response.Write(Content);
        Response.End();
    }
    /// <summary>
    /// Reads the units list from Format/units.json and returns the first table of its DataSet form.
    /// </summary>
    public DataTable GetUnit()
    {
        StreamReader reader11 = new StreamReader(Context.Server.MapPath("~/BrineVik/Format/units.json"));
        string  json11 = reader11.ReadToEnd();
        DataSet dsjsonInfo1 = JsonConvert.DeserializeObject<DataSet>(json11);
        return dsjsonInfo1.Tables[0];
    }

    /// <summary>
    /// Collects GST documents for the client into a zip. DocList holds comma-separated entries of
    /// the form category~year~subtype~period. Category 1 regenerates RTF reports, category 3 picks
    /// stored documents by return type, and other categories take every stored document. When
    /// sendMail is "1", GSTR3B files go into a separate zip.
    /// </summary>
    private void DMNReturn()
    {
        string response = "";
        try
        {
            // The posted codeno is used only when the session has no client code.
            if (nvc["codeno"] != null && Session["GstCodeNo"] == null)
                codeNo = nvc["codeno"];
            string sendMail = nvc["sendMail"];
            var DocList = nvc["DocList"].ToString();
            // Split always returns at least one element. An empty DocList still gives one entry,
            // and its missing '~' parts make the lookups below throw into the status false reply.
            string[] docs = DocList.Split(',');
            // A 4 KB buffer is reused for every file copied into either zip.
            byte[] buffer = new byte[4096];
            MemoryStream returnMemoryStream = new MemoryStream();
            MemoryStream returnMemoryStream3B = new MemoryStream();
            bool has3B = false;
            if (docs.Length > 0)
            {
                // Two in-memory zips are built side by side at compression level 9, the highest.
                // The second one is written out only if a 3B file was added to it.
                ZipOutputStream returnOutputStream = new ZipOutputStream(returnMemoryStream);
                returnOutputStream.SetLevel(9);
                ZipOutputStream returnOutputStream3B = new ZipOutputStream(returnMemoryStream3B);
                returnOutputStream3B.SetLevel(9);
                for (int k = 0; k < docs.Length; k++)
                {
                    // Each entry needs at least four '~'-separated parts. A shorter entry throws
                    // and fails the whole request, including entries already processed.
                    string[] arr = docs[k].Split('~');
                    string Category = arr[0];
                    string dbYear = arr[1];
                    string subtype = arr[2];
                    string formPeriod = arr[3];

                    EvraNia.CommFunctions.dataConnSQL objsql = new EvraNia.CommFunctions.dataConnSQL(12, 0);
                    // The document list for this client, category, year and period. Categories 3
                    // and others take file names from it; category 1 does not use it.
                    DataTable dt = objsql.FillDataset("usp_dms_softwaredocs", dbKeyword: "@qryType~@codeno~@SoftwareId~@documentid~@assyear~@Period", objval: new object[] { "SelectDoc", codeNo, "GST", Category, dbYear, formPeriod }).Tables[0];
                    // pdatapath creates PData/BrineVik/year/client if needed, so the report
                    // writers below have a folder to write into.
                    string pdpath = pdatapath(codeNo, dbYear.ToString());
                    DirectoryInfo dir = new DirectoryInfo(pdpath);
                    if (Category == "1")
                    {
                        EvraNia.CommFunctions.dataConnSQL func = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(dbYear));
                        DataSet dsgstinfo = func.FillDataset("usp_gst_ginfo", dbKeyword: "@QryType~@codeno~@AssYear", objval: new object[] { "GETALLDATA", codeNo.Trim(), Convert.ToInt32(dbYear) });
                        // The registration option and quarterly flag for that year come from
                        // usp_gst_ginfo. isOptQtr decides whether GSTR1 reports are monthly or
                        // quarterly.
                        string optregular = dsgstinfo.Tables[0].Rows[0]["RegOpt"].ToString();
                        string isoption = dsgstinfo.Tables[0].Rows[0]["isOptQtr"].ToString();

                        string[] data = null;
                        string returnType = "GSTR" + subtype;
                        // Subtype "4" or "CMP08" becomes CMP08 for years after 2018 and GSTR4
                        // otherwise, for example 2019 gives CMP08 and 2018 gives GSTR4.
                        if (subtype == "4" || subtype == "CMP08")
                        {
                            if (Convert.ToInt32(dbYear) > 2018)
                                returnType = "CMP08";
                            else
                                returnType = "GSTR4";
                        }

                        // Monthly filers get three months per period, for example period 1 gives
                        // months 4, 5 and 6 for both GSTR1 and GSTR3B. Period 4 covers months 1 to
                        // 3 and adds the annual GSTR9 and GSTR9C tags.
                        if (returnType == "GSTR1" && isoption != "1")
                        {
                            if (formPeriod == "1")
                            {
                                data = new string[] { "GSTR1_4", "GSTR1_5", "GSTR1_6", "GSTR3B_4", "GSTR3B_5", "GSTR3B_6" };
                            }
                            else if (formPeriod == "2")
                            {
                                data = new string[] { "GSTR1_7", "GSTR1_8", "GSTR1_9", "GSTR3B_7", "GSTR3B_8", "GSTR3B_9" };
                            }
                            else if (formPeriod == "3")
                            {
                                data = new string[] { "GSTR1_10", "GSTR1_11", "GSTR1_12", "GSTR3B_10", "GSTR3B_11", "GSTR3B_12" };
                            }
                            else if (formPeriod == "4")
                            {
                                data = new string[] { "GSTR1_1", "GSTR1_2", "GSTR1_3", "GSTR3B_1", "GSTR3B_2", "GSTR3B_3", "GSTR9_3", "GSTR9C_3" };
                            }

                        }
                        else if (returnType == "GSTR1" && isoption == "1")
                        {

                            if (formPeriod == "1")
                            {
                                data = new string[] { "GSTR1_6", "GSTR3B_6" };
                            }
                            else if (formPeriod == "2")
                            {
                                data = new string[] { "GSTR1_9", "GSTR3B_9" };
                            }
                            else if (formPeriod == "3")
                            {
                                data = new string[] { "GSTR1_12", "GSTR3B_12" };
                            }
                            else if (formPeriod == "4")
                            {
                                data = new string[] { "GSTR1_3", "GSTR3B_3", "GSTR9_3", "GSTR9C_3" };
                            }

                        }
                        else if (returnType == "GSTR4" || returnType == "CMP08")
                        {
                            // The period code is the period plus 20, for example period 2 gives
                            // "CMP08_22". Period 4 also adds GSTR9A and GSTR4X.
                            int fperiod = Convert.ToInt32(formPeriod) + 20;
                            if (formPeriod == "4")
                            {
                                data = new string[] { returnType + "_" + fperiod.ToString(), "GSTR9A_3", "GSTR4X_3" };
                            }
                            else
                            {
                                data = new string[] { returnType + "_" + fperiod.ToString() };
                            }

                        }
                        else if (returnType == "GSTR7" || returnType == "GSTR8")
                            if (formPeriod == "1")
                            {
                                data = new string[] { returnType + "_4", returnType + "_5", returnType + "_6" };
                            }
                            else if (formPeriod == "2")
                            {
                                data = new string[] { returnType + "_7", returnType + "_8", returnType + "_9" };
                            }
                            else if (formPeriod == "3")
                            {
                                data = new string[] { returnType + "_10", returnType + "_11", returnType + "_12" };
                            }
                            else if (formPeriod == "4")
                            {
                                data = new string[] { returnType + "_1", returnType + "_2", returnType + "_3" };
                            }

                        if (data != null && data.Length > 0)
                        {
                            for (int g = 0; g < data.Length; g++)
                            {
                                // Each tag splits into report type and period, for example
                                // "GSTR3B_5" gives "GSTR3B" and "5".
                                string[] GST_Type = (data[g].ToString()).Split('_');
                                string top = GST_Type[0];
                                string formid = GST_Type[1];

                                // For example client "ab12", tag "GSTR1_4" and year 2017 give
                                // "GST_AB12_GSTR1_4_2017.rtf".
                                string FileName = "GST_" + codeNo.ToUpper() + "_" + data[g] + "_" + dbYear.ToString() + ".rtf";
                                string returnrtf = "";
                                // Each report type is built in its own try, so one failing report
                                // does not stop the others. A failure leaves whatever file already
                                // existed at that path, and the zip step below still adds it.
                                if (top == "GSTR1")
                                {
                                    try
                                    {
                                        // The GSTR1 path is the only report logged on start and on
                                        // failure.
                                        Createlog("GStr-1", "Create rtf Start");
                                        RTF MRtf = new RTF();
                                        DataSet ds = new GstFun().GetGstr1Data_CmpRpt(codeNo, Convert.ToInt32(dbYear), formid);
                                        // The extra table adds the filing date (or today) and the
                                        // client code for the report header.
                                        ds.Tables.Add(dtOtherDetails("GSTR1", Convert.ToInt32(dbYear), Convert.ToInt32(formid)));
                                        GstReporting.ClsGSTR1_New OUTCMPRPT = new GstReporting.ClsGSTR1_New(ds, Convert.ToInt32(dbYear), formid, codeNo);
                                        OUTCMPRPT.PrintRTF(MRtf);
                                        CreateFile(MRtf, dbYear, FileName);
                                    }
                                    catch (Exception ex) { Createlog("GStr-1", "Create rtf error " + ex.Message); }
                                }
                                if (top == "GSTR3B")
                                {
                                    try
                                    {
                                        GstReporting.ClsGSTR3B_P ClassGstr3b = new GstReporting.ClsGSTR3B_P(Convert.ToInt32(dbYear), Convert.ToInt32(formid), codeNo.Trim());
                                        returnrtf = ClassGstr3b.PrintRTF();
                                        // The GSTR3B class returns RTF text itself, which is
                                        // written to the same year/client path that CreateFile
                                        // uses.
                                        File.WriteAllText(Server.MapPath("~/pdata/BrineVik/" + dbYear + "/" + codeNo.Trim() + "/" + FileName), returnrtf);
                                    }
                                    catch (Exception) { }
                                }
                                if (top == "GSTR4")
                                {
                                    try
                                    {
                                        RTF MRtf = new RTF();
                                        GSTR4_RPT repclass = new GSTR4_RPT(codeNo, Convert.ToInt32(dbYear), formid);
                                        DataSet ds = repclass.GetGstr4Data_Rpt(codeNo, Convert.ToInt32(dbYear), formid);
                                        ds = repclass.SetDsTableNameRel(ds);
                                        // The GSTR4 report needs the challan table and the
                                        // other-details table added after the related tables are
                                        // renamed.
                                        ds.Tables.Add(repclass.dtChallanData());
                                        ds.Tables.Add(dtOtherDetails("GSTR4", Convert.ToInt32(dbYear), Convert.ToInt32(formid)));
                                        GstReporting.GSTR4 OUTCMPRPT = new GstReporting.GSTR4(ds, Convert.ToInt32(dbYear), formid);
                                        OUTCMPRPT.PrintRTF(MRtf);
                                        CreateFile(MRtf, dbYear, FileName);
                                    }
                                    catch (Exception) { }
                                }
                                if (top == "CMP08")
                                {
                                    try
                                    {
                                        RTF MRtf = new RTF();
                                        // The handler repositories read client and year from these
                                        // fields on the type, so they must be set right before
                                        // each repository call.
                                        Handler.HandlerCommon.codeno = codeNo;
                                        Handler.HandlerCommon.Finyear = Convert.ToInt32(dbYear);
                                        GstHandler.Repository.repCMP08 _repCMP08 = new GstHandler.Repository.repCMP08();
                                        DataSet dscmp08 = _repCMP08.Displayform(Convert.ToInt16(formid));
                                        GstReporting.Displayform.CMP08.PrintRTF(MRtf, dscmp08, Convert.ToInt32(dbYear), formid);
                                        CreateFile(MRtf, dbYear, FileName);
                                    }
                                    catch (Exception) { }
                                }

                                if (top == "GSTR7")
                                {
                                    try
                                    {
                                        RTF MRtf = new RTF();
                                        BrineVik.GSTR7.GSTR7_TDS_TDSA GSTR7 = new BrineVik.GSTR7.GSTR7_TDS_TDSA(codeNo, Convert.ToInt32(dbYear), Convert.ToInt16(formid));
                                        DataSet dsGSTR7 = GSTR7.Displayform();
                                        GstReporting.Displayform.GSTR7.PrintRTF(MRtf, dsGSTR7, Convert.ToInt32(dbYear), formid);
                                        CreateFile(MRtf, dbYear, FileName);
                                    }
                                    catch (Exception) { }
                                }
                                if (top == "GSTR8")
                                {
                                    try
                                    {
                                        RTF MRtf = new RTF();
                                        BrineVik.GSTR8.GSTR8_TCS_TCSA GSTR8 = new BrineVik.GSTR8.GSTR8_TCS_TCSA(codeNo, Convert.ToInt32(dbYear), Convert.ToInt16(formid));
                                        DataSet dsGSTR8 = GSTR8.Displayform();
                                        GstReporting.Displayform.GSTR8.PrintRTF(MRtf, dsGSTR8, Convert.ToInt32(dbYear), formid);
                                        CreateFile(MRtf, dbYear, FileName);
                                    }
                                    catch (Exception) { }
                                }
                                if (top == "GSTR9")
                                {
                                    try
                                    {
                                        Handler.HandlerCommon.codeno = codeNo;
                                        Handler.HandlerCommon.Finyear = Convert.ToInt32(dbYear);
                                        GstHandler.Controller.Home Home = new GstHandler.Controller.Home();
                                        returnrtf = Home.GStR9Display();
                                        File.WriteAllText(Server.MapPath("~/pdata/BrineVik/" + dbYear + "/" + codeNo.Trim() + "/" + FileName), returnrtf);
                                    }
                                    catch (Exception) { }
                                }
                                if (top == "GSTR9A")
                                {
                                    try
                                    {
                                        Handler.HandlerCommon.codeno = codeNo;
                                        Handler.HandlerCommon.Finyear = Convert.ToInt32(dbYear);
                                        GstHandler.Controller.Home Home = new GstHandler.Controller.Home();
                                        returnrtf = Home.GStR9ADisplay();
                                        File.WriteAllText(Server.MapPath("~/pdata/BrineVik/" + dbYear + "/" + codeNo.Trim() + "/" + FileName), returnrtf);
                                    }
                                    catch (Exception) { }
                                }
                                if (top == "GSTR4X")
                                {
                                    try
                                    {
                                        RTF MRtf = new RTF();
                                        Handler.HandlerCommon.codeno = codeNo;
                                        Handler.HandlerCommon.Finyear = Convert.ToInt32(dbYear);
                                        GstHandler.Repository.repGSTR4X _repGSTR4X = new GstHandler.Repository.repGSTR4X();
                                        DataSet dsGSTR4X = _repGSTR4X.Displayform();
                                        GstReporting.Displayform.GSTR4X.PrintRTF(MRtf, dsGSTR4X, Convert.ToInt32(dbYear));
                                        CreateFile(MRtf, dbYear, FileName);
                                    }
                                    catch (Exception) { }
                                }
                                if (top == "GSTR9C")
                                {
                                    try
                                    {
                                        RTF MRtf = new RTF();
                                        // SetAllPreReqData loads the values (year, client, UDIN,
                                        // part B and audit flags) that the Displayform and print
                                        // calls read back from the same object.
                                        GSTR9CComman GSTR9C = new GSTR9CComman(Convert.ToInt32(dbYear), codeNo);
                                        GSTR9C.SetAllPreReqData();
                                        DataSet ds = GSTR9C.Displayform(GSTR9C._FinYear, GSTR9C._CodeNo, "", "", GSTR9C._Udin, GSTR9C._PartB, GSTR9C._LiableToAudit);
                                        new GstReporting.ClsGSTR9C().PrintGstr9C(MRtf, ds, GSTR9C._FinYear, GSTR9C._Udin, GSTR9C._Version9c);
                                        CreateFile(MRtf, dbYear, FileName);
                                    }
                                    catch (Exception) { }
                                }

                                // Only files present on disk are zipped. A GSTR3B file goes to the
                                // separate 3B zip only when sendMail is "1"; otherwise it joins
                                // the main zip.
                                string Filepath = Path.Combine(pdpath, FileName);
                                if (File.Exists(Filepath))
                                {
                                    Createlog("Doc-1", "rtf File Path  " + Filepath);
                                    if (top == "GSTR3B" && sendMail == "1")
                                    {
                                        has3B = true;
                                        // Each file is added as its own entry: open the entry,
                                        // copy the bytes through the shared buffer, close the
                                        // entry.
                                        returnOutputStream3B.PutNextEntry(new ZipEntry(FileName));
                                        MemoryStream ms = new MemoryStream(File.ReadAllBytes(Filepath));
                                        ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(ms, returnOutputStream3B, buffer);
                                        ms.Close();
                                        ms = null;
                                        returnOutputStream3B.CloseEntry();
                                    }
                                    else
                                    {
                                        returnOutputStream.PutNextEntry(new ZipEntry(FileName));
                                        MemoryStream ms = new MemoryStream(File.ReadAllBytes(Filepath));
                                        ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(ms, returnOutputStream, buffer);
                                        ms.Close();
                                        ms = null;
                                        returnOutputStream.CloseEntry();
                                    }
                                }
                            }
                        }
                    }
                    else if (Category == "3")
                    {
                        // The subtype is normalised before filtering, for example "GSTR-3B"
                        // becomes "3B" and "gstr1" becomes "1".
                        subtype = subtype.Replace("-", "").ToUpper();
                        subtype = subtype.Replace("GSTR", "");
                        string filter = "";
                        // "1" selects the whole GSTR1 group, and "4" or "CMP08" the composition
                        // group. Anything else selects its own type, for example "9C" gives
                        // SubType='GSTR9C'.
                        if (subtype == "1")
                            filter = " SubType in ('GSTR1','GSTR3B','GSTR9','GSTR9C') ";
                        else if (subtype == "4" || subtype == "CMP08")
                            filter = " SubType in ('GSTR4','CMP08','GSTR9A', 'GSTR4X') ";
                        else
                            filter = " SubType='GSTR" + subtype + "' ";
                        DataRow[] docRows = dt.Select(filter);
                        for (int i = 0; i < docRows.Length; i++)
                        {
                            string FileName = docRows[i]["FileNm"].ToString();
                            string fullpath = Path.Combine(pdpath, FileName);
                            if (File.Exists(fullpath))
                            {
                                Createlog("Doc-2", "rtf File Path  " + fullpath);
                                if (docRows[i]["SubType"].ToString() == "GSTR3B" && sendMail == "1")
                                {
                                    has3B = true;
                                    returnOutputStream3B.PutNextEntry(new ZipEntry(FileName));
                                    MemoryStream ms = new MemoryStream(File.ReadAllBytes(fullpath));
                                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(ms, returnOutputStream3B, buffer);
                                    ms.Close();
                                    ms = null;
                                    returnOutputStream3B.CloseEntry();
                                }
                                else
                                {
                                    returnOutputStream.PutNextEntry(new ZipEntry(FileName));
                                    MemoryStream ms = new MemoryStream(File.ReadAllBytes(fullpath));
                                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(ms, returnOutputStream, buffer);
                                    ms.Close();
                                    ms = null;
                                    returnOutputStream.CloseEntry();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Other categories add every listed file that exists, all into the main
                        // zip.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string FileName = dt.Rows[i]["FileNm"].ToString();
                            string fullpath = Path.Combine(pdpath, FileName);
                            if (File.Exists(fullpath))
                            {
                                Createlog("Doc-2", "rtf File Path  " + fullpath);
                                returnOutputStream.PutNextEntry(new ZipEntry(FileName));
                                MemoryStream ms = new MemoryStream(File.ReadAllBytes(fullpath));
                                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(ms, returnOutputStream, buffer);
                                ms.Close();
                                ms = null;
                                returnOutputStream.CloseEntry();
                            }
                        }
                    }
                }
                // Finish writes the zip's closing directory. Setting Capacity to Length first
                // makes GetBuffer return exactly the written bytes rather than the larger internal
                // buffer.
                returnOutputStream.Finish();
                returnMemoryStream.Capacity = (int)returnMemoryStream.Length;
                returnMemoryStream.Position = 0;
                byte[] fileContents = returnMemoryStream.GetBuffer();
                // The zip is written under the 2017 folder of the client, overwriting any earlier
                // Documents.zip.
                if (!Directory.Exists(Server.MapPath("~\\PData\\BrineVik\\2017\\" + codeNo.Trim().Trim()))) Directory.CreateDirectory(Server.MapPath("~\\PData\\BrineVik\\2017\\" + codeNo.Trim().Trim()));
                string zippath = Server.MapPath("~\\PData\\BrineVik\\2017\\" + codeNo.Trim().Trim() + "\\Documents.zip");
                File.WriteAllBytes(zippath, fileContents);
                // The 3B zip is written only when a 3B file was added. Any old Documents3B.zip is
                // deleted first; when no 3B file was added, an existing one is left untouched.
                if (has3B == true)
                {
                    string pdpath = Server.MapPath("~\\PData\\BrineVik\\2017\\" + codeNo.Trim().Trim() + "\\Documents3B.zip");
                    if (File.Exists(pdpath)) File.Delete(pdpath);
                    returnOutputStream3B.Finish();
                    returnMemoryStream3B.Capacity = (int)returnMemoryStream3B.Length;
                    returnMemoryStream3B.Position = 0;
                    byte[] fileContents3B = returnMemoryStream3B.GetBuffer();
                    File.WriteAllBytes(pdpath, fileContents3B);
                }
                response = "{\"status\":true}";
            }
            else
            {
                response = "{\"status\":false, \"msg\" : \"Document list not provided.\"}";
            }
        }
        catch (Exception ex)
        {
            // The error text is the full exception string, including its type and stack trace.
            response = "{\"status\":false, \"msg\" : \"" + ex + "\"}";
        }
        WriteToEnd(response);
    }
    /// <summary>
    /// Turns the RTF builder's content into text and writes it to
    /// PData/BrineVik/year/client/FileName. The folder must already exist, as pdatapath ensures in
    /// DMNReturn.
    /// </summary>
    public void CreateFile(RTF mrtf, string docyr, string FileName)
    {
        byte fRedclr = 0;
        byte fBluclr = 0;
        bool bshading = false;
        bool reptravw = true;
        // closeRTFWeb takes the colour, shading and view flags by reference; they start at these
        // defaults for every file.
        string str = mrtf.closeRTFWeb(ref fRedclr, ref fBluclr, ref bshading, ref reptravw);
        // Every "\cf" sequence in the RTF text loses its backslash before the text is saved.
        str = str.Replace("\\cf", "cf");
        File.WriteAllText(Server.MapPath("~/pdata/BrineVik/" + docyr + "/" + codeNo.Trim() + "/" + FileName), str);
    }
    /// <summary>
    /// Builds a document file name from client code, form, quarter, correction status and extra
    /// text, then adds a type prefix and extension. Type 1 gives "GST_" with optional ".pdf", type
    /// 2 gives "ACK_" with the given extension, and types above 100 get a category name prefix. The
    /// folder is created if missing.
    /// </summary>
    public string GetDocMasterGSTFileNameV2(int FileType, string DocMasterPath, string DeductorCode, string FormNo, string Quarter, string CorrectionStatus, bool ExcludeFullPath, bool IncludeExtension, string AddiInfoFlNm, string FileExtension)
    {
        // A one-character quarter gets a "Q" prefix, for example "2" becomes "Q2".
        if (Quarter.Length == 1)
            Quarter = "Q" + Quarter;
        string fileName = DeductorCode + "_" + FormNo + "_" + Quarter + "_" + CorrectionStatus;

        fileName += AddiInfoFlNm;

        switch (FileType)
        {
            case 1: fileName = "GST_" + fileName + (IncludeExtension ? ".pdf" : ""); break;
            case 2: fileName = "ACK_" + fileName + FileExtension; break;
        }

        // Types above 100 are prefixed with the category name looked up in the document database.
        // Their names are returned without the folder.
        if (FileType > 100)
            fileName = GetCategoryName(FileType, "GST") + "_" + fileName + FileExtension;
        if (!Directory.Exists(DocMasterPath)) Directory.CreateDirectory(DocMasterPath);
        // The folder is prepended only for types below 100 when the full path is wanted. Type 100
        // itself gets neither a prefix nor a folder.
        if (!ExcludeFullPath && FileType < 100) fileName = System.IO.Path.Combine(DocMasterPath, fileName);
        return fileName;
    }
    /// <summary>
    /// Same naming as GetDocMasterGSTFileNameV2, with a third type that uses the "RET_" prefix. For
    /// example type 1, client "C1", form "GSTR1", quarter "3", status "O" and extension flag on
    /// give "GST_C1_GSTR1_Q3_O.pdf".
    /// </summary>
    public string GetDocMasterGSTFileName(int DocId, string dir, string codeno, string FormName, string Quarter, string CorrectionStatus, bool ExPath, bool isExt, string AddiInfoFlNm, string ext)
    {

        if (Quarter.Length == 1)
            Quarter = "Q" + Quarter;
        string fileName = codeno + "_" + FormName + "_" + Quarter + "_" + CorrectionStatus + AddiInfoFlNm; ;

        switch (DocId)
        {
            case 1: fileName = "GST_" + fileName + (isExt ? ".pdf" : ""); break;
            case 2: fileName = "ACK_" + fileName + ext; break;
            case 3: fileName = "RET_" + fileName + ext; break;
        }
       
        if (DocId > 100)
            fileName = GetCategoryName(DocId, "GST") + "_" + fileName + ext;
        if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
        if (!ExPath && DocId < 100) fileName = System.IO.Path.Combine(dir, fileName);
        return fileName;

    }
    /// <summary>
    /// Creates PData/BrineVik, then the year folder, then the client folder, each only if missing.
    /// </summary>
    public void createPath(string yr, string codeno)
    {
        if (!Directory.Exists(Server.MapPath("~\\PData\\BrineVik"))) Directory.CreateDirectory(Server.MapPath("~\\PData\\BrineVik"));
        if (!Directory.Exists(Server.MapPath("~\\PData\\BrineVik\\" + yr.ToString()))) Directory.CreateDirectory(Server.MapPath("~\\PData\\BrineVik\\" + yr.ToString()));
        if (!Directory.Exists(Server.MapPath("~\\PData\\BrineVik\\" + yr.ToString() + "\\" + codeno))) Directory.CreateDirectory(Server.MapPath("~\\PData\\BrineVik\\" + yr.ToString() + "\\" + codeno));
    }
    /// <summary>
    /// Creates the same three folder levels as createPath when missing and returns the client
    /// folder path, which DMNReturn uses for reading and zipping files.
    /// </summary>
    protected string pdatapath(string _codeno, string _fyear)
    {
        string _PDataPath = Context.Server.MapPath("~\\PData\\BrineVik");

        if (!Directory.Exists(_PDataPath))
            Directory.CreateDirectory(_PDataPath);

        _PDataPath = Path.Combine(_PDataPath, _fyear.ToString());
        if (!Directory.Exists(_PDataPath))
            Directory.CreateDirectory(_PDataPath);
        _PDataPath = Path.Combine(_PDataPath, _codeno);
        if (!Directory.Exists(_PDataPath))
            Directory.CreateDirectory(_PDataPath);

        return _PDataPath;
    }
    /// <summary>
    /// Looks up the user-facing category name for a document id and removes every character not
    /// allowed in file names, for example "Returns/Filed" becomes "ReturnsFiled". The result is
    /// safe to use as a name prefix.
    /// </summary>
    public string GetCategoryName(int DocId, string softid)
    {
        EvraNia.CommFunctions.dataConnSQL objsql = new EvraNia.CommFunctions.dataConnSQL(12, 0);
        string CategoryName = objsql.ExecSclrQry("usp_dms_softwaredocs", dbKeyword: "@qryType~@SoftwareId~@documentid", objval: new object[] { "GetUserCatNm", softid.ToString(), DocId });
        string PinvalidChars = new string(Path.GetInvalidFileNameChars());
        foreach (char c in PinvalidChars)
        {
            CategoryName = CategoryName.Replace(c.ToString(), "");
        }
        return CategoryName;
    }
    /// <summary>
    /// Builds the single-row "dtOtherDetails" table that report classes read for the header: return
    /// date, client code and empty filing text. GSTR4 gets a blank date, while other forms get the
    /// filing date or today's date.
    /// </summary>
    private DataTable dtOtherDetails(string sFormName, int AssYear, int iPeriod)
    {
        DataTable dt1 = new DataTable();
        dt1.TableName = "dtOtherDetails";
        dt1.Columns.Add("ReturnDate");
        dt1.Columns.Add("CodeNo");
        dt1.Columns.Add("RetFileText");
        DataRow dr = dt1.NewRow();
        if (sFormName == "GSTR4")
            dr["ReturnDate"] = "";
        else
            dr["ReturnDate"] = getReturnFilingOrCurrentDate(sFormName, AssYear, iPeriod);
        dr["CodeNo"] = codeNo;
        dr["RetFileText"] = "";
        dt1.Rows.Add(dr);
        return dt1;
    }
    /// <summary>
    /// Uses the recorded filing date for this form, year and period when ImportExportHandler
    /// returns one. Otherwise it uses today's date, in both cases formatted as "dd-MMM-yyyy".
    /// </summary>
    private string getReturnFilingOrCurrentDate(string sFormName, int AssYear, int iPeriod)
    {
        string sRetDate = "";
        string slDeductorCode = codeNo;
        ImportExportHandler importHandler = new ImportExportHandler(slDeductorCode, AssYear, iPeriod);
        GSTExtLib.GST.FilingDetail filingDetail = importHandler.GetFilingInfo(sFormName);
        if (filingDetail == null)
            sRetDate = DateTime.Now.ToString("dd-MMM-yyyy");
        else
            sRetDate = filingDetail.FilingDate.ToString("dd-MMM-yyyy");
        return sRetDate;
    }
    /// <summary>
    /// Appends a blank line, then ,"head" : desc to App_Data/logg.txt, with desc written as given.
    /// CreateDirectory does nothing when the folder already exists.
    /// </summary>
    public void Createlog(string head, string desc)
    {
        string mylog = "\r\n" + "\r\n" + ",\"" + head + "\" : " + desc;
        Directory.CreateDirectory(Server.MapPath("~/App_Data"));
        File.AppendAllText(Server.MapPath("~/App_Data/logg.txt"), mylog);
    }
    #endregion
}
