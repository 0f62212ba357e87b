using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GSTREFiling
{
    /// <summary>
    /// The named portal steps 004's GSTBackGround walks (GSTTraversing, OtherForms,
    /// GSTFileDownLoad): each step name is one portal request built from dic (GSTIN, formname,
    /// retprd, PostData, arn, Statecode, ...), sent in the signed-in portal session
    /// (Session["cContainer"]). Hosts: returns GstPortalUrl, services GstServicesUrl,
    /// registration GstRegUrl. A step whose portal address is given nowhere is answered as the
    /// portal answers an address it does not serve: its error form, status 0.
    /// </summary>
    public partial class GstOnlineActivity
    {
        private const string RegHost = "https://reg.gst.gov.in";

        public string GSTTraversing(string step, Dictionary<string, string> dic)
        {
            string sServices = Setting("GstServicesUrl", ServicesHost);
            string sReg = Setting("GstRegUrl", RegHost);
            switch (step)
            {
                case "dash1":
                    return Step(sServices + "/services/auth/dashboard", "GET", sServices + "/services/login", null);
                case "dash2":
                    return Step(PortalHost + "/returns/auth/dashboard", "GET", PortalHost + "/returns/auth/dashboard", null);
                case "Get_ProfileInfo":
                    return Step(sServices + "/services/auth/profile/detail", "POST", sServices + "/services/auth/submissions", "");
                case "Get_submissions":
                    return Step(sServices + "/services/auth/api/get/submissions", "POST", sServices + "/services/auth/submissions", dic["PostData"]);
                case "Get_submittedapp":
                    return Step(sReg + "/registration/auth/api/get/submittedapp?arn=" + dic["arn"], "GET", sReg + "/registration/auth/newappl/business", null);
                case "Get_District":
                    return Step(sReg + "/master/st/" + dic["Statecode"] + "/district", "GET", null, null);
                case "Get_Ward":
                    return Step(sReg + "/master/jursd/cd/state/" + dic["Statecode"], "GET", null, null);
                case "Check_Filed_Period":
                    return Step(PortalHost + "/returns/auth/api/dropdown", "GET", PortalHost + "/returns/auth/dashboard", null);
                case "Check_Filed_Status":
                    return Step(PortalHost + "/returns/auth/api/rolestatus?rtn_prd=" + dic["retprd"], "GET", PortalHost + "/returns/auth/dashboard", null);
                case "Get_Upload_Summary":
                    return Step(PortalHost + "/returns/auth/api/offline/upload/summary?rtn_prd=" + dic["retprd"] + "&rtn_typ=" + dic["formname"].ToUpper(), "GET", PortalHost + "/returns/auth/dashboard", null);
                case "Get_File_Summary":
                    return Step(PortalHost + "/returns/auth/api/" + dic["formname"].ToLower() + "/summary?rtn_prd=" + dic["retprd"], "GET", PortalHost + "/returns/auth/dashboard", null);
                default:
                    return NotServed(step);
            }
        }

        /// <summary>
        /// The same step, its answer parsed: the portal's "data" object, or for an error answer
        /// an object whose "error" is the portal's message (null for no answer). The callers pass
        /// b true and false on the same steps and read the same shape; it changes nothing here.
        /// </summary>
        public JObject GSTTraversing(string step, Dictionary<string, string> dic, bool b)
        {
            JObject jo = JsonConvert.DeserializeObject(GSTTraversing(step, dic)) as JObject;
            if (jo == null || jo["data"] is JObject)
                return jo == null ? null : (JObject)jo["data"];
            JObject err = jo["error"] as JObject;
            return err == null ? jo : new JObject(new JProperty("error", (string)err["message"]));
        }

        /// <summary>
        /// The other forms' reads. DRC03: the portal's case search (dic["PostData"]: caseTypeCd,
        /// startDate, endDate), answered as the list of cases.
        /// </summary>
        public string OtherForms(string form, Dictionary<string, string> dic, string[] args)
        {
            string sServices = Setting("GstServicesUrl", ServicesHost);
            if (form == "DRC03")
                return Step(sServices + "/services/litserv/auth/api/case/search", "POST", sServices + "/services/auth/dashboard", dic["PostData"]);
            return NotServed((form + " " + string.Join(" ", args)).Trim());
        }

        /// <summary>The report file's stream; no report's portal address is known.</summary>
        public Stream GSTFileDownLoad(string report, Dictionary<string, string> dic)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(NotServed(report)));
        }

        private string Step(string sUrl, string sReqType, string sReferer, string sPostData)
        {
            // the signed-in session's cookies in the web app; elsewhere the object's own
            CcCookies = HttpContext.Current?.Session?["cContainer"] as CookieContainer ?? CcCookies;
            return GetWebResponse(Last_Url(sUrl), sReqType, Accept, sReferer, CcCookies, sPostData, null, null);
        }

        private string NotServed(string step)
        {
            Last_Url("no portal address known: " + step);
            return "{\"status\":0,\"error\":{\"errorCode\":\"404\",\"message\":\"No portal address is known for " + step + "\"}}";
        }
    }
}
