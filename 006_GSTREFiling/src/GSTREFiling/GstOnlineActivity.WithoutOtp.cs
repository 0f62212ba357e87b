using System;
using System.IO;
using System.Net;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EvraNia.CommFunctions;

namespace GSTREFiling
{
    /// <summary>
    /// The downloads "without OTP" of the web app's ajxOnline page, read from the portal in the
    /// signed-in portal session as GETGSTR2A reads GSTR-2A: GSTR-1 (its sections and its summary),
    /// GSTR-4, GSTR-4A, ANX-2, and the GSTR-9/9A figures with the GSTR-9 table 8A file. Each
    /// section's JSON is stored through usp_gst_GSTR1GSTN (UPJSON) under the form number given,
    /// in the field the compare page (GSTR1_ajax_gstr1compare) reads it back from; GSTR-9/9A
    /// through GSTRJson.GSTR9.SaveGstr9Json. Errors go to TblError; the section downloads answer "".
    /// </summary>
    public partial class GstOnlineActivity
    {
        // Per section: the portal's section name, the key of its records, the field of the stored
        // row, and "C" where the section is read counterparty by counterparty.
        private static readonly string[][] Gstr1Sections =
        {
            new[] { "B2B", "b2b", "B2B", "C" }, new[] { "B2BA", "b2ba", "B2BA", "C" },
            new[] { "B2CL", "b2cl", "B2CL", "" }, new[] { "B2CLA", "b2cla", "B2CLA", "" },
            new[] { "B2CS", "b2cs", "B2CS", "" }, new[] { "B2CSA", "b2csa", "B2CSA", "" },
            new[] { "CDNR", "cdnr", "CDNR", "C" }, new[] { "CDNRA", "cdnra", "CDNRA", "C" },
            new[] { "CDNUR", "cdnur", "CDNUR", "" }, new[] { "CDNURA", "cdnura", "CDNURA", "" },
            new[] { "EXP", "exp", "EXPR", "" }, new[] { "EXPA", "expa", "EXPRA", "" },
            new[] { "AT", "at", "AT", "" }, new[] { "ATA", "ata", "ATA", "" },
            new[] { "TXP", "txpd", "TXP", "" }, new[] { "TXPA", "txpda", "TXPA", "" },
            new[] { "HSN", "hsn", "HSN", "" }, new[] { "NIL", "nil", "NIL", "" },
            new[] { "DOC", "doc_issue", "DOC_ISSUE", "" }
        };

        // GSTR-4: the sections GST4Apis asks for that the compare page reads back for form 4.
        private static readonly string[][] Gstr4Sections =
        {
            new[] { "TXOS", "txos", "Txos", "" }, new[] { "TXOSA", "txosa", "Txosa", "" },
            new[] { "B2B", "b2b", "B2B", "C" }, new[] { "B2BUR", "b2bur", "B2bur", "" },
            new[] { "IMPS", "imps", "Imps", "" }, new[] { "CDNR", "cdnr", "CDNR", "C" },
            new[] { "CDNUR", "cdnur", "CDNUR", "" }, new[] { "AT", "at", "AT", "" },
            new[] { "TXP", "txpd", "TXP", "" }, new[] { "B2BA", "b2ba", "B2BA", "C" },
            new[] { "CDNRA", "cdnra", "CDNRA", "C" }, new[] { "CDNURA", "cdnura", "CDNURA", "" },
            new[] { "ATA", "ata", "ATA", "" }, new[] { "TXPA", "txpda", "TXPA", "" }
        };

        // GSTR-4A as GETGSTR2A reads 2A: the portal's section, the item read per supplier, the key
        // and field the records are stored under.
        private static readonly string[][] Gstr4ASections =
        {
            new[] { "B2B", "b2b", "b2b", "B2B" }, new[] { "B2BA", "b2ba", "b2ba", "B2BA" },
            new[] { "CDN", "cdn", "cdn", "CDN" }, new[] { "CDNA", "cdna", "cdnra", "CDNA" }
        };

