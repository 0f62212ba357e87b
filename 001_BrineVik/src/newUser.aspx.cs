/*
 * Serves AJAX actions that load and save a client's online login and registration details.
 * Page_Load picks a handler from the ActionType query value, and each handler reads or writes
 * through the stored procedure usp_co_gst_onlineinfo or a year-specific database, then writes JSON
 * or plain text straight to the response. The client code kept in session under GstCodeNo is the
 * key for most actions. GetRegOpt stores that code, and Page_Load and GetIDPass read it back, so
 * getregopt has to run first in a session. Login names and passwords can be built from a formula
 * string by GenerateByFormula, which GetnewUserData applies to stored data and ValidateCredential
 * applies to fixed sample values.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Security.Cryptography;
using System.Data.SqlClient;

using System.Web;
using GstHandler;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json;

using GSTExtLib;
using GSTExtLib.Utility;
using EvraNia.CommFunctions;


/// <summary>
/// Implements IRequiresSessionState so Session can be read for GstCodeNo and written in GetRegOpt.
/// </summary>
public class Gst_GstAjaxnewUser : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    /// <summary>
    /// Copy of Request.Params, which merges query string, form, cookies and server variables, so
    /// GetRegOpt and ValidateCredential accept their inputs from either the query or the form.
    /// </summary>
    NameValueCollection nvc;

    /// <summary>
    /// Client code taken from session in Page_Load; it is null when the session has no GstCodeNo,
    /// and is then passed on as null to the stored procedures.
    /// </summary>
    private string CodeNo;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }
    protected System.Web.HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Server cacheability keeps the response out of browser and proxy caches.
        Response.Cache.SetCacheability(HttpCacheability.Server);

        nvc = new NameValueCollection(Request.Params);

        try
        {
            // Session returns null for a missing key, so ToString throws and the catch leaves
            // CodeNo null rather than failing the request.
            CodeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            CodeNo = null;
        }

        // An unknown or absent ActionType falls to default and the response is empty.
        switch (Request.QueryString["ActionType"])
        {
            case "GetData":
                GetnewUserData();
                break;
            case "updateusername":
                updateusername();
                break;
            case "Getcredentials":
                Getcredentials();
                break;
            case "SaveData":
                SaveData();
                break;
            case "GetIDPass":
                GetIDPass();
                break;
            case "getgsttool":
                getgsttool();
                break;
            case "updatelogindetails":
                updatelogindetails();
                break;
            case "getregopt":
                GetRegOpt();
                break;
            case "validateCredential":
                ValidateCredential();
                break;
            case "SetRandom":
                // SetRandom and CheckRandom form a one-time token in the application Cache: CKey
                // is stored once, and the first CheckRandom for it writes 1 and removes it, so a
                // repeat check writes 0.
                Cache[Request.QueryString["CKey"]] = "1";
                break;
            case "CheckRandom":
                if (Cache[Request.QueryString["CKey"].ToString()] != null)
                {
                    Cache.Remove(Request.QueryString["CKey"].ToString());
                    Response.Write("1");
                }
                else
                    Response.Write("0");
                break;
            case "GSTREGISTERED":
                {
                    // Runs QType 7 for the session client and writes no response body.
                    Microsoft.Practices.EnterpriseLibrary.Data.Database regdb = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
                    System.Data.Common.DbCommand cmd = regdb.GetStoredProcCommand("usp_co_gst_onlineinfo");
                    regdb.AddInParameter(cmd, "@QType", DbType.Int16, 7);
                    regdb.AddInParameter(cmd, "@codeno", DbType.String, CodeNo);
                    regdb.ExecuteNonQuery(cmd);
                }
                break;
            default:
                break;
        }
        // Handlers that call Response.End themselves stop the request there, so this call only
        // closes the actions that return normally.
        Response.End();
    }

    /// <summary>
    /// Loads the client's login row with QType 1. When both Username and Password are blank, it
    /// fills them from the stored formulas before returning the whole DataSet as JSON.
    /// </summary>
    private void GetnewUserData()
    {
        string codeNo = CodeNo;
        short AssYear = System.Convert.ToInt16(Request.QueryString["AssYear"]);

        dataConnSQL conn = new dataConnSQL(sSoftwares.OfficeDB, 0);
        DataSet DS = conn.FillDataset("usp_co_gst_onlineinfo", "@QType~@codeno", new object[] { 1, codeNo });
        if (DS.Tables.Count > 0)
        {
            DS.Tables[0].TableName = "tblnewuser";
            // Only row 0 of the first table is used; a table with no rows makes this indexer
            // throw.
            string Username = "" + DS.Tables[0].Rows[0]["Username"];
            string Password = "" + DS.Tables[0].Rows[0]["Password"];
            string userType = "" + DS.Tables[0].Rows[0]["userType"];
            string passwordType = "" + DS.Tables[0].Rows[0]["passwordType"];
            string userformula = "" + DS.Tables[0].Rows[0]["userformula"];
            string passwordformula = "" + DS.Tables[0].Rows[0]["passwordformula"];


            string Error1 = "N";
            string Error2 = "N";

            // Formulas are applied only when neither credential is stored, so any stored value
            // turns generation off.
            if (Username.Trim() == string.Empty && Password.Trim() == string.Empty)
            {
                if (userType == "formula" && userformula != string.Empty)
                {
                    try
                    {
                        Username = GenerateByFormula(userformula, codeNo);
                        DS.Tables[0].Rows[0]["Username"] = Username;
                    }
                    catch
                    {
                        // A formula that cannot be evaluated leaves the value blank and sets
                        // Error1, so the client can tell that generation failed.
                        Error1 = "Y";
                    }
                }

                if (passwordType == "formula" && passwordformula != string.Empty)
                {
                    try
                    {
                        Password = GenerateByFormula(passwordformula, codeNo);
                        DS.Tables[0].Rows[0]["Password"] = Password;
                    }
                    catch
                    {
                        Error2 = "Y";
                    }
                }
                else if (passwordType == "fixed")
                    DS.Tables[0].Rows[0]["Password"] = DS.Tables[0].Rows[0]["fixedPassword"];

                // Error1 and Error2 are written to columns that the procedure's result must
                // already contain.
                DS.Tables[0].Rows[0]["Error1"] = Error1;
                DS.Tables[0].Rows[0]["Error2"] = Error2;
                DS.Tables[0].AcceptChanges();
            }

            JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
            jss.Formatting = Newtonsoft.Json.Formatting.None;
            // With Ignore set, columns holding DBNull are left out of each serialized row.
            jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;

            string str = JsonConvert.SerializeObject(DS, jss);
            // When no tables come back nothing is written, so the client gets an empty body.
            Response.Write(str);
        }
    }

    /// <summary>
    /// Returns the stored Username and Password with the client code as a hand-built JSON object
    /// whose gstin is always empty.
    /// </summary>
    private void GetIDPass()
    {
        string UserId = "";
        string pwd = "";
        try
        {
            // Reads the session again instead of using CodeNo, and returns with an empty body when
            // the key is missing.
            CodeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            return;
        }

        dataConnSQL conn = new dataConnSQL(sSoftwares.OfficeDB, 0);
        DataSet DS = conn.FillDataset("usp_co_gst_onlineinfo", "@QType~@codeno", new object[] { 1, CodeNo });
        if (DS.Tables.Count > 0)
        {
            UserId = "" + DS.Tables[0].Rows[0]["Username"];
            pwd = "" + DS.Tables[0].Rows[0]["Password"];
        }
        // Without a result table, UserId and pwd stay empty strings.
        string str = "{\"UserId\":\"" + UserId + "\",\"pwd\":\"" + pwd + "\",\"codeno\":\"" + CodeNo + "\",\"gstin\":\"\"}";
        Response.Write(str);
    }

    /// <summary>
    /// Evaluates a formula sent by the client against fixed sample data, so a formula can be
    /// checked without a client record.
    /// </summary>
    private void ValidateCredential()
    {
        Response.Clear();
        string result = string.Empty;

        try
        {
            string formula = nvc["formula"];
            // The $$$$$ code makes GenerateByFormula use its sample PAN, name and date of birth
            // instead of querying the database.
            result = GenerateByFormula(formula, "$$$$$");
        }
        catch(Exception ex)
        {
            // Failures come back as plain text: error@ followed by the exception message.
            result = "error@" + ex.Message;
        }

        Response.Write(result);
        Response.End();
    }

    /// <summary>
    /// Builds a string from a formula made of items. Each item gives a source number, then a
    /// 1-based position or literal text, then a case flag; the pieces are appended in item order.
    /// </summary>
    private string GenerateByFormula(string Formula, string CodeNo)
    {
        string sep1 = "§";
        string sep2 = "¶";

        string PAN = string.Empty;
        string Name = string.Empty;
        string DOB = string.Empty;
        string str = string.Empty;

        // The sentinel code selects fixed sample values, used by ValidateCredential.
        if (CodeNo == "$$$$$")
        {
            PAN = "abcde1234f";
            Name = "brinevikbrinevikbrinevikbrinevikbrinevik";
            DOB = "15/12/1975";
        }
        else
        {
            // Style 103 formats the birth date as dd/mm/yyyy, which the DOB cases split on '/'
            // into day, month and year; only a row whose changedt is null or empty is taken.
            string SQL = "select top 1 paccno, name, Convert(Varchar(10), birth, 103) dob from pmnam where codeno = @codeno and isnull(changedt,'') = ''";

            Database db = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
            DbCommand cmd = db.GetSqlStringCommand(SQL);
            db.AddInParameter(cmd, "@codeno", DbType.String, CodeNo);
            DataSet DS = db.ExecuteDataSet(cmd);
            // No matching row makes Rows[0] throw, which the callers turn into an error flag or an
            // error message.
            DataRow dr = DS.Tables[0].Rows[0];

            PAN = "" + dr["paccno"];
            Name = "" + dr["name"];
            DOB = "" + dr["dob"];
        }

        // Items are split on § and each item on ¶; an item needs three fields, since fmi[2] is
        // always read.
        string[] formulaItems = Formula.Split(new string[] { sep1 }, StringSplitOptions.None);

        foreach (string fm in formulaItems)
        {
            string[] fmi = fm.Split(new string[] { sep2 }, StringSplitOptions.None);
            string source = string.Empty;
            // Sources 1 to 5 pick the PAN, the DOB day, month or year, or the name; source 6 takes
            // its text from the second field instead.
            switch (fmi[0])
            {
                case "1":
                    source = PAN;
                    break;
                case "2":
                    source = DOB.Split(new char[] { '/' })[0];
                    break;
                case "3":
                    source = DOB.Split(new char[] { '/' })[1];
                    break;
                case "4":
                    source = DOB.Split(new char[] { '/' })[2];
                    break;
                case "5":
                    source = Name;
                    break;
                case "6":
                    source = fmi[1];
                    break;
            }

            string value = string.Empty;
            // Sources 1 to 5 take one character at the 1-based position in fmi[1]. For example,
            // with the sample PAN abcde1234f, the item 1¶3¶1 takes c, and the flag makes it C. A
            // non-numeric source makes int.Parse throw, and an unknown number appends nothing
            // because source stays empty.
            if (int.Parse(fmi[0]) >= 1 && int.Parse(fmi[0]) <= 5)
                value = source.Substring(int.Parse(fmi[1]) - 1, 1);
            else
                value = source;

            // Only a flag of exactly 1 gives upper case; any other value lowers the piece, so
            // literal text from source 6 is case-changed too.
            if (fmi[2] == "1")
                str += value.ToUpper();
            else
                str += value.ToLower();
        }

        return str;
    }

    private string ResolveFormula(string formula, string PAN, string DD, string MM, string YYYY, string Name)
    {
        string result = null;

        if (!string.IsNullOrEmpty(formula))
        {
            result = "";
            string[] items = formula.Split(new string[] { "#@#" }, StringSplitOptions.None);

            foreach (string item in items)
            {
                string[] elem = item.Split(new string[] { "#!#" }, StringSplitOptions.None);
                switch (elem[0])
                {
                    case "1":
                        //PAN
                        if (elem[1] == "1" || elem[1] == "true")
                        {
                            result += PAN[Convert.ToInt16(elem[1]) - 1].ToString().ToUpper();
                        }
                        else
                        {
                            result += PAN[Convert.ToInt16(elem[1]) - 1].ToString().ToLower();
                        }
                        break;
                    case "2":
                        //Date
                        result += DD[Convert.ToInt16(elem[1]) - 1].ToString();
                        break;
                    case "3":
                        //Month
                        result += MM[Convert.ToInt16(elem[1]) - 1].ToString();
                        break;
                    case "4":
                        //Year
                        result += YYYY[Convert.ToInt16(elem[1]) - 1].ToString();
                        break;
                    case "5":
                        //Name
                        if (elem[1] == "1" || elem[1] == "true")
                        {
                            result += Name[Convert.ToInt16(elem[1]) - 1].ToString().ToUpper();
                        }
                        else
                        {
                            result += Name[Convert.ToInt16(elem[1]) - 1].ToString().ToLower();
                        }
                        break;
                    case "6":
                        //Text
                        result += elem[1];
                        break;
                }
            }

            if (items.Length != result.Length)
                result = null;
        }

        return result;
    }

    /// <summary>
    /// Returns only Username, Password and NextPassword from the QType 1 row, copied into a fresh
    /// tblnewuser table so the other result columns are not sent.
    /// </summary>
    private void Getcredentials()
    {
        string codeNo = CodeNo;
        short AssYear = System.Convert.ToInt16(Request.QueryString["AssYear"]);

        dataConnSQL conn = new dataConnSQL(sSoftwares.OfficeDB, 0);
        DataSet DS = conn.FillDataset("usp_co_gst_onlineinfo", "@QType~@codeno", new object[] { 1, codeNo });
        if (DS.Tables.Count > 0)
        {
            DataSet DSData = new DataSet();
            DataTable TBLnewuser = new DataTable();
            TBLnewuser.TableName = "tblnewuser";
            TBLnewuser.Columns.AddRange(new DataColumn[] { new DataColumn("Username"), new DataColumn("Password") , new DataColumn("NextPassword") });
            // Each of the three columns must exist in the procedure's result, or the indexer
            // throws.
            TBLnewuser.Rows.Add(new object[] { DS.Tables[0].Rows[0]["Username"].ToString(), DS.Tables[0].Rows[0]["Password"].ToString(), DS.Tables[0].Rows[0]["NextPassword"].ToString() });

            DSData.Tables.Add(TBLnewuser);

            JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
            jss.Formatting = Newtonsoft.Json.Formatting.None;
            jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;

            string str = JsonConvert.SerializeObject(DSData, jss);
            Response.Write(str);
        }
    }

    /// <summary>
    /// Saves the contact and login details posted as a JSON DataSet with QType 2; the client code
    /// comes from session, not from the posted data.
    /// </summary>
    private void SaveData()
    {
        try
        {
            string codeNo = CodeNo;
            // Request.Form.ToString gives the URL-encoded body, and decoding it restores the JSON
            // text the client posted.
            string jsonStr = Request.Form.ToString();
            jsonStr = HttpUtility.UrlDecode(jsonStr);

            JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
            jss.Formatting = Newtonsoft.Json.Formatting.None;
            jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;

            using (DataSet deserializedDS = JsonConvert.DeserializeObject<DataSet>(jsonStr))
            {
                // The JSON must contain a tblnewuser table with at least one row and every column
                // read below, or the exception becomes an Error reply.
                DataRow drnewuser = deserializedDS.Tables["tblnewuser"].Rows[0];


                Database regdb = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.OfficeDB, 0);
                DbCommand cmd = regdb.GetStoredProcCommand("usp_co_gst_onlineinfo");
                regdb.AddInParameter(cmd, "@QType", DbType.Int16, 2);
                regdb.AddInParameter(cmd, "@codeno", DbType.String, codeNo);
                regdb.AddInParameter(cmd, "@ProvisionalID", DbType.String, drnewuser["ProvisionalID"].ToString());
                regdb.AddInParameter(cmd, "@ProvisionalPassword", DbType.String, drnewuser["ProvisionalPassword"].ToString());
                regdb.AddInParameter(cmd, "@Email", DbType.String, drnewuser["Email"].ToString());
                regdb.AddInParameter(cmd, "@MobileNo", DbType.String, drnewuser["MobileNo"].ToString());
                regdb.AddInParameter(cmd, "@Username", DbType.String, drnewuser["Username"].ToString());
                regdb.AddInParameter(cmd, "@Password", DbType.String, drnewuser["Password"].ToString());
                // An empty DOB is sent as DBNull so the Date parameter never receives an empty
                // string.
                regdb.AddInParameter(cmd, "@DOB", DbType.Date, drnewuser["DOB"].ToString() == "" ? DBNull.Value : (object)drnewuser["DOB"].ToString() );
                regdb.AddInParameter(cmd, "@MotherName", DbType.String, drnewuser["MotherName"].ToString());
                regdb.AddInParameter(cmd, "@MainCommodity", DbType.String, drnewuser["MainCommodity"].ToString());
                regdb.AddInParameter(cmd, "@FirstEmployee", DbType.String, drnewuser["FirstEmployee"].ToString());
                regdb.AddInParameter(cmd, "@PersonalMobileNo", DbType.String, drnewuser["PersonalMobileNo"].ToString());
                new dataConnSQLGST().ExecuteNonQuery(sSoftwares.OfficeDB, 0, cmd);

                Response.Write("{\"OK\":1}");
            }

        }
        catch (System.Exception ex)
        {
            // Line breaks are removed from the message so it stays on one line inside the JSON
            // string.
            Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }

        Response.End();
    }

    /// <summary>
    /// Sends the tool executable as one Base64 text body; when the file is absent the body is
    /// empty.
    /// </summary>
    private void getgsttool()
    {
        Response.Clear();
        if (File.Exists(Server.MapPath(@"~/Master/Common/BrineVik_Online.exe")))
            Response.Write(System.Convert.ToBase64String(File.ReadAllBytes(Server.MapPath(@"~/Master/Common/BrineVik_Online.exe"))));
        Response.End();
    }

    /// <summary>
    /// Saves business registration details from a raw JSON body into the client's row through
    /// usp_gst_pinfo, in the database for the latest available year.
    /// </summary>
    private void updatelogindetails()
    {
        try
        {
            string codeNo = CodeNo;
           
            // Reads the raw request stream instead of Request.Form, then URL-decodes it like the
            // other save actions.
            System.IO.StreamReader reader = new System.IO.StreamReader(Request.InputStream);
            string jsonStr = reader.ReadToEnd();
            jsonStr = HttpUtility.UrlDecode(jsonStr);

            JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
            jss.Formatting = Newtonsoft.Json.Formatting.None;
            jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;

            using (DataSet deserializedDS = JsonConvert.DeserializeObject<DataSet>(jsonStr))
            {
                DataRow drnewuser = deserializedDS.Tables["tblnewuserdetail"].Rows[0];

                // State Data
                string State_Gst = "-1";
                // Maps the state name to its state code; any failure in the lookup keeps -1.
                try
                {
                    State_Gst = (new Util().GetGstStateCodeByStateName(drnewuser["State"].ToString()).ToString());
                }
                catch { }

                // Fin Year
                int FinYear = 2017;
                dataConnSQL conn = new dataConnSQL(sSoftwares.OfficeDB, 0);
                // Takes the highest dbyear among the available databases with swid 16, so the save
                // goes to the newest year's database.
                using (DataTable dtdbyears = conn.FillDataset("usp_Coo_AvailableDatabase").Tables[0])
                {
                    int.TryParse(dtdbyears.Compute("MAX(dbyear)", "swid=16").ToString(), out FinYear);
                }

                Database GstDb = new EvraNia.Function.Function().GetDatabaseConnection(DB.ID, FinYear);
                DbCommand cmd = GstDb.GetStoredProcCommand("usp_gst_pinfo");
                GstDb.AddInParameter(cmd, "@qrytype", DbType.String, "SaveFromGstWeb");
                GstDb.AddInParameter(cmd, "@codeno", DbType.String, codeNo);
                GstDb.AddInParameter(cmd, "@LegalNamePAN", DbType.String, drnewuser["LegalBusinessAsPerPAN"].ToString());
                GstDb.AddInParameter(cmd, "@BusPAN", DbType.String, drnewuser["PAN"].ToString());
                GstDb.AddInParameter(cmd, "@LegalName", DbType.String, drnewuser["LegalBusinessAsPerAct"].ToString());
                GstDb.AddInParameter(cmd, "@RegStateCode", DbType.String, State_Gst);
                GstDb.AddInParameter(cmd, "@RegWardSectorCircle", DbType.String, drnewuser["Ward"].ToString());
                GstDb.AddInParameter(cmd, "@TradeName", DbType.String, drnewuser["TradeName"].ToString());
                GstDb.AddInParameter(cmd, "@GstProvisionalId", DbType.String, drnewuser["ProvisionalID"].ToString());
                // Service tax codes are sent only when the column exists and equals 1; otherwise
                // the procedure gets none of these four parameters.
                if (drnewuser.Table.Columns.Contains("SrvTaxReg") && drnewuser["SrvTaxReg"].ToString() == "1")
                {
                    GstDb.AddInParameter(cmd, "@SrvTaxReg", DbType.Int32, System.Convert.ToInt32(drnewuser["SrvTaxReg"].ToString()));
                    GstDb.AddInParameter(cmd, "@CommissionerateCode", DbType.String, drnewuser["CommissionerateCode"].ToString());
                    GstDb.AddInParameter(cmd, "@DivisionCode", DbType.String, drnewuser["DivisionCode"].ToString());
                    GstDb.AddInParameter(cmd, "@RangeCode", DbType.String, drnewuser["RangeCode"].ToString());
                }
                new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, FinYear, cmd);

                Response.Write("{\"OK\":1}");
            }

        }
        catch (System.Exception ex)
        {
            Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }

        Response.End();
    }

    /// <summary>
    /// Stores Username, Password and NextPassword with QType 4. The values come from plain form
    /// fields, or from a posted JSON DataSet when both username and userpassword are absent.
    /// </summary>
    private void updateusername()
    {
        try
        {
            string codeNo = CodeNo;
            string username = Request.Form["username"];
            string userpassword = Request.Form["userpassword"];
            string NextPassword = Request.Form["NextPassword"];
            // If either field is posted, the form values are used as they are, even when the other
            // one is null.
            if ((username == null) && (userpassword == null))
            {
                string jsonStr = Request.Form.ToString();
                jsonStr = HttpUtility.UrlDecode(jsonStr);

                JsonSerializerSettings jss = new Newtonsoft.Json.JsonSerializerSettings();
                jss.Formatting = Newtonsoft.Json.Formatting.None;
                jss.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;

                using (DataSet deserializedDS = JsonConvert.DeserializeObject<DataSet>(jsonStr))
                {
                    DataRow drnewuser = deserializedDS.Tables["tblnewuser"].Rows[0];
                    username = drnewuser["Username"].ToString();
                    userpassword = drnewuser["Password"].ToString();
                    // NextPassword is optional in the JSON form; without that column it keeps
                    // whatever Request.Form gave.
                    if (drnewuser.Table.Columns.Contains("NextPassword"))
                        NextPassword = drnewuser["NextPassword"].ToString();
                }
            }

            dataConnSQL conn = new dataConnSQL(sSoftwares.OfficeDB, 0);
            conn.ExecNonQry("usp_co_gst_onlineinfo", "@QType~@codeno~@Username~@Password~@NextPassword", new object[] {4, codeNo,username,userpassword , NextPassword });
            Response.Write("{\"OK\":1}");
        }
        catch (System.Exception ex)
        {
            Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }

        Response.End();
    }

    /// <summary>
    /// Looks up the registration option, effective date and GSTIN for a client code and year. It
    /// then computes the financial year and period to work in, and stores the code in session for
    /// the other actions.
    /// </summary>
    private void GetRegOpt()
    {
        try
        {
            // codeno and year can come from the query or the form through nvc; a missing codeno
            // throws and is reported as an error.
            string codeNo = nvc["codeno"].ToString();
            int assyear = System.Convert.ToInt32(nvc["year"]);

            string RegOpt = "";
            // These defaults are returned when the client has no tbl_gst_ginfo row.
            string reg_date = "01/07/2017";
            int reg_year = 2017;
            int reg_month = 7;
            string gstin = "";

            string con = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFT_GST, assyear);
            using (SqlConnection sqlConn = new SqlConnection(con))
            {
                sqlConn.Open();

                // Raises GSTIN_Date to a fixed floor date when it is null or earlier, so the
                // select below never returns an earlier registration date.
                string query = "UPDATE tbl_gst_ginfo SET GSTIN_Date=" +
                    "CASE WHEN ISNULL(GSTIN_Date,'2017-07-01')>='2017-07-01' THEN ISNULL(GSTIN_Date,'2017-07-01') ELSE '2017-07-01' END" +
                    " WHERE Codeno=@codeno";
                SqlCommand sqlCommand_new = new SqlCommand(query, sqlConn);
                sqlCommand_new.Parameters.AddWithValue("@codeno", codeNo.ToString());

                sqlCommand_new.ExecuteNonQuery();
                sqlCommand_new.Dispose();

                query = "SELECT top(1) RegOpt, CONVERT(VARCHAR(10),ISNULL(GSTIN_Date,'01/07/2017'),103) AS reg_date, YEAR(ISNULL(GSTIN_Date,'2017-07-01')) AS reg_year, MONTH(ISNULL(GSTIN_Date,'2017-07-01')) AS reg_month FROM tbl_gst_ginfo WHERE Codeno=@codeno";
                sqlCommand_new = new SqlCommand(query, sqlConn);
                sqlCommand_new.Parameters.AddWithValue("@codeno", codeNo.ToString());

                SqlDataAdapter da = new SqlDataAdapter(sqlCommand_new);
                DataSet ds = new DataSet();
                da.Fill(ds);
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    RegOpt = System.Convert.ToString(ds.Tables[0].Rows[0]["RegOpt"]);
                    reg_date = System.Convert.ToString(ds.Tables[0].Rows[0]["reg_date"]);
                    reg_year = System.Convert.ToInt32(ds.Tables[0].Rows[0]["reg_year"]);
                    reg_month = System.Convert.ToInt32(ds.Tables[0].Rows[0]["reg_month"]);
                }

                // January to March belong to the financial year that began the previous April; for
                // example, reg_month 2 with reg_year 2019 gives 2018.
                reg_year = reg_month < 4 ? reg_year - 1 : reg_year;

                // A requested year later than the registration year starts at period 4, the first
                // month of that financial year.
                if (assyear > reg_year)
                {
                    reg_year = assyear;
                    reg_month = 4;
                }

                SqlCommand cmd = new SqlCommand("SELECT top(1)GSTIN FROM Evrania.dbo.pmnam WHERE codeno=@codeno and isNull(changedt,'')='' ", sqlConn);
                cmd.Parameters.AddWithValue("@codeno", codeNo.ToString());
                // Convert.ToString turns a null scalar into an empty string, so a missing GSTIN is
                // returned as empty.
                gstin = System.Convert.ToString(cmd.ExecuteScalar());

                // This is the session value that Page_Load and GetIDPass read as GstCodeNo.
                Session["GstCodeNo"] = codeNo.ToString();
            }

            // finyear and period carry the adjusted reg_year and reg_month, not the raw values
            // from the table.
            Response.Write("{\"status\":\"success\", \"Gstin\" : \"" + gstin + "\", \"RegOpt\" : \"" + RegOpt + "\", \"reg_date\":\"" + reg_date + "\", \"finyear\":\"" + reg_year + "\", \"period\":\"" + reg_month + "\"}");

        }
        catch (System.Exception ex)
        {
            Response.Write("{\"status\": \"Error\", \"msg\": \"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
        }

        Response.End();
    }

}
