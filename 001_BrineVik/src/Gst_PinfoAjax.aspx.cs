/*
 * Answers AJAX-style requests about one client's record and writes each answer as JSON. Page_Load
 * takes a client code from session, or from a "codeno" request value if the session has none. It
 * then runs the single handler named by the ActionType query value and ends the response. Read
 * handlers join several DataTables (a settings row, bank rows, addresses, states, countries,
 * auditors) into one DataSet and serialize it with Json.NET. Save handlers parse a posted body
 * into a DataSet and turn each column of its first row into a stored-procedure parameter. The
 * AssYear query value picks the database for year-specific calls, while lookups use
 * sSoftwares.OfficeDB with year 0.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia;
using EvraNia.Function;
using System.Data.SqlClient;
using System.Web.Security.AntiXss;
using GSTExtLib;
using Newtonsoft.Json;
using EvraNia.CommFunctions;
using System.Globalization;

public partial class Gst_PinfoAjax : System.Web.UI.Page
{

    /// <summary>
    /// Client code read by every handler; it is filled once per request in Page_Load and stays
    /// empty when neither the session nor the request supplies one.
    /// </summary>
    string codeNo = string.Empty;

    /// <summary>
    /// Casts Context.Profile to DefaultProfile; the cast throws InvalidCastException if the
    /// configured profile is of another type.
    /// </summary>
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected HttpApplication ApplicationInstance
    {
        get { return Context.ApplicationInstance; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Allows caching only on the server, so browsers and proxies are told no-cache and do not
        // reuse these JSON answers.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        try
        {
            // A missing session entry makes ToString throw, which sends control to the catch;
            // whenever the session holds a value, any codeno request value is ignored.
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            // Request.Params searches query string, form, cookies and server variables; if all
            // lack codeno, codeNo stays empty.
            if (Request.Params["codeno"] != null)
                codeNo = Request.Params["codeno"];
        }

        // ActionType is compared case-sensitively, and the values are mutually exclusive, so at
        // most one handler runs; a missing or unknown ActionType writes nothing here.
        if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "GetData")
        {
            GetPinfoData();
            // Response.End stops page processing by throwing ThreadAbortException, so no page
            // markup is appended after the JSON.
            Response.End();
            return;
        }

        if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "GetCountyList")
        {
            GetCountyList();
            Response.End();
            return;
        }
        if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "SaveData")
        {
            SavePinfoData();
            Response.End();
            return;
        }

        if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "UpdateLegalName")
        {
            UpdateLegalName();
            Response.End();
            return;
        }
        if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "UpdateLastGetPanTurnover")
        {
            UpdateLastGetPanTurnover();
            Response.End();
            return;
        }
        if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "SaveDataQRSetting")
        {
            SaveDataQRSetting();
            Response.End();
            return;
        }
        if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "GetQRSettingData")
        {
            GetQRSettingData();
            // No return is needed because nothing follows this last branch.
            Response.End();
        }
    }

    /// <summary>
    /// Writes the QR settings row for codeNo and the year as {"tblgInfo":[...]}, with the default
    /// bank's name, number, IFSC code and address copied into that row.
    /// </summary>
    private void GetQRSettingData()
    {
        string codeno = codeNo;
        // Convert.ToInt16 turns a missing AssYear into 0 but throws FormatException on non-numeric
        // text, which nothing here catches.
        short assyear = Convert.ToInt16(Request.QueryString["AssYear"]);

        int id = 0;

        DataTable clientname = new Coffice().GetClientDetailDro("Name", codeno, id).Table.Copy();
        clientname.TableName = "pmnam";
        Database dba = new Function().GetDatabaseConnection(DB.ID, assyear);

        DbCommand dbq = dba.GetStoredProcCommand("usp_gst_QRSetting");
        dba.AddInParameter(dbq, "@QryType", DbType.String, "select");
        dba.AddInParameter(dbq, "@codeno", DbType.String, codeno);

        DataSet ds_Settings1 = new dataConnSQLGST().FillDataset(dba, DB.ID, assyear, dbq);
        DataTable dt_Settings1 = ds_Settings1.Tables[0].Copy();

        dt_Settings1.TableName = "tblgInfo";
        dba = new Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
        // Keeps only the client's bank rows that have no change date and are not flagged deleted;
        // this table serves only as a lookup for the default bank.
        DbCommand dbBank = dba.GetSqlStringCommand("select bankid,bank,isnull(bankad,'') bankad,bankcity,isnull(bankno,'') bankno,isnull(IFSCCode,'') as IFSCCode from pmbnk where CodeNo=@CodeNo and (isnull(changedt,'')='') " +
       " and isnull(isdeleted,0) = 0");
        dba.AddInParameter(dbBank, "@CodeNo", DbType.String, codeno);
        DataSet ds_addr = dba.ExecuteDataSet(dbBank);
        DataTable dt_addr = ds_addr.Tables[0];
        dt_addr.TableName = "pmbank";

        if (dt_Settings1.Rows.Count > 0)
        {
            int bankid = 0; 
            // TryParse leaves bankid at 0 for a null or non-numeric DefaultBankId; a stored value
            // of 12 gives the filter "bankid=12".
            int.TryParse(dt_Settings1.Rows[0]["DefaultBankId"].ToString(), out bankid);

            // Columns are added before the lookup so every response carries these keys; they stay
            // null when no bank matches, apart from BankAddress, which is set to "".
            dt_Settings1.Columns.Add("BankAddress");
            dt_Settings1.Columns.Add("bankno");
            dt_Settings1.Columns.Add("bank");
            dt_Settings1.Columns.Add("IFSCCode");
            string bankaddress = "";
            DataRow[] drBank = dt_addr.Select("bankid=" + bankid, "");
            // Only the first matching bank row is used.
            if (drBank.Length > 0)
            {
                bankaddress = drBank[0]["bankad"].ToString() + " " +
                    drBank[0]["bankcity"].ToString() + " " + drBank[0]["bankcity"].ToString();
                dt_Settings1.Rows[0]["bankno"] = drBank[0]["bankno"].ToString();
                dt_Settings1.Rows[0]["bank"] = drBank[0]["bank"].ToString();
                dt_Settings1.Rows[0]["IFSCCode"] = drBank[0]["IFSCCode"].ToString();

            }

            dt_Settings1.Rows[0]["BankAddress"] = bankaddress;
        }

        // Only the enriched settings table is put into the output DataSet, so the JSON has the
        // single key tblgInfo.
        DataSet ds = new DataSet();

        ds.Tables.Add(dt_Settings1);
        ds.AcceptChanges();

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Formatting.None;
        // Include writes DBNull cells as null; with Ignore the DataTable converter would drop
        // those keys from each row object.
        settings.NullValueHandling = NullValueHandling.Include;

        string strJson = JsonConvert.SerializeObject(ds, settings);
        Response.Write(strJson);
    }

    /// <summary>
    /// Saves QR settings by sending each column of the posted row to usp_gst_QRSetting as a string
    /// parameter and answering {"OK":1} or {"Error":...}.
    /// </summary>
    private void SaveDataQRSetting()
    {
        short assyear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string mjson = string.Empty;
        // With api-version present the raw body is read. Example: "tblgstginfo={"A":"1"}" becomes
        // "{"tblgstginfo":[{"A":"1"}]}", a DataSet with one table of one row.
        if (Request.QueryString["api-version"] != null)
        {
            using (System.IO.StreamReader _sr = new System.IO.StreamReader(Request.InputStream))
            {
                mjson = _sr.ReadToEnd();
                mjson = HttpUtility.UrlDecode(mjson);
                mjson = mjson.Replace("tblgstginfo={", "{\"tblgstginfo\":[{");
                mjson += "]}";
            }
        }
        else
        {
            // Request.Form.ToString rebuilds the form as URL-encoded text; once decoded, it must
            // parse as a JSON DataSet for the deserialization below to succeed.
            mjson = Request.Form.ToString();
            mjson = HttpUtility.UrlDecode(mjson);
        }

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Formatting.None;
        settings.NullValueHandling = NullValueHandling.Ignore;

        string colname = "";
        string colvalue = "";
        try
        {
            // Parse errors, an empty table or a table with no rows all throw inside this try and
            // are reported as an Error answer.
            DataSet dst = JsonConvert.DeserializeObject<DataSet>(mjson);

            Database db = new Function().GetDatabaseConnection(DB.ID, assyear);

            DbCommand dbq = db.GetStoredProcCommand("usp_gst_QRSetting");
            db.AddInParameter(dbq, "@qrytype", DbType.String, "savedata");
            db.AddInParameter(dbq, "@codeno", DbType.String, codeNo);

            // Every column name becomes "@"+name, so the procedure must declare a parameter for
            // each posted field or SQL Server rejects the call; only row 0 is read.
            for (int colno = 0; colno < dst.Tables[0].Columns.Count; colno++)
            {
                colname = dst.Tables[0].Columns[colno].ColumnName;
                colvalue = dst.Tables[0].Rows[0][colname].ToString();

                db.AddInParameter(dbq, "@" + colname, DbType.String, colvalue);
            }

            // Allows up to 900 seconds for the procedure before the command times out.
            dbq.CommandTimeout = 900;
            new dataConnSQLGST().ExecuteNonQuery(DB.ID, assyear, dbq);
            Response.Write("{\"OK\":1}");

        }
        catch (Exception ex)
        {
            // CR and LF are removed from the exception message before it is put inside the JSON
            // string.
            Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }
        // Ending here throws ThreadAbortException, so the Response.End in Page_Load is never
        // reached for this action.
        Response.End();
    }

    /// <summary>
    /// Stores the previous-year turnover figures passed in the query string through usp_gst_ginfo
    /// and returns the procedure's first result table.
    /// </summary>
    private void UpdateLastGetPanTurnover()
    {
        short assyear = Convert.ToInt16(Request.QueryString["AssYear"]);
        decimal Aggr_TurnoverPY_Pan = 0;
        decimal Aggr_TurnoverPY = 0;
        // All three query values must be present because ToString is called on them; TryParse
        // leaves a figure at 0 when its text is not a decimal.
        decimal.TryParse(Request.QueryString["Aggr_TurnoverPY_Pan"].ToString(), out Aggr_TurnoverPY_Pan);
        decimal.TryParse(Request.QueryString["Aggr_TurnoverPY"].ToString(), out Aggr_TurnoverPY);
        string Aggr_TurnoverPY_Src = Request.QueryString["Aggr_TurnoverPY_Src"].ToString();

        Database db = new Function().GetDatabaseConnection(DB.ID, assyear);

        DbCommand dbq = db.GetStoredProcCommand("usp_gst_ginfo");
        db.AddInParameter(dbq, "@qrytype", DbType.String, "UpdateLastGetPanTurnover");
        db.AddInParameter(dbq, "@codeno", DbType.String, codeNo);
        db.AddInParameter(dbq, "@assYear", DbType.Int16, assyear);

        db.AddInParameter(dbq, "@Aggr_TurnoverPY_Pan", DbType.Decimal, Aggr_TurnoverPY_Pan);
        db.AddInParameter(dbq, "@Aggr_TurnoverPY", DbType.Decimal, Aggr_TurnoverPY);
        db.AddInParameter(dbq, "@Aggr_TurnoverPY_Src", DbType.String, Aggr_TurnoverPY_Src);
        dbq.CommandTimeout = 900;
        DataSet ds_Settings = new dataConnSQLGST().FillDataset(db, DB.ID, assyear, dbq);
        ds_Settings.Tables[0].TableName = "LastGetTurnoverPan";
        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Formatting.None;
        settings.NullValueHandling = NullValueHandling.Ignore;

        string jsondata = JsonConvert.SerializeObject(ds_Settings, settings);
        // Wraps the serialized DataSet, giving
        // {"status":"success","data":{"LastGetTurnoverPan":[...]}}.
        jsondata = "{\"status\":\"success\", \"data\":" + jsondata + "}";
        Response.Write(jsondata);
    }
    /// <summary>
    /// Returns all countries ordered by name as {"tblcntry":[...]}; with Ignore, DBNull cells are
    /// left out of each row object.
    /// </summary>
    private void GetCountyList()
    {
        Database db = new Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);

        DataSet dscond = db.ExecuteDataSet(CommandType.Text, "Select * From tbl_co_CountryList Order By CountryName");
        dscond.Tables[0].TableName = "tblcntry";
        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Formatting.None;
        settings.NullValueHandling = NullValueHandling.Ignore;

        string strJson = JsonConvert.SerializeObject(dscond, settings);
        Response.Write(strJson);
    }
    private void UpdateLegalName()
    {
        short assyear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string mjson = string.Empty;
        if (Request.QueryString["api-version"] != null)
        {
            using (System.IO.StreamReader _sr = new System.IO.StreamReader(Request.InputStream))
            {
                mjson = _sr.ReadToEnd();
                mjson = HttpUtility.UrlDecode(mjson);
                mjson = mjson.Replace("tblgstginfo={", "{\"tblgstginfo\":[{");
                mjson += "]}";
            }
        }
        else
        {
            mjson = Request.Form.ToString();
            mjson = HttpUtility.UrlDecode(mjson);
        }

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Formatting.None;
        settings.NullValueHandling = NullValueHandling.Ignore;

        string colname = "";
        string colvalue = "";
        try
        {
            DataSet dst = JsonConvert.DeserializeObject<DataSet>(mjson);

            Database db = new Function().GetDatabaseConnection(DB.ID, assyear);

            DbCommand dbq = db.GetStoredProcCommand("usp_gst_ginfo");
            db.AddInParameter(dbq, "@qrytype", DbType.String, "UpdateLegalName");
            db.AddInParameter(dbq, "@codeno", DbType.String, codeNo);
            db.AddInParameter(dbq, "@assYear", DbType.Int16, assyear);

            // Each posted column becomes a string parameter of the same name; only the first row
            // is used.
            for (int colno = 0; colno < dst.Tables[0].Columns.Count; colno++)
            {
                colname = dst.Tables[0].Columns[colno].ColumnName;
                colvalue = dst.Tables[0].Rows[0][colname].ToString();

                db.AddInParameter(dbq, "@" + colname, DbType.String, colvalue);
            }

            dbq.CommandTimeout = 900;
            new dataConnSQLGST().ExecuteNonQuery(DB.ID, assyear, dbq);
            Response.Write("{\"OK\":1}");

        }
        catch (Exception ex)
        {
            Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }
        Response.End();
    }
    /// <summary>
    /// Saves the main record through usp_gst_ginfo, converting known columns to decimal, date or
    /// Int16 parameters and sending all others as strings.
    /// </summary>
    private void SavePinfoData()
    {
        ClsGSTAllForms clsall = new ClsGSTAllForms();
        short assyear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string mjson = string.Empty;
        if (Request.QueryString["api-version"] != null)
        {
            using (System.IO.StreamReader _sr = new System.IO.StreamReader(Request.InputStream))
            {
                mjson = _sr.ReadToEnd();
                mjson = HttpUtility.UrlDecode(mjson);
                mjson = mjson.Replace("tblgstginfo={", "{\"tblgstginfo\":[{");
                mjson += "]}";
            }
        }
        else
        {
            mjson = Request.Form.ToString();
            mjson = HttpUtility.UrlDecode(mjson);
        }

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Formatting.None;
        settings.NullValueHandling = NullValueHandling.Ignore;

        string colname = "";
        string colvalue = "";
        try
        {
            DataSet dst = JsonConvert.DeserializeObject<DataSet>(mjson);

            Database db = new Function().GetDatabaseConnection(DB.ID, assyear);

            DbCommand dbq = db.GetStoredProcCommand("usp_gst_ginfo");
            db.AddInParameter(dbq, "@qrytype", DbType.String, "savedata");
            db.AddInParameter(dbq, "@codeno", DbType.String, codeNo);
            db.AddInParameter(dbq, "@assYear", DbType.Int16, assyear);

            for (int colno = 0; colno < dst.Tables[0].Columns.Count; colno++)
            {
                colname = dst.Tables[0].Columns[colno].ColumnName;
                colvalue = dst.Tables[0].Rows[0][colname].ToString();
                // For turnover columns an empty value adds no parameter at all; non-numeric text
                // makes Convert.ToDecimal throw, which is reported as an Error answer.
                if (clsall.IsStrValExist(colname, new string[] { "Aggr_TurnoverPY", "Aggr_TurnoverAprToJune", "Aggr_TurnoverPY_Pan" }))
                {
                    if (colvalue != "")
                        db.AddInParameter(dbq, "@" + colname, DbType.Decimal, Convert.ToDecimal(colvalue));
                }
                else if (clsall.IsStrValExist(colname, new string[] { "GSTIN_Date" }))
                {
                    // A non-empty GSTIN_Date is parsed with the current culture and passed as
                    // dd/MMM/yyyy text; an empty one is sent as DBNull.
                    if (colvalue != "")
                        db.AddInParameter(dbq, "@" + colname, DbType.Date, Convert.ToDateTime(colvalue).ToString("dd/MMM/yyyy"));
                    else
                        db.AddInParameter(dbq, "@" + colname, DbType.Date, DBNull.Value);
                }
                else if (clsall.IsStrValExist(colname, new string[] { "GSTIN_cnDate", "GSTIN_certDate" }))
                {
                    // 01 Jan 1900 counts as no date. Example: "1900-01-01" formats to
                    // "01/Jan/1900", matches after upper-casing, becomes "" and is sent as DBNull.
                    if (colvalue != "")
                        if (Convert.ToDateTime(colvalue).ToString("dd/MMM/yyyy").ToUpper() == "01/JAN/1900".ToUpper())
                            colvalue = "";

                    if (colvalue != "")
                        db.AddInParameter(dbq, "@" + colname, DbType.Date, Convert.ToDateTime(colvalue).ToString("dd/MMM/yyyy"));
                    else
                        db.AddInParameter(dbq, "@" + colname, DbType.Date, DBNull.Value);
                }
                else if (clsall.IsStrValExist(colname, new string[] { "GstStatus", "GovtType", "PrincipleAddressId", "PrincipleAddressType", "isOptPrd" }))
                {
                    // Small integer codes are skipped when empty; values outside the Int16 range
                    // throw OverflowException, which is reported as an Error answer.
                    if (colvalue != "")
                        db.AddInParameter(dbq, "@" + colname, DbType.Int16, Convert.ToInt16(colvalue));
                }
                else
                    db.AddInParameter(dbq, "@" + colname, DbType.String, colvalue);
            }

            dbq.CommandTimeout = 900;
            new dataConnSQLGST().ExecuteNonQuery(DB.ID, assyear, dbq);
            Response.Write("{\"OK\":1}");

        }
        catch (Exception ex)
        {
            Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }
        Response.End();
    }
    /// <summary>
    /// Writes one DataSet holding six tables keyed pmadd, tblgInfo, tblstate, tblcntry, auditor and
    /// pmbank, which supplies everything the client form needs in one request.
    /// </summary>
    private void GetPinfoData()
    {
        string codeno = codeNo;
        short assyear = Convert.ToInt16(Request.QueryString["AssYear"]);

        int id = 0;

        DataTable clientname = new Coffice().GetClientDetailDro("Name", codeno, id).Table.Copy();
        clientname.TableName = "pmnam";
        Database dba = new Function().GetDatabaseConnection(DB.ID, assyear);

        DbCommand dbq = dba.GetStoredProcCommand("usp_gst_ginfo");
        dba.AddInParameter(dbq, "@QryType", DbType.String, "GETALLDATA");
        dba.AddInParameter(dbq, "@codeno", DbType.String, codeno);
        dba.AddInParameter(dbq, "@AssYear", DbType.String, assyear);

        // @status is passed only when a client detail row exists, using that row's statu value.
        if (clientname.Rows.Count > 0)
            dba.AddInParameter(dbq, "@status", DbType.Int16, clientname.Rows[0]["statu"].ToString());

        // The first result table of the procedure is taken as the settings table tblgInfo.
        DataSet ds_Settings = new dataConnSQLGST().FillDataset(dba, DB.ID, assyear, dbq);

        dba = new Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
        DataSet dscond = dba.ExecuteDataSet(CommandType.Text, "Select * From tbl_co_CountryList Order By CountryName");
        // Tables are copied because a DataTable can belong to only one DataSet, and these are
        // added to the output set below.
        DataTable dt_countrys = dscond.Tables[0].Copy();
        dt_countrys.TableName = "tblcntry";
        DataTable dt_Settings = new DataTable();

        dt_Settings = getstatelist();
         DataTable dt_state = dt_Settings.Copy();
        dt_state.TableName = "tblstate";

        DataTable dt_Settings1 = ds_Settings.Tables[0].Copy();

        dt_Settings1.TableName = "tblgInfo";
        DataTable dt_MultiAdd = new Function().GetClientMultiAdd(codeno).Copy();
        dt_MultiAdd.TableName = "pmadd";
        dt_MultiAdd.Columns.Add("AddressId_Type");
        // Builds a combined key of type and id; for example, AddressTyp "2" and Id "17" give
        // "2~17".
        for (int i = 0; i < dt_MultiAdd.Rows.Count; i++)
        {
            dt_MultiAdd.Rows[i]["AddressId_Type"] = dt_MultiAdd.Rows[i]["AddressTyp"].ToString().Trim() + "~" +
                dt_MultiAdd.Rows[i]["Id"].ToString().Trim();
        }

        dba = new Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
        DbCommand dbBank = dba.GetSqlStringCommand("select bankid,bank,isnull(bankad,'') bankad,bankcity,isnull(bankno,'') bankno from pmbnk where CodeNo=@CodeNo and (isnull(changedt,'')='') " +
       " and isnull(isdeleted,0) = 0");
        dba.AddInParameter(dbBank, "@CodeNo", DbType.String, codeno);
        DataSet ds_addr = dba.ExecuteDataSet(dbBank);
        DataTable dt_addr = ds_addr.Tables[0];
        dt_addr.TableName = "pmbank";

        if (dt_Settings1.Rows.Count > 0)
        {

            string addrdet = "";
            int addrid = 0; int addrtype = 0;
            // AddressId and AddressType default to 0 when unparsable; GetAddressDetailByCode
            // returns "" when no address row is found.
            int.TryParse(dt_Settings1.Rows[0]["AddressId"].ToString(), out addrid);
            int.TryParse(dt_Settings1.Rows[0]["AddressType"].ToString(), out addrtype);
            addrdet = GetAddressDetailByCode(codeNo, addrid, addrtype);
            dt_Settings1.Columns.Add("AddrDetail");
            dt_Settings1.Rows[0]["AddrDetail"] = (object)addrdet;

            int bankid = 0; 
            int.TryParse(dt_Settings1.Rows[0]["DefaultBankId"].ToString(), out bankid);
            dt_Settings1.Columns.Add("BankAddress");
            addrdet = "";
            // Finds the default bank the same way as GetQRSettingData; BankAddress is "" when no
            // current bank row has that id.
            DataRow[] drBank = dt_addr.Select("bankid=" + bankid, "");
            if (drBank.Length > 0)
                addrdet = drBank[0]["bankad"].ToString() + " " +
                    drBank[0]["bankcity"].ToString() + " " + drBank[0]["bankcity"].ToString();
            dt_Settings1.Rows[0]["BankAddress"] = (object)addrdet;
        }

        #region Get Auditor List

        DataSet audDs = null;
        dataConnSQL dbSql = new dataConnSQL(sSoftwares.OfficeDB, 0);
        // When both settings flags are set, the auditor list is filtered by the AssId from the
        // signed-in user's settings; Convert.ToInt32 turns a missing UserId into 0.
        if (CoSettings.IsOnline && CoSettings.IsTMPLApplicable)
        {
            CoUserSettings coUserSetting = new CoUserSettings();
            CoUserSettings.seTtings userSettings = new CoUserSettings.seTtings();
            userSettings = coUserSetting.getUserSetting(Convert.ToInt32(Session["UserId"]));
            audDs = dbSql.FillDataset("usp_Mst_AuditorInfo", "@AssId", userSettings.AssId);
        }
        else
            audDs = dbSql.FillDataset("usp_Mst_AuditorInfo");

        DataTable dt = new DataTable();
        dt.Columns.AddRange(new DataColumn[]
                    {
                        new DataColumn("Name"),
                        new DataColumn("AuditorId"),
                        new DataColumn("is_deleted")
                    });
        foreach (DataRow dr in audDs.Tables[0].Rows)
        {
            // Builds the display text "Name (SigningName SigningMiddleName SigningLastName)"; for
            // example, "X", "P", "", "Q" gives "X (P  Q)", with two spaces when the middle name is
            // empty.
            dt.Rows.Add(dr["Name"].ToString() + " (" + dr["SigningName"].ToString() + " " + dr["SigningMiddleName"].ToString() + " " + dr["SigningLastName"].ToString() + ")", dr["AuditorId"].ToString(), dr["is_deleted"].ToString());
        }
        dt.TableName = "auditor";

        #endregion

        // The order of these Add calls sets the order of the keys in the JSON object.
        DataSet ds = new DataSet();
        ds.Tables.Add(dt_MultiAdd);
        ds.Tables.Add(dt_Settings1);
        ds.Tables.Add(dt_state);
        ds.Tables.Add(dt_countrys);
        ds.Tables.Add(dt);
        // A copy is added because dt_addr already belongs to ds_addr, and adding it directly would
        // throw ArgumentException.
        ds.Tables.Add(dt_addr.Copy());

        ds.AcceptChanges();

        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Formatting.None;
        settings.NullValueHandling = NullValueHandling.Include;

        string strJson = JsonConvert.SerializeObject(ds, settings);
        Response.Write(strJson);
    }

    /// <summary>
    /// Returns the state list without StateCode 99, with every StateName in title case.
    /// </summary>
    private DataTable getstatelist()
    {
        TextInfo ti = new CultureInfo("en-US", false).TextInfo;
        DataTable dt = new Function().ReturnStateList().Copy();
        DataRow[] dr2 = dt.Select("StateCode=99");
        // Rows are removed while looping over the array returned by Select, not over dt.Rows, so
        // the collection being changed is not the one being enumerated.
        foreach (DataRow row in dr2) dt.Rows.Remove(row);
        dt.AcceptChanges();
        foreach (DataRow dr in dt.Rows)
        {
            // Lower-casing first is needed because ToTitleCase leaves all-capital words unchanged;
            // "TAMIL NADU" becomes "tamil nadu" and then "Tamil Nadu".
            dr["StateName"] = ti.ToTitleCase(dr["StateName"].ToString().ToLower());
        }
        dt.AcceptChanges();
        return dt;
    }

    /// <summary>
    /// Joins the non-empty address parts in a fixed order with ", " and title-cases city and state;
    /// this also writes those two title-cased values back into the returned row.
    /// </summary>
    private string GetAddressDetailByCode(string ClintId, int AddId, int AddrType)
    {
        string Address = "";
        DataRow dree = new Coffice().GetClientDetailAddressDro("Address", ClintId, AddId, AddrType);
        if (dree == null) return Address;
        TextInfo ti = new CultureInfo("en-US", false).TextInfo;
        if (dree["flatno"].ToString().Trim() != "") Address += dree["flatno"].ToString().Trim() + ", ";
        if (dree["hno"].ToString().Trim() != "") Address += dree["hno"].ToString().Trim() + ", ";
        if (dree["bunm"].ToString().Trim() != "") Address += dree["bunm"].ToString().Trim() + ", ";
        if (dree["street"].ToString().Trim() != "") Address += dree["street"].ToString().Trim() + ", ";
        if (dree["area"].ToString().Trim() != "") Address += dree["area"].ToString().Trim() + ", ";
        if (dree["postoffice"].ToString().Trim() != "") Address += dree["postoffice"].ToString().Trim() + ", ";
        if (dree["taluka"].ToString().Trim() != "") Address += dree["taluka"].ToString().Trim() + ", ";
        if (dree["city"].ToString().Trim() != "")
        {
            dree["city"] = ti.ToTitleCase(dree["city"].ToString().Trim().ToLower());
            Address += ti.ToTitleCase(dree["city"].ToString().Trim().ToLower()) + ", ";
        }
        if (dree["district"].ToString().Trim() != "") Address += dree["district"].ToString().Trim() + ", ";
        if (dree["pin"].ToString().Trim() != "") Address += dree["pin"].ToString().Trim() + ", ";
        // A state of "0" is skipped as if it were empty, and a state is added without a trailing
        // comma.
        if (dree["state"].ToString().Trim() != "" && dree["state"].ToString().Trim() != "0")
        {
            dree["state"] = ti.ToTitleCase(dree["state"].ToString().Trim().ToLower());
            Address += ti.ToTitleCase(dree["state"].ToString().Trim().ToLower());
        }
        // Removes a trailing ", ". Example: flatno "4", city "PUNE", pin "411001" and no state
        // give "4, Pune, 411001, ", which is cut to "4, Pune, 411001".
        if (Address.Trim() != "" && Address.Substring(Address.Length - 2, 1).Trim() == ",")
            Address = Address.Substring(0, Address.Length - 2);
        return Address;
    }
}
