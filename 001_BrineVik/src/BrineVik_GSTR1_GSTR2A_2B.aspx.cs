/*
 * Works as a JSON endpoint for the GSTR-2A vs 2B comparison screen. Page_Load reads the raw
 * request body as a JSON object and routes on its "dispatch" value to one handler. The handlers
 * load quarterly filing options, rebuild and match the comparison data, return filtered levels of
 * the comparison, or save remarks. Each handler opens a year-specific connection from the
 * request's "year" and writes either a success object or {"status":"failed","error":...}. Database
 * failures are detected through the connection's LastError text rather than through exceptions.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Specialized;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EvraNia.CommFunctions;

using GSTExtLib;
using GSTRJson;

public partial class BrineVik_GSTR1_GSTR2A_2B : System.Web.UI.Page
{

    private string reqJson;
    private JObject reqJsonObject;
    private NameValueCollection reqQueryString;

    /// <summary>
    /// Read from the session on every access, so each query uses the session's current code number;
    /// the session must hold GstCodeNo, because ToString is called on it directly.
    /// </summary>
    private string sCodeno
    {
        get { return Session["GstCodeNo"].ToString(); }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Clearing first means the response holds only the JSON one handler writes.
        Response.Clear();
        Response.ContentType = "application/json";
        using (Stream receiveStream = Request.InputStream)
        {
            reqJson = new StreamReader(receiveStream).ReadToEnd();
        }
        // An empty body leaves reqJsonObject null, and the request then ends with an empty
        // response.
        if (!String.IsNullOrEmpty(reqJson))
            reqJsonObject = JsonConvert.DeserializeObject<JObject>(reqJson);

        reqQueryString = new NameValueCollection(Request.QueryString);

        if (reqJsonObject != null && reqJsonObject.Property("dispatch") != null)
        {
            // Matching is case-insensitive because the value is lowercased; an unknown dispatch
            // writes nothing.
            switch (reqJsonObject.Property("dispatch").Value.ToObject<string>().ToLower())
            {
                case "options":
                    doLoadDefaultOptions();
                    break;
                case "load":
                    doLoadSQLRecords();
                    break;
                // All three display levels go to one handler, which passes the dispatch string on
                // to the procedure.
                case "display-1":
                case "display-2":
                case "display-3":
                    doDisplayLevelWise();
                    break;
                case "remarksave":
                    doRemarkSave();
                    break;
            }
        }
        // Ends the request right after the handler's output, so no page markup is appended to the
        // JSON.
        Response.End();
    }

    private void doLoadDefaultOptions()
    {
        int year = reqJsonObject.Property("year").Value.ToObject<int>();
        dataConnSQL oDB = new dataConnSQL(sSoftwares.SftGSTR, year);

        SqlParameter[] parms = null;

        var tmpParms = new System.Collections.Generic.List<SqlParameter>();
        tmpParms.Add(new SqlParameter("@Codeno", sCodeno));
        parms = tmpParms.ToArray();

        // Each quarter's option falls back to 'M' when the stored value is NULL.
        String query = "Select IsNull(Qtr1Opt,'M') [Op1], IsNull(Qtr2Opt,'M') [Op2], IsNull(Qtr3Opt,'M') [Op3], IsNull(Qtr4Opt,'M') [Op4] From dbo.tbl_gst_ginfo Where codeno=@Codeno;";

        DataSet ds = oDB.FillDataset(query, CommandType.Text, parms);

        if (!String.IsNullOrEmpty(oDB.LastError))
        {
            JObject jResult = new JObject();
            jResult.Add("status", "failed");
            jResult.Add("error", oDB.LastError);

            Response.Write(JsonConvert.SerializeObject(jResult));
            return;
        }
        // The DataSet is serialized into the "data" property of a hand-built envelope, so each
        // result table is an array of row objects.
        Response.Write("{ \"status\": \"success\", \"data\": " + JsonConvert.SerializeObject(ds) + " }");
    }

    private void doRemarkSave()
    {
        int year = reqJsonObject.Property("year").Value.ToObject<int>();
        // Items are saved one at a time; the first failure writes the error and returns, and any
        // items already saved stay updated.
        JArray thisJarr = reqJsonObject.Property("items").Value.ToObject<JArray>();
        dataConnSQL oDB = new dataConnSQL(sSoftwares.SftGSTR, year);
        foreach (JObject jval in thisJarr)
        {
            int Id = jval.Property("Id").Value.ToObject<int>();
            int intPeriod = jval.Property("Period").Value.ToObject<int>();
            int intSrcDB = jval.Property("SourceDB").Value.ToObject<int>();
            String strSrc = jval.Property("RowOf").Value.ToObject<string>();
            String strNature = jval.Property("Nature").Value.ToObject<string>();
            String strRemark = jval.Property("Remark").Value.ToObject<string>();

            String strQuery = "Update [dbo].[tbl_Gst_GSTR2A_vs_2B_Summary] Set [Remark]=@Remark Where Codeno=@code And [Source]=@src And [Nature]=@nature And [Id]=@id And [period]=@period And [Year]=@year;";
            // Both updates run as one batch per item: the summary row keyed by Source, Nature, Id,
            // period and Year, and the tempdb detail row keyed by source, identityid, sourcedb and
            // period. In both, the item's SourceDB is matched against the year column, while the
            // request's year only selects the database.
            strQuery += "Update [tempdb].[dbo].[tbl_Gst_GSTR2A_vs_2B] Set [Remark]=@Remark Where Codeno=@code And [source]=@src And [identityid]=@id And [sourcedb]=@year And [period]=@period;";

            oDB.ExecuteNonQuery(strQuery, CommandType.Text            , new SqlParameter("@code", sCodeno)
                                                                        , new SqlParameter("@src", strSrc)
                                                                        , new SqlParameter("@nature", strNature)
                                                                        , new SqlParameter("@id", Id)
                                                                        , new SqlParameter("@period", intPeriod)
                                                                        , new SqlParameter("@year", intSrcDB)
                                                                        , new SqlParameter("@Remark", strRemark)
            );
            if (!String.IsNullOrEmpty(oDB.LastError))
            {
                JObject jResult = new JObject();
                jResult.Add("status", "failed");
                jResult.Add("error", oDB.LastError);

                Response.Write(JsonConvert.SerializeObject(jResult));
                return;
            }
        }
        // An empty items array reaches this line without touching the database and still reports
        // success.
        Response.Write("{ \"status\": \"success\" }");
    }

    private void doLoadSQLRecords()
    {

        int year = reqJsonObject.Property("year").Value.ToObject<int>();
        dataConnSQL oDB = new dataConnSQL(sSoftwares.SftGSTR, year);
        // Runs the procedure with "load" and then with "matching", in that order; matching runs
        // only if the load step left no LastError.
        oDB.ExecuteNonQuery("usp_Gst_GSTR2A_vs_2B", CommandType.StoredProcedure, new SqlParameter("@Codeno", sCodeno)
                                                                                                                , new SqlParameter("@dispatch", "load")
                                                                                                                );
        if (!String.IsNullOrEmpty(oDB.LastError))
        {
            JObject jResult = new JObject();
            jResult.Add("status", "failed");
            jResult.Add("error", oDB.LastError);

            Response.Write(JsonConvert.SerializeObject(jResult));
            return;
        }
        oDB.ExecuteNonQuery("usp_Gst_GSTR2A_vs_2B", CommandType.StoredProcedure, new SqlParameter("@Codeno", sCodeno)
                                                                                                                , new SqlParameter("@dispatch", "matching")
                                                                                                                );
        if (!String.IsNullOrEmpty(oDB.LastError))
        {
            JObject jResult = new JObject();
            jResult.Add("status", "failed");
            jResult.Add("error", oDB.LastError);

            Response.Write(JsonConvert.SerializeObject(jResult));
            return;
        }
        Response.Write("{ \"status\": \"success\" }");
    }

    private void doDisplayLevelWise()
    {
        String dispatch = reqJsonObject.Property("dispatch").Value.ToObject<string>().ToLower();
        int year = reqJsonObject.Property("year").Value.ToObject<int>();

        dataConnSQL oDB = new dataConnSQL(sSoftwares.SftGSTR, year);

        JObject jObj = reqJsonObject.Property("filters").Value.ToObject<JObject>();

        var tmpParms = new System.Collections.Generic.List<SqlParameter>();
        tmpParms.Add(new SqlParameter("@Codeno", sCodeno));
        tmpParms.Add(new SqlParameter("@dispatch", dispatch));
        // period, status and matchin are required integers in "filters"; a missing one throws
        // before the database is called.
        tmpParms.Add(new SqlParameter("@filter_period", jObj.Property("period").Value.ToObject<int>()));
        tmpParms.Add(new SqlParameter("@filter_status", jObj.Property("status").Value.ToObject<int>()));
        tmpParms.Add(new SqlParameter("@filter_matchin", jObj.Property("matchin").Value.ToObject<int>()));
        // display-2 adds a nature filter, and display-3 adds nature and ctin; display-1 sends only
        // the three common filters.
        if (dispatch == "display-2")
            tmpParms.Add(new SqlParameter("@filter_nature", jObj.Property("nature").Value.ToObject<string>()));

        if (dispatch == "display-3")
        {
            tmpParms.Add(new SqlParameter("@filter_nature", jObj.Property("nature").Value.ToObject<string>()));
            tmpParms.Add(new SqlParameter("@filter_ctin", jObj.Property("ctin").Value.ToObject<string>()));
        }


        DataSet oDS = oDB.FillDataset("usp_Gst_GSTR2A_vs_2B", CommandType.StoredProcedure, tmpParms.ToArray());

        if (!String.IsNullOrEmpty(oDB.LastError))
        {
            JObject jResult = new JObject();
            jResult.Add("status", "failed");
            jResult.Add("error", oDB.LastError);

            Response.Write(JsonConvert.SerializeObject(jResult));
            return;
        }

        Response.Write("{ \"status\": \"success\", \"data\": " + JsonConvert.SerializeObject(oDS) + " }");
    }

}
