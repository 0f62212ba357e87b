/*
 * Serves GST report and client-profile requests for one client, choosing the work from the
 * ActionType query value inside Page_Load. Print actions gather a DataSet through the getter
 * helpers, add the one-row table from dtOtherDetails, and render it into an RTF object through a
 * report class. The RTF text is then written back, offered as a download, or attached (or a stored
 * PDF instead) to a mail object kept in session before a redirect. Response actions look for JSON
 * files under a per-client folder from GetResponseDirectory, save actions write one field per
 * request into SQL tables and echo a row id, and GetData merges imported profile tables with local
 * rows into one JSON DataSet. Every helper reads the codeNo field, so Page_Load must resolve it
 * before any branch runs.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using EvraNia.CommFunctions;
using GstHandler;
using RTFDoc;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Globalization;
using System.Collections.Specialized;
using System.IO;
using Newtonsoft.Json;
using GSTExtLib.GST;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using GSTExtLib.Utility;
using GSTExtLib;

public partial class Gst_GstMisMatchAjax : System.Web.UI.Page
{
    /// <summary>
    /// Client code used by every branch and helper. It stays empty until Page_Load fills it, and
    /// GetResponseDirectory treats an empty value as "use the base folder itself".
    /// </summary>
    private string codeNo = string.Empty;
    /// <summary>
    /// Output mode for the print branches. With the default "1" the RTF text is written straight
    /// back. Any other value from the UtilInstal query key also stores the text and the name
    /// "clt.rtf" in session first, and for PrintGSTR2duplicateInvoice sends it as a download
    /// instead.
    /// </summary>
    private string UtilInstal = "1";
    /// <summary>
    /// Replaced in Page_Load by the request's query string, so nC["x"] and Request.QueryString["x"]
    /// read the same values throughout the class.
    /// </summary>
    private NameValueCollection nC = new NameValueCollection();

    /// <summary>
    /// Two dispatch chains run in turn. The first, inside the ActionType check, handles printing,
    /// mailing and response files, and most of its branches end the response. The second handles
    /// imports and saves and is reached only when the first chain did not end the request, for
    /// example when ActionType is "savebank" and no print branch matched.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Must run before any branch, since the helpers and several branches read nC instead of
        // Request.QueryString.
        nC = Request.QueryString;
        // Server-only cacheability tells browsers and proxies not to store these AJAX responses.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // The request value wins unless it is the text "undefined" in any letter case, as sent by
        // a script with an unset variable; then the session value is used. Request.Params searches
        // query string, form, cookies and server variables, so a form field named codeno also
        // works.
        try
        {
            if (Request.Params["codeno"] != null && Request.Params["codeno"].ToString().ToUpper() != "UNDEFINED")
            {
                codeNo = Request.Params["codeno"];
            }
            else
            {
                // If the session has no GstCodeNo entry, ToString on null throws and control moves
                // to the catch below.
                codeNo = Session["GstCodeNo"].ToString();
            }
        }
        catch
        {
            // Fallback after a failed session read: take the request value even when it is
            // "undefined". If codeno is absent too, codeNo stays empty.
            if (Request.Params["codeno"] != null)
            {
                codeNo = Request.Params["codeno"];
            }
        }
        if (nC["ActionType"] != null)
        {
            if (nC["ActionType"] == "PrintGSTR1")
            {
                // Convert.ToInt16 on a missing AssYear gives 0, while non-numeric text throws
                // FormatException and values above 32767 throw OverflowException. The same holds
                // at every AssYear read below.
                int iAssYear = Convert.ToInt16(nC["AssYear"]);

                RTF gstRTF = new RTF();
                // The GSTR-1 data plus the extra "dtOtherDetails" table (return date, code, text)
                // form the full input for ClsGSTR1_New. The period text is passed unchanged and
                // period must be present, since ToString on a missing value throws.
                DataSet ds = getGSTR1RptData();
                ds.Tables.Add(dtOtherDetails("GSTR1"));
                GstReporting.ClsGSTR1_New gstr1 = new GstReporting.ClsGSTR1_New(ds, iAssYear, nC["period"].ToString(), codeNo);
                gstr1.PrintRTF(gstRTF);
                byte iCur = 0;
                byte iTot = 0;
                bool bFalse = false;
                bool bTrue = true;
                // closeRTFWeb finishes the document and returns its text. The four locals exist
                // only because the method takes them by ref.
                string retval = gstRTF.closeRTFWeb(ref iCur, ref iTot, ref bFalse, ref bTrue);

                // A UtilInstal query value overrides the field default for this request only.
                if (nC["UtilInstal"] != null)
                    UtilInstal = nC["UtilInstal"].ToString();

                if (UtilInstal == "1")
                {
                    Response.Write(retval);
                    Response.End();
                    return;
                }

                // Both paths write the same text. This one also stores the file name and RTF in
                // session under sFilename and sRtfVal, and clears any buffered output before
                // writing.
                var sFilename = "clt.rtf";
                Session["sFilename"] = sFilename;
                Session["sRtfVal"] = retval;
                Response.Clear();
                Response.Write(retval);
                Response.End();
                return;
            }
            else if (nC["ActionType"] == "PrintGSTR1duplicateInvoice")
            {
                // Duplicate-invoice report for GSTR-1. The client's display name is looked up from
                // the client record and passed to PrintRTF, unlike the plain GSTR-1 print, which
                // passes codeNo to the report constructor instead.
                int iAssYear = Convert.ToInt16(nC["AssYear"]);

                RTF gstRTF = new RTF();
                DataSet ds = getDuplicateDataGstr1();
                var objco = new EvraNia.Coffice();
                var dr = objco.GetClientDetailDro("Name", codeNo, 0);
                var fName = dr["Name"].ToString();
                GstReporting.ClsGSTR1_duplicateInvoice gstr1 = new GstReporting.ClsGSTR1_duplicateInvoice(ds, iAssYear, nC["period"].ToString());
                gstr1.PrintRTF(gstRTF, fName);
                byte iCur = 0;
                byte iTot = 0;
                bool bFalse = false;
                bool bTrue = true;
                string retval = gstRTF.closeRTFWeb(ref iCur, ref iTot, ref bFalse, ref bTrue);

                if (nC["UtilInstal"] != null)
                    UtilInstal = nC["UtilInstal"].ToString();

                if (UtilInstal == "1")
                {
                    Response.Write(retval);
                    Response.End();
                    return;
                }

                var sFilename = "clt.rtf";
                Session["sFilename"] = sFilename;
                Session["sRtfVal"] = retval;
                Response.Clear();
                Response.Write(retval);
                Response.End();
                return;
            }
            else if (nC["ActionType"] == "PrintGSTR2duplicateInvoice")
            {
                int iAssYear = Convert.ToInt16(nC["AssYear"]);

                RTF gstRTF = new RTF();
                DataSet ds = getDuplicateDataGstr2();
                // Same flow as the GSTR-1 duplicate report, using the GSTR-2 duplicate data and
                // report class.
                var objco = new EvraNia.Coffice();
                var dr = objco.GetClientDetailDro("Name", codeNo, 0);
                var fName = dr["Name"].ToString();
                GstReporting.ClsGSTR2_duplicateInvoice gstr1 = new GstReporting.ClsGSTR2_duplicateInvoice(ds, iAssYear, nC["period"].ToString());
                gstr1.PrintRTF(gstRTF, fName);
                byte iCur = 0;
                byte iTot = 0;
                bool bFalse = false;
                bool bTrue = true;
                string retval = gstRTF.closeRTFWeb(ref iCur, ref iTot, ref bFalse, ref bTrue);

                if (nC["UtilInstal"] != null)
                    UtilInstal = nC["UtilInstal"].ToString();

                if (UtilInstal == "1")
                {
                    Response.Write(retval);
                    Response.End();
                    return;
                }
                // Unlike the other print branches, a non-"1" UtilInstal here sends the RTF as a
                // download named "clt.rtf" rather than storing it in session.
                CloseRTF("clt.rtf", retval);
            }
            else if (nC["ActionType"] != null && nC["ActionType"].ToString() == "CheckResponse")
            {
                // Answers with a small JSON object counting the pending response files for the
                // client, period and supply type. A missing or rejected folder reports zero files
                // rather than an error.
                string outxml = "";
                string responseDir = GetResponseDirectory();

                if (responseDir != null && Directory.Exists(responseDir))
                {
                    DirectoryInfo d = new DirectoryInfo(responseDir);
                    // Pattern example: supply_type "in", period "7" and year Y give
                    // "*mismatchreport_207Y<codeNo>.responserequest.json". "out" maps to 1 and
                    // anything else to 2, and the period is left-padded to two digits. supply_type
                    // and period must be present, since ToString on a missing value throws.
                    string str = $"*mismatchreport_{(Request.QueryString["supply_type"].ToString() == "out" ? "1" : "2")}{Request.QueryString["period"].ToString().PadLeft(2, '0')}{Request.QueryString["year"]}{codeNo}.responserequest.json";
                    FileInfo[] Files = d.GetFiles(str, SearchOption.TopDirectoryOnly);

                    // The JSON is built by hand. TotalFiles is the count of top-level matches, and
                    // files already renamed with the "old.json" suffix no longer end in
                    // ".responserequest.json", so they are not counted.
                    outxml = "{ \"status\":\"OK\", \"TotalFiles\":" + Files.Length + "}";
                }
                else
                    outxml = "{ \"status\":\"OK\", \"TotalFiles\":0}";
                Response.Write(outxml);
                Response.End();
            }
            else if (Request.QueryString["ActionType"] != null && (Request.QueryString["ActionType"] == "LoadJsonResponse" || Request.QueryString["ActionType"] == "LoadJsonResponseNProcess"))
            {
                // Serves the newest pending response file. A null folder, meaning codeNo failed
                // the checks in GetResponseDirectory, ends the request with an empty body.
                String dirName = GetResponseDirectory();
                if (dirName == null)
                {
                    Response.End();
                    return;
                }
                DirectoryInfo dir = new DirectoryInfo(dirName);
                string str = $"*mismatchreport_{(Request.QueryString["supply_type"] == "out" ? "1" : "2")}{Request.QueryString["period"].ToString().PadLeft(2, '0')}{Request.QueryString["year"]}{codeNo}.responserequest.json";
                // Indexing filesList[0] below requires at least one matching file.
                FileInfo[] filesList = dir.GetFiles(str, SearchOption.TopDirectoryOnly);

                // Keeps the file with the latest LastWriteTime and renames every other match by
                // appending "old.json", so later searches skip them. Example: A, B, C written at
                // times 1, 3, 2. At i=1, B is newer, so A is renamed and B kept. At i=2, C is
                // older, so C is renamed and B is served. On equal times the later array entry is
                // renamed.
                FileInfo latest = filesList[0];
                for (int i = 1; i < filesList.Length; i++)
                {
                    if (filesList[i].LastWriteTime > latest.LastWriteTime)
                    {
                        File.Move(latest.FullName, latest.FullName + "old.json");
                        latest = filesList[i];
                    }
                    else
                    {
                        File.Move(filesList[i].FullName, filesList[i].FullName + "old.json");
                    }
                }
                // The survivor keeps its name, so repeated calls serve it again until MarkOld
                // renames it. Its contents are written as-is.
                string output = File.ReadAllText(latest.FullName);
                Response.Write(output);
                Response.End();
            }
            else if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "MarkOld")
            {
                // Retires every pending response file for the selection by renaming it with the
                // "old.json" suffix. No body is written and the response is not ended here, so
                // control leaves the first chain and checks the second.
                String dirName = GetResponseDirectory();
                if (dirName != null)
                {
                    DirectoryInfo dir = new DirectoryInfo(dirName);
                    string str = $"*mismatchreport_{(Request.QueryString["supply_type"] == "out" ? "1" : "2")}{Request.QueryString["period"].ToString().PadLeft(2, '0')}{Request.QueryString["year"]}{codeNo}.responserequest.json";
                    FileInfo[] filesList = dir.GetFiles(str, SearchOption.TopDirectoryOnly);

                    for (int i = 0; i < filesList.Length; i++)
                    {
                        File.Move(filesList[i].FullName, filesList[i].FullName + "old.json");
                    }
                }
            }
            else
            {
                // Comparison-report GSTR-1 print. The _Mail variant mails a stored PDF when one
                // exists for the code, year and period, and otherwise falls back to mailing the
                // freshly built RTF.
                if (Request.QueryString["ActionType"] != null && (Request.QueryString["ActionType"] == "PrintGSTR1_CmpRpt" || Request.QueryString["ActionType"] == "PrintGSTR1_CmpRpt_Mail"))
                {
                    String CodeNo = codeNo;
                    int iAssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
                    int iPeriod = Convert.ToInt32(Request.QueryString["period"].ToString());
                    string SPeriod = iPeriod.ToString();
                    string strPath = Util.GetPDataDirectory(codeNo, iAssYear.ToString());
                    // Example: period "04" parses to 4, giving "GSTR1_Return_<code>_<year>_4.pdf",
                    // because the number is formatted without padding.
                    string FileName = "GSTR1_Return_" + CodeNo + "_" + iAssYear + "_" + SPeriod + ".pdf";
                    string fileinPath = System.IO.Path.Combine(strPath, FileName);
                    // The stored PDF is used only by the mail variant. The plain print always
                    // rebuilds the RTF.
                    if (System.IO.File.Exists(fileinPath) && Request.QueryString["ActionType"] == "PrintGSTR1_CmpRpt_Mail")
                    {
                        byte[] fileArry = System.IO.File.ReadAllBytes(fileinPath);

                        if (fileArry != null)
                        {
                            // The mail object is filled in and kept in session under "Co_Mail"
                            // before Redirect is called, and the method returns so no RTF is
                            // built. The attachment is named "GSTR-1.pdf".
                            EvraNia.CoMailer.MailUtil objMail = new EvraNia.CoMailer.MailUtil(CodeNo);
                            objMail.Subject = getCompname() + " : GSTR-1 Form";
                            objMail.Header = "Dear Sir/Madam,";
                            // The financial-year text is built as N-(N+1) from the AssYear number
                            // N. The RTF mail below prints the raw AssYear text instead.
                            string strBody = " Please Check GSTR-1 Form as per your Requirements for the Period: " + getmonthname(Convert.ToInt32(Request.QueryString["period"].ToString())) + "  Financial Year: " + iAssYear + "-" + (iAssYear + 1);
                            objMail.Body = strBody;
                            objMail.Footer = "By BrineVik";
                            objMail.AddFile(fileArry, "GSTR-1.pdf");
                            objMail.MailFrom = "BrineVik";
                            Session["Co_Mail"] = objMail;

                            objMail.Redirect("~/BrineVik/GSTR1/outwardspdetails.htm", "~/BrineVik/GSTR1/outwardspdetails.htm", -1, "");
                            return;
                        }
                    }
                    RTF gstRTF = new RTF();
                    // Uses the comparison-report data getter rather than the plain GSTR-1 one,
                    // then adds the same extra table.
                    DataSet ds = getGSTR1RptData_CmpRpt();
                    ds.Tables.Add(dtOtherDetails("GSTR1"));
                    GstReporting.ClsGSTR1_New gstr1 = new GstReporting.ClsGSTR1_New(ds, iAssYear, Request.QueryString["period"].ToString(), codeNo);
                    gstr1.PrintRTF(gstRTF);
                    byte iCur = 0;
                    byte iTot = 0;
                    bool bFalse = false;
                    bool bTrue = true;
                    string retval = gstRTF.closeRTFWeb(ref iCur, ref iTot, ref bFalse, ref bTrue);
                    // Removes the backslash in every "\cf" sequence, so RTF foreground-colour
                    // control words such as \cf1 become ordinary text in the output. This runs
                    // before both mailing and writing.
                    retval = retval.Replace("\\cf", "cf");
                    if (Request.QueryString["ActionType"] == "PrintGSTR1_CmpRpt_Mail")
                    {
                        // ASCII encoding turns any character outside ASCII into '?', so the
                        // attached "GSTR-1.rtf" holds only ASCII bytes.
                        byte[] fileArry = System.Text.Encoding.ASCII.GetBytes(retval);

                        if (fileArry != null)
                        {
                            EvraNia.CoMailer.MailUtil objMail = new EvraNia.CoMailer.MailUtil(CodeNo);
                            objMail.Subject = getCompname() + " : GSTR-1 Form";
                            objMail.Header = "Dear Sir/Madam,";
                            string strBody = " Please Check GSTR-1 Form as per your Requirements for the Period: " + getmonthname(Convert.ToInt32(Request.QueryString["period"].ToString())) +
                                "  Financial Year: " + Request.QueryString["AssYear"];
                            objMail.Body = strBody;
                            objMail.Footer = "By BrineVik";
                            objMail.AddFile(fileArry, "GSTR-1.rtf");
                            objMail.MailFrom = "BrineVik";
                            Session["Co_Mail"] = objMail;

                            objMail.Redirect("~/BrineVik/GSTR1/outwardspdetails.htm", "~/BrineVik/GSTR1/outwardspdetails.htm", -1, "");
                        }
                        // The mail variant always returns here, so the direct-write code below
                        // runs only for the plain print.
                        return;
                    }

                    if (nC["UtilInstal"] != null)
                        UtilInstal = nC["UtilInstal"].ToString();

                    if (UtilInstal == "1")
                    {
                        Response.Write(retval);
                        Response.End();
                        return;
                    }

                    var sFilename = "clt.rtf";
                    Session["sFilename"] = sFilename;
                    Session["sRtfVal"] = retval;
                    Response.Clear();
                    Response.Write(retval);
                    Response.End();
                    return;
                }
                else if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "PrintGSTR3")
                {
                    // Builds the GSTR-3 print from three sources: the summary DataSet, a one-row
                    // header table built here, and the JSON produced by a second GSTR3 instance.
                    String CodeNo = codeNo;
                    int iAssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
                    int Period = int.Parse(Request.QueryString["period"]);

                    EvraNia.Coffice objCoff = new EvraNia.Coffice();
                    DataRow drPInfo = objCoff.GetClientDetailDro("Name", codeNo, 0);
                    DataRow drAddress = new EvraNia.Coffice().GetClientDetailAddressDro("Address", CodeNo, 0, 2);
                    GSTR3 gstr3 = new GSTR3(codeNo, iAssYear, Period);
                    // Only tables 1 and 2 of the summary are used below. Rows whose src column is
                    // 'soft' are kept from table 2, and the first such row of table 1, if any,
                    // becomes the late-fee row; otherwise LateFee stays null.
                    DataSet dsSummary = gstr3.GetSummary();
                    DataView dvSoft = dsSummary.Tables[2].DefaultView;
                    dvSoft.RowFilter = "src = 'soft'";
                    DataTable dtAuto = dvSoft.ToTable();

                    DataView dvSum = dsSummary.Tables[0].DefaultView;
                    DataRow LateFee = null;

                    if (dsSummary.Tables[1].Rows.Count > 0)
                    {
                        DataView dvLate = dsSummary.Tables[1].DefaultView;
                        dvLate.RowFilter = "src = 'soft'";
                        if(dvLate.Count > 0)
                            LateFee = dvLate[0].Row;
                    }

                    // One-row header table for the report. Address falls back to an empty string
                    // when no address row is found, and Month and Year hold the numeric period and
                    // AssYear as text.
                    DataTable dtNewPinfo = new DataTable();
                    dtNewPinfo.Columns.Add(new DataColumn("GSTIN"));
                    dtNewPinfo.Columns.Add(new DataColumn("Name"));
                    dtNewPinfo.Columns.Add(new DataColumn("Address"));
                    dtNewPinfo.Columns.Add(new DataColumn("Month"));
                    dtNewPinfo.Columns.Add(new DataColumn("Year"));
                    DataRow drNew = dtNewPinfo.NewRow();
                    drNew["GSTIN"] = drPInfo["GSTIN"].ToString();
                    drNew["Name"] = drPInfo["Name"].ToString();
                    if(drAddress != null)
                        drNew["Address"] = drAddress["fulladdress"].ToString();
                    else
                        drNew["Address"] = "";
                    drNew["Month"] = Period.ToString();
                    drNew["Year"] = iAssYear.ToString();
                    dtNewPinfo.Rows.Add(drNew);
                    // The period is parsed again with int.Parse, so non-numeric or missing text
                    // throws here just as it does at the first parse.
                    GSTR3 GSTR3 = new GSTR3(codeNo, iAssYear, int.Parse(Request.QueryString["period"]));
                    var gstr3Json = GSTR3.GenerateGSTR3();
                    RTF GSTR3RTF = new RTF();
                    DataSet ds = new DataSet();
                    GstReporting.ClsGSTR3 GSTR = new GstReporting.ClsGSTR3(gstr3Json, dtAuto, LateFee, dtNewPinfo);
                    GSTR.PrintRTF(GSTR3RTF);
                    byte iCur = 0;
                    byte iTot = 0;
                    bool bFalse = false;
                    bool bTrue = true;
                    string retval = GSTR3RTF.closeRTFWeb(ref iCur, ref iTot, ref bFalse, ref bTrue);
                    // This branch always writes the RTF directly. It neither checks UtilInstal nor
                    // strips "\cf".
                    Response.Write(retval);
                    Response.End();
                    return;
                }
                else if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "PrintGSTR2" || Request.QueryString["ActionType"] == "PrintGSTR2_Mail")
                {
                    // Report type 2 is requested for the mail variant and 1 for the plain print,
                    // and the choice is passed through to GetGSTR2RptData.
                    string CodeNo = codeNo;
                    int iAssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
                    RTF gstRTF = new RTF();
                    DataSet ds = null;
                    if (Request.QueryString["ActionType"] == "PrintGSTR2_Mail")
                        ds = GetGSTR2RptData(2);
                    else
                        ds = GetGSTR2RptData(1);
                    ds.Tables.Add(dtOtherDetails("GSTR2"));
                    GstReporting.ClsGSTR2_New gstr2 = new GstReporting.ClsGSTR2_New(ds, iAssYear, Request.QueryString["period"].ToString());
                    gstr2.PrintRTF(gstRTF);
                    byte iCur = 0;
                    byte iTot = 0;
                    bool bFalse = false;
                    bool bTrue = true;
                    string retval = gstRTF.closeRTFWeb(ref iCur, ref iTot, ref bFalse, ref bTrue);
                    retval = retval.Replace("\\cf", "cf");
                    // Mirrors the GSTR-1 RTF mail: ASCII bytes attached as "GSTR-2.rtf", with a
                    // redirect target different from the GSTR-1 one.
                    if (Request.QueryString["ActionType"] == "PrintGSTR2_Mail")
                    {
                        byte[] fileArry = System.Text.Encoding.ASCII.GetBytes(retval);

                        if (fileArry != null)
                        {
                            EvraNia.CoMailer.MailUtil objMail = new EvraNia.CoMailer.MailUtil(CodeNo);
                            objMail.Subject = getCompname() + " : GSTR-2 Form";
                            objMail.Header = "Dear Sir/Madam,";
                            string strBody = " Please Check your GSTR-2 Form as per your Requirements for the Period: " + getmonthname(Convert.ToInt32(Request.QueryString["period"].ToString())) +
                                "  Financial Year: " + Request.QueryString["AssYear"];
                            objMail.Body = strBody;
                            objMail.Footer = "By BrineVik";
                            objMail.AddFile(fileArry, "GSTR-2.rtf");
                            objMail.MailFrom = "BrineVik";
                            Session["Co_Mail"] = objMail;

                            objMail.Redirect("~/BrineVik/GSTR1/inwardspdetails.htm", "~/BrineVik/GSTR1/inwardspdetails.htm", -1, "");
                        }
                        return;
                    }

                    if (nC["UtilInstal"] != null)
                        UtilInstal = nC["UtilInstal"].ToString();

                    if (UtilInstal == "1")
                    {
                        Response.Write(retval);
                        Response.End();
                        return;
                    }

                    var sFilename = "clt.rtf";
                    Session["sFilename"] = sFilename;
                    Session["sRtfVal"] = retval;
                    Response.Clear();
                    Response.Write(retval);
                    Response.End();
                    return;
                }
                else if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "PrintGSTR2_CmpRpt")
                {
                    int iAssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
                    RTF gstRTF = new RTF();
                    DataSet ds = GetGSTR2RptData(2);
                    ds.Tables.Add(dtOtherDetails("GSTR2"));
                    GstReporting.ClsGSTR2_New gstr2 = new GstReporting.ClsGSTR2_New(ds, iAssYear, Request.QueryString["period"].ToString());
                    gstr2.PrintRTF(gstRTF);
                    byte iCur = 0;
                    byte iTot = 0;
                    bool bFalse = false;
                    bool bTrue = true;
                    string retval = gstRTF.closeRTFWeb(ref iCur, ref iTot, ref bFalse, ref bTrue);
                    retval = retval.Replace("\\cf", "cf");

                    if (nC["UtilInstal"] != null)
                        UtilInstal = nC["UtilInstal"].ToString();

                    if (UtilInstal == "1")
                    {
                        Response.Write(retval);
                        Response.End();
                        return;
                    }

                    var sFilename = "clt.rtf";
                    Session["sFilename"] = sFilename;
                    Session["sRtfVal"] = retval;
                    Response.Clear();
                    Response.Write(retval);
                    Response.End();
                    return;
                }
                else if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "Displayform")
                {
                    int iAssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
                    string fPeriod = Request.QueryString["period"].ToString();
                    string FormType = Request.QueryString["FormType"].ToString();
                    string strPath = Util.GetPDataDirectory(codeNo, iAssYear.ToString());
                    string reportName = "GSTR-" + FormType;
                    // Example: FormType "7" with period "03" gives report name "GSTR-7" and file
                    // "GSTR7_Return_<code>_<year>_3.pdf"; the period loses its leading zero
                    // through the int conversion.
                    string fileName = "GSTR" + FormType + "_Return_" + codeNo + "_" + iAssYear + "_" + Convert.ToInt32(fPeriod).ToString() + ".pdf";
                    string returnUrl = "~/BrineVik/home.htm";
                    string mailBody = " Please Check " + reportName + " Form as per your Requirements for the Period: " + getmonthname(Convert.ToInt32(fPeriod)) + "  Financial Year: " + iAssYear + "-" + (iAssYear + 1);
                    // Only applied when mailing. CMP08 gets the name "CMP-08" and a file name
                    // without the "GSTR" prefix, while 4X and 9C get a body without the period.
                    // Each of the three also gets its own return page.
                    if (Request.QueryString["isMail"] == "Y")
                    {
                        switch (FormType)
                        {
                            case "CMP08":
                                reportName = "CMP-08";
                                fileName = FormType + "_Return_" + codeNo + "_" + iAssYear + "_" + Convert.ToInt32(fPeriod).ToString() + ".pdf";
                                returnUrl = "~/BrineVik/Gstr4/GST_CMP08.htm";
                                break;
                            case "4X":
                                mailBody = " Please Check " + reportName + " Form as per your Requirements for the  Financial Year: " + iAssYear + "-" + (iAssYear + 1);
                                returnUrl = "~/BrineVik/GSTR9/formGtr4x.htm";
                                break;
                            case "9C":
                                mailBody = " Please Check " + reportName + " Form as per your Requirements for the  Financial Year: " + iAssYear + "-" + (iAssYear + 1);
                                returnUrl = "~/BrineVik/GSTR9C/frmGstr9C.htm";
                                break;
                            default:
                                break;
                        }
                    }
                    string fileinPath = System.IO.Path.Combine(strPath, fileName);
                    // A stored PDF takes priority for mail and is attached as "<report name>.pdf".
                    // The method then returns without rendering RTF.
                    if (System.IO.File.Exists(fileinPath) && Request.QueryString["isMail"] == "Y")
                    {
                        byte[] fileArry = System.IO.File.ReadAllBytes(fileinPath);

                        if (fileArry != null)
                        {
                            EvraNia.CoMailer.MailUtil objMail = new EvraNia.CoMailer.MailUtil(codeNo);
                            objMail.Subject = getCompname() + " : " + reportName + " Form";
                            objMail.Header = "Dear Sir/Madam,";
                            objMail.Body = mailBody;
                            objMail.Footer = "By BrineVik";
                            objMail.AddFile(fileArry, reportName + ".pdf");
                            objMail.MailFrom = "BrineVik";
                            Session["Co_Mail"] = objMail;

                            objMail.Redirect(returnUrl, returnUrl, -1, "");
                        }
                        return;
                    }
                    string retval = "";
                    RTF gstRTF = new RTF();
                    // The condition is true for every FormType except "4". These are static
                    // members, so the code and year are set for the whole process rather than for
                    // this request only.
                    if (FormType != "4" || FormType == "9C")
                    {
                        Handler.HandlerCommon.codeno = codeNo;
                        Handler.HandlerCommon.Finyear = iAssYear;
                    }
                    // Each case fills gstRTF from its own data source. Forms "9" and "9A" instead
                    // return finished text in retval. An unmatched FormType leaves gstRTF empty,
                    // which is still closed and returned below.
                    switch (FormType)
                    {
                        case "4":
                            // GSTR-4 data gets its table names and relations set, then the challan
                            // table and the extra details table, whose ReturnDate is left blank
                            // for this form.
                            GSTR4_RPT gstReport = new GSTR4_RPT(codeNo, iAssYear, fPeriod);
                            DataSet dsGstr0 = gstReport.GetGstr4Data_Rpt(codeNo, iAssYear, fPeriod);
                            dsGstr0 = gstReport.SetDsTableNameRel(dsGstr0);
                            dsGstr0.Tables.Add(gstReport.dtChallanData());
                            dsGstr0.Tables.Add(dtOtherDetails("GSTR4"));
                            GstReporting.GSTR4 gstr4 = new GstReporting.GSTR4(dsGstr0, iAssYear, fPeriod);
                            gstr4.PrintRTF(gstRTF);
                            break;
                        case "CMP08":
                            GstHandler.Repository.repCMP08 objCmp08 = new GstHandler.Repository.repCMP08();
                            DataSet dsCMP08 = objCmp08.Displayform(Convert.ToInt16(fPeriod));
                            GstReporting.Displayform.CMP08.PrintRTF(gstRTF, dsCMP08, iAssYear, fPeriod);
                            break;
                        case "7":
                            var tds_tcs = new BrineVik.GSTR7.GSTR7_TDS_TDSA(codeNo, iAssYear, Convert.ToInt16(fPeriod));
                            DataSet dsGstr7 = tds_tcs.Displayform();
                            GstReporting.Displayform.GSTR7.PrintRTF(gstRTF, dsGstr7, iAssYear, fPeriod);
                            break;
                        case "8":
                            var tcs = new BrineVik.GSTR8.GSTR8_TCS_TCSA(codeNo, iAssYear, Convert.ToInt16(fPeriod));
                            DataSet dsGstr8 = tcs.Displayform();
                            GstReporting.Displayform.GSTR8.PrintRTF(gstRTF, dsGstr8, iAssYear, fPeriod);
                            break;
                        case "RET1":
                            var objret1 = new GstHandler.Repository.repRET1();
                            DataSet dsRet1 = objret1.Displayform(Convert.ToInt16(fPeriod));
                            GstReporting.Displayform.RET1.PrintRTF(gstRTF, dsRet1, iAssYear, fPeriod);
                            break;
                        case "PMT08":
                            GstHandler.Repository.repPMT08 objpmt08 = new GstHandler.Repository.repPMT08();
                            // PMT08 also needs the pmtTag query value. ToString throws if it is
                            // absent.
                            DataSet dspmt08 = objpmt08.Displayform(Convert.ToInt16(fPeriod), Request.QueryString["pmtTag"].ToString());
                            GstReporting.Displayform.PMT08.PrintRTF(gstRTF, dspmt08, iAssYear, fPeriod);
                            break;
                        case "ANX1":
                            GstHandler.Repository.repANX1 objanx1 = new GstHandler.Repository.repANX1();
                            DataSet dsanx1 = objanx1.Displayform(Convert.ToInt16(fPeriod));
                            GstReporting.Displayform.ANX1.PrintRTF(gstRTF, dsanx1, iAssYear, fPeriod);
                            break;
                        case "ANX2":
                            GstHandler.Repository.repANX2 objanx2 = new GstHandler.Repository.repANX2();
                            DataSet dsanx2 = objanx2.Displayform(Convert.ToInt16(fPeriod));
                            GstReporting.Displayform.ANX2.PrintRTF(gstRTF, dsanx2, iAssYear, fPeriod);
                            break;
                        case "4X":
                            GstHandler.Repository.repGSTR4X gstr4x = new GstHandler.Repository.repGSTR4X();
                            DataSet dsgstr4x = gstr4x.Displayform();
                            GstReporting.Displayform.GSTR4X.PrintRTF(gstRTF, dsgstr4x, iAssYear);
                            break;
                        case "9":
                            var objhome = new GstHandler.Controller.Home();
                            retval = objhome.GStR9Display();
                            break;
                        case "9A":
                            var obj = new GstHandler.Controller.Home();
                            retval = obj.GStR9ADisplay();
                            break;
                        // 9C has two input paths. With isDMS set to "Y", codeNo is replaced from
                        // the query string and the helper loads its own settings. Otherwise the
                        // session code and several query values (codenoall, udin, part_b,
                        // liable_to_audit, version_9c) are passed in. Any exception is reported as
                        // "E01 " plus its message and the response ends.
                        case "9C":
                            try
                            {
                                if (nC["isDMS"] == "Y")
                                {
                                    codeNo = nC["codeno"];
                                    var objGstr9c = new GSTREFiling.GSTR9CComman(iAssYear, codeNo);
                                    objGstr9c.SetAllPreReqData();
                                    var dsGstr9c = objGstr9c.Displayform(objGstr9c._FinYear, objGstr9c._CodeNo, "", "", objGstr9c._Udin, objGstr9c._PartB, objGstr9c._LiableToAudit);
                                    GstReporting.ClsGSTR9C gstr9c = new GstReporting.ClsGSTR9C();
                                    gstr9c.PrintGstr9C(gstRTF, dsGstr9c, objGstr9c._FinYear, objGstr9c._Udin, objGstr9c._Version9c);
                                }
                                else
                                {
                                    var objGstr9c = new GSTREFiling.GSTR9CComman();
                                    var dsGstr9c = objGstr9c.Displayform(iAssYear, Session["GstCodeNo"].ToString(), nC["codeno"], nC["codenoall"].ToString(), nC["udin"].ToString(), Convert.ToInt32(nC["part_b"].ToString()), nC["liable_to_audit"].ToString());
                                    GstReporting.ClsGSTR9C gstr9c = new GstReporting.ClsGSTR9C();
                                    gstr9c.PrintGstr9C(gstRTF, dsGstr9c, iAssYear, nC["udin"].ToString(), nC["version_9c"]);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                Response.Write("E01 " + ex.Message + "");
                                Response.End();
                            }
                            break;
                        default:
                            break;
                    }
                    byte iCur = 0;
                    byte iTot = 0;
                    bool bFalse = false;
                    bool bTrue = true;
                    // Forms 9 and 9A already hold their text, so closing the empty RTF object
                    // would overwrite it.
                    if (FormType != "9" && FormType != "9A")
                    {
                        retval = gstRTF.closeRTFWeb(ref iCur, ref iTot, ref bFalse, ref bTrue);
                    }
                    retval = retval.Replace("\\cf", "cf");
                    // The RTF mail mirrors the PDF mail above, except that the ASCII bytes of the
                    // text are attached as "<report name>.rtf".
                    if (Request.QueryString["isMail"] == "Y")
                    {
                        byte[] fileArry = System.Text.Encoding.ASCII.GetBytes(retval);

                        if (fileArry != null)
                        {
                            EvraNia.CoMailer.MailUtil objMail = new EvraNia.CoMailer.MailUtil(codeNo);
                            objMail.Subject = getCompname() + " : " + reportName + " Form";
                            objMail.Header = "Dear Sir/Madam,";
                            objMail.Body = mailBody;
                            objMail.Footer = "By BrineVik";
                            objMail.AddFile(fileArry, reportName + ".rtf");
                            objMail.MailFrom = "BrineVik";
                            Session["Co_Mail"] = objMail;

                            objMail.Redirect(returnUrl, returnUrl, -1, "");
                        }
                        return;
                    }
                    // Both branches do the same thing: store the text and "clt.rtf" in session,
                    // then write the text.
                    if (Request.QueryString["UtilInstal"] != null && Request.QueryString["UtilInstal"] == "0")
                    {
                        var sFilename = "clt.rtf";
                        Session["sFilename"] = sFilename;
                        Session["sRtfVal"] = retval;
                        Response.Clear();
                        Response.Write(retval);
                        Response.End();
                        return;
                    }
                    else
                    {
                        var sFilename = "clt.rtf";
                        Session["sFilename"] = sFilename;
                        Session["sRtfVal"] = retval;
                        Response.Clear();
                        Response.Write(retval);
                        Response.End();
                        return;
                    }
                }
                else if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "Displayform2")
                {
                    int iAssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
                    string fPeriod = Request.QueryString["period"].ToString();
                    string FormType = Request.QueryString["FormType"].ToString();
                    string strPath = Util.GetPDataDirectory(codeNo, iAssYear.ToString());
                    string reportName = "GSTR-" + FormType;

                    string retval = "";
                    RTF gstRTF = new RTF();
                    switch (FormType)
                    {
                        case "4":
                            GSTR4_RPT gstReport = new GSTR4_RPT(codeNo, iAssYear, fPeriod);
                            DataSet dsGstr0 = gstReport.GetGstr4Data_Rpt(codeNo, iAssYear, fPeriod);
                            dsGstr0 = gstReport.SetDsTableNameRel(dsGstr0);
                            dsGstr0.Tables.Add(gstReport.dtChallanData());
                            dsGstr0.Tables.Add(dtOtherDetails("GSTR4"));
                            GstReporting.GSTR4 gstr4 = new GstReporting.GSTR4(dsGstr0, iAssYear, fPeriod);
                            gstr4.PrintRTFAfter2019(gstRTF);
                            break;

                        default:
                            break;
                    }
                    byte iCur = 0;
                    byte iTot = 0;
                    bool bFalse = false;
                    bool bTrue = true;
                    retval = gstRTF.closeRTFWeb(ref iCur, ref iTot, ref bFalse, ref bTrue);
                    retval = retval.Replace("\\cf", "cf");
                    // A UtilInstal of "0" sends the RTF as a download named after the report, for
                    // example "GSTR-4.rtf". Headers are flushed before the body is written. Any
                    // other value writes the text inline.
                    if (Request.QueryString["UtilInstal"] != null && Request.QueryString["UtilInstal"] == "0")
                    {
                        string filename = reportName + ".rtf";
                        Response.Clear();
                        Response.ContentType = "text/plain";
                        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + filename + "\"");
                        Response.Flush();
                        Response.Write(retval);
                        Response.End();
                        return;
                    }
                    else
                    {
                        Response.Write(retval);
                        Response.End();
                        return;
                    }
                }
            }
        }
        // Second chain: imports and single-field saves. The two import actions take login values
        // from the query string and write the text returned through the out parameter.
        if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "IMPEXC")
        {
            var clientId = codeNo;
            var assYear = Convert.ToInt16(Request.QueryString["AssYear"]);
            var acesUserId = Request.QueryString["acesuserid"].ToString();
            var acesPwd = Request.QueryString["acespwd"].ToString();
            GSTSRV.Import_ST1 importST1 = new GSTSRV.Import_ST1(clientId, assYear);
            var retval = "";
            importST1.ImportDataByExcise(acesUserId, acesPwd, out retval);
            Response.Write(retval);
            Response.End();
            return;
        }
        else if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "IMPACES")
        {
            var clientId = codeNo;
            var assYear = Convert.ToInt16(Request.QueryString["AssYear"]);
            var acesUserId = Request.QueryString["acesuserid"].ToString();
            var acesPwd = Request.QueryString["acespwd"].ToString();
            GSTSRV.Import_ST1 importST1 = new GSTSRV.Import_ST1(clientId, assYear);
            var retval = "";
            importST1.ImportDataByACES(acesUserId, acesPwd, out retval);
            Response.Write(retval);
            Response.End();
            return;
        }
        else if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "GetData")
        {
            // Writes the merged profile JSON and then ends the response. The save actions below
            // write their reply without ending it.
            GetPinfoData();
            Response.End();
            return;
        }
        else if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "savebank")
        {
            saveBankData();
            return;
        }
        else if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "saveprinaddr")
        {
            saveprinaddr();
            return;
        }
        else if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "saveprop")
        {
            saveprop();
            return;
        }
        else if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "savecmd")
        {
            savecmd();
            return;
        }
        else if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "saveother")
        {
            saveother();
            return;
        }
        else if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "saveotheraddr")
            saveotheraddr();
    }

    /// <summary>
    /// Returns a copy of the first state table with names converted to title case. Names are
    /// lowered first because ToTitleCase leaves all-capital words unchanged: "TAMIL NADU" becomes
    /// "tamil nadu" and then "Tamil Nadu".
    /// </summary>
    private DataTable GetStateList()
    {
        TextInfo myTI = new CultureInfo("en-US", false).TextInfo;
        GstComFun objcomFun = new GstComFun();
        DataTable dt;

        dt = objcomFun.GetGstStateList().Tables[0].Copy();
        dt.AcceptChanges();
        foreach (DataRow row in dt.Rows)
        {
            row["StateName"] = myTI.ToTitleCase(row["StateName"].ToString().ToLower());
        }
        dt.AcceptChanges();
        return dt;
    }

    #region GeneralFunction
    /// <summary>
    /// Doubles single quotes so a value can sit inside a quoted SQL literal, for example "O'Neil"
    /// becomes "O''Neil". A null input stays null, and string concatenation then inserts nothing in
    /// its place.
    /// </summary>
    private static string SqlValue(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Accepts only identifiers that start with a letter or underscore followed by letters, digits
    /// or underscores. "addr1" passes, while "1addr", "addr-1" and "" fail, and callers then return
    /// without writing anything.
    /// </summary>
    private static bool IsSafeFieldName(string fieldName)
    {
        return !string.IsNullOrEmpty(fieldName) && System.Text.RegularExpressions.Regex.IsMatch(fieldName, "^[A-Za-z_][A-Za-z0-9_]*$");
    }

    /// <summary>
    /// Resolves the client's response folder under the mapped "RequestResponse" folder and always
    /// returns it with a trailing backslash, or null when codeNo is rejected. Example: "C1" gives
    /// "&lt;base&gt;\C1\". ".." contains no invalid file-name characters, but its full path is the
    /// base's parent, whose parent is not the base, so it returns null. "." resolves to the base
    /// itself and is rejected the same way.
    /// </summary>
    private string GetResponseDirectory()
    {
        string baseDir = Path.GetFullPath(this.MapPath("RequestResponse")).TrimEnd(Path.DirectorySeparatorChar);
        if (string.IsNullOrEmpty(codeNo))
            return baseDir + "\\";
        if (codeNo.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            return null;
        string dir = Path.GetFullPath(Path.Combine(baseDir, codeNo));
        if (!string.Equals(Path.GetDirectoryName(dir), baseDir, StringComparison.OrdinalIgnoreCase))
            return null;
        return dir + "\\";
    }

    /// <summary>
    /// Sends text as a plain-text attachment with the given file name. The flush pushes the headers
    /// out before the body, and Response.End stops the page.
    /// </summary>
    private void CloseRTF(string sFilename, string retval)
    {
        Response.Clear();
        Response.ContentType = "text/plain";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + sFilename + "\"");
        Response.Flush();
        Response.Write(retval);
        Response.End();
    }

    /// <summary>
    /// Writes one field of an "other" address row in pmadd and replies with the row's addressid,
    /// which the client sends back as idval for the next field. The query values idval, ExtraField,
    /// fieldName and fieldvalue must all be present, because ToString on a missing one throws.
    /// </summary>
    private void saveotheraddr()
    {
        var CodeNo = SqlValue(codeNo);
        var iAssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        int addressid = 0, addressType = 0;
        int.TryParse(Request.QueryString["idval"].ToString(), out addressid);
        int.TryParse(Request.QueryString["ExtraField"].ToString(), out addressType);
        if (Request.QueryString["fieldName"].ToString() == "")
            return;
        if (Request.QueryString["fieldName"].ToString() == "undefined")
            return;
        if (!IsSafeFieldName(Request.QueryString["fieldName"].ToString()))
            return;

        string qry = "";
        var objConn = new dataConnSQL();
        // An id of 0 creates a new row numbered one above the client's highest addressid; an empty
        // result parses to 0, so the first row gets 1. The type defaults to 9 when ExtraField is 0
        // or not numeric.
        if (addressid == 0)
        {
            qry = "select max(addressid) from pmadd where codeno='" + CodeNo + "'";
            var retval = objConn.ExecSclrQryText(qry);
            int.TryParse(retval, out addressid);
            addressid = addressid + 1;
            if (addressType == 0)
                addressType = 9;
            qry = "insert into pmadd(codeno,Is_SameReadd, Is_Eimport,addresstyp,addressid,addressof) values ('" + CodeNo + "',0,0," + addressType + "," + addressid + ",'Other Address')";
            objConn.ExecNonQryText(qry);
        }
        // The "@@~@@" marker in the value is replaced with the word "and" before quoting.
        var valB = SqlValue(Request.QueryString["fieldvalue"].ToString().Replace("@@~@@", "and"));
        // A state update first looks up the state code by name and stores it, then stores the name
        // itself. "GUJRAT" is corrected to "GUJARAT" so the lookup finds it; a name that is not
        // found stores the empty scalar result as the code.
        if (Request.QueryString["fieldName"].ToString() == "state")
        {
            if (valB == "GUJRAT")
                valB = "GUJARAT";
            string statecode = objConn.ExecSclrQryText("select top 1 statecode from tblStateMaster where StateName='" + valB + "'");
            qry = "update pmadd set statecode ='" + statecode + "' where codeno='" + CodeNo + "' and addressid=" + addressid + "";
            objConn.ExecNonQryText(qry);
            qry = "update pmadd set " + Request.QueryString["fieldName"] + "='" + valB + "' where codeno='" + CodeNo + "' and addressid=" + addressid + "";
            objConn.ExecNonQryText(qry);
        }
        else
        {
            qry = "update pmadd set " + Request.QueryString["fieldName"] + "='" + SqlValue(Request.QueryString["fieldvalue"].ToString().Replace("@@~@@", "and")) + "' where codeno='" + CodeNo + "' and addressid=" + addressid + "";
            objConn.ExecNonQryText(qry);
        }
        // Writing one member of a paired field blanks its partner (flatno clears hno, area clears
        // postoffice, phone1 clears phone2, mailid1 clears mailid2), so the combined value lives
        // in a single column.
        if (Request.QueryString["fieldName"].ToString() == "flatno")
        {
            qry = "update pmadd set hno='' where codeno='" + CodeNo + "' and addressid=" + addressid + "";
            objConn.ExecNonQryText(qry);
        }
        if (Request.QueryString["fieldName"].ToString() == "area")
        {
            qry = "update pmadd set postoffice='' where codeno='" + CodeNo + "' and addressid=" + addressid + "";
            objConn.ExecNonQryText(qry);
        }
        if (Request.QueryString["fieldName"].ToString() == "phone1")
        {
            qry = "update pmadd set phone2='' where codeno='" + CodeNo + "' and addressid=" + addressid + "";
            objConn.ExecNonQryText(qry);
        }
        if (Request.QueryString["fieldName"].ToString() == "mailid1")
        {
            qry = "update pmadd set mailid2='' where codeno='" + CodeNo + "' and addressid=" + addressid + "";
            objConn.ExecNonQryText(qry);
        }
        Response.Write(addressid.ToString());
    }

    /// <summary>
    /// Saves one general registration field. It uses three connections: the year-specific one for
    /// syn_cd_tbl_gst_pinfo, the default one for pmnam, and the software-keyed one for the address
    /// details. Its reply is the last query text and a result joined by "~".
    /// </summary>
    private void saveother()
    {
        if (Request.QueryString["fieldName"].ToString() == "" || Request.QueryString["fieldName"].ToString() == "undefined")
        {
            return;
        }
        var CodeNo = SqlValue(codeNo);
        var iAssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        dataConnSQL objConnMst = new dataConnSQL(GSTExtLib.DB.ID, iAssYear);
        dataConnSQL objConnsql = new dataConnSQL();
        dataConnSQL objComGstMst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS);
        string oField = "", oValue = "", oQry = "";
        // Flag template: one "N" per business-activity slot. The loop sets slots 0 to 13 to "Y",
        // and any later slots stay "N".
        string ownbu = "N,N,N,N,N,N,N,N,N,N,N,N,N,N,N,N,N,N,N,N,N,N,N,N,N";
        oField = Request.QueryString["fieldName"].ToString();
        oValue = SqlValue(Request.QueryString["fieldvalue"].ToString().Replace("@@~@@", "&"));

        int iRetval = 0;
        if (oField == "Business_Activity")
        {
            string[] ownActArry = ownbu.Split(',');
            // Each comma-separated activity is lowered, trimmed and stripped of spaces before
            // exact matching, so "Whole Sale" matches the "wholesale" entry. The Contains checks
            // for "manufactur", "wholesale", "retail" and "any other" keep inner spaces and catch
            // variants the exact list misses. Example: "Factory,Retail Business" sets slots 0 and
            // 2.
            string[] optionalActivityArray = oValue.Split(',');
            for (int i = 0; i < optionalActivityArray.Length; i++)
            {
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "factory".ToLower().Trim().Replace(" ", ""))
                    ownActArry[0] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "manufacturing".ToLower().Trim().Replace(" ", ""))
                    ownActArry[0] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "manufacturer".ToLower().Trim().Replace(" ", ""))
                    ownActArry[0] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Factory/Manufacturing".ToLower().Trim().Replace(" ", ""))
                    ownActArry[0] = "Y";

                if (ownActArry[0] != "Y" && optionalActivityArray[i].ToString().ToLower().Trim().Contains("manufactur".ToLower().Trim()))
                    ownActArry[0] = "Y";

                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "wholesale".ToLower().Trim().Replace(" ", ""))
                    ownActArry[1] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "whole sale".ToLower().Trim().Replace(" ", ""))
                    ownActArry[1] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "wholeseller".ToLower().Trim().Replace(" ", ""))
                    ownActArry[1] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "wholesale business".ToLower().Trim().Replace(" ", ""))
                    ownActArry[1] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Wholesaler/Stockist".ToLower().Trim().Replace(" ", ""))
                    ownActArry[1] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "whole sale trader".ToLower().Trim().Replace(" ", ""))
                    ownActArry[1] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "whole sale traders".ToLower().Trim().Replace(" ", ""))
                    ownActArry[1] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "whole sale trade".ToLower().Trim().Replace(" ", ""))
                    ownActArry[1] = "Y";
                if (ownActArry[1] != "Y" && optionalActivityArray[i].ToString().ToLower().Trim().Contains("wholesale".ToLower().Trim()))
                    ownActArry[1] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "retail".ToLower().Trim().Replace(" ", ""))
                    ownActArry[2] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "retailer".ToLower().Trim().Replace(" ", ""))
                    ownActArry[2] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "retail business".ToLower().Trim().Replace(" ", ""))
                    ownActArry[2] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Reseller".ToLower().Trim().Replace(" ", ""))
                    ownActArry[2] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "retail trader".ToLower().Trim().Replace(" ", ""))
                    ownActArry[2] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "retail traders".ToLower().Trim().Replace(" ", ""))
                    ownActArry[2] = "Y";
                if (ownActArry[2] != "Y" && optionalActivityArray[i].ToString().ToLower().Trim().Contains("retail".ToLower().Trim()))
                    ownActArry[2] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "warehouse".ToLower().Trim().Replace(" ", ""))
                    ownActArry[3] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "deport".ToLower().Trim().Replace(" ", ""))
                    ownActArry[3] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Depot".ToLower().Trim().Replace(" ", ""))
                    ownActArry[3] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Warehouse/Deport".ToLower().Trim().Replace(" ", ""))
                    ownActArry[3] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "bonded warehouse".ToLower().Trim().Replace(" ", ""))
                    ownActArry[4] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "service provider".ToLower().Trim().Replace(" ", ""))
                    ownActArry[5] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "service provision".ToLower().Trim().Replace(" ", ""))
                    ownActArry[5] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Office/Sale Office".ToLower().Trim().Replace(" ", ""))
                    ownActArry[6] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Leasing".ToLower().Trim().Replace(" ", ""))
                    ownActArry[7] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Lessoe".ToLower().Trim().Replace(" ", ""))
                    ownActArry[7] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Lessee".ToLower().Trim().Replace(" ", ""))
                    ownActArry[7] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Lease".ToLower().Trim().Replace(" ", ""))
                    ownActArry[7] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Rent".ToLower().Trim().Replace(" ", ""))
                    ownActArry[7] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Leasing Business".ToLower().Trim().Replace(" ", ""))
                    ownActArry[7] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Service Receiver".ToLower().Trim().Replace(" ", ""))
                    ownActArry[8] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Recipient of service".ToLower().Trim().Replace(" ", ""))
                    ownActArry[8] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "EOU".ToLower().Trim().Replace(" ", ""))
                    ownActArry[9] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "STP".ToLower().Trim().Replace(" ", ""))
                    ownActArry[9] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "EHTP".ToLower().Trim().Replace(" ", ""))
                    ownActArry[9] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Export".ToLower().Trim().Replace(" ", ""))
                    ownActArry[9] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Park".ToLower().Trim().Replace(" ", ""))
                    ownActArry[9] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Export Unit".ToLower().Trim().Replace(" ", ""))
                    ownActArry[9] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "EOU/ STP/ EHTP".ToLower().Trim().Replace(" ", ""))
                    ownActArry[9] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "SEZ".ToLower().Trim().Replace(" ", ""))
                    ownActArry[10] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Special Economic Zone".ToLower().Trim().Replace(" ", ""))
                    ownActArry[10] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "ISD".ToLower().Trim().Replace(" ", ""))
                    ownActArry[11] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Input Service Distributor".ToLower().Trim().Replace(" ", ""))
                    ownActArry[11] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Input Service Distributor(ISD)".ToLower().Trim().Replace(" ", ""))
                    ownActArry[11] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Contract".ToLower().Trim().Replace(" ", ""))
                    ownActArry[12] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Contractor".ToLower().Trim().Replace(" ", ""))
                    ownActArry[12] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Works Contract".ToLower().Trim().Replace(" ", ""))
                    ownActArry[12] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Works Contract/others".ToLower().Trim().Replace(" ", ""))
                    ownActArry[12] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Works Contract/other".ToLower().Trim().Replace(" ", ""))
                    ownActArry[12] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Works Contractor/others".ToLower().Trim().Replace(" ", ""))
                    ownActArry[12] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Works Contractor/other".ToLower().Trim().Replace(" ", ""))
                    ownActArry[12] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Works Contractor".ToLower().Trim().Replace(" ", ""))
                    ownActArry[12] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Others".ToLower().Trim().Replace(" ", ""))
                    ownActArry[13] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "Any other".ToLower().Trim().Replace(" ", ""))
                    ownActArry[13] = "Y";
                if (optionalActivityArray[i].ToString().ToLower().Trim().Replace(" ", "") == "importer".ToLower().Trim().Replace(" ", ""))
                    ownActArry[13] = "Y";

                if (ownActArry[13] != "Y" && optionalActivityArray[i].ToString().ToLower().Trim().Contains("Any other".ToLower().Trim()))
                    ownActArry[13] = "Y";

            }
            // Flags are joined without separators, so the example above is stored as "YNY"
            // followed by N for every remaining slot, on the principal address row only. oQry
            // stays empty here, so the reply is "~" plus the affected count.
            string updateOwnbuVal = "";
            for (int j = 0; j < ownActArry.Length; j++)
            {
                updateOwnbuVal += ownActArry[j];
            }
            iRetval = objComGstMst.ExecNonQryText("update tbl_gst_addressDetail set NatureBusActivity='" + updateOwnbuVal + "' where codeno='" + CodeNo + "' and IsPrinciple=1");
        }

        else if (oField.ToUpper() == "STCNo".ToUpper())
        {
            oQry = "update pmnam set srvSTCNo='" + oValue + "',servicetaxregino='" + oValue + "' where codeno='" + CodeNo + "'";
            iRetval = objConnsql.ExecNonQryText(oQry);

            oQry = "update syn_cd_tbl_gst_pinfo set ServiceTaxRegDetail='" + oValue + "' where codeno='" + CodeNo + "'";
            iRetval = objConnMst.ExecNonQryText(oQry);
        }
        else if (oField.ToUpper() == "vrn".ToUpper())
        {
            oQry = "update pmnam set vrn='" + oValue + "'  where codeno='" + CodeNo + "'";
            iRetval = objConnsql.ExecNonQryText(oQry);

            oQry = "update syn_cd_tbl_gst_pinfo set StateVatRegDetail='" + oValue + "',IsStateVatReg=1 where codeno='" + CodeNo + "'";
            iRetval = objConnMst.ExecNonQryText(oQry);
        }
        else if (oField.ToUpper() == "cstno".ToUpper())
        {
            oQry = "update pmnam set cstno='" + oValue + "'  where codeno='" + CodeNo + "'";
            iRetval = objConnsql.ExecNonQryText(oQry);

            oQry = "update syn_cd_tbl_gst_pinfo set CstRegDetail='" + oValue + "',IsCstReg=1 where codeno='" + CodeNo + "'";
            iRetval = objConnMst.ExecNonQryText(oQry);
        }
        else if (oField.ToUpper() == "CIN".ToUpper())
        {
            oQry = "update pmnam set CIN='" + oValue + "'  where codeno='" + CodeNo + "'";
            iRetval = objConnsql.ExecNonQryText(oQry);

            oQry = "update syn_cd_tbl_gst_pinfo set CinregDetail='" + oValue + "',IsCinReg=1 where codeno='" + CodeNo + "'";
            iRetval = objConnMst.ExecNonQryText(oQry);
        }
        else if (oField.ToUpper() == "regdate".ToUpper())
        {
            // An empty date becomes SQL null. Otherwise Convert.ToDateTime parses it with the
            // current culture and it is stored in "dd/MMM/yyyy" form with a three-letter month;
            // unparsable text throws.
            if (oValue == "")
                oValue = null;
            oQry = "update syn_cd_tbl_gst_pinfo set ServiceTaxRegDate=" + (oValue == null ? "null" : "'" + Convert.ToDateTime(oValue).ToString("dd/MMM/yyyy") + "'") + " where codeno='" + CodeNo + "'";
            iRetval = objConnMst.ExecNonQryText(oQry);
        }
        else if (oField.ToUpper() == "CentralExciseRegDate".ToUpper())
        {
            if (oValue == "")
                oValue = null;
            oQry = "update syn_cd_tbl_gst_pinfo set CentralExciseRegDate=" + (oValue == null ? "null" : "'" + Convert.ToDateTime(oValue).ToString("dd/MMM/yyyy") + "'") + " where codeno='" + CodeNo + "'";
            iRetval = objConnMst.ExecNonQryText(oQry);
        }
        else if (oField.ToUpper() == "CentralExciseRegDetail".ToUpper())
        {
            // Here a null value is concatenated inside quotes, so an empty input is stored as an
            // empty string rather than SQL null.
            if (oValue == "")
                oValue = null;
            oQry = "update syn_cd_tbl_gst_pinfo set CentralExciseRegDetail='" + oValue + "' where codeno='" + CodeNo + "'";
            iRetval = objConnMst.ExecNonQryText(oQry);
        }
        else if (oField.ToUpper() == "StateVatRegDate".ToUpper())
        {
            if (oValue == "")
                oValue = null;
            oQry = "update syn_cd_tbl_gst_pinfo set StateVatRegDate=" + (oValue == null ? "null" : "'" + Convert.ToDateTime(oValue).ToString("dd/MMM/yyyy") + "'") + " where codeno='" + CodeNo + "'";
            iRetval = objConnMst.ExecNonQryText(oQry);
        }
        else if (oField.ToUpper() == "CstRegDate".ToUpper())
        {
            if (oValue == "")
                oValue = null;
            oQry = "update syn_cd_tbl_gst_pinfo set CstRegDate=" + (oValue == null ? "null" : "'" + Convert.ToDateTime(oValue).ToString("dd/MMM/yyyy") + "'") + " where codeno='" + CodeNo + "'";
            iRetval = objConnMst.ExecNonQryText(oQry);
        }

        // Only the year-specific connection's LastError is checked. iRetval holds the count from
        // the last statement run, and an unmatched field name runs no query and replies "~0".
        if (objConnMst.LastError != null)
        {
            Response.Write(oQry + "~" + objConnMst.LastError.ToString());
            return;
        }
        else
        {
            Response.Write(oQry + "~" + iRetval.ToString());
            return;
        }
    }
    /// <summary>
    /// getBusActivity
    /// </summary>
    private string getBusActivity()
    {
        // Rebuilds the display text from the stored flag string. Each "Y" at positions 0 to 13
        // becomes a label and the labels are joined with commas; for example "YNY..." gives
        // "Factory/Manufacturing,Retail Business". A "Y" past position 13 adds an empty entry.
        var CodeNo = SqlValue(codeNo);
        var iAssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        dataConnSQL sqlConnSit = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS);
        string oVal = "";

        oVal = sqlConnSit.ExecSclrQryText("select top 1 isnull(NatureBusActivity,'') from tbl_gst_addressDetail where codeno='" + CodeNo + "' and IsPrinciple=1");
        var pallu = oVal.ToCharArray();
        string otherBuss = "";
        for (int i = 0; i < pallu.Length; i++)
        {
            string s = "";
            var aa = pallu[i].ToString();
            if (aa == "Y")
            {
                if (i == 0)
                    s = "Factory/Manufacturing";
                else if (i == 1)
                    s = "Wholesale Business";
                else if (i == 2)
                    s = "Retail Business";
                else if (i == 3)
                    s = "Warehouse/Deport";
                else if (i == 4)
                    s = "Bonded Warehouse";
                else if (i == 5)
                    s = "Service Provision";
                else if (i == 6)
                    s = "Office/Sale Office";
                else if (i == 7)
                    s = "Leasing Business";
                else if (i == 8)
                    s = "Service Recipient";
                else if (i == 9)
                    s = "EOU/ STP/ EHTP";
                else if (i == 10)
                    s = "SEZ";
                else if (i == 11)
                    s = "Input Service Distributor(ISD)";
                else if (i == 12)
                    s = "Works Contract";
                else if (i == 13)
                    s = "Any other";
                if (otherBuss.Length > 0)
                    otherBuss = otherBuss + "," + s;
                else
                    otherBuss = s;
            }
        }
        return otherBuss;
    }

    /// <summary>
    /// Saves one principal goods (rowtype G) or services (rowtype S, when isFor is "foraces") code
    /// row and replies with its Rowid, or with 0 after a clear. An empty value with no row id does
    /// nothing.
    /// </summary>
    private void savecmd()
    {
        var CodeNo = SqlValue(codeNo);
        var iAssYear = Convert.ToInt16(Request.QueryString["AssYear"]);

        long sRowId = 0;
        string sCodeVal = "";
        string sFieldVal = "";

        sFieldVal = Request.QueryString["fieldvalue"].ToString().Trim().Replace("@@~@@", "&");
        long.TryParse(Request.QueryString["idval"].ToString(), out sRowId);

        if (sFieldVal == "" && sRowId == 0)
            return;
        string gstQry = "";
        string rowType = "G";

        if (Request.QueryString["isFor"].ToString() == "foraces")
            rowType = "S";
        if (Request.QueryString["isFor"].ToString() == "forexc")
            rowType = "G";

        var objConnMst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS);

        // New rows are numbered one above the highest Rowid of that type for the client. A sixth
        // row is refused with the "E01" message before anything is inserted, so the limit is five
        // rows per type.
        if (sRowId == 0)
        {

            gstQry = "select max(Rowid) from tbl_gst_GoodsServices where codeno='" + CodeNo + "' and rowtype='" + rowType + "'";
            var retval = objConnMst.ExecSclrQryText(gstQry);
            long.TryParse(retval, out sRowId);
            sRowId = sRowId + 1;

            if (sRowId > 5)
            {
                Response.Write("E01:Maximum 5 principle items Code of allowed");
                return;
            }

            gstQry = "insert into tbl_gst_GoodsServices(codeno,rowtype,Rowid) values ('" + CodeNo + "','" + rowType + "'," + sRowId + ")";
            objConnMst.ExecNonQryText(gstQry);

        }
        // For goods the full value goes to HSNChapterCode and a four-digit code to HSNCode:
        // "85171290" gives "8517", and "85" is padded to "0085".
        if (rowType == "G")
        {
            if (sFieldVal.Length == 0)
                sCodeVal = "";
            else if (sFieldVal.Length >= 4)
                sCodeVal = sFieldVal.Substring(0, 4);
            else
                sCodeVal = sFieldVal.PadLeft(4, '0');
            gstQry = "update tbl_gst_GoodsServices set HSNChapterCode='" + SqlValue(Request.QueryString["fieldvalue"].ToString().Replace("@@~@@", "&")) + "', HSNCode='" + SqlValue(sCodeVal) + "' " +
                "where codeno='" + CodeNo + "' and Rowid=" + sRowId + " and rowtype='" + rowType + "'";

            // Clearing a value blanks the row, deletes every row of that type with an empty
            // HSNCode, and prepares a query that shifts higher Rowids down by one. The final
            // ExecNonQryText runs that shift. Example: clearing row 2 of rows 1 to 3 deletes it,
            // renumbers row 3 to 2, and replies "0".
            if (sFieldVal.Length == 0)
            {
                objConnMst.ExecNonQryText(gstQry);

                gstQry = "delete from tbl_gst_GoodsServices where codeno='" + CodeNo + "' and rowtype='" + rowType + "' " +
                "and isnull(HSNCode,'')=''";
                objConnMst.ExecNonQryText(gstQry);

                if (sRowId > 0)
                {
                    gstQry = "update tbl_gst_GoodsServices set Rowid=Rowid-1  where codeno='" + CodeNo + "' and rowtype='" + rowType + "' and Rowid>" + sRowId;
                    sRowId = 0;
                }
            }

        }
        else if (sFieldVal.Length == 0)
        {
            gstQry = "update tbl_gst_GoodsServices set HSNCode='' , DescGoods='' " +
               "where codeno='" + CodeNo + "' and Rowid=" + sRowId + " and rowtype='" + rowType + "'";
            objConnMst.ExecNonQryText(gstQry);

            gstQry = "delete from tbl_gst_GoodsServices where codeno='" + CodeNo + "' and rowtype='" + rowType + "' " +
            "and isnull(HSNCode,'')=''";
            objConnMst.ExecNonQryText(gstQry);

            if (sRowId > 0)
            {
                gstQry = "update tbl_gst_GoodsServices set Rowid=Rowid-1  where codeno='" + CodeNo + "' and rowtype='" + rowType + "' and Rowid>" + sRowId;
                sRowId = 0;
            }
        }
        else
        {
            // For services, the description is taken from a JSON array file whose entries carry
            // the code in "c" and the text in "n". The first exact match wins, and no match stores
            // an empty description.
            var filePath = Server.MapPath(@"~/brinevik/format/SACCodes.txt");
            var jsonData = System.IO.File.ReadAllText(filePath);
            string jsonVal = "";

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = NullValueHandling.Ignore;

            Newtonsoft.Json.Linq.JArray itemsJson = (Newtonsoft.Json.Linq.JArray)JsonConvert.DeserializeObject(jsonData);
            foreach (var item in itemsJson)
            {
                if (item.SelectToken("c").ToString() == Request.QueryString["fieldvalue"].ToString().Replace("@@~@@", "&"))
                {
                    jsonVal = item.SelectToken("n").ToString();
                    break;
                }
            }

            gstQry = "update tbl_gst_GoodsServices set HSNCode='" + SqlValue(Request.QueryString["fieldvalue"].ToString().Replace("@@~@@", "&")) + "' , DescGoods='" + SqlValue(jsonVal) + "' " +
                "where codeno='" + CodeNo + "' and Rowid=" + sRowId + " and rowtype='" + rowType + "'";
        }
        // Runs whichever query was assigned last: the field update, or the renumbering after a
        // clear.
        objConnMst.ExecNonQryText(gstQry);
        Response.Write(sRowId.ToString());
    }

    /// <summary>
    /// Saves one proprietor field. idval 99999 targets the client's own name record (pmnam) and its
    /// pmadd addresses. Any other id targets a TblPR row for a fixed assessment year, and 0 creates
    /// that row first. The reply is the row id used.
    /// </summary>
    private void saveprop()
    {
        if (Request.QueryString["fieldName"].ToString() == "" || Request.QueryString["fieldName"].ToString() == "undefined")
            return;
        if (!IsSafeFieldName(Request.QueryString["fieldName"].ToString()))
            return;

        string CodeNo = SqlValue(codeNo);
        int iAssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        Int64 rowId = 0;
        string sFName = "", sMName = "", sLName = "";
        Int64.TryParse(Request.QueryString["idval"].ToString(), out rowId);

        string qry = "";
        dataConnSQL objConn = new dataConnSQL();

        string sField = "";
        if (rowId == 99999)
        {
            int iAddType = 0;
            int.TryParse(Request.QueryString["ExtraField"].ToString(), out iAddType);
            if (Request.QueryString["fieldName"].ToString() == "PRnm" ||
              Request.QueryString["fieldName"].ToString() == "prFName")
            {
                // Names are split on single spaces. One part is a first name only; two give first
                // and last; three to five put the inner parts into the middle name, so "A B C D"
                // gives A, "B C", D. Six or more parts leave all three empty. PRnm writes the
                // own-name columns, prFName the ff/fm/flt columns.
                string[] prName = SqlValue(Request.QueryString["fieldvalue"].ToString().Replace("@@~@@", "&")).Trim().Split(' ');
                if (prName.Length == 2)
                {
                    sFName = prName[0];
                    sLName = prName[1];
                }
                if (prName.Length == 3)
                {
                    sFName = prName[0];
                    sMName = prName[1];
                    sLName = prName[2];
                }
                if (prName.Length == 4)
                {
                    sFName = prName[0];
                    sMName = prName[1] + ' ' + prName[2];
                    sLName = prName[3];
                }
                if (prName.Length == 5)
                {
                    sFName = prName[0];
                    sMName = prName[1] + ' ' + prName[2] + ' ' + prName[3];
                    sLName = prName[4];
                }
                if (prName.Length == 1)
                    sFName = prName[0];

                if (Request.QueryString["fieldName"].ToString() == "PRnm")
                    qry = "update pmnam set frname ='" + sFName + "',mdname='" + sMName + "',ltname='" + sLName + "' where codeno='" + CodeNo + "'";
                else
                    qry = "update pmnam set ffrname ='" + sFName + "',fmdname='" + sMName + "',fltname='" + sLName + "' where codeno='" + CodeNo + "'";
                objConn.ExecNonQryText(qry);

            }


            sField = Request.QueryString["fieldName"].ToString();
            if (Request.QueryString["fieldName"].ToString() == "prDob")
                sField = "birth";
            if (Request.QueryString["fieldName"].ToString() == "PRPAN")
                sField = "paccno";
            if (Request.QueryString["fieldName"].ToString() == "prGender")
                sField = "sex";
            if (Request.QueryString["fieldName"].ToString() == "prAadhar")
                sField = "AadharNo";
            if (Request.QueryString["fieldName"].ToString() == "prpassport")
                sField = "passportno";
            var sValue = SqlValue(Request.QueryString["fieldvalue"].ToString().Replace("@@~@@", "&"));
            string birthDate = null;

            // Address fields make sure a live pmadd row of the requested type exists. One is
            // inserted with the next addressid when missing, labelled "Present Address" for type 4
            // and "Permanent Residence Address" otherwise.
            if (Request.QueryString["fieldName"].ToString() == "prRoad" ||
                 Request.QueryString["fieldName"].ToString() == "prArea" ||
                 Request.QueryString["fieldName"].ToString() == "PRcity" ||
                 Request.QueryString["fieldName"].ToString() == "PRpin" ||
                 Request.QueryString["fieldName"].ToString() == "PRStateName" ||
                 Request.QueryString["fieldName"].ToString() == "prMobile" ||
                 Request.QueryString["fieldName"].ToString() == "prPhone" ||
                 Request.QueryString["fieldName"].ToString() == "PRAdd" ||
                 Request.QueryString["fieldName"].ToString() == "prEmail")
            {
                qry = "select * from pmadd A where codeno='" + CodeNo + "' and addresstyp=" + iAddType + " and (A.changedt is null or A.changedt='') "+
                       " and (isdeleted=0 or isdeleted is null)";
                DataSet ds = objConn.FillDataset(qry, CommandType.Text);
                if (ds.Tables[0].Rows.Count == 0)
                {
                    qry = "select max(addressid) from pmadd where codeno='" + CodeNo + "'";
                    var retValAdd = objConn.ExecSclrQryText(qry);
                    string addressOf = "Permanent Residence Address";
                    int iaddrMax = 0;
                    int.TryParse(retValAdd, out iaddrMax);
                    iaddrMax = iaddrMax + 1;
                    if (iAddType == 4)
                        addressOf = "Present Address";
                    qry = "insert into pmadd(codeno,Is_SameReadd, Is_Eimport,addresstyp,addressid,addressof) values ('" + CodeNo + "',0,0," + iAddType.ToString() + "," + iaddrMax + ",'" + addressOf + "')";
                    objConn.ExecNonQryText(qry);
                }
                // The column is the lowered field name with every "pr" removed, so "PRcity" gives
                // "city" and "prMobile" gives "mobile". The lines after this remap the names that
                // don't fit this rule. The updates match on address type, not addressid, so every
                // live row of that type changes.
                sField = Request.QueryString["fieldName"].ToString().ToLower().Replace("pr", "");
                if (Request.QueryString["fieldName"].ToString() == "prRoad")
                    sField = "street";
                if (Request.QueryString["fieldName"].ToString() == "PRStateName")
                    sField = "state";
                if (Request.QueryString["fieldName"].ToString() == "PRAdd")
                    sField = "flatno";
                if (Request.QueryString["fieldName"].ToString() == "prEmail")
                    sField = "mailid1";
                if (Request.QueryString["fieldName"].ToString() == "prPhone")
                    sField = "phone1";

                if (sField.ToLower() == "flatno")
                {
                    qry = "update pmadd set hno='' where codeno='" + CodeNo + "' and addresstyp=" + iAddType.ToString() + "";
                    objConn.ExecNonQryText(qry);
                }
                if (sField.ToLower() == "area")
                {
                    qry = "update pmadd set postoffice='' where codeno='" + CodeNo + "' and addresstyp=" + iAddType.ToString() + "";
                    objConn.ExecNonQryText(qry);
                }
                if (sField.ToLower() == "phone1")
                {
                    qry = "update pmadd set phone2='' where codeno='" + CodeNo + "' and addresstyp=" + iAddType.ToString() + "";
                    objConn.ExecNonQryText(qry);
                }
                if (sField.ToLower() == "mailid1")
                {
                    qry = "update pmadd set mailid2='' where codeno='" + CodeNo + "' and addresstyp=" + iAddType.ToString() + "";
                    objConn.ExecNonQryText(qry);
                }

                if (sField.ToLower() == "state")
                {
                    string statecode = objConn.ExecSclrQryText("select top 1 statecode from tblStateMaster where StateName='" + sValue + "'");
                    qry = "update pmadd set statecode ='" + statecode + "' where codeno='" + CodeNo + "' and addresstyp=" + iAddType.ToString() + "";
                    objConn.ExecNonQryText(qry);
                }

                qry = "update pmadd set " + sField + "='" + sValue + "' " +
                "where codeno='" + CodeNo + "' and addresstyp=" + iAddType.ToString() + "";
            }
            else
            if (sField.ToLower() == "birth")
            {
                // An empty birth date stores SQL null; otherwise it is parsed with the current
                // culture and stored as "dd/MMM/yyyy".
                if (sValue != "")
                {
                    birthDate = Convert.ToDateTime(sValue).ToString("dd/MMM/yyyy");
                    qry = "update pmnam set " + sField + "='" + birthDate + "' " +
                    "where codeno='" + CodeNo + "'";
                }
                else
                    qry = "update pmnam set " + sField + "=null " +
                        "where codeno='" + CodeNo + "'";
            }
            else
           if (sField.ToLower() == "sex")
            {
                // Gender words become letters: MALE gives M, and FEMALE or FE-MALE give F. Any
                // other text is stored upper-cased and trimmed.
                sValue = sValue.ToUpper().Trim();
                if (sValue.ToUpper().Trim() == "MALE") sValue = "M";
                if (sValue.ToUpper().Trim() == "FEMALE") sValue = "F";
                if (sValue.ToUpper().Trim() == "FE-MALE") sValue = "F";
                qry = "update pmnam set " + sField + "='" + sValue + "' " +
                       "where codeno='" + CodeNo + "'";
            }
            else
                qry = "update pmnam set " + sField + "='" + SqlValue(Request.QueryString["fieldvalue"].ToString().Replace("@@~@@", "&")) + "' " +
                     "where codeno='" + CodeNo + "'";

            objConn.ExecNonQryText(qry);
        }
        else
        {
            // New TblPR rows get one above the client's highest prid for the fixed year, with an
            // empty name placeholder.
            if (rowId == 0)
            {
                qry = "select max(prid) from TblPR where clientid='" + CodeNo + "' and AssYear=2017";
                var retval = objConn.ExecSclrQryText(qry);
                long.TryParse(retval, out rowId);
                rowId = rowId + 1;

                qry = "insert into TblPR(ClientId,PRid, PRnm,AssYear) values ('" + CodeNo + "', " + rowId + ", '', 2017)";
                objConn.ExecNonQryText(qry);
            }
            if (Request.QueryString["fieldName"].ToString() == "PRnm" ||
               Request.QueryString["fieldName"].ToString() == "prFName")
            {
                string[] prName = SqlValue(Request.QueryString["fieldvalue"].ToString().Replace("@@~@@", "&")).Trim().Split(' ');
                if (prName.Length == 2)
                {
                    sFName = prName[0];
                    sLName = prName[1];
                }
                if (prName.Length == 3)
                {
                    sFName = prName[0];
                    sMName = prName[1];
                    sLName = prName[2];
                }
                if (prName.Length == 4)
                {
                    sFName = prName[0];
                    sMName = prName[1] + ' ' + prName[2];
                    sLName = prName[3];
                }
                if (prName.Length == 5)
                {
                    sFName = prName[0];
                    sMName = prName[1] + ' ' + prName[2] + ' ' + prName[3];
                    sLName = prName[4];
                }
                if (prName.Length == 1)
                    sFName = prName[0];

                // For the main name, PRnm and prFName both receive the first name, and the middle
                // and last parts go to their own columns.
                if (Request.QueryString["fieldName"].ToString() == "PRnm")
                    qry = "update TblPR set PRnm ='" + sFName + "',prFName ='" + sFName + "',prMName='" + sMName + "',prLName='" + sLName + "' where ClientId='" + CodeNo + "' and prid=" + rowId + " and assyear=2017";
                else
                    qry = "update TblPR set prFFName ='" + sFName + "',prFMName='" + sMName + "',prFLName='" + sLName + "' where ClientId='" + CodeNo + "' and prid=" + rowId + " and assyear=2017";
                objConn.ExecNonQryText(qry);
            }
            else
            {
                sField = Request.QueryString["fieldName"].ToString();
                var sValue = SqlValue(Request.QueryString["fieldvalue"].ToString().Replace("@@~@@", "&"));
                string birthDate = null;

                if (Request.QueryString["fieldName"].ToString() == "PRStateName")
                    sField = "prstate";

                // A state name is turned into its code, and the code is written twice: here, and
                // again by the general update below, since sValue now holds the code.
                if (sField == "prstate")
                {
                    string statecode = objConn.ExecSclrQryText("select top 1 statecode from tblStateMaster where StateName='" + sValue + "'");
                    qry = "update TblPR set prstate ='" + statecode + "' where ClientId='" + CodeNo + "' and AssYear=2017 and prid=" + rowId + "";
                    objConn.ExecNonQryText(qry);
                    sValue = statecode;
                }

                if (sField == "prDob")
                {
                    if (sValue != "")
                    {
                        birthDate = Convert.ToDateTime(sValue).ToString("dd/MMM/yyyy");
                        qry = "update TblPR set " + sField + "='" + birthDate + "' " +
                        "where ClientId='" + CodeNo + "' and prid=" + rowId + " and assyear=2017";
                    }
                    else
                        qry = "update TblPR set " + sField + "=null " +
                            "where ClientId='" + CodeNo + "' and prid=" + rowId + " and assyear=2017";
                }
                else
                    if (sField.ToUpper() == "prGender".ToUpper())
                {
                    // TblPR stores gender as "1" for MALE or M, "2" for FEMALE, FE-MALE or F, and
                    // any other text upper-cased.
                    sValue = sValue.ToUpper().Trim();
                    if (sValue.ToUpper().Trim() == "MALE") sValue = "1";
                    if (sValue.ToUpper().Trim() == "M") sValue = "1";
                    if (sValue.ToUpper().Trim() == "FEMALE") sValue = "2";
                    if (sValue.ToUpper().Trim() == "FE-MALE") sValue = "2";
                    if (sValue.ToUpper().Trim() == "F") sValue = "2";
                    qry = "update TblPR set " + sField + "='" + sValue + "' " +
                           "where ClientId='" + CodeNo + "' and prid=" + rowId + " and assyear=2017";
                }
                else
                    qry = "update TblPR set " + sField + "='" + sValue + "' " +
                           "where ClientId='" + CodeNo + "' and prid=" + rowId + " and assyear=2017";

                objConn.ExecNonQryText(qry);
            }
        }



        Response.Write(rowId.ToString());
    }

    /// <summary>
    /// save Bank Detail 
    /// </summary>
    private void saveBankData()
    {
        // Saves one column of a bank row in pmbnk and replies with its bankid. Id 0 inserts the
        // next bankid with ecs 1 and primary 0 before the update, and a rejected field name
        // returns with no reply.
        if (Request.QueryString["fieldName"].ToString() == "" || Request.QueryString["fieldName"].ToString() == "undefined")
        {
            return;
        }
        if (!IsSafeFieldName(Request.QueryString["fieldName"].ToString()))
            return;
        var CodeNo = SqlValue(codeNo);
        var iAssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        int sRowId = 0;
        int.TryParse(Request.QueryString["idval"].ToString(), out sRowId);
        string qry = "";
        var objConn = new dataConnSQL();
        if (sRowId == 0)
        {
            qry = "select max(Bankid) from pmbnk where codeno='" + CodeNo + "'";
            var retval = objConn.ExecSclrQryText(qry);
            int.TryParse(retval, out sRowId);
            sRowId = sRowId + 1;
            qry = "insert into pmbnk(codeno,[ecs], [primary],bankid) values ('" + CodeNo + "',1,0," + sRowId + ")";
            objConn.ExecNonQryText(qry);
        }
        qry = "update pmbnk set " + Request.QueryString["fieldName"] + "='" + SqlValue(Request.QueryString["fieldvalue"].ToString().Replace("@@~@@", "&")) + "' " +
            "where codeno='" + CodeNo + "' and bankid=" + sRowId + "";
        objConn.ExecNonQryText(qry);
        Response.Write(sRowId.ToString());
    }

    private void saveprinaddr()
    {
        // Same single-field flow as saveotheraddr, but new rows are inserted with address type 2
        // and no address label.
        if (Request.QueryString["fieldName"].ToString() == "" || Request.QueryString["fieldName"].ToString() == "undefined")
        {
            return;
        }
        if (!IsSafeFieldName(Request.QueryString["fieldName"].ToString()))
            return;
        var CodeNo = SqlValue(codeNo);
        var iAssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        int sRowId = 0;
        int.TryParse(Request.QueryString["idval"].ToString(), out sRowId);

        string qry = "";
        var objConn = new dataConnSQL();
        if (sRowId == 0)
        {
            qry = "select max(addressid) from pmadd where codeno='" + CodeNo + "'";
            var retval = objConn.ExecSclrQryText(qry);
            int.TryParse(retval, out sRowId);
            sRowId = sRowId + 1;
            qry = "insert into pmadd(codeno,Is_SameReadd, Is_Eimport,addresstyp,addressid) values ('" + CodeNo + "',0,0,2," + sRowId + ")";
            objConn.ExecNonQryText(qry);
        }
        var valB = SqlValue(Request.QueryString["fieldvalue"].ToString().Replace("@@~@@", "and"));
        if (Request.QueryString["fieldName"].ToString() == "state")
        {
            if (valB == "GUJRAT")
                valB = "GUJARAT";
            string statecode = objConn.ExecSclrQryText("select top 1 statecode from tblStateMaster where StateName='" + valB + "'");
            qry = "update pmadd set statecode ='" + statecode + "' where codeno='" + CodeNo + "' and addressid=" + sRowId + "";
            objConn.ExecNonQryText(qry);
            qry = "update pmadd set " + Request.QueryString["fieldName"] + "='" + valB + "' where codeno='" + CodeNo + "' and addressid=" + sRowId + "";
            objConn.ExecNonQryText(qry);
        }
        else
        {
            qry = "update pmadd set " + Request.QueryString["fieldName"] + "='" + SqlValue(Request.QueryString["fieldvalue"].ToString().Replace("@@~@@", "and")) + "' where codeno='" + CodeNo + "' and addressid=" + sRowId + "";
            objConn.ExecNonQryText(qry);
        }
        if (Request.QueryString["fieldName"].ToString() == "flatno")
        {
            qry = "update pmadd set hno='' where codeno='" + CodeNo + "' and addressid=" + sRowId + "";
            objConn.ExecNonQryText(qry);
        }
        if (Request.QueryString["fieldName"].ToString() == "area")
        {
            qry = "update pmadd set postoffice='' where codeno='" + CodeNo + "' and addressid=" + sRowId + "";
            objConn.ExecNonQryText(qry);
        }
        if (Request.QueryString["fieldName"].ToString() == "phone1")
        {
            qry = "update pmadd set phone2='' where codeno='" + CodeNo + "' and addressid=" + sRowId + "";
            objConn.ExecNonQryText(qry);
        }
        if (Request.QueryString["fieldName"].ToString() == "mailid1")
        {
            qry = "update pmadd set mailid2='' where codeno='" + CodeNo + "' and addressid=" + sRowId + "";
            objConn.ExecNonQryText(qry);
        }
        Response.Write(sRowId.ToString());
    }


    /// <summary>
    /// Builds the profile comparison JSON. Imported tables from the stored procedure are paired
    /// with locally stored rows, and each local value is copied into the matching row's *_soft
    /// column. Local rows with no imported match are appended with only *_soft columns filled, so
    /// the client can show both sides together.
    /// </summary>
    private void GetPinfoData()
    {

        string CodeNo = codeNo;
        int finYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        int deviceId = 0;

        var objconGst = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS);
        string sPh = "Usp_GST_CTDImport";
        string sPrm = "@QryType~@codeno~@AssYear";
        // The procedure is called with names and values in the same order as the "~"-separated
        // list. Tables 0 to 5 and 7 are read below.
        var dataSet = objconGst.FillDataset(sPh, sPrm, "GETALLDATA", CodeNo, finYear);
        var dtBanks = new EvraNia.Function.ClsBankFunction().GetClientCodeBanks(CodeNo).Copy();

        // Copies detach each table from the procedure's DataSet. A DataTable can belong to only
        // one DataSet, so adding the originals to dsComGst would throw.
        var dtBankDetail = dataSet.Tables[0].Copy();
        var dtPR = dataSet.Tables[1].Copy();
        var dtGst = dataSet.Tables[2].Copy();
        var dtaddressDetail = dataSet.Tables[3].Copy();
        var dtaddressDetailAdd = dataSet.Tables[4].Copy();
        var dtCMD = dataSet.Tables[5].Copy();

        dtGst.TableName = "tblgst";
        dtPR.TableName = "tblpr";
        dtaddressDetail.TableName = "addressDetail";
        dtaddressDetailAdd.TableName = "addressDetailadd";
        dtBankDetail.TableName = "bankdetail";
        dtCMD.TableName = "tblcmd";

        dtBankDetail.Columns.Add("srno");

        // Selection mode from isFor: "foraces" gives S and "forexc" gives EX; anything else keeps
        // G. EX and S skip the father-name columns when matching proprietors and select which code
        // column is compared later.
        var sType = "G";


        if (Request.QueryString["isFor"].ToString() == "foraces")
            sType = "S";
        if (Request.QueryString["isFor"].ToString() == "forexc")
            sType = "EX";


        var objonctemp = new dataConnSQL();

        var tempDs = objonctemp.FillDataset("select * from TblPR where clientid='" + SqlValue(CodeNo) + "' and AssYear=2017", CommandType.Text);
        DataTable dtTempPR = tempDs.Tables[0];

        for (int i = 0; i < dtPR.Rows.Count; i++)
        {

            var drPR = dtTempPR.DefaultView;
            string tempSelString = "", prFName = "", prMName = "", prLName = "", prFFName = "";
            string prFMName = "", prFLName = "";
            // The imported name is split on spaces into first, middle and last parts; one to four
            // parts are handled, and a fourth part joins the middle name. The father's name in
            // prFName is split the same way.
            var gstPrnm = dtPR.Rows[i]["PRnm"].ToString().Trim().Split(' ');
            if (gstPrnm.Length == 2)
            {
                prFName = gstPrnm[0];
                prLName = gstPrnm[1];
            }
            if (gstPrnm.Length == 3)
            {
                prFName = gstPrnm[0];
                prMName = gstPrnm[1];
                prLName = gstPrnm[2];
            }
            if (gstPrnm.Length == 4)
            {
                prFName = gstPrnm[0];
                prMName = gstPrnm[1] + ' ' + gstPrnm[2];
                prLName = gstPrnm[3];
            }
            if (gstPrnm.Length == 1)
                prFName = gstPrnm[0];

            var gstNm = dtPR.Rows[i]["prFName"].ToString().Trim().Split(' ');
            if (gstNm.Length == 2)
            {
                prFFName = gstNm[0];
                prFLName = gstNm[1];
            }
            if (gstNm.Length == 3)
            {
                prFFName = gstNm[0];
                prFMName = gstNm[1];
                prFLName = gstNm[2];
            }
            if (gstNm.Length == 4)
            {
                prFFName = gstNm[0];
                prFMName = gstNm[1] + ' ' + gstNm[2];
                prFLName = gstNm[3];
            }
            if (gstNm.Length == 1)
                prFFName = gstNm[0];

            int iType = 0;
            if (sType == "S" || sType == "EX")

                tempSelString = "isnull(PRnm,'')='" + prFName + "'" +
                    "  and isnull(prMName,'')= '" + prMName + "' and isnull(prLName,'')='" + prLName + "'";
            else
                tempSelString = "isnull(PRnm,'')='" + prFName + "'" +
                  "  and isnull(prMName,'')= '" + prMName + "' and isnull(prLName,'')='" + prLName + "'" +
                  " and isnull(prFFName,'')='" + prFFName + "' and isnull(prFMName,'')='" + prFMName + "' and isnull(prFLName,'')='" + prFLName + "'";

            // Tries up to three filters on the local rows: the split parts against PRnm, prMName
            // and prLName; then the same parts against prFName; then the whole imported PRnm. Mode
            // G also requires the father-name parts in each. iType records which filter matched
            // and decides how PRnm_soft is assembled.
            drPR.RowFilter = tempSelString;
            if (drPR.Count == 0)
            {
                iType = 1;
                if (sType == "S" || sType == "EX")
                    tempSelString = "isnull(prFName,'')='" + prFName + "'" +
                        "  and isnull(prMName,'')= '" + prMName + "' and isnull(prLName,'')='" + prLName + "'";
                else
                    tempSelString = "isnull(prFName,'')='" + prFName + "'" +
                                  "  and isnull(prMName,'')= '" + prMName + "' and isnull(prLName,'')='" + prLName + "'" +
                                  " and isnull(prFFName,'')='" + prFFName + "' and isnull(prFMName,'')='" + prFMName + "' and isnull(prFLName,'')='" + prFLName + "'";

                drPR.RowFilter = tempSelString;
            }
            if (drPR.Count == 0)
            {
                iType = 2;
                if (sType == "S" || sType == "EX")
                    tempSelString = "isnull(PRnm,'')='" + dtPR.Rows[i]["PRnm"].ToString().Trim() + "'";
                else
                    tempSelString = "isnull(PRnm,'')='" + dtPR.Rows[i]["PRnm"].ToString().Trim() + "'" +
                     " and isnull(prFFName,'')='" + prFFName + "' and isnull(prFMName,'')='" + prFMName + "' and isnull(prFLName,'')='" + prFLName + "'";


                drPR.RowFilter = tempSelString;
            }
            if (drPR.Count > 0)
            {
                var dr = dtPR.Rows[i];
                string birthDate = null;
                // Local dates are shown as "dd/MM/yyyy", and the state code is turned into its
                // name through a lookup per row.
                if (drPR[0]["prDob"].ToString() != "")
                    birthDate = Convert.ToDateTime(drPR[0]["prDob"].ToString()).ToString("dd/MM/yyyy");
                if (iType == 0)
                    dr["PRnm_soft"] = drPR[0]["PRnm"].ToString() + ' ' + drPR[0]["prMName"].ToString() + ' ' + drPR[0]["prLName"].ToString();
                else
                    if (iType == 1)
                    dr["PRnm_soft"] = drPR[0]["prFName"].ToString() + ' ' + drPR[0]["prMName"].ToString() + ' ' + drPR[0]["prLName"].ToString();
                else
                    dr["PRnm_soft"] = drPR[0]["PRnm"].ToString();
                dr["prFName_soft"] = drPR[0]["prFFName"].ToString() + ' ' + drPR[0]["prFMName"].ToString() + ' ' + drPR[0]["prFLName"].ToString();
                dr["prDob_soft"] = birthDate;
                dr["PRPAN_soft"] = drPR[0]["PRPAN"].ToString();
                dr["prGender_soft"] = drPR[0]["prGender"].ToString();
                dr["prAadhar_soft"] = drPR[0]["prAadhar"].ToString();
                dr["prpassport_soft"] = drPR[0]["prpassport"].ToString();
                dr["PRAdd_soft"] = drPR[0]["PRAdd"].ToString();
                dr["prRoad_soft"] = drPR[0]["prRoad"].ToString();
                dr["prArea_soft"] = drPR[0]["prArea"].ToString();
                dr["PRcity_soft"] = drPR[0]["PRcity"].ToString();
                dr["PRpin_soft"] = drPR[0]["PRpin"].ToString();
                dr["prEmail_soft"] = drPR[0]["prEmail"].ToString();
                string sSelString = "";
                sSelString = objonctemp.ExecSclrQryText("select top 1 stateName from tblstatemaster where StateCode='" + drPR[0]["prstate"].ToString() + "'");
                dr["PRStateName_soft"] = sSelString;
                dr["prMobile_soft"] = drPR[0]["prMobile"].ToString();
                dr["prPhone_soft"] = drPR[0]["prPhone"].ToString();
                dr["prid_soft"] = drPR[0]["prid"].ToString();
            }
        }


        // Reverse pass: each local row's full name is rebuilt by adding the middle and last names
        // only when PRnm is one word. The row is looked up among the imported rows (also by
        // prFFName1 in mode G), and unmatched local rows are appended as soft-only rows.
        for (int i = 0; i < dtTempPR.Rows.Count; i++)
        {
            var drPR = dtPR.DefaultView;
            string tempSelString = "", prMName = "", prFFName = "";
            prMName = dtTempPR.Rows[i]["PRnm"].ToString();
            var gstPrnm = prMName.Trim().Split(' ');
            if (gstPrnm.Length == 1)
            {
                if (dtTempPR.Rows[i]["prMName"].ToString().Length > 0)
                {
                    if (prMName.Length > 0)
                        prMName = prMName + ' ' + dtTempPR.Rows[i]["prMName"].ToString();
                    else
                        prMName = dtTempPR.Rows[i]["prMName"].ToString();
                }
                if (dtTempPR.Rows[i]["prLName"].ToString().Length > 0)
                {
                    if (prMName.Length > 0)
                        prMName = prMName + ' ' + dtTempPR.Rows[i]["prLName"].ToString();
                    else
                        prMName = dtTempPR.Rows[i]["prLName"].ToString();
                }
            }
            prFFName = dtTempPR.Rows[i]["prFFName"].ToString();
            var gstNm = prFFName.Trim().Split(' ');
            if (gstNm.Length == 1)
            {
                if (dtTempPR.Rows[i]["prFMName"].ToString().Length > 0)
                {
                    if (prFFName.Length > 0)
                        prFFName = prFFName + ' ' + dtTempPR.Rows[i]["prFMName"].ToString();
                    else
                        prFFName = dtTempPR.Rows[i]["prFMName"].ToString();
                }
                if (dtTempPR.Rows[i]["prFLName"].ToString().Length > 0)
                {
                    if (prFFName.Length > 0)
                        prFFName = prFFName + ' ' + dtTempPR.Rows[i]["prFLName"].ToString();
                    else
                        prFFName = dtTempPR.Rows[i]["prFLName"].ToString();
                }
            }

            if (sType == "S" || sType == "EX")
                tempSelString = "isnull(PRnm,'')='" + prMName + "'";
            else
                tempSelString = "isnull(PRnm,'')='" + prMName + "'" +
               " and isnull(prFFName1,'')='" + prFFName + "'";
            drPR.RowFilter = tempSelString;
            if (drPR.Count == 0)
            {
                var dr = dtPR.NewRow();
                string birthDate = null;
                if (dtTempPR.Rows[i]["prDob"].ToString() != "")
                    birthDate = Convert.ToDateTime(dtTempPR.Rows[i]["prDob"].ToString()).ToString("dd/MM/yyyy");


                dr["PRnm_soft"] = prMName;
                dr["prFName_soft"] = prFFName;
                dr["prDob_soft"] = birthDate;
                dr["PRPAN_soft"] = dtTempPR.Rows[i]["PRPAN"].ToString();
                dr["prGender_soft"] = dtTempPR.Rows[i]["prGender"].ToString();
                dr["prAadhar_soft"] = dtTempPR.Rows[i]["prAadhar"].ToString();
                dr["prpassport_soft"] = dtTempPR.Rows[i]["prpassport"].ToString();
                dr["PRAdd_soft"] = dtTempPR.Rows[i]["PRAdd"].ToString();
                dr["prRoad_soft"] = dtTempPR.Rows[i]["prRoad"].ToString();
                dr["prArea_soft"] = dtTempPR.Rows[i]["prArea"].ToString();
                dr["PRcity_soft"] = dtTempPR.Rows[i]["PRcity"].ToString();
                dr["PRpin_soft"] = dtTempPR.Rows[i]["PRpin"].ToString();
                dr["prEmail_soft"] = dtTempPR.Rows[i]["prEmail"].ToString();
                string sSelString = "";
                sSelString = objonctemp.ExecSclrQryText("select top 1 stateName from tblstatemaster where StateCode='" + dtTempPR.Rows[i]["PRState"].ToString() + "'");
                dr["PRStateName_soft"] = sSelString;
                dr["prMobile_soft"] = dtTempPR.Rows[i]["prMobile"].ToString();
                dr["prPhone_soft"] = dtTempPR.Rows[i]["prPhone"].ToString();
                dr["prid_soft"] = dtTempPR.Rows[i]["prid"].ToString();
                dtPR.Rows.Add(dr);

            }
        }


        // Bank pairing: by account number with apostrophes removed, then by bank name, type and
        // IFSC code. Matched rows get the local values, with ecs true and primary false.
        for (int i = 0; i < dtBankDetail.Rows.Count; i++)
        {
            var drBank = dtBanks.DefaultView;
            string tempSelString = "";
            tempSelString = "bankno='" + dtBankDetail.Rows[i]["bankno"].ToString().Replace("'", "") + "'";
            drBank.RowFilter = tempSelString;
            if (drBank.Count == 0)
            {
                tempSelString = "";
                tempSelString = "bank='" + dtBankDetail.Rows[i]["bank"].ToString() + "' " +
                    "and banktype='" + dtBankDetail.Rows[i]["banktype"].ToString() + "' and IFSCCode='" + dtBankDetail.Rows[i]["IFSCCode"].ToString() + "'";
                drBank.RowFilter = tempSelString;
            }

            if (drBank.Count > 0)
            {
                var dr = dtBankDetail.Rows[i];
                dr["bankid_soft"] = drBank[0]["bankid"].ToString();
                dr["bank_soft"] = drBank[0]["bank"].ToString();
                dr["bankad_soft"] = drBank[0]["bankad"].ToString();
                dr["bankno_soft"] = drBank[0]["bankno"].ToString();
                dr["banktype_soft"] = drBank[0]["banktype"].ToString();
                dr["IFSCCode_soft"] = drBank[0]["IFSCCode"].ToString();
                dr["ecs"] = true;
                dr["primary"] = false;
            }
        }
        // Reverse bank pass appends local banks that match no imported row, using the same two
        // filters. Afterwards srno is renumbered from 1 over all rows, both original and appended.
        for (int i = 0; i < dtBanks.Rows.Count; i++)
        {
            var drBank = dtBankDetail.DefaultView;
            string tempSelString = "";
            tempSelString = "bankno='" + dtBanks.Rows[i]["bankno"].ToString().Replace("'", "") + "'";
            drBank.RowFilter = tempSelString;
            if (drBank.Count == 0)
            {
                tempSelString = "";
                tempSelString = "bank='" + dtBanks.Rows[i]["bank"].ToString() + "' " +
                    "and banktype='" + dtBanks.Rows[i]["banktype"].ToString() + "' and IFSCCode='" + dtBanks.Rows[i]["IFSCCode"].ToString() + "'";
                drBank.RowFilter = tempSelString;
            }
            if (drBank.Count == 0)
            {
                var dr = dtBankDetail.NewRow();
                dr["bankid_soft"] = dtBanks.Rows[i]["bankid"].ToString();
                dr["bank_soft"] = dtBanks.Rows[i]["bank"].ToString();
                dr["bankad_soft"] = dtBanks.Rows[i]["bankad"].ToString();
                dr["bankno_soft"] = dtBanks.Rows[i]["bankno"].ToString();
                dr["banktype_soft"] = dtBanks.Rows[i]["banktype"].ToString();
                dr["IFSCCode_soft"] = dtBanks.Rows[i]["IFSCCode"].ToString();
                dr["ecs"] = true;
                dr["primary"] = false;
                dtBankDetail.Rows.Add(dr);
            }
        }
        for (int i = 0; i < dtBankDetail.Rows.Count; i++)
        {
            dtBankDetail.Rows[i]["srno"] = (i + 1).ToString();
        }

        if (dtGst.Rows.Count > 0)
        {
            dtGst.Rows[0]["Business_Activity_soft"] = getBusActivity();
        }

        // The whole table holding the client's name row is copied and sent as "pmnam".
        DataTable dtAddress=  new EvraNia.Coffice().GetClientDetailDro("Name", CodeNo, deviceId).Table.Copy();
        dtAddress.TableName = "pmnam";

        DataTable dtAddressDl= new EvraNia.Function.Function().GetClientMultiAdd(CodeNo).Copy();
        dtAddressDl.TableName = "pmadd";
        dtAddressDl.Columns.Add("AddressId_Type");
        for (int i = 0; i < dtAddressDl.Rows.Count; i++)
        {
            // AddressId_Type joins type and id with "~"; for example type 2 and id 5 give "2~5".
            dtAddressDl.Rows[i]["AddressId_Type"] = dtAddressDl.Rows[i]["AddressTyp"].ToString().Trim() + "~" + dtAddressDl.Rows[i]["Id"].ToString().Trim();
        }
         
        DataTable dtBankDetail1 = new EvraNia.Function.ClsBankFunction().GetClientCodeBanks(CodeNo).Copy();
        dtBankDetail1.TableName = "pmbank";

        dataConnSQL objComGst = new dataConnSQL(GSTExtLib.DB.ID, finYear);
        DataSet ds = new DataSet();
        // Mode EX reads the goods rows (rowtype G); S and G read their own row type.
        if (sType == "EX")
            ds = objComGst.FillDataset("select * from syn_cd_tbl_gst_GoodsServices where codeno='" + SqlValue(CodeNo) + "' and rowtype='G'", CommandType.Text);
        else
            ds = objComGst.FillDataset("select * from syn_cd_tbl_gst_GoodsServices where codeno='" + SqlValue(CodeNo) + "' and rowtype='" + sType + "'", CommandType.Text);

        DataTable dtGoodsServ = ds.Tables[0];

        // S and EX pair code rows by value, S on HSNCode and EX on HSNChapterCode, in both
        // directions. Local codes with no imported row are appended with their Rowid.
        if (sType == "S" || sType == "EX")
        {
            for (int i = 0; i < dtCMD.Rows.Count; i++)
            {
                var drCommCode = dtGoodsServ.DefaultView;
                string tempSelString = "";
                if (sType == "EX")
                    tempSelString = "HSNChapterCode='" + dtCMD.Rows[i]["CommodityCode"] + "'";
                else
                    tempSelString = "HSNCode='" + dtCMD.Rows[i]["CommodityCode"] + "'";
                drCommCode.RowFilter = tempSelString;

                if (drCommCode.Count > 0)
                {
                    var dr = dtCMD.Rows[i];
                    dr["cmdid_soft"] = drCommCode[0]["Rowid"].ToString();
                    if (sType == "EX")
                        dr["CommodityCode_soft"] = drCommCode[0]["HSNChapterCode"].ToString();
                    else
                        dr["CommodityCode_soft"] = drCommCode[0]["HSNCode"].ToString();
                }
            }

            for (int i = 0; i < dtGoodsServ.Rows.Count; i++)
            {
                var dr = dtCMD.DefaultView;
                string tempSelString = "";
                if (sType == "EX")
                    tempSelString = "CommodityCode_soft='" + dtGoodsServ.Rows[i]["HSNChapterCode"] + "'";
                else
                    tempSelString = "CommodityCode_soft='" + dtGoodsServ.Rows[i]["HSNCode"] + "'";

                dr.RowFilter = tempSelString;
                if (dr.Count == 0)
                {
                    var drNew = dtCMD.NewRow();
                    drNew["cmdid_soft"] = dtGoodsServ.Rows[i]["Rowid"].ToString();
                    if (sType == "EX")
                        drNew["CommodityCode_soft"] = dtGoodsServ.Rows[i]["HSNChapterCode"].ToString();
                    else
                        drNew["CommodityCode_soft"] = dtGoodsServ.Rows[i]["HSNCode"].ToString();
                    dtCMD.Rows.Add(drNew);

                }
            }

        }
        else
        {
            // Mode G pairs by position instead: local row i fills imported row i, and extra local
            // rows are appended. Then srno is renumbered from 1.
            for (int i = 0; i < dtGoodsServ.Rows.Count; i++)
            {
                if (i > dtCMD.Rows.Count - 1)
                {
                    var dr = dtCMD.NewRow();
                    dr["cmdid_soft"] = dtGoodsServ.Rows[i]["Rowid"].ToString();
                    if (sType == "G")
                        dr["CommodityCode_soft"] = dtGoodsServ.Rows[i]["HSNChapterCode"].ToString();
                    else
                        dr["CommodityCode_soft"] = dtGoodsServ.Rows[i]["HSNCode"].ToString();
                    dtCMD.Rows.Add(dr);
                }
                else
                {
                    var dr = dtCMD.Rows[i];
                    dr["cmdid_soft"] = dtGoodsServ.Rows[i]["Rowid"].ToString();
                    if (sType == "G")
                        dr["CommodityCode_soft"] = dtGoodsServ.Rows[i]["HSNChapterCode"].ToString();
                    else
                        dr["CommodityCode_soft"] = dtGoodsServ.Rows[i]["HSNCode"].ToString();

                }
            }

        }
        for (int i = 0; i < dtCMD.Rows.Count; i++)
        {
            dtCMD.Rows[i]["srno"] = (i + 1).ToString();
        }

        DataTable dtOtherAddressSft = dataSet.Tables[7];

        // Other addresses are paired on address type, a flat value formed from flatno and hno
        // joined by a space, city, pin and state. Soft columns join related pairs with a space,
        // for example phone1 and phone2. Unmatched local addresses are appended.
        for (int i = 0; i < dtaddressDetailAdd.Rows.Count; i++)
        {
            var expr = dtOtherAddressSft.DefaultView;
            string tempSelString = "";
            string tempFlatNo = dtaddressDetailAdd.Rows[i]["flatno"].ToString() + " " + dtaddressDetailAdd.Rows[i]["hno"].ToString();

            int iAddrResTyp = 0;
            int.TryParse(dtaddressDetailAdd.Rows[i]["addressTyp"].ToString(), out iAddrResTyp);

            tempSelString = "addresstyp=" + iAddrResTyp + " and isnull(flatno,'')='" + tempFlatNo + "' and isnull(city,'')='" + dtaddressDetailAdd.Rows[i]["city"].ToString() + "' " +
            "and isnull(pin,'')='" + dtaddressDetailAdd.Rows[i]["pin"].ToString() + "' and isnull(state,'')='" + dtaddressDetailAdd.Rows[i]["state"].ToString() + "'";
            expr.RowFilter = tempSelString;
            if (expr.Count > 0)
            {
                var dr = dtaddressDetailAdd.Rows[i];
                dr["flatno_soft"] = expr[0]["flatno"].ToString() + " " + expr[0]["hno"].ToString();
                dr["street_soft"] = expr[0]["street"].ToString();
                dr["area_soft"] = expr[0]["area"].ToString() + " " + expr[0]["postoffice"].ToString();
                dr["city_soft"] = expr[0]["city"].ToString();
                dr["state_soft"] = expr[0]["state"].ToString();
                dr["mobile_soft"] = expr[0]["mobile"].ToString();
                dr["phone_soft"] = expr[0]["phone1"].ToString() + " " + expr[0]["phone2"].ToString();
                dr["mailid_soft"] = expr[0]["mailid1"].ToString() + " " + expr[0]["mailid2"].ToString();
                dr["addressid_soft"] = expr[0]["addressid"].ToString();
                dr["Pin_soft"] = expr[0]["pin"].ToString();
            }
        }
        for (int i = 0; i < dtOtherAddressSft.Rows.Count; i++)
        {
            var expr = dtaddressDetailAdd.DefaultView;
            string tempSelString = "";
            string tempFlatNo = dtOtherAddressSft.Rows[i]["flatno"].ToString() + " " + dtOtherAddressSft.Rows[i]["hno"].ToString();
            int iAddrResTyp = 0;
            int.TryParse(dtOtherAddressSft.Rows[i]["addressTyp"].ToString(), out iAddrResTyp);
            tempSelString = "addresstyp=" + iAddrResTyp + " and isnull(flatno,'')='" + tempFlatNo + "' and isnull(city,'')='" + dtOtherAddressSft.Rows[i]["city"].ToString() + "' " +
                "and isnull(pin,'')='" + dtOtherAddressSft.Rows[i]["pin"].ToString() + "' and isnull(state,'')='" + dtOtherAddressSft.Rows[i]["state"].ToString() + "'";
            expr.RowFilter = tempSelString;
            if (expr.Count == 0)
            {
                var dr = dtaddressDetailAdd.NewRow();
                dr["flatno_soft"] = dtOtherAddressSft.Rows[i]["flatno"].ToString() + " " + dtOtherAddressSft.Rows[i]["hno"].ToString();
                dr["street_soft"] = dtOtherAddressSft.Rows[i]["street"].ToString();
                dr["area_soft"] = dtOtherAddressSft.Rows[i]["area"].ToString() + " " + dtOtherAddressSft.Rows[i]["postoffice"].ToString();
                dr["city_soft"] = dtOtherAddressSft.Rows[i]["city"].ToString();
                dr["state_soft"] = dtOtherAddressSft.Rows[i]["state"].ToString();
                dr["mobile_soft"] = dtOtherAddressSft.Rows[i]["mobile"].ToString();
                dr["phone_soft"] = dtOtherAddressSft.Rows[i]["phone1"].ToString() + " " + dtOtherAddressSft.Rows[i]["phone2"].ToString();
                dr["mailid_soft"] = dtOtherAddressSft.Rows[i]["mailid1"].ToString() + " " + dtOtherAddressSft.Rows[i]["mailid2"].ToString();
                dr["addressid_soft"] = dtOtherAddressSft.Rows[i]["addressid"].ToString();
                dr["Pin_soft"] = dtOtherAddressSft.Rows[i]["pin"].ToString();
                dtaddressDetailAdd.Rows.Add(dr);

            }
        }

        // Registration dates come from the pinfo record and are shown as "dd/MM/yyyy": the
        // service-tax date for S, the central excise detail and date for EX, and the CST and state
        // VAT dates otherwise. Nothing is set when the imported table is empty.
        if (sType == "S")
        {
            var dsGstr = objComGst.FillDataset("select * from syn_cd_tbl_gst_pinfo where codeno='" + SqlValue(CodeNo) + "'", CommandType.Text);
            if (dtGst.Rows.Count > 0)
            {
                string serviceTaxRegDate = "";
                if (dsGstr.Tables[0].Rows.Count > 0)
                    serviceTaxRegDate = dsGstr.Tables[0].Rows[0]["ServiceTaxRegDate"].ToString();

                if (serviceTaxRegDate.Length > 0)
                    dtGst.Rows[0]["regdate_soft"] = Convert.ToDateTime(serviceTaxRegDate).ToString("dd/MM/yyyy");
            }
        }


        var dsG = objComGst.FillDataset("select * from syn_cd_tbl_gst_pinfo where codeno='" + SqlValue(CodeNo) + "'", CommandType.Text);
        if (dtGst.Rows.Count > 0)
            if (sType == "EX")
            {

                string regDate = "";
                if (dsG.Tables[0].Rows.Count > 0)
                {
                    regDate = dsG.Tables[0].Rows[0]["CentralExciseRegDate"].ToString();
                    dtGst.Rows[0]["CentralExciseRegDetail_soft"] = dsG.Tables[0].Rows[0]["CentralExciseRegDetail"].ToString();
                }
                if (regDate.Length > 0)
                    dtGst.Rows[0]["CentralExciseRegDate_soft"] = Convert.ToDateTime(regDate).ToString("dd/MM/yyyy");
            }
            else
            {
                string regDate = "", regDate1 = "";

                if (dsG.Tables[0].Rows.Count > 0)
                {
                    regDate = dsG.Tables[0].Rows[0]["CstRegDate"].ToString();
                    regDate1 = dsG.Tables[0].Rows[0]["StateVatRegDate"].ToString();
                }
                if (regDate.Length > 0)
                    dtGst.Rows[0]["CstRegDate_soft"] = Convert.ToDateTime(regDate).ToString("dd/MM/yyyy");

                if (regDate1.Length > 0)
                    dtGst.Rows[0]["StateVatRegDate_soft"] = Convert.ToDateTime(regDate1).ToString("dd/MM/yyyy");
            }

        // Table order in the reply: pmnam, pmadd, tblgst, pmbank, tblpr, addressDetail,
        // addressDetailadd, bankdetail, tblcmd. Newtonsoft serializes the DataSet as an object
        // keyed by table name, each holding an array of rows, without indentation.
        var dsComGst = new DataSet();
        dsComGst.Tables.Add(dtAddress);
        dsComGst.Tables.Add(dtAddressDl);
        dsComGst.Tables.Add(dtGst);
        dsComGst.Tables.Add(dtBankDetail1);
        dsComGst.Tables.Add(dtPR);
        dsComGst.Tables.Add(dtaddressDetail);
        dsComGst.Tables.Add(dtaddressDetailAdd);
        dsComGst.Tables.Add(dtBankDetail);
        dsComGst.Tables.Add(dtCMD);
        dsComGst.AcceptChanges();
        JsonSerializerSettings settings = new JsonSerializerSettings();
        settings.Formatting = Newtonsoft.Json.Formatting.None;
        settings.NullValueHandling = NullValueHandling.Ignore;

        string ss = JsonConvert.SerializeObject(dsComGst, settings);
        Response.Write(ss);
    }
    /// <summary>
    /// The report getters take codeNo from the field and the year and period from the query string.
    /// Period is passed as text, so a missing period throws on ToString.
    /// </summary>
    private DataSet getDuplicateDataGstr1()
    {
        string sCodeNo = codeNo;
        int sFinYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string sPeriod = Request.QueryString["period"].ToString();

        return new GstFun().GetDuplicateInvoiceGstr1_Rpt(sCodeNo, sFinYear, sPeriod);
    }
    private DataSet getDuplicateDataGstr2()
    {
        string sCodeNo = codeNo;
        int sFinYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string sPeriod = Request.QueryString["period"].ToString();

        return new GstFun().GetDuplicateInvoiceGstr2_Rpt(sCodeNo, sFinYear, sPeriod);
    }
    private DataSet getGSTR1RptData()
    {
        string sCodeNo = codeNo;
        int sFinYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string sPeriod = Request.QueryString["period"].ToString();

        return new GstFun().GetGstr1Data_Rpt(sCodeNo, sFinYear, sPeriod);
    }
    private DataSet getGSTR1RptData_CmpRpt()
    {
        int sFinYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string sPeriod = Request.QueryString["period"].ToString();

        return new GstFun().GetGstr1Data_CmpRpt(codeNo, sFinYear, sPeriod);
    }
    /// <summary>
    /// An empty or missing period becomes 0 here instead of throwing. ReportType is 1 or 2 as
    /// chosen by the calling branch.
    /// </summary>
    private DataSet GetGSTR2RptData(int ReportType)
    {
        string CodeNo = codeNo;
        int iAssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        int Period = string.IsNullOrEmpty(Request.QueryString["period"]) ? 0 : Convert.ToInt32(Request.QueryString["period"]);
        DCNoteHandler handler = new DCNoteHandler();
        return handler.GetDataGSTR2_ForRpt(CodeNo, iAssYear, Period, ReportType);
    }
    /// <summary>
    /// Reads the GSTR-3 summary through a stored procedure on the year-specific connection, passing
    /// the code and period in the order given by the "~"-separated names.
    /// </summary>
    private DataSet GetGSTR3RptData()
    {
        int Period = string.IsNullOrEmpty(Request.QueryString["period"]) ? 0 : Convert.ToInt32(Request.QueryString["period"]);
        var AssYear = Convert.ToInt16(Request.QueryString["AssYear"]);
        var connection = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(AssYear));
        return connection.FillDataset("usp_gst_GSTR3Summary_New", "@CodeNo~@PeriodId", codeNo, Period);
    }

    #endregion

    /// <summary>
    /// Period numbers 1 to 12 give month names, and 21 to 24 give the quarter labels (for example
    /// 22 gives "Jul-Sep"). Any other number gives an empty string, which leaves a blank in the
    /// mail text.
    /// </summary>
    public string getmonthname(int iperiod)
    {
        String getmonthname = "";
        switch (iperiod.ToString())
        {
            case "1": getmonthname = "January";
                break;
            case "2": getmonthname = "February";
                break;
            case "3": getmonthname = "March";
                break;
            case "4": getmonthname = "April";
                break;
            case "5": getmonthname = "May";
                break;
            case "6": getmonthname = "June";
                break;
            case "7": getmonthname = "July";
                break;
            case "8": getmonthname = "August";
                break;
            case "9": getmonthname = "September";
                break;
            case "10": getmonthname = "October";
                break;
            case "11": getmonthname = "November";
                break;
            case "12": getmonthname = "December";
                break;
            case "21": getmonthname = "Apr-Jun";
                break;
            case "22": getmonthname = "Jul-Sep";
                break;
            case "23": getmonthname = "Oct-Dec";
                break;
            case "24": getmonthname = "Jan-Mar";
                break;
        }
        return getmonthname;
    }

    /// <summary>
    /// Builds the one-row extra table appended to the report DataSets. GSTR4 gets a blank
    /// ReturnDate, and other forms get the filing date or today's date.
    /// </summary>
    private DataTable dtOtherDetails(string sFormName)
    {
        DataTable dtOtherDetails = new DataTable();
        dtOtherDetails.TableName = "dtOtherDetails";
        dtOtherDetails.Columns.Add("ReturnDate");
        dtOtherDetails.Columns.Add("CodeNo");
        dtOtherDetails.Columns.Add("RetFileText");

        DataRow drOtherDetails = dtOtherDetails.NewRow();
        if (sFormName == "GSTR4")
            drOtherDetails["ReturnDate"] = "";
        else
            drOtherDetails["ReturnDate"] = getReturnFilingOrCurrentDate(sFormName);
        drOtherDetails["CodeNo"] = codeNo;
        drOtherDetails["RetFileText"] = "";

        dtOtherDetails.Rows.Add(drOtherDetails);
        return dtOtherDetails;
    }
    
    /// <summary>
    /// Prefers the business name and falls back to the personal name when businessnm is empty.
    /// </summary>
    private string getCompname()
    {
        var objco = new EvraNia.Coffice();
        var dr = objco.GetClientDetailDro("Name", codeNo, 0);
        var compName = "";
        if (dr["businessnm"].ToString() != "")
            compName = dr["businessnm"].ToString();
        else
            compName = dr["Name"].ToString();

        return compName;
    }

        /// <summary>
        /// Looks up the filing record for the form, client, year and period. Without one it uses
        /// today's date. Both are formatted "dd-MMM-yyyy", whose month abbreviation follows the
        /// current culture. A missing period throws on ToString.
        /// </summary>
        private string getReturnFilingOrCurrentDate(string sFormName)
    {
        string ReturnText = "";
        string clientId = codeNo; int finYear = Convert.ToInt16(nC["AssYear"]); int period = Convert.ToInt16(nC["period"].ToString());
        ImportExportHandler objImportEx = new ImportExportHandler(clientId, finYear, period);
        FilingDetail finDetail = objImportEx.GetFilingInfo(sFormName);
        if (finDetail == null)
            ReturnText = DateTime.Now.ToString("dd-MMM-yyyy");
        else
            ReturnText = finDetail.FilingDate.ToString("dd-MMM-yyyy");
        return ReturnText;
    }
}
