using System;
using System.Configuration;
using System.Net;

namespace EvraNia
{
    /// <summary>
    /// SMS through the consultant's CMS account at the SMS service. The service's address is the
    /// appSetting SMSServiceUrl; with none set nothing leaves this machine and every call answers
    /// as a refusing service would (no credit, not valid, "error: ...").
    /// </summary>
    public class SMSInfo
    {
        /// <summary>The messages the account may still send (0 when the service says nothing).</summary>
        public int GetSMSCredit(string userId, string password, bool isCms)
        {
            int credit;
            return int.TryParse(Ask("credit", userId, password, isCms, "").Trim(), out credit) ? credit : 0;
        }

        public bool IsValidUserIdPassword(string userId, string password, bool isCms)
        {
            return Ask("validate", userId, password, isCms, "").Trim().ToLower() == "valid";
        }

        /// <summary>
        /// The service's answer: "insufficient credit", a text with "error", or its receipt.
        /// </summary>
        public string SendSMS(string userId, string password, bool isCms, string mobileNo, string message, int softId)
        {
            return Ask("send", userId, password, isCms, "&mobile=" + Uri.EscapeDataString(mobileNo ?? "")
                + "&msg=" + Uri.EscapeDataString(message ?? "") + "&softid=" + softId);
        }

        private static string Ask(string action, string userId, string password, bool isCms, string more)
        {
            string url = ConfigurationManager.AppSettings["SMSServiceUrl"];
            if (string.IsNullOrEmpty(url))
                return "error: SMS service address (SMSServiceUrl) not set";
            url += (url.IndexOf('?') < 0 ? "?" : "&") + "action=" + action + "&userid=" + Uri.EscapeDataString(userId ?? "")
                + "&password=" + Uri.EscapeDataString(password ?? "") + "&cms=" + (isCms ? "1" : "0") + more;
            try
            {
                using (WebClient wc = new WebClient())
                    return wc.DownloadString(url);
            }
            catch (Exception ex)
            {
                return "error: " + ex.Message;
            }
        }
    }
}
