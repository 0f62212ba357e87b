/*
 * Builds the party-wise GSTR-2A or GSTR-2B reconciliation report, either for one party or in bulk
 * for every party a filter returns, and then returns it in the response or zips and mails it. Both
 * paths fetch an invoice dataset and a note dataset and choose the output format by size. When
 * table 1 of each has fewer than 60,000 rows, the print helpers build an xls workbook with an
 * invoice sheet and a note sheet. Otherwise they write two CSV files into a folder named for the
 * party and the client address. The single-party path can also tidy a consolidated 2B workbook by
 * removing flagged rows, recomputing block totals and renumbering rows. Both paths share page
 * fields such as tempPath, isNewFormatPrint, maxitemxls and sCodeNo, and the zip and mail steps
 * read the files the print helpers have just written.
 */
using System;
using System.Web;

/// <summary>
/// Summary description for frmGSTR1_excelFile5 use for partywise rconsilation GSTR-2A
/// </summary>
public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
	/// <summary>
	/// Runs the report once per row of getFilter2A_BulkMail, building the datasets, workbook or CSV
	/// files and, when sendmail is 1, a zip mailed to that row's eMail. Each iteration reuses the
	/// page fields, so state such as tempPath and isNewFormatPrint carries from one party to the
	/// next.
	/// </summary>
	private void print_GSTR_2A_Recon_partywise_Format2_mailbulk()
	{
        #region Initialization
        // Called once before the loop; WriteWfile2 then records one progress line per party.
        WFileName2();

        bool sent_flag = true;
        int sent_error = 0;
        // Fixed at b2b here, so this path always takes the b2b and cdn branches below; the nature
        // query value is not read.
        string sCheckTextforFilter = "b2b";
        // year and period must both be present and numeric, or int.Parse throws before any party
        // is processed. A period of 0 means all months.
        int iYear = int.Parse(QueryParams["year"]);
        int iPeriod = int.Parse(QueryParams["period"]);
        System.Data.DataTable dt;
        // Each row supplies one party through its codeno and eMail columns. An empty table means
        // the loop body never runs, and nothing is printed or sent.
        dt = getFilter2A_BulkMail();
        int i = 0;
        System.Data.DataView dv = dt.DefaultView;

        string email = "";
        string codeno = "";
        // Replaced with a fresh workbook at the top of every iteration, so no sheet carries over
        // between parties.
        NativeExcel.IWorkbook Workbook = NativeExcel.Factory.CreateWorkbook();


        string sWhat = "GSTR-2A Reconciliation Details";

        if (ReportId == "2B")
            sWhat = "GSTR-2B Reconciliation Details";

        // Month label: period 0 gives Month : All; any other value is turned into a name by
        // Return_MonName.
        if (iPeriod != 0)
        {
            GstReporting.clspcommon clspcommon2 = new GstReporting.clspcommon();
            sWhat = sWhat + "  Month : " + clspcommon2.Return_MonName(iPeriod);

        }
        else
            sWhat = sWhat + "  Month : All";

        // Financial-year label, for example iYear 2023 gives F.Y.:2023-2024.
        string period = "F.Y.:" + iYear.ToString() + "-" + Convert.ToString(iYear + 1);
        System.Data.DataSet ds = null;
        System.Data.DataSet ds_note = null;
        int iLine = 1;
        #endregion
        for (i = 0; i < dv.Count; i++)
        {
            // Progress text such as 3 out of 10 while the third of ten parties is processed.
            WriteWfile2(Convert.ToString(i + 1) + " out of " + dv.Count);
            codeno = dv[i]["codeno"].ToString();
            // The party's code goes into session under gstCodeNo, while the client lookup, folder
            // and file names and the mail subject below use the field sCodeNo.
            HttpContext.Current.Session["gstCodeNo"] = codeno;
            email = dv[i]["eMail"].ToString();


            EvraNia.Coffice Company = new EvraNia.Coffice();
            // The returned row must have a Name column, or the DataRow indexer throws.
            System.Data.DataRow dr = Company.GetClientDetailDro("Name", sCodeNo, 0);
            string sCompany = dr["Name"].ToString();



            Workbook = NativeExcel.Factory.CreateWorkbook();

            // Called for each party before the two record-wise datasets are fetched.
            Reconciliation_Summary("");
            // With the fixed b2b value this test always passes; the else branch would request b2ba
            // and cdna data instead.
            if (sCheckTextforFilter.Trim().ToLower() == "b2b" || sCheckTextforFilter.Trim().ToLower() == "cdn")
            {
                // ds holds invoices and ds_note holds notes; the size check below counts the rows
                // in table 1 of each.
                ds = Reconciliation_SummaryRecordWiseNew("invoice", "b2b");
                ds_note = Reconciliation_SummaryRecordWiseNew("note", "cdn");
            }
            else
            {
                ds = Reconciliation_SummaryRecordWiseNew("invoice", "b2ba");
                ds_note = Reconciliation_SummaryRecordWiseNew("note", "cdna");
            }

            // Default xls path: one file per session inside tempPath, deleted first so SaveAs
            // starts from no leftover file.
            string tempPathTempFile = System.IO.Path.Combine(tempPath, "tmp_" + HttpContext.Current.Session.SessionID.ToString() + ".xls");
            string tempPathTempFile_note = "";

            if (System.IO.File.Exists(tempPathTempFile))
                System.IO.File.Delete(tempPathTempFile);


            // Size rule: if both table 1 row counts are below 60000 the xls path is used, and one
            // count at 60000 or more switches to CSV. For example, 59,999 invoices with 200 notes
            // give xls, while 60,000 invoices give CSV. An xls sheet holds at most 65,536 rows.
            maxitemxls = 60000;
            if (ds.Tables[1].Rows.Count < maxitemxls && ds_note.Tables[1].Rows.Count < maxitemxls)
                isNewFormatPrint = false;
            else
                isNewFormatPrint = true;

            if (isNewFormatPrint)
            {
                // tempPath is a field, so this folder, named from sCodeNo and the client address,
                // stays in effect for the next party and for later calls on this page.
                tempPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());

                if (!System.IO.Directory.Exists(tempPath))
                    System.IO.Directory.CreateDirectory(tempPath);

                // Each CSV file is deleted before it is written, so no old rows remain in it.
                tempPathTempFile = System.IO.Path.Combine(tempPath, sCodeNo + "_tmp_Invoice.csv");

                if (System.IO.File.Exists(tempPathTempFile))
                    System.IO.File.Delete(tempPathTempFile);

                // The CSV helpers are given the dataset and a target path; no sheets are added
                // here, so Workbook stays as created at the top of the loop.
                print_GSTR_2A_Recon_partywise_Format2DetailNew(ds, tempPathTempFile);

                tempPathTempFile_note = System.IO.Path.Combine(tempPath, sCodeNo + "_tmp_note.csv");

                if (System.IO.File.Exists(tempPathTempFile_note))
                    System.IO.File.Delete(tempPathTempFile_note);

                print_GSTR_2A_Recon_partywise_Format2DetailNew_Note(ds_note, tempPathTempFile_note);

            }
            else
            {
                
                #region Invoice Sheet
                // The invoice sheet is printed and saved to the temp xls first. The workbook is
                // then reopened from that file, so the note print adds to what was saved.
                iLine = 1;
                if (sCheckTextforFilter.Trim().ToLower() == "b2b" || sCheckTextforFilter.Trim().ToLower() == "cdn")
                    print_GSTR_2A_Recon_partywise_Format2Detail(ref Workbook, "invoice", ref iLine, tempPathTempFile, "b2b", ds);
                else
                    print_GSTR_2A_Recon_partywise_Format2Detail(ref Workbook, "invoice", ref iLine, tempPathTempFile, "b2ba", ds);
                Workbook.SaveAs(tempPathTempFile, NativeExcel.XlFileFormat.xlExcel8);
                #endregion

                #region Note Sheet
                // iLine is passed by reference to both print helpers and is advanced once between
                // the invoice and note prints.
                iLine++;
                Workbook = NativeExcel.Factory.OpenWorkbook(tempPathTempFile);
                if (sCheckTextforFilter.Trim().ToLower() == "b2b" || sCheckTextforFilter.Trim().ToLower() == "cdn")
                    print_GSTR_2A_Recon_partywise_Format2Detail_note(ref Workbook, "note", ref iLine, tempPathTempFile, "cdn", ds_note);
                else
                    print_GSTR_2A_Recon_partywise_Format2Detail_note(ref Workbook, "note", ref iLine, tempPathTempFile, "cdna", ds_note);
                Workbook.SaveAs(tempPathTempFile, NativeExcel.XlFileFormat.xlExcel8);
                // Reopened after the last save, so the download or mail step uses the workbook as
                // it was written to disk.
                Workbook = NativeExcel.Factory.OpenWorkbook(tempPathTempFile);
                #endregion
            }
            bool sendmail = false;
            // Mail is sent only when sendmail is exactly 1; any other value, or none, downloads
            // the report instead.
            if (QueryParams["sendmail"] != null && QueryParams["sendmail"].ToString() == "1")
                sendmail = true;

            if (!sendmail)
            {

                // Saves as Excel 97-2003 (xlExcel8) into memory, copies all bytes out, and sends
                // them base64-encoded as the whole response. The same bytes are kept in session
                // with the file name clt.xls.
                System.IO.Stream objStream = new System.IO.MemoryStream();
                Workbook.SaveAs(objStream, NativeExcel.XlFileFormat.xlExcel8);
                byte[] b = new byte[objStream.Length];
                objStream.Position = 0;
                objStream.Read(b, 0, (int)objStream.Length);
                objStream.Close();
                this.hdnExcelData.Value = Convert.ToBase64String(b);

                HttpContext.Current.Session["sFilename"] = "clt.xls";
                HttpContext.Current.Session["sXLVal"] = "ExcelReport";
                HttpContext.Current.Session["ExcelExcel"] = b;
                // Response.End ends the request here, so in download mode the loop does not go on
                // to another party.
                Response.Clear(); Response.Write(hdnExcelData.Value); Response.End();
            }
            else
            {

                // The zip is staged as a per-session file under the site folder, and the 2B report
                // uses its own file name.
                string Msg = Server.MapPath("~/BrineVik");

                string TempFile = System.IO.Path.Combine(Msg, "GSTR_2A_PARTYWISE_" + HttpContext.Current.Session.SessionID + ".zip");
                if (ReportId == "2B")
                    TempFile = System.IO.Path.Combine(Msg, "GSTR_2B_PARTYWISE_" + HttpContext.Current.Session.SessionID + ".zip");

                if (System.IO.File.Exists(TempFile))
                    System.IO.File.Delete(TempFile);

                byte[] excelData = null;
                System.IO.Stream objStream;
                // The xls path saves the in-memory workbook. The CSV path reads the invoice CSV
                // from disk instead, because no workbook was filled.
                if (!isNewFormatPrint)
                {
                    objStream = new System.IO.MemoryStream();
                    Workbook.SaveAs(objStream, NativeExcel.XlFileFormat.xlExcel8);
                    excelData = new byte[objStream.Length];

                    objStream.Position = 0;
                    objStream.Read(excelData, 0, (int)objStream.Length);
                    objStream.Close();
                }
                else
                {
                    excelData = System.IO.File.ReadAllBytes(tempPathTempFile);
                }



                // A 4 KB copy buffer, reused for both zip entries.
                byte[] buffer = new byte[4096];

                System.IO.MemoryStream zf = new System.IO.MemoryStream();
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipout = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(zf);
                // Level 9 is the strongest compression SharpZipLib offers.
                zipout.SetLevel(9);


                System.IO.MemoryStream msExcelData_hd = new System.IO.MemoryStream(excelData);
                msExcelData_hd.Position = 0;
                // The entry name depends on the report (2A or 2B) and the format: a single xls, or
                // an INVOICE csv that a NOTE csv follows below.
                if (ReportId == "2B")
                {
                    if (!isNewFormatPrint)
                        zipout.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_PARTYWISE.xls"));
                    else
                        zipout.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_PARTYWISE_INVOICE.csv"));
                }
                else
                {
                    if (!isNewFormatPrint)
                        zipout.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2A_PARTYWISE.xls"));
                    else
                        zipout.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2A_PARTYWISE_INVOICE.csv"));
                }
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(msExcelData_hd, zipout, buffer);

                // The note CSV is added only on the CSV path; on the xls path the notes are
                // already a sheet inside the workbook.
                if (isNewFormatPrint)
                {
                    if (tempPathTempFile_note != "")
                    {
                        msExcelData_hd = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(tempPathTempFile_note));
                        msExcelData_hd.Position = 0;
                        if (ReportId == "2B")
                            zipout.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_PARTYWISE_NOTE.csv"));
                        else
                            zipout.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2A_PARTYWISE_NOTE.csv"));
                        ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(msExcelData_hd, zipout, buffer);
                    }
                }
                // PutNextEntry closes any entry still open, so this one CloseEntry finishes the
                // last entry written.
                zipout.CloseEntry();

                zipout.Finish();
                // Setting Capacity to Length makes GetBuffer return exactly the zip bytes;
                // otherwise the returned array could carry unused trailing bytes past the end of
                // the archive.
                zf.Capacity = (int)zf.Length;
                zf.Position = 0;
                byte[] b_array = zf.GetBuffer();
                // The zip goes to TempFile and is read straight back, and the file is deleted so
                // only the bytes in memory remain.
                System.IO.File.WriteAllBytes(TempFile, b_array);
                excelData = System.IO.File.ReadAllBytes(TempFile);
                System.IO.File.Delete(TempFile);

                EvraNia.CoMailer.MailManagement Mail = new EvraNia.CoMailer.MailManagement();

                EvraNia.CoMailer.MailStringBuilder sb = new EvraNia.CoMailer.MailStringBuilder();
                // Body: an empty line, two line breaks, then text naming the report, month and
                // financial year.
                sb.AppendLine("", EvraNia.CoMailer.MailFormat.Normal);
                sb.NewLine(2);
                string bodystring = " Please Check " + sWhat + " " + period;
                sb.Append(bodystring);
                // The subject starts with getCompname(sCodeNo). For 2B, both the subject and the
                // attachment name switch to GSTR2B.
                string sSubject = getCompname(sCodeNo) + " : GSTR2A Reconciliation Summary Partywise";
                string sAttachmentName = "GSTR2A_ReconciliationSummaryPartywise.zip";
                if (ReportId == "2B")
                {
                    sSubject = getCompname(sCodeNo) + " : GSTR2B Reconciliation Summary Partywise";
                    sAttachmentName = "GSTR2B_ReconciliationSummaryPartywise.zip";
                }

                // Subject month: period 5 adds for Month : plus Return_MonName(5) and the
                // financial-year label, while period 0 adds for Month : All with no year.
                if (iPeriod != 0)
                {
                    GstReporting.clspcommon clspcommon2 = new GstReporting.clspcommon();
                    sSubject = sSubject + " for Month : " + clspcommon2.Return_MonName(iPeriod) + " " + period;
                }
                else
                {
                    sSubject = sSubject + " for Month : All";
                }

                Mail.MailSubject = sSubject;

                System.IO.MemoryStream obj15 = new System.IO.MemoryStream(excelData);
                Mail.AddAttachment(obj15, sAttachmentName, "application/zip");
                sent_flag = true;
                // sMailSendingErr is cleared before sending and filled from the mailer afterwards,
                // so the log line below shows this party's error text and not an earlier one's.
                try
                {
                    HttpContext.Current.Session["sMailSendingErr"] = "";
                    Mail.MailToAddress = email;
                    Mail.MailBody = sb.ToString();
                    Mail.SendMail();
                    HttpContext.Current.Session["sMailSendingErr"] = Mail.sMailSendingErr;
                }
                catch (Exception ex2)
                {
                    EvraNia.CoMailer.Comm.WriteLog("Error(R) in Sending Mail : " + email);
                    EvraNia.CoMailer.Comm.WriteLog("Error(R) is : " + ex2.Message + ex2.StackTrace);
                    sent_flag = false;
                }
                // sent_error is 2 when check_mailerror reports an error, and this check wins over
                // the others. It is 1 when SendMail threw and 0 otherwise. Only 0 updates the send
                // date and logs success.
                if (check_mailerror()) sent_error = 2;
                else if (!sent_flag)
                    sent_error = 1;
                else
                    sent_error = 0;
                if (sent_error == 0)
                {
                    UpdateSendMailDate();
                    // The dd-MMM-yyyy hh:mm format uses a 12-hour clock with no AM/PM marker.
                    WriteLog("Sending Mail Sucessfully : Codeno (" + sCodeNo + " ) " + email + " " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm"));
                }
                else
                    WriteLog("Error(R) in Sending Mail : Codeno (" + sCodeNo + " ) " + email + " " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm") + " " + HttpContext.Current.Session["sMailSendingErr"]);
            }
        }
    }

	/// <summary>
	/// Entry point for the party-wise report. A mailBulk parameter hands control to the bulk loop.
	/// Otherwise one report is built for sCodeNo from the nature, filter, period and quarter
	/// parameters, optionally post-processed for consolidated 2B, and then returned in the response
	/// or handed to the mailer.
	/// </summary>
	private void print_GSTR_2A_Recon_partywise_Format2()
	{
		if (QueryParams["mailBulk"] != null)
		{
			// Returns right after the bulk run, so none of the single-party steps below run for a
			// bulk request.
			print_GSTR_2A_Recon_partywise_Format2_mailbulk();
			return;
		}

        string sCheckTextforFilter = "b2b";
        // nature b2b or cdn, in any case and with spaces trimmed, selects b2b and cdn data; any
        // other value selects b2ba and cdna.
        if (QueryParams["nature"] != null) sCheckTextforFilter = QueryParams["nature"].ToString();

        bool sendmail = false;
        // Here any sendmail value, even 0, turns mailing on, while the bulk path requires exactly
        // 1.
        if (QueryParams["sendmail"] != null)
            sendmail = true;


        EvraNia.Coffice Company = new EvraNia.Coffice();
        System.Data.DataRow dr = Company.GetClientDetailDro("Name", sCodeNo, 0);
        string sCompany = dr["Name"].ToString();
        // year and period must be present and numeric, or int.Parse throws.
        int iYear = int.Parse(QueryParams["year"]);
        int iPeriod = int.Parse(QueryParams["period"]);

		NativeExcel.IWorkbook Workbook = NativeExcel.Factory.CreateWorkbook();

		System.Data.DataSet ds1 = null;
		System.Data.DataSet ds2 = null;

		string sWhat = "GSTR-2A Reconciliation Details";

		if (ReportId == "2B")
			sWhat = "GSTR-2B Reconciliation Details";

		string strfilter = "";

		// filter must be present and numeric. The values map as follows: 1 Partly Matched, 2
		// Matched, 3 Not in GSTR-2A (or GSTR-2B for ReportId 2B), 4 Not in Records, 5 UnMatched;
		// any other number adds no suffix. For example, filter 3 with ReportId 2B gives GSTR-2B
		// Reconciliation Details (Not in GSTR-2B).
		if (int.Parse(QueryParams["filter"]) == 1)
			strfilter = "Partly Matched";

		if (int.Parse(QueryParams["filter"]) == 2)
			strfilter = "Matched";

		if (int.Parse(QueryParams["filter"]) == 5)
			strfilter = "UnMatched";

		if (int.Parse(QueryParams["filter"]) == 3)
		{
			strfilter = "Not in GSTR-2A";
			if (ReportId == "2B")
				strfilter = "Not in GSTR-2B";
		}
		if (int.Parse(QueryParams["filter"]) == 4)
			strfilter = "Not in Records";

		if (strfilter.Trim() != "")
			sWhat = sWhat + " (" + strfilter + ")";

		// for quarterly
		int isMonthorQuat = 0; // 0 month, 1 quarter
		// isQQ affects the label only when period is 0, where 1 gives Quarter : All instead of
		// Month : All.
		if (QueryParams["isQQ"] != null)
			isMonthorQuat = int.Parse(QueryParams["isQQ"]);

		if (iPeriod != 0)
		{
			GstReporting.clspcommon clspcommon2 = new GstReporting.clspcommon();
			int iPfrom = 0;
			int iPto = 0;
			// pFrom and pTo stay 0 when missing or when they hold the text undefined. If both are
			// 0 the label names the month. Otherwise, for example pFrom 4 and pTo 6, it becomes
			// Quarter : followed by the names for 4 and 6 joined by a dash.
			if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") iPfrom = int.Parse(QueryParams["pFrom"]);
			if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") iPto = int.Parse(QueryParams["pTo"]);
			if (iPfrom == 0 && iPto == 0)
				sWhat = sWhat + "  Month : " + clspcommon2.Return_MonName(iPeriod);
			else
				sWhat = sWhat + "  Quarter : " + clspcommon2.Return_MonName(iPfrom) + "-" + clspcommon2.Return_MonName(iPto);

		}
		else
			if (isMonthorQuat == 0)
			sWhat = sWhat + "  Month : All";
		else
			sWhat = sWhat + "  Quarter : All";

		if (sCheckTextforFilter.Trim().ToLower() == "b2b" || sCheckTextforFilter.Trim().ToLower() == "cdn")
		{
			// Table 1 of ds1 (invoices) and of ds2 (notes) feeds the size check below.
			ds1 = Reconciliation_SummaryRecordWiseNew("invoice", "b2b");
			ds2 = Reconciliation_SummaryRecordWiseNew("note", "cdn");
		}
		else
		{
			ds1 = Reconciliation_SummaryRecordWiseNew("invoice", "b2ba");
			ds2 = Reconciliation_SummaryRecordWiseNew("note", "cdna");
		}

        int iLine = 1;

		if (Workbook != null)
        {

			// Default xls path, one file per session, deleted first so SaveAs starts from no
			// leftover file.
			string tempPathTempFile = System.IO.Path.Combine(tempPath, "tmp_" + HttpContext.Current.Session.SessionID.ToString() + ".xls");
            string tempPathTempFile_note = "";

			if (System.IO.File.Exists(tempPathTempFile))
				System.IO.File.Delete(tempPathTempFile);


            // Same 60000 threshold as the bulk path: both counts must be below it to keep the xls
            // format.
            maxitemxls = 60000;
            if (ds1.Tables[1].Rows.Count < maxitemxls && ds2.Tables[1].Rows.Count < maxitemxls)
                isNewFormatPrint = false;
            else
                isNewFormatPrint = true;

            if (isNewFormatPrint)
            {
                // This changes the tempPath field, so the per-party folder stays in effect after
                // this call.
                tempPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());
                
                if (!System.IO.Directory.Exists(tempPath))
                    System.IO.Directory.CreateDirectory(tempPath);

                tempPathTempFile = System.IO.Path.Combine(tempPath, sCodeNo + "_tmp_Invoice.csv");
                
                if (System.IO.File.Exists(tempPathTempFile))
                    System.IO.File.Delete(tempPathTempFile);

                print_GSTR_2A_Recon_partywise_Format2DetailNew(ds1, tempPathTempFile);

                tempPathTempFile_note = System.IO.Path.Combine(tempPath, sCodeNo + "_tmp_note.csv");

                if (System.IO.File.Exists(tempPathTempFile_note))
                    System.IO.File.Delete(tempPathTempFile_note);

                print_GSTR_2A_Recon_partywise_Format2DetailNew_Note(ds2, tempPathTempFile_note);

                // For a download on the CSV path, the invoice file is returned inline when it is
                // under 10 MB; otherwise only a message with the folder path is sent.
                if (!sendmail)
                {
                    decimal file_size_HEAD = Convert.ToDecimal(new System.IO.FileInfo(tempPathTempFile).Length);
                    string tempData_hd = "";
                    // Size in MB: 15,728,640 bytes / 1024 / 1024 = 15, which is not below 10, so
                    // that file takes the path message.
                    decimal MaxFileSizeMB_hd = file_size_HEAD / 1024 / 1024;
                    if (MaxFileSizeMB_hd < 10)
                    {
                        // The response text is CSV followed by a space and the invoice file
                        // contents, ASCII-encoded and then base64-encoded. Encoding.ASCII turns
                        // any non-ASCII character into a question mark.
                        string stempData_s1 = "CSV " + System.IO.File.ReadAllText(tempPathTempFile);
                        byte[] buffer_s1 = System.Text.Encoding.ASCII.GetBytes(stempData_s1);
                        tempData_hd = Convert.ToBase64String(buffer_s1);
                        string stempData_s2 = System.IO.File.ReadAllText(tempPathTempFile_note);
                        byte[] buffer_s2 = System.Text.Encoding.ASCII.GetBytes(stempData_s2);
                        string sNoteData = Convert.ToBase64String(buffer_s2);
                    }
                    else
                    {
                        // An E01 prefix followed by tempPath with every backslash doubled, so
                        // C:\a\b is sent as C:\\a\\b.
                        tempData_hd = "E01 Csv Path for Invoice and Note is " + tempPath.Replace("\\", "\\\\");
                    }

                    // Ends the request, so the mail and clean-up code below is never reached for a
                    // CSV download.
                    Response.Clear(); Response.Write(tempData_hd); Response.End();
                    return;
                }
            }
            else
            {
                #region print in old normal format xls
                //Print as per normal old format in xls
                iLine = 1;
                // Same invoice-then-note order as the bulk path: print, save to the temp xls,
                // reopen, print the notes, save and reopen.
                if (sCheckTextforFilter.Trim().ToLower() == "b2b" || sCheckTextforFilter.Trim().ToLower() == "cdn")
                    print_GSTR_2A_Recon_partywise_Format2Detail(ref Workbook, "invoice", ref iLine, tempPathTempFile, "b2b", ds1);
                else
                    print_GSTR_2A_Recon_partywise_Format2Detail(ref Workbook, "invoice", ref iLine, tempPathTempFile, "b2ba", ds1);
                //oldExcelFormat
                Workbook.SaveAs(tempPathTempFile, NativeExcel.XlFileFormat.xlExcel8);

                iLine++;
                Workbook = NativeExcel.Factory.OpenWorkbook(tempPathTempFile);
                if (sCheckTextforFilter.Trim().ToLower() == "b2b" || sCheckTextforFilter.Trim().ToLower() == "cdn")
                    print_GSTR_2A_Recon_partywise_Format2Detail_note(ref Workbook, "note", ref iLine, tempPathTempFile, "cdn", ds2);
                else
                    print_GSTR_2A_Recon_partywise_Format2Detail_note(ref Workbook, "note", ref iLine, tempPathTempFile, "cdna", ds2);

                //oldExcelFormat
                Workbook.SaveAs(tempPathTempFile, NativeExcel.XlFileFormat.xlExcel8);

                // Reopened from disk so the clean-up below reads cells from the saved workbook.
                Workbook = NativeExcel.Factory.OpenWorkbook(tempPathTempFile);
                #endregion
            }

            #region Delete notice
            // InterPeriodOption is a field and keeps whatever value it already held when the
            // parameter is absent.
            if (QueryParams["InterPeriodOption"] != null)
                InterPeriodOption = QueryParams["InterPeriodOption"].ToString();
            string consiFlag = "0";
            // consiflag defaults to 0. The clean-up below runs only when ReportId is 2B, in any
            // case, and consiflag is 1.
            if (QueryParams["consiflag"] != null) consiFlag = QueryParams["consiflag"].ToString();

            iLine = 1;

            // Works on the xls workbook: sheet 1 holds invoices and sheet 2 holds notes, with data
            // starting at row 6. MaxRowINvv and maxRowCdn are the exclusive upper bounds of the
            // forward scans.
            if (ReportId.ToUpper() == "2B" && consiFlag == "1")
            {
                int iROW2 = 6;
                string cellAddress = "B";
                string scheck2 = "";
                string scheck1 = "";
                string scheck3 = "";

                iLine = 1;

                iROW2 = 6;
                cellAddress = "B";
                scheck2 = "";
                scheck1 = "";
                scheck3 = "";

                iLine = 1;
                // Forward pass over invoices. For each non-blank status in column B, the key comes
                // from column R for Not in Rec and from column D otherwise. For Not in 2B or Not
                // in Rec rows, delete_flag2A2 receives the next row, an empty scheck2, the key,
                // the status and the row limit.
                for (iROW2 = 6; iROW2 < MaxRowINvv; iROW2++)
                {
                    cellAddress = "B" + iROW2;
                    if ((Workbook.Worksheets[iLine].Cells[cellAddress].Value != null) && ((Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString().Trim() != "")))
                    {
                        scheck3 = Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString();
                        if ((scheck3.ToUpper() == "Not in Rec".ToUpper()))
                        {
                            cellAddress = "R" + iROW2;
                            scheck1 = Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString();
                        }
                        else
                        {
                            cellAddress = "D" + iROW2;
                            scheck1 = Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString();
                        }
                        if ((scheck3.ToUpper() == "Not in 2B".ToUpper()) || (scheck3.ToUpper() == "Not in Rec".ToUpper()))
                            if (iROW2 < MaxRowINvv)
                                delete_flag2A2(ref Workbook, iLine, iROW2 + 1, scheck2, scheck1, scheck3, MaxRowINvv);
                    }
                }

                {
                    // Backward pass that deletes every row whose column B reads deleted, in any
                    // case. Working from the bottom up means each deletion shifts only rows
                    // already checked, so no row is skipped. Rows 1 to 5 are never examined.
                    for (iROW2 = MaxRowINvv; iROW2 > 5; iROW2--)
                    {
                        cellAddress = "B" + iROW2;
                        if ((Workbook.Worksheets[iLine].Cells[cellAddress].Value != null) && ((Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString().Trim() != "")))
                        {
                            scheck3 = Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString();
                            if ((scheck3.ToLower() == "deleted"))
                            {
                                Workbook.Worksheets[iLine].Range[iROW2, 1].Select();
                                Workbook.Worksheets[iLine].Selection.EntireRow.Delete();
                            }
                        }
                    }
                }


                //for Note Sheet 

                iROW2 = 6;
                cellAddress = "B";
                scheck2 = "";
                scheck1 = "";
                scheck3 = "";
                // The note sheet is the second worksheet.
                iLine = 2;

                // The note sheet gets the same two passes, bounded by maxRowCdn. It differs in
                // three ways: the cell is only tested for null, so blank text still counts;
                // scheck2 carries the status text; and the Not in Rec key comes from column S.
                for (iROW2 = 6; iROW2 < maxRowCdn; iROW2++)
                {
                    cellAddress = "B" + iROW2;
                    if ((Workbook.Worksheets[iLine].Cells[cellAddress].Value != null))
                    {
                        scheck3 = Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString();
                        scheck2 = Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString();
                        if ((scheck3.ToUpper() == "Not in Rec".ToUpper()))
                        {
                            cellAddress = "s" + iROW2;
                            scheck1 = Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString();
                        }
                        else
                        {
                            cellAddress = "D" + iROW2;
                            scheck1 = Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString();
                        }
                        if ((scheck3.ToUpper() == "Not in 2B".ToUpper()) || (scheck3.ToUpper() == "Not in Rec".ToUpper()))
                            if (iROW2 < maxRowCdn)
                                delete_flag2A2(ref Workbook, iLine, iROW2 + 1, scheck2, scheck1, scheck3, maxRowCdn);
                    }
                }

                {
                    // Bottom-up removal of rows marked deleted on the note sheet, for the same
                    // reason as on the invoice sheet.
                    for (iROW2 = maxRowCdn; iROW2 > 5; iROW2--)
                    {
                        cellAddress = "B" + iROW2;
                        if ((Workbook.Worksheets[iLine].Cells[cellAddress].Value != null))
                        {
                            scheck3 = Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString();
                            if ((scheck3.ToLower() == "deleted"))
                            {
                                Workbook.Worksheets[iLine].Range[iROW2, 1].Select();
                                Workbook.Worksheets[iLine].Selection.EntireRow.Delete();
                            }
                        }
                    }
                }

                //Invoice totals recalculated after removing deleted records
                iLine = 1;
                string strTochk = "";
                string strTochkTaxble = "";
                string strTochkTax = "";
                string strTochkRevInv = "";
                string strTochkRevTaxble = "";
                string strTochkRevTax = "";
                string temp = "";
                decimal dblProInv = 0;
                decimal dblProtaxable = 0;
                decimal dblProTax = 0;
                decimal dblRevInv = 0;
                decimal dblRevTaxable = 0;
                decimal dblRevTax = 0;
                for (iROW2 = 6; iROW2 < MaxRowINvv; iROW2++)
                {
                    cellAddress = "A" + iROW2;
                    temp = "A" + Convert.ToString(iROW2 - 1);
                    if ((Workbook.Worksheets[iLine].Cells[cellAddress].Value == null) && (Workbook.Worksheets[iLine].Cells[temp].Value != null))
                    {
                        strTochk = "G" + iROW2;
                        strTochkTaxble = "H" + iROW2;
                        strTochkTax = "I" + iROW2;
                        strTochkRevInv = "U" + iROW2;
                        strTochkRevTaxble = "V" + iROW2;
                        strTochkRevTax = "W" + iROW2;
                        dblProInv = 0;
                        dblProtaxable = 0;
                        dblProTax = 0;
                        dblRevInv = 0;
                        dblRevTaxable = 0;
                        dblRevTax = 0;
                        // Stops at row 6 at the latest, so a block without a header row sums
                        // everything from row 6 down to the total row.
                        for (int l = iROW2 - 1; l > 5; l--)
                        {
                            cellAddress = "G" + l;
                            if (Workbook.Worksheets[iLine].Cells[cellAddress].Value != null)
                            {
                                // A break here leaves the whole upward walk, not only this column.
                                // Meeting any of the six header texts ends all six sums at that
                                // row.
                                if (Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString().Trim() == "Invoice Value")
                                    break;
                                // Each non-null cell's text goes through CDec before being added;
                                // null cells add nothing.
                                dblProInv = dblProInv + CDec(Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString());
                            }
                            cellAddress = "H" + l;
                            if (Workbook.Worksheets[iLine].Cells[cellAddress].Value != null)
                            {
                                if (Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString().Trim() == "Taxable Value")
                                    break;
                                dblProtaxable = dblProtaxable + CDec(Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString());
                            }
                            cellAddress = "I" + l;
                            if (Workbook.Worksheets[iLine].Cells[cellAddress].Value != null)
                            {
                                if (Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString().Trim() == "TAX")
                                    break;
                                dblProTax = dblProTax + CDec(Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString());
                            }
                            cellAddress = "U" + l;
                            if (Workbook.Worksheets[iLine].Cells[cellAddress].Value != null)
                            {
                                if (Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString().Trim() == "Invoice Value")
                                    break;
                                dblRevInv = dblRevInv + CDec(Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString());
                            }
                            cellAddress = "V" + l;
                            if (Workbook.Worksheets[iLine].Cells[cellAddress].Value != null)
                            {
                                if (Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString().Trim() == "Taxable Value")
                                    break;
                                dblRevTaxable = dblRevTaxable + CDec(Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString());
                            }
                            cellAddress = "W" + l;
                            if (Workbook.Worksheets[iLine].Cells[cellAddress].Value != null)
                            {
                                if (Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString().Trim() == "TAX")
                                    break;
                                dblRevTax = dblRevTax + CDec(Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString());
                            }
                        }
                        // All six sums are written even when they are 0, replacing whatever the
                        // total row held after the deletions.
                        Workbook.Worksheets[iLine].Cells[strTochk].Value = dblProInv;
                        Workbook.Worksheets[iLine].Cells[strTochkTaxble].Value = dblProtaxable;
                        Workbook.Worksheets[iLine].Cells[strTochkTax].Value = dblProTax;
                        Workbook.Worksheets[iLine].Cells[strTochkRevInv].Value = dblRevInv;
                        Workbook.Worksheets[iLine].Cells[strTochkRevTaxble].Value = dblRevTaxable;
                        Workbook.Worksheets[iLine].Cells[strTochkRevTax].Value = dblRevTax;
                    }
                }

                //rearrange Sr.No below each Sr header
                int iSrNo = 0;
                int iSrRow = 0;
                // Numbering restarts at 1 under every A cell that reads Sr, in any case, and runs
                // down until an empty A cell or the next Sr. The numbers are stored as text, and
                // the outer scan resumes past the row that ended the block.
                for (iROW2 = 6; iROW2 < MaxRowINvv; iROW2++)
                {
                    cellAddress = "A" + iROW2;
                    if ((Workbook.Worksheets[iLine].Cells[cellAddress].Value != null) && (Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString().Trim().ToUpper() == "Sr".ToUpper()))
                    {
                        iSrNo = 1;
                        for (iSrRow = iROW2 + 1; iSrRow < MaxRowINvv; iSrRow++)
                        {
                            cellAddress = "A" + iSrRow;
                            if ((Workbook.Worksheets[iLine].Cells[cellAddress].Value == null) || (Workbook.Worksheets[iLine].Cells[cellAddress].Value.ToString().Trim().ToUpper() == "Sr".ToUpper()))
                                break;
                            Workbook.Worksheets[iLine].Cells[cellAddress].Value = iSrNo.ToString();
                            iSrNo++;
                        }
                        iROW2 = iSrRow;
                    }
                }
            }
            #endregion

            #region #Finish Sheet
            // Financial-year label used in the mail body, for example 2024 gives F.Y.:2024-2025.
            string period = "F.Y.:" + iYear.ToString() + "-" + Convert.ToString(iYear + 1);
            if (!sendmail)
            {
                // Download: the workbook, including any consolidated clean-up, is saved as
                // xlExcel8 into memory and returned base64-encoded as the whole response, with the
                // bytes also kept in session as clt.xls.
                System.IO.Stream objStream = new System.IO.MemoryStream();
                Workbook.SaveAs(objStream, NativeExcel.XlFileFormat.xlExcel8);
                byte[] b = new byte[objStream.Length];
                objStream.Position = 0;
                objStream.Read(b, 0, (int)objStream.Length);
                objStream.Close();

                this.hdnExcelData.Value = Convert.ToBase64String(b);

                HttpContext.Current.Session["sFilename"] = "clt.xls";
                HttpContext.Current.Session["sXLVal"] = "ExcelReport";
                HttpContext.Current.Session["ExcelExcel"] = b;
                Response.Clear(); Response.Write(hdnExcelData.Value); Response.End();
            }
            else
            {
                // The zip is written to a per-session file name under the site folder and then
                // read back. Sends from different sessions use different paths.
                string Msg = Server.MapPath("~/BrineVik");

                string TempFile = System.IO.Path.Combine(Msg, "GSTR_2A_PARTYWISE_" + HttpContext.Current.Session.SessionID + ".zip");
                if (ReportId == "2B")
                    TempFile = System.IO.Path.Combine(Msg, "GSTR_2B_PARTYWISE_" + HttpContext.Current.Session.SessionID + ".zip");

                if (System.IO.File.Exists(TempFile))
                    System.IO.File.Delete(TempFile);

                byte[] excelData = null;
                System.IO.Stream objStream;
                // As in the bulk path, the xls format comes from the workbook in memory and the
                // CSV format from the invoice file on disk.
                if (!isNewFormatPrint)
                {
                    objStream = new System.IO.MemoryStream();
                    Workbook.SaveAs(objStream, NativeExcel.XlFileFormat.xlExcel8);
                    excelData = new byte[objStream.Length];

                    objStream.Position = 0;
                    objStream.Read(excelData, 0, (int)objStream.Length);
                    objStream.Close();
                }
                else
                {
                    excelData = System.IO.File.ReadAllBytes(tempPathTempFile);
                }



                byte[] buffer = new byte[4096];

                System.IO.MemoryStream zf = new System.IO.MemoryStream();
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipout = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(zf);
                zipout.SetLevel(9);


                System.IO.MemoryStream msExcelData_hd = new System.IO.MemoryStream(excelData);
                msExcelData_hd.Position = 0;
                if (ReportId == "2B")
                {
                    if (!isNewFormatPrint)
                        zipout.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_PARTYWISE.xls"));
                    else
                        zipout.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_PARTYWISE_INVOICE.csv"));
                }
                else
                {
                    if (!isNewFormatPrint)
                        zipout.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2A_PARTYWISE.xls"));
                    else
                        zipout.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2A_PARTYWISE_INVOICE.csv"));
                }
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(msExcelData_hd, zipout, buffer);

                if (isNewFormatPrint)
                {
                    // The note CSV becomes a second entry only on the CSV path.
                    if (tempPathTempFile_note != "")
                    {
                        msExcelData_hd = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(tempPathTempFile_note));
                        msExcelData_hd.Position = 0;
                        if (ReportId == "2B")
                            zipout.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_PARTYWISE_NOTE.csv"));
                        else
                            zipout.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2A_PARTYWISE_NOTE.csv"));
                        ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(msExcelData_hd, zipout, buffer);
                    }
                }
                zipout.CloseEntry();

                zipout.Finish();
                // Same trim as in the bulk path, so GetBuffer returns only the archive bytes.
                zf.Capacity = (int)zf.Length;
                zf.Position = 0;
                byte[] b_array = zf.GetBuffer();
                System.IO.File.WriteAllBytes(TempFile, b_array);
                excelData = System.IO.File.ReadAllBytes(TempFile);
                System.IO.File.Delete(TempFile);

                // No mail is sent directly here. A MailUtil built for sCodeNo receives the
                // subject, header, body, footer and the zip, and is stored in session under
                // Co_Mail before Redirect is called.
                EvraNia.CoMailer.MailUtil Mail = new EvraNia.CoMailer.MailUtil(sCodeNo);
                if (ReportId == "2B")
                    Mail.Subject = getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary Partywise";
                else
                    Mail.Subject = getCompname(sCodeNo) + " : Please find GSTR2A Reconciliation Summary Partywise";
                Mail.Header = "Dear Sir/Madam,";

                // The body names the report with its filter and month or quarter label, followed
                // by the financial year.
                Mail.Body = " Please Check " + sWhat + " " + period;
                Mail.Footer = "By BrineVik";

                if (ReportId == "2B")
                    Mail.AddFile(excelData, "GSTR2B_ReconciliationSummaryPartywise.zip");
                else
                    Mail.AddFile(excelData, "GSTR2A_ReconciliationSummaryPartywise.zip");
                Mail.MailFrom = "BrineVik";
                Session["Co_Mail"] = Mail;
                // Both target arguments point to the party-wise reconciliation page.
                Mail.Redirect("~/BrineVik/GSTR1/GSTR2A_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR2A_Reconciliation_Partywise.htm", -1, "");

            }
            #endregion
        }
    }

}