        // ANX-2: the sections GSTRJson.GSTRAnnx2.ReadJsonAnx2 reads back.
        private static readonly string[][] Anx2Sections =
        {
            new[] { "B2B", "b2b", "B2B", "" }, new[] { "DE", "de", "DE", "" },
            new[] { "SEZWP", "sezwp", "SEZWP", "" }, new[] { "SEZWOP", "sezwop", "SEZWOP", "" }
        };

        /// <summary>
        /// Downloads GSTR-1 of one period: from today's offline file of the return if the portal has
        /// one, otherwise section by section (the amendments of small and large consumers, the
        /// documents issued and the e-commerce supplies through their readers in
        /// GstOnlineActivity.PortalReplies.cs).
        /// </summary>
        public string GetGstr1WithOutOTP(string sCodeNo, string Period, string AssYear, string Formno, string GSTIN)
        {
            try
            {
                cSchedule = "getting Schedules";
                Process2ReachSchedule(sCodeNo, Period, AssYear, Formno, GSTIN);
                JObject file = OfflineFile("GSTR1");
                if (file != null)
                {
                    foreach (string[] s in Gstr1Sections)
                        if (file[s[1]] != null)
                            StoreSection(sCodeNo, Period, Formno, s[2], new JObject(new JProperty(s[1], file[s[1]])).ToString(Formatting.None));
                    return "";
                }
                foreach (string[] s in Gstr1Sections)
                {
                    cSchedule = s[0];
                    try
                    {
                        string sJson = s[0] == "B2CSA" ? B2CSA() : s[0] == "B2CLA" ? B2CLA() : s[0] == "DOC" ? DOC_ISSUE() : ReadSection("gstr1", s);
                        if (sJson.StartsWith("{\"" + s[1] + "\""))
                            StoreSection(sCodeNo, Period, Formno, s[2], sJson);
                    }
                    catch (Exception ex)
                    {
                        Last_Url("Error in " + s[0]); Last_Url(ex.Message);
                    }
                }
                cSchedule = "supeco";
                string sEcom = clttx(GSTIN);
                if (sEcom != "") StoreSection(sCodeNo, Period, Formno, "clttx", sEcom);
                sEcom = paytx(GSTIN);
                if (sEcom != "") StoreSection(sCodeNo, Period, Formno, "paytx", sEcom);
                cSchedule = "";
            }
            catch (Exception ex)
            {
                setError("", ex.Message, _PeriodYear);
            }
            return "";
        }

        /// <summary>
        /// The portal's GSTR-1 summary of the period (sections, their totals and counterparties),
        /// read into Gstr1RootSum and answered as its data; a portal error goes to TblError.
        /// </summary>
        public string GetGstr1WithOutOTPSUM(string sCodeNo, string Period, string AssYear, string Formno, string GSTIN)
        {
            try
            {
                Process2ReachSchedule(sCodeNo, Period, AssYear, Formno, GSTIN);
                cSchedule = "Summary";
                strResponse = GetWebResponse(Last_Url(PortalHost + "/returns/auth/api/gstr1/summary?rtn_prd=" + _PeriodYear), ReqType, Accept, PortalHost + "/returns/auth/gstr1", CcCookies);
                Gstr1RootSum sum = JsonConvert.DeserializeObject<Gstr1RootSum>(strResponse, _jss);
                if (sum != null && sum.data != null)
                    return JsonConvert.SerializeObject(sum.data);
                setError("Summary", sum != null && sum.error != null ? sum.error.message : "No response received from GSTIN", _PeriodYear);
            }
            catch (Exception ex)
            {
                setError("Summary", ex.Message, _PeriodYear);
            }
            return "";
        }

