/*
 * Builds the totals summary for the TDS, TCS and TDSTCS pages, chosen by the pagename parameter.
 * Each page's repository returns a DataSet: its Soft table holds local totals, and its API table
 * holds a stored JSON summary. The two are merged per section into a Summary object, which is
 * serialized into the shared response. The getoffline action first fetches a fresh summary online
 * and writes it to a temp file whose path is kept in the session. It then reruns loaddata, which
 * reads that file back and sends its text to the repository with action 1004 instead of 1003.
 */
using GSTREFiling;
using Handler;
using GstHandler.Repository;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Data;

using System.Web;
using System.IO;

namespace GstHandler.Controller.GSTR7
{
    public class SummaryandFile:CtrlComman,ICTRLHandler
    {
        /// <summary>
        /// Both fields are set in the constructor. getoffline later overwrites Period with a mapped
        /// value before it calls loaddata.
        /// </summary>
        protected string pagename; protected int Period;
        public SummaryandFile()
        {            
            // This writes the shared HandlerCommon.Finyear, which getoffline and the repositories
            // then read, so the constructor has to run before Load.
            HandlerCommon.Finyear = Convert.ToInt32(HandlerCommon.nvc["fyear"]);
            Period = Convert.ToInt32(HandlerCommon.nvc["period"]);
            pagename = HandlerCommon.nvc["pagename"].ToString();            
        }


