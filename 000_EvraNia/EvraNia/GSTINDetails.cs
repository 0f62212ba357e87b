using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace EvraNia
{
    /// <summary>
    /// A taxpayer's registration details by GSTIN, as the GST portal's taxpayer search gives them
    /// (JSON: gstin, lgnm, tradeNam, ctb, dty, rgdt, stj, ctj, ...). The search address is the
    /// setting GstinSearchUrl (appSettings), with {0} standing for the GSTIN.
    /// </summary>
    public partial class GSTINDetails
    {
        /// <summary>
        /// The details JSON of the GSTIN; "error:INVALID" when the GSTIN is not well formed or the
        /// search knows no such taxpayer, "error:" and the message when the search cannot be
        /// reached. Every caller passes fromDbOnly false (ask the search).
        /// </summary>
        public string GetGSTINDetails(string gstin, bool fromDbOnly)
        {
            gstin = (gstin ?? "").Trim().ToUpper();
            if (!Regex.IsMatch(gstin, "^[0-9]{2}[A-Z0-9]{10}[0-9A-Z]{3}$"))
                return "error:INVALID";
            string url = EvraNia.Function.Function.Setting("GstinSearchUrl", "");
            if (url == "")
                return "error:GstinSearchUrl is not set";
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(string.Format(url, Uri.EscapeDataString(gstin)));
                using (WebResponse resp = req.GetResponse())
                using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                {
                    string body = sr.ReadToEnd();
                    if (!body.TrimStart().StartsWith("{") || !body.Contains("\"gstin\"") || body.Contains("\"error"))
                        return "error:INVALID";
                    return body;
                }
            }
            catch (Exception ex)
            {
                return "error:" + ex.Message;
            }
        }
    }
}