        /// <summary>GSTR-4 (composition return) of one quarter (Period 21 to 24), section by section.</summary>
        public string GETGSTR4(string sCodeNo, string Period, string AssYear, string Formno, string GSTIN)
        {
            try
            {
                Process2ReachSchedule(sCodeNo, Period, AssYear, Formno, GSTIN);
                QuarterPeriod();
                foreach (string[] s in Gstr4Sections)
                {
                    cSchedule = s[0];
                    try
                    {
                        string sJson = ReadSection("gstr4", s);
                        if (sJson != "")
                            StoreSection(sCodeNo, Period, Formno, s[2], sJson);
                    }
                    catch (Exception ex)
                    {
                        Last_Url("Error in " + s[0]); Last_Url(ex.Message);
                    }
                }
                cSchedule = "";
            }
            catch (Exception ex)
            {
                setError("", ex.Message, _PeriodYear);
            }
            return "";
        }

        /// <summary>
        /// GSTR-4A (the composition taxpayer's inward supplies) of one quarter (Period 21 to 24), as
        /// GETGSTR2A reads 2A: for each section the list of suppliers, then each supplier's records.
        /// </summary>
        public string GETGSTR4A(string sCodeNo, string Period, string AssYear, string Formno, string GSTIN)
        {
            try
            {
                Process2ReachSchedule(sCodeNo, Period, AssYear, Formno, GSTIN);
                QuarterPeriod();
                string sApi = PortalHost + "/returns/auth/api/gstr4a/";
                string sReferer = PortalHost + "/returns/auth/gstr4a";
                foreach (string[] s in Gstr4ASections)
                {
                    cSchedule = s[0];
                    try
                    {
                        JObject list = PortalData(s[0], GetWebResponse(Last_Url(sApi + "ctin?rtn_prd=" + _PeriodYear + "&section_name=" + s[0]), ReqType, Accept, sReferer, CcCookies));
                        CptyRoot4A ctin = list == null ? null : list.ToObject<CptyRoot4A>();
                        if (ctin == null || ctin.cpty == null)
                            continue;
                        JArray recs = new JArray();
                        foreach (Cpty4A c in ctin.cpty)
                            AddRecords(recs, PortalData(s[0], GetWebResponse(Last_Url(sApi + s[1] + "?rtn_prd=" + _PeriodYear + "&ctin=" + c.stin), ReqType, Accept, sReferer, CcCookies)), s[1]);
                        StoreSection(sCodeNo, Period, Formno, s[3], new JObject(new JProperty(s[2], recs)).ToString(Formatting.None));
                    }
                    catch (Exception ex)
                    {
                        Last_Url("Error in " + s[0]); Last_Url(ex.Message);
                    }
                }
                cSchedule = "";
            }
            catch (Exception ex)
            {
                setError("", ex.Message, _PeriodYear);
            }
            return "";
        }

        /// <summary>
        /// ANX-2 of one period, section by section, as GSTRJson.GSTRAnnx2 reads it back. The only
        /// caller passes sAction "" (every section); the download does not use it.
        /// </summary>
        public string getAnnexure2WOTP(string sCodeNo, string AssYear, string Formno, string GSTIN, string sAction, string Period)
        {
            try
            {
                Process2ReachSchedule(sCodeNo, Period, AssYear, Formno, GSTIN);
                foreach (string[] s in Anx2Sections)
                {
                    cSchedule = s[0];
                    string sJson = ReadSection("anx2", s);
                    if (sJson != "")
                        StoreSection(sCodeNo, Period, Formno, s[2], sJson);
                }
                cSchedule = "";
            }
            catch (Exception ex)
            {
                setError("", ex.Message, _PeriodYear);
            }
            return "";
        }

        /// <summary>
        /// GSTR-9 of the year: the figures the portal calculates (9CALRCDS) or those filed
        /// (9RECORDS), stored for GSTRJson.GSTR9.ReadJsonGstr9; or (GSTR98A) the table 8A file,
        /// saved as log\codeno\year\GSTR98A.zip under RootPath, where the compare page opens it.
        /// </summary>
        public void GetGSTR9WOTP(string sCodeNo, string AssYear, string Formno, string GSTIN, string sAction)
        {
            GetAnnualWOTP("gstr9", sCodeNo, AssYear, Formno, GSTIN, sAction);
        }