        public void Load()
        {
            // The two ActionType checks are independent. Any other value leaves the response
            // untouched: no fail status and no data.
            if(HandlerCommon.nvc["ActionType"]== "load")
            {
                loaddata();
            }
            if (HandlerCommon.nvc["ActionType"] == "getoffline")
            {
                getoffline();
            }

        }
        private void loaddata()
        {
            string jsondatansc = "";
            string ActionName = "1003";
            // If the request names a GSTRFileTag and the session holds a file path under that key,
            // the file's text becomes the JSON for the repository and the action switches to 1004.
            // Otherwise an empty string goes with 1003.
            if (!string.IsNullOrEmpty(HandlerCommon.nvc["GSTRFileTag"]))
            {
                if(System.Web.HttpContext.Current.Session[HandlerCommon.nvc["GSTRFileTag"]] != null)
                {
                    jsondatansc = File.ReadAllText(System.Web.HttpContext.Current.Session[HandlerCommon.nvc["GSTRFileTag"]].ToString());
                    ActionName = "1004";
                }
                
            }
            
            // Sections must be added before LoadSecSum is called, because the loaders only fill
            // entries already in sec_sum. The order of the AddSecSum calls is the order in the
            // response.
            Summary summaryObj = new Summary();
            if (pagename=="TDS")
            {
                GSTR7_TDS_TDSA rep = new GSTR7_TDS_TDSA(Period);
                DataSet retds = rep.Summary(ActionName, jsondatansc);                
                summaryObj.AddSecSum("tds", "Tax Deductor (TDS)"); summaryObj.AddSecSum("tdsa", "Amend Tax Deductor (TDSA)");
                // GSTN figures, date and status are filled only when at least three tables came
                // back and the API table has a row. Otherwise the response carries only the
                // section names, and GSTNSummeryAvailable stays false.
                if (retds.Tables.Count >= 3 && retds.Tables["API"].Rows.Count > 0)
                {
                    var GSTNSummery = JsonConvert.DeserializeObject<SummaryGst7>(retds.Tables["API"].Rows[0]["gstjson"].ToString());
                    summaryObj.LoadSecSum(GSTNSummery, retds.Tables["Soft"]);
                    summaryObj.GSTNSummeryAvailable = true;
                    summaryObj.lastGSTNSummeryDate = Convert.ToDateTime(retds.Tables["API"].Rows[0]["serverdowndate"]).ToString("dd-MMM-yyyy hh:mm:ss ttt");
                    // The status starts as "0" (not submitted) and is raised only from the call
                    // log in Tables[3]. A RETFILE row gives "1" with its call time. Failing that,
                    // a RETSUBMIT row gives "2". RETFILE wins when both exist.
                    summaryObj.GSTFileStatusText = "Return Not Submited"; summaryObj.GSTFileStatus = "0";
                    if (retds.Tables["APIinfo"].Rows.Count > 0)
                    {                        
                        System.Data.DataView dv = retds.Tables[3].DefaultView;
                        dv.RowFilter = "action='RETFILE'";
                        if (dv.Count > 0){ summaryObj.GSTFileStatus = "1"; summaryObj.GSTFileStatusText = "Return Filed on " + Convert.ToDateTime(dv[0]["calltime"]).ToString("dd-MM-yyyy hh:mm:ss ttt"); }
                        else {
                            dv.RowFilter = "action='RETSUBMIT'";
                            if (dv.Count > 0) { summaryObj.GSTFileStatus = "2"; summaryObj.GSTFileStatusText = "Return Submited on " + Convert.ToDateTime(dv[0]["calltime"]).ToString("dd-MM-yy hh:mm:ss ttt") + " but Not Filed";
                                    // A RETSUBMIT row whose refid contains "already"
                                    // (case-insensitive) keeps status "2" but drops the time from
                                    // the text.
                                    if(dv[0]["refid"].ToString().ToLower().Contains("already"))
								{summaryObj.GSTFileStatusText = "Return Submited but Not Filed"; }
								}
                            else { summaryObj.GSTFileStatusText = "Return Not Submited"; }
                        }                        
                    }
                }
            }
            else if (pagename == "TCS")
            {
                GSTR8_TCS_TCSA rep = new GSTR8_TCS_TCSA(Period);
                DataSet rean = rep.Summary(ActionName, jsondatansc);
                
                summaryObj.AddSecSum("tcs", "Tax Collector (TCS)"); summaryObj.AddSecSum("tcsa", "Amend Tax Collector (TCSA)");

                if (rean.Tables.Count >= 3 && rean.Tables["API"].Rows.Count > 0)
                {
                    var GSTNSummery = JsonConvert.DeserializeObject<SummaryGst8>(rean.Tables["API"].Rows[0]["gstjson"].ToString());
                    summaryObj.LoadSecSum(GSTNSummery, rean.Tables["Soft"]); 
                    // Here availability depends on whether the stored JSON parsed to an object.
                    // The date and status are set only in that case.
                    if (GSTNSummery == null)
                    {                        
                        summaryObj.GSTNSummeryAvailable = false;
                    }
                    else
                    {
                        summaryObj.GSTNSummeryAvailable= true;
                        summaryObj.lastGSTNSummeryDate = Convert.ToDateTime(rean.Tables["API"].Rows[0]["serverdowndate"]).ToString("dd-MMM-yyyy hh:mm:ss ttt");
                        summaryObj.GSTFileStatusText = "Return Not Submited"; summaryObj.GSTFileStatus = "0";
                        if (rean.Tables["APIinfo"].Rows.Count > 0)
                        {
                            System.Data.DataView dv = rean.Tables[3].DefaultView;
                            dv.RowFilter = "action='RETFILE'";
                            if (dv.Count > 0) { summaryObj.GSTFileStatus = "1"; summaryObj.GSTFileStatusText = "Return Filed on " + Convert.ToDateTime(dv[0]["calltime"]).ToString("dd-MM-yyyy hh:mm:ss ttt"); }
                            else
                            {
                                dv.RowFilter = "action='RETSUBMIT'";
                                if (dv.Count > 0) { summaryObj.GSTFileStatus = "2"; summaryObj.GSTFileStatusText = "Return Submited on " + Convert.ToDateTime(dv[0]["calltime"]).ToString("dd-MM-yy hh:mm:ss ttt") + " but Not Filed";
                                        if (dv[0]["refid"].ToString().ToLower().Contains("already"))
                                        { summaryObj.GSTFileStatusText = "Return Submited but Not Filed"; }
                                    }
                                else { summaryObj.GSTFileStatusText = "Return Not Submited"; }
                            }
                        }
                    }                                       
                }

            }
            else if(pagename == "TDSTCS")
            {
                // SummaryGst2x expects a root summary property, so raw fetched JSON is wrapped as
                // {"summary": ...}. Text that already contains the word summary anywhere is left
                // as is, and so is an empty string.
                if(jsondatansc!="" && !jsondatansc.Contains("summary"))
                {
                    jsondatansc = "{\"summary\":"+jsondatansc+"}";
                }
                GSTR2X_TDS_TCS rep = new GSTR2X_TDS_TCS(Period);
                DataSet rean = rep.Summary(ActionName, jsondatansc);
                summaryObj.AddSecSum("tds", "Tax Deductor (TDS)");
                summaryObj.AddSecSum("tdsa", "Amend Tax Deductor (TDSA)");
                summaryObj.AddSecSum("tcs", "Tax Collector (TCS)");
                summaryObj.AddSecSum("tcsa", "Amend Tax Collector (TCSA)");
                // This page sets no file status and no availability flag. The date stays "NA"
                // unless an API row is present.
                summaryObj.lastGSTNSummeryDate = "NA";
                if (rean.Tables.Count >= 3 && rean.Tables["API"].Rows.Count > 0)
                {
                    var GSTNSummery = JsonConvert.DeserializeObject<SummaryGst2x>(rean.Tables["API"].Rows[0]["gstjson"].ToString());
                    summaryObj.LoadSecSum(GSTNSummery, rean.Tables["Soft"]);
                    summaryObj.lastGSTNSummeryDate = Convert.ToDateTime(rean.Tables["API"].Rows[0]["serverdowndate"]).ToString("dd-MMM-yyyy hh:mm:ss ttt");
                }

            }
            // The response is set on every path. An unknown pagename still yields a Summary with
            // an empty sec_sum array.
            HandlerCommon.Resp.data = JsonConvert.SerializeObject(summaryObj);

        }
        private void getoffline()
        {
            GstOnlineActivity activity = new GstOnlineActivity();

            // Period codes 21, 22, 23 and 24 map to 6, 9, 12 and 3; any other value passes
            // through. The field itself is overwritten, so the closing loaddata call builds its
            // repository with the mapped value.
            Period = (Period==21 ? 6 : Period== 22 ? 9 : Period == 23 ? 12 : Period == 24 ? 3 : Period);
            // The return period is the two-digit period followed by a year, and periods below 4
            // use Finyear + 1. Example: with Finyear 2017, Period 24 becomes 3 and gives "03" +
            // "2018" = "032018", while Period 9 gives "092017".
            string retprd = Period.ToString().PadLeft(2, '0') + (Period < 4 ? HandlerCommon.Finyear + 1 : HandlerCommon.Finyear).ToString();
            string returndata = "";
            if (pagename == "TDS")
            {
                string[] paramAction = {"tds","tdsa"};
                returndata = record("7",paramAction,retprd );
                
            }
            else if (pagename == "TCS") {

                string[] paramAction = { "tcs", "tcsa" };
                returndata = record("8", paramAction, retprd);

            }
            else if (pagename == "TDSTCS")
            {
                // The combined page asks for all four sections under form code "2x", which record
                // turns into the form name "GSTR2X".
                string[] paramAction = { "tds","tdsa", "tcs", "tcsa" };
                returndata = record("2x", paramAction, retprd);
            }
            // For an unknown pagename the result is empty and the file step is skipped. loaddata
            // then uses whatever GSTRFileTag the request itself carried.
            if (returndata != "")
            {
                // Overwriting the request value points loaddata at the session key written just
                // below.
                HandlerCommon.nvc["GSTRFileTag"] = "GSTRSUMMERY78";
                string GSTRFileSessionKey =HandlerCommon.nvc["GSTRFileTag"];
                // GetTempFileName creates an empty file with a unique name. Only that path goes
                // into the session, and loaddata reads the text back with File.ReadAllText.
                string GSTRLargeTextFile = System.IO.Path.GetTempFileName();
                try
                {
                    File.WriteAllText(GSTRLargeTextFile, returndata);
                }
                catch (Exception ex)
                {
                    // A write failure is rethrown with a "ReqError:" prefix plus the original
                    // message, and the session is not updated.
                    throw new Exception("ReqError:Error in Writing File :" + ex.Message);
                }
                HttpContext.Current.Session[GSTRFileSessionKey] = GSTRLargeTextFile;         
            }
            // The online session is logged out after the fetched text is stored and before the
            // summary is rebuilt from it.
            activity.LogOutGst();
            loaddata();            
        }
        /// <summary>
        /// Calls GSTTraversing with "Get_File_Summary", passing the form name "GSTR" plus the
        /// upper-cased form code, the raw code, the return period and the code number. A result
        /// containing the text "error" anywhere is thrown as an exception. If status is "1" and a
        /// data property exists, only data's JSON text is returned; otherwise the whole response
        /// string is returned unchanged.
        /// </summary>
        public string record(string formno,string[] action,string retprd)
        {

            Dictionary<string, string> data = new Dictionary<string, string>();
            GstOnlineActivity goa = new GstOnlineActivity();
            string result = "";
            data["formname"] = "GSTR"+ formno.ToUpper();
            data["formno"] = formno;
            data["retprd"] = retprd;
            data["codeno"]= HandlerCommon.codeno;
            result = goa.GSTTraversing("Get_File_Summary",data);
            if(result.Contains("error")) { throw new Exception(result);}           
            JObject o = (JObject)JsonConvert.DeserializeObject(result);
            if (o.Property("status").Value.ToString() == "1" && o.Property("data") != null)
            {
                result = o.Property("data").Value.ToString();
            }
            return result;
        }

