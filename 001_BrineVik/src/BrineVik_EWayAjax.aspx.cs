/*
 * Serves as the AJAX endpoint for the e-way bill screens. Page_Load reads ActionType from the
 * query string and GstCodeNo from the session, then dispatches to one handler per action. Each
 * handler reads its inputs from nvc (a copy of Request.Params) and, for some actions, from the raw
 * request body as JSON, an id list or plain text. It then runs a stored procedure or a direct
 * UPDATE on a connection chosen by year, or by a fixed id with year 0. Handlers build their reply
 * text, mostly JSON with a status field, in the shared json field or a local string and finish by
 * calling writeToEnd. Some handlers also write the body or a result to a text file under the site
 * and return its relative path for the browser to fetch.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using System.Collections.Specialized;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using System.Collections.Generic;
using EvraNia.Function;
using GSTExtLib;
using EvraNia.CommFunctions;

public partial class BrineVik_EWayAjax : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Client code taken from the session in Page_Load. Handlers use it to scope every query and to
    /// name the per-client folders and files. It stays empty until Page_Load reads the session.
    /// </summary>
    string codeNo = string.Empty;
    /// <summary>
    /// The ActionType query value chosen in Page_Load. InvoiceSingleDtl reads it again to pick
    /// between a JSON reply and the flat-text reply.
    /// </summary>
    string _ActionType = string.Empty;

    /// <summary>
    /// Shared reply buffer. Most handlers build the full reply here and pass it to writeToEnd.
    /// Update_EWB_Transporter and EWBCV first use it to hold the raw request body, then overwrite
    /// it with the reply.
    /// </summary>
    private string json = string.Empty;
    /// <summary>
    /// Typed view of the request's profile, obtained by casting Context.Profile to DefaultProfile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    /// <summary>
    /// Returns the HttpApplication instance serving the current request, taken from the context.
    /// </summary>
    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// Copy of Request.Params, which merges query string, form, cookie and server variables.
    /// Handlers look up year, period, supply_type and similar keys here. It is null until Page_Load
    /// assigns it, so no handler can run before that step.
    /// </summary>
    NameValueCollection nvc;
    /// <summary>
    /// Validation errors collected by inserterror during UploadInvoiceDtl. It starts with no
    /// columns, and inserterror uses that as the cue to build its schema on first use. A new page
    /// instance is made per request, so errors never carry over between requests.
    /// </summary>
    DataTable tblError = new DataTable();
    /// <summary>
    /// Single entry point for every request. It clears output, snapshots the parameters, resolves
    /// the client code from the session and dispatches on ActionType. The first two steps must come
    /// before the switch because every handler depends on nvc and codeNo.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Server-side cacheability is set and any buffered output is dropped, so the reply
        // contains only what a handler writes.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        Response.Clear();
        nvc = new NameValueCollection(Request.Params);
        // With no ActionType the field stays empty, the switch falls to default, and the request
        // ends with an empty body.
        if (Request.QueryString["ActionType"] != null)
            _ActionType = Request.QueryString["ActionType"].ToString();

        // A missing session entry makes Session["GstCodeNo"] null, and ToString then throws. The
        // catch sends the session-expired reply. writeToEnd ends the response, so no handler runs
        // without a client code.
        try
        {
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch (Exception ex)
        {
            writeToEnd("{\"status\":\"failed\", \"data\":\"Session expired.\"}");
        }

        // Each case maps one action name to one handler. The three InvoiceSingleDtl names share a
        // handler that branches on _ActionType. Adding an action means adding a case here and a
        // method below.
        switch (_ActionType)
        {
            case "InvoiceList":
                InvoiceList();
                break;
            case "saveInvoiceDtl":
                saveInvoiceDtl();
                break;
            case "saveInvoiceCancelDtl":
                saveInvoiceCancelDtl();
                break;
            case "UploadInvoiceDtl":
                UploadInvoiceDtl();
                break;
            case "InvoiceSingleDtl":
            case "InvoiceSingleDtl_item":
            case "InvoiceSingleDtl_main":
                InvoiceSingleDtl();
                break;
            case "EwayInvoiceno":
                EwayInvoiceno();
                break;
            case "EwaycancelDate":
                EwaycancelDate();
                break;
            case "EWVehicleChangeGrid":
                EWVehicleChangeGrid();
                break;
            case "EWVehicleChangeSave":
                EWVehicleChangeSave();
                break;
            case "vehUpdDateSave":
                vehUpdDateSave();
                break;
            case "updExtendValidity":
                updExtendValidity();
                break;
            case "Update_EWB_Transporter":
                Update_EWB_Transporter();
                break;
            case "GETEnrolmentTransporter":
                GETEnrolmentTransporter();
                break;
            case "UpdateEnrolmentTransporter":
                UpdateEnrolmentTransporter();
                break;
            case "Enrolmentproof":
                Enrolmentproof();
                break;
            case "PrintList":
                PrintList();
                break;
            case "PrintBillDtl":
                PrintBillDtl();
                break;
            case "PrintBillV2":
                PrintBillV2();
                break;
            case "Ew_validUptoList":
                Ew_validUptoList();
                break;
            case "Ew_MultipleVehicles_ins":
                Ew_MultipleVehicles_ins();
                break;
            case "Ew_MultipleVehicles_INVGROUP":
                Ew_MultipleVehicles_INVGROUP();
                break;
            case "EWGroupByGroupId":
                EWGroupByGroupId();
                break;
            case "Ew_MultipleVehicles_Vechile":
                Ew_MultipleVehicles_Vechile();
                break;
            case "EWBCV":
                EWBCV();
                break;
            case "EWBpreview":
                EWBpreview();
                break;
            case "APIlog":
                APIlog();
                break;
            case "ConsoBilloldInfo":
                ConsoBilloldInfo();
                break;
            case "UpdateIsUpdatetransporter":
                UpdateIsUpdatetransporter();
                break;
            case "APIlogV2":
                APIlogV2();
                break;
            case "getPartyAddress":
                getPartyAddress();
                break;
            // An unknown action writes nothing and returns, leaving an empty response.
            default:
                return;
        }
    }

    /// <summary>
    /// Builds a one-row table named "pinfo" describing the session's client. GSTIN and name come
    /// from the Coffice client lookup. The trade name is replaced by usp_gst_ginfo's TradeName when
    /// that procedure returns a row. The address fields come from the Coffice address lookup. The
    /// reply is {"status":"success","data":{"pinfo":[{...}]}}, and any failure is reported as
    /// status failed with the exception message.
    /// </summary>
    private void getPartyAddress()
    {
        DataSet ds = new DataSet();
        try
        {
            json = string.Empty;
            EvraNia.Coffice co = new EvraNia.Coffice();
            // Arguments "Name", codeNo and 0 are passed as they stand. A null row simply leaves
            // the GSTIN and name cells unset.
            DataRow dr = co.GetClientDetailDro("Name", codeNo, 0);
            DataRow dr2 = co.GetClientDetailAddressDro(codeNo);

            DataTable newdt = new DataTable("pinfo");
            newdt.Columns.Add("sGstin");
            newdt.Columns.Add("sTrdName");
            newdt.Columns.Add("sAddr1");
            newdt.Columns.Add("sAddr2");
            newdt.Columns.Add("sPlace");
            newdt.Columns.Add("sPincode");
            newdt.Columns.Add("sStateCode");
            newdt.Columns.Add("sState");

            DataRow newdr = newdt.NewRow();

            // When the lookup returns null, sGstin and sTrdName stay DBNull. Because
            // NullValueHandling.Include is used below, they serialize as JSON null rather than
            // disappearing.
            if (dr != null)
            {
                newdr["sGstin"] = dr["gstin"].ToString();
                newdr["sTrdName"] = dr["name"].ToString();
            }

            // A missing or non-numeric year makes Int32.Parse throw inside the try, so the client
            // gets a failed reply rather than an error page.
            int year = Int32.Parse(nvc["year"]);
            string connGstStr = new Function().GetDatabaseString(DB.ID, year);
            SqlCommand cmdnew;
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                conn.Open();
                cmdnew = new SqlCommand("usp_gst_ginfo", conn);
                cmdnew.CommandType = CommandType.StoredProcedure;
                cmdnew.Parameters.Add(new SqlParameter("@qrytype", "select"));
                cmdnew.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                var da1 = new dataConnSQLGST();
                da1.Fill(cmdnew, ds);
                // Only the first row's TradeName is read from this result. The ginfo table itself
                // is not included in the reply.
                ds.Tables[0].TableName = "ginfo";

                // Precedence example: if Coffice gives name "A" and ginfo's first row has
                // TradeName "B", the reply carries "B". If ginfo returns no rows, "A" stays.
                if (ds.Tables[0].Rows.Count > 0)
                    newdr["sTrdName"] = ds.Tables[0].Rows[0]["TradeName"].ToString();

            }

            if (dr2 != null)
            {
                // Pairs of address parts are joined with a comma. Flat "12" and building "Rose
                // Court" give "12,Rose Court". Two empty parts still produce a lone ",".
                newdr["sAddr1"] = dr2["flatno"].ToString() + ',' + dr2["bunm"].ToString();
                newdr["sAddr2"] = dr2["street"].ToString() + ',' + dr2["area"].ToString();
                newdr["sPlace"] = dr2["city"].ToString();
                newdr["sPincode"] = dr2["pin"].ToString();
                newdr["sStateCode"] = dr2["statecode_gst"].ToString();
                newdr["sState"] = dr2["state"].ToString();
            }

            // The row is added even when both lookups returned null, so the client always receives
            // one pinfo row, possibly all null.
            newdt.Rows.Add(newdr);

            DataSet newds = new DataSet();
            newds.Tables.Add(newdt);

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Include;

            // Json.NET serializes a DataSet as an object keyed by table name, each holding an
            // array of row objects. The client therefore reads data.pinfo[0].
            json = JsonConvert.SerializeObject(newds, settings);
            json = "{\"status\":\"success\", \"data\":" + json + "}";

        }
        catch (Exception ex2)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex2.Message + "\"}";
        }
        writeToEnd(json);
    }
    /// <summary>
    /// Common exit for every handler. Clear drops anything already buffered, Write emits the
    /// content, and Response.End ends the request. No statement placed after a call to this method
    /// runs, so it must be the last step of a handler.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }

    /// <summary>
    /// Accepts only a non-empty string of ASCII digits and returns it unchanged. Null, "", "4a" or
    /// " 4" throw FormatException, which the calling handlers catch and report as failed. The
    /// returned value is spliced into table names of the form tbl_gst_Invoice_&lt;period&gt;, so
    /// "04" selects tbl_gst_Invoice_04.
    /// </summary>
    private string CheckPeriod(string period)
    {
        if (period == null || !Regex.IsMatch(period, "^[0-9]+$"))
            throw new FormatException("Invalid period.");
        return period;
    }

    /// <summary>
    /// Lists invoices for the period and supply type through usp_Eway_InvoiceInfo with QryTyp
    /// "InvoiceList". The request body is passed through unchanged as the invoice-id filter. The
    /// reply also tells the client whether e-way bill credentials are stored in the session.
    /// </summary>
    private void InvoiceList()
    {
        string Ew_UID = "";
        string Ew_PWD = "";
        // Credentials are read only to compute the flag below. Their values are trimmed but never
        // sent to the database or the client.
        if (Session["GSTEWBUID"] != null && Session["GSTEWBUID"] != "")
            Ew_UID = Session["GSTEWBUID"].ToString().Trim();
        if (Session["GSTEWBPWD"] != null && Session["GSTEWBPWD"] != "")
            Ew_PWD = Session["GSTEWBPWD"].ToString().Trim();

        // The flag is true only when both the user id and password are non-blank after trimming.
        // It is sent as the JSON string "true" or "false", not as a boolean.
        bool isNewAccDtl = false;

        if (!string.IsNullOrEmpty(Ew_UID.Trim()) && !string.IsNullOrEmpty(Ew_PWD.Trim()))
            isNewAccDtl = true;


        DataSet ds = new DataSet();
        // The year is parsed before the try. A missing or non-numeric year therefore throws out of
        // the page rather than producing a JSON failure reply.
        int year = Int32.Parse(nvc["year"]);
        string gstNos = "";
        try
        {
            // The whole body becomes @invidflt exactly as sent. An empty body passes an empty
            // string, and its meaning is left to the procedure.
            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                gstNos = sr.ReadToEnd();
            }

            string connGstStr = new Function().GetDatabaseString(DB.ID, year);
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                conn.Open();
                SqlCommand cm = new SqlCommand("usp_Eway_InvoiceInfo", conn);
                cm.CommandType = CommandType.StoredProcedure;
                cm.Parameters.Add(new SqlParameter("@QryTyp", "InvoiceList"));
                cm.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                cm.Parameters.Add(new SqlParameter("@period", nvc["period"]));
                cm.Parameters.Add(new SqlParameter("@supplytype", nvc["supply_type"]));
                cm.Parameters.Add(new SqlParameter("@invidflt", gstNos));
                var da = new dataConnSQLGST();
                da.Fill(cm, ds);
                // The first result set is renamed so the client reads data.Invoice.
                ds.Tables[0].TableName = "Invoice";

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;

                json = JsonConvert.SerializeObject(ds, settings);
                // Success shape: status, codeNo, data (the serialized DataSet) and credential. The
                // failure reply below keeps credential so the client can still show it.
                json = "{ \"status\":\"success\",\"codeNo\":\"" + codeNo + "\", \"data\":" + json + ", \"credential\": \"" + isNewAccDtl.ToString().ToLower() + "\" }";
            }
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\", \"credential\": \"" + isNewAccDtl.ToString().ToLower() + "\" }";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Validates invoices before upload and, when they pass, saves the request body to a file. The
    /// body is a DataSet in JSON whose first table lists invid values. usp_Eway_InvoiceInfo with
    /// QryTyp "UploadValidition" returns invoice headers in table 0 and items in table 1. Every
    /// rule broken adds a row through inserterror. If any errors exist, the reply is status
    /// "errortb" with the validation tables plus TBError. Otherwise the body is written under
    /// ~/pdata/&lt;path&gt;/&lt;year&gt;/&lt;codeNo&gt; and its relative path is returned, with
    /// notes about exempt items.
    /// </summary>
    private void UploadInvoiceDtl()
    {
        DataSet ds = new DataSet();
        // The year is parsed before the try, so a bad year escapes without a JSON reply. It is
        // also reused as a folder name below.
        int year = Int32.Parse(nvc["year"]);
        string msgInfo = "";
        try
        {
            string content = string.Empty;
            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                content = sr.ReadToEnd();
            }
            // Every backslash is doubled before parsing. A value sent as C:\temp becomes C:\\temp,
            // which JSON reads back as C:\temp. The file written later receives this doubled text,
            // not the original body.
            content = content.Replace("\\", "\\\\");

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Ignore;

            // The body must be a JSON object mapping table names to row arrays, with an invid
            // column in its first table. An empty or non-object body fails here and is reported as
            // failed.
            DataSet dsNew = JsonConvert.DeserializeObject<DataSet>(content);
            string invids = "";

            // The ids are concatenated with a trailing comma and then closed with "0". Rows 101
            // and 102 give "101,102,0". No rows give just "0", so the parameter is never empty.
            foreach (DataRow dr in dsNew.Tables[0].Rows)
                invids += dr["invid"] + ",";

            invids = invids + "0";

            string connGstStr = new Function().GetDatabaseString(DB.ID, year);
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                conn.Open();
                SqlCommand cm = new SqlCommand("usp_Eway_InvoiceInfo", conn);
                cm.CommandType = CommandType.StoredProcedure;
                cm.Parameters.Add(new SqlParameter("@QryTyp", "UploadValidition"));
                cm.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                cm.Parameters.Add(new SqlParameter("@period", nvc["period"]));
                cm.Parameters.Add(new SqlParameter("@supplytype", nvc["supply_type"]));
                cm.Parameters.Add(new SqlParameter("@invidflt", invids));
                var da = new dataConnSQLGST();
                da.Fill(cm, ds);

                // Header rules depend on supply_type and TransactionType. For "in", cpincode is
                // required. For "out" with a type other than "2" or "4", cpincode is required. For
                // "out" with type "2" or "4", either pos_pincode or cpincode is enough. Type "2"
                // fails the second test, passes the third, and is flagged only when both pincodes
                // are blank. Any other supply_type skips the pincode checks.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    string ctin = dr["ctin"].ToString();
                    string cname = dr["cname"].ToString();

                    if (nvc["supply_type"] == "in")
                    {
                        // The error text embeds an HTML link calling goPin with the party's ctin
                        // and name. The client is expected to render Error_Msg as HTML.
                        if (dr["cpincode"].ToString() == "")
                            inserterror(dr["inum"].ToString(), dr["indt"].ToString(), "Fill Pincode. (<a href=\"#\" onclick=\"goPin('" + ctin + "','" + cname + "')\">correct error</a>)");
                    }
                    else if (nvc["supply_type"] == "out" && dr["TransactionType"].ToString() != "2" && dr["TransactionType"].ToString() != "4")
                    {
                        if (dr["cpincode"].ToString() == "")
                            inserterror(dr["inum"].ToString(), dr["indt"].ToString(), "Fill Pincode. (<a href=\"#\" onclick=\"goPin('" + ctin + "','" + cname + "')\">correct error</a>)");
                    }
                    else if (nvc["supply_type"] == "out" && dr["TransactionType"].ToString() != "1" && dr["TransactionType"].ToString() != "3")
                    {
                        if (dr["pos_pincode"].ToString() == "" && dr["cpincode"].ToString() == "")
                            inserterror(dr["inum"].ToString(), dr["indt"].ToString(), "Fill Pincode. (<a href=\"#\" onclick=\"goPin('" + ctin + "','" + cname + "')\">correct error</a>)");
                    }

                    // The literal text "undefined" is treated the same as blank, so a sub type
                    // never chosen in the browser is reported.
                    if (dr["Ew_SubType"].ToString() == "undefined" || dr["Ew_SubType"].ToString() == "")
                        inserterror(dr["inum"].ToString(), dr["indt"].ToString(), "Select Sub Type.");

                    // A missing mode is an error. Mode "1" additionally requires a transporter id
                    // or a vehicle number; a value of "" or the text "null" counts as missing for
                    // both. Other modes get no further checks here.
                    if (dr["Ew_Mode"].ToString() == "undefined" || dr["Ew_Mode"].ToString() == "")
                        inserterror(dr["inum"].ToString(), dr["indt"].ToString(), "Select Mode.");
                    else if (dr["Ew_Mode"].ToString() == "1")
                        if (dr["Ew_TransporterId"].ToString() == "" || dr["Ew_TransporterId"].ToString() == "null")
                            if (dr["Ew_VehicleNo"].ToString() == "" || dr["Ew_VehicleNo"].ToString() == "null")
                                inserterror(dr["inum"].ToString(), dr["indt"].ToString(), "Fill Transporter ID OR Vehicle No.");
                }

                // Item rows from the second result set are checked for a blank or "undefined" HSN.
                // Exempted and Nil Rated items are not errors. They only add an informational
                // sentence to msgInfo, one per item, so two such items on one invoice produce two
                // sentences.
                foreach (DataRow dr in ds.Tables[1].Rows)
                {
                    if (dr["hsn_sc"].ToString() == "undefined" || dr["hsn_sc"].ToString() == "")
                        inserterror(dr["inum"].ToString(), dr["indt"].ToString(), "Fill HSN.");

                    if (dr["itemtype"].ToString() == "Exempted" || dr["itemtype"].ToString() == "Nil Rated")
                    {
                        msgInfo += "In Invoice (No. " + dr["inum"].ToString() + " & dt. " + dr["indt"].ToString() + ") Exempted Items. ";
                    }
                }

                // Any error blocks the file write. A copy of the error table is added to the
                // result DataSet as TBError, so the client receives the validation data and the
                // error list together under status "errortb".
                if (tblError.Rows.Count > 0)
                {
                    ds.Tables.Add(tblError.Copy());

                    settings = new JsonSerializerSettings();
                    settings.Formatting = Newtonsoft.Json.Formatting.None;
                    settings.NullValueHandling = NullValueHandling.Include;

                    json = JsonConvert.SerializeObject(ds, settings);
                    json = "{\"status\":\"errortb\", \"data\":" + json + "}";
                }
                else
                {
                    // Each level of the per-year, per-client folder is created if absent before
                    // the file is written. The same chain appears in other save handlers, so the
                    // folder layout is shared with them.
                    if (!Directory.Exists(Server.MapPath("~/pdata")))
                        Directory.CreateDirectory(Server.MapPath("~/pdata"));
                    if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
                        Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));
                    if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString())))
                        Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString()));
                    if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString())))
                        Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString()));

                    var physicalPath_1 = Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString());
                    // Name pattern OF_<codeNo>_<year>_<rand>.txt. Path.GetFileName keeps only the
                    // last path segment of rand, so "x/y/987" becomes "987". Example: codeNo "C1",
                    // year "24", rand "987" gives OF_C1_24_987.txt. Reusing a rand value
                    // overwrites the earlier file, because WriteAllText replaces existing content.
                    var newFileName_0 = @"OF_" + codeNo.ToString() + "_" + nvc["year"].ToString() + "_" + Path.GetFileName(nvc["rand"].ToString()) + ".txt";
                    var fullPath_0 = Path.Combine(physicalPath_1, newFileName_0);
                    // Site-relative path with forward slashes, returned so the browser can fetch
                    // the saved file.
                    var fileToBrowser = @"pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString() + "/" + newFileName_0;

                    //Write the file to Server.
                    File.WriteAllText(fullPath_0, content);


                    // Confmsg carries the exempt-item notes, which may be an empty string.
                    json = "{\"status\":\"success\", \"filePath\":\"" + fileToBrowser + "\",\"Confmsg\":\"" + msgInfo + "\"}";
                }
            }
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Saves the request body, with backslashes doubled, to the same
    /// OF_&lt;codeNo&gt;_&lt;year&gt;_&lt;rand&gt;.txt location used by UploadInvoiceDtl, without
    /// any validation. It returns the relative path. Confmsg is always empty here because msgInfo
    /// is never filled.
    /// </summary>
    private void PrintBillDtl()
    {
        DataSet ds = new DataSet();
        // The year is parsed before the try and also becomes a folder name. An invalid year
        // escapes without a JSON reply.
        int year = Int32.Parse(nvc["year"]);
        string msgInfo = "";
        try
        {
            string content = string.Empty;
            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                content = sr.ReadToEnd();
            }
            content = content.Replace("\\", "\\\\");

            if (!Directory.Exists(Server.MapPath("~/pdata")))
                Directory.CreateDirectory(Server.MapPath("~/pdata"));
            if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
                Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));
            if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString())))
                Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString()));
            if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString())))
                Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString()));

            var physicalPath_1 = Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString());
            var newFileName_0 = @"OF_" + codeNo.ToString() + "_" + nvc["year"].ToString() + "_" + Path.GetFileName(nvc["rand"].ToString()) + ".txt";
            var fullPath_0 = Path.Combine(physicalPath_1, newFileName_0);
            var fileToBrowser = @"pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString() + "/" + newFileName_0;

            //Write the file to Server.
            File.WriteAllText(fullPath_0, content);

            json = "{\"status\":\"success\", \"filePath\":\"" + fileToBrowser + "\",\"Confmsg\":\"" + msgInfo + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }

    private void PrintBillV2()
    {
        try
        {
            string content = string.Empty;
            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                content = sr.ReadToEnd();
            }
            // Backslashes are doubled as in the other save handlers, so the stored text differs
            // from the body wherever a backslash appeared.
            content = content.Replace("\\", "\\\\");

            // Files go to a fixed JsonFiles folder rather than the per-year tree. The name
            // PrintEW_<codeNo>.txt holds one file per client, replaced on each call.
            var physicalPath_1 = Server.MapPath("~/BrineVik/JsonFiles");
            var newFileName_0 = @"PrintEW_" + codeNo.ToString() + ".txt";
            var fileToBrowser = @"BrineVik/JsonFiles/" + newFileName_0;

            if (!Directory.Exists(physicalPath_1))
                Directory.CreateDirectory(physicalPath_1);

            var fullPath_0 = Path.Combine(physicalPath_1, newFileName_0);

            //Write the file to Server.
            File.WriteAllText(fullPath_0, content);

            json = "{\"status\":\"success\", \"filePath\":\"" + fileToBrowser + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Produces a report through EWayBillSystem.EWInfo.GetReport for a supply type, an invoice-id
    /// filter and a date range, and returns it as JSON. The dates are normalized to dd/MM/yyyy
    /// before the call.
    /// </summary>
    private void PrintList()
    {
        try
        {
            // Each input is tried against all six patterns using invariant month names. Whichever
            // pattern matches, the value is re-emitted as two-digit day, two-digit month and
            // four-digit year separated by slashes.
            string[] formats = { "d/M/yyyy", "d-M-yyyy", "d-MMM-yy", "dd-MMM-yyyy", "d-MMMM-yyyy", "dd/MM/yyyy" };
            DateTime iDate;
            // The TryParseExact result is not checked. A missing or unmatched date leaves
            // default(DateTime), which formats as 01/01/0001 and is sent on as the range bound.
            DateTime.TryParseExact(nvc["fromDate"], formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out iDate);
            var fromDate = iDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

            DateTime oDate;
            DateTime.TryParseExact(nvc["toDate"], formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out oDate);
            var toDate = oDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            int year = Int32.Parse(nvc["year"]);
            // A missing supply_type or invidflt makes ToString throw inside the try, giving a
            // failed reply.
            string supply_type = nvc["supply_type"].ToString();
            string invidflt = nvc["invidflt"].ToString();

            string connGstStr = new Function().GetDatabaseString(DB.ID, year);
            // EWInfo receives the year's connection string, the client code and the year. Its
            // DataSet is serialized as returned, table names included.
            var ew = new EWayBillSystem.EWInfo(connGstStr, codeNo, year);
            DataSet ds = ew.GetReport(supply_type, invidflt, fromDate, toDate);

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Include;

            json = JsonConvert.SerializeObject(ds, settings);
            json = "{ \"status\":\"success\",\"codeNo\":\"" + codeNo + "\", \"data\":" + json + " }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Records an e-way bill number and date on an invoice row in the period's invoice table. It
    /// sets inv_status to 'EA' and nulls the cancel reason, cancel date and remark, so any earlier
    /// cancellation details on that row are wiped.
    /// </summary>
    private void EwayInvoiceno()
    {
        string period = nvc["period"];
        string ctin = nvc["ctin"];
        string invoiceId = nvc["invid"];
        // All spaces are removed, so "1234 5678 9012" becomes "123456789012". This line runs
        // before the try, so a missing billno throws without a JSON reply.
        string ewayBillNo = nvc["billno"].ToString().Replace(" ", "");//for remove blank space
        string billDate = nvc["billDate"];

        DataSet ds = new DataSet();
        // Parsed before the try, like the billno above. A bad year escapes without a JSON reply.
        int year = Int32.Parse(nvc["year"]);
        try
        {
            string connGstStr = new Function().GetDatabaseString(21, year);
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                conn.Open();
                // The period passes CheckPeriod before being spliced into the table name. The row
                // must match codeno, invid and ctin together. When nothing matches, the update
                // changes no rows and the reply is still success, because the affected count is
                // not read.
                string query = @"Update tbl_gst_Invoice_" + CheckPeriod(period) + @" set 
                                    Ew_billno=@billno, Ew_billDate=@billDate,inv_status='EA', Ew_ClReason=NULL,Ew_billClDate=NULL,Ew_Remark=NULL 
                                Where codeno=@codeno
                                and invid=@invid
                                and ctin=@ctin";

                SqlCommand cmd = new SqlCommand(query, conn);
                cmd.Parameters.AddWithValue("@billno", ewayBillNo);
                // A null parameter value would leave the parameter unsent and the command would
                // fail. Substituting "" instead makes the WHERE clause match nothing.
                cmd.Parameters.AddWithValue("@billDate", billDate ?? "");
                cmd.Parameters.AddWithValue("@codeno", codeNo ?? "");
                cmd.Parameters.AddWithValue("@invid", invoiceId ?? "");
                cmd.Parameters.AddWithValue("@ctin", ctin ?? "");
                cmd.ExecuteNonQuery();
                conn.Close();

                json = "{\"status\":\"success\"}";
            }
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";

        }

        writeToEnd(json);
    }

    /// <summary>
    /// Marks an invoice's e-way bill as cancelled: inv_status 'EC', and Ew_billClDate set to the
    /// server's current date in SQL Server style 103 (dd/mm/yyyy). The row must also carry the
    /// given Ew_billno, so a row holding a different bill number is left untouched.
    /// </summary>
    private void EwaycancelDate()
    {
        string period = nvc["period"];
        string ctin = nvc["ctin"];
        string invoiceId = nvc["invid"];
        // Read before the try. A missing billno throws here without a JSON reply, and it is not
        // replaced by "" the way the other values are.
        string ewayBillNo = nvc["billno"].ToString();

        int year = Int32.Parse(nvc["year"]);
        try
        {
            string connGstStr = new Function().GetDatabaseString(21, year);
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                conn.Open();
                string query = @"Update tbl_gst_Invoice_" + CheckPeriod(period) + @" set inv_status='EC', Ew_billClDate=convert(varchar(10),getDate(),103)
                                Where codeno=@codeno
                                and invid=@invid
                                and Ew_billno=@billno
                                and ctin=@ctin";

                SqlCommand cmd = new SqlCommand(query, conn);
                cmd.Parameters.AddWithValue("@codeno", codeNo ?? "");
                cmd.Parameters.AddWithValue("@invid", invoiceId ?? "");
                cmd.Parameters.AddWithValue("@billno", ewayBillNo);
                cmd.Parameters.AddWithValue("@ctin", ctin ?? "");
                cmd.ExecuteNonQuery();
                conn.Close();

                json = "{\"status\":\"success\"}";
            }
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";

        }

        writeToEnd(json);
    }

    /// <summary>
    /// Extends validity from a JSON body with period, ewayBillNo, invid, validUpto and id. One
    /// batch updates the invoice's Ew_validUpto and the matching tbl_Eway_VehicleChange row's
    /// vehUpdDate and validUpto to the same value. The reply echoes the new validity, reformatted.
    /// </summary>
    private void updExtendValidity()
    {
        try
        {
            var text = string.Empty;
            using (var reader = new StreamReader(Request.InputStream))
                text = reader.ReadToEnd();

            // A body that is not a JSON object fails the cast. Any property below that is absent
            // makes Property return null and .Value throw. Both cases are reported as failed.
            var jsonObject = (JObject)JsonConvert.DeserializeObject(text);

            string period = jsonObject.Property("period").Value.ToString();

            // SET DATEFORMAT DMY makes SQL Server read the string dates in this batch as
            // day-month-year. A value whose first two parts are 03 and 04 is read as day 3 of
            // month 4.
            string query = "SET DATEFORMAT DMY;";
            // The digits-only period is left-padded to two characters, so "4" becomes table
            // tbl_gst_Invoice_04 while "12" stays tbl_gst_Invoice_12.
            query += " UPDATE [dbo].[tbl_gst_Invoice_" + CheckPeriod(period).PadLeft(2, '0') + @"] SET Ew_validUpto=@validUpto WHERE";
            query += " codeno=@codeno AND Ew_billno=@billno AND invid=@invoiceId;";
            query += " UPDATE tbl_Eway_VehicleChange SET vehUpdDate=@validUpto, validUpto=@validUpto WHERE";
            query += " codeno=@codeno AND invid=@invoiceId AND billno=@billno AND id=@id;";

            var connectionString = new Function().GetDatabaseString(DB.ID, Int32.Parse(nvc["year"]));
            using (SqlConnection sqlConnection = new SqlConnection(connectionString))
            {
                sqlConnection.Open();
                // All values, including @id, are sent as strings. Conversion to the column types
                // happens in SQL Server under the DMY setting above.
                new SqlCommand(query, sqlConnection)
                {
                    CommandType = CommandType.Text,
                    Parameters = {
                        new SqlParameter("@codeno", codeNo),
                        new SqlParameter("@billno", jsonObject.Property("ewayBillNo").Value.ToString()),
                        new SqlParameter("@invoiceId", jsonObject.Property("invid").Value.ToString()),
                        new SqlParameter("@validUpto", jsonObject.Property("validUpto").Value.ToString()),
                        new SqlParameter("@id", jsonObject.Property("id").Value.ToString())
                    }
                }.ExecuteNonQuery();
                sqlConnection.Close();
            }

            // The validUpto echo is parsed with Convert.ToDateTime under the server's current
            // culture after both updates have run. If that parse fails, the reply says failed even
            // though the rows were already changed.
            json = "{ \"status\": \"success\", " +
                $"\"validUpto\":\"{ Convert.ToDateTime(jsonObject.Property("validUpto").Value.ToString()).ToString("dd-MMM-yyyy hh:mm:ss ttt")}\", " +
                $"\"data\": \"E-Way bill validity extended successfully.\" }}";
        }
        catch (Exception ex)
        {
            // The exception message is passed through GstComFun.SimplifyExceptionMessage before it
            // is embedded in the reply.
            json = $"{{ \"status\": \"failed\", \"data\": \"{ GstComFun.SimplifyExceptionMessage(ex.Message) }\" }}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Saves a vehicle-change update from a JSON body and copies its effect onto the invoice. The
    /// first statement sets vehUpdDate and validUpto on the tbl_Eway_VehicleChange row. The second
    /// joins that row to the invoice and copies validUpto, vehicle type, mode, vehicle number and
    /// transport document number and date. The order matters: the second statement reads the
    /// validUpto the first one just wrote. There is no try here, so any failure escapes the page
    /// instead of producing a JSON failure reply.
    /// </summary>
    private void vehUpdDateSave()
    {
        string query = "SET DATEFORMAT DMY;";
        query += " UPDATE tbl_Eway_VehicleChange SET vehUpdDate=@vehUpdDate, validUpto=@validUpto WHERE";
        query += " codeno=@codeno AND period=@period AND invid=@invid AND billno=@billno AND id=@Id;";

        var text = string.Empty;
        using (var reader = new StreamReader(Request.InputStream))
            text = reader.ReadToEnd();

        var jsonObject = (JObject)JsonConvert.DeserializeObject(text);

        string period = jsonObject.Property("period").Value.ToString();

        // Periods below 10 are rebuilt from their integer value, so "4" or "04" both become "04";
        // "11" is left as sent. A non-numeric period throws FormatException.
        if (Convert.ToInt32(period) < 10) period = "0" + Convert.ToInt32(period);

        // The padded period is spliced directly into the invoice table name. The join keys are
        // bill number, invid and codeno, plus the vehicle-change Id.
        query += "UPDATE a SET a.Ew_validUpto=b.validUpto,a.Ew_VehicleType=b.Ew_VehicleType,a.Ew_Mode=b.Mode,Ew_VehicleNo=VehicleNo,Ew_TranporterDocNo=DocNo,Ew_TranporterDocDate=DocDate FROM tbl_gst_invoice_" + period + @" AS a
                            INNER JOIN
	                            tbl_Eway_VehicleChange AS b
                             ON a.Ew_billno=b.billno AND a.invid=b.invid AND a.codeno=b.codeno  AND b.Id=@Id
                             WHERE a.Ew_billno=@billno AND a.invid=@invid AND a.codeno=@codeno ";


        var connectionString = new Function().GetDatabaseString(DB.ID, Int32.Parse(nvc["year"]));
        using (SqlConnection sqlConnection = new SqlConnection(connectionString))
        {
            sqlConnection.Open();
            new SqlCommand(query, sqlConnection)
            {
                CommandType = CommandType.Text,
                Parameters = {
                    new SqlParameter("@codeno", codeNo),
                    new SqlParameter("@period", jsonObject.Property("period").Value.ToString()),
                    new SqlParameter("@invid", jsonObject.Property("invid").Value.ToString()),
                    new SqlParameter("@billno", jsonObject.Property("ewbno").Value.ToString()),
                    new SqlParameter("@Id", jsonObject.Property("id").Value.ToString()),
                    new SqlParameter("@vehUpdDate", jsonObject.Property("vehUpdDate").Value.ToString()),
                    new SqlParameter("@validUpto", jsonObject.Property("validUpto").Value.ToString())
                }
            }.ExecuteNonQuery();
            sqlConnection.Close();
        }

        // Success is reported whenever the batch runs without an exception, even if it matched no
        // rows.
        writeToEnd("{ \"status\": \"success\", \"data\": \"Vehicle updated successfully.\" }");
    }

    /// <summary>
    /// Fetches one invoice through InvoiceHandler.GetEWayBill, whose DataSet carries tables named
    /// "Invoice" and "InvoiceItem". For InvoiceSingleDtl it returns JSON with both tables. The
    /// _main and _item variants drop the other table and return flat text instead.
    /// </summary>
    private void InvoiceSingleDtl()
    {
        DataSet ds = new DataSet();
        int year = Int32.Parse(nvc["year"]);
        string period = nvc["period"];
        string ctin = nvc["ctin"];
        string invid = nvc["invid"];
        try
        {
            InvoiceHandler iObj = new InvoiceHandler();
            // Period and invid are parsed inside the try, so bad values give a failed JSON reply.
            // That error reply stays JSON even for the flat-text variants.
            DataSet dsInobj = iObj.GetEWayBill(codeNo, year, Int32.Parse(nvc["period"]), Int32.Parse(nvc["invid"]));

            // DataTableCollection.Remove(string) throws ArgumentException if the named table is
            // absent, which is caught as failed. After one removal the remaining table sits at
            // index 0.
            if (_ActionType == "InvoiceSingleDtl_main")
                dsInobj.Tables.Remove("InvoiceItem");
            if (_ActionType == "InvoiceSingleDtl_item")
                dsInobj.Tables.Remove("Invoice");

            if (_ActionType == "InvoiceSingleDtl_main" || _ActionType == "InvoiceSingleDtl_item")
            {
                string colTitle = "";
                string colValue = "";

                // Column names are joined with commas to form the header part.
                for (int i = 0; i < dsInobj.Tables[0].Columns.Count; i++)
                {
                    if (i == 0)
                        colTitle = dsInobj.Tables[0].Columns[i].ColumnName;
                    else
                        colTitle = colTitle + "," + dsInobj.Tables[0].Columns[i].ColumnName;
                }

                // Rows are joined with ^ and the cells within a row with ~, then appended after a
                // backtick. Columns a,b with rows (1,2) and (3,4) give "a,b`1~2^3~4". An empty
                // table gives "a,b`". Cell text is not escaped, and there is no status wrapper
                // around this reply.
                for (int i = 0; i < dsInobj.Tables[0].Rows.Count; i++)
                {
                    if (i > 0)
                        colValue = colValue + "^";

                    for (int j = 0; j < dsInobj.Tables[0].Columns.Count; j++)
                    {
                        if (j == 0)
                            colValue = colValue + dsInobj.Tables[0].Rows[i][dsInobj.Tables[0].Columns[j].ColumnName].ToString();
                        else
                            colValue = colValue + "~" + dsInobj.Tables[0].Rows[i][dsInobj.Tables[0].Columns[j].ColumnName].ToString();
                    }
                }
                json = colTitle + "`" + colValue;
            }
            else
            {
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;

                json = JsonConvert.SerializeObject(dsInobj, settings);
                json = "{\"status\":\"success\",\"codeNo\":\"" + codeNo + "\", \"data\":" + json + "}";
            }
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Applies one set of transport details to many invoices. The body is a DataSet in JSON: row 0
    /// of the first table holds sub type, transporter id and name, mode, distance, vehicle number
    /// and vehicle type. Each row of the second table names an invoice by invid and ctin. Every
    /// listed invoice gets an UPDATE with the same values, matched on codeno, supply_type, invid
    /// and ctin.
    /// </summary>
    private void saveInvoiceDtl()
    {
        DataSet ds = new DataSet();
        // Parsed before the try, so a bad year escapes without a JSON reply.
        int year = Int32.Parse(nvc["year"]);

        try
        {
            string content = string.Empty;
            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                content = sr.ReadToEnd();
            }
            // Backslashes are doubled before parsing, as in the other body readers.
            content = content.Replace("\\", "\\\\");

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Ignore;

            DataSet dsNew = JsonConvert.DeserializeObject<DataSet>(content);
            string query = "";

            string connGstStr = new Function().GetDatabaseString(DB.ID, year);
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                conn.Open();

                // Each UPDATE runs on its own with no enclosing transaction, so a failure partway
                // through leaves earlier invoices updated. An empty second table runs nothing and
                // still reports success. An empty first table fails at Rows[0] only once the loop
                // runs.
                for (int i = 0; i < dsNew.Tables[1].Rows.Count; i++)
                {
                    // CheckPeriod runs on each pass, so a non-digit period fails on the first row
                    // before any update.
                    query = @"Update tbl_gst_Invoice_" + CheckPeriod(nvc["period"]) + @" set Ew_SubType=@Ew_SubType
                                        ,Ew_TransporterId=@Ew_TransporterId
                                        ,Ew_TransporterName=@Ew_TransporterName
                                        ,Ew_Mode=@Ew_Mode
                                        ,Ew_AppDistance=@Ew_AppDistance
                                        ,Ew_VehicleNo=@Ew_VehicleNo
                                        ,Ew_VehicleType=@Ew_VehicleType
                                Where codeno=@codeno
                                and supply_type=@supply_type
                                and invid=@invid
                                and ctin=@ctin";

                    SqlCommand cm = new SqlCommand(query, conn);
                    cm.Parameters.AddWithValue("@Ew_SubType", dsNew.Tables[0].Rows[0]["Ew_SubType"].ToString());
                    cm.Parameters.AddWithValue("@Ew_TransporterId", dsNew.Tables[0].Rows[0]["Ew_TransporterId"].ToString());
                    cm.Parameters.AddWithValue("@Ew_TransporterName", dsNew.Tables[0].Rows[0]["Ew_TransporterName"].ToString());
                    cm.Parameters.AddWithValue("@Ew_Mode", dsNew.Tables[0].Rows[0]["Ew_Mode"].ToString());
                    cm.Parameters.AddWithValue("@Ew_AppDistance", dsNew.Tables[0].Rows[0]["Ew_AppDistance"].ToString());
                    cm.Parameters.AddWithValue("@Ew_VehicleNo", dsNew.Tables[0].Rows[0]["Ew_VehicleNo"].ToString());
                    cm.Parameters.AddWithValue("@Ew_VehicleType", dsNew.Tables[0].Rows[0]["Ew_VehicleType"].ToString());
                    cm.Parameters.AddWithValue("@codeno", codeNo ?? "");
                    // supply_type is part of the match. An invoice saved under the other supply
                    // type is not touched.
                    cm.Parameters.AddWithValue("@supply_type", nvc["supply_type"] ?? "");
                    cm.Parameters.AddWithValue("@invid", dsNew.Tables[1].Rows[i]["invid"].ToString());
                    cm.Parameters.AddWithValue("@ctin", dsNew.Tables[1].Rows[i]["ctin"].ToString());
                    cm.ExecuteNonQuery();
                }

                conn.Close();
                json = "{\"status\":\"success\"}";
            }
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Cancels a batch of invoices. Row 0 of the body's first table supplies the cancel reason and
    /// remark, and each row of the second table names an invoice by invid and ctin. Every listed
    /// row gets Ew_ClReason, Ew_Remark and inv_status 'EC'. Then the invoice list is saved to
    /// OF_can&lt;codeNo&gt;_&lt;year&gt;.txt and its relative path is returned.
    /// </summary>
    private void saveInvoiceCancelDtl()
    {
        DataSet ds = new DataSet();
        int year = Int32.Parse(nvc["year"]);

        try
        {
            string content = string.Empty;
            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                content = sr.ReadToEnd();
            }
            content = content.Replace("\\", "\\\\");
            DataSet dsNew = JsonConvert.DeserializeObject<DataSet>(content);

            string connGstStr = new Function().GetDatabaseString(DB.ID, year);
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                conn.Open();
                // The updates run one by one on the same connection with no transaction. A failure
                // keeps the earlier cancellations and skips the file write.
                for (int i = 0; i < dsNew.Tables[1].Rows.Count; i++)
                {
                    string query = @"Update tbl_gst_Invoice_" + CheckPeriod(nvc["period"]) + @" 
                                        set Ew_ClReason=@Ew_ClReason
                                        ,inv_status='EC', Ew_Remark=@Ew_Remark
                                Where codeno=@codeno
                                and supply_type=@supply_type
                                and invid=@invid
                                and ctin=@ctin";

                    SqlCommand cm = new SqlCommand(query, conn);
                    cm.Parameters.AddWithValue("@Ew_ClReason", dsNew.Tables[0].Rows[0]["Ew_ClReason"].ToString());
                    cm.Parameters.AddWithValue("@Ew_Remark", dsNew.Tables[0].Rows[0]["Ew_Remark"].ToString());
                    cm.Parameters.AddWithValue("@codeno", codeNo ?? "");
                    cm.Parameters.AddWithValue("@supply_type", nvc["supply_type"] ?? "");
                    cm.Parameters.AddWithValue("@invid", dsNew.Tables[1].Rows[i]["invid"].ToString());
                    cm.Parameters.AddWithValue("@ctin", dsNew.Tables[1].Rows[i]["ctin"].ToString());
                    cm.ExecuteNonQuery();
                }
                conn.Close();

                if (!Directory.Exists(Server.MapPath("~/pdata")))
                    Directory.CreateDirectory(Server.MapPath("~/pdata"));
                if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
                    Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));
                if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString())))
                    Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString()));
                if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString())))
                    Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString()));

                var physicalPath_1 = Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString());
                // The file name has no random part, so each cancel for the same client and year
                // replaces the previous file. Update_EWB_Transporter writes the same name into the
                // same folder, so whichever runs later leaves its content there.
                var newFileName_0 = @"OF_can" + codeNo.ToString() + "_" + nvc["year"].ToString() + ".txt";
                var fullPath_0 = Path.Combine(physicalPath_1, newFileName_0);
                var fileToBrowser = @"pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString() + "/" + newFileName_0;

                // Clear removes the rows but keeps the columns. The saved JSON therefore has the
                // first table as an empty array beside the invoice list, for example
                // {"T0":[],"T1":[{"invid":...,"ctin":...}]}.
                dsNew.Tables[0].Clear();
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;

                json = JsonConvert.SerializeObject(dsNew, settings);

                //Write the file to Server.
                File.WriteAllText(fullPath_0, json);

                json = "{\"status\":\"success\", \"filePath\":\"" + fileToBrowser + "\"}";
            }
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Appends one validation error row. On the first call the field still has no columns, so a new
    /// table named TBError with Invoice_No, Invoice_Date and Error_Msg replaces it. Later calls
    /// only add rows. Duplicate messages for the same invoice are kept as separate rows.
    /// </summary>
    private void inserterror(string InvoiceNo, string InDate, string Error_Msg)
    {
        if (tblError.Columns.Count <= 0)
        {
            tblError = new DataTable();
            tblError.TableName = "TBError";
            tblError.Columns.Add(new DataColumn("Invoice_No"));
            tblError.Columns.Add(new DataColumn("Invoice_Date"));
            tblError.Columns.Add(new DataColumn("Error_Msg"));
        }
        DataRow drError = tblError.NewRow();
        drError["Error_Msg"] = Error_Msg;
        drError["Invoice_No"] = InvoiceNo;
        drError["Invoice_Date"] = InDate;
        tblError.Rows.Add(drError);
    }

    /// <summary>
    /// Reads vehicle-change data for one bill through usp_Eway_VehicleChange with QryTyp "Select".
    /// The procedure must return three result sets, which become GridData, StateData and GroupData.
    /// With fewer sets, the rename of index 1 or 2 throws and is reported as failed.
    /// </summary>
    private void EWVehicleChangeGrid()
    {
        DataSet ds = new DataSet();
        string period = nvc["period"];
        string invoiceId = nvc["invid"];
        // EWBillno and Recordtype are read before the try. Either one missing throws without a
        // JSON reply.
        string ewayBillNo = nvc["EWBillno"].ToString();
        string recordtype = nvc["Recordtype"].ToString();

        int year = Int32.Parse(nvc["year"]);

        try
        {
            string connGstStr = new Function().GetDatabaseString(DB.ID, year);
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                //// Vehicle Data..
                SqlCommand cm = new SqlCommand("usp_Eway_VehicleChange", conn);
                cm.CommandType = CommandType.StoredProcedure;
                cm.Parameters.AddWithValue("@QryTyp", "Select");
                cm.Parameters.AddWithValue("@codeno", codeNo);
                cm.Parameters.AddWithValue("@invid", invoiceId);
                cm.Parameters.AddWithValue("@period", period);
                cm.Parameters.AddWithValue("@billno", ewayBillNo);
                cm.Parameters.AddWithValue("@Recordtype", recordtype);

                var da = new dataConnSQLGST();
                da.Fill(cm, ds);
                ds.Tables[0].TableName = "GridData";
                ds.Tables[1].TableName = "StateData";
                ds.Tables[2].TableName = "GroupData";

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;

                json = JsonConvert.SerializeObject(ds, settings);
                json = "{\"status\":\"success\",\"codeNo\":\"" + codeNo + "\", \"data\":" + json + "}";
            }
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Inserts one vehicle change through usp_Eway_VehicleChange with QryTyp "Insert". Period,
    /// invid and bill number come from the query parameters. Mode, vehicle, place, state, reason,
    /// transport document, remaining distance, record type, vehicle type and remark come from row 0
    /// of the body DataSet's first table. The command is executed by dataConnSQLGST.ExecuteNonQuery
    /// with DB.ID and the year.
    /// </summary>
    private void EWVehicleChangeSave()
    {
        DataSet ds = new DataSet();
        string period = nvc["period"];
        string invoiceId = nvc["invid"];
        string ewayBillNo = nvc["EWBillno"].ToString();
        int year = Int32.Parse(nvc["year"]);

        try
        {
            string content = string.Empty;
            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                content = sr.ReadToEnd();
            }
            // Backslashes are doubled before parsing, as elsewhere. The parsed first table must
            // have all eleven columns read below, or the lookup throws and is reported as failed.
            content = content.Replace("\\", "\\\\");
            DataSet dsNew = JsonConvert.DeserializeObject<DataSet>(content);

            string connGstStr = new Function().GetDatabaseString(DB.ID, year);
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                conn.Open();

                //// Vehicle Data..
                SqlCommand cm = new SqlCommand("usp_Eway_VehicleChange", conn);
                cm.CommandType = CommandType.StoredProcedure;
                cm.Parameters.AddWithValue("@QryTyp", "Insert");
                cm.Parameters.AddWithValue("@codeno", codeNo);
                cm.Parameters.AddWithValue("@invid", invoiceId);
                cm.Parameters.AddWithValue("@period", period);
                cm.Parameters.AddWithValue("@billno ", ewayBillNo);
                cm.Parameters.AddWithValue("@Mode", dsNew.Tables[0].Rows[0]["Mode"].ToString());
                cm.Parameters.AddWithValue("@VehicleNo", dsNew.Tables[0].Rows[0]["VehicleNo"].ToString());
                cm.Parameters.AddWithValue("@Place", dsNew.Tables[0].Rows[0]["Place"].ToString());
                cm.Parameters.AddWithValue("@State", dsNew.Tables[0].Rows[0]["State"].ToString());
                cm.Parameters.AddWithValue("@Reason", dsNew.Tables[0].Rows[0]["Reason"].ToString());
                cm.Parameters.AddWithValue("@DocNo", dsNew.Tables[0].Rows[0]["DocNo"].ToString());
                cm.Parameters.AddWithValue("@DocDate", dsNew.Tables[0].Rows[0]["DocDate"].ToString());
                cm.Parameters.AddWithValue("@Remaindistince", dsNew.Tables[0].Rows[0]["Remaindistince"].ToString());
                cm.Parameters.AddWithValue("@Recordtype", dsNew.Tables[0].Rows[0]["Recordtype"].ToString());
                cm.Parameters.AddWithValue("@Ew_VehicleType", dsNew.Tables[0].Rows[0]["VehicleType"].ToString());
                cm.Parameters.AddWithValue("@remark", dsNew.Tables[0].Rows[0]["remark"].ToString());


                var da = new dataConnSQLGST();
                da.ExecuteNonQuery(DB.ID, year, cm);

                conn.Close();
                json = "{\"status\":\"success\"}";
            }
        }
        catch (Exception ex)
        {
            // This failure reply puts the message under "msg" rather than "data", so callers must
            // read that key.
            json = "{\"status\":\"failed\", \"msg\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Updates the transporter on several e-way bills at once. The body is
    /// {"data":[{"billno":..,"id":..,"ctin":..},...]}, and each entry becomes one &lt;HD/&gt;
    /// element. The elements go to usp_Eway_InvoiceInfo with QryTyp "Update_EWB_Transporter"
    /// together with transporter id, name and Option from the query. The returned table, renamed
    /// DataIn, is saved to the OF_can file and also returned inline as api_info.
    /// </summary>
    private void Update_EWB_Transporter()
    {
        DataSet ds = new DataSet();
        int year = Int32.Parse(nvc["year"]);

        try
        {
            json = string.Empty;
            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                json = sr.ReadToEnd();
            }
            string invoiceinfo = string.Empty;
            var text = json;
            var jsonObject = (JObject)JsonConvert.DeserializeObject(text);
            // "data" must be a JSON array of objects, and each object must have billno, id and
            // ctin. A missing property throws on .Value and is reported as failed.
            JArray ab = (JArray)jsonObject.Property("data").Value;

            string tmpEwbillno, tmpEwbillno_id, tmpctin;
            foreach (JObject item in ab)
            {
                tmpEwbillno = item.Property("billno").Value.ToString();
                tmpEwbillno_id = item.Property("id").Value.ToString();
                tmpctin = item.Property("ctin").Value.ToString();

                // Entry billno 111, id 5, ctin X yields <HD Billno="111" Id="5" ctin="X" />.
                // Entries are concatenated with no root element, and an empty array sends an empty
                // string.
                invoiceinfo = invoiceinfo + (@"<HD Billno=""" + tmpEwbillno + @"""" + @" Id=""" + tmpEwbillno_id + @"""" + @" ctin=""" + tmpctin + @"""" + @" />");
            }

            string connGstStr = new Function().GetDatabaseString(DB.ID, year);
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                conn.Open();
                SqlCommand cm = new SqlCommand("usp_Eway_InvoiceInfo", conn);
                cm.CommandType = CommandType.StoredProcedure;
                cm.Parameters.AddWithValue("@QryTyp", "Update_EWB_Transporter");
                cm.Parameters.AddWithValue("@codeNo", codeNo);
                cm.Parameters.AddWithValue("@period", nvc["period"]);
                cm.Parameters.AddWithValue("@supplytype", nvc["supply_type"]);
                cm.Parameters.AddWithValue("@Ew_TransporterId", nvc["Transid"]);
                cm.Parameters.AddWithValue("@Ew_TransporterName", nvc["TransporterName"]);
                cm.Parameters.AddWithValue("@Option", nvc["Option"]);
                cm.Parameters.AddWithValue("@GetData", invoiceinfo);
                var da = new dataConnSQLGST();
                da.Fill(cm, ds);
                ds.Tables[0].TableName = "DataIn";

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;

                json = JsonConvert.SerializeObject(ds, settings);
                conn.Close();

                if (!Directory.Exists(Server.MapPath("~/pdata")))
                    Directory.CreateDirectory(Server.MapPath("~/pdata"));
                if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
                    Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));
                if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString())))
                    Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString()));
                if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString())))
                    Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString()));

                var physicalPath_1 = Server.MapPath("~/pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString());
                var newFileName_0 = @"OF_can" + codeNo.ToString() + "_" + nvc["year"].ToString() + ".txt";
                var fullPath_0 = Path.Combine(physicalPath_1, newFileName_0);
                var fileToBrowser = @"pdata/BrineVik/" + nvc["year"].ToString() + "/" + codeNo.ToString() + "/" + newFileName_0;

                //Write the file to Server.
                File.WriteAllText(fullPath_0, json);

                // api_info holds the same serialized DataSet that was written to the file, placed
                // unquoted so the client receives it as an object.
                json = "{\"status\":\"success\", \"filePath\":\"" + fileToBrowser + "\", \"api_info\": " + json + "}";
            }
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Loads the transporter enrolment record and a state list through usp_Eway_EnrollmentTranInfo
    /// with QryTyp "Select". It connects with sSoftwares.SOFTWARE_ID_PRO_QSYS and 0 rather than the
    /// year's database, so the result does not depend on year. Two result sets are expected, named
    /// GridData and StateData.
    /// </summary>
    private void GETEnrolmentTransporter()
    {
        DataSet ds = new DataSet();
        try
        {
            string connGstStr = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                SqlCommand cm = new SqlCommand("usp_Eway_EnrollmentTranInfo", conn);
                cm.CommandType = CommandType.StoredProcedure;
                cm.Parameters.AddWithValue("@Qrytype", "Select");
                cm.Parameters.AddWithValue("@codeno", codeNo);
                var da = new dataConnSQLGST();
                da.Fill(cm, ds);
                ds.Tables[0].TableName = "GridData";
                ds.Tables[1].TableName = "StateData";

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;

                json = JsonConvert.SerializeObject(ds, settings);
                json = "{\"status\":\"success\",\"codeNo\":\"" + codeNo + "\", \"data\":" + json + "}";
            }
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Saves the transporter enrolment form through usp_Eway_EnrollmentTranInfo with QryTyp
    /// "Update". Every property read below must exist in the body JSON: one missing property throws
    /// on .Value, nothing is saved, and the reply is failed with the message under "msg".
    /// </summary>
    private void UpdateEnrolmentTransporter()
    {
        var text = string.Empty;
        try
        {

            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                text = sr.ReadToEnd();
            }
            // Backslashes are doubled before parsing, so values such as file paths in the form
            // come back with single backslashes.
            text = text.Replace("\\", "\\\\");
            var jsonObject = (JObject)JsonConvert.DeserializeObject(text);
            var ConnStr = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            using (var conn = new SqlConnection(ConnStr))
            {

                conn.Open();
                SqlCommand cm = new SqlCommand("usp_Eway_EnrollmentTranInfo", conn);
                cm.CommandType = CommandType.StoredProcedure;
                cm.Parameters.AddWithValue("@Qrytype", "Update");
                cm.Parameters.AddWithValue("@codeNo", codeNo);
                cm.Parameters.AddWithValue("@statecode", jsonObject.Property("statecode").Value.ToString());
                cm.Parameters.AddWithValue("@LegalName", jsonObject.Property("LegalName").Value.ToString());
                cm.Parameters.AddWithValue("@TradeName", jsonObject.Property("TradeName").Value.ToString());
                cm.Parameters.AddWithValue("@PanNo", jsonObject.Property("PanNo").Value.ToString());
                cm.Parameters.AddWithValue("@BusinessNature_0 ", jsonObject.Property("BusinessNature_0").Value.ToString());
                cm.Parameters.AddWithValue("@BusinessNature_1 ", jsonObject.Property("BusinessNature_1").Value.ToString());
                cm.Parameters.AddWithValue("@BusinessNature_2 ", jsonObject.Property("BusinessNature_2").Value.ToString());
                cm.Parameters.AddWithValue("@BusinessNature_3 ", jsonObject.Property("BusinessNature_3").Value.ToString());
                cm.Parameters.AddWithValue("@Constitution", jsonObject.Property("Constitution").Value.ToString());
                cm.Parameters.AddWithValue("@PPBBuildingno", jsonObject.Property("PPBBuildingno").Value.ToString());
                cm.Parameters.AddWithValue("@PPBFloorno", jsonObject.Property("PPBFloorno").Value.ToString());
                cm.Parameters.AddWithValue("@PPBPremisesBuild", jsonObject.Property("PPBPremisesBuild").Value.ToString());
                cm.Parameters.AddWithValue("@PPBRoad_Street", jsonObject.Property("PPBRoad_Street").Value.ToString());
                cm.Parameters.AddWithValue("@PPBCityTownVill", jsonObject.Property("PPBCityTownVill").Value.ToString());
                cm.Parameters.AddWithValue("@PPBTaluk", jsonObject.Property("PPBTaluk").Value.ToString());
                cm.Parameters.AddWithValue("@PPBDistrict", jsonObject.Property("PPBDistrict").Value.ToString());
                cm.Parameters.AddWithValue("@PPBState", jsonObject.Property("PPBState").Value.ToString());
                cm.Parameters.AddWithValue("@PPBPincode", jsonObject.Property("PPBPincode").Value.ToString());
                cm.Parameters.AddWithValue("@PPBLatitude", jsonObject.Property("PPBLatitude").Value.ToString());
                cm.Parameters.AddWithValue("@PPBLongitude", jsonObject.Property("PPBLongitude").Value.ToString());
                cm.Parameters.AddWithValue("@PPBOfficeEmailID", jsonObject.Property("PPBOfficeEmailID").Value.ToString());
                cm.Parameters.AddWithValue("@PPBSTDOfficeTele", jsonObject.Property("PPBSTDOfficeTele").Value.ToString());
                cm.Parameters.AddWithValue("@PPBOfficeTelephone", jsonObject.Property("PPBOfficeTelephone").Value.ToString());
                cm.Parameters.AddWithValue("@PPBSTDOfficeFax", jsonObject.Property("PPBSTDOfficeFax").Value.ToString());
                cm.Parameters.AddWithValue("@PPBOfficeFax", jsonObject.Property("PPBOfficeFax").Value.ToString());
                cm.Parameters.AddWithValue("@NatureOfPremises", jsonObject.Property("NatureOfPremises").Value.ToString());
                cm.Parameters.AddWithValue("@NameProp_MainPerson", jsonObject.Property("NameProp_MainPerson").Value.ToString());
                cm.Parameters.AddWithValue("@MobileProp_MainPerson", jsonObject.Property("MobileProp_MainPerson").Value.ToString());
                cm.Parameters.AddWithValue("@AddressProof ", jsonObject.Property("AddressProof").Value.ToString());
                cm.Parameters.AddWithValue("@IDProof ", jsonObject.Property("IDProof").Value.ToString());
                cm.Parameters.AddWithValue("@Userid ", jsonObject.Property("Userid").Value.ToString());
                cm.Parameters.AddWithValue("@passwor ", jsonObject.Property("passwor").Value.ToString());
                cm.Parameters.AddWithValue("@Verification ", jsonObject.Property("Verification").Value.ToString());
                var da = new dataConnSQLGST();
                // Executed through dataConnSQLGST with the same id and 0 that chose the connection
                // string above.
                da.ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, cm);
                json = "{\"status\":\"success\"}";
            }
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"msg\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Receives multipart uploads in fields fuAddressProof and fuIDProof and saves them into a
    /// per-client folder under ~/.../JsonFiles. It returns the stored names,
    /// Adr_&lt;codeNo&gt;_&lt;name&gt; and IdP_&lt;codeNo&gt;_&lt;name&gt;, or an empty string for
    /// a field that was not sent.
    /// </summary>
    private void Enrolmentproof()
    {
        // With no files, the failure reply is sent and writeToEnd ends the request, so the save
        // logic below does not run.
        if (Request.Files.Count == 0)
        {
            json = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
            writeToEnd(json);
        }
        try
        {
            var basepath = HttpContext.Current.Server.MapPath("~/BrineVik/JsonFiles");
            if (!Directory.Exists(basepath))
                Directory.CreateDirectory(basepath);
            basepath = HttpContext.Current.Server.MapPath("~/BrineVik/JsonFiles/" + codeNo.ToString());
            if (!Directory.Exists(basepath))
                Directory.CreateDirectory(basepath);
            var Files = Request.Files;
            string filePath = "";
            string fDocAddP = "";
            string fDocIdP = "";
            if (Files["fuAddressProof"] != null && Files["fuAddressProof"].FileName != "")
            {
                // Only the text after the last backslash is kept, so a client-sent name like
                // C:\docs\a.pdf gives a.pdf. Path.GetFileName then drops any forward-slash path
                // part.
                string[] fName = Files["fuAddressProof"].FileName.ToString().Split('\\');
                fDocAddP = "Adr_" + codeNo.ToString() + "_" + Path.GetFileName(fName[fName.Length - 1].ToString());
                // The rejection check runs before saving. The address proof is saved before the ID
                // proof is checked, so a rejected ID file still leaves the address file on disk.
                if (IsScriptFile(fDocAddP))
                    throw new Exception("Invalid file type.");
                filePath = Path.Combine(basepath, fDocAddP);
                Files["fuAddressProof"].SaveAs(filePath);
            }
            // Same steps as the address proof, with prefix IdP_. A second upload with the same
            // original name replaces the earlier file.
            if (Files["fuIDProof"] != null && Files["fuIDProof"].FileName != "")
            {
                string[] fName = Files["fuIDProof"].FileName.ToString().Split('\\');
                fDocIdP = "IdP_" + codeNo.ToString() + "_" + Path.GetFileName(fName[fName.Length - 1].ToString());
                if (IsScriptFile(fDocIdP))
                    throw new Exception("Invalid file type.");
                filePath = Path.Combine(basepath, fDocIdP);
                Files["fuIDProof"].SaveAs(filePath);
            }

            json = "{ \"status\":\"success\", \"flnameA\":\"" + fDocAddP + "\", \"flnameI\":\"" + fDocIdP + "\"}";
        }
        catch (Exception ex)
        {
            // This failure reply embeds the full exception text, including stack details, under
            // "msg".
            json = "{ \"status\":\"failed\", \"msg\":\"" + ex + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Trailing dots and spaces are removed before the extension is taken, and it is lowercased.
    /// "a.JS." and "a.js " therefore both yield ".js". A name is rejected if
    /// GstComFun.IsServerScript flags it or if its extension is one of the eleven listed.
    /// IsServerScript receives the untrimmed name.
    /// </summary>
    private static bool IsScriptFile(string name)
    {
        string ext = Path.GetExtension(name.TrimEnd('.', ' ')).ToLowerInvariant();
        return GstComFun.IsServerScript(name) || Array.IndexOf(new[] { ".exe", ".dll", ".bat", ".cmd", ".ps1", ".htm", ".html", ".js", ".svg", ".xml", ".xsl" }, ext) >= 0;
    }

    private void Ew_validUptoList()
    {
        DataSet ds = new DataSet();
        string supply_type = nvc["supply_type"];
        string period = nvc["period"];
        // Parsed before the try, so a bad year escapes without a JSON reply.
        int year = Int32.Parse(nvc["year"]);
        try
        {

            string connGstStr = new Function().GetDatabaseString(DB.ID, year);
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                SqlCommand cm = new SqlCommand("usp_Eway_InvoiceInfo", conn);
                cm.CommandType = CommandType.StoredProcedure;
                cm.Parameters.AddWithValue("@QryTyp", "Ew_validUpto");
                cm.Parameters.AddWithValue("@codeno", codeNo);
                cm.Parameters.AddWithValue("@invidflt", nvc["day"]);
                cm.Parameters.AddWithValue("@period", year);
                cm.Parameters.AddWithValue("@supplytype", nvc["supply_type"]);
                var da = new dataConnSQLGST();
                da.Fill(cm, ds);
                ds.Tables[0].TableName = "Invoice";

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;
                json = JsonConvert.SerializeObject(ds, settings);
                json = "{\"status\":\"success\",\"codeNo\":\"" + codeNo + "\", \"data\":" + json + "}";
            }

        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Adds a multiple-vehicle group record through usp_eway_invoice_MultipleVehicles with QryTyp
    /// "INSERT". The body JSON must carry invid, period, ewbillno, mode, from and to place and
    /// state, quantity, unit, reason and remark. A missing one throws and is reported as failed.
    /// </summary>
    private void Ew_MultipleVehicles_ins()
    {
        try
        {
            var text = string.Empty;
            using (var reader = new StreamReader(Request.InputStream))
                text = reader.ReadToEnd();

            var jsonObject = (JObject)JsonConvert.DeserializeObject(text);
            var ConnStr = new Function().GetDatabaseString(DB.ID, Int32.Parse(nvc["year"]));
            using (var conn = new SqlConnection(ConnStr))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("usp_eway_invoice_MultipleVehicles", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@Qrytyp", "INSERT"));
                cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                cmd.Parameters.Add(new SqlParameter("@invid", jsonObject.Property("invid").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@period", jsonObject.Property("period").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@ewbillno", jsonObject.Property("ewbillno").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@mode", jsonObject.Property("mode").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@fromplace", jsonObject.Property("fromplace").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@toplace", jsonObject.Property("toplace").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@fromState", jsonObject.Property("fromState").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@toState", jsonObject.Property("toState").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@quantity", jsonObject.Property("quantity").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@unit", jsonObject.Property("unit").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@reason", jsonObject.Property("reason").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@remark", jsonObject.Property("remark").Value.ToString()));
                var da = new dataConnSQLGST();
                // The command is executed by dataConnSQLGST with DB.ID and the year, the same pair
                // that produced the connection string.
                da.ExecuteNonQuery(DB.ID, Int32.Parse(nvc["year"]), cmd);
            }
            json = "{ \"status\": \"success\", \"data\": \"E-Way bill validity extended successfully.\" }";
        }
        catch (Exception ex)
        {
            json = $"{{ \"status\": \"failed\", \"data\": \"{ GstComFun.SimplifyExceptionMessage(ex.Message) }\" }}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Reads the vehicle groups for one invoice and bill through usp_eway_invoice_MultipleVehicles
    /// with QryTyp "INVGROUP". Two result sets are expected, named GroupData and StateData.
    /// Parameters come from the query, and missing ones are sent as null values.
    /// </summary>
    private void Ew_MultipleVehicles_INVGROUP()
    {
        DataSet ds = new DataSet();
        try
        {
            string connGstStr = new Function().GetDatabaseString(DB.ID, Int32.Parse(nvc["year"]));
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                SqlCommand cm = new SqlCommand("usp_eway_invoice_MultipleVehicles", conn);
                cm.CommandType = CommandType.StoredProcedure;
                cm.Parameters.Add(new SqlParameter("@Qrytyp", "INVGROUP"));
                cm.Parameters.Add(new SqlParameter("@codeno", codeNo));
                cm.Parameters.Add(new SqlParameter("@invid", nvc["invid"]));
                cm.Parameters.Add(new SqlParameter("@period", nvc["period"]));
                cm.Parameters.Add(new SqlParameter("@ewbillno", nvc["EWBillno"]));
                var da = new dataConnSQLGST();
                da.Fill(cm, ds);
                ds.Tables[0].TableName = "GroupData";
                ds.Tables[1].TableName = "StateData";
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;
                json = JsonConvert.SerializeObject(ds, settings);
                json = "{\"status\":\"success\",\"codeNo\":\"" + codeNo + "\", \"data\":" + json + "}";
            }
        }
        catch (Exception ex)
        {
            json = $"{{ \"status\": \"failed\", \"data\": \"{ GstComFun.SimplifyExceptionMessage(ex.Message) }\" }}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Reads one group and its vehicles by GroupId through usp_eway_invoice_MultipleVehicles with
    /// QryTyp "GROUPID". Only the id is sent to the procedure; codeNo appears in the reply but not
    /// in the query. Two result sets are expected, named GroupInfo and Vehicle.
    /// </summary>
    private void EWGroupByGroupId()
    {
        try
        {
            DataSet ds = new DataSet();
            string connGstStr = new Function().GetDatabaseString(DB.ID, Int32.Parse(nvc["year"]));
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                SqlCommand cm = new SqlCommand("usp_eway_invoice_MultipleVehicles", conn);
                cm.CommandType = CommandType.StoredProcedure;
                cm.Parameters.Add(new SqlParameter("@Qrytyp", "GROUPID"));
                cm.Parameters.Add(new SqlParameter("@Id", nvc["GroupId"]));
                var da = new dataConnSQLGST();
                da.Fill(cm, ds);
                ds.Tables[0].TableName = "GroupInfo";
                ds.Tables[1].TableName = "Vehicle";
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;
                json = JsonConvert.SerializeObject(ds, settings);
                json = "{\"status\":\"success\",\"codeNo\":\"" + codeNo + "\", \"data\":" + json + "}";
            }
        }
        catch (Exception ex)
        {
            json = $"{{ \"status\": \"failed\", \"data\": \"{ GstComFun.SimplifyExceptionMessage(ex.Message) }\" }}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// Records a vehicle change that belongs to a multiple-vehicle group through
    /// usp_Eway_VehicleChange with QryTyp "FromMultipleVechileInsert". Besides the usual vehicle
    /// fields, the body carries GroupNo, GroupId, quantity, unit and OldId. Every property is
    /// required, and a missing one is reported as failed.
    /// </summary>
    private void Ew_MultipleVehicles_Vechile()
    {
        try
        {
            var text = string.Empty;
            using (var reader = new StreamReader(Request.InputStream))
                text = reader.ReadToEnd();

            var jsonObject = (JObject)JsonConvert.DeserializeObject(text);
            var ConnStr = new Function().GetDatabaseString(DB.ID, Int32.Parse(nvc["year"]));
            using (var conn = new SqlConnection(ConnStr))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("usp_Eway_VehicleChange", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@Qrytyp", "FromMultipleVechileInsert"));
                cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                cmd.Parameters.Add(new SqlParameter("@invid", jsonObject.Property("invid").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@period", jsonObject.Property("period").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@billno", jsonObject.Property("billno").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@Mode", jsonObject.Property("Mode").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@VehicleNo", jsonObject.Property("VehicleNo").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@Place", jsonObject.Property("Place").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@State", jsonObject.Property("State").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@Reason", jsonObject.Property("Reason").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@DocNo", jsonObject.Property("DocNo").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@DocDate", jsonObject.Property("DocDate").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@Recordtype", jsonObject.Property("Recordtype").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@Ew_VehicleType", jsonObject.Property("Ew_VehicleType").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@GroupNo", jsonObject.Property("GroupNo").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@GroupId", jsonObject.Property("GroupId").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@quantity", jsonObject.Property("quantity").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@unit", jsonObject.Property("unit").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@remark", jsonObject.Property("remark").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@OldId", jsonObject.Property("OldId").Value.ToString()));
                var da = new dataConnSQLGST();
                da.ExecuteNonQuery(DB.ID, Int32.Parse(nvc["year"]), cmd);
            }
            json = "{ \"status\": \"success\", \"data\": \"E-Way bill validity extended successfully.\" }";
        }
        catch (Exception ex)
        {
            json =$"{{ \"status\": \"failed\", \"data\": \"{ GstComFun.SimplifyExceptionMessage(ex.Message) }\" }}";
        }
        writeToEnd(json);
    }
    private void EWBCV()
    {
        DataSet ds = new DataSet();
        int year = Int32.Parse(nvc["year"]);
        try
        {
            json = string.Empty;
            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                json = sr.ReadToEnd();
            }
            string invoiceinfo = string.Empty;
            var text = json;
            var jsonObject = (JObject)JsonConvert.DeserializeObject(text);
            JArray ab = (JArray)jsonObject.Property("data").Value;
            string tmpEwbillno, tmpEwbillno_id, tmpctin;
            foreach (JObject item in ab)
            {
                tmpEwbillno = item.Property("billno").Value.ToString();
                tmpEwbillno_id = item.Property("id").Value.ToString();
                tmpctin = item.Property("ctin").Value.ToString();

                // Entry billno 111, id 5, ctin X with period 4 yields <HD Billno="111" Id="5"
                // ctin="X"  period="4" />. This differs from Update_EWB_Transporter only by the
                // period attribute.
                invoiceinfo = invoiceinfo +
                    ("<HD Billno=\"" + tmpEwbillno + "\"" + " Id=\"" + tmpEwbillno_id + "\"" + " ctin=\"" + tmpctin + "\"" + "  period=\"" + nvc["period"] + "\" />");
            }

            string connGstStr = new Function().GetDatabaseString(DB.ID, year);
            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                conn.Open();
                SqlCommand cm = new SqlCommand("usp_Eway_VehicleChange", conn);
                cm.CommandType = CommandType.StoredProcedure;
                cm.Parameters.AddWithValue("@QryTyp", "Get_BulkVehiclechange");
                cm.Parameters.AddWithValue("@Codeno", codeNo);
                cm.Parameters.AddWithValue("@period", nvc["period"]);
                cm.Parameters.AddWithValue("@xmlValue", invoiceinfo);
                var da = new dataConnSQLGST();
                da.Fill(cm, ds);
                ds.Tables[0].TableName = "Grid";

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;

                json = JsonConvert.SerializeObject(ds, settings);
                conn.Close();

                json = "{\"status\":\"success\", \"data\":" + json + "}";
            }
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }
    /// <summary>
    /// Builds the preview data. It makes the same pinfo row as getPartyAddress, but without the
    /// ginfo trade-name override, and adds it as an extra table to the InvoiceHandler.GetEWayBill
    /// DataSet. The reply therefore carries the invoice tables plus pinfo.
    /// </summary>
    private void EWBpreview()
    {
        DataSet ds = new DataSet();
        // Year, period and invid are parsed before the try. A missing or non-numeric value escapes
        // without a JSON reply.
        int year = Int32.Parse(nvc["year"]);
        int period = Int32.Parse(nvc["period"]);
        int invid = Int32.Parse(nvc["invid"]);
        try
        {
            json = string.Empty;
            EvraNia.Coffice co = new EvraNia.Coffice();
            DataRow dr = co.GetClientDetailDro("Name", codeNo, 0);
            DataRow dr2 = co.GetClientDetailAddressDro(codeNo);

            DataTable newdt = new DataTable("pinfo");
            newdt.Columns.Add("sGstin");
            newdt.Columns.Add("sTrdName");
            newdt.Columns.Add("sAddr1");
            newdt.Columns.Add("sAddr2");
            newdt.Columns.Add("sPlace");
            newdt.Columns.Add("sPincode");
            newdt.Columns.Add("sStateCode");
            newdt.Columns.Add("sState");

            DataRow newdr = newdt.NewRow();

            if (dr != null)
            {
                newdr["sGstin"] = dr["gstin"].ToString();
                newdr["sTrdName"] = dr["name"].ToString();
            }

            if (dr2 != null)
            {
                newdr["sAddr1"] = dr2["flatno"].ToString() + ',' + dr2["bunm"].ToString();
                newdr["sAddr2"] = dr2["street"].ToString() + ',' + dr2["area"].ToString();
                newdr["sPlace"] = dr2["city"].ToString();
                newdr["sPincode"] = dr2["pin"].ToString();
                newdr["sStateCode"] = dr2["statecode_gst"].ToString();
                newdr["sState"] = dr2["state"].ToString();
            }

            newdt.Rows.Add(newdr);

            InvoiceHandler iObj = new InvoiceHandler();
            DataSet dsInobj = iObj.GetEWayBill(codeNo, year, period, invid);
            // Adding newdt succeeds because it was created here and belongs to no other DataSet. A
            // table already in another set would be refused.
            dsInobj.Tables.Add(newdt);

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Include;

            json = JsonConvert.SerializeObject(dsInobj, settings);
            json = "{\"status\":\"success\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Reads earlier consolidated-bill entries for one cEwbNo from tbl_eway_GENCEWB_entry. A docdt
    /// column holds transDocDate in style 103, dd/mm/yyyy. It uses a plain SqlDataAdapter rather
    /// than dataConnSQLGST. The body is read and discarded.
    /// </summary>
    private void ConsoBilloldInfo()
    {
        DataSet ds = new DataSet();
        int year = Int32.Parse(nvc["year"]);
        try
        {
            using (StreamReader sr = new StreamReader(Request.InputStream))
            {
                sr.ReadToEnd();
            }
            string connGstStr = new Function().GetDatabaseString(DB.ID, year);

            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                conn.Open();
                SqlCommand cm = new SqlCommand("SELECT *,CONVERT(VARCHAR,transDocDate,103) as docdt FROM dbo.tbl_eway_GENCEWB_entry WHERE codeno=@codeno AND cEwbNo=@cEwbNo ", conn);
                cm.CommandType = CommandType.Text;
                cm.Parameters.Add(new SqlParameter("@codeno", codeNo));
                cm.Parameters.Add(new SqlParameter("@cEwbNo", nvc["cEwbNo"]));
                SqlDataAdapter da = new SqlDataAdapter(cm);
                da.Fill(ds);
                ds.Tables[0].TableName = "info";

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;
                json = JsonConvert.SerializeObject(ds, settings);
                json = "{ \"status\":\"success\", \"data\":" + json + "}";
            }
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }
    /// <summary>
    /// Marks transporter history as updated through EWInfo.SetUpdateTranshistry for one period,
    /// invid and bill number. There is no try, so a bad year or invid escapes the page. The reply
    /// is the plain text "success", not JSON.
    /// </summary>
    private void UpdateIsUpdatetransporter()
    {
        int year = Int32.Parse(nvc["year"]);
        string connGstStr = new Function().GetDatabaseString(DB.ID, year);

        var ew = new EWayBillSystem.EWInfo(connGstStr, codeNo, year);
        ew.SetUpdateTranshistry(nvc["period"], Convert.ToInt32(nvc["invid"]), nvc["billno"]);
        writeToEnd("success");
    }

    private void APIlog()
    {
        DataSet ds = new DataSet();
        string Ew_billno = string.Empty;
        try
        {
            using (System.IO.Stream body = Request.InputStream)
            {
                using (System.IO.StreamReader reader = new System.IO.StreamReader(body))
                {
                    Ew_billno = reader.ReadToEnd();
                }
            }

            string connGstStr = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                conn.Open();
                SqlCommand cm = new SqlCommand("usp_eway_APIlog", conn);
                cm.CommandType = CommandType.StoredProcedure;
                cm.Parameters.Add(new SqlParameter("@QryTyp", nvc["QryTyp"]));
                cm.Parameters.Add(new SqlParameter("@codeno", codeNo));
                cm.Parameters.Add(new SqlParameter("@name", nvc["name"]));
                cm.Parameters.Add(new SqlParameter("@Ew_billno", Ew_billno));

                var da = new dataConnSQLGST();
                da.Fill(cm, ds);
                ds.Tables[0].TableName = "APIhist";

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;
                Ew_billno = JsonConvert.SerializeObject(ds, settings);
                Ew_billno = "{ \"status\":\"success\", \"data\":" + Ew_billno + " }";
            }
        }
        catch (Exception ex)
        {
            Ew_billno = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(Ew_billno);
    }
    private void APIlogV2()
    {
        DataTable ds = new DataTable();
        string Ew_billno = string.Empty;
        try
        {
            // A missing QryTyp makes ToString throw inside the try, giving a failed reply.
            string apiType = nvc["QryTyp"].ToString();
            if (apiType == "setv2")
            {

                string content = string.Empty;
                using (StreamReader sr = new StreamReader(Request.InputStream))
                {
                    content = sr.ReadToEnd();
                }
                // The body is URL-decoded before splitting, so + and %xx sequences become spaces
                // and their characters. Backslashes are then doubled.
                content = System.Web.HttpUtility.UrlDecode(content);
                content = content.Replace("\\", "\\\\");

                // The list starts with "bills=0". Each ~-separated chunk adds its first
                // space-separated token. Body "111 abc~222 def~" gives "bills=0,111,222". Blank
                // chunks, and chunks whose first token is empty, are skipped.
                Ew_billno = "bills=0";
                string[] bills = content.Split('~');
                foreach (string bill in bills)
                {
                    if (bill.Trim() != "")
                    {
                        string[] tmpBill = bill.Split(' ');
                        if (tmpBill.Length > 0)
                        {
                            if (tmpBill[0].Trim() != "")
                                Ew_billno = Ew_billno + "," + tmpBill[0].Trim();
                        }
                    }
                }
            }

            string connGstStr = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

            using (SqlConnection conn = new SqlConnection(connGstStr))
            {
                conn.Open();
                SqlCommand cm = new SqlCommand("usp_eway_APIlog", conn);
                cm.CommandType = CommandType.StoredProcedure;
                cm.Parameters.Add(new SqlParameter("@QryTyp", nvc["QryTyp"]));
                cm.Parameters.Add(new SqlParameter("@codeno", codeNo));
                cm.Parameters.Add(new SqlParameter("@name", nvc["name"]));
                if (apiType == "setv2")
                    cm.Parameters.Add(new SqlParameter("@Ew_billno", Ew_billno));

                var da = new dataConnSQLGST();
                da.Fill(cm, ds);

                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;
                Ew_billno = JsonConvert.SerializeObject(ds, settings);
                Ew_billno = "{ \"status\":\"success\", \"data\":" + Ew_billno + " }";
            }
        }
        catch (Exception ex)
        {
            Ew_billno = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(Ew_billno);
    }
}
