using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using GSTExtLib.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GSTREFiling
{
    /// <summary>
    /// The portal reads that 004's GSTRB and the online-activity service page ask for (search by
    /// PAN, turnover, Aadhaar verification, the cash, credit and liability ledgers, the GSTR-3B
    /// summary, the return periods, DRC-03), in the signed-in portal session
    /// (Session["cContainer"]). Hosts: returns GstPortalUrl, services GstServicesUrl, payment
    /// GstPaymentUrl. Each answer is the portal's text as it comes (an error as the portal's JSON
    /// error): the callers wrap it, or test it for "error".
    /// </summary>
    public partial class GstOnlineActivity
    {
        private const string PaymentHost = "https://payment.gst.gov.in";

        /// <summary>The day GST began: where the cash ledger "till date" starts.</summary>
        private const string GstStartDate = "01/07/2017";

        /// <summary>
        /// The GSTINs registered on a PAN (the portal's search by PAN), in the session whose captcha
        /// GetGSTINByPanCaptcha read, with that captcha as typed.
        /// </summary>
        public string GetGSTINByPan(string pan, string captcha)
        {
            string sServices = Setting("GstServicesUrl", ServicesHost);
            Dictionary<string, string> post = new Dictionary<string, string>();
            post["panNO"] = pan;
            post["captcha"] = captcha;
            return Step(sServices + "/services/api/get/gstndtls", "POST", sServices + "/services/searchtpbypan", JsonConvert.SerializeObject(post));
        }

        /// <summary>The aggregate turnover of a GSTIN for a financial year ("2019-20").</summary>
        public string GetGSTN_Turnover(string gstin, string fy)
        {
            Dictionary<string, string> post = new Dictionary<string, string>();
            post["gstin"] = gstin;
            post["fy"] = fy;
            string sServices = Setting("GstServicesUrl", ServicesHost);
            return Step(sServices + "/services/auth/api/get/turnover", "POST", sServices + "/services/auth/dashboard", JsonConvert.SerializeObject(post));
        }

        /// <summary>The Aadhaar verification status of the signed-in taxpayer.</summary>
        public string GetAadharVeri()
        {
            string sServices = Setting("GstServicesUrl", ServicesHost);
            return Step(sServices + "/services/auth/api/get/aadharveri", "POST", sServices + "/services/auth/dashboard", "");
        }

        /// <summary>The cash ledger between two dates (dd/MM/yyyy).</summary>
        public string GetServicesCashLedger(string fromdate, string todate)
        {
            string sPayment = Setting("GstPaymentUrl", PaymentHost);
            return Step(sPayment + "/payment/auth/api/cashdetls?fdate=" + fromdate + "&tdate=" + todate, "GET", Setting("GstServicesUrl", ServicesHost) + "/services/auth/dashboard", null);
        }

        /// <summary>The cash ledger from the day GST began to today.</summary>
        public string GetCashLedgerTillDateDetails()
        {
            return GetServicesCashLedger(GstStartDate, DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
        }

        /// <summary>The electronic credit ledger between two dates (dd/MM/yyyy).</summary>
        public string GetServicesCreditLedger(string fromdate, string todate)
        {
            return Step(PortalHost + "/returns/auth/api/itcdtls?fdate=" + fromdate + "&tdate=" + todate, "GET", PortalHost + "/returns/auth/dashboard", null);
        }

        /// <summary>The liability ledger (part I) of the period (year: the financial year).</summary>
        public string GetServicesRetLibLedger(string period, int year)
        {
            Process2ReachSchedule(_CodeNo, period, year.ToString(), "3B", "");
            return GetWebResponse(Last_Url(PortalHost + "/returns/auth/api/retdtl?fdate=" + _PeriodYear + "&to_dt=" + _PeriodYear), ReqType, Accept, PortalHost + "/returns/auth/dashboard", CcCookies);
        }

        /// <summary>The cash and credit balances the taxpayer's dashboard shows.</summary>
        public string GetDashBoardLedger()
        {
            string sServices = Setting("GstServicesUrl", ServicesHost);
            return Step(sServices + "/services/auth/api/dashboard/itcashldg", "GET", sServices + "/services/auth/dashboard", null);
        }

        /// <summary>The GSTR-3B of the period as saved or filed (year: the financial year).</summary>
        public string GetGSTR3BData(string period, int year)
        {
            Process2ReachSchedule(_CodeNo, period, year.ToString(), "3B", "");
            return GetWebResponse(Last_Url(PortalHost + "/returns/auth/api/gstr3b/summary?rtn_prd=" + _PeriodYear), ReqType, Accept, PortalHost + "/returns/auth/gstr3b", CcCookies);
        }

        /// <summary>The return periods the portal offers after sign-in (its returns dropdown).</summary>
        public string GstAftloginReqUrl()
        {
            return GSTTraversing("Check_Filed_Period", new Dictionary<string, string>());
        }

        /// <summary>The DRC-03 cases (case type ADJVP) filed between two dates.</summary>
        public string get_gstnDRC03(string fromdate, string todate)
        {
            Dictionary<string, string> post = new Dictionary<string, string>();
            post["caseTypeCd"] = "ADJVP";
            post["startDate"] = fromdate;
            post["endDate"] = todate;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["PostData"] = JsonConvert.SerializeObject(post);
            return OtherForms("DRC03", dic, new string[] { "1" });
        }

        /// <summary>
        /// Downloads the PDF of a DRC-03 (the document docId of application arn): the portal's
        /// encrypted id of the document (reqJson: arn, docIdList), then the document itself, saved
        /// in the party's data folder of the year; answers {"arn", "docId", "file"}. A portal
        /// error is thrown with its text. The case's other particulars are taken as the caller
        /// passes them; the download does not use them.
        /// </summary>
        public string get_gstnDRC03_pdf(string reqJson, string docId, string arn, string caseId, string entityNum, string caseTypeCd, string caseFolderId, string jurisdiction, string year, string codeno)
        {
            string sServices = Setting("GstServicesUrl", ServicesHost);
            string sReferer = sServices + "/services/auth/dashboard";
            string sEnc = Step(sServices + "/services/litserv/auth/api/usr/getEncrypDocIds", "POST", sReferer, reqJson);
            if (sEnc == "" || sEnc.Contains("error"))
                throw new Exception(sEnc == "" ? "No answer from the portal" : sEnc);
            JToken tEnc = JToken.Parse(sEnc);
            JValue eh = new JArray(tEnc["data"] ?? tEnc).Descendants().OfType<JValue>().First(v => v.Type == JTokenType.String);
            byte[] pdf;
            using (HttpWebResponse wResp = GetResponse(Last_Url(sServices + "/services/downloadhb/download/new?docId=" + Uri.EscapeDataString(docId) + "&arn=" + Uri.EscapeDataString(arn) + "&eh=" + Uri.EscapeDataString((string)eh)),
                "GET", "application/pdf, */*", sReferer, CcCookies))
            using (MemoryStream ms = new MemoryStream())
            {
                wResp.GetResponseStream().CopyTo(ms);
                pdf = ms.ToArray();
            }
            if (Encoding.ASCII.GetString(pdf, 0, Math.Min(4, pdf.Length)) != "%PDF")
                throw new Exception(Encoding.UTF8.GetString(pdf));
            string sFile = "DRC03_" + arn + "_" + docId + ".pdf";
            File.WriteAllBytes(Path.Combine(Util.GetPDataDirectory(codeno, year), sFile), pdf);
            return JsonConvert.SerializeObject(new Dictionary<string, string> { { "arn", arn }, { "docId", docId }, { "file", sFile } });
        }

        /// <summary>Logs a direct portal activity of a company (GSTApiRequest.GSTDirectLog).</summary>
        public void LogWriteRSJsir(string codeno, string period, string year, string form, string action, string status, int count)
        {
            new GSTApiRequest().GSTDirectLog(codeno, (period ?? "").PadLeft(2, '0') + year, form, action, status, (long)count);
        }
    }
}