        #region "+++++++++++++ GSTRFile +++++ class ++++++++++++"
        /// <summary>
        /// This is the shape of the stored TDS summary JSON, with counts and totals kept as
        /// strings. LoadSecSum reads tds unconditionally and tdsa only when it is present.
        /// </summary>
        [Serializable]
        public class SummaryGst7
        {
            public string gstin;
            public string fp;
            public Items tds; public Items tdsa;
            public class Items
            {
                public string no_rec;
                public string ttl_amtDed;
                public string ttl_igst;
                public string ttl_cgst;
                public string ttl_sgst;
            }
        }
        /// <summary>
        /// This is the stored TCS summary shape. Its field names differ from the TDS ones, and
        /// LoadSecSum maps them onto the TDS-named fields of sec_sum1.
        /// </summary>
        [Serializable]
        public class SummaryGst8
        {
            public string gstin;
            public string fp;
            public Items tcs;public Items tcsa;
            public class Items
            {
                public string no_rec;
                public string ttl_amtcol;
                public string ttl_iamt;
                public string ttl_camt;
                public string ttl_samt;
            }
        }

        /// <summary>
        /// This is the combined summary, nested under a root summary object. Each section splits
        /// into accepted and rejected totals held as doubles, and LoadSecSum adds the two together.
        /// </summary>
        public class SummaryGst2x
        {
            public Summary summary;
            public class Summary{
                public string gstin;
                public string ret_period;
                public string arn;
                public string chksum;
                public Type tds; public Type tdsa;
                public Type tcs; public Type tcsa;

