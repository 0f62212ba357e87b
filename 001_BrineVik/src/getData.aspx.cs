/*
 * Relays one web request, driven by its query string, to the GSTEWBApis wrapper and writes the
 * reply back as the whole response. Credentials come from session values, with PAN and Aadhaar
 * read from tbl_gst_ginfo when the session lacks them. A series of gates then runs: form checks,
 * wait windows based on the last recorded call time, a cache-based throttle, GSTIN validity, and
 * special token, OTP and EVC actions. A loop then sends the query string, minus its control keys,
 * as URL parameters. It may post a body read from files named in the session, and it repeats for
 * re-login or for each posted e-way bill number. The reply is then mapped to fixed answers, stored
 * in a temp file or reshaped as Base64, HMAC or SHA-256. sendResponse calls Response.End, so every
 * call to it is an exit point.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Web;
using System.Web.UI;
using EvraNia;
using System.Web.UI.WebControls;
using System.Text;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using EvraNia.CommFunctions;

public partial class BrineVik_GSTApi_getDataEwb : System.Web.UI.Page
{
    /// <summary>
    /// Minutes a successful call that has apimethod keeps its cache entry (set at the end of
    /// Page_Load), which blocks the same period, action and GSTIN for that long.
    /// </summary>
    private int waitA = 1;
    /// <summary>
    /// Minutes to wait after a last recorded call whose status_cd is IP, and the hold put on a
    /// RETSUM error reply; a call time of 10:00 blocks until 10:05.
    /// </summary>
    private int waitB = 5;
    /// <summary>
    /// Minutes to wait after a last recorded call with any other status; a call time of 10:00
    /// blocks RETSAVE or GETGSTR until 10:03.
    /// </summary>
    private int waitC = 3;
    /// <summary>
    /// Writable copy of the query string. Later steps add or rewrite pan, supplytype,
    /// apiaction_org, apiaction and ewbNo, and the request loop reads these keys back.
    /// </summary>
    private System.Collections.Specialized.NameValueCollection q;
    private string sCodeNo;
    /// <summary>
    /// E-way bill numbers from the posted bills field; stays null unless a batch action was
    /// requested.
    /// </summary>
    private string[] bills;
    /// <summary>
    /// Position in bills of the number being fetched; -1 outside batch actions, and 0 to
    /// bills.Length - 1 during a batch.
    /// </summary>
    private int _index = -1;

    /// <summary>
    /// Built from the session GSTIN, and rebuilt after a successful OTP validation so that later
    /// calls use the new state.
    /// </summary>
    private GSTEWBApis gs;
    /// <summary>
    /// Parsed replies collected over several loop passes in a batch, then saved together once the
    /// last number has been fetched.
    /// </summary>
    private List<JObject> billList = new List<JObject>();

    protected void Page_Load(object sender, EventArgs e)
    { 
        string sGSTIN = "", sUID = "";
        string sPan = "";
        string sPassword = "YOUR_DEFAULT_PASSWORD";
        string sAadhar = "";
        // Replaced later by the first two characters of the GSTIN, so this default only stands
        // until the GSTIN checks have passed.
        string sStateCode = "33";
        string sMobile = "";
        // Counts EWBLOGIN replies that were followed by a successful ValidateGSTLOGIN; the first
        // three each retry the pass, and the fourth ends the loop.
        int loginCount = 0;

        // Each session value overrides its default only when it is non-empty. GSTIN, UID and
        // password are trimmed; mobile, PAN and Aadhaar are not.
        if (Session["GSTIN"] != null && Session["GSTIN"].ToString() != "")
            sGSTIN = Session["GSTIN"].ToString().Trim();

        if (Session["GSTEWBUID"] != null && Session["GSTEWBUID"].ToString() != "")
            sUID = Session["GSTEWBUID"].ToString().Trim();

        if (Session["GSTEWBPWD"] != null && Session["GSTEWBPWD"].ToString() != "")
            sPassword = Session["GSTEWBPWD"].ToString().Trim();

        if (Session["GSTMOB"] != null && Session["GSTMOB"].ToString() != "")
            sMobile = Session["GSTMOB"].ToString();

        if (Session["GSTPAN"] != null && Session["GSTPAN"].ToString() != "")
            sPan = Session["GSTPAN"].ToString();

        if (Session["GSTAADHAAR"] != null && Session["GSTAADHAAR"].ToString() != "")
            sAadhar = Session["GSTAADHAAR"].ToString();

        if (Session["GstCodeNo"] != null)
            sCodeNo = Session["GstCodeNo"].ToString();

        // Copied because Request.QueryString is read-only, and the code below writes keys into q.
        q = new System.Collections.Specialized.NameValueCollection(Request.QueryString);

        // With no PAN in the session, the authorised person's PAN and Aadhaar are read from the
        // database picked by the last four characters of ret_period; 052024 picks 2024. If those
        // characters do not parse, iyear stays 0.
        if (sPan.Trim() == "" && !string.IsNullOrEmpty(q["ret_period"]) && q["ret_period"].Length > 4)
        {
            int iyear = 0;
            int.TryParse(q["ret_period"].Substring(q["ret_period"].Length - 4, 4), out iyear);
            EvraNia.CommFunctions.dataConnSQL cnssql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFT_GST, iyear);
            // Single quotes in the code number are doubled so the value stays inside the SQL
            // string literal; a null code number becomes an empty literal.
            System.Data.DataSet dsg = cnssql.FillDataset("select * from [dbo].[tbl_gst_ginfo] where codeno='" + (sCodeNo ?? "").Replace("'", "''") + "'", System.Data.CommandType.Text);
            if (dsg != null && dsg.Tables.Count > 0 && dsg.Tables[0].Rows.Count > 0)
            {
                System.Data.DataRow dr = dsg.Tables[0].Rows[0];
                sPan = dr["AuthPerPAN"].ToString().Trim();
                sAadhar = dr["AuthPerAadhar"].ToString().Trim();
            }
        }

        gs = new GSTEWBApis(sGSTIN);
        gs.sCodeNo = sCodeNo;

        // A pan value of FILLPAN is a placeholder swapped for the resolved PAN; it stays FILLPAN
        // when no PAN was found.
        if (!string.IsNullOrEmpty(q["pan"]) && q["pan"] == "FILLPAN" && !string.IsNullOrEmpty(sPan))
            q["pan"] = sPan;

        if (q["RqType"] != null && q["RqType"] == "GETWEBTOKEN")
        {
            GSTEWBApis gw = new GSTEWBApis("");
            string token = gw.GstToken;
            // If the caller already holds the current token, it is treated as used, and a fresh
            // login is forced. An empty token forces the same login, and a failed ValidateLOGIN
            // ends the request through sendResponse.
            if (!token.Equals("") && q["GstToken"] != null && q["GstToken"].Equals(token))
                token = "";
            if (token.Equals(""))
            {
                if (gw.ValidateLOGIN())
                    token = gw.GstToken;
                else
                    sendResponse("ReqError:CMS Login Failed");
            }
            // Response.End ends the request here, so a token request never reaches the checks
            // below.
            Response.Clear();
            Response.Write("GSTTOKEN:" + token);
            Response.End();
        }


       

        // For form 2 only the CDN and B2B actions go on; form 3 is refused. A form value of 3b
        // does not equal 3, so it passes.
        if (q["form"] == "2" && q["apiaction"] != "CDN" && q["apiaction"] != "B2B")
        {
            sendResponse("ReqError:GSTR-2 Not available at GSTN");
            return;
        }
        if (q["form"] == "3")
        {
            sendResponse("ReqError:GSTR-3 Not available at GSTN");
            return;
        }

        // Stored procedure call type 503 is given apiaction as the transid. If it returns any row,
        // the downloader is started and the request ends; with no row, processing continues.
        if (q["checkprocess"] != null && q["checkprocess"] == "Y")
        {
            string saction = q["apiaction"];
            string sform = q["form"];
            string sret = q["ret_period"];
            EvraNia.CommFunctions.dataConnSQL cnssql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(q["fyear"]));
            System.Data.DataSet dsg = cnssql.FillDataset("usp_gst_apicall", "@QType~@transid~@returnperiod~@form~@codeno", 503, saction, sret, sform, sCodeNo);
            if (dsg != null && dsg.Tables.Count > 0 && dsg.Tables[0].Rows.Count > 0)
            {
                RunDownloaderExe(gs);
                sendResponse("Downloading is in Process. Please Wait");
            }
        }

        // Throttles save and get-return requests using the last call time from call type 510, in
        // the database for the last four characters of ret_period. A status of IP waits waitB
        // minutes, and any other status waits waitC minutes. A null calltime lets the request
        // through.
        if (q["apiaction"] == "RETSAVE" || (q["retstatusreqtype"] != null && q["retstatusreqtype"] == "GETGSTR"))
        {
            string saction = q["apiaction"];
            string sform = q["form"];
            string sret = q["ret_period"];
            string syear = q["ret_period"].Substring(q["ret_period"].Length - 4);
            EvraNia.CommFunctions.dataConnSQL cnssql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(syear));
            System.Data.DataSet dsg = cnssql.FillDataset("usp_gst_apicall", "@QType~@returnperiod~@form~@codeno", 510, sret, sform, sCodeNo); // 510 get last call time
            if (dsg != null && dsg.Tables.Count > 0 && dsg.Tables[0].Rows.Count > 0)
            {
                if (!DBNull.Value.Equals(dsg.Tables[0].Rows[0]["calltime"]))
                {
                    DateTime dt = Convert.ToDateTime(dsg.Tables[0].Rows[0]["calltime"]);
                    if (dsg.Tables[0].Rows[0]["status_cd"].ToString() == "IP")
                    {
                        DateTime dt2 = dt.AddMinutes(waitB);
                        if (dt2 > DateTime.Now)
                        {
                            sendResponse("ReqError:Last status of Save is IN Process. Please Wait till " + dt2.ToString("hh:mm:ss ttt"));
                        }
                    }
                    else
                    {
                        DateTime dt2 = dt.AddMinutes(waitC);
                        if (dt2 > DateTime.Now)
                        {
                            sendResponse("ReqError:Please Try after " + dt2.ToString("hh:mm:ss ttt"));
                        }
                    }
                }
            }
        }

        //limit api call to server
        string cacheid = "";
        // The key joins the upper-cased period, the action and the GSTIN; period 052024 with
        // action retsum gives 052024RETSUM followed by the GSTIN. The cached value is the release
        // time text stored at the end of Page_Load, and it is echoed in the message.
        if (q["ret_period"] != null && q["apiaction"] != null)
        {
            cacheid = q["ret_period"].ToUpper() + q["apiaction"].ToUpper() + sGSTIN;

            if (Cache.Get(cacheid) != null)
            {
                object o = (Cache.Get(cacheid));
                sendResponse("ReqError:Please Try after " + o.ToString());
            }
        }
        //limit api call to server

        if (sGSTIN == "")
            sendResponse("ReqError:Please enter GSTIN in Client Master.");

        // These checks run in order, and the first failing one ends the request, so later lines
        // can rely on a non-empty GSTIN and UID.
        if (sUID == "")
            sendResponse("ReqError:GSP User ID and Password is Required at Login detail Page.");

        // Lower-cased only after the empty check; every later OTP and login call receives the
        // lower-case form.
        sUID = sUID.ToLower();

        if (EvraNia.CMSSettings.CmsUserId == "" || EvraNia.CMSSettings.CmsPassword == "")
            sendResponse("ReqError:CMS Setup is Required First.");

        // The GSTIN is known to be non-empty here, since an empty one ended the request above.
        sStateCode = sGSTIN.Substring(0, 2);

        // The validity result is kept in the session under the GSTIN itself as the key, so the
        // online check runs at most once per GSTIN per session unless it keeps returning Retry.
        bool trysecond = false;
        bool searchgstin = true;
        if (Session[sGSTIN] != null)
        {
            if (Session[sGSTIN].ToString() == "VALID")
                searchgstin = false;
            else if (Session[sGSTIN].ToString() == "INVALID")
                sendResponse("ReqError:Please enter VALID GSTIN in Client Master.");
        }
        if (searchgstin)
        {
            string tm = "";
            // Trace: a first Retry sets trysecond and loops once more. A second Retry fails the
            // !trysecond test and breaks. VALID is stored and breaks, INVALID is stored and ends
            // the request, and any other text breaks at once.
            for (; ; )
            {
                GSTINDetails gi = new GSTINDetails();
                tm = gi.CheckGSTINDBOnline(sGSTIN);
                if (tm == "VALID")
                {
                    Session[sGSTIN] = "VALID";
                    break;
                }
                else if (tm == "INVALID")
                {
                    Session[sGSTIN] = "INVALID";
                    sendResponse("ReqError:Please enter VALID GSTIN in Client Master.");
                    break;
                }
                else if (tm == "Retry" && !trysecond)
                {
                    trysecond = true;
                    continue;
                }
                break;
            }
            // After two Retry results the request goes on with nothing stored in the session, so
            // the next request checks again. Any other result that is not VALID is sent back as
            // the reply.
            if (tm != "VALID")
            {
                if (tm == "Retry" && trysecond != false)
                    trysecond = true;
                else
                    sendResponse(tm);
            }
        }
        // ValidateLOGIN is called only when gs holds no token; if that login fails, the request
        // ends.
        if (gs.GstToken == "" && !gs.ValidateLOGIN())
        {
            sendResponse("ReqError:CMS Setup details are Not Valid");
        }
        if (q["apiaction"] != null)
        {
            if (q["apiaction"] == "FORCELOGIN")
            {
                gs.ValidateLOGIN();
                gs.RequestOTP(sUID, sStateCode);
                if (gs.ResponseStr.Contains("otp sen"))
                    sendResponse("OTPSENTTIMER");
                else if (gs.ResponseStr.Contains("AUTH4037"))
                    sendResponse("APIACCESSDENIED");
                else
                    sendResponse(gs.ResponseStr);
            }
            else if (q["apiaction"].ToUpper() == "SENDEVCOTP")
            {
                gs.ValidateLOGIN();
                // form_type and pan are upper-cased; pan may already hold the PAN swapped in for
                // FILLPAN.
                gs.RequestEVC(q["form_type"].ToUpper(), q["pan"].ToUpper());
                if (gs.ResponseStr.Contains("otp sen"))
                    sendResponse("OTPSENT");
                else
                    sendResponse(gs.ResponseStr);
            }
            else if (q["apiaction"] == "FORCEOTP")
            {
                // A failed OTP ends the request with INVALIDOTP. On success gs is rebuilt from the
                // GSTIN before the reply.
                if (!gs.ValidateOTP(sUID, sStateCode, q["optVal"]))
                    sendResponse("INVALIDOTP");
                else
                {
                    gs = new GSTEWBApis(sGSTIN);
                    gs.sCodeNo = sCodeNo;
                    sendResponse("Successfully Loged in");
                }
            }
            else if (q["apiaction"] == "getEWBillForTransport_v2" || q["apiaction"] == "getEWBillForTransport_v3" ||
                     q["apiaction"] == "getEWBillGen_on_You_v2" || q["apiaction"] == "getMultipleEWB")
            {
                // Only getEWBillForTransport_v2 sets supplytype to out; the other three batch
                // actions set in.
                q["supplytype"] = (q["apiaction"] == "getEWBillForTransport_v2") ? "out" : "in";
                // getMultipleEWB has no case here, so apiaction_org stays unset, and the saved
                // action name later falls back to GetEwayBill.
                switch (q["apiaction"])
                {
                    case "getEWBillForTransport_v2":
                        q["apiaction_org"] = "GetEwayBillsForTransporter";
                        break;
                    case "getEWBillForTransport_v3":
                        q["apiaction_org"] = "GetEwayBillsForTransporter";
                        break;
                    case "getEWBillGen_on_You_v2":
                        q["apiaction_org"] = "GetEwayBillsofOtherParty";
                        break;
                }
                // All four batch actions become one GetEwayBill call per number, and ewbNo carries
                // the current number into each loop pass.
                q["apiaction"] = "GetEwayBill";
                // Empty entries are dropped, so a bills value of 11,,12, yields the two numbers 11
                // and 12.
                bills = Request.Form["bills"].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                _index = 0;
                q.Add("ewbNo", bills[_index]);
            }
        }

        // An empty query string leaves nothing to relay, so the page returns without writing a
        // reply.
        if (q.Count <= 0)
            return;

        string sResp = "";
        // Normally one pass runs and then reaches the break at its end. A continue repeats the
        // pass with the current q, either for the next bill number or for a retry after login.
        while (q.Count>0)
        {
            // Rebuilt from q on every pass so an updated ewbNo reaches the URL parameters. Control
            // keys that only steer this page are removed, so the remaining keys become the URL
            // parameters sent upstream.
            System.Collections.Specialized.NameValueCollection nvc = new System.Collections.Specialized.NameValueCollection(q);
            nvc.Remove("apimethod");
            nvc.Remove("apiaction");
            nvc.Remove("apidatatag");
            nvc.Remove("apireturndatatag");
            nvc.Remove("apireturntype");
            nvc.Remove("RqType");
            nvc.Remove("optVal");
            nvc.Remove("checkprocess");
            nvc.Remove("fyear");
            nvc.Remove("retstatusreqtype");
            nvc.Remove("otptofile");
            nvc.Remove("_");

            string ret_period = nvc["ret_period"];

            // A five-character period gets a leading zero: 52024 becomes 052024. Months 01 to 03
            // move to the next year: 012024 becomes 012025. A month above 20 has 7 taken off:
            // 252024 becomes 182024. Only the copy in nvc changes; the local ret_period keeps the
            // padded input.
            if (!string.IsNullOrEmpty(ret_period) && ret_period.Length > 4)
            {
                if (ret_period.Length == 5)
                {
                    ret_period = "0" + ret_period;
                    gs.WriteInLog("Changing ret_period " + nvc["ret_period"] + " to " + ret_period);
                }
                string sret_period = ret_period;
                //change the return month to client filing month.
                if (ret_period.StartsWith("01") || ret_period.StartsWith("02") || ret_period.StartsWith("03"))
                    sret_period = ret_period.Substring(0, 2) + (Convert.ToInt32(ret_period.Substring(2)) + 1).ToString();
                if (Convert.ToInt16(ret_period.Substring(0, 2)) > 20)
                    sret_period = (Convert.ToInt16(ret_period.Substring(0, 2)) - 7).ToString() + ret_period.Substring(2);

                nvc["ret_period"] = sret_period;
                //change the return month to client filing month.
            }

            // Form 1 requests get clientversion 1.1 unless the caller supplied one.
            if (nvc["form"] == "1" && nvc.Get("clientversion") == null)
                nvc.Add("clientversion", "1.1");

            // SENDREQUEST relays the call; any other RqType goes to the else branch and returns
            // from there.
            if (q["RqType"] == "SENDREQUEST")
            {
                if (q["optVal"] != null)
                {
                    // An invalid OTP ends the request. Otherwise gs is rebuilt, so Method and
                    // Action are set on the new instance.
                    if (!gs.ValidateOTP(sUID, sStateCode, q["optVal"]))
                        sendResponse("INVALIDOTP");
                    gs = new GSTEWBApis(sGSTIN);
                    gs.sCodeNo = sCodeNo;
                }
                gs.Method = q["apimethod"];
                gs.Action = q["apiaction"];

                if (gs.Method == "POST")
                {
                    if(q["apiaction"]=="RETSUBMIT")
                    {
                        string webdata = "";
                        // The submit body holds only the GSTIN and the converted period from nvc,
                        // not the caller's raw value.
                        webdata = "{ \"gstin\":\"" + sGSTIN + "\" , \"ret_period\": \"" + nvc["ret_period"].Trim() + "\"}";
                        gs.DataToPost = webdata;
                    }
                    // apidatatag names a session key holding a file path; such paths are stored by
                    // the apireturndatatag step near the end of Page_Load in an earlier request. A
                    // missing key or file leaves DataToPost unchanged.
                    if (!string.IsNullOrEmpty(q["apidatatag"]))
                    {
                        string varname = q["apidatatag"];
                        if (Session[varname] != null)
                        {
                            string filepathname = Session[varname].ToString();
                            if (System.IO.File.Exists(filepathname))
                            {
                                string data = System.IO.File.ReadAllText(filepathname);
                                // With sign 5, sid is the PAN for DSC or the Aadhaar for ESIGN.
                                // The path of the signature file sits under the data key plus
                                // SIGN, and its text is put in front of the data with @@@@ between
                                // them.
                                if (q["sign"] == "5")
                                {
                                    if (q["st"].ToUpper() == "DSC")
                                        nvc.Add("sid", sPan);
                                    else if (q["st"].ToUpper() == "ESIGN")
                                        nvc.Add("sid", sAadhar);
                                    string filepathnamesign = Session[varname + "SIGN"].ToString();
                                    if (System.IO.File.Exists(filepathnamesign))
                                    {
                                        string datasign = System.IO.File.ReadAllText(filepathnamesign);
                                        data = datasign + "@@@@" + data;
                                    }
                                }
                                else if (q["sign"] == "1")
                                {
                                    //Use PAN and Aadhar from Address Tab only for filing period
                                    int iyear = 0;
                                    // Uses the padded but unconverted period, so 012024 selects
                                    // the 2024 database while nvc already holds 012025.
                                    int.TryParse(ret_period.Substring(2), out iyear);
                                    EvraNia.CommFunctions.dataConnSQL cnssql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFT_GST, iyear);
                                    System.Data.DataSet dsg = cnssql.FillDataset("select * from [dbo].[tbl_gst_ginfo] where codeno='" + (sCodeNo ?? "").Replace("'", "''") + "'", System.Data.CommandType.Text);
                                    if (dsg != null && dsg.Tables.Count > 0 && dsg.Tables[0].Rows.Count > 0)
                                    {
                                        System.Data.DataRow dr = dsg.Tables[0].Rows[0];
                                        sPan = dr["AuthPerPAN"].ToString().Trim();
                                        sAadhar = dr["AuthPerAadhar"].ToString().Trim();
                                    }
                                    //Use PAN and Aadhar from Address Tab only for filing period end

                                    if(sPan.Length==0)
                                        sendResponse("ReqError:Signing Person PAN No not available");

                                    // An empty PAN already ended the request with the message
                                    // above, so this check only catches a non-empty PAN whose
                                    // length is not 10.
                                    if (sPan.Length != 10)
                                        sendResponse("ReqError:Signing Person PAN No is Invalid");

                                    // For DSC, sid is the PAN alone; for EVC it is the PAN, a pipe
                                    // and the upper-cased otptofile value.
                                    if (q["st"].ToUpper() == "DSC")
                                        nvc.Add("sid", sPan);
                                    else if (q["st"].ToUpper() == "EVC")
                                        nvc.Add("sid", sPan + "|" + q["otptofile"].ToUpper());
                                    // The whole posted form body, URL-unescaped, is put in front
                                    // of the file data with the same @@@@ separator.
                                    string b2bdata = Request.Form.ToString();
                                    b2bdata = Uri.UnescapeDataString(b2bdata);
                                    if (!string.IsNullOrEmpty(b2bdata))
                                        data = b2bdata + "@@@@" + data;
                                }
                                gs.DataToPost = data;
                            }
                        }
                    }
                    gs.WriteInLog("Data Posting Saved File: " + q["apiaction"]);

                    // For RETSAVE, a non-empty gstr.json beside the page replaces any body
                    // prepared above.
                    if (q["apiaction"] == "RETSAVE" && System.IO.File.Exists(Server.MapPath("gstr.json")))
                    {
                        gs.WriteInLog("Posting Saved File");
                        string data = System.IO.File.ReadAllText(Server.MapPath("gstr.json"));
                        if (data != "")
                        {
                            gs.WriteInLog("Data Received in Saved File");
                            gs.DataToPost = data;
                        }
                    }
                }
                gs.UrlParemeters = nvc;
                sResp = gs.GetResponse();

                //adding logs here
                gs.WriteInLog("**************************************************************************");
                gs.WriteInLog("apiaction=" + q["apiaction"] + " sResp=" + sResp);
                // bills is non-null only during a batch, so the record position is logged only
                // then.
                if(bills!=null)
                    gs.WriteInLog("total no. of record=" + bills.Length.ToString() + " current rec. no=" + _index.ToString());
                gs.WriteInLog("**************************************************************************");
                //adding logs here

                //eway bill case for response generation
                if (q["apiaction"] == "GetEwayBill" && sResp.Contains(q["ewbNo"]) && sResp.Contains("genMode") && sResp.Contains("ewayBillDate"))
                {
                    //Generating josn 
                    var billJson = JsonConvert.DeserializeObject<JObject>(sResp);
                    billList.Add(billJson);
                    //eway bill received status and validation
                    if ((bills.Length - 1) > _index)
                    {
                        _index++; // increment
                        // Fires at indexes 100, 200 and so on, writing an empty string to the
                        // response.
                        if (_index % 100 == 0)
                        {
                            Response.Write(""); // To append string on response to client.
                        }
                        q["ewbNo"] = bills[_index];
                        gs.WriteInLog("current bill no.=" + bills[_index].ToString());
                        continue; // Do query on next Eway bill records
                    }
                    else
                    {
                        //Saving received created updated cancelled bill in records 
                        if (billList.Count > 0)
                        {
                            Response.Write(""); // To append string on response to client.
                            // The year and month of the first collected bill's ewayBillDate decide
                            // where the whole batch is saved, together with supplytype and the
                            // action name.
                            DateTime currentMonth = Convert.ToDateTime(billList[0].Property("ewayBillDate").Value.ToString());
                            string actionname = q["apiaction"];
                            if (!string.IsNullOrEmpty(q["apiaction_org"]))
                                actionname = q["apiaction_org"];
                            EWInvoice eWInvoices = new EWInvoice(sCodeNo, currentMonth.Year, currentMonth.Month, q["supplytype"], actionname);
                            eWInvoices.InsertResponseBill(billList);
                            sendResponse("{ \"status\": \"success\" }"); // Response at the end of records
                        }
                    }
                }
                //eway bill case for response generation
                // When response is LOGINCMS
                if (sResp.Equals("LOGINCMS"))
                {
                    if (gs.ValidateLOGIN())
                        continue;
                    else
                        sendResponse("ReqError:CMS Login Failed");
                }
                else
                // When response is EWBLOGIN
                if (sResp.Equals("EWBLOGIN"))
                {
                    // Each successful ValidateGSTLOGIN retries the pass until loginCount passes 3.
                    // The fourth then ends the request with a success status, so the break after
                    // it is not reached.
                    if (gs.ValidateGSTLOGIN(sUID, sPassword))
                    {
                        loginCount++;
                        if (loginCount <= 3)
                            continue;
                        else
                        {
                            // Send response with success status
                            sendResponse("{ \"status\": \"success\" }");
                            break;
                        }
                    }
                    else
                        sendResponse("ReqError:GSP Login Failed");
                }
            }
            else
            {
                if (q["RqType"] == "ASKTOKEN")
                {
                    if (sUID == "" || sStateCode == "")
                        sendResponse("ReqError:GST User ID not available.");
                    // On a successful OTP request, the CMS user id, the GSTIN and the mobile are
                    // joined with $ and Base64-encoded into a URL kept in the session, and
                    // OTPSENTTIMER is returned.
                    if (gs.RequestOTP(sUID, sStateCode))
                    {
                        string sMsg = "OTPSENTTIMER";
                        string otpdata = EvraNia.CMSSettings.CmsUserId.Trim().ToLower() + "$" + sGSTIN + "$" + sMobile;
                        Session["GSTINOTPSETUP"] = "";
                        string otpurl = "https://otp.example/otp?action=get&data=" + Convert.ToBase64String(Encoding.ASCII.GetBytes(otpdata));
                        Session["GSTINOPTCRED"] = otpurl;
                        sendResponse(sMsg);
                        return;
                    }
                    if (gs.ResponseStr.Contains("AUTH4037"))
                    {
                        sendResponse("APIACCESSDENIED");
                        return;
                    }
                    sendResponse(gs.ResponseStr);
                }
                // An RqType other than SENDREQUEST or ASKTOKEN returns without calling
                // sendResponse.
                return;
            }
            break;
        }
        // The stored path is cleared first; it is filled again below only when the reply was not
        // modified by gs.
        if (!string.IsNullOrEmpty(q["apireturndatatag"]))
        {
            string varname = q["apireturndatatag"];
            Session[varname] = "";
        }
        // Counts GEN5002 headers in a row in the session. Counts 1 to 4 pass through, the fifth
        // resets the count and sends REQTOKEN, and any other header resets it to 0.
        if (gs.errCodeHeader.ToUpper().Contains("GEN5002"))
        {
            if (Session["LASTUN"] == null)
                Session["LASTUN"] = 0;
            Session["LASTUN"] = Convert.ToInt32(Session["LASTUN"].ToString()) + 1;
            gs.WriteInLog("LASTUN: " + Session["LASTUN"].ToString());

            if (Convert.ToInt32(Session["LASTUN"].ToString()) > 4)
            {
                Session["LASTUN"] = 0;
                sendResponse("REQTOKEN");
            }
        }
        else
            Session["LASTUN"] = 0;
        if (gs.errCodeHeader.ToUpper().Contains("RET11402") || sResp.ToLower().Contains("api authorization failed"))
        {
            sendResponse("REQTOKENAUTHORIZE");
        }
        // An already-filed message becomes a JSON reply with a reference_id or ack_num of ALREADY-
        // followed by the current tick count.
        if (sResp.ToLower().Contains("you already have submitted/filed for current return period"))
        {
            sendResponse("{\"reference_id\":\"ALREADY-" + DateTime.Now.Ticks + "\"}");
        }
        if (sResp.ToLower().Contains("is already filed"))
        {
            sendResponse("{\"ack_num\":\"ALREADY-" + DateTime.Now.Ticks + "\"}");
        }
        // t ## matches the ## and ### markers after gstr_post and gstr_get. A RETSUM reply whose
        // response was not modified, or whose header is RET13509, also blocks its cache key for
        // waitB minutes. The markers are removed before the text is returned.
        if (sResp.ToLower().Contains("t ##"))
        {
            if (q["apiaction"] != null)
                if ((q["apiaction"] == "RETSUM" && !gs.responseModified) || (q["apiaction"] == "RETSUM" && gs.errCodeHeader == "RET13509"))
                    if (cacheid != "")
                        Cache.Add(cacheid, DateTime.Now.AddMinutes(waitB).ToString("hh:mm:ss ttt"), null, DateTime.Now.AddMinutes(waitB), System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.Normal, null);

            sResp = sResp.Replace("error in gstr_post ###", "");
            sResp = sResp.Replace("error in gstr_post ##", "");
            sResp = sResp.Replace("error in gstr_get ###", "");
            sResp = sResp.Replace("error in gstr_get ##", "");
            sendResponse(sResp);
        }

        //check if download ready, start download if able
        if (sResp.Contains("{\"est\":") && sResp.Contains(",\"token\":\""))
        {
            RunDownloaderExe(gs);
        }
        //check if download ready, start download if able

        //get data from here
        if (!string.IsNullOrEmpty(q["apireturndatatag"]) && !gs.responseModified)
        {
            string varname = q["apireturndatatag"];
            // The reply is written to a new temp file, and its path is stored under the
            // apireturndatatag name for a later apidatatag post. A write failure ends the request
            // with the exception message.
            string t = System.IO.Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllText(t, sResp);
            }
            catch (Exception ex)
            {
                sendResponse("ReqError:Error in Writing File :" + ex.Message);
            }
            Session[varname] = t;
        }
        //get data from here

        if (!string.IsNullOrEmpty(q["apireturntype"]) && !gs.responseModified)
        {
            switch (q["apireturntype"])
            {
                case "JSON":
                    break;
                case "B64":
                    sResp = getB64(sResp);
                    break;
                case "B64HMAC":
                    // The HMAC key is the UTF-8 bytes of the Base64 of PAN, pipe and upper-cased
                    // otptofile; the message is the Base64 of the reply. An empty PAN ends the
                    // request first.
                    string optFile = q["otptofile"].ToUpper();
                    if (sPan.Trim() == "")
                        sendResponse("ReqError:Signing Person PAN not available.");
                    string cred = sPan + "|" + optFile;
                    sResp = gs.GenerateHMAC(getB64(sResp), System.Text.Encoding.UTF8.GetBytes(getB64(cred)));
                    break;
                case "B64HASH":
                    // For form 3b the hash is SHA-256 of two parts joined: the hash of the reply
                    // without tx_pmt, and the hash of tx_pmt, or an empty string when tx_pmt is
                    // {}. Other forms hash the Base64 of the reply.
                    if (q["form"].ToLower() == "3b")
                    {
                        JObject fullObject = JObject.Parse(sResp);
                        string tx_pmt = fullObject["tx_pmt"].ToString(Newtonsoft.Json.Formatting.None);
                        fullObject.Remove("tx_pmt");
                        string shaOfReturn = fullObject.ToString(Newtonsoft.Json.Formatting.None);
                        shaOfReturn = gs.GenerateSHA256String(shaOfReturn);
                        if (tx_pmt == "{}")
                            tx_pmt = "";
                        else
                            tx_pmt = gs.GenerateSHA256String(tx_pmt);
                        string finalString = shaOfReturn + tx_pmt;
                        finalString = gs.GenerateSHA256String(finalString);
                        sResp = finalString;
                    }
                    else
                        sResp = gs.GenerateSHA256String(getB64(sResp));
                    break;
                default:
                    // An unlisted return type replaces the reply with SUCCESS only when it was
                    // stored under apireturndatatag; otherwise the text is returned unchanged.
                    if (!string.IsNullOrEmpty(q["apireturndatatag"]) && !gs.responseModified)
                        sResp = "SUCCESS";
                    break;
            }
        }
        // Every relayed call with a method and an unmodified reply blocks its period, action and
        // GSTIN key for waitA minutes. Cache.Add keeps an existing entry, such as the longer
        // RETSUM hold.
        if (q["apimethod"] != null && !gs.responseModified)
        {
            if (cacheid != "")
            {
                Cache.Add(cacheid, DateTime.Now.AddMinutes(waitA).ToString("hh:mm:ss ttt"), null, DateTime.Now.AddMinutes(waitA), System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.Normal, null);
            }
        }
        sendResponse(sResp);
    }

    #region "Download the GSTR DATA"
    /// <summary>
    /// Starts GSTRDownloader.exe unless a process named gstrdownloader is already running. It
    /// passes the fyear and the site's base URL, and any start failure is logged instead of thrown.
    /// </summary>
    private void RunDownloaderExe(GSTEWBApis gs)
    {
        try
        {
            Process[] pname = Process.GetProcessesByName("gstrdownloader");
            if (pname != null && pname.Length > 0)
                gs.WriteInLog("Process Already Running");
            else
            {
                string serverURL = "http://" + Request.ServerVariables["HTTP_HOST"] + Request.ServerVariables["URL"];
                serverURL = serverURL.ToLower().Replace("brinevik/gstapi/getdata.aspx", "");
                string exepth = HttpContext.Current.Server.MapPath("~/GSTRDownloader.exe");
                int fyear;
                // An fyear that does not parse gives an empty /year value.
                string syear = int.TryParse(q["fyear"], out fyear) ? fyear.ToString() : "";
                string sargs = " /year:" + syear + " /weburl:\"" + serverURL.Replace("\"", "%22").TrimEnd('\\') + "\"";
                gs.WriteInLog("ExeArgs:" + sargs);
              
                Process Proc;
                Proc = new Process();
                Proc.StartInfo.FileName = exepth;
                Proc.StartInfo.Arguments = sargs;
                Proc.Start();
                gs.WriteInLog("Download Process Started");
            }
        }
        catch (Exception ex)
        {
            gs.WriteInLog("Process Starting Error :" + ex.Message);
        }
    }
    #endregion

    #region "Utility Functions"
    /// <summary>
    /// Base64 of the UTF-8 bytes; used for return types and for the HMAC key.
    /// </summary>
    private string getB64(string sResp)
    {
        return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(sResp));
    }

    /// <summary>
    /// Any reply mentioning multiple errors is first expanded into descriptions, and a failure
    /// there keeps the original text. Response.End then ends the request, so code after any call to
    /// this method does not run.
    /// </summary>
    private void sendResponse(string sVal)
    {
        if (sVal.ToLower().Contains("multiple errors"))
        {
            try
            {
                sVal = GetMultipleErrors(sVal);
            }
            catch { }
        }
        Response.Clear();
        Response.Write(sVal);
        Response.End();
    }

    /// <summary>
    /// Works only from gs.WebHeader. It refreshes a local copy of the error list when the header's
    /// ErrorListVersion is above the number stored in ELVersion.txt, which counts as 0 when the
    /// file is missing. It then swaps each code in the error header for its description and adds
    /// ErrorText.
    /// </summary>
    private string GetMultipleErrors(string sVal)
    {
        if (gs.WebHeader!=null && !string.IsNullOrEmpty(gs.WebHeader["ErrorListVersion"]))
        {
            int currV = 0;
            int webV = 0;
            int.TryParse(gs.WebHeader["ErrorListVersion"], out webV);
            string sPathErrFile = Server.MapPath("ELVersion.txt");
            if (System.IO.File.Exists(sPathErrFile))
            {
                string sVers = System.IO.File.ReadAllText(sPathErrFile);
                int.TryParse(sVers, out currV);
            }

            // The version file is updated only after EWBErrList.json was extracted, so a bad
            // archive is downloaded again on the next call.
            if (currV < webV)
            {
                System.Net.WebClient wc = new System.Net.WebClient();
                wc.DownloadFile("https://gsp.example/EWBErrList.zip", Server.MapPath("EWBErrList.zip"));
                ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(Server.MapPath("EWBErrList.zip"));
                if (zipFile.TestArchive(true))
                {
                    int entryno = zipFile.FindEntry("EWBErrList.json", true);
                    if (entryno != -1)
                    {
                        using (System.IO.FileStream outStream = System.IO.File.Open(Server.MapPath("EWBErrList.json"), System.IO.FileMode.Create))
                        {
                            ICSharpCode.SharpZipLib.Zip.ZipEntry ze = zipFile.GetEntry("EWBErrList.json");
                            using (System.IO.Stream stream = zipFile.GetInputStream(ze))
                            {
                                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(stream, outStream, new byte[4096]);
                            }
                        }
                        System.IO.File.WriteAllText(sPathErrFile, webV.ToString());
                    }
                }
            }
            string errFile = Server.MapPath("EWBErrList.json");
            if (System.IO.File.Exists(errFile))
            {
                JArray errList = JsonConvert.DeserializeObject<JArray>(System.IO.File.ReadAllText(errFile));
                string metext = gs.WebHeader["error"];
                if(!string.IsNullOrEmpty(metext))
                {
                    sVal = string.Empty;
                    string[] lstExp = metext.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    Dictionary<string, string> notfound = new Dictionary<string, string>();
                    // A code is matched against every entry, so a code listed twice in the file
                    // adds two lines. Repeated codes in the header share one entry in notfound.
                    foreach(string srr in lstExp)
                    {
                        notfound[srr] = string.Empty;
                        for (int fi = 0; fi < errList.Count; fi++)
                        {
                            JObject jb = (JObject)errList[fi];
                            if(jb.Property("errorCode").Value.ToString().Equals(srr))
                            {
                                sVal += jb.Property("errorDesc").Value.ToString() + System.Environment.NewLine;
                                notfound[srr] = jb.Property("errorDesc").Value.ToString();
                            }
                        }
                    }
                    // Trace: with header codes 101 and 102 and only 101 in the list, err becomes
                    // ", 102". Substring(1).Trim() gives 102, which is listed after the
                    // description of 101.
                    string err = string.Empty;
                    foreach(string srr in notfound.Keys)
                    {
                        if (string.IsNullOrEmpty(notfound[srr]))
                            err += ", " + srr;
                    }
                    if (!string.IsNullOrEmpty(err))
                        sVal += (string.IsNullOrEmpty(sVal) ? "" : "\n\n") + "Error description not found for following error code(s):\n\n " + err.Substring(1).Trim();
                }
            }

        }
        // ErrorText is appended whether or not an error list was found, after two line breaks when
        // sVal is not empty.
        if (gs.WebHeader != null && !string.IsNullOrEmpty(gs.WebHeader["ErrorText"]))
            sVal += (string.IsNullOrEmpty(sVal) ? "" : "\n\n") + gs.WebHeader["ErrorText"];
        return sVal;
    }


    #endregion
}
