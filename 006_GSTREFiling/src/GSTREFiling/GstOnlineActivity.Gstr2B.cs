using System;
using System.Web;

namespace GSTREFiling
{
    /// <summary>
    /// The portal reads of the GSTR-3B/2B service page: the GSTR-2B statement (its own host, the
    /// setting Gstr2BUrl), the system-computed GSTR-3B and the period's imports (ICEGATE), in the
    /// signed-in portal session. Each answer is the portal's text as it comes (an error as the
    /// portal's JSON error): the callers test it for "error".
    /// </summary>
    public partial class GstOnlineActivity
    {
        private const string Gstr2BHost = "https://gstr2b.gst.gov.in";

        /// <summary>
        /// The GSTR-2B JSON of return period prd/year (the calendar year), monthly (typ "M") or
        /// quarterly ("Q"); fn 0 is the first answer, whose data.fc counts the files, and fn 1..fc
        /// the files themselves.
        /// </summary>
        public string GetGSTR2Bdata(string prd, int year, int fn, string typ)
        {
            string sHost = Setting("Gstr2BUrl", Gstr2BHost);
            string sUrl = sHost + "/gstr2b/auth/api/" + (typ == "Q" ? "gstr2bq" : "gstr2b") + "/getjson?rtnprd=" + prd.PadLeft(2, '0') + year + (fn > 0 ? "&fn=" + fn : "");
            return GetWebResponse(Last_Url(sUrl), "GET", Accept, sHost + "/gstr2b/auth/", SessionCookies());
        }

        /// <summary>One month's GSTR-2B JSON when a quarter is read month by month: the same read.</summary>
        public string GetGSTR2Bdata_New(string prd, int year, int fn, string typ)
        {
            return GetGSTR2Bdata(prd, year, fn, typ);
        }

        /// <summary>The system-computed GSTR-3B of the period (year: the financial year).</summary>
        public string GetGSTR3B_sysdata(string period, int year)
        {
            Process2ReachSchedule(_CodeNo, period, year.ToString(), "3B", "");
            return GetWebResponse(Last_Url(PortalHost + "/returns/auth/api/gstr3b/getr1r3bliab?retPeriod=" + _PeriodYear), ReqType, Accept, PortalHost + "/returns/auth/gstr3b", CcCookies);
        }

        /// <summary>
        /// The imports of goods of the period (ICEGATE data): the impg section GETGSTR2A reads, for
        /// the GSTIN of the web app's chosen client (Session["GSTIN"]). The flag is taken as the
        /// caller passes it; the read does not use it.
        /// </summary>
        public string Get_ICEGATE_data(string period, int finyear, bool isImport)
        {
            Process2ReachSchedule(_CodeNo, period, finyear.ToString(), "2", "");
            HttpContext ctx = HttpContext.Current;
            string sGstin = ctx == null || ctx.Session == null ? "" : Convert.ToString(ctx.Session["GSTIN"]);
            return GetWebResponse(Last_Url(PortalHost + "/returns/auth/api/gstr2a/impg?gstin=" + sGstin + "&rtn_prd=" + _PeriodYear), ReqType, Accept, PortalHost + "/returns/auth/gstr2/preview/impgos", CcCookies);
        }
    }
}
