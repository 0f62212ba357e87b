/*
 * Serves AJAX calls that fetch GST return data for one client and write either the result or a
 * serialized error table straight to the response. Page_Load works out the action, year, period
 * and client code from the query string, falling back to the session, then loads the client's
 * GSTIN and dispatches on Action2Fire. Most branches call a GstOnlineActivity method, check its
 * TblError table, record the attempt through GSTApiRequest.GSTDirectLog, and end the response. The
 * CMP08 paths instead fill static HandlerCommon values, run GSTRB.GETGSTR, and then run
 * usp_ngst_cmp08.
 */
using System;
using System.Web.UI;
using System.Data;
using System.Web;
using System.IO;
using GSTREFiling;
using EvraNia;
using EvraNia.CommFunctions;
using Handler;
using GstHandler.Controller.OnlineActivity;
using Newtonsoft.Json;

public partial class BrineVik_ajxOnline : System.Web.UI.Page
{
    /// <summary>
    /// Selects the switch branch. A value matching no case leaves the switch without writing
    /// anything here.
    /// </summary>
    string Action2Fire = "";
    private System.Collections.Specialized.NameValueCollection _nC;
    /// <summary>
    /// Start year of the financial year. In the Period "-1" loops, April to December belong to
    /// AssYear and January to March to AssYear + 1.
    /// </summary>
    int AssYear;
    string CodeNo;
    string Period;
    DataSet DsGstOnline = new DataSet();
    DataRow DrLogin;
    /// <summary>
    /// In the multi-period loops each call overwrites this, so only the last fetched period's text
    /// is written out.
    /// </summary>
    string _respStr;

