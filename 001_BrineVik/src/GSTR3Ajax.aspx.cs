/*
 * Answers AJAX requests for GSTR3 data. Page_Load takes the code number from the session and the
 * period and year from request parameters, then dispatches on the dispatch parameter. The getGSTR3
 * path deserializes a JSON file and walks it by reflection into SQL insert statements gathered in
 * _sqlQuery. It hands them to GSTR3.UpdateSummary in one call and then returns the refreshed
 * summary. The init path reads GSTR3.GetSummary and builds JSON that pairs each amount from soft
 * rows with its gstin counterpart. The detail path returns mismatch rows with a heading, genGSTR3
 * sends a generated summary as a download, and writeToEnd sends each reply and ends the request.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;

using GSTRJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;

public partial class BrineVik_GSTR3_GSTR3Ajax : System.Web.UI.Page
{
    /// <summary>
    /// Private copy of Request.Params, which merges query string, form, cookies and server
    /// variables. It is filled in Page_Load before any handler runs, and every handler reads its
    /// parameters by name from here.
    /// </summary>
    NameValueCollection nvc;
    /// <summary>
    /// Reply text for handlers that build their answer first and send it at their end.
    /// </summary>
    string json = string.Empty;

    decimal dvalue, digst, dcgst, dsgst, dcess, digstCredit, dcgstCredit, dsgstCredit, dcessCredit;
    decimal dvalueGSTIN, digstGSTIN, dcgstGSTIN, dsgstGSTIN, dcessGSTIN, digstCreditGSTIN, dcgstCreditGSTIN, dsgstCreditGSTIN, dcessCreditGSTIN;

    decimal toGrossTurnOverSoft, toGrossTurnOverGSTIN,
         toExportSoft, toExportGSTIN,
         toNilRatedSoft, toNilRatedGSTIN,
         toNonGstSoft, toNonGstGSTIN,
         toNetTaxableSoft, toNetTaxableGSTIN;

    //--------------

    string value = "" , igst = "", cgst = "", sgst = "", cess = "", igstCredit = "", cgstCredit = "", sgstCredit = "", cessCredit = "";
    string valueGSTIN = "", igstGSTIN = "", cgstGSTIN = "", sgstGSTIN = "", cessGSTIN = "", igstCreditGSTIN = "", cgstCreditGSTIN = "", sgstCreditGSTIN = "", cessCreditGSTIN = "";

    /// <summary>
    /// Session code number, read once in Page_Load. createQuery writes it into the codeno column of
    /// every insert, and DownloadGSTR3 passes it to the GSTR3 constructor.
    /// </summary>
    string _codeNo;
    /// <summary>
    /// Parsed in Page_Load. _period is written into every insert built by createQuery, and _period
    /// and _year both go to the GSTR3 constructor in DownloadGSTR3.
    /// </summary>
    int _period;
    int _year;
    /// <summary>
    /// Scratch column and value lists that createQuery resets to empty on every call, so nothing
    /// carries over from one element to the next.
    /// </summary>
    string _fields = string.Empty;
    string _values = string.Empty;
    /// <summary>
    /// Name of the GSTR3Summary property being walked. DownloadGSTR3 sets it before each populate
    /// call, and createQuery writes it as row_type, so every insert from one property shares the
    /// same row_type.
    /// </summary>
    string _pName = string.Empty;
    /// <summary>
    /// Target table for createQuery. DownloadGSTR3 also sets it per property, and it must be
    /// assigned before the matching populate method runs.
    /// </summary>
    string _tableName = string.Empty;
    /// <summary>
    /// Collects every insert statement, one per line, across the whole DownloadGSTR3 walk. It is
    /// created at the start of that walk and must exist before any createQuery call appends to it.
    /// </summary>
    StringBuilder _sqlQuery;
    /// <summary>
    /// Deserialized document that DownloadGSTR3 walks property by property.
    /// </summary>
    GSTRJson.GSTR3Summary summary;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Marks the reply as cacheable at the origin server only, so clients are sent no-cache for
        // these AJAX responses.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        nvc = new NameValueCollection(Request.Params);

        // Without a session code number nothing can be looked up. writeToEnd ends the request here
        // with a plain-text message, not JSON, which is why the next line can read the session
        // value directly.
        if (Session["GstCodeNo"] == null)
            writeToEnd("Invalid use of url");

        _codeNo = Session["GstCodeNo"].ToString();
        // period and year must be integer strings for every dispatch value, including unknown
        // ones. int.Parse throws on a missing or non-numeric value before the switch is reached.
        _period = int.Parse(nvc["period"]);
        _year = int.Parse(nvc["year"]);

        // Routes to one handler, each of which writes its own reply. An absent or unknown dispatch
        // value gets the failed JSON below.
        switch (nvc["dispatch"])
        {
            case "init": InitGSTR3Home(); break;
            case "getGSTR3": DownloadGSTR3(); break;
            case "genGSTR3": GenerateGSTR3(); break;
            case "detail": populateDetail(); break;
            default:
                json = "{ \"status\":\"failed\", \"data\":\"Invalid use of url !\" }";
                writeToEnd(json);
                break;
        }
    }

    /// <summary>
    /// Returns the mismatch rows for one section together with a display heading. The section is
    /// named by the dtlType parameter in the same dotted form that the inserts store as
    /// detail_type, for example osup.exp.exp_det.
    /// </summary>
    private void populateDetail()
    {
        GSTR3 gstrObj = new GSTR3(Session["GstCodeNo"].ToString(), _year, _period);
        DataSet ds = gstrObj.GetMismatch(nvc["dtlType"]);
        // Renaming the first table fixes the key Json.NET writes it under, so the client reads
        // data.Detail as an array of row objects whatever name GetMismatch gave the table.
        ds.Tables[0].TableName = "Detail";

        string head = string.Empty;
        // Maps the section key to its heading. A dtlType not listed here leaves the heading empty,
        // but the rows are still returned.
        switch (nvc["dtlType"])
        {
            case "osup.inter.inter_det":
                head = "Inter-State to Registered Taxpayer Details";
                break;
            case "osup.inter_c.interc_det":
                head = "Inter-State to Unegistered Person Details";
                break;
            case "osup.intra.intra_det":
                head = "Intra-State to Registered Taxpayer Details";
                break;
            case "osup.intra_c.intrac_det":
                head = "Intra-State to Unegistered Person Details";
                break;
            case "osup.exp.exp_det":
                head = "Export Details";
                break;
            case "osup.revsup.dt":
                head = "Revision of Invoices";
                break;
            case "isup.inter.in_det":
                head = "Inter-State Supplies Received Details";
                break;
            case "isup.intra.intra_det":
                head = "Intra-State Supplies Received Details";
                break;
            case "isup.imp.imp_det":
                head = "Import Details";
                break;
            case "isup.rev_inv.dt":
                head = "Revision of Invoices";
                break;
        }

        JsonSerializerSettings jss = new JsonSerializerSettings();
        jss.Formatting = Formatting.None;
        // Null cells are written as explicit nulls, so each row object carries every column.
        jss.NullValueHandling = NullValueHandling.Include;

        string data = JsonConvert.SerializeObject(ds, jss);
        // The serialized DataSet is spliced in as raw JSON, and the heading goes between quotes as
        // it is. None of the fixed headings above holds a quote or backslash. A reply looks like
        // {"status":"success", "heading": "Export Details", "data": {"Detail":[...]}}.
        data = "{ \"status\":\"success\", \"heading\": \""+head+"\", \"data\": " + data + " }";
        writeToEnd(data);
    }

    /// <summary>
    /// Loads a GSTR3 summary from GSTR3_dummy_json.txt and turns it into insert statements. It
    /// stores them through GSTR3.UpdateSummary, then replies with the refreshed home summary.
    /// </summary>
    private void DownloadGSTR3()
    {
        // MapPath resolves the bare file name against the directory of the current request, so the
        // file must sit next to this page. ReadAllText throws if it is absent.
        string jsonraw = File.ReadAllText(this.Server.MapPath("GSTR3_dummy_json.txt"));

        // The builder must exist before the property loop, because every populate method appends
        // to it through createQuery.
        _sqlQuery = new StringBuilder();
        summary = JsonConvert.DeserializeObject<GSTRJson.GSTR3Summary>(jsonraw);

        // Reflection visits each public property of the summary. Only the nine names handled in
        // the switch produce rows, and any other property is passed over.
        System.Reflection.PropertyInfo[] properties = summary.GetType().GetProperties();
        foreach (System.Reflection.PropertyInfo p in properties)
        {
            // Reset on every pass because the tod case switches to the turnover table. Without the
            // reset, properties visited after tod would be inserted into that table too.
            _tableName = "tbl_gst_GSTR3Summary";
            // The property name becomes row_type for every statement this property produces, for
            // example osup for all outward-supply rows.
            _pName = p.Name;
            switch (p.Name)
            {
                case "tod":
                    // Turnover rows go to their own table and carry no detail_type, so
                    // populateTurnOverDetail uses the plain createQuery overload.
                    _tableName = "tbl_gst_GSTR3TurnOverDetail";
                    GSTRJson.TurnOverDetail[] tod = (GSTRJson.TurnOverDetail[])p.GetValue(summary, null);
                    populateTurnOverDetail(tod);
                    break;
                case "osup":
                    GSTRJson.OutwardSupplies osup = (GSTRJson.OutwardSupplies)p.GetValue(summary, null);
                    populateOutwardSupplies(osup);
                    break;
                case "isup":
                    GSTRJson.InwardSupplies isup = (GSTRJson.InwardSupplies)p.GetValue(summary, null);
                    populateInwardSupplies(isup);
                    break;
                case "ttxl":
                    GSTRJson.TotalTaxLiability ttxl = (GSTRJson.TotalTaxLiability)p.GetValue(summary, null);
                    populateTotalTaxLiability(ttxl);
                    break;
                case "itc_cr":
                    GSTRJson.ITCCredit itc_cr = (GSTRJson.ITCCredit)p.GetValue(summary, null);
                    populateITCCredit(itc_cr);
                    break;
                case "tcs_cr":
                    GSTRJson.TCSCredit tcs_cr = (GSTRJson.TCSCredit)p.GetValue(summary, null);
                    populateTCSCredit(tcs_cr);
                    break;
                case "tds_cr":
                    GSTRJson.TDSCredit tds_cr = (GSTRJson.TDSCredit)p.GetValue(summary, null);
                    populateTDSCredit(tds_cr);
                    break;
                case "tpm":
                    GSTRJson.TaxesPaid tpm = (GSTRJson.TaxesPaid)p.GetValue(summary, null);
                    populateTaxesPaid(tpm);
                    break;
                case "refclm":
                    GSTRJson.RefundClaim refclm = (GSTRJson.RefundClaim)p.GetValue(summary, null);
                    populateRefundClaim(refclm);
                    break;
            }
        }

        // All statements reach the database in one UpdateSummary call, after the whole document
        // has been walked. InitGSTR3Home then writes the updated summary and ends the response
        // itself.
        try
        {
            GSTR3 gstrObj = new GSTR3(_codeNo, _year, _period);
            gstrObj.UpdateSummary(_sqlQuery.ToString());
            InitGSTR3Home();
        }
        catch (Exception ex)
        {
            // A failure in storing or reloading becomes a failed status carrying the exception
            // message, which the writeToEnd call below sends.
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }"; ;
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Turns any value into text for a single-quoted SQL literal. Concatenating with an empty
    /// string maps null to an empty string, and each apostrophe is doubled, so it's becomes it''s.
    /// </summary>
    string sqlText(object val)
    {
        return (val + "").Replace("'", "''");
    }

    /// <summary>
    /// Appends one insert statement for element to _sqlQuery, using the element's public fields as
    /// columns. The fixed leading columns are src, codeno, period and row_type. extra_fields and
    /// extra_values each start with a comma, follow the element's own columns, and must list the
    /// same number of entries.
    /// </summary>
    void createQuery(object element, string extra_fields, string extra_values)
    {
        _fields = string.Empty;
        _values = string.Empty;
        // GetMembers also returns methods and properties, and the check below keeps fields only,
        // so values exposed as properties never become columns. Columns and values are built in
        // the same pass, so they stay paired whatever order reflection returns.
        System.Reflection.MemberInfo[] members = element.GetType().GetMembers();
        foreach (System.Reflection.MemberInfo f in members)
        {
            if (f.MemberType == System.Reflection.MemberTypes.Field)
            {
                string fname = f.Name;
                object fval = element.GetType().GetField(fname).GetValue(element);
                // This relies on a GSTRJson object or array rendering its type name through
                // ToString, as Object.ToString and arrays do. Such nested values are skipped
                // because the populate methods walk them separately. Nulls pass the check and are
                // written as empty strings.
                if (fval == null || !(fval.ToString().StartsWith("GSTRJson.")))
                {
                    switch (fname)
                    {
                        // A field named intt is stored in the column int. The bracket quoting
                        // below lets that type name serve as a column identifier.
                        case "intt": fname = "int"; break;
                    }
                    _fields += ",[" + fname + "]";
                    _values += ",'" + sqlText(fval) + "'";
                }
            }
        }

        // An element with no scalar fields produces no statement at all, even when extra values
        // were supplied.
        if (_fields.Length > 0 && _values.Length > 0)
        {
            // Drops the leading comma that each field added, so ,[txval],[iamt] becomes
            // [txval],[iamt].
            _fields = _fields.Substring(1);
            _values = _values.Substring(1);

            // Every value, numbers included, is written as a quoted string literal. For example,
            // _pName osup, period 4, fields txval 100 and iamt 18, with extras ,detail_type and
            // ,'osup.inter.inter_det', give columns
            // [src],[codeno],[period],[row_type],[txval],[iamt],detail_type. Their values are
            // 'GSTIN', the code number, '4', 'osup', '100', '18' and 'osup.inter.inter_det'. Each
            // statement ends with a newline, which keeps statements apart in the batch.
            _sqlQuery.Append("insert into " + _tableName + "([src],[codeno],[period],[row_type],"+_fields + extra_fields + ")" + System.Environment.NewLine +
                            " values('GSTIN','" + sqlText(_codeNo) + "','" + _period + "','" + _pName + "'," + _values + extra_values + ")" + System.Environment.NewLine);
        }
    }

    /// <summary>
    /// Form without extra columns, used for turnover rows, which need no detail_type.
    /// </summary>
    void createQuery(object element)
    {
        createQuery(element, string.Empty, string.Empty);
    }

    /// <summary>
    /// Writes one row for each of the four refund sub-objects. Each row repeats the claim-level
    /// gstin, ret_period and bankacc and adds a detail_type naming the sub-object, so rows sharing
    /// row_type refclm stay distinguishable.
    /// </summary>
    void populateRefundClaim(GSTRJson.RefundClaim refclm)
    {
        string extra_fields = ",gstin,ret_period,bankacc";
        // Built once and placed ahead of each call's detail_type pair below, with names and values
        // kept in the same order.
        string extra_values = ",'" + sqlText(refclm.gstin) + "','" + sqlText(refclm.ret_period) + "','" + sqlText(refclm.bankacc) + "'";

        createQuery(refclm.i_rfclm, extra_fields + ",detail_type", extra_values + ",'refclm.i_rfclm'");
        createQuery(refclm.cgstrefclm, extra_fields + ",detail_type", extra_values + ",'refclm.cgstrefclm'");
        createQuery(refclm.sgstrefclm, extra_fields + ",detail_type", extra_values + ",'refclm.sgstrefclm'");
        createQuery(refclm.cessrefclm, extra_fields + ",detail_type", extra_values + ",'refclm.cessrefclm'");
    }
    
    /// <summary>
    /// Flattens taxes paid into rows with row_type tpm, each group tagged by its path. The groups
    /// are the single txpay object, every cash and credit entry of part A, the single py_det object
    /// of part B, and every top-level cash entry. Each array and object must be present, since
    /// foreach and createQuery both dereference them.
    /// </summary>
    void populateTaxesPaid(GSTRJson.TaxesPaid tpm)
    {
        createQuery(tpm.tx_pb_a.txpay, ",detail_type", ",'tpm.tx_pb_a.txpay'");

        foreach (GSTRJson.CashPaid sp1 in tpm.tx_pb_a.pdcash)
             createQuery(sp1, ",detail_type", ",'tpm.tx_pb_a.pdcash'");

        foreach (GSTRJson.CreditPaid sp1 in tpm.tx_pb_a.pdcr)
             createQuery(sp1, ",detail_type", ",'tpm.tx_pb_a.pdcr'");

        createQuery(tpm.tx_pb_b.py_det, ",detail_type", ",'tpm.tx_pb_b.py_det'");

        foreach (GSTRJson.PaidCash tf2 in tpm.pdcash)
            createQuery(tf2, ",detail_type", ",'tpm.pdcash'");
    }

    /// <summary>
    /// One row per TDS credit detail, tagged tds_cr.tds_det. InitGSTR3Home reads these back by that
    /// same tag.
    /// </summary>
    void populateTDSCredit(GSTRJson.TDSCredit tds_cr)
    {
        foreach (GSTRJson.TDSCreditDetail jo in tds_cr.tds_det)
             createQuery(jo, ",detail_type", ",'tds_cr.tds_det'");
    }

    /// <summary>
    /// One row per TCS credit detail, tagged tcs_cr.tcs_det, which InitGSTR3Home reads back by that
    /// tag.
    /// </summary>
    void populateTCSCredit(GSTRJson.TCSCredit tcs_cr)
    {
        foreach (GSTRJson.TCSCreditDetail jo in tcs_cr.tcs_det)
            createQuery(jo, ",detail_type", ",'tcs_cr.tcs_det'");
    }

    /// <summary>
    /// One row per ITC credit detail, tagged itc_cr.itc_det. InitGSTR3Home later splits these by
    /// their ty column.
    /// </summary>
    void populateITCCredit(GSTRJson.ITCCredit itc_cr)
    {
        foreach (GSTRJson.ITCCreditDetail jo in itc_cr.itc_det)
           createQuery(jo, ",detail_type", ",'itc_cr.itc_det'");
    }

    /// <summary>
    /// One row per total tax liability detail, tagged ttxl.ttltx_det. The summary reads these both
    /// unsplit and split by ty.
    /// </summary>
    void populateTotalTaxLiability(GSTRJson.TotalTaxLiability ttxl)
    {
        foreach (GSTRJson.TotalTaxLiabilityDetail ll in ttxl.ttltx_det)
            createQuery(ll, ",detail_type", ",'ttxl.ttltx_det'");
    }

    /// <summary>
    /// Writes one row per entry in each of the seven inward-supply arrays, each tagged with its
    /// dotted path as detail_type. populateDetail and InitGSTR3Home select rows by these same
    /// strings, so a tag changed here no longer matches there.
    /// </summary>
    void populateInwardSupplies(GSTRJson.InwardSupplies isup)
    {
        foreach (GSTRJson.ImportDetail ip in isup.imp.imp_det)
             createQuery(ip,",detail_type",",'isup.imp.imp_det'");

        foreach (GSTRJson.ITCReversalDetail ip in isup.itc_rev.itc_rvsl)
             createQuery(ip, ",detail_type", ",'isup.itc_rev.itc_rvsl'");

        foreach (GSTRJson.IntraStateSuppliesDetail ip in isup.intra.intra_det)
             createQuery(ip, ",detail_type", ",'isup.intra.intra_det'");

        foreach (GSTRJson.InterStateSuppliesDetail ip in isup.inter.in_det)
            createQuery(ip, ",detail_type", ",'isup.inter.in_det'");

        foreach (GSTRJson.JobWorkDetails ip in isup.jb_wrk.job_det)
             createQuery(ip, ",detail_type", ",'isup.jb_wrk.job_det'");

        // Each revision row also gets the rev_inv container's state_cd as an extra column ahead of
        // detail_type, so every row of the group stores the same state code.
        foreach (GSTRJson.RevInvDetailsInward ip in isup.rev_inv.dt)
             createQuery(ip, ",state_cd,detail_type", ",'" + sqlText(isup.rev_inv.state_cd) + "','isup.rev_inv.dt'");

        foreach (GSTRJson.TotalTaxLiabilityDetailInward ip in isup.tx_liab.txliab_det)
             createQuery(ip, ",detail_type", ",'isup.tx_liab.txliab_det'");
    }

    /// <summary>
    /// Same flattening for the seven outward-supply arrays, all with row_type osup and tagged by
    /// path.
    /// </summary>
    void populateOutwardSupplies(GSTRJson.OutwardSupplies osup)
    {
        foreach (GSTRJson.InterStateRegisteredTaxPayerDtl dt in osup.inter.inter_det)
            createQuery(dt,",detail_type",",'osup.inter.inter_det'");

        foreach (GSTRJson.IntraStateRegisteredTaxPayerDtl dt in osup.intra.intra_det)
            createQuery(dt,",detail_type",",'osup.intra.intra_det'");

        foreach (GSTRJson.InterStateUnregisteredTaxPayerDtl dt in osup.inter_c.interc_det)
             createQuery(dt, ",detail_type", ",'osup.inter_c.interc_det'");

        foreach (GSTRJson.IntraStateUnregisteredTaxPayerDtl dt in osup.intra_c.intrac_det)
             createQuery(dt, ",detail_type", ",'osup.intra_c.intrac_det'");

        foreach (GSTRJson.TotalTaxLiabilityDetailOutward dt in osup.ttxliab.tottx_det)
             createQuery(dt, ",detail_type", ",'osup.ttxliab.tottx_det'");

        foreach (GSTRJson.ExportDetail dt in osup.exp.exp_det)
             createQuery(dt,",detail_type", ",'osup.exp.exp_det'");

        // As with inward revisions, the revsup container's state_cd is repeated on every revision
        // row.
        foreach (GSTRJson.RevInvDetailsOutward dt in osup.revsup.dt)
             createQuery(dt, ",state_cd,detail_type", ",'" + sqlText(osup.revsup.state_cd) + "','osup.revsup.dt'");
    }

    /// <summary>
    /// One row per turnover entry in the turnover table, with no detail_type. An empty array writes
    /// nothing.
    /// </summary>
    void populateTurnOverDetail(GSTRJson.TurnOverDetail[] array)
    {
        foreach (GSTRJson.TurnOverDetail a in array)
            createQuery(a);
    }

    /// <summary>
    /// Reads the named numeric columns for one section from the first soft row and the first gstin
    /// row that match Filter. Both dictionaries are first seeded with zero for every field, so
    /// callers can index any requested field even when no row matches. A duplicated field name
    /// throws on Add.
    /// </summary>
    void setValues(DataView view, string Filter, out Dictionary<string, decimal> dicSoft, out Dictionary<string, decimal> dicGstin, params string[] fields)
    {
        dicSoft = new Dictionary<string, decimal>();
        dicGstin = new Dictionary<string, decimal>();

        decimal val = 0;
        foreach (string v in fields)
        {
            dicSoft.Add(v, val);
            dicGstin.Add(v, val);
        }

        // Filter gains the source condition, for example detail_type = 'osup.exp.exp_det' AND src
        // = 'soft'. This replaces the view's RowFilter, which is left on the gstin condition after
        // return.
        view.RowFilter = Filter + " AND src = 'soft'";
        // Only the first row in the view is read, and further matching rows are ignored. An empty
        // or unparsable cell leaves 0, because TryParse sets its out value to 0 on failure. So a
        // soft row with txval 1500.00 and a blank cess gives txval 1500.00 and cess 0.
        if (view.Count > 0)
        {
            foreach(string k in fields)
            {
                decimal.TryParse(view[0][k] + "", out val);
                dicSoft[k] = val;
            }
        }

        view.RowFilter = Filter + " AND src = 'gstin'";
        if(view.Count > 0)
        {
            foreach(string v in fields)
            {
                decimal.TryParse(view[0][v]+"",out val);
                dicGstin[v] = val;
            }
        }
    }

    /// <summary>
    /// Asks GSTR3 to build a summary for the requested year and period and returns it as indented
    /// JSON in an attachment named GSTR3Json.txt.
    /// </summary>
    private void GenerateGSTR3()
    {
        // Ends the request with a failed JSON reply if either parameter is missing or empty.
        checkMendatoryValues("year", "period");

        string codeNo = Session["GstCodeNo"].ToString();
        int year = int.Parse(nvc["year"]);

        GSTR3 gstrObj = new GSTR3(codeNo, year, int.Parse(nvc["period"]));

        GSTRJson.GSTR3Summary gstr3Json = gstrObj.GenerateGSTR3();

        JsonSerializerSettings jss = new JsonSerializerSettings();
        jss.Formatting = Formatting.Indented;
        jss.NullValueHandling = NullValueHandling.Include;

        string txt = JsonConvert.SerializeObject(gstr3Json, jss);
        // Clear drops anything already buffered, so the attachment holds only the JSON. The
        // attachment disposition makes the browser save the text rather than display it.
        Response.Clear();
        Response.Buffer = true;
        Response.ContentType = "text/plain";
        Response.AppendHeader("content-disposition", "attachment;filename=GSTR3Json.txt");
        Response.Write(txt);
    }

    /// <summary>
    /// Builds the summary JSON, in which every figure appears twice. It appears once from rows with
    /// src soft and once, under a key ending in GSTIN, from rows with src gstin. Sections are
    /// assembled as text fragments in a fixed order and joined at the end, and any exception inside
    /// the try becomes a failed reply.
    /// </summary>
    private void InitGSTR3Home()
    {
        checkMendatoryValues("year", "period"); //reqFileds

        string apiOutwardPurchase, apiTaxLiabilityIS, apiTotalTaxLiabilityIS, apiItcReceived, apiTDSCreditReceived, apiTCSCreditReceived, apiRefundClaimed, apiTaxesPaid;

        apiOutwardPurchase = apiTaxLiabilityIS = apiTotalTaxLiabilityIS = apiItcReceived = apiTDSCreditReceived = apiTCSCreditReceived = apiTaxesPaid = string.Empty;

        try
        {
            GSTR3 gstrObj = new GSTR3(Session["GstCodeNo"].ToString(), int.Parse(nvc["year"]), int.Parse(nvc["period"]));
            // Three tables are read. Table 0 is read through dvDetail for most sections, table 1
            // for turnover, and table 2 through view for ToSummary and for every lookup that
            // filters on ty or reads the ITC reversal.
            DataSet ds = gstrObj.GetSummary();

            DataView dvDetail = ds.Tables[0].DefaultView;
            
            DataView view = ds.Tables[2].DefaultView;
            // Splits table 2 by source before converting each half with ToSummary. The same view
            // is reused later by setValues, which replaces this filter each time.
            view.RowFilter = "src = 'soft'";
            DataTable dtdetailSoft = view.ToTable();

            view.RowFilter = "src = 'gstin'";
            DataTable dtdetailGstin = view.ToTable();

            GSTRJson.GSTR3Summary jsonSoft = GSTRJson.GSTR3Utility.ToSummary(dtdetailSoft, "soft");
            GSTRJson.GSTR3Summary jsonGstin = GSTRJson.GSTR3Utility.ToSummary(dtdetailGstin, "gstin");

            DataRow gst_Soft = null;
            DataRow gst_Gstin = null;

            // Keeps the first turnover row for each source. A source with no row leaves its
            // DataRow null and its turnover figures at zero.
            if (ds.Tables[1].Rows.Count > 0)
            {
                DataView viewTurnOver = ds.Tables[1].DefaultView;
                viewTurnOver.RowFilter = "src = 'soft'";
                if (viewTurnOver.Count > 0)
                    gst_Soft = viewTurnOver[0].Row;

                viewTurnOver.RowFilter = "src = 'gstin'";
                if (viewTurnOver.Count > 0)
                    gst_Gstin = viewTurnOver[0].Row;
            }

            //--------- TOD Array ----------

            GSTRJson.TurnOverDetail todSoft = new GSTRJson.TurnOverDetail();
            GSTRJson.TurnOverDetail todGstin = new GSTRJson.TurnOverDetail();

            if (gst_Soft != null)
            {
                // Each column is parsed separately. A null cell's ToString gives an empty string,
                // which TryParse turns into 0.
                decimal.TryParse(gst_Soft["gr_to"].ToString(), out todSoft.gr_to);
                decimal.TryParse(gst_Soft["exp_to"].ToString(), out todSoft.exp_to);
                decimal.TryParse(gst_Soft["nil_to"].ToString(), out todSoft.nil_to);
                decimal.TryParse(gst_Soft["non_to"].ToString(), out todSoft.non_to);
                decimal.TryParse(gst_Soft["net_to"].ToString(), out todSoft.net_to);
            }

            if (gst_Gstin != null)
            {
                decimal.TryParse(gst_Gstin["gr_to"].ToString(), out todGstin.gr_to);
                decimal.TryParse(gst_Gstin["exp_to"].ToString(), out todGstin.exp_to);
                decimal.TryParse(gst_Gstin["nil_to"].ToString(), out todGstin.nil_to);
                decimal.TryParse(gst_Gstin["non_to"].ToString(), out todGstin.non_to);
                decimal.TryParse(gst_Gstin["net_to"].ToString(), out todGstin.net_to);
            }

            // Each side's tod becomes a one-element array holding the turnover read above.
            jsonSoft.tod = new GSTRJson.TurnOverDetail[1] { todSoft };
            jsonGstin.tod = new GSTRJson.TurnOverDetail[1] { todGstin };

            //Outward Supplies - osup

            string jSoft = JsonConvert.SerializeObject(jsonSoft);
            string jGstin = JsonConvert.SerializeObject(jsonGstin);

            // Turnover fragment with five keys, each pairing the soft figure with the gstin figure
            // as strings. For example, grossTurnover can show value 50000 and valueGSTIN 48000
            // when the sources disagree. Like every fragment here it has no outer braces and is
            // joined into the final object later.
            string OutwardTurnOver = "\"turnoverDtl\": { "+
                                            "\"grossTurnover\": { \"value\": \"" + todSoft.gr_to + "\", \"valueGSTIN\": \"" + todGstin.gr_to + "\" }, " + 
                                            "\"export\": { \"value\": \"" + todSoft.exp_to + "\", \"valueGSTIN\": \"" + todGstin.exp_to + "\" }, " + 
                                            "\"nilRated\": { \"value\": \"" + todSoft.nil_to + "\", \"valueGSTIN\": \"" + todGstin.nil_to + "\" }, " +
                                            "\"nonGST\": { \"value\": \"" + todSoft.non_to + "\", \"valueGSTIN\": \"" + todGstin.non_to + "\" }, " +
                                            "\"netTaxable\": { \"value\": \"" + todSoft.net_to + "\", \"valueGSTIN\": \"" + todGstin.net_to + "\" } }";

            Dictionary<string, decimal> dicValue;
            Dictionary<string, decimal> dicValueGSTIN;

            //---------------------------------------
            //interStateReg
            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            // Each outward section follows the same pattern: lookups from setValues, then a
            // fragment in which taxes the section does not carry are empty strings rather than
            // zero. For inter-state, those are cgst and sgst.
            setValues(dvDetail, "detail_type = 'osup.inter.inter_det'", out dicValue, out dicValueGSTIN, "iamt", "txval", "cess");

            apiOutwardPurchase = "\"outwardSpl\": { \"interStateReg\": { \"value\": \"" + dicValue["txval"] + "\", \"igst\": \"" + dicValue["iamt"] + "\", \"cgst\": \"\", \"sgst\": \"\", \"cess\": \"" + dicValue["cess"] + "\", "
                                + "\"valueGSTIN\": \"" + dicValueGSTIN["txval"] + "\", \"igstGSTIN\": \"" + dicValueGSTIN["iamt"] + "\", \"cgstGSTIN\": \"\", \"sgstGSTIN\": \"\", \"cessGSTIN\": \"" + dicValueGSTIN["cess"] + "\" }, ";

            //intraStateReg
            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            // Intra-state sections carry cgst and sgst instead of igst, so igst is left empty.
            setValues(dvDetail, "detail_type = 'osup.intra.intra_det'", out dicValue, out dicValueGSTIN, "camt", "samt", "txval", "cess");

            apiOutwardPurchase += " \"intraStateReg\": { \"value\": \"" + dicValue["txval"] + "\", \"igst\": \"\", \"cgst\": \"" + dicValue["camt"] + "\", \"sgst\": \"" + dicValue["samt"] + "\", \"cess\": \"" + dicValue["cess"] + "\", "
                                + "\"valueGSTIN\": \"" + dicValueGSTIN["txval"] + "\", \"igstGSTIN\": \"\", \"cgstGSTIN\": \"" + dicValueGSTIN["camt"] + "\", \"sgstGSTIN\": \"" + dicValueGSTIN["samt"] + "\", \"cessGSTIN\": \"" + dicValueGSTIN["cess"] + "\" }, ";

            //interStateUnreg
            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            setValues(dvDetail, "detail_type = 'osup.inter_c.interc_det'", out dicValue, out dicValueGSTIN, "iamt", "txval", "cess");

            apiOutwardPurchase += " \"interStateUnreg\": { \"value\": \"" + dicValue["txval"] + "\", \"igst\": \"" + dicValue["iamt"] + "\", \"cgst\": \"\", \"sgst\": \"\", \"cess\": \"" + dicValue["cess"] + "\", "
                                + "\"valueGSTIN\": \"" + dicValueGSTIN["txval"] + "\", \"igstGSTIN\": \"" + dicValueGSTIN["iamt"] + "\", \"cgstGSTIN\": \"\", \"sgstGSTIN\": \"\", \"cessGSTIN\": \"" + dicValueGSTIN["cess"] + "\" }, ";

            //intraStateUnreg
            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            setValues(dvDetail, "detail_type = 'osup.intra_c.intrac_det'", out dicValue, out dicValueGSTIN, "camt", "samt", "txval", "cess");

            apiOutwardPurchase += " \"intraStateUnreg\": { \"value\": \"" + dicValue["txval"] + "\", \"igst\": \"\", \"cgst\": \"" + dicValue["camt"] + "\", \"sgst\": \"" + dicValue["samt"] + "\", \"cess\": \"" + dicValue["cess"] + "\", "
                                + "\"valueGSTIN\": \"" + dicValueGSTIN["txval"] + "\", \"igstGSTIN\": \"\", \"cgstGSTIN\": \"" + dicValueGSTIN["camt"] + "\", \"sgstGSTIN\": \"" + dicValueGSTIN["samt"] + "\", \"cessGSTIN\": \"" + dicValueGSTIN["cess"] + "\" }, ";

            //exports
            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            // Exports carry igst, cgst and sgst as well as cess.
            setValues(dvDetail, "detail_type = 'osup.exp.exp_det'", out dicValue, out dicValueGSTIN, "iamt", "camt", "txval", "samt", "cess");

            apiOutwardPurchase += " \"export\": { \"value\": \"" + dicValue["txval"] + "\", \"igst\": \"" + dicValue["iamt"] + "\", \"cgst\": \"" + dicValue["camt"] + "\", \"sgst\": \"" + dicValue["samt"] + "\", \"cess\": \"" + dicValue["cess"] + "\", "
                                + "\"valueGSTIN\": \"" + dicValueGSTIN["txval"] + "\", \"igstGSTIN\": \"" + dicValueGSTIN["iamt"] + "\", \"cgstGSTIN\": \"" + dicValueGSTIN["camt"] + "\", \"sgstGSTIN\": \"" + dicValueGSTIN["samt"] + "\", \"cessGSTIN\": \"" + dicValueGSTIN["cess"] + "\" }, ";

            //revision
            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            // Revision rows supply val for the value and csamt for cess, instead of txval and
            // cess.
            setValues(dvDetail, "detail_type = 'osup.revsup.dt'", out dicValue, out dicValueGSTIN, "val", "iamt", "camt", "samt", "csamt");

            apiOutwardPurchase += " \"revision\": { \"value\": \"" + dicValue["val"] + "\", \"igst\": \"" + dicValue["iamt"] + "\", \"cgst\": \"" + dicValue["camt"] + "\", \"sgst\": \"" + dicValue["samt"] + "\", \"cess\": \"" + dicValue["csamt"] + "\", "
                                + "\"valueGSTIN\": \"" + dicValueGSTIN["val"] + "\", \"igstGSTIN\": \"" + dicValueGSTIN["iamt"] + "\", \"cgstGSTIN\": \"" + dicValueGSTIN["camt"] + "\", \"sgstGSTIN\": \"" + dicValueGSTIN["samt"] + "\", \"cessGSTIN\": \"" + dicValueGSTIN["csamt"] + "\" }, ";

            //totalTaxLiabilityOS
            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            // This last outward section also closes the outwardSpl object.
            setValues(dvDetail, "detail_type = 'osup.ttxliab.tottx_det'", out dicValue, out dicValueGSTIN, "txval", "iamt", "camt", "samt", "cess");

            apiOutwardPurchase += " \"totalTaxLiabilityOS\": { \"value\": \"" + dicValue["txval"] + "\", \"igst\": \"" + dicValue["iamt"] + "\", \"cgst\": \"" + dicValue["camt"] + "\", \"sgst\": \"" + dicValue["samt"] + "\", \"cess\": \"" + dicValue["cess"] + "\", "
                                + "\"valueGSTIN\": \"" + dicValueGSTIN["txval"] + "\", \"igstGSTIN\": \"" + dicValueGSTIN["iamt"] + "\", \"cgstGSTIN\": \"" + dicValueGSTIN["camt"] + "\", \"sgstGSTIN\": \"" + dicValueGSTIN["samt"] + "\", \"cessGSTIN\": \"" + dicValueGSTIN["cess"] + "\" } }";

            //---------------------------------------------
            //Inward Supplies - isup
            decimal ival = 0, iigst = 0, icgst = 0, isgst = 0, icess = 0, iitcigst = 0, iitccgst = 0, iitcsgst = 0, iitccess = 0;
            decimal ivalGSTIN = 0, iigstGSTIN = 0, icgstGSTIN = 0, isgstGSTIN = 0, icessGSTIN = 0, iitcigstGSTIN = 0, iitccgstGSTIN = 0, iitcsgstGSTIN = 0, iitccessGSTIN = 0;
            
            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            setValues(dvDetail, "detail_type = 'isup.inter.in_det'", out dicValue, out dicValueGSTIN, "txval", "iamt", "itc_i", "cess", "itc_cs");

            apiTaxLiabilityIS = "\"inwardSpl\": { \"interState\": { \"value\": \"" + dicValue["txval"] + "\", \"igst\": \"" + dicValue["iamt"] + "\", \"cgst\": \"\", \"sgst\": \"\", \"cess\": \"" + dicValue["cess"] + "\", "
                            + "\"igstCredit\": \"" + dicValue["itc_i"] + "\", \"cgstCredit\": \"\", \"sgstCredit\": \"\", \"cessCredit\": \"" + dicValue["itc_cs"] + "\","
                            + "\"valueGSTIN\": \"" + dicValueGSTIN["txval"] + "\", \"igstGSTIN\": \"" + dicValueGSTIN["iamt"] + "\", \"cgstGSTIN\": \"\", \"sgstGSTIN\": \"\", \"cessGSTIN\": \"" + dicValueGSTIN["cess"] + "\", "
                            + "\"igstCreditGSTIN\": \"" + dicValueGSTIN["itc_i"] + "\", \"cgstCreditGSTIN\": \"\", \"sgstCreditGSTIN\": \"\", \"cessCreditGSTIN\": \"" + dicValueGSTIN["itc_cs"] + "\" }, ";

            // Adds this section's soft figures to the soft totals and its gstin figures to the
            // GSTIN totals. A tax the section lacks is not added.
            ival += dicValue["txval"];
            iigst += dicValue["iamt"];
            icess += dicValue["cess"];
            iitcigst += dicValue["itc_i"];
            iitccess += dicValue["itc_cs"];

            ivalGSTIN += dicValueGSTIN["txval"];
            iigstGSTIN += dicValueGSTIN["iamt"];
            icessGSTIN += dicValueGSTIN["cess"];
            iitcigstGSTIN += dicValueGSTIN["itc_i"];
            iitccessGSTIN += dicValueGSTIN["itc_cs"];

            //intraState
            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            setValues(dvDetail, "detail_type = 'isup.intra.intra_det'", out dicValue, out dicValueGSTIN, "txval", "itc_s", "camt", "samt", "itc_c", "cess", "itc_cs");

            apiTaxLiabilityIS += " \"intraState\": { \"value\": \"" + dicValue["txval"] + "\", \"igst\": \"\", \"cgst\": \"" + dicValue["camt"] + "\", \"sgst\": \"" + dicValue["samt"] + "\", \"cess\": \"" + dicValue["cess"] + "\", "
                            + "\"igstCredit\": \"\", \"cgstCredit\": \"" + dicValue["itc_c"] + "\", \"sgstCredit\": \"" + dicValue["itc_s"] + "\", \"cessCredit\": \"" + dicValue["itc_cs"] + "\","
                            + "\"valueGSTIN\": \"" + dicValueGSTIN["txval"] + "\", \"igstGSTIN\": \"\", \"cgstGSTIN\": \"" + dicValueGSTIN["camt"] + "\", \"sgstGSTIN\": \"" + dicValueGSTIN["samt"] + "\", \"cessGSTIN\": \"" + dicValueGSTIN["cess"] + "\", "
                            + "\"igstCreditGSTIN\": \"\", \"cgstCreditGSTIN\": \"" + dicValueGSTIN["itc_c"] + "\", \"sgstCreditGSTIN\": \"" + dicValueGSTIN["itc_s"] + "\", \"cessCreditGSTIN\": \"" + dicValueGSTIN["itc_cs"] + "\" }, ";

            ival += dicValue["txval"];
            icgst += dicValue["camt"];
            isgst += dicValue["samt"];
            icess += dicValue["cess"];
            iitccgst += dicValue["itc_c"];
            iitcsgst += dicValue["itc_s"];
            iitccess += dicValue["itc_cs"];

            ivalGSTIN += dicValueGSTIN["txval"];
            icgstGSTIN += dicValueGSTIN["camt"];
            isgstGSTIN += dicValueGSTIN["samt"];
            icessGSTIN += dicValueGSTIN["cess"];
            iitccgstGSTIN += dicValueGSTIN["itc_c"];
            iitcsgstGSTIN += dicValueGSTIN["itc_s"];
            iitccessGSTIN += dicValueGSTIN["itc_cs"];

            //import
            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            // Import supplies aval as its value and csamt as its cess.
            setValues(dvDetail, "detail_type = 'isup.imp.imp_det'", out dicValue, out dicValueGSTIN, "iamt", "csamt", "itc_i", "aval", "itc_cs");

            apiTaxLiabilityIS += " \"import\": { \"value\": \"" + dicValue["aval"] + "\", \"igst\": \"" + dicValue["iamt"] + "\", \"cgst\": \"\", \"sgst\": \"\", \"cess\": \"" + dicValue["csamt"] + "\", "
                            + "\"igstCredit\": \"" + dicValue["itc_i"] + "\", \"cgstCredit\": \"\", \"sgstCredit\": \"\", \"cessCredit\": \"" + dicValue["itc_cs"] + "\","
                            + "\"valueGSTIN\": \"" + dicValueGSTIN["aval"] + "\", \"igstGSTIN\": \"" + dicValueGSTIN["iamt"] + "\", \"cgstGSTIN\": \"\", \"sgstGSTIN\": \"\", \"cessGSTIN\": \"" + dicValueGSTIN["csamt"] + "\", "
                            + "\"igstCreditGSTIN\": \"" + dicValueGSTIN["itc_i"] + "\", \"cgstCreditGSTIN\": \"\", \"sgstCreditGSTIN\": \"\", \"cessCreditGSTIN\": \"" + dicValueGSTIN["itc_cs"] + "\" }, ";

            // With interState txval 1000 and intraState txval 500, adding import aval 200 brings
            // ival to 1700.
            ival += dicValue["aval"];
            iigst += dicValue["iamt"];
            icess += dicValue["csamt"];
            iitcigst += dicValue["itc_i"];
            iitccess += dicValue["itc_cs"];

            ivalGSTIN += dicValueGSTIN["aval"];
            iigstGSTIN += dicValueGSTIN["iamt"];
            icessGSTIN += dicValueGSTIN["csamt"];
            iitcigstGSTIN += dicValueGSTIN["itc_i"];
            iitccessGSTIN += dicValueGSTIN["itc_cs"];

            //revision
            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            // Revision reports credits from the tc_ columns rather than the itc_ columns.
            setValues(dvDetail, "detail_type = 'isup.rev_inv.dt'", out dicValue, out dicValueGSTIN, "val", "iamt", "camt", "samt", "csamt", "tc_c", "tc_i", "tc_s", "tc_cs");

            apiTaxLiabilityIS += " \"revision\": { \"value\": \"" + dicValue["val"] + "\", \"igst\": \"" + dicValue["iamt"] + "\", \"cgst\": \"" + dicValue["camt"] + "\", \"sgst\": \"" + dicValue["samt"] + "\", \"cess\": \"" + dicValue["csamt"] + "\", "
                            + "\"igstCredit\": \"" + dicValue["tc_i"] + "\", \"cgstCredit\": \"" + dicValue["tc_c"] + "\", \"sgstCredit\": \"" + dicValue["tc_s"] + "\", \"cessCredit\": \"" + dicValue["tc_cs"] + "\","
                            + "\"valueGSTIN\": \"" + dicValueGSTIN["val"] + "\", \"igstGSTIN\": \"" + dicValueGSTIN["iamt"] + "\", \"cgstGSTIN\": \"" + dicValueGSTIN["camt"] + "\", \"sgstGSTIN\": \"" + dicValueGSTIN["samt"] + "\", \"cessGSTIN\": \"" + dicValueGSTIN["csamt"] + "\", "
                            + "\"igstCreditGSTIN\": \"" + dicValueGSTIN["tc_i"] + "\", \"cgstCreditGSTIN\": \"" + dicValueGSTIN["tc_c"] + "\", \"sgstCreditGSTIN\": \"" + dicValueGSTIN["tc_s"] + "\", \"cessCreditGSTIN\": \"" + dicValueGSTIN["tc_cs"] + "\" }, ";

            // Continuing the example, a revision val of -50 brings ival to 1650.
            ival += dicValue["val"];
            iigst += dicValue["iamt"];
            icgst += dicValue["camt"];
            isgst += dicValue["samt"];
            icess += dicValue["csamt"];
            iitcigst += dicValue["tc_i"];
            iitccgst += dicValue["tc_c"];
            iitcsgst += dicValue["tc_s"];
            iitccess += dicValue["tc_cs"];

            ivalGSTIN += dicValueGSTIN["val"];
            iigstGSTIN += dicValueGSTIN["iamt"];
            icgstGSTIN += dicValueGSTIN["camt"];
            isgstGSTIN += dicValueGSTIN["samt"];
            icessGSTIN += dicValueGSTIN["csamt"];
            iitcigstGSTIN += dicValueGSTIN["tc_i"];
            iitccgstGSTIN += dicValueGSTIN["tc_c"];
            iitcsgstGSTIN += dicValueGSTIN["tc_s"];
            iitccessGSTIN += dicValueGSTIN["tc_cs"];

            //taxLiability
            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            setValues(dvDetail, "detail_type = 'isup.tx_liab.txliab_det'", out dicValue, out dicValueGSTIN, "iamt", "camt", "txval", "samt", "csamt");

            // taxLiability carries no cess or credits, so those keys are empty, and its figures
            // stay out of the running totals.
            apiTaxLiabilityIS += " \"taxLiability\": { \"value\": \"" + dicValue["txval"] + "\", \"igst\": \"" + dicValue["iamt"] + "\", \"cgst\": \"" + dicValue["camt"] + "\", \"sgst\": \"" + dicValue["samt"] + "\", \"cess\": \"\", "
                            + "\"igstCredit\": \"\", \"cgstCredit\": \"\", \"sgstCredit\": \"\", \"cessCredit\": \"\", "
                            + "\"valueGSTIN\": \"" + dicValueGSTIN["txval"] + "\", \"igstGSTIN\": \"" + dicValueGSTIN["iamt"] + "\", \"cgstGSTIN\": \"" + dicValueGSTIN["camt"] + "\", \"sgstGSTIN\": \"" + dicValueGSTIN["samt"] + "\", \"cessGSTIN\": \"\", "
                            + "\"igstCreditGSTIN\": \"\", \"cgstCreditGSTIN\": \"\", \"sgstCreditGSTIN\": \"\", \"cessCreditGSTIN\": \"\" }, ";

            //itcReversal
            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            // This lookup reads table 2 through view rather than table 0. Its value keys are empty
            // strings, and the interest columns iint, cint, sint and csint fill its credit keys.
            setValues(view, "detail_type = 'isup.itc_rev.itc_rvsl'", out dicValue, out dicValueGSTIN, "iamt", "iint", "camt", "cint", "samt", "sint", "csamt", "csint");

            apiTaxLiabilityIS += " \"itcReversal\": { \"value\": \"" + string.Empty + "\", \"igst\": \"" + dicValue["iamt"] + "\", \"cgst\": \"" + dicValue["camt"] + "\", \"sgst\": \"" + dicValue["samt"] + "\", \"cess\": \"" + dicValue["csamt"] + "\", "
                            + "\"igstCredit\": \"" + dicValue["iint"] + "\", \"cgstCredit\": \"" + dicValue["cint"] + "\", \"sgstCredit\": \"" + dicValue["sint"] + "\", \"cessCredit\": \"" + dicValue["csint"] + "\", "
                            + "\"valueGSTIN\": \"" + string.Empty + "\", \"igstGSTIN\": \"" + dicValueGSTIN["iamt"] + "\", \"cgstGSTIN\": \"" + dicValueGSTIN["camt"] + "\", \"sgstGSTIN\": \"" + dicValueGSTIN["samt"] + "\", \"cessGSTIN\": \"" + dicValueGSTIN["csamt"] + "\", "
                            +"\"igstCreditGSTIN\": \"" + dicValueGSTIN["iint"] + "\", \"cgstCreditGSTIN\": \"" + dicValueGSTIN["cint"] + "\", \"sgstCreditGSTIN\": \"" + dicValueGSTIN["sint"] + "\", \"cessCreditGSTIN\": \"" + dicValueGSTIN["csint"] + "\" }, ";

            //totalTaxLiability
            string tot_is = "\"value\": \"{0}\", \"igst\": \"{1}\", \"cgst\": \"{2}\", \"sgst\": \"{3}\", \"cess\": \"{4}\", "
                            + "\"igstCredit\": \"{5}\", \"cgstCredit\": \"{6}\", \"sgstCredit\": \"{7}\", \"cessCredit\": \"{8}\", "
                            + "\"valueGSTIN\": \"{9}\", \"igstGSTIN\": \"{10}\", \"cgstGSTIN\": \"{11}\", \"sgstGSTIN\": \"{12}\", \"cessGSTIN\": \"{13}\", "
                            + " \"igstCreditGSTIN\": \"{14}\", \"cgstCreditGSTIN\": \"{15}\", \"sgstCreditGSTIN\": \"{16}\", \"cessCreditGSTIN\": \"{17}\"";

            // The template holds no braces, because literal braces in a composite format string
            // would have to be doubled. The enclosing braces are added when the fragment is
            // appended. Arguments must stay in placeholder order 0 to 17.
            tot_is = string.Format(tot_is, ival, iigst, icgst, isgst, icess, //value, igst, cgst, sgst, cess
                                    iitcigst, iitccgst, iitcsgst, iitccess, //igstcredit, cgstcredit, sgstcredit, cessCredit
                                    ivalGSTIN, iigstGSTIN, icgstGSTIN, isgstGSTIN, icessGSTIN, //value, igstGSTIN, cgstGSTIN, sgstGSTIN, cessGSTIN
                                    iitcigstGSTIN, iitccgstGSTIN, iitcsgstGSTIN, iitccessGSTIN); //igstCreditGSTIN, cgstCreditGSTIN, sgstCreditGSTIN, cessCreditGSTIN

            // Also closes the inwardSpl object.
            apiTaxLiabilityIS += " \"totalTaxLiabilityIS\": { " + tot_is + " } }";

            //---------------------------------------

            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            // goods_service covers every ttxl row from table 0. services and goods below take rows
            // from table 2 with ty S and ty G.
            setValues(dvDetail, "detail_type = 'ttxl.ttltx_det'", out dicValue, out dicValueGSTIN, "txval", "iamt", "camt", "samt", "csamt");

            apiTotalTaxLiabilityIS = "\"totalTaxLiability\": { \"goods_service\": { \"value\": \"" + dicValue["txval"] + "\", \"igst\": \"" + dicValue["iamt"] + "\", \"cgst\": \"" + dicValue["camt"] + "\", \"sgst\": \"" + dicValue["samt"] + "\", \"cess\": \"" + dicValue["csamt"] + "\", "
                            + "\"valueGSTIN\": \"" + dicValueGSTIN["txval"] + "\", \"igstGSTIN\": \"" + dicValueGSTIN["iamt"] + "\", \"cgstGSTIN\": \"" + dicValueGSTIN["camt"] + "\", \"sgstGSTIN\": \"" + dicValueGSTIN["samt"] + "\", \"cessGSTIN\": \"" + dicValueGSTIN["csamt"] + "\" }, ";

            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            setValues(view, "detail_type = 'ttxl.ttltx_det' AND ty = 'S'", out dicValue, out dicValueGSTIN, "txval", "iamt", "camt", "samt", "csamt");

            apiTotalTaxLiabilityIS += " \"services\": { \"value\": \"" + dicValue["txval"] + "\", \"igst\": \"" + dicValue["iamt"] + "\", \"cgst\": \"" + dicValue["camt"] + "\", \"sgst\": \"" + dicValue["samt"] + "\", \"cess\": \"" + dicValue["csamt"] + "\", "
                            + "\"valueGSTIN\": \"" + dicValueGSTIN["txval"] + "\", \"igstGSTIN\": \"" + dicValueGSTIN["iamt"] + "\", \"cgstGSTIN\": \"" + dicValueGSTIN["camt"] + "\", \"sgstGSTIN\": \"" + dicValueGSTIN["samt"] + "\", \"cessGSTIN\": \"" + dicValueGSTIN["csamt"] + "\" }, ";

            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            setValues(view, "detail_type = 'ttxl.ttltx_det' AND ty = 'G'", out dicValue, out dicValueGSTIN, "txval", "iamt", "camt", "samt", "csamt");

            apiTotalTaxLiabilityIS += " \"goods\": { \"value\": \"" + dicValue["txval"] + "\", \"igst\": \"" + dicValue["iamt"] + "\", \"cgst\": \"" + dicValue["camt"] + "\", \"sgst\": \"" + dicValue["samt"] + "\", \"cess\": \"" + dicValue["csamt"] + "\", "
                            + "\"valueGSTIN\": \"" + dicValueGSTIN["txval"] + "\", \"igstGSTIN\": \"" + dicValueGSTIN["iamt"] + "\", \"cgstGSTIN\": \"" + dicValueGSTIN["camt"] + "\", \"sgstGSTIN\": \"" + dicValueGSTIN["samt"] + "\", \"cessGSTIN\": \"" + dicValueGSTIN["csamt"] + "\" } }";

            //---------------------------------------

            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            // TDS and TCS credits are single flat objects with credit keys only and no value key.
            setValues(dvDetail, "detail_type = 'tds_cr.tds_det'", out dicValue, out dicValueGSTIN, "itx", "ctx", "stx", "cstx");
            apiTDSCreditReceived = "\"tdsCreditReceived\": { \"igstCredit\": \"" + dicValue["itx"] + "\", \"cgstCredit\": \"" + dicValue["ctx"] + "\", \"sgstCredit\": \"" + dicValue["stx"] + "\", \"cessCredit\": \"" + dicValue["cstx"] + "\", "
                                + "\"igstCreditGSTIN\": \"" + dicValueGSTIN["itx"] + "\", \"cgstCreditGSTIN\": \"" + dicValueGSTIN["ctx"] + "\", \"sgstCreditGSTIN\": \"" + dicValueGSTIN["stx"] + "\", \"cessCreditGSTIN\": \"" + dicValueGSTIN["cstx"] + "\" }";

            //---------------------------------------

            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            setValues(dvDetail, "detail_type = 'tcs_cr.tcs_det'", out dicValue, out dicValueGSTIN, "itx", "ctx", "stx", "cstx");
            apiTCSCreditReceived = "\"tcsCreditReceived\": { \"igstCredit\": \"" + dicValue["itx"] + "\", \"cgstCredit\": \"" + dicValue["ctx"] + "\", \"sgstCredit\": \"" + dicValue["stx"] + "\", \"cessCredit\": \"" + dicValue["cstx"] + "\", "
                                    + "\"igstCreditGSTIN\": \"" + dicValueGSTIN["itx"] + "\", \"cgstCreditGSTIN\": \"" + dicValueGSTIN["ctx"] + "\", \"sgstCreditGSTIN\": \"" + dicValueGSTIN["stx"] + "\", \"cessCreditGSTIN\": \"" + dicValueGSTIN["cstx"] + "\" }";

            //---------------------------------------

            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            // ITC credits are split by ty from table 2: GI for inputGoods, CG for capitalGoods and
            // S for inputService. ig_cg_is then reads table 0 for the same tag with no ty
            // condition.
            setValues(view, "detail_type = 'itc_cr.itc_det' AND ty = 'GI'", out dicValue, out dicValueGSTIN, "itx", "ctx", "stx", "cstx");
            apiItcReceived = "\"itcReceived\": { \"inputGoods\": { \"igstCredit\": \"" + dicValue["itx"] + "\", \"cgstCredit\": \"" + dicValue["ctx"] + "\", \"sgstCredit\": \"" + dicValue["stx"] + "\", \"cessCredit\": \"" + dicValue["cstx"] + "\", "
                            + "\"igstCreditGSTIN\": \"" + dicValueGSTIN["itx"] + "\", \"cgstCreditGSTIN\": \"" + dicValueGSTIN["ctx"] + "\", \"sgstCreditGSTIN\": \"" + dicValueGSTIN["stx"] + "\", \"cessCreditGSTIN\": \"" + dicValueGSTIN["cstx"] + "\" }, ";

            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            setValues(view, "detail_type = 'itc_cr.itc_det' AND ty = 'CG'", out dicValue, out dicValueGSTIN, "itx", "ctx", "stx", "cstx");

            apiItcReceived += " \"capitalGoods\": { \"igstCredit\": \"" + dicValue["itx"] + "\", \"cgstCredit\": \"" + dicValue["ctx"] + "\", \"sgstCredit\": \"" + dicValue["stx"] + "\", \"cessCredit\": \"" + dicValue["cstx"] + "\", "
                            + "\"igstCreditGSTIN\": \"" + dicValueGSTIN["itx"] + "\", \"cgstCreditGSTIN\": \"" + dicValueGSTIN["ctx"] + "\", \"sgstCreditGSTIN\": \"" + dicValueGSTIN["stx"] + "\", \"cessCreditGSTIN\": \"" + dicValueGSTIN["cstx"] + "\" }, ";

            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            setValues(view, "detail_type = 'itc_cr.itc_det' AND ty = 'S'", out dicValue, out dicValueGSTIN, "itx", "ctx", "stx", "cstx");

            apiItcReceived += " \"inputService\": { \"igstCredit\": \"" + dicValue["itx"] + "\", \"cgstCredit\": \"" + dicValue["ctx"] + "\", \"sgstCredit\": \"" + dicValue["stx"] + "\", \"cessCredit\": \"" + dicValue["cstx"] + "\", "
                            + "\"igstCreditGSTIN\": \"" + dicValueGSTIN["itx"] + "\", \"cgstCreditGSTIN\": \"" + dicValueGSTIN["ctx"] + "\", \"sgstCreditGSTIN\": \"" + dicValueGSTIN["stx"] + "\", \"cessCreditGSTIN\": \"" + dicValueGSTIN["cstx"] + "\" }, ";


            dicValue = new Dictionary<string, decimal>();
            dicValueGSTIN = new Dictionary<string, decimal>();
            setValues(dvDetail, "detail_type = 'itc_cr.itc_det'", out dicValue, out dicValueGSTIN, "itx", "ctx", "stx", "cstx");

            apiItcReceived += " \"ig_cg_is\": { \"igstCredit\": \"" + dicValue["itx"] + "\", \"cgstCredit\": \"" + dicValue["ctx"] + "\", \"sgstCredit\": \"" + dicValue["stx"] + "\", \"cessCredit\": \"" + dicValue["cstx"] + "\", "
                            + "\"igstCreditGSTIN\": \"" + dicValueGSTIN["itx"] + "\", \"cgstCreditGSTIN\": \"" + dicValueGSTIN["ctx"] + "\", \"sgstCreditGSTIN\": \"" + dicValueGSTIN["stx"] + "\", \"cessCreditGSTIN\": \"" + dicValueGSTIN["cstx"] + "\" } }";

            //---------------------------------------

            apiTaxesPaid = "\"taxesPaid\": { \"currentPeriod\": { \"igst\": \"\", \"cgst\": \"\", \"sgst\": \"\", \"cess\": \"\" }, ";
                // Taxes paid is a fixed skeleton in which every period, charge and total has empty
                // amounts, so the client receives the same keys each time.
                apiTaxesPaid += " \"previousPeriod\": { \"igst\": \"\", \"cgst\": \"\", \"sgst\": \"\", \"cess\": \"\" }, ";
                apiTaxesPaid += " \"libOnAccount\": { \"igst\": \"\", \"cgst\": \"\", \"sgst\": \"\", \"cess\": \"\" }, ";
                apiTaxesPaid += " \"interest\": { \"igst\": \"\", \"cgst\": \"\", \"sgst\": \"\", \"cess\": \"\" }, ";
                apiTaxesPaid += " \"lateFee\": { \"igst\": \"\", \"cgst\": \"\", \"sgst\": \"\", \"cess\": \"\" }, ";
                apiTaxesPaid += " \"other\": { \"igst\": \"\", \"cgst\": \"\", \"sgst\": \"\", \"cess\": \"\" }, ";
                apiTaxesPaid += " \"total\": { \"igst\": \"\", \"cgst\": \"\", \"sgst\": \"\", \"cess\": \"\" } }";

            // Refund claimed is likewise a fixed skeleton of empty credit amounts.
            apiRefundClaimed = "\"refundClaimed\": { \"refundOnITCClaim\": { \"igstCredit\": \"\", \"cgstCredit\": \"\", \"sgstCredit\": \"\", \"cessCredit\": \"\" }, ";
                apiRefundClaimed += " \"refundOnExcessTax\": { \"igstCredit\": \"\", \"cgstCredit\": \"\", \"sgstCredit\": \"\", \"cessCredit\": \"\" }, ";
                apiRefundClaimed += " \"excessTaxPaid\": { \"igstCredit\": \"\", \"cgstCredit\": \"\", \"sgstCredit\": \"\", \"cessCredit\": \"\" }, ";
                apiRefundClaimed += " \"refundClaimed\": { \"igstCredit\": \"\", \"cgstCredit\": \"\", \"sgstCredit\": \"\", \"cessCredit\": \"\" }, ";
                apiRefundClaimed += " \"total\": { \"igstCredit\": \"\", \"cgstCredit\": \"\", \"sgstCredit\": \"\", \"cessCredit\": \"\" } }";

            // Joins the fragments in order with commas inside a gstr3 object. Each fragment
            // supplies its own key and inner braces.
            this.json = "{ \"gstr3\": { " + OutwardTurnOver + "," + apiOutwardPurchase + "," + apiTaxLiabilityIS + "," + apiTotalTaxLiabilityIS + "," + apiTDSCreditReceived + "," + apiTCSCreditReceived + "," + apiItcReceived + "," + apiTaxesPaid + "," + apiRefundClaimed + " } }";
            // Wraps the document as the data of a success reply.
            json = "{\"status\":\"success\", \"data\": " + json + "}";
        }
        catch(Exception ex)
        {
            // Any failure while reading or assembling replaces the whole reply with a failed
            // status and the exception message, so no partial summary is sent.
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        // Placed outside the try so both outcomes are sent the same way, and writeToEnd ends the
        // request here.
        writeToEnd(json);
    }

    /// <summary>
    /// Checks the named request parameters in order. The first one missing or empty produces a
    /// failed JSON reply naming it, for example Required parameter [year] is missing. writeToEnd
    /// then ends the request, so later names are not checked and the caller does not continue.
    /// </summary>
    private void checkMendatoryValues(params string[] List)
    {
        foreach (string s in List)
        {
            if (string.IsNullOrEmpty(nvc[s]))
            {
                json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url. Required parameter [" + s + "] is missing !\"}";
                writeToEnd(json);
            }
        }
    }
    
    /// <summary>
    /// Sends Content as the entire reply. Clear discards anything already buffered, and
    /// Response.End stops the request. In ASP.NET this aborts the page's processing, so code after
    /// a call to this method does not run.
    /// </summary>
    private void writeToEnd(string Content)
    {
        Response.Clear();
        Response.Write(Content);
        Response.End();
    }
}
