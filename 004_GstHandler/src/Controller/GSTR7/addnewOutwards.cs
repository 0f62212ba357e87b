/*
 * Handles one request whose "ActionType" in HandlerCommon.nvc picks one of three actions: return
 * one record as JSON, validate and insert a posted record, or check whether a GSTIN is already
 * used. The constructor reads the financial year, period and page name from the same collection,
 * and the page name then chooses among four record stores and their validation rules. On amendment
 * pages a "newA" load copies an original record into a new amendment row, inserts it and returns
 * the inserted row. All results and warnings are written to HandlerCommon.Resp rather than
 * returned.
 */
using Handler;
using GstHandler.Repository;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;

namespace GstHandler.Controller.GSTR7
{
    public class addnewOutwards : CtrlComman, ICTRLHandler
    {
        /// <summary>
        /// Expected to be "TDS", "TDSA", "TCS" or "TCSA"; any other value makes loaddata return an
        /// empty JSON array and Save do nothing.
        /// </summary>
        protected string pagename;


        /// <summary>
        /// Either a month number or a quarter code from 21 to 24, which BuildFp maps to a month.
        /// </summary>
        protected int Period;
        /// <summary>
        /// Also sets the shared HandlerCommon.Finyear, so later code in this request sees this
        /// fyear. A missing "fyear" or "period" converts to 0, while a missing "pagename" throws on
        /// ToString.
        /// </summary>
        public addnewOutwards()
        {
            HandlerCommon.Finyear = Convert.ToInt32(HandlerCommon.nvc["fyear"]);
            Period = Convert.ToInt32(HandlerCommon.nvc["period"]);
            pagename = HandlerCommon.nvc["pagename"].ToString();
        }

        public void Load()
        {
            // Comparisons are case-sensitive ("load" but "Save"), and any other ActionType leaves
            // Resp untouched.
            if (HandlerCommon.nvc["ActionType"] == "load")
            {
                int autoid = Convert.ToInt32(HandlerCommon.nvc["autoid"]);
                loaddata(autoid);
            }
            else if (HandlerCommon.nvc["ActionType"] == "Save")
            {
                Save();
            }
            else if (HandlerCommon.nvc["ActionType"] == "CheckGSTIN")
            {
                CheckGSTIN();
            }
        }

