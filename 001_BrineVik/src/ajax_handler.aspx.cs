/*
 * Serves the GST return screens as one AJAX endpoint: Page_Load copies the request parameters,
 * resolves the client code from the posted body or the session, and runs the private handler named
 * by the action value. Most handlers read their arguments from the shared parameter collection,
 * then query or update a per-financial-year database through GetDatabaseString, dataConnSQL or the
 * invoice and note handler classes, and build a reply string in the json field. Most of them
 * finish with writeToEnd, which clears the response, writes that string and ends the request.
 * Periods use 1–12 for months and 21–24 for the quarters starting April, July, October and
 * January. A year means the financial year that starts in April of it, so January to March fall in
 * the following calendar year. The codeNo, year and period fields carry request state between
 * Page_Load, the handlers and helpers such as RemoveDataFilter.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using EvraNia;
using EvraNia.CommFunctions;
using GSTExtLib;
using ClientMaster = GSTExtLib.GST.Client.ClientMaster;
using GSTRJson;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using GstHandler;

using EvraNia.Function;

public partial class BrineVik_GSTR1_ajax_handler : System.Web.UI.Page
{
    /// <summary>
    /// Reply text built by the handler that runs; handlers overwrite it with a success or error
    /// object before sending it, and since WebForms creates a new page instance per request its
    /// value does not carry over between requests.
    /// </summary>
    private string json = string.Empty;
    /// <summary>
    /// Client code that every query filters on. Page_Load fills it from the posted body when
    /// api-version is sent, otherwise from Session["GstCodeNo"]; handlers that paste it into SQL
    /// text pass it through SqlEscape first.
    /// </summary>
    private string codeNo = string.Empty;
    /// <summary>
    /// Action name from the request; besides choosing the handler in Page_Load,
    /// GetInvoiceDtlAmendment and RemoveDataFilter read it again to pick a query or a filter.
    /// </summary>
    private string _action = string.Empty;

    /// <summary>
    /// Writable copy of Request.Params, which is read-only, so GstComFun.ReadParamsFromStream can
    /// add the values posted in the body; the handlers read their arguments from here.
    /// </summary>
    private NameValueCollection nvc;

    /// <summary>
    /// Financial year shared between methods: InvoiceList sets it before RemoveDataFilter reads it,
    /// and several other handlers assign it too; handlers that declare a local year hide this
    /// field.
    /// </summary>
    private int year = 0;
    /// <summary>
    /// Period field, assigned by InitSupplyDtl and CheckAmendEligibility; the other handlers work
    /// with local periods.
    /// </summary>
    private int period = 0;

    /// <summary>
    /// Entry point for every call: prepares the response, resolves the action and client code, then
    /// runs the one handler chosen by action; an unknown action gets the text "-&gt;".
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Turns off the Expect: 100-continue header for outgoing HTTP requests made through
        // ServicePointManager in this process, so a request body is sent without first waiting for
        // the server's interim reply.
        System.Net.ServicePointManager.Expect100Continue = false;
        // Server-only cacheability lets the server cache the output while clients and proxies are
        // told not to keep a copy.
        Response.Cache.SetCacheability(HttpCacheability.Server);

        // Request.Params cannot be modified, so a copy is needed before body values are merged
        // into it below.
        nvc = new NameValueCollection(Request.Params);
        _action = nvc["action"];

        // Without an action nothing can be dispatched; writeToEnd ends the request here, so the
        // code below never runs with an empty action.
        if (string.IsNullOrEmpty(_action))
            writeToEnd("Invalid use of url !");

        // Callers that send api-version carry their parameters in the request body; these are
        // merged into nvc and the client code is taken from them. Other callers need a session
        // whose GstCodeNo is set, because that value is dereferenced directly.
        if (!string.IsNullOrEmpty(nvc["api-version"]))
        {
            GstComFun.ReadParamsFromStream(Request.InputStream, ref nvc);
            codeNo = nvc["codeno"];
        }
        else
            codeNo = Session["GstCodeNo"].ToString();

        // Each case runs one handler. Most handlers end the response themselves through
        // writeToEnd, Response.End or Response.Redirect, so nothing after the switch matters to
        // the reply.
        switch (_action)
        {
            case "filingOption":            FilingOption();         break;
            case "validateMoveData":        ValidateMoveData();     break;
            case "createEntryMoveData":     CreateEntryMoveData();  break;
            case "moveData":                MoveData();             break;
            case "clearData":               ClearData();            break;
            // OUTWARD & INWARD
            case "itemList":                ItemList();             break;
            case "invoiceDtl":              InvoiceDetail();        break;
            case "invoiceDtlTly":           InvoiceDetailTally();   break;
            case "invoiceLst":              InvoiceList();          break;
            case "check_amend":             CheckAmendEligibility(); break;
            case "CreateInvoiceLoad":       CreateInvoiceLoad();    break;
            case "saveInvoiceDtl":          SaveInvoiceDetail();    break;
            case "saveInvoiceItemDtl":      SaveInvoiceItemDetail(); break;
            case "delInvc":                 DeleteInvoice();        break;
            case "delInvc_ws":              DeleteInvoiceWithSelection(); break;
            case "delInvcAll":              DeleteAllInvoice();     break;
            case "delItem":                 DeleteInvoiceItem();    break;
            case "GetGstr1Str":             GetGstr1Str();          break;
            case "UpdateCheckSum":          UpdateCheckSum();       break;
            case "invoiceDtlTlyAmd":        InvoiceDetailTally();   break;
            case "invoiceDtlSftAmd":        GetInvoiceDtlAmendment(); break;
            case "initSupplyDtl":           InitSupplyDtl();        break;
            // ~ Party wise Invoice
            case "partyInvoiceLst":         PartyInvoiceLst();      break;
            case "DC2AMND":                 DC2AMND();              break;
            case "createAmdInvoice":        CreateAmdInvoice();     break;
            case "createAmdInvoiceDC":      createAmdInvoiceDC();   break;
            case "updatePOS":               UpdatePOS();            break;
            case "updatePayType":           updatePayType();        break;
            // Hands over to the return filing page. It copies the GST client code into the generic
            // session keys that page reads, fixes the software id at 16, and converts the period
            // to that page's quarter numbering before redirecting.
            case "goreturnfiling":
                {
                    Session["CodeNo"] = Session["GstCodeNo"];
                    Session["SoftwareId"] = "16";

                    Session["FormNo"] = Request.QueryString["Form"];
                    // The period for this case comes from the query string rather than nvc, and it
                    // must fit an Int16.
                    int qtr = System.Convert.ToInt16(Request.QueryString["Period"]);
                    // Quarter codes above 20 lose 20 (21 becomes 1, 24 becomes 4). Months 4–12
                    // gain 4 (4 becomes 8, 12 becomes 16). Months 1–3 gain 16 (1 becomes 17, 3
                    // becomes 19).
                    if (qtr > 20) qtr -= 20; else if (qtr > 3) qtr = qtr + 4; else qtr = qtr + 16;
                    Session["Quarter"] = qtr;
                    Session["FinancialYear"] = Request.QueryString["Year"];

                    // Response.Redirect ends the request, so the break after it is not reached.
                    Response.Redirect("~/master/OfficeAssistance/ReturnFilingForm.aspx?ExitForm=" + Request.QueryString["ExitForm"]);
                    break;
                }
            case "userCredential":          pushCredential();       break;
            case "unmark":                  UnmarkEntries();        break;
            case "addNtsBulk":              AddNewNonTaxableBulkEntry(); break;
            case "InvoiceGpagePinfo":        InvoiceGpagePinfo();break;
            case "loadcountrylist": loadcountrylist(); break;

            case "checkqtrpref": checkqtrpref(); break;
            case "qtrprefappliedinfo":      qtrprefappliedinfo(); break;


            case "checkRegenAutoNo":        checkRegenAutoNo(); break;
            case "RegenAutoNo":             RegenAutoNo(); break;

            case "EcomWiseDetails":         EcomWiseDetails(); break;
            case "getEcomWiseDetails":      getEcomWiseDetails(); break;
            case "SaveEcomGridData": SaveEcomGridData(); break;
            default: writeToEnd("->"); break;
        }
    }


    // E-com wise tax/liability tracking code
    private void SaveEcomGridData()
    {
        int year = int.Parse(nvc["assYear"]);
        int period = int.Parse(nvc["period"]);
        string supply_type = nvc["supplytype"].ToString();
        string ActionType = nvc["ActionType"].ToString();
        int rowid = 0;

        // rowid must be present in the request, because ToString on a missing value throws before
        // the try; an empty value leaves rowid at 0.
        if (!string.IsNullOrEmpty(nvc["rowid"].ToString()))
            rowid = int.Parse(nvc["rowid"]);

        string msg = "";

        try
        {
            int iTotalRow = 0;
            string sGstnDbName = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);

            using (SqlConnection conn = new SqlConnection(sGstnDbName))
            {

                conn.Open();

                SqlCommand cmd = new SqlCommand();
                SqlDataAdapter adapt = new SqlDataAdapter();

                // DELETE with a rowid of 0 or less runs nothing and replies 0.
                if (ActionType == "DELETE")
                {
                    if (rowid>0)
                    {
                        // rowid is an int here, so only its digits reach the statement text.
                        msg = "delete from tbl_gst_ecomDtl where rowid=" + rowid.ToString();

                        cmd = new SqlCommand(msg, conn);
                        cmd.CommandType = CommandType.Text;

                        adapt = new SqlDataAdapter(cmd);
                        iTotalRow = GSTExtLib.Sql.SqlManager.ExecuteNonQuery(cmd);
                    }
                }
                else
                {
                    cmd = new SqlCommand("usp_gst_ecomDtl", conn);
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.Add(new SqlParameter("@QType", "UPDATE"));
                    cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@period", period));
                    cmd.Parameters.Add(new SqlParameter("@finyear", year));
                    cmd.Parameters.Add(new SqlParameter("@supply_type", "out"));
                    cmd.Parameters.Add(new SqlParameter("@rchrg", nvc["rchrg"].ToString()));

                    cmd.Parameters.Add(new SqlParameter("@rowid", rowid.ToString()));
                    cmd.Parameters.Add(new SqlParameter("@ColId", nvc["ColId"].ToString()));
                    cmd.Parameters.Add(new SqlParameter("@DataType", nvc["DataType"].ToString()));
                    cmd.Parameters.Add(new SqlParameter("@CellText", nvc["CellText"].ToString()));

                    adapt = new SqlDataAdapter(cmd);
                    // The procedure's scalar result is taken as the row count; non-numeric text
                    // leaves 0 through TryParse, while a null result makes ToString throw and
                    // produces the failed object.
                    object o = GSTExtLib.Sql.SqlManager.ExecuteScalar(cmd);

                    int.TryParse(o.ToString(), out iTotalRow);
                }
                conn.Close();
            }

            json = iTotalRow.ToString();
            // writeToEnd ends the request here on success, so the write after the catch only sends
            // the error object.
            writeToEnd(json);

        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);

    }

    /// <summary>
    /// Runs usp_gst_ecomDtl with QType getEcomdtl for the client, period and year, and replies with
    /// the affected-row count reported by ExecuteNonQuery as recup; supply type is always sent as
    /// "out".
    /// </summary>
    private void getEcomWiseDetails()
    {
        int year = int.Parse(nvc["assYear"]);
        int period = int.Parse(nvc["period"]);
        string supply_type = nvc["supplytype"].ToString();

        try
        {
            int iTotalRow = 0;
            string sGstnDbName = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);

            using (SqlConnection conn = new SqlConnection(sGstnDbName))
            {

                conn.Open();

                SqlCommand cmd = new SqlCommand("usp_gst_ecomDtl", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add(new SqlParameter("@QType", "getEcomdtl"));
                cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                cmd.Parameters.Add(new SqlParameter("@period", period));
                cmd.Parameters.Add(new SqlParameter("@finyear", year));
                cmd.Parameters.Add(new SqlParameter("@supply_type", "out"));

                SqlDataAdapter adapt = new SqlDataAdapter(cmd);
                iTotalRow = GSTExtLib.Sql.SqlManager.ExecuteNonQuery(cmd);

                conn.Close();
            }

            // The count is appended without quotes, so recup is a JSON number.
            json = "{ \"status\":\"success\", \"recup\": " + iTotalRow.ToString() + " }";

        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);

    }


    /// <summary>
    /// Loads the e-commerce grid for a period. usp_gst_ecomDtl with QType fillEcomdtl must return
    /// five result sets, and these are renamed so the page can address them by name. The serialized
    /// DataSet becomes data in a success object.
    /// </summary>
    private void EcomWiseDetails()
    {
        int year = int.Parse(nvc["assYear"]);
        int period = int.Parse(nvc["period"]);
        string supply_type = nvc["supplytype"].ToString();

        try
        {
            DataSet ds = new DataSet();
            string sGstnDbName = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);

            using (SqlConnection conn = new SqlConnection(sGstnDbName))
            {

                conn.Open();

                SqlCommand cmd = new SqlCommand("usp_gst_ecomDtl", conn);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add(new SqlParameter("@QType", "fillEcomdtl"));
                cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                cmd.Parameters.Add(new SqlParameter("@period", period));
                cmd.Parameters.Add(new SqlParameter("@finyear", year));
                cmd.Parameters.Add(new SqlParameter("@supply_type", "out"));

                SqlDataAdapter adapt = new SqlDataAdapter(cmd);

                ds = GSTExtLib.Sql.SqlManager.GetDataSet(adapt);

                conn.Close();

                // Fewer than five result sets throw IndexOutOfRangeException here and turn into
                // the failed reply.
                ds.Tables[0].TableName = "tblecom";
                ds.Tables[1].TableName = "totecom";


                ds.Tables[2].TableName = "tblecomN";
                ds.Tables[3].TableName = "totecomN";

                
                ds.Tables[4].TableName = "ecom";

                Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
                setting.Formatting = Newtonsoft.Json.Formatting.None;
                setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

                // Newtonsoft writes a DataSet as an object keyed by table name, each holding an
                // array of row objects, so the names set above become the JSON keys;
                // NullValueHandling.Include keeps NULL columns as explicit nulls.
                json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, setting);

                json = "{ \"status\":\"success\", \"data\": " + json + " }";
            }

        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Runs usp_gst_Invoice with action 12005 for the client, period, year and supplytype, and
    /// replies with the row count it reports as recup.
    /// </summary>
    private void RegenAutoNo()
    {
        int year = int.Parse(nvc["assYear"]);
        int period = int.Parse(nvc["period"]);
        string supply_type = nvc["supplytype"].ToString();

        try
        {
            // dataConnSQL targets the requested year's database; the tilde-separated list names
            // five parameters and the array gives five values in the same order.
            EvraNia.CommFunctions.dataConnSQL conn = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(year));

            int iTotalRow= conn.ExecNonQry("usp_gst_Invoice", "@action~@codeNo~@period~@invoice_db_year~@supplytype"
                                    , new object[] 
                                    {
                                        "12005",
                                        codeNo,
                                        period,
                                        year,
                                        supply_type
                                   });

            json = "{ \"status\":\"success\", \"recup\": " + iTotalRow.ToString() + " }";

        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }


    /// <summary>
    /// Runs usp_gst_Invoice with action 12006 for the client, period, year and supplytype, and
    /// replies with the first cell of its first result as showrefbutton; with no table or no row
    /// the value is 0.
    /// </summary>
    private void checkRegenAutoNo()
    {
        int year = int.Parse(nvc["assYear"]);
        int period = int.Parse(nvc["period"]);
        string supply_type = nvc["supplytype"].ToString();

        try
        {
            EvraNia.CommFunctions.dataConnSQL conn = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(year));

            DataSet ds = new DataSet();

            ds = conn.FillDataset("usp_gst_Invoice", "@action~@codeNo~@period~@invoice_db_year~@supplytype"
                                    , new object[] 
                                    {
                                        "12006",
                                        codeNo,
                                        period,
                                        year,
                                        supply_type
                                   });

            string sRecCount = "0";

            if (ds.Tables.Count > 0)
                if (ds.Tables[0].Rows.Count > 0)
                    sRecCount = ds.Tables[0].Rows[0][0].ToString();

            // The value is inserted without quotes, so the page receives a JSON number when the
            // cell holds digits.
            json = "{ \"status\":\"success\", \"showrefbutton\": " + sRecCount + " }";

        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Replies with the four quarter option columns of the client's ginfo row as table ginfo.
    /// ISNULL turns NULL columns into empty strings, and a client without a row gets an empty
    /// array.
    /// </summary>
    private void qtrprefappliedinfo()
    {
        int year = int.Parse(nvc["assYear"]);
        int period = int.Parse(nvc["period"]);

        try
        {
            EvraNia.CommFunctions.dataConnSQL conn = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(year));


            string msg = "";

            // codeNo is pasted into the statement, so SqlEscape doubles its quotes to keep it
            // inside the literal.
            msg = "SELECT isnull(Qtr1Opt,'') as Qtr1Opt, isnull(Qtr2Opt,'') as Qtr2Opt, isnull(Qtr3Opt,'') as Qtr3Opt, isnull(Qtr4Opt,'') as Qtr4Opt FROM tbl_gst_ginfo WHERE codeno='" + SqlEscape(codeNo) + "'";

            DataSet ds = new DataSet();
            ds = conn.FillDataset(msg, CommandType.Text);
            ds.Tables[0].TableName = "ginfo";
           
            Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, setting);

            json = "{ \"status\":\"success\", \"data\": " + json + " }";

        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Reports whether GSTR1.isQtrPrefApplied holds for the year, the two-digit period and the
    /// client. There is no try block, so a missing or non-numeric year or period ends the request
    /// with an unhandled exception.
    /// </summary>
    private void checkqtrpref()
    {
        int year = int.Parse(nvc["year"]);
        int period = int.Parse(nvc["period"]);

        GSTR1 obj = new GSTR1();
        string sPeriod;
        // Single-digit periods are padded: 4 becomes "04", while 21 stays "21".
        if (period <= 9) sPeriod = "0" + period.ToString(); else sPeriod = period.ToString();

        bool isQtrPrefApplied = obj.isQtrPrefApplied(year, sPeriod, codeNo);

        // The flag is sent as the string "true" or "false", not as a JSON boolean.
        json = "{\"status\":\"success\", \"isQtrPrefApplied\":\"" + isQtrPrefApplied.ToString().ToLower() + "\"}";

        writeToEnd(json);
    }

    /// <summary>
    /// Reads whether the client opted for quarterly filing and, for each quarter, whether that
    /// quarter's option is Q, answering each as Y or N. A failure while reading the row leaves
    /// every flag at N, while a failure to connect or query returns the failed object.
    /// </summary>
    private void FilingOption()
    {
        int year = int.Parse(nvc["year"]);
        try
        {
            string dbConn = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            using (SqlConnection conn = new SqlConnection(dbConn))
            {
                conn.Open();

                // Parameterized on codeno; only the first returned row is used.
                string qry = "select isOptQtr,Qtr1Opt,Qtr2Opt,Qtr3Opt,Qtr4Opt from dbo.tbl_gst_ginfo where codeno=@codeno";
                SqlCommand cmd = new SqlCommand(qry, conn);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));

                DataTable t = new DataTable();
                SqlDataAdapter adapt = new SqlDataAdapter(cmd);
                adapt.Fill(t);
                conn.Close();

                string isOptQtr = "N";
                string Qtr1Opt = "N";
                string Qtr2Opt = "N";
                string Qtr3Opt = "N";
                string Qtr4Opt = "N";

                DataRow dr = null;
                // With no row, Rows[0] throws and the empty catch keeps every flag at N.
                // string.Concat turns DBNull into an empty string, so NULL columns also give N.
                try
                {
                    dr = t.Rows[0];
                    // isOptQtr must equal 1 to give Y, and each QtrNOpt must equal Q.
                    isOptQtr = string.Concat(dr["isOptQtr"]) == "1" ? "Y" : "N";
                    Qtr1Opt = string.Concat(dr["Qtr1Opt"]) == "Q" ? "Y" : "N";
                    Qtr2Opt = string.Concat(dr["Qtr2Opt"]) == "Q" ? "Y" : "N";
                    Qtr3Opt = string.Concat(dr["Qtr3Opt"]) == "Q" ? "Y" : "N";
                    Qtr4Opt = string.Concat(dr["Qtr4Opt"]) == "Q" ? "Y" : "N";
                }
                catch
                {
                }


                JObject json_err = new JObject();
                json_err.Add("status", "success");
                json_err.Add("isOptedQuarterly", isOptQtr);
                json_err.Add("Qtr1Opt", Qtr1Opt);
                json_err.Add("Qtr2Opt", Qtr2Opt);
                json_err.Add("Qtr3Opt", Qtr3Opt);
                json_err.Add("Qtr4Opt", Qtr4Opt);

                json = JsonConvert.SerializeObject(json_err);
            }
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        // Writes directly instead of through writeToEnd so that the reply also carries the
        // application/json content type.
        Response.Clear();
        Response.ContentType = "application/json";
        Response.Write(json);
        Response.End();
    }

    /// <summary>
    /// Finds the client's master record named 'Non Taxable Bulk Entry', among recipients for type R
    /// or suppliers for type S. It replies with a redirectUrl to the outward entry page for that
    /// record's AutoId. Both period and year must parse, and year picks the database.
    /// </summary>
    private void AddNewNonTaxableBulkEntry()
    {
        int period = int.Parse(nvc["period"]);
        int year = int.Parse(nvc["year"]);

        try
        {
            string dbConn = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            using (SqlConnection conn = new SqlConnection(dbConn))
            {
                conn.Open();

                string qry = string.Empty;

                // A type other than R or S leaves the query empty, so Fill throws and the failed
                // object is returned.
                if (nvc["type"] == "R")
                    qry = "SELECT AutoId, GSTIN_UID, Name, dbo.fun_gst_GetStateNameByCodeChar([state]) [state], PartyType FROM [dbo].[tbl_gst_RecipientsDtl] WHERE CodeNo=@codeno AND Name='Non Taxable Bulk Entry';";
                else if (nvc["type"] == "S")
                    qry = "SELECT AutoId, GSTIN_UID, Name, dbo.fun_gst_GetStateNameByCodeChar([state]) [state], PartyType FROM [dbo].[tbl_gst_SuppliersDtl] WHERE CodeNo=@codeno AND Name='Non Taxable Bulk Entry';";

                SqlCommand cmd = new SqlCommand(qry, conn);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));

                DataTable t = new DataTable();
                SqlDataAdapter adapt = new SqlDataAdapter(cmd);
                adapt.Fill(t);
                conn.Close();

                // Without a template row the caller gets a failed object with this message instead
                // of a URL; if there are several rows, the first one returned is used.
                if (t == null || t.Rows.Count == 0)
                    throw new Exception("Template record is missing from master table.");

                DataRow dr = t.Rows[0];
                string url = "addnewOutwards.htm?rec_id=" + dr["AutoId"];
                json = "{\"status\":\"success\", \"redirectUrl\":\"" + url + "\"}";
            }
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Runs usp_gst_clearData for the client, the given period and the form code in that year's
    /// database, and reports success unless an exception is thrown.
    /// </summary>
    private void ClearData()
    {
        int to_period = int.Parse(nvc["period"]);
        int year = int.Parse(nvc["year"]);
        string form = nvc["form"];

        try
        {
            dataConnSQL conn = new dataConnSQL(DB.ID, year);
            conn.ExecNonQry("usp_gst_clearData", "@codeno~@period~@form", new object[] { codeNo, to_period, form });

            json = "{\"status\":\"success\", \"data\":\"Data cleared successfully.\"}";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Records a one-time task row under software GST in tbl_data_OneTimeProcess. The database is
    /// chosen by SOFTWARE_ID_PRO_QSYS with year 0, and the key is
    /// movedata_&lt;code&gt;_&lt;two-digit period&gt;_&lt;year&gt;, for example
    /// movedata_123_06_2021 for code 123, to_period 6 and year 2021. The method writes no reply
    /// text of its own and has no try block.
    /// </summary>
    private void CreateEntryMoveData()
    {
        int to_period = int.Parse(nvc["to_period"]);
        int year = int.Parse(nvc["year"]);

        string sGstnDbName = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

        using (SqlConnection conn = new SqlConnection(sGstnDbName))
        {
            conn.Open();

            string taskDetail = "movedata_" + codeNo + "_" + to_period.ToString().PadLeft(2, '0') + "_" + year;

            // Delete-then-insert in one batch, so calling again for the same task replaces the row
            // instead of adding a second one.
            string msg = "IF EXISTS(SELECT * FROM tbl_data_OneTimeProcess WHERE [TaskDetail] = @taskDetail AND [Software]= 'GST') " + Environment.NewLine;
            msg += "BEGIN DELETE FROM tbl_data_OneTimeProcess WHERE [TaskDetail] = @taskDetail AND [Software]= 'GST' END " + Environment.NewLine;
            msg += "INSERT INTO tbl_data_OneTimeProcess( [TaskDetail], [Software] ) VALUES( @taskDetail, 'GST' )" + Environment.NewLine;

            SqlCommand cmd = new SqlCommand(msg, conn);
            cmd.Parameters.Add(new SqlParameter("@taskDetail", taskDetail));

            cmd.ExecuteNonQuery();

            conn.Close();

        }
    }

    /// <summary>
    /// Decides whether data may be moved into the quarter that ends in to_period. IFF filers are
    /// allowed at once. The move is refused when GSTR-1 is already recorded as filed, or when
    /// GSTR-3B has fewer filings than the months the client was registered in that quarter. Every
    /// answer goes out through writeToEnd, which ends the request, so the first failing check
    /// decides and the final success line is reached only when none fails. dataExists tells the
    /// page whether the two months before to_period hold non-zero GSTR-1 summary amounts.
    /// </summary>
    private void ValidateMoveData()
    {
        int to_period = int.Parse(nvc["to_period"]);
        int year = int.Parse(nvc["year"]);

        dataConnSQL dc = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(year));

        // Looks at the two periods before to_period, for example 5 and 4 when to_period is 6, for
        // any summary row with a non-zero taxable value or tax amount.
        DataSet dsResult = dc.FillDataset("select * from dbo.tbl_gst_gstr1summary where codeno='" + SqlEscape(codeNo) + "' and period in(" + (to_period - 1) + "," + (to_period - 2) + ") and ( isnull(txval,0) <> 0 or isnull(iamt,0) <> 0 or isnull(camt,0) <> 0 or isnull(samt,0) <> 0 or isnull(csamt,0) <> 0 )", CommandType.Text);
        bool dataExists = dsResult.Tables[0].Rows.Count > 0;

        // QType 2 returns the client's filing records for GSTR1 and GSTR3B; the checks below
        // filter its first table by FormNo.
        DataSet ds = dc.FillDataset("usp_gst_getbasicdetails", "@QType~@codeno~@period~@year~@FormNo", new object[] { 2, codeNo, to_period, year, "GSTR1~GSTR3B" });
        // The registration date is an empty string when the column is NULL, which skips the
        // registration-month adjustment below.
        string gstinRegDate = dc.ExecSclrQryText("SELECT ISNULL(GSTIN_Date, '') [GSTINRegDate] FROM dbo.syn_cd_tbl_gst_pinfo WHERE Codeno='" + SqlEscape(codeNo) + "'");

        DataView ftrGstr1 = ds.Tables[0].DefaultView;
        ftrGstr1.RowFilter = "FormNo = 'GSTR1'";

        // Only the first GSTR1 record decides the IFF case; IFF filers skip every later check and
        // are answered with scheme iff.
        if (ftrGstr1.Count > 0 && string.Concat(ftrGstr1[0]["FilledUnderSection"]) == "IFF")
        { writeToEnd("{ \"status\": \"success\", \"data\": \"continue\", \"scheme\":\"iff\", \"dataExists\": \"" + (dataExists ? "Y" : "N") + "\" }"); return; }

        // September 2017 refuses only GSTR-1 records whose Quarter is not '11'; every other period
        // refuses any GSTR-1 record.
        if (year == 2017 && to_period == 9)
        {
            // for Sept-2017, if file is filled Quarterly then it can not be move
            ftrGstr1.RowFilter = "FormNo = 'GSTR1' AND Quarter <> '11'";
            if (ftrGstr1.Count > 0) writeToEnd("{ \"status\": \"failed\", \"data\": \"Data can not be moved if form GSTR-1 is filed in any one period of Quarter.\" }");
        }
        else
        {
            ftrGstr1.RowFilter = "FormNo = 'GSTR1'";
            if (ftrGstr1.Count > 0) writeToEnd("{ \"status\": \"failed\", \"data\": \"Data can not be moved if form GSTR-1 is filed in any one period of Quarter.\" }");
        }


        ftrGstr1.RowFilter = "FormNo = 'GSTR3B'";

        // For September 2017, GSTR-3B must be recorded for at least two months.
        if (year == 2017 && to_period == 9)
        {
            if (!(ftrGstr1.Count >= 2))
                writeToEnd("{ \"status\": \"failed\", \"data\": \"Data can not be moved if form GSTR-3B is not filed in Aug-2017 & Sep-2017.\" }");
        }
        else
        {
            // Number of GSTR-3B filings required in the quarter: three, or fewer when registration
            // fell inside the quarter.
            int filingMonthsCount = 3; // for normal serve

            // Months 1 to 3 belong to the next calendar year of the financial year, so year 2019
            // with to_period 3 gives March 2020. to_period must be 1 to 12 here, or the DateTime
            // constructor throws outside any try.
            int ryear = (year + ((to_period >= 1 && to_period <= 3) ? 1 : 0));
            DateTime dateQtrEnd = new DateTime(ryear, to_period, 1, 23, 59, 59);

            // Trace for year 2019 and to_period 6: the quarter end is 1 June 2019 23:59:59 and the
            // start is 1 April 2019 00:00. The second month runs 1 May to 31 May and the third 1
            // June to 30 June, with end dates at midnight.
            DateTime dateQtrStart = dateQtrEnd.AddMonths(-2);
            dateQtrStart = new DateTime(dateQtrStart.Year, dateQtrStart.Month, dateQtrStart.Day, 0, 0, 0);
            
            DateTime dateM1Start = dateQtrStart.AddMonths(1);
            dateM1Start = new DateTime(dateM1Start.Year, dateM1Start.Month, dateM1Start.Day, 0, 0, 0);

            DateTime dateM2Start = dateQtrStart.AddMonths(2);
            dateM1Start = new DateTime(dateM1Start.Year, dateM1Start.Month, dateM1Start.Day, 0, 0, 0);

            DateTime dateM1End = dateM1Start.AddMonths(1).AddDays(-1);
            DateTime dateM2End = dateM2Start.AddMonths(1).AddDays(-1);

            if (!string.IsNullOrEmpty(gstinRegDate))
            {
                DateTime dateRegStart = Convert.ToDateTime(gstinRegDate);

                // Registration in the third month requires one filing and in the second month two.
                // On that trace, 10 June 2019 gives 1, 15 May 2019 gives 2, and any other date
                // keeps 3.
                if (dateRegStart >= dateM2Start && dateRegStart <= dateM2End)
                    filingMonthsCount = 1;
                else if (dateRegStart >= dateM1Start && dateRegStart <= dateM1End)
                    filingMonthsCount = 2;
            }

            if (ftrGstr1.Count < filingMonthsCount)
            {
                // Too few filings refuse the move only for years up to 2020, and year 2020 with
                // to_period 12 or 3 is exempt, so from 2021 on this count never blocks the move.
                bool isExempted = (year == 2020 && (to_period == 12 || to_period == 3));

                if (!isExempted && year <= 2020) 
                    writeToEnd("{ \"status\": \"failed\", \"data\": \"Data can not be moved if form GSTR-3B is not filed in all period(s) of Quarter.\" }");
            }
        }

        writeToEnd("{ \"status\": \"success\", \"data\": \"continue\", \"dataExists\": \"" + (dataExists ? "Y" : "N") + "\" }");
    }

    /// <summary>
    /// Moves GSTR-1 data between periods. callId R666 and R777 hand off to the selected-invoice and
    /// selected-note movers, which read their own JSON body. Otherwise usp_gst_moveData moves all
    /// of the client's data from from_period to to_period in that year's database.
    /// </summary>
    private void MoveData()
    {
        string callId = nvc["callId"];

        if (callId == "R666")
        { MoveVouchers(); return; }
        else if (callId == "R777")
        { MoveDcNoteVouchers(); return; }

        int from_period = int.Parse(nvc["from_period"]);
        int to_period = int.Parse(nvc["to_period"]);
        int year = int.Parse(nvc["year"]);

        // July 2017 is answered with success and an explanatory message and nothing is moved,
        // since writeToEnd ends the request.
        if (year == 2017 && from_period == 7)
            writeToEnd("{\"status\":\"success\", \"data\":\"Quarterly mode is not applicable in Jul, 2017.\"}");

        try
        {
            dataConnSQL conn = new dataConnSQL(DB.ID, Convert.ToInt32(year));
            conn.ExecNonQry("usp_gst_moveData", 
                            "@codeNo~@fromPeriod~@toPeriod", 
                            new object[] { codeNo, from_period, to_period });

            // A failure reported in LastError is rethrown so that it reaches the failed reply.
            if (!string.IsNullOrEmpty(conn.LastError)) throw new Exception(conn.LastError);

            json = "{\"status\":\"success\", \"data\":\"Data successfully moved.\"}";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Moves selected credit and debit notes, from the base or the amendment tables, from one
    /// period to another. The JSON body gives from, to, year, toyear, supplyType, an optional amend
    /// flag and vchs, an array of objects with noteid. Within one year each note's header and item
    /// rows get the new Period. Across years the rows are copied into the target year's database
    /// with the new period and then deleted from the source. All statements are joined into one
    /// batch run on the source year's database.
    /// </summary>
    private void MoveDcNoteVouchers()
    {
        string request = null;
        using (Stream st = Request.InputStream)
        { StreamReader sr = new StreamReader(st); request = sr.ReadToEnd(); }

        JObject data = JsonConvert.DeserializeObject<JObject>(request);

        int fromPeriod = int.Parse(data.Property("from").Value.ToString());
        int toPeriod = int.Parse(data.Property("to").Value.ToString());
        int yearFrom = int.Parse(data.Property("year").Value.ToString());

        string supplyType = data.Property("supplyType").Value.ToString();
        int yearTo = int.Parse(data.Property("toyear").Value.ToString());

        bool isAmended = false;
        // amend is optional; without it the base note tables are used.
        if (data.Property("amend") != null)
            isAmended = (bool)data.Property("amend").Value;

        // The target database name is BrineVik plus the last two digits of toyear, so 2022 gives
        // BrineVik22; the INSERTs address it as <db>.dbo.<table>.
        string yearDb = "BrineVik";
        yearDb += (yearTo - 2000).ToString();

        string codeNoSql = SqlEscape(codeNo);

        JArray seledVch = (JArray)data.Property("vchs").Value;
        string sql = "";

        string tbl = isAmended ? "tbl_gst_InvoiceDCNote_Amendment" : "tbl_gst_InvoiceDCNote";
        string tblItem = isAmended ? "tbl_gst_InvoiceDCNoteItem_Amendment" : "tbl_gst_InvoiceDCNoteItem";

        for (int i = 0; i < seledVch.Count; i++)
        {
            JObject obj = (JObject)seledVch[i];

            // noteid is parsed as a number and the periods are ints, so the escaped client code is
            // the only text pasted in.
            long noteid = long.Parse(obj.Property("noteid").Value.ToString());

            // Within the same year the rows stay in place and only their Period changes, matched
            // on note id, client and the old period.
            if (yearFrom == yearTo) // update
            {
                sql += "update " + tbl + " set Period=" + toPeriod + " where noteid=" + noteid + " and CodeNo='" + codeNoSql + "' and Period=" + fromPeriod + ";";
                sql += "update " + tblItem + " set Period=" + toPeriod + " where noteid=" + noteid + " and CodeNo='" + codeNoSql + "' and Period=" + fromPeriod + ";";
            }
            else // move to other year
            {
                sql += " INSERT INTO " + yearDb + ".dbo." + tbl + "(codeno,noteid,cgstin,cname,ntty,nt_num,rsn,rchrg,etin,supply_type,period,voucherkey,nt_dt,iAction,val,nt_status,pos,state_cd,nt_src,upld_date,chksum,entrydate,Action,UploadedBy,ApiCallId,guid,inum,idt,nt_src_org,NoteValue,ManualNtVl,oldcgstin,oldcname,oldntty,oldnt_num,oldetin,oldnt_dt,oldpos,oldstate_cd,oldinum,oldidt,oldinvNature,oldtyp,invNature,typ,cfs,BranchId,txval,VOUCHER_Id,isPreGst,Tiamt,Tcamt,Tsamt,Tcsamt,MannualGuid,ctype,YearDb,sbnum,sbdt,portcd,rfndelg,sec7act,clmrfnd,diffprcnt,edit_val_manually,docnature,OthChr";

                // Amendment tables carry the extra org_* columns, which are added to both the
                // column list and the select list so that the two stay aligned.
                if (isAmended)
                    sql += ",org_nt_num,org_nt_dt,org_noteId,org_note_Period,OriginalNoteValue,org_note_pos,org_txval,orgdoctyp,org_val,org_iamt,org_camt,org_samt,org_csamt,orgctin,org_cname";

                sql += ")";

                // The select list writes toPeriod as a literal in place of period so that the
                // copies land in the target period.
                sql += "SELECT codeno,noteid,cgstin,cname,ntty,nt_num,rsn,rchrg,etin,supply_type," + toPeriod.ToString() + ",voucherkey,nt_dt,iAction,val,nt_status,pos,state_cd,nt_src,upld_date,chksum,entrydate,Action,UploadedBy,ApiCallId,guid,inum,idt,nt_src_org,NoteValue,ManualNtVl,oldcgstin,oldcname,oldntty,oldnt_num,oldetin,oldnt_dt,oldpos,oldstate_cd,oldinum,oldidt,oldinvNature,oldtyp,invNature,typ,cfs,BranchId,txval,VOUCHER_Id,isPreGst,Tiamt,Tcamt,Tsamt,Tcsamt,MannualGuid,ctype,YearDb,sbnum,sbdt,portcd,rfndelg,sec7act,clmrfnd,diffprcnt,edit_val_manually,docnature,OthChr";

                if (isAmended)
                    sql += ",org_nt_num,org_nt_dt,org_noteId,org_note_Period,OriginalNoteValue,org_note_pos,org_txval,orgdoctyp,org_val,org_iamt,org_camt,org_samt,org_csamt,orgctin,org_cname";

                sql += " FROM " + tbl;
                sql += " where noteid=" + noteid + " and CodeNo='" + codeNoSql + "' and Period=" + fromPeriod + ";";

                sql += "INSERT INTO " + yearDb + ".dbo." + tblItem + "(codeno,period,supply_Type,noteid,inum,idt,hsn_sc,[desc],Qty,itemUnit,val,irt,iamt,crt,camt,srt,samt,itm_status,igstavbl,cgstavbl,sgstavbl,igstused,cgstused,sgstused,eligibilitytype,csrt,csamt,cessavbl,cessused,entrydate,goodservice,BranchId,rate,total,discount,LEDGERNAME,itemtype)";
                sql += "SELECT codeno,"+toPeriod+",supply_Type,noteid,inum,idt,hsn_sc,[desc],Qty,itemUnit,val,irt,iamt,crt,camt,srt,samt,itm_status,igstavbl,cgstavbl,sgstavbl,igstused,cgstused,sgstused,eligibilitytype,csrt,csamt,cessavbl,cessused,entrydate,goodservice,BranchId,rate,total,discount,LEDGERNAME,itemtype FROM " + tblItem;
                sql += " where noteid=" + noteid + " and CodeNo='" + codeNoSql + "' and Period=" + fromPeriod + ";";

                // The source rows of each note are deleted only after both of its copies, header
                // and items, earlier in the same batch.
                sql += " DELETE FROM " + tbl + " where noteid=" + noteid + " and CodeNo='" + codeNoSql + "' and Period=" + fromPeriod + ";";
                sql += " DELETE FROM " + tblItem + " where noteid=" + noteid + " and CodeNo='" + codeNoSql + "' and Period=" + fromPeriod + ";";
            }
        }

        try
        {
            dataConnSQL conn = new dataConnSQL(DB.ID, Convert.ToInt32(yearFrom));
            conn.ExecNonQryText(sql);

            // An error recorded in LastError is sent back as the data text.
            if (string.IsNullOrEmpty(conn.LastError))
                json = "{\"status\":\"success\", \"data\":\"Data successfully moved.\"}";
            else
                json = "{\"status\":\"failde\", \"data\":\"" + conn.LastError + "\"}";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Moves selected invoices to another period or year through usp_get_MoveInvoiceALL in three
    /// steps on the source year's database. First it calls the procedure with callId R666. Next it
    /// bulk-copies the chosen (CodeNo, Period, InvId) rows into tempdb table tbl_GST_VouchersId.
    /// Last it calls the procedure with R667, or R668 for amendments, also passing supplyType. The
    /// final call therefore runs only after the selected ids are in tempdb, and any LastError
    /// aborts with a failed reply.
    /// </summary>
    private void MoveVouchers()
    {
        string request = null;
        using (Stream st = Request.InputStream)
        { StreamReader sr = new StreamReader(st); request = sr.ReadToEnd(); }
        JObject data = JsonConvert.DeserializeObject<JObject>(request);

        int fromPeriod = int.Parse(data.Property("from").Value.ToString());
        int yearFrom = int.Parse(data.Property("year").Value.ToString());
        int toPeriod = int.Parse(data.Property("to").Value.ToString());
        int yearTo = int.Parse(data.Property("toyear").Value.ToString());
        string supplyType = data.Property("supplyType").Value.ToString();

        bool isAmended = false;
        if (data.Property("amend") != null)
            isAmended = (bool)data.Property("amend").Value;

        try
        {
            dataConnSQL conn = new dataConnSQL(DB.ID, Convert.ToInt32(yearFrom));

            conn.ExecNonQry("usp_get_MoveInvoiceALL", 
                            "@codeNo~@fromPeriod~@toPeriod~@toYear~@callId",
                            new object[] { codeNo, fromPeriod, toPeriod, yearTo, "R666" });
            if (!string.IsNullOrEmpty(conn.LastError)) throw new Exception(conn.LastError);

            DataTable dt = new DataTable();
            dt.Columns.AddRange(new DataColumn[] {
                new DataColumn("CodeNo", typeof(string)),
                new DataColumn("Period", typeof(int)),
                new DataColumn("InvId", typeof(long))
            });
            // The default value fills CodeNo on every new row, so the loop sets only Period and
            // InvId.
            dt.Columns["CodeNo"].DefaultValue = codeNo;

            JArray seledVch = (JArray)data.Property("vchs").Value;
            for (int i = 0; i < seledVch.Count; i++)
            {
                JObject obj = (JObject)seledVch[i];

                // Each vchs entry needs period and invid; period is parsed as an int before being
                // stored.
                long period = int.Parse(obj.Property("period").Value.ToString());
                long invid = long.Parse(obj.Property("invid").Value.ToString());

                DataRow dr = dt.NewRow();
                dr["Period"] = period;
                dr["InvId"] = invid;
                dt.Rows.Add(dr);
            }

            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conn.ConStrg))
            {
                // Each column is mapped to a destination column of the same name, so the tempdb
                // table must have CodeNo, Period and InvId.
                foreach (DataColumn dc in dt.Columns)
                    bulkCopy.ColumnMappings.Add(dc.ColumnName, dc.ColumnName);

                bulkCopy.DestinationTableName = "[tempdb].[dbo].[tbl_GST_VouchersId]";
                // The bulk copy timeout is given in seconds.
                bulkCopy.BulkCopyTimeout = 1000;
                bulkCopy.WriteToServer(dt);
                bulkCopy.Close();
            }
            
            string spFinalAction = "R667";
            if (isAmended) spFinalAction = "R668";
            
            conn.ExecNonQry("usp_get_MoveInvoiceALL",
                            "@codeNo~@fromPeriod~@toPeriod~@toYear~@callId~@supplyType",
                            new object[] { codeNo, fromPeriod, toPeriod, yearTo, spFinalAction, supplyType });
            if (!string.IsNullOrEmpty(conn.LastError)) throw new Exception(conn.LastError);

            json = "{\"status\":\"success\", \"data\":\"Process Complete !\"}";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Passes the client, period, year, supply type, reference type, entry type and list text to
    /// InvoiceHandler.UnmarkEntries and reports success. amendment must be present, because ToUpper
    /// on a missing value throws before the try; Y in any case selects amendments.
    /// </summary>
    private void UnmarkEntries()
    {
        int year = int.Parse(nvc["year"]);
        int period = int.Parse(nvc["period"]);
        string supply_type = nvc["supply_type"];

        string reference = nvc["type"];
        string entryType = nvc["entryType"];
        string list = nvc["list"];

        bool amend = nvc["amendment"].ToUpper() == "Y" ? true : false;

        try
        {
            InvoiceHandler obj = new InvoiceHandler();
            obj.UnmarkEntries(codeNo, period, year, supply_type, reference, entryType, list, amend);

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Replies with the client's PAN, Aadhaar and mail address and stores PAN and Aadhaar in the
    /// session. Both session keys are removed first, so a failed lookup leaves no values from an
    /// earlier client.
    /// </summary>
    private void pushCredential()
    {
        Session.Remove("GSTPAN");
        Session.Remove("GSTAADHAR");

        try
        {
            Coffice cmnfun = new Coffice();
            DataRow drC = cmnfun.GetClientDetailDro("Name", codeNo, 0);
            string PAN = drC["paccno"].ToString().Trim();
            string AADHAR = drC["AadharNo"].ToString().Trim();

            // Reads the address row of type 2: mailid1 is used when it holds text, otherwise
            // mailid2, and without an address row the mail stays empty.
            DataRow drCa = cmnfun.GetClientDetailAddressDro("Address", codeNo, 0, 2);
            string MAIL = string.Empty;

            // The else belongs to the inner if, so a missing address row skips both branches.
            if (drCa != null)
                if (drCa["mailid1"] != DBNull.Value && drCa["mailid1"].ToString().Trim() != string.Empty)
                    MAIL = drCa["mailid1"].ToString().Trim();
                else
                    MAIL = drCa["mailid2"].ToString().Trim();

            Session["GSTPAN"] = PAN;
            Session["GSTAADHAR"] = AADHAR;

            json = "{ \"status\":\"success\", \"data\": { \"PanNo\":\"" + PAN + "\", \"AadharNo\":\"" + AADHAR + "\", \"MailId\":\"" + MAIL + "\" } }";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    

    /// <summary>
    /// Updates the pay type of one invoice through InvoiceHandler.UpdatePayType; amend equal to Y
    /// selects the amendment record.
    /// </summary>
    private void updatePayType()
    {
        int year = int.Parse(nvc["year"]);
        int period = int.Parse(nvc["period"]);
        int invoiceid = int.Parse(nvc["invoiceid"]);
        string supply_type = nvc["supply_type"];
        string amend = nvc["amend"];

        try
        {
            InvoiceHandler obj = new InvoiceHandler();
            obj.UpdatePayType(codeNo, period, year, invoiceid, supply_type, amend == "Y");

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Sets a new place of supply (newpos) on one invoice through InvoiceHandler.UpdatePOS;
    /// amendment equal to Y selects the amendment record.
    /// </summary>
    private void UpdatePOS()
    {
        int year = int.Parse(nvc["year"]);
        int period = int.Parse(nvc["period"]);
        int invoiceid = int.Parse(nvc["invoiceid"]);
        string newpos = nvc["newpos"];
        string supply_type = nvc["supply_type"];

        string amendStr = nvc["amendment"];

        try
        {
            InvoiceHandler obj = new InvoiceHandler();
            obj.UpdatePOS(codeNo, period, year, invoiceid, supply_type, newpos, amendStr=="Y");

            json = "{ \"status\":\"success\" }";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Creates an amendment of an existing invoice in the fin_year database and replies with the
    /// entry page link for the new record. win_val packs the invoice as ^-separated fields: id,
    /// period, year, nature, then optional extras. For an export invoice, the method first searches
    /// the invoice's year and each later year that has a database for an earlier amendment. If a
    /// match belongs to this invoice, the new amendment is created from that earlier one.
    /// </summary>
    private void CreateAmdInvoice()
    {
        // amend databse
        string win_val = nvc["win_val"];
        int period = int.Parse(nvc["period"]);
        int fin_year = int.Parse(nvc["fin_year"]);
        string supply_type = nvc["supply_type"];

        try
        {
            // Example: 15^6^2021^exp splits into invoice 15, period 6, year 2021 and nature exp.
            // Indexes 5 and 6 hold the e-invoice and e-way bill values for exports, and index 4 is
            // read for b2cs.
            string[] key = win_val.Split('^');
            object invId = null;
            bool isMergeB2CS = false;
            dataConnSQL dc = null;

            int invoiceId = int.Parse(key[0]);
            int invoicePeriod = int.Parse(key[1]);
            int invoiceYear = int.Parse(key[2]);
            if (key[3].ToLower() == "exp")
            {
                string sEinv = string.Empty;
                string sEwayBill = string.Empty;
                // An export without fields 5 and 6 throws IndexOutOfRangeException inside this
                // try, and both values stay empty.
                try
                {
                    sEinv = key[5]; sEwayBill = key[6];
                }
                catch { }

                bool isFoundCombinBaseAndAmendment = false;
                string sql_query = "SELECT * FROM [dbo].[tbl_gst_Invoice_Amendment]";
                // Matches the client's live export amendments (status not D or UD) that point at
                // this invoice either as original or as base, newest Uniqueid first.
                sql_query += " WHERE [CodeNo]='{0}' AND [nature]='exp' AND ISNULL([inv_status],'') NOT IN('D','UD') AND ";
                sql_query += " (( [OrgInvId]={1} And [OrgInvoicePeriod]={2} And [InvoiceOrgYr]={3} ) OR ( [BaseInvId]={1} And [BaseInvoicePeriod]={2} And [BaseInvoiceYr]={3} ))";
                sql_query += " ORDER BY [Uniqueid] DESC";

                // Only the escaped client code is text; id, period and year were parsed as ints.
                sql_query = string.Format(sql_query, new object[] { SqlEscape(codeNo), invoiceId, invoicePeriod, invoiceYear });

                int idx = invoiceYear;
                int AmendmentInYear = 0, AmendmentInPeriod = 0, AmendmentInVoucherId = 0;
                dc = new dataConnSQL(DB.ID, idx);
                // Walks the year databases from the invoice's year upward until dataConnSQL has no
                // database for a year (entDb is null). A later year's valid match overwrites an
                // earlier one, so the last year with a match wins.
                while (dc.entDb != null)
                {
                    DataSet ds = dc.FillDataset(sql_query, CommandType.Text);
                    DataTable dt = ds.Tables[0];

                    if (dt.Rows.Count > 0)
                    {
                        DataRow dr = dt.Rows[0];

                        bool valid = true;

                        long tmp_OrgInvId = 0; long.TryParse(string.Concat(dr["OrgInvId"]), out tmp_OrgInvId);
                        long tmp_OrgInvoicePeriod = 0; long.TryParse(string.Concat(dr["OrgInvoicePeriod"]), out tmp_OrgInvoicePeriod);
                        long tmp_OrgInvoiceOrgYr = 0; long.TryParse(string.Concat(dr["InvoiceOrgYr"]), out tmp_OrgInvoiceOrgYr);

                        long tmp_BaseInvId = 0; long.TryParse(string.Concat(dr["BaseInvId"]), out tmp_BaseInvId);
                        long tmp_BaseInvoicePeriod = 0; long.TryParse(string.Concat(dr["BaseInvoicePeriod"]), out tmp_BaseInvoicePeriod);
                        long tmp_BaseInvoiceOrgYr = 0; long.TryParse(string.Concat(dr["BaseInvoiceYr"]), out tmp_BaseInvoiceOrgYr);

                        // A row is rejected only when its base triple is fully set and differs
                        // from the requested invoice in id, period and year all at once.
                        if (tmp_BaseInvId != 0 && tmp_BaseInvoicePeriod != 0 && tmp_BaseInvoiceOrgYr != 0)
                            if (tmp_BaseInvId != invoiceId && tmp_BaseInvoicePeriod != invoicePeriod && tmp_BaseInvoiceOrgYr != invoiceYear) valid = false;

                        if (valid)
                        {
                            isFoundCombinBaseAndAmendment = true;

                            AmendmentInYear = idx;
                            // Convert.ToInt16 accepts values up to 32767; a larger period or
                            // invoice id throws OverflowException and produces the failed reply.
                            AmendmentInPeriod = System.Convert.ToInt16(dr["period"]);
                            AmendmentInVoucherId = System.Convert.ToInt16(dr["InvId"]);
                        }
                    }

                    idx = idx + 1;
                    dc = new dataConnSQL(DB.ID, idx);
                }

                // With no earlier amendment, the invoice itself is amended.
                if (!isFoundCombinBaseAndAmendment)
                {
                    dc = new dataConnSQL(DB.ID, fin_year);
                    invId = dc.ExecSclrQry("usp_gst_Invoice", "@action~@codeNo~@period~@supplytype~@invoiceId~@invoicePeriod~@invoice_db_year",
                                            new object[] { InvoiceHandler.Action.SP_AMEND_INVOICE, codeNo, period, supply_type, invoiceId, invoicePeriod, invoiceYear });
                }
                else
                {
                    // A new amendment is allowed only for a period after the one in which the invoice was last amended.
                    DateTime amendmentDate = new DateTime(AmendmentInYear + ((AmendmentInPeriod >= 1 && AmendmentInPeriod <= 3) ? 1 : 0), AmendmentInPeriod, 01);
                    // Example: amended in period 2 of 2021, which is February 2022, while filing
                    // period 3 of 2021, which is March 2022, passes. Filing period 1 (January
                    // 2022) or period 2 throws instead. Both periods must be months 1–12 for these
                    // constructors.
                    DateTime currentPeriodToBeFiled = new DateTime(fin_year + ((period >= 1 && period <= 3) ? 1 : 0), period, 01);

                    if (amendmentDate >= currentPeriodToBeFiled) throw new Exception("This Invoice is already amended in " + amendmentDate.ToString("MMM, yyyy"));

                    dc = new dataConnSQL(DB.ID, fin_year);
                    // The earlier amendment's year, period and invoice id are passed so the new
                    // amendment starts from it.
                    invId = dc.ExecSclrQry("usp_gst_Invoice",
                        "@action~@codeNo~@period~@supplytype~@invoiceId~@invoicePeriod~@invoice_db_year~@srcDBYear~@srcDBPeriod~@srcDBVoucherId",
                        new object[] { InvoiceHandler.Action.SP_GSTDB_AMEND_INVOICE, codeNo, period, supply_type, invoiceId, invoicePeriod, invoiceYear, AmendmentInYear, AmendmentInPeriod, AmendmentInVoucherId });
                }
            }
            else
            {
                dc = new dataConnSQL(DB.ID, fin_year);
                invId = dc.ExecSclrQry("usp_gst_Invoice", "@action~@codeNo~@period~@supplytype~@invoiceId~@invoicePeriod~@invoice_db_year",
                                        new object[] { InvoiceHandler.Action.SP_AMEND_INVOICE, codeNo, period, supply_type, invoiceId, invoicePeriod, invoiceYear });
            }
            
            // dc is the connection that made the last procedure call, so this reads the error of
            // the amendment call itself.
            if (!string.IsNullOrEmpty(dc.LastError)) throw new Exception(dc.LastError);

            // key[4] is read only for b2cs natures, where it must therefore exist.
            isMergeB2CS = (key[3].ToLower() == "b2cs" && !string.IsNullOrEmpty(key[4].Trim()));

            // invId is the procedure's scalar result; a null result makes ToString throw and
            // produces the failed reply.
            string href = "GSTR1/addnewOutwards.htm?invoiceid=" + invId.ToString();
            json = "{ \"status\":\"success\", \"href\": \"" + href + "\" }";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Creates an amendment of a credit or debit note. usp_gst_DCNote with QryTyp 38 receives the
    /// note id from the first ^ field of win_val, plus the client, supply type and period. Its
    /// scalar result becomes the dcnoteid of the returned entry page link.
    /// </summary>
    private void createAmdInvoiceDC()
    {
        // amend databse
        string win_val = nvc["win_val"];
        int period = int.Parse(nvc["period"]);
        int fin_year = int.Parse(nvc["fin_year"]);
        string supply_type = nvc["supply_type"];

        try
        {
            string[] key = win_val.Split('^');
            object id = null;

            string sGstnDbName = new EvraNia.Function.Function().GetDatabaseString(DB.ID, fin_year);
            using (SqlConnection conn = new SqlConnection(sGstnDbName))
            {
                conn.Open();
                try
                {
                    SqlCommand cmd = new SqlCommand("usp_gst_DCNote", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@QryTyp", 38));
                    cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@supplytype", supply_type));
                    cmd.Parameters.Add(new SqlParameter("@noteid", int.Parse(key[0])));
                    cmd.Parameters.Add(new SqlParameter("@Period", period));

                    // yeardb is optional; a value without BrineVik is treated as a four-digit year
                    // and shortened to its last two digits, so 2021 becomes BrineVik21.
                    if (nvc["yeardb"] != null)
                    {
                        string sYeardb = nvc["yeardb"];
                        if (sYeardb.IndexOf("BrineVik") < 0) sYeardb = "BrineVik" + sYeardb.Substring(2, 2);

                        cmd.Parameters.Add(new SqlParameter("@yeardb", sYeardb));
                    }

                    id = new dataConnSQLGST().ExecuteScalar(DB.ID, fin_year, cmd);
                }
                catch (Exception ex)
                {
                    // Rethrown so that the outer catch builds the failed reply.
                    throw ex;
                }
                conn.Close();
            }

            string href = "GSTR1/addnewDCNotes.htm?dcnoteid=" + id.ToString();
            json = "{ \"status\":\"success\", \"href\": \"" + href + "\" }";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Lists notes for amendment through usp_gst_DCNote with QryTyp 37, passing the client, period,
    /// supply type, party id and the optional GSTIN and name, which are empty when absent. The
    /// result is returned as table invoiceList.
    /// </summary>
    private void DC2AMND()
    {
        int id = int.Parse(nvc["id"]);
        int period = int.Parse(nvc["period"]);
        int fin_year = int.Parse(nvc["fin_year"]);
        string supply_type = nvc["supply_type"];

        string GSTIN_UID = (nvc["GSTIN_UID"] != null) ? nvc["GSTIN_UID"].ToString() : "";
        string cName = (nvc["cName"] != null) ? nvc["cName"].ToString() : "";

        try
        {
            DataSet ds = new DataSet();
            dataConnSQL dc = new dataConnSQL(DB.ID, Convert.ToInt32(fin_year));
            ds = dc.FillDataset("usp_gst_DCNote", "@QryTyp~@codeNo~@period~@supplytype~@autoId~@cgstin~@cname",
                                    new object[] { 37, codeNo, period, supply_type, id, GSTIN_UID, cName });

            ds.Tables[0].TableName = "invoiceList";

            Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, setting);

            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Lists a party's invoices from earlier periods for amendment. It visits each earlier period's
    /// year database on one connection and collects the results of usp_gst_Invoice action 6 into
    /// one DataSet. When Session FormType is 4 it walks back by quarters, up to 18 months.
    /// Otherwise it walks by months from April of the previous financial year, or from April of the
    /// current one when filing October onward. The walk never starts before July 2017. id is
    /// optional and defaults to 0.
    /// </summary>
    private void PartyInvoiceLst()
    {
        int sorRID = 0;
        int.TryParse(nvc["id"], out sorRID);

        int period = int.Parse(nvc["period"]);
        int fin_year = int.Parse(nvc["fin_year"]);
        string supply_type = nvc["supply_type"];

        string GSTIN_UID = nvc["GSTIN_UID"];
        string cName = nvc["cName"];

        try
        {
            DataSet ds = new DataSet();
            string sGstnDbName = new EvraNia.Function.Function().GetDatabaseString(DB.ID, fin_year);

            using (SqlConnection conn = new SqlConnection(sGstnDbName))
            {
                conn.Open();

                int iFormType = 0;
                int.TryParse(string.Concat(Session["FormType"]), out iFormType);
                // Quarterly mode needs a period of 21 to 24; any other value leaves qtr at 0 and
                // the DateTime constructor throws.
                if (iFormType == 4)
                {
                    //only for Quaterly filing, 

                    int qtr = 0;
                    switch (period)
                    {
                        // Quarter codes map to their first calendar month: 21 April, 22 July, 23
                        // October, 24 January.
                        case 21: qtr = 4; break;
                        case 22: qtr = 7; break;
                        case 23: qtr = 10; break;
                        case 24: qtr = 1; break;
                    }
                    // This also sets the shared year field.
                    year = fin_year;
                    DateTime d = new DateTime(year, qtr, 1);
                    if (qtr == 1) d = new DateTime(year + 1, qtr, 1);

                    // Trace for period 22 and fin_year 2021: d is 1 July 2021 and the walk starts
                    // 1 January 2020. It visits six quarters, beginning January 2020, April 2020,
                    // July 2020, October 2020, January 2021 and April 2021, and stops before d.
                    DateTime d_new = d.AddMonths(-18);
                    if (d_new < new DateTime(2017, 7, 1))
                        d_new = new DateTime(2017, 7, 1);

                    for (; d_new < d; d_new = d_new.AddMonths(3))
                    {
                        string dbName = string.Empty;

                        // January to March belong to the financial year that began the previous
                        // April, so January 2020 reads the 2019 database.
                        int yearFromDate = d_new.Year;
                        if (d_new.Month == 1 || d_new.Month == 2 || d_new.Month == 3)
                            yearFromDate = d_new.Year - 1;

                        dbName = new EvraNia.Function.Function().GetDatabaseName(DB.ID, yearFromDate);
                        // A missing year database aborts the whole list; the message names the
                        // calendar year of the visited period.
                        if (string.IsNullOrEmpty(dbName))
                            throw new Exception("Database not exists for year " + d_new.Year + ".");

                        // ChangeDatabase switches the open connection rather than opening a new
                        // one for each period.
                        conn.ChangeDatabase(dbName);

                        SqlCommand cmd = new SqlCommand("usp_gst_Invoice", conn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@action", 6));
                        cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));

                        int invoicePeriod = 0;
                        // The visited quarter is sent as its code in @period, while @invoicePeriod
                        // carries the period being filed.
                        switch (d_new.Month)
                        {
                            case 4: case 5: case 6: invoicePeriod = 21; break;
                            case 7: case 8: case 9: invoicePeriod = 22; break;
                            case 10: case 11: case 12: invoicePeriod = 23; break;
                            case 1: case 2: case 3: invoicePeriod = 24; break;
                        }
                        cmd.Parameters.Add(new SqlParameter("@period", invoicePeriod));

                        cmd.Parameters.Add(new SqlParameter("@invoicePeriod", period));
                        cmd.Parameters.Add(new SqlParameter("@amendInYear", fin_year));
                        cmd.Parameters.Add(new SqlParameter("@supplytype", supply_type));
                        cmd.Parameters.Add(new SqlParameter("@SupplierOrReceipentID", sorRID));
                        cmd.Parameters.Add(new SqlParameter("@cname", cName));
                        cmd.Parameters.Add(new SqlParameter("@GSTIN", GSTIN_UID));
                        new dataConnSQLGST().Fill(cmd, ds);
                    }
                }
                else
                {
                    // Trace for fin_year 2021: period 8 gives d of 1 August 2021 and walks April
                    // 2020 to July 2021, 16 months. Period 11 is after 30 September 2021, so the
                    // walk covers April to October 2021, 7 months. Period 2 gives 1 February 2022,
                    // also after September, so it walks April 2021 to January 2022.
                    DateTime d = new DateTime(fin_year, period, 1);
                    switch (period)
                    { case 1: case 2: case 3: d = new DateTime(fin_year + 1, period, 1); break; }

                    bool dtdiff = false;
                    if (d > new DateTime(fin_year, 09, 30)) dtdiff = true;

                    DateTime d_new = new DateTime(fin_year - 1, 04, 1);
                    // Starts are floored at 1 July 2017, which affects fin_year 2018 and earlier.
                    if (d_new < new DateTime(2017, 7, 1)) d_new = new DateTime(2017, 7, 1); // set to GST start date

                    if (dtdiff) d_new = new DateTime(fin_year, 04, 01);

                    for (; d_new < d; d_new = d_new.AddMonths(1))
                    {
                        string dbName = string.Empty;

                        int yearFromDate = d_new.Year;
                        if (d_new.Month == 1 || d_new.Month == 2 || d_new.Month == 3)
                            yearFromDate = d_new.Year - 1;

                        dbName = new EvraNia.Function.Function().GetDatabaseName(DB.ID, yearFromDate);
                        if (string.IsNullOrEmpty(dbName))
                            throw new Exception("Database not exists for year " + d_new.Year + ".");

                        conn.ChangeDatabase(dbName);

                        SqlCommand cmd = new SqlCommand("usp_gst_Invoice", conn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@action", 6));
                        cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));

                        // Monthly mode sends the calendar month number of the visited month.
                        cmd.Parameters.Add(new SqlParameter("@period", d_new.Month));
                        cmd.Parameters.Add(new SqlParameter("@invoicePeriod", period));

                        cmd.Parameters.Add(new SqlParameter("@amendInYear", fin_year));
                        cmd.Parameters.Add(new SqlParameter("@supplytype", supply_type));
                        cmd.Parameters.Add(new SqlParameter("@SupplierOrReceipentID", sorRID));
                        cmd.Parameters.Add(new SqlParameter("@cname", cName));
                        cmd.Parameters.Add(new SqlParameter("@GSTIN", GSTIN_UID));

                        new dataConnSQLGST().Fill(cmd, ds);
                    }
                }

            }
            // The first table of the collected DataSet is named invoiceList for the page.
            ds.Tables[0].TableName = "invoiceList";

            Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, setting);

            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Builds the home summary of a return form for a period. It first recalculates note line
    /// totals through DCNoteHandler.UpdateLineItemTotal. It then reads the form's filing records
    /// from the office database and the summary from the form's summary procedure in the year
    /// database. For GSTR1, the rows of usp_gst_del3Bdata_othcomm are added to the same summary
    /// table. The reply carries the filing date and serial number for the period's month, or null,
    /// and the summary rows.
    /// </summary>
    private void InitSupplyDtl()
    {
        codeNo = codeNo;
        year = int.Parse(nvc["year"]);
        period = int.Parse(nvc["period"]);

        string formNo = nvc["formNo"];

        DataTable dtFilingEntry = new DataTable("filingEntry");
        DataTable dtSupRec = new DataTable("summary");

        try
        {
            try
            {
                DCNoteHandler dhcn = new DCNoteHandler();
                // A failure here is rewrapped with the module name so that it can be told apart
                // from summary errors.
                dhcn.UpdateLineItemTotal(codeNo, period, year, nvc["supply_type"]);
            }
            catch (Exception ex)
            {
                throw new Exception("Fault Module Name->UpdateLineItemTotal. " + ex.Message);
            }
            
            string sGstDbName = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.OfficeDB, 0);
            // Filing records are queried for software id 16 and the year written as a span, 2021
            // giving "2021-2022".
            dtFilingEntry = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0)
                                .FillDataset("uspGetFilingDetail", "@CodeNo~@FormNo~@SoftwareId~@Yr", 
                                            new object[] { codeNo, formNo, 16, year.ToString() + "-" + (year + 1) })
                                .Tables[0];
            dtFilingEntry.TableName = "filingEntry";

            sGstDbName = new EvraNia.Function.Function().GetDatabaseString(DB.ID, year);
            using (SqlConnection conn = new SqlConnection(sGstDbName))
            {
                conn.Open();

                SqlCommand cmd = null;

                // Form names are compared after trimming and upper-casing. The GSTR1 and GSTR2
                // procedures take @codeNoNew and @periodNew, while GSTR4 and GSTR6 take @codeNo
                // and @period. Any other form leaves cmd null, which ends in the catch.
                if (nvc["formNo"].ToUpper().Trim() == "GSTR1")
                {
                    cmd = new SqlCommand("usp_gst_GSTR1Summary", conn);
                    cmd.Parameters.Add(new SqlParameter("@codeNoNew", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@periodNew", period));
                }
                else if (nvc["formNo"].ToUpper().Trim() == "GSTR2")
                {
                    cmd = new SqlCommand("usp_gst_GSTR2Summary", conn);
                    cmd.Parameters.Add(new SqlParameter("@codeNoNew", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@periodNew", period));
                }
                else if (nvc["formNo"].ToUpper().Trim() == "GSTR4")
                {
                    cmd = new SqlCommand("usp_gst_GSTR4Summary", conn);
                    cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@period", period));
                }
                else if (nvc["formNo"].ToUpper().Trim() == "GSTR6")
                {
                    cmd = new SqlCommand("usp_gst_GSTR6Summary", conn);
                    cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@period", period));
                }

                cmd.CommandType = CommandType.StoredProcedure;
                // Summary procedures get 120 seconds instead of the SqlCommand default of 30.
                cmd.CommandTimeout = 120;

                new dataConnSQLGST().Fill(cmd, dtSupRec);

                // if it is GSTR-1 then fetch reverse relaim details too
                if (nvc["formNo"].ToUpper().Trim() == "GSTR1")
                {
                    cmd = new SqlCommand("usp_gst_del3Bdata_othcomm", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    SqlParameter[] sqlParam = new SqlParameter[]
                        {
                            new SqlParameter("@codeno", codeNo)
                            , new SqlParameter("@year", year)
                            , new SqlParameter("@period", period)
                            , new SqlParameter("@action", "get_3b3_1_forg1home")
                        };
                    cmd.Parameters.AddRange(sqlParam);

                    // Filled into the same table as the form summary, so both row sets appear
                    // together under summary.
                    new dataConnSQLGST().Fill(cmd, dtSupRec);
                }

                conn.Close();
            }

            DataView dvFilingEntry = dtFilingEntry.DefaultView;
            // Filing records are matched on the month name from GetMonthName, so quarter code 22
            // matches July.
            dvFilingEntry.RowFilter = string.Format("[Quarter] = '{0}' And FormNo = '{1}'", GetMonthName(period), formNo);

            json = "{ \"status\": \"success\", ";
            if (dvFilingEntry.Count > 0) json += " \"filingEntryDtl\": { \"date\": \"" + dvFilingEntry[0]["FilingDate"] + "\", \"sno\": \"" + dvFilingEntry[0]["SNo"] + "\" }, ";
            else json += " \"filingEntryDtl\": null, ";

            Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

            string summary_json = Newtonsoft.Json.JsonConvert.SerializeObject(dtSupRec, setting);

            json += "\"summary\": " + summary_json + " }";
        }
        catch (Exception ex)
        {
            json = "{ \"status\": \"success\", \"data\": \"" + ex.Message + "\" }";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Returns the full month name for a period. Quarter codes map to their first month (21 April,
    /// 22 July, 23 October, 24 January), and months 1–12 are used directly. Values 13–20, values
    /// above 24 and values below 1 reach the DateTime constructor unchanged and throw
    /// ArgumentOutOfRangeException. The name follows the current culture, which has to agree with
    /// the names stored in the filing records' Quarter column.
    /// </summary>
    private string GetMonthName(int period)
    {
        if (period > 12)
        {
            switch (period)
            {
                case 21: period = 4; break;
                case 22: period = 7; break;
                case 23: period = 10; break;
                case 24: period = 1; break;
            }
        }

        DateTime d = new DateTime(1900, period, 1);
        return d.ToString("MMMM");
    }

    /// <summary>
    /// Deletes every invoice of the client for a supply type in one or more periods, from the
    /// amendment tables when amendment is Y and from the base tables otherwise.
    /// </summary>
    private void DeleteAllInvoice()
    {
        year = int.Parse(nvc["year"]);
        int period = int.Parse(nvc["period"]);
        string supply_type = nvc["supply_type"];

        bool isAmended = (!string.IsNullOrEmpty(nvc["amendment"])) ? nvc["amendment"].ToUpper() == "Y" : false;

        try
        {
            InvoiceHandler obj = new InvoiceHandler();
            int[] prdList = new int[] { period };

            // Example: 5 or 22 deletes one period, while 15 or 30 deletes all sixteen periods,
            // months 1–12 and quarters 21–24. Values below 1 are passed through as a single
            // period.
            if (period > 12 && (period < 21 || period > 24)) // a quarter (21 to 24) is its own period, as in the invoice list
                prdList = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 21, 22, 23, 24 };

            foreach (int prd in prdList)
            {
                if (isAmended) obj.DeleteAllAmendmentInvoice(codeNo, year, prd, supply_type);
                else obj.DeleteAllInvoice(codeNo, year, prd, supply_type);
            }

            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Cancels a selection of e-invoices posted as JSON {data:[{period, invid, stat}]}, checking
    /// each invoice's period for a transfer lock first. Invoices that fail with message e01 are
    /// counted, and the reply says how many could not be cancelled. Any other error stops the loop
    /// and is returned with status warning. Only non-amended requests with an e-invoice solution
    /// type run; otherwise json keeps its starting value.
    /// </summary>
    private void CancelInvoiceWithSelection()
    {
        year = int.Parse(nvc["year"]);
        string supply_type = nvc["supply_type"];
        string return_filed = nvc["return_filed"];
        // invsoltyp must be present; it is converted to a Solution value.
        Solution invSolType = (Solution)Convert.ToInt32(nvc["invsoltyp"].ToString());

        bool isAmended = (!string.IsNullOrEmpty(nvc["amendment"])) ? nvc["amendment"].ToUpper() == "Y" : false;

        try
        {
            if (!isAmended)
            {
                if (invSolType == Solution.einv || invSolType == Solution.einv_ewaybill) // einvoice
                {
                    string invoiceNoStyle = string.Empty;
                    string data = string.Empty;

                    using (Stream st = Request.InputStream)
                    { StreamReader sr = new StreamReader(st); data = sr.ReadToEnd(); }

                    InvoiceHandler obj = new InvoiceHandler();

                    object jo = JsonConvert.DeserializeObject(data);

                    JArray JArr = (JArray)((JObject)jo).Property("data").Value;

                    int cntFailed = 0;
                    int cntSuccess = 0;
                    foreach (JToken jt in JArr)
                    {
                        int period = int.Parse(jt["period"].ToString());
                        int invId = int.Parse(jt["invid"].ToString());
                        string irnNo = jt["stat"].ToString();

                        try
                        {
                            // CILOCK CHECK 
                            DataTable dtTransferStatus = new InvoiceHandler().CheckCILock(codeNo, period, year, supply_type);
                            // TransferStatus success from CheckCILock means the period was already
                            // transferred for filing. The invoice is then refused, with GSTR-1
                            // named for outward supply and GSTR-3B otherwise.
                            if (dtTransferStatus.Rows[0]["TransferStatus"].ToString() == "success")
                            {
                                if (supply_type == "out") //outward
                                    throw new Exception("Data locked due to transferred for filing of GSTR-1");
                                else
                                    throw new Exception("Data locked due to transferred for filing of GSTR-3B");
                            }

                            // stat equal to 1A sets the last flag of CancelInvoice.
                            obj.CancelInvoice(codeNo, year, period, invId, supply_type, return_filed, irnNo == "1A");
                            cntSuccess = cntSuccess + 1;
                        }
                        catch (Exception ex) // check for already amend exception
                        {
                            // e01 is counted and the loop continues with the next invoice.
                            if (!string.IsNullOrEmpty(ex.Message) && ex.Message == "e01") cntFailed = cntFailed + 1;
                            else throw ex;
                        }
                    }

                    if (cntFailed > 0)
                    {
                        string sInformMsg = "Invoice can not be Cancel as it is already Amended !";
                        // Example: with three selected and one e01, the reply is "1 invoice(s) can
                        // not be Cancel..." with successCount 2 and failedCount 1; with no success
                        // the shorter message is used.
                        if (cntSuccess > 0) sInformMsg = cntFailed.ToString() + " invoice(s) can not be Cancel due to already Amended !";

                        json = "{\"status\":\"success_error\", \"data\":\"" + sInformMsg + "\", \"successCount\":" + cntSuccess + ", \"failedCount\":" + cntFailed + "}";
                    }
                    else
                        json = "{\"status\":\"success\"}";
                }
            }
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"warning\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Deletes a selection of invoices posted as JSON {data:[{period, invid, stat, inum}]}.
    /// Amendments go through DeleteAmendmentInvoice, and other invoices through DeleteInvoice after
    /// the e-invoice transfer-lock check. This method runs no transaction, so deletions finished
    /// before an error other than e01 stay done. e01 failures are counted and reported as
    /// success_error with both counts.
    /// </summary>
    private void DeleteInvoiceWithSelection()
    {
        year = int.Parse(nvc["year"]);
        string supply_type = nvc["supply_type"];
        string return_filed = nvc["return_filed"];
        Solution invSolType = (Solution)Convert.ToInt32(nvc["invsoltyp"].ToString());
        bool isAmended = (!string.IsNullOrEmpty(nvc["amendment"])) ? nvc["amendment"].ToUpper() == "Y" : false;

        try
        {
            string invoiceNoStyle = string.Empty;
            string data = string.Empty;

            using (Stream st = Request.InputStream)
            { StreamReader sr = new StreamReader(st); data = sr.ReadToEnd(); }

            InvoiceHandler obj = new InvoiceHandler();

            object jo = JsonConvert.DeserializeObject(data);

            JArray JArr = (JArray)((JObject)jo).Property("data").Value;

            int cntFailed = 0;
            int cntSuccess = 0;
            foreach (JToken jt in JArr)
            {
                int period = int.Parse(jt["period"].ToString());
                long invId = long.Parse(jt["invid"].ToString());
                string irnNo = jt["stat"].ToString();

                string inum = "";
                // Every entry must contain inum; an empty value is passed on as an empty string.
                if (!string.IsNullOrEmpty(jt["inum"].ToString()))
                    inum = jt["inum"].ToString();

                try
                {
                    if (isAmended)
                        obj.DeleteAmendmentInvoice(codeNo, year, period, invId, supply_type);
                    else
                    {
                        // Only e-invoice solution types check the lock; amendments skip it
                        // entirely.
                        if (invSolType == Solution.einv || invSolType == Solution.einv_ewaybill) // einvoice
                        {
                            // CILOCK CHECK 
                            DataTable dtTransferStatus = new InvoiceHandler().CheckCILock(codeNo, period, year, supply_type);
                            if (dtTransferStatus.Rows[0]["TransferStatus"].ToString() == "success")
                            {
                                if (supply_type == "out") //outward
                                    throw new Exception("Data locked due to transferred for filing of GSTR-1");
                                else
                                    throw new Exception("Data locked due to transferred for filing of GSTR-3B");
                            }
                        }

                        obj.DeleteInvoice(codeNo, year, period, invId, supply_type, return_filed, irnNo == "1A", inum);
                    }
                    cntSuccess = cntSuccess + 1;
                }
                catch (Exception ex)
                {
                    if (!string.IsNullOrEmpty(ex.Message) && ex.Message == "e01") cntFailed = cntFailed + 1;
                    else throw ex;
                }
            }

            if (cntFailed > 0)
            {
                string sInformMsg = "Invoice can not be deleted as it is already Amended !";
                if (cntSuccess > 0) sInformMsg = cntFailed.ToString() + " invoice(s) can not be deleted due to already Amended !";

                json = "{\"status\":\"success_error\", \"data\":\"" + sInformMsg + "\", \"successCount\":" + cntSuccess + ", \"failedCount\":" + cntFailed + "}";
            }
            else
                json = "{\"status\":\"success\", \"data\":\"done\"}";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Deletes one invoice, or its amendment when amendment is Y, and relays the handler's result
    /// text. is1A_marked must be present.
    /// </summary>
    private void DeleteInvoice()
    {
        year = int.Parse(nvc["year"]);
        int period = int.Parse(nvc["period"]);
        long invoiceid = long.Parse(nvc["invoiceid"]);
        string supply_type = nvc["supply_type"];
        string return_filed = nvc["return_filed"];

        bool isAmended = (!string.IsNullOrEmpty(nvc["amendment"])) ? nvc["amendment"].ToUpper() == "Y" : false;

        bool is1A_marked = false;
        if (nvc["is1A_marked"].ToUpper() == "Y") is1A_marked = true;

        try
        {
            string sRetrivedQryResult = string.Empty;

            InvoiceHandler obj = new InvoiceHandler();
            if (isAmended)
                sRetrivedQryResult = obj.DeleteAmendmentInvoice(codeNo, year, period, invoiceid, supply_type);
            else
                sRetrivedQryResult = obj.DeleteInvoice(codeNo, year, period, invoiceid, supply_type, return_filed, is1A_marked);

            // For an outward invoice of a filed return that is not 1A-marked, the result is
            // embedded unquoted under invoice with data OAAdded, so in that case it must already
            // be JSON. Otherwise it is sent as the data string.
            if (!is1A_marked && supply_type == "out" && return_filed == "y")
                json = "{\"status\":\"success\", \"data\":\"OAAdded\", \"invoice\":" + sRetrivedQryResult + "}";
            else
                json = "{\"status\":\"success\", \"data\":\"" + sRetrivedQryResult + "\"}";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Deletes one line item (itemid) of an invoice or of its amendment and returns the handler's
    /// result text as data.
    /// </summary>
    private void DeleteInvoiceItem()
    {
        year = int.Parse(nvc["year"]);
        int period = int.Parse(nvc["period"]);
        int itemId = int.Parse(nvc["itemid"]);
        long invoiceid = long.Parse(nvc["invoiceid"]);
        string supply_type = nvc["supply_type"];

        bool isAmended = (!string.IsNullOrEmpty(nvc["amendment"])) ? nvc["amendment"].ToUpper() == "Y" : false;

        try
        {
            InvoiceHandler obj = new InvoiceHandler();

            string sRetrivedQryResult = string.Empty;

            if (isAmended)
                sRetrivedQryResult = obj.DeleteAmendmentInvoiceItem(codeNo, year, period, invoiceid, itemId, supply_type);
            else
                sRetrivedQryResult = obj.DeleteInvoiceItem(codeNo, year, period, invoiceid, itemId, supply_type);

            json = "{\"status\":\"success\", \"data\":\"" + sRetrivedQryResult + "\"}";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Converts a financial year and a month to the calendar year of that month: months 1–3 add
    /// one, so (2021, 2) gives 2022 and (2021, 11) gives 2021.
    /// </summary>
    private int getReportYear(int year, int month)
    {
        // get year of GSTR-1 file
        int ryear = year;
        switch (month) // get year of GSTR-1 file
        { case 1: case 2: case 3: ryear = year + 1; break; }
        return ryear;
    }

    /// <summary>
    /// Filters an invoice list in place using the report options in the request and returns the
    /// same table. It removes rows outside the datefrom/dateto range, or outside the month in
    /// periodid for mflag 3. It also removes rows whose party is not in the session table
    /// tblpartyreport, and rows whose place of supply differs from the state of statecode (mflag
    /// 4). For mflag 6 it removes registered or unregistered rows according to supplyfilter. It
    /// reads the shared year field, so the caller must set that first.
    /// </summary>
    private DataTable RemoveDataFilter(DataTable tableInvoiceList)
    {
        string datefrom = "";
        string dateto = "";
        string invType = nvc["supply_type"];
        
        string sGstnDbName = new EvraNia.Function.Function().GetDatabaseString(DB.ID, year);
        SqlConnection conn = new SqlConnection(sGstnDbName);
        conn.Open();

        // The party list is read inside a transaction committed right after the fill; the
        // connection is closed in finally even when the fill throws.
        SqlTransaction trans = conn.BeginTransaction();

        string sqlString = "select autoid,name,'R' stype from tbl_gst_RecipientsDtl where codeNo=@codeNo union all select autoid,name,'S' stype from tbl_gst_SuppliersDtl where codeNo=@codeNo ";
        SqlCommand cmd = new SqlCommand(sqlString, conn, trans);
        cmd.Parameters.AddWithValue("@codeNo", codeNo ?? string.Empty);
        SqlDataAdapter adapt = new SqlDataAdapter(cmd);
        DataTable dtPartyType = new DataTable("invoices");

        try
        {
            adapt.Fill(dtPartyType);
            trans.Commit();
        }
        finally
        {
            conn.Close();
        }

        if (nvc["datefrom"] != null) datefrom = nvc["datefrom"].ToString();
        if (nvc["dateto"] != null) dateto = nvc["dateto"].ToString();

        // mflag picks the filter mode and defaults to 1; periodid defaults to month 1.
        string prdnodatefilflg = "1";
        if (nvc["mflag"] != null) prdnodatefilflg = nvc["mflag"].ToString();

        string periodid = "1";
        if (nvc["periodid"] != null) periodid = nvc["periodid"].ToString();

        if (prdnodatefilflg == "3")
        {
            GstReporting.clspcommon cspc = new GstReporting.clspcommon();

            // For mflag 3 the range is the whole month of periodid in its calendar year. Year 2021
            // with periodid 2 gives the 1st through the 28th of February 2022, with the month name
            // supplied by clspcommon.Return_MonName.
            int reportyear = getReportYear(year, Convert.ToInt16(periodid));

            datefrom = "01-" + cspc.Return_MonName(Convert.ToInt16(periodid)) + "-" + reportyear;
            dateto = DateTime.DaysInMonth(reportyear, Convert.ToInt16(periodid)) + "-" + cspc.Return_MonName(Convert.ToInt16(periodid)) + "-" + reportyear;
        }
        // get gststatename by code
        string gstatecode = "";
        string stategstname = "";
        if (nvc["statecode"] != null)
        {
            gstatecode = nvc["statecode"].ToString();
            stategstname = gststatenamebygstcode(gstatecode);
        }

        string supplyfilter = "0";
        if (nvc["supplyfilter"] != null) supplyfilter = nvc["supplyfilter"].ToString();

        DataTable dt_pre = null;
        // Without the session party table, the party filter is skipped.
        if (Session["tblpartyreport"] != null)
            dt_pre = (System.Data.DataTable)Session["tblpartyreport"];
        DataTable dtInvoiceList = tableInvoiceList;
        DataRow[] dd = null;




        string idt = "";
        string cname = "";
        string type = "";
        string statename = "";
        string state = "";
        string strCname = "";
        bool blRemove = false;

        // Walks backwards so that RemoveAt only shifts rows already visited.
        for (int i = dtInvoiceList.Rows.Count - 1; i >= 0; i--)
        {
            idt = dtInvoiceList.Rows[i]["idt"].ToString();
            cname = dtInvoiceList.Rows[i]["cname"].ToString();
            type = "";
            statename = dtInvoiceList.Rows[i]["state"].ToString();
            state = dtInvoiceList.Rows[i]["pos"].ToString();
            string ctin = dtInvoiceList.Rows[i]["ctin"].ToString();

            // The party key is cname~ctin, with null standing for a blank name, matching the cname
            // column of the session table.
            if (cname.Trim() == "")
                strCname = "null" + "~" + ctin;
            else
                strCname = cname + "~" + ctin;
            blRemove = false;

            #region date filter

            // Both dates must be given. Rows with an empty idt are removed, and dates are parsed
            // with Convert.ToDateTime in the current culture.
            if (datefrom.Trim() != "" && dateto.Trim() != "")
            {
                if (idt.Trim() != "")
                {
                    if (Convert.ToDateTime(idt) < Convert.ToDateTime(datefrom) ||
                        Convert.ToDateTime(idt) > Convert.ToDateTime(dateto))
                    {
                        dtInvoiceList.Rows.RemoveAt(i);
                        blRemove = true;
                    }
                }
                else
                {
                    dtInvoiceList.Rows.RemoveAt(i);
                    blRemove = true;
                }

            }
            #endregion

            #region party type filter
            if (!blRemove)
            {
                if (dt_pre != null)
                {
                    // Quotes are doubled so the key stays inside the Select string literal.
                    dd = dt_pre.Select("cname='" + strCname.Replace("'", "''") + "'", "");

                    if (dd.Length == 0)
                    {
                        dtInvoiceList.Rows.RemoveAt(i);
                        blRemove = true;
                    }
                }

            }
            #endregion

            #region state filter
            // blRemove guards the later filters so that a row already removed at index i is not
            // removed again. The state filter compares names after trimming and upper-casing.
            if (prdnodatefilflg == "4" && !blRemove)
            {
                if (state.Trim().ToUpper() != stategstname.Trim().ToUpper())
                {
                    dtInvoiceList.Rows.RemoveAt(i);
                }
            }

            #endregion
            #region unregistered filter
           
            if (prdnodatefilflg == "6" && !blRemove)
            {
                    // These two filters act only when _action is swoimainload or siiemainload:
                    // supplyfilter 1 drops rows without ctin, and 2 drops rows that have one.
                    if (supplyfilter == "1")
                        if ((_action == "swoimainload") || (_action == "siiemainload"))
                            if (ctin.Trim() == "")
                                dtInvoiceList.Rows.RemoveAt(i);

                    if (supplyfilter == "2")
                        if ((_action == "swoimainload") || (_action == "siiemainload"))
                            if (ctin.Trim() != "")
                                dtInvoiceList.Rows.RemoveAt(i);

            }
            #endregion



        }
        return dtInvoiceList;
    }

    private DataTable GetStateList()
    {
        TextInfo txs = new CultureInfo("en-US", false).TextInfo;
        // Works on a copy so that the removals and renames below do not touch the table returned
        // by GstComFun.
        DataTable dtState = new GstComFun().GetGstStateList().Tables[0].Copy();
        // Rows with StateCode 99 are removed from the list.
        DataRow[] dr01 = dtState.Select("StateCode=99");

        foreach (DataRow dr in dr01)
            dtState.Rows.Remove(dr);
        dtState.AcceptChanges();

        // Names are lower-cased first because ToTitleCase leaves all-capital words unchanged, so
        // TAMIL NADU becomes Tamil Nadu.
        foreach (DataRow dr in dtState.Rows)
            dr["StateName"] = txs.ToTitleCase(dr["StateName"].ToString().ToLower());
        dtState.AcceptChanges();

        return dtState;
    }

    /// <summary>
    /// Looks up the state name for a state code by matching statecodenum in a freshly built state
    /// list, returning the first match trimmed or an empty string when none matches.
    /// </summary>
    private string gststatenamebygstcode(string statecode)
    {
        DataTable dt_state = GetStateList();
        string statename = "";
        DataRow[] dr01 = null;

        dr01 = dt_state.Select("statecodenum='" + statecode + "'", "");
        if (dr01.Length > 0)
        {
            statename = dr01[0]["Statename"].ToString().Trim();
        }
        return statename;
    }

    /// <summary>
    /// Replies with the client's invoice list for a period and supply type. The reply also holds a
    /// Total table, the filing record for monthly periods, and the client's state code and GSTIN. A
    /// month or a quarter code is read as one period; any other value reads months 1–12 and merges
    /// them. Each period read is then passed to MarkAsEdited. With invoicereport 1 the list goes
    /// through RemoveDataFilter before the totals are taken, so the totals cover only the rows
    /// kept.
    /// </summary>
    private void InvoiceList()
    {
        try
        {
            year = int.Parse(nvc["year"]);
            int invoicereport = 0;  
            if (nvc["invoicereport"] != null)   invoicereport = int.Parse(nvc["invoicereport"]);
            
            
            int period = int.Parse(nvc["period"]);
            string supply_type = nvc["supply_type"];
            bool isAmended = (!string.IsNullOrEmpty(nvc["amendment"])) ? nvc["amendment"].ToUpper() == "Y" : false;

            // Optional flags: entryfilter defaults to 1, supplyfilter to 0, and staterate to -1,
            // which reaches the handler through setreprate.
            int entryflt = 1;
            if (!string.IsNullOrEmpty(nvc["entryfilter"]))
                entryflt = int.Parse(nvc["entryfilter"]);

            int quickbill = 0;
            if (!string.IsNullOrEmpty(nvc["supplyfilter"]))
                quickbill = int.Parse(nvc["supplyfilter"]);

            decimal setrate = -1;
            if (!string.IsNullOrEmpty(nvc["staterate"]))
                setrate = decimal.Parse(nvc["staterate"]);

            DataSet ds = null;
            // ClientMaster for the client and year supplies the state_code and gstin values placed
            // in the reply.
            ClientMaster cm = new ClientMaster(codeNo, Convert.ToInt32(year));
            InvoiceHandler ih = new InvoiceHandler();
            ih.setreprate = setrate;



            DataTable tableInvoiceList = null;

            int[] partPeriods = new int[] { period };
            // Example: 7 and 23 each read one period, while 0, 15 or 30 read the twelve months but
            // not the quarter codes.
            if (period < 1 || period > 12) if (period < 21 || period > 24)
                    partPeriods = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };

            foreach (int prd in partPeriods)
            {
                if (!isAmended) ds = ih.GetInvoiceList(codeNo, year, prd, supply_type, entryflt, quickbill);
                else ds = ih.GetAmendmetInvoiceList(codeNo, year, prd, supply_type, entryflt, quickbill);

                DataTable tempInvoiceList = ds.Tables[0];
                // The first period's table is kept and later tables are merged into it, so the
                // result stays in the first DataSet.
                if (tableInvoiceList == null) tableInvoiceList = tempInvoiceList; else tableInvoiceList.Merge(tempInvoiceList);

                ih.MarkAsEdited(codeNo, year, prd, supply_type);
            }
            // Total is added to that DataSet so that both serialize together.
            ds = tableInvoiceList.DataSet;


            tableInvoiceList.TableName = "Invoice";
            if (invoicereport == 1)
               tableInvoiceList= RemoveDataFilter(tableInvoiceList);

            DataTable dtTotal = new DataTable("Total");
            // Total has a RowType column plus every invoice column, and its single row holds sums
            // only for the listed amount columns that the list contains.
            dtTotal.Columns.Add(new DataColumn("RowType", typeof(string)));

            foreach (DataColumn dc in tableInvoiceList.Columns)
                dtTotal.Columns.Add(dc.ColumnName, dc.DataType);

            string[] columns = new string[] { "val", "tax", "igst", "cgst", "sgst", "cess", "ttlgst", "ttlitc" };

            DataRow drTotal = dtTotal.NewRow();
            drTotal["RowType"] = "Total";

            foreach (string columnName in columns)
                if (tableInvoiceList.Columns.Contains(columnName))
                {
                    decimal totalSum = 0;
                    // SUM over an empty table gives DBNull, whose empty text fails TryParse and
                    // leaves 0.
                    object totalVal = tableInvoiceList.Compute("SUM(" + columnName + ")", string.Empty);
                    decimal.TryParse(totalVal.ToString(), out totalSum);

                    drTotal[columnName] = totalSum;
                }

            dtTotal.Rows.Add(drTotal);
            dtTotal.AcceptChanges();

            ds.Tables.Add(dtTotal);


            string jsonFilingEntry = "null";
            // Filing records are read only for periods 1–12: GSTR1 for outward supply and GSTR2
            // for anything else.
            if (period >= 1 && period <= 12)
            {
                string formNo = (supply_type == "out") ? "GSTR1" : "GSTR2";

                DataTable dtFilingEntry = new DataTable("filingEntry");
                dataConnSQL dcGstn = new dataConnSQL(sSoftwares.OfficeDB, 0);
                // Same filing-record query as InitSupplyDtl: software id 16 and the year written
                // as a span such as 2021-2022.
                dtFilingEntry = dcGstn.FillDataset("uspGetFilingDetail", "@CodeNo~@FormNo~@SoftwareId~@Yr", new object[] { codeNo, formNo, 16, year.ToString() + "-" + (year + 1) }).Tables[0];

                dtFilingEntry.TableName = "filingEntry";

                DataView dvFilingEntry = dtFilingEntry.DefaultView;
                dvFilingEntry.RowFilter = string.Format("[Quarter] = '{0}' And FormNo = '{1}'", GetMonthName(period), formNo);

                if (dvFilingEntry.Count > 0) jsonFilingEntry = " {\"date\": \"" + dvFilingEntry[0]["FilingDate"] + "\", \"sno\": \"" + dvFilingEntry[0]["SNo"] + "\" }";
            }

            Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, setting);

            // jsonFilingEntry stays the literal null when no record matches.
            json = "{\"status\":\"success\", \"filingEntryDtl\":" + jsonFilingEntry + ", \"state_code\":\"" + cm.GetValue("state_code").ToString() + "\", \"client_gstin\":\"" + cm.GetValue("gstin").ToString() + "\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Replies with the item rows of an amended invoice as table Item. For invoiceDtlTlyAmd it
    /// reads the first ledger row of the voucher from tempdb table tbl_gst_tally_ledgers. For
    /// invoiceDtlSftAmd it asks usp_gst_ImportExportData for ItemDisplay with SubType Amended, then
    /// Monthly, then ItemDisplay1 keyed by invoiceid. Each later step runs only when the previous
    /// one returned no rows.
    /// </summary>
    private void GetInvoiceDtlAmendment()
    {
        DataSet ds = new DataSet();

        year = int.Parse(nvc["year"]);
        string type = nvc["type"];
        int period = int.Parse(nvc["period"]);
        string voucherkey = nvc["voucherkey"];

        try
        {
            string sGstnDbName = new EvraNia.Function.Function().GetDatabaseString(DB.ID, year);

            using (SqlConnection conn = new SqlConnection(sGstnDbName))
            {
                conn.Open();

                string cmdQryStr = string.Empty;
                SqlCommand cmd = null;

                if ("invoiceDtlTlyAmd" == _action)
                {
                    // ROW_NUMBER ordered by LIST_Id numbers the voucher's ledger rows so that sr =
                    // 1 keeps only the first. Its amount becomes txval as an absolute value, and
                    // the tax columns are NULL.
                    cmdQryStr = @";WITH cte AS ( 
                                SELECT ROW_NUMBER() OVER(ORDER BY b.LIST_Id) sr, b.* FROM tempdb.dbo.tbl_gst_tally_ledgers b 
                                WHERE b.client_id = @codeNo and b.voucherkey = @voucherkey ) ";

                    cmdQryStr += "SELECT cte.AutoId autoid, sr, NULL hsn_sc, NULL [desc], NULL qty, ABS(amount) txval, NULL irt, NULL iamt, NULL crt, NULL camt, NULL srt, NULL samt, NULL ty FROM cte WHERE sr = 1";

                    cmd = new SqlCommand(cmdQryStr, conn);
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@voucherkey", voucherkey));
                    cmd.Parameters.Add(new SqlParameter("@year", year));
                    cmd.Parameters.Add(new SqlParameter("@branchid", ClientMaster.BranchId));
                }
                else if ("invoiceDtlSftAmd" == _action)
                {
                    cmd = new SqlCommand("usp_gst_ImportExportData", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@codeNoNew", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@purposeNew", "ItemDisplay"));
                    cmd.Parameters.Add(new SqlParameter("@VoucherKey", voucherkey));
                    cmd.Parameters.Add(new SqlParameter("@finyearNew", year));
                    cmd.Parameters.Add(new SqlParameter("@periodNew", period));
                    cmd.Parameters.Add(new SqlParameter("@SubType", "Amended"));
                    cmd.Parameters.Add(new SqlParameter("@typeNew", type));
                    cmd.Parameters.Add(new SqlParameter("@BranchidNew", ClientMaster.BranchId));
                }

                SqlDataAdapter adapt = new SqlDataAdapter(cmd);
                adapt.Fill(ds);
                // Each fallback starts a new DataSet so the empty result does not remain as
                // Tables[0].
                if (ds.Tables[0].Rows.Count == 0 && "invoiceDtlSftAmd" == _action)
                {
                    ds = new DataSet();
                    cmd = new SqlCommand("usp_gst_ImportExportData", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@codeNoNew", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@purposeNew", "ItemDisplay"));
                    cmd.Parameters.Add(new SqlParameter("@VoucherKey", voucherkey));
                    cmd.Parameters.Add(new SqlParameter("@finyearNew", year));
                    cmd.Parameters.Add(new SqlParameter("@periodNew", period));
                    cmd.Parameters.Add(new SqlParameter("@SubType", "Monthly"));
                    cmd.Parameters.Add(new SqlParameter("@typeNew", type));
                    cmd.Parameters.Add(new SqlParameter("@branchidNew", ClientMaster.BranchId));
                    new dataConnSQLGST().Fill(cmd, ds);
                }

                if (ds.Tables[0].Rows.Count == 0 && "invoiceDtlSftAmd" == _action)
                {
                    ds = new DataSet();
                    cmd = new SqlCommand("usp_gst_ImportExportData", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@codeNoNew", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@purposeNew", "ItemDisplay1"));
                    // The last fallback uses invoiceid instead of voucherkey, so invoiceid must be
                    // present when it runs.
                    cmd.Parameters.Add(new SqlParameter("@VoucherKey", nvc["invoiceid"].ToString()));
                    cmd.Parameters.Add(new SqlParameter("@finyearNew", year));
                    cmd.Parameters.Add(new SqlParameter("@periodNew", period));
                    cmd.Parameters.Add(new SqlParameter("@SubType", "Monthly"));
                    cmd.Parameters.Add(new SqlParameter("@typeNew", type));
                    cmd.Parameters.Add(new SqlParameter("@branchidNew", ClientMaster.BranchId));
                    new dataConnSQLGST().Fill(cmd, ds);
                    
                }

                conn.Close();

                ds.Tables[0].TableName = "Item";

                Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
                setting.Formatting = Newtonsoft.Json.Formatting.None;
                setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

                json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, setting);

                json = "{\"status\":\"success\", \"data\":" + json + "}";
            }
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Replies with an invoice and its items from InvoiceHandler.GetInvoiceTally, naming the first
    /// two tables Invoice and Item; SorRID is optional and defaults to 0.
    /// </summary>
    private void InvoiceDetailTally()
    {
        try
        {
            string invoiceNoStyle = nvc["type"];
            year = int.Parse(nvc["year"]);
            int period = int.Parse(nvc["period"]);
            int invoiceId = int.Parse(nvc["invoiceid"]);

            int sorRID = 0;
            int.TryParse(nvc["SorRID"], out sorRID);

            DataSet dsTemp = new DataSet();

            InvoiceHandler ih = new InvoiceHandler();
            dsTemp = ih.GetInvoiceTally(codeNo, year, period, invoiceId, sorRID);

            dsTemp.Tables[0].TableName = "Invoice";
            dsTemp.Tables[1].TableName = "Item";

            Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

            json = Newtonsoft.Json.JsonConvert.SerializeObject(dsTemp, setting);

            json = "{\"status\":\"success\", \"data\":" + json + "}";

        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Replies with one invoice or note, its items and a Total table. Credit and debit notes come
    /// from DCNoteHandler and other documents from InvoiceHandler, base or amendment as requested.
    /// For e-invoice solution types the transfer-lock status is added as table Gsttransfer when
    /// CheckCILock returns rows.
    /// </summary>
    private void InvoiceDetail()
    {
        try
        {
            year = int.Parse(nvc["year"]);
            int period = int.Parse(nvc["period"]);
            long invoiceid = long.Parse(nvc["invoiceid"]);

            int sorRID = 0;
            // SorRID and yearOfMstTbl are optional and default to 0.
            int.TryParse(nvc["SorRID"], out sorRID);

            int yearOfMstTbl = 0;
            int.TryParse(nvc["yearOfMstTbl"], out yearOfMstTbl);

            string supply_type = nvc["supply_type"];
            string invoiceNoStyle = nvc["type"];
            bool isAmended = (!string.IsNullOrEmpty(nvc["amendment"])) ? nvc["amendment"].ToUpper() == "Y" : false;
            // A missing soltyp converts to 0, since Convert.ToInt32 returns 0 for a null string.
            Solution solutionType = (Solution)Convert.ToInt32(nvc["soltyp"]);

            DataSet ds = new DataSet();

            if (invoiceNoStyle == "CreditNote" || invoiceNoStyle == "DebitNote")
            {
                DCNoteHandler obj = new DCNoteHandler();
                // CreditNote reads the out side and DebitNote the in side; the last argument is 1
                // for amendments.
                ds = obj.GetDCNote(codeNo, year, period, invoiceid, (invoiceNoStyle == "CreditNote" ? "out" : "in"), isAmended ? 1 : 0);
            }
            else
            {
                InvoiceHandler obj = new InvoiceHandler();
                if (isAmended)
                    ds = obj.GetAmendmentInvoice(codeNo, year, period, invoiceid, sorRID, supply_type, yearOfMstTbl);
                else
                    ds = obj.GetInvoice(codeNo, year, period, invoiceid, sorRID, supply_type);
            }

            ds.Tables[0].TableName = "Invoice";
            ds.Tables[1].TableName = "Item";

            // A third table is named EInvoice only for a base document read without a type value.
            if (ds.Tables.Count == 3 && !isAmended && invoiceNoStyle == null)
                ds.Tables[2].TableName = "EInvoice";

            if (solutionType == Solution.einv || solutionType == Solution.einv_ewaybill) // einvoice
            {
                // CILOCK CHECK 
                DataTable dtTransferStatus = new InvoiceHandler().CheckCILock(codeNo, period, year, supply_type);
                if (dtTransferStatus.Rows.Count > 0)
                {
                    dtTransferStatus.TableName = "Gsttransfer";
                    ds.Tables.Add(dtTransferStatus);
                }
            }

            DataTable dtTotal = new DataTable("Total");

            foreach (DataColumn dc in ds.Tables[1].Columns)
                dtTotal.Columns.Add(dc.ColumnName.ToLower(), dc.DataType);

            DataRow drTotal = dtTotal.NewRow();

            string[] columns = new string[] { "total", "discount", "txval", "iamt", "camt", "samt", "cessamt", "igstavbl"
                                        , "cgstavbl", "sgstavbl", "cessavbl", "igstused", "cgstused", "sgstused", "cessused", "csamtqty" };

            foreach (string columnName in columns)
                if (ds.Tables[1].Columns.Contains(columnName))
                {
                    decimal totalSum = 0;
                    // Sums cover all item rows; an empty table leaves 0, as in InvoiceList.
                    object totalVal = ds.Tables[1].Compute("SUM(" + columnName + ")", string.Empty);
                    decimal.TryParse(totalVal.ToString(), out totalSum);

                    drTotal[columnName] = totalSum;
                }

            dtTotal.Rows.Add(drTotal);
            dtTotal.AcceptChanges();

            ds.Tables.Add(dtTotal);

            Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, setting);

            json = "{\"status\":\"success\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Replies with the office database's country list, ordered by name, as table tblcntry.
    /// </summary>
    private void loadcountrylist()
    {
        try
        {
            DataSet ds = new DataSet();
            dataConnSQL dc = new dataConnSQL(sSoftwares.OfficeDB, 0);
            DataSet ds1 = dc.FillDataset("Select * From tbl_co_CountryList Order By CountryName", CommandType.Text);
            // Copied because a DataTable can belong to only one DataSet, and the fetched table
            // already belongs to ds1.
            DataTable dt1 = ds1.Tables[0].Copy();
            dt1.TableName = "tblcntry";
            ds.Tables.Add(dt1);

            Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, setting);


            json = "{\"status\":\"success\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Replies with the data the invoice entry page needs on load, from
    /// InvoiceHandler.InvoicePageLoad; on failure the message is under msg rather than data.
    /// </summary>
    private void CreateInvoiceLoad()
    {
        try
        {
            InvoiceHandler obj = new InvoiceHandler();

            DataSet ds = obj.InvoicePageLoad(codeNo, Convert.ToInt32(nvc["year"]), nvc["supply_type"]);

            Newtonsoft.Json.JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

            json = Newtonsoft.Json.JsonConvert.SerializeObject(ds, setting);


            json = "{\"status\":\"success\", \"data\":" + json + "}";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("msg", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Saves one invoice line from the JSON body in a single transaction. When invoiceid is 0 it
    /// first creates a header row with the next invid. It then inserts the item when autoid is 0,
    /// or otherwise updates the item and marks the header as modified. Finally it sets the header's
    /// inv_src to M. Base invoices live in per-period tables tbl_gst_Invoice_&lt;pp&gt; and
    /// tbl_gst_InvoiceItem_&lt;pp&gt;, while amendments share period-keyed amendment tables. The
    /// reply returns the grid row, item id, invoice id and period so the page can keep editing the
    /// same rows.
    /// </summary>
    private void SaveInvoiceItemDetail()
    {
        year = int.Parse(nvc["year"]);

        int autoId = 0;
        int row_id = 0;
        int invoiceId = 0;

        int.TryParse(nvc["autoid"], out autoId);
        int.TryParse(nvc["grd_row"], out row_id);

        string period = nvc["period"];
        string supply_type = nvc["supply_type"];

        // The period is padded to two digits, so 4 gives tables ending in _04. It is parsed and
        // padded again below, which turns a non-numeric value into 00.
        period = period.PadLeft(2, '0');

        int.TryParse(nvc["invoiceid"], out invoiceId);

        bool isAmended = (!string.IsNullOrEmpty(nvc["amendment"])) ? nvc["amendment"].ToUpper() == "Y" : false;
        string header = string.Empty;

        using (StreamReader s = new StreamReader(Request.InputStream))
        { header = s.ReadToEnd(); }

        JObject joHeader = (JObject)JsonConvert.DeserializeObject(header);
        Solution solution = (Solution)Convert.ToInt32(joHeader.Property("inv_sol_typ").Value.ToString());

        string invoiceNoStyle = joHeader.Property("InvoiceNoStyle").Value.ToString();
        string invoice_readonly = nvc["invoice_readonly"];
        string itc_readonly = nvc["itc_readonly"];

        int prd = 0;
        int.TryParse(period, out prd);
        period = prd.ToString().PadLeft(2, '0');

        string invdt = null;
        // A new e-invoice saved under a quarter code is stored in the month of its invoice date:
        // an August idt with period 22 gives period 08.
        if (solution == Solution.einv && invoiceId == 0 && prd > 12)
        {
            invdt = GetJObjectProperty(joHeader, "idt");
            period = Convert.ToDateTime(invdt).ToString("MM");
        }

        SqlTransaction trans = null;

        try
        {
            string date = GetJObjectProperty(joHeader, "idt");

            if (!(string.IsNullOrEmpty(date)))
            {
                DateTime billDate = Convert.ToDateTime(date);
                // While the marker file ObnobexBill.stp exists under ~/BrineVik, outward items
                // dated after 31 March 2022 are refused.
                if (File.Exists(Server.MapPath("~/BrineVik/ObnobexBill.stp")) && billDate > new DateTime(2022, 3, 31) && supply_type.ToUpper() == "OUT")
                {
                    throw new Exception("You are not allowed to save bills for dates from 1st April 2022 and onwards");
                }
            }

            if (solution == Solution.einv || solution == Solution.einv_ewaybill) // einvoice
            {
                // CILOCK CHECK 
                DataTable dtTransferStatus = new InvoiceHandler().CheckCILock(codeNo, Convert.ToInt32(period), year, supply_type);
                // The lock check needs at least one row from CheckCILock; TransferStatus success
                // refuses the save.
                if (dtTransferStatus.Rows[0]["TransferStatus"].ToString() == "success")
                {
                    if (supply_type == "out") //outward
                        throw new Exception("Data locked due to transferred for filing of GSTR-1");
                    else
                        throw new Exception("Data locked due to transferred for filing of GSTR-3B");
                }

                bool isEInvoicingEditable = (dtTransferStatus.Rows[0]["EditEI"].ToString() == "True");
            }

            // New e-invoices with numbering style 2 must be dated inside the financial year,
            // 01/04/2021 to 31/03/2022 for year 2021. The date also may not be before the last
            // invoice created for the supply type, nor in the future.
            if (solution == Solution.einv && invoiceNoStyle == "2" && nvc["winOpenMode"] == "add") // cilock
            {
                DateTime financialYearStartDate = new DateTime(year, 4, 1);
                DateTime financialYearEndDate = financialYearStartDate.AddMonths(12).AddDays(-1);
                DateTime invoiceDate = Convert.ToDateTime(GetJObjectProperty(joHeader, "idt"));

                if (invoiceDate < financialYearStartDate || invoiceDate > financialYearEndDate)
                    throw new Exception("Invoice date must be between financial year start date (" + financialYearStartDate.ToString("dd/MM/yyyy") + ") to financial year end date (" + financialYearEndDate.ToString("dd/MM/yyyy") + ")!");

                InvoiceHandler ih = new InvoiceHandler(codeNo, year, Int32.Parse(period));

                DateTime? c = ih.getLastCreationDate(supply_type);
                if (c != null)
                    if (invoiceDate < c) throw new Exception("Invoice date must be between last invoice date (" + c.Value.ToString("dd/MM/yyyy") + ") to current date !");

                if (invoiceDate > DateTime.Now) throw new Exception("Invoice date must be less then or equal to current date !");
            }

            string sGstnDbName = new EvraNia.Function.Function().GetDatabaseString(DB.ID, year);
            using (SqlConnection conn = new SqlConnection(sGstnDbName))
            {
                SqlCommand cmd = null;
                string query = null;

                conn.Open();

                trans = conn.BeginTransaction();

                if (invoiceId == 0)
                {
                    // The next invid is the client's highest plus one: per period table for base
                    // invoices, per period for amendments. The first invoice gets 1.
                    if (isAmended) query = "SELECT ISNULL(MAX(invid),0) + 1 newId FROM tbl_gst_Invoice_Amendment WHERE codeno=@codeno and Period=@period";
                    else query = "SELECT ISNULL(MAX(invid),0) + 1 newId FROM tbl_gst_Invoice_" + period + " WHERE codeno=@codeno";

                    cmd = new SqlCommand(query, conn, trans);
                    cmd.Parameters.AddWithValue("@codeno", codeNo ?? string.Empty);
                    if (isAmended) cmd.Parameters.AddWithValue("@period", period);
                    object o = cmd.ExecuteScalar();
                    int.TryParse(o.ToString(), out invoiceId);

                    if (isAmended)
                    {
                        // The stub header holds only the keys and source M; the header fields
                        // themselves are saved by SaveInvoiceDetail.
                        query = "INSERT INTO tbl_gst_Invoice_Amendment(codeno, period, invid, supply_type, inv_src)";
                        query += " VALUES(@codeno, @period, @invid, @supply_type, 'M')";
                    }
                    else
                    {
                        query = "INSERT INTO tbl_gst_Invoice_" + period + "(codeno, invid, supply_type, inv_src)";
                        query += " VALUES(@codeno, @invid, @supply_type, 'M')";
                    }

                    cmd = new SqlCommand(query, conn, trans);
                    cmd.Parameters.AddWithValue("@codeno", codeNo);
                    cmd.Parameters.AddWithValue("@supply_type", supply_type);
                    if (isAmended) cmd.Parameters.AddWithValue("@period", period);
                    cmd.Parameters.AddWithValue("@invid", invoiceId);

                    cmd.ExecuteNonQuery();
                }

                if (autoId == 0)
                {
                    // Inward items also carry the eligibility type and the available and used tax
                    // credit columns; outward items do not.
                    if (isAmended)
                        if (supply_type == "in")
                        {
                            query = "INSERT INTO tbl_gst_InvoiceItem_Amendment(codeno, period, invid, ty, hsn_sc, txval, irt, iamt, crt, camt, srt, samt, [desc], qty, itemunit, itemtype, eligibilitytype, igstavbl, sgstavbl, cessavbl, igstused, cgstused, sgstused, CessRate, CessAmt, cgstavbl, cessused, rate, total, discount, csrtqty, csamtqty) ";
                            // select @@identity returns the new item's autoid, which ExecuteScalar
                            // reads below.
                            query += "VALUES( @codeno, @period, @invid, @ty, @hsn_sc, @txval, @irt, @iamt, @crt, @camt, @srt, @samt, @desc, @qty, @unit, @itemtype, @eligibilitytype, @igstavbl, @cgstavbl, @sgstavbl, @igstused, @cgstused, @sgstused, @csrt, @csamt, @cessavbl, @cessused, @rate, @total, @discount, @csrtqty, @csamtqty ); select @@identity as autoId;";
                        }
                        else
                        {
                            query = "INSERT INTO tbl_gst_InvoiceItem_Amendment(codeno, period, invid, ty, hsn_sc, txval, irt, iamt, crt, camt, srt, samt, [desc], qty, itemunit, itemtype, CessRate, CessAmt, rate, total, discount, csrtqty, csamtqty) ";
                            query += "VALUES( @codeno, @period, @invid, @ty, @hsn_sc, @txval, @irt, @iamt, @crt, @camt, @srt, @samt, @desc, @qty, @unit, @itemtype, @csrt, @csamt, @rate, @total, @discount, @csrtqty, @csamtqty); select @@identity as autoId;";
                        }
                    else
                    if (supply_type == "in")
                    {
                        query = "INSERT INTO tbl_gst_InvoiceItem_" + period + "(codeno, invid, ty, hsn_sc, txval, irt, iamt, crt, camt, srt, samt, [desc], qty, itemunit, itemtype, eligibilitytype, igstavbl, cgstavbl, sgstavbl, igstused, cgstused, sgstused, CessRate, CessAmt, cessavbl, cessused, rate, total, discount, csrtqty, csamtqty) ";
                        query += "VALUES( @codeno, @invid, @ty, @hsn_sc, @txval, @irt, @iamt, @crt, @camt, @srt, @samt, @desc, @qty, @unit, @itemtype, @eligibilitytype, @igstavbl, @cgstavbl, @sgstavbl, @igstused, @cgstused, @sgstused, @csrt, @csamt, @cessavbl, @cessused, @rate, @total, @discount, @csrtqty, @csamtqty ); select @@identity as autoId;";
                    }
                    else
                    {
                        query = "INSERT INTO tbl_gst_InvoiceItem_" + period + "(codeno, invid, ty, hsn_sc, txval, irt, iamt, crt, camt, srt, samt, [desc], qty, itemunit, itemtype, CessRate, CessAmt, rate, total, discount, csrtqty, csamtqty) ";
                        query += "VALUES( @codeno, @invid, @ty, @hsn_sc, @txval, @irt, @iamt, @crt, @camt, @srt, @samt, @desc, @qty, @unit, @itemtype, @csrt, @csamt, @rate, @total, @discount, @csrtqty, @csamtqty); select @@identity as autoId;";
                    }
                }
                else
                {
                    if (isAmended)
                    {
                        query = "UPDATE tbl_gst_InvoiceItem_Amendment SET ty=@ty, hsn_sc=@hsn_sc, txval=@txval, irt=@irt, iamt=@iamt, crt=@crt, camt=@camt, srt=@srt, samt=@samt, [desc]=@desc, qty=@qty, csrtqty=@csrtqty, csamtqty=@csamtqty, ";
                        // Items in status U or D become M; other statuses stay as they are.
                        query += "itm_status = case when itm_status in ('U','D') then 'M' else itm_status end, itemunit=@unit, itemtype=@itemtype, CessRate=@csrt, CessAmt=@csamt, rate=@rate, total=@total, discount=@discount ";
                        if (supply_type == "in")
                            query += ", eligibilitytype=@eligibilitytype, igstavbl=@igstavbl, cgstavbl=@cgstavbl, sgstavbl=@sgstavbl, igstused=@igstused, cgstused=@cgstused, sgstused=@sgstused, cessavbl=@cessavbl, cessused=@cessused ";
                        query += "WHERE codeno=@codeno AND period=@period AND invid=@invid AND autoid=@autoid;";

                        query += "UPDATE tbl_gst_Invoice_Amendment SET inv_status = CASE WHEN inv_status in ('U','D') THEN 'M' ELSE inv_status END ";
                        // When invoice_readonly is false, an accept action is cleared, so the
                        // edited invoice is no longer marked accepted.
                        if (invoice_readonly == "false") query += ", [action] = CASE WHEN ISNULL([action], @blank) = 'accept' THEN NULL ELSE [action] END ";

                        query += " WHERE codeno=@codeno AND period=@period AND invid=@invid;";
                    }
                    else
                    {
                        query = "UPDATE tbl_gst_InvoiceItem_" + period + " SET ty=@ty, hsn_sc=@hsn_sc, txval=@txval, irt=@irt, iamt=@iamt, crt=@crt, camt=@camt, srt=@srt, samt=@samt, [desc]=@desc, qty=@qty, csrtqty=@csrtqty, csamtqty=@csamtqty, ";
                        query += "itm_status = CASE WHEN itm_status IN('U','D') THEN 'M' ELSE itm_status END, itemunit=@unit, itemtype=@itemtype, CessRate=@csrt, CessAmt=@csamt, rate=@rate, total=@total, discount=@discount ";
                        if (supply_type == "in")
                            query += ", eligibilitytype=@eligibilitytype, igstavbl=@igstavbl, cgstavbl=@cgstavbl, sgstavbl=@sgstavbl, igstused=@igstused, cgstused=@cgstused, sgstused=@sgstused, cessavbl=@cessavbl, cessused=@cessused ";
                        query += "WHERE codeno=@codeno AND invid=@invid AND autoid=@autoid;";

                        query += "UPDATE tbl_gst_Invoice_" + period + " SET inv_status = CASE WHEN inv_status IN('U','D') THEN 'M' ELSE inv_status END";
                        if (invoice_readonly == "false") query += ", [action] = CASE WHEN ISNULL([action], @blank) = 'accept' THEN NULL ELSE [action] END ";

                        query += " WHERE codeno=@codeno AND invid=@invid;";
                    }
                }

                cmd = new SqlCommand(query, conn, trans);

                // @blank is the fallback in ISNULL([action], @blank), so a NULL action never
                // compares equal to accept.
                cmd.Parameters.AddWithValue("@blank", "''");

                cmd.Parameters.AddWithValue("@codeno", codeNo);
                cmd.Parameters.AddWithValue("@invid", invoiceId);

                if (isAmended) cmd.Parameters.AddWithValue("@period", period);

                if (autoId > 0)
                    cmd.Parameters.AddWithValue("@autoid", autoId);

                // Each top-level property becomes @name, except lst_val, which becomes @desc. The
                // body must supply every parameter the chosen statement uses; properties the
                // statement does not use are sent as unused parameters.
                JEnumerable<JToken> jtDataRow = joHeader.Children();
                foreach (JToken jt in jtDataRow)
                {
                    JProperty jp = (JProperty)jt;
                    string param = string.Empty;

                    if (jp.Name == "lst_val") param = "@desc";
                    else param = "@" + jp.Name;

                    // A value equal to the marker string #27&; is stored as NULL.
                    if (jp.Value.ToString() == "#27&;") cmd.Parameters.AddWithValue(param, DBNull.Value);
                    else cmd.Parameters.AddWithValue(param, (string)jp.Value);
                }

                // New items return their autoid for the reply; existing items keep the one that
                // was sent.
                if (autoId == 0)
                    int.TryParse(string.Concat(cmd.ExecuteScalar()), out autoId);
                else
                    cmd.ExecuteNonQuery();

                if (isAmended)
                    query = "UPDATE tbl_gst_Invoice_Amendment SET inv_src = 'M' WHERE codeno=@codeno AND Period=@period AND invid=@invid";
                else
                    query = "UPDATE tbl_gst_Invoice_" + period + " SET inv_src = 'M' WHERE codeno=@codeno AND invid=@invid";

                cmd = new SqlCommand(query, conn, trans);
                cmd.Parameters.AddWithValue("@codeno", codeNo ?? string.Empty);
                cmd.Parameters.AddWithValue("@invid", invoiceId);
                if (isAmended) cmd.Parameters.AddWithValue("@period", period);
                cmd.ExecuteNonQuery();

                trans.Commit();
            }

            json = "{\"status\":\"success\", \"rowIndex\":\"" + row_id + "\", \"autoId\": \"" + autoId + "\", \"invoiceid\": \"" + invoiceId + "\", \"period\": \"" + period + "\"}";

        }
        catch (Exception ex)
        {
            // Rollback is attempted inside its own try so that a failure there cannot replace the
            // original error message.
            if (trans != null) try { trans.Rollback(); } catch { }

            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Saves an invoice header posted as JSON in one transaction. It validates dates and e-invoice
    /// locks, and compares an edited invoice with its stored copy to decide whether it counts as
    /// modified. A modified outward invoice of a filed return may be moved to 1A through
    /// AddInvoiceTo1A. Inside the transaction it refuses duplicate invoice numbers, inserts or
    /// updates the header, links the recipient or supplier record and reruns the item step of
    /// usp_gst_Invoice. For e-invoices it also moves the invoice when its date now falls in another
    /// month. On failure it rolls back and releases any automatic invoice number taken for this
    /// save.
    /// </summary>
    private void SaveInvoiceDetail()
    {
        SqlTransaction trans = null;

        JObject o = null;

        Solution invSolType = Solution.general;
        string invoiceNoStyle = null;
        string supply_type = null;
        bool isAutoInum = false;

        InvoiceHandler ih = null;

        try
        {
            // This local copy hides the field for the rest of the method.
            string codeNo = this.codeNo;

            string header = string.Empty;
            using (StreamReader s = new StreamReader(Request.InputStream))
            { header = s.ReadToEnd(); }

            // Backslashes are doubled before parsing so that each one survives as a literal
            // backslash in the parsed values.
            o = (JObject)JsonConvert.DeserializeObject(header.Replace("\\", "\\\\"));

            bool isAmended = (!string.IsNullOrEmpty(nvc["amendment"])) ? nvc["amendment"].ToUpper() == "Y" : false;

            string year = o.Property("year").Value.ToString();
            string period = o.Property("period").Value.ToString();
            string idt = GetJObjectProperty(o, "idt");

            DateTime dt;
            // dt receives the invoice date parsed by the shared helper and is reused below for the
            // other date conversions.
            Handler.HandlerCommon.TryParseDateTime(idt, out dt);

            string cautoid = o.Property("cautoid").Value.ToString();

            supply_type = o.Property("supply_type").Value.ToString();
            // return_filed and modifiedfor1A are true only for the exact value y.
            bool return_filed = o.Property("return_filed").Value.ToString() == "y";
            string parent_invid = o.Property("parent_invid").Value.ToString();
            bool modifiedfor1A = o.Property("modifiedfor1A").Value.ToString() == "y";
            int invoiceId = 0;
            int.TryParse(o.Property("invoiceid").Value.ToString(), out invoiceId);

            invSolType = (Solution)Convert.ToInt32(o.Property("inv_sol_typ").Value.ToString());
            invoiceNoStyle = o.Property("InvoiceNoStyle").Value.ToString();

            // Created with the period as posted, before the e-invoice branch may replace period.
            ih = new InvoiceHandler(codeNo, int.Parse(year), int.Parse(period));

            if (!string.IsNullOrEmpty(idt) && File.Exists(Server.MapPath("~/BrineVik/ObnobexBill.stp")) && dt > new DateTime(2022, 3, 31) && supply_type.ToUpper() == "OUT")
            {
                throw new Exception("You are not allowed to save bills for dates from 1st April 2022 and onwards");
            }

            if (invSolType == Solution.einv && invoiceNoStyle == "2" && nvc["winOpenMode"] == "add") // cilock
            {
                DateTime financialYearStartDate = new DateTime(Int32.Parse(year), 4, 1);
                DateTime financialYearEndDate = financialYearStartDate.AddMonths(12).AddDays(-1);
                DateTime invoiceDate = dt;

                if (invoiceDate < financialYearStartDate || invoiceDate > financialYearEndDate)
                    throw new Exception("Invoice date must be between financial year start date (" + financialYearStartDate.ToString("dd/MM/yyyy") + ") to financial year end date (" + financialYearEndDate.ToString("dd/MM/yyyy") + ")!");

                DateTime? c = ih.getLastCreationDate(supply_type);
                if (c != null)
                    if (invoiceDate < c) throw new Exception("Invoice date must be between last invoice date (" + c.Value.ToString("dd/MM/yyyy") + ") to current date !");

                if (invoiceDate > DateTime.Now) throw new Exception("Invoice date must be less then or equal to current date !");
            }

            bool CheckIsLockInEdiAndEwaybillMode = false;
            if (invSolType == Solution.einv || invSolType == Solution.einv_ewaybill) // einvoice
            {
                // E-invoices are stored under the month of invDBPeriod or, when that is empty, of
                // the invoice date; an idt in September gives 09.
                period = GetJObjectProperty(o, "invDBPeriod");
                if (string.IsNullOrEmpty(period)) period = dt.ToString("MM");

                if (isAmended == false)
                {
                    // CILOCK CHECK 
                    DataTable dtTransferStatus = new InvoiceHandler().CheckCILock(codeNo, Convert.ToInt32(period), int.Parse(year), supply_type);
                    if (dtTransferStatus.Rows[0]["TransferStatus"].ToString() == "success")
                    {
                        if (supply_type == "out") //outward
                            throw new Exception("Data locked due to transferred for filing of GSTR-1");
                        else
                            throw new Exception("Data locked due to transferred for filing of GSTR-3B");
                    }

                    bool isEInvoicingEditable = (dtTransferStatus.Rows[0]["EditEI"].ToString() == "True");
                    if (isEInvoicingEditable) CheckIsLockInEdiAndEwaybillMode = true;
                }
            }

            period = period.PadLeft(2, '0');

            bool isModified = false;

            DataSet dsCache = null;
            DataRow dr = null;

            string cache_nature = null, cache_inum = null, cache_ctin = null, cache_cname = null, cache_idt = null, cache_val = null, cache_pos = null, cache_rchrg = null, cache_pro_ass = null, cache_state_cd = null, cache_ex_tp = null, cache_sbnum = null, cache_sbdt = null, cache_etin = null, cache_rchrgval = null,
            cache_pro_ass_no = null, cache_pro_ass_dt = null, cache_reference = null, cache_portcd = null, cache_ctype = null, cache_pos_flat = null, cache_pos_building = null, cache_pos_road = null, cache_pos_area = null, cache_pos_city = null, cache_pos_pincode = null, cache_pos_country = null,
            cache_pos_officephone = null, cache_pos_otherphone = null, cache_pos_name = null, cache_pos_gstin = null;
            string form_inum = null, form_ctin = null, form_cname = null, form_idt = null, form_val = null, form_pos = null, form_rchrg = null, form_pro_ass = null, form_state_cd = null, form_ex_tp = null, form_sbnum = null, form_sbdt = null, form_etin = null, form_rchrgval = null,
            form_pro_ass_no = null, form_pro_ass_dt = null, form_reference = null;
            string form_PurNo = null, form_PurDate = null, form_Payrefno = null, form_Paydt = null;

            if (invoiceId > 0) // date change
            {
                // The stored copy is read with party id 0 from the same period's table.
                if (isAmended) dsCache = ih.GetAmendmentInvoice(codeNo, Convert.ToInt32(year), Convert.ToInt32(period), invoiceId, 0, supply_type);
                else dsCache = ih.GetInvoice(codeNo, Convert.ToInt32(year), Convert.ToInt32(period), invoiceId, 0, supply_type);

                if (dsCache.Tables[0].Rows.Count > 0)
                {
                    dr = dsCache.Tables[0].Rows[0];

                    string invStatus = GetDataRowFieldValue(dr, "inv_status");
                    
                    if (invSolType == Solution.einv || invSolType == Solution.einv_ewaybill)
                    {
                        if (invStatus.StartsWith("I"))
                        {
                            if (invStatus == "I") CheckIsLockInEdiAndEwaybillMode = true;

                            if (CheckIsLockInEdiAndEwaybillMode == false)
                                throw new Exception("Not Allow To Generated E-Invoice Bill");
                        }

                        if (invStatus.StartsWith("E") || invStatus == GstHandler.inv_status.EGEN.ToString() || invStatus == GstHandler.inv_status.EGENPRINT.ToString())
                            throw new Exception("Not Allow To Edit Generated E-way Bills");
                    }

                    cache_nature = GetDataRowFieldValue(dr, "nature");
                    cache_inum = GetDataRowFieldValue(dr, "inum");
                    cache_ctin = GetDataRowFieldValue(dr, "ctin");
                    cache_cname = GetDataRowFieldValue(dr, "cname");
                    cache_idt = GetDataRowFieldValue(dr, "idt");
                    cache_val = GetDataRowFieldValue(dr, "val");
                    cache_pos = GetDataRowFieldValue(dr, "pos");
                    cache_rchrg = GetDataRowFieldValue(dr, "rchrg");
                    cache_pro_ass = GetDataRowFieldValue(dr, "pro_ass");
                    cache_state_cd = GetDataRowFieldValue(dr, "state_cd");
                    cache_ex_tp = GetDataRowFieldValue(dr, "ex_tp");
                    cache_sbnum = GetDataRowFieldValue(dr, "sbnum");
                    cache_sbdt = GetDataRowFieldValue(dr, "sbdt");
                    cache_etin = GetDataRowFieldValue(dr, "etin");
                    string tcsVal = GetDataRowFieldValue(dr, "rchrgval");
                    cache_pro_ass_no = GetDataRowFieldValue(dr, "pro_ass_no");
                    cache_pro_ass_dt = GetDataRowFieldValue(dr, "pro_ass_dt");
                    cache_reference = GetDataRowFieldValue(dr, "reference");

                    // Dates are normalized to dd-MMM-yyyy on both sides, so the same date written
                    // another way compares equal.
                    if (!string.IsNullOrEmpty(cache_idt))
                    {
                        dt = Convert.ToDateTime(cache_idt);
                        cache_idt = dt.ToString("dd-MMM-yyyy");
                    }

                    if (!string.IsNullOrEmpty(cache_sbdt))
                    {
                        dt = Convert.ToDateTime(cache_sbdt);
                        cache_sbdt = dt.ToString("dd-MMM-yyyy");
                    }

                    form_inum = GetJObjectProperty(o, "inum");
                    form_ctin = GetJObjectProperty(o, "ctin");
                    form_cname = GetJObjectProperty(o, "cname");
                    form_idt = GetJObjectProperty(o, "idt");
                    form_val = GetJObjectProperty(o, "val");
                    form_pos = GetJObjectProperty(o, "pos");
                    form_rchrg = GetJObjectProperty(o, "rchrg");
                    form_pro_ass = GetJObjectProperty(o, "pro_ass");
                    form_state_cd = GetJObjectProperty(o, "state_cd");
                    form_ex_tp = GetJObjectProperty(o, "ex_tp");
                    form_sbnum = GetJObjectProperty(o, "sbnum");
                    form_sbdt = GetJObjectProperty(o, "sbdt");
                    form_etin = GetJObjectProperty(o, "etin");
                    string form_tcsVal = GetJObjectProperty(o, "rchrgval");
                    form_pro_ass_no = GetJObjectProperty(o, "pro_ass_no");
                    form_pro_ass_dt = GetJObjectProperty(o, "pro_ass_dt");
                    form_reference = GetJObjectProperty(o, "reference");
                    form_PurNo = GetJObjectProperty(o, "PurNo");
                    form_PurDate = GetJObjectProperty(o, "PurDate");
                    form_Payrefno = GetJObjectProperty(o, "Payrefno");
                    form_Paydt = GetJObjectProperty(o, "Paydt");

                    if (!string.IsNullOrEmpty(form_idt))
                    {
                        dt = Convert.ToDateTime(form_idt);
                        form_idt = dt.ToString("dd-MMM-yyyy");
                    }
                    if (!string.IsNullOrEmpty(form_Paydt))
                    {
                        dt = Convert.ToDateTime(form_Paydt);
                        form_Paydt = dt.ToString("dd-MMM-yyyy");
                    }
                    if (!string.IsNullOrEmpty(form_PurDate))
                    {
                        dt = Convert.ToDateTime(form_PurDate);
                        form_PurDate = dt.ToString("dd-MMM-yyyy");
                    }
                    if (!string.IsNullOrEmpty(form_sbdt))
                    {
                        dt = Convert.ToDateTime(form_sbdt);
                        form_sbdt = dt.ToString("dd-MMM-yyyy");
                    }

                    // Values are compared as decimals, so 100 and 100.00 are equal; text fields
                    // are compared exactly after trimming.
                    decimal val = new decimal(0);
                    decimal form_val1 = new decimal(0);
                    decimal.TryParse(cache_val, out val);
                    decimal.TryParse(form_val, out form_val1);

                    // A difference in any of these header fields marks the invoice modified; other
                    // fields, such as the address or PurNo, can change without it.
                    if (cache_inum != form_inum || cache_ctin != form_ctin || cache_cname != form_cname
                        || cache_state_cd != form_state_cd || cache_pos != form_pos || cache_idt != form_idt
                        || val != form_val1 || cache_sbnum != form_sbnum || cache_sbdt != form_sbdt
                        || cache_rchrg != form_rchrg || cache_pro_ass != form_pro_ass || cache_pro_ass_no != form_pro_ass_no
                        || cache_pro_ass_dt != form_pro_ass_dt || cache_ex_tp != form_ex_tp || cache_etin != form_etin || cache_reference != form_reference
                        ) isModified = true;
                }
            }

            // For an edited outward invoice of a filed return without a parent, AddInvoiceTo1A
            // returns the invoice id to use from now on, and the outward duplicate check is
            // skipped.
            bool gotoCreditNote = false;
            if (isModified && supply_type == "out")
            {
                // if return file and no parent is set and winopenmode is edit (do not credit debit note if add case)
                if (return_filed && string.IsNullOrEmpty(parent_invid) && nvc["winOpenMode"] == "edit")
                {
                    invoiceId = ih.AddInvoiceTo1A(invoiceId);
                    gotoCreditNote = true;
                }
            }

            string invoice_readonly = o.Property("invoice_readonly").Value.ToString();
            string itc_readonly = o.Property("itc_readonly").Value.ToString();

            string sGstnDbName = new EvraNia.Function.Function().GetDatabaseString(DB.ID, Int32.Parse(year));

            using (SqlConnection conn = new SqlConnection(sGstnDbName))
            {
                // The invoice number must be distinct throughout.

                SqlCommand cmd;

                string query = null;

                conn.Open();

                trans = conn.BeginTransaction();

                string tmpIvNo = GetJObjectProperty(o, "inum").Trim();
                // Inward b2b: the same number from the same supplier GSTIN under another invid is
                // refused. Quarterly periods compare only with quarter records, and amendments
                // check the amendment table instead.
                if (supply_type == "in" && !string.IsNullOrEmpty(GetJObjectProperty(o, "ctin")) && !string.IsNullOrEmpty(tmpIvNo))
                {
                    string tmpCtin = GetJObjectProperty(o, "ctin");

                    query = "select count(*) from dbo.fn_Gst_GetInOutInvoiceList(@codeno) where supply_type = 'in' and invid <> @invid and inum = @inum and nature = 'b2b' and ctin = @ctin";
                    if (Convert.ToInt16(period) >= 21 && Convert.ToInt16(period) <= 24) query += " and period in('21', '22', '23', '24')";

                    if (isAmended)
                        query = "select count(*) from dbo.tbl_gst_Invoice_Amendment where codeno=@codeno and supply_type = 'in' and invid <> @invid and inum = @inum and nature = 'b2b' and ctin = @ctin";

                    cmd = new SqlCommand(query, conn, trans);
                    cmd.Parameters.AddWithValue("@codeno", codeNo ?? string.Empty);
                    cmd.Parameters.AddWithValue("@invid", invoiceId);
                    cmd.Parameters.AddWithValue("@inum", tmpIvNo);
                    cmd.Parameters.AddWithValue("@ctin", tmpCtin);
                    object tmp = cmd.ExecuteScalar();

                    int tmpCnt = 0;
                    int.TryParse(tmp + "", out tmpCnt);

                    if (tmpCnt > 0)
                    {
                        // Rolled back before throwing; the second rollback in the catch is
                        // wrapped, so its failure is ignored.
                        trans.Rollback();

                        throw new Exception("Invoice number " + tmpIvNo + " already exists with GSTIN " + tmpCtin + ".\\n\\nAs per GSTN Duplicate invoice number is not allowed.");
                    }
                }

                if (!gotoCreditNote && supply_type == "out" && tmpIvNo.Trim() != string.Empty)
                {
                    DataTable dtInvoices = new DataTable("invoices");

                    // E-invoices are checked against every nature, while other solution types
                    // leave b2cs invoices out of the number check. chkcol joins invid and period
                    // with ~ so that rows can be compared with currentId.
                    if(invSolType == Solution.einv)
                            if (isAmended)
                                cmd = new SqlCommand("SELECT *,cast(invid as varchar)+'~'+Cast(period As Varchar) as chkcol FROM dbo.fn_Gst_GetInOutInvoiceListAmendment(@codeno);", conn, trans);
                            else
                                cmd = new SqlCommand("SELECT *,cast(invid as varchar)+'~'+Cast(period As Varchar) as chkcol FROM dbo.fn_Gst_GetInOutInvoiceList(@codeno);", conn, trans);
                        else
                            if (isAmended)
                                cmd = new SqlCommand("SELECT *,cast(invid as varchar)+'~'+Cast(period As Varchar) as chkcol FROM dbo.fn_Gst_GetInOutInvoiceListAmendment(@codeno) WHERE ISNULL(nature, '') <> 'b2cs';", conn, trans);
                            else
                                cmd = new SqlCommand("SELECT *,cast(invid as varchar)+'~'+Cast(period As Varchar) as chkcol FROM dbo.fn_Gst_GetInOutInvoiceList(@codeno) WHERE ISNULL(nature, '') <> 'b2cs';", conn, trans);

                    cmd.Parameters.AddWithValue("@codeno", codeNo ?? string.Empty);

                    SqlDataAdapter adapt = new SqlDataAdapter(cmd);
                    adapt.Fill(dtInvoices);

                    string currentId = "";
                    currentId = invoiceId.ToString() + '~' + period;

                    if (invoiceId > 0) // date change
                    {
                        DataRow[] rows1 = new DataRow[0];

                        // Removes the invoice's own rows so it does not collide with itself; in
                        // these filters AND binds tighter than OR. A filed outward return drops
                        // the invoice in every period, plus, in this period, all non-U rows when
                        // modifiedfor1A or all U rows otherwise. An unfiled return drops only this
                        // invoice in this period, and inward supply drops it in every period.
                        if (supply_type == "out")
                            if (return_filed)
                                if (modifiedfor1A)
                                    rows1 = dtInvoices.Select("invid = " + invoiceId + " OR ISNULL(inv_status, '') <> 'U' and period in ('" + period + "')");
                                else
                                    rows1 = dtInvoices.Select("invid = " + invoiceId + " OR ISNULL(inv_status, '') = 'U' and period in ('" + period + "')");
                            else
                                rows1 = dtInvoices.Select("invid = " + invoiceId + " and period  in ('" + period + "')");
                        else
                            rows1 = dtInvoices.Select("invid = " + invoiceId);


                        for (int i = 0; i < rows1.Length; i++)
                            dtInvoices.Rows.Remove(rows1[i]);
                        dtInvoices.AcceptChanges();
                    }
                    // Amending an existing export or b2cs invoice refuses any other live row with
                    // the same number. It refuses with EC7500 when another invoice of this period
                    // already carries the same original number.
                    if (isAmended && (cache_nature == "exp" || cache_nature == "b2cs")) // merge B2CS and EXP
                    {
                        string condition = "inum = '" + tmpIvNo + "' AND supply_type = '" + supply_type + "' AND ISNULL(inv_status, '') <> 'UD' AND chkcol <> '" + currentId + "'";
                        var drAry = dtInvoices.Select(condition);

                        if (drAry.Length > 0)
                        {
                            trans.Rollback();
                            throw new Exception("Duplicate invoice number is not allowed !");
                        }

                        string orgInum = GetJObjectProperty(o, "orginum");
                        if (!string.IsNullOrEmpty(orgInum.Trim()))
                        {
                            condition = "orginum = '" + orgInum + "' AND supply_type = '" + supply_type + "' AND ISNULL(inv_status, '') <> 'UD' AND invid <> " + invoiceId + " AND period = " + period;
                            var drAry1 = dtInvoices.Select(condition);

                            if (drAry1.Length > 0) // Org invoice is already edited and you cannot amend the same invoice.
                            {
                                trans.Rollback();
                                throw new Exception("EC7500");
                            }
                        }
                    }
                    else
                    {
                        string condition = "inum = '" + tmpIvNo + "' AND supply_type = '" + supply_type + "' AND ISNULL(inv_status, '') <> 'UD' AND chkcol <> '" + currentId + "'";
                        var drAry = dtInvoices.Select(condition);

                        // Otherwise a same-number row blocks the save only when both dates fall in
                        // one financial year. An existing 15 Feb 2022 counts as 2021, so a new 10
                        // May 2021 is refused while 10 May 2022 is accepted. Without a posted date
                        // any match is refused, and a match without a stored date does not block.
                        if (drAry.Length > 0)
                        {
                            string InvoiceDt = GetJObjectProperty(o, "idt");
                            if (!string.IsNullOrEmpty(InvoiceDt))
                            {
                                foreach (DataRow dr1 in drAry)
                                    if (dr1["idt"] != DBNull.Value)
                                    {
                                        DateTime existingBillDate = Convert.ToDateTime(dr1["idt"]);
                                        int YearOfExistingDate = existingBillDate.Year;
                                        if (existingBillDate.Month == 1 || existingBillDate.Month == 2 || existingBillDate.Month == 3) YearOfExistingDate--;

                                        DateTime currentBillDate = Convert.ToDateTime(InvoiceDt);
                                        int YearOfCurrentDate = currentBillDate.Year;
                                        if (currentBillDate.Month == 1 || currentBillDate.Month == 2 || currentBillDate.Month == 3) YearOfCurrentDate--;

                                        if (YearOfExistingDate == YearOfCurrentDate)
                                        {
                                            trans.Rollback();
                                            throw new Exception("Duplicate invoice number is not allowed !");
                                        }
                                    }
                            }
                            else
                            {
                                trans.Rollback();
                                throw new Exception("Duplicate invoice number is not allowed !");
                            }

                        }
                    }
                }

                bool isFromAdd = false;
                if (invoiceId == 0) // for new record
                {
                    isFromAdd = true;

                    // New ids are the highest invid plus one, as in SaveInvoiceItemDetail.
                    if (isAmended) query = "SELECT ISNULL(MAX(invid),0) + 1 [newId] FROM tbl_gst_Invoice_Amendment WHERE codeno=@codeno AND Period = @period";
                    else query = "SELECT ISNULL(MAX(invid),0) + 1 [newId] FROM tbl_gst_Invoice_" + period + " WHERE codeno=@codeno";

                    cmd = new SqlCommand(query, conn, trans);
                    cmd.Parameters.AddWithValue("@codeno", codeNo ?? string.Empty);
                    if (isAmended) cmd.Parameters.AddWithValue("@period", period);
                    object objInvoiceId = cmd.ExecuteScalar();
                    int.TryParse(objInvoiceId.ToString(), out invoiceId);

                    if (isAmended)
                    {
                        // Amendment rows also keep the original number, date, place of supply and
                        // period string.
                        query = "INSERT INTO tbl_gst_Invoice_Amendment([codeno], [period], [invid], [ctin], [cname], [inum], [idt], [orginum], [orgidt], [val], [pos], [rchrg], [pro_ass], [state_cd], [ex_tp], [sbnum], [sbdt], [supply_type], [etin], [rchrgval], [inv_src], [pro_ass_no], [pro_ass_dt], [reference], [portcd], [ctype], [pos_flat], [pos_building], [pos_road], [pos_area], [pos_city], [pos_pincode], [pos_country], [pos_officephone], [pos_otherphone], [pos_name], [pos_gstin], [edit_val_manually], [cautoid], [OriginalInvoicePeriodStr], [Ew_SubType], [Ew_TransporterId], [Ew_TransporterName], [Ew_Mode], [Ew_AppDistance], [Ew_VehicleNo], [Ew_VehicleType], [Ew_DOCUMENTTYPE], [EWanyHow], [EWNotanyHow], [EWAddress1], [EWAddress2], [EWstate], [EWplace], [EWPincode], [pos_state_cd], [orgpos], [OthChr], [Ew_discount], [crncyCode], [isRefundClm], [CountryCode], [PurNo], [PurDate], [Payrefno], [Paydt], [Section9_5])";
                        query += " VALUES(@codeno, @period, @invid, @ctin, @cname, @inum, @idt, @orginum, @orgidt, @val, @pos, @rchrg, @pro_ass, @state_cd, @ex_tp, @sbnum, @sbdt, @supplytype, @etin, @rchrgval, 'M', @pro_ass_no, @pro_ass_dt, @reference, @portcd, @ctype, @pos_flat, @pos_building, @pos_road, @pos_area, @pos_city, @pos_pincode, @pos_country, @pos_officephone, @pos_otherphone, @pos_name, @pos_gstin, @edit_val_manually, @cautoid, @OriginalInvoicePeriodStr, @Ew_SubType, @Ew_TransporterId, @Ew_TransporterName, @Ew_Mode, @Ew_AppDistance, @Ew_VehicleNo, @Ew_VehicleType, @Ew_DOCUMENTTYPE, @EWanyHow, @EWNotanyHow, @EWAddress1, @EWAddress2, @EWstate, @EWplace, @EWPincode, @pos_state_cd, @orgpos, @OthChr, @Ew_discount, @crncyCode, @isRefundClm, @CountryCode, @PurNo, @PurDate, @Payrefno, @Paydt, @Section9_5)";
                    }
                    else
                    {
                        query = "INSERT INTO tbl_gst_Invoice_" + period + "([codeno], [invid], [ctin], [cname], [inum], [idt], [val], [pos], [rchrg], [pro_ass], [state_cd], [ex_tp], [sbnum], [sbdt], [supply_type], [etin], [rchrgval], [inv_src], [pro_ass_no], [pro_ass_dt], [reference], [portcd], [ctype], [pos_flat], [pos_building], [pos_road], [pos_area], [pos_city], [pos_pincode], [pos_country], [pos_officephone], [pos_otherphone], [pos_name], [pos_gstin], [edit_val_manually], [cautoid], [Ew_SubType], [Ew_TransporterId], [Ew_TransporterName], [Ew_Mode], [Ew_AppDistance], [Ew_VehicleNo], [Ew_VehicleType], [Ew_DOCUMENTTYPE], [EWanyHow], [EWNotanyHow], [EWAddress1], [EWAddress2], [EWstate], [EWplace], [EWPincode], [EWGSTIN], [TradeName], [pos_state_cd], [OthChr], Ew_discount, crncyCode, isRefundClm, CountryCode, PurNo, PurDate, Payrefno, Paydt, [Section9_5])";
                        query += " VALUES(@codeno, @invid, @ctin, @cname, @inum, @idt, @val, @pos, @rchrg, @pro_ass, @state_cd, @ex_tp, @sbnum, @sbdt, @supplytype, @etin, @rchrgval, 'M', @pro_ass_no, @pro_ass_dt, @reference, @portcd, @ctype, @pos_flat, @pos_building, @pos_road, @pos_area, @pos_city, @pos_pincode, @pos_country, @pos_officephone, @pos_otherphone, @pos_name, @pos_gstin, @edit_val_manually, @cautoid, @Ew_SubType, @Ew_TransporterId, @Ew_TransporterName, @Ew_Mode, @Ew_AppDistance, @Ew_VehicleNo, @Ew_VehicleType, @Ew_DOCUMENTTYPE, @EWanyHow, @EWNotanyHow, @EWAddress1, @EWAddress2, @EWstate, @EWplace, @EWPincode, @EWGSTIN, @TradeName, @pos_state_cd, @OthChr, @Ew_discount, @crncyCode, @isRefundClm, @CountryCode, @PurNo, @PurDate, @Payrefno, @Paydt, @Section9_5)";

                    }
                }
                else // for edit
                {
                    // preserve old values
                    if (invoiceId > 0)
                    {
                        // usp_gst_Invoice_PreserveOldValues keeps the current values before the
                        // update overwrites them.
                        cmd = new SqlCommand("usp_gst_Invoice_PreserveOldValues", conn, trans);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                        cmd.Parameters.Add(new SqlParameter("@invid", invoiceId));
                        cmd.Parameters.Add(new SqlParameter("@period", period));
                        cmd.Parameters.Add(new SqlParameter("@amend", isAmended ? 1 : 0));

                        cmd.ExecuteNonQuery();
                    }

                    if (isAmended)
                    {
                        query = "UPDATE tbl_gst_Invoice_Amendment SET ctin=@ctin, cname=@cname, inum=@inum, idt=@idt, orginum=@orginum, orgidt=@orgidt, val=@val, pos=@pos, rchrg=@rchrg, pro_ass=@pro_ass, state_cd=@state_cd, ex_tp=@ex_tp, sbnum=@sbnum, sbdt=@sbdt, etin=@etin, rchrgval=@rchrgval, pro_ass_no=@pro_ass_no, pro_ass_dt=@pro_ass_dt, reference=@reference, portcd=@portcd, ctype=@ctype,";
                        query += "pos_flat=@pos_flat, pos_building=@pos_building, pos_road=@pos_road, pos_area=@pos_area, pos_city=@pos_city, pos_pincode=@pos_pincode, pos_country=@pos_country, pos_officephone=@pos_officephone, pos_otherphone=@pos_otherphone, pos_name=@pos_name, pos_gstin=@pos_gstin, edit_val_manually=@edit_val_manually, cautoid=@cautoid, OriginalInvoicePeriodStr=@OriginalInvoicePeriodStr,";
                        query += "Ew_SubType=@Ew_SubType, Ew_TransporterId=@Ew_TransporterId, Ew_TransporterName=@Ew_TransporterName, Ew_Mode=@Ew_Mode, Ew_AppDistance=@Ew_AppDistance, Ew_VehicleNo=@Ew_VehicleNo, Ew_VehicleType=@Ew_VehicleType, Ew_TranporterDocNo=@Ew_TranporterDocNo, Ew_TranporterDocDate=@Ew_TranporterDocDate, Ew_DOCUMENTTYPE=@Ew_DOCUMENTTYPE, EWanyHow=@EWanyHow, EWNotanyHow=@EWNotanyHow,";
                        query += "EWAddress1=@EWAddress1, EWAddress2=@EWAddress2, EWstate=@EWstate, EWplace=@EWplace, EWPincode=@EWPincode, pos_state_cd=@pos_state_cd,orgpos=@orgpos,remark=@remark,pan=@pan,OthChr=@OthChr,Ew_discount=@Ew_discount,crncyCode=@crncyCode,isRefundClm=@isRefundClm,CountryCode=@CountryCode,PurNo=@PurNo,PurDate=@PurDate,Payrefno=@Payrefno,Paydt=@Paydt,[Section9_5]=@Section9_5 ";

                        if (isModified)
                        {
                            // Only modified invoices get source M and have U or D statuses reset
                            // to M; on base invoices the I-family statuses listed become IME.
                            query += ", inv_src='M', inv_status=CASE WHEN inv_status IN('U','D') THEN 'M' ELSE inv_status END";
                            if (invoice_readonly == "false") query += ", [action]=CASE WHEN ISNULL([action], @blank)='accept' THEN NULL ELSE [action] END ";
                        }

                        query += " WHERE codeno=@codeno AND period=@period AND invid=@invid";
                    }
                    else
                    {
                        query = "UPDATE tbl_gst_Invoice_" + period + " SET ctin=@ctin, cname=@cname, inum=@inum, idt=@idt, val=@val, pos=@pos, rchrg=@rchrg, pro_ass=@pro_ass, state_cd=@state_cd, ex_tp=@ex_tp, sbnum=@sbnum, sbdt=@sbdt, etin=@etin, rchrgval=@rchrgval, pro_ass_no=@pro_ass_no, pro_ass_dt=@pro_ass_dt, reference=@reference, portcd=@portcd, ctype=@ctype,";
                        query += "pos_flat=@pos_flat, pos_building=@pos_building, pos_road=@pos_road, pos_area=@pos_area, pos_city=@pos_city, pos_pincode=@pos_pincode, pos_country=@pos_country, pos_officephone=@pos_officephone, pos_otherphone=@pos_otherphone, pos_name=@pos_name, pos_gstin=@pos_gstin, edit_val_manually=@edit_val_manually, cautoid=@cautoid,";
                        query += "Ew_SubType=@Ew_SubType,Ew_TransporterId=@Ew_TransporterId,Ew_TransporterName=@Ew_TransporterName,Ew_Mode=@Ew_Mode,Ew_AppDistance=@Ew_AppDistance,Ew_VehicleNo=@Ew_VehicleNo,Ew_VehicleType=@Ew_VehicleType,Ew_TranporterDocNo=@Ew_TranporterDocNo,Ew_TranporterDocDate=@Ew_TranporterDocDate,Ew_DOCUMENTTYPE=@Ew_DOCUMENTTYPE,EWanyHow=@EWanyHow,EWNotanyHow=@EWNotanyHow,";
                        query += "EWAddress1=@EWAddress1,EWAddress2=@EWAddress2,EWstate=@EWstate,EWplace=@EWplace,EWPincode=@EWPincode,EWGSTIN=@EWGSTIN,TradeName=@TradeName,notEligibleForInputCredit=@notEligibleForInputCredit,pos_state_cd=@pos_state_cd,remark=@remark,pan=@pan,OthChr=@OthChr,Ew_discount=@Ew_discount,crncyCode=@crncyCode,isRefundClm=@isRefundClm,CountryCode=@CountryCode,PurNo=@PurNo,PurDate=@PurDate,Payrefno=@Payrefno,Paydt=@Paydt,[Section9_5]=@Section9_5 ";

                        if (isModified)
                        {
                            query += ", inv_src = 'M', inv_status = CASE WHEN inv_status IN('U','D') THEN 'M' WHEN inv_status IN ('I','IC','IEA','IEC','ICEC', 'IME') THEN 'IME'  ELSE inv_status END ";
                            if (invoice_readonly == "false") query += ", [action] = CASE WHEN ISNULL([action], @blank) = 'accept' THEN NULL ELSE [action] END ";
                        }

                        query += " WHERE codeno=@codeno AND invid=@invid";
                    }
                }

                // E-invoices saved without a number take the next automatic one. It is written
                // into the JSON before the parameters are bound so that it reaches @inum, and
                // isAutoInum lets the catch release it.
                if (invSolType == Solution.einv && string.IsNullOrEmpty(o.Property("inum").Value.ToString()))
                {
                    string autoInum = ih.GetNextAutomaticInvoiceNumberV2(supply_type, "Invoice", GetJObjectProperty(o, "idt"), invoiceId);

                    o.Property("inum").Value = autoInum;
                    isAutoInum = true;
                }

                cmd = new SqlCommand(query, conn, trans);
                cmd.Parameters.AddWithValue("@blank", string.Empty);
                cmd.Parameters.AddWithValue("@codeno", codeNo);
                cmd.Parameters.AddWithValue("@invid", invoiceId);
                cmd.Parameters.AddWithValue("@supplytype", supply_type);
                if (isAmended) cmd.Parameters.AddWithValue("@period", period);

                JEnumerable<JToken> jtDataRow = o.Children();
                foreach (JToken jt in jtDataRow)
                {
                    JProperty jp = (JProperty)jt;
                    // Control keys are not bound; @invid, @supplytype and @period above carry the
                    // values this method computed.
                    string[] arr1 = new string[] { "year", "period", "invoiceid", "supply_type", "return_filed", "parent_invid", "modifiedfor1A" };
                    if (Array.IndexOf(arr1, jp.Name) < 0)
                    {
                        string param = string.Empty;

                        param = "@" + jp.Name;

                        string val_str = jp.Value.ToString();
                        // remark arrives URL-encoded and is decoded; edit_val_manually becomes 1
                        // for true and 0 for anything else.
                        if (jp.Name.ToLower() == "remark") val_str = System.Uri.UnescapeDataString(val_str);
                        if (jp.Name.ToLower() == "edit_val_manually") val_str = val_str == "true" ? "1" : "0";

                        // The emptiness test uses the raw value, so blank or undefined values,
                        // edit_val_manually included, are bound as NULL.
                        if (string.IsNullOrEmpty(jp.Value.ToString().Trim()) || jp.Value.ToString().Trim() == "undefined") cmd.Parameters.AddWithValue(param, DBNull.Value);
                        else cmd.Parameters.AddWithValue(param, val_str);
                    }
                }

                int result = cmd.ExecuteNonQuery();
                int branchId = 0;
                // New invoices find the party record by GSTIN and name in the recipients table
                // (outward) or suppliers table; edited ones use cautoid. A positive id is written
                // to the invoice through OPT_BRANCH_UPDATE.
                if (isFromAdd)
                {
                    string _ctin = (string)o["ctin"], _cname = (string)o["cname"];
                    query = "SELECT autoid FROM " + ((supply_type == "out") ? "tbl_gst_RecipientsDtl" : "tbl_gst_SuppliersDtl") + " WHERE codeno=@codeno AND gstin_uid = @gstin AND name = @name";
                    cmd = new SqlCommand(query, conn, trans);
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.AddWithValue("@codeno", codeNo ?? string.Empty);
                    cmd.Parameters.AddWithValue("@gstin", _ctin ?? string.Empty);
                    cmd.Parameters.AddWithValue("@name", _cname ?? string.Empty);

                    object objBranchId = cmd.ExecuteScalar();
                    int.TryParse(string.Concat(objBranchId), out branchId);
                }
                else int.TryParse(string.Concat(o["cautoid"]), out branchId);

                if (branchId > 0)
                {
                    cmd = new SqlCommand("usp_gst_Invoice", conn, trans);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@action", InvoiceHandler.Action.OPT_BRANCH_UPDATE));
                    cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@period", period));
                    cmd.Parameters.Add(new SqlParameter("@invoiceId", invoiceId));
                    cmd.Parameters.Add(new SqlParameter("@supplytype", supply_type));
                    cmd.Parameters.Add(new SqlParameter("@SupplierOrReceipentID", branchId));

                    result = cmd.ExecuteNonQuery();
                }

                cmd = new SqlCommand("usp_gst_Invoice", conn, trans);
                cmd.CommandType = CommandType.StoredProcedure;

                // The item step runs after the header exists, with the amended or the base action.
                if (isAmended) cmd.Parameters.Add(new SqlParameter("@action", InvoiceHandler.Action.SP_AMEND_INVOICE_ITEM)); // and preserve old values too
                else cmd.Parameters.Add(new SqlParameter("@action", InvoiceHandler.Action.SP_INVOICE_ITEM));

                cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                cmd.Parameters.Add(new SqlParameter("@period", int.Parse(period)));
                cmd.Parameters.Add(new SqlParameter("@invoiceId", invoiceId));
                cmd.Parameters.Add(new SqlParameter("@supplytype", supply_type));
                result += cmd.ExecuteNonQuery();

                string date = GetJObjectProperty(o, "idt");
                // An edited e-invoice whose date month differs from its stored period is moved:
                // period 07 with an idt of 3 August calls the move procedure with toPeriod 8.
                if (!(string.IsNullOrEmpty(date)) && !isFromAdd) // for date change only
                {
                    if (invSolType == Solution.einv)
                    {
                        dt = Convert.ToDateTime(date);
                        int iPeriodNextDate = int.Parse(dt.ToString("MM"));

                        if (iPeriodNextDate != int.Parse(period))
                        {
                            cmd = new SqlCommand((isAmended) ? "usp_get_MoveInvoiceAmendment" : "usp_get_MoveInvoice", conn, trans);
                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                            cmd.Parameters.Add(new SqlParameter("@fromPeriod", int.Parse(period)));
                            cmd.Parameters.Add(new SqlParameter("@toPeriod", iPeriodNextDate));
                            cmd.Parameters.Add(new SqlParameter("@invoiceId", invoiceId));

                            result += cmd.ExecuteNonQuery();
                        }
                    }
                }

                trans.Commit();
            }

            json = "{\"status\":\"success\", \"data\":\"OK\"}";
        }
        catch (Exception ex)
        {
            // The automatic number is released only for e-invoices with numbering style 2, and
            // only when one was taken.
            if (invSolType == Solution.einv && invoiceNoStyle == "2")
            {
                if (isAutoInum) ih.RemoveLastAutomaticInvoiceNumber(supply_type, "Invoice", GetJObjectProperty(o, "idt")); // if it is auto, then clear last auto id
            }

            if (trans != null) { try { trans.Rollback(); } catch { } }

            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Checks whether an invoice already has a live amendment, meaning one whose status is not UD.
    /// The JSON body gives year and period plus the invoice's invId, invyear and invperiod. The
    /// amendment tables of year-1, year and year+1 are searched in that order, skipping years
    /// without a database. The first year with a row answers with that row's period, year, numbers
    /// and dates.
    /// </summary>
    private void CheckAmendEligibility()
    {
        JObject o = null;

        try
        {
            json = string.Empty;
            using (StreamReader s = new StreamReader(Request.InputStream))
            { json = s.ReadToEnd(); }

            // Backslashes are doubled before parsing, as in SaveInvoiceDetail.
            json = json.Replace("\\", "\\\\");
            o = (JObject)JsonConvert.DeserializeObject(json);

            string codeNo = this.codeNo;
            year = int.Parse(o.Property("year").Value.ToString());
            period = int.Parse(o.Property("period").Value.ToString());

            string invId = o.Property("invId").Value.ToString();
            string invyear = o.Property("invyear").Value.ToString();
            string invperiod = o.Property("invperiod").Value.ToString();

            DataTable invoices = new DataTable();

            string sGstnDbName = null;
            int rowCount = 0;
            int amendYear = 0;

            // Year 2021 searches the 2020, 2021 and 2022 databases.
            int[] yearList = new int[] { year - 1, year, year + 1 };
            foreach (int y in yearList)
            {
                amendYear = y;
                sGstnDbName = new EvraNia.Function.Function().GetDatabaseString(DB.ID, y);
                if (!string.IsNullOrEmpty(sGstnDbName))
                {
                    using (SqlConnection conn = new SqlConnection(sGstnDbName))
                    {
                        conn.Open();

                        string qry = "SELECT period, inum, idt, orginum, orgidt FROM [dbo].[tbl_gst_Invoice_Amendment] WHERE codeno=@codeno AND orgInvoicePeriod=@invperiod AND orgInvId=@invId AND InvoiceOrgYr = @invyear AND ISNULL(inv_status, '') <> 'UD';";

                        SqlCommand cmd = new SqlCommand(qry, conn);
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.AddWithValue("@codeno", codeNo ?? string.Empty);
                        cmd.Parameters.AddWithValue("@invperiod", invperiod);
                        cmd.Parameters.AddWithValue("@invId", invId);
                        cmd.Parameters.AddWithValue("@invyear", invyear);

                        invoices = new DataTable();

                        SqlDataAdapter adapt = new SqlDataAdapter(cmd);
                        adapt.Fill(invoices);

                        rowCount = invoices.Rows.Count;
                        // The first year with a match stops the search, leaving amendYear set to
                        // that year.
                        if (rowCount > 0)
                        {
                            break;
                        }
                    }
                }
            }

            if (rowCount > 0)
            {
                DataRow dr = invoices.Rows[0];

                // Only the first row's values are returned.
                json = "{\"status\":\"success\", \"data\":\"true\", \"amdprd\": " + dr["period"] + ", \"amdyear\": " + amendYear + ", \"inum\": \"" + dr["inum"] + "\", \"idt\": \"" + dr["idt"] + "\", \"orginum\": \"" + dr["orginum"] + "\", \"orgidt\": \"" + dr["orgidt"] + "\"}";
            }
            else
            {
                json = "{\"status\":\"success\", \"data\":\"false\"}";
            }
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        // Writes directly so that the content type is application/json.
        Response.Clear(); Response.ContentType = "application/json"; Response.Write(json); Response.End();
    }

    /// <summary>
    /// Returns the trimmed text of a column, an empty string for DBNull, and null when the column
    /// does not exist, so callers can tell a missing column from an empty value.
    /// </summary>
    private string GetDataRowFieldValue(DataRow datarow, string FieldName)
    {
        string value = null;

        try
        {
            value = Convert.ToString(datarow[FieldName]).Trim();
        }
        catch
        {
            value = null;
        }

        return value;
    }

    /// <summary>
    /// Returns a property's trimmed text. A missing property gives null, because Property then
    /// returns null and the exception is caught; a JSON null gives an empty string.
    /// </summary>
    private string GetJObjectProperty(JObject jobject, string Property)
    {
        string value = null;

        try
        {
            value = jobject.Property(Property).Value.ToString().Trim();
        }
        catch
        {
            value = null;
        }

        return value;
    }

    /// <summary>
    /// Doubles single quotes so a value stays inside a '...' SQL literal: A'B becomes A''B, and
    /// null becomes an empty string.
    /// </summary>
    private string SqlEscape(string value)
    {
        return (value ?? string.Empty).Replace("'", "''");
    }

    /// <summary>
    /// Replies with the JSON text HsnSacList.ItemList builds for the client and year; without a
    /// try, any error propagates unhandled.
    /// </summary>
    private void ItemList()
    {
        HsnSacList hsl = new HsnSacList();
        json = hsl.ItemList(codeNo, int.Parse(nvc["year"]));
        
        writeToEnd(json);
    }

    /// <summary>
    /// Builds the GSTR-1 JSON for a year and period from GstFun.GetGstr1Data and stores it in
    /// Session["DocContent"] for a later request; it writes no reply text.
    /// </summary>
    private void GetGstr1Str()
    {
        year = int.Parse(nvc["year"]);
        string period = nvc["period"];

        GstFun gstFun = new GstFun();
        DataSet dsInvoice = gstFun.GetGstr1Data(codeNo, year, period);

        GSTR1 gstr1 = new GSTR1(dsInvoice, Session["GstCodeNo"].ToString());
        string gstr1Str = gstr1.GetJSON(year, period);

        Session["DocContent"] = gstr1Str;
    }

    private void UpdateCheckSum()
    {
        year = int.Parse(nvc["year"]);
        string period = nvc["period"];
    }

    /// <summary>
    /// Clears whatever is buffered, writes content and calls Response.End, which ends the request
    /// by aborting the thread. Callers therefore use it as a return and never continue after it. No
    /// content type is set.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear(); Response.Write(content); Response.End();
    }

    /// <summary>
    /// Replies with party details for the invoice page: for supply in, the client's first supplier
    /// record with the given GSTIN; otherwise the client's own name record and address. Each
    /// address line joins two fields with a comma, and fields stay empty when no record is found.
    /// </summary>
    private void InvoiceGpagePinfo()
    {
        DataSet ds = new DataSet();

        try
        {
            json = string.Empty;
            string sGstin = "", sTrdName = "", sAddr1 = "", sAddr2 = "", sPlace = "", sPincode = "", sStateCode = "";

            if (nvc["supply"].ToString() == "in")
            {
                int year = int.Parse(nvc["year"]);

                string sGstnDbName = new EvraNia.Function.Function().GetDatabaseString(DB.ID, year);

                using (SqlConnection conn = new SqlConnection(sGstnDbName))
                {
                    SqlCommand cmdW = new SqlCommand("SELECT Top(1)* FROM dbo.tbl_gst_SuppliersDtl WHERE codeno = @codeno AND gstin_UID=@gstin_UID", conn);
                    cmdW.Parameters.AddWithValue("@codeno", codeNo);
                    cmdW.Parameters.AddWithValue("@gstin_UID", nvc["gstin_uid"].ToString());

                    SqlDataAdapter adapt1 = new SqlDataAdapter(cmdW); DataTable dt = new DataTable(); adapt1.Fill(dt);
                    if (dt.Rows.Count != 0)
                    {
                        sGstin = dt.Rows[0]["GSTIN_UID"].ToString();
                        sTrdName = dt.Rows[0]["Name"].ToString();
                        sAddr1 = dt.Rows[0]["Flat"].ToString() + "," + dt.Rows[0]["Building"].ToString();
                        sAddr2 = dt.Rows[0]["Road"].ToString() + "," + dt.Rows[0]["Area"].ToString();
                        sPlace = dt.Rows[0]["City"].ToString();
                        sPincode = dt.Rows[0]["PinCode"].ToString();
                        sStateCode = dt.Rows[0]["State"].ToString();
                    }
                }
            }
            else
            {
                Coffice cmnfun = new Coffice();

                DataRow dr = cmnfun.GetClientDetailDro("Name", codeNo, 0);
                DataRow dra = cmnfun.GetClientDetailAddressDro(codeNo);

                if (dr != null)
                {
                    sGstin = dr["gstin"].ToString();
                    // The business name is used when it is not empty, otherwise the client name.
                    if (dr["businessnm"].ToString() != "") sTrdName = dr["businessnm"].ToString(); else sTrdName = dr["Name"].ToString();
                }

                if (dra != null)
                {
                    sAddr1 = dra["flatno"].ToString() + "," + dra["bunm"].ToString();
                    sAddr2 = dra["street"].ToString() + "," + dra["area"].ToString();
                    sPlace = dra["city"].ToString();
                    sPincode = dra["pin"].ToString();
                    sStateCode = dra["statecode_gst"].ToString();
                }
            }

            json = "{\"status\":\"success\"";
            json += ", \"sGstin\":\"" + sGstin + "\"";
            json += ", \"sTrdName\":\"" + sTrdName + "\"";
            json += ", \"sAddr1\":\"" + sAddr1 + "\"";
            json += ", \"sAddr2\":\"" + sAddr2 + "\"";
            json += ", \"sPlace\":\"" + sPlace + "\"";
            json += ", \"sPincode\":\"" + sPincode + "\"";
            json += ", \"sStateCode\":\"" + sStateCode + "\"";

            json += "}";
        }
        catch (Exception ex)
        {
            JObject json_err = new JObject();
            json_err.Add("status", "failed");
            json_err.Add("data", ex.Message);

            json = JsonConvert.SerializeObject(json_err);
        }

        writeToEnd(json);
    }
}
