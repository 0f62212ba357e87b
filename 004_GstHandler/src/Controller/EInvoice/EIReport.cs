/*
 * Dispatches report actions on ActionType to a fresh repEInvoice each time. "Print" returns the
 * BillforPrint rows, "LoadMismatch" returns the import mismatch DataSet, "UpdateMismatch" passes a
 * JSON table from the request body to UpdateMisMatchFlag, and "SetMismatch" calls Setmismatch.
 * Unrecognised actions get Error and "Invalid Request".
 */
using Handler;
using Newtonsoft.Json;
using System.Data;
using System.IO;
using System.Web;

namespace GstHandler.Controller.EInvoice
{
    public class EIReport : EICommon, ICTRLHandler
    {
        public void Load()
        {
            if (HandlerCommon.nvc["ActionType"] == "Print")
            {
                DataTable dtb = new Repository.repEInvoice().GetSPDetail("BillforPrint");
                HandlerCommon.Resp.data = HandlerCommon.SerializeObject(dtb);
                return;
            }

            else if (HandlerCommon.nvc["ActionType"] == "LoadMismatch")
            {
                DataSet ds = new Repository.repEInvoice().GetImportMisMatch();
                HandlerCommon.Resp.data = HandlerCommon.SerializeObject(ds);
                return;
            }
            else if (HandlerCommon.nvc["ActionType"] == "UpdateMismatch")
            {
                string data = string.Empty;
                using (StreamReader reader = new StreamReader(HttpContext.Current.Request.InputStream))
                {
                    data = reader.ReadToEnd();
                }
                JsonSerializerSettings setting = new Newtonsoft.Json.JsonSerializerSettings();
                setting.Formatting = Newtonsoft.Json.Formatting.Indented;
                setting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
                // The body must be a JSON array of objects for DeserializeObject<DataTable>;
                // malformed JSON throws here.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(data, setting);
                // An empty array skips the repository call. Neither update path sets any data,
                // status or message on Resp.
                if (dt.Rows.Count > 0)
                {
                    new Repository.repEInvoice().UpdateMisMatchFlag(dt);
                }
                return;
            }
            else if (HandlerCommon.nvc["ActionType"] == "SetMismatch")
            {
                new Repository.repEInvoice().Setmismatch();
                return;
            }
            // Reached only when no branch matched, since each handled action returns early.
            HandlerCommon.Resp.status = enstatus.Error;
            HandlerCommon.Resp.msg = "Invalid Request";

        }
    }
}
