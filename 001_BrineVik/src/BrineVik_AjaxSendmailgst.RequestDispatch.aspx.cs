/*
 * Serves one ASP.NET page as an AJAX endpoint. It picks a single operation from request values and
 * answers with plain text, JSON, RTF or base64 PDF. Page_Load reads the client code from session
 * and copies Request.Params into formData, then tests flags in a fixed order: schedule and
 * template saves, SMS reminder and mail-text previews, numbered Action codes, SMS sending, the
 * startmail marker-file steps, template deletion, and finally a usp_gst_setmail call built from
 * contact fields. Most branches end with Response.End or return, but several fall through into
 * later checks. IsPlainFileName guards the two path segments used when an e-invoice is mailed.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.IO.Compression;
using System.Text;
using Newtonsoft.Json;
using System.Web.SessionState;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections.Specialized;
using ICSharpCode.SharpZipLib.Zip;

using DataSet = System.Data.DataSet;
using DataTable = System.Data.DataTable;
using DataRow = System.Data.DataRow;
using EvraNia.CommFunctions;

public partial class BrineVik_AjaxSendmailgst : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Dispatches on request flags in the order written. The first matching branch that returns or
    /// calls Response.End decides the reply, so a request carrying several flags is handled by the
    /// earliest one. Branches that neither return nor end the response (many Action codes,
    /// startmail "6") keep running through the checks below them, down to the final usp_gst_setmail
    /// call, unless the method they call ends the response itself.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // code starts as the session client code, or "" when the session holds none. The startmail
        // "5" branch and the codeno query value further down replace it for the code that follows
        // them.
        string code = "";
        if (Session["GstCodeNo"] != null) code = (Session["GstCodeNo"].ToString());
        // HttpCacheability.Server lets only the origin server cache the response; browsers and
        // proxies are told not to cache it.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // Request.Params merges query string, form fields, cookies and server variables. Lookups
        // through formData, such as Action and year, therefore find a key from any of those
        // sources, while most other flags here are read from Request.QueryString only.
        formData = new NameValueCollection(Request.Params);
        if (formData["UtilInstal"] != null) UtilInstal = formData["UtilInstal"].ToString();

        // s is the default reply text "1". Branches that succeed without building their own text
        // write this value; later steps may overwrite it with a result or an error code.
        string s = "1";

        string startmail = "0";
        // startmail selects one of the marker-file steps near the end ("1" to "7"). Any other
        // value, including the default "0", skips them all.
        if (Request.QueryString["startmail"] != null) startmail = Request.QueryString["startmail"].ToString().Trim();

        string getmailcode = "0";
        if (Request.QueryString["getmailcode"] != null) getmailcode = Request.QueryString["getmailcode"].ToString().Trim();
        string subject = "";
        if (Request.QueryString["SMSSUBJECT"] != null) subject = Request.QueryString["SMSSUBJECT"].ToString();
        string messageBody = "";
        if (Request.QueryString["SMSText"] != null) messageBody = Request.QueryString["SMSText"].ToString();
        string saveMailTemplate = "0";
        if (Request.QueryString["saveMailTemplate"] != null) saveMailTemplate = Request.QueryString["saveMailTemplate"].ToString().Trim();

        // saveautomail "1" stores a scheduled mail row through usp_Mst_getSchedulemailgst and
        // returns without writing any reply text.
        string saveautomail = "0";
        if (Request.QueryString["saveautomail"] != null) saveautomail = Request.QueryString["saveautomail"].ToString().Trim();
        if (saveautomail == "1")
        {
            string ampm = "0";
            if (Request.QueryString["ampm"] != null) ampm = Request.QueryString["ampm"].ToString();

            string finyear = "0";
            if (Request.QueryString["assyear"] != null) finyear = Request.QueryString["assyear"].ToString();
            // Convert.ToInt16 throws FormatException for non-numeric assyear. The default "0"
            // gives 0, which keeps both year tests below on their pre-2019 form names.
            int fnyear = Convert.ToInt16(finyear);


            string qform = "0";
            if (Request.QueryString["formtype"] != null) qform = Request.QueryString["formtype"].ToString();
            string formno = "";
            string sendtime = "0";
            if (Request.QueryString["sndtime"] != null) sendtime = Request.QueryString["sndtime"].ToString();
            int timeinmin = 0;

            // Turns sndtime "h:mm" plus the ampm flag into minutes after midnight. For example,
            // "7:30" with ampm "1" gives (7 % 12 + 12) * 60 + 30 = 1170, and "12:15" with ampm "0"
            // gives 0 * 60 + 15 = 15, because % 12 makes hour 12 count as zero before the PM
            // offset. The value must contain a colon, since splittime[1] is read without a length
            // check. A default of "0" leaves timeinmin at 0.
            if (sendtime != "0")
            {
                string[] splittime = sendtime.Split(':');
                // An empty minutes part means a whole hour. For example, "9:" with ampm "0" gives
                // 540, and with ampm "1" it gives 1260.
                if (splittime[1].Trim() == "")
                {
                    if (ampm == "0")
                        timeinmin = (Convert.ToInt16(splittime[0]) % 12) * 60;
                    else
                        timeinmin = ((Convert.ToInt16(splittime[0]) % 12) + 12) * 60;
                }
                else
                {
                    if (ampm == "0")
                        timeinmin = ((Convert.ToInt16(splittime[0]) % 12) * 60) + Convert.ToInt16(splittime[1]);
                    else
                        timeinmin = (((Convert.ToInt16(splittime[0]) % 12) + 12) * 60) + Convert.ToInt16(splittime[1]);
                }
            }
            string repdays = "1";
            if (Request.QueryString["repdays"] != null) repdays = Request.QueryString["repdays"].ToString();
            // A blank or "0" repeat count becomes "1" before it is passed as @repeatday.
            if (repdays.Trim() == "" || repdays.Trim() == "0") repdays = "1";

            // Maps the formtype code to a form name. When the year is after 2018, code "5" becomes
            // CMP-08 and code "9" becomes GSTR-4X; otherwise they are GSTR-4 and GSTR-9A. Codes
            // not listed, such as "13", leave formno "". A formtype of "0" skips the mapping and
            // stores "".
            if (qform.Trim() != "0")
            {
                formno = "";
                if (qform == "1") formno = "GSTR-1";
                if (qform == "2") formno = "GSTR-2";
                if (qform == "3") formno = "GSTR-3";
                if (qform == "4") formno = "GSTR-3B";
                if (qform == "5")
                {
                    if (fnyear > 2018)
                        formno = "CMP-08";
                    else
                        formno = "GSTR-4";
                }
                if (qform == "6")
                    formno = "GSTR-7";
                if (qform == "7")
                    formno = "GSTR-8";
                if (qform == "8")
                    formno = "GSTR-9";
                if (qform == "9")
                {
                    if (fnyear > 2018)
                    {
                        formno = "GSTR-4X";
                    }
                    else
                    {
                        formno = "GSTR-9A";
                    }
                }
                if (qform == "10")
                    formno = "GSTR-9C";
                if (qform == "11")
                    formno = "GSTR-10";
                if (qform == "12")
                    formno = "IFF";
            }

            string qprd = "";
            if (Request.QueryString["periodid"] != null) qprd = Request.QueryString["periodid"].ToString();
            // Zero-padded month codes and unpadded codes map differently. "01" to "03" give 17 to
            // 19, and "04" to "12" give 8 to 16. Only "1" to "4" are accepted unpadded, giving 1
            // to 4. So "04" yields 8 but "4" yields 4, and any other text, such as "5" or "13",
            // leaves 0.
            int qfperiod = 0;
            if (qprd == "01")
                qfperiod = 17;
            if (qprd == "02")
                qfperiod = 18;
            if (qprd == "03")
                qfperiod = 19;
            if (qprd == "04")
                qfperiod = 8;
            if (qprd == "05")
                qfperiod = 9;
            if (qprd == "06")
                qfperiod = 10;
            if (qprd == "07")
                qfperiod = 11;
            if (qprd == "08")
                qfperiod = 12;
            if (qprd == "09")
                qfperiod = 13;
            if (qprd == "10")
                qfperiod = 14;
            if (qprd == "11")
                qfperiod = 15;
            if (qprd == "12")
                qfperiod = 16;

            if (qprd == "1")
                qfperiod = 1;
            if (qprd == "2")
                qfperiod = 2;
            if (qprd == "3")
                qfperiod = 3;
            if (qprd == "4")
                qfperiod = 4;

            // mflag defaults to 2 when absent. A non-numeric value makes Convert.ToInt16 throw.
            int mflag = 2;
            if (Request.QueryString["mflag"] != null) mflag = Convert.ToInt16(Request.QueryString["mflag"].ToString());

            // Replaces every "*~*" marker in the body with an HTML "<BR>" tag before the body is
            // stored.
            if (messageBody.Trim() != "") messageBody = messageBody.Replace("*~*", "<BR>");

            // The Database object only builds the stored-procedure command. The insert itself runs
            // through dataConnSQLGST.ExecuteNonQuery, with the same software id and 0 as the year
            // argument.
            Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DbCommand cmd = db.GetStoredProcCommand("usp_Mst_getSchedulemailgst");
            db.AddInParameter(cmd, "@qrytype", DbType.String, "insert");

            db.AddInParameter(cmd, "@mailsubject", DbType.String, subject);
            db.AddInParameter(cmd, "@MessageBody", DbType.String, messageBody);
            db.AddInParameter(cmd, "@formno", DbType.String, formno);
            db.AddInParameter(cmd, "@FinYear", DbType.Int16, fnyear);
            db.AddInParameter(cmd, "@repeatday", DbType.Int16, repdays);
            db.AddInParameter(cmd, "@sendtime", DbType.Int16, timeinmin);


            db.AddInParameter(cmd, "@ApplicableForm", DbType.Int16, qform);
            db.AddInParameter(cmd, "@mflag", DbType.Int16, mflag);
            db.AddInParameter(cmd, "@period", DbType.Int16, qfperiod);

            dataConnSQLGST DbcsLc = new dataConnSQLGST();
            DbcsLc.ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, cmd);

            // Leaves Page_Load without writing a reply, so no other flag in this request is
            // processed.
            return;

        }

        string savenewtemplate = "0";
        if (Request.QueryString["savenewtemplate"] != null) savenewtemplate = Request.QueryString["savenewtemplate"].ToString().Trim();
        // savenewtemplate "1" inserts a template through usp_Mst_getEmailTemplatedata. The name
        // comes from flnm, the description from the mail subject, and @EventId and @softid are
        // fixed at 1 and 16. The body gets the same "*~*" to "<BR>" replacement as the schedule
        // branch.
        if (savenewtemplate == "1")
        {
            string flnm = "";
            if (Request.QueryString["flnm"] != null) flnm = Request.QueryString["flnm"].ToString();

            if (messageBody.Trim() != "") messageBody = messageBody.Replace("*~*", "<BR>");

            Microsoft.Practices.EnterpriseLibrary.Data.Database db = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DbCommand cmd = db.GetStoredProcCommand("usp_Mst_getEmailTemplatedata");
            db.AddInParameter(cmd, "@qrytype", DbType.String, "insert");

            db.AddInParameter(cmd, "@TemplateName", DbType.String, flnm);
            db.AddInParameter(cmd, "@TemplateDesc", DbType.String, subject);
            db.AddInParameter(cmd, "@EventId", DbType.String, 1);
            db.AddInParameter(cmd, "@MessageBody", DbType.String, messageBody);
            db.AddInParameter(cmd, "@softid", DbType.Int16, 16);

            dataConnSQLGST DbcsLc = new dataConnSQLGST();
            DbcsLc.ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, cmd);
            return;
        }

        string smsreminder = "";
        if (Request.QueryString["smsreminder"] != null) smsreminder = Request.QueryString["smsreminder"].ToString();
        // smsreminder "1" replies only with the text get_smsReminder returns. Response.End stops
        // the request, so nothing after this branch runs.
        if (smsreminder == "1")
        {
            s = get_smsReminder();
            Response.Clear();
            Response.Write(s);
            Response.End();
            return;
        }

        string chkmail = "";
        if (Request.QueryString["chkmail"] != null) chkmail = Request.QueryString["chkmail"].ToString();
        // chkmail "1" replies with the text from replaceMaildata. The SMS branch below uses the
        // same method to build its message.
        if (chkmail == "1")
        {
            s = replaceMaildata();
            Response.Clear();
            Response.Write(s);
            Response.End();
            return;
        }

        // chkmail "2" replies with the text from replaceMaildataHTM instead.
        if (chkmail == "2")
        {
            s = replaceMaildataHTM();
            Response.Clear();
            Response.Write(s);
            Response.End();
            return;
        }

        // saveMailTemplate "1" writes the body to mailTemp.txt and the subject to mailsubject.txt
        // in an Attfile folder. Because the path passed to Server.MapPath has no "~", it resolves
        // relative to this page's folder. Each file is deleted first, so AppendAllText leaves only
        // the new text. The reply is an empty string.
        if (saveMailTemplate == "1")
        {
            s = "";
            string partpath = Server.MapPath(@"Attfile\");
            if (!Directory.Exists(partpath)) Directory.CreateDirectory(partpath);

            string filnm = "mailTemp.txt";
            string filname = Server.MapPath(@"Attfile\" + filnm);
            if (File.Exists(filname)) File.Delete(filname);
            // Converts bare "\n" line breaks to "\r\n" so the saved text file uses Windows line
            // endings.
            messageBody = messageBody.Replace("\n", "\r\n");
            File.AppendAllText(filname, messageBody);

            filnm = "mailsubject.txt";
            filname = Server.MapPath(@"Attfile\" + filnm);
            if (File.Exists(filname)) File.Delete(filname);
            File.AppendAllText(filname, subject);

            Response.Clear();
            Response.Write(s);
            Response.End();
            return;
        }

        // The Action code can arrive from the form, the query string or a cookie, because formData
        // copies Request.Params. Convert.ToInt16 throws on a non-numeric value. Codes with no
        // matching branch fall straight through to the SMS and mail checks below.
        if (formData["Action"] != null)
        {
            int actionvalue = Convert.ToInt16(formData["Action"]);
            if (actionvalue == 1)
            {
                try
                {
                    // gstflag must be present. If it is missing, ToString throws, and the catch
                    // below turns that into a failed reply.
                    DataTable dtblClients = Print_ClientWisereport(formData["gstflag"].ToString()).Tables[0];
                    dtblClients.TableName = "clientdata";

                    DataSet objData = new DataSet();
                    // The table is copied because DataTableCollection.Add throws if a table
                    // already belongs to another DataSet. Json.NET writes a DataSet as an object
                    // keyed by table name, so the final reply looks like
                    // {"status":"success","data":{"clientdata":[...]}}. Actions 7, 9, 15, 17, 35
                    // and 355 build their replies the same way.
                    objData.Tables.Add(dtblClients.Copy());
                    JsonSerializerSettings serializeSettings = new JsonSerializerSettings();
                    serializeSettings.Formatting = Formatting.None;
                    serializeSettings.NullValueHandling = NullValueHandling.Include;

                    responseJSON = JsonConvert.SerializeObject(objData, serializeSettings);
                    responseJSON = "{ \"status\":\"success\", \"data\": " + responseJSON + " }";
                }
                catch (Exception ex)
                {
                    // Any exception produces status "failed", with the exception message as the
                    // data string.
                    responseJSON = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
                }
                writeToEnd(responseJSON);
                return;
            }
            else if (actionvalue == 2)
            {
                // This branch and the other report branches with no return here continue after the
                // Action block into the startsms, startmail and final usp_gst_setmail checks,
                // unless the called method ends the response.
                get_Returnfiled(false);
            }
            else if (actionvalue == 3)
            {
                get_ReturnPending(false);
            }
            else if (actionvalue == 4)
            {
                string mailflag = "0";
                if (Request.QueryString["mailflag"] != null) mailflag = Request.QueryString["mailflag"].ToString();
                // The mailflag query value picks the branch: "0" or absent prints the filed-status
                // report, and any other value runs Mail_ReturnFiledCurrentDate.
                if (mailflag == "0")
                {
                    print_ReturnFiledStatus();
                }
                else
                {
                    Mail_ReturnFiledCurrentDate();
                }
            }
            else if (actionvalue == 5)
            {
                string qform = "0";
                if (Request.QueryString["formtype"] != null) qform = Request.QueryString["formtype"].ToString();

                string qperiod = "0";
                if (Request.QueryString["periodid"] != null) qperiod = Request.QueryString["periodid"].ToString();

                // If either formtype or periodid is "0" or absent, the ALL variant is called with
                // the raw values. Only when both are set is the no-argument method called.
                if (qform == "0" || qperiod == "0")
                {
                    print_ReturnPendingStatusALL(qform, qperiod);
                }
                else
                {
                    print_ReturnPendingStatus();
                }
            }
            else if (actionvalue == 6)
            {
                string qform = "0";
                if (Request.QueryString["formtype"] != null) qform = Request.QueryString["formtype"].ToString();

                string qperiod = "0";
                if (Request.QueryString["periodid"] != null) qperiod = Request.QueryString["periodid"].ToString();
                // Uses the same rule as action 5: a missing form or period selects
                // print_ReturnStatusAll with the raw values; otherwise print_ReturnStatus is
                // called.
                if (qform == "0" || qperiod == "0")
                {
                    print_ReturnStatusAll(qform, qperiod);
                }
                else
                {
                    print_ReturnStatus();
                }

            }
            else if (actionvalue == 7)
            {
                // Action 7 returns the group list as JSON under the table name "clientdata".
                DataTable dtblClients = getGroupList();
                dtblClients.TableName = "clientdata";

                DataSet objData = new DataSet();
                objData.Tables.Add(dtblClients.Copy());

                JsonSerializerSettings serializeSettings = new JsonSerializerSettings();
                serializeSettings.Formatting = Formatting.None;
                serializeSettings.NullValueHandling = NullValueHandling.Include;

                responseJSON = JsonConvert.SerializeObject(objData, serializeSettings);
                responseJSON = "{ \"status\":\"success\", \"data\": " + responseJSON + " }";
                
                writeToEnd(responseJSON);
                return;
            }
            else if (actionvalue == 8)
            {
                print_ListofclientTurnover();
            }
            else if (actionvalue == 9)
            {
                // Action 9 returns two template tables in one reply: GetTemplate(1) as "tbl1" and
                // GetTemplate(0) as "tbl2".
                DataTable dtblClients = GetTemplate(1);
                dtblClients.TableName = "tbl1";

                DataSet objData = new DataSet();
                objData.Tables.Add(dtblClients.Copy());

                DataTable dtblClients2 = GetTemplate(0);
                dtblClients2.TableName = "tbl2";
                objData.Tables.Add(dtblClients2.Copy());

                JsonSerializerSettings serializeSettings = new JsonSerializerSettings();
                serializeSettings.Formatting = Formatting.None;
                serializeSettings.NullValueHandling = NullValueHandling.Include;

                responseJSON = JsonConvert.SerializeObject(objData, serializeSettings);
                responseJSON = "{ \"status\":\"success\", \"data\": " + responseJSON + " }";

                writeToEnd(responseJSON);
                return;
            }
            else if (actionvalue == 10)
                print_smsreport();
            else if (actionvalue == 11)
                print_GSTR3B_Offset_Liability();
            else if (actionvalue == 12)
            {
                // Action 12 reports whether Report_Gst.flx exists in the application root, as "1"
                // or "0". The text is written without Response.Clear or Response.End, and return
                // only leaves Page_Load.
                string strPath = HttpContext.Current.Server.MapPath("~/");
                string filePath = System.IO.Path.Combine(strPath, "Report_Gst.flx");
                if (File.Exists(filePath))
                {
                    Response.Write("1");
                }
                else
                {
                    Response.Write("0");
                }
                return;
            }
            else if (actionvalue == 13)
            {
                print_ReturnFiledStatusAll();
            }
            else if (actionvalue == 14)
            {
                string soptsel = "";
                if (Request.QueryString["soptsel"] != null) soptsel = Request.QueryString["soptsel"].ToString();
                // Action 14 acts only when soptsel is "INV", after trimming and ignoring case. Any
                // other value does nothing here.
                if(soptsel.Trim().ToUpper() == "INV")
                {
                    print_InvoiceData();
                }
            }
            else if (actionvalue == 15)
            {
                // Action 15 returns the party list for invoices as JSON under "clientdata".
                DataTable dtblClients = getPartyListForInvoice();
                dtblClients.TableName = "clientdata";
                DataSet objData = new DataSet();
                objData.Tables.Add(dtblClients.Copy());

                JsonSerializerSettings serializeSettings = new JsonSerializerSettings();
                serializeSettings.Formatting = Formatting.None;
                serializeSettings.NullValueHandling = NullValueHandling.Include;

                responseJSON = JsonConvert.SerializeObject(objData, serializeSettings);
                responseJSON = "{ \"status\":\"success\", \"data\": " + responseJSON + " }";

                writeToEnd(responseJSON);
                return;
            }
            else if (actionvalue == 16)
            {
                // Action 16 runs makepushfileforinvoice, then reports setpushpath.pushfpath as
                // "pushdata". The value is placed in the JSON text as it stands.
                makepushfileforinvoice();
                responseJSON = "{ \"status\":\"success\", \"pushdata\":\"" + setpushpath.pushfpath + "\" }";
                writeToEnd(responseJSON);
                return;
            }
            else if (actionvalue == 17)
            {
                // Action 17 returns the state list as JSON under "stateList".
                DataTable dtblClients = GetStateList();
                dtblClients.TableName = "stateList";

                DataSet objData = new DataSet();
                objData.Tables.Add(dtblClients.Copy());

                JsonSerializerSettings serializeSettings = new JsonSerializerSettings();
                serializeSettings.Formatting = Formatting.None;
                serializeSettings.NullValueHandling = NullValueHandling.Include;

                responseJSON = JsonConvert.SerializeObject(objData, serializeSettings);
                responseJSON = "{ \"status\":\"success\", \"data\": " + responseJSON + " }";

                writeToEnd(responseJSON);
                return;
            }
            else if (actionvalue == 18)
            {
                // Action 18 returns the current month's range as "01-<month>-<year>~<last
                // day>-<month>-<year>". The month name comes from Return_MonName, and the last day
                // comes from DateTime.DaysInMonth: 29 in February 2024, 30 in April.
                DateTime jj = DateTime.Today;
                int m = jj.Month;
                s = "01-" + new GstReporting.clspcommon().Return_MonName(m) + "-" + DateTime.Today.Year.ToString();
                string xx = s;
                string[] period = new string[7]
                    { xx, "~",DateTime.DaysInMonth(DateTime.Today.Year, m).ToString(),
                      "-", new GstReporting.clspcommon().Return_MonName(m) ,
                      "-",DateTime.Today.Year.ToString() };
                s = string.Concat(period);

                Response.Clear();
                Response.Write(s);
                Response.End();
                return;
            }

            else if (actionvalue == 19)
            {
                // Action 19 picks the database from the year in formData. The transaction only
                // wraps the single select. The finally block disposes it and closes the connection
                // even when Fill throws.
                int year = int.Parse(formData["year"]);
                string constr = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
                SqlConnection conn = new SqlConnection(constr);
                conn.Open();
                SqlTransaction sqltran = conn.BeginTransaction();
                string sqlU = "select isnull(isoptqtr,0) isoptqtr,regopt from tbl_gst_ginfo where codeno = @codeno";
                SqlCommand cmdd = new SqlCommand(sqlU, conn, sqltran);
                cmdd.Parameters.AddWithValue("@codeno", code);
                SqlDataAdapter daa = new SqlDataAdapter(cmdd);
                DataTable dt1 = new DataTable("invoices");
                try
                {
                    daa.Fill(dt1);
                }
                finally
                {
                    sqltran.Dispose();
                    conn.Close();
                }

                // The reply has the form "<quarterly option>~<type flag>". It is "0~0" when no row
                // matches the session code, and isnull in the query turns a NULL option into 0.
                s = "0~0";
                if (dt1.Rows.Count > 0)
                {
                    s = dt1.Rows[0]["isoptqtr"].ToString();

                    // regopt is compared without regard to case. Composition_Scheme gives "1~1"
                    // whatever isoptqtr holds, TDS gives "0~7", TCS gives "0~8", and any other
                    // value appends "~0" to isoptqtr, for example "1~0".
                    if (dt1.Rows[0]["regopt"].ToString().ToLower() == "Composition_Scheme".ToLower())
                        s = "1~1";
                    else if (dt1.Rows[0]["regopt"].ToString().ToLower() == "TDS".ToLower())
                        s = "0~7";
                    else if (dt1.Rows[0]["regopt"].ToString().ToLower() == "TCS".ToLower())
                        s = "0~8";
                    else
                        s += "~0"; 
                }
                Response.Clear();
                Response.Write(s);
                Response.End();
            }
            else if (actionvalue == 20)
            {
                string gstinType = "B2B";
                // Action 20 fetches six mismatch datasets, one per section name, in this order.
                // They are passed positionally to the report method, so the order of the arguments
                // below must match.
                DataSet ds_Mismatch1 = GSTR1Mismatch(gstinType);
                gstinType = "B2BA";
                DataSet ds_Mismatch1A = GSTR1Mismatch(gstinType);
                gstinType = "CDN";
                DataSet ds_Mismatch1CDN = GSTR1Mismatch(gstinType);
                gstinType = "CDNA";
                DataSet ds_Mismatch1CDNA = GSTR1Mismatch(gstinType);
                gstinType = "TDS";
                DataSet ds_Mismatch1TDS = GSTR1Mismatch(gstinType);

                gstinType = "IMPG";
                DataSet ds_Mismatch2IMPG = GSTR1Mismatch(gstinType);

                GstReporting.GstPrintReport gstr4obj = new GstReporting.GstPrintReport();

                EvraNia.Coffice objOffice = new EvraNia.Coffice();
                // GetClientDetailDro is looked up by the session code. The subtitle reads "Name
                // (GSTIN)", with the name trimmed.
                DataRow dr =
                    objOffice.GetClientDetailDro("Name", code, 0);

                string clientName = dr["Name"].ToString();
                string subtitle = clientName.Trim() + " (" + dr["GSTIN"].ToString() + ")";
                string fnyearcap = "";
                if (Request.QueryString["fnyearcap"] != null) fnyearcap = Request.QueryString["fnyearcap"].ToString();

                string qualifiedFormNo = "";
                if (Request.QueryString["formno"] != null) qualifiedFormNo = Request.QueryString["formno"].ToString();
                // formno "4" and "4a" both call print_GSTR4 with identical arguments. Every other
                // value, including an absent formno, calls print_GSTR2A.
                if (qualifiedFormNo == "4")
                {
                    s = gstr4obj.print_GSTR4
                   (Server.MapPath(".\\WordReport") + "\\clt.rtf",
                   clientName, ds_Mismatch1, ds_Mismatch1A, ds_Mismatch1CDN, ds_Mismatch1CDNA, ds_Mismatch1TDS, subtitle, fnyearcap, ds_Mismatch2IMPG);
                }
                else if (qualifiedFormNo == "4a")
                {
                    s = gstr4obj.print_GSTR4
                   (Server.MapPath(".\\WordReport") + "\\clt.rtf",
                   clientName, ds_Mismatch1, ds_Mismatch1A, ds_Mismatch1CDN, ds_Mismatch1CDNA, ds_Mismatch1TDS, subtitle, fnyearcap, ds_Mismatch2IMPG);
                }
                else
                {
                    s = gstr4obj.print_GSTR2A
                   (Server.MapPath(".\\WordReport") + "\\clt.rtf",
                   clientName, ds_Mismatch1, ds_Mismatch1A, ds_Mismatch1CDN, ds_Mismatch1CDNA, ds_Mismatch1TDS, subtitle, fnyearcap, ds_Mismatch2IMPG);
                }

                string pdf = "";
                if (Request.QueryString["pdfflag"] != null) pdf = Request.QueryString["pdfflag"].ToString();

                // With no pdfflag or "0", the RTF text is returned directly and kept in session as
                // sRtfVal, with sFilename set to clt.rtf.
                if (pdf == "" || pdf == "0")
                {
                    Session["sFilename"] = "clt.rtf";
                    Session["sRtfVal"] = s;
                    Response.Clear();
                    Response.Write(s);
                    Response.End();
                }
                else
                {
                    // Otherwise the RTF is converted to PDF bytes. The session keeps the bytes in
                    // place of the RTF text, and the reply is base64 so binary data can travel in
                    // a text response.
                    var byteArray = co_rtfpdf.co_rtf2pdf.Convert(s);
                    Session["sRtfVal"] = byteArray;
                    Response.Clear();
                    Response.Write(Convert.ToBase64String(byteArray));
                    Response.End();
                }
            }
            else if (actionvalue == 21)
                print_Partiesnoteligiblefor_InputCredit();
            else if (actionvalue == 22)
            {
                print_GSTR9();
            }
            else if (actionvalue == 23)
            {
                string frmtype = "";
                if (Request.QueryString["FormType"] != null) frmtype = Request.QueryString["FormType"].ToString().Trim();

                // Action 23: FormType "9" prints the GSTR-9 annex and "4x" (any case) prints the
                // 4X annex. Every other value, including blank, prints the 9A annex.
                if (frmtype == "9")
                    print_GSTR9Annex();
                else if (frmtype.ToLower() == "4x".ToLower())
                    print_GSTR4XAnnex();
                else
                    print_GSTR9AAnnex();
            }
            else if (actionvalue == 24) //9a
            {
                print_GSTR9A();
            }
            else if (actionvalue == 25) // Audit CheckList Print
            {
                print_AuditCheckListBlank();
            }
            else if (actionvalue == 26)
            {
                s = "0";
                // Action 26 replies "1" only when the session UserLavel value is exactly "1"; a
                // missing value or any other value gives "0".
                if (Session["UserLavel"] != null && Session["UserLavel"].ToString()=="1")
                    s="1";
                Response.Write(s);
                Response.End();
                
            }
            else if (actionvalue == 27) // get GSTIN and Password for BTOC
            {
                get_ListofclientGstidAndPassword();
            }
            else if (actionvalue == 28) // Print GSTIN and Password for BTOC
            {
                print_ListofclientGstidAndPassword();
            }
            else if (actionvalue == 29) //9C client list
                print_Listofclient9c();
            else if (actionvalue == 30) // list of client turnover and comp dealer
                print_turnovercompositiondealer();
            else if (actionvalue == 31) // Mail REG-22 and REG-23
            {
                // Action 31 returns after MailRegCert, so no later check runs for this request.
                MailRegCert();
                return;
            }
            else if (actionvalue == 32)
            {
                // Action 32 works like action 16 but builds the push file for sales and purchases.
                makepushfileforsalepurchase();
                responseJSON = "{ \"status\":\"success\", \"pushdata\":\"" + setpushpath.pushfpath + "\" }";
                writeToEnd(responseJSON);
                return;
            }
            else if (actionvalue == 322)
            {
                responseJSON = "";
                // Actions 322 and 333 read the file whose path is stored in session gtallyxml.
                // They pass its text to CloseRTF under an outward or purchase file name, then
                // reply with an empty string. If the session value is missing or blank, only the
                // empty reply is sent.
                if (Session["gtallyxml"] != null && Session["gtallyxml"].ToString() != "")
                {
                    string strContents = File.ReadAllText(Session["gtallyxml"].ToString());

                    string supply_type = formData["supply_type"];
                    // supply_type must be present, because ToUpper on a null value throws. "OUT"
                    // in any case selects the sales name; every other value selects the purchase
                    // name.
                    if (supply_type.ToUpper() == "OUT")
                        CloseRTF("daybook_TaxableSupplies.xml", strContents);
                    else
                        CloseRTF("daybook_TaxableSupplies_purchase.xml", strContents);
                }
                writeToEnd(responseJSON);
                return;
            }
            else if (actionvalue == 33)
            {
                makepushfileforsalepurchaseDRCR();
                responseJSON = "{ \"status\":\"success\", \"pushdata\":\"" + setpushpath.pushfpath + "\" }";
                writeToEnd(responseJSON);
                return;
            }
            else if (actionvalue == 333)
            {
                responseJSON = "";
                if (Session["gtallyxml"] != null && Session["gtallyxml"].ToString() != "")
                {
                    string strContents = File.ReadAllText(Session["gtallyxml"].ToString());

                    string supply_type = formData["supply_type"];
                    if (supply_type.ToUpper() == "OUT")
                        CloseRTF("daybook_Dcnote.xml", strContents);
                    else
                        CloseRTF("daybook_DCNote_purchase.xml", strContents);
                }
                writeToEnd(responseJSON);
                return;
            }
            else if (actionvalue == 34)
            {
                // Action 34 returns right after Reconciliation_SummaryPartyWise.
                Reconciliation_SummaryPartyWise();
                return;
            }
            else if (actionvalue == 35)
            {
                DataTable dtblClients = getPartyListFor2A();
                dtblClients.TableName = "clientdata";

                DataSet objData = new DataSet();
                objData.Tables.Add(dtblClients.Copy());

                JsonSerializerSettings serializeSettings = new JsonSerializerSettings();
                serializeSettings.Formatting = Formatting.None;
                serializeSettings.NullValueHandling = NullValueHandling.Include;

                responseJSON = JsonConvert.SerializeObject(objData, serializeSettings);
                responseJSON = "{ \"status\":\"success\", \"data\": " + responseJSON + " }";

                writeToEnd(responseJSON);
                return;
            }
            else if (actionvalue == 355)
            {
                // Action 355 is action 35 with the "GetData_BulkMail2b" argument passed to
                // getPartyListFor2A.
                DataTable dtblClients = getPartyListFor2A("GetData_BulkMail2b");
                dtblClients.TableName = "clientdata";

                DataSet objData = new DataSet();
                objData.Tables.Add(dtblClients.Copy());

                JsonSerializerSettings serializeSettings = new JsonSerializerSettings();
                serializeSettings.Formatting = Formatting.None;
                serializeSettings.NullValueHandling = NullValueHandling.Include;

                responseJSON = JsonConvert.SerializeObject(objData, serializeSettings);
                responseJSON = "{ \"status\":\"success\", \"data\": " + responseJSON + " }";

                writeToEnd(responseJSON);
                return;
            }
            else if (actionvalue == 36)
            {
                // Action 36 writes WFileName's text without clearing or ending the response.
                s = WFileName();
                Response.Write(s);
                return;
            }
            else if (actionvalue == 37)
                set_datainsessionQRMP();
            else if (actionvalue == 38)
                print_QRMP_selfAssesment();

            else if (actionvalue == 39)
            {
                // Actions 39 and 40 send whatever text getScheduleMail or DeleteScheduleMail
                // returns as the reply.
                responseJSON = getScheduleMail();
                writeToEnd(responseJSON);
                return;
            }
            else if (actionvalue == 40)
            {
                responseJSON = DeleteScheduleMail();
                writeToEnd(responseJSON);
                return;
            }
            else if (actionvalue == 41)
            {
                string res = "";
                // Action 41 stores chknotset as InvoiceTemplateFlag for the session client and
                // replies "1". Convert.ToInt16 keeps the flag numeric. Single quotes in the code
                // number are doubled inside the SQL literal. Session GstCodeNo must be set, or
                // ToString throws.
                int flag = Convert.ToInt16(formData["chknotset"]);
                string codeno = Session["GstCodeNo"].ToString();
                res = "update tbl_gst_pinfo set  InvoiceTemplateFlag = " + flag + " where codeno = '" + codeno.Replace("'", "''") + "' ";

                GSTREFiling.ClsComnFunAll obj_cls = new GSTREFiling.ClsComnFunAll();
                obj_cls.ExecNonQryText_Comm(res, 99, 0);
                responseJSON = "1";
                writeToEnd(responseJSON);
                return;

            }
            else if (actionvalue == 42)
            {
                string sql = "";
                string codeno = Session["GstCodeNo"].ToString();
                // Action 42 reads the stored flag, with NULL read as 0, for the session client. It
                // replies "0" when no row exists.
                sql = "select isnull(InvoiceTemplateFlag,0) InvoiceTemplateFlag from tbl_gst_pinfo where codeno = '" + codeno.Replace("'", "''") + "' ";

                GSTREFiling.ClsComnFunAll obj_cls = new GSTREFiling.ClsComnFunAll();
                DataTable dt = obj_cls.FillDatasetText_Comm(sql, 99, 0).Tables[0];

                responseJSON = "0";

                if (dt.Rows.Count > 0)
                    responseJSON = dt.Rows[0][0].ToString();

                writeToEnd(responseJSON);
                return;
            }

            else if (actionvalue == 43) //rfd 11
                print_ReturnStatusRFD11();
            else if (actionvalue == 44) // Save Company Logo
                SaveCompanyLogo();
            else if (actionvalue == 45) // Get Company Logo
                GetCompanyLogo();
            else if (actionvalue == 46) // Delete Company Logo
                DeleteCompanyLogo();
            else if (actionvalue == 47)
            {
                // Action 47 fills one dataset per GSTR-1 section, but only for sections listed in
                // the third table of get_gst_GSTR1GSTN. Every absent section stays null and is
                // passed to print_GSTR1A as null.
                DataSet ds_IfITC1CDNUR = null;
                DataSet ds_IfITC1CDNURA = null;
                DataSet ds_IfITC1B2B = null;
                DataSet ds_IfITC1B2BA = null;
                DataSet ds_IfITC1B2CL = null;
                DataSet ds_IfITC1B2CLA = null;
                DataSet ds_IfITC1B2CS = null;
                DataSet ds_IfITC1B2CSA = null;
                DataSet ds_IfITC1CDN = null;
                DataSet ds_IfITC1CDNA = null;
                DataSet ds_IfITC1Exp = null;
                DataSet ds_IfITC1ExpA = null;
                DataSet ds_IfITC1Hsn = null;
                DataSet ds_IfITC1AT = null;
                DataSet ds_IfITC1ATA = null;
                DataSet ds_IfITC1TXPD = null;
                DataSet ds_IfITC1TXPA = null;

                DataSet ds_IfITC1NIL = null;
                DataSet ds_IfITC1DOC_ISSUE = null;

                DataSet ds1 = get_gst_GSTR1GSTN();
                // Tables[2] must exist in the returned dataset, or the index throws.
                DataTable dtbl1 = ds1.Tables[2];

                // Builds a tilde-delimited, upper-cased list of the first column. Rows "b2b" and
                // "CDN" give "~B2B~CDN~". The delimiters on both sides make each Contains test
                // match whole names only, so a lone "B2BA" row does not also trigger the B2B
                // section.
                string cpysec = "";
                foreach (DataRow row in dtbl1.Rows)
                    cpysec = cpysec + "~" + row[0].ToString();
                cpysec = cpysec + "~";
                cpysec = cpysec.ToUpper();


                string gopttype = "B2B";
                if (cpysec.Contains("~B2B~"))
                    ds_IfITC1B2B = GSTR1Mismatch_2(gopttype);

                if (cpysec.Contains("~B2BA~"))
                {
                    gopttype = "B2BA";
                    ds_IfITC1B2BA = GSTR1Mismatch_2(gopttype);
                }

                if (cpysec.Contains("~CDN~"))
                {
                    gopttype = "CDN";
                    ds_IfITC1CDN = GSTR1Mismatch_2(gopttype);
                }


                if (cpysec.Contains("~CDNA~"))
                {
                    gopttype = "CDNA";
                    ds_IfITC1CDNA = GSTR1Mismatch_2(gopttype);
                }


                if (cpysec.Contains("~B2CL~"))
                {
                    gopttype = "B2CL";
                    ds_IfITC1B2CL = GSTR1Mismatch_2(gopttype);

                }


                if (cpysec.Contains("~B2CLA~"))
                {
                    gopttype = "B2CLA";
                    ds_IfITC1B2CLA = GSTR1Mismatch_2(gopttype);
                }


                if (cpysec.Contains("~B2CS~"))
                {
                    gopttype = "B2CS";

                    ds_IfITC1B2CS = GSTR1Mismatch_2(gopttype);

                }


                if (cpysec.Contains("~B2CSA~"))
                {
                    gopttype = "B2CSA";

                    ds_IfITC1B2CSA = GSTR1Mismatch_2(gopttype);
                }


                if (cpysec.Contains("~CDNUR~"))
                {
                    gopttype = "CDNUR";

                    ds_IfITC1CDNUR = GSTR1Mismatch_2(gopttype);
                }


                if (cpysec.Contains("~CDNURA~"))
                {
                    gopttype = "CDNURA";

                    ds_IfITC1CDNURA = GSTR1Mismatch_2(gopttype);
                }


                // The export sections pass the lowercase names "exp" and "expa", while every other
                // section passes its upper-case name.
                if (cpysec.Contains("~EXP~"))
                {
                    gopttype = "exp";

                    ds_IfITC1Exp = GSTR1Mismatch_2(gopttype);
                }


                if (cpysec.Contains("~EXPA~"))
                {
                    gopttype = "expa";

                    ds_IfITC1ExpA = GSTR1Mismatch_2(gopttype);
                }


                if (cpysec.Contains("~TXPD~"))
                {
                    gopttype = "TXPD";


                    ds_IfITC1TXPD = GSTR1Mismatch_2(gopttype);
                }


                // The TXPDA section's result is kept in ds_IfITC1TXPA, which is the variable
                // handed to print_GSTR1A.
                if (cpysec.Contains("~TXPDA~"))
                {
                    gopttype = "TXPDA";


                    ds_IfITC1TXPA = GSTR1Mismatch_2(gopttype);
                }


                if (cpysec.Contains("~AT~"))
                {
                    gopttype = "AT";
                    ds_IfITC1AT = GSTR1Mismatch_2(gopttype);
                }


                if (cpysec.Contains("~ATA~"))
                {
                    gopttype = "ATA";
                    ds_IfITC1ATA = GSTR1Mismatch_2(gopttype);
                }


                if (cpysec.Contains("~NIL~"))
                {
                    gopttype = "NIL";
                    ds_IfITC1NIL = GSTR1Mismatch_2(gopttype);
                }


                if (cpysec.Contains("~HSN~"))
                {
                    gopttype = "HSN";

                    ds_IfITC1Hsn = GSTR1Mismatch_2(gopttype);
                }


                if (cpysec.Contains("~DOC_ISSUE~"))
                {
                    gopttype = "DOC_ISSUE";
                    ds_IfITC1DOC_ISSUE = GSTR1Mismatch_2(gopttype);
                }

                GstReporting.GstPrintReport gstr4obj = new GstReporting.GstPrintReport();

                EvraNia.Coffice objOffice = new EvraNia.Coffice();
                DataRow dr =
                    objOffice.GetClientDetailDro("Name", code, 0);

                string clientName = dr["Name"].ToString();
                string subtitle = clientName.Trim() + " (" + dr["GSTIN"].ToString() + ")";
                string fnyearcap = "";
                if (Request.QueryString["fnyearcap"] != null) fnyearcap = Request.QueryString["fnyearcap"].ToString();

                // The section string cpysec is passed as well, alongside the nullable datasets, in
                // the fixed parameter order print_GSTR1A takes.
                s = gstr4obj.print_GSTR1A
                   (Server.MapPath(".\\WordReport") + "\\clt.rtf",
                   clientName, ds_IfITC1B2B, ds_IfITC1B2BA, ds_IfITC1CDN, ds_IfITC1CDNA, ds_IfITC1AT, ds_IfITC1ATA, ds_IfITC1TXPD, ds_IfITC1B2CS, ds_IfITC1B2CSA, ds_IfITC1NIL, ds_IfITC1DOC_ISSUE, ds_IfITC1Exp, ds_IfITC1Hsn, ds_IfITC1B2CL, ds_IfITC1B2CLA, ds_IfITC1CDNUR, ds_IfITC1CDNURA, ds_IfITC1TXPA, ds_IfITC1ExpA, subtitle, fnyearcap, cpysec);

                string pdf = "";
                if (Request.QueryString["pdfflag"] != null) pdf = Request.QueryString["pdfflag"].ToString();
                if (pdf == "" || pdf == "0")
                {
                    Session["sFilename"] = "clt.rtf";
                    Session["sRtfVal"] = s;
                    Response.Clear();
                    Response.Write(s);
                    Response.End();
                }
                else
                {
                    var byteArray = co_rtfpdf.co_rtf2pdf.Convert(s);
                    Session["sRtfVal"] = byteArray;
                    Response.Clear();
                    Response.Write(Convert.ToBase64String(byteArray));
                    Response.End();
                }
            }
            else if (actionvalue == 48)
            {
                // Action 48 replies "1" when the firm name is longer than 60 characters, otherwise
                // "0".
                string curFirmname = getfirmname();
                string flag = "0";
                if (curFirmname.Length > 60) flag = "1";
                Response.Clear();
                Response.Write(flag);
                Response.End();
                return;
            }
            else if (actionvalue == 49)
            {
                print_ListofclientGstAAdharVerified();
            }
            else if (actionvalue == 50)
            {
                // Action 50 builds two captions from the year. For 2023, fYear is "2023-24" (2023
                // - 2000 + 1 = 24) and lYear is "2024-25". The reply is both captions joined by
                // "~": the GSTR-1 text first, then the GSTR-2 text. The first assignment to
                // invText is replaced before use.
                string invText = "invocies showing in GSTR-1";
                int fnYear = int.Parse(formData["year"]);
                int fnYear1 = fnYear + 1;

                string fYear = (fnYear.ToString() + "-" +
                    Convert.ToString((fnYear - 2000)+ 1));
                string lYear = (fnYear1.ToString() + "-" +
                    Convert.ToString((fnYear1 - 2000) + 1));
                invText = fYear + " invocies showing in " + lYear + " GSTR-1";

                string invText2 = "invocies showing in GSTR-2";
                invText2 = fYear + " invocies showing in " + lYear + " GSTR-2";
                string invText3 = invText + "~" + invText2;
               
                Response.Clear();
                Response.Write(invText3);
                Response.End();
                return;
            }
            else if (actionvalue == 51)
            {
                // Action 51 mails one e-invoice page, zipped, to the given address. It replies
                // with a success or error message.
                bool mailsent = true;
                string finyear = formData["year"].ToString();
                string irn = formData["irn"].ToString();
                string emailid = formData["emailid"].ToString();
                string path = "";
                // The path is built only when year and irn each name a single plain path segment.
                // Otherwise path stays "", File.Exists returns false, and the not-found message is
                // sent.
                if (IsPlainFileName(finyear) && IsPlainFileName(irn))
                    path = Server.MapPath("~/pdata/BrineVik/" + finyear + "/" + code + "/EInvoicePrint/" + irn + ".htm");
                string getmessage = "Send Mail Sucessfully";
                if (File.Exists(path))
                {
                    EvraNia.CoMailer.MailManagement objMail = new EvraNia.CoMailer.MailManagement();

                    EvraNia.CoMailer.MailStringBuilder sbMailBody = new EvraNia.CoMailer.MailStringBuilder();
                    objMail = new EvraNia.CoMailer.MailManagement();
                    sbMailBody.AppendLine("", EvraNia.CoMailer.MailFormat.Color_Blue);
                    sbMailBody.NewLine(2);
                    string sToID = emailid;
                    string mailSubject = "Please find : Invoice ";

                    // The zip is written as <irn>.zip under the BrineVik application folder. Any
                    // older file of that name is deleted first.
                    string path1 = Server.MapPath("~/BrineVik");
                    string ZippedFileName = Path.Combine(path1, irn + ".zip");
                    if (File.Exists(ZippedFileName))
                        File.Delete(ZippedFileName);

                    byte[] bytes = File.ReadAllBytes(path);
                    byte[] tempbuffer = new byte[4096];
                    MemoryStream ms = new MemoryStream();
                    ZipOutputStream zipOStream = new ZipOutputStream(ms);

                    // Level 9 is SharpZipLib's highest compression setting.
                    zipOStream.SetLevel(9);

                    MemoryStream msMemoryStream1 = new MemoryStream(bytes);
                    msMemoryStream1.Position = 0;
                    string HTMFileName = irn + ".htm";
                    zipOStream.PutNextEntry(new ZipEntry(HTMFileName));
                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(msMemoryStream1, zipOStream, tempbuffer);

                    zipOStream.CloseEntry();
                    zipOStream.Finish();
                    // GetBuffer returns the whole internal array, which can be longer than the
                    // data written. Setting Capacity to Length first trims it, so the file holds
                    // exactly the zip bytes.
                    ms.Capacity = (int)ms.Length;
                    ms.Position = 0;
                    byte[] outByteArray = ms.GetBuffer();
                    File.WriteAllBytes(ZippedFileName, outByteArray);
                    string attName1 = "INVOICE.zip";
                    // The zip is read back from disk and attached under the fixed name INVOICE.zip
                    // with the application/zip content type.
                    byte[] ByteArray = File.ReadAllBytes(ZippedFileName);
                    MemoryStream MemoryStream1 = new MemoryStream(ByteArray);

                    objMail.AddAttachment(MemoryStream1, attName1, "application/zip");
                    try
                    {
                        // The session error text is cleared before sending, then set from
                        // objMail.sMailSendingErr. If SendMail throws, the error is logged and
                        // mailsent becomes false.
                        Session["sMailSendingErr"] = "";
                        objMail.MailSubject = mailSubject;
                        objMail.MailToAddress = sToID;
                        objMail.MailBody = sbMailBody.ToString();
                        objMail.SendMail();

                        Session["sMailSendingErr"] = objMail.sMailSendingErr;
                    }
                    catch (Exception ex1)
                    {
                        EvraNia.CoMailer.Comm.WriteLog("Error(R) in Sending Mail : " + sToID);
                        EvraNia.CoMailer.Comm.WriteLog("Error(R) is : " + ex1.Message + ex1.StackTrace);
                        mailsent = false;
                    }
                    // suc is 2 whenever check_mailerror reports an error, 1 when the send threw,
                    // and 0 otherwise. Only 0 yields the success message; 1 and 2 both log the
                    // session error text and reply with the same error message.
                    int suc = 0;
                    if (check_mailerror())
                        suc = 2;
                    else
                        if (!mailsent) suc = 1;
                    else suc = 0;

                    if (suc == 0)
                    {
                        getmessage = "Send Mail Sucessfully";
                        WriteLog("Sending Mail Sucessfully : Codeno (" + code + " ) " + sToID + " " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm"));
                    }
                    else
                    {
                        WriteLog("Error(R) in Sending Mail : Codeno (" + code + " ) " + sToID + " " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm") + " " + Session["sMailSendingErr"]);
                        getmessage = "Error(R) in Sending Mail";
                    }
                }
                else
                {
                    getmessage = "Error(R) in Sending Mail. File or directory not found.";
                }
                Response.Clear();
                Response.Write(getmessage);
                Response.End();
                return;

            }
            else if (actionvalue == 52)
            {
                print_ListofclientMobileAndEmailofOTP();
            }
            else if (actionvalue == 53)
            {
                print_ReturnfiledDRC03();
            }
            else if (actionvalue == 54)
            {
                print_ReturnPendingDRC03();
            }
            else if ((actionvalue == 55) || (actionvalue == 555))
            {
                MailRegNotice();
                return;
            }
            else if (actionvalue == 56)
            {
                setCodeNoSelect();
            }
            else if (actionvalue == 57)
            {
                MailRegNoticeReply();
                return;
            }
        }

        string startsms = "0";
        if (Request.QueryString["startsms"] != null) startsms = Request.QueryString["startsms"].ToString().Trim();
        // startsms "1" sends the replaceMaildata text by SMS to MobileNo, using the configured
        // account.
        if (startsms == "1")
        {
            string phone = "";
            if (Request.QueryString["MobileNo"] != null) phone = Request.QueryString["MobileNo"].ToString().Trim();

            string userName = EvraNia.CMSSettings.CmsUserId;
            string password = EvraNia.CMSSettings.CmsPassword;

            bool isLatest = true;
            EvraNia.SMSInfo SMSObj = new EvraNia.SMSInfo();

            int credit = SMSObj.GetSMSCredit(userName, password, isLatest);

            if (!SMSObj.IsValidUserIdPassword(userName, password, isLatest))
            {
                s = "E02";
            }


            // The final reply is "E01" when credit is below 1 or the provider answers
            // "insufficient credit". Failing that, it is "E02" if the credential check failed, and
            // otherwise the default "1". The E02 result alone does not skip the send.
            int minSmsCredit = 1;
            if ((credit < minSmsCredit))
            {
                s = "E01";
            }
            else
            {

                messageBody = replaceMaildata();
                string returnval = SMSObj.SendSMS(userName, password, isLatest, phone, messageBody, 16);
                if (returnval.Equals("insufficient credit"))
                {
                    s = "E01";
                }
            }

            Response.Clear();
            Response.Write(s);
            Response.End();
        }
        // startmail "1" clears lastMail.txt, stores subatt in MailAttachment.txt in the
        // application root, and then calls CreateMails.
        if (startmail == "1")
        {
            string strPath = HttpContext.Current.Server.MapPath("~/");
            string filePath = System.IO.Path.Combine(strPath, "lastMail.txt");
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            string subatt = "";
            if (Request.QueryString["subatt"] != null) subatt = Request.QueryString["subatt"].ToString().Trim();

            // With no AssYear the year stays 2018, so formtype 5 maps to GSTR-4 rather than
            // CMP-08.
            int finyear = 2018;
            if (Request.QueryString["AssYear"] != null)
                finyear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());

            string mailedfilnm = Path.Combine(strPath, "MailAttachment.txt"); ;
            if (File.Exists(mailedfilnm)) File.Delete(mailedfilnm);
            File.AppendAllText(mailedfilnm, subatt);

            // This mapping covers fewer codes than the schedule branch. Codes 6, 7, 11, 12 and
            // unlisted ones leave "0", and 9 always maps to GSTR-9A here, whatever the year. A
            // non-numeric formtype throws in Convert.ToInt16.
            string qform = "0";
            int qnmfrmno = 0;
            if (Request.QueryString["formtype"] != null && Request.QueryString["formtype"].ToString().Trim() != "")
                qnmfrmno = Convert.ToInt16(Request.QueryString["formtype"].ToString());
            if (qnmfrmno == 1) qform = "GSTR-1";
            if (qnmfrmno == 2) qform = "GSTR-2";
            if (qnmfrmno == 3) qform = "GSTR-3";
            if (qnmfrmno == 4) qform = "GSTR-3B";
            if (qnmfrmno == 5)
            {
                if (finyear > 2018)
                    qform = "CMP-08";
                else
                    qform = "GSTR-4";
            }

            if (qnmfrmno == 8) qform = "GSTR-9";
            if (qnmfrmno == 9) qform = "GSTR-9A";
            if (qnmfrmno == 10) qform = "GSTR-9C";

            string qprd = "";
            if (Request.QueryString["periodid"] != null) qprd = Request.QueryString["periodid"].ToString();

            // CreateMails receives the form name, the raw periodid text (not the mapped number
            // used for schedules) and the year.
            new SendMailgstLocal().CreateMails(qform, qprd, finyear);


            Response.Clear();
            Response.Write(s);
            Response.End();
        }

        // startmail "2" replies "1" or "0" depending on whether startMail.txt exists. With
        // getmailcode "1" it appends "~" plus the text of WMail.txt, or a bare "~" when that file
        // is missing.
        if (startmail == "2")
        {
            string strPath = HttpContext.Current.Server.MapPath("~/");
            string filePath = System.IO.Path.Combine(strPath, "startMail.txt");

            if (File.Exists(filePath))
                s = "1";
            else
                s = "0";

            if (getmailcode == "1")
            {
                filePath = System.IO.Path.Combine(strPath, "WMail.txt");
                if (File.Exists(filePath))
                {
                    string fileCont = File.ReadAllText(filePath);
                    s = s + "~" + fileCont;
                }
                else
                {
                    s = s + "~";
                }
            }


            Response.Clear();
            Response.Write(s);
            Response.End();
        }

        // startmail "3" acts only when startMail.txt exists. It deletes that file and creates
        // end.txt, because AppendAllText with "" creates an empty file when none exists and leaves
        // an existing one unchanged.
        if (startmail == "3")
        {
            string strPath = HttpContext.Current.Server.MapPath("~/");
            string filePath = System.IO.Path.Combine(strPath, "startMail.txt");
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
                string endFilePath = "";
                endFilePath = System.IO.Path.Combine(strPath, "end.txt");
                File.AppendAllText(endFilePath, "");
            }

            Response.Clear();
            Response.Write(s);
            Response.End();
        }

        // startmail "4" replies with the text of WMail.txt, or "" when that file is missing.
        if (startmail == "4")
        {
            string fileCont = "";

            string strPath = HttpContext.Current.Server.MapPath("~/");
            string filePath = System.IO.Path.Combine(strPath, "WMail.txt");
            if (File.Exists(filePath))
            {
                fileCont = File.ReadAllText(filePath);
            }
            Response.Clear();
            Response.Write(fileCont);
            Response.End();
        }

        // startmail "5" appends "~" and the codeno query value to lastMail.txt. Repeated calls
        // with A then B leave "~A~B" in the file, and the reply is empty. Steps "1" and "6" delete
        // this file.
        if (startmail == "5")
        {

            string fileCont = "";
            code = "";
            if (Request.QueryString["codeno"] != null) code = Request.QueryString["codeno"].ToString().Trim();

            string strPath = HttpContext.Current.Server.MapPath("~/");
            string filePath = System.IO.Path.Combine(strPath, "lastMail.txt");
            File.AppendAllText(filePath, "~" + code);


            Response.Clear();
            Response.Write(fileCont);
            Response.End();
        }

        // startmail "6" deletes lastMail.txt but does not end the response, so execution continues
        // into the contact-field handling below.
        if (startmail == "6")
        {
            string strPath = HttpContext.Current.Server.MapPath("~/");
            string filePath = System.IO.Path.Combine(strPath, "lastMail.txt");
            if (File.Exists(filePath)) File.Delete(filePath);
        }

        // startmail "7" hands the request to setbulkdata and returns.
        if (startmail == "7")
        {
            setbulkdata();
            return;
        }
        string Emailid = "";
        string EmailidSn = "";
        string Mobileno = "";
        string gstin = "";

        if (Request.QueryString["Emailid"] != null) Emailid = Request.QueryString["Emailid"].ToString().Trim();
        if (Request.QueryString["EmailidSn"] != null) EmailidSn = Request.QueryString["EmailidSn"].ToString().Trim();
        if (Request.QueryString["Mobileno"] != null) Mobileno = Request.QueryString["Mobileno"].ToString().Trim();

        string panno = "";

        if (Request.QueryString["gstin"] != null) gstin = Request.QueryString["gstin"].ToString().Trim();
        if (Request.QueryString["panno"] != null) panno = Request.QueryString["panno"].ToString().Trim();
        // A codeno query value replaces the session code for everything from here on.
        if (Request.QueryString["codeno"] != null) code = Request.QueryString["codeno"].ToString().Trim();

        string sname = "";
        if (Request.QueryString["sname"] != null) sname = Request.QueryString["sname"].ToString();

        string saveflag = "";
        if (Request.QueryString["saveflag"] != null) saveflag = Request.QueryString["saveflag"].ToString();

        string savemailmasterflag = "";
        if (Request.QueryString["savemailmasterflag"] != null) savemailmasterflag = Request.QueryString["savemailmasterflag"].ToString();
        // savemailmasterflag "1" updates a supplier's email for the given code and supplier name
        // in the year's database, then returns with no reply text. The year comes from formData
        // and must parse as an int. Single quotes are doubled inside each SQL literal.
        if (savemailmasterflag == "1")
        {
            string updateSupplierEmailSql = "update tbl_gst_SuppliersDtl set Emailid = '" + Emailid.Replace("'", "''") + "' where codeno = '" + code.Replace("'", "''") + "' and name = '" + sname.Replace("'", "''") + "'";
            int finyear1 = int.Parse(formData["year"]);
            dataConnSQL dbconn = new dataConnSQL(GSTExtLib.DB.ID, finyear1);
            dbconn.ExecNonQryText(updateSupplierEmailSql);
            return;
        }

        string dbo = "";
        if (Request.QueryString["birth"] != null) dbo = Request.QueryString["birth"].ToString().Trim();
        // The birth date is parsed with the server culture and rewritten as dd/MM/yyyy. Text that
        // cannot be parsed throws here, since there is no catch. In a custom format "/" stands for
        // the culture's date separator.
        if (dbo.Trim() != "")
        {
            DateTime dt = Convert.ToDateTime(dbo);
            dbo = dt.ToString("dd/MM/yyyy");
        }

        string fildt = "";
        if (Request.QueryString["filingdate"] != null) fildt = Request.QueryString["filingdate"].ToString().Trim();
        // A blank or "undefined" filing date is left as it is. A date that fails to parse keeps
        // its raw text, because the catch ignores the error.
        if (fildt.Trim() != "" && fildt.Trim() != "undefined")
        {
            try
            {
                DateTime dt = Convert.ToDateTime(fildt);
                fildt = dt.ToString("dd/MM/yyyy");
            }
            catch { }
        }

        string nmcon = "";
        if (Request.QueryString["namecont"] != null) nmcon = Request.QueryString["namecont"].ToString().Trim();

        string updtemplate = "0";
        if (Request.QueryString["updatetemplate"] != null) updtemplate = Request.QueryString["updatetemplate"].ToString().Trim();

        string deltemplate = "0";
        if (Request.QueryString["deletetemplate"] != null) deltemplate = Request.QueryString["deletetemplate"].ToString().Trim();

        // deletetemplate "1" runs deleteTemplateByName and returns before any usp_gst_setmail
        // parameter is added.
        if (deltemplate == "1")
        {
            deleteTemplateByName();
            return;
        }

        // dbcMail supplies only the Database object used to build the command. Execution later
        // goes through a separate dataConnSQLGST instance.
        dataConnSQL dbcMail = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        Database dbomTrans = dbcMail.entDb;
        DbCommand dbcomTrans = null;
        dbcomTrans = dbomTrans.GetStoredProcCommand("usp_gst_setmail");
        // @qtype is 1, 2 or 3 for saveflag "1", "0" or "3". It is 7 only when no saveflag matched
        // and updatetemplate is "1". With none of these, no @qtype parameter is added.
        if (saveflag == "1")
            dbomTrans.AddInParameter(dbcomTrans, "@qtype", DbType.Int16, 1);
        else if (saveflag == "0")
            dbomTrans.AddInParameter(dbcomTrans, "@qtype", DbType.Int16, 2);
        else if (saveflag == "3")
            dbomTrans.AddInParameter(dbcomTrans, "@qtype", DbType.Int16, 3);
        else if (updtemplate == "1")
            dbomTrans.AddInParameter(dbcomTrans, "@qtype", DbType.Int16, 7);

        string mailhtm = "0";
        if (Request.QueryString["mailhtm"] != null) mailhtm = Request.QueryString["mailhtm"].ToString().Trim();

        string templatename = "";
        if (Request.QueryString["Templatename"] != null) templatename = Request.QueryString["Templatename"].ToString().Trim();
        // The display names "Consultant ID" and "OTP Forwarder", matched without regard to case,
        // are stored as Template1 and Template2. Other names pass through trimmed.
        if (templatename.Trim().ToUpper() == "Consultant ID".Trim().ToUpper()) templatename = "Template1";
        if (templatename.Trim().ToUpper() == "OTP Forwarder".Trim().ToUpper()) templatename = "Template2";
        // The template-update path adds only @Templatename. It runs whenever updatetemplate is
        // "1", even if saveflag already chose @qtype 1, 2 or 3.
        if (updtemplate == "1")
        {
            dbomTrans.AddInParameter(dbcomTrans, "@Templatename", DbType.String, templatename);
            dataConnSQLGST dbcompasschg = new dataConnSQLGST();
            dbcompasschg.ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, dbcomTrans);
            Response.Clear();
            Response.Write(s);
            Response.End();
            return;
        }

        // getfirmname is called on every path that reaches this point, including saveflag "3",
        // which does not use its result.
        string firmname = getfirmname();
        // With saveflag "3" the procedure receives only @qtype. Every other value sends the full
        // set of contact fields.
        if (saveflag != "3")
        {
            dbomTrans.AddInParameter(dbcomTrans, "@firmname", DbType.String, firmname);

            dbomTrans.AddInParameter(dbcomTrans, "@namecont", DbType.String, nmcon);
            dbomTrans.AddInParameter(dbcomTrans, "@gstin", DbType.String, gstin);
            dbomTrans.AddInParameter(dbcomTrans, "@CodeNo", DbType.String, code);
            dbomTrans.AddInParameter(dbcomTrans, "@sname", DbType.String, sname);
            dbomTrans.AddInParameter(dbcomTrans, "@panno", DbType.String, panno);
            dbomTrans.AddInParameter(dbcomTrans, "@Email", DbType.String, Emailid);
            dbomTrans.AddInParameter(dbcomTrans, "@EmailSend", DbType.String, EmailidSn);
            dbomTrans.AddInParameter(dbcomTrans, "@dob", DbType.String, dbo);
            dbomTrans.AddInParameter(dbcomTrans, "@filingdate", DbType.String, fildt);

            dbomTrans.AddInParameter(dbcomTrans, "@Phone", DbType.String, Mobileno);


            // @athtm is 1 when mailhtm is "1" and 0 for any other value.
            if (mailhtm.Trim() == "1")
                dbomTrans.AddInParameter(dbcomTrans, "@athtm", DbType.Int16, mailhtm);
            else
                dbomTrans.AddInParameter(dbcomTrans, "@athtm", DbType.Int16, "0");

            dbomTrans.AddInParameter(dbcomTrans, "@Templatename", DbType.String, templatename);
        }
        dataConnSQLGST dbc = new dataConnSQLGST();
        dbc.ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, dbcomTrans);

        Response.Clear();
        Response.Write(s);
        Response.End();
    }

    /// <summary>
    /// Returns true only for a non-empty name that is neither "." nor ".." and contains none of the
    /// characters Path.GetInvalidFileNameChars lists, which include "/". So "2023" passes, while ""
    /// or "a/b" fail, keeping each checked value to a single path segment.
    /// </summary>
    private static bool IsPlainFileName(string name)
    {
        return !string.IsNullOrEmpty(name) && name != "." && name != ".."
            && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
    }
}
