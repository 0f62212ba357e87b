/*
 * Builds a GSTR-2A or GSTR-2B reconciliation report for each party returned by
 * getFilter2A_BulkMail, then either writes it to the response as base64 or zips it and mails it to
 * that party's address. For each party the code stores the party code in session, fetches invoice
 * and note datasets, and picks the output format by row count: an xls workbook whose invoice and
 * note sheets are built in turn and saved to and reopened from a temp file, or a pair of CSV
 * files. Mail results are logged per party, and UpdateSendMailDate runs only after a send with no
 * error. The delete_flag helpers scan forward from a given row of a worksheet or DataTable and
 * mark the row just above the start as deleted when a later row matches on status, invoice number
 * and, depending on the helper, GSTIN and date.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using NativeExcel;
using System.IO;
using System.Collections.Specialized;
using System.Data;
using EvraNia.CoMailer;
using GstReporting;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;



public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region 2A and 2B Partywise
    /// <summary>
    /// GSTR 2A B2bDetailed Record 
    /// invoice wise with party code No
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format22_mailbulk()
    {
        WFileName2();
        bool flg = true;
        // Mail outcome code set after each send: 0 when no error was found, 1 when SendMail threw,
        // 2 when check_mailerror reports an error.
        int mailstatus = 0;

        // act is fixed to "b2b", so the comparisons below select the "b2b" invoice and "cdn" note
        // datasets and the matching sheet printers.
        string act = "b2b";
        // int.Parse throws if year or period is absent or not numeric, so both query values are
        // required before any party is processed.
        int year = int.Parse(QueryParams["year"]);
        int month = int.Parse(QueryParams["period"]);
        DataTable dt = getFilter2A_BulkMail();
        int ix = 0;
        DataView DView = dt.DefaultView;
        string semailId = ""; string sCode = "";
        IWorkbook book = Factory.CreateWorkbook();
        string headerlabel = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B") headerlabel = "GSTR-2B Reconciliation Details";
        string fyearlbl = "";

        // For year 2023 this gives "F.Y.:2023-2024".
        string yearlabel = ("F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1));
        // A nonzero month labels either that single month or, when pFrom or pTo is supplied, the
        // pFrom-pTo range, always followed by the financial year.
        if (month != 0)
        {
            clspcommon op = new clspcommon();
            int pFrom = 0;
            int pTo = 0;
            // The literal "undefined" is treated the same as an absent value and leaves the bound
            // at 0.
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") pFrom = int.Parse(QueryParams["pFrom"]);//period
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") pTo = int.Parse(QueryParams["pTo"]);
            if (pFrom == 0 && pTo == 0)
            {
                headerlabel = headerlabel + "  Month : " + op.Return_MonName(month);
                fyearlbl = " for Month : " + op.Return_MonName(month) + " " + yearlabel;
            }
            else
            {
                headerlabel = headerlabel + "  Month : " + op.Return_MonName(pFrom) + "-" + op.Return_MonName(pTo);
                fyearlbl = " for Month : " + op.Return_MonName(pFrom) + "-" + op.Return_MonName(pTo) + " " + yearlabel;
            }
        }
        else
        {
            int pFrom = 0;
            int pTo = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") pFrom = int.Parse(QueryParams["pFrom"]);//period
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") pTo = int.Parse(QueryParams["pTo"]);
            // The first else below belongs to the inner pFrom/pTo test and the second to the
            // ReportId test, so for 2B with month 0 the label is always "All" even when a range is
            // supplied; for other reports a range gives short month names plus the year label.
            if (ReportId != "2B") if (pFrom == 0 && pTo == 0)
                {
                    headerlabel = headerlabel + "  Month : All";
                    fyearlbl = "  for Month : All";
                }
                else
                {
                    headerlabel = headerlabel + "  Month : " + getMonthshortFirstThree(pFrom.ToString()) + " - " + getMonthshortFirstThree(pTo.ToString());
                    fyearlbl = " for Month : " + getMonthshortFirstThree(pFrom.ToString()) + " - " + getMonthshortFirstThree(pTo.ToString()) + " " + yearlabel;
                }
            else
            {
                headerlabel = headerlabel + "  Month : All";
                fyearlbl = "  for Month : All";
            }
        }

        DataSet dsInvdata = null;
        DataSet dsNotedata = null;
        int i = 1;
        ix = 0;
        // One pass per filtered party row; each pass builds, and in mail mode sends, a separate
        // report.
        for (; ix < DView.Count; ix++)
        {
            // Progress text such as "3 out of 12" is written through WriteWfile2 before each party
            // is processed.
            WriteWfile2((ix + 1) + " out of " + DView.Count);
            sCode = DView[ix]["codeno"].ToString();
            // The party code goes into session before the summary and record calls that follow, so
            // those calls run after it is set for this party.
            Session["gstCodeNo"] = sCode;
            semailId = DView[ix]["eMail"].ToString();
            Reconciliation_Summary("");
            EvraNia.Coffice ck = new EvraNia.Coffice();
            DataRow front_tdd = ck.GetClientDetailDro("Name", sCodeNo, 0);
            string partyname = front_tdd["Name"].ToString();
            // A fresh workbook per party keeps sheets from the previous party out of this party's
            // file.
            book = Factory.CreateWorkbook();

            if (act.Trim().ToLower() == "b2b" || act.Trim().ToLower() == "cdn")
            {
                dsInvdata = Reconciliation_SummaryRecordWiseNew("invoice", "b2b");
                dsNotedata = Reconciliation_SummaryRecordWiseNew("note", "cdn");
            }
            else
            {
                dsInvdata = Reconciliation_SummaryRecordWiseNew("invoice", "b2ba");
                dsNotedata = Reconciliation_SummaryRecordWiseNew("note", "cdna");
            }
            // The temp xls name is tied to the session ID, so each pass reuses and first deletes
            // the same file.
            string pathn = Path.Combine(tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + ".xls");

            string pathninv2 = "";
            string pathnnote = "";
            if (File.Exists(pathn)) File.Delete(pathn);
            // Either dataset reaching 60000 rows in Tables[1] switches to CSV output: 59999
            // invoices with 100 notes stays xls, while 60000 invoices goes to CSV.
            maxitemxls = 60000;
            if (dsInvdata.Tables[1].Rows.Count < maxitemxls && dsNotedata.Tables[1].Rows.Count < maxitemxls) isNewFormatPrint = false;
            else isNewFormatPrint = true;
            i = 1;
            if (!isNewFormatPrint)
            {
                // i is the sheet counter passed by reference; after the invoice sheet it is
                // increased so the note sheet is added at the next position.
                if (act.Trim().ToLower() == "b2b" || act.Trim().ToLower() == "cdn") print_GSTR_2A_Recon_partywise_Format22Detail(ref book, "invoice", ref i, "b2b", dsInvdata);
                else print_GSTR_2A_Recon_partywise_Format22Detail(ref book, "invoice", ref i, "b2ba", dsInvdata);

                pathn = Path.Combine(tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + ".xls");
                // The workbook is saved and reopened from disk between the invoice and note
                // sheets, and again after the note sheet, so book always holds the saved file's
                // content.
                if (File.Exists(pathn)) File.Delete(pathn); book.SaveAs(pathn, XlFileFormat.xlWorkbookNormal);
                i = i + 1;
                book = Factory.OpenWorkbook(pathn);
                if (act.Trim().ToLower() == "b2b" || act.Trim().ToLower() == "cdn") print_GSTR_2A_Recon_partywise_Format22Detail_Note(ref book, "note", ref i, "cdn", dsNotedata);
                else print_GSTR_2A_Recon_partywise_Format22Detail_Note(ref book, "note", ref i, "cdna", dsNotedata);
                book.SaveAs(pathn, XlFileFormat.xlWorkbookNormal);
                book = Factory.OpenWorkbook(pathn);
            }
            else
            {
                // tempPath is reassigned here to a folder per party code and remote address, and
                // it keeps that value for later parties in this loop.
                tempPath = Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());
                if (!Directory.Exists(tempPath)) Directory.CreateDirectory(tempPath);
                pathninv2 = Path.Combine(tempPath, sCodeNo + "_tmp_Invoice.csv");
                if (File.Exists(pathninv2)) File.Delete(pathninv2);
                // Invoice and note records go to two separate CSV files in that folder, each
                // deleted first if left from an earlier run.
                print_GSTR_2A_Recon_partywise_Format22DetailCSV(dsInvdata, pathninv2);
                pathnnote = Path.Combine(tempPath, sCodeNo + "_tmp_note.csv");
                if (File.Exists(pathnnote)) File.Delete(pathnnote);
                print_GSTR_2A_Recon_partywise_Format22DetailCSV_Note(dsNotedata, pathnnote);
            }

            bool emailflag = false;
            // Only sendmail=1 selects mailing; any other value or an absent parameter writes the
            // workbook to the response.
            if (QueryParams["sendmail"] != null && QueryParams["sendmail"].ToString() == "1") emailflag = true;
            // Response.End ends the request, so in this mode only the first party in the view is
            // returned.
            if (!emailflag)
            {
                System.IO.Stream outStream = new System.IO.MemoryStream();
                book.SaveAs(outStream, NativeExcel.XlFileFormat.xlWorkbookNormal);
                Byte[] retbytes = new Byte[outStream.Length];
                outStream.Position = 0;
                outStream.Read(retbytes, 0, (int)outStream.Length);
                outStream.Close();

                NameValueCollection nvc = new NameValueCollection(Request.Params);
                hdnExcelData.Value = Convert.ToBase64String(retbytes);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = retbytes;
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
            }
            else
            {
                string filepath = Server.MapPath("~");
                // A new GUID per pass keeps the zip file name unique even when several parties are
                // processed in one request.
                string zipUid = Guid.NewGuid().ToString("N");
                string zipFileName = Path.Combine(filepath, "BrineVik", "GSTR_2A_PARTYWISE_" + zipUid + ".zip");
                if (ReportId == "2B") zipFileName = Path.Combine(filepath, "BrineVik", "GSTR_2B_PARTYWISE_" + zipUid + ".zip");

                if (File.Exists(zipFileName)) File.Delete(zipFileName);

                Byte[] xxbyte = null;
                // The first zip entry holds either the workbook bytes or the invoice CSV bytes,
                // chosen by the same row-count test.
                if (!isNewFormatPrint)
                {
                    MemoryStream objStream = new MemoryStream();
                    book.SaveAs(objStream, NativeExcel.XlFileFormat.xlWorkbookNormal);
                    xxbyte = new Byte[objStream.Length];
                    objStream.Position = 0;
                    objStream.Read(xxbyte, 0, (int)objStream.Length);
                    objStream.Close();
                }
                else xxbyte = File.ReadAllBytes(pathninv2);

                byte[] buffer = new byte[4096];
                MemoryStream returnStream = new MemoryStream();
                ZipOutputStream zipStream = new ZipOutputStream(returnStream);
                // Level 9 is the highest compression level for the zip stream.
                zipStream.SetLevel(9);



                MemoryStream sourceStream = new MemoryStream(xxbyte);
                sourceStream.Position = 0;
                if (ReportId == "2B")
                {
                    if (!isNewFormatPrint) zipStream.PutNextEntry(new ZipEntry("GSTR_2B_INVOICEWISE.xls"));
                    else zipStream.PutNextEntry(new ZipEntry("GSTR_2B_INVOICEWISE_INVOICE.csv"));
                }
                else
                {
                    if (!isNewFormatPrint) zipStream.PutNextEntry(new ZipEntry("GSTR_2A_INVOICEWISE.xls"));
                    else zipStream.PutNextEntry(new ZipEntry("GSTR_2A_INVOICEWISE_INVOICE.csv"));
                }
                StreamUtils.Copy(sourceStream, zipStream, buffer);
                // Only in CSV mode is a second entry added, for the note CSV; in xls mode the note
                // sheet is already inside the workbook.
                if (isNewFormatPrint && pathnnote != "")
                {
                    sourceStream = new MemoryStream(File.ReadAllBytes(pathnnote));
                    sourceStream.Position = 0;
                    if (ReportId == "2B") zipStream.PutNextEntry(new ZipEntry("GSTR_2B_INVOICEWISE_NOTE.csv"));
                    else zipStream.PutNextEntry(new ZipEntry("GSTR_2A_INVOICEWISE_NOTE.csv"));
                    StreamUtils.Copy(sourceStream, zipStream, buffer);
                }
                // Finish writes the zip's closing directory, which is needed before the bytes in
                // returnStream form a readable archive.
                zipStream.CloseEntry();
                zipStream.Finish();
                // Capacity is trimmed to Length so that GetBuffer returns only the written zip
                // bytes and no unused buffer space.
                returnStream.Capacity = (int)returnStream.Length;
                returnStream.Position = 0;
                byte[] document = returnStream.GetBuffer();
                // The zip is written to disk, read back into xxbyte and deleted, so the attachment
                // is built from the file's bytes.
                File.WriteAllBytes(zipFileName, document);
                xxbyte = File.ReadAllBytes(zipFileName);
                File.Delete(zipFileName);

                MailManagement mailManagement = new MailManagement();
                MailStringBuilder mailstringbuilder = new MailStringBuilder();
                mailstringbuilder.AppendLine("", MailFormat.Styles);
                mailstringbuilder.NewLine(2);
                string lblmsg = " Please Check " + headerlabel + " " + yearlabel;
                mailstringbuilder.Append(lblmsg);



                // The subject joins the company name for the party code, the report type and
                // fyearlbl, e.g. "... : GSTR2B Reconciliation Summary invoicewise for Month :
                // All".
                string temailsub = getCompname(sCodeNo) + " : GSTR2A Reconciliation Summary invoicewise";
                if (ReportId == "2B") temailsub = getCompname(sCodeNo) + " : GSTR2B Reconciliation Summary invoicewise";
                temailsub = temailsub + fyearlbl;
                mailManagement.MailSubject = temailsub;
                string pathnamezip = "GSTR2A_ReconciliationSummaryinvoicewise.zip";
                if (ReportId == "2B") pathnamezip = "GSTR2B_ReconciliationSummaryinvoicewise.zip";

                MemoryStream objStream2 = new MemoryStream(xxbyte);
                mailManagement.AddAttachment(objStream2, pathnamezip, "application/zip");


                flg = true;
                // Exceptions from sending are caught and logged with the address, so one failed
                // party does not stop the loop; flg marks the failure.
                try
                {
                    Session["sMailSendingErr"] = "";
                    mailManagement.MailToAddress = semailId;
                    mailManagement.MailBody = mailstringbuilder.ToString();
                    mailManagement.SendMail();
                    Session["sMailSendingErr"] = mailManagement.sMailSendingErr;
                }
                catch (Exception ex1)
                {
                    Comm.WriteLog("Error(R) in Sending Mail : " + semailId);
                    Comm.WriteLog("Error(R) is : " + ex1.Message + ex1.StackTrace);
                    flg = false;
                }

                // check_mailerror is tested first, so a reported mail error gives 2 even when no
                // exception was thrown; a thrown exception alone gives 1.
                if (check_mailerror()) mailstatus = 2; else if (!flg) mailstatus = 1; else mailstatus = 0;

                // The send date is updated and success logged only for status 0; every other
                // status logs the error text kept in session.
                if (mailstatus == 0)
                {
                    UpdateSendMailDate();
                    WriteLog("Sending Mail Sucessfully : Codeno (" + sCodeNo + " ) " + semailId + " " + System.DateTime.Now.ToString("dd-MMM-yyyy hh:mm"));
                }
                else WriteLog("Error(R) in Sending Mail : Codeno (" + sCodeNo + " ) " + semailId + " " + System.DateTime.Now.ToString("dd-MMM-yyyy hh:mm") + " " + Session["sMailSendingErr"]);
            }
        }
    }

    /// <summary>
    /// delete reocrd from the minus group
    /// </summary>
    private void delete_flag2A_csv(int hh, string ctin, string inum, string mStatus, int maxrow, string sdate, ref DataTable Dxcol)
    {
        // hh2 is the row being checked; the scan starts at hh, so with hh = 5 rows 5 up to maxrow
        // - 1 are compared and a match flags row 4.
        int hh2 = hh - 1;
        hh = hh;
        for (; hh < maxrow; hh++)
        {
            string l = Dxcol.Rows[hh]["Status"].ToString();
            string i = Dxcol.Rows[hh]["GSTIN"].ToString();
            string j = Dxcol.Rows[hh]["Invoice Date"].ToString();
            // A candidate row must be Matched, Partly Mat, or have the same status as mStatus,
            // compared case-insensitively.
            if (l.ToUpper() == "Matched".ToUpper() || l.ToUpper() == "Partly Mat".ToUpper() || mStatus.ToUpper() == l.ToUpper())
            {
                string m = Dxcol.Rows[hh]["Invoice No"].ToString();
                // For "Not in Rec" rows the invoice number comes from the GSTN column; a match on
                // either number and on either date (book or GSTN) with the same GSTIN is enough.
                if (l.ToUpper() == "Not in Rec".ToUpper()) m = Dxcol.Rows[hh]["Invoice NoGSTN"].ToString();
                if (ctin == i) if (m == inum || inum == Dxcol.Rows[hh]["Invoice NoGSTN"].ToString()) if (j == sdate || Dxcol.Rows[hh]["Invoice DateGSTN"].ToString() == sdate)
                        {
                            // The first match sets the delete column of row hh2 to "1", commits
                            // the change with AcceptChanges and stops the scan.
                            Dxcol.Rows[hh2]["delete"] = "1";
                            Dxcol.AcceptChanges();
                            return;
                        }
            }
        }
    }

    /// <summary>
    /// Worksheet form of the check: cells are addressed as A1 strings built from the row number,
    /// and the scan stops at the first row whose column B is empty.
    /// </summary>
    private void delete_flag2A(ref IWorkbook book, int sheetno, int hh, string ctin, string inum, string mStatus, string sdate, int maxrow)
    {
        string range = "";
        int hh2 = hh - 1;
        hh = hh;
        for (; hh < maxrow; hh++)
        {
            range = "B" + hh;
            if (book.Worksheets[sheetno].Cells[range].Value == null) return;
            string l = (book.Worksheets[sheetno].Cells[range].Value).ToString();
            range = "D" + hh;
            string i = (book.Worksheets[sheetno].Cells[range].Value).ToString();
            range = "H" + hh;
            // Column H holds the date compared with sdate; an empty cell becomes an empty string
            // rather than being skipped.
            string sdate2 = ""; if (book.Worksheets[sheetno].Cells[range].Value != null) sdate2 = (book.Worksheets[sheetno].Cells[range].Value).ToString();
            // The invoice number column depends on the status and sheet: F for "Not in 2B", T on
            // sheet 1, U on other sheets. With hh = 10 and "Not in 2B" it reads B10, D10, H10 and
            // F10.
            if (mStatus.ToUpper() == "Not in 2B".ToUpper()) range = "F" + hh;
            else if (sheetno == 1) range = "t" + hh;
            else range = "u" + hh;


            if (l.ToUpper() == "Matched".ToUpper() || l.ToUpper() == "Partly Mat".ToUpper() || mStatus.ToUpper() == l.ToUpper())
            {
                string m = (book.Worksheets[sheetno].Cells[range].Value).ToString();
                // Unlike the DataTable form there is no return after a match, so the scan goes on
                // to maxrow and each match writes "deleted" into column B of row hh - 1.
                if (ctin == i && m == inum && sdate2 == sdate)
                {
                    range = "B" + hh2;
                    book.Worksheets[sheetno].Cells[range].Value = "deleted";
                }
            }
        }
    }
    /// <summary>
    /// Same scan as delete_flag2A without the date check: status in B, GSTIN in D, invoice number
    /// in F, T or U by status and sheet.
    /// </summary>
    private void delete_flag2A_Note(ref IWorkbook book, int sheetno, int hh, string ctin, string inum, string mStatus, int maxrow)
    {
        string range = "";
        int hh2 = hh - 1;
        hh = hh;
        for (; hh < maxrow; hh++)
        {
            range = "B" + hh;
            if (book.Worksheets[sheetno].Cells[range].Value == null) return;
            string l = (book.Worksheets[sheetno].Cells[range].Value).ToString();
            range = "D" + hh;
            string i = (book.Worksheets[sheetno].Cells[range].Value).ToString();
            if (mStatus.ToUpper() == "Not in 2B".ToUpper()) range = "F" + hh;
            else if (sheetno == 1) range = "t" + hh;
            else range = "u" + hh;
            if (l.ToUpper() == "Matched".ToUpper() || l.ToUpper() == "Partly Mat".ToUpper() || mStatus.ToUpper() == l.ToUpper())
            {
                string m = (book.Worksheets[sheetno].Cells[range].Value).ToString();
                if (ctin == i && m == inum)
                {
                    range = "B" + hh2;
                    book.Worksheets[sheetno].Cells[range].Value = "deleted";
                }
            }
        }
    }

    /// <summary>
    /// Matches on invoice number alone with no GSTIN or date check; the number is read from D for
    /// "Not in 2B", R on sheet 1 and S otherwise.
    /// </summary>
    private void delete_flag2A2(ref IWorkbook book, int sheetno, int hh, string ctin, string inum, string mStatus, int maxrow)
    {
        string range = "";
        int hh2 = hh - 1;
        hh = hh;
        for (; hh < maxrow; hh++)
        {
            range = "B" + hh;
            if (book.Worksheets[sheetno].Cells[range].Value == null) return;
            string l = (book.Worksheets[sheetno].Cells[range].Value).ToString();
            if (mStatus.ToUpper() == "Not in 2B".ToUpper()) range = "d" + hh;
            else if (sheetno == 1) range = "R" + hh;
            else range = "s" + hh;
            if (l.ToUpper() == "Matched".ToUpper() || l.ToUpper() == "Partly Mat".ToUpper() || mStatus.ToUpper() == l.ToUpper())
            {
                string m = (book.Worksheets[sheetno].Cells[range].Value).ToString();
                if (m == inum)
                {
                    range = "B" + hh2;
                    book.Worksheets[sheetno].Cells[range].Value = "deleted";
                }
            }
        }
    }
    /// <summary>
    /// Same as delete_flag2A2 but reads the invoice number one column to the right on the 2A
    /// sheets: S on sheet 1, T otherwise, with D still used for "Not in 2B".
    /// </summary>
    private void delete_flag2A3(ref IWorkbook book, int sheetno, int hh, string ctin, string inum, string mStatus, int maxrow)
    {
        string range = "";
        int hh2 = hh - 1;
        hh = hh;
        for (; hh < maxrow; hh++)
        {
            range = "B" + hh;
            if (book.Worksheets[sheetno].Cells[range].Value == null) return;
            string l = (book.Worksheets[sheetno].Cells[range].Value).ToString();
            if (mStatus.ToUpper() == "Not in 2B".ToUpper()) range = "d" + hh;
            else if (sheetno == 1) range = "S" + hh;
            else range = "T" + hh;
            if (l.ToUpper() == "Matched".ToUpper() || l.ToUpper() == "Partly Mat".ToUpper() || mStatus.ToUpper() == l.ToUpper())
            {
                string m = (book.Worksheets[sheetno].Cells[range].Value).ToString();
                if (m == inum)
                {
                    range = "B" + hh2;
                    book.Worksheets[sheetno].Cells[range].Value = "deleted";
                }
            }
        }
    }

    //ratewise
    private void delete_flag2Aratewise(ref IWorkbook book, int sheetno, int hh, string ctin, string inum, string mStatus, int maxrow)
    {
        string range = "";
        int hh2 = hh - 1;
        hh = hh;
        for (; hh < maxrow; hh++)
        {
            range = "B" + hh;
            if (book.Worksheets[sheetno].Cells[range].Value == null) return;
            string l = (book.Worksheets[sheetno].Cells[range].Value).ToString();
            range = "D" + hh;
            string i = (book.Worksheets[sheetno].Cells[range].Value).ToString();
            if (mStatus.ToUpper() == "Not in 2B".ToUpper()) range = "F" + hh;
            else if (sheetno == 1) range = "u" + hh;
            else range = "v" + hh;
            if (l.ToUpper() == "Matched".ToUpper() || l.ToUpper() == "Partly Mat".ToUpper() || mStatus.ToUpper() == l.ToUpper())
            {
                string m = (book.Worksheets[sheetno].Cells[range].Value).ToString();
                if (ctin == i && m == inum)
                {
                    range = "B" + hh2;
                    book.Worksheets[sheetno].Cells[range].Value = "deleted";
                }
            }
        }
    }

    #endregion 2A and 2B Partywise
}
