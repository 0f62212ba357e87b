using Newtonsoft.Json;
using System.Collections.Generic;

namespace GSTREFiling
{
    /// <summary>
    /// The portal reads of the services host (the setting GstServicesUrl) that 004's GSTRB and the
    /// online-activity service page ask for, in the signed-in portal session
    /// (Session["cContainer"]). Each answer is the portal's text as it comes (an error as the
    /// portal's JSON error): the callers wrap it, or test it for "error".
    /// </summary>
    public partial class GstOnlineActivity
    {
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
    }
}
