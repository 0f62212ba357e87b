/*
 * Serves the e-way bill dashboard. Load dispatches on ActionType to a settings update, the API
 * log, or the "load" path. The "load" path stores the optional codeno, fills session values and
 * returns a JSON DataSet built from repEWay and the state list. LoadPartyOut exposes only the API
 * log, and APIlog builds a bill-list string from the request and returns repeway_APIlog's result
 * as JSON.
 */
using GstHandler.Repository;
using Handler;
using Newtonsoft.Json;
using System;
using System.Data;
using System.IO;
using System.Web;

namespace GstHandler.Controller.EWay
{
    public class EwayDashboard : EWCommon, ICTRLHandler, ICTRLPartyOut
    {
        public void Load()
        {
            switch (HandlerCommon.nvc["ActionType"])
            {
                // "load" breaks out of the switch to reach the codeno and load() steps; every
                // other case returns.
                case "load":
                    break;
                case "SetSetting":
                    new repEWay().SetSetting(HandlerCommon.nvc["field"], HandlerCommon.nvc["val"]);
                    return;
                case "APIlog":
                    APIlog();
                    return;
                default:
                    HandlerCommon.Resp.status = enstatus.Error;
                    HandlerCommon.Resp.msg = "Invalid Request";
                    return;
            }
            if (HandlerCommon.nvc["codeno"] != null)
            {
                HandlerCommon.codeno = HandlerCommon.nvc["codeno"].ToString();
                HttpContext.Current.Session["GstCodeNo"] = HandlerCommon.codeno;
            }
            load();

        }
        /// <summary>
        /// Matches "apilog" in any letter case, unlike Load, which requires "APIlog" exactly.
        /// </summary>
        public void LoadPartyOut()
        {
            if (HandlerCommon.nvc["ActionType"].ToString().ToLower() == "apilog")
            {
                APIlog();
                return;
            }
            HandlerCommon.Resp.status = Handler.enstatus.Error;
            HandlerCommon.Resp.msg = "Invalid Request";
        }
        void load()
        {
            HttpContext.Current.Session["GatewayId"] = 21;
            HttpContext.Current.Session["FormType"] = 3;
            repEWay ey = new repEWay();
            // isfrist must be present, and so must prd on a first load; calling ToString on a
            // missing value throws NullReferenceException.
            if (HandlerCommon.nvc["isfrist"].ToString() == "1")    //First load
            {
                ey.FristLoad(Convert.ToInt32(HandlerCommon.nvc["prd"].ToString()));
            }

            DataSet ds = ey.GetInfo();
            DataTable dt = ey.GetSummary();
            DataTable dt1 = repMaster.GetState();

            // Copy yields tables free of any DataSet, since ADO.NET refuses a table already owned
            // by another DataSet. The result is GetInfo's tables followed by the summary and the
            // states.
            ds.Tables.Add(dt.Copy());
            ds.Tables.Add(dt1.Copy());
            // Table 0 must have at least one row. Each credential goes into the session only when
            // it is not DBNull, so a null column leaves any earlier session value in place. The
            // password is URL-encoded first.
            if (!System.DBNull.Value.Equals(ds.Tables[0].Rows[0]["EWApiUser"])) HttpContext.Current.Session["GSTEWBUID"] = ds.Tables[0].Rows[0]["EWApiUser"].ToString();
            if (!System.DBNull.Value.Equals(ds.Tables[0].Rows[0]["EWApiPassword"])) HttpContext.Current.Session["GSTEWBPWD"] = HttpUtility.UrlEncode(ds.Tables[0].Rows[0]["EWApiPassword"].ToString());
            if (!System.DBNull.Value.Equals(ds.Tables[0].Rows[0]["GSTIN"])) HttpContext.Current.Session["GSTIN"] = ds.Tables[0].Rows[0]["GSTIN"].ToString();

            JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            HandlerCommon.Resp.data = JsonConvert.SerializeObject(ds, setting);
        }
        void APIlog()
        {
            string bills = "";
            // For "setv2", the body is URL-decoded, backslashes are doubled, and the text is split
            // on '~'. The first space-separated token of each non-blank segment is appended, so
            // the body "A1 x~B2 y~" gives "bills=0,A1,B2".
            if (HandlerCommon.nvc["QryTyp"].ToString() == "setv2")
            {
                string rstData = string.Empty;
                using (StreamReader reader = new StreamReader(HttpContext.Current.Request.InputStream))
                {
                    rstData = reader.ReadToEnd();
                }
                rstData = HttpUtility.UrlDecode(rstData).Replace(@"\", @"\\");
                bills = "bills=0";
                foreach (string s in rstData.Split('~'))
                {
                    if (s.Trim() != "")
                    {
                        string[] sw = s.Split(' ');
                        if (sw.Length > 0 && sw[0].Trim() != "")
                        {
                            bills = bills + "," + sw[0].Trim();
                        }
                    }

                }
            }
            else if (HandlerCommon.nvc["QryTyp"].ToString() == "Remove")
            {
                // "Remove" takes the Bill parameter and drops its "bills=0," prefix, so
                // "bills=0,A1,B2" becomes "A1,B2". Any other QryTyp passes an empty string.
                bills = HandlerCommon.nvc["Bill"];
                bills = bills.Replace("bills=0,", "");
            }
            JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
            setting.Formatting = Newtonsoft.Json.Formatting.None;
            setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            HandlerCommon.Resp.data = JsonConvert.SerializeObject(new repeway_APIlog().APIlog(bills), setting);
        }



    }
}