        /// <summary>
        /// Fills dt from the store chosen by pagename and serializes it into Resp.data. On
        /// amendment pages it may first create the amendment row.
        /// </summary>
        private void loaddata(int autoid)
        {
            DataTable dt = new DataTable();
            if (pagename == "TDS")
            {
                GSTR7_TDS _record = new GSTR7_TDS(Period);
                // Only the TDS lookup takes a year; the TCS stores are looked up by id alone.
                dt = _record.SelectById(autoid, HandlerCommon.Finyear);
            }
            else if (pagename == "TDSA")
            {
                GSTR7_ReviseTDS _recA = new GSTR7_ReviseTDS(Period);
                // With "newA", autoid names the original record, read using "tempyear" rather than
                // Finyear. Otherwise autoid is already the amendment row's id.
                if (HandlerCommon.nvc["type"] == "newA")
                {
                    GSTR7_TDS _recOrg = new GSTR7_TDS(Period);
                    dt = _recOrg.SelectById(autoid, Convert.ToInt32(HandlerCommon.nvc["tempyear"]));
                    CommanGSTR78.baseObject _newA = new CommanGSTR78.baseObject();
                    // An id of 0 marks a new row for Insert.
                    _newA.autoid = 0;

                    // The original must exist, since Rows[0] throws on an empty table.
                    _newA.ctin = dt.Rows[0]["ctin"].ToString();
                    _newA.cname = dt.Rows[0]["cname"].ToString();
                    _newA.cstate = dt.Rows[0]["cstate"].ToString();
                    _newA.dddate = dt.Rows[0]["dddate"].ToString();
                    _newA.ddno = dt.Rows[0]["ddno"].ToString();
                    _newA.amt = Convert.ToDecimal(dt.Rows[0]["amt"].ToString());
                    _newA.rate = Convert.ToDecimal(dt.Rows[0]["rate"].ToString());
                    _newA.iamt = Convert.ToDecimal(dt.Rows[0]["iamt"].ToString());
                    _newA.camt = Convert.ToDecimal(dt.Rows[0]["camt"].ToString());
                    _newA.samt = Convert.ToDecimal(dt.Rows[0]["samt"].ToString());
                    _newA.tax_manually = Convert.ToBoolean(dt.Rows[0]["tax_manually"].ToString());

                    // The o-prefixed fields keep the original's GSTIN, period, fp and amount,
                    // while ctin is also copied so the amendment starts from the same GSTIN.
                    _newA.octin = dt.Rows[0]["ctin"].ToString();
                    _newA.operiod = Convert.ToInt32(dt.Rows[0]["period"].ToString());
                    _newA.ofp = dt.Rows[0]["fp"].ToString();
                    // The amendment's fp is month padded to two digits plus the year, e.g. Period
                    // 4 with Finyear 2019 gives "042019". As in Save, quarter codes are mapped
                    // and the year is bumped for months 1 to 3.
                    _newA.fp = BuildFp();
                    _newA.oamt = Convert.ToDecimal(dt.Rows[0]["amt"].ToString());
                    _newA.inv_src = "M";

                    // The value returned by Insert is taken as the new row's id, so the following
                    // SelectById returns the amendment just created.
                    autoid = Convert.ToInt32(_recA.Insert(_newA));
                }

                dt = _recA.SelectById(autoid);
            }
            else if (pagename == "TCS")
            {
                GSTR8_TCS _rec = new GSTR8_TCS(Period);
                dt = _rec.SelectById(autoid);
            }
            else if (pagename == "TCSA")
            {
                GSTR8_ReviseTCS _rec = new GSTR8_ReviseTCS(Period);
                if (HandlerCommon.nvc["type"] == "newA")
                {
                    GSTR8_TCS _recOrg = new GSTR8_TCS(Period);
                    dt = _recOrg.SelectById(autoid);
                    CommanGSTR78.baseObject _newA = new CommanGSTR78.baseObject();
                    _newA.autoid = 0;

                    _newA.ctin = dt.Rows[0]["ctin"].ToString();
                    _newA.cname = dt.Rows[0]["cname"].ToString();
                    _newA.cstate = dt.Rows[0]["cstate"].ToString();
                    _newA.dddate = dt.Rows[0]["dddate"].ToString();
                    _newA.ddno = dt.Rows[0]["ddno"].ToString();
                    // TCS rows also carry the four supply amounts, which TDS rows do not.
                    _newA.retsupR = Convert.ToDecimal(dt.Rows[0]["retsupR"].ToString());
                    _newA.retsupU = Convert.ToDecimal(dt.Rows[0]["retsupU"].ToString());
                    _newA.supR = Convert.ToDecimal(dt.Rows[0]["supR"].ToString());
                    _newA.supU = Convert.ToDecimal(dt.Rows[0]["supU"].ToString());

                    _newA.amt = Convert.ToDecimal(dt.Rows[0]["amt"].ToString());
                    _newA.rate = Convert.ToDecimal(dt.Rows[0]["rate"].ToString());
                    _newA.iamt = Convert.ToDecimal(dt.Rows[0]["iamt"].ToString());
                    _newA.camt = Convert.ToDecimal(dt.Rows[0]["camt"].ToString());
                    _newA.samt = Convert.ToDecimal(dt.Rows[0]["samt"].ToString());
                    _newA.tax_manually = Convert.ToBoolean(dt.Rows[0]["tax_manually"].ToString());

                    _newA.octin = dt.Rows[0]["ctin"].ToString();
                    _newA.operiod = Convert.ToInt32(dt.Rows[0]["period"].ToString());
                    _newA.ofp = dt.Rows[0]["fp"].ToString();
                    _newA.fp = BuildFp();
                    _newA.oamt = Convert.ToDecimal(dt.Rows[0]["amt"].ToString());
                    _newA.inv_src = "M";

                    autoid = Convert.ToInt32(_rec.Insert(_newA));
                }

                dt = _rec.SelectById(autoid);
            }

            // Compact JSON with null values kept, unlike the indented, null-ignoring settings in
            // Save.
            var settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Include;

            HandlerCommon.Resp.data = JsonConvert.SerializeObject(dt, settings);
        }

        /// <summary>
        /// Quarter codes become the quarter's last month (21 to 6, 22 to 9, 23 to 12, 24 to 3).
        /// Months 1 to 3 use the next calendar year. Period 24 with Finyear 2019 gives "032020",
        /// and Period 10 gives "102019".
        /// </summary>
        private string BuildFp()
        {
            int tmp_period = Period;
            int ttyp = HandlerCommon.Finyear;
            switch (tmp_period)
            {
                case 21: tmp_period = 6; break;
                case 22: tmp_period = 9; break;
                case 23: tmp_period = 12; break;
                case 24: tmp_period = 3; break;
            }
            if (tmp_period <= 3) ttyp++;
            return tmp_period.ToString().PadLeft(2, '0') + ttyp.ToString();
        }

