/*
 * Answers background requests for GSTR6 data. Page_Load copies Request.Params into nvc, reads the
 * action value and calls exactly one handler; nearly every handler then sends its reply through
 * writeToEnd. The handlers list, save, delete and duplicate-check records through the
 * usp_gst_DistrrecItc, usp_gst_DistrRecItcCN and usp_gst_ReDistWrong procedures, generate and
 * download a return JSON, and run comparison and GSTN-data calls through GSTR6Common, CommonG6 or
 * ClsComnFunAll. Most handlers take the client code number from Session["GstCodeNo"] and choose
 * the database from DB.ID and the year sent in the request. Replies are mostly a
 * {"status":...,"data":...} envelope, but a few comparison handlers answer with plain text.
 * GetGSTR6Json_Gen must run before DownloadContent in the same session, because it leaves its
 * output in Session["downloadfile"].
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Collections;
using System.Web;
using Gstr_6.Common;
using EvraNia.Function;
using GSTExtLib;
using GSTExtLib.Utility;
using GSTREFiling;

public partial class BrineVik_GSTR6_servicepage : System.Web.UI.Page
{
    /// <summary>
    /// Copy of Request.Params filled in Page_Load, and every handler reads its inputs from it, so
    /// no handler can run before Page_Load. A missing key returns null: Convert.ToInt32 and
    /// Convert.ToDecimal turn that into 0, Convert.ToDateTime into DateTime.MinValue, while
    /// int.Parse throws.
    /// </summary>
    NameValueCollection nvc;

    /// <summary>
    /// GSTR6Common helper, built anew inside each handler that needs it, with that request's code
    /// number, period and year; it keeps no state between requests because ASP.NET creates a new
    /// page object for each request.
    /// </summary>
    GSTR6Common objG6 = null;
    /// <summary>
    /// Reply text for the handlers that declare no local of the same name (generation, JSON reading
    /// and the GSTN-data handlers); handlers with a local Json shadow this field.
    /// </summary>
    string Json;

    /// <summary>
    /// CodeNo, Period, FinYear, FormNo and GSTIN are set by the JSON-reading, GSTN-data and
    /// name-update handlers before they build a GSTR6Common; the other handlers use locals, some
    /// with these same names, which leave the fields untouched.
    /// </summary>
    string CodeNo;
    int Period;
    int FinYear;
    string FormNo;
    string GSTIN;

    /// <summary>
    /// Helper for procedure calls that take an object[,] of name/value pairs; each handler assigns
    /// a new instance before calling it.
    /// </summary>
    ClsComnFunAll cfa;

    /// <summary>
    /// Single entry point per request. The action value selects one handler, and every handler
    /// except GSTR6Mismatch ends the response itself, so the page's normal rendering is skipped for
    /// those.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // HttpCacheability.Server allows output caching only on the server and sends no-cache to
        // clients, so browsers and proxies do not reuse these replies.
        Response.Cache.SetCacheability(HttpCacheability.Server);

        // Request.Params merges query string, form fields, cookies and server variables, so each
        // handler accepts its inputs from a GET or a POST alike.
        nvc = new NameValueCollection(Request.Params);
        string action = nvc["action"];
        // writeToEnd ends the request through Response.End, so a missing or empty action never
        // reaches the switch.
        if (string.IsNullOrEmpty(action)) writeToEnd("Invalid use of url !");

        // Action names are matched exactly and case-sensitively; they must stay in step with the
        // callers that post them.
        switch (action)
        {
            case "DistrRcvItc_ISDInvFltr_list":
                GetDistrRcvItc_ISDInvFltrList();
                break;

            case "saveDistrRcvItc_items":
                SaveDistrRcvItcData();
                break;

            case "fillStateDropdown_list":
                FillStateDropdown();
                break;

            case "getISDInv_list":
                GetISDInvList();
                break;

            case "saveISDInv_items":
                SaveISDInvData();
                break;

            case "delisdinv_items":
                DeleteISDInvData();
                break;

            case "getGSTNdiv_items":
                GetGSTNData();
                break;

            case "check_DuplicateIsdInv_No":
                CheckDuplicateIsdInvNo();
                break;

            case "DistrRcvItc_ISDCN_list":
                GetDistrRcvItc_ISDCNList();
                break;

            case "saveDistrRcvItcCN_items":
                SaveDistrRcvItcCNData();
                break;

            case "delisdCN_items":
                DeleteISDCNData();
                break;

            case "getISDCN_list":
                GetISDCNList();
                break;

            case "saveISDCN_items":
                SaveISDCNData();
                break;

            case "check_DuplicateIsdCN_No":
                CheckDuplicateIsdCNNo();
                break;

            case "ReDistWrong_list":
                GetReDistWrong_List();
                break;

            case "getReDistWrongDistITC_list":
                GetReDistWrongDistITCList();
                break;

            case "saveReDistWrongDistITC_items":
                SaveReDistWrongDistITCData();
                break;

            case "delReDistWrongDistITC_items":
                DeleteReDistWrongDistITCData();
                break;

            case "getReDistWrongDistITC_PopUp":
                GetReDistWrongDistITC_PopUp();
                break;

            case "check_ReDistWrongItcNWInv_No":
                CheckDupliReDistWrongItcNWInvNo();
                break;

            case "getGSTR6Json_Generate":
                GetGSTR6Json_Gen();
                break;

            case "download_gstr6json_gen":
                DownloadContent();
                break;

            case "ReadGSTR6JSON":
                ReadGstr6JsonAll();
                break;

            case "SaveCompareAmt_g6":
                SaveCompareAmt_G6();
                break;

            case "gstg6SW_GSTNCompData":
                GetSWandGSTNTotCompData();
                break;

            case "CheckEntry_g6":
                CheckEntriesPending_G6();
                break;

            case "GSTR6Mismatch":
                GSTR6Mismatch();
                break;

            case "updateBulkStatus_G6":
                updateBulkStatus_G6();
                break;

            case "get_g6wotpjson":
                GetG6WOTPData();
                break;

            case "Del_GSTNData":
                DeleteGSTNDataG6();
                break;

            case "get_g6summary_data":
                GetG6SummaryJson();
                break;

            case "get_g6summary_WOTP":
                GetG6SummaryWOTP();
                break;

            case "GSTR6SaveAction":
                InsUpdateG6DataFromGrid();
                break;

            case "updname_isdgettbl":
                UpdNameInISDGet();
                break;

            default:
                // Unknown actions get the bare text "->" instead of a JSON envelope, so a caller
                // expecting JSON cannot parse the reply as a status object.
                writeToEnd("->");
                break;
        }
    }

    /// <summary>
    /// Lists the ISD invoice rows of one period through usp_gst_DistrrecItc with action
    /// get_point4_5data, filtered by ISDInvFltr, and returns every result set as JSON keyed by
    /// table name.
    /// </summary>
    public void GetDistrRcvItc_ISDInvFltrList()
    {
        String Json = String.Empty;
        DataSet ds = new DataSet();

        try
        {
            // finyear and period become 0 when absent; the filter text goes to the procedure
            // exactly as given, including null.
            int fYear = Convert.ToInt32(nvc["finyear"]);
            int prd = Convert.ToInt32(nvc["period"]);
            String flt = nvc["ISDInvFltr"];
            // The session code number identifies the client; when the session has no such value,
            // ToString throws and the catch turns that into a failed reply.
            String codeno = Session["GstCodeNo"].ToString();
            cfa = new ClsComnFunAll();

            object[,] parameters = {
                                    { "period", prd },
                                    { "codeno", codeno },
                                    { "upload_filter", flt },
                                    { "action", "get_point4_5data" } };
            // The helper picks the database from DB.ID and fYear, so the year sent by the caller
            // decides which database is queried.
            ds = cfa.FillDataset_Comm("usp_gst_DistrrecItc", DB.ID, fYear, parameters);

            // Tables are renamed only when at least two come back; with fewer, the caller gets
            // whatever names the helper assigned instead of Point_4 and Point_5.
            if (ds.Tables.Count > 1)
            {
                ds.Tables[0].TableName = "Point_4";
                ds.Tables[1].TableName = "Point_5";
            }
            JsonSerializerSettings ss = new JsonSerializerSettings();
            ss.Formatting = Formatting.None;
            ss.NullValueHandling = NullValueHandling.Include;
            // Newtonsoft writes a DataSet as an object keyed by table name whose values are arrays
            // of row objects, e.g. {"Point_4":[{...}],"Point_5":[...]}; NullValueHandling.Include
            // keeps DBNull columns as null, so every row carries the same keys.
            Json = JsonConvert.SerializeObject(ds, ss);
            // The serialized DataSet is spliced in raw, so data is a JSON object on success; on
            // failure data is the exception message as a quoted string.
            Json = "{\"status\":\"success\",\"data\":" + Json + "}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Saves one distributed-ITC record whose fields arrive as a JSON object in the request body.
    /// Each top-level property becomes a procedure parameter named after it, so the property names
    /// sent by the caller must match parameters of usp_gst_DistrrecItc.
    /// </summary>
    public void SaveDistrRcvItcData()
    {
        String Json = String.Empty;
        int fYear = 0;
        int prd = 0;
        String codeno = string.Empty;
        int retval = 0;

        try
        {
            fYear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            String multyRow = string.Empty;

            // The whole body is read before any database work; finyear and period still come from
            // nvc, not from the body.
            using (var sr = new StreamReader(Request.InputStream))
            {
                multyRow = sr.ReadToEnd();
            }

            // The body must be a JSON object: an array fails the JObject cast, and an empty body
            // gives null, which throws when its children are enumerated. Both cases end in a
            // failed reply with nothing written.
            var jobject = (JObject)JsonConvert.DeserializeObject(multyRow);

            Function functions = new Function();
            String connstring = functions.GetDatabaseString(DB.ID, fYear);
            using (SqlConnection _conn = new SqlConnection(connstring))
            {
                _conn.Open();
                // The one procedure call runs in a local transaction; on any error the catch rolls
                // it back and rethrows, so the outer catch reports the message.
                using (SqlTransaction _tran = _conn.BeginTransaction())
                {
                    try
                    {
                        // The command is bound to the transaction because SqlClient refuses to run
                        // a command without it on a connection that has a pending local
                        // transaction.
                        SqlCommand cmd = new SqlCommand("usp_gst_DistrrecItc", _conn, _tran);
                        cmd.CommandType = CommandType.StoredProcedure;

                        // Children of a JObject are JProperty tokens, which is why the cast in the
                        // loop holds for every item.
                        IEnumerable<JToken> jTokens = ((JToken)jobject).Children();
                        foreach (JToken jTkn in jTokens)
                        {
                            var property = (JProperty)jTkn;

                            String jPropName = string.Empty;
                            jPropName = "@" + property.Name;
                            // A value equal to the marker literal is sent as SQL NULL and any
                            // other value is cast to string, e.g. {"a":"X","b":<marker>} yields
                            // @a='X' and @b=NULL.
                            if (property.Value.ToString() == "#27&;")
                                cmd.Parameters.Add(new SqlParameter(jPropName, DBNull.Value));
                            else
                                cmd.Parameters.Add(new SqlParameter(jPropName, (String)property.Value));
                        }

                        // The fixed parameters are appended after the body fields; period and code
                        // number always come from the request and session, not from the body.
                        cmd.Parameters.Add(new SqlParameter("@period", prd));
                        cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                        cmd.Parameters.Add(new SqlParameter("@action", "saveDistrRcvItc_data"));
                        // @retval is an output parameter, readable only after ExecuteNonQuery; its
                        // value becomes the data of the reply.
                        cmd.Parameters.Add(new SqlParameter("@retval", SqlDbType.Int, 0));
                        cmd.Parameters["@retval"].Direction = ParameterDirection.Output;

                        cmd.ExecuteNonQuery();
                        _tran.Commit();
                        // The cast needs the procedure to have set @retval to an integer; the
                        // value is read after Commit.
                        retval = (int)cmd.Parameters["@retval"].Value;
                    }
                    catch (Exception ex)
                    {
                        _tran.Rollback();
                        throw ex;
                    }
                }
                _conn.Close();
            }
            // retval goes back as a quoted string, e.g. {"status":"success","data":"5"} when the
            // procedure set 5.
            Json = "{\"status\":\"success\",\"data\":\"" + retval + "\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Returns the state list from Util.GetGstStateList as DataSet JSON; it reads no request
    /// parameters and no session value.
    /// </summary>
    public void FillStateDropdown()
    {
        String Json = String.Empty;
        DataSet ds = new DataSet();

        try
        {
            ds = Util.GetGstStateList();
            JsonSerializerSettings ss = new JsonSerializerSettings();
            ss.Formatting = Formatting.None;
            ss.NullValueHandling = NullValueHandling.Include;
            Json = JsonConvert.SerializeObject(ds, ss);
            Json = "{\"status\":\"success\",\"data\":" + Json + "}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Fetches one record's details by sno with action getISDInv_data; the first result set is
    /// exposed as DistrItc and the second as ISDInv when both exist.
    /// </summary>
    public void GetISDInvList()
    {
        String Json = String.Empty;
        DataSet ds = new DataSet();

        try
        {
            int fYear = Convert.ToInt32(nvc["finyear"]);
            int prd = Convert.ToInt32(nvc["period"]);
            // A missing sno becomes 0; which rows 0 selects is up to the procedure.
            int sNo = Convert.ToInt32(nvc["sno"]);
            String codeno = Session["GstCodeNo"].ToString();
            cfa = new ClsComnFunAll();

            object[,] parameters = {
                                    { "period", prd },
                                    { "codeno", codeno },
                                    { "sno", sNo},
                                    { "action", "getISDInv_data" } };
            ds = cfa.FillDataset_Comm("usp_gst_DistrrecItc", DB.ID, fYear, parameters);
            if (ds.Tables.Count >= 2)
            {
                ds.Tables[0].TableName = "DistrItc";
                ds.Tables[1].TableName = "ISDInv";
            }
            JsonSerializerSettings ss = new JsonSerializerSettings();
            ss.Formatting = Formatting.None;
            ss.NullValueHandling = NullValueHandling.Include;
            Json = JsonConvert.SerializeObject(ds, ss);
            Json = "{\"status\":\"success\",\"data\":" + Json + "}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Saves one ISD invoice or ISD credit note from separate form fields through
    /// usp_gst_DistrrecItc with action saveISDInv_data. Unlike SaveDistrRcvItcData, the parameter
    /// list is fixed here and does not come from a JSON body.
    /// </summary>
    public void SaveISDInvData()
    {
        String Json = String.Empty;
        int fYear = 0;
        int prd = 0;
        int sno = 0;
        String codeno = string.Empty;
        int retval = 0;

        String gstin = String.Empty;
        String name = String.Empty;
        String state = String.Empty;
        String invno = String.Empty;
        String invsource = String.Empty;
        String itctype = String.Empty;
        String typ = String.Empty;
        String doctype = String.Empty;
        decimal IGST_igst = 0;
        decimal IGST_cgst = 0;
        decimal IGST_sgst = 0;
        decimal CGST_igst = 0;
        decimal CGST_cgst = 0;
        decimal SGST_igst = 0;
        decimal SGST_sgst = 0;
        decimal CESS_cess = 0;

        try
        {
            fYear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            sno = Convert.ToInt32(nvc["sno"]);
            codeno = Session["GstCodeNo"].ToString();

            gstin = nvc["gstn"];
            name = nvc["name"];
            state = nvc["state"];
            invno = nvc["invno"];
            invsource = nvc["inv_source"];
            itctype = nvc["itctype"];
            typ = nvc["typ"];
            doctype = nvc["doctype"];
            // Missing amounts become 0 instead of failing; non-numeric text throws FormatException
            // and gives a failed reply before any connection is opened.
            IGST_igst = Convert.ToDecimal(nvc["igst_igst"]);
            IGST_cgst = Convert.ToDecimal(nvc["igst_cgst"]);
            IGST_sgst = Convert.ToDecimal(nvc["igst_sgst"]);
            CGST_igst = Convert.ToDecimal(nvc["cgst_igst"]);
            CGST_cgst = Convert.ToDecimal(nvc["cgst_cgst"]);
            SGST_igst = Convert.ToDecimal(nvc["sgst_igst"]);
            SGST_sgst = Convert.ToDecimal(nvc["sgst_sgst"]);
            CESS_cess = Convert.ToDecimal(nvc["cess_cess"]);

            Function functions = new Function();
            String connstring = functions.GetDatabaseString(DB.ID, fYear);
            using (SqlConnection _conn = new SqlConnection(connstring))
            {
                _conn.Open();
                using (SqlTransaction _tran = _conn.BeginTransaction())
                {
                    try
                    {
                        // Command bound to the transaction opened just above, as in
                        // SaveDistrRcvItcData.
                        SqlCommand cmd = new SqlCommand("usp_gst_DistrrecItc", _conn, _tran);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@period", prd));
                        cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                        cmd.Parameters.Add(new SqlParameter("@sno", sno));
                        cmd.Parameters.Add(new SqlParameter("@gstin", gstin));
                        cmd.Parameters.Add(new SqlParameter("@name", name));
                        cmd.Parameters.Add(new SqlParameter("@statecode", state));
                        cmd.Parameters.Add(new SqlParameter("@invno", invno));
                        // invdt is optional: blank text leaves @invdt out entirely, but an absent
                        // key makes ToString throw on null, and the save fails.
                        if (nvc["invdt"].ToString().Trim() != "")
                            cmd.Parameters.Add(new SqlParameter("@invdt", Convert.ToDateTime(nvc["invdt"])));

                        // Only doctype isdcn sends a note number and date. For it ntdt must parse
                        // as a date; an absent key becomes DateTime.MinValue, which a SQL datetime
                        // parameter rejects when the command runs.
                        if (doctype == "isdcn")
                        {
                            cmd.Parameters.Add(new SqlParameter("@ntno", nvc["ntno"]));
                            cmd.Parameters.Add(new SqlParameter("@ntdt", Convert.ToDateTime(nvc["ntdt"])));
                        }

                        cmd.Parameters.Add(new SqlParameter("@itctype", itctype));
                        cmd.Parameters.Add(new SqlParameter("@typ", typ));
                        cmd.Parameters.Add(new SqlParameter("@doctype", doctype));
                        // The form field inv_source is sent as @sources, so form names and
                        // parameter names do not always match.
                        cmd.Parameters.Add(new SqlParameter("@sources", invsource));
                        // The eight amounts are always sent, zero included, each named tax head
                        // then component exactly as the form fields are.
                        cmd.Parameters.Add(new SqlParameter("@IGST_igst", IGST_igst));
                        cmd.Parameters.Add(new SqlParameter("@IGST_cgst", IGST_cgst));
                        cmd.Parameters.Add(new SqlParameter("@IGST_sgst", IGST_sgst));
                        cmd.Parameters.Add(new SqlParameter("@CGST_igst", CGST_igst));
                        cmd.Parameters.Add(new SqlParameter("@CGST_cgst", CGST_cgst));
                        cmd.Parameters.Add(new SqlParameter("@SGST_igst", SGST_igst));
                        cmd.Parameters.Add(new SqlParameter("@SGST_sgst", SGST_sgst));
                        cmd.Parameters.Add(new SqlParameter("@CESS_cess", CESS_cess));
                        cmd.Parameters.Add(new SqlParameter("@action", "saveISDInv_data"));
                        cmd.Parameters.Add(new SqlParameter("@retval", SqlDbType.Int, 0));
                        cmd.Parameters["@retval"].Direction = ParameterDirection.Output;

                        cmd.ExecuteNonQuery();
                        _tran.Commit();
                        retval = (int)cmd.Parameters["@retval"].Value;
                    }
                    catch (Exception ex)
                    {
                        _tran.Rollback();
                        throw ex;
                    }
                }
                _conn.Close();
            }
            Json = "{\"status\":\"success\",\"data\":\"" + retval + "\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Deletes the records listed in snoids through del_ISDInv_data. The whole list is passed as
    /// one string in charsno, so splitting and matching it are left to the procedure; the success
    /// reply carries no data.
    /// </summary>
    public void DeleteISDInvData()
    {
        String Json = String.Empty;
        int fYear = 0;
        int prd = 0;
        String codeno = string.Empty;
        String snos = string.Empty;

        try
        {
            fYear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            // snoids is passed on unchanged, null included when absent.
            snos = nvc["snoids"];

            cfa = new ClsComnFunAll();

            object[,] parameters = {
                                    { "period", prd },
                                    { "codeno", codeno },
                                    { "charsno", snos },
                                    { "action", "del_ISDInv_data" } };
            cfa.ExecNonQry_Comm("usp_gst_DistrrecItc", DB.ID, fYear, parameters);

            Json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Reads data for the session's code number with action get_gstndivdata; no period is sent, and
    /// the first result set is named GSTNData.
    /// </summary>
    public void GetGSTNData()
    {
        String Json = String.Empty;
        DataSet ds = new DataSet();
        int fYear = 0;
        String codeno = string.Empty;

        try
        {
            codeno = Session["GstCodeNo"].ToString();
            fYear = Convert.ToInt32(nvc["finyear"]);

            cfa = new ClsComnFunAll();

            object[,] parameters = {
                                    { "codeno", codeno },
                                    { "action", "get_gstndivdata" } };
            ds = cfa.FillDataset_Comm("usp_gst_DistrrecItc", DB.ID, fYear, parameters);

            if (ds.Tables.Count >= 1) ds.Tables[0].TableName = "GSTNData";

            JsonSerializerSettings ss = new JsonSerializerSettings();
            ss.Formatting = Formatting.None;
            ss.NullValueHandling = NullValueHandling.Include;
            Json = JsonConvert.SerializeObject(ds, ss);
            Json = "{\"status\":\"success\",\"data\":" + Json + "}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Asks usp_gst_DistrrecItc whether invno is already in use, also passing sno and field, and
    /// returns the scalar result as a quoted integer.
    /// </summary>
    public void CheckDuplicateIsdInvNo()
    {
        String Json = String.Empty;
        int retval = 0;
        try
        {
            String codeno = Session["GstCodeNo"].ToString();
            // These locals named FinYear and Period shadow the page fields of the same name, so
            // this handler leaves the fields unset.
            int FinYear = Convert.ToInt32(nvc["finyear"]);
            int Period = Convert.ToInt32(nvc["period"]);
            String invno = nvc["invno"];
            String field = nvc["field"];
            int sno = Convert.ToInt32(nvc["sno"]);
            cfa = new ClsComnFunAll();
            object[,] parameters = {
               { "codeno",codeno},
               { "period",Period},
               { "invno",invno },
               { "field",field },
               { "sno",sno },
               { "action","chk_dupicate_no"}
            };
            string sRes = cfa.ExecSclrQry_Comm("usp_gst_DistrrecItc", DB.ID, FinYear, parameters);
            // A null scalar converts to 0; non-numeric text throws and gives a failed reply.
            retval = Convert.ToInt32(sRes);
            Json = "{\"status\":\"success\", \"data\":\"" + retval + "\"}";

        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Credit-note counterpart of GetDistrRcvItc_ISDInvFltrList: the same action name sent to
    /// usp_gst_DistrRecItcCN, filtered by ISDCNFltr, with the same Point_4/Point_5 table names.
    /// </summary>
    public void GetDistrRcvItc_ISDCNList()
    {
        String Json = String.Empty;
        DataSet ds = new DataSet();
        int fYear = 0;
        int prd = 0;
        String codeno = string.Empty;
        String filter = string.Empty;

        try
        {
            fYear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            filter = nvc["ISDCNFltr"];
            codeno = Session["GstCodeNo"].ToString();
            cfa = new ClsComnFunAll();

            object[,] parameters = {
                                    { "codeno", codeno },
                                    { "period", prd },
                                    { "upload_filter", filter },
                                    { "action", "get_point4_5data" } };
            ds = cfa.FillDataset_Comm("usp_gst_DistrRecItcCN", DB.ID, fYear, parameters);

            if (ds.Tables.Count > 1)
            {
                ds.Tables[0].TableName = "Point_4";
                ds.Tables[1].TableName = "Point_5";
            }
            JsonSerializerSettings ss = new JsonSerializerSettings();
            ss.Formatting = Formatting.None;
            ss.NullValueHandling = NullValueHandling.Include;
            Json = JsonConvert.SerializeObject(ds, ss);
            Json = "{\"status\":\"success\",\"data\":" + Json + "}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Credit-note counterpart of SaveDistrRcvItcData: the JSON body's properties become parameters
    /// of usp_gst_DistrRecItcCN under the same marker-to-NULL rule, with action
    /// saveDistrRcvItcCN_data and the same transaction handling.
    /// </summary>
    public void SaveDistrRcvItcCNData()
    {
        String Json = String.Empty;
        int fYear = 0;
        int prd = 0;
        String codeno = string.Empty;
        int retval = 0;

        try
        {
            fYear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            String multyRow = string.Empty;

            using (var sr = new StreamReader(Request.InputStream))
            {
                multyRow = sr.ReadToEnd();
            }

            // The same body rules apply as in SaveDistrRcvItcData: the body must be a JSON object
            // and must not be empty.
            var jobject = (JObject)JsonConvert.DeserializeObject(multyRow);

            Function functions = new Function();
            String connstring = functions.GetDatabaseString(DB.ID, fYear);
            using (SqlConnection _conn = new SqlConnection(connstring))
            {
                _conn.Open();
                using (SqlTransaction _tran = _conn.BeginTransaction())
                {
                    try
                    {
                        SqlCommand cmd = new SqlCommand("usp_gst_DistrRecItcCN", _conn, _tran);
                        cmd.CommandType = CommandType.StoredProcedure;

                        IEnumerable<JToken> jTokens = ((JToken)jobject).Children();
                        foreach (JToken jTkn in jTokens)
                        {
                            var property = (JProperty)jTkn;

                            String jPropName = string.Empty;
                            jPropName = "@" + property.Name;
                            if (property.Value.ToString() == "#27&;")
                                cmd.Parameters.Add(new SqlParameter(jPropName, DBNull.Value));
                            else
                                cmd.Parameters.Add(new SqlParameter(jPropName, (String)property.Value));
                        }

                        cmd.Parameters.Add(new SqlParameter("@period", prd));
                        cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                        cmd.Parameters.Add(new SqlParameter("@action", "saveDistrRcvItcCN_data"));
                        cmd.Parameters.Add(new SqlParameter("@retval", SqlDbType.Int, 0));
                        cmd.Parameters["@retval"].Direction = ParameterDirection.Output;

                        cmd.ExecuteNonQuery();
                        _tran.Commit();
                        retval = (int)cmd.Parameters["@retval"].Value;
                    }
                    catch (Exception ex)
                    {
                        _tran.Rollback();
                        throw ex;
                    }
                }
                _conn.Close();
            }
            Json = "{\"status\":\"success\",\"data\":\"" + retval + "\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Deletes the credit-note records listed in snoids through del_ISDCN_data in
    /// usp_gst_DistrRecItcCN; the list travels as one string in charsno.
    /// </summary>
    public void DeleteISDCNData()
    {
        String Json = String.Empty;
        int fYear = 0;
        int prd = 0;
        String codeno = string.Empty;
        String snos = string.Empty;

        try
        {
            fYear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            snos = nvc["snoids"];

            cfa = new ClsComnFunAll();

            object[,] parameters = {
                                    { "codeno", codeno },
                                    { "period", prd },
                                    { "charsno", snos },
                                    { "action", "del_ISDCN_data" } };
            cfa.ExecNonQry_Comm("usp_gst_DistrRecItcCN", DB.ID, fYear, parameters);

            Json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Fetches one credit-note record by sno; the result sets are renamed DistrItcCN and ISDCN when
    /// both come back.
    /// </summary>
    public void GetISDCNList()
    {
        String Json = String.Empty;
        DataSet ds = new DataSet();
        int fyear = 0;
        int prd = 0;
        String codeno = string.Empty;
        int sno = 0;

        try
        {
            fyear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            sno = Convert.ToInt32(nvc["sno"]);
            codeno = Session["GstCodeNo"].ToString();
            cfa = new ClsComnFunAll();

            object[,] parameters = {
                                    { "codeno", codeno },
                                    { "period", prd },
                                    { "sno", sno },
                                    { "action", "getISDCN_data" } };
            ds = cfa.FillDataset_Comm("usp_gst_DistrRecItcCN", DB.ID, fyear, parameters);

            if (ds.Tables.Count >= 2)
            {
                ds.Tables[0].TableName = "DistrItcCN";
                ds.Tables[1].TableName = "ISDCN";
            }
            JsonSerializerSettings ss = new JsonSerializerSettings();
            ss.Formatting = Formatting.None;
            ss.NullValueHandling = NullValueHandling.Include;
            Json = JsonConvert.SerializeObject(ds, ss);
            Json = "{\"status\":\"success\",\"data\":" + Json + "}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Saves one ISD credit note, with its note number and date and the ISD invoice it refers to,
    /// from form fields through saveISDCN_data in its own transaction.
    /// </summary>
    public void SaveISDCNData()
    {
        String Json = String.Empty;
        int fYear = 0;
        int prd = 0;
        int sno = 0;
        String codeno = string.Empty;
        int retval = 0;

        String gstin = String.Empty;
        String name = String.Empty;
        String state = String.Empty;
        String noteno = String.Empty;
        DateTime notedt = new DateTime();
        String isdinvno = String.Empty;
        DateTime isdinvdt = new DateTime();
        String itctype = String.Empty;
        decimal IGST_igst = 0;
        decimal IGST_cgst = 0;
        decimal IGST_sgst = 0;
        decimal CGST_igst = 0;
        decimal CGST_cgst = 0;
        decimal SGST_igst = 0;
        decimal SGST_sgst = 0;
        decimal CESS_cess = 0;

        try
        {
            fYear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            sno = Convert.ToInt32(nvc["sno"]);
            codeno = Session["GstCodeNo"].ToString();

            gstin = nvc["gstn"];
            name = nvc["name"];
            state = nvc["state"];
            noteno = nvc["noteno"];
            // notedt and isdinvdt are both required: an absent key becomes DateTime.MinValue,
            // which a SQL datetime parameter rejects when the command runs, and unparseable text
            // throws here before the database is touched.
            notedt = Convert.ToDateTime(nvc["notedt"]);
            isdinvno = nvc["isdinvno"];
            isdinvdt = Convert.ToDateTime(nvc["isdinvdt"]);
            itctype = nvc["itctype"];
            IGST_igst = Convert.ToDecimal(nvc["igst_igst"]);
            IGST_cgst = Convert.ToDecimal(nvc["igst_cgst"]);
            IGST_sgst = Convert.ToDecimal(nvc["igst_sgst"]);
            CGST_igst = Convert.ToDecimal(nvc["cgst_igst"]);
            CGST_cgst = Convert.ToDecimal(nvc["cgst_cgst"]);
            SGST_igst = Convert.ToDecimal(nvc["sgst_igst"]);
            SGST_sgst = Convert.ToDecimal(nvc["sgst_sgst"]);
            CESS_cess = Convert.ToDecimal(nvc["cess_cess"]);

            Function functions = new Function();
            String connstring = functions.GetDatabaseString(DB.ID, fYear);
            using (SqlConnection _conn = new SqlConnection(connstring))
            {
                _conn.Open();
                using (SqlTransaction _tran = _conn.BeginTransaction())
                {
                    try
                    {
                        SqlCommand cmd = new SqlCommand("usp_gst_DistrRecItcCN", _conn, _tran);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@period", prd));
                        cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                        cmd.Parameters.Add(new SqlParameter("@sno", sno));
                        cmd.Parameters.Add(new SqlParameter("@gstin", gstin));
                        cmd.Parameters.Add(new SqlParameter("@name", name));
                        cmd.Parameters.Add(new SqlParameter("@statecode", state));
                        cmd.Parameters.Add(new SqlParameter("@noteno", noteno));
                        cmd.Parameters.Add(new SqlParameter("@notedt", notedt));
                        cmd.Parameters.Add(new SqlParameter("@isdinvno", isdinvno));
                        cmd.Parameters.Add(new SqlParameter("@isdinvdt", isdinvdt));
                        cmd.Parameters.Add(new SqlParameter("@itctype", itctype));
                        cmd.Parameters.Add(new SqlParameter("@IGST_igst", IGST_igst));
                        cmd.Parameters.Add(new SqlParameter("@IGST_cgst", IGST_cgst));
                        cmd.Parameters.Add(new SqlParameter("@IGST_sgst", IGST_sgst));
                        cmd.Parameters.Add(new SqlParameter("@CGST_igst", CGST_igst));
                        cmd.Parameters.Add(new SqlParameter("@CGST_cgst", CGST_cgst));
                        cmd.Parameters.Add(new SqlParameter("@SGST_igst", SGST_igst));
                        cmd.Parameters.Add(new SqlParameter("@SGST_sgst", SGST_sgst));
                        cmd.Parameters.Add(new SqlParameter("@CESS_cess", CESS_cess));
                        cmd.Parameters.Add(new SqlParameter("@action", "saveISDCN_data"));
                        cmd.Parameters.Add(new SqlParameter("@retval", SqlDbType.Int, 0));
                        cmd.Parameters["@retval"].Direction = ParameterDirection.Output;

                        cmd.ExecuteNonQuery();
                        _tran.Commit();
                        retval = (int)cmd.Parameters["@retval"].Value;
                    }
                    catch (Exception ex)
                    {
                        _tran.Rollback();
                        throw ex;
                    }
                }
                _conn.Close();
            }
            Json = "{\"status\":\"success\",\"data\":\"" + retval + "\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Duplicate check for credit-note numbers with action chk_dupicate_CNno; the scalar goes back
    /// as a quoted integer, 0 when the procedure returns null.
    /// </summary>
    public void CheckDuplicateIsdCNNo()
    {
        String Json = String.Empty;
        int retval = 0;
        int fyear = 0;
        int prd = 0;
        String codeno = String.Empty;
        String noteno = String.Empty;
        int sno = 0;

        try
        {
            codeno = Session["GstCodeNo"].ToString();
            fyear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            noteno = nvc["noteno"];
            sno = Convert.ToInt32(nvc["sno"]);

            cfa = new ClsComnFunAll();

            object[,] parameters = {
                                    { "codeno", codeno },
                                    { "period", prd },
                                    { "sno", sno },
                                    { "noteno", noteno },
                                    { "action", "chk_dupicate_CNno" } };
            string sRes = cfa.ExecSclrQry_Comm("usp_gst_DistrRecItcCN", DB.ID, fyear, parameters);
            retval = Convert.ToInt32(sRes);
            Json = "{\"status\":\"success\", \"data\":\"" + retval + "\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Lists redistribution entries through usp_gst_ReDistWrong, filtered by ReDistOfWrongFltr;
    /// only the first result set is named, Point_4.
    /// </summary>
    public void GetReDistWrong_List()
    {
        String Json = String.Empty;
        DataSet ds = new DataSet();
        int fYear = 0;
        int prd = 0;
        String codeno = string.Empty;
        String filter = string.Empty;

        try
        {
            fYear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            filter = nvc["ReDistOfWrongFltr"];
            codeno = Session["GstCodeNo"].ToString();
            cfa = new ClsComnFunAll();

            object[,] parameters = {
                                    { "codeno", codeno },
                                    { "period", prd },
                                    { "upload_filter", filter },
                                    { "action", "get_point4_data" } };
            ds = cfa.FillDataset_Comm("usp_gst_ReDistWrong", DB.ID, fYear, parameters);

            if (ds.Tables.Count >= 1) ds.Tables[0].TableName = "Point_4";

            JsonSerializerSettings ss = new JsonSerializerSettings();
            ss.Formatting = Formatting.None;
            ss.NullValueHandling = NullValueHandling.Include;
            Json = JsonConvert.SerializeObject(ds, ss);
            Json = "{\"status\":\"success\",\"data\":" + Json + "}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Loads rows for one record by sno and original ISD document number; the first set becomes
    /// ReDistWrongDistITC_Auto and the second ReDistWrongDistITC when both exist.
    /// </summary>
    public void GetReDistWrongDistITCList()
    {
        String Json = String.Empty;
        DataSet ds = new DataSet();
        int fyear = 0;
        int prd = 0;
        String codeno = string.Empty;
        int sno = 0;
        String orgisddocno = string.Empty;

        try
        {
            fyear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            sno = Convert.ToInt32(nvc["sno"]);
            orgisddocno = nvc["orgisddocno"];
            codeno = Session["GstCodeNo"].ToString();
            cfa = new ClsComnFunAll();

            object[,] parameters = {
                                    { "codeno", codeno },
                                    { "period", prd },
                                    { "sno", sno },
                                    { "orgisddocno", orgisddocno },
                                    { "action", "getReDistWrongDistITC_data" } };
            ds = cfa.FillDataset_Comm("usp_gst_ReDistWrong", DB.ID, fyear, parameters);

            if (ds.Tables.Count >= 2)
            {
                ds.Tables[0].TableName = "ReDistWrongDistITC_Auto";
                ds.Tables[1].TableName = "ReDistWrongDistITC";
            }
            JsonSerializerSettings ss = new JsonSerializerSettings();
            ss.Formatting = Formatting.None;
            ss.NullValueHandling = NullValueHandling.Include;
            Json = JsonConvert.SerializeObject(ds, ss);
            Json = "{\"status\":\"success\",\"data\":" + Json + "}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Saves one redistribution entry: the new invoice number and date, the original ISD document
    /// with its date and GSTIN, and the eight amounts, through saveReDistWrongDistITC_data in a
    /// transaction.
    /// </summary>
    public void SaveReDistWrongDistITCData()
    {
        String Json = String.Empty;
        int fYear = 0;
        int prd = 0;
        String codeno = string.Empty;
        int retval = 0;
        int sno = 0;

        String gstin = String.Empty;
        String name = String.Empty;
        String state = String.Empty;
        String orggstin = String.Empty;
        String nwinvno = String.Empty;
        DateTime nwinvdt = new DateTime();
        String orgisddocno = String.Empty;
        DateTime orgisddocdt = new DateTime();
        String itctype = String.Empty;
        decimal IGST_igst = 0;
        decimal IGST_cgst = 0;
        decimal IGST_sgst = 0;
        decimal CGST_igst = 0;
        decimal CGST_cgst = 0;
        decimal SGST_igst = 0;
        decimal SGST_sgst = 0;
        decimal CESS_cess = 0;

        try
        {
            fYear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            sno = Convert.ToInt32(nvc["sno"]);
            codeno = Session["GstCodeNo"].ToString();

            gstin = nvc["gstn"];
            name = nvc["name"];
            state = nvc["state"];
            // The form field orggstn is sent as @org_gstin.
            orggstin = nvc["orggstn"];
            nwinvno = nvc["nwinvno"];
            // Both dates are required; an absent key becomes DateTime.MinValue, and the save then
            // fails when the command runs.
            nwinvdt = Convert.ToDateTime(nvc["nwinvdt"]);
            orgisddocno = nvc["orgisddocno"];
            orgisddocdt = Convert.ToDateTime(nvc["orgisddocdt"]);
            itctype = nvc["itctype"];
            IGST_igst = Convert.ToDecimal(nvc["igst_igst"]);
            IGST_cgst = Convert.ToDecimal(nvc["igst_cgst"]);
            IGST_sgst = Convert.ToDecimal(nvc["igst_sgst"]);
            CGST_igst = Convert.ToDecimal(nvc["cgst_igst"]);
            CGST_cgst = Convert.ToDecimal(nvc["cgst_cgst"]);
            SGST_igst = Convert.ToDecimal(nvc["sgst_igst"]);
            SGST_sgst = Convert.ToDecimal(nvc["sgst_sgst"]);
            CESS_cess = Convert.ToDecimal(nvc["cess_cess"]);

            Function functions = new Function();
            String connstring = functions.GetDatabaseString(DB.ID, fYear);
            using (SqlConnection _conn = new SqlConnection(connstring))
            {
                _conn.Open();
                using (SqlTransaction _tran = _conn.BeginTransaction())
                {
                    try
                    {
                        SqlCommand cmd = new SqlCommand("usp_gst_ReDistWrong", _conn, _tran);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@period", prd));
                        cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                        cmd.Parameters.Add(new SqlParameter("@sno", sno));
                        cmd.Parameters.Add(new SqlParameter("@gstin", gstin));
                        cmd.Parameters.Add(new SqlParameter("@name", name));
                        cmd.Parameters.Add(new SqlParameter("@statecode", state));
                        cmd.Parameters.Add(new SqlParameter("@org_gstin", orggstin));
                        cmd.Parameters.Add(new SqlParameter("@nwinvno", nwinvno));
                        cmd.Parameters.Add(new SqlParameter("@nwinvdt", nwinvdt));
                        cmd.Parameters.Add(new SqlParameter("@orgisddocno", orgisddocno));
                        cmd.Parameters.Add(new SqlParameter("@orgisddocdt", orgisddocdt));
                        cmd.Parameters.Add(new SqlParameter("@itctype", itctype));
                        cmd.Parameters.Add(new SqlParameter("@IGST_igst", IGST_igst));
                        cmd.Parameters.Add(new SqlParameter("@IGST_cgst", IGST_cgst));
                        cmd.Parameters.Add(new SqlParameter("@IGST_sgst", IGST_sgst));
                        cmd.Parameters.Add(new SqlParameter("@CGST_igst", CGST_igst));
                        cmd.Parameters.Add(new SqlParameter("@CGST_cgst", CGST_cgst));
                        cmd.Parameters.Add(new SqlParameter("@SGST_igst", SGST_igst));
                        cmd.Parameters.Add(new SqlParameter("@SGST_sgst", SGST_sgst));
                        cmd.Parameters.Add(new SqlParameter("@CESS_cess", CESS_cess));
                        cmd.Parameters.Add(new SqlParameter("@action", "saveReDistWrongDistITC_data"));
                        cmd.Parameters.Add(new SqlParameter("@retval", SqlDbType.Int, 0));
                        cmd.Parameters["@retval"].Direction = ParameterDirection.Output;

                        cmd.ExecuteNonQuery();
                        _tran.Commit();
                        retval = (int)cmd.Parameters["@retval"].Value;
                    }
                    catch (Exception ex)
                    {
                        _tran.Rollback();
                        throw ex;
                    }
                }
                _conn.Close();
            }
            Json = "{\"status\":\"success\",\"data\":\"" + retval + "\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Deletes the redistribution records listed in snoids through del_ReDistWrongDistITC_data; the
    /// success reply carries no data.
    /// </summary>
    public void DeleteReDistWrongDistITCData()
    {
        String Json = String.Empty;
        int fYear = 0;
        int prd = 0;
        String codeno = string.Empty;
        String snos = string.Empty;

        try
        {
            fYear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            snos = nvc["snoids"];

            cfa = new ClsComnFunAll();

            object[,] parameters = {
                                    { "codeno", codeno },
                                    { "period", prd },
                                    { "charsno", snos },
                                    { "action", "del_ReDistWrongDistITC_data" } };
            cfa.ExecNonQry_Comm("usp_gst_ReDistWrong", DB.ID, fYear, parameters);

            Json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Returns the auto-calculated rows for the popup from usp_gst_DistrRecItc_AutoCal with action
    /// ReDistOfWrong_gstndiv_autocal; the first set is named GSTNData, the same key GetGSTNData
    /// uses.
    /// </summary>
    public void GetReDistWrongDistITC_PopUp()
    {
        String Json = String.Empty;
        DataSet ds = new DataSet();
        int fYear = 0;
        int prd = 0;
        String codeno = string.Empty;

        try
        {
            fYear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            cfa = new ClsComnFunAll();

            object[,] parameters = {
                                    { "codeno", codeno },
                                    { "period", prd },
                                    { "action", "ReDistOfWrong_gstndiv_autocal" } };
            ds = cfa.FillDataset_Comm("usp_gst_DistrRecItc_AutoCal", DB.ID, fYear, parameters);

            if (ds.Tables.Count >= 1) ds.Tables[0].TableName = "GSTNData";

            JsonSerializerSettings ss = new JsonSerializerSettings();
            ss.Formatting = Formatting.None;
            ss.NullValueHandling = NullValueHandling.Include;
            Json = JsonConvert.SerializeObject(ds, ss);
            Json = "{\"status\":\"success\",\"data\":" + Json + "}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Duplicate check for the new invoice number of a redistribution entry through
    /// chk_dupi_ReDistWrongItcNWInvno; it returns the scalar as a quoted integer, 0 for null.
    /// </summary>
    public void CheckDupliReDistWrongItcNWInvNo()
    {
        String Json = String.Empty;
        int retval = 0;
        int fyear = 0;
        int prd = 0;
        String codeno = String.Empty;
        String nwinvno = String.Empty;
        int sno = 0;

        try
        {
            codeno = Session["GstCodeNo"].ToString();
            fyear = Convert.ToInt32(nvc["finyear"]);
            prd = Convert.ToInt32(nvc["period"]);
            nwinvno = nvc["nwinvno"];
            sno = Convert.ToInt32(nvc["sno"]);

            cfa = new ClsComnFunAll();

            object[,] parameters = {
                                    { "codeno", codeno },
                                    { "period", prd },
                                    { "nwinvno", nwinvno },
                                    { "sno", sno },
                                    { "action", "chk_dupi_ReDistWrongItcNWInvno" } };
            string sRes = cfa.ExecSclrQry_Comm("usp_gst_ReDistWrong", DB.ID, fyear, parameters);
            retval = Convert.ToInt32(sRes);
            Json = "{\"status\":\"success\", \"data\":\"" + retval + "\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    #region -- Generate Json --

    /// <summary>
    /// Builds the return JSON. Invoice data and ISD documents are read from the database and turned
    /// into a SaveG6Json object, which is stamped with the client's GSTIN and the filing period,
    /// serialized and stored in session for DownloadContent. The reply itself only reports success
    /// or failure.
    /// </summary>
    private void GetGSTR6Json_Gen()
    {
        try
        {
            int finYear = Convert.ToInt32(nvc["finyear"]);
            int prd = Convert.ToInt32(nvc["period"]);
            String codeno = Session["GstCodeNo"].ToString();

            // objG6 is bound to this code number, period and year, and both dataset reads below
            // use that binding.
            objG6 = new GSTR6Common(codeno, prd, finYear);

            // Invoice rows come from GetGstrDataOfDB with the literal "in", and ISD documents from
            // a second read; the generator gets both sets together.
            DataSet dsInvoice = objG6.GetGstrDataOfDB("in");
            DataSet dsIsdDoc = objG6.GetG6IsdJsonGen();

            GSTRJson.GSTR6JsonGen.GSTR6Generate objGst6 = new GSTRJson.GSTR6JsonGen.GSTR6Generate();
            // The generator maps both datasets into the object that is serialized; gstin and fp
            // are filled in afterwards here, overriding anything it set.
            GSTRJson.GSTR6JsonGen.SaveG6Json jdetail = objGst6.SaveGstr6Json(dsInvoice, dsIsdDoc);

            EvraNia.Coffice objOffice = new EvraNia.Coffice();
            // The client row is looked up by code number; its GSTIN value is trimmed and
            // upper-cased before use.
            DataRow dRow = objOffice.GetClientDetailDro("Name", codeno, 0);

            jdetail.gstin = dRow["GSTIN"].ToString().Trim().ToUpper();
            // fp is the two-digit period followed by a year: periods below 4 take finYear + 1, the
            // others finYear. E.g. prd 2 with finYear 2023 gives "022024", and prd 7 gives
            // "072023".
            jdetail.fp = prd.ToString().PadLeft(2, '0') + (prd < 4 ? (finYear + 1).ToString() : finYear.ToString());

            JsonSerializerSettings ss = new JsonSerializerSettings();
            ss.Formatting = Formatting.None;
            // Ignore drops null properties from the generated file, unlike the Include used for
            // the grid replies.
            ss.NullValueHandling = NullValueHandling.Ignore;
            String content = JsonConvert.SerializeObject(jdetail, ss);

            // For the save API path the JSON is also written to a new temporary file, and its path
            // is kept in Session["G6SaveJson"]; each such call creates another file.
            if (nvc["genjsonfor"] == "saveapi")
            {
                String jpath = Path.GetTempFileName();
                File.WriteAllText(jpath, content);
                Session["G6SaveJson"] = jpath;
            }

            // DownloadContent reads this session value, so generation must come first in the same
            // session; a later generation replaces it.
            Session["downloadfile"] = content;
            Json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Sends the content stored by GetGSTR6Json_Gen as an attachment named by filenm. There is no
    /// try block here: when nothing is stored, ToString on null throws and no JSON status is
    /// returned.
    /// </summary>
    private void DownloadContent()
    {
        String filenm = nvc["filenm"];
        String content = Session["downloadfile"].ToString();

        Response.Clear();
        Response.ContentType = "application/octet-stream";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + filenm + "\"");
        // Flush sends the headers before the content is written; Response.End then stops the page
        // so that no markup follows the file.
        Response.Flush();
        Response.Write(content);
        Response.End();
    }
    #endregion

    #region -- GSTR6 Comparison --
    /// <summary>
    /// Reads stored return JSON for the given form number through GSTR6Common and wraps it as data;
    /// it sets the page fields and takes the year from the key year, not finyear.
    /// </summary>
    private void ReadGstr6JsonAll()
    {
        try
        {
            FinYear = Convert.ToInt32(nvc["year"]);
            Period = Convert.ToInt32(nvc["period"]);
            CodeNo = Session["GstCodeNo"].ToString();
            FormNo = nvc["FORMNO"];

            objG6 = new GSTR6Common(CodeNo, Period, FinYear);
            // The helper's text is spliced in unquoted, so it must already be valid JSON for the
            // reply to parse.
            Json = objG6.ReadGstr6JsonAll_Ex(FormNo);

            Json = "{\"status\":\"success\",\"data\":" + Json + "}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }
    #endregion region

    #region "--GSTR6 Comparison --"

    /// <summary>
    /// Stores a compare amount for the code number through usp_gst_GSTR1GSTN with QType
    /// UPCompareAmt; the reply is plain text, ok or the exception message, not a JSON envelope.
    /// </summary>
    private void SaveCompareAmt_G6()
    {
        string json = string.Empty;
        int FYear = 0;

        string rd = string.Empty;
        string CodeNo = string.Empty;
        Dictionary<string, object> input = null;
        CommonG6 commonGstn = new CommonG6();

        try
        {
            CodeNo = Session["GstCodeNo"].ToString();
            // int.Parse throws on an absent year, and the catch sends the message as the reply.
            FYear = int.Parse(nvc["year"]);
            rd = nvc["CompareAmt"];

            // An empty value is sent as "0"; an absent key stays null and is passed on as null.
            if (rd == "") rd = "0";
            // json first holds the connection string and is overwritten with the reply text once
            // the call returns.
            json = new Function().GetDatabaseString(DB.ID, FYear);

            input = new Dictionary<string, object>();
            input.Add("@codeno", CodeNo);
            input.Add("@rd", rd);
            input.Add("@QType", "UPCompareAmt");
            commonGstn.ExecuteInsUpdDelProc(json, "usp_gst_GSTR1GSTN", input);
            json = "ok";
        }
        catch (Exception ex)
        {
            json = ex.Message;
        }

        writeToEnd(json);
    }

    /// <summary>
    /// Builds a comparison summary from usp_gst_gstr6comp. sec_sum is the first result set, and
    /// header fields come from the first row of the second set when one exists. The reply is the
    /// bare serialized object or, on failure, the bare exception message.
    /// </summary>
    private void GetSWandGSTNTotCompData()
    {
        string Json = string.Empty;
        int FYear = 0;

        string Period = string.Empty;
        string CodeNo = string.Empty;
        string FormNo = string.Empty;

        string ShowOpt = string.Empty;
        string Sup_type = string.Empty;
        Dictionary<string, object> input = null;

        CommonG6 cGstn = new CommonG6();
        DataSet ds = new DataSet();

        try
        {
            FYear = Convert.ToInt32(nvc["year"]);
            // Period stays text here and is passed to the procedure as a string.
            Period = nvc["period"];
            CodeNo = Session["GstCodeNo"].ToString();
            FormNo = nvc["formno"];

            ShowOpt = nvc["showopt"];
            Sup_type = nvc["supply_type"];

            // Json holds the connection string until the serialized result replaces it.
            Json = new Function().GetDatabaseString(DB.ID, FYear);
            input = new Dictionary<string, object>();
            input.Add("@period", Period);
            input.Add("@codeno", CodeNo);
            input.Add("@FORMNO", FormNo);

            input.Add("@showopt", ShowOpt);
            input.Add("@supply_type", Sup_type);

            // @gstjson is always sent empty for this action.
            input.Add("@gstjson", string.Empty);
            input.Add("@action", "get_sw_gstn_totcompdata");
            ds = cGstn.ExecuteSelectProc(Json, "usp_gst_gstr6comp", input);

            Dictionary<string, object> ditem = new Dictionary<string, object>();
            // gstin and ret_period are always present as null, so the object always has those keys
            // whatever the data.
            ditem.Add("gstin", null);
            ditem.Add("ret_period", null);

            // Header fields are added only when a second set with at least one row exists;
            // otherwise the reply has just gstin, ret_period and sec_sum.
            if (ds.Tables.Count >= 2 && ds.Tables[1].Rows.Count > 0)
            {
                ditem.Add("chksum", ds.Tables[1].Rows[0]["chksum"]);
                ditem.Add("lastGSTNDate", ds.Tables[1].Rows[0]["lastGSTNDate"]);
                ditem.Add("ComapreAmt", ds.Tables[1].Rows[0]["ComapreAmt"]);
                ditem.Add("GSTNAvailable", ds.Tables[1].Rows[0]["GSTNAvailable"]);
                ditem.Add("loadType", ds.Tables[1].Rows[0]["loadType"]);
            }

            // With no result sets at all, Tables[0] throws and the reply becomes the exception
            // message.
            ditem.Add("sec_sum", ds.Tables[0]);

            JsonSerializerSettings ss = new JsonSerializerSettings();
            ss.Formatting = Formatting.None;
            ss.NullValueHandling = NullValueHandling.Include;
            // A dictionary serializes to one object, e.g.
            // {"gstin":null,"ret_period":null,"chksum":...,"sec_sum":[...]}, with no status
            // wrapper.
            Json = JsonConvert.SerializeObject(ditem, ss);
        }
        catch (Exception ex)
        {
            Json = ex.Message;
        }

        writeToEnd(Json);
    }

    /// <summary>
    /// Asks usp_gst_MismatchReportGSTR1 with purpose checkEntries whether rows exist for the
    /// filters. The reply is ENTRYEXISTS when the first result set has any row, OK when it is
    /// empty, and Error on any failure, including an absent year that int.Parse rejects.
    /// </summary>
    private void CheckEntriesPending_G6()
    {
        String json = string.Empty;

        Dictionary<String, Object> parms = null;
        CommonG6 commonGstn = new CommonG6();

        try
        {
            string CodeNo = Session["GstCodeNo"].ToString();
            int FinYear = int.Parse(nvc["year"]);
            string Period = nvc["period"];
            string Purpose = "checkEntries";

            string hd = nvc["hd"];
            string supplyTp = nvc["supply_type"];
            string formNo = nvc["formno"];

            long i = 0;
            DataSet ds = new DataSet();

            // GetDatabaseConnection returns an object whose ConnectionStringWithoutCredentials is
            // what CommonG6 receives here, unlike the GetDatabaseString used by the record
            // handlers.
            string vConnectionString = new Function().GetDatabaseConnection(DB.ID, FinYear).ConnectionStringWithoutCredentials;
            parms = new Dictionary<string, object>();
            parms.Add("@codeno", CodeNo);
            parms.Add("@purpose", Purpose);
            parms.Add("@finyear", FinYear);
            parms.Add("@period", Period);

            parms.Add("@invtype", hd);
            parms.Add("@supplytype", supplyTp);
            parms.Add("@formNo", formNo);

            ds = commonGstn.ExecuteSelectProc(vConnectionString, "usp_gst_MismatchReportGSTR1", parms);

            // Only the row count of the first set matters; its columns are not read.
            i = ds.Tables[0].Rows.Count;
            if (i > 0)
                json = "ENTRYEXISTS";
            else
                json = "OK";
        }
        catch (Exception)
        {
            json = "Error";
        }
        writeToEnd(json);
    }

    private void GSTR6Mismatch()
    {
        string Json = string.Empty;
        Dictionary<string, object> input = null;

        CommonG6 com = new CommonG6();

        try
        {
            string CodeNo = Session["GstCodeNo"].ToString();
            int FinYear = int.Parse(nvc["year"]);
            string Period = nvc["period"];
            string Purpose = nvc["purpose"];
            string InvType = nvc["invtype"];
            string SupplyType = nvc["supplytype"];
            // The match filter defaults to D only when the Matchfilter key is absent; an empty
            // value present in the request replaces the default.
            string MatchFilter = "D";

            if (nvc["Matchfilter"] != null)
                MatchFilter = nvc["Matchfilter"];
            // The key ShowGSTComapre is read as spelled and sent as @showopt.
            string ShowOpt = nvc["ShowGSTComapre"];
            string FormNo = nvc["formno"];

            DataSet ds = new DataSet();

            string vConnectionString = new Function().GetDatabaseConnection(DB.ID, FinYear).ConnectionStringWithoutCredentials;

            input = new Dictionary<string, object>();
            input.Add("@codeno", CodeNo);
            input.Add("@purpose", Purpose);
            input.Add("@finyear", FinYear);
            input.Add("@period", Period);

            // ITCRVSL becomes ITCRVSL1 before it is sent, so the procedure never receives the bare
            // ITCRVSL.
            if (InvType == "ITCRVSL")
                InvType = "ITCRVSL1";

            input.Add("@invtype", InvType);
            input.Add("@supplytype", SupplyType);
            input.Add("@Matchfilter", MatchFilter);
            input.Add("@showopt", ShowOpt);
            input.Add("@formNo", FormNo);

            string strprodName = "";
            // This check runs after the remap, so only the exact value ISD selects the GSTR6
            // procedure and adds @qury_action.
            if (InvType == "ISD")
            {
                input.Add("@qury_action", "isd_cmpr_det");
                strprodName = "usp_gst_Mismatch_GSTR6";
            }
            else
                strprodName = "usp_gst_MismatchReportGSTR1";

            ds = com.ExecuteSelectProc(vConnectionString, strprodName, input);

            // Tables[0] is renamed without a count check; an empty DataSet throws and the failed
            // envelope is written instead.
            ds.Tables[0].TableName = "table1";
            if (ds.Tables.Count > 1)
                ds.Tables[1].TableName = "table2";
            if (ds.Tables.Count > 2)
                ds.Tables[2].TableName = "table3";

            JsonSerializerSettings ss = new JsonSerializerSettings();
            ss.Formatting = Formatting.None;
            ss.NullValueHandling = NullValueHandling.Include;
            Json = JsonConvert.SerializeObject(ds, ss);
            Json = "{\"status\":\"success\", \"data\":" + Json + "}";

        }
        catch (Exception er)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + er.Message + "\"}";
        }
        // Writes with Response.Write instead of writeToEnd, so the response is neither cleared nor
        // ended here.
        Response.Write(Json);
    }

    /// <summary>
    /// Applies a user's action from the comparison grid to one row. ISD rows go to
    /// GSTR6Common.InsUpdISDData with the whole request collection; all other types go to
    /// usp_gst_MismatchReportGSTR1 with purpose SaveAction and the row's InvId and autoid.
    /// </summary>
    private void InsUpdateG6DataFromGrid()
    {
        string Json = "";
        try
        {
            String CodeNo = Session["GstCodeNo"].ToString();
            int FinYear = int.Parse(nvc["year"]);
            int Period = int.Parse(nvc["period"]);
            // Only the exact string ISD takes the GSTR6Common path.
            string InvType = nvc["invtype"];

            if (InvType == "ISD")
            {
                objG6 = new GSTR6Common(CodeNo, Period, FinYear);
                objG6.InsUpdISDData(nvc);

                // writeToEnd clears the response, writes the still-empty Json and ends the
                // request, so for ISD the client receives an empty body.
                writeToEnd(Json);
            }
            else
            {
                string ActionToApply = nvc["ActionToapply"];
                string InvId = nvc["InvId"];
                string AutoId = nvc["autoid"];
                string SupplyType = nvc["supplytype"];
                string FormNo = nvc["FormNo"];

                // ActionToapply travels as ValueToSave, and the row is identified by invid
                // together with autoid.
                object[,] parms = {   
                                   {"codeno",CodeNo},
                                    {"purpose","SaveAction"},
                                    {"finyear",FinYear},
                                    {"period",Period},
                                    {"invid",InvId},
                                    {"InvType",InvType },
                                    {"supplytype",SupplyType },
                                    {"ValueToSave",ActionToApply},
                                    {"autoid",AutoId},
                                    {"FormNo",FormNo}
                                };

                ClsComnFunAll objcomfunc_all = new ClsComnFunAll();
                objcomfunc_all.ExecNonQry_Comm("usp_gst_MismatchReportGSTR1", DB.ID, FinYear, parms);

            }
            Json = "{ \"status\":\"success\"}";
        }
        catch (Exception er)
        {
            Json = "{ \"status\":\"failed\",\"data\":\"" + er.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Replaces statuses for many rows in one call. The old bulk statuses are deleted, the posted
    /// rows are bulk-copied into tbl_gst_bulkInvoiceStatus with the request keys stamped on each
    /// row, and usp_gst_updateBulkInvoiceStatus then runs for the same keys. ISD rows take the
    /// GSTR6Common path instead.
    /// </summary>
    private void updateBulkStatus_G6()
    {
        // Json starts as the success envelope and is replaced only on failure.
        string Json = "{ \"status\":\"success\"}";
        try
        {
            // The form collection is turned back into text and URL-decoded; the result must be
            // JSON that Newtonsoft can read as a DataSet, e.g. {"Table":[{"invid":"1"}]}.
            string datastring = Request.Form.ToString();
            datastring = HttpUtility.UrlDecode(datastring);

            if (nvc["invtype"] == "ISD")
            {
                // This path reads the key finYear, not finyear or year; int.Parse throws when it
                // or period is absent.
                objG6 = new GSTR6Common(Session["GstCodeNo"].ToString(), int.Parse(nvc["period"]), int.Parse(nvc["finYear"]));
                objG6.InsUpdISDData(nvc);

                // The request ends inside writeToEnd, so control does not reach the bulk path
                // below.
                writeToEnd(Json);

                return;
            }

            Dictionary<string, object> input = null;
            CommonG6 commonGstn = new CommonG6();
            bool UpdateAll = false;

            // UpdateAll is true only when ActionToapply and invtype are both absent and FromResp
            // is exactly Y; statuses are then handled for both b2b and cdn.
            if (nvc["ActionToapply"] == null && nvc["invtype"] == null && nvc["FromResp"] != null && nvc["FromResp"] == "Y")
                UpdateAll = true;

            string CodeNo = Session["GstCodeNo"].ToString();
            int FinYear = int.Parse(nvc["finYear"]);

            string Supply_Type = nvc["supply_type"];
            string Period = nvc["period"];
            string FormNo = nvc["FormNo"];

            string vConnectionString = new Function().GetDatabaseConnection(DB.ID, FinYear).ConnectionStringWithoutCredentials;
            // In UpdateAll mode the action and type are empty strings, and no row columns are
            // added for them.
            string ActionToapply = (UpdateAll == false ? nvc["ActionToapply"] : "");
            string invtype = (UpdateAll == false ? nvc["invtype"] : "");

            // Old statuses are deleted before the new rows are copied in, for one type or for b2b
            // and cdn in turn.
            if (UpdateAll == false)
            {
                deleteOldStatus(CodeNo, Period, Supply_Type, invtype, FinYear, vConnectionString, FormNo);
            }
            else
            {
                deleteOldStatus(CodeNo, Period, Supply_Type, "b2b", FinYear, vConnectionString, FormNo);
                deleteOldStatus(CodeNo, Period, Supply_Type, "cdn", FinYear, vConnectionString, FormNo);
            }

            // The first table of the posted DataSet holds the rows; the request-level values are
            // added as extra columns so that each copied row carries its own keys.
            DataSet dataset = JsonConvert.DeserializeObject<DataSet>(datastring);
            dataset.Tables[0].Columns.Add("codeno");
            dataset.Tables[0].Columns.Add("period");
            dataset.Tables[0].Columns.Add("supply_type");
            dataset.Tables[0].Columns.Add("formNo");

            if (UpdateAll == false)
            {
                dataset.Tables[0].Columns.Add("invtype");
                dataset.Tables[0].Columns.Add("ActionToapply");
            }

            dataset.Tables[0].AcceptChanges();

            // Every row gets the same code number, period, supply type and form number, and in
            // single-type mode also the same action and type.
            for (int i = 0; i < dataset.Tables[0].Rows.Count; i++)
            {
                dataset.Tables[0].Rows[i]["codeno"] = CodeNo;
                dataset.Tables[0].Rows[i]["period"] = Period;
                dataset.Tables[0].Rows[i]["supply_type"] = Supply_Type;
                dataset.Tables[0].Rows[i]["formNo"] = FormNo;

                if (UpdateAll == false)
                {
                    dataset.Tables[0].Rows[i]["ActionToapply"] = ActionToapply;
                    dataset.Tables[0].Rows[i]["invtype"] = invtype;
                }
            }

            dataset.Tables[0].AcceptChanges();
            // SqlBulkCopy opens its own connection from the string and runs apart from the
            // procedure calls before and after it.
            using (SqlBulkCopy copy = new SqlBulkCopy(vConnectionString))
            {
                copy.DestinationTableName = "tbl_gst_bulkInvoiceStatus";
                // The timeout is in seconds, so a large post may run for up to 1000 seconds.
                copy.BulkCopyTimeout = 1000;
                // Columns map by identical name, so every column of the posted table, the added
                // ones included, must exist in tbl_gst_bulkInvoiceStatus or the copy fails.
                string[] colmap = getmap(dataset.Tables[0]);
                foreach (string row in colmap)
                {
                    string[] cols = row.Split(',');
                    copy.ColumnMappings.Add(cols[0], cols[1]);
                }
                // All rows of the first table are sent in one WriteToServer call.
                copy.WriteToServer(dataset.Tables[0]);
                copy.ColumnMappings.Clear();
                copy.Close();
            }

            if (UpdateAll == false)
            {
                SaveStatusinDb(CodeNo, Period, Supply_Type, invtype, FinYear, vConnectionString, FormNo);
            }
            else
            {
                // Both types are saved in the same order as they were deleted. usp_gst_getBulkData
                // then runs with QType 13 and a form number chosen from the supply type: out gives
                // GSTR1, anything else GSTR2.
                SaveStatusinDb(CodeNo, Period, Supply_Type, "b2b", FinYear, vConnectionString, FormNo);
                SaveStatusinDb(CodeNo, Period, Supply_Type, "cdn", FinYear, vConnectionString, FormNo);

                input = new Dictionary<string, object>();
                input.Add("@CodeNo", CodeNo);
                input.Add("@QType", 13);
                input.Add("@YearId", FinYear);
                input.Add("@Period", Period);
                input.Add("@formNo", (Supply_Type == "out" ? "GSTR1" : "GSTR2"));
                commonGstn.ExecuteInsUpdDelProc(vConnectionString, "usp_gst_getBulkData", input);
            }
        }
        catch (Exception er)
        {
            Json = "{ \"status\":\"failed\", \"data\":\"" + er.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Removes the stored bulk statuses for one code number, period, invoice type, supply type and
    /// form number through purpose DeleteBulkUpdate in usp_gst_MismatchReportGSTR1.
    /// </summary>
    private void deleteOldStatus(string codeno, string period, string supply_type, string invtype, int year, string connstring, string FormNo)
    {
        Dictionary<string, object> input = null;
        CommonG6 com = new CommonG6();

        input = new Dictionary<string, object>();
        input.Add("@codeno", codeno);
        input.Add("@purpose", "DeleteBulkUpdate");
        input.Add("@finyear", year);
        input.Add("@period", period);
        input.Add("@InvType", invtype);
        input.Add("@supplytype", supply_type);
        input.Add("@formNo", FormNo);
        // Uses the connection string passed in, so it works on the same database as the bulk copy
        // that follows.
        com.ExecuteInsUpdDelProc(connstring, "usp_gst_MismatchReportGSTR1", input);
    }

    /// <summary>
    /// Runs usp_gst_updateBulkInvoiceStatus for one invoice type after the bulk copy; the year is
    /// not passed, it only selects the connection string the caller supplies.
    /// </summary>
    private void SaveStatusinDb(string codeno, string period, string supply_type, string invtype, int year, string connstring, string FormNo)
    {
        Dictionary<string, object> input = null;
        CommonG6 com = new CommonG6();

        input = new Dictionary<string, object>();
        input.Add("@codeno", codeno);
        input.Add("@period", period);
        input.Add("@InvType", invtype);
        input.Add("@supplytype", supply_type);
        input.Add("@formNo", FormNo);
        com.ExecuteInsUpdDelProc(connstring, "usp_gst_updateBulkInvoiceStatus", input);
    }

    /// <summary>
    /// Builds source,destination pairs with the same name on both sides, e.g. columns invid and
    /// codeno give "invid,invid" and "codeno,codeno". The caller splits each pair on the comma, so
    /// column names must not contain one.
    /// </summary>
    private string[] getmap(System.Data.DataTable tb)
    {
        string[] vals = new string[tb.Columns.Count];
        for (int i = 0; i < tb.Columns.Count; i++)
            vals[i] = tb.Columns[i].ColumnName + "," + tb.Columns[i].ColumnName;

        return vals;
    }

    #endregion "--GSTR6 Comparison --"

    #region -- GSTN Data & Summary --
    /// <summary>
    /// Fetches data for the form number and GSTIN through GSTR6Common, passing the whole request
    /// collection, and wraps the result in the envelope.
    /// </summary>
    private void GetG6WOTPData()
    {
        try
        {
            CodeNo = Session["GstCodeNo"].ToString();
            // Convert.ToInt16 limits year and period to the Int16 range; larger numbers throw
            // OverflowException and give a failed reply.
            FinYear = Convert.ToInt16(nvc["finyear"]);
            Period = Convert.ToInt16(nvc["period"]);
            GSTIN = nvc["gstin"];
            FormNo = nvc["formno"];

            objG6 = new GSTR6Common(CodeNo, Period, FinYear);
            Json = objG6.GetG6WOTPData_Ex(FormNo, GSTIN, nvc);

            // A result containing a brace is spliced in raw; any other text, a message for
            // instance, is quoted, e.g. "none" gives {"status":"success","data":"none"}.
            if (!string.IsNullOrEmpty(Json) && Json.Contains("{"))
                Json = "{\"status\":\"success\",\"data\":" + Json + "}";
            else
                Json = "{\"status\":\"success\",\"data\":\"" + Json + "\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Deletes the stored data for the form number through DeleteGSTNDataG6_Ex; the success reply
    /// carries no data.
    /// </summary>
    private void DeleteGSTNDataG6()
    {
        try
        {
            CodeNo = Session["GstCodeNo"].ToString();
            FinYear = Convert.ToInt16(nvc["finyear"]);
            Period = Convert.ToInt16(nvc["period"]);
            FormNo = nvc["formno"];

            objG6 = new GSTR6Common(CodeNo, Period, FinYear);
            objG6.DeleteGSTNDataG6_Ex(FormNo);
            Json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Gets summary JSON for the form number and the gstJsonTag value and splices it in raw, so the
    /// helper must return valid JSON.
    /// </summary>
    private void GetG6SummaryJson()
    {
        try
        {
            CodeNo = Session["GstCodeNo"].ToString();
            FinYear = Convert.ToInt16(nvc["finyear"]);
            Period = Convert.ToInt16(nvc["period"]);
            FormNo = nvc["formno"];

            objG6 = new GSTR6Common(CodeNo, Period, FinYear);
            String res = objG6.GetG6SummaryJson_Ex(FormNo, nvc["gstJsonTag"]);

            Json = "{\"status\":\"success\",\"data\":" + res + "}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    /// <summary>
    /// Like GetG6SummaryJson but without a form number; only gstJsonTag is passed to select the
    /// summary.
    /// </summary>
    private void GetG6SummaryWOTP()
    {
        try
        {
            CodeNo = Session["GstCodeNo"].ToString();
            FinYear = Convert.ToInt16(nvc["finyear"]);
            Period = Convert.ToInt16(nvc["period"]);

            objG6 = new GSTR6Common(CodeNo, Period, FinYear);
            String res = objG6.GetG6SummaryWOTP_Ex(nvc["gstJsonTag"]);

            Json = "{\"status\":\"success\",\"data\":" + res + "}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    #endregion -- GSTN Data & Summary --

    /// <summary>
    /// Asks GSTR6Common to update names for the given supply type; the year comes from the key
    /// year, and the reply carries no data.
    /// </summary>
    private void UpdNameInISDGet()
    {
        try
        {
            FinYear = Convert.ToInt32(nvc["year"]);
            Period = Convert.ToInt32(nvc["period"]);
            CodeNo = Session["GstCodeNo"].ToString();

            String supplyTp = nvc["supply_type"];

            objG6 = new GSTR6Common(CodeNo, Period, FinYear);
            objG6.UpdNameInISDGet_Ex(supplyTp);

            Json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            Json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(Json);
    }

    #region -- Utility Function -- 
    /// <summary>
    /// Common exit for the handlers. Clear discards anything already buffered, page markup
    /// included, so only content is sent. Response.End then stops the page by raising
    /// ThreadAbortException; inside a try that exception passes through the catch blocks and is
    /// raised again at their end, so code after the call does not run.
    /// </summary>
    void writeToEnd(String content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }
    #endregion
}
