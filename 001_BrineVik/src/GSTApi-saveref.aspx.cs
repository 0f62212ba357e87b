/*
 * Answers GST return-filing requests from a browser page: Page_Load dispatches on the RqType query
 * value and replies with plain text, JSON or file contents. Most branches open a per-year database
 * connection and call stored procedures to record portal API calls and their responses, save
 * reference ids, quarterly preferences, summaries and reminder notes, or read them back.
 * GETRETSTATUS is the largest branch: it loads registration details, due dates, filing entries and
 * the API-call log into a GSTRObj, fills one GSTRStatus per form through GetGSTR, builds an HTML
 * home status line and returns the object as JSON. State is shared through the session (GstCodeNo,
 * GSTIN, file tags), the application cache, a cookie and text files beside the page, and
 * WriteInLog appends to a daily log. Each matching branch finishes by ending the response or
 * returning, so one request is answered by one branch.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvraNia.CommFunctions;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Newtonsoft.Json;
using System.Collections.Specialized;
using System.Net;
using System.Diagnostics;

/// <summary>
/// Page driven only by query-string requests; IRequiresSessionState gives it read-write session
/// access, which nearly every branch needs for GstCodeNo and the other keys it reads or sets.
/// </summary>
public class BrineVik_GSTApi_saveref : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    //to get input parameters
    NameValueCollection q;

    //to search for input values in query string
    protected void Page_Load(object sender, EventArgs e) //on page load
    {
        // Copied because Request.QueryString is read-only; SAVEREMINDER calls Add on this
        // collection, which the original would reject.
        q = new NameValueCollection(Request.QueryString);

        if (q.Count > 0)
        {
            if (q["RqType"] == "updateretstatus")
            {
                // Every update request is appended raw to pt.txt beside the page before any check,
                // whether or not retstatus is 1.
                System.IO.File.AppendAllText(Server.MapPath("pt.txt"), "\r\n" + Request.QueryString.ToString());
                int i = 0;
                // Only retstatus 1 touches the database; otherwise i stays 0 and the reply is
                // OK~0.
                if (q["retstatus"] == "1")
                {
                    dataConnSQL con2 = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(q["year"]));
                    // QType 505 with the period and form; the session code number is preferred and
                    // the codeno query value is read only when the session has none.
                    i = con2.ExecNonQry("usp_gst_apicall", "@QType~@returnperiod~@form~@CodeNO", 505, q["period"], q["formno"], Session["GstCodeNo"] != null ? Session["GstCodeNo"].ToString() : q["codeno"].ToString());
                }

                Response.Clear();
                // Reply carries whatever ExecNonQry returned after the tilde.
                Response.Write("OK~" + i);
                Response.End();
            }
            else if (q["RqType"] == "GETOLDRETURNS")
            {
                // Works out a month range on the scale SAVEREFERENCE stores as quarter for monthly
                // returns, where April..December are 8..16 and January..March are 17..19, then
                // shifts back by 4 before replying.
                string codeno = Session["GstCodeNo"].ToString();
                string mth = q["period"];
                string yr = q["year"];
                dataConnSQL conN = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(yr));
                DataSet dsBasicDetails;
                // QType 1 with the financial year as text, so year 2018 is passed as 2018-2019.
                dsBasicDetails = conN.FillDataset("usp_gst_getbasicdetails", "@Qtype~@codeno~@years", 1, codeno, yr + "-" + (Convert.ToInt32(yr) + 1).ToString());

                string result = "";
                int startmth = 0;
                // A period that does not parse leaves startmth at 0.
                System.Int32.TryParse(mth, out startmth);
                int minm = startmth;
                // Default upper limit is 8 on the stored scale, or 11 for a year starting with
                // 2017.
                int maxm = 8; if (yr.StartsWith("2017")) maxm = 11;
                result += startmth.ToString() + "~";
                // Worked example: period 2 becomes 14 here and 18 after adding 4; period 5 stays 5
                // and becomes 9.
                if (startmth < 4) startmth = startmth + 12;
                result += startmth.ToString() + "~";
                startmth = startmth + 4;
                result += startmth.ToString() + "~";
                minm = startmth;
                if (dsBasicDetails.Tables.Count > 0 && dsBasicDetails.Tables[0].Rows.Count > 0)
                {
                    // Highest stored monthly entry (quarter above 7, so quarterly codes 1..5 are
                    // left out) below the requested month; for requested 9 with an entry at 8 this
                    // gives 8. Compute yields DBNull when nothing matches, whose text fails
                    // TryParse, leaving 0 and keeping the default upper limit.
                    object oret = dsBasicDetails.Tables[0].Compute("max(quarter)", "quarter>7 and quarter<" + startmth.ToString());
                    result += startmth.ToString() + "~";
                    startmth = 0;
                    System.Int32.TryParse(oret.ToString(), out startmth);
                    result += startmth.ToString() + "~";
                    if (startmth > 0) maxm = startmth;
                }
                // Back to month numbers: 9 gives 5 and 8 gives 4, so period 5 of 2018 with an
                // earlier April entry replies 5~4; January..March come back as 13..15.
                if (minm > 4) minm -= 4;
                if (maxm > 4) maxm -= 4;

                Response.Clear();
                Response.Write(minm + "~" + maxm);
                Response.End();


            }
            else if (q["RqType"] == "SETCOOKIE")
            {
                string yr = q["year"];
                // Remembers the chosen year in a response cookie; GETRETSTATUS sets the same
                // cookie.
                HttpContext.Current.Response.Cookies["ck_RbnDefVal_16" + "0001"].Value = yr;
                Response.Clear();
                Response.Write("OK");
                Response.End();
            }
            else if (q["RqType"] == "GETRETSTATUS")
            {

                // GstCodeNo must already be in the session; period and year select the return
                // being shown.
                string codeno = Session["GstCodeNo"].ToString() ;
                string mth = q["period"];
                string yr = q["year"];
                string frmno = q["Formno"];

                HttpContext.Current.Response.Cookies["ck_RbnDefVal_16" + "0001"].Value = yr;

                // Session accounting year as text, e.g. year 2019 gives 2019-2020.
                Session["Accounting_Year"] = yr + "-" + (Convert.ToInt16(yr) + 1).ToString();
                GSTRObj objj = new GSTRObj();
                // Today's position in the April-to-March year: February gives todayPeriod 11,
                // todayQtrPeriod 4 and todayYear one less than the calendar year.
                if (DateTime.Now.Month < 4)
                {
                    objj.todayPeriod = DateTime.Now.Month + 9;
                    objj.todayQtrPeriod = 4;
                    objj.todayYear = DateTime.Now.Year - 1;
                }
                else
                {
                    // April gives 1 and December gives 9; the quarter is 1 for April..June, 2 for
                    // July..September, 3 for October..December.
                    objj.todayPeriod = DateTime.Now.Month - 3;
                    if (DateTime.Now.Month <= 6) objj.todayQtrPeriod = 1;
                    else if (DateTime.Now.Month <= 9) objj.todayQtrPeriod = 2;
                    else if (DateTime.Now.Month <= 12) objj.todayQtrPeriod = 3;
                    objj.todayYear = DateTime.Now.Year;

                }
                string response = "";

                // FilingExeAvailable becomes 1 only when the signing tool file exists beside the
                // page; GETGSTSIGNTOOL serves that same file.
                if (System.IO.File.Exists(Server.MapPath("GSTSigner.exe"))) objj.FilingExeAvailable = "1";

                Session["GstRetStatus"] = null;
                if (Session["GstRetStatus"] != null) objj = (GSTRObj) Session["GstRetStatus"];
                else
                {
                    // Asks the procedure for all forms, whatever Formno the request carried.
                    frmno = "ALL";

                    //basic entry exist or not
                    dataConnSQL conN = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(yr));
                    DataSet oo;
                    // The code below reads five tables from this result by position: filing
                    // entries with FormNo, due dates by FormType, saved data by Form with svdt,
                    // the API-call log by Form and action, and registration details with quarter
                    // options.
                    oo = conN.FillDataset("usp_gst_getbasicdetails", "@codeno~@period~@year~@FormNo", codeno, mth, yr,frmno);
                    objj.CodeNo = codeno;

                    if (oo != null && oo.Tables.Count > 0)
                    {
                        // Every name here has a matching GSTRObj field reachable through GetGSTR,
                        // so each loop pass updates the object that is serialized.
                        string[] forms = ("GSTR1~GSTR2~GSTR3~GSTR3B~GSTR4~CMP08~GSTR6~GSTR7~GSTR8~GSTR9~GSTR9A~GSTR9C~GSTR2X~GSTR10~GSTR4X").Split('~');
                        DataView d1, d2, d3, d4, d5;
                        d1 = oo.Tables[0].DefaultView;
                        d2 = oo.Tables[1].DefaultView;
                        d3 = oo.Tables[2].DefaultView;
                        d4 = oo.Tables[3].DefaultView;
                        d5 = oo.Tables[4].DefaultView;
                        int isOptQtr = 0;
                        int isOptQtr1 = 0;
                        int isOptQtr2 = 0;
                        int isOptQtr3 = 0;
                        int isOptQtr4 = 0;
                        // Built as one n~1# or n~0# entry per quarter that has an option; Q1 set
                        // to Q and Q2 set to M give 1~1#2~0#.
                        objj.QMPLAvailable = "";
                        int auditorid = 0;
                        bool gstdtFlag = false;
                        // Placeholder only; gstdt is read only after gstdtFlag is set from a real
                        // Gstin_cnDate.
                        DateTime gstdt = DateTime.Now.AddYears(2);
                        // A month above 12 is replaced by 4 before building the date.
                        if (Convert.ToInt16(mth) >12) mth = "4";
                        // January..March belong to the second calendar year of the financial year:
                        // year 2019 with month 2 gives the first of February 2020.
                        DateTime dt = new DateTime(Convert.ToInt16(yr), Convert.ToInt16(mth), 1);
                        if (dt.Month < 4) dt = dt.AddYears(1);
                        if (d5.Count > 0)
                        {
                            // The registration-level quarterly flag is set only when isOptQtr is
                            // exactly 1.
                            if (!DBNull.Value.Equals(d5[0]["isOptQtr"]) && !String.IsNullOrEmpty(d5[0]["isOptQtr"].ToString()) && d5[0]["isOptQtr"].ToString().Equals("1")) isOptQtr = 1;
                            // Q marks the quarter as quarterly; any other non-empty value is
                            // recorded with a 0 flag. The raw value is kept in sOptQtr1 for the
                            // per-month checks further down.
                            if (!DBNull.Value.Equals(d5[0]["Qtr1Opt"]) && !String.IsNullOrEmpty(d5[0]["Qtr1Opt"].ToString()))
                            {
                                if (d5[0]["Qtr1Opt"].ToString().Equals("Q"))
                                {
                                    isOptQtr1 = 1;
                                    objj.isOptQtr1 = 1;
                                    objj.QMPLAvailable += "1~1#";
                                }
                                else objj.QMPLAvailable += "1~0#";
                                objj.sOptQtr1 = d5[0]["Qtr1Opt"].ToString();
                            }
                            if (!DBNull.Value.Equals(d5[0]["Qtr2Opt"]) && !String.IsNullOrEmpty(d5[0]["Qtr2Opt"].ToString()))
                            {
                                if (d5[0]["Qtr2Opt"].ToString().Equals("Q"))
                                {
                                    isOptQtr2 = 1;
                                    objj.isOptQtr2 = 1;
                                    objj.QMPLAvailable += "2~1#";
                                }
                                else objj.QMPLAvailable += "2~0#";
                                objj.sOptQtr2 = d5[0]["Qtr2Opt"].ToString();
                            }
                            if (!DBNull.Value.Equals(d5[0]["Qtr3Opt"]) && !String.IsNullOrEmpty(d5[0]["Qtr3Opt"].ToString()))
                            {
                                if (d5[0]["Qtr3Opt"].ToString().Equals("Q"))
                                {
                                    isOptQtr3 = 1;
                                    objj.isOptQtr3 = 1;
                                    objj.QMPLAvailable += "3~1#";
                                }
                                else objj.QMPLAvailable += "3~0#";
                                objj.sOptQtr3 = d5[0]["Qtr3Opt"].ToString();
                            }
                            if (!DBNull.Value.Equals(d5[0]["Qtr4Opt"]) && !String.IsNullOrEmpty(d5[0]["Qtr4Opt"].ToString()))
                            {
                                if (d5[0]["Qtr4Opt"].ToString().Equals("Q"))
                                {
                                    isOptQtr4 = 1;
                                    objj.isOptQtr4 = 1;
                                    objj.QMPLAvailable += "4~1#";
                                }
                                else objj.QMPLAvailable += "4~0#";
                                objj.sOptQtr4 = d5[0]["Qtr4Opt"].ToString();
                            }

                            // From 2020 the 9C requirement comes from frm9c_applied equal to Y;
                            // earlier years use a non-null auditorid. auditorid above 0 later adds
                            // GSTR-9C to the home status.
                            if (Convert.ToInt32(q["year"]) >= 2020)
                            {
                                if (d5[0]["frm9c_applied"].ToString().ToUpper().Trim() == "Y")
                                    auditorid = 1;
                            }
                            else
                            {
                                if (!DBNull.Value.Equals(d5[0]["auditorid"])) auditorid = Convert.ToInt32(d5[0]["auditorid"].ToString());
                            }
                            objj.GstStatus = d5[0]["GstStatus"].ToString();
                            // Only a non-null Gstin_cnDate enables the GSTR-10 check near the end.
                            if (!DBNull.Value.Equals(d5[0]["Gstin_cnDate"]))
                            {
                                gstdtFlag = true;
                                gstdt = Convert.ToDateTime(d5[0]["Gstin_cnDate"]);
                            }
                        }
                        // The JSON keeps the registration flag as read, before the per-month
                        // clearing below.
                        objj.isoptqtr = isOptQtr;
                        // Clears the flag when the requested month's quarter is set to M; mth 08
                        // with sOptQtr2 M gives 0. mth is parsed as a number here, so 08 and 8
                        // behave alike.
                        if ((Convert.ToInt16(mth) >= 4 && Convert.ToInt16(mth) <= 6) && objj.sOptQtr1 == "M") isOptQtr = 0;
                        if ((Convert.ToInt16(mth) >= 7 && Convert.ToInt16(mth) <= 9) && objj.sOptQtr2 == "M") isOptQtr = 0;
                        if ((Convert.ToInt16(mth) >= 10 && Convert.ToInt16(mth) <= 12) && objj.sOptQtr3 == "M") isOptQtr = 0;
                        if ((Convert.ToInt16(mth) >= 1 && Convert.ToInt16(mth) <= 3) && objj.sOptQtr4 == "M") isOptQtr = 0;
                        // Due dates come from the FormType=1 row when one exists, otherwise from
                        // FormType=2.
                        if (d2.Count > 0)
                        {
                            d2.RowFilter = "FormType=1";
                            if (d2.Count <= 0) d2.RowFilter = "FormType=2";
                            // The property setter keeps only dates that parse and fall after 1990;
                            // anything else leaves the stored date as it was.
                            objj.GSTR1.FilingLastDate = d2[0]["gst1"].ToString();
                            objj.GSTR2.FilingLastDate = d2[0]["gst2"].ToString();
                            objj.GSTR3.FilingLastDate = d2[0]["gst3"].ToString();
                            objj.GSTR3B.FilingLastDate = d2[0]["gst3b"].ToString();
                            objj.GSTR4.FilingLastDate = d2[0]["gst4"].ToString();
                            objj.CMP08.FilingLastDate = d2[0]["cmp08"].ToString();
                            objj.GSTR6.FilingLastDate = d2[0]["gst6"].ToString();
                            objj.GSTR7.FilingLastDate = d2[0]["gst7"].ToString();

                            // When the FormType=1 row was used and quarterly applies, the
                            // FormType=2 row replaces the dates of GSTR1, 4, 6 and 7; without
                            // quarterly the filter is unchanged and the same row is read again.
                            if (d2.RowFilter != "FormType=2" )
                            {
                                if (isOptQtr == 1) d2.RowFilter = "FormType=2";
                                if (d2.Count > 0)
                                {
                                    objj.GSTR1.FilingLastDate = d2[0]["gst1"].ToString();
                                    objj.GSTR4.FilingLastDate = d2[0]["gst4"].ToString();
                                    objj.GSTR6.FilingLastDate = d2[0]["gst6"].ToString();
                                    objj.GSTR7.FilingLastDate = d2[0]["gst7"].ToString();
                                }
                            }

                            // From 2021 the option of the requested month's quarter decides, for
                            // the first two months of each quarter only; with Q the GSTR1 due date
                            // comes from the FormType=2 row. Months 3, 6, 9 and 12 leave opt
                            // empty.
                            if (Convert.ToInt32(yr) >= 2021)
                            {
                                string opt = "";
                                int dmth = Convert.ToInt16(mth);
                                if (dmth == 4 || dmth == 5) opt = objj.sOptQtr1;
                                if (dmth == 7 || dmth == 8) opt = objj.sOptQtr2;
                                if (dmth == 10 || dmth == 11) opt = objj.sOptQtr3;
                                if (dmth == 1 || dmth == 2) opt = objj.sOptQtr4;
                                if (opt == "Q")
                                {
                                    d2.RowFilter = "FormType=2";
                                    if (d2.Count > 0) objj.GSTR1.FilingLastDate = d2[0]["gst1"].ToString();
                                }

                            }
                        }
                        // ColorBlue wraps text in green and ColorGreen in blue; the HTML tags, not
                        // the names, decide what is shown. ColorJoiner separates entries in
                        // homeStatus.
                        string ColorRed = "<font color='red'>";
                        string ColorBlue = "<font color='green'>";
                        string ColorGreen = "<font color='blue'>";
                        string ColorEnd = "</font>";
                        string ColorJoiner = " |  ";

                        
                        // One pass per form: find its status object, then set text, colour, status
                        // code and dates from the five tables.
                        foreach (string fo in forms)
                        {
                            // d1 matches the full form name while d3 and d4 use it without GSTR,
                            // so GSTR3B becomes 3B and CMP08 stays CMP08.
                            d1.RowFilter = "FormNo='" + fo + "'";
                            d3.RowFilter = "Form='" + fo.Replace("GSTR", "") + "'";
                            d4.RowFilter = "Form='" + fo.Replace("GSTR", "") + "'";
                            // cfom is the caption placed in the status text; only GSTR1 can
                            // change, to IFF.
                            string cfom = fo;
                            if (fo == "1" || fo =="GSTR1")
                            {
                                int dmth = Convert.ToInt16(mth);
                                int dyr = Convert.ToInt16(yr);
                                string opt = "";
                                if (dmth == 4 || dmth == 5) opt = objj.sOptQtr1;
                                if (dmth == 7 || dmth == 8) opt = objj.sOptQtr2;
                                if (dmth == 10 || dmth == 11) opt = objj.sOptQtr3;
                                if (dmth == 1 || dmth == 2) opt = objj.sOptQtr4;
                                // IFF applies when the requested month's quarter is Q, in
                                // January..March 2020 or any month from 2021; year 2021, month 7
                                // and sOptQtr2 Q give IFF.
                                if (opt == "Q")
                                    if ((dyr == 2020 && (dmth >= 1 && dmth <= 3)) || dyr >= 2021)
                                    {
                                        string sdth = "~" + dmth + "~";
                                        // The month wrapped in tildes, e.g. ~7~, is found at a
                                        // positive index only for the first two months of a
                                        // quarter.
                                        if ("~~4~5~7~8~10~11~1~2~~".IndexOf(sdth) > 0)
                                        {
                                            cfom = "IFF";
                                            objj.sGstr1FormCap = "IFF";
                                        }
                                    }
                                // Saves the caption in the session for the later filing step;
                                // GSTR1 appears once in the list, so this is written once per
                                // request.
                                Session["IFF"] = cfom; //to be used on filing
                            }
                            // GetGSTR hands back the field itself, so every assignment below lands
                            // in objj.
                            GSTRObj.GSTRStatus strStatus = objj.GetGSTR(fo);
                            // Defaults before the sources are checked; ReturnStatus stays 0 unless
                            // one of them marks the form.
                            strStatus.StatusText = "Return Not Submited";
                            strStatus.color = "blue";
                            // Filing entries take precedence over the API log. ReturnType 0, which
                            // SAVEREFERENCE inserts on RETFILE, reads as filed; any other value
                            // reads as a remark entry. Both set ReturnStatus 1 and color green.
                            if (d1.Count > 0)
                            {
                                strStatus.ReturnStatus = "1";
                                if (d1[0]["ReturnType"].ToString() == "0")
                                {
                                    strStatus.StatusText = ColorBlue + cfom + " Filed on :" + Convert.ToDateTime(d1[0]["FilingDate"].ToString()).ToString("dd-MMM-yyyy") ;
                                    strStatus.FilledDate = d1[0]["FilingDate"].ToString();
                                }
                                else
                                {
                                    strStatus.StatusText = cfom + "Remark Entry on :" + Convert.ToDateTime(d1[0]["FilingDate"].ToString()).ToString("dd-MMM-yyyy");
                                    strStatus.FilledDate = d1[0]["FilingDate"].ToString();
                                }
                                strStatus.color = "green";
                            }
                            else if (d4.Count > 0)
                            {
                                // f1 holds the form filter so each action test replaces the
                                // previous one instead of stacking; RETFILE is tried first, then
                                // RETOFFSET, then RETSUBMIT, and the first match wins.
                                string f1 = d4.RowFilter;
                                d4.RowFilter = f1 + " and action='RETFILE'";
                                if (d4.Count > 0)
                                {
                                    // A logged RETFILE counts as filed, code 1, shown with date
                                    // and time.
                                    strStatus.ReturnStatus = "1";
                                    strStatus.StatusText = ColorBlue + cfom + " Filed on :" + Convert.ToDateTime(d4[0]["calltime"]).ToString("dd-MM-yyyy hh:mm:ss ttt") + ColorEnd;
                                    strStatus.FilledDate = d4[0]["calltime"].ToString();
                                    strStatus.color = "red";
                                }
                                else
                                {
                                    d4.RowFilter = f1 + " and action='RETOFFSET'";
                                    if (d4.Count > 0)
                                    {
                                        // Offset without filing gives code 2; a refid containing
                                        // already switches to a shorter text without the time.
                                        strStatus.ReturnStatus = "2";
                                        strStatus.StatusText = ColorRed + fo + " Submit & Offset on " + Convert.ToDateTime(d4[0]["calltime"]).ToString("dd-MM-yy hh:mm:ss ttt") + " but Not Filed" + ColorEnd;
                                        if (d4[0]["refid"].ToString().ToLower().Contains("already")) strStatus.StatusText = ColorRed + fo + " Submit & Retoffset but Not Filed" + ColorEnd;
                                        strStatus.color = "red";
                                    }
                                    else
                                    {
                                        d4.RowFilter = f1 + " and action='RETSUBMIT'";
                                        if (d4.Count > 0)
                                        {
                                            // Submitted without filing also gives code 2, with the
                                            // same already rule for the text.
                                            strStatus.ReturnStatus = "2";
                                            strStatus.StatusText = ColorRed + fo + " Submited on " + Convert.ToDateTime(d4[0]["calltime"]).ToString("dd-MM-yy hh:mm:ss ttt") + " but Not Filed" + ColorEnd;
                                            if (d4[0]["refid"].ToString().ToLower().Contains("already")) strStatus.StatusText = ColorRed + fo + " Submited but Not Filed" + ColorEnd;
                                            strStatus.color = "red";
                                        }
                                        else
                                        {
                                            // Log rows exist for the form but none of the three
                                            // actions is among them.
                                            strStatus.StatusText = ColorGreen + "Return Not Submited" + ColorEnd;
                                            strStatus.color = "blue";
                                        }
                                    }
                                }
                            }

                            // Date the form's data was last saved, taken from the first d3 row
                            // when present.
                            if (d3.Count > 0) strStatus.GstGetDate = Convert.ToDateTime(d3[0]["svdt"].ToString()).ToString("dd-MMM-yyyy HH:mm:ss");


                        }

                        //for GSTR4
                        string ff = "3";
                        // Form type is 3 unless the session FormType or, taking precedence, the
                        // ForceFormType query value says otherwise; 4, 6, 7 and 8 each pick their
                        // own status line below.
                        if (Session["FormType"] != null) ff = Session["FormType"].ToString();
                        if (!String.IsNullOrEmpty(q["ForceFormType"])) ff = q["ForceFormType"];
                        // Same pattern throughout: code 1 shows the status text in green, code 2
                        // in red, anything else a pending message in red.
                        if (ff == "4")
                        {
                            if (objj.GSTR4.ReturnStatus == "1" || objj.GSTR4.ReturnStatus == "2")
                                if (objj.GSTR4.ReturnStatus == "1") objj.homeStatus = ColorBlue + " " + objj.GSTR4.StatusText + ColorEnd;
                                else objj.homeStatus = ColorRed + " " + objj.GSTR4.StatusText + ColorEnd;
                            else objj.homeStatus = ColorRed + " GSTR-4 filing is pending " + ColorEnd;
                            // After 2018 the CMP-08 text replaces the GSTR-4 text (plain
                            // assignment) and GSTR-4X is appended; up to 2018 GSTR-9A is appended
                            // to the GSTR-4 text.
                            if (Convert.ToInt32(yr) > 2018)
                            {
                                if (objj.CMP08.ReturnStatus == "1" || objj.CMP08.ReturnStatus == "2")
                                    if (objj.CMP08.ReturnStatus == "1") objj.homeStatus = ColorBlue + " " + objj.CMP08.StatusText + ColorEnd;
                                    else objj.homeStatus = ColorRed + " " + objj.CMP08.StatusText + ColorEnd;
                                else objj.homeStatus = ColorRed + " CMP-08 filing is pending " + ColorEnd;

                                if (objj.GSTR4X.ReturnStatus == "1" || objj.GSTR4X.ReturnStatus == "2")
                                    if (objj.GSTR4X.ReturnStatus == "1") objj.homeStatus += ColorJoiner + ColorBlue + " " + objj.GSTR4X.StatusText + ColorEnd;
                                    else objj.homeStatus += ColorJoiner + ColorRed + " " + objj.GSTR4X.StatusText + ColorEnd;
                                else objj.homeStatus += ColorJoiner + ColorRed + " GSTR-4X filing is pending " + ColorEnd;
                            }
                            else
                            {

                                if (objj.GSTR9A.ReturnStatus == "1" || objj.GSTR9A.ReturnStatus == "2")
                                    if (objj.GSTR9A.ReturnStatus == "1") objj.homeStatus += ColorJoiner + ColorBlue + " " + objj.GSTR9A.StatusText + ColorEnd;
                                    else objj.homeStatus += ColorJoiner + ColorRed + " " + objj.GSTR9A.StatusText + ColorEnd;
                                else objj.homeStatus += ColorJoiner + ColorRed + " GSTR-9A filing is pending " + ColorEnd;

                            }
                        }
                        // Form type 6 shows only the GSTR-6 status.
                        if (ff == "6")
                            if (objj.GSTR6.ReturnStatus == "1" || objj.GSTR6.ReturnStatus == "2")
                                if (objj.GSTR6.ReturnStatus == "1") objj.homeStatus = ColorBlue + " " + objj.GSTR6.StatusText + ColorEnd;
                                else objj.homeStatus = ColorRed + " " + objj.GSTR6.StatusText + ColorEnd;
                            else objj.homeStatus = ColorRed + " GSTR-6 filing is pending " + ColorEnd;
                        // Form type 7 shows only the GSTR-7 status.
                        if (ff == "7")
                            if (objj.GSTR7.ReturnStatus == "1" || objj.GSTR7.ReturnStatus == "2")
                                if (objj.GSTR7.ReturnStatus == "1") objj.homeStatus = ColorBlue + " " + objj.GSTR7.StatusText + ColorEnd;
                                else objj.homeStatus = ColorRed + " " + objj.GSTR7.StatusText + ColorEnd;
                            else objj.homeStatus = ColorRed + " GSTR-7 filing is pending " + ColorEnd;

                        // Form type 8 shows only the GSTR-8 status.
                        if (ff == "8")
                            if (objj.GSTR8.ReturnStatus == "1" || objj.GSTR8.ReturnStatus == "2")
                                if (objj.GSTR8.ReturnStatus == "1") objj.homeStatus = ColorBlue + " " + objj.GSTR8.StatusText + ColorEnd;
                                else objj.homeStatus = ColorRed + " " + objj.GSTR8.StatusText + ColorEnd;
                            else objj.homeStatus = ColorRed + " GSTR-8 filing is pending " + ColorEnd;
                        //for regular
                        if (ff == "3")
                        {
                            // For the first two months of a quarter opted quarterly (Q1..Q3 after
                            // 2020, Q4 after 2019) a quarterly note replaces the GSTR-3B status.
                            // mth is compared as text against two-digit months, so 07 with year
                            // 2021 and isOptQtr2 1 matches while 7 does not.
                            if ((isOptQtr1 == 1 && ("~04~05~".Contains("~" + mth + "~") && Convert.ToInt16(yr) > 2020)))
                                objj.homeStatus += ColorJoiner + ColorBlue + " GSTR-3B Opted Quarterly " + ColorEnd;
                            else if ((isOptQtr2 == 1 && ("~07~08~".Contains("~" + mth + "~") && Convert.ToInt16(yr) > 2020)))
                                objj.homeStatus += ColorJoiner + ColorBlue + " GSTR-3B Opted Quarterly " + ColorEnd;
                            else if ((isOptQtr3 == 1 && ("~10~11~".Contains("~" + mth + "~") && Convert.ToInt16(yr) > 2020)))
                                objj.homeStatus += ColorJoiner + ColorBlue + " GSTR-3B Opted Quarterly " + ColorEnd;
                            else if ((isOptQtr4 == 1 && ("~01~02~".Contains("~" + mth + "~") && Convert.ToInt16(yr) > 2019)))
                                objj.homeStatus += ColorJoiner + ColorBlue + " GSTR-3B Opted Quarterly " + ColorEnd;
                            else
                                if (objj.GSTR3B.ReturnStatus == "1" || objj.GSTR3B.ReturnStatus == "2")
                                    if (objj.GSTR3B.ReturnStatus == "1") objj.homeStatus += ColorBlue + " " + objj.GSTR3B.StatusText + ColorEnd;
                                    else objj.homeStatus += ColorRed + " " + objj.GSTR3B.StatusText + ColorEnd;
                                else objj.homeStatus += ColorRed + " GSTR-3B filing is pending " + ColorEnd;

                            // 2020 updation 
                            if ((isOptQtr1 == 1 && ("~04~05~".Contains("~" + mth + "~") && Convert.ToInt16(yr) > 2020)) ||
                                (isOptQtr2 == 1 && ("~07~08~".Contains("~" + mth + "~") && Convert.ToInt16(yr) > 2020)) ||
                                (isOptQtr3 == 1 && ("~10~11~".Contains("~" + mth + "~") && Convert.ToInt16(yr) > 2020)) ||
                                (isOptQtr4 == 1 && ("~01~02~".Contains("~" + mth + "~") && Convert.ToInt16(yr) > 2019)) ) 
                                if (objj.GSTR1.ReturnStatus == "1" || objj.GSTR1.ReturnStatus == "2")
                                    if (objj.GSTR1.ReturnStatus == "1") objj.homeStatus += ColorJoiner + ColorBlue + " " + objj.GSTR1.StatusText + ColorEnd;
                                    else objj.homeStatus += ColorJoiner + ColorRed + " " + objj.GSTR1.StatusText + ColorEnd;

                            // For the same quarterly months the GSTR-1 status was already appended
                            // when its code is 1 or 2, and here a GSTR-1 quarterly note follows;
                            // other months fall back to the older year rules.
                            if ((isOptQtr1 == 1 && ("~04~05~".Contains("~" + mth + "~") && Convert.ToInt16(yr) > 2020)))
                                objj.homeStatus += ColorJoiner + ColorBlue + " GSTR-1 Opted Quarterly " + ColorEnd;
                            else if ((isOptQtr2 == 1 && ("~07~08~".Contains("~" + mth + "~") && Convert.ToInt16(yr) > 2020)))
                                objj.homeStatus += ColorJoiner + ColorBlue + " GSTR-1 Opted Quarterly " + ColorEnd;
                            else if ((isOptQtr3 == 1 && ("~10~11~".Contains("~" + mth + "~") && Convert.ToInt16(yr) > 2020)))
                                objj.homeStatus += ColorJoiner + ColorBlue + " GSTR-1 Opted Quarterly " + ColorEnd;
                            else if ((isOptQtr4 == 1 && ("~01~02~".Contains("~" + mth + "~") && Convert.ToInt16(yr) > 2019)))
                                objj.homeStatus += ColorJoiner + ColorBlue + " GSTR-1 Opted Quarterly " + ColorEnd;
                            else
                            {
                                // Older years use the quarterly flag (already cleared for M
                                // months) with fixed month lists per year, e.g. 2017 includes 06
                                // but not 07. Otherwise GSTR-1 shows its status or pending, and
                                // GSTR-2 and GSTR-3 appear only with code 1 or 2.
                                if (isOptQtr == 1 &&
                                    (("~04~05~06~08~10~11~01~02~".Contains("~" + mth + "~") && yr == "2017") ||
                                            ("~04~05~07~08~10~11~01~02~".Contains("~" + mth + "~") && (yr == "2018" || yr == "2019")) ||
                                            ("~04~05~07~08~10~11~".Contains("~" + mth + "~") && yr == "2020")))
                                {
                                    objj.homeStatus += ColorJoiner + ColorBlue + " GSTR-1 Opted Quarterly " + ColorEnd;
                                }
                                else
                                {
                                    if (objj.GSTR1.ReturnStatus == "1" || objj.GSTR1.ReturnStatus == "2")
                                        if (objj.GSTR1.ReturnStatus == "1") objj.homeStatus += ColorJoiner + ColorBlue + " " + objj.GSTR1.StatusText + ColorEnd;
                                        else objj.homeStatus += ColorJoiner + ColorRed + " " + objj.GSTR1.StatusText + ColorEnd;
                                    else objj.homeStatus += ColorJoiner + ColorRed + " GSTR-1 filing is pending " + ColorEnd;

                                    if (objj.GSTR2.ReturnStatus == "1" || objj.GSTR2.ReturnStatus == "2")
                                        if (objj.GSTR2.ReturnStatus == "1") objj.homeStatus += ColorJoiner + ColorBlue + " " + objj.GSTR2.StatusText + ColorEnd;
                                        else objj.homeStatus += ColorJoiner + ColorRed + " " + objj.GSTR2.StatusText + ColorEnd;

                                    if (objj.GSTR3.ReturnStatus == "1" || objj.GSTR3.ReturnStatus == "2")
                                        if (objj.GSTR3.ReturnStatus == "1") objj.homeStatus += ColorJoiner + ColorBlue + " " + objj.GSTR3.StatusText + ColorEnd;
                                        else objj.homeStatus += ColorJoiner + ColorRed + " " + objj.GSTR3.StatusText + ColorEnd;
                                }
                            }

                            // Regular filers always get a GSTR-9 entry, pending when its code is
                            // neither 1 nor 2.
                            if (objj.GSTR9.ReturnStatus == "1" || objj.GSTR9.ReturnStatus == "2")
                                if (objj.GSTR9.ReturnStatus == "1")
                                    objj.homeStatus += ColorJoiner + ColorBlue + " " + objj.GSTR9.StatusText + ColorEnd;
                                else objj.homeStatus += ColorJoiner + ColorRed + " " + objj.GSTR9.StatusText + ColorEnd;
                            else objj.homeStatus += ColorJoiner + ColorRed + " GSTR-9 filing is pending " + ColorEnd;

                            // GSTR-9C appears only when auditorid was set above 0 from the
                            // registration row.
                            if (auditorid > 0)
                                if (objj.GSTR9C.ReturnStatus == "1" || objj.GSTR9C.ReturnStatus == "2")
                                    if (objj.GSTR9C.ReturnStatus == "1") objj.homeStatus += ColorJoiner + ColorBlue + " " + objj.GSTR9C.StatusText + ColorEnd;
                                    else objj.homeStatus += ColorJoiner + ColorRed + " " + objj.GSTR9C.StatusText + ColorEnd;
                                else objj.homeStatus += ColorJoiner + ColorRed + " GSTR-9C filing is pending " + ColorEnd;
                        }

                        // GSTR-10 is shown when the requested month is on or after the
                        // Gstin_cnDate month: a date in August 2020 includes September 2020 and
                        // excludes July 2020. Only code 1 counts as filed; otherwise its
                        // StatusText is overwritten with the pending message.
                        if (ff != "4")
                        {
                            //compare date
                            if (gstdtFlag) if ((dt.Month >= gstdt.Month && dt.Year == gstdt.Year) || dt.Year > gstdt.Year)
                                    if (objj.GSTR10.ReturnStatus == "1")
                                        objj.homeStatus += ColorJoiner + ColorBlue + " " + objj.GSTR10.StatusText + ColorEnd;
                                    else
                                    {
                                        objj.GSTR10.StatusText = ColorRed + " GSTR-10 filing is pending " + ColorEnd;
                                        objj.homeStatus += ColorJoiner + ColorRed + " GSTR-10 filing is pending " + ColorEnd;
                                    }
                        }

                    }
                }
                // Serializes the public fields and the two date properties; when the procedure
                // returned no tables the reply still carries the today fields and defaults.
                response = JsonConvert.SerializeObject(objj);
                Response.Clear();
                Response.Write(response);
                Response.End();

            }

            else if (q["RqType"] == "GetDBPref")
            {
                // Returns the stored quarter options together with the latest preference download
                // from the API log.
                dataConnSQL con = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(q["year"]));
                DataSet dtg = con.FillDataset("SELECT Qtr1Opt, Qtr2Opt, Qtr3Opt, Qtr4Opt FROM tbl_gst_ginfo WHERE Codeno='" + Session["GstCodeNo"].ToString().Replace("'", "''") + "'", CommandType.Text);
                // Latest getpref call for return period 01 followed by the year, newest callid
                // first.
                DataSet dtf = con.FillDataset("select top 1 convert(varchar,calltime,100) as gddt , * from tbl_gst_apicall where codeno='" + Session["GstCodeNo"].ToString().Replace("'", "''") + "' and returnperiod='01" + q["year"] + "' and action='getpref' order by callid desc", CommandType.Text);
                dtg.Tables[0].TableName = "ginfo";
                dtf.Tables[0].TableName = "api";
                // Replaces gddt with the call time formatted with day, month name and twelve-hour
                // time when a non-empty calltime exists.
                if (dtf.Tables[0].Rows.Count > 0 && dtf.Tables[0].Rows[0]["calltime"] != null && dtf.Tables[0].Rows[0]["calltime"].ToString().Trim() != "")
                dtf.Tables[0].Rows[0]["gddt"] = Convert.ToDateTime(dtf.Tables[0].Rows[0]["calltime"]).ToString("dd-MMM-yyyy hh:mm:ss ttt") ;
                // Copy is needed because a DataTable can belong to only one DataSet; the reply
                // holds two tables, ginfo and api.
                dtg.Tables.Add(dtf.Tables[0].Copy());
                string res = JsonConvert.SerializeObject(dtg);
                Response.Clear();
                Response.Write(res);
                Response.End();
            }

            else if (q["RqType"] == "SaveDBPref")
            {
                dataConnSQL con1 = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(q["year"]));
                // The dt form field is JSON for a DataSet whose first table carries quarter
                // (Q1..Q4) and preference columns.
                string dtx = Request.Form["dt"];
                DataSet result = (DataSet) JsonConvert.DeserializeObject(dtx, typeof(DataSet));
                string Codeno = "";
                // The CodeNO query value is used only when the session has no code number.
                if (!String.IsNullOrEmpty(q["CodeNO"]) && Session["GstCodeNo"] == null) Codeno = q["CodeNO"];
                else if (Session["GstCodeNo"] != null) Codeno = Session["GstCodeNo"].ToString();
                // Preferences fetched from the portal (from api or WOTP) are first logged as a
                // GETPREF call for period 01 plus year, with a new GUID as refid and transid and
                // the raw JSON as response; GetDBPref reads this row back.
                if (!String.IsNullOrEmpty(q["from"]))
                    if (q["from"] == "api" || q["from"] == "WOTP")
                    {
                        Guid gd = Guid.NewGuid();
                        string guid = gd.ToString();
                        con1.ExecNonQry("usp_gst_apicall", "@QType~@action~@returnperiod~@form~@refid~@transid~@CodeNO~@response",
                            101, "GETPREF",  "01"+q["year"], "REF", guid, guid, Codeno, dtx);
                    }
                if ( result != null && result.Tables.Count > 0)
                {
                    bool isupd = false;
                    string qry = "";
                    // Starts with a no-op assignment so each option can be appended with a leading
                    // comma.
                    qry += "update tbl_gst_ginfo ";
                    qry += " set gststatus=gststatus ";
                    DataView d1 = result.Tables[0].DefaultView;
                    for (int i = 1; i <= 4; i++)
                    {
                        // Rows Q1 with Q and Q2 with M set Qtr1Opt Q, isoptqtr 1 and Qtr2Opt M; a
                        // missing quarter is set to N only for portal-sourced requests, and
                        // isoptqtr follows Q1 alone.
                        d1.RowFilter = "quarter='Q" + i.ToString() + "'";
                        if (d1.Count > 0) { isupd = true; qry += ", Qtr" + i.ToString() + "Opt = '" + d1[0]["preference"].ToString().Replace("'", "''") + "' ";
                            if (i == 1)
                            {
                                string st = "0";
                                if (d1[0]["preference"].ToString() == "Q") st = "1";
                                qry += ", isoptqtr= '" + st + "' ";
                            }
                        }
                        else
                            if (q["from"] == "api" || q["from"] == "WOTP")
                        { isupd = true; qry += ", Qtr" + i.ToString() + "Opt = 'N' "; }
                    }
                    qry += " WHERE Codeno='" + Codeno.Replace("'", "''") + "'";

                    // Runs the update only when at least one assignment was appended.
                    if (isupd) con1.ExecNonQryText(qry);

                }
                Response.Clear();
                // The reply is the same whether or not anything was updated.
                Response.Write("Successfully Updated");
                Response.End();
            }

            else if (q["RqType"] == "SAVEGSTRSUMMERY")
            {
                // The session key named by GSTRFileTag holds a file path; the whole file is stored
                // as JSON with QType 2001, and the reply carries LastError after the tilde.
                string file = Session[q["GSTRFileTag"]].ToString();
                string txt = System.IO.File.ReadAllText(file);
                dataConnSQL conN = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(q["year"]));
                conN.ExecNonQry("usp_gst_GSTRSummery", "@QType~@codeno~@period~@form~@gstjson", 2001, Session["GstCodeNo"].ToString(), q["period"], q["formno"], txt);
                Response.Clear();
                Response.Write("SUCCESS~" + conN.LastError);
                Response.End();
            }
            // The branches from here are separate ifs; earlier matches already ended the response.
            if (q["RqType"] == "DELETESUBMITREF")
            {
                dataConnSQL conN = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(q["year"]));
                // QType 601 for the period and form; reply carries LastError after the tilde.
                conN.ExecNonQry("usp_gst_apicall", "@QType~@returnperiod~@form~@CodeNO", 601, q["period"], q["formno"], Session["GstCodeNo"].ToString());
                Response.Clear();
                Response.Write("SUCCESS~" + conN.LastError);
                Response.End();
            }
            if (q["RqType"] == "SAVEREFERENCE") //handle save reference 
            {
                string refid = "";
                refid = q["refid"];
                if (q["status"] == "GSTRGETFILES")
                {
                    // For GSTRGETFILES the stored refid also carries the session GSTIN and GSTUID,
                    // joined by tildes; both keys must be set.
                    refid = refid + "~" + Session["GSTIN"].ToString()+"~" + Session["GSTUID"].ToString();
                }


                dataConnSQL conN = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(q["year"]));
                // QType 101 records the status value as the logged action; GETRETSTATUS later
                // looks for RETSUBMIT, RETOFFSET and RETFILE among these actions.
                conN.ExecNonQry("usp_gst_apicall", "@QType~@action~@returnperiod~@form~@refid~@transid~@CodeNO", 101, q["status"], q["period"], q["formno"], refid, q["transid"], Session["GstCodeNo"].ToString());
                if (q["status"] == "RETSUBMIT")
                {
                    // Access logging for a submit; any failure is ignored so the save still
                    // replies SUCCESS.
                    try
                    {
                        EvraNia.UserPermission.AddCodeAccessLog(3, 16, Session["GstCodeNo"].ToString());
                    }
                    catch { }
                }

                if (q["status"] == "RETFILE")
                {
                    try
                    {
                        // Access logging for a filing, with the same ignore-on-failure rule.
                        EvraNia.UserPermission.AddCodeAccessLog(4, 16, Session["GstCodeNo"].ToString());
                    }
                    catch { }

                    String codeno = Session["GstCodeNo"].ToString();
                    // period is expected as two month digits then the year, e.g. 032021; the
                    // default 8 applies only when the first two characters do not parse.
                    int quarter = 8;
                    String fNO = "GSTR" + q["formno"].ToUpper();
                    string yr = q["year"] + "-" + (Convert.ToInt16(q["year"]) + 1).ToString();
                    String IPADRESS = Request.ServerVariables["REMOTE_ADDR"];

                    Int32.TryParse(q["period"].Substring(0, 2), out quarter);
                    // Quarterly forms map the quarter's last month to a quarter number: 6 gives 1,
                    // 9 gives 2, 12 gives 3 and 3 gives 4; other months pass through unchanged.
                    if (q["formno"] == "4" || q["formno"].ToUpper() == "CMP08")
                    {
                        if (q["formno"].ToUpper() == "CMP08") fNO = q["formno"].ToUpper();
                       switch (quarter)
                        {
                            case 3:
                                quarter = 4;
                                break;

                            case 6:
                                quarter = 1;
                                break;
                            case 9:
                                quarter = 2;
                                break;
                            case 12:
                                quarter = 3;
                                break;
                        }
                    }
                    else   if (q["formno"] == "9" || q["formno"].ToUpper()=="9A" || q["formno"].ToUpper() == "9C" || q["formno"].ToUpper() == "4X")
                        quarter = 5;
                    else
                    {

                        // Monthly forms: January..March become 17..19 and April..December 8..16,
                        // so 052021 gives 9 and 022022 gives 18, the scale GETOLDRETURNS reads
                        // back.
                        if (quarter <= 3) quarter = quarter + 16; //for form 3b
                        else quarter = quarter + 4;
                    }
                    // A dof query value is parsed with DateTime.Parse, which throws on unreadable
                    // text; without it today's date is used.
                    DateTime dof = DateTime.Now;
                    if (q["dof"] != null)
                        dof = DateTime.Parse(q["dof"]);
                    // Default connection rather than the per-year one; inserts ReturnType 0, which
                    // GETRETSTATUS shows as Filed on, with software 16, mode 2, the refid as SNo,
                    // and the session user and client address.
                    dataConnSQL connSQL9 = new dataConnSQL();
                    connSQL9.ExecNonQry("InsertFilingEntry", "@CodeNo~@Quarter~@SoftwareId~@ReturnType~@FilingDate~@SNo~@ModeOfFiling~@AssOrderDate~@AssIncome~" +
                            "@AmtRefundRecd~@OrderPassedSection~@FilledUnderSection~@autoReturnId~@FormNo~@OperationType~@Yr~@CPCDate~@RetType~@UserId~@userIp",
                          codeno, quarter, 16, 0, dof.ToString("dd-MMM-yyyy"), refid, 2, DBNull.Value, 0, 0, "", "", 0, fNO, "Insert", yr, DBNull.Value, 0, Session["UserId"].ToString(), IPADRESS);

                    WriteInLog("Check Send Filing Mail ");
                    // A mail goes out only when both values are present, the flag is exactly true
                    // and the address is non-empty; any failure is swallowed.
                    if (q["sendmailflagAfterFile"] != null && q["sendmailidAfterFile"] != null)
                    {
                        try
                        {
                            WriteInLog("Sending File Mail Status : " + q["sendmailflagAfterFile"] + " for :" + q["sendmailidAfterFile"]);
                            if (q["sendmailflagAfterFile"] == "true" && q["sendmailidAfterFile"] != "")
                            {
                                EvraNia.CoMailer.MailManagement mail = new EvraNia.CoMailer.MailManagement();
                                // The body names the form and shows the period split as month and
                                // year, so 032021 reads 03-2021.
                                string MailBody2 = @"<html style=""background-color: #fff; margin: 0px; background-repeat: repeat-x; font-family: Arial, Helvetica, sans-serif;background-position: 50% top; color: #000000; font-size: 12px;"">" + "<head></head>" + @"<body style=""background-color: #fff;margin: 0px; background-repeat: repeat-x; font-family: Arial, Helvetica, sans-serif;background-position: 50% top; color: #000000; font-size: 12px;"">" +
       @"<div style=""padding-bottom: 0px; margin: 0px auto; padding-left: 0px; width: 100%;padding-right: 0px; clear: both; padding-top: 5px;"">" +
       @"<div class=""clearfix"" style=""width: 100%"">" + "<table cellpadding=\"0\" cellspacing=\"0\" width=\"100%\">" + @"<tr><td width=""50%"" align=""left""></td>" +
       @"<td width=""50%"" align=""right""></td></tr></table></div>" +
       @"<div style=""border-bottom: #d1edf9 1px solid; text-align: justify; border-left: #d1edf9 1px solid;line-height: 18px; background-color: #eef7fc; margin-top: 5px; width: 100%; float: left;" + "border-top: #d1edf9 1px solid; border-right: #d1edf9 1px solid; color: #484647\"><div style=\"padding-left: 30px; width: 100%; padding-right: 30px\">" +
       @"Dear Sir/Madam" + "<BR><BR>" +
       "<b> Your GST Return " + fNO + " has been filed successfully for the period " + q["period"].Substring(0, 2) + "-" + q["period"].Substring(2) + " . </b>" +
       "<BR><BR>";
                                MailBody2 += "<br><br><br>With Regards<BR>" + "<span style=\"color: maroon\"><strong><em>Send By CyraVel</em></strong></span>" +
                                "<br><br>";
                                MailBody2 += @"</body></html>";
                                mail.MailBody = MailBody2;
                                mail.MailSubject = "Your GSTR-Filed";
                                mail.MailToAddress = q["sendmailidAfterFile"];
                                mail.SendMail();
                            }
                        }
                        catch
                        {

                        }
                    }
                }
                // Logged for every status, with the connection's LastError after the refid.
                WriteInLog("SAVEREFERENCE: " + q["refid"] + " : " + conN.LastError);
                // Starts the downloader with a /year argument only when no process named
                // gstrdownloader is running; start errors are logged, not returned.
                if (q["status"].ToUpper() == "GSTRGETFILES")
                {
                    try
                    {
                        Process[] processes = Process.GetProcessesByName("gstrdownloader");
                        if (processes != null && processes.Length > 0)
                        {
                            WriteInLog("Process Already Running");
                        }
                        else
                        {
                            string strPath = System.Web.HttpContext.Current.Server.MapPath("~/GSTRDownloader.exe");
                            string strArg = " /year:" + q["year"];
                            Process proc = new Process();
                            proc.StartInfo.FileName = strPath;
                            proc.StartInfo.Arguments = strArg;
                            proc.Start();
                            WriteInLog("Download Process Started");
                        }
                    }
                    catch (Exception ex)
                    {
                        WriteInLog("Process Starting Error :"+ex.Message);
                    }

                }
                Response.Clear();
                Response.Write("SUCCESS");
                Response.End();
                return;
            }
            if (q["RqType"] == "SAVERESPONSE") //handle response 
            {
                // QType 102 matches the call by refid and stores the posted response with the
                // error and status codes from the query.
                string response = Request.Form["response"]; //response
                dataConnSQL conN = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(q["year"]));
                conN.ExecNonQry("usp_gst_apicall", "@QType~@refid~@response~@errorCd~@error_msg~@status_cd ",
                    102, q["refid"], response,q["errorCd"],q["error_msg"],q["status_cd"]);
                WriteInLog("SAVERESPONSE: " + q["refid"] + " : "+ conN.LastError);
                Response.Clear();
                Response.Write("SUCCESS");
                Response.End();
                return;
            }
            if (q["RqType"] == "GETREF") //handle get reference 
            {
                Int32 qtype = 1;
                // QType 11 replaces 1 only when viewfor is 1.
                if (q["viewfor"] != null) if (q["viewfor"] == "1") qtype=11;
                string action = q["action"]; //whether summery or refid
                dataConnSQL conN = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(q["year"]));
                DataSet dtRef;

                dtRef = conN.FillDataset("usp_gst_apicall", "@QType~@returnperiod~@form~@CodeNO~@action",qtype, q["period"], q["formno"], Session["GstCodeNo"].ToString(), action);
                dtRef.Tables[0].TableName = "dt";
                // For RETSUM with no logged rows the saved summary is used instead, by the
                // period's first two characters, and gstjson is renamed response so the client
                // reads the same column either way.
                if (action.Equals("RETSUM") && dtRef.Tables[0].Rows.Count <= 0)
                {
                    dtRef = conN.FillDataset("usp_gst_GSTRSummery", "@QType~@period~@form~@CodeNO",0, q["period"].Substring(0,2), q["formno"], Session["GstCodeNo"].ToString());
                    dtRef.Tables[0].TableName = "dt";
                    dtRef.Tables[0].Columns["gstjson"].ColumnName = "response";
                }
                string res= JsonConvert.SerializeObject(dtRef);
                Response.Clear();
                Response.Write(res);
                Response.End();
                return;
            }

            if (q["RqType"] == "GETOTP")
            {
                // Without GSTINOPTCRED in the session the reply is ENDED.
                if (Session["GSTINOPTCRED"] != null)
                {
                    // Loops only to retry: a continue repeats the request, and every other path
                    // returns or breaks.
                    while (true)
                    {
                        try
                        {
                            string Otp = "NA";
                            long currTime = 0;
                            string uri = Session["GSTINOPTCRED"].ToString();
                            // The first request of a session adds checksetup=1 and marks the setup
                            // as REQ so later requests omit it; GSTINOTPSETUP must exist in the
                            // session.
                            if (Session["GSTINOTPSETUP"].ToString() == "")
                            {
                                uri += "&checksetup=1";
                                Session["GSTINOTPSETUP"] = "REQ";
                            }
                            // While the useHttps cache entry contains yes, the URL is downgraded
                            // from https to http.
                            if (Cache.Get("useHttps") != null && Cache.Get("useHttps").ToString().Contains("yes")) uri = uri.Replace("https:", "http:");
                            WebClient client = new WebClient();
                            WriteInLog("OTP URL requested");
                            string res = client.DownloadString(uri);
                            WriteInLog("OTP RESPONSE received");
                            // A reply reporting a closed connection sets the flag for two hours
                            // and retries; since the flag is then set, this retry happens once
                            // while the entry lives.
                            if (Cache.Get("useHttps") == null || !Cache.Get("useHttps").ToString().Contains("yes"))
                                if (res.Contains("underlying connection was closed"))
                                {
                                    Cache.Add("useHttps", "yes", null, System.DateTime.Now.AddHours(2), System.TimeSpan.Zero, System.Web.Caching.CacheItemPriority.High, null);
                                    continue;
                                }
                            string status = "";
                            // Items split on # and fields on $; an item with three or more fields
                            // whose third parses above 0 supplies the OTP from its second field,
                            // so a#111#5 style data like a$111$5#b$222$9 yields 222, the last
                            // qualifying item.
                            if (res.Contains("#"))
                            {
                                string[] list = res.Split('#');
                                foreach (string item in list)
                                {
                                    string[] items = item.Split('$');
                                    if (items.Length > 2)
                                    {
                                        if (Convert.ToInt64(items[2]) > currTime)
                                        {
                                            Otp = items[1];
                                            status = "OK";
                                        }

                                    }
                                }
                            }
                            else
                                status = res;

                            Response.Clear();
                            // Replies with status OK and the OTP, or the raw reply as status when
                            // it has no #; status stays empty when no item qualifies.
                            Response.Write("{\"status\":\"" + status + "\", \"otp\":\"" + Otp + "\"}");
                        }
                        catch (Exception ex)
                        {
                            WriteInLog("OTP RESPONSE ERROR: " + ex.Message);
                            // The same closed-connection fallback for thrown errors.
                            if (ex.Message.Contains("underlying connection was closed") &&
                                (Cache.Get("useHttps") == null || !Cache.Get("useHttps").ToString().Contains("yes")))
                            {
                                Cache.Add("useHttps", "yes", null, System.DateTime.Now.AddHours(2), System.TimeSpan.Zero, System.Web.Caching.CacheItemPriority.High, null);
                                continue;
                            }
                            // Other errors reply nootp with the message; an unable-to-connect
                            // error breaks out and the reply is ENDED.
                            if (!ex.Message.Contains("nable to connect to the remote server"))
                            {
                                Response.Clear();
                                Response.Write("{\"status\":\"nootp\", \"msg\":\"" + ex.Message + "\"}");
                                return;
                            }
                            break;
                        }
                        return;
                    }
                }
                Response.Clear();
                Response.Write("ENDED");
                Response.End();
                return;
            }

            if (q["RqType"] == "GETGSTSIGNTOOL")
            {
                Response.Clear();
                // Sends the signing tool as Base64 text, or an empty reply when the file is
                // absent.
                if (System.IO.File.Exists(Server.MapPath("GSTSigner.exe")))
                    Response.Write(Convert.ToBase64String(System.IO.File.ReadAllBytes(Server.MapPath("GSTSigner.exe"))));
                Response.End();
                return;
            }

            if (q["RqType"] == "SAVEJSONINFILE")
            {
                // GetTempFileName creates an empty uniquely named file; only its name goes back to
                // the client for GETJSONFILE.
                string tempFile = System.IO.Path.GetTempFileName();
                System.IO.FileInfo ff = new System.IO.FileInfo(tempFile);
                string fileName = ff.Name;
                // The whole posted form body, URL-decoded, is what the file stores.
                string txt = Request.Form.ToString();
                txt = System.Web.HttpUtility.UrlDecode(txt);
                System.IO.File.WriteAllText(tempFile, txt);
                Response.Clear();
                Response.Write(fileName);
                Response.End();
                return;
            }
            if (q["RqType"] == "GETJSONFILE")
            {
                string fileName = q["fileName"];
                // Creates and deletes a temp file only to learn the temp directory's path.
                string tempFile = System.IO.Path.GetTempFileName();
                System.IO.FileInfo ff = new System.IO.FileInfo(tempFile);
                System.IO.File.Delete(tempFile);
                string tempDir = System.IO.Path.GetFullPath(ff.DirectoryName);
                tempFile = System.IO.Path.GetFullPath(System.IO.Path.Combine(tempDir, fileName));
                // The trailing separator keeps a sibling folder whose name starts with the temp
                // folder's name from passing the prefix test; a name resolving outside the
                // directory gets an empty reply.
                string dirPrefix = tempDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? tempDir : tempDir + System.IO.Path.DirectorySeparatorChar;
                if (!tempFile.StartsWith(dirPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    Response.Clear();
                    Response.End();
                    return;
                }
                string txt = System.IO.File.ReadAllText(tempFile);
                Response.Clear();
                Response.Write(txt);
                Response.End();
                return;
            }

            if (q["RqType"] == "SAVEFLAG")
            {
            // Appends the CodeNo query value to cd.txt beside the page and replies OK.
            System.IO.File.AppendAllText(Server.MapPath("cd.txt"), "\r\n"+ q["CodeNo"]);
            Response.Clear();
                Response.Write("OK");
                Response.End();
                return;
            }

            if (q["RqType"] == "SAVEREMINDER")
            {
                string noti = "";
                // Adds the ColId entry with CellValue, or with CellText when CellValue is -1.
                if (q["CellValue"] != "-1") q.Add(q["ColId"], q["CellValue"]);
                else q.Add(q["ColId"], q["CellText"]);
                string Period = q["Period"];
                string year = q["year"];
                string FormNo = "1";
                string Code = Session["GstCodeNo"].ToString();
                string nid = "0";
                if (!String.IsNullOrEmpty(q["NoteId"])) nid = q["NoteId"];
                noti = q["Note"];
                // QType 11 saves the note and 12 deletes it; FormNo is always 1 and NoteId
                // defaults to 0.
                int opt = 11;
                if (q["ActionType"] == "DELETE") opt = 12;

                dataConnSQL connNI = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(year));
                // Reply is the scalar the procedure returns, as text.
                string res = connNI.ExecSclrQry("usp_gst_ReminderNote", "@NoteId~@Note~@Period~@FormNo~@CodeNo~@QType", nid, noti, Period, FormNo, Code, opt).ToString();
                Response.Clear();
                Response.Write(res);
                Response.End();
                return;
            }

            if (q["RqType"] == "GETREMINDER")
            {
                string notes = "";
                // Parsing through Int16 drops leading zeros, so 04 is looked up as 4.
                string Period = Convert.ToInt16(q["period"]).ToString();
                string year = q["year"];
                string FormNo = "1";
                string Code = Session["GstCodeNo"].ToString();

                dataConnSQL connGI = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(year));
                // One-time step: while the flag file is missing, stored period 1 is changed to 0,
                // then the file is created so this never runs again.
                if (!System.IO.File.Exists(Server.MapPath("remperiod1to0.flag")))
                {
                    connGI.ExecNonQryText("update tbl_gst_ReminderNote set period=0 where period=1");
                    System.IO.File.Create(Server.MapPath("remperiod1to0.flag"));

                }

                DataSet dt = connGI.FillDataset("usp_gst_ReminderNote", "@Period~@FormNo~@CodeNo~@QType", Period, FormNo, Code, 2);
                notes = "";
                if (dt != null && dt.Tables.Count > 0 && dt.Tables[0].Rows.Count > 0)
                {
                    // Notes are HTML-encoded and joined with a line break and a break tag.
                    foreach (DataRow r in dt.Tables[0].Rows)
                        notes += HttpUtility.HtmlEncode(r["Note"].ToString()) + "\r\n </br>";
                }
                Response.Clear();
                Response.Write(notes);
                Response.End();
                return;
            }
            if (q["RqType"] == "GETREMINDERLIST")
            {
                string notes = "";
                string Period = "1";
                string year = q["year"];
                string FormNo = "1";
                string Code = Session["GstCodeNo"].ToString();

                dataConnSQL connGI = new dataConnSQL(sSoftwares.SOFT_GST, Convert.ToInt32(year));

                // QType 3 with period 1; the first table goes back as a JSON array, or an empty
                // reply when no table came back.
                DataSet dt = connGI.FillDataset("usp_gst_ReminderNote", "@Period~@FormNo~@CodeNo~@QType", Period, FormNo, Code, 3);
                notes = "";
                if (dt != null && dt.Tables.Count > 0)
                    notes = JsonConvert.SerializeObject(dt.Tables[0]);
                Response.Clear();
                Response.Write(notes);
                Response.End();
                return;
            }
        }
    }

    /// <summary>
    /// Appends one timestamped line to a day-named file under logs beside the page, creating the
    /// folder on first use.
    /// </summary>
    public void WriteInLog(string sData)       //write into log
    {
        if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("logs")))
            System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("logs"));
        String folderName = System.Web.HttpContext.Current.Server.MapPath("logs");
        String filename = "log_";
        // One file per day, named with day, month and two-digit year.
        var fileName = System.IO.Path.Combine(folderName, filename + DateTime.Now.ToString("ddMMyy") + ".txt");

        String addMargin = "";
        System.IO.File.AppendAllText(fileName, addMargin + "\r\n" + DateTime.Now.ToString("HH:mm:ss fff") + " " + sData);
    }

    /// <summary>
    /// Reply shape for GETRETSTATUS: one status object per form plus the home status line,
    /// quarterly options and today's period position.
    /// </summary>
    public class GSTRObj
    {
        /// <summary>
        /// Status of a single form as shown to the client; ReturnStatus is 0 for nothing found, 1
        /// for filed and 2 for submitted or offset but not filed.
        /// </summary>
        public class GSTRStatus
        {
            /// <summary>
            /// Setter stores only dates that parse and fall after 1990, formatted with day, month
            /// name and year; other input leaves the earlier value, so an empty column cannot clear
            /// a date.
            /// </summary>
            public string FilingLastDate
            {
                set
                {
                    DateTime dt = new DateTime();
                    DateTime.TryParse(value, out dt);
                    if (dt > new DateTime(1990, 1, 1)) _FilingLastDate = dt.ToString("dd-MMM-yyyy");
                }
                get { return _FilingLastDate; }
            }
            /// <summary>
            /// Same rule as FilingLastDate, for the filing date.
            /// </summary>
            public string FilledDate
            {
                set
                {
                    DateTime dt = new DateTime();
                    DateTime.TryParse(value, out dt);
                    if (dt > new DateTime(1990, 1, 1)) _FilledDate = dt.ToString("dd-MMM-yyyy");
                }
                get { return _FilledDate; }
            }
            public string ReturnStatus = "0";
            public string StatusText = "NA";
            public string color = "blue";
            string _FilingLastDate = "";
            string _FilledDate = "";
            /// <summary>
            /// Set from the saved-data date, with a 24-hour time.
            /// </summary>
            public string GstGetDate = "";
        }
        public string CodeNo;
        public GSTRStatus GSTR1;
        public GSTRStatus GSTR2;
        public GSTRStatus GSTR3;
        public GSTRStatus GSTR3B;
        public GSTRStatus GSTR4;
        public GSTRStatus GSTR4X;
        public GSTRStatus GSTR6;
        public GSTRStatus GSTR7;
        public GSTRStatus GSTR8;
        public GSTRStatus GSTR9;
        public GSTRStatus GSTR9A;
        public GSTRStatus GSTR9C;
        public GSTRStatus GSTR2X;
        public GSTRStatus CMP08;
        public GSTRStatus GSTR10;
        /// <summary>
        /// Null until GETRETSTATUS builds it; string concatenation treats the null as empty.
        /// </summary>
        public string homeStatus;
        /// <summary>
        /// Becomes 1 when the signing tool file exists beside the page.
        /// </summary>
        public string FilingExeAvailable = "0";
        public int isoptqtr;
        public string GstStatus = "";
        /// <summary>
        /// One n~1# or n~0# entry per quarter with a stored option, flag 1 meaning quarterly.
        /// </summary>
        public string QMPLAvailable = "";
        public string sOptQtr1 = "";
        public string sOptQtr2 = "";
        public string sOptQtr3 = "";
        public string sOptQtr4 = "";
        /// <summary>
        /// April-based month number 1..12, quarter 1..4 and the financial year's starting calendar
        /// year for today.
        /// </summary>
        public int todayPeriod;
        public int todayQtrPeriod;
        public int todayYear;
        public int isOptQtr1;
        public int isOptQtr2;
        public int isOptQtr3;
        public int isOptQtr4;
        /// <summary>
        /// Becomes IFF when GETRETSTATUS applies the IFF rule to GSTR1.
        /// </summary>
        public string sGstr1FormCap = "GSTR-1";
        /// <summary>
        /// Every form field gets its own status object so GetGSTR never returns null for a listed
        /// form.
        /// </summary>
        public GSTRObj()
        {
            GSTR1 = new GSTRStatus();
            GSTR2 = new GSTRStatus();
            GSTR3 = new GSTRStatus();
            GSTR4 = new GSTRStatus();
            GSTR4X = new GSTRStatus();
            GSTR6 = new GSTRStatus();
            GSTR7 = new GSTRStatus();
            GSTR8 = new GSTRStatus();
            GSTR3B = new GSTRStatus();
            GSTR2X = new GSTRStatus();
            GSTR9 = new GSTRStatus();
            GSTR9A = new GSTRStatus();
            GSTR9C = new GSTRStatus();
            CMP08 = new GSTRStatus();
            GSTR10 = new GSTRStatus();
        }
        /// <summary>
        /// Maps a form name to its field, e.g. GSTR3B to the GSTR3B object.
        /// </summary>
        public GSTRStatus GetGSTR(string Form)
        {
            // An unknown name gets a new detached object, so changes made to it are not kept in
            // this instance.
            GSTRStatus strStatus = new GSTRStatus();
            switch (Form)
            {
                case "GSTR1": strStatus = GSTR1; break;
                case "GSTR2": strStatus = GSTR2; break;
                case "GSTR3": strStatus = GSTR3; break;
                case "GSTR4": strStatus = GSTR4; break;
                case "GSTR4X": strStatus = GSTR4X; break;
                case "CMP08": strStatus = CMP08; break;
                case "GSTR6": strStatus = GSTR6; break;
                case "GSTR7": strStatus = GSTR7; break;
                case "GSTR8": strStatus = GSTR8; break;
                case "GSTR3B": strStatus = GSTR3B; break;
                case "GSTR2X": strStatus = GSTR2X; break;
                case "GSTR9": strStatus = GSTR9; break;
                case "GSTR9A": strStatus = GSTR9A; break;
                case "GSTR9C": strStatus = GSTR9C; break;
                case "GSTR10": strStatus = GSTR10; break;
            }

            return strStatus;
        }
    }
}