        /// <summary>GSTR-9A of the year: 9ACALRCDS or 9ARECORDS, as GetGSTR9WOTP.</summary>
        public void GetGSTR9aWOTP(string sCodeNo, string AssYear, string Formno, string GSTIN, string sAction)
        {
            GetAnnualWOTP("gstr9a", sCodeNo, AssYear, Formno, GSTIN, sAction);
        }

        private void GetAnnualWOTP(string sForm, string sCodeNo, string AssYear, string Formno, string GSTIN, string sAction)
        {
            try
            {
                // the annual return's period is March of the year after
                Process2ReachSchedule(sCodeNo, "3", AssYear, Formno, GSTIN);
                cSchedule = sAction;
                if (sAction == "GSTR98A")
                {
                    using (HttpWebResponse wResp = GetResponse(Last_Url(PortalHost + "/returns/auth/api/offline/download/url?rtn_prd=" + _PeriodYear + "&rtn_typ=GSTR98A&file_num=1"), ReqType, Accept, PortalHost + "/returns/auth/gstr/offlinedownload", CcCookies))
                    using (MemoryStream ms = new MemoryStream())
                    {
                        wResp.GetResponseStream().CopyTo(ms);
                        byte[] b = ms.ToArray();
                        if (b.Length < 2 || b[0] != 'P' || b[1] != 'K')
                        {
                            setError(sAction, System.Text.Encoding.UTF8.GetString(b), _PeriodYear);
                            return;
                        }
                        string sDir = Path.Combine(RootPath, "log", sCodeNo, AssYear);
                        Directory.CreateDirectory(sDir);
                        File.WriteAllBytes(Path.Combine(sDir, "GSTR98A.zip"), b);
                    }
                    return;
                }
                string sUrl = PortalHost + "/returns2/auth/api/" + sForm + "/details" + (sAction.EndsWith("CALRCDS") ? "/calc" : "") + "?gstin=" + GSTIN + "&ret_period=" + _PeriodYear;
                JObject data = PortalData(sAction, GetWebResponse(Last_Url(sUrl), ReqType, Accept, PortalHost + "/returns2/auth/" + sForm, CcCookies));
                if (data != null)
                    new GSTRJson.GSTR9(sSoftwares.SOFT_GST, _AssYear2W, sCodeNo).SaveGstr9Json(sAction, data.ToString(Formatting.None));
            }
            catch (Exception ex)
            {
                setError(sAction, ex.Message, _PeriodYear);
            }
        }

        /// <summary>
        /// The return's offline file when the portal has one generated today (as GETGSTR2A takes
        /// it): the JSON of its last entry; else null, and the portal is asked to generate one for
        /// later runs.
        /// </summary>
        private JObject OfflineFile(string sRtnTyp)
        {
            string sPage = PortalHost + "/returns/auth/gstr/offlinedownload";
            string sQuery = "rtn_prd=" + _PeriodYear + "&rtn_typ=" + sRtnTyp;
            Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,image/webp,image/apng,*/*;q=0.8";
            JObject file = null;
            try
            {
                strResponse = GetWebResponse(Last_Url(PortalHost + "/returns/auth/api/offline/download/generate?flag=0&" + sQuery), ReqType, Accept, sPage, CcCookies);
                if (strResponse.IndexOf("{\"status\":1,\"data\":{\"status\":0,\"msg\":\"You have downloaded the file last on") >= 0)
                {
                    string[] dt = JsonConvert.DeserializeObject<FileJson2ProcessGSTR1.FileJson>(strResponse).data.date.Split('/');
                    if (new DateTime(Convert.ToInt32(dt[2]), Convert.ToInt32(dt[1]), Convert.ToInt32(dt[0])) >= DateTime.Today)
                        using (HttpWebResponse wResp = GetResponse(Last_Url(PortalHost + "/returns/auth/api/offline/download/url?" + sQuery + "&file_num=1"), ReqType, Accept, sPage, CcCookies))
                        using (ZipInputStream zip = new ZipInputStream(wResp.GetResponseStream()))
                            while (zip.GetNextEntry() != null)
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    zip.CopyTo(ms);
                                    file = JObject.Parse(System.Text.Encoding.UTF8.GetString(ms.ToArray()));
                                }
                }
            }
            catch (Exception)
            {
                file = null;
            }
            if (file == null)
                GetWebResponse(Last_Url(PortalHost + "/returns/auth/api/offline/download/generate?flag=1&" + sQuery), ReqType, Accept, sPage, CcCookies);
            Accept = "application/json, text/plain, */*";
            return file;
        }

