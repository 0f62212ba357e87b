/*
 * Handles the AJAX actions for outward-supply and offset data, choosing an action from the RqType
 * query value. Most actions call usp_gst_GSTR4_Outward with a distinct QType. Write actions reply
 * "SUCCESS" or "ERROR~" plus dcn.LastError. GET4OFFSETDETAIL reads offset rows through
 * usp_gst_GstrNOffsetDetail. When a row's amounts are all zero, checkOffsetData pulls that
 * period's summary JSON and inserts its liability and debit entries through addDetail, then the
 * rows are read again. Optionally, sendExcelResponse fills a spreadsheet template and returns it
 * as base64. Each reply ends the request through SendResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using EvraNia.CommFunctions;
using System.Collections.Specialized;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using GSTExtLib;
using ImportExportLibrary;
using GSTREFiling;
using static GSTREFiling.GstOnlineActivity;

public partial class BrineVik_GSTR4_gstrh_ajax : System.Web.UI.Page
{
    NameValueCollection q;
    dataConnSQL dcn;
    string AssYear;
    string sCodeNo;
    string Period;
    string sYear;
    /// <summary>
    /// Hold the code number and period that checkOffsetData captures for addDetail, which reads
    /// only these copies.
    /// </summary>
    string __sCodeNo;
    string __Period;


    protected void Page_Load(object sender, EventArgs e)
    {
        // Both session values are required. SendResponse ends the request, so a LOGOUT reply stops
        // the page here.
        if (Session["UserId"] == null || Session["GstCodeNo"] == null)
            SendResponse("LOGOUT");

        
        q = new NameValueCollection(Request.QueryString);

        if (q.Count > 0)
        {
            AssYear = q["AssYear"];
            sCodeNo = Session["GstCodeNo"].ToString();
            Period = q["Period"];
            // The connection is opened for the year given in AssYear, and a non-numeric AssYear
            // throws at this point.
            dcn = new dataConnSQL(DB.ID, Convert.ToInt32(AssYear));

            switch (q["RqType"])
            {
               
                // The procedure's column names are renamed to the short names the client reads,
                // and the tables are named "out" and "amand". The reply is prefixed with
                // "jsonDt=".
                case "GETBOTHDATA":

                    DataSet dds = dcn.FillDataset("usp_gst_GSTR4_Outward", "@QType~@codeno~@Period~@AssYear", new object[] { 2, sCodeNo,Period,AssYear });
                    DataTable dt = dds.Tables[0];
                    dt.Columns["Nature_of_supplies"].ColumnName = "nature";
                    dt.Columns["OriginalTurnover"].ColumnName = "tover";
                    dt.Columns["GSTRate"].ColumnName = "rate";
                    dt.Columns["CGSTAmount"].ColumnName = "camount";
                    dt.Columns["SGSTAmount"].ColumnName = "samount";
                    dt.Columns["autoid"].ColumnName = "id";
                    dt.AcceptChanges();
                    dt.TableName = "out";
                    dds.Tables[1].TableName = "amand";
                    dds.Tables[1].Columns["autoid"].ColumnName = "id";
                    string sRes = "jsonDt=" + getJSON(dds);
                    SendResponse(sRes);
                    break;

                case "GETRETALLDETAIL":
                   // @omon receives the financial-year text, so AssYear "2019" gives "2019-2020".
                   DataSet ds = dcn.FillDataset("usp_gst_GSTR4_Outward", "@Qtype~@CodeNO~@omon", new object[] { 1001,sCodeNo,(AssYear + "-" + (Convert.ToInt32(AssYear) + 1).ToString()) });
                    
                    string rd = getJSON(ds);
                    SendResponse(rd);
                    break;

                // Only the renamed first table is copied into a new DataSet through
                // DefaultView.ToTable, so no other result table reaches the client.
                case "GETOLD":

                    DataSet dds1 = dcn.FillDataset("usp_gst_GSTR4_Outward", "@QType~@codeno~@Period~@AssYear", new object[] { 3, sCodeNo, Period, AssYear });
                    
                    DataTable dtt = dds1.Tables[0];
                    dtt.Columns["Nature_of_supplies"].ColumnName = "nature";
                    dtt.Columns["OriginalTurnover"].ColumnName = "tover";
                    dtt.Columns["GSTRate"].ColumnName = "rate";
                    dtt.Columns["CGSTRate"].ColumnName = "crate";
                    dtt.Columns["CGSTAmount"].ColumnName = "camount";
                    dtt.Columns["SGSTRate"].ColumnName = "srate";
                    dtt.Columns["SGSTAmount"].ColumnName = "samount";
                    dtt.Columns["autoid"].ColumnName = "id";
                    dtt.TableName = "out";
                    DataSet fftt = new DataSet();
                    DataView dv = dtt.DefaultView;
                    fftt.Tables.Add(dv.ToTable());
                    fftt.Tables[0].TableName = "out";

                    string sRe = "jsonDt=" + getJSON(fftt);
                    SendResponse(sRe);
                    break;
                // An empty dcn.LastError counts as success. The procedure's own return value is
                // not used.
                case "LOADOLD":
                    dcn.ExecNonQry("usp_gst_GSTR4_Outward", "@QType~@codeno~@Period~@autoId~@FromYear", new object[] { 102, sCodeNo, Period, q["AutoId"], q["FromYear"]});
                    if (dcn.LastError == "")
                        SendResponse("SUCCESS");
                    else
                        SendResponse("ERROR~" + dcn.LastError);
                    break;

                case "DELETEOLD":
                    dcn.ExecNonQry("usp_gst_GSTR4_Outward", "@QType~@codeno~@Period~@autoIds", new object[] { 103, sCodeNo, Period, q["AutoIds"] });
                        if (dcn.LastError == "")
                            SendResponse("Deleted Successfully");
                        else
                            SendResponse("ERROR~" + dcn.LastError);
                    break;
                case "GET4OFFSETDETAIL":
                    // Builds the year span, so "2019" gives "2019-2020". If checkOffsetData found
                    // an all-zero row and posted detail for it, the offset rows are read again so
                    // the reply includes that detail.
                    sYear = AssYear + "-" + (Convert.ToInt16(AssYear) + 1).ToString();
                    DataSet dsgst4 = dcn.FillDataset("usp_gst_GstrNOffsetDetail", "@Qtype~@codeno~@assyear", new object[] { 501,sCodeNo,sYear });
                    if (checkOffsetData(dsgst4))
                        dsgst4 = dcn.FillDataset("usp_gst_GstrNOffsetDetail", "@Qtype~@codeno~@assyear", new object[] { 501, sCodeNo, sYear });

                    // sendExcelResponse ends the response itself, so the JSON reply below is
                    // reached only when ResType is not "XLS".
                    if (!string.IsNullOrEmpty(q["ResType"]) && q["ResType"] == "XLS")
                        sendExcelResponse(dsgst4);

                    // The reply is "{}" when there is no result. Otherwise the first two tables
                    // are named "dt" and "ot" before serializing.
                    string sRes4 = "{}";
                    if (dsgst4 != null && dsgst4.Tables.Count > 0)
                    {
                        dsgst4.Tables[0].TableName = "dt";
                        dsgst4.Tables[1].TableName = "ot";
                        sRes4 = Newtonsoft.Json.JsonConvert.SerializeObject(dsgst4);
                    }
                    SendResponse(sRes4);
                    break;
                case "ACCEPTACTIONAMAND":
                    string omon = q["omon"];
                    string currperiod = q["currperiod"];
                    string oldperiod = q["oldperiod"];
                    string amdYear = q["amdYear"];
                    // The query's oldperiod is passed as @quarter and currperiod as @period.
                    dcn.ExecNonQry("usp_gst_GSTR4_Outward", "@QType~@codeno~@quarter~@period~@FromYear~@omon", new object[] { 105, sCodeNo, oldperiod, currperiod, amdYear, omon });
                    if (dcn.LastError == "")
                        SendResponse("SUCCESS");
                    else
                        SendResponse("ERROR~" + dcn.LastError);

                    break;
                case "ACCEPTACTION":

                    // Builds a single-row table whose four decimal columns take the t, c, s and r
                    // query values. Rows.Add converts these strings to decimal and throws on
                    // non-numeric text. GetXml then yields <ds><tbla>…</tbla></ds> for QType 104.
                    DataSet ds1 = new DataSet("ds");
                    DataTable tbl1 = new DataTable("tbla");
                    tbl1.Columns.Add("tover", typeof(decimal));
                    tbl1.Columns.Add("camount", typeof(decimal));
                    tbl1.Columns.Add("samount", typeof(decimal));
                    tbl1.Columns.Add("rate", typeof(decimal));
                    ds1.Tables.Add(tbl1);
                    tbl1.Rows.Add(new object[] { q["t"], q["c"], q["s"], q["r"] });
                    string dtt1 = ds1.GetXml();
                    dcn.ExecNonQry("usp_gst_GSTR4_Outward", "@QType~@codeno~@Period~@xmlDt", new object[] { 104, sCodeNo, Period, dtt1 });
                    
                    if (dcn.LastError == "")
                        SendResponse("SUCCESS");
                    else
                        SendResponse("ERROR~" + dcn.LastError);

                    break;

                
                case "SAVEOUT":
                    // The posted JSON is passed through OutwardPayload and serialized again.
                    // Because JsonProperty works in both directions, this keeps only the declared
                    // fields, keeps the "sn", "id", "qtr" and "tblb" names, and then lets the
                    // result load as a DataSet with tables tbla and tblb in that order.
                    string dd = Request.Form[0];
                    OutwardPayload p1 = (OutwardPayload)getObjFromJSON(dd, typeof(OutwardPayload));
                    dd = getJSON(p1);
                    DataSet dsdata = (DataSet)getObjFromJSON(dd, typeof(DataSet));
                    dsdata.DataSetName = "ds";
                    foreach (DataRow dr in dsdata.Tables[0].Rows)
                    {
                        foreach (DataColumn dc in dsdata.Tables[0].Columns)
                        {
                            // Column names are lowered and wrapped in "~" before the lookup, so
                            // only exact names such as "camount" match and a fragment such as
                            // "amount" does not.
                            if ("~tover~camount~samount~".Contains(("~" + dc.ColumnName.ToLower() + "~")))
                            {
                                if (dr[dc.ColumnName] == "") dr[dc.ColumnName] = "0";
                            }
                        }
                    }
                    foreach (DataRow dr in dsdata.Tables[1].Rows)
                    {
                        foreach (DataColumn dc in dsdata.Tables[1].Columns)
                        {
                            if ("~revisedturnover~cgstrevamount~sgstrevamount~".Contains(("~" + dc.ColumnName.ToLower() + "~")))
                            {
                                if (dr[dc.ColumnName] == "") dr[dc.ColumnName] = "0";
                            }
                        }
                    }
                    // The whole DataSet, with root "ds", goes to QType 101 as a single XML string.
                    string dataXml = dsdata.GetXml();
                    dcn.ExecNonQry("usp_gst_GSTR4_Outward", "@QType~@codeno~@Period~@xmlDt", new object[] { 101, sCodeNo, Period, dataXml });
                    if (dcn.LastError == "")
                        SendResponse("SUCCESS");
                    else
                        SendResponse("ERROR~" + dcn.LastError);
                    
                    break;
            }

        }

    }

    /// <summary>
    /// Turns a cell into a double. Null, DBNull and unparsable text all give 0, so checkOffsetData
    /// counts them as zero amounts.
    /// </summary>
    private double obz(object oo)
    {
        double dbl = 0;
        if (!DBNull.Value.Equals(oo) && oo != null) { double.TryParse(oo.ToString(), out dbl);}
        return dbl;
    }
    /// <summary>
    /// Scans the offset rows. For each row whose ten amount columns are all zero, it sets the
    /// Period field to that row's period, loads the filed summary JSON for that period with QType
    /// 2002 for form "4", and writes its liability and debit entries as detail rows. It returns
    /// true when at least one row matched, which tells the caller to read the data again.
    /// </summary>
    private bool checkOffsetData(DataSet ds)
    {
        bool flagr2 = false;
        bool flag = false;

        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count>0)
        {
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                flag = false;
                if (obz(dr["ci"]) == 0 && obz(dr["cc"]) == 0 && obz(dr["cs"]) == 0 && obz(dr["ce"]) == 0
                    && obz(dr["ti"]) == 0 && obz(dr["tc"]) == 0 && obz(dr["ts"]) == 0 && obz(dr["te"]) == 0
                    && obz(dr["fc"]) == 0 && obz(dr["fs"]) == 0 )
                {
                    flagr2 = true; flag = true;
                    // This overwrites the page-level Period, so it is copied into __Period just
                    // below for addDetail to use.
                    this.Period = dr["Period"].ToString();
                }
                if (flag)
                {
                    __sCodeNo = sCodeNo;
                    __Period = Period;
                    DataSet dsRJson = dcn.FillDataset("usp_gst_GSTRSummery", "@QType~@codeno~@period~@form", new object[] { 2002, sCodeNo, Period, "4" });
                    if (dsRJson != null && dsRJson.Tables.Count > 0 && dsRJson.Tables[0].Rows.Count > 0)
                    {
                        string strjsondata = dsRJson.Tables[0].Rows[0]["gstjson"].ToString();
                        GSTR4DataSummery summ = (GSTR4DataSummery)Newtonsoft.Json.JsonConvert.DeserializeObject(strjsondata, typeof(GSTR4DataSummery));
                        // When the JSON has no "data" wrapper, the whole text is read again as the
                        // data object itself.
                        if (summ.data == null)
                        {
                            GSTR4DataSummeryData durn = (GSTR4DataSummeryData)Newtonsoft.Json.JsonConvert.DeserializeObject(strjsondata, typeof(GSTR4DataSummeryData));
                            summ.data = durn;
                        }
                        if (summ.data.liabDetl != null)
                        {
                            if (summ.data.liabDetl.rev != null || summ.data.liabDetl.nonRev != null)
                            {
                                // For each entry type, QType 201 is called with that etype before
                                // its rows are added through addDetail.
                                dcn.ExecNonQry("usp_gst_GstrNOffsetDetail", "@Qtype~@codeno~@period~@etype", new object[] { 201, sCodeNo, Period, "liabDetl" });
                                if (summ.data.liabDetl.rev != null)
                                {
                                    addDetail("liabDetl", "rev", "igst", summ.data.liabDetl.rev.igst, summ.data.liabDetl.rev.tran_cd, "");
                                    addDetail("liabDetl", "rev", "cgst", summ.data.liabDetl.rev.cgst, summ.data.liabDetl.rev.tran_cd, "");
                                    addDetail("liabDetl", "rev", "sgst", summ.data.liabDetl.rev.sgst, summ.data.liabDetl.rev.tran_cd, "");
                                    addDetail("liabDetl", "rev", "cess", summ.data.liabDetl.rev.cess, summ.data.liabDetl.rev.tran_cd, "");
                                }
                                if (summ.data.liabDetl.nonRev != null)
                                {
                                    addDetail("liabDetl", "nonRev", "igst", summ.data.liabDetl.nonRev.igst, summ.data.liabDetl.nonRev.tran_cd, "");
                                    addDetail("liabDetl", "nonRev", "cgst", summ.data.liabDetl.nonRev.cgst, summ.data.liabDetl.nonRev.tran_cd, "");
                                    addDetail("liabDetl", "nonRev", "sgst", summ.data.liabDetl.nonRev.sgst, summ.data.liabDetl.nonRev.tran_cd, "");
                                    addDetail("liabDetl", "nonRev", "cess", summ.data.liabDetl.nonRev.cess, summ.data.liabDetl.nonRev.tran_cd, "");
                                }
                            }
                        }
                        if (summ.data.dbtdtl != null && summ.data.dbtdtl.Length > 0)
                        {
                            dcn.ExecNonQry("usp_gst_GstrNOffsetDetail", "@Qtype~@codeno~@period~@etype", new object[] { 201, sCodeNo, Period, "dbtdtl" });
                            // Each debit entry gets an efor of "dbtdtl" plus its index, such as
                            // "dbtdtl0" or "dbtdtl1". Its debit_id goes to liab_id, while tran_cd
                            // is left empty.
                            for (int i = 0; i < summ.data.dbtdtl.Length; i++)
                            {
                                addDetail("dbtdtl", "dbtdtl"+i.ToString(), "igst", summ.data.dbtdtl[i].igst, "", summ.data.dbtdtl[i].debit_id);
                                addDetail("dbtdtl", "dbtdtl" + i.ToString(), "cgst", summ.data.dbtdtl[i].cgst, "", summ.data.dbtdtl[i].debit_id);
                                addDetail("dbtdtl", "dbtdtl" + i.ToString(), "sgst", summ.data.dbtdtl[i].sgst, "", summ.data.dbtdtl[i].debit_id);
                                addDetail("dbtdtl", "dbtdtl" + i.ToString(), "cess", summ.data.dbtdtl[i].cess, "", summ.data.dbtdtl[i].debit_id);
                            }
                        }
                    }
                }
            }
        }

        return flagr2;
    }
    /// <summary>
    /// Inserts one detail row with QType 101 for one tax head. It passes the tx, intr, pen, fee,
    /// oth and tot amounts and uses the __sCodeNo and __Period values captured in checkOffsetData.
    /// </summary>
    private void addDetail(string etype, string efor, string taxtype, GSTR4DataSummeryData.AmountDetail txType, string tran_cd, string liab_id)
    {
        dcn.ExecNonQry("usp_gst_GstrNOffsetDetail", "@Qtype~@codeno~@formno~@period~@etype~@efor~@taxtype~@tx~@intr~@pen~@fee~@oth~@tot~@tran_cd~@liab_id",
            new object[] { 101, __sCodeNo, "4", __Period, etype, efor, taxtype, txType.tx

            ,txType.intr ,txType.pen ,txType.fee ,txType.oth ,txType.tot , tran_cd, liab_id});
    }
    /// <summary>
    /// Copies the template workbook to a file with a unique name and reduces the first table to the
    /// listed columns. For AssYear 2019 or later it writes a three-line heading. It then writes the
    /// data, reads the file back, deletes it and replies with base64 text. If any step throws, the
    /// reply is the exception message instead.
    /// </summary>
    private void sendExcelResponse(DataSet dsDt)
    {
        string sRes = string.Empty;
        DataSet dtDs = new DataSet();
        string destinationPath = string.Empty;
        string ExcelFilePath = string.Empty;
        string filName = string.Empty;
        DataTable dt = new DataTable();
        byte[] bytes = null;

        string ins = q["UtilInstal"] != null ? q["UtilInstal"].ToString() : null;


        try
        {
            filName = "Consolidated GSTR-4.xls";
            destinationPath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + filName);
            // A GUID in the file name gives each request its own copy, so exports running at the
            // same time do not overwrite each other.
            ExcelFilePath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles/" + Guid.NewGuid().ToString("N") + "_" + filName);

            if (System.IO.File.Exists(ExcelFilePath))
            {
                System.IO.File.SetAttributes(ExcelFilePath, System.IO.FileAttributes.Normal);
                System.IO.File.Delete(ExcelFilePath);
            }
            System.IO.File.Copy(destinationPath, ExcelFilePath, true);

            ExcelLib objExcelLib = new ExcelLib();
            // Removing index 0 twice drops the first two columns.
            dsDt.Tables[0].Columns.Remove(dsDt.Tables[0].Columns[0]);
            dsDt.Tables[0].Columns.Remove(dsDt.Tables[0].Columns[0]);
            // The loop runs backwards so that removing a column does not shift the columns still
            // to be checked.
            for (int i = dsDt.Tables[0].Columns.Count-1; i>=0  ; i--)
            {
                if(!("~trnovr~ci~cc~cs~ce~ti~tc~ts~te~fc~fs~fdate~ddate~".Contains("~" + dsDt.Tables[0].Columns[i].ColumnName + "~")))
                    dsDt.Tables[0].Columns.Remove(dsDt.Tables[0].Columns[i].ColumnName);
            }
            if (Convert.ToInt16(AssYear) >= 2019)
            {
                DataTable dt1 = new DataTable("T");
                dt1.Columns.Add("A");
                dt1.Rows.Add(new object[] { "Consolidated CMP-08 Offset Summary" });
                // Reads GSTPARTYNAME and GSTIN from the session, and throws into the catch when
                // either is missing.
                string companyname = Session["GSTPARTYNAME"].ToString() + "(" + Session["GSTIN"].ToString() + ")";
                dt1.Rows.Add(new object[] { companyname });
                dt1.Rows.Add(new object[] { ("F.Y." + sYear) });

                objExcelLib.FillTableInExcel(ExcelFilePath, dt1, "Offset Summary", 0, 1);
            }
            objExcelLib.FillTableInExcel(ExcelFilePath, dsDt.Tables[0], "Offset Summary", 6, 2);
            bytes = File.ReadAllBytes(ExcelFilePath);
            File.Delete(ExcelFilePath);
            string base64edString = Convert.ToBase64String(bytes);
            sRes = base64edString;
        }
        catch (Exception ex)
        {
            sRes = ex.Message;
        }
        SendResponse(sRes);
    }
    /// <summary>
    /// Response.End stops page processing, so no code after a SendResponse call runs.
    /// </summary>
    private void SendResponse(string sVal)
    {
        Response.Clear();
        Response.Write(sVal);
        Response.End();
    }
    /// <summary>
    /// Produces compact JSON that keeps null values as explicit nulls.
    /// </summary>
    private string getJSON(object DsJ)
    {
        JsonSerializerSettings jsSet = new JsonSerializerSettings();
        jsSet.Formatting = Newtonsoft.Json.Formatting.None;
        jsSet.NullValueHandling = NullValueHandling.Include;
        return Newtonsoft.Json.JsonConvert.SerializeObject(DsJ, jsSet);
    }

    
    /// <summary>
    /// Deserializes JSON into the given type. The caller casts the result.
    /// </summary>
    public object getObjFromJSON(string sData, Type ty)
    {
        return JsonConvert.DeserializeObject(sData, ty);
    }

    /// <summary>
    /// Row shape for the posted "tbla" array. JSON "sn" and "id" map to SerialNo and AutoId.
    /// </summary>
    public class table1
    {
        [JsonProperty("sn")]
        public string SerialNo;
        public string nature;
        public string tover;
        public string crate;
        public string camount;
        public string srate;
        public string samount;
        [JsonProperty("id")]
        public string AutoId;
        public string CodeNo;
        public string Period;
        public string rate;
    }

    /// <summary>
    /// Row shape for the posted amendment rows. Besides "sn" and "id", JSON "qtr" maps to
    /// QuarterCode.
    /// </summary>
    public class table2
    {
        [JsonProperty("sn")]
        public string SerialNo;
        public string Nature_of_supplies;
        public string Quarter;
        public string OriginalTurnover;
        public string RevisedTurnover;
        public string CGSTRate;
        public string CGSTAmount;
        public string CGSTRevAmount;
        public string SGSTRate;
        public string SGSTAmount;
        public string SGSTRevAmount;
        [JsonProperty("id")]
        public string AutoId;
        public string CodeNo;
        public string Period;
        [JsonProperty("qtr")]
        public string QuarterCode;
    }

    /// <summary>
    /// Top-level shape of the SAVEOUT body. Its two arrays become the tbla and tblb tables.
    /// </summary>
    public class OutwardPayload
    {
        public table1[] tbla;
        [JsonProperty("tblb")]
        public table2[] AmendedRows;
    }
}
