/*
 * Builds GSTR-2B reconciliation reports as Excel workbooks, then streams them to the browser,
 * returns them as base64 text, or zips and mails them. Page_Load copies the query string and picks
 * one print routine from "action", "tmptype", "ratewiseflag", "mailBulk" and "printnote"; each
 * branch returns once its routine finishes. The bulk-mail path reads a JSON list of parties from
 * the request body and builds, zips and mails one workbook per party, writing progress to a text
 * file named from the remote address. It then bulk-loads the sends that succeeded into a tempdb
 * table under tmpMailLock and runs a stored procedure. The Format2 routines fill a workbook
 * through detail writers chosen by filter and nature, then either download it or place a zipped
 * copy on a mail helper kept in session.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using System.Drawing;
using ICSharpCode.SharpZipLib.Zip;
using System.Text;
using ICSharpCode.SharpZipLib.Core;
using System.Web.Hosting;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Data.SqlClient;
using EvraNia.CoMailer;
using EvraNia.CommFunctions;
using System.Collections.Specialized;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page
{
    NameValueCollection QueryParams;
    /// <summary>
    /// Reads the session value on every access. If "gstCodeNo" is missing from the session,
    /// ToString on the null entry throws NullReferenceException.
    /// </summary>
    private string sCodeNo { get { return Session["gstCodeNo"].ToString(); } }
    int GlobalIsoptQtr = 0;
    Color ColHeadingBack = System.Drawing.Color.White;
    Color ColHeading = System.Drawing.Color.FromArgb(41, 117, 181);
    Color ColHeading3 = System.Drawing.Color.FromArgb(212, 208, 200);
    Color ColHeadingGrid = System.Drawing.Color.FromArgb(181, 199, 231);
    Color ColGrossNet = System.Drawing.Color.FromArgb(255, 217, 102);
    bool printExFlag = false;
    bool isNewFormatPrint = false;
    /// <summary>
    /// Set for each party in the bulk-mail loop when either sheet has more than 15000 distinct
    /// rows. When true, the attachment is read from xlsxFormatpath and its zip entry gets an .xlsx
    /// name.
    /// </summary>
    bool printxlsxFormat = false;
    DataTable tblStateList = null;
    /// <summary>Held while tempdb's tbltmpMAIL is dropped, loaded and read, here and in SendMailgstLocal.</summary>
    internal static readonly object tmpMailLock = new object();

    /// <summary>
    /// Receives the base64 workbook in the Format2 routines. When UtilInstal is "1", that text is
    /// written back as the whole response.
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField hdnExcelData;
    protected System.Web.UI.HtmlControls.HtmlInputHidden hdnCheckAX;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// Dispatches on query-string values to one report routine. If no action matches, the method
    /// falls through and the page renders its own markup.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Assigns the same colours the field initializers already hold, so every request starts
        // from these values.
        ColHeading = System.Drawing.Color.FromArgb(41, 117, 181);
        ColHeadingGrid = System.Drawing.Color.FromArgb(181, 199, 231);
        ColGrossNet = System.Drawing.Color.FromArgb(255, 217, 102);
        ColHeadingBack = System.Drawing.Color.White;
        ColHeading3 = System.Drawing.Color.FromArgb(212, 208, 200);

        // Copying into a new NameValueCollection gives a writable copy, because
        // Request.QueryString itself is read-only.
        QueryParams = new System.Collections.Specialized.NameValueCollection(Request.QueryString);

        // A value of "1" makes the Format2 routines answer with base64 text instead of an Excel
        // download.
        if (QueryParams["UtilInstal"] != null) UtilInstal = QueryParams["UtilInstal"].ToString();

        string tmptype = "0";

        // "0" selects the original layouts. Other values select Format2 variants; the party-wise
        // branch recognises only "1" and "2".
        if (QueryParams["tmptype"] != null) tmptype = QueryParams["tmptype"].ToString();

        #region GSTR - 2B
        string action = "";
        string invtype = "";

        // With an empty query string, action stays empty, no branch below matches and nothing is
        // printed.
        if (Request.QueryString.Count > 0)
        {
            if (QueryParams["action"] != null) { action = QueryParams["action"]; }
            if (QueryParams["invtype"] != null) { invtype = QueryParams["invtype"]; }
        }

        // Convert.ToInt16 throws FormatException for non-numeric text and OverflowException
        // outside the Int16 range, so such a request fails here before any dispatch.
        if (QueryParams["ratewiseflag"] != null) { int RateWise = Convert.ToInt16(QueryParams["ratewiseflag"].ToString()); };

        // Uppercasing both sides makes this match case-insensitive; for example "Print2BSummary"
        // also selects the summary.
        if (action.ToUpper() == "print2bsummary".ToUpper())
        {

            #region GSTR-2B Report
            print_2bsummary();
            return;
            #endregion

        }
        else if (action.ToUpper() == "GSTR_2B_Recon".ToUpper())
        {
            #region GSTR-2B Recon
            print_GSTR_2B_Recon();
            return;
            #endregion
        }
        else if (action.ToUpper() == "GSTR_2B_ReturnStatus".ToUpper())
        {
            #region GSTR-2B Retrun Status
            print_GSTR_2B_RetrunStatus();
            return;
            #endregion
        }
        else if (action == "GSTR_2B_Recon_recordwise2B")
        {
            #region GSTR-2B Recon Record Wise 2B
            // Unlike the branches around it, this action name and the next are compared with exact
            // case.
            print_GSTR_2B_Recon_recordwise2B();
            return;
            #endregion
        }
        else if (action == "GSTR_2B_Recon_recordwise")
        {
            #region GSTR-2B Recon Record Wise
            bool bulkFlg = false;
            // Only the presence of mailBulk matters; any value, even an empty one, selects bulk
            // mailing.
            if (QueryParams["mailBulk"] != null) bulkFlg = true;

            string ratewiseflag = "0";
            if (QueryParams["ratewiseflag"] != null) ratewiseflag = QueryParams["ratewiseflag"].ToString();

            if (bulkFlg)
            {
                print_GSTR_2B_Recon_recordwiseMailBulk();
                return;
            }
            else
            {
                // Non-bulk requests: tmptype "0" uses the original record-wise layout; any other
                // tmptype uses Format2, which is rate-wise unless ratewiseflag is "0".
                if (tmptype == "0")
                {
                    print_GSTR_2B_Recon_recordwise();
                    return;
                }
                else
                {
                    if (ratewiseflag == "0")
                    {
                        print_GSTR_2B_Recon_recordwise_Format2();
                        return;
                    }
                    else
                    {
                        print_GSTR_2B_Recon_recordwise_Format2RateWise();
                        return;
                    }
                }
            }
            #endregion
        }
        else if (action.ToUpper() == "GSTR_2B_Recon_partywise".ToUpper())
        {
            #region GSTR-2B Recon Party Wise
            string printnote = "0";
            if (QueryParams["printnote"] != null) printnote = QueryParams["printnote"].ToString();

            if (printnote == "0")
            {
                // A tmptype other than "0", "1" or "2" matches no branch here, so the request ends
                // with no report.
                if (tmptype == "0")
                {
                    print_GSTR_2B_Recon_partywise();
                    return;
                }
                else if (tmptype == "1")
                {
                    print_GSTR_2B_Recon_partywise_Format2();
                    return;
                }
                else if (tmptype == "2")
                {
                    print_GSTR_2B_Recon_partywise_Format22();
                    return;
                }
            }
            else
            {
                string str = "";
                // The folder name joins the client code and the remote address, so each client and
                // address pair reads its own note file.
                string TempDir = Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());
                string noteFile = System.IO.Path.Combine(TempDir, sCodeNo + "_tmp_note.csv");
                if (System.IO.File.Exists(noteFile))
                {
                    // The "CSV " prefix is encoded together with the file text. ASCII encoding
                    // turns any non-ASCII character into '?' before the base64 step.
                    string strText = "CSV " + System.IO.File.ReadAllText(noteFile);
                    var bytes = System.Text.Encoding.ASCII.GetBytes(strText);
                    str = System.Convert.ToBase64String(bytes);
                }
                else
                    str = "";
                // When the note file is missing, an empty body is sent. Response.End stops the
                // rest of page processing for this request.
                Response.Clear();
                Response.Write(str);
                Response.End();
            }
            #endregion
        }

        #endregion
    }
    /// <summary>
    /// Builds the file name from the remote address and creates or empties that file. MapPath
    /// resolves the bare name against the current request's virtual folder. Only the name is
    /// returned.
    /// </summary>
    private string WFileName2()
    {
        string cFilename = "WGst_" + get_REMOTE_ADDR() + ".txt";
        System.IO.File.WriteAllText(HttpContext.Current.Server.MapPath(cFilename), "");
        return cFilename;
    }

    /// <summary>
    /// Reading this property calls WFileName2, so each read also empties that file. The returned
    /// path points into the BrineVik folder.
    /// </summary>
    private string WFilePath2
    {
        get
        {
            string cWebPath = System.Web.HttpContext.Current.Server.MapPath("~/");
            string cRTF1Path = Path.Combine(cWebPath, "BrineVik");
            cRTF1Path = Path.Combine(cRTF1Path, WFileName2());
            return cRTF1Path;
        }
    }

    /// <summary>
    /// Overwrites the progress file with sValue. Any exception is swallowed, so a failed progress
    /// write never interrupts the mailing loop.
    /// </summary>
    private void WriteWfile2(string sValue)
    {
        try
        {
            System.IO.File.WriteAllText(WFilePath2, sValue);
        }
        catch
        {

        }
    }

    /// <summary>
    /// Expects a JSON body whose root object has a "data" array of objects with srno, ctin, cname
    /// and eMail. A root that is not an object, or a "data" value that is not an array, throws
    /// InvalidCastException. A missing field throws NullReferenceException on ToString.
    /// </summary>
    private DataTable Cerate_dataRecordwiseformail()
    {
        var querystr_col = new NameValueCollection(Request.Params);
        #region Read JSON data
        string json = string.Empty;
        // The using block disposes the request input stream after the whole body is read into one
        // string.
        using (Stream receiveStream = Request.InputStream)
        {
            var readStream = new StreamReader(receiveStream);
            json = readStream.ReadToEnd();
        }
        object JSONObj = JsonConvert.DeserializeObject(json);
        JArray items = (JArray)((JObject)JSONObj).Property("data").Value;
        #endregion

        DataTable tblSend = new DataTable();
        tblSend.Columns.Add("ctin");
        tblSend.Columns.Add("cname");
        tblSend.Columns.Add("eMail");
        // srno is an int column, so the string from JSON is converted when assigned. For example
        // "3" is stored as 3, and non-numeric text throws.
        tblSend.Columns.Add("srno", typeof(int));
        foreach (var item in items)
        {
            DataRow dr = tblSend.NewRow();
            dr["srno"] = item["srno"].ToString();
            dr["ctin"] = item["ctin"].ToString();
            dr["cname"] = item["cname"].ToString();
            dr["eMail"] = item["eMail"].ToString();
            tblSend.Rows.Add(dr);
        }
        tblSend.AcceptChanges();
        return tblSend;
    }

    /// <summary>
    /// For each party in the posted list, builds a record-wise workbook, zips it and mails it to
    /// that party's address. Successful sends are collected in dtMail and saved in one batch once
    /// the loop ends.
    /// </summary>
    private void print_GSTR_2B_Recon_recordwiseMailBulk()
    {
        // Creates or empties the address-named text file before the loop starts writing counts.
        string WFilepath = WFileName2();
        // Column order must match tbltmpMAIL. SqlBulkCopy is given no column mappings, so it maps
        // columns by position.
        DataTable dtMail = new DataTable();
        dtMail.Columns.Add("ToMAIL");
        dtMail.Columns.Add("subject");
        dtMail.Columns.Add("DeliveryTime");
        dtMail.Columns.Add("SwId");
        dtMail.Columns.Add("UserId");
        dtMail.Columns.Add("CodeNo");
        dtMail.Columns.Add("mType");
        dtMail.Columns.Add("AttachFile");

        int iMailCount = 0;
        string nature = "b2b";
        if (QueryParams["nature"] != null) nature = QueryParams["nature"].ToString();
        // year and period are required. A missing value makes int.Parse throw
        // ArgumentNullException, and non-numeric text throws FormatException.
        int iYear = int.Parse(QueryParams["year"]);
        int iPeriod = int.Parse(QueryParams["period"]);

        string ctin = "";
        string cname = "";

        DataTable tblSend = Cerate_dataRecordwiseformail();

        // This workbook is replaced at the start of each loop pass.
        NativeExcel.IWorkbook oBook = NativeExcel.Factory.CreateWorkbook();

        string Head_Title = "GSTR-2B Reconciliation Summary";
        string Print_Filter = "";
        // filter is required too; any value outside 1-5 leaves the title without a suffix.
        if (int.Parse(QueryParams["filter"]) == 1) Print_Filter = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) Print_Filter = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) Print_Filter = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) Print_Filter = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) Print_Filter = "Not in Records";
        if (Print_Filter.Trim() != "") Head_Title = Head_Title + " (" + Print_Filter + ")";

        if (iPeriod != 0)
        {
            GstReporting.clspcommon clsg = new GstReporting.clspcommon();
            Head_Title = Head_Title + "  Month : " + clsg.Return_MonName(iPeriod);
        }
        else
            Head_Title = Head_Title + "  Month : All";

        // A year of 2023 gives "F.Y.:2023-2024".
        string Head_details = "F.Y.:" + iYear.ToString() + "-" + Convert.ToString(iYear + 1);

        #region GSTR-2B Recon

        DataSet ds = null;
        DataSet ds1 = null;

        bool mailFlg = false;
        string emailS = "";

        for (int k = 0; k < tblSend.Rows.Count; k++)
        {
            // Progress text such as "3 out of 10" overwrites the previous count.
            WriteWfile2((k + 1).ToString() + " out of " + tblSend.Rows.Count);
            ctin = tblSend.Rows[k]["ctin"].ToString();
            cname = tblSend.Rows[k]["cname"].ToString();
            emailS = tblSend.Rows[k]["eMail"].ToString();
            ctinBulk = ctin;
            cnameBulk = cname;
            mailFlg = false;
            // A fresh workbook for each party keeps the previous party's sheets out of this
            // party's attachment.
            oBook = NativeExcel.Factory.CreateWorkbook();


            if (oBook != null)
            {

                #region Get details
                ds1 = null;
                ds = null;
                // nature "b2b" and "cdn" both produce the same b2b plus cdn pair. Any other value
                // produces the amended b2ba plus cdna pair.
                if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                {
                    printxlsxFormat = false;
                    xlsxFormatpath = "";
                    ds = Reconciliation_SummaryRecordWiseMail("invoice", "b2b", ctin, cname);
                    ds1 = Reconciliation_SummaryRecordWiseMail("note", "cdn", ctin, cname);
                    // ToTable with distinct set to true counts unique invid and period pairs, not
                    // raw rows. A document repeated across several rows counts once.
                    DataTable dtinv = ds.Tables[0].DefaultView.ToTable(true, new string[] { "invid", "period" });
                    DataTable dtnote = ds1.Tables[0].DefaultView.ToTable(true, new string[] { "invid", "period" });

                    // Either side alone is enough: 15001 distinct invoices with 10 notes still
                    // switches both sheets to the xlsx route.
                    if (dtinv.Rows.Count > 15000 || dtnote.Rows.Count > 15000)
                    {
                        printxlsxFormat = true;
                        DataTable dtB = print_GSTR_2B_Recon_recordwiseDetailsxlsx(1, "b2b", ds);
                        DataTable dtC = print_GSTR_2B_Recon_recordwiseDetailsNotexlsx(2, "cdn", ds1);

                        print_xlaxFormat(dtB, dtC);
                    }
                    else
                    {
                        // At or below the limit, both sheets are written into oBook. The invoice
                        // writer gets sheet index 1 and the note writer index 2.
                        print_GSTR_2B_Recon_recordwiseDetails(ref oBook, "invoice", 1, "b2b", ds);
                        print_GSTR_2B_Recon_recordwiseDetailsNote(ref oBook, "note", 2, "cdn", ds1);
                    }

                }
                else
                {
                    // The amended natures always use the workbook route, whatever their row
                    // counts.
                    ds = Reconciliation_SummaryRecordWiseMail("invoice", "b2ba", ctin, cname);
                    ds1 = Reconciliation_SummaryRecordWiseMail("note", "cdna", ctin, cname);
                    print_GSTR_2B_Recon_recordwiseDetails(ref oBook, "invoice", 1, "b2ba", ds);
                    print_GSTR_2B_Recon_recordwiseDetailsNote(ref oBook, "note", 2, "cdna", ds1);
                }

                #endregion
            }

            #region Sendmail

            #region Report save in Byte and Create ZIP File
            // Each request writes its zip to a path of its own, removed after it is read back.
            string HTMDirectory = Server.MapPath(@"~/BrineVik");
            string pdffilenameb = System.IO.Path.Combine(HTMDirectory, "GSTR_2B_Recordwise_" + Guid.NewGuid().ToString("N") + ".zip");
            if (File.Exists(pdffilenameb)) File.Delete(pdffilenameb);
            Stream ostream = new MemoryStream();
            // The workbook is always saved as xls here. When printxlsxFormat is set, these bytes
            // are replaced just after by the file at xlsxFormatpath.
            oBook.SaveAs(ostream, NativeExcel.XlFileFormat.xlWorkbookNormal);

            Byte[] attachExcel = new Byte[ostream.Length];
            ostream.Position = 0;
            ostream.Read(attachExcel, 0, (int)ostream.Length);
            ostream.Close();
            if (printxlsxFormat == true) attachExcel = File.ReadAllBytes(xlsxFormatpath);



            Byte[] buffer = new Byte[4096];
            MemoryStream ms = new MemoryStream();

            ZipOutputStream oStream = new ZipOutputStream(ms);

            // Level 9 is the strongest compression that SharpZipLib offers.
            oStream.SetLevel(9);

            MemoryStream ms1 = new MemoryStream(attachExcel);
            ms1.Position = 0;


            // The entry name follows the flag, so the extension inside the zip matches the bytes
            // written into it.
            oStream.PutNextEntry(new ZipEntry(printxlsxFormat == true ? "GSTR_2B_Recordwise.xlsx" : "GSTR_2B_Recordwise.xls"));
            //appending the file content into created datafile in ZIP format    
            StreamUtils.Copy(ms1, oStream, buffer);
            oStream.CloseEntry();

            // Finish writes the zip's central directory but leaves ms open, so the finished
            // archive can still be read from it.
            oStream.Finish();

            // Trimming Capacity to Length makes GetBuffer return exactly the archive bytes,
            // without unused space at the end of the buffer.
            ms.Capacity = (int)ms.Length;
            ms.Position = 0;
            byte[] bytesZIP = ms.GetBuffer();

            File.WriteAllBytes(pdffilenameb, bytesZIP);

            Byte[] attachZIP = File.ReadAllBytes(pdffilenameb);
            File.Delete(pdffilenameb);


            #endregion

            EvraNia.CoMailer.MailManagement objmail = new EvraNia.CoMailer.MailManagement();

            MailStringBuilder bodyconstruct = new MailStringBuilder();

            bodyconstruct.AppendLine("", MailFormat.HTML);
            bodyconstruct.NewLine(2);

            // With filter 2, period 0 and year 2023, the body reads " Please Check GSTR-2B
            // Reconciliation Summary (Matched)  Month : All F.Y.:2023-2024".
            string messageInBody = " Please Check " + Head_Title + " " + Head_details;

            bodyconstruct.Append(@messageInBody);

            string sub = cname + " : Please find GSTR2B Reconciliation Summary Recordwise";
            objmail.MailSubject = sub;

            string Attachnameb = "GSTR2B_ReconciliationSummaryRecordwise.zip";

            MemoryStream _memStreamb = new MemoryStream(attachZIP);

            objmail.AddAttachment(_memStreamb, Attachnameb, "application/zip");
            // Set before sending. Only the catch below clears it, so a send that throws is counted
            // as a failure.
            mailFlg = true;

            try
            {
                // Cleared for each party before sending. If SendMail throws, the value stays empty
                // and the failure log line ends with no mailer message.
                Session["sMailSendingErr"] = "";
                objmail.MailToAddress = emailS;
                objmail.MailBody = bodyconstruct.ToString();

                objmail.SendMail();

                Session["sMailSendingErr"] = objmail.sMailSendingErr;
            }
            catch (Exception ex)
            {

                EvraNia.CoMailer.Comm.WriteLog("Error(R) in Sending Mail : " + emailS);
                EvraNia.CoMailer.Comm.WriteLog("Error(R) is : " + ex.Message + ex.StackTrace);
                mailFlg = false;
            }

            // A reported mailer error gives 2, an exception gives 1, otherwise 0. Only 0 adds a
            // row to dtMail.
            if (check_mailerror()) iMailCount = 2;
            else if (!mailFlg) iMailCount = 1;
            else iMailCount = 0;
            if (iMailCount == 0)
            {
                WriteLog("Sending Mail Sucessfully : ctin (" + ctin + " ) cname (" + cname + ") " + emailS + " " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm"));
                int userid = 0;
                // Values follow dtMail's column order: address, subject, today's date as
                // dd/MMM/yyyy, 16, user id "0", client code, empty mType and AttachFile "1".
                dtMail.Rows.Add(emailS, sub, DateTime.Today.ToString("dd/MMM/yyyy").ToString(), 16, userid.ToString(), sCodeNo, "", "1");
            }
            else
            {
                WriteLog("Error(R) in Sending Mail : ctin (" + ctin + " ) cname (" + cname + ") " + emailS + " " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm") + " " + Session["sMailSendingErr"] );
            }
            #endregion

        }

        #endregion

        #region Save data in SQL From gstaxver3 folder
        // Runs once after the loop. With no successful sends, the table is still recreated and the
        // procedure still runs.
        Mst_getEmailBulk(dtMail);
        #endregion

    }


    private void Mst_getEmailBulk(DataTable dtMail)
    {
        Database db = new EvraNia.Function.Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        // The connection object and the bulk-copy connection string come from the same software id
        // and index, so both reach the same server.
        string sqlConnectString = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        lock (tmpMailLock)
        {
        #region Save in bulk from gstaxverdata1
        string tblName = "tbltmpMAIL";
        // The DROP is wrapped in TRY/CATCH so that a missing table is not an error. Recreating the
        // table on every call leaves it holding only this call's rows.
        string strTable = string.Format("BEGIN TRY\tEXEC ('DROP Table [tempdb].[dbo].[" + tblName + "]') END TRY BEGIN CATCH END CATCH " +
                    " CREATE TABLE [tempdb].[dbo].[" + tblName + "](" +
                    "[ToMAIL] [varchar](50) NULL," +
                    "[subject] [varchar](500) NULL," +
                    "[DeliveryTime] [varchar](50) NULL," +
                    "[SwId] int," +
                    "[UserId] int," +
                    "[CodeNo] [varchar](50) NULL," +
                    "[mType] [varchar](50) NULL," +
                    "AttachFile int null)");

        DbCommand dbCommand = db.GetSqlStringCommand(strTable);
        // int.MaxValue makes the timeout so large that the command is not cut off by a timeout in
        // practice.
        dbCommand.CommandTimeout = int.MaxValue;
        db.ExecuteNonQuery(dbCommand);

        using (SqlBulkCopy s = new SqlBulkCopy(sqlConnectString))
        {
            // The temp table lives in tempdb under a fixed name; tmpMailLock keeps one run at a
            // time on it.
            s.DestinationTableName = "tempdb.." + tblName;
            // String values such as "16" in SwId and UserId are converted to the int columns
            // during the copy; text that cannot convert makes WriteToServer throw.
            s.WriteToServer(dtMail);
            s.Close();

            dataConnSQL dtRec = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            // Runs after the copy and inside the lock, so the table it can see holds exactly the
            // rows just written.
            dtRec.ExecNonQry("usp_Mst_getEmail", "@qtype", 4);

            #endregion
        }
        }
    }

    /// <summary>
    /// Writes the Format2 record-wise invoice and note sheets, then either sends the workbook to
    /// the browser or zips it and hands it to a mail helper for the page it redirects to.
    /// </summary>
    private void print_GSTR_2B_Recon_recordwise_Format2()
    {


        string nature = "b2b";
        if (QueryParams["nature"] != null) nature = QueryParams["nature"].ToString();


        bool sendmail = false;
        // sendmail and mailgrid are switched on by the mere presence of their keys, whatever their
        // values.
        if (QueryParams["sendmail"] != null) sendmail = true;
        bool mailgrid = false;
        if (QueryParams["mailgrid"] != null) mailgrid = true;
        string mailidsend = "";
        if (QueryParams["Emailid"] != null) mailidsend = QueryParams["Emailid"].ToString();



        NativeExcel.IWorkbook oBook = NativeExcel.Factory.CreateWorkbook();

        string Head_Title = "GSTR-2B Reconciliation Summary";

        int iYear = int.Parse(QueryParams["year"]);
        string Head_details = "F.Y.:" + iYear.ToString() + "-" + Convert.ToString(iYear + 1);
        #region GSTR-2B Recon


        EvraNia.Coffice objclord = new EvraNia.Coffice();
        DataRow drclord = objclord.GetClientDetailDro("Name", sCodeNo, 0);
        string companyname = drclord["Name"].ToString();

        if (oBook != null)
        {

            #region Detail Format
            // Filter 4 uses the Format22 writers, and every other filter value uses the Format2
            // writers. A missing or non-numeric filter throws in int.Parse.
            if (int.Parse(QueryParams["filter"]) == 4)
            {
                // As in bulk mail, "b2b" and "cdn" both produce the b2b plus cdn pair; any other
                // nature produces the amended pair.
                if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                {
                    print_GSTR_2B_Recon_recordwise_Format22Detail(ref oBook, "invoice", 1, "b2b");
                    print_GSTR_2B_Recon_recordwise_Format22DetailNote(ref oBook, "note", 2, "cdn");
                }
                else
                {
                    print_GSTR_2B_Recon_recordwise_Format22Detail(ref oBook, "invoice", 1, "b2ba");
                    print_GSTR_2B_Recon_recordwise_Format22DetailNote(ref oBook, "note", 2, "cdna");
                }
            }
            else
            {
                if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                {
                    print_GSTR_2B_Recon_recordwise_Format2Detail(ref oBook, "invoice", 1, "b2b");
                    print_GSTR_2B_Recon_recordwise_Format2DetailNote(ref oBook, "note", 2, "cdn");
                }
                else
                {
                    print_GSTR_2B_Recon_recordwise_Format2Detail(ref oBook, "invoice", 1, "b2ba");
                    print_GSTR_2B_Recon_recordwise_Format2DetailNote(ref oBook, "note", 2, "cdna");
                }

            }
            #endregion

            #region Print in Excel
            // Without sendmail, the workbook goes back in this response. With sendmail, it is
            // zipped and placed on a mail helper.
            if (!sendmail)
            {
                // The xls bytes are kept as base64 in hdnExcelData, which the base64 branch writes
                // back as the whole response.
                MemoryStream memoryStreamA = new MemoryStream();
                oBook.SaveAs(memoryStreamA, NativeExcel.XlFileFormat.xlWorkbookNormal);
                Byte[] objBytearray = new Byte[memoryStreamA.Length];
                memoryStreamA.Position = 0;
                memoryStreamA.Read(objBytearray, 0, (int)memoryStreamA.Length);
                memoryStreamA.Close();

                var querystr_col = new NameValueCollection(Request.Params);
                hdnExcelData.Value = Convert.ToBase64String(objBytearray);
                if (UtilInstal == "1")
                {
                    Response.Clear();
                    Response.Write(hdnExcelData.Value);
                    Response.End();
                    return;
                }
                else
                {
                    // Otherwise the workbook is saved a second time, straight into the response,
                    // as an attachment named tmp1.xls.
                    String sNewFileName = "tmp1.xls";
                    Response.Clear();
                    Response.ContentType = "application/vnd.ms-excel";
                    Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                    Response.AddHeader("Content-Disposition", "attachment;filename=" + sNewFileName);
                    oBook.SaveAs(Response.OutputStream);
                    Response.End();
                }

            }
            else
            {
                #region Report save in Byte and Create ZIP File
                // Writes its zip to a path of its own, as the bulk mail does.
                string HTMDirectory = Server.MapPath(@"~/BrineVik");
                string pdffilenameb = System.IO.Path.Combine(HTMDirectory, "GSTR_2B_Recordwise_" + Guid.NewGuid().ToString("N") + ".zip");
                if (File.Exists(pdffilenameb)) File.Delete(pdffilenameb);
                Stream ostream = new MemoryStream();
                // Only the xls form is produced here, so the zip entry below always has an .xls
                // name.
                oBook.SaveAs(ostream, NativeExcel.XlFileFormat.xlWorkbookNormal);

                Byte[] attachExcel = new Byte[ostream.Length];
                ostream.Position = 0;
                ostream.Read(attachExcel, 0, (int)ostream.Length);
                ostream.Close();



                Byte[] buffer = new Byte[4096];
                MemoryStream ms = new MemoryStream();

                ZipOutputStream oStream = new ZipOutputStream(ms);

                oStream.SetLevel(9);

                MemoryStream ms1 = new MemoryStream(attachExcel);
                ms1.Position = 0;


                oStream.PutNextEntry(new ZipEntry("GSTR_2B_Recordwise.xls"));
                //appending the file content into created datafile in ZIP format    
                StreamUtils.Copy(ms1, oStream, buffer);
                oStream.CloseEntry();

                oStream.Finish();

                // Trimming Capacity to Length makes GetBuffer return only the archive bytes.
                ms.Capacity = (int)ms.Length;
                ms.Position = 0;
                byte[] bytesZIP = ms.GetBuffer();

                File.WriteAllBytes(pdffilenameb, bytesZIP);

                Byte[] attachZIP = File.ReadAllBytes(pdffilenameb);
                File.Delete(pdffilenameb);
                #endregion

                // The mail helper is built from the client code and then given a subject line that
                // begins with the company name for that code.
                EvraNia.CoMailer.MailUtil objmail = new EvraNia.CoMailer.MailUtil(sCodeNo);




                objmail.Subject = getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary Recordwise";
                objmail.Header = "Dear Sir/Madam,";

                string messageInBody = " Please Check " + Head_Title + " " + Head_details;

                objmail.Body = messageInBody;


                objmail.Footer = "By BrineVik";
                objmail.AddFile(attachZIP, "GSTR2B_ReconciliationSummaryRecordwise.zip");
                objmail.MailFrom = "BrineVik";

                // The helper is kept in session under "Co_Mail" so it is still available after the
                // redirect.
                Session["Co_Mail"] = objmail;
                // mailgrid chooses the page to return to. The Emailid value travels on as a
                // mailidsend query argument.
                if (!mailgrid) objmail.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Recordwise.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Recordwise.htm", -1, "mailidsend=" + mailidsend);
                else objmail.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", -1, "mailidsend=" + mailidsend);
            }
            #endregion

        }

        #endregion
    }

    /// <summary>
    /// Same flow as print_GSTR_2B_Recon_recordwise_Format2, except that filters other than 4 use
    /// the rate-wise detail writers.
    /// </summary>
    private void print_GSTR_2B_Recon_recordwise_Format2RateWise()
    {


        string nature = "b2b";
        if (QueryParams["nature"] != null) nature = QueryParams["nature"].ToString();


        bool sendmail = false;
        if (QueryParams["sendmail"] != null) sendmail = true;
        bool mailgrid = false;
        if (QueryParams["mailgrid"] != null) mailgrid = true;
        string mailidsend = "";
        if (QueryParams["Emailid"] != null) mailidsend = QueryParams["Emailid"].ToString();



        NativeExcel.IWorkbook oBook = NativeExcel.Factory.CreateWorkbook();

        string Head_Title = "GSTR-2B Reconciliation Summary";

        int iYear = int.Parse(QueryParams["year"]);
        string Head_details = "F.Y.:" + iYear.ToString() + "-" + Convert.ToString(iYear + 1);
        #region GSTR-2B Recon

        EvraNia.Coffice objclord = new EvraNia.Coffice();
        DataRow drclord = objclord.GetClientDetailDro("Name", sCodeNo, 0);
        string companyname = drclord["Name"].ToString();

        if (oBook != null)
        {

            #region Detail Format
            // Filter 4 still uses the same Format22 writers as the non-rate-wise routine, so the
            // rate-wise flag changes nothing for that filter.
            if (int.Parse(QueryParams["filter"]) == 4)
            {
                if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                {
                    print_GSTR_2B_Recon_recordwise_Format22Detail(ref oBook, "invoice", 1, "b2b");
                    print_GSTR_2B_Recon_recordwise_Format22DetailNote(ref oBook, "note", 2, "cdn");
                }
                else
                {
                    print_GSTR_2B_Recon_recordwise_Format22Detail(ref oBook, "invoice", 1, "b2ba");
                    print_GSTR_2B_Recon_recordwise_Format22DetailNote(ref oBook, "note", 2, "cdna");
                }
            }
            else
            {
                if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                {
                    // The rate-wise writers keep the same sheet indexes and natures as the
                    // non-rate-wise writers: 1 for invoices, 2 for notes.
                    print_GSTR_2B_Recon_recordwise_Format2DetailRateWise(ref oBook, "invoice", 1, "b2b");
                    print_GSTR_2B_Recon_recordwise_Format2DetailNoteRatewise(ref oBook, "note", 2, "cdn");
                }
                else
                {
                    print_GSTR_2B_Recon_recordwise_Format2DetailRateWise(ref oBook, "invoice", 1, "b2ba");
                    print_GSTR_2B_Recon_recordwise_Format2DetailNoteRatewise(ref oBook, "note", 2, "cdna");
                }

            }
            #endregion

            #region Print in Excel
            if (!sendmail)
            {
                MemoryStream memoryStreamA = new MemoryStream();
                oBook.SaveAs(memoryStreamA, NativeExcel.XlFileFormat.xlWorkbookNormal);
                Byte[] objBytearray = new Byte[memoryStreamA.Length];
                memoryStreamA.Position = 0;
                memoryStreamA.Read(objBytearray, 0, (int)memoryStreamA.Length);
                memoryStreamA.Close();

                var querystr_col = new NameValueCollection(Request.Params);
                hdnExcelData.Value = Convert.ToBase64String(objBytearray);
                // When UtilInstal is "1", the response is only the base64 workbook text, and
                // Response.End stops further page output.
                if (UtilInstal == "1")
                {
                    Response.Clear();
                    Response.Write(hdnExcelData.Value);
                    Response.End();
                    return;
                }
                else
                {
                    String sNewFileName = "tmp1.xls";
                    Response.Clear();
                    Response.ContentType = "application/vnd.ms-excel";
                    Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                    Response.AddHeader("Content-Disposition", "attachment;filename=" + sNewFileName);
                    oBook.SaveAs(Response.OutputStream);
                    Response.End();
                }

            }
            else
            {
                #region Report save in Byte and Create ZIP File
                string HTMDirectory = Server.MapPath(@"~/BrineVik");
                // A new GUID in the file name keeps concurrent requests from writing to the same
                // zip path.
                string pdffilenameb = System.IO.Path.Combine(HTMDirectory, "GSTR_2B_Recordwise_" + Guid.NewGuid().ToString("N") + ".zip");
                if (File.Exists(pdffilenameb)) File.Delete(pdffilenameb);
                Stream ostream = new MemoryStream();
                oBook.SaveAs(ostream, NativeExcel.XlFileFormat.xlWorkbookNormal);

                Byte[] attachExcel = new Byte[ostream.Length];
                ostream.Position = 0;
                ostream.Read(attachExcel, 0, (int)ostream.Length);
                ostream.Close();



                Byte[] buffer = new Byte[4096];
                MemoryStream ms = new MemoryStream();

                ZipOutputStream oStream = new ZipOutputStream(ms);

                oStream.SetLevel(9);

                MemoryStream ms1 = new MemoryStream(attachExcel);
                ms1.Position = 0;


                oStream.PutNextEntry(new ZipEntry("GSTR_2B_Recordwise.xls"));
                //appending the file content into created datafile in ZIP format    
                StreamUtils.Copy(ms1, oStream, buffer);
                oStream.CloseEntry();

                oStream.Finish();

                // As in the other zip steps, trimming Capacity to Length means GetBuffer returns
                // only the archive bytes.
                ms.Capacity = (int)ms.Length;
                ms.Position = 0;
                byte[] bytesZIP = ms.GetBuffer();

                File.WriteAllBytes(pdffilenameb, bytesZIP);

                Byte[] attachZIP = File.ReadAllBytes(pdffilenameb);
                File.Delete(pdffilenameb);
                #endregion

                EvraNia.CoMailer.MailUtil objmail = new EvraNia.CoMailer.MailUtil(sCodeNo);




                objmail.Subject = getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary Recordwise";
                objmail.Header = "Dear Sir/Madam,";

                string messageInBody = " Please Check " + Head_Title + " " + Head_details;

                objmail.Body = messageInBody;


                objmail.Footer = "By BrineVik";
                objmail.AddFile(attachZIP, "GSTR2B_ReconciliationSummaryRecordwise.zip");
                objmail.MailFrom = "BrineVik";

                // Storing the helper in session under "Co_Mail" replaces any helper an earlier
                // request left there.
                Session["Co_Mail"] = objmail;
                if (!mailgrid) objmail.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Recordwise.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Recordwise.htm", -1, "mailidsend=" + mailidsend);
                else objmail.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", -1, "mailidsend=" + mailidsend);
            }
            #endregion

        }

        #endregion
    }


}
