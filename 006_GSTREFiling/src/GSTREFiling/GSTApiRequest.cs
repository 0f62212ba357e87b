using System;
using System.IO;
using System.Net;

namespace GSTREFiling
{
    /// <summary>
    /// Single requests to the GST API service at the caller's address (login, OTP, return
    /// tracking), in the gateway's action= form, and the log of portal activity done directly.
    /// </summary>
    public partial class GSTApiRequest
    {
        private string _GSTIN = string.Empty;
        private string webUrl = string.Empty;
        public string ResponseStr = "";

        public GSTApiRequest()
        {
        }

        public GSTApiRequest(string GSTIN, string _webUrl)
        {
            _GSTIN = GSTIN ?? "";
            webUrl = _webUrl ?? "";
        }

        public bool ValidateLOGIN()
        {
            return IsValidated(GetResponse("login", ""));
        }

        public bool ValidateOTP(string GstUid, string stateID, string OTP)
        {
            string sResult = GetResponse("validateotp", "&gstuid=" + Uri.EscapeDataString(GstUid) + "&stateid=" + stateID + "&otp=" + Uri.EscapeDataString(OTP));
            return IsValidated(sResult);
        }

        public string GetTrackReturns(string GSTIN, string Year)
        {
            return GetResponse("gstr_get", "&action2=TRACKRETURNS&form=RET&fy=" + Year);
        }

        public void GSTDirectLog(string GSTIN, string Period, string FormNo, string Action, string Status)
        {
            GSTDirectLog(GSTIN, Period, FormNo, Action, Status, "");
        }

        public void GSTDirectLog(string GSTIN, string Period, string FormNo, string Action, string Status, long Count)
        {
            GSTDirectLog(GSTIN, Period, FormNo, Action, Status, Count.ToString());
        }

        /// <summary>
        /// One line per direct portal activity in logs\GSTDirectLog_ddMMyy.txt beside the program.
        /// </summary>
        public void GSTDirectLog(string GSTIN, string Period, string FormNo, string Action, string Status, string Detail)
        {
            string sDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
            Directory.CreateDirectory(sDir);
            File.AppendAllText(Path.Combine(sDir, "GSTDirectLog_" + DateTime.Now.ToString("ddMMyy") + ".txt"),
                DateTime.Now.ToString("HH:mm:ss") + "~" + GSTIN + "~" + Period + "~" + FormNo + "~" + Action + "~" + Status + "~" + Detail + "\r\n");
        }

        private static bool IsValidated(string sResult)
        {
            return sResult.Trim() == "VALIDATED" || sResult.Contains("status\":\"validated");
        }

        private string GetResponse(string sAction, string sParams)
        {
            string sUrl = webUrl + (webUrl.IndexOf('?') < 0 ? "?" : (webUrl.EndsWith("?") || webUrl.EndsWith("&") ? "" : "&"));
            sUrl += "action=" + sAction + "&gstin=" + Uri.EscapeDataString(_GSTIN) + sParams;
            try
            {
                using (WebClient wc = new WebClient())
                    ResponseStr = wc.DownloadString(sUrl);
            }
            catch (Exception ex)
            {
                ResponseStr = "ReqError:" + ex.Message;
            }
            return ResponseStr;
        }
    }
}