                public class Type
                {
                    public Items rejected; public Items accepted;

                    public class Items
                    {
                    public double tot_count;
                    public double tot_amt;
                    public double tot_samt;
                    public double tot_camt;
                    public double tot_iamt;
                    }

                }
            }
        }
        #endregion
        /// <summary>
        /// This is the response model: return-level status fields plus one sec_sum1 entry per
        /// section. Each entry pairs the GSTN figures (no_rec, ttl_*) with the locally stored ones
        /// (db_*), so the two can be compared side by side.
        /// </summary>
        [Serializable]
        public class Summary
        {
            public string gstin;
            public string ret_period;
            public string chksum;
            public string lastGSTNSummeryDate;
            public string GSTFileStatus;
            public string GSTFileStatusText;
            public bool GSTNSummeryAvailable;
            public sec_sum1[] sec_sum;
            public Summary()
            {
                // It starts as an empty array so AddSecSum can grow it, and so a page with no
                // sections serializes as [] rather than null.
                sec_sum = new sec_sum1[0];
            }

            public void AddSecSum(string sec_nm, string sec_label)
            {
                // Each call grows the array by one, copying the existing entries. Duplicate
                // section names are not checked and would get two entries.
                Array.Resize(ref sec_sum, sec_sum.Length + 1);
                sec_sum[sec_sum.Length - 1] = new sec_sum1();
                sec_sum1 secsum = sec_sum[sec_sum.Length - 1];
                secsum.sec_nm = sec_nm;
                secsum.sec_label = sec_label;
            }

