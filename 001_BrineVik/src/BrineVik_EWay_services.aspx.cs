/*
 * Serves as a session-bound endpoint that dispatches on the "action" request parameter to e-way
 * bill operations for the GST code stored in session. Each handler reads the raw request body.
 * Some handlers stage JSON in a temp file whose path goes into Session["EWAYJSON"] and reply
 * "SUCCESS~~~". Others call InvoiceHandler to record generated, cancelled, rejected or
 * consolidated bills and reply with a small JSON status object. generateEwayBill builds an
 * EWayBill from stored invoice data, collects validation errors through addError, and stages the
 * serialized bill only if no error was found. Every reply goes through writeToEnd, which ends the
 * request, so one response is written per call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvraNia;
using System.IO;
using System.Collections.Specialized;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EWayBillSystem;
using System.Text.RegularExpressions;


public partial class BrineVik_EWay_services : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Typed view of the current request's profile, cast from the context's profile object.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)base.Context.Profile; }
    }

    /// <summary>
    /// Returns the HttpApplication serving the current request.
    /// </summary>
    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return base.Context.ApplicationInstance;
        }
    }
    /// <summary>
    /// GST code of the signed-in client, copied from Session["GstCodeNo"] in Page_Load and passed
    /// to every InvoiceHandler and client lookup.
    /// </summary>
    string codeNo = String.Empty;
    /// <summary>
    /// Copy of Request.Params, so it holds query string, form, cookie and server variables
    /// together; handlers read action, period, year, invid and supplytype from it.
    /// </summary>
    private NameValueCollection nvc;
    /// <summary>
    /// Set by each handler from the "period" and "year" parameters before an InvoiceHandler is
    /// built; Int32.Parse throws if either is missing or not numeric.
    /// </summary>
    private int year, period;
    string _action = string.Empty;
    /// <summary>
    /// Plain-text reply for the staging handlers: "SUCCESS~~~" on success, or
    /// "EWAYERRORJSON~&lt;errors&gt;~false" when generateEwayBill finds validation errors.
    /// </summary>
    string apiResponse = string.Empty;
    /// <summary>
    /// Invoice number of the bill being validated; addError embeds it in every error, so
    /// generateEwayBill sets it before the first addError call.
    /// </summary>
    string c_inum = string.Empty;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Server caching means the response may be cached at the server but not by the client or
        // proxies.
        Response.Cache.SetCacheability(HttpCacheability.Server);

        nvc = new NameValueCollection(Request.Params);
        _action = nvc["action"];

        // writeToEnd calls Response.End, which stops the request here, so the Session read below
        // is only reached when both the action and the session code exist.
        if (string.IsNullOrEmpty(_action) || Session["GstCodeNo"] == null)
            writeToEnd("Invalid use of url !");
        codeNo = Session["GstCodeNo"].ToString();
        // Unknown actions match no case and write nothing of their own.
        switch (_action)
        {
            case "update_transporter":
                update_transporter();
                break;
            case "consolidate_bills":
                consolidate_Bills();
                break;
            case "gencewb_update":
            case "regencewb_update":
                gencewb_Update();
                break;
            case "update_vehicle":
                update_vehicleNumber();
                break;
            case "extend_validity":
                extend_validity();
                break;
            case "genewaybill":
                generateEwayBill();
                break;
            case "cancelewaybill":
                cancelEwayBill();
                break;
            case "saveBillNumber":
                saveBillNumber();
                break;
            case "cancelBillNumber":
                cancelBillNumber();
                break;
            case "rejectewaybill":
                rejectBillNumber();
                break;
            case "rejectBillNumber":
                rejectBillNumberSave();
                break;
            case "vehicleGroupCreate":
                vehicleGroupCreate();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Saves the request body unchanged to a new temp file and stores its path in
    /// Session["EWAYJSON"]; the body is not parsed or checked here.
    /// </summary>
    private void update_transporter()
    {
        // Cleared first so a failure before the new path is stored does not leave an earlier
        // staged file in session.
        Session["EWAYJSON"] = null;
        string strGSTR1 = string.Empty;
        using (Stream stm = Request.InputStream)
        {
            using (StreamReader stmReader = new StreamReader(stm))
            {
                strGSTR1 = stmReader.ReadToEnd();
            }
        }

        // GetTempFileName creates a new empty file with a unique name under the user's temp
        // folder, and WriteAllText then overwrites it.
        string filePath = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(filePath, strGSTR1);
        Session["EWAYJSON"] = filePath;
        apiResponse = "SUCCESS~~~";
        writeToEnd(apiResponse);
    }
    /// <summary>
    /// Records a consolidated e-way bill, either newly generated or regenerated, through
    /// InvoiceHandler.updateCEWBDetail and replies with a JSON status.
    /// </summary>
    private void gencewb_Update()
    {
        period = Int32.Parse(nvc["period"]);
        year = Int32.Parse(nvc["year"]);
        string supply_type = nvc["supplytype"];
        //generate_consolidate_bill 

        string strGSTR1 = string.Empty;
        using (Stream stm = Request.InputStream)
        {
            using (StreamReader stmReader = new StreamReader(stm))
            {
                strGSTR1 = stmReader.ReadToEnd();
            }
        }

        // The body must be a JSON object; missing properties make Property(...) return null, and
        // the .Value access then throws outside the try block below.
        JObject _JObject = JsonConvert.DeserializeObject<JObject>(strGSTR1);

        long cEwbNo = 0;
        DateTime cEwbDate = DateTime.Now;
        JArray ewbNos = new JArray();

        // A regeneration reads the trip sheet number and list and stamps the current time. A first
        // generation takes the number, date and list from the cEwbNo, cEwbDate and ewbNos fields.
        if (_action == "regencewb_update")
        {
            cEwbNo = Convert.ToInt64(_JObject.Property("tripSheetNo").Value.ToString());
            cEwbDate = DateTime.Now;
            ewbNos = (JArray)_JObject.Property("tripSheetEwayBills").Value;
        }
        else
        {
            cEwbNo = Convert.ToInt64(_JObject.Property("cEwbNo").Value.ToString());
            cEwbDate = Convert.ToDateTime(_JObject.Property("cEwbDate").Value.ToString());
            ewbNos = (JArray)_JObject.Property("ewbNos").Value;
        }

        bool reGenerate = (_action == "regencewb_update");
        // Each list element must be an object with an "ewbNo" field, e.g.
        // [{"ewbNo":"141000012345"}] becomes { 141000012345 }.
        Int64[] array_ewbNos = new Int64[ewbNos.Count];
        for (int i = 0; i < ewbNos.Count; i++)
        {
            array_ewbNos[i] = Convert.ToInt64(ewbNos[i]["ewbNo"].ToString());
        }

        string result = string.Empty;
        try
        {
            InvoiceHandler _hnd = new InvoiceHandler(this.codeNo, this.year, this.period);
            // Only a regeneration passes the old trip sheet number and reason code and remark; a
            // first generation passes 0 and two nulls for those.
            if (reGenerate)
                _hnd.updateCEWBDetail(reGenerate, supply_type, cEwbNo, cEwbDate, array_ewbNos,
                   _JObject.Property("fromPlace").Value.ToString(),
                   _JObject.Property("fromState").Value.ToString(),
                   _JObject.Property("vehicleNo").Value.ToString(),
                   _JObject.Property("transMode").Value.ToString(),
                   _JObject.Property("transDocNo").Value.ToString(),
                   Convert.ToDateTime(_JObject.Property("transDocDate").Value.ToString()),
                   Convert.ToInt64(_JObject.Property("oldtripSheetNo").Value.ToString()),
                   _JObject.Property("reasonCode").Value.ToString(),
                   _JObject.Property("reasonRem").Value.ToString());
            else
                _hnd.updateCEWBDetail(reGenerate, supply_type, cEwbNo, cEwbDate, array_ewbNos,
                   _JObject.Property("fromPlace").Value.ToString(),
                   _JObject.Property("fromState").Value.ToString(),
                   _JObject.Property("vehicleNo").Value.ToString(),
                   _JObject.Property("transMode").Value.ToString(),
                   _JObject.Property("transDocNo").Value.ToString(),
                   Convert.ToDateTime(_JObject.Property("transDocDate").Value.ToString()), 0, null, null);

            result = "{ \"status\": \"success\", \"data\": \"Consolidate E-Way bill generated.\" }";
        }
        catch (Exception ex)
        {
            // The exception message is escaped through toJsonString so quotes or HTML characters
            // cannot break the reply.
            result = "{ \"status\": \"failed\", \"data\": " + toJsonString(ex.Message) + " }";
        }
        writeToEnd(result);
    }

    /// <summary>
    /// Stages the raw body for a consolidation request in a temp file, the same way
    /// update_transporter does.
    /// </summary>
    private void consolidate_Bills()
    {
        Session["EWAYJSON"] = null;
        //generate_consolidate_bill 

        string strGSTR1 = string.Empty;
        using (Stream stm = Request.InputStream)
        {
            using (StreamReader stmReader = new StreamReader(stm))
            {
                strGSTR1 = stmReader.ReadToEnd();
            }
        }


        string filePath = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(filePath, strGSTR1);
        Session["EWAYJSON"] = filePath;
        apiResponse = "SUCCESS~~~";
        writeToEnd(apiResponse);
    }

    /// <summary>
    /// Stages the raw body for a vehicle update; supplytype, period and year are read but only the
    /// body reaches the temp file.
    /// </summary>
    private void update_vehicleNumber()
    {
        Session["EWAYJSON"] = null;
        //update_vehicle 
        string supply_type = nvc["supplytype"];
        string strGSTR1 = string.Empty;
        using (Stream stm = Request.InputStream)
        {
            using (StreamReader stmReader = new StreamReader(stm))
            {
                strGSTR1 = stmReader.ReadToEnd();
            }
        }

        // Int32.Parse throws on a missing or non-numeric value, which ends the request before
        // anything is staged.
        period = Int32.Parse(nvc["period"]);
        year = Int32.Parse(nvc["year"]);

        string filePath = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(filePath, strGSTR1);
        Session["EWAYJSON"] = filePath;
        apiResponse = "SUCCESS~~~";
        writeToEnd(apiResponse);
    }

    /// <summary>
    /// Stages the raw body for a validity extension the same way update_vehicleNumber does.
    /// </summary>
    private void extend_validity()
    {
        Session["EWAYJSON"] = null;
        string supply_type = nvc["supplytype"];
        string strGSTR1 = string.Empty;
        using (Stream stm = Request.InputStream)
        {
            using (StreamReader stmReader = new StreamReader(stm))
            {
                strGSTR1 = stmReader.ReadToEnd();
            }
        }

        period = Int32.Parse(nvc["period"]);
        year = Int32.Parse(nvc["year"]);

        string filePath = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(filePath, strGSTR1);
        Session["EWAYJSON"] = filePath;
        apiResponse = "SUCCESS~~~";
        writeToEnd(apiResponse);
    }

    /// <summary>
    /// Takes "ewaybillno" from the body and stages a minimal {"ewbNo": N} JSON for rejecting that
    /// bill.
    /// </summary>
    private void rejectBillNumber()
    {
        Session["EWAYJSON"] = null;

        string content_str = string.Empty;
        using (Stream stm = Request.InputStream)
        {
            using (StreamReader stmReader = new StreamReader(stm))
            {
                content_str = stmReader.ReadToEnd();
            }
        }

        period = Int32.Parse(nvc["period"]);
        year = Int32.Parse(nvc["year"]);
        string supply_type = nvc["supplytype"];
        JObject joContent = (JObject)JsonConvert.DeserializeObject(content_str);

        // Int64.Parse turns the value into a bare JSON number, e.g. "141000012345" gives {
        // "ewbNo": 141000012345 }; a non-numeric value throws and nothing is staged.
        string tempJson = "{ \"ewbNo\": " + Int64.Parse(((System.Object)joContent.Property("ewaybillno").Value).ToString()) + " }";

        string filePath = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(filePath, tempJson);
        Session["EWAYJSON"] = filePath;
        apiResponse = "SUCCESS~~~";
        writeToEnd(apiResponse);
    }

    /// <summary>
    /// Records that an e-way bill was rejected, using InvoiceHandler.RejectEWayBill with the bill
    /// number and rejection date from the body and invid from the request.
    /// </summary>
    private void rejectBillNumberSave()
    {
        string str_json = string.Empty;
        using (Stream stm = Request.InputStream)
        {
            using (StreamReader stmReader = new StreamReader(stm))
            {
                str_json = stmReader.ReadToEnd();
            }
        }

        JObject jo = (JObject)JsonConvert.DeserializeObject(str_json);

        string ewbNo = ((System.Object)jo.Property("ewayBillNo").Value).ToString();
        string ew_billRJDate = ((System.Object)jo.Property("ewbRejectedDate").Value).ToString();
        period = Int32.Parse(nvc["period"]);
        year = Int32.Parse(nvc["year"]);
        // invid comes from the request parameters, not the body, and must parse as an integer.
        int invid = Int32.Parse(nvc["invid"]);
        string supply_type = nvc["supplytype"];

        string result = string.Empty;
        try
        {
            InvoiceHandler _invoice = new InvoiceHandler(this.codeNo, year, period);
            // Convert.ToDateTime parses the rejection date with the server's current culture, so
            // the text must be in a format that culture accepts.
            _invoice.RejectEWayBill(invid, period, year, ewbNo, Convert.ToDateTime(ew_billRJDate), supply_type);
            result = "{ \"status\": \"success\", \"ew_billRJDate\": " + toJsonString(ew_billRJDate) + ", \"ewayBillNo\": " + toJsonString(ewbNo) + " }";
        }
        catch (Exception ex)
        {
            // The failure reply echoes invoice id and period so the caller can match it to the
            // invoice row.
            result = "{ \"status\": \"failed\", \"invoice_id\":\"" + invid + "\", \"period\": \"" + period + "\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(result);
    }

    /// <summary>
    /// Records a cancellation through InvoiceHandler.CancelEWayBill and echoes the bill number,
    /// date, reason code and remark back as escaped JSON strings.
    /// </summary>
    private void cancelBillNumber()
    {

        string str_json = string.Empty;
        using (Stream stm = Request.InputStream)
        {
            using (StreamReader stmReader = new StreamReader(stm))
            {
                str_json = stmReader.ReadToEnd();
            }
        }

        // All four body fields (ewayBillNo, cancelDate, cancelRsnCode, cancelRmrk) must exist; a
        // missing one throws before the try block.
        JObject jo = (JObject)JsonConvert.DeserializeObject(str_json);

        string ewbNo = ((System.Object)jo.Property("ewayBillNo").Value).ToString();
        string ew_billCLDate = ((System.Object)jo.Property("cancelDate").Value).ToString();
        string cancelrsncode = ((System.Object)jo.Property("cancelRsnCode").Value).ToString();
        string cancelRmrk = ((System.Object)jo.Property("cancelRmrk").Value).ToString();
        period = Int32.Parse(nvc["period"]);
        year = Int32.Parse(nvc["year"]);
        int invid = Int32.Parse(nvc["invid"]);
        string supply_type = nvc["supplytype"];

        string result = string.Empty;
        try
        {
            InvoiceHandler _invoice = new InvoiceHandler(this.codeNo, year, period);
            _invoice.CancelEWayBill(invid, period, year, ewbNo, Convert.ToDateTime(ew_billCLDate), cancelrsncode, cancelRmrk, supply_type);
            result = "{ \"status\": \"success\", \"ew_billClDate\": " + toJsonString(ew_billCLDate) + ", \"ewayBillNo\": " + toJsonString(ewbNo) + ", \"cancelRsnCode\": " + toJsonString(cancelrsncode) + ", \"cancelRmrk\": " + toJsonString(cancelRmrk) + " }";
        }
        catch (Exception ex)
        {
            result = "{ \"status\": \"failed\", \"invoice_id\":\"" + invid + "\", \"period\": \"" + period + "\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(result);

    }

    /// <summary>
    /// Saves a generated e-way bill number with its date and validity against the invoice, then
    /// replies with both dates reformatted.
    /// </summary>
    private void saveBillNumber()
    {
        string str_json = string.Empty;
        using (Stream stm = Request.InputStream)
        {
            using (StreamReader stmReader = new StreamReader(stm))
            {
                str_json = stmReader.ReadToEnd();
            }
        }

        JObject jo = (JObject)JsonConvert.DeserializeObject(str_json);
        string ewbNo = ((System.Object)jo.Property("ewayBillNo").Value).ToString();
        string ew_billdate = ((System.Object)jo.Property("ewayBillDate").Value).ToString();
        string ew_validuptodate = ((System.Object)jo.Property("validUpto").Value).ToString();
        period = Int32.Parse(nvc["period"]);
        year = Int32.Parse(nvc["year"]);
        int invid = Int32.Parse(nvc["invid"]);
        string supply_type = nvc["supplytype"];

        string result = string.Empty;
        try
        {
            // An empty validUpto is replaced by a year-1900 date so SaveEWayBill always gets a
            // DateTime; the year check below uses it to reply with an empty validUpto.
            DateTime _ew_validuptodate = string.IsNullOrEmpty(ew_validuptodate) ? Convert.ToDateTime("01-Jan-1900") : Convert.ToDateTime(ew_validuptodate);
            InvoiceHandler _invoice = new InvoiceHandler(this.codeNo, year, period);
            _invoice.SaveEWayBill(invid, period, year, ewbNo, Convert.ToDateTime(ew_billdate), _ew_validuptodate, supply_type);

            // Dates are sent back as "dd/MM/yyyy hh:mmtt", a 12-hour clock with AM/PM and no space
            // before it.
            if (_ew_validuptodate.Year == 1900)
                result = "{ \"status\": \"success\", \"ewayBillDate\": \"" + Convert.ToDateTime(ew_billdate).ToString("dd/MM/yyyy hh:mmtt") + "\", \"ewayBillNo\": " + toJsonString(ewbNo) + ", \"validUpto\": \"\" }";
            else
                result = "{ \"status\": \"success\", \"ewayBillDate\": \"" + Convert.ToDateTime(ew_billdate).ToString("dd/MM/yyyy hh:mmtt") + "\", \"ewayBillNo\": " + toJsonString(ewbNo) + ", \"validUpto\": \"" + Convert.ToDateTime(ew_validuptodate).ToString("dd/MM/yyyy hh:mmtt") + "\" }";
        }
        catch (Exception ex)
        {
            result = "{ \"status\": \"failed\", \"invoice_id\":\"" + invid + "\", \"period\": \"" + period + "\", \"data\": \"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }
        writeToEnd(result);
    }

    /// <summary>
    /// Builds and stages a cancel request JSON holding the bill number, reason code and remark
    /// taken from the body.
    /// </summary>
    private void cancelEwayBill()
    {
        Session["EWAYJSON"] = null;

        string content_str = string.Empty;
        using (Stream stm = Request.InputStream)
        {
            using (StreamReader stmReader = new StreamReader(stm))
            {
                content_str = stmReader.ReadToEnd();
            }
        }

        period = Int32.Parse(nvc["period"]);
        year = Int32.Parse(nvc["year"]);
        string supply_type = nvc["supplytype"];
        JObject joContent = (JObject)JsonConvert.DeserializeObject(content_str);

        string filePath = System.IO.Path.GetTempFileName();
        // Bill number and reason code are parsed so they go out as JSON numbers, and the remark is
        // escaped as a string; non-numeric values throw before anything is written.
        string tempJson = "{ \"ewbNo\": " + Int64.Parse(((System.Object)joContent.Property("ewaybillno").Value).ToString()) + ", \"cancelRsnCode\": " + Int32.Parse(((System.Object)joContent.Property("cancelRsnCode").Value).ToString()) + ", \"cancelRmrk\": " + toJsonString(((System.Object)joContent.Property("cancelRmrk").Value).ToString()) + " }";
        System.IO.File.WriteAllText(filePath, tempJson);
        Session["EWAYJSON"] = filePath;
        apiResponse = "SUCCESS~~~";

        writeToEnd(apiResponse);
    }

    /// <summary>
    /// Loads an invoice and its items, maps them into an EWayBill, validates each field, and either
    /// stages the serialized bill or replies with every error found.
    /// </summary>
    private void generateEwayBill()
    {
        Session["EWAYJSON"] = null;

        string content_str = string.Empty;
        using (Stream stm = Request.InputStream)
        {
            using (StreamReader stmReader = new StreamReader(stm))
            {
                content_str = stmReader.ReadToEnd();
            }
        }

        // Query period and year select the invoice data set, while the body's period and invid are
        // used as the invoice key and in error reports.
        period = Int32.Parse(nvc["period"]);
        year = Int32.Parse(nvc["year"]);
        string supply_type = nvc["supplytype"];
        var errorList = new List<string>();
        

        JObject joContent = (JObject)JsonConvert.DeserializeObject(content_str);

        string invoid1 = ((System.Object)joContent.Property("period").Value).ToString();
        string invoid2 = ((System.Object)joContent.Property("invid").Value).ToString();
        string ewaybillNo = ((System.Object)joContent.Property("ewaybillno").Value).ToString();

        int period1 = Int32.Parse(invoid1);
        int invoid3 = Int32.Parse(invoid2);

        // Supplier identity and address come from the client master for codeNo; if either row is
        // missing, the matching supplier values stay null.
        EvraNia.Coffice _office = new EvraNia.Coffice();
        DataRow drclientName = _office.GetClientDetailDro("Name", codeNo, 0);
        DataRow drclientAddress = _office.GetClientDetailAddressDro(codeNo);

        string suppliler_gstin = null; string suppliler_legalName = null;
        string suppliler_Address1 = null; string suppliler_Address2 = null; string suppliler_Location = null;
        string suppliler_Pincode = null, suppliler_State = null;

        if (drclientName != null)
        {
            suppliler_gstin = drclientName["gstin"].ToString();
            suppliler_legalName = drclientName["name"].ToString();

        }
        if (drclientAddress != null)
        {
            suppliler_Address1 = drclientAddress["flatno"].ToString() + "," + drclientAddress["bunm"].ToString();
            suppliler_Address2 = drclientAddress["street"].ToString() + "," +
            drclientAddress["area"].ToString();

            suppliler_Location = drclientAddress["city"].ToString();

            suppliler_Pincode = drclientAddress["pin"].ToString();
            suppliler_State = drclientAddress["statecode_gst"].ToString();
        }

        // Table 0 of the returned data set is the invoice header and table 1 its items; Rows[0]
        // throws if the invoice is not found.
        InvoiceHandler _invoice = new InvoiceHandler();
        DataSet ds_eway = _invoice.GetEWayBill(codeNo, year, period, Int32.Parse(invoid2));

        DataRow iRow = ds_eway.Tables[0].Rows[0];
        DataTable items = ds_eway.Tables[1];

        c_inum = iRow["inum"].ToString();

        // Commas in customer and place-of-supply address lines become spaces before these values
        // are copied into the bill and checked against the address pattern.
        iRow["Addr1"] = iRow["Addr1"].ToString().Replace(",", " ").Trim();
        iRow["Addr2"] = iRow["Addr2"].ToString().Replace(",", " ").Trim();

        iRow["pAddr1"] = iRow["pAddr1"].ToString().Replace(",", " ").Trim();
        iRow["pAddr2"] = iRow["pAddr2"].ToString().Replace(",", " ").Trim();

        // Validation Started
        int V_subsupplytype = 0;
        // Supply type "O" and "I" choose which party is the sender and which the recipient further
        // below.
        if (iRow["TranType"] == null)
            addError(ref errorList, period1, invoid3, "Supply Type is mandatory");
        else if (iRow["TranType"].ToString() != "O" && iRow["TranType"].ToString() != "I")
            addError(ref errorList, period1, invoid3, "Supply Type must be O/I");

        EWayBillSystem.EWayBill _ewayBill = new EWayBillSystem.EWayBill();
        _ewayBill.supplyType = iRow["TranType"].ToString();

        // String.Concat turns DBNull into an empty string; if parsing fails, V_subsupplytype stays
        // 0, so the sub type is sent as "0".
        Int32.TryParse(String.Concat(iRow["Ew_SubType"]), out V_subsupplytype);

        _ewayBill.subSupplyType = V_subsupplytype.ToString();
        _ewayBill.subSupplyDesc = _ewayBill.subSupplyType;

        if (string.IsNullOrEmpty(_ewayBill.subSupplyType))
            addError(ref errorList, period1, invoid3, "Sub Supply Type is mandatory");

        // Document type must be one of the six listed codes, compared with case.
        _ewayBill.docType = iRow["DocumentType"].ToString();
        if (string.IsNullOrEmpty(_ewayBill.docType))
            addError(ref errorList, period1, invoid3, "Document Type is mandatory");
        else if (Array.IndexOf(new string[] { "INV", "CHL", "BIL", "BOE", "CNT", "OTH" }, _ewayBill.docType) == -1)
            addError(ref errorList, period1, invoid3, "Document Type should be in list : (INV,CHL,BIL,BOE,CNT,OTH)");

        // inum
        _ewayBill.docNo = iRow["inum"].ToString();

        // Document number: 1 to 16 characters of letters, digits, '-' and '/'.
        if (string.IsNullOrEmpty(_ewayBill.docNo))
            addError(ref errorList, period1, invoid3, "Document Number is mandatory");
        else if (!Regex.IsMatch(_ewayBill.docNo, "^[a-zA-Z0-9-/]{1,16}$", RegexOptions.IgnoreCase))
            addError(ref errorList, period1, invoid3, "Document Number (Alphanumeric with / and - are allowed) only");

        //indt
        _ewayBill.docDate = iRow["indt"].ToString();
        // Document date must already be text in dd/mm/yyyy form with a year starting 201 or 202.
        if (string.IsNullOrEmpty(_ewayBill.docDate))
            addError(ref errorList, period1, invoid3, "Document Date is mandatory");
        else if (!Regex.IsMatch(_ewayBill.docDate, "^[0-3][0-9]/[0-1][0-9]/[2][0][1-2][0-9]+$", RegexOptions.IgnoreCase))
            addError(ref errorList, period1, invoid3, "Document Date should be in (dd/mm/yyyy) format");

        // Set when the invoice has a ship-to GSTIN or name; it picks the recipient address and the
        // transaction type.
        bool isShipToUsed = false;

        // For outward supply the client is the sender; EW* columns on the invoice override each
        // default taken from the client master when they are not empty.
        if (_ewayBill.supplyType == "O")
        {
            _ewayBill.fromGstin = suppliler_gstin;
            _ewayBill.fromTrdName = suppliler_legalName;

            _ewayBill.fromAddr1 = iRow["EWAddress1"].ToString() == "" ? suppliler_Address1 : iRow["EWAddress1"].ToString();
            _ewayBill.fromAddr2 = iRow["EWAddress2"].ToString() == "" ? suppliler_Address2 : iRow["EWAddress2"].ToString();
            _ewayBill.fromPlace = iRow["EWplace"].ToString() == "" ? suppliler_Location : iRow["EWplace"].ToString();
            // TryParse leaves 0 when the pincode is empty or not numeric.
            Int32.TryParse(iRow["EWPincode"].ToString() == "" ? suppliler_Pincode : iRow["EWPincode"].ToString(), out _ewayBill.fromPincode);
            Int32.TryParse(suppliler_State, out _ewayBill.fromStateCode);

            if (!string.IsNullOrEmpty(iRow["EWstate"].ToString()))
                Int32.TryParse(iRow["EWstate"].ToString(), out _ewayBill.actFromStateCode);
            else
                Int32.TryParse(suppliler_State, out _ewayBill.actFromStateCode);

            // Any non-blank pos_gstin or pos_name switches the recipient address to the
            // place-of-supply fields.
            if (!string.IsNullOrEmpty(string.Concat(iRow["pos_gstin"]).Trim()) || !string.IsNullOrEmpty(string.Concat(iRow["pos_name"]).Trim()))
                isShipToUsed = true;

            _ewayBill.toGstin = string.Concat(iRow["ctin"]).Trim();
            _ewayBill.toTrdName = string.Concat(iRow["cname"]).Trim();

            if (isShipToUsed)
            {
                _ewayBill.toAddr1 = iRow["PAddr1"].ToString();
                _ewayBill.toAddr2 = iRow["PAddr2"].ToString();
                _ewayBill.toPlace = iRow["pos_city"].ToString();
                Int32.TryParse(iRow["pos_pincode"].ToString(), out _ewayBill.toPincode);
                Int32.TryParse(iRow["state_cdi"].ToString(), out _ewayBill.toStateCode);
                // The actual destination state starts from posi and is replaced by pos_state_cd
                // when that parses to a positive number.
                Int32.TryParse(iRow["posi"].ToString(), out _ewayBill.actToStateCode);

                int posStateCode = 0;
                Int32.TryParse(iRow["pos_state_cd"].ToString(), out posStateCode);
                if (posStateCode > 0)
                    _ewayBill.actToStateCode = posStateCode;
            }
            else
            {
                // Without ship-to, the billing address is used and the actual destination state
                // equals the recipient state.
                _ewayBill.toAddr1 = iRow["Addr1"].ToString();
                _ewayBill.toAddr2 = iRow["Addr2"].ToString();
                _ewayBill.toPlace = iRow["ccity"].ToString();
                Int32.TryParse(iRow["cpincode"].ToString(), out _ewayBill.toPincode);
                Int32.TryParse(iRow["state_cdi"].ToString(), out _ewayBill.toStateCode);
                _ewayBill.actToStateCode = _ewayBill.toStateCode;
            }

            // The GSTIN check skips the literal "URP"; any other value must start with two digits
            // and five letters, then four digits, a letter, a digit and a letter.
            if (string.IsNullOrEmpty(_ewayBill.toGstin))
                addError(ref errorList, period1, invoid3, "Recipient GSTIN is mandatory");
            else if (_ewayBill.toGstin != "URP" && !Regex.IsMatch(_ewayBill.toGstin, "^[0-9]{2}[A-Z]{5}[0-9]{4}[A-Z][0-9][A-Z][0-9|A-Z]+$", RegexOptions.IgnoreCase))
                addError(ref errorList, period1, invoid3, "Recipient GSTIN is invalid");

            if (!string.IsNullOrEmpty(_ewayBill.toTrdName) && _ewayBill.toTrdName.Length > 100)
                addError(ref errorList, period1, invoid3, "Trade Name maximum length should be 100 characters only");

            if (!string.IsNullOrEmpty(_ewayBill.toAddr1) && _ewayBill.toAddr1.Length > 120)
                addError(ref errorList, period1, invoid3, "Recipient Address (Line 1) maximum length should be 120 characters only");

            if (!string.IsNullOrEmpty(_ewayBill.toAddr1) && !Regex.IsMatch(_ewayBill.toAddr1, "^[a-zA-Z0-9#-/ ]+$", RegexOptions.IgnoreCase))
                addError(ref errorList, period1, invoid3, "Recipient Address (Line 1) contains invalid characters (valid special chars #,-,/)");

            if (!string.IsNullOrEmpty(_ewayBill.toAddr2) && _ewayBill.toAddr2.Length > 120)
                addError(ref errorList, period1, invoid3, "Recipient Address (Line 2) maximum length should be 120 characters only");

            if (!string.IsNullOrEmpty(_ewayBill.toAddr2) && !Regex.IsMatch(_ewayBill.toAddr2, "^[a-zA-Z0-9#-/ ]+$", RegexOptions.IgnoreCase))
                addError(ref errorList, period1, invoid3, "Recipient Address (Line 2) contains invalid characters (valid special chars #,-,/)");

            if (!string.IsNullOrEmpty(_ewayBill.toPlace) && _ewayBill.toPlace.Length > 50)
                addError(ref errorList, period1, invoid3, "Recipient Address Place maximum length should be 50 characters only");

            // A pincode of 0 (missing or unparsable) is reported as mandatory; otherwise it must
            // have six digits, from 100000 to 999999.
            if (_ewayBill.toPincode == 0)
                addError(ref errorList, period1, invoid3, "Recipient Address Pincode is mandatory");
            else if (_ewayBill.toPincode < 100000 || _ewayBill.toPincode > 999999)
                addError(ref errorList, period1, invoid3, "Recipient Address Pincode should be between 100000 to 999999");

            // A state code of 0 is reported as mandatory; codes above 99 are rejected.
            if (_ewayBill.toStateCode == 0)
                addError(ref errorList, period1, invoid3, "Recipient Address state is mandatory");
            else if (_ewayBill.toStateCode > 99)
                addError(ref errorList, period1, invoid3, "Recipient Address state value should be less then 99");
        }
        else
        {
            // For inward supply the roles swap: the invoice party is the sender and the client is
            // the recipient, with the recipient address taken only from the EW* columns.
            _ewayBill.fromGstin = iRow["ctin"].ToString();
            _ewayBill.fromTrdName = iRow["cname"].ToString();

            _ewayBill.fromAddr1 = iRow["Addr1"].ToString();
            _ewayBill.fromAddr2 = iRow["Addr2"].ToString();
            _ewayBill.fromPlace = iRow["ccity"].ToString();
            Int32.TryParse(iRow["cpincode"].ToString(), out _ewayBill.fromPincode);
            Int32.TryParse(iRow["state_cdi"].ToString(), out _ewayBill.fromStateCode);
            _ewayBill.actFromStateCode = _ewayBill.fromStateCode;

            _ewayBill.toGstin = suppliler_gstin;
            _ewayBill.toTrdName = suppliler_legalName;

            _ewayBill.toAddr1 = iRow["EWAddress1"].ToString();
            _ewayBill.toAddr2 = iRow["EWAddress2"].ToString();
            _ewayBill.toPlace = iRow["EWplace"].ToString();
            Int32.TryParse(iRow["EWPincode"].ToString(), out _ewayBill.toPincode);
            Int32.TryParse(iRow["EWstate"].ToString(), out _ewayBill.toStateCode);
            // The actual destination state for inward supply is always the client's own state
            // code.
            Int32.TryParse(suppliler_State, out _ewayBill.actToStateCode);

            // Sender checks match the recipient checks of the outward branch: GSTIN shape,
            // 100/120/50 character limits, six-digit pincode and state 1 to 99.
            if (string.IsNullOrEmpty(_ewayBill.fromGstin))
                addError(ref errorList, period1, invoid3, "Suppliler GSTIN is mandatory");
            else if (_ewayBill.fromGstin != "URP" && !Regex.IsMatch(_ewayBill.fromGstin, "^[0-9]{2}[A-Z]{5}[0-9]{4}[A-Z][0-9][A-Z][0-9|A-Z]+$", RegexOptions.IgnoreCase))
                addError(ref errorList, period1, invoid3, "Suppliler GSTIN is invalid");

            if (!string.IsNullOrEmpty(_ewayBill.fromTrdName) && _ewayBill.fromTrdName.Length > 100)
                addError(ref errorList, period1, invoid3, "Trade Name maximum length should be 100 characters only");

            if (!string.IsNullOrEmpty(_ewayBill.fromAddr1) && _ewayBill.fromAddr1.Length > 120)
                addError(ref errorList, period1, invoid3, "Suppliler Address (Line 1) maximum length should be 120 characters only");

            if (!string.IsNullOrEmpty(_ewayBill.fromAddr1) && !Regex.IsMatch(_ewayBill.fromAddr1, "^[a-zA-Z0-9#-/ ]+$", RegexOptions.IgnoreCase))
                addError(ref errorList, period1, invoid3, "Suppliler Address (Line 1) contains invalid characters (valid special chars #,-,/)");

            if (!string.IsNullOrEmpty(_ewayBill.fromAddr2) && _ewayBill.fromAddr2.Length > 120)
                addError(ref errorList, period1, invoid3, "Suppliler Address (Line 2) maximum length should be 120 characters only");

            if (!string.IsNullOrEmpty(_ewayBill.fromAddr2) && !Regex.IsMatch(_ewayBill.fromAddr2, "^[a-zA-Z0-9#-/ ]+$", RegexOptions.IgnoreCase))
                addError(ref errorList, period1, invoid3, "Suppliler Address (Line 2) contains invalid characters (valid special chars #,-,/)");

            if (!string.IsNullOrEmpty(_ewayBill.fromPlace) && _ewayBill.fromPlace.Length > 50)
                addError(ref errorList, period1, invoid3, "Suppliler Address Place maximum length should be 50 characters only");

            if (_ewayBill.fromPincode == 0)
                addError(ref errorList, period1, invoid3, "Suppliler Address Pincode is mandatory");
            else if (_ewayBill.fromPincode < 100000 || _ewayBill.fromPincode > 999999)
                addError(ref errorList, period1, invoid3, "Suppliler Address Pincode should be between 100000 to 999999");

            if (_ewayBill.fromStateCode == 0)
                addError(ref errorList, period1, invoid3, "Suppliler Address state is mandatory");
            else if (_ewayBill.fromStateCode > 99)
                addError(ref errorList, period1, invoid3, "Suppliler Address state value should be less then 99");
        }

        _ewayBill.transMode = iRow["Ew_Mode"].ToString();

        // Transport document date is formatted from the stored DateTime, so it only fails the
        // pattern if its year falls outside the 2010s or 2020s.
        if (iRow["transDocDate"] != DBNull.Value)
            _ewayBill.transDocDate = Convert.ToDateTime(iRow["transDocDate"]).ToString("dd/MM/yyyy");

        if (!string.IsNullOrEmpty(_ewayBill.transDocDate) && !Regex.IsMatch(_ewayBill.transDocDate, "^[0-3][0-9]/[0-1][0-9]/[2][0][1-2][0-9]+$", RegexOptions.IgnoreCase))
            addError(ref errorList, period1, invoid3, "Transport Document Date should be in (dd/mm/yyyy) format");

        _ewayBill.transDistance = iRow["Ew_AppDistance"].ToString();

        if (string.IsNullOrEmpty(_ewayBill.transDistance))
            addError(ref errorList, period1, invoid3, "Transport distance is mandatory");

        _ewayBill.transporterName = iRow["TranName"].ToString();

        if (!string.IsNullOrEmpty(_ewayBill.transporterName) && _ewayBill.transporterName.Length > 100)
            addError(ref errorList, period1, invoid3, "Name of the transporter maximum length should be 100 characters only");

        _ewayBill.transporterId = iRow["Ew_TransporterId"].ToString();

        // A transporter id, when present, must be exactly 15 characters long.
        if (!string.IsNullOrEmpty(_ewayBill.transporterId) && _ewayBill.transporterId.Length != 15)
            addError(ref errorList, period1, invoid3, "GSTIN/TRANSIN of the transporter is invalid");

        if (string.IsNullOrEmpty(_ewayBill.transMode))
            addError(ref errorList, period1, invoid3, "Mode of transport is mandatory");

        else
        {
            // Mode "0" needs a transporter id; for that mode the else branch below sends transMode
            // as null and sets no document or vehicle fields.
            if (_ewayBill.transMode == "0" && string.IsNullOrEmpty(_ewayBill.transporterId))
                addError(ref errorList, period1, invoid3, "Transporter id is mandatory");

            if (_ewayBill.transMode != "0")
            {
                // Other modes must be "1" to "4"; the document number, vehicle and vehicle type
                // are filled only for these non-zero modes.
                if (Array.IndexOf(new string[] { "1", "2", "3", "4" }, _ewayBill.transMode) == -1)
                    addError(ref errorList, period1, invoid3, "Mode of transport be in list : (1,2,3,4)");

                //transDocNo
                _ewayBill.transDocNo = iRow["transDocNo"].ToString(); ;

                // Transport document number: 1 to 15 letters, digits, '/' or '?'.
                if (!string.IsNullOrEmpty(_ewayBill.transDocNo) && !Regex.IsMatch(_ewayBill.transDocNo, "^[a-zA-Z0-9/?]{1,15}$", RegexOptions.IgnoreCase))
                    addError(ref errorList, period1, invoid3, "Transport Document Number (Alphanumeric with / and ? are allowed)");

                // Vehicle number is uppercased, trimmed and stripped of all spaces, e.g. "ka 01 ab
                // 1234" becomes "KA01AB1234".
                _ewayBill.vehicleNo = iRow["Ew_VehicleNo"].ToString().ToUpper().Trim();
                _ewayBill.vehicleNo = _ewayBill.vehicleNo.Replace(" ", "");

                // For mode "1" a missing vehicle number is an error, and only then is a missing
                // transport document date also reported.
                if (_ewayBill.transMode == "1")
                {
                    if (string.IsNullOrEmpty(_ewayBill.vehicleNo))
                    {
                        addError(ref errorList, period1, invoid3, "Vehicle Number is mandatory");
                        if (string.IsNullOrEmpty(_ewayBill.transDocDate))
                            addError(ref errorList, period1, invoid3, "Transport Document date is mandatory");
                    }
                }
                else if (_ewayBill.transMode == "2" || _ewayBill.transMode == "3" || _ewayBill.transMode == "4")
                {
                    if (string.IsNullOrEmpty(_ewayBill.transDocNo))
                        addError(ref errorList, period1, invoid3, "Transport Document Number is mandatory");

                    if (string.IsNullOrEmpty(_ewayBill.transDocDate))
                        addError(ref errorList, period1, invoid3, "Transport Document date is mandatory");
                }

                // The length limit is checked after spaces are removed.
                if (!string.IsNullOrEmpty(_ewayBill.vehicleNo) && _ewayBill.vehicleNo.Length > 11)
                    addError(ref errorList, period1, invoid3, "Vehicle Number should be less then or equal to 11 characters");

                if (!string.IsNullOrEmpty(_ewayBill.vehicleNo))
                {
                    // The number passes if it matches any of these seven shapes; e.g. "KA01AB1234"
                    // is two letters, two digits, two letters, four digits and matches invVNoAns3.
                    bool invVNoAns1 = Regex.IsMatch(_ewayBill.vehicleNo, "^[a-zA-Z]{2}[0-9]{6}$", RegexOptions.IgnoreCase);
                    bool invVNoAns2 = Regex.IsMatch(_ewayBill.vehicleNo, "^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{1}[0-9]{4}$", RegexOptions.IgnoreCase);
                    bool invVNoAns3 = Regex.IsMatch(_ewayBill.vehicleNo, "^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{2}[0-9]{4}$", RegexOptions.IgnoreCase);
                    bool invVNoAns4 = Regex.IsMatch(_ewayBill.vehicleNo, "^[a-zA-Z]{3}[0-9]{4}$", RegexOptions.IgnoreCase);
                    bool invVNoAns5 = Regex.IsMatch(_ewayBill.vehicleNo, "^[a-zA-Z]{2}[0-9]{3}[a-zA-Z]{1}[0-9]{4}$", RegexOptions.IgnoreCase);
                    bool invVNoAns6 = Regex.IsMatch(_ewayBill.vehicleNo, "^[a-zA-Z]{2}[0-9]{2}[a-zA-Z]{3}[0-9]{4}$", RegexOptions.IgnoreCase);
                    // Numbers starting DF, TR, BP or NP pass on length alone, when they have
                    // exactly 8 characters.
                    bool invVNoAns7 = (_ewayBill.vehicleNo.StartsWith("DF") || _ewayBill.vehicleNo.StartsWith("TR") || _ewayBill.vehicleNo.StartsWith("BP") || _ewayBill.vehicleNo.StartsWith("NP")) && _ewayBill.vehicleNo.Length == 8;

                    if (!invVNoAns1 && !invVNoAns2 && !invVNoAns3 && !invVNoAns4 && !invVNoAns5 && !invVNoAns6 && !invVNoAns7)
                        addError(ref errorList, period1, invoid3, "Invalid vehicle number. It must be in format of [AB1234, AB12A1234, AB12AB1234, ABC1234, AB123A1234, AB12ABC1234, DFXXXXXX (for Defence Vehicle), TRXXXXXX (for Temporary Vehicle), BPXXXXXX (for Bhutan), NPXXXXXX (for Nepal)]");
                }

                _ewayBill.vehicleType = iRow["Ew_VehicleType"].ToString().ToUpper().Trim();

            }
            else
                _ewayBill.transMode = null;
        }

        // One ItemList per item row; numeric fields that fail to parse stay 0.
        List<ItemList> itmList = new List<ItemList>();
        foreach (DataRow item in items.Rows)
        {
            ItemList _item = new ItemList();

            // desc
            _item.productName = item["desc"].ToString();
            _item.productDesc = item["desc"].ToString();
            //hsn_scs
            Int32.TryParse(item["hsn_scs"].ToString(), out _item.hsnCode);
            _item.qtyUnit = item["ItemUnits"].ToString();
            decimal.TryParse(item["qtys"].ToString(), out _item.quantity);
            decimal.TryParse(item["txvals"].ToString(), out _item.taxableAmount);
            decimal.TryParse(item["srts"].ToString(), out _item.sgstRate);
            decimal.TryParse(item["crts"].ToString(), out _item.cgstRate);
            decimal.TryParse(item["irts"].ToString(), out _item.igstRate);
            decimal.TryParse(item["CessRates"].ToString(), out _item.cessRate);
            decimal.TryParse(item["cessamt"].ToString(), out _item.cessAdvol);

            itmList.Add(_item);

            // HSN is validated on the raw text, since the integer parse above gives 0 for bad
            // input; it must be digits only.
            string test_hsn = string.Concat(item["hsn_scs"]);

            if (string.IsNullOrEmpty(test_hsn))
                addError(ref errorList, period1, invoid3, "Product HSN/SAC code is mandatory");
            else if (!Regex.IsMatch(test_hsn, "^[0-9]+$", RegexOptions.IgnoreCase))
                addError(ref errorList, period1, invoid3, "Product HSN/SAC code is invalid");

            // A taxable amount of 0, including one that failed to parse, is reported as missing.
            if (_item.taxableAmount == 0)
                addError(ref errorList, period1, invoid3, "Product Taxable Amount is mandatory");
        }
        _ewayBill.itemList = itmList;

        double totCess = 0;
        Double.TryParse(iRow["val"].ToString(), out _ewayBill.totInvValue);
        Double.TryParse(iRow["txval"].ToString(), out _ewayBill.totalValue);
        Double.TryParse(iRow["iamt"].ToString(), out _ewayBill.igstValue);
        Double.TryParse(iRow["camt"].ToString(), out _ewayBill.cgstValue);
        Double.TryParse(iRow["samt"].ToString(), out _ewayBill.sgstValue);
        Double.TryParse(iRow["csamt"].ToString(), out _ewayBill.cessValue);
        Double.TryParse(iRow["csamtqty"].ToString(), out totCess);

        // Other value is whatever the invoice total holds beyond taxable value, taxes and both
        // cess amounts; e.g. total 1200, taxable 1000, IGST 180, no cess gives 20.
        _ewayBill.otherValue = _ewayBill.totInvValue - (_ewayBill.totalValue + _ewayBill.igstValue + _ewayBill.cgstValue + _ewayBill.sgstValue + _ewayBill.cessValue + totCess);
        _ewayBill.cessNonAdvolValue = totCess;
        // Transaction type starts at 1; ship-to makes it 2, a dispatch-from GSTIN or trade name
        // makes it 3, and both make it 4.
        _ewayBill.transactionType = 1;

        if (isShipToUsed)
            _ewayBill.transactionType = 2;

        if (string.Concat(iRow["EWGSTIN"]).Trim() != "" || string.Concat(iRow["TradeName"]).Trim() != "")
        {
            if (_ewayBill.transactionType == 2)
                _ewayBill.transactionType = 4;
            else
                _ewayBill.transactionType = 3;
        }

        if (_ewayBill.transactionType == 2)
        {
            _ewayBill.shipToGSTIN = string.Concat(iRow["pos_gstin"]); ;
            _ewayBill.shipToTradeName =string.Concat(iRow["pos_name"]); ;
        }

        if (_ewayBill.transactionType == 3)
        {
            _ewayBill.dispatchFromGSTIN = string.Concat(iRow["EWGSTIN"]);
            _ewayBill.dispatchFromTradeName = string.Concat(iRow["TradeName"]);
        }

        if (_ewayBill.transactionType == 4)
        {
            _ewayBill.shipToGSTIN = string.Concat(iRow["pos_gstin"]);
            _ewayBill.shipToTradeName = string.Concat(iRow["pos_name"]);
            _ewayBill.dispatchFromGSTIN =string.Concat(iRow["EWGSTIN"]);
            _ewayBill.dispatchFromTradeName = string.Concat(iRow["TradeName"]);
        }

        // A dispatch-from GSTIN equal to the sender GSTIN, or a ship-to GSTIN equal to the
        // recipient GSTIN, is dropped with its trade name.
        if (_ewayBill.dispatchFromGSTIN == _ewayBill.fromGstin)
        {
            _ewayBill.dispatchFromGSTIN = null;
            _ewayBill.dispatchFromTradeName = null;
        }

        if (_ewayBill.shipToGSTIN == _ewayBill.toGstin)
        {
            _ewayBill.shipToGSTIN = null;
            _ewayBill.shipToTradeName = null;
        }

        // With no dispatch-from left, the type falls back to 2 or 1, e.g. a type 4 whose dispatch
        // GSTIN matched the sender ends as 2.
        if (_ewayBill.dispatchFromGSTIN == null)
        {
            if (isShipToUsed) _ewayBill.transactionType = 2; else _ewayBill.transactionType = 1;
        }

        // The bill is staged only when validation found no errors, so Session["EWAYJSON"] stays
        // null after any error.
        if (errorList.Count == 0)
        {
            // Nulls are kept in the output, so every bill field appears in the staged JSON even
            // when unset.
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
            jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
            jsonSettings.NullValueHandling = NullValueHandling.Include;

            string EWayjsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(_ewayBill, jsonSettings);

            string filePath = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(filePath, EWayjsonStr);
            Session["EWAYJSON"] = filePath;
            apiResponse = "SUCCESS~~~";
        }
        else
        {
            // Error objects are joined with commas and no surrounding brackets, then placed
            // between "EWAYERRORJSON~" and "~false".
            string errorJson = string.Empty;

            foreach (string ss in errorList)
                if (errorJson == string.Empty)
                    errorJson = ss;
                else
                    errorJson = errorJson + "," + ss;
            apiResponse = "EWAYERRORJSON~" + errorJson + "~false";
        }


        writeToEnd(apiResponse);
    }

    /// <summary>
    /// Stages the raw body for a vehicle group request, the same way update_vehicleNumber does.
    /// </summary>
    private void vehicleGroupCreate()
    {
        Session["EWAYJSON"] = null;
        //vew_grp_create 
        string supply_type = nvc["supplytype"];
        string strGSTR1 = string.Empty;
        using (Stream stm = Request.InputStream)
        {
            using (StreamReader stmReader = new StreamReader(stm))
            {
                strGSTR1 = stmReader.ReadToEnd();
            }
        }

        period = Int32.Parse(nvc["period"]);
        year = Int32.Parse(nvc["year"]);

        string filePath = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(filePath, strGSTR1);
        Session["EWAYJSON"] = filePath;
        apiResponse = "SUCCESS~~~";
        writeToEnd(apiResponse);
    }

    /// <summary>
    /// Builds one error as a JSON object carrying period, the current c_inum, invoice id and the
    /// message, and appends it to the list.
    /// </summary>
    void addError(ref List<string> errorList, int period, int invoiceid, string error)
    {
        errorList.Add("{ \"period\": " + period + ", \"inum\": " + toJsonString(c_inum) + ", \"invoice_id\": " + invoiceid + ", \"error\": " + toJsonString(error) + " }");
    }
    private static string toJsonString(string value)
    {
        // Returns the value as a double-quoted JSON string literal, with HTML-sensitive characters
        // also escaped.
        return JsonConvert.ToString(value, '"', StringEscapeHandling.EscapeHtml);
    }
    /// <summary>
    /// Replaces any buffered output with content and ends the request; Response.End raises
    /// ThreadAbortException, so code after a writeToEnd call does not run.
    /// </summary>
    void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();

    }

}
