/*
 * Fetches one period's GSTR2A data from the returns portal through the signed-in web session and
 * stores each schedule's JSON in the database through the usp_gst_GSTR1GSTN procedure with QType
 * UPJSON. It first asks the portal whether an offline file is already on hand. If the reply dates
 * that file today or later, the zipped file is downloaded, unpacked and parsed, and each section
 * present is stored with FORMNO "2". Otherwise it sends a generate request and walks the schedules
 * B2B, B2BA, CDN, CDNA, TDS, TCS, ISD, IMPG and IMPGSEZ in that order, repeating the form-details
 * call between them. Each schedule runs in its own try block, so an exception is logged through
 * Last_Url and the next schedule still runs, while problems the portal reports go to setError. The
 * steps share the fields strResponse, Accept, _jss, ctin and cSchedule, and every request reuses
 * ReqType, CcCookies and _PeriodYear, which this method reads but never sets.
 */
#region using
using System;
using System.Data;
using System.IO;
using System.Web;
using Excel = NativeExcel;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Table = System.Data.DataTable;
#endregion

namespace GSTREFiling
{
    public partial class GstOnlineActivity
    {
        #region "  Fld to Pr Func  "
        /// <summary>
        /// Period is the month number as text, Formno is passed as the FORMNO of every row stored
        /// on the direct path, and GSTIN is only put into the IMPG and IMPGSEZ queries. Results are
        /// not returned. They are written to the database and reported through setError, and the
        /// method hands back an empty string on every path.
        /// </summary>
        public string GETGSTR2A(string sCodeNo, string Period, string AssYear, string Formno, string GSTIN)
        {
            try
            {
                _CodeNo = sCodeNo;
                // Convert.ToInt16 throws on text that is not a whole number in the Int16 range,
                // such as "" or "April". That exception lands in the outer catch, so nothing is
                // requested and the message goes to setError.
                _Period2W = Convert.ToInt16(Period);

                // cSchedule holds a label for the current stage, and it is updated before and
                // after each step so its value shows where a run stopped.
                cSchedule = "getting Schedules";
                #region " Find Allowed Schedule to download "
                // Runs before any request made here. All the later addresses are built from
                // _PeriodYear, which this method only reads.
                Process2ReachSchedule(sCodeNo, Period, AssYear, Formno, GSTIN);
                #endregion

                cSchedule = "After get Schedules";

                #region " Download Pvs Data if any pending "
                // Accept is a shared field and is overwritten before each group of requests, so
                // every call sends whatever value was set last.
                Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,image/webp,image/apng,*/*;q=0.8";
                // The request with flag=0 is a probe. Its reply is checked below for the message
                // saying a file was already downloaded, and any other reply leaves OfflineD null
                // and sends control to the direct path.
                strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/offline/download/generate?flag=0&rtn_prd=" + _PeriodYear + "&rtn_typ=GSTR2A"),
                    ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr/offlinedownload", CcCookies
                );

                // OfflineD stays null unless the whole offline path succeeds, and that null is the
                // only switch between the two branches below.
                FileJson2ProcessGSTR1.GSTR1JsonFileRoot OfflineD = null;
                // The match is a substring search for the exact opening of the reply, so a reply
                // with other spacing or another status does not match.
                if (strResponse.IndexOf("{\"status\":1,\"data\":{\"status\":0,\"msg\":\"You have downloaded the file last on") >= 0)
                {
                    //### Response is {"status":1,"data":{"status":0,"msg":"You have downloaded the file last on 30/09/2021 02:00:56 PM","date":"30/09/2021"},"responseType":"OTPREQ",
                    _jss = new JsonSerializerSettings();
                    // These settings are also used when the B2B supplier list is parsed later, and
                    // that step does not recreate them.
                    _jss.Formatting = Formatting.Indented;
                    _jss.NullValueHandling = NullValueHandling.Ignore;
                    // The date field is split on '/', and the next line reads the parts as day,
                    // month and year in that order. A field without three numeric parts throws
                    // outside the inner try, so the outer catch ends the whole method.
                    string[] AvailableDt = JsonConvert.DeserializeObject<FileJson2ProcessGSTR1.FileJson>(strResponse, _jss).data.date.Split('/');
                    DateTime AvailableOn = new DateTime(Convert.ToInt32(AvailableDt[2]), Convert.ToInt32(AvailableDt[1]), Convert.ToInt32(AvailableDt[0]));
                    try
                    {
                        // Compared with today's date at midnight. A file dated today or later
                        // takes the download path, while an older date skips the block and
                        // OfflineD stays null.
                        if (AvailableOn >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day))
                        {
                            #region Process Download Pvs Data if Available 
                            // The zip reader wraps the HTTP response stream of the
                            // download-address call for file_num=1, so only that file number is
                            // read.
                            ICSharpCode.SharpZipLib.Zip.ZipInputStream ExtractJS;
                            ExtractJS = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(
                                        GetResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/offline/download/url?rtn_prd=" + _PeriodYear + "&rtn_typ=GSTR2A&file_num=1"),
                                            ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr/offlinedownload", CcCookies).GetResponseStream()
                            );
                            // The temporary name is LogFileFolder followed by the period's month
                            // and year and a random number. For example, AssYear "2021-22" and
                            // Period "4" give a name like Apr2021_12345.json. A Period outside 1
                            // to 12 throws here, and the inner catch turns that into the direct
                            // path.
                            string JsName = LogFileFolder + new DateTime(Convert.ToInt32(AssYear.Substring(0, 4)), Convert.ToInt32(Period), 1).ToString("MMMyyyy") + "_" + new System.Random().Next() + ".json";
                            // Clears a leftover file of the same name so the File.Create calls
                            // below start from an empty file.
                            if (File.Exists(JsName)) File.Delete(JsName);
                            // Every entry is written to the same path, and File.Create truncates
                            // it each time, so after the loop the file holds the bytes of the last
                            // entry only.
                            while (ExtractJS.GetNextEntry() != null)  // Read the files in the zip one by one.
                            {
                                using (FileStream streamOut = File.Create(JsName))
                                {
                                    // The buffer is 10240 bytes. size is reused to hold the count
                                    // of each Read, and a count of 0 marks the end of the current
                                    // entry.
                                    int size = 10240;
                                    byte[] buffer = new byte[size];
                                    while (true)
                                    {
                                        size = ExtractJS.Read(buffer, 0, buffer.Length);
                                        if (size > 0)
                                        {
                                            streamOut.Write(buffer, 0, size);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                            }

                            // The text is appended to sbJson2Process, which is not cleared in this
                            // method, so anything the builder already held comes before the file's
                            // text in the parse below.
                            sbJson2Process.Append(System.IO.File.ReadAllText(JsName));
                            // Deleting the temporary file is best effort, and a failure here does
                            // not stop the parse.
                            try { System.IO.File.Delete(JsName); } catch { }
                            // A parse failure throws into the catch below, which leaves OfflineD
                            // null, so the method falls back to requesting the data schedule by
                            // schedule.
                            OfflineD = JsonConvert.DeserializeObject<FileJson2ProcessGSTR1.GSTR1JsonFileRoot>(sbJson2Process.ToString());
                            #endregion
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while downloading, unpacking or parsing lands here, and the
                        // null value sends control to the direct path.
                        OfflineD = null;
                    }
                }
                #endregion

                // When the offline file parsed, each section it has is stored straight from it,
                // and none of the per-supplier requests below are sent.
                if (OfflineD != null)
                {
                    //### Pvs Data is Available -- so send Data and not call & process Data again.
                    if (OfflineD.b2b != null)
                    {
                        // Each section is serialized back to JSON and wrapped under its own key,
                        // for example {"b2b":[...]}, and stored with FORMNO "2" rather than the
                        // Formno argument. The FLD values are fixed per section: the cdn list is
                        // stored as "CDNR".
                        dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, "2", "B2B", "{\"b2b\":" + JsonConvert.SerializeObject(OfflineD.b2b) + "}" });
                        // The reset of dcn.LastError sits outside the if, so it runs after every
                        // call. That way an error from one section is not reported again under the
                        // next one.
                        if (!string.IsNullOrEmpty(dcn.LastError)) setError("B2B", dcn.LastError, Period); dcn.LastError = "";
                    }
                    if (OfflineD.b2ba != null)
                    {
                        dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, "2", "B2BA", "{\"b2ba\":" + JsonConvert.SerializeObject(OfflineD.b2ba) + "}" });
                        if (!string.IsNullOrEmpty(dcn.LastError)) setError("B2BA", dcn.LastError, Period); dcn.LastError = "";
                    }
                    if (OfflineD.cdn != null)
                    {
                        dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, "2", "CDNR", "{\"cdn\":" + JsonConvert.SerializeObject(OfflineD.cdn) + "}" });
                        if (!string.IsNullOrEmpty(dcn.LastError)) setError("CDN", dcn.LastError, Period); dcn.LastError = "";
                    }
                    if (OfflineD.tds != null)
                    {
                        dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, "2", "TDS", "{\"tds\":" + JsonConvert.SerializeObject(OfflineD.tds) + "}" });
                        if (!string.IsNullOrEmpty(dcn.LastError)) setError("TDS", dcn.LastError, Period); dcn.LastError = "";
                    }
                    if (OfflineD.impg != null)
                    {
                        dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, "2", "impg", "{\"impg\":" + JsonConvert.SerializeObject(OfflineD.impg) + "}" });
                        if (!string.IsNullOrEmpty(dcn.LastError)) setError("impg", dcn.LastError, Period); dcn.LastError = "";
                    }
                    if (OfflineD.impgsez != null)
                    {
                        dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, "2", "impgsez", "{\"impgsez\":" + JsonConvert.SerializeObject(OfflineD.impgsez) + "}" });
                        if (!string.IsNullOrEmpty(dcn.LastError)) setError("impgsez", dcn.LastError, Period); dcn.LastError = "";
                    }
                }
                else
                //### Raw Data Processing
                {
                    // Marks the direct path, where each schedule is requested separately.
                    cSchedule = "Direct";

                    #region " Pvs Data Read --> Downloaded File "
                    // OfflineD is always null inside this else branch, so the request with flag=1
                    // is always sent before the preview pages are opened.
                    if (OfflineD == null)
                    {
                        #region "  Download Offline Data   "
                        Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,image/webp,image/apng,*/*;q=0.8";
                        strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/offline/download/generate?flag=1&rtn_prd=" + _PeriodYear + "&rtn_typ=GSTR2A"),
                            ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr/offlinedownload", CcCookies
                        );
                        #endregion
                    }
                    #endregion

