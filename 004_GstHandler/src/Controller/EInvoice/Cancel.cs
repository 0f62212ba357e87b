/*
 * Handles e-invoice cancellation. ActionType "load" returns the BillforCancel rows, while
 * "CancelInvoice" turns a JSON array from the request body into CDObjects, one per row, and passes
 * the whole list to EInvoice_Cancel in one call. Any other ActionType gets Error and "Invalid
 * Request".
 */
using static GstHandler.Controller.EInvoice.EISchema;
using GstHandler.Repository;
using Handler;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;

namespace GstHandler.Controller.EInvoice
{
    public class Cancel : repEInvoice, ICTRLHandler
    {
        public void Load()
        {
            if (HandlerCommon.nvc["ActionType"] == "load")
            {
                DataTable dtb = GetSPDetail("BillforCancel");
                HandlerCommon.Resp.data = HandlerCommon.SerializeObject(dtb);
                return;
            }

            else if (HandlerCommon.nvc["ActionType"] == "CancelInvoice")
            {
                CancelInvoice();
                return;
            }

            HandlerCommon.Resp.status = enstatus.Error;
            HandlerCommon.Resp.msg = "Invalid Request";
        }
        /// <summary>
        /// Every row must carry inum, period, Typ, CnlRem, CnlRsn, Irn and ewbNo columns. A missing
        /// column, or a non-numeric period, throws before anything is sent.
        /// </summary>
        void CancelInvoice()
        {
            string data = "";
            using (StreamReader reader = new StreamReader(HttpContext.Current.Request.InputStream))
            {
                data = reader.ReadToEnd();
            }
            DataTable dtb = JsonConvert.DeserializeObject<DataTable>(data);

            DataRow ds = repPartInfo.GetAddress();

            List<CDObject> Edo = new List<CDObject>();
            foreach (DataRow dr in dtb.Rows)
            {
                CDObject cdo = new CDObject();
                cdo.inum = dr["inum"].ToString();
                cdo.period = Convert.ToInt32(dr["period"].ToString());
                cdo.Typ = dr["Typ"].ToString();
                cdo.supply_type = "out";
                cdo.IsAppEway = false;
                cdo.EICancel = new EICancels();
                cdo.EICancel.CnlRem = dr["CnlRem"].ToString();
                cdo.EICancel.CnlRsn = dr["CnlRsn"].ToString();
                cdo.EICancel.Irn = dr["Irn"].ToString();
                // An e-way bill cancellation is attached only when ewbNo is non-empty, EWS is "EA"
                // and EwCH parses to 24 or less. Because of short-circuiting, EwCH is parsed only
                // when the first two tests pass. With EwCH "30", only the IRN is cancelled.
                if (dr["ewbNo"].ToString() != "" && dr["EWS"].ToString() == "EA" && Convert.ToInt32(dr["EwCH"].ToString()) <= 24)
                {
                    cdo.IsAppEway = true;
                    cdo.EwbCancel = new EwbCancels();
                    cdo.EwbCancel.cancelRmrk = dr["CnlRem"].ToString();
                    // CnlRsn must be numeric on this path, though the IRN cancellation above keeps
                    // it as text.
                    cdo.EwbCancel.cancelRsnCode = Convert.ToInt32(dr["CnlRsn"].ToString());
                    cdo.EwbCancel.ewbNo = Convert.ToInt64(dr["ewbNo"].ToString());
                }
                Edo.Add(cdo);
            }


            List<string> err = EInvoice_Cancel(Edo);

            // Errors go back as data with status Failed, and msg stays unset.
            if (err.Count > 0)
            {
                HandlerCommon.Resp.data = HandlerCommon.SerializeObject(err);
                HandlerCommon.Resp.status = enstatus.Failed;
            }
            else
            {
                HandlerCommon.Resp.msg = "Process Complete";
                HandlerCommon.Resp.status = enstatus.OK;
            }
        }
    }
}