        /// <summary>
        /// One section of the return (s as in Gstr1Sections) as {"key":[records]}, "" when the
        /// portal gives none. A counterparty section is read counterparty by counterparty, those
        /// the section's first answer lists (data.cpty_sum).
        /// </summary>
        private string ReadSection(string sForm, string[] s)
        {
            string sUrl = PortalHost + "/returns/auth/api/" + sForm + "/invoice?rtn_prd=" + _PeriodYear + "&sec_name=" + s[0];
            string sReferer = PortalHost + "/returns/auth/" + sForm;
            JObject data = PortalData(s[0], GetWebResponse(Last_Url(sUrl), ReqType, Accept, sReferer, CcCookies));
            if (data == null)
                return "";
            if (s[3] != "C")
                return data[s[1]] == null ? "" : new JObject(new JProperty(s[1], data[s[1]])).ToString(Formatting.None);
            JArray recs = new JArray();
            foreach (JToken cpty in data["cpty_sum"] ?? new JArray())
                AddRecords(recs, PortalData(s[0], GetWebResponse(Last_Url(sUrl + "&ctin=" + cpty["ctin"]), ReqType, Accept, sReferer, CcCookies)), s[1]);
            return new JObject(new JProperty(s[1], recs)).ToString(Formatting.None);
        }

        private static void AddRecords(JArray recs, JObject data, string sKey)
        {
            if (data != null && data[sKey] is JArray)
                foreach (JToken r in (JArray)data[sKey])
                    recs.Add(r);
        }

        /// <summary>
        /// The "data" of a portal answer; null for an answer without it, whose error is recorded
        /// unless it only says there is nothing for the inputs (as GETGSTR2A passes those by).
        /// </summary>
        private JObject PortalData(string sSchedule, string sAnswer)
        {
            JObject jo = null;
            try { jo = JsonConvert.DeserializeObject(sAnswer) as JObject; } catch (JsonException) { }
            if (jo != null && jo["data"] is JObject)
                return (JObject)jo["data"];
            string sMsg = jo != null && jo["error"] is JObject ? (string)jo["error"]["message"] : "No response received from GSTIN";
            if (sMsg != null && sMsg.IndexOf("No Invoices found") < 0 && sMsg.IndexOf("No Record found") < 0 && sAnswer.IndexOf("RET13509") < 0)
                setError(sSchedule, sMsg, _PeriodYear);
            return null;
        }

        private void StoreSection(string sCodeNo, string Period, string Formno, string sFld, string sJson)
        {
            dcn.ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson", new object[] { "UPJSON", sCodeNo, Period, Formno, sFld, sJson });
            if (!string.IsNullOrEmpty(dcn.LastError)) setError(sFld, dcn.LastError, Period);
            dcn.LastError = "";
        }

        /// <summary>A quarter (Period 21 to 24: April-June to January-March) is read as its last month.</summary>
        private void QuarterPeriod()
        {
            if (_Period2W < 21)
                return;
            int m = (_Period2W - 20) * 3 + 3;
            _PeriodYear = (m > 12 ? m - 12 : m).ToString("00") + (m > 12 ? _AssYear2W + 1 : _AssYear2W);
        }
    }
}
