using System;
using System.Net;

namespace EvraNia
{
    /// <summary>
    /// Taxpayer details of a GSTIN from the GST portal's search service (a host outside the
    /// program): the JSON the service returns (lgnm, tradeNam, ctb, ...), or "error:" and the
    /// reason. The service address is the appSetting GSTINSearchURL (the GSTIN is appended);
    /// without it no call is made.
    /// </summary>
    public class GSTINDetails
    {
        public string GetGSTINDetails(string gstin, bool refresh)
        {
            string url = EvraNia.Function.Function.Setting("GSTINSearchURL", "");
            if (url.Trim() == "") return "error:NOSERVICE";
            try
            {
                using (WebClient client = new WebClient())
                    return client.DownloadString(url + Uri.EscapeDataString(gstin ?? ""));
            }
            catch (Exception ex)
            {
                return "error:" + ex.Message;
            }
        }
    }
}