            /// <summary>
            /// Fills each section already added. The db_* fields come from the first Soft row whose
            /// sec_sum column equals the section name, kept as raw strings; with no match they stay
            /// null. The GSTN fields come from tds always and from tdsa only when it was parsed, so
            /// a missing tdsa leaves them null.
            /// </summary>
            public void LoadSecSum(SummaryGst7 summaryObj, DataTable tblData)
            {
                System.Data.DataView dv = tblData.DefaultView;
                foreach (sec_sum1 item in sec_sum)
                {
                    // The filter is reset for each section on the table's shared DefaultView.
                    // After the loop, that view is left filtered to the last section.
                    dv.RowFilter = "sec_sum='" + item.sec_nm + "'";
                    if (dv.Count > 0)
                    {
                        var r = dv[0];                        
                        item.db_no_rec = r["no_rec"].ToString();
                        item.db_ttl_amtDed = r["db_ttl_amtDed"].ToString();
                        item.db_ttl_igst = r["db_ttl_igst"].ToString();
                        item.db_ttl_cgst = r["db_ttl_cgst"].ToString();
                        item.db_ttl_sgst = r["db_ttl_sgst"].ToString();                            
                        
                    }
                    if (item.sec_nm == "tds" || (item.sec_nm == "tdsa" && summaryObj.tdsa != null))
                    {
                        item.no_rec = (item.sec_nm == "tds" ? summaryObj.tds.no_rec : summaryObj.tdsa.no_rec);
                        item.ttl_amtDed = (item.sec_nm == "tds" ? summaryObj.tds.ttl_amtDed : summaryObj.tdsa.ttl_amtDed);
                        item.ttl_igst = (item.sec_nm == "tds" ? summaryObj.tds.ttl_igst : summaryObj.tdsa.ttl_igst);
                        item.ttl_cgst = (item.sec_nm == "tds" ? summaryObj.tds.ttl_cgst : summaryObj.tdsa.ttl_cgst);
                        item.ttl_sgst = (item.sec_nm == "tds" ? summaryObj.tds.ttl_sgst : summaryObj.tdsa.ttl_sgst);
                    }
                }
            }

            /// <summary>
            /// TCS version: the db_* lookup is the same, then GSTN figures are copied for every
            /// section. ttl_amtcol goes into ttl_amtDed, and ttl_iamt, ttl_camt and ttl_samt go
            /// into ttl_igst, ttl_cgst and ttl_sgst. Any section not named "tcs" reads from tcsa.
            /// </summary>
            public void LoadSecSum(SummaryGst8 summaryObj, DataTable tblData)
            {

                System.Data.DataView dv = tblData.DefaultView;
                foreach (sec_sum1 item in sec_sum)
                {
                    dv.RowFilter = "sec_sum='" + item.sec_nm + "'";
                    if (dv.Count > 0)
                    {
                        var r = dv[0];
                        item.db_no_rec = r["no_rec"].ToString();
                        item.db_ttl_amtDed = r["db_ttl_amtDed"].ToString();
                        item.db_ttl_igst = r["db_ttl_igst"].ToString();
                        item.db_ttl_cgst = r["db_ttl_cgst"].ToString();
                        item.db_ttl_sgst = r["db_ttl_sgst"].ToString();
                    }
                    item.no_rec = (item.sec_nm == "tcs" ? summaryObj.tcs.no_rec : summaryObj.tcsa.no_rec);
                    item.ttl_amtDed = (item.sec_nm == "tcs" ? summaryObj.tcs.ttl_amtcol : summaryObj.tcsa.ttl_amtcol);
                    item.ttl_igst = (item.sec_nm == "tcs" ? summaryObj.tcs.ttl_iamt : summaryObj.tcsa.ttl_iamt);
                    item.ttl_cgst = (item.sec_nm == "tcs" ? summaryObj.tcs.ttl_camt : summaryObj.tcsa.ttl_camt);
                    item.ttl_sgst = (item.sec_nm == "tcs" ? summaryObj.tcs.ttl_samt : summaryObj.tcsa.ttl_samt);
                }
            }

