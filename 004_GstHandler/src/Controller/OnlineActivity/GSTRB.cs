/*
 * Reads the ActionType value from HandlerCommon.nvc and sends the request to one handler, which
 * calls GstOnlineActivity or GSTBackGround and writes the outcome into HandlerCommon.Resp. Load
 * runs first. When a codeno is posted, Load copies it into HandlerCommon.codeno and the GstCodeNo
 * session slot, so each handler reads the code number from that shared static state. Most handlers
 * build a GSTBackGround from the code number, the posted GSTIN and form number, the financial year
 * and a period. They then put the call's result in Resp.data or pass it to a repository or
 * importer. An unknown ActionType leaves a warning with the text Invalid Request.
 */
using System;
using System.Data;
using System.Linq;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Web;
using GSTExtLib;
using EvraNia;
using GSTREFiling;
using EvraNia.CommFunctions;
using Handler;
using GstHandler.Repository;

namespace GstHandler.Controller.OnlineActivity
{
    /// <summary>
    /// _period, _formNo and Log are not declared in this class, so they come from CtrlComman, and
    /// values written to them here stay on this instance.
    /// </summary>
    public class GSTRB : CtrlComman, ICTRLHandler
    {
        public void Load()
        {
            // A missing or empty codeno keeps whatever HandlerCommon.codeno already holds, so the
            // handlers below work on that earlier value.
            if (!string.IsNullOrEmpty(HandlerCommon.nvc["codeno"]))
            {
                HandlerCommon.codeno = HandlerCommon.nvc["codeno"];
                System.Web.HttpContext.Current.Session["GstCodeNo"] = HandlerCommon.codeno;
            }

            // The match is exact and case-sensitive, so a value such as "captcha" falls through to
            // the default warning.
            switch (HandlerCommon.nvc["ActionType"].ToString())
            {
                case "Captcha":
                    // The captcha result goes into Resp.msg, while most other actions fill
                    // Resp.data.
                    HandlerCommon.Resp.msg =  new GstOnlineActivity().GetCaptchaImgWOTP();
                    break;
                case "Login":
                    login();
                    break;
                case "Logout":
                    new GstOnlineActivity().LogOutGst();
                    break;
                case "PartyInfo":
                    GETPARTYINFO();
                    break;
                case "PartyInfoAmend":
                    GETPARTYINFOAMEND();
                    break;
                case "RETSAVE":
                    RETSAVE();
                    break;
                case "GETGSTR":
                    GETGSTR();
                    break;
                case "PREFERENCE":
                    Preference();
                    break;
                case "RETStatus":
                    RETStatus();
                    break;
                case "GETSummary":
                    GETSummary();
                    break;
                
                case "SaveFilStatus":
                    SaveFilStatus();
                    break;
                case "GETGSTINBYPANCAPTCHA":
                    HandlerCommon.Resp.msg = new GstOnlineActivity().GetGSTINByPanCaptcha();
                    break;
                case "GETGSTINBYPAN":
                    GETGSTINBYPAN();
                    break;
                case "GETGSTINNODETAIL":
                    GETGSTINNODETAIL();
                    break;
                case "turnover":
                    turnover();
                    break;
                case "AadharVeri":
                    AadharVeri();
                    break;
                default:
                    HandlerCommon.Resp.status = enstatus.Warning;
                    HandlerCommon.Resp.msg = "Invalid Request";
                    break;
            }
        }
        /// <summary>
        /// Looks up the stored user name, password and GSTIN for the current code number, then
        /// attempts a login with the captcha, and the OTP if one was typed. The response reports
        /// the GSTIN and whether the login succeeded.
        /// </summary>
        private void login()
        {
            string uid = string.Empty;
            string pwd = string.Empty;
            string GSTIN = string.Empty;
            string captcha = HandlerCommon.nvc["captchacode"]; // To take captcha from user interface         
            // The stored procedure is called with action get_gstnCredential and the code number,
            // and only the first row of the first table is used.
            DataSet ds = (new dataConnSQL(DB.ID, HandlerCommon.Finyear)).FillDataset("usp_gst_onlineActivity", "@action~@codeno", "get_gstnCredential", HandlerCommon.codeno);
            // With no row found, uid, pwd and GSTIN stay empty strings and the login attempt is
            // still made with them.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                uid = Convert.ToString(ds.Tables[0].Rows[0]["Username"]).Trim();
                pwd = Convert.ToString(ds.Tables[0].Rows[0]["Password"]).Trim();
                GSTIN = Convert.ToString(ds.Tables[0].Rows[0]["GSTIN"]).Trim();
            }

