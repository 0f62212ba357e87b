/*
 * Session-bound HTTP handler for GST annexure and return screens. It reads the query string and
 * the whole request body, requires a code number in session, and dispatches on the action query
 * value. The JSON actions first parse year and period from the body into fields and only then read
 * conn, which picks the database from that year. Loads answer with a status plus data or fields,
 * saves replace stored rows for the posted key, and one action hands the request to GSTRAnnx1.
 */
using System;
using System.Web;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Specialized;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvraNia.CommFunctions;
using GSTExtLib;
using GSTRJson;

public class Annexure1 : IHttpHandler, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// These fields carry the current request's state from ProcessRequest into the action methods.
    /// </summary>
    NameValueCollection nvc, nvp;
    StringBuilder post;
    HttpContext context;
    string codeno, json, query;
    int year, period, invid;
    dataConnSQL dcn;

    /// <summary>
    /// Depends on year, which stays zero until an action parses it, so each method sets year before
    /// reading conn. If the first lookup gives null or empty, it asks once more and returns
    /// whatever that second call yields.
    /// </summary>
    string conn
    {
        get
        {
            string cn = null;
            cn = new EvraNia.Function.Function().GetDatabaseString(DB.ID, year);
            if (string.IsNullOrEmpty(cn))
                cn = new EvraNia.Function.Function().GetDatabaseString(DB.ID, year);
            return cn;
        }
    }

    public void ProcessRequest(HttpContext context)
    {
        this.context = context;
        nvc = new NameValueCollection(context.Request.QueryString);
        nvp = new NameValueCollection(context.Request.Params);
        // The body is read in full before dispatch because every action works from post rather
        // than the stream.
        using (System.IO.StreamReader reader = new System.IO.StreamReader(context.Request.InputStream))
        {
            post = new StringBuilder(reader.ReadToEnd());
            reader.Close();
        }
        // Without GstCodeNo in session the reply is 401 with no body; otherwise codeno scopes
        // every query and write below to that session's code number.
        if (HttpContext.Current.Session["GstCodeNo"] != null)
            codeno = HttpContext.Current.Session["GstCodeNo"].ToString();
        else
        {
            context.Response.StatusCode = 401;
            return;
        }
        // An action not listed here matches no case and writes nothing.
        switch (nvc["action"])
        {
            case "initialise":
                initialiseAnnexure();
                break;
            case "dllFun":
                GSTRAnnx1 itm = new GSTRAnnx1(codeno, post, context.Request.QueryString, context, DB.ID);
                itm.pageLoad();
                break;
            case "manualsave":
                saveManualInput();
                break;
            case "manualload":
                loadManualInput();
                break;
            case "tbl6save":
                tbl6Save();
                break;
            case "tbl6load":
                tbl6Load();
                break;
        }
    }

    /// <summary>
    /// Returns every liability row for the session code number and posted period as a status plus a
    /// "data" array of row objects, with null columns kept as null; no match gives an empty array.
    /// </summary>
    private void tbl6Load()
    {
        JObject jpost = JsonConvert.DeserializeObject<JObject>(post.ToString());
        // A missing year or period property makes Property return null and the call throws before
        // any query runs.
        year = int.Parse(jpost.Property("year").Value.ToString());
        period = int.Parse(jpost.Property("period").Value.ToString());
        DataTable dt = new DataTable("intltfliabi");
        string sql = "select schedule,source,igst,cgst,sgst,cess,ltf_cgst,ltf_sgst from dbo.tbl_ngst_InterestAndLateFeeLiability where codeno=@codeno and period=@period;";
        using (SqlConnection cn = new SqlConnection(conn))
        {
            SqlCommand cmd = new SqlCommand(sql, cn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.AddWithValue("@codeno", (object)codeno ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@period", period);
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            da.Fill(dt);
        }
        dt.TableName = "intltfliabi";
        JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
        jsonSettings.Formatting = Formatting.None;
        jsonSettings.NullValueHandling = NullValueHandling.Include;
        json = JsonConvert.SerializeObject(dt, jsonSettings);
        json = "{ \"status\":\"success\", \"data\": " + json + " }";
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// Replaces the period's interest and late-fee rows for the session code number. Each schedule
    /// object in the body maps column names to values. For example, {"igst":"10","cgst":""} under
    /// intrrev yields one row with schedule intrrev, igst 10, cgst null, the other amounts null,
    /// and codeno and period taken from the column defaults.
    /// </summary>
    private void tbl6Save()
    {
        JObject jpost = JsonConvert.DeserializeObject<JObject>(post.ToString());
        year = int.Parse(jpost.Property("year").Value.ToString());
        period = int.Parse(jpost.Property("period").Value.ToString());
        string sql = "delete from dbo.tbl_ngst_InterestAndLateFeeLiability where codeno=@codeno and period=@period;";
        DataTable dt = new DataTable("tbl_ngst_InterestAndLateFeeLiability");
        dt.Columns.AddRange(new DataColumn[] {
            new DataColumn("codeno", typeof(string)),
            new DataColumn("period", typeof(int)),
            new DataColumn("schedule", typeof(string)),
            new DataColumn("source", typeof(string)),
            new DataColumn("igst", typeof(decimal)),
            new DataColumn("cgst", typeof(decimal)),
            new DataColumn("sgst", typeof(decimal)),
            new DataColumn("cess", typeof(decimal)),
            new DataColumn("ltf_cgst", typeof(decimal)),
            new DataColumn("ltf_sgst", typeof(decimal))
        });
        dt.Columns["codeno"].DefaultValue = codeno;
        dt.Columns["period"].DefaultValue = period;
        // Only these six names are read from the body; an absent schedule adds no row, and other
        // top-level properties are ignored.
        string[] schedules = { "intrlatefiling", "intrlatereport", "intrreja", "intritcrev", "intrrev", "othrliab" };
        foreach (string schedule in schedules)
        {
            if (jpost.Property(schedule) != null)
            {
                JObject jschedule = (JObject)jpost.Property(schedule).Value;
                DataRow dr = dt.NewRow();
                dr["schedule"] = schedule;
                // Each property name must match a column of dt. An empty value in a decimal column
                // becomes DBNull, and any other value is stored as text for the DataRow to
                // convert, so non-numeric text in an amount column throws.
                foreach (JProperty jprop in jschedule.Properties())
                    dr[jprop.Name] = (dt.Columns[jprop.Name].DataType == typeof(decimal) && string.IsNullOrEmpty(jprop.Value + "")) ? (object)DBNull.Value : jprop.Value + "";
                dt.Rows.Add(dr);
            }
        }
        using (SqlConnection cn = new SqlConnection(conn))
        {
            cn.Open();
            // The delete and the bulk insert share one transaction, so if the bulk copy throws,
            // Commit is never reached and the deletion is not committed.
            SqlTransaction tran = cn.BeginTransaction();
            SqlCommand cmd = new SqlCommand(sql, cn, tran) { CommandType = CommandType.Text, Parameters = { { "@codeno", codeno }, { "@period", period } } };
            cmd.ExecuteNonQuery();
            using (SqlBulkCopy klass = new SqlBulkCopy(cn, SqlBulkCopyOptions.Default, tran))
            {
                // Without mappings SqlBulkCopy pairs columns by position; mapping each one by name
                // ties it to the same-named destination column.
                foreach (DataColumn c in dt.Columns)
                    klass.ColumnMappings.Add(c.ColumnName, c.ColumnName);
                klass.DestinationTableName = "tbl_ngst_InterestAndLateFeeLiability";
                // The timeout is in seconds, so 1000 allows more than 16 minutes.
                klass.BulkCopyTimeout = 1000;
                klass.WriteToServer(dt);
                klass.Close();
            }
            tran.Commit();
            cn.Close();
        }
        json = "{ \"status\": \"success\" }";
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// Returns one set of manual figures, keyed by code number, period, return type, JSON tag and
    /// table part, under "fields". Only the first matching row is read, and every column becomes a
    /// string, so a DB null becomes "". With no matching row each field is still present as "",
    /// because the fill creates the columns even when no rows come back.
    /// </summary>
    private void loadManualInput()
    {
        JObject jpost = JsonConvert.DeserializeObject<JObject>(post.ToString());
        year = int.Parse(jpost.Property("year").Value.ToString());
        period = int.Parse(jpost.Property("period").Value.ToString());
        string rettyp = jpost.Property("rettyp").Value.ToString();
        string jsontag = jpost.Property("jsontag").Value.ToString();
        string tablept = jpost.Property("tablept").Value.ToString();
        DataTable dt = new DataTable(jsontag);
        string sql = "select txval, iamt, camt, samt, csamt, tax from dbo.tbl_ngst_manualInput where codeno=@codeno and period=@period and rettyp=@rettyp and jsontag=@jsontag and tablept=@tablept;";
        using (SqlConnection cn = new SqlConnection(conn))
        {
            SqlCommand cmd = new SqlCommand(sql, cn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add("@codeno", codeno);
            cmd.Parameters.Add("@period", period);
            cmd.Parameters.Add("@rettyp", rettyp);
            cmd.Parameters.Add("@jsontag", jsontag);
            cmd.Parameters.Add("@tablept", tablept);
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            da.Fill(dt);
        }
        JObject data = new JObject();
        foreach (DataColumn dc in dt.Columns)
            data.Add(dc.ColumnName, (dt.Rows.Count > 0) ? dt.Rows[0][dc.ColumnName] + "" : "");
        jpost = new JObject();
        jpost.Add("status", "success");
        jpost.Add("fields", data);
        JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
        jsonSettings.Formatting = Formatting.None;
        jsonSettings.NullValueHandling = NullValueHandling.Include;
        json = JsonConvert.SerializeObject(jpost, jsonSettings);
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    private void saveManualInput()
    {
        JObject jpost = JsonConvert.DeserializeObject<JObject>(post.ToString());
        year = int.Parse(jpost.Property("year").Value.ToString());
        period = int.Parse(jpost.Property("period").Value.ToString());
        string rettyp = jpost.Property("rettyp").Value.ToString();
        string jsontag = jpost.Property("jsontag").Value.ToString();
        string tablept = jpost.Property("tablept").Value.ToString();
        JObject fields = (JObject)jpost.Property("fields").Value;
        string sql = "delete from dbo.tbl_ngst_manualInput where codeno=@codeno and period=@period and rettyp=@rettyp and jsontag=@jsontag and tablept=@tablept;";
        sql += "insert into dbo.tbl_ngst_manualInput(codeno, period, rettyp, jsontag, txval, iamt, camt, samt, csamt, tablept) ";
        sql += "values(@codeno, @period, @rettyp, @jsontag, @txval, @iamt, @camt, @samt, @csamt, @tablept)";
        using (SqlConnection cn = new SqlConnection(conn))
        {
            cn.Open();
            SqlCommand cmd = new SqlCommand(sql, cn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add("@codeno", codeno);
            cmd.Parameters.Add("@period", period);
            cmd.Parameters.Add("@rettyp", rettyp);
            cmd.Parameters.Add("@jsontag", jsontag);
            cmd.Parameters.Add("@tablept", tablept);
            foreach (JProperty jp in fields.Properties())
                if (string.IsNullOrEmpty(jp.Value.ToString()))
                    cmd.Parameters.Add("@" + jp.Name, DBNull.Value);
                else
                    cmd.Parameters.Add("@" + jp.Name, jp.Value.ToString());
            cmd.ExecuteNonQuery();
            cn.Close();
        }
        json = "{ \"status\":\"success\" }";
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// Each page value runs its own stored procedure, passing an action name, the session code
    /// number and the period, and the first result table is returned under "data". An unrecognised
    /// page leaves dt null, so the reply carries "data": null.
    /// </summary>
    private void initialiseAnnexure()
    {
        JObject jpost = JsonConvert.DeserializeObject<JObject>(post.ToString());
        year = int.Parse(jpost.Property("year").Value.ToString());
        period = int.Parse(jpost.Property("period").Value.ToString());
        string page = jpost.Property("page").Value.ToString();
        DataTable dt = null;
        if (page == "anx1")
        {
            dt = new DataTable("anx1");
            dcn = new dataConnSQL(DB.ID, year);
            // The parameter names are listed in the same order as the values: action, code number,
            // period.
            dt = dcn.FillDataset("usp_ngst_annexure1", "@action~@codeno~@period", new object[] { "anx1dtl", codeno, period }).Tables[0];
            dt.TableName = "anx1";
        }
        // Only anx1 sits outside the else-if chain, but because the page values differ, at most
        // one branch runs.
        if (page == "anx1a")
        {
            dt = new DataTable("anx1a");
            dcn = new dataConnSQL(DB.ID, year);
            dt = dcn.FillDataset("usp_ngst_annexure1A", "@action~@codeno~@period", new object[] { "anx1adtl", codeno, period }).Tables[0];
            dt.TableName = "anx1a";
        }
        else if (page == "ret1")
        {
            dt = new DataTable("ret1");
            dcn = new dataConnSQL(DB.ID, year);
            dt = dcn.FillDataset("usp_ngst_ret1", "@action~@codeno~@period", new object[] { "ret1dtl", codeno, period }).Tables[0];
            dt.TableName = "ret1";
        }
        else if (page == "ret1a")
        {
            dt = new DataTable("ret1a");
            dcn = new dataConnSQL(DB.ID, year);
            dt = dcn.FillDataset("usp_ngst_ret1a", "@action~@codeno~@period", new object[] { "ret1adtl", codeno, period }).Tables[0];
            dt.TableName = "ret1a";
        }
        JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
        jsonSettings.Formatting = Formatting.None;
        jsonSettings.NullValueHandling = NullValueHandling.Include;
        json = JsonConvert.SerializeObject(dt, jsonSettings);
        json = "{ \"status\":\"success\", \"data\": " + json + " }";
        context.Response.ContentType = "application/json";
        context.Response.Write(json);
    }

    /// <summary>
    /// Returning false makes ASP.NET create a fresh handler for each request, so the per-request
    /// fields above are never shared between requests.
    /// </summary>
    public bool IsReusable
    {
        get
        {
            return false;
        }
    }
}
