using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;

namespace GSTREFiling
{
    /// <summary>
    /// Bulk downloads the portal prepares: when a GET answers {"est":..,"token":..} the web app
    /// queues the token (saveref.aspx SAVEREFERENCE with status GSTRGETFILES, refid
    /// "token~GSTIN~GSTUID") and starts GSTRDownloader, which calls CheckAndDownload every ten
    /// seconds. Each check asks the web app for the queued tokens of the year, asks the file
    /// links of each token (FILEDET), saves the files under sRootPath\GSTRFiles and hands the
    /// list back to the web app (SAVERESPONSE). It returns 1 once nothing is left to wait for.
    /// </summary>
    public class DownloadBatchFiles
    {
        public string sRootPath = AppDomain.CurrentDomain.BaseDirectory;

        public int CheckAndDownload(int year, string webUrl)
        {
            string sBase = (webUrl ?? "").Trim().Trim('"').TrimEnd('/', '\\') + "/";
            string sCheckUrl = sBase + "BrineVik/GSTApi/saveref.aspx?RqType=GETREF&viewfor=1&action=GSTRGETFILES&year=" + year;
            string sAnswer = Ask(sCheckUrl, null);
            WriteLog("Check " + sCheckUrl + " : " + sAnswer);

            JArray arrRef;
            try
            {
                arrRef = (JArray)JObject.Parse(sAnswer)["dt"];
            }
            catch (Exception)
            {
                // The web app did not answer with its list (not up yet, or an error page): ask
                // again on the next tick.
                return 0;
            }
            if (arrRef == null)
                return 0;

            int iPending = 0;
            foreach (JObject oRef in arrRef)
            {
                // A request whose response is stored has been downloaded already.
                if (!string.IsNullOrEmpty((string)oRef["response"]))
                    continue;
                string[] sRef = ((string)oRef["refid"] ?? "").Split('~');
                string sPeriod = (string)oRef["returnperiod"] ?? "";
                string sForm = (string)oRef["form"] ?? "";
                string sFileUrl = sBase + "BrineVik/GSTApi/getData.aspx?apiaction=FILEDET&form=" + Uri.EscapeDataString(sForm)
                    + "&ret_period=" + Uri.EscapeDataString(sPeriod) + "&token=" + Uri.EscapeDataString(sRef[0]) + "&fyear=" + year;
                string sFiles = Ask(sFileUrl, null);
                WriteLog("Files " + sRef[0] + " : " + sFiles);

                JObject oFiles = null;
                try { oFiles = JObject.Parse(sFiles); } catch (Exception) { }
                if (oFiles == null || oFiles["urls"] == null)
                {
                    // {"est":..} means the portal is still preparing the files; an error answer is
                    // tried again too.
                    iPending++;
                    continue;
                }

                string sDir = Path.Combine(sRootPath, "GSTRFiles", sRef.Length > 1 ? sRef[1] : "", sPeriod, sForm);
                Directory.CreateDirectory(sDir);
                JArray arrSaved = new JArray();
                int iFile = 0;
                foreach (JObject oUrl in oFiles["urls"])
                {
                    string sUl = (string)oUrl["ul"];
                    string sFileName = Path.Combine(sDir, (++iFile).ToString() + "_" + Path.GetFileName(new Uri(sUl).AbsolutePath));
                    using (WebClient wc = new WebClient())
                        wc.DownloadFile(sUl, sFileName);
                    WriteLog("Saved " + sFileName);
                    arrSaved.Add(sFileName);
                }
                oFiles["files"] = arrSaved;

                NameValueCollection nvPost = new NameValueCollection();
                nvPost.Add("response", oFiles.ToString(Newtonsoft.Json.Formatting.None));
                string sSaveUrl = sBase + "BrineVik/GSTApi/saveref.aspx?RqType=SAVERESPONSE&year=" + year + "&refid=" + Uri.EscapeDataString((string)oRef["refid"] ?? "")
                    + "&errorCd=&error_msg=&status_cd=P";
                WriteLog("Save " + sRef[0] + " : " + Ask(sSaveUrl, nvPost));
            }
            return iPending == 0 ? 1 : 0;
        }

        /// <summary>
        /// The page's answer, or "ReqError:" and the reason when the request failed.
        /// </summary>
        private string Ask(string sUrl, NameValueCollection nvPost)
        {
            try
            {
                using (WebClient wc = new WebClient())
                {
                    if (nvPost == null)
                        return wc.DownloadString(sUrl);
                    return System.Text.Encoding.UTF8.GetString(wc.UploadValues(sUrl, nvPost));
                }
            }
            catch (Exception ex)
            {
                return "ReqError:" + ex.Message;
            }
        }

        private void WriteLog(string sVal)
        {
            File.AppendAllText(Path.Combine(sRootPath, "gstdownloaderlog.txt"), DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " " + sVal + Environment.NewLine);
        }
    }
}
