/*
 * Pulls and pushes GST return and registration data through a GstOnlineActivity session for one
 * taxpayer. Every call reads its parameters from the shared dic dictionary: code number, GSTIN,
 * form, year, period, retprd and PostData. Methods overwrite keys in dic just before each
 * GSTTraversing or OtherForms call, so the order of calls decides what is sent. Most entry points
 * start with the "dash1" (and often "dash2") steps and then check that the period or year is open.
 * Raw JSON answers are reshaped into JObjects or JSON strings for the caller, and filed returns
 * are written through repco_ReturnFilingMaster while fetched section data goes through
 * repGSTR1JSON.
 */
namespace GstHandler
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;
    using GSTREFiling;
    using GstHandler.Repository;
    using Handler;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using Newtonsoft.Json.Linq;
    using COfficeExt;
    using ICSharpCode.SharpZipLib.Zip;
    using NativeExcel;

    /// <summary>
    /// Holds one request context (dic) and one GstOnlineActivity for its lifetime. Methods mutate
    /// dic as they go, so calling several public methods on the same instance carries over keys
    /// such as retprd, Period, PostData and arn from earlier calls.
    /// </summary>
    public class GSTBackGround : CtrlComman
    {
        /// <summary>
        /// Parameter bag passed by reference to every portal call. The dictionary indexer throws
        /// KeyNotFoundException for absent keys, so methods that read formname, fyear, Period or
        /// retprd need the five-argument constructor.
        /// </summary>
        public Dictionary<string, string> dic;
        GstOnlineActivity GSTACT;
        /// <summary>
        /// Written as a side effect of Check_Filed_Status with the status of the last return entry
        /// it visited. GETGSTR_Monthly reads it afterwards for the 4X, 6A and 6 outputs and to set
        /// dic["fnl"].
        /// </summary>
        public string fillingStatus = "";
        /// <summary>
        /// Normalises the form number and period into dic and derives retprd, the period code sent
        /// to the portal. _Fromno "9", "9A", "9C" and "4X" are treated as annual: Period is forced
        /// to 3 and annualRtnFlg to "1", which later makes Check_Filed_Period and GetYearStatue
        /// look at years rather than months.
        /// </summary>
        public GSTBackGround(string _codeno, string _GSTIN, string _Fromno, int _fyear, int _Period)
        {
            dic = new Dictionary<string, string>();
            dic["annualRtnFlg"] = "0";
            // formname is "GSTR" plus the upper-cased form number, for example "3b" gives
            // "GSTR3B". CMP08 is the one case that overrides it below.
            dic["formname"] = "GSTR" + _Fromno.ToUpper();
            if (_Fromno == "9" || _Fromno.ToUpper() == "9A" || _Fromno.ToUpper() == "9C" || _Fromno.ToUpper() == "4X")
            {
                _Period = 3;
                dic["annualRtnFlg"] = "1";
            }
            else if (_Fromno.ToUpper() == "CMP08")
            {
                dic["formname"] = "CMP08";
            }
            if(_Fromno.ToUpper() == "GSTR4" || _Fromno.ToUpper() == "CMP08")
            {
                // Remaps the quarter period for these two forms: 23 becomes 15, 22 becomes 14, 21
                // becomes 13, and any other value, including an already mapped one, becomes 16.
                _Period = ((_Period == 23) ? 15 : ((_Period == 22) ? 14 : ((_Period == 21) ? 13 : 16)));
            }
			
            dic["formno"] = _Fromno;
            dic["codeno"] = _codeno;
            dic["GSTIN"] = _GSTIN;
            dic["fyear"] = _fyear.ToString();
            dic["Period"] = _Period.ToString();
            // Two-digit period followed by a year; periods below 4 use fyear + 1. Example: Period
            // 5, fyear 2019 gives "052019"; Period 2 gives "022020"; an annual return (Period 3)
            // for 2019 gives "032020"; CMP08 Period 15 gives "152019".
            dic["retprd"] = _Period.ToString().PadLeft(2, '0') + ((_Period < 4) ? _fyear + 1 : _fyear).ToString();
            GSTACT = new GstOnlineActivity();
        }
        /// <summary>
        /// Minimal context for registration and GSTIN lookups. It leaves formname, formno, fyear,
        /// Period and retprd unset, so only GETRegistation, GETRegistationAmend and GSTINDetail fit
        /// this constructor.
        /// </summary>
        public GSTBackGround(string _codeno, string _GSTIN)
        {
            dic = new Dictionary<string, string>();
            dic["codeno"] = _codeno;
            dic["GSTIN"] = _GSTIN;
            GSTACT = new GstOnlineActivity();
        }

        #region GST Registation
        /// <summary>
        /// Finds the taxpayer's registration application and returns its details. The profile is
        /// fetched, the form numbers tied to the profile's "dty" value are tried one after another
        /// against the submissions list until CheckRegistation yields an ARN, and that ARN is used
        /// to fetch the submitted application.
        /// </summary>
        public JObject GETRegistation()
        {
            JObject output = new JObject();
            // The result is ignored; this step opens the session sequence before the profile and
            // submission calls.
            GSTACT.GSTTraversing("dash1", dic);

            string profilejson = GSTACT.GSTTraversing("Get_ProfileInfo", dic);
            string bankjson = GSTACT.GSTTraversing("Get_Bank", dic);
            // Splices the bank answer into the profile JSON by cutting the profile's last
            // character and appending a "bankdtl" property. Example: profile {"a":1} with bank
            // [..] becomes {"a":1,"bankdtl":[..]}. This depends on the profile text ending exactly
            // with its closing brace.
            profilejson = profilejson.Substring(0, profilejson.Length - 1) + ",\"bankdtl\":" + bankjson + "}";
            JObject profileInfo = (JObject)JsonConvert.DeserializeObject(profilejson);
            Dictionary<string, string> ipdata = new Dictionary<string, string>();
            int i = 0;
            // formlist must have at least one entry, because formlist[0] is read at once and an
            // empty list throws ArgumentOutOfRangeException.
            List<string> formlist = new ImportInfo().GetRecodelist(HandlerCommon.JOVal(profileInfo, "dty"));
            ipdata.Add("formNo", formlist[i].ToString());
            ipdata.Add("stdt", null);
            ipdata.Add("endt", null);
            ipdata.Add("type", "search");

            JObject ARNINFO;
            string ARN = "";

            // Repeats the submissions search, changing only formNo in PostData. Because i++ is
            // post-increment, the first retry reuses formlist[0]. Trace with formlist [A, B]: A,
            // then A again (i=1), then B (i=2), then 2 > 2 is false and the loop ends with ARN
            // still "NO" if none matched.
            while (true)
            {
                dic["PostData"] = JsonConvert.SerializeObject(ipdata);
                ARNINFO = new JObject();
                ARN = CheckRegistation(ref ARNINFO, HandlerCommon.JOVal(profileInfo, "dty"), GSTACT.GSTTraversing("Get_submissions", dic));
                if (ARN == "NO" && formlist.Count > i) ipdata["formNo"] = formlist[i++].ToString();
                else break;
            }

            // With no ARN found the method returns an empty JObject instead of throwing, so
            // callers must check for missing keys.
            if (ARN != "NO")
            {
                dic["arn"] = ARN;

                JObject getsubdata = (JObject)JsonConvert.DeserializeObject(GSTACT.GSTTraversing("Get_submittedapp", dic));
                // formNo is the value last placed in ipdata, which is the form number that
                // produced the match.
                output.Add("formNo", ipdata["formNo"]);
                output.Add("gstindetail", profileInfo);
                output.Add("ARNINFO", ARNINFO);
                output.Add("data", getsubdata);
            }

            return output;
        }
        /// <summary>
        /// Like GETRegistation but for an amendment application, reported as "GST REG-14". It
        /// fetches the amendment data for the ARN and then removes a same-day REG-14 draft, if one
        /// exists, through Del_submissionsAmendDraft.
        /// </summary>
        public JObject GETRegistationAmend()
        {
            JObject output = new JObject();
            GSTACT.GSTTraversing("dash1", dic);
            JObject profileInfo = (JObject)JsonConvert.DeserializeObject(GSTACT.GSTTraversing("Get_ProfileInfo", dic));
            // An empty JSON object is posted to the submissions list, unlike GETRegistation, which
            // posts a form filter.
            dic["PostData"] = "{}";
            JObject ARNINFO = new JObject();
            string ARN = CheckRegistationAmend(ref ARNINFO, HandlerCommon.JOVal(profileInfo, "dty"), GSTACT.GSTTraversing("Get_submissions", dic));
            // dic["arn"] is set even when CheckRegistationAmend returns "NO", so the amendment
            // call then runs with the literal "NO".
            dic["arn"] = ARN;
            JObject amenddata = (JObject)JsonConvert.DeserializeObject(GSTACT.GSTTraversing("Get_submissionsAmend", dic));
            // An "errors" property in the answer aborts the call, and the exception message is the
            // stscd value rather than the error text.
            if (!HandlerCommon.IsNullOrEmpty(amenddata["errors"]))
            {
                throw new Exception(HandlerCommon.JOVal(amenddata, "stscd"));
            }
            output.Add("formNo", "GST REG-14");
            output.Add("gstindetail", profileInfo);
            output.Add("ARNINFO", ARNINFO);
            output.Add("data", amenddata);

            // The draft list is read after output is built, so the returned data is unaffected by
            // the deletion that follows.
            JObject draftdata = (JObject)JsonConvert.DeserializeObject(GSTACT.GSTTraversing("Get_submissionsAmendDraft", dic));
            if (!HandlerCommon.IsNullOrEmpty(draftdata["applnDraftList"]))
            {
                foreach (JObject draft in ((JArray)draftdata.Property("applnDraftList").Value).Children())
                {
                    string creation_dt = draft.Property("creation_dt").Value.ToString();
                    string form_no = draft.Property("form_no").Value.ToString();
                    // Only a draft created today, compared as dd/MM/yyyy on the local clock, and
                    // of form GST REG-14 qualifies. The break deletes at most one draft.
                    if (creation_dt == DateTime.Now.ToString("dd/MM/yyyy") && form_no == "GST REG-14")
                    {
                        dic["PostData"] = JsonConvert.SerializeObject(draft);
                        GSTACT.GSTTraversing("Del_submissionsAmendDraft", dic);
                        break;
                    }
                }
            }
            return output;
        }
        /// <summary>
        /// Returns the ARN of the first submission whose frmno/frmdc pair matches one of the pairs
        /// ImportInfo.GetRecodedic gives for dty, or "NO". On a match ARNINFO receives frmno, arn
        /// and subdt.
        /// </summary>
        protected string CheckRegistation(ref JObject ARNINFO, string dty, string jsonstr)
        {
            string isARN = "NO";
            try
            {
                // A response without '[' cannot hold a submissions array and yields "NO" without
                // parsing.
                if (jsonstr.Contains("["))
                {
                    // Wrapping the array as {"Record": [...]} lets Json.NET's DataSet converter
                    // turn it into a table named Record, read here as Tables[0].
                    jsonstr = "{\"Record\": " + jsonstr + "}";
                    JsonSerializerSettings jss = new JsonSerializerSettings();
                    jss.Formatting = Formatting.None;
                    jss.NullValueHandling = NullValueHandling.Ignore;

                    DataSet ds = JsonConvert.DeserializeObject<DataSet>(jsonstr);
                    Dictionary<string, string> dty_fromno = new ImportInfo().GetRecodedic(dty);

                    // Pairs are tried in the dictionary's enumeration order, and the first pair
                    // with any matching row wins. Within that pair the first matching row supplies
                    // the ARN.
                    foreach (string key in dty_fromno.Keys)
                    {
                        string val = dty_fromno[key].ToString();
                        // The filter is built by string concatenation, so a key or value
                        // containing a single quote changes the expression and DataTable.Select
                        // throws. The catch below then turns that into "NO".
                        DataRow[] arrRow = ds.Tables[0].Select("frmno = '" + key + "' AND frmdc = '" + val + "'");
                        if (arrRow.Length > 0)
                        {
                            isARN = arrRow[0]["arn"].ToString();
                            ARNINFO.Add("frmno", arrRow[0]["frmno"].ToString());
                            ARNINFO.Add("arn", arrRow[0]["arn"].ToString());
                            ARNINFO.Add("subdt", arrRow[0]["subdt"].ToString());
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                isARN = "NO";
            }
            return isARN;
        }
        /// <summary>
        /// Same search as CheckRegistation, but the form/description pairs come from
        /// GetRecodedicAmend, so only amendment forms match. "NO" means not found or unparsable.
        /// </summary>
        protected string CheckRegistationAmend(ref JObject ARNINFO, string dty, string jsonstr)
        {
            string isARN = "NO";
            try
            {
                if (jsonstr.Contains("["))
                {
                    jsonstr = "{\"Record\": " + jsonstr + "}";
                    JsonSerializerSettings jss = new JsonSerializerSettings();
                    jss.Formatting = Formatting.None;
                    jss.NullValueHandling = NullValueHandling.Ignore;

                    DataSet ds = JsonConvert.DeserializeObject<DataSet>(jsonstr);
                    Dictionary<string, string> amendforms = new ImportInfo().GetRecodedicAmend(dty);

                    foreach (string formno in amendforms.Keys)
                    {
                        string formdesc = amendforms[formno].ToString();
                        // First matching row of the first matching pair is taken, mirroring
                        // CheckRegistation.
                        DataRow[] matchRows = ds.Tables[0].Select("frmno = '" + formno + "' AND frmdc = '" + formdesc + "'");
                        if (matchRows.Length > 0)
                        {
                            isARN = matchRows[0]["arn"].ToString();
                            ARNINFO.Add("frmno", matchRows[0]["frmno"].ToString());
                            ARNINFO.Add("arn", matchRows[0]["arn"].ToString());
                            ARNINFO.Add("subdt", matchRows[0]["subdt"].ToString());
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                isARN = "NO";
            }
            return isARN;
        }
        #endregion

        #region GSTR Return Registation
        /// <summary>
        /// Uploads a return JSON file for the period in retprd and returns the processing status in
        /// the caller's format. Order: dash steps, period open check, status NF or RTF check,
        /// snapshot of the latest upload, two-step upload, validation, a second summary, then
        /// comparison of the two. Each failed step throws with a short message.
        /// </summary>
        public string Upload(string json)
        {
            string output = "";
            string Done = "";
            Done = GSTACT.GSTTraversing("dash1", dic);
            Done = GSTACT.GSTTraversing("dash2", dic);


            // Check_Filed_Period must succeed first; otherwise the period is not offered by the
            // portal and the method throws "Return period no Available".
            if (Check_Filed_Period(GSTACT.GSTTraversing("Check_Filed_Period", dic)))
            {
                JObject result = GSTACT.GSTTraversing("Check_Filed_Status", dic, true);
                // NF is tested first. If the return is already filed (FIL), that check throws
                // "Return Already Filled for this period" rather than falling through to RTF.
                if (Check_Filed_Status(result, "NF") || Check_Filed_Status(result, "RTF"))
                {
                    // Latest upload entry before this upload, or "" if none. GetLastreferance
                    // later uses it to tell whether the summary taken after the upload shows a
                    // newer entry.
                    string details = Get_Upload_Summary(GSTACT.GSTTraversing("Get_Upload_Summary", dic,false));

                    // Multipart boundary made from the first 16 digits of the current tick count,
                    // which has more than 16 digits for current dates. It is kept in dic under
                    // "boundary" with the body in PostData.
                    String boundary = "----WebKitFormBoundary" + DateTime.Now.Ticks.ToString().Substring(0, 16);
                    dic["boundary"] = boundary;
                    StringBuilder sb = new System.Text.StringBuilder();
                    // multipart/form-data body with four parts, each opened by "--boundary": the
                    // file itself as upfile, ty, rtn_typ set to formname, and ret_period set to
                    // retprd. The final "--boundary--" line closes the body; the CRLF sequences
                    // are part of the format.
                    sb.AppendFormat("--{0}\r\n", boundary);
                    sb.Append("Content-Disposition: form-data; name=\"upfile\"; filename=\"Uploadjson.json\"\r\n");
                    sb.Append("Content-Type: application/json\r\n\r\n");
                    sb.AppendFormat("{0}\r\n", json);
                    sb.AppendFormat("--{0}\r\n", boundary);
                    sb.Append("Content-Disposition: form-data; name=\"ty\"\r\n\r\n");
                    sb.AppendFormat("{0}\r\n", "ROUZ");
                    sb.AppendFormat("--{0}\r\n", boundary);
                    sb.Append("Content-Disposition: form-data; name=\"rtn_typ\"\r\n\r\n");
                    sb.AppendFormat("{0}\r\n", dic["formname"].ToUpper());
                    sb.AppendFormat("--{0}\r\n", boundary);
                    sb.Append("Content-Disposition: form-data; name=\"ret_period\"\r\n\r\n");
                    sb.AppendFormat("{0}\r\n", dic["retprd"]);
                    sb.AppendFormat("--{0}--\r\n", boundary);

                    dic["PostData"] = sb.ToString();
                    // Post_Upload_File returns the portal's reference_id, or "" when status is not
                    // "1". An empty value aborts with "File Not Upload".
                    Done = Post_Upload_File(GSTACT.GSTTraversing("Post_Upload_File", dic));

                    if (Done != "")
                    {
                        // Second step: the reference id from the first post is sent back with fp
                        // set to retprd. Its own reference id must also be non-empty to continue.
                        dic["PostData"] = "{\"status\":\"1\",\"data\":{\"reference_id\":\"" + Done + "\"},\"fp\":\"" + dic["retprd"] + "\"}";
                        Done = Post_Upload_File(GSTACT.GSTTraversing("Post_Upload_File2", dic));
                        if (Done != "")
                        {
                            // The validation result is not inspected; the summary fetched next
                            // decides the outcome.
                            Done = GSTACT.GSTTraversing("Get_Upload_Valid", dic);
                            string resultafter = Get_Upload_Summary(GSTACT.GSTTraversing("Get_Upload_Summary", dic, true));

                            // GetLastreferance keeps the new summary only if its num is at least
                            // the old one, and gives "" when that does not hold.
                            output = GetLastreferance(details, resultafter);
                            output = ConvertAccordingSoft(output);
                        }
                        else
                        {
                            throw new Exception("File Not Upload ");
                        }
                    }
                    else
                    {
                        throw new Exception("File Not Upload ");
                    }
                }
                else
                {
                    throw new Exception("Not able To Upload in this Period");
                }
            }
            else
            {
                throw new Exception("Return period no Available");
            }
            return output;
        }
        /// <summary>
        /// Returns the status of the last upload (SAVE) or of the filed or submitted return
        /// (SUBMIT) in the caller's format. It throws "No Data Found" when no branch produces
        /// output and "Return period no Available" when the period check fails.
        /// </summary>
        public string GetStatus(string rfid, string StatusType)
        {
            string output = "";
            dic.Add("rfid", rfid);

            // A Period longer than two characters is taken as a full period code. Five characters
            // get a leading zero ("42019" becomes "042019"); six are used as they are.
            if(dic["Period"].ToString().Length>2)
            {
                if (dic["Period"].ToString().Length == 5)
                    dic["retprd"] = "0" + dic["Period"].ToString();
                else
                    dic["retprd"] = dic["Period"].ToString();
            }

            // For GSTR4 and CMP08 the month-end periods 6, 9, 12 and 3 map to 13, 14, 15 and 16,
            // and retprd becomes that code plus fyear. Example: form "4", Period 12, fyear 2019
            // gives Period "15" and retprd "152019". Values already in 13–16 are left alone.
            if (dic["formname"].ToUpper() == "GSTR4" || dic["formname"].ToUpper() == "CMP08")
            {
                if (Convert.ToInt32(dic["Period"].ToString()) == 6) dic["Period"] = "13";
                if (Convert.ToInt32(dic["Period"].ToString()) == 9) dic["Period"] = "14";
                if (Convert.ToInt32(dic["Period"].ToString()) == 12) dic["Period"] = "15";
                if (Convert.ToInt32(dic["Period"].ToString()) == 3) dic["Period"] = "16";
                dic["retprd"] = dic["Period"].ToString() + dic["fyear"].ToString();
            }

            GSTACT.GSTTraversing("dash1", dic);
            GSTACT.GSTTraversing("dash2", dic);
            if (Check_Filed_Period(GSTACT.GSTTraversing("Check_Filed_Period", dic)))
            {
                JObject result = GSTACT.GSTTraversing("Check_Filed_Status", dic, true);
                // With SAVE, a filed (FIL) entry for this form makes the NF check throw before the
                // FIL branch is tested. The upload list is reduced to its newest entry by
                // Get_Upload_Status.
                if (StatusType == "SAVE" && (Check_Filed_Status(result, "NF") || Check_Filed_Status(result, "RTF")))
                {
                    output = Get_Upload_Status(GSTACT.GSTTraversing("Get_Upload_Summary", dic,true));
                    if (output != "")
                        output = ConvertAccordingSoft(output);
                }
                else if ((StatusType == "SAVE" || StatusType == "SUBMIT") && Check_Filed_Status(result, "FIL"))
                {
                    // The filed-status JSON is reshaped by ConvertAccordingSoftFil, whose "action"
                    // tells FILE apart from ALREADYSUBMIT.
                    output = Get_Filed_Status(GSTACT.GSTTraversing("Get_Filed_Status", dic, false));
                    if (output != "")
                        output = ConvertAccordingSoftFil(output);
                }
                else if (StatusType == "SUBMIT" && (dic["formname"].ToUpper() == "GSTR2X" || Check_Filed_Status(result, "FRZ")))
                {
                    output = Get_Filed_Status(GSTACT.GSTTraversing("Get_Filed_Status", dic, false));
                    if (output != "")
                        output = ConvertAccordingSoftFil(output);
                }
                if (output == "")
                {
                    throw new Exception("No Data Found");
                }
            }
            else
            {
                throw new Exception("Return period no Available");
            }
            return output;
        }
        /// <summary>
        /// Records a filed return in the return filing master using codeno, formno, fyear and
        /// Period from dic, and fil_dt and arn from the JSON. Callers that loop over periods set
        /// dic["Period"] before each call, and an empty string writes nothing.
        /// </summary>
        public void SaveFileStatus(string output)
        {
            if (output != "")
            {
                JObject filestatus = (JObject)JsonConvert.DeserializeObject(output);
                repco_ReturnFilingMaster.Insert(new repco_ReturnFilingMaster.ReturnMaster { codeno = dic["codeno"].ToString(), formno = dic["formno"].ToString() , year = Convert.ToInt32(dic["fyear"].ToString())
                    , period = Convert.ToInt32(dic["Period"].ToString()), DateOfFile = HandlerCommon.JOVal(filestatus, "fil_dt"), refid =  HandlerCommon.JOVal(filestatus, "arn")});
            }
        }
        /// <summary>
        /// Reshapes an upload summary entry into the caller's status object with form_typ "R" +
        /// formno (formno "1" gives "R1"), action SAVE, status_cd, date, time and ref_id. PE
        /// (processed with errors) is further split by er_status.
        /// </summary>
        private string ConvertAccordingSoft(string output)
        {
            JObject finaloutput = new JObject();
            JObject jo = (JObject)JsonConvert.DeserializeObject(output);
            string StatusCd = HandlerCommon.JOVal(jo, "status");
            string ErStatus = HandlerCommon.JOVal(jo, "er_status");

            finaloutput.Add("form_typ", "R" + dic["formno"].ToString());
            finaloutput.Add("action", "SAVE");
            finaloutput.Add("status_cd", StatusCd);
            finaloutput.Add("date", HandlerCommon.JOVal(jo, "date"));
            finaloutput.Add("time", HandlerCommon.JOVal(jo, "time"));
            finaloutput.Add("ref_id", HandlerCommon.JOVal(jo, "ref_id"));

            // ER adds an error_report with a fixed error_cd and the portal's er_msg.
            if (StatusCd == "ER")
            {
                JObject errorreport = new JObject();
                errorreport.Add("error_cd", "RETBACKGROUND");
                errorreport.Add("error_msg", HandlerCommon.JOVal(jo, "er_msg"));
                finaloutput.Add("error_report", errorreport);
            }
            // PE with no er_status means the error report is not yet prepared. The status is
            // reported as IP, and Get_PEReport_Rep is called with the ref_id to request it; its
            // result is discarded.
            if (StatusCd == "PE" && ErStatus == "")
            {
                finaloutput.Property("status_cd").Value = "IP";
                dic["ref_id"] = HandlerCommon.JOVal(jo, "ref_id");
                GSTACT.GSTTraversing("Get_PEReport_Rep", dic);
            }
            else if (StatusCd == "PE" && ErStatus == "IP")
            {
                finaloutput.Property("status_cd").Value = "IP";
            }
            else if (StatusCd == "PE" && ErStatus == "P")
            {
                dic["PEtoken"] = HandlerCommon.JOVal(jo, "er_token");
                StringBuilder PE_error = getPE_errorJson();
                JObject PE_json = (JObject)JsonConvert.DeserializeObject(PE_error.ToString());
                finaloutput.Add("error_report", (JObject)PE_json.Property("error_report").Value);
            }
            output = finaloutput.ToString();
            return output;
        }
        /// <summary>
        /// Reshapes a filed-status answer. FIL or FIL_Y gives action FILE with fil_dt and arn. The
        /// statuses listed next give ALREADYSUBMIT with arn. Any other status gives ALREADYSUBMIT
        /// with the portal's status and an empty arn. status_cd is "P" in the first two cases.
        /// </summary>
        private string ConvertAccordingSoftFil(string output)
        {
            JObject finaloutput = new JObject();
            JObject jo = (JObject)JsonConvert.DeserializeObject(output);
            string StatusCd = HandlerCommon.JOVal(jo, "status");

            finaloutput.Add("form_typ", "R" + dic["formno"].ToString());

            if (StatusCd == "FIL" || StatusCd == "FIL_Y")
            {
                finaloutput.Add("action", "FILE");
                finaloutput.Add("status_cd", "P");
                finaloutput.Add("fil_dt", HandlerCommon.JOVal(jo, "fil_dt"));
                finaloutput.Add("arn", HandlerCommon.JOVal(jo, "arn"));
            }
            else if (StatusCd == "FRZ" || StatusCd == "COF" || StatusCd == "ACC"|| StatusCd == "POF"|| StatusCd == "RTF")
            {
                finaloutput.Add("action", "ALREADYSUBMIT");
                finaloutput.Add("status_cd", "P");
                finaloutput.Add("arn", HandlerCommon.JOVal(jo, "arn"));
            }
            else
            {
                finaloutput.Add("action", "ALREADYSUBMIT");
                finaloutput.Add("status_cd", StatusCd);
                finaloutput.Add("arn", "");
            }
            output = finaloutput.ToString();
            return output;
        }

        /// <summary>
        /// Scans the financial year in dic["fyear"] and stores every return found filed, through
        /// SaveFileStatus. Monthly forms are checked month by month, annual forms once. Only
        /// periods whose converted action is FILE are stored.
        /// </summary>
        public void GetYearStatue()
        {
            GSTACT.GSTTraversing("dash1", dic);
            GSTACT.GSTTraversing("dash2", dic);
            JObject result = GSTACT.GSTTraversing("Check_Filed_Period", dic, true);
            // Uses the JObject overload and reads a top-level Years array; each year label's first
            // four characters are compared with fyear.
            foreach (JObject yearjojb in ((JArray)result.Property("Years").Value).Children())
            {
                string yearval = yearjojb.Property("year").Value.ToString().Substring(0, 4);

                if (dic["fyear"].ToString() == yearval)
                {
                    if (dic["formname"].ToUpper() == "GSTR2X")
                    {
                        // GSTR2X does not take months from the portal. It walks April to March of
                        // the year, limited to months already begun when the year is the current
                        // one.
                        int count = 12; 
                        string[] months = { "04", "05", "06", "07", "08", "09", "10", "11", "12", "01", "02", "03" };
                        int currentyear = DateTime.Now.Year;
                        int currentmonth = DateTime.Now.Month;
                        // Trace for yearval 2019: in July 2019 count is 7 - 3 = 4 (Apr–Jul); in
                        // February 2020 count is 2 + 9 = 11 (Apr–Feb); any other date keeps 12.
                        if (currentyear == Convert.ToInt32(yearval) && currentmonth > 3)
                        {
                            count = currentmonth - 3;
                        }
                        else if (currentyear == (Convert.ToInt32(yearval)+1) && currentmonth <= 3)
                        {
                            count = currentmonth + 9;
                        }

                        for (int i = 0; i < count; i++)
                        {
                            int month = Convert.ToInt32(months[i]);
                            int yearl = Convert.ToInt32(yearval);
                            // Same retprd rule as the constructor: month 4 of 2019 gives "042019",
                            // month 1 gives "012020".
                            dic["retprd"] = month.ToString().PadLeft(2, '0') + ((month < 4) ? yearl + 1 : yearl).ToString();
                            JObject Pielist = GSTACT.GSTTraversing("Get_Filed_Status", dic, false);
                            if (Pielist != null)
                            {
                                string output = ConvertAccordingSoftFil(Pielist.ToString());
                                string action = HandlerCommon.JOVal((JObject)JsonConvert.DeserializeObject(output), "action");
                                if (action == "FILE")
                                {
                                    // Period is stored as the two-character month text, for
                                    // example "04", which Convert.ToInt32 in SaveFileStatus reads
                                    // as 4.
                                    dic["Period"] = months[i];
                                    SaveFileStatus(output);
                                }
                            }
                        }
                       
                    }
                    else
                    {
                        if (dic["annualRtnFlg"] != "1")
                        {
                            // Monthly forms use the month values the portal lists for this year as
                            // retprd directly.
                            foreach (JObject monjojb in ((JArray)yearjojb.Property("months").Value).Children())
                            {
                                dic["retprd"] = monjojb.Property("value").Value.ToString();
                                JObject Pielist = GSTACT.GSTTraversing("Get_Filed_Status", dic, false);
                                if (Pielist != null)
                                {
                                    string output = ConvertAccordingSoftFil(Pielist.ToString());
                                    string action = HandlerCommon.JOVal((JObject)JsonConvert.DeserializeObject(output), "action");
                                    if (action == "FILE")
                                    {
                                        // Period is the first two characters of retprd, so
                                        // "052019" stores period 5.
                                        dic["Period"] = dic["retprd"].ToString().Substring(0, 2);
                                        SaveFileStatus(output);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Annual forms make one call with the retprd set by the constructor
                            // and store Period "3".
                            JObject Pielist = GSTACT.GSTTraversing("Get_Filed_Status", dic, false);
                            if (Pielist != null)
                            {
                                string output = ConvertAccordingSoftFil(Pielist.ToString());
                                string action = HandlerCommon.JOVal((JObject)JsonConvert.DeserializeObject(output), "action");
                                if (action == "FILE")
                                {
                                    dic["Period"] = "3";
                                    SaveFileStatus(output);
                                }
                            }

                        }

                    }
                }
            }
        }

        /// <summary>
        /// True when the portal's period list (status "1") contains the financial year and, for
        /// non-annual forms, the exact retprd among that year's months. A status other than "1" or
        /// no matching year gives false.
        /// </summary>
        private bool Check_Filed_Period(string periodjson)
        {
            JObject jo1 = (JObject)JsonConvert.DeserializeObject(periodjson);
            if (jo1.Property("status").Value.ToString() == "1")
            {
                JArray jo = (JArray)((JObject)jo1.Property("data").Value).Property("Years").Value;
                bool yearbool = false;
                bool monthbool = false;
                foreach (JObject mainjo in ((JToken)jo).Children())
                {
                    string year = mainjo.Property("year").Value.ToString();
                    // The year label's first four characters must equal fyear, for example
                    // "2019-20" against "2019".
                    if (dic["fyear"].ToString() == year.Substring(0, 4))
                    {
                        yearbool = true;
                        if (dic["annualRtnFlg"] != "1")
                        {
                            foreach (JToken josub in ((JArray)mainjo.Property("months").Value).Children())
                            {
                                string month = ((JObject)josub).Property("value").Value.ToString();
                                if (dic["retprd"].ToString() == month)
                                {
                                    monthbool = true;
                                    break;
                                }
                            }
                            // Returns from the first matching year without looking at later
                            // entries, so a repeated year label cannot add months.
                            return monthbool;
                        }
                    }
                }
                return yearbool;
            }
            return false;
        }
        /// <summary>
        /// True when a return entry for this form has exactly the requested status and is not
        /// tile-disabled. Asking for "NF" throws instead when the form is already FIL. A null
        /// input, or isEnableTile set to anything other than "true" or empty, gives false.
        /// </summary>
        private bool Check_Filed_Status(JObject JO, string CheckfillingStatus)
        {
            if (JO != null)
            {
                JArray jo = (JArray)JO.Property("user").Value;
                string isEnableTile = HandlerCommon.JOVal(JO, "isEnableTile");
                bool return_status = false;
                // A missing isEnableTile value counts as enabled.
                if (isEnableTile == null) isEnableTile = "";
                if (isEnableTile.ToLower() == "true" || isEnableTile == "")
                {
                    foreach (JObject user in ((JToken)jo).Children())
                    {
                        foreach (JObject filingstatus in ((JArray)user.Property("returns").Value).Children())
                        {
                            string return_ty = HandlerCommon.JOVal(filingstatus, "return_ty");
                            // Updated for every entry visited, not only matches. The break below
                            // leaves only the inner loop, so later users are still scanned and
                            // fillingStatus ends holding the last entry visited.
                            fillingStatus = HandlerCommon.JOVal(filingstatus, "status");
                            string tileDisable = HandlerCommon.JOVal(filingstatus, "tileDisable");

                            if (tileDisable == null) tileDisable = "";
                            if (return_ty.ToUpper() == dic["formname"].ToString().ToUpper() && fillingStatus == "FIL" && CheckfillingStatus == "NF")
                            {
                                throw new Exception("Return Already Filled for this period");
                            }
                            if (return_ty.ToUpper() == dic["formname"].ToString().ToUpper() && fillingStatus == CheckfillingStatus && tileDisable.ToLower() != "true")
                            {
                                return_status = true;
                                break;
                            }
                        }
                    }
                }
                return return_status;
            }
            return false;
        }
        /// <summary>
        /// Returns the upload entry with the highest num as JSON text, or "" for a null input or an
        /// empty list. The strict &lt; keeps the first of equal nums, and the -1 start lets an
        /// entry with num 0 be picked.
        /// </summary>
        private string Get_Upload_Summary(JObject JO)
        {
            if (JO != null)
            {
                JArray summaryarr = (JArray)JO.Property("upload").Value;
                int maxrefid = -1;
                string lastfromsummaryarr = "";
                foreach (JObject mainjo in ((JToken)summaryarr).Children())
                {
                    int temp = Convert.ToInt32(HandlerCommon.JOVal(mainjo, "num"));
                    if (maxrefid < temp)
                    {
                        maxrefid = temp;
                        lastfromsummaryarr = mainjo.ToString();
                    }
                }

                return lastfromsummaryarr;
            }
            return "";
        }
        /// <summary>
        /// Same idea as Get_Upload_Summary, with two differences: maxrefid starts at 0 and &lt;= is
        /// used, so the last of equal nums wins and entries with negative num are never chosen.
        /// </summary>
        private string Get_Upload_Status(JObject JO)
        {
            if (JO != null)
            {
                JArray summaryarr = (JArray)JO.Property("upload").Value;
                string recent = "";
                int maxrefid = 0;
                foreach (JObject mainjo in ((JToken)summaryarr).Children())
                {
                    string temp = HandlerCommon.JOVal(mainjo, "ref_id");
                    int temp2 = Convert.ToInt32(HandlerCommon.JOVal(mainjo, "num"));
                    if (maxrefid <= temp2)
                    {
                        recent = mainjo.ToString();
                        maxrefid  = temp2;
                    }
                }
                return recent;
            }
            return "";
        }
        /// <summary>
        /// Passes the filed-status object through as text; a null input becomes "", which GetStatus
        /// and SaveFileStatus treat as "nothing found".
        /// </summary>
        private string Get_Filed_Status(JObject JO)
        {
            if (JO != null)
            {
                return JO.ToString();
            }
            return "";
        }

        /// <summary>
        /// Reads data.reference_id when status is "1" and returns "" otherwise, which Upload treats
        /// as a failed step.
        /// </summary>
        private string Post_Upload_File(string Filejson)
        {
            JObject jo = (JObject)JsonConvert.DeserializeObject(Filejson);
            if (jo.Property("status").Value.ToString() == "1")
            {
                return ((JObject)jo.Property("data").Value).Property("reference_id").Value.ToString();
            }
            return "";
        }

        /// <summary>
        /// Decides which upload summary Upload reports. Both present: after is kept only if its num
        /// is not lower, for example before 4 and after 5 gives after, while after 3 gives "". No
        /// earlier upload (before "") gives after. An empty after gives "".
        /// </summary>
        private string GetLastreferance(string before, string after)
        {
            if (before != "" && after != "")
            {
                JObject jobefore = (JObject)JsonConvert.DeserializeObject(before);
                JObject joafter = (JObject)JsonConvert.DeserializeObject(after);

                int refbefore = Convert.ToInt32(HandlerCommon.JOVal(jobefore, "num"));
                int refafter = Convert.ToInt32(HandlerCommon.JOVal(joafter, "num"));

                if (refafter >= refbefore)
                {
                    return after;
                }
                return "";
            }
            else if (after != "")
            {
                return after;
            }
            return "";
        }
        /// <summary>
        /// Downloads the zipped PE error report and returns its JSON text. Every zip entry is
        /// written to the same temporary file under pdatapath(codeno, fyear), named by the tick
        /// count, so each File.Create overwrites the previous entry and only the last one is read
        /// back.
        /// </summary>
        private StringBuilder getPE_errorJson()
        {
            StringBuilder result = new StringBuilder();
            try
            {
                ZipInputStream files = new ZipInputStream(GSTACT.GSTFileDownLoad("PEStatus_report", dic));
                string tempPath = pdatapath(dic["codeno"], dic["fyear"]);
                string filePath;
                filePath = System.IO.Path.Combine(tempPath, DateTime.Now.Ticks + ".json");
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
                while (files.GetNextEntry() != null)
                {
                    System.IO.FileStream fileStreama = System.IO.File.Create(filePath);

                    // 10 KB copy buffer. size is reused for the byte count of each Read, and a
                    // count of 0 marks the end of the current entry.
                    int size = 10 * 1024;
                    byte[] data = new byte[size];
                    while (true)
                    {
                        size = files.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            fileStreama.Write(data, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                    fileStreama.Close();
                }
                result.Append(System.IO.File.ReadAllText(filePath));
                // The temporary file is removed after reading. If an exception occurs first, it
                // stays on disk.
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Fetches the data of a monthly or quarterly return and, when the return is already filed,
        /// records that first. Form 7, 8 and 2X go through GETGSTR_7_8_2X, CMP08 through
        /// GETGSTR_cmp08, which also fills Mainresult, and 4X, 6A and 6 return only fil_status
        /// while their helpers add or store the data.
        /// </summary>
        public string GETGSTR_Monthly(ref string Mainresult)
        {
            string result = "";
            GSTACT.GSTTraversing("dash1", dic);
            string profile = GSTACT.GSTTraversing("Get_ProfileInfo", dic);
            GSTACT.GSTTraversing("dash2", dic);
            // Form 2X skips the period check; every other form needs Check_Filed_Period to pass or
            // the method throws with the retprd and form name.
            if (dic["formno"].ToString() == "2X" || Check_Filed_Period(GSTACT.GSTTraversing("Check_Filed_Period", dic)))
            {
                JObject joprofile = (JObject)JsonConvert.DeserializeObject(profile);
                // For 2X the profile's sts value is checked, and a "Cancelled" registration stops
                // the method.
                if (dic["formno"].ToString() == "2X" && (joprofile.Property("sts").Value).ToString() == "Cancelled")
                {
                    throw new Exception("This facility is not available on GSTN Site till status is cancelled.");
                }
                else if (Check_Filed_Status(GSTACT.GSTTraversing("Check_Filed_Status", dic, false), "FIL"))
                {
                    SaveFileStatus(Get_Filed_Status(GSTACT.GSTTraversing("Get_Filed_Status", dic, false)));
                }

                if (dic["formno"].ToString() == "7")
                {
                    string[] actions = { "tds", "tdsa" };
                    result = GETGSTR_7_8_2X(actions);
                }
                else if (dic["formno"].ToString() == "8")
                {
                    string[] actions = { "tcs", "tcsa" };
                    result = GETGSTR_7_8_2X(actions);
                }
                else if (dic["formno"].ToString() == "2X")
                {
                    string[] actions = { "tds", "tdsa", "tcs", "tcsa" };
                    result = GETGSTR_7_8_2X(actions);
                }
                else if (dic["formno"].ToString() == "CMP08")
                {
                    result = GETGSTR_cmp08(ref Mainresult);
                    
                }
                else if (dic["formno"].ToString() == "4X")
                {
                    JObject output = new JObject();
                    output.Add("fil_status", fillingStatus);
                    GETGSTR_4X(ref output);
                    result = JsonConvert.SerializeObject(output);
                }
                else if (dic["formno"].ToString() == "6A")
                {
                    JObject output = new JObject();
                    output.Add("fil_status", fillingStatus);
                    GETGSTR_6A();
                    result = JsonConvert.SerializeObject(output);
                }
                else if (dic["formno"].ToString() == "6")
                {
                    JObject output = new JObject();
                    output.Add("fil_status", fillingStatus);
                    if (fillingStatus.Trim().ToLower() == "fil")
                    {
                        // fnl marks whether the return is already filed ("Y") or not ("N") for the
                        // calls GETGSTR_6 makes.
                        dic["fnl"] = "Y";
                    }
                    else
                    {
                        dic["fnl"] = "N";
                    }
                    GETGSTR_6();
                    result = JsonConvert.SerializeObject(output);
                }
                else
                {
                    throw new Exception("This form is not available at GSTN portal.");
                }
            }
            else
            {
                throw new Exception("Return period (" + dic["retprd"].ToString() + ") no Available for " + dic["formname"].ToString());
            }
            return result;
        }

        /// <summary>
        /// Reads the GSTR10 summary, status and user details and returns dates, status, ARN and a
        /// due date. The summary's cal_dt sets retprd for the later calls, and a filed (FIL) status
        /// is recorded with form number "10".
        /// </summary>
        public JObject GETGSTR10()
        {
            JObject output = new JObject();
            GSTACT.GSTTraversing("dash1", dic);
            JObject preloaddata = (JObject)JsonConvert.DeserializeObject(GSTACT.OtherForms("GSTR10", dic, new[] { "summary" }));
            if (preloaddata.Property("status").Value.ToString() == "1")
            {
                JObject preloaddata1 = (JObject)JsonConvert.DeserializeObject(preloaddata.Property("data").Value.ToString());
                output.Add("cal_odr_dt", HandlerCommon.JOVal(preloaddata1, "cal_odr_dt"));
                output.Add("cal_dt", HandlerCommon.JOVal(preloaddata1, "cal_dt"));

                // cal_dt is split on '-'. For parts day, month and year, retprd becomes month
                // followed by year, and the same parts give the stored year and period.
                string[] period = preloaddata1.Property("cal_dt").Value.ToString().Split('-');
                dic["retprd"] = period[1].ToString() + period[2].ToString();
                preloaddata = (JObject)JsonConvert.DeserializeObject(GSTACT.OtherForms("GSTR10", dic, new[] { "status" }));
                JObject preloaddata2 = (JObject)JsonConvert.DeserializeObject(GSTACT.OtherForms("GSTR10", dic, new[] { "userdtls" }));
                if (preloaddata.Property("status").Value.ToString() == "1")
                {
                    JObject preloaddata3 = (JObject)JsonConvert.DeserializeObject(preloaddata.Property("data").Value.ToString());
                    output.Add("fp", HandlerCommon.JOVal(preloaddata3, "fp"));
                    output.Add("status", HandlerCommon.JOVal(preloaddata3, "status"));
                    output.Add("fil_dt", HandlerCommon.JOVal(preloaddata3, "fil_dt"));
                    output.Add("arn", HandlerCommon.JOVal(preloaddata3, "arn"));

                    if (HandlerCommon.JOVal(preloaddata3, "status").ToUpper() == "FIL")
                    {
                        repco_ReturnFilingMaster.Insert(new repco_ReturnFilingMaster.ReturnMaster { codeno = dic["codeno"].ToString(), formno = "10", year = Convert.ToInt32(period[2].ToString()) , period = Convert.ToInt32(period[1].ToString())
                                            , DateOfFile = HandlerCommon.JOVal(preloaddata3, "fil_dt"), refid = HandlerCommon.JOVal(preloaddata3, "arn") });
                    }
                }
                if (preloaddata2.Property("status").Value.ToString() == "1")
                {
                    DateTime result1 = DateTime.Now;
                    HandlerCommon.TryParseDateTime(HandlerCommon.JOVal((JObject)JsonConvert.DeserializeObject(preloaddata2.Property("data").Value.ToString()), "ret_live_dt"), out result1);

                    DateTime result2 = DateTime.Now;
                    HandlerCommon.TryParseDateTime(HandlerCommon.JOVal(preloaddata1, "cal_odr_dt"), out result2);

                    DateTime result3 = DateTime.Now;
                    HandlerCommon.TryParseDateTime(HandlerCommon.JOVal(preloaddata1, "cal_dt"), out result3);

                    // The due date is three months after cal_dt when cal_dt is later than both the
                    // order date and ret_live_dt, otherwise three months after the order date when
                    // that is later than ret_live_dt. Any other ordering uses a fixed date.
                    if (result3 > result2 && result3 > result1)
                    {
                        output.Add("due_dt", result3.AddMonths(3).ToString("dd/MM/yyy"));
                    }
                    else if (result2 > result1)
                    {
                        output.Add("due_dt", result2.AddMonths(3).ToString("dd/MM/yyy"));
                    }
                    else
                    {
                        output.Add("due_dt", "31/12/2018");
                    }
                }
            }
            return output;
        }

        /// <summary>
        /// Builds a JSON object as text from the file summary. It starts with an empty "Abc" array
        /// and appends one property per requested section that has data, then closes it. For
        /// actions {"tds"} with data the result looks like {"Abc":[], "tds": [...]}.
        /// </summary>
        public string GETGSTR_7_8_2X(string[] action)
        {
            string result = "{\"Abc\":[]";
            string temp = "";

            temp = GSTACT.GSTTraversing("Get_File_Summary", dic);
            // Any occurrence of "error" in the raw summary text aborts, and the whole response
            // becomes the exception message.
            if (temp.Contains("error"))
            {
                throw new Exception(temp);
            }
            JObject file_summary = (JObject)JsonConvert.DeserializeObject(temp);

            if (file_summary.Property("status").Value.ToString() == "1" && file_summary.Property("data") != null)
            {
                foreach (string ac in action)
                {
                    JObject datajo = (JObject)file_summary.Property("data").Value;
                    // A section counts as present either directly under data or under
                    // data.summary. dic["action"] is set to the section before each Get_File_Data
                    // call.
                    if (datajo.Property(ac) != null)
                    {
                        dic["action"] = ac;
                        temp = GSTACT.GSTTraversing("Get_File_Data", dic);
                        JObject val = (JObject)JsonConvert.DeserializeObject(temp);
                        if (!temp.Contains("error") && val != null)
                        {
                            JObject tempdatajo;
                            // The section may sit at the top level of the data answer or inside
                            // its "data" object; both shapes are accepted here.
                            if (val.Property(ac) != null)
                            {
                                tempdatajo = val;
                            }
                            else
                            {
                                tempdatajo = (JObject)val.Property("data").Value;
                            }

                            if (tempdatajo.Property(ac) != null)
                            {
                                temp = tempdatajo.Property(ac).Value.ToString();
                                result += ", \"" + ac + "\": " + temp;
                            }
                            // Processed records are appended as a second property with the same
                            // section name when present.
                            if (tempdatajo.Property("processed") != null)
                            {
                                JObject processed = (JObject)tempdatajo.Property("processed").Value;
                                if (processed.Property(ac) != null)
                                {
                                    temp = processed.Property(ac).Value.ToString();
                                    result += ", \"" + ac + "\": " + temp;
                                }
                            }
                        }
                    }
                    else if (datajo.Property("summary") != null && ((JObject)datajo.Property("summary").Value).Property(ac) != null)
                    {
                        dic["action"] = ac;
                        temp = GSTACT.GSTTraversing("Get_File_Data", dic);
                        JObject val = (JObject)JsonConvert.DeserializeObject(temp);
                        if (!temp.Contains("error") && val != null)
                        {
                            JObject tempdatajo = (JObject)val.Property("data").Value;

                            if (tempdatajo.Property(ac) != null)
                            {
                                temp = tempdatajo.Property(ac).Value.ToString();
                                result += ", \"" + ac + "\": " + temp;
                            }
                            if (tempdatajo.Property("processed") != null)
                            {
                                JObject processed = (JObject)tempdatajo.Property("processed").Value;
                                if (processed.Property(ac) != null)
                                {
                                    temp = processed.Property(ac).Value.ToString();
                                    result += ", \"" + ac + "\": " + temp;
                                }
                            }
                        }
                    }
                }
            }
            result += "}";
            return result;
        }

        /// <summary>
        /// Adds the b2bor, b2br, b2bur and imps arrays from each response's data.procRecord, and
        /// outsupply from data, to JOoutput. A section is skipped when its status is not "1" or its
        /// array is missing. JOoutput must not already hold these keys, because JObject.Add throws
        /// on duplicates.
        /// </summary>
        public void GETGSTR_4X(ref JObject JOoutput)
        {
            JObject val = (JObject)JsonConvert.DeserializeObject(GSTACT.GSTTraversing("Get_File_Data_4x_b2bor", dic));
            if (val.Property("status").Value.ToString() == "1" && val.Property("data") != null 
                && ((JObject)((JObject)val.Property("data").Value).GetValue("procRecord")) != null)
            {
                JObject procRecord = (JObject)((JObject)val.Property("data").Value).Property("procRecord").Value;
                if (procRecord.GetValue("b2bor") != null)
                {
                    JOoutput.Add("b2bor", (JArray)procRecord.Property("b2bor").Value);
                }
            }
            val = (JObject)JsonConvert.DeserializeObject(GSTACT.GSTTraversing("Get_File_Data_4x_b2br", dic));
            if (val.Property("status").Value.ToString() == "1" && val.Property("data") != null
                && ((JObject)((JObject)val.Property("data").Value).GetValue("procRecord")) != null)
            {
                JObject procRecord = (JObject)((JObject)val.Property("data").Value).Property("procRecord").Value;
                if (procRecord.GetValue("b2br") != null)
                {
                    JOoutput.Add("b2br", (JArray)procRecord.Property("b2br").Value);
                }
            }
            val = (JObject)JsonConvert.DeserializeObject(GSTACT.GSTTraversing("Get_File_Data_4x_b2bur", dic));
            if (val.Property("status").Value.ToString() == "1" && val.Property("data") != null 
                && ((JObject)((JObject)val.Property("data").Value).GetValue("procRecord")) != null)
            {
                JObject procRecord = (JObject)((JObject)val.Property("data").Value).Property("procRecord").Value;
                if (procRecord.GetValue("b2bur") != null)
                {
                    JOoutput.Add("b2bur", (JArray)procRecord.Property("b2bur").Value);
                }
            }
            val = (JObject)JsonConvert.DeserializeObject(GSTACT.GSTTraversing("Get_File_Data_4x_imps", dic));
            if (val.Property("status").Value.ToString() == "1" && val.Property("data") != null 
                && ((JObject)((JObject)val.Property("data").Value).GetValue("procRecord")) != null)
            {
                JObject procRecord = (JObject)((JObject)val.Property("data").Value).Property("procRecord").Value;
                if (procRecord.GetValue("imps") != null)
                {
                    JOoutput.Add("imps", (JArray)procRecord.Property("imps").Value);
                }
            }
            val = (JObject)JsonConvert.DeserializeObject(GSTACT.GSTTraversing("Get_File_Data_4x_InwardDetails", dic));
            if (val.Property("status").Value.ToString() == "1" && val.Property("data") != null)
            {
                JObject data = (JObject)val.Property("data").Value;
                if (data.GetValue("outsupply") != null)
                {
                    JOoutput.Add("outsupply", (JArray)data.Property("outsupply").Value);
                }
            }
        }
        /// <summary>
        /// For each GSTR-6A section it fetches every counterparty's supplier detail, with STIN and
        /// cfp taken from the counterparty list. The collected records are stored as {section:
        /// [...]} through repGSTR1JSON, keyed by section, Period and formno. Sections with no
        /// counterparties or no successful fetch store nothing.
        /// </summary>
        public void GETGSTR_6A()
        {
            foreach (string action in new[] { "b2b", "b2ba", "cdn", "cdna" })
            {
                dic["sec"] = action;
                JObject val = (JObject)JsonConvert.DeserializeObject(GSTACT.GSTTraversing("Get_File_Data_6A", dic));
                #region Save Data
                if (val.Property("cpty") != null)
                {
                    JArray cptyListArray = (JArray)val.Property("cpty").Value;
                    JArray cptyArray = new JArray();
                    foreach (JObject cptyList in ((JToken)cptyListArray).Children())
                    {
                        try
                        {
                            dic["STIN"] = cptyList.Property("stin").Value.ToString();
                            dic["cfp"] = cptyList.Property("cfp").Value.ToString();
                            // A response with error_cd is skipped. dv.First.First.First takes the
                            // first property, then its value, then that value's first child, which
                            // is the record kept.
                            JObject dv = (JObject)JsonConvert.DeserializeObject(GSTACT.GSTTraversing("Get_File_Data_6A_supplier", dic));
                            if (dv.Property("error_cd") == null)
                            {
                                cptyArray.Add(dv.First.First.First);
                            }
                        }
                        catch
                        {
                        }
                    }
                    if (cptyArray.Count > 0)
                    {
                        JObject output = new JObject();
                        output.Add(action, cptyArray);
                        new repGSTR1JSON().Insert(action, JsonConvert.SerializeObject(output), dic["Period"], dic["formno"].ToString());
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Walks the section summary and, for each section with a non-zero rc and a counterparty
        /// list, fetches every counterparty's records. ISD sections are gathered into eligible and
        /// ineligible lists and stored once at the end under "isd". Every other section is stored
        /// under its own name through repGSTR1JSON.
        /// </summary>
        public void GETGSTR_6()
        {
            JArray elgst = new JArray(), inelgst = new JArray();
            foreach (JObject section_summaryJson in ((JArray)GSTACT.GSTTraversing("Get_File_Data_6_mainsummary", dic, true).Property("section_summary").Value).Children())
            {
                if (section_summaryJson.Property("rc").Value.ToString() != "0" && section_summaryJson.Property("cpty_sum") != null)
                {
                    string sec_nm = section_summaryJson.Property("sec_nm").Value.ToString().ToLower();
                    JArray cptyListArray = (JArray)section_summaryJson.Property("cpty_sum").Value;
                    JArray cptyArray = new JArray();
                    // Any section name containing "isd" goes down this path; names that also
                    // contain "ur" are skipped entirely.
                    if (sec_nm.Contains("isd"))
                    {
                        if (!sec_nm.Contains("ur"))
                        {
                            foreach (JObject cptyList in ((JToken)cptyListArray).Children())
                            {
                                try
                                {
                                    dic["STIN"] = cptyList.Property("ctin").Value.ToString();
                                    dic["itctype"] = "e";
                                    // Names starting with "ie" are ineligible ("ine"), all others
                                    // eligible ("e"). doctyp is URL-encoded text, with "cdn" in
                                    // the name selecting credit notes.
                                    if (sec_nm.StartsWith("ie"))
                                    {
                                        dic["itctype"] = "ine";
                                    }
                                    dic["doctyp"] = "%20Invoice";
                                    if (sec_nm.Contains("cdn"))
                                    {
                                        dic["doctyp"] = "%20Credit%20Note";
                                    }
                                    // Among ISD names, these four are skipped, these four are
                                    // fetched, and any other ISD name is ignored. The continue
                                    // only moves to the next counterparty.
                                    if (sec_nm == "eisdat" || sec_nm == "ieisdat" || sec_nm == "ieisdcnat" || sec_nm == "eisdcnat")
                                    {
                                        continue;
                                    }
                                    else if (sec_nm == "ieisdcnt" || sec_nm == "eisdt" || sec_nm == "ieisdt" || sec_nm == "eisdcnt")
                                    {
                                        JObject dv = (JObject)JsonConvert.DeserializeObject(GSTACT.GSTTraversing("Get_File_Data_6_isd", dic));
                                        if (dv.Property("error_cd") == null)
                                        {
                                            if (sec_nm.StartsWith("ie"))
                                            {
                                                inelgst.Add(dv.First.First.First);
                                            }else
                                            {
                                                elgst.Add(dv.First.First.First);
                                            }
                                            }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    else
                    {
                        // Every 't' is removed from the section name before it builds the action
                        // name and storage key, for example a name "b2bt" becomes "b2b".
                        sec_nm = sec_nm.Replace("t", "");
                        foreach (JObject cptyList in ((JToken)cptyListArray).Children())
                        {
                            try
                            {
                                dic["STIN"] = cptyList.Property("ctin").Value.ToString();
                                JObject dv = (JObject)JsonConvert.DeserializeObject(GSTACT.GSTTraversing("Get_File_Data_6_" + sec_nm, dic));
                                if (dv.Property("error_cd") == null)
                                {
                                    cptyArray.Add(dv.First.First.First);
                                }
                            }
                            catch
                            {
                            }
                        }
                        if (cptyArray.Count > 0)
                        {
                            JObject output = new JObject();
                            output.Add(sec_nm, cptyArray);
                            new repGSTR1JSON().Insert(sec_nm, JsonConvert.SerializeObject(output), dic["Period"], dic["formno"].ToString());
                        }
                    }
                    
                }
            }
            #region Save Data
            // ISD records from all sections are stored in one row as {"isd": {"elglst": [...],
            // "inelglst": [...]}}, each list included only when non-empty.
            if (elgst.Count > 0 || inelgst.Count > 0)
            {
                JObject isd = new JObject();
                if (elgst.Count > 0)
                {
                    isd.Add("elglst", elgst);
                }
                if (inelgst.Count > 0)
                {
                    isd.Add("inelglst", inelgst);
                }
                JObject output = new JObject();
					output.Add("isd", isd);
                new repGSTR1JSON().Insert("isd", JsonConvert.SerializeObject(output), dic["Period"], dic["formno"].ToString());
            }
            #endregion
        }

        /// <summary>
        /// Reads the CMP08 statement for the quarter and returns table 3 as an array, "[]" for a
        /// nil return, or the initial placeholder text for any status other than "1" or "0". The
        /// raw answer is also passed back through Mainresult.
        /// </summary>
        public string GETGSTR_cmp08(ref string Mainresult)
        {
            
            string result = "{\"Abc\":[]";
            string temp = "";
            int strmonth = Convert.ToInt32(dic["Period"].ToString());
            int stryear = Convert.ToInt32(dic["fyear"].ToString());
            // This first call runs with retprd still holding the quarter code from the
            // constructor, and its result is overwritten by the next call.
            temp = GSTACT.GSTTraversing("Get_File_Data_cmp08_1", dic);
            // The quarter code becomes its last month: 15 gives 12, 14 gives 9, 13 gives 6,
            // anything else 3. Example: Period 15 and fyear 2019 give retprd "122019"; Period 16
            // gives "032020".
            int stromonth = (strmonth == 15) ? 12 : (strmonth == 14) ? 9 : (strmonth == 13) ? 6 : 3;
            dic["retprd"] = stromonth.ToString().PadLeft(2, '0') + ((stromonth < 4) ? stryear + 1 : stryear).ToString();
            temp = GSTACT.GSTTraversing("Get_File_Data_cmp08_2", dic);
            JObject file_summary = (JObject)JsonConvert.DeserializeObject(temp);
            if (file_summary.Property("status").Value.ToString() == "1" && file_summary.Property("data") != null)
            {
                Mainresult = temp;
                
                if (((JObject)((JObject)file_summary.Property("data").Value).GetValue("table3")) != null)
                {
                    JObject table3 = (JObject)((JObject)file_summary.Property("data").Value).Property("table3").Value;
                    // editable and status are removed so table3 holds only the three row objects.
                    if (table3.Property("editable") != null) table3.Property("editable").Remove();
                    if (table3.Property("status") != null) table3.Property("status").Remove();
                    JArray jo1 = new JArray();
                    JObject jo2 = (JObject)table3.Property("out_sup").Value;
                    JObject jo3 = (JObject)table3.Property("in_sup").Value;
                    JObject jo4 = (JObject)table3.Property("intr_pay").Value;
                    // Each row is tagged with its own key as stype before being put in the array.
                    // The in_sup and intr_pay objects added below are the same instances that were
                    // tagged.
                    jo2.Add("stype", "out_sup");
                    jo3.Add("stype", "in_sup");
                    jo4.Add("stype", "intr_pay");
                    jo1.Add(jo2);
                    jo1.Add((JObject)table3.Property("in_sup").Value);
                    jo1.Add((JObject)table3.Property("intr_pay").Value);
                    result = jo1.ToString();                            
                }
                else if (((JObject)file_summary.Property("data").Value).Property("isnil").Value.ToString() == "Y")
                {
                    result = "[]";
                }
                else
                {
                    throw new Exception("Not Data Found");
                }
            }
            else if(file_summary.Property("status").Value.ToString() == "0")
            {
                throw new Exception(((JObject)file_summary.Property("error").Value).Property("message").Value.ToString());
            }
            return result;
        }

        /// <summary>
        /// Returns the quarterly-return preference for the current financial year as a list of
        /// {quarter, preference}. It throws when the portal reports an error or the year is not
        /// offered.
        /// </summary>
        public JObject GETOptQtrRet()
        {
            JObject output = new JObject();
            
            // fyear is replaced with HandlerCommon.Finyear, so any year given to the constructor
            // is ignored here and in later calls on this instance.
            dic["fyear"] = HandlerCommon.Finyear.ToString();
            GSTACT.GSTTraversing("dash1", dic);
            GSTACT.GSTTraversing("Get_ProfileInfo", dic);
            GSTACT.GSTTraversing("dash2", dic);

            JObject preyear = GSTACT.GSTTraversing("Get_Pre_Year", dic, true);
            if (preyear.Property("error") != null)
            {
                throw new Exception((string)preyear.Property("error").Value);
            }
            if (Check_Pre_Year((JArray)preyear.Property("fy").Value))
            {
                JArray pre_year_detail = (JArray)GSTACT.GSTTraversing("Get_Pre_Data", dic, true).Property("quarters").Value;
                JArray data = new JArray();
                foreach(JObject pre_year_detail_record in ((JToken)pre_year_detail).Children())
                {
                    JObject quarterdata = new JObject();
                    quarterdata.Add("quarter", pre_year_detail_record.Property("quarter").Value);
                    quarterdata.Add("preference", pre_year_detail_record.Property("profile").Value);
                    data.Add(quarterdata);
                }
                output.Add("response", data);
                
            }
            else
            {
                throw new Exception("Return Preference (" + dic["fyear"].ToString() + ") no Available.");
            }
            return output;
        }

        /// <summary>
        /// Sets the quarterly-return preference for the current financial year from
        /// HandlerCommon.nvc values. An empty answer or an error.message in the answer throws. Like
        /// GETOptQtrRet, it overwrites dic["fyear"].
        /// </summary>
        public void SETOptQtrRet()
        {
            dic["fyear"] = HandlerCommon.Finyear.ToString();
            GSTACT.GSTTraversing("dash1", dic);
            GSTACT.GSTTraversing("Get_ProfileInfo", dic);
            GSTACT.GSTTraversing("dash2", dic);

            JObject preyear = GSTACT.GSTTraversing("Get_Pre_Year", dic, true);
            if (Check_Pre_Year((JArray)preyear.Property("fy").Value))
            {
                Dictionary<string, string> results = new Dictionary<string, string>();
                results.Add("gstin", dic["GSTIN"]);
                // fy is the start year, a dash, then the last two digits of the next year: Finyear
                // 2019 gives "2019-20".
                results.Add("fy", HandlerCommon.Finyear + "-" + Convert.ToString(HandlerCommon.Finyear + 1).Substring(2, 2));
                results.Add("quarter", HandlerCommon.nvc["quarter"]);
                results.Add("preference", HandlerCommon.nvc["preference"]);

                dic["PostData"] = JsonConvert.SerializeObject(results);

                string pre_year_detail = GSTACT.GSTTraversing("Set_Pre_Data", dic);
                string error = null;
                JObject res = null;
                if (!string.IsNullOrEmpty(pre_year_detail))
                {
                    res = (JObject)JsonConvert.DeserializeObject(pre_year_detail);
                    if (res.Property("error") != null)
                    {
                        error = ((JObject)res.Property("error").Value).Value<string>("message");
                    }
                }
                else
                {
                    error = "No response from GSTN";
                }
                if (error != null) 
                {                                   
                    throw new Exception(error);
                }

            }
            else
            {
                throw new Exception("Return Preference (" + dic["fyear"].ToString() + ") no Available.");
            }
        }

        /// <summary>
        /// True when any listed year starts with fyear; the loop has no break, so every entry is
        /// read, and the result does not depend on the order of entries.
        /// </summary>
        private bool Check_Pre_Year(JArray data)
        {            
            bool yearbool = false;
            foreach (JToken jo in ((JToken)data).Children())
            {   
                string year = (string)jo;
                if (dic["fyear"].ToString() == year.Substring(0, 4))
                {
                    yearbool = true;
                }
            }
            return yearbool;
        }

        #endregion

        #region Online Form
        /// <summary>
        /// Fetches data of a non-return form chosen by FormId: "4" (TRAN-1), "11" (ITC-04), "19"
        /// (DRC-03) or "17" (GSTR10). It returns JSON text or throws a "not Filed" or "not Found"
        /// message. Any other FormId returns "".
        /// </summary>
        public string onlineform(string FormId, DataSet ds)
        {
            string result = "";
            // Each row of the "Mandetory" table becomes a dic entry. Rows may overwrite existing
            // keys such as GSTIN or retprd, and later rows win over earlier ones.
            foreach (DataRow oRow in ds.Tables["Mandetory"].Rows)
            {
                dic[oRow["ElementName"].ToString()] = oRow["ElementData"].ToString();
            }
            if (FormId == "4")
            {
                JObject JOoutput1 = (JObject)JsonConvert.DeserializeObject(GSTACT.OtherForms("TRN1_fileStatus", dic, new string[] { }));
                if (JOoutput1.Property("status").Value.ToString() == "FIL")
                {
                    // For a filed TRAN-1, retprd and GSTIN are taken from the status answer. The
                    // six table answers are then joined into one JSON array text.
                    dic["retprd"] = JOoutput1.Property("fp").Value.ToString();
                    dic["GSTIN"] = JOoutput1.Property("gstin").Value.ToString();
                    string r1 = GSTACT.OtherForms("TRN1_Data", dic, new string[] { "5A" });
                    string r2 = GSTACT.OtherForms("TRN1_Data", dic, new string[] { "5B" });
                    string r3 = GSTACT.OtherForms("TRN1_Data", dic, new string[] { "5C" });
                    string r4 = GSTACT.OtherForms("TRN1_Data", dic, new string[] { "7A" });
                    string r5 = GSTACT.OtherForms("TRN1_Data", dic, new string[] { "7B" });
                    string r6 = GSTACT.OtherForms("TRN1_Data", dic, new string[] { "7C" });
                    result = "[" + r1 + "," + r2 + "," + r3 + "," + r4 + "," + r5 + "," + r6 + "]";
                }
                else
                {
                    throw new Exception("TRAN-1 not Filed");
                }
            }
            else if (FormId == "11")
            {
                int retperiod = 0;
                // The quarter label maps to a period code: Apr-Jun 13, Jul-Sep 14, Oct-Dec 15,
                // Jan-Mar 16, Apr-Sep 17, Oct-Mar 18. An unknown label leaves 0.
                switch (dic["Quarter"].ToString())
                {
                    case "Apr-Jun":
                        retperiod = 13;
                        break;
                    case "Jul-Sep":
                        retperiod = 14;
                        break;
                    case "Oct-Dec":
                        retperiod = 15;
                        break;
                    case "Jan-Mar":
                        retperiod = 16;
                        break;
                    case "Apr-Sep":
                        retperiod = 17;
                        break;
                    case "Oct-Mar":
                        retperiod = 18;
                        break;
                }
                int year = Convert.ToInt32(dic["Year"].ToString().Substring(0, 4));
                // Same retprd rule as the constructor. Year "2019-20" with Apr-Jun gives "132019";
                // an unknown label (0) gives "002020".
                dic["retprd"] = retperiod.ToString().PadLeft(2, '0') + ((retperiod < 4) ? year + 1 : year).ToString();
                // The period must appear as a substring of the dropdown answer text, or the method
                // throws.
                if (GSTACT.OtherForms("ITC4_dropdown", dic, new string[] { }).Contains(dic["retprd"]))
                {
                    JObject JOoutput1 = (JObject)JsonConvert.DeserializeObject(GSTACT.OtherForms("ITC4_fileStatus", dic, new string[] { }));
                    if (JOoutput1.Property("status").Value.ToString() == "1")
                    {
                        string status = ((JObject)JsonConvert.DeserializeObject(JOoutput1.Property("data").Value.ToString()))
                            .Property("fileStatus").Value.ToString();
                        JObject JOoutput2 = (JObject)JsonConvert.DeserializeObject(GSTACT.OtherForms("ITC4_summary", dic, new string[] { }));
                        if (JOoutput1.Property("status").Value.ToString() == "1")
                        {
                            JObject data = (JObject)JsonConvert.DeserializeObject(JOoutput2.Property("data").Value.ToString());
                            result = "";
                            // Each non-zero table count adds ",<table JSON>". The leading comma is
                            // then dropped and brackets are added, so two tables give "[A,B]" and
                            // none leaves "".
                            if (data.Property("m2jNoOfChallanRec") != null && data.Property("m2jNoOfChallanRec").Value.ToString() != "0")
                            {
                                result = "," + GSTACT.OtherForms("ITC4_tablefour", dic, new string[] { });
                            }
                            if (data.Property("table5A_no") != null && data.Property("table5A_no").Value.ToString() != "0")
                            {
                                result += "," + GSTACT.OtherForms("ITC4_tablefive5a", dic, new string[] { });
                            }
                            if (data.Property("table5B_no") != null && data.Property("table5B_no").Value.ToString() != "0")
                            {
                                result += "," + GSTACT.OtherForms("ITC4_tablefive5b", dic, new string[] { });
                            }
                            if (data.Property("table5C_no") != null && data.Property("table5C_no").Value.ToString() != "0")
                            {
                                result += "," + GSTACT.OtherForms("ITC4_tablefive5c", dic, new string[] { });
                            }
                            if (result != "")
                            {
                                result = "[" + result.Substring(1) + "]";
                            }
                        }
                        else
                        {
                            throw new Exception("ITC04 not Filed");
                        }
                    }
                    else
                    {
                        throw new Exception("ITC04 not Filed");
                    }
                }
                else
                {
                    throw new Exception("ITC04 not available for Selected Period");
                }
            }
            else if (FormId == "19")
            {
                // The case type and date range come from the Mandetory rows under the keys
                // up_type, fdt and tdt.
                dic["PostData"] = "{\"caseTypeCd\":\"" + dic["up_type"] + "\",\"startDate\":\"" + dic["fdt"] + "\",\"endDate\":\"" + dic["tdt"] + "\"}";
                JArray JOoutput1 = (JArray)JsonConvert.DeserializeObject(GSTACT.OtherForms("DRC03", dic, new string[] { "1" }));
                if (((JContainer)JOoutput1).Count > 0)
                {
                    foreach (JObject Joobject in ((JToken)JOoutput1).Children())
                    {
                        // The first case whose caseTypeCd matches up_type supplies its
                        // appItem.itemJson, which is parsed and reduced to vp.pysum. No match
                        // leaves "" without throwing.
                        if (HandlerCommon.JOVal(Joobject, "caseTypeCd") == dic["up_type"])
                        {
                            result = ((JObject)((JObject)((JObject)JsonConvert.DeserializeObject(HandlerCommon.JOVal((JObject)Joobject.Property("appItem").Value, "itemJson", true))).Property("vp").Value).Property("pysum").Value).ToString();
                            break;
                        }
                    }
                }
                else
                {
                    throw new Exception("DRC-03 not Found in Select Period.");
                }
            }
            else if (FormId == "17")
            {
                JObject JOoutput1 = (JObject)JsonConvert.DeserializeObject(GSTACT.OtherForms("GSTR10", dic, new string[] { "summary" }));
                if (JOoutput1.Property("status").Value.ToString() == "1")
                {
                    JObject JO = (JObject)JsonConvert.DeserializeObject(JOoutput1.Property("data").Value.ToString());
                    // A non-empty filingDt is required; its value and the arn are copied into the
                    // address object returned below.
                    string filingDt = HandlerCommon.JOVal(JO, "filingDt", true);
                    string FilingTranNo = HandlerCommon.JOVal(JO, "arn", true);
                    if (!string.IsNullOrEmpty(filingDt))
                    {
                        string[] period = JO.Property("cal_dt").Value.ToString().Split('-');
                        dic["retprd"] = period[1].ToString() + period[2].ToString();
                        JObject JOoutput2 = (JObject)JsonConvert.DeserializeObject(GSTACT.OtherForms("GSTR10", dic, new string[] { "status" }));
                        if (JOoutput2.Property("status").Value.ToString() == "1")
                        {
                            if (((JObject)JsonConvert.DeserializeObject(JOoutput2.Property("data").Value.ToString())).Property("status").Value.ToString() == "FIL")
                            {
                                JObject address = (JObject)JsonConvert.DeserializeObject(JO.Property("addr").Value.ToString());
                                address.Add("gstin", JO.Property("gstin").Value.ToString());
                                address.Add("legal_nam", JO.Property("legal_nam").Value.ToString());
                                address.Add("trade_nam", JO.Property("trade_nam").Value.ToString());
                                address.Add("cal_odr_no", JO.Property("cal_odr_no").Value.ToString());
                                address.Add("cal_odr_dt", JO.Property("cal_odr_dt").Value.ToString());
                                address.Add("cal_dt", JO.Property("cal_dt").Value.ToString());
                                address.Add("FilingDate", filingDt);
                                address.Add("FilingTranNo", FilingTranNo);
                                // The result is a one-element array holding {"addr": ...}, with
                                // the registration and filing fields added to the address object.
                                result = "[{ \"addr\" :" + address.ToString() + "}]";
                            }
                            else
                            {
                                throw new Exception("GSTR10 not Filed");
                            }
                        }
                        else
                        {
                            throw new Exception("GSTR10 not Filed");
                        }
                    }
                    else
                    {
                        throw new Exception("GSTR10 not Filed");
                    }
                }
            }

            return result;
        }
        #endregion
        #region All Check Oprations

        /// <summary>
        /// Looks up another taxpayer's GSTIN and returns its details with a parsed principal
        /// address. The comma-separated adr string is read right to left into pin code, state,
        /// district, location, street, building name, floor and building number.
        /// </summary>
        public JObject GSTINDetail(string CheckGSTIN)
        {
            string r = "";

            GSTACT.GSTTraversing("dash1", dic);
            GSTACT.GSTTraversing("dash2", dic);
            dic["PostData"] = "{\"gstin\":\"" + CheckGSTIN + "\"}";
            r = GSTACT.GSTTraversing("Get_GSTINinfo", dic);
            string socketTemp = GSTACT.GSTTraversing("Get_GSTINAddress", dic);

            JObject joResult = (JObject)JsonConvert.DeserializeObject(r);
            JObject joResult1 = (JObject)JsonConvert.DeserializeObject(socketTemp);


            if (!HandlerCommon.IsNullOrEmpty(joResult1["pradr"]))
            {
                JObject tempJo = (JObject)joResult1.Property("pradr").Value;
                JObject adrJo = new JObject();

                // Parsing runs from the end. A last part of exactly six characters is taken as
                // pncd; after it, each field takes the next part leftwards while any remain.
                // Example "A, B, C, D, E, 123456": pncd 123456, stcd E, dst D, loc C, st B, bnm A,
                // and no flno or bno. Parts left of the eighth from the end are dropped.
                string[] adrArr = HandlerCommon.JOVal(tempJo, "adr").Split(',');

                int length = adrArr.Length;
                if (length > 0)
                {
                    if (adrArr[length - 1].Trim().Length == 6)
                    {
                        --length;
                        adrJo.Add("pncd", adrArr[length].Trim());
                    }
                }
                if (length > 0)
                {
                    --length;
                    adrJo.Add("stcd", adrArr[length].Trim());
                }
                if (length > 0)
                {
                    --length;
                    adrJo.Add("dst", adrArr[length].Trim());
                }
                if (length > 0)
                {
                    --length;
                    adrJo.Add("loc", adrArr[length].Trim());
                }
                if (length > 0)
                {
                    --length;
                    adrJo.Add("st", adrArr[length].Trim());
                }
                if (length > 0)
                {
                    --length;
                    adrJo.Add("bnm", adrArr[length].Trim());
                }
                if (length > 0)
                {
                    --length;
                    adrJo.Add("flno", adrArr[length].Trim());
                }
                if (length > 0)
                {
                    --length;
                    adrJo.Add("bno", adrArr[length].Trim());
                }
                adrJo.Add("city", "");

                // pradr must already contain an "addr" property, because Property("addr") returns
                // null otherwise and setting Value on it throws.
                tempJo.Property("addr").Value = adrJo;
                joResult.Add("pradr", tempJo);
            }

            return joResult;
        }
        /// <summary>
        /// Static lookup with its own dictionary and GstOnlineActivity, using HandlerCommon.codeno.
        /// It returns the "n" array of the first element of data, or null when data is empty.
        /// </summary>
        public static JArray GetDistrict(string StateCode)
        {
            JArray districtdata = null;
            GstOnlineActivity obj = new GstOnlineActivity();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["Statecode"] = StateCode;
            dic["codeno"] = HandlerCommon.codeno;
            JArray Districts = (JArray)((JObject)JsonConvert.DeserializeObject(obj.GSTTraversing("Get_District", dic))).Property("data").Value;
            if (((JContainer)Districts).Count > 0)
            {
                districtdata = (JArray)((JObject)((JToken)Districts).First).Property("n").Value;
            }
            return districtdata;
        }
        /// <summary>
        /// Same pattern as GetDistrict but with the Get_Ward action: the first data element's "n"
        /// array, or null when data is empty.
        /// </summary>
        public static JArray GetWard(string StateCode)
        {
            JArray warddata = null;
            GstOnlineActivity obj = new GstOnlineActivity();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["Statecode"] = StateCode;
            dic["codeno"] = HandlerCommon.codeno;
            JArray Wards = (JArray)((JObject)JsonConvert.DeserializeObject(obj.GSTTraversing("Get_Ward", dic))).Property("data").Value;
            if (((JContainer)Wards).Count > 0)
            {
                warddata = (JArray)((JObject)((JToken)Wards).First).Property("n").Value;
            }
            return warddata;
        }

        #endregion
    }
}