            GstOnlineActivity passingObj = new GstOnlineActivity();
            // Convert.ToBoolean accepts "true" or "false" in any case. A missing isGstinCheck
            // gives false, and any other text throws FormatException before the login call.
            bool ifGstinSelect = Convert.ToBoolean(HandlerCommon.nvc["isGstinCheck"]);
            string otpNum = "";
            // The OTP is optional, and without OTPtxt an empty string is passed.
            if (HandlerCommon.nvc["OTPtxt"] != null)
            {
                otpNum = HandlerCommon.nvc["OTPtxt"].ToString();
            }
            bool isLogin = passingObj.LoginGstWithCaptchaIdPassWOTP(uid, pwd, captcha, HandlerCommon.codeno, ifGstinSelect, otpNum);
            // The JSON is built by hand, and isLogin is lower-cased so it reads as a JSON boolean,
            // for example {"GSTIN":"…","isLogin":true}.
            HandlerCommon.Resp.data = "{\"GSTIN\":\"" + GSTIN + "\",\"isLogin\":" + isLogin.ToString().ToLower() + "}";
        }
        /// <summary>
        /// Uploads a previously prepared return file. The datatag value names a session key whose
        /// value is a file path, and that file's text goes to GSTBackGround.Upload, whose result
        /// becomes Resp.data.
        /// </summary>
        private void RETSAVE()
        {
            string retData = "";
            // If the tag, the session entry or the file is missing, retData stays empty and Upload
            // is still called with an empty string.
            if (!string.IsNullOrEmpty(HandlerCommon.nvc["datatag"]))
            {
                string fn = HandlerCommon.nvc["datatag"];
                if (HttpContext.Current.Session[fn] != null)
                {
                    string retpath = HttpContext.Current.Session[fn].ToString();
                    if (File.Exists(retpath))
                    {
                        retData = File.ReadAllText(retpath);
                    }
                }
            }
            // period must parse as an integer, so a missing or non-numeric value throws here
            // before any upload.
            GSTBackGround g = new GSTBackGround(HandlerCommon.codeno, HandlerCommon.nvc["GSTIN"].ToString(),
                 HandlerCommon.nvc["formno"].ToString(), HandlerCommon.Finyear, Convert.ToInt32(HandlerCommon.nvc["period"].ToString()));
            HandlerCommon.Resp.data = g.Upload(retData);
        }
        /// <summary>
        /// Downloads return data for the posted form and period and routes it by form number. Form
        /// 10 updates repBulkPartInfo and is returned in Resp.data, while every other form is
        /// logged and handed to a form-specific importer.
        /// </summary>
        public void GETGSTR()
        {
            // Here an empty period becomes 0, whereas RETSAVE and RETStatus throw on it.
            _period = string.IsNullOrEmpty(HandlerCommon.nvc["period"]) ? 0 : Convert.ToInt32(HandlerCommon.nvc["period"].ToString());
            _formNo = HandlerCommon.nvc["formno"].ToString();
            GSTBackGround g = new GSTBackGround(HandlerCommon.codeno, HandlerCommon.nvc["GSTIN"].ToString(),
                 _formNo, HandlerCommon.Finyear, _period);
            if (HandlerCommon.nvc["formno"].ToString() == "10")
            {
                JObject job = g.GETGSTR10();
                // The due_dt and cal_odr_dt values read from the downloaded object are passed to
                // repBulkPartInfo.UpdateCancelParty before the object is serialised with nulls
                // dropped.
                repBulkPartInfo.UpdateCancelParty(HandlerCommon.JOVal(job, "due_dt", true), HandlerCommon.JOVal(job, "cal_odr_dt", true));
                HandlerCommon.Resp.data = HandlerCommon.SerializeObject(job, Newtonsoft.Json.NullValueHandling.Ignore);
            }
            else
            {
                // Pagename is added to the shared HandlerCommon.nvc collection, where later steps
                // of this request can read it. Forms other than 7, 8 and 2X add none.
                if (_formNo == "7")
                {
                    HandlerCommon.nvc.Add("Pagename", "TDS");
                }
                else if (_formNo == "8")
                {
                    HandlerCommon.nvc.Add("Pagename", "TCS");
                }
                else if (_formNo == "2X")
                {
                    HandlerCommon.nvc.Add("Pagename", "TDSTCS");
                }

                string errorStatus = "";
                // errorStatus is filled by the download call, but only the CMP08 branch passes it
                // on.
                string GSTData = g.GETGSTR_Monthly(ref errorStatus);
                // The raw downloaded text is logged under the code number, after a header line
                // naming the form.
                Log(HandlerCommon.codeno, "formno= " + _formNo + " data get from gstn site written below ");
                Log(HandlerCommon.codeno, GSTData);
                // Each form family has its own importer. Forms 6 and 6A import from the posted
                // Callproess value instead of GSTData, and every other form, including 7, 8 and
                // 2X, goes to the GSTR7 compare importer.
                if (_formNo == "CMP08")
                {
                    new GstHandler.Controller.GSTR4.GST_CMP08().saveGSTINData(GSTData, errorStatus);

                }
                else if (_formNo == "4X")
                {
                    GSTRJson.GSTR9 gstJson = new GSTRJson.GSTR9(DB.ID, HandlerCommon.Finyear, HandlerCommon.codeno);
                    gstJson.readGSTR4X(GSTData);
                }
                else if (_formNo == "6A" || _formNo == "6")
                {
                    Controller.GSTR6.compare comp = new GstHandler.Controller.GSTR6.compare();
                    comp.importJson(HandlerCommon.nvc["Callproess"].ToString());
                }
                else
                {
                    Controller.GSTR7.compare comp = new GstHandler.Controller.GSTR7.compare();
                    comp.importJson(GSTData, HandlerCommon.Finyear, _period, "withOTP", HandlerCommon.nvc["Callproess"].ToString());
                }
            }
        }
        /// <summary>
        /// With Act "get", the GETOptQtrRet result is serialised with nulls dropped into Resp.data,
        /// and with Act "set", SETOptQtrRet is called. Any other Act does nothing and leaves the
        /// response unchanged.
        /// </summary>
        public void Preference()
        {
            GSTBackGround g = new GSTBackGround(HandlerCommon.codeno, HandlerCommon.nvc["GSTIN"].ToString());
            if (HandlerCommon.nvc["Act"] == "get")
                HandlerCommon.Resp.data = HandlerCommon.SerializeObject(g.GETOptQtrRet(), Newtonsoft.Json.NullValueHandling.Ignore);
            else if (HandlerCommon.nvc["Act"] == "set")
                g.SETOptQtrRet();
        }
        private void GETSummary()
        {
        }
        /// <summary>
        /// Returns GSTBackGround.GetStatus for the rfid and StatusType values as Resp.data. GSTIN,
        /// formno, period, rfid and StatusType must all be posted, since each is read with
        /// ToString.
        /// </summary>
        private void RETStatus()
        {
            GSTBackGround g = new GSTBackGround(HandlerCommon.codeno, HandlerCommon.nvc["GSTIN"].ToString(),
                HandlerCommon.nvc["formno"].ToString(), HandlerCommon.Finyear, Convert.ToInt32(HandlerCommon.nvc["period"].ToString()));
            string returnType = HandlerCommon.nvc["rfid"].ToString();
            string status = g.GetStatus(returnType, HandlerCommon.nvc["StatusType"].ToString());
            string formno = g.dic["retprd"].ToString();
            string formNm = g.dic["formname"].ToUpper();
            HandlerCommon.Resp.data = status;
        }
        /// <summary>
        /// Builds GSTBackGround with period fixed at 3, whatever period was posted, and calls
        /// GetYearStatue. The success text is set only if that call returns without an exception.
        /// </summary>
        private void SaveFilStatus()
        {
            GSTBackGround g = new GSTBackGround(HandlerCommon.codeno, HandlerCommon.nvc["GSTIN"].ToString(),
                                 HandlerCommon.nvc["formno"].ToString(), HandlerCommon.Finyear, 3);
            g.GetYearStatue();
            HandlerCommon.Resp.msg = "Process Complete Successfuly.";
        }
        /// <summary>
        /// The panno and captcha values are passed as posted, and GetGSTINByPan's result becomes
        /// Resp.data.
        /// </summary>
        private void GETGSTINBYPAN()
        {
            HandlerCommon.Resp.data = new GSTREFiling.GstOnlineActivity().GetGSTINByPan(HandlerCommon.nvc["panno"], HandlerCommon.nvc["captcha"]);
        }
        /// <summary>
        /// Fetches details for CheckGSTIN, returns them as JSON in Resp.data and records them
        /// through GSTINDetails. A null result or one without sts throws, and on any exception the
        /// GSTIN is recorded as invalid before the exception is rethrown to the caller.
        /// </summary>
        private void GETGSTINNODETAIL()
        {
            try
            {
                GSTBackGround g = new GSTBackGround(HandlerCommon.codeno, HandlerCommon.nvc["GSTIN"].ToString(), "7", HandlerCommon.Finyear, 0); // 7 is passed as Dummy
                JObject gINdetails = g.GSTINDetail(HandlerCommon.nvc["CheckGSTIN"]);

                EvraNia.GSTINDetails gid = new GSTINDetails();
                // The serialised text is reused below as the input for deserialising into
                // gstindetail, so Resp.data also serves as the conversion buffer.
                HandlerCommon.Resp.data = Newtonsoft.Json.JsonConvert.SerializeObject(gINdetails);
                if (gINdetails != null)
                {
                    // The sts field must be present and non-empty, as judged by
                    // HandlerCommon.IsNullOrEmpty, for the details to be stored.
                    if (!HandlerCommon.IsNullOrEmpty(gINdetails["sts"]))
                    {
                        GSTINDetails.gstindetail gDtl = JsonConvert.DeserializeObject<GSTINDetails.gstindetail>(HandlerCommon.Resp.data);
                        gid.AddGstinDetails(gDtl);
                    }
                    else
                    {
                        throw new Exception("Invalid");
                    }
                }
                else
                {
                    throw new Exception("From GSTN Site data is not get properly.Kindly contanct to gstn.");
                }
            }
            catch (Exception ex)
            {
                new GSTINDetails().AddInvalidGstinDetails(HandlerCommon.nvc["CheckGSTIN"].ToString());
                throw ex;
            }
        }
        /// <summary>
        /// Reads registration data for the posted GSTIN into PInfo. When the status text comes back
        /// as exactly "Cancelled on application of Taxpayer", it also fetches form 10 data and
        /// saves its cal_odr_dt, cal_dt and due_dt as the FR part of the permanent info. The form
        /// number, year and period given to GSTBackGround are fixed at 10, 2017 and 5, not taken
        /// from the request.
        /// </summary>
        private void GETPARTYINFO()
        {
            GSTBackGround g = new GSTBackGround(HandlerCommon.codeno, HandlerCommon.nvc["GSTIN"].ToString(), "10", 2017, 5);
            PInfo pi = new PInfo();
            string statusTxt = "";
            pi.ReadBackGRound(g.GETRegistation(), ref statusTxt);
            // The comparison is exact and case-sensitive, so any other wording skips the save.
            if (statusTxt == "Cancelled on application of Taxpayer")
            {
                // Only FR is filled on the new RootPermanentInfo before repPartInfo saves it.
                RootPermanentInfo r = new RootPermanentInfo();
                JObject job = g.GETGSTR10();
                r.FR = new FinalReturn();
                r.FR.cal_odr_dt = HandlerCommon.JOVal(job, "cal_odr_dt", true);
                r.FR.cal_dt = HandlerCommon.JOVal(job, "cal_dt", true);
                r.FR.due_dt = HandlerCommon.JOVal(job, "due_dt", true);
                repPartInfo.SavePermanentInfo(r);
            }
        }
        /// <summary>
        /// Works the same as GETPARTYINFO, except the registration data comes from
        /// GETRegistationAmend.
        /// </summary>
        private void GETPARTYINFOAMEND()
        {
            GSTBackGround g = new GSTBackGround(HandlerCommon.codeno, HandlerCommon.nvc["GSTIN"].ToString(), "10", 2017, 5);
            PInfo pi = new PInfo();
            string statusTxt = "";
            pi.ReadBackGRound(g.GETRegistationAmend(), ref statusTxt);
            if (statusTxt == "Cancelled on application of Taxpayer")
            {
                RootPermanentInfo r = new RootPermanentInfo();
                JObject job = g.GETGSTR10();
                r.FR = new FinalReturn();
                r.FR.cal_odr_dt = HandlerCommon.JOVal(job, "cal_odr_dt", true);
                r.FR.cal_dt = HandlerCommon.JOVal(job, "cal_dt", true);
                r.FR.due_dt = HandlerCommon.JOVal(job, "due_dt", true);
                repPartInfo.SavePermanentInfo(r);
            }
        }
        /// <summary>
        /// GSTIN must be posted because it is read with ToString, while fy is passed on exactly as
        /// read.
        /// </summary>
        private void turnover()
        {
            HandlerCommon.Resp.data = new GSTREFiling.GstOnlineActivity().GetGSTN_Turnover(HandlerCommon.nvc["GSTIN"].ToString(), HandlerCommon.nvc["fy"]);
        }
        /// <summary>
        /// Takes no request values, and GetAadharVeri's result becomes Resp.data.
        /// </summary>
        private void AadharVeri()
        {
            HandlerCommon.Resp.data = new GSTREFiling.GstOnlineActivity().GetAadharVeri();
        }
    }
}
