/*
 * Serves GST document requests over HTTP: the query-string "action" picks one method, which reads
 * a JSON request body (or, for amendment creation, request parameters), calls SQL Server through a
 * stored procedure or SQL text, and writes a JSON reply with a "status" of success or failed.
 * ProcessRequest fills the shared fields first (context, both parameter collections, the raw body
 * and the code number). Each action then parses the body and sets year, period, supplytype, invid
 * and revised on the instance. The year must be set before the conn property is read, because it
 * picks the database by year. The save actions rewrite a document header, then replace its item
 * rows inside a transaction. setupItems builds those rows and takes codeno, invid, period and
 * supplytype from the fields as they stand when it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;
using System.IO;
using System.Text;
using System.Data.OleDb;
using System.Collections.Specialized;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EvraNia.Function;

using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// Read-only session access is enough here, because the handler only reads the GstCodeNo entry.
/// Because IsReusable returns false, each request gets a new instance, so the instance fields act
/// as per-request state shared between ProcessRequest and the action it calls.
/// </summary>
public class Invoice : IHttpHandler, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState {

    /// <summary>
    /// nvc is a copy of the query string only. nvp copies Request.Params, which merges the query
    /// string, form fields, cookies and server variables; createDocAmendment reads its inputs from
    /// nvp.
    /// </summary>
    private NameValueCollection nvc, nvp;
    /// <summary>
    /// Holds the whole request body as text. It is read once, before dispatch, and every JSON
    /// action parses it from here; check_amendEligibility edits it in place before parsing.
    /// </summary>
    private StringBuilder post;
    private HttpContext context;
    /// <summary>
    /// query holds the SQL text being built by the current action; json holds first the serialized
    /// table and then the full reply envelope.
    /// </summary>
    private string codeno, json, query, annexure, supplytype, page;
    /// <summary>
    /// year selects the database through conn. period names the invoice tables for non-revised
    /// documents, zero-padded to two digits, so period 4 gives the suffix "04". invid is the
    /// document or note id being saved.
    /// </summary>
    private int year, period, invid;
    /// <summary>
    /// When true, the save, detail, list and delete actions work on the amendment tables or pass
    /// that flag to the procedure, instead of the regular period tables.
    /// </summary>
    private bool revised;

    /// <summary>
    /// Builds the connection string for the database ID and the current value of the year field, so
    /// any caller must set year first. If the first call returns null or empty, it asks once more
    /// and returns whatever the second call gives.
    /// </summary>
    private string conn {
        get {
            string x = null;
            x = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            if (string.IsNullOrEmpty(x))
                x = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            return x;
        }
    }

    public void ProcessRequest(HttpContext context) {
        this.context = context;
        nvc = new NameValueCollection(context.Request.QueryString);
        nvp = new NameValueCollection(context.Request.Params);
        // The body is read completely here, before any action runs; the action methods only see
        // this buffered copy in post.
        using (StreamReader sr = new StreamReader(context.Request.InputStream)) {
            this.post = new StringBuilder(sr.ReadToEnd());
            sr.Close();
        }
        // The code number in the session takes precedence. Only when the session has no GstCodeNo
        // entry does the codeno query-string parameter supply it, and that value can be null.
        if (HttpContext.Current.Session["GstCodeNo"] != null)
            codeno = HttpContext.Current.Session["GstCodeNo"].ToString();
        else
            codeno = nvc["codeno"];
        // The switch has no default branch, so a missing or unknown action writes nothing to the
        // response.
        switch (nvc["action"]) {
            case "saveVoucherDoc": this.saveVoucherDocument(); break;
            case "savedoc": this.saveDocument(); break;
            case "doclist": this.documents_list(); break;
            case "docdetail": this.document_detail(); break;
            case "ctinlist": this.ctin_list(); break;
            case "deldoc": this.document_delete(); break;
            case "prdlistamend": this.shListAmendmentMonths(); break;
            case "partylistamend": this.shListAmendmentParty(); break;
            case "doclistamend": this.shListAmendmentDocument(); break;
            case "check_amend": this.check_amendEligibility(); break;
            case "createDocAmend": this.createDocAmendment(); break;
        }
    }


    /// <summary>
    /// Lists documents that can be amended for one party. It reads year, period, page, supplytype
    /// (this action uses the key "supplytype", not "supply_type"), ctin, cname, amendInPeriod and
    /// amendInYear, and passes them to usp_ngst_documents with action doclistamend. It then wraps
    /// the rows in an envelope that echoes the party and period.
    /// </summary>
    private void shListAmendmentDocument() {
        try {
            // Property returns null for a missing key, so a missing field raises an exception on
            // .Value. The catch below reports that as status failed.
            JObject jsonObject = JsonConvert.DeserializeObject<JObject>(post.ToString());
            year = int.Parse(jsonObject.Property("year").Value.ToString());
            period = int.Parse(jsonObject.Property("period").Value.ToString());
            page = jsonObject.Property("page").Value.ToString();
            supplytype = jsonObject.Property("supplytype").Value.ToString();
            DataTable dt = new DataTable();
            // The connection string is fetched directly for the parsed year, with one call, rather
            // than through the conn property.
            string connectionString = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            using (SqlConnection cn = new SqlConnection(connectionString)) {
                cn.Open();
                SqlCommand cmd = new SqlCommand("usp_ngst_documents", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@action", "doclistamend"));
                cmd.Parameters.Add(new SqlParameter("@codeNo", codeno));
                cmd.Parameters.Add(new SqlParameter("@period", period));
                cmd.Parameters.Add(new SqlParameter("@ctin", jsonObject.Property("ctin").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@cname", jsonObject.Property("cname").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@page", page));
                cmd.Parameters.Add(new SqlParameter("@supplytype", supplytype));
                cmd.Parameters.Add(new SqlParameter("@amendInPeriod", jsonObject.Property("amendInPeriod").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@amendInYear", jsonObject.Property("amendInYear").Value.ToString()));

                // cn is already open and bound to cmd, so the fill runs on this connection; the
                // result is a single table.
                var da = new dataConnSQLGST();
                da.Fill(cmd, dt);
                cn.Close();
            }
            JsonSerializerSettings jset = new JsonSerializerSettings();
            jset.Formatting = Formatting.None;
            jset.NullValueHandling = NullValueHandling.Include;
            // Json.NET writes a DataTable as an array of row objects, keyed by column name. With
            // NullValueHandling.Include, DBNull columns appear as null rather than being dropped.
            this.json = JsonConvert.SerializeObject(dt, jset);
            // The envelope is assembled by string concatenation. For example, year 5 and period 4
            // produce "year":5, "period":4 as bare numbers, while ctin, cname and supplytype are
            // placed inside quotes exactly as received.
            json = "{ \"status\":\"success\", \"ctin\":\"" + jsonObject.Property("ctin").Value.ToString() + "\", \"cname\":\"" + jsonObject.Property("cname").Value.ToString() + "\",  \"year\":" + year + ", \"period\":" + period + ", \"supplytype\":\"" + supplytype + "\", \"data\":" + this.json + " }";
        }
        catch (Exception e) {
            // The exception message becomes the data string, so the client sees the reason in the
            // same envelope shape.
            json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// Lists the parties that have amendable documents. It reads supply_type, year, period, page,
    /// amendInPeriod and amendInYear and calls usp_ngst_documents with action partylistamend.
    /// Unlike the document list, it sends no ctin or cname.
    /// </summary>
    private void shListAmendmentParty() {
        try {
            JObject jsonObject = JsonConvert.DeserializeObject<JObject>(post.ToString());
            year = int.Parse(jsonObject.Property("year").Value.ToString());
            period = int.Parse(jsonObject.Property("period").Value.ToString());
            page = jsonObject.Property("page").Value.ToString();
            supplytype = jsonObject.Property("supply_type").Value.ToString();
            DataTable dt = new DataTable();
            string connectionString = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            using (SqlConnection cn = new SqlConnection(connectionString)) {
                cn.Open();
                SqlCommand cmd = new SqlCommand("usp_ngst_documents", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@action", "partylistamend"));
                cmd.Parameters.Add(new SqlParameter("@codeNo", codeno));
                cmd.Parameters.Add(new SqlParameter("@period", period));
                cmd.Parameters.Add(new SqlParameter("@supplytype", supplytype));
                cmd.Parameters.Add(new SqlParameter("@page", page));
                cmd.Parameters.Add(new SqlParameter("@amendInPeriod", jsonObject.Property("amendInPeriod").Value.ToString()));
                cmd.Parameters.Add(new SqlParameter("@amendInYear", jsonObject.Property("amendInYear").Value.ToString()));

                var da = new dataConnSQLGST();
                da.Fill(cmd, dt);
                cn.Close();
            }
            JsonSerializerSettings jset = new JsonSerializerSettings();
            jset.Formatting = Formatting.None;
            jset.NullValueHandling = NullValueHandling.Include;
            this.json = JsonConvert.SerializeObject(dt, jset);
            // The envelope echoes year, period and supplytype so the client can use them for the
            // next, party-level request.
            json = "{ \"status\":\"success\", \"year\":" + year + ", \"period\":" + period + ", \"supplytype\":\"" + supplytype + "\", \"data\":" + this.json + " }";
        }
        catch (Exception e) {
            json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// Lists the periods available for amendment. It sends only code number, period, supply type
    /// and page, with action prdlistamend, and returns the rows under "data" with no other echoed
    /// fields.
    /// </summary>
    private void shListAmendmentMonths() {
        try {
            JObject jsonObject = JsonConvert.DeserializeObject<JObject>(post.ToString());
            year = int.Parse(jsonObject.Property("year").Value.ToString());
            period = int.Parse(jsonObject.Property("period").Value.ToString());
            supplytype = jsonObject.Property("supply_type").Value.ToString();
            page = jsonObject.Property("page").Value.ToString();
            DataTable dt = new DataTable();
            string connectionString = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            using (SqlConnection cn = new SqlConnection(connectionString)) {
                cn.Open();
                SqlCommand cmd = new SqlCommand("usp_ngst_documents", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@action", "prdlistamend"));
                cmd.Parameters.Add(new SqlParameter("@codeNo", codeno));
                cmd.Parameters.Add(new SqlParameter("@period", period));
                cmd.Parameters.Add(new SqlParameter("@supplytype", supplytype));
                cmd.Parameters.Add(new SqlParameter("@page", page));
                var da = new dataConnSQLGST();
                da.Fill(cmd, dt);
                cn.Close();
            }
            JsonSerializerSettings jset = new JsonSerializerSettings();
            jset.Formatting = Formatting.None;
            jset.NullValueHandling = NullValueHandling.Include;
            this.json = JsonConvert.SerializeObject(dt, jset);
            json = "{ \"status\":\"success\", \"data\":" + this.json + " }";
        }
        catch (Exception e) {
            json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// Deletes every document listed in the body's "data" array. Year, revised and supply_type
    /// apply to all entries, while each entry carries its own period, doc_id and doc_typ. Each
    /// entry gets its own connection and procedure call with action docdel, outside any
    /// transaction. If an exception occurs, entries already processed stay deleted and the
    /// exception leaves the method without a JSON reply.
    /// </summary>
    private void document_delete() {
        JObject jsonObject = JsonConvert.DeserializeObject<JObject>(post.ToString());
        year = int.Parse(jsonObject.Property("year").Value.ToString());
        revised = (bool)jsonObject.Property("revised").Value;
        supplytype = jsonObject.Property("supply_type").Value.ToString();
        JArray arr = (JArray)jsonObject.Property("data").Value;
        foreach (JToken t in arr) {
            // A missing key in an entry makes the indexer return null, so ToString throws; doc_id
            // and period must also parse as integers.
            int _period = int.Parse(t["period"].ToString());
            int doc_id = int.Parse(t["doc_id"].ToString());
            string status = t["status"].ToString();
            string doc_typ = t["doc_typ"].ToString();
            // conn is read here, after year was set above, so every entry goes to the same year's
            // database.
            using (SqlConnection cn = new SqlConnection(conn)) {
                cn.Open();
                SqlCommand cmd = new SqlCommand("usp_ngst_documents", cn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@action", "docdel");
                cmd.Parameters.Add("@codeno", codeno);
                cmd.Parameters.Add("@period", _period);
                cmd.Parameters.Add("@doc_id", doc_id);
                cmd.Parameters.Add("@revised", revised);
                cmd.Parameters.Add("@supplytype", supplytype);
                cmd.Parameters.Add("@doc_typ", doc_typ);
                // The command and its open connection are handed to dataConnSQLGST together with
                // the database ID and year.
                new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, cmd);
            }
        }
        json = "{ \"status\":\"success\" }";
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// Returns recipient GSTIN suggestions for the typed text. It selects rows for the code number
    /// whose gstin_uid is exactly 15 characters long after null becomes an empty string,
    /// upper-cases both columns, and orders the rows by GSTIN and then name.
    /// </summary>
    private void ctin_list() {
        JObject jsonObject = JsonConvert.DeserializeObject<JObject>(post.ToString());
        year = int.Parse(jsonObject.Property("year").Value.ToString());
        string ctin = jsonObject.Property("text").Value.ToString();
        query = "select Upper(GSTIN_UID) [ctin], Upper([name]) [name] from dbo.tbl_gst_recipientsdtl where [codeno]=@codeno and len(isnull([gstin_uid],''))=15";
        // The prefix pattern is built in SQL from the parameter. Text "27" matches every stored
        // 15-character value beginning with 27, and empty text matches all of them.
        query += " and [gstin_uid] like @ctin + '%' order by [gstin_uid], [name]";
        DataTable t = new DataTable("ctinlist");
        using (SqlConnection cn = new SqlConnection(conn)) {
            SqlCommand cmd = new SqlCommand(query, cn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add("@codeno", codeno);
            cmd.Parameters.AddWithValue("@ctin", ctin);
            // The connection is never opened here; SqlDataAdapter.Fill opens a closed connection
            // itself and closes it again afterwards.
            SqlDataAdapter a = new SqlDataAdapter(cmd);
            a.Fill(t);
        }
        JsonSerializerSettings jset = new JsonSerializerSettings();
        jset.Formatting = Formatting.None;
        jset.NullValueHandling = NullValueHandling.Include;
        this.json = JsonConvert.SerializeObject(t, jset);
        json = "{ \"status\":\"success\", \"data\": " + this.json + " }";
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// Returns one document, with its header and item rows, as a DataSet. It calls
    /// usp_ngst_documents with action docdetailBifurcate when the body contains a non-empty
    /// "opener", and with docdetail otherwise, passing period, doc_id, doc_typ, revised and supply
    /// type.
    /// </summary>
    private void document_detail() {
        JObject jsonObject = JsonConvert.DeserializeObject<JObject>(post.ToString());
        year = int.Parse(jsonObject.Property("year").Value.ToString());
        period = int.Parse(jsonObject.Property("period").Value.ToString());
        supplytype = jsonObject.Property("supply_type").Value.ToString();
        revised = (bool)jsonObject.Property("revised").Value;
        int doc_id = int.Parse(jsonObject.Property("doc_id").Value.ToString());
        string doc_typ = jsonObject.Property("doc_typ").Value.ToString();
        string opener = null;
        // When "opener" is present, "pos" must be present as well, or reading its value throws.
        if (jsonObject.Property("opener") != null) {
            opener = jsonObject.Property("opener").Value.ToString();
            string pos = jsonObject.Property("pos").Value.ToString();
        }
        DataSet ds = new DataSet("docdetail");
        using (SqlConnection cn = new SqlConnection(conn)) {
            SqlCommand cmd = new SqlCommand("usp_ngst_documents", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            if (!string.IsNullOrEmpty(opener))
                cmd.Parameters.Add("@action", "docdetailBifurcate");
            else
                cmd.Parameters.Add("@action", "docdetail");
            cmd.Parameters.Add("@codeno", codeno);
            cmd.Parameters.Add("@period", period);
            cmd.Parameters.Add("@doc_id", doc_id);
            cmd.Parameters.Add("@doc_typ", doc_typ);
            cmd.Parameters.Add("@revised", revised);
            cmd.Parameters.Add("@supplytype", supplytype);
            
            var da = new dataConnSQLGST();
            da.Fill(cmd, ds);
        }
        // The procedure must return at least two result sets. Renaming them makes the serialized
        // DataSet an object with the keys "doc" and "items", which is the shape the client reads.
        ds.Tables[0].TableName = "doc";
        ds.Tables[1].TableName = "items";
        JsonSerializerSettings jset = new JsonSerializerSettings();
        jset.Formatting = Formatting.None;
        jset.NullValueHandling = NullValueHandling.Include;
        this.json = JsonConvert.SerializeObject(ds, jset);
        json = "{ \"status\":\"success\", \"data\": " + this.json + " }";
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// Returns one page of documents for a period, filtered by nature, supply type and the revised
    /// flag, from usp_ngst_documents with action doclist.
    /// </summary>
    private void documents_list() {
        JObject jsonObject = JsonConvert.DeserializeObject<JObject>(post.ToString());
        year = int.Parse(jsonObject.Property("year").Value.ToString());
        period = int.Parse(jsonObject.Property("period").Value.ToString());
        revised = (bool)jsonObject.Property("revised").Value;
        string nature = jsonObject.Property("nature").Value.ToString();
        page = jsonObject.Property("page").Value.ToString();
        supplytype = jsonObject.Property("supply_type").Value.ToString();
        string opener = null;
        string pos = null;
        if (jsonObject.Property("opener") != null) {
            opener = jsonObject.Property("opener").Value.ToString();
            pos = jsonObject.Property("pos").Value.ToString();
        }

        DataTable dt = new DataTable("doclist");
        using (SqlConnection cn = new SqlConnection(conn)) {
            SqlCommand cmd = new SqlCommand("usp_ngst_documents", cn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add("@action", "doclist");
            cmd.Parameters.Add("@codeno", codeno);
            cmd.Parameters.Add("@period", period);
            cmd.Parameters.Add("@supplytype", supplytype);
            cmd.Parameters.Add("@revised", revised);
            cmd.Parameters.Add("@nature", nature);
            cmd.Parameters.Add("@page", page);
            // @Opener and @PosParam are sent only when opener is non-empty, so in every other case
            // the procedure runs without them.
            if (!string.IsNullOrEmpty(opener)) {
                cmd.Parameters.Add("@Opener", opener);
                cmd.Parameters.Add("@PosParam", pos);
            }
            var da = new dataConnSQLGST();
            da.Fill(cmd, dt);
        }
        JsonSerializerSettings jset = new JsonSerializerSettings();
        jset.Formatting = Formatting.None;
        jset.NullValueHandling = NullValueHandling.Include;
        this.json = JsonConvert.SerializeObject(dt, jset);
        json = "{ \"status\":\"success\", \"data\": " + this.json + " }";
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// Saves a voucher. It updates the header row in tbl_gst_VoucherList, replaces its items in
    /// tbl_gst_VoucherItemList inside one transaction, and can then rebuild the summary. invid must
    /// refer to an existing voucher, because there is no insert path; with no matching row, the
    /// update changes nothing.
    /// </summary>
    private void saveVoucherDocument() {
        JObject jsonObject = JsonConvert.DeserializeObject<JObject>(post.ToString());
        string hdnOrigCtin, hdnOrigNature, hdninvId, hdnsupplytype, doctyp, vchType;
        hdnOrigCtin = jsonObject.Property("hdn_ctype").Value.ToString();
        hdnOrigNature = jsonObject.Property("hdn_nature").Value.ToString();
        hdninvId = jsonObject.Property("hdn_doctype").Value.ToString();
        hdnsupplytype = jsonObject.Property("hdn_supplytype").Value.ToString();
        doctyp = jsonObject.Property("doctyp").Value.ToString();
        vchType = jsonObject.Property("vchtype").Value.ToString();
        // This flag comes from the query string, not the body; only the exact value "Y" triggers
        // the summary rebuild below.
        string summary = nvc["updateSummary"];
        year = int.Parse(jsonObject.Property("year").Value.ToString());
        period = int.Parse(jsonObject.Property("period").Value.ToString());
        invid = int.Parse(jsonObject.Property("invid").Value.ToString());
        revised = (bool)jsonObject.Property("revised").Value;
        supplytype = jsonObject.Property("supply_type").Value.ToString();
        bool igstApplied = (bool)jsonObject.Property("igstapply").Value;
        SqlCommand cmd = null;
        using (SqlConnection cn = new SqlConnection(conn)) {
            cn.Open();
            try {
                // The remaining placeholders are not bound by name here. The loop below binds each
                // body property as "@" plus its name, so every placeholder other than @codeno,
                // @invid, @period, @nature and @docnature must exist as a body property.
                query = "update dbo.tbl_gst_VoucherList set [val]=@val, [pos]=@pos, [state_cd]=@pos, [rchrg]=@rchrg, [nature]=@nature, ";
                query += "[txval]=@txval, [iamt]=@iamt, [camt]=@camt, [samt]=@samt, [csamt]=@csamt, [doctyp]=@doctyp, [rfndelg]=@rfndelg, ";
                query += "[sec7act]=@sec7act, [clmrfnd]=@clmrfnd, [diffprcnt]=@diffprcnt, [supply_type]=@supply_type, [docnature]=@docnature ";
                query += "where [codeno]=@codeno and [period]=@period and [invid]=@invid;";
                cmd = new SqlCommand(query, cn);
                cmd.Parameters.AddWithValue("@codeno", codeno);
                cmd.Parameters.AddWithValue("@invid", invid);
                cmd.Parameters.AddWithValue("@period", period);
                var t = jsonObject.Children();
                foreach (var tk in t) {
                    var j = (JProperty)tk;
                    // These names are skipped: year, period and invid are bound above, igstapply
                    // is not a column, items is an array, and nature is bound after mapping. An
                    // empty, all-blank or literal "undefined" value becomes SQL NULL, while any
                    // other value is sent as its string form.
                    if (Array.IndexOf(new string[] { "igstapply", "year", "period", "invid", "items", "nature" }, j.Name) < 0) {
                        string prm = "@" + j.Name;
                        if (string.IsNullOrEmpty(j.Value.ToString().Trim()) || j.Value.ToString().Trim() == "undefined")
                            cmd.Parameters.AddWithValue(prm, DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue(prm, (string)j.Value);
                    }
                }
                // setupItems reads this.invid, this.period and this.supplytype as column defaults,
                // so those fields must already be set, which the parsing above does.
                DataTable items = this.setupItems(jsonObject, igstApplied);
                decimal val = 0;
                // If val is missing from the number format or cannot be parsed, it stays 0. A
                // "b2c" document then maps to b2cs.
                decimal.TryParse(jsonObject.Property("val").Value.ToString(), out val);
                string cpos = jsonObject.Property("pos").Value.ToString().ToLower().Trim();
                string nature = jsonObject.Property("nature").Value.ToString().ToLower().Trim();
                // Maps the document nature to a return category. b2c splits on value: 250000 gives
                // b2cs and 250000.01 gives b2cl. The four SEZ kinds give exp when pos is "99" and
                // b2b otherwise. Any value not listed is kept as the lowercased, trimmed input.
                switch (nature) {
                    case "b2c":
                        nature = val <= 250000 ? "b2cs" : "b2cl";
                        break;
                    case "b2b":
                        nature = "b2b";
                        break;
                    case "b2ba":
                        nature = "b2b";
                        break;
                    case "expwp":
                        nature = "exp";
                        break;
                    case "expwop":
                        nature = "exp";
                        break;
                    case "sezwp":
                        nature = cpos == "99" ? "exp" : "b2b";
                        break;
                    case "sezwop":
                        nature = cpos == "99" ? "exp" : "b2b";
                        break;
                    case "sezwpa":
                        nature = cpos == "99" ? "exp" : "b2b";
                        break;
                    case "sezwopa":
                        nature = cpos == "99" ? "exp" : "b2b";
                        break;
                    case "de":
                        nature = "b2b";
                        break;
                    case "dea":
                        nature = "b2b";
                        break;
                    case "rcm":
                        nature = "b2b";
                        break;
                    case "imps":
                        nature = "imp";
                        break;
                    case "impg":
                        nature = "imp";
                        break;
                    case "impgsez":
                        nature = "imp";
                        break;
                    case "md":
                        nature = "md";
                        break;
                    default:
                        break;
                }
                cmd.Parameters.AddWithValue("@nature", nature);
                // docnature keeps the nature exactly as sent (lowercased and trimmed), while
                // @nature carries the mapped category.
                cmd.Parameters.AddWithValue("@docnature", jsonObject.Property("nature").Value.ToString().ToLower().Trim());
                // The header update runs before the transaction scope and is not part of it. If
                // the item replacement fails, the header changes remain.
                new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, cmd);
                // ReadCommitted isolation with the maximum timeout; the scope commits only if
                // Complete is reached before disposal.
                using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }))
                {
                    // The delete of the items and their bulk copy run in one transaction (cn, opened
                    // before it, joins it by hand), so a failed copy leaves the stored items as they were.
                    cn.EnlistTransaction(Transaction.Current);
                    query = "Delete from dbo.tbl_gst_VoucherItemList where [codeno]=@codeno and [period]=@period and [invid]=@invid;";
                    cmd = new SqlCommand(query, cn);
                    cmd.Parameters.AddWithValue("@codeno", codeno);
                    cmd.Parameters.AddWithValue("@invid", invid);
                    cmd.Parameters.AddWithValue("@period", period);
                    new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, cmd);

                    // vchtype is added after setupItems, and every row gets the same voucher type.
                    // The mappings send it to the destination column "type", while the item's own
                    // "type" goes to itemtype.
                    items.Columns.Add("vchtype", typeof(string));
                    foreach (DataRow dr in items.Rows)
                        dr["vchtype"] = vchType;
                    items.AcceptChanges();
                    string tableName = "tbl_gst_VoucherItemList";
                    // The left-hand names are DataTable columns and the right-hand names are table
                    // columns. unitName has no mapping, so it is not copied; autoid numbers the
                    // rows of this request from 1.
                    SqlBulkCopy bulkCopy = new SqlBulkCopy(cn) {
                        ColumnMappings = {
                            { "codeno", "codeno" },
                            { "invid", "invid" },
                            { "hsn_sac", "hsn_sc" },
                            { "desc", "desc" },
                            { "unit", "itemunit" },
                            { "txval", "txval" },
                            { "irt", "irt" },
                            { "iamt", "iamt" },
                            { "crt", "crt" },
                            { "camt", "camt" },
                            { "srt", "srt" },
                            { "samt", "samt" },
                            { "csamt", "csamt" },
                            { "type", "itemtype" },
                            { "period", "period" },
                            { "supplytype", "supply_type" },
                            { "autoid", "autoid" },
                            { "vchtype", "type" }},
                        DestinationTableName = tableName
                    };
                    // Runs on cn, which was enlisted in the scope, so the copy belongs to the same
                    // transaction as the delete above.
                    bulkCopy.WriteToServer(items);
                    scope.Complete();
                }
                // Runs after the items transaction has committed, with branch "0" and source "M";
                // it is skipped unless updateSummary is "Y".
                if (summary == "Y") {
                    cmd = new SqlCommand("usp_gst_CreateSummarized", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@codeno", codeno);
                    cmd.Parameters.AddWithValue("@period", period);
                    cmd.Parameters.AddWithValue("@branchid", "0");
                    cmd.Parameters.AddWithValue("@src", "M");
                    new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, cmd);
                }
                json = "{ \"status\":\"success\" }";
            } catch (Exception e) {
                json = "{ \"status\":\"failed\", \"data\":\"" + e.Message + "\" }";
            } finally {
                // The connection is closed whether the save succeeded or failed; the using block
                // would dispose it afterwards anyway.
                cn.Close();
            }
        }
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// Saves an invoice (doctyp "I", in any letter case) or a note (any other doctyp). It inserts
    /// the document when invid is 0 and updates it otherwise. It then replaces the item rows in a
    /// transaction and, for non-revised documents, refreshes amendment data through
    /// usp_ngst_documents.
    /// </summary>
    private void saveDocument() {
        JObject jsonObject = JsonConvert.DeserializeObject<JObject>(post.ToString());
        string hdnOrigCtin, hdnOrigNature, hdninvId, hdnsupplytype, doctyp;
        hdnOrigCtin = jsonObject.Property("hdn_ctype").Value.ToString();
        hdnOrigNature = jsonObject.Property("hdn_nature").Value.ToString();
        hdninvId = jsonObject.Property("hdn_doctype").Value.ToString();
        hdnsupplytype = jsonObject.Property("hdn_supplytype").Value.ToString();
        doctyp = jsonObject.Property("doctyp").Value.ToString();
        year = int.Parse(jsonObject.Property("year").Value.ToString());
        period = int.Parse(jsonObject.Property("period").Value.ToString());
        invid = int.Parse(jsonObject.Property("invid").Value.ToString());
        revised = (bool)jsonObject.Property("revised").Value;
        supplytype = jsonObject.Property("supply_type").Value.ToString();
        bool igstApplied = (bool)jsonObject.Property("igstapply").Value;
        SqlCommand cmd = null;
        using (SqlConnection cn = new SqlConnection(conn)) {
            cn.Open();
            try {
                // Handles a change of document type on an existing document. When invid is
                // positive and the previous type in hdn_doctype differs from doctyp (ignoring
                // case), the old header and items are deleted from the old type's tables. For
                // example, invid 12 going from "I" to "C" deletes invoice 12 from the period
                // tables, then inserts a new note.
                if (invid > 0 && hdninvId.ToLower() != doctyp.ToLower()) {
                    if (hdninvId.ToUpper() == "I") {
                        // Invoice tables are split by period. Period 4 targets tbl_gst_Invoice_04
                        // and tbl_gst_InvoiceItem_04, and period 11 targets _11; both deletes run
                        // as one batch.
                        query = "Delete from dbo.tbl_gst_Invoice_" + period.ToString().PadLeft(2, '0') + " where [codeno]=@codeno and [invid]=@invid;";
                        query += "Delete from dbo.tbl_gst_InvoiceItem_" + period.ToString().PadLeft(2, '0') + " where [codeno]=@codeno and [invid]=@invid;";
                    } else {
                        query = "Delete from dbo.tbl_gst_InvoiceDCNote where [codeno]=@codeno and [noteid]=@invid and [period]=@period;";
                        query += "Delete from dbo.tbl_gst_InvoiceDCNoteItem where [codeno]=@codeno and [noteid]=@invid and [period]=@period;";
                    }
                    cmd = new SqlCommand(query, cn);
                    cmd.Parameters.Add("@codeno", codeno);
                    cmd.Parameters.Add("@invid", invid);
                    cmd.Parameters.Add("@period", period);
                    new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, cmd);
                    // Resetting invid sends control into the insert branch below, so the document
                    // gets a new id under its new type.
                    invid = 0;
                }
                // The unbraced else on the following lines pairs with "invid == 0". A zero invid
                // inserts an invoice or a note with a new id; otherwise the update goes to the
                // amendment table when revised is true, or to the regular table (period-numbered
                // for invoices) when it is false.
                if (invid == 0)
                    if (doctyp.ToUpper() == "I") {
                        // The new invoice id is one more than the largest id for this code number
                        // in the period's table. Largest 41 gives 42, and an empty table gives 0 +
                        // 1 = 1.
                        query = "select isnull(max(invid),0) + 1 [newId] from tbl_gst_Invoice_" + period.ToString().PadLeft(2, '0') + " where codeno=@codeno";
                        cmd = new SqlCommand(query, cn);
                        cmd.Parameters.Add("@codeno", codeno);
                        cmd.Parameters.Add("@period", period);
                        var nId = new dataConnSQLGST().ExecuteScalar(GSTExtLib.DB.ID, year, cmd);
                        // The scalar is converted through its string form. If it cannot be parsed,
                        // invid falls back to 0.
                        int.TryParse(nId + "", out invid);
                        query = "insert into dbo.tbl_gst_Invoice_" + period.ToString().PadLeft(2, '0') + "([codeno], [invid], [ctin], [cname], [inum], [idt], [val], [pos], [rchrg],";
                        query += "[sbnum], [sbdt], [entrydate], [nature], [supply_type], [portcd], [txval], [iamt], [camt], [samt], [csamt],";
                        query += "[edit_val_manually], [doctyp], [rfndelg], [sec7act], [clmrfnd], [diffprcnt], [docnature])";
                        query += "values(@codeno, @invid, @ctin, @cname, @inum, @idt, @val, @pos, @rchrg, @sbnum, @sbdt, getdate(), @nature, @supply_type, @portcd,";
                        query += "@txval, @iamt, @camt, @samt, @csamt, @edit_val_manually, @doctyp, @rfndelg, @sec7act, @clmrfnd, @diffprcnt, @docnature)";
                    } else {
                        // Note ids are counted across the whole note table for the code number.
                        // The query text does not filter by period, even though @period is
                        // attached.
                        query = "select isnull(max(noteid),0) + 1 [newId] from dbo.tbl_gst_InvoiceDCNote where codeno=@codeno";
                        cmd = new SqlCommand(query, cn);
                        cmd.Parameters.Add("@codeno", codeno);
                        cmd.Parameters.Add("@period", period);
                        var nId = new dataConnSQLGST().ExecuteScalar(GSTExtLib.DB.ID, year, cmd);
                        int.TryParse(nId + "", out invid);
                        // In the note insert, @val fills both val and NoteValue, @inum and @idt
                        // fill nt_num and nt_dt, and @ntty is bound further below from doctyp.
                        query = "insert into dbo.tbl_gst_InvoiceDCNote([codeno], [noteid], [period], [cgstin], [cname], [nt_num], [nt_dt], [ntty], [val], [NoteValue], [pos], [rchrg],";
                        query += "[sbnum], [sbdt], [invnature], [supply_type], [portcd], [txval], [Tiamt], [Tcamt], [Tsamt], [Tcsamt],";
                        query += "[edit_val_manually], [rfndelg], [sec7act], [clmrfnd], [diffprcnt])";
                        query += "values(@codeno, @invid, @period, @ctin, @cname, @inum, @idt, @ntty, @val, @val, @pos, @rchrg, @sbnum, @sbdt, @nature, @supply_type, @portcd,";
                        query += "@txval, @iamt, @camt, @samt, @csamt, @edit_val_manually, @rfndelg, @sec7act, @clmrfnd, @diffprcnt)";
                    } else
                        if (doctyp.ToUpper() == "I")
                        if (revised) {
                            // Revised invoices are matched by code number, id and period in the
                            // single amendment table. Non-revised ones are matched by code number
                            // and id only, because the period is already in the table name.
                            query = "update dbo.tbl_gst_Invoice_Amendment set [ctin]=@ctin, [cname]=@cname, [inum]=@inum, [idt]=@idt, [val]=@val, [pos]=@pos, [rchrg]=@rchrg,";
                            query += "[sbnum]=@sbnum, [sbdt]=@sbdt, [nature]=@nature, [portcd]=@portcd, [txval]=@txval, [iamt]=@iamt, [camt]=@camt, [samt]=@samt, [csamt]=@csamt,";
                            query += "[edit_val_manually]=@edit_val_manually, [doctyp]=@doctyp, [rfndelg]=@rfndelg, [sec7act]=@sec7act, [clmrfnd]=@clmrfnd, [diffprcnt]=@diffprcnt, [supply_type]=@supply_type, [docnature]=@docnature ";
                            query += "where [codeno]=@codeno and [invid]=@invid and [period]=@period;";
                        } else {
                            query = "update dbo.tbl_gst_Invoice_" + period.ToString().PadLeft(2, '0') + " set [ctin]=@ctin, [cname]=@cname, [inum]=@inum, [idt]=@idt, [val]=@val, [pos]=@pos, [rchrg]=@rchrg,";
                            query += "[sbnum]=@sbnum, [sbdt]=@sbdt, [nature]=@nature, [portcd]=@portcd, [txval]=@txval, [iamt]=@iamt, [camt]=@camt, [samt]=@samt, [csamt]=@csamt,";
                            query += "[edit_val_manually]=@edit_val_manually, [doctyp]=@doctyp, [rfndelg]=@rfndelg, [sec7act]=@sec7act, [clmrfnd]=@clmrfnd, [diffprcnt]=@diffprcnt, [supply_type]=@supply_type, [docnature]=@docnature ";
                            query += "where [codeno]=@codeno and [invid]=@invid;";
                        }
                    else {
                        if (revised) {
                            query = "update dbo.tbl_gst_InvoiceDCNote_Amendment set [cgstin]=@ctin, [cname]=@cname, [nt_num]=@inum, [nt_dt]=@idt, [val]=@val, [pos]=@pos, [rchrg]=@rchrg,";
                            query += "[sbnum]=@sbnum, [sbdt]=@sbdt, [portcd]=@portcd, [txval]=@txval, [Tiamt]=@iamt, [Tcamt]=@camt, [Tsamt]=@samt, [Tcsamt]=@csamt,";
                            query += "[edit_val_manually]=@edit_val_manually, [ntty]=@ntty, [rfndelg]=@rfndelg, [sec7act]=@sec7act, [clmrfnd]=@clmrfnd, [diffprcnt]=@diffprcnt, [supply_type]=@supply_type, [docnature]=@docnature ";
                            query += "where [codeno]=@codeno and [noteid]=@invid and [period]=@period;";
                        } else {
                            query = "update dbo.tbl_gst_InvoiceDCNote set [cgstin]=@ctin, [cname]=@cname, [nt_num]=@inum, [nt_dt]=@idt, [val]=@val, [pos]=@pos, [rchrg]=@rchrg,";
                            query += "[sbnum]=@sbnum, [sbdt]=@sbdt, [portcd]=@portcd, [txval]=@txval, [Tiamt]=@iamt, [Tcamt]=@camt, [Tsamt]=@samt, [Tcsamt]=@csamt,";
                            query += "[edit_val_manually]=@edit_val_manually, [ntty]=@ntty, [rfndelg]=@rfndelg, [sec7act]=@sec7act, [clmrfnd]=@clmrfnd, [diffprcnt]=@diffprcnt, [supply_type]=@supply_type, [docnature]=@docnature ";
                            query += "where [codeno]=@codeno and [noteid]=@invid and [period]=@period;";
                        }
                    }
                // One command carries whichever statement was chosen above. Its parameters are
                // bound the same way as in saveVoucherDocument, from the body's property names,
                // with the same exclusions and NULL rules.
                cmd = new SqlCommand(query, cn);
                cmd.Parameters.AddWithValue("@codeno", codeno);
                cmd.Parameters.AddWithValue("@invid", invid);
                cmd.Parameters.AddWithValue("@period", period);
                var t = jsonObject.Children();
                foreach (var tk in t) {
                    var j = (JProperty)tk;
                    if (Array.IndexOf(new string[] { "igstapply", "year", "period", "invid", "items", "nature" }, j.Name) < 0) {
                        string prm = "@" + j.Name;
                        if (string.IsNullOrEmpty(j.Value.ToString().Trim()) || j.Value.ToString().Trim() == "undefined")
                            cmd.Parameters.AddWithValue(prm, DBNull.Value);
                        else
                            cmd.Parameters.AddWithValue(prm, (string)j.Value);
                    }
                }

                // Only note statements use @ntty, and the note type is the doctyp value itself.
                if (doctyp.ToUpper() != "I")
                    cmd.Parameters.AddWithValue("@ntty", doctyp);
                DataTable items = this.setupItems(jsonObject, igstApplied);
                decimal val = 0;
                decimal.TryParse(jsonObject.Property("val").Value.ToString(), out val);
                string cpos = jsonObject.Property("pos").Value.ToString().ToLower().Trim();
                string nature = jsonObject.Property("nature").Value.ToString().ToLower().Trim();
                switch (nature) {
                    case "b2c":
                        nature = val <= 250000 ? "b2cs" : "b2cl";
                        break;
                    case "b2b":
                        nature = "b2b";
                        break;
                    case "b2ba":
                        nature = "b2b";
                        break;
                    case "expwp":
                        nature = "exp";
                        break;
                    case "expwop":
                        nature = "exp";
                        break;
                    case "sezwp":
                        nature = cpos == "99" ? "exp" : "b2b";
                        break;
                    case "sezwop":
                        nature = cpos == "99" ? "exp" : "b2b";
                        break;
                    case "sezwpa":
                        nature = cpos == "99" ? "exp" : "b2b";
                        break;
                    case "sezwopa":
                        nature = cpos == "99" ? "exp" : "b2b";
                        break;
                    case "de":
                        nature = "b2b";
                        break;
                    case "dea":
                        nature = "b2b";
                        break;
                    case "rcm":
                        nature = "b2b";
                        break;
                    case "imps":
                        nature = "imp";
                        break;
                    case "impg":
                        nature = "imp";
                        break;
                    case "impgsez":
                        nature = "imp";
                        break;
                    case "md":
                        nature = "md";
                        break;
                    default:
                        break;
                }
                cmd.Parameters.AddWithValue("@nature", nature);
                cmd.Parameters.AddWithValue("@docnature", jsonObject.Property("nature").Value.ToString().ToLower().Trim());
                // The header statement runs outside the transaction below, so it stays in effect
                // if the item replacement later fails.
                new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, cmd);
                // Invoices only: the nature procedure runs with action 1 and a NULL @year, for the
                // id that was just saved (a new id on insert).
                if (doctyp.ToUpper() == "I") {
                    cmd = new SqlCommand("usp_gst_updateInvoiceNature", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@action", 1);
                    cmd.Parameters.AddWithValue("@codeno", codeno);
                    cmd.Parameters.AddWithValue("@year", DBNull.Value);
                    cmd.Parameters.AddWithValue("@period", period);
                    cmd.Parameters.AddWithValue("@invoiceId", invid);
                    cmd.Parameters.AddWithValue("@supplytype", supplytype);
                    new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, cmd);
                }

                using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }))
                {
                    // The delete of the items and their bulk copy run in one transaction (cn, opened
                    // before it, joins it by hand), so a failed copy leaves the stored items as they were.
                    cn.EnlistTransaction(Transaction.Current);
                    // The delete and the bulk-copy target below come from the same choice. An
                    // invoice uses its period table, or the amendment item table when revised; a
                    // note uses the note item table, or its amendment table. The unbraced else
                    // lines pair with the nearest if, as written.
                    if (doctyp.ToUpper() == "I")
                        if (revised)
                            query = "Delete from dbo.tbl_gst_InvoiceItem_Amendment where [codeno]=@codeno and [invid]=@invid and [period]=@period;";
                        else
                            query = "Delete from dbo.tbl_gst_InvoiceItem_" + period.ToString().PadLeft(2, '0') + " where [codeno]=@codeno and [invid]=@invid;";
                    else
                        if (revised)
                        query = "Delete from dbo.tbl_gst_InvoiceDCNoteItem_Amendment where [codeno]=@codeno and [period]=@period and [noteid]=@invid;";
                    else
                        query = "Delete from dbo.tbl_gst_InvoiceDCNoteItem where [codeno]=@codeno and [period]=@period and [noteid]=@invid;";
                    cmd = new SqlCommand(query, cn);
                    cmd.Parameters.AddWithValue("@codeno", codeno);
                    cmd.Parameters.AddWithValue("@invid", invid);
                    cmd.Parameters.AddWithValue("@period", period);
                    new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, cmd);
                    string tableName = null;
                    if (doctyp.ToUpper() == "I") {
                        // Period 4, not revised, gives tbl_gst_InvoiceItem_04. When revised, the
                        // name is replaced with the single amendment item table.
                        tableName = "tbl_gst_InvoiceItem_" + period.ToString().PadLeft(2, '0');
                        if (revised)
                            tableName = "tbl_gst_InvoiceItem_Amendment";
                    } else {
                        tableName = "tbl_gst_InvoiceDCNoteItem";
                        if (revised)
                            tableName = "tbl_gst_InvoiceDCNoteItem_Amendment";
                    }
                    // Invoice items copy codeno, invId, the amounts (csamt into CessAmt) and
                    // itemtype. period is copied only into the amendment table, and supplytype,
                    // unit name and autoid are not copied.
                    if (doctyp.ToUpper() == "I") {
                        SqlBulkCopy copy = new SqlBulkCopy(cn);
                        copy.ColumnMappings.Add("codeno", "codeno");
                        copy.ColumnMappings.Add("invid", "invId");
                        copy.ColumnMappings.Add("hsn_sac", "hsn_sc");
                        copy.ColumnMappings.Add("desc", "desc");
                        copy.ColumnMappings.Add("unit", "ItemUnit");
                        copy.ColumnMappings.Add("txval", "txval");
                        copy.ColumnMappings.Add("irt", "irt");
                        copy.ColumnMappings.Add("iamt", "iamt");
                        copy.ColumnMappings.Add("crt", "crt");
                        copy.ColumnMappings.Add("camt", "camt");
                        copy.ColumnMappings.Add("srt", "srt");
                        copy.ColumnMappings.Add("samt", "samt");
                        copy.ColumnMappings.Add("csamt", "CessAmt");
                        copy.ColumnMappings.Add("type", "itemtype");
                        if (revised)
                            copy.ColumnMappings.Add("period", "period");
                        copy.DestinationTableName = tableName;
                        copy.WriteToServer(items);
                    } else {
                        // Note items also copy period and supply type. The item's txval goes to
                        // the column "val" and invid to noteid.
                        SqlBulkCopy copy = new SqlBulkCopy(cn) {
                            ColumnMappings = {
                                { "codeno", "codeno" },
                                { "period", "period" },
                                { "supplytype", "supply_Type" },
                                { "invid", "noteid" },
                                { "hsn_sac", "hsn_sc" },
                                { "desc", "desc" },
                                { "unit", "itemUnit" },
                                { "txval", "val" },
                                { "irt", "irt" },
                                { "iamt", "iamt" },
                                { "crt", "crt" },
                                { "camt", "camt" },
                                { "srt", "srt" },
                                { "samt", "samt" },
                                { "csamt", "csamt" },
                                { "type", "itemtype" }},
                            DestinationTableName = tableName
                        };
                        copy.WriteToServer(items);
                    }
                    // Commits the delete and the copy together; an exception before this line
                    // rolls both back when the scope is disposed.
                    scope.Complete();
                }
                // Only non-revised saves run this call, with the final id (the new id after an
                // insert). Invoices use action updateAmendment and notes use updateNoteAmendment.
                if (!revised) {
                    cmd = new SqlCommand("usp_ngst_documents", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    if (doctyp.ToUpper() == "I") {
                        cmd.Parameters.AddWithValue("@action", "updateAmendment");
                        cmd.Parameters.AddWithValue("@codeno", codeno);
                        cmd.Parameters.AddWithValue("@doc_id", invid);
                        cmd.Parameters.AddWithValue("@period", period);
                    } else {
                        cmd.Parameters.AddWithValue("@action", "updateNoteAmendment");
                        cmd.Parameters.AddWithValue("@codeno", codeno);
                        cmd.Parameters.AddWithValue("@doc_id", invid);
                        cmd.Parameters.AddWithValue("@period", period);
                    }
                    new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, year, cmd);
                }
                json = "{ \"status\":\"success\" }";
            } catch (Exception e) {
                // Any exception from the header, items or amendment steps ends here. Steps that
                // completed before it, outside the transaction, are not undone.
                json = "{ \"status\":\"failed\", \"data\":\"" + e.Message + "\" }";
            } finally {
                cn.Close();
            }
        }
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// Builds the item rows for bulk copy from the body's "items" array. codeno, invid, period and
    /// supplytype are column defaults copied from the fields at call time, so each new row carries
    /// them. Amount columns are strings and stay DBNull when missing or empty. Tax rates come from
    /// "rt", and a row is kept only when its taxable value parses to more than zero.
    /// </summary>
    private DataTable setupItems(JObject jsonObject, bool igstApplied) {
        DataTable tbl = new DataTable("items");
        // An auto-increment, unique int that numbers the rows; the voucher save copies it into the
        // autoid column.
        DataColumn autoid = new DataColumn("autoid", typeof(int));
        autoid.AutoIncrement = true;
        autoid.AutoIncrementSeed = 1;
        autoid.AutoIncrementStep = 1;
        autoid.Unique = true;
        tbl.Columns.Add(autoid);
        tbl.Columns.AddRange(new DataColumn[] {
            new DataColumn("codeno", typeof(string)), //static column
            new DataColumn("invid", typeof(int)), //static column
            new DataColumn("hsn_sac", typeof(string)),
            new DataColumn("desc", typeof(string)),
            new DataColumn("unitName", typeof(string)),
            new DataColumn("unit", typeof(string)),
            new DataColumn("txval", typeof(string)),
            new DataColumn("irt", typeof(string)),
            new DataColumn("iamt", typeof(string)),
            new DataColumn("crt", typeof(string)),
            new DataColumn("camt", typeof(string)),
            new DataColumn("srt", typeof(string)),
            new DataColumn("samt", typeof(string)),
            new DataColumn("csamt", typeof(string)),
            new DataColumn("type", typeof(string))}
        );
        tbl.Columns["codeno"].DefaultValue = this.codeno;
        tbl.Columns["invid"].DefaultValue = this.invid;
        tbl.Columns.Add("period", typeof(int));
        tbl.Columns["period"].DefaultValue = this.period;
        tbl.Columns.Add("supplytype", typeof(string));
        tbl.Columns["supplytype"].DefaultValue = this.supplytype;
        // "items" must be present and be an array; otherwise the cast or the loop throws and the
        // save reports failed.
        JArray items = (JArray)jsonObject["items"];
        foreach (JToken t in items) {
            DataRow r = tbl.NewRow();
            if (t["hsn_sac"] != null)
                r["hsn_sac"] = t["hsn_sac"].ToString();
            if (t["desc"] != null)
                r["desc"] = t["desc"].ToString();
            if (t["unitName"] != null)
                r["unitName"] = t["unitName"].ToString();
            if (t["unit"] != null)
                r["unit"] = t["unit"].ToString();
            if (t["txval"] != null && !string.IsNullOrEmpty(t["txval"].ToString()))
                r["txval"] = t["txval"].ToString();
            if (t["iamt"] != null && !string.IsNullOrEmpty(t["iamt"].ToString()))
                r["iamt"] = t["iamt"].ToString();
            if (t["camt"] != null && !string.IsNullOrEmpty(t["camt"].ToString()))
                r["camt"] = t["camt"].ToString();
            if (t["samt"] != null && !string.IsNullOrEmpty(t["samt"].ToString()))
                r["samt"] = t["samt"].ToString();
            if (t["csamt"] != null && !string.IsNullOrEmpty(t["csamt"].ToString()))
                r["csamt"] = t["csamt"].ToString();
            if (t["type"] != null)
                r["type"] = t["type"].ToString();
            // rt stays 0 when it is missing, empty or not a number. The rate columns then receive
            // 0, or 0 for both halves.
            decimal rt = 0;
            if (t["rt"] != null && !string.IsNullOrEmpty(t["rt"].ToString()))
                decimal.TryParse(t["rt"].ToString(), out rt);
            // With IGST, the full rate goes to irt. Otherwise the rate is split evenly: rt 18
            // gives crt 9 and srt 9, and rt 5 gives 2.5 each. The decimals are stored in string
            // columns.
            if (igstApplied)
                r["irt"] = rt;
            else
                r["crt"] = r["srt"] = (rt / 2);
            decimal _val = 0;
            // A row with no txval holds DBNull, which concatenates to "" and parses to 0. Rows
            // with txval "", "0", "-5" or "abc" are therefore dropped and never reach the
            // database.
            decimal.TryParse(r["txval"] + "", out _val);
            if (_val > 0)
                tbl.Rows.Add(r);
        }
        // Marks every row as unchanged; the DataTable overload of WriteToServer still copies all
        // of them.
        tbl.AcceptChanges();
        return tbl;
    }


    /// <summary>
    /// Reports whether an active amendment already exists in the target period for a given original
    /// document. It counts amendment rows whose status is not 'd' or 'ud' and returns the string
    /// "true" when the count is above zero.
    /// </summary>
    private void check_amendEligibility() {
        try {
            // Every backslash is doubled before parsing, so a backslash inside a string value is
            // read as a literal backslash instead of starting an escape. Replace changes the
            // shared post buffer itself.
            post = post.Replace(@"\", @"\\");
            JObject jsonObject = JsonConvert.DeserializeObject<JObject>(post.ToString());
            year = int.Parse(jsonObject.Property("year").Value.ToString());
            period = int.Parse(jsonObject.Property("period").Value.ToString());
            supplytype = jsonObject.Property("supplytype").Value.ToString();
            string doctype = jsonObject.Property("doctyp").Value.ToString();
            string docid = jsonObject.Property("invId").Value.ToString();
            string docyear = jsonObject.Property("invyear").Value.ToString();
            string docperiod = jsonObject.Property("invperiod").Value.ToString();
            int cnt = 0;
            string connectionString = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            using (SqlConnection cn = new SqlConnection(connectionString)) {
                cn.Open();
                string query = string.Empty;
                // Invoices are matched on the original invoice period, id and year. Notes use the
                // org_note_* columns. A NULL status counts as an empty string, so it passes the
                // filter.
                if (doctype.ToUpper() == "I")
                    query = "select count(*) from [dbo].[tbl_gst_Invoice_Amendment] where codeno=@codeno And period=@period And supply_type=@supplytype And orgInvoicePeriod=@docperiod And orgInvId=@docid And InvoiceOrgYr = @docyear And IsNull(inv_status, '') not in('d','ud');";
                else
                    query = "select count(*) from [dbo].[tbl_gst_InvoiceDCNote_Amendment] where codeno=@codeno And period=@period And supply_type=@supplytype And org_note_Period=@docperiod And org_noteId=@docid And org_note_Year=@docyear And IsNull(nt_status, '') not in('d','ud');";
                SqlCommand cm = new SqlCommand(query, cn);
                cm.CommandType = CommandType.Text;
                // A null code number is sent as SQL NULL, which equals no row, so the count is 0
                // and the reply is "false".
                cm.Parameters.AddWithValue("@codeno", (object)codeno ?? DBNull.Value);
                cm.Parameters.AddWithValue("@period", period);
                cm.Parameters.AddWithValue("@supplytype", supplytype);
                cm.Parameters.AddWithValue("@docperiod", docperiod);
                cm.Parameters.AddWithValue("@docid", docid);
                cm.Parameters.AddWithValue("@docyear", docyear);
                // Executes directly on the open connection. The scalar's string form is parsed,
                // and a failed parse leaves cnt at 0.
                var cnt1 = cm.ExecuteScalar();
                int.TryParse(cnt1 + "", out cnt);
            }
            // Count 2 gives data "true" and count 0 gives "false"; both are strings, not JSON
            // booleans.
            if (cnt > 0)
                json = "{\"status\":\"success\", \"data\":\"true\"}";
            else
                json = "{\"status\":\"success\", \"data\":\"false\"}";
        } catch (Exception e) {
            json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// Creates an amendment of an existing document through usp_ngst_documents with action
    /// createDocAmend. It returns the id the procedure gives back, together with the page the
    /// client should open.
    /// </summary>
    private void createDocAmendment() {
        // win_val is a caret-separated list. Index 0 is the document id, 1 the period amended
        // from, 2 the year amended from, and 5 the document type. For example, "15^4^9^x^y^C"
        // sends doc_id 15, from-period 4, from-year 9 and type "C".
        string base64 = nvp["win_val"];
        // These locals hide the period and year fields, which stay unset. They are parsed before
        // the try, so a missing or non-numeric value is not turned into a failed reply.
        int period = int.Parse(nvp["period"]), year = int.Parse(nvp["fin_year"]);
        this.supplytype = nvp["supplytype"];
        try {
            // A missing win_val, or fewer than six parts, throws inside the outer try and is
            // reported as status failed.
            string[] documentList = base64.Split('^');
            object doc_id = null;
            string connectionString = new Function().GetDatabaseString(GSTExtLib.DB.ID, year);
            using (SqlConnection cn = new SqlConnection(connectionString)) {
                cn.Open();
                try {
                    SqlCommand cmd = new SqlCommand("usp_ngst_documents", cn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@action", "createDocAmend"));
                    cmd.Parameters.Add(new SqlParameter("@codeNo", codeno));
                    cmd.Parameters.Add(new SqlParameter("@period", period));
                    cmd.Parameters.Add(new SqlParameter("@supplytype", supplytype));
                    cmd.Parameters.Add(new SqlParameter("@doc_id", int.Parse(documentList[0])));
                    cmd.Parameters.Add(new SqlParameter("@doc_typ", documentList[5]));
                    cmd.Parameters.Add(new SqlParameter("@amendFromPeriod", int.Parse(documentList[1])));
                    cmd.Parameters.Add(new SqlParameter("@amendFromYear", int.Parse(documentList[2])));

                    // The procedure's scalar result is taken as the new document's id and placed
                    // unquoted into the reply.
                    doc_id = new dataConnSQLGST().ExecuteScalar(GSTExtLib.DB.ID, year, cmd);
                } catch (Exception e) {
                    // Rethrows to the outer catch, which turns the exception into the failed
                    // reply; the connection is disposed by the using block.
                    throw e;
                }
                cn.Close();
            }
            // The client receives the page to open and the id and type of the amended document.
            json = "{ \"status\":\"success\", \"href\": \"Invoice.htm\", \"doc_id\":" + doc_id + ", \"doc_typ\": \"" + documentList[5] + "\" }";
        } catch (Exception e) {
            json = "{\"status\":\"failed\", \"data\":\"" + e.Message + "\"}";
        }
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// False makes ASP.NET create a fresh handler for each request, so the instance fields above
    /// are never shared between requests.
    /// </summary>
    public bool IsReusable {
        get {
            return false;
        }
    }
}
