/*
 * Serves GST return requests for deductor and collector sections (TDS, TDSA, TCS, TCSA) and sends
 * the result back as JSON, an Excel download or a mail attachment. The constructor reads the
 * financial year, period and page name from HandlerCommon.nvc, and each operation passes them to a
 * CommanGSTR78 instance. Load dispatches on ActionType. The summary path builds a Compareobj with
 * the sections for the page and fills its figures from four result tables. The import path reads a
 * posted JSON body, renames its columns to fixed names, bulk-inserts each section and then
 * rebuilds the summary. The remaining methods write the GSTR-2X summary or consolidated list to a
 * workbook, using column-letter and cell-writing helpers.
 */
#region Using Directives

using System;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Collections.Generic;
using Handler;
using GstHandler.Repository;
using Newtonsoft.Json;
using NativeExcel;
using COfficeExt.Function;
using COfficeExt;
using EvraNia;
using System.IO;

#endregion

namespace GstHandler.Controller.GSTR7
{
    /// <summary>
    /// Request handler; the query values read in the constructor are fixed for the instance, so
    /// every action in one request shares the same period and page name.
    /// </summary>
    public class compare : CtrlComman, ICTRLHandler
    {
        /// <summary>
        /// Page name from the request ("TDS", "TCS" or "TDSTCS"); it decides which sections
        /// loaddata adds and is passed to every CommanGSTR78 built with it.
        /// </summary>
        protected string pagename;
        /// <summary>
        /// Period number read from the request; Convert.ToInt32 turns a missing value into 0
        /// instead of throwing.
        /// </summary>
        protected int Period;

        /// <summary>
        /// Reads the query values once; a missing "pagename" throws here because ToString is called
        /// on null, so the page name must be present for any action.
        /// </summary>
        public compare()
        {
            // The shared HandlerCommon.Finyear is only overwritten when the request's year is
            // above 2000; a missing or smaller value leaves whatever year was already set.
            if (Convert.ToInt32(HandlerCommon.nvc["fyear"]) > 2000)
            {
                HandlerCommon.Finyear = Convert.ToInt32(HandlerCommon.nvc["fyear"]);
            }
            Period = Convert.ToInt32(HandlerCommon.nvc["period"]);
            this.pagename = HandlerCommon.nvc["pagename"].ToString();
        }

        #region Json IMPORT

        /// <summary>
        /// Dispatches on the exact, case-sensitive ActionType text; an unrecognised or missing
        /// value does nothing and leaves the response untouched.
        /// </summary>
        public void Load()
        {
            if (HandlerCommon.nvc["ActionType"] == "load")
            {
                loaddata();
            }
            else if (HandlerCommon.nvc["ActionType"] == "getapi")
            {
                getAPI();
            }
            else if (HandlerCommon.nvc["ActionType"] == "ClearGSTR")
            {
                // Clearing and direct acceptance are done entirely by CommanGSTR78 for the current
                // period and page name; nothing is written to the response here.
                CommanGSTR78 obj = new CommanGSTR78(Period, pagename);
                obj.ClearGSTR();
            }
            else if (HandlerCommon.nvc["ActionType"] == "DirectAccept")
            {
                CommanGSTR78 obj = new CommanGSTR78(Period, pagename);
                obj.CM_DirectAccept();
            }
            else if (HandlerCommon.nvc["ActionType"] == "G2XAload")
            {
                G2XAload();
            }
            else if (HandlerCommon.nvc["ActionType"] == "Consolidate")
            {
                Consolidate();
            }
        }

        /// <summary>
        /// Summary object that loaddata serialises with JsonConvert; all its public fields,
        /// including the per-section array, appear in the JSON sent to the page.
        /// </summary>
        [Serializable]
        public class Compareobj
        {
            public string gstin;
            public string ret_period;
            public string chksum;
            public string lastGSTNDate;
            public string ComapreAmt;
            public bool GSTNAvailable;
            public sec_sum7[] sec_sum;

            /// <summary>
            /// Read by LoadSecSum(sec_sum7[]) to decide whether incoming figures go into the ttl_*
            /// fields (value 1) or the db_ttl_* fields (any other value).
            /// </summary>
            public int loadType = 1;//1-gstn, 0-brinevik

            public Compareobj()
            {
                // Starts as an empty array so AddSecSum and the merge can grow it with
                // Array.Resize; if no section is added it serialises as an empty list.
                sec_sum = new sec_sum7[0];
            }

            /// <summary>
            /// Figures for one section in four groups (us_, cp_, ttl_, db_ttl_), each holding a
            /// record count, value and three tax amounts, all kept as text taken straight from
            /// table cells.
            /// </summary>
            public class sec_sum7
            {
                public string chksum;
                public string us_rec;
                public string us_val;
                public string us_igst;
                public string us_cgst;
                public string us_sgst;
                public string cp_rec;
                public string cp_val;
                public string cp_igst;
                public string cp_cgst;
                public string cp_sgst;
                public string ttl_rec;
                public string ttl_val;
                public string ttl_igst;
                public string ttl_cgst;
                public string ttl_sgst;
                public string db_ttl_rec;
                public string db_ttl_val;
                public string db_ttl_igst;
                public string db_ttl_cgst;
                public string db_ttl_sgst;
                /// <summary>
                /// Defaults to an empty string so the ToUpper comparisons in the merge do not throw
                /// on an entry whose name was never set.
                /// </summary>
                public string sec_nm = "";
                public string sec_label = "";

            }