    protected void Page_Load(object sender, EventArgs e)
    {
        _nC = Request.QueryString;
        GstOnlineActivity gonlineact = new GstOnlineActivity();
        // Folder under the page directory that receives the rotated Gstr2AJson log.
        gonlineact.LogFileFolder = HttpContext.Current.Server.MapPath("") + "\\log\\";

        Action2Fire = _nC["Action2Fire"];
        // A query-string year takes priority over the session. Convert.ToInt16 throws for a value
        // outside the short range or for non-numeric text.
        if (_nC["AssYear"] != null)
            AssYear = Convert.ToInt16(_nC["AssYear"]);
        else if (Session["AssYear"] != null)
            AssYear = Convert.ToInt32(Session["AssYear"]);
        // The session copy is overwritten only when one already exists. A first request that
        // passes AssYear therefore leaves the session without it.
        if (Session["AssYear"] != null)
            Session["AssYear"] = AssYear;
        if (_nC["Period"] != null)
            Period = _nC["Period"];
        if (_nC["CodeNo"] != null)
            CodeNo = _nC["CodeNo"];
        // A literal "null" (any case) sent by the client counts as no code, so the session value
        // below can take over.
        if (!string.IsNullOrEmpty(CodeNo) && CodeNo.ToLower() == "null")
            CodeNo = null;
        // A code taken from the query string is kept in session for later calls that omit it. If
        // neither source has one, CodeNo stays null.
        if (string.IsNullOrEmpty(CodeNo) && Session["GstCodeNo"] != null)
            CodeNo = Session["GstCodeNo"].ToString();
        else if (!string.IsNullOrEmpty(CodeNo))
            Session["GstCodeNo"] = CodeNo;

        // Every branch reads GSTIN from this first row. Rows[0] throws IndexOutOfRangeException
        // when the lookup returns no rows.
        IDataReader dr = new Coffice().GetClientDetail("Name", CodeNo, 0, true);
        DataTable dt = new DataTable();
        dt.Load(dr);
        DataRow row = dt.Rows[0];

        switch (Action2Fire)
        {
            case "GET2AJSON":
                {
                    gonlineact.LogFilePath = MapPath("TxtJson.txt");
                    // Period "-1" walks the whole financial year and stops at the first month that
                    // is not before the current month. For example, with AssYear 2023 in February
                    // 2024 it fetches April to December 2023 and January, then stops at February.
                    // The year argument passed stays AssYear in both loops.
                    if (Period == "-1")
                    {
                        for (int i = 4; i <= 12; i++)
                        {
                            var dtFuture = new DateTime(AssYear, i, 1);
                            var dtCur = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                            if (dtFuture >= dtCur)
                                break;
                            //function(codeNo, retPeriod, year, gstnUserNumber, gstin)
                            _respStr = gonlineact.GETGSTR2A(CodeNo, i.ToString(), AssYear.ToString(), "2", row["GSTIN"].ToString());
                        }
                        for (int i = 1; i <= 3; i++)
                        {
                            var dtFuture = new DateTime(AssYear + 1, i, 1);
                            var dtCur = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                            if (dtFuture >= dtCur)
                                break;
                            //function(codeNo, retPeriod, year, gstnUserNumber, gstin)
                            _respStr = gonlineact.GETGSTR2A(CodeNo, i.ToString(), AssYear.ToString(), "2", row["GSTIN"].ToString());
                        }
                    }
                    else
                    {
                        // A single-period fetch logs to its own Gstr2AJson.txt instead of the
                        // shared TxtJson.txt.
                        gonlineact.LogFilePath = MapPath("Gstr2AJson.txt");
                        // When the log exceeds 5 * 1024 * 1024 = 5,242,880 bytes it is moved into
                        // the log folder as "gstr2a" plus the date in ddMMMyyyy form. Any error,
                        // such as a file of that name already existing, is ignored, and the log
                        // stays in place.
                        try { if (System.IO.File.Exists(gonlineact.LogFilePath)) { FileInfo f = new FileInfo(gonlineact.LogFilePath); if (f.Length > 5 * 1024 * 1024) { System.IO.File.Move(gonlineact.LogFilePath, gonlineact.LogFileFolder + "gstr2a" + DateTime.Now.ToString("ddMMMyyyy") + ".txt"); } } } catch { }
                        // A debug.txt file in the page directory turns on isDebug, which also
                        // skips the direct log below.
                        if (System.IO.File.Exists(MapPath("debug.txt"))) gonlineact.isDebug = true;
                        //function(codeNo, retPeriod, year, gstnUserNumber, gstin)
                        _respStr = gonlineact.GETGSTR2A(CodeNo, Period, AssYear.ToString(), "2", row["GSTIN"].ToString());
                    }
                    if (!gonlineact.isDebug)
                    {
                        // The log period is Period padded to two digits plus the year, e.g. "4"
                        // and 2023 give "042023", while "-1" stays "-12023". Here the status comes
                        // from whether the response text is empty, not from TblError.
                        try { new GSTApiRequest().GSTDirectLog(row["GSTIN"].ToString(), Period.PadLeft(2, '0') + AssYear.ToString(), "2", "GET2AJSON", _respStr == "" ? "Sucess" : "Failure"); } catch { }
                    }
                    // With no error rows the fetched text is sent. Otherwise the error table is
                    // serialized, appended to the current log file with a time stamp and the
                    // client code, and sent instead.
                    if (gonlineact.TblError.Rows.Count == 0)
                        Response.Write(_respStr);
                    else
                    {
                        string strresp = Newtonsoft.Json.JsonConvert.SerializeObject(gonlineact.TblError);
                        System.IO.File.AppendAllText(gonlineact.LogFilePath, DateTime.Now.ToString("HH:mm:ss ttt") + " BG:[" + CodeNo + "] : " + strresp + "\r\n");
                        Response.Write(strresp);
                    }
                    // Response.End stops page processing, so the break that follows is not reached
                    // in normal flow.
                    Response.End();
                    break;
                }
            // Summary fetch for one period. It sets no log file and records no direct-log entry.
            case "GET1JSONSUMMERY":
                _respStr = gonlineact.GetGstr1WithOutOTPSUM(CodeNo, Period, AssYear.ToString(), "1", row["GSTIN"].ToString());
                if (gonlineact.TblError.Rows.Count == 0)
                    Response.Write(_respStr);
                else
                {
                    string strresp = Newtonsoft.Json.JsonConvert.SerializeObject(gonlineact.TblError);
                    Response.Write(strresp);
                }
                Response.End();
                break;
            case "GET1JSON":
                gonlineact.LogFilePath = MapPath("TxtJson.txt");
                    // IsGet=R ends the request at once with an empty body, before any fetch.
                    if (_nC["IsGet"] != null && _nC["IsGet"] == "R")
                    {
                        Response.Write("");
                        Response.End();
                        break;
                    }
                    // Same financial-year walk as GET2AJSON, using GetGstr1WithOutOTP with form
                    // "1".
                    if (Period == "-1")
                    {
                        for (int i = 4; i <= 12; i++)
                        {
                            var dtFuture = new DateTime(AssYear, i, 1);
                            var dtCur = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                            if (dtFuture >= dtCur)
                                break;
                            //function(codeNo, retPeriod, year, gstnUserNumber, gstin)
                            _respStr = gonlineact.GetGstr1WithOutOTP(CodeNo, i.ToString(), AssYear.ToString(), "1", row["GSTIN"].ToString());
                        }
                        for (int i = 1; i <= 3; i++)
                        {
                            var dtFuture = new DateTime(AssYear + 1, i, 1);
                            var dtCur = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                            if (dtFuture >= dtCur)
                                break;
                            //function(codeNo, retPeriod, year, gstnUserNumber, gstin)
                            _respStr = gonlineact.GetGstr1WithOutOTP(CodeNo, i.ToString(), AssYear.ToString(), "1", row["GSTIN"].ToString());
                        }
                    }
                    else
                        //function(codeNo, retPeriod, year, gstnUserNumber, gstin)
                        _respStr = gonlineact.GetGstr1WithOutOTP(CodeNo, Period, AssYear.ToString(), "1", row["GSTIN"].ToString());
                    // The direct log is skipped while an "ignrdlog" file exists in the page
                    // directory. Its status comes from TblError, and any logging error is ignored.
                    try { if (!System.IO.File.Exists(MapPath("ignrdlog"))) new GSTApiRequest().GSTDirectLog(row["GSTIN"].ToString(), Period.PadLeft(2, '0') + AssYear.ToString(), "1", "GET1JSON", gonlineact.TblError.Rows.Count == 0 ? "Sucess" : "Failure"); } catch { }
                if (gonlineact.TblError.Rows.Count == 0)
                        Response.Write(_respStr);
                else
                {
                    string strresp = Newtonsoft.Json.JsonConvert.SerializeObject(gonlineact.TblError);
                    Response.Write(strresp);
                }
                Response.End();
                break;
            case "GETANNX2":
                // Period goes in as the last argument here, after an empty string, unlike the
                // other fetch calls.
                _respStr = gonlineact.getAnnexure2WOTP(CodeNo, AssYear.ToString(), "anx2", row["GSTIN"].ToString(), "", Period);
                try { new GSTApiRequest().GSTDirectLog(row["GSTIN"].ToString(), Period.PadLeft(2, '0') + AssYear.ToString(), "ANNX2", "GETANNX2", gonlineact.TblError.Rows.Count == 0 ? "Success" : "Failure"); } catch { }
                if (gonlineact.TblError.Rows.Count == 0)
                        Response.Write(_respStr);
                    else
                    {
                        string strresp = Newtonsoft.Json.JsonConvert.SerializeObject(gonlineact.TblError);
                        Response.Write(strresp);
                    }
                Response.End();
                break;
            case "9CALRCDS":
            case "9RECORDS":
            case "9ACALRCDS":
            case "9ARECORDS":
            case "GSTR98A":
                // Five actions share this branch; RootPath points the activity at the page
                // directory.
                gonlineact.RootPath = MapPath("");
                // Only the two 9A actions go to GetGSTR9aWOTP. GSTR98A and the 9 actions go to
                // GetGSTR9WOTP, and Action2Fire is passed through so the callee can tell them
                // apart.
                if (Action2Fire == "9ACALRCDS" || Action2Fire == "9ARECORDS")
                    gonlineact.GetGSTR9aWOTP(CodeNo, AssYear.ToString(), "9A", row["GSTIN"].ToString(), Action2Fire);
                else
                    gonlineact.GetGSTR9WOTP(CodeNo, AssYear.ToString(), "9", row["GSTIN"].ToString(), Action2Fire);
                // The log period is fixed at "03" plus the year, e.g. "032023".
                try { new GSTApiRequest().GSTDirectLog(row["GSTIN"].ToString(),  "03" + AssYear.ToString(), "9", "GET9AUTOCALCJSON", gonlineact.TblError.Rows.Count == 0 ? "Sucess" : "Failure"); } catch { }
                if (gonlineact.TblError.Rows.Count == 0)
                    Response.Write(_respStr);
                else
                {
                    string strresp = Newtonsoft.Json.JsonConvert.SerializeObject(gonlineact.TblError);
                    Response.Write(strresp);
                }
                Response.End();
                break;
            case "4XCOMPARE":
                break;
            case "GET4JSON":
                gonlineact.LogFilePath = MapPath("TxtJson.txt");
                    // From 2019 on, the CMP08 path through HandlerCommon and GSTRB is used.
                    // Earlier years use GETGSTR4.
                    if (AssYear >= 2019)
                    {
                        // HandlerCommon members are static, so they are shared by every request in
                        // the process. They are reset and filled here immediately before
                        // GSTRB.GETGSTR runs.
                        Handler.HandlerCommon.Resp = new Handler.Responses();
                        try
                        {
                            dataConnSQL objdataConn = new dataConnSQL(sSoftwares.SOFT_GST, AssYear);
                            HandlerCommon.nvc = new System.Collections.Specialized.NameValueCollection();
                            HandlerCommon.codeno = CodeNo;
                            HandlerCommon.Finyear = AssYear;

                            HandlerCommon.nvc.Add("formno", "CMP08");
                            HandlerCommon.nvc.Add("GSTIN", row["GSTIN"].ToString());
                            HandlerCommon.nvc.Add("period", Period);

                            GSTRB ob = new GSTRB();

                            ob.GETGSTR();

                                // Query type 23 of usp_ngst_cmp08 runs for this code and period
                                // only after GETGSTR returns without throwing.
                                objdataConn.ExecNonQry("usp_ngst_cmp08", "@QType~@codeno~@Period", 23, CodeNo, Period);

                        }
                        catch (Exception ex)
                        {
                            // A thrown exception's message becomes the description field of the
                            // hand-built reply.
                            HandlerCommon.Resp.status = Handler.enstatus.failure;
                            HandlerCommon.Resp.msg = ex.Message.ToString();
                        }
                        // The JSON is assembled by hand: a message adds period, schedule and
                        // description fields, and data is appended as raw JSON. The leading "{,"
                        // is then turned into "{". With both empty the reply is an empty string
                        // rather than "{}". For example, message "x" alone gives
                        // {"period":"…","schedule":"CMP08","description":"x"}. The period shown
                        // comes from HandlerCommon.Period, not the local Period.
                        string str = "{";
                        if (!string.IsNullOrEmpty(HandlerCommon.Resp.msg)) str += ", \"period\":\"" + HandlerCommon.Period + "\", \"schedule\":\"CMP08\", \"description\":\"" + HandlerCommon.Resp.msg.ToString() + "\"";
                        if (!string.IsNullOrEmpty(HandlerCommon.Resp.data)) str += ", \"data\":" + HandlerCommon.Resp.data.ToString();
                        str += "}";
                        if (str == "{}") str = ""; else str = str.Replace("{,", "{");
                        _respStr = str;

                    }
                    else
                        _respStr = gonlineact.GETGSTR4(CodeNo, Period, AssYear.ToString(), "4", row["GSTIN"].ToString());
                // This entry is recorded with the first status value whatever the fetch returned.
                try { new GSTApiRequest().GSTDirectLog(row["GSTIN"].ToString(), Period + AssYear.ToString(), "4", "GET4JSON", "Sucess"); } catch { }
                Response.Write(_respStr);
                Response.End();
                break;
            case "CMP08":
                HandlerCommon.Resp = new Handler.Responses();
                try
                {
                    dataConnSQL objdataConn = new dataConnSQL(sSoftwares.SOFT_GST, AssYear);
                    HandlerCommon.nvc = new System.Collections.Specialized.NameValueCollection();
                    HandlerCommon.codeno = CodeNo;
                    HandlerCommon.Finyear = AssYear;

                    HandlerCommon.nvc.Add("formno", "CMP08");
                    HandlerCommon.nvc.Add("GSTIN", row["GSTIN"].ToString());
                    HandlerCommon.nvc.Add("period", Period);
                    // Period "-1" fetches quarters 21 to 24 in turn, rewriting the shared period
                    // entry before each GSTRB run. The integer quarter is then passed to the
                    // procedure.
                    if (Period == "-1")
                    {
                        for (int i = 21; i <= 24; i++)
                        {
                            HandlerCommon.nvc["period"] = i.ToString();
                            GSTRB ob = new GSTRB();
                            ob.GETGSTR();
                            objdataConn.ExecNonQry("usp_ngst_cmp08", "@QType~@codeno~@Period", 23, CodeNo, i);
                        }
                    }
                    else
                    {
                        GSTRB ob = new GSTRB();
                        ob.GETGSTR();
                        objdataConn.ExecNonQry("usp_ngst_cmp08", "@QType~@codeno~@Period", 23, CodeNo, Period);
                    }
                    // Logged with the year alone as the period. Being inside the try, it is
                    // skipped if an earlier step threw.
                    try { new GSTApiRequest().GSTDirectLog(row["GSTIN"].ToString(), AssYear.ToString(), "4", "GET4JSON", "Sucess"); } catch { }
                }
                catch (Exception ex)
                {
                    HandlerCommon.Resp.status = Handler.enstatus.failure;
                    HandlerCommon.Resp.msg = ex.Message.ToString();
                }
                // Same hand-built reply as GET4JSON. Response.Clear below drops anything buffered
                // before it is written.
                string str1 = "{";
                if (!string.IsNullOrEmpty(HandlerCommon.Resp.msg)) str1 += ", \"period\":\"" + HandlerCommon.Period + "\", \"schedule\":\"CMP08\", \"description\":\"" + HandlerCommon.Resp.msg.ToString() + "\"";
                if (!string.IsNullOrEmpty(HandlerCommon.Resp.data)) str1 += ", \"data\":" + HandlerCommon.Resp.data.ToString();
                str1 += "}";
                if (str1 == "{}") str1 = ""; else str1 = str1.Replace("{,", "{");
                Response.Clear();
                Response.Write(str1);
                Response.End();
                break;
            case "GET4JSONALL":
                gonlineact.LogFilePath = MapPath("TxtJson.txt");
                // Fetches quarters 21 to 24 of AssYear with no date check. Only the last quarter's
                // text reaches the response.
                for (int i = 21; i <= 24; i++)
                    _respStr = gonlineact.GETGSTR4(CodeNo, i.ToString(), AssYear.ToString(), "4", row["GSTIN"].ToString());
                try { new GSTApiRequest().GSTDirectLog(row["GSTIN"].ToString(), AssYear.ToString(), "4", "GET4JSON", "Sucess"); } catch { }
                Response.Write(_respStr);
                Response.End();
                break;
            case "GET4JSONFULL":
                gonlineact.LogFilePath = MapPath("TxtJson.txt");
                for (int p1 = AssYear; p1 <= AssYear + 1; p1++)
                {
                    for (int q = 21; q <= 24; q++)
                    {
                        // Quarter q maps to month (q - 20) * 3, and its cut-off is the last day of
                        // the month after that quarter's end. For example, q = 21 with year 2023
                        // gives 1 March + 4 months - 1 day = 30 June 2023, and q = 24 gives 31
                        // March 2024. Only quarters whose cut-off has passed are fetched, across
                        // both AssYear and AssYear + 1.
                        var quarterEnd = new DateTime(p1, (q - 20) * 3, 1).AddMonths(4).AddDays(-1);
                        if (DateTime.Now > quarterEnd)
                            _respStr = gonlineact.GETGSTR4(CodeNo, q.ToString(), p1.ToString(), "4", row["GSTIN"].ToString());
                    }
                }
                try { new GSTApiRequest().GSTDirectLog(row["GSTIN"].ToString(), AssYear.ToString(), "4", "GET4JSONFULL", "Sucess"); } catch { }
                Response.Write(_respStr);
                Response.End();
                break;
            case "GET4AJSON":
                gonlineact.LogFilePath = MapPath("TxtJson.txt");
                // Single-period fetch that, unlike the ALL and FULL variants, sends the serialized
                // error table when TblError has rows.
                _respStr = gonlineact.GETGSTR4A(CodeNo, Period, AssYear.ToString(), "4A", row["GSTIN"].ToString());
                try { new GSTApiRequest().GSTDirectLog(row["GSTIN"].ToString(), Period + AssYear.ToString(), "4A", "GET4AJSON", "Sucess"); } catch { }
                if (gonlineact.TblError.Rows.Count == 0)
                        Response.Write(_respStr);
                    else
                    {
                        string strresp = Newtonsoft.Json.JsonConvert.SerializeObject(gonlineact.TblError);
                        Response.Write(strresp);
                    }
                Response.End();
                break;
            case "GET4AJSONALL":
                gonlineact.LogFilePath = MapPath("TxtJson.txt");
                // Quarters 21 to 24 of AssYear are fetched without a date check, and only the last
                // result is written.
                for (int p2 = 21; p2 <= 24; p2++)
                    _respStr = gonlineact.GETGSTR4A(CodeNo, p2.ToString(), AssYear.ToString(), "4A", row["GSTIN"].ToString());
                try { new GSTApiRequest().GSTDirectLog(row["GSTIN"].ToString(), AssYear.ToString(), "4A", "GET4AJSONALL", "Sucess"); } catch { }
                Response.Write(_respStr);
                Response.End();
                break;
            case "GET4AJSONFULL":
                gonlineact.LogFilePath = MapPath("TxtJson.txt");
                for (int a1 = AssYear; a1 <= AssYear + 1; a1++)
                {
                    for (int a2 = 21; a2 <= 24; a2++)
                    {
                        // Same cut-off rule as GET4JSONFULL, e.g. quarter 22 of 2023 becomes
                        // available after 30 September 2023.
                        var quarterEnd = new DateTime(a1, (a2 - 20) * 3, 1).AddMonths(4).AddDays(-1);
                        if (DateTime.Now > quarterEnd)
                            _respStr = gonlineact.GETGSTR4A(CodeNo, a2.ToString(), a1.ToString(), "4A", row["GSTIN"].ToString());
                    }
                }
                try { new GSTApiRequest().GSTDirectLog(row["GSTIN"].ToString(), AssYear.ToString(), "4A", "GET4AJSONFULL", "Sucess"); } catch { }
                Response.Write(_respStr);
                Response.End();
                break;

        }
    }
}