            /// <summary>
            /// Combined version: the db_* amounts are rounded to whole units and printed with two
            /// decimals. Each section's GSTN figures are accepted plus rejected totals, and a null
            /// root summary sets every GSTN field to "0".
            /// </summary>
            public void LoadSecSum(SummaryGst2x summaryObj, DataTable tblData)
            {

                System.Data.DataView dv = tblData.DefaultView;
                foreach (sec_sum1 item in sec_sum)
                {
                    dv.RowFilter = "sec_sum='" + item.sec_nm + "'";
                    if (dv.Count > 0)
                    {
                        var r = dv[0];
                        item.db_no_rec = r["no_rec"].ToString();
                        // Example: a stored 1234.56 rounds to 1235 and prints "1235.00". Decimal
                        // Math.Round rounds midpoints to even, so 10.5 gives "10.00". A value that
                        // is not a number makes Convert.ToDecimal throw.
                        item.db_ttl_amtDed = Math.Round(Convert.ToDecimal(r["db_ttl_amtDed"].ToString())).ToString("##0.00");
                        item.db_ttl_igst = Math.Round(Convert.ToDecimal(r["db_ttl_igst"].ToString())).ToString("##0.00");
                        item.db_ttl_cgst = Math.Round(Convert.ToDecimal(r["db_ttl_cgst"].ToString())).ToString("##0.00");
                        item.db_ttl_sgst = Math.Round(Convert.ToDecimal(r["db_ttl_sgst"].ToString())).ToString("##0.00");
                    }
                    if (item.sec_nm == "tds")
                    {
                        if (summaryObj.summary == null) {
                            item.no_rec = "0"; item.ttl_amtDed = "0"; item.ttl_igst = "0"; item.ttl_cgst = "0"; item.ttl_sgst = "0"; }
                        else
                        {
                            // Example: an accepted tot_count of 3 and a rejected one of 2 give
                            // no_rec "5". Amounts use double's default string form, so 1500.5 plus
                            // 0 gives "1500.5", with no fixed decimals.
                            item.no_rec = Convert.ToString(summaryObj.summary.tds.accepted.tot_count + summaryObj.summary.tds.rejected.tot_count);
                            item.ttl_amtDed = Convert.ToString(summaryObj.summary.tds.accepted.tot_amt + summaryObj.summary.tds.rejected.tot_amt);
                            item.ttl_igst = Convert.ToString(summaryObj.summary.tds.accepted.tot_iamt + summaryObj.summary.tds.rejected.tot_iamt);
                            item.ttl_cgst = Convert.ToString(summaryObj.summary.tds.accepted.tot_camt + summaryObj.summary.tds.rejected.tot_camt);
                            item.ttl_sgst = Convert.ToString(summaryObj.summary.tds.accepted.tot_samt + summaryObj.summary.tds.rejected.tot_samt);
                        }
                    }
                    else if (item.sec_nm == "tdsa")
                    {
                        if (summaryObj.summary == null) {
                            item.no_rec = "0"; item.ttl_amtDed = "0"; item.ttl_igst = "0"; item.ttl_cgst = "0"; item.ttl_sgst = "0"; }
                        else
                        {                        
                            item.no_rec = Convert.ToString(summaryObj.summary.tdsa.accepted.tot_count + summaryObj.summary.tdsa.rejected.tot_count);
                            item.ttl_amtDed = Convert.ToString(summaryObj.summary.tdsa.accepted.tot_amt + summaryObj.summary.tdsa.rejected.tot_amt);
                            item.ttl_igst = Convert.ToString(summaryObj.summary.tdsa.accepted.tot_iamt + summaryObj.summary.tdsa.rejected.tot_iamt);
                            item.ttl_cgst = Convert.ToString(summaryObj.summary.tdsa.accepted.tot_camt + summaryObj.summary.tdsa.rejected.tot_camt);
                            item.ttl_sgst = Convert.ToString(summaryObj.summary.tdsa.accepted.tot_samt + summaryObj.summary.tdsa.rejected.tot_samt);
                        }
                    }
                    else if (item.sec_nm == "tcs")
                    {
                        if (summaryObj.summary == null) {
                            item.no_rec = "0"; item.ttl_amtDed = "0"; item.ttl_igst = "0"; item.ttl_cgst = "0"; item.ttl_sgst = "0"; }
                        else
                        {
                            item.no_rec = Convert.ToString(summaryObj.summary.tcs.accepted.tot_count + summaryObj.summary.tcs.rejected.tot_count);
                            item.ttl_amtDed = Convert.ToString(summaryObj.summary.tcs.accepted.tot_amt + summaryObj.summary.tcs.rejected.tot_amt);
                            item.ttl_igst = Convert.ToString(summaryObj.summary.tcs.accepted.tot_iamt + summaryObj.summary.tcs.rejected.tot_iamt);
                            item.ttl_cgst = Convert.ToString(summaryObj.summary.tcs.accepted.tot_camt + summaryObj.summary.tcs.rejected.tot_camt);
                            item.ttl_sgst = Convert.ToString(summaryObj.summary.tcs.accepted.tot_samt + summaryObj.summary.tcs.rejected.tot_samt);
                        }
                    }
                    else if (item.sec_nm == "tcsa")
                    {
                        if (summaryObj.summary == null) {
                            item.no_rec = "0"; item.ttl_amtDed = "0"; item.ttl_igst = "0"; item.ttl_cgst = "0"; item.ttl_sgst = "0"; }
                        else
                        {
                            item.no_rec = Convert.ToString(summaryObj.summary.tcsa.accepted.tot_count + summaryObj.summary.tcsa.rejected.tot_count);
                            item.ttl_amtDed = Convert.ToString(summaryObj.summary.tcsa.accepted.tot_amt + summaryObj.summary.tcsa.rejected.tot_amt);
                            item.ttl_igst = Convert.ToString(summaryObj.summary.tcsa.accepted.tot_iamt + summaryObj.summary.tcsa.rejected.tot_iamt);
                            item.ttl_cgst = Convert.ToString(summaryObj.summary.tcsa.accepted.tot_camt + summaryObj.summary.tcsa.rejected.tot_camt);
                            item.ttl_sgst = Convert.ToString(summaryObj.summary.tcsa.accepted.tot_samt + summaryObj.summary.tcsa.rejected.tot_samt);
                        }
                    }


                }
            }


            /// <summary>
            /// This is one row of the summary grid. sec_nm is the key matched against the Soft
            /// table's sec_sum column and against the section names tested in LoadSecSum; sec_label
            /// is the display text.
            /// </summary>
            public class sec_sum1
            {
                public string chksum;
                public string no_rec;
                public string ttl_amtDed;
                public string ttl_igst;
                public string ttl_cgst;
                public string ttl_sgst;
                public string db_no_rec;
                public string db_ttl_amtDed;
                public string db_ttl_igst;
                public string db_ttl_cgst;
                public string db_ttl_sgst;
                public string sec_nm = "";
                public string sec_label = "";
            }
        }
    }
}