            /// <summary>
            /// Appends one named section, copying the array each time; the order of calls is the
            /// order the sections appear in the JSON.
            /// </summary>
            public void AddSecSum(string sec_nm, string sec_label)
            {
                Array.Resize(ref this.sec_sum, this.sec_sum.Length + 1);
                this.sec_sum[this.sec_sum.Length - 1] = new sec_sum7();
                sec_sum7 sec;
                sec = this.sec_sum[this.sec_sum.Length - 1];
                sec.sec_nm = sec_nm;
                sec.sec_label = sec_label;
            }

            /// <summary>
            /// Copies the header fields and the load type from another summary, then merges its
            /// sections; the load type must be set before LoadSecSum runs because the merge reads
            /// it.
            /// </summary>
            public void LoadObject(Compareobj summaryObj, int loadType)
            {
                this.gstin = summaryObj.gstin;
                this.ret_period = summaryObj.ret_period;
                this.chksum = summaryObj.chksum;
                this.loadType = loadType;
                LoadSecSum(summaryObj.sec_sum);
            }

            /// <summary>
            /// Fills each known section from four tables, each filtered on its sec_sum column:
            /// tblData gives db_ttl_*, tblDataB gives ttl_*, tblDataUS gives us_* and tblDataCP
            /// gives cp_*. All four tables must have sec_sum and db_ttl_* columns. Only the first
            /// matching row is used, and a section with no row keeps null figures. The RowFilter
            /// stays set on each table's DefaultView after this returns.
            /// </summary>
            public void LoadSecSum(DataTable tblData, DataTable tblDataB, DataTable tblDataUS, DataTable tblDataCP)
            {
                DataView oneDsView = tblData.DefaultView;
                foreach (sec_sum7 sec in this.sec_sum)
                {
                    oneDsView.RowFilter = "sec_sum='" + sec.sec_nm + "'";
                    if (oneDsView.Count > 0)
                    {
                        DataRowView row = oneDsView[0];
                        sec.db_ttl_rec = row["db_ttl_rec"].ToString();
                        sec.db_ttl_val = row["db_ttl_val"].ToString();
                        sec.db_ttl_igst = row["db_ttl_igst"].ToString();
                        sec.db_ttl_cgst = row["db_ttl_cgst"].ToString();
                        sec.db_ttl_sgst = row["db_ttl_sgst"].ToString();
                    }
                }
                oneDsView = tblDataB.DefaultView;
                foreach (sec_sum7 sec in this.sec_sum)
                {
                    oneDsView.RowFilter = "sec_sum='" + sec.sec_nm + "'";
                    if (oneDsView.Count > 0)
                    {
                        DataRowView row = oneDsView[0];
                        sec.ttl_rec = row["db_ttl_rec"].ToString();
                        sec.ttl_val = row["db_ttl_val"].ToString();
                        sec.ttl_igst = row["db_ttl_igst"].ToString();
                        sec.ttl_cgst = row["db_ttl_cgst"].ToString();
                        sec.ttl_sgst = row["db_ttl_sgst"].ToString();
                    }
                }
                oneDsView = tblDataUS.DefaultView;
                foreach (sec_sum7 sec in this.sec_sum)
                {
                    oneDsView.RowFilter = "sec_sum='" + sec.sec_nm + "'";
                    if (oneDsView.Count > 0)
                    {
                        DataRowView row = oneDsView[0];
                        sec.us_rec = row["db_ttl_rec"].ToString();
                        sec.us_val = row["db_ttl_val"].ToString();
                        sec.us_igst = row["db_ttl_igst"].ToString();
                        sec.us_cgst = row["db_ttl_cgst"].ToString();
                        sec.us_sgst = row["db_ttl_sgst"].ToString();
                    }
                }
                oneDsView = tblDataCP.DefaultView;
                foreach (sec_sum7 sec in this.sec_sum)
                {
                    oneDsView.RowFilter = "sec_sum='" + sec.sec_nm + "'";
                    if (oneDsView.Count > 0)
                    {
                        DataRowView row = oneDsView[0];
                        sec.cp_rec = row["db_ttl_rec"].ToString();
                        sec.cp_val = row["db_ttl_val"].ToString();
                        sec.cp_igst = row["db_ttl_igst"].ToString();
                        sec.cp_cgst = row["db_ttl_cgst"].ToString();
                        sec.cp_sgst = row["db_ttl_sgst"].ToString();
                    }
                }

            }


