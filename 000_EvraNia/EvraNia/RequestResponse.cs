// New (008 helper): the address of the document-request form the maker's service (CMS) shows to a
// client, as the request and mismatch mails link it (Gst_DocRequest, CompareGstData). The form is
// a host page: its address is the setting RequestFormUrl (default: CmsDomain + "/RequestForm.aspx").
using System;

namespace EvraNia
{
    public class RequestResponse
    {
        /// <summary>
        /// The form address for one request file of a client and year; isMismatch marks the
        /// mismatch-report form (its answers come back as a .responserequest file).
        /// </summary>
        public string GenerateRequestFormUrl(string cmsUserId, int year, string codeNo, string fileName, bool isMismatch = false)
        {
            string form = EvraNia.Function.Function.Setting("RequestFormUrl", CMSSettings.CmsDomain.TrimEnd('/') + "/RequestForm.aspx");
            return form + "?uid=" + Uri.EscapeDataString(cmsUserId ?? "") + "&year=" + year
                + "&code=" + Uri.EscapeDataString(codeNo ?? "") + "&file=" + Uri.EscapeDataString(fileName ?? "")
                + (isMismatch ? "&type=mismatch" : "");
        }
    }
}