        private void Save()
        {
            // Unanchored, so a longer string containing a 15-character match also passes. Any
            // match means ctin has at least 15 characters.
            Regex reg = new Regex(@"[0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[Zz1-9A-Ja-j]{1}[0-9a-zA-Z]{1}");
            string jsonString = string.Empty;
            // The record to save arrives as a JSON body, not in the form values.
            using (var reader = new StreamReader(HttpContext.Current.Request.InputStream))
            {
                jsonString = reader.ReadToEnd();
            }

            // Used both to read the body and to write the warning list.
            var settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.Indented;
            settings.NullValueHandling = NullValueHandling.Ignore;

            string tmp_fp = BuildFp();
            List<string> _valid = new List<string>();
            var _saveObj = JsonConvert.DeserializeObject<CommanGSTR78.baseObject>(jsonString, settings);
            // Any fp sent by the client is replaced by the one derived from Period and Finyear.
            _saveObj.fp = tmp_fp;

            switch (pagename)
            {
                case "TDS":
                    if (!reg.IsMatch(_saveObj.ctin))
                        _valid.Add("gstin_uid~GSTIN is pattern Invalid...!!!");
                     // Only an amount of exactly zero is rejected; negative amounts pass.
                     if (_saveObj.amt == 0)
                        _valid.Add("invoiceAmt~Amount is mandatory ...!!!");
                    if (_valid.Count == 0)
                    {
                        GSTR7_TDS _rec = new GSTR7_TDS(Period);
                        // The insert runs only when no warning was collected, and its return value
                        // is not used here.
                        _rec.Insert(_saveObj);
                    }
                    break;
                case "TDSA":
                    if (!reg.IsMatch(_saveObj.ctin))
                        _valid.Add("gstin_uid~GSTIN is pattern Invalid...!!!");
                    if (_saveObj.amt == 0)
                        _valid.Add("invoiceAmt~Amount is mandatory ...!!!");
                    if (_valid.Count == 0)
                    {
                        GSTR7_ReviseTDS _rec = new GSTR7_ReviseTDS(Period);
                        _rec.Insert(_saveObj);
                    }
                    break;
                case "TCS":
                    if (!reg.IsMatch(_saveObj.ctin))
                        _valid.Add("gstin_uid~GSTIN is pattern Invalid...!!!");
                    else
                    {
                        // Reached only after the pattern matched, so Substring(0, 2) has enough
                        // characters. The state code must equal the request's "gststate".
                        string tmpgst = _saveObj.ctin.Substring(0, 2);
                        if (HandlerCommon.nvc["gststate"] != tmpgst)
                            _valid.Add("gstin_uid~Same State GSTIN Applicable in TCS Collection ...!!!");
                    }
                    if (_saveObj.amt == 0)
                        _valid.Add("invoiceAmt~Amount is mandatory ...!!!");

                    if (_valid.Count == 0)
                    {
                        GSTR8_TCS _rec = new GSTR8_TCS(Period);
                        _rec.Insert(_saveObj);
                    }
                    break;
                case "TCSA":
                    if (!reg.IsMatch(_saveObj.ctin))
                        _valid.Add("gstin_uid~GSTIN is pattern Invalid...!!!");
                    else
                    {
                        string tmpgst = _saveObj.ctin.Substring(0, 2);
                        if (HandlerCommon.nvc["gststate"] != tmpgst)
                            _valid.Add("gstin_uid~Same State GSTIN Applicable in TCS Collection ...!!!");
                    }
                    if (_saveObj.amt == 0)
                        _valid.Add("invoiceAmt~Amount is mandatory ...!!!");
                    if (_valid.Count == 0)
                    {
                        GSTR8_ReviseTCS _rec = new GSTR8_ReviseTCS(Period);
                        _rec.Insert(_saveObj);
                    }
                    break;
            }
            // A successful save writes nothing to Resp here, leaving status and data as they were.
            if (_valid.Count > 0)
            {
                HandlerCommon.Resp.status = enstatus.Warning;
                HandlerCommon.Resp.data = Newtonsoft.Json.JsonConvert.SerializeObject(_valid, settings);
            }
        }

        /// <summary>
        /// Asks GSTR7_TDS_TDSA whether the GSTIN is already used for this page and original fp. On
        /// true it reports Success with a message, and on false Resp is left unchanged. The same
        /// store is queried for the TCS pages too.
        /// </summary>
        private void CheckGSTIN()
        {
            GSTR7_TDS_TDSA _rec = new GSTR7_TDS_TDSA(Period);
            if (_rec.INVCheckGSTN(pagename, HandlerCommon.nvc["gstin"], HandlerCommon.nvc["ofp"]))
            {
                HandlerCommon.Resp.status = enstatus.Success;
                HandlerCommon.Resp.msg = "GSTIN already Use";
                // On the TDSA page the message refers to the original GSTIN, because the check is
                // made against an original fp.
                if (pagename == "TDSA")
                    HandlerCommon.Resp.msg = "Orignal GSTIN already Use";
            }
        }
    }
}