                    #region " OPEN PREVIEW PAGE "
                    // The preview page, the status call and the form-details call are made in this
                    // order with the Referer a browser would send, and their replies are not read.
                    // Only the next assignment of strResponse is used.
                    Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,image/webp,image/apng,*/*;q=0.8";
                    strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/gstr2/preview"),
                        ReqType, Accept, "https://return.gst.gov.in/returns/auth/dashboard", CcCookies
                    );

                    // From here on every request asks for JSON, and the later schedules keep this
                    // Accept value.
                    Accept = "application/json, text/plain, */*";
                    strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/services/api/ustatus"),
                        ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview", CcCookies
                    );

                    strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/formdetails?rtn_prd=" + _PeriodYear + "&rtn_typ=GSTR2A"),
                        ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview", CcCookies
                    );
                    #endregion

                    #region "##### B2B     ######"
                    // ctin holds the parsed supplier list and is reused by every later schedule
                    // that has one, each of which assigns it again before use.
                    CptyRoot ctin = null;
                    try
                    {
                        // Last_Url is also called with plain stage text like this, apart from
                        // wrapping request addresses, so its record shows where each schedule
                        // starts and ends.
                        Last_Url("B2B Start");
                        cSchedule = "B2B";
                        // ErrRsp allows exactly one retry. It is false before the first request
                        // and turns true only when that reply is the bare status object.
                        bool ErrRsp = false;
                        // At most two requests are sent. If the first reply is the empty status
                        // string, ErrRsp becomes true and the loop asks once more, and the second
                        // reply ends the loop whatever it holds. Any other first reply ends it at
                        // once.
                        while (true)
                        {
                            strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/gstr2a/ctin?rtn_prd=" + _PeriodYear + "&section_name=B2B"),
                                ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr1", CcCookies
                            );
                            if (ErrRsp == false && strResponse == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                                ErrRsp = true;
                            else
                                break;
                        }

                        // ErrRsp is set to true in the supplier-list loop just above when the first
                        // reply is empty, so this check passes on only if the retry was empty too.
                        if (ErrRsp == true && strResponse == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                        {
                            // With no supplier list after the retry, B2B stores nothing for the
                            // period, and the method moves on to B2BA.
                            setError("B2B", "No response received for getting B2B Clients from GSTIN for Period:" + _PeriodYear, _PeriodYear);
                        }
                        else
                        {
                            _jss.Formatting = Formatting.Indented;
                            _jss.NullValueHandling = NullValueHandling.Ignore;
                            // A reply containing RET13509 is not parsed. The else branch stores an
                            // empty string for B2B instead, so the database gets an empty value
                            // rather than an empty array.
                            if (strResponse.IndexOf("RET13509") < 0)
                            {
                                ctin = JsonConvert.DeserializeObject<CptyRoot>(strResponse, _jss);
                                // Res has one slot per supplier, in the order of ctin.cpty, and
                                // each slot ends up holding either an extracted entry or an empty
                                // string.
                                string[] Res = new string[ctin.cpty.Length];
                                for (int i = 0; i < ctin.cpty.Length; i++)
                                {
                                    // In debug mode the loop stops when i reaches 51, so suppliers
                                    // 0 to 50 are fetched and the remaining slots of Res stay
                                    // null.
                                    if (isDebug && i > 50) { Last_Url("More than 50 records"); break; }
                                    // ErrRsp is reset for each supplier so that every supplier
                                    // gets its own single retry.
                                    ErrRsp = false;
                                    while (true)
                                    {
                                        // Each supplier is requested by its stin, with the
                                        // counter-supplier page as Referer.
                                        Res[i] = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/gstr2a/b2b?rtn_prd=" + _PeriodYear + "&ctin=" + ctin.cpty[i].stin),
                                                ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview/b2bcountersupplier", CcCookies
                                        );
                                        // The retry rule is the same as for the supplier list: an
                                        // empty status reply is retried once, and any other reply
                                        // is kept.
                                        if (ErrRsp == false && Res[i] == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                                            ErrRsp = true;
                                        else
                                            break;
                                    }

                                    if (ErrRsp == true && Res[i] == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                                    {
                                        // The supplier's name and stin go into the error text, and
                                        // the slot is blanked so that supplier is left out of the
                                        // array.
                                        setError("B2B", "No response received from GSTIN for " + ctin.cpty[i].cname + "[ctin=" + ctin.cpty[i].stin + "]", _PeriodYear);
                                        Res[i] = "";
                                    }
                                    else if (Res[i].IndexOf("\"message\":\"The number of Invoices/Records that can be  shown in a particular table/section has exceeded threshold, please go to Offline Download to view all invoice/records.\"") >= 0)
                                    {
                                        // The text gives a retry time 31 minutes from now, in a
                                        // 12-hour format. For example, if it is 14:05:00 now, the
                                        // text shows 02:36:00 on the same day.
                                        setError("B2B", "Data cannot get without OTP if records in a schedule are more than 500, use API process for particular schedule(s) for " + ctin.cpty[i].cname + "[ctin=" + ctin.cpty[i].stin + "]" + Environment.NewLine + "OR" + Environment.NewLine +
                                                    "<br>Please try after " + DateTime.Now.AddMinutes(31).ToString("dd-MMM-yyyy hh:mm:ss"), _PeriodYear);
                                        Res[i] = "";
                                    }
                                    else if (Res[i].IndexOf("RET13509") >= 0)
                                    {
                                        // A supplier reply with RET13509 is reported as having no
                                        // invoices, and the slot is blanked.
                                        setError("B2B", "No Invoices found for the provided Inputs for " + ctin.cpty[i].cname + "[ctin=" + ctin.cpty[i].stin + "]", _PeriodYear);
                                        Res[i] = "";
                                    }
                                    else if (Res[i].IndexOf("No Invoices found for the provided Inputs") >= 0)
                                    {
                                        // The same report covers replies that carry the
                                        // no-invoices message itself.
                                        setError("B2B", "No Invoices found for the provided Inputs for " + ctin.cpty[i].cname + "[ctin=" + ctin.cpty[i].stin + "]", _PeriodYear);
                                        Res[i] = "";
                                    }
                                    else
                                    {
                                        // Keeps only the first item of the array held by the
                                        // reply's first property. The value of that property must
                                        // be an array whose first item is an object. Otherwise the
                                        // cast throws, or an empty array gives null and ToString
                                        // throws, and the catch below ends the whole B2B schedule
                                        // with nothing stored.
                                        JObject jobject = (JObject)JsonConvert.DeserializeObject(Res[i]);
                                        Res[i] = ((JObject)jobject.First.First.First).ToString();
                                    }
                                }

                                // The array is built as text. Res = [A, "", B] gives
                                // {"b2b":[A,B,...] before the trailing comma is trimmed. A null
                                // slot left by the debug break is not equal to "", so it adds a
                                // bare comma, and because those slots all come last TrimEnd
                                // removes those commas too.
                                strResponse = "{\"b2b\":[";
                                for (int i = 0; i < Res.Length; i++)
                                    if (Res[i] != "") strResponse += Res[i] + ",";

                                // Trimming the end removes the trailing comma after the last kept
                                // supplier. If every supplier was blanked out, the array is left
                                // empty.
                                _JsonB2b = strResponse.TrimEnd(',') + "]}";
                                // The renames act on the raw text, so every occurrence of each
                                // name is changed, whether it is a key or part of a value.
                                _JsonB2b = _JsonB2b.Replace("gstr3BStatus", "cfs3b").Replace("filingDateGstr1", "fldtr1").Replace("filingPeriodGstr1", "flprdr1");
                                // Stored with the Formno argument under FLD "B2B", and it replaces
                                // whatever earlier step wrote for that schedule, as far as the
                                // procedure's UPJSON handling does.
                                dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, Formno, "B2B", _JsonB2b });
                            }
                            else
                            {
                                // Reached when the supplier list reply carries RET13509: B2B is
                                // stored as an empty string.
                                dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, Formno, "B2B", "" });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception text and stack go through Last_Url. No B2B row is written
                        // on this path, and the code continues with B2BA.
                        Last_Url(ex.Message); Last_Url(ex.StackTrace);
                    }
                    Last_Url("B2B Done");
                    cSchedule = "";
                    #endregion

                    #region " RE-OPEN PREVIEW PAGE FOR B2BA "
                    // Form details are requested again before each schedule, and the reply is not
                    // read.
                    strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/formdetails?rtn_prd=" + _PeriodYear + "&rtn_typ=GSTR2A"),
                        ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview", CcCookies
                    );
                    #endregion

                    #region "##### B2BA    ######"
                    try
                    {
                        Last_Url("B2BA Start");
                        cSchedule = "B2BA";
                        bool ErrRsp = false;
                        // B2BA first loads the counter-preview HTML. The reply is overwritten by
                        // the supplier-list loop that follows.
                        strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/pages/returns/gstr2/preview/b2bacounterpreview.html"),
                            ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview/b2bacounterpreview", CcCookies
                        );

                        // The supplier list gets the same single retry as in B2B.
                        while (true)
                        {
                            strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/gstr2a/ctin?rtn_prd=" + _PeriodYear + "&section_name=B2BA"),
                                ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview/b2bacounterpreview", CcCookies
                            );
                            if (ErrRsp == false && strResponse == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                                ErrRsp = true;
                            else
                                break;
                        }
                        if (ErrRsp == true && strResponse == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                        {
                            setError("B2BA", "No response received for getting B2BA Clients from GSTIN for Period:" + _PeriodYear, _PeriodYear);
                        }
                        else
                        {
                            // _jss is recreated here, so the settings no longer depend on the
                            // offline probe having run.
                            _jss = new JsonSerializerSettings();
                            _jss.Formatting = Formatting.Indented;
                            _jss.NullValueHandling = NullValueHandling.Ignore;
                            if (strResponse.IndexOf("RET13509") < 0)
                            {
                                ctin = JsonConvert.DeserializeObject<CptyRoot>(strResponse, _jss);
                                string[] Res = new string[ctin.cpty.Length];
                                for (int i = 0; i < ctin.cpty.Length; i++)
                                {
                                    // Same debug cap as B2B: at most 51 suppliers, and the later
                                    // slots stay null until TrimEnd drops their commas.
                                    if (isDebug && i > 50)
                                    {
                                        Last_Url("More than 50 records");
                                        break;
                                    }
                                    // Unlike B2B, each supplier is requested only once, so one
                                    // empty status reply is reported straight away.
                                    Res[i] = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/gstr2a/b2ba?rtn_prd=" + _PeriodYear + "&ctin=" + ctin.cpty[i].stin),
                                            ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview/b2bacounterpreview", CcCookies
                                    );
                                    if (Res[i] == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                                    {
                                        setError("B2BA", "No response received from GSTIN for " + ctin.cpty[i].cname + " [ctin=" + ctin.cpty[i].stin + "]", _PeriodYear);
                                        Res[i] = "";
                                    }
                                    else if (Res[i].IndexOf("\"message\":\"Data cannot get without OTP if records in a schedule are more than 500, use API process for particular schedule(s)\"") >= 0
                                            || Res[i].IndexOf("The number of Invoices/Records that can be  shown in a particular table/section has exceeded threshold, please go to Offline Download to view all invoice/records.") >= 0)
                                    {
                                        setError("B2BA", "Data cannot get without OTP if records in a schedule are more than 500, use API process for particular schedule(s) " + ctin.cpty[i].cname + " [ctin=" + ctin.cpty[i].stin + "]" + Environment.NewLine +
                                                    "Please try after " + DateTime.Now.AddMinutes(31).ToString("dd-MMM-yyyy hh:mm:ss"), _PeriodYear);
                                        Res[i] = "";
                                    }
                                    else
                                    {
                                        // Extracts the first array item under the first property,
                                        // with the same shape rule and exception behaviour as in
                                        // B2B.
                                        JObject jobject = (JObject)JsonConvert.DeserializeObject(Res[i]);
                                        Res[i] = ((JObject)jobject.First.First.First).ToString();
                                    }
                                }

                                strResponse = "{\"b2ba\":[";
                                for (int i = 0; i < Res.Length; i++)
                                    if (Res[i] != "") strResponse += Res[i] + ",";

                                // The array is keyed b2ba and stored under FLD "B2BA" with the
                                // Formno argument.
                                _JsonB2bA = strResponse.TrimEnd(',') + "]}";
                                dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, Formno, "B2BA", _JsonB2bA });
                            }
                            else
                            {
                                // A RET13509 supplier-list reply stores an empty string for B2BA.
                                dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, Formno, "B2BA", "" });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the exception is logged here; B2BA data collected so far is not
                        // stored.
                        Last_Url("Error in B2BA");
                        Last_Url(ex.Message); Last_Url(ex.StackTrace);
                    }
                    Last_Url("B2BA Done");
                    cSchedule = "";
                    #endregion

                    #region " RE-OPEN PREVIEW PAGE "
                    strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/formdetails?rtn_prd=" + _PeriodYear + "&rtn_typ=GSTR2A"),
                        ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview", CcCookies
                    );
                    #endregion

                    #region "##### CDN     ######"
                    try
                    {
                        Last_Url("CDN Start");
                        cSchedule = "CDN";
                        bool ErrRsp = false;
                        // The CDN supplier list is retried once on an empty status reply, as in
                        // B2B.
                        while (true)
                        {
                            strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/gstr2a/ctin?rtn_prd=" + _PeriodYear + "&section_name=CDN"),
                                ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr1", CcCookies
                            );
                            if (ErrRsp == false && strResponse == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                                ErrRsp = true;
                            else
                                break;
                        }
                        if (ErrRsp == true && strResponse == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                        {
                            // The error is filed under the B2BA label while its text names CDN.
                            setError("B2BA", "No response received for getting CDN Clients from GSTIN for Period:" + _PeriodYear, _PeriodYear);
                        }
                        else
                        {
                            _jss = new JsonSerializerSettings();
                            _jss.Formatting = Formatting.Indented;
                            _jss.NullValueHandling = NullValueHandling.Ignore;

                            // Cleared before parsing so that a failed parse does not leave the
                            // B2BA list in ctin.
                            ctin = null;
                            if (strResponse.IndexOf("RET13509") < 0)
                            {
                                ctin = JsonConvert.DeserializeObject<CptyRoot>(strResponse, _jss);
                                string[] Res = new string[ctin.cpty.Length];
                                for (int i = 0; i < ctin.cpty.Length; i++)
                                {
                                    if (isDebug && i > 50)
                                    {
                                        Last_Url("More than 50 records");
                                        break;
                                    }
                                    // Each CDN supplier gets its own single retry, as in B2B.
                                    ErrRsp = false;
                                    while (true)
                                    {
                                        Res[i] = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/gstr2a/cdn?rtn_prd=" + _PeriodYear + "&ctin=" + ctin.cpty[i].stin),
                                                ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview/cdncountersupplier", CcCookies
                                        );
                                        if (ErrRsp == false && Res[i] == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                                            ErrRsp = true;
                                        else
                                            break;
                                    }

                                    // The text combines the no-response notice with a retry time
                                    // 31 minutes ahead.
                                    if (ErrRsp == true && Res[i] == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                                    {
                                        // Joins the no-response notice and the retry time with a
                                        // newline and a <br> tag.
                                        setError("CDN", "No response received from GSTIN for " + ctin.cpty[i].cname + " [ctin=" + ctin.cpty[i].stin + "]" + Environment.NewLine +
                                                    "OR" + Environment.NewLine + "<br>Please try after " + DateTime.Now.AddMinutes(31).ToString("dd-MMM-yyyy hh:mm:ss"), _PeriodYear);
                                        Res[i] = "";
                                    }
                                    else if (Res[i].IndexOf("\"message\":\"Data cannot get without OTP if records in a schedule are more than 500, use API process for particular schedule(s).\"") >= 0
                                            || Res[i].IndexOf("The number of Invoices/Records that can be  shown in a particular table/section has exceeded threshold, please go to Offline Download to view all invoice/records.") > 0
                                        )
                                    {
                                        // This message names only the stin, not the supplier name.
                                        setError("CDN", "Data cannot get without OTP if records in a schedule are more than 500, use API process for particular schedule(s) for ctin=" + ctin.cpty[i].stin + Environment.NewLine +
                                                    "OR" + Environment.NewLine + "<br>Please try after " + DateTime.Now.AddMinutes(31).ToString("dd-MMM-yyyy hh:mm:ss"), _PeriodYear);
                                        Res[i] = "";
                                    }
                                    else if (Res[i].IndexOf("\"message\":\"No Invoices found for the provided Inputs\"") > 0)
                                    {
                                        setError("CDN", "No Invoices found for the provided Inputs for " + ctin.cpty[i].cname + "[ctin=" + ctin.cpty[i].stin + "]", _PeriodYear);
                                        Res[i] = "";
                                    }
                                    else
                                    {
                                        // Takes the first array item under the first property, as
                                        // for B2B.
                                        JObject jobject = (JObject)JsonConvert.DeserializeObject(Res[i]);
                                        Res[i] = ((JObject)jobject.First.First.First).ToString();
                                    }
                                }
                                // Built and trimmed the same way as the B2B array, keyed cdn.
                                strResponse = "{\"cdn\":[";
                                for (int i = 0; i < Res.Length; i++)
                                    if (Res[i] != "") strResponse += Res[i] + ",";

                                _JsonCdn = strResponse.TrimEnd(',') + "]}";
                                // Stored under FLD "CDN" with the Formno argument.
                                dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, Formno, "CDN", _JsonCdn });
                            }
                            else
                            {
                                // A RET13509 supplier-list reply stores an empty string for CDN.
                                dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, Formno, "CDN", "" });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure anywhere in CDN is logged and the method moves on to CDNA.
                        Last_Url("Error in CDN");
                        Last_Url(ex.Message); Last_Url(ex.StackTrace);
                    }
                    Last_Url("CDN Done");
                    cSchedule = "";
                    #endregion

                    #region " RE-OPEN PREVIEW PAGE FOR CDNA "
                    strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/formdetails?rtn_prd=" + _PeriodYear + "&rtn_typ=GSTR2A"),
                        ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview", CcCookies
                    );
                    #endregion

                    #region "##### CDNA     ######"
                    try
                    {
                        Last_Url("CDNA Start");
                        cSchedule = "CDNA";
                        bool ErrRsp = false;

                        // As with B2BA, the counter-preview HTML is fetched first and its reply is
                        // discarded.
                        strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/pages/returns/gstr2/preview/cdnacounterpreview.html"),
                            ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview/cdnacounterpreview", CcCookies
                        );
                        // The supplier list is retried once on an empty status reply.
                        while (true)
                        {
                            strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/gstr2a/ctin?rtn_prd=" + _PeriodYear + "&section_name=CDNA"),
                                ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview/cdnacounterpreview", CcCookies
                            );
                            if (ErrRsp == false && strResponse == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                                ErrRsp = true;
                            else
                                break;
                        }
                        if (ErrRsp == true && strResponse == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                        {
                            // The error is filed under CDNA, and its text says CDN.
                            setError("CDNA", "No response received for getting CDN Clients from GSTIN for Period:" + _PeriodYear, _PeriodYear);
                        }
                        else
                        {
                            _jss = new JsonSerializerSettings();
                            _jss.Formatting = Formatting.Indented;
                            _jss.NullValueHandling = NullValueHandling.Ignore;

                            if (strResponse.IndexOf("RET13509") < 0)
                            {
                                // _jss was recreated just above, so this parse uses indented
                                // output and ignores null values.
                                ctin = JsonConvert.DeserializeObject<CptyRoot>(strResponse, _jss);
                                string[] Res = new string[ctin.cpty.Length];
                                for (int i = 0; i < ctin.cpty.Length; i++)
                                {
                                    if (isDebug && i > 50)
                                    {
                                        Last_Url("More than 50 records");
                                        break;
                                    }
                                    // Each CDNA supplier is requested once, with no retry.
                                    Res[i] = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/gstr2a/cdna?rtn_prd=" + _PeriodYear + "&ctin=" + ctin.cpty[i].stin),
                                            ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview/cdnacounterpreview", CcCookies
                                    );
                                    if (Res[i] == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                                    {
                                        // Supplier-level CDNA errors are filed under the label
                                        // CDNRA.
                                        setError("CDNRA", "No response received from GSTIN for " + ctin.cpty[i].cname + " [ctin=" + ctin.cpty[i].stin + "]", _PeriodYear);
                                        Res[i] = "";
                                    }
                                    else if (Res[i].IndexOf("\"message\":\"Data cannot get without OTP if records in a schedule are more than 500, use API process for particular schedule(s).\"") >= 0
                                            || Res[i].IndexOf("The number of Invoices/Records that can be  shown in a particular table/section has exceeded threshold, please go to Offline Download to view all invoice/records.") >= 0)
                                    {
                                        setError("CDNRA", "Data cannot get without OTP if records in a schedule are more than 500, use API process for particular schedule(s) for ctin=" + ctin.cpty[i].stin + Environment.NewLine +
                                                    "Please try after " + DateTime.Now.AddMinutes(31).ToString("dd-MMM-yyyy hh:mm:ss"), _PeriodYear);
                                        Res[i] = "";
                                    }
                                    else
                                    {
                                        // Keeps the first array item of the first property, as in
                                        // the other schedules.
                                        JObject jobject = (JObject)JsonConvert.DeserializeObject(Res[i]);
                                        Res[i] = ((JObject)jobject.First.First.First).ToString();
                                    }
                                }
                                // The array key is cdnra, while the FLD sent with it below is
                                // "CDNA".
                                strResponse = "{\"cdnra\":[";
                                for (int i = 0; i < Res.Length; i++)
                                    if (Res[i] != "") strResponse += Res[i] + ",";

                                _JsonCdnA = strResponse.TrimEnd(',') + "]}";
                                // Written with the Formno argument, replacing the CDNA value in
                                // the same way as the other schedules.
                                dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, Formno, "CDNA", _JsonCdnA });
                            }
                            else
                            {
                                // A RET13509 supplier-list reply stores an empty string for CDNA.
                                dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, Formno, "CDNA", "" });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logged only; the method goes on to TDS.
                        Last_Url("Error in CDNA");
                        Last_Url(ex.Message); Last_Url(ex.StackTrace);
                    }
                    Last_Url("CDNA Done");
                    cSchedule = "";
                    #endregion

                    #region " RE-OPEN PREVIEW PAGE "
                    strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/formdetails?rtn_prd=" + _PeriodYear + "&rtn_typ=GSTR2A"),
                        ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview", CcCookies
                    );
                    #endregion

                    #region "##### TDS     ######"
                    try
                    {
                        Last_Url("TDS Start");
                        cSchedule = "TDS";
                        // TDS has no supplier list. One request returns the whole section.
                        strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/gstr2a/tds?rtn_prd=" + _PeriodYear),
                                ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview/tds", CcCookies
                        );
                        // An empty status reply is reported, and TDS is not retried.
                        if (strResponse == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                        {
                            setError("TDS", "No response received for getting TDS Clients from GSTIN for Period:" + _PeriodYear, _PeriodYear);
                        }
                        else if (strResponse.IndexOf("No Invoices found for the provided") < 0)
                        {
                            // The reply is stored as it came, under FLD "Tds". A reply containing
                            // the no-invoices text is neither stored nor reported.
                            dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, Formno, "Tds", strResponse });
                        }
                    }
                    catch (Exception ex)
                    {
                        Last_Url("Error in TDS");
                        Last_Url(ex.Message); Last_Url(ex.StackTrace);
                    }
                    Last_Url("TDS Done");
                    cSchedule = "";
                    #endregion

                    #region " RE-OPEN PREVIEW PAGE "
                    // Clearing first means a throw inside GetWebResponse leaves strResponse empty,
                    // not holding the TDS reply.
                    strResponse = "";
                    strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/formdetails?rtn_prd=" + _PeriodYear + "&rtn_typ=GSTR2A"),
                        ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview", CcCookies
                    );
                    #endregion

                    #region "##### TCS     ######"
                    try
                    {
                        Last_Url("TCS Start");
                        cSchedule = "TCS";
                        // TCS follows the TDS pattern: one request, no supplier list and no retry.
                        strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/gstr2a/tcs?rtn_prd=" + _PeriodYear),
                                ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview/tcs", CcCookies
                        );
                        if (strResponse == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                        {
                            setError("TCS", "No response received for getting TCS Clients from GSTIN for Period:" + _PeriodYear, _PeriodYear);
                        }
                        else if (strResponse.IndexOf("No Invoices found for the provided") < 0)
                        {
                            // The reply is stored unchanged under FLD "Tcs", and a no-invoices
                            // reply is skipped without a report.
                            dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, Formno, "Tcs", strResponse });
                        }
                    }
                    catch (Exception ex)
                    {
                        Last_Url("Error in TCS");
                        Last_Url(ex.Message); Last_Url(ex.StackTrace);
                    }
                    Last_Url("TCS Done");
                    cSchedule = "";
                    #endregion

                    #region " RE-OPEN PREVIEW PAGE "
                    strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/formdetails?rtn_prd=" + _PeriodYear + "&rtn_typ=GSTR2A"),
                        ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview", CcCookies
                    );
                    #endregion

                    #region "##### ISD     ######"
                    try
                    {
                        Last_Url("ISD Start");
                        cSchedule = "ISD";
                        // The ISD supplier list is requested once, with no retry and no RET13509
                        // check.
                        strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/gstr2a/ctin?rtn_prd=" + _PeriodYear + "&section_name=ISD"),
                            ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview/isd", CcCookies
                        );
                        // An empty status reply ends ISD with a report, and nothing is stored.
                        if (strResponse == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                        {
                            setError("ISD", "No response received for getting ISD Clients from GSTIN for Period:" + _PeriodYear, _PeriodYear);
                        }
                        else if (strResponse.IndexOf("No Invoices found for the provided") < 0)
                        {
                            // Parsed with the settings left by the CDNA step.
                            ctin = JsonConvert.DeserializeObject<CptyRoot>(strResponse, _jss);
                            string[] Res = new string[ctin.cpty.Length];
                            // ISD has no debug cap, so every supplier in the list is requested.
                            for (int i = 0; i < ctin.cpty.Length; i++)
                            {
                                // Each ISD supplier is requested once by stin.
                                Res[i] = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/gstr2a/isd?rtn_prd=" + _PeriodYear + "&ctin=" + ctin.cpty[i].stin),
                                    ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview/isdinvoices", CcCookies
                                );
                                // Empty, limit and no-invoice replies are reported and blanked so
                                // they are left out of the array.
                                if (Res[i] == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                                {
                                    setError("ISD", "No response received from GSTIN for " + ctin.cpty[i].cname + " [ctin=" + ctin.cpty[i].stin + "]", _PeriodYear);
                                    Res[i] = "";
                                }
                                else if (Res[i].IndexOf("Data cannot get without OTP if records in a schedule are more than 500, use API process for particular schedule(s)") >= 0
                                        || Res[i].IndexOf("The number of Invoices/Records that can be  shown in a particular table/section has exceeded threshold, please go to Offline Download to view all invoice/records.") >= 0)
                                {
                                    setError("ISD", "Data cannot get without OTP if records in a schedule are more than 500, use API process for particular schedule(s) for ctin=" + ctin.cpty[i].stin + Environment.NewLine +
                                                "Please try after " + DateTime.Now.AddMinutes(31).ToString("dd-MMM-yyyy hh:mm:ss"), _PeriodYear);
                                    Res[i] = "";
                                }
                                else if (Res[i].IndexOf("No Invoices found for the provided Inputs") >= 0)
                                {
                                    setError("ISD", "No Invoices found for the provided Inputs for " + ctin.cpty[i].cname + "[ctin=" + ctin.cpty[i].stin + "]", _PeriodYear);
                                    Res[i] = "";
                                }
                                else
                                {
                                    // Keeps the first array item under the first property, with
                                    // the same shape rule as the other schedules.
                                    JObject jobject = (JObject)JsonConvert.DeserializeObject(Res[i]);
                                    Res[i] = ((JObject)jobject.First.First.First).ToString();
                                }
                            }
                            // Built and trimmed like the other arrays and keyed isd, with all
                            // non-blank entries included.
                            strResponse = "{\"isd\":[";
                            for (int i = 0; i < Res.Length; i++)
                                if (Res[i] != "") strResponse += Res[i] + ",";
                            strResponse = strResponse.TrimEnd(',') + "]}";
                            // Stored under FLD "ISD" with the Formno argument.
                            dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, Formno, "ISD", strResponse });
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logged only; IMPG runs next.
                        Last_Url("Error in ISD");
                        Last_Url(ex.Message); Last_Url(ex.StackTrace);
                    }
                    Last_Url("ISD Done");
                    cSchedule = "";
                    #endregion

                    #region " RE-OPEN PREVIEW PAGE "
                    strResponse = "";
                    strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/formdetails?rtn_prd=" + _PeriodYear + "&rtn_typ=GSTR2A"),
                        ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview", CcCookies
                    );
                    #endregion

                    #region "##### IMPG     ######"
                    try
                    {
                        Last_Url("ImpG Start");
                        cSchedule = "ImpG";
                        // IMPG is one request that carries the GSTIN argument along with the
                        // period.
                        strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/gstr2a/impg?gstin=" + GSTIN + "&rtn_prd=" + _PeriodYear),
                            ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview/impgos", CcCookies
                        );
                        // An empty status reply is reported under the ISD label, and nothing is
                        // stored.
                        if (strResponse == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                        {
                            setError("ISD", "No response received for getting IMP-G Clients from GSTIN for Period:" + _PeriodYear, _PeriodYear);
                        }
                        else if (strResponse.IndexOf("No Record found for the provided Inputs") < 0)
                        {
                            // The reply is stored unchanged under FLD "Impg". A reply with the
                            // no-record text is skipped without a report.
                            dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, Formno, "Impg", strResponse });
                        }
                    }
                    catch (Exception ex)
                    {
                        // No "Done" marker follows IMPG, and cSchedule keeps "ImpG" until IMPGSEZ
                        // replaces it.
                        Last_Url("Error in ImpG");
                        Last_Url(ex.Message); Last_Url(ex.StackTrace);
                    }
                    #endregion

                    #region " RE-OPEN PREVIEW PAGE "
                    strResponse = "";
                    strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/formdetails?rtn_prd=" + _PeriodYear + "&rtn_typ=GSTR2A"),
                        ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview", CcCookies
                    );
                    #endregion

                    #region "##### IMPGSEZ     ######"
                    try
                    {
                        Last_Url("Impgsez Start");
                        cSchedule = "Impgsez";
                        // IMPGSEZ follows the IMPG pattern with its own address and Referer.
                        strResponse = GetWebResponse(Last_Url("https://return.gst.gov.in/returns/auth/api/gstr2a/impgsez?gstin=" + GSTIN + "&rtn_prd=" + _PeriodYear),
                            ReqType, Accept, "https://return.gst.gov.in/returns/auth/gstr2/preview/impgsez", CcCookies
                        );
                        if (strResponse == "{\"status_cd\":\"0\",\"stackTrace\":[],\"suppressedExceptions\":[]}")
                        {
                            setError("IMPGSEZ", "No response received for getting IMP-G Sez Clients from GSTIN for Period:" + _PeriodYear, _PeriodYear);
                        }
                        else if (strResponse.IndexOf("No Record found for the provided Inputs") < 0)
                        {
                            // Stored unchanged under FLD "impgsez", and a no-record reply is
                            // skipped.
                            dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, Formno, "impgsez", strResponse });
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logged only; this is the last schedule.
                        Last_Url("Error in Impgsez");
                        Last_Url(ex.Message); Last_Url(ex.StackTrace);
                    }
                    #endregion
                    // Cleared at the end of the direct path so that no stage label is left behind.
                    cSchedule = "";
                }
            }
            catch (Exception ex)
            {
                // The message is lower-cased and compared as a whole, and a match is reported as a
                // missing portal reply instead of the exception text.
                if (ex.Message.ToLower() == "object reference not set to an instance of an object")
                {
                    setError("", "No response received from GSTIN", _PeriodYear);
                }
                else
                {
                    // Any other failure outside the per-schedule blocks is reported with its own
                    // message, using an empty schedule label.
                    setError("", ex.Message, _PeriodYear);
                }
                // The stack trace is appended to the LogFileFolder path, and a failure to write is
                // swallowed so the method still returns.
                try { System.IO.File.AppendAllText(LogFileFolder, ex.StackTrace); } catch { }
            }
            // Every path returns an empty string; results are only in the stored rows and in what
            // setError recorded.
            return "";
        }
        #endregion
    }
}
