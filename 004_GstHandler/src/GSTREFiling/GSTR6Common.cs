using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using EvraNia.CommFunctions;
using GstHandler;
using GstHandler.Controller.GSTR6;
using GstHandler.Repository;
using Handler;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GSTREFiling
{
    /// <summary>
    /// The GSTR-6 and GSTR-2B work of the web app's service pages for one client, period and
    /// financial year. The GSTR-6 members hand on to GstHandler's own GSTR-6 repository and
    /// comparison (repGSTR6, compare) and its portal download (GSTBackGround), which read the
    /// client, year, period and request from HandlerCommon/CtrlComman: each member sets them first.
    /// </summary>
    public class GSTR6Common
    {
        /// <summary>How the period's GSTR-2B was read: "M" month by month, "Q" by quarter.</summary>
        public string mode_2b = "M";
        private readonly string codeno;
        private readonly int period;
        private readonly int finyear;

        public GSTR6Common(string codeno, int period, int finyear)
        {
            this.codeno = codeno;
            this.period = period;
            this.finyear = finyear;
        }

        /// <summary>What repGSTR6 and compare read: client, year, period, form and the request (the period at least).</summary>
        private void Use(string formNo, NameValueCollection nvc)
        {
            HandlerCommon.codeno = codeno;
            HandlerCommon.Finyear = finyear;
            HandlerCommon.Period = period;
            CtrlComman._period = period;
            CtrlComman._formNo = formNo;
            HandlerCommon.nvc = nvc ?? new NameValueCollection();
            if (HandlerCommon.nvc["period"] == null)
                HandlerCommon.nvc["period"] = period.ToString();
        }

        /// <summary>The period's inward supplies with their items and relations (repGSTR6 reads inward supplies only).</summary>
        public DataSet GetGstrDataOfDB(string supplyType)
        {
            Use("6", null);
            return new repGSTR6().GenerateData();
        }

        /// <summary>The ISD documents for the JSON ("tblisd").</summary>
        public DataSet GetG6IsdJsonGen()
        {
            Use("6", null);
            DataSet ds = new DataSet();
            ds.Tables.Add(new repGSTR6().GetISD());
            return ds;
        }

        /// <summary>
        /// Reads the portal JSON stored for the form into the comparison tables (compare.importJson);
        /// the answer is an empty JSON object, the page reading the tables afterwards.
        /// </summary>
        public string ReadGstr6JsonAll_Ex(string formNo)
        {
            Use(formNo, null);
            new compare().importJson("Single");
            return "{}";
        }

        /// <summary>Deletes the stored portal JSON of the form and the rows read from it.</summary>
        public void DeleteGSTNDataG6_Ex(string formNo)
        {
            Use(formNo, null);
            repGSTR6 rep = new repGSTR6();
            rep.CM_del_json();
            rep.CM_del_old();
        }

        /// <summary>Applies the action (nvc "Act") to the ISD rows chosen (nvc "_sw", "_get", as 004's mismatch passes them).</summary>
        public void InsUpdISDData(NameValueCollection nvc)
        {
            Use("6", nvc);
            new repGSTR6().CM_UpdateISDData(nvc["_sw"], nvc["_get"]);
        }

        public void UpdNameInISDGet_Ex(string supplyType)
        {
            Use("6", new NameValueCollection { { "supplytype", supplyType } });
            new repGSTR6().CM_UpdateGSTNName();
        }

        /// <summary>The stored portal JSON of the form under the tag (its field in tbl_gst_GSTR1JSON), "{}" when none.</summary>
        public string GetG6SummaryJson_Ex(string formNo, string gstJsonTag)
        {
            Use(formNo, null);
            dataConnSQL dcn = new dataConnSQL(GSTExtLib.DB.ID, finyear);
            DataSet ds = Checked(dcn, dcn.FillDataset("SELECT * FROM tbl_gst_GSTR1JSON WHERE codeno=@codeno AND period=@period AND form=@formNo", CommandType.Text,
                new SqlParameter("@codeno", codeno), new SqlParameter("@period", CtrlComman._periodstr), new SqlParameter("@formNo", formNo)));
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0 || !ds.Tables[0].Columns.Contains(gstJsonTag) || Convert.ToString(ds.Tables[0].Rows[0][gstJsonTag]) == "")
                return "{}";
            return Convert.ToString(ds.Tables[0].Rows[0][gstJsonTag]);
        }

        /// <summary>
        /// Downloads the form from the portal as 004's GSTR-6/6A download does (GSTBackGround, then
        /// compare.importJson with the request's "Callproess"); the answer is the download's.
        /// </summary>
        public string GetG6WOTPData_Ex(string formNo, string gstin, NameValueCollection nvc)
        {
            Use(formNo, nvc);
            string sErr = "";
            string result = new GSTBackGround(codeno, gstin, formNo, finyear, period).GETGSTR_Monthly(ref sErr);
            new compare().importJson(Convert.ToString(nvc["Callproess"]));
            return result;
        }

        /// <summary>
        /// The portal's GSTR-6 summary (the step GETGSTR_6 starts from) for the client chosen in the
        /// web app (Session["GSTIN"]), stored under the tag for GetG6SummaryJson_Ex and answered
        /// (a portal error is answered, not stored).
        /// </summary>
        public string GetG6SummaryWOTP_Ex(string gstJsonTag)
        {
            Use("6", null);
            HttpContext ctx = HttpContext.Current;
            string gstin = ctx == null || ctx.Session == null ? "" : Convert.ToString(ctx.Session["GSTIN"]);
            JObject summary = new GstOnlineActivity().GSTTraversing("Get_File_Data_6_mainsummary", new GSTBackGround(codeno, gstin, "6", finyear, period).dic, true);
            if (summary["error"] == null)
                new repGSTR1JSON().Insert(gstJsonTag, summary.ToString(Formatting.None), period.ToString(), "6");
            return summary.ToString(Formatting.None);
        }

        /// <summary>The period's GSTR-2B ITC summary, ITC available or not (itcavl).</summary>
        public DataSet GetItcSumm2B_Ex(string itcavl)
        {
            return new dataConnSQL(GSTExtLib.DB.ID, finyear).FillDataset("usp_gst_gstr2B", "@codeno~@period~@itcavl~@action", codeno, period, itcavl, "get_2b_itcsumm");
        }

        /// <summary>The GSTR-2B documents behind one line (id_str) of the ITC summary.</summary>
        public DataSet GetDocDet2BB_Ex(string itcavl, string id_str)
        {
            return new dataConnSQL(GSTExtLib.DB.ID, finyear).FillDataset("usp_gst_gstr2B", "@codeno~@period~@itcavl~@id_str~@action", codeno, period, itcavl, id_str, "get_docdet2b");
        }

        /// <summary>The stored GSTR-2B JSON of the period (field gstr2b of form formno) handed to the database to be read.</summary>
        public void ReadGstr2BJson_Ex(string formno, string src)
        {
            Read2BJson("read2bjson", formno, src, false);
        }

        /// <summary>
        /// The same for a GSTR-2B in many files: the fields gstr2b, gstr2b2, gstr2b3 ... each hold one
        /// or more files joined with "~", and each file is handed on by itself.
        /// </summary>
        public void ReadGstr2BJsonBulk_Ex(string formno, string src)
        {
            Read2BJson("read2bjsonbulk", formno, src, true);
        }

        /// <summary>Each JSON goes to usp_gst_gstr2B as the 2A import hands its JSON to usp_gst_GSTR1GSTN, with its source and mode_2b.</summary>
        private void Read2BJson(string action, string formno, string src, bool isBulk)
        {
            dataConnSQL dcn = new dataConnSQL(GSTExtLib.DB.ID, finyear);
            DataSet ds = Checked(dcn, dcn.FillDataset("SELECT * FROM tbl_gst_GSTR1JSON WHERE codeno=@codeno AND period=@period AND form=@form", CommandType.Text,
                new SqlParameter("@codeno", codeno), new SqlParameter("@period", period.ToString()), new SqlParameter("@form", formno)));
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                for (int iFile = 1; dr.Table.Columns.Contains(iFile == 1 ? "gstr2b" : "gstr2b" + iFile); iFile++)
                {
                    string sJson = Convert.ToString(dr[iFile == 1 ? "gstr2b" : "gstr2b" + iFile]);
                    foreach (string sFile in isBulk ? sJson.Split('~') : new[] { sJson })
                        if (sFile.Trim() != "")
                            Checked(dcn, dcn.ExecNonQry("usp_gst_gstr2B", "@action~@codeno~@period~@src~@mode_2b~@gstjson", action, codeno, period, src, mode_2b, sFile));
                    if (!isBulk)
                        break;
                }
            }
        }

        /// <summary>The answer, or the database's error as an exception (dataConnSQL keeps it in LastError).</summary>
        private static T Checked<T>(dataConnSQL dcn, T answer)
        {
            if (!string.IsNullOrEmpty(dcn.LastError))
                throw new Exception(dcn.LastError);
            return answer;
        }
    }
}
