/*
 * Handles the CMP08 requests. Load passes only the ClearGSTR action to the repository and answers
 * any other action with a failed "Invalid Request". saveGSTINData stores a fetched return in two
 * steps: first the raw result text through usp_gst_GSTRSummery, then the parsed JSON rows as XML
 * through usp_ngst_cmp08, both keyed by the request Period and the shared code number.
 */
using Handler;
using GstHandler.Repository;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using EvraNia.CommFunctions;

namespace GstHandler.Controller.GSTR4
{
    public class GST_CMP08 : CtrlComman, ICTRLHandler
    {
        public void Load()
        {
            if (HandlerCommon.nvc["ActionType"].ToString() == "ClearGSTR")
            {
                ClearGSTR();
                return;
            }
            HandlerCommon.Resp.status = enstatus.Fail;
            HandlerCommon.Resp.msg = "Invalid Request";
        }
        private void ClearGSTR()
        {
            new repCMP08().ClearGSTR();
        }

        public void saveGSTINData(string json,string Mainresult)
        {
            json = json.Replace("\r\n", "");
            // Json.NET's DataSet converter reads each property as a table, so wrapping the
            // incoming array as t gives one table. It is renamed below so the XML root is d and
            // each row element is t.
            json = "{\"t\" : " + json + "}";

            dataConnSQL dat = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(HandlerCommon.Finyear));
            dat.FillDataset("usp_gst_GSTRSummery", "@QType~@period~@form~@CodeNO~@gstjson", new object[] { 2001, HandlerCommon.nvc["Period"].ToString(), "cmp08", HandlerCommon.codeno ,Mainresult});

            DataSet ds1 = (DataSet)JsonConvert.DeserializeObject(json, typeof(System.Data.DataSet));
            ds1.DataSetName = "d"; ds1.Tables[0].TableName = "t";
            string mainxml = ds1.GetXml();
            dat.ExecNonQry("usp_ngst_cmp08", "@QType~@codeno~@Period~@xmldt", new object[] { 22, HandlerCommon.codeno, HandlerCommon.nvc["Period"].ToString(), mainxml });
        }

       
    }
}