            /// <summary>
            /// Merges sections from another summary by name, ignoring case. A target also matches
            /// when its name plus "T" equals the source name, so an existing "tds" receives a
            /// source named "TDST". When several targets match, the last one wins. An unmatched
            /// source is appended as a new section; a trailing upper-case "T" is first stripped
            /// from the source object itself, so "TDST" is stored as "TDS" but "tdst" keeps its
            /// name.
            /// </summary>
            public void LoadSecSum(sec_sum7[] s)
            {
                foreach (sec_sum7 source in s)
                {
                    bool found = false;
                    sec_sum7 target = new sec_sum7();
                    foreach (sec_sum7 sec in this.sec_sum)
                    {
                        if (sec.sec_nm.ToUpper().Equals(source.sec_nm.ToUpper()) || (sec.sec_nm + "T").ToUpper().Equals(source.sec_nm.ToUpper()))
                        {
                            found = true;
                            target = sec;
                        }
                    }
                    if (!found)
                    {
                        Array.Resize(ref this.sec_sum, this.sec_sum.Length + 1);
                        this.sec_sum[this.sec_sum.Length - 1] = new sec_sum7();
                        target = this.sec_sum[this.sec_sum.Length - 1];
                        if (source.sec_nm.EndsWith("T"))
                        {
                            source.sec_nm = source.sec_nm.Substring(0, source.sec_nm.Length - 1);
                        }
                        target.sec_nm = source.sec_nm;
                    }
                    // Copies only one of the two total groups, so merging the same section twice
                    // with different load types can fill both ttl_* and db_ttl_* on one entry.
                    if (loadType == 1)
                    {
                        target.ttl_rec = source.ttl_rec;
                        target.ttl_val = source.ttl_val;
                        target.ttl_igst = source.ttl_igst;
                        target.ttl_cgst = source.ttl_cgst;
                        target.ttl_sgst = source.ttl_sgst;
                    }
                    else
                    {
                        target.db_ttl_rec = source.db_ttl_rec;
                        target.db_ttl_val = source.db_ttl_val;
                        target.db_ttl_igst = source.db_ttl_igst;
                        target.db_ttl_cgst = source.db_ttl_cgst;
                        target.db_ttl_sgst = source.db_ttl_sgst;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the comparison summary and writes {"LastTime":..., "data":...} into the response.
        /// Sections are added for the page name first, so the table figures only land on those
        /// names. For example, "TDSTCS" yields tds, tdsa, tcs, tcsa in that order, and any other
        /// page name yields no sections.
        /// </summary>
        private void loaddata()
        {
            Compareobj summaryobj = new Compareobj();
            DataSet ds = new DataSet();

            DataTable Trackstatus = new DataTable();

            CommanGSTR78 obj = new CommanGSTR78(Period, pagename);

            ds = obj.Compare();

            // The first row of the API log supplies the serverdowndate shown as LastTime; with no
            // rows the page receives the text "NA".
            Trackstatus = obj.ApiLog("logGet", "");

            if (pagename == "TDS")
            {
                summaryobj.AddSecSum("tds", "Tax Deductor (TDS)");
                summaryobj.AddSecSum("tdsa", "Amend Tax Deductor (TDSA)");
            }
            else if (pagename == "TCS")
            {
                summaryobj.AddSecSum("tcs", "Tax Collector (TCS)");
                summaryobj.AddSecSum("tcsa", "Amend Tax Collector (TCSA)");
            }
            else if (pagename == "TDSTCS")
            {
                summaryobj.AddSecSum("tds", "Tax Deductor (TDS)");
                summaryobj.AddSecSum("tdsa", "Amend Tax Deductor (TDSA)");
                summaryobj.AddSecSum("tcs", "Tax Collector (TCS)");
                summaryobj.AddSecSum("tcsa", "Amend Tax Collector (TCSA)");
            }

            // The four-table fill runs only when the first or second table has rows; otherwise the
            // sections stay empty but are still serialised with their names and labels.
            if (ds.Tables.Count >= 2)
            {
                if (ds.Tables[0].Rows.Count > 0 || ds.Tables[1].Rows.Count > 0)
                {
                    summaryobj.LoadSecSum(ds.Tables[0], ds.Tables[1], ds.Tables[2], ds.Tables[3]);
                }
            }
            string LastTime = "NA";
            if (Trackstatus.Rows.Count > 0)
            {
                LastTime = Trackstatus.Rows[0]["serverdowndate"].ToString();
            }

            string data;
            data = JsonConvert.SerializeObject(summaryobj);

            // The JSON is assembled by string concatenation around the serialised object, so
            // LastTime is inserted as-is inside quotes.
            HandlerCommon.Resp.data = "{\"LastTime\":\"" + LastTime + "\", \"data\":" + data + "}";

        }
        #endregion

        #region Json Export

        /// <summary>
        /// Produces the return JSON for upload: an object with gstin, fp and one array per
        /// non-empty section. It throws when every section table for the page is empty. The result
        /// goes to HandlerCommon.Resp.data and into the session for later use.
        /// </summary>
        public void GenerateJson()
        {
            // The shared static CtrlComman._period is rewritten in place: 21 becomes 6, 22 becomes
            // 9, 23 becomes 12, 24 becomes 3, and any other value is left unchanged. The change
            // persists for later code that reads the field.
            int NPeriod = CtrlComman._period;
            switch (NPeriod)
            {
                case 21:
                    CtrlComman._period = 6;
                    break;
                case 22:
                    CtrlComman._period = 9;
                    break;
                case 23:
                    CtrlComman._period = 12;
                    break;
                case 24:
                    CtrlComman._period = 3;
                    break;
                default:
                    break;
            }
            string json = string.Empty;
            StringWriter sb = new StringWriter(new System.Text.StringBuilder());
            string GstrName = HandlerCommon.nvc["pagename"];

            CommanGSTR78 obj = new CommanGSTR78(Period, GstrName);

            DataSet ds = new DataSet();
            // The tables from CM_Select are taken by position: table 1 onward are the sections,
            // and a table named "info" must exist for the GSTIN. Renaming them lets the writer
            // below find them by section name.
            ds = obj.CM_Select();
            int GenFlg = 0;
            if (GstrName == "TDS")
            {
                ds.Tables[1].TableName = "tds";
                ds.Tables[2].TableName = "tdsa";
                if (ds.Tables[1].Rows.Count > 0 || ds.Tables[2].Rows.Count > 0)
                {
                    GenFlg = 1;
                }
            }
            else if (GstrName == "TCS")
            {
                ds.Tables[1].TableName = "tcs";
                ds.Tables[2].TableName = "tcsa";
                if (ds.Tables[1].Rows.Count > 0 || ds.Tables[2].Rows.Count > 0)
                {
                    GenFlg = 1;
                }
            }
            else if (GstrName == "TDSTCS")
            {
                ds.Tables[1].TableName = "tds";
                ds.Tables[2].TableName = "tdsa";
                ds.Tables[3].TableName = "tcs";
                ds.Tables[4].TableName = "tcsa";
                if (ds.Tables[1].Rows.Count > 0 || ds.Tables[2].Rows.Count > 0 || ds.Tables[3].Rows.Count > 0 || ds.Tables[4].Rows.Count > 0)
                {
                    GenFlg = 1;
                }
            }
            // GenFlg stays 0 when the page name matches none of the three cases or all its section
            // tables are empty, and the exception then stops generation.
            if (GenFlg == 0)
            {
                throw new Exception("No Record for Generate");
            }
            string ReturnPeriod = ds.Tables["info"].Rows[0]["GSTIN"].ToString();//Get GSTIN no.

            // Formatting.None keeps the output on one line, which the text replacement below
            // relies on to find the empty flag property.
            using (JsonWriter writer = new JsonTextWriter(sb))
            {
                writer.Formatting = Formatting.None;
                writer.WriteStartObject();

                writer.WritePropertyName("gstin");
                writer.WriteValue(ReturnPeriod.ToString());

                writer.WritePropertyName("fp");
                writer.WriteValue(CtrlComman.FinPeriod);

                // Each section is written only if the table exists and has rows, so empty sections
                // are absent from the JSON instead of appearing as empty arrays.
                if (ds.Tables.Contains("tds") && ds.Tables["tds"].Rows.Count > 0)
                {
                    writer.WritePropertyName("tds");
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.Serialize(writer, ds.Tables["tds"]);
                }
                if (ds.Tables.Contains("tdsa") && ds.Tables["tdsa"].Rows.Count > 0)
                {
                    writer.WritePropertyName("tdsa");
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.Serialize(writer, ds.Tables["tdsa"]);
                }
                if (ds.Tables.Contains("tcs") && ds.Tables["tcs"].Rows.Count > 0)
                {
                    writer.WritePropertyName("tcs");
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.Serialize(writer, ds.Tables["tcs"]);
                }
                if (ds.Tables.Contains("tcsa") && ds.Tables["tcsa"].Rows.Count > 0)
                {
                    writer.WritePropertyName("tcsa");
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.Serialize(writer, ds.Tables["tcsa"]);
                }
                writer.WriteEndObject();
            }
            json = sb.ToString();
            // Removes every empty "flag" property that follows another property. A flag that is
            // the first property of a row is kept, since the pattern starts with a comma.
            HandlerCommon.Resp.data = json.Replace(",\"flag\":\"\"", "");

            // With jsonhandle "1" or "5" the session holds the path of a temporary file containing
            // the JSON; otherwise it holds the JSON text. A missing jsonhandle throws here because
            // of ToString on null.
            if (HandlerCommon.nvc["jsonhandle"].ToString() == "1" || HandlerCommon.nvc["jsonhandle"].ToString() == "5")
            {
                string LocJson = System.IO.Path.GetTempFileName();
                System.IO.File.WriteAllText(LocJson, HandlerCommon.Resp.data);
                System.Web.HttpContext.Current.Session["DocContent"] = LocJson;
            }
            else
            {
                System.Web.HttpContext.Current.Session["DocContent"] = HandlerCommon.Resp.data;

            }
        }
        #endregion

        /// <summary>
        /// Takes the whole request body as the JSON to import, tagged with call type "API". It then
        /// runs loaddata so the same response returns the refreshed summary.
        /// </summary>
        private void getAPI()
        {
            string strFile = String.Empty;
            using (System.IO.StreamReader str = new System.IO.StreamReader(System.Web.HttpContext.Current.Request.InputStream))
            {
                strFile = str.ReadToEnd();
            }
            importJson(strFile, HandlerCommon.Finyear, Period, "API", HandlerCommon.nvc["Callproess"]);
            loaddata();
        }

        /// <summary>
        /// Expects a JSON object whose properties are arrays of row objects, which Newtonsoft turns
        /// into a DataSet with one table per property. Null values are dropped while reading. Each
        /// of the four section tables is stored only when it exists and has rows, and its columns
        /// are renamed first so the bulk insert receives fixed names.
        /// </summary>
        public void importJson(string tdsstr, int fyear, int Period, string Calltype, string Callproess)
        {
            JsonSerializerSettings serSett = new JsonSerializerSettings();
            serSett.NullValueHandling = NullValueHandling.Ignore;
            serSett.Formatting = Formatting.Indented;
            DataSet ds = JsonConvert.DeserializeObject<DataSet>(tdsstr, serSett);
            CommanGSTR78 OBJ = new CommanGSTR78(Period, pagename);
            if (ds.Tables.Contains("tds") && ds.Tables["tds"].Rows.Count > 0)
            {
                DataTable dt = ds.Tables["tds"];
                columnrename("tds", ref dt);
                OBJ.tempBulkInsert(dt, "tds", Calltype, Callproess);
            }
            if (ds.Tables.Contains("tdsa") && ds.Tables["tdsa"].Rows.Count > 0)
            {
                DataTable dt = ds.Tables["tdsa"];
                columnrename("tdsa", ref dt);
                OBJ.tempBulkInsert(dt, "tdsa", Calltype, Callproess);
            }
            if (ds.Tables.Contains("tcs") && ds.Tables["tcs"].Rows.Count > 0)
            {
                DataTable dt = ds.Tables["tcs"];
                columnrename("tcs", ref dt);
                OBJ.tempBulkInsert(dt, "tcs", Calltype, Callproess);
            }
            if (ds.Tables.Contains("tcsa") && ds.Tables["tcsa"].Rows.Count > 0)
            {
                DataTable dt = ds.Tables["tcsa"];
                // Passing "tcs" for the tcsa table gives the same renaming, because columnrename
                // treats "tcs" and "tcsa" alike.
                columnrename("tcs", ref dt);
                OBJ.tempBulkInsert(dt, "tcsa", Calltype, Callproess);
            }
        }

        /// <summary>
        /// Renames incoming columns to fixed names. Each entry is "name~incoming": a column called
        /// the right part is renamed to the left part, and when neither exists the left name is
        /// added as a constant expression column. For example, a tds table with gstin_ded,
        /// deductee_name, amt_ded and flag ends with ctin, cname, Amount and flag. supU, retsupU,
        /// supR, retsupR and org_Amount are added as 0, while org_ctin and org_fp are added as
        /// empty text.
        /// </summary>
        private void columnrename(string nature, ref DataTable dt)
        {
            List<string> li = new List<string>();
            li.Add("ctin~gstin_ded");
            li.Add("cname~deductee_name");
            li.Add("Amount~amt_ded");
            li.Add("supU~supU");
            li.Add("retsupU~retsupU");
            li.Add("supR~supR");
            li.Add("retsupR~retsupR");
            li.Add("flag~flag");
            li.Add("org_ctin~ogstin_ded");
            li.Add("org_Amount~oamt_ded");
            li.Add("org_fp~omonth");
            // Collector sections use different incoming names for the first three entries, so only
            // those pairs are swapped and the rest of the list is shared.
            if (nature == "tcs" || nature == "tcsa")
            {
                li[0] = "ctin~stin";
                li[1] = "cname~ctin_name";
                li[2] = "Amount~amt";
            }
            foreach (string s in li)
            {
                string[] SPLIT = s.Split(new char[] { '~' });
                // The name column is handled before the general rule so either incoming name works
                // for both section kinds. Once renamed here, the general step below finds cname
                // present and adds nothing.
                if (SPLIT[0] == "cname")
                {
                    if (dt.Columns.Contains("deductee_name"))
                    {
                        dt.Columns["deductee_name"].ColumnName = SPLIT[0];
                    }
                    else if (dt.Columns.Contains("ctin_name"))
                    {
                        dt.Columns["ctin_name"].ColumnName = SPLIT[0];
                    }
                    else
                    {
                        // An expression column is computed and read-only, so every row gets the
                        // same constant; "''" yields empty text.
                        dt.Columns.Add(SPLIT[0]);
                        dt.AcceptChanges();
                        string dVDTL = "''";
                        dt.Columns[SPLIT[0]].Expression = dVDTL;
                        dt.AcceptChanges();
                    }
                }
                if (dt.Columns.Contains(SPLIT[1]))
                {
                    dt.Columns[SPLIT[1]].ColumnName = SPLIT[0];
                }
                else
                {
                    // A pair whose two parts are equal, such as supU, is a no-op rename when
                    // present and adds a 0 column when absent.
                    if (!dt.Columns.Contains(SPLIT[0]))
                    {
                        dt.Columns.Add(SPLIT[0]);
                        dt.AcceptChanges();
                        string dVDTL = "0";
                        // These three columns hold text, so they default to empty text instead of
                        // 0.
                        if (SPLIT[0] == "flag" || SPLIT[0] == "org_ctin" || SPLIT[0] == "org_fp")
                        {
                            dVDTL = "''";
                        }
                        dt.Columns[SPLIT[0]].Expression = dVDTL;
                        dt.AcceptChanges();
                    }
                }
            }
        }
        /// <summary>
        /// Writes one row of tilde-separated values at row rrr, one cell per value starting at
        /// column A. Each value's type comes from the same position in sType: "S" is written as
        /// text, "N" as a formatted number, and any other code is treated like "N". sType needs at
        /// least as many entries as sHead or indexing fails. rrr is passed by reference but not
        /// changed here.
        /// </summary>
        private void set_TableData2(ref IWorkbook book, ref int rrr, int sheetno, string sHead, string sType, bool bold)
        {
            string ss = "";
            string values = "";
            string[] arHeader = sHead.Split(new char[] { '~' });
            string[] arHSType = sType.Split(new char[] { '~' });
            int ml = 0;
            int mflag = 0;
            for (ml = 0; ml < arHeader.Length; ml++)
            {
                ss = Return_excelcol(ml + 1) + rrr.ToString();
                values = arHeader[ml].ToString();
                if (arHSType[ml] == "N")
                {
                    mflag = 1;
                }
                else if (arHSType[ml] == "S")
                {
                    mflag = 0;
                }
                else
                {
                    mflag = 2;
                }
                print_excelValueMultiplesheet(ref book, ss, values, mflag, bold, sheetno);
            }
        }

        #region G2XAload

        /// <summary>
        /// Loads the GSTR-2X summary table. When "Excel" or "isMail" is given, it also builds a
        /// one-sheet workbook with a title in A1, headings in row 3 and one data row per record
        /// from row 4. The workbook is then downloaded or attached to a mail held in the session.
        /// The table is also returned as JSON.
        /// </summary>
        private void G2XAload()
        {
            DataTable G2XA = new CommanGSTR78().G2XAload();

            if (!string.IsNullOrEmpty(HandlerCommon.nvc["Excel"]) || !string.IsNullOrEmpty(HandlerCommon.nvc["isMail"]))
            {
                Coffice coffice = new Coffice();
                DataRow rw = coffice.GetClientDetailDro("Name", HandlerCommon.codeno, 0);
                string invhead = "GSTR-2X Consolidated Summary for " + rw["name"].ToString() + " (" + rw["GSTIN"].ToString() + ")";
                IWorkbook book = Factory.CreateWorkbook();
                book.Worksheets.Add();
                int sheetno = 1;
                string ss = "A1";
                book.Worksheets[sheetno].Cells.Font.Name = "Arial";
                book.Worksheets[sheetno].Cells.Font.Size = 10;
                book.Worksheets[sheetno].Cells[ss].Value = invhead;
                book.Worksheets[sheetno].Cells[ss].Font.Bold = true;
                int rrr = 3;
                // Ten headings with ten widths; the counts must stay equal, because
                // set_TableHeading2 reads a width for each heading by position.
                set_TableHeading2(ref book, ref rrr, sheetno, "Period~Total Records~Accepted Records~Rejected Records~No Action Records~Taxable Value~IGST Amount~CGST Amount~SGST Amount~Filing Date", "20~15~15~15~15~15~15~15~15~15");
                int colspan = 10;
                book.Worksheets[sheetno].Range[rrr, 1, rrr, colspan].Font.Bold = true;
                book.Worksheets[sheetno].Cells[rrr, 1, rrr, colspan].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[rrr, 1, rrr, colspan].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[rrr, 1, rrr, colspan].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[rrr, 1, rrr, colspan].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].SplitRow = rrr;
                book.Worksheets[sheetno].FreezePanes = true;
                int mk = 0;
                for (mk = 0; mk < G2XA.Rows.Count; mk++)
                {
                    string mnm = G2XA.Rows[mk]["fp"].ToString();
                    // A six-character fp is read as a two-digit month number followed by four more
                    // characters. For example, a value starting "07" becomes getMonthName(7), a
                    // hyphen and the remaining four characters. Other lengths are kept unchanged.
                    // The change is made in the table itself, so later uses of G2XA see the new
                    // text.
                    if (mnm.Length == 6)
                    {
                        mnm = CtrlComman.getMonthName(Convert.ToInt32(mnm.Substring(0, 2))) + "-" + mnm.Substring(2, 4);
                    }
                    G2XA.Rows[mk]["fp"] = mnm;
                }
                G2XA.AcceptChanges();

                // rrr is advanced before each write, so the first record lands on row 4 under the
                // heading row; the last five fields are written as numbers except the filing date.
                foreach (DataRow row in G2XA.Rows)
                {
                    rrr = rrr + 1;
                    set_TableData2(ref book, ref rrr, sheetno, row["fp"].ToString() + "~" + row["Tcount"].ToString() + "~" + row["Acount"].ToString() + "~" + row["Rcount"].ToString() + "~" + row["Ocount"].ToString() + "~" + row["amt"].ToString() + "~" + row["iamt"].ToString() + "~" + row["camt"].ToString() + "~" + row["samt"].ToString() + "~" + row["fildt"].ToString(), "S~S~S~S~S~N~N~N~N~S", false);
                    book.Worksheets[sheetno].Range[rrr, 1, rrr, colspan].WrapText = true;
                }

                // The workbook is copied into a byte array because the mail utility takes bytes;
                // the download branch saves the workbook again straight to the response.
                Stream stream = new MemoryStream();
                book.SaveAs(stream, XlFileFormat.xlOpenXMLWorkbook);
                byte[] bytes = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(bytes, 0, (int)stream.Length);
                stream.Close();
                string filn = "GSTR2XConsolidatedSummary.xls";
                if (!string.IsNullOrEmpty(HandlerCommon.nvc["isMail"]))
                {
                    if (bytes != null)
                    {
                        EvraNia.CoMailer.MailUtil clsMail = new EvraNia.CoMailer.MailUtil(HandlerCommon.codeno);
                        clsMail.Subject = "GSTR-2X Consolidated Summary";
                        clsMail.Header = "Dear Sir/Madam,";
                        clsMail.Body = invhead;
                        clsMail.Footer = "By BrineVik";
                        clsMail.AddFile(bytes, filn);
                        clsMail.MailFrom = "BrineVik";
                        // The mail object is placed in the session before Redirect, under the key
                        // "Co_Mail".
                        HttpContext.Current.Session["Co_Mail"] = clsMail;
                        clsMail.Redirect("~/BrineVik/GSTR7/GSTR2XAnnul.htm", "~/BrineVik/GSTR7/GSTR2XAnnul.htm", -1, "");
                    }
                }
                else
                {
                    // The download replaces any buffered output with the workbook; Response.End
                    // stops the request here, so the JSON assignment below does not run on this
                    // path.
                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.ContentType = "application/vnd.ms-excel";
                    HttpContext.Current.Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                    HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=" + filn);
                    book.SaveAs(HttpContext.Current.Response.OutputStream);
                    HttpContext.Current.Response.End();

                }
            }

            // Null cells are kept in the JSON, so every row object carries all columns of the
            // table.
            JsonSerializerSettings serSett = new JsonSerializerSettings();
            serSett.Formatting = Formatting.None;
            serSett.NullValueHandling = NullValueHandling.Include;
            string data;
            data = JsonConvert.SerializeObject(G2XA, serSett);
            HandlerCommon.Resp.data = data;
        }

        #region Excel Print Common Function
        /// <summary>
        /// Turns a 1-based column number into Excel letters. Return_excelcolBeforeadd splits the
        /// number into a final letter index (1 to 26) and a prefix built by calling back into this
        /// method. For example, 28 splits into 2 and the prefix "A", giving "AB". Zero or negative
        /// input matches no case and returns an empty string.
        /// </summary>
        private string Return_excelcol(int col)
        {
            string colstr = "";
            string preChar = "";
            string[] arr = Return_excelcolBeforeadd(col).Split(new char[] { '~' });
            col = Convert.ToInt16(arr[0].ToString());
            preChar = arr[1].ToString();
            switch (col)
            {
                case 1:
                    colstr = "A";
                    break;
                case 2:
                    colstr = "B";
                    break;
                case 3:
                    colstr = "C";
                    break;
                case 4:
                    colstr = "D";
                    break;
                case 5:
                    colstr = "E";
                    break;
                case 6:
                    colstr = "F";
                    break;
                case 7:
                    colstr = "G";
                    break;
                case 8:
                    colstr = "H";
                    break;
                case 9:
                    colstr = "I";
                    break;
                case 10:
                    colstr = "J";
                    break;
                case 11:
                    colstr = "K";
                    break;
                case 12:
                    colstr = "L";
                    break;
                case 13:
                    colstr = "M";
                    break;
                case 14:
                    colstr = "N";
                    break;
                case 15:
                    colstr = "O";
                    break;
                case 16:
                    colstr = "P";
                    break;
                case 17:
                    colstr = "Q";
                    break;
                case 18:
                    colstr = "R";
                    break;
                case 19:
                    colstr = "S";
                    break;
                case 20:
                    colstr = "T";
                    break;
                case 21:
                    colstr = "U";
                    break;
                case 22:
                    colstr = "V";
                    break;
                case 23:
                    colstr = "W";
                    break;
                case 24:
                    colstr = "X";
                    break;
                case 25:
                    colstr = "Y";
                    break;
                case 26:
                    colstr = "Z";
                    break;
                case 27:
                    colstr = "AA";
                    break;
                case 28:
                    colstr = "AB";
                    break;
                case 29:
                    colstr = "AC";
                    break;
                case 30:
                    colstr = "AD";
                    break;
                case 31:
                    colstr = "AE";
                    break;
                case 32:
                    colstr = "AF";
                    break;
                case 33:
                    colstr = "AG";
                    break;
                case 34:
                    colstr = "AH";
                    break;
                case 35:
                    colstr = "AI";
                    break;
                case 36:
                    colstr = "AJ";
                    break;
                case 37:
                    colstr = "AK";
                    break;
                case 38:
                    colstr = "AL";
                    break;
                case 39:
                    colstr = "AM";
                    break;
                case 40:
                    colstr = "AN";
                    break;
                case 41:
                    colstr = "AO";
                    break;
                case 42:
                    colstr = "AP";
                    break;
                case 43:
                    colstr = "AQ";
                    break;
                case 44:
                    colstr = "AR";
                    break;
                case 45:
                    colstr = "AS";
                    break;
                case 46:
                    colstr = "AT";
                    break;
                case 47:
                    colstr = "AU";
                    break;
                case 48:
                    colstr = "AV";
                    break;
                case 49:
                    colstr = "AW";
                    break;
                case 50:
                    colstr = "AX";
                    break;
                case 51:
                    colstr = "AY";
                    break;
                case 52:
                    colstr = "AZ";
                    break;
                case 53:
                    colstr = "BA";
                    break;
                case 54:
                    colstr = "BB";
                    break;
                case 55:
                    colstr = "BC";
                    break;
                case 56:
                    colstr = "BD";
                    break;
                case 57:
                    colstr = "BE";
                    break;
                case 58:
                    colstr = "BF";
                    break;
                case 59:
                    colstr = "BG";
                    break;
                case 60:
                    colstr = "BH";
                    break;
                case 61:
                    colstr = "BI";
                    break;
                case 62:
                    colstr = "BJ";
                    break;
                case 63:
                    colstr = "BK";
                    break;
                case 64:
                    colstr = "BL";
                    break;
                case 65:
                    colstr = "BM";
                    break;
                case 66:
                    colstr = "BN";
                    break;
                case 67:
                    colstr = "BO";
                    break;
                case 68:
                    colstr = "BP";
                    break;
                case 69:
                    colstr = "BQ";
                    break;
                case 70:
                    colstr = "BR";
                    break;
                case 71:
                    colstr = "BS";
                    break;
                case 72:
                    colstr = "BT";
                    break;
                case 73:
                    colstr = "BU";
                    break;
                case 74:
                    colstr = "BV";
                    break;
                case 75:
                    colstr = "BW";
                    break;
                case 76:
                    colstr = "BX";
                    break;
                case 77:
                    colstr = "BY";
                    break;
                case 78:
                    colstr = "BZ";
                    break;
            }

            // The prefix from the split comes first, then the letter for the remainder.
            return preChar + colstr;
        }
        /// <summary>
        /// Returns "index~prefix", where index is the last letter's position (1 to 26) and prefix
        /// is the letters before it. Numbers up to 26 have no prefix. When the number is an exact
        /// multiple of 26, the index is forced to 26 and the prefix count drops by one. For
        /// example, 52 gives "26~A", read as "AZ", instead of a zero index.
        /// </summary>
        private string Return_excelcolBeforeadd(int col)
        {
            string preChar = "";
            int toSub = 0;

            if (col <= 26)
            {
                return col.ToString() + "~" + preChar;
            }
            int preColnum = col / 26;

            toSub = 26 * preColnum;
            if (col > toSub)
            {
                col = col - toSub;
            }
            else
            {
                col = 26;
                preColnum = preColnum - 1;
            }
            preChar = Return_excelcol(preColnum);

            return col.ToString() + "~" + preChar;
        }
        /// <summary>
        /// Writes one cell and swallows any error, so a failed write leaves the cell as it was and
        /// the caller continues. mflag 0 writes the text unchanged. Any other flag parses non-blank
        /// text as a decimal and shows it as "#,##0.00", so "1234.5" displays as 1,234.50. Blank
        /// text with a non-zero flag leaves the cell unwritten.
        /// </summary>
        private void print_excelValueMultiplesheet(ref IWorkbook book, string s, string printstr, int mflag, bool bold, int sheet)
        {
            string RETSTR = printstr;
            decimal dlp;
            dlp = 0;
            try
            {
                if (mflag == 0)
                {
                    book.Worksheets[sheet].Cells[s].Value = RETSTR;
                }
                else
                {
                    if (RETSTR.Trim() != "")
                    {
                        try
                        {
                            // Convert.ToDecimal uses the current culture, so separators in the
                            // text must match the server's culture to be read as a number.
                            dlp = Convert.ToDecimal(RETSTR);
                            book.Worksheets[sheet].Cells[s].Value = dlp;
                            book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                        }
                        catch
                        {

                            if (s.Trim() != "")
                            {
                                // When parsing fails, a lone "-" becomes an empty cell and any
                                // other text is stored as text, with the number format still
                                // applied.
                                if (RETSTR.Trim() == "-")
                                {
                                    book.Worksheets[sheet].Cells[s].Value = "";
                                }
                                else
                                {
                                    book.Worksheets[sheet].Cells[s].Value = RETSTR;
                                }

                                book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";

                            }
                        }
                    }
                }
                // Bold is applied after the value, so it also reaches cells written as plain text.
                if (bold)
                {
                    book.Worksheets[sheet].Cells[s].Font.Bold = true;
                }
            }
            catch
            {

            }



        }
        /// <summary>
        /// Writes bold headings across row rrr and sets each column's width from the matching
        /// number in sColw. The width is set through the row-1 cell, since width belongs to the
        /// whole column. It then wraps and borders the heading row and freezes panes at that row,
        /// which keeps the headings visible when scrolling.
        /// </summary>
        private void set_TableHeading2(ref IWorkbook book, ref int rrr, int sheetno, string sHead, string sColw)
        {
            string ss = "";
            string values = "";
            string[] arHeader = sHead.Split(new char[] { '~' });
            string[] arHSType = sColw.Split(new char[] { '~' });
            int ml = 0;
            for (ml = 0; ml < arHeader.Length; ml++)
            {
                ss = Return_excelcol(ml + 1) + rrr.ToString();
                values = arHeader[ml].ToString();
                print_excelValueMultiplesheet(ref book, ss, values, 0, true, sheetno);

                ss = Return_excelcol(ml + 1) + "1";
                book.Worksheets[sheetno].Cells[ss].ColumnWidth = Convert.ToDouble(arHSType[ml]);
            }
            int colspan = arHeader.Length;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, colspan].WrapText = true;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, colspan].Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, colspan].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, colspan].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, colspan].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].SplitRow = rrr;
            book.Worksheets[sheetno].FreezePanes = true;
        }
        #endregion
        #endregion
        #region Consolidate feature for GSTR 2X

        /// <summary>
        /// Builds the GSTR-2X record list as a workbook and streams it as a download. The rows come
        /// from G2XConsolidate and are sorted by the "typ" request value, which DataView.Sort reads
        /// as a sort expression; an unknown column name there throws. A total row is appended after
        /// sorting, so it stays last.
        /// </summary>
        private void Consolidate()
        {
            string type = HandlerCommon.nvc["typ"].ToString();
            Coffice co = new Coffice();

            DataRow rw = co.GetClientDetailDro("Name", HandlerCommon.codeno, 0);
            ExcelWork xl = new ExcelWork();
            ExSheet wkb = new ExSheet();
            wkb.Name = "WorkBook";
            wkb.Title = new string[] { "GSTR-2X Record List" };
            wkb.Column.Add(new ExSheetColumn(10, "tab", "tab", "string"));
            wkb.Column.Add(new ExSheetColumn(10, "Period", "period", "mon"));
            wkb.Column.Add(new ExSheetColumn(20, "GSTIN", "gstin", "string"));
            wkb.Column.Add(new ExSheetColumn(40, "Name", "gname", "string"));
            wkb.Column.Add(new ExSheetColumn(20, "State", "gstate", "string"));
            wkb.Column.Add(new ExSheetColumn(20, "Amount", "amt", "decimal"));
            wkb.Column.Add(new ExSheetColumn(20, "IGST", "iamt", "decimal"));
            wkb.Column.Add(new ExSheetColumn(20, "CGST", "camt", "decimal"));
            wkb.Column.Add(new ExSheetColumn(20, "SGST", "samt", "decimal"));
            wkb.Column.Add(new ExSheetColumn(20, "Last status", "laststatus", "string"));
            DataView dv = new CommanGSTR78().G2XConsolidate().DefaultView;
            dv.Sort=type;
            wkb.Table = dv.ToTable();


            DataRow rwt = wkb.Table.NewRow();
            decimal totamt = 0;
            decimal totIgst = 0;
            decimal totCgst = 0;
            decimal totSgst = 0;
            // Compute returns DBNull for an empty table, whose text does not parse, so TryParse
            // leaves that total at 0 instead of throwing.
            decimal.TryParse(wkb.Table.Compute("sum(amt)", "").ToString(), out totamt);
            decimal.TryParse(wkb.Table.Compute("sum(iamt)", "").ToString(), out totIgst);
            decimal.TryParse(wkb.Table.Compute("sum(camt)", "").ToString(), out totCgst);
            decimal.TryParse(wkb.Table.Compute("sum(samt)", "").ToString(), out totSgst);
            // The total row fills only the sheet's fields, with blanks in the text columns and
            // "Total" in the state column; laststatus is left unset.
            rwt["tab"] = " ";
            rwt["period"] = "13";
            rwt["gstin"] = " ";
            rwt["gname"] = " ";
            rwt["gstate"] = "Total";
            rwt["amt"] = totamt.ToString();
            rwt["iamt"] = totIgst.ToString();
            rwt["camt"] = totCgst.ToString();
            rwt["samt"] = totSgst.ToString();
            wkb.Table.Rows.Add(rwt);

            // The workbook is built from the sheet definition before the response is cleared;
            // Response.End then stops the request once the file is written.
            xl.Sheet(wkb);
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.ContentType = "application/vnd.ms-excel";
            HttpContext.Current.Response.AddHeader("Content-Type", "application/vnd.ms-excel");
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=GSTR-2X Record List.xls");
            xl.book.SaveAs(HttpContext.Current.Response.OutputStream);
            HttpContext.Current.Response.End();
        }

        #endregion
    }

}
