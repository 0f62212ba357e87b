/*
 * Handles AJAX requests for a GST client's party master records: recipients, suppliers,
 * transporters, and e-portal entries for any other type. Page_Load branches on the "action"
 * request value. It sets the shared fields codeNo (from the request body when "api-version" is
 * sent, otherwise from the session) and finYear, then calls stored procedures or SQL against that
 * year's database. Most branches write a JSON envelope {status, data} and end the response, but
 * some return plain text, an RTF or Excel report, or a proxied image, and the mail paths store a
 * mail object in the session and redirect. The saveDtl branch checks GSTIN uniqueness with
 * populateUniqueGSTIN, inserts or updates the row, and refreshes linked invoice party fields, all
 * inside one transaction. getDaata reads the shared fields, so it works only after Page_Load has
 * set them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Specialized;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.SqlClient;
using GSTREFiling;
using Newtonsoft.Json;
using System.Net;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.Zip;
using System.Dynamic;
using GstHandler;
using GstReporting;
using GSTExtLib.Sql;



public partial class BrineVik_masterDtl_recsupDtlAjax : System.Web.UI.Page 
{
    /// <summary>
    /// Defaults to "1", which writes report text straight into the response. A request value other
    /// than "1" sends print output through the session and GetSummary output as a downloadable
    /// attachment instead.
    /// </summary>
    private string UtilInstal = "1";
    protected System.Web.Profile.DefaultProfile Profile { get { return (System.Web.Profile.DefaultProfile)Context.Profile; } }
    protected System.Web.HttpApplication ApplicationInstance { get { return this.Context.ApplicationInstance; } }
    string action;
    /// <summary>
    /// Client code that scopes every query. It stays null when neither the body nor the session
    /// supplies it, and several commands then pass an empty string in its place.
    /// </summary>
    string codeNo;
    /// <summary>
    /// Chooses the year's database through GetDatabaseString and stays 0 when the request carries
    /// no "year" value.
    /// </summary>
    int finYear;
    /// <summary>
    /// nvc is a mutable copy of all request parameters, which ReadParamsFromStream can extend.
    /// nvcQS holds only query-string values, and saveDtl reads its invoice fields from there
    /// because it parses the body separately.
    /// </summary>
    NameValueCollection nvc, nvcQS;
    /// <summary>
    /// Shared dataset that the branches and getDaata fill and serialize. Branches that call
    /// FillDataset replace it with a new dataset and rename it "data".
    /// </summary>
    System.Data.DataSet resultSet = new System.Data.DataSet("data");
    /// <summary>
    /// Text written back to the client. DelAddSummary checks that nothing has been put here yet on
    /// its path.
    /// </summary>
    string responseJSON;
    /// <summary>
    /// Loads the party grid for print. It runs the procedure with action 1, appends the port list
    /// as table "portDtl", and renames the first table "recsupDtl". Any exception makes it return
    /// null, which the print branch reports as "no record available".
    /// </summary>
    private DataSet getDaata()
    {
        string connStr = (new EvraNia.Function.Function()).GetDatabaseString(GSTExtLib.DB.ID, finYear);
        try
        {
            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("usp_gst_RecipientsDtl", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@action", 1));
                cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                cmd.Parameters.Add(new SqlParameter("@dtlType", nvc["dtlType"]));
                cmd.Parameters.Add(new SqlParameter("@sorter", nvc["sorter"]));
                // findCnt is added only when present, so the procedure's own default applies
                // otherwise.
                if (!string.IsNullOrEmpty(nvc["findCnt"])) { cmd.Parameters.Add(new SqlParameter("@findCnt", nvc["findCnt"])); }
                new dataConnSQLGST().Fill(cmd, resultSet);

                DataTable ports = new DataTable("portDtl");
                // Port rows are ordered by state, description and code, and reuse the same open
                // connection as the procedure call.
                string qry = "SELECT locationCode, locationDesc, [state] FROM tbl_gst_tmp_portDetail ORDER BY [State], LocationDesc, LocationCode";
                cmd = new SqlCommand(qry, conn);
                cmd.CommandType = CommandType.Text;
                new dataConnSQLGST().Fill(cmd, ports);
                resultSet.Tables.Add(ports);

                conn.Close();
            }
            // The rename happens after both fills, so Tables[0] is always the procedure's first
            // result set.
            resultSet.Tables[0].TableName = "recsupDtl";
        }
        catch (Exception ex) { resultSet = null; }
        return resultSet;
    }
    protected void Page_Load(object sender, EventArgs e)
    {

        // Clear drops anything the page pipeline may already have buffered, so each branch
        // controls the whole body.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        Response.Clear();
        nvc = new NameValueCollection(Request.Params);
        nvcQS = new NameValueCollection(Request.QueryString);

        // Response.End ends the request with a thread abort, so no branch runs without an action.
        if (string.IsNullOrEmpty(nvc["action"])) { Response.Write("Invalid use of url !"); Response.End(); }

        if (!string.IsNullOrEmpty(nvc["api-version"]))
        {
            // API callers send their parameters in the body. That is why codeno is read only after
            // the body is merged into nvc.
            GstComFun.ReadParamsFromStream(Request.InputStream, ref nvc);
            codeNo = nvc["codeno"];
        }
        else if (!string.IsNullOrEmpty(Convert.ToString(Session["GstCodeNo"]))) { codeNo = Session["GstCodeNo"].ToString(); }

        // A non-numeric year makes int.Parse throw before any branch runs. With no year at all,
        // finYear stays 0.
        if (!string.IsNullOrEmpty(nvc["year"])) { finYear = int.Parse(nvc["year"]); }
        string connStr = (new EvraNia.Function.Function()).GetDatabaseString(GSTExtLib.DB.ID, finYear);

        if (nvc["action"] == "print")
        {
            string respval = "";
            GstPrintReport rptsup = new GstPrintReport();
            DataSet supply_set = this.getDaata();
            // The company name comes from the first tblgst row's M_Pname and stays empty when that
            // table has no rows.
            DataSet gstHeader = new GstFun().GetPinfoData(codeNo, finYear);
            string companyname = "";
            if (gstHeader.Tables["tblgst"].Rows.Count > 0) { companyname = gstHeader.Tables["tblgst"].Rows[0]["M_Pname"].ToString(); }
            if (supply_set != null)
            {
                if (supply_set.Tables[0].Rows.Count > 0)
                {
                    respval = "";
                    string monyear = "";
                    if (!string.IsNullOrEmpty(nvc["ffyear"])) { monyear = nvc["ffyear"].ToString(); }
                    // The RTF template is clt.rtf in the WordReport folder beside this page. The
                    // print routine fills it from the grid data, the company name, the ffyear text
                    // and dtlType.
                    respval = rptsup.print_RecipientsDetails("" + Server.MapPath(".\\WordReport") + "\\clt.rtf", supply_set
                                            , companyname
                                            , monyear
                                            , nvc["dtlType"].ToString()
                                         );
                }
                else { respval = ("E01 There is no record available to print"); }
            }
            else { respval = ("E01 There is no record available to print"); }

            if (nvc["UtilInstal"] != null) { UtilInstal = nvc["UtilInstal"].ToString(); }
            // With UtilInstal "1" the RTF text is written as the body. Otherwise it is also kept
            // in the session under sFilename and sRtfVal before being written.
            if (UtilInstal == "1") { Response.Write(respval); Response.End(); return; }
            Session["sFilename"] = "clt.rtf";
            Session["sRtfVal"] = respval;
            Response.Clear();
            Response.Write(respval);
            Response.End();
        }
        else if (nvc["action"] == "saveDtl")
        {
            string dtlType = nvc["dtlType"];
            // Maps the type to its table: "R" to recipients, "S" to suppliers, "T" to
            // transporters, and any other value (for example "eCom") to tbl_gst_EPortalDtl.
            string tbl = ((dtlType == "R") ? "tbl_gst_RecipientsDtl" : ((dtlType == "S") ? "tbl_gst_SuppliersDtl" : ((dtlType == "T") ? "tbl_gst_TransporterDtl" : "tbl_gst_EPortalDtl")));
            string requestStream = string.Empty;
            using (System.IO.StreamReader reader = new System.IO.StreamReader(Request.InputStream))
            {
                requestStream = reader.ReadToEnd();
            }
            // The body is a URL-encoded form whose keys are column names and whose values are the
            // new field values.
            NameValueCollection nvf = System.Web.HttpUtility.ParseQueryString(requestStream);
            string setStmt = string.Empty;

            Dictionary<string, object> sqlParams = new Dictionary<string, object>();
            // Builds the SET list and its parameters from the posted keys. For example, with
            // dtlType "R", the body "autoid=0&Name=Abc&City=&merchantid=9" yields ", Name = @Name,
            // City = @City", with City set to DBNull and merchantid dropped.
            foreach (string k in nvf.AllKeys)
            {
                if (k == null) continue;
                // autoid selects the row and is never written as a column.
                if (k == "autoid") continue;
                // Only keys made of letters, digits and underscores are kept, because each key is
                // spliced into the SQL text as a column name.
                if (!System.Text.RegularExpressions.Regex.IsMatch(k, "^[A-Za-z0-9_]+$")) continue;
                // merchantid is kept only for eCom and transporterid only for "T". eCom also drops
                // sez, partytype and legalname.
                if (dtlType != "eCom" && k.ToLower() == "merchantid") continue;
                if (dtlType == "eCom" && (k.ToLower() == "sez" || k.ToLower() == "partytype" || k.ToLower() == "legalname")) continue;
                if (dtlType != "T" && k.ToLower() == "transporterid") continue;

                // Blank or whitespace-only values are stored as NULL instead of empty strings.
                if (nvf[k].Trim() == string.Empty) { sqlParams.Add("@" + k, DBNull.Value); }
                else { sqlParams.Add("@" + k, nvf[k]); }
                setStmt += ", " + k + " = @" + k;
            }
            // Substring(1) drops the leading comma. This needs at least one accepted key, because
            // an empty list makes Substring throw before the try block.
            setStmt = setStmt.Substring(1).Trim();

            int id = 0;
            // A missing or non-numeric autoid leaves id at 0, which means insert.
            int.TryParse(nvf["autoid"], out id);

            // Declared outside the try block so the catch block can roll back.
            SqlTransaction sqlTransaction = null;
            try
            {
                using (SqlConnection sqlCon = new System.Data.SqlClient.SqlConnection(connStr))
                {
                    sqlCon.Open();
                    sqlTransaction = sqlCon.BeginTransaction();
                    SqlCommand cmd = null;
                    // The body must include gstin_uid, otherwise Trim throws and the request
                    // fails. A duplicate GSTIN throws here, before anything is written, and the
                    // catch block rolls the transaction back.
                    if (!string.IsNullOrEmpty(nvf["gstin_uid"].Trim())) populateUniqueGSTIN(sqlCon, sqlTransaction, dtlType, tbl, nvf["gstin_uid"].Trim(), nvf["partytype"], (id == 0 ? null : id.ToString()));


                    bool isInsert = false;
                    // An insert first adds a placeholder row holding only codeno and source 'M'.
                    // It then takes MAX(AutoId) for this codeno as the new id, and the following
                    // UPDATE fills in the posted columns.
                    if (id == 0)
                    {
                        string qry = "INSERT INTO " + tbl + "([codeno], [source]) VALUES(@rowCodeNo, 'M');";
                        qry += "SELECT MAX(AutoId) FROM " + tbl + " WHERE codeno = @rowCodeNo;";

                        cmd = new SqlCommand(qry, sqlCon, sqlTransaction);
                        cmd.Parameters.Add(new SqlParameter("@rowCodeNo", codeNo ?? string.Empty));
                        object oID = cmd.ExecuteScalar();

                        int.TryParse(oID + string.Empty, out id);
                        isInsert = true;
                    }

                    string qry1 = "UPDATE " + tbl + " SET " + setStmt;
                    // updateDate is stamped only when an existing row is edited.
                    if (!isInsert) qry1 += ", [updateDate]=GetDate()";

                    // id is an int, so appending it to the text keeps the WHERE clause numeric.
                    qry1 = qry1 + " WHERE codeno = @rowCodeNo AND autoid = " + id;
                    cmd = new SqlCommand(qry1, sqlCon, sqlTransaction);
                    foreach (string k in sqlParams.Keys)
                    {
                        SqlParameter param = new SqlParameter(k, sqlParams[k]);
                        cmd.Parameters.Add(param);
                    }
                    cmd.Parameters.Add(new SqlParameter("@rowCodeNo", codeNo ?? string.Empty));

                    cmd.ExecuteNonQuery();

                    /* Update party code in bill, so in re-generate bill old details not dispalying ---- start */
                    string supplyType = "", vchAmendmentWin = "";
                    int invId = 0, period = 0;
                    {
                        // vchId, period, supply_type and vchAmendmentWin come from the query
                        // string because the body holds only column values.
                        int.TryParse(nvcQS["vchId"], out invId);
                        int.TryParse(nvcQS["period"], out period);

                        supplyType = nvcQS["supply_type"];
                        vchAmendmentWin = nvcQS["vchAmendmentWin"];

                        // The invoice refresh runs only when both vchId and period parse to
                        // positive numbers.
                        if (invId > 0 && period > 0)
                        {
                            // supply_type "in" reads the party from suppliers. Any other value
                            // reads it from recipients, whatever table was just saved.
                            var tb = (supplyType == "in" ? "[dbo].[tbl_gst_suppliersdtl]" : "[dbo].[tbl_gst_RecipientsDtl]");
                            if (vchAmendmentWin == "Y")
                            {
                                // For amendments, one shared amendment table is filtered by
                                // period. GSTIN, name and state/pos codes are copied from the
                                // party row into the invoice row whose cautoid is the saved id.
                                qry1 = "update c set c.[ctin] = d.[GSTIN_UID], c.[cname] = d.[Name], c.[state_cd] = [dbo].fun_gst_GetStateNumCodeByChar(d.[state]), c.[pos] = [dbo].fun_gst_GetStateNumCodeByChar(d.[pos]) " +
                                    "from [dbo].[tbl_gst_Invoice_Amendment] c join " + tb + " d on d.[codeno] = c.[codeno] and d.[autoid] = c.[cautoid] " +
                                    "where c.[codeno] = @codeno and c.[period] = " + period + " and c.[cautoid] = @autoid and c.[invid] = @invid and c.[supply_type]=@supply_type";
                            }
                            else
                            {
                                // Regular invoices live in a table per period, named with two
                                // digits: period 4 gives tbl_gst_invoice_04 and period 12 gives
                                // tbl_gst_invoice_12.
                                qry1 = "update c set c.[ctin] = d.[GSTIN_UID], c.[cname] = d.[Name], c.[state_cd] = [dbo].fun_gst_GetStateNumCodeByChar(d.[state]), c.[pos] = [dbo].fun_gst_GetStateNumCodeByChar(d.[pos]) " +
                                    "from [dbo].[tbl_gst_invoice_" + period.ToString().PadLeft(2, '0') + "] c join " + tb + " d on d.[codeno] = c.[codeno] and d.[autoid] = c.[cautoid] " +
                                    "where c.[codeno] = @codeno and c.[cautoid] = @autoid and c.[invid] = @invid and c.[supply_type]=@supply_type";

                            }
                            cmd = new SqlCommand(qry1, sqlCon, sqlTransaction);
                            cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                            cmd.Parameters.Add(new SqlParameter("@autoid", id));
                            cmd.Parameters.Add(new SqlParameter("@invid", invId));
                            cmd.Parameters.Add(new SqlParameter("@supply_type", supplyType ?? string.Empty));
                            cmd.ExecuteNonQuery();
                        }
                    }
                    /* Update party code in bill, so in re-generate bill old details not dispalying ---- end */


                    string query = string.Empty;
                    // Re-reads the saved row so the client receives the stored values. Recipients
                    // and suppliers take the state name from State, while the other types derive
                    // it from POS.
                    if (dtlType == "R" || dtlType == "S")
                    {
                        query = "SELECT AutoId, GSTIN_UID, Name, Case When IsNull(State, '') = '' Then '' Else dbo.fun_gst_GetStateNameByCodeChar(State) End State, case when isnull([pos],'') <> '' and isnumeric([pos]) = 0 then dbo.fun_gst_GetStateNumCodeByChar([pos]) else [pos] end [pos]," +
                          "dbo.fun_gst_GetStateNumCodeByChar([state]) [state_cd], dbo.fun_gst_GetStateNumCodeByChar(pos) [pos_cd]," +
                          "City, ContactPerson, MobileNumber, EMailId, PartyType, RegDate = CASE WHEN ApplyFrom IS NULL THEN NULL ELSE CONVERT(VARCHAR(10), ApplyFrom, 103) END, PAN, [source], [updatedate] " +
                          "From " + tbl + " Where CodeNo=@rowCodeNo and AutoId=" + id;
                    }
                    else if (dtlType == "T")
                    {
                        query = "SELECT AutoId, GSTIN_UID,TransporterId, Name, Case When IsNull(POS, '') = '' Then '' Else dbo.fun_gst_GetStateNameByCodeChar(POS) End State, case when isnull([pos],'') <> '' and isnumeric([pos]) = 0 then dbo.fun_gst_GetStateNumCodeByChar([pos]) else [pos] end [pos]," +
                              "dbo.fun_gst_GetStateNumCodeByChar([state]) [state_cd], dbo.fun_gst_GetStateNumCodeByChar(pos) [pos_cd]," +
                              "City, ContactPerson, MobileNumber, EMailId, PartyType, RegDate = CASE WHEN ApplyFrom IS NULL THEN NULL ELSE CONVERT(VARCHAR(10), ApplyFrom, 103) END, PAN, [source], [updatedate] " +
                              "From " + tbl + " Where CodeNo=@rowCodeNo and AutoId=" + id;
                    }
                    else
                    {
                        // E-portal rows have no PartyType or state_cd/pos_cd columns, and RegDate
                        // is always NULL for them.
                        query = "SELECT AutoId, GSTIN_UID, Name, Case When IsNull(POS, '') = '' Then '' Else dbo.fun_gst_GetStateNameByCodeChar(POS) End State, case when isnull([pos],'') <> '' and isnumeric([pos]) = 0 then dbo.fun_gst_GetStateNumCodeByChar([pos]) else [pos] end [pos],City, ContactPerson, MobileNumber, EMailId," +
                              " RegDate=NULL, PAN, [source], [updatedate] From " + tbl + " Where CodeNo=@rowCodeNo and AutoId=" + id;
                    }
                    cmd = new SqlCommand(query, sqlCon, sqlTransaction);
                    cmd.Parameters.Add(new SqlParameter("@rowCodeNo", codeNo ?? string.Empty));

                    SqlDataAdapter sqlDa = new SqlDataAdapter(cmd);
                    // The adapter runs on the open connection inside the same transaction, so it
                    // sees the uncommitted insert and update.
                    sqlDa.Fill(resultSet);

                    // Commit happens only after the uniqueness check, the write, the invoice
                    // refresh and the re-read have all succeeded.
                    sqlTransaction.Commit(); sqlCon.Close();
                }

                resultSet.Tables[0].TableName = "recsupDtl";
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Formatting.None;
                // Including nulls keeps every column present in the JSON, so the client receives
                // each field even when it is empty.
                settings.NullValueHandling = NullValueHandling.Include;
                responseJSON = JsonConvert.SerializeObject(resultSet, settings);
                responseJSON = "{ \"status\":\"success\", \"data\": " + responseJSON + " }";
            }
            catch (Exception ec) 
            {
                // Rollback is wrapped in its own try so a failed rollback does not hide the
                // original error message.
                try { if (sqlTransaction != null) sqlTransaction.Rollback(); } catch {}
                responseJSON = "{\"status\":\"failed\", \"data\":\"" + ec.Message + "\"}"; 
            }

            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }
        else if (nvc["action"] == "getGrdDtl")
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(connStr))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("usp_gst_RecipientsDtl", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    int ac = 1;
                    // VDelete "true" switches the procedure to action 5. Any other value keeps
                    // action 1, the normal grid list.
                    if (!string.IsNullOrEmpty(nvc["VDelete"]) && nvc["VDelete"].ToString() == "true") { ac = 5; }

                    cmd.Parameters.Add(new SqlParameter("@action", ac));
                    cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@dtlType", nvc["dtlType"]));
                    cmd.Parameters.Add(new SqlParameter("@sorter", nvc["sorter"]));
                    if (!string.IsNullOrEmpty(nvc["findCnt"])) { cmd.Parameters.Add(new SqlParameter("@findCnt", nvc["findCnt"])); }
                    // A report selection adds ReportFlag 1 together with the year and the
                    // selection text.
                    if (!string.IsNullOrEmpty(nvc["soptsel"]))
                    { cmd.Parameters.Add(new SqlParameter("@ReportFlag", 1)); cmd.Parameters.Add(new SqlParameter("@year", finYear.ToString())); cmd.Parameters.Add(new SqlParameter("@soptsel", nvc["soptsel"].ToString())); }
                    if (!string.IsNullOrEmpty(nvc["nextYear"])) { cmd.Parameters.Add(new SqlParameter("@nextYear", nvc["nextYear"])); }
                    new dataConnSQLGST().Fill(cmd, resultSet);
                    conn.Close();
                }

                resultSet.Tables[0].TableName = "recsupDtl";
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;
                responseJSON = JsonConvert.SerializeObject(resultSet, settings);
                responseJSON = "{ \"status\":\"success\", \"data\": " + responseJSON + " }";
            }
            catch (Exception ec) { responseJSON = "{\"status\":\"failed\", \"data\":\"" + ec.Message + "\"}"; }

            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }
        else if (nvc["action"] == "getPersonDtl")
        {
            try
            {
                // FillDataset pairs the "~"-separated parameter names with the value array by
                // position. Action 2 loads one party by autoId.
                resultSet = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, finYear).FillDataset(
                        "usp_gst_RecipientsDtl",
                        "@action~@codeNo~@dtlType~@autoId",
                        new object[] { 2, codeNo, nvc["dtlType"], nvc["autoId"] });
                
                resultSet.DataSetName = "data";
                resultSet.Tables[0].TableName = "recsupDtl";
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;
                responseJSON = JsonConvert.SerializeObject(resultSet, settings);
                // When a second table is returned, its first row's GSTIN is lifted to the top of
                // the envelope. An empty second table throws and yields the failed status.
                if (resultSet.Tables.Count >= 2) { responseJSON = "{ \"status\":\"success\",\"GSTIN\":\"" + resultSet.Tables[1].Rows[0]["GSTIN"].ToString() + "\", \"data\": " + responseJSON + " }"; }
                else { responseJSON = "{ \"status\":\"success\", \"data\": " + responseJSON + " }"; }
            }
            catch (Exception ec) { responseJSON = "{\"status\":\"failed\", \"data\":\"" + ec.Message + "\"}"; }

            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }
        else if (nvc["action"] == "delPersonDtl")
        {
            try
            {
                // Action 3 deletes the single party given by autoId.
                new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, finYear).ExecNonQry(
                        "usp_gst_RecipientsDtl",
                        "@action~@codeNo~@dtlType~@autoId",
                        new object[] { 3, codeNo, nvc["dtlType"], nvc["autoId"] });

                responseJSON = "{ \"status\":\"success\", \"data\":\"done\" }";
            }
            catch (Exception ec) { responseJSON = "{\"status\":\"failed\", \"data\":\"" + ec.Message + "\"}"; }

            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }
        else if (nvc["action"] == "delPersonDtlBulk")
        {
            String jsonString;
            using (Stream stm = Request.InputStream)
            {
                var stmReader = new StreamReader(stm);
                jsonString = stmReader.ReadToEnd();
            }
            // The body is JSON shaped like {"data":[{"autoId":…},…]}. Each autoId becomes one row
            // of id and codeNo. A non-numeric id fails the int column conversion here, outside the
            // try block.
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(jsonString);
            JArray dataArr = (JArray)jsonObj.GetValue("data");
            System.Data.DataTable tbl = new DataTable();
            tbl.Columns.Add("id", typeof(int));
            tbl.Columns.Add("codeno", typeof(string));
            foreach (JToken dataval in dataArr.Children())
            {
                string did = dataval["autoId"].ToString();
                DataRow dr = tbl.NewRow();
                dr["id"] = did;
                dr["codeno"] = codeNo;
                tbl.Rows.Add(dr);
            }
            tbl.AcceptChanges();

            #region
            try
            {
                string qry = string.Empty;
                SqlManager sqlMgr = new SqlManager(finYear);
                // tempdb.dbo.tblIds is one table shared by all clients. It is created if missing,
                // and only this codeno's old rows are cleared before the new ids are copied in.
                qry += "IF OBJECT_ID('tempdb.dbo.tblIds') IS NULL BEGIN CREATE TABLE tempdb.dbo.tblIds(id int, codeno varchar(10)) END;";
                qry += "IF EXISTS(SELECT * FROM tempdb.dbo.tblIds WHERE codeno = @codeno) BEGIN DELETE FROM tempdb.dbo.tblIds WHERE codeno = @codeno END;";
                sqlMgr.ExecuteNonQuery(qry, CommandType.Text, "@codeno", codeNo ?? string.Empty);

                Dictionary<string, string> column_mapping = new Dictionary<string, string>();
                column_mapping.Add("id", "id");
                column_mapping.Add("codeno", "codeno");
                sqlMgr.BulkCopy(column_mapping, "tempdb.dbo.tblIds", tbl);

                // Action 4 runs only after this codeno's ids have been staged in
                // tempdb.dbo.tblIds.
                new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, finYear).ExecNonQry(
                    "usp_gst_RecipientsDtl",
                    "@action~@codeNo~@dtlType",
                    new object[] { 4, codeNo, nvc["dtlType"] });

                // On success the original request body is echoed back as the response.
                responseJSON = jsonString;
            }
            catch (Exception ex) { responseJSON = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}"; }
            #endregion

            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }
        else if (nvc["action"] == "prefill")
        {
            String p_action;
            string p_gstin = nvc["GSTIN"];

            p_action = nvc["subaction"];
            // Both settings are process-wide ServicePointManager values. They turn off the
            // 100-continue handshake and require TLS 1.2 for outgoing requests.
            ServicePointManager.Expect100Continue = false;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            HttpWebRequest myHttpWebRequest = null;
            HttpWebResponse myHttpWebResponse = null;
            CookieContainer myCookieContainer = null;
            string actionmsg = string.Empty;


            if (p_action == "step1")
            {
                // Loading the search page first stores the site's cookies in the container, which
                // the captcha request then sends along.
                myCookieContainer = new CookieContainer();
                myHttpWebRequest = (HttpWebRequest)WebRequest.Create("https://services.gst.gov.in/services/searchtp");


                myHttpWebRequest.Method = "GET";

                myHttpWebRequest.UserAgent = "Mozilla/5.0 (Windows NT 6.1; Win64; x64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/59.0.3071.115 Safari/537.36";
                myHttpWebRequest.KeepAlive = false;
                myHttpWebRequest.Headers.Add("Cache-Control", "max-age=0");
                myHttpWebRequest.CookieContainer = myCookieContainer;
                myHttpWebRequest.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,image/webp,image/apng,*/*;q=0.8";

                myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();
                using (Stream responseStream = myHttpWebResponse.GetResponseStream())
                {
                    StreamReader responseStreamStreamReader = new StreamReader(responseStream);
                    responseStreamStreamReader.ReadToEnd();
                }

                // A random rnd value makes each captcha URL unique so no cached image is returned.
                myHttpWebRequest = (HttpWebRequest)WebRequest.Create("https://services.gst.gov.in/services/captcha?rnd=" + new Random().NextDouble());
                myHttpWebRequest.Referer = "https://services.gst.gov.in/services/searchtp";
                myHttpWebRequest.Method = "GET";
                myHttpWebRequest.CookieContainer = myCookieContainer;
                myHttpWebRequest.UserAgent = "Mozilla/5.0 (Windows NT 6.1; Win64; x64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/59.0.3071.115 Safari/537.36";

                myHttpWebRequest.KeepAlive = true;
                myHttpWebRequest.Accept = "image/webp,image/apng,image/*,*/*;q=0.8";
                byte[] retBytes = new byte[] { };
                myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();
                using (Stream responseStream = myHttpWebResponse.GetResponseStream())
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        int read = 0;
                        // The image is copied byte by byte into memory until the stream reports
                        // -1, then sent to the browser as binary.
                        while ((read = responseStream.ReadByte()) != -1)
                            ms.WriteByte((byte)read);
                        ms.Position = 0;
                        retBytes = ms.ToArray();
                    }                    
                }
                Response.Clear();
                Response.ContentType = "image/x-icon";
                Response.AddHeader("content-disposition", "inline;filename=capcha.jpg");
                Response.Flush();
                Response.BinaryWrite(retBytes);
                Response.End();
            }
        }

        else if (nvc["action"] == "selectpartyinvoice")
        {
            // Any earlier selection is removed so the session holds only the names from this
            // request.
            if (Session["tblpartyreport"] != null) { Session.Remove("tblpartyreport"); }
            String jsonString;
            using (Stream stm = Request.InputStream)
            {
                var stmReader = new StreamReader(stm);
                jsonString = stmReader.ReadToEnd();
            }
            JObject jsonObj = (JObject)JsonConvert.DeserializeObject(jsonString);
            JArray dataArr = (JArray)jsonObj.GetValue("data");
            System.Data.DataTable tbl = new DataTable();
            tbl.Columns.Add("codeno", typeof(string));
            /*CR18 start*/
            String soptsel = "";
            if (nvc["soptsel"] != null) soptsel = nvc["soptsel"].ToString();
            /*CR18 end*/
            tbl.Columns.Add("cname", typeof(string));
            String variabl1 = "";
            // Each element's "name" becomes one row paired with codeNo. The table is then kept in
            // the session under tblpartyreport.
            foreach (JToken dataval in dataArr.Children())
            {
                variabl1 = dataval["name"].ToString();
                DataRow dr = tbl.NewRow();
                dr["codeno"] = codeNo;
                dr["cname"] = variabl1;

                tbl.Rows.Add(dr);
            }
            tbl.AcceptChanges();
            Session.Add("tblpartyreport", tbl);

            responseJSON = "{ \"status\":\"success\"}";


            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }

        else if (nvc["action"] == "getDupli_GSTIN")
        {
            try
            {
                // Convert.ToInt32 turns a missing period into 0 and throws on non-numeric text,
                // which yields the failed status.
                resultSet = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, finYear).FillDataset(
                        "usp_gst_dupligstin_manage",
                        "@action~@codeNo~@dtlType~@period",
                        new object[] { "getdupli_gstin", codeNo, nvc["dtlType"], Convert.ToInt32(nvc["period"]) });

                resultSet.DataSetName = "data";
                resultSet.Tables[0].TableName = "recsupDuplicate";
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Formatting.None;
                settings.NullValueHandling = NullValueHandling.Include;
                responseJSON = JsonConvert.SerializeObject(resultSet, settings);
                responseJSON = "{ \"status\":\"success\", \"data\": " + responseJSON + " }";
            }
            catch (Exception ec) { responseJSON = "{\"status\":\"failed\", \"data\":\"" + ec.Message + "\"}"; }

            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }   

        else if (nvc["action"] == "del_UnSelected_Gstin")
        {
            string dltAuto = nvc["autoids"];
            string dltgstns = nvc["gstins"];
            try
            {
                // autoids and gstins are passed through unchanged as single strings to the
                // "deldupli_gstin" action.
                new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, finYear).ExecNonQry(
                        "usp_gst_dupligstin_manage",
                        "@action~@codeNo~@dtlType~@period~@AutoId~@gstin",
                        new object[] { "deldupli_gstin", codeNo, nvc["dtlType"], Convert.ToInt32(nvc["period"]), dltAuto, dltgstns });

                responseJSON = "{\"status\":\"success\"}";
            }
            catch (Exception ex) { responseJSON = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}"; }

            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }

        else if (nvc["action"] == "checkDupli_GSTIN")
        {
            int chkno = 0;
            try
            {
                resultSet = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, finYear).FillDataset(
                        "usp_gst_dupligstin_manage",
                        "@action~@codeNo~@dtlType",
                        new object[] { "check_dupli_gstin", codeNo, nvc["dtlType"] });

                resultSet.DataSetName = "data";

                // chkno is the first cell of the first table and stays 0 when nothing is returned.
                // An empty first table throws and yields the failed status.
                if (resultSet.Tables.Count > 0)
                    chkno = Convert.ToInt32(resultSet.Tables[0].Rows[0][0]);

                responseJSON = "{ \"status\":\"success\", \"data\": " + chkno + " }";

            } catch (Exception ex) { responseJSON = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}"; }

            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }


        #region Addsummary cr_29
        // This block sits outside the else-if chain. Earlier branches end the response, so it runs
        // only for this action.
        if (nvc["action"] == "DelAddSummary")
        {


            string typeofdoc = nvc["dtlType"].ToString();
            int pfrom = Convert.ToInt32(nvc["PFrom"].ToString());
            int pto = Convert.ToInt32(nvc["PTo"].ToString());
            int Startrow = Convert.ToInt32(nvc["Startrow"].ToString());
            Stream req = Request.InputStream;
            StreamReader sr = new StreamReader(req);
            string stringValue = sr.ReadToEnd();
            sr.Close();

            // The body is Base64 of UTF-8 JSON in which "##" stands for a double quote. For
            // example, the decoded {##t##:[]} becomes {"t":[]} before it is parsed into a DataSet.
            stringValue = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(stringValue));
            stringValue = stringValue.Replace("##", "\"");
            DataSet dsValues = Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(stringValue);

            string connStr1 = (new EvraNia.Function.Function()).GetDatabaseString(GSTExtLib.DB.ID, finYear);

            // Clears this client's earlier temporary summary rows before the new ones are copied
            // in.
            new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, finYear).ExecNonQry("usp_gst_GetRespSupSummary", "@Qrtyp~@codeno", new object[] { "Deletetempdata", codeNo });

            // responseJSON has not been set on this path, so this block runs and ends with
            // "Success".
            if (responseJSON == "" || responseJSON == null)
            {
                if (dsValues.Tables[0].Rows.Count > 0)
                {
                    // codeno is added as a constant expression column so every row carries the
                    // client code. For example, codeNo A1 gives the expression 'A1'.
                    dsValues.Tables[0].Columns.AddRange(new DataColumn[] { new DataColumn("codeno") });
                    dsValues.Tables[0].AcceptChanges();
                    dsValues.Tables[0].Columns["codeno"].Expression = "'" + codeNo.ToString() + "'";
                    dsValues.Tables[0].AcceptChanges();

                    // Only codeno, ctin and cname are mapped, so any other posted columns are not
                    // copied. The copy may run up to 1000 seconds.
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(connStr1))
                    {
                        bulkCopy.ColumnMappings.Add("codeno", "codeno");
                        bulkCopy.ColumnMappings.Add("ctin", "ctin");
                        bulkCopy.ColumnMappings.Add("cname", "cname");
 
                        bulkCopy.DestinationTableName = "tempdb.dbo.tblRecSupSumm";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dsValues.Tables[0]);
                        bulkCopy.Close();
                    }
                }


                responseJSON = "Success";
            }

            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
            return;

        }
        #endregion Addsummary cr_29


        // Read again here so GetSummary sees the request's UtilInstal value.
        if (nvc["UtilInstal"] != null) { UtilInstal = nvc["UtilInstal"].ToString(); }


        #region get all date for current and previous year according to the cutoffdate cr_13
        if (nvc["action"] == "GetSummary")
        {
            string typeofdoc = nvc["dtlType"].ToString();
            string flag = nvc["ft"].ToString();
            int pfrom = Convert.ToInt32(nvc["PFrom"].ToString());
            int pto = Convert.ToInt32(nvc["PTo"].ToString());
            int Startrow = Convert.ToInt32(nvc["Startrow"].ToString());
            string connStr1 = (new EvraNia.Function.Function()).GetDatabaseString(GSTExtLib.DB.ID, finYear);
            DataSet ds = new DataSet();
            // GetDataNew returns the report rows first and a second table whose first row holds
            // Dfrom and Dto.
            ds = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, finYear).FillDataset(
                "usp_gst_GetRespSupSummary",
                "@Qrtyp~@codeno~@ft~@dtlType~@PForm~@PTo~@Year~@StartRow",
                new object[] { "GetDataNew", codeNo, flag, typeofdoc, pfrom, pto, finYear, Startrow });
            if (ds.Tables[0].Rows.Count > 0)
            {
                ds.Tables[0].TableName = "report";
                ds.Tables[1].TableName = "countrow";
                // "R" labels the report Recipients, and every other type Suppliers.
                string sheetname = typeofdoc.ToString() == "R" ? "Recipients" : "Suppliers";



                string mailMsg = "Ledger details of " + sheetname + " Form "
               + ds.Tables[1].Rows[0]["Dfrom"].ToString() + " to " + ds.Tables[1].Rows[0]["Dto"].ToString(); ;

                #region mail_RTF update
                string mailAppUrl = "~/BrineVik/masterDtl/recsupSummary.htm?Mail=";
                // The mail return URL carries "year=…&dtlType=…&PFrom=…&PTo=…" as Base64 so the
                // summary page can rebuild the same report.
                string MailUrRteport = mailAppUrl + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("year=" + finYear.ToString()
                                                                                                               + "&dtlType=" + typeofdoc
                                                                                                               + "&PFrom=" + nvc["PFrom"].ToString()
                                                                                                               + "&PTo=" + nvc["PTo"].ToString()
                                                                                                             ));
                // isrtf "1" builds RTF. tmptype "1" or missing uses PrintRTF, and any other
                // tmptype uses PrintRTF2.
                if (nvc["isrtf"] == "1")
                {
                    RTFDoc.RTF rtfdoc = new RTFDoc.RTF();
                    string reporttype = "1";
                    if (nvc["tmptype"] != null)
                    {
                        reporttype = nvc["tmptype"].ToString();
                    }

                    if (reporttype == "1")
                    { new GstReporting.ClsRecSumSummary(ds, finYear, flag).PrintRTF(rtfdoc, Convert.ToInt32(nvc["PFrom"].ToString()), Convert.ToInt32(nvc["PTo"].ToString()), sheetname); }
                    else { new GstReporting.ClsRecSumSummary(ds, finYear, flag).PrintRTF2(rtfdoc, Convert.ToInt32(nvc["PFrom"].ToString()), Convert.ToInt32(nvc["PTo"].ToString()), sheetname); }

                    byte VType = Convert.ToByte(0);
                    byte Vprint = Convert.ToByte(0);
                    bool VCount = false;
                    bool VfirstPage = true;
                    // closeRTFWeb returns the finished RTF text, which becomes the response body
                    // or the mail attachment.
                    responseJSON = rtfdoc.closeRTFWeb(ref VType, ref Vprint, ref VCount, ref VfirstPage);

                    if (nvc["isMail"] == "Y")
                    {
                        // The RTF text is encoded as ASCII for the attachment.
                        byte[] _bytArray = System.Text.Encoding.ASCII.GetBytes(responseJSON);
                        if (_bytArray != null)
                        {

                            EvraNia.CoMailer.MailUtil mailUtil = new EvraNia.CoMailer.MailUtil(codeNo);
                            mailUtil.Subject = "Ledger details of " + sheetname;
                            mailUtil.Header = "Dear Sir/Madam,";
                            mailUtil.Body = mailMsg;
                            mailUtil.Footer = "By BrineVik";
                            mailUtil.AddFile(_bytArray, "LedgerDetail.rtf");
                            mailUtil.MailFrom = "BrineVik";

                            // The prepared mail is stored in the session under Co_Mail before
                            // Redirect, and return skips all response writing below.
                            Session["Co_Mail"] = mailUtil;
                            mailUtil.Redirect(MailUrRteport, MailUrRteport, -1, "");
                            return;
                        }
                    }
                    else if (UtilInstal == "1") { Response.Clear(); Response.Write(responseJSON); Response.End(); }
                    else CloseRTF("clt.rtf", responseJSON);

                }
                else if (nvc["isrtf"] == "2")
                {
                    NativeExcel.IWorkbook workbook = NativeExcel.Factory.CreateWorkbook();
                    // A null workbook jumps to Result, which writes whatever responseJSON holds at
                    // that point.
                    if (workbook == null || ds == null) { goto Result; }
                    GstReporting.ClsRecSumSummary xlrptobj;
                    string reporttype = "1";
                    if (nvc["tmptype"] != null) { reporttype = nvc["tmptype"].ToString(); }

                    xlrptobj = new GstReporting.ClsRecSumSummary(ds, finYear, flag);
                    // tmptype picks one of three sheet layouts. Any value other than 1, 2 or 3
                    // leaves the workbook without a report sheet.
                    if (reporttype == "1") xlrptobj.CreateExeclBook(ref workbook, 1, sheetname);
                    else if (reporttype == "2") xlrptobj.CreateExeclBook2(ref workbook, 1, sheetname);
                    else if (reporttype == "3") xlrptobj.CreateExeclBook3(ref workbook, 1, sheetname);


                    System.IO.Stream output = new System.IO.MemoryStream();
                    // The workbook is saved in Excel 97-2003 format into memory, then copied out
                    // so it can be returned as Base64.
                    workbook.SaveAs(output, NativeExcel.XlFileFormat.xlExcel8);
                    byte[] VreportXLNObject = new byte[output.Length];
                    output.Position = 0;
                    output.Read(VreportXLNObject, 0, (int)output.Length);
                    output.Close();


                    responseJSON = Convert.ToBase64String(VreportXLNObject);

                    if (nvc["isMail"] == "Y")
                    {
                        byte[] _bytArray = VreportXLNObject;
                        if (_bytArray != null)
                        {

                            EvraNia.CoMailer.MailUtil mailUtil = new EvraNia.CoMailer.MailUtil(codeNo);
                            mailUtil.Subject = "Ledger details of " + sheetname;
                            mailUtil.Header = "Dear Sir/Madam,";
                            mailUtil.Body = mailMsg;
                            mailUtil.Footer = "By BrineVik";
                            mailUtil.AddFile(_bytArray, "LedgerDetail.xls");
                            mailUtil.MailFrom = "BrineVik";

                            Session["Co_Mail"] = mailUtil;
                            mailUtil.Redirect(MailUrRteport, MailUrRteport, -1, "");
                            return;
                        }
                    }
                    else if (UtilInstal != "1")
                    {
                        string fileName = "tmp1.xls";
                        Response.Clear();
                        Response.ContentType = "application/vnd.ms-excel";
                        Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                        Response.AddHeader("Content-Disposition", "attachment;filename=" + fileName);
                        workbook.SaveAs(Response.OutputStream);
                        Response.End();
                        return;
                    }


                }
                else
                {
                    // Without isrtf, both tables are serialized as JSON, named report and
                    // countrow.
                    JsonSerializerSettings settings = new JsonSerializerSettings();
                    settings.Formatting = Formatting.None;
                    settings.NullValueHandling = NullValueHandling.Include;
                    responseJSON = JsonConvert.SerializeObject(ds, settings);
                }

                #endregion mail_RTF update
            }
            else { responseJSON = "No Record Found.....!!!!"; }

        // Reached with no rows, with Excel in util mode, or with JSON. isrtf "1" outside util mode
        // goes through CloseRTF; everything else is written as text.
        Result:
            if (nvc["isrtf"] == "1")
            {
                if (UtilInstal == "1") { Response.Clear(); Response.Write(responseJSON); Response.End(); return; }
                CloseRTF("clt.rtf", responseJSON);
            }
            else
            {
                Response.Clear();
                Response.Write(responseJSON);
                Response.End();
            }

        }
        #endregion get all date for current and previous year according to the cutoffdate cr_13

    }

    /// <summary>
    /// Sends text as a download named sFilename. Flush pushes the headers out before the body is
    /// written.
    /// </summary>
    void CloseRTF(string sFilename, string retval)
    {
        Response.Clear();
        Response.ContentType = "text/plain";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + sFilename + "\"");
        Response.Flush();
        Response.Write(retval);
        Response.End();
    }

    #region "Function"
    /// <summary>
    /// Counts this client's rows that are not marked deleted and have the same GSTIN, leaving out
    /// the row being edited (Id) and, for recipients and suppliers, counting only rows with the
    /// same PartyType. Any match throws, which makes saveDtl roll back. For example, editing Id "7"
    /// whose GSTIN already sits on row 9 gives a count of 1 and throws.
    /// </summary>
    void populateUniqueGSTIN(SqlConnection sqlCon, SqlTransaction sqlTransaction, string Type, string TableName, string GSTIN, string PartyType, string Id)
    {
        string qry = "SELECT COUNT(*) from " + TableName + " WHERE codeno = @codeno AND GSTIN_UID = @gstin AND ISNULL(is_deleted, 0) <> 1";
        if (!string.IsNullOrEmpty(Id)) qry += string.Format(" AND AutoId <> {0}", Id);
        if (TableName == "tbl_gst_RecipientsDtl" || TableName == "tbl_gst_SuppliersDtl") qry += " AND PartyType = @partytype";

        SqlCommand sSqlCmd = new SqlCommand(qry, sqlCon, sqlTransaction);
        sSqlCmd.Parameters.Add(new SqlParameter("@codeno", codeNo ?? string.Empty));
        sSqlCmd.Parameters.Add(new SqlParameter("@gstin", GSTIN ?? string.Empty));
        sSqlCmd.Parameters.Add(new SqlParameter("@partytype", PartyType ?? string.Empty));
        int todelete = 0;
        // A null scalar becomes an empty string, which parses to 0, so a missing count is treated
        // as no duplicate.
        int.TryParse(sSqlCmd.ExecuteScalar() + string.Empty, out todelete);
        if (todelete > 0) { 
            // The message depends on the type: "R", "S" and "T" each get their own wording, and
            // any other type is reported as an e-portal.
            if (Type == "R"){ throw new Exception("The GSTIN " + GSTIN.ToUpper() + " already belongs to another receipient."); }
            if (Type == "S"){ throw new Exception("The GSTIN " + GSTIN.ToUpper() +  " already belongs to another supplier.");}
            if (Type == "T"){ throw new Exception("The GSTIN " + GSTIN.ToUpper() + " already belongs to another Transporter.");}
            else { throw new Exception("The GSTIN " + GSTIN.ToUpper() + " already belongs to another e-portal.");} 
        }
    }
    #endregion


}
