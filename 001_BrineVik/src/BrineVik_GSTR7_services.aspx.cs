/*
 * Serves as a JSON endpoint for TDS and TCS return data, choosing the operation from the
 * ActionType query value and the record family from the pagename query value. Page_Load copies all
 * request parameters into nvc and reads the session's GstCodeNo into codeno before dispatching,
 * and every handler passes these two values to the BrineVik classes it calls. Each handler builds
 * its reply as text and ends the response through WriteToEnd, so a request produces exactly one
 * reply body. Quarterly period codes 21 to 24 are turned into a closing month before a filing
 * period string is built, both when saving records and when generating the upload JSON.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using Newtonsoft.Json;
using System.Collections.Generic;
using BrineVik;
using BrineVik.GSTR7;
using BrineVik.GSTR8;
using System.Text;
using System.IO;
using System.Data.SqlClient;
using System.Text.RegularExpressions;







public partial class BrineVik_GSTR7_service : System.Web.UI.Page
{
    /// <summary>
    /// Company code taken from Session["GstCodeNo"] in Page_Load; every record class built here
    /// receives it first.
    /// </summary>
    string codeno = string.Empty;
    /// <summary>
    /// Chooses the record family: "TDS", "TDSA", "TCS" or "TCSA" for records, "TDS", "TCS" or
    /// "TDSTCS" for JSON generation, and "tdsTran" or "tcsTran" for mismatch imports.
    /// </summary>
    string _pagename = string.Empty;

    /// <summary>
    /// Built lazily by inserterror, which adds its three columns on the first call.
    /// </summary>
    private DataTable tblError = new DataTable();

    /// <summary>
    /// Tests for a 15-character run: two digits, five letters, four digits, a letter, one of 1-9 or
    /// a letter, a Z or 1-9 or A-J, then one letter or digit. IsMatch succeeds if such a run
    /// appears anywhere in the text.
    /// </summary>
    Regex regGSTIN = new Regex("[0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[Zz1-9A-Ja-j]{1}[0-9a-zA-Z]{1}");

    /// <summary>
    /// Snapshot of Request.Params (query string, form, cookies and server variables), so the
    /// handlers can read a value from whichever of these carries it.
    /// </summary>
    NameValueCollection nvc;

    /// <summary>
    /// Query-string values are read before the session check, so _pagename is already set when a
    /// handler runs.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Caching is set to Server, and any output already buffered is cleared before the reply is
        // written.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        Response.Clear();
        string _Action = string.Empty;
        nvc = new NameValueCollection(Request.Params);

        if (Request.QueryString["ActionType"] != null)
            _Action = Request.QueryString["ActionType"].ToString();

        if (Request.QueryString["pagename"] != null)
            _pagename = Request.QueryString["pagename"].ToString();


        // With no session, or no GstCodeNo in it, ToString throws; the catch writes the expiry
        // reply, and WriteToEnd ends the request before the switch is reached.
        try
        {
            codeno = Session["GstCodeNo"].ToString();
        }
        catch
        {
            WriteToEnd("{\"status\": \"failed\", \"msg\":\"Session expired...!\"}");
        }




        // The match is case-sensitive, so "save" lands in the default branch.
        switch (_Action)
        {

            case "load":

                load();

                break;

            case "Save":

                Save();

                break;

            case "Delete":

                Delete();

                break;

            case "Unmark":

                Unmark();

                break;

            case "GetbyId":

                GetbyId();

                break;

            // Both actions share one handler, which uses the action name to pick the GSTR7 or
            // GSTR8 class.
            case "TDSbyGSTIN":
            case "TCSbyGSTIN":
                TDSbyGSTIN(_Action);

                break;
           
            case "APIJSONCreate":
                APIJSONCreate();

                break;

            case "APISavePE":
                APISavePE();
                break;

            case "ImportMismatchLoad":
                ImportMismatchLoad();
                break;

            case "ImportUpdateMismatch":
                ImportUpdateMismatch();
                break;

            case "ImportMismatchEnd":
                ImportMismatchEnd();
                break;

            // Any other value, including a missing ActionType (which leaves _Action empty), gets
            // this reply.
            default:


                WriteToEnd("{\"msg\":\"Don't try worng Action...!\" }");
                break;
        }


    }



    /// <summary>
    /// Reads fyear and period, loads the summary for the current _pagename, and wraps the
    /// serialized DataSet as {"status":"success","data":...}.
    /// </summary>
    void load()
    {

        string _jsonResult = "";

        try
        {
            int _year = Convert.ToInt32(nvc["fyear"]);

            int _Period = Convert.ToInt32(nvc["period"]);

            string _isinvoice = nvc["Callfor"];

            // For an unknown _pagename SelectSummary returns an empty DataSet, so the reply is
            // still a success.
            DataSet ds = SelectSummary(_year, _Period);

            // Nulls are kept so that every column appears in every serialized row.
            Newtonsoft.Json.JsonSerializerSettings js = new Newtonsoft.Json.JsonSerializerSettings();
            js.Formatting = Formatting.None;
            js.NullValueHandling = NullValueHandling.Include;
            _jsonResult = JsonConvert.SerializeObject(ds, js);



            // The DataSet serializes as an object keyed by table name, so data holds one array per
            // table.
            _jsonResult = "{ \"status\":\"success\", \"data\":" + _jsonResult + "}";

        }

        catch (Exception ex)
        {
            _jsonResult = "{\"status\": \"failed\", \"msg\":\"" + ex.Message + "\"}";
        }



        WriteToEnd(_jsonResult);

    }


    /// <summary>
    /// Takes one record as JSON in the request body and sends back whatever Save(string, int, int)
    /// returns: success, an error list, or an empty body for an unknown _pagename.
    /// </summary>
    void Save()
    {
        string _jsonResult = "";

        try
        {
            int _year = Convert.ToInt32(nvc["fyear"]);

            int _Period = Convert.ToInt32(nvc["period"]);

            string code = string.Empty;

            // The body is raw JSON text and is not URL-decoded, unlike the body handled in
            // APISavePE.
            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                code = sr.ReadToEnd();
            }

            // fyear and period are passed unchanged, and Save does the quarterly mapping for the
            // fp value.
            _jsonResult = Save(code, _year, _Period);


        }

        catch (Exception ex)
        {
            _jsonResult = "{\"status\": \"failed\", \"msg\":\"" + ex.Message + "\"}";
        }



        WriteToEnd(_jsonResult);



    }

    /// <summary>
    /// The body must be a JSON array of record ids, for example [12,15]. Success is reported once
    /// the whole list has been processed.
    /// </summary>
    void Delete()
    {
        string _jsonResult = "";

        try
        {
            int _year = Convert.ToInt32(nvc["fyear"]);

            int _Period = Convert.ToInt32(nvc["period"]);

            string code = string.Empty;

            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                code = sr.ReadToEnd();
            }



            // Ids are deleted one call at a time, so an exception partway through leaves the
            // earlier ids deleted and the reply says failed.
            Delete(code, _year, _Period);

            _jsonResult = "{ \"status\":\"success\" }";


        }

        catch (Exception ex)
        {
            _jsonResult = "{\"status\": \"failed\", \"msg\":\"" + ex.Message + "\"}";
        }



        WriteToEnd(_jsonResult);



    }

    /// <summary>
    /// Same body shape as Delete (a JSON array of ids), but each record is unmarked using the stat
    /// request value.
    /// </summary>
    void Unmark()
    {
        string _jsonResult = "";

        try
        {
            int _year = Convert.ToInt32(nvc["fyear"]);

            int _Period = Convert.ToInt32(nvc["period"]);

            string code = string.Empty;

            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                code = sr.ReadToEnd();
            }



            // Like Delete, an exception partway through leaves the earlier ids already unmarked.
            Unmark(code, _year, _Period);

            _jsonResult = "{ \"status\":\"success\" }";


        }

        catch (Exception ex)
        {
            _jsonResult = "{\"status\": \"failed\", \"msg\":\"" + ex.Message + "\"}";
        }



        WriteToEnd(_jsonResult);



    }

    /// <summary>
    /// Returns one record, chosen by autoid, wrapped in the success envelope.
    /// </summary>
    void GetbyId()
    {
        string _jsonResult = "";

        try
        {
            int _year = Convert.ToInt32(nvc["fyear"]);

            // A missing autoid converts to 0, because Convert.ToInt32 turns null into zero.
            int _Period = Convert.ToInt32(nvc["period"]), autoid = Convert.ToInt32(nvc["autoid"]);

            _jsonResult = GetbyId(autoid, _year, _Period);

            _jsonResult = "{ \"status\":\"success\", \"data\":" + _jsonResult + "}";

        }

        catch (Exception ex)
        {
            _jsonResult = "{\"status\": \"failed\", \"msg\":\"" + ex.Message + "\"}";
        }



        WriteToEnd(_jsonResult);

    }

    /// <summary>
    /// Lists the records for one GSTIN, as TDS when the action is TDSbyGSTIN and as TCS for any
    /// other action routed here.
    /// </summary>
    void TDSbyGSTIN(string _ActionType)
    {
        string _jsonResult = "";

        try
        {
            int fin_year = Convert.ToInt32(nvc["fin_year"]);

            // The class is built with fin_year, while the lookup itself receives yeardb, so the
            // two years are read from separate request values.
            int yeardb = Convert.ToInt32(nvc["yeardb"]), Period = Convert.ToInt32(nvc["period"]);

            string _gstin = nvc["GSTIN_UID"].ToString();

            DataSet ds = new DataSet(); ;

            // The string compare must match the case label in Page_Load exactly, otherwise a TDS
            // request would be sent to the TCS class.
            if (_ActionType == "TDSbyGSTIN")
            {
                GSTR7_TDS clstds = new GSTR7_TDS(codeno, fin_year, Period);

                ds = clstds.SelectByGSTIN(_gstin, yeardb);

            }
            else
            {
                GSTR8_TCS clstcs = new GSTR8_TCS(codeno, fin_year, Period);

                ds = clstcs.SelectByGSTIN(_gstin, yeardb);
            }


            // Renaming the first table makes the reply key "invoiceList" whatever name the query
            // gave it.
            ds.Tables[0].TableName = "invoiceList";

            Newtonsoft.Json.JsonSerializerSettings js = new Newtonsoft.Json.JsonSerializerSettings();
            js.Formatting = Formatting.None;
            js.NullValueHandling = NullValueHandling.Include;
            _jsonResult = JsonConvert.SerializeObject(ds, js);



            _jsonResult = "{ \"status\":\"success\", \"data\":" + _jsonResult + "}";

        }

        catch (Exception ex)
        {
            _jsonResult = "{\"status\": \"failed\", \"msg\":\"" + ex.Message + "\"}";
        }
        WriteToEnd(_jsonResult);

    }

    /// <summary>
    /// Builds the upload JSON for the current _pagename and replies in a tilde-separated form
    /// instead of the JSON envelope the other handlers use.
    /// </summary>
    void APIJSONCreate()
    {
        string _jsonResult = "";

        try
        {
             
            int _year = Convert.ToInt32(nvc["finyear"]);

            int _Period = Convert.ToInt32(nvc["period"]);


            string _isupload = nvc["isupload"].ToString();

            // Quarter codes become the closing month of the quarter; any other value, such as a
            // month number, passes through unchanged. The year is not moved here because
            // Generatejson adds one for months below 4.
            switch(_Period)
            {
                case 21: //Apr~June
                    _Period = 6;
                    break;
                case 22: //July~Sep
                    _Period = 9;
                    break;
                case 23: //Oct~Dec
                    _Period = 12;
                    break;
                case 24: //Jan~Mar
                    _Period = 3;
                    break;

            }

            // The finished JSON is kept in session, either as a temporary file path or as the text
            // itself, for a later request to pick up.
            _jsonResult = Generatejson(_year, _Period);



            // With "Save" the client receives only "~2~false" and the file path stays in
            // Session["DocContent7"]; otherwise the JSON is stored in Session["DocContent"] and
            // also sent back.
            if (_isupload == "Save")
            {
                string fileName = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllText(fileName, _jsonResult);

                Session["DocContent7"] = fileName;
                _jsonResult = "~2~false";
            }
            else
                Session["DocContent"] = _jsonResult;

        }

        catch (Exception ex)
        {
            // Generatejson throws Exception("NoRecord") when no table has rows, and this branch
            // turns that into a reply the client can tell apart from other failures.
            if (ex.Message == "NoRecord")
                _jsonResult = "NoRecord~0~false";
            else
                _jsonResult = "ERRORINJSON~" + ex.Message + "~false";
        }



        WriteToEnd(_jsonResult);
    
    }
     
    /// <summary>
    /// Records a response posted by the client. The reply is empty on success and the exception
    /// message on failure.
    /// </summary>
    void APISavePE()
    {
        string strResult = "";

        try
        {
            int _year = Convert.ToInt32(nvc["finyear"]);

            int _Period = Convert.ToInt32(nvc["period"]);


            string FILLED_RESPONSE = string.Empty;

            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                FILLED_RESPONSE = sr.ReadToEnd();
            }


            // The body arrives URL-encoded, so it is decoded before being written to the log.
            FILLED_RESPONSE = System.Web.HttpUtility.UrlDecode(FILLED_RESPONSE);
           
            

            // Each call appends one entry headed "APISavePE".
            Createlog("APISavePE", FILLED_RESPONSE);
        }
        catch (Exception ex)
        {
            strResult = ex.Message; 
        }

        WriteToEnd(strResult);
        
    }
     
    /// <summary>
    /// Works through HttpContext.Current, so it can be static, and it replaces anything already
    /// buffered with Content.
    /// </summary>
    static void WriteToEnd(string Content)
    {
        HttpContext.Current.Response.Clear();
        HttpContext.Current.Response.Write(Content);
        // Response.End stops the page after this reply; in ASP.NET it does so by raising
        // ThreadAbortException, so no code after the call runs.
        HttpContext.Current.Response.End();
    }



    /// <summary>
    /// Appends a row of sheet, row and message to the XlError table, creating the table's columns
    /// the first time.
    /// </summary>
    private void inserterror(string Error_Sheet, string Error_Row, string Error_Msg)
    {
        // A table with no columns has not been set up yet, which is how the lazy set-up is
        // detected.
        if (tblError.Columns.Count <= 0)
        {
            tblError = new System.Data.DataTable();
            tblError.TableName = "XlError";
            tblError.Columns.Add(new System.Data.DataColumn("Error_Sheet"));
            tblError.Columns.Add(new System.Data.DataColumn("Error_Row"));
            tblError.Columns.Add(new System.Data.DataColumn("Error"));
        }

        System.Data.DataRow dr = tblError.NewRow();
        dr["Error_Sheet"] = Error_Sheet;
        dr["Error"] = Error_Msg;
        dr["Error_Row"] = Error_Row;
        tblError.Rows.Add(dr);
    }


    /// <summary>
    /// Appends an entry to App_Data/logg.txt and creates the folder first if it is missing.
    /// </summary>
    public void Createlog(string head,  string desc)
    {
        // Each entry starts on a new line with a comma, then "head" : desc, so successive entries
        // read like the members of a JSON object without the enclosing braces.
        string text = System.Environment.NewLine + ",\"" + head + "\" : " + desc;
        string logDir = Server.MapPath("~/App_Data");
        System.IO.Directory.CreateDirectory(logDir);
        System.IO.File.AppendAllText(System.IO.Path.Combine(logDir, "logg.txt"), text);
    }
    ///////////////////////////////  M I S M A T C H   S T A R T  //////////////////////

    void ImportMismatchLoad()
    {

        // Loads the mismatch rows for _pagename through CommanGSTR78 and returns them in the
        // success envelope.
        string _jsonResult = "";

        try
        {
            int year = Convert.ToInt32(nvc["fyear"]);

            int Period = Convert.ToInt32(nvc["period"]);

            DataSet ds = new DataSet();

            BrineVik.CommanGSTR78 cls = new CommanGSTR78(codeno, year, Period, _pagename);

            ds = cls.ImportMismatch(_pagename);

            _jsonResult = JsonConvert.SerializeObject(ds);


            _jsonResult = "{ \"status\":\"success\", \"data\":" + _jsonResult + "}";

        }

        catch (Exception ex)
        {
            _jsonResult = "{\"status\": \"failed\", \"msg\":\"" + ex.Message + "\"}";
        }



        WriteToEnd(_jsonResult);

    }

    void ImportUpdateMismatch()
    {
        string _jsonResult = "";

        try
        {
            int year = Convert.ToInt32(nvc["fyear"]), Period = Convert.ToInt32(nvc["period"]);

            string _json = string.Empty;

            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                _json = sr.ReadToEnd();
            }

            Newtonsoft.Json.JsonSerializerSettings js = new Newtonsoft.Json.JsonSerializerSettings();
            js.Formatting = Formatting.Indented;
            js.NullValueHandling = NullValueHandling.Ignore;





            // The body is a JSON array of row objects; each property becomes a DataTable column.
            DataTable dt = JsonConvert.DeserializeObject<DataTable>(_json, js);



            // The whole table is handed to ImportBulkmismatch in a single call rather than row by
            // row.
            CommanGSTR78 cls = new CommanGSTR78(codeno, year, Period, _pagename);

            cls.ImportBulkmismatch(dt, _pagename);

            _jsonResult = "{ \"status\":\"success\"}";

        }

        catch (Exception ex)
        {
            _jsonResult = "{\"status\": \"failed\", \"msg\":\"" + ex.Message + "\"}";
        }



        WriteToEnd(_jsonResult);

    }

    /// <summary>
    /// Finishes a mismatch import by passing a family code to ImportSetmismatch and replying
    /// "complete".
    /// </summary>
    void ImportMismatchEnd()
    {
        string _jsonResult = "";

        try
        {
            int year = Convert.ToInt32(nvc["fyear"]);

            int Period = Convert.ToInt32(nvc["period"]);

            DataSet ds = new DataSet();
            string _isupload = string.Empty;

            CommanGSTR78 cls = new CommanGSTR78(codeno, year, Period, _pagename);

            // Only "tdsTran" and "tcsTran" are mapped; any other _pagename sends an empty string.
            if (_pagename == "tdsTran") _isupload = "tds";
            if (_pagename == "tcsTran") _isupload = "tcs";

            cls.ImportSetmismatch(_isupload);

            _jsonResult = "{ \"status\":\"complete\"}";

        }

        catch (Exception ex)
        {
            _jsonResult = "{\"status\": \"failed\", \"msg\":\"" + ex.Message + "\"}";
        }


        WriteToEnd(_jsonResult);

    }

    ///////////////////////////////  M I S M A T C H    E N D  //////////////////////



    public DataSet SelectSummary(int fyear, int Period)
    {

        // stat is read from the request and passed to whichever Select call runs; a missing stat
        // throws here and load reports the failure.
        string stat = nvc["stat"].ToString();

        // Each family has its own class; an unrecognised _pagename falls through to an empty
        // DataSet.
        if (_pagename == "TDS")
        {
            GSTR7_TDS clstds = new GSTR7_TDS(codeno, fyear, Period);

            return clstds.Select(stat);

        }
        else if (_pagename == "TDSA")
        {
            GSTR7_ReviseTDS clstds = new GSTR7_ReviseTDS(codeno, fyear, Period);

            return clstds.Select(stat);

        }
        else if (_pagename == "TCS")
        {
            GSTR8_TCS clstcs = new GSTR8_TCS(codeno, fyear, Period);

            return clstcs.Select(stat);

        }

        else if (_pagename == "TCSA")
        {
            GSTR8_ReviseTCS clstcs = new GSTR8_ReviseTCS(codeno, fyear, Period);

            return clstcs.Select(stat);

        }

        return new DataSet();

    }












    /// <summary>
    /// Deserializes a JSON array of ints and deletes each id through the class for _pagename; an
    /// unknown _pagename deletes nothing.
    /// </summary>
    private void Delete(string json, int fyear, int Period)
    {
        Newtonsoft.Json.JsonSerializerSettings js = new Newtonsoft.Json.JsonSerializerSettings();
        js.Formatting = Formatting.Indented;
        js.NullValueHandling = NullValueHandling.Ignore;

        List<int> ids;

        // Null values are ignored, and an empty array [] leads to no delete calls.
        ids = JsonConvert.DeserializeObject<List<int>>(json, js);

        switch (_pagename)
        {
            case "TDS":

                BrineVik.GSTR7.GSTR7_TDS clsTDS = new BrineVik.GSTR7.GSTR7_TDS(codeno, fyear, Period);

                foreach (int iid in ids)
                    clsTDS.Delete(iid);
                break;

            case "TDSA":

                BrineVik.GSTR7.GSTR7_ReviseTDS clsRTDS = new BrineVik.GSTR7.GSTR7_ReviseTDS(codeno, fyear, Period);

                foreach (int iid in ids)
                    clsRTDS.Delete(iid);
                break;

            case "TCS":

                BrineVik.GSTR8.GSTR8_TCS clsTCS = new GSTR8_TCS(codeno, fyear, Period);

                foreach (int iid in ids)
                    clsTCS.Delete(iid);
                break;

            case "TCSA":

                BrineVik.GSTR8.GSTR8_ReviseTCS clsRTCS = new GSTR8_ReviseTCS(codeno, fyear, Period);

                foreach (int iid in ids)
                    clsRTCS.Delete(iid);
                break;

        }


    }

    /// <summary>
    /// Same flow as Delete, but each id is passed to Unmark along with the request's stat.
    /// </summary>
    private void Unmark(string json, int fyear, int Period)
    {
        Newtonsoft.Json.JsonSerializerSettings js = new Newtonsoft.Json.JsonSerializerSettings();
        js.Formatting = Formatting.Indented;
        js.NullValueHandling = NullValueHandling.Ignore;

        List<int> ids;

        ids = JsonConvert.DeserializeObject<List<int>>(json, js);




        // stat is read once and used for every id in the list.
        string stat = nvc["stat"].ToString();

        switch (_pagename)
        {
            case "TDS":
                BrineVik.GSTR7.GSTR7_TDS clst = new BrineVik.GSTR7.GSTR7_TDS(codeno, fyear, Period);

                foreach (int iid in ids)
                    clst.Unmark(iid, stat);
                break;

            case "TDSA":
                BrineVik.GSTR7.GSTR7_ReviseTDS clsRt = new BrineVik.GSTR7.GSTR7_ReviseTDS(codeno, fyear, Period);

                foreach (int iid in ids)
                    clsRt.Unmark(iid, stat);

                break;

            case "TCS":
                BrineVik.GSTR8.GSTR8_TCS clstcs = new GSTR8_TCS(codeno, fyear, Period);

                foreach (int iid in ids)
                    clstcs.Unmark(iid, stat);
                break;

            case "TCSA":
                BrineVik.GSTR8.GSTR8_ReviseTCS clsRCs = new BrineVik.GSTR8.GSTR8_ReviseTCS(codeno, fyear, Period);

                foreach (int iid in ids)
                    clsRCs.Unmark(iid, stat);
                break;


        }
    }

    /// <summary>
    /// Returns the record as a JSON array of rows. For an unknown _pagename the DataTable stays
    /// empty and the result is "[]".
    /// </summary>
    public string GetbyId(int autoid, int fyear, int Period)
    {

        DataTable dt = new System.Data.DataTable();

        switch (_pagename)
        {
            case "TDS":

                {

                    GSTR7_TDS clstds = new GSTR7_TDS(codeno, fyear, Period);

                    // Only the TDS lookup takes the year as a second argument; the other three
                    // pass only autoid.
                    dt = clstds.SelectById(autoid, fyear);
                }
                break;



            case "TDSA":

                {

                    GSTR7_ReviseTDS clsrevtds = new GSTR7_ReviseTDS(codeno, fyear, Period);

                    dt = clsrevtds.SelectById(autoid);
                }
                break;

            case "TCS":

                {

                    GSTR8_TCS clstcs = new GSTR8_TCS(codeno, fyear, Period);

                    dt = clstcs.SelectById(autoid);
                }
                break;


            case "TCSA":

                {

                    GSTR8_ReviseTCS clsrevtcs = new GSTR8_ReviseTCS(codeno, fyear, Period);

                    dt = clsrevtcs.SelectById(autoid);
                }

                break;
        }

        // Nulls are included so that empty fields still appear in the client form.
        Newtonsoft.Json.JsonSerializerSettings js = new Newtonsoft.Json.JsonSerializerSettings();
        js.Formatting = Formatting.None;
        js.NullValueHandling = NullValueHandling.Include;
        var jsonResult = JsonConvert.SerializeObject(dt, js);
        return jsonResult;
    }

    /// <summary>
    /// Validates one record and inserts it, giving {"status":"success"},
    /// {"status":"error","data":[...]} or an empty string when _pagename matches no case.
    /// </summary>
    public string Save(string jsonstr, int fyear, int Period)
    {
        string _jsonResult = string.Empty;

        Newtonsoft.Json.JsonSerializerSettings js = new Newtonsoft.Json.JsonSerializerSettings();
        js.Formatting = Formatting.Indented;
        js.NullValueHandling = NullValueHandling.Ignore;

        int setPeriod = Period;
        int setyear = fyear;

        // Quarter codes become the closing month, and for 24 (Jan to Mar) the year also moves
        // forward one, because that quarter ends in the following calendar year.
        switch (setPeriod)
        {
            case 21: //Apr~June
                setPeriod = 6;
                break;
            case 22: //July~Sep
                setPeriod = 9;
                break;
            case 23: //Oct~Dec
                setPeriod = 12;
                break;
            case 24: //Jan~Mar
                setPeriod = 3;
                setyear += 1;
                break;

        }
        // The filing period is the month padded to two digits followed by the year. For example,
        // Period 24 with fyear Y gives "03" followed by Y+1, and Period 21 gives "06" followed by
        // Y.
        string _fp = setPeriod.ToString().PadLeft(2, '0') + setyear.ToString();



        List<string> _error = new List<string>();

        // A null ctin makes Regex.IsMatch throw ArgumentNullException, and the Save handler
        // reports that as failed.
        CommanGSTR78.baseObject clsbase = JsonConvert.DeserializeObject<CommanGSTR78.baseObject>(jsonstr, js);

        // fp carries the mapped period, while the record classes below are built with the original
        // fyear and Period.
        clsbase.fp = _fp;

        switch (_pagename)
        {
            case "TDS":


                ////Add Validation ////////////////////////////////////
                if (!regGSTIN.IsMatch(clsbase.ctin))
                    _error.Add("gstin_uid~GSTIN is pattern Invalid...!!!");

                // Each error has the form "fieldId~message", so the client can attach the message
                // to the named input.
                if (clsbase.amt == 0)
                    _error.Add("invoiceAmt~Amount is mandatory ...!!!");
                ///////////////////////////////////////////////////////


                if (_error.Count == 0)
                {
                    GSTR7_TDS clstds = new GSTR7_TDS(codeno, fyear, Period);

                    clstds.Insert(clsbase);

                    _jsonResult = "{ \"status\":\"success\" }";
                }

                break;



            case "TDSA":
                ////Add Validation ////////////////////////////////////
                if (!regGSTIN.IsMatch(clsbase.ctin))
                    _error.Add("gstin_uid~GSTIN is pattern Invalid...!!!");
                if (clsbase.amt == 0)
                    _error.Add("invoiceAmt~Amount is mandatory ...!!!");
                /////////////////////////////////////////////////////// 

                if (_error.Count == 0)
                {
                    GSTR7_ReviseTDS clsrevtds = new GSTR7_ReviseTDS(codeno, fyear, Period);

                    clsrevtds.Insert(clsbase);

                    _jsonResult = "{ \"status\":\"success\" }";
                }
                break;

            case "TCS":
                ////Add Validation ////////////////////////////////////
                if (regGSTIN.IsMatch(clsbase.ctin))
                {
                    // TCS requires the counterparty to be in the company's state: the first two
                    // characters of ctin must equal the gststate request value.
                    string ClientGstIn = clsbase.ctin;

                    string CompanyGSTStateCode = nvc["gststate"];
                    // Substring(0, 2) is safe at this point because a successful pattern match
                    // needs at least 15 characters.
                    string ClientGSTStateCode = ClientGstIn.Substring(0, 2);

                    if (ClientGSTStateCode != CompanyGSTStateCode)
                        _error.Add("gstin_uid~Same State GSTIN Applicable in TCS Collection ...!!!");
                }
                else
                    _error.Add("gstin_uid~GSTIN is pattern Invalid...!!!");




                if (clsbase.amt == 0)
                    _error.Add("invoiceAmt~Amount is mandatory ...!!!");
                ///////////////////////////////////////////////////////


                if (_error.Count == 0)
                {
                    GSTR8_TCS clstcs = new GSTR8_TCS(codeno, fyear, Period);

                    clstcs.Insert(clsbase);

                    _jsonResult = "{ \"status\":\"success\" }";
                }


                break;

            case "TCSA":
                ////Add Validation ////////////////////////////////////
                if (regGSTIN.IsMatch(clsbase.ctin))
                {
                    string CompanyGSTStateCode = nvc["gststate"];
                    string ClientGSTStateCode = clsbase.ctin.Substring(0, 2);

                    if (ClientGSTStateCode != CompanyGSTStateCode)
                        _error.Add("gstin_uid~Same State GSTIN Applicable in TCS Collection ...!!!");
                }
                else
                    _error.Add("gstin_uid~GSTIN is pattern Invalid...!!!");




                if (clsbase.amt == 0)
                    _error.Add("invoiceAmt~Amount is mandatory ...!!!");
                /////////////////////////////////////////////////////// 

                if (_error.Count == 0)
                {
                    GSTR8_ReviseTCS clsrevtcs = new GSTR8_ReviseTCS(codeno, fyear, Period);

                    clsrevtcs.Insert(clsbase);

                    _jsonResult = "{ \"status\":\"success\" }";
                }

                break;
        }

        // Every error found is sent back together, and no insert happens if there is even one.
        if (_error.Count > 0)
        {
            _jsonResult = JsonConvert.SerializeObject(_error, js);




            _jsonResult = "{ \"status\":\"error\", \"data\":" + _jsonResult + "}";
        }

        return _jsonResult;
    }

    /// <summary>
    /// Builds the upload document {"gstin":...,"fp":...} plus one array for each of tds, tdsa, tcs
    /// and tcsa that has rows.
    /// </summary>
    public string Generatejson(int fyear, int Period)
    {
        String returnResult = string.Empty;

        var sb = new System.Text.StringBuilder();
        System.IO.StringWriter sw = new StringWriter(sb);
        CommanGSTR78 cls = new CommanGSTR78(codeno, fyear, Period, _pagename);

        // The result must contain a table named "info" with a GSTIN column. Tables 1 to 4, by
        // position, hold the detail rows and are renamed below.
        DataSet ds = cls.CM_Select();

        int sno = 0;

        // For "TDS" and "TCS" only tables 1 and 2 are named; "TDSTCS" names four. For any other
        // _pagename no table is named, so no array is written.
        if (_pagename == "TDS")
        {
            ds.Tables[1].TableName = "tds";
            ds.Tables[2].TableName = "tdsa";
            if (ds.Tables[1].Rows.Count > 0 || ds.Tables[2].Rows.Count > 0)
                sno = 1;

        }
        else if (_pagename == "TCS")
        {
            ds.Tables[1].TableName = "tcs";
            ds.Tables[2].TableName = "tcsa";
            if (ds.Tables[1].Rows.Count > 0 || ds.Tables[2].Rows.Count > 0)
                sno = 1;
        }

        else if (_pagename == "TDSTCS")
        {
            ds.Tables[1].TableName = "tds";
            ds.Tables[2].TableName = "tdsa";
            ds.Tables[3].TableName = "tcs";
            ds.Tables[4].TableName = "tcsa";
            if (ds.Tables[1].Rows.Count > 0 || ds.Tables[2].Rows.Count > 0
                || ds.Tables[3].Rows.Count > 0 || ds.Tables[4].Rows.Count > 0)
                sno = 1;
        }


        // Having no rows is an error unless isupload is "N", so an empty document is produced only
        // on request.
        if (nvc["isupload"].ToString() != "N" && sno == 0)
            throw new Exception("NoRecord");

        // The GSTIN comes from the first row of "info"; if that table has no rows, this throws.
        string gstin = (ds.Tables["info"].Rows[0]["GSTIN"].ToString());


        int forfinyears = fyear;

        // Months 1 to 3 belong to the next calendar year, so Period 3 with fyear Y gives fp "03"
        // followed by Y+1, while Period 9 gives "09" followed by Y.
        if (Period < 4) forfinyears += 1;


        string _fp = Period.ToString().PadLeft(2, '0') + forfinyears.ToString();


        // The writer is backed by sw and sb, so the finished text is read from sw after the using
        // block has closed the object.
        using (JsonWriter writer = new JsonTextWriter(sw))
        {
            writer.Formatting = Newtonsoft.Json.Formatting.None;
            writer.WriteStartObject();

            writer.WritePropertyName("gstin");
            writer.WriteValue(gstin);

            writer.WritePropertyName("fp");
            writer.WriteValue(_fp);


            // Arrays are written in a fixed order, tds, tdsa, tcs, tcsa, and an empty table leaves
            // its key out entirely.
            if (ds.Tables.Contains("tds") && ds.Tables["tds"].Rows.Count > 0)
            {
                writer.WritePropertyName("tds");

                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(writer, ds.Tables["tds"]);
            }

            if (ds.Tables.Contains("tdsa") && ds.Tables["tdsa"].Rows.Count > 0)
            {
                writer.WritePropertyName("tdsa");

                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(writer, ds.Tables["tdsa"]);
            }

            if (ds.Tables.Contains("tcs") && ds.Tables["tcs"].Rows.Count > 0)
            {
                writer.WritePropertyName("tcs");

                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(writer, ds.Tables["tcs"]);
            }

            if (ds.Tables.Contains("tcsa") && ds.Tables["tcsa"].Rows.Count > 0)
            {
                writer.WritePropertyName("tcsa");

                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(writer, ds.Tables["tcsa"]);
            }

            writer.WriteEndObject();
        }



        returnResult = sw.ToString();

        // Removes every ,"flag":"" pair from the text. A flag that is the first property of a row
        // has no leading comma and stays, as does any flag with a non-empty value.
        returnResult = returnResult.Replace(",\"flag\":\"\"", "");


        return returnResult;
    }
}
