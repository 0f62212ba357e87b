/*
 * Serves a session-aware HTTP endpoint that reports a client's GST turnover for one financial
 * year, split by schedule, filter and month, from a per-year SQL Server database picked through
 * GetDatabaseString. ProcessRequest stores the query string, the raw request body and the client
 * code in fields, then dispatches on the action parameter to one method, which runs stored
 * procedures or SQL and writes a JSON reply. getAnnualTurnOverData is the shared core: it fills
 * ctableData, and getAnnualTurnoverOnly reuses it by rewriting the post field before each call and
 * adding up the yearly totals. For the b2cs and at schedules it also rebuilds the effect of
 * amendments month by month, using RateDiffCalculator to compare amended values with the original
 * invoices. The handler keeps per-request state in fields and reports itself as not reusable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvraNia.Function;
using GSTRJson;
using System.Security.Cryptography;
using EvraNia.CommFunctions;

/// <summary>
/// Implements the read-only session interface so that the client code can be read from the session.
/// </summary>
public class AnnualTurnOverViewNew : IHttpHandler, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Copy of the query string. The action, year and codeno values are read from it.
    /// </summary>
    NameValueCollection nvc;
    /// <summary>
    /// Raw request body, parsed as JSON by the action methods. getAnnualTurnoverOnly overwrites it
    /// with its own schedule and filter bodies before each inner call.
    /// </summary>
    StringBuilder post;
    /// <summary>
    /// Kept so that every action method can write its JSON reply.
    /// </summary>
    HttpContext context;

    /// <summary>
    /// Result grid of the most recent getAnnualTurnOverData call. Each call replaces it with a new
    /// table, so callers copy it before making the next call.
    /// </summary>
    DataTable ctableData;

    string codeno;
    /// <summary>
    /// Scratch integer that the list methods use to hold the parsed month when mapping it to a
    /// quarter.
    /// </summary>
    int i0;
    /// <summary>
    /// Receives a text form of the last list or rate-wise stored procedure call.
    /// </summary>
    string exec_command = string.Empty;

    public void ProcessRequest(HttpContext context)
    {
        // Must be set before dispatching, because every action writes through this field.
        this.context = context;

        nvc = new NameValueCollection(context.Request.QueryString);

        using (StreamReader reader = new StreamReader(context.Request.InputStream))
        {
            // The whole body is read once here. Every action parses this text rather than the
            // request stream.
            post = new StringBuilder(reader.ReadToEnd());
            reader.Close();
        }

        // The session value wins. The query-string codeno is used only when the session holds none
        // or an empty value. If neither is present, codeno stays null.
        if (System.Web.HttpContext.Current.Session["GstCodeNo"] != null)
            codeno = System.Web.HttpContext.Current.Session["GstCodeNo"].ToString();

        if (String.IsNullOrEmpty(codeno) && !String.IsNullOrEmpty(nvc["codeno"]))
            codeno = nvc["codeno"];

        // An unknown or missing action writes nothing, which leaves an empty response. Only
        // turnover, sh_list (from its query onward) and get_sumrycmpr3bg1book turn failures into a
        // failed JSON status. The other actions let exceptions escape the handler.
        switch (nvc["action"])
        {
            case "getdata":
                // Passing true makes the method write its grid as JSON. Passing false only fills
                // ctableData.
                getAnnualTurnOverData(true);
                break;
            case "ratewise":
                getAnnualTurnOverDataRateWise();
                break;
            case "filing_type":
                // Answers whether the client files quarterly, which decides how the list actions
                // interpret the period.
                getFilingType(true);
                break;
            case "dtl_list":
                OpenDetailedList();
                break;

            // Only runs the rectify procedure and replies with success.
            case "update_calc":
                UpdateCalculation(true);
                break;
            case "sh_list":
                OpenVouchersList();
                break;
            case "turnover":
                // Goes through the wrapper so that errors come back as JSON.
                getAnnualTurnoverOnly_new();
                break;
            case "get_sumrycmpr3bg1book":
                GetSumryOfCmpr3BG1Book();
                break;
                
        }
    }

    private void getAnnualTurnoverOnly_new()
    {
        // Any failure, including one thrown after output was buffered, clears the response and
        // returns status failed with the exception message.
        try
        {
            getAnnualTurnoverOnly();
        }
        catch (Exception ex)
        {
            JObject outData = new JObject();
            outData.Add("status", "failed");
            outData.Add("error", ex.Message);
            context.Response.Clear();
            context.Response.ContentType = "application/json";
            context.Response.Write(JsonConvert.SerializeObject(outData));
            return;
        }
    }
   
    /// <summary>
    /// Computes the annual turnover. It calls getAnnualTurnOverData once per schedule and filter
    /// pair, takes each result's yearly total from the gstrval row, stores the sum in
    /// tbl_gst_TurnOver_All and returns the stored row. The year must be in the query string. The
    /// request body plays no part, because post is replaced before every call.
    /// </summary>
    void getAnnualTurnoverOnly()
    {
        string outData = null;

        // update any calculation mistakes.
        UpdateCalculation(false);

        // Each block swaps in a synthetic body naming one schedule and filter, because
        // getAnnualTurnOverData reads those two values only from post. The sixteen blocks below
        // differ only in that pair.
        DataTable b2b = null;
        post = new StringBuilder("{ \"schedule\":\"b2b\",\"filter\":\"b2b-only\" }");
        getAnnualTurnOverData(false);
        // b2b was found, let's consider it.
        b2b = ctableData.Copy();

        DataTable b2brcm = null;
        post = new StringBuilder("{ \"schedule\":\"b2b\",\"filter\":\"b2b-rcm\" }");
        getAnnualTurnOverData(false);
        // b2brcm was found, let's consider it.
        b2brcm = ctableData.Copy();

        DataTable b2cl = null;
        post = new StringBuilder("{ \"schedule\":\"b2cl\",\"filter\":\"\" }");
        getAnnualTurnOverData(false);
        // b2cl was found, let's consider it.
        b2cl = ctableData.Copy();

        DataTable b2cs = null;
        // Unlike the other pairs, b2cs also runs the amendment rebuild branch. That branch clears
        // and refills a tempdb table and queries the invoice tables for each month.
        post = new StringBuilder("{ \"schedule\":\"b2cs\",\"filter\":\"\" }");
        getAnnualTurnOverData(false);
        // b2cs was found, let's consider it.
        b2cs = ctableData.Copy();

        DataTable expwpt = null;
        post = new StringBuilder("{ \"schedule\":\"exp\",\"filter\":\"exp-wpt\" }");
        getAnnualTurnOverData(false);
        // expwpt was found, let's consider it.
        expwpt = ctableData.Copy();

        DataTable expwopt = null;
        post = new StringBuilder("{ \"schedule\":\"exp\",\"filter\":\"exp-wopt\" }");
        getAnnualTurnOverData(false);
        // expwopt was found, let's consider it.
        expwopt = ctableData.Copy();

        DataTable sezwpt = null;
        post = new StringBuilder("{ \"schedule\":\"b2b\",\"filter\":\"sez-wpt\" }");
        getAnnualTurnOverData(false);
        // sezwpt was found, let's consider it.
        sezwpt = ctableData.Copy();

        DataTable sezwopt = null;
        post = new StringBuilder("{ \"schedule\":\"b2b\",\"filter\":\"sez-wopt\" }");
        getAnnualTurnOverData(false);
        // sezwopt was found, let's consider it.
        sezwopt = ctableData.Copy();

        DataTable sezEou = null;
        post = new StringBuilder("{ \"schedule\":\"b2b\",\"filter\":\"eou\" }");
        getAnnualTurnOverData(false);
        // sezEou was found, let's consider it.
        sezEou = ctableData.Copy();

        DataTable nilExmpt = null;
        post = new StringBuilder("{ \"schedule\":\"nil\",\"filter\":\"exempt\" }");
        getAnnualTurnOverData(false);
        // nilExmpt was found, let's consider it.
        nilExmpt = ctableData.Copy();

        DataTable nilNil = null;
        post = new StringBuilder("{ \"schedule\":\"nil\",\"filter\":\"nil\" }");
        getAnnualTurnOverData(false);
        // nilNil was found, let's consider it.
        nilNil = ctableData.Copy();

        DataTable nilNilGst = null;
        post = new StringBuilder("{ \"schedule\":\"nil\",\"filter\":\"nongst\" }");
        getAnnualTurnOverData(false);
        // nilNilGst was found, let's consider it.
        nilNilGst = ctableData.Copy();

        DataTable cdnr = null;
        post = new StringBuilder("{ \"schedule\":\"cdnr\",\"filter\":\"cdnr\" }");
        getAnnualTurnOverData(false);
        // cdnr was found, let's consider it.
        cdnr = ctableData.Copy();

        DataTable cdnurb2cl = null;
        post = new StringBuilder("{ \"schedule\":\"cdnur\",\"filter\":\"cdnur-b2cl\" }");
        getAnnualTurnOverData(false);
        // cdnurb2cl was found, let's consider it.
        cdnurb2cl = ctableData.Copy();

        DataTable cdnurexpwpt = null;
        post = new StringBuilder("{ \"schedule\":\"cdnur\",\"filter\":\"cdnur-exp-wpt\" }");
        getAnnualTurnOverData(false);
        // cdnurexpwpt was found, let's consider it.
        cdnurexpwpt = ctableData.Copy();

        DataTable cdnurexpwopt = null;
        post = new StringBuilder("{ \"schedule\":\"cdnur\",\"filter\":\"cdnur-exp-wopt\" }");
        getAnnualTurnOverData(false);
        // cdnurexpwopt was found, let's consider it.
        cdnurexpwopt = ctableData.Copy();

        // Tat is never given a value from any schedule, so it stays zero in the sum.
        decimal Tb2b = 0, Tb2brcm = 0, Tb2cl = 0, Tb2cs = 0, Texportwpt = 0, Texportwopt = 0, TsezWpt = 0,
                 TsezWopt = 0, TsezEou = 0, TnilExmt = 0, TnilNil = 0, TnilNilGst = 0, Tcdnr = 0, Tcdnurb2cl = 0,
                 Tcdnurexpwpt = 0, Tcdnurexpwopt = 0, Tat = 0;

        DataView dv = null; //just an instance to get gstrval (net taxable value).
        // b2b
        dv = b2b.DefaultView;
        // The yearly total sits in column 99, the name getAnnualTurnOverData gives to the tot
        // column. A missing gstrval row or an unparsable value leaves that schedule's total at
        // zero.
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out Tb2b);

        // b2brcm
        dv = b2brcm.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out Tb2brcm);

        // b2cl
        dv = b2cl.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out Tb2cl);

        // b2cs
        dv = b2cs.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out Tb2cs);

        // expwpt
        dv = expwpt.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out Texportwpt);

        // expwopt
        dv = expwopt.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out Texportwopt);

        // sezwpt
        dv = sezwpt.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out TsezWpt);

        // sezwopt
        dv = sezwopt.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out TsezWopt);

        // sezEou
        dv = sezEou.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out TsezEou);

        // nilExmpt
        dv = nilExmpt.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out TnilExmt);

        // nilNil
        dv = nilNil.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out TnilNil);

        // nilNilGst
        dv = nilNilGst.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out TnilNilGst);

        // cdnr
        dv = cdnr.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out Tcdnr);

        // cdnurb2cl
        dv = cdnurb2cl.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out Tcdnurb2cl);

        // cdnurexpwpt
        dv = cdnurexpwpt.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out Tcdnurexpwpt);

        // cdnurexpwopt
        dv = cdnurexpwopt.DefaultView;
        dv.RowFilter = "[type] = 'gstrval'";
        if (dv.Count > 0)
            decimal.TryParse(dv[0]["99"] + "", out Tcdnurexpwopt);

        // calculate turnover.
        // AT is not considered in the calculation.
        decimal turnOver = Tb2b + Tb2brcm + Tb2cl + Tb2cs +
                           Texportwpt + Texportwopt +
                           TsezWpt + TsezWopt + TsezEou +
                           TnilExmt + TnilNil + TnilNilGst +
                           Tcdnr +
                           Tcdnurb2cl + Tcdnurexpwpt + Tcdnurexpwopt +
                           Tat;

        // Only for the year 2017, the April–June 2017 aggregate is read from tbl_gst_ginfo in the
        // BrineVik17 database. Any other year stores zero. Int32.Parse throws when year is absent
        // or not a number.
        decimal turnupto2017 = 0;
        string sql = "", cs = "";
        if (Int32.Parse(nvc["year"]) == 2017)
        {
            // If no 2017 connection string is returned, the lookup is skipped and the value stays
            // zero.
            cs = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, 2017);
            if (!String.IsNullOrEmpty(cs))
            {
                sql = "select Aggr_TurnoverAprToJune from [BrineVik17].[dbo].[tbl_gst_ginfo] "
                    + "Where Codeno=@codeno";
                using (SqlConnection con = new SqlConnection(cs))
                {
                    con.Open();
                    SqlCommand cmd = new SqlCommand(sql, con);
                    cmd.Parameters.Add(new SqlParameter("@codeno", (object)codeno ?? DBNull.Value));
                    object result = cmd.ExecuteScalar();
                    con.Close();
                    // A null scalar, meaning no row, becomes an empty string, and TryParse leaves
                    // zero.
                    decimal.TryParse(result + "", out turnupto2017);
                }
            }
        }
        int year = Int32.Parse(nvc["year"]);
        // The main connection is chosen by the requested year.
        cs = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
        DataTable dt = new DataTable("Record");
        using (SqlConnection con = new SqlConnection(cs))
        {
            con.Open();
            // Deletes this client's rows that have no GSTIN. Then, only if no row remains, it
            // inserts identity rows from the GSTIN register joined to pmnam rows that have no
            // changedt, so repeated calls do not add duplicates. If the join finds nothing, no row
            // is inserted, and the update and select below find nothing either.
            sql = "delete from tbl_gst_TurnOver_All where codeno = @codeno and gstin is null;"
                + "if not exists(select codeno from tbl_gst_TurnOver_All where codeno = @codeno) "
                + "begin "
                + "insert into dbo.tbl_gst_TurnOver_All( "
                + "[codeno], [pan], [gstin], [name] ) "
                + "select distinct upper(pmnam.codeno), pmnam.paccno, Gst.gstin, upper(Coalesce(Gst.tradeNam, Gst.lgnm)) [name] "
                + "from [RenlarelData].[dbo].[tbl_gst_GSTNoDb] Gst "
                + "join [EvraNia].[dbo].[pmnam] pmnam on pmnam.GSTIN = Gst.gstin "
                + "where pmnam.codeno = @codeno and IsNull(pmnam.changedt,'')  = '' "
                + "end";
            SqlCommand cmd = new SqlCommand(sql, con);
            cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
            cmd.ExecuteNonQuery();

            // Writes both figures into every row for the client and stamps the update date. The
            // two decimals are placed into the SQL text, while codeno is passed as a parameter.
            sql = "update tbl_gst_TurnOver_All set [turnoverAuto] = " + turnOver + ", [turnoverUptoJun17] = " + turnupto2017 + ", "
                + "[updateDate] = getDate() where codeno = @codeno;";
            cmd = new SqlCommand(sql, con);
            cmd.Parameters.Add(new SqlParameter("@codeno", (object)codeno ?? DBNull.Value));
            cmd.ExecuteNonQuery();

            // updateDateStr is the update date in SQL style 103 (dd/mm/yyyy), or null when
            // updateDate is not a date.
            sql = "select *, Case IsDate(cy.updateDate) When 1 Then Convert(Varchar(10), cy.updateDate, 103) Else Null End updateDateStr "
                + "from tbl_gst_TurnOver_All cy where codeno = @codeno;";
            SqlDataAdapter sda = new SqlDataAdapter(sql, con);
            sda.SelectCommand.Parameters.Add(new SqlParameter("@codeno", (object)codeno ?? DBNull.Value));
            sda.Fill(dt);
            con.Close();
        }
        outData = JsonConvert.SerializeObject(dt);
        // The reply has the shape {"status":"success","data":[rows]}, with one element per stored
        // row.
        outData = "{\"status\":\"success\", \"data\":" + outData + "}";
        context.Response.ContentType = "application/json";
        context.Response.Write(outData);
    }

    /// <summary>
    /// Lists the vouchers behind one cell of the view through
    /// usp_gst_AnnualTurnOverVouchersListExtended. The database year comes from the query string,
    /// and the rest comes from the JSON body. Every property read below must be present: an absent
    /// one makes Property return null, and the access throws before the try block is reached.
    /// </summary>
    void OpenVouchersList()
    {
        int year = Int32.Parse(nvc["year"]);
        dynamic inData;

        inData = JsonConvert.DeserializeObject<JObject>(post.ToString());
        string period = ((object)inData.Property("p").Value).ToString();
        string year1 = ((object)inData.Property("y").Value).ToString();
        string tag = ((object)inData.Property("t").Value).ToString();
        string sch = ((object)inData.Property("s").Value).ToString();
        string fm = ((object)inData.Property("fm").Value).ToString();
        string fy = ((object)inData.Property("fy").Value).ToString();
        string global_prd = ((object)inData.Property("Global_prd").Value).ToString();
        string global_yer = ((object)inData.Property("Global_yer").Value).ToString();
        string fltr = ((object)inData.Property("filter").Value).ToString();
        string quarterly = ((object)inData.Property("quarterly").Value).ToString();
        DataTable data = new DataTable();

        EvraNia.Function.Function fn = new EvraNia.Function.Function();
        string jsonData = String.Empty;
        string cs = fn.GetDatabaseString(GSTExtLib.DB.ID, year);
        try
        {
            using (SqlConnection con = new SqlConnection(cs))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand("usp_gst_AnnualTurnOverVouchersListExtended", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = (int)(TimeSpan.FromMinutes(2).Seconds);
                cmd.Parameters.Add(new SqlParameter("@action", "data"));
                cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                // For quarterly clients the month number is mapped to a financial-year quarter
                // starting in April, so 8 gives Q2 and 2 gives Q4. A value outside 1–12, or not a
                // number, leaves global_prd unchanged, and it is sent as the quarter as it is.
                if (quarterly == "1")
                {
                    Int32.TryParse(global_prd, out i0);
                    if (i0 >= 4 && i0 <= 6)
                        global_prd = "Q1";
                    else if (i0 >= 7 && i0 <= 9)
                        global_prd = "Q2";
                    else if (i0 >= 10 && i0 <= 12)
                        global_prd = "Q3";
                    else if (i0 >= 1 && i0 <= 3)
                        global_prd = "Q4";
                    cmd.Parameters.Add(new SqlParameter("@quarter", global_prd));
                }
                else cmd.Parameters.Add(new SqlParameter("@period", global_prd));
                cmd.Parameters.Add(new SqlParameter("@tag", tag));
                cmd.Parameters.Add(new SqlParameter("@filter", fltr));
                cmd.Parameters.Add(new SqlParameter("@schedule", sch));
                cmd.Parameters.Add(new SqlParameter("@filter_month", fm));
                cmd.Parameters.Add(new SqlParameter("@filter_year", fy));

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                // The procedure's first result set becomes the reply data.
                da.Fill(data);
                con.Close();
            }

            if (global_prd == "q1" || global_prd == "q2" || global_prd == "q3" || global_prd == "q4")
                exec_command = "Exec usp_gst_AnnualTurnOverVouchersListExtended @action='data', @codeno='" + codeno
                    + "', @period=Null, @quarter='" + global_prd + "', @tag='" + tag + "', @filter='" + fltr + "', @schedule='"
                    + sch + "', @filter_month=" + fm + ", @filter_year=" + fy;
            else
                exec_command = "Exec usp_gst_AnnualTurnOverVouchersListExtended @action='data', @codeno='" + codeno
                    + "', @period=" + global_prd + ", @quarter=Null, @tag='" + tag + "', @filter='" + fltr + "', @schedule='"
                    + sch + "', @filter_month=" + fm + ", @filter_year=" + fy;

            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

            jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
            jsonSettings.NullValueHandling = NullValueHandling.Include;
            // A DataTable serialises as an array of row objects, and NullValueHandling.Include
            // keeps null cells as null.
            jsonData = JsonConvert.SerializeObject(data, jsonSettings);
            jsonData = "{\"status\":\"success\", \"data\":" + jsonData + "}";
        }
        catch (Exception ex)
        {
            // On failure the exception text is placed in data, with status failed.
            jsonData = "{ \"status\": \"failed\", \"data\": \"" + ex.Message + "\" }";
        }
        context.Response.ContentType = "application/json";
        context.Response.Write(jsonData);
    }

    /// <summary>
    /// Runs usp_gst_AnnualTurnOverViewRectifyCalculationMistakes for the client in the requested
    /// year's database. When AjaxCall is true it also replies with success. getAnnualTurnoverOnly
    /// calls it with false before reading any schedule, so the figures it reads come after this
    /// procedure has run. Exceptions are not caught here.
    /// </summary>
    void UpdateCalculation(bool AjaxCall)
    {
        int year = Int32.Parse(nvc["year"]);
        EvraNia.Function.Function fn = new EvraNia.Function.Function();
        string cs = fn.GetDatabaseString(GSTExtLib.DB.ID, year);
        using (SqlConnection con = new SqlConnection(cs))
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_AnnualTurnOverViewRectifyCalculationMistakes", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = (int)(TimeSpan.FromMinutes(2).Seconds);
            cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
            cmd.ExecuteNonQuery();
            con.Close();
        }
        if (AjaxCall)
        {
            string outData = "{\"status\":\"success\"}";
            context.Response.ContentType = "application/json";
            context.Response.Write(outData);
        }
    }

    /// <summary>
    /// Fetches the detailed rows for one schedule, filter, tag and period through
    /// usp_gst_AnnualTurnOverViewDetailedExtended. Unlike getdata, the database year is read from
    /// the body's year property, not from the query string. All six body properties must be
    /// present.
    /// </summary>
    void OpenDetailedList()
    {
        dynamic inData;

        inData = JsonConvert.DeserializeObject<JObject>(post.ToString());
        string sch = ((object)inData.Property("schedule").Value).ToString();
        string fltr = ((object)inData.Property("filter").Value).ToString();
        string period = ((object)inData.Property("period").Value).ToString();
        string tag = ((object)inData.Property("tag").Value).ToString();
        int year = Int32.Parse(((object)inData.Property("year").Value).ToString());
        string quarterly = ((object)inData.Property("quarterly").Value).ToString();

        DataTable data = new DataTable();

        EvraNia.Function.Function fn = new EvraNia.Function.Function();
        string cs = fn.GetDatabaseString(GSTExtLib.DB.ID, year);
        using (SqlConnection con = new SqlConnection(cs))
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_AnnualTurnOverViewDetailedExtended", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = (int)(TimeSpan.FromMinutes(2).Seconds);
            cmd.Parameters.Add(new SqlParameter("@action", "data"));
            cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
            // Uses the same month-to-quarter mapping as OpenVouchersList. A month outside 1–12
            // passes through unchanged.
            if(quarterly == "1")
            {
                Int32.TryParse(period, out i0);
                if (i0 >= 4 && i0 <= 6)
                    period = "Q1";
                else if (i0 >= 7 && i0 <= 9)
                    period = "Q2";
                else if (i0 >= 10 && i0 <= 12)
                    period = "Q3";
                else if (i0 >= 1 && i0 <= 3)
                    period = "Q4";
                cmd.Parameters.Add(new SqlParameter("@quarter", period));
            }
            else cmd.Parameters.Add(new SqlParameter("@period", period));
            cmd.Parameters.Add(new SqlParameter("@schedule", sch));
            cmd.Parameters.Add(new SqlParameter("@filter", fltr));
            cmd.Parameters.Add(new SqlParameter("@tag", tag));

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            da.Fill(data);
            con.Close();
        }
        if (period == "q1" || period == "q2" || period == "q3" || period == "q4")
            exec_command = "Exec usp_gst_AnnualTurnOverViewDetailedExtended @action='data', @codeno='" + codeno
                + "', @period=Null, @quarter='" + period + "', @tag='" + tag + "', @schedule='" + sch + "', @filter='" + fltr + "'";
        else
            exec_command = "Exec usp_gst_AnnualTurnOverViewDetailedExtended @action='data', @codeno='" + codeno
                + "', @period=" + period + ", @quarter=Null, @tag='" + tag + "', @schedule='" + sch + "', @filter='" + fltr + "'";

        JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
        jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
        jsonSettings.NullValueHandling = NullValueHandling.Include;
        string outData = JsonConvert.SerializeObject(data, jsonSettings);
        outData = "{\"status\":\"success\", \"data\":" + outData + "}";
        context.Response.ContentType = "application/json";
        context.Response.Write(outData);
    }

    void getAnnualTurnOverDataRateWise()
    {
        dynamic inData;

        inData = JsonConvert.DeserializeObject<JObject>(post.ToString());
        string scho = ((object)inData.Property("schedule").Value).ToString();
        string filter = ((object)inData.Property("filter").Value).ToString();
        int year = Int32.Parse(((object)inData.Property("year").Value).ToString());
        string period = ((object)inData.Property("period").Value).ToString();
        string quarterly = ((object)inData.Property("quarterly").Value).ToString();

        DataTable data = new DataTable();
        EvraNia.Function.Function fn = new EvraNia.Function.Function();
        string cs = fn.GetDatabaseString(GSTExtLib.DB.ID, year);
        using (SqlConnection con = new SqlConnection(cs))
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_AnnualTurnOverViewRateWiseExtended", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = (int)(TimeSpan.FromMinutes(2).Seconds);
            cmd.Parameters.Add(new SqlParameter("@action", "data"));
            cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
            if (quarterly == "1")
            {
                Int32.TryParse(period, out i0);
                if (i0 >= 4 && i0 <= 6)
                    period = "Q1";
                else if (i0 >= 7 && i0 <= 9)
                    period = "Q2";
                else if (i0 >= 10 && i0 <= 12)
                    period = "Q3";
                else if (i0 >= 1 && i0 <= 3)
                    period = "Q4";
                // Quarterly requests send period "0" together with the mapped quarter. Monthly
                // requests send the period with an empty quarter.
                cmd.Parameters.Add(new SqlParameter("@period", "0"));
                cmd.Parameters.Add(new SqlParameter("@quarter", period));
            }
            else
            {
                cmd.Parameters.Add(new SqlParameter("@period", period));
                cmd.Parameters.Add(new SqlParameter("@quarter", ""));
            }
            cmd.Parameters.Add(new SqlParameter("@schedule", scho));
            cmd.Parameters.Add(new SqlParameter("@filter", filter));

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            da.Fill(data);
            con.Close();
        }

        if (period == "q1" || period == "q2" || period == "q3" || period == "q4")
            exec_command = "Exec usp_gst_AnnualTurnOverViewRateWiseExtended @action='data', @codeno='" + codeno
                + "', @period=Null, @quarter='" + period + "', @filter='" + filter + "', @schedule='" + scho + "'";
        else
            exec_command = "Exec usp_gst_AnnualTurnOverViewRateWiseExtended @action='data', @codeno='" + codeno
                + "', @period=" + period + ", @quarter=Null, @filter='" + filter + "', @schedule='" + scho + "'";

        JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

        jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
        jsonSettings.NullValueHandling = NullValueHandling.Include;
        string outData = JsonConvert.SerializeObject(data, jsonSettings);
        outData = "{\"status\":\"success\", \"data\":" + outData + "}";
        context.Response.ContentType = "application/json";
        context.Response.Write(outData);
    }

    /// <summary>
    /// Builds the month-by-month grid for one schedule and filter read from post, using the
    /// query-string year. The procedure returns rows told apart by a type column (filed, books,
    /// gstrval and others), with month columns jan..dec, quarter columns q1..q4 and tot. For b2cs
    /// and at the grid is then reworked to include amendments. Every call ends by renaming the
    /// month columns to "01".."12" and tot to "99".
    /// </summary>
    void getAnnualTurnOverData(Boolean AjaxCall)
    {
        dynamic inData;

        inData = JsonConvert.DeserializeObject<JObject>(post.ToString());
        string scho = ((object)inData.Property("schedule").Value).ToString();
        string filter = ((object)inData.Property("filter").Value).ToString();
        int year = Int32.Parse(nvc["year"]);

        // A fresh table is created on each call, so earlier references to ctableData keep their
        // old contents.
        ctableData = new DataTable();
        EvraNia.Function.Function fn = new EvraNia.Function.Function();
        string cs = fn.GetDatabaseString(GSTExtLib.DB.ID, year);
        using (SqlConnection con = new SqlConnection(cs))
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_AnnualTurnOverViewExtended", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = (int)(TimeSpan.FromMinutes(2).Seconds);
            cmd.Parameters.Add(new SqlParameter("@action", "data"));
            cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
            cmd.Parameters.Add(new SqlParameter("@schedule", scho));
            cmd.Parameters.Add(new SqlParameter("@filter", filter));

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            da.Fill(ctableData);
            con.Close();
        }

        // Only b2cs and at run the amendment rebuild. Other schedules go straight to the column
        // renaming.
        if (scho == "b2cs" || scho == "at")
        {
            using (SqlConnection con = new SqlConnection(cs))
            {
                con.Open();
                string tbSql = "";
                // The tempdb summary table is created on first use. Otherwise it is cleared of
                // this client's rows for this schedule, so each run refills it from scratch. Rows
                // from different clients share the table and are told apart by codeno and
                // schedule.
                if (scho == "b2cs")
                {
                    tbSql = "If Object_Id('[tempdb].[dbo].[tbl_gst_B2CS_JSONSummary]') Is Null Begin ";
                    tbSql += "Create Table [tempdb].[dbo].[tbl_gst_B2CS_JSONSummary] ( [codeno] Varchar(10), [amend_period] Int, [amend_year] Int, [schedule] Varchar(10), [typ] Varchar(10),"
                    + "[sply_ty] Varchar(10),[etin] Varchar(20),[pos] Varchar(2),[opos] Varchar(2),[omon] Varchar(6),"
                    + "[rt] Decimal(6,3),[txval] Decimal(20,2),[iamt] Decimal(20,2),[camt] Decimal(20,2),[samt] Decimal(20,2),[csamt] Decimal(20,2),"
                    + "[sply_tystr] Varchar(20),[typstr] Varchar(20),[posstr] Varchar(50),[oposstr] Varchar(50),[omonstr] Varchar(20) )";
                    tbSql += " End Else Begin ";
                    tbSql += "Delete From [tempdb].[dbo].[tbl_gst_B2CS_JSONSummary] Where [codeno] = @codeno And [schedule] = @schedule;";
                    tbSql += " End ";
                }
                else
                {
                    tbSql = "If Object_Id('[tempdb].[dbo].[tbl_gst_AT_JSONSummary]') Is Null Begin ";
                    tbSql += "Create Table [tempdb].[dbo].[tbl_gst_AT_JSONSummary] ( [codeno] Varchar(10), [amend_period] Int, [amend_year] Int, [period] Int, [schedule] Varchar(10), "
                    + "[sply_ty] Varchar(10),[pos] Varchar(2),[opos] Varchar(2),[omon] Varchar(6),"
                    + "[rt] Decimal(6,3),[txval] Decimal(20,2),[iamt] Decimal(20,2),[camt] Decimal(20,2),[samt] Decimal(20,2),[csamt] Decimal(20,2),"
                    + "[inv_Type] Varchar(20),[supp_type] Varchar(20),[sply_tystr] Varchar(50),[posstr] Varchar(50),[oposstr] Varchar(20), [omonstr] Varchar(20), [inv_status] Varchar(5))";
                    tbSql += " End Else Begin ";
                    tbSql += "Delete From [tempdb].[dbo].[tbl_gst_AT_JSONSummary] Where [codeno] = @codeno And [schedule] = @schedule;";
                    tbSql += " End ";
                }
                SqlCommand cmd = new SqlCommand(tbSql, con);
                cmd.CommandTimeout = (int)(TimeSpan.FromMinutes(2).Seconds);
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add(new SqlParameter("@codeno", (object)codeno ?? DBNull.Value));
                cmd.Parameters.Add(new SqlParameter("@schedule", scho));
                cmd.ExecuteNonQuery();
            }
            // Makes sure these five type rows exist, because later code indexes Select(...)[0] on
            // them. Rows added here start with null month values. The amddiffny-pd and
            // amddiffny-nd rows are not added here and must come from the stored procedure, or the
            // cpdmny step throws when a month has amendments.
            string[] filedCmprf = { "cpdmcy", "cpdmny", "gstrval", "books", "differ" };
            foreach (string rw in filedCmprf)
                if (ctableData.Select("type = '" + rw + "'").Length == 0)
                {
                    DataRow newRw = ctableData.NewRow();
                    newRw["type"] = rw;
                    ctableData.Rows.Add(newRw);
                }
            ctableData.AcceptChanges();

            // cpdmcy uses amendment summaries for the months of the requested financial year,
            // April of year to March of year+1. cpdmny uses those of the next financial year,
            // April of year+1 to March of year+2.
            string[] cmpr = { "cpdmcy", "cpdmny" };
            foreach (string cymy in cmpr)
            {
                DataTable b2cs = null;
                DateTime frdt = new DateTime(year, 4, 1);
                DateTime todt = new DateTime(year + 1, 3, 31);
                if (cymy == "cpdmny")
                {
                    frdt = new DateTime(year + 1, 4, 1);
                    todt = new DateTime(year + 2, 3, 31);
                }
                // Months before July 2017 are skipped, so for year 2017 the current-year pass
                // starts in July.
                if (frdt < new DateTime(2017, 7, 1))
                    frdt = new DateTime(2017, 7, 1);
                // For example, year 2018 with cpdmny walks April 2019 to March 2020, twelve
                // iterations. frdt always falls on day 1, so AddMonths never shifts the day.
                for (; frdt <= todt; frdt = frdt.AddMonths(1))
                {
                    B2CSASummary b2csA = null;
                    AT_ASummary atA = null;
                    System.Data.DataTable b2caData = null;

                    if (scho == "at")
                    {
                        // The year argument is the start of the financial year, not the calendar
                        // year. For year 2018, January 2019 is passed as 2018 with month 1, and
                        // under cpdmny as 2019.
                        if (cymy == "cpdmcy") atA = new AT_ASummary(codeno, year, frdt.Month, ClientMaster.BranchId, "out", "AT");
                        else if (cymy == "cpdmny") atA = new AT_ASummary(codeno, year + 1, frdt.Month, ClientMaster.BranchId, "out", "AT");
                        b2caData = atA.Generate();
                    }
                    else
                    {
                        if (cymy == "cpdmcy") b2csA = new B2CSASummary(codeno, year, frdt.Month, ClientMaster.BranchId);
                        else if (cymy == "cpdmny") b2csA = new B2CSASummary(codeno, year + 1, frdt.Month, ClientMaster.BranchId);
                        b2caData = b2csA.Generate();
                    }
                    // New columns with default values stamp every generated row with the summary
                    // month, the financial year and the schedule. For b2cs the client code is
                    // added too. For at no codeno column is added here.
                    if (b2caData != null)
                        if (scho == "b2cs" || scho == "at")
                        {
                            DataColumn amdPrd = new DataColumn("amend_period", typeof(int));
                            amdPrd.DefaultValue = frdt.Month;
                            DataColumn amdYr = new DataColumn("amend_year", typeof(int));
                            if (cymy == "cpdmcy") amdYr.DefaultValue = year;
                            else amdYr.DefaultValue = year + 1;
                            DataColumn scd = new DataColumn("schedule", typeof(string));
                            scd.DefaultValue = scho;
                            if (scho == "b2cs")
                            {
                                DataColumn cd = new DataColumn("codeno", typeof(string));
                                cd.DefaultValue = codeno;
                                b2caData.Columns.AddRange(new DataColumn[] { cd, amdPrd, amdYr, scd });
                            }
                            else
                                b2caData.Columns.AddRange(new DataColumn[] { amdPrd, amdYr, scd });

                            b2caData.AcceptChanges();
                            // Each source column maps to a destination column of the same name,
                            // except at's supply_type, which goes to supp_type. A source column
                            // with no matching destination column makes WriteToServer throw.
                            using (SqlBulkCopy bulk = new SqlBulkCopy(cs))
                            {
                                foreach (DataColumn dc in b2caData.Columns)
                                    if (scho.ToLower() == "at" && dc.ColumnName.ToLower() == "supply_type")
                                        bulk.ColumnMappings.Add(dc.ColumnName, "supp_type");
                                    else bulk.ColumnMappings.Add(dc.ColumnName, dc.ColumnName);
                                if (scho == "b2cs")
                                    bulk.DestinationTableName = "[tempdb].[dbo].[tbl_gst_B2CS_JSONSummary]";
                                else bulk.DestinationTableName = "[tempdb].[dbo].[tbl_gst_AT_JSONSummary]";
                                bulk.WriteToServer(b2caData);
                                bulk.Close();
                            }
                        }
                    // All the months of this pass are merged into one table, so the next loop can
                    // filter it by original month. b2cs is declared inside the cymy loop, so each
                    // pass starts empty.
                    if (b2caData != null)
                    {
                        if (b2cs == null) b2cs = b2caData;
                        else b2cs.Merge(b2caData);
                    }
                }
                // The second loop walks only the requested financial year's months, because omon
                // names the original month that an amendment changes. Both passes match against
                // those same original months. If no summary was generated, b2cs is null and the
                // loop does not run.
                frdt = new DateTime(year, 4, 1);
                if (frdt < new DateTime(2017, 7, 1))
                    frdt = new DateTime(2017, 7, 1);
                todt = new DateTime(year + 1, 3, 31);
                for (; frdt <= todt && b2cs != null; frdt = frdt.AddMonths(1))
                {
                    decimal dfpd = 0, dfnd = 0;

                    // omon is compared as MMyyyy. For example, May 2018 gives "052018".
                    string mn = frdt.ToString("MMyyyy");

                    DataView dv = b2cs.DefaultView;
                    dv.RowFilter = "omon = '" + mn + "'";
                    if (dv.Count > 0)
                    {
                        RateDiffCalculator rtMap = new RateDiffCalculator();

                        // Distinct original places of supply become numbered parameters, for
                        // example two values give "@opos0,@opos1" for the IN list below. The list
                        // is never empty here, because dv.Count > 0.
                        DataTable dt = dv.ToTable(true, "opos");
                        String oposc = string.Empty;
                        List<string> oposValues = new List<string>();
                        foreach (DataRow dr in dt.Rows)
                        {
                            oposc += (string.IsNullOrEmpty(oposc) ? string.Empty : ",") + "@opos" + oposValues.Count;
                            oposValues.Add(dr["opos"] + "");
                        }
                        dt = dv.ToTable();

                        // Amended taxable values are summed per key "opos^rate", for example place
                        // 27 at rate 18 gives key 27^18. A key matches the original side only when
                        // both texts agree exactly, including decimal places.
                        Dictionary<String, decimal> amd = new Dictionary<string, decimal>();
                        foreach (DataRow dr in dt.Rows)
                        {
                            decimal rt = 0, txVal = 0;
                            decimal.TryParse(dr["rt"] + "", out rt);
                            decimal.TryParse(dr["txval"] + "", out txVal);
                            String opos = dr["opos"] + "";
                            String diffKey = String.Format("{0}^{1}", opos, rt);
                            if (amd.ContainsKey(diffKey))
                                amd[diffKey] += txVal;
                            else amd.Add(diffKey, txVal);
                        }

                        var dfptr = dt.Compute("SUM(txval)", null);
                        decimal.TryParse(dfptr + "", out dfpd);

                        var qry = "";
                        // The original side comes from the month's invoice and item tables, chosen
                        // by frdt's two-digit month (for example tbl_gst_Invoice_05 for May). Rows
                        // with status d or ud are left out, and the rate is irt+crt+srt. Because
                        // of the left join, an invoice without item rows gives rate 0 and a null
                        // txval.
                        if (scho == "at")
                            qry = "Select pos, IsNull(d.irt,0) + IsNull(d.crt,0) + IsNull(d.srt,0) [Rt], "
                                + "SUM(d.txval) [txval] "
                                + "From [dbo].[tbl_gst_InvoiceAT_" + frdt.ToString("MM") + "] c "
                                + "Left Join  [dbo].[tbl_gst_InvoiceItem_" + frdt.ToString("MM") + "] d "
                                + "On d.Codeno=c.Codeno And d.invid=c.invid And IsNull(d.inv_type,'B2')='AT' "
                                + "Where c.codeno=@codeno And ISNULL(c.inv_status,'') Not In('d','ud') And c.supp_type='Out' "
                                + "And c.[pos] In(" + oposc + ") "
                                + "Group By pos, IsNull(d.irt,0) + IsNull(d.crt,0) + IsNull(d.srt,0)";
                        else qry = "Select pos, IsNull(d.irt,0) + IsNull(d.crt,0) + IsNull(d.srt,0) [Rt], "
                                + "SUM(d.txval) [txval] "
                                + "From [dbo].[tbl_gst_Invoice_" + frdt.ToString("MM") + "] c "
                                + "Left Join  [dbo].[tbl_gst_InvoiceItem_" + frdt.ToString("MM") + "] d "
                                + "On d.Codeno=c.Codeno And d.invid=c.invid And IsNull(d.inv_type,'B2')='B2' "
                                + "Where c.codeno=@codeno And ISNULL(c.inv_status,'') Not In('d','ud') And IsNull(c.nature,'')='b2cs' And c.supply_type='Out' "
                                + "And c.[pos] In(" + oposc + ") "
                                + "Group By pos, IsNull(d.irt,0) + IsNull(d.crt,0) + IsNull(d.srt,0)";

                        DataTable table0 = new DataTable("table0");

                        using (SqlConnection conn = new SqlConnection(cs))
                        {
                            conn.Open();
                            SqlCommand scmd = new SqlCommand(qry, conn);
                            scmd.CommandType = CommandType.Text;
                            scmd.CommandTimeout = (int)(TimeSpan.FromMinutes(2).Seconds);
                            scmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                            for (int op = 0; op < oposValues.Count; op++)
                                scmd.Parameters.Add(new SqlParameter("@opos" + op, oposValues[op]));
                            SqlDataAdapter adp = new SqlDataAdapter(scmd);
                            adp.Fill(table0);
                            conn.Close();
                        }

                        // Original is keyed the same way as amd, from the grouped query. Grouping
                        // by pos and rate yields one row per key.
                        rtMap.Original = new Dictionary<string, decimal>();

                        Enumerable.ToList(table0.AsEnumerable()).ForEach(rtMap.AddOriginalRow);

                        // diff0 holds the keys present on both sides, with the amended value minus
                        // the original. mndif holds keys found only in the original, negated
                        // because the amendment dropped them. pldif holds keys found only in the
                        // amendment, kept positive. Example: amd {27^18:1000, 29^12:500} and
                        // Original {27^18:800, 24^5:200} give diffAll {27^18:200, 24^5:-200,
                        // 29^12:500}.
                        List<RateDiffPair<String, decimal>> difd2 = Enumerable.ToList(
                                        Enumerable.Join(rtMap.Original, amd,
                                        o => o.Key, a => a.Key,
                                        (o, a) => new RateDiffPair<String, decimal>(o.Key, a.Value - o.Value)));

                        rtMap.diff0 = Enumerable.ToDictionary(difd2,
                                        x => x.Rate,
                                        x => x.Diff);

                        List<RateDiffPair<String, decimal>> mndif = Enumerable.ToList(Enumerable.Select(
                                Enumerable.Where(rtMap.Original, rtMap.IsMissingFromDiff),
                                t => new RateDiffPair<String, decimal>(t.Key, t.Value * (-1))));

                        Dictionary<String, decimal> mndifd2 =
                                        Enumerable.ToDictionary(mndif,
                                        x => x.Rate,
                                        x => x.Diff);

                        List<RateDiffPair<String, decimal>> pldif = Enumerable.ToList(Enumerable.Select(
                                Enumerable.Where(amd, rtMap.IsMissingFromAmend),
                                t => new RateDiffPair<String, decimal>(t.Key, t.Value)));

                        Dictionary<String, decimal> pldifd2 =
                                        Enumerable.ToDictionary(pldif,
                                        x => x.Rate,
                                        x => x.Diff);

                        // The three sets are disjoint, so the three Add calls never meet a
                        // duplicate key.
                        rtMap.diffAll = new Dictionary<String, decimal>();
                        Enumerable.ToList(rtMap.diff0).ForEach(rtMap.AddDiffEntry);
                        Enumerable.ToList(mndifd2).ForEach(rtMap.AddNegativeDiffEntry);
                        Enumerable.ToList(pldifd2).ForEach(rtMap.AddAmendedDiffEntry);

                        // In the example above, negD = -200 and posD = 700.
                        decimal negD = Enumerable.Sum(Enumerable.Select(rtMap.diffAll,
                                        t => (t.Value) < 0 ? Math.Abs(t.Value) : 0)) * (-1);
                        decimal posD = Enumerable.Sum(Enumerable.Select(rtMap.diffAll,
                                        t => (t.Value) > 0 ? (t.Value) : 0));

                        // The net change for the month is the amended total minus the original
                        // total, 1500 - 1000 = 500 in the example. It is written to the cymy row
                        // under the lowercase abbreviated month name, which must match the grid's
                        // jan..dec columns under the current culture.
                        dfpd = Enumerable.Sum(Enumerable.Select(amd, t => t.Value));
                        dfnd = Enumerable.Sum(Enumerable.Select(rtMap.Original, t => t.Value));

                        DataRow drcy = ctableData.Select("type = '" + cymy + "'")[0];
                        decimal mncd = dfpd - dfnd;
                        drcy[frdt.ToString("MMM").ToLower()] = mncd;
                        // Only next-year amendments also record their decreases and increases
                        // separately, in the amddiffny-nd and amddiffny-pd rows.
                        if (cymy == "cpdmny")
                        {
                            drcy = ctableData.Select("type = 'amddiffny-nd'")[0];
                            drcy[frdt.ToString("MMM").ToLower()] = negD;
                            drcy = ctableData.Select("type = 'amddiffny-pd'")[0];
                            drcy[frdt.ToString("MMM").ToLower()] = posD;
                        }
                    }
                }
            }
            ctableData.AcceptChanges();
            // For each month, gstrval becomes filed plus cpdmcy plus amddiffny-pd plus
            // amddiffny-nd, with null cells ignored. For example, 100000 + 500 + 700 - 200 gives
            // 101000. cpdmny's net value is not in this sum; its split is used instead. A zero
            // total leaves the stored gstrval unchanged.
            DateTime dt1 = new DateTime(year, 4, 1), dt2 = new DateTime(year + 1, 3, 31);
            for (; dt1 <= dt2; dt1 = dt1.AddMonths(1))
            {
                decimal total = 0;
                string cl = dt1.ToString("MMM").ToLower();
                decimal.TryParse(ctableData.Compute("SUM([" + cl + "])", "type IN('filed', 'cpdmcy', 'amddiffny-pd', 'amddiffny-nd')") + "", out total);
                if (total != 0)
                    ctableData.Select("type = 'gstrval'")[0][cl] = total;
            }
            ctableData.AcceptChanges();
            // differ = gstrval - books for each month, and an empty cell counts as zero.
            dt1 = new DateTime(year, 4, 1);
            for (; dt1 <= dt2; dt1 = dt1.AddMonths(1))
            {
                string cl = dt1.ToString("MMM").ToLower();
                decimal filed = 0, books = 0;
                decimal.TryParse(ctableData.Select("type = 'gstrval'")[0][cl] + "", out filed);
                decimal.TryParse(ctableData.Select("type = 'books'")[0][cl] + "", out books);
                ctableData.Select("type = 'differ'")[0][cl] = filed - books;
            }
            ctableData.AcceptChanges();
            // The quarter and total columns become expressions over the updated month columns.
            // isnull counts empty months as zero.
            ctableData.Columns["q1"].Expression = "isnull(apr,0)+isnull(may,0)+isnull(jun,0)";
            ctableData.Columns["q2"].Expression = "isnull(jul,0)+isnull(aug,0)+isnull(sep,0)";
            ctableData.Columns["q3"].Expression = "isnull(oct,0)+isnull(nov,0)+isnull(dec,0)";
            ctableData.Columns["q4"].Expression = "isnull(jan,0)+isnull(feb,0)+isnull(mar,0)";
            ctableData.Columns["tot"].Expression = "isnull(apr,0)+isnull(may,0)+isnull(jun,0)+isnull(jul,0)+isnull(aug,0)+isnull(sep,0)+isnull(oct,0)+isnull(nov,0)+isnull(dec,0)+isnull(jan,0)+isnull(feb,0)+isnull(mar,0)";
            ctableData.AcceptChanges();

            // Due to the above loop, some totals might be inaccurate due to
            // miscellaneous operation.
            // So total are calculated once again to set an accurate value.
            DataTable calc = new DataTable();
            // The copy has the same column names and types but no expressions, so it holds the
            // computed totals as plain values.
            foreach (DataColumn dc in ctableData.Columns)
            {
                DataColumn nc = new DataColumn(dc.ColumnName, dc.DataType);
                calc.Columns.Add(nc);
            }
            calc.AcceptChanges();
            foreach (DataRow dr in ctableData.Rows)
            {
                DataRow nr = calc.NewRow();
                foreach (DataColumn dc in ctableData.Columns)
                    nr[dc.ColumnName] = dr[dc.ColumnName];
                calc.Rows.Add(nr);
            }
            calc.AcceptChanges();
            ctableData = calc;
        }

        // Renaming gives the client numeric month keys and puts the yearly total under "99", which
        // getAnnualTurnoverOnly reads. It runs for every schedule, and the comparison is
        // lowercased.
        for (int lp = 0; lp < ctableData.Columns.Count; lp++)
        {
            switch (ctableData.Columns[lp].ColumnName.ToLower())
            {
                case "jan": ctableData.Columns[lp].ColumnName = "01";
                    break;
                case "feb": ctableData.Columns[lp].ColumnName = "02";
                    break;
                case "mar": ctableData.Columns[lp].ColumnName = "03";
                    break;
                case "apr": ctableData.Columns[lp].ColumnName = "04";
                    break;
                case "may": ctableData.Columns[lp].ColumnName = "05";
                    break;
                case "jun": ctableData.Columns[lp].ColumnName = "06";
                    break;
                case "jul": ctableData.Columns[lp].ColumnName = "07";
                    break;
                case "aug": ctableData.Columns[lp].ColumnName = "08";
                    break;
                case "sep": ctableData.Columns[lp].ColumnName = "09";
                    break;
                case "oct": ctableData.Columns[lp].ColumnName = "10";
                    break;
                case "nov": ctableData.Columns[lp].ColumnName = "11";
                    break;
                case "dec": ctableData.Columns[lp].ColumnName = "12";
                    break;
                case "tot": ctableData.Columns[lp].ColumnName = "99";
                    break;
            }
        }
        ctableData.AcceptChanges();

        // With AjaxCall false, the grid stays in ctableData for the caller and nothing is written.
        if (AjaxCall)
        {
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();

            jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
            jsonSettings.NullValueHandling = NullValueHandling.Include;
            string outData = JsonConvert.SerializeObject(ctableData, jsonSettings);
            outData = "{\"status\":\"success\", \"data\":" + outData + "}";
            context.Response.ContentType = "application/json";
            context.Response.Write(outData);
        }
    }

    /// <summary>
    /// Reads whether the client opted for quarterly filing from tbl_gst_ginfo. No row, or a null
    /// flag, gives false.
    /// </summary>
    void getFilingType(Boolean AjaxCall)
    {
        int year = Int32.Parse(nvc["year"]);
        // check whether the subledger filing is quarterly or monthly.
        EvraNia.Function.Function fn = new EvraNia.Function.Function();
        string cs = fn.GetDatabaseString(GSTExtLib.DB.ID, year);
        bool OptedQuarterly = false;
        using (SqlConnection con = new SqlConnection(cs))
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("SELECT CASE ISNULL(isOptQtr, 0) WHEN 1 THEN 'true' ELSE 'false' END [isOptQtr] FROM dbo.tbl_gst_ginfo WHERE codeno=@codeNo", con);
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = (int)(TimeSpan.FromMinutes(2).Seconds);
            cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
            object obj = cmd.ExecuteScalar();

            // The query returns the text 'true' or 'false', which Boolean.TryParse reads. A null
            // result becomes an empty string, which leaves false.
            Boolean.TryParse(obj + "", out OptedQuarterly);
            con.Close();
        }

        if (AjaxCall)
        {
            // The flag is sent as the string "true" or "false", not as a JSON boolean.
            string ret = "{ \"status\":\"success\", \"OptedQuarterly\":\"" + OptedQuarterly.ToString().ToLower() + "\" }";
            context.Response.ContentType = "application/json";
            context.Response.Write(ret);
        }
    }

    /// <summary>
    /// Runs usp_gst_UpdateAmendmentTableField and then usp_gst_3BCompare_Book on one connection, in
    /// that order. The comparison's result sets are returned.
    /// </summary>
    private void GetSumryOfCmpr3BG1Book()
    {
        string message = string.Empty;
        try
        {
            DataSet dataSet = new DataSet();
            int Year = Int32.Parse(nvc["year"]);
            // The period list follows financial-year order, April to March. For 2017 it starts at
            // July, the same start the amendment loop uses.
            string Prds = "4,5,6,7,8,9,10,11,12,1,2,3";
            if (Year == 2017) Prds = "7,8,9,10,11,12,1,2,3";
            EvraNia.Function.Function function = new EvraNia.Function.Function();
            string ConString = function.GetDatabaseString(GSTExtLib.DB.ID, Year);
            using (SqlConnection conn = new SqlConnection(ConString))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand("usp_gst_UpdateAmendmentTableField", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                // A timeout of int.MaxValue seconds sets no practical limit on these two calls.
                cmd.CommandTimeout = int.MaxValue;
                cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                cmd.ExecuteNonQuery();
                cmd = new SqlCommand("usp_gst_3BCompare_Book", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = int.MaxValue;
                cmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                cmd.Parameters.Add(new SqlParameter("@year", Year));
                cmd.Parameters.Add(new SqlParameter("@periods", Prds));
                // The action value selects the comparison the procedure returns, and @periods
                // passes the comma list built above.
                cmd.Parameters.Add(new SqlParameter("@action", "get_cal3BG13_1_for_9"));
                SqlDataAdapter dataAdapter = new SqlDataAdapter(cmd);
                dataAdapter.Fill(dataSet);
            }
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
            jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
            jsonSettings.NullValueHandling = NullValueHandling.Include;
            // A DataSet serialises as an object holding one array per result table, keyed by table
            // name.
            message = Newtonsoft.Json.JsonConvert.SerializeObject(dataSet, jsonSettings);
            message = "{\"status\":\"success\",\"data\":" + message + "}";
        }
        catch (Exception ex)
        {
            // Any failure, including an invalid year, replies with status failed and the exception
            // text.
            message = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        context.Response.ContentType = "application/json";
        context.Response.Write(message);
    }

    /// <summary>
    /// Returning false makes ASP.NET create a new handler for each request, which the per-request
    /// fields rely on.
    /// </summary>
    public bool IsReusable
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Holds the three rate maps for one month of the amendment comparison. Keys are "pos^rate"
    /// strings and values are taxable amounts. Its methods are passed as delegates to ForEach and
    /// Where, and Original, diff0 and diffAll must be assigned before those methods run.
    /// </summary>
    private sealed class RateDiffCalculator
    {
        public Dictionary<string, decimal> Original;
        public Dictionary<string, decimal> diff0;
        public Dictionary<string, decimal> diffAll;

        /// <summary>
        /// Adds one grouped invoice row. A null Txval, which comes from an invoice with no item
        /// rows, makes Field&lt;decimal&gt; throw, and a repeated key makes Add throw.
        /// </summary>
        public void AddOriginalRow(DataRow t)
        {
            Original.Add(String.Format("{0}^{1}", t.Field<string>("pos"), t.Field<decimal>("Rt")), t.Field<decimal>("Txval"));
        }

        /// <summary>
        /// True for original keys with no entry in diff0, which are the keys present only on the
        /// original side.
        /// </summary>
        public bool IsMissingFromDiff(KeyValuePair<string, decimal> org)
        {
            return !diff0.ContainsKey(org.Key);
        }

        /// <summary>
        /// diff0 holds only keys present on both sides, so an amended key missing from it exists
        /// only on the amended side.
        /// </summary>
        public bool IsMissingFromAmend(KeyValuePair<string, decimal> amd)
        {
            return !diff0.ContainsKey(amd.Key);
        }

        /// <summary>
        /// Receives the keys present on both sides, with the amended value minus the original.
        /// </summary>
        public void AddDiffEntry(KeyValuePair<string, decimal> t)
        {
            diffAll.Add(t.Key, t.Value);
        }

        /// <summary>
        /// Receives the original-only keys, with their values already negated.
        /// </summary>
        public void AddNegativeDiffEntry(KeyValuePair<string, decimal> t)
        {
            diffAll.Add(t.Key, t.Value);
        }

        /// <summary>
        /// Receives the amendment-only keys, with their positive values.
        /// </summary>
        public void AddAmendedDiffEntry(KeyValuePair<string, decimal> t)
        {
            diffAll.Add(t.Key, t.Value);
        }
    }
}
