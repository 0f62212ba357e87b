/*
 * Answers AJAX calls for the GSTR-2B import reconciliation summary and sends JSON back. Page_Load
 * checks the request and then picks one of four actions from the "action" parameter. "summary" and
 * "summarydtls" read rows from usp_Gst_GSTR2BImpgReconSmry for the year and period in the request.
 * "summarydtlsupdate" saves remarks from a posted JSON array into per-year tables and into a
 * Tempdb table. "mapmatched" passes a GSTN/software id pair to usp_Gst_GSTR2BImpgReconSmryMatchup.
 * Every action builds a status object, writes it, and ends the response.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Data;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EvraNia.Function;
using EvraNia.CommFunctions;
using GSTExtLib;

public partial class BrineVik_GSTR1_GSTR2BImpgReconSmry : System.Web.UI.Page
{
  /// <summary>
  /// Shared by the action methods, which overwrite it with the request body or with the response
  /// text they build.
  /// </summary>
  string json = string.Empty;
  string codeNo = string.Empty;
  string _action = string.Empty;
  /// <summary>
  /// Ps is a copy of Request.Params, so action, year, period, filter, copy and IOption can come
  /// from the query string or the form.
  /// </summary>
  NameValueCollection Ps, Qs;
  int year, period;
  string supply_Type = string.Empty;
  dataConnSQL dcn;

  protected void Page_Load(object sender, EventArgs e)
  {
    // Sets the response cacheability to HttpCacheability.Server, so the output may be cached only
    // on the origin server.
    Response.Cache.SetCacheability(HttpCacheability.Server);

    Ps = new NameValueCollection(Request.Params);
    Qs = new NameValueCollection(Request.QueryString);
    _action = Ps["action"];

    if (string.IsNullOrEmpty(_action) || Session["GstCodeNo"] == null)
    {
      Response.Clear();
      Response.Write("Invalid use of url !");
      Response.End();
    }

    codeNo = Session["GstCodeNo"].ToString();

    // Actions are matched case-insensitively. An unknown action matches no case and the page
    // writes nothing more.
    switch (_action.ToLower())
    {
      case "summary":
        this.GSTR2BImpgReconSmry();
        break;
      case "summarydtls":
        this.GSTR2BImpgReconSmryDtls();
        break;
      case "summarydtlsupdate":
        GSTR2BImpgReconSmryDtlsUpdate();
        break;
      case "mapmatched":
        GSTR2BMapMatched();
        break;
    }
  }

  /// <summary>
  /// Reads a JSON body with year, GSTNUId, GSTNPeriod, SOFTUId and SOFTPeriod. It passes them to
  /// the matchup procedure and reports success, or the connection's LastError as a JSON string.
  /// </summary>
  private void GSTR2BMapMatched()
  {
    json = string.Empty;
    using (StreamReader sr = new StreamReader(Request.InputStream)) { json = sr.ReadToEnd(); }

    JObject jsonO = JsonConvert.DeserializeObject<JObject>(json);

    // Convert.ToInt16 throws for a missing or non-numeric year, and so do the Int64 conversions
    // below for their fields. The year also picks the database that dataConnSQL opens.
    year = Convert.ToInt16(jsonO.Property("year").Value.ToString());
    long GSTNUId = Convert.ToInt64(jsonO.Property("GSTNUId").Value.ToString());
    long GSTNPeriod = Convert.ToInt64(jsonO.Property("GSTNPeriod").Value.ToString());
    long SOFTUId = Convert.ToInt64(jsonO.Property("SOFTUId").Value.ToString());
    long SOFTPeriod = Convert.ToInt64(jsonO.Property("SOFTPeriod").Value.ToString());
    dcn = new dataConnSQL(DB.ID, year);
    // Parameter names are one "~"-separated list, matched by position to the object array. Period
    // is always sent as 0 here.
    dcn.ExecNonQry("usp_Gst_GSTR2BImpgReconSmryMatchup", "@action~@codeno~@period~@db_year~@GSTNUId~@GSTNPeriod~@SOFTUId~@SOFTPeriod",
      new object[] { "GSTR2BMapMatched", codeNo, 0, year,
          GSTNUId,GSTNPeriod,SOFTUId,SOFTPeriod });

    Response.Clear();
    Response.ContentType = "application/json";
    if (!string.IsNullOrEmpty(dcn.LastError))
      Response.Write("{ \"status\": \"failed\", \"data\": " + JsonConvert.ToString(dcn.LastError) + " }");
    else
      Response.Write("{ \"status\": \"success\" }");
    Response.End();
  }

  /// <summary>
  /// Doubles each single quote so that text stays inside a quoted SQL literal, for example O'Neil
  /// becomes O''Neil. Null becomes an empty string.
  /// </summary>
  private static string SqlText(string value)
  {
    return (value ?? string.Empty).Replace("'", "''");
  }

  /// <summary>
  /// Emits the parsed long, or the word NULL when the value is null or not an integer. For example,
  /// "42" gives 42 and "4a" gives NULL.
  /// </summary>
  private static string SqlNumber(string value)
  {
    long number;
    return long.TryParse(value, out number) ? number.ToString() : "NULL";
  }

  /// <summary>
  /// Saves remarks from the posted {year, period, data[]} body. Each item adds one UPDATE to a
  /// software, GSTN or Tempdb batch, chosen by its source. The batches then run in that order on
  /// one connection.
  /// </summary>
  private void GSTR2BImpgReconSmryDtlsUpdate()
  {
    StreamReader sr;
    using (Stream s = Request.InputStream)
    {
      sr = new StreamReader(s);
      json = sr.ReadToEnd();
      sr.Close();
    }

    dcn = new dataConnSQL(sSoftwares.OfficeDB, 0);
    // Lists the year-to-database names for SoftId 16, keeping only databases that exist (Db_Id not
    // null). Each item's year is looked up in this list.
    DataTable dtYear = dcn.FillDataset("Select [Year], [DataBaseNm] From EvraNia.dbo.tbl_co_AppDatabases Where SoftId=16 And Db_Id([DataBaseNm]) Is Not Null Order By [Year]", CommandType.Text).Tables[0];
    DataView dvYear = dtYear.DefaultView;

    JObject objJson = JsonConvert.DeserializeObject<JObject>(json);

    year = objJson.Property("year").Value.ToObject<int>();
    period = objJson.Property("period").Value.ToObject<int>();

    JArray objArray = objJson.Property("data").Value.ToObject<JArray>();

    StringBuilder sbSoft = new StringBuilder(),
      sbGSTN = new StringBuilder(),
      sbTemp = new StringBuilder();

    foreach (JObject obj in objArray)
    {
      string identityId = obj.Property("identity_id").Value.ToObject<string>(),
        uid = obj.Property("uid").Value.ToObject<string>(),
        uyear = obj.Property("year").Value.ToObject<string>(),
        uperiod = obj.Property("period").Value.ToObject<string>(),
        uremark = obj.Property("remark").Value.ToObject<string>(),
        usource = obj.Property("source").Value.ToObject<string>();

      int uyearNo;
      // An item whose year does not parse, or has no database, is skipped entirely, including its
      // Tempdb remark update.
      if (!int.TryParse(uyear, out uyearNo))
        continue;

      // For example, uyear "2023" sets the filter Year=2023. The first matching row gives the
      // database name used in that item's UPDATE.
      dvYear.RowFilter = $"Year={uyearNo}";
      if (dvYear.Count == 0)
        continue;

      string db = string.Concat(dvYear[0]["DataBaseNm"]);
      // Source is compared case-insensitively. For SOFT, the month table is chosen by padding the
      // period, so "4" targets tbl_gst_Invoice_04 and "11" targets tbl_gst_Invoice_11.
      if (usource.ToUpper() == "SOFT")
        sbSoft.AppendLine($"UPDATE [{db}].[dbo].[tbl_gst_Invoice_" + SqlNumber(uperiod).PadLeft(2, '0') +
          $"] SET GSTR2B_RECON_SMRY_RMK='" + SqlText(uremark) + "' WHERE CodeNo='" + SqlText(codeNo) + "' AND InvID=" + SqlNumber(uid) + ";");
      else if (usource.ToUpper() == "GSTN")
        sbGSTN.AppendLine($"UPDATE [{db}].[dbo].[tbl_gst_gstr2B_impg_sez] SET GSTR2B_RECON_SMRY_RMK='" + SqlText(uremark) + "' WHERE CodeNo='" + SqlText(codeNo) + "' AND SNO=" + SqlNumber(uid) + ";");

      // Runs for every item that passed the year checks, whatever its source. An item whose source
      // is neither SOFT nor GSTN updates only the Tempdb row.
      sbTemp.AppendLine("UPDATE [Tempdb].[dbo].[tbl_Gst_GSTR2BImpgReconSmry] SET REMARK='" + SqlText(uremark) + "' WHERE CodeNo='" + SqlText(codeNo) + "' AND IDENTITY_ID=" + SqlNumber(identityId) + ";");
    }

    // All three batches use this one connection, opened for the body's top-level year. Empty
    // batches are not executed.
    dcn = new dataConnSQL(sSoftwares.SOFT_GST, year);
    string batchError = string.Empty;
    if (sbSoft.Length > 0)
    {
      dcn.ExecNonQryText(sbSoft.ToString());
      if (string.IsNullOrEmpty(batchError) && !string.IsNullOrEmpty(dcn.LastError))
        batchError = dcn.LastError;
    }

    if (sbGSTN.Length > 0)
    {
      dcn.ExecNonQryText(sbGSTN.ToString());
      if (string.IsNullOrEmpty(batchError) && !string.IsNullOrEmpty(dcn.LastError))
        batchError = dcn.LastError;
    }

    if (sbTemp.Length > 0)
    {
      dcn.ExecNonQryText(sbTemp.ToString());
      if (string.IsNullOrEmpty(batchError) && !string.IsNullOrEmpty(dcn.LastError))
        batchError = dcn.LastError;
    }

    Response.Clear();
    Response.ContentType = "application/json";
    // LastError is checked after each batch, and the first error found is reported as a failure.
    if (!string.IsNullOrEmpty(batchError))
      Response.Write("{ \"status\": \"failed\", \"data\": " + JsonConvert.ToString(batchError) + " }");
    else
      Response.Write("{ \"status\": \"success\" }");
    Response.End();
  }
  /// <summary>
  /// Handles "summarydtls". It runs the procedure with action "detailed" and returns both result
  /// tables. Any exception, including a LastError, becomes a failed status carrying the simplified
  /// message.
  /// </summary>
  private void GSTR2BImpgReconSmryDtls()
  {
    try
    {
      EvraNia.UserPermission.AddCodeAccessLog(8, 16, codeNo);

      year = int.Parse(Ps["year"]);
      period = int.Parse(Ps["period"]);
      Function DC = new Function();
      string Db_Name = DC.GetDatabaseString(GSTExtLib.DB.ID, year);

      #region -> ds
      string argsN = "@action~@codeno~@period~@filter~@InterPeriodOption";
      object[] arrN = new object[] { "detailed", codeNo, period, Ps["filter"], Ps["IOption"] };
      dcn = new dataConnSQL(GSTExtLib.DB.ID, year);
      DataSet ds = dcn.FillDataset("usp_Gst_GSTR2BImpgReconSmry", argsN, arrN);
      if (!string.IsNullOrEmpty(dcn.LastError))
        throw new Exception(dcn.LastError);
      #endregion

      ds.DataSetName = "Result";
      ds.Tables[0].TableName = "GSTR2BIMPGDtls";
      ds.Tables[1].TableName = "GSTR2BIMPG";
      // Only the detail table's column names are lowercased, so clients read lowercase keys there
      // but the original casing in GSTR2BIMPG.
      foreach (DataColumn dc in ds.Tables[0].Columns) 
        dc.ColumnName = dc.ColumnName.ToLower();
      ds.Tables[0].AcceptChanges();
      JsonSerializerSettings settings = new JsonSerializerSettings();
      settings.Formatting = Newtonsoft.Json.Formatting.None;
      settings.NullValueHandling = NullValueHandling.Include;
      // Json.NET writes a DataSet as an object keyed by table name, giving data.GSTR2BIMPGDtls and
      // data.GSTR2BIMPG.
      json = JsonConvert.SerializeObject(ds, settings);
      json = "{ \"status\":\"success\", \"data\": " + json + " }";
    }
    catch (Exception ex)
    {
      json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
    }
    Response.Clear();
    Response.ContentType = "application/json";
    Response.Write(json);
    Response.End();
  }
  /// <summary>
  /// Handles "summary". It runs the procedure with action "period" plus the copy flag, and returns
  /// only the second result table, under data.GSTR2BIMPG.
  /// </summary>
  private void GSTR2BImpgReconSmry()
  {
    try
    {
      EvraNia.UserPermission.AddCodeAccessLog(8, 16, codeNo);

      year = int.Parse(Ps["year"]);
      period = int.Parse(Ps["period"]);

      Function DC = new Function();
      string Db_Name = DC.GetDatabaseString(DB.ID, year);

      #region -> ds
      string argsN = "@action~@codeno~@period~@filter~@copy~@InterPeriodOption";
      object[] arrN = new object[] { "period", codeNo, period, Ps["filter"], Ps["copy"], Ps["IOption"] };
      dcn = new dataConnSQL(DB.ID, year);
      DataSet ds = dcn.FillDataset("usp_Gst_GSTR2BImpgReconSmry", argsN, arrN);
      if (!string.IsNullOrEmpty(dcn.LastError))
        throw new Exception(dcn.LastError);
      #endregion

      // The procedure's first table is not sent. Renaming the copy leaves the DataSet's own table
      // unchanged.
      DataTable dt = ds.Tables[1].Copy();
      dt.TableName = "GSTR2BIMPG";

      JsonSerializerSettings settings = new JsonSerializerSettings();
      settings.Formatting = Newtonsoft.Json.Formatting.None;
      settings.NullValueHandling = NullValueHandling.Include;
      json = JsonConvert.SerializeObject(dt, settings);
      json = "{ \"status\":\"success\", \"data\": { \"GSTR2BIMPG\": " + json + " } }";
    }
    catch (Exception ex)
    {
      json = "{\"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
    }

    Response.Clear();
    Response.ContentType = "application/json";
    Response.Write(json);
    Response.End();
  }
}
